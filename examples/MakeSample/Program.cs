/*
 * Builds a small sample schedule in memory and saves it as a .kzd file. CreateSample starts with
 * InitializeDocument, then sets the document options and calendar rows directly in the data set.
 * It adds a group, three activities, a milestone, a constraint and a resource through KZCommand.
 * Main writes the result in code page 932 to the path in the first argument, then prints the bar
 * count.
 */
using System;
using System.Data;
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
	public static class Program
	{
		/// <summary>
		/// All sample dates are offsets from this fixed start.
		/// </summary>
		public static readonly DateTime Start = new DateTime(2024, 4, 1);

		/// <summary>
		/// グループ1つ、2週間にわたる作業3つ、マイルストーン1つ、制約1つ、資源1つの工程図。
		/// </summary>
		public static KZDocument CreateSample()
		{
			KZDocument doc = new KZDocument();
			KZCommand cmd = new KZCommand(doc);
			cmd.InitializeDocument();

			// Row 0 of A_ODOC is read after InitializeDocument, which must run first.
			DataRow docOption = doc.KZDataSet.Tables["A_ODOC"].Rows[0];
			docOption["PROTTL_TITLE"] = "サンプル工程";
			docOption["EDIT_FROM"] = Start;
			docOption["EDIT_UNTIL"] = Start.AddMonths(2);

			// 背景カレンダ (0番): 土日は休日
			doc.KZDataSet.Tables["A_WPNDEF"].Rows.Add(0, "標準");
			// One calendar row per weekday, spanning one year from Start.
			doc.KZDataSet.Tables["A_WPN"].Rows.Add(0, Start, Start.AddYears(1), null, null, "SAT", "HOL");
			doc.KZDataSet.Tables["A_WPN"].Rows.Add(0, Start, Start.AddYears(1), null, null, "SUN", "HOL");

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
				// Bar i covers days 5i to 5i+4 from Start: days 0–4, 5–9 and 10–14.
				bars[i].S_ES[0] = Start.AddDays(i * 5);
				bars[i].S_EF[0] = Start.AddDays(i * 5 + 4);
				bars[i].S_ES[1] = bars[i].S_ES[0];	// 初期計画
				bars[i].S_EF[1] = bars[i].S_EF[0];
			}
			// Only the first two bars get S_PC, 100 and 50; the third keeps what CreateActivityBar
			// gave it.
			bars[0].S_PC = new KZInt32(100);
			bars[1].S_PC = new KZInt32(50);

			// マイルストーン
			ActivityBar milestone = cmd.CreateActivityBar(true);
			milestone.S_DES = "完了";
			milestone.S_LSYM[0] = 1;
			// Start and finish are the same day, day 14, which is also the last activity's finish.
			milestone.S_ES[0] = milestone.S_EF[0] = Start.AddDays(14);

			// 制約と資源割り当て
			cmd.CreateConstraint(bars[0], bars[1]);
			// Uses the WORKER code registered by InsertNewResourceMaster above, so that call must
			// come first.
			cmd.InsertResourceBar(bars[2], -1, new UPString("WORKER"));
			return doc;
		}

		static void Main(string[] args)
		{
			KZDocument doc = CreateSample();
			// Needs a path as the first argument; without one, args[0] throws
			// IndexOutOfRangeException.
			new KZCommand(doc).SaveDocument(new StorageIOKzd(Encoding.GetEncoding(932)), args[0]);
			Console.WriteLine(args[0] + ": " + doc.ActivityBars.Count + " bars");
		}
	}
}
