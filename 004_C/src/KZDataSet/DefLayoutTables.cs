/*
 * Describes fifteen layout tables as fixed column schemas. Each class derives from DefTable and
 * builds one DEFTABLE, from a table name and an ordered DEFCOLUMN array, in a static readonly
 * field. Its GetDEFTABLE override returns that same object, so the schema is built once per class
 * when the type is initialized and every instance shares it. Instances hold no state of their own,
 * and every constructor is empty. Eight tables repeat one 26-column list and four repeat another
 * 28-column list; within each group only the name passed to DEFTABLE differs. The System import
 * supplies DateTime, and UPString comes from Kouteizu.DataType.
 */
using System;

using Kouteizu.DataType;

namespace Kouteizu.KZDataSet
{
	/// <summary>
	/// The widest mixed-type table in the file has 18 columns: two UPString columns (FRAMEID,
	/// TREEID), one DateTime column (PAGEFROM), then fifteen int columns.
	/// </summary>
	internal class DefA_OFRAME : DefTable
	{
		/// <summary>
		/// Returns the static schema instead of building a new one, so repeated calls on any
		/// instance give the same reference and cost only a field read.
		/// </summary>
		internal override DEFTABLE
		GetDEFTABLE()
		{
			return s_defTable;
		}

		/// <summary>
		/// Left empty because everything an instance exposes lives in the static field, which makes
		/// any two instances interchangeable.
		/// </summary>
		public DefA_OFRAME()
		{
		}
		/// <summary>
		/// Initialized once, before the class is first used. The array is handed to DEFTABLE in the
		/// order written, so inserting or removing an entry shifts the position of every later
		/// column. The seven GUI_VIEW_TTL_CX_TREEID columns run R, then 1 to 6, and sit after the
		/// two PAGEROWS columns.
		/// </summary>
		readonly static DEFTABLE s_defTable=new DEFTABLE(
			"A_OFRAME", 
			new DEFCOLUMN[]{
				new DEFCOLUMN(typeof(UPString),"FRAMEID"),
				new DEFCOLUMN(typeof(UPString),"TREEID"),
				new DEFCOLUMN(typeof(DateTime),"PAGEFROM"),
				new DEFCOLUMN(typeof(int),"GUI_VIEW_L_CX"),
				new DEFCOLUMN(typeof(int),"GUI_VIEW_MAP_CY"),
				new DEFCOLUMN(typeof(int),"GUI_VIEW_MSTONE_CY"),
				new DEFCOLUMN(typeof(int),"GUI_VIEW_NORM2_CY"),
				new DEFCOLUMN(typeof(int),"GUI_VIEW_AGG_CY"),
				new DEFCOLUMN(typeof(int),"GUI_VIEW_TTL_CX"),
				new DEFCOLUMN(typeof(int),"LEGEND_PAGEROWS"),
				new DEFCOLUMN(typeof(int),"PRODES_PAGEROWS"),
				new DEFCOLUMN(typeof(int),"GUI_VIEW_TTL_CX_TREEID_R"),
				new DEFCOLUMN(typeof(int),"GUI_VIEW_TTL_CX_TREEID_1"),
				new DEFCOLUMN(typeof(int),"GUI_VIEW_TTL_CX_TREEID_2"),
				new DEFCOLUMN(typeof(int),"GUI_VIEW_TTL_CX_TREEID_3"),
				new DEFCOLUMN(typeof(int),"GUI_VIEW_TTL_CX_TREEID_4"),
				new DEFCOLUMN(typeof(int),"GUI_VIEW_TTL_CX_TREEID_5"),
				new DEFCOLUMN(typeof(int),"GUI_VIEW_TTL_CX_TREEID_6"),
			}
		);
	}

	/// <summary>
	/// The smallest table in the file has a single int column. Unlike the OBTL and OBLY families,
	/// it has no RN column.
	/// </summary>
	internal class DefA_OMAP : DefTable
	{
		/// <summary>
		/// Follows the same pattern as the other tables: the override exposes the shared static
		/// schema and does no work of its own.
		/// </summary>
		internal override DEFTABLE
		GetDEFTABLE()
		{
			return s_defTable;
		}

		/// <summary>
		/// Empty constructor; as elsewhere in the file, the schema does not depend on any instance.
		/// </summary>
		public DefA_OMAP()
		{
		}
		/// <summary>
		/// Holds a one-element column array. The trailing comma after the last entry is legal in a
		/// C# array initializer and changes nothing.
		/// </summary>
		readonly static DEFTABLE s_defTable=new DEFTABLE(
			"A_OMAP", 
			new DEFCOLUMN[]{
				new DEFCOLUMN(typeof(int),"MAP_COLOR"),
			}
		);
	}

	/// <summary>
	/// Calendar-setting table with 25 columns: 23 of type int and 2 of type DateTime
	/// (CAL_TOKU_START and CAL_FISCAL_START).
	/// </summary>
	internal class DefA_OCAL : DefTable
	{
		/// <summary>
		/// Returns the one static schema, so every caller sees the same column list, including the
		/// third-argument values given below.
		/// </summary>
		internal override DEFTABLE
		GetDEFTABLE()
		{
			return s_defTable;
		}

		public DefA_OCAL()
		{
		}
		/// <summary>
		/// This is the only array in the file where some columns use the three-argument DEFCOLUMN
		/// form. Eight columns pass an extra int: 0 for CAL_SPAN_U0 and CAL_DRAW_WPN, and 1 for
		/// CAL_SPAN_N0, CAL_LINE_YEAR, CAL_LINE_MONTH, CAL_LINE_DATE, CAL_LINE_DAY and
		/// CAL_LINE_HOUR. The other seventeen use two arguments. The effect of that value is set
		/// inside DEFCOLUMN, so check that constructor before adding it to more columns.
		/// </summary>
		readonly static DEFTABLE s_defTable=new DEFTABLE(
			"A_OCAL", 
			new DEFCOLUMN[]{
				new DEFCOLUMN(typeof(int),"CAL_UNITE_SPAN"),
				new DEFCOLUMN(typeof(int),"CAL_SPAN_U0",0),
				new DEFCOLUMN(typeof(int),"CAL_SPAN_N0",1),
				new DEFCOLUMN(typeof(int),"CAL_SPAN_U1"),
				new DEFCOLUMN(typeof(int),"CAL_SPAN_N1"),
				new DEFCOLUMN(typeof(int),"CAL_TDATE_CYCLE"),
				new DEFCOLUMN(typeof(int),"CAL_TDATE_WPN"),
				new DEFCOLUMN(typeof(int),"CAL_ENGLISH"),
				new DEFCOLUMN(typeof(int),"CAL_DRAW_WPN",0),
				new DEFCOLUMN(typeof(DateTime),"CAL_TOKU_START"),
				new DEFCOLUMN(typeof(int),"CAL_TOKU_STEP"),
				new DEFCOLUMN(typeof(int),"CAL_SKIP_WPN"),
				new DEFCOLUMN(typeof(int),"CAL_JAPANESE_YEAR"),
				new DEFCOLUMN(typeof(int),"CAL_LINE_YEAR",1),
				new DEFCOLUMN(typeof(int),"CAL_LINE_MONTH",1),
				new DEFCOLUMN(typeof(int),"CAL_LINE_TMONTH"),
				new DEFCOLUMN(typeof(int),"CAL_LINE_WEEK"),
				new DEFCOLUMN(typeof(int),"CAL_LINE_TWEEK"),
				new DEFCOLUMN(typeof(int),"CAL_LINE_TOKU"),
				new DEFCOLUMN(typeof(int),"CAL_LINE_DATE",1),
				new DEFCOLUMN(typeof(int),"CAL_LINE_TDATE"),
				new DEFCOLUMN(typeof(int),"CAL_LINE_DAY",1),
				new DEFCOLUMN(typeof(int),"CAL_LINE_HOUR",1),
				new DEFCOLUMN(typeof(DateTime),"CAL_FISCAL_START"),
				new DEFCOLUMN(typeof(int),"CAL_FISCAL_OFFSET"),
			}
		);
	}

	/// <summary>
	/// First of eight tables (OBTLR, OBTLMS, OBTL1 to OBTL6) with identical 26-column lists. Each
	/// list has five leading int columns starting with RN, fourteen logfont_ columns, then seven
	/// int ftwField columns.
	/// </summary>
	internal class DefA_OBTLR : DefTable
	{
		/// <summary>
		/// Gives back the static OBTLR schema; the override matches its siblings apart from the
		/// class it reads.
		/// </summary>
		internal override DEFTABLE
		GetDEFTABLE()
		{
			return s_defTable;
		}

		public DefA_OBTLR()
		{
		}
		/// <summary>
		/// The logfont_ columns follow the Win32 LOGFONT structure in name, order and type. Its
		/// five LONG fields appear as int, its eight BYTE fields as byte, and lfFaceName as one
		/// string column. If rows are copied to or from that structure field by field, these types
		/// have to stay matched.
		/// </summary>
		readonly static DEFTABLE s_defTable=new DEFTABLE(
			"A_OBTLR", 
			new DEFCOLUMN[]{
				new DEFCOLUMN(typeof(int),"RN"),
				new DEFCOLUMN(typeof(int),"bDISPLAY"),
				new DEFCOLUMN(typeof(int),"nLayoutType"),
				new DEFCOLUMN(typeof(int),"cxPixel"),
				new DEFCOLUMN(typeof(int),"nDepth"),
				new DEFCOLUMN(typeof(int),"logfont_lfHeight"),
				new DEFCOLUMN(typeof(int),"logfont_lfWidth"),
				new DEFCOLUMN(typeof(int),"logfont_lfEscapement"),
				new DEFCOLUMN(typeof(int),"logfont_lfOrientation"),
				new DEFCOLUMN(typeof(int),"logfont_lfWeight"),
				new DEFCOLUMN(typeof(byte),"logfont_lfItalic"),
				new DEFCOLUMN(typeof(byte),"logfont_lfUnderline"),
				new DEFCOLUMN(typeof(byte),"logfont_lfStrikeOut"),
				new DEFCOLUMN(typeof(byte),"logfont_lfCharSet"),
				new DEFCOLUMN(typeof(byte),"logfont_lfOutPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfClipPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfQuality"),
				new DEFCOLUMN(typeof(byte),"logfont_lfPitchAndFamily"),
				new DEFCOLUMN(typeof(string),"logfont_lfFaceName"),
				new DEFCOLUMN(typeof(int),"ftwField1"),
				new DEFCOLUMN(typeof(int),"ftwField2"),
				new DEFCOLUMN(typeof(int),"ftwField3"),
				new DEFCOLUMN(typeof(int),"ftwField4"),
				new DEFCOLUMN(typeof(int),"ftwField5"),
				new DEFCOLUMN(typeof(int),"ftwField6"),
				new DEFCOLUMN(typeof(int),"ftwField7"),
			}
		);
	}

	/// <summary>
	/// Same 26 columns as OBTLR; only the table name A_OBTLMS differs, so the two classes yield
	/// separate DEFTABLE objects with equal column content.
	/// </summary>
	internal class DefA_OBTLMS : DefTable
	{
		internal override DEFTABLE
		GetDEFTABLE()
		{
			// Returns this class's own static schema, not OBTLR's, even though the column lists
			// are the same.
			return s_defTable;
		}

		public DefA_OBTLMS()
		{
		}
		/// <summary>
		/// A hand-written copy of the OBTLR array, so a change to the shared layout has to be made
		/// in all eight OBTL-family arrays to keep them in step.
		/// </summary>
		readonly static DEFTABLE s_defTable=new DEFTABLE(
			"A_OBTLMS", 
			new DEFCOLUMN[]{
				new DEFCOLUMN(typeof(int),"RN"),
				new DEFCOLUMN(typeof(int),"bDISPLAY"),
				new DEFCOLUMN(typeof(int),"nLayoutType"),
				new DEFCOLUMN(typeof(int),"cxPixel"),
				new DEFCOLUMN(typeof(int),"nDepth"),
				new DEFCOLUMN(typeof(int),"logfont_lfHeight"),
				new DEFCOLUMN(typeof(int),"logfont_lfWidth"),
				new DEFCOLUMN(typeof(int),"logfont_lfEscapement"),
				new DEFCOLUMN(typeof(int),"logfont_lfOrientation"),
				new DEFCOLUMN(typeof(int),"logfont_lfWeight"),
				new DEFCOLUMN(typeof(byte),"logfont_lfItalic"),
				new DEFCOLUMN(typeof(byte),"logfont_lfUnderline"),
				new DEFCOLUMN(typeof(byte),"logfont_lfStrikeOut"),
				new DEFCOLUMN(typeof(byte),"logfont_lfCharSet"),
				new DEFCOLUMN(typeof(byte),"logfont_lfOutPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfClipPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfQuality"),
				new DEFCOLUMN(typeof(byte),"logfont_lfPitchAndFamily"),
				new DEFCOLUMN(typeof(string),"logfont_lfFaceName"),
				new DEFCOLUMN(typeof(int),"ftwField1"),
				new DEFCOLUMN(typeof(int),"ftwField2"),
				new DEFCOLUMN(typeof(int),"ftwField3"),
				new DEFCOLUMN(typeof(int),"ftwField4"),
				new DEFCOLUMN(typeof(int),"ftwField5"),
				new DEFCOLUMN(typeof(int),"ftwField6"),
				new DEFCOLUMN(typeof(int),"ftwField7"),
			}
		);
	}

	/// <summary>
	/// First of the six numbered OBTL tables; its column list matches OBTLR and OBTLMS exactly.
	/// </summary>
	internal class DefA_OBTL1 : DefTable
	{
		internal override DEFTABLE
		GetDEFTABLE()
		{
			return s_defTable;
		}

		public DefA_OBTL1()
		{
		}
		/// <summary>
		/// The column order is the same as in the other OBTL arrays: RN first, the logfont_ block
		/// from the sixth column through the nineteenth, and ftwField1 to ftwField7 last.
		/// </summary>
		readonly static DEFTABLE s_defTable=new DEFTABLE(
			"A_OBTL1", 
			new DEFCOLUMN[]{
				new DEFCOLUMN(typeof(int),"RN"),
				new DEFCOLUMN(typeof(int),"bDISPLAY"),
				new DEFCOLUMN(typeof(int),"nLayoutType"),
				new DEFCOLUMN(typeof(int),"cxPixel"),
				new DEFCOLUMN(typeof(int),"nDepth"),
				new DEFCOLUMN(typeof(int),"logfont_lfHeight"),
				new DEFCOLUMN(typeof(int),"logfont_lfWidth"),
				new DEFCOLUMN(typeof(int),"logfont_lfEscapement"),
				new DEFCOLUMN(typeof(int),"logfont_lfOrientation"),
				new DEFCOLUMN(typeof(int),"logfont_lfWeight"),
				new DEFCOLUMN(typeof(byte),"logfont_lfItalic"),
				new DEFCOLUMN(typeof(byte),"logfont_lfUnderline"),
				new DEFCOLUMN(typeof(byte),"logfont_lfStrikeOut"),
				new DEFCOLUMN(typeof(byte),"logfont_lfCharSet"),
				new DEFCOLUMN(typeof(byte),"logfont_lfOutPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfClipPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfQuality"),
				new DEFCOLUMN(typeof(byte),"logfont_lfPitchAndFamily"),
				new DEFCOLUMN(typeof(string),"logfont_lfFaceName"),
				new DEFCOLUMN(typeof(int),"ftwField1"),
				new DEFCOLUMN(typeof(int),"ftwField2"),
				new DEFCOLUMN(typeof(int),"ftwField3"),
				new DEFCOLUMN(typeof(int),"ftwField4"),
				new DEFCOLUMN(typeof(int),"ftwField5"),
				new DEFCOLUMN(typeof(int),"ftwField6"),
				new DEFCOLUMN(typeof(int),"ftwField7"),
			}
		);
	}

	/// <summary>
	/// Numbered OBTL table 2, with the same 26 columns as the rest of its family.
	/// </summary>
	internal class DefA_OBTL2 : DefTable
	{
		internal override DEFTABLE
		GetDEFTABLE()
		{
			return s_defTable;
		}

		public DefA_OBTL2()
		{
		}
		/// <summary>
		/// Contains the same fourteen logfont_ columns as every OBTL and OBLY table, with five int,
		/// eight byte and one string in that order.
		/// </summary>
		readonly static DEFTABLE s_defTable=new DEFTABLE(
			"A_OBTL2", 
			new DEFCOLUMN[]{
				new DEFCOLUMN(typeof(int),"RN"),
				new DEFCOLUMN(typeof(int),"bDISPLAY"),
				new DEFCOLUMN(typeof(int),"nLayoutType"),
				new DEFCOLUMN(typeof(int),"cxPixel"),
				new DEFCOLUMN(typeof(int),"nDepth"),
				new DEFCOLUMN(typeof(int),"logfont_lfHeight"),
				new DEFCOLUMN(typeof(int),"logfont_lfWidth"),
				new DEFCOLUMN(typeof(int),"logfont_lfEscapement"),
				new DEFCOLUMN(typeof(int),"logfont_lfOrientation"),
				new DEFCOLUMN(typeof(int),"logfont_lfWeight"),
				new DEFCOLUMN(typeof(byte),"logfont_lfItalic"),
				new DEFCOLUMN(typeof(byte),"logfont_lfUnderline"),
				new DEFCOLUMN(typeof(byte),"logfont_lfStrikeOut"),
				new DEFCOLUMN(typeof(byte),"logfont_lfCharSet"),
				new DEFCOLUMN(typeof(byte),"logfont_lfOutPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfClipPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfQuality"),
				new DEFCOLUMN(typeof(byte),"logfont_lfPitchAndFamily"),
				new DEFCOLUMN(typeof(string),"logfont_lfFaceName"),
				new DEFCOLUMN(typeof(int),"ftwField1"),
				new DEFCOLUMN(typeof(int),"ftwField2"),
				new DEFCOLUMN(typeof(int),"ftwField3"),
				new DEFCOLUMN(typeof(int),"ftwField4"),
				new DEFCOLUMN(typeof(int),"ftwField5"),
				new DEFCOLUMN(typeof(int),"ftwField6"),
				new DEFCOLUMN(typeof(int),"ftwField7"),
			}
		);
	}

	/// <summary>
	/// Numbered OBTL table 3; only the name string A_OBTL3 sets it apart from its siblings.
	/// </summary>
	internal class DefA_OBTL3 : DefTable
	{
		internal override DEFTABLE
		GetDEFTABLE()
		{
			return s_defTable;
		}

		public DefA_OBTL3()
		{
		}
		/// <summary>
		/// The byte columns in this list are only the eight logfont_ flag and precision fields;
		/// every other column except logfont_lfFaceName is int.
		/// </summary>
		readonly static DEFTABLE s_defTable=new DEFTABLE(
			"A_OBTL3", 
			new DEFCOLUMN[]{
				new DEFCOLUMN(typeof(int),"RN"),
				new DEFCOLUMN(typeof(int),"bDISPLAY"),
				new DEFCOLUMN(typeof(int),"nLayoutType"),
				new DEFCOLUMN(typeof(int),"cxPixel"),
				new DEFCOLUMN(typeof(int),"nDepth"),
				new DEFCOLUMN(typeof(int),"logfont_lfHeight"),
				new DEFCOLUMN(typeof(int),"logfont_lfWidth"),
				new DEFCOLUMN(typeof(int),"logfont_lfEscapement"),
				new DEFCOLUMN(typeof(int),"logfont_lfOrientation"),
				new DEFCOLUMN(typeof(int),"logfont_lfWeight"),
				new DEFCOLUMN(typeof(byte),"logfont_lfItalic"),
				new DEFCOLUMN(typeof(byte),"logfont_lfUnderline"),
				new DEFCOLUMN(typeof(byte),"logfont_lfStrikeOut"),
				new DEFCOLUMN(typeof(byte),"logfont_lfCharSet"),
				new DEFCOLUMN(typeof(byte),"logfont_lfOutPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfClipPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfQuality"),
				new DEFCOLUMN(typeof(byte),"logfont_lfPitchAndFamily"),
				new DEFCOLUMN(typeof(string),"logfont_lfFaceName"),
				new DEFCOLUMN(typeof(int),"ftwField1"),
				new DEFCOLUMN(typeof(int),"ftwField2"),
				new DEFCOLUMN(typeof(int),"ftwField3"),
				new DEFCOLUMN(typeof(int),"ftwField4"),
				new DEFCOLUMN(typeof(int),"ftwField5"),
				new DEFCOLUMN(typeof(int),"ftwField6"),
				new DEFCOLUMN(typeof(int),"ftwField7"),
			}
		);
	}

	/// <summary>
	/// Numbered OBTL table 4, with the shared 26-column layout.
	/// </summary>
	internal class DefA_OBTL4 : DefTable
	{
		internal override DEFTABLE
		GetDEFTABLE()
		{
			return s_defTable;
		}

		public DefA_OBTL4()
		{
		}
		/// <summary>
		/// An edit to this array alone would make A_OBTL4 diverge from the other seven OBTL
		/// schemas, since nothing here derives one list from another.
		/// </summary>
		readonly static DEFTABLE s_defTable=new DEFTABLE(
			"A_OBTL4", 
			new DEFCOLUMN[]{
				new DEFCOLUMN(typeof(int),"RN"),
				new DEFCOLUMN(typeof(int),"bDISPLAY"),
				new DEFCOLUMN(typeof(int),"nLayoutType"),
				new DEFCOLUMN(typeof(int),"cxPixel"),
				new DEFCOLUMN(typeof(int),"nDepth"),
				new DEFCOLUMN(typeof(int),"logfont_lfHeight"),
				new DEFCOLUMN(typeof(int),"logfont_lfWidth"),
				new DEFCOLUMN(typeof(int),"logfont_lfEscapement"),
				new DEFCOLUMN(typeof(int),"logfont_lfOrientation"),
				new DEFCOLUMN(typeof(int),"logfont_lfWeight"),
				new DEFCOLUMN(typeof(byte),"logfont_lfItalic"),
				new DEFCOLUMN(typeof(byte),"logfont_lfUnderline"),
				new DEFCOLUMN(typeof(byte),"logfont_lfStrikeOut"),
				new DEFCOLUMN(typeof(byte),"logfont_lfCharSet"),
				new DEFCOLUMN(typeof(byte),"logfont_lfOutPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfClipPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfQuality"),
				new DEFCOLUMN(typeof(byte),"logfont_lfPitchAndFamily"),
				new DEFCOLUMN(typeof(string),"logfont_lfFaceName"),
				new DEFCOLUMN(typeof(int),"ftwField1"),
				new DEFCOLUMN(typeof(int),"ftwField2"),
				new DEFCOLUMN(typeof(int),"ftwField3"),
				new DEFCOLUMN(typeof(int),"ftwField4"),
				new DEFCOLUMN(typeof(int),"ftwField5"),
				new DEFCOLUMN(typeof(int),"ftwField6"),
				new DEFCOLUMN(typeof(int),"ftwField7"),
			}
		);
	}

	/// <summary>
	/// Numbered OBTL table 5, with the shared 26-column layout.
	/// </summary>
	internal class DefA_OBTL5 : DefTable
	{
		internal override DEFTABLE
		GetDEFTABLE()
		{
			return s_defTable;
		}

		public DefA_OBTL5()
		{
		}
		/// <summary>
		/// The list ends with seven int ftwField columns, numbered 1 to 7, after
		/// logfont_lfFaceName.
		/// </summary>
		readonly static DEFTABLE s_defTable=new DEFTABLE(
			"A_OBTL5", 
			new DEFCOLUMN[]{
				new DEFCOLUMN(typeof(int),"RN"),
				new DEFCOLUMN(typeof(int),"bDISPLAY"),
				new DEFCOLUMN(typeof(int),"nLayoutType"),
				new DEFCOLUMN(typeof(int),"cxPixel"),
				new DEFCOLUMN(typeof(int),"nDepth"),
				new DEFCOLUMN(typeof(int),"logfont_lfHeight"),
				new DEFCOLUMN(typeof(int),"logfont_lfWidth"),
				new DEFCOLUMN(typeof(int),"logfont_lfEscapement"),
				new DEFCOLUMN(typeof(int),"logfont_lfOrientation"),
				new DEFCOLUMN(typeof(int),"logfont_lfWeight"),
				new DEFCOLUMN(typeof(byte),"logfont_lfItalic"),
				new DEFCOLUMN(typeof(byte),"logfont_lfUnderline"),
				new DEFCOLUMN(typeof(byte),"logfont_lfStrikeOut"),
				new DEFCOLUMN(typeof(byte),"logfont_lfCharSet"),
				new DEFCOLUMN(typeof(byte),"logfont_lfOutPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfClipPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfQuality"),
				new DEFCOLUMN(typeof(byte),"logfont_lfPitchAndFamily"),
				new DEFCOLUMN(typeof(string),"logfont_lfFaceName"),
				new DEFCOLUMN(typeof(int),"ftwField1"),
				new DEFCOLUMN(typeof(int),"ftwField2"),
				new DEFCOLUMN(typeof(int),"ftwField3"),
				new DEFCOLUMN(typeof(int),"ftwField4"),
				new DEFCOLUMN(typeof(int),"ftwField5"),
				new DEFCOLUMN(typeof(int),"ftwField6"),
				new DEFCOLUMN(typeof(int),"ftwField7"),
			}
		);
	}

	/// <summary>
	/// Last numbered OBTL table (6), closing the group of eight identical schemas.
	/// </summary>
	internal class DefA_OBTL6 : DefTable
	{
		internal override DEFTABLE
		GetDEFTABLE()
		{
			return s_defTable;
		}

		public DefA_OBTL6()
		{
		}
		/// <summary>
		/// Has the same 26 entries in the same order as the OBTLR array.
		/// </summary>
		readonly static DEFTABLE s_defTable=new DEFTABLE(
			"A_OBTL6", 
			new DEFCOLUMN[]{
				new DEFCOLUMN(typeof(int),"RN"),
				new DEFCOLUMN(typeof(int),"bDISPLAY"),
				new DEFCOLUMN(typeof(int),"nLayoutType"),
				new DEFCOLUMN(typeof(int),"cxPixel"),
				new DEFCOLUMN(typeof(int),"nDepth"),
				new DEFCOLUMN(typeof(int),"logfont_lfHeight"),
				new DEFCOLUMN(typeof(int),"logfont_lfWidth"),
				new DEFCOLUMN(typeof(int),"logfont_lfEscapement"),
				new DEFCOLUMN(typeof(int),"logfont_lfOrientation"),
				new DEFCOLUMN(typeof(int),"logfont_lfWeight"),
				new DEFCOLUMN(typeof(byte),"logfont_lfItalic"),
				new DEFCOLUMN(typeof(byte),"logfont_lfUnderline"),
				new DEFCOLUMN(typeof(byte),"logfont_lfStrikeOut"),
				new DEFCOLUMN(typeof(byte),"logfont_lfCharSet"),
				new DEFCOLUMN(typeof(byte),"logfont_lfOutPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfClipPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfQuality"),
				new DEFCOLUMN(typeof(byte),"logfont_lfPitchAndFamily"),
				new DEFCOLUMN(typeof(string),"logfont_lfFaceName"),
				new DEFCOLUMN(typeof(int),"ftwField1"),
				new DEFCOLUMN(typeof(int),"ftwField2"),
				new DEFCOLUMN(typeof(int),"ftwField3"),
				new DEFCOLUMN(typeof(int),"ftwField4"),
				new DEFCOLUMN(typeof(int),"ftwField5"),
				new DEFCOLUMN(typeof(int),"ftwField6"),
				new DEFCOLUMN(typeof(int),"ftwField7"),
			}
		);
	}

	/// <summary>
	/// First of four tables (OBLYR, OBLYMS, OBLY1, OBLY2) sharing a 28-column list. It holds RN,
	/// PERCENT_HEIGHT, the string szDATE_FORMAT, nBarType and ten int nTextType columns, followed
	/// by the same fourteen logfont_ columns as the OBTL family but no ftwField columns.
	/// </summary>
	internal class DefA_OBLYR : DefTable
	{
		/// <summary>
		/// Returns the static OBLYR schema; like every override here, it does not look at the
		/// instance.
		/// </summary>
		internal override DEFTABLE
		GetDEFTABLE()
		{
			return s_defTable;
		}

		public DefA_OBLYR()
		{
		}
		/// <summary>
		/// Two string columns appear here: szDATE_FORMAT in third place and logfont_lfFaceName
		/// last. All other columns are int, except the eight logfont_ byte columns.
		/// </summary>
		readonly static DEFTABLE s_defTable=new DEFTABLE(
			"A_OBLYR", 
			new DEFCOLUMN[]{
				new DEFCOLUMN(typeof(int),"RN"),
				new DEFCOLUMN(typeof(int),"PERCENT_HEIGHT"),
				new DEFCOLUMN(typeof(string),"szDATE_FORMAT"),
				new DEFCOLUMN(typeof(int),"nBarType"),
				new DEFCOLUMN(typeof(int),"nTextType1"),
				new DEFCOLUMN(typeof(int),"nTextType2"),
				new DEFCOLUMN(typeof(int),"nTextType3"),
				new DEFCOLUMN(typeof(int),"nTextType4"),
				new DEFCOLUMN(typeof(int),"nTextType5"),
				new DEFCOLUMN(typeof(int),"nTextType6"),
				new DEFCOLUMN(typeof(int),"nTextType7"),
				new DEFCOLUMN(typeof(int),"nTextType8"),
				new DEFCOLUMN(typeof(int),"nTextType9"),
				new DEFCOLUMN(typeof(int),"nTextType10"),
				new DEFCOLUMN(typeof(int),"logfont_lfHeight"),
				new DEFCOLUMN(typeof(int),"logfont_lfWidth"),
				new DEFCOLUMN(typeof(int),"logfont_lfEscapement"),
				new DEFCOLUMN(typeof(int),"logfont_lfOrientation"),
				new DEFCOLUMN(typeof(int),"logfont_lfWeight"),
				new DEFCOLUMN(typeof(byte),"logfont_lfItalic"),
				new DEFCOLUMN(typeof(byte),"logfont_lfUnderline"),
				new DEFCOLUMN(typeof(byte),"logfont_lfStrikeOut"),
				new DEFCOLUMN(typeof(byte),"logfont_lfCharSet"),
				new DEFCOLUMN(typeof(byte),"logfont_lfOutPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfClipPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfQuality"),
				new DEFCOLUMN(typeof(byte),"logfont_lfPitchAndFamily"),
				new DEFCOLUMN(typeof(string),"logfont_lfFaceName"),
			}
		);
	}

	/// <summary>
	/// Same 28 columns as OBLYR under the table name A_OBLYMS.
	/// </summary>
	internal class DefA_OBLYMS : DefTable
	{
		internal override DEFTABLE
		GetDEFTABLE()
		{
			return s_defTable;
		}

		public DefA_OBLYMS()
		{
		}
		/// <summary>
		/// Copies the OBLYR array entry for entry; the nTextType columns run 1 to 10 between
		/// nBarType and the logfont_ block.
		/// </summary>
		readonly static DEFTABLE s_defTable=new DEFTABLE(
			"A_OBLYMS", 
			new DEFCOLUMN[]{
				new DEFCOLUMN(typeof(int),"RN"),
				new DEFCOLUMN(typeof(int),"PERCENT_HEIGHT"),
				new DEFCOLUMN(typeof(string),"szDATE_FORMAT"),
				new DEFCOLUMN(typeof(int),"nBarType"),
				new DEFCOLUMN(typeof(int),"nTextType1"),
				new DEFCOLUMN(typeof(int),"nTextType2"),
				new DEFCOLUMN(typeof(int),"nTextType3"),
				new DEFCOLUMN(typeof(int),"nTextType4"),
				new DEFCOLUMN(typeof(int),"nTextType5"),
				new DEFCOLUMN(typeof(int),"nTextType6"),
				new DEFCOLUMN(typeof(int),"nTextType7"),
				new DEFCOLUMN(typeof(int),"nTextType8"),
				new DEFCOLUMN(typeof(int),"nTextType9"),
				new DEFCOLUMN(typeof(int),"nTextType10"),
				new DEFCOLUMN(typeof(int),"logfont_lfHeight"),
				new DEFCOLUMN(typeof(int),"logfont_lfWidth"),
				new DEFCOLUMN(typeof(int),"logfont_lfEscapement"),
				new DEFCOLUMN(typeof(int),"logfont_lfOrientation"),
				new DEFCOLUMN(typeof(int),"logfont_lfWeight"),
				new DEFCOLUMN(typeof(byte),"logfont_lfItalic"),
				new DEFCOLUMN(typeof(byte),"logfont_lfUnderline"),
				new DEFCOLUMN(typeof(byte),"logfont_lfStrikeOut"),
				new DEFCOLUMN(typeof(byte),"logfont_lfCharSet"),
				new DEFCOLUMN(typeof(byte),"logfont_lfOutPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfClipPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfQuality"),
				new DEFCOLUMN(typeof(byte),"logfont_lfPitchAndFamily"),
				new DEFCOLUMN(typeof(string),"logfont_lfFaceName"),
			}
		);
	}

	/// <summary>
	/// First numbered OBLY table, with the shared 28-column layout.
	/// </summary>
	internal class DefA_OBLY1 : DefTable
	{
		internal override DEFTABLE
		GetDEFTABLE()
		{
			return s_defTable;
		}

		public DefA_OBLY1()
		{
		}
		/// <summary>
		/// RN leads the list, as in the OBTL family, while the fifteenth through twenty-eighth
		/// columns form the logfont_ block.
		/// </summary>
		readonly static DEFTABLE s_defTable=new DEFTABLE(
			"A_OBLY1", 
			new DEFCOLUMN[]{
				new DEFCOLUMN(typeof(int),"RN"),
				new DEFCOLUMN(typeof(int),"PERCENT_HEIGHT"),
				new DEFCOLUMN(typeof(string),"szDATE_FORMAT"),
				new DEFCOLUMN(typeof(int),"nBarType"),
				new DEFCOLUMN(typeof(int),"nTextType1"),
				new DEFCOLUMN(typeof(int),"nTextType2"),
				new DEFCOLUMN(typeof(int),"nTextType3"),
				new DEFCOLUMN(typeof(int),"nTextType4"),
				new DEFCOLUMN(typeof(int),"nTextType5"),
				new DEFCOLUMN(typeof(int),"nTextType6"),
				new DEFCOLUMN(typeof(int),"nTextType7"),
				new DEFCOLUMN(typeof(int),"nTextType8"),
				new DEFCOLUMN(typeof(int),"nTextType9"),
				new DEFCOLUMN(typeof(int),"nTextType10"),
				new DEFCOLUMN(typeof(int),"logfont_lfHeight"),
				new DEFCOLUMN(typeof(int),"logfont_lfWidth"),
				new DEFCOLUMN(typeof(int),"logfont_lfEscapement"),
				new DEFCOLUMN(typeof(int),"logfont_lfOrientation"),
				new DEFCOLUMN(typeof(int),"logfont_lfWeight"),
				new DEFCOLUMN(typeof(byte),"logfont_lfItalic"),
				new DEFCOLUMN(typeof(byte),"logfont_lfUnderline"),
				new DEFCOLUMN(typeof(byte),"logfont_lfStrikeOut"),
				new DEFCOLUMN(typeof(byte),"logfont_lfCharSet"),
				new DEFCOLUMN(typeof(byte),"logfont_lfOutPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfClipPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfQuality"),
				new DEFCOLUMN(typeof(byte),"logfont_lfPitchAndFamily"),
				new DEFCOLUMN(typeof(string),"logfont_lfFaceName"),
			}
		);
	}

	/// <summary>
	/// Second and last numbered OBLY table, and the final schema in the file.
	/// </summary>
	internal class DefA_OBLY2 : DefTable
	{
		internal override DEFTABLE
		GetDEFTABLE()
		{
			return s_defTable;
		}

		public DefA_OBLY2()
		{
		}
		/// <summary>
		/// Like every array in the OBLY group, this is a separate literal list, so changes to the
		/// shared layout must be repeated in all four.
		/// </summary>
		readonly static DEFTABLE s_defTable=new DEFTABLE(
			"A_OBLY2", 
			new DEFCOLUMN[]{
				new DEFCOLUMN(typeof(int),"RN"),
				new DEFCOLUMN(typeof(int),"PERCENT_HEIGHT"),
				new DEFCOLUMN(typeof(string),"szDATE_FORMAT"),
				new DEFCOLUMN(typeof(int),"nBarType"),
				new DEFCOLUMN(typeof(int),"nTextType1"),
				new DEFCOLUMN(typeof(int),"nTextType2"),
				new DEFCOLUMN(typeof(int),"nTextType3"),
				new DEFCOLUMN(typeof(int),"nTextType4"),
				new DEFCOLUMN(typeof(int),"nTextType5"),
				new DEFCOLUMN(typeof(int),"nTextType6"),
				new DEFCOLUMN(typeof(int),"nTextType7"),
				new DEFCOLUMN(typeof(int),"nTextType8"),
				new DEFCOLUMN(typeof(int),"nTextType9"),
				new DEFCOLUMN(typeof(int),"nTextType10"),
				new DEFCOLUMN(typeof(int),"logfont_lfHeight"),
				new DEFCOLUMN(typeof(int),"logfont_lfWidth"),
				new DEFCOLUMN(typeof(int),"logfont_lfEscapement"),
				new DEFCOLUMN(typeof(int),"logfont_lfOrientation"),
				new DEFCOLUMN(typeof(int),"logfont_lfWeight"),
				new DEFCOLUMN(typeof(byte),"logfont_lfItalic"),
				new DEFCOLUMN(typeof(byte),"logfont_lfUnderline"),
				new DEFCOLUMN(typeof(byte),"logfont_lfStrikeOut"),
				new DEFCOLUMN(typeof(byte),"logfont_lfCharSet"),
				new DEFCOLUMN(typeof(byte),"logfont_lfOutPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfClipPrecision"),
				new DEFCOLUMN(typeof(byte),"logfont_lfQuality"),
				new DEFCOLUMN(typeof(byte),"logfont_lfPitchAndFamily"),
				new DEFCOLUMN(typeof(string),"logfont_lfFaceName"),
			}
		);
	}
}
