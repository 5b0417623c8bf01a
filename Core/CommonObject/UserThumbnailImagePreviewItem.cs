/*
 * Plays the user-assigned thumbnails of a media object as a slide show on the owner control. The
 * constructor starts a private UserThumbnailImageLoader. Its per-image progress events append to
 * m_thumbnailImages, and its completion sets m_allThumbnailLoaded. Play starts a one-second
 * thread-pool timer that advances m_thumbnailDataIndex and refreshes the owner, and Owner_Paint
 * draws the image at that index letterboxed in the display area. The list, index and flag are
 * shared by the UI thread, the timer and the loader handlers, which guard them with lock (this).
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.Threading;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    /// <summary>
    /// ユーザーが指定したサムネイルの内容をスライドショーでプレビューするためのプレビューアイテムを表すクラスです。
    /// </summary>
    public class UserThumbnailImagePreviewItem : PropertyWindowPreviewItem, IDisposable
    {
        private MediaObjectBase m_target;
        /// <summary>
        /// Slide timer, null while stopped. Stop disposes it, and Play replaces it with a new one.
        /// </summary>
        private System.Threading.Timer m_timer;
        private UserThumbnailImageLoader m_thumbnailLoader;
        /// <summary>
        /// Set once the loader reports completion. Until then the slide show stops at the last
        /// image instead of wrapping to the first.
        /// </summary>
        private Boolean m_allThumbnailLoaded;
        /// <summary>
        /// Images in load order. The list is only ever appended to, so indexes already shown stay
        /// valid.
        /// </summary>
        private List<ThumbnailImageData> m_thumbnailImages;
        /// <summary>
        /// Index of the image to draw. It is -1 until the first timer tick, and at -1 Owner_Paint
        /// draws nothing.
        /// </summary>
        private Int32 m_thumbnailDataIndex;

        /// <summary>
        /// 指定されたオブジェクトから、<see cref="Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.UserThumbnailImagePreviewItem"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="target"><see cref="Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.MediaObjectBase"/> です。</param>
        /// <exception cref="System.ArgumentNullException">target が null 参照 (Visual Basic では Nothing) です。</exception>
        public UserThumbnailImagePreviewItem(MediaObjectBase target)
        {
            //チェック処理
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }
            //ターゲットオブジェクトをメンバ変数に記憶
            this.m_target = target;

            //スライドショーを行う為のサムネイルリスト作成
            this.m_thumbnailImages = new List<ThumbnailImageData>();

            //ユーザーが指定したサムネイルを読み込むためのサムネイルローダー作成
            this.m_thumbnailLoader = new UserThumbnailImageLoader();
            //サムネイルの読み込み数
            this.m_thumbnailLoader.ImageCount = Int32.MaxValue;
            //サムネイル1件ごとにイベントを発生させる
            this.m_thumbnailLoader.LoaderRaiseEventOnEachImage = true;
            //サムネイル1件読み込み時の処理を登録
            this.m_thumbnailLoader.ImageLoadProgressChanged += this.ThumbnailLoader_ImageLoadProgressChanged;
            //サムネイルロード完了時の処理を登録
            this.m_thumbnailLoader.ImageLoaded += this.ThumbnailLoader_ImageLoaded;
            //サムネイルローダーに対象オブジェクトを登録
            this.m_thumbnailLoader.AddTargets(target);
            //読み込み開始
            this.m_thumbnailLoader.Start();
        }

        #region IDisposable メンバ

        /// <summary>
        /// アンマネージ リソースの解放、または再設定に関連付けられているアプリケーション定義のタスクを実行します。
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Teardown goes in this order: stop the owner painting this item, unhook the
                // loader's events so late images are not added, stop the loader, then dispose the
                // timer.
                this.DetachEventHandler();

                //イベントハンドラの登録を解除する
                this.m_thumbnailLoader.ImageLoadProgressChanged -= this.ThumbnailLoader_ImageLoadProgressChanged;
                this.m_thumbnailLoader.ImageLoaded -= this.ThumbnailLoader_ImageLoaded;

                //読み込みとスライド表示を停止する
                this.m_thumbnailLoader.Stop();

                this.Stop();
            }
        }

        /// <summary>
        /// アプリケーションによって使用されているリソースの解放または解除、リセットに関連付けられているアプリケーション定義のタスクを実行します。
        /// </summary>
        public sealed override void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        /// <summary>
        /// 描画領域である <see cref="System.Windows.Forms.Control"/> を取得または設定します。
        /// </summary>
        /// <exception cref="System.ArgumentNullException">value が null 参照 (Visual Basic では Nothing) です。</exception>
        public override Control Owner
        {
            set
            {
                this.DetachEventHandler();

                base.Owner = value;

                this.AttachEventHandler();
            }
        }

        /// <summary>
        /// 再生を行います。
        /// </summary>
        public override void Play()
        {
            // Any running timer is disposed first, so calling Play again restarts the slide show
            // instead of running two timers.
            this.Stop();

            // The index is reset to -1 because the first tick, due at once (dueTime 0, then every
            // 1000 ms), adds one and so shows image 0.
            this.m_thumbnailDataIndex = -1;

            //再生タイマ起動
            this.m_timer = new System.Threading.Timer(new TimerCallback(this.TimerCallback), null, 0, 1000);
        }

        /// <summary>
        /// 停止を行います。
        /// </summary>
        public override void Stop()
        {
            // The timer is copied to a local so the null check and Dispose act on the same object.
            System.Threading.Timer timer = this.m_timer;

            if (timer != null)
            {
                timer.Dispose();
                this.m_timer = null;
            }
        }

        #region パフォーマンス改善対策

        private void AttachEventHandler()
        {
            if (this.Owner != null)
            {
                if (!this.Owner.IsDisposed)
                {
                    this.Owner.Paint += this.Owner_Paint;
                }
            }
        }

        private void DetachEventHandler()
        {
            if (this.Owner != null)
            {
                this.Owner.Paint -= this.Owner_Paint;
            }
        }

        /// <summary>
        /// The whole control is cleared to its BackColor, and then the current image is drawn under
        /// the lock. With no images or an index of -1, only the clear happens.
        /// </summary>
        private void Owner_Paint(object sender, PaintEventArgs e)
        {
            //描画をクリア
            e.Graphics.Clear(this.Owner.BackColor);

            //サムネイルを描画
            lock (this)
            {
                //現在のインデックスからサムネイル画像取得
                List<ThumbnailImageData> list = this.m_thumbnailImages;

                if (list != null)
                {
                    if (list.Count > 0)
                    {
                        Int32 index = this.m_thumbnailDataIndex;
                        if (index >= 0)
                        {
                            // 現在のインデックスから画像取得
                            ThumbnailImageData imgData = null;
                            Int32 validIndex = index;
                            //インデックスを指定し、サムネイルを取得
                            if (this.m_thumbnailImages.Count > 0)
                            {
                                if (validIndex >= this.m_thumbnailImages.Count)
                                {
                                    // An index past the end is clamped to the last image before
                                    // the list is read.
                                    validIndex = this.m_thumbnailImages.Count - 1;
                                }
                                imgData = this.m_thumbnailImages[validIndex];
                            }
                            //サムネイルを表示
                            Rectangle bounds = new Rectangle(this.Location.X, this.Location.Y, this.DisplaySize.Width, this.DisplaySize.Height);
                            // The bounds are the item's Location and DisplaySize, so the slide is
                            // centred in that area.
                            Rectangle target = GraphicsUtility.GetLettorBoxRectangle(imgData.ActualImage.Size, bounds);
                            e.Graphics.DrawImage(imgData.ActualImage, target);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread every second. It advances the index under the lock and then
        /// refreshes the owner outside it, so the UI thread's Owner_Paint can take the lock while
        /// Invoke waits.
        /// </summary>
        private void TimerCallback(Object state)
        {
            lock (this)
            {
                // 表示できるインデックスをプロパティに記録する
                Int32 thumbnailCount = 0;

                //サムネイル画像リストを取得
                List<ThumbnailImageData> list = this.m_thumbnailImages;
                if (list != null)
                {
                    thumbnailCount = list.Count;
                }

                //1つ分足す
                Int32 nextIndex = this.m_thumbnailDataIndex + 1;
                this.m_thumbnailDataIndex = nextIndex;

                // With three images fully loaded, the index runs 0, 1, 2, 0 and so on. While still
                // loading with two images, it runs 0, 1, 1 until a third arrives, and then the
                // next tick reaches 2. With no images yet the index becomes -1 and nothing is
                // drawn.
                if (nextIndex >= thumbnailCount)
                {
                    if (this.m_allThumbnailLoaded)
                    {
                        // 1周
                        this.m_thumbnailDataIndex = 0;
                    }
                    else
                    {
                        // 最後のところでとまる
                        this.m_thumbnailDataIndex = thumbnailCount - 1;
                    }
                }
            }

            //コントロールを更新しサムネイルをスライドさせる
            if (this.Owner != null)
            {
                if (this.Owner.InvokeRequired)
                {
                    this.Owner.Invoke(new MethodInvoker(this.Owner.Refresh));
                }
                else if (this.Owner.IsHandleCreated)
                {
                    this.Owner.Refresh();
                }
            }
        }

        /// <summary>
        /// サムネイル読み込み進捗のイベントハンドラの処理です。
        /// </summary>
        /// <param name="sender">送信元のオブジェクトです。</param>
        /// <param name="e">サムネイルイメージ読み込み終了イベント発生時の状態を表します。</param>
        private void ThumbnailLoader_ImageLoadProgressChanged(object sender, ThumbnailImageLoaderImageLoadedEventArgs e)
        {
            // Only the first entry of ThumbnailImages is taken, since the loader reports one image
            // per progress event. The lock keeps the append from racing the timer and the paint.
            lock (this)
            {
                //サムネイル画像が作成された場合、リストに追加する
                this.m_thumbnailImages.Add(e.ThumbnailImages[0]);
            }
        }

        /// <summary>
        /// サムネイル読み込み完了のイベントハンドラの処理です。
        /// </summary>
        /// <param name="sender">送信元のオブジェクトです。</param>
        /// <param name="e">サムネイルイメージ読み込み終了イベント発生時の状態を表します。</param>
        private void ThumbnailLoader_ImageLoaded(object sender, ThumbnailImageLoaderImageLoadedEventArgs e)
        {
            // From now on the timer wraps from the last image back to the first.
            lock (this)
            {
                // 全サムネイルの読み込みが終了した
                this.m_allThumbnailLoaded = true;
            }
        }

        #endregion
    }
}
