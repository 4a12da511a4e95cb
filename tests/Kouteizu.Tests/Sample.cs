using System;
using System.Windows.Forms;
using Kouteizu.DataType;
using Kouteizu.Network;
using Kouteizu.NetworkCommand;

namespace Kouteizu.Tests
{
	/// <summary>
	/// examples/MakeSample と同じ小さな工程図: グループ1つ、作業3つ、マイルストーン1つ、制約1つ、資源1つ。
	/// </summary>
	static class Sample
	{
		public static readonly DateTime Start = new DateTime(2024, 4, 1);

		public static KZDocument Create(out KZCommand cmd)
		{
			KZDocument doc = new KZDocument();
			cmd = new KZCommand(doc);
			cmd.InitializeDocument();
			doc.KZDataSet.Tables["A_ODOC"].Rows[0]["PROTTL_TITLE"] = "サンプル \"工程\", 1";
			doc.KZDataSet.Tables["A_ODOC"].Rows[0]["EDIT_FROM"] = Start;
			cmd.InsertNewResourceMaster(new UPString("WORKER"), "作業員", -1);
			TreeNode group = cmd.InsertNode(doc.GetRootNode(TREEID.WBS), 0, true);
			((NodeTag)group.Tag).S_DES = "基礎工事";
			for (int i = 0; i < 3; i++)
			{
				TreeNode node = cmd.InsertNode(group, -1, false);
				ActivityBar bar = cmd.CreateActivityBar(false);
				cmd.MoveBar(bar, node);
				bar.S_DES = "作業" + (i + 1);
				bar.S_ES[0] = Start.AddDays(i * 5);
				bar.S_EF[0] = Start.AddDays(i * 5 + 4);
			}
			ActivityBar ms = cmd.CreateActivityBar(true);
			ms.S_DES = "完了";
			ms.S_ES[0] = ms.S_EF[0] = Start.AddDays(14);
			cmd.CreateConstraint(doc.ActivityBars[0], doc.ActivityBars[1]);
			cmd.InsertResourceBar(doc.ActivityBars[2], -1, new UPString("WORKER"));
			return doc;
		}
	}
}
