/*
 * Stores a DataSet as a single zip file holding the CSV files that StorageIOCsv writes. Saving
 * writes the CSV files into a new temporary folder, zips it into a temporary file and copies that
 * file to the target. Loading extracts the zip into a new temporary folder and reads the CSV files
 * from there. Temporary items are deleted in finally blocks.
 */
using System.Text;
using System.Data;
using System.IO;
using KZDataSet.IO.Zip;

namespace Kouteizu.IO
{
    /// <summary>
    /// KZD操作用クラス。
    /// </summary>
    public class StorageIOKzd:StorageIO
    {
        private readonly StorageIOCsv csvIo;
        public StorageIOKzd(Encoding encoding) {
            this.csvIo = new StorageIOCsv(encoding);
        }

        public void SaveDataSet(string szStorageName, DataSet ds) {
            //引数で指定された保存先は、zipファイル
            string tempDir = CreateTemporaryFolder();
            //1.一時ディレクトリにCSVを複数保存。
            try {
                csvIo.SaveDataSet(tempDir, ds);
                //2.それらをzipにして出力
                string tempFile = Path.GetTempFileName();
                try {
                    Zipper.Compose(tempFile, tempDir);
                    // The zip is finished in a temporary file before it overwrites the target.
                    File.Copy(tempFile, szStorageName, true);
                } finally {
                    //一時ファイルを削除
                    File.Delete(tempFile);
                }
            } finally {
                //一時ディレクトリを削除
                Directory.Delete(tempDir, true);
            }
        }

        /// <summary>
        /// KZDファイルをロードします。
        /// </summary>
        /// <param name="szStorageName">kzdファイルへのパス。</param>
        /// <param name="ds">内容を格納するデータセット。</param>
        public virtual void LoadDataSet(string szStorageName, DataSet ds) {
            FileInfo f = new FileInfo(szStorageName);
            // An empty file is rejected before extraction; FileInfo.Length throws if the file does
            // not exist.
            if (f.Length <= 0) {//ドキュメントファイルが0バイト
                throw new StorageIOException("ファイルサイズが0バイトです。");
            }
            //一時ディレクトリに展開してから読み込む
            string tempDir = null;
            try {
                tempDir = CreateTemporaryFolder();
                Zipper.Extract(szStorageName, tempDir);
                csvIo.LoadDataSet(tempDir, ds);
            } finally {
                //一時ディレクトリを削除
                Directory.Delete(tempDir, true);
            }
        }

        private string CreateTemporaryFolder() {
            // Takes the unique name of an empty temp file, deletes the file and creates a folder
            // with that name.
            string tmp = Path.GetTempFileName();
            File.Delete(tmp);
            Directory.CreateDirectory(tmp);
            return tmp;
        }
    };
}
