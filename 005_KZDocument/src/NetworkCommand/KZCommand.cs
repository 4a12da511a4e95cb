/*
 * Edits the networks held by a KZDocument: its trees of TreeNodes (one per TREEID, where ID_MIN is
 * the resource tree, ID_MS the milestone tree and the ids between them are views), its activity
 * bars, resource bars and constraints, and the DataSet tables behind them. Each TreeNode carries a
 * NodeTag whose S_STATUS flags mark group nodes, and whose AbstractBars list names the bars drawn
 * on that node. In views and the resource tree, the last child of the root acts as the unsorted
 * group. Bars change trees by a _DetachFromTrees, SetTreeNode, _AttachToTrees sequence, and
 * _AttachToTrees enforces the placement rules. FirstNode/NextNode/PrevNode walk trees in pre-order
 * through a caller-owned NODEPOSITION. Loading and saving clear the document, then convert between
 * the DataSet and this network.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;
using Kouteizu.Network;
using Constraint = Kouteizu.Network.Constraint;
using Kouteizu.DataType;
using System.Data;
using System.Collections.Generic;
using Kouteizu.IO;

namespace Kouteizu.NetworkCommand
{
    /// <summary>
    /// Instance commands act on the one document given to the constructor. Static helpers take the
    /// document or node explicitly, so they can be used before a KZCommand exists.
    /// </summary>
    public class KZCommand : IKZCommand
    {
        // Copy-Source Information
        public struct COPY_SRCINFO
        {
            /// <summary>
            /// One entry per subtree to copy; a sequence of these goes to DOCSCopyHierarchies and
            /// on to TreeCopier. DOCSCopyView fills one entry per top-level view node, with iDepth
            /// -1 and both flags false.
            /// </summary>
            public TreeNode		nodeSource;
            public int			iDepth;
            public bool			bCopyOnlyNodesOfBars;
            public bool			bCopyActivityBars;
        };


        // Copy-Destination Information
        public struct COPY_DSTINFO
        {
            /// <summary>
            /// One entry per destination tree, passed as an array to
            /// BarCopier.DOCSCopyActivityBarsEx; no member of this class reads these fields itself.
            /// </summary>
            public TREEID		idTreeID;										// Tree ID
		    /// <summary>
		    /// The paste mode is a small integer whose allowed values 0 to 3 are encoded in the
		    /// field name.
		    /// </summary>
		    public int	    iPasteMode_0Merge_1Insert_2Unsorted_3Flat;		// Paste Mode
		    public TreeNode		nodeParent;										// Parent Node
		    public int		    iIndex;											// Index of inserted Node
            public bool         bIncludeRoot;                                   // Include Root Node for Resource Tree

        };

	
        // DOC::CopyHierarchy
        public static bool DOCSCopyHierarchies(
			KZDocument docDst,
			TreeNode		nodeNewParent,			// Note : this node must belong to one of the trees.
			int				iCopyMode_0Merge_1Insert,
			int				iIndexOfInsert,			// "-1" means that all nodes will be inserted at the tailing position.
			KZDocument      docSrc,
            System.Collections.Generic.IEnumerable<COPY_SRCINFO> arrayCOPY_SRCINFO,
            System.Collections.Generic.IDictionary<TreeNode, TreeNode>			nodeMap,
			bool			bCheckOnly
		)
		{
			// The null test must come before IsGroupNode, which casts node.Tag without a null
			// check. Every test here returns false when bCheckOnly is set and throws otherwise;
			// the class uses this check-or-throw pattern throughout.
			if (nodeNewParent == null)
			{
				if (bCheckOnly) return false;
                throw new KZCommandException("DOCSCopyHierarchy : The destination node must be specified.");
			}
			if (IsGroupNode(nodeNewParent) == false)
			{
				if (bCheckOnly) return false;
				throw new KZCommandException("DOCSCopyHierarchy : The destination node must be a group node.");
			}
			// FindDestinationTreeId returns TREEID.COUNT when the root of nodeNewParent is not one
			// of docDst's roots, for example a node from another document.
			TREEID idTreeDst = FindDestinationTreeId(docDst, nodeNewParent);
			if (idTreeDst == TREEID.COUNT)
			{
				if (bCheckOnly) return false;
                throw new KZCommandException("DOCSCopyHierarchy : The destination node must be a member of the destination document.");
			}
			if (idTreeDst == TREEID.ID_MIN)
			{
				if (bCheckOnly) return false;
				throw new KZCommandException("DOCSCopyHierarchy : can not copy nodes into the resource tree.");
			}
			// All checks passed. A check-only call stops here without creating anything.
			if (bCheckOnly) return true;
			
			// The caller's map is handed to the copier so it can record source-to-new node pairs;
			// DOCSCopyView later looks bars up in that map.
			TreeCopier treeCopier = new TreeCopier(docDst, docSrc);
			treeCopier.NodeMap = nodeMap;
			// Mode 0 merges into the parent; any other value inserts at iIndexOfInsert, where -1
			// appends.
			if (0 == iCopyMode_0Merge_1Insert)
        	{
					treeCopier.MergeTree(nodeNewParent, arrayCOPY_SRCINFO);
			}
			else
			{
				treeCopier.InsertTree(nodeNewParent, iIndexOfInsert, arrayCOPY_SRCINFO);
			}
			return true;
		}

        /// <summary>
        /// Climbs from the given node to its root, then compares that root with docDst.RootNodes
        /// from ID_MIN through ID_MS. Unlike GetTreeID, it reports a miss by returning COUNT
        /// instead of throwing.
        /// </summary>
        private static TREEID FindDestinationTreeId(
			KZDocument docDst,
            TreeNode nodeNewParent)
        {
            TreeNode nodeRoot = nodeNewParent;
            while(nodeRoot.Parent != null)
            {
                nodeRoot = nodeRoot.Parent;
            }

            TREEID idTreeDst = TREEID.COUNT;
            for (int i = (int)TREEID.ID_MIN; i <= (int)TREEID.ID_MS; i++)
            {
                if (((KZDocument)docDst).RootNodes[i] == nodeRoot)
                {
                    idTreeDst = (TREEID)i;
                    break;
                }
            }
            return idTreeDst;
        }

        // DOC::CopyActivityBar
        public static bool DOCSCopyActivityBars(
			KZDocument	docDst,
			TreeNode	nodeNewParent,
			int			iIndexOfNewParent,				// "-1" means that new nodes will be appended.
			int			iCopyModeOfOtherTrees_0Merge_1Insert_2Unsorted,
			bool		bIncludeRootNodeForOtherTrees,
			KZDocument	docSrc,
			TREEID		idTreeSrcMain,
            List<ActivityBar>	arrayActivityBars,
			IDictionary<TreeNode, TreeNode>		mapSrcNodeToNewNode,
			bool		bCheckOnly
		)
		{
			// The core of this function is defined in class "BarCopier".
            BarCopier barCopier = new BarCopier(docSrc, docDst);
			// With a null map the BarCopier keeps the map it already holds.
			if (mapSrcNodeToNewNode != null) {
				barCopier.NodeMap = mapSrcNodeToNewNode;
			}
			// The validation and the copying both happen inside BarCopier; this method only wires
			// the documents and map together.
			return barCopier.DOCSCopyActivityBars(
				nodeNewParent,
				iIndexOfNewParent,
				iCopyModeOfOtherTrees_0Merge_1Insert_2Unsorted,
				bIncludeRootNodeForOtherTrees,
				idTreeSrcMain,
				arrayActivityBars
			);
		}

        // DOC::CopyActivityBarEx
        public static bool DOCSCopyActivityBarsEx(
			KZDocument		docDst,
			COPY_DSTINFO[]	infoDst,
			KZDocument		docSrc,
			IEnumerable<ActivityBar> bars,
            Dictionary<TreeNode, TreeNode> mapSrcNodeToNewNode_CanBeNull,
            bool			bCheckOnly
		)
		{
			// The core of this function is defined in class "BarCopier".
			BarCopier barCopier = new BarCopier(docSrc, docDst);
			// A null map leaves the copier's own map in place, hence the parameter name.
			if (mapSrcNodeToNewNode_CanBeNull != null) {
				barCopier.NodeMap = mapSrcNodeToNewNode_CanBeNull;
			}
			return barCopier.DOCSCopyActivityBarsEx(infoDst, bars);
		}

        /// <summary>
        /// Adds iDepth new group levels above the top of a view tree. A chain of new groups is
        /// inserted at index 0 of the root, every old top-level node except the unsorted group is
        /// moved into the deepest new group, and the unsorted group's contents can optionally be
        /// moved into a new group there too. Example: root [A,B,U] with iDepth 2 becomes [G1,U]
        /// with G1 &gt; G2 &gt; {A,B}. The return value is the topmost new group, G1.
        /// </summary>
        public TreeNode DOCSLowerTree(
			TREEID  eTreeID,
			uint	iDepth,
			bool	bIncludeUnsortedGroup,
			bool	bIncludeUnsortedGroupEvenIfEmpty
		)
        {
            if (eTreeID == TREEID.ID_MS || eTreeID == TREEID.ID_MIN)
            {
                throw new KZCommandException("DOCSLowerTree : Neither Milestone Tree nor Resource Tree has hierarchy.");
            }
            else if (iDepth == 0)
            {
                throw new KZCommandException("DOCSLowerTree : The Depth-Parameter(iDepth) must be greater than 0.");
            }

            TreeNode root = m_doc.RootNodes[(int)eTreeID];
            TreeNode parent = root;

            // Insert new nodes at the top
            TreeNode newParent = parent;
            // The post-decrement runs the body exactly iDepth times; iDepth is unsigned and 0 was
            // rejected above.
            while (iDepth-- > 0)
            {
                // The first pass inserts at index 0 of the root, so the chain comes before the old
                // top-level nodes. Later passes insert into the just-created group, which is
                // empty, so index 0 is its only slot.
                InsertNode(parent, 0, true, out newParent, false);
                parent = newParent;
            }

            // Move old nodes under the new nodes
            TreeNode node;
            // Index 0 holds the new chain and the last index holds the unsorted group, so index 1
            // is always the next old node to move. The loop stops when only those two remain.
            while (root.Nodes.Count > 2)
            {
                node = root.Nodes[1];
                root.Nodes.Remove(node);
                newParent.Nodes.Add(node);
            }
            if (bIncludeUnsortedGroup)
            {
                // After the loop the root has exactly two children, so Nodes[1] is the unsorted
                // group. An empty unsorted group is only wrapped when
                // bIncludeUnsortedGroupEvenIfEmpty is set.
                if (bIncludeUnsortedGroupEvenIfEmpty || root.Nodes[1].Nodes.Count > 0)
                {
                    TreeNode newNode;
                    // Index -1 appends the new group after the nodes just moved into newParent.
                    InsertNode(newParent, -1, true, out newNode, false);
                    // Insert as the unsorted group

                    // Move old nodes under the new nodes
                    while (root.Nodes[1].Nodes.Count > 0)
                    {
                        node = root.Nodes[1].Nodes[0];
                        root.Nodes[1].Nodes.Remove(node);
                        newNode.Nodes.Add(node);
                    }
                }
            }

            // Index 0 is the top of the inserted chain, not the deepest group.
            return root.Nodes[0];
        }

        /// <summary>
        /// Returns the nodes from just below nodeBase down to node, top first, with nodeBase itself
        /// excluded. Example: for A &gt; B &gt; C with base A and node C, the list is [B, C]; if
        /// node equals nodeBase the list is empty. Throws if the climb reaches the top without
        /// meeting nodeBase.
        /// </summary>
        internal static List<TreeNode> _DOCSGetReferenceNodePath(TreeNode node, TreeNode nodeBase)
        {
            List<TreeNode> arrayPath = new List<TreeNode>();
            while (node != null)
            {
                if (node == nodeBase) break;
                arrayPath.Insert(0, node);
                node = node.Parent;
            }
            if (node != nodeBase)
            {
                throw new KZCommandException("_DOCSGetReferenceNodePath : The specfied BaseNode was not found.");
            }
            return arrayPath;
        }

        // DOC::MergeCalendar
        public static void DOCSMergeCalendar(
			KZDocument	docDst,
			KZDocument	docSrc,
            List<int> arrayWNUM_CanBeNull,
            bool		bCopyOnlyUsingCalendars
		)
		{
			// A null map means no usage filter; the filter is only built when
			// bCopyOnlyUsingCalendars is set.
			Dictionary<int, bool> mapUsingWPN = null;
			if (bCopyOnlyUsingCalendars)
			{
                mapUsingWPN = new Dictionary<int, bool>();

                // Calendar numbers in use are gathered from three places: bars (S_WPN),
                // constraints (S_WPNC) and resource definitions (WPNR column of A_RDEF). A zero
                // number is never recorded, so a source calendar numbered 0 is never copied under
                // this filter.
                foreach (ActivityBar bar in docDst.ActivityBars)
                {
                    if ((int)bar.S_WPN != 0 && !mapUsingWPN.ContainsKey((int)bar.S_WPN))
                    {
                        mapUsingWPN.Add((int)bar.S_WPN, true);
                    }
                }

                foreach (Constraint c in docDst.Constraints)
                {
                    if (c.S_WPNC != 0 && !mapUsingWPN.ContainsKey(c.S_WPNC))
                    {
                        mapUsingWPN.Add(c.S_WPNC, true);
                    }
                }

                int wpnr;
                foreach (DataRow row in docDst.KZDataSet.Tables["A_RDEF"].Rows)
                {
                    KZConvert.To(out wpnr, row["WPNR"]);
                    if (wpnr != 0 && !mapUsingWPN.ContainsKey(wpnr))
                    {
                        mapUsingWPN.Add(wpnr, true);
                    }
                }
			}
			int					wnum, wnum2;
			// WNUMs already defined in the destination; a source calendar with one of these
			// numbers is skipped, so the destination's definition is kept.
			Dictionary<int, bool>		mapWNUM = new Dictionary<int, bool>();

			foreach (DataRow row in docDst.KZDataSet.Tables["A_WPNDEF"].Rows)
			{
				KZConvert.To(out wnum, row["WNUM"]);
				if (wnum != 0 && !mapWNUM.ContainsKey(wnum))
				{
					mapWNUM.Add(wnum, true);
				}
			}

			DataTable tableSrcInfo;
			DataTable tableDstInfo;
			DataRow rowDst;
			DateTime dateFrom;
			DateTime dateUntil;
            string timeF;
            string timeU;
			string szDayOfWeek;
			string szType;

            // Each source definition is tested against the three filters in turn before anything
            // is written.
            foreach (DataRow rowInfo in docSrc.KZDataSet.Tables["A_WPNDEF"].Rows)
			{
				// Reference
				KZConvert.To(out wnum, rowInfo["WNUM"]);
				if (	arrayWNUM_CanBeNull != null
					&&	arrayWNUM_CanBeNull.Contains(wnum) == false
					)
				{
					continue;
				}
				if (mapWNUM.ContainsKey(wnum)) {
					continue;
				}
				if (mapUsingWPN != null) {

					if (!mapUsingWPN.ContainsKey(wnum)) {
						continue;
					}
				}
				// Define a new calendar
                tableSrcInfo = docSrc.KZDataSet.Tables["A_WPNDEF"];
                tableDstInfo = docDst.KZDataSet.Tables["A_WPNDEF"];
                // The new definition row gets only WNUM and WDES; any other A_WPNDEF columns keep
                // whatever NewRow initialises them to.
                rowDst = tableDstInfo.NewRow();
                string description;
                KZConvert.To(out description, rowInfo["WDES"]);
                KZConvert.ToDB(rowDst, "WNUM", wnum);
                KZConvert.ToDB(rowDst, "WDES", description);
                tableDstInfo.Rows.Add(rowDst);
				
				// Working Hours
				tableSrcInfo = docSrc.KZDataSet.Tables["A_WPN"];
				tableDstInfo = docDst.KZDataSet.Tables["A_WPN"];
				// The whole source A_WPN table is scanned for each copied calendar. Every row with
				// the same WNUM is copied, but only its seven named columns.
				foreach (DataRow row in tableSrcInfo.Rows)
				{
					KZConvert.To(out wnum2, row["WNUM"]);
					if (wnum == wnum2) 
					{
						rowDst = tableDstInfo.NewRow();
                        KZConvert.To(out dateFrom, row["dateFrom"]);
                        KZConvert.To(out dateUntil, row["dateUntil"]);
                        KZConvert.To(out timeF, row["timeFrom"]);
                        KZConvert.To(out timeU, row["timeUntil"]);
                        KZConvert.To(out szDayOfWeek, row["szDayOfWeek"]);
                        KZConvert.To(out szType, row["szType"]);

                        KZConvert.ToDB(rowDst, "WNUM", wnum2);
                        KZConvert.ToDB(rowDst, "dateFrom", dateFrom);
                        KZConvert.ToDB(rowDst, "dateUntil", dateUntil);
                        KZConvert.ToDB(rowDst, "timeFrom", timeF);
                        KZConvert.ToDB(rowDst, "timeUntil", timeU);
                        KZConvert.ToDB(rowDst, "szDayOfWeek", szDayOfWeek);
                        KZConvert.ToDB(rowDst, "szType", szType);

						tableDstInfo.Rows.Add(rowDst);
					}
				}
			}
		}


        /// <summary>
        /// The document is fixed for the object's lifetime; every instance command reads and writes
        /// m_doc.
        /// </summary>
        public KZCommand(KZDocument document)
        {
            m_doc = document;
        }

        /// <summary>
        /// Builds a row from table's schema and copies values by column position, so rowSrc must
        /// have at least table.Columns.Count columns. The row is not added to the table; the caller
        /// must call Rows.Add.
        /// </summary>
        public static DataRow NewCopyOfDataRow(DataTable table, DataRow rowSrc)
        {
            DataRow rowDst = table.NewRow();
            for (int i = 0; i < table.Columns.Count; i++)
            {
                rowDst[i] = rowSrc[i];
            }
            return rowDst;
        }

        /// <summary>
        /// Climbs Parent links to the top. node must not be null, since its Parent is read before
        /// any check.
        /// </summary>
        public static TreeNode GetRoot(TreeNode node)
        {
            while(node.Parent != null)
            {
                node = node.Parent;
            }
            Debug.Assert(node != null);
            return node;
        }

        public TREEID GetTreeID(TreeNode node)
        {
            return GetTreeID(m_doc, node);
        }

        /// <summary>
        /// Unlike FindDestinationTreeId, the search starts at index 0 and throws when the root is
        /// not one of doc's roots, for example for a node already removed from its tree.
        /// </summary>
        public static TREEID GetTreeID(KZDocument doc, TreeNode node)
        {
            TreeNode root = GetRoot(node);
            for (int i = 0; i <= (int)TREEID.ID_MS; i++)
            {
                if (doc.RootNodes[i] == root) return (TREEID)i;
            }
            throw new KZCommandException("GetTreeID : The specfied node does not belong to any tree. " + root.ToString());
        }

        /// <summary>
        /// The unsorted group is the last child of the node's tree root, and it counts only when it
        /// carries NS_ISGROUPNODE. With bInvolveDescendants, any node inside that group's subtree
        /// also counts. Without it, only the group itself counts. A null node gives false.
        /// </summary>
        public static bool IsUnsortedGroupNode(TreeNode node, bool bInvolveDescendants)
        {
            if (node == null)
            {
                return false;
            }
            if (bInvolveDescendants)
            {
                TreeNode rootNode = GetRoot(node);
                TreeNode unsortedNode = rootNode.LastNode;

                if (unsortedNode == null)
                {
                    return false;
                }

                // A last child without the group flag is not treated as the unsorted group. This
                // excludes milestone-tree nodes, whose flag EnsureMilestoneNodes clears.
                if ((((NodeTag)unsortedNode.Tag).S_STATUS & NS_ISGROUPNODE) == 0)
                {
                    return false;
                }

                // Climbs from node toward the root looking for the unsorted group, so the node
                // itself counts as inside it.
                while (node != null)
                {
                    if (unsortedNode == node) return true;
                    node = node.Parent;
                }
                return false;
            }
            else
            {
                TreeNode rootNode = GetRoot(node);
                if (rootNode.LastNode == node &&
                    (((NodeTag)node.Tag).S_STATUS & NS_ISGROUPNODE) != 0) return true;
                return false;
            }
        }

        /// <summary>
        /// Same test as IsUnsortedGroupNode except that the group flag is not checked: only the
        /// position as the root's last child matters. In the milestone tree it is therefore true
        /// for the last milestone.
        /// </summary>
        public static bool IsUnsortedGroupNodePosition(TreeNode node, bool bInvolveDescendants)
        {
            if (node == null)
            {
                return false;
            }
            if (bInvolveDescendants)
            {
                TreeNode rootNode = GetRoot(node);
                TreeNode unsortedNode = rootNode.LastNode;

                if (unsortedNode == null)
                {
                    return false;
                }

                while (node != null)
                {
                    if (unsortedNode == node) return true;
                    node = node.Parent;
                }
                return false;
            }
            else
            {
                TreeNode rootNode = GetRoot(node);
                if (rootNode.LastNode == node) return true;
                return false;
            }
        }

        /// <summary>
        /// node and node.Tag must not be null, because the tag is cast and read directly.
        /// </summary>
        public static bool IsGroupNode(TreeNode node)
        {
            NodeTag tag = (NodeTag)node.Tag;
            if ((tag.S_STATUS & NS_ISGROUPNODE) != 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Called by SaveDocument before the network is written to the DataSet. For every group
        /// node in the views that holds a bar, it copies code and description between node and bar.
        /// bGroupNodeNamePriority chooses the direction. It then blanks the code and description of
        /// the unsorted group in every view and in the resource tree.
        /// </summary>
        public void CorrectGroupNameAndDescription(
            bool	bGroupNodeNamePriority
        )
        {
            TreeNode	nodeActivity;
            NODEPOSITION	pos = new NODEPOSITION();
	
	        // Correct the views
	        for (int i = (int)TREEID.ID_MIN+1; i < (int)TREEID.ID_MS; i++)
            {
                // The loop covers the views only; it starts above ID_MIN and stops below ID_MS.
                // FirstNode resets pos, so one NODEPOSITION serves every tree.
                nodeActivity = FirstNode(m_doc.RootNodes[i], -1, ref pos);
		        while (nodeActivity != null)
                {
			        if (IsGroupNode(nodeActivity) 
				        &&	((NodeTag)nodeActivity.Tag).AbstractBars.Count > 0)
                    {
				        // _AttachToTrees lets a view group node hold at most one group bar, so
				        // index 0 is that bar.
				        Debug.Assert(((NodeTag)nodeActivity.Tag).AbstractBars.Count == 1);
				        if (bGroupNodeNamePriority) {
					        ((ActivityBar)((NodeTag)nodeActivity.Tag).AbstractBars[0]).S_CODE = ((NodeTag)nodeActivity.Tag).S_CODE;
					        ((ActivityBar)((NodeTag)nodeActivity.Tag).AbstractBars[0]).S_DES = ((NodeTag)nodeActivity.Tag).S_DES;
				        } else {
					        ((NodeTag)nodeActivity.Tag).S_CODE = ((ActivityBar)((NodeTag)nodeActivity.Tag).AbstractBars[0]).S_CODE;
					        ((NodeTag)nodeActivity.Tag).S_DES = ((ActivityBar)((NodeTag)nodeActivity.Tag).AbstractBars[0]).S_DES;
				        }
			        }
			        // The unsorted group is blanked after the sync, so it ends empty even if a bar
			        // had been attached to it.
			        if (IsUnsortedGroupNodePosition(nodeActivity, false))
                    {
				        ((NodeTag)nodeActivity.Tag).S_CODE.Empty();
				        ((NodeTag)nodeActivity.Tag).S_DES = "";
			        }
			        nodeActivity = NextNode(ref pos);
                } // End of "while (nodeActivity != null)"
	        } // End of "for i"

	        // Correct the resource tree
	        nodeActivity = FirstNode(m_doc.RootNodes[(int)TREEID.ID_MIN], -1, ref pos);
	        while (nodeActivity != null) {
		        if (IsUnsortedGroupNodePosition(nodeActivity, false)) {
			        ((NodeTag)nodeActivity.Tag).S_CODE.Empty();
			        ((NodeTag)nodeActivity.Tag).S_DES = "";
		        }
		        nodeActivity = NextNode(ref pos);
	        }
        }

        /// <summary>
        /// Inclusive test: a node counts as its own ancestor. MoveNode relies on this to reject
        /// moving a node into itself as well as into its descendants. A null argument gives false.
        /// </summary>
        public static bool IsNodeAncestorOf(TreeNode nodeTarget, TreeNode nodeDescendant)
        {
            if (nodeTarget == null || nodeDescendant == null) return false;
            while (nodeDescendant != null)
            {
                if (nodeDescendant == nodeTarget) return true;
                nodeDescendant = nodeDescendant.Parent;
            }
            return false;
        }

        /// <summary>
        /// With bExcludeTargetItself the climb starts at the descendant's parent, so a node is no
        /// longer its own ancestor.
        /// </summary>
        public static bool IsNodeAncestorOf(TreeNode nodeTarget, TreeNode nodeDescendant, bool bExcludeTargetItself)
        {
            if (nodeTarget == null || nodeDescendant == null) return false;
            if (bExcludeTargetItself)
            {
                nodeDescendant = nodeDescendant.Parent;
            }
            while (nodeDescendant != null)
            {
                if (nodeDescendant == nodeTarget) return true;
                nodeDescendant = nodeDescendant.Parent;
            }
            return false;
        }

        /// <summary>
        /// Refreshes the displayed Text of every node in every tree. Each root shows the document
        /// title from row 0 of A_ODOC, or "[Untitled]" when it is empty. Each unsorted group gets a
        /// fixed label, one for the resource tree and one for views. Other group nodes show their
        /// S_DES, and plain item nodes get empty text.
        /// </summary>
        public void SetTextOfTreeNodeFromS_DESOfNodeTag()
        {
            string szTitle;
            NODEPOSITION pos = new NODEPOSITION();

            for (int i = (int)TREEID.ID_MIN; i <= (int)TREEID.ID_MS; i++)
            {
                // Requires A_ODOC to have at least one row. The title is written both to the
                // root's Text and to its tag's S_DES.
                KZConvert.To(out szTitle, m_doc.KZDataSet.Tables["A_ODOC"].Rows[0]["PROTTL_TITLE"]);
                if (szTitle == null || szTitle.Length == 0)
                {
                    ((NodeTag)m_doc.RootNodes[i].Tag).S_DES = m_doc.RootNodes[i].Text = "[Untitled]";
                }
                else
                {
                    ((NodeTag)m_doc.RootNodes[i].Tag).S_DES = m_doc.RootNodes[i].Text = szTitle;
                }
                TreeNode node = FirstNode(m_doc.RootNodes[i], -1, ref pos);
                while (node != null)
                {
                    // Milestone nodes have no group flag after EnsureMilestoneNodes, so they fail
                    // this test and the group test and fall through to empty text.
                    if (IsUnsortedGroupNode(node, false))
                    {
                        if (i == (int)TREEID.ID_MIN) // For the resource tree
                        {
                            ((NodeTag)node.Tag).S_DES =
                                node.Text = "[必要資源 未設定]";
                        }
                        else
                        {
                            ((NodeTag)node.Tag).S_DES =
                                node.Text = "[未分類]";
                        }
                    }
                    else if (IsGroupNode(node))
                    {
                        node.Text = ((NodeTag)node.Tag).S_DES;
                    }
                    else // Item of a project
                    {
                        node.Text = "";
                    }
                    node = NextNode(ref pos);
                } // End of "while (node != null)"
            } // End of "for (int i = ...)"

        }

        /// <summary>
        /// The getter reads UNIT_CAL from A_ODOC row 0 as stored. The setter rounds up to the next
        /// allowed value: 5, 10, 15, 30, 60, 720 or 1440. Example: 20 becomes 30, 100 becomes 720,
        /// 0 or any negative becomes 5, and 2000 becomes 1440.
        /// </summary>
        public int CalendarUnit
        {
            get
            {
        	    int nUnit;
                KZConvert.To(out nUnit, m_doc.KZDataSet.Tables["A_ODOC"].Rows[0]["UNIT_CAL"]);
                return nUnit;
            }
            set
            {
                int unit;
        	    if ( value <= 5 ) {
        		    unit =  5;
        	    }
        	    else if ( value <= 10 ) {
        		    unit = 10;
        	    }
        	    else if ( value <= 15 ) {
        		    unit = 15;
        	    }
        	    else if ( value <= 30 ) {
        		    unit = 30;
        	    }
        	    else if ( value <= 60 ) {
        		    unit = 60;
        	    }
        	    else if ( value <= 60*12 ) {
        		    unit = (60 * 12);
        	    }
        	    else {
        		    unit = (60 * 24);
        	    }
                KZConvert.ToDB(m_doc.KZDataSet.Tables["A_ODOC"].Rows[0], "UNIT_CAL", unit);
            }
        }


        /// <summary>
        /// Allowed units are 1, 60 and 1440. Reading an unexpected stored value rounds it up the
        /// same way the setter does and writes the result back to A_ODOC, so the getter can change
        /// the DataSet. Example: a stored 30 becomes 60.
        /// </summary>
        public int DurationDisplayUnit
        {
            get
            {
                int nUnit;
                KZConvert.To(out nUnit, m_doc.KZDataSet.Tables["A_ODOC"].Rows[0]["UNIT_DU"]);
                switch (nUnit)
                {
                    case 1:
                    case 60:
                    case 60 * 24:
                        break;

                    default:
                        // Values of 1 or less become 1; values from 2 to 60 become 60; anything
                        // larger becomes 1440.
                        if (nUnit <= 1) nUnit = 1;
                        else if (nUnit <= 60) nUnit = 60;
                        else nUnit = 60 * 24;
                        KZConvert.ToDB(m_doc.KZDataSet.Tables["A_ODOC"].Rows[0], "UNIT_DU", nUnit);
                        break;
                }
                return nUnit;
            }
            set
            {
                // The setter applies the same rounding as the getter's repair path, so UNIT_DU
                // only ever receives 1, 60 or 1440.
                if (value <= 1) value = 1;
                else if (value <= 60) value = 60;
                else value = 60 * 24;
                KZConvert.ToDB(m_doc.KZDataSet.Tables["A_ODOC"].Rows[0], "UNIT_DU", value);
            }
        }

        /// <summary>
        /// Replaces the hierarchy of view idTreeDst with a copy of view idTreeSrc's hierarchy, then
        /// puts each normal bar on the copy of the node it holds in the source view. Group bars in
        /// the destination are deleted, because they belong to the old group nodes.
        /// </summary>
        public bool DOCSCopyView(
			TREEID		idTreeSrc,
			TREEID		idTreeDst,
			bool		bCheckOnly
		)
		{
			// The same tree needs no work, and true is returned even for a check-only call.
			if (idTreeSrc == idTreeDst) return true; // Nothing is done.

			// Only views can be copied; the resource and milestone trees have other shapes.
			if (idTreeSrc == TREEID.ID_MIN || idTreeSrc == TREEID.ID_MS) return false;
 			if (idTreeDst == TREEID.ID_MIN || idTreeDst == TREEID.ID_MS) return false;
			
			if (bCheckOnly) return true;

			// Step-1.
			//	Save all pairs on each ActivityBar with node in the view

			List<ActivityBar> arrayAllBars = new List<ActivityBar>();
			NODEPOSITION			pos = new NODEPOSITION();
	        List<ActivityBar>		arrayGroupBars = new List<ActivityBar>();
	        // Step 1 walks every node of the destination view and sorts its bars into group bars
	        // and normal bars. Group bars are deleted; normal bars are kept in arrayAllBars for
	        // step 3.
	        TreeNode			node = FirstNode(m_doc.RootNodes[(int)idTreeDst], -1, ref pos);
	        while (node != null) {
		        foreach (AbstractBar bar in ((NodeTag)node.Tag).AbstractBars)
                {
			        if (bar.GetActivityBar().IsGroupBar()) {
				        arrayGroupBars.Add(bar.GetActivityBar());
			        } else {
				        arrayAllBars.Add(bar.GetActivityBar());
			        }
		        }
		        foreach (ActivityBar bar in arrayGroupBars) {
			        DeleteActivityBar(bar);
		        }
		        node = NextNode(ref pos);
	        }

			// Step-2.
			//	Make the hierarchy
			int iCountOfSrcHierarchy = m_doc.RootNodes[(int)idTreeSrc].Nodes.Count - 1;
			Dictionary<TreeNode, TreeNode>	mapNodeToNewNode = new Dictionary<TreeNode, TreeNode>();

			// Recorded before copying. Old destination hierarchy nodes are later found by this
			// count.
			int				iCountOfDstHierarchy = m_doc.RootNodes[(int)idTreeDst].Nodes.Count - 1;
			if (iCountOfSrcHierarchy > 0) {
				List<COPY_SRCINFO>	arrayCOPY_SRCINFO = new List<COPY_SRCINFO>();
				COPY_SRCINFO	copyInfo = new COPY_SRCINFO();
				for (int i = 0; i < iCountOfSrcHierarchy; ++i)
				{
					copyInfo.nodeSource = m_doc.RootNodes[(int)idTreeSrc].Nodes[i];
					copyInfo.iDepth = -1;
					copyInfo.bCopyOnlyNodesOfBars = false;
					copyInfo.bCopyActivityBars = false;
					arrayCOPY_SRCINFO.Add(copyInfo);
				}
				// Inserting at index 0 puts the copies before the old destination nodes. Example:
				// src [S1,S2,Us] and dst [D1,Ud] give dst [S1',S2',D1,Ud]. The assert checks that
				// the first copy ended up at index 0.
				DOCSCopyHierarchies(
					m_doc,
					m_doc.RootNodes[(int)idTreeDst], // node New Parent
					1, // Copy Mode : Insert
					0, // index of insert
					m_doc,
					arrayCOPY_SRCINFO,
					mapNodeToNewNode,
					false
				);
				Debug.Assert(m_doc.RootNodes[(int)idTreeDst].Nodes[0].Text ==
							m_doc.RootNodes[(int)idTreeSrc].Nodes[0].Text);
			}

			// The number of old items in the destination unsorted group, counted before any new
			// ones are added.
			int iCountOfUnsorted = m_doc.RootNodes[(int)idTreeDst].Nodes[m_doc.RootNodes[(int)idTreeDst].Nodes.Count-1].Nodes.Count;
			int	iCountOfAdded	 = 0;
			// Only source unsorted items that carry bars get a counterpart. Walking backwards and
			// inserting each at index 0 keeps their original order, and places them ahead of the
			// old destination items.
			for (int i = m_doc.RootNodes[(int)idTreeSrc].Nodes[iCountOfSrcHierarchy].Nodes.Count - 1; i >= 0; i--)
			{
				TreeNode node2 = m_doc.RootNodes[(int)idTreeSrc].Nodes[iCountOfSrcHierarchy].Nodes[i];
				if (((NodeTag)node2.Tag).AbstractBars.Count > 0)
				{
					iCountOfAdded++;
					TreeNode nodeNew;
					InsertNode(
						m_doc.RootNodes[(int)idTreeDst].Nodes[m_doc.RootNodes[(int)idTreeDst].Nodes.Count - 1],
						0,
						false,
						out nodeNew,
						false
					);
					mapNodeToNewNode.Add(node2, nodeNew);
				}
			}

			// Step-3.
			//	Move all ActivityBars to new TreeNodes
			foreach (ActivityBar bar in arrayAllBars)
			{
				// Every normal bar's source-view node must be in the map: hierarchy nodes were
				// mapped by the copier, and unsorted items with bars were mapped above. A missing
				// node makes the dictionary indexer throw.
				MoveBar(bar, mapNodeToNewNode[bar.GetTreeNode(idTreeSrc)]);
			}

			// Step-4.
			//	Delete old hiararchy nodes and unsorted nodes
			for (int i = 0; i < iCountOfDstHierarchy; ++i)
			{
				RemoveNode(m_doc.RootNodes[(int)idTreeDst].Nodes[iCountOfSrcHierarchy], false);
			}
			// The old unsorted items sit after the iCountOfAdded new ones, so removing that index
			// repeatedly clears exactly the old items.
			for (int i = 0; i < iCountOfUnsorted; ++i)
			{
				RemoveNode(
					m_doc.RootNodes[(int)idTreeDst].Nodes[m_doc.RootNodes[(int)idTreeDst].Nodes.Count-1].Nodes[iCountOfAdded],
					false
				);
			}

			return true;
		}

        // Node informations are lost.
        public static string DebugString(TreeNode node)
        {
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            while (node != null)
            {
                if (node.Parent == null) break;
                if (node.Tag != null)
                {
                    if (s.Length > 0) s.Insert(0, "/");
                    s.Insert(0, ((NodeTag)node.Tag).DebugString);
                }
                node = node.Parent;
            }
            return s.ToString();
        }

        // KZCommand::_NewCopyOfNetwork
        /// <summary>
        /// A new set of activity bars and constraint are copied. All pairs of bar and treenode are cut.
        /// </summary>
        internal static void _NewCopyOfNetwork(IEnumerable<ActivityBar> ActivityBars, ICollection<ActivityBar> newActivityBars, ICollection<Constraint> newConstraints)
        {
            newActivityBars.Clear();
            newConstraints.Clear();

            Dictionary<ActivityBar, ActivityBar> bars = new Dictionary<ActivityBar, ActivityBar>();
            ActivityBar barNew;
            foreach (ActivityBar bar in ActivityBars)
            {
                barNew = ActivityBar.NewCopyExceptReferenceToConstraints(bar);
                newActivityBars.Add(barNew);
                bars.Add(bar, barNew);
            }

            Constraint con;
            // Each constraint is reached from both of its bars. It is copied only when reached
            // from its precedence bar, so it is copied once. Constraints whose subsequent bar is
            // not in the input set are dropped.
            foreach (ActivityBar bar in ActivityBars)
            {
                foreach (Constraint c in bar.Constraints)
                {
                    if (c.Precedence == bar && bars.ContainsKey(c.Subsequent))
                    {
                        con = Constraint.NewCopyExceptReferenceToActivityBars(c);
                        con.Attach(bars[c.Precedence], bars[c.Subsequent]);
                        newConstraints.Add(con);
                    }
                }
            }
        }

        /// <summary>
        /// Connect the activity bar to tree nodes. Can be useful for the loaded activity bars.
        /// </summary>
        /// <param name="activity"></param>
        internal void _AttachToTrees(ActivityBar activity)
        {
            // For each tree the bar may join, it uses the node already recorded on the bar, or
            // picks a default. In the milestone tree the default is the last node, created if the
            // tree is empty. In views it is the last item of the unsorted group, created if the
            // group is empty, so new bars share that item. The node is then validated, and the
            // link is recorded on both the bar and the node's tag. Resource bars are then placed
            // in the resource tree the same way.
            activity.CorrectTreeNodeRelations(); // In case of copy-constructor, the link may be fabricated.

            TreeNode	rootTreeNode,	// Root in a tree
                        nodeTree;		// Parents in the same tree of the specified activity-bar

            // Tree Nodes -----
            for (TREEID treeId = TREEID.ID_MIN; treeId <= TREEID.ID_MS; treeId++)
            {
                rootTreeNode = m_doc.RootNodes[(int)treeId];

                if (activity.CanAttachToTreeNode(treeId))
                {
                    nodeTree = activity.GetTreeNode(treeId);
                    if (nodeTree == null)
                    { // Create a node
                        if (activity.IsGroupBar())
                        {
                            throw new KZCommandException("_AttachToTrees : Group bar's node must be given when it was created.");
                        }
                        if (treeId == TREEID.ID_MS)
                        {
                            if (rootTreeNode.Nodes.Count == 0)
                            {
                                TreeNode nodeNewMs;
                                InsertNode(rootTreeNode, 0, false, out nodeNewMs, false);
                                // It does not matter for the MS-tree whether the node is group node.
                                // Because the sub-root of tree always is treated as a group-node.
                            }
                            // The milestone tree is flat, so the root's last child is the default
                            // milestone node.
                            nodeTree = rootTreeNode.LastNode;
                        }
                        else
                        {
                            TreeNode nodeUnsorted = rootTreeNode.Nodes[rootTreeNode.Nodes.Count - 1];
                            if (nodeUnsorted.Nodes.Count == 0)
                            {
                                TreeNode nodeNewAct;
                                InsertNode(nodeUnsorted, -1, false, out nodeNewAct, false);
                            }
                            nodeTree = nodeUnsorted.LastNode;
                        }
                    }

                    // A bar may sit on an item inside the unsorted group but never on the group
                    // node itself.
                    if (IsUnsortedGroupNode(nodeTree, false))
                    {
                        throw new KZCommandException("Any bar can not attach to the unsorted group node.", nodeTree, activity);
                    }

                    // Group bar rules. In a view, the node must be a group node holding no bar. In
                    // the resource tree, the node must lie strictly inside the unsorted group's
                    // subtree: the first test rejects the group itself, and the second rejects
                    // nodes outside it.
                    if (activity.IsGroupBar())
                    {
                        if (treeId == TREEID.ID_MS)
                        {
                            throw new KZCommandException("Group bar can not be attached as a milestone bar.", nodeTree, activity);
                        }
                        else if (treeId != TREEID.ID_MIN)
                        {
                            if (IsGroupNode(nodeTree) == false)
                            {
                                // A node that already has children is promoted to a group node
                                // instead of being rejected.
                                if (nodeTree.Nodes.Count > 0)
                                {
                                    ((NodeTag)nodeTree.Tag).S_STATUS |= NS_ISGROUPNODE;
                                }
                                else
                                {
                                    throw new KZCommandException("Group bar can attach only to a group node.", nodeTree, activity);
                                }
                            }
                            if (((NodeTag)nodeTree.Tag).AbstractBars.Count > 0)
                            {
                                throw new KZCommandException("Group node can not hold more than one group bar.", nodeTree, activity);
                            }
                        }
                        else if (IsUnsortedGroupNode(nodeTree, false) || !IsUnsortedGroupNode(nodeTree, true))
                        {
                            throw new KZCommandException("Group bar can attach only to a descendant node in the Resource View.", nodeTree, activity);
                        }

                    }
                    else if (IsGroupNode(nodeTree))
                    {
                        throw new KZCommandException("The bar can not attach to a group node.", nodeTree, activity);
                    }

                    // Both sides of the link are recorded. _DetachFromTrees removes the tag entry
                    // and may keep the bar's reference.
                    activity.SetTreeNode(treeId, nodeTree);
                    NodeTag tag = (NodeTag)nodeTree.Tag;
                    tag.AbstractBars.Add(activity);
                }
            }

            // Resource -----
            rootTreeNode = m_doc.RootNodes[(int)TREEID.ID_MIN]; // A sub root
            // Each resource bar joins the resource tree under the group whose code matches
            // S_RES_CODE.
            for (int i_r = 0; i_r < activity.ResourceBars.Count; i_r++)
            {
                ResourceBar resource = (ResourceBar)activity.ResourceBars[i_r];
                nodeTree = resource.GetTreeNode(TREEID.ID_MIN);

                if (nodeTree == null)
                { // Create a node
                    TreeNode groupNode = null;
                    // The last root child is the unsorted group and never matches a resource code.
                    for (int i_g = 0; i_g < rootTreeNode.Nodes.Count - 1 /* NOT Last one ! */; i_g++)
                    {
                        NodeTag tagGroup = (NodeTag)rootTreeNode.Nodes[i_g].Tag;
                        // Codes are matched without regard to case; the first matching group wins.
                        if (tagGroup.S_CODE.CompareNoCase((string)resource.S_RES_CODE) == 0)
                        {
                            groupNode = rootTreeNode.Nodes[i_g];
                            break;
                        }
                    }
                    if (groupNode == null)
                    {
                        throw new KZCommandException("Resource Group for " + resource.S_RES_CODE.ToString() + " is not found.");
                    }
                    if (!IsGroupNode(groupNode))
                    {
                        throw new KZCommandException("Resource Group for " + resource.S_RES_CODE.ToString() + " is not found.");
                    }
                    // An empty group gets a new item. Otherwise the group's first item is used, so
                    // resource bars without a recorded node share the first item of their group.
                    if (groupNode.Nodes.Count == 0)
                    {
                        InsertNode(groupNode, -1, false, out nodeTree, false);
                    }
                    else
                    {
                        nodeTree = groupNode.Nodes[0];
                    }
                }

                if (IsGroupNode(nodeTree))
                {
                    throw new KZCommandException("Resource bar can not attach to a group node.");
                }
                // Resource bars are refused anywhere inside the unsorted subtree, not just on the
                // group node.
                if (IsUnsortedGroupNode(nodeTree, true))
                {
                    throw new KZCommandException("Resource bar can not attach to a unsorted group node.");
                }

                resource.SetTreeNode(TREEID.ID_MIN, nodeTree);
                NodeTag tag = (NodeTag)nodeTree.Tag;
                tag.AbstractBars.Add(resource);
            }

        }

        /// <summary>
        /// A wrapper. Same with _DetachFromTrees(activity, true).
        /// </summary>
        internal void _DetachFromTrees(ActivityBar activity)
        {
            // Keeping the node references lets the next _AttachToTrees put the bar back on the
            // same nodes. MoveBar, InsertResourceBar and RemoveResourceBar rely on this when they
            // detach, change one link and reattach.
            _DetachFromTrees(activity, true);
        }

        // KZCommand::_DetachFromTrees
        /// <param name="bKeepReferenceToNode">
        /// It is sometimes useful for undo-purpose using clone.
        /// </param>
        internal void _DetachFromTrees(ActivityBar activity, bool bKeepReferenceToNode)
        {
            // Tree
            AbstractBar abstractBar;
            // res = -1 stands for the activity bar itself; 0 to Count-1 stand for its resource
            // bars. The activity bar is therefore always handled, even when it has no resources.
            for (int res = -1;
                 res < 0 || res < activity.ResourceBars.Count;
                 res++)
            {
                if (res < 0) 
                {
                    abstractBar = activity;
                }
                else
                {
                    abstractBar = (AbstractBar)activity.ResourceBars[res];
                }

                for (TREEID treeId = TREEID.ID_MIN; treeId <= TREEID.ID_MS; treeId++)
                {
                    if (abstractBar.CanAttachToTreeNode(treeId))
                    {
                        TreeNode nd = abstractBar.GetTreeNode(treeId);
                        if (nd != null)
                        {
                            // A node without a tag has no bar list to update, but its reference on
                            // the bar is still cleared below when requested.
                            if (nd.Tag != null)
                            {
                                NodeTag tag = (NodeTag)nd.Tag;
                                tag.AbstractBars.Remove(abstractBar);
                            }

                            if (!bKeepReferenceToNode)
                            {
                                abstractBar.SetTreeNode(treeId, null);
                            }
                        }
                    }
                }
            }
        }

        // KZDocument::FirstNode
        public static TreeNode FirstNode(TreeNode nodeVirtualRoot, int iMaxDepth, ref NODEPOSITION pos)
        {
            // The walk starts at the virtual root, which is itself never returned; the first
            // result is its first child. A negative iMaxDepth means no limit, and 1 visits only
            // the root's children. pos.bReturnRoot is left as it was; only PrevNode reads it.
            pos.nodeVirtualRoot = nodeVirtualRoot;
            pos.nodeCurrent = nodeVirtualRoot;
            pos.iDepth = 0;
            pos.iMaxDepth = iMaxDepth;
            return _NextNode(ref pos);
        }

        public static TreeNode FirstNode(TreeNode nodeVirtualRoot, int iMaxDepth, bool bReturnRootNodeAsFirst, ref NODEPOSITION pos)
        {
            pos.nodeVirtualRoot = nodeVirtualRoot;
            pos.nodeCurrent = nodeVirtualRoot;
            pos.iDepth = 0;
            pos.iMaxDepth = iMaxDepth;
            pos.bReturnRoot = bReturnRootNodeAsFirst;
            if (bReturnRootNodeAsFirst)
            {
                // The root is returned first. nodeCurrent stays on the root, so the next NextNode
                // call descends into its first child.
                return nodeVirtualRoot;
            }
            else
            {
                return _NextNode(ref pos);
            }
        }

        // KZDocument::NextNode
        public static TreeNode NextNode(ref NODEPOSITION pos)
        {
            return _NextNode(ref pos);
        }

        public static TreeNode NextNode(ref NODEPOSITION pos, bool bSkipChildren)
        {
            if (bSkipChildren)
            {
                // Skipping children continues with the next sibling, or the next sibling of an
                // ancestor, without entering the current node's subtree.
                return _NextNodeWithSkipChildren(ref pos);
            }
            else
            {
                return _NextNode(ref pos);
            }
        }

        /// <summary>
        /// Pre-order step. It descends into the first child if depth allows; otherwise it moves to
        /// the next sibling; otherwise it climbs until an ancestor has a next sibling. Example: for
        /// root &gt; A(A1,A2), B, the order is A, A1, A2, B, then null. From A2 it climbs to A and
        /// returns B. pos holds only the current node, so changes to the tree during a walk alter
        /// what comes next.
        /// </summary>
        private static TreeNode _NextNode(ref NODEPOSITION pos)
        {
            // Once the walk has ended, nodeCurrent is null and every further call returns null.
            if (ReferenceEquals(pos.nodeCurrent, null))
            {
                return null;
            }
            if (ReferenceEquals(pos.nodeVirtualRoot, null))
            {
                return null;
            }

            if (pos.nodeCurrent.Nodes.Count > 0)
            {
                // iDepth counts levels below the virtual root. Example: with iMaxDepth 1, the root
                // at depth 0 may descend, but its children at depth 1 may not.
                if (pos.iDepth < pos.iMaxDepth || pos.iMaxDepth < 0)
                {
                    pos.nodeCurrent = pos.nodeCurrent.FirstNode;
                    pos.iDepth++;
                    return pos.nodeCurrent;
                }
            }

            // A virtual root that cannot descend ends the walk, because its siblings lie outside
            // the walk.
            if (ReferenceEquals(pos.nodeCurrent, pos.nodeVirtualRoot))
            {
                pos.nodeCurrent = null;
                return pos.nodeCurrent;
            }
            if (pos.nodeCurrent.Index < pos.nodeCurrent.Parent.Nodes.Count - 1)
            {
                pos.nodeCurrent = pos.nodeCurrent.NextNode;
                return pos.nodeCurrent;
            }

            do
            {
                pos.nodeCurrent = pos.nodeCurrent.Parent;
                pos.iDepth--;
                // Climbing back to the virtual root means every node under it has been visited.
                if (ReferenceEquals(pos.nodeCurrent, pos.nodeVirtualRoot))
                {
                    pos.nodeCurrent = null;
                    return pos.nodeCurrent;
                }
            }
            while (pos.nodeCurrent.Index >= pos.nodeCurrent.Parent.Nodes.Count - 1);
            pos.nodeCurrent = pos.nodeCurrent.NextNode;
            return pos.nodeCurrent;
        }

        /// <summary>
        /// Mirrors _NextNode without the descent step. When the current node is the virtual root,
        /// for example after FirstNode with bReturnRootNodeAsFirst, the walk ends at once.
        /// </summary>
        public static TreeNode _NextNodeWithSkipChildren(ref NODEPOSITION pos)
        {
            if (ReferenceEquals(pos.nodeCurrent, null))
            {
                return null;
            }
            if (ReferenceEquals(pos.nodeVirtualRoot, null))
            {
                return null;
            }

            if (ReferenceEquals(pos.nodeCurrent, pos.nodeVirtualRoot))
            {
                pos.nodeCurrent = null;
                return pos.nodeCurrent;
            }
            if (pos.nodeCurrent.Index < pos.nodeCurrent.Parent.Nodes.Count - 1)
            {
                pos.nodeCurrent = pos.nodeCurrent.NextNode;
                return pos.nodeCurrent;
            }

            do
            {
                pos.nodeCurrent = pos.nodeCurrent.Parent;
                pos.iDepth--;
                if (ReferenceEquals(pos.nodeCurrent, pos.nodeVirtualRoot))
                {
                    pos.nodeCurrent = null;
                    return pos.nodeCurrent;
                }
            }
            while (pos.nodeCurrent.Index >= pos.nodeCurrent.Parent.Nodes.Count - 1);
            pos.nodeCurrent = pos.nodeCurrent.NextNode;
            return pos.nodeCurrent;
        }


        // KZDocument::LastNode
        public static TreeNode LastNode(TreeNode nodeVirtualRoot, int iMaxDepth, ref NODEPOSITION pos)
        {
            return LastNode(nodeVirtualRoot, iMaxDepth, false, ref pos);
        }

        /// <summary>
        /// The last node in pre-order is reached by repeatedly taking the last child until the
        /// depth limit or a leaf. If the root has no children, or iMaxDepth is 0, the result is
        /// null, or the root itself when bReturnRootNodeAtEnd is set.
        /// </summary>
        public static TreeNode LastNode(TreeNode nodeVirtualRoot, int iMaxDepth, bool bReturnRootNodeAtEnd, ref NODEPOSITION pos)
        {
            pos.nodeVirtualRoot = nodeVirtualRoot;
            pos.nodeCurrent = nodeVirtualRoot;
            pos.iDepth = 0;
            pos.iMaxDepth = iMaxDepth;
            pos.bReturnRoot = bReturnRootNodeAtEnd;

            while (pos.nodeCurrent.Nodes.Count > 0 &&
                   (pos.iDepth < pos.iMaxDepth || pos.iMaxDepth < 0))
            {
                pos.nodeCurrent = pos.nodeCurrent.LastNode;
                pos.iDepth++;
            }

            if (pos.nodeCurrent == pos.nodeVirtualRoot)
            {
                if (pos.bReturnRoot)
                {
                    return pos.nodeCurrent;
                }
                else
                {
                    pos.nodeCurrent = null;
                    return null;
                }
            }
            else
            {
                return pos.nodeCurrent;
            }
        }

        // KZDocument::PrevNode
        public static TreeNode PrevNode(ref NODEPOSITION pos)
        {
            return _PrevNode(ref pos);
        }

        /// <summary>
        /// Reverse pre-order step: it moves to the previous sibling's deepest last descendant
        /// within the depth limit, or else to the parent. Example, reversing the NextNode order:
        /// from B it goes to A2, and from A1 to A. From A, the root's first child, it returns the
        /// root only when pos.bReturnRoot is set; otherwise it returns null and ends.
        /// </summary>
        private static TreeNode _PrevNode(ref NODEPOSITION pos)
        {
            if (ReferenceEquals(pos.nodeCurrent, null))
            {
                return null;
            }
            if (ReferenceEquals(pos.nodeVirtualRoot, null))
            {
                return null;
            }
            if (pos.nodeCurrent == pos.nodeVirtualRoot)
            {
                pos.nodeCurrent = null;
                return null;
            }
            else if (pos.nodeCurrent.Index > 0)
            {
                pos.nodeCurrent = pos.nodeCurrent.PrevNode;
                // Moving to the previous sibling keeps the depth; each step into a last child
                // increments it.
                while (pos.nodeCurrent.Nodes.Count > 0 &&
                       (pos.iDepth < pos.iMaxDepth || pos.iMaxDepth < 0))
                {
                    pos.nodeCurrent = pos.nodeCurrent.LastNode;
                    pos.iDepth++;
                }
                return pos.nodeCurrent;
            }
            else if (pos.nodeCurrent.Parent == pos.nodeVirtualRoot)
            {
                if (pos.bReturnRoot)
                {
                    pos.nodeCurrent = pos.nodeCurrent.Parent;
                    return pos.nodeCurrent;
                }
                else
                {
                    pos.nodeCurrent = null;
                    return null;
                }
            }
            else
            {
                pos.nodeCurrent = pos.nodeCurrent.Parent;
                pos.iDepth--;
                return pos.nodeCurrent;
            }
        }

        // KZDocument::InsertNode
        // KZDocument::_CorrectIndexOfInsertPosition
        // KZDocument::_InsertNode
        public bool InsertNode(TreeNode nodeParent, int nIndex, bool bInsertAsGroupNode, out TreeNode newCreatedNode, bool bCheckOnly)
        {
            // The index is normalised, or the position rejected, by _CorrectIndexOfInsertPosition
            // before anything is created. A group node's status is set to exactly NS_ISGROUPNODE,
            // replacing the fresh tag's value.
            newCreatedNode = null;

            if (_CorrectIndexOfInsertPosition(nodeParent, ref nIndex, bInsertAsGroupNode) == false)
            {
                if (bCheckOnly) return false;
                throw new KZCommandException("InsertNode : Invalid Parameter.");
            }
            else if (bCheckOnly)
            {
                return true;
            }
            else
            {
                newCreatedNode = _InsertNode(nodeParent, nIndex);
                if (bInsertAsGroupNode)
                {
                    NodeTag tag = (NodeTag)newCreatedNode.Tag;
                    tag.S_STATUS = NS_ISGROUPNODE;
                }
                return true;
            }
        }

        /// <summary>
        /// same with "InsertNode(..., out newCreatedNode, false)"
        /// </summary>
        public TreeNode InsertNode(TreeNode parent, int nIndex, bool bInsertAsGroupNode)
        {
            TreeNode created;
            if ( false == InsertNode(parent, nIndex, bInsertAsGroupNode, out created, false)) {
                return null;
            }
            return created;
        }


        // KZDocument::RemoveNode
        public bool RemoveNode(TreeNode node, bool bCheckOnly)
        {
            return RemoveNode(node, bCheckOnly, false);
        }

        public bool RemoveNode(TreeNode node, bool bCheckOnly,
            bool			undoable
		)
		{
            // GetTreeID throws for a node outside the document's trees, even in a check-only call.
            TREEID eTreeID = this.GetTreeID(node);
            TreeNode root = m_doc.RootNodes[(int)eTreeID];

	        if (node == root)
				{
		        if (bCheckOnly){
			        return false;
		        }
                throw new KZCommandException("RemoveNode : cannot delete the root node.");
		        }
	        // In the resource tree, the root and its direct children cannot be removed. Those
	        // children are the resource masters and the unsorted group. Items below them can be
	        // removed.
	        if (eTreeID == TREEID.ID_MIN) {
		        if (node.Parent == root) {
			        if (bCheckOnly){
				        return false;
			        }
                    throw new KZCommandException("RemoveNode : cannot delete resource master.");
		        }
		        // Can remove a node in the resource tree
		        if (bCheckOnly){
			        return true;
		        }
				RemoveOrDetachNode(node, undoable);
		        return true;
	        }
            else if (eTreeID == TREEID.ID_MS)
			{
		        if (bCheckOnly){
			        return true;
		        }
		        // The milestone tree is refilled with a plain node when its last node goes, so
		        // _AttachToTrees always finds a default milestone node.
		        RemoveOrDetachNode(node, undoable);
                // Milestone can be removed even if it is the last one.
                if (root.Nodes.Count == 0)
				{
			        _InsertNode(root, -1);
		        }
		        return true;
	        }
			// In views the root's last child is the unsorted group and stays; its items and all
			// other nodes can be removed.
			if (node == root.LastNode) {
		        // Unsorted group node can not be removed
		        if (bCheckOnly){
			        return false;
		        }
                throw new KZCommandException("RemoveNode : cannot delete the unsorted group node.");
	        }
		    // Can remove a node in the view
		    if (bCheckOnly){
			    return true;
		    }
			RemoveOrDetachNode(node, undoable);
            return true;
        }

		/// <summary>
		/// The undoable path only unlinks the bars from the document's lists, and they stay on the
		/// tags, so ReattachNode can restore them after the node is put back. The other path
		/// deletes every bar on the subtree and cannot be undone here.
		/// </summary>
		private void RemoveOrDetachNode(TreeNode node, bool undoable)
		{
			if (undoable)
			{
		        DetachActivities(node);
				node.Remove();
			}
			else {
		        _RemoveNode(node);
			}
		}

		/// <summary>
		/// Children are handled before the node itself, and every bar on every tag is reattached to
		/// the document's lists. It does not put the node back into a tree; the caller must do
		/// that.
		/// </summary>
		public void ReattachNode(TreeNode node)
		{
			foreach (TreeNode ch in node.Nodes) {
				ReattachNode(ch);
			}
			NodeTag tag = (NodeTag)node.Tag;
			foreach (AbstractBar bar in tag.AbstractBars) {
				ReattachActivityBar(bar.GetActivityBar());
			}
		}


        // KZDocument::MoveNode
        public bool MoveNode(
			TreeNode	nodeToMove,
			TreeNode	nodeNewParent,
			int			iIndex,			// "-1" means that node will be added.
			bool		bCheckOnly
		)
		{
            // Checks the move against the tree rules, then detaches the node and reinserts it.
            // Resource items can only be reordered within their own group. In views, the unsorted
            // group cannot move, and group nodes cannot enter the unsorted subtree. At the root of
            // views and the resource tree the node is kept before the unsorted group.
            TREEID eTreeID = this.GetTreeID(nodeToMove);
            TREEID eTreeID2 = this.GetTreeID(nodeNewParent);
            TreeNode root = m_doc.RootNodes[(int)eTreeID];

            if (eTreeID != eTreeID2)
            {
                if (bCheckOnly) return false;
                throw new KZCommandException("MoveNode : Destination must be in the same tree.");
            }
            if (nodeToMove.Parent == null)
            {
                if (bCheckOnly) return false;
                throw new KZCommandException("MoveNode : The root node can not move.");
            }
            if (nodeNewParent != root && !IsGroupNode(nodeNewParent))
            {
                if (bCheckOnly) return false;
                throw new KZCommandException("MoveNode : Destination must be a group node.");
            }
            if (IsNodeAncestorOf(nodeToMove, nodeNewParent))
            {
                if (bCheckOnly) return false;
                throw new KZCommandException("MoveNode : Destination should not be a descendant.");
            }
            if (nodeNewParent == root)
            {
                // Only a check-only call reports false for an index past the unsorted group. A
                // real call goes on, and the index is clamped further down.
                if (iIndex > root.Nodes.Count - 1)
                {
                    if (bCheckOnly) return false;
                }
            }

            if (eTreeID == TREEID.ID_MIN) // The Resource Tree
            {
                if (IsUnsortedGroupNode(nodeToMove, false))
                {
                    if (bCheckOnly) return false;
                    throw new KZCommandException("MoveNode : The unsorted-group node can not move.");
                }
                if (IsGroupNode(nodeToMove))
                {
                    if (bCheckOnly) return false;
                    throw new KZCommandException("MoveNode : The group node can not move. The order of resources depends on the order of A_RDEF table.");
                }
                if (nodeToMove.Parent != nodeNewParent)
                {
                    if (bCheckOnly) return false;
                    throw new KZCommandException("MoveNode : Nodes in the resource view can not change their parent.");
                }
            }
            else if (eTreeID != TREEID.ID_MS) // Other Trees (the Views)
            {
                if (IsUnsortedGroupNode(nodeToMove, false))
                {
                    if (bCheckOnly) return false;
                    throw new KZCommandException("MoveNode : The unsorted-group node can not move.");
                }
                if (IsGroupNode(nodeToMove) && IsUnsortedGroupNode(nodeNewParent, true))
                {
                    if (bCheckOnly) return false;
                    throw new KZCommandException("MoveNode : The unsorted-group node can not move.");
                }
            }

            if (bCheckOnly) return true;

            // Re-Arrange trees
            nodeToMove.Parent.Nodes.Remove(nodeToMove);
            // The index is read against the parent's children after the node was removed. Example:
            // view root [A,B,U] with iIndex -1 becomes 3, is clamped to 2, and gives [A,B,C,U].
            if (iIndex < 0 || iIndex > nodeNewParent.Nodes.Count)
            {
                iIndex = nodeNewParent.Nodes.Count;
            }

            if (eTreeID != TREEID.ID_MS && nodeNewParent == root && iIndex >= nodeNewParent.Nodes.Count)
            {
                iIndex = nodeNewParent.Nodes.Count - 1;
            }
            if (iIndex >= 0 && iIndex < nodeNewParent.Nodes.Count)
            {
                nodeNewParent.Nodes.Insert(iIndex, nodeToMove);
            }
            else
            {
                nodeNewParent.Nodes.Add(nodeToMove);
            }

            return true;
        }


        /// <summary>
        /// Picks the group or non-group rules from the flag of the node about to be inserted.
        /// </summary>
        internal bool _CorrectIndexOfInsertPosition(TreeNode nodeParent, ref int nIndex, TreeNode nodeAboutToInsert)
        {
            if (IsGroupNode(nodeAboutToInsert))
            {
                return _CorrectIndexOfInsertPosition(nodeParent, ref nIndex, true);
            }
            else
            {
                return _CorrectIndexOfInsertPosition(nodeParent, ref nIndex, false);
            }
        }


        /// <returns>
        /// true : the parameters are OK.
        /// false: the parameters are not proper.
        /// </returns>
        internal bool _CorrectIndexOfInsertPosition(TreeNode nodeParent, ref int nIndex, bool bForGroupNodeInsert)
        {
            // Returns whether a node of the given kind may be inserted under nodeParent, and fixes
            // an out-of-range nIndex. Milestone nodes may only go under the root, resource items
            // only under a resource group, and group nodes never under either, nor under a view's
            // unsorted group. At a view root, an out-of-range index becomes Count-1, before the
            // unsorted group. Example: root [A,U] with -1 gives 1.
            TREEID eTreeID = this.GetTreeID(nodeParent);
            if (!IsGroupNode(nodeParent))
            {
                return false;
            }

            // The milestone root passes the group test only because _EnsureNodes sets
            // NS_ISGROUPNODE on every root.
            if (eTreeID == TREEID.ID_MS)
            {
                if (nodeParent.Parent != null)
                {
                    return false;
                }

                if (bForGroupNodeInsert)
                {
                    return false;
                }

                if (nIndex < 0 || nIndex > nodeParent.Nodes.Count)
                {
                    nIndex = nodeParent.Nodes.Count;
                }
                return true;

            }
            else if (eTreeID == TREEID.ID_MIN)
            {
                if (nodeParent.Parent == null || nodeParent.Parent.Parent != null)
                {
                    return false;
                }

                if (bForGroupNodeInsert)
                {
                    return false;
                }

                if (nIndex < 0 || nIndex > nodeParent.Nodes.Count)
                {
                    nIndex = nodeParent.Nodes.Count;
                }
                return true;
            }
            else
            {
                if (nodeParent.Parent == null)
                {
                    // Only out-of-range indexes are clamped. An explicit index equal to Count-1 is
                    // in range and also lands before the unsorted group.
                    if (nIndex < 0 || nIndex > nodeParent.Nodes.Count - 1)
                    {
                        nIndex = nodeParent.Nodes.Count - 1;
                    }
                }
                else if (nodeParent.Parent.Parent == null && nodeParent.Parent.LastNode == nodeParent)
                {
                    if (bForGroupNodeInsert)
                    {
                        return false;
                    }

                    if (nIndex < 0 || nIndex > nodeParent.Nodes.Count)
                    {
                        nIndex = nodeParent.Nodes.Count;
                    }
                }
                else
                {
                    if (nIndex < 0 || nIndex > nodeParent.Nodes.Count)
                    {
                        nIndex = nodeParent.Nodes.Count;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Does no validation. Any index that is negative or not below Count appends, and the new
        /// node gets an empty NodeTag with default status.
        /// </summary>
        public static TreeNode _InsertNode(TreeNode nodeParent, int nIndex)
        {
            TreeNode nodeChild = new TreeNode();
            nodeChild.Tag = new NodeTag();
            if (nIndex < 0 || nIndex >= nodeParent.Nodes.Count)
            {
                nodeParent.Nodes.Add(nodeChild);
            }
            else
            {
                nodeParent.Nodes.Insert(nIndex, nodeChild);
            }
            return nodeChild;
        }

        // KZDocument::_RemoveNode
        private void _RemoveNode(TreeNode node)
        {
            // Children are removed last-first before their parent, so every bar in the subtree is
            // deleted.
            while (node.Nodes.Count > 0)
            {
                _RemoveNode(node.LastNode);
            }
            if (node.Tag != null)
            {
                NodeTag tag = (NodeTag)node.Tag;
                while (tag.AbstractBars.Count > 0)
                {
                    // Index 0 is read each time: DeleteActivityBar detaches the whole activity
                    // from every tree, which takes it out of this list. A resource bar found here
                    // deletes its owning activity.
                    AbstractBar o = tag.AbstractBars[0];
                    DeleteActivityBar(o.GetActivityBar());
                }
            }
            node.Remove();
        }

        /// <summary>
        /// DetachActivityBar leaves tag lists untouched, so iterating AbstractBars here is not
        /// disturbed.
        /// </summary>
        private void DetachActivities(TreeNode node)
		{
            foreach (TreeNode ch in node.Nodes)
            {
                DetachActivities(ch);
            }
            if (node.Tag != null)
            {
                NodeTag tag = (NodeTag)node.Tag;
                foreach (AbstractBar o in tag.AbstractBars)
                {
					DetachActivityBar(o.GetActivityBar());
                }
            }
		}


        // --------------------------------------------------------------
        //		Implementation
        // --------------------------------------------------------------


        // KZCommand::_EnsureNodes
        //	Unknown nodes are connected to the TreeViews.
        //	This is a kind of "Update" function.
        //	"_EnsureNodes" must be called at the end of a routine of commanding.
        internal static void _EnsureNodes(KZDocument doc, TREEID eTreeID)
        {
            // Every root is marked as a group node that cannot be dragged, and then the
            // tree-specific repair runs.
            TreeNode tree = doc.RootNodes[(int)eTreeID];
            ((NodeTag)tree.Tag).S_STATUS =
                NS_ISGROUPNODE |
				NS_FORCENODRAG;
            if (eTreeID == TREEID.ID_MIN) // The resource tree
            {
                EnsureResourceNodes(tree, doc);
            }
            else if (eTreeID == TREEID.ID_MS) // The milestone tree
            {
                EnsureMilestoneNodes(tree);
            }
            else // Other Trees
            {
                EnsureViewNodes(tree);
            }
        }

        /// <summary>
        /// Repairs the resource tree against A_RDEF. It ensures the last root child is an unsorted
        /// group with an empty code. Every root child gets at least one item and the group and
        /// no-drag flags. Each A_RDEF code without a group gets one, with an item, before the
        /// unsorted group. Finally, the drag/drop bits are cleared on every node below the root.
        /// </summary>
        private static void EnsureResourceNodes(TreeNode root, KZDocument doc)
        {
            // The last node
            TreeNode unsortedGroup;
            if (root.Nodes.Count == 0)
            {
                unsortedGroup = new TreeNode();
                unsortedGroup.Tag = new NodeTag();
                root.Nodes.Add(unsortedGroup);
            }
            unsortedGroup = root.LastNode;
            // A last child with a code is a real resource group, so a fresh unsorted group is
            // appended after it.
            UPString lastNodeCode = ((NodeTag)unsortedGroup.Tag).S_CODE;
            if (lastNodeCode != null && lastNodeCode.Length > 0)
            { //  This is not the unsorted group
                unsortedGroup = new TreeNode();
                unsortedGroup.Tag = new NodeTag();
                root.Nodes.Add(unsortedGroup);
            }

            // Activity
            IList<UPString> rdefs = GetRdefs(doc);

            // This also covers the unsorted group, which gets an item and the same flags.
            foreach (TreeNode node in root.Nodes)
            {
                if (node.Nodes.Count == 0)
                { // The node is not a group node
                    TreeNode nodeActivity = new TreeNode();
                    nodeActivity.Tag = new NodeTag();
                    node.Nodes.Add(nodeActivity);
                }
                ((NodeTag)node.Tag).S_STATUS =
                    NS_ISGROUPNODE |
					NS_FORCENODRAG;

                UPString nodeCode = ((NodeTag)node.Tag).S_CODE;
                //  Disconnect unused resources
                if (nodeCode != null && nodeCode.Length > 0)
                {
                    // Each code that already has a group is removed from rdefs, leaving only codes
                    // that still need one; groups whose code is not in A_RDEF are left in place.
                    rdefs.Remove(nodeCode);
                }
            } // End of foreach

            // Connect unknown resources
            foreach (UPString code in rdefs)
            {
                TreeNode nodeGroup = new TreeNode();
                NodeTag tag = new NodeTag();
                nodeGroup.Tag = tag;
                tag.S_STATUS = NS_ISGROUPNODE |
					NS_FORCENODRAG;
                tag.S_CODE = code;
                // Count-1 keeps the unsorted group last.
                root.Nodes.Insert(root.Nodes.Count-1, nodeGroup); // Insert before the unsorted group.

                TreeNode nodeActivity = new TreeNode();
                nodeActivity.Tag = new NodeTag();
                nodeGroup.Nodes.Add(nodeActivity);
            }

            // Cleaning status
            uint maskAllowDragDrop = NS_MASK_DRAGDROP;
            NODEPOSITION pos = new NODEPOSITION();
            TreeNode nodeActivity2 = FirstNode(root, -1, ref pos);
            while (nodeActivity2 != null)
            {
                ((NodeTag)nodeActivity2.Tag).S_STATUS &= ~maskAllowDragDrop;
                nodeActivity2 = NextNode(ref pos);
            }

        }

        /// <summary>
        /// Codes in A_RDEF row order; duplicate codes are kept.
        /// </summary>
        private static IList<UPString> GetRdefs(KZDocument doc)
        {
            List<UPString> rdefs = new List<UPString>();
            foreach (DataRow row in doc.KZDataSet.Tables["A_RDEF"].Rows)
            {
                rdefs.Add(KZConvert.ToUPString(row["CODE"]));
            }
            return rdefs;
        }


        /// <summary>
        /// Keeps the milestone tree flat and non-empty: it adds a node if the tree is empty and
        /// clears the group flag on every node below the root.
        /// </summary>
        private static void EnsureMilestoneNodes(TreeNode root)
        {
            if (root.Nodes.Count == 0)
            {
                TreeNode nodeChild = new TreeNode();
                nodeChild.Tag = new NodeTag();
                root.Nodes.Add(nodeChild);
            }
            // Clean
            NODEPOSITION pos = new NODEPOSITION();
            TreeNode node = FirstNode(root,-1, ref pos);
            while (node != null)
            {
                NodeTag tag = (NodeTag)node.Tag;
                tag.S_STATUS &= ~NS_ISGROUPNODE;
                node = NextNode(ref pos);
            }
        }

        /// <summary>
        /// Makes the root's last child a usable unsorted group. If that child has grandchildren it
        /// is a real hierarchy, so a new unsorted group is appended; otherwise the child itself is
        /// flagged. Then any node with children is marked as a group.
        /// </summary>
        private static void EnsureViewNodes(TreeNode root)
        {
            // The last node
            if (root.Nodes.Count == 0)
            {
                TreeNode unsorted = new TreeNode();
                unsorted.Tag = new NodeTag();
                root.Nodes.Add(unsorted);
            }
            // GetNodeCount(true) counts all descendants. Exceeding the direct child count means
            // some child has children of its own. Example: an empty root first gets a child; its
            // counts are 0 and 0, so the else branch flags it.
            if (root.LastNode.GetNodeCount(true) > root.LastNode.Nodes.Count)
            {
                TreeNode unsorted = new TreeNode();
                unsorted.Tag = new NodeTag();
                NodeTag tag = (NodeTag)unsorted.Tag;
                tag.S_STATUS = NS_ISGROUPNODE |
					NS_FORCENODRAG;
                root.Nodes.Add(unsorted);
            }
            else
            {
                NodeTag tag = (NodeTag)root.LastNode.Tag;
                tag.S_STATUS |= NS_ISGROUPNODE |
					NS_FORCENODRAG;
            }

            // Clean
            NODEPOSITION pos = new NODEPOSITION();
            TreeNode node = FirstNode(root, -1, ref pos);
            while (node != null)
            {
                if (node.Nodes.Count > 0)
                {
                    ((NodeTag)node.Tag).S_STATUS |= NS_ISGROUPNODE;
                }
                node = NextNode(ref pos);
            }
        }


		// KZCommand implementation of the interface behaviors:
		public DataRow InsertNewResourceMaster(UPString szNewCODE, string szDescription, int iIndex)
		{
			// A new ResourceProcessor is built on this document for each call; these methods only
			// delegate.
			ResourceProcessor	processor = new ResourceProcessor(m_doc);
			return processor.InsertNewResourceMaster(szNewCODE, szDescription, iIndex);
		}

		public void RemoveResourceMaster(UPString szCODEToRemove)
		{
			ResourceProcessor	processor = new ResourceProcessor(m_doc);
			processor.RemoveResourceMaster(szCODEToRemove);
			return;
		}

        public void ChangeResourceCodeOfResourceMaster(
				Dictionary<UPString, UPString> mapOldCODEToNewCODE
			)
		{
			ResourceProcessor	processor = new ResourceProcessor(m_doc);
			processor.ChangeResourceCodeOfResourceMaster(mapOldCODEToNewCODE);
			return;
		}

		/// <summary>
		/// Reorders A_RDEF to match arrayNewOrderOfCODEs. The list must name every existing code
		/// exactly once: unknown, repeated or missing codes throw before any row changes. The
		/// resource tree is then rebuilt from the new table order.
		/// </summary>
		public void ChangeResourceOrderOfResourceMaster(List<UPString> arrayNewOrderOfCODEs)
		{
			DataTable tableForResourceMaster = m_doc.KZDataSet.Tables["A_RDEF"];
			// CODE ---> bIsUsed
			Dictionary<UPString, bool> mapCodeExist = new Dictionary<UPString, bool>();

			// CODE ---> Row-Index (for performance improvement)
			Dictionary<UPString, int> mapRowIndexByCODE = new Dictionary<UPString, int>();

			int	iRowIndex;
			UPString	szCODE;
			// Only the first row index of each code is recorded. Every code starts as not yet
			// used.
			for (iRowIndex = 0; iRowIndex < tableForResourceMaster.Rows.Count; ++iRowIndex)
			{
				KZConvert.To(out szCODE, tableForResourceMaster.Rows[iRowIndex]["CODE"]);
				if (mapCodeExist.ContainsKey(szCODE) == false)
				{
					mapCodeExist.Add(szCODE, false);
					mapRowIndexByCODE.Add(szCODE, iRowIndex);
				}
			}

			iRowIndex = 0;
			for (; iRowIndex < arrayNewOrderOfCODEs.Count; ++iRowIndex)
			{
				szCODE = arrayNewOrderOfCODEs[iRowIndex];
				if (mapCodeExist.ContainsKey(szCODE) == false)
				{
					throw new KZCommandException("ChangeOrderOfResourceMaster : Unknown resource code was found.(Code = " + szCODE.ToString() + ")");
				}
				if (mapCodeExist[szCODE] == true)
				{
					throw new KZCommandException("ChangeOrderOfResourceMaster : Duplicate resource code was found.(Code = " + szCODE.ToString() + ")");
				}
				else
				{
					// Marks the code as used; a second occurrence in the list then throws as a
					// duplicate.
					mapCodeExist.Remove(szCODE);
					mapCodeExist.Add(szCODE, true);
				}
			}
			foreach (bool bIsUsed in mapCodeExist.Values)
			{
				if (bIsUsed == false)
				{
                    throw new KZCommandException("ChangeOrderOfResourceMaster : Lack of the resource code");
				}
			}

			// Move Rows
			iRowIndex = 0;
			// Copies are appended in the new order, so the recorded indexes of the original rows
			// stay valid. Example: [R1,R2,R3] with order [R3,R1,R2] becomes
			// [R1,R2,R3,R3',R1',R2'].
			for (; iRowIndex < arrayNewOrderOfCODEs.Count; ++iRowIndex)
			{
				// Copy rows at the tailing and delete.
                DataRow rowNew = NewCopyOfDataRow(tableForResourceMaster, tableForResourceMaster.Rows[mapRowIndexByCODE[arrayNewOrderOfCODEs[iRowIndex]]]);
				tableForResourceMaster.Rows.Add(rowNew);
			}
			iRowIndex = 0;
			// The originals are removed from the front, one per listed code, leaving only the
			// copies in the new order.
			for (; iRowIndex < arrayNewOrderOfCODEs.Count; ++iRowIndex)
			{
				tableForResourceMaster.Rows.RemoveAt(0);
			}

			_MergeTREE_RFromA_RDEF();
		}

		public DataRow GetDataRowOfResourceMaster(UPString szCODE)
		{
            return GetDataRowOfResourceMaster(m_doc, szCODE);
		}

        /// <summary>
        /// Linear search by UPString equality. It returns the first matching row, or null when no
        /// row has the code.
        /// </summary>
        public static DataRow GetDataRowOfResourceMaster(KZDocument doc, UPString szCODE)
        {
            DataTable table = doc.KZDataSet.Tables["A_RDEF"];
            for (int iRow = 0; iRow < table.Rows.Count; ++iRow)
            {
                UPString szRowCODE;
                KZConvert.To(out szRowCODE, table.Rows[iRow]["CODE"]);
                if (szRowCODE == szCODE) return table.Rows[iRow];
            }
            return null;
        }

		// KZCommand
		protected internal void _MergeTREE_RFromA_RDEF()
		{
			ResourceProcessor processor = new ResourceProcessor(m_doc);
			processor.MergeTREE_RFromA_RDEF();
			return;
		}



		// KZCommand implementation of the interface behaviors of ActivityBar:
		public ActivityBar CreateActivityBar(bool bCreateAsMilestone)
		{
			// Adding the bar to m_doc.ActivityBars first matters because the attach step may
			// create tree nodes for it. A new bar has no recorded nodes, so _AttachToTrees places
			// it on the default nodes.
			ActivityBar created = new ActivityBar();
			if (bCreateAsMilestone)
			{
				created.S_STATUS |= ASH_ISMILESTONE;
			}
			created.Document = m_doc;
			m_doc.ActivityBars.Add(created); // To avoid removing just after creation.
			_AttachToTrees(created);
			return created;
		}

		public ActivityBar CreateGroupBar(TreeNode groupnode)
		{
			if (IsGroupNode(groupnode) == false)
			{
				throw new KZCommandException("CreateGroupBar : The specified node is not group node.");
			}
			if (((NodeTag)groupnode.Tag).AbstractBars.Count > 0) {
				throw new KZCommandException("CreateGroupBar : The specified node already has another bar.");
			}
			TREEID eTreeID = this.GetTreeID(groupnode);
			if (eTreeID == TREEID.ID_MS || eTreeID == TREEID.ID_MIN)
			{
				throw new KZCommandException("CreateGroupBar : Group bar cannot be created as milestone or resource.");
			}

			// The home tree and group node are set before attaching, because _AttachToTrees throws
			// for a group bar without a recorded node.
			ActivityBar created = new ActivityBar();
			created.S_HOMETREEID = (int)eTreeID;
			created.SetTreeNode(eTreeID, groupnode);
			created.Document = m_doc;
			m_doc.ActivityBars.Add(created); // To avoid removing just after creation.
			
			_AttachToTrees(created);

			return created;
		}

		public void DeleteActivityBar(ActivityBar activity)
		{
			Debug.Assert(m_doc == activity.Document);
			// Detaching first takes the bar off every node in every tree. The loop ends only once
			// DeleteConstraint has taken each constraint out of activity.Constraints.
			_DetachFromTrees(activity);
			while (activity.Constraints.Count > 0) {
			// I think this code look like "while (True) {... delete arrayConstraints[0]; }.
			//	However the elements of "arrayConstraints" changes as C# works as unexpected way.
				DeleteConstraint(activity.Constraints[0]);
			}
			// Resource bars leave the document list, then the bar's own list is cleared.
			foreach (ResourceBar resource in activity.ResourceBars)
			{
				m_doc.ResourceBars.Remove(resource);
			}
			activity.ResourceBars.Clear();
			m_doc.ActivityBars.Remove(activity);
		}

		public void DetachActivityBar(ActivityBar activity)
		{
			Debug.Assert(m_doc == activity.Document);
			// The constraints are snapshotted because they change while being half-detached. The
			// snapshot is appended back to activity.Constraints so ReattachActivityBar can find
			// them. Tree tags are not touched, so the bar still appears on its nodes.
			List<Constraint> cons = new List<Constraint>(activity.Constraints);
			foreach (Constraint c in cons)
			{
				c.HalfDetach();
				m_doc.Constraints.Remove(c);
			}
			activity.Constraints.AddRange(cons);

			foreach (ResourceBar r in activity.ResourceBars)
			{
				m_doc.ResourceBars.Remove(r);
			}
			m_doc.ActivityBars.Remove(activity);
		}

		public void ReattachActivityBar(ActivityBar activity)
		{
			Debug.Assert(m_doc == activity.Document);
			// Mirrors DetachActivityBar, returning the constraints, resource bars and the bar to
			// the document's lists. activity.Constraints is emptied before each constraint's
			// Reattach runs.
			List<Constraint> cons = new List<Constraint>(activity.Constraints);
			activity.Constraints.Clear();
			foreach (Constraint c in cons)
			{
				c.Reattach();
				m_doc.Constraints.Add(c);
			}

			foreach (ResourceBar r in activity.ResourceBars)
			{
				m_doc.ResourceBars.Add(r);
			}
			m_doc.ActivityBars.Add(activity);
		}


		/// <summary>
		/// The destination node decides the tree. A resource bar moved into the unsorted subtree
		/// removes all of the activity's resources, not just that one; moved to another group, it
		/// takes that group's code. A group bar may only "move" to its own node. A milestone moves
		/// only within the milestone tree. A normal bar moved into a resource group gains a new
		/// resource bar there.
		/// </summary>
		public void MoveBar(AbstractBar bar, TreeNode nodeDestination)
		{
            TREEID eTreeID = this.GetTreeID(nodeDestination);
			TreeNode nodeSrc = bar.GetTreeNode(eTreeID);
			if (nodeSrc == null)
			{
				throw new KZCommandException("MoveBar : The bar is not attached to the tree");
			}
			ActivityBar activity = bar.GetActivityBar();
			if (bar.IsActivityBar() == false)
			{
				if (IsUnsortedGroupNode(nodeSrc, true) || eTreeID != TREEID.ID_MIN)
				{
					throw new KZCommandException("MoveBar : Invalid parameter. The resource bar is not attached to a correct position.");
				}
				else
				{
					if (IsGroupNode(nodeDestination))
					{
						throw new KZCommandException("MoveBar : Resource bar can not move to a group node.");
					}

					if (IsUnsortedGroupNode(nodeDestination, true))
					{ // Removes all resources
						while (activity.ResourceBars.Count > 0)
						{
							RemoveResourceBar(activity.ResourceBars[0]);
						}
						return;
					}
					else
					{ // Move a bar to another resource view
						NodeTag tagSrc = (NodeTag)nodeSrc.Parent.Tag;
						NodeTag tagDst = (NodeTag)nodeDestination.Parent.Tag;
						// The same resource code means a move within one group, so only the item
						// changes.
						if (tagSrc.S_CODE == tagDst.S_CODE)
						{
							_DetachFromTrees(activity);
							bar.SetTreeNode(eTreeID, nodeDestination);
							_AttachToTrees(activity);
							return;
						}
						else
						{ // Replace a resource
							((ResourceBar)(object)bar).S_RES_CODE = tagDst.S_CODE;
							_DetachFromTrees(activity);
							bar.SetTreeNode(eTreeID, nodeDestination);
							_AttachToTrees(activity);
							return;
						}
					}
				}
			}


			// Each check for group bars throws, so a group bar is accepted only when the
			// destination is its own current node, and then nothing changes.
			if (activity.IsGroupBar())
			{
				if (eTreeID == TREEID.ID_MIN)
				{
					throw new KZCommandException("MoveBar : Group bar does not attach to the resource tree.");
				}
				else if (eTreeID == TREEID.ID_MS)
				{
					throw new KZCommandException("MoveBar : Group bar cannot be a milestone.");
				}
				if (activity.S_HOMETREEID <= (int)TREEID.ID_MIN // ID_MIN == ResourceTree 
				)
				{
					throw new KZCommandException("MoveBar : Invalid Group bar is specified.");
				}
				if ((int)eTreeID != activity.S_HOMETREEID)
				{
					throw new KZCommandException("MoveBar : cannot move group bar.");
				}
				if (nodeSrc != nodeDestination)
				{
					throw new KZCommandException("MoveBar : cannot move group bar.");
				}
			}
			else if (activity.IsMilestone())
			{
				if (eTreeID != TREEID.ID_MS)
				{
					throw new KZCommandException("MoveBar : can move only to a milestone tree.");
				}
				if (nodeSrc != nodeDestination) // Not move and associate
				{
					_DetachFromTrees(activity);
					bar.SetTreeNode(eTreeID, nodeDestination);
					_AttachToTrees(activity);
				}
			}
			else
			{
				if (eTreeID == TREEID.ID_MIN)
				{
					if (IsGroupNode(nodeDestination))
					{
						throw new KZCommandException("MoveBar : Resource bar can not move to a group node.");
					}
				    // 1. Move To an unsorted group
					if (IsUnsortedGroupNode(nodeDestination, true))
					{
                        // Detach keeps the other trees' links, so only the resource-tree link of
                        // the activity changes before reattaching.
                        _DetachFromTrees(activity);

						bar.SetTreeNode(eTreeID, nodeDestination);

                        _AttachToTrees(activity);

					}
					else
					{ // 2. Move to a sorted group
						NodeTag tag = (NodeTag)nodeDestination.Parent.Tag;
						// InsertResourceBar attaches the new resource to its group's first item.
						// The detach and SetTreeNode that follow move it to the exact destination
						// item.
						ResourceBar resource = InsertResourceBar(activity, -1, tag.S_CODE);
						_DetachFromTrees(activity);

                        resource.SetTreeNode(eTreeID, nodeDestination);

                        _AttachToTrees(activity);
					}
				}
				else if (eTreeID == TREEID.ID_MS)
				{
					throw new KZCommandException("MoveBar : cannot move to the milestone tree.");
				}
				else // "Normal" View tree
				{
					if (IsGroupNode(nodeDestination))
					{
						throw new KZCommandException("MoveBar : Resource bar can not move to a group node.");
					}
					if (nodeSrc != nodeDestination) // Not move and associate
					{
						_DetachFromTrees(activity);

                        bar.SetTreeNode(eTreeID, nodeDestination);

						_AttachToTrees(activity);
					}
				}
			}
		}

        /// <summary>
        /// The code must exist in A_RDEF or this throws. The new resource starts with quantity 1
        /// and is registered with the document. Reattaching puts it on its group's first item,
        /// created if the group is empty.
        /// </summary>
        public ResourceBar InsertResourceBar(ActivityBar activity, int nIndex, UPString szRES_CODE)
        {
            bool bFound = false;
            foreach (DataRow row in m_doc.KZDataSet.Tables["A_RDEF"].Rows)
            {
                if (szRES_CODE == (UPString)KZConvert.To(typeof(UPString), row["CODE"]))
                {
                    bFound = true;
                    break;
                }
            }
            if (bFound == false)
            {
                throw new KZCommandException("InsertResourceBar : The resource code is undefined. " + szRES_CODE.ToString());
            }

            _DetachFromTrees(activity);

            ResourceBar resource = activity.InsertResourceBar(nIndex);
            resource.S_RES_CODE = szRES_CODE;
            resource.S_QTY = 1;
            m_doc.ResourceBars.Add(resource);

            _AttachToTrees(activity);

            return resource;
        }

        public void RemoveResourceBar(ResourceBar resourceBar)
        {
            ActivityBar activity = resourceBar.GetActivityBar();
            // The activity is detached around the removal so the removed bar is also taken off its
            // resource-tree node.
            _DetachFromTrees(activity);
            m_doc.ResourceBars.Remove(resourceBar);
            activity.ResourceBars.Remove(resourceBar);
            _AttachToTrees(activity);
        }       
		
		public void RemoveAllResourcesFromActivityBar(ActivityBar activityBar)
		{
			// Detaching first clears every resource bar from the resource tree before the list is
			// emptied; reattaching then restores only the activity's own links.
			_DetachFromTrees(activityBar);
			foreach (ResourceBar resourceBar in activityBar.ResourceBars)
			{
				m_doc.ResourceBars.Remove(resourceBar);
			}
			activityBar.ResourceBars.Clear();
			_AttachToTrees(activityBar);
		}


		// KZCommand implementation of the interface behaviors of Constraint:
		public Constraint CreateConstraint(ActivityBar barPrecedence, ActivityBar barSubsequent)
		{
 			// Constraints may only link normal bars and milestones, never group bars.
 			if (barPrecedence.IsGroupBar() || barSubsequent.IsGroupBar())
			{
				throw new KZCommandException("CreateConstraint : cannot connect to group bars.");
			}
			Constraint created = new Constraint();
			m_doc.Constraints.Add(created); // To avoid removing just after creation.
			created.Attach(barPrecedence, barSubsequent);
			return created;
		}

		public void DeleteConstraint(Constraint c)
		{
			// The constraint is taken out of the document before Detach unlinks it from its two
			// bars.
			m_doc.Constraints.Remove(c);
			c.Detach();
		}


        public void InitializeDocument()
        {
            // Everything is cleared, a minimal DataSet spanning one year from now is created, and
            // the network is built from it.
            _ClearDocument(true, true);
            Helper.DataSetCreator.CreateAsMinimum(m_doc.KZDataSet, DateTime.Now, DateTime.Now.AddYears(1));
            Helper.DataSetToNetwork.Execute(m_doc);
        }

		public void LoadDocument(StorageIO io, string szStorageName)
		{ 
			LoadDocument(io, szStorageName, null, null);
		}

		public void LoadDocument(StorageIO io, string szStorageName, string szUserName, string szPassword)
		{
			// The DataSet is loaded into the document's existing KZDataSet after clearing, then
			// converted into trees and bars.
			_ClearDocument(true, true);
            io.LoadDataSet(szStorageName, m_doc.KZDataSet);
			Kouteizu.NetworkCommand.Helper.DataSetToNetwork.Execute(m_doc) ;
		}

		public void SaveDocument(StorageIO io, string szStorageName)
		{
			// Saves with empty credentials, no ID resets and bar-side names taking priority in the
			// name sync.
			SaveDocument(io, szStorageName, "", "", 
				false, false, false, false, false
                );
        }

		public void SaveDocument(
            StorageIO io,
			string szStorageName,
			string szUserName,
			string szPassword,
			bool	bUseExistingStorageForSave,
			bool	bUseExistingTableForSave,
			bool	bResetAllOBJIDs,
			bool	bResetAllNODEIDs,
			bool	bGroupNodeNamePriority
		)
		{

            // Change "official codes and description" from "displayed codes and description"
            CorrectGroupNameAndDescription(bGroupNodeNamePriority);


			Kouteizu.NetworkCommand.Helper.NetworkToDataSet.Execute(m_doc, bResetAllOBJIDs, bResetAllNODEIDs);

			// Save to storage
			io.SaveDataSet(szStorageName, m_doc.KZDataSet);

			return;
		}

		// This is not Undo-compatible
		private void _ClearDocument(bool bClearDataSet, bool bClearNetwork)
		{
			// Clearing the network empties the bar and constraint lists and the children of every
			// root. The roots and their tags stay, so _EnsureNodes can rebuild under them.
			if (bClearDataSet)
			{
				m_doc.KZDataSet.Clear();
			}

			if (bClearNetwork)
			{
				m_doc.ActivityBars.Clear();
				m_doc.ResourceBars.Clear();
				m_doc.Constraints.Clear();
				for (int i = 0; i <= (int)TREEID.ID_MS; i++)
				{
					m_doc.RootNodes[i].Nodes.Clear();
				}
			}
		}

        /// <summary>
        /// Document every instance command reads and writes.
        /// </summary>
        private KZDocument	m_doc;

        // Status flags of NodeTag.S_STATUS
        private const uint NS_ISGROUPNODE = 0x00000001u;
        private const uint NS_FORCENODRAG = 0x00000010u;
        private const uint NS_MASK_DRAGDROP = 0x000F0000u;

        // Milestone flag of ActivityBar.S_STATUS
        private const uint ASH_ISMILESTONE = 0x00008000u;

        /// <summary>
        /// Position of a tree traversal.
        /// </summary>
        public struct NODEPOSITION
        {
            /// <summary>
            /// nodeVirtualRoot bounds the walk and is returned only when requested. nodeCurrent is
            /// the last node returned and null once the walk ends. iDepth is its depth below the
            /// root; a negative iMaxDepth means no limit. bReturnRoot is read only by PrevNode.
            /// </summary>
            internal TreeNode nodeVirtualRoot;
            internal TreeNode nodeCurrent;
            internal int iDepth;
            internal int iMaxDepth;
            internal bool bReturnRoot;
        }
    }


}
