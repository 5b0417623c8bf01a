/*
 * Draws the label strips of a grid view's X and Y axes with GDI+. For each logical position
 * between the lower and upper bounds in an AxisLabelPresentArgs, PresentX or PresentY places a
 * cell from the running total of real sizes in the layout. It then optionally fills a background,
 * draws a text label and outlines the cell with grid lines. The per-cell content comes from
 * protected virtual hooks (GetXText, GetXBackground, GetXTextBounds, their Y twins and
 * GetTextFont), so subclasses can change what is drawn while the loops keep the positioning and
 * cleanup. The instance owns the font prototype, text brush, string formats and skin resources;
 * ChangeSkin rebuilds the resource-based pieces and Dispose releases them all.
 */
using System;
using System.Text;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Specialized;
using System.Windows;
using System.Globalization;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;


namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
	/// <summary>
	/// Each X-axis setting has a Y-axis twin with the same rules; the two axes share only the font
	/// prototype, the text brush and the resources.
	/// </summary>
	public class GridView3DAxisLabelPresenter : IGridView3DAxisLabelPresenter, IDisposable
	{
		/// <summary>
		/// Flag set that chooses what PresentX draws: None skips the whole axis, and PresentText
		/// and PresentBackground are each tested by their bits.
		/// </summary>
		private GridView3DAxisLabelPresenterOptions m_xLabelOptions;
		private GridView3DAxisLabelPresenterOptions m_yLabelOptions;
		/// <summary>
		/// When true, digits in generated labels become full-width, and GetTextFont sizes the font
		/// from the box width instead of its height and passes true as the font's GDI vertical
		/// flag.
		/// </summary>
		private bool m_xLabelFontIsVertical;
		private bool m_yLabelFontIsVertical;
		/// <summary>
		/// Quarter-turn applied around each text rectangle's centre before drawing; see
		/// LabelRotation.
		/// </summary>
		private GridView3DAxisLabelPresenter.LabelRotation m_xLabelRotationAngle;
		private GridView3DAxisLabelPresenter.LabelRotation m_yLabelRotationAngle;
		/// <summary>
		/// Templates only: the font supplies family, style and charset for the per-cell fonts
		/// GetTextFont creates, and the brush is cloned for each label.
		/// </summary>
		private System.Drawing.Font m_textFontPrototype;
		private Brush m_textBrushPrototype;
		/// <summary>
		/// Kept in step with the matching StringFormat's trimming by the property setters; true
		/// makes GetTextFont shrink the font until the text fits.
		/// </summary>
		private bool m_shouldShowAllXText;
		private bool m_shouldShowAllYText;
		private StringFormat m_xTextFormat;
		private StringFormat m_yTextFormat;
		/// <summary>
		/// Source of the background brush and the text colour; ChangeSkin replaces it wholesale.
		/// </summary>
		private GridView3DAxisLabelPresenterResources m_resources;

		/// <summary>
		/// Builds the lookup that ConvertForVerticalText uses, mapping each ASCII digit 0 to 9 to
		/// its full-width form; characters with no entry pass through unchanged.
		/// </summary>
		private static StringDictionary CreateConvertInfo()
		{
			StringDictionary str;
			Pair<string, string>[] pairArray = new Pair<string, string>[] { new Pair<string, string>("0", "０"), new Pair<string, string>("1", "１"), new Pair<string, string>("2", "２"), new Pair<string, string>("3", "３"), new Pair<string, string>("4", "４"), new Pair<string, string>("5", "５"), new Pair<string, string>("6", "６"), new Pair<string, string>("7", "７"), new Pair<string, string>("8", "８"), new Pair<string, string>("9", "９") };
			str = new StringDictionary();
			foreach (Pair<string, string> pair in pairArray)
			{
				str[pair.First] = pair.Second;
			}
			return str;
		}

		/// <summary>
		/// The setter rejects null but does not dispose the font it replaces; DisposeMembers
		/// disposes whichever font is held when the presenter is disposed.
		/// </summary>
		public System.Drawing.Font TextFontPrototype
		{
			get
			{
				return this.m_textFontPrototype;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.m_textFontPrototype = value;
			}
		}

		public Brush TextBrushPrototype
		{
			get
			{
				return this.m_textBrushPrototype;
			}
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				this.m_textBrushPrototype = value;
			}
		}

		/// <summary>
		/// Setting false switches the X format to ellipsis trimming, and text is then drawn at the
		/// unshrunk size; true removes trimming because GetTextFont then shrinks the font to fit.
		/// </summary>
		public bool ShouldShowAllXText
		{
			get
			{
				return this.m_shouldShowAllXText;
			}
			set
			{
				this.m_shouldShowAllXText = value;
				if (!value)
				{
					this.m_xTextFormat.Trimming = StringTrimming.EllipsisCharacter;
					return;
				}
				this.m_xTextFormat.Trimming = StringTrimming.None;
			}
		}

		/// <summary>
		/// Returns the live instance, so changes made through it affect every later PresentX call;
		/// the next set of ShouldShowAllXText overwrites its Trimming.
		/// </summary>
		public StringFormat XTextFormat
		{
			get
			{
				return this.m_xTextFormat;
			}
		}

		/// <summary>
		/// Same coupling as ShouldShowAllXText, applied to the Y format.
		/// </summary>
		public bool ShouldShowAllYText
		{
			get
			{
				return this.m_shouldShowAllYText;
			}
			set
			{
				this.m_shouldShowAllYText = value;
				if (!value)
				{
					this.m_yTextFormat.Trimming = StringTrimming.EllipsisCharacter;
					return;
				}
				this.m_yTextFormat.Trimming = StringTrimming.None;
			}
		}

		public StringFormat YTextFormat
		{
			get
			{
				return this.m_yTextFormat;
			}
		}


		/// <summary>
		/// Any flag combination is accepted; None turns off all X drawing, grid lines included.
		/// </summary>
		public GridView3DAxisLabelPresenterOptions XLabelOptions
		{
			get
			{
				return m_xLabelOptions;
			}
			set
			{
				m_xLabelOptions = value;
			}
		}

		public GridView3DAxisLabelPresenterOptions YLabelOptions
		{
			get
			{
				return m_yLabelOptions;
			}
			set
			{
				m_yLabelOptions = value;
			}
		}

		/// <summary>
		/// Affects both the digit conversion in GetXText and the size basis and vertical flag in
		/// GetTextFont.
		/// </summary>
		public bool XLabelFontIsVertical
		{
			get
			{
				return m_xLabelFontIsVertical;
			}
			set
			{
				m_xLabelFontIsVertical = value;
			}
		}

		public bool YLabelFontIsVertical
		{
			get
			{
				return m_yLabelFontIsVertical;
			}
			set
			{
				m_yLabelFontIsVertical = value;
			}
		}

		/// <summary>
		/// Read by PresentX only when it builds each cell's transform; RotationAngle0 leaves the
		/// Graphics untouched.
		/// </summary>
		public GridView3DAxisLabelPresenter.LabelRotation XLabelRotationAngle
		{
			get
			{
				return m_xLabelRotationAngle;
			}
			set
			{
				m_xLabelRotationAngle = value;
			}
		}

		public GridView3DAxisLabelPresenter.LabelRotation YLabelRotationAngle
		{
			get
			{
				return m_yLabelRotationAngle;
			}
			set
			{
				m_yLabelRotationAngle = value;
			}
		}

		/// <summary>
		/// All defaults come from InitializeMembers, which also creates the resources object that
		/// the text colour is read from.
		/// </summary>
		public GridView3DAxisLabelPresenter()
		{
			this.InitializeMembers();
		}

		/// <summary>
		/// Walks the string by text elements rather than chars, so surrogate pairs and combining
		/// sequences stay whole and never match a digit key; only a lone digit element is swapped.
		/// For example "12 - 3" comes back with its three digits full-width and the spaces and
		/// hyphen unchanged. An empty string gives an empty string, and null throws.
		/// </summary>
		public static string ConvertForVerticalText(string text)
		{
			if (text == null)
			{
				throw new ArgumentNullException("text");
			}
			StringBuilder stringBuilder = new StringBuilder(text.Length);
			TextElementEnumerator textElementEnumerator = StringInfo.GetTextElementEnumerator(text);
			if (textElementEnumerator.MoveNext())
			{
				do
				{
					string textElement = textElementEnumerator.GetTextElement();
					if (!GridView3DAxisLabelPresenter.s_convertInfo.ContainsKey(textElement))
					{
						stringBuilder.Append(textElement);
					}
					else
					{
						stringBuilder.Append(GridView3DAxisLabelPresenter.s_convertInfo[textElement]);
					}
				}
				while (textElementEnumerator.MoveNext());
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// The label is the logical position followed by what the X layout reports there; position
		/// 3 with GetRealAt returning 7 gives "3 - 7". The brush is a fresh clone that PresentX
		/// disposes after drawing, and a null string or brush makes PresentX skip the cell.
		/// </summary>
		protected virtual Pair<string, Brush> GetXText(AxisLabelPresentArgs args, int logicalPosition, RectangleF bounds)
		{
			string str = string.Format(CultureInfo.CurrentCulture, "{0} - {1}", new object[] { logicalPosition, args.Layout.XAxisLayoutInfo.GetRealAt(logicalPosition) });
			if (this.m_xLabelFontIsVertical)
			{
				str = GridView3DAxisLabelPresenter.ConvertForVerticalText(str);
			}
			return new Pair<string, Brush>(str, this.m_textBrushPrototype.Clone() as Brush);
		}

		/// <summary>
		/// Returns a clone because PresentX disposes the brush after filling; returning null drops
		/// the cell entirely, grid lines included.
		/// </summary>
		protected virtual Brush GetXBackground(AxisLabelPresentArgs args, int logicalPosition, RectangleF bounds)
		{
			return this.m_resources.GetBackgroundBrush().Clone() as Brush;
		}

		/// <summary>
		/// Hook for insetting the text inside the cell; the default uses the whole cell, and
		/// PresentX applies any rotation to the rectangle returned here.
		/// </summary>
		protected virtual RectangleF GetXTextBounds(RectangleF bounds)
		{
			return bounds;
		}

		/// <summary>
		/// Y counterpart of GetXText, reading the Y axis layout and the Y vertical-font flag.
		/// </summary>
		protected virtual Pair<string, Brush> GetYText(AxisLabelPresentArgs args, int logicalPosition, RectangleF bounds)
		{
			string str = string.Format(CultureInfo.CurrentCulture, "{0} - {1}", new object[] { logicalPosition, args.Layout.YAxisLayoutInfo.GetRealAt(logicalPosition) });
			if (this.m_yLabelFontIsVertical)
			{
				str = GridView3DAxisLabelPresenter.ConvertForVerticalText(str);
			}
			return new Pair<string, Brush>(str, this.m_textBrushPrototype.Clone() as Brush);
		}

		protected virtual Brush GetYBackground(AxisLabelPresentArgs args, int logicalPosition, RectangleF bounds)
		{
			return this.m_resources.GetBackgroundBrush().Clone() as Brush;
		}

		protected virtual RectangleF GetYTextBounds(RectangleF bounds)
		{
			return bounds;
		}

		/// <summary>
		/// Returns a new pixel-sized font that the caller must dispose.
		/// </summary>
		protected virtual System.Drawing.Font GetTextFont(Graphics g, string text, RectangleF textBounds, System.Drawing.Font prototypeFont, StringFormat format, bool shouldShowAllText, bool vertical)
		{
			System.Drawing.Font font;
			RectangleF inflate = textBounds;
			// Shrinks the box by 10% of each dimension on each side, so a 100 x 20 box becomes 80
			// x 16, centred in the original.
			inflate.Inflate(textBounds.Width * -0.1f, textBounds.Height * -0.1f);
			// Starting em size is the box height for horizontal text and its width when vertical;
			// that is 16 in the example above.
			float emSize = (vertical ? inflate.Width : inflate.Height);
			// Without shrinking, the starting size is used as is and the format's ellipsis
			// trimming handles any overflow.
			if (shouldShowAllText)
			{
				// Tries sizes falling by 10% each round (16, 14.4, 12.96 and so on) until the
				// measured text is strictly smaller than the box in both directions, or the size
				// reaches 1 pixel or less.
				while (true)
				{
					// Each trial font is disposed at the end of its round; only the size carries
					// over.
					using (font = new System.Drawing.Font(prototypeFont.FontFamily, emSize, prototypeFont.Style, System.Drawing.GraphicsUnit.Pixel, prototypeFont.GdiCharSet, vertical))
					{
						SizeF measured = g.MeasureString(text, font, inflate.Size, format);
						if (measured.Width < inflate.Width)
						{
							if (measured.Height < inflate.Height)
							{
								break;
							}
						}
						emSize = emSize * 0.9f;
					}
					if (emSize <= 1)
					{
						break;
					}
				}
				// A size that fell below 1 while the text still did not fit, such as 0.95, is
				// raised to 1.
				if (emSize <= 1)
				{
					emSize = 1;
				}
			}
			// The final font is built fresh from the chosen size, so the caller owns it.
			return new System.Drawing.Font(prototypeFont.FontFamily, emSize, prototypeFont.Style, System.Drawing.GraphicsUnit.Pixel, prototypeFont.GdiCharSet, vertical);
		}

		/// <summary>
		/// Both formats start centred in both directions, with trailing spaces measured and font
		/// fallback off; X stays horizontal while Y gets right-to-left vertical flow. Trimming ends
		/// at None to agree with the show-all flags being set to true.
		/// </summary>
		private void InitializeMembers()
		{
			this.m_resources = new GridView3DAxisLabelPresenterResources();
			this.m_textFontPrototype = SystemFonts.IconTitleFont.Clone() as System.Drawing.Font;
			Color textColor = this.m_resources.GetTextColor();
			this.m_textBrushPrototype = new SolidBrush(textColor);
			this.m_xTextFormat = new StringFormat(StringFormat.GenericDefault);
			this.m_xTextFormat.Alignment = StringAlignment.Center;
			this.m_xTextFormat.LineAlignment = StringAlignment.Center;
			// DirectionRightToLeft and DirectionVertical are cleared, so X labels run horizontally.
			this.m_xTextFormat.FormatFlags &= ~StringFormatFlags.DirectionRightToLeft;
			this.m_xTextFormat.FormatFlags &= ~StringFormatFlags.DirectionVertical;
			this.m_xTextFormat.FormatFlags = this.m_xTextFormat.FormatFlags | StringFormatFlags.MeasureTrailingSpaces;
			this.m_xTextFormat.FormatFlags = this.m_xTextFormat.FormatFlags | StringFormatFlags.NoFontFallback;
			this.m_xTextFormat.Trimming = StringTrimming.EllipsisCharacter;
			this.m_shouldShowAllXText = true;
			this.m_xTextFormat.Trimming = StringTrimming.None;
			this.m_xLabelOptions = GridView3DAxisLabelPresenterOptions.PresentAll;
			this.m_xLabelFontIsVertical = false;
			this.m_xLabelRotationAngle = GridView3DAxisLabelPresenter.LabelRotation.RotationAngle0;

			this.m_yTextFormat = new StringFormat(StringFormat.GenericDefault);
			this.m_yTextFormat.Alignment = StringAlignment.Center;
			this.m_yTextFormat.LineAlignment = StringAlignment.Center;
			// Y labels flow vertically, right to left.
			this.m_yTextFormat.FormatFlags = this.m_yTextFormat.FormatFlags | StringFormatFlags.DirectionRightToLeft;
			this.m_yTextFormat.FormatFlags = this.m_yTextFormat.FormatFlags | StringFormatFlags.DirectionVertical;
			this.m_yTextFormat.FormatFlags = this.m_yTextFormat.FormatFlags | StringFormatFlags.MeasureTrailingSpaces;
			this.m_yTextFormat.FormatFlags = this.m_yTextFormat.FormatFlags | StringFormatFlags.NoFontFallback;
			this.m_yTextFormat.Trimming = StringTrimming.EllipsisCharacter;
			this.m_shouldShowAllYText = true;
			this.m_yTextFormat.Trimming = StringTrimming.None;
			this.m_yLabelOptions = GridView3DAxisLabelPresenterOptions.PresentAll;
			this.m_yLabelFontIsVertical = false;
			this.m_yLabelRotationAngle = GridView3DAxisLabelPresenter.LabelRotation.RotationAngle0;
		}

		/// <summary>
		/// Fields are nulled after disposal, so a second Dispose call finds nothing to release.
		/// </summary>
		private void DisposeMembers()
		{
			if (this.m_textFontPrototype != null)
			{
				this.m_textFontPrototype.Dispose();
			}
			if (this.m_textBrushPrototype != null)
			{
				this.m_textBrushPrototype.Dispose();
			}
			if (this.m_xTextFormat != null)
			{
				this.m_xTextFormat.Dispose();
			}
			if (this.m_yTextFormat != null)
			{
				this.m_yTextFormat.Dispose();
			}
			if (this.m_resources != null)
			{
				this.m_resources.Dispose();
			}
			this.m_textFontPrototype = null;
			this.m_textBrushPrototype = null;
			this.m_xTextFormat = null;
			this.m_yTextFormat = null;
			this.m_resources = null;
		}

		/// <summary>
		/// Cells run left to right from Bounds.X; each position's width is its real size from the X
		/// layout times CellSize.Width.
		/// </summary>
		public virtual void PresentX(AxisLabelPresentArgs presentArgs)
		{
			Brush brush;
			float width;
			RectangleF cellBounds;
			GraphicsState graphicsState;
			int real;
			int realSize;
			float swap;
			if (this.m_xLabelOptions != GridView3DAxisLabelPresenterOptions.None)
			{
				bool presentsText = (this.m_xLabelOptions & GridView3DAxisLabelPresenterOptions.PresentText) == GridView3DAxisLabelPresenterOptions.PresentText;
				bool presentsBackground = (this.m_xLabelOptions & GridView3DAxisLabelPresenterOptions.PresentBackground) == GridView3DAxisLabelPresenterOptions.PresentBackground;
				// Running total of the real sizes already laid out; it decides where the next cell
				// starts.
				real = 0;
				float top = presentArgs.Bounds.Top;
				float height = (float)presentArgs.Bounds.Height;
				width = (float)presentArgs.CellSize.Width;
				for (int i = presentArgs.LowerLogicalPosition; i <= presentArgs.UpperLogicalPosition; i++)
				{
					RectangleF bounds = presentArgs.Bounds;
					// Example: with CellSize.Width 20 and real sizes 1, 2, 1, the cells are at X+0
					// with width 20, X+20 with width 40 and X+60 with width 20.
					float x = (float)((float)bounds.X + (double)((float)real) * (double)width);
					realSize = presentArgs.Layout.XAxisLayoutInfo.GetRealSizeAt(i);
					// Advanced before any skip below, so a skipped cell still leaves its gap and
					// later cells stay aligned.
					real = realSize + real;
					cellBounds = new RectangleF(x, top, (float)((double)realSize * (double)width), height);
					bounds = presentArgs.Bounds;
					// A cell running past the right edge of the strip is cut back to end exactly
					// at Bounds.Right.
					if ((double)cellBounds.Right > bounds.Right)
					{
						float left = cellBounds.Left;
						bounds = presentArgs.Bounds;
						cellBounds.Width = (float)((double)bounds.Right - (double)left);
					}
					brush = null;
					if (presentsBackground)
					{
						brush = this.GetXBackground(presentArgs, i, cellBounds);
						// A null background brush drops the cell: neither text nor grid lines are
						// drawn for it.
						if (brush == null)
						{
							continue;
						}
					}
					Pair<string, Brush> xText = new Pair<string, Brush>(null, null);
					if (presentsText)
					{
						xText = this.GetXText(presentArgs, i, cellBounds);
						// Both parts are needed; whatever was obtained for this cell is disposed
						// before the cell is skipped.
						if (xText.First == null || xText.Second == null)
						{
							if (xText.Second != null)
							{
								xText.Second.Dispose();
							}
							if (brush != null)
							{
								brush.Dispose();
							}
							continue;
						}
					}
					// The background is filled before the text so that the text is painted over
					// it.
					if (presentsBackground)
					{
						presentArgs.Graphics.FillRectangle(brush, cellBounds);
						if (brush != null)
						{
							brush.Dispose();
						}
					}
					if (presentsText)
					{
						RectangleF textBounds = this.GetXTextBounds(cellBounds);
						graphicsState = null;
						// Rotates around the centre of the text box: the origin moves there, the
						// Graphics turns by the enum value times 90 degrees, and the box is
						// re-centred on the new origin.
						if (this.m_xLabelRotationAngle != GridView3DAxisLabelPresenter.LabelRotation.RotationAngle0)
						{
							graphicsState = presentArgs.Graphics.Save();
							presentArgs.Graphics.TranslateTransform((float)((double)textBounds.X + (double)textBounds.Width * 0.5), (float)((double)textBounds.Y + (double)textBounds.Height * 0.5));
							presentArgs.Graphics.RotateTransform((float)((int)this.m_xLabelRotationAngle * 90.0));
							// For quarter turns the box's width and height trade places so the
							// text runs along the rotated cell's extent; a half turn keeps the
							// shape.
							if (this.m_xLabelRotationAngle != GridView3DAxisLabelPresenter.LabelRotation.RotationAngle180)
							{
								swap = textBounds.Width;
								textBounds.Width = textBounds.Height;
								textBounds.Height = swap;
							}
							textBounds.X = textBounds.Width * -0.5f;
							textBounds.Y = textBounds.Height * -0.5f;
						}
						// The font is sized against the possibly swapped box, so it fits the
						// text's rotated extent.
						System.Drawing.Font font = this.GetTextFont(presentArgs.Graphics, xText.First, textBounds, this.m_textFontPrototype, this.m_xTextFormat, this.m_shouldShowAllXText, this.m_xLabelFontIsVertical);
						presentArgs.Graphics.DrawString(xText.First, font, xText.Second, textBounds, this.m_xTextFormat);
						// Restoring the saved state undoes the translation and rotation before the
						// next cell.
						if (graphicsState != null)
						{
							presentArgs.Graphics.Restore(graphicsState);
						}
						if (font != null)
						{
							font.Dispose();
						}
						if (xText.Second != null)
						{
							xText.Second.Dispose();
						}
					}
					// The pen colour is the args' GridLineColor passed through
					// GraphicsUtility.GetTransformedColor with the args' ColorMatrix; one vertical
					// line is drawn at each side of the cell, ending one pixel short of the
					// bottom, so neighbouring cells draw on the same shared edge.
					using (System.Drawing.Pen pen = new System.Drawing.Pen(GraphicsUtility.GetTransformedColor(presentArgs.GridLineColor, presentArgs.ColorMatrix)))
					{
						presentArgs.Graphics.DrawLine(pen, cellBounds.X, cellBounds.Y, cellBounds.X, cellBounds.Bottom - 1f);
						presentArgs.Graphics.DrawLine(pen, cellBounds.Right, cellBounds.Y, cellBounds.Right, cellBounds.Bottom - 1f);
					}
				}
			}
		}

		/// <summary>
		/// Y mirror of PresentX: cells stack downward from Bounds.Top, each one real size times
		/// CellSize.Height high and as wide as the strip, and cells past Bounds.Bottom are cut to
		/// end there.
		/// </summary>
		public virtual void PresentY(AxisLabelPresentArgs presentArgs)
		{
			Brush brush;
			float height;
			RectangleF cellBounds;
			GraphicsState graphicsState;
			int real;
			int realSize;
			float swap;
			if (this.m_yLabelOptions != GridView3DAxisLabelPresenterOptions.None)
			{
				bool presentsText = (this.m_yLabelOptions & GridView3DAxisLabelPresenterOptions.PresentText) == GridView3DAxisLabelPresenterOptions.PresentText;
				bool presentsBackground = (this.m_yLabelOptions & GridView3DAxisLabelPresenterOptions.PresentBackground) == GridView3DAxisLabelPresenterOptions.PresentBackground;
				real = 0;
				float left = presentArgs.Bounds.Left;
				float width = (float)presentArgs.Bounds.Width;
				height = (float)presentArgs.CellSize.Height;
				for (int i = presentArgs.LowerLogicalPosition; i <= presentArgs.UpperLogicalPosition; i++)
				{
					RectangleF bounds = presentArgs.Bounds;
					// Same running total as PresentX: a height of 10 with real sizes 1 and 3 gives
					// cells at Top+0 and Top+10, the second one 30 high.
					float y = (float)((float)bounds.Top + (double)((float)real) * (double)height);
					realSize = presentArgs.Layout.YAxisLayoutInfo.GetRealSizeAt(i);
					real = realSize + real;
					cellBounds = new RectangleF(left, y, width, (float)((double)realSize * (double)height));
					bounds = presentArgs.Bounds;
					if ((double)cellBounds.Bottom > bounds.Bottom)
					{
						float top = cellBounds.Top;
						bounds = presentArgs.Bounds;
						cellBounds.Height = (float)((double)bounds.Bottom - (double)top);
					}
					brush = null;
					if (presentsBackground)
					{
						// The same skip and disposal rules as in PresentX apply to null brushes
						// and null text.
						brush = this.GetYBackground(presentArgs, i, cellBounds);
						if (brush == null)
						{
							continue;
						}
					}
					Pair<string, Brush> yText = new Pair<string, Brush>(null, null);
					if (presentsText)
					{
						yText = this.GetYText(presentArgs, i, cellBounds);
						if (yText.First == null || yText.Second == null)
						{
							if (yText.Second != null)
							{
								yText.Second.Dispose();
							}
							if (brush != null)
							{
								brush.Dispose();
							}
							continue;
						}
					}
					if (presentsBackground)
					{
						presentArgs.Graphics.FillRectangle(brush, cellBounds);
						if (brush != null)
						{
							brush.Dispose();
						}
					}
					if (presentsText)
					{
						RectangleF textBounds = this.GetYTextBounds(cellBounds);
						graphicsState = null;
						// Same centre rotation and width and height swap as in PresentX.
						if (this.m_yLabelRotationAngle != GridView3DAxisLabelPresenter.LabelRotation.RotationAngle0)
						{
							graphicsState = presentArgs.Graphics.Save();
							presentArgs.Graphics.TranslateTransform((float)((double)textBounds.X + (double)textBounds.Width * 0.5), (float)((double)textBounds.Y + (double)textBounds.Height * 0.5));
							presentArgs.Graphics.RotateTransform((float)((int)this.m_yLabelRotationAngle * 90.0));
							if (this.m_yLabelRotationAngle != GridView3DAxisLabelPresenter.LabelRotation.RotationAngle180)
							{
								swap = textBounds.Width;
								textBounds.Width = textBounds.Height;
								textBounds.Height = swap;
							}
							textBounds.X = textBounds.Width * -0.5f;
							textBounds.Y = textBounds.Height * -0.5f;
						}
						System.Drawing.Font font = this.GetTextFont(presentArgs.Graphics, yText.First, textBounds, this.m_textFontPrototype, this.m_yTextFormat, this.m_shouldShowAllYText, this.m_yLabelFontIsVertical);
						presentArgs.Graphics.DrawString(yText.First, font, yText.Second, textBounds, this.m_yTextFormat);
						if (graphicsState != null)
						{
							presentArgs.Graphics.Restore(graphicsState);
						}
						if (font != null)
						{
							font.Dispose();
						}
						if (yText.Second != null)
						{
							yText.Second.Dispose();
						}
					}
					// Horizontal grid lines run along the top and bottom of the cell, ending one
					// pixel short of the right edge.
					using (System.Drawing.Pen pen = new System.Drawing.Pen(GraphicsUtility.GetTransformedColor(presentArgs.GridLineColor, presentArgs.ColorMatrix)))
					{
						presentArgs.Graphics.DrawLine(pen, cellBounds.X, cellBounds.Y, cellBounds.Right - 1f, cellBounds.Y);
						presentArgs.Graphics.DrawLine(pen, cellBounds.X, cellBounds.Bottom, cellBounds.Right - 1f, cellBounds.Bottom);
					}
				}
			}
		}
		/// <summary>
		/// Disposes the old resources and text brush, then rebuilds them, taking the text colour
		/// from the new resources; the font prototype, formats and flags keep their values. Label
		/// brushes are cloned per cell, so the next draw picks up the new colour.
		/// </summary>
		public virtual void ChangeSkin()
		{
			if (this.m_resources != null)
			{
				this.m_resources.Dispose();
			}
			this.m_resources = new GridView3DAxisLabelPresenterResources();
			if (this.m_textBrushPrototype != null)
			{
				this.m_textBrushPrototype.Dispose();
			}
			Color textColor = this.m_resources.GetTextColor();
			this.m_textBrushPrototype = new SolidBrush(textColor);
		}
		/// <summary>
		/// Only the disposing path releases anything; called with false it does nothing.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.DisposeMembers();
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		/// <summary>
		/// Static initializer that fills the digit map used by ConvertForVerticalText.
		/// </summary>
		private static StringDictionary s_convertInfo = CreateConvertInfo();
		/// <summary>
		/// Each value times 90 is the angle in degrees that PresentX and PresentY pass to
		/// RotateTransform; every value except RotationAngle0 and RotationAngle180 swaps the text
		/// box's width and height.
		/// </summary>
		public enum LabelRotation
		{
			RotationAngle270 = 3,
			RotationAngle180 = 2,
			RotationAngle90 = 1,
			RotationAngle0 = 0
		}
	}
}
