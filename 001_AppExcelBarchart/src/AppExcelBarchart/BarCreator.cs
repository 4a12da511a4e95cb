/*
 * Draws an activity bar chart onto an Excel sheet as shapes. CreateBarObject walks the tree rows
 * and skips bars that fall outside the condition's date range. Each remaining bar gets a vertical
 * position from its row and kind, and a horizontal position from its start and finish dates
 * converted to points. DrawBarObject then chooses one of four builders by symbol codes and layout.
 * The builders split bar segments into alternating workday and holiday runs by walking a calendar
 * day by day. Runs are grouped per segment, and a bar's segments are grouped together. The
 * condition object supplies the coordinate conversions and collects the lowest milestone text
 * bottom.
 */
using System;
using System.Collections.Generic;
using Kouteizu.Network;
using Kouteizu.Commands;

namespace AppExcelBarchart
{
	
	internal class BarCreator 
	{
		/// <summary>
		/// Shape-type and line-style codes passed to ShapeObject and its setters.
		/// </summary>
		private const int ShapeRectangle = 1;
		private const int ShapeOval = 9;
		private const int LineStyleSingle = 1;
		private const int LineDashStyleDash = 4;

		private readonly ExcelHelper helper;
		private readonly INTERNAL_CONDITION icond;
		private readonly Settings settings;
		/// <summary>
		/// Built once with no further setup. It replaces the bar's work-pattern calendar for group
		/// bars, and in AddRectangleBar for progress segments when progress is not
		/// calendar-sensitive.
		/// </summary>
		private readonly KZCalendar.COneCalendar continuousCalendar;

		internal BarCreator(ExcelHelper helper, INTERNAL_CONDITION icond, Settings settings) 
		{
			this.helper = helper;
			this.icond = icond;
			this.settings = settings;
			continuousCalendar = new KZCalendar.COneCalendar();
			continuousCalendar.Creation_Complete();
		}

		internal void CreateBarObject(KZDocument doc, TREEID treeID) 
		{
			DateTime dateFrom = icond.DateFrom;
			DateTime dateTo = icond.DateTo;

			TreeNodeIterator iter = new TreeNodeIterator(doc, treeID, dateFrom, dateTo);
			// Advances once per tree node, even when a node draws nothing, so every node keeps its
			// own sheet row.
			int excelTreeRow = 0;
			for (System.Windows.Forms.TreeNode objNode = iter.First(); objNode != null; objNode = iter.Next(), excelTreeRow++) 
			{
				NodeTag nodeTag = (NodeTag) objNode.Tag;

				foreach (AbstractBar objAbsBar in nodeTag.AbstractBars) 
				{
					ActivityBar barA = objAbsBar.GetActivityBar();
					// Index 0 holds the current schedule. A bar is drawn only if it finishes after
					// dateFrom and starts before dateTo; a finish exactly equal to dateFrom is
					// skipped.
					if ((barA.S_EF[0] <= dateFrom) || (dateTo <= barA.S_ES[0]))
						continue;

					DrawBar(barA, excelTreeRow);
				}
			}
		}

		private void DrawBar(ActivityBar barA, int nRowIndex)
		{
			//
			// 各バーの MILESTONE エリア、BARCHART・BAR エリアの縦方向座標の決定
			//
			double ptBarchartArea_Top, ptBarchartArea_CenterY;
			// The first out value is the top of the description text box; the second is the
			// vertical centre of the bar or symbol.
			SettingVerticalPosition(barA, nRowIndex, out ptBarchartArea_Top, out ptBarchartArea_CenterY);

			//
			// 横方向座標の決定
			//
			double ptES = icond.DateTimeToPt(barA.S_ES[0]);
			double ptEF = icond.DateTimeToPt(barA.S_EF[0]);

			// エリア左端、右端
			double ptAreaLeft = icond._BarchartArea_TopLeft.X;
			double ptAreaRight = icond._BarchartArea_BottomRight.X;

			DrawBarObject(barA, ptES, ptEF, ptAreaLeft, ptAreaRight, ptBarchartArea_Top, ptBarchartArea_CenterY);
		}

		private void SettingVerticalPosition(ActivityBar barA, int nRowIndex, out double ptDesBox_Top, out double ptLine_CenterY)
		{
			if (barA.IsMilestone() == true) 
			{
				// For milestones, the text starts one pixel below the top of the next milestone
				// row, and the symbol sits halfway down the current row.
				ptDesBox_Top = icond.MilestoneRowToPt(nRowIndex + 1) + icond.PointsPerPixel;
				ptLine_CenterY = icond.MilestoneRowToPt(nRowIndex) + icond._MilestoneArea_ptPerExcelRow / 2.0d;
				return;
			}

			// Bar text starts two pixels below the row top. Under
			// InitialPlanAndProgressWithLatestPlan the centre is one full row down, because
			// CreateBarType3 stacks a second bar beneath it. Other layouts add two pixels plus
			// half a bar height.
			ptDesBox_Top = icond.BarchartRowToPt(nRowIndex) + icond.PointsPerPixel + icond.PointsPerPixel;
			if (icond.Barlayout == BarLayout.InitialPlanAndProgressWithLatestPlan)
			{
				ptLine_CenterY = icond.BarchartRowToPt(nRowIndex) + icond._BarchartArea_ptPerExcelRow;
			}
			else 
			{
				ptLine_CenterY = icond.BarchartRowToPt(nRowIndex) + icond._BarchartArea_ptPerExcelRow + icond.PointsPerPixel + icond.PointsPerPixel + icond._BarchartArea_ptBarHeight / 2.0d;
			}
		}

		private void DrawBarObject(ActivityBar barA, double ptES, double ptEF, double ptAreaLeft, double ptAreaRight, double ptDesBox_Top, double ptLine_CenterY)
		{
			List<ShapeObject> shapes = new List<ShapeObject>();

			// Milestone-type symbol codes win whatever the layout. Otherwise the default layout
			// uses type 1, LatestPlanAndProgress uses type 2, and every other layout uses type 3.
			if (IsMilestoneTypeLayout(barA)) 
			{
				CreateMilestoneType(barA, ptES, ptEF, ptDesBox_Top, ptLine_CenterY, shapes);
			}
			else if (icond.Barlayout == default(BarLayout)) 
			{
				CreateBarType1(barA, ptES, ptEF, ptAreaLeft, ptAreaRight, ptDesBox_Top, ptLine_CenterY, shapes);
			}
			else if (icond.Barlayout == BarLayout.LatestPlanAndProgress) 
			{
				CreateBarType2(barA, ptES, ptEF, ptAreaLeft, ptAreaRight, ptDesBox_Top, ptLine_CenterY, shapes);
			}
			else 
			{
				CreateBarType3(barA, ptES, ptEF, ptAreaLeft, ptAreaRight, ptDesBox_Top, ptLine_CenterY, shapes);
			}
			// Text boxes are never added to this list, so they stay outside the bar's group.
			MakeSuperGroup(shapes);
		}

		private void CreateMilestoneType(ActivityBar barA, double ptES, double ptEF, double ptDesBox_Top, double ptLine_CenterY, ICollection<ShapeObject> shapes)
		{
			// The symbol is a bar-height square centred between start and finish. Example: ES 100,
			// EF 140, height 10 gives left 115 and right 125. If it lies wholly outside the area,
			// nothing is drawn, not even the text.
			double ptLeft = (ptES + ptEF - icond._BarchartArea_ptBarHeight) / 2.0d;
			double ptRight = ptLeft + icond._BarchartArea_ptBarHeight;
			if (ptRight <= icond._BarchartArea_TopLeft.X || ptLeft >= icond._BarchartArea_BottomRight.X)
				return;

			// True milestones get vertical text; other milestone-type bars get horizontal text.
			if (barA.IsMilestone()) 
			{
				AddVerticalText(barA, (ptES + ptEF) / 2.0d, ptDesBox_Top, barA.S_DES);
			}
			else 
			{
				AddHorizontalText(barA, (ptES + ptEF) / 2.0d, ptDesBox_Top, barA.S_DES);
			}
			AddLRSymbol(shapes, barA, (ptES + ptEF - icond._BarchartArea_ptBarHeight) / 2.0d, ptLine_CenterY - icond._BarchartArea_ptBarHeight / 2.0d, icond._BarchartArea_ptBarHeight, icond._BarchartArea_ptBarHeight);
		}

		private void CreateBarType1(ActivityBar barA, double ptES, double ptEF, double ptAreaLeft, double ptAreaRight, double ptDesBox_Top, double ptLine_CenterY, ICollection<ShapeObject> shapes)
		{
			// The text is centred over the visible part of the bar. Example: area 50..300, ES 20,
			// EF 120 gives (50+120)/2 = 85.
			double ptCenter_X = (Math.Max(ptAreaLeft, ptES) + Math.Min(ptEF, ptAreaRight)) / 2.0d;
			AddHorizontalText(barA, ptCenter_X, ptDesBox_Top, barA.S_DES);

			AddCenterSymbol(shapes, barA, ptES, ptEF, ptLine_CenterY);
			// End symbols are centred on ES and EF. AddLRSymbol drops either one if it does not
			// fit wholly inside the area.
			AddLRSymbol(shapes, barA, ptES - icond._BarchartArea_ptBarHeight / 2.0d, ptLine_CenterY - icond._BarchartArea_ptBarHeight / 2.0d, icond._BarchartArea_ptBarHeight, icond._BarchartArea_ptBarHeight);
			AddLRSymbol(shapes, barA, ptEF - icond._BarchartArea_ptBarHeight / 2.0d, ptLine_CenterY - icond._BarchartArea_ptBarHeight / 2.0d, icond._BarchartArea_ptBarHeight, icond._BarchartArea_ptBarHeight);
		}

		private void CreateBarType2(ActivityBar barA, double ptES, double ptEF, double ptAreaLeft, double ptAreaRight, double ptDesBox_Top, double ptLine_CenterY, ICollection<ShapeObject> shapes)
		{
			double ptCenter_X = (Math.Max(ptAreaLeft, ptES) + Math.Min(ptEF, ptAreaRight)) / 2.0d;
			AddHorizontalText(barA, ptCenter_X, ptDesBox_Top, barA.S_DES);

			// The split point divides the completed part from the remaining part.
			DateTime detDateTime = FindSplitPoint(barA, icond); 
			double ptSplitPoint = icond.DateTimeToPt(detDateTime);
			double ptTop = ptLine_CenterY - icond._BarchartArea_ptBarHeight / 2.0d;
			double ptBottom = ptLine_CenterY + icond._BarchartArea_ptBarHeight / 2.0d;

			// The completed part, from ES to the split, is filled as complete; the rest, up to EF,
			// is a normal bar. A piece whose width would be zero is skipped.
			if (ptSplitPoint != ptES)
				AddRectangleBar(shapes, barA, ptES, ptTop, ptSplitPoint, ptBottom, true, false);
			if (ptSplitPoint != ptEF)
				AddRectangleBar(shapes, barA, ptSplitPoint, ptTop, ptEF, ptBottom, false, false);
		}

		private void CreateBarType3(ActivityBar barA, double ptES, double ptEF, double ptAreaLeft, double ptAreaRight, double ptDesBox_Top, double ptLine_CenterY, ICollection<ShapeObject> shapes)
		{
			double ptCenter_X = (Math.Max(ptAreaLeft, ptES) + Math.Min(ptEF, ptAreaRight)) / 2.0d;
			AddHorizontalText(barA, ptCenter_X, ptDesBox_Top, barA.S_DES);

			// The initial plan (index 1) is drawn only when both of its dates are set (ticks above
			// zero). It is centred on the line, unfilled, and keeps its holiday runs.
			if (barA.S_ES[1].Ticks > 0 && barA.S_EF[1].Ticks > 0)
			{
				// 初期計画
				double ptBarplan_Left = icond.DateTimeToPt(barA.S_ES[1]);
				double ptBarplan_Right = icond.DateTimeToPt(barA.S_EF[1]);
				double ptBarplan_Top = ptLine_CenterY - icond._BarchartArea_ptBarHeight / 2.0d;
				double ptBarplan_Bottom = ptLine_CenterY + icond._BarchartArea_ptBarHeight / 2.0d;
				AddRectangleBar(shapes, barA, ptBarplan_Left, ptBarplan_Top, ptBarplan_Right, ptBarplan_Bottom, false, false);
			}

			// Only the completed part of the latest plan is drawn, two pixels below the initial
			// plan bar, filled and with holiday runs left as gaps.
			DateTime detDateTime = FindSplitPoint(barA, icond);	
			double ptSplitPoint = icond.DateTimeToPt(detDateTime);
			if (ptSplitPoint != ptES)
			{
				// 最新計画
				double ptBarplan_Top = ptLine_CenterY + icond._BarchartArea_ptBarHeight / 2.0d + icond.PointsPerPixel + icond.PointsPerPixel;
				double ptBarplan_Bottom = ptBarplan_Top + icond._BarchartArea_ptBarHeight;
				AddRectangleBar(shapes, barA, ptES, ptBarplan_Top, ptSplitPoint, ptBarplan_Bottom, true, true);
			}

		}

		private void MakeGroup(ICollection<ShapeObject> shapes, IList<ShapeObject> localShapes)
		{
			// グループ化
			if (localShapes.Count > 1) 
			{
				object[] namearray = new object[localShapes.Count];
				for (int i = 0; i < namearray.Length; i++)
					namearray[i] = localShapes[i].GetName();
				ShapeObject groupObject = helper.GroupShapes(namearray);
				groupObject.SetPlacement();
				shapes.Add(groupObject);
			}
			else if (localShapes.Count == 1) 
			{
				// １つの場合はグループ化しない
				shapes.Add(localShapes[0]);
			}
		}

		/// <summary>
		/// This groups all of one bar's parts; with zero or one part nothing is grouped. The
		/// resulting group is not added to any list.
		/// </summary>
		private void MakeSuperGroup(ICollection<ShapeObject> shapes)
		{
			// グループ化
			if (shapes.Count > 1) 
			{
				object[] namearray = new object[shapes.Count];

				// 図形全ての選択状態を解除
				// 最初の１つの呼び出しのみ選択状態にする。
				bool first = true;
				int j = 0;
				foreach (ShapeObject obj in shapes) 
				{
					obj.SelectObject(first);
					first = false;
					namearray[j++] = obj.GetName();
				}

				ShapeObject groupObject = helper.GroupShapes(namearray);
				groupObject.SetPlacement();
			}
		}

		private void AddLRSymbol(ICollection<ShapeObject> shapes, ActivityBar barA, double ptLeft, double ptTop, double ptWidth, double ptHeight) 
		{
			double ptRight = ptLeft + ptWidth;
			// A symbol wholly left or wholly right of the area draws nothing.
			if (ptRight <= icond._BarchartArea_TopLeft.X) 
				return;
			if (ptLeft >= icond._BarchartArea_BottomRight.X) 
				return;

			// 中途の所で切れるてしまうので、残念だけれどもミレストーンの所の枠組みを出力しない。
			if (ptLeft < icond._BarchartArea_TopLeft.X || ptRight > icond._BarchartArea_BottomRight.X)
				return;

			ShapeObject shape = new ShapeObject(
				helper, 
				ShapeOval, 
				ptLeft, 
				ptTop, 
				ptWidth, 
				ptHeight);

			shape.SetPlacement();
			shape.ActivityBarRectangleSetting(settings.appSettings.ActivityBarBorderColor, settings.appSettings.ActivityBarInsideColor);
			shape.SetVisible(true);

			// Fill applies only to milestone-type bars outside the default layout. The ellipse is
			// filled at 100 percent complete or more, or when a progress date is set and the bar's
			// midpoint is no later than one day after it. Example: ES day 10, EF day 12, midpoint
			// day 11; progress day 10 gives a limit of day 11, so the ellipse is filled.
			if (IsMilestoneTypeLayout(barA) && icond.Barlayout != default(BarLayout)) 
			{
				bool bEllipseIsFilled = false;
				if (barA.S_PC.ToInt32() >= 100) 
				{
					bEllipseIsFilled = true;
				}
				else if (icond.DateProgressed.Ticks > 0) 
				{
					DateTime dateMiddle = new DateTime((barA.S_ES[0].Ticks + barA.S_EF[0].Ticks) / 2);

					if (dateMiddle.Ticks <= icond.DateProgressed.Ticks + TimeSpan.TicksPerDay)
						bEllipseIsFilled = true;
				}
				if (bEllipseIsFilled == true)
					shape.CompleteMilestoneSetting(-1, 0, settings.appSettings.CompleteMilestoneInsideColor);
			}

			shapes.Add(shape);
		}

		private void AddCenterSymbol(ICollection<ShapeObject> shapes, ActivityBar barA, double ptLeft, double ptRight, double ptY) 
		{
			// The segment is clipped to the area; if nothing remains visible, no lines are drawn.
			ptLeft = Math.Max(icond._BarchartArea_TopLeft.X, ptLeft);
			ptRight = Math.Min(icond._BarchartArea_BottomRight.X, ptRight);
			if (ptLeft >= ptRight)
				return;

			KZCalendar.COneCalendar t_Calendar;
			if (barA.IsGroupBar())
				t_Calendar = continuousCalendar;
			else
				t_Calendar = icond.Calendar.GetOneCalendar(barA.S_WPN.ToInt32());

			DateTime leftDate = icond.PtToDateTime(ptLeft);
			DateTime rightDate = icond.PtToDateTime(ptRight);
			// Caps the border search at two days past the right edge. A search that finds no
			// border returns zero ticks, which is replaced by rightDate.
			DateTime maxDate = rightDate.AddDays(2.0d);

			bool bWorkday = t_Calendar.IsWorkday(leftDate.Ticks);
			DateTime dateStart = leftDate;

			DateTime dateNextBorder;
			List<ShapeObject> localShapes = new List<ShapeObject>();
			// Each pass draws one run from dateStart to the next day of the opposite kind, capped
			// at ptRight, then flips the kind. Example: left at day 1 12:00 (workday), days 3 and
			// 4 holidays, right at day 6 gives runs day 1 12:00 to day 3, day 3 to day 5, and day
			// 5 to day 6.
			do 
			{
				dateNextBorder = FindNextBorderDateBy24(dateStart, bWorkday, maxDate, t_Calendar);
				if (dateNextBorder.Ticks == 0) 
					dateNextBorder = rightDate;

				double ptLineTo_Left = icond.DateTimeToPt(dateStart);

				double ptLineTo_Right = Math.Min(ptRight, icond.DateTimeToPt(dateNextBorder));

				ShapeObject symbolLine = new ShapeObject(helper, (float) ptLineTo_Left, (float) ptY, (float) ptLineTo_Right, (float) ptY);
				symbolLine.SetPlacement();

				if (bWorkday) 
				{
					// Workday runs are solid 2.25-point lines; holiday runs are 0.25-point dashed
					// lines.
					symbolLine.SetWeight(2.25d);
					symbolLine.SetStyle(LineStyleSingle);
				}
				else 
				{
					symbolLine.SetWeight(0.25d);
					symbolLine.SetStyle(LineStyleSingle);
					symbolLine.SetDashStyle(LineDashStyleDash);

					symbolLine.HolidayBarSetting(settings.appSettings.HolidayBarBorderColor);
				}
				// Applied to both kinds of run, after any holiday styling.
				symbolLine.ActivityBarLineSetting(settings.appSettings.ActivityBarBorderColor, settings.appSettings.ActivityBarInsideColor);
				localShapes.Add(symbolLine);

				dateStart = dateNextBorder;
				bWorkday = !bWorkday;
			} while (dateStart < rightDate);

			MakeGroup(shapes, localShapes);
		}

		private void AddRectangleBar(ICollection<ShapeObject> shapes, ActivityBar barA, double ptLeft, double ptTop, double ptRight, double ptBottom, bool bFillInBlack, bool bSkipHolidays) 
		{
			double ptCenterY = (ptTop + ptBottom) / 2.0d;

			ptLeft = Math.Max(icond._BarchartArea_TopLeft.X, ptLeft);
			ptRight = Math.Min(icond._BarchartArea_BottomRight.X, ptRight);
			if (ptLeft >= ptRight)
				return;

			KZCalendar.COneCalendar t_Calendar;
			// Progress fills that ignore the calendar, and all group bars, use the continuous
			// calendar; every other case uses the bar's work-pattern calendar.
			if ((bFillInBlack && !icond.ProgressBarIsCalendarSensitive) || barA.IsGroupBar())
				t_Calendar = continuousCalendar;
			else
				t_Calendar = icond.Calendar.GetOneCalendar(barA.S_WPN.ToInt32());

			DateTime leftDate = icond.PtToDateTime(ptLeft);
			DateTime rightDate = icond.PtToDateTime(ptRight);
			DateTime maxDate = rightDate.AddDays(2.0d);

			bool bWorkday = t_Calendar.IsWorkday(leftDate.Ticks);
			DateTime dateStart = leftDate;

			DateTime dateNextBorder;
			List<ShapeObject> localShapes = new List<ShapeObject>();
			do 
			{
				dateNextBorder = FindNextBorderDateBy24(dateStart, bWorkday, maxDate, t_Calendar);
				if (dateNextBorder.Ticks == 0) 
					dateNextBorder = rightDate;

				double ptRect_Left = icond.DateTimeToPt(dateStart);

				double ptRect_Right = Math.Min(ptRight, icond.DateTimeToPt(dateNextBorder));

				// Workday runs become rectangles. Holiday runs become a line through the bar's
				// vertical centre, unless bSkipHolidays is set, which leaves a gap instead.
				if (bWorkday) 
				{
					ShapeObject rectangle = new ShapeObject(
						helper, 
						ShapeRectangle, 
						(float) ptRect_Left, 
						(float) ptTop, 
						(float) (ptRect_Right - ptRect_Left), 
						(float) (ptBottom - ptTop));
					rectangle.SetPlacement();
					if (bFillInBlack) 
					{
						rectangle.CompleteBarRectangleSetting(settings.appSettings.CompleteBarBorderColor, settings.appSettings.CompleteBarInsideColor);
					}
					else 
					{
						rectangle.ActivityBarRectangleSetting(settings.appSettings.ActivityBarBorderColor, settings.appSettings.ActivityBarInsideColor);
					}
					localShapes.Add(rectangle);
				}
				else if (bSkipHolidays != true) 
				{
					ShapeObject arrow = new ShapeObject(helper, (float) ptRect_Left, (float) ptCenterY, (float) ptRect_Right, (float) ptCenterY);
					arrow.SetPlacement();
					arrow.HolidayBarSetting(settings.appSettings.HolidayBarBorderColor);
					localShapes.Add(arrow);
				}

				dateStart = dateNextBorder;
				bWorkday = !bWorkday;
			} while (dateStart < rightDate);

			MakeGroup(shapes, localShapes);
		}

		/// <summary>
		/// The search starts at the midnight after dateCurrent, found by truncating the ticks to a
		/// whole day and adding one day. It steps a day at a time up to and including dateMaximum,
		/// and returns the first day whose IsWorkday result differs from the flag. If none does, it
		/// returns a zero-tick DateTime. Callers pass the current run's workday state, so the
		/// result is where the run ends.
		/// </summary>
		private static DateTime FindNextBorderDateBy24( 
			DateTime dateCurrent,
			bool bFindType_FalseForWorkday_TrueForHoliday,
			DateTime dateMaximum,
			KZCalendar.COneCalendar cal) 
		{
			const long _1Day = TimeSpan.TicksPerDay;
			long dateRoundDown = dateCurrent.Ticks / _1Day * _1Day;

			for (DateTime dateTemp = new DateTime(dateRoundDown + _1Day); dateTemp <= dateMaximum; dateTemp = dateTemp.AddDays(1.0d)) 
			{
				if (cal.IsWorkday(dateTemp.Ticks) != bFindType_FalseForWorkday_TrueForHoliday)
					return dateTemp;
			}
			return new DateTime();
		}

		private void AddHorizontalText(ActivityBar barA, double ptCenter_X, double ptTop, string szText) 
		{
			// The box is created at 10 by 10. Its width is read only after the text and font are
			// set, and the box is then centred on ptCenter_X.
			ShapeObject textbox = new ShapeObject(helper, TextBoxOrientation.Horizontal, settings.appSettings.FontName, (float) ptCenter_X, (float) ptTop, 10.0, 10.0);
			textbox.SetText(szText);
			textbox.SetFontSize(10.0);
			textbox.PublicTextBoxSetting(false, settings.appSettings.FontName, icond.PointsPerPixel);
			double ptLeft = ptCenter_X - textbox.GetWidth() / 2.0d;
			// The box is pulled back inside the area with a five-pixel margin. The left check runs
			// last, so it wins when the text is wider than the area.
			if (ptLeft + textbox.GetWidth() > icond._BarchartArea_BottomRight.X)
				ptLeft = icond._BarchartArea_BottomRight.X - icond.PointsPerPixel * 5.0d - textbox.GetWidth();
			if (ptLeft < icond._BarchartArea_TopLeft.X)
				ptLeft = icond._BarchartArea_TopLeft.X + icond.PointsPerPixel * 5.0d;
			textbox.SetLeft(ptLeft);

			if (barA.IsMilestone()) 
			{
				// Records the lowest text bottom seen in the milestone area on the shared
				// condition object.
				icond._ptMilestoneArea_TextBottomMax = Math.Max(icond._ptMilestoneArea_TextBottomMax, textbox.GetBottom());
			}
		}

		private void AddVerticalText(ActivityBar barA, double ptCenter_X, double ptTop, string szText) 
		{
			ShapeObject textbox = new ShapeObject(helper, TextBoxOrientation.VerticalFarEast, settings.appSettings.FontName, (float) ptCenter_X, (float) ptTop, 10.0, 10.0);
			textbox.SetText(szText);
			textbox.PublicTextBoxSetting(true, settings.appSettings.FontName, icond.PointsPerPixel);
			textbox.SetFillVisible(TextBoxVisibleStyle.False);
			// Vertical text is capped at 407 points tall. It is then centred and clamped with a
			// three-pixel right margin and a two-pixel left margin.
			if (textbox.GetHeight() > 407.0d)
				textbox.SetHeight(407.0d);
			double ptLeft = ptCenter_X - textbox.GetWidth() / 2.0d;
			if (ptLeft + textbox.GetWidth() > icond._BarchartArea_BottomRight.X)
				ptLeft = icond._BarchartArea_BottomRight.X - icond.PointsPerPixel * 3.0d - textbox.GetWidth();
			if (ptLeft < icond._BarchartArea_TopLeft.X)
				ptLeft = icond._BarchartArea_TopLeft.X + icond.PointsPerPixel * 2.0d;
			textbox.SetLeft(ptLeft);

			if (barA.IsMilestone()) 
			{
				icond._ptMilestoneArea_TextBottomMax = Math.Max(icond._ptMilestoneArea_TextBottomMax, textbox.GetBottom());
			}
		}

		/// <summary>
		/// Returns true only when the centre symbol code is not positive and the left and right
		/// codes are neither both positive nor both zero. Example: L=1, R=0 gives true.
		/// </summary>
		private static bool IsMilestoneTypeLayout(ActivityBar barA) 
		{
			if (barA.S_CSYM[0] > 0)
				return false;

			if (barA.S_LSYM[0] > 0 && barA.S_RSYM[0] > 0)
				return false;
			if (barA.S_LSYM[0] == 0 && barA.S_RSYM[0] == 0)
				return false;

			return true;
		}

		internal static DateTime FindSplitPoint(ActivityBar bar, IInternalCondition icond) 
		{
			// Percent complete is cast to an int. The split is that share of the span measured
			// from ES.
			int nPC = (int) bar.S_PC;
			long splitTick;
			if (icond.ProgressBarIsCalendarSensitive && !bar.IsGroupBar()) 
			{
				KZCalendar.COneCalendar calendar = icond.Calendar.GetOneCalendar(bar.S_WPN.ToInt32());
				// Working time is scaled by the percentage, multiplying before dividing so integer
				// truncation happens only once. The result is then added to ES along the calendar.
				long duration = calendar.TimeMinusTime(bar.S_EF[0].Ticks, bar.S_ES[0].Ticks) * nPC / 100;
				splitTick = calendar.TimePlusDuration(bar.S_ES[0].Ticks, duration, false);
			}
			else 
			{
				// Linear case: ES day 0, EF day 10, PC 30 gives ticks at day 3.
				splitTick = bar.S_ES[0].Ticks + (bar.S_EF[0] - bar.S_ES[0]).Ticks * nPC / 100;
			}

			if (icond.DateProgressed.Ticks > 0) 
			{
				// With a progress date, the split is pushed to at least one day past it, but never
				// beyond EF.
				splitTick = Math.Min(bar.S_EF[0].Ticks, Math.Max(splitTick, icond.DateProgressed.Ticks + TimeSpan.TicksPerDay));
			}

			// At 0 percent, 100 percent or at EF, the exact tick is returned without rounding.
			if (nPC == 0 || nPC == 100 || splitTick == bar.S_EF[0].Ticks)
				return new DateTime(splitTick);

			// Other splits are rounded to the nearest midnight and kept within ES..EF.
			DateTime roundDown = Round(new DateTime(splitTick));
			if (roundDown < bar.S_ES[0]) 
				roundDown = bar.S_ES[0];
			if (roundDown > bar.S_EF[0]) 
				roundDown = bar.S_EF[0];
			return roundDown;
		}

		private static DateTime Round(DateTime dt) 
		{
			// Adding half a day before truncating rounds to the nearest midnight; 12:00 exactly
			// rounds up to the next day.
			return new DateTime((dt.Ticks + TimeSpan.TicksPerDay / 2L) / TimeSpan.TicksPerDay * TimeSpan.TicksPerDay);
		}
	}
}
