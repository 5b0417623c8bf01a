/*
 * Shared enums for thumbnail size and for the sort state of a command tray column, plus the
 * metadata class name under which a grid item's drawing cache is stored on a media element.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// サムネイル (グリッドのアイテム) の大きさ
    /// </summary>
    public enum ThumbnailSize
    {
        Small,
        Medium,
        Large,
        Thumbnail,
        Size120,
        L48X48,
    }

    /// <summary>
    /// コマンド トレイの列の並べ替えの状態
    /// </summary>
    public enum ColumnSortType
    {
        /// <summary>並べ替えのできない列</summary>
        NotSortable,
        /// <summary>並べ替えていない列</summary>
        None,
        /// <summary>
        /// The two states of a column that is sorted, following None.
        /// </summary>
        Ascent,
        Descent,
    }

    /// <summary>
    /// メディア要素に内部で付けるメタデータのクラス名
    /// </summary>
    public static class InternalMetadataClassNames
    {
        /// <summary>グリッドのアイテムの描画結果のキャッシュ</summary>
        public const string GridView3DItemVisualCache = "Com.Pelvitia.PC.MediaSurfing2.Internal.GridView3DItemVisualCache";
    }
}
