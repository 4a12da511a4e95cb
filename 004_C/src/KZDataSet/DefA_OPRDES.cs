/*
 * Defines table A_OPRDES with an Int32 RN column and string NAME and DES columns, handed out as a
 * single shared static definition.
 */
using System;

namespace Kouteizu.KZDataSet
{
    class DefA_OPRDES : DefTable
    {
    	internal override DEFTABLE GetDEFTABLE()
    	{
    		return s_defTable;
    	}

        private static readonly DEFTABLE s_defTable = new DEFTABLE
        (
            "A_OPRDES",
            new DEFCOLUMN[]
            {
				new DEFCOLUMN(typeof(Int32), "RN"),
				new DEFCOLUMN(typeof(string), "NAME"),
				new DEFCOLUMN(typeof(string), "DES"),
			}
        );
    }
}
