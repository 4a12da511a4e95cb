/*
 * Defines a fixed schema for each of a set of named tables. Every class derives from DefTable and
 * overrides GetDEFTABLE to return one DEFTABLE, built from a table name and an ordered array of
 * DEFCOLUMN entries. Each entry gives a CLR type, a column name and a third argument that is null
 * for most columns. The DEFTABLE sits in a static readonly field, so it is built once when its
 * class is initialized and is shared by every instance and every call. Several column names recur
 * across tables with the same type, such as S_STORED_OBJID, S_STATUS and S_CODE.
 */
using System;
using Kouteizu.DataType;

namespace Kouteizu.KZDataSet{

/// <summary>
/// Its WNUM column has the same name and int type as the WNUM column of A_WPN, and WNUM is the only
/// column the two definitions share.
/// </summary>
internal class DefA_WPNDEF : DefTable{
	/// <summary>
	/// Built by this class's static initializer when the class is first used. Because the field is
	/// readonly, it is never reassigned afterwards.
	/// </summary>
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_WPNDEF", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(int), "WNUM", null),
		new DEFCOLUMN(typeof(string), "WDES", null)});

	/// <summary>
	/// Returns the shared static definition rather than building a new one, so every caller sees
	/// the same DEFTABLE. It cannot be null once type initialization has succeeded.
	/// </summary>
	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// A_WPN keeps dates and times in separate columns: dateFrom and dateUntil are DateTime, while
/// timeFrom and timeUntil are strings. szDayOfWeek and szType are plain strings as well, and this
/// definition does no parsing or checking of that text itself.
/// </summary>
internal class DefA_WPN : DefTable{
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_WPN", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(int), "WNUM", null),
		new DEFCOLUMN(typeof(DateTime), "dateFrom", null),
		new DEFCOLUMN(typeof(DateTime), "dateUntil", null),
		new DEFCOLUMN(typeof(string), "timeFrom", null),
		new DEFCOLUMN(typeof(string), "timeUntil", null),
		new DEFCOLUMN(typeof(string), "szDayOfWeek", null),
		new DEFCOLUMN(typeof(string), "szType", null)});

	/// <summary>
	/// Like every GetDEFTABLE override here, it returns the single static instance, so editing the
	/// column array changes what all callers receive.
	/// </summary>
	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// A_RDEF mixes key, cost and text columns. CODE uses UPString rather than string, UNIT_COST and
/// CAPACITYPerUNIT are doubles, and WPNR is an int. READONLY_FIELDS is a 32-bit uint here, unlike
/// the 64-bit ulong column of the same name in A_A.
/// </summary>
internal class DefA_RDEF : DefTable{
	/// <summary>
	/// Only the type and name vary in this array; every column passes null as its third DEFCOLUMN
	/// argument.
	/// </summary>
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_RDEF", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(UPString), "CODE", null),
		new DEFCOLUMN(typeof(string), "DES", null),
		new DEFCOLUMN(typeof(int), "AGG_FORCE", null),
		new DEFCOLUMN(typeof(int), "WPNR", null),
		new DEFCOLUMN(typeof(double), "UNIT_COST", null),
		new DEFCOLUMN(typeof(double), "CAPACITYPerUNIT", null),
		new DEFCOLUMN(typeof(string), "NOTE1", null),
		new DEFCOLUMN(typeof(string), "NOTE2", null),
		new DEFCOLUMN(typeof(string), "NOTE3", null),
		new DEFCOLUMN(typeof(string), "NOTE4", null),
		new DEFCOLUMN(typeof(string), "PRIVATE", null),
		new DEFCOLUMN(typeof(uint), "READONLY_FIELDS", null)});

	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// A_A is the widest definition, made of groups that repeat by suffix: three S_ES/S_EF DateTime
/// pairs, three sets of six SYM/COL ints, twenty S_NOTE strings and five
/// S_URL_DISPLAY_NAME/S_URL_URL string pairs. Its READONLY_FIELDS is a ulong, whereas every other
/// READONLY_FIELDS column defined here is a uint. Code that reads or writes this table's column
/// must therefore use the 64-bit type.
/// </summary>
internal class DefA_A : DefTable{
	/// <summary>
	/// S_HOMETREEID passes -1 as its third argument. The suffix-1 and suffix-2 SYM/COL sets both
	/// pass 1, 0, 21, 0, 1, 0 across their L, C and R pairs, while the suffix-3 set passes null
	/// throughout, as do all remaining columns.
	/// </summary>
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_A", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(UPString), "S_STORED_OBJID", null),
		new DEFCOLUMN(typeof(uint), "S_STATUS", null),
		new DEFCOLUMN(typeof(int), "S_HOMETREEID", -1),
		new DEFCOLUMN(typeof(UPString), "S_CODE", null),
		new DEFCOLUMN(typeof(string), "S_DES", null),
		new DEFCOLUMN(typeof(DateTime), "S_ES1", null),
		new DEFCOLUMN(typeof(DateTime), "S_EF1", null),
		new DEFCOLUMN(typeof(DateTime), "S_ES2", null),
		new DEFCOLUMN(typeof(DateTime), "S_EF2", null),
		new DEFCOLUMN(typeof(DateTime), "S_ES3", null),
		new DEFCOLUMN(typeof(DateTime), "S_EF3", null),
		new DEFCOLUMN(typeof(int), "S_LSYM1", 1),
		new DEFCOLUMN(typeof(int), "S_LCOL1", 0),
		new DEFCOLUMN(typeof(int), "S_CSYM1", 21),
		new DEFCOLUMN(typeof(int), "S_CCOL1", 0),
		new DEFCOLUMN(typeof(int), "S_RSYM1", 1),
		new DEFCOLUMN(typeof(int), "S_RCOL1", 0),
		new DEFCOLUMN(typeof(int), "S_LSYM2", 1),
		new DEFCOLUMN(typeof(int), "S_LCOL2", 0),
		new DEFCOLUMN(typeof(int), "S_CSYM2", 21),
		new DEFCOLUMN(typeof(int), "S_CCOL2", 0),
		new DEFCOLUMN(typeof(int), "S_RSYM2", 1),
		new DEFCOLUMN(typeof(int), "S_RCOL2", 0),
		new DEFCOLUMN(typeof(int), "S_LSYM3", null),
		new DEFCOLUMN(typeof(int), "S_LCOL3", null),
		new DEFCOLUMN(typeof(int), "S_CSYM3", null),
		new DEFCOLUMN(typeof(int), "S_CCOL3", null),
		new DEFCOLUMN(typeof(int), "S_RSYM3", null),
		new DEFCOLUMN(typeof(int), "S_RCOL3", null),
		new DEFCOLUMN(typeof(int), "S_SETUP_E", null),
		new DEFCOLUMN(typeof(int), "S_SETUP_I", null),
		new DEFCOLUMN(typeof(int), "S_SETUP_A", null),
		new DEFCOLUMN(typeof(int), "S_DU", null),
		new DEFCOLUMN(typeof(int), "S_TIDY_A", null),
		new DEFCOLUMN(typeof(int), "S_TIDY_I", null),
		new DEFCOLUMN(typeof(int), "S_TIDY_E", null),
		new DEFCOLUMN(typeof(int), "S_WPN", null),
		new DEFCOLUMN(typeof(int), "S_RDU", null),
		new DEFCOLUMN(typeof(int), "S_CDU", null),
		new DEFCOLUMN(typeof(int), "S_PC", null),
		new DEFCOLUMN(typeof(double), "S_CQTY", null),
		new DEFCOLUMN(typeof(double), "S_QTY", null),
		new DEFCOLUMN(typeof(double), "S_CAPACITYPerUNIT", null),
		new DEFCOLUMN(typeof(int), "S_NO_ANALYSE", null),
		new DEFCOLUMN(typeof(int), "S_LATEST", null),
		new DEFCOLUMN(typeof(int), "S_TFLOAT", null),
		new DEFCOLUMN(typeof(string), "S_NOTE1", null),
		new DEFCOLUMN(typeof(string), "S_NOTE2", null),
		new DEFCOLUMN(typeof(string), "S_NOTE3", null),
		new DEFCOLUMN(typeof(string), "S_NOTE4", null),
		new DEFCOLUMN(typeof(string), "S_NOTE5", null),
		new DEFCOLUMN(typeof(string), "S_NOTE6", null),
		new DEFCOLUMN(typeof(string), "S_NOTE7", null),
		new DEFCOLUMN(typeof(string), "S_NOTE8", null),
		new DEFCOLUMN(typeof(string), "S_NOTE9", null),
		new DEFCOLUMN(typeof(string), "S_NOTE10", null),
		new DEFCOLUMN(typeof(string), "S_NOTE11", null),
		new DEFCOLUMN(typeof(string), "S_NOTE12", null),
		new DEFCOLUMN(typeof(string), "S_NOTE13", null),
		new DEFCOLUMN(typeof(string), "S_NOTE14", null),
		new DEFCOLUMN(typeof(string), "S_NOTE15", null),
		new DEFCOLUMN(typeof(string), "S_NOTE16", null),
		new DEFCOLUMN(typeof(string), "S_NOTE17", null),
		new DEFCOLUMN(typeof(string), "S_NOTE18", null),
		new DEFCOLUMN(typeof(string), "S_NOTE19", null),
		new DEFCOLUMN(typeof(string), "S_NOTE20", null),
		new DEFCOLUMN(typeof(string), "S_PRIVATE", null),
		new DEFCOLUMN(typeof(ulong), "READONLY_FIELDS", null),
		new DEFCOLUMN(typeof(string), "S_PRIVATE2", null),
		new DEFCOLUMN(typeof(string), "S_URL_DISPLAY_NAME1", null),
		new DEFCOLUMN(typeof(string), "S_URL_URL1", null),
		new DEFCOLUMN(typeof(string), "S_URL_DISPLAY_NAME2", null),
		new DEFCOLUMN(typeof(string), "S_URL_URL2", null),
		new DEFCOLUMN(typeof(string), "S_URL_DISPLAY_NAME3", null),
		new DEFCOLUMN(typeof(string), "S_URL_URL3", null),
		new DEFCOLUMN(typeof(string), "S_URL_DISPLAY_NAME4", null),
		new DEFCOLUMN(typeof(string), "S_URL_URL4", null),
		new DEFCOLUMN(typeof(string), "S_URL_DISPLAY_NAME5", null),
		new DEFCOLUMN(typeof(string), "S_URL_URL5", null),
		new DEFCOLUMN(typeof(int), "S_TEXT_ALIGN", null)});

	/// <summary>
	/// Returns the one shared A_A definition; any caller that changes its contents affects all
	/// later callers.
	/// </summary>
	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// A_R carries three UPString identifier columns: S_STORED_OBJID, S_STORED_OBJID_A and S_RES_CODE.
/// S_STORED_OBJID has the same name and type in A_A and A_T. S_QTY and S_RESULT are doubles, while
/// the lead, duration, extra and border columns are ints.
/// </summary>
internal class DefA_R : DefTable{
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_R", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(UPString), "S_STORED_OBJID", null),
		new DEFCOLUMN(typeof(UPString), "S_STORED_OBJID_A", null),
		new DEFCOLUMN(typeof(UPString), "S_RES_CODE", null),
		new DEFCOLUMN(typeof(uint), "S_STATUS", null),
		new DEFCOLUMN(typeof(int), "S_PROTYPE", null),
		new DEFCOLUMN(typeof(double), "S_QTY", null),
		new DEFCOLUMN(typeof(int), "S_LEADR", null),
		new DEFCOLUMN(typeof(int), "S_DUR", null),
		new DEFCOLUMN(typeof(int), "S_EXTR", null),
		new DEFCOLUMN(typeof(int), "S_BORDER_ES", null),
		new DEFCOLUMN(typeof(int), "S_BORDER_EF", null),
		new DEFCOLUMN(typeof(double), "S_RESULT", null),
		new DEFCOLUMN(typeof(string), "S_PRIVATE", null),
		new DEFCOLUMN(typeof(uint), "READONLY_FIELDS", null)});

	/// <summary>
	/// Returns the shared A_R definition built once at type initialization.
	/// </summary>
	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// A_C has two UPString id columns, S_PID_STORED_OBJID and S_SID_STORED_OBJID, followed by a uint
/// status and four int columns. After those come eight groups of three ints (S_OFFSET_CX,
/// S_OFFSET_CY, S_HFIRST) with suffixes R, 1 to 6 and MS, in that order.
/// </summary>
internal class DefA_C : DefTable{
	/// <summary>
	/// Every column passes null as its third argument, including all twenty-four offset and HFIRST
	/// columns.
	/// </summary>
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_C", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(UPString), "S_PID_STORED_OBJID", null),
		new DEFCOLUMN(typeof(UPString), "S_SID_STORED_OBJID", null),
		new DEFCOLUMN(typeof(uint), "S_STATUS", null),
		new DEFCOLUMN(typeof(int), "S_TYPEC", null),
		new DEFCOLUMN(typeof(int), "S_LEADC", null),
		new DEFCOLUMN(typeof(int), "S_WPNC", null),
		new DEFCOLUMN(typeof(int), "S_DUC", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CX_R", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CY_R", null),
		new DEFCOLUMN(typeof(int), "S_HFIRST_R", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CX_1", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CY_1", null),
		new DEFCOLUMN(typeof(int), "S_HFIRST_1", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CX_2", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CY_2", null),
		new DEFCOLUMN(typeof(int), "S_HFIRST_2", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CX_3", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CY_3", null),
		new DEFCOLUMN(typeof(int), "S_HFIRST_3", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CX_4", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CY_4", null),
		new DEFCOLUMN(typeof(int), "S_HFIRST_4", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CX_5", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CY_5", null),
		new DEFCOLUMN(typeof(int), "S_HFIRST_5", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CX_6", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CY_6", null),
		new DEFCOLUMN(typeof(int), "S_HFIRST_6", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CX_MS", null),
		new DEFCOLUMN(typeof(int), "S_OFFSET_CY_MS", null),
		new DEFCOLUMN(typeof(int), "S_HFIRST_MS", null),
		new DEFCOLUMN(typeof(string), "S_NOTE1", null),
		new DEFCOLUMN(typeof(string), "S_NOTE2", null),
		new DEFCOLUMN(typeof(string), "S_NOTE3", null),
		new DEFCOLUMN(typeof(string), "S_PRIVATE", null),
		new DEFCOLUMN(typeof(uint), "READONLY_FIELDS", null)});

	/// <summary>
	/// Returns the shared A_C definition; its column order is the array order above.
	/// </summary>
	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// A_T holds six DateTime columns after its UPString S_STORED_OBJID, then S_FSD and S_FFD as uint
/// and S_FST and S_FFT as strings.
/// </summary>
internal class DefA_T : DefTable{
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_T", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(UPString), "S_STORED_OBJID", null),
		new DEFCOLUMN(typeof(DateTime), "S_CSD", null),
		new DEFCOLUMN(typeof(DateTime), "S_CFD", null),
		new DEFCOLUMN(typeof(DateTime), "S_TSE", null),
		new DEFCOLUMN(typeof(DateTime), "S_TCE", null),
		new DEFCOLUMN(typeof(DateTime), "S_TSL", null),
		new DEFCOLUMN(typeof(DateTime), "S_TCL", null),
		new DEFCOLUMN(typeof(uint), "S_FSD", null),
		new DEFCOLUMN(typeof(uint), "S_FFD", null),
		new DEFCOLUMN(typeof(string), "S_FST", null),
		new DEFCOLUMN(typeof(string), "S_FFT", null)});

	/// <summary>
	/// Returns the shared A_T definition built once by the static initializer.
	/// </summary>
	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// A_AV's S_CODE has the same name and UPString type as S_CODE in A_A and A_NODER. Its other three
/// columns are two DateTime values and a double quantity.
/// </summary>
internal class DefA_AV : DefTable{
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_AV", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(UPString), "S_CODE", null),
		new DEFCOLUMN(typeof(DateTime), "S_DFRA", null),
		new DEFCOLUMN(typeof(DateTime), "S_DTOA", null),
		new DEFCOLUMN(typeof(double), "S_QTYA", null)});

	/// <summary>
	/// Returns the shared A_AV definition.
	/// </summary>
	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// A_TRDEF pairs a UPString S_TREEID with a string description. Its DEFAULT_READONLY_FIELDS_NODE is
/// a uint, the same width as READONLY_FIELDS in A_NODER.
/// </summary>
internal class DefA_TRDEF : DefTable{
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_TRDEF", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(UPString), "S_TREEID", null),
		new DEFCOLUMN(typeof(string), "S_DES", null),
		new DEFCOLUMN(typeof(uint), "DEFAULT_READONLY_FIELDS_NODE", null)});

	/// <summary>
	/// Returns the shared A_TRDEF definition.
	/// </summary>
	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// A_TREER is the first of eight definitions (A_TREER, A_TREEMS and A_TREE1 to A_TREE6) whose
/// column arrays are identical and differ only in table name. A change to one of these column lists
/// has to be repeated in the other seven to keep them alike. S_PARENT_STORED_NODEID and
/// S_STORED_NODEID are UPString, the same type as S_STORED_NODEID in A_NODER.
/// </summary>
internal class DefA_TREER : DefTable{
	/// <summary>
	/// RN comes first as an int, and the two expand columns are ints. All five columns pass null as
	/// their third argument.
	/// </summary>
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_TREER", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(int), "RN", null),
		new DEFCOLUMN(typeof(UPString), "S_PARENT_STORED_NODEID", null),
		new DEFCOLUMN(typeof(UPString), "S_STORED_NODEID", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_NORM", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_TREE", null)});

	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// Same five columns as A_TREER, under the table name A_TREEMS.
/// </summary>
internal class DefA_TREEMS : DefTable{
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_TREEMS", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(int), "RN", null),
		new DEFCOLUMN(typeof(UPString), "S_PARENT_STORED_NODEID", null),
		new DEFCOLUMN(typeof(UPString), "S_STORED_NODEID", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_NORM", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_TREE", null)});

	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// Same five columns as A_TREER, under the table name A_TREE1; the numbered variants continue
/// through A_TREE6.
/// </summary>
internal class DefA_TREE1 : DefTable{
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_TREE1", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(int), "RN", null),
		new DEFCOLUMN(typeof(UPString), "S_PARENT_STORED_NODEID", null),
		new DEFCOLUMN(typeof(UPString), "S_STORED_NODEID", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_NORM", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_TREE", null)});

	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// Same five-column layout as A_TREER, under the table name A_TREE2.
/// </summary>
internal class DefA_TREE2 : DefTable{
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_TREE2", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(int), "RN", null),
		new DEFCOLUMN(typeof(UPString), "S_PARENT_STORED_NODEID", null),
		new DEFCOLUMN(typeof(UPString), "S_STORED_NODEID", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_NORM", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_TREE", null)});

	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// Same five-column layout as A_TREER, under the table name A_TREE3.
/// </summary>
internal class DefA_TREE3 : DefTable{
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_TREE3", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(int), "RN", null),
		new DEFCOLUMN(typeof(UPString), "S_PARENT_STORED_NODEID", null),
		new DEFCOLUMN(typeof(UPString), "S_STORED_NODEID", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_NORM", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_TREE", null)});

	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// Same five-column layout as A_TREER, under the table name A_TREE4.
/// </summary>
internal class DefA_TREE4 : DefTable{
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_TREE4", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(int), "RN", null),
		new DEFCOLUMN(typeof(UPString), "S_PARENT_STORED_NODEID", null),
		new DEFCOLUMN(typeof(UPString), "S_STORED_NODEID", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_NORM", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_TREE", null)});

	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// Same five-column layout as A_TREER, under the table name A_TREE5.
/// </summary>
internal class DefA_TREE5 : DefTable{
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_TREE5", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(int), "RN", null),
		new DEFCOLUMN(typeof(UPString), "S_PARENT_STORED_NODEID", null),
		new DEFCOLUMN(typeof(UPString), "S_STORED_NODEID", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_NORM", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_TREE", null)});

	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// Same five-column layout as A_TREER, under the table name A_TREE6, the last of the eight.
/// </summary>
internal class DefA_TREE6 : DefTable{
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_TREE6", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(int), "RN", null),
		new DEFCOLUMN(typeof(UPString), "S_PARENT_STORED_NODEID", null),
		new DEFCOLUMN(typeof(UPString), "S_STORED_NODEID", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_NORM", null),
		new DEFCOLUMN(typeof(int), "S_EXPAND_TREE", null)});

	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}

/// <summary>
/// A_NODER has ten S_NOTE string columns and ten matching SHOW_NOTE int columns, plus SHOW_CODE and
/// SHOW_DES. These twelve SHOW columns are the only ones in this table with a non-null third
/// argument, and all of them pass 1. Like A_A, it has S_PRIVATE2 followed by five display-name and
/// URL string pairs.
/// </summary>
internal class DefA_NODER : DefTable{
	private static readonly DEFTABLE s_defTable = new DEFTABLE("A_NODER", new DEFCOLUMN[]{
		new DEFCOLUMN(typeof(UPString), "S_STORED_NODEID", null),
		new DEFCOLUMN(typeof(UPString), "S_CODE", null),
		new DEFCOLUMN(typeof(string), "S_DES", null),
		new DEFCOLUMN(typeof(uint), "S_STATUS", null),
		new DEFCOLUMN(typeof(string), "S_NOTE1", null),
		new DEFCOLUMN(typeof(string), "S_NOTE2", null),
		new DEFCOLUMN(typeof(string), "S_NOTE3", null),
		new DEFCOLUMN(typeof(string), "S_NOTE4", null),
		new DEFCOLUMN(typeof(string), "S_NOTE5", null),
		new DEFCOLUMN(typeof(string), "S_NOTE6", null),
		new DEFCOLUMN(typeof(string), "S_NOTE7", null),
		new DEFCOLUMN(typeof(string), "S_NOTE8", null),
		new DEFCOLUMN(typeof(string), "S_NOTE9", null),
		new DEFCOLUMN(typeof(string), "S_NOTE10", null),
		new DEFCOLUMN(typeof(string), "S_PRIVATE", null),
		new DEFCOLUMN(typeof(uint), "READONLY_FIELDS", null),
		new DEFCOLUMN(typeof(int), "S_NODE_DEPTH", null),
		new DEFCOLUMN(typeof(int), "S_DES_DIRECTION", null),
		new DEFCOLUMN(typeof(int), "SHOW_CODE", 1),
		new DEFCOLUMN(typeof(int), "SHOW_DES", 1),
		new DEFCOLUMN(typeof(int), "SHOW_NOTE1", 1),
		new DEFCOLUMN(typeof(int), "SHOW_NOTE2", 1),
		new DEFCOLUMN(typeof(int), "SHOW_NOTE3", 1),
		new DEFCOLUMN(typeof(int), "SHOW_NOTE4", 1),
		new DEFCOLUMN(typeof(int), "SHOW_NOTE5", 1),
		new DEFCOLUMN(typeof(int), "SHOW_NOTE6", 1),
		new DEFCOLUMN(typeof(int), "SHOW_NOTE7", 1),
		new DEFCOLUMN(typeof(int), "SHOW_NOTE8", 1),
		new DEFCOLUMN(typeof(int), "SHOW_NOTE9", 1),
		new DEFCOLUMN(typeof(int), "SHOW_NOTE10", 1),
		new DEFCOLUMN(typeof(string), "S_PRIVATE2", null),
		new DEFCOLUMN(typeof(string), "S_URL_DISPLAY_NAME1", null),
		new DEFCOLUMN(typeof(string), "S_URL_URL1", null),
		new DEFCOLUMN(typeof(string), "S_URL_DISPLAY_NAME2", null),
		new DEFCOLUMN(typeof(string), "S_URL_URL2", null),
		new DEFCOLUMN(typeof(string), "S_URL_DISPLAY_NAME3", null),
		new DEFCOLUMN(typeof(string), "S_URL_URL3", null),
		new DEFCOLUMN(typeof(string), "S_URL_DISPLAY_NAME4", null),
		new DEFCOLUMN(typeof(string), "S_URL_URL4", null),
		new DEFCOLUMN(typeof(string), "S_URL_DISPLAY_NAME5", null),
		new DEFCOLUMN(typeof(string), "S_URL_URL5", null)});

	/// <summary>
	/// Returns the shared A_NODER definition, built once like every other definition in this
	/// namespace.
	/// </summary>
	internal override DEFTABLE GetDEFTABLE(){
		return s_defTable;
	}
}
}
