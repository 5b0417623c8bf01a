/*
 * Loads a photo's stored thumbnail file into a bitmap, rotates it by the photo's Roll value, and
 * reports the result through the base class's loaded or failed events. IsSupportedObject gates
 * LoadThumbnailImage, so an object that is not a PhotoObject, has no thumbnail path, or whose file
 * is absent is reported as a failure instead of being loaded. The container constructor registers
 * the loader with a container and disposes the base if that registration throws.
 */
using System.IO;
using System.Drawing;
using System.ComponentModel;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// サムネイル画像の読み込みをおこなうクラスです。
    /// 読み込みスレッドごとにPhotoThumbnailImageLoaderを持つことを想定しています。
    /// </summary>
    /// <history>
    ///  <create> 2010/05/07 </create>
    /// </history>
    public class PhotoThumbnailImageLoader : ThumbnailImageLoaderBase
    {
        /// <summary>
        /// 必要なデザイナー変数です。
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <param name="container">コンテナ</param>
        /// <history>
        ///  <create> 2010/05/07 </create>
        /// </history>
        public PhotoThumbnailImageLoader(IContainer container)
        {
            // validate becomes true only after container.Add returns. If Add throws, the finally
            // block disposes the base before the exception leaves the constructor.
            bool validate = false;

            try
            {
                container.Add(this);
                validate = true;
            }
            finally
            {
                if (!validate)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// 初期化します。
        /// </summary>
        /// <history>
        ///  <create> 2010/05/07 </create>
        /// </history>
        public PhotoThumbnailImageLoader()
        {
        }

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <history>
        ///  <create> 2010/05/05 </create>
        /// </history>
        private void ReleaseResource()
        {
            // Disposes the container once and clears the field, so a second call does nothing.
            if (components != null)
            {
                components.Dispose();
                components = null;
            }
        }

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
        }

        #endregion

        /// <summary>
        /// このクラスのインスタンスが動作可能であることを示す論理値を取得します。
        /// </summary>
        /// <history>
        ///  <create> 2010/05/09 </create>
        /// </history>
        public override bool CanWork
        {
            get
            {
                // Always reports the loader as usable. Per-object problems show up only through
                // IsSupportedObject or the failure event.
                return true;
            }
        }

        /// <summary>
        /// このクラスのインスタンスが指定したメディアオブジェクトに対応しているか判断します。
        /// あくまで判定を行うためだけの処理であるため、これの呼び出し結果が true でも、LoadThumbnailImage()が失敗することもあります。
        /// </summary>
        /// <returns>判定結果の論理値。</returns>
        /// <history>
        ///  <create> 2010/05/07 </create>
        /// </history>
        public override bool IsSupportedObject(MediaObjectBase target)
        {
            PhotoObject item = target as PhotoObject;
            if (item == null)
            {
                return false;
            }

            // A null or empty path is rejected before File.Exists is called.
            if (string.IsNullOrEmpty(item.PhotoInfo.ThumbPath))
            {
                return false;
            }
            
            // File.Exists returns false both for a missing file and for a path it cannot access,
            // so both count as unsupported.
            return System.IO.File.Exists(item.PhotoInfo.ThumbPath);
        }

        /// <summary>
        /// 特定のサムネイル画像を読み込みます。
        /// </summary>
        /// <param name="target">操作対象のオブジェクト。</param>
        /// <param name="state">カスタムデータ。このクラスではスレッドインスタンスが設定されています。</param>
        /// <history>
        ///  <create> 2010/05/07 </create>
        /// </history>
        protected override void LoadThumbnailImage(MediaObjectBase target, object state)
        {
            // Support is checked again at load time, so a missing file raises the failure event
            // instead of an exception from the Bitmap constructor.
            if (!IsSupportedObject(target))
            {
                OnImageLoadFailed(new ThumbnailImageLoaderImageLoadedEventArgs(this, target));
                return;
            }

            PhotoObject item = target as PhotoObject;
            Bitmap thumbnailBitmap;

            // The image is copied into a new Bitmap and the one built from the path is disposed. A
            // bitmap built from a file path keeps that file locked while it lives, so this
            // releases the thumbnail file.
            using (Bitmap img = new Bitmap(item.PhotoInfo.ThumbPath))
            {
                thumbnailBitmap = new Bitmap(img);
            }

            // 回転情報が記録されていればローテートする
            int roll = item.PhotoInfo.Roll;
            RotateFlipType? rotFlipType = null;
            // Roll values 1, 2 and 3 rotate the image clockwise by 90, 180 and 270 degrees. Any
            // other value, including 0, leaves the image as stored.
            switch (roll)
            {
                case 1:
                    rotFlipType = RotateFlipType.Rotate90FlipNone;
                    break;
                case 2:
                    rotFlipType = RotateFlipType.Rotate180FlipNone;
                    break;
                case 3:
                    rotFlipType = RotateFlipType.Rotate270FlipNone;
                    break;
                default:
                    break;
            }

            if (rotFlipType != null)
            {
                thumbnailBitmap.RotateFlip((RotateFlipType)rotFlipType);
            }

            // The rotated copy is passed to the loaded event inside ThumbnailImageData.
            OnImageLoaded(new ThumbnailImageLoaderImageLoadedEventArgs(this, target, new ThumbnailImageData(thumbnailBitmap)));
        }

        /// <summary>
        /// リソースのDispose処理を行います。
        /// </summary>
        /// <param name="disposing">論理値。空解放時にはfalse。</param>
        /// <history>
        ///  <create> 2010/05/05 </create>
        /// </history>
        protected override void Dispose(bool disposing)
        {
            // On explicit disposal, the finally block calls the base dispose even if releasing the
            // components throws. Disposal with false skips the components and goes straight to the
            // base.
            if (disposing)
            {
                try
                {
                    ReleaseResource();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
