/*
 * Exercises the tool-menu CSV editor through a form subclass that records errors instead of
 * showing them. The test constructor writes a four-row Tools.csv under a temporary
 * XDG_CONFIG_HOME. The tests check that the file loads as a tree, and that adding, deleting and
 * moving nodes follows the placement rules and saves back to the same file. They also check how
 * the installation-folder probe picks a Tools.csv.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using ToolsCsvEditor;
using Xunit;

namespace Kouteizu.Tests
{
	/// <summary>
	/// The tests read the tree right after construction, so Show() in the constructor must leave
	/// Tools.csv already loaded.
	/// </summary>
	class TestEditForm : EditForm
	{
		public readonly List<string> Errors = new List<string>();

		public TestEditForm()
		{
			Show();
		}

		/// <summary>
		/// Messages go into Errors rather than a dialog, so tests can assert their exact text,
		/// order and count.
		/// </summary>
		protected override void ShowError(string message)
		{
			Errors.Add(message);
		}

		/// <summary>
		/// Walks child indexes from the root, so Node(2, 0) is the first child of the third root
		/// node; an empty path gives null.
		/// </summary>
		public ItemNode Node(params int[] path)
		{
			System.Windows.Forms.TreeNodeCollection nodes = tree.Nodes;
			ItemNode node = null;
			foreach (int i in path)
			{
				node = (ItemNode)nodes[i];
				nodes = node.Nodes;
			}
			return node;
		}
	}

	[Collection("Console and XDG_CONFIG_HOME")]
	public class ToolsCsvEditorTests : IDisposable
	{
		static readonly Encoding ShiftJis = Encoding.GetEncoding(932);
		readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		readonly string csv;

		public ToolsCsvEditorTests()
		{
			// Setting this process-wide variable makes the editor read and write
			// dir/WebI/kouteizu/option/Tools.csv.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
			string folder = Path.Combine(dir, "WebI", "kouteizu", "option");
			Directory.CreateDirectory(folder);
			csv = Path.Combine(folder, "Tools.csv");
			// The rows are an item with a quoted path and a quoted parameter, a separator (S), a
			// group (G) and an item (TN); the last row becomes the group's child, read later as
			// Node(2, 0).
			File.WriteAllText(csv,
				"\"メモ帳\",\"\"\"/usr/bin/editor\"\"\",\"a.txt \"\"b c\"\"\",\"/tmp\",\"WRB\"\n" +
				",,,,\"S\"\n" +
				"\"グループ\",,,,\"G\"\n" +
				"\"電卓\",\"calc\",\"-x\",,\"TN\"\n", ShiftJis);
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		[Fact]
		public void OpensToolsCsvAsATree()
		{
			using (TestEditForm form = new TestEditForm())
			{
				// Only three roots, because the calculator row is nested under the group.
				Assert.Equal(3, form.tree.Nodes.Count);
				ItemNode notepad = form.Node(0);
				Assert.Equal("メモ帳", notepad.Name);
				Assert.Equal("/usr/bin/editor", notepad.ExecutePath);
				// Parameters are split on spaces outside quotes, and the quotes stay on "b c".
				Assert.Equal(new[] { "a.txt", "\"b c\"" }, notepad.Parameters);
				Assert.Equal("/tmp", notepad.CurrentDirectory);
				Assert.True(notepad.AutoExport && notepad.AutoImport && notepad.ExitWaiting);
				Assert.Equal(TargetType.Activity, notepad.Target);
				// 複製の引数は別の一覧
				notepad.CloneItemNode().Parameters.Add("c.txt");
				Assert.Equal(new[] { "a.txt", "\"b c\"" }, notepad.Parameters);
				Assert.Equal(ItemType.Separate, form.Node(1).Type);
				Assert.Equal(ItemType.Group, form.Node(2).Type);
				ItemNode calc = form.Node(2, 0);
				Assert.Equal("calc", calc.ExecutePath);
				Assert.Equal(new[] { "-x" }, calc.Parameters);
				Assert.True(calc.ExitWaiting && !calc.AutoImport && !calc.AutoExport);
				Assert.Equal(TargetType.Node, calc.Target);

				form.tree.SelectedNode = calc;
				Assert.Equal("calc", form.txtProgram.Text);
				Assert.Equal(2, form.cmbTarget.SelectedIndex);
				Assert.Null(form.picIcon.Image);
			}
		}

		[Fact]
		public void EditsAndSavesTheTree()
		{
			using (TestEditForm form = new TestEditForm())
			{
				// 選択ノードの前後と配下に挿入
				form.tree.SelectedNode = form.Node(2);
				// The Child section inserts under the selected group, after the calculator, as
				// Node(2, 1).
				form.cmbSection.SelectedIndex = (int)ItemSection.Child;
				form.btnAddItem.PerformClick();
				Assert.Equal("新しいアイテム", form.Node(2, 1).Name);
				form.txtName.Text = "シェル";
				form.txtProgram.Text = "/bin/sh";
				form.txtParameters.Text = "-c\r\n\"echo 1\"";
				form.chkAutoImport.Checked = true;
				form.cmbTarget.SelectedIndex = (int)TargetType.Node;
				// A new item starts with exit waiting on.
				Assert.True(form.chkExitWaiting.Checked);

				form.tree.SelectedNode = form.Node(0);
				form.cmbSection.SelectedIndex = (int)ItemSection.Prev;
				// The separator goes before the first node and shifts every root index up by one,
				// so the former group is Node(3) and the new group lands at Node(4).
				form.btnAddSeparator.PerformClick();
				form.cmbSection.SelectedIndex = (int)ItemSection.Next;
				form.tree.SelectedNode = form.Node(3);
				form.btnAddGroup.PerformClick();
				Assert.Equal(ItemType.Separate, form.Node(0).Type);
				Assert.Equal("新しいグループ", form.Node(4).Name);

				// 許されない位置
				form.tree.SelectedNode = form.Node(3, 0);
				form.btnAddGroup.PerformClick();
				form.cmbSection.SelectedIndex = (int)ItemSection.Child;
				form.btnAddItem.PerformClick();
				form.MoveNode(form.Node(4), form.Node(3), DropMode.CHILD);
				Assert.Equal(new[] { "アイテム属性が不正です。", "アイテム挿入位置が不正です。", "アイテム属性が不正です。" }, form.Errors);

				// 削除、ドラッグ＆ドロップ
				form.tree.SelectedNode = form.Node(4);
				form.btnDelete.PerformClick();
				// After the delete the roots are separator, notepad, separator and group. Moving
				// notepad into the group, then the first separator after the calculator, leaves
				// two roots: a separator and the group.
				form.MoveNode(form.Node(1), form.Node(3), DropMode.CHILD);
				form.MoveNode(form.Node(0), form.Node(2, 0), DropMode.AFTER);
				Assert.Equal(2, form.tree.Nodes.Count);
				Assert.Equal(new[] { "電卓", "----------", "シェル", "メモ帳" }, Names(form.Node(1)));

				form.btnSave.PerformClick();
				// Saving adds no error, so the count stays at the three from the rejected actions.
				Assert.Equal(3, form.Errors.Count);
			}
			// Children are written right after their group row, paths are now wrapped in quotes,
			// and the two-line parameters are joined by a space.
			Assert.Equal(
				",,,,\"S\"\n" +
				"\"グループ\",,,,\"G\"\n" +
				"\"電卓\",\"\"\"calc\"\"\",\"-x\",,\"TN\"\n" +
				",,,,\"S\"\n" +
				"\"シェル\",\"\"\"/bin/sh\"\"\",\"-c \"\"echo 1\"\"\",,\"RN\"\n" +
				"\"メモ帳\",\"\"\"/usr/bin/editor\"\"\",\"a.txt \"\"b c\"\"\",\"/tmp\",\"WRB\"\n",
				File.ReadAllText(csv, ShiftJis));

			// A fresh form reads the saved file back to the same tree and the same split
			// parameters.
			using (TestEditForm form = new TestEditForm())
			{
				Assert.Equal(new[] { "電卓", "----------", "シェル", "メモ帳" }, Names(form.Node(1)));
				Assert.Equal(new[] { "-c", "\"echo 1\"" }, form.Node(1, 2).Parameters);
			}
		}

		[Fact]
		public void ProbesTheInstallationFolders()
		{
			// GetFilePath is private and static, so it is reached by reflection. Each folder
			// created in turn, ifnone then ifnew then always, is the one returned, so the later
			// folders take precedence.
			MethodInfo probe = typeof(ToolsCsvHelper).GetMethod("GetFilePath", BindingFlags.NonPublic | BindingFlags.Static);
			Assert.Null(probe.Invoke(null, new object[] { dir }));
			foreach (string place in new[] { "ifnone", "ifnew", "always" })
			{
				string folder = Path.Combine(dir, "localdata", place, "option");
				Directory.CreateDirectory(folder);
				File.WriteAllText(Path.Combine(folder, "Tools.csv"), "");
				Assert.Equal(folder, probe.Invoke(null, new object[] { dir }));
			}

			// インストール先が登録されていなければ、一覧は空
			using (TestEditForm form = new TestEditForm())
			{
				// With no installation folder registered, switching to the installation source
				// shows an empty tree and reports no error.
				form.rdoInstall.Checked = true;
				Assert.Empty(form.tree.Nodes);
				Assert.Empty(form.Errors);
			}
		}

		/// <summary>
		/// Collects the names of a group's direct children only, in tree order.
		/// </summary>
		static string[] Names(ItemNode group)
		{
			List<string> names = new List<string>();
			foreach (ItemNode node in group.Nodes)
				names.Add(node.Name);
			return names.ToArray();
		}
	}
}
