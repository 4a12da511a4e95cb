/*
 * Defines table A_OBLY3 as 28 columns. They are a row number, a height percentage, a date format
 * string, a bar type, ten text-type slots and a font description spread over separate columns. The
 * definition is built once and returned from GetDEFTABLE on each call.
 */
using System;

namespace Kouteizu.KZDataSet
{
    class DefA_OBLY3 : DefTable
    {
    	internal override DEFTABLE GetDEFTABLE()
    	{
    		return s_defTable;
    	}

        /// <summary>
        /// The logfont_lf columns are named and typed after the Win32 LOGFONT fields, in the same
        /// order. The five LONG values are Int32, the eight BYTE values are byte, and the face name
        /// is a string rather than a fixed character array.
        /// </summary>
        private static readonly DEFTABLE s_defTable = new DEFTABLE
        (
            "A_OBLY3",
            new DEFCOLUMN[]
            {
				new DEFCOLUMN(typeof(Int32), "RN"),
				new DEFCOLUMN(typeof(Int32), "PERCENT_HEIGHT"),
				new DEFCOLUMN(typeof(string), "szDATE_FORMAT"),
				new DEFCOLUMN(typeof(Int32), "nBarType"),
				new DEFCOLUMN(typeof(Int32), "nTextType1"),
				new DEFCOLUMN(typeof(Int32), "nTextType2"),
				new DEFCOLUMN(typeof(Int32), "nTextType3"),
				new DEFCOLUMN(typeof(Int32), "nTextType4"),
				new DEFCOLUMN(typeof(Int32), "nTextType5"),
				new DEFCOLUMN(typeof(Int32), "nTextType6"),
				new DEFCOLUMN(typeof(Int32), "nTextType7"),
				new DEFCOLUMN(typeof(Int32), "nTextType8"),
				new DEFCOLUMN(typeof(Int32), "nTextType9"),
				new DEFCOLUMN(typeof(Int32), "nTextType10"),
				new DEFCOLUMN(typeof(Int32), "logfont_lfHeight"),
				new DEFCOLUMN(typeof(Int32), "logfont_lfWidth"),
				new DEFCOLUMN(typeof(Int32), "logfont_lfEscapement"),
				new DEFCOLUMN(typeof(Int32), "logfont_lfOrientation"),
				new DEFCOLUMN(typeof(Int32), "logfont_lfWeight"),
				new DEFCOLUMN(typeof(byte), "logfont_lfItalic"),
				new DEFCOLUMN(typeof(byte), "logfont_lfUnderline"),
				new DEFCOLUMN(typeof(byte), "logfont_lfStrikeOut"),
				new DEFCOLUMN(typeof(byte), "logfont_lfCharSet"),
				new DEFCOLUMN(typeof(byte), "logfont_lfOutPrecision"),
				new DEFCOLUMN(typeof(byte), "logfont_lfClipPrecision"),
				new DEFCOLUMN(typeof(byte), "logfont_lfQuality"),
				new DEFCOLUMN(typeof(byte), "logfont_lfPitchAndFamily"),
				new DEFCOLUMN(typeof(string), "logfont_lfFaceName"),
			}
        );

    }

}
