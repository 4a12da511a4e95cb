/*
 * Declares the A_DBLAYT table layout, a lone string TITLE column, served as one static definition
 * shared by all callers.
 */
namespace Kouteizu.KZDataSet
{
    class DefA_DBLAYT : DefTable
    {
    	internal override DEFTABLE GetDEFTABLE()
    	{
    		return s_defTable;
    	}

        private static readonly DEFTABLE s_defTable = new DEFTABLE
        (
            "A_DBLAYT",
            new DEFCOLUMN[]
            {
				new DEFCOLUMN(typeof(string), "TITLE"),
			}
        );
    }
}
