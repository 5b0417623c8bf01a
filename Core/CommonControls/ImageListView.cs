/*
 * Shows a scrollable grid of item images with mouse and keyboard focus, plus single, toggle and
 * range selection. The nested item list passes each add and remove made through its own methods
 * back to the view. The view then rescales new images to ItemImageSize, listens for later image
 * changes and recomputes the scroll range. Cell size is the image size plus two selection-line
 * widths plus the item margin, column and row counts follow from the client size, and the scroll
 * bar value counts whole rows. Selection is held both in each item's Selected flag and in
 * m_selectedItems, and the selection helpers update both together.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// Displays a collection of ImageListViewItems along with their images.
    /// </summary>
    public class ImageListView : UserControl
    {
        #region Member Variables

        // Child controls
        private VScrollBar ScrollBar;

        /// <summary>Required designer variable.</summary>
        private System.ComponentModel.Container components = null;

        // Item collection
        private ImageListViewItemList m_items;
        private Padding m_clientPadding;
        private Color m_selectionLineColor;
        // Desired image size for items
        private Size m_itemImageSize;
        private Padding m_itemMargin;
        private int m_selectionLineWidth;
        /// <summary>
        /// Full cell size in pixels, derived only by UpdateItemSize from image size, selection line
        /// width and margin.
        /// </summary>
        private Size m_itemSize;
        /// <summary>
        /// Width is the column count and Height the count of fully visible rows;
        /// UpdateVisibleItemCount keeps both at least 1, and the code divides by them.
        /// </summary>
        private Size m_visibleItemCount;
        private ImageListViewItem m_focusedItem;
        /// <summary>
        /// Anchor for Shift range selection; single and toggle selection clear it so the next Shift
        /// action anchors at the focused item.
        /// </summary>
        private ImageListViewItem m_rangeSelectionStartItem;
        /// <summary>
        /// Holds the items whose Selected flag is true, so selection can be cleared without
        /// scanning the whole item list.
        /// </summary>
        private List<ImageListViewItem> m_selectedItems;
        private Color m_transparentColor;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ImageListView class.
        /// </summary>
        public ImageListView()
        {
            // Must run first: it creates ScrollBar, which UpdateVisibleItemCount reads, and
            // setting Size there can raise OnSizeChanged before m_items exists.
            InitializeComponent();

            // Set before any item is added, because AdjustItemImageSize reads it each time an
            // image is rescaled.
            TransparentColor = Color.FromArgb(255, 127, 0, 0);
            m_items = new ImageListViewItemList(this);
            m_selectedItems = new List<ImageListViewItem>();
            m_itemImageSize = new Size(32, 32);
            ClientPadding = new Padding(2);
            m_itemMargin = new Padding(1);
            m_selectionLineWidth = 3;
            SelectionLineColor = Color.FromArgb(0, 255, 255);
            // With these defaults each cell is 32 + 2*3 + 2*1 = 40 pixels square; the call also
            // sets the visible counts and the scroll range.
            UpdateItemSize();
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Creates the right-docked scroll bar whose value is the index of the top visible row;
        /// double buffering reduces flicker from the frequent Invalidate and Update repaints.
        /// </summary>
        private void InitializeComponent()
        {
            this.ScrollBar = new System.Windows.Forms.VScrollBar();
            this.SuspendLayout();
            // 
            // ScrollBar
            // 
            this.ScrollBar.Dock = System.Windows.Forms.DockStyle.Right;
            this.ScrollBar.LargeChange = 1;
            this.ScrollBar.Location = new System.Drawing.Point(151, 0);
            this.ScrollBar.Maximum = 0;
            this.ScrollBar.Name = "ScrollBar";
            this.ScrollBar.Size = new System.Drawing.Size(15, 157);
            this.ScrollBar.TabIndex = 0;
            this.ScrollBar.ValueChanged += new System.EventHandler(this.ScrollBar_ValueChanged);
            // 
            // ImageListView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ScrollBar);
            this.DoubleBuffered = true;
            this.Name = "ImageListView";
            this.Size = new System.Drawing.Size(166, 157);
            this.ResumeLayout(false);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the collection of items contained in the image list view.
        /// </summary>
        public ImageListViewItemList Items
        {
            get { return m_items; }
        }

        /// <summary>
        /// Gets the collection of selected items.
        /// </summary>
        public ReadOnlyCollection<ImageListViewItem> SelectedItems
        {
            // Wraps the live list, so callers see later selection changes but cannot modify it.
            get { return m_selectedItems.AsReadOnly(); }
        }

        /// <summary>
        /// Gets or sets the desired image size for items.
        /// </summary>
        public Size ItemImageSize
        {
            get { return m_itemImageSize; }
            set
            {
                m_itemImageSize = value;
                // Images are rescaled from their current bitmaps before the cell size is
                // recomputed for the new box.
                AdjustAllItemImageSize();
                UpdateItemSize();
            }
        }

        /// <summary>
        /// Gets or sets the padding around the item area.
        /// </summary>
        public Padding ClientPadding
        {
            get { return m_clientPadding; }
            set { m_clientPadding = value; }
        }

        /// <summary>
        /// Gets or sets the margin around each item.
        /// </summary>
        public Padding ItemMargin
        {
            get { return m_itemMargin; }
            set
            {
                m_itemMargin = value;
                UpdateItemSize();
            }
        }

        /// <summary>
        /// Gets or sets the width of the selection line.
        /// </summary>
        public int SelectionLineWidth
        {
            get { return m_selectionLineWidth; }
            set
            {
                // The width must be at least 1 pixel; zero or negative values throw.
                if (value < 1)
                    throw new ArgumentOutOfRangeException("value");
                m_selectionLineWidth = value;
                UpdateItemSize();
            }
        }

        /// <summary>
        /// Gets or sets the color of the selection line.
        /// </summary>
        public Color SelectionLineColor
        {
            get { return m_selectionLineColor; }
            set { m_selectionLineColor = value; }
        }

        /// <summary>
        /// Gets or sets the color that is kept out of item images.
        /// </summary>
        public Color TransparentColor
        {
            get { return m_transparentColor; }
            set { m_transparentColor = value; }
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Maps each grid cell to item index columns*(row+scroll value)+column and draws only cells
        /// that intersect the clip rectangle.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle itemBounds = new Rectangle();
            itemBounds.Width = m_itemSize.Width;
            itemBounds.Height = m_itemSize.Height;

            // Uses <= so the partly visible row below the last full row is also painted; with 3
            // visible rows, rows 0 to 3 are drawn.
            for (int row = 0; row <= m_visibleItemCount.Height; row++)
            {
                itemBounds.Y = ClientPadding.Top + m_itemSize.Height * row;
                // Later rows lie further down, so once a row starts below the clip rectangle, no
                // later row can intersect it.
                if (itemBounds.Y > e.ClipRectangle.Bottom)
                    break;

                for (int column = 0; column < m_visibleItemCount.Width; column++)
                {
                    // Example: 3 columns, scroll value 2, row 1, column 0 gives index 3*(1+2)+0 =
                    // 9.
                    int index = m_visibleItemCount.Width * (row + ScrollBar.Value) + column;
                    // Returns rather than breaks because every later cell has a higher index.
                    if (index >= m_items.Count)
                        return;

                    itemBounds.X = ClientPadding.Left + m_itemSize.Width * column;
                    if (itemBounds.X > e.ClipRectangle.Right)
                        break;

                    if (e.ClipRectangle.IntersectsWith(itemBounds))
                        DrawItem(m_items[index], e.Graphics, itemBounds);
                }
            }
        }

        /// <summary>
        /// Repaints only when the column or row count changes, since cell placement depends only on
        /// those counts.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            Size oldVisibleItemCount = m_visibleItemCount;
            UpdateVisibleItemCount();
            if (oldVisibleItemCount != m_visibleItemCount)
            {
                this.Invalidate();
                this.Update();
            }
            base.OnSizeChanged(e);
        }

        /// <summary>
        /// Without this, WinForms treats arrows and Space as dialog navigation keys, and they never
        /// reach OnKeyDown, including with the Shift and Control variants listed here.
        /// </summary>
        protected override bool IsInputKey(Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Left:
                case Keys.Left | Keys.Shift:
                case Keys.Left | Keys.Control:
                    return true;
                case Keys.Right:
                case Keys.Right | Keys.Shift:
                case Keys.Right | Keys.Control:
                    return true;
                case Keys.Up:
                case Keys.Up | Keys.Shift:
                case Keys.Up | Keys.Control:
                    return true;
                case Keys.Down:
                case Keys.Down | Keys.Shift:
                case Keys.Down | Keys.Control:
                    return true;
                case Keys.Space:
                case Keys.Space | Keys.Control:
                    return true;
            }
            return base.IsInputKey(keyData);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
            {
                base.OnMouseDown(e);
                return;
            }

            // This is null for clicks in the padding, on an empty cell or to the right of the
            // grid.
            ImageListViewItem item = GetItemAt(e.Location);
            // Shift is tested before Control, so a Shift+Control click extends the range.
            if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift)
            {
                if (item != null)
                {
                    // The range is built before SetFocus so that a new anchor comes from the
                    // previously focused item.
                    SelectItemRange(item);
                    SetFocus(item);
                }
            }
            else if ((Control.ModifierKeys & Keys.Control) == Keys.Control)
            {
                if (item != null)
                {
                    ReverseItemSelection(item);
                    SetFocus(item);
                }
            }
            else
            {
                // A plain click on an empty spot clears the selection, while SetFocus(null) leaves
                // focus where it was.
                SelectSingleItem(item);
                SetFocus(item);
            }
            this.Invalidate();
            this.Update();
            base.OnMouseDown(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // Example: one notch toward the user gives a delta of -120, so steps is -1; with 3
            // scroll lines the value grows by 3 rows.
            int steps = e.Delta / SystemInformation.MouseWheelScrollDelta;
            int value = ScrollBar.Value - SystemInformation.MouseWheelScrollLines * steps;
            if (value < 0)
                value = 0;
            // Maximum - LargeChange + 1 is the value that shows the last page; with 10 rows and 4
            // visible rows it is 6, showing rows 6 to 9.
            if (value > ScrollBar.Maximum - ScrollBar.LargeChange + 1)
                value = ScrollBar.Maximum - ScrollBar.LargeChange + 1;
            // The ValueChanged handler repaints the grid.
            ScrollBar.Value = value;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            // Stays -1 without a focused item, so no arrow-key case finds a target.
            int index = -1;
            if (m_focusedItem != null)
                index = m_items.IndexOf(m_focusedItem);

            ImageListViewItem newFocusedItem = null;
            switch (e.KeyCode)
            {
                case Keys.Space:
                    if (m_focusedItem != null)
                    {
                        // Control+Space toggles the item; plain Space only adds it and never
                        // clears other selections.
                        if (e.Control)
                        {
                            ReverseItemSelection(m_focusedItem);
                            this.Invalidate();
                            this.Update();
                        }
                        else if (!m_focusedItem.Selected)
                        {
                            m_focusedItem.Selected = true;
                            m_selectedItems.Add(m_focusedItem);
                            this.Invalidate();
                            this.Update();
                        }
                    }
                    break;
                case Keys.Left:
                    // index % columns is the column, so Left stops at the first column without
                    // wrapping; with 3 columns, index 3 is column 0 and does not move.
                    if (index >= 0 && index % m_visibleItemCount.Width > 0)
                        newFocusedItem = m_items[index - 1];
                    break;
                case Keys.Up:
                    if (index >= 0 && index - m_visibleItemCount.Width >= 0)
                        newFocusedItem = m_items[index - m_visibleItemCount.Width];
                    break;
                case Keys.Right:
                    // Also stops at the last item of a partly filled last row.
                    if (index >= 0 && index % m_visibleItemCount.Width < m_visibleItemCount.Width - 1 && index + 1 < m_items.Count)
                        newFocusedItem = m_items[index + 1];
                    break;
                case Keys.Down:
                    // Moves down by one row of columns, and does nothing when the cell below is
                    // empty.
                    if (index >= 0 && index + m_visibleItemCount.Width < m_items.Count)
                        newFocusedItem = m_items[index + m_visibleItemCount.Width];
                    break;
            }

            if (newFocusedItem != null)
            {
                if (e.Shift)
                {
                    SelectItemRange(newFocusedItem);
                    SetFocus(newFocusedItem);
                }
                else if (e.Control)
                {
                    // Control+arrow moves only the focus, so the selection stays and Space can
                    // toggle at the new spot.
                    SetFocus(newFocusedItem);
                }
                else
                {
                    SelectSingleItem(newFocusedItem);
                    SetFocus(newFocusedItem);
                }
                this.Invalidate();
                this.Update();
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// Repaints because DrawItem draws the focus rectangle only while the control contains
        /// focus.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            this.Invalidate();
            this.Update();
        }

        protected override void OnLostFocus(EventArgs e)
        {
            this.Invalidate();
            this.Update();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        #endregion

        #region Item Collection Handlers

        /// <summary>
        /// Runs after the item is already in the list, so UpdateScrollRange counts it; the first
        /// item added gets focus when nothing has it.
        /// </summary>
        private void ImageListViewItemList_ItemAdded(ImageListViewItem item)
        {
            AdjustItemImageSize(item);
            // Later Image assignments are rescaled as well; ItemRemoved drops this subscription.
            item.ImageChanged += new EventHandler(ImageListViewItem_ImageChanged);
            UpdateScrollRange();
            if (m_focusedItem == null)
                SetFocus(item);
            this.Invalidate();
            this.Update();
        }

        private void ImageListViewItemList_ItemRemoved(ImageListViewItem item, int index)
        {
            // A new delegate with the same target and method compares equal, so this removes the
            // handler added in ItemAdded.
            item.ImageChanged -= new EventHandler(ImageListViewItem_ImageChanged);
            UpdateScrollRange();
            // Focus moves to the item that now sits at the removed slot, or to the new last item;
            // removing index 4 of 5 leaves 4 items, so index 3 gets focus.
            if (item.Focused)
            {
                if (index >= m_items.Count)
                    index = m_items.Count - 1;
                if (index >= 0)
                    SetFocus(m_items[index]);
                else
                    m_focusedItem = null;
            }
            m_selectedItems.Remove(item);
            this.Invalidate();
            this.Update();
        }

        private void ImageListViewItem_ImageChanged(object sender, EventArgs e)
        {
            // The assignment inside AdjustItemImageSize raises this event too; that second pass
            // returns early because the scaled image already fits.
            AdjustItemImageSize((ImageListViewItem)sender);
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Scales the item's image to fit ItemImageSize, keeping its aspect ratio, then moves every
        /// pixel that equals TransparentColor off that color.
        /// </summary>
        private unsafe void AdjustItemImageSize(ImageListViewItem item)
        {
            if (item.Image == null)
                return;

            // Skips images that fit and already touch the box on one side, such as 32x20 in a
            // 32x32 box.
            if (item.Image.Width <= m_itemImageSize.Width && item.Image.Height <= m_itemImageSize.Height &&
                (item.Image.Width == m_itemImageSize.Width || item.Image.Height == m_itemImageSize.Height))
                return;

            double ratioX = (double)m_itemImageSize.Width / item.Image.Width;
            double ratioY = (double)m_itemImageSize.Height / item.Image.Height;
            int width, height;
            // The smaller ratio marks the limiting side: 64x48 in 32x32 gives 0.5 and 0.667, so
            // 32x24; 16x8 gives 2 and 4, so 32x16, which means small images are enlarged.
            if (ratioX < ratioY)
            {
                width = m_itemImageSize.Width;
                // Keeps at least one pixel; a 1000x2 image in 32x32 would give (int)(2*0.032) = 0,
                // so it becomes 1.
                height = Math.Max((int)(item.Image.Height * ratioX), 1);
            }
            else
            {
                width = Math.Max((int)(item.Image.Width * ratioY), 1);
                height = m_itemImageSize.Height;
            }

            Bitmap oldImage = item.Image;
            // The Image setter copies the bitmap and raises ImageChanged.
            item.Image = new Bitmap(oldImage, width, height);
            if (oldImage != null)
                oldImage.Dispose();

            Rectangle lockBounds = new Rectangle(0, 0, item.Image.Width, item.Image.Height);
            // In 24bpp RGB format each pixel is stored in memory as the bytes B, G, R, which the
            // loop below relies on.
            BitmapData data = item.Image.LockBits(lockBounds, ImageLockMode.ReadWrite, PixelFormat.Format24bppRgb);
            if (data != null)
            {
                Color transparent = TransparentColor;
                byte* scan0 = (byte*)data.Scan0.ToPointer();
                // Stride can exceed width*3 because rows are padded, so rows are reached through
                // Stride and only the pixel bytes are visited.
                int rowLength = item.Image.Width * 3;
                for (int y = 0; y < item.Image.Height; y++)
                {
                    byte* row = scan0 + y * data.Stride;
                    for (int x = 0; x < rowLength; x += 3)
                    {
                        // The red byte of a matching pixel is raised by one, so no scaled image
                        // pixel equals TransparentColor; with the default red value 127 it becomes
                        // 128.
                        if (row[x] == transparent.B && row[x + 1] == transparent.G && row[x + 2] == transparent.R)
                            row[x + 2] = (byte)(transparent.R + 1);
                    }
                }
                item.Image.UnlockBits(data);
            }
        }

        private void AdjustAllItemImageSize()
        {
            foreach (ImageListViewItem item in m_items)
                AdjustItemImageSize(item);
        }

        private void UpdateItemSize()
        {
            m_itemSize = m_itemImageSize;
            m_itemSize.Width += m_selectionLineWidth * 2;
            m_itemSize.Height += m_selectionLineWidth * 2;
            // Margin is added after the two selection-line widths; 32 + 6 + 2 = 40 with the
            // defaults.
            m_itemSize.Width += m_itemMargin.Horizontal;
            m_itemSize.Height += m_itemMargin.Vertical;
            UpdateVisibleItemCount();
        }

        private void UpdateVisibleItemCount()
        {
            Size availableSize = this.ClientSize;
            // The docked scroll bar's width and both side paddings are removed, but only the top
            // padding is removed from the height.
            availableSize.Width -= ScrollBar.Width;
            availableSize.Width -= ClientPadding.Horizontal;
            availableSize.Height -= ClientPadding.Top;

            if (m_itemSize.Width != 0)
                m_visibleItemCount.Width = Math.Max(availableSize.Width / m_itemSize.Width, 1);
            else
                m_visibleItemCount.Width = 1;

            if (m_itemSize.Height != 0)
                m_visibleItemCount.Height = Math.Max(availableSize.Height / m_itemSize.Height, 1);
            else
                m_visibleItemCount.Height = 1;

            // One page of scrolling equals the number of fully visible rows.
            ScrollBar.LargeChange = Math.Max(m_visibleItemCount.Height, 1);
            UpdateScrollRange();
        }

        private void UpdateScrollRange()
        {
            // Needed because size changes during InitializeComponent reach this before the
            // constructor assigns m_items.
            if (m_items == null)
                return;

            // Ceiling division: 7 items in 3 columns gives (6+3)/3 = 3 rows and Maximum 2; an
            // empty list gives Maximum 0.
            int rowCount = (m_items.Count - 1 + m_visibleItemCount.Width) / m_visibleItemCount.Width;
            ScrollBar.Maximum = Math.Max(rowCount - 1, 0);
            // Pulls the view back when items are removed or rows become visible, so it does not
            // scroll past the last page.
            if (ScrollBar.Value > ScrollBar.Maximum - ScrollBar.LargeChange + 1)
                ScrollBar.Value = ScrollBar.Maximum - ScrollBar.LargeChange + 1;
        }

        private void DrawItem(ImageListViewItem item, Graphics graphics, Rectangle itemBounds)
        {
            // The cell shrinks by the margin and then by the selection width on each side; a
            // 40-pixel cell leaves a 32-pixel image box.
            Rectangle imageBounds = itemBounds;
            imageBounds.X += m_itemMargin.Left;
            imageBounds.Y += m_itemMargin.Top;
            imageBounds.Width -= m_itemMargin.Horizontal;
            imageBounds.Height -= m_itemMargin.Vertical;
            imageBounds.Inflate(-m_selectionLineWidth, -m_selectionLineWidth);
            if (item.Image != null)
            {
                // Centers the image in the box; a 32x20 image in a 32x32 box moves down by 6
                // pixels.
                imageBounds.X += (imageBounds.Width - item.Image.Width) / 2;
                imageBounds.Y += (imageBounds.Height - item.Image.Height) / 2;
                imageBounds.Width = item.Image.Width;
                imageBounds.Height = item.Image.Height;
            }

            if (item.Selected)
            {
                // Fills behind the image, which is drawn last over it, so only a band of the line
                // width shows around the image.
                Rectangle selectionBounds = imageBounds;
                selectionBounds.Inflate(m_selectionLineWidth, m_selectionLineWidth);
                using (SolidBrush brush = new SolidBrush(SelectionLineColor))
                {
                    graphics.FillRectangle(brush, selectionBounds);
                }
            }

            // The focus rectangle traces the outer edge of that same band.
            if (item.Focused && this.ContainsFocus)
            {
                Rectangle focusBounds = imageBounds;
                focusBounds.Inflate(m_selectionLineWidth, m_selectionLineWidth);
                ControlPaint.DrawFocusRectangle(graphics, focusBounds);
            }

            if (item.Image != null)
                graphics.DrawImage(item.Image, imageBounds);
        }

        private void ScrollBar_ValueChanged(object sender, EventArgs e)
        {
            this.Invalidate();
            this.Update();
        }

        /// <summary>
        /// Example: padding 2, cell 40, point (85,50), scroll value 1 gives column 2 and row 1+1 =
        /// 2, so index 3*2+2 = 8.
        /// </summary>
        private ImageListViewItem GetItemAt(Point point)
        {
            ImageListViewItem item = null;
            if (point.X >= ClientPadding.Left && point.Y >= ClientPadding.Top &&
                point.X < ClientPadding.Left + m_visibleItemCount.Width * m_itemSize.Width)
            {
                int column = (point.X - ClientPadding.Left) / m_itemSize.Width;
                // There is no bottom bound; rows past the items give an index of Count or more,
                // and the method returns null.
                int row = (point.Y - ClientPadding.Top) / m_itemSize.Height + ScrollBar.Value;
                int index = m_visibleItemCount.Width * row + column;
                if (index >= 0 && index < m_items.Count)
                    item = m_items[index];
            }
            return item;
        }

        private void SetFocus(ImageListViewItem item)
        {
            if (item == null)
                return;

            if (m_focusedItem != null)
                m_focusedItem.Focused = false;
            item.Focused = true;
            // Assigned before ScrollToItem, which reads m_focusedItem rather than its argument.
            m_focusedItem = item;
            ScrollToItem(item);
        }

        private void SelectSingleItem(ImageListViewItem item)
        {
            foreach (ImageListViewItem selectedItem in m_selectedItems)
                selectedItem.Selected = false;
            m_selectedItems.Clear();
            if (item != null)
            {
                item.Selected = true;
                m_selectedItems.Add(item);
            }
            // Clearing the anchor makes the next Shift action start from the focused item.
            m_rangeSelectionStartItem = null;
        }

        private void ReverseItemSelection(ImageListViewItem item)
        {
            if (item == null)
                return;

            if (item.Selected)
            {
                item.Selected = false;
                m_selectedItems.Remove(item);
            }
            else
            {
                item.Selected = true;
                m_selectedItems.Add(item);
            }
            m_rangeSelectionStartItem = null;
        }

        private void SelectItemRange(ImageListViewItem item)
        {
            if (item == null)
                return;

            // The first Shift action anchors at the focused item, or at the first item when
            // nothing has focus.
            if (m_rangeSelectionStartItem == null)
            {
                if (m_focusedItem != null)
                    m_rangeSelectionStartItem = m_focusedItem;
                else if (m_items.Count > 0)
                    m_rangeSelectionStartItem = m_items[0];
                else
                    return;
            }

            foreach (ImageListViewItem selectedItem in m_selectedItems)
                selectedItem.Selected = false;
            m_selectedItems.Clear();

            int start = m_items.IndexOf(m_rangeSelectionStartItem);
            int end = m_items.IndexOf(item);
            // The swap lets ranges run either way; anchor 5 with target 2 selects 2 to 5.
            if (start > end)
            {
                int temp = start;
                start = end;
                end = temp;
            }
            for (int i = start; i <= end; i++)
            {
                // When IndexOf returns -1 for an item no longer in the list, this check skips that
                // index.
                if (i >= 0 && i < m_items.Count)
                {
                    m_items[i].Selected = true;
                    m_selectedItems.Add(m_items[i]);
                }
            }
        }

        private void ScrollToItem(ImageListViewItem item)
        {
            if (item == null)
                return;

            int index = m_items.IndexOf(m_focusedItem);
            int firstVisible = m_visibleItemCount.Width * ScrollBar.Value;
            int lastVisible = firstVisible + m_visibleItemCount.Width * m_visibleItemCount.Height - 1;
            // Above the view, the item's row becomes the top row; below it, the item's row becomes
            // the last visible row. With 3 columns and 3 rows, index 17 is row 5, so the value
            // becomes 3.
            if (index < firstVisible)
                ScrollBar.Value = index / m_visibleItemCount.Width;
            else if (index > lastVisible)
                ScrollBar.Value = index / m_visibleItemCount.Width - ScrollBar.LargeChange + 1;
        }

        #endregion

        #region ImageListViewItemList

        /// <summary>
        /// Represents the collection of items in an ImageListView.
        /// </summary>
        public class ImageListViewItemList : List<ImageListViewItem>
        {
            private ImageListView m_listView;

            public ImageListViewItemList(ImageListView listView)
            {
                if (listView == null)
                    throw new ArgumentNullException("listView");
                m_listView = listView;
            }

            /// <summary>
            /// These methods hide the List methods with new, so only calls made through this type
            /// notify the view; calls through a List or interface reference reach the base methods.
            /// </summary>
            public new void Add(ImageListViewItem item)
            {
                if (item == null)
                    throw new ArgumentNullException("item");
                // The item is added before the view is notified, so the handler sees it in the
                // list.
                base.Add(item);
                m_listView.ImageListViewItemList_ItemAdded(item);
            }

            public new void AddRange(IEnumerable<ImageListViewItem> collection)
            {
                if (collection == null)
                    throw new ArgumentNullException("collection");
                foreach (ImageListViewItem item in collection)
                    Add(item);
            }

            public new bool Remove(ImageListViewItem item)
            {
                // The index is taken before removal, so the handler gets the slot the item held.
                int index = IndexOf(item);
                bool removed = base.Remove(item);
                if (removed)
                    m_listView.ImageListViewItemList_ItemRemoved(item, index);
                return removed;
            }

            public new int RemoveAll(Predicate<ImageListViewItem> match)
            {
                int count = 0;
                // Loops over a copy so that removing items does not invalidate the enumeration.
                foreach (ImageListViewItem item in new List<ImageListViewItem>(this))
                {
                    if (match(item))
                    {
                        int index = IndexOf(item);
                        Remove(item);
                        m_listView.ImageListViewItemList_ItemRemoved(item, index);
                        count++;
                    }
                }
                return count;
            }

            public new void RemoveAt(int index)
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException("index");
                ImageListViewItem item = this[index];
                base.RemoveAt(index);
                m_listView.ImageListViewItemList_ItemRemoved(item, index);
            }

            public new void RemoveRange(int index, int count)
            {
                if (index < 0 || index >= Count)
                    throw new ArgumentOutOfRangeException("index");
                if (count < 0 || index + count > Count)
                    throw new ArgumentOutOfRangeException("count");
                for (int i = 0; i < count; i++)
                {
                    // Removes at the same index each time because later items shift down into it.
                    ImageListViewItem item = this[index];
                    base.RemoveAt(index);
                    m_listView.ImageListViewItemList_ItemRemoved(item, index);
                }
            }

            public new void Clear()
            {
                // Each removal goes through Remove, so every item is reported and focus and
                // selection stay in step.
                while (Count > 0)
                    Remove(this[0]);
            }
        }

        #endregion
    }
}
