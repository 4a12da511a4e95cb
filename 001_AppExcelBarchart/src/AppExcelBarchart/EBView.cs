/*
 * A Windows Forms window that loads a .kzd schedule file and turns the date, day-count, width,
 * layout and progress-date controls into a UserCondition. It passes that condition, the progress
 * bar and the shared Settings to CExcelBarchart.CreateBarchart. The settings are read from XML
 * once when the window is built and shown in a PropertyGrid. Every edit in the grid copies the day
 * count, day width and layout back into the controls. The settings are written back when the form
 * closes. The doc field stays null until a file loads, and creating a chart before that only shows
 * an error.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml.Serialization;
using Kouteizu.IO;
using Kouteizu.Network;
using Kouteizu.NetworkCommand;

namespace AppExcelBarchart
{
	/// <summary>
	/// メインウィンドウ。工程表 (.kzd) を開き、描画条件と外観設定を指定して Excel にバーチャートを作成する。
	/// </summary>
	public class EBView : Form
	{
		private const string AppTitle = "Excel バーチャート";

		/// <summary>
		/// Assigned only after LoadDocument returns, so a load that throws leaves any previously
		/// opened document in place.
		/// </summary>
		private KZDocument doc;
		/// <summary>
		/// One object for the whole session: the grid edits it, CreateBarchart receives it, and
		/// OnFormClosed serializes it.
		/// </summary>
		private readonly Settings settings;

		internal readonly TextBox txtPath = new TextBox();
		internal readonly Button btnOpen = new Button();
		internal readonly DateTimePicker dtpFrom = new DateTimePicker();
		internal readonly NumericUpDown numDays = new NumericUpDown();
		internal readonly NumericUpDown numWidth = new NumericUpDown();
		internal readonly CheckBox chkMilestone = new CheckBox();
		internal readonly ComboBox cmbLayout = new ComboBox();
		internal readonly CheckBox chkProgressed = new CheckBox();
		internal readonly DateTimePicker dtpProgressed = new DateTimePicker();
		internal readonly PropertyGrid gridSettings = new PropertyGrid();
		internal readonly ProgressBar progressBar = new ProgressBar();
		internal readonly Button btnCreate = new Button();

		public EBView()
		{
			Text = AppTitle;
			ClientSize = new Size(560, 520);
			// Must run before the grid and ApplySettingsToCondition, since both read
			// settings.appSettings.
			settings = LoadSettings();

			AddRow(0, "工程表", txtPath);
			txtPath.ReadOnly = true;
			txtPath.Width = 300;
			btnOpen.Text = "開く...";
			btnOpen.SetBounds(430, 10, 100, 24);
			btnOpen.Click += delegate { OpenWithDialog(); };
			Controls.Add(btnOpen);

			AddRow(1, "開始日", dtpFrom);
			AddRow(2, "日数", numDays);
			numDays.Minimum = 1;
			numDays.Maximum = 36500;
			AddRow(3, "1日の幅", numWidth);
			numWidth.Minimum = 1;
			numWidth.Maximum = 100;
			AddRow(4, "レイアウト", cmbLayout);
			cmbLayout.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbLayout.Width = 300;
			cmbLayout.Items.AddRange(new object[] { "最新計画", "最新計画と出来高", "初期計画と出来高、最新計画" });
			AddRow(5, "出来高日付", chkProgressed);
			chkProgressed.Width = 20;
			// Placed by hand in row 5 (y = 10 + 5 * 30 = 160), to the right of the 20-wide
			// checkbox that AddRow puts at x 120.
			dtpProgressed.SetBounds(150, 10 + 5 * 30, 200, 24);
			dtpProgressed.Enabled = false;
			chkProgressed.CheckedChanged += delegate { dtpProgressed.Enabled = chkProgressed.Checked; };
			Controls.Add(dtpProgressed);
			chkMilestone.Text = "マイルストーンを表示";
			chkMilestone.Checked = true;
			chkMilestone.SetBounds(120, 10 + 6 * 30, 300, 24);
			Controls.Add(chkMilestone);

			gridSettings.SetBounds(10, 10 + 7 * 30, 540, 190);
			gridSettings.ToolbarVisible = false;
			gridSettings.HelpVisible = false;
			gridSettings.SelectedObject = settings.appSettings;
			// Any property change overwrites whatever was typed in the day, width and layout
			// controls with the settings' values.
			gridSettings.PropertyValueChanged += delegate { ApplySettingsToCondition(); };
			Controls.Add(gridSettings);

			progressBar.SetBounds(10, 450, 540, 20);
			Controls.Add(progressBar);
			btnCreate.Text = "作成";
			btnCreate.SetBounds(450, 480, 100, 28);
			btnCreate.Click += delegate { CreateBarchart(); };
			Controls.Add(btnCreate);

			ApplySettingsToCondition();
		}

		/// <summary>
		/// Row n puts the label at y 13 + 30n and the control at 10 + 30n, so row 2 gives 73 and
		/// 70, dropping the label 3 points to line up with the control's text.
		/// </summary>
		private void AddRow(int row, string label, Control control)
		{
			Label l = new Label();
			l.Text = label;
			l.SetBounds(10, 13 + row * 30, 100, 20);
			control.Location = new Point(120, 10 + row * 30);
			Controls.Add(l);
			Controls.Add(control);
		}

		/// <summary> 外観設定を描画条件の既定値にする </summary>
		private void ApplySettingsToCondition()
		{
			AppSettingsAccess s = settings.appSettings;
			// NumericUpDown throws when Value is outside Minimum..Maximum, so the stored value is
			// clamped first: OutDates 0 becomes 1 and 50000 becomes 36500.
			numDays.Value = Math.Max(numDays.Minimum, Math.Min(numDays.Maximum, s.OutDates));
			numWidth.Value = Math.Max(numWidth.Minimum, Math.Min(numWidth.Maximum, s.OneDayWidth));
			// Any stored layout at or above the 3 items falls back to LatestPlanAndProgress (1).
			// The item order matches the BarLayout values, which CreateBarchart relies on when it
			// casts the index.
			cmbLayout.SelectedIndex = s.BarLayout < cmbLayout.Items.Count ? s.BarLayout : (int)BarLayout.LatestPlanAndProgress;
		}

		private void OpenWithDialog()
		{
			using (OpenFileDialog dialog = new OpenFileDialog())
			{
				dialog.Filter = "工程表 (*.kzd)|*.kzd|すべてのファイル (*.*)|*.*";
				if (dialog.ShowDialog(this) == DialogResult.OK)
				{
					OpenDocument(dialog.FileName);
				}
			}
		}

		/// <summary> 工程表を読み込み、タイトルと期間の開始日を表示する </summary>
		internal void OpenDocument(string path)
		{
			try
			{
				KZDocument opened = new KZDocument();
				// Loads into a fresh document read with code page 932 (Shift_JIS), so doc is
				// replaced only if loading succeeds.
				new KZCommand(opened).LoadDocument(new StorageIOKzd(Encoding.GetEncoding(932)), path);
				doc = opened;
				txtPath.Text = path;
				Text = AppTitle + " - " + doc.GetProjectTitle();
				dtpFrom.Value = doc.GetProjectEditFrom();
			}
			catch (Exception ex)
			{
				// Any exception during loading is reported with the path rather than propagated.
				ShowError(path + " を開けません。\r\n" + ex.Message);
			}
		}

		private void CreateBarchart()
		{
			if (doc == null)
			{
				ShowError("工程表を開いてください。");
				return;
			}
			UserCondition cond = new UserCondition();
			// Only the date part is kept; the time of day from the picker is dropped.
			cond.dateFrom = dtpFrom.Value.Date;
			cond.howManyDays = (int)numDays.Value;
			cond.columnWidthPerCell = (double)numWidth.Value;
			cond.bShowMilestone = chkMilestone.Checked;
			cond.barlayout = (BarLayout)cmbLayout.SelectedIndex;
			// When unchecked, dateProgressed keeps whatever UserCondition starts with, and the
			// picker's value is ignored.
			if (chkProgressed.Checked)
			{
				cond.dateProgressed = dtpProgressed.Value.Date;
			}
			try
			{
				// A new CExcelBarchart per click, and any exception it throws becomes an error
				// message instead of closing the window.
				new CExcelBarchart().CreateBarchart(doc, cond, progressBar, settings);
			}
			catch (Exception ex)
			{
				ShowError(ex.Message);
			}
		}

		/// <summary> エラーを表示する </summary>
		protected virtual void ShowError(string message)
		{
			MessageBox.Show(this, message, AppTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private static Settings LoadSettings()
		{
			string path = AppSettings.GetSettingsFilePath(false);
			if (File.Exists(path))
			{
				try
				{
					using (StreamReader reader = new StreamReader(path))
					{
						return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(reader);
					}
				}
				catch (InvalidOperationException)
				{
				}
			}
			// Reached when the file is missing or its XML cannot be read (XmlSerializer reports
			// that as InvalidOperationException). Other exceptions, such as I/O errors, propagate
			// out of the constructor.
			return new Settings();
		}

		/// <summary> 外観設定を保存する </summary>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Writes on every close, even with no changes, before the base handler runs.
			using (StreamWriter writer = new StreamWriter(AppSettings.GetSettingsFilePath(true)))
			{
				new XmlSerializer(typeof(Settings)).Serialize(writer, settings);
			}
			base.OnFormClosed(e);
		}
	}
}
