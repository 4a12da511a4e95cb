/*
 * Holds the drawing settings for a bar chart (a font name, six colors kept as ARGB integers, a day
 * width, a layout byte and a day count) and stores them as XML through IXmlSerializable. The
 * properties convert between these stored primitives and Font or Color objects. Clear supplies the
 * defaults, and Copy and Equals work field by field on the raw values. ReadXml starts from the
 * defaults and overwrites only the elements it recognizes, so a file that lacks some elements
 * still yields a full set of values. WriteXml emits one element per field, and ReadXml reads each
 * one back by name.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Drawing;
using System.Windows.Forms;

namespace AppExcelBarchart
{
	/// <summary>
	/// XmlSerializer writes this root element itself and calls WriteXml and ReadXml for the
	/// content, so those methods deal only with the child elements.
	/// </summary>
	[XmlRoot(ElementName = "ExcelBarchartSettings", IsNullable = true)]
	public class AppSettingsAccess : IEquatable<AppSettingsAccess>, IXmlSerializable
	{
		#region ----------- データモデル -----------

		/// <summary>
		/// Sized in the constructor to the number of ElementIndex values; Copy, Equals and the XML
		/// methods leave it out.
		/// </summary>
		public object[] XmlRecord;

		private string fontName;
		/// <summary>
		/// Colors are kept as packed ARGB integers so they can be written as plain numbers and
		/// compared with !=; for example, Color.Black.ToArgb() is -16777216.
		/// </summary>
		private int activityBarBorderColor;
		private int activityBarInsideColor;
		private int completeBarBorderColor;
		private int completeBarInsideColor;
		private int holidayBarBorderColor;
		private int completeMilestoneInsideColor;
		private int oneDayWidth;
		private byte barLayout;
		private int outDates;
		#endregion ----------- データモデル ----------

		#region Property

		/// <summary>
		/// フォント定義
		/// </summary>
		public Font FontName
		{
			// Each get builds a new 11-point Font from the stored name, so every call returns a
			// separate object.
			get{	return new Font( fontName, 11 );	}
			// Only the family name is kept; the size, style and unit of the assigned Font are
			// dropped, so reading the property back always gives size 11.
			set{	fontName = value.Name;				}
		}

		
		/// <summary>
		/// 作業バーの枠の色を返すプロパティ
		/// </summary>
		public Color ActivityBarBorderColor
		{
			// The value round-trips through the ARGB integer, so alpha is kept, but the result is
			// an unnamed Color even when a named color was assigned.
			get{	return Color.FromArgb( activityBarBorderColor );	}
			set{	activityBarBorderColor = value.ToArgb();			}
		}

		/// <summary>
		/// 作業バーの内部の色を返すプロパティ
		/// </summary>
		public Color ActivityBarInsideColor
		{
			get{	return Color.FromArgb( activityBarInsideColor );	}
			set{	activityBarInsideColor = value.ToArgb();			}
		}

		/// <summary>
		/// 進捗バーの枠線の色色を返すプロパティ
		/// </summary>
		public Color CompleteBarBorderColor
		{
			get{	return Color.FromArgb( completeBarBorderColor );	}
			set{	completeBarBorderColor = value.ToArgb();			}
		}

		/// <summary>
		/// 進捗バーの内部の色を返すプロパティ
		/// </summary>
		public Color CompleteBarInsideColor
		{
			get{	return Color.FromArgb( completeBarInsideColor );	}
			set{	completeBarInsideColor = value.ToArgb();			}
		}

		/// <summary>
		/// 休日バーの枠線の色を返すプロパティ
		/// </summary>
		public Color HolidayBarBorderColor
		{
			get{	return Color.FromArgb( holidayBarBorderColor );	}
			set{	holidayBarBorderColor = value.ToArgb();			}
		}

		/// <summary>
		/// マイルストーンの塗りつぶしの色を返すプロパティ
		/// </summary>
		public Color CompleteMilestoneInsideColor
		{
			get{	return Color.FromArgb( completeMilestoneInsideColor );	}
			set{	completeMilestoneInsideColor = value.ToArgb();			}
		}


		/// <summary>
		/// 1日の幅を返すプロパティ
		/// </summary>
		public int OneDayWidth
		{
			get{	return oneDayWidth;		}
			set{	oneDayWidth = value;	}
		}

		/// <summary>
		/// バーのレイアウト情報を返すプロパティ
		/// </summary>
		public byte BarLayout
		{
			get{	return barLayout;		}
			set{	barLayout = value;		}
		}

		/// <summary>
		/// 開始から終了までの日数を返すプロパティ
		/// </summary>
		public int OutDates
		{
			get{	return outDates;	}
			set{	outDates = value;	}
		}
		#endregion Property

		#region Method

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public AppSettingsAccess()
		{
			XmlRecord = new object[ Enum.GetValues(typeof(ElementIndex)).Length ];
			// Fills all ten fields with the defaults so a new instance is usable before any XML is
			// read.
			Clear();
		}

		/// <summary>
		/// アプリの情報を複製するメソッド
		/// </summary>
		/// <param name="obj"></param>
		public void Copy( AppSettingsAccess obj )
		{
			// Copies the backing fields directly, so no Font or Color objects are created;
			// XmlRecord is left as it was.
			fontName			= obj.fontName;
			oneDayWidth			= obj.oneDayWidth;
			barLayout			= obj.barLayout;

			activityBarBorderColor	    = obj.activityBarBorderColor;
			activityBarInsideColor	    = obj.activityBarInsideColor;
			completeBarBorderColor	    = obj.completeBarBorderColor;
			completeBarInsideColor	    = obj.completeBarInsideColor;
			holidayBarBorderColor	    = obj.holidayBarBorderColor;
			completeMilestoneInsideColor= obj.completeMilestoneInsideColor;
			outDates				    = obj.outDates;
		}

		/// <summary>
		/// アプリの内容をクリアにするメソッド
		/// </summary>
		public void Clear()
		{
			// These defaults are applied by the constructor, at the start of ReadXml, and whenever
			// reading fails.
			fontName					= "ＭＳ Ｐゴシック";
			activityBarBorderColor	    = Color.Black.ToArgb();
			activityBarInsideColor	    = Color.White.ToArgb();
			completeBarBorderColor	    = Color.Black.ToArgb();
			completeBarInsideColor	    = Color.Black.ToArgb();
			holidayBarBorderColor	    = Color.Black.ToArgb();
			completeMilestoneInsideColor= Color.Black.ToArgb();
			oneDayWidth				    = 2;
			barLayout				    = 1;
			outDates				    = 30;
		}
		#endregion Method

		#region IEquatable<AppSettingsAccess> メンバ

		/// <summary>
		/// Compares the stored primitives, including the packed colors, and returns false at the
		/// first field that differs; XmlRecord is not compared.
		/// </summary>
		public bool Equals(AppSettingsAccess other)
		{
			if( fontName != other.fontName )						return false;
			if( activityBarBorderColor != other.activityBarBorderColor )	return false;
			if( activityBarInsideColor != other.activityBarInsideColor )	return false;
			if( completeBarBorderColor != other.completeBarBorderColor )	return false;
			if( completeBarInsideColor != other.completeBarInsideColor )	return false;
			if( holidayBarBorderColor != other.holidayBarBorderColor )		return false;
			if( completeMilestoneInsideColor != other.completeMilestoneInsideColor )	return false;
			if( oneDayWidth != other.oneDayWidth )				return false;
			if( barLayout != other.barLayout )					return false;
			if( outDates != other.outDates )				    return false;

			return true;
		}
		#endregion


		#region IXmlSerializable メンバ


		public XmlSchema GetSchema()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void ReadXml(XmlReader reader)
		{
			try
			{
				// Resetting first means any element absent from the file keeps its default instead
				// of a value left over from before.
				Clear();

				if( reader.IsEmptyElement )
				{
					// A self-closing root has no children; Skip consumes it and every field keeps
					// its default.
					reader.Skip();
				}
				else
				{
					// Moves from the root's start tag to its first child node.
					reader.Read();

					do
					{
						// The root's end tag ends the loop, and reading past it leaves the reader
						// on the node that follows the settings.
						if( reader.NodeType == XmlNodeType.EndElement )
						{
							reader.Read();
							break;
						}

						// Names are matched case-insensitively by upper-casing both this name and
						// each ElementIndex name.
						string name = reader.LocalName.ToUpper();

						#region --- < 共通設定 > ---
						// Each ReadElementContentAs call consumes the whole element and advances
						// the reader, so every branch moves forward; a repeated element overwrites
						// the earlier value.
						if( name == ElementIndex.Font.ToString().ToUpper() )
						{
							//  フォント
							string str = reader.ReadElementContentAsString();
							fontName = str;
						}

						else if( name == ElementIndex.ActivityBarBorderColor.ToString().ToUpper() )
						{
							//  作業バーの枠線色
							activityBarBorderColor = reader.ReadElementContentAsInt();
						}

						else if( name == ElementIndex.ActivityBarInsideColor.ToString().ToUpper() )
						{
							//  作業バーの塗りつぶし色
							activityBarInsideColor = reader.ReadElementContentAsInt();
						}

						else if( name == ElementIndex.CompleteBarBorderColor.ToString().ToUpper() )
						{
							//  進捗バーの枠線色
							completeBarBorderColor = reader.ReadElementContentAsInt();
						}
						else if( name == ElementIndex.CompleteBarInsideColor.ToString().ToUpper() )
						{
							//  進捗バーの塗りつぶし色
							completeBarInsideColor = reader.ReadElementContentAsInt();
						}
						else if( name == ElementIndex.HolidayBarBorderColor.ToString().ToUpper() )
						{
							//  休日バーの枠線色
							holidayBarBorderColor = reader.ReadElementContentAsInt();
						}
						else if( name == ElementIndex.CompleteMilestoneInsideColor.ToString().ToUpper() )
						{
							//  マイルストーンの塗りつぶし色
							completeMilestoneInsideColor = reader.ReadElementContentAsInt();
						}

						else if( name == ElementIndex.OneDayWidth.ToString().ToUpper() )
						{
							//  作業バーの１日間の幅
							oneDayWidth = reader.ReadElementContentAsInt();
						}
						else if( name == ElementIndex.BarLayout.ToString().ToUpper() )
						{
							//  バーの描画レイアウト
							barLayout = (byte)reader.ReadElementContentAsInt();
						}

						else if( name == ElementIndex.OutDates.ToString().ToUpper() )
						{
							//  開始から終了日付
							outDates = reader.ReadElementContentAsInt();
						}
						else
						{
							//  知らない要素、コメント、空白は読み飛ばす
							reader.Skip();
						}
						#endregion --- < 共通設定 > ---
					} while( reader.EOF == false );
				}
			}
			catch
			{
				// Any failure, such as non-numeric text in a color element, discards the values
				// already read and restores all defaults rather than leaving a partial mix.
				Clear();
			}
		}

		/// <summary>
		/// Element names are the ElementIndex names as written; ReadXml dispatches by name, so the
		/// order here only fixes the file layout.
		/// </summary>
		public void WriteXml(XmlWriter writer)
		{
			writer.WriteElementString( ElementIndex.Font.ToString(),						fontName );
			// Colors are written as signed decimal integers, so black appears as -16777216.
			writer.WriteElementString( ElementIndex.ActivityBarBorderColor.ToString(),		activityBarBorderColor.ToString() );
			writer.WriteElementString( ElementIndex.ActivityBarInsideColor.ToString(),		activityBarInsideColor.ToString() );
			writer.WriteElementString( ElementIndex.CompleteBarBorderColor.ToString(),		completeBarBorderColor.ToString() );
			writer.WriteElementString( ElementIndex.CompleteBarInsideColor.ToString(),		completeBarInsideColor.ToString() );
			writer.WriteElementString( ElementIndex.HolidayBarBorderColor.ToString(),		holidayBarBorderColor.ToString() );
			writer.WriteElementString( ElementIndex.CompleteMilestoneInsideColor.ToString(),completeMilestoneInsideColor.ToString() );
			writer.WriteElementString( ElementIndex.OneDayWidth.ToString(),					oneDayWidth.ToString() );
			// The byte is written as 0 to 255; ReadXml reads it as an int and casts it back to
			// byte.
			writer.WriteElementString( ElementIndex.BarLayout.ToString(),					barLayout.ToString() );
			writer.WriteElementString( ElementIndex.OutDates.ToString(),					outDates.ToString() );
		}

		#endregion
	}
}
