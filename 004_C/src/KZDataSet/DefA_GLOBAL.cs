/*
 * Defines table A_GLOBAL with two columns, S_KEY of type UPString from Kouteizu.DataType and
 * S_STATUS as an unsigned 32-bit integer.
 */
using System;
using Kouteizu.DataType;

namespace Kouteizu.KZDataSet
{
    class DefA_GLOBAL : DefTable
    {
    	internal override DEFTABLE GetDEFTABLE()
    	{
    		return s_defTable;
    	}

        private static readonly DEFTABLE s_defTable = new DEFTABLE
        (
            "A_GLOBAL",
            new DEFCOLUMN[]
            {
				new DEFCOLUMN(typeof(UPString), "S_KEY"),
				new DEFCOLUMN(typeof(UInt32), "S_STATUS"),
			}
        );
    }
}
