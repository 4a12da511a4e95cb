// Stand-in for Excel, a host program that is not rebuilt here: a plain object model with the members that
// ExcelHelper and ShapeObject reach by late binding. It keeps what is set and answers from it, and when the
// program makes it visible it writes what the sheet holds to standard output as plain text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Excel
{
	public class Application
	{
		bool visible;

		/// <summary>
		/// Always "16.0" in this stub; Excel reports its own installed version.
		/// </summary>
		public string Version { get { return "16.0"; } }
		public bool ScreenUpdating { get; set; }
		public Workbooks Workbooks { get; private set; }

		public Application()
		{
			Workbooks = new Workbooks();
		}

		public bool Visible
		{
			get { return visible; }
			set
			{
				visible = value;
				if (value)
				{
					foreach (Workbook book in Workbooks.Items)
					{
						Console.Write(book.ActiveSheet.Describe());
					}
				}
			}
		}

		/// <summary>
		/// Only empties the workbook list here, whereas Excel's Quit ends the application.
		/// </summary>
		public void Quit()
		{
			Workbooks.Items.Clear();
		}
	}

	public class Workbooks
	{
		internal readonly List<Workbook> Items = new List<Workbook>();

		public Workbook Add()
		{
			Workbook book = new Workbook();
			Items.Add(book);
			return book;
		}
	}

	public class Workbook
	{
		public Worksheet ActiveSheet { get; private set; }

		public Workbook()
		{
			ActiveSheet = new Worksheet();
		}

		/// <summary>
		/// Does nothing in this stub. Excel closes the workbook, removes it from Workbooks, and
		/// saves first when SaveChanges is true.
		/// </summary>
		public void Close(bool SaveChanges)
		{
		}
	}

	public class Worksheet
	{
		/// <summary>
		/// Fixed at 13.5 in this stub, whereas Excel derives the standard row height from the
		/// standard font.
		/// </summary>
		public const double StandardHeight = 13.5;
		internal readonly Dictionary<int, double> ColumnWidths = new Dictionary<int, double>();
		internal readonly Dictionary<int, double> RowHeights = new Dictionary<int, double>();
		internal readonly SortedDictionary<long, Cell> Cells = new SortedDictionary<long, Cell>();
		internal readonly List<string> Merges = new List<string>();
		internal readonly SortedDictionary<string, Border> Borders = new SortedDictionary<string, Border>();
		internal readonly List<string> Fills = new List<string>();

		public double StandardWidth { get; set; }
		public Columns Columns { get; private set; }
		public Shapes Shapes { get; private set; }
		public PageSetup PageSetup { get; private set; }

		public Worksheet()
		{
			StandardWidth = 8.38;
			Columns = new Columns();
			Shapes = new Shapes();
			PageSetup = new PageSetup();
		}

		public Range Range(string address)
		{
			return new Range(this, address);
		}

		/// <summary>Column width in characters to points: one fixed linear rule.</summary>
		internal static double WidthToPoints(double width)
		{
			return width <= 0 ? 0 : width * 5.25 + 3.75;
		}

		internal double ColumnWidth(int column)
		{
			double width;
			return ColumnWidths.TryGetValue(column, out width) ? width : StandardWidth;
		}

		internal double RowHeight(int row)
		{
			double height;
			return RowHeights.TryGetValue(row, out height) ? height : StandardHeight;
		}

		internal Cell Cell(int row, int column)
		{
			long key = (long)row << 16 | (uint)column;
			Cell cell;
			if (!Cells.TryGetValue(key, out cell))
			{
				cell = new Cell { Address = Excel.Range.ColumnName(column) + row };
				Cells.Add(key, cell);
			}
			return cell;
		}

		internal string Describe()
		{
			StringBuilder sb = new StringBuilder("Excel stand-in: sheet\n");
			sb.Append("column widths:");
			foreach (KeyValuePair<int, double> w in ColumnWidths.OrderBy(p => p.Key))
			{
				sb.AppendFormat(CultureInfo.InvariantCulture, " {0}={1}", Excel.Range.ColumnName(w.Key), w.Value);
			}
			sb.Append("\nrow heights:");
			foreach (KeyValuePair<int, double> h in RowHeights.OrderBy(p => p.Key))
			{
				sb.AppendFormat(CultureInfo.InvariantCulture, " {0}={1}", h.Key, h.Value);
			}
			sb.Append("\n");
			foreach (Cell cell in Cells.Values)
			{
				sb.Append(cell.Describe());
			}
			foreach (string merge in Merges)
			{
				sb.Append("merge ").Append(merge).Append("\n");
			}
			foreach (Border border in Borders.Values)
			{
				sb.AppendFormat("border {0} edge={1} style={2} weight={3} color={4}\n", border.Address, border.Index, border.LineStyle, border.Weight, border.ColorIndex);
			}
			foreach (string fill in Fills)
			{
				sb.Append("fill ").Append(fill).Append("\n");
			}
			foreach (Shape shape in Shapes.Items)
			{
				shape.Describe(sb, "");
			}
			sb.AppendFormat("page setup: orientation={0} paper={1} zoom={2} pages={3}x{4}\n",
				PageSetup.Orientation, PageSetup.PaperSize, PageSetup.Zoom, PageSetup.FitToPagesWide, PageSetup.FitToPagesTall);
			return sb.ToString();
		}
	}

	public class Columns
	{
		public int Count { get { return 16384; } }
	}

	public class PageSetup
	{
		public int Orientation { get; set; }
		public int PaperSize { get; set; }
		public object Zoom { get; set; }
		public object FitToPagesWide { get; set; }
		public object FitToPagesTall { get; set; }
	}

	internal class Cell
	{
		internal string Address;
		internal object Value2;
		internal double FontSize;
		internal int HorizontalAlignment;
		internal int VerticalAlignment;

		internal string Describe()
		{
			return Value2 == null ? "" : string.Format(CultureInfo.InvariantCulture, "cell {0} \"{1}\"{2}\n", Address, Value2,
				FontSize != 0 ? " size=" + FontSize : "");
		}
	}
}
