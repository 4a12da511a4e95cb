/*
 * Constraint links a preceding and a subsequent ActivityBar and, while attached, is listed in both
 * bars' Constraints collections. Attach, Detach, HalfDetach and Reattach keep that two-way
 * registration in step with the two private references. ConvertTo writes the data fields and both
 * bars' stored object ids to a DataRow. ConvertFrom reads them back and resolves the ids through a
 * map of already-loaded bars. NewCopyExceptReferenceToActivityBars clones only the data fields, so
 * the copy starts unattached.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Kouteizu.DataType;

namespace Kouteizu.Network
{
    public class Constraint : AbstractARC
    {
	    /// <summary>
	    /// Both references are null until Attach or a successful ConvertFrom, and Detach sets them
	    /// back to null.
	    /// </summary>
	    private ActivityBar m_Precedence;
	    private ActivityBar m_Subsequent;

public	    UInt32 S_STATUS;
public	    Int32 S_TYPEC;
public	    Int32 S_LEADC;
public	    Int32 S_WPNC;
public	    Int32 S_DUC;
/// <summary>
/// Each of these three arrays has eight slots: index 0 maps to the column suffix _R, indexes 1 to 6
/// map to _1 to _6, and index 7 maps to _MS.
/// </summary>
public	    Int32[] S_OFFSET_CX;
public	    Int32[] S_OFFSET_CY;
public	    Int32[] S_HFIRST;

/// <summary>
/// Three notes, stored in columns S_NOTE1 to S_NOTE3.
/// </summary>
public	    String[] S_NOTE;
public	    String S_PRIVATE;
public        UInt32 READONLY_FIELDS;

	    public Constraint()
	    {
		    // The arrays must exist before ConvertFrom or the copy method write into them by
		    // index, so they are allocated here through SetDefaultValues.
		    SetDefaultValues();
	    }
	    /// <summary>
	    /// Detaching first removes this constraint from any former bars' collections; without it,
	    /// re-pointing to new bars would leave it listed in the old ones. Neither argument may be
	    /// null, because both are dereferenced after the fields are set.
	    /// </summary>
	    public void Attach(ActivityBar p, ActivityBar s)
	    {
		    Detach();
		    m_Precedence = p;
		    m_Subsequent = s;
		    p.Constraints.Add(this);
		    s.Constraints.Add(this);
	    }
	    /// <summary>
	    /// Each side is cleared only if it is set, so calling this on a new or already detached
	    /// constraint changes nothing.
	    /// </summary>
	    public void Detach()
	    {
		    if (m_Precedence != null)
		    {
			    m_Precedence.Constraints.Remove(this);
			    m_Precedence = null;
		    }
		    if (m_Subsequent != null)
		    {
			    m_Subsequent.Constraints.Remove(this);
			    m_Subsequent = null;
		    }
	    }
	    /// <summary>
	    /// Removes this constraint from both bars' collections but keeps the references, so
	    /// Reattach can add it back to the same bars. Both references must be non-null. Reattach
	    /// adds without checking, so it should follow a HalfDetach.
	    /// </summary>
	    public void HalfDetach()
	    {
		    m_Precedence.Constraints.Remove(this);
		    m_Subsequent.Constraints.Remove(this);
	    }
	    public void Reattach()
	    {
		    m_Precedence.Constraints.Add(this);
		    m_Subsequent.Constraints.Add(this);
	    }
	    public ActivityBar Precedence
	    { 
		    get { return m_Precedence; }
	    }
	    public ActivityBar Subsequent
	    {
		    get { return m_Subsequent; }
	    }
	    /// <summary>
	    /// Fresh arrays are allocated, so earlier slot values are dropped. The bar references are
	    /// not touched.
	    /// </summary>
	    public override void SetDefaultValues()
	    {
            S_STATUS = 0;
            S_TYPEC = 0;
            S_LEADC = 0;
            S_WPNC = 0;
            S_DUC = 0;
            S_OFFSET_CX = new Int32[8];
            S_OFFSET_CY = new Int32[8];
            S_HFIRST = new Int32[8];
            S_NOTE = new String[3];
            S_PRIVATE = null;
            READONLY_FIELDS = 0;
	    }

	    /// <summary>
	    /// Both bars must be set, since their S_STORED_OBJID values are written as the link keys.
	    /// </summary>
	    public override void ConvertTo(DataRow row)
	    {
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_PID_STORED_OBJID", m_Precedence.S_STORED_OBJID);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_SID_STORED_OBJID", m_Subsequent.S_STORED_OBJID);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_STATUS", S_STATUS);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_TYPEC", S_TYPEC);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_LEADC", S_LEADC);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_WPNC", S_WPNC);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_DUC", S_DUC);
		    // Slot 0 is written under the _R suffix.
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CX_R", S_OFFSET_CX[0]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CY_R", S_OFFSET_CY[0]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_HFIRST_R", S_HFIRST[0]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CX_1", S_OFFSET_CX[1]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CY_1", S_OFFSET_CY[1]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_HFIRST_1", S_HFIRST[1]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CX_2", S_OFFSET_CX[2]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CY_2", S_OFFSET_CY[2]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_HFIRST_2", S_HFIRST[2]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CX_3", S_OFFSET_CX[3]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CY_3", S_OFFSET_CY[3]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_HFIRST_3", S_HFIRST[3]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CX_4", S_OFFSET_CX[4]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CY_4", S_OFFSET_CY[4]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_HFIRST_4", S_HFIRST[4]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CX_5", S_OFFSET_CX[5]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CY_5", S_OFFSET_CY[5]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_HFIRST_5", S_HFIRST[5]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CX_6", S_OFFSET_CX[6]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CY_6", S_OFFSET_CY[6]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_HFIRST_6", S_HFIRST[6]);
		    // Slot 7 is written under the _MS suffix.
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CX_MS", S_OFFSET_CX[7]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_OFFSET_CY_MS", S_OFFSET_CY[7]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_HFIRST_MS", S_HFIRST[7]);
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_NOTE1", (String)(S_NOTE[0]));
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_NOTE2", (String)(S_NOTE[1]));
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_NOTE3", (String)(S_NOTE[2]));
		    Kouteizu.DataType.KZConvert.ToDB(row, "S_PRIVATE", (String)S_PRIVATE);
		    Kouteizu.DataType.KZConvert.ToDB(row, "READONLY_FIELDS", READONLY_FIELDS);
	    }
	    
        /// <summary>
        /// Detaches first, then returns false if either id is empty or is not found in the
        /// activity-bar map. A failure in the first pass leaves the data fields unchanged. A
        /// failure in the third pass leaves them overwritten from the row but with both bars null.
        /// For example, with ids "A" and "B" and a map holding only "A", every field is read and
        /// then the method returns false.
        /// </summary>
        public override bool ConvertFrom(DataRow row,
            System.Collections.Generic.Dictionary<UPString, ActivityBar> mapOBJIDToActivityBar, System.Collections.Generic.Dictionary<UPString, ResourceBar> mapOBJIDToResourceBar)
	    {
		    Detach();

		    // Pass 1: read the key items.
		    UPString ID_PRECEDENCEC = null;
		    UPString ID_SUBSEQUENT = null;
		    Kouteizu.DataType.KZConvert.To(out ID_PRECEDENCEC, row["S_PID_STORED_OBJID"]);
		    Kouteizu.DataType.KZConvert.To(out ID_SUBSEQUENT, row["S_SID_STORED_OBJID"]);
		    if (ID_PRECEDENCEC == null || ID_PRECEDENCEC.Length == 0) { return false; }
		    if (ID_SUBSEQUENT == null || ID_SUBSEQUENT.Length == 0) { return false; }

		    // Pass 2: read the other items.
		    Kouteizu.DataType.KZConvert.To(out S_STATUS, row["S_STATUS"]);
		    Kouteizu.DataType.KZConvert.To(out S_TYPEC, row["S_TYPEC"]);
		    Kouteizu.DataType.KZConvert.To(out S_LEADC, row["S_LEADC"]);
		    Kouteizu.DataType.KZConvert.To(out S_WPNC, row["S_WPNC"]);
		    Kouteizu.DataType.KZConvert.To(out S_DUC, row["S_DUC"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CX[0], row["S_OFFSET_CX_R"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CY[0], row["S_OFFSET_CY_R"]);
		    Kouteizu.DataType.KZConvert.To(out S_HFIRST[0], row["S_HFIRST_R"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CX[1], row["S_OFFSET_CX_1"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CY[1], row["S_OFFSET_CY_1"]);
		    Kouteizu.DataType.KZConvert.To(out S_HFIRST[1], row["S_HFIRST_1"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CX[2], row["S_OFFSET_CX_2"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CY[2], row["S_OFFSET_CY_2"]);
		    Kouteizu.DataType.KZConvert.To(out S_HFIRST[2], row["S_HFIRST_2"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CX[3], row["S_OFFSET_CX_3"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CY[3], row["S_OFFSET_CY_3"]);
		    Kouteizu.DataType.KZConvert.To(out S_HFIRST[3], row["S_HFIRST_3"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CX[4], row["S_OFFSET_CX_4"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CY[4], row["S_OFFSET_CY_4"]);
		    Kouteizu.DataType.KZConvert.To(out S_HFIRST[4], row["S_HFIRST_4"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CX[5], row["S_OFFSET_CX_5"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CY[5], row["S_OFFSET_CY_5"]);
		    Kouteizu.DataType.KZConvert.To(out S_HFIRST[5], row["S_HFIRST_5"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CX[6], row["S_OFFSET_CX_6"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CY[6], row["S_OFFSET_CY_6"]);
		    Kouteizu.DataType.KZConvert.To(out S_HFIRST[6], row["S_HFIRST_6"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CX[7], row["S_OFFSET_CX_MS"]);
		    Kouteizu.DataType.KZConvert.To(out S_OFFSET_CY[7], row["S_OFFSET_CY_MS"]);
		    Kouteizu.DataType.KZConvert.To(out S_HFIRST[7], row["S_HFIRST_MS"]);
		    Kouteizu.DataType.KZConvert.To(out S_NOTE[0], row["S_NOTE1"]);
		    Kouteizu.DataType.KZConvert.To(out S_NOTE[1], row["S_NOTE2"]);
		    Kouteizu.DataType.KZConvert.To(out S_NOTE[2], row["S_NOTE3"]);
		    Kouteizu.DataType.KZConvert.To(out S_PRIVATE, row["S_PRIVATE"]);
		    Kouteizu.DataType.KZConvert.To(out READONLY_FIELDS, row["READONLY_FIELDS"]);

		    // Pass 3: connect links.
		    if (ID_PRECEDENCEC == null || ID_PRECEDENCEC.Length == 0) { return false; }
		    if (ID_SUBSEQUENT == null || ID_SUBSEQUENT.Length == 0) { return false; }
		    // The bars must already be loaded into the map, so activity bars have to be converted
		    // before constraints. Both lookups are checked before either reference is assigned, so
		    // a miss leaves no half link.
		    if (!(mapOBJIDToActivityBar.ContainsKey(ID_PRECEDENCEC))) { return false; }
		    if (!(mapOBJIDToActivityBar.ContainsKey(ID_SUBSEQUENT))) { return false; }
		    m_Precedence = mapOBJIDToActivityBar[ID_PRECEDENCEC];
		    m_Subsequent = mapOBJIDToActivityBar[ID_SUBSEQUENT];
		    m_Precedence.Constraints.Add(this);
		    m_Subsequent.Constraints.Add(this);

		    return true;
	    }
	    
        /// <summary>
        /// The new instance gets its own arrays from the constructor, so element copies do not
        /// share arrays with the source. Its bar references stay null, so it must be attached
        /// before ConvertTo.
        /// </summary>
        public static Constraint NewCopyExceptReferenceToActivityBars(Constraint cSrc)
	    {
		    Constraint cDest = new Constraint();
		    cDest.S_STATUS = cSrc.S_STATUS;
		    cDest.S_TYPEC = cSrc.S_TYPEC;
		    cDest.S_LEADC = cSrc.S_LEADC;
		    cDest.S_WPNC = cSrc.S_WPNC;
		    cDest.S_DUC = cSrc.S_DUC;
		    // Bounds 0 to 7 cover all eight slots.
		    for (Int32 i=0; i<=7; i++)
		    {
			    cDest.S_OFFSET_CX[i] = cSrc.S_OFFSET_CX[i];
			    cDest.S_OFFSET_CY[i] = cSrc.S_OFFSET_CY[i];
			    cDest.S_HFIRST[i] = cSrc.S_HFIRST[i];
		    }
		    // Copies all three note entries.
		    for (Int32 i=0; i<3; i++)
		    {
			    cDest.S_NOTE[i] = cSrc.S_NOTE[i];
		    }
		    cDest.S_PRIVATE = cSrc.S_PRIVATE;
		    cDest.READONLY_FIELDS = cSrc.READONLY_FIELDS;

		    return cDest;
	    }
    }
}
