/*
 * Lays out and drives the drawing of a bar chart on an Excel sheet. INTERNAL_CONDITION is built
 * once per run from the document, an ExcelHelper and the user's choices. Its constructor measures
 * how Excel turns column widths and row heights into points, sizes the sheet's columns and rows,
 * and stores each area's position both in points and in cell coordinates.
 * CExcelBarchart.CreateBarchart checks that the period has something to draw, then builds that
 * layout and passes the same helper and layout through the background, bar, group-name, page-setup
 * and final-adjustment steps. The helper is released whether or not a step fails. AppSettings only
 * builds a per-user settings file path.
 */
using System;
using KZCalendar;
using Kouteizu.Network;
using System.Data;
using System.Windows.Forms;
using Kouteizu.DataType;
using Kouteizu.Commands;
using Kouteizu.NetworkCommand;
using ExcelConstants;
using System.Configuration;
using DotNetHelper;
using System.Reflection;
using System.Drawing ;
using System.IO;

namespace AppExcelBarchart
{
    /// <summary>
    /// 描画条件を内部処理に適した形に変換して保持する。
    /// </summary>
    /// <remarks>
    /// 過度なencapsulationにより、CExcelBarchartの振る舞いを知ることが困難になっている。
    /// </remarks>
    public class INTERNAL_CONDITION : IInternalCondition
    {
        #region field
        /// <summary>
        /// Set in the constructor truncated to midnight; DateTo and every tick-to-point conversion
        /// are measured from it.
        /// </summary>
        private readonly DateTime _dateFrom;
        private readonly int _howManyDays;
        private readonly BarLayout _barlayout;
        private readonly DateTime _dateProgressed;
        /// <summary>
        /// Column width of one day as Excel actually stored it, its width in points, and that width
        /// spread over a day's ticks. For example, a 24 pt day makes six hours (a quarter of
        /// TicksPerDay) come out as 6 pt.
        /// </summary>
        private double _columnWidthPerCell;
        private double _ptPerCell;
        private double _ptPerTick;
        /// <summary>
        /// Calibration results of SettingHorizontalAxis2Of2 that PtToColumnWidth uses to turn a
        /// point width back into an Excel column width.
        /// </summary>
        public double _constPt1ColumnWidth;
        public double _constPtPerPixel;
        public double _constSlope;
        public double _constIntercept;
        public double _constSlopeBelow1Column;
        /// <summary>
        /// Start as the height of row 1 (scaled for some layouts) and are then replaced in
        /// CalcRowHeights by the heights Excel reports after setting them.
        /// </summary>
        public double _CalendarArea_ptPerExcelRow;
        public double _MilestoneArea_ptPerExcelRow;
        public double _BarchartArea_ptPerExcelRow;
        public double _BarchartArea_ptDesHeight;
        public double _BarchartArea_ptBarHeight;
        private int _GroupNameArea_ColumnCount;
        public int _BarchartArea_ColumnCount;
        public int _NoteArea_ColumnCount;
        public int _CalendarArea_ExcelRowCount;
        public int _MilestoneArea_ExcelRowCount;
        public int _BarchartArea_ExcelRowCount;
        public double _GroupNameArea_Width;
        public double _BarchartArea_Width;
        public double _NoteArea_Width;
        /// <summary>
        /// Area corners in points, with x from the left of the group-name area and y from the top
        /// of the calendar area. They are filled by AdjustHorizontalDirection and
        /// AdjustVerticalDirection.
        /// </summary>
        public APoint _GroupNameArea_TopLeft;
        public APoint _GroupNameArea_BottomRight;
        public APoint _CalendarArea_TopLeft;
        public APoint _CalendarArea_BottomRight;
        public APoint _MilestoneArea_TopLeft;
        public APoint _MilestoneArea_BottomRight;
        public APoint _BarchartArea_TopLeft;
        public APoint _BarchartArea_BottomRight;
        /// <summary>
        /// Area extents in 1-based Excel column/row indexes, so that Right and Bottom name the
        /// first column or row after the area.
        /// </summary>
        public Rectangle _GroupNameArea_ExcelCell;
        public Rectangle _CalendarArea_ExcelCell;
        public Rectangle _MilestoneArea_ExcelCell;
        public Rectangle _BarchartArea_ExcelCell;
        public Rectangle _NoteArea_ExcelCell;
        public int _ImageExcelRowCount;
        public int _ImageColumnCount;
        private readonly CSingleCalendar _calendars;
        /// <summary>
        /// Calendar number taken from the document; GetBackgroundCalendar looks it up in
        /// _calendars.
        /// </summary>
        private readonly int backgroundCalendarWnum;
        /// <summary>
        /// Both start at 0 in the constructor. ApplyFinalAdjustment compares them with the
        /// milestone bottom and the group-name column widths to decide whether to grow the last
        /// milestone row or a group-name column.
        /// </summary>
        public double _ptMilestoneArea_TextBottomMax;
        public double _ptGroupNameArea_TextRightMax;
        /// <summary>
        /// Pointsを埋めるためにはPt1Pixel倍のPixelが必要となる。デフォルトの値は0.75（Pixels）。
        /// </summary>
        public double PointsPerPixel
        {
            get
            {
                // Fixed at 0.75 pt per pixel. The final adjustment pads by 10 pixels, which is 7.5
                // pt.
                return _pt1Pixel;
            }
        }
        
        /// <summary> 表示起始日付 </summary>
        public DateTime DateFrom 
        {
            get
            {
                return _dateFrom;
            }
        }


        /// <summary> 表示終了日付 </summary>
        public DateTime DateTo
        {
            get
            {
                // Because _dateFrom is a midnight, this is the midnight just after the last shown
                // day. For example, a start day plus 30 days ends at the start of day 31.
                return _dateFrom.AddDays(_howManyDays);
            }
        }


        /// <summary> 表示日数 </summary>
        public int Days
        {
            get
            {
                return _howManyDays;
            }
        }


        /// <summary> 表示レイアウト </summary>
        public BarLayout Barlayout
        {
            get
            {
                return _barlayout;
            }
        }


        /// <summary> 出来高日付 </summary>
        public DateTime DateProgressed
        {
            get 
            { 
                return _dateProgressed; 
            }
        }


        /// <summary> 出来高バーをカレンダ方式にするか否かの設定値 </summary>
        public bool ProgressBarIsCalendarSensitive { get; set; }


        /// <summary> Excelから見た本帳票の列数 </summary>
        public int ColumnCount
        {
            get
            {
                // The constructor compares this total against the sheet's column count before it
                // sets any area widths.
                return _GroupNameArea_ColumnCount + _BarchartArea_ColumnCount + _NoteArea_ColumnCount;
            }
        }

        /// <summary> Excelから見たGroupName部分の列数 </summary>
        public int GroupNameArea_ColumnCount
        {
            get
            {
                return _GroupNameArea_ColumnCount;
            }
        }

        /// <summary> カレンダ </summary>
        public CSingleCalendar Calendar
        {
            get
            {
                return _calendars;
            }
        }

        private readonly double _pt1Pixel = 0.75;
        #endregion

        #region public method
        /// <summary>
        /// The steps run in a fixed order. The dates and layout must be set before
        /// SettingAxisCoefficient (which switches on _barlayout) and CalcRowColumnCounts (which
        /// walks nodes between DateFrom and DateTo). The counts must exist before widths and
        /// heights are set, and those must exist before the point and cell arrangement.
        /// </summary>
        public INTERNAL_CONDITION(KZDocument doc, ExcelHelper helper, UserCondition usercond)
        {
            // usercondの各変数に設定された値は、ttmmnnhhssfff形式のDateTime.Ticksとなる。なお、ttは十の位のみ。
            // Ticksを扱いやすくするため、ttmmnn0000000000形式に変換する。
            _dateFrom = new DateTime(usercond.dateFrom.Ticks / TimeSpan.TicksPerDay * TimeSpan.TicksPerDay);
            _howManyDays = usercond.howManyDays;
            _barlayout = usercond.barlayout;
            // Truncated to the start of its day in the same way as the start date.
            _dateProgressed = new DateTime(usercond.dateProgressed.Ticks / TimeSpan.TicksPerDay * TimeSpan.TicksPerDay);

            //出来高バーをカレンダ方式にするかの設定値をセット(Default:false)
            AppSettingsReader reader = new AppSettingsReader();
            // Read from the application configuration on every construction and unboxed to bool.
            ProgressBarIsCalendarSensitive = (bool)(reader.GetValue("ProgressBarIsCalendarSensitive", typeof(bool)));

            SettingAxisCoefficient(helper, usercond);
            CalcRowColumnCounts(doc, usercond);

            // Checked before CalcAreaWidth, so no column range is built past the sheet's last
            // column.
            if (ColumnCount > helper.GetColumnsCount())
            {
                // 帳票の最大列数よりも大きい場合、例外を送出
                throw new System.ApplicationException("Excelで表示可能な列数を超えています。表示日数を減らしてください。");
            }

            CalcAreaWidth(helper);
            CalcRowHeights(helper);

            AdjustSheetArrangement();
            AdjustWholeSize();

            _calendars = CreateCalendar(doc);
            backgroundCalendarWnum = doc.GetBackgroundCalendarNumber();

            _ptMilestoneArea_TextBottomMax = 0;
            _ptGroupNameArea_TextRightMax = 0;
        }
        #endregion

        #region private method
        /// <summary> 	図面座向テキスト座標へ変換する位置関係の定数の設定。 </summary>
        /// <remarks>
        /// セルの幅と高さをPt単位で表した場合、場所によってセル幅と座標間隔が異なる。(8Ptと8.43Ptの差は大きな誤差を生じる)
        /// また、セル高さをΔPtだけ大きくしても座標間隔はΔPtだけ大きくならない。(3.25の格子線に対し、12.5は一致しない)
        /// ゆえに、Ptを基に位置を算出すると正確ではないため、セル幅とセル高に対し、座標間隔が正確になるように定数値を設定する。
        ///  * セル高：基点のセル高、定倍数のセル高を元に傾き、切片を設定。
        ///  * セル幅：セル幅が1、セル幅が10Pt（ExcelCellW_10Pt）、セル幅が100Ptについて座標間隔が正確になるように算出。
        ///    座標間隔がひとつ前の値を超えるまで連続的に線形補間し、場合分けして使用する。
        /// </remarks>
        private void SettingAxisCoefficient(ExcelHelper helper, UserCondition usercond)
        {
            // Each horizontal step borrows column A and restores the width it read first. Only
            // then are the standard row heights taken from row 1.
            SettingHorizontalAxis1Of2(helper, usercond);
            SettingHorizontalAxis2Of2(helper);
            SetStandardRowHeights(helper);
        }

        private void SettingHorizontalAxis1Of2(ExcelHelper helper, UserCondition usercond)
        {
            // The width read here before column A is changed is what gets restored at the end.
            double width = helper.GetColumnWidth();

            helper.SetColumnWidth("A:A", usercond.columnWidthPerCell);
            // Reads the width back instead of keeping usercond.columnWidthPerCell, so the bar
            // columns later get exactly the width that was measured in points.
            _columnWidthPerCell = helper.GetColumnWidth("A:A");
            _ptPerCell = helper.GetWidth("A:A");
            _ptPerTick = _ptPerCell / TimeSpan.TicksPerDay;

            helper.SetColumnWidth(width);
        }

        private void SettingHorizontalAxis2Of2(ExcelHelper helper)
        {
            double width = helper.GetColumnWidth("A:A");

            // Measures three sample widths (1, 10 and 100), because the point size of a column is
            // not proportional to its width value.
            helper.SetColumnWidth("A:A", 1);
            _constPt1ColumnWidth = helper.GetWidth("A:A");

            helper.SetColumnWidth("A:A", 10.0);
            double excel10Width = helper.GetColumnWidth("A:A");
            double pt10Width = helper.GetWidth("A:A");
            helper.SetColumnWidth("A:A", 100.0);
            double excel100Width = helper.GetColumnWidth("A:A");
            double pt100Width = helper.GetWidth("A:A");

            // The line through the (points, width) samples for widths 10 and 100. For example, if
            // 10 measures 75 pt and 100 measures 705 pt, the slope is 90/630 ≈ 0.1429 and the
            // intercept is 10 − 75×0.1429 ≈ −0.714, so 150 pt maps to about 20.71.
            _constSlope = (excel10Width - excel100Width) / (pt10Width - pt100Width);
            _constIntercept = excel10Width - pt10Width * _constSlope;
            // Below one width unit the mapping is a plain ratio through zero: points divided by
            // the point size of width 1.
            _constSlopeBelow1Column = 1 / _constPt1ColumnWidth;

            helper.SetColumnWidth("A:A", width);
        }

        /// <summary>
        /// 図面項目内の定数設定で用いる比較的小さいセル高
        /// </summary>
        /// <remarks>
        /// その他の変更不可能なセル高は、パラメータ変更で対応する。
        /// </remarks>
        private void SetStandardRowHeights(ExcelHelper helper)
        {
            // Row 1's height is the starting height for every area. CalcRowHeights then applies it
            // to the area rows and measures it again.
            double standardHeight = helper.GetRowHeight("1:1");
            _CalendarArea_ptPerExcelRow = standardHeight;
            _MilestoneArea_ptPerExcelRow = standardHeight;
            _BarchartArea_ptPerExcelRow = standardHeight;
            switch (_barlayout)
            {
            case BarLayout.LatestPlan:
            case BarLayout.LatestPlanAndProgress:
                _BarchartArea_ptDesHeight = standardHeight;
                // The bar is drawn 4 pixels (3 pt) shorter than the row.
                _BarchartArea_ptBarHeight = standardHeight - _pt1Pixel * 4;
                break;
            case BarLayout.InitialPlanAndProgressWithLatestPlan:
                // This layout makes bar rows 1.5 times the standard height. Layouts not listed
                // here leave the description and bar heights at 0.
                _BarchartArea_ptPerExcelRow *= 1.5;
                _BarchartArea_ptDesHeight = standardHeight;
                _BarchartArea_ptBarHeight = standardHeight - _pt1Pixel * 4;
                break;
            }
        }


        /// <summary> 	図面の行列数を算出する </summary>
        /// <remarks>
        /// GroupName部の末尾に関しては、列を未使用にしているため、図面上は「-1」をしていない。
        /// </remarks>
        private void CalcRowColumnCounts(KZDocument doc, UserCondition usercond)
        {
            // The three extra columns are the 5-wide first column, the zero-width adjustment
            // column and the 5-wide last column that CalcGroupNameAreaWidth sets. For example, a
            // depth of 2 gives 5 columns: A, B:C, D and E.
            _GroupNameArea_ColumnCount = GetMaxNodeDepth(doc, TREEID.WBS) + 3;
            _BarchartArea_ColumnCount = _howManyDays;
            _NoteArea_ColumnCount = 1;

            ////カレンダ、ここから下はバーチャート、ツリー以外はノード数で行数を算出
            _CalendarArea_ExcelRowCount = 4;
            // One extra row is added whenever milestones are shown. Without milestones the area
            // has no rows.
            _MilestoneArea_ExcelRowCount = usercond.bShowMilestone 
                ? (GetNodeCount(doc, TREEID.SW) + 1)
                : 0;
            // Each WBS node takes two Excel rows, which is why BarchartRowToPt multiplies by 2.
            _BarchartArea_ExcelRowCount = GetNodeCount(doc, TREEID.WBS) * 2;
        }

        private int GetMaxNodeDepth(KZDocument doc, TREEID treeId)
        {
            // A group node counts at its own Level and any other node at Level − 1. A tree of
            // level-1 non-group nodes therefore yields 0, the floor set by the initial value.
            int maxLevel = 0;
            TreeNodeIterator tni = new TreeNodeIterator(doc, treeId, DateFrom, DateTo);
            TreeNode tn = tni.First();

            while (tn != null)
            {
                if (KZCommand.IsGroupNode(tn))
                {
                    maxLevel = Math.Max(tn.Level, maxLevel);
                }
                else
                {
                    maxLevel = Math.Max(tn.Level - 1, maxLevel);
                }
                tn = tni.Next();
            }

            return maxLevel;
        }

        private int GetNodeCount(KZDocument doc, TREEID treeId)
        {
            int nodeCount = 0;
            // Counts only the nodes the iterator returns for the displayed period, the same filter
            // GetMaxNodeDepth uses.
            TreeNodeIterator tni = new TreeNodeIterator(doc, treeId, DateFrom, DateTo);
            TreeNode tn = tni.First();

            while (tn != null)
            {
                nodeCount++;
                tn = tni.Next();
            }

            return nodeCount;
        }

        private void CalcAreaWidth(ExcelHelper helper)
        {
            CalcGroupNameAreaWidth(helper);
            CalcBarchartAreaWidth(helper);
            CalcNoteAreaWidth(helper);
        }

        private void CalcGroupNameAreaWidth(ExcelHelper helper)
        {
            _GroupNameArea_Width = 0;

            if (GroupNameArea_ColumnCount > 0)
            {
                helper.SetColumnWidth("A:A", 5);
                _GroupNameArea_Width += helper.GetWidth("A:A");
                helper.SetColumnWidth("B:B", 8);
                // One B column is measured and multiplied, because B through column count−2 all
                // get width 8 in the next line. The zero-width column adds nothing to the total.
                _GroupNameArea_Width += helper.GetWidth("B:B") * (GroupNameArea_ColumnCount - 3);
                helper.SetColumnWidth("B:" + ToColumnString(GroupNameArea_ColumnCount - 2), 8);
                helper.SetColumnWidth(ToColumnString(GroupNameArea_ColumnCount - 1) + ":" + ToColumnString(GroupNameArea_ColumnCount - 1), 0);
                helper.SetColumnWidth(ToColumnString(GroupNameArea_ColumnCount) + ":" + ToColumnString(GroupNameArea_ColumnCount), 5);
                _GroupNameArea_Width += helper.GetWidth(ToColumnString(GroupNameArea_ColumnCount) + ":" + ToColumnString(GroupNameArea_ColumnCount));
            }
        }

        private void CalcBarchartAreaWidth(ExcelHelper helper)
        {
            // バーチャート部の列幅(width)を算出
            _BarchartArea_Width = TickToPoint(Days * TimeSpan.TicksPerDay);
            // Bar columns start right after the group-name columns, one column per day.
            string bcAreaColRange = ToColumnString(GroupNameArea_ColumnCount + 1) + ":" + ToColumnString(GroupNameArea_ColumnCount + Days);
            helper.SetColumnWidth(bcAreaColRange, _columnWidthPerCell);
        }

        private double TickToPoint(long tick)
        {
            return tick * _ptPerTick;
        }

        private long TickFromPoint(double width)
        {
            // Rounds to the nearest tick, so a round trip through TickToPoint recovers the tick
            // count.
            return (long)Math.Round(width / _ptPerTick);
        }

        public double DateTimeToPt(DateTime date)
        {
            // Example: with the bar area starting at x=120 and 24 pt per day, a time 2.5 days
            // after DateFrom maps to 120 + 60 = 180.
            return _BarchartArea_TopLeft.X + TickToPoint(date.Ticks - DateFrom.Ticks);
        }


        public DateTime PtToDateTime(double pt)
        {
            return new DateTime(DateFrom.Ticks + TickFromPoint(pt - _BarchartArea_TopLeft.X));
        }


        public int DateTimeToColumn(DateTime date)
        {
            double ptDelta = TickToPoint(date.Ticks - DateFrom.Ticks);
            // The 0.001 keeps a quotient like 2.9999999 from floor-rounding down to column 2. A
            // date exactly on a day boundary lands in the column of the day that starts there.
            int cellDelta = (int)(Math.Floor(ptDelta / _ptPerCell + 0.001));
            return _BarchartArea_ExcelCell.Left + cellDelta;
        }

        private void CalcNoteAreaWidth(ExcelHelper helper)
        {
            // The width value 20 is passed to SetColumnWidth as a column width, not as points. One
            // column is measured and multiplied by the note column count before the whole note
            // range is set.
            int ptNoteWidth = 20;
            string noteAreaColRange = ToColumnString(GroupNameArea_ColumnCount + _BarchartArea_ColumnCount + 1) + ":" + ToColumnString(GroupNameArea_ColumnCount + _BarchartArea_ColumnCount + 1);
            helper.SetColumnWidth(noteAreaColRange, ptNoteWidth);
            _NoteArea_Width = helper.GetWidth(noteAreaColRange) * _NoteArea_ColumnCount;

            noteAreaColRange = ToColumnString(GroupNameArea_ColumnCount + _BarchartArea_ColumnCount + 1) + ":" + ToColumnString(GroupNameArea_ColumnCount + _BarchartArea_ColumnCount + _NoteArea_ColumnCount);
            helper.SetColumnWidth(noteAreaColRange, ptNoteWidth);
        }

        #region CalcRowHeights methods
        /// <remarks>
        /// Excelの行高の算出には算出が容易であるがExcelのバグにより実際と乖離が生じるGetRowHeightと
        /// 乖離は生じないが値の算出に手間がかかるGetHeightを用いる。
        /// 
        /// セルに対して設定を行うとセルとセルの間にスキマを生じるため、図面項目内に不要なスキマが存在しないよう
        /// インデックス番号同士の指定で行高を設定して、隣接するセルが接するようにしている。
        /// </remarks>
        private void CalcRowHeights(ExcelHelper helper)
        {
            // カレンダ部セルの行高(_CalendarArea_ptPerExcelRow)を計算します
            SetRowHeights(helper, 1, 4, _CalendarArea_ptPerExcelRow);
            // Keeps the height Excel reports for rows 1–4 rather than the requested value, so the
            // calendar coordinates follow the sheet.
            _CalendarArea_ptPerExcelRow = helper.GetRowHeight("1:4");


            // マイルストーン部セルの行高(_MilestoneArea_ptPerExcelRow)を計算します
            int from = _CalendarArea_ExcelRowCount + 1;
            // Milestone rows follow the calendar rows. With 4 calendar rows and 3 milestone rows
            // this is 5:7, and the bar rows then start at 8.
            int to = _CalendarArea_ExcelRowCount + _MilestoneArea_ExcelRowCount;
            SetRowHeights(helper, from, to, _MilestoneArea_ptPerExcelRow);
            _MilestoneArea_ptPerExcelRow = helper.GetRowHeight(from.ToString() + ":" + to.ToString());

            // バーチャート部セルの行高(_BarchartArea_ptPerExcelRow)を計算します
            from = _CalendarArea_ExcelRowCount + _MilestoneArea_ExcelRowCount + 1;
            to = _CalendarArea_ExcelRowCount + _MilestoneArea_ExcelRowCount + _BarchartArea_ExcelRowCount;
            SetRowHeights(helper, from, to, _BarchartArea_ptPerExcelRow);
            _BarchartArea_ptPerExcelRow = helper.GetRowHeight(from.ToString() + ":" + to.ToString());
        }

        /// <summary> 指定行範囲のセルの行高を設定 </summary>
        /// <param name="helper">設定するExcelHelperのインスタンス</param>
        /// <param name="from">高さを設定する最初の行</param>
        /// <param name="to">高さを設定する最後の行</param>
        /// <param name="height">設定する行高</param>
        private static void SetRowHeights(ExcelHelper helper, int from, int to, double height)
        {
            // Builds an Excel row range such as "8:27", so the whole block gets its height in one
            // call.
            helper.SetRowHeight(from + ":" + to, height);
        }
        #endregion

        private void AdjustSheetArrangement()
        {
            AdjustHorizontalDirection();
            AdjustVerticalDirection();
            AdjustCellSize();
        }


        private void AdjustHorizontalDirection()
        {
            // The group-name area starts at x=0. The calendar, milestone and bar areas all share
            // one horizontal span to its right.
            _GroupNameArea_TopLeft.X = 0;
            _GroupNameArea_BottomRight.X = _GroupNameArea_TopLeft.X + _GroupNameArea_Width;

            _CalendarArea_TopLeft.X = _MilestoneArea_TopLeft.X = _BarchartArea_TopLeft.X = _GroupNameArea_BottomRight.X;
            _CalendarArea_BottomRight.X = _MilestoneArea_BottomRight.X = _BarchartArea_BottomRight.X = _BarchartArea_TopLeft.X + _BarchartArea_Width;
        }


        private void AdjustVerticalDirection()
        {
            // The areas stack downward: calendar, then milestones, then the band shared by group
            // names and bars. For example, 4 rows of 15 pt end at 60, and 3 milestone rows end at
            // 105.
            _CalendarArea_TopLeft.Y = 0;
            _CalendarArea_BottomRight.Y = _CalendarArea_TopLeft.Y + _CalendarArea_ptPerExcelRow * _CalendarArea_ExcelRowCount;

            _MilestoneArea_TopLeft.Y = _CalendarArea_BottomRight.Y;
            _MilestoneArea_BottomRight.Y = _MilestoneArea_TopLeft.Y + _MilestoneArea_ptPerExcelRow * _MilestoneArea_ExcelRowCount;

            _GroupNameArea_TopLeft.Y = _BarchartArea_TopLeft.Y = _MilestoneArea_BottomRight.Y;
            _GroupNameArea_BottomRight.Y = _BarchartArea_BottomRight.Y = _BarchartArea_TopLeft.Y + _BarchartArea_ptPerExcelRow * _BarchartArea_ExcelRowCount;
        }


        private void AdjustCellSize()
        {
            _GroupNameArea_ExcelCell.X = 1;
            _GroupNameArea_ExcelCell.Y = 1;
            _GroupNameArea_ExcelCell.Width = GroupNameArea_ColumnCount;
            _GroupNameArea_ExcelCell.Height = _BarchartArea_ExcelRowCount;

            // Rectangle.Right is X + Width. With 5 group columns, Right is 6, so the calendar,
            // milestone and bar areas start at column F.
            _CalendarArea_ExcelCell.X = _GroupNameArea_ExcelCell.Right;
            _CalendarArea_ExcelCell.Y = 1;
            _CalendarArea_ExcelCell.Width = _BarchartArea_ColumnCount;
            _CalendarArea_ExcelCell.Height = _CalendarArea_ExcelRowCount;

            _MilestoneArea_ExcelCell.X = _GroupNameArea_ExcelCell.Right;
            // Calendar Y=1 with Height 4 gives Bottom 5, so milestones start at row 5, the same
            // first row CalcRowHeights uses.
            _MilestoneArea_ExcelCell.Y = _CalendarArea_ExcelCell.Bottom;
            _MilestoneArea_ExcelCell.Width = _BarchartArea_ColumnCount;
            _MilestoneArea_ExcelCell.Height = _MilestoneArea_ExcelRowCount;

            _BarchartArea_ExcelCell.X = _GroupNameArea_ExcelCell.Right;
            _BarchartArea_ExcelCell.Y = _MilestoneArea_ExcelCell.Bottom;
            _BarchartArea_ExcelCell.Width = _BarchartArea_ColumnCount;
            _BarchartArea_ExcelCell.Height = _BarchartArea_ExcelRowCount;

            _NoteArea_ExcelCell.X = _BarchartArea_ExcelCell.Right;
            _NoteArea_ExcelCell.Y = _CalendarArea_ExcelCell.Bottom;
            _NoteArea_ExcelCell.Width = _NoteArea_ColumnCount;
            _NoteArea_ExcelCell.Height = _BarchartArea_ExcelRowCount;
        }


        private void AdjustWholeSize()
        {
            // Adds up the same area counts as the constructor's column check, now also for rows.
            _ImageExcelRowCount = _CalendarArea_ExcelRowCount + _MilestoneArea_ExcelRowCount + _BarchartArea_ExcelRowCount;
            _ImageColumnCount = GroupNameArea_ColumnCount + _BarchartArea_ColumnCount + _NoteArea_ColumnCount;
        }


        private static CSingleCalendar CreateCalendar(KZDocument doc)
        {
            // The calendar is filled in a set order: Initialize, then descriptions from A_WPNDEF
            // keyed by WNUM, then records from A_WPN, and finally Creation_Complete.
            CSingleCalendar calendars = new CSingleCalendar();
            calendars.Initialize();

            foreach (DataRow row in doc.KZDataSet.Tables["A_WPNDEF"].Rows)
            {
                calendars.Creation_SetDescription(
                    (int)KZConvert.To(typeof(int), row["WNUM"]),
                    (string)KZConvert.To(typeof(string), row["WDES"])
                );
            }
            foreach (DataRow row in doc.KZDataSet.Tables["A_WPN"].Rows)
            {
                calendars.Creation_AddRecord(
                    (int)KZConvert.To(typeof(int), row["WNUM"]),
                    (DateTime)KZConvert.To(typeof(DateTime), row["dateFrom"]),
                    (DateTime)KZConvert.To(typeof(DateTime), row["dateUntil"]),
                    (string)KZConvert.To(typeof(string), row["timeFrom"]),
                    (string)KZConvert.To(typeof(string), row["timeUntil"]),
                    (string)KZConvert.To(typeof(string), row["szDayOfWeek"]),
                    (string)KZConvert.To(typeof(string), row["szType"])
                );
            }
            calendars.Creation_Complete();

            return calendars;
        }

        public double BarchartRowToPt(int row)
        {
            // The row index counts WBS nodes, two Excel rows each. For example, node 3 with 15 pt
            // rows and the area top at 105 lies at 105 + 90 = 195.
            return _BarchartArea_TopLeft.Y + _BarchartArea_ptPerExcelRow * row * 2;
        }

        public double MilestoneRowToPt(int row)
        {
            // Milestone rows are one Excel row each, counted from the top of the milestone area.
            return _MilestoneArea_TopLeft.Y + _MilestoneArea_ptPerExcelRow * row;
        }
        #endregion
        #region private to internal assembly method
        public double PtToColumnWidth(double valuePt)
        {
            // Widths of at least one width unit's size use the fitted line, clamped at 0. Smaller
            // widths use the ratio through zero. Both results are rounded to 0.01.
            if (valuePt >= _constPt1ColumnWidth)
            {
                return RoundColumnWidth(Math.Max(0, valuePt * _constSlope + _constIntercept));
            }
            else
            {
                return RoundColumnWidth(valuePt * _constSlopeBelow1Column);
            }
        }

        /// <summary>列幅を小数点以下第二位(Excel上の1語の幅の1%)まで。 </summary>
        private static double RoundColumnWidth(double value)
        {
            // Rounds half up to hundredths. For example, 12.346 becomes floor(1234.6 + 0.5) × 0.01
            // = 12.35.
            return Math.Floor(value / 0.01 + 0.5) * 0.01;
        }

        /// <summary> 数値を番地表記に変換 </summary>
        private static string ToColumnString(int column)
        {
            return CExcelBarchart.IndexToColumnString(column);
        }

        public COneCalendar GetBackgroundCalendar()
        {
            // Looks up, by the number read from the document, the calendar built in
            // CreateCalendar.
            return Calendar.GetOneCalendar(backgroundCalendarWnum);
        }


        #endregion
    }
    public class AppSettings
    {
        /// <summary>
        /// The path is ApplicationData, fixed subfolders, a folder named after the entry assembly's
        /// main module, and a file named after that module with a .settings extension. The folder
        /// is created only when asked and only if it is absent.
        /// </summary>
        public static string GetSettingsFilePath(bool bCreateFolderIfNotExist)
        {
            string fullName = Assembly.GetEntryAssembly().GetModules()[0].FullyQualifiedName;
            string appName = Path.GetFileNameWithoutExtension(fullName);
            string path = GetUserSettingsPath(appName); 
            
            if (bCreateFolderIfNotExist)
            {
                string folder = Path.GetDirectoryName(path);
                if (!Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
            }
            return path;
        }
        private static string GetUserSettingsPath(string appName)
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                "WebI", "Kouteizu", appName, appName + ".settings");
        }


    }

    /// <summary>
    /// バーチャート印刷クラス
    /// </summary>
    public class CExcelBarchart
    {
        /// <summary>
        /// Excelファイルにバーチャートを印刷する
        /// </summary>
        public void CreateBarchart(KZDocument doc, UserCondition userCond, ProgressBar progressBar, Settings settings)
        {
            // Declared outside the try so that catch and finally can release the helper even if a
            // failure happens after it was created.
            ExcelHelper helper = null;

            try
            {
                // Runs before the helper is created, so an empty period fails before any Excel
                // work.
                CheckUserCondition(userCond, doc);
                SettingProgressBar(progressBar, 1, 7, 1, 1);   // メソッド開始時の1回とループ6回で計7回カウントアップ
                helper = new ExcelHelper();  // single ExcelHelper instance.
                CountUpProgressBar(progressBar);   // 1回目
                // The status is set to false before the drawing steps. It is set back to true only
                // after every step succeeds; on failure, ExceptionRelease runs instead.
                helper.SetStatus(false, false);
                INTERNAL_CONDITION icond = new INTERNAL_CONDITION(doc, helper, userCond);
                CountUpProgressBar(progressBar);   // 2回目
                // The order matters: the background comes before the bars (milestones are merged
                // onto it), the bars come before the group-name labels, and the final adjustment
                // comes last to check the finished layout.
                CreateBackground(helper, icond);
                CountUpProgressBar(progressBar);   // 3回目
                CreateBarsAndTexts(doc, helper, icond, settings);
                CountUpProgressBar(progressBar);   // 4回目
                CreateGroupNameArea(doc, helper, icond, settings);
                CountUpProgressBar(progressBar);   // 5回目
                PageSetup(helper);
                CountUpProgressBar(progressBar);   // 6回目
                ApplyFinalAdjustment(helper, icond);
                CountUpProgressBar(progressBar);   // 7回目
                helper.SetStatus(true, true);
            }
            catch
            {
                // On failure both ExceptionRelease here and Release in finally run, and the bare
                // throw passes on the original exception.
                if (helper != null)
                {
                    helper.ExceptionRelease();
                }
                throw;
            }
            finally
            {
                // 確実にリソースの開放を行う。
                if (helper != null)
                {
                    helper.Release();
                }
                GC.Collect();
                // Resets Minimum and Value to 0 on every exit, so the bar shows empty after both
                // success and failure.
                InitProgressBar(progressBar);   // 最後にveluを0に戻す
            }
        }

        /// <summary> 印刷対象が存在するか検証 </summary>
        private static void CheckUserCondition(UserCondition userCond, KZDocument doc)
        {
            //ここまでの出力条件で工事工程表から印刷対象を検索
            DateTime dateFrom = userCond.dateFrom;
            // This window starts at the untruncated dateFrom, while INTERNAL_CONDITION starts its
            // window at midnight of that day.
            DateTime dateTo = dateFrom.AddDays(userCond.howManyDays);
            TreeNodeIterator tni = new TreeNodeIterator(doc, TREEID.WBS, dateFrom, dateTo);

            // 列挙できなかった場合
            if (tni.First() == null)
            {
                throw new System.ApplicationException("工程表の指定された期間内に描画可能なバーが存在しません");
            }
        }
        private static void SettingProgressBar(ProgressBar progressBar, int min, int max, int step, int value)
        {
            // Every progress helper accepts a null ProgressBar and then does nothing.
            if (progressBar != null)
            {
                progressBar.Minimum = min;
                progressBar.Maximum = max;
                progressBar.Step = step;
                progressBar.Value = value;
            }
        }
        private static void InitProgressBar(ProgressBar progressBar)
        {
            if (progressBar != null)
            {
                progressBar.Minimum = 0;
                progressBar.Value = 0;
            }
        }

        private static void CountUpProgressBar(ProgressBar progressBar)
        {
            if (progressBar != null)
            {
                progressBar.PerformStep();
            }
        }

        /// <summary> 印刷設定 </summary>
        private static void PageSetup(ExcelHelper helper)
        {
            try
            {
                // Landscape on A3 paper. The remaining arguments go to ExcelHelper.PageSetup
                // unchanged.
                helper.PageSetup(
                    XlPageOrientation.xlLandscape,
                    XlPaperSize.xlPaperA3,
                    false,
                    1,
                    1);
            }
            catch (System.Runtime.InteropServices.COMException e)
            {
                // A3に非対応のプリンタの場合
                System.Windows.Forms.MessageBox.Show(
                    "Excelの呼び出し中にエラーが発生しました。" + "\r\n" +
                    e.Message + "\r\n" +
                    "プリンタの設定を確認してください。",
                    "Error",
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }
        /// <summary>
        /// Excelでの背景作成
        /// </summary>
        internal static void CreateBackground(ExcelHelper helper, INTERNAL_CONDITION icond)
        {
            FrameCreator fc = new FrameCreator(helper, icond);
            fc.CreateBackground();
        }

        /// <summary>図面の微調整を行うメソッド</summary>
        protected static void ApplyFinalAdjustment(ExcelHelper helper, INTERNAL_CONDITION icond)
        {
            // Milestone rows are adjusted before group-name columns; the two steps touch separate
            // rows and columns.
            LastSettingMilestoneArea(helper, icond);
            LastSettingGroupArea(helper, icond);
        }

        /// <summary>マイルストーン部の微調整を行い、最終行の行高をテキストに合わせます。</summary>
        private static void LastSettingMilestoneArea(ExcelHelper helper, INTERNAL_CONDITION icond)
        {
            // マイルストーン部の最終行の行高をテキストの下端に合わせて調整する
            if (icond._MilestoneArea_BottomRight.Y < icond._ptMilestoneArea_TextBottomMax)
            {
                // The last milestone row's height becomes text bottom + 10 pixels − top of that
                // row. For example, a top of 90 and a text bottom of 120 give 120 + 7.5 − 90 =
                // 37.5 pt. The height is clamped to 0..409.
                int row = icond._CalendarArea_ExcelRowCount + icond._MilestoneArea_ExcelRowCount;
                double ptRowHeight = icond.MilestoneRowToPt(icond._MilestoneArea_ExcelRowCount - 1);
                double ptFix = icond._ptMilestoneArea_TextBottomMax + icond.PointsPerPixel * 10 - ptRowHeight;

                if(ptFix > 409)
                {
                    ptFix = 409;
                }
                else if(ptFix < 0)
                {
                    ptFix = 0;
                }
                helper.SetRowHeight(row + ":" + row, ptFix);
            }
        }

        /// <summary>GroupName部の微調整を行い。GroupName部の列幅を設定して、座標値以内に文字を収めます。</summary>
        /// <remarks>微調整列のNameを"A"からにして格子線と文字列を横軸に揃えるよう調整。</remarks>
        private static void LastSettingGroupArea(ExcelHelper helper, INTERNAL_CONDITION icond)
        {
            // group%right_edgeの微調整例
            int col = icond._GroupNameArea_ExcelCell.Right - 2;
            // Right − 2 is the zero-width column from CalcGroupNameAreaWidth. With 5 columns,
            // Right is 6 and this is column 4, "D".
            string colName = IndexToColumnString(col);
            double WidthPt = helper.GetWidth("A:" + colName);
            // Compares how far the text reaches with the width of A through that column, then adds
            // 10 pixels. For example, text reaching 150 pt over 100 pt of columns gives 57.5 pt,
            // which is turned into a column width.
            double ptFix = icond._ptGroupNameArea_TextRightMax - WidthPt;
            double fixPt = ptFix + icond.PointsPerPixel * 10;

            if(fixPt > 0)
            {
                helper.SetColumnWidth(colName + ":" + colName, 
                    icond.PtToColumnWidth(fixPt));
            }
        }
        
        /// <summary> １から始まる列番号をエクセルの番地の名前に変換する </summary>
        /// <remarks> stringでの"+="だけの処理だと、1-26までだと桁数が増えないため27回目以降の桁組みで無意味な文字が発生するため場合分けし処理している</remarks>
        internal static string IndexToColumnString(int n)
        {
            string columnChar = "";

            // Works as bijective base 26: the decrement turns 1–26 into 0–25 at each digit. For
            // example, 28 gives 'B' and then 'A', so "AB"; 26 gives "Z"; 0 or a negative number
            // gives "".
            for (; n > 0; n = n / 26)
            {
                n--;
                columnChar = (char)('A' + n % 26) + columnChar;
            }

            return columnChar;
        }

        /// <summary> バー本体、バー脇のテキスト、マイルストーンの整理順に従って生成が必要 </summary>
        /// <remarks> 背景生成後でないと、マイルストーン部分とそれ以外を結合できない </remarks>
        protected static void CreateBarsAndTexts(KZDocument doc, ExcelHelper helper, INTERNAL_CONDITION icond, Settings settings)
        {
            // The SW tree (the milestone rows) is drawn before the WBS tree, through the same
            // BarCreator.
            BarCreator bc = new BarCreator(helper, icond, settings);
            bc.CreateBarObject(doc, TREEID.SW);
            bc.CreateBarObject(doc, TREEID.WBS);
        }

        /// <remarks>
        /// ラベル類はバーとかちあう可能性があるため生成順がBar後である必要がある
        /// </remarks>
        protected static void CreateGroupNameArea(KZDocument doc, ExcelHelper helper, INTERNAL_CONDITION icond, Settings settings)
        {
            // Draws into the group-name columns after the bars are placed, using the same layout
            // object.
            GroupNameAreaCreator c = new GroupNameAreaCreator(helper, icond, settings);
            c.CreateGroupNameArea(doc);
        }

    }
}
