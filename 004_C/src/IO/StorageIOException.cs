using System;

namespace Kouteizu.IO
{
    /// <summary>
    /// ロード、セーブに失敗したときの例外。
    /// </summary>
    public class StorageIOException : Exception
    {
        /// <summary>
        /// Thrown by StorageIOCsv for a missing directory or an unsupported column type.
        /// </summary>
        public StorageIOException(string message) : base(message) {
        }
    }
}
