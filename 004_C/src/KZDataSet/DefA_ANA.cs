/*
 * Defines the schema of table A_ANA as seven typed columns, two DateTime and five Int32. The
 * DefTable override hands the schema out as one shared definition.
 */
using System;

namespace Kouteizu.KZDataSet
{
    class DefA_ANA : DefTable
    {
    	internal override DEFTABLE GetDEFTABLE()
    	{
    		return s_defTable;
    	}

        /// <summary>
        /// Built once for the type, so every GetDEFTABLE call returns this same instance, with
        /// columns in array order.
        /// </summary>
        private static readonly DEFTABLE s_defTable = new DEFTABLE
        (
            "A_ANA",
            new DEFCOLUMN[]
            {
				new DEFCOLUMN(typeof(DateTime), "TIMENOW"),
				new DEFCOLUMN(typeof(Int32), "LONGEST"),
				new DEFCOLUMN(typeof(Int32), "NOFIX"),
				new DEFCOLUMN(typeof(Int32), "DEPENDENCIESALL"),
				new DEFCOLUMN(typeof(DateTime), "DATEFINISH"),
				new DEFCOLUMN(typeof(Int32), "TOTALFLOAT"),
				new DEFCOLUMN(typeof(Int32), "NOSTRETCH"),
			}
        );
    }
}
