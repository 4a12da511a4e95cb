/*
 * Defines three fixed table layouts as DefTable subclasses. Each class holds one static DEFTABLE
 * with a table name and typed columns, and GetDEFTABLE returns that same shared instance every
 * time.
 */
namespace Kouteizu.KZDataSet
{
    internal class DefFILEVERSION : DefTable
    {
        /// <summary>
        /// Single double column VERSION, given 6 as its third argument, where every other column
        /// here passes null.
        /// </summary>
        private static readonly DEFTABLE s_defTable
            = new DEFTABLE(
                "FILEVERSION",
                new DEFCOLUMN[]
                {
                    new DEFCOLUMN(typeof(double), "VERSION", 6d)
                }
            );
        internal override DEFTABLE GetDEFTABLE() { return s_defTable; }
    };

    internal class DefX_OPT : DefTable
    {
        /// <summary>
        /// All three columns are int, with null as the third argument.
        /// </summary>
        private static readonly DEFTABLE s_defTable
            = new DEFTABLE(
                "X_OPT",
                new DEFCOLUMN[]
                {
                    new DEFCOLUMN(typeof(int), "AUTOROLLUP", null),
                    new DEFCOLUMN(typeof(int), "BBODY_HORLINE_MODE", null),
                    new DEFCOLUMN(typeof(int), "TOTAL_RESOURCE_ENABLED", null)
                }
            );
        internal override DEFTABLE GetDEFTABLE() { return s_defTable; }
    };
    /// <summary>
    /// URL_TYPE is UPString and S_STATUS is uint; StorageIOCsv writes UPString with the string
    /// rules and uint as UInt32.
    /// </summary>
    internal class DefA_OURL : DefTable
    {
        // 表定義
        private static readonly DEFTABLE s_defTable
            = new DEFTABLE(
                "A_OURL",
                new DEFCOLUMN[]
                {
                    new DEFCOLUMN(typeof(int), "RN", null),
                    new DEFCOLUMN(typeof(Kouteizu.DataType.UPString), "URL_TYPE", null),
                    new DEFCOLUMN(typeof(string), "DISPLAY_NAME", null),
                    new DEFCOLUMN(typeof(string), "URL", null),
                    new DEFCOLUMN(typeof(uint), "S_STATUS", null)
                }
            );
        internal override DEFTABLE GetDEFTABLE() { return s_defTable; }

    }
};
