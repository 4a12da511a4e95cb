/*
 * Starts a Windows Forms editor and converts between a five-column tool-definition CSV and a tree
 * of ItemNode objects. ToolsCsvHelper finds the CSV either under the user's roaming application
 * data or through an install directory read from the registry. It loads each row into a
 * ToolsCsvRecord, and ToItemNode turns those records into item, group and separator nodes. Going
 * back, FromItemNode flattens the tree into records in depth-first order and SaveToolsCsv writes
 * them out. Load must run before ToItemNode, and FromItemNode before Save, because each pair
 * passes data only through the helper's records list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;
using Microsoft.VisualBasic.FileIO;
using Microsoft.Win32;

namespace ToolsCsvEditor
{
	/// <summary>
	/// ツール定義csv編集ソフトのエントリ
	/// </summary>
	static class ToolsCsvEditor
	{
		/// <summary>
		/// An application to edit Tools Csv.
		/// </summary>
		[STAThread]
		static void Main()
		{
			// Visual styles and the text rendering default are set before the form is constructed,
			// because SetCompatibleTextRenderingDefault throws once any window has been created.
			System.Windows.Forms.Application.EnableVisualStyles();
			System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
			System.Windows.Forms.Application.Run(new EditForm());
		}
	}

	/// <summary>
	/// アイテムノードクラス
	/// </summary>
	public class ItemNode : TreeNode
	{
		/// <summary>
		/// One tool entry in the tree; groups and separators built by the helper set only Type and
		/// Name, so the execution fields below matter only for items.
		/// </summary>
		private ItemType	type;					/* アイテム種別（アイテム、グループ、区切り線） */
		private bool		autoExport;				/* Auto Export フラグ */
		private bool		autoImport;				/* Auto Import フラグ */
		private bool		exitWaiting;			/* 終了を待つ */
		private	string		executePath;			/* 実行パス */
		private	List<string> 	parameters;			/* 引数 */
		private string		currentDirectory;			/* カレントディレクトリ */

		/// <summary>
		/// アイテム種別の取得/設定
		/// </summary>
		public ItemType Type{
			get{ return this.type; }
			set{ this.type = value; }
		}

		/// <summary>
		/// Name is the node's visible Text, so renaming an entry also changes what the tree shows.
		/// </summary>
		public string Name{
			get{ return Text; }
			set{ Text = value; }
		}
		public bool AutoExport{
			get{ return autoExport; }
			set{ autoExport = value; }
		}
		public bool AutoImport{
			get{ return autoImport; }
			set{ autoImport = value; }
		}
		public bool ExitWaiting{
			get{ return exitWaiting; }
			set{ exitWaiting = value; }
		}
		public TargetType Target{
			get;
			set;
		}
		public string ExecutePath{
			get{ return this.executePath; }
			set{ this.executePath = value; }
		}
		public List<string> Parameters{
			get{ return parameters; }
			set{ parameters = value; }
		}
		public string CurrentDirectory{
			get{ return currentDirectory; }
			set{ currentDirectory = value; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ItemNode() : base()
		{
			// These defaults match a CSV row with no flag letters: no export, no import, no
			// waiting, and the App target.
			this.autoExport = false;
			this.autoImport = false;
			this.exitWaiting = false;
			this.executePath = null;
			this.Text = null;
			this.parameters = new List<string>();
			this.currentDirectory = null;
			this.type = ItemType.Item;
			this.Target = TargetType.App;
		}

		public ItemNode CloneItemNode()
		{
			// TreeNode.Clone copies the node and its child subtree, and the cast relies on it
			// returning an ItemNode; the assignments below then copy the fields the base clone
			// does not know about.
			ItemNode itemNode = (ItemNode) base.Clone();
			itemNode.AutoExport = this.autoExport;
			itemNode.autoImport = this.autoImport;
			itemNode.ExitWaiting = this.exitWaiting;
			itemNode.executePath = this.executePath;
			itemNode.Text = this.Text;
			// The argument list is copied rather than shared, so editing the clone's parameters
			// leaves the source node unchanged.
			itemNode.parameters = new List<string>(this.parameters);
			itemNode.currentDirectory = this.currentDirectory;
			itemNode.type = this.type;
			itemNode.Target = this.Target;
			return itemNode;
		}
	}

	/// <summary>
	/// Tools.csv を扱うヘルパ
	/// </summary>
	class ToolsCsvHelper
	{
		/// <summary>
		/// Rows passed between the CSV file and the tree: LoadToolsCsv replaces them, FromItemNode
		/// appends to them and SaveToolsCsv writes all of them.
		/// </summary>
		private List<ToolsCsvRecord> records;
		/// <summary>
		/// When true, the file is looked for under the current user's roaming application data;
		/// when false, it is located through the installation directory.
		/// </summary>
		private readonly bool appData;

		public ToolsCsvHelper( bool appData )
		{
			this.records = new List<ToolsCsvRecord>();
			this.appData = appData;
		}

		/// <summary>
		/// Tools.csv の配置フォルダパスを取得する
		/// </summary>
		private string GetToolsCsvFilePath()
		{
			// The application-data branch returns a fixed folder whether or not it exists, while
			// the install branch returns null when nothing can be found.
			if( appData ) {
				return Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.ApplicationData ),
						"WebI", "kouteizu", "option" );
			}
			else
				return GetInstallDirectory();
		}

		/// <summary>
		/// 工程図の install ディレクトリを取得する
		/// </summary>
		private static string GetInstallDirectory()
		{
			// Reads the install root from a value under HKEY_LOCAL_MACHINE; a missing key and a
			// missing value both give null rather than an exception.
			RegistryKey regKey = Registry.LocalMachine.OpenSubKey( @"Software\Zalritra\Kouteizu" );
			if ( regKey == null )
				return null;

			object obj = regKey.GetValue( "DIR_HOME" );
			regKey.Close();
			if ( obj == null )
				return null;

			string dirHome = obj.ToString();

			return GetFilePath( dirHome );
		}

		/// <summary>
		/// 工程図の install ディレクトリから TOOLS.csv が配置されているであろう
		/// ディレクトリを取得する
		/// </summary>
		private static string GetFilePath( string dirHome )
		{
			// Three candidate subfolders are tried in the order always, ifnew, ifnone, and the
			// first one already holding Tools.csv wins; if none holds it, the result is null.
			if ( File.Exists( Path.Combine( dirHome, "localdata", "always", "option", "Tools.csv" ) ) )
				return Path.Combine( dirHome, "localdata", "always", "option" );

			if ( File.Exists( Path.Combine( dirHome, "localdata", "ifnew", "option", "Tools.csv" ) ) )
				return Path.Combine( dirHome, "localdata", "ifnew", "option" );

			if ( File.Exists( Path.Combine( dirHome, "localdata", "ifnone", "option", "Tools.csv" ) ) )
				return Path.Combine( dirHome, "localdata", "ifnone", "option" );

			return null;
		}

		/// <summary>
		/// Tools.csv ファイルを読み込む
		/// </summary>
		public void LoadToolsCsv()
		{
			this.records.Clear();
			string filePath = GetToolsCsvFilePath();
			// A null folder gives a null file name, and File.Exists returns false for null, so an
			// unresolved location just leaves records empty.
			string fileName = filePath == null ? null : Path.Combine(filePath, "Tools.csv");
			if( !File.Exists(fileName) ) {
				return;
			}

			// SaveToolsCsv uses the same code page 932 encoding, so the file keeps one encoding
			// across a load and a save.
			Encoding enc = Encoding.GetEncoding(932);
			using (TextFieldParser reader = new TextFieldParser(fileName, enc))
			{
				reader.TextFieldType = FieldType.Delimited;
				reader.SetDelimiters(",");
				while (!reader.EndOfData)
				{
					// TextFieldParser handles quoted fields and doubled quotes, so the columns
					// arrive already unquoted.
					string[] columns = reader.ReadFields();
					// Short rows are padded with nulls to five columns, e.g. the row A,B,C gets a
					// null Directory and Flag; columns beyond the fifth are ignored.
					if (5 > columns.Length)
					{
						string[] result = new string[5];
						Array.Copy(columns, result, columns.Length);
						for (int n = columns.Length; n < 5; n++)
						{
							result[n] = null;
						}
						columns = result;
					}
					records.Add(new ToolsCsvRecord(columns[0], columns[1], columns[2], columns[3], columns[4]));
				}
			}
		}

		/// <summary>
		/// Tools.csv ファイルを出力する
		/// </summary>
		public void SaveToolsCsv()
		{
			// The file is overwritten, not appended to, with one line per record ended by a bare
			// "\n".
			Encoding enc = Encoding.GetEncoding(932);
			string fileName = Path.Combine(GetToolsCsvFilePath(), "Tools.csv");
			using (StreamWriter writer = new StreamWriter(fileName, false, enc))
			{
				foreach (ToolsCsvRecord record in records)
				{
					WriteColumn(writer, record.ItemText, ",");
					WriteColumn(writer, record.ProcessName, ",");
					WriteColumn(writer, record.Arguments, ",");
					WriteColumn(writer, record.Directory, ",");
					WriteColumn(writer, record.Flag, "\n");
				}
			}
		}
		
		private static void WriteColumn(TextWriter sw, string text, string delimiter)
		{
			// Null and empty values are written as nothing, so they read back as empty fields;
			// other values are wrapped in quotes with inner quotes doubled, e.g. say "hi" becomes
			// "say ""hi""".
			if ( text != null && text != string.Empty)
			{
				sw.Write("\"");
				sw.Write(text.Replace("\"", "\"\""));
				sw.Write("\"");
			}
			sw.Write(delimiter);
		}

		/// <summary>
		/// Tools.csv ファイルの情報をノードに出力する
		/// </summary>
		public void ToItemNode(TreeNodeCollection nodes)
		{
			// Rows become nodes in file order; a G flag starts a group and an S flag a separator,
			// checked case-insensitively, and any other flag or none gives an item.
			nodes.Clear();
			bool isInGroup = false;

			foreach (ToolsCsvRecord record in records)
			{
				ItemNode item;

				if (record.Flag != null)
				{
					// A flag holding both G and S fits neither kind, so that row is dropped
					// entirely.
					if (record.Flag.ToUpper().IndexOf('G') != -1 && record.Flag.ToUpper().IndexOf('S') != -1)
					{
						continue;
					}

					if (record.Flag.ToUpper().IndexOf('G') != -1)
					{
						item = CreateGroupType(record);
					}
					else if (record.Flag.ToUpper().IndexOf('S') != -1)
					{
						item = CreateSeparateType();
					}
					else
					{
						item = CreateItemType(record);
					}
				}
				else
				{
					item = CreateItemType(record);
				}

				// No row closes a group, so once a group has appeared, every later item and
				// separator is nested under the last top-level node, which is always the latest
				// group. E.g. rows A, group G1, B, group G2, C give A, G1{B}, G2{C}.
				if (isInGroup && item.Type != ItemType.Group)
				{
					nodes[nodes.Count - 1].Nodes.Add(item);
				}
				else
				{
					nodes.Add(item);
				}

				if (item.Type == ItemType.Group)
				{
					isInGroup = true;
				}
			}
		}

		/// <summary>
		/// アイテムクラスを生成する
		/// </summary>
		private static ItemNode CreateItemType(ToolsCsvRecord record)
		{
			ItemNode item = new ItemNode();
			item.Type = ItemType.Item;
			item.Name = record.ItemText;

			// プログラム名解析
			List<string> parameters = null;
			// ProcessName holds a command line; its first token becomes ExecutePath with
			// surrounding spaces and quotes trimmed, and a command with no tokens gives "" rather
			// than null.
			if (record.ProcessName != null)
			{
				parameters = GetParameters(record.ProcessName);
				if (parameters.Count==0)
				{
					item.ExecutePath = "";
				}
				else
				{
					item.ExecutePath = parameters[0].Trim(new char[] { ' ', '\"' });
				}
			}

			// 引数
			if (record.Arguments != null)
			{
				// A non-null Arguments column takes precedence, and only when it is null are the
				// leftover command-line tokens used instead. E.g. "x.exe" -a -b with null
				// Arguments gives ExecutePath x.exe and Parameters [-a, -b].
				List<string> arguments = GetParameters(record.Arguments);
				item.Parameters.AddRange(arguments);
			}
			else if (parameters!=null && parameters.Count > 0)
			{
				// Drops the token already used as ExecutePath; Remove deletes the first equal
				// element, which is the one at index 0.
				parameters.Remove(parameters[0]);
				item.Parameters.AddRange(parameters);
			}

			// ディレクトリ名
			item.CurrentDirectory = record.Directory == null ? null : record.Directory.Trim(new char[] { ' ', '\"' });

			// フラグ解析
			string flags = record.Flag == null ? null : record.Flag.ToUpper();
			if (flags != null)
			{
				// W sets AutoExport, R sets AutoImport and forces ExitWaiting, T sets ExitWaiting
				// alone, and for Target B wins over N, with App otherwise. E.g. the flag wrn gives
				// export, import, waiting and Node.
				item.AutoExport = (flags.IndexOf('W') != -1);
				item.AutoImport = (flags.IndexOf('R') != -1);
				if (item.AutoImport)
				{
					item.ExitWaiting = true;
				}
				else
				{
					item.ExitWaiting = (flags.IndexOf('T') != -1);
				}
				if (flags.IndexOf('B') != -1)
				{
					item.Target = TargetType.Activity;
				}
				else if (flags.IndexOf('N') != -1)
				{
					item.Target = TargetType.Node;
				}
				else
				{
					item.Target = TargetType.App;
				}
			}

			return item;
		}

		/// <summary>
		/// Splits on spaces and tabs outside double quotes, keeps the quote characters inside
		/// tokens and skips runs of blanks. A quote after an odd number of backslashes does not
		/// toggle quoting: a\"b c gives [a\"b, c], while "a b" c gives ["a b", c].
		/// </summary>
		private static List<string> GetParameters(string parameter)
		{
			List<string> list = new List<string>();
			bool inQuote = false;
			bool beforeYen = false;
			StringBuilder sb = new StringBuilder();
			char[] chars = parameter.ToCharArray();
			foreach (char ch in chars)
			{
				// This test reads beforeYen as left by the previous character, so it must run
				// before beforeYen is updated below.
				if (ch == '"' && !beforeYen)
				{
					inQuote = !inQuote;
				}

				if (ch == '\\')
				{
					// Toggling rather than setting lets a doubled backslash cancel itself, so the
					// quote in \\" still opens or closes quoting.
					beforeYen = !beforeYen;
				}
				else
				{
					beforeYen = false;
				}

				if (!inQuote && (ch == ' ' || ch == '\t'))
				{
					if (sb.Length == 0)
					{
						continue;
					}

					list.Add(sb.ToString());
					sb = new StringBuilder();
					continue;
				}
				sb.Append(ch);
			}

			if (sb.Length != 0)
			{
				list.Add(sb.ToString());
			}
			return list;
		}

		/// <summary>
		/// グループクラスを生成する
		/// </summary>
		private static ItemNode CreateGroupType(ToolsCsvRecord record)
		{
			// A group keeps only its name; its command, arguments and flags stay at the
			// constructor defaults.
			ItemNode item = new ItemNode();
			item.Type = ItemType.Group;
			item.Name = record.ItemText;
			return item;
		}

		/// <summary>
		/// セパレータークラスを生成する
		/// </summary>
		private static ItemNode CreateSeparateType()
		{
			ItemNode item = new ItemNode();
			item.Type = ItemType.Separate;
			// The label is only for display; it is never saved, because a separator is written as
			// just the S flag.
			item.Name = "----------";
			return item;
		}

		/// <summary>
		/// ノード情報をTools.csv ファイルに出力する
		/// </summary>
		public void FromItemNode(TreeNodeCollection root)
		{
			// Appends to the current records list; nothing is cleared here.
			CreateToolsCsvRecords(records, root);
		}
		private static void CreateToolsCsvRecords(List<ToolsCsvRecord> records, TreeNodeCollection items)
		{
			// Depth-first order puts a group's record directly before its children's records,
			// which is the layout ToItemNode reads back as nesting.
			foreach (ItemNode item in items)
			{
				switch (item.Type)
				{
					case ItemType.Item:
						records.Add(ChangeItemType(item));
						break;
					case ItemType.Group:
						records.Add(ChangeGroupType(item));
						CreateToolsCsvRecords(records, item.Nodes);
						break;
					case ItemType.Separate:
						records.Add(ChangeSeparateType(item));
						break;
				}
			}
		}

		/// <summary>
		/// アイテムクラスの情報をツール定義クラスに設定する
		/// </summary>
		private static ToolsCsvRecord ChangeItemType(ItemNode item)
		{
			ToolsCsvRecord record = new ToolsCsvRecord();
			record.ItemText = item.Name;

			if (item.ExecutePath != null && item.ExecutePath != "")
			{
				// The path is re-wrapped in quotes so that a path with spaces stays one token when
				// GetParameters reads it back; a null or empty path leaves ProcessName null.
				record.ProcessName = "\"" + item.ExecutePath + "\"";
			}

			if (item.Parameters != null && item.Parameters.Count > 0)
			{
				// Parameters are joined with single spaces, and the tokens still carry their own
				// quotes from GetParameters, so quoted arguments keep their grouping on reload.
				string arguments = item.Parameters[0];

				if (item.Parameters.Count > 1)
				{
					for (int n = 1; n < item.Parameters.Count; n++)
					{
						arguments += ' ' + item.Parameters[n];
					}
				}
				record.Arguments = arguments;
			}
			else
			{
				record.Arguments = null;
			}

			record.Directory = item.CurrentDirectory;

			// The letters are rebuilt in the form CreateItemType reads: R is written only with
			// ExitWaiting because R already implies waiting, and App writes no letter. The flag is
			// never null, so an item with no options gets an empty last column.
			string flags = "";
			if (item.AutoExport)
				flags += "W";
			if (item.ExitWaiting)
				flags += (item.AutoImport ? "R" : "T");
			if (item.Target == TargetType.Activity)
			{
				flags += "B";
			}
			else if (item.Target == TargetType.Node)
			{
				flags += "N";
			}
			record.Flag = flags;

			return record;
		}

		/// <summary>
		/// グループクラスの情報をツール定義クラスに設定する
		/// </summary>
		private static ToolsCsvRecord ChangeGroupType(ItemNode item)
		{
			// The group's children are emitted right after this record by CreateToolsCsvRecords,
			// which is what nests them on reload.
			return new ToolsCsvRecord(item.Name, null, null, null, "G");
		}

		/// <summary>
		/// セパレータークラスの情報をツール定義クラスに設定する
		/// </summary>
		private static ToolsCsvRecord ChangeSeparateType(ItemNode item)
		{
			return new ToolsCsvRecord(null, null, null, null, "S");
		}
	}

	/// <summary>
	/// ツールCSVレコードを保持する構造体
	/// </summary>
	public struct ToolsCsvRecord
	{
		/// <summary>
		/// One CSV row in column order: name, command line, arguments, working directory and flag
		/// letters. Being a struct, it is copied on assignment.
		/// </summary>
		private string itemText;								/* アイテム名 */
		private string processName;								/* プログラム名 */
		private string arguments;								/* 引数 */
		private string directory;								/* ディレクトリ */
		private string flag;									/* フラグ */

		public string ItemText{
			get{ return this.itemText; }
			set{ this.itemText = value; }
		}
		public string ProcessName{
			get{ return this.processName; }
			set{ this.processName = value; }
		}
		public string Arguments{
			get{ return this.arguments; }
			set{ this.arguments = value; }
		}
		public string Directory{
			get{ return this.directory; }
			set{ this.directory = value; }
		}
		public string Flag{
			get{ return this.flag; }
			set{ this.flag = value; }
		}

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ToolsCsvRecord(string itemText, string processName, string arguments, string directory, string flag)
		{
			this.itemText = itemText;
			this.processName = processName;
			this.arguments = arguments;
			this.directory = directory;
			this.flag = flag;
		}
	}

	/// <summary>
	///	DropMode
	/// </summary>
	enum DropMode
	{
		BEFORE,				/* 直前に挿入 */
		AFTER,				/* 直後に挿入 */
		CHILD				/* 子ノードとして挿入 */
	}

	/// <summary>
	/// アイテム挿入位置
	/// </summary>
	public enum ItemSection
	{
		Prev,				/* 直前に挿入 */
		Next,				/* 直後に挿入 */
		Child,				/* 配下に挿入 */
		New					/* 新規に挿入 */
	}

	/// <summary>
	/// アイテム属性
	/// </summary>
	public enum ItemType
	{
		/// <summary>
		/// In the CSV flag, Group is stored as G and Separate as S, while Item has no letter.
		/// </summary>
		Item,				/* アイテムノード */
		Group,				/* グループノード */
		Separate			/* セパレータノード */
	}

	/// <summary>
	/// In the CSV flag, Activity is stored as B and Node as N, while App has no letter.
	/// </summary>
	public enum TargetType
	{
		App,
		Activity,
		Node,
	}

	/// <summary>
	/// ユーザ定義例外：アイテム挿入エラー
	/// </summary>
	internal class ItemNodeSectionException : ApplicationException
	{
		public ItemNodeSectionException() : base("アイテム挿入位置が不正です。"){}
		public ItemNodeSectionException(string message) : base(message){}
	}

	/// <summary>
	/// ユーザ定義例外：アイテム属性エラー
	/// </summary>
	internal class ItemNodeTypeException : ApplicationException
	{
		public ItemNodeTypeException() : base("アイテム属性が不正です。"){}
		public ItemNodeTypeException(string message) : base(message){}
	}

	public static class Shell32
	{
		// SHGetFileInfo関数
		[DllImport("shell32.dll")]
		public static extern IntPtr SHGetFileInfo(
			string pszPath,
			uint dwFileAttributes,
			ref SHFILEINFO psfi,
			uint cbSizeFileInfo,
			uint uFlags);

		// SHGetFileInfo関数で使われる構造体
		public struct SHFILEINFO
		{
			/// <summary>
			/// The fields mirror the native SHFILEINFO layout in order, with the two strings as
			/// fixed inline buffers of 260 and 80 characters, so changing their sizes or order
			/// breaks marshalling.
			/// </summary>
			public IntPtr hIcon;
			public int iIcon;
			public uint dwAttributes;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
			public string szDisplayName;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]
			public string szTypeName;
		};

		// SHGetFileInfo関数で使われる定数
		public const uint SHGFI_ICON = 0x000000100;     // アイコン・リソースの取得
		/// <summary>
		/// SHGFI_ICON is combined with one of these size flags; since the large-icon flag is zero,
		/// SHGFI_ICON alone yields the large icon.
		/// </summary>
		public const uint SHGFI_LARGEICON = 0x000000000;    // 大きいアイコン
		public const uint SHGFI_SMALLICON = 0x000000001;    // 小さいアイコン
	}
}
