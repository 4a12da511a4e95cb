/*
 * Describes the A_NODE5 table as 41 ordered columns with types and defaults, identical to the
 * A_NODE1 layout apart from the table name. The columns are held in one static DEFTABLE built when
 * the class is first used, and the GetDEFTABLE override is the path by which callers reach it.
 */
using System;
using Kouteizu.DataType;
namespace Kouteizu.KZDataSet
{
	class DefA_NODE5: DefTable
	{
		/// <summary>
		/// Defaults are 1 for SHOW_CODE, SHOW_DES and SHOW_NOTE1 to SHOW_NOTE10 and null for the
		/// other 29 columns. The URL columns come in five pairs, each display-name column placed
		/// directly before its URL column.
		/// </summary>
		static readonly DEFTABLE s_defTable = new DEFTABLE
		(
			"A_NODE5",
			new DEFCOLUMN[]
			{
new DEFCOLUMN(typeof(UPString),"S_STORED_NODEID",null),
new DEFCOLUMN(typeof(UPString),"S_CODE",null),
new DEFCOLUMN(typeof(string),"S_DES",null),
new DEFCOLUMN(typeof(UInt32),"S_STATUS",null),
new DEFCOLUMN(typeof(string),"S_NOTE1",null),
new DEFCOLUMN(typeof(string),"S_NOTE2",null),
new DEFCOLUMN(typeof(string),"S_NOTE3",null),
new DEFCOLUMN(typeof(string),"S_NOTE4",null),
new DEFCOLUMN(typeof(string),"S_NOTE5",null),
new DEFCOLUMN(typeof(string),"S_NOTE6",null),
new DEFCOLUMN(typeof(string),"S_NOTE7",null),
new DEFCOLUMN(typeof(string),"S_NOTE8",null),
new DEFCOLUMN(typeof(string),"S_NOTE9",null),
new DEFCOLUMN(typeof(string),"S_NOTE10",null),
new DEFCOLUMN(typeof(string),"S_PRIVATE",null),
new DEFCOLUMN(typeof(UInt32),"READONLY_FIELDS",null),
new DEFCOLUMN(typeof(int),"S_NODE_DEPTH",null),
new DEFCOLUMN(typeof(int),"S_DES_DIRECTION",null),
new DEFCOLUMN(typeof(int),"SHOW_CODE",1),
new DEFCOLUMN(typeof(int),"SHOW_DES",1),
new DEFCOLUMN(typeof(int),"SHOW_NOTE1",1),
new DEFCOLUMN(typeof(int),"SHOW_NOTE2",1),
new DEFCOLUMN(typeof(int),"SHOW_NOTE3",1),
new DEFCOLUMN(typeof(int),"SHOW_NOTE4",1),
new DEFCOLUMN(typeof(int),"SHOW_NOTE5",1),
new DEFCOLUMN(typeof(int),"SHOW_NOTE6",1),
new DEFCOLUMN(typeof(int),"SHOW_NOTE7",1),
new DEFCOLUMN(typeof(int),"SHOW_NOTE8",1),
new DEFCOLUMN(typeof(int),"SHOW_NOTE9",1),
new DEFCOLUMN(typeof(int),"SHOW_NOTE10",1),
new DEFCOLUMN(typeof(string),"S_PRIVATE2",null),
new DEFCOLUMN(typeof(string),"S_URL_DISPLAY_NAME1",null),
new DEFCOLUMN(typeof(string),"S_URL_URL1",null),
new DEFCOLUMN(typeof(string),"S_URL_DISPLAY_NAME2",null),
new DEFCOLUMN(typeof(string),"S_URL_URL2",null),
new DEFCOLUMN(typeof(string),"S_URL_DISPLAY_NAME3",null),
new DEFCOLUMN(typeof(string),"S_URL_URL3",null),
new DEFCOLUMN(typeof(string),"S_URL_DISPLAY_NAME4",null),
new DEFCOLUMN(typeof(string),"S_URL_URL4",null),
new DEFCOLUMN(typeof(string),"S_URL_DISPLAY_NAME5",null),
new DEFCOLUMN(typeof(string),"S_URL_URL5",null),
			}
		);
		/// <summary>
		/// No per-call work: the static definition is returned as it stands.
		/// </summary>
		internal override DEFTABLE GetDEFTABLE()
		{
			return s_defTable;
		}

	}
}
