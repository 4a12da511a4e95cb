/*
 * Creates or wraps one drawing shape on a worksheet and changes its fill, line, text, font,
 * position and size through late-bound calls made with CallByName and reflection's InvokeMember.
 * Three constructors add a line, a basic shape or a text box to the sheet's Shapes collection; the
 * fourth creates nothing, and a shape that already exists is passed in later through
 * SetShapeObject. Every constructor stores the application's Version string, and the text-frame
 * code takes a different path when it parses to 12.0 or more. Text and font size are cached after
 * they are set, and CalcTextBoxSize reads them to size a text box to its content. Delete removes
 * the shape from the sheet and Release drops the runtime reference and clears the fields, so
 * Delete must run before Release.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AppExcelBarchart
{
	/// <summary>
	/// オートシェイプを生成、管理するクラスです。
	/// </summary>
	public class ShapeObject
	{
		/// <summary>
		/// Every constructor fills this from the application's Version property as a string. The
		/// text-box constructor, SetAutoMargins and SetAutoSize parse it with the invariant culture
		/// and compare it with 12.0, so "12.0" takes the first branch and "11.0" the second.
		/// Release sets it to null, and after that those methods can no longer parse it.
		/// </summary>
		private string xlVersion; // Excel のバージョン
		/// <summary>
		/// The late-bound shape that every instance method reads and writes through CallByName or
		/// InvokeMember. It is null after the version-only constructor and after Release, so
		/// SetShapeObject must supply a shape before any other method is called in that state.
		/// </summary>
		private System.Object objShape; // オートシェイプを格納する Object

		/// <summary>
		/// Cache written by SetText. GetText returns it unless it is null or empty, so an empty
		/// string stored through SetText still makes GetText read the text from the shape.
		/// </summary>
		private string text = null;			// 現在の文字列
		/// <summary>
		/// Cache written by SetFontSize, with zero meaning unset. GetFontSize reads the shape until
		/// a nonzero size is stored, and SetFontSize(0) makes it read the shape again.
		/// </summary>
		private double fontSize = 0;		// 現在の文字サイズ

		/// <summary>
		/// 仮の ShapeObject を生成するコンストラクタです。
		/// </summary>
		/// <param name="objHelper">Helper クラスのインスタンス</param>
		public ShapeObject(ExcelHelper objHelper)
		{
			// 作成処理をスキップし, バージョンだけ取得

			System.Object worksheet = objHelper.GetSheetObject();
			// No shape is created here. Only the version is kept, so the version-dependent methods
			// still work once SetShapeObject hands in an existing shape.
			xlVersion = Microsoft.VisualBasic.Interaction.CallByName(objHelper.GetAppObject(), "Version", Microsoft.VisualBasic.CallType.Get).ToString();
			// Stays null until SetShapeObject is called. Any method that touches the shape needs
			// that call first.
			objShape = null;
		}

		/// <summary>
		/// 線 ShapeObject を生成するコンストラクタです。
		/// </summary>
		/// <param name="objHelper">Helper クラスのインスタンス</param>
		/// <param name="x1">X 座標１</param>
		/// <param name="y1">Y 座標１</param>
		/// <param name="x2">X 座標２</param>
		/// <param name="y2">Y 座標２</param>
		public ShapeObject(ExcelHelper objHelper, double x1, double y1, double x2, double y2)
		{
			// バージョンを取得
			System.Object worksheet = objHelper.GetSheetObject();
			// Version is read from the application object, not from the sheet; the sheet is used
			// only for its Shapes collection. AddLine receives the endpoints in the order x1, y1,
			// x2, y2, exactly as passed.
			xlVersion = Microsoft.VisualBasic.Interaction.CallByName(objHelper.GetAppObject(), "Version", Microsoft.VisualBasic.CallType.Get).ToString();
			// オートシェイプを生成
			objShape = Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(worksheet, "Shapes", Microsoft.VisualBasic.CallType.Get), "AddLine", Microsoft.VisualBasic.CallType.Method, new object[] { x1, y1, x2, y2 }, null);
		}

		/// <summary>
		/// 四角形, 円など基本図形 ShapeObject を生成するコンストラクタです。
		/// </summary>
		/// <param name="objHelper">Helper クラスのインスタンス</param>
		/// <param name="type">図形の種類</param>
		/// <param name="left">左座標</param>
		/// <param name="top">上座標</param>
		/// <param name="width">幅</param>
		/// <param name="height">高さ</param>
		public ShapeObject(ExcelHelper objHelper, int type, double left, double top, double width, double height)
		{
			// バージョンを取得
			System.Object worksheet = objHelper.GetSheetObject();
			// AddShape receives the type code first, then left, top, width and height. The int
			// type is passed on without any check, so its meaning is whatever the Shapes
			// collection gives it.
			xlVersion = Microsoft.VisualBasic.Interaction.CallByName(objHelper.GetAppObject(), "Version", Microsoft.VisualBasic.CallType.Get).ToString();
			// オートシェイプを生成
			objShape = Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(worksheet, "Shapes", Microsoft.VisualBasic.CallType.Get), "AddShape", Microsoft.VisualBasic.CallType.Method, new object[] { type, left, top, width, height }, null);
		}

		/// <summary>
		/// テキスト ボックス ShapeObject を生成するコンストラクタです。
		/// </summary>
		/// <param name="objHelper">Helper クラスのインスタンス</param>
		/// <param name="orientation">テキストの向き</param>
		/// <param name="font">フォント情報</param>
		/// <param name="left">左座標</param>
		/// <param name="top">上座標</param>
		/// <param name="width">幅</param>
		/// <param name="height">高さ</param>
		public ShapeObject(ExcelHelper objHelper, TextBoxOrientation orientation, System.Drawing.Font font, double left, double top, double width, double height)
		{
			// バージョンを取得
			System.Object worksheet = objHelper.GetSheetObject();
			// AddTextBox receives the orientation value, followed by the box position and size.
			// After that only font.Name is applied, so the size and style of the passed Font have
			// no effect here; SetFontSize has to be used for the size.
			xlVersion = Microsoft.VisualBasic.Interaction.CallByName(objHelper.GetAppObject(), "Version", Microsoft.VisualBasic.CallType.Get).ToString();
			// オートシェイプを生成
			objShape = Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(worksheet, "Shapes", Microsoft.VisualBasic.CallType.Get), "AddTextBox", Microsoft.VisualBasic.CallType.Method, new object[] { orientation, left, top, width, height }, null);

			// フォント情報を設定
			if (double.Parse(xlVersion, System.Globalization.CultureInfo.InvariantCulture) >= 12.0)
			{
				// 2007 以降
				Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame2", Microsoft.VisualBasic.CallType.Get), "TextRange", Microsoft.VisualBasic.CallType.Get), "Font", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("NameAscii", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame2", Microsoft.VisualBasic.CallType.Get), "TextRange", Microsoft.VisualBasic.CallType.Get), "Font", Microsoft.VisualBasic.CallType.Get), new object[] { font.Name }, null);	
				// On the 12.0-or-later branch the same name is written to both NameAscii and
				// NameFarEast through TextFrame2, so both kinds of characters share the font. The
				// older branch writes the single Name property through TextFrame.Characters. Each
				// statement fetches the Font object twice: once to get its type for InvokeMember
				// and once as the target of the call.
				Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame2", Microsoft.VisualBasic.CallType.Get), "TextRange", Microsoft.VisualBasic.CallType.Get), "Font", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("NameFarEast", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame2", Microsoft.VisualBasic.CallType.Get), "TextRange", Microsoft.VisualBasic.CallType.Get), "Font", Microsoft.VisualBasic.CallType.Get), new object[] { font.Name }, null);	
			}
			else
			{
				// 2003 以前
				Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame", Microsoft.VisualBasic.CallType.Get), "Characters", Microsoft.VisualBasic.CallType.Get), "Font", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("Name", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame", Microsoft.VisualBasic.CallType.Get), "Characters", Microsoft.VisualBasic.CallType.Get), "Font", Microsoft.VisualBasic.CallType.Get), new object[] { font.Name }, null);	
			}
		}

		/// <summary>
		/// ヘルパークラスに渡すための ShapeObject を設定するメソッドです。
		/// </summary>
		/// <param name="shape">オートシェイプ</param>
		public void SetShapeObject(object shape)
		{
			// オートシェイプを渡す
			this.objShape = shape;
		}

		/// <summary>
		/// このオートシェイプを削除するメソッドです。
		/// </summary>
		public void Delete()
		{
			// 削除を実行
			Microsoft.VisualBasic.Interaction.CallByName(objShape, "Delete", Microsoft.VisualBasic.CallType.Method, new object[] {  }, null);
		}

		/// <summary>
		/// オートシェイプを廃棄するメソッドです。
		/// </summary>
		public void Release()
		{
			// 空きメモリに戻す
			xlVersion = null;
			// Delete needs objShape, so a shape that should also leave the sheet must be deleted
			// before this runs. After ReleaseComObject the shape can no longer be used through
			// this instance.
			System.Runtime.InteropServices.Marshal.ReleaseComObject(objShape);
			// The instance ends up as it is after the version-only constructor, except that
			// xlVersion is now null as well.
			objShape = null;
		}

		/// <summary>
		/// オートシェイプの属性 Select を設定するメソッドです。
		/// </summary>
		/// <param name="selected">真・偽値</param>
		public void SelectObject(bool selected)
		{
			// 選択状態を設定
			Microsoft.VisualBasic.Interaction.CallByName(objShape, "Select", Microsoft.VisualBasic.CallType.Method, new object[] { selected }, null); 
		}

		/// <summary>
		/// オートシェイプの属性 Name を取得するメソッドです。
		/// </summary>
		/// <returns>文字列</returns>
		public string GetName()
		{

			// 名前を返す
			return Microsoft.VisualBasic.Interaction.CallByName(objShape, "Name", Microsoft.VisualBasic.CallType.Get).ToString();
		}

		/// <summary>
		/// オートシェイプの属性 Visible, ForeColor, Transparency を設定するメソッドです。
		/// </summary>
		/// <param name="visible">真・偽値</param>
		/// <param name="color">色</param>
		/// <param name="transparency">透明度(0~1の実数)</param>
		public void SetFillStatus(object visible, long color, object transparency)
		{
			// Fill オブジェクトを取得し属性を設定
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "Fill", Microsoft.VisualBasic.CallType.Get), "Visible", Microsoft.VisualBasic.CallType.Set, new object[] { visible }, null);
			// The color is written as a long into ForeColor.RGB, after Visible and before
			// Transparency. CompleteMilestoneSetting builds it with Information.RGB, which packs
			// red + green*256 + blue*65536, so pure red gives 255 and pure blue gives 16711680.
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "Fill", Microsoft.VisualBasic.CallType.Get), "ForeColor", Microsoft.VisualBasic.CallType.Get), "RGB", Microsoft.VisualBasic.CallType.Set, new object[] { color }, null);
			// Transparency is passed on as an object without any range check; the parameter
			// documentation gives 0 to 1.
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "Fill", Microsoft.VisualBasic.CallType.Get), "Transparency", Microsoft.VisualBasic.CallType.Set, new object[] { transparency }, null);

		}

		/// <summary>
		/// 完了マイルストーンの書式設定を行うメソッドです。
		/// </summary>
		/// <param name="visible">真・偽値</param>
		/// <param name="transparency">透明度</param>
		/// <param name="color">Color構造体</param>
		public void CompleteMilestoneSetting(object visible, object transparency, System.Drawing.Color color)
		{
			// 書式を設定する
			SetFillStatus(visible, Microsoft.VisualBasic.Information.RGB(color.R, color.G, color.B), transparency);

		}

		/// <summary>
		/// オートシェイプの属性 Weight を設定するメソッドです。
		/// </summary>
		/// <param name="weight">ウエイト</param>
		public void SetWeight(double weight)
		{
			// Line オブジェクトを取得し属性を設定
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "Line", Microsoft.VisualBasic.CallType.Get), "Weight", Microsoft.VisualBasic.CallType.Set, new object[] { weight }, null);
		}

		/// <summary>
		/// オートシェイプの属性 Style を設定するメソッドです。
		/// </summary>
		/// <param name="style">スタイル</param>
		public void SetStyle(object style)
		{
			// Line オブジェクトを取得し属性を設定
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "Line", Microsoft.VisualBasic.CallType.Get), "Style", Microsoft.VisualBasic.CallType.Set, new object[] { style }, null);
		}

		/// <summary>
		/// オートシェイプの属性 DashStyle を設定するメソッドです。
		/// </summary>
		/// <param name="style">DashStyle</param>
		public void SetDashStyle(object style)
		{
			// Line オブジェクトを取得し属性を設定
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "Line", Microsoft.VisualBasic.CallType.Get), "DashStyle", Microsoft.VisualBasic.CallType.Set, new object[] { style }, null);
		}

		/// <summary>
		/// 活動バーのライン書式を設定するメソッドです。
		/// </summary>
		/// <param name="border">枠線の色</param>
		/// <param name="inside">内部の色</param>
		public void ActivityBarLineSetting(System.Drawing.Color border, System.Drawing.Color inside)
		{
			// ラインを設定
			BarLineSetting(border, inside);
		}


		/// <summary>
		/// 完了バーのライン書式を設定するメソッドです。
		/// </summary>
		/// <param name="border">枠線の色</param>
		/// <param name="inside">内部の色</param>
		public void CompleteBarLineSetting(System.Drawing.Color border, System.Drawing.Color inside)
		{
			// ラインを設定
			BarLineSetting(border, inside);
		}

		/// <summary>
		/// バーのライン書式を設定するメソッドです。
		/// </summary>
		/// <param name="border">枠線の色</param>
		/// <param name="inside">内部の色</param>
		/// <remarks>
		/// ライン書式設定処理を共通化
		/// </remarks>
		private void BarLineSetting(System.Drawing.Color border, System.Drawing.Color inside)
		{
			// ライン書式を設定する
			System.Object shp = this.objShape;
			
			// ActivityBarLineSetting and CompleteBarLineSetting both end here, so a change here
			// affects both kinds of bar. The border color goes to the line's ForeColor, cast to
			// int from the long that Information.RGB returns; RGB(0,128,0) gives 32768.
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), "ForeColor", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("RGB", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), "ForeColor", Microsoft.VisualBasic.CallType.Get), new object[] { (int)Microsoft.VisualBasic.Information.RGB(border.R, border.G, border.B) }, null);
			// The inside color goes to the line's BackColor. Only these two line colors change;
			// the fill, weight and dash stay as they were.
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), "BackColor", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("RGB", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), "BackColor", Microsoft.VisualBasic.CallType.Get), new object[] { (int)Microsoft.VisualBasic.Information.RGB(inside.R, inside.G, inside.B) }, null);

			// オブジェクト変数 の割り当て解除
			shp = null;
		}


		/// <summary>
		/// 活動バーの矩形書式を設定するメソッドです。
		/// </summary>
		/// <param name="border">枠線の色</param>
		/// <param name="inside">内部の色</param>
		public void ActivityBarRectangleSetting(System.Drawing.Color border, System.Drawing.Color inside)
		{
			// 矩形を設定
			BarRectangleSetting(border, inside);
		}

		/// <summary>
		/// 完了バーの矩形書式を設定するメソッドです。
		/// </summary>
		/// <param name="border">枠線の色</param>
		/// <param name="inside">内部の色</param>
		public void CompleteBarRectangleSetting(System.Drawing.Color border, System.Drawing.Color inside)
		{
			// 矩形を設定
			BarRectangleSetting(border, inside);
		}

		/// <summary>
		/// バーの矩形書式を設定するメソッドです。
		/// </summary>
		/// <param name="border">枠線の色</param>
		/// <param name="inside">内部の色</param>
		/// <remarks>
		/// 矩形書式設定処理を共通化
		/// </remarks>
		private void BarRectangleSetting(System.Drawing.Color border, System.Drawing.Color inside)
		{
			// 矩形を書式設定する
			System.Object shp = this.objShape;

			// Shared by both rectangle settings. The fill's ForeColor receives the inside color,
			// and the border color is used only for the line further down.
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(shp, "Fill", Microsoft.VisualBasic.CallType.Get), "ForeColor", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("RGB", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(shp, "Fill", Microsoft.VisualBasic.CallType.Get), "ForeColor", Microsoft.VisualBasic.CallType.Get), new object[] { (int)Microsoft.VisualBasic.Information.RGB(inside.R, inside.G, inside.B) }, null);
			// Fill transparency is forced to 0 as a float, which overwrites any value an earlier
			// SetFillStatus call wrote.
			Microsoft.VisualBasic.Interaction.CallByName(shp, "Fill", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("Transparency", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(shp, "Fill", Microsoft.VisualBasic.CallType.Get), new object[] { 0f }, null);

			// Line weight is fixed at 0.75 as a float. From here on every line property is a
			// constant except the two colors at the end.
			Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("Weight", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), new object[] { 0.75f }, null);
			// DashStyle and Style are both set to 1, in this order. The shape keeps these fixed
			// values whatever SetDashStyle or SetStyle wrote before this method ran.
			Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("DashStyle", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), new object[] { 1 }, null);
			Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("Style", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), new object[] { 1 }, null);
			// Line transparency is passed as the int 0 here, while the fill above received the
			// float 0.
			Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("Transparency", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), new object[] { 0 }, null);
			// Visible receives the integer -1 rather than a bool.
			Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("Visible", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), new object[] { -1 }, null);
			// The colors are applied last, after weight, dash, style, transparency and visibility.
			// ForeColor gets the border color and BackColor the inside color, the same assignment
			// BarLineSetting uses.
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), "ForeColor", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("RGB", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), "ForeColor", Microsoft.VisualBasic.CallType.Get), new object[] { (int)Microsoft.VisualBasic.Information.RGB(border.R, border.G, border.B) }, null);
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), "BackColor", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("RGB", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), "BackColor", Microsoft.VisualBasic.CallType.Get), new object[] { (int)Microsoft.VisualBasic.Information.RGB(inside.R, inside.G, inside.B) }, null);

			// オブジェクト変数 の割り当て解除
			shp = null;
		}

		/// <summary>
		/// オートシェイプの属性 Visible を設定するメソッドです。
		/// </summary>
		/// <param name="value">真・偽値</param>
		public void SetVisible(bool value)
		{
			// Fill オブジェクトを取得し属性を設定
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "Fill", Microsoft.VisualBasic.CallType.Get), "Visible", Microsoft.VisualBasic.CallType.Set, new object[] { value }, null);
		}

		/// <summary>
		/// 休日バーの書式を設定するメソッドです。
		/// </summary>
		/// <param name="color">線のColor構造体</param>
		public void HolidayBarSetting(System.Drawing.Color color)
		{
			// 書式を設定
			System.Object shp = this.objShape;
			
			// The one color goes to both BackColor and ForeColor of the line; this method never
			// touches the fill.
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), "BackColor", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("RGB", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), "BackColor", Microsoft.VisualBasic.CallType.Get), new object[] { (int)Microsoft.VisualBasic.Information.RGB( color.R, color.G, color.B) }, null);		//線のバックカラー
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), "ForeColor", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("RGB", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), "ForeColor", Microsoft.VisualBasic.CallType.Get), new object[] { (int)Microsoft.VisualBasic.Information.RGB( color.R, color.G, color.B) }, null);			//線のフォアカラー
			// Weight 0.25 as a float, one third of the 0.75 used for bar rectangles.
			Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("Weight", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), new object[] { 0.25f }, null);			//線の太さ
			// Style is 1 as in BarRectangleSetting, but DashStyle below is 4 rather than 1. Apart
			// from weight and colors, this is the only line setting that differs between the two
			// methods.
			Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("Style", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), new object[] { 1 }, null); 						//線のスタイル
			Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("DashStyle", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(shp, "Line", Microsoft.VisualBasic.CallType.Get), new object[] { 4 }, null);	//破線スタイル

			// オブジェクト変数 の割り当て解除
			shp = null;
		}

		/// <summary>
		/// テキストボックスのテキストを設定するメソッドです。
		/// </summary>
		/// <param name="text">テキスト</param>
		public void SetText(string text)
		{
			// テキストボックスのテキストを設定
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame", Microsoft.VisualBasic.CallType.Get), "Characters", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("Text", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame", Microsoft.VisualBasic.CallType.Get), "Characters", Microsoft.VisualBasic.CallType.Get), new object[] { text }, null);	
			
			// テキストを保存
			this.text = text;
		}

		/// <summary>
		/// テキストボックスのテキストを取得するメソッドです。
		/// </summary>
		/// <returns>テキスト</returns>
		public string GetText()
		{
			// 保存されていない場合
			if (string.IsNullOrEmpty(text))  {
				// テキストボックスのテキストを返す
				return Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame", Microsoft.VisualBasic.CallType.Get), "Characters", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("Text", System.Reflection.BindingFlags.GetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame", Microsoft.VisualBasic.CallType.Get), "Characters", Microsoft.VisualBasic.CallType.Get), new object[] {  }, null).ToString();
			}

			// A non-empty cached text is returned even if the text in the shape has changed since
			// SetText.
			return text;
		}

		/// <summary>
		/// 通常のテキストボックスの書式を設定するメソッドです。
		/// </summary>
		/// <param name="vertical">真=テキストは縦書き/偽=テキストは横書き</param>
		/// <param name="font">フォントの情報</param>
		/// <param name="pointsPerPixel">ピクセルあたりの大きさ</param>
		public void PublicTextBoxSetting(bool vertical, System.Drawing.Font font, double pointsPerPixel)
		{
			// 自動拡張を設定
			SetAutoSize(vertical, font, pointsPerPixel);

			// TextFrame オブジェクトを設定
			SetAutoMargins(false);
			// The TextFrame is fetched once and reused for the four margin writes. These run after
			// SetAutoMargins(false), so on the older-version branch automatic margins are switched
			// off before the explicit margins are written.
			System.Object textFrame = Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame", Microsoft.VisualBasic.CallType.Get);
			// All four margins are set to the integer 0.
			Microsoft.VisualBasic.Interaction.CallByName(textFrame, "MarginLeft", Microsoft.VisualBasic.CallType.Set, new object[] { 0 }, null);
			Microsoft.VisualBasic.Interaction.CallByName(textFrame, "MarginTop", Microsoft.VisualBasic.CallType.Set, new object[] { 0 }, null); 
			Microsoft.VisualBasic.Interaction.CallByName(textFrame, "MarginRight", Microsoft.VisualBasic.CallType.Set, new object[] { 0 }, null); 
			Microsoft.VisualBasic.Interaction.CallByName(textFrame, "MarginBottom", Microsoft.VisualBasic.CallType.Set, new object[] { 0 }, null); 
			// This clears only the local variable; the TextFrame is not released through Marshal.
			textFrame = null;

			// 配置設定
			SetPlacement();

			// ライン書式を表示しない設定
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "Line", Microsoft.VisualBasic.CallType.Get), "Visible", Microsoft.VisualBasic.CallType.Set, new object[] { TextBoxVisibleStyle.msoFalse }, null);

		}

		/// <summary>
		/// 計算用テキストボックスの書式を設定するメソッドです。
		/// </summary>
		/// <param name="font">フォントの情報</param>
		/// <param name="pointsPerPixel">ピクセルあたりの大きさ</param>
		public void TempTextBoxSetting(System.Drawing.Font font, double pointsPerPixel)
		{
			// 自動拡張を設定
			SetAutoMargins(true);
			// Text is always measured as horizontal here. Unlike PublicTextBoxSetting, the margins
			// stay automatic and are not zeroed, and the line is hidden before placement instead
			// of after it.
			SetAutoSize(false, font, pointsPerPixel);

			// ライン書式を表示しない設定
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "Line", Microsoft.VisualBasic.CallType.Get), "Visible", Microsoft.VisualBasic.CallType.Set, new object[] { TextBoxVisibleStyle.msoFalse }, null);

			// 配置設定
			SetPlacement();

		}

		/// <summary>
		/// テキストボックスの配置を設定するメソッドです。
		/// </summary>
		public void SetPlacement()
		{
			// セルに合わせて移動する
			Microsoft.VisualBasic.Interaction.CallByName(objShape, "Placement", Microsoft.VisualBasic.CallType.Set, new object[] { 2 }, null); 
		}

		/// <summary>
		/// オブジェクトのテキストサイズを自動調整する属性 AutoMargins を設定するメソッドです。
		/// </summary>
		/// <param name="margins">マージン</param>
		public void SetAutoMargins(bool margins)
		{
			// バージョンが 2007 の場合
			if (double.Parse(xlVersion, System.Globalization.CultureInfo.InvariantCulture) >= 12.0) {
				// フォントに合わせてサイズが自動設定される。設定不要
			}
			else	{
				// 2003 以前
				Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame", Microsoft.VisualBasic.CallType.Get), "AutoMargins", Microsoft.VisualBasic.CallType.Set, new object[] { margins }, null); 
			}
		}

		/// <summary>
		/// オブジェクトのテキストサイズを自動調整する属性 AutoSize を設定するメソッドです。
		/// </summary>
		/// <param name="vertical">真=テキストは縦書き/偽=テキストは横書き</param>
		/// <param name="font">フォントの情報</param>
		/// <param name="pointsPerPixel">ピクセルあたりの大きさ</param>
		public void SetAutoSize(bool vertical, System.Drawing.Font font, double pointsPerPixel)
		{
			// バージョンが 2007 の場合
			if (double.Parse(xlVersion, System.Globalization.CultureInfo.InvariantCulture) >= 12.0) {
				// 縦横サイズを計算して、サイズをぴったり合わせる設定
				System.Drawing.Size size = CalcTextBoxSize(vertical, font);
				// CalcTextBoxSize returns pixels, so both sides are scaled by pointsPerPixel and
				// 10 is added to the height. A measurement of 80 x 15 pixels at 0.75 gives width
				// 60 and height 11.25 + 10 = 21.25. For horizontal text the measurement uses a
				// temporary Font built from font.Name and GetFontSize, not font.Size. Because the
				// current text and font size are measured, SetText and SetFontSize should run
				// first. The AutoSize write below runs on both branches.
				SetSize(size.Width * pointsPerPixel, size.Height * pointsPerPixel + 10);
			}

			// 自動的にサイズを変更
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame", Microsoft.VisualBasic.CallType.Get), "AutoSize", Microsoft.VisualBasic.CallType.Set, new object[] { true }, null); 
		}

		/// <summary>
		/// テキストボックスのサイズを計算するメソッドです。
		/// </summary>
		/// <param name="vertical">真=テキストは縦書き/偽=テキストは横書き</param>
		/// <param name="font">フォントの情報</param>
		private System.Drawing.Size CalcTextBoxSize(bool vertical, System.Drawing.Font font)
		{
			// テキストボックスのテキスト長（文字数）
			string s = this.GetText();

			// 縦書きの場合
			if (vertical) {
				// フォントサイズ
				double pt = this.GetFontSize();

				// 文字ごとの高さ
				float dy = 17.1f;
				// Per-character height for vertical text is chosen by font size: 17.1 for 10.5 and
				// above, 15.7 from 9.5 up to 10.5, and 14.1 below 9.5. Every UTF-16 character in
				// the text counts at the same height.
				if (pt < 10.5f) {
					dy = 15.7f;
				}
				// This check comes after the 10.5 one and overrides it, so at 9 points both apply
				// and 14.1 wins. At 10 points dy is 15.7; four characters give a height of 62.8,
				// rounded to 63, and a width of Math.Round(15.7) = 16.
				if (pt < 9.5f) {
					dy = 14.1f;
				}

				// テキストの高さ（長さ）
				double height = s.Length * dy;  // 小文字も同じサイズ扱い
				// サイズを返す
				return new System.Drawing.Size((int)Math.Round(dy), (int)Math.Round(height));
			}
			else	{
				// 仮のフォントを生成
				using (System.Drawing.Font fnt = new System.Drawing.Font(font.Name, (float)this.GetFontSize())) {
					// テキストの幅（長さ）を返す
					return TextRenderer.MeasureText(s, fnt);
				}
			}
		}

		/// <summary>
		/// オートシェイプの塗りつぶしの属性 Visible を設定するメソッドです。
		/// </summary>
		/// <param name="style">表示スタイル</param>
		public void SetFillVisible(TextBoxVisibleStyle style)
		{
			// Fill オブジェクトを取得し属性を設定
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "Fill", Microsoft.VisualBasic.CallType.Get), "Visible", Microsoft.VisualBasic.CallType.Set, new object[] { style }, null); 

		}

		/// <summary>
		/// オートシェイプの属性 Left を設定するメソッドです。
		/// </summary>
		/// <param name="left">左</param>
		public void SetLeft(double left)
		{
			// Written straight to the shape. This class caches no position, so GetTop and
			// GetBottom always read live values.
			Microsoft.VisualBasic.Interaction.CallByName(objShape, "Left", Microsoft.VisualBasic.CallType.Set, new object[] { left }, null);
		}

		/// <summary>
		/// オートシェイプの属性 FontSize を設定するメソッドです。
		/// </summary>
		/// <param name="size">サイズ</param>
		/// <remarks>
		/// 文字サイズを渡すと文字列全体に適用する
		/// </remarks>
		public void SetFontSize(double size)
		{
			// This always goes through TextFrame.Characters.Font, whatever the version, unlike the
			// font-name branch in the constructor. The cache is updated only after the write
			// returns, so a write that throws leaves the old cached value.
			Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame", Microsoft.VisualBasic.CallType.Get), "Characters", Microsoft.VisualBasic.CallType.Get), "Font", Microsoft.VisualBasic.CallType.Get).GetType().InvokeMember("Size", System.Reflection.BindingFlags.SetProperty, null, Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame", Microsoft.VisualBasic.CallType.Get), "Characters", Microsoft.VisualBasic.CallType.Get), "Font", Microsoft.VisualBasic.CallType.Get), new object[] { size }, null);	

			// 渡した文字サイズを保存
			this.fontSize = size;
		}

		/// <summary>
		/// オートシェイプの属性 FontSize を取得するメソッドです。
		/// </summary>
		/// <returns>サイズ</returns>
		/// <remarks>
		/// 文字列全体のサイズを返す
		/// </remarks>
		public double GetFontSize()
		{
			// フォントサイズが保存されていない場合
			if (fontSize == 0) {
				// The size comes back as an object, is converted with ToString and parsed with the
				// current culture, unlike the invariant parse of the version. Both steps use the
				// same culture, so the number survives the round trip. The result is not stored in
				// fontSize, so each call reads the shape again until SetFontSize runs.
				return double.Parse(Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(Microsoft.VisualBasic.Interaction.CallByName(objShape, "TextFrame", Microsoft.VisualBasic.CallType.Get), "Characters", Microsoft.VisualBasic.CallType.Get), "Font", Microsoft.VisualBasic.CallType.Get), "Size", Microsoft.VisualBasic.CallType.Get).ToString());	//文字サイズ
			}

			// 保存されていた場合
			return fontSize;
		}

		/// <summary>
		/// オートシェイプの属性 Width を設定するメソッドです。
		/// </summary>
		/// <param name="width">幅</param>
		public void SetWidth(double width)
		{
			// A single property write; SetSize calls this first and then SetHeight.
			Microsoft.VisualBasic.Interaction.CallByName(objShape, "Width", Microsoft.VisualBasic.CallType.Set, new object[] { width }, null);
		}

		/// <summary>
		/// オートシェイプの属性 Width を取得するメソッドです。
		/// </summary>
		/// <returns>幅</returns>
		public double GetWidth()
		{
			// Read from the shape on every call and converted with ToString and double.Parse in
			// the current culture, the same round trip GetFontSize uses.
			return double.Parse(Microsoft.VisualBasic.Interaction.CallByName(objShape, "Width", Microsoft.VisualBasic.CallType.Get).ToString());
		}

		/// <summary>
		/// オートシェイプの属性 Height を設定するメソッドです。
		/// </summary>
		/// <param name="height">高さ</param>
		public void SetHeight(double height)
		{
			// A single property write with no cache, so GetHeight and GetBottom read back whatever
			// the shape holds afterward.
			Microsoft.VisualBasic.Interaction.CallByName(objShape, "Height", Microsoft.VisualBasic.CallType.Set, new object[] { height }, null);
		}

		/// <summary>
		/// オートシェイプの属性 Height を取得するメソッドです。
		/// </summary>
		/// <returns>高さ</returns>
		public double GetHeight()
		{
			// Same ToString and Parse round trip as GetWidth. GetBottom adds this value to GetTop.
			return double.Parse(Microsoft.VisualBasic.Interaction.CallByName(objShape, "Height", Microsoft.VisualBasic.CallType.Get).ToString());
		}

		/// <summary>
		/// オートシェイプの属性 Top を取得するメソッドです。
		/// </summary>
		/// <returns>上</returns>
		public double GetTop()
		{
			// GetBottom adds this to GetHeight: a Top of 30 and a Height of 12.5 give a bottom of
			// 42.5.
			return double.Parse(Microsoft.VisualBasic.Interaction.CallByName(objShape, "Top", Microsoft.VisualBasic.CallType.Get).ToString());
		}

		/// <summary>
		/// オートシェイプの底 を取得するメソッドです。
		/// </summary>
		/// <returns>底</returns>
		public double GetBottom()
		{
			// 上と高さの和を返す
			return GetTop() + GetHeight();
		}

		/// <summary>
		/// オートシェイプの属性 Width, Height を設定するメソッドです。
		/// </summary>
		/// <param name="width">幅</param>
		/// <param name="height">高さ</param>
		public void SetSize(double width, double height)
		{
			// 幅と高さを設定
			SetWidth(width);
			// Height is written after width. SetAutoSize calls this with pixel sizes already
			// converted by pointsPerPixel.
			SetHeight(height);
		}
	}
}
