/*
 * Defines table A_OLEGND with eight columns: an Int32 RN, then three Int32 pairs LSYM/LCOL,
 * CSYM/CCOL and RSYM/RCOL, then a string DES. The override returns them as one shared static
 * definition.
 */
using System;

namespace Kouteizu.KZDataSet
{
    class DefA_OLEGND : DefTable
    {
    	internal override DEFTABLE GetDEFTABLE()
    	{
    		return s_defTable;
    	}

        private static readonly DEFTABLE s_defTable = new DEFTABLE
        (
            "A_OLEGND",
            new DEFCOLUMN[]
            {
				new DEFCOLUMN(typeof(Int32), "RN"),
				new DEFCOLUMN(typeof(Int32), "LSYM"),
				new DEFCOLUMN(typeof(Int32), "LCOL"),
				new DEFCOLUMN(typeof(Int32), "CSYM"),
				new DEFCOLUMN(typeof(Int32), "CCOL"),
				new DEFCOLUMN(typeof(Int32), "RSYM"),
				new DEFCOLUMN(typeof(Int32), "RCOL"),
				new DEFCOLUMN(typeof(string), "DES"),
			}
        );
    }
}
