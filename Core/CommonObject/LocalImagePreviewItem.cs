/*
 * Shows a local image file, optionally turned in quarter steps, letterboxed inside the item's
 * display area on an owner control. The constructor reads the file once into m_bitmap. Setting
 * Owner moves the Paint subscription to the new control, and Play or a changed Rotate forces a
 * repaint. Each Paint clones the stored bitmap, rotates the clone and draws it through
 * GraphicsUtility.GetLettorBoxRectangle, so m_bitmap keeps its original orientation. Dispose
 * unhooks Paint and frees the bitmap.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    /// <summary>
    /// ローカルフォルダー内の画像をプレビューするためのプレビューアイテムを表すクラスです。
    /// </summary>
    public class LocalImagePreviewItem : PropertyWindowPreviewItem, IDisposable
    {
        /// <summary>
        /// Decoded image owned by this item and freed in Dispose.
        /// </summary>
        private Bitmap m_bitmap;
        /// <summary>
        /// Quarter-turn count read by Owner_Paint: 0–3 map to 0°, 90°, 180° and 270° clockwise, and
        /// any other value draws the image unrotated.
        /// </summary>
        private Int16 m_rotate;

        /// <summary>
        /// 指定されたオブジェクトから、<see cref="Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.LocalImagePreviewItem"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="target"><see cref="Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.MediaObjectBase"/> です。</param>
        /// <exception cref="System.ArgumentNullException">target が null 参照 (Visual Basic では Nothing) です。</exception>
        public LocalImagePreviewItem(MediaObjectBase target)
        {
            if (target == null)
            {
                throw new ArgumentNullException("target");
            }

            String path = target.PathText;

            // A missing file or empty path is not an error: the item is created with a null bitmap
            // and paints nothing.
            if (!String.IsNullOrEmpty(path) && File.Exists(path))
            {
                // Copying into a new Bitmap and disposing the one built from the path releases the
                // file, which GDI+ keeps locked while a Bitmap loaded from it is alive.
                using (Bitmap bitmap = new Bitmap(path))
                {
                    this.m_bitmap = new Bitmap(bitmap);
                }
            }
            else
            {
                this.m_bitmap = null;
            }
        }

        #region IDisposable メンバ

        /// <summary>
        /// アンマネージ リソースの解放、または再設定に関連付けられているアプリケーション定義のタスクを実行します。
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Paint is unhooked first, so later repaints of the owner no longer reach this
                // item once the bitmap is gone.
                this.DetachEventHandler();

                if (this.m_bitmap != null)
                {
                    this.m_bitmap.Dispose();
                    this.m_bitmap = null;
                }
            }
        }

        /// <summary>
        /// アプリケーションによって使用されているリソースの解放または解除、リセットに関連付けられているアプリケーション定義のタスクを実行します。
        /// </summary>
        public sealed override void Dispose()
        {
            Dispose(true);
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
                // Detaching before base.Owner changes removes the handler from the old control,
                // and attaching afterwards hooks the new one, so only the current owner paints
                // this item. A null or already disposed control gets no handler.
                this.DetachEventHandler();

                base.Owner = value;

                this.AttachEventHandler();
            }
        }

        /// <summary>
        /// 回転値を取得または設定します。
        /// </summary>
        public override Int16 Rotate
        {
            get
            {
                return this.m_rotate;
            }
            set
            {
                // The owner repaints only when the value actually changes, and Owner_Paint reads
                // m_rotate at paint time.
                if (this.m_rotate != value)
                {
                    this.m_rotate = value;

                    this.Play();
                }
            }
        }

        /// <summary>
        /// ローカルフォルダー内の画像プレビューアイテムのファクトリメソッドです
        /// </summary>
        /// <param name="target">プロパティウィンドウのターゲットです。</param>
        /// <returns>ローカルフォルダー内の画像プレビューアイテムです。</returns>
        public static PropertyWindowPreviewItem ProvideLocalImagePreviewItem(MediaObjectBase target)
        {
            return new LocalImagePreviewItem(target);
        }

        /// <summary>
        /// 再生を行います。
        /// </summary>
        public override void Play()
        {
            if (this.Owner != null)
            {
                // Refresh must run on the control's thread, so calls from other threads are
                // marshalled with Invoke, which waits until it finishes. Without a window handle
                // nothing is refreshed.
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
            Bitmap bmp = this.m_bitmap;
            if (bmp != null)
            {
                Rectangle rec = new Rectangle(0, 0, this.m_bitmap.Width, bmp.Height);
                // The work is done on a clone so that RotateFlip does not turn the stored bitmap
                // again on every paint.
                Bitmap clone = this.m_bitmap.Clone(rec, this.m_bitmap.PixelFormat);
                if (clone != null)
                {
                    RotateFlipType rotateFlip = RotateFlipType.RotateNoneFlipNone;

                    switch (this.m_rotate)
                    {
                        case 0:
                            rotateFlip = RotateFlipType.RotateNoneFlipNone;
                            break;
                        case 1:
                            rotateFlip = RotateFlipType.Rotate90FlipNone;
                            break;
                        case 2:
                            rotateFlip = RotateFlipType.Rotate180FlipNone;
                            break;
                        case 3:
                            rotateFlip = RotateFlipType.Rotate270FlipNone;
                            break;
                    }

                    clone.RotateFlip(rotateFlip);

                    // The bounds come from the item's Location and DisplaySize, so the image is
                    // centred in that area rather than in the whole control.
                    Rectangle bounds = new Rectangle(this.Location.X, this.Location.Y, this.DisplaySize.Width, this.DisplaySize.Height);
                    Rectangle target = GraphicsUtility.GetLettorBoxRectangle(clone.Size, bounds);
                    e.Graphics.DrawImage(clone, target);

                    // Only the clone is freed after each paint; m_bitmap stays for the next one.
                    clone.Dispose();
                }
            }
        }

        #endregion
    }
}
