/*
 * Rebuilds the document's DataSet tables from its in-memory model of bars, constraints and node
 * trees. Execute first makes sure every activity bar, resource bar and tree node has a unique,
 * non-empty stored ID. It then clears and refills A_A, A_R and A_C, and fills the eight A_TREE*,
 * A_NODE* and A_REL* tables by walking each root in doc.RootNodes with
 * KZCommand.FirstNode/NextNode. IDs must come first because tree rows hold parent node IDs and REL
 * rows pair bar object IDs with node IDs. Afterwards it renumbers the RN columns and widens the
 * edit span stored in row 0 of A_ODOC, which also supplies the ID prefixes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Data;
using Kouteizu.DataType;

namespace Kouteizu.NetworkCommand.Helper
{
	public class NetworkToDataSet
	{
		#region public static void Execute(Kouteizu.Network.KZDocument doc, bool bResetAllOBJIDs, bool bResetAllNODEIDs)
		/// <summary>
		/// When a reset flag is true, every existing ID of that kind is discarded and regenerated;
		/// when it is false, only empty or duplicate IDs are replaced.
		/// </summary>
		public static void Execute(
			Kouteizu.Network.KZDocument doc,
			bool bResetAllOBJIDs,
			bool bResetAllNODEIDs)
		{
			// Runs before any row is written, so the ToDB calls below never see a null ID for a
			// bar or node.
			_EnsureOBJIDs(doc, bResetAllOBJIDs);
			_EnsureNODEIDs(doc, bResetAllNODEIDs);
			
			#region A_A

			DataTable table = doc.KZDataSet.Tables["A_A"];
			// Clear empties the table before the refill, so it holds only the current bars, in
			// ActivityBars list order.
			table.Clear();
			DataRow row;
			for (int i = 0; i < doc.ActivityBars.Count; i++)
			{
				row = table.NewRow();
				doc.ActivityBars[i].ConvertTo(row);
				table.Rows.Add(row);
			}
			#endregion // A_A

			#region A_R

			table = doc.KZDataSet.Tables["A_R"];
			table.Clear();
			for (int i = 0; i < doc.ResourceBars.Count; i++)
			{
				row = table.NewRow();
				doc.ResourceBars[i].ConvertTo(row);
				table.Rows.Add(row);
			}
			#endregion // A_R

			#region A_C

			table = doc.KZDataSet.Tables["A_C"];
			table.Clear();

			for (int i = 0; i < doc.Constraints.Count; i++)
			{
				row = table.NewRow();
				doc.Constraints[i].ConvertTo(row);
				table.Rows.Add(row);
			}
			#endregion // A_C

			#region A_TREE?

			TreeNode node;
			Kouteizu.Network.NodeTag tag;
			// One cursor is reused for every walk in this method, and each walk starts with a
			// FirstNode call on that tree's root.
			KZCommand.NODEPOSITION position = new KZCommand.NODEPOSITION();
			// Index i of this array matches doc.RootNodes[i] and the TREEID values: 0 is the R
			// tree, 1 to 6 are the numbered trees, 7 is MS.
			string[] as_szTable = new string[]
			{
				"A_TREER", "A_TREE1", "A_TREE2", "A_TREE3", "A_TREE4", "A_TREE5", "A_TREE6", "A_TREEMS"
			};
			for (int table_count = 0; table_count < as_szTable.Length; table_count++)
			{
				table = doc.KZDataSet.Tables[as_szTable[table_count]];
				table.Clear();
				node = KZCommand.FirstNode(doc.RootNodes[table_count], -1, ref position);
				// The walk ends when NextNode returns null.
				while (node != null)
				{
					tag = (Kouteizu.Network.NodeTag)node.Tag;
					row = table.NewRow();
					row["RN"] = table_count + 1;
					// Direct children of the root get DBNull as parent (ToDB turns null into
					// DBNull.Value). Deeper nodes store their parent's node ID, which
					// _EnsureNODEIDs has already set.
					if (!object.ReferenceEquals(node.Parent, doc.RootNodes[table_count]))
					{
						KZConvert.ToDB(row, "S_PARENT_STORED_NODEID", ((Kouteizu.Network.NodeTag)(node.Parent.Tag)).S_STORED_NODEID);
					}
					else
					{
						KZConvert.ToDB(row, "S_PARENT_STORED_NODEID", null);
					}
					KZConvert.ToDB(row, "S_STORED_NODEID", tag.S_STORED_NODEID);
					KZConvert.ToDB(row, "S_EXPAND_NORM", tag.S_EXPAND_NORM);
					KZConvert.ToDB(row, "S_EXPAND_TREE", tag.S_EXPAND_TREE);
					table.Rows.Add(row);
					node = KZCommand.NextNode(ref position);
				}
			}
			#endregion // A_TREE?

			#region A_NODE?

			as_szTable = new string[]
			{
				"A_NODER", "A_NODE1", "A_NODE2", "A_NODE3", "A_NODE4", "A_NODE5", "A_NODE6", "A_NODEMS"
			};
			for (int table_count = 0; table_count < as_szTable.Length; table_count++)
			{
				table = doc.KZDataSet.Tables[as_szTable[table_count]];
				table.Clear();
				node = KZCommand.FirstNode(doc.RootNodes[table_count], -1, ref position);
				while (node != null)
				{
					row = table.NewRow();
					((Kouteizu.Network.NodeTag)(node.Tag)).ConvertTo(row);
					// Only one row per table matches: the root's last direct child. For example,
					// with three top-level nodes it is the one at Index 2. Its other columns keep
					// what ConvertTo wrote.
					if (object.ReferenceEquals(node.Parent, doc.RootNodes[table_count])
						&& node.Index == doc.RootNodes[table_count].Nodes.Count - 1
					)
					{
						// 先頭（仮）ノードを終端ノードに戻す
						// TreeItemInsert の記事参照
						row["S_CODE"] = new UPString();
						row["S_DES"] = "";
					}
					table.Rows.Add(row);
					node = KZCommand.NextNode(ref position);
				}
			}
			#endregion // A_NODE?

			#region A_REL?

			as_szTable = new string[]
			{
				"A_RELR", "A_REL1", "A_REL2", "A_REL3", "A_REL4", "A_REL5", "A_REL6", "A_RELMS"
			};
			for (int table_count = 0; table_count < as_szTable.Length; table_count++)
			{
				table = doc.KZDataSet.Tables[as_szTable[table_count]];
				table.Clear();
				node = KZCommand.FirstNode(doc.RootNodes[table_count], -1, ref position);
				while (node != null)
				{
					tag = (Kouteizu.Network.NodeTag)node.Tag;
					// Writes one REL row per bar attached to the node. A node with no bars adds no
					// row, and a node with three bars adds three rows that share its node ID.
					foreach (Kouteizu.Network.AbstractBar bar in tag.AbstractBars)
					{
						row = table.NewRow();
						KZConvert.ToDB(row, "S_STORED_OBJID", bar.S_STORED_OBJID);
						KZConvert.ToDB(row, "S_STORED_NODEID", tag.S_STORED_NODEID);
						table.Rows.Add(row);
					}
					node = KZCommand.NextNode(ref position);
				}
			}
			#endregion // A_REL?
			
			// This rewrites RN in every A_TREE table, and in the other listed tables, to the row's
			// 1-based position.
			_EnsureRNColumn(doc.KZDataSet);

			// Runs last because it reads the A_A rows written above.
			_EnsureEditSpan(doc.KZDataSet);
		}
		#endregion // public static void Execute(Kouteizu.Network.KZDocument doc, bool bResetAllOBJIDs, bool bResetAllNODEIDs)
		
		#region private static void _EnsureOBJIDs(Kouteizu.Network.KZDocument doc, bool bResetAllOBJIDs)
		/// <summary>
		/// Works in two passes over one dictionary shared by activity and resource bars, so an ID
		/// is unique across both lists. The first pass keeps valid IDs and nulls empty or repeated
		/// ones; when an ID repeats, the bar earlier in list order keeps it. The second pass gives
		/// each null ID a fresh value.
		/// </summary>
		private static void _EnsureOBJIDs(Kouteizu.Network.KZDocument doc, bool bResetAllOBJIDs)
		{
			Dictionary<UPString, Kouteizu.Network.AbstractBar> dicNode = new Dictionary<UPString, Kouteizu.Network.AbstractBar>();
			if (bResetAllOBJIDs)
			{
				foreach (Kouteizu.Network.ActivityBar bar in doc.ActivityBars)
				{
					bar.S_STORED_OBJID = null;
				}
				foreach (Kouteizu.Network.ResourceBar bar in doc.ResourceBars)
				{
					bar.S_STORED_OBJID = null;
				}
			}
			else
			{
				#region S_STORED_OBJID が nul でないものを登録
				foreach (Kouteizu.Network.ActivityBar bar in doc.ActivityBars)
				{
					if (bar.S_STORED_OBJID != null)
					{
						if (bar.S_STORED_OBJID.Length == 0)
						{
							bar.S_STORED_OBJID = null;
						}
						else if (dicNode.ContainsKey(bar.S_STORED_OBJID))
						{
							bar.S_STORED_OBJID = null;
						}
						else
						{
							dicNode.Add(bar.S_STORED_OBJID, bar);
						}
					}
				}
				foreach (Kouteizu.Network.ResourceBar bar in doc.ResourceBars)
				{
					if (bar.S_STORED_OBJID != null)
					{
						if (bar.S_STORED_OBJID.Length == 0)
						{
							bar.S_STORED_OBJID = null;
						}
						else if (dicNode.ContainsKey(bar.S_STORED_OBJID))
						{
							bar.S_STORED_OBJID = null;
						}
						else
						{
							dicNode.Add(bar.S_STORED_OBJID, bar);
						}
					}
				}
				#endregion
			}
			#region S_STORED_OBJID が null であるものを発行、登録
			{
				// Requires A_ODOC to have at least one row. A DBNull or empty prefix becomes null
				// through KZConvert.To, and concatenating null leaves just the hex part.
				string szPrefix = (string)KZConvert.To(typeof(string), doc.KZDataSet.Tables["A_ODOC"].Rows[0]["DEFAULT_STORED_OBJID_PREFIX"]);
				// rand.Next() is a non-negative int and "X" formats it as uppercase hex without
				// padding. For example, with prefix "A", 255 gives "AFF"; the suffix has at most
				// eight digits.
				Random rand = new Random();
				foreach (Kouteizu.Network.ActivityBar bar in doc.ActivityBars)
				{
					if (bar.S_STORED_OBJID == null)
					{
						// Keeps drawing until the candidate is not in the dictionary, then
						// registers it so later bars cannot receive it.
						do
						{
							bar.S_STORED_OBJID = new UPString(szPrefix + rand.Next().ToString("X"));
						}
						while (dicNode.ContainsKey(bar.S_STORED_OBJID));
						dicNode.Add(bar.S_STORED_OBJID, bar);
					}
				}
				foreach (Kouteizu.Network.ResourceBar bar in doc.ResourceBars)
				{
					if (bar.S_STORED_OBJID == null)
					{
						do
						{
							bar.S_STORED_OBJID = new UPString(szPrefix + rand.Next().ToString("X"));
						}
						while (dicNode.ContainsKey(bar.S_STORED_OBJID));
						dicNode.Add(bar.S_STORED_OBJID, bar);
					}
				}
			}
			#endregion
		}
		#endregion // private static void _EnsureOBJIDs(Kouteizu.Network.KZDocument doc, bool bResetAllOBJIDs)

		#region private static void _EnsureNODEIDs(Kouteizu.Network.KZDocument doc, bool bResetAllNODEIDs)
		/// <summary>
		/// Applies the same keep-or-null-then-generate scheme as _EnsureOBJIDs to the nodes of all
		/// eight trees, ID_MIN through ID_MAX inclusive. Uniqueness holds across every tree, and on
		/// a duplicate the node met first keeps the ID, with the R tree walked first.
		/// </summary>
		private static void _EnsureNODEIDs(
			Kouteizu.Network.KZDocument doc,
			bool bResetAllNODEIDs)
		{
			#region Preparation, S_STORED_NODEIDの重複チェックとnull化
			Dictionary<UPString, TreeNode> dicNode = new Dictionary<UPString, TreeNode>();
			TreeNode node;
			Kouteizu.Network.NodeTag tag;
			KZCommand.NODEPOSITION position = new KZCommand.NODEPOSITION();
			int idTreeMax;
			int idTree;
			if (bResetAllNODEIDs)
			{
				#region S_STORED_NODEID を無条件に null に
				for (idTreeMax = (int)Kouteizu.Network.TREEID.ID_MAX, idTree = (int)Kouteizu.Network.TREEID.ID_MIN; idTree <= idTreeMax; ++idTree)
				{
					node = KZCommand.FirstNode((TreeNode)(doc.RootNodes[idTree]), -1, ref position);
					while (node != null)
					{
						tag = (Kouteizu.Network.NodeTag)(node.Tag);
						tag.S_STORED_NODEID = null;
						node = KZCommand.NextNode(ref position);
					}
				}
				#endregion
			}
			else
			{
				#region S_STORED_NODEID が nul でないものを登録
				for (idTreeMax = (int)Kouteizu.Network.TREEID.ID_MAX, idTree = (int)Kouteizu.Network.TREEID.ID_MIN; idTree <= idTreeMax; ++idTree)
				{
					node = KZCommand.FirstNode((TreeNode)(doc.RootNodes[idTree]), -1, ref position);
					while (node != null)
					{
						tag = (Kouteizu.Network.NodeTag)(node.Tag);

						if (tag.S_STORED_NODEID != null)
						{
							if (tag.S_STORED_NODEID.Length == 0)
							{
								tag.S_STORED_NODEID = null;
							}
							else if (dicNode.ContainsKey(tag.S_STORED_NODEID))
							{
								tag.S_STORED_NODEID = null;
							}
							else
							{
								dicNode.Add(tag.S_STORED_NODEID, node);
							}
						}
						node = KZCommand.NextNode(ref position);
					}
				}
				#endregion
			}
			#endregion

			#region S_STORED_NODEID が null であるものを発行、登録
			// Like the object-ID prefix, this reads row 0 of A_ODOC, which must exist.
			string szPrefix = (string)KZConvert.To(typeof(string), doc.KZDataSet.Tables["A_ODOC"].Rows[0]["DEFAULT_STORED_NODEID_PREFIX"]);
			Random rand = new Random();
			for (idTreeMax = (int)Kouteizu.Network.TREEID.ID_MAX, idTree = (int)Kouteizu.Network.TREEID.ID_MIN; idTree <= idTreeMax; ++idTree)
			{
				node = KZCommand.FirstNode((TreeNode)(doc.RootNodes[idTree]), -1, ref position);
				while (node != null)
				{
					tag = (Kouteizu.Network.NodeTag)(node.Tag);

					if (tag.S_STORED_NODEID == null)
					{
						do
						{
							tag.S_STORED_NODEID = new UPString(szPrefix + rand.Next().ToString("X"));
						}
						while (dicNode.ContainsKey(tag.S_STORED_NODEID));
						dicNode.Add(tag.S_STORED_NODEID, node);
					}
					node = KZCommand.NextNode(ref position);
				}
			}
			#endregion
		}
		#endregion // private static void _EnsureNODEIDs(Kouteizu.Network.KZDocument doc, bool bResetAllNODEIDs)

		#region private static void _EnsureRNColumn(DataSet kzds)
		/// <summary>
		/// Lists 30 tables, and each must exist in the DataSet. For example, a table with three
		/// rows gets RN values 1, 2 and 3 in its current row order.
		/// </summary>
		private static void _EnsureRNColumn(DataSet kzds)
		{
			string[] as_szTable = new string[]
			{
				"A_TREER", "A_TREEMS", "A_TREE1", "A_TREE2", "A_TREE3", "A_TREE4", "A_TREE5", "A_TREE6"

				, "A_OBTLR", "A_OBTLMS", "A_OBTL1", "A_OBTL2", "A_OBTL3", "A_OBTL4", "A_OBTL5", "A_OBTL6"
				, "A_OBLYR", "A_OBLYMS", "A_OBLY1", "A_OBLY2", "A_OBLY3", "A_OBLY4", "A_OBLY5", "A_OBLY6"
				, "A_OPRDES", "A_OHIDE", "A_OLEGND", "A_OFLOWA", "A_OFLOWC", "A_OURL"
			};
			for (int i = 0; i < as_szTable.Length; i++)
			{
				DataTable table = kzds.Tables[as_szTable[i]];
				for (int k = 0; k < table.Rows.Count; k++)
				{
					table.Rows[k]["RN"] = k + 1;
				}
			}
		}
		#endregion // private static void _EnsureRNColumn(DataSet kzds)

		#region private static void _EnsureEditSpan(DataSet kzds)
		/// <summary>
		/// Finds the earliest start and latest end across the A_A, A_WPN and A_AV rows and the
		/// stored EDIT_FROM/EDIT_UNTIL, skipping DBNull cells, then writes the range back to row 0
		/// of A_ODOC. The two initial values act as "not found" sentinels: the start one is far
		/// later and the end one far earlier than the expected data, so any real value replaces
		/// them.
		/// </summary>
		private static void _EnsureEditSpan(DataSet kzds)
		{
			DateTime dtFrom_NONSPECIFIC = new DateTime(2500, 1, 1, 0, 0, 0);
			DateTime dtUntil_NONSPECIFIC = new DateTime(1970, 1, 1, 0, 0, 0);

			DateTime dtFrom = dtFrom_NONSPECIFIC;
			DateTime dtUntil = dtUntil_NONSPECIFIC;

			foreach (DataRow row in kzds.Tables["A_A"].Rows)
			{
				if (!Convert.IsDBNull(row["S_ES1"]) && (DateTime)row["S_ES1"] < dtFrom)
				{
					dtFrom = (DateTime)row["S_ES1"];
				}
				if (!Convert.IsDBNull(row["S_EF1"]) && (DateTime)row["S_EF1"] > dtUntil)
				{
					dtUntil = (DateTime)row["S_EF1"];
				}
			}

			foreach (DataRow row in kzds.Tables["A_WPN"].Rows)
			{
				if (!Convert.IsDBNull(row["dateFrom"]) && (DateTime)row["dateFrom"] < dtFrom)
				{
					dtFrom = (DateTime)row["dateFrom"];
				}
				if (!Convert.IsDBNull(row["dateUntil"]) && (DateTime)row["dateUntil"] > dtUntil)
				{
					dtUntil = (DateTime)row["dateUntil"];
					// The shift only happens when this row raised the maximum. For example, a
					// dateUntil of midnight on some day yields midnight of the next day, and later
					// rows are compared against that shifted value.
					dtUntil = dtUntil.AddDays(1);
				}
			}
			foreach (DataRow row in kzds.Tables["A_AV"].Rows)
			{
				if (!Convert.IsDBNull(row["S_DFRA"]) && (DateTime)row["S_DFRA"] < dtFrom)
				{
					dtFrom = (DateTime)row["S_DFRA"];
				}
				if (!Convert.IsDBNull(row["S_DTOA"]) && (DateTime)row["S_DTOA"] > dtUntil)
				{
					dtUntil = (DateTime)row["S_DTOA"];
				}
			}
			{
				DateTime dtFrom2;
				DateTime dtUntil2;
				if (!Convert.IsDBNull(kzds.Tables["A_ODOC"].Rows[0]["EDIT_FROM"]))
				{
					dtFrom2 = (DateTime)kzds.Tables["A_ODOC"].Rows[0]["EDIT_FROM"];
					if (dtFrom2 < dtFrom) dtFrom = dtFrom2;
				}
				if (!Convert.IsDBNull(kzds.Tables["A_ODOC"].Rows[0]["EDIT_UNTIL"]))
				{
					dtUntil2 = (DateTime)kzds.Tables["A_ODOC"].Rows[0]["EDIT_UNTIL"];
					if (dtUntil2 > dtUntil) dtUntil = dtUntil2;
				}

				// Neither bound was found, so the range becomes one year from now.
				if (dtFrom == dtFrom_NONSPECIFIC && dtUntil == dtUntil_NONSPECIFIC)
				{
					// 各日時を全く取得できなかった場合
					dtFrom = DateTime.Now;
					dtUntil = dtFrom.AddYears(1);  // 範囲は１年間と強制的に決定
				}
				else if (dtFrom != dtFrom_NONSPECIFIC && dtUntil != dtUntil_NONSPECIFIC)
				{
					// 各日時が両方とも負でない場合
					if (dtFrom >= dtUntil)
					{
						dtUntil = dtFrom.AddYears(1);      // 範囲は１年間と強制的に決定
					}
				}
				else if (dtFrom != dtFrom_NONSPECIFIC && dtUntil == dtUntil_NONSPECIFIC)
				{
					// Only the start was found; the end becomes start plus one year, capped at the
					// start sentinel.
					dtUntil = dtFrom.AddYears(1);      // 範囲は１年間と強制的に決定
					if (dtUntil > dtFrom_NONSPECIFIC)
					{
						dtUntil = dtFrom_NONSPECIFIC;   // dtFromは負でないので必ずdtUntilが大きいはず
					}
				}
				else
				{
					// 各日時が両方とは言えない何らかの事情で負
					dtFrom = dtUntil.AddYears(-1);     // 範囲は１年間と強制的に決定
					// Only the end was found; the start becomes end minus one year, floored at the
					// end sentinel.
					if (dtFrom < dtUntil_NONSPECIFIC)
					{
						dtFrom = dtUntil_NONSPECIFIC;   // dtUntilは負でないので必ずdtFromが小さいはず
					}
				}
				// Both values are always written back, even when they came from the existing
				// EDIT_FROM/EDIT_UNTIL unchanged.
				kzds.Tables["A_ODOC"].Rows[0]["EDIT_FROM"] = dtFrom;
				kzds.Tables["A_ODOC"].Rows[0]["EDIT_UNTIL"] = dtUntil;
			}
		}
		#endregion // private static void _EnsureEditSpan(DataSet kzds)
	}
}
