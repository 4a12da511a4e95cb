/*
 * Builds DataTables from table definitions. Each DefTable subclass returns a DEFTABLE naming the
 * table and listing its DEFCOLUMNs. CreateTables adds one table per definition, with typed columns
 * and any default values, in array order.
 */
using System;
using System.Data;

namespace Kouteizu.KZDataSet
{
	/// <summary>
	/// 列定義。型、列名、既定値。
	/// </summary>
	internal class DEFCOLUMN
	{
		internal readonly Type type;
		internal readonly string name;
		/// <summary>
		/// Null means the column gets no default.
		/// </summary>
		internal readonly object defaultValue;

		internal DEFCOLUMN(Type type, string name)
			: this(type, name, null)
		{
		}

		internal DEFCOLUMN(Type type, string name, object defaultValue)
		{
			this.type = type;
			this.name = name;
			this.defaultValue = defaultValue;
		}
	}

	/// <summary>
	/// 表定義。表名と列定義の並び。
	/// </summary>
	internal class DEFTABLE
	{
		internal readonly string name;
		internal readonly DEFCOLUMN[] columns;

		internal DEFTABLE(string name, DEFCOLUMN[] columns)
		{
			this.name = name;
			this.columns = columns;
		}
	}

	/// <summary>
	/// 表定義クラスの基底。
	/// </summary>
	internal abstract class DefTable
	{
		internal abstract DEFTABLE GetDEFTABLE();
	}

	internal static class DefDataSet
	{
		/// <summary>
		/// 表定義ごとに DataTable を作り、データセットに加える。
		/// </summary>
		internal static void CreateTables(DataSet ds, DefTable[] defTables)
		{
			foreach (DefTable def in defTables)
			{
				DEFTABLE defTable = def.GetDEFTABLE();
				// DataTableCollection.Add throws DuplicateNameException for a name already in the
				// set, so table names must be unique across the definitions and any existing
				// tables.
				DataTable table = ds.Tables.Add(defTable.name);
				foreach (DEFCOLUMN defColumn in defTable.columns)
				{
					DataColumn column = table.Columns.Add(defColumn.name, defColumn.type);
					object defaultValue = defColumn.defaultValue;
					if (defaultValue == null)
					{
						continue;
					}
					// Types from the System namespace (int, string, DateTime and the like) use
					// DataColumn.DefaultValue. Other types get their default from a TableNewRow
					// handler. The column and value are declared inside the loop, so each handler
					// captures its own pair, and the same value object is placed into every new
					// row.
					if (defColumn.type.Namespace == "System")
					{
						column.DefaultValue = defaultValue;
					}
					else
					{
						// UPString などの既定値は、WriteXml のスキーマに書けないので、新しい行を作るときに入れる。
						table.TableNewRow += delegate(object sender, DataTableNewRowEventArgs e) { e.Row[column] = defaultValue; };
					}
				}
			}
		}
	}
}
