/*
 * A WinForms control that shows one horizontal row of square image cells with a scroll bar,
 * optional captions and mouse selection. Items live in an observable collection. Adding, removing
 * or resetting items resizes new images to the current cell, recomputes the scroll range and
 * repaints. The cell side follows the drawing surface's height, so resizing the control rescales
 * every item bitmap. The scroll bar's Value is the index of the first drawn item, and painting and
 * click hit-testing lay out cells the same way from it. Clicks change item Selected flags and
 * raise SelectChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {

    /// <summary>
    /// ImageList control to show image list.
    /// </summary>
    public class ImageListControl : UserControl {
        #region Const Fields
        /// <summary>
        /// Pixel gap around and between cells; painting and hit-testing both use it, so they must
        /// stay in step.
        /// </summary>
        private static readonly int s_margin = 2;
        /// <summary>
        /// Gap between an image and its caption; it is counted twice when UpdateItemSize reserves
        /// caption height.
        /// </summary>
        private static readonly int s_textMargin = 2;
        #endregion
        #region Fields
        private bool m_showItemText;
        private bool m_singleSelection;
        private bool m_hideSelection;
        private bool m_deselectItemOnClickSpace;
        private ObservableCollection<ImageListItem> m_items;
        /// <summary>
        /// Cell width in pixels; UpdateItemSize keeps it equal to m_imageHeight.
        /// </summary>
        private int m_imageWidth;
        private int m_imageHeight;
        /// <summary>
        /// Index of the last clicked item, used as the anchor for Shift range selection; it starts
        /// at 0 and may be past the end after removals, so it is clamped before use.
        /// </summary>
        private int m_lastClickFace;
        #endregion
        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="ImageListControl"/> class.
        /// </summary>
        public ImageListControl() {
            // If any setup step throws, the finally block disposes the partly built control before
            // the exception propagates.
            bool initialized = false;
            try {
                this.InitializeComponent();
                this.DeselectItemOnClickSpace = true;
                m_items = new ObservableCollection<ImageListItem>();
                // The handler is attached before sizing so later additions are resized; the
                // collection is still empty, so UpdateItemSize resizes nothing yet.
                m_items.CollectionChanged += new NotifyCollectionChangedEventHandler(Items_CollectionChanged);
                // With the designer height of 88 and no captions, the cell becomes 88 − 4 = 84
                // pixels square.
                UpdateItemSize();
                UpdateScrollState();
                initialized = true;
            } finally {
                if (! initialized) {
                    Dispose(true);
                }
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// Gets the items.
        /// </summary>
        /// <value>
        /// The items.
        /// </value>
        public ObservableCollection<ImageListItem> Items {
            get {
                return m_items;
            }
        }
        /// <summary>
        /// Gets the selected indices.
        /// </summary>
        /// <value>
        /// The selected indices.
        /// </value>
        public List<int> SelectedIndices {
            // Builds a new list on each call with the ascending indices of selected items; the
            // list is empty when nothing is selected.
            get {
                int i;
                List<int> list = new List<int>();
                ObservableCollection<ImageListItem> items = m_items;
                if (items != null && items.Count > 0) {
                    for (i = 0; i < m_items.Count; i++) {
                        if (m_items[i].Selected) {
                            list.Add(i);
                        }
                    }
                }
                return list;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether to show item text.
        /// </summary>
        /// <value>
        ///   <c>true</c> if to show item text; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        public bool ShowItemText {
            // The setter only stores the flag; cell height and caption space are recomputed on the
            // next size change, and captions appear on the next paint.
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return m_showItemText;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                m_showItemText = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [single selection].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [single selection]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        public bool SingleSelection {
            // When true, every click on an item clears the other selections first, and Shift and
            // Ctrl have no effect.
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return m_singleSelection;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                m_singleSelection = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [hides the selection].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [hides the selection]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(false)]
        public bool HideSelection {
            // When true, the selection border is not drawn and mouse clicks change nothing.
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return m_hideSelection;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                m_hideSelection = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [deselect item on click space].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [deselect item on click space]; otherwise, <c>false</c>.
        /// </value>
        [DefaultValue(true)]
        public bool DeselectItemOnClickSpace {
            // Decides whether a click that hits no item clears the selection and raises
            // SelectChanged.
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return m_deselectItemOnClickSpace;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set {
                m_deselectItemOnClickSpace = value;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Occurs when [select changed].
        /// </summary>
        public event EventHandler SelectChanged;
        #endregion

        #region Methods
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            // The base Dispose runs in a finally block, so it still happens if disposing the
            // container throws.
            if (disposing) {
                try {
                    if (this.components != null) {
                        this.components.Dispose();
                    }
                } finally {
                    base.Dispose(disposing);
                }
            } else {
                base.Dispose(disposing);
            }
        }
        /// <summary>
        /// Called when [select changed].
        /// </summary>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void OnSelectChanged(EventArgs e) {
            // Copying to a local means a handler removed between the null check and the call
            // cannot cause a null invocation.
            EventHandler handler = SelectChanged;
            if (handler != null) {
                handler(this, e);
            }
        }

        #region initialize
        private void InitializeComponent() {
            HScrollBar = new HScrollBar();
            ImageViewControl = new DoubleBufferedControl();
            SuspendLayout();
            // 
            // HScrollBar
            // 
            HScrollBar.Dock = DockStyle.Bottom;
            HScrollBar.Location = new Point(0, 88);
            HScrollBar.Name = "HScrollBar";
            HScrollBar.Size = new Size(561, 14);
            HScrollBar.TabIndex = 0;
            HScrollBar.ValueChanged += new EventHandler(HScrollBar_ValueChanged);
            // 
            // ImageViewControl
            // 
            ImageViewControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ImageViewControl.BackColor = Color.White;
            ImageViewControl.Location = new Point(0, 0);
            ImageViewControl.Margin = new Padding(0);
            ImageViewControl.Name = "ImageViewControl";
            ImageViewControl.Size = new Size(561, 88);
            ImageViewControl.TabIndex = 1;
            ImageViewControl.Text = "doubleBufferedControl1";
            ImageViewControl.MouseClick += new MouseEventHandler(ImageViewControl_MouseClick);
            ImageViewControl.Paint += new PaintEventHandler(ImageViewControl_Paint);
            ImageViewControl.SizeChanged += new EventHandler(ImageViewControl_SizeChanged);
            //
            // ImageListControl
            //
            this.AutoScaleMode = AutoScaleMode.None;
            this.BackColor = Color.Transparent;
            this.Controls.Add(this.ImageViewControl);
            this.Controls.Add(this.HScrollBar);
            this.Font = new Font("MS UI Gothic", 12F, FontStyle.Regular, GraphicsUnit.Pixel, (byte)128);
            this.Margin = new Padding(4);
            this.Name = "ImageListControl";
            this.Size = new Size(561, 102);
            this.ResumeLayout(false);
        }
        /// <summary>
        /// Value is the first visible item index, Maximum is the last item index, and LargeChange
        /// is the number of whole cells that fit.
        /// </summary>
        private HScrollBar HScrollBar;
        /// <summary>
        /// Double-buffered surface on which every cell is painted and hit-tested.
        /// </summary>
        private DoubleBufferedControl ImageViewControl;
        private Container components;
        #endregion

        /// <summary>
        /// Handles Add, Remove and Reset. On Add, the new images are scaled to the current cell and
        /// the view scrolls to the last full page. Example: with 10 items and LargeChange 6, Value
        /// becomes 4, so items 4 to 9 show.
        /// </summary>
        private void Items_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
            if (e.Action == NotifyCollectionChangedAction.Add) {
                foreach (ImageListItem item in e.NewItems) {
                    item.Resize(new Size(m_imageWidth, m_imageHeight));
                }
                UpdateScrollState();
                HScrollBar.Value = Math.Max(0, m_items.Count - HScrollBar.LargeChange);
                ImageViewControl.Invalidate();
                // Update paints immediately instead of waiting for the queued paint message.
                ImageViewControl.Update();
            }
            if (e.Action == NotifyCollectionChangedAction.Remove) {
                UpdateScrollState();
                int maxScrollValue = m_items.Count - HScrollBar.LargeChange;
                // If Value now points at or beyond the last full page, it is pulled back so the
                // row does not end in blank space. With 5 items and LargeChange 6, it becomes 0.
                if (HScrollBar.Value >= maxScrollValue) {
                    HScrollBar.Value = Math.Max(0, m_items.Count - HScrollBar.LargeChange);
                }
                ImageViewControl.Invalidate();
                ImageViewControl.Update();
            }
            if (e.Action == NotifyCollectionChangedAction.Reset) {
                UpdateScrollState();
                // Same clamp as after a removal; a cleared collection gives Maximum 0 and Value 0.
                int maxScrollValue = m_items.Count - HScrollBar.LargeChange;
                if (HScrollBar.Value >= maxScrollValue) {
                    HScrollBar.Value = Math.Max(0, m_items.Count - HScrollBar.LargeChange);
                }
                ImageViewControl.Invalidate();
                ImageViewControl.Update();
            }
        }

        /// <summary>
        /// Draws items from the scroll Value onward, one cell per step, until the items run out or
        /// a cell would start past the right edge. Square images fill the cell; others are fitted
        /// inside it with their aspect ratio kept and are centred.
        /// </summary>
        private void ImageViewControl_Paint(object sender, PaintEventArgs e) {
            int itemIndex;
            Rectangle position = new Rectangle();
            ObservableCollection<ImageListItem> items = m_items;
            if (items != null && items.Count != 0) {
                using (Pen borderPen = new Pen(Color.FromArgb(0xff, 0x25, 0xb3, 0xff), 2f))
                using (SolidBrush foreBrush = new SolidBrush(ForeColor)) {
                    using (StringFormat sf = new StringFormat(StringFormat.GenericDefault)) {
                        sf.Alignment = StringAlignment.Center;
                        sf.Trimming = StringTrimming.EllipsisCharacter;
                        //
                        // 表示目標をすべて描画
                        //
                        int index = 0;
                        itemIndex = HScrollBar.Value;
                        if (itemIndex < m_items.Count) {
                            do {
                                // x comes from the drawn-cell counter, not the item index, so the
                                // first drawn item always sits at the left margin.
                                int x = (m_imageWidth + s_margin) * index;

                                // 描画領域を事前設定
                                Rectangle shrinkedPosition = new Rectangle(s_margin + x, s_margin, m_imageWidth, m_imageHeight);
                                position = shrinkedPosition;

                                // ２：９の場合はEDSサイズが大きくなるため、枠の大きさでスケーリング
                                if (m_items[itemIndex].Image.Width != m_items[itemIndex].Image.Height) {
                                    int resizeWidth;
                                    int resizeHeight;
                                    double scale;
                                    double frameWidth = m_imageWidth;
                                    scale = frameWidth / m_items[itemIndex].Image.Width;
                                    double frameHeight = m_imageHeight;
                                    double heightScale = frameHeight / m_items[itemIndex].Image.Height;
                                    if (scale < heightScale) {
                                        resizeWidth = m_imageWidth;
                                        resizeHeight = (int)(m_items[itemIndex].Image.Height * scale);
                                    } else {
                                        resizeWidth = (int)(m_items[itemIndex].Image.Width * heightScale);
                                        resizeHeight = m_imageHeight;
                                    }

                                    position.X = position.X + ((m_imageWidth - resizeWidth) / 2);
                                    position.Y = position.Y + ((m_imageHeight - resizeHeight) / 2);
                                    position.Width = resizeWidth;
                                    position.Height = resizeHeight;
                                }

                                // A cell that starts inside the width but extends past it is still
                                // drawn and clipped; only a cell starting beyond the edge stops
                                // the loop.
                                if (position.X > ImageViewControl.Width) {
                                    break;
                                }

                                e.Graphics.DrawImage(m_items[itemIndex].Image, position);

                                // 選択状態の場合は枠線付きで描画
                                if (!HideSelection && m_items[itemIndex].Selected) {
                                    // s_margin / 2 is 1, so the border hugs the drawn image one
                                    // pixel outward, not the whole cell.
                                    position.Inflate((int)(s_margin / 2), (int)(s_margin / 2));
                                    e.Graphics.DrawRectangle(borderPen, position);
                                }

                                // テキスト表示
                                if (ShowItemText &&
                                    !string.IsNullOrEmpty(m_items[itemIndex].Text)) {
                                    // The caption box starts s_textMargin below the drawn image
                                    // rectangle (after any inflate) and is one font line tall; sf
                                    // centres it and trims it with an ellipsis.
                                    RectangleF textPosition = new RectangleF(position.X, position.Bottom + s_textMargin, position.Width, Font.GetHeight());
                                    e.Graphics.DrawString(m_items[itemIndex].Text, Font, foreBrush, textPosition, sf);
                                }

                                index++;
                                itemIndex++;
                            } while (itemIndex < m_items.Count);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hit-testing steps through cells from the first visible index with the same spacing as
        /// painting. It tests the full square cell, not the fitted image, so clicks on letterbox
        /// space still hit the item.
        /// </summary>
        private void ImageViewControl_MouseClick(object sender, MouseEventArgs e) {
            bool shiftPress;
            bool controlPress;
            ObservableCollection<ImageListItem> items = m_items;
            if (items != null && items.Count != 0 && !HideSelection) {
                shiftPress = false;

                if ((Control.ModifierKeys & Keys.Shift) == Keys.Shift) {
                    shiftPress = true;
                }

                controlPress = false;

                if ((Control.ModifierKeys & Keys.Control) == Keys.Control) {
                    controlPress = true;
                }

                Rectangle position = new Rectangle(s_margin, s_margin, m_imageWidth, m_imageHeight);

                // クリックした対象を調べる
                int itemIndex = HScrollBar.Value;
                Point point;
                for (; itemIndex < m_items.Count; itemIndex++) {
                    point = new Point(e.X, e.Y);
                    if (position.Contains(point)) {
                        break;
                    }

                    position.Offset(s_margin + m_imageWidth, 0);
                }

                //
                // 当たり判定を行う
                //
                if (itemIndex < m_items.Count) {

                    //
                    // 単一選択の処理
                    //
                    if (SingleSelection || (!shiftPress && !controlPress)) {

                        // A plain click, or any click in single-selection mode, clears all
                        // selections before the new one is applied.
                        DeselectAll();
                    }
                    //
                    // 複数選択の処理（シフトキーの場合）
                    //
                    if (!SingleSelection && shiftPress) {
                        // The range from the anchor to the clicked item is added to the current
                        // selection, inclusive and in either direction. Example: anchor 7, click 3
                        // selects items 3 to 7. When Shift and Ctrl are both held, this branch
                        // wins.
                        if (m_lastClickFace >= m_items.Count) {
                            m_lastClickFace = m_items.Count - 1;
                        }
                        int selectStart = Math.Min(itemIndex, m_lastClickFace);
                        if (selectStart <= Math.Max(itemIndex, m_lastClickFace)) {
                            do {
                                m_items[selectStart].Selected = true;
                                selectStart++;
                            } while (selectStart <= Math.Max(itemIndex, m_lastClickFace));
                        }
                    }
                    //
                    // シフト、単一以外の場合
                    //
                    else if (!SingleSelection && controlPress) {

                        // Ctrl toggles only the clicked item and leaves the others as they are.
                        if (m_items[itemIndex].Selected) {

                            m_items[itemIndex].Selected = false;
                        } else {
                            m_items[itemIndex].Selected = true;
                        }
                    } else {
                        // A plain click, or any click in single-selection mode, ends with only
                        // this item selected.
                        m_items[itemIndex].Selected = true;
                    }

                    //
                    // 描画
                    //
                    ImageViewControl.Refresh();

                    // 記録
                    m_lastClickFace = itemIndex;

                    // Raised on every hit, even when the selection ends up unchanged.
                    OnSelectChanged(EventArgs.Empty);
                } else if (DeselectItemOnClickSpace) {

                    //
                    // 何もないところをクリックした場合の処理
                    //
                    DeselectAll();
                    // Refresh paints synchronously, so the cleared selection is visible before
                    // SelectChanged handlers run.
                    ImageViewControl.Refresh();

                    OnSelectChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Scrolling changes the first drawn index, so the whole row is repainted.
        /// </summary>
        private void HScrollBar_ValueChanged(object sender, EventArgs e) {
            ImageViewControl.Refresh();
        }

        private void ImageViewControl_SizeChanged(object sender, EventArgs e) {
            // Sizing comes first because UpdateScrollState divides by the new cell width.
            UpdateItemSize();
            UpdateScrollState();
        }

        /// <summary>
        /// The cell side is the surface height minus the top and bottom margins, and minus one font
        /// line and two text margins when captions are shown. Items are rescaled only when the
        /// result is positive and differs from the current side, because each Resize rebuilds every
        /// bitmap from its current one.
        /// </summary>
        private void UpdateItemSize() {
            int distance = ImageViewControl.Height - (s_margin << 1);
            if (ShowItemText) {
                distance = -(int)Font.GetHeight() - (s_textMargin << 1) + distance;
            }

            if (distance > 0 && distance != m_imageHeight) {
                m_imageWidth = (m_imageHeight = distance);
                ObservableCollection<ImageListItem> items = m_items;
                if (items != null && items.Count > 0) {
                    using (IEnumerator<ImageListItem> enumerator = m_items.GetEnumerator()) {
                        while (enumerator.MoveNext()) {
                            enumerator.Current.Resize(new Size(m_imageWidth, m_imageHeight));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// LargeChange is the number of whole cells that fit, for example 561 / (84 + 2) = 6. An
        /// empty list leaves Maximum 0.
        /// </summary>
        private void UpdateScrollState() {
            ObservableCollection<ImageListItem> items = m_items;
            if (items != null && items.Count > 0) {
                HScrollBar.Maximum = m_items.Count - 1;
            } else {
                HScrollBar.Maximum = 0;
            }
            HScrollBar.Minimum = 0;
            HScrollBar.LargeChange = ImageViewControl.Width / (m_imageWidth + s_margin);
        }

        /// <summary>
        /// Clears every item's Selected flag without raising SelectChanged; callers raise it
        /// afterward.
        /// </summary>
        private void DeselectAll() {
            int i = 0;
            if (0 < m_items.Count) {
                do {
                    m_items[i].Selected = false;
                    i++;
                } while (i < m_items.Count);
            }
        }
        #endregion

        #region subclass
        /// <summary>
        /// ImageList item
        /// </summary>
        public class ImageListItem {
            //
            // フィールド
            //
            private Bitmap m_image;
            /// <summary>
            /// Caption text; when null or empty, nothing is drawn under the image.
            /// </summary>
            private string m_text;
            /// <summary>
            /// Setting this does not repaint; the control refreshes after it changes selections.
            /// </summary>
            private bool m_selected;

            //
            // パブリックメソッド
            //
            /// <summary>
            /// Initializes a new instance of the <see cref="ImageListControl.ImageListItem"/> class.
            /// </summary>
            /// <param name="image">Image.</param>
            /// <param name="text">Text.</param>
            public ImageListItem(Bitmap image, string text) {
                if (image == null) {
                    new ArgumentNullException("image");
                }
                // The caller's bitmap is kept as is, and the first Resize disposes it, so the item
                // takes ownership of it.
                m_image = image;
                m_text = text;
            }
            /// <summary>
            /// Initializes a new instance of the <see cref="ImageListControl.ImageListItem"/> class.
            /// </summary>
            /// <param name="image">Image.</param>
            public ImageListItem(Bitmap image) {
                if (image == null) {
                    new ArgumentNullException("image");
                }
                m_image = image;
            }
            /// <summary>
            /// Initializes a new instance of the <see cref="ImageListControl.ImageListItem"/> class.
            /// </summary>
            /// <param name="imagePath">The image path.</param>
            /// <param name="text">Text.</param>
            public ImageListItem(string imagePath, string text) {
                if (imagePath == null) {
                    new ArgumentNullException("imagePath");
                }
                // Loads the file into a new bitmap; a missing or unreadable file makes the Bitmap
                // constructor throw.
                m_image = new Bitmap(imagePath);
                m_text = text;
            }
            /// <summary>
            /// Initializes a new instance of the <see cref="ImageListControl.ImageListItem"/> class.
            /// </summary>
            /// <param name="imagePath">The image path.</param>
            public ImageListItem(string imagePath) {
                if (imagePath == null) {
                    new ArgumentNullException("imagePath");
                }
                m_image = new Bitmap(imagePath);
            }

            /// <summary>
            /// Gets the image.
            /// </summary>
            /// <value>
            /// The image.
            /// </value>
            public Bitmap Image {
                // Each Resize replaces this bitmap, so callers should read it fresh rather than
                // hold on to it.
                get {
                    return m_image;
                }
            }
            /// <summary>
            /// Gets or sets the text.
            /// </summary>
            /// <value>
            /// The text.
            /// </value>
            public string Text {
                get {
                    return m_text;
                }
                set {
                    m_text = value;
                }
            }
            /// <summary>
            /// Gets or sets a value indicating whether this <see cref="ImageListControl.ImageListItem"/> is selected.
            /// </summary>
            /// <value>
            ///   <c>true</c> if selected; otherwise, <c>false</c>.
            /// </value>
            public bool Selected {
                [return: MarshalAs(UnmanagedType.U1)]
                get {
                    return m_selected;
                }
                [param: MarshalAs(UnmanagedType.U1)]
                set {
                    m_selected = value;
                }
            }

            //
            // 内部メソッド
            //
            internal void Resize(Size size) {
                // Replaces the image with a copy scaled to the size of the rectangle
                // GraphicsUtility.GetLettorBoxRectangle returns for the current size within the
                // target bounds, then disposes the previous bitmap. Each call scales the last
                // result, not the first image loaded.
                Bitmap bmp = m_image;
                var bounds = new Rectangle(0, 0, size.Width, size.Height);
                Rectangle rectangle2 = GraphicsUtility.GetLettorBoxRectangle(bmp.Size, bounds);
                Size size2 = rectangle2.Size;

                m_image = new Bitmap(m_image, size2.Width, size2.Height);

                if (bmp != null) {
                    bmp.Dispose();
                }
            }
        }
        #endregion
    }
}
