using System;
using System.Configuration;
using System.Runtime.InteropServices;
using ExcelConstants;
using Microsoft.VisualBasic;

namespace AppExcelBarchart
{
	/// <summary>
	/// Excel を遅延バインディングで操作するクラスです。
	/// </summary>
	/// <remarks>
	/// Excel は ProgID "Excel.Application" で起動します。appSettings の "ExcelApplicationType" に .NET の型名があれば、
	/// 代わりにその型を生成します (COM のない環境で Excel の代役を使うため)。
	/// </remarks>
	public class ExcelHelper
	{
		private object xlApp;		// Application
		private object xlBook;		// Workbook
		private object xlSheet;		// Worksheet

		/// <summary>
		/// Excel を起動し、新しいブックを作成するコンストラクタです。
		/// </summary>
		public ExcelHelper()
		{
			string typeName = ConfigurationManager.AppSettings["ExcelApplicationType"];
			// Both lookups are told to throw, so a missing ProgID or type name ends construction
			// with an exception rather than a null type.
			Type type = string.IsNullOrEmpty(typeName) ? Type.GetTypeFromProgID("Excel.Application", true) : Type.GetType(typeName, true);
			xlApp = Activator.CreateInstance(type);
			// Workbooks.Add makes the new book the active one, so ActiveSheet is its first sheet.
			// Every Range call below targets that sheet.
			xlBook = Interaction.CallByName(Get(xlApp, "Workbooks"), "Add", CallType.Method);
			xlSheet = Get(xlBook, "ActiveSheet");
		}

		private static object Get(object obj, string name, params object[] args)
		{
			return Interaction.CallByName(obj, name, CallType.Get, args);
		}

		private static void Set(object obj, string name, object value)
		{
			// CallType.Let assigns a value; everything set through this helper is a plain value,
			// not an object reference.
			Interaction.CallByName(obj, name, CallType.Let, value);
		}

		private object Range(string range)
		{
			return Get(xlSheet, "Range", range);
		}

		public object GetAppObject()
		{
			return xlApp;
		}

		public object GetSheetObject()
		{
			return xlSheet;
		}

		/// <summary>
		/// 画面更新と表示を設定します。
		/// </summary>
		public void SetStatus(bool screenUpdating, bool visible)
		{
			Set(xlApp, "ScreenUpdating", screenUpdating);
			Set(xlApp, "Visible", visible);
		}

		public int GetColumnsCount()
		{
			return Convert.ToInt32(Get(Get(xlSheet, "Columns"), "Count"));
		}

		/// <summary>
		/// シートの標準の列幅を返します。
		/// </summary>
		public double GetColumnWidth()
		{
			return Convert.ToDouble(Get(xlSheet, "StandardWidth"));
		}

		public void SetColumnWidth(double width)
		{
			Set(xlSheet, "StandardWidth", width);
		}

		public double GetColumnWidth(string range)
		{
			return Convert.ToDouble(Get(Range(range), "ColumnWidth"));
		}

		public void SetColumnWidth(string range, double width)
		{
			Set(Range(range), "ColumnWidth", width);
		}

		/// <summary>
		/// 範囲の幅をポイントで返します。
		/// </summary>
		public double GetWidth(string range)
		{
			return Convert.ToDouble(Get(Range(range), "Width"));
		}

		public double GetRowHeight(string range)
		{
			return Convert.ToDouble(Get(Range(range), "RowHeight"));
		}

		public void SetRowHeight(string range, double height)
		{
			Set(Range(range), "RowHeight", height);
		}

		public void SetValue2(string range, string text)
		{
			Set(Range(range), "Value2", text);
		}

		public void SetValuePosition(string range, ValuePosition horizontal, ValuePosition vertical)
		{
			object r = Range(range);
			Set(r, "HorizontalAlignment", horizontal);
			Set(r, "VerticalAlignment", vertical);
		}

		public void MergeCells(string range)
		{
			Interaction.CallByName(Range(range), "Merge", CallType.Method);
		}

		public void SetFontSize(string range, double size)
		{
			Set(Get(Range(range), "Font"), "Size", size);
		}

		public void SetBackColor(string range, int colorIndex)
		{
			Set(Get(Range(range), "Interior"), "ColorIndex", colorIndex);
		}

		public void SetLine(string range, LineIndex index, LineStyle style, LineWeight weight, LineColor color)
		{
			object border = Get(Get(Range(range), "Borders"), "Item", index);
			Set(border, "LineStyle", style);
			Set(border, "Weight", weight);
			Set(border, "ColorIndex", color);
		}

		/// <summary>
		/// 名前で指定したオートシェイプをグループ化し、そのグループを返します。
		/// </summary>
		public ShapeObject GroupShapes(object[] shapeNames)
		{
			// The names array is wrapped in an outer array so CallByName passes it as one argument
			// to Shapes.Range. Otherwise it would be spread over several parameters.
			object shapeRange = Interaction.CallByName(Get(xlSheet, "Shapes"), "Range", CallType.Method, new object[] { shapeNames });
			// This constructor only reads the version; the group object is attached on the next
			// line.
			ShapeObject group = new ShapeObject(this);
			group.SetShapeObject(Interaction.CallByName(shapeRange, "Group", CallType.Method));
			return group;
		}

		/// <summary>
		/// 印刷の向き、用紙、拡大縮小 (false ならページ数に合わせる)、横と縦のページ数を設定します。
		/// </summary>
		public void PageSetup(XlPageOrientation orientation, XlPaperSize paperSize, bool zoom, int pagesWide, int pagesTall)
		{
			object pageSetup = Get(xlSheet, "PageSetup");
			Set(pageSetup, "Orientation", orientation);
			Set(pageSetup, "PaperSize", paperSize);
			// Zoom must be false for FitToPagesWide and FitToPagesTall to take effect.
			Set(pageSetup, "Zoom", zoom);
			Set(pageSetup, "FitToPagesWide", pagesWide);
			Set(pageSetup, "FitToPagesTall", pagesTall);
		}

		/// <summary>
		/// Excel への参照を解放します。Excel は開いたまま残ります。
		/// </summary>
		public void Release()
		{
			// Child objects are released before their parents. Objects that are not COM objects,
			// such as an instance of the appSettings type, are skipped.
			foreach (object obj in new object[] { xlSheet, xlBook, xlApp })
			{
				if (obj != null && Marshal.IsComObject(obj))
				{
					Marshal.ReleaseComObject(obj);
				}
			}
			// Clearing the fields makes a second call do nothing.
			xlSheet = xlBook = xlApp = null;
		}

		/// <summary>
		/// 描画の途中で失敗したとき、作りかけのブックを保存せずに閉じ、Excel を終了します。
		/// </summary>
		public void ExceptionRelease()
		{
			// This uses xlBook and xlApp, so it must run before Release clears them. Close(false)
			// closes the book without saving and without asking.
			Interaction.CallByName(xlBook, "Close", CallType.Method, false);
			Interaction.CallByName(xlApp, "Quit", CallType.Method);
		}
	}
}
