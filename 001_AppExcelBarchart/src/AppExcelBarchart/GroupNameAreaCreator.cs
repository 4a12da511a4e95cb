/*
 * Writes the description of each barchart row's node as a text box in the group-name area, placing
 * deeper tree levels in columns further right. It uses TreeNodeIterator over the WBS tree for the
 * condition's period, so its rows follow the same rows as the rest of the chart. It records the
 * rightmost text edge in the shared icond.
 */
using System;
using System.Windows.Forms;
using Kouteizu.Commands;
using Kouteizu.Network;
using Kouteizu.NetworkCommand;

namespace AppExcelBarchart
{
	/// <summary>
	/// GroupName部に、バーチャートの各行のノード名をツリーの階層ごとの列に書き込むクラス
	/// </summary>
	internal class GroupNameAreaCreator
	{
		private readonly ExcelHelper helper;
		private readonly INTERNAL_CONDITION icond;
		private readonly Settings settings;

		internal GroupNameAreaCreator(ExcelHelper helper, INTERNAL_CONDITION icond, Settings settings)
		{
			this.helper = helper;
			this.icond = icond;
			this.settings = settings;
		}

		internal void CreateGroupNameArea(KZDocument doc)
		{
			TreeNodeIterator iter = new TreeNodeIterator(doc, TREEID.WBS, icond.DateFrom, icond.DateTo);
			int excelTreeRow = 0;
			// The row counter advances in the loop header, so a node skipped for having no text
			// still uses up its row and later rows stay aligned.
			for (TreeNode node = iter.First(); node != null; node = iter.Next(), excelTreeRow++)
			{
				string text = ((NodeTag)node.Tag).S_DES;
				if (string.IsNullOrEmpty(text))
				{
					continue;
				}
				// 階層は GetMaxNodeDepth と同じく数える。1列目は No. の列
				int level = KZCommand.IsGroupNode(node) ? node.Level : node.Level - 1;
				// Math.Max keeps every name at least one column right of the area's left column.
				// For example, a non-group node at Level 1 gives level 0, which is raised to 1.
				int col = icond._GroupNameArea_ExcelCell.Left + Math.Max(level, 1);
				// The left edge is the area's X plus the width that helper reports for columns A
				// through col-1.
				double ptLeft = icond._GroupNameArea_TopLeft.X + helper.GetWidth("A:" + CExcelBarchart.IndexToColumnString(col - 1));
				// Starts one PointsPerPixel below the top of the row's point position.
				double ptTop = icond.BarchartRowToPt(excelTreeRow) + icond.PointsPerPixel;

				ShapeObject textbox = new ShapeObject(helper, TextBoxOrientation.Horizontal, settings.appSettings.FontName, ptLeft, ptTop, 10.0, 10.0);
				textbox.SetText(text);
				textbox.SetFontSize(10.0);
				textbox.PublicTextBoxSetting(false, settings.appSettings.FontName, icond.PointsPerPixel);
				// Keeps the largest right edge seen over all text boxes in icond, not per row.
				icond._ptGroupNameArea_TextRightMax = Math.Max(icond._ptGroupNameArea_TextRightMax, ptLeft + textbox.GetWidth());
			}
		}
	}
}
