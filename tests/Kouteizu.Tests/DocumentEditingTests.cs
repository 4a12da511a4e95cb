using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Kouteizu.DataType;
using Kouteizu.IO;
using Kouteizu.Network;
using Kouteizu.NetworkCommand;
using Xunit;

namespace Kouteizu.Tests
{
	public class DocumentEditingTests
	{
		/// <summary>
		/// xUnit creates a new instance per test, so every test edits its own copy of the sample.
		/// </summary>
		readonly KZDocument doc = MakeSample.Program.CreateSample();
		readonly KZCommand cmd;
		readonly ActivityBar dig, rebar, pour, milestone;
		readonly TreeNode group;

		public DocumentEditingTests()
		{
			cmd = new KZCommand(doc);
			dig = doc.ActivityBars.Find(b => b.S_DES == "掘削");
			rebar = doc.ActivityBars.Find(b => b.S_DES == "配筋");
			pour = doc.ActivityBars.Find(b => b.S_DES == "打設");
			milestone = doc.ActivityBars.Find(b => b.S_DES == "完了");
			group = doc.GetRootNode(TREEID.WBS).Nodes[0];
		}

		static KZDocument SaveAndLoad(KZDocument doc)
		{
			string path = Path.GetTempFileName();
			try
			{
				// The same code page 932 encoding is used for saving and for loading, so text
				// survives the round trip.
				new KZCommand(doc).SaveDocument(new StorageIOKzd(Encoding.GetEncoding(932)), path);
				KZDocument loaded = new KZDocument();
				new KZCommand(loaded).LoadDocument(new StorageIOKzd(Encoding.GetEncoding(932)), path);
				return loaded;
			}
			finally
			{
				// The temporary file is deleted even when loading throws.
				File.Delete(path);
			}
		}

		static List<string> Names(TreeNode parent)
		{
			List<string> names = new List<string>();
			foreach (TreeNode node in parent.Nodes)
				names.Add(((NodeTag)node.Tag).S_DES);
			return names;
		}

		[Fact]
		public void BarsGroupBarsAndConstraints()
		{
			// The milestone is held by the last node of the ID_MS tree and has no node in WBS.
			Assert.Same(milestone, ((NodeTag)doc.GetRootNode(TREEID.ID_MS).LastNode.Tag).AbstractBars[0]);
			Assert.Null(milestone.GetTreeNode(TREEID.WBS));
			ActivityBar groupBar = cmd.CreateGroupBar(group);
			Assert.True(groupBar.IsGroupBar());
			Assert.Same(group, groupBar.GetTreeNode(TREEID.WBS));
			// A group bar cannot take part in a constraint, a group can hold only one group bar,
			// and a milestone cannot be moved into a WBS node.
			Assert.Throws<KZCommandException>(() => cmd.CreateConstraint(groupBar, dig));
			Assert.Throws<KZCommandException>(() => cmd.CreateGroupBar(group));
			Assert.Throws<KZCommandException>(() => cmd.MoveBar(milestone, rebar.GetTreeNode(TREEID.WBS)));

			// 作業を別のノードへ
			TreeNode node = cmd.InsertNode(group, -1, false);
			cmd.MoveBar(dig, node);
			Assert.Same(node, dig.GetTreeNode(TREEID.WBS));
			// After the move, the old node holds no bars.
			Assert.Empty(((NodeTag)group.Nodes[0].Tag).AbstractBars);

			// 外して戻す
			cmd.DetachActivityBar(rebar);
			// Detaching a bar also removes its constraint, and reattaching puts the constraint
			// back.
			Assert.DoesNotContain(rebar, doc.ActivityBars);
			Assert.Empty(doc.Constraints);
			cmd.ReattachActivityBar(rebar);
			Assert.Contains(rebar, doc.ActivityBars);
			Assert.Single(doc.Constraints);

			KZDocument loaded = SaveAndLoad(doc);
			// The four sample bars plus the group bar.
			Assert.Equal(5, loaded.ActivityBars.Count);
			Assert.True(((ActivityBar)((NodeTag)loaded.GetRootNode(TREEID.WBS).Nodes[0].Tag).AbstractBars[0]).IsGroupBar());
			Assert.Single(loaded.Constraints);

			// 削除すると制約と資源バーも消える
			cmd.DeleteActivityBar(dig);
			cmd.DeleteActivityBar(pour);
			Assert.Empty(doc.Constraints);
			Assert.Empty(rebar.Constraints);
			Assert.Empty(doc.ResourceBars);
			// 5 bars minus the two deleted ones.
			Assert.Equal(3, SaveAndLoad(doc).ActivityBars.Count);
		}
	
		static List<string> Codes(TreeNode parent)
		{
			List<string> codes = new List<string>();
			foreach (TreeNode node in parent.Nodes)
				codes.Add((string)((NodeTag)node.Tag).S_CODE);
			return codes;
		}

		[Fact]
		public void ResourceMasterAndResourceBars()
		{
			TreeNode resources = doc.GetRootNode(TREEID.RESOURCE);
			cmd.InsertNewResourceMaster(new UPString("crane"), "クレーン", 0);
			// The code is stored in upper case and inserted at index 0; the unsorted group, with
			// an empty code, stays last.
			Assert.Equal(new[] { "CRANE", "WORKER", "" }, Codes(resources));
			// "Worker" becomes WORKER, so it clashes with the existing master.
			Assert.Throws<KZCommandException>(() => cmd.InsertNewResourceMaster(new UPString("Worker"), "二重", -1));
			Assert.Equal("クレーン", cmd.GetDataRowOfResourceMaster(new UPString("CRANE"))["DES"]);
			Assert.Null(cmd.GetDataRowOfResourceMaster(new UPString("NONE")));

			// 資源バーは資源のグループの下、資源のない作業は未設定のグループの下
			ResourceBar crane = cmd.InsertResourceBar(dig, -1, new UPString("CRANE"));
			Assert.Same(resources.Nodes[0], crane.GetTreeNode(TREEID.RESOURCE).Parent);
			// An activity that has a resource bar has no node of its own in the resource tree.
			Assert.Null(dig.GetTreeNode(TREEID.RESOURCE));
			Assert.Same(resources.LastNode, rebar.GetTreeNode(TREEID.RESOURCE).Parent);
			Assert.Throws<KZCommandException>(() => cmd.InsertResourceBar(rebar, -1, new UPString("NONE")));

			// 未設定のグループの中で動かしても、資源は付かない
			TreeNode unsortedSpot = cmd.InsertNode(resources.LastNode, -1, false);
			cmd.MoveBar(rebar, unsortedSpot);
			Assert.Same(unsortedSpot, rebar.GetTreeNode(TREEID.RESOURCE));
			Assert.Empty(rebar.ResourceBars);

			// 作業を資源のグループへ動かすと、その資源が付く
			cmd.MoveBar(rebar, resources.Nodes[1].Nodes[0]);
			Assert.Equal("WORKER", (string)Assert.Single(rebar.ResourceBars).S_RES_CODE);
			Assert.Same(resources.Nodes[1].Nodes[0], rebar.ResourceBars[0].GetTreeNode(TREEID.RESOURCE));
			Assert.Null(rebar.GetTreeNode(TREEID.RESOURCE));

			cmd.ChangeResourceCodeOfResourceMaster(new Dictionary<UPString, UPString> { { new UPString("CRANE"), new UPString("LIFT") } });
			Assert.Equal("LIFT", (string)crane.S_RES_CODE);
			// A rename onto a code that already exists is refused.
			Assert.Throws<KZCommandException>(() => cmd.ChangeResourceCodeOfResourceMaster(
				new Dictionary<UPString, UPString> { { new UPString("LIFT"), new UPString("WORKER") } }));
			cmd.ChangeResourceOrderOfResourceMaster(new List<UPString> { new UPString("WORKER"), new UPString("LIFT") });
			Assert.Equal(new[] { "WORKER", "LIFT", "" }, Codes(resources));
			// The new order must list every master; a partial list throws.
			Assert.Throws<KZCommandException>(() => cmd.ChangeResourceOrderOfResourceMaster(new List<UPString> { new UPString("LIFT") }));

			KZDocument loaded = SaveAndLoad(doc);
			Assert.Equal(new[] { "WORKER", "LIFT", "" }, Codes(loaded.GetRootNode(TREEID.RESOURCE)));
			// The crane on 掘削, plus WORKER on 打設 and on 配筋.
			Assert.Equal(3, loaded.ResourceBars.Count);

			cmd.RemoveResourceBar(crane);
			// Removing an activity's last resource bar puts the activity back under the unsorted
			// group.
			Assert.Same(resources.LastNode, dig.GetTreeNode(TREEID.RESOURCE).Parent);
			cmd.RemoveAllResourcesFromActivityBar(pour);
			Assert.Empty(pour.ResourceBars);
			Assert.Single(doc.ResourceBars);
			cmd.RemoveResourceMaster(new UPString("WORKER"));
			Assert.Empty(rebar.ResourceBars);
			Assert.Empty(doc.ResourceBars);
			Assert.Equal(new[] { "LIFT", "" }, Codes(resources));
			// Only LIFT has a row; the unsorted group has none in A_RDEF.
			Assert.Single(doc.KZDataSet.Tables["A_RDEF"].Rows);
		}

		[Fact]
		public void TreeEditingAndTraversal()
		{
			TreeNode root = doc.GetRootNode(TREEID.WBS);
			TreeNode unsorted = root.LastNode;
			TreeNode digNode = dig.GetTreeNode(TREEID.WBS);
			Assert.Equal(TREEID.WBS, cmd.GetTreeID(digNode));
			Assert.Throws<KZCommandException>(() => cmd.GetTreeID(new TreeNode()));
			Assert.True(KZCommand.IsGroupNode(group));
			Assert.False(KZCommand.IsGroupNode(digNode));
			Assert.True(KZCommand.IsUnsortedGroupNode(unsorted, false));
			Assert.False(KZCommand.IsUnsortedGroupNode(digNode, true));

			// 表示順にたどる
			KZCommand.NODEPOSITION pos = new KZCommand.NODEPOSITION();
			List<TreeNode> order = new List<TreeNode>();
			for (TreeNode n = KZCommand.FirstNode(root, -1, ref pos); n != null; n = KZCommand.NextNode(ref pos))
				order.Add(n);
			// Pre-order: each group comes before its children, and the unsorted group follows.
			Assert.Equal(new[] { group, digNode, group.Nodes[1], group.Nodes[2], unsorted }, order.GetRange(0, 5));
			List<TreeNode> reverse = new List<TreeNode>();
			for (TreeNode n = KZCommand.LastNode(root, -1, ref pos); n != null; n = KZCommand.PrevNode(ref pos))
				reverse.Insert(0, n);
			// Walking backwards visits the same nodes in reverse.
			Assert.Equal(order, reverse);

			// 挿入: 確認だけ、グループでないノードの下は不可
			TreeNode created;
			// In check-only mode the call reports success but creates no node.
			Assert.True(cmd.InsertNode(group, 0, true, out created, true));
			Assert.Null(created);
			Assert.False(cmd.InsertNode(digNode, 0, false, out created, true));
			Assert.Throws<KZCommandException>(() => cmd.InsertNode(digNode, 0, false));
			TreeNode sub = cmd.InsertNode(root, -1, true);
			// Index -1 lands before the unsorted group, which stays last.
			Assert.Same(sub, root.Nodes[1]);

			// 移動
			Assert.False(cmd.MoveNode(group, group.Nodes[0], 0, true));
			Assert.Throws<KZCommandException>(() => cmd.MoveNode(group, digNode, 0, false));
			// The unsorted group itself cannot be moved.
			Assert.Throws<KZCommandException>(() => cmd.MoveNode(unsorted, sub, 0, false));
			Assert.True(cmd.MoveNode(digNode, sub, 0, false));
			Assert.Same(sub, dig.GetTreeNode(TREEID.WBS).Parent);

			// 削除: 根と未分類グループは不可。外したノードは戻せる
			Assert.Throws<KZCommandException>(() => cmd.RemoveNode(root, false));
			Assert.Throws<KZCommandException>(() => cmd.RemoveNode(unsorted, false));
			Assert.True(cmd.RemoveNode(sub, true));
			// Detaching the node also takes its bars out of the document; the node must be put
			// back into the tree before ReattachNode.
			cmd.RemoveNode(sub, false, true);
			Assert.DoesNotContain(dig, doc.ActivityBars);
			root.Nodes.Insert(1, sub);
			cmd.ReattachNode(sub);
			Assert.Contains(dig, doc.ActivityBars);
			Assert.Single(doc.Constraints);
			// A plain removal drops the bar and its constraint for good.
			cmd.RemoveNode(sub, false);
			Assert.DoesNotContain(dig, doc.ActivityBars);
			Assert.Empty(doc.Constraints);

			// グループ名とグループバー、表示名
			ActivityBar groupBar = cmd.CreateGroupBar(group);
			groupBar.S_DES = "バーの名前";
			// false copies the bar's name onto the group; true copies the group's name onto the
			// bar.
			cmd.CorrectGroupNameAndDescription(false);
			Assert.Equal("バーの名前", ((NodeTag)group.Tag).S_DES);
			((NodeTag)group.Tag).S_DES = "基礎";
			cmd.CorrectGroupNameAndDescription(true);
			Assert.Equal("基礎", groupBar.S_DES);
			cmd.SetTextOfTreeNodeFromS_DESOfNodeTag();
			Assert.Equal("基礎", group.Text);
			Assert.Equal("[未分類]", unsorted.Text);
			Assert.Equal("[必要資源 未設定]", doc.GetRootNode(TREEID.RESOURCE).LastNode.Text);
			Assert.Equal("サンプル工程", root.Text);

			Assert.Equal(new[] { "基礎", "[未分類]" }, Names(SaveAndLoad(doc).GetRootNode(TREEID.WBS)));
		}
	
		static KZDocument NewDocument()
		{
			KZDocument dst = new KZDocument();
			new KZCommand(dst).InitializeDocument();
			return dst;
		}

		[Fact]
		public void CopyingHierarchiesBarsAndCalendars()
		{
			KZDocument dst = NewDocument();
			TreeNode dstRoot = dst.GetRootNode(TREEID.WBS);
			KZCommand.COPY_SRCINFO info = new KZCommand.COPY_SRCINFO();
			info.nodeSource = group;
			info.iDepth = -1;
			List<KZCommand.COPY_SRCINFO> infos = new List<KZCommand.COPY_SRCINFO> { info };
			Dictionary<TreeNode, TreeNode> map = new Dictionary<TreeNode, TreeNode>();
			// Check-only leaves the destination with just its unsorted group.
			Assert.True(KZCommand.DOCSCopyHierarchies(dst, dstRoot, 1, 0, doc, infos, map, true));
			Assert.Single(dstRoot.Nodes);
			// A WBS hierarchy cannot be pasted into the resource tree or under a milestone node.
			Assert.Throws<KZCommandException>(() => KZCommand.DOCSCopyHierarchies(dst, dst.GetRootNode(TREEID.RESOURCE), 1, 0, doc, infos, map, false));
			Assert.Throws<KZCommandException>(() => KZCommand.DOCSCopyHierarchies(dst, dst.GetRootNode(TREEID.ID_MS).Nodes[0], 1, 0, doc, infos, map, false));
			KZCommand.DOCSCopyHierarchies(dst, dstRoot, 1, 0, doc, infos, map, false);
			// The destination's unsorted group has a null name.
			Assert.Equal(new[] { "基礎工事", "[未分類]" }, Names(dstRoot).ConvertAll(n => n ?? "[未分類]"));
			Assert.Equal(new[] { "掘削", "配筋", "打設" }, Names(dstRoot.Nodes[0]));

			// 作業バーは、写したノードに、日付と制約と資源を持って写る
			Assert.True(KZCommand.DOCSCopyActivityBars(dst, dstRoot, -1, 0, false, doc, TREEID.WBS,
				new List<ActivityBar> { dig, rebar, pour }, map, false));
			Assert.Equal(3, dst.ActivityBars.Count);
			ActivityBar copied = dst.ActivityBars.Find(b => b.S_DES == "配筋");
			Assert.Equal(rebar.S_ES[0], copied.S_ES[0]);
			Assert.Same(dstRoot.Nodes[0].Nodes[1], copied.GetTreeNode(TREEID.WBS));
			Constraint c = Assert.Single(dst.Constraints);
			Assert.Same(copied, c.Subsequent);
			// Copying a resource bar also brings its resource master row.
			Assert.Equal("WORKER", (string)Assert.Single(dst.ResourceBars).S_RES_CODE);
			Assert.NotNull(new KZCommand(dst).GetDataRowOfResourceMaster(new UPString("WORKER")));
			// Activity bars cannot go into the resource tree; this returns false instead of
			// throwing.
			Assert.False(KZCommand.DOCSCopyActivityBars(dst, dst.GetRootNode(TREEID.RESOURCE), -1, 0, false, doc, TREEID.WBS,
				new List<ActivityBar> { dig }, null, false));

			// 未分類へのコピー (マイルストーンは平たく)
			KZCommand.COPY_DSTINFO[] dstInfo = new KZCommand.COPY_DSTINFO[8];
			for (int i = 0; i < 8; i++)
			{
				// One entry per tree ID, 0 to 7; mode 2 pastes into the unsorted group, and mode 3
				// (flat) is used for milestones.
				dstInfo[i].idTreeID = (TREEID)i;
				dstInfo[i].iPasteMode_0Merge_1Insert_2Unsorted_3Flat = 2;
				dstInfo[i].iIndex = -1;
			}
			dstInfo[(int)TREEID.ID_MS].iPasteMode_0Merge_1Insert_2Unsorted_3Flat = 3;
			Assert.True(KZCommand.DOCSCopyActivityBarsEx(dst, dstInfo, doc, new[] { milestone, dig }, null, false));
			// The 3 earlier copies, plus the milestone and a second copy of 掘削.
			Assert.Equal(5, dst.ActivityBars.Count);
			Assert.True(dst.ActivityBars.Find(b => b.S_DES == "完了").IsMilestone());
			Assert.Same(dstRoot.LastNode, dst.ActivityBars.FindLast(b => b.S_DES == "掘削").GetTreeNode(TREEID.WBS).Parent);

			// カレンダ
			KZCommand.DOCSMergeCalendar(dst, doc, null, true);
			// With true, no A_WPN rows are added.
			Assert.Empty(dst.KZDataSet.Tables["A_WPN"].Rows);
			KZCommand.DOCSMergeCalendar(dst, doc, null, false);
			Assert.Equal(2, dst.KZDataSet.Tables["A_WPN"].Rows.Count);

			KZDocument loaded = SaveAndLoad(dst);
			Assert.Equal(5, loaded.ActivityBars.Count);
			Assert.Single(loaded.Constraints);
			Assert.Equal(new[] { "掘削", "配筋", "打設" }, Names(loaded.GetRootNode(TREEID.WBS).Nodes[0]));
			Assert.Equal(2, loaded.KZDataSet.Tables["A_WPN"].Rows.Count);
		}

		[Fact]
		public void CopyingAViewAndLoweringATree()
		{
			// A view cannot be copied onto the resource tree.
			Assert.False(cmd.DOCSCopyView(TREEID.WBS, TREEID.RESOURCE, true));
			Assert.True(cmd.DOCSCopyView(TREEID.WBS, TREEID.ID_2, false));
			TreeNode view2 = doc.GetRootNode(TREEID.ID_2);
			Assert.Equal("基礎工事", ((NodeTag)view2.Nodes[0].Tag).S_DES);
			Assert.Same(view2.Nodes[0].Nodes[1], rebar.GetTreeNode(TREEID.ID_2));

			Assert.Throws<KZCommandException>(() => cmd.DOCSLowerTree(TREEID.RESOURCE, 1, true, true));
			// A depth of 0 is rejected.
			Assert.Throws<KZCommandException>(() => cmd.DOCSLowerTree(TREEID.WBS, 0, true, true));
			// Top-level groups move under one new node; the unsorted group stays at the root,
			// which leaves 2 children.
			TreeNode top = cmd.DOCSLowerTree(TREEID.WBS, 1, true, true);
			TreeNode root = doc.GetRootNode(TREEID.WBS);
			Assert.Equal(2, root.Nodes.Count);
			Assert.Same(top, root.Nodes[0]);
			Assert.Same(group, top.Nodes[0]);
			Assert.Same(top, rebar.GetTreeNode(TREEID.WBS).Parent.Parent);

			// 6番目の配置ツリーも他と同じく作業を一度ずつ持つ
			cmd.MoveBar(dig, cmd.InsertNode(group, -1, false));
			Assert.True(cmd.RemoveNode(pour.GetTreeNode(TREEID.WBS), false));
			Assert.True(cmd.DOCSCopyView(TREEID.WBS, TREEID.ID_6, false));
			Assert.Equal(new[] { "掘削", "配筋" }, BarNames(doc.GetRootNode(TREEID.ID_6)));

			KZDocument loaded = SaveAndLoad(doc);
			// The group holds the emptied 掘削 node, 配筋, and the new node with 掘削, which makes 3.
			Assert.Equal(3, loaded.GetRootNode(TREEID.WBS).Nodes[0].Nodes[0].Nodes.Count);
			// ID_2 was copied before these edits, so it keeps all three.
			Assert.Equal(3, loaded.GetRootNode(TREEID.ID_2).Nodes[0].Nodes.Count);
			Assert.Equal(new[] { "掘削", "配筋" }, BarNames(loaded.GetRootNode(TREEID.ID_6)));
		}

		static List<string> BarNames(TreeNode parent)
		{
			List<string> names = new List<string>();
			foreach (TreeNode node in parent.Nodes)
			{
				foreach (AbstractBar bar in ((NodeTag)node.Tag).AbstractBars)
					names.Add(bar.GetActivityBar().S_DES);
				names.AddRange(BarNames(node));
			}
			// Sorted so that the comparison ignores tree order.
			names.Sort();
			return names;
		}
	}
}
