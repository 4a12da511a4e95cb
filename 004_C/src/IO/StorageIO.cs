using System.Data;

namespace Kouteizu.IO
{
    /// <summary>
    /// ファイルをロード、セーブするインターフェイス。
    /// </summary>
    /// <remarks>どの形式で入出力するかはこの実装に委ねられます。</remarks>
    public interface StorageIO
    {
        /// <summary>
        /// 指定された場所を読んでデータセットに読み込む。
        /// </summary>
        /// <param name="szStorageName">ロードする場所。</param>
        /// <param name="ds">読み込み先のデータセット。</param>
        void LoadDataSet(string szStorageName, DataSet ds);

        /// <summary>
        /// 保存先を指定してデータセットを保存。
        /// </summary>
        /// <param name="szStorageName">保存先。</param>
        /// <param name="ds">保存するデータ。</param>
        /// <remarks>szStorageNameファイル名ではない。パスです。
        /// </remarks>
        void SaveDataSet(string szStorageName, DataSet ds);
    };
}
