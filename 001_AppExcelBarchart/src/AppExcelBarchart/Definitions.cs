using System;
using KZCalendar;

namespace AppExcelBarchart
{
	/// <summary>
	/// バーの描画レイアウト
	/// </summary>
	public enum BarLayout
	{
		/// <summary> 最新計画 </summary>
		LatestPlan = 0,
		/// <summary> 最新計画と出来高 </summary>
		LatestPlanAndProgress = 1,
		/// <summary> 初期計画と出来高、最新計画 </summary>
		InitialPlanAndProgressWithLatestPlan = 2
	}

	/// <summary>
	/// 設定ファイルの要素 (AppSettingsAccess が読み書きする)
	/// </summary>
	public enum ElementIndex
	{
		Font,
		ActivityBarBorderColor,
		ActivityBarInsideColor,
		CompleteBarBorderColor,
		CompleteBarInsideColor,
		HolidayBarBorderColor,
		CompleteMilestoneInsideColor,
		OneDayWidth,
		BarLayout,
		OutDates
	}

	/// <summary>
	/// 出来高の分割点を求めるのに必要な描画条件
	/// </summary>
	public interface IInternalCondition
	{
		/// <summary> 出来高バーをカレンダ方式にするか否か </summary>
		bool ProgressBarIsCalendarSensitive { get; }

		/// <summary> カレンダ </summary>
		CSingleCalendar Calendar { get; }

		/// <summary> 出来高日付 </summary>
		DateTime DateProgressed { get; }
	}
}
