using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Forms;
using AppExcelBarchart;
using Kouteizu.Commands;
using Kouteizu.Network;
using Kouteizu.IO;
using Kouteizu.NetworkCommand;
using Xunit;

namespace Kouteizu.Tests
{
	/// <summary>
	/// EBView を、エラーをメッセージボックスの代わりに記録して動かす。
	/// </summary>
	class TestView : EBView
	{
		public readonly List<string> Errors = new List<string>();

		/// <summary>
		/// Errors are recorded here so that tests can count them and read their text.
		/// </summary>
		protected override void ShowError(string message)
		{
			Errors.Add(message);
		}

		/// <summary> 作成ボタンを押し、Excel (代役) が表示したシートを返す </summary>
		public string Create()
		{
			// Whatever is written to Console.Out while the button runs becomes the returned sheet
			// text.
			StringWriter sheet = new StringWriter();
			TextWriter stdout = Console.Out;
			Console.SetOut(sheet);
			try
			{
				// PerformClick raises Click only when the button can be selected, so the form must
				// be shown first.
				Show();
				btnCreate.PerformClick();
			}
			finally
			{
				// Restored in finally so that a click that throws does not leave Console
				// redirected for later tests.
				Console.SetOut(stdout);
			}
			return sheet.ToString();
		}
	}

	/// <summary>
	/// Tests that redirect Console.Out or set XDG_CONFIG_HOME share this collection so that xUnit
	/// never runs them in parallel, because both are process-wide.
	/// </summary>
	[Collection("Console and XDG_CONFIG_HOME")]
	public class BarchartTests : IDisposable
	{
		/// <summary>
		/// xUnit builds a new instance per test, so each test gets its own directory and its own
		/// sample file.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		readonly string sample;

		public BarchartTests()
		{
			Directory.CreateDirectory(dir);
			// Points the settings file into the temporary directory, so whatever the tests save is
			// removed by Dispose.
			Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
			sample = Path.Combine(dir, "sample.kzd");
			// 例のプログラムを起動して工程表を作る (これがこのドメインの起動アセンブリになり、設定ファイルの場所が決まる)
			AppDomain.CurrentDomain.ExecuteAssembly(typeof(MakeSample.Program).Assembly.Location, new string[] { sample });
		}

		public void Dispose()
		{
			Directory.Delete(dir, true);
		}

		[Fact]
		public void OpeningABrokenFileShowsAMessage()
		{
			using (TestView view = new TestView())
			{
				string empty = Path.Combine(dir, "empty.kzd");
				File.WriteAllBytes(empty, new byte[0]);
				view.OpenDocument(empty);
				view.OpenDocument(Path.Combine(dir, "missing.kzd"));
				// The zero-byte file and the missing file each add exactly one error, and opening
				// does not stop at the first.
				Assert.Equal(2, view.Errors.Count);
				Assert.Contains("0バイト", view.Errors[0]);

				view.OpenDocument(sample);
				// A readable file adds no error, and the earlier failures leave the view usable.
				Assert.Equal(2, view.Errors.Count);
				Assert.Equal(MakeSample.Program.Start, view.dtpFrom.Value);
				Assert.EndsWith("サンプル工程", view.Text);
			}
		}

		[Theory]
		[InlineData(BarLayout.LatestPlan)]
		[InlineData(BarLayout.LatestPlanAndProgress)]
		[InlineData(BarLayout.InitialPlanAndProgressWithLatestPlan)]
		public void CreateDrawsTheBarchart(BarLayout layout)
		{
			using (TestView view = new TestView())
			{
				view.OpenDocument(sample);
				view.numDays.Value = 21;
				view.cmbLayout.SelectedIndex = (int)layout;
				string sheet = view.Create();

				Assert.Empty(view.Errors);
				// 4 月 1 日 (月) から 21 日間: カレンダ、土日の網掛け
				Assert.Contains("cell E1 \"2024年\"", sheet);
				Assert.Contains("cell E2 \"4月\"", sheet);
				Assert.Contains("cell Y3 \"21\"", sheet);
				Assert.Contains("cell J4 \"土\"", sheet);
				Assert.Contains("fill J3:J", sheet);
				Assert.Contains("fill K3:K", sheet);
				Assert.DoesNotContain("fill I3:I", sheet);
				// グループ名、バーの説明、マイルストーン
				Assert.Contains("text=\"完了\"", sheet);
				Assert.Contains("shape Oval 2 left=300 top=55.5 ", sheet);
				Assert.Contains("text=\"基礎工事\"", sheet);
				Assert.Contains("text=\"配筋\"", sheet);
				Assert.Contains("page setup: orientation=2 paper=8", sheet);
				// 出来高: 最新計画だけなら矩形なし、出来高つきなら 100% の作業は黒い矩形一つ
				Assert.Equal(layout != BarLayout.LatestPlan, sheet.Contains("width=57 height=10.5 fill=#000000"));
				Assert.Equal(layout == BarLayout.InitialPlanAndProgressWithLatestPlan, sheet.Contains("cell D9 \"予定\""));
			}
		}

		[Fact]
		public void RowsAreTheNodesWithBarsInThePeriodAndTheirGroups()
		{
			KZDocument doc = MakeSample.Program.CreateSample();
			TreeNode group = doc.GetRootNode(TREEID.WBS).Nodes[0];
			DateTime start = MakeSample.Program.Start;
			Assert.Equal(new[] { group, group.Nodes[1] }, Rows(doc, TREEID.WBS, start.AddDays(6), start.AddDays(7)));
			// 期間の始まりに終わるバー (掘削) は入らない
			Assert.Equal(new[] { group, group.Nodes[1], group.Nodes[2] }, Rows(doc, TREEID.WBS, start.AddDays(4), start.AddDays(11)));
			Assert.Equal(new[] { doc.GetRootNode(TREEID.SW).Nodes[0] }, Rows(doc, TREEID.SW, start, start.AddDays(30)));
			((NodeTag)group.Tag).S_STATUS |= (uint)NODESTATUS.WBSINFO_HIDE_IN_BARCHART;
			Assert.Equal(new[] { group.Nodes[1] }, Rows(doc, TREEID.WBS, start.AddDays(6), start.AddDays(7)));
			Assert.Empty(Rows(doc, TREEID.WBS, start.AddDays(30), start.AddDays(31)));
		}

		static List<TreeNode> Rows(KZDocument doc, TREEID tree, DateTime from, DateTime to)
		{
			TreeNodeIterator iter = new TreeNodeIterator(doc, tree, from, to);
			List<TreeNode> rows = new List<TreeNode>();
			for (TreeNode node = iter.First(); node != null; node = iter.Next())
				rows.Add(node);
			return rows;
		}

		[Fact]
		public void SettingsAreKeptAndUsedByTheNextBarchart()
		{
			using (TestView view = new TestView())
			{
				AppSettingsAccess appSettings = (AppSettingsAccess)view.gridSettings.SelectedObject;
				appSettings.ActivityBarInsideColor = Color.FromArgb(0x12, 0x34, 0x56);
				appSettings.OutDates = 21;
				AppSettingsAccess defaults = new AppSettingsAccess();
				Assert.False(defaults.Equals(appSettings));
				defaults.Copy(appSettings);
				Assert.True(defaults.Equals(appSettings));
				view.Show();
				view.Close();
			}
			// 設定ファイルの中のコメントや知らない要素は読み飛ばす
			string path = AppSettings.GetSettingsFilePath(false);
			File.WriteAllText(path, File.ReadAllText(path).Replace("<Settings>", "<Settings><!-- 外観 --><Unknown>1</Unknown>"));
			MethodInfo load = typeof(EBView).GetMethod("LoadSettings", BindingFlags.NonPublic | BindingFlags.Static);
			// Invoked on a task with a 10 second limit, so a hang fails the test instead of
			// blocking it; the method is static, so the target is null.
			Assert.True(Task.Run(() => load.Invoke(null, null)).Wait(10000));
			using (TestView view = new TestView())
			{
				Assert.Equal(21, view.numDays.Value);
				view.OpenDocument(sample);
				Assert.Contains("fill=#123456", view.Create());
			}
		}

		[Fact]
		public void ABarchartThatCannotBeDrawnGivesAMessage()
		{
			using (TestView view = new TestView())
			{
				view.OpenDocument(sample);
				view.dtpFrom.Value = new DateTime(2030, 1, 1);
				// An empty string means nothing reached the sheet output.
				Assert.Equal("", view.Create());
				Assert.Contains("描画可能なバーが存在しません", Assert.Single(view.Errors));

				// 列が多すぎると、作りかけのブックを閉じる
				view.dtpFrom.Value = MakeSample.Program.Start;
				view.numDays.Value = 20000;
				Assert.Equal("", view.Create());
				Assert.Contains("Excelで表示可能な列数を超えています", view.Errors[1]);
			}
		}
	}
}
