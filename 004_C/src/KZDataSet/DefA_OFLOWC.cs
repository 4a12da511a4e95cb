/*
 * Defines table A_OFLOWC with three Int32 columns, RN, ColumnType1 and ColumnType2, returned as a
 * single static definition.
 */
using System;

namespace Kouteizu.KZDataSet
{
    class DefA_OFLOWC : DefTable
    {
    	internal override DEFTABLE GetDEFTABLE()
    	{
    		return s_defTable;
    	}

        private static readonly DEFTABLE s_defTable = new DEFTABLE
        (
            "A_OFLOWC",
            new DEFCOLUMN[]
            {
				new DEFCOLUMN(typeof(Int32), "RN"),
				new DEFCOLUMN(typeof(Int32), "ColumnType1"),
				new DEFCOLUMN(typeof(Int32), "ColumnType2"),
			}
        );
    }
}
