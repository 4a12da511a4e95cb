namespace ExcelConstants
{
	/// <summary>
	/// 罫線の位置 (Excel の XlBordersIndex)
	/// </summary>
	public enum LineIndex
	{
		/// <summary>
		/// These values go to Excel unchanged through late binding, so each must equal Excel's own
		/// constant.
		/// </summary>
		xlEdgeLeft = 7,
		xlEdgeTop = 8,
		xlEdgeBottom = 9,
		xlEdgeRight = 10,
		xlInsideVertical = 11,
		xlInsideHorizontal = 12
	}

	/// <summary>
	/// 罫線の種類 (Excel の XlLineStyle)
	/// </summary>
	public enum LineStyle
	{
		xlContinuous = 1
	}

	/// <summary>
	/// 罫線の太さ (Excel の XlBorderWeight)
	/// </summary>
	public enum LineWeight
	{
		xlHairline = 1,
		xlThin = 2,
		xlMedium = -4138,
		xlThick = 4
	}

	/// <summary>
	/// 罫線の色 (Excel の XlColorIndex)
	/// </summary>
	public enum LineColor
	{
		xlAutomatic = -4105
	}

	/// <summary>
	/// 文字の配置 (Excel の XlHAlign / XlVAlign)
	/// </summary>
	public enum ValuePosition
	{
		xlCenter = -4108
	}

	/// <summary>
	/// 印刷の向き (Excel の XlPageOrientation)
	/// </summary>
	public enum XlPageOrientation
	{
		xlPortrait = 1,
		xlLandscape = 2
	}

	/// <summary>
	/// 用紙サイズ (Excel の XlPaperSize)
	/// </summary>
	public enum XlPaperSize
	{
		xlPaperA3 = 8
	}
}

namespace AppExcelBarchart
{
	/// <summary>
	/// テキストボックスの文字の向き (Office の MsoTextOrientation)
	/// </summary>
	public enum TextBoxOrientation
	{
		Horizontal = 1,
		VerticalFarEast = 4
	}

	/// <summary>
	/// 塗りつぶしや線の表示 (Office の MsoTriState)
	/// </summary>
	public enum TextBoxVisibleStyle
	{
		/// <summary>
		/// Both names carry the same value, 0, and either can be passed where Office expects false.
		/// </summary>
		False = 0,
		msoFalse = 0
	}
}
