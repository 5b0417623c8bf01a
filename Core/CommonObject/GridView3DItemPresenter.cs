/*
 * Lays out and draws one item tile of a grid view: a background with an outline, a thumbnail, a
 * caption, a status bar of icons, an optional top and bottom decoration image and a selection
 * fill. Each item is an outer decoration band, then a border band, then a drawable area stacked
 * top to bottom as top margin, thumbnail, caption lines and status bar, with margins between.
 * GetItemSize, GetThumbnailBounds, GetCaptionRectangle and Present all derive that same stack from
 * the margin fields, so changing one margin moves every rectangle consistently. Present scales the
 * margins by the item's DrawRatio and then calls the Present* hooks in a fixed order. Colours and
 * images come from GridView3DItemPresenterResources on every draw, so ChangeSkin only has to
 * refresh that store.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    public class GridView3DItemPresenter : IGridView3DItemPresenter
    {
        /// <summary>
        /// Band kept outside the border on each side (Width on left and right, Height on top and
        /// bottom); the decoration images are drawn into it.
        /// </summary>
        private Size m_itemDecorationSize;
        private int m_itemBorderWidth;
        /// <summary>
        /// Only the ratio matters: GetItemSize makes thumbnail height = Height * thumbnail width /
        /// Width.
        /// </summary>
        private Size m_thumbnailImageAreaAspectRatio;
        private int m_itemHorizontalMarginSize;
        private int m_thumbnailImageTopMarginSize;
        private int m_thumbnailImageCaptionMarginSize;
        private int m_captionStatusBarMarginSize;
        private int m_statusBarBottomMarginSize;
        /// <summary>
        /// Number of text lines reserved for the caption; every layout method multiplies it by the
        /// font-derived line height.
        /// </summary>
        private int m_captionLineCount;
        private int m_statusBarHeight;
        private Font m_captionFont;
        private Brush m_captionBrush;
        private StringFormat m_captionFormat;

        /// <summary>
        /// The caption settings, including the line count of 2, are set first; the remaining
        /// defaults are fixed pixel sizes.
        /// </summary>
        public GridView3DItemPresenter()
        {
            UpdateCaptionPresentationConfig();

            m_itemBorderWidth = 2;
            m_itemDecorationSize = new Size(0, 9);
            m_thumbnailImageAreaAspectRatio = new Size(16, 9);
            m_itemHorizontalMarginSize = 4;
            m_thumbnailImageTopMarginSize = 2;
            m_thumbnailImageCaptionMarginSize = 4;
            m_captionStatusBarMarginSize = 4;
            m_statusBarBottomMarginSize = 2;
            m_statusBarHeight = 14;
        }

        public Size DecorationSize
        {
            get { return m_itemDecorationSize; }
            set { m_itemDecorationSize = value; }
        }

        public int BorderWidth
        {
            get { return m_itemBorderWidth; }
            set { m_itemBorderWidth = value; }
        }

        public Size ThumbnailAreaAspectRatio
        {
            get { return m_thumbnailImageAreaAspectRatio; }
            set { m_thumbnailImageAreaAspectRatio = value; }
        }

        public int ItemHorizontalMarginSize
        {
            get { return m_itemHorizontalMarginSize; }
            set { m_itemHorizontalMarginSize = value; }
        }

        public int ThumbnailImageTopMarginSize
        {
            get { return m_thumbnailImageTopMarginSize; }
            set { m_thumbnailImageTopMarginSize = value; }
        }

        public int ThumbnailImageCaptionMarginSize
        {
            get { return m_thumbnailImageCaptionMarginSize; }
            set { m_thumbnailImageCaptionMarginSize = value; }
        }

        public int CaptionStatusBarMarginSize
        {
            get { return m_captionStatusBarMarginSize; }
            set { m_captionStatusBarMarginSize = value; }
        }

        public int StatusBarBottomMarginSize
        {
            get { return m_statusBarBottomMarginSize; }
            set { m_statusBarBottomMarginSize = value; }
        }

        public int CaptionLineCount
        {
            get { return m_captionLineCount; }
            set { m_captionLineCount = value; }
        }

        public int StatusBarHeight
        {
            get { return m_statusBarHeight; }
            set { m_statusBarHeight = value; }
        }

        /// <summary>
        /// Matches the border band width, so a focus outline drawn with this width fills the band
        /// that GetKeyFocusRectangle leaves inside the decoration.
        /// </summary>
        public virtual int KeyFocusLineWidth
        {
            get { return m_itemBorderWidth; }
        }

        public virtual Font CaptionFont
        {
            get { return m_captionFont; }
        }

        public virtual StringFormat CaptionFormat
        {
            get { return m_captionFormat; }
        }

        protected virtual Brush CaptionBrush
        {
            get { return m_captionBrush; }
        }

        /// <summary>
        /// Keeps the given width and computes the height that fits a thumbnail of the configured
        /// aspect ratio plus captions and status bar. Example: width 200 gives inner width 196,
        /// rectWidth 195, image width 187, image height 9*187/16 = 105; with a caption height of
        /// 15, height = 2*15 + (9+2)*2 + 105 + 2+4+4+2 + 14 = 183.
        /// </summary>
        public virtual Size GetItemSize(Size itemSize)
        {
            Rectangle rect = new Rectangle(new Point(0, 0), itemSize);
            rect.Inflate(-(m_itemDecorationSize.Width + m_itemBorderWidth),
                -(m_itemDecorationSize.Height + m_itemBorderWidth));

            int rectWidth = rect.Width - 1;
            // Line height is the font height plus one, truncated; the same formula is used in
            // every layout method so the results agree.
            int captionH = (int)(CaptionFont.GetHeight() + 1);

            Size itemImageSize = new Size();
            itemImageSize.Width = rectWidth - (m_itemHorizontalMarginSize << 1);
            itemImageSize.Height = (m_thumbnailImageAreaAspectRatio.Height * itemImageSize.Width)
                / m_thumbnailImageAreaAspectRatio.Width;

            // Adds the decoration and border bands twice, once for the top and once for the
            // bottom, around the stacked contents.
            itemSize.Height = m_captionLineCount * captionH + ((m_itemDecorationSize.Height + m_itemBorderWidth) << 1)
                + itemImageSize.Height + m_statusBarBottomMarginSize + m_captionStatusBarMarginSize + m_thumbnailImageCaptionMarginSize
                + m_thumbnailImageTopMarginSize + m_statusBarHeight;
            
            return itemSize;
        }

        /// <summary>
        /// Unscaled counterpart of the thumbnail rectangle in Present. For a 200x183 item the
        /// drawable area is (2,11,195,160), so the result is (6,13,187,103).
        /// </summary>
        public virtual Rectangle GetThumbnailBounds(Size itemSize)
        {
            Rectangle rect = new Rectangle(new Point(0, 0), itemSize);
            rect.Inflate(-(m_itemDecorationSize.Width + m_itemBorderWidth), -(m_itemDecorationSize.Height + m_itemBorderWidth));

            // One pixel is removed from width and height because the background outline is drawn
            // over this rectangle and DrawRectangle covers width+1 by height+1 pixels.
            Rectangle drawableRect = new Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);

            int captionH = (int)(CaptionFont.GetHeight() + 1);

            return new Rectangle(drawableRect.Left + m_itemHorizontalMarginSize, drawableRect.Top + m_thumbnailImageTopMarginSize,
                drawableRect.Width - (m_itemHorizontalMarginSize << 1),
                drawableRect.Height - m_captionLineCount * captionH - m_statusBarBottomMarginSize - m_captionStatusBarMarginSize
                - m_thumbnailImageCaptionMarginSize - m_thumbnailImageTopMarginSize - m_statusBarHeight - 1);
        }

        /// <summary>
        /// Only the decoration band is removed, so the rectangle covers the border band too; the -1
        /// on each side keeps an outline drawn on it inside the item.
        /// </summary>
        public virtual Rectangle GetKeyFocusRectangle(Size itemSize)
        {
            Rectangle result = new Rectangle(new Point(0, 0), itemSize);
            result.Inflate(-m_itemDecorationSize.Width, -m_itemDecorationSize.Height);
            result.Width = result.Width - 1;
            result.Height = result.Height - 1;
            return result;
        }
        
        /// <summary>
        /// Bounds are in drawing coordinates and every margin is scaled by DrawRatio, truncating
        /// each product to int. At ratio 1 with bounds (0,0,200,183) the thumbnail is
        /// (6,13,187,103), the caption starts at y 120 with height 30, and the status bar starts at
        /// y 154 with height 14, ending 3 pixels above the drawable bottom for the bottom margin
        /// and the extra 1.
        /// </summary>
        public virtual void Present(ItemPresentArgs presentArgs)
        {
            Rectangle rect = presentArgs.Bounds;

            rect.Inflate((int)(presentArgs.DrawRatio * -(m_itemDecorationSize.Width + m_itemBorderWidth)),
                (int)(presentArgs.DrawRatio * -(m_itemDecorationSize.Height + m_itemBorderWidth)));

            Rectangle drawableRect = new Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);

            int captionH = (int)(CaptionFont.GetHeight() + 1);

            Rectangle itemImageRect = new Rectangle(
                drawableRect.Left + (int)(presentArgs.DrawRatio * m_itemHorizontalMarginSize),
                drawableRect.Top + (int)(presentArgs.DrawRatio * m_thumbnailImageTopMarginSize),
                drawableRect.Width - (int)(presentArgs.DrawRatio * (m_itemHorizontalMarginSize << 1)),
                drawableRect.Height - (int)(presentArgs.DrawRatio * (m_captionLineCount * captionH
                + m_statusBarBottomMarginSize + m_captionStatusBarMarginSize
                + m_thumbnailImageCaptionMarginSize + m_thumbnailImageTopMarginSize
                + m_statusBarHeight + 1)));

            // The caption starts below the thumbnail plus its margin, and the status bar below
            // that takes captionRect.Bottom, so each part is chained from the one above it.
            Rectangle captionRect = new Rectangle(
                drawableRect.Left + (int)(presentArgs.DrawRatio * (m_itemHorizontalMarginSize)),
                itemImageRect.Bottom + (int)(presentArgs.DrawRatio * m_thumbnailImageCaptionMarginSize),
                drawableRect.Width,
                (int)(presentArgs.DrawRatio * (m_captionLineCount * captionH)));

            Rectangle statusBarRect = new Rectangle(
                drawableRect.Left + (int)(presentArgs.DrawRatio * m_itemHorizontalMarginSize),
                captionRect.Bottom + (int)(presentArgs.DrawRatio * m_captionStatusBarMarginSize),
                drawableRect.Width - (int)(presentArgs.DrawRatio * (m_itemHorizontalMarginSize << 1)),
                (int)(presentArgs.DrawRatio * m_statusBarHeight));
                        
            // Order matters: later steps paint over earlier ones, so the selection fill, drawn
            // last over the full Bounds, covers the background, thumbnail, caption, status bar and
            // decoration.
            PresentItemBackground(presentArgs, drawableRect);
            PresentThumbnailImage(presentArgs, itemImageRect);
            PresentCaption(presentArgs, captionRect);
            PresentStatusBar(presentArgs, statusBarRect);
            PresentItemDecoration(presentArgs, presentArgs.Bounds);
            PresentItemSelection(presentArgs, presentArgs.Bounds);
        }

        /// <summary>
        /// Colours and images are fetched from the resource store on every draw, so refreshing it
        /// makes the next Present use the new skin.
        /// </summary>
        public virtual void ChangeSkin()
        {
            GridView3DItemPresenterResources.Refresh();
        }

        /// <summary>
        /// Repeats the Present layout so callers can find where the caption lands for the same
        /// DrawRatio; here the width also subtracts both horizontal margins.
        /// </summary>
        public virtual Rectangle GetCaptionRectangle(ItemPresentArgs presentArgs)
        {
            Rectangle rect = presentArgs.Bounds;

            rect.Inflate((int)(presentArgs.DrawRatio * -(m_itemDecorationSize.Width + m_itemBorderWidth)),
                (int)(presentArgs.DrawRatio * -(m_itemDecorationSize.Height + m_itemBorderWidth)));

            Rectangle drawableRect = new Rectangle(rect.Left, rect.Top, rect.Width - 1, rect.Height - 1);

            int captionH = (int)(CaptionFont.GetHeight() + 1);

            Rectangle itemImageRect = new Rectangle(
                drawableRect.Left + (int)(presentArgs.DrawRatio * m_itemHorizontalMarginSize),
                drawableRect.Top + (int)(presentArgs.DrawRatio * m_thumbnailImageTopMarginSize),
                drawableRect.Width - (int)(presentArgs.DrawRatio * (m_itemHorizontalMarginSize << 1)),
                drawableRect.Height - (int)(presentArgs.DrawRatio * (m_captionLineCount * captionH
                + m_statusBarBottomMarginSize + m_captionStatusBarMarginSize
                + m_thumbnailImageCaptionMarginSize + m_thumbnailImageTopMarginSize
                + m_statusBarHeight + 1)));

            Rectangle captionRect = new Rectangle(
                drawableRect.Left + (int)(presentArgs.DrawRatio * (m_itemHorizontalMarginSize)),
                itemImageRect.Bottom + (int)(presentArgs.DrawRatio * m_thumbnailImageCaptionMarginSize),
                drawableRect.Width - (int)(presentArgs.DrawRatio * (m_itemHorizontalMarginSize << 1)),
                (int)(presentArgs.DrawRatio * (m_captionLineCount * captionH)));

            return captionRect;
        }

        /// <summary>
        /// A new brush is created on each call from the caption colour passed through the item's
        /// ColorMatrix; the caller owns it and must dispose it.
        /// </summary>
        public virtual Brush GetCaptionBrush(ItemPresentArgs presentArgs)
        {
            return new SolidBrush(GraphicsUtility.GetTransformedColor(
                GridView3DItemPresenterResources.GetColor(GridView3DItemPresenterResources.ColorType.CaptionText),
                presentArgs.ColorMatrix));
        }

        /// <summary>
        /// The background image is requested for these bounds and this ratio and stretched into
        /// bounds through the item's ImageAttributes; the outline follows with a pen as wide as
        /// DrawRatio.
        /// </summary>
        protected virtual void PresentItemBackground(ItemPresentArgs presentArgs, Rectangle bounds)
        {
            Image back = GridView3DItemPresenterResources.GetItemBackgroundImage(bounds, presentArgs.DrawRatio);
            presentArgs.Graphics.DrawImage(back, bounds, 0, 0, back.Width, back.Height, GraphicsUnit.Pixel, presentArgs.ImageAttributes);

            using (Pen pen = new Pen(GraphicsUtility.GetTransformedColor(
                GridView3DItemPresenterResources.GetColor(GridView3DItemPresenterResources.ColorType.NormalItemBorder),
                presentArgs.ColorMatrix), (float)presentArgs.DrawRatio))
            {
                Rectangle rect = bounds;
                rect.Width = rect.Width;
                rect.Height = rect.Height;

                // Inset alignment keeps a pen wider than one pixel inside the rectangle rather
                // than centred on its edge.
                pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;

                presentArgs.Graphics.DrawRectangle(pen, rect);
            }
        }

        protected virtual void PresentThumbnailImage(ItemPresentArgs presentArgs, Rectangle bounds)
        {
            Graphics graphics = presentArgs.Graphics;
            ThumbnailImageData thumb = presentArgs.Target.MediaObject.ThumbnailImage;
            // An item whose thumbnail is not loaded yet (or was dropped to be loaded again, as a
            // rotated photo's is) is drawn without it until the loader brings it.
            if (thumb.ActualImage == null)
            {
                return;
            }

            // The image is drawn into the rectangle GraphicsUtility.GetLettorBoxRectangle returns
            // for the image size within bounds, and the four border lines are drawn on that same
            // rectangle's edges, not on bounds.
            System.Drawing.Imaging.ImageAttributes attr = presentArgs.ImageAttributes;

            Rectangle actualRect = GraphicsUtility.GetLettorBoxRectangle(thumb.ActualImageSize, bounds);
            graphics.DrawImage(thumb.ActualImage, actualRect, 0, 0, thumb.ActualImageSize.Width, thumb.ActualImageSize.Height,
                GraphicsUnit.Pixel, attr);


            Color colTop = GraphicsUtility.GetTransformedColor(
                GridView3DItemPresenterResources.GetColor(
                GridView3DItemPresenterResources.ColorType.ThumbnailImageBorderTop),
                presentArgs.ColorMatrix);

            Color colLeft = GraphicsUtility.GetTransformedColor(
                GridView3DItemPresenterResources.GetColor(
                GridView3DItemPresenterResources.ColorType.ThumbnailImageBorderLeft),
                presentArgs.ColorMatrix);

            Color colBottom = GraphicsUtility.GetTransformedColor(
                GridView3DItemPresenterResources.GetColor(
                GridView3DItemPresenterResources.ColorType.ThumbnailImageBorderBottom),
                presentArgs.ColorMatrix);

            Color colRight = GraphicsUtility.GetTransformedColor(
                GridView3DItemPresenterResources.GetColor(
                GridView3DItemPresenterResources.ColorType.ThumbnailImageBorderRight),
                presentArgs.ColorMatrix);


            // Each edge gets its own colour, so the four lines are drawn separately with one-pixel
            // pens.
            using (Pen penTop = new Pen(colTop))
            using (Pen penLeft = new Pen(colLeft))
            using (Pen penBottom = new Pen(colBottom))
            using (Pen penRight = new Pen(colRight))
            {
                graphics.DrawLine(penTop, actualRect.Left, actualRect.Top, actualRect.Right, actualRect.Top);
                graphics.DrawLine(penLeft, actualRect.Left, actualRect.Top, actualRect.Left, actualRect.Bottom);
                graphics.DrawLine(penBottom, actualRect.Left, actualRect.Bottom, actualRect.Right, actualRect.Bottom);
                graphics.DrawLine(penRight, actualRect.Right, actualRect.Top, actualRect.Right, actualRect.Bottom);
            }
        }

        /// <summary>
        /// Nothing is drawn when the media object sets HideCaption; otherwise the text is centred
        /// both ways in bounds and wrapped or clipped by DrawString.
        /// </summary>
        protected virtual void PresentCaption(ItemPresentArgs presentArgs, Rectangle bounds)
        {
            if (!presentArgs.Target.MediaObject.HideCaption)
            {
                string text = presentArgs.Target.MediaObject.CaptionText;
                RectangleF rect = bounds;
                using (SolidBrush brush = new SolidBrush(GraphicsUtility.GetTransformedColor(
                    GridView3DItemPresenterResources.GetColor(
                    GridView3DItemPresenterResources.ColorType.CaptionText),
                    presentArgs.ColorMatrix)))
                {
                    presentArgs.Graphics.DrawString(text, CaptionFont, brush, rect, CaptionFormat);
                }
            }
        }

        /// <summary>
        /// The background image is stretched over the whole bar, then the icons from
        /// ProvideStatusIcons are laid out from right to left; with the base hook returning null
        /// only the background is drawn.
        /// </summary>
        protected virtual void PresentStatusBar(ItemPresentArgs presentArgs, Rectangle bounds)
        {
            Bitmap back = GridView3DItemPresenterResources.GetStatusBarBackgroundImage
                (bounds);
            presentArgs.Graphics.DrawImage(back, bounds, 0, 0, back.Width, back.Height, GraphicsUnit.Pixel, presentArgs.ImageAttributes);

            List<Bitmap> icons = ProvideStatusIcons(presentArgs, bounds);
            if (icons != null && 0 < icons.Count)
            {
                Rectangle iconRect = bounds;

                foreach (Bitmap icon in icons)
                {
                    double iconHeight = icon.Height;
                    double iconWidth = icon.Width;

                    // Icons are scaled by DrawRatio; one taller than the bar keeps its aspect
                    // ratio in width. Example: bar height 14 and a 16x20 icon give width 16*14/20
                    // = 11.
                    Size iconSize = new Size((int)(presentArgs.DrawRatio * iconWidth), (int)(presentArgs.DrawRatio * iconHeight));
                    if (iconSize.Height > iconRect.Height)
                    {
                        int estimatedW = iconSize.Width * iconRect.Height;
                        iconSize.Width = Math.Max(1, estimatedW / iconSize.Height);
                    }

                    // Moves the slot left from the current right edge, leaving one pixel free.
                    // With bounds X 10 and width 100 the first 11-wide icon goes at X 98; after
                    // drawing, width is set to 1 so Right becomes 99, and an 8-wide icon goes at
                    // 90, directly beside it.
                    int shiftX = -1 - iconSize.Width;
                    iconRect.X = iconRect.Right + shiftX;
                    iconRect.Width = iconSize.Width;
                    // Stops laying out icons once a slot would start at a negative X, so icons
                    // that do not fit are dropped.
                    if (iconRect.X < 0)
                        break;

                    Rectangle drawIconRect = iconRect;
                    // An icon shorter than the bar is centred vertically; with bar height 14 and
                    // icon height 10 it moves down by 2.
                    if (drawIconRect.Height > iconSize.Height)
                    {
                        int blankHalf = (drawIconRect.Height - iconSize.Height) / 2;
                        drawIconRect.Y = drawIconRect.Y + blankHalf;
                        drawIconRect.Height = iconSize.Height;
                    }

                    presentArgs.Graphics.DrawImage(icon, drawIconRect, 0, 0, icon.Width, icon.Height,
                        GraphicsUnit.Pixel, presentArgs.ImageAttributes);

                    // Leaves the right edge at the drawn icon's left edge plus one, so the next
                    // shift of -1 - width puts the next icon flush against it.
                    iconRect.Width = 1;
                }
            }
        }

        /// <summary>
        /// Only selected items get it; the rectangle is pushed out by the border width from bounds
        /// and drawn with an inset pen of that width, so the stroke fills the band around bounds.
        /// </summary>
        protected virtual void PresentItemBorder(ItemPresentArgs presentArgs, Rectangle bounds)
        {
            if ((presentArgs.Target.States & GridView3DItemStates.Selected) == GridView3DItemStates.Selected)
            {
                Rectangle rect = bounds;
                rect.Inflate(m_itemBorderWidth, m_itemBorderWidth);
                rect.Width = rect.Width - 1;
                rect.Height = rect.Height - 1;

                using (Pen pen = new Pen(GridView3DItemPresenterResources.GetColor(
                    GridView3DItemPresenterResources.ColorType.SelectedItemBorder), m_itemBorderWidth))
                {
                    pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                    pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;

                    presentArgs.Graphics.DrawRectangle(pen, rect);
                }
            }
        }

        /// <summary>
        /// Draws only when VerifyShowDecoration allows it. Each image is scaled by DrawRatio and
        /// centred across bounds; for width 200 and a 40-wide image at ratio 1 the left offset is
        /// 80. The top image is drawn at y 0 and the bottom one ends at bounds.Height.
        /// </summary>
        protected virtual void PresentItemDecoration(ItemPresentArgs presentArgs, Rectangle bounds)
        {
            if(VerifyShowDecoration(presentArgs, bounds))
            {
                Image image = GridView3DItemPresenterResources.GetItemDecorationImage(GridView3DItemPresenterResources.DecorationType.Top);
                Size imageSize = new Size();
                imageSize.Width = (int)(presentArgs.DrawRatio * image.Width);
                imageSize.Height = (int)(presentArgs.DrawRatio * image.Height);
                int imageLeftX = (bounds.Width - imageSize.Width) / 2;

                presentArgs.Graphics.DrawImage(image, bounds.X + imageLeftX,
                    0, imageSize.Width, imageSize.Height);

                image = GridView3DItemPresenterResources.GetItemDecorationImage(
                    GridView3DItemPresenterResources.DecorationType.Bottom);

                imageSize.Width = (int)(presentArgs.DrawRatio * image.Width);
                imageSize.Height = (int)(presentArgs.DrawRatio * image.Height);
                imageLeftX = (bounds.Width - imageSize.Width) / 2;

                presentArgs.Graphics.DrawImage(image, bounds.X + imageLeftX,
                    bounds.Height - imageSize.Height, imageSize.Width, imageSize.Height);
            }
        }

        /// <summary>
        /// Fills the entire bounds, including the decoration band, with the Selected colour; that
        /// colour is not passed through ColorMatrix.
        /// </summary>
        protected virtual void PresentItemSelection(ItemPresentArgs presentArgs, Rectangle bounds)
        {
            if ((presentArgs.Target.States & GridView3DItemStates.Selected) == GridView3DItemStates.Selected)
            {
                using (SolidBrush brush = new SolidBrush(
                    GridView3DItemPresenterResources.GetColor(GridView3DItemPresenterResources.ColorType.Selected)))
                {
                    presentArgs.Graphics.FillRectangle(brush, bounds);
                }
            }
        }

        /// <summary>
        /// Hook for subclasses; the base always returns false, so the base presenter never draws
        /// decorations.
        /// </summary>
        protected virtual bool VerifyShowDecoration(ItemPresentArgs presentArgs, Rectangle bounds)
        {
            return false;
        }

        /// <summary>
        /// Hook for subclasses returning the status icons in right-to-left order; null or an empty
        /// list means no icons.
        /// </summary>
        protected virtual List<Bitmap> ProvideStatusIcons(ItemPresentArgs presentArgs, Rectangle bounds)
        {
            return null;
        }

        /// <summary>
        /// The caption font, format and line count set here feed every height calculation, so it
        /// runs before anything reads CaptionFont; the format centres text both horizontally and
        /// vertically.
        /// </summary>
        private void UpdateCaptionPresentationConfig()
        {
            m_captionFont = SystemFonts.IconTitleFont;
            m_captionBrush = Brushes.White;
            m_captionFormat = new StringFormat(StringFormat.GenericDefault);
            m_captionFormat.LineAlignment = StringAlignment.Center;
            m_captionFormat.Alignment = StringAlignment.Center;
            m_captionLineCount = 2;
        }
    }
}
