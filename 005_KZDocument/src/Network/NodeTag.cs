/*
 * Holds one node's editable fields and moves them to and from a DataRow whose column names match
 * the field names, with note, note-flag and URL arrays spread over numbered columns such as
 * S_NOTE1 to S_NOTE10. The constructor calls SetDefaultValues, which sizes those arrays at 10, 10
 * and 5 slots. ConvertTo, ConvertFrom, the copy method and GetFieldString all index those fixed
 * slots, so the lengths must stay in step with the columns. ConvertTo keeps only some S_STATUS
 * bits, and which bits depends on the target table. GetFieldString gives string access to the same
 * column names.
 */
using System.Data;
using System.Collections.Generic;
using Kouteizu;
using Kouteizu.DataType;

namespace Kouteizu.Network
{
	/// <summary>
	/// NodeTag 는 Node 를 구성하는 데이터이다.
	/// </summary>
	public class NodeTag 
	{
        /// <summary>
        /// Bars live only in memory here: ConvertTo and ConvertFrom never touch this list, and the
        /// copy method leaves the new tag with an empty list.
        /// </summary>
        public List<AbstractBar> AbstractBars;
        /// <summary>
        /// This and S_EXPAND_TREE are not written to or read from rows; only
        /// NewNodeTagWithCopiedContent carries them over.
        /// </summary>
        public int S_EXPAND_NORM;
		public int S_EXPAND_TREE;
		/// <summary>
		/// The value is taken from and written to column S_STORED_NODEID, and it is shown through
		/// an explicit string conversion in DebugString.
		/// </summary>
		public UPString S_STORED_NODEID;
		public UPString S_CODE;
        public string S_DES;
		/// <summary>
		/// Only some bits reach the row, because ConvertTo masks them by table; ConvertFrom reads
		/// the stored value back unmasked.
		/// </summary>
		public uint S_STATUS;
        /// <summary>
        /// Slot i maps to column S_NOTE(i+1), so the array needs at least 10 entries for every
        /// converter here.
        /// </summary>
        public string[] S_NOTE;
        public string S_PRIVATE;
		public uint READONLY_FIELDS;
		public int S_NODE_DEPTH;
		public int S_DES_DIRECTION;
		public int SHOW_CODE;
		public int SHOW_DES;
        /// <summary>
        /// This runs parallel to S_NOTE: slot i maps to column SHOW_NOTE(i+1).
        /// </summary>
        public int[] SHOW_NOTE;
		public string S_PRIVATE2;
		/// <summary>
		/// This pairs by index with S_URL_URL: slot i maps to S_URL_DISPLAY_NAME(i+1) and
		/// S_URL_URL(i+1), with five slots each.
		/// </summary>
		public string[] S_URL_DISPLAY_NAME;
        public string[] S_URL_URL;
		
		/// <summary>
		/// NodeTag 생성자를 통해 기본 값을 셋팅
		/// </summary>
		public NodeTag()
		{
            // The list is created only here and not in SetDefaultValues, so resetting a tag later
            // keeps its bars.
            this.AbstractBars = new List<AbstractBar>();
			// The arrays must exist before ConvertFrom runs, because it writes into their slots
			// rather than replacing them.
			this.SetDefaultValues();
		}
		
		/// <summary>
		/// NodeTag 의 기본 값 설정
		/// </summary>
        public void SetDefaultValues()
        {
            // This resets every persisted field but leaves S_EXPAND_NORM, S_EXPAND_TREE and
            // AbstractBars as they are.
            this.S_STORED_NODEID = new UPString();
            this.S_CODE = new UPString();
            this.S_DES = null;
            this.S_STATUS = 0;

            // A new array replaces the old one, so anyone still holding the previous array no
            // longer sees this tag's notes.
            this.S_NOTE = new string[10];
            this.S_PRIVATE = null;
            this.READONLY_FIELDS = 0;
            this.S_NODE_DEPTH = 0;
            this.S_DES_DIRECTION = 0;
            this.SHOW_CODE = 0;
            // SHOW_DES is the only display flag that starts at 1; SHOW_CODE and every SHOW_NOTE
            // slot start at 0.
            this.SHOW_DES = 1;
            this.SHOW_NOTE = new int[10];
            this.S_PRIVATE2 = null;
            this.S_URL_DISPLAY_NAME = new string[5];
            this.S_URL_URL = new string[5];
        }

        /// <summary>
        /// NodeTag 를 구성하는 멤버들을 DataRow 에 기록한다.
        /// </summary>
        /// <param name="row"></param>
        public void ConvertTo(DataRow row)
		{
            uint nMask;
            // The table name is compared exactly and case-sensitively; any other table gets the
            // wider mask.
            if (row.Table.TableName == "A_NODER")
            {
                // For example, an S_STATUS of 0xF00FF is written as 0x31 to A_NODER and as 0xF0031
                // to any other table.
                nMask = 0x31u;
            }
            else
            {
                nMask = 0xF0031u;
            }

            #region converting to datarow

            // Each call needs a column with this exact name in the row's table; the DataRow
            // indexer rejects unknown column names.
            KZConvert.ToDB(row, "S_STORED_NODEID", S_STORED_NODEID);
            KZConvert.ToDB(row, "S_CODE", S_CODE);
            KZConvert.ToDB(row, "S_DES", S_DES);
            KZConvert.ToDB(row, "S_STATUS", S_STATUS & nMask);

            KZConvert.ToDB(row, "S_NOTE1", S_NOTE[0]);
            KZConvert.ToDB(row, "S_NOTE2", S_NOTE[1]);
            KZConvert.ToDB(row, "S_NOTE3", S_NOTE[2]);
            KZConvert.ToDB(row, "S_NOTE4", S_NOTE[3]);
            KZConvert.ToDB(row, "S_NOTE5", S_NOTE[4]);
            KZConvert.ToDB(row, "S_NOTE6", S_NOTE[5]);
            KZConvert.ToDB(row, "S_NOTE7", S_NOTE[6]);
            KZConvert.ToDB(row, "S_NOTE8", S_NOTE[7]);
            KZConvert.ToDB(row, "S_NOTE9", S_NOTE[8]);
            KZConvert.ToDB(row, "S_NOTE10", S_NOTE[9]);

            KZConvert.ToDB(row, "S_PRIVATE", S_PRIVATE);
            KZConvert.ToDB(row, "READONLY_FIELDS", READONLY_FIELDS);
            KZConvert.ToDB(row, "S_NODE_DEPTH", S_NODE_DEPTH);
            KZConvert.ToDB(row, "S_DES_DIRECTION", S_DES_DIRECTION);
            KZConvert.ToDB(row, "SHOW_CODE", SHOW_CODE);
            KZConvert.ToDB(row, "SHOW_DES", SHOW_DES);

            KZConvert.ToDB(row, "SHOW_NOTE1", SHOW_NOTE[0]);
            KZConvert.ToDB(row, "SHOW_NOTE2", SHOW_NOTE[1]);
            KZConvert.ToDB(row, "SHOW_NOTE3", SHOW_NOTE[2]);
            KZConvert.ToDB(row, "SHOW_NOTE4", SHOW_NOTE[3]);
            KZConvert.ToDB(row, "SHOW_NOTE5", SHOW_NOTE[4]);
            KZConvert.ToDB(row, "SHOW_NOTE6", SHOW_NOTE[5]);
            KZConvert.ToDB(row, "SHOW_NOTE7", SHOW_NOTE[6]);
            KZConvert.ToDB(row, "SHOW_NOTE8", SHOW_NOTE[7]);
            KZConvert.ToDB(row, "SHOW_NOTE9", SHOW_NOTE[8]);
            KZConvert.ToDB(row, "SHOW_NOTE10", SHOW_NOTE[9]);

            KZConvert.ToDB(row, "S_PRIVATE2", S_PRIVATE2);
            KZConvert.ToDB(row, "S_URL_DISPLAY_NAME1", S_URL_DISPLAY_NAME[0]);
            KZConvert.ToDB(row, "S_URL_URL1", S_URL_URL[0]);
            KZConvert.ToDB(row, "S_URL_DISPLAY_NAME2", S_URL_DISPLAY_NAME[1]);
            KZConvert.ToDB(row, "S_URL_URL2", S_URL_URL[1]);
            KZConvert.ToDB(row, "S_URL_DISPLAY_NAME3", S_URL_DISPLAY_NAME[2]);
            KZConvert.ToDB(row, "S_URL_URL3", S_URL_URL[2]);
            KZConvert.ToDB(row, "S_URL_DISPLAY_NAME4", S_URL_DISPLAY_NAME[3]);
            KZConvert.ToDB(row, "S_URL_URL4", S_URL_URL[3]);
            KZConvert.ToDB(row, "S_URL_DISPLAY_NAME5", S_URL_DISPLAY_NAME[4]);
            KZConvert.ToDB(row, "S_URL_URL5", S_URL_URL[4]);
           
            #endregion
        }

		/// <summary>
		/// 현재 DataSet과 연결된 DataRow로부터 NodeTag를 구성하는 멤버들을 셋팅한다. 
		/// </summary>
		/// <param name="row"></param>
		public void ConvertFrom(DataRow row)
		{
            #region converting from datarow

            // This is the inverse of ConvertTo, column for column, except that S_STATUS arrives
            // without any masking.
            KZConvert.To(out this.S_STORED_NODEID, row["S_STORED_NODEID"]);
            KZConvert.To(out this.S_CODE, row["S_CODE"]);
            KZConvert.To(out this.S_DES, row["S_DES"]);
            KZConvert.To(out this.S_STATUS, row["S_STATUS"]);

            // These calls fill the existing array slots through out parameters, so the arrays must
            // already hold at least 10 entries, and 5 for the URLs.
            KZConvert.To(out this.S_NOTE[0], row["S_NOTE1"]);
            KZConvert.To(out this.S_NOTE[1], row["S_NOTE2"]);
            KZConvert.To(out this.S_NOTE[2], row["S_NOTE3"]);
            KZConvert.To(out this.S_NOTE[3], row["S_NOTE4"]);
            KZConvert.To(out this.S_NOTE[4], row["S_NOTE5"]);
            KZConvert.To(out this.S_NOTE[5], row["S_NOTE6"]);
            KZConvert.To(out this.S_NOTE[6], row["S_NOTE7"]);
            KZConvert.To(out this.S_NOTE[7], row["S_NOTE8"]);
            KZConvert.To(out this.S_NOTE[8], row["S_NOTE9"]);
            KZConvert.To(out this.S_NOTE[9], row["S_NOTE10"]);

            KZConvert.To(out this.S_PRIVATE, row["S_PRIVATE"]);
            KZConvert.To(out this.READONLY_FIELDS, row["READONLY_FIELDS"]);
            KZConvert.To(out this.S_NODE_DEPTH, row["S_NODE_DEPTH"]);
            KZConvert.To(out this.S_DES_DIRECTION, row["S_DES_DIRECTION"]);
            KZConvert.To(out this.SHOW_CODE, row["SHOW_CODE"]);
            KZConvert.To(out this.SHOW_DES, row["SHOW_DES"]);

            KZConvert.To(out this.SHOW_NOTE[0], row["SHOW_NOTE1"]);
            KZConvert.To(out this.SHOW_NOTE[1], row["SHOW_NOTE2"]);
            KZConvert.To(out this.SHOW_NOTE[2], row["SHOW_NOTE3"]);
            KZConvert.To(out this.SHOW_NOTE[3], row["SHOW_NOTE4"]);
            KZConvert.To(out this.SHOW_NOTE[4], row["SHOW_NOTE5"]);
            KZConvert.To(out this.SHOW_NOTE[5], row["SHOW_NOTE6"]);
            KZConvert.To(out this.SHOW_NOTE[6], row["SHOW_NOTE7"]);
            KZConvert.To(out this.SHOW_NOTE[7], row["SHOW_NOTE8"]);
            KZConvert.To(out this.SHOW_NOTE[8], row["SHOW_NOTE9"]);
            KZConvert.To(out this.SHOW_NOTE[9], row["SHOW_NOTE10"]);

            KZConvert.To(out this.S_PRIVATE2, row["S_PRIVATE2"]);
            KZConvert.To(out this.S_URL_DISPLAY_NAME[0], row["S_URL_DISPLAY_NAME1"]);
            KZConvert.To(out this.S_URL_URL[0], row["S_URL_URL1"]);
            KZConvert.To(out this.S_URL_DISPLAY_NAME[1], row["S_URL_DISPLAY_NAME2"]);
            KZConvert.To(out this.S_URL_URL[1], row["S_URL_URL2"]);
            KZConvert.To(out this.S_URL_DISPLAY_NAME[2], row["S_URL_DISPLAY_NAME3"]);
            KZConvert.To(out this.S_URL_URL[2], row["S_URL_URL3"]);
            KZConvert.To(out this.S_URL_DISPLAY_NAME[3], row["S_URL_DISPLAY_NAME4"]);
            KZConvert.To(out this.S_URL_URL[3], row["S_URL_URL4"]);
            KZConvert.To(out this.S_URL_DISPLAY_NAME[4], row["S_URL_DISPLAY_NAME5"]);
            KZConvert.To(out this.S_URL_URL[4], row["S_URL_URL5"]);
#endregion
		}

        /// <summary>
        /// 명시적으로 호출해야만 새로운 NodeTag깊은 복사본이 생성된다.
        /// 내부의 UPString 객체들을 제외한 나머지 필드들은 복사한다.
        /// </summary>
        /// <param name="tagSrc"></param>
        /// <returns></returns>
        public static NodeTag NewNodeTagWithCopiedContent(NodeTag tagSrc)
        {
            // The result is built from a fresh tag, so its arrays are new and its AbstractBars
            // list is empty whatever the source holds.
            NodeTag tag = new NodeTag();

            // 참조값이 없으면 빈 깡통. 나머지 필드들은 기본값으로 초기화해 둔 상태.
            if (object.ReferenceEquals(tagSrc, null)) return tag;

            tag.S_EXPAND_NORM = tagSrc.S_EXPAND_NORM;
            tag.S_EXPAND_TREE = tagSrc.S_EXPAND_TREE;
            // The two UPString fields are assigned directly rather than rebuilt, unlike the
            // arrays, whose elements are copied into new arrays below.
            tag.S_STORED_NODEID = tagSrc.S_STORED_NODEID;
            tag.S_CODE = tagSrc.S_CODE;
            tag.S_DES = tagSrc.S_DES;
            tag.S_STATUS = tagSrc.S_STATUS;
            // The source arrays must hold at least 10 slots, and 5 for the URLs, or these loops go
            // past their end.
            for (int i = 0; i < 10; ++i)
                tag.S_NOTE[i] = tagSrc.S_NOTE[i];
            tag.S_PRIVATE = tagSrc.S_PRIVATE;
            tag.READONLY_FIELDS = tagSrc.READONLY_FIELDS;
            tag.S_NODE_DEPTH = tagSrc.S_NODE_DEPTH;
            tag.S_DES_DIRECTION = tagSrc.S_DES_DIRECTION;
            tag.SHOW_CODE = tagSrc.SHOW_CODE;
            tag.SHOW_DES = tagSrc.SHOW_DES;
            for (int i = 0; i < 10; ++i)
                tag.SHOW_NOTE[i] = tagSrc.SHOW_NOTE[i];
            tag.S_PRIVATE2 = tagSrc.S_PRIVATE2;
            for (int i = 0; i < 5; ++i)
            {
                tag.S_URL_DISPLAY_NAME[i] = tagSrc.S_URL_DISPLAY_NAME[i];
                tag.S_URL_URL[i] = tagSrc.S_URL_URL[i];
            }

            return tag;
        }

        /// <summary>
        /// A null field becomes an empty string; a value-type field is boxed and formatted with
        /// ToString, so an S_STATUS of 0x31 reads back as "49".
        /// </summary>
        private string _GetFieldString(object field)
        {
            if (field == null)
                return "";

            return field.ToString();
        }

        /// <summary>
        /// Names are matched exactly and case-sensitively against the same column names that
        /// ConvertTo uses.
        /// </summary>
        public string GetFieldString(string szFieldName)
        {
            if (szFieldName == "S_STORED_NODEID")
            { return _GetFieldString(this.S_STORED_NODEID); }
            if (szFieldName == "S_CODE")
            { return _GetFieldString(this.S_CODE); }
            if (szFieldName == "S_DES")
            { return _GetFieldString(this.S_DES); }
            if (szFieldName == "S_STATUS")
            { return _GetFieldString(this.S_STATUS); }

            if (szFieldName == "S_NOTE1")
            { return _GetFieldString(this.S_NOTE[0]); }
            if (szFieldName == "S_NOTE2")
            { return _GetFieldString(this.S_NOTE[1]); }
            if (szFieldName == "S_NOTE3")
            { return _GetFieldString(this.S_NOTE[2]); }
            if (szFieldName == "S_NOTE4")
            { return _GetFieldString(this.S_NOTE[3]); }
            if (szFieldName == "S_NOTE5")
            { return _GetFieldString(this.S_NOTE[4]); }
            if (szFieldName == "S_NOTE6")
            { return _GetFieldString(this.S_NOTE[5]); }
            if (szFieldName == "S_NOTE7")
            { return _GetFieldString(this.S_NOTE[6]); }
            if (szFieldName == "S_NOTE8")
            { return _GetFieldString(this.S_NOTE[7]); }
            if (szFieldName == "S_NOTE9")
            { return _GetFieldString(this.S_NOTE[8]); }
            if (szFieldName == "S_NOTE10")
            { return _GetFieldString(this.S_NOTE[9]); }

            if (szFieldName == "S_PRIVATE")
            { return _GetFieldString(this.S_PRIVATE); }
            if (szFieldName == "READONLY_FIELDS")
            { return _GetFieldString(this.READONLY_FIELDS); }
            if (szFieldName == "S_NODE_DEPTH")
            { return _GetFieldString(this.S_NODE_DEPTH); }
            if (szFieldName == "S_DES_DIRECTION")
            { return _GetFieldString(this.S_DES_DIRECTION); }
            if (szFieldName == "SHOW_CODE")
            { return _GetFieldString(this.SHOW_CODE); }
            if (szFieldName == "SHOW_DES")
            { return _GetFieldString(this.SHOW_DES); }

            if (szFieldName == "SHOW_NOTE1")
            { return _GetFieldString(this.SHOW_NOTE[0]); }
            if (szFieldName == "SHOW_NOTE2")
            { return _GetFieldString(this.SHOW_NOTE[1]); }
            if (szFieldName == "SHOW_NOTE3")
            { return _GetFieldString(this.SHOW_NOTE[2]); }
            if (szFieldName == "SHOW_NOTE4")
            { return _GetFieldString(this.SHOW_NOTE[3]); }
            if (szFieldName == "SHOW_NOTE5")
            { return _GetFieldString(this.SHOW_NOTE[4]); }
            if (szFieldName == "SHOW_NOTE6")
            { return _GetFieldString(this.SHOW_NOTE[5]); }
            if (szFieldName == "SHOW_NOTE7")
            { return _GetFieldString(this.SHOW_NOTE[6]); }
            if (szFieldName == "SHOW_NOTE8")
            { return _GetFieldString(this.SHOW_NOTE[7]); }
            if (szFieldName == "SHOW_NOTE9")
            { return _GetFieldString(this.SHOW_NOTE[8]); }
            if (szFieldName == "SHOW_NOTE10")
            { return _GetFieldString(this.SHOW_NOTE[9]); }

            if (szFieldName == "S_PRIVATE2")
            { return _GetFieldString(this.S_PRIVATE2); }
            if (szFieldName == "S_URL_DISPLAY_NAME1")
            { return _GetFieldString(this.S_URL_DISPLAY_NAME[0]); }
            if (szFieldName == "S_URL_URL1")
            { return _GetFieldString(this.S_URL_URL[0]); }
            if (szFieldName == "S_URL_DISPLAY_NAME2")
            { return _GetFieldString(this.S_URL_DISPLAY_NAME[1]); }
            if (szFieldName == "S_URL_URL2")
            { return _GetFieldString(this.S_URL_URL[1]); }
            if (szFieldName == "S_URL_DISPLAY_NAME3")
            { return _GetFieldString(this.S_URL_DISPLAY_NAME[2]); }
            if (szFieldName == "S_URL_URL3")
            { return _GetFieldString(this.S_URL_URL[2]); }
            if (szFieldName == "S_URL_DISPLAY_NAME4")
            { return _GetFieldString(this.S_URL_DISPLAY_NAME[3]); }
            if (szFieldName == "S_URL_URL4")
            { return _GetFieldString(this.S_URL_URL[3]); }
            if (szFieldName == "S_URL_DISPLAY_NAME5")
            { return _GetFieldString(this.S_URL_DISPLAY_NAME[4]); }
            if (szFieldName == "S_URL_URL5")
            { return _GetFieldString(this.S_URL_URL[4]); }

            // An unknown name also returns an empty string, so callers cannot tell it apart from a
            // field that is null or empty.
            return "";
        }

        /// <summary>
        /// 디버그용 문자열을 반환합니다.
        /// </summary>
        public string DebugString
        {
            get
            {
                // For example, an S_CODE of "A1" with an S_DES of "Run" gives "[A1]'Run'"; a null
                // S_DES gives "[A1]''", because concatenation treats null as empty.
                return "[" + (string)this.S_CODE + "]'" + this.S_DES + "'";
            }
        }
	}
}
