/*
 * Converts between a folder and a zip file with System.IO.Compression.ZipFile.
 */
using System.IO;
using System.IO.Compression;

namespace KZDataSet.IO.Zip
{
    /// <summary>
    /// フォルダとzipファイルの変換。
    /// </summary>
    public static class Zipper
    {
        /// <summary>
        /// フォルダの中身をzipファイルにまとめる。既にあるファイルは置き換える。
        /// </summary>
        public static void Compose(string zipFile, string folder) {
            // CreateFromDirectory throws if the zip exists, so it is deleted first; File.Delete
            // does nothing when the file is missing.
            File.Delete(zipFile);
            ZipFile.CreateFromDirectory(folder, zipFile);
        }

        /// <summary>
        /// zipファイルをフォルダに展開する。
        /// </summary>
        public static void Extract(string zipFile, string folder) {
            // Throws if a file to extract already exists in the folder.
            ZipFile.ExtractToDirectory(zipFile, folder);
        }
    }
}
