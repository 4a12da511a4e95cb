/*
 * Holds a double that may be missing, such as a database column that can be DBNull, and lets it be
 * read, compared and computed with like a plain double. A validity flag beside the value is set by
 * the constructors and the Value setter, and cleared by Empty. Every conversion and the Value
 * getter read an empty value as zero, while ConvToValueOfDataTable hands back DBNull for storage.
 * Ordering operators and CompareTo place an empty value below every number, and arithmetic yields
 * empty only when both operands are empty.
 */
using System;

namespace Kouteizu.DataType {
	/// <summary>
	/// Doubeのように扱いたいけど、DBNullになることがあるので、そいつを吸収したいあなたへ。。。
	/// </summary>
	public struct KZDouble : IComparable {
		public KZDouble(KZDouble a) {
			m_bValid = a.m_bValid;
			m_value = a.m_value;
		}

		public KZDouble(double initialvalue) {
			this.m_bValid = true;
			this.m_value = initialvalue;
		}

		public KZDouble(double? initialValue) {
			if (initialValue != null) {
				this.m_bValid = true;
				this.m_value = (double)initialValue;
			} else {
				this.m_bValid = false;
				this.m_value = 0;
			}
		}

		/// <summary>
		/// Blank or whitespace-only text gives an empty value. Other text is parsed with the
		/// current culture and throws if it is not a number, so " 1.5 " gives 1.5.
		/// </summary>
		public KZDouble(string szString) {
			szString = szString.Trim();
			if (szString.Length == 0) {
				this.m_bValid = false;
				this.m_value = 0;
				return;
			}
			this.m_bValid = true;
			this.m_value = (double)Convert.ChangeType(szString, typeof(double));
		}

		/// <summary>
		/// KZDoubleがNULLのときtrueを返します。
		/// </summary>
		/// <returns></returns>
		public bool IsEmpty() {
			return !this.m_bValid;
		}
		/// <summary>
		/// KZDoubleをクリアして NULL にします。
		/// </summary>
		public void Empty() {
			this.m_bValid = false;
			this.m_value = 0;
		}
		/// <summary>
		/// DataTableにこのKZDoubleの値をセットするために、型の変換を行います。
		/// </summary>
		/// <returns></returns>
		public object ConvToValueOfDataTable() {
			if (IsEmpty()) {
				return System.DBNull.Value;
			} else {
				return this.m_value;
			}
		}

		/// <summary>
		/// Each To method returns zero or false for an empty value. Valid values go through
		/// Convert, which gives true for any nonzero value.
		/// </summary>
		public bool ToBoolean() {
			if (IsEmpty()) {
				return false;
			}
			return Convert.ToBoolean(this.m_value);
		}

		public System.Byte ToByte() {
			if (IsEmpty()) {
				return 0;
			}
			return Convert.ToByte(this.m_value);
		}

		public char ToChar() {
			if (IsEmpty()) {
				return (char)0;
			}
			return Convert.ToChar(this.m_value);
		}

		public decimal ToDecimal() {
			if (IsEmpty()) {
				return 0;
			}
			return Convert.ToDecimal(this.m_value);
		}

		public double ToDouble() {
			if (IsEmpty()) {
				return 0;
			}
			return Convert.ToDouble(this.m_value);
		}

		public short ToInt16() {
			if (IsEmpty()) {
				return 0;
			}
			return Convert.ToInt16(this.m_value);
		}
		/// <summary>
		/// Convert rounds to the nearest integer with ties to even, so 2.5 gives 2 and 3.5 gives 4.
		/// Values outside the target range throw OverflowException.
		/// </summary>
		public int ToInt32() {
			if (IsEmpty()) {
				return 0;
			}
			return Convert.ToInt32(this.m_value);
		}
		public Int64 ToInt64() {
			if (IsEmpty()) {
				return 0;
			}
			return Convert.ToInt64(this.m_value);
		}

		public sbyte ToSByte() {
			if (IsEmpty()) {
				return 0;
			}
			return Convert.ToSByte(this.m_value);
		}

		public float ToSingle() {
			if (IsEmpty()) {
				return 0;
			}
			return Convert.ToSingle(this.m_value);
		}

		public ushort ToUInt16() {
			if (IsEmpty()) {
				return 0;
			}
			return Convert.ToUInt16(this.m_value);
		}
		public uint ToUInt32() {
			if (IsEmpty()) {
				return 0;
			}
			return Convert.ToUInt32(this.m_value);
		}

		public UInt64 ToUInt64() {
			if (IsEmpty()) {
				return 0;
			}
			return Convert.ToUInt64(this.m_value);
		}

		/// <summary>
		/// KZDoubleの値を取り出します。
		/// </summary>
		public double Value {
			// The getter returns 0 for an empty value, so only IsEmpty tells an empty value from a
			// stored zero. The setter always marks the value valid.
			get {
				if (IsEmpty()) {
					return 0;
				} else {
					return this.m_value;
				}
			}
			set {
				this.m_value = value;
				this.m_bValid = true;
			}

		}

		/// <summary>
		/// When only one side is empty, Value reads it as 0 and the result is valid, so empty + 3
		/// gives 3. Only two empty operands give an empty result.
		/// </summary>
		public static KZDouble operator +(KZDouble a, KZDouble b) {
			if (a.IsEmpty() && b.IsEmpty()) {
				return new KZDouble();
			}
			return new KZDouble(a.Value + b.Value);
		}
		public static KZDouble operator -(KZDouble a, KZDouble b) {
			if (a.IsEmpty() && b.IsEmpty()) {
				return new KZDouble();
			}
			return new KZDouble(a.Value - b.Value);
		}
		public static KZDouble operator *(KZDouble a, KZDouble b) {
			if (a.IsEmpty() && b.IsEmpty()) {
				return new KZDouble();
			}
			return new KZDouble(a.Value * b.Value);
		}
		/// <summary>
		/// Division by a zero or empty divisor follows double rules rather than throwing, so 5 /
		/// empty gives positive infinity.
		/// </summary>
		public static KZDouble operator /(KZDouble a, KZDouble b) {
			if (a.IsEmpty() && b.IsEmpty()) {
				return new KZDouble();
			}
			return new KZDouble(a.Value / b.Value);
		}
		/// <summary>
		/// The operand is a struct copy, and an empty operand comes back as a valid 1.
		/// </summary>
		public static KZDouble operator ++(KZDouble a) {
			a.Value = a.Value + 1.0;
			return a;
		}
		public static KZDouble operator --(KZDouble a) {
			a.Value = a.Value - 1.0;
			return a;
		}
		public static KZDouble operator %(KZDouble a, KZDouble b) {
			if (a.IsEmpty() && b.IsEmpty()) {
				return new KZDouble();
			}
			return new KZDouble(a.Value % b.Value);
		}
		/// <summary>
		/// An empty value converts to 0 without any error.
		/// </summary>
		public static implicit operator double(KZDouble v) {
			return v.ToDouble();
		}
		/// <summary>
		/// An empty value prints as "", which the string constructor reads back as empty.
		/// </summary>
		public override string ToString() {
			if (IsEmpty()) {
				return "";
			} else {
				return this.m_value.ToString();
			}
		}
		/// <summary>
		/// Two empty values are equal, and an empty value differs from every valid one, including
		/// 0.
		/// </summary>
		public static bool operator ==(KZDouble a, KZDouble b) {
			if (a.IsEmpty() && b.IsEmpty()) {
				return true;
			}
			if (!(a.IsEmpty() || b.IsEmpty())) {
				return a.m_value.Equals(b.m_value);
			}
			return false;
		}

		public static bool operator !=(KZDouble a, KZDouble b) {
			if (a.IsEmpty() && b.IsEmpty()) {
				return false;
			}
			if (!(a.IsEmpty() || b.IsEmpty())) {
				return !a.m_value.Equals(b.m_value);
			}
			return true;
		}
		/// <summary>
		/// An empty value ranks below every valid value, so empty &lt; 0 is true, and empty &gt;=
		/// empty is true.
		/// </summary>
		public static bool operator >(KZDouble a, KZDouble b) {
			if (a.IsEmpty() && b.IsEmpty()) {
				return false;
			}
			if (a.IsEmpty()) {
				return false;
			}
			if (b.IsEmpty()) {
				return true;
			}
			return a.Value > b.Value;
		}
		public static bool operator <(KZDouble a, KZDouble b) {
			if (a.IsEmpty() && b.IsEmpty()) {
				return false;
			}
			if (a.IsEmpty()) {
				return true;
			}
			if (b.IsEmpty()) {
				return false;
			}
			return a.Value < b.Value;
		}
		public static bool operator >=(KZDouble a, KZDouble b) {
			if (a.IsEmpty() && b.IsEmpty()) {
				return true;
			}
			if (a.IsEmpty()) {
				return false;
			}
			if (b.IsEmpty()) {
				return true;
			}
			return a.Value >= b.Value;
		}
		public static bool operator <=(KZDouble a, KZDouble b) {
			if (a.IsEmpty() && b.IsEmpty()) {
				return true;
			}
			if (a.IsEmpty()) {
				return true;
			}
			if (b.IsEmpty()) {
				return false;
			}
			return a.Value <= b.Value;
		}
		/// <summary>
		/// Uses CompareTo, so objects of other types compare through their text. For example, the
		/// string "3" equals a KZDouble holding 3.
		/// </summary>
		public override bool Equals(object obj) {
			if (CompareTo(obj) == 0) {
				return true;
			}
			return false;
		}
		public override int GetHashCode() {
			if (IsEmpty()) {
				return 0;
			} else {
				return this.m_value.GetHashCode();
			}
		}
		/// <summary>
		/// A null object ranks below this value. Objects of another type are parsed from ToString,
		/// and text that does not parse returns 1. On that path an empty value counts as 0.
		/// </summary>
		public int CompareTo(object obj) {
			if (obj == null) {
				return 1;
			}
			if (obj.GetType() == this.GetType()) {
				KZDouble kd = (KZDouble)obj;
				if (IsEmpty() && kd.IsEmpty()) {
					return 0;
				}
				if (IsEmpty()) {
					return -1;
				}
				if (kd.IsEmpty()) {
					return 1;
				}
				if (Value == kd.Value) {
					return 0;
				} else if (Value < kd.Value) {
					return -1;
				} else {
					return 1;
				}
			} else {
				double a = this.ToDouble();
				double b;
				if (!double.TryParse(obj.ToString(), out b)) {
					return 1;
				}
				if (a == b) {
					return 0;
				} else if (a < b) {
					return -1;
				} else {
					return 1;
				}
			}
		}
		#region Variables
		/// <summary>
		/// 値の有効性
		/// </summary>
		private bool m_bValid;
		/// <summary>
		/// double値の内容
		/// </summary>
		private double m_value;
		#endregion
	}
}
