/*
 * Defines table A_DNOD3 as seven string columns: a code, a description and five note fields. The
 * definition is built once and shared.
 */
namespace Kouteizu.KZDataSet
{
    class DefA_DNOD3 : DefTable
    {
    	internal override DEFTABLE GetDEFTABLE()
    	{
    		return s_defTable;
    	}

        /// <summary>
        /// Every GetDEFTABLE call hands back this single readonly instance rather than building a
        /// new one.
        /// </summary>
        private static readonly DEFTABLE s_defTable = new DEFTABLE
        (
            "A_DNOD3",
            new DEFCOLUMN[]
            {
				new DEFCOLUMN(typeof(string), "CODE"),
				new DEFCOLUMN(typeof(string), "DES"),
				new DEFCOLUMN(typeof(string), "NOTE1"),
				new DEFCOLUMN(typeof(string), "NOTE2"),
				new DEFCOLUMN(typeof(string), "NOTE3"),
				new DEFCOLUMN(typeof(string), "NOTE4"),
				new DEFCOLUMN(typeof(string), "NOTE5"),
			}
        );
    }
}
