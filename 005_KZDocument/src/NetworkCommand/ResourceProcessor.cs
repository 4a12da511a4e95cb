/*
 * Keeps the resource master table A_RDEF, the A_AV rows that refer to it, the document's resource
 * bars and the children of the first root tree node consistent when resources are inserted,
 * removed or recoded. Each public edit changes the tables first and then calls
 * MergeTREE_RFromA_RDEF. That method rebuilds the root's children in A_RDEF row order. It reuses
 * existing nodes by code, creates nodes for new rows and sets aside nodes whose code is no longer
 * defined. The root's last child is treated as the unsorted-resources node and always stays at the
 * end.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using Kouteizu.DataType;
using Kouteizu.Network;

namespace Kouteizu.NetworkCommand {
	public class ResourceProcessor {

		public ResourceProcessor(KZDocument doc) {
			this.doc = doc;
		}

		/// <summary>
		/// Nodes created by merges; the list is not cleared here, so it accumulates over every
		/// merge run by this instance.
		/// </summary>
		public List<TreeNode> AddedNodes {
			get { return added; }
		}

		/// <summary>
		/// Former root children whose codes were missing from A_RDEF at merge time; these are also
		/// accumulated and never cleared here.
		/// </summary>
		public List<TreeNode> RemovedNodes {
			get { return removed; }
		}

		/// <summary>
		/// Throws KZCommandException if the code already exists; otherwise it inserts the row and
		/// re-syncs the tree before returning the new row.
		/// </summary>
		public DataRow InsertNewResourceMaster(UPString szNewCODE, String szDescription, int iIndex) {
			DataTable tbl = doc.KZDataSet.Tables["A_RDEF"];
			CheckResourceCodeConfliction(tbl, szNewCODE);
			DataRow row = InsertResourceDef(tbl, szNewCODE, szDescription, iIndex);
			MergeTREE_RFromA_RDEF();
			return row;
		}

		private static DataRow InsertResourceDef(DataTable tbl, UPString szNewCODE, String szDescription, int iIndex) {
			DataRow row = tbl.NewRow();
			row["CODE"] = szNewCODE;
			row["DES"] = szDescription;
			// An index outside the existing rows means the row is simply appended at the end.
			if (iIndex < 0 || iIndex >= tbl.Rows.Count) {
				tbl.Rows.Add(row);
			} else {
				// DataRowCollection cannot move rows, so the tail is rebuilt. Example: with rows
				// A,B,C and iIndex 1, appending gives A,B,C,N. Copying B and C gives
				// A,B,C,N,B',C'. Removing slot 1 twice leaves A,N,B',C'.
				int first = iIndex;
				int last = tbl.Rows.Count;
				tbl.Rows.Add(row);
				for (int i = first; i < last; i++) {
					tbl.Rows.Add(KZCommand.NewCopyOfDataRow(tbl, tbl.Rows[i]));
				}
				for (int i = 0; i < last - first; i++) {
					tbl.Rows.RemoveAt(first);
				}
			}
			return row;
		}

		private void CheckResourceCodeConfliction(DataTable tbl, UPString szNewCODE) {
			foreach (DataRow row in tbl.Rows) {
				if ((UPString)row["CODE"] == szNewCODE) {
					throw new KZCommandException("InsertNewResource : " + (string)szNewCODE + " already exists.");
				}
			}
		}

		public void RemoveResourceMaster(UPString szCODEToRemove) {
			// i advances only for kept bars, so the bar that shifts into slot i after a removal is
			// examined next.
			for (int i = 0; i < doc.ResourceBars.Count; ) {
				ResourceBar rebar = doc.ResourceBars[i];
				if (rebar.S_RES_CODE == szCODEToRemove) {
					new KZCommand(doc).RemoveResourceBar(rebar);
				} else {
					++i;
				}
			}
			DataTable tbl = doc.KZDataSet.Tables["A_AV"];
			// These loops do not advance i after RemoveAt, because the following row slides into
			// slot i.
			for (int i = 0; i < tbl.Rows.Count; ) {
				if ((UPString)tbl.Rows[i]["S_CODE"] == szCODEToRemove) {
					tbl.Rows.RemoveAt(i);
				} else {
					++i;
				}
			}
			tbl = doc.KZDataSet.Tables["A_RDEF"];
			for (int i = 0; i < tbl.Rows.Count; ) {
				if ((UPString)tbl.Rows[i]["CODE"] == szCODEToRemove) {
					tbl.Rows.RemoveAt(i);
				} else {
					++i;
				}
			}
			MergeTREE_RFromA_RDEF();
		}

        /// <summary>
        /// The whole map is validated before anything changes, so a rejected map leaves the
        /// document untouched.
        /// </summary>
        public void ChangeResourceCodeOfResourceMaster(Dictionary<UPString, UPString> mapOldCODEToNewCODE) {
            Dictionary<UPString, bool> codes = new Dictionary<UPString, bool>();
            // 資源マスタ内のコードリスト作成
            DataTable tbl = doc.KZDataSet.Tables["A_RDEF"];
            for (int i = 0; i < tbl.Rows.Count; i++) {
                try {
                    // Dictionary.Add throws on a duplicate key, so duplicate codes in A_RDEF, as
                    // well as conversion failures, are reported as a broken master.
                    codes.Add(KZConvert.ToUPString(tbl.Rows[i]["CODE"]), true);
                } catch {
                    throw new KZCommandException("ChangeResourceCode : The existing resource master(A_RDEF) is broken.");
                }
            }

            // 変更するコードはあるのか
            foreach (UPString szOldCode in mapOldCODEToNewCODE.Keys) {
                bool bRemoved;
                try {
                    // Every old code must exist in A_RDEF; removing it frees that code for reuse
                    // as a new code.
                    bRemoved = codes.Remove(szOldCode);
                } catch {
                    bRemoved = false;
                }
                if (!bRemoved) {
                    throw new KZCommandException("ChangeResourceCode : The undefined resource code is about to change. (Code = " + szOldCode + ")");
                }
            }
            // 変更すべきでないコードはすでにあるのか
            foreach (UPString szNewCode in mapOldCODEToNewCODE.Values) {
                try {
                    // New codes must not clash with untouched codes or with each other. For {A,B},
                    // the map A→B fails, because B is still there. The map A→B, B→A succeeds as a
                    // swap.
                    codes.Add(szNewCode, true);
                } catch {
                    throw new KZCommandException("ChangeResourceCode : The existing resource code is about to define. (Code = " + szNewCode + ")");
                }
            }

            // コード変更
            for (int i = 0; i < doc.ResourceBars.Count; i++) {
                ResourceBar reBar = doc.ResourceBars[i];
                // Each item is looked up by its current, unchanged code and rewritten once, so
                // swaps do not cascade.
                if (mapOldCODEToNewCODE.ContainsKey(reBar.S_RES_CODE))
                    reBar.S_RES_CODE = mapOldCODEToNewCODE[reBar.S_RES_CODE];
            }
            // 作業割付コード変更
            tbl = doc.KZDataSet.Tables["A_AV"];
            for (int i = 0; i < tbl.Rows.Count; i++) {
                if (mapOldCODEToNewCODE.ContainsKey(KZConvert.ToUPString(tbl.Rows[i]["S_CODE"])))
                    tbl.Rows[i]["S_CODE"] = mapOldCODEToNewCODE[KZConvert.ToUPString(tbl.Rows[i]["S_CODE"])];
            }
            // 資源マスタコード変更
            tbl = doc.KZDataSet.Tables["A_RDEF"];
            for (int i = 0; i < tbl.Rows.Count; i++) {
                if (mapOldCODEToNewCODE.ContainsKey(KZConvert.ToUPString(tbl.Rows[i]["CODE"])))
                    tbl.Rows[i]["CODE"] = mapOldCODEToNewCODE[KZConvert.ToUPString(tbl.Rows[i]["CODE"])];
            }
            // ツリー変更
            TreeNode node = doc.RootNodes[0];
            KZCommand.NODEPOSITION position = new KZCommand.NODEPOSITION();
            for (node = KZCommand.FirstNode(node, -1, ref position); node != null; node = KZCommand.NextNode(ref position)) {
                if (mapOldCODEToNewCODE.ContainsKey(((NodeTag)node.Tag).S_CODE))
                    ((NodeTag)node.Tag).S_CODE = mapOldCODEToNewCODE[((NodeTag)node.Tag).S_CODE];
            }
            return;
        }

		public void MergeTREE_RFromA_RDEF() {
			DataTable tbl = doc.KZDataSet.Tables["A_RDEF"];
			TreeNode root = doc.RootNodes[0];
			// An empty root first gets the unsorted node, so there is always a last child to keep
			// at the end.
			if (root.Nodes.Count == 0) {
				AddUnsortedNode(root);
			}
			Dictionary<UPString, int> map = MakeResourceMap(tbl);
			TreeNode[] nodeOrder = MakeNodeOrderTable(root, tbl, map);
			root.Nodes.Clear();
			AddNodes(root, tbl, nodeOrder);
			KZCommand._EnsureNodes(doc, TREEID.ID_MIN);
		}

		/// <summary>
		/// Slot i, for i below the row count, matches A_RDEF row i, so an empty slot gets a fresh
		/// node built from that row.
		/// </summary>
		private void AddNodes(TreeNode root, DataTable tbl, TreeNode[] nodeOrder) {
			for (int i = 0; i < nodeOrder.Length; i++) {
				TreeNode node = nodeOrder[i];
				if (node != null) {
					root.Nodes.Add(node);
				} else {
					DataRow row = tbl.Rows[i];
					TreeNode cur = CreateNewNode(row);
					root.Nodes.Add(cur);
				}
			}
		}

		private TreeNode CreateNewNode(DataRow row) {
			NodeTag tag = new NodeTag();
			tag.S_CODE = KZConvert.ToUPString(row["CODE"]);
			tag.S_DES = (String)KZConvert.To(typeof(String), row["DES"]);
			TreeNode node = new TreeNode();
			node.Tag = tag;
			node.Text = tag.S_DES;
			AddedNodes.Add(node);
			return node;
		}

		private TreeNode[] MakeNodeOrderTable(TreeNode root, DataTable tbl, IDictionary<UPString, int> map) {
			// One slot is added beyond the rows for the unsorted node. The loop skips the root's
			// last child, which goes straight into that final slot.
			TreeNode[] nodeOrder = new TreeNode[tbl.Rows.Count + 1];
			for (int i = 0; i < root.Nodes.Count - 1; i++) {
				TreeNode node = root.Nodes[i];
				UPString code = ((NodeTag)node.Tag).S_CODE;
				if (map.ContainsKey(code)) {
					int order = map[code];
					nodeOrder[order] = node;
				} else {
					/// 知らないノードはいったん貯めこんでおく
					RemovedNodes.Add(node);
				}
			}
			nodeOrder[tbl.Rows.Count] = root.LastNode;
			return nodeOrder;
		}

		private static Dictionary<UPString, int> MakeResourceMap(DataTable tbl) {
			Dictionary<UPString, int> map = new Dictionary<UPString, int>();
			for (int order = 0; order < tbl.Rows.Count; order++) {
				UPString code = KZConvert.ToUPString(tbl.Rows[order]["CODE"]);
				// This throws if A_RDEF holds the same code twice.
				map.Add(code, order);
			}
			return map;
		}

		private static void AddUnsortedNode(TreeNode root) {
			TreeNode unsorted = new TreeNode();
			NodeTag tag = new NodeTag();
			// The unsorted node gets a status but no code or text.
			tag.S_STATUS = (uint)RESOURCESTATUS.RS_UNSORTED;
			unsorted.Tag = tag;
			root.Nodes.Add(unsorted);
		}

		private readonly KZDocument doc;
		readonly List<TreeNode> added = new List<TreeNode>();
		readonly List<TreeNode> removed = new List<TreeNode>();


	}
}
