namespace Ionic.Utils.Zip
{
    internal enum AddOrUpdateAction
    {
        AddOnly = 0,
        AddOrUpdate = 1
    }

    internal enum CryptoMode
    {
        Encrypt,
        Decrypt
    }

    public enum EncryptionAlgorithm
    {
        None = 0,
        PkzipWeak = 1
    }

    internal enum EntrySource
    {
        None = 0,
        Filesystem = 1,
        Zipfile = 2,
        Stream = 3
    }

    internal static class ZipConstants
    {
        public const uint EndOfCentralDirectorySignature = 0x06054b50;
        public const int ZipEntrySignature = 0x04034b50;
        public const int ZipEntryDataDescriptorSignature = 0x08074b50;
        public const int ZipDirEntrySignature = 0x02014b50;

        public const int AesKeySize = 192; // 192 bits == 24 bytes
        public const int AesBlockSize = 128;
        public const ushort AesAlgId128 = 0x660E;
        public const ushort AesAlgId192 = 0x660F;
        public const ushort AesAlgId256 = 0x6610;

    }

    #region Delegates

    #region WantCompressionCallback

    /// <summary>
    ///   A delegate that decides whether a file should be compressed when it is added to the archive.
    /// </summary>
    /// <param name="localFilename">
    ///   The filename as it appears on the local filesystem.
    /// </param>
    /// <param name="filenameInArchive">
    ///   The filename that will be stored in the Zipfile.
    /// </param>
    /// <returns>true if the file should be compressed, false otherwise.</returns>
    public delegate bool WantCompressionCallback(string localFilename, string filenameInArchive);

    #endregion

    #region ReReadApprovalCallback

    /// <summary>
    ///   A delegate that decides whether an entry should be re-read.
    /// </summary>
    /// <param name="uncompressedSize">The uncompressed size of the ZipEntry as read from the zip file</param>
    /// <param name="compressedSize">The size of the compressed data for the ZipEntry</param>
    /// <param name="filename">The file name for the ZipEntry</param>
    /// <returns>true if the given entry should be re-read.</returns>
    public delegate bool ReReadApprovalCallback(int uncompressedSize, int compressedSize,
                                                string filename);
    #endregion

    #endregion
}
