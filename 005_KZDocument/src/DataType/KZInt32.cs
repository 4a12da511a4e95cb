/*
 * Wraps an int with a validity flag so that a value can be empty, much like a NULL database
 * column. The flag is set by the int constructors, by a non-blank string and by the Value setter.
 * It is cleared by Empty, by a null int? and by a blank string, and a default-constructed struct
 * also starts empty. Value, the To... conversions, the implicit int cast and ToString turn an
 * empty value into a neutral result such as 0, false, '\0' or "", while ConvToValueOfDataTable
 * turns it into DBNull. Arithmetic stays empty only when both operands are empty, and the ordering
 * operators put an empty value below any set value.
 */
using System;


namespace Kouteizu.DataType
{
    #region class KZInt32

    /// <summary>
    /// An integer number with support for NULL.
    /// </summary>
    public struct KZInt32 : IComparable
    {
        /////////////////////////////////////////////////////////////
        #region Members
        bool m_bValid;
        /// <summary>
        /// m_bValid says whether m_value holds a real number; when it is false, every constructor
        /// and Empty leave m_value at 0, so two empty values also have identical fields.
        /// </summary>
        int m_value;
        #endregion


        /////////////////////////////////////////////////////////////
        #region Constructor/Destructor
        public KZInt32(KZInt32 a)
        {
            // Copies both fields, so an empty source gives an empty copy.
            this.m_bValid = a.m_bValid;
            this.m_value = a.m_value;
        }

        /// <summary>
        /// Any int, including 0, makes the value set; only the flag tells 0 apart from empty.
        /// </summary>
        public KZInt32(int initialvalue)
        {
            this.m_bValid = true;
            this.m_value = initialvalue;
        }

        // Nullable<int>
        public KZInt32(int? initialValue)
        {
            // A null int? gives an empty value with 0 in the field; a non-null one gives a set
            // value.
            if (initialValue != null)
            {
                this.m_bValid = true;
                this.m_value = (int)initialValue;
            }
            else
            {
                this.m_bValid = false;
                this.m_value = 0;
            }
        }

        public KZInt32(String szString)
        {
            // Trim throws NullReferenceException for a null string, so callers must pass text;
            // whitespace-only text such as "  " trims to length 0 and gives an empty value rather
            // than an error.
            String tmp = szString.Trim();
            if (tmp.Length == 0)
            {
                this.m_bValid = false;
                this.m_value = 0;
            }
            else
            {
                this.m_bValid = true;
                // Convert.ChangeType parses the trimmed text as an int, so " 42 " becomes 42. Text
                // that is not an integer throws FormatException, and a number beyond the int range
                // throws OverflowException.
                this.m_value = (int)Convert.ChangeType(tmp, typeof(int));
            }
        }
        #endregion


        /////////////////////////////////////////////////////////////
        #region Methods

        public Boolean IsEmpty()
        {
            // Empty means the flag is false; the readers, operators and CompareTo below test
            // emptiness through this call.
            if (this.m_bValid != false)
            {
                return false;
            }

            return true;
        }


        public void Empty()
        {
            // Resets m_value to 0 as well, keeping the rule that an empty value carries 0 in its
            // field.
            this.m_bValid = false;
            this.m_value = 0;
        }


        public object ConvToValueOfDataTable()
        {
            // An empty value becomes DBNull.Value so that a DataTable column stores it as NULL; a
            // set value is returned as a boxed int.
            if (IsEmpty() == true)
            {
                return System.DBNull.Value;
            }

            return this.m_value;
        }


        public bool ToBoolean()
        {
            if (IsEmpty() == true)
            {
                // A set value is true for any nonzero number, so both 0 and empty give false.
                return false;
            }
            else
            {
                return Convert.ToBoolean(this.m_value);
            }
        }


        public byte ToByte()
        {
            if (IsEmpty() == true)
            {
                return 0;
            }
            else
            {
                // Convert.ToByte is range-checked, so a set value outside 0..255, such as 300 or
                // -1, throws OverflowException instead of wrapping.
                return Convert.ToByte(this.m_value);
            }
        }


        public char ToChar()
        {
            if (IsEmpty() == true)
            {
                return '\0';
            }
            else
            {
                // Convert.ToChar treats the number as a UTF-16 code, so 65 gives 'A'; a negative
                // value throws OverflowException.
                return Convert.ToChar(this.m_value);
            }
        }


        public decimal ToDecimal()
        {
            if (IsEmpty() == true)
            {
                return 0;
            }
            else
            {
                return Convert.ToDecimal(this.m_value);
            }
        }


        public Double ToDouble()
        {
            if (IsEmpty() == true)
            {
                return 0;
            }
            else
            {
                return Convert.ToDouble(this.m_value);
            }
        }


        public Int16 ToInt16()
        {
            if (IsEmpty() == true)
            {
                return 0;
            }
            else
            {
                // Only -32768..32767 fits; a set 40000 throws OverflowException.
                return Convert.ToInt16(this.m_value);
            }
        }


        public Int32 ToInt32()
        {
            if (IsEmpty() == true)
            {
                return 0;
            }
            else
            {
                // Returns m_value unchanged, and empty gives 0; the implicit int operator below
                // relies on this.
                return Convert.ToInt32(this.m_value);
            }
        }


        public Int64 ToInt64()
        {
            if (IsEmpty() == true)
            {
                return 0;
            }
            else
            {
                return Convert.ToInt64(this.m_value);
            }
        }


        public sbyte ToSByte()
        {
            if (IsEmpty() == true)
            {
                return 0;
            }
            else
            {
                // Range-checked like ToByte: only -128..127 converts, so 200 throws
                // OverflowException.
                return Convert.ToSByte(this.m_value);
            }
        }


        public Single ToSingle()
        {
            if (IsEmpty() == true)
            {
                return 0;
            }
            else
            {
                // Single keeps about 24 bits of precision, so a large int such as 16777217 comes
                // back as 16777216.
                return Convert.ToSingle(this.m_value);
            }
        }


        public UInt16 ToUInt16()
        {
            if (IsEmpty() == true)
            {
                return 0;
            }
            else
            {
                // A negative value throws OverflowException rather than wrapping to a large
                // unsigned number.
                return Convert.ToUInt16(this.m_value);
            }
        }


        public UInt32 ToUInt32()
        {
            if (IsEmpty() == true)
            {
                return 0;
            }
            else
            {
                // A negative value throws OverflowException; every non-negative int fits.
                return Convert.ToUInt32(this.m_value);
            }
        }


        public UInt64 ToUInt64()
        {
            if (IsEmpty() == true)
            {
                return 0;
            }
            else
            {
                // Same rule as ToUInt32: a negative value throws, and a non-negative one always
                // converts.
                return Convert.ToUInt64(this.m_value);
            }
        }
        #endregion


        /////////////////////////////////////////////////////////////
        #region Properties
        public int Value
        {
            get
            {
                // The getter returns 0 when the value is empty, so the arithmetic operators treat
                // an empty operand as 0.
                if (IsEmpty() == true)
                {
                    return 0;
                }

                return this.m_value;
            }

            set
            {
                // Assigning any value, even 0, marks the struct as set.
                this.m_value = value;
                this.m_bValid = true;
            }
        }
        #endregion


        /////////////////////////////////////////////////////////////
        #region Operators

        public static KZInt32 operator +(KZInt32 a, KZInt32 b)
        {
            // Only two empty operands give an empty sum. If one side is set, the empty side counts
            // as 0 through Value, so 5 + empty gives a set 5.
            if (a.IsEmpty() == true && b.IsEmpty() == true)
            {
                return new KZInt32();
            }
            else
            {
                return new KZInt32(a.Value + b.Value);
            }
        }


        public static KZInt32 operator -(KZInt32 a, KZInt32 b)
        {
            if (a.IsEmpty() == true && b.IsEmpty() == true)
            {
                return new KZInt32();
            }
            else
            {
                return new KZInt32(a.Value - b.Value);
            }
        }


        public static KZInt32 operator *(KZInt32 a, KZInt32 b)
        {
            if (a.IsEmpty() == true && b.IsEmpty() == true)
            {
                return new KZInt32();
            }
            else
            {
                return new KZInt32(a.Value * b.Value);
            }
        }


        public static KZInt32 operator /(KZInt32 a, KZInt32 b)
        {
            if (a.IsEmpty() == true && b.IsEmpty() == true)
            {
                return new KZInt32();
            }
            else
            {
                // An empty divisor reads as 0, so 7 / empty throws DivideByZeroException just as 7
                // / 0 does; an empty dividend over a set 2 gives a set 0.
                return new KZInt32(a.Value / b.Value);
            }
        }


        public static KZInt32 operator ++(KZInt32 a)
        {
            // a is a copy of the operand, and setting Value marks it as set, so incrementing an
            // empty value yields a set 1 and decrementing one yields -1.
            a.Value = a.Value + 1;
            return a;
        }


        public static KZInt32 operator --(KZInt32 a)
        {
            a.Value = a.Value - 1;
            return a;
        }


        public static KZInt32 operator %(KZInt32 a, KZInt32 b)
        {
            if (a.IsEmpty() == true && b.IsEmpty() == true)
            {
                return new KZInt32();
            }
            else
            {
                // Same rule as division: modulo by an empty divisor evaluates % 0 and throws
                // DivideByZeroException.
                return new KZInt32(a.Value % b.Value);
            }
        }


        public static implicit operator int(KZInt32 v)
        {
            // Lets a KZInt32 be used wherever an int is expected; an empty value becomes 0, so the
            // result cannot tell empty from 0.
            return v.ToInt32();
        }


        public override String ToString()
        {
            if (IsEmpty() == true)
            {
                // Empty prints as "", which the string constructor reads back as empty, so the two
                // round-trip.
                return "";
            }
            else
            {
                return m_value.ToString();
            }
        }
        #endregion


        /////////////////////////////////////////////////////////////
        #region Comparison
        public static bool operator ==(KZInt32 a, KZInt32 b)
        {
            // Two empty values are equal; an empty value and a set value are never equal, even
            // when the set value is 0.
            if (a.IsEmpty() == true && b.IsEmpty() == true)
            {
                return true;
            }
            else if (a.IsEmpty() == true || b.IsEmpty() == true)
            {
                return false;
            }

            return a.m_value.Equals(b.m_value);
        }


        public static bool operator !=(KZInt32 a, KZInt32 b)
        {
            // Exact negation of ==, case by case.
            if (a.IsEmpty() == true && b.IsEmpty() == true)
            {
                return false;
            }
            else if (a.IsEmpty() == true || b.IsEmpty() == true)
            {
                return true;
            }

            return !a.m_value.Equals(b.m_value);
        }


        public static bool operator >(KZInt32 a, KZInt32 b)
        {
            // Empty ranks below every set value: empty > 5 is false, 5 > empty is true and empty >
            // empty is false.
            if (a.IsEmpty() == true && b.IsEmpty() == true)
            {
                return false;
            }
            else if (a.IsEmpty() == true)
            {
                return false;
            }
            else if (b.IsEmpty() == true)
            {
                return true;
            }

            return a.Value > b.Value;
        }


        public static bool operator <(KZInt32 a, KZInt32 b)
        {
            // Mirror of >: empty < 5 is true, 5 < empty is false and empty < empty is false.
            if (a.IsEmpty() == true && b.IsEmpty() == true)
            {
                return false;
            }
            else if (a.IsEmpty() == true)
            {
                return true;
            }
            else if (b.IsEmpty() == true)
            {
                return false;
            }

            return a.Value < b.Value;
        }


        public static bool operator >=(KZInt32 a, KZInt32 b)
        {
            // Two empty values count as equal here, so empty >= empty and empty <= empty are both
            // true.
            if (a.IsEmpty() == true && b.IsEmpty() == true)
            {
                return true;
            }
            else if (a.IsEmpty() == true)
            {
                return false;
            }
            else if (b.IsEmpty() == true)
            {
                return true;
            }

            return a.Value >= b.Value;
        }


        public static bool operator <=(KZInt32 a, KZInt32 b)
        {
            if (a.IsEmpty() == true && b.IsEmpty() == true)
            {
                return true;
            }
            else if (a.IsEmpty() == true)
            {
                return true;
            }
            else if (b.IsEmpty() == true)
            {
                return false;
            }

            return a.Value <= b.Value;
        }


        public override bool Equals(object obj)
        {
            return this.CompareTo(obj) == 0;
        }


        public override int GetHashCode()
        {
            // Empty hashes to 0, the same as a set 0; KZInt32 values that are equal under ==
            // always get the same hash.
            if (IsEmpty() == true)
            {
                return 0;
            }
            else
            {
                return m_value.GetHashCode();
            }
        }


        // Interface IComparable implement
        public int CompareTo(object obj)
        {
            // A null object ranks below this value, so 1 is returned.
            if (obj == null)
            {
                return 1;
            }

            KZInt32 a;
            // An exact type match takes the path that knows about the empty flag; any other object
            // is compared as a number.
            if (obj.GetType() == this.GetType())
            {
                a = (KZInt32)obj;
                // Same order as the operators: empty values first, then by numeric value.
                if (this.IsEmpty() == true && a.IsEmpty() == true)
                {
                    return 0;
                }
                else if (this.IsEmpty() == true)
                {
                    return -1;
                }
                else if (a.IsEmpty() == true)
                {
                    return 1;
                }
                else
                {
                    if (this.Value == a.Value)
                    {
                        return 0;
                    }
                    else if (this.Value < a.Value)
                    {
                        return -1;
                    }
                    else
                    {
                        return 1;
                    }
                }
            }
            else
            {   // Object are not KZInt32
                Double a_value, b_value;

                // On this path an empty value counts as 0.0, unlike the KZInt32 path, where it
                // ranks below everything.
                a_value = this.ToDouble();
                // The other object is compared through its text, parsed with the current culture,
                // so a boxed int, a double or a numeric string all work. Text that does not parse,
                // such as "abc", returns 1, so this value ranks after it.
                if (!Double.TryParse(obj.ToString(), out b_value))
                {
                    return 1;
                }

                if (a_value == b_value)
                {
                    return 0;
                }
                else if (a_value < b_value)
                {
                    return -1;
                }
                else
                {
                    return 1;
                }
            }
        }

        #endregion
    }

    #endregion
}
