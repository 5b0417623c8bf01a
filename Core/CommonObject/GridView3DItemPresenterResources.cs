/*
 * Loads and caches the colors and bitmaps used to draw a 3D grid item, all read by name through
 * one ResourceTypeBase helper. One shared instance is created on first use of Resources, and each
 * static getter fills its own cache on that instance the first time it is asked, under the same
 * s_syncObj lock. The two background images are cached for one size only and are rebuilt when a
 * different size is requested. Refresh drops the instance so the next call builds a new one and
 * reloads everything. Enum values serve directly as array indexes, so each enum must stay a
 * 0-based run with a matching name in its Create method.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
	/// <summary>
	/// Represents a set of the resources that is used as the appearance of
	/// the item as a <see cref="MediaObjectListView3DItemPresenter"/>.
	/// </summary>
	public class GridView3DItemPresenterResources : IDisposable
	{
		#region SingletonPattern

		/// <summary>
		/// Private so that instances are only made through Resources; the helper is ready before
		/// any Create method runs.
		/// </summary>
		private GridView3DItemPresenterResources ()
		{
			m_helper = new ResourceTypeBase (typeof (GridView3DItemPresenterResources), true);
		}

		#endregion

		#region Definition of inner object

		/// <summary>
		/// Values 0 to 7 index m_colors, which CreateColors sizes from the member count, so a new
		/// member needs the next free value and a name line in CreateColors.
		/// </summary>
		public enum ColorType
		{
			Selected = 7,
			ThumbnailImageBorderRight = 6,
			ThumbnailImageBorderBottom = 5,
			ThumbnailImageBorderLeft = 4,
			ThumbnailImageBorderTop = 3,
			CaptionText = 2,
			SelectedItemBorder = 1,
			NormalItemBorder = 0
		}

		public enum DecorationType
		{
			Bottom = 1,
			Top = 0
		}

		/// <summary>
		/// Values 0 to 5 index the array built by CreateStatusIconImages; the same rule as
		/// ColorType applies.
		/// </summary>
		public enum StatusType
		{
			Network = 5,
			Focus = 4,
			Favorite = 3,
			Warning = 2,
			Special = 1,
			CommandTarget = 0
		}

		#endregion

		#region Field

		private ResourceTypeBase m_helper;
		private Bitmap[] m_itemDecorationImages;
		private Color[] m_colors;
		/// <summary>
		/// Holds one image for the last requested size; it is disposed and replaced when a call
		/// asks for another size.
		/// </summary>
		private Bitmap m_itemBackgroundImage;
		private Bitmap[] m_statusIcomImages;
		private Bitmap m_statusBarBackgroundImage;

		#endregion
		#region static Field

		/// <summary>
		/// Null until Resources is first read, and set back to null by Refresh.
		/// </summary>
		private static GridView3DItemPresenterResources s_resources = null;
		/// <summary>
		/// One lock guards creation of the instance, every lazy cache and Refresh, so they never
		/// run at the same time.
		/// </summary>
		private static object s_syncObj = new object ();

		#endregion

		#region IDisposable

		private void Finish ()
		{
			if (m_helper != null)
			{
				m_helper.Dispose ();
			}

			m_helper = null;
		}

		#endregion

		#region Property

		public static GridView3DItemPresenterResources Resources
		{
			get
			{
				// The outer check skips the lock once the instance exists; the inner check stops a
				// second thread that waited on the lock from creating another one.
				if (s_resources == null)
				{
					System.Threading.Monitor.Enter (s_syncObj);
					try
					{
						if (s_resources == null)
						{
							s_resources = new GridView3DItemPresenterResources ();
						}
					}
					finally
					{
						System.Threading.Monitor.Exit (s_syncObj);
					}
				}

				return s_resources;
			}
		}

		public ResourceTypeBase Helper
		{
			get { return m_helper; }
		}

		#endregion

		#region Public Method
		#region static Method

		/// <summary>
		/// create the image to be displayed in the header or the footer.
		/// </summary>
		/// <param name="type">Specifies the type of image.</param>
		/// <returns>The image.</returns>
		public static Bitmap GetItemDecorationImage (DecorationType type)
		{
			if (Resources.m_itemDecorationImages == null)
			{
				System.Threading.Monitor.Enter (s_syncObj);
				try
				{
					if (Resources.m_itemDecorationImages == null)
					{
						Resources.m_itemDecorationImages = Resources.CreateItemDecorationImages ();
					}
				}
				finally
				{
					System.Threading.Monitor.Exit (s_syncObj);
				}
			}

			// The enum value is the index, so Top (0) returns the image loaded as
			// "ItemDecorationTop".
			return Resources.m_itemDecorationImages[(int) type];
		}

		/// <summary>
		/// Get color.
		/// </summary>
		/// <param name="type">Specifies the color.</param>
		public static Color GetColor (ColorType type)
		{
			if (Resources.m_colors == null)
			{
				System.Threading.Monitor.Enter (s_syncObj);
				try
				{
					if (Resources.m_colors == null)
					{
						Resources.m_colors = Resources.CreateColors ();
					}
				}
				finally
				{
					System.Threading.Monitor.Exit (s_syncObj);
				}
			}

			return Resources.m_colors[(int) type];
		}

		/// <summary>
		/// create the image to be displayed as a item backgound.
		/// </summary>
		/// <param name="bounds">size of item.</param>
		/// <param name="drawRatio">the ratio that draws with this resources.</param>
		/// <returns>thr image.</returns>
		public static Bitmap GetItemBackgroundImage (Rectangle bounds, double drawRatio)
		{
			// Only the size is compared, so a call with the same size but a different drawRatio
			// gets the image built with the earlier ratio. For example, a cached 100x80 image and
			// a request for 120x80 make the old one disposed and a new one built.
			if (Resources.m_itemBackgroundImage == null || bounds.Size != Resources.m_itemBackgroundImage.Size)
			{
				System.Threading.Monitor.Enter (s_syncObj);
				try
				{
					if (Resources.m_itemBackgroundImage == null || bounds.Size != Resources.m_itemBackgroundImage.Size)
					{
						if (Resources.m_itemBackgroundImage != null)
						{
							Resources.m_itemBackgroundImage.Dispose ();
							Resources.m_itemBackgroundImage = null;
						}

						Resources.m_itemBackgroundImage = Resources.CreateItemBackgroundImage (bounds, drawRatio);
					}
				}
				finally
				{
					System.Threading.Monitor.Exit (s_syncObj);
				}
			}

			// The returned bitmap stays in the cache and is disposed here on a later size change,
			// so callers share it rather than own it.
			return Resources.m_itemBackgroundImage;
		}

		/// <summary>
		/// Gets the icon image to display on the image.
		/// </summary>
		/// <param name="type">kind of icon.</param>
		/// <returns>the icon image.</returns>
		public static Bitmap GetStatusIconImage (StatusType type)
		{
			if (Resources.m_statusIcomImages == null)
			{
				System.Threading.Monitor.Enter (s_syncObj);
				try
				{
					if (Resources.m_statusIcomImages == null)
					{
						Resources.m_statusIcomImages = Resources.CreateStatusIconImages ();
					}
				}
				finally
				{
					System.Threading.Monitor.Exit (s_syncObj);
				}
			}

			return Resources.m_statusIcomImages[(int) type];
		}

		/// <summary>
		/// Gets the image to display in the background bar that was displayed on the status. 
		/// </summary>
		/// <param name="bounds">size of the bar.</param>
		/// <returns>The image.</returns>
		public static Bitmap GetStatusBarBackgroundImage (Rectangle bounds)
		{
			if (Resources.m_statusBarBackgroundImage == null || bounds.Size != Resources.m_statusBarBackgroundImage.Size)
			{
				System.Threading.Monitor.Enter (s_syncObj);
				try
				{
					if (Resources.m_statusBarBackgroundImage == null || bounds.Size != Resources.m_statusBarBackgroundImage.Size)
					{
						if (Resources.m_statusBarBackgroundImage != null)
						{
							Resources.m_statusBarBackgroundImage.Dispose ();
							Resources.m_statusBarBackgroundImage = null;
						}

						Resources.m_statusBarBackgroundImage = Resources.CreateStatusBarBackgroundImage (bounds);
					}
				}
				finally
				{
					System.Threading.Monitor.Exit (s_syncObj);
				}
			}

			return Resources.m_statusBarBackgroundImage;
		}

		/// <summary>
		/// Disposing the instance releases its helper, and its caches go with it because they are
		/// instance fields; the next getter call builds a fresh instance and reloads from
		/// resources.
		/// </summary>
		public static void Refresh ()
		{
			System.Threading.Monitor.Enter (s_syncObj);
			try
			{
				if (s_resources != null)
				{
					s_resources.Dispose ();
					s_resources = null;
				}
			}
			finally
			{
				System.Threading.Monitor.Exit (s_syncObj);
			}
		}

		#endregion
		#region implementation

		private Bitmap[] CreateItemDecorationImages ()
		{
			// The array length comes from the enum, and every enum value needs its own name line
			// below, or the loop reaches an index that was never given a name.
			int count = Enum.GetValues (typeof (DecorationType)).Length;

			Bitmap[] images = new Bitmap[count];
			string[] names = new string[count];

			names[(int) DecorationType.Top] = "ItemDecorationTop";
			names[(int) DecorationType.Bottom] = "ItemDecorationBottom";

			for (int j = 0; j < count; j++)
			{
				images[j] = (Bitmap) m_helper.GetObject (names[j]);
			}

			return images;
		}

		private Color[] CreateColors ()
		{
			int count = Enum.GetValues (typeof (ColorType)).Length;

			Color[] colors = new Color[count];
			string[] names = new string[count];

			names[(int) ColorType.NormalItemBorder] = "NormalItemBorderColor";
			names[(int) ColorType.SelectedItemBorder] = "SelectedItemBorderColor";
			names[(int) ColorType.CaptionText] = "CaptionTextColor";
			names[(int) ColorType.ThumbnailImageBorderTop] = "ThumbnailImageBorderTopColor";
			names[(int) ColorType.ThumbnailImageBorderLeft] = "ThumbnailImageBorderLeftColor";
			names[(int) ColorType.ThumbnailImageBorderBottom] = "ThumbnailImageBorderBottomColor";
			names[(int) ColorType.ThumbnailImageBorderRight] = "ThumbnailImageBorderRightColor";
			names[(int) ColorType.Selected] = "Selected";

			for (int j = 0; j < count; j++)
			{
				// Each color string is read as hex into one ARGB integer. For example, "FF0000FF"
				// parses to -16776961, which gives alpha 255 and blue 255.
				Color col = Color.FromArgb (Int32.Parse (m_helper.GetString (names[j]), System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture));
				colors[j] = col;
			}

			return colors;
		}

		private Bitmap CreateItemBackgroundImage (Rectangle bounds, double drawRatio)
		{
			using (Bitmap bottom = (Bitmap) m_helper.GetObject ("ItemBackgroundBottom"))
			using (Bitmap middle = (Bitmap) m_helper.GetObject ("ItemBackgroundMiddle"))
			using (Bitmap top = (Bitmap) m_helper.GetObject ("ItemBackgroundTop"))
			{
				// The strip height is scaled and truncated. With a 20 px strip, a ratio of 0.5 and
				// a bounds height of 100, the height is 10 and topPosition is 90, so the strip
				// fills rows 90 to 99.
				int bottomHeight = (int) (bottom.Height * drawRatio);
				int topPosition = bounds.Height - bottomHeight;

				using (TextureBrush brush = new TextureBrush (middle))
				{
					Bitmap itemBackground = new Bitmap (bounds.Width, bounds.Height);
					using (Graphics g = Graphics.FromImage (itemBackground))
					{
						// The middle image is tiled over the whole area first, so the top and
						// bottom strips drawn next lie over it.
						g.FillRectangle (brush, 0, 0, bounds.Width, bounds.Height);

						Rectangle rect = new Rectangle (0, topPosition, bottom.Width, (int) (bottom.Height * drawRatio));
						// Tiles keep their natural width, and the last tile is clipped at the
						// right edge.
						for (int x = 0; x < itemBackground.Width; x += bottom.Width)
						{
							rect.X = x;
							g.DrawImage (bottom, rect);
						}

						// The same rectangle is reused for the top strip at row 0, using the top
						// image's width and its scaled height.
						rect.Y = 0;
						rect.Width = top.Width;
						rect.Height = (int) (top.Height * drawRatio);
						for (int x = 0; x < itemBackground.Width; x += top.Width)
						{
							rect.X = x;
							g.DrawImage (top, rect);
						}
					}

					// Ownership passes to the caller, which is GetItemBackgroundImage, and it
					// stores the bitmap in its cache.
					return itemBackground;
				}
			}
		}

		private Bitmap[] CreateStatusIconImages ()
		{
			int count = Enum.GetValues (typeof (StatusType)).Length;

			Bitmap[] images = new Bitmap[count];
			string[] names = new string[count];

			names[(int) StatusType.CommandTarget] = "StatusIconCommandTarget";
			names[(int) StatusType.Special] = "StatusIconSpecial";
			names[(int) StatusType.Warning] = "StatusIconWarning";
			names[(int) StatusType.Favorite] = "StatusIconFavorite";
			names[(int) StatusType.Focus] = "StatusIconFocus";
			names[(int) StatusType.Network] = "StatusIconNetwork";

			for (int j = 0; j < count; j++)
			{
				images[j] = (Bitmap) m_helper.GetObject (names[j]);
			}

			return images;
		}

		private Bitmap CreateStatusBarBackgroundImage (Rectangle bounds)
		{
			// Widths of the three pieces are kept, while their heights are stretched to the bar
			// height.
			Bitmap statusBarBackgroundImage = new Bitmap (bounds.Width, bounds.Height);

			using (Graphics g = Graphics.FromImage (statusBarBackgroundImage))
			using (Bitmap backgroundLeftEnd = (Bitmap) m_helper.GetObject ("StatusBarBackgroundLeft"))
			using (Bitmap backgroundMiddle = (Bitmap) m_helper.GetObject ("StatusBarBackgroundMiddle"))
			using (Bitmap backgroundRightEnd = (Bitmap) m_helper.GetObject ("StatusBarBackgroundRight"))
			{
				// Draw middle by repeat drawing.
				for (int x = 0; x < statusBarBackgroundImage.Width; x += backgroundMiddle.Width)
				{
					g.DrawImage (
						backgroundMiddle,
						x,
						0,
						backgroundMiddle.Width,
						statusBarBackgroundImage.Height);
				}

				// The end caps are drawn after the tiled middle so that they cover its ends, with
				// the right cap aligned to the right edge.
				g.DrawImage (
					backgroundLeftEnd,
					0,
					0,
					backgroundLeftEnd.Width,
					statusBarBackgroundImage.Height);

				g.DrawImage (
					backgroundRightEnd,
					statusBarBackgroundImage.Width - backgroundRightEnd.Width,
					0,
					backgroundRightEnd.Width,
					statusBarBackgroundImage.Height);
			}

			return statusBarBackgroundImage;
		}

		#endregion

		#endregion
		#region IDisposable メンバ

		/// <summary>
		/// Only the helper is released, and only when called with true, so Helper returns null
		/// afterwards.
		/// </summary>
		protected virtual void Dispose ([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool bDisposing)
		{
			if (bDisposing)
			{
				if (m_helper != null)
				{
					m_helper.Dispose ();
				}

				m_helper = null;
			}
		}

		public void Dispose ()
		{
			// call Dispose (true) function since Client called.
			this.Dispose (true);

			// suppress GC-Finalize function to this object.
			System.GC.SuppressFinalize (this);
		}

		#endregion
	}
}
