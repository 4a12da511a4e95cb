// Stand-in for Excel (a host program, not rebuilt): ranges of the sheet, addressed as "A1", "A1:C3", "B:D" or "1:4".
using System;
using System.Globalization;

namespace Excel
{
	public class Range
	{
		const int MaxRow = 1048576;
		readonly Worksheet sheet;
		readonly string address;
		readonly int row1, column1, row2, column2;

		internal Range(Worksheet sheet, string address)
		{
			this.sheet = sheet;
			this.address = address;
			string[] parts = address.Split(':');
			Parse(parts[0], out row1, out column1, 1, 1);
			Parse(parts[parts.Length - 1], out row2, out column2, MaxRow, sheet.Columns.Count);
		}

		static void Parse(string part, out int row, out int column, int wholeRow, int wholeColumn)
		{
			int i = 0;
			column = 0;
			while (i < part.Length && char.IsLetter(part[i]))
			{
				column = column * 26 + char.ToUpperInvariant(part[i++]) - 'A' + 1;
			}
			row = i < part.Length ? int.Parse(part.Substring(i), CultureInfo.InvariantCulture) : wholeRow;
			if (column == 0)
			{
				column = wholeColumn;
			}
		}

		internal static string ColumnName(int column)
		{
			string name = "";
			for (; column > 0; column = (column - 1) / 26)
			{
				name = (char)('A' + (column - 1) % 26) + name;
			}
			return name;
		}

		Cell First
		{
			get { return sheet.Cell(row1, column1); }
		}

		/// <summary>A value goes into the range's first cell, as a merged range shows it.</summary>
		public object Value2
		{
			get { return First.Value2; }
			// Writes only the first cell in this stub, whereas Excel puts a single value into
			// every cell of a multi-cell range.
			set { First.Value2 = value; }
		}

		public double ColumnWidth
		{
			// Returns the first column's width, whereas Excel returns null when the columns of the
			// range differ in width.
			get { return sheet.ColumnWidth(column1); }
			set
			{
				for (int c = column1; c <= column2; c++)
				{
					sheet.ColumnWidths[c] = value;
				}
			}
		}

		public double Width
		{
			get
			{
				double points = 0;
				for (int c = column1; c <= column2; c++)
				{
					points += Worksheet.WidthToPoints(sheet.ColumnWidth(c));
				}
				return points;
			}
		}

		public double RowHeight
		{
			get { return sheet.RowHeight(row1); }
			set
			{
				for (int r = row1; r <= row2; r++)
				{
					sheet.RowHeights[r] = value;
				}
			}
		}

		public int HorizontalAlignment
		{
			get { return First.HorizontalAlignment; }
			// Only the first cell takes the setting here, as with VerticalAlignment and Font.Size;
			// Excel applies it to every cell of the range.
			set { First.HorizontalAlignment = value; }
		}

		public int VerticalAlignment
		{
			get { return First.VerticalAlignment; }
			set { First.VerticalAlignment = value; }
		}

		public void Merge()
		{
			sheet.Merges.Add(address);
		}

		public Font Font
		{
			get { return new Font(First); }
		}

		public Interior Interior
		{
			get { return new Interior(sheet, address); }
		}

		public Borders Borders
		{
			get { return new Borders(sheet, address); }
		}
	}

	public class Font
	{
		readonly Cell cell;

		internal Font(Cell cell)
		{
			this.cell = cell;
		}

		public double Size
		{
			get { return cell.FontSize; }
			set { cell.FontSize = value; }
		}
	}

	public class Interior
	{
		readonly Worksheet sheet;
		readonly string address;

		internal Interior(Worksheet sheet, string address)
		{
			this.sheet = sheet;
			this.address = address;
		}

		public int ColorIndex
		{
			set { sheet.Fills.Add(address + " colorIndex=" + value); }
		}
	}

	public class Borders
	{
		readonly Worksheet sheet;
		readonly string address;

		internal Borders(Worksheet sheet, string address)
		{
			this.sheet = sheet;
			this.address = address;
		}

		public Border Item(int index)
		{
			string key = address + " " + index;
			Border border;
			if (!sheet.Borders.TryGetValue(key, out border))
			{
				border = new Border { Address = address, Index = index };
				sheet.Borders.Add(key, border);
			}
			return border;
		}
	}

	public class Border
	{
		internal string Address;
		internal int Index;

		public int LineStyle { get; set; }
		public int Weight { get; set; }
		public int ColorIndex { get; set; }
	}
}
