/*
 * Draws the target's current thumbnail, letterboxed in the item's display area, on the owner
 * control. The item holds no image of its own: every Paint reads m_target.ThumbnailImage. The
 * constructor subscribes to the target's MyImageLoader, so each ImageLoaded event refreshes the
 * owner and the newly loaded thumbnail appears. Setting Owner moves the Paint handler to the new
 * control. Dispose removes both subscriptions, which otherwise keep this item referenced by the
 * loader and the control.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    /// <summary>
    /// サムネイルの内容をプレビューするためのプレビューアイテムを表すクラスです。
    /// </summary>
    public class ThumbnailImagePreviewItem : PropertyWindowPreviewItem, IDisposable
    {
        /// <summary>
        /// Media object whose thumbnail and loader are used; it is set once in the constructor and
        /// is never null afterwards.
        /// </summary>
        private MediaObjectBase m_target;

        /// <summary>
        /// 指定されたオブジェクトから、<see cref="Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.ThumbnailImagePreviewItem"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="target"><see cref="Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.MediaObjectBase"/> です。</param>
        /// <exception cref="System.ArgumentNullException">target が null 参照 (Visual Basic では Nothing) です。</exception>
        public ThumbnailImagePreviewItem(MediaObjectBase target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            this.m_target = target;

            // The subscription is made at construction; while Owner is still null, the handler
            // ignores ImageLoaded events.
            this.AttachThumbnailLoaderEventHandler();
        }

        #region IDisposable メンバ

        /// <summary>
        /// アンマネージ リソースの解放、または再設定に関連付けられているアプリケーション定義のタスクを実行します。
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Loader events are unhooked first, so no refresh is started for a disposed item,
                // and then the owner's Paint handler is removed.
                this.DetachThumbnailLoaderEventHandler();              
                
                this.DetachEventHandler();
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
                // The old control is unhooked, the owner is changed, and the new control is hooked
                // unless it is null or disposed.
                this.DetachEventHandler();

                base.Owner = value;

                this.AttachEventHandler();
            }
        }

        /// <summary>
        /// サムネイル表示プレビューアイテムのファクトリメソッドです
        /// </summary>
        /// <param name="target">プロパティウィンドウのターゲットです。</param>
        /// <returns>サムネイル表示プレビューアイテムです。</returns>
        public static PropertyWindowPreviewItem ProvideThumbnailImagePreviewItem(MediaObjectBase target)
        {
            return new ThumbnailImagePreviewItem(target);
        }

        /// <summary>
        /// 再生を行います。
        /// </summary>
        public override void Play()
        {
            if (this.Owner != null)
            {
                // Off the UI thread the refresh is marshalled with Invoke; without a window handle
                // there is nothing to repaint.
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

        private void Owner_Paint(object sender, PaintEventArgs e)
        {
            // Nothing is drawn until the target has a thumbnail. The image belongs to the target
            // and is not disposed here.
            if (this.m_target.ThumbnailImage != null)
            {
                Rectangle bounds = new Rectangle(this.Location.X, this.Location.Y, this.DisplaySize.Width, this.DisplaySize.Height);
                Rectangle target = GraphicsUtility.GetLettorBoxRectangle(this.m_target.ThumbnailImage.ActualImage.Size, bounds);
                e.Graphics.DrawImage(this.m_target.ThumbnailImage.ActualImage, target);
            }
        }

        private void AttachThumbnailLoaderEventHandler()
        {
            if (this.m_target != null)
            {
                this.m_target.MyImageLoader.ImageLoaded += this.ThumbnailImageLoader_ImageLoaded;
            }
        }

        private void DetachThumbnailLoaderEventHandler()
        {
            if (this.m_target != null)
            {
                this.m_target.MyImageLoader.ImageLoaded -= this.ThumbnailImageLoader_ImageLoaded;
            }
        }

        /// <summary>
        /// The owner is refreshed on every ImageLoaded raised by the target's loader, without
        /// looking at the event arguments. The repaint then picks up whatever ThumbnailImage the
        /// target has at that moment.
        /// </summary>
        private void ThumbnailImageLoader_ImageLoaded(object sender, ThumbnailImageLoaderImageLoadedEventArgs e)
        {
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

        #endregion
    }
}
