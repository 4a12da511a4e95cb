/*
 * Copies activity bars from a source document into a destination document in two phases. The
 * public entry points first build one destination entry per tree ID, indexed by source tree. Each
 * tree node the bars reference is then mapped to a destination node, and missing paths are created
 * through the NodePathCopyHelper, which shares nodeMap with this class. Only when that phase
 * throws no KZCommandException are the bars themselves handled: missing resource definitions and
 * their availability rows are created, the bar and constraint network is duplicated, each new bar
 * is re-hooked onto destination nodes looked up in nodeMap, and the remaining constraints are
 * added to the destination. Added and AddedResourceDefs expose what was created.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Kouteizu.DataType;
using Kouteizu.Network;

namespace Kouteizu.NetworkCommand
{
    /// <summary>
    /// Instances keep state between calls: nodeMap, Added and AddedResourceDefs are never cleared
    /// here, so a second copy with the same instance reuses earlier node mappings and appends to
    /// the same lists.
    /// </summary>
    public class BarCopier
    {
        readonly private KZDocument docDst;
        readonly private KZDocument docSrc;
        /// <summary>
        /// This helper holds the same dictionary object as nodeMap, so both work on one mapping;
        /// the NodeMap setter keeps the two references in step.
        /// </summary>
        readonly private NodePathCopyHelper nodePathCopyHelper;

        /// <summary>
        /// Maps source tree nodes to destination nodes. CreateTargetNodes skips any source node
        /// already present, so a map supplied through NodeMap pre-seeds the targets.
        /// SetTreeNodeToBar and GetConnectedNode look nodes up here.
        /// </summary>
        private IDictionary<TreeNode, TreeNode> nodeMap = new Dictionary<TreeNode, TreeNode>();
        /// <summary>
        /// Codes of the resource definitions that ResolveResourceDefs created in the destination,
        /// in creation order.
        /// </summary>
        readonly private List<UPString> addedResourceDefs = new List<UPString>();

        /// <summary>
        /// New bars registered in the destination, including bars sent to the unsorted node; bars
        /// rejected by SetTreeNodeToBar are not listed.
        /// </summary>
        readonly private List<ActivityBar> added = new List<ActivityBar>();

        public BarCopier(KZDocument docSrc, KZDocument docDst)
        {
            this.docDst = docDst;
            this.docSrc = docSrc;
            // The helper's constructor takes the documents in destination-then-source order, the
            // reverse of this constructor's parameters.
            this.nodePathCopyHelper = new NodePathCopyHelper(docDst, docSrc);
            this.nodePathCopyHelper.NodeMap = this.nodeMap;
        }

        public IDictionary<TreeNode, TreeNode> NodeMap
        {
            get { return nodeMap; }
            // The helper must receive the new dictionary too, otherwise the two would record
            // mappings in different maps.
            set
            {
                this.nodeMap = value;
                this.nodePathCopyHelper.NodeMap = value;
            }
        }

        public List<ActivityBar> Added
        {
            get { return this.added; }
        }

        public List<UPString> AddedResourceDefs
        {
            get { return this.addedResourceDefs; }
        }

        /// <summary>
        /// Returns false for a null parent, or when CreateTargetNodes throws because a node would
        /// have to go to tree 0; otherwise builds the per-tree destination info and delegates.
        /// </summary>
        public virtual bool DOCSCopyActivityBars(TreeNode nodeNewParent, int iIndexOfNewParent, int iCopyModeOfOtherTrees_0Merge_1Insert_2Unsorted, bool bIncludeRootNodeForOtherTrees, TREEID idTreeSrcMain, IEnumerable<ActivityBar> arrayActivityBars)
        {
            if (nodeNewParent == null)
            {
                return false;
            }

            KZCommand.COPY_DSTINFO[] infoTrees = MakeDstInfo(nodeNewParent, iCopyModeOfOtherTrees_0Merge_1Insert_2Unsorted, bIncludeRootNodeForOtherTrees, idTreeSrcMain, iIndexOfNewParent);
            return DOCSCopyActivityBarsEx(infoTrees, arrayActivityBars);
        }

        /// <summary>
        /// Builds eight entries indexed by source tree ID. By default entry i targets tree i, uses
        /// copyMode, has no parent (later replaced by that tree's destination root) and index -1.
        /// The main source tree is redirected to the tree that contains nodeNewParent, in mode 3 at
        /// the given index and without the root. When that tree differs from the main source tree,
        /// its own entry points back at the main source tree in mode 2, so the two trees swap
        /// targets. Example: main tree 2 and a parent in tree 5 give entry 2 -&gt; tree 5 in mode
        /// 3, and entry 5 -&gt; tree 2 in mode 2.
        /// </summary>
        private KZCommand.COPY_DSTINFO[] MakeDstInfo(TreeNode nodeNewParent, int copyMode, bool bIncludeRootNodeForOtherTrees, TREEID idTreeSrcMain, int iIndexOfNewParent)
        {
            // The array is indexed by (int)TREEID, so every tree ID used as an index must lie in
            // 0..7.
            KZCommand.COPY_DSTINFO[] infoTrees = new KZCommand.COPY_DSTINFO[8];
            for (int i = 0; i <= 7; i++)
            {
                infoTrees[i].idTreeID = (TREEID)i;
                infoTrees[i].iPasteMode_0Merge_1Insert_2Unsorted_3Flat = copyMode;
                infoTrees[i].nodeParent = null;
                infoTrees[i].iIndex = -1;
                infoTrees[i].bIncludeRoot = bIncludeRootNodeForOtherTrees;
            }

            TREEID idTreeIDDst = KZCommand.GetTreeID(docDst, nodeNewParent);
            infoTrees[(int)idTreeSrcMain].idTreeID = idTreeIDDst;
            infoTrees[(int)idTreeSrcMain].iPasteMode_0Merge_1Insert_2Unsorted_3Flat = 3;
            infoTrees[(int)idTreeSrcMain].nodeParent = nodeNewParent;
            infoTrees[(int)idTreeSrcMain].iIndex = iIndexOfNewParent;
            infoTrees[(int)idTreeSrcMain].bIncludeRoot = false;

            if (idTreeSrcMain != idTreeIDDst)
            {
                infoTrees[(int)idTreeIDDst].idTreeID = idTreeSrcMain;
                infoTrees[(int)idTreeIDDst].iPasteMode_0Merge_1Insert_2Unsorted_3Flat = 2;
                infoTrees[(int)idTreeIDDst].nodeParent = null;
                infoTrees[(int)idTreeIDDst].iIndex = -1;
            }
            return infoTrees;
        }

        /// <summary>
        /// Null parents are filled in place in the caller's array, so infoDst is modified. Bars are
        /// de-duplicated before any node work. If CreateTargetNodes throws, no bar is copied, but
        /// nodeMap entries made before the throw remain.
        /// </summary>
        public virtual bool DOCSCopyActivityBarsEx(KZCommand.COPY_DSTINFO[] infoDst, IEnumerable<ActivityBar> arrayActivityBars)
        {
            for (int i = 0; i < infoDst.Length; i++)
            {
                if (infoDst[i].nodeParent == null)
                {
                    infoDst[i].nodeParent = docDst.RootNodes[(int)infoDst[i].idTreeID];
                }
            }

            List<ActivityBar> bars = MakeBarList(arrayActivityBars);

            try
            {
                CreateTargetNodes(infoDst, bars);
            }
            catch (KZCommandException)
            {
                return false;
            }

            CopyBars(infoDst, bars);
            return true;
        }

        /// <summary>
        /// Uses the dictionary as a set and keeps first-seen order, relying on ActivityBar
        /// equality. Example: [A, B, A, C] gives [A, B, C].
        /// </summary>
        private static List<ActivityBar> MakeBarList(IEnumerable<ActivityBar> bars)
        {
            List<ActivityBar> newList = new List<ActivityBar>();
            Dictionary<ActivityBar, bool> keyList = new Dictionary<ActivityBar, bool>();
            foreach (ActivityBar bar in bars)
            {
                if (!keyList.ContainsKey(bar))
                {
                    keyList.Add(bar, true);
                    newList.Add(bar);
                }
            }

            return newList;
        }

        /// <summary>
        /// For every bar, each tree from 1 to 7 is visited (tree 0 never is). The bar's node in
        /// that tree, if any and not already mapped, is given a destination using entry i of
        /// infoDst. Because mapped nodes are skipped, a node shared by several bars is handled
        /// once.
        /// </summary>
        private void CreateTargetNodes(KZCommand.COPY_DSTINFO[] infoDst, IEnumerable<ActivityBar> bars)
        {
            foreach(ActivityBar bar in bars)
            {
                for (int i = 1; i <= 7; ++i)
                {
                    TreeNode srcCandidate = bar.GetTreeNode((TREEID)i);
                    if (srcCandidate == null)
                    {
                        continue;
                    }
                    if (nodeMap.ContainsKey(srcCandidate))
                    {
                        continue;
                    }
                    
                    // srcCandidateはコピー先が指定されましたので、コピー先を決めます。
                    if ((int)(infoDst[i].idTreeID) == 0)
                    {
                        throw new KZCommandException("資源ツリーへはコピーできません。");
                    }
                    
                    TreeNode nodeNewParent = infoDst[i].nodeParent;
                    // A parent that is not a group node receives no path copy: every source node
                    // of this tree maps straight onto it.
                    if (!KZCommand.IsGroupNode(nodeNewParent))
                    {
                        nodeMap.Add(srcCandidate, nodeNewParent);
                        continue;
                    }
                    
                    // Picks the upper bound for the reference path. It is null when the root is
                    // included, the source tree's root for merge and insert without the root, and
                    // the node's own parent for the unsorted and flat modes.
                    TreeNode nodeLastCommonAncestorInDst = null;
                    switch(infoDst[i].iPasteMode_0Merge_1Insert_2Unsorted_3Flat)
                    {
                        case 0:
                        case 1:
                            if(infoDst[i].bIncludeRoot)
                            {
                                nodeLastCommonAncestorInDst = null;
                            }
                            else
                            {
                                nodeLastCommonAncestorInDst = docSrc.RootNodes[i]; // 排他的
                            }
                            break;
                        case 2:
                        case 3:
                            nodeLastCommonAncestorInDst = srcCandidate.Parent; // 排他的
                            break;
                    }
                    List<TreeNode> path = KZCommand._DOCSGetReferenceNodePath(srcCandidate, nodeLastCommonAncestorInDst);
                    // Modes 0 and 1 merge or insert under the entry's parent, and mode 3 inserts
                    // there. Mode 2 ignores nodeParent and inserts under the last child of the
                    // destination root of the target tree.
                    switch (infoDst[i].iPasteMode_0Merge_1Insert_2Unsorted_3Flat)
                    {
                        case 0:
                            CopyAPath(nodeNewParent, false, infoDst[i].iIndex, path);
                            break;
                        case 1:
                            CopyAPath(nodeNewParent, true, infoDst[i].iIndex, path);
                            break;
                        case 2:
                            {
                                TreeNode nodeTargetOfCopy = docDst.RootNodes[(int)(infoDst[i].idTreeID)].LastNode;
                                CopyAPath(nodeTargetOfCopy, true, infoDst[i].iIndex, path);
                            }
                            break;
                        case 3:
                            CopyAPath(nodeNewParent, true, infoDst[i].iIndex, path);
                            break;
                    }//switch
                }//for
            }//foreach
        }

        /// <summary>
        /// The helper is shared, so its Inserting flag is set before every copy; the flag stays set
        /// until the next call changes it.
        /// </summary>
        private bool CopyAPath(TreeNode nodeNewParent, bool inserting, int iIndexOfInsert, List<TreeNode> pathRelativeNodePathSrc)
        {
            nodePathCopyHelper.Inserting = inserting;
            return nodePathCopyHelper.Copy(nodeNewParent, iIndexOfInsert, pathRelativeNodePathSrc, false);
        }

        /// <summary>
        /// Runs only after all target nodes exist. Constraints are added to the destination last;
        /// by then SetTreeNodeToBar has removed from newConstraints those it detached.
        /// </summary>
        private void CopyBars(KZCommand.COPY_DSTINFO[] infoDst, IEnumerable<ActivityBar> bars)
        {
            // Entry j gives the destination tree in which an ordinary bar's node from source tree
            // j is stored; after a swap in MakeDstInfo it can differ from j.
            TREEID[] mapSrcToDstTREEID_CanBeNull = new TREEID[8];
            for (int i = 0; i <= 7; ++i)
            {
                mapSrcToDstTREEID_CanBeNull[i] = infoDst[i].idTreeID;
            }

            // 資源種別に関する処理。
            ResolveResourceDefs(bars);

            // 活動バー、制約に関する処理。
            List<ActivityBar> newActivityBars = new List<ActivityBar>();
            List<Constraint> newConstraints = new List<Constraint>();
            CopyNetwork(bars, newActivityBars, newConstraints);
            AttachToTree(newActivityBars, newConstraints, mapSrcToDstTREEID_CanBeNull);

            foreach (Constraint c in newConstraints)
            {
                docDst.Constraints.Add(c);
            }
        }

        /// <summary>
        /// Every resource code used by the bars' resource bars is checked against the destination's
        /// A_RDEF table. Each missing code gets a definition row and copies of its availability
        /// rows. It is added to the lookup at once, so a code is created only once even when many
        /// bars use it. A single KZCommand merge call follows when anything was added.
        /// </summary>
        private void ResolveResourceDefs(IEnumerable<ActivityBar> bars)
        {
            Dictionary<UPString, bool> resourceDefs = MakeResourceDefMap();
            
            Dictionary<UPString, System.Data.DataRow> newResourceDef = new Dictionary<UPString, System.Data.DataRow>();
            foreach (ActivityBar bar in bars)
            {
                foreach (ResourceBar r in bar.ResourceBars)
                {
                    UPString resourceCode = r.S_RES_CODE;

                    // 未作成の資源種別を作成する。
                    if (!resourceDefs.ContainsKey(resourceCode))
                    {
                        System.Data.DataRow rdef = CreateResourceDef(resourceCode);
                        newResourceDef.Add(resourceCode, rdef);
                        resourceDefs.Add(resourceCode, false);

                        CreateResourceAvailability(resourceCode);

                        addedResourceDefs.Add(resourceCode);
                    }
                }
            }

            // 追加された資源種別を木に貼りつける。
            if (newResourceDef.Count > 0)
            {
                KZCommand command = new KZCommand(docDst);
                command._MergeTREE_RFromA_RDEF();
            }
        }

        /// <summary>
        /// Returns the set of CODE values already in the destination's A_RDEF table; duplicate
        /// codes in the table are tolerated, and the bool values are all false.
        /// </summary>
        private Dictionary<UPString, bool> MakeResourceDefMap()
        {
            Dictionary<UPString, bool> resourceDefs = new Dictionary<UPString, bool>();
            foreach (System.Data.DataRow row in docDst.KZDataSet.Tables["A_RDEF"].Rows)
            {
                UPString code;
                KZConvert.To(out code, row["CODE"]);
                if (!resourceDefs.ContainsKey(code))
                {
                    resourceDefs.Add(code, false);
                }
            }

            return resourceDefs;
        }

        /// <summary>
        /// When the source has a master row for the code, the row is copied by column ordinal, so
        /// that row must have at least as many columns as destination A_RDEF, in the same order.
        /// Otherwise only CODE, DES, AGG_FORCE and PRIVATE are set and other columns keep their
        /// table defaults. The row is added to the destination table before it is returned.
        /// </summary>
        private System.Data.DataRow CreateResourceDef(UPString code)
        {
            System.Data.DataTable tblRdef = docDst.KZDataSet.Tables["A_RDEF"];
            System.Data.DataRow newrow = tblRdef.NewRow();
            System.Data.DataRow resourceMaster = KZCommand.GetDataRowOfResourceMaster(docSrc, code);
            if (resourceMaster == null)
            {
                // コピー元に無い、新しい資源種別。コードのみ指定。初期設定で作成する。
                newrow["CODE"] = code;
                newrow["DES"] = "";
                newrow["AGG_FORCE"] = 2;
                newrow["PRIVATE"] = "";
            }
            else
            {
                for (int i = 0; i < tblRdef.Columns.Count; ++i)
                {
                    newrow[i] = resourceMaster[i];
                }
            }
            tblRdef.Rows.Add(newrow);//RDEFに追加

            return newrow;
        }

        /// <summary>
        /// Copies by ordinal every source A_AV row whose S_CODE equals the code; no match adds
        /// nothing. The loop uses the source column count, so the destination table needs at least
        /// as many columns.
        /// </summary>
        private void CreateResourceAvailability(UPString code)
        {
            System.Data.DataTable tblAv_src = docSrc.KZDataSet.Tables["A_AV"];
            System.Data.DataTable tblAv_dst = docDst.KZDataSet.Tables["A_AV"];
            foreach (System.Data.DataRow row_src in tblAv_src.Rows)
            {
                UPString rowCode;
                KZConvert.To(out rowCode, row_src["S_CODE"]);
                if (rowCode != code)
                {
                    continue;
                }

                System.Data.DataRow row_dst = tblAv_dst.NewRow();
                for (int i = 0; i < tblAv_src.Columns.Count; ++i)
                {
                    row_dst[i] = row_src[i];
                }

                tblAv_dst.Rows.Add(row_dst);
            }
        }

        /// <summary>
        /// Fills newActivityBars and newConstraints; the rest of CopyBars works only on these
        /// output collections.
        /// </summary>
        private static void CopyNetwork(IEnumerable<ActivityBar> arrayActivityBars, ICollection<ActivityBar> newActivityBars, ICollection<Constraint> newConstraints)
        {
            KZCommand._NewCopyOfNetwork(arrayActivityBars, newActivityBars, newConstraints);
        }

        /// <summary>
        /// The overwrite mode is read once and passed by reference, so once it is no longer UNKNOWN
        /// no further dialog is shown within this call. A bar with no connected node goes to the
        /// unsorted node. A bar that SetTreeNodeToBar rejects is neither registered nor listed.
        /// Other bars are registered in the destination lists and trees.
        /// </summary>
        private void AttachToTree(IEnumerable<ActivityBar> newActivityBars, ICollection<Constraint> newConstraints, TREEID[] mapSrcToDstTREEID_CanBeNull)
        {
            // コピー元と先のグループバーが共存する場合の処理
            GroupbarOverwriteMode groupbarOverwriteMode = GetGroupBarOverwriteOption();

            foreach (ActivityBar newA in newActivityBars)
            {
                // The returned node is a source-side key; SetTreeNodeToBar indexes nodeMap with it
                // directly, so a group bar or milestone whose node is not mapped makes that lookup
                // throw.
                TreeNode nodeNew = GetConnectedNode(newA);
                if (nodeNew == null)
                {
                    AttachToUnsortedNode(newA);
                    added.Add(newA);
                    continue;
                }

                if (!SetTreeNodeToBar(newA, nodeNew, newConstraints, ref groupbarOverwriteMode, mapSrcToDstTREEID_CanBeNull))
                {
                    continue;
                }
                newA.CorrectTreeNodeRelations();

                // 要素をリストに登録する。
                newA.Document = docDst;
                docDst.ActivityBars.Add(newA);
                foreach (ResourceBar r in newA.ResourceBars)
                {
                    docDst.ResourceBars.Add(r);
                }

                // 要素を木に付け加える。
                KZCommand command = new KZCommand(docDst);
                command._AttachToTrees(newA);

                added.Add(newA);
            }
        }

        /// <summary>
        /// The source node is translated through nodeMap, and the case is chosen by the destination
        /// node. A milestone-tree node makes the bar a milestone. An empty group node that is not
        /// unsorted makes the bar that node's own bar. A group node whose first bar is a group bar
        /// is overwritten or skipped, depending on the mode. Any other group node sends the bar to
        /// unsorted. A bar node re-links the bar tree by tree. Returns false only when an existing
        /// group bar is kept.
        /// </summary>
        private bool SetTreeNodeToBar(ActivityBar newA, TreeNode nodeSrc, ICollection<Constraint> newConstraints, ref GroupbarOverwriteMode groupbarOverwriteMode, TREEID[] mapSrcToDstTREEID_CanBeNull)
        {
            TreeNode nodeNew = nodeMap[nodeSrc];
            TREEID idTreeOfNewNode = KZCommand.GetTreeID(docDst, nodeNew);

            // コピー先が MS なら
            if (idTreeOfNewNode == TREEID.ID_MS)
            {
                newA.S_HOMETREEID = -1; // CorrectTreeNodeRelations の前に必要。
                newA.S_STATUS |= (uint)ARCS.ARCS_MILESTONE;
                // A milestone keeps no resource bars; links to trees other than MS and MIN keep
                // their current values.
                newA.ResourceBars.Clear();
                newA.SetTreeNode(TREEID.ID_MS, nodeNew);
                newA.SetTreeNode(TREEID.ID_MIN, null); // 制約線を引かせない
                //  コピー先からのリンクはそのまま。
                return true;
            }

            // バーの親候補は、バーまたは端末。
            if (KZCommand.IsGroupNode(nodeNew)) // ノードは端末。
            {
                NodeTag tag = (NodeTag)nodeNew.Tag;
                if (!KZCommand.IsUnsortedGroupNode(nodeNew, true) && tag.AbstractBars.Count == 0) // 未分類でなく、バーを持たないノード。
                {
                    newA.S_HOMETREEID = (int)idTreeOfNewNode; // CorrectTreeNodeRelations の前に必要。
                    newA.S_STATUS &= ~(uint)ARCS.ARCS_MILESTONE;
                    newA.SetTreeNode(idTreeOfNewNode, nodeNew);
                    if (newA.ResourceBars.Count == 0)
                    {
                        newA.SetTreeNode(TREEID.ID_MIN, null);
                    }
                    else
                    {
                        foreach (ResourceBar r in newA.ResourceBars)
                        {
                            r.SetTreeNode(TREEID.ID_MIN, null);
                        }
                    }

                    // 制約を外す。
                    while (newA.Constraints.Count > 0)
                    {
                        Constraint constraint = newA.Constraints[0];
                        constraint.Detach();
                        newConstraints.Remove(constraint);
                    }
                }
                else if(tag.AbstractBars.Count > 0 &&
                    tag.AbstractBars[0].IsActivityBar() &&
                    tag.AbstractBars[0].GetActivityBar().IsGroupBar()) // グループバーの子ノード。既存のグループバーを はぶくか 削除するかを確認して、はぶく場合は false を返す。
                {
                    // The user is asked only while no mode is decided; the answer goes back to
                    // AttachToTree through the ref parameter and covers later bars.
                    if (groupbarOverwriteMode == GroupbarOverwriteMode.UNKNOWN)
                    {
                        groupbarOverwriteMode = QueryGroupbarOverwriteOption();
                    }

                    if (groupbarOverwriteMode == GroupbarOverwriteMode.OVERWRITE)
                    {
                        ActivityBar oldGroupBar = tag.AbstractBars[0].GetActivityBar();
                        // The existing group bar is deleted from the destination before the new
                        // bar takes over its node, the same way as the empty-node case above.
                        RemoveOldGroupBar(oldGroupBar);

                        newA.S_HOMETREEID = (int)idTreeOfNewNode;
                        newA.S_STATUS &= ~(uint)ARCS.ARCS_MILESTONE;
                        newA.SetTreeNode(idTreeOfNewNode, nodeNew);
                        if (newA.ResourceBars.Count == 0)
                        {
                            newA.SetTreeNode(TREEID.ID_MIN, null);
                        }
                        else
                        {
                            foreach (ResourceBar r in newA.ResourceBars)
                            {
                                r.SetTreeNode(TREEID.ID_MIN, null);
                            }
                        }

                        // 制約を外す。
                        while (newA.Constraints.Count > 0)
                        {
                            Constraint constraint = newA.Constraints[0];
                            constraint.Detach();
                            newConstraints.Remove(constraint);
                        }

                    }
                    else
                    {
                        // Rejected: AttachToTree skips registration and does not add the bar to
                        // Added.
                        return false;
                    }
                }
                else // 未分類、またはグループバー以外のバーを持つノード。
                {
                    // 未分類に貼りつける。
                    newA.S_HOMETREEID = -1; // CorrectTreeNodeRelations の前に必要。
                    newA.S_STATUS &= ~(uint)ARCS.ARCS_MILESTONE;
                    // All seven tree links are cleared here, unlike AttachToUnsortedNode, which
                    // clears only trees 1 to 6. CorrectTreeNodeRelations runs here and again in
                    // AttachToTree after the return.
                    for (int j = 1; j <= 7; ++j)
                    {
                        newA.SetTreeNode((TREEID)j, null);
                    }
                    if (newA.ResourceBars.Count == 0)
                    {
                        newA.SetTreeNode(TREEID.ID_MIN, null);
                    }
                    else
                    {
                        foreach (ResourceBar r in newA.ResourceBars)
                        {
                            r.SetTreeNode(TREEID.ID_MIN, null);
                        }
                    }
                    newA.CorrectTreeNodeRelations();
                }
            }
            else // ノードはバー。
            {
                // グループバーかマイルストーンだったら
                if (newA.IsGroupBar() || newA.IsMilestone())
                {
                    // A group bar or milestone placed under a bar node becomes a plain bar:
                    // milestone status is cleared and only the destination node's tree keeps a
                    // link.
                    newA.S_HOMETREEID = -1; // CorrectTreeNodeRelations の前に必要。
                    newA.S_STATUS &= ~(uint)ARCS.ARCS_MILESTONE;
                    for (int j = 1; j <= 7; ++j)
                    {
                        newA.SetTreeNode((TREEID)j, null);
                    }
                    newA.SetTreeNode(idTreeOfNewNode, nodeNew);

                    // 資源を未分類に再接続しておく。制約線はマージ処理のときに接続する。
                    if (newA.ResourceBars.Count == 0)
                    {
                        newA.SetTreeNode(TREEID.ID_MIN, null);
                    }
                    else
                    {
                        foreach (ResourceBar r in newA.ResourceBars)
                        {
                            r.SetTreeNode(TREEID.ID_MIN, null);
                        }
                    }
                }
                else
                {
                    // それ以外のバーなら
                    for (int j = 1; j <= 6; ++j)
                    {
                        TREEID idTreeDst_CanBeNull;
                        if (mapSrcToDstTREEID_CanBeNull != null) {
                            idTreeDst_CanBeNull = mapSrcToDstTREEID_CanBeNull[j];
                        }
                        else
                        {
                            idTreeDst_CanBeNull = (TREEID)j;
                        }

                        TreeNode nodeWay = newA.GetTreeNode((TREEID)j);
                        if (nodeWay == null || !nodeMap.ContainsKey(nodeWay))
                        {
                            newA.SetTreeNode(idTreeDst_CanBeNull, null);
                            continue;
                        }

                        nodeSrc = nodeWay;
                        nodeWay = nodeMap[nodeSrc];
                        newA.SetTreeNode(idTreeDst_CanBeNull, nodeWay);
                    }

                    // 資源の木への貼り付けを解除する。
                    if (newA.ResourceBars.Count == 0)
                    {
                        newA.SetTreeNode(TREEID.ID_MIN, null);
                    }
                    else
                    {
                        foreach (ResourceBar r in newA.ResourceBars)
                        {
                            r.SetTreeNode(TREEID.ID_MIN, null);
                        }
                    }
                }
            }
            return true;
        }

        private void RemoveOldGroupBar(ActivityBar oldGroupBar)
        {
            KZCommand command = new KZCommand(docDst);
            command.DeleteActivityBar(oldGroupBar);
        }

        /// <summary>
        /// Returns the source-side node used to place the bar. Group bars use the node of their
        /// home tree, and milestones use the MS node. Other bars use the first node in trees 1 to 6
        /// that nodeMap contains. Null sends the bar to the unsorted node.
        /// </summary>
        private TreeNode GetConnectedNode(ActivityBar newA)
        {
            if (newA.IsGroupBar())
            {
                return newA.GetTreeNode((TREEID)(newA.S_HOMETREEID));
            }

            if (newA.IsMilestone())
            {
                return newA.GetTreeNode(TREEID.ID_MS);
            }

            for (int j = 1; j <= 6; ++j)
            {
                TreeNode tnode = newA.GetTreeNode((TREEID)j);
                if (tnode != null && nodeMap.ContainsKey(tnode))
                {
                    return tnode;
                }
            }
            return null;
        }

        /// <summary>
        /// Clears the links to trees 1 to 6 and the MIN links, then registers the bar with the same
        /// steps AttachToTree uses for connected bars; nodeMap is not consulted.
        /// </summary>
        private void AttachToUnsortedNode(ActivityBar bar)
        {
            for (int j = 1; j <= 6; ++j)
            {
                bar.SetTreeNode((TREEID)j, null);
            }

            // 資源を未分類に再接続しておく。制約線はマージ処理のときに接続する。
            if (bar.ResourceBars.Count == 0)
            {
                bar.SetTreeNode(TREEID.ID_MIN, null);
            }
            else
            {
                foreach (ResourceBar r in bar.ResourceBars)
                {
                    r.SetTreeNode(TREEID.ID_MIN, null);
                }
            }
            bar.CorrectTreeNodeRelations();

            // 要素をリストに登録する。
            bar.Document = docDst;
            docDst.ActivityBars.Add(bar);
            foreach (ResourceBar r in bar.ResourceBars)
            {
                docDst.ResourceBars.Add(r);
            }

            // 要素を木に付け加える。
            KZCommand command = new KZCommand(docDst);
            command._AttachToTrees(bar);
        }

        /// <summary>
        /// UNKNOWN makes the first group-bar conflict ask the user; an override can return a fixed
        /// mode so that no dialog appears.
        /// </summary>
        protected internal virtual GroupbarOverwriteMode GetGroupBarOverwriteOption()
        {
            return GroupbarOverwriteMode.UNKNOWN;
        }

        /// <summary>
        /// Shows a modal Yes/No box: Yes gives OVERWRITE, and any other result gives
        /// DONT_OVERWRITE. An override can replace the dialog.
        /// </summary>
        protected internal virtual GroupbarOverwriteMode QueryGroupbarOverwriteOption()
        {
            string str = "コピー先にはグループバーがすでに存在しています。\n"
                + "上書きしますか？\n"
                + "はいを選択すると上書きされます。\n"
                + "いいえを選択すると重複するグループバーはコピーされません。";
            if(DialogResult.Yes == MessageBox.Show(str, "確認", MessageBoxButtons.YesNo))
            {
                return GroupbarOverwriteMode.OVERWRITE;
            }
            return GroupbarOverwriteMode.DONT_OVERWRITE;
        }

    }

}
