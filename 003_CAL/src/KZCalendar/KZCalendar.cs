/*
 * Converts between DateTime ticks and minutes of the day (0 to 1440), and rounds ticks to midnight
 * or to a chosen weekday. CSingleCalendar keeps numbered COneCalendar objects, each created on
 * first use by a description or a record, and passes records on to it. Records are added first,
 * then Creation_Complete finishes every numbered calendar. A number that was never set falls back
 * to one shared calendar that was completed with no records.
 */
using System;
using System.Collections.Generic;

namespace KZCalendar
{
	// float	time =  ( 1440 * ( ticks%864,000,000,000 ) / 864,000,000,000 ) % 1440
	//	time=0  .. time=1439 // 10:35 -> 635

	// : time=1 .. time=1440
	// ( 00:01-00:00 ) 00:00 
	// ( 23:35-00:00 ) 00:00 

	public class CalConvert
	{
		/// <summary>
		/// A tick is 100 ns, so one day is 864,000,000,000 ticks and one minute is 600,000,000.
		/// </summary>
		public const long _1dayticks = 864000000000;
		public const long _1hourticks = 36000000000;
		public const long TICKS_PER_MIN = 600000000;

		public static int StringToTime1440( string szTimeText )
		{
			if ( szTimeText == null || szTimeText.Trim().Length == 0 )
			{
				return -1;
			}
			// Any text starting with "24", such as "24:00", means end of day (1440), an hour
			// DateTime cannot hold.
			if ( szTimeText.StartsWith( "24" ) )
			{
				return 1440;
			}
			// Text that cannot be parsed throws here; "10:35" gives 10*60+35 = 635.
			DateTime	dt = Convert.ToDateTime( szTimeText );
			return dt.Hour * 60 + dt.Minute;
		}
		public static string Time1440ToString( int time0To1440 )
		{
			// 1440 formats as "24:00" and 635 as "10:35".
			int		Hour = time0To1440 / 60;
			return Hour.ToString( "00" ) + ":" + ( time0To1440 % 60 ).ToString( "00" );
		}
		public static long Time1440ToTicks( long time0To1440 )
		{
			return time0To1440 * TICKS_PER_MIN;
		}

		public static int TicksToTime1440( long ticks, bool bForFinishDate )
		{
			if ( bForFinishDate )
			{
				// Only the time within the day counts: 10:35 on any date gives 635.
				int	time = ( int ) ( 1440 * ( ticks % _1dayticks ) / _1dayticks % 1440 );
				// A finish exactly at midnight becomes 1440, so it reads as the end of the day
				// before, not the start of the next.
				if ( time == 0 )
				{
					return 1440;
				}
				return time;
			}
			return ( int ) ( 1440 * ( ticks % _1dayticks ) / _1dayticks % 1440 );
		}

		public static DateTime TicksToDateTime( long ticks )
		{
			return new DateTime( ticks );
		}

		// 0:,1:,..,6:
		public static int DayOfWeek0To6( long ticks )
		{
			DateTime	dt = new DateTime( ticks );
			return ( int ) dt.DayOfWeek;
		}

		public static long FloorDate( long ticks )
		{
			DateTime	dt = new DateTime( ticks );
			// The result is midnight at the start of the same day.
			DateTime	dt0000 = new DateTime( dt.Year, dt.Month, dt.Day, 0, 0, 0, 0 );
			return dt0000.Ticks;
		}

		public static long CeilDate( long ticks )
		{
			DateTime	dt = new DateTime( ticks );
			DateTime	dt0000 = new DateTime( dt.Year, dt.Month, dt.Day, 0, 0, 0, 0 );
			// A value already at midnight is kept; 2000/10/30 10:00 becomes 2000/10/31 00:00.
			if ( dt0000.Ticks == ticks )
			{
				return ticks;
			}
			return dt0000.Ticks + CalConvert._1dayticks;
		}

		// dayofweek0To6: (0:,1:,...,6:)0..6
		public static long CeilDayOfWeek( long ticks, int dayofweek0To6 )
		{
			// A weekday outside 0..6 just rounds up to the next midnight.
			if ( dayofweek0To6 < 0 || 6 < dayofweek0To6 )
			{
				return CalConvert.CeilDate( ticks );
			}

			ticks = CalConvert.CeilDate( ticks );
			// Adding 7 until the gap is not negative gives days ahead in 0..6; if the rounded day
			// is Tuesday (2) and Sunday (0) is wanted, -2 becomes 5.
			long	count = dayofweek0To6 - CalConvert.DayOfWeek0To6( ticks );
			for ( ; count < 0 ; count += 7 )
			{
				;
			}
			// ticks is already at midnight here, so FloorDate leaves it unchanged.
			return CalConvert.FloorDate( ticks ) + CalConvert._1dayticks * count;
		}
	}



	public class CSingleCalendar
	{
		/// <summary>
		/// Holds the optional description of one number together with its calendar.
		/// </summary>
		private class	FACTOR
		{
			public string	szDescription;
			public COneCalendar	calendar;
			public FACTOR()
			{
				szDescription = null;
				calendar = new COneCalendar();
			}
		}
		private Dictionary< int, FACTOR >	m_Factors;
		private COneCalendar		m_Continuous;

		public CSingleCalendar()
		{
			m_Factors = null;
			m_Continuous = null;
			Initialize();
		}
		public void Initialize()
		{
			if ( m_Factors == null )
			{
				m_Factors = new Dictionary<int, FACTOR>();
			}
			// Drops all numbered calendars; m_Continuous is kept across calls.
			m_Factors.Clear();
			if ( m_Continuous == null )
			{
				m_Continuous = new COneCalendar();
				m_Continuous.Creation_Complete();
			}
		}

		// 番号に対する説明を入力する。
		public void Creation_SetDescription( int number, string szDescription )
		{
			FACTOR	factor = _EnsureFactor( number );
			factor.szDescription = szDescription;
		}

		// 番号に対する特例情報を入力する。

		// より簡単な、入力タイプ
		public void Creation_AddRecord(
				int		number,
				DateTime	dateFrom0000,
				DateTime	dateUntil0000,	// ＝2000/10/30ならば、2000/10/30 23時59分までとして扱う。
				string		timeFrom_canbeNULLorEmpty,	// nullまたは""空文字ならば、00:00を意味する.
				string		timeTo_canbeNULLorEmpty,	// nullまたは""空文字ならば、１day後の翌日00:00まで
				string		szDayOfWeek_canbeNULLorEmpty,	// SU,M,TU,W,TH,F,SA で始まる曜日名
				string		szType_RestOrHolOrWork )	// W で始まれば営業日、それ以外は休日
		{
			int	dayofweek0To6;
			if ( szDayOfWeek_canbeNULLorEmpty == null || szDayOfWeek_canbeNULLorEmpty.Length == 0 )
			{
				dayofweek0To6 = -1;
			}
			else
			{
				// "SU" and "SA" need two letters, so "S" alone, like "T" alone or any unknown
				// name, gives -1.
				string	s = szDayOfWeek_canbeNULLorEmpty.ToUpper();
				if ( s.StartsWith( "SU" ) )
				{
					dayofweek0To6 = 0;
				}
				else if ( s.StartsWith( "M" ) )
				{
					dayofweek0To6 = 1;
				}
				else if ( s.StartsWith( "TU" ) )
				{
					dayofweek0To6 = 2;
				}
				else if ( s.StartsWith( "W" ) )
				{
					dayofweek0To6 = 3;
				}
				else if ( s.StartsWith( "TH" ) )
				{
					dayofweek0To6 = 4;
				}
				else if ( s.StartsWith( "F" ) )
				{
					dayofweek0To6 = 5;
				}
				else if ( s.StartsWith( "SA" ) )
				{
					dayofweek0To6 = 6;
				}
				else
				{
					dayofweek0To6 = -1;
				}
			}


			bool	bFalseWork_TrueRest;
			// Only a type starting with "W" (any case) is a working day; null, empty or anything
			// else is rest.
			if ( szType_RestOrHolOrWork == null || szType_RestOrHolOrWork.Length == 0 )
			{
				bFalseWork_TrueRest = true;
			}
			else if ( szType_RestOrHolOrWork.ToUpper().StartsWith( "W" ) )
			{
				bFalseWork_TrueRest = false;
			}
			else
			{
				bFalseWork_TrueRest = true;
			}

			// A record for a new number creates its entry, whose description stays null until set.
			FACTOR	factor = _EnsureFactor( number );
			factor.calendar.Creation_AddRecord( dateFrom0000, dateUntil0000, timeFrom_canbeNULLorEmpty, timeTo_canbeNULLorEmpty, dayofweek0To6, bFalseWork_TrueRest );
		}
		public void Creation_AddRecord(
				int		number,
			long		dateFrom0000,
			long		dateUntil0000,
			int		timeFrom_0To1439,
			int		timeTo_1To1440,
			int		dayOfWeek,	// 0=日, 1,2,3,4,5,6 // -1=毎日
			bool	bFalseWork_TrueRest )	// false=営業日, true=休日
		{
			FACTOR	factor = _EnsureFactor( number );
			factor.calendar.Creation_AddRecord( dateFrom0000, dateUntil0000, timeFrom_0To1439, timeTo_1To1440, dayOfWeek, bFalseWork_TrueRest );
		}
		public void Creation_Complete()
		{
			// Must follow the last record; m_Continuous was completed when it was created.
			foreach ( FACTOR factor in m_Factors.Values )
			{
				factor.calendar.Creation_Complete();
			}
		}


		public bool	Contains( int number )
		{
			return m_Factors.ContainsKey( number );
		}
		public COneCalendar GetOneCalendar( int number )
		{
			if ( m_Factors.ContainsKey( number ) )
			{
				return m_Factors[ number ].calendar;
			}
			else
			{
				// An unknown number returns the shared empty calendar, never null.
				return m_Continuous;
			}
		}
		public List<COneCalendar>	OneCalendars{
			get {
				// A new list on each call, in dictionary order, not sorted by number.
				List<COneCalendar>	list = new List<COneCalendar>();
				foreach ( FACTOR factor in m_Factors.Values )
				{
					list.Add( factor.calendar );
				}
				return list;
			}
		}
		public void GetCalendarNumberAndDescriptions(
				out List<int>	intNumbers,
				out List<string>	szDescriptions )
		{
			intNumbers = new List<int>();
			szDescriptions = new List<string>();
			foreach ( int number in m_Factors.Keys )
			{
				intNumbers.Add( number );
			}
			// Numbers are sorted ascending and descriptions are added by the same index, so both
			// lists line up.
			intNumbers.Sort();
			for ( int i=0 ; i<intNumbers.Count ; i++ )
			{
				szDescriptions.Add( m_Factors[ intNumbers[i] ].szDescription );
			}
		}
		private FACTOR _EnsureFactor( int number )
		{
			if ( m_Factors.ContainsKey( number ) )
			{
				return m_Factors[number];
			}
			FACTOR	factor = new FACTOR();
			m_Factors.Add( number, factor );
			return factor;
		}
	}
}
