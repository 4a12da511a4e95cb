/*
 * Models a resource bar owned by one activity bar, holding row fields and at most one tree node,
 * for the RESOURCE tree only. The constructor stores the owner and resets fields through
 * SetDefaultValues. ConvertTo writes the fields plus the owner's stored ID to a DataRow.
 * ConvertFrom reads the fields back and registers the bar in the resource map, rejecting empty IDs
 * and IDs already present in either map.
 */
using System.Windows.Forms;
using System.Collections.Generic;
using System.Data;
using Kouteizu.DataType;

namespace Kouteizu.Network {
	public class ResourceBar : AbstractBar {
		/// <summary>
		/// ConvertTo dereferences this owner, so writing a row with a null owner throws a
		/// NullReferenceException.
		/// </summary>
		private ActivityBar m_refActivity;
		private TreeNode m_TreeNode; // TREEID.RESOURCE
		//--------------------------------
		public UPString S_RES_CODE;
		public uint S_STATUS;
		public int S_PROTYPE;
		public double S_QTY;
		public KZInt32 S_LEADR;
		public KZInt32 S_DUR;
		public KZInt32 S_EXTR;
		public int S_BORDER_ES;
		public int S_BORDER_EF;
		public KZDouble S_RESULT;
		public string S_PRIVATE;
		public uint READONLY_FIELDS;

		public ResourceBar(ActivityBar refActivityBar) {
			m_refActivity = refActivityBar;
			m_TreeNode = null;
			// Sets the row fields to zeros, null or fresh wrapper objects; S_STORED_OBJID is not
			// touched and stays null until ConvertFrom or a caller sets it.
			SetDefaultValues();
		}

		public override bool IsActivityBar() {
			return false;
		}

		public override ActivityBar GetActivityBar() {
			return m_refActivity;
		}

//
// TREE FUNCTION
//
		public override bool CanAttachToTreeNode(TREEID eTreeID) {
			if (eTreeID == TREEID.RESOURCE) {
				return true;
			}

			return false;
		}

		public override TreeNode GetTreeNode(TREEID eTreeID) {
			if (eTreeID == TREEID.RESOURCE) {
				return m_TreeNode;
			}

			return null;
		}

		public override void SetTreeNode(TREEID eTreeID, TreeNode node) {
			if (eTreeID == TREEID.RESOURCE) {
				m_TreeNode = node; return;
			}

			// GetTreeNode returns null for other trees, but setting a node for any tree other than
			// RESOURCE throws.
			throw new KZDataTypeException("SetTreeNode Failed. The resource bar cannot attach to the tree.");
		}


		public override void SetDefaultValues() {
			S_RES_CODE = new UPString();
			S_STATUS = 0;
			S_PROTYPE = 0;
			S_QTY = 0;
			S_LEADR = new KZInt32();
			S_DUR = new KZInt32();
			S_EXTR = new KZInt32();
			S_BORDER_ES = 0;
			S_BORDER_EF = 0;
			S_RESULT = new KZDouble();
			S_PRIVATE = null;
			READONLY_FIELDS = 0;
		}

//
// DataSet TABLE
//
		public override void ConvertTo(DataRow row) {
			KZConvert.ToDB(row, "S_STORED_OBJID", S_STORED_OBJID);
			// ConvertFrom does not read this column, so the link back to the owner comes only from
			// the constructor argument.
			KZConvert.ToDB(row, "S_STORED_OBJID_A", m_refActivity.S_STORED_OBJID);
			KZConvert.ToDB(row, "S_RES_CODE", S_RES_CODE);
			KZConvert.ToDB(row, "S_STATUS", S_STATUS);
			KZConvert.ToDB(row, "S_PROTYPE", S_PROTYPE);
			KZConvert.ToDB(row, "S_QTY", S_QTY);
			KZConvert.ToDB(row, "S_LEADR", S_LEADR);
			KZConvert.ToDB(row, "S_DUR", S_DUR);
			KZConvert.ToDB(row, "S_EXTR", S_EXTR);
			KZConvert.ToDB(row, "S_BORDER_ES", S_BORDER_ES);
			KZConvert.ToDB(row, "S_BORDER_EF", S_BORDER_EF);
			KZConvert.ToDB(row, "S_RESULT", S_RESULT);
			KZConvert.ToDB(row, "S_PRIVATE", S_PRIVATE);
			KZConvert.ToDB(row, "READONLY_FIELDS", READONLY_FIELDS);
		}

		public override bool ConvertFrom(DataRow row,
										 Dictionary<UPString, ActivityBar> mapOBJIDToActivityBar,
										 Dictionary<UPString, ResourceBar> mapOBJIDToResourceBar) {
			KZConvert.To(out S_STORED_OBJID, row["S_STORED_OBJID"]);
			KZConvert.To(out S_RES_CODE, row["S_RES_CODE"]);
			KZConvert.To(out S_STATUS, row["S_STATUS"]);
			KZConvert.To(out S_PROTYPE, row["S_PROTYPE"]);
			KZConvert.To(out S_QTY, row["S_QTY"]);
			KZConvert.To(out S_LEADR, row["S_LEADR"]);
			KZConvert.To(out S_DUR, row["S_DUR"]);
			KZConvert.To(out S_EXTR, row["S_EXTR"]);
			KZConvert.To(out S_BORDER_ES, row["S_BORDER_ES"]);
			KZConvert.To(out S_BORDER_EF, row["S_BORDER_EF"]);
			KZConvert.To(out S_RESULT, row["S_RESULT"]);
			KZConvert.To(out S_PRIVATE, row["S_PRIVATE"]);
			KZConvert.To(out READONLY_FIELDS, row["READONLY_FIELDS"]);
			// Every column is read before this check, so a rejected row still overwrites this
			// bar's fields.
			if (S_STORED_OBJID == null || S_STORED_OBJID.Length == 0) {
				return false;
			}

			// An ID already used by an activity bar is also rejected, so the two maps share one ID
			// space.
			if (mapOBJIDToActivityBar.ContainsKey(S_STORED_OBJID)) {
				return false;
			}

			if (mapOBJIDToResourceBar.ContainsKey(S_STORED_OBJID)) {
				return false;
			}

			// The bar is added only after all checks pass, so a false return leaves both maps
			// unchanged.
			mapOBJIDToResourceBar.Add(S_STORED_OBJID, this);

			return true;
		}

	};

}
