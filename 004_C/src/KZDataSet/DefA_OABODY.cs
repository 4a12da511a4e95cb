/*
 * Defines table A_OABODY as four Int32 columns under one static definition returned by the
 * DefTable override.
 */
using System;

namespace Kouteizu.KZDataSet
{
    class DefA_OABODY : DefTable
    {
    	internal override DEFTABLE GetDEFTABLE()
    	{
    		return s_defTable;
    	}

        /// <summary>
        /// Only ABODY_PAGEROWS passes a third DEFCOLUMN argument, 1, while the other three use the
        /// two-argument form.
        /// </summary>
        private static readonly DEFTABLE s_defTable = new DEFTABLE
        (
            "A_OABODY",
            new DEFCOLUMN[]
            {
				new DEFCOLUMN(typeof(Int32), "ABODY_TYPE"),
				new DEFCOLUMN(typeof(Int32), "ABODY_CUMULATIVE"),
				new DEFCOLUMN(typeof(Int32), "ABODY_RESULT"),
				new DEFCOLUMN(typeof(Int32), "ABODY_PAGEROWS", 1),
			}
        );
    }
}
