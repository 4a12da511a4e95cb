/*
 * Defines the A_OVIEW table: a UPString VIEWID, an int ISDISPLAY column, a set of font columns and
 * two int text-size columns. Every column defaults to null, and the whole definition is one static
 * DEFTABLE returned by GetDEFTABLE.
 */
using Kouteizu.DataType;
namespace Kouteizu.KZDataSet
{
	class DefA_OVIEW: DefTable
	{
		/// <summary>
		/// The logfont_ columns follow the field names of the Win32 LOGFONT structure. Its LONG
		/// fields are stored as int, its BYTE fields as byte, and lfFaceName as string.
		/// </summary>
		static readonly DEFTABLE s_defTable = new DEFTABLE
		(
			"A_OVIEW",
			new DEFCOLUMN[]
			{
new DEFCOLUMN(typeof(UPString),"VIEWID",null),
new DEFCOLUMN(typeof(int),"ISDISPLAY",null),
new DEFCOLUMN(typeof(int),"logfont_lfHeight",null),
new DEFCOLUMN(typeof(int),"logfont_lfWidth",null),
new DEFCOLUMN(typeof(int),"logfont_lfEscapement",null),
new DEFCOLUMN(typeof(int),"logfont_lfOrientation",null),
new DEFCOLUMN(typeof(int),"logfont_lfWeight",null),
new DEFCOLUMN(typeof(byte),"logfont_lfItalic",null),
new DEFCOLUMN(typeof(byte),"logfont_lfUnderline",null),
new DEFCOLUMN(typeof(byte),"logfont_lfStrikeOut",null),
new DEFCOLUMN(typeof(byte),"logfont_lfCharSet",null),
new DEFCOLUMN(typeof(byte),"logfont_lfOutPrecision",null),
new DEFCOLUMN(typeof(byte),"logfont_lfClipPrecision",null),
new DEFCOLUMN(typeof(byte),"logfont_lfQuality",null),
new DEFCOLUMN(typeof(byte),"logfont_lfPitchAndFamily",null),
new DEFCOLUMN(typeof(string),"logfont_lfFaceName",null),
new DEFCOLUMN(typeof(int),"UNIT_TEXTSIZE",null),
new DEFCOLUMN(typeof(int),"UNIT_TEXTSIZE_PT10",null),
			}
		);
		internal override DEFTABLE GetDEFTABLE()
		{
			return s_defTable;
		}

	}
}
