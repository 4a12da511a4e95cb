using System;
using System.Text;
using System.Windows.Forms;
using Kouteizu.DataType;
using Kouteizu.IO;
using Kouteizu.Network;
using Kouteizu.NetworkCommand;

namespace MakeSample
{
	/// <summary>
	/// 小さな工程図を作り、.kzd に保存する例。
	/// 使い方: MakeSample.exe 保存先.kzd
	/// </summary>
	class Program
	{
		static void Main(string[] args)
		{
			KZDocument doc = new KZDocument();
			KZCommand cmd = new KZCommand(doc);
			cmd.InitializeDocument();

			DateTime start = new DateTime(2024, 4, 1);
			doc.KZDataSet.Tables["A_ODOC"].Rows[0]["PROTTL_TITLE"] = "サンプル工程";
			doc.KZDataSet.Tables["A_ODOC"].Rows[0]["EDIT_FROM"] = start;
			doc.KZDataSet.Tables["A_ODOC"].Rows[0]["EDIT_UNTIL"] = start.AddMonths(2);

			// 資源
			cmd.InsertNewResourceMaster(new UPString("WORKER"), "作業員", -1);

			// グループノードと、その下の作業ノード3つ
			TreeNode group = cmd.InsertNode(doc.GetRootNode(TREEID.WBS), 0, true);
			((NodeTag)group.Tag).S_DES = "基礎工事";
			string[] names = { "掘削", "配筋", "打設" };
			ActivityBar[] bars = new ActivityBar[names.Length];
			for (int i = 0; i < names.Length; i++)
			{
				TreeNode node = cmd.InsertNode(group, -1, false);
				bars[i] = cmd.CreateActivityBar(false);
				cmd.MoveBar(bars[i], node);
				bars[i].S_CODE = new UPString("A" + (i + 1));
				bars[i].S_DES = names[i];
				((NodeTag)node.Tag).S_DES = names[i];
				bars[i].S_ES[0] = start.AddDays(i * 5);
				bars[i].S_EF[0] = start.AddDays(i * 5 + 4);
			}

			// マイルストーン
			ActivityBar milestone = cmd.CreateActivityBar(true);
			milestone.S_DES = "完了";
			milestone.S_ES[0] = milestone.S_EF[0] = start.AddDays(14);

			// 制約と資源割り当て
			cmd.CreateConstraint(bars[0], bars[1]);
			cmd.InsertResourceBar(bars[2], -1, new UPString("WORKER"));

			cmd.SaveDocument(new StorageIOKzd(Encoding.GetEncoding(932)), args[0]);
			Console.WriteLine(args[0] + ": " + doc.ActivityBars.Count + " bars");
		}
	}
}
