/*
 * Drives ExcelHelper and ShapeObject the way the frame and bar drawing code does. It sets widths,
 * merged values, borders and fills, then adds a rectangle, a line, a text box and a group. It
 * checks both the values read back and the text listing that SetStatus(true, true) writes to
 * Console.Out. The collection attribute keeps this class from running in parallel with other
 * classes that swap Console.Out or XDG_CONFIG_HOME.
 */
using System;
using System.Drawing;
using System.IO;
using AppExcelBarchart;
using ExcelConstants;
using Xunit;

namespace Kouteizu.Tests
{
	[Collection("Console and XDG_CONFIG_HOME")]
	public class ExcelHelperTests
	{
		[Fact]
		public void HelperAndShapesPutASheetTogether()
		{
			ExcelHelper helper = new ExcelHelper();
			// Status stays off while the sheet is built; the later SetStatus(true, true) call is
			// what prints the listing.
			helper.SetStatus(false, false);

			// FrameCreator のように: 幅、値、結合、罫線、背景色
			helper.SetColumnWidth("A:B", 2);
			Assert.Equal(2.0, helper.GetColumnWidth("B:B"));
			// Range widths add up per column: with A and B both at 2, A:B is twice A:A, compared
			// to six decimal places.
			Assert.Equal(2 * helper.GetWidth("A:A"), helper.GetWidth("A:B"), 6);
			// Column C keeps its default width, which must be wider than the 2 set on A and B.
			Assert.True(helper.GetWidth("C:C") > helper.GetWidth("A:A"));
			helper.SetRowHeight("3:4", 20);
			Assert.Equal(20.0, helper.GetRowHeight("4:4"));
			helper.MergeCells("A1:B1");
			helper.SetValue2("A1:B1", "4月");
			helper.SetFontSize("A1:B1", 10d);
			helper.SetBackColor("A3:A40", 38);
			helper.SetLine("A1:B4", LineIndex.xlEdgeBottom, LineStyle.xlContinuous, LineWeight.xlThick, LineColor.xlAutomatic);

			// BarCreator のように: 矩形、線、テキストボックス、グループ化
			ShapeObject rect = new ShapeObject(helper, 1, 10, 20, 30, 6);
			rect.ActivityBarRectangleSetting(Color.Black, Color.FromArgb(0x12, 0x34, 0x56));
			// The line runs from x 40 back to x 10, yet its width is 30 and the listing shows
			// left=10, so the shape is stored from its leftmost end.
			ShapeObject line = new ShapeObject(helper, 40, 23, 10, 23);
			Assert.Equal(30.0, line.GetWidth());
			ShapeObject text = new ShapeObject(helper, TextBoxOrientation.Horizontal, new Font(FontFamily.GenericSansSerif, 9), 10, 30, 10, 10);
			text.SetText("掘削");
			text.SetFontSize(9);
			text.TempTextBoxSetting(new Font(FontFamily.GenericSansSerif, 9), 0.75);
			Assert.Equal("掘削", text.GetText());
			Assert.Equal(9.0, text.GetFontSize());
			// Members are grouped by name; the group's top of 20 matches the rectangle's top.
			ShapeObject group = helper.GroupShapes(new object[] { rect.GetName(), line.GetName(), text.GetName() });
			Assert.Equal(20.0, group.GetTop());
			helper.PageSetup(XlPageOrientation.xlLandscape, XlPaperSize.xlPaperA3, false, 1, 1);

			StringWriter sheet = new StringWriter();
			TextWriter stdout = Console.Out;
			Console.SetOut(sheet);
			// Console.Out is restored in finally so that a failing SetStatus cannot leave later
			// tests writing into this StringWriter.
			try
			{
				helper.SetStatus(true, true);
			}
			finally
			{
				Console.SetOut(stdout);
			}
			// The helper is released before the captured listing is read.
			helper.Release();
			string shown = sheet.ToString();
			Assert.Contains("column widths: A=2 B=2\n", shown);
			Assert.Contains("cell A1 \"4月\" size=10\n", shown);
			Assert.Contains("merge A1:B1\n", shown);
			Assert.Contains("border A1:B4 edge=9 style=1 weight=4 color=-4105\n", shown);
			Assert.Contains("fill A3:A40 colorIndex=38\n", shown);
			// Shapes are numbered in creation order, so the group made after three members is
			// Group 4; its members are listed two spaces deeper beneath it.
			Assert.Contains("shape Group 4 left=10 top=20 width=30", shown);
			// FromArgb(0x12, 0x34, 0x56) appears as fill=#123456, and the black outline appears as
			// line=#000000.
			Assert.Contains("  shape Rectangle 1 left=10 top=20 width=30 height=6 fill=#123456 line=#000000\n", shown);
			Assert.Contains("  shape Line 2 left=10 top=23 width=30 height=0", shown);
			Assert.Contains("text=\"掘削\"", shown);
			Assert.Contains("page setup: orientation=2 paper=8 zoom=False pages=1x1\n", shown);
		}
	}
}
