/*
 * Defines table A_DA with a single string column, TITLE, exposed through the DefTable GetDEFTABLE
 * override.
 */
namespace Kouteizu.KZDataSet
{
    class DefA_DA : DefTable
    {
    	internal override DEFTABLE GetDEFTABLE()
    	{
    		return s_defTable;
    	}

        private static readonly DEFTABLE s_defTable = new DEFTABLE
        (
            "A_DA",
            new DEFCOLUMN[]
            {
				new DEFCOLUMN(typeof(string), "TITLE"),
			}
        );
    }
}
