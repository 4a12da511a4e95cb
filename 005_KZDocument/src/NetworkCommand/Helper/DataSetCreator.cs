/*
 * Resets a typed DataSet to the smallest valid document: every table is emptied, then each table
 * gets the row count it needs. Each tree and node table pair gets one root row whose stored node
 * ID is built from the tree ID. The document table gets the edit date range. Each layer table is
 * refilled with two default rows. CreateAsMinimum is the only public entry point, and the private
 * helpers expect the tables to have just been cleared by it.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Kouteizu.Network;
using Kouteizu.DataType;

namespace Kouteizu.NetworkCommand.Helper
{
    public class DataSetCreator
    {
        #region Static: Create New Empty Cleared DataSet
        /// <summary>
        /// Works on the caller's DataSet in place and returns nothing; every table named below must
        /// exist in kzds, or indexing Tables returns null and the helpers fail.
        /// </summary>
        public static void CreateAsMinimum(
            DataSet kzds,
            DateTime dateEditFrom,
            DateTime dateEditTo)
        {
            // Every table is empty from here on, so each later row-count call can only add blank
            // rows up to its minimum; none of the upper bounds can remove anything in this method.
            kzds.Clear();
            
            _EnsureNumberOfRows(kzds.Tables["A_TRDEF"], 0, 8);

            // Each call adds exactly one root row to the tree table and one to its node table,
            // with matching stored node IDs.
            _FillWithMinimum_TREEX_NODEX(
                kzds.Tables["A_TREER"], kzds.Tables["A_NODER"], TREEID.ID_MIN);
            _FillWithMinimum_TREEX_NODEX(
                kzds.Tables["A_TREEMS"], kzds.Tables["A_NODEMS"], TREEID.ID_MS);
            _FillWithMinimum_TREEX_NODEX(
                kzds.Tables["A_TREE1"], kzds.Tables["A_NODE1"], TREEID.ID_1);
            _FillWithMinimum_TREEX_NODEX(
                kzds.Tables["A_TREE2"], kzds.Tables["A_NODE2"], TREEID.ID_2);
            _FillWithMinimum_TREEX_NODEX(
                kzds.Tables["A_TREE3"], kzds.Tables["A_NODE3"], TREEID.ID_3);
            _FillWithMinimum_TREEX_NODEX(
                kzds.Tables["A_TREE4"], kzds.Tables["A_NODE4"], TREEID.ID_4);
            _FillWithMinimum_TREEX_NODEX(
                kzds.Tables["A_TREE5"], kzds.Tables["A_NODE5"], TREEID.ID_5);
            _FillWithMinimum_TREEX_NODEX(
                kzds.Tables["A_TREE6"], kzds.Tables["A_NODE6"], TREEID.ID_6);

            // The single row has to exist before Rows[0] is written on the next lines.
            _EnsureNumberOfRows(kzds.Tables["A_ODOC"], 1, 1);
            kzds.Tables["A_ODOC"].Rows[0]["EDIT_FROM"] = dateEditFrom;
            kzds.Tables["A_ODOC"].Rows[0]["EDIT_UNTIL"] = dateEditTo;

            _EnsureNumberOfRows(kzds.Tables["A_OVIEW"], 0, 10);
            _EnsureNumberOfRows(kzds.Tables["A_OSCRLL"], 0, 240);
            _EnsureNumberOfRows(kzds.Tables["A_OFRAME"], 0, 2);
            _EnsureNumberOfRows(kzds.Tables["A_OMAP"], 0, 1);
            _EnsureNumberOfRows(kzds.Tables["A_OCAL"], 1, 1);
            // A 0..0 range takes the clear path and leaves the table empty.
            _EnsureNumberOfRows(kzds.Tables["A_OBTLR"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_OBTLMS"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_OBTL1"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_OBTL2"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_OBTL3"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_OBTL4"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_OBTL5"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_OBTL6"], 0, 0);

            // The fill call clears the table again, so each layer table ends with exactly the two
            // rows it writes; this also holds for A_OBLY6, whose range is 0..0.
            _EnsureNumberOfRows(kzds.Tables["A_OBLYR"], 1, 5);
            _FillWithMinimum_OBLYX(kzds.Tables["A_OBLYR"], TREEID.ID_MIN);

            _EnsureNumberOfRows(kzds.Tables["A_OBLYMS"], 1, 5);
            _FillWithMinimum_OBLYX(kzds.Tables["A_OBLYMS"], TREEID.ID_MS);

            _EnsureNumberOfRows(kzds.Tables["A_OBLY1"], 1, 5);
            _FillWithMinimum_OBLYX(kzds.Tables["A_OBLY1"], TREEID.ID_1);

            _EnsureNumberOfRows(kzds.Tables["A_OBLY2"], 1, 5);
            _FillWithMinimum_OBLYX(kzds.Tables["A_OBLY2"], TREEID.ID_2);

            _EnsureNumberOfRows(kzds.Tables["A_OBLY3"], 1, 5);
            _FillWithMinimum_OBLYX(kzds.Tables["A_OBLY3"], TREEID.ID_3);

            _EnsureNumberOfRows(kzds.Tables["A_OBLY4"], 1, 5);
            _FillWithMinimum_OBLYX(kzds.Tables["A_OBLY4"], TREEID.ID_4);

            _EnsureNumberOfRows(kzds.Tables["A_OBLY5"], 1, 5);
            _FillWithMinimum_OBLYX(kzds.Tables["A_OBLY5"], TREEID.ID_5);

            _EnsureNumberOfRows(kzds.Tables["A_OBLY6"], 0, 0);
            _FillWithMinimum_OBLYX(kzds.Tables["A_OBLY6"], TREEID.ID_6);

            _EnsureNumberOfRows(kzds.Tables["A_OBBODY"], 1, 1);
            _EnsureNumberOfRows(kzds.Tables["A_OABODY"], 1, 1);

            _EnsureNumberOfRows(kzds.Tables["A_OPRDES"], 0, 10);
            _EnsureNumberOfRows(kzds.Tables["A_OLEGND"], 0, 0);

            _EnsureNumberOfRows(kzds.Tables["A_OFLOWA"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_OFLOWC"], 0, 0);

            _EnsureNumberOfRows(kzds.Tables["A_DA"], 0, 0);

            _EnsureNumberOfRows(kzds.Tables["A_DC"], 0, 0);

            _EnsureNumberOfRows(kzds.Tables["A_DBLAYT"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_DBLAYB"], 0, 0);

            _EnsureNumberOfRows(kzds.Tables["A_DNODR"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_DNODMS"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_DNOD1"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_DNOD2"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_DNOD3"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_DNOD4"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_DNOD5"], 0, 0);
            _EnsureNumberOfRows(kzds.Tables["A_DNOD6"], 0, 0);

            _EnsureNumberOfRows(kzds.Tables["A_ANA"], 1, 1);
            _EnsureNumberOfRows(kzds.Tables["FILEVERSION"], 1, 1);

            _EnsureNumberOfRows(kzds.Tables["X_OPT"], 1, 1);
        }

        /// <summary>
        /// Adds blank rows or drops trailing rows until the row count lies in [iMinimum, iMaximum];
        /// a negative maximum means no upper bound.
        /// </summary>
        private static void _EnsureNumberOfRows(
            DataTable tbl,
            int iMinimum,
            int iMaximum)
        {
            if (iMinimum < 0) iMinimum = 0;

            // For example, minimum 2 with maximum 1 throws, and so does minimum 1 with maximum 0;
            // minimum 3 with maximum -1 is accepted.
            if (iMaximum >= 0 && iMinimum > iMaximum)
            {
                throw new Exception("Invalid arguments.");
            }

            // 0..0 is handled on its own, because a maximum of 0 would otherwise mean no trimming
            // in the branch below.
            if (iMinimum == 0 && iMaximum == 0)
            {
                tbl.Clear();
                return;
            }

            // For example, 0 rows with a 1..5 range adds one NewRow.
            if (tbl.Rows.Count < iMinimum)
            {
                for (int n = 0, c = iMinimum - tbl.Rows.Count; n < c; n++)
                {
                    tbl.Rows.Add(tbl.NewRow());
                }
            }
            else if (iMaximum > 0 && tbl.Rows.Count > iMaximum)
            {
                // Rows are removed from the end so that the remaining indexes stay valid, e.g. 12
                // rows with maximum 10 removes Rows[11] and then Rows[10].
                int rdLast = tbl.Rows.Count - 1;
                for (int n = 0, c = tbl.Rows.Count - iMaximum; n < c; n++)
                {
                    tbl.Rows.Remove(tbl.Rows[rdLast - n]);
                }                
            }            
        }

        /// <summary>
        /// Clears the layer table and writes two rows, RN 1 and 2, both at 100 percent height with
        /// date format "dd"; one row has a bar type and the other a text type.
        /// </summary>
        private static void _FillWithMinimum_OBLYX(
            DataTable tblEmptyOBLY,
            TREEID eTreeID)
        {
            tblEmptyOBLY.Clear();

            DataRow rd;

            // The MS tree gets the bar row as RN 1 and the text row as RN 2; every other tree gets
            // them in the reverse order.
            switch (eTreeID)
            {
                case TREEID.ID_MS:
                    rd = tblEmptyOBLY.NewRow();
                    rd["RN"] = 1;
                    rd["PERCENT_HEIGHT"] = 100;
                    rd["szDATE_FORMAT"] = "dd";
                    rd["nBarType"] = 1;
                    rd["nTextType1"] = Convert.DBNull;
                    tblEmptyOBLY.Rows.Add(rd);

                    rd = tblEmptyOBLY.NewRow();
                    rd["RN"] = 2;
                    rd["PERCENT_HEIGHT"] = 100;
                    rd["szDATE_FORMAT"] = "dd";
                    rd["nBarType"] = Convert.DBNull;
                    rd["nTextType1"] = 2;
                    tblEmptyOBLY.Rows.Add(rd);
                    break;

                default:
                    rd = tblEmptyOBLY.NewRow();
                    rd["RN"] = 1;
                    rd["PERCENT_HEIGHT"] = 100;
                    rd["szDATE_FORMAT"] = "dd";
                    rd["nBarType"] = Convert.DBNull;
                    rd["nTextType1"] = 2;
                    tblEmptyOBLY.Rows.Add(rd);

                    rd = tblEmptyOBLY.NewRow();
                    rd["RN"] = 2;
                    rd["PERCENT_HEIGHT"] = 100;
                    rd["szDATE_FORMAT"] = "dd";
                    rd["nBarType"] = 1;
                    rd["nTextType1"] = Convert.DBNull;
                    tblEmptyOBLY.Rows.Add(rd);
                    break;
            }
        }

        /// <summary>
        /// Adds one root row to the tree table and one to the node table without clearing either,
        /// so it relies on the earlier DataSet Clear to leave each with exactly one row.
        /// </summary>
        private static void _FillWithMinimum_TREEX_NODEX(
            DataTable tblEmptyTREE,
            DataTable tblEmptyNODE,
            TREEID eTreeID)
        {
            DataRow rd;
            int iTreeID = (int)eTreeID;

            switch (eTreeID)
            {
                case TREEID.ID_MS:
                    rd = tblEmptyTREE.NewRow();
                    // The MS tree uses a fixed ID instead of its numeric enum value.
                    rd["S_STORED_NODEID"] = new UPString("NODEID_MS0001");
                    tblEmptyTREE.Rows.Add(rd);
                    rd = tblEmptyNODE.NewRow();
                    rd["S_STORED_NODEID"] = new UPString("NODEID_MS0001");
                    tblEmptyNODE.Rows.Add(rd);
                    break;

                default:
                    rd = tblEmptyTREE.NewRow();
                    // Built from the enum's integer value, so a tree whose numeric ID is 2 gets
                    // "NODEID_20001".
                    rd["S_STORED_NODEID"]
                        = new UPString("NODEID_" + iTreeID.ToString() + "0001");
                    tblEmptyTREE.Rows.Add(rd);
                    rd = tblEmptyNODE.NewRow();
                    rd["S_STORED_NODEID"]
                        = new UPString("NODEID_" + iTreeID.ToString() + "0001");
                    // The status is set only on the node row of non-MS trees.
                    rd["S_STATUS"] = 0x11u;
                    tblEmptyNODE.Rows.Add(rd);
                    break;
            }
        }
        #endregion

    }
}
