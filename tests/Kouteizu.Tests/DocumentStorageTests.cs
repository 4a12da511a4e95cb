/*
 * Round-trips a sample schedule document through the kzd, csv and xml storage formats. After
 * reloading, it checks that the title, bars, constraint, resource link and WBS tree all survive.
 * It also checks empty and unsigned value types, and that unreadable storage raises
 * StorageIOException. Each test instance gets its own temporary folder, which the constructor
 * creates and Dispose deletes recursively.
 */
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Kouteizu.DataType;
using Kouteizu.IO;
using Kouteizu.Network;
using Kouteizu.NetworkCommand;
using Xunit;

namespace Kouteizu.Tests
{
	public class DocumentStorageTests : IDisposable
	{
		/// <summary>
		/// A fresh GUID-named folder per test instance keeps repeated or parallel runs from sharing
		/// files.
		/// </summary>
		readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

		public DocumentStorageTests() { Directory.CreateDirectory(dir); }
		public void Dispose() { Directory.Delete(dir, true); }

		// 改行を含む値も一つの値として読み戻す
		static readonly string Title = "サンプル \"工程\", 1" + Environment.NewLine + "  2行目";

		/// <summary>
		/// Loading into a brand-new document means the checks see only what storage held, not
		/// objects left over from saving.
		/// </summary>
		static KZDocument Reload(StorageIO io, string path)
		{
			KZDocument doc = new KZDocument();
			new KZCommand(doc).LoadDocument(io, path);
			return doc;
		}

		static void AssertSameAsSample(KZDocument doc)
		{
			Assert.Equal(Title, doc.GetProjectTitle());
			Assert.Equal(4, doc.ActivityBars.Count);
			// Bars are found by description rather than index, so the checks do not depend on the
			// row order a format reads back.
			ActivityBar a1 = doc.ActivityBars.Find(b => b.S_DES == "掘削");
			ActivityBar a2 = doc.ActivityBars.Find(b => b.S_DES == "配筋");
			ActivityBar a3 = doc.ActivityBars.Find(b => b.S_DES == "打設");
			Assert.Equal(MakeSample.Program.Start.AddDays(10), a3.S_ES[0]);
			Assert.True(doc.ActivityBars.Find(b => b.S_DES == "完了").IsMilestone());
			Constraint c = Assert.Single(doc.Constraints);
			// Assert.Same proves the constraint was relinked to the reloaded bar objects
			// themselves, not to copies.
			Assert.Same(a1, c.Precedence);
			Assert.Same(a2, c.Subsequent);
			ResourceBar r = Assert.Single(doc.ResourceBars);
			Assert.Same(a3, r.GetActivityBar());
			Assert.Equal("WORKER", (string)r.S_RES_CODE);
			// The resource bar's tree node sits under a parent tagged with the same WORKER code,
			// so the resource tree was rebuilt too.
			Assert.Equal("WORKER", (string)((NodeTag)r.GetTreeNode(TREEID.RESOURCE).Parent.Tag).S_CODE);
			TreeNode group = doc.GetRootNode(TREEID.WBS).Nodes[0];
			Assert.Equal("基礎工事", ((NodeTag)group.Tag).S_DES);
			Assert.Equal(3, group.Nodes.Count);
			// The second bar must be the second of the group's three children, so sibling order in
			// the WBS tree is kept.
			Assert.Same(group.Nodes[1], a2.GetTreeNode(TREEID.WBS));
			Assert.Same(doc, a2.Document);
			Assert.StartsWith("OBJID_", (string)a2.S_STORED_OBJID);
		}

		[Theory]
		[InlineData("kzd")]
		[InlineData("csv")]
		[InlineData("xml")]
		public void SaveAndLoadKeepsTheDocument(string format)
		{
			KZDocument doc = MakeSample.Program.CreateSample();
			// The title holds a double quote, a comma and a line break, so every format must
			// escape it to read it back as one value.
			doc.KZDataSet.Tables["A_ODOC"].Rows[0]["PROTTL_TITLE"] = Title;
			KZCommand cmd = new KZCommand(doc);
			Encoding sjis = Encoding.GetEncoding(932);
			StorageIO io = format == "kzd" ? new StorageIOKzd(sjis) : format == "csv" ? (StorageIO)new StorageIOCsv(sjis) : new StorageIOXml(sjis);
			// CSV storage takes a folder and writes one file per table, such as A_ODOC.csv; the
			// other formats take a single file path.
			string path = format == "csv" ? dir : Path.Combine(dir, "sample." + format);
			cmd.SaveDocument(io, path);
			if (format == "csv")
			{
				// The expected field is wrapped in quotes with inner quotes doubled and the line
				// break kept inside, so "工程" becomes ""工程"".
				Assert.Contains("\"サンプル \"\"工程\"\", 1" + Environment.NewLine + "  2行目\"", File.ReadAllText(Path.Combine(dir, "A_ODOC.csv"), sjis));
			}

			AssertSameAsSample(Reload(io, path));
		}

		[Fact]
		public void EmptyAndUnsignedValues()
		{
			// The remainder of two empty KZInt32 values is itself empty rather than a division by
			// zero.
			Assert.True((new KZInt32() % new KZInt32()).IsEmpty());
			KZUInt32 count;
			KZConvert.To(out count, "42");
			Assert.Equal(42u, count.ConvToValueOfDataTable());
		}

		[Fact]
		public void BrokenStorageGivesStorageIOException()
		{
			string empty = Path.Combine(dir, "empty.kzd");
			File.WriteAllBytes(empty, new byte[0]);
			// A zero-byte kzd file and a missing csv folder must both surface as
			// StorageIOException, not as other exception types.
			Assert.Throws<StorageIOException>(() => Reload(new StorageIOKzd(Encoding.UTF8), empty));
			Assert.Throws<StorageIOException>(() => Reload(new StorageIOCsv(Encoding.UTF8), Path.Combine(dir, "missing")));
		}
	}
}
