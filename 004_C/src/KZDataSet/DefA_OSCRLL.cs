/*
 * Defines the A_OSCRLL table as three UPString columns (FRAMEID, TREEID, VIEWID) and two int
 * columns (PAGEFROM, PAGEROW), all defaulting to null, returned through one static DEFTABLE.
 */
using Kouteizu.DataType;
namespace Kouteizu.KZDataSet
{
	class DefA_OSCRLL: DefTable
	{
		static readonly DEFTABLE s_defTable = new DEFTABLE
		(
			"A_OSCRLL",
			new DEFCOLUMN[]
			{
new DEFCOLUMN(typeof(UPString),"FRAMEID",null),
new DEFCOLUMN(typeof(UPString),"TREEID",null),
new DEFCOLUMN(typeof(UPString),"VIEWID",null),
new DEFCOLUMN(typeof(int),"PAGEFROM",null),
new DEFCOLUMN(typeof(int),"PAGEROW",null),
			}
		);
		internal override DEFTABLE GetDEFTABLE()
		{
			return s_defTable;
		}

	}
}
