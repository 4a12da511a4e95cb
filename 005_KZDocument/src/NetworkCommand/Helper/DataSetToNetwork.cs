/*
 * Rebuilds a document's in-memory network from its DataSet. Execute first repairs the definition
 * tables: it removes rows with null or repeated keys and adds rows for resource codes and work
 * numbers that are used but not yet defined. It then creates activity bars, their resource bars
 * and constraints, passing two ID-keyed maps to each ConvertFrom call and reading them back in
 * later steps. For each tree id it builds the TreeNode hierarchy from the tree table, fills the
 * node tags from the node table and attaches bars to nodes from the relation table, using a
 * per-tree map from node ID to TreeNode. Rows with blank, unknown or duplicate IDs are skipped
 * silently.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using Kouteizu.DataType;
using Kouteizu.Network;
using Constraint = Kouteizu.Network.Constraint;


namespace Kouteizu.NetworkCommand.Helper
{
    public class DataSetToNetwork
    {
        /////////////////////////////////////////////////////////////
        #region Static methods

        public static void Execute(KZDocument doc)
        {
            // The definition tables are repaired first, so they are complete before any bar is
            // built from the same DataSet.
            _EnsureRDEF(doc.KZDataSet);
            _EnsureWPNDEF(doc.KZDataSet);

            // Keyed by stored object ID. Execute creates both maps empty, and only the ConvertFrom
            // calls receive them. Resource bars, constraints and relation rows later look bars up
            // in them, so the three _Create calls must run in this order.
            Dictionary<UPString, ActivityBar> mapOBJIDToActivityBar = new Dictionary<UPString, ActivityBar>();
            Dictionary<UPString, ResourceBar> mapOBJIDToResourceBar = new Dictionary<UPString, ResourceBar>();

            _CreateActivityBars(doc, mapOBJIDToActivityBar, mapOBJIDToResourceBar);
            _CreateResourceBars(doc, mapOBJIDToActivityBar, mapOBJIDToResourceBar);
            _CreateConstraints(doc, mapOBJIDToActivityBar, mapOBJIDToResourceBar);

            // One node-ID map per tree, because node IDs are only resolved against the tables of
            // their own tree.
            Dictionary<UPString, TreeNode>[] mapNODEIDToTreeNode = new Dictionary<UPString, TreeNode>[(int)TREEID.COUNT];
            int i;
            for (i = 0; i < (int)TREEID.COUNT; i++)
            {
                mapNODEIDToTreeNode[i] = new Dictionary<UPString, TreeNode>();
                // Per tree, the order matters: nodes must be in the map before _LoadNODEX and
                // _LoadRELX can find them by ID.
                _CreateTrees((TREEID)i, doc, mapNODEIDToTreeNode[i]);
                _LoadNODEX((TREEID)i, doc, mapNODEIDToTreeNode[i]);
                KZCommand._EnsureNodes(doc, (TREEID)i);
                _LoadRELX((TREEID)i, doc, mapOBJIDToActivityBar, mapOBJIDToResourceBar, mapNODEIDToTreeNode[i]);
            }

            // Activity bars are attached and node texts set through KZCommand only after every
            // tree has been loaded.
            KZCommand cmd = new KZCommand(doc);
            foreach (ActivityBar bar in doc.ActivityBars)
            {
                cmd._AttachToTrees(bar);
            }
            cmd.SetTextOfTreeNodeFromS_DESOfNodeTag();
        }


        private static void _EnsureRDEF(DataSet kzds)
        {
            Dictionary<UPString, bool> mapResName = new Dictionary<UPString, bool>();
            DataTable tableRDEF = kzds.Tables["A_RDEF"];
            int i;
            // The index advances only when a row is kept, because RemoveAt shifts the next row
            // into position i. For CODE values A, null, A, B, the loop keeps the first A and the B
            // and removes the other two rows.
            for (i = 0; i < tableRDEF.Rows.Count;)
            {
                // Null codes are dropped, and so are later rows whose code, compared as a
                // UPString, was already seen.
                if (Convert.IsDBNull(tableRDEF.Rows[i]["CODE"]))
                {
                    tableRDEF.Rows.RemoveAt(i);
                    continue;
                }
                else if (mapResName.ContainsKey(KZConvert.ToUPString(tableRDEF.Rows[i]["CODE"])))
                {
                    tableRDEF.Rows.RemoveAt(i);
                    continue;
                }

                mapResName.Add(KZConvert.ToUPString(tableRDEF.Rows[i]["CODE"]), true);
                i++;
            }

            // Each resource code used by an A_R row that has no definition yet gets a new A_RDEF
            // row with only CODE filled; the map keeps the same code from being added twice.
            foreach (DataRow rowR in kzds.Tables["A_R"].Rows)
            {
                DataRow rowDEF;
                if (!mapResName.ContainsKey(KZConvert.ToUPString(rowR["S_RES_CODE"])))
                {
                    mapResName.Add(KZConvert.ToUPString(rowR["S_RES_CODE"]), true);

                    rowDEF = kzds.Tables["A_RDEF"].NewRow();
                    rowDEF["CODE"] = rowR["S_RES_CODE"];
                    kzds.Tables["A_RDEF"].Rows.Add(rowDEF);
                }
            }
        }


        private static void _EnsureWPNDEF(DataSet kzds)
        {
            Dictionary<int, bool> mapWNUMOfWPNDEF = new Dictionary<int, bool>();
            DataTable tableWPNDEF = kzds.Tables["A_WPNDEF"];
            int i;
            // Same in-place compaction as in _EnsureRDEF, keyed by WNUM read as an int: rows with
            // a null or repeated WNUM are removed.
            for (i = 0; i < tableWPNDEF.Rows.Count;)
            {
                if (Convert.IsDBNull(tableWPNDEF.Rows[i]["WNUM"]))
                {
                    tableWPNDEF.Rows.RemoveAt(i);
                    continue;
                }
                else if (mapWNUMOfWPNDEF.ContainsKey(KZConvert.ToInt32(tableWPNDEF.Rows[i]["WNUM"])))
                {
                    tableWPNDEF.Rows.RemoveAt(i);
                    continue;
                }

                mapWNUMOfWPNDEF.Add(KZConvert.ToInt32(tableWPNDEF.Rows[i]["WNUM"]), true);
                i++;
            }

            foreach (DataRow rowWPN in kzds.Tables["A_WPN"].Rows)
            {
                DataRow rowDEF;
                // A null work number never creates a definition row.
                if (Convert.IsDBNull(rowWPN["WNUM"]))
                    continue;

                if (!mapWNUMOfWPNDEF.ContainsKey(KZConvert.ToInt32(rowWPN["WNUM"])))
                {
                    mapWNUMOfWPNDEF.Add(KZConvert.ToInt32(rowWPN["WNUM"]), true);

                    rowDEF = kzds.Tables["A_WPNDEF"].NewRow();
                    rowDEF["WNUM"] = rowWPN["WNUM"];
                    // The description defaults to the number's text, so WNUM 3 gets WDES "3".
                    rowDEF["WDES"] = rowWPN["WNUM"].ToString();
                    kzds.Tables["A_WPNDEF"].Rows.Add(rowDEF);
                }
            }


            foreach (DataRow rowA in kzds.Tables["A_A"].Rows)
            {
                DataRow rowDEF;
                if (Convert.IsDBNull(rowA["S_WPN"]))
                    continue;

                // Work numbers used by activities are covered too, after those from A_WPN, with
                // the same default description.
                if (!mapWNUMOfWPNDEF.ContainsKey(KZConvert.ToInt32(rowA["S_WPN"])))
                {
                    mapWNUMOfWPNDEF.Add(KZConvert.ToInt32(rowA["S_WPN"]), true);

                    rowDEF = kzds.Tables["A_WPNDEF"].NewRow();
                    rowDEF["WNUM"] = rowA["S_WPN"];
                    rowDEF["WDES"] = rowA["S_WPN"].ToString();
                    kzds.Tables["A_WPNDEF"].Rows.Add(rowDEF);
                }
            }
        }


        private static void _CreateActivityBars(KZDocument doc, Dictionary<UPString, ActivityBar> mapOBJIDToActivityBar, Dictionary<UPString, ResourceBar> mapOBJIDToResourceBar)
        {
            // Clearing the list makes a repeated Execute replace the bars instead of adding to
            // them; rows whose ConvertFrom returns false are dropped and never get a Document.
            doc.ActivityBars.Clear();

            ActivityBar bar;
            foreach (DataRow row in doc.KZDataSet.Tables["A_A"].Rows)
            {
                bar = new ActivityBar();
                if (bar.ConvertFrom(row, mapOBJIDToActivityBar, mapOBJIDToResourceBar))
                {
                    bar.Document = doc;
                    doc.ActivityBars.Add(bar);
                }
            }
        }


        private static void _CreateResourceBars(KZDocument doc, Dictionary<UPString, ActivityBar> mapOBJIDToActivityBar, Dictionary<UPString, ResourceBar> mapOBJIDToResourceBar)
        {
            doc.ResourceBars.Clear();

            ActivityBar activity;
            ResourceBar resource;
            UPString objidA;
            UPString objid;
            foreach (DataRow row in doc.KZDataSet.Tables["A_R"].Rows)
            {
                objidA = (UPString)KZConvert.To(typeof(UPString), row["S_STORED_OBJID_A"]);
                // A resource row is used only if its owning activity ID is a key in the activity
                // map; rows pointing at a missing or rejected activity are skipped.
                if (!(objidA == null) && objidA.Length != 0 && mapOBJIDToActivityBar.ContainsKey(objidA))
                {
                    objid = (UPString)KZConvert.To(typeof(UPString), row["S_STORED_OBJID"]);
                    // The row's own ID must be non-blank and not already a key in either map, so
                    // rows whose ID is already used by a bar are ignored.
                    if (!(objid == null) && objid.Length != 0 && !mapOBJIDToActivityBar.ContainsKey(objid) && !mapOBJIDToResourceBar.ContainsKey(objid))
                    {
                        activity = mapOBJIDToActivityBar[objidA];
                        // The bar is created through its activity before conversion. If
                        // ConvertFrom fails, it is taken back out of the activity's ResourceBars
                        // so no failed resource stays attached.
                        resource = activity.InsertResourceBar(-1);
                        if (resource.ConvertFrom(row, mapOBJIDToActivityBar, mapOBJIDToResourceBar))
                        {
                            doc.ResourceBars.Add(resource);
                        }
                        else
                        {
                            activity.ResourceBars.Remove(resource);
                        }
                    }
                }
            }
        }


        private static void _CreateConstraints(KZDocument doc, Dictionary<UPString, ActivityBar> mapOBJIDToActivityBar, Dictionary<UPString, ResourceBar> mapOBJIDToResourceBar)
        {
            // Constraints come last because their ConvertFrom receives both maps after the bar
            // steps have run.
            doc.Constraints.Clear();

            Constraint constraint;
            foreach (DataRow row in doc.KZDataSet.Tables["A_C"].Rows)
            {
                constraint = new Constraint();
                // A row whose conversion fails is left out of doc.Constraints.
                if (constraint.ConvertFrom(row, mapOBJIDToActivityBar, mapOBJIDToResourceBar))
                {
                    doc.Constraints.Add(constraint);
                }
            }
        }


        private static void _CreateTrees(TREEID eTreeID, KZDocument doc, Dictionary<UPString, TreeNode> mapNODEIDToTreeNode)
        {
            TreeNode rootNode = doc.RootNodes[(int)eTreeID];
            NodeTag tag;

            String szTableName;
            // Maps each tree id to its tree table; any id not listed, such as ID_NONE or COUNT,
            // throws ConverterException.
            switch (eTreeID)
            {
                case TREEID.ID_MIN:
                    szTableName = "A_TREER";
                    break;

                case TREEID.ID_1:
                    szTableName = "A_TREE1";
                    break;

                case TREEID.ID_2:
                    szTableName = "A_TREE2";
                    break;

                case TREEID.ID_3:
                    szTableName = "A_TREE3";
                    break;

                case TREEID.ID_4:
                    szTableName = "A_TREE4";
                    break;

                case TREEID.ID_5:
                    szTableName = "A_TREE5";
                    break;

                case TREEID.ID_6:
                    szTableName = "A_TREE6";
                    break;

                case TREEID.ID_MS:
                    szTableName = "A_TREEMS";
                    break;

                default:
                    throw new ConverterException("_CreateTrees : Unknown treeid.");
            }

            // Existing children are cleared so that reloading rebuilds the tree from scratch.
            rootNode.Nodes.Clear();
            rootNode.Expand();

            DataView view = new DataView(doc.KZDataSet.Tables[szTableName]);
            // Rows are visited in ascending RN order, and a child is linked only if its parent has
            // already been created. A row sorted before its parent, or naming a parent that never
            // appears, is skipped, and so is every node below it.
            view.Sort = "RN ASC";    // Sort nodes

            TreeNode parentTreeNode;
            TreeNode thisTreeNode;
            UPString szParentNodeID;
            UPString szNodeID;
            foreach (DataRowView rowview in view)
            {
                szParentNodeID = (UPString)KZConvert.To(typeof(UPString), rowview.Row["S_PARENT_STORED_NODEID"]);
                szNodeID = (UPString)KZConvert.To(typeof(UPString), rowview.Row["S_STORED_NODEID"]);
                // Blank node IDs and IDs already in the map are ignored, so the first row for an
                // ID in RN order wins.
                if (!(szNodeID == null) && szNodeID.Length != 0 && !mapNODEIDToTreeNode.ContainsKey(szNodeID))
                {
                    // A blank parent ID places the node directly under the tree's root.
                    if (szParentNodeID == null || szParentNodeID.Length == 0)
                    {
                        parentTreeNode = rootNode;
                    }
                    else if (!mapNODEIDToTreeNode.ContainsKey(szParentNodeID))
                    {
                        continue;
                    }
                    else
                    {
                        parentTreeNode = mapNODEIDToTreeNode[szParentNodeID];
                    }

                    thisTreeNode = new TreeNode();
                    thisTreeNode.Tag = new NodeTag();
                    tag = (NodeTag)thisTreeNode.Tag;
                    // Only the two expand settings come from the tree table; other tag data is
                    // read later by NodeTag.ConvertFrom in _LoadNODEX.
                    tag.S_EXPAND_NORM = (int)KZConvert.To(typeof(int), rowview.Row["S_EXPAND_NORM"]);
                    tag.S_EXPAND_TREE = (int)KZConvert.To(typeof(int), rowview.Row["S_EXPAND_TREE"]);
                    parentTreeNode.Nodes.Add(thisTreeNode);
                    // Registering the node lets later rows use it as a parent and lets _LoadNODEX
                    // and _LoadRELX find it.
                    mapNODEIDToTreeNode.Add(szNodeID, thisTreeNode);
                }
            }
        }


        private static void _LoadNODEX(TREEID eTreeID, KZDocument doc, Dictionary<UPString, TreeNode> mapNODEIDToTreeNode)
        {
            String szTableName;
            // Same tree-to-table scheme as _CreateTrees, here selecting the node table; unlisted
            // ids throw ConverterException.
            switch (eTreeID)
            {
                case TREEID.ID_MIN:
                    szTableName = "A_NODER";
                    break;

                case TREEID.ID_1:
                    szTableName = "A_NODE1";
                    break;

                case TREEID.ID_2:
                    szTableName = "A_NODE2";
                    break;

                case TREEID.ID_3:
                    szTableName = "A_NODE3";
                    break;

                case TREEID.ID_4:
                    szTableName = "A_NODE4";
                    break;

                case TREEID.ID_5:
                    szTableName = "A_NODE5";
                    break;

                case TREEID.ID_6:
                    szTableName = "A_NODE6";
                    break;

                case TREEID.ID_MS:
                    szTableName = "A_NODEMS";
                    break;

                default:
                    throw new ConverterException("_CreateTrees : Unknown treeid.");
            }

            TreeNode treeNode;
            foreach (DataRow rowNODE in doc.KZDataSet.Tables[szTableName].Rows)
            {
                UPString szNodeID = (UPString)KZConvert.To(typeof(UPString), rowNODE["S_STORED_NODEID"]);
                // Node rows whose ID produced no TreeNode in _CreateTrees, such as orphans skipped
                // there, are ignored.
                if (!(szNodeID == null) && szNodeID.Length != 0 && mapNODEIDToTreeNode.ContainsKey(szNodeID))
                {
                    // If the node table holds several rows for one ID, each is applied to the same
                    // tag in row order.
                    treeNode = mapNODEIDToTreeNode[szNodeID];
                    ((NodeTag)treeNode.Tag).ConvertFrom(rowNODE);
                }
            }
        }


        private static void _LoadRELX(TREEID eTreeID, KZDocument doc, Dictionary<UPString, ActivityBar> mapOBJIDToActivityBar, Dictionary<UPString, ResourceBar> mapOBJIDToResourceBar, Dictionary<UPString, TreeNode> mapNODEIDToTreeNode)
        {
            String szTableName;
            // Same tree-to-table scheme again, here selecting the relation table.
            switch (eTreeID)
            {
                case TREEID.ID_MIN:
                    szTableName = "A_RELR";
                    break;

                case TREEID.ID_1:
                    szTableName = "A_REL1";
                    break;

                case TREEID.ID_2:
                    szTableName = "A_REL2";
                    break;

                case TREEID.ID_3:
                    szTableName = "A_REL3";
                    break;

                case TREEID.ID_4:
                    szTableName = "A_REL4";
                    break;

                case TREEID.ID_5:
                    szTableName = "A_REL5";
                    break;

                case TREEID.ID_6:
                    szTableName = "A_REL6";
                    break;

                case TREEID.ID_MS:
                    szTableName = "A_RELMS";
                    break;

                default:
                    throw new ConverterException("_CreateTrees : Unknown treeid.");
            }

            AbstractBar bar;
            TreeNode treeNode;
            UPString szNodeID;
            UPString szObjID;
            foreach (DataRow rowREL in doc.KZDataSet.Tables[szTableName].Rows)
            {
                szNodeID = (UPString)KZConvert.To(typeof(UPString), rowREL["S_STORED_NODEID"]);
                szObjID = (UPString)KZConvert.To(typeof(UPString), rowREL["S_STORED_OBJID"]);
                // A relation row is used only when its node ID resolves to a node of this tree and
                // its object ID is non-blank.
                if (!(szNodeID == null) && szNodeID.Length != 0 && mapNODEIDToTreeNode.ContainsKey(szNodeID))
                {
                    treeNode = mapNODEIDToTreeNode[szNodeID];
                    if (!(szObjID == null) && szObjID.Length != 0)
                    {
                        // In the ID_MIN tree both activity and resource bars can hang on nodes,
                        // with the activity map checked first; every other tree accepts only
                        // activity bars.
                        if (eTreeID == TREEID.ID_MIN)
                        {
                            if (mapOBJIDToActivityBar.ContainsKey(szObjID))
                            {
                                bar = mapOBJIDToActivityBar[szObjID];
                                // When CanAttachToTreeNode returns false, SetTreeNode is not
                                // called and the row has no effect.
                                if (bar.CanAttachToTreeNode(eTreeID))
                                {
                                    bar.SetTreeNode(eTreeID, treeNode);
                                }
                            }
                            else if (mapOBJIDToResourceBar.ContainsKey(szObjID))
                            {
                                bar = mapOBJIDToResourceBar[szObjID];
                                if (bar.CanAttachToTreeNode(eTreeID))
                                {
                                    bar.SetTreeNode(eTreeID, treeNode);
                                }
                            }
                        }
                        else if (mapOBJIDToActivityBar.ContainsKey(szObjID))
                        {
                            bar = mapOBJIDToActivityBar[szObjID];
                            if (bar.CanAttachToTreeNode(eTreeID))
                            {
                                // If several relation rows name the same bar in one tree,
                                // SetTreeNode runs for each of them in row order.
                                bar.SetTreeNode(eTreeID, treeNode);
                            }
                        }
                    }
                }
            }
        }

        #endregion

    }
}
