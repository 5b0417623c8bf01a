using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// プレビュー ウィンドウの画像の表示方法 (PhotoSettings.PreviewWindowViewMode に保存する値)
    /// </summary>
    public static class ImageViewMode
    {
        /// <summary>窓に合わせて表示する</summary>
        public const Byte BoundedImage = 0;

        /// <summary>元の大きさで表示する</summary>
        public const Byte OriginalImage = 1;
    }
}
