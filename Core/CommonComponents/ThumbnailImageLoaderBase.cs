/*
 * Loads thumbnail images for queued media objects on one background thread. AddTargets and Stop
 * may be called from any thread; both take the lock on the target queue, which also guards the
 * running flag. Start launches a worker only when none is running. The worker prepares once, then
 * dequeues and loads items until the queue is empty or a stop is requested. Subclasses do the
 * loading in LoadThumbnailImage and report through the On* methods, so every event is raised on
 * the worker thread. Failed items are reported with an empty image list, which makes Succeeded
 * false.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Threading;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// メディア要素のサムネイル画像を別スレッドで読み込むローダーの基底。
    /// AddTargets で対象を登録し、Start で読み込みを始める。
    /// </summary>
    public abstract class ThumbnailImageLoaderBase : Component
    {
        /// <summary>
        /// Items waiting to be loaded; this queue is also the lock object that guards m_running.
        /// </summary>
        Queue<MediaObjectBase> m_targets = new Queue<MediaObjectBase>();
        bool m_running;
        /// <summary>
        /// Volatile because Stop writes it without the lock while the worker reads it.
        /// </summary>
        volatile bool m_stopRequested;
        int m_imageCount = 1;
        Size m_imageSize = new Size(160, 160);

        /// <summary>一つの要素の読み込みを終えたときに発生する</summary>
        public event EventHandler<ThumbnailImageLoaderImageLoadedEventArgs> ImageLoaded;

        /// <summary>一つの要素の読み込みに失敗したときに発生する</summary>
        public event EventHandler<ThumbnailImageLoaderImageLoadedEventArgs> ImageLoadFailed;

        /// <summary>一つの要素の画像を一枚読み込むたびに発生する (LoaderRaiseEventOnEachImage のとき)</summary>
        public event EventHandler<ThumbnailImageLoaderImageLoadedEventArgs> ImageLoadProgressChanged;

        /// <summary>このローダーが動作できるかどうか</summary>
        public abstract bool CanWork { get; }

        /// <summary>一つの要素について読み込む画像の最大数</summary>
        public int ImageCount
        {
            get { return m_imageCount; }
            set { m_imageCount = value; }
        }

        /// <summary>読み込む画像の大きさ</summary>
        public Size ImageSize
        {
            get { return m_imageSize; }
            set { m_imageSize = value; }
        }

        /// <summary>画像を一枚読み込むたびに ImageLoadProgressChanged を発生させるかどうか</summary>
        public bool LoaderRaiseEventOnEachImage { get; set; }

        public virtual bool IsSupportedObject(MediaObjectBase target)
        {
            return target != null;
        }

        public void AddTargets(params MediaObjectBase[] targets)
        {
            lock (m_targets)
            {
                foreach (MediaObjectBase target in targets)
                {
                    // Every item is queued, including null ones; nothing is filtered here.
                    m_targets.Enqueue(target);
                }
            }
        }

        /// <summary>登録された要素の読み込みを別スレッドで始める。</summary>
        public void Start()
        {
            lock (m_targets)
            {
                // Clearing the flag under the lock lets a worker that is still running keep going
                // with new targets instead of a second thread being started.
                m_stopRequested = false;
                if (m_running)
                {
                    return;
                }
                // Set under the lock, and cleared by the worker under the same lock, so at most
                // one worker runs and a Start after the worker exits starts a new one.
                m_running = true;
            }
            Thread thread = new Thread(Run);
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>読み込みを止める (読み込み中の要素を終えてから止まる)。</summary>
        public void Stop()
        {
            m_stopRequested = true;
            lock (m_targets)
            {
                // Clearing the queue makes the worker exit after its current item even if Start
                // clears the stop flag again.
                m_targets.Clear();
            }
        }

        void Run()
        {
            // Runs once per worker thread; when it fails, the worker exits at the first check and
            // leaves the queue untouched.
            bool ready = SetUpLoading();
            while (true)
            {
                MediaObjectBase target;
                lock (m_targets)
                {
                    if (!ready || m_stopRequested || m_targets.Count == 0)
                    {
                        // The flag is cleared in the same locked step that sees the empty queue,
                        // so a target added after this point is never left without a worker once
                        // Start is called.
                        m_running = false;
                        return;
                    }
                    target = m_targets.Dequeue();
                }
                try
                {
                    // The current thread is passed through the state argument.
                    LoadThumbnailImage(target, Thread.CurrentThread);
                }
                catch (Exception exception)
                {
                    if (Diagnosis.DiagnosticModeSwitch.Enabled)
                    {
                        Diagnosis.CommonTraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error, Diagnosis.ThumbnailImageLoaderEventId, exception.ToString());
                    }
                    // A failure skips only this item; the loop moves on to the next one.
                    OnImageLoadFailed(new ThumbnailImageLoaderImageLoadedEventArgs(this, target));
                }
            }
        }

        /// <summary>読み込みの前の準備。false を返すと読み込まない。</summary>
        protected virtual bool SetUpLoading()
        {
            return this.CanWork;
        }

        protected abstract void LoadThumbnailImage(MediaObjectBase target, object state);

        protected virtual void OnImageLoaded(ThumbnailImageLoaderImageLoadedEventArgs e)
        {
            // A successful load records this loader on the media object before the listeners hear
            // of it.
            e.TargetObject.MyImageLoader = this;
            Raise(ImageLoaded, e);
        }

        protected virtual void OnImageLoadFailed(ThumbnailImageLoaderImageLoadedEventArgs e)
        {
            Raise(ImageLoadFailed, e);
        }

        protected virtual void OnImageLoadProgressChanged(ThumbnailImageLoaderImageLoadedEventArgs e)
        {
            // Progress events are raised only when the per-image option is on; otherwise the call
            // does nothing.
            if (this.LoaderRaiseEventOnEachImage)
            {
                Raise(ImageLoadProgressChanged, e);
            }
        }

        void Raise(EventHandler<ThumbnailImageLoaderImageLoadedEventArgs> handler, ThumbnailImageLoaderImageLoadedEventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Stopping when disposed empties the queue, so the worker ends after its current
                // item.
                Stop();
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// サムネイル画像の読み込み結果
    /// </summary>
    public class ThumbnailImageLoaderImageLoadedEventArgs : EventArgs
    {
        MediaObjectBase m_targetObject;
        ReadOnlyCollection<ThumbnailImageData> m_thumbnailImages;

        /// <summary>読み込みに失敗した結果</summary>
        public ThumbnailImageLoaderImageLoadedEventArgs(ThumbnailImageLoaderBase loader, MediaObjectBase targetObject)
            : this(loader, targetObject, new List<ThumbnailImageData>())
        {
        }

        public ThumbnailImageLoaderImageLoadedEventArgs(ThumbnailImageLoaderBase loader, MediaObjectBase targetObject, ThumbnailImageData thumbnailImage)
            : this(loader, targetObject, new List<ThumbnailImageData>(new ThumbnailImageData[] { thumbnailImage }))
        {
        }

        public ThumbnailImageLoaderImageLoadedEventArgs(ThumbnailImageLoaderBase loader, MediaObjectBase targetObject, List<ThumbnailImageData> thumbnailImages)
        {
            m_targetObject = targetObject;
            // The list is wrapped, not copied, so changes made later to the caller's list show
            // through ThumbnailImages.
            m_thumbnailImages = thumbnailImages.AsReadOnly();
        }

        public MediaObjectBase TargetObject
        {
            get { return m_targetObject; }
        }

        /// <summary>画像が読み込めたかどうか</summary>
        public bool Succeeded
        {
            get { return m_thumbnailImages.Count > 0; }
        }

        public ReadOnlyCollection<ThumbnailImageData> ThumbnailImages
        {
            get { return m_thumbnailImages; }
        }
    }
}
