/*
 * Renders the given grid item once into an off-screen bitmap when this borderless window loads,
 * and shows it in a docked, stretched picture box without taking focus. OnLoad first calls
 * ChangeItemData, which swaps the item's thumbnail for the rotated full photo read from disk. The
 * item's presenter then draws into a bitmap the size of the window, and OnLoad overlays the
 * shooting time, file name and EXIF title in the caption area. RestoreItemData then puts back the
 * thumbnail, the caption text and the caption visibility. The bitmap is kept until OnFormClosed
 * disposes it.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;


namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	///   自動サーフィン中にフルスクリーンで描画されるウィンドウを表します。
	/// </summary>
	public class AutoSurfingFinalWindow:Form
	{
		private PictureBox PhotoPictureBox;
		/// <summary>
		///   アプリケーションに関連するすべてのリソースをクリーンアップします。
		/// </summary>
		private System.ComponentModel.Container components;

		/// <summary>
		/// Window-sized 24-bit image drawn once in OnLoad, shown by PhotoPictureBox and disposed in
		/// OnFormClosed.
		/// </summary>
		private Bitmap m_bitmap;
		/// <summary>
		/// Set by the public constructor, which rejects null; the private constructor leaves it
		/// null.
		/// </summary>
		private GridView3DItem m_item;
		private double m_itemMagnificationRatio;
		/// <summary>
		/// Thumbnail data the item held before ChangeItemData replaced it; RestoreItemData writes
		/// it back.
		/// </summary>
		private ThumbnailImageData m_thumbnailDataBackup;
		/// <summary>
		/// Caption text and HideCaption flag captured in ChangeItemData so that RestoreItemData can
		/// reset them after presenting.
		/// </summary>
		private string m_captionBackup;
		private bool m_hideCaptionBackup;

		/// <summary>
		/// 指定されたグリッドビュー3Dアイテムと倍率で自動サーフィン終了時に描画されるウィンドウのクラスの
		/// 新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="item">
		///   自動サーフィン中に最後にフォーカスされたアイテム。
		/// </param>
		/// <param name="itemMagnificationRatio">
		///   自動サーフィン中に最後にフォーカスされたアイテムの倍率。
		/// </param>
		public AutoSurfingFinalWindow(GridView3DItem item ,double itemMagnificationRatio)
		{
			// Stays false until every step has run, so the finally block can tell an exception
			// from normal completion.
			bool doInitSuccess = false;

			try
			{
				if ( item == null )
				{
					// Thrown inside the try, so the finally block also disposes the half-built
					// form.
					throw new ArgumentNullException("item");
				}
				this.m_item = item;
				this.m_itemMagnificationRatio = itemMagnificationRatio;
				//
				// Windows フォーム デザイナ サポートに必要です。
				//
				InitializeComponent();
				doInitSuccess = true;
			}
			finally
			{
				// On failure the exception still propagates after Dispose(true) releases whatever
				// was created.
				if ( !doInitSuccess )
				{
					// 任意の初期化処理で例外が発生した場合は、
					// ネイティブ リソースを解放する可能性があるため、Dispose を呼び出す。
					Dispose(true);
				}
			}
		}

		/// <summary>
		/// Parameterless constructor for designer support; m_item stays null.
		/// </summary>
		private AutoSurfingFinalWindow()
		{
			bool doInitSuccess = false;

			try
			{
				//
				// Windows フォーム デザイナ サポートに必要です。
				//
				InitializeComponent();
				doInitSuccess = true;
			}
			finally
			{
				if ( !doInitSuccess )
				{
					// 任意の初期化処理で例外が発生した場合は、
					// ネイティブ リソースを解放する可能性があるため、Dispose を呼び出す。
					Dispose(true);
				}
			}
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		private void DoDispose()
		{
			System.ComponentModel.Container components = this.components;
			if( components != null )
			{
				components.Dispose();
			}
		}

		/// <summary>
		/// フォームの表示時にフォーカスを与えないで、フォームを表示するかどうかを示す値を取得します。
		/// </summary>
		protected override bool ShowWithoutActivation
		{
			// Returning true lets the window appear without taking activation from the window that
			// is active.
			get { return true; }
		}

		/// <summary>
		///   フォームが最初に表示する直前に発生します。
		/// </summary>
		/// <param name="e">イベント データを格納している EventArgs</param>
		protected override void OnLoad(EventArgs e)
		{
			// Must run before drawing, so that the presenter sees the full-size photo instead of
			// the thumbnail.
			this.ChangeItemData();
			// Sized to the window at load time; later resizes only stretch this image in the
			// picture box.
			Bitmap bitmap = new Bitmap(this.Width,this.Height,PixelFormat.Format24bppRgb);

			this.m_bitmap = bitmap;
			Graphics graphics = Graphics.FromImage(bitmap);
			using ( ImageAttributes imageAttributes = new ImageAttributes() )
			{
				imageAttributes.SetColorMatrix(this.m_item.ColorMatrix);
				Rectangle z = new Rectangle(0,0,this.m_bitmap.Width,this.m_bitmap.Height);
				// The target rectangle covers the whole bitmap, and the same color matrix goes
				// both into the attributes and into the args.
				ItemPresentArgs presentArgs = new ItemPresentArgs(this.m_item,graphics,z,imageAttributes,this.m_item.ColorMatrix,this.m_itemMagnificationRatio);

				this.m_item.Presenter.Present(presentArgs);

				PhotoObject photoObject = this.m_item.MediaObject as PhotoObject;
				// Caption lines are drawn only for photos whose file still exists; other items
				// keep just what the presenter drew.
				if ( photoObject != null && !String.IsNullOrEmpty(photoObject.PhotoInfo.Path) && File.Exists(photoObject.PhotoInfo.Path) )
				{
					try
					{
						// Errors of the caught types from reading the file or EXIF skip the
						// remaining caption lines without failing the load.
						Exif exif = new Exif(photoObject.PhotoInfo.Path);
						Rectangle captionRectangle = this.m_item.Presenter.GetCaptionRectangle(presentArgs);
						Brush captionBrush = this.m_item.Presenter.GetCaptionBrush(presentArgs);
						Rectangle rectangle = new Rectangle(captionRectangle.Left,captionRectangle.Top,captionRectangle.Width,this.m_item.Presenter.CaptionFont.Height);

						int iExifHeight = this.m_item.Presenter.CaptionFont.Height * 3 / 2;
						rectangle.Offset(0,captionRectangle.Height / 2 - iExifHeight);

						// 撮影日時
						StringFormat stringFormat = this.m_item.Presenter.CaptionFormat;

						DateTime dateTime = photoObject.PhotoInfo.PhotographingDateTime;
						String strDateTime = dateTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat);

						graphics.DrawString(strDateTime, this.m_item.Presenter.CaptionFont, captionBrush, rectangle, stringFormat);
						// Set after the date line, so the file name is shortened with a path-style
						// ellipsis when it does not fit.
						stringFormat.Trimming = StringTrimming.EllipsisPath;
						rectangle.Offset(0, this.m_item.Presenter.CaptionFont.Height);

						// ファイル名
						String strCaption_FileName = Path.GetFileName(photoObject.PhotoInfo.Path);

						graphics.DrawString(strCaption_FileName, this.m_item.Presenter.CaptionFont, captionBrush, rectangle, stringFormat);
						// The EXIF title line is trimmed at a character boundary instead.
						stringFormat.Trimming = StringTrimming.EllipsisCharacter;
						rectangle.Offset(0, this.m_item.Presenter.CaptionFont.Height);

						// EXIF
						String strCaption_EXIF = exif.Title;

						graphics.DrawString(strCaption_EXIF, this.m_item.Presenter.CaptionFont, captionBrush, rectangle, stringFormat);
					}
					catch ( ArgumentException )
					{
					}
					catch ( IOException )
					{
					}
					catch ( NotSupportedException )
					{
					}
					catch ( System.Security.SecurityException )
					{
					}
					catch ( UnauthorizedAccessException )
					{
					}
				}
				if ( graphics != null )
				{
					graphics.Dispose();
				}
				// Runs only after all drawing is done, because both the presenter and the caption
				// code read the item's swapped data.
				this.RestoreItemData();
				// The image is assigned only once it is complete, and before base.OnLoad raises
				// Load.
				this.PhotoPictureBox.Image = this.m_bitmap;
				base.OnLoad(e);
			}
		}

		/// <summary>
		///   イベントの発生時に、フォームが閉じられた後に発生します。
		/// </summary>
		/// <param name="e">イベント データを格納している EventArgs</param>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			Bitmap bitmap = this.m_bitmap;
			if ( bitmap != null )
			{
				bitmap.Dispose();
			}
			base.OnFormClosed(e);
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.PhotoPictureBox = new PictureBox();
			((ISupportInitialize)this.PhotoPictureBox).BeginInit();
			base.SuspendLayout();
			this.PhotoPictureBox.BackColor = Color.Transparent;
			this.PhotoPictureBox.Dock = DockStyle.Fill;
			this.PhotoPictureBox.Location = new Point(0,0);
			this.PhotoPictureBox.Margin = new Padding(0);
			this.PhotoPictureBox.Name = "PhotoPictureBox";
			this.PhotoPictureBox.Size = new Size(466,412);
			this.PhotoPictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
			this.PhotoPictureBox.TabIndex = 0;
			this.PhotoPictureBox.TabStop = false;
			base.AutoScaleDimensions = new SizeF(6f,12f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.BackColor = SystemColors.Control;
			Size size = new Size(466,412);
			base.ClientSize = size;
			base.ControlBox = false;
			base.Controls.Add(this.PhotoPictureBox);
			base.FormBorderStyle = FormBorderStyle.None;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.MinimumSize = new Size(1,1);
			base.Name = "AutoSurfingFinalWindow";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			base.StartPosition = FormStartPosition.Manual;
			((ISupportInitialize)this.PhotoPictureBox).EndInit();
			base.ResumeLayout(false);
		}

		/// <summary>
		/// Draws m_bitmap into the rectangle that GraphicsUtility computes from the bitmap size and
		/// the picture box client area; it does nothing before OnLoad creates the bitmap.
		/// </summary>
		private void PhotoPictureBox_Paint(object sender,PaintEventArgs e)
		{
			if ( this.m_bitmap != null )
			{
				Rectangle lettorBoxRectangle = GraphicsUtility.GetLettorBoxRectangle(this.m_bitmap.Size,this.PhotoPictureBox.ClientRectangle);
				e.Graphics.DrawImage(this.m_bitmap,lettorBoxRectangle);
			}
		}

		private void ChangeItemData()
		{
			GridView3DItem item = this.m_item;
			if ( item != null )
			{
				// Saved before the thumbnail is touched; this method does not change them, but
				// RestoreItemData writes them back after presenting.
				this.m_captionBackup = item.MediaObject.CaptionText;
				this.m_hideCaptionBackup = this.m_item.MediaObject.HideCaption;
				Bitmap bitmap = null;
				try
				{
					PhotoObject photoObject = this.m_item.MediaObject as PhotoObject;
					if ( photoObject != null && !String.IsNullOrEmpty(photoObject.PhotoInfo.Path) && File.Exists(photoObject.PhotoInfo.Path) )
					{
						bitmap = new Bitmap(photoObject.PhotoInfo.Path);
						// 撮影時の回転情報を考慮する
						short num = (short)(photoObject.PhotoInfo.Roll % 4);
						// Roll % 4 keeps the sign of Roll, so negative results are shifted into
						// 0..3: Roll −1 gives −1 and then 3, a 270° turn; Roll 5 gives 1, a 90°
						// turn; 0 leaves the image as it is.
						if ( num < 0 )
						{
							num += 4;
						}
						if ( num == 1 )
						{
							bitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
						}
						else if ( num == 2 )
						{
							bitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
						}
						else if ( num == 3 )
						{
							bitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
						}
					}
				}
				catch ( ArithmeticException )
				{
				}
				catch ( ArgumentException )
				{
				}
				// When no bitmap was loaded, ThumbnailImageData.Null is swapped in instead.
				ThumbnailImageData thumbnailImageData = ThumbnailImageData.Null;
				if ( bitmap != null )
				{
					thumbnailImageData = new ThumbnailImageData(bitmap);
				}
				// The call returns the previous data, which is kept as the backup that
				// RestoreItemData puts back.
				this.m_thumbnailDataBackup = this.m_item.MediaObject.SetThumbnailImageDataWithoutReleaseOldData(thumbnailImageData);
			}
		}

		private void RestoreItemData()
		{
			GridView3DItem item = this.m_item;
			if ( item != null )
			{
				// Must follow an earlier ChangeItemData, whose backups it writes back.
				item.MediaObject.ThumbnailImage = this.m_thumbnailDataBackup;

				this.m_item.MediaObject.CaptionText = this.m_captionBackup;
				this.m_item.MediaObject.HideCaption = this.m_hideCaptionBackup;
			}
		}

		/// <summary>
		/// 使用されているリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected override void Dispose( bool disposing )
		{
			if ( disposing )
			{
				try
				{
					// マネージ リソース解放
					this.DoDispose();
				}
				finally
				{
					// Runs in finally, so base cleanup happens even if disposing the components
					// throws.
					base.Dispose(true);
				}
			}
			else
			{
				// Finalizer path: only base cleanup, with no managed components.
				base.Dispose(false);
			}
			return;
		}
	}
}
