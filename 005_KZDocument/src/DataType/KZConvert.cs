using System;

namespace Kouteizu.DataType
{
	/// <summary>
	/// KZコンバータクラスの提供します。<br/>
	/// public static メソッドを主に提供し、<see cref="Convert">Convert</see> クラスの変更点を提供します。
	/// </summary>
	public class KZConvert
	{
		#region public static UPString ToUPString(object objSource)
		/// <summary>
		/// オブジェクトを UPString 型に変換して返します。
		/// </summary>
		/// <param name="objSource">変換されるオブジェクト</param>
		/// <returns>変換された UPString オブジェクト</returns>
		public static UPString ToUPString(object objSource)
		{
			// null and DBNull both give a default UPString, not null.
			if (Convert.IsDBNull(objSource) || objSource == null)
			{
				return new UPString();
			}
			else
			{
				return new UPString(objSource.ToString());
			}
		}
		#endregion // public static UPString ToUPString(object objSource)

		#region public static int ToInt32(object objSource)
		/// <summary>
		/// オブジェクトを int 型に変換して返します。<br/>
		/// 変換元が Convert.IsDBNull()、または null の場合には 0 を、
		/// KZInt32 型、KZUInt32 型、KZDouble 型、UPString 型の場合は、それぞれの文字列表現を解釈した値を返します。
		/// </summary>
		/// <param name="objSource">変換されるオブジェクト</param>
		/// <returns>変換された int 値</returns>
		public static int ToInt32(object objSource)
		{
			if (Convert.IsDBNull(objSource) || objSource == null)
			{
				return 0;
			}
			else if (IsKouteizuSpecificType(objSource.GetType()))
			{
				// Custom types are read through their text. Int32.Parse throws FormatException
				// when that text is not an integer.
				return Int32.Parse(objSource.ToString());
			}
			else
			{
				// Convert.ChangeType uses the current culture and throws on overflow or on a type
				// it cannot convert.
				return (int)Convert.ChangeType(objSource, typeof(int));
			}
		}
		#endregion // public static int ToInt32(object objSource)

		#region public static object To(Type typeTo, object objSource)
		/// <summary>
		/// オブジェクトを指定した型に変換して返します。<br/>
		/// Kouteizu 独自型 KZInt32、KZUInt32、KZDouble、UPString に対しては、<br/>
		/// 変換元が Convert.IsDBNull()、null、空文字列の場合には標準値を、<br/>
		/// それ以外の場合には、<see cref="Convert.ChangeType(object, Type)">Convert.ChangeType()</see>
		/// メソッドの代わりに文字列表現からの生成を行います。
		/// </summary>
		/// <param name="typeTo">型</param>
		/// <param name="objSource">変換されるオブジェクト</param>
		/// <returns>変換されたオブジェクト</returns>
		public static object To(Type typeTo, object objSource)
		{
			// An empty string is treated as missing, just like null and DBNull.
			if (Convert.IsDBNull(objSource)
				|| objSource == null
				|| ((objSource.GetType() == typeof(string)) && (((string)objSource).Length == 0))
			)
			{
				if (IsKouteizuSpecificType(typeTo))
				{
					if (typeTo == typeof(KZInt32))
					{
						return new KZInt32();
					}
					else if (typeTo == typeof(KZUInt32))
					{
						return new KZUInt32();
					}
					else if (typeTo == typeof(KZDouble))
					{
						return new KZDouble();
					}
					else if (typeTo == typeof(UPString))
					{
						// null gives a default UPString; DBNull or an empty string is passed on as
						// its text.
						return objSource == null ? new UPString() : new UPString(objSource.ToString());
					}
					else
					{
						return null;
					}
				}
				else
				{
					if (typeTo == typeof(DateTime))
					{
						// DateTime.MinValue stands for a missing date; ToDB writes it back as
						// DBNull, so the pair round-trips.
						return DateTime.MinValue;
					}
					else if (typeTo.IsValueType)
					{
						// Other value types get zero converted to them, for example 0.0 for double
						// and false for bool.
						return Convert.ChangeType(0, typeTo);
					}
					else
					{
						// Reference types such as string get null, so To(out string) gives null
						// for "".
						return null;
					}
				}
			}

			if (IsKouteizuSpecificType(typeTo))
			{
				if (typeTo == typeof(KZInt32))
				{
					return new KZInt32(objSource.ToString());
				}
				else if (typeTo == typeof(KZUInt32))
				{
					return new KZUInt32(objSource.ToString());
				}
				else if (typeTo == typeof(KZDouble))
				{
					return new KZDouble(objSource.ToString());
				}
				else if (typeTo == typeof(UPString))
				{
					return new UPString(objSource.ToString());
				}
				else
				{
					return null;
				}
			}
			else
			{
				// A custom source type is converted from its string form, not from the object
				// itself.
				if (IsKouteizuSpecificType(objSource.GetType()))
					return Convert.ChangeType(objSource.ToString(), typeTo);
				else
					return Convert.ChangeType(objSource, typeTo);
			}
		}
		#endregion // public static object To(Type typeTo, object objSource)
		
		#region public static void To(...)
		/// <summary>
		/// オブジェクトを指定した型に変換して返します。<br/>
		/// Convert クラスの To メソッドに比べ型変換を絞ったものです。
		/// </summary>
		/// <param name="dst">変換先</param>
		/// <param name="objSource">変換されるオブジェクト</param>
		public static void To(out int dst, object objSource) { dst = (int)To(typeof(int), objSource); }
		/// <summary>
		/// オブジェクトを指定した型に変換して返します。<br/>
		/// Convert クラスの To メソッドに比べ型変換を絞ったものです。
		/// </summary>
		/// <param name="dst">変換先</param>
		/// <param name="objSource">変換されるオブジェクト</param>
		public static void To(out uint dst, object objSource) { dst = (uint)To(typeof(uint), objSource); }
		/// <summary>
		/// オブジェクトを指定した型に変換して返します。<br/>
		/// Convert クラスの To メソッドに比べ型変換を絞ったものです。
		/// </summary>
		/// <param name="dst">変換先</param>
		/// <param name="objSource">変換されるオブジェクト</param>
		public static void To(out long dst, object objSource) { dst = (long)To(typeof(long), objSource); }
		/// <summary>
		/// オブジェクトを指定した型に変換して返します。<br/>
		/// Convert クラスの To メソッドに比べ型変換を絞ったものです。
		/// </summary>
		/// <param name="dst">変換先</param>
		/// <param name="objSource">変換されるオブジェクト</param>
		public static void To(out ulong dst, object objSource) { dst = (ulong)To(typeof(ulong), objSource); }
		/// <summary>
		/// オブジェクトを指定した型に変換して返します。<br/>
		/// Convert クラスの To メソッドに比べ型変換を絞ったものです。
		/// </summary>
		/// <param name="dst">変換先</param>
		/// <param name="objSource">変換されるオブジェクト</param>
		public static void To(out double dst, object objSource) { dst = (double)To(typeof(double), objSource); }
		/// <summary>
		/// オブジェクトを指定した型に変換して返します。<br/>
		/// Convert クラスの To メソッドに比べ型変換を絞ったものです。
		/// </summary>
		/// <param name="dst">変換先</param>
		/// <param name="objSource">変換されるオブジェクト</param>
		public static void To(out string dst, object objSource) { dst = (string)To(typeof(string), objSource); }
		/// <summary>
		/// オブジェクトを指定した型に変換して返します。<br/>
		/// Convert クラスの To メソッドに比べ型変換を絞ったものです。
		/// </summary>
		/// <param name="dst">変換先</param>
		/// <param name="objSource">変換されるオブジェクト</param>
		public static void To(out DateTime dst, object objSource) { dst = (DateTime)To(typeof(DateTime), objSource); }
		/// <summary>
		/// オブジェクトを指定した型に変換して返します。<br/>
		/// Convert クラスの To メソッドに比べ型変換を絞ったものです。
		/// </summary>
		/// <param name="dst">変換先</param>
		/// <param name="objSource">変換されるオブジェクト</param>
		public static void To(out UPString dst, object objSource) { dst = (UPString)To(typeof(UPString), objSource); }
		/// <summary>
		/// オブジェクトを指定した型に変換して返します。<br/>
		/// Convert クラスの To メソッドに比べ型変換を絞ったものです。
		/// </summary>
		/// <param name="dst">変換先</param>
		/// <param name="objSource">変換されるオブジェクト</param>
		public static void To(out KZInt32 dst, object objSource) { dst = (KZInt32)To(typeof(KZInt32), objSource); }
		/// <summary>
		/// オブジェクトを指定した型に変換して返します。<br/>
		/// Convert クラスの To メソッドに比べ型変換を絞ったものです。
		/// </summary>
		/// <param name="dst">変換先</param>
		/// <param name="objSource">変換されるオブジェクト</param>
		public static void To(out KZUInt32 dst, object objSource) { dst = (KZUInt32)To(typeof(KZUInt32), objSource); }
		/// <summary>
		/// オブジェクトを指定した型に変換して返します。<br/>
		/// Convert クラスの To メソッドに比べ型変換を絞ったものです。
		/// </summary>
		/// <param name="dst">変換先</param>
		/// <param name="objSource">変換されるオブジェクト</param>
		public static void To(out KZDouble dst, object objSource) { dst = (KZDouble)To(typeof(KZDouble), objSource); }
		#endregion // public static void To(...)

		#region public static void ToDB(DataRow row, string szColumnName, object objSource)
		/// <summary>
		/// The reverse of To: null and DateTime.MinValue become DBNull, and the KZ numeric types
		/// supply their own column value. Anything else, UPString included, is stored as is.
		/// </summary>
		public static void ToDB(System.Data.DataRow row, string szColumnName, object objSource)
		{
			if (object.ReferenceEquals(objSource, null))
			{
				row[szColumnName] = System.DBNull.Value;
				return;
			}

			if (objSource.GetType() == typeof(KZInt32))
			{
				row[szColumnName] = ((KZInt32)objSource).ConvToValueOfDataTable();
				return;
			}
			if (objSource.GetType() == typeof(KZUInt32))
			{
				row[szColumnName] = ((KZUInt32)objSource).ConvToValueOfDataTable();
				return;
			}
			if (objSource.GetType() == typeof(KZDouble))
			{
				row[szColumnName] = ((KZDouble)objSource).ConvToValueOfDataTable();
				return;
			}
			if (objSource.GetType() == typeof(DateTime) && (DateTime)objSource == DateTime.MinValue)
			{
				row[szColumnName] = System.DBNull.Value;
				return;
			}
			row[szColumnName] = objSource;
		}
		#endregion // public static void ToDB(DataRow row, string szColumnName, object objSource)
		
		#region public static bool IsKouteizuSpecificType(Type type)
		/// <summary>
		/// Kouteizu 独自の型
		/// KZInt32、KZUInt32、KZDouble、UPString
		/// </summary>
		public static bool IsKouteizuSpecificType(Type type)
		{
			// Must list the same types that To branches on; a type added only here would make To
			// return null.
			if (type == typeof(KZInt32)
				|| type == typeof(KZUInt32)
				|| type == typeof(KZDouble)
				|| type == typeof(UPString)
			)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion // public static bool IsKouteizuSpecificType(Type type)
	}
}
