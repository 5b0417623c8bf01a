/*
 * Holds an optional bitmap for a media element's thumbnail; the shared Null instance stands for no
 * image and reports Size.Empty.
 */
using System;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core
{
    /// <summary>
    /// メディア要素のサムネイル画像
    /// </summary>
    public class ThumbnailImageData : IDisposable
    {
        /// <summary>
        /// 画像が無いことを表すインスタンス
        /// </summary>
        public static readonly ThumbnailImageData Null = new ThumbnailImageData(null);

        Bitmap m_actualImage;

        public ThumbnailImageData(Bitmap actualImage)
        {
            m_actualImage = actualImage;
        }

        public Bitmap ActualImage
        {
            get { return m_actualImage; }
        }

        public Size ActualImageSize
        {
            get { return m_actualImage == null ? Size.Empty : m_actualImage.Size; }
        }

        public void Dispose()
        {
            // The shared Null instance is excluded; after disposal the image is null, and
            // ActualImageSize returns an empty size.
            if (m_actualImage != null && this != Null)
            {
                m_actualImage.Dispose();
                m_actualImage = null;
            }
        }
    }
}
