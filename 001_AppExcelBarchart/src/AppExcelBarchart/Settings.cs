/*
 * Maps the ExcelBarchart XML root to one nested Settings element and copies settings between
 * instances.
 */
using System.Xml;
using System.Xml.Serialization;

/*
 *  顧客による変更不可
 ***********************************/
namespace AppExcelBarchart
{
	[XmlRoot(ElementName = "ExcelBarchart", IsNullable = true)]
	public class Settings
	{
		[XmlElement(ElementName = "Settings")]
		public AppSettingsAccess appSettings;

		/// <summary>
		/// コンストラクター
		/// </summary>
		public Settings()
		{
			appSettings = new AppSettingsAccess();
		}

		/// <summary>
		/// 複製
		/// </summary>
		/// <param name="obj"></param>
		public void Copy( Settings obj )
		{
			// Calls Copy on this instance's existing appSettings rather than reassigning the
			// field.
			appSettings.Copy( obj.appSettings );
		}
	}
}
