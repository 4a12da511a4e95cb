/*
 * Draws the fixed background of a gantt chart sheet through an ExcelHelper, taking every position
 * from the INTERNAL_CONDITION layout. CreateBackground runs three stages in order: the calendar
 * header, then the frame and grid lines, then the title, number and plan/actual label cells. The
 * calendar header puts the year in row 1, the month in row 2, the day number in row 3 and the
 * weekday in row 4, with one column per day. The barchart area's Right and Bottom bounds are
 * treated as exclusive, so the last drawn day column is Right - 1. The column just left of the
 * barchart area holds the header labels.
 */
using System;
using KZCalendar;
using ExcelConstants;

namespace AppExcelBarchart
{
	/// <summary>
	/// ガントチャートの罫線等を作成するクラス
	/// </summary>
	class FrameCreator
	{
		private readonly ExcelHelper helper;
        /// <summary>
        /// Supplies the area bounds, the date range, the day count and the date-to-column mapping
        /// that every method reads; the methods here only read it.
        /// </summary>
        private readonly INTERNAL_CONDITION icond;

		public FrameCreator(ExcelHelper helper, INTERNAL_CONDITION icond)
		{
			this.helper = helper;
            this.icond = icond;
        }

		internal void CreateBackground()
		{
			this.CreateCalendarArea();
			this.DrawLines();
			this.CreateRemarksAreas();
		}

		private void CreateCalendarArea()
		{
            int constColFrom = this.icond._BarchartArea_ExcelCell.Left;
			int constColTo = this.icond._BarchartArea_ExcelCell.Right;

            this.CreateWeekAndDayLine(constColFrom, constColTo);
			this.CreateMonthLine(constColFrom, constColTo);
			this.CreateYearLine(constColFrom, constColTo);

			// Draws a thick left edge on the label column across the four header rows.
			this.helper.SetLine(
				ToColumnString(constColFrom - 1) + "1:" + ToColumnString(constColFrom - 1) + "4",
				LineIndex.xlEdgeLeft,
				LineStyle.xlContinuous,
				LineWeight.xlThick,
				LineColor.xlAutomatic);
		}

		private void CreateWeekAndDayLine(int constColFrom, int constColTo)
		{
			COneCalendar cc = this.icond.GetBackgroundCalendar();

			DateTime currentDay = this.icond.DateFrom;
			// Day i is written to column constColFrom + i, with its day number in row 3 and its
			// weekday in row 4.
			for (int iDayCount = 0; iDayCount < this.icond.Days; iDayCount++)
			{
				int col = constColFrom + iDayCount;

				this.helper.SetValue2(ToColumnString(col) + "3", currentDay.Day.ToString());
				this.helper.SetValuePosition(ToColumnString(col) + "3", ValuePosition.xlCenter, ValuePosition.xlCenter);
				this.helper.SetValuePosition(ToColumnString(col) + "4", ValuePosition.xlCenter, ValuePosition.xlCenter);
				this.helper.SetValue2(ToColumnString(col) + "4", GetWeekString(currentDay));

				DateTime nextDay = currentDay.AddDays(1);
				// When the background calendar counts zero time from this day's start to the next
				// day's start, the day column is shaded with color index 38 from row 3 down to the
				// last image row.
				if (cc.TimeMinusTime(nextDay.Ticks, currentDay.Ticks) == 0)
				{
					this.helper.SetBackColor(ToColumnString(col) + "3:" + ToColumnString(col) + this.icond._ImageExcelRowCount, 38);
				}

				currentDay = nextDay;
			}

			// An inside-vertical border needs a range more than one column wide, so this step is
			// skipped when the day area is a single column.
			if (constColFrom != constColTo - 1)
			{
				this.helper.SetLine(
					ToColumnString(constColFrom) + "3:" + ToColumnString(constColTo - 1) + this.icond._ImageExcelRowCount,
					LineIndex.xlInsideVertical,
					LineStyle.xlContinuous,
					LineWeight.xlThin,
					LineColor.xlAutomatic);
			}

			// Draws a thin line under the day-number row, from the label column to the last day
			// column.
			this.helper.SetLine(
				ToColumnString( constColFrom - 1) + "3:" + ToColumnString(constColTo - 1) + "3",
				LineIndex.xlEdgeBottom,
				LineStyle.xlContinuous,
				LineWeight.xlThin,
				LineColor.xlAutomatic);

			// The header labels go in the label column; each range is a single cell written as
			// From:To.
			this.helper.SetValue2(ToColumnString(constColFrom - 1) + "3:" + ToColumnString( constColFrom - 1) + "3", "日");
			this.helper.SetValue2(ToColumnString(constColFrom - 1) + "4:" + ToColumnString( constColFrom - 1) + "4", "曜日");
		}

		/// <summary>
		/// Maps the day of week to its one-character name; Sunday gives the same character as the
		/// row-3 label. The default branch is reached only for values outside the seven DayOfWeek
		/// members.
		/// </summary>
		private static string GetWeekString(DateTime d)
		{
			switch (d.DayOfWeek)
			{
				case DayOfWeek.Sunday:
					return "日";
				case DayOfWeek.Monday:
					return "月";
				case DayOfWeek.Tuesday:
					return "火";
				case DayOfWeek.Wednesday:
					return "水";
				case DayOfWeek.Thursday:
					return "木";
				case DayOfWeek.Friday:
					return "金";
				case DayOfWeek.Saturday:
					return "土";
				default:
					throw new ArgumentException();
			}
		}

		private void CreateMonthLine(int constColFrom, int constColTo)
		{
			// Starts at the first of DateFrom's month so that each AddMonths(1) lands on a month
			// start, whose column marks the boundary. The first block still begins at constColFrom
			// even when DateFrom falls mid-month.
			DateTime currentMonth = new DateTime(icond.DateFrom.Year, icond.DateFrom.Month, 1);

			for (int col = constColFrom; col < constColTo; )
			{
				// Take DateFrom 2002-05-01 with 50 days, and suppose the mapping gives one column
				// per day. May then fills 31 columns up to the column before June 1. June's block
				// is clamped at constColTo - 1 because July 1 lies past the range, and the loop
				// then ends.
				int nextColumn = this.icond.DateTimeToColumn(currentMonth.AddMonths(1));
				string range = ToColumnString(col) + "2:" + ToColumnString(Math.Min(nextColumn - 1, constColTo - 1)) + "2";
				this.helper.MergeCells(range);
				this.helper.SetValue2(range, currentMonth.Month.ToString()+"月");

				currentMonth = currentMonth.AddMonths(1);
				col = nextColumn;

				// 縦罫線を引く
                if (col < constColTo)
				{
					// Draws a thick boundary at the first column of the next month, down to the
					// last image row; it is skipped when that month starts beyond the chart.
					this.helper.SetLine(
						ToColumnString(col) + "2:" + ToColumnString(col) + this.icond._ImageExcelRowCount,
						LineIndex.xlEdgeLeft,
						LineStyle.xlContinuous,
						LineWeight.xlThick,
						LineColor.xlAutomatic);
				}
			}

			// Draws a thick line under the month row, from the label column through the last day
			// column.
			this.helper.SetLine(
				ToColumnString(constColFrom - 1) + "2:" + ToColumnString(constColTo - 1) + "2",
				LineIndex.xlEdgeBottom,
				LineStyle.xlContinuous,
				LineWeight.xlThick,
				LineColor.xlAutomatic);
			this.helper.SetValue2(ToColumnString(constColFrom - 1) + "2:" + ToColumnString(constColFrom - 1) + "2", "月");
		}

		private void CreateYearLine(int constColFrom, int constColTo)
		{
			int nCurrentYear = this.icond.DateFrom.Year;

			for (int col = constColFrom; col < constColTo; )
			{
				// Follows the same scheme as the month row, using January 1 of the next year as
				// each boundary, so a range inside one year gives a single merged block.
				int nextColumn = this.icond.DateTimeToColumn(new DateTime(nCurrentYear+1, 1, 1));
				string range = ToColumnString(col) + "1:" + ToColumnString(Math.Min(nextColumn - 1, constColTo - 1)) + "1";
				this.helper.MergeCells(range);
				this.helper.SetValue2(range, nCurrentYear + "年");

				nCurrentYear ++;
				col = nextColumn;

				// 縦罫線を引く
                if (col < constColTo)
				{
					this.helper.SetLine(
						ToColumnString(col) + "1:" + ToColumnString(col) + this.icond._ImageExcelRowCount,
						LineIndex.xlEdgeLeft,
						LineStyle.xlContinuous,
						LineWeight.xlThick,
						LineColor.xlAutomatic);
				}
			}

			this.helper.SetLine(
				ToColumnString(constColFrom - 1) + "1:" + ToColumnString(constColTo - 1) + "1",
				LineIndex.xlEdgeBottom,
				LineStyle.xlContinuous,
				LineWeight.xlThick,
				LineColor.xlAutomatic);
			this.helper.SetValue2(ToColumnString(constColFrom - 1) + "1:" + ToColumnString(constColFrom - 1) + "1", "年");
		}

		private void DrawLines()
		{
			this.DrawFrameLine();
			this.DrawHorizontalLine();
			this.DrawVerticalLine();
		}

		private void DrawFrameLine()
		{
			// Draws the outer frame: a thick border on all four edges of A1 through the last image
			// column and row.
			string range =
				"A1:" + 
				ToColumnString(this.icond._ImageColumnCount) +
				this.icond._ImageExcelRowCount;

			this.helper.SetLine(range, LineIndex.xlEdgeLeft, LineStyle.xlContinuous, LineWeight.xlThick, LineColor.xlAutomatic);
			this.helper.SetLine(range, LineIndex.xlEdgeBottom, LineStyle.xlContinuous, LineWeight.xlThick, LineColor.xlAutomatic);
			this.helper.SetLine(range, LineIndex.xlEdgeRight, LineStyle.xlContinuous, LineWeight.xlThick, LineColor.xlAutomatic);
			this.helper.SetLine(range, LineIndex.xlEdgeTop, LineStyle.xlContinuous, LineWeight.xlThick, LineColor.xlAutomatic);
		}

		private void DrawHorizontalLine()
		{
			// Draws thick lines under the calendar rows and under the milestone rows.
			int row = this.icond._CalendarArea_ExcelRowCount;
			this.helper.SetLine(
				"A" + row + ":" + ToColumnString(this.icond._ImageColumnCount) + row,
				LineIndex.xlEdgeBottom,
				LineStyle.xlContinuous,
				LineWeight.xlThick,
				LineColor.xlAutomatic);

			row = this.icond._CalendarArea_ExcelRowCount + this.icond._MilestoneArea_ExcelRowCount;
			this.helper.SetLine(
				"A" + row + ":" + ToColumnString(this.icond._ImageColumnCount) + row,
				LineIndex.xlEdgeBottom,
				LineStyle.xlContinuous,
				LineWeight.xlThick,
				LineColor.xlAutomatic);

			// Items take two rows each, so a thin line follows every second row after the
			// milestone area. It stops before the last image row, whose bottom is already the
			// thick frame. For example, 4 calendar rows and 2 milestone rows give thick lines
			// under rows 4 and 6 and thin ones under rows 8, 10 and so on.
			for (
                row = this.icond._CalendarArea_ExcelRowCount
                    + this.icond._MilestoneArea_ExcelRowCount + 2;
                row < this.icond._ImageExcelRowCount;
                row += 2)
			{
				this.helper.SetLine(
					"A" + row + ":" + ToColumnString(this.icond._ImageColumnCount) + row,
					LineIndex.xlEdgeBottom,
					LineStyle.xlContinuous,
					LineWeight.xlThin,
					LineColor.xlAutomatic);
			}
		}

		private void DrawVerticalLine()
		{
			// Draws thick right edges on the last column of the group-name area and of the
			// barchart area, over the full height.
			this.helper.SetLine(ToColumnString(this.icond._GroupNameArea_ExcelCell.Right - 1) + "1:" + ToColumnString(this.icond._GroupNameArea_ExcelCell.Right - 1) + this.icond._ImageExcelRowCount, LineIndex.xlEdgeRight, LineStyle.xlContinuous, LineWeight.xlThick, LineColor.xlAutomatic);
			this.helper.SetLine(ToColumnString(this.icond._BarchartArea_ExcelCell.Right - 1) + "1:" + ToColumnString(this.icond._BarchartArea_ExcelCell.Right - 1) + this.icond._ImageExcelRowCount, LineIndex.xlEdgeRight, LineStyle.xlContinuous, LineWeight.xlThick, LineColor.xlAutomatic);
		}

		private void CreateRemarksAreas()
		{
			this.WriteString();
			this.CreateLeftUpperTitleArea();
			this.WriteNumber();
			this.CreateRightUpperTitleArea();
		}

		private void WriteString()
		{
			// Plan/actual labels are written only for the InitialPlanAndProgressWithLatestPlan
			// layout.
			if (this.icond.Barlayout == BarLayout.InitialPlanAndProgressWithLatestPlan)
			{
				int col = this.icond._BarchartArea_ExcelCell.Left - 1;
				// Each pass writes two rows, 予定 then 実績; the row++ inside the loop plus the loop's
				// own increment advance the row by two.
				for (int row = this.icond._BarchartArea_ExcelCell.Top; row < this.icond._BarchartArea_ExcelCell.Bottom; row++)
				{
					this.helper.SetValue2(ToColumnString(col) + row, "予定");
					this.helper.SetFontSize(ToColumnString(col) + row, 10d);
					row ++;

					this.helper.SetValue2(ToColumnString(col) + row, "実績");
					this.helper.SetFontSize(ToColumnString(col) + row, 10d);
				}

				// Draws a thick left edge on the label column over the whole image height.
				this.helper.SetLine(
					ToColumnString(col) + "1:" + ToColumnString(col) + this.icond._ImageExcelRowCount,
					LineIndex.xlEdgeLeft,
					LineStyle.xlContinuous,
					LineWeight.xlThick,
					LineColor.xlAutomatic);
			}
		}

		private void CreateLeftUpperTitleArea()
		{
            // The header cells span from row 1 to the calendar area's last row, Bottom - 1.
            int row = this.icond._CalendarArea_ExcelCell.Bottom - 1;
            string range = ToColumnString(this.icond._GroupNameArea_ExcelCell.Left) + "1:" + ToColumnString(this.icond._GroupNameArea_ExcelCell.Left) + row;
			this.helper.MergeCells(range);
			this.helper.SetValue2(range, "No.");
			this.helper.SetValuePosition(range, ValuePosition.xlCenter, ValuePosition.xlCenter);
			row = this.icond._ImageExcelRowCount;
			this.helper.SetLine(
                ToColumnString(this.icond._GroupNameArea_ExcelCell.Left) + "1:" + ToColumnString(this.icond._GroupNameArea_ExcelCell.Left) + row,
				LineIndex.xlEdgeRight,
				LineStyle.xlContinuous,
				LineWeight.xlThick,
				LineColor.xlAutomatic);

			row = this.icond._CalendarArea_ExcelCell.Bottom - 1;
            // The 項目 header runs from the column after No. to Right - 2, leaving the group area's
            // last column outside the merge.
            range = ToColumnString(this.icond._GroupNameArea_ExcelCell.Left + 1) + "1:" + ToColumnString(this.icond._GroupNameArea_ExcelCell.Right - 2) + row;
			this.helper.MergeCells(range);
			this.helper.SetValue2(range, "項目");
			this.helper.SetValuePosition(range, ValuePosition.xlCenter, ValuePosition.xlCenter);

			// These are whole-column ranges: everything in the number column and in the group
			// area's last column is centered.
			this.helper.SetValuePosition(ToColumnString(this.icond._GroupNameArea_ExcelCell.Left) + ":" + ToColumnString(this.icond._GroupNameArea_ExcelCell.Left), ValuePosition.xlCenter, ValuePosition.xlCenter);

			this.helper.SetValuePosition(ToColumnString(this.icond._GroupNameArea_ExcelCell.Right - 1) + ":" + ToColumnString(this.icond._GroupNameArea_ExcelCell.Right - 1), ValuePosition.xlCenter, ValuePosition.xlCenter);
		}

		private void WriteNumber()
		{
			// ここでグループ項目のNoを表示
			int no = 1;
			// Numbers the milestone rows in two-row merged cells, and the row + 2 <= Bottom test
			// skips a trailing single row. Numbering then carries on into the barchart area
			// without restarting.
			for (int row = this.icond._MilestoneArea_ExcelCell.Top; row+2 <= this.icond._MilestoneArea_ExcelCell.Bottom; row+=2)
			{
				this.helper.MergeCells(ToColumnString(this.icond._GroupNameArea_ExcelCell.Left) + row + ":" + ToColumnString(this.icond._GroupNameArea_ExcelCell.Left) + (row + 1));
				this.helper.SetValue2(ToColumnString(this.icond._GroupNameArea_ExcelCell.Left) + row, no.ToString());
				no ++;
			}

			// For example, if two milestone pairs take 1 and 2, the first barchart pair gets 3.
			for (int row = this.icond._BarchartArea_ExcelCell.Top; row < this.icond._BarchartArea_ExcelCell.Bottom; row+=2)
			{
				this.helper.MergeCells(ToColumnString(this.icond._GroupNameArea_ExcelCell.Left) + row + ":" + ToColumnString(this.icond._GroupNameArea_ExcelCell.Left) + (row + 1));
				this.helper.SetValue2(ToColumnString(this.icond._GroupNameArea_ExcelCell.Left) + row, no.ToString());
				no ++;
			}
		}

		private void CreateRightUpperTitleArea()
		{
            int row = this.icond._CalendarArea_ExcelCell.Bottom - 1;
			// Places the 備考 header over the note area's first column, across the calendar rows.
			this.helper.MergeCells(ToColumnString(this.icond._NoteArea_ExcelCell.Left) + "1:" + ToColumnString(this.icond._NoteArea_ExcelCell.Left) + row);
			this.helper.SetValue2(ToColumnString(this.icond._NoteArea_ExcelCell.Left) + "1:" + ToColumnString(this.icond._NoteArea_ExcelCell.Left) + row, "備考");
			this.helper.SetValuePosition(ToColumnString(this.icond._NoteArea_ExcelCell.Left) + "1:" + ToColumnString(this.icond._NoteArea_ExcelCell.Left) + row, ValuePosition.xlCenter, ValuePosition.xlCenter);
		}

		/// <summary>
		/// Converts a column index to Excel column letters through CExcelBarchart, so every range
		/// string in this class is A1-style.
		/// </summary>
		private static string ToColumnString(int column)
		{
			return CExcelBarchart.IndexToColumnString(column);
		}
	}
}
