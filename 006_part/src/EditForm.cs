/*
 * A Windows Forms editor for tool definitions. It loads the user's or the install folder's
 * Tools.csv through ToolsCsvHelper into a tree of ItemNode, and writes it back only when Save is
 * pressed. InsertNode holds the placement rules, shared by the add buttons and drag and drop.
 * ShowSelected copies the selected node into the edit fields, and each field change runs
 * EditSelected to copy them back. The showing flag stops that round trip while the fields are
 * being filled.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ToolsCsvEditor
{
	/// <summary>
	/// ツール定義csv編集ソフトのメインウィンドウ
	/// </summary>
	public class EditForm : Form
	{
		private const string AppTitle = "ツール定義の編集";

		internal readonly RadioButton rdoUser = new RadioButton();
		internal readonly RadioButton rdoInstall = new RadioButton();
		internal readonly TreeView tree = new TreeView();
		internal readonly ComboBox cmbSection = new ComboBox();
		internal readonly Button btnAddItem = new Button();
		internal readonly Button btnAddGroup = new Button();
		internal readonly Button btnAddSeparator = new Button();
		internal readonly Button btnDelete = new Button();
		internal readonly Button btnSave = new Button();
		internal readonly TextBox txtName = new TextBox();
		internal readonly TextBox txtProgram = new TextBox();
		internal readonly PictureBox picIcon = new PictureBox();
		internal readonly TextBox txtParameters = new TextBox();
		internal readonly TextBox txtDirectory = new TextBox();
		internal readonly CheckBox chkAutoExport = new CheckBox();
		internal readonly CheckBox chkAutoImport = new CheckBox();
		internal readonly CheckBox chkExitWaiting = new CheckBox();
		internal readonly ComboBox cmbTarget = new ComboBox();
		/// <summary>
		/// Without it, each field set in ShowSelected would fire EditSelected and write a
		/// half-updated set of fields into the node.
		/// </summary>
		private bool showing;	// 選択ノードを表示中は、編集としない

		public EditForm()
		{
			Text = AppTitle;
			ClientSize = new Size(640, 440);

			rdoUser.Text = "ユーザーの Tools.csv";
			rdoUser.SetBounds(10, 10, 200, 24);
			rdoUser.Checked = true;
			rdoInstall.Text = "インストール先の Tools.csv";
			rdoInstall.SetBounds(220, 10, 250, 24);
			// Only rdoUser is wired: switching either way changes rdoUser.Checked, so one handler
			// reloads on every switch.
			rdoUser.CheckedChanged += delegate { LoadTree(); };
			Controls.Add(rdoUser);
			Controls.Add(rdoInstall);

			tree.SetBounds(10, 40, 280, 320);
			tree.HideSelection = false;
			tree.AllowDrop = true;
			tree.AfterSelect += delegate { ShowSelected(); };
			tree.ItemDrag += delegate(object sender, ItemDragEventArgs e) { tree.DoDragDrop(e.Item, DragDropEffects.Move); };
			// Every drag position is accepted; the placement rules are checked only when
			// InsertNode runs on drop.
			tree.DragOver += delegate(object sender, DragEventArgs e) { e.Effect = DragDropEffects.Move; };
			tree.DragDrop += OnTreeDragDrop;
			Controls.Add(tree);

			cmbSection.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbSection.Items.AddRange(new object[] { "直前に挿入", "直後に挿入", "配下に挿入" });
			// The index is cast straight to ItemSection in InsertNew, so the item order must
			// follow that enum's values.
			cmbSection.SelectedIndex = (int)ItemSection.Next;
			cmbSection.SetBounds(10, 370, 120, 24);
			Controls.Add(cmbSection);
			AddButton(btnAddItem, "アイテム", 140, 370, delegate { InsertNew(ItemType.Item); });
			AddButton(btnAddGroup, "グループ", 220, 370, delegate { InsertNew(ItemType.Group); });
			AddButton(btnAddSeparator, "区切り線", 300, 370, delegate { InsertNew(ItemType.Separate); });
			// Removes the node with its children at once; the file changes only on Save.
			AddButton(btnDelete, "削除", 380, 370, delegate { if (tree.SelectedNode != null) tree.SelectedNode.Remove(); });
			AddButton(btnSave, "保存", 540, 405, delegate { Save(); });

			AddField("名前", txtName, 40);
			AddField("プログラム", txtProgram, 70);
			txtProgram.Width = 200;
			picIcon.SetBounds(610, 72, 16, 16);
			Controls.Add(picIcon);
			AddField("引数 (1行に1つ)", txtParameters, 100);
			txtParameters.Multiline = true;
			txtParameters.Height = 80;
			txtParameters.AcceptsReturn = true;
			AddField("作業フォルダ", txtDirectory, 190);
			AddField("", chkAutoExport, 220);
			chkAutoExport.Text = "自動エクスポート";
			AddField("", chkAutoImport, 250);
			chkAutoImport.Text = "自動インポート";
			AddField("", chkExitWaiting, 280);
			chkExitWaiting.Text = "終了を待つ";
			AddField("対象", cmbTarget, 310);
			cmbTarget.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbTarget.Items.AddRange(new object[] { "アプリケーション", "作業", "ノード" });

			// Every keystroke or toggle in these controls writes into the selected node.
			foreach (Control c in new Control[] { txtName, txtProgram, txtParameters, txtDirectory, chkAutoExport, chkAutoImport, chkExitWaiting, cmbTarget })
			{
				if (c is CheckBox)
					((CheckBox)c).CheckedChanged += delegate { EditSelected(); };
				else if (c is ComboBox)
					((ComboBox)c).SelectedIndexChanged += delegate { EditSelected(); };
				else
					c.TextChanged += delegate { EditSelected(); };
			}
			// Runs last because it calls ShowSelected, which needs all the fields set up.
			LoadTree();
		}

		private void AddButton(Button button, string text, int x, int y, EventHandler click)
		{
			button.Text = text;
			button.SetBounds(x, y, 76, 26);
			button.Click += click;
			Controls.Add(button);
		}

		private void AddField(string label, Control control, int y)
		{
			Label l = new Label();
			l.Text = label;
			l.SetBounds(300, y + 3, 100, 20);
			control.SetBounds(400, y, 220, 24);
			Controls.Add(l);
			Controls.Add(control);
		}

		/// <summary>
		/// True selects the user's Tools.csv, false the install folder's.
		/// </summary>
		private bool AppData
		{
			get { return rdoUser.Checked; }
		}

		/// <summary> Tools.csv を読み込んでツリーに表示する </summary>
		internal void LoadTree()
		{
			try
			{
				ToolsCsvHelper helper = new ToolsCsvHelper(AppData);
				helper.LoadToolsCsv();
				helper.ToItemNode(tree.Nodes);
				tree.ExpandAll();
			}
			catch (Exception ex)
			{
				// On failure the tree is emptied before the message.
				tree.Nodes.Clear();
				ShowError(ex.Message);
			}
			// Runs on success and failure alike, so the fields match the current selection.
			ShowSelected();
		}

		/// <summary> ツリーを Tools.csv に保存する </summary>
		internal void Save()
		{
			try
			{
				ToolsCsvHelper helper = new ToolsCsvHelper(AppData);
				helper.FromItemNode(tree.Nodes);
				helper.SaveToolsCsv();
			}
			catch (Exception ex)
			{
				ShowError(ex.Message);
			}
		}

		/// <summary> 新しいノードを、選択ノードに対して挿入位置の欄の位置に挿入する。ツリーが空なら先頭に </summary>
		private void InsertNew(ItemType type)
		{
			ItemNode node = new ItemNode();
			node.Type = type;
			node.Name = type == ItemType.Separate ? "----------" : type == ItemType.Group ? "新しいグループ" : "新しいアイテム";
			// Null when nothing is selected, which makes InsertNew use ItemSection.New.
			ItemNode target = (ItemNode)tree.SelectedNode;
			try
			{
				// With no selection this works only on an empty tree; a non-empty tree with
				// nothing selected raises ItemNodeSectionException.
				InsertNode(node, target, target == null ? ItemSection.New : (ItemSection)cmbSection.SelectedIndex);
				tree.SelectedNode = node;
			}
			catch (ApplicationException ex)
			{
				ShowError(ex.Message);
			}
		}

		/// <summary>
		/// ノードを target の前、後、配下に置く (New は空のツリーの先頭)。
		/// グループはグループの配下に置けず、アイテムと区切り線の配下には何も置けない。
		/// </summary>
		internal void InsertNode(ItemNode node, ItemNode target, ItemSection section)
		{
			// New is allowed only on an empty tree. Every other section needs a target other than
			// the node itself.
			if (section == ItemSection.New ? tree.Nodes.Count > 0 : target == null || target == node)
			{
				throw new ItemNodeSectionException();
			}
			if (section == ItemSection.Child && target.Type != ItemType.Group)
			{
				throw new ItemNodeSectionException();
			}
			// Groups live only at the top level. A group can't go under anything, or before or
			// after a node that has a parent. For example, adding a group after an item inside a
			// group throws ItemNodeTypeException.
			if (node.Type == ItemType.Group && (section == ItemSection.Child || (target != null && target.Parent != null)))
			{
				throw new ItemNodeTypeException();
			}
			// Detaching first lets this move existing nodes, and target.Index is read afterwards.
			// For example, with A, B, C, moving A after C gives C index 1, inserts at 2, and
			// yields B, C, A.
			node.Remove();
			if (section == ItemSection.New)
			{
				tree.Nodes.Add(node);
				return;
			}
			if (section == ItemSection.Child)
			{
				target.Nodes.Add(node);
				target.Expand();
				return;
			}
			TreeNodeCollection nodes = target.Parent == null ? tree.Nodes : target.Parent.Nodes;
			nodes.Insert(target.Index + (section == ItemSection.Next ? 1 : 0), node);
		}

		/// <summary> ドロップ位置: ノードの上の 1/4 なら直前、下の 1/4 なら直後、それ以外は配下 </summary>
		private void OnTreeDragDrop(object sender, DragEventArgs e)
		{
			Point pt = tree.PointToClient(new Point(e.X, e.Y));
			ItemNode target = (ItemNode)tree.GetNodeAt(pt);
			ItemNode node = (ItemNode)e.Data.GetData(typeof(ItemNode));
			if (target == null || node == null)
			{
				return;
			}
			// The drop point relative to the node's top. With a height of 16, y below 4 means
			// BEFORE, 12 or more means AFTER, and 4 to 11 means CHILD.
			int y = pt.Y - target.Bounds.Top;
			DropMode mode = y < target.Bounds.Height / 4 ? DropMode.BEFORE : y >= target.Bounds.Height * 3 / 4 ? DropMode.AFTER : DropMode.CHILD;
			MoveNode(node, target, mode);
		}

		internal void MoveNode(ItemNode node, ItemNode target, DropMode mode)
		{
			try
			{
				// A drop into a non-group becomes Child and fails with a message.
				InsertNode(node, target, mode == DropMode.BEFORE ? ItemSection.Prev : mode == DropMode.AFTER ? ItemSection.Next : ItemSection.Child);
				tree.SelectedNode = node;
			}
			catch (ApplicationException ex)
			{
				ShowError(ex.Message);
			}
		}

		/// <summary> 選択ノードの内容を編集欄に表示する </summary>
		private void ShowSelected()
		{
			ItemNode node = (ItemNode)tree.SelectedNode;
			showing = true;
			txtName.Text = node == null ? "" : node.Name;
			// Separators have no editable name.
			txtName.Enabled = node != null && node.Type != ItemType.Separate;
			bool item = node != null && node.Type == ItemType.Item;
			txtProgram.Text = item ? node.ExecutePath : "";
			txtParameters.Text = item ? string.Join(Environment.NewLine, node.Parameters.ToArray()) : "";
			txtDirectory.Text = item ? node.CurrentDirectory : "";
			chkAutoExport.Checked = item && node.AutoExport;
			chkAutoImport.Checked = item && node.AutoImport;
			chkExitWaiting.Checked = item && node.ExitWaiting;
			// -1 clears the selection for groups, separators and an empty selection.
			cmbTarget.SelectedIndex = item ? (int)node.Target : -1;
			foreach (Control c in new Control[] { txtProgram, txtParameters, txtDirectory, chkAutoExport, chkAutoImport, chkExitWaiting, cmbTarget })
			{
				c.Enabled = item;
			}
			ShowProgramIcon(item ? node.ExecutePath : null);
			showing = false;
		}

		/// <summary> 編集欄の内容を選択ノードに書き込む </summary>
		private void EditSelected()
		{
			ItemNode node = (ItemNode)tree.SelectedNode;
			if (showing || node == null)
			{
				return;
			}
			if (node.Type != ItemType.Separate)
			{
				node.Name = txtName.Text;
			}
			if (node.Type != ItemType.Item)
			{
				return;
			}
			// Setting the box raises CheckedChanged, which runs EditSelected again with both boxes
			// checked. That writes the node before this call continues.
			if (chkAutoImport.Checked && !chkExitWaiting.Checked)
			{
				chkExitWaiting.Checked = true;	// 自動インポートは終了を待つ
			}
			node.ExecutePath = txtProgram.Text;
			// Splits on either line ending and drops blank lines.
			node.Parameters = new System.Collections.Generic.List<string>(
				txtParameters.Text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries));
			// An empty folder is stored as null.
			node.CurrentDirectory = txtDirectory.Text.Length == 0 ? null : txtDirectory.Text;
			node.AutoExport = chkAutoExport.Checked;
			node.AutoImport = chkAutoImport.Checked;
			node.ExitWaiting = chkExitWaiting.Checked;
			// With no target selected (-1), the value 0 is stored.
			node.Target = (TargetType)Math.Max(cmbTarget.SelectedIndex, 0);
			ShowProgramIcon(node.ExecutePath);
		}

		/// <summary> プログラムの小さいアイコンを表示する </summary>
		private void ShowProgramIcon(string path)
		{
			Shell32.SHFILEINFO info = new Shell32.SHFILEINFO();
			if (!string.IsNullOrEmpty(path))
			{
				// Without a path the struct stays zeroed, so hIcon is zero and no image is shown.
				Shell32.SHGetFileInfo(path, 0, ref info, (uint)Marshal.SizeOf(info), Shell32.SHGFI_ICON | Shell32.SHGFI_SMALLICON);
			}
			Image old = picIcon.Image;
			// ToBitmap makes an independent copy, so the icon handle can be destroyed below. The
			// old image is disposed only after the PictureBox has the new one.
			picIcon.Image = info.hIcon == IntPtr.Zero ? null : Icon.FromHandle(info.hIcon).ToBitmap();
			if (old != null)
			{
				old.Dispose();
			}
			if (info.hIcon != IntPtr.Zero)
			{
				DestroyIcon(info.hIcon);	// SHGetFileInfo が作ったアイコンは呼び出し側で破棄する
			}
		}

		[DllImport("user32.dll")]
		private static extern bool DestroyIcon(IntPtr hIcon);

		/// <summary> エラーを表示する </summary>
		protected virtual void ShowError(string message)
		{
			// Virtual, so a subclass can replace the message box.
			MessageBox.Show(this, message, AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}
	}
}
