/*
 * Implements a borderless Windows Forms sub-window that draws its own title bar, caption buttons
 * and bottom-right size grip, and performs dragging, resizing and window-state changes itself. The
 * constructors build the designer controls and turn off the native control box. OnLoad then hides
 * caption buttons according to the ControlBox, HelpButton, MinimizeBox and MaximizeBox flags,
 * widens the title area into the freed space, computes a fallback minimum size and optionally
 * centres the window on its owner. Minimize, maximize and restore clicks, and title double-clicks,
 * first raise WindowStateChanging so a handler can cancel, then go through the hiding WindowState
 * setter that swaps the maximize and restore buttons. Mouse handlers on the title pieces and the
 * grip share the drag-start fields, and they clip the cursor from mouse-down until mouse-up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// サブウィンドウの基本機能を実装した汎用的なフォーム。
    /// </summary>
    public class SubWindowBase : GestureWindowBase
    {
        /// --------------------------------------------------------
        #region パブリックフィールド
        /// --------------------------------------------------------

        /// --------------------------------------------------------
        #endregion
        /// ========================================================
        /// --------------------------------------------------------
        #region プロテクトフィールド
        /// --------------------------------------------------------

        /// --------------------------------------------------------
        #endregion
        /// ========================================================
        /// --------------------------------------------------------
        #region プライベートフィールド
        /// --------------------------------------------------------

        // タイトルバーの前景色（ウインドウがアクティブなときの色） （ギャラリー(FES2010)をベースに調整した色）
        private static readonly Color s_foreColorActive = Color.White;

        // タイトルバーの前景色（ウインドウが非アクティブなときの色） （ギャラリー(FES2010)をベースに調整した色）
        private static readonly Color s_foreColorInactive = Color.FromArgb(185,186,162);

        // ボタンの状態変化に伴うWindowStateの変化通知を受け取るためのイベント
        private WindowStateChangingEventHandler windowStateChangingHandler = null;

        // ヒントボタン
        private StateImageButton HelpBoxButton;

        // アイコン化ボタン
        private StateImageButton MinimizeButton;

        // 最大化ボタン
        private StateImageButton MaximizeButton;

        // 元に戻すボタン
        private StateImageButton NormalButton;

        // 閉じるボタン
        private StateImageButton CloseButton;

        // タイトルバー
        public Panel TitlePanel;

        // タイトルバー左
        private Panel TitlePanelLeft;

        // タイトルバー中
        private Panel TitlePanelCenter;

        // タイトルバー右
        private Panel TitlePanelRight;

        // タイトル
        private Label TitleLabel;

        // サイズ変更パネル
        private Panel SizePanel;

        // アイコン
        private PictureBox IconPictureBox;

        /// <summary>
        /// Shows the tooltips of the caption buttons and the grip; the constructors set ShowAlways
        /// so the tips also appear while the window is inactive.
        /// </summary>
        private ToolTip toolTip1;
        /// <summary>
        /// Container created first in InitializeComponent that owns toolTip1; DisposeComponents
        /// releases it when the form is disposed.
        /// </summary>
        private System.ComponentModel.IContainer components;

        // Alt+F4等のユーザー操作でウィンドウを閉じるかどうか
        private bool m_bCloseAltF4;

        // サイズ変更中かどうか
        private bool m_sizeChangeWindow;

        // ウィンドウ移動中かどうか
        private bool m_movingWindow;

        // 操作開始時のマウス位置（スクリーン座標）
        private Point m_titleBarMousePos;

        // 移動開始時のウィンドウ位置
        private Point m_desktopLocation;

        // サイズ変更中のウィンドウサイズ
        private Size m_desktopSize;

        // ウィンドウの最小サイズ
        private Size m_minimumSize;

        /// --------------------------------------------------------
        #endregion
        /// ========================================================
        #region 定数定義

        // Windowsのウインドウスタイル
        static readonly int WS_DLGFRAME			= 0x00400000;
        /// <summary>
        /// WS_DLGFRAME and WS_MINIMIZEBOX are the standard Win32 window style bits that the
        /// CreateParams override strips from the native window.
        /// </summary>
        static readonly int WS_MINIMIZEBOX		= 0x00020000;

        #endregion
        /// --------------------------------------------------------
        #region コンストラクタ

        /// <summary>フォーム生成の下位メソッド
        /// </summary>
        /// <param name="bCloseF4"></param>
        public SubWindowBase(bool	bCloseF4)
        {
            // このメソッド呼び出し中に例外が発生したらDisposeする
            bool completed = false;
            // If InitializeComponent or any later step throws, completed stays false and the
            // finally block disposes the half-built form before the exception propagates to the
            // caller.
            try {
                // デザイナーから出力されたコードの初期化
                InitializeComponent();

                // デフォルトは非表示
                this.DoubleBuffered = true;
                // MaximizeButton and NormalButton share the slot at (334,0) in the title bar and
                // only one is shown at a time; the WindowState setter swaps them, so the restore
                // button starts hidden for the initial Normal state.
                NormalButton.Visible = false;

                // パラメータ
                m_bCloseAltF4 = bCloseF4;

                // ベースのControlBoxを無効
                base.ControlBox = false;

                // 描画はすべて自前で行う
                this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);

                // Tooltips for the buttons and the grip are registered in InitializeComponent;
                // this only makes them show when the window is not active.
                this.toolTip1.ShowAlways = true;

                // サブウィンドウを生成完了
                completed = true;
            } finally {
                // Dispose(true) goes through the override below, so the components container is
                // released as well.
                if (!completed) {
                    // 例外発生の場合はリソースを解放
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// フォーム生成
        /// </summary>
        public SubWindowBase()
        {
            // このメソッド呼び出し中に例外が発生したらDisposeする
            bool completed = false;
            // Same steps as the bool constructor, except that m_bCloseAltF4 is fixed to true, so a
            // user close really closes the window instead of hiding it.
            try {
                // デザイナーから出力されたコードの初期化
                InitializeComponent();

                // デフォルトは非表示
                this.DoubleBuffered = true;
                NormalButton.Visible = false;

                // パラメータ
                m_bCloseAltF4 = true;

                // ベースのControlBoxを無効
                base.ControlBox = false;

                // 描画はすべて自前で行う
                this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);

                this.toolTip1.ShowAlways = true;

                // サブウィンドウを生成完了
                completed = true;
            } finally {
                // Same cleanup rule as the other constructor: only a thrown exception reaches this
                // branch.
                if (!completed) {
                    // 例外発生の場合はリソースを解放
                    base.Dispose(true);
                }
            }
        }

        #endregion
        /// --------------------------------------------------------
        #region パブリックメソッド

        /// --------------------------------------------------------

        #region プロパティ
        /// --------------------------------------------------------

        private bool m_controlBox = false;
        /// <summary>
        /// コントロールボックスの表示
        /// </summary>
        public bool ControlBox
        {
            // Only OnLoad reads this flag. When it is false, OnLoad hides every caption button
            // regardless of the other three flags, and hides the whole title bar if there is no
            // title text. The native control box is switched off separately through
            // base.ControlBox in the constructors.
            get { return m_controlBox; }
            set { m_controlBox = value; }
        }
        private bool m_helpButton = false;
        /// <summary>
        /// ヘルプボタンの表示
        /// </summary>
        public bool HelpButton
        {
            // Read in OnLoad only; when it is false and the control box is on, the help button is
            // hidden and its 21-pixel slot is given to the title area.
            get { return m_helpButton; }
            set { m_helpButton = value; }
        }
        private bool m_minimizeBox = false;
        /// <summary>
        /// 最小化ボタンの表示
        /// </summary>
        public bool MinimizeBox
        {
            // Read in OnLoad only; the minimize slot is folded into the title area only when the
            // help button is hidden too.
            get { return m_minimizeBox; }
            set { m_minimizeBox = value; }
        }
        private bool m_maximizeBox = false;
        /// <summary>
        /// 最大化ボタンの表示
        /// </summary>
        public bool MaximizeBox
        {
            // Read by OnLoad and by TitlePanel_MouseDoubleClick, so with this false a title
            // double-click neither maximizes nor restores.
            get { return m_maximizeBox; }
            set { m_maximizeBox = value; }
        }

        /// <summary>
        /// タイトル
        /// </summary>
        public override string Text
        {
            get { return base.Text; }
            set
            {
                // TitleLabel is what the custom title bar shows, so the caption is mirrored there;
                // base.Text is kept in step for any code reading Form.Text, and OnLoad measures
                // TitleLabel.Text when computing the minimum width.
                this.TitleLabel.Text = value;
                base.Text = value;
            }
        }

        /// <summary>
        /// Only Show leaves the grip visible after OnLoad; any other value hides SizePanel. Only
        /// OnLoad reads this, so later changes have no effect on the grip.
        /// </summary>
        private SizeGripStyle m_sizeGripStyle = SizeGripStyle.Show;

        /// <summary>
        /// サイズ変更を行うためのグリップのふるまい
        /// </summary>
        public SizeGripStyle SizeGripStyle
        {
            get { return m_sizeGripStyle; }
            set { m_sizeGripStyle = value; }
        }

        /// <summary>
        /// アイコン
        /// </summary>
        [DefaultValue(typeof(System.Drawing.Image), "0")]
        public Image IconImage
        {
            // Forwards to IconPictureBox, the 12x12 box in the left title piece, so the caption
            // icon is set independently of Form.Icon.
            get { return this.IconPictureBox.Image; }
            set { this.IconPictureBox.Image = value; }
        }
                
        /// <summary>
        /// 閉じるボタンの終点
        /// </summary>
        public Point LinePointCloseButton
        {
            get
            {
                // Takes the right edge and top of CloseButton in TitlePanel coordinates; with the
                // designer layout that is (355 + 21, 0) = (376, 0) before it is converted to
                // screen coordinates.
                Point location = CloseButton.Location, location_CButton = CloseButton.Location;
                Size Size_CButton = CloseButton.Size;
                Point pointTemp = new Point( Size_CButton.Width + location_CButton.X, location.Y);
              
                return TitlePanel.PointToScreen(pointTemp);
            }
        }      

        /// <summary>
        /// ウィンドウ状態
        /// </summary>
        public new FormWindowState WindowState
        {
            get
            {
                return base.WindowState;
            }
            set
            {
                // This property is declared new rather than override, so the button swap below
                // only runs when the state is set through a SubWindowBase reference; setting
                // Form.WindowState through a Form reference skips it. The base state is applied
                // first and the caption controls follow.
                base.WindowState = value;
                switch (value) {
                    // 最大化の場合は下欄のサイズ変更パネル非表示
                    case FormWindowState.Maximized:
                        this.MaximizeButton.Visible = false;
                        this.NormalButton.Visible = true;
                        // The grip is hidden while maximized so the maximized window offers no
                        // resize handle; the Normal case shows it again.
                        this.SizePanel.Visible = false;
                        break;
                    // 元に戻すの場合は下欄のサイズ変更パネル表示
                    case FormWindowState.Normal:
                        this.MaximizeButton.Visible = true;
                        this.NormalButton.Visible = false;
                        this.SizePanel.Visible = true;
                        break;
                    // Minimizing leaves the caption buttons and the grip as they were.
                    case FormWindowState.Minimized:
                        break;
                }
            }
        }

        /// <summary>
        /// ウインドウ状態変更中の通知イベント
        /// </summary>
        public event WindowStateChangingEventHandler WindowStateChanging
        {
            // Synchronized locks on the instance, so concurrent add and remove calls on one window
            // run one at a time.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add {
                this.windowStateChangingHandler = ((WindowStateChangingEventHandler)(System.Delegate.Combine(this.windowStateChangingHandler, value)));
            }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove {
                this.windowStateChangingHandler = ((WindowStateChangingEventHandler)(System.Delegate.Remove(this.windowStateChangingHandler, value)));
            }
        }

        /// <summary>
        /// ウインドウ状態変更中の通知イベントを発生させる
        /// </summary>
        /// <param name="sender">
        /// </param>
        /// <param name="e">
        /// </param>
        [System.Runtime.CompilerServices.SpecialName()]
        protected void raise_WindowStateChanging(object sender, WindowStateChangingEventArgs e)
        {
            // Copying the delegate to a local first means a handler removed on another thread
            // between the null check and the call cannot make the call fail.
            WindowStateChangingEventHandler handler = this.windowStateChangingHandler;
            if ((handler != null)) {
                handler(sender, e);
            }
        }

        #endregion
        /// ========================================================
        #region アクセサ

        /// <summary>
        /// 生成パラメータ
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                // The base parameters already reflect FormBorderStyle and the other form settings;
                // only two style bits are then cleared.
                CreateParams cp = base.CreateParams;
                // ウインドウスタイル解析後、それを修正
                cp.Style &= ~WS_DLGFRAME;			// surpress followings
                // Clearing the minimize-box bit too means the native window carries neither a
                // dialog frame nor a native minimize box; minimizing is left to MinimizeButton.
                cp.Style &= ~WS_MINIMIZEBOX;
                return cp;
            }
        }

        #endregion
        /// -------------------------------------------------------
        /// -------------------------------------------------------
        #region メソッド

        /// <summary>
        /// ロード終了時の呼び出し
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // Load event handlers run inside base.OnLoad, so caption flags and title text they set
            // are seen by the layout below.
            base.OnLoad(e);

            // ----- 不要なコントロールを非表示 -----

            if (!m_controlBox) {
                // With no control box all four caption buttons go; the restore button is already
                // hidden by the constructor.
                this.HelpBoxButton.Visible = false;
                this.MinimizeButton.Visible = false;
                this.MaximizeButton.Visible = false;
                this.CloseButton.Visible = false;

                // 右
                Point locationCloseRight = this.CloseButton.Location;
                Point location_Close = this.CloseButton.Location;
                // Moves the right end piece so it ends where the close button ended: with
                // CloseButton at X 355 and width 21 and TitlePanelRight 8 wide, the new X is 21 +
                // 355 - 8 = 368, ending at 376.
                int righShit = location_Close.X - this.TitlePanelRight.Width;
                Point pointRight = new Point(this.CloseButton.Width + righShit,locationCloseRight.Y);
                this.TitlePanelRight.Location = pointRight;

                // 中
                int changeCenterTemp = this.CloseButton.Width + this.TitlePanelCenter.Width + this.MaximizeButton.Width + this.MinimizeButton.Width;
                // The centre piece and the label each grow by the four button widths: with
                // designer sizes, 263 + 4 × 21 = 347 and 267 + 4 × 21 = 351.
                this.TitlePanelCenter.Width = this.HelpBoxButton.Width + changeCenterTemp;
                int changeLabelTemp = this.CloseButton.Width + this.TitleLabel.Width + MaximizeButton.Width + MinimizeButton.Width;
                this.TitleLabel.Width = this.HelpBoxButton.Width + changeLabelTemp;

                // テキストがすでに入力されている場合はlabelTextを表示する
                if (string.IsNullOrEmpty(this.TitleLabel.Text)) {
                    // With no buttons and no title text the bar has nothing to show, so the title
                    // bar and its pieces are hidden; with text the bar stays as a plain caption.
                    this.TitlePanel.Visible = false;
                    this.TitlePanelLeft.Visible = false;
                    this.TitlePanelCenter.Visible = false;
                    this.TitlePanelRight.Visible = false;
                    this.TitleLabel.Visible = false;
                }

            } else {
                // Each folded slot moves TitlePanelRight so it ends where that button ended and
                // adds the button width to the centre piece and the label. For help: X = 21 + 292
                // - 8 = 305, ending at 313.
                if (!m_helpButton) {
                    this.HelpBoxButton.Visible = false;
                    Point locationHelpButton = this.HelpBoxButton.Location;
                    Point location_Help = this.HelpBoxButton.Location;
                    int rightShitHelp = location_Help.X - this.TitlePanelRight.Width;
                    Point pointRight = new Point(this.HelpBoxButton.Width + rightShitHelp, locationHelpButton.Y);
                    this.TitlePanelRight.Location = pointRight;
                    this.TitlePanelCenter.Width = this.TitlePanelCenter.Width + this.HelpBoxButton.Width;
                    this.TitleLabel.Width = this.TitleLabel.Width + this.HelpBoxButton.Width;
                }

                if (!m_minimizeBox)	{
                    this.MinimizeButton.Visible = false;
                    // The minimize slot is folded in only when help is hidden too; otherwise the
                    // button is hidden and the layout is left unchanged. Folded: X = 21 + 313 - 8
                    // = 326, ending at 334.
                    if (!m_helpButton) {
                        Point locationMinimize = this.MinimizeButton.Location;
                        Point location_Minimize = this.MinimizeButton.Location;
                        int rightShitminimize = location_Minimize.X - this.TitlePanelRight.Width;
                        Point pointRight = new Point(this.MinimizeButton.Width + rightShitminimize, locationMinimize.Y);
                        TitlePanelRight.Location = pointRight;
                        this.TitlePanelCenter.Width = this.TitlePanelCenter.Width + this.MinimizeButton.Width;
                        this.TitleLabel.Width = this.TitleLabel.Width + this.MinimizeButton.Width;
                    }
                }

                if (!m_maximizeBox)	{
                    this.MaximizeButton.Visible = false;
                    // The maximize slot is folded in only when help and minimize are both hidden:
                    // X = 21 + 334 - 8 = 347, ending at 355, just left of the close button.
                    // NormalButton shares this slot and is not touched here.
                    if (!m_helpButton && !m_minimizeBox) {
                        Point locationMaximize = this.MaximizeButton.Location;
                        Point location_Maximize = this.MaximizeButton.Location;
                        int rightShitMaximize = location_Maximize.X - this.TitlePanelRight.Width;
                        Point pointRight = new Point(this.MaximizeButton.Width + rightShitMaximize, locationMaximize.Y);
                        this.TitlePanelRight.Location = pointRight;
                        this.TitlePanelCenter.Width = this.TitlePanelCenter.Width + this.MaximizeButton.Width;
                        this.TitleLabel.Width = this.TitleLabel.Width + this.MaximizeButton.Width;
                    }
                }
            }

            // 右下端?
            this.SizePanel.Location = new Point(this.Width - SizePanel.Width, this.Height - SizePanel.Height);

            // After the grip is pinned to the bottom-right corner, child index 0 puts it at the
            // front of the z-order so other controls on the form do not cover it.
            this.Controls.SetChildIndex(SizePanel, 0);

            if (this.m_sizeGripStyle != SizeGripStyle.Show) {
                this.SizePanel.Visible = false;
            }

            // ----- ウィンドウの最小サイズ計算 -----
            m_minimumSize.Height = this.SizePanel.Height + this.TitlePanelLeft.Height;

            // The fallback height is grip height plus title height, 19 + 22 = 41 with designer
            // sizes. The width starts from the form icon width and adds the widths of the caption
            // buttons that are visible and the label's left offset of 2.
            m_minimumSize.Width = this.Icon.Width;
            m_minimumSize.Width += this.MinimizeButton.Visible ? this.MinimizeButton.Width : 0;
            m_minimumSize.Width += this.MaximizeButton.Visible ? this.MaximizeButton.Width : 0;
            m_minimumSize.Width += this.CloseButton.Visible ? this.CloseButton.Width : 0;
            int location_Title = this.TitleLabel.Location.X;
            m_minimumSize.Width += location_Title;

            Point locationCloseButton = this.CloseButton.Location;
            // The accumulated width is then turned into the final value: accumulated -
            // CloseButton.X - CloseButton.Width + left, centre and right piece widths. With
            // designer sizes and no folded slots that is accumulated - 355 - 21 + 23 + 263 + 8.
            int rightShitClose = m_minimumSize.Width - locationCloseButton.X - this.CloseButton.Width + this.TitlePanelLeft.Width + this.TitlePanelCenter.Width;
            m_minimumSize.Width = this.TitlePanelRight.Width + rightShitClose;
            
            // タイトルを表示するための幅を足しこむ
            if (!string.IsNullOrEmpty(this.TitleLabel.Text)) {
                // The title is measured with two full-width spaces appended as padding, and the
                // width is truncated to an int before it is added; the Graphics is disposed right
                // after measuring.
                Graphics g = this.TitleLabel.CreateGraphics();
                var sizeTitle = g.MeasureString(TitleLabel.Text + "　　", TitleLabel.Font);

                if (g != null) ((System.IDisposable)(g)).Dispose();
                m_minimumSize.Width += (int)sizeTitle.Width;
            }

            // オーナーの中央に座標を変更する
            if (StartPosition == FormStartPosition.CenterParent && Owner != null) {   

                // Centres on the owner: X = owner.X + (owner.Width - Width) / 2, and likewise Y.
                // An owner at (100, 50) sized 800x600 and this window at 376x359 gives (100 + 212,
                // 50 + 120) = (312, 170); integer division drops the half pixel.
                Point desktopLocationOwner = Owner.DesktopLocation;
                Size SizeOwner = Owner.Size;
                Size SizeSize = Size;
                Point desktopLocationOwnerLocation = Owner.DesktopLocation;
                Size SizeOwner2 = Owner.Size;

                Size OwnerSizeSizeTemp = SizeOwner - SizeSize;

                int CenterY = OwnerSizeSizeTemp.Height / 2;
                int CenterX = (SizeOwner2.Width - SizeSize.Width) / 2;
                
                Point pointTemp = new Point(desktopLocationOwnerLocation.X + CenterX ,desktopLocationOwner.Y + CenterY);
                DesktopLocation = pointTemp;
            }
        }

        /// <summary>
        /// ウィンドウを閉じようとするときの呼び出し
        /// </summary>
        /// <param name="e"></param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // Base first, so FormClosing handlers have run and may already have set Cancel before
            // the check below.
            base.OnFormClosing(e);

            // When built with bCloseF4 false, a close the user asks for is turned into a hide: the
            // form stays alive and can be shown again, while closes with any other CloseReason go
            // ahead.
            if (m_bCloseAltF4 == false && e.CloseReason == CloseReason.UserClosing) {
                e.Cancel = true;
                this.Visible = false;
            }
        }

        /// <summary>
        /// サイズ変更時の呼び出し
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        protected override void SetClientSizeCore(int x, int y)
        {
            // Every FormBorderStyle value has a case, so the frame thickness is always taken from
            // SystemInformation or is empty for None.
            Size size = new Size();
            switch (this.FormBorderStyle) {
              case System.Windows.Forms.FormBorderStyle.Fixed3D:
                size = SystemInformation.Border3DSize;
                break;
              case System.Windows.Forms.FormBorderStyle.FixedDialog:
              case System.Windows.Forms.FormBorderStyle.Sizable:
              case System.Windows.Forms.FormBorderStyle.SizableToolWindow:
                size = SystemInformation.FixedFrameBorderSize;
                break;
              case System.Windows.Forms.FormBorderStyle.None:
                size = Size.Empty;
                break;
              case System.Windows.Forms.FormBorderStyle.FixedSingle:
              case System.Windows.Forms.FormBorderStyle.FixedToolWindow:
                size = SystemInformation.BorderSize;
                break;
            }
            // Outer size = requested client size plus the border on both sides. With None, the
            // designer setting, both are equal, e.g. 376x359 stays 376x359; with a 1x1 BorderSize,
            // FixedSingle gives 378x361.
            this.Size = new Size(size.Width * 2 + x, size.Height * 2 + y);
        }

        /// <summary>
        /// ウィンドウの状態変化を抑止するためのメソッド
        /// </summary>
        /// <param name="e"></param>
        protected virtual void OnWindowStateChanging(WindowStateChangingEventArgs e)
        {
            // Derived classes can override this to look at or cancel a pending state change; the
            // base version only raises WindowStateChanging with this window as sender.
            raise_WindowStateChanging(this, e);
        }

        /// <summary>
        /// 拡大、最大化、元に戻すボタンのイメージを変更するメソッド
        /// </summary>
        /// <param name="windowState">
        /// 変更したいウインドウのステート
        /// </param>
        /// <param name="imageSet">
        /// StateImageButtonStateをキーに変更したいイメージを管理するディクショナリ
        /// </param>
        /// <param name="tooltipText">
        /// 拡大、最大化、元に戻すボタンが持つツールチップを変更するための文字列
        /// </param>
        protected void ChangeWindowStateChangeButtonImage(FormWindowState windowState, Dictionary<StateImageButtonState, Image> imageSet, string tooltipText)
        {
            const bool	Exist			= true;
            StateImageButton	changeButton	= null;
            Image	newImage				= null;

            // Normal maps to NormalButton (restore), Minimized to MinimizeButton and Maximized to
            // MaximizeButton; any other value leaves changeButton null and nothing changes,
            // tooltip included.
            switch(windowState) {
            case System.Windows.Forms.FormWindowState.Normal:
                changeButton	= this.NormalButton;
                break;
            case System.Windows.Forms.FormWindowState.Minimized:
                changeButton	= this.MinimizeButton;
                break;
            case System.Windows.Forms.FormWindowState.Maximized:
                changeButton	= this.MaximizeButton;
                break;
            }

            if (changeButton != null) {
                // All five image slots are replaced: a missing key clears that image to null
                // rather than keeping the old one. imageSet must not be null once a button is
                // chosen, or TryGetValue throws NullReferenceException.
                if (imageSet.TryGetValue(StateImageButtonState.Normal, out newImage) == Exist) {
                    changeButton.NormalImage = newImage;
                } else {
                    changeButton.NormalImage = null;
                }

                if (imageSet.TryGetValue(StateImageButtonState.Pushed, out newImage) == Exist) {
                    changeButton.PushImage = newImage;
                } else {
                    changeButton.PushImage = null;
                }

                if (imageSet.TryGetValue(StateImageButtonState.MouseOn, out newImage) == Exist) {
                    changeButton.MouseOnImage = newImage;
                } else {
                    changeButton.MouseOnImage = null;
                }
            
                if (imageSet.TryGetValue(StateImageButtonState.Focused, out newImage) == Exist) {
                    changeButton.FocusedImage = newImage;
                } else {
                    changeButton.FocusedImage = null;
                }

                if (imageSet.TryGetValue(StateImageButtonState.Disabled, out newImage) == Exist) {
                    changeButton.DisabledImage = newImage;
                } else {
                    changeButton.DisabledImage = null;
                }

                // The tooltip is replaced on the same button that received the images.
                this.toolTip1.SetToolTip(changeButton, tooltipText);
            }
        }

        #endregion
        /// -------------------------------------------------------
        #region イベントハンドラ
        /// -------------------------------------------------------

        /// <summary>
        /// TitlePanelをダブルクリックしたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitlePanel_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Only a left double-click toggles, and only when this class's MaximizeBox flag is
            // set. The toggle goes through the click handlers, so a WindowStateChanging handler
            // can still cancel it.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left) {
                if (this.MaximizeBox) {
                    if (this.WindowState == FormWindowState.Maximized) {
                        this.NormalButton_Click(this, EventArgs.Empty);
                    }
                    else {
                        this.MaximizeButton_Click(this, EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// TitlePanelをクリックしたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitlePanel_MouseDown(object sender, MouseEventArgs e)
        {
            // マウスが左ボタンならばサブウィンドウを移動
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left) {
                // Dragging is off while maximized. Otherwise the cursor start point in screen
                // coordinates and the window start location are saved for TitlePanel_MouseMove.
                if (this.WindowState != FormWindowState.Maximized) {
                    m_movingWindow = true;

                    // マウスの位置を保存
                    m_titleBarMousePos = (sender as Control).PointToScreen(new Point(e.X, e.Y));
                    // コントロール位置を保存
                    m_desktopLocation = this.DesktopLocation;

                    // 作業領域を取得する
                    Rectangle desktopBounds = Screen.FromControl(this).WorkingArea;     
                    // マウスのクライアント領域の座標変換
                    Point mousePos = this.PointToClient(m_titleBarMousePos);
                    // The clip box is the working area shifted by the cursor's offset in the
                    // window minus half the window size. With working area (0,0,1920,1040), a
                    // 376x359 window and the cursor at client (100,10), the clip is (-88, -169,
                    // 1920, 1040), so at most about half the window can leave the left, top, right
                    // or bottom of the work area.
                    int newMousePosArea_Y = desktopBounds.Y - Size.Height / 2;
                    int newMousePosArea_X = desktopBounds.X - Size.Width / 2;
                    // カーソルの移動限界を指定する
                    Rectangle newMouseArea = new Rectangle(mousePos.X + newMousePosArea_X, mousePos.Y + newMousePosArea_Y, desktopBounds.Width, desktopBounds.Height);
                    // The clip stays in force until TitlePanel_MouseUp resets it.
                    Cursor.Clip = newMouseArea;
                }
            }
        }

        /// <summary>
        /// TitlePanelを移動したとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitlePanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_movingWindow == true) {
                // Keeps the offset between window and cursor fixed: location = cursor + (start
                // location - start cursor). Start window (300,200), start cursor (350,210) and
                // cursor now at (400,260) give (350,250).
                Point unscreenPoint = (sender as Control).PointToScreen(new Point(e.X, e.Y));

                // コントロールがマウスの移動量の分だけ移動する
                int currentY = (m_desktopLocation.Y - m_titleBarMousePos.Y);
                int currentX = (m_desktopLocation.X - m_titleBarMousePos.X);
                Point pointTemp = new Point(unscreenPoint.X + currentX, unscreenPoint.Y + currentY);
                DesktopLocation = pointTemp;
            }
        }

        /// <summary>
        /// TitlePanelを放したとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TitlePanel_MouseUp(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left) {
                // Ends the drag and frees the cursor; Rectangle.Empty removes the clip.
                m_movingWindow = false;
                Cursor.Clip = Rectangle.Empty; // Cancell.
            }
        }

        /// <summary>
        /// 最小化ボタンが押されたときの呼び出し
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MinimizeButton_Click(object sender, EventArgs e)
        {
            // The args carry the target state. If a handler sets Cancel the window stays as it is;
            // otherwise the hiding WindowState setter applies the state and updates the caption
            // buttons.
            WindowStateChangingEventArgs info = new WindowStateChangingEventArgs(FormWindowState.Minimized);
            OnWindowStateChanging(info);

            if (info.Cancel == false) {
                WindowState = FormWindowState.Minimized;
            }
        }

        /// <summary>
        /// 最大化ボタンが押されたときの呼び出し
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void MaximizeButton_Click(object sender, EventArgs e)
        {
            // Same cancel-then-apply order as minimize; the setter then shows the restore button
            // and hides the grip.
            WindowStateChangingEventArgs info = new WindowStateChangingEventArgs(FormWindowState.Maximized);
            OnWindowStateChanging(info);

            if (info.Cancel == false) {
                WindowState = FormWindowState.Maximized;
           } 
        }

        /// <summary>
        /// 元に戻すボタンが押されたときの呼び出し
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void NormalButton_Click(object sender, EventArgs e)
        {
            // Same order again; the setter brings back the maximize button and the grip.
            WindowStateChangingEventArgs info = new WindowStateChangingEventArgs(FormWindowState.Normal);
            OnWindowStateChanging(info);

            if (info.Cancel == false) { 
                WindowState = FormWindowState.Normal;
            }
        }

        /// <summary>
        /// 閉じるボタンが押されたときの呼び出し
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            if (Modal) {
                // The designer sets CancelButton to CloseButton, so a click on the close button
                // itself takes the else branch and sets DialogResult.Cancel, which ends a modal
                // dialog. If a derived form assigns a different CancelButton, that button is
                // clicked instead so its own handling runs.
                if (CancelButton != null && !sender.Equals(CancelButton)) {
                    // コードでCancelを返したときに、DialogResultがCancelで返ってくる
                    CancelButton.PerformClick();
                }
                else {
                    DialogResult = DialogResult.Cancel;
                }
            }
            else {
                // Non-modal windows go through Close and therefore through OnFormClosing, where
                // m_bCloseAltF4 applies.
                Close();
            }
        }

        /// <summary>
        /// サイズ変更パネルを押したとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SizePanel_MouseDown(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left) {
                // Shares m_titleBarMousePos with the title drag; the start point and the current
                // outer size are the baseline for SizePanel_MouseMove.
                m_sizeChangeWindow = true;

                // マウスの位置を保存
                m_titleBarMousePos = SizePanel.PointToScreen(new Point(e.X, e.Y));
                // コントロール位置を保存
                m_desktopSize = new Size(this.Width, this.Height);

                // カーソルの移動範囲を計算する
                Size connectSize;
                Point locationDeskTop = DesktopLocation;
                Size SizeFormMini = MinimumSize;
                Point locationResult = new Point(SizeFormMini.Width + locationDeskTop.X, SizeFormMini.Height + locationDeskTop.Y);
 
                // The clip box starts at the window corner plus Form.MinimumSize. Its size is
                // MaximumSize - MinimumSize when a maximum width is set; otherwise it runs to the
                // working-area edge. DesktopLocation (200,100), MinimumSize 0x0 and a 1920x1040
                // work area give (200, 100, 1720, 940).
                connectSize = (MaximumSize.Width > 0) ? new Size(MaximumSize.Width - MinimumSize.Width, MaximumSize.Height - MinimumSize.Height) :
                    new Size(Screen.FromControl(this).WorkingArea.Width - locationResult.X, Screen.FromControl(this).WorkingArea.Height - locationResult.Y);
                // カーソルの移動限界を指定する(左上にしか大きさを変更できないように座標指定)
                Rectangle newMouseArea = new Rectangle(locationResult.X, locationResult.Y, connectSize.Width, connectSize.Height);

                Cursor.Clip = newMouseArea;
            }
        }

        /// <summary>
        /// サイズ変更パネルを移動したとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SizePanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_sizeChangeWindow == true) {
                Point currentMousePos = SizePanel.PointToScreen(new Point(e.X, e.Y));

                int currentY, currentX;

                // The size changes by the cursor movement since the baseline: width 376, baseline
                // cursor X 900 and cursor now at 950 give 426; a cursor at 500 gives -24, which
                // the clamps below raise.
                currentX = (currentMousePos.X + (m_desktopSize.Width - m_titleBarMousePos.X));
                currentY = (currentMousePos.Y + (m_desktopSize.Height - m_titleBarMousePos.Y));

                // Form.MinimumSize is used only when both of its dimensions are positive;
                // otherwise the fallback computed in OnLoad applies, e.g. a height of at least 41
                // with designer sizes.
                if (MinimumSize.Width > 0 && MinimumSize.Height > 0) {
                    currentX = Math.Max(currentX, MinimumSize.Width);
                    currentY = Math.Max(currentY, MinimumSize.Height);
                }
                else {
                    currentX = Math.Max(currentX, m_minimumSize.Width);
                    currentY = Math.Max(currentY, m_minimumSize.Height);

                }

                // The upper bound applies only when both MaximumSize dimensions are positive.
                if (MaximumSize.Width > 0 && MaximumSize.Height > 0) {
                    currentX = Math.Min(currentX, MaximumSize.Width);
                    currentY = Math.Min(currentY, MaximumSize.Height);
                }
                Size = new Size(currentX, currentY);

                // The baseline moves to the current cursor and the clamped size, so each move
                // applies only the change since the previous one.
                m_titleBarMousePos = currentMousePos;
                m_desktopSize = new Size(currentX, currentY);

                // Invalidate followed by Update repaints at once while dragging, since all
                // painting is done by the form itself.
                this.Invalidate();
                this.Update();
            }
        }

        /// <summary>
        /// サイズ変更パネルを放したとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SizePanel_MouseUp(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left) {
                // Ends the resize and releases the cursor clip set in SizePanel_MouseDown.
                m_sizeChangeWindow = false;
                Cursor.Clip = Rectangle.Empty; // Cancell.
            }
        }

        /// <summary>
        /// サイズ変更パネルに入ったとき（マウスデザインを変更）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SizePanel_MouseEnter(object sender, EventArgs e)
        {
            // The cursor is set on the form; the grip panel has no cursor of its own in the
            // designer, so it shows the form's cursor.
            this.Cursor = Cursors.SizeNWSE;
        }

        /// <summary>
        /// サイズ変更パネルから外れたとき（マウスデザインを戻す）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SizePanel_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// ウィンドウがアクティブになったとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SubWindowBase_Activated(object sender, EventArgs e)
        {
            // The title text colour tracks activation: white while active, the muted colour from
            // s_foreColorInactive otherwise.
            this.TitleLabel.ForeColor = s_foreColorActive;
        }

        /// <summary>
        /// ウィンドウが非アクティブになったとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SubWindowBase_Deactivate(object sender, EventArgs e)
        {
            this.TitleLabel.ForeColor = s_foreColorInactive;
        }

        #endregion
        /// --------------------------------------------------------
        /// <summary>
        /// 破棄
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // The finally block makes base.Dispose run even if releasing the components throws.
            try {
                if (disposing == true) {
                    this.DisposeComponents();
                }
            }
            finally {
                base.Dispose(disposing);
            }
        }

        /// --------------------------------------------------------
        #endregion
        /// --------------------------------------------------------
        #region プロテクトメソッド

        /// --------------------------------------------------------

        /// --------------------------------------------------------
        #endregion
        /// --------------------------------------------------------
        #region プライベートメソッド

        /// <summary>
        /// コンポーネントを破棄する
        /// </summary>
        private void DisposeComponents()
        {
            // Skips the release when the container was never created.
            if (components != null) {
                components.Dispose();
            }
        }

        #endregion
        /// -------------------------------------------------------
        #region プライベートメソッド

        /// --------------------------------------------------------
        #region Component Designer Generated Code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SubWindowBase));
            this.TitlePanelLeft = new System.Windows.Forms.Panel();
            this.IconPictureBox = new System.Windows.Forms.PictureBox();
            this.MinimizeButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
            this.MaximizeButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
            this.NormalButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
            this.TitleLabel = new System.Windows.Forms.Label();
            this.CloseButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
            this.SizePanel = new System.Windows.Forms.Panel();
            this.TitlePanelCenter = new System.Windows.Forms.Panel();
            this.HelpBoxButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
            this.TitlePanelRight = new System.Windows.Forms.Panel();
            this.TitlePanel = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.TitlePanelLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.IconPictureBox)).BeginInit();
            this.TitlePanelCenter.SuspendLayout();
            this.TitlePanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // TitlePanelLeft
            // 
            this.TitlePanelLeft.BackColor = System.Drawing.SystemColors.Control;
            this.TitlePanelLeft.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("TitlePanelLeft.BackgroundImage")));
            this.TitlePanelLeft.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.TitlePanelLeft.Controls.Add(this.IconPictureBox);
            this.TitlePanelLeft.Location = new System.Drawing.Point(0, 0);
            this.TitlePanelLeft.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.TitlePanelLeft.Name = "TitlePanelLeft";
            this.TitlePanelLeft.Size = new System.Drawing.Size(23, 22);
            this.TitlePanelLeft.TabIndex = 0;
            this.TitlePanelLeft.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TitlePanel_MouseDown);
            this.TitlePanelLeft.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TitlePanel_MouseUp);
            this.TitlePanelLeft.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TitlePanel_MouseDoubleClick);
            this.TitlePanelLeft.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TitlePanel_MouseMove);
            // 
            // IconPictureBox
            // 
            this.IconPictureBox.BackColor = System.Drawing.Color.Transparent;
            this.IconPictureBox.Location = new System.Drawing.Point(4, 5);
            this.IconPictureBox.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.IconPictureBox.Name = "IconPictureBox";
            this.IconPictureBox.Size = new System.Drawing.Size(12, 12);
            this.IconPictureBox.TabIndex = 0;
            this.IconPictureBox.TabStop = false;
            // 
            // MinimizeButton
            // 
            this.MinimizeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.MinimizeButton.BackColor = System.Drawing.SystemColors.Control;
            this.MinimizeButton.Location = new System.Drawing.Point(313, 0);
            this.MinimizeButton.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.MinimizeButton.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("MinimizeButton.MouseOnImage")));
            this.MinimizeButton.Name = "MinimizeButton";
            this.MinimizeButton.NormalImage = ((System.Drawing.Image)(resources.GetObject("MinimizeButton.NormalImage")));
            this.MinimizeButton.PushImage = ((System.Drawing.Image)(resources.GetObject("MinimizeButton.PushImage")));
            this.MinimizeButton.Size = new System.Drawing.Size(21, 22);
            this.MinimizeButton.TabIndex = 3;
            this.MinimizeButton.TabStop = false;
            this.toolTip1.SetToolTip(this.MinimizeButton, "最小化");
            this.MinimizeButton.UseVisualStyleBackColor = false;
            this.MinimizeButton.Click += new System.EventHandler(this.MinimizeButton_Click);
            // 
            // MaximizeButton
            // 
            this.MaximizeButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.MaximizeButton.BackColor = System.Drawing.SystemColors.Control;
            this.MaximizeButton.Location = new System.Drawing.Point(334, 0);
            this.MaximizeButton.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.MaximizeButton.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("MaximizeButton.MouseOnImage")));
            this.MaximizeButton.Name = "MaximizeButton";
            this.MaximizeButton.NormalImage = ((System.Drawing.Image)(resources.GetObject("MaximizeButton.NormalImage")));
            this.MaximizeButton.PushImage = ((System.Drawing.Image)(resources.GetObject("MaximizeButton.PushImage")));
            this.MaximizeButton.Size = new System.Drawing.Size(21, 22);
            this.MaximizeButton.TabIndex = 2;
            this.toolTip1.SetToolTip(this.MaximizeButton, "最大化");
            this.MaximizeButton.UseVisualStyleBackColor = false;
            this.MaximizeButton.Click += new System.EventHandler(this.MaximizeButton_Click);
            // 
            // NormalButton
            // 
            this.NormalButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.NormalButton.BackColor = System.Drawing.SystemColors.Control;
            this.NormalButton.Location = new System.Drawing.Point(334, 0);
            this.NormalButton.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.NormalButton.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("NormalButton.MouseOnImage")));
            this.NormalButton.Name = "NormalButton";
            this.NormalButton.NormalImage = ((System.Drawing.Image)(resources.GetObject("NormalButton.NormalImage")));
            this.NormalButton.PushImage = ((System.Drawing.Image)(resources.GetObject("NormalButton.PushImage")));
            this.NormalButton.Size = new System.Drawing.Size(21, 22);
            this.NormalButton.TabIndex = 2;
            this.NormalButton.TabStop = false;
            this.toolTip1.SetToolTip(this.NormalButton, "元に戻す");
            this.NormalButton.UseVisualStyleBackColor = false;
            this.NormalButton.Click += new System.EventHandler(this.NormalButton_Click);
            // 
            // TitleLabel
            // 
            this.TitleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TitleLabel.BackColor = System.Drawing.Color.Transparent;
            this.TitleLabel.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(128)));
            this.TitleLabel.Location = new System.Drawing.Point(2, 5);
            this.TitleLabel.Margin = new System.Windows.Forms.Padding(2, 0, 2, 0);
            this.TitleLabel.Name = "TitleLabel";
            this.TitleLabel.Size = new System.Drawing.Size(267, 12);
            this.TitleLabel.TabIndex = 1;
            this.TitleLabel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TitlePanel_MouseDown);
            this.TitleLabel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TitlePanel_MouseUp);
            this.TitleLabel.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TitlePanel_MouseDoubleClick);
            this.TitleLabel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TitlePanel_MouseMove);
            // 
            // CloseButton
            // 
            this.CloseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.CloseButton.BackColor = System.Drawing.SystemColors.Control;
            this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CloseButton.Location = new System.Drawing.Point(355, 0);
            this.CloseButton.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.CloseButton.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("CloseButton.MouseOnImage")));
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.NormalImage = ((System.Drawing.Image)(resources.GetObject("CloseButton.NormalImage")));
            this.CloseButton.PushImage = ((System.Drawing.Image)(resources.GetObject("CloseButton.PushImage")));
            this.CloseButton.Size = new System.Drawing.Size(21, 22);
            this.CloseButton.TabIndex = 0;
            this.CloseButton.TabStop = false;
            this.toolTip1.SetToolTip(this.CloseButton, "閉じる");
            this.CloseButton.UseVisualStyleBackColor = false;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // SizePanel
            // 
            this.SizePanel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.SizePanel.BackColor = System.Drawing.SystemColors.ControlDark;
            this.SizePanel.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("SizePanel.BackgroundImage")));
            this.SizePanel.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.SizePanel.Location = new System.Drawing.Point(359, 341);
            this.SizePanel.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.SizePanel.Name = "SizePanel";
            this.SizePanel.Size = new System.Drawing.Size(18, 19);
            this.SizePanel.TabIndex = 1;
            this.toolTip1.SetToolTip(this.SizePanel, "サイズ変更");
            this.SizePanel.MouseEnter += new System.EventHandler(this.SizePanel_MouseEnter);
            this.SizePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SizePanel_MouseMove);
            this.SizePanel.MouseLeave += new System.EventHandler(this.SizePanel_MouseLeave);
            this.SizePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SizePanel_MouseUp);
            this.SizePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SizePanel_MouseDown);
            // 
            // TitlePanelCenter
            // 
            this.TitlePanelCenter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.TitlePanelCenter.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("TitlePanelCenter.BackgroundImage")));
            this.TitlePanelCenter.Controls.Add(this.TitleLabel);
            this.TitlePanelCenter.Location = new System.Drawing.Point(23, 0);
            this.TitlePanelCenter.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.TitlePanelCenter.Name = "TitlePanelCenter";
            this.TitlePanelCenter.Size = new System.Drawing.Size(263, 22);
            this.TitlePanelCenter.TabIndex = 2;
            this.TitlePanelCenter.MouseMove += new System.Windows.Forms.MouseEventHandler(this.TitlePanel_MouseMove);
            this.TitlePanelCenter.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TitlePanel_MouseDown);
            this.TitlePanelCenter.MouseUp += new System.Windows.Forms.MouseEventHandler(this.TitlePanel_MouseUp);
            this.TitlePanelCenter.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TitlePanel_MouseDoubleClick);
            // 
            // HelpBoxButton
            // 
            this.HelpBoxButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.HelpBoxButton.Location = new System.Drawing.Point(292, 0);
            this.HelpBoxButton.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.HelpBoxButton.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("HelpBoxButton.MouseOnImage")));
            this.HelpBoxButton.Name = "HelpBoxButton";
            this.HelpBoxButton.NormalImage = ((System.Drawing.Image)(resources.GetObject("HelpBoxButton.NormalImage")));
            this.HelpBoxButton.PushImage = ((System.Drawing.Image)(resources.GetObject("HelpBoxButton.PushImage")));
            this.HelpBoxButton.Size = new System.Drawing.Size(21, 22);
            this.HelpBoxButton.TabIndex = 4;
            this.HelpBoxButton.TabStop = false;
            this.HelpBoxButton.Text = "stateImageButton1";
            this.HelpBoxButton.UseVisualStyleBackColor = true;
            // 
            // TitlePanelRight
            // 
            this.TitlePanelRight.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.TitlePanelRight.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("TitlePanelRight.BackgroundImage")));
            this.TitlePanelRight.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.TitlePanelRight.Location = new System.Drawing.Point(285, 0);
            this.TitlePanelRight.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.TitlePanelRight.Name = "TitlePanelRight";
            this.TitlePanelRight.Size = new System.Drawing.Size(8, 22);
            this.TitlePanelRight.TabIndex = 3;
            this.TitlePanelRight.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.TitlePanel_MouseDoubleClick);
            // 
            // TitlePanel
            // 
            this.TitlePanel.Controls.Add(this.TitlePanelLeft);
            this.TitlePanel.Controls.Add(this.TitlePanelCenter);
            this.TitlePanel.Controls.Add(this.TitlePanelRight);
            this.TitlePanel.Controls.Add(this.CloseButton);
            this.TitlePanel.Controls.Add(this.HelpBoxButton);
            this.TitlePanel.Controls.Add(this.MinimizeButton);
            this.TitlePanel.Controls.Add(this.NormalButton);
            this.TitlePanel.Controls.Add(this.MaximizeButton);
            this.TitlePanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.TitlePanel.Location = new System.Drawing.Point(0, 0);
            this.TitlePanel.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.TitlePanel.Name = "TitlePanel";
            this.TitlePanel.Size = new System.Drawing.Size(376, 22);
            this.TitlePanel.TabIndex = 4;
            // 
            // SubWindowBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.CancelButton = this.CloseButton;
            this.ClientSize = new System.Drawing.Size(376, 359);
            this.ControlBox = false;
            this.Controls.Add(this.TitlePanel);
            this.Controls.Add(this.SizePanel);
            this.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(128)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            this.Name = "SubWindowBase";
            this.Activated += new System.EventHandler(this.SubWindowBase_Activated);
            this.Deactivate += new System.EventHandler(this.SubWindowBase_Deactivate);
            this.TitlePanelLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.IconPictureBox)).EndInit();
            this.TitlePanelCenter.ResumeLayout(false);
            this.TitlePanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        /// --------------------------------------------------------

        #endregion
    }
}
