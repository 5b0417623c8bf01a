/*
 * Shows a scrollable grid of face thumbnails collected from the face-list metadata of each item in
 * the front table of an attached GridView3D, and lets the user pick one face to search by.
 * Assigning GridView3D hooks its Scroll event, and each scroll reloads m_faceInfo only when the
 * front table object differs from the remembered one, then resets the cursor and recomputes the
 * scroll bar. Painting, clicking and keyboard navigation share one layout: faces flow left to
 * right in GetHorizontalCount() columns, each cell being image size plus margin, starting at the
 * row given by VscrollBar.Value. Moving the cursor focuses the grid item that owns the face, and
 * the search button or a double click copies the face into SelectedFaces and raises
 * CreatePersonView. Window size, location and a show flag are restored from PhotoSettings on load
 * and saved on closing.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using Com.Pelvitia.PC.MediaSurfing2.Core;
    using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

    /// <summary>
    /// 人物顔表示ウィンドウクラスです。
    /// </summary>
    public class PersonWindow : Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.SubWindowBase
    {
        /// <summary>
        /// ディフォルトの最小のウィンドウサイズです。
        /// </summary>
        private static readonly Size s_windowMinimumSize = new Size(100, 134);

        /// <summary>
        /// ウィンドウの最小サイズです。
        /// </summary>
        private Size m_windowMinimumSize;

        /// <summary>
        /// ディフォルトの枠線の幅です。
        /// </summary>
        private static readonly float s_lineWidth = 2.6F;

        /// <summary>
        /// ディフォルトの余白です。
        /// </summary>
        private static readonly int s_margin = 2;

        /// <summary>
        /// 余白です。
        /// </summary>
        private int m_margin;

        /// <summary>
        /// ディフォルトの画像の幅です。
        /// </summary>
        private static readonly int s_imageWidth = 64;

        /// <summary>
        /// 画像の幅です。
        /// </summary>
        private int m_imageWidth;

        /// <summary>
        /// ディフォルトの画像の高さです。
        /// </summary>
        private static readonly int s_imageHeight = 64;

        /// <summary>
        /// 画像の高さです。
        /// </summary>
        private int m_imageHeight;

        /// <summary>
        /// GridView3Dです。
        /// </summary>
        private MediaSurfing2.Core.CommonControls.GridView3D m_GridView;

        /// <summary>
        /// 顔の矩形を描画するビューです。
        /// </summary>
        private MediaSurfing2.Core.CommonControls.DoubleBufferedControl m_topPlaneViewArea;

        /// <summary>
        /// 現在のカーソルの位置です。
        /// </summary>
        private int m_cursorPosition;

        /// <summary>
        /// 選択された人物で検索を行うときに発生するイベントです。
        /// </summary>
        public event EventHandler CreatePersonView;
        /// <summary>
        /// Read through WindowStateIsTrue by OnFormClosing: while false, a user close saves the
        /// show flag as false; in every other case the window is saved as shown.
        /// </summary>
        private bool m_closeReason;

        /// <summary>
        /// DialogResultを返します。
        /// </summary>
        /// <returns>True:OK、または、False:Cancel</returns>
        public bool WindowStateIsTrue
        {
            get { return this.m_closeReason; }
            set { this.m_closeReason = value; }
        }

        /// <summary>
        /// スクロールバーがキー操作で操作されているかどうか
        /// </summary>
        private bool m_scrollValueChanging;

        /// <summary>
        /// 顔情報一覧のプロパティです。
        /// </summary>
        private List<PhotoFaceInfo> m_faceInfo;

        /// <summary>
        /// ダブルクリックされた、または、クリック後「人物検索」ボタンによって選択された顔情報です。
        /// </summary>
        private List<PhotoFaceInfo> m_selectedFaces;

        /// <summary>
        /// GridView3Dの表面テーブルです。
        /// </summary>
        private GridView3DTable m_frontTable;

        /// <summary>
        /// 標準のフォームサイズ
        /// </summary>
        private Size m_defaultSize;

        /// <summary>
        /// PersonWindowその最小のサイズを取得・設定します。
        /// </summary>
        public Size WindowMinimumSize
        {
            get
            {
                return m_windowMinimumSize;
            }
			
            set
            {
                m_windowMinimumSize = value;
                // Also pushes the value to Form.MinimumSize so resizing is limited at once;
                // assigning the field alone would not affect the form.
                MinimumSize = m_windowMinimumSize;
            }
        }

        /// <summary>
        /// 余白を取得・設定します。
        /// </summary>
        public int HVMargin
        {
            get
            {
                return m_margin;
            }

            set
            {
                // Read again at each paint, click and key press, but the scroll bar range is only
                // recomputed when the view is resized or the face list is reloaded.
                m_margin = value;
            }
        }

        /// <summary>
        /// 画像の幅を取得・設定します。
        /// </summary>
        public int ImageWidth
        {
            get
            {
                return m_imageWidth;
            }

            set
            {
                m_imageWidth = value;
            }
        }

        /// <summary>
        /// GridView3Dを取得・設定します。
        /// </summary>
        public MediaSurfing2.Core.CommonControls.GridView3D GridView3D
        {
            get
            {
                return m_GridView;
            }

            set
            {
                if (m_GridView != null)
                {
                    // Unhook the previous grid first so its scrolling no longer rebuilds this
                    // window's face list; assigning null, as OnFormClosing does, only detaches.
                    m_GridView.Scroll -= new EventHandler(this.GridView_Scroll);
                }

                m_GridView = value;

                if (value != null)
                {
                    // The face list is not rebuilt here; it follows on the next Scroll event, on
                    // OnLoad or on UpdateFaceData.
                    m_GridView.Scroll += new EventHandler(this.GridView_Scroll);
                }
            }
        }

        /// <summary>
        /// 画像の高さを取得・設定します。
        /// </summary>
        public int ImageHeight
        {
            get
            {
                return m_imageHeight;
            }

            set
            {
                m_imageHeight = value;
            }
        }

        /// <summary>
        /// ダブルクリックされた、または、クリック後「人物検索」ボタンによって選択された顔情報の参照型を取得します。
        /// </summary>
        public List<PhotoFaceInfo> SelectedFaces
        {
            get
            {
                // Returns the field itself, so callers see the contents PersonSearchButton_Click
                // puts there just before raising CreatePersonView.
                return this.m_selectedFaces;
            }
        }

        /// <summary>
        /// Controlリソース
        /// </summary>
        private IContainer components;
        private Panel DummyPanel;
        private VScrollBar VscrollBar;
        private Button PersonSearchButton;

        /*
         * コンストラクタ
         */

        /// <summary>
        /// PersonWindowクラスのインスタンスを生成します。
        /// </summary>
        public PersonWindow()
        {
            this.InitializeComponent();
            // Must follow InitializeComponent because it copies DummyPanel's location and size
            // into the drawing view.
            this.InitializeMyMembers();

            m_selectedFaces = new List<PhotoFaceInfo>();
        }


        /// <summary>
        /// 人物顔表示ウィンドウを表示します。
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // 保存した設定を読み込む
            PhotoSettings ps = new PhotoSettings();
            if (ps != null)
            {
                // A zero or negative saved size is treated as nothing stored, and the designer
                // size is kept.
                if (ps.PersonWindowSize.Width > 0 && ps.PersonWindowSize.Height > 0)
                {
                    this.Size = ps.PersonWindowSize;
                }

                // Without a saved location the window sits at the owner's left edge with its
                // bottom flush with the owner's bottom; e.g. owner at (100, 50), 600 high, and
                // this window 290 high gives (100, 360). This path needs Owner set before the
                // window loads.
                if (ps.PersonWindowLocation == PhotoSettings.InvalidLocation)
                {
                    Point ownLocation = this.Owner.DesktopLocation;
                    Point left_top_corner = this.Owner.DesktopLocation;
                    Point location = new Point(left_top_corner.X, this.Owner.Height - this.Height + ownLocation.Y);

                    this.DesktopLocation = location;
                }
                else
                {
                    // 保存した設定を復元する
                    Point location = ps.PersonWindowLocation;
                    DesktopLocation = location;
                }
            }

            // Loads the face list from the current front table and sets up the scroll bar; with no
            // grid attached it only disables the search button.
            GridView_Scroll(this, EventArgs.Empty);
        }

        /// <summary>
        /// PersonWindowを閉じます。
        /// </summary>
        /// <param name="e">CloseReasonイベント引数</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // 設定を保存する
            PhotoSettings ps = new PhotoSettings();
            if (ps != null)
            {
                Point location = DesktopLocation;
                ps.PersonWindowLocation = location;
                Size size = this.Size;
                ps.PersonWindowSize = size;

              // Only a user close while WindowStateIsTrue is false turns the show flag off; closes
              // from code, shutdown, or a user close with the flag set keep it on.
              if (e.CloseReason == CloseReason.UserClosing && !WindowStateIsTrue)
                //ユーザーが「×」ボタンで手動終了した場合且つ、メインのメッセージの「No」を押下の場合
                {
                  // 人物顔一覧ウィンドウ表示設定を変更
                  ps.ShowPersonWindow = false;
                }
                else
                {
                  // 人物顔一覧ウィンドウ表示設定を変更
                  ps.ShowPersonWindow = true;
                }

                // Size and location are written whatever the close reason, so the next OnLoad
                // restores them.
                ps.Save();
            }

            // 関連付けを解除
            this.GridView3D = null;

            base.OnFormClosing(e);
        }

        /// <summary>
        /// CreatePersonViewイベントを発生させます。
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected virtual void OnCreatePersonView(EventArgs e)
        {
            // Copying the delegate to a local means a handler removed between the null check and
            // the call cannot leave a null to invoke.
            EventHandler handler = this.CreatePersonView;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// 使用中のリソースを解放します。
        /// </summary>
        /// <param name="disposing">マネージリソースを解放する場合は true</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// コンポーネントを初期化します。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PersonWindow));
            this.DummyPanel = new System.Windows.Forms.Panel();
            this.VscrollBar = new System.Windows.Forms.VScrollBar();
            this.PersonSearchButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.Size = new System.Drawing.Size(382, 22);
            // 
            // DummyPanel
            // 
            this.DummyPanel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom 
            | System.Windows.Forms.AnchorStyles.Left 
            | System.Windows.Forms.AnchorStyles.Right;
            this.DummyPanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.DummyPanel.Location = new System.Drawing.Point(12, 36);
            this.DummyPanel.Name = "DummyPanel";
            this.DummyPanel.Size = new System.Drawing.Size(134, 200);
            this.DummyPanel.TabIndex = 6;
            // 
            // VscrollBar
            // 
            this.VscrollBar.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom 
            | System.Windows.Forms.AnchorStyles.Right;
            this.VscrollBar.Location = new System.Drawing.Point(145, 36);
            this.VscrollBar.Name = "VscrollBar";
            this.VscrollBar.Size = new System.Drawing.Size(14, 200);
            this.VscrollBar.TabIndex = 7;
            this.VscrollBar.ValueChanged += new System.EventHandler(this.VscrollBar_ValueChanged);
            // 
            // PersonSearchButton
            // 
            this.PersonSearchButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.PersonSearchButton.Location = new System.Drawing.Point(50, 243);
            this.PersonSearchButton.Name = "PersonSearchButton";
            this.PersonSearchButton.Size = new System.Drawing.Size(72, 22);
            this.PersonSearchButton.TabIndex = 8;
            this.PersonSearchButton.Text = "人物検索";
            this.PersonSearchButton.UseVisualStyleBackColor = true;
            this.PersonSearchButton.Click += new System.EventHandler(this.PersonSearchButton_Click);
            // 
            // PersonWindow
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            // 20 more than the layout needs: Mono draws a tool window's caption inside the window,
            // which takes that much from the client area and would cut off the search button.
            this.ClientSize = new System.Drawing.Size(172, 290);
            this.ControlBox = true;
            this.Controls.Add(this.PersonSearchButton);
            this.Controls.Add(this.VscrollBar);
            this.Controls.Add(this.DummyPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.IconImage = (System.Drawing.Image)resources.GetObject("$this.IconImage");
            this.Name = "PersonWindow";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "人物一覧";
            this.Controls.SetChildIndex(this.DummyPanel, 0);
            this.Controls.SetChildIndex(this.VscrollBar, 0);
            this.Controls.SetChildIndex(this.PersonSearchButton, 0);
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// 自クラスのメンバーを初期化します。
        /// </summary>
        private void InitializeMyMembers()
        {
            // 初期状態では手動で設定した値をセットしておく            
            m_margin = s_margin;
            m_imageWidth = s_imageWidth;
            m_imageHeight = s_imageHeight;

            this.m_cursorPosition = 0;

            // 最小サイズを初期化
            this.m_windowMinimumSize = s_windowMinimumSize;
            // Sets both the field and the Form property so WindowMinimumSize reports the value
            // actually applied.
            MinimumSize = s_windowMinimumSize;

            // 描画用のコントロールを初期化
            // ビュー位置のコントロールを初期化
            m_topPlaneViewArea = new MediaSurfing2.Core.CommonControls.DoubleBufferedControl();
            // The double-buffered view takes the designer panel's exact place and anchors, and the
            // panel is then hidden, so DummyPanel serves only as a layout placeholder.
            m_topPlaneViewArea.Location = DummyPanel.Location;
            m_topPlaneViewArea.Size = DummyPanel.Size;
            m_topPlaneViewArea.BackColor = System.Drawing.Color.LightGray;
            m_topPlaneViewArea.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_topPlaneViewArea.Paint += new PaintEventHandler(this.TopPlaneViewArea_Paint);
            // Column count and visible rows both depend on the view's size, so a resize recomputes
            // the scroll range and returns to the top row.
            m_topPlaneViewArea.SizeChanged += new EventHandler(this.TopPlaneViewArea_SizeChanged);
            m_topPlaneViewArea.MouseClick += new MouseEventHandler(this.TopPlaneViewArea_MouseClick);
            m_topPlaneViewArea.MouseDoubleClick += new MouseEventHandler(this.TopPlaneViewArea_MouseDoubleClick);
            m_topPlaneViewArea.KeyDown += new KeyEventHandler(this.TopPlaneViewArea_KeyDown);
            // Needed so arrow, Home and End keys reach KeyDown instead of being consumed for focus
            // movement.
            m_topPlaneViewArea.PreviewKeyDown += new PreviewKeyDownEventHandler(this.TopPlaneViewArea_PreviewKeyDown);
            m_topPlaneViewArea.TabIndex = 1;
            // The view must be able to take focus, or the keyboard navigation in KeyDown never
            // runs.
            m_topPlaneViewArea.TabStop = true;
            DummyPanel.Visible = false;

            this.Controls.Add(m_topPlaneViewArea);
            // Puts the view above the designer-added controls so it is not hidden behind them.
            m_topPlaneViewArea.BringToFront();

            // フォームの標準のサイズを覚えておく
            this.m_defaultSize = this.Size;
        }

        /// <summary>
        /// 画像を描画します。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントの引数</param>
        private void TopPlaneViewArea_Paint(object sender, PaintEventArgs e)
        {
            if (m_faceInfo != null && m_faceInfo.Count > 0)
            {
                Rectangle cursor_position = new Rectangle();
                Rectangle drawn_position = Rectangle.Empty;

                int colum = 0, row = 0;

                int hc = GetHorizontalCount();

                // Drawing starts at the first face of the row given by the scroll value; e.g. with
                // 2 columns and Value 3 it starts at index 6.
                int index = VscrollBar.Value * hc;

                while (index < m_faceInfo.Count)
                {
                    int image_y = m_imageHeight;
                    int image_x = m_imageWidth;
                    int margin = m_margin;

                    // With margin 2 and 64×64 images, the cell at column 1, row 2 lies at (68,
                    // 134).
                    Rectangle client_rectangle = new Rectangle(
                               margin + ((margin + image_x) * colum),
                               margin + ((margin + image_y) * row),
                               image_x,
                               image_y);

                    cursor_position = client_rectangle;

                    // Stops once a row starts below the view; a row that starts inside but ends
                    // past the bottom is still drawn and clipped.
                    if (cursor_position.Y > m_topPlaneViewArea.Height)
                    {
                        break;
                    }

                    // A face file that the Bitmap constructor rejects with ArgumentException
                    // leaves its cell blank instead of ending the paint; the cell still counts for
                    // layout and for the cursor index.
                    try
                    {
                        using (Bitmap img = new Bitmap(m_faceInfo[index].Path))
                        {
                            e.Graphics.DrawImage(img, cursor_position);
                        }
                    }
                    catch (ArgumentException)
                    {
                    }

                    // The cursor cell is remembered only if reached in this pass, so no highlight
                    // is drawn when the cursor face is scrolled out of view.
                    if (index == m_cursorPosition)
                    {
                        drawn_position = cursor_position;
                    }

                    colum++;

                    if (colum == hc)
                    {
                        colum = 0;
                        row++;
                    }

                    index++;
                }

                // The frame is drawn after all images so no neighbour paints over it; Empty stands
                // for a cursor that is not visible.
                if (drawn_position.IsEmpty == false)
                {
                    Pen p = new Pen(Color.FromArgb(255, 37, 179, 255), s_lineWidth);
                    e.Graphics.DrawRectangle(p, drawn_position);
                }
            }
        }

        /// <summary>
        /// ビュー位置のイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントの引数</param>
        private void TopPlaneViewArea_SizeChanged(object sender, EventArgs e)
        {
            this.SetScrollBar(true);
        }

        /// <summary>
        /// 画像がクリックされたときのイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントの引数</param>
        private void TopPlaneViewArea_MouseClick(object sender, MouseEventArgs e)    // カーソル
        {
            if (m_faceInfo != null && m_faceInfo.Count > 0)
            {
                Point mouse_position;

                int hc = this.GetHorizontalCount();

                int column_count = 0;

                // Walks the cells in the same order and geometry as the paint code, starting from
                // the first visible row, and tests the click point against each.
                Rectangle window_face_position = new Rectangle(
                       m_margin,
                       m_margin,
                       m_imageWidth, 
                       m_imageHeight);

                int i = VscrollBar.Value * hc;

                // A click in a margin or past the last face matches no cell and leaves the cursor
                // unchanged.
                while (i < m_faceInfo.Count)
                {
                    mouse_position = new Point(e.X, e.Y);

                    if (window_face_position.Contains(mouse_position))
                    {
                        m_cursorPosition = i;
                        m_topPlaneViewArea.Invalidate();
                        // Invalidate followed by Update repaints the highlight immediately, before
                        // the grid's focused item changes.
                        m_topPlaneViewArea.Update();

                        SelectGridView3DItem(m_cursorPosition);

                        break;
                    }

                    // Step right to the next column; after the last column move down one row and
                    // back to the left margin.
                    if (column_count < hc - 1)
                    {
                        window_face_position.Offset(m_margin + m_imageWidth, 0);
                        column_count++;
                    }
                    else
                    {
                        window_face_position.Offset(0, m_margin + m_imageHeight);
                        window_face_position.X = m_margin;

                        column_count = 0;
                    }

                    i++;
                }
            }
        }
        
        /// <summary>
        /// 矩形内でマウスがダブルクリックされたときのイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントの引数</param>
        private void TopPlaneViewArea_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            if (m_faceInfo != null && m_faceInfo.Count > 0)
            {
                // Acts as the search button for the face under the cursor; the MouseClick raised
                // before a double click has already moved the cursor to the clicked cell.
                PersonSearchButton_Click(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// キーが押されたときのイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントの引数</param>
        private void TopPlaneViewArea_KeyDown(object sender, KeyEventArgs e)     // カーソル
        {
            if (m_faceInfo != null && m_faceInfo.Count > 0)
            {
                int hc = this.GetHorizontalCount();

                // Each case either moves the cursor or returns when the move would leave the list,
                // so nothing is reselected or scrolled at the edges; unhandled keys also return.
                switch (e.KeyCode)
                {
                    case Keys.Left:
                        {
                            if (m_cursorPosition > 0)
                            {
                                this.m_cursorPosition--;
                            }
                            else
                            {
                                return;
                            }
                        }

                        break;
                    case Keys.Right:
                        {
                            if (m_cursorPosition < m_faceInfo.Count - 1)
                            {
                                this.m_cursorPosition++;
                            }
                            else
                            {
                                return;
                            }
                        }

                        break;

                    // Up and Down move by a full row of hc faces; e.g. with 3 columns and 7 faces,
                    // Down from index 4 would give 7, past the last index 6, so the key is
                    // ignored.
                    case Keys.Up:
                        {
                            int position = this.m_cursorPosition - hc;

                            if (position >= 0)
                            {
                                this.m_cursorPosition = position;
                            }
                            else
                            {
                                return;
                            }
                        }

                        break;
                    case Keys.Down:
                        {
                            int position = hc + this.m_cursorPosition;

                            if (position <= m_faceInfo.Count - 1)
                            {
                                this.m_cursorPosition = position;
                            }
                            else
                            {
                                return;
                            }
                        }

                        break;
                    case Keys.Home:
                        {
                            this.m_cursorPosition = 0;
                            VscrollBar.Value = 0;
                        }

                        break;
                    case Keys.End:
                        {
                            this.m_cursorPosition = m_faceInfo.Count - 1;

                            // Scrolls so the last rows fill the view: rows counts whole rows that
                            // fit, and a leftover partial row adds one step, capped at Maximum.
                            // E.g. view 200 high, cell 66: rows 3, remainder 2; with Maximum 10
                            // the value becomes 7, then 8.
                            int rows = m_topPlaneViewArea.Height / (m_imageHeight + m_margin);

                            VscrollBar.Value = Math.Max(0, VscrollBar.Maximum - rows);

                            if (m_topPlaneViewArea.Height % (m_imageHeight + m_margin) != 0)
                            {
                                VscrollBar.Value = Math.Max(0, Math.Min(VscrollBar.Value + 1, VscrollBar.Maximum));
                            }
                        }

                        break;
                    default:
                        return;
                }

                this.SelectGridView3DItem(m_cursorPosition);

                // After the move the view scrolls by one row when the cursor's row (cursor / hc)
                // falls below the last whole visible row or above the first; otherwise it only
                // repaints. E.g. hc 2, Value 0, 3 rows in view, cursor 6 is row 3, so Value
                // becomes 1.
                int rowCount = m_topPlaneViewArea.Height / (m_imageHeight + m_margin);

                if (m_cursorPosition / hc >= VscrollBar.Value + rowCount)
                {
                    // Kept inside Minimum..Maximum because VScrollBar.Value rejects values outside
                    // that range; a value change repaints through VscrollBar_ValueChanged.
                    if (VscrollBar.Value < VscrollBar.Maximum)
                    {
                        int value = VscrollBar.Value + 1;
                        VscrollBar.Value = value;
                    }
                }
                else if (m_cursorPosition / hc < VscrollBar.Value)
                {
                    if (VscrollBar.Value > VscrollBar.Minimum)
                    {
                        int value = VscrollBar.Value - 1;
                        VscrollBar.Value = value;
                    }
                }
                else
                {
                    m_topPlaneViewArea.Invalidate();
                    m_topPlaneViewArea.Update();
                }
            }
        }

        /// <summary>
        /// TopPlaneのプレビューキーイベントです。
        /// </summary>
        /// <param name="sender">イベントの通知元</param>
        /// <param name="e">引数</param>
        private void TopPlaneViewArea_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // The key code is tested bitwise with & against each navigation key; keys marked as
            // input reach KeyDown rather than being used for focus navigation, and KeyDown returns
            // on any key outside its cases.
            if ((e.KeyCode & System.Windows.Forms.Keys.Up) == System.Windows.Forms.Keys.Up ||
                    (e.KeyCode & System.Windows.Forms.Keys.Right) == System.Windows.Forms.Keys.Right ||
                    (e.KeyCode & System.Windows.Forms.Keys.Down) == System.Windows.Forms.Keys.Down ||
                    (e.KeyCode & System.Windows.Forms.Keys.Left) == System.Windows.Forms.Keys.Left ||
                    (e.KeyCode & System.Windows.Forms.Keys.Home) == System.Windows.Forms.Keys.Home ||
                    (e.KeyCode & System.Windows.Forms.Keys.End) == System.Windows.Forms.Keys.End)
            {
                e.IsInputKey = true;
            }
        }

        /// <summary>
        /// スクロールバーの値が変わったときのイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントの引数</param>
        private void VscrollBar_ValueChanged(object sender, EventArgs e)         // ビュー位置
        {
            // m_scrollValueChanging suppresses repaints while SetScrollBar adjusts range and
            // value; SetScrollBar repaints once itself when done.
            if (m_faceInfo != null && m_faceInfo.Count > 0 && m_scrollValueChanging == false)
            {
                m_topPlaneViewArea.Invalidate();
                m_topPlaneViewArea.Update();
            }
        }

        /// <summary>
        /// 横方向に並べる画像の数を取得します。
        /// </summary>
        /// <returns>横方向の画像の数</returns>
        private int GetHorizontalCount()                    // カーソル
        {
            int new_margin = m_margin;
            // Whole columns that fit after the leading margin, at least 1; e.g. width 134, margin
            // 2, image 64 gives (134 - 2) / 66 = 2.
            int horizontalCount = Math.Max(1, (m_topPlaneViewArea.Width - new_margin) / (m_imageWidth + new_margin));

            // When the view is wider than one cell with margins on both sides, leftover width over
            // three quarters of an image adds a further, partly clipped column; e.g. width 190
            // gives 188 / 66 = 2 remainder 56, above 48, so 3 columns.
            if (m_topPlaneViewArea.Width > (m_margin * 2) + m_imageWidth)
            {
                new_margin = m_margin;
                int itemSize = m_imageWidth;

                if ((m_topPlaneViewArea.Width - new_margin) % (itemSize + new_margin) > ((itemSize * 3) / 4))
                    horizontalCount++;
            }

            return horizontalCount;
        }

        /// <summary>
        /// GridView3Dのスクロールイベントハンドラです。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">引数</param>
        private void GridView_Scroll(object sender, EventArgs e)
        {
            if (m_GridView == null)
            {
                PersonSearchButton.Enabled = false;

                return;
            }

            // Repeated scroll events on the same table object keep the list, cursor and scroll
            // position; UpdateFaceData clears m_frontTable to force a rebuild.
            GridView3DTable table = m_GridView.Controller.FrontTable;

            if (table == null)
            {
                m_frontTable = null;
                // An empty list, not null, keeps the paint, click and key handlers on their
                // no-faces path.
                m_faceInfo = new List<PhotoFaceInfo>();
                PersonSearchButton.Enabled = false;
                this.SetScrollBar(false);
            }
            else if (object.Equals(m_frontTable, table) == false)
            {
                m_frontTable = table;
                m_faceInfo = new List<PhotoFaceInfo>();

                foreach (GridView3DItem item in table.Items)
                {
                    FaceListMetadata faceListMetadata = item.MediaObject.GetMetadata(FaceListMetadata.MyClassName) as FaceListMetadata;
                    // Faces are appended in table item order, then in each item's own list order,
                    // and SelectGridView3DItem maps an index back to its item by searching these
                    // same lists.
                    foreach (PhotoFaceInfo pfi in faceListMetadata.Value)
                    {
                        m_faceInfo.Add(pfi); 
                    }
                }

                if (m_faceInfo.Count == 0)
                {
                    PersonSearchButton.Enabled = false;
                }
                else
                {
                    PersonSearchButton.Enabled = true;
                }

                // Old indexes refer to the previous table's faces, so the cursor returns to the
                // first face.
                this.m_cursorPosition = 0;      // カーソル

                // false keeps the current scroll value, pulled back only if it now lies past the
                // bottom.
                this.SetScrollBar(false);       // ビュー位置
            }
        }

        /// <summary>
        /// スクロールバーを、複数画面下まで行けるように設定します。
        /// </summary>
        /// <param name="initFlag">初期値フラグ trueで表示開始位置をセットします</param>
        private void SetScrollBar(bool initFlag)
        {
            // Set before changing Maximum, LargeChange or Value so their ValueChanged events do
            // not repaint partway through.
            m_scrollValueChanging = true;

            if ((m_faceInfo != null) &&
                (m_faceInfo.Count != 0))
            {
                int horizontalCount = GetHorizontalCount();

                // Maximum is the index of the last row: e.g. 7 faces in 3 columns gives 7 / 3 - 1
                // = 1, plus 1 for the partial row, so rows 0 to 2.
                VscrollBar.Maximum = m_faceInfo.Count / horizontalCount - 1;

                if (m_faceInfo.Count % horizontalCount != 0)
                {
                    VscrollBar.Maximum = VscrollBar.Maximum + 1;
                }

                // 大きさの最小値を１とする（1以下だと LargeChange値 を代入した時に落ちる）
                VscrollBar.Maximum = Math.Max(1, VscrollBar.Maximum);
            }
            else
            {
                VscrollBar.Maximum = 0;
            }

            VscrollBar.Minimum = 0;
            // LargeChange is the number of whole rows that fit; with scroll bar semantics the
            // highest value a user can reach is Maximum - LargeChange + 1.
            VscrollBar.LargeChange = m_topPlaneViewArea.Height / (m_imageHeight + m_margin);

            if (initFlag == true)
            {
                VscrollBar.Value = 0;
            }
            else
            {
                // 画面下までスクロールされている場合のみ
                if (VscrollBar.Value > (1 - VscrollBar.LargeChange + VscrollBar.Maximum))
                {
                    // Only a value past that highest reachable value is pulled back, so a shrunken
                    // list or taller view does not leave empty rows; e.g. Maximum 10, LargeChange
                    // 3, Value 9 becomes 8.
                    VscrollBar.Value = Math.Max(0, VscrollBar.Maximum + (1 - VscrollBar.LargeChange));
                }
            }

            // Cleared before the final repaint so later value changes repaint normally.
            m_scrollValueChanging = false;
            m_topPlaneViewArea.Invalidate();
            m_topPlaneViewArea.Update();
        }

        /// <summary>
        /// 選択を切り替えます。
        /// </summary>
        /// <param name="cursorPosition">選択位置</param>
        private void SelectGridView3DItem(int cursorPosition)
        {
            if (m_GridView != null)
            {
                if ((m_faceInfo != null) &&
                    (m_faceInfo.Count != 0))
                {
                    // cursorPosition must be a valid index into m_faceInfo; callers pass the
                    // current cursor.
                    PhotoFaceInfo pfi = m_faceInfo[cursorPosition];

                    GridView3DTable table = m_GridView.Controller.FrontTable;
                    if (table != null)
                    {
                        foreach (GridView3DItem item in table.Items)
                        {
                            FaceListMetadata faceListMetadata = item.MediaObject.GetMetadata(FaceListMetadata.MyClassName) as FaceListMetadata;
                           
                            // The first item whose face list contains this face becomes the grid's
                            // focused item; List.Contains compares with the face object's Equals.
                            if (faceListMetadata.Value.Contains(pfi))
                            {
                                m_GridView.Controller.FocusedItem = item;
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 人物顔一覧ウィンドウで選択中の人物を本体関連人物として検索します。
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">イベントの引数</param>
        private void PersonSearchButton_Click(object sender, EventArgs e)
        { 
            if (m_cursorPosition >= 0)
            {
                int index = m_cursorPosition;

                if (index < m_faceInfo.Count)
                {
                    // Only a face whose image file still exists is passed on; otherwise no event
                    // is raised and SelectedFaces keeps its earlier content.
                    if (System.IO.File.Exists(m_faceInfo[index].Path))
                    {
                        // Cleared first so SelectedFaces holds exactly the one chosen face when
                        // CreatePersonView is raised from here.
                        m_selectedFaces.Clear();
                        m_selectedFaces.Add(m_faceInfo[m_cursorPosition]);
                        OnCreatePersonView(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// 人物顔も人物一覧のデータを更新します。
        /// メニューのフォルダ設定から呼ばれます。
        /// </summary>
        public void UpdateFaceData()
        {
            // Forgetting the remembered table makes GridView_Scroll treat the current front table
            // as new and rebuild the list, even when the same table object is shown.
            m_frontTable = null;
            GridView_Scroll(this, EventArgs.Empty);
        }

        /// <summary>
        /// 最初に顔枠が描画される場所を、スクリーン座標系に変換して返します。
        /// </summary>
        public System.Drawing.Point FirstFaceScreenLocation
        {
            get
            {
                // With no faces the result is Point.Empty rather than a screen point.
                if (m_faceInfo.Count <= 0)
                    return System.Drawing.Point.Empty;
                int margin = this.m_margin;
                // Center of the top-left cell in view coordinates, e.g. (34, 34) for 64×64 images
                // and margin 2; this is face 0 only while the view is scrolled to the top.
                System.Drawing.Point result = new System.Drawing.Point(this.m_imageWidth / 2 + margin, this.m_imageHeight / 2 + margin);
                return m_topPlaneViewArea.PointToScreen(result);
            }
        }

        /// <summary>
        /// 人物検索ボタンの中心のスクリーン座標。
        /// </summary>
        public System.Drawing.Point SearchButtonScreenLocation
        {
            get
            {
                int center_y = PersonSearchButton.Height / 2, center_x = PersonSearchButton.Width / 2;
                System.Drawing.Point result = new System.Drawing.Point(PersonSearchButton.Left + center_x, PersonSearchButton.Top + center_y);
                // The button is a direct child of the form, so its Left/Top are form client
                // coordinates and the form's PointToScreen converts them.
                return PointToScreen(result);
            }
        }
        /// <summary>
        /// 人物検索ボタンを覗かせます。
        /// </summary>
        public System.Windows.Forms.Button SearchButton
        {
            get { return this.PersonSearchButton; }
        }
        /// <summary>
        /// このフォームの標準窓サイズです。
        /// </summary>
        public System.Drawing.Size DefaultWindowSize
        {
            // Captured at the end of InitializeMyMembers, before OnLoad applies any saved size, so
            // it reflects the designer size.
            get { return m_defaultSize; }
        }
    }
}
