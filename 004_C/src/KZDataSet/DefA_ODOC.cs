/*
 * Defines the A_ODOC table: a title, five int UNIT_ columns, three DateTime columns and two
 * UPString prefix columns, all held in one static DEFTABLE returned by GetDEFTABLE.
 */
using System;
using Kouteizu.DataType;
namespace Kouteizu.KZDataSet
{
	class DefA_ODOC: DefTable
	{
		/// <summary>
		/// The UNIT_ columns carry integer defaults of 5, 1440, 0, 1440 and 1440 in the order
		/// listed. The DateTime columns default to null, and the prefix columns default to UPString
		/// values built from "OBJID_" and "NODEID_".
		/// </summary>
		static readonly DEFTABLE s_defTable = new DEFTABLE
		(
			"A_ODOC",
			new DEFCOLUMN[]
			{
new DEFCOLUMN(typeof(string),"PROTTL_TITLE",null),
new DEFCOLUMN(typeof(int),"UNIT_CAL",5),
new DEFCOLUMN(typeof(int),"UNIT_DU",1440),
new DEFCOLUMN(typeof(int),"UNIT_PROGRESS",0),
new DEFCOLUMN(typeof(int),"UNIT_RSRC",1440),
new DEFCOLUMN(typeof(int),"UNIT_CAPACITY",1440),
new DEFCOLUMN(typeof(DateTime),"EDIT_FROM",null),
new DEFCOLUMN(typeof(DateTime),"EDIT_UNTIL",null),
new DEFCOLUMN(typeof(DateTime),"PRJ_START",null),
new DEFCOLUMN(typeof(UPString),"DEFAULT_STORED_OBJID_PREFIX",new UPString("OBJID_")),
new DEFCOLUMN(typeof(UPString),"DEFAULT_STORED_NODEID_PREFIX",new UPString("NODEID_")),
			}
		);
		internal override DEFTABLE GetDEFTABLE()
		{
			return s_defTable;
		}

	}
}
