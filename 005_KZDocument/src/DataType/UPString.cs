using System;

namespace Kouteizu.DataType
{
    #region class UPString

    /// <summary>
    /// 大文字で保持される文字列です。コードや ID に使い、大文字小文字を区別せずに比較されます。
    /// </summary>
    public class UPString
    {
        /////////////////////////////////////////////////////////////
        #region Members
        string m_value;
        #endregion


        /////////////////////////////////////////////////////////////
        #region Constructor
        public UPString()
        {
            this.m_value = "";
        }

        public UPString(String szString)
        {
            // Goes through the Value setter, so the text is upper-cased and null becomes "".
            this.Value = szString;
        }
        #endregion


        /////////////////////////////////////////////////////////////
        #region Methods
        public int Length
        {
            get { return this.m_value.Length; }
        }

        public Boolean IsEmpty()
        {
            return this.m_value.Length == 0;
        }

        public void Empty()
        {
            this.m_value = "";
        }

        public int CompareNoCase(String szString)
        {
            // The argument is not upper-cased first; OrdinalIgnoreCase makes the case of both
            // sides irrelevant.
            return String.Compare(this.m_value, szString, StringComparison.OrdinalIgnoreCase);
        }

        public static explicit operator String(UPString v)
        {
            // A null UPString converts to a null string, not "".
            return object.ReferenceEquals(v, null) ? null : v.m_value;
        }

        public override String ToString()
        {
            return this.m_value;
        }
        #endregion


        /////////////////////////////////////////////////////////////
        #region Comparison
        public static bool operator ==(UPString a, UPString b)
        {
            if (object.ReferenceEquals(a, null) || object.ReferenceEquals(b, null))
            {
                return object.ReferenceEquals(a, b);
            }

            // Both sides are stored upper-case, so this ordinal comparison ignores case: new
            // UPString("ab") == new UPString("AB").
            return a.m_value == b.m_value;
        }

        public static bool operator !=(UPString a, UPString b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            // An argument that is not a UPString becomes null here and so compares unequal.
            return this == (obj as UPString);
        }

        public override int GetHashCode()
        {
            // Hashes the stored upper-case text, which keeps it consistent with ==. The OBJID
            // dictionaries in ActivityBar rely on this.
            return this.m_value.GetHashCode();
        }
        #endregion


        /////////////////////////////////////////////////////////////
        #region XmlSerializer (DataSet.WriteXml / ReadXml)
        public String Value
        {
            get { return this.m_value; }
            // ToUpperInvariant keeps the stored text independent of the current culture.
            set { this.m_value = value == null ? "" : value.ToUpperInvariant(); }
        }
        #endregion
    }
    #endregion
}
