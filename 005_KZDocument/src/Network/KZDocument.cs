/*
 * Holds a document's DataSet together with the in-memory network built from it: activity bars,
 * resource bars, constraints and one root TreeNode per tree id. The constructor only creates an
 * empty DataSet, empty lists and bare roots. Filling them is left to other code, such as
 * DataSetToNetwork.Execute, which clears and refills the lists and the roots' children. The Get...
 * methods read single settings from the first row of the option tables, so those tables must hold
 * a row before they are called.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Windows.Forms;
using Kouteizu.KZDataSet;


namespace Kouteizu.Network
{
    public class KZDocument
    {
        /// <summary>
        /// readonly fixes the DataSet instance for the document's lifetime, though its tables and
        /// rows can still change.
        /// </summary>
        private readonly DataSet kzDataSet;

        private List<ActivityBar> activityBars;
        private List<ResourceBar> resourceBars;
        private List<Constraint> constraints;

        /// <summary>
        /// Indexed by the integer value of a TREEID, with length TREEID.COUNT, so every id below
        /// COUNT has a root.
        /// </summary>
        private TreeNode[] rootNodes;
        //////////////////////////////////////////////////////////////

        #region Properties

        public DataSet KZDataSet
        {
            get { return kzDataSet; }
        }


        public List<ActivityBar> ActivityBars
        {
            get { return this.activityBars; }
        }


        public List<ResourceBar> ResourceBars
        {
            get { return this.resourceBars; }
        }


        public List<Constraint> Constraints
        {
            get { return constraints; }
        }


        public TreeNode[] RootNodes
        {
            get { return rootNodes; }
        }

        #endregion



        //////////////////////////////////////////////////////////////

        #region Constructor

        public KZDocument()
        {
            this.kzDataSet = Kouteizu.KZDataSet.KZDataSet.Create("KZDocument");

            this.activityBars = new List<ActivityBar>();
            this.resourceBars = new List<ResourceBar>();
            this.constraints = new List<Constraint>();

            this.rootNodes = new TreeNode[(int)TREEID.COUNT];
            for (int i = 0; i < (int)TREEID.COUNT; i++)
            {
                NodeTag tag = new NodeTag();
                // Each root gets its own NodeTag, with S_STATUS set to 1 as the only field set
                // here.
                tag.S_STATUS = 1;
                this.RootNodes[i] = new TreeNode();
                this.RootNodes[i].Tag = tag;
            }
        }
        #endregion



        //////////////////////////////////////////////////////////////

        #region methods

        public TreeNode GetRootNode(TREEID treeId)
        {
            // ID_NONE and COUNT have no root and throw ArgumentOutOfRangeException; any other id
            // is used directly as the array index.
            switch (treeId)
            {
                case Kouteizu.Network.TREEID.ID_NONE:
                case Kouteizu.Network.TREEID.COUNT:
                    throw new ArgumentOutOfRangeException("treeId");
            }

            return this.RootNodes[(int)treeId];
        }


        public String GetProjectTitle()
        {
            DataRow row = GetDocumentOption();
            // Convert.ToString turns a DBNull title into an empty string rather than throwing.
            return Convert.ToString(GetDocumentOption()["PROTTL_TITLE"]);
        }


        public DateTime GetProjectEditFrom()
        {
            // Convert.ToDateTime throws InvalidCastException when EDIT_FROM is DBNull, so the
            // option row must hold the edit dates.
            return Convert.ToDateTime(GetDocumentOption()["EDIT_FROM"]);
        }


        public DateTime GetProjectEditUntil()
        {
            return Convert.ToDateTime(GetDocumentOption()["EDIT_UNTIL"]);
        }


        protected DataRow GetDocumentOption()
        {
            // Always reads the first row of A_ODOC; an empty table makes this throw
            // IndexOutOfRangeException.
            return this.KZDataSet.Tables["A_ODOC"].Rows[0];
        }


        public int GetBackgroundCalendarNumber()
        {
            DataRow rowOCAL = this.KZDataSet.Tables["A_OCAL"].Rows[0];
            // The unboxing cast needs CAL_DRAW_WPN to hold an int; DBNull or any other numeric
            // type throws InvalidCastException.
            return (int)rowOCAL["CAL_DRAW_WPN"];
        }
        #endregion
    }
}
