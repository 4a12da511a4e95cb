/*
 * Saves and loads a DataSet as a folder of CSV files, one file per table, named after the table
 * with a .csv extension and written in the given encoding. Both public methods first check the
 * folder and store it, with a trailing separator, in m_szDirectory; SaveTable and LoadTable then
 * use that field. Saving builds each line with MakeLine and MakeColumn, which format every value
 * by its column type. Loading joins physical lines while a quoted value is still open, splits
 * fields with _ReadField and converts them back to the column types. Only tables already in the
 * DataSet are touched, and their columns set the field order.
 */
using System;
using System.Data;
using System.IO;
using System.Globalization;
using System.Text;

namespace Kouteizu.IO
{
    /// <summary>
    ///   CSVファイルを入出力クラス。
    ///   <para>CSV形式を簡易化しています。データそのものにダブルコーテーションが含まれていた場合は、
    ///   連続した2つのダブルコーテーションで表現します。
    ///   フィールド先頭の半角スペースおよびタブは無視します。
    ///   ダブルコーテーション記号で囲まれた場合、終点側ダブルコーテーションの後ろから
    ///   次の区切り文字までは無視する。</para>
    /// </summary>
    /// <remarks>テーブルの列や行の順序は保持されます。</remarks>
    public class StorageIOCsv : StorageIO
    {
        /// <summary>
        /// Folder path with a trailing separator, set anew at the start of every load or save.
        /// </summary>
        private string m_szDirectory;

        /// <summary>
        /// Encoding used both for writing and for reading every CSV file.
        /// </summary>
        private readonly Encoding encoding;

        public StorageIOCsv(System.Text.Encoding encoding) {
            this.encoding = encoding;
        }

        public void SaveDataSet(string szStorageName, DataSet ds) {
            CheckAndSetDirectoryName(szStorageName);
            foreach (DataTable t in ds.Tables) {
                SaveTable(t);
            }
        }

        public void LoadDataSet(string szStorageName, DataSet ds) {
            CheckAndSetDirectoryName(szStorageName);
            // CSV files in the folder with no matching table are ignored, and each table's column
            // count decides how many fields are read per line.
            foreach (DataTable t in ds.Tables) {
                LoadTable(t);
            }
        }

        /// <summary>
        /// 指定されたディレクトリが存在することを確認し、最後に\をつける
        /// </summary>
        /// <param name="szStorageName">対象ディレクトリのパス。</param>
        private void CheckAndSetDirectoryName(string szStorageName)
        {
            // A missing folder stops the call with StorageIOException before any file is opened.
            if (!Directory.Exists(szStorageName))
            {
                throw new StorageIOException(szStorageName + "へアクセスできません。");
            }
            if (szStorageName.EndsWith(Path.DirectorySeparatorChar.ToString()))//既に\がついていれば、つけない
            {
                m_szDirectory = szStorageName;
                return;
            }
            // A path without a trailing separator gets one added, so a table name plus ".csv" can
            // be appended directly.
            m_szDirectory = szStorageName + Path.DirectorySeparatorChar;
        }

        private void SaveTable(DataTable table) {
            string fileName = m_szDirectory + table.TableName + ".csv";
            // The false argument overwrites an existing file, and a table with no rows still
            // produces an empty file.
            using (StreamWriter sw = new StreamWriter(fileName, false, encoding)) {
                for (int r = 0; r < table.Rows.Count; r++) {
                    sw.WriteLine(MakeLine(table, table.Rows[r]));
                }
            }
        }

        private void LoadTable(DataTable table) {
            string filename = m_szDirectory + table.TableName + ".csv";

            // Existing rows are dropped first, so loading replaces the table contents instead of
            // appending to them.
            table.Rows.Clear();
            //ファイルが存在しない場合はなにもしない（空テーブルとする）
            if (!File.Exists(filename)) {
                table.Rows.Clear();
                return;
            }
            //一行づつ読み込む
            using (StreamReader sr = new StreamReader(filename, encoding)) {
                while (sr.Peek() != -1) {
                    string line = sr.ReadLine();
                    //ダブルコーテーションが閉じていなければ、改行を含む値なので次の行をつなぐ
                    while (line.Split('"').Length % 2 == 0 && sr.Peek() != -1) {
                        // An odd count of quote characters splits into an even number of parts,
                        // which marks an open quote; for example, a line with one quote splits
                        // into 2 parts, so the next line is appended with a newline, restoring the
                        // line break inside the value. Joining stops at end of file.
                        line += Environment.NewLine + sr.ReadLine();
                    }
                    line = line.Trim();
                    // Read position shared across all columns; _ReadField moves it past each comma
                    // and sets it to -1 once the line is used up, so any remaining columns get
                    // empty text.
                    int n = 0;
                    DataRow newRow = table.NewRow();
                    for (int c = 0; c < table.Columns.Count; c++) {
                        string sVal = _ReadField(line, ref n);
                        // An empty field leaves the column as NewRow set it, so a DBNull saved as
                        // an empty field loads back unchanged.
                        if (sVal.Length > 0) {
                            if (table.Columns[c].DataType == typeof(Kouteizu.DataType.UPString)) {
                                newRow[c] = new Kouteizu.DataType.UPString(sVal);
                            } else if (table.Columns[c].DataType == typeof(bool)) {
                                // "1" (which MakeColumn writes for true) or "True" in any case
                                // gives true; any other text, including "0", gives false.
                                newRow[c] = (sVal == "1" || bool.TrueString.Equals(sVal, StringComparison.OrdinalIgnoreCase));
                            } else {
                                // Invariant culture matches the invariant formatting used for
                                // decimal, float and double on save; text that cannot be converted
                                // throws and ends the load.
                                newRow[c] = Convert.ChangeType(sVal, table.Columns[c].DataType, CultureInfo.InvariantCulture);
                            }
                        }
                    }
                    // Fields beyond the column count are never read, and missing trailing fields
                    // leave columns unset.
                    table.Rows.Add(newRow);
                }
            }
        }

        /// <summary>
        /// CSV行から、ひとつのフィールドを読み込む
        /// </summary>
        /// <param name="sz1Line">読み込む行。</param>
        /// <param name="iStartIndex">読み込み開始位置。次の読み込み開始位置に更新される。行の終点に達した場合は-1。</param>
        /// <returns>読み込んだフィールドの値。</returns>
        private string _ReadField(string sz1Line, ref int iStartIndex) {
            StringBuilder sb = new StringBuilder();//結果格納用。
            sb.Length = 0;
            if (iStartIndex < 0) return "";//既に読めなくなっている。ブランクを返す

            //trimで開始開始位置が調整されていることを想定
            int pos = iStartIndex;
            int n = sz1Line.Length;

            //開始文字が半角スペースまたはタブの場合は読みすすめる。
            while (iStartIndex < n && (sz1Line[iStartIndex] == '\t' || sz1Line[iStartIndex] == ' ')) {
                iStartIndex++;
            }
            // At the end of the line the position stays at n rather than -1, so each later call
            // also lands here and returns empty.
            if (iStartIndex == n) {
                return "";
            }
            //開始文字が" =ダブルコーテーションで囲まれたフィールド
            if (sz1Line[iStartIndex] == '"') {
                iStartIndex++;
                pos = iStartIndex;
                while (pos < n) {
                    if (sz1Line[pos] == '"') {
                        // Inside quotes, for the text a""b the chunk up to and including the first
                        // quote of the pair is appended, then scanning resumes after the second,
                        // so the pair yields one quote and the field reads as a"b.
                        if (pos + 1 < n && sz1Line[pos + 1] == '"') {//" が2つ連続している
                            sb.Append(sz1Line.Substring(iStartIndex, pos + 1 - iStartIndex));
                            iStartIndex = pos = pos+2;//pos+1の次のポジションからスタートなので。
                            continue;
                            //次のダブルコーテーションを探す
                        } else {
                            // Closing quote: append the text before it and move past it.
                            sb.Append(sz1Line.Substring(iStartIndex, pos - iStartIndex));
                            iStartIndex = pos = pos + 1;
                            break;
                        }
                    }
                    pos++;
                }
                // Only true when no closing quote was found; the rest of the line is then taken as
                // the value.
                if (iStartIndex < pos) {
                    sb.Append(sz1Line.Substring(iStartIndex, pos - iStartIndex));
                    iStartIndex = pos;

                }
                //読みだし終わり位置が、行の終点に達していたら
                if (iStartIndex >= n) {
                    iStartIndex = -1;
                } else { //読み出し終わった位置から、,を探す
                    // Text between the closing quote and the next comma is dropped; for example
                    // "ab"xy,3 gives ab, and the next field starts at 3.
                    iStartIndex = sz1Line.IndexOf(',', iStartIndex);
                    if (iStartIndex >= 0) {
                        iStartIndex++;
                    } else {
                        iStartIndex = -1;
                    }
                }

            } else {
                //現在read開始位置から、終点,を探す
                pos = iStartIndex;
                // An unquoted field runs up to the next comma, with trailing blanks and any quotes
                // kept as they are.
                iStartIndex = sz1Line.IndexOf(',', pos);
                if (iStartIndex >= 0) {
                    sb.Append(sz1Line, pos, iStartIndex - pos);
                    iStartIndex++;
                } else {
                    // No comma left: this is the last field, and the position becomes -1.
                    sb.Append(sz1Line, pos, n - pos);
                    iStartIndex = -1;
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Joins the formatted values of a row with commas in the table's column order, with no
        /// comma before the first value or after the last.
        /// </summary>
        protected string MakeLine(DataTable table, DataRow row) {
            StringBuilder sb = new StringBuilder();
            bool bFirst = true;
            foreach (DataColumn dc in table.Columns) {
                if (!bFirst) {
                    sb.Append(",");
                }
                sb.Append(MakeColumn(dc.DataType, row[dc.ColumnName]));
                bFirst = false;
            }
            return sb.ToString();
        }

        /// <summary>
        /// Chooses a format by exact column type, and DBNull gives an empty field for every
        /// supported type; any type not listed throws StorageIOException.
        /// </summary>
        protected string MakeColumn(Type type, Object obj) {
            if (type == typeof(bool)) {
                if (Convert.IsDBNull(obj)) return "";
                return ((bool)obj == true ? "1" : "0");
            }
            if (type == typeof(byte)) {
                if (Convert.IsDBNull(obj)) return "";
                return ((byte)obj).ToString();
            }
            if (type == typeof(char)) {
                if (Convert.IsDBNull(obj)) return "";
                return ((char)obj).ToString();
            }
            if (type == typeof(DateTime)) {
                if (Convert.IsDBNull(obj)) return "";
                // Writes the day, the abbreviated English month name, the year, the hour and the
                // minute; seconds are not written.
                return ((DateTime)obj).ToString(
                    "dd-MMM-yyyy HH:mm", DateTimeFormatInfo.InvariantInfo);
            }
            if (type == typeof(decimal)) {
                if (Convert.IsDBNull(obj)) return "";
                return ((decimal)obj).ToString(CultureInfo.InvariantCulture);
            }
            if (type == typeof(Int16)) {
                if (Convert.IsDBNull(obj)) return "";
                return ((Int16)obj).ToString();
            }
            if (type == typeof(int)) {
                if (Convert.IsDBNull(obj)) return "";
                return ((int)obj).ToString();
            }
            if (type == typeof(Int64)) {
                if (Convert.IsDBNull(obj)) return "";
                return ((Int64)obj).ToString();
            }
            if (type == typeof(sbyte)) {
                if (Convert.IsDBNull(obj)) return "";
                return ((sbyte)obj).ToString();
            }
            if (type == typeof(float)) {
                if (Convert.IsDBNull(obj)) return "";
                return ((float)obj).ToString(CultureInfo.InvariantCulture);
            }
            if (type == typeof(string)) {
                if(Convert.IsDBNull(obj)) return "";
                String sz=Convert.ToString(obj);
                // An empty string is written as an empty field rather than as two quotes, so on
                // load it becomes the column's unset value, not an empty string.
                if (sz.Length == 0) return "";
                //中にダブルコーテーションが含まれていた場合は2つ重ねる。
                StringBuilder s = new StringBuilder();
                s.Append('"');
                for (int i = 0; i < sz.Length; i++) {
                    // Each quote is doubled, so a"b is written as "a""b", which _ReadField reads
                    // back as a"b.
                    if (sz[i] == '"') s.Append('"');
                    s.Append(sz[i]);
                }
                s.Append('"');

                return s.ToString();
            }
            if (type == typeof(TimeSpan)) {
                if (Convert.IsDBNull(obj)) return "";
                return ((TimeSpan)obj).ToString();
            }
            if (type == typeof(UInt16)) {
                if (Convert.IsDBNull(obj)) return "";
                return ((UInt16)obj).ToString();
            }
            if (type == typeof(UInt32)) {
                if (Convert.IsDBNull(obj)) return "";
                return ((UInt32)obj).ToString();
            }
            if (type == typeof(UInt64)) {
                if (Convert.IsDBNull(obj)) return "";
                return ((UInt64)obj).ToString();
            }
            if (type == typeof(double)) {
                if (Convert.IsDBNull(obj)) return "";
                return ((double)obj).ToString(CultureInfo.InvariantCulture);
            }
            if (type == typeof(Kouteizu.DataType.UPString)) {
                if (Convert.IsDBNull(obj)) return "";
                // UPString values go through the string rules using their ToString text, so they
                // are quoted and escaped in the same way; LoadTable rebuilds them with the
                // UPString constructor.
                return MakeColumn(typeof(string), obj.ToString());
            }

            throw new StorageIOException("データ型 " + type.ToString() + "は、サポートされていません。");
        }
    };
}
