/*
 * Collects the barchart rows once, in the constructor. It walks the tree in
 * KZCommand.FirstNode/NextNode order, marks each node with a bar overlapping the period together
 * with all its ancestors below the root, then keeps the marked nodes in walk order, dropping
 * hidden ones. First and Next then just step through that list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Kouteizu.Network;
using Kouteizu.NetworkCommand;

namespace Kouteizu.Commands
{
	/// <summary>
	/// ツリーを表示順にたどり、期間内のバーチャートの行になるノードを返します。
	/// 期間に重なるバーを持つノードと、その上のグループノードが行になります。
	/// WBSINFO_HIDE_IN_BARCHART のノードは除きます。
	/// </summary>
	public class TreeNodeIterator
	{
		private readonly List<TreeNode> rows = new List<TreeNode>();
		private int index;

		public TreeNodeIterator(KZDocument doc, TREEID treeId, DateTime dateFrom, DateTime dateTo)
		{
			TreeNode root = doc.GetRootNode(treeId);
			List<TreeNode> nodes = new List<TreeNode>();
			Dictionary<TreeNode, bool> shown = new Dictionary<TreeNode, bool>();
			KZCommand.NODEPOSITION pos = new KZCommand.NODEPOSITION();
			for (TreeNode node = KZCommand.FirstNode(root, -1, ref pos); node != null; node = KZCommand.NextNode(ref pos))
			{
				nodes.Add(node);
				if (HoldsBarInPeriod(node, dateFrom, dateTo))
				{
					// Stops at the root, so the root itself never becomes a row.
					for (TreeNode n = node; n != null && n != root; n = n.Parent)
					{
						shown[n] = true;
					}
				}
			}
			foreach (TreeNode node in nodes)
			{
				NodeTag tag = (NodeTag)node.Tag;
				// Hiding applies to the node alone: a hidden group's descendants that hold bars
				// still appear.
				if (shown.ContainsKey(node) && (tag.S_STATUS & (uint)NODESTATUS.WBSINFO_HIDE_IN_BARCHART) == 0)
				{
					rows.Add(node);
				}
			}
		}

		private static bool HoldsBarInPeriod(TreeNode node, DateTime dateFrom, DateTime dateTo)
		{
			foreach (AbstractBar bar in ((NodeTag)node.Tag).AbstractBars)
			{
				ActivityBar activity = bar.GetActivityBar();
				// A strict overlap on index 0 of the dates. A bar ending exactly at dateFrom, or
				// starting exactly at dateTo, does not count.
				if (activity.S_ES[0] < dateTo && dateFrom < activity.S_EF[0])
				{
					return true;
				}
			}
			return false;
		}

		/// <summary> 最初の行。行がなければ null </summary>
		public TreeNode First()
		{
			index = 0;
			return index < rows.Count ? rows[index] : null;
		}

		/// <summary> 次の行。終わりなら null </summary>
		public TreeNode Next()
		{
			// Keeps returning null once past the end; First starts again from 0.
			index++;
			return index < rows.Count ? rows[index] : null;
		}
	}
}
