/*
 * Gathers media objects from several handlers and hands each object's thumbnail to the first
 * loader able to handle it. A MediaObjectHandlerBase subclass fills InnerObjectList in LoadCore,
 * and Load empties that list first. MediaObjectHandlerManager calls Load on each installed handler
 * in the order the handlers were added and joins their results. ThumbnailImageLoaderManager keeps
 * its loaders newest-first and gives each target to one loader at a time. When a loader fails and
 * the failure flag is set, the target moves on to the loaders after it, and the manager passes the
 * loaders' ImageLoaded events on to its own subscribers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// メディア要素をそのライブラリから読み込み、サービスに渡すハンドラの基底
    /// </summary>
    public abstract class MediaObjectHandlerBase : Component
    {
        /// <summary>
        /// The handler owns this list. Subclasses append to it through InnerObjectList, and outside
        /// code sees it only through Objects.
        /// </summary>
        List<MediaObjectBase> m_innerObjectList = new List<MediaObjectBase>();

        /// <summary>読み込みを終えたときに発生する</summary>
        public event EventHandler<MediaObjectHandlerEventArgs> LoadCompleted;

        /// <summary>読み込みに失敗したときに発生する</summary>
        public event EventHandler<MediaObjectHandlerEventArgs> LoadFailed;

        /// <summary>読み込むライブラリがあるかどうか</summary>
        public virtual bool Installed
        {
            get { return true; }
        }

        /// <summary>読み込んだ要素</summary>
        public IList<MediaObjectBase> Objects
        {
            // AsReadOnly wraps the live list rather than copying it, so a caller holding this view
            // sees the list emptied and refilled by the next Load.
            get { return m_innerObjectList.AsReadOnly(); }
        }

        protected List<MediaObjectBase> InnerObjectList
        {
            get { return m_innerObjectList; }
        }

        /// <summary>前に読み込んだ要素を捨てて、読み込み直す。</summary>
        public void Load()
        {
            // Clearing before LoadCore means a reload replaces the earlier items instead of adding
            // to them.
            m_innerObjectList.Clear();
            LoadCore();
        }

        /// <summary>
        /// Subclasses read their library here and append to InnerObjectList, which Load has just
        /// emptied.
        /// </summary>
        protected abstract void LoadCore();

        protected virtual void OnLoadCompleted(MediaObjectHandlerEventArgs e)
        {
            // Copying the delegate to a local keeps the null check and the call on the same value,
            // even if a subscriber is removed in between.
            EventHandler<MediaObjectHandlerEventArgs> handler = LoadCompleted;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected virtual void OnLoadFailed(MediaObjectHandlerEventArgs e)
        {
            EventHandler<MediaObjectHandlerEventArgs> handler = LoadFailed;
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }

    /// <summary>
    /// ハンドラのイベントのデータ
    /// </summary>
    public class MediaObjectHandlerEventArgs : EventArgs
    {
        MediaObjectHandlerBase m_handler;

        public MediaObjectHandlerEventArgs(MediaObjectHandlerBase handler)
        {
            m_handler = handler;
        }

        public MediaObjectHandlerBase Handler
        {
            get { return m_handler; }
        }
    }

    /// <summary>
    /// サービスのハンドラの一覧。すべてのハンドラで読み込んだ要素をまとめる。
    /// </summary>
    public class MediaObjectHandlerManager
    {
        List<MediaObjectHandlerBase> m_handlers = new List<MediaObjectHandlerBase>();

        public void AddHandler(MediaObjectHandlerBase handler)
        {
            m_handlers.Add(handler);
        }

        /// <summary>インストールされているハンドラで読み込み、その要素をすべて返す。</summary>
        public List<MediaObjectBase> LoadObjects()
        {
            List<MediaObjectBase> objects = new List<MediaObjectBase>();
            // The result follows AddHandler order, and a handler whose Installed is false is never
            // loaded. For example, A with 2 items, B not installed and C with 3 items give 5
            // objects, with A's coming first.
            foreach (MediaObjectHandlerBase handler in m_handlers)
            {
                if (handler.Installed)
                {
                    handler.Load();
                    // AddRange copies the items into the result, so a later reload of a handler
                    // does not change a list already returned.
                    objects.AddRange(handler.Objects);
                }
            }
            return objects;
        }
    }

    /// <summary>
    /// サービスのサムネイル ローダーの一覧。要素ごとに、扱えるローダーで順に読み込む。
    /// </summary>
    public class ThumbnailImageLoaderManager
    {
        List<ThumbnailImageLoaderBase> m_loaders = new List<ThumbnailImageLoaderBase>();

        /// <summary>要素の画像が読み込めたときに発生する</summary>
        public event EventHandler<ThumbnailImageLoaderImageLoadedEventArgs> ImageLoaded;

        /// <summary>画像を読み込めたあとも、後のローダーで読み込みを続けるかどうか</summary>
        public bool ManagerContinuesOnImageLoaded { get; set; }

        /// <summary>読み込みに失敗したとき、後のローダーで読み込みを続けるかどうか</summary>
        public bool ManagerContinuesOnImageLoadFailed { get; set; }

        public void AddLoader(ThumbnailImageLoaderBase loader)
        {
            // 後から加えたローダーが先に試される (利用者の指定した画像が写真の画像より優先)。
            m_loaders.Insert(0, loader);
            loader.ImageLoaded += Loader_ImageLoaded;
            loader.ImageLoadFailed += Loader_ImageLoadFailed;
        }

        /// <summary>要素の画像を読み込む (別スレッド)。</summary>
        public void Load(IEnumerable<MediaObjectBase> targets)
        {
            foreach (MediaObjectBase target in targets)
            {
                // Every target starts at index 0, which holds the most recently added loader.
                LoadFrom(0, target);
            }
        }

        void LoadFrom(int index, MediaObjectBase target)
        {
            // The first loader that can work and supports the target gets it, and the method
            // returns there, so only one loader tries each attempt. If no loader matches, the
            // target gets no image and no event.
            for (int i = index; i < m_loaders.Count; i++)
            {
                ThumbnailImageLoaderBase loader = m_loaders[i];
                if (loader.CanWork && loader.IsSupportedObject(target))
                {
                    loader.AddTargets(target);
                    loader.Start();
                    return;
                }
            }
        }

        void Loader_ImageLoaded(object sender, ThumbnailImageLoaderImageLoadedEventArgs e)
        {
            EventHandler<ThumbnailImageLoaderImageLoadedEventArgs> handler = ImageLoaded;
            if (handler != null)
            {
                // The loader's event args are passed on unchanged, but the sender becomes this
                // manager.
                handler(this, e);
            }
        }

        void Loader_ImageLoadFailed(object sender, ThumbnailImageLoaderImageLoadedEventArgs e)
        {
            // On failure, the search resumes just after the loader that failed. For example, with
            // loaders [C, B, A], a failure in B calls LoadFrom(2), so only A is tried next. With
            // the flag off, the target is left without an image.
            if (this.ManagerContinuesOnImageLoadFailed)
            {
                LoadFrom(m_loaders.IndexOf((ThumbnailImageLoaderBase)sender) + 1, e.TargetObject);
            }
        }
    }
}
