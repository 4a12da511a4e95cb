/*
 * Declares the A_DBLAYB table layout, one string TITLE column, returned as the same static
 * definition on each call.
 */
namespace Kouteizu.KZDataSet
{
    class DefA_DBLAYB : DefTable
    {
    	internal override DEFTABLE GetDEFTABLE()
    	{
    		return s_defTable;
    	}

        private static readonly DEFTABLE s_defTable = new DEFTABLE
        (
            "A_DBLAYB",
            new DEFCOLUMN[]
            {
				new DEFCOLUMN(typeof(string), "TITLE"),
			}
        );
    }
}
