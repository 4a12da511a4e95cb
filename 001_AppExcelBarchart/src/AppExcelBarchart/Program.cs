/*
 * Starts the Windows Forms application with the EBView form and defines UserCondition, whose
 * public fields hold default chart settings.
 */
using System;
using System.Windows.Forms;
using KZCalendar;
using Kouteizu.Network;

namespace AppExcelBarchart
{
	class Program
	{
		/// <summary>
		/// Windows Forms requires a single-threaded apartment on the UI thread.
		/// </summary>
		[STAThread]
		private static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new EBView());
		}
	}

	public class UserCondition
	{
		public System.DateTime	dateFrom;
		public int	howManyDays;
		public double	columnWidthPerCell;
		public double	ptBarHeight;
		public bool	bShowMilestone;
		public BarLayout barlayout;
		public System.DateTime dateProgressed;

		public UserCondition()
		{
			dateFrom = new DateTime(2002, 5, 1);
			howManyDays = 50;
			columnWidthPerCell = 2;
			ptBarHeight = 6.75;
			bShowMilestone = true;
			barlayout = BarLayout.LatestPlanAndProgress;
			dateProgressed = new DateTime();
		}
	}
}
