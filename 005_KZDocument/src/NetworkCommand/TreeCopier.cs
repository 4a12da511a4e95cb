/*
 * Copies selected source tree nodes and their qualifying descendants under a parent node in a
 * destination document. MakePathList first turns each selection into paths: the selected node
 * alone as a root path, plus one reference path for each qualifying descendant. The copy methods
 * then feed these paths to the NodePathCopyHelper, which shares nodeMap with this class. Merging
 * copies every path without inserting. Inserting copies flatly into milestone or unsorted targets
 * and hierarchically elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Kouteizu.Network;

namespace Kouteizu.NetworkCommand
{
    /// <summary>
    /// The path lists grow with every MergeTree or InsertTree call and are never cleared, so a
    /// second call on one instance copies the first call's paths again.
    /// </summary>
    public class TreeCopier
    {
        readonly private KZDocument docDst;
        readonly private KZDocument docSrc;
        readonly private NodePathCopyHelper nodePathCopyHelper;

        private IDictionary<TreeNode, TreeNode> nodeMap = new Dictionary<TreeNode, TreeNode>();
        public IDictionary<TreeNode, TreeNode> NodeMap
        {
            get { return nodeMap; }
            set
            {
                this.nodeMap = value;
                this.nodePathCopyHelper.NodeMap = value;
            }
        }
        
        public IList<TreeNode> Inserted
        {
            get { return this.nodePathCopyHelper.Inserted; }
        }

        /// <summary>
        /// Holds root and subnode paths in the order they were found; the two lists below split
        /// them, so hierarchical insertion can place the roots at the index and the subnodes
        /// afterwards.
        /// </summary>
        readonly private List<List<TreeNode>> arrayPathAll = new List<List<TreeNode>>();
        readonly private List<List<TreeNode>> arrayPathRoots = new List<List<TreeNode>>();
        readonly private List<List<TreeNode>> arrayPathSubnodes = new List<List<TreeNode>>();

        public TreeCopier(KZDocument docDst, KZDocument docSrc)
        {
            this.docDst = docDst;
            this.docSrc = docSrc;
            this.nodePathCopyHelper = new NodePathCopyHelper(docDst, docSrc);
            this.nodePathCopyHelper.NodeMap = this.nodeMap;
        }

        public void MergeTree(TreeNode nodeNewParent, IEnumerable<KZCommand.COPY_SRCINFO> arrayCOPY_SRCINFO)
        {
            MakePathList(arrayCOPY_SRCINFO);

            foreach (List<TreeNode> pathRelativeNodePathA in arrayPathAll)
            {
                CopyAPath(nodeNewParent, false, -1, pathRelativeNodePathA);
            }
        }
        
        public void InsertTree(TreeNode nodeNewParent, int iIndexOfInsert, IEnumerable<KZCommand.COPY_SRCINFO> arrayCOPY_SRCINFO)
        {
            MakePathList(arrayCOPY_SRCINFO);

            // 挿入指定時でかつツリーが未分類の場合は、常にフラットコピーする。
            TREEID idTreeDst = FindDestinationTreeId(docDst, nodeNewParent);
            if (idTreeDst == TREEID.ID_MS || KZCommand.IsUnsortedGroupNode(nodeNewParent, false))
            {
                CopyFlatly(nodeNewParent, iIndexOfInsert);
                return;
            }

            CopyTreeHierarchically(nodeNewParent, iIndexOfInsert);
        }

        /// <summary>
        /// Each path's last node is copied together with the nodes that MakeCopy visits. The
        /// group-node flag is cleared on every copy, and the copies are inserted one after another.
        /// An out-of-range index is clamped to the end, and the index keeps advancing across paths,
        /// so the copies from later paths follow earlier ones.
        /// </summary>
        private void CopyFlatly(TreeNode nodeNewParent, int iIndexOfInsert)
        {
            foreach (List<TreeNode> pathRelativeNodePathA in arrayPathAll)
            {
                TreeNode oldParentNode = pathRelativeNodePathA[pathRelativeNodePathA.Count - 1];
                List<TreeNode> newPath = MakeCopy(oldParentNode);

                // 挿入位置が正しいかどうか確認する。
                if (iIndexOfInsert < 0 || iIndexOfInsert > nodeNewParent.Nodes.Count)
                {
                    iIndexOfInsert = nodeNewParent.Nodes.Count;
                }

                foreach (TreeNode n in newPath)
                {
                    NodeTag tagNode = (NodeTag)n.Tag;
                    tagNode.S_STATUS &= ~(uint)NODESTATUS.WBSINFO_GROUPNODE;
                    nodeNewParent.Nodes.Insert(iIndexOfInsert++, n);
                }

            }
        }

        /// <summary>
        /// Root paths go in at consecutive positions starting at index; subnode paths follow with
        /// index -1. Under a tree root the clamp is to Count - 1, elsewhere to Count. Example:
        /// index 10 under a non-root parent with 3 children becomes 3; under a root with 3 children
        /// it becomes 2.
        /// </summary>
        private void CopyTreeHierarchically(TreeNode nodeNewParent, int index)
        {
            foreach (List<TreeNode> pathRelativeNodePathA in arrayPathRoots)
            {
                if (nodeNewParent.Parent == null)
                {
                    if (index < 0 || index > nodeNewParent.Nodes.Count - 1)
                    {
                        index = nodeNewParent.Nodes.Count - 1;
                    }
                }
                else
                {
                    if (index < 0 || index > nodeNewParent.Nodes.Count)
                    {
                        index = nodeNewParent.Nodes.Count;
                    }
                }
                CopyAPath(nodeNewParent, true, index++, pathRelativeNodePathA);
            }

            foreach (List<TreeNode> pathRelativeNodePathA in arrayPathSubnodes)
            {
                CopyAPath(nodeNewParent, true, -1, pathRelativeNodePathA);
            }
        }

        /// <summary>
        /// Walks from sourceNode with depth argument 1. Each visited node not already in NodeMap
        /// gets a new node with the same text and a copied tag, and the pair is recorded. The
        /// result keeps walk order and leaves out nodes that were already mapped.
        /// </summary>
        private List<TreeNode> MakeCopy(TreeNode sourceNode)
        {
            List<TreeNode> arrayNewNodePath = new List<TreeNode>();

            KZCommand.NODEPOSITION nodePosition = new KZCommand.NODEPOSITION();
            TreeNode node = KZCommand.FirstNode(sourceNode, 1, true, ref nodePosition);
            while(node != null)
            {
                if (!NodeMap.ContainsKey(node))
                {
                    TreeNode nodeNew = new TreeNode();
                    nodeNew.Text = node.Text;
                    nodeNew.Tag = NodeTag.NewNodeTagWithCopiedContent((NodeTag)node.Tag);
                    arrayNewNodePath.Add(nodeNew);
                    NodeMap.Add(node, nodeNew);
                }

                node = KZCommand.NextNode(ref nodePosition);
            }

            return arrayNewNodePath;
        }

        /// <summary>
        /// Descendants are walked to depth iDepth - 1. With bCopyOnlyNodesOfBars set, only nodes
        /// holding at least one bar qualify. Each path is bounded by the parent of nodeSource.
        /// </summary>
        private void MakePathList(IEnumerable<KZCommand.COPY_SRCINFO> arrayCOPY_SRCINFO)
        {
            foreach (KZCommand.COPY_SRCINFO s in arrayCOPY_SRCINFO)
            {
                List<TreeNode> pathRelativeNodePathA = new List<TreeNode>(new TreeNode[] { s.nodeSource });
                arrayPathRoots.Add(pathRelativeNodePathA);
                arrayPathAll.Add(pathRelativeNodePathA);

                KZCommand.NODEPOSITION nodeposition = new KZCommand.NODEPOSITION();
                TreeNode nodeFrom = KZCommand.FirstNode(s.nodeSource, s.iDepth - 1, true, ref nodeposition);
                while (nodeFrom != null)
                {
                    if (!s.bCopyOnlyNodesOfBars || ((NodeTag)nodeFrom.Tag).AbstractBars.Count != 0)
                    {
                        pathRelativeNodePathA = KZCommand._DOCSGetReferenceNodePath(nodeFrom, s.nodeSource.Parent);
                        arrayPathSubnodes.Add(pathRelativeNodePathA);
                        arrayPathAll.Add(pathRelativeNodePathA);
                    }
                    nodeFrom = KZCommand.NextNode(ref nodeposition);
                }//while
            }
        }

        private bool CopyAPath(TreeNode nodeNewParent, bool inserting, int iIndexOfInsert, List<TreeNode> pathRelativeNodePathSrc)
        {
            nodePathCopyHelper.Inserting = inserting;
            return nodePathCopyHelper.Copy(nodeNewParent, iIndexOfInsert, pathRelativeNodePathSrc, false);
        }

        /// <summary>
        /// Climbs to the topmost ancestor and returns the index of the destination root it matches
        /// among 0 to 7; when none matches it returns TREEID.COUNT.
        /// </summary>
        private static TREEID FindDestinationTreeId(KZDocument docDst, TreeNode nodeNewParent)
        {
            TreeNode nodeRoot = nodeNewParent;
            while (nodeRoot.Parent != null)
            {
                nodeRoot = nodeRoot.Parent;
            }
            TREEID idTreeDst = TREEID.COUNT;
            for (int i = 0; i <= 7; i++)
            {
                if (docDst.RootNodes[i] == nodeRoot)
                {
                    idTreeDst = (TREEID)i;
                    break;
                }
            }
            return idTreeDst;
        }

    }
}
