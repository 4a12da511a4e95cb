/*
 * Copies a chain of source tree nodes under a destination group node and records each source
 * node's copy in NodeMap. Copy checks the destination and can run as a pure check. CopyAndPaste
 * then chooses one of two modes. In the flat mode every path node becomes a new child of the same
 * parent. In the hierarchical mode each path element is placed under the copy of the element
 * before it, reusing mapped or matching nodes. Because NodeMap and Inserted persist on the
 * instance, repeated calls share already copied ancestors.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Kouteizu.Network;
using Kouteizu.DataType;

namespace Kouteizu.NetworkCommand
{
	class NodePathCopyHelper
	{
		/// <summary>
		/// Command wrapper over the destination document; it supplies the tree ID lookup and the
		/// node insertion used in flat mode.
		/// </summary>
		private readonly KZCommand cmdDst;

        /// <summary>
        /// While true (the default), Find never matches an existing node, so every unmapped path
        /// element is inserted as a new node.
        /// </summary>
        private bool inserting = true;
        public bool Inserting
        {
            get { return inserting; }
            set { inserting = value; }
        }

        /// <summary>
        /// Maps a source node to its destination counterpart; a path element already present here
        /// is never copied again.
        /// </summary>
        private IDictionary<TreeNode, TreeNode> nodeMap
            = new Dictionary<TreeNode, TreeNode>();
        public IDictionary<TreeNode, TreeNode> NodeMap
        {
            get { return nodeMap; }
            set { nodeMap = value; }
        }

        /// <summary>
        /// Collects every node created by this helper, in creation order, for both copy modes.
        /// </summary>
        private IList<TreeNode> inserted = new List<TreeNode>();
        public IList<TreeNode> Inserted
        {
            get { return inserted; }
            set { inserted = value; }
        }


		public NodePathCopyHelper(KZDocument docDst, KZDocument docSrc)
		{
			cmdDst = new KZCommand(docDst);
		}

        /// <summary>
        /// Returns false for an empty path or a null parent. If the destination is not a group node
        /// or lies in tree 0, it returns false when bCheckOnly is set and throws otherwise. When
        /// bCheckOnly is false and the checks pass, it copies and returns true.
        /// </summary>
        public bool Copy(
            TreeNode nodeNewParent,
            int index,
            List<TreeNode> nodePath,
            bool bCheckOnly)
        {
            if (nodePath.Count == 0)
            {
                return false;
            }

            if (nodeNewParent == null)
            {
                return false;
            }

            TREEID tid = cmdDst.GetTreeID(nodeNewParent);

            if (!KZCommand.IsGroupNode(nodeNewParent))
            {
                if (bCheckOnly)
                {
                    return false;
                }
                else
                {
                    throw new KZCommandException(
                        "_DOCSMergeCopyPath : The destination must be a group node.");
                }
            }

            if ((int)tid == 0)
            {
                if (bCheckOnly)
                {
                    return false;
                }
                else
                {
                    throw new KZCommandException(
                        "_DOCSMergeCopyPath : can not paste nodes into the resource tree.");
                }
            }

            if (bCheckOnly)
            {
                return true;
            }

            CopyAndPaste(nodePath, nodeNewParent, tid, index);

            return true;
        }

        private void CopyAndPaste(
            List<TreeNode> nodePath,
            TreeNode nodeNewParent,
            TREEID eTreeIDDst,
            int iIndexOfInsert)
        {
            // Flat copy is used for the MS tree or for an unsorted destination group; otherwise
            // the path is rebuilt as nested nodes.
            if (eTreeIDDst == TREEID.ID_MS
                || (KZCommand.IsUnsortedGroupNode(nodeNewParent, false)))
            {
                CopyFlatly(nodeNewParent, nodePath);
            }
            else
            {
                CopyHierarchically(nodeNewParent, nodePath, iIndexOfInsert);
            }
        }

        /// <summary>
        /// Every unmapped path node becomes a new last child (index -1) of the same parent, so the
        /// path's nesting is not kept.
        /// </summary>
        private void CopyFlatly(
            TreeNode nodeNewParent,
            List<TreeNode> nodePath)
        {
            for (int i = 0; i < nodePath.Count; i++)
            {
                TreeNode nd = nodePath[i];

                if (!nodeMap.ContainsKey(nd))
                {
                    TreeNode nodeInserted;
                    cmdDst.InsertNode(nodeNewParent, -1, false, out nodeInserted, false);

                    inserted.Add(nodeInserted);

                    nodeMap.Add(nd, nodeInserted);
                }
            }
        }

        /// <summary>
        /// The parent variable moves down one level after each element, so element i+1 ends up
        /// under the copy of element i.
        /// </summary>
        private void CopyHierarchically(
            TreeNode nodeNewParent,
            List<TreeNode> nodePath,
            int iIndexOfInsert)
        {
          for (int i = 0; i < nodePath.Count; i++)
          {
            TreeNode nd = nodePath[i];

            if (nodeMap.ContainsKey(nd))
            {
              nodeNewParent = nodeMap[nd];

              continue;
            }

            // Under a root node, an unsorted group in the path is mapped onto the root's last
            // child instead of being created.
            if (nodeNewParent.Parent == null
                && KZCommand.IsUnsortedGroupNode(nd, false))
            {
              nodeNewParent = nodeNewParent.LastNode;
              nodeMap.Add(nd, nodeNewParent);
            }
            else
            {
              // A root's last child is kept last: with 4 children under a root, the end position
              // is 3, so new nodes go before it.
              int iInsertEnd = nodeNewParent.Parent == null
                  ? nodeNewParent.Nodes.Count - 1 : nodeNewParent.Nodes.Count;

              int exist = Find(nd, nodeNewParent, iInsertEnd);
              if (exist >= 0)
              {
                nodeNewParent = nodeNewParent.Nodes[exist];
                nodeMap.Add(nd, nodeNewParent);
              }
              else
              {
                int myPos = iInsertEnd;
                // Only the first path element honours the requested index; for example, index 1
                // with an end of 3 inserts at 1, while index 5 falls back to 3.
                if (i == 0 && 0 <= iIndexOfInsert && iIndexOfInsert < iInsertEnd)
                {
                  myPos = iIndexOfInsert;
                }

                nodeNewParent = InsertNewNode(nd, nodeNewParent, myPos);
                nodeMap.Add(nd, nodeNewParent);
              }
            }
          }
        }

        /// <summary>
        /// Creates a node with the source's text and a tag produced by
        /// NodeTag.NewNodeTagWithCopiedContent, then inserts it at pos and records it in Inserted.
        /// </summary>
        private TreeNode InsertNewNode(
            TreeNode node,
            TreeNode parent,
            int pos)
        {
            TreeNode nd = new TreeNode();
            nd.Text = node.Text;

            nd.Tag = NodeTag.NewNodeTagWithCopiedContent((NodeTag)node.Tag);

            parent.Nodes.Insert(pos, nd);
            inserted.Add(nd);

            return nd;
        }

        /// <summary>
        /// Searches only the first rd children of parent and returns the index of the first
        /// matching group node, or -1.
        /// </summary>
        private int Find(
            TreeNode SourceNode,
            TreeNode parent,
            int rd)
        {
            if (Inserting)
            {
                return -1;
            }

            if (KZCommand.IsGroupNode(SourceNode) == false)
            {
                return -1;
            }

            NodeTag tagSrc = (NodeTag)SourceNode.Tag;

            for (int i = 0; i < rd; i++)
            {
                NodeTag tagDst = (NodeTag)parent.Nodes[i].Tag;

                // When both codes are empty, the descriptions must match; otherwise the codes must
                // be equal.
                if (tagDst.S_CODE.IsEmpty() && tagSrc.S_CODE.IsEmpty())
                {
                    if (tagDst.S_DES == tagSrc.S_DES)
                        return i;
                }
                else if (tagDst.S_CODE == tagSrc.S_CODE)
                {
                    return i;
                }
            }

            return -1;
        }

    }
}
