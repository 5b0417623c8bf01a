/*
 * Shows a borderless popup window with the image file of a photo object, turned according to its
 * Roll value, or a centered red message when no image is loaded. ChangeObject replaces the held
 * bitmap and repaints, OnPaint draws it stretched over the client area, and PhotoSize reports its
 * size. Each time the window becomes visible it is raised to the top without taking focus. From
 * construction until the form closes it follows the skin manager's selected skin, and on close the
 * handler is removed and the bitmap released.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Com.Pelvitia.PC.MediaSurfing2.Core;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	public class PopupPreviewWindow : Form
	{
		private System.ComponentModel.Container components = null;
		private PhotoObject m_photoObject;
		private Bitmap m_originalBitmap;
		
		public PopupPreviewWindow(MediaObjectBase @object)
		{
			try
			{
				InitializeComponent();
				if (DesignMode == false)
					InitializeSkin();

				// A non-PhotoObject argument makes this cast throw, and the catch below disposes
				// the partly built form before rethrowing.
				ChangeObject((PhotoObject)@object);
			}
			catch (Exception)
			{
				Dispose(true);
				throw;
			}
		}

		public PopupPreviewWindow()
		{
			try
			{
				InitializeComponent();
				if (DesignMode == true)
					return;
				InitializeSkin();
			}
			catch (Exception)
			{
				Dispose(true);
				throw;
			}
		}
		
		public PhotoObject Object
		{
			get { return m_photoObject; }
		}
		
		public Size PhotoSize
		{
			get
			{
				var bitmap = m_originalBitmap;
				if (bitmap != null)
					return bitmap.Size;
				else
					return new Size(200, 150); 
			}
		}

		public void ChangeObject(PhotoObject @object)
		{
			m_photoObject = @object;
			// A bitmap is loaded only for a non-null object whose path names an existing file; in
			// every other case any previous bitmap is released and the message is painted.
			if ((@object != null) && (string.IsNullOrEmpty(@object.PhotoInfo.Path) == false) && (System.IO.File.Exists(m_photoObject.PhotoInfo.Path) == true))
			{
				try
				{
					// The old bitmap is released and the field cleared before loading, so if
					// loading fails with ArgumentException the field stays null and the message is
					// painted.
					var oldBitmap = m_originalBitmap;
					if (oldBitmap != null)
					{
						oldBitmap.Dispose();
						m_originalBitmap = null;
					}

					var tempNewBitmap = new Bitmap(m_photoObject.PhotoInfo.Path);
					// Copying into a new Bitmap and disposing the one read from the path stops the
					// image from keeping the file open.
					m_originalBitmap = new Bitmap(tempNewBitmap);
					tempNewBitmap.Dispose();

					// Roll 1, 2 and 3 turn the image 90, 180 and 270 degrees clockwise, and any
					// other value leaves it as loaded; after 90 or 270, PhotoSize reports a
					// 400x300 photo as 300x400.
					switch (m_photoObject.PhotoInfo.Roll)
					{
						case 1:
							m_originalBitmap.RotateFlip(RotateFlipType.Rotate90FlipNone);
							break;
						case 2:
							m_originalBitmap.RotateFlip(RotateFlipType.Rotate180FlipNone);
							break;
						case 3:
							m_originalBitmap.RotateFlip(RotateFlipType.Rotate270FlipNone);
							break;
					}
				}
				catch (ArgumentException)
				{
					// DB には登録されているがファイルシステムとしては壊れている場合は例外発生
				}
			}
			else
			{
				var bitmap = m_originalBitmap;
				if (bitmap != null)
				{
					bitmap.Dispose();
					m_originalBitmap = null;
				}
			}
			Refresh();
		}

		/// <summary>
		/// Returning true lets Show display the popup without taking focus from the active window.
		/// </summary>
		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (m_originalBitmap == null)
			{
				var font = new Font(Font.FontFamily, 20, Font.Style, Font.Unit, 128);
				var brush = new SolidBrush(Color.Red);
				var sf = new StringFormat(StringFormat.GenericDefault);
				sf.Alignment = StringAlignment.Center;
				sf.LineAlignment = StringAlignment.Center;
				using (var resource = new PhotoServiceResources())
				{
					e.Graphics.DrawString(resource.GetString("ImageFileNotExistMessage"), font, brush, ClientRectangle, sf);
				}
			}
			else
			{
				// The image is stretched to the whole client area whatever its aspect ratio.
				e.Graphics.DrawImage(m_originalBitmap, ClientRectangle);
			}
		}

		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			var oldBitmap = m_originalBitmap;
			if (oldBitmap != null)
				oldBitmap.Dispose();
			UninitializeSkin();
			base.OnFormClosed(e);
		}

		protected override void OnVisibleChanged(EventArgs e)
		{
			if (Visible == true)
			{
				// With these flags, position, size and activation stay unchanged, so the call only
				// brings the window to the top of the Z order.
				WindowNativeMethods.SetWindowPos(Handle, WindowNativeMethods.HWND_TOP, 0, 0, 0, 0, WindowNativeMethods.SWP_NOACTIVATE | WindowNativeMethods.SWP_NOMOVE | WindowNativeMethods.SWP_NOSIZE);
			}

			base.OnVisibleChanged(e);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (components != null)
						components.Dispose();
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

		private void InitializeComponent()
		{
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(PopupPreviewWindow));
			SuspendLayout();
			AutoScaleMode = AutoScaleMode.None;
			BackColor = SystemColors.Control;
			resources.ApplyResources(this, "$this");
			ControlBox = false;
			DoubleBuffered = true;
			FormBorderStyle = FormBorderStyle.None;
			Name = "PopupPreviewWindow";
			ShowIcon = false;
			ShowInTaskbar = false;
			ResumeLayout(false);
		}

		#region スキン関連

		private void InitializeSkin()
		{
			SkinManager.Instance.SelectedSkinChanged += new EventHandler(SkinManager_SelectedSkinChanged);
			SetSkin(SkinManager.Instance.SelectedSkin);
		}

		private void SetSkin(SkinInfo skinInfo)
		{
			var rm = new SkinResourceManager(typeof(PopupPreviewWindow), skinInfo.SkinAssembly);
			SuspendLayout();
			rm.ApplyResources(this, "$this");
			ResumeLayout(false);
		}

		private void SkinManager_SelectedSkinChanged(object sender, EventArgs e)
		{
			SetSkin(SkinManager.Instance.SelectedSkin);
			// Invalidate followed by Update repaints at once with the new skin resources.
			Invalidate();
			Update();
		}

		private void UninitializeSkin()
		{
			// A new delegate for the same method and instance compares equal, so this removes the
			// handler added in InitializeSkin.
			SkinManager.Instance.SelectedSkinChanged -= new EventHandler(SkinManager_SelectedSkinChanged);
		}
		
		#endregion
	}
}
