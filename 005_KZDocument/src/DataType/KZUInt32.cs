using System;


namespace Kouteizu.DataType
{
    #region class KZUInt32

    /// <summary>
    /// An unsigned integer number with support for NULL.
    /// </summary>
    public struct KZUInt32
    {
        /////////////////////////////////////////////////////////////
        #region Members
        bool m_bValid;
        /// <summary>
        /// m_bValid false means NULL, so default(KZUInt32) is empty.
        /// </summary>
        uint m_value;
        #endregion


        /////////////////////////////////////////////////////////////
        #region Constructor/Destructor
        public KZUInt32(String szString)
        {
            // A null argument throws at Trim and blank text gives empty. Negative text such as
            // "-1" throws OverflowException in the conversion.
            String tmp = szString.Trim();
            if (tmp.Length == 0)
            {
                this.m_bValid = false;
                this.m_value = 0;
            }
            else
            {
                this.m_bValid = true;
                this.m_value = (uint)Convert.ChangeType(tmp, typeof(uint));
            }
        }
        #endregion


        /////////////////////////////////////////////////////////////
        #region Methods

        public object ConvToValueOfDataTable()
        {
            // Empty becomes DBNull.Value; otherwise the value is boxed as uint.
            if (this.m_bValid == false)
            {
                return System.DBNull.Value;
            }

            return this.m_value;
        }
        #endregion
    }
    #endregion
}
