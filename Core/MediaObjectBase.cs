/*
 * Base for media items that keeps metadata in a dictionary keyed by class name, with one entry per
 * name. Every access locks that dictionary, so calls from different threads do not race on it. It
 * also holds a caption, a hide flag and a thumbnail that is never null, because assigning null
 * stores ThumbnailImageData.Null. The ThumbnailImage setter disposes the image it replaces, while
 * SetThumbnailImageDataWithoutReleaseOldData hands the old image back to the caller, who then owns
 * it.
 */
using System;
using System.Collections.Generic;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core
{
    /// <summary>
    /// MediaSurfing2 が扱うメディア要素 (写真、録画番組など) の基底クラス。
    /// メタデータをクラス名で保持し、サムネイル画像を持つ。
    /// </summary>
    public abstract class MediaObjectBase
    {
        Dictionary<string, IMetadata> m_metadata = new Dictionary<string, IMetadata>();
        ThumbnailImageData m_thumbnailImage = ThumbnailImageData.Null;
        bool m_hideCaption;

        /// <summary>
        /// パスを表す文字列
        /// </summary>
        public virtual string PathText
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// グリッドに表示する見出し
        /// </summary>
        public string CaptionText { get; set; }

        /// <summary>
        /// 見出しを隠すかどうか
        /// </summary>
        public bool HideCaption
        {
            get { return m_hideCaption; }
            set { m_hideCaption = value; }
        }

        /// <summary>
        /// サムネイル画像。置き換えると古い画像は解放される。
        /// </summary>
        public ThumbnailImageData ThumbnailImage
        {
            get { return m_thumbnailImage; }
            set
            {
                ThumbnailImageData old = SetThumbnailImageDataWithoutReleaseOldData(value);
                // The old image is disposed only when it is a real image other than the new one,
                // so reassigning the same object or replacing the Null placeholder disposes
                // nothing.
                if (old != null && old != ThumbnailImageData.Null && old != value)
                {
                    old.Dispose();
                }
            }
        }

        /// <summary>
        /// 古い画像を解放せずにサムネイル画像を置き換え、古い画像を返す。
        /// </summary>
        public ThumbnailImageData SetThumbnailImageDataWithoutReleaseOldData(ThumbnailImageData data)
        {
            ThumbnailImageData old = m_thumbnailImage;
            m_thumbnailImage = data ?? ThumbnailImageData.Null;
            return old;
        }

        /// <summary>
        /// この要素のサムネイル画像を読み込んだローダー
        /// </summary>
        public ThumbnailImageLoaderBase MyImageLoader { get; set; }

        public void AddMetadata(IMetadata metadata)
        {
            lock (m_metadata)
            {
                // Indexer assignment replaces any earlier metadata with the same class name, where
                // Add would throw.
                m_metadata[metadata.ClassName] = metadata;
            }
        }

        /// <summary>
        /// メタデータを取り除く。値は解放しない: グリッドの項目の画像 (GridView3DItemVisualCache) は
        /// 項目が UI のスレッドで解放し、ローダーのスレッドが取り除くときには描画中のことがある。
        /// </summary>
        public void RemoveMetadata(string className)
        {
            lock (m_metadata)
            {
                m_metadata.Remove(className);
            }
        }

        public bool ContainsMetadata(string className)
        {
            lock (m_metadata)
            {
                return m_metadata.ContainsKey(className);
            }
        }

        /// <summary>
        /// 指定したクラス名のメタデータ。無ければ null。
        /// </summary>
        public IMetadata GetMetadata(string className)
        {
            IMetadata metadata;
            lock (m_metadata)
            {
                // TryGetValue sets metadata to null when the name is absent, and that null is what
                // callers receive.
                m_metadata.TryGetValue(className, out metadata);
            }
            return metadata;
        }

        /// <summary>
        /// 指定したクラス名のメタデータを型付きで取得する。
        /// </summary>
        public bool GetTypedMetadata<T>(string className, ref T metadata) where T : class, IMetadata
        {
            // A missing entry and an entry of another type both return false and leave the ref
            // argument unchanged.
            T typed = GetMetadata(className) as T;
            if (typed == null)
            {
                return false;
            }
            metadata = typed;
            return true;
        }
    }
}
