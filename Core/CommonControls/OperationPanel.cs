/*
 * A borderless window, kept out of the taskbar, that the user drags with the left mouse button.
 * Its image buttons and check boxes forward clicks as public events, and three radio buttons map
 * to a ThumbnailSize value. While dragging, OnMouseDown records the start positions and confines
 * the cursor, OnMouseMove moves the form by a fixed offset and carries the registered depth scroll
 * bar and topmost view window along, and OnMouseUp ends the drag. Skin resources are applied at
 * construction and again whenever SkinManager reports a new skin. A user close only hides the
 * form, and the skin subscription is removed only when a close goes through.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing;
using Com.Pelvitia.PC.MediaSurfing.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	/// <summary>
	/// InitializeComponent sets BackColor and TransparencyKey to the same colour, and
	/// OnBackgroundImageChanged and OnBackColorChanged also cut the window shape from the
	/// background image, so the form shows only its image and controls.
	/// </summary>
	public class OperationPanel : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// Public, unlike the settings, select and view-panel buttons. This class attaches no Click
		/// forwarding to the scroll buttons, so any handling of them is wired from outside.
		/// </summary>
		public Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton BtnSearch;
		public Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton BtnScrollUp;
		public Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton BtnScrollDown;
		public Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton BtnScrollForward;
		public Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton BtnScrollBackward;
		public Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton BtnScrollLeft;
		public Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton BtnScrollRight;
		public Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageCheckBox BtnViewDepthPanel;
		public Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageCheckBox BtnViewScrollPanel;
		private Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton BtnViewOperationPanel;
		private Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton BtnSettings;
		private Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton BtnSelect;
		private Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageRadioButton ThumbnailSizeLargeRadioButton;
		private Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageRadioButton ThumbnailSizeMediumRadioButton;
		private Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageRadioButton ThumbnailSizeSmallRadioButton;
		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// Set on mouse down when a depth bar is registered and the panel's top is above the
		/// desktop origin (Y &lt; 0). It is cleared after the depth bar is refreshed once the panel
		/// returns to Y &gt; 0.
		/// </summary>
		private bool m_updateDepthPanel;
		/// <summary>
		/// True from a left-button press on the panel body until the left button is released.
		/// OnMouseMove uses it to choose between moving and updating the cursor, and
		/// OnLocationChanged uses it to skip its own repositioning.
		/// </summary>
		private bool m_movingWindow;
		/// <summary>
		/// Screen position of the mouse when the drag started; with m_desktopLocation it gives the
		/// constant offset applied on each move.
		/// </summary>
		private Point m_titleBarMousePos;
		private Point m_desktopLocation;
		/// <summary>
		/// Companion windows kept aligned to this panel: the depth bar sits centred above it and
		/// the view window centred below it. Either may be null, and each use checks for that
		/// first.
		/// </summary>
		private DepthScrollBar m_depthScrollBar;
		private TopmostViewAreaWindow m_topmostViewWindow;

		/// <summary>
		/// OperationPanel コンストラクタ
		/// OperationPanel を初期化します
		/// </summary>
		public OperationPanel()
		{
			// If InitializeComponent or InitializeSkin throws, success stays false and the finally
			// block disposes the half-built form before the exception propagates.
			bool success = false;
			try {
				//
				// Windows フォーム デザイナ サポートに必要です。
				//
				InitializeComponent();

				// Skin setup subscribes to the SkinManager singleton, so it runs only when
				// DesignMode is false.
				if (!DesignMode) {
					InitializeSkin();
				}
				// Shows tooltips even while this form is not the active window.
				toolTip1.ShowAlways = true;
                m_updateDepthPanel = false;
				success = true;
			}
			finally {
				if (!success) {
					base.Dispose(true);
				}
			}
		}

		/// <summary> 
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components owns toolTip1. base.Dispose runs in a finally so the form is still
			// released if disposing components throws.
			if (disposing) {
				try {
					if (components != null) {
						components.Dispose();
					}
				}
				finally {
					base.Dispose(true);
				}
			}
			else {
				// On the finalizer path only the base class cleans up; managed components are not
				// touched.
				base.Dispose(false);
			}
		}

		/// <summary>
		/// OnBackgroundImageChanged イベント
		/// OperationPanel の BackgroundImage が変更される時のイベントです
		/// </summary>
		protected override void OnBackgroundImageChanged(EventArgs e)
		{
			// Shape comes from ImageRegion.GetImageRegion given the image and BackColor. With no
			// image, Region is cleared and the window is a plain rectangle.
			if (BackgroundImage != null) {
				Color tmp = BackColor;
				Region = ImageRegion.GetImageRegion(this, BackgroundImage, tmp);
			}
			else {
				Region = null;
			}
		}

		/// <summary>
		/// OnBackColorChanged イベント
		/// OperationPanel の BackColor が変更される時のイベントです
		/// </summary>
		protected override void OnBackColorChanged(EventArgs e)
		{
			// Same computation as OnBackgroundImageChanged, because BackColor is an input to the
			// shape and changing it alone must recompute the region.
			if (BackgroundImage != null) {
				Color tmp = BackColor;
				Region = ImageRegion.GetImageRegion(this, BackgroundImage, tmp);
			}
			else {
				Region = null;
			}
		}

		/// <summary>
		/// OnMouseDown イベント
		/// OperationPanel の 左クリックされたときのイベントです
		/// </summary>
		protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseDown(e);

			// Only a left press starts a drag. Cursor is No when OnMouseMove last saw the pointer
			// over a child control, so pressing there never starts a move.
			if ((e.Button & (MouseButtons.Left)) == MouseButtons.Left) {
				if (Cursor != Cursors.No) {
					// クリックしたときのみ動作
                    m_movingWindow = true;
				    Point tmp = this.PointToScreen(new Point(e.X, e.Y));
					m_titleBarMousePos = tmp;
                    m_desktopLocation = DesktopLocation;

                    // Traced with Width 200, Height 100, working area at (0,0) and size 1920x1040,
                    // and a click at client (50,30): deltaX = 100, deltaY = 50, and rec = (-50,
                    // -20, 1920, 1040). Cursor.Clip reads this rectangle in screen coordinates.
                    int deltaX = Size.Width / 2 - Screen.FromControl(this).WorkingArea.X;
                    int deltaY = Size.Height / 2 - Screen.FromControl(this).WorkingArea.Y;
                    Rectangle rec = new Rectangle(e.X-deltaX, e.Y-deltaY, Screen.FromControl(this).WorkingArea.Width, Screen.FromControl(this).WorkingArea.Height);

                    System.Windows.Forms.Cursor.Clip = rec;

                    // 奥行きスクロールバーと重記している時は，奥行きスクロールバーも動かす
                    if (m_depthScrollBar != null) {
                        // A negative Y means the panel's top is above the desktop origin. The flag
                        // asks OnMouseMove or OnLocationChanged to refresh the depth bar once the
                        // panel comes back down.
                        if (DesktopLocation.Y < 0) {
                            m_updateDepthPanel = true;
                        }
                    }
				}
			}
		}

		/// <summary>
		/// OnMouseUp イベント
		/// OperationPanel の 左クリックが解除されたときのイベントです
		/// </summary>
		protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
		{
			base.OnMouseUp (e);

            // A left release ends the drag, and Rectangle.Empty removes the cursor confinement.
            // Owner.Activate below runs on every button release and needs Owner to be set.
            if ((e.Button & (MouseButtons.Left)) == MouseButtons.Left)
            {
                m_movingWindow = false;

                // マウスカーソルを画面内に閉じ込めるのをやめる
                System.Windows.Forms.Cursor.Clip = System.Drawing.Rectangle.Empty;
            }

            // 親ウィンドウをアクティブにしてからウィンドウの最前面表示を有効にする
            Owner.Activate();
		}

		/// <summary>
		/// OnMouseMove イベント
		/// OperationPanel の マウスポインタが移動した時のイベントです
		/// </summary>
		protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
		{
			// The new location is the current mouse position plus (start location − start mouse
			// position). Example: the form starts at (300,400) and is grabbed at screen (320,410),
			// giving an offset of (-20,-10); with the mouse at (500,600) the form moves to
			// (480,590).
			if (m_movingWindow == true) {
				Point ptMove = this.PointToScreen(new Point(e.X, e.Y));
				int moveY = m_desktopLocation.Y - m_titleBarMousePos.Y;
				int moveX = m_desktopLocation.X - m_titleBarMousePos.X;

				Point p = new Point(ptMove.X + moveX, ptMove.Y + moveY);
				DesktopLocation = p;

                // 移動後のウィンドウの中央に，奥行きスクロールバーを移動する
                if (m_depthScrollBar != null) {
                    Rectangle op1Bounds = this.DesktopBounds;
                    Rectangle ds1Bounds = this.DesktopBounds;
                    // Centres the depth bar horizontally and puts its bottom edge on this panel's
                    // top. Example: panel width 200 and bar width 120 give deltaX 40, so the bar's
                    // left edge is 40 px right of the panel's left edge.
                    int deltaX = (this.Width - m_depthScrollBar.Width) / 2;
                    Point loc = new Point(ds1Bounds.Left + deltaX, op1Bounds.Top - m_depthScrollBar.Height);
                    m_depthScrollBar.DesktopLocation = loc;
                    // The refresh happens once, on the first move that brings the panel back below
                    // the origin, and then the flag is cleared.
                    if (m_updateDepthPanel == true) {
                        if (DesktopLocation.Y > 0) {
                            m_depthScrollBar.Refresh();
                            m_updateDepthPanel = false;
                        }
                    }
                }

                // 移動後のウィンドウの中央に，上面視点位置ウィンドウを移動する
                if (m_topmostViewWindow != null) {
                    Rectangle op1Bounds = this.DesktopBounds;
                    Rectangle ds1Bounds = this.DesktopBounds;
                    // Same horizontal centring as the depth bar, but the window's top is placed on
                    // this panel's bottom edge.
                    int deltaX = (this.Width - m_topmostViewWindow.Width) / 2;
                    Point loc = new Point(ds1Bounds.Left + deltaX, op1Bounds.Bottom);
                    m_topmostViewWindow.DesktopLocation = loc;
                }
			}
			else {
				//マウスカーソルがOperationPanelのボタン上にあるかどうか調べる
				//ボタン上では移動できないようにする
				foreach (Control control in Controls) {
					if (control.Bounds.Contains(new Point(e.X, e.Y))) {
						Cursor = Cursors.No;
						return;
					}
				}
				Cursor = Cursors.SizeAll;
			}
			base.OnMouseMove (e);
		}

		/// <summary>
		/// OnLocationChanged イベント
		/// OperationPanel の Location が変更される時のイベントです
		/// </summary>
		protected override void OnLocationChanged(EventArgs e)
		{
			// 移動の時は何もしない
			if (m_movingWindow != true) {
                // Covers location changes made outside a drag, such as code setting Location, with
                // the same placement rules OnMouseMove applies during a drag.
                if (m_depthScrollBar != null) {
                    // 移動後のウィンドウの中央に，奥行きスクロールバーを移動する
                    Rectangle op1Bounds = this.DesktopBounds;
                    Rectangle ds1Bounds = this.DesktopBounds;
                    int deltaX = (this.Width - m_depthScrollBar.Width) / 2;
                    Point loc = new Point(ds1Bounds.Left + deltaX, op1Bounds.Top - m_depthScrollBar.Height);
                    m_depthScrollBar.DesktopLocation = loc;
                    if (m_updateDepthPanel == true) {
                        if (DesktopLocation.Y > 0) {
                            m_depthScrollBar.Refresh();
                            m_updateDepthPanel = false;
                        }
                    }
                }

                // 移動後のウィンドウの中央に，上面視点位置ウィンドウを移動する
                if (m_topmostViewWindow != null) {
                    Rectangle op1Bounds = this.DesktopBounds;

                    Rectangle ds1Bounds = this.DesktopBounds;
                    int deltaX = (this.Width - m_topmostViewWindow.Width) / 2;
                    Point loc = new Point(ds1Bounds.Left + deltaX, op1Bounds.Bottom);
                    m_topmostViewWindow.DesktopLocation = loc;
                }
			}
		}

		/// <summary>
		/// LinePointCloseButton プロパティ
		/// 誘導線の初期表示位置を得ます
		/// </summary>
		public Point LinePointCloseButton
		{
			get
			{
				Point linePointCloseButton;
				// Top-right corner of BtnViewOperationPanel, converted to screen coordinates.
				// Example: a button at client (10,5) with width 24 gives client (34,5) before
				// PointToScreen.
				linePointCloseButton = new Point(BtnViewOperationPanel.Location.X + BtnViewOperationPanel.Size.Width, BtnViewOperationPanel.Location.Y);
				return PointToScreen(linePointCloseButton);
			}
		}

		/// <summary>
		/// Show メッセージ
		/// OperationPanel を表示する命令です
		/// </summary>
		public new void Show()
		{
			// Because this is declared with new rather than override, the Width restore happens
			// only when Show is called through an OperationPanel reference; a call through a Form
			// or Control reference gets plain base behaviour.
			int orgWidth = Width;
			
			base.Show();

			//Showの都度 ControlBox=false の副作用でWidthが0になるので本来のWidthで再度show表示する
			Width = orgWidth;
		}

		/// <summary>
		/// OnFormClosing イベント
		/// OperationPanel の が閉じる前に発生するイベントです
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// Closes for any other reason, such as application exit or the owner closing, are not
			// cancelled and fall through to the unsubscribe below.
			if (e.CloseReason == CloseReason.UserClosing) {
				//ユーザ操作による場合はキャンセルして非表示にする
				e.Cancel = true;
				Visible = false;
			}
			
			// Detaches from SkinManager only when the form will really close, so a hidden panel
			// keeps receiving skin changes.
			if (!e.Cancel) {
				UninitializeSkin();
			}
		}

		//*********************************************
		//** フォームイベント宣言
		//*********************************************

		/// <summary>
		/// Settings イベント
		/// 各種設定などボタンの click イベントです
		/// </summary>
		public event System.EventHandler Settings;

		/// <summary>
		/// raise_Settings メソッド
		/// Settings イベントを発生させます
		/// </summary>
		protected void raise_Settings(object sender, EventArgs e)
		{
			// Copying the delegate to a local makes the null check and the call use the same
			// invocation list even if a handler is removed in between. The raise_* methods below
			// follow this pattern.
			EventHandler handler = Settings;
			if (handler != null) {
				handler(sender, e);
			}
		}

		/// <summary>
		/// OnSettings イベント
		/// 各種設定などボタンが click された時のデフォルトイベント処理を行います
		/// </summary>
		protected virtual void OnSettings(EventArgs e)
		{
			// Virtual so a derived panel can intercept the click. The sender passed on is the
			// panel, not the button that was clicked.
			raise_Settings(this, e);
		}

		/// <summary>
		/// ViewOperationPanel イベント
		/// 操作パネル表示ボタンの click イベントです
		/// </summary>
		public event System.EventHandler ViewOperationPanel;

		/// <summary>
		/// raise_ViewOperationPanel メソッド
		/// ViewOperationPanel イベントを発生させます
		/// </summary>
		protected void raise_ViewOperationPanel(object sender, EventArgs e)
		{
			EventHandler handler = ViewOperationPanel;
			if (handler != null) {
				handler(sender, e);
			}
		}

		/// <summary>
		/// OnViewOperationPanel イベント
		/// 操作パネル表示ボタンが click された時のデフォルトイベント処理を行います
		/// </summary>
		protected virtual void OnViewOperationPanel(EventArgs e)
		{
			// Raised from the BtnViewOperationPanel click, with this panel as the sender.
			raise_ViewOperationPanel(this, e);
		}

		/// <summary>
		/// Search イベント
		/// 検索ボタンの click イベントです
		/// </summary>
		public event System.EventHandler Search;

		/// <summary>
		/// raise_Search メソッド
		/// Search イベントを発生させます
		/// </summary>
		protected void raise_Search(object sender, EventArgs e)
		{
			EventHandler handler = Search;
			if (handler != null) {
				handler(sender, e);
			}
		}

		/// <summary>
		/// OnSearch イベント
		/// 検索ボタンが click された時のデフォルトイベント処理を行います
		/// </summary>
		protected virtual void OnSearch(EventArgs e)
		{
			// Raised from the BtnSearch click via BtnSearch_Click.
			raise_Search(this, e);
		}

		/// <summary>
		/// Select イベント
		/// 開く・戻るボタンの click イベントです
		/// </summary>
		public event System.EventHandler Select;

		/// <summary>
		/// raise_Select メソッド
		/// Select イベントを発生させます
		/// </summary>
		protected void raise_Select(object sender, EventArgs e)
		{
			EventHandler handler = Select;
			if (handler != null) {
				handler(sender, e);
			}
		}

		/// <summary>
		/// OnSelect イベント
		/// 開く・戻るボタンが click された時のデフォルトイベント処理を行います
		/// </summary>
		protected virtual void OnSelect(EventArgs e)
		{
			// Raised from the BtnSelect click via BtnSelect_Click.
			raise_Select(this, e);
		}

		/// <summary>
		/// ViewDepthPanel イベント
		/// 奥行きスクロールバー表示ボタンの click イベントです
		/// </summary>
		public event System.EventHandler ViewDepthPanel;

		/// <summary>
		/// raise_ViewDepthPanel メソッド
		/// ViewDepthPanel イベントを発生させます
		/// </summary>
		protected void raise_ViewDepthPanel(object sender, EventArgs e)
		{
			EventHandler handler = ViewDepthPanel;
			if (handler != null) {
				handler(sender, e);
			}
		}

		/// <summary>
		/// OnViewDepthPanel イベント
		/// 奥行きスクロールバー表示ボタンが click された時のデフォルトイベント処理を行います
		/// </summary>
		protected virtual void OnViewDepthPanel(EventArgs e)
		{
			// Raised on a BtnViewDepthPanel click. The check box's own Checked state is not passed
			// along; subscribers read BtnViewDepthPanel directly, which is why it is public.
			raise_ViewDepthPanel(this, e);
		}

		/// <summary>
		/// ViewScrollPanel イベント
		/// スクロールボタン表示ボタンの click イベントです
		/// </summary>
		public event System.EventHandler ViewScrollPanel;

		/// <summary>
		/// raise_ViewScrollPanel メソッド
		/// ViewScrollPanel イベントを発生させます
		/// </summary>
		protected void raise_ViewScrollPanel(object sender, EventArgs e)
		{
			EventHandler handler = ViewScrollPanel;
			if (handler != null) {
				handler(sender, e);
			}
		}

		/// <summary>
		/// OnViewScrollPanel イベント
		/// スクロールボタン表示ボタンが click された時のデフォルトイベント処理を行います
		/// </summary>
		protected virtual void OnViewScrollPanel(EventArgs e)
		{
			// Raised on a BtnViewScrollPanel click; as with the depth button, subscribers read the
			// check box's state themselves.
			raise_ViewScrollPanel(this, e);
		}

		/// <summary>
		/// ThumbnailSizeChanged イベント
		/// サムネイルサイズのラジオボタンが変更された時のイベントです
		/// </summary>
		public event System.EventHandler ThumbnailSizeChanged;

		/// <summary>
		/// raise_ThumbnailSizeChanged メソッド
		/// ThumbnailSizeChanged イベントを発生させます
		/// </summary>
		protected void raise_ThumbnailSizeChanged(object sender, EventArgs e)
		{
			// Reaches here only from the CheckedChanged handler of the radio button that became
			// checked, so one size change raises this event once.
			EventHandler handler = ThumbnailSizeChanged;
			if (handler != null) {
				handler(sender, e);
			}
		}

		/// <summary>
		/// OnThumbnailSizeChanged イベント
		/// サムネイルサイズが変更された時のデフォルトイベント処理を行います
		/// </summary>
		protected virtual void OnThumbnailSizeChanged(EventArgs e)
		{
			raise_ThumbnailSizeChanged(this, e);
		}

		/// <summary>
		/// DepthScrollBarInstance プロパティ
		/// 移動先の奥行きスクロールバーインスタンスを登録します
		/// </summary>
		public DepthScrollBar DepthScrollBarInstance
		{
			get
			{
				return m_depthScrollBar;
			}
			set
			{
				// Storing the window does not move it; it is first aligned on the next drag or
				// location change.
				m_depthScrollBar = value;
			}
		}

		/// <summary>
		/// TopmostViewWindowInstance プロパティ
		/// 上面視点位置のインスタンスを登録します
		/// </summary>
		public TopmostViewAreaWindow TopmostViewWindowInstance
		{
			get
			{
				return m_topmostViewWindow;
			}
			set
			{
				// Like DepthScrollBarInstance, the window is first positioned on the next move of
				// this panel.
				m_topmostViewWindow = value;
			}
		}

		/// <summary>
		/// ThumbnailSize プロパティ
		/// ラジオボタンによるサムネイルのサイズを取得または設定します
		/// </summary>
		public ThumbnailSize ThumbnailSize
		{
			get
			{
				// Large takes precedence. Otherwise any state where Small is not checked,
				// including none of the three being checked, reports Medium.
				if (ThumbnailSizeLargeRadioButton.Checked) {
					return ThumbnailSize.Large;
				}
				else if (!ThumbnailSizeSmallRadioButton.Checked) {
					return ThumbnailSize.Medium;
				}
				else {
					return ThumbnailSize.Small;
				}
			}
			set
			{
				// Any value outside the three named cases falls to default and checks Medium.
				// Setting Checked goes through the CheckedChanged handlers, so the setter can
				// raise ThumbnailSizeChanged.
				switch (value) {
				case ThumbnailSize.Small:
					ThumbnailSizeSmallRadioButton.Checked = true;
					break;

				case ThumbnailSize.Medium:
				default:
					ThumbnailSizeMediumRadioButton.Checked = true;
					break;

				case ThumbnailSize.Large:
					ThumbnailSizeLargeRadioButton.Checked = true;
					break;
				}
			}
		}

		/// <summary>
		/// InitializeComponent メソッド
		/// デザイナ サポートに必要なメソッドです。
		/// コード エディタを使ってこのメソッドの内容を
		/// 変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OperationPanel));
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.BtnScrollRight = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
			this.BtnScrollLeft = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
			this.BtnViewDepthPanel = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageCheckBox();
			this.BtnScrollBackward = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
			this.BtnScrollForward = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
			this.BtnScrollDown = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
			this.BtnScrollUp = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
			this.BtnSelect = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
			this.BtnSearch = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
			this.BtnViewOperationPanel = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
			this.BtnSettings = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
			this.BtnViewScrollPanel = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageCheckBox();
			this.ThumbnailSizeLargeRadioButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageRadioButton();
			this.ThumbnailSizeMediumRadioButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageRadioButton();
			this.ThumbnailSizeSmallRadioButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageRadioButton();
			this.SuspendLayout();
			// 
			// BtnScrollRight
			// 
			this.BtnScrollRight.DisabledImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollRight.DisabledImage")));
			resources.ApplyResources(this.BtnScrollRight, "BtnScrollRight");
			this.BtnScrollRight.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollRight.MouseOnImage")));
			this.BtnScrollRight.Name = "BtnScrollRight";
			this.BtnScrollRight.NormalImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollRight.NormalImage")));
			this.BtnScrollRight.PushImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollRight.PushImage")));
			this.toolTip1.SetToolTip(this.BtnScrollRight, resources.GetString("BtnScrollRight.ToolTip"));
			this.BtnScrollRight.UseVisualStyleBackColor = true;
			// 
			// BtnScrollLeft
			// 
			this.BtnScrollLeft.DisabledImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollLeft.DisabledImage")));
			resources.ApplyResources(this.BtnScrollLeft, "BtnScrollLeft");
			this.BtnScrollLeft.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollLeft.MouseOnImage")));
			this.BtnScrollLeft.Name = "BtnScrollLeft";
			this.BtnScrollLeft.NormalImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollLeft.NormalImage")));
			this.BtnScrollLeft.PushImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollLeft.PushImage")));
			this.toolTip1.SetToolTip(this.BtnScrollLeft, resources.GetString("BtnScrollLeft.ToolTip"));
			this.BtnScrollLeft.UseVisualStyleBackColor = true;
			// 
			// BtnViewDepthPanel
			// 
			this.BtnViewDepthPanel.CheckedMouseDownImage = ((System.Drawing.Image)(resources.GetObject("BtnViewDepthPanel.CheckedMouseDownImage")));
			this.BtnViewDepthPanel.CheckedMouseOnImage = ((System.Drawing.Image)(resources.GetObject("BtnViewDepthPanel.CheckedMouseOnImage")));
			this.BtnViewDepthPanel.CheckedNormalImage = ((System.Drawing.Image)(resources.GetObject("BtnViewDepthPanel.CheckedNormalImage")));
			resources.ApplyResources(this.BtnViewDepthPanel, "BtnViewDepthPanel");
			this.BtnViewDepthPanel.Name = "BtnViewDepthPanel";
			this.toolTip1.SetToolTip(this.BtnViewDepthPanel, resources.GetString("BtnViewDepthPanel.ToolTip"));
			this.BtnViewDepthPanel.UncheckedMouseDownImage = ((System.Drawing.Image)(resources.GetObject("BtnViewDepthPanel.UncheckedMouseDownImage")));
			this.BtnViewDepthPanel.UncheckedMouseOnImage = ((System.Drawing.Image)(resources.GetObject("BtnViewDepthPanel.UncheckedMouseOnImage")));
			this.BtnViewDepthPanel.UncheckedNormalImage = ((System.Drawing.Image)(resources.GetObject("BtnViewDepthPanel.UncheckedNormalImage")));
			this.BtnViewDepthPanel.UseVisualStyleBackColor = true;
			this.BtnViewDepthPanel.Click += new System.EventHandler(this.BtnViewDepthPanel_Click);
			// 
			// BtnScrollBackward
			// 
			this.BtnScrollBackward.BackColor = System.Drawing.Color.FromArgb(((int)(11)), ((int)(20)), ((int)(53)));
			this.BtnScrollBackward.DisabledImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollBackward.DisabledImage")));
			resources.ApplyResources(this.BtnScrollBackward, "BtnScrollBackward");
			this.BtnScrollBackward.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollBackward.MouseOnImage")));
			this.BtnScrollBackward.Name = "BtnScrollBackward";
			this.BtnScrollBackward.NormalImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollBackward.NormalImage")));
			this.BtnScrollBackward.PushImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollBackward.PushImage")));
			this.toolTip1.SetToolTip(this.BtnScrollBackward, resources.GetString("BtnScrollBackward.ToolTip"));
			this.BtnScrollBackward.UseVisualStyleBackColor = false;
			// 
			// BtnScrollForward
			// 
			this.BtnScrollForward.BackColor = System.Drawing.Color.FromArgb(((int)(11)), ((int)(20)), ((int)(53)));
			this.BtnScrollForward.DisabledImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollForward.DisabledImage")));
			resources.ApplyResources(this.BtnScrollForward, "BtnScrollForward");
			this.BtnScrollForward.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollForward.MouseOnImage")));
			this.BtnScrollForward.Name = "BtnScrollForward";
			this.BtnScrollForward.NormalImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollForward.NormalImage")));
			this.BtnScrollForward.PushImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollForward.PushImage")));
			this.toolTip1.SetToolTip(this.BtnScrollForward, resources.GetString("BtnScrollForward.ToolTip"));
			this.BtnScrollForward.UseVisualStyleBackColor = false;
			// 
			// BtnScrollDown
			// 
			this.BtnScrollDown.BackColor = System.Drawing.Color.FromArgb(((int)(11)), ((int)(20)), ((int)(53)));
			this.BtnScrollDown.DisabledImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollDown.DisabledImage")));
			resources.ApplyResources(this.BtnScrollDown, "BtnScrollDown");
			this.BtnScrollDown.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollDown.MouseOnImage")));
			this.BtnScrollDown.Name = "BtnScrollDown";
			this.BtnScrollDown.NormalImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollDown.NormalImage")));
			this.BtnScrollDown.PushImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollDown.PushImage")));
			this.toolTip1.SetToolTip(this.BtnScrollDown, resources.GetString("BtnScrollDown.ToolTip"));
			this.BtnScrollDown.UseVisualStyleBackColor = false;
			// 
			// BtnScrollUp
			// 
			this.BtnScrollUp.BackColor = System.Drawing.Color.FromArgb(((int)(11)), ((int)(20)), ((int)(53)));
			this.BtnScrollUp.DisabledImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollUp.DisabledImage")));
			resources.ApplyResources(this.BtnScrollUp, "BtnScrollUp");
			this.BtnScrollUp.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollUp.MouseOnImage")));
			this.BtnScrollUp.Name = "BtnScrollUp";
			this.BtnScrollUp.NormalImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollUp.NormalImage")));
			this.BtnScrollUp.PushImage = ((System.Drawing.Image)(resources.GetObject("BtnScrollUp.PushImage")));
			this.toolTip1.SetToolTip(this.BtnScrollUp, resources.GetString("BtnScrollUp.ToolTip"));
			this.BtnScrollUp.UseVisualStyleBackColor = false;
			// 
			// BtnSelect
			// 
			this.BtnSelect.BackColor = System.Drawing.Color.FromArgb(((int)(11)), ((int)(20)), ((int)(53)));
			resources.ApplyResources(this.BtnSelect, "BtnSelect");
			this.BtnSelect.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("BtnSelect.MouseOnImage")));
			this.BtnSelect.Name = "BtnSelect";
			this.BtnSelect.NormalImage = ((System.Drawing.Image)(resources.GetObject("BtnSelect.NormalImage")));
			this.BtnSelect.PushImage = ((System.Drawing.Image)(resources.GetObject("BtnSelect.PushImage")));
			this.toolTip1.SetToolTip(this.BtnSelect, resources.GetString("BtnSelect.ToolTip"));
			this.BtnSelect.UseVisualStyleBackColor = false;
			this.BtnSelect.Click += new System.EventHandler(this.BtnSelect_Click);
			// 
			// BtnSearch
			// 
			this.BtnSearch.BackColor = System.Drawing.Color.FromArgb(((int)(11)), ((int)(20)), ((int)(53)));
			this.BtnSearch.DisabledImage = ((System.Drawing.Image)(resources.GetObject("BtnSearch.DisabledImage")));
			resources.ApplyResources(this.BtnSearch, "BtnSearch");
			this.BtnSearch.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("BtnSearch.MouseOnImage")));
			this.BtnSearch.Name = "BtnSearch";
			this.BtnSearch.NormalImage = ((System.Drawing.Image)(resources.GetObject("BtnSearch.NormalImage")));
			this.BtnSearch.PushImage = ((System.Drawing.Image)(resources.GetObject("BtnSearch.PushImage")));
			this.toolTip1.SetToolTip(this.BtnSearch, resources.GetString("BtnSearch.ToolTip"));
			this.BtnSearch.UseVisualStyleBackColor = false;
			this.BtnSearch.Click += new System.EventHandler(this.BtnSearch_Click);
			// 
			// BtnViewOperationPanel
			// 
			this.BtnViewOperationPanel.BackColor = System.Drawing.Color.FromArgb(((int)(11)), ((int)(20)), ((int)(53)));
			resources.ApplyResources(this.BtnViewOperationPanel, "BtnViewOperationPanel");
			this.BtnViewOperationPanel.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("BtnViewOperationPanel.MouseOnImage")));
			this.BtnViewOperationPanel.Name = "BtnViewOperationPanel";
			this.BtnViewOperationPanel.NormalImage = ((System.Drawing.Image)(resources.GetObject("BtnViewOperationPanel.NormalImage")));
			this.BtnViewOperationPanel.PushImage = ((System.Drawing.Image)(resources.GetObject("BtnViewOperationPanel.PushImage")));
			this.toolTip1.SetToolTip(this.BtnViewOperationPanel, resources.GetString("BtnViewOperationPanel.ToolTip"));
			this.BtnViewOperationPanel.UseVisualStyleBackColor = false;
			this.BtnViewOperationPanel.Click += new System.EventHandler(this.BtnViewOperationPanel_Click);
			// 
			// BtnSettings
			// 
			this.BtnSettings.BackColor = System.Drawing.Color.FromArgb(((int)(11)), ((int)(20)), ((int)(53)));
			resources.ApplyResources(this.BtnSettings, "BtnSettings");
			this.BtnSettings.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("BtnSettings.MouseOnImage")));
			this.BtnSettings.Name = "BtnSettings";
			this.BtnSettings.NormalImage = ((System.Drawing.Image)(resources.GetObject("BtnSettings.NormalImage")));
			this.BtnSettings.PushImage = ((System.Drawing.Image)(resources.GetObject("BtnSettings.PushImage")));
			this.toolTip1.SetToolTip(this.BtnSettings, resources.GetString("BtnSettings.ToolTip"));
			this.BtnSettings.UseVisualStyleBackColor = false;
			this.BtnSettings.Click += new System.EventHandler(this.BtnSettings_Click);
			// 
			// BtnViewScrollPanel
			// 
			this.BtnViewScrollPanel.CheckedMouseDownImage = ((System.Drawing.Image)(resources.GetObject("BtnViewScrollPanel.CheckedMouseDownImage")));
			this.BtnViewScrollPanel.CheckedMouseOnImage = ((System.Drawing.Image)(resources.GetObject("BtnViewScrollPanel.CheckedMouseOnImage")));
			this.BtnViewScrollPanel.CheckedNormalImage = ((System.Drawing.Image)(resources.GetObject("BtnViewScrollPanel.CheckedNormalImage")));
			resources.ApplyResources(this.BtnViewScrollPanel, "BtnViewScrollPanel");
			this.BtnViewScrollPanel.Name = "BtnViewScrollPanel";
			this.toolTip1.SetToolTip(this.BtnViewScrollPanel, resources.GetString("BtnViewScrollPanel.ToolTip"));
			this.BtnViewScrollPanel.UncheckedMouseDownImage = ((System.Drawing.Image)(resources.GetObject("BtnViewScrollPanel.UncheckedMouseDownImage")));
			this.BtnViewScrollPanel.UncheckedMouseOnImage = ((System.Drawing.Image)(resources.GetObject("BtnViewScrollPanel.UncheckedMouseOnImage")));
			this.BtnViewScrollPanel.UncheckedNormalImage = ((System.Drawing.Image)(resources.GetObject("BtnViewScrollPanel.UncheckedNormalImage")));
			this.BtnViewScrollPanel.UseVisualStyleBackColor = true;
			this.BtnViewScrollPanel.Click += new System.EventHandler(this.BtnViewScrollPanel_Click);
			// 
			// ThumbnailSizeLargeRadioButton
			// 
			this.ThumbnailSizeLargeRadioButton.BackColor = System.Drawing.Color.Transparent;
			this.ThumbnailSizeLargeRadioButton.ForeColor = System.Drawing.Color.Red;
			resources.ApplyResources(this.ThumbnailSizeLargeRadioButton, "ThumbnailSizeLargeRadioButton");
			this.ThumbnailSizeLargeRadioButton.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("ThumbnailSizeLargeRadioButton.MouseOnImage")));
			this.ThumbnailSizeLargeRadioButton.Name = "ThumbnailSizeLargeRadioButton";
			this.ThumbnailSizeLargeRadioButton.NormalImage = ((System.Drawing.Image)(resources.GetObject("ThumbnailSizeLargeRadioButton.NormalImage")));
			this.ThumbnailSizeLargeRadioButton.PushImage = ((System.Drawing.Image)(resources.GetObject("ThumbnailSizeLargeRadioButton.PushImage")));
			this.ThumbnailSizeLargeRadioButton.SelectedImage = ((System.Drawing.Image)(resources.GetObject("ThumbnailSizeLargeRadioButton.SelectedImage")));
			this.toolTip1.SetToolTip(this.ThumbnailSizeLargeRadioButton, resources.GetString("ThumbnailSizeLargeRadioButton.ToolTip"));
			this.ThumbnailSizeLargeRadioButton.UseVisualStyleBackColor = false;
			this.ThumbnailSizeLargeRadioButton.CheckedChanged += new System.EventHandler(this.ThumbnailSizeLargeRadioButton_CheckedChanged);
			this.ThumbnailSizeLargeRadioButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ThumbnailSizeLargeRadioButton_MouseUp);
			// 
			// ThumbnailSizeMediumRadioButton
			// 
			this.ThumbnailSizeMediumRadioButton.BackColor = System.Drawing.Color.Transparent;
			this.ThumbnailSizeMediumRadioButton.ForeColor = System.Drawing.Color.Red;
			resources.ApplyResources(this.ThumbnailSizeMediumRadioButton, "ThumbnailSizeMediumRadioButton");
			this.ThumbnailSizeMediumRadioButton.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("ThumbnailSizeMediumRadioButton.MouseOnImage")));
			this.ThumbnailSizeMediumRadioButton.Name = "ThumbnailSizeMediumRadioButton";
			this.ThumbnailSizeMediumRadioButton.NormalImage = ((System.Drawing.Image)(resources.GetObject("ThumbnailSizeMediumRadioButton.NormalImage")));
			this.ThumbnailSizeMediumRadioButton.PushImage = ((System.Drawing.Image)(resources.GetObject("ThumbnailSizeMediumRadioButton.PushImage")));
			this.ThumbnailSizeMediumRadioButton.SelectedImage = ((System.Drawing.Image)(resources.GetObject("ThumbnailSizeMediumRadioButton.SelectedImage")));
			this.toolTip1.SetToolTip(this.ThumbnailSizeMediumRadioButton, resources.GetString("ThumbnailSizeMediumRadioButton.ToolTip"));
			this.ThumbnailSizeMediumRadioButton.UseVisualStyleBackColor = false;
			this.ThumbnailSizeMediumRadioButton.CheckedChanged += new System.EventHandler(this.ThumbnailSizeMediumRadioButton_CheckedChanged);
			this.ThumbnailSizeMediumRadioButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ThumbnailSizeMediumRadioButton_MouseUp);
			// 
			// ThumbnailSizeSmallRadioButton
			// 
			this.ThumbnailSizeSmallRadioButton.BackColor = System.Drawing.Color.Transparent;
			this.ThumbnailSizeSmallRadioButton.ForeColor = System.Drawing.Color.Red;
			resources.ApplyResources(this.ThumbnailSizeSmallRadioButton, "ThumbnailSizeSmallRadioButton");
			this.ThumbnailSizeSmallRadioButton.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("ThumbnailSizeSmallRadioButton.MouseOnImage")));
			this.ThumbnailSizeSmallRadioButton.Name = "ThumbnailSizeSmallRadioButton";
			this.ThumbnailSizeSmallRadioButton.NormalImage = ((System.Drawing.Image)(resources.GetObject("ThumbnailSizeSmallRadioButton.NormalImage")));
			this.ThumbnailSizeSmallRadioButton.PushImage = ((System.Drawing.Image)(resources.GetObject("ThumbnailSizeSmallRadioButton.PushImage")));
			this.ThumbnailSizeSmallRadioButton.SelectedImage = ((System.Drawing.Image)(resources.GetObject("ThumbnailSizeSmallRadioButton.SelectedImage")));
			this.toolTip1.SetToolTip(this.ThumbnailSizeSmallRadioButton, resources.GetString("ThumbnailSizeSmallRadioButton.ToolTip"));
			this.ThumbnailSizeSmallRadioButton.UseVisualStyleBackColor = false;
			this.ThumbnailSizeSmallRadioButton.CheckedChanged += new System.EventHandler(this.ThumbnailSizeSmallRadioButton_CheckedChanged);
			this.ThumbnailSizeSmallRadioButton.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ThumbnailSizeSmallRadioButton_MouseUp);
			// 
			// OperationPanel
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(((int)(127)), ((int)(0)), ((int)(0)));
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.ThumbnailSizeSmallRadioButton);
			this.Controls.Add(this.ThumbnailSizeMediumRadioButton);
			this.Controls.Add(this.ThumbnailSizeLargeRadioButton);
			this.Controls.Add(this.BtnViewScrollPanel);
			this.Controls.Add(this.BtnScrollRight);
			this.Controls.Add(this.BtnScrollLeft);
			this.Controls.Add(this.BtnViewDepthPanel);
			this.Controls.Add(this.BtnScrollBackward);
			this.Controls.Add(this.BtnScrollForward);
			this.Controls.Add(this.BtnScrollDown);
			this.Controls.Add(this.BtnScrollUp);
			this.Controls.Add(this.BtnSelect);
			this.Controls.Add(this.BtnSearch);
			this.Controls.Add(this.BtnViewOperationPanel);
			this.Controls.Add(this.BtnSettings);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "OperationPanel";
			this.ShowInTaskbar = false;
			this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(127)), ((int)(0)), ((int)(0)));
			this.MouseEnter += new System.EventHandler(this.OperationPanel_MouseEnter);
			this.MouseLeave += new System.EventHandler(this.OperationPanel_MouseLeave);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// BtnSettings_Click イベント
		/// 各種設定などボタンの click イベント処理を行います
		/// </summary>
		private void BtnSettings_Click(object sender, EventArgs e)
		{
			// Each click handler discards the button's arguments and passes EventArgs.Empty to the
			// matching virtual On* method.
			OnSettings(EventArgs.Empty);
		}

		/// <summary>
		/// BtnViewOperationPanel_Click イベント
		/// 操作パネル表示ボタンの click イベント処理を行います
		/// </summary>
		private void BtnViewOperationPanel_Click(object sender, EventArgs e)
		{
			// Forwards to OnViewOperationPanel, which raises ViewOperationPanel.
			OnViewOperationPanel(EventArgs.Empty);
		}

		/// <summary>
		/// BtnSearch_Click イベント
		/// 検索ボタンの click イベント処理を行います
		/// </summary>
		private void BtnSearch_Click(object sender, EventArgs e)
		{
			OnSearch(EventArgs.Empty);
		}

		/// <summary>
		/// BtnSelect_Click イベント
		/// 開く・戻るボタンの click イベント処理を行います
		/// </summary>
		private void BtnSelect_Click(object sender, EventArgs e)
		{
			OnSelect(EventArgs.Empty);
		}

		/// <summary>
		/// BtnViewDepthPanel_Click イベント
		/// 奥行きスクロールバー表示ボタンの click イベント処理を行います
		/// </summary>
		private void BtnViewDepthPanel_Click(object sender, EventArgs e)
		{
			OnViewDepthPanel(EventArgs.Empty);
		}

		/// <summary>
		/// BtnViewScrollPanel_Click イベント
		/// スクロールボタン表示ボタンの click イベント処理を行います
		/// </summary>
		private void BtnViewScrollPanel_Click(object sender, EventArgs e)
		{
			OnViewScrollPanel(EventArgs.Empty);
		}

		/// <summary>
		/// OperationPanel_MouseEnter イベント
		/// OperationPanel の マウスポインタが領域に侵入したときのイベント処理を行います
		/// </summary>
		private void OperationPanel_MouseEnter(object sender, EventArgs e)
		{
			// On entry the whole panel shows the move cursor; OnMouseMove then switches it to No
			// over child controls.
			Cursor = Cursors.SizeAll;
		}

		/// <summary>
		/// OperationPanel_MouseLeave イベント
		/// OperationPanel の マウスポインタが領域から離れたときのイベント処理を行います
		/// </summary>
		private void OperationPanel_MouseLeave(object sender, EventArgs e)
		{
			// Restores the default cursor so the SizeAll or No cursor does not stay after leaving
			// the panel.
			Cursor = Cursors.Default;
		}

		/// <summary>
		/// ThumbnailSizeLargeRadioButton_CheckedChanged イベント
		/// ラジオボタンが変更されたときのイベント処理を行います
		/// </summary>
		private void ThumbnailSizeLargeRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			// CheckedChanged fires both for the button losing its check and for the one gaining
			// it. Testing Checked keeps only the newly checked button, avoiding a duplicate event.
			if (ThumbnailSizeLargeRadioButton.Checked) {
				OnThumbnailSizeChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// ThumbnailSizeMediumRadioButton_CheckedChanged イベント
		/// ラジオボタンが変更されたときのイベント処理を行います
		/// </summary>
		private void ThumbnailSizeMediumRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			// Same filtering as the Large handler, for the Medium button.
			if (ThumbnailSizeMediumRadioButton.Checked) {
				OnThumbnailSizeChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// ThumbnailSizeSmallRadioButton_CheckedChanged イベント
		/// ラジオボタンが変更されたときのイベント処理を行います
		/// </summary>
		private void ThumbnailSizeSmallRadioButton_CheckedChanged(object sender, EventArgs e)
		{
			// Same filtering as the Large handler, for the Small button.
			if (ThumbnailSizeSmallRadioButton.Checked) {
				OnThumbnailSizeChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// ThumbnailSizeLargeRadioButton_MouseUp イベント
		/// マウスのクリックが解除された時に親ウィンドウをアクティブにしてウィンドウの最前面表示を有効にします
		/// </summary>
		private void ThumbnailSizeLargeRadioButton_MouseUp(object sender, MouseEventArgs e)
		{
			// Mirrors the Owner.Activate call in OnMouseUp, because a release over a radio button
			// reaches the button's handler, not the panel's OnMouseUp; Owner must be set.
			Owner.Activate();
		}

		/// <summary>
		/// ThumbnailSizeMediumRadioButton_MouseUp イベント
		/// マウスのクリックが解除された時に親ウィンドウをアクティブにしてウィンドウの最前面表示を有効にします
		/// </summary>
		private void ThumbnailSizeMediumRadioButton_MouseUp(object sender, MouseEventArgs e)
		{
			// Same owner activation as the Large button's MouseUp.
			Owner.Activate();
		}

		/// <summary>
		/// ThumbnailSizeSmallRadioButton_MouseUp イベント
		/// マウスのクリックが解除された時に親ウィンドウをアクティブにしてウィンドウの最前面表示を有効にします
		/// </summary>
		private void ThumbnailSizeSmallRadioButton_MouseUp(object sender, MouseEventArgs e)
		{
			// Same owner activation as the Large button's MouseUp.
			Owner.Activate();
		}

		/// <summary>
		/// InitializeSkin メソッド
		/// スキンリソースの初期化を行います
		/// </summary>
		private void InitializeSkin()
		{
			// Subscribes before applying the current skin, so a skin change from then on is picked
			// up. The singleton keeps this form referenced until UninitializeSkin removes the
			// handler.
			SkinManager.Instance.SelectedSkinChanged += new EventHandler(SkinManager_SelectedSkinChanged);

			//スキン適用
			SetSkin(SkinManager.Instance.SelectedSkin);
		}

		/// <summary>
		/// SetSkin メソッド
		/// SkinInfo に基づいてスキンを適用します
		/// </summary>
		private void SetSkin(SkinInfo skinInfo)
		{
			// Resources are looked up by this form's type in the selected skin's assembly, using
			// the same keys InitializeComponent uses, so each control is restyled in place.
			SkinResourceManager resources = new SkinResourceManager(typeof(OperationPanel), skinInfo.SkinAssembly);

			// Layout is suspended so the many property changes below do not trigger a layout pass
			// per control.
			this.SuspendLayout();

			resources.ApplyResources(this.BtnScrollRight, "BtnScrollRight");
			resources.ApplyResources(this.BtnScrollLeft, "BtnScrollLeft");
			resources.ApplyResources(this.BtnViewDepthPanel, "BtnViewDepthPanel");
			resources.ApplyResources(this.BtnScrollBackward, "BtnScrollBackward");
			resources.ApplyResources(this.BtnScrollForward, "BtnScrollForward");
			resources.ApplyResources(this.BtnScrollDown, "BtnScrollDown");
			resources.ApplyResources(this.BtnScrollUp, "BtnScrollUp");
			resources.ApplyResources(this.BtnSelect, "BtnSelect");
			resources.ApplyResources(this.BtnSearch, "BtnSearch");
			resources.ApplyResources(this.BtnViewOperationPanel, "BtnViewOperationPanel");
			resources.ApplyResources(this.BtnSettings, "BtnSettings");
			resources.ApplyResources(this.BtnViewScrollPanel, "BtnViewScrollPanel");
			resources.ApplyResources(this.ThumbnailSizeLargeRadioButton, "ThumbnailSizeLargeRadioButton");
			resources.ApplyResources(this.ThumbnailSizeMediumRadioButton, "ThumbnailSizeMediumRadioButton");
			resources.ApplyResources(this.ThumbnailSizeSmallRadioButton, "ThumbnailSizeSmallRadioButton");
			// The form's own resources come last. If they change BackgroundImage or BackColor, the
			// overrides above recompute Region.
			resources.ApplyResources(this, "$this");

			this.ResumeLayout(false);
		}

		/// <summary>
		/// SkinManager_SelectedSkinChanged イベント
		/// SkinManager のスキンが変更された時のイベント処理を行います
		/// </summary>
		private void SkinManager_SelectedSkinChanged(Object sender, EventArgs e)
		{
			//スキン切り替え前のWindowSizeを保存
			Size windowSize = Size;

			//スキン適用前に一時的にWindowを非表示
			Visible = false;

			//新しいスキンを適用
			SetSkin(SkinManager.Instance.SelectedSkin);
			
			//スキン切り替え後のWindowSizeをスキン切り替え前に戻す
			Size = windowSize;

			//Windowを再表示
			Visible = true;

			//表示内容更新
			Invalidate();
			// Invalidate only marks the window for repaint and Update paints it immediately. The
			// window ends up visible after a skin change even if it was hidden beforehand.
			Update();
		}

		/// <summary>
		/// UninitializeSkin メソッド
		/// スキンリソースに登録しているイベント等を登録を解除します
		/// </summary>
		private void UninitializeSkin()
		{
			// Removing with a new delegate instance works because delegates compare equal by
			// target and method. This is called only from OnFormClosing when the close is not
			// cancelled.
			SkinManager.Instance.SelectedSkinChanged -= new EventHandler(SkinManager_SelectedSkinChanged);
		}
	}
}
