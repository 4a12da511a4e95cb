using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using AppExcelBarchart;
using KZCalendar;
using Kouteizu.Network;
using Xunit;

namespace Kouteizu.Tests
{
	public class CalendarTests
	{
		const long Day = TimeSpan.TicksPerDay;
		static readonly DateTime Monday = new DateTime(2024, 4, 1);

		/// <summary>バーチャートと同じく、GanttChart の CreateCalendar で A_WPNDEF / A_WPN の行からカレンダーを作る。</summary>
		static CSingleCalendar FromRows(KZDocument doc)
		{
			// Reached by reflection because CreateCalendar is non-public and static.
			MethodInfo create = typeof(INTERNAL_CONDITION).GetMethod("CreateCalendar", BindingFlags.NonPublic | BindingFlags.Static);
			return (CSingleCalendar)create.Invoke(null, new object[] { doc });
		}

		[Fact]
		public void WeekendsAndAHolidayAreNotWorkingTime()
		{
			KZDocument doc = new KZDocument();
			DataSet ds = doc.KZDataSet;
			ds.Tables["A_WPNDEF"].Rows.Add(1, "標準");
			DateTime until = Monday.AddMonths(1);
			ds.Tables["A_WPN"].Rows.Add(1, Monday, until, null, null, "SUN", "HOL");
			ds.Tables["A_WPN"].Rows.Add(1, Monday, until, null, null, "SAT", "HOL");
			ds.Tables["A_WPN"].Rows.Add(1, Monday, until, "12:00", "13:00", null, "REST");
			ds.Tables["A_WPN"].Rows.Add(1, Monday.AddDays(9), Monday.AddDays(9), null, null, null, "HOL");
			COneCalendar cal = FromRows(doc).GetOneCalendar(1);

			// 月曜 0:00 から翌週の月曜 0:00 まで: 5 日 × 23 時間
			Assert.Equal(5 * 23 * TimeSpan.TicksPerHour, cal.TimeMinusTime(Monday.AddDays(7).Ticks, Monday.Ticks));
			Assert.False(cal.IsWorkday(Monday.AddDays(5).Ticks));
			Assert.True(cal.IsRest(Monday.AddHours(12.5).Ticks));
			// 金曜 23:30 から 1 時間は、土日を越えて月曜 0:30 に終わる
			Assert.Equal(Monday.AddDays(7).AddHours(0.5), new DateTime(cal.TimePlusDuration(Monday.AddDays(4).AddHours(23.5).Ticks, TimeSpan.TicksPerHour, true)));
			// 翌週火曜の終わりから 1 日分 (23 時間) は、水曜の祝日を越えて木曜の終わり
			Assert.Equal(Monday.AddDays(11).Ticks, cal.TimePlusDuration(Monday.AddDays(9).Ticks, 23 * TimeSpan.TicksPerHour, false));
			// 番号のないカレンダーは休みなし
			Assert.Equal(7 * Day, FromRows(doc).GetOneCalendar(2).TimeMinusTime(Monday.AddDays(7).Ticks, Monday.Ticks));
			// 休みのないカレンダーも複製できる
			Assert.Equal(7 * Day, FromRows(doc).GetOneCalendar(2).DeepCopy().TimeMinusTime(Monday.AddDays(7).Ticks, Monday.Ticks));

			// 毎週の休日は、曜日つきの一つの記録に書き戻す
			List<COneCalendar.Record> records;
			// Rows that were added per weekday across a date range come back as one record per
			// weekday.
			cal.CreateRecords(out records);
			COneCalendar.Record sundays = Assert.Single(records, r => r.dayOfWeek_0SunTo6Sat_Minus1ForEveryday == (int)DayOfWeek.Sunday);
			// The first Sunday on or after April 1 is April 7 (day 6), and the last one before May
			// 1 is April 28 (day 27).
			Assert.Equal(Monday.AddDays(6), sundays.dateFrom0000);
			Assert.Equal(Monday.AddDays(27), sundays.dateUntil0000);
			Assert.Equal(1, sundays.nType_0ForRest_1ForHol_2ForWork);
		}

		[Fact]
		public void DayOfWeekCeilingAndEmptyPatterns()
		{
			// 曜日への切り上げは、その曜日の 0:00 を過ぎていれば翌週になる
			Assert.Equal(Monday.AddDays(7).Ticks, CalConvert.CeilDayOfWeek(Monday.AddHours(9).Ticks, (int)DayOfWeek.Monday));
			// 作りかけのパターンもハッシュを持つ
			Assert.Equal(new C1DayPattern().GetHashCode(), new C1DayPattern().GetHashCode());
		}
	}
}
