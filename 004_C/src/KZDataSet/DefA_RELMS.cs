/*
 * Defines A_RELMS as two UPString columns, S_STORED_OBJID then S_STORED_NODEID, with null
 * defaults, returned as one static DEFTABLE.
 */
using Kouteizu.DataType;
namespace Kouteizu.KZDataSet
{
	class DefA_RELMS: DefTable
	{
		static readonly DEFTABLE s_defTable = new DEFTABLE
		(
			"A_RELMS",
			new DEFCOLUMN[]
			{
new DEFCOLUMN(typeof(UPString),"S_STORED_OBJID",null),
new DEFCOLUMN(typeof(UPString),"S_STORED_NODEID",null),
			}
		);
		internal override DEFTABLE GetDEFTABLE()
		{
			return s_defTable;
		}

	}
}
