/*
 * Builds the main window around one shared 3D grid used by every installed service. The
 * constructor makes a mode and view tab per installed service, points each service's views at the
 * grid and listens to the service's layout, start, thumbnail and caption events. OnLoad creates
 * the floating panels and selects the tab of the currently selected service, which leads to
 * SelectService. SelectService rebuilds the menus, special window buttons, command tray and view
 * for the chosen service in m_service, which the other handlers read. A message filter records the
 * last key or mouse input, and a once-a-second timer starts auto surfing after the configured idle
 * time.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// メイン ウィンドウ: 選択されたサービスの選択されたビューを 3D グリッドに表示し、
    /// 操作パネル、モード タブ、奥行きスクロールバー、上面視点の窓、コマンド トレイ、
    /// プロパティ ウィンドウをつなぐ。
    /// </summary>
    public class MainWindow : Form, IMessageFilter
    {
        GridView3D m_gridView;
        MenuStrip m_menuStrip;
        FlowLayoutPanel m_tabPanel;
        FlowLayoutPanel m_specialWindowPanel;
        OperationPanel m_operationPanel;
        DepthScrollBar m_depthScrollBar;
        TopmostViewAreaWindow m_topmostViewAreaWindow;
        PropertyWindow m_propertyWindow;
        CommandListWindow m_commandListWindow;
        CommandListSmallWindow m_commandListSmallWindow;
        AxisDescriptionWindow m_axisDescriptionWindow;
        /// <summary>
        /// The service being shown; it stays null until a tab is selected, and several handlers
        /// check for that.
        /// </summary>
        ServiceBase m_service;
        CommonAutoSurfingSettings m_autoSurfingSettings = new CommonAutoSurfingSettings();
        Timer m_autoSurfingTimer = new Timer();
        /// <summary>
        /// Time of the last key or mouse message, updated by PreFilterMessage and compared with the
        /// auto surfing wait time.
        /// </summary>
        DateTime m_lastInputTime = DateTime.Now;

        public MainWindow()
        {
            this.Text = "3D MediaSurfing";
            this.ClientSize = new Size(1024, 768);
            this.BackColor = Color.Black;

            m_gridView = new GridView3D();
            m_gridView.Dock = DockStyle.Fill;
            m_gridView.MaximumSize = Screen.PrimaryScreen.Bounds.Size;
            m_gridView.ItemClicked += GridView_ItemClicked;
            m_gridView.ItemDoubleClicked += GridView_ItemDoubleClicked;
            m_gridView.ItemMouseEntered += GridView_ItemMouseEntered;
            m_gridView.ItemMouseLeaved += GridView_ItemMouseLeaved;
            m_gridView.ItemRotate += GridView_ItemRotate;
            m_gridView.EnableThumbnailTextInfo = true;
            m_gridView.ContextMenuStrip = new ContextMenuStrip();
            // The menu starts empty and is filled from the current selection each time it opens;
            // WinForms cancels opening an empty strip, so Cancel is cleared here.
            m_gridView.ContextMenuStrip.Opening += delegate (object sender, System.ComponentModel.CancelEventArgs e)
            {
                FillObjectMenu(m_gridView.ContextMenuStrip.Items);
                e.Cancel = false;
            };
            m_gridView.ContextMenuStrip.ItemClicked += MenuStrip_ItemClicked;

            m_tabPanel = new FlowLayoutPanel();
            m_tabPanel.Dock = DockStyle.Top;
            m_tabPanel.AutoSize = true;
            // モードとビューの名前を黒い背景の上に見せる
            m_tabPanel.ForeColor = Color.White;
            m_specialWindowPanel = new FlowLayoutPanel();
            m_specialWindowPanel.Dock = DockStyle.Right;
            m_specialWindowPanel.AutoSize = true;
            m_tabPanel.Controls.Add(m_specialWindowPanel);
            // Services that are not installed get no tab and no event handlers.
            foreach (ServiceBase service in ServiceManager.Services.Items)
            {
                if (!service.Installed)
                {
                    continue;
                }
                ModeViewTab tab = new ModeViewTab(service);
                tab.SelectedChanged += ModeViewTab_SelectedChanged;
                tab.ViewChanged += ModeViewTab_ViewChanged;
                m_tabPanel.Controls.Add(tab);
                foreach (GridView3DContents contents in service.GridView3DContentsSet.Items)
                {
                    // Every view of every installed service draws into the same grid.
                    contents.ContentsView = m_gridView;
                }
                service.GridView3DContentsLayoutChanged += Service_GridView3DContentsLayoutChanged;
                service.Started += Service_Started;
                service.ThumbnailImageUpdated += Service_ThumbnailImageUpdated;
                service.MediaObjectCaptionChanged += Service_MediaObjectCaptionChanged;
            }

            m_menuStrip = new MenuStrip();

            // The grid that fills the window is added first, so the tab panel and menu, docked to
            // the top and added later, take their space before it.
            this.Controls.Add(m_gridView);
            this.Controls.Add(m_tabPanel);
            this.Controls.Add(m_menuStrip);
            this.MainMenuStrip = m_menuStrip;

            // Lets PreFilterMessage see key and mouse messages for all windows on this thread.
            Application.AddMessageFilter(this);
            m_autoSurfingTimer.Interval = 1000;
            m_autoSurfingTimer.Tick += AutoSurfingTimer_Tick;
            m_autoSurfingTimer.Start();
        }

        public GridView3D GridView
        {
            get { return m_gridView; }
        }

        public OperationPanel OperationPanel
        {
            get { return m_operationPanel; }
        }

        public DepthScrollBar DepthScrollBar
        {
            get { return m_depthScrollBar; }
        }

        public TopmostViewAreaWindow TopmostViewAreaWindow
        {
            get { return m_topmostViewAreaWindow; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The floating windows are created here rather than in the constructor, and each is
            // given this form as its owner.
            m_depthScrollBar = new DepthScrollBar();
            m_depthScrollBar.Owner = this;
            m_depthScrollBar.GridView3D = m_gridView;

            m_topmostViewAreaWindow = new TopmostViewAreaWindow();
            m_topmostViewAreaWindow.Owner = this;
            m_topmostViewAreaWindow.GridView3D = m_gridView;

            m_operationPanel = new OperationPanel();
            m_operationPanel.Owner = this;
            m_operationPanel.DepthScrollBarInstance = m_depthScrollBar;
            m_operationPanel.TopmostViewWindowInstance = m_topmostViewAreaWindow;
            m_operationPanel.Settings += OperationPanel_Settings;
            m_operationPanel.Search += OperationPanel_Search;
            m_operationPanel.Select += OperationPanel_Select;
            m_operationPanel.ViewDepthPanel += OperationPanel_ViewDepthPanel;
            m_operationPanel.ViewScrollPanel += OperationPanel_ViewScrollPanel;
            m_operationPanel.ViewOperationPanel += OperationPanel_ViewOperationPanel;
            m_operationPanel.ThumbnailSizeChanged += OperationPanel_ThumbnailSizeChanged;
            m_operationPanel.BtnScrollUp.Click += delegate { m_gridView.Controller.ScrollY(-1); };
            m_operationPanel.BtnScrollDown.Click += delegate { m_gridView.Controller.ScrollY(1); };
            m_operationPanel.BtnScrollLeft.Click += delegate { m_gridView.Controller.ScrollX(-1); };
            m_operationPanel.BtnScrollRight.Click += delegate { m_gridView.Controller.ScrollX(1); };
            m_operationPanel.BtnScrollForward.Click += delegate { m_gridView.Controller.ScrollZ(1); };
            m_operationPanel.BtnScrollBackward.Click += delegate { m_gridView.Controller.ScrollZ(-1); };
            m_operationPanel.Show();
            // The operation panel is placed 16 pixels in from the left, 8 pixels below the main
            // window.
            m_operationPanel.Location = new Point(this.Left + 16, this.Bottom + 8);

            m_operationPanel.BtnViewDepthPanel.Checked = true;
            m_depthScrollBar.Show();
            m_depthScrollBar.Location = new Point(this.Right - m_depthScrollBar.Width - 16, this.Top + 120);
            m_operationPanel.BtnViewScrollPanel.Checked = true;
            m_topmostViewAreaWindow.Show();
            // The top view window is placed under the depth bar, 8 pixels below it and 16 pixels
            // in from the right edge.
            m_topmostViewAreaWindow.Location = new Point(this.Right - m_topmostViewAreaWindow.Width - 16, m_depthScrollBar.Bottom + 8);

            foreach (Control control in m_tabPanel.Controls)
            {
                ModeViewTab tab = control as ModeViewTab;
                if (tab != null && tab.Service == ServiceManager.Services.SelectedItem)
                {
                    // Selecting the tab of the service already marked as selected leads through
                    // ModeViewTab_SelectedChanged to SelectService.
                    tab.Selected = true;
                }
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Mono closes no owned window with its owner: the property window is closed here so that its place is kept
            ClosePropertyWindow();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// サービスを選択し、そのメニュー、コマンド トレイ、選択されたビュー、特別な窓を表示する。
        /// </summary>
        void SelectService(ServiceBase service)
        {
            // Windows tied to the previous service are closed before the selection changes.
            ClosePropertyWindow();
            CloseCommandListWindows();
            ServiceManager.Services.SelectedItem = service;
            m_service = service;

            CreateMenu();
            // The previous service's window buttons are removed and replaced with this service's
            // ones.
            m_specialWindowPanel.Controls.Clear();
            foreach (SpecialWindowManager manager in service.SpecialWindowSet)
            {
                manager.Owner = this;
                manager.GridView = m_gridView;
                m_specialWindowPanel.Controls.Add(manager.CheckBox);
            }

            m_operationPanel.ThumbnailSize = service.GridViewItemSize;
            ApplyItemCount();
            if (service.CommandListWindowSettings != null)
            {
                // The tray opens large unless the service saved it as minimized.
                ShowCommandListWindow(service.CommandListWindowSettings.CommandListWindowState != FormWindowState.Minimized);
            }
            ShowSelectedContents();
            // after the grid shows this service's items: the special windows read its front table
            service.StartSpecialWindow(this, m_gridView);
        }

        /// <summary>選択されたビューを並べる (選ばれていなければ最初のビューを選ぶ)。</summary>
        void ShowSelectedContents()
        {
            GridView3DContentsSet contentsSet = m_service.GridView3DContentsSet;
            if (contentsSet.SelectedItem == null && contentsSet.Count > 0)
            {
                // When no view is selected, only the first view is selected here and no layout is
                // requested; the layout call happens only when a view is already selected or the
                // set is empty.
                contentsSet.SelectedIndex = 0;
            }
            else
            {
                m_service.LayoutSelectedContents();
            }
        }

        void ApplyItemCount()
        {
            // A zero or negative count leaves the grid's current width setting unchanged.
            if (m_service.GridViewItemCount > 0)
            {
                m_gridView.DisplayableItemCountInXByMaximumWidth = m_service.GridViewItemCount;
            }
        }

        /// <summary>サービスの操作からメニューを作る。</summary>
        void CreateMenu()
        {
            m_menuStrip.Items.Clear();
            AddMenu("ファイル(&F)", m_service.FileOperations);
            // The operation menu is built now and rebuilt on each opening, so its enabled states
            // follow the selection at that time.
            ToolStripMenuItem objectMenu = AddMenu("操作(&O)", ObjectOperations());
            objectMenu.DropDownOpening += delegate { FillObjectMenu(objectMenu.DropDownItems); };
            m_gridView.MainMenuRootMenuItem = objectMenu;
            ToolStripMenuItem help = AddMenu("ヘルプ(&H)", m_service.AdditionalObjectHelpOperationsAtCurrentView);
            help.DropDownItems.Add("バージョン情報(&A)...", null, delegate { ShowVersionInfo(); });
            // AddMenu disables a menu with no items, so the help menu is enabled again after the
            // version item is added.
            help.Enabled = true;
        }

        /// <summary>
        /// 選択した要素の操作 (サービスにできるもの) と、サービスが加える操作。
        /// 削除は Shift を押していれば完全に削除する (サービスがキーを見る)。
        /// </summary>
        List<Operation> ObjectOperations()
        {
            ServiceBase service = m_service;
            // The selection is copied when the menu is built, so mark, unmark and hide act on the
            // objects selected at that moment.
            List<MediaObjectBase> selected = new List<MediaObjectBase>(service.ObjectLibrary.SelectedObjectSet);
            List<Operation> operations = new List<Operation>();
            if (service.CanCopyMediaObjects)
            {
                // Copy and delete are enabled only when something is selected; they call the
                // service without a list.
                operations.Add(NewOperation("コピー(&C)", selected.Count > 0, service.CopyMediaObjects));
            }
            if (service.CanDeleteMediaObjects)
            {
                operations.Add(NewOperation("削除(&D)", selected.Count > 0, service.DeleteMediaObjects));
            }
            if (service.CanMarkMediaObjects)
            {
                operations.Add(NewOperation("マークを付ける(&M)", selected.Count > 0, delegate { service.SetMark(selected); }));
                operations.Add(NewOperation("マークを外す(&U)", selected.Count > 0, delegate { service.ResetMark(selected); }));
            }
            if (service.CanHideMediaObjects)
            {
                operations.Add(NewOperation("このビューで非表示にする(&H)", selected.Count > 0, delegate { service.Hide(selected); }));
                // Restoring hidden items depends on whether anything is hidden, not on the
                // selection.
                operations.Add(NewOperation("非表示にした項目を戻す(&R)...", service.IsAnyMediaObjectsHidden, service.ShowHiddenObjects));
            }
            operations.AddRange(service.AdditionalObjectOperations);
            return operations;
        }

        static Operation NewOperation(string text, bool enabled, MethodInvoker action)
        {
            // Wraps the MethodInvoker in a delegate of the type Operation takes.
            Operation operation = new Operation(delegate { action(); });
            operation.DisplayName = text;
            operation.Enabled = enabled;
            return operation;
        }

        /// <summary>開くときの選択で操作のメニューを作り直す。</summary>
        void FillObjectMenu(ToolStripItemCollection items)
        {
            items.Clear();
            foreach (Operation operation in ObjectOperations())
            {
                items.Add(OperationMenuItemCreator.CreateMenuItem(operation));
            }
        }

        ToolStripMenuItem AddMenu(string text, List<Operation> operations)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(text);
            foreach (Operation operation in operations)
            {
                menu.DropDownItems.Add(OperationMenuItemCreator.CreateMenuItem(operation));
            }
            menu.DropDownItemClicked += MenuStrip_ItemClicked;
            // A menu with no operations is disabled.
            menu.Enabled = menu.DropDownItems.Count > 0;
            m_menuStrip.Items.Add(menu);
            return menu;
        }

        /// <summary>製品名、バージョン、著作権とモジュールの一覧を見せる。</summary>
        public void ShowVersionInfo()
        {
            using (VersionInfoWindow window = new VersionInfoWindow())
            {
                window.StartPosition = FormStartPosition.CenterParent;
                window.ShowDialog(this);
            }
        }

        void MenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Items whose Tag is not an Operation are ignored.
            Operation operation = e.ClickedItem.Tag as Operation;
            if (operation != null)
            {
                operation.Execute();
            }
        }

        void ModeViewTab_SelectedChanged(object sender, EventArgs e)
        {
            ModeViewTab tab = (ModeViewTab)sender;
            // Only the tab becoming selected switches the service; a tab losing its selection does
            // nothing.
            if (tab.Selected)
            {
                // The notice window stays up while the service is switched and closes when the
                // using block disposes it.
                using (ShowModeChangingWindow(true))
                {
                    SelectService(tab.Service);
                }
            }
        }

        void ModeViewTab_ViewChanged(object sender, EventArgs e)
        {
            ModeViewTab tab = (ModeViewTab)sender;
            if (!tab.Selected)
            {
                // A view change on a tab that is not selected selects that tab first.
                tab.Selected = true;
            }
            ShowAxisDescription(tab.Service.GridView3DContentsSet.SelectedItem.HeaderInfo);
        }

        /// <summary>設定が許せば、ビューの軸の説明を見せる (前の説明は閉じる)。</summary>
        void ShowAxisDescription(GridView3DHeaderInfo headerInfo)
        {
            // Any previous description window is closed, even when the setting now hides
            // descriptions.
            if (m_axisDescriptionWindow != null && !m_axisDescriptionWindow.IsDisposed)
            {
                m_axisDescriptionWindow.Close();
            }
            if (!AxisDescriptionWindowSettings.Instance.ShowAxisDescriptionWindow)
            {
                return;
            }
            m_axisDescriptionWindow = new AxisDescriptionWindow();
            m_axisDescriptionWindow.DescriptionImage = headerInfo.AxisDescriptionImage;
            m_axisDescriptionWindow.DescriptionText = headerInfo.AxisDescriptionText;
            m_axisDescriptionWindow.StartPosition = FormStartPosition.Manual;
            m_axisDescriptionWindow.Location = CenterOf(m_axisDescriptionWindow.Size);
            m_axisDescriptionWindow.Show(this);
        }

        /// <summary>モードの切替中 (true) か再読み込み中 (false) であることを知らせる窓を出す。</summary>
        ModeChangingWindow ShowModeChangingWindow(bool modeChanging)
        {
            ModeChangingWindow window = new ModeChangingWindow();
            window.ModeChanging = modeChanging;
            window.Location = CenterOf(window.Size);
            window.Show();
            // 切り替える前に窓と文字を描く (ほかの窓のメッセージは処理しない)
            window.Refresh();
            foreach (Control control in window.Controls)
            {
                control.Update();
            }
            return window;
        }

        /// <summary>この窓の中央に置く窓の位置</summary>
        Point CenterOf(Size size)
        {
            // For example, a window at Left 100 and 1040 pixels wide places a 400-pixel-wide
            // window at x = 100 + (1040 - 400) / 2 = 420.
            return new Point(this.Left + (this.Width - size.Width) / 2, this.Top + (this.Height - size.Height) / 2);
        }

        /// <summary>並べ直したビューを、保存した状態が無ければ初めの位置から見せる。</summary>
        void Service_GridView3DContentsLayoutChanged(object sender, ServiceEventArgs e)
        {
            // Layout changes of services other than the one shown are ignored.
            if (e.Service != m_service)
            {
                return;
            }
            GridView3DContents contents = m_service.GridView3DContentsSet.SelectedItem;
            // ビューの設定: 一度に見せるテーブルの数と、検索できるかどうか
            m_gridView.MaximumVisibleTableCount = contents.MaximumVisibleTableCount;
            m_operationPanel.BtnSearch.Enabled = contents.CanSearch;
            // before the jump: it selects an item, and the bar repaints from its tables (the
            // tables of the service shown before are gone from the grid)
            if (m_depthScrollBar != null)
            {
                m_depthScrollBar.SetTableInfoList(contents);
            }
            // A view with a saved grid state keeps its position; only a view without one jumps to
            // the start.
            if (contents.GridViewState == null)
            {
                m_gridView.Controller.JumpToInitialPosition(contents.FocusedObject);
            }
        }

        /// <summary>要素を読み込み直して開始したサービスのビューを並べ直す。</summary>
        void Service_Started(object sender, ServiceEventArgs e)
        {
            // Only a restart of the service being shown causes a redisplay, shown with the
            // reloading notice.
            if (e.Service == m_service)
            {
                using (ShowModeChangingWindow(false))
                {
                    ShowSelectedContents();
                }
            }
        }

        #region グリッド

        void GridView_ItemClicked(object sender, GridView3DItemClickedEventArgs e)
        {
            // The clicked object is recorded and given to the property provider whether or not the
            // property window is open.
            m_service.LastClickedItem = e.MediaObject;
            m_service.PropertyProvider.SourceObject = e.MediaObject;
            if (m_propertyWindow == null || m_propertyWindow.IsDisposed)
            {
                // PropertyViewItem は読むたびに新しいパネルを作るので、窓だけが読む (無ければ例外)
                try
                {
                    // A service without a property view makes the constructor throw, and then no
                    // window opens.
                    m_propertyWindow = new PropertyWindow(m_service);
                }
                catch (ArgumentNullException)
                {
                    return;
                }
                m_propertyWindow.Owner = this;
                // サービスが覚えている場所に開き (-1000,-1000 は覚えていない印)、閉じるときに覚えさせる
                ServiceBase service = m_service;
                if (service.PropertyWindowLocation != new Point(-1000, -1000))
                {
                    m_propertyWindow.Location = service.PropertyWindowLocation;
                }
                m_propertyWindow.FormClosing += delegate (object window, FormClosingEventArgs closing) { service.PropertyWindowLocation = ((Form)window).Location; };
                m_propertyWindow.Show();
                m_service.ShowPropertyWindow = true;
                // 作った窓にも要素の変化 (顔の一覧など) を知らせる
                m_service.PropertyProvider.SourceObject = e.MediaObject;
            }
        }

        void GridView_ItemDoubleClicked(object sender, GridView3DItemClickedEventArgs e)
        {
            if (m_service.CanOpen(e.MediaObject))
            {
                m_service.Open(this, e.MediaObject);
            }
        }

        void GridView_ItemMouseEntered(object sender, GridView3DItemClickedEventArgs e)
        {
            if (m_service.CanShowPopup(e.MediaObject))
            {
                m_service.ShowPopup(this, e.MediaObject);
            }
        }

        void GridView_ItemMouseLeaved(object sender, EventArgs e)
        {
            m_service.ClosePopup();
        }

        void GridView_ItemRotate(object sender, RotateDirection e)
        {
            // Each selected object is rotated only if the service can rotate it; the rest are
            // skipped.
            foreach (MediaObjectBase target in m_service.ObjectLibrary.SelectedObjectSet)
            {
                if (m_service.CanRotate(target))
                {
                    m_service.Rotate(e, target);
                }
            }
        }

        void ClosePropertyWindow()
        {
            if (m_propertyWindow != null && !m_propertyWindow.IsDisposed)
            {
                m_propertyWindow.Close();
            }
            // The reference is dropped even if the window was already disposed, so the next click
            // creates a new one.
            m_propertyWindow = null;
        }

        #endregion

        #region 操作パネル

        void OperationPanel_Settings(object sender, EventArgs e)
        {
            using (SettingWindow window = new SettingWindow())
            {
                // After a settings change, the thumbnail size, item count and layout of the
                // current view are applied again.
                window.SettingsChanged += delegate { m_operationPanel.ThumbnailSize = m_service.GridViewItemSize; ApplyItemCount(); m_service.LayoutSelectedContents(); };
                window.ShowDialog(this);
            }
        }

        void OperationPanel_Search(object sender, EventArgs e)
        {
            // Searching needs a service that supplies a condition editor.
            if (m_service == null || m_service.SearchConditionViewItem == null)
            {
                return;
            }
            using (SearchConditionWindow window = new SearchConditionWindow(m_service))
            {
                // The view is laid out again each time the condition changes while the dialog is
                // open.
                window.ConditionChanged += delegate { m_service.LayoutSelectedContents(); };
                window.ShowDialog(this);
            }
        }

        void OperationPanel_Select(object sender, EventArgs e)
        {
            if (m_service == null)
            {
                return;
            }
            // キー カーソルの下の要素、無ければ選択された要素 (どちらも無ければ開かない)
            GridView3DItem item = m_gridView.GetItemOnKeyCursor();
            IList<MediaObjectBase> selected = m_service.ObjectLibrary.SelectedObjectSet;
            MediaObjectBase target = item != null ? item.MediaObject : selected.Count > 0 ? selected[0] : null;
            if (target != null && m_service.CanOpen(target))
            {
                // 開く窓 (写真のプレビューなど) はプロパティの提供者の要素を見せる
                m_service.PropertyProvider.SourceObject = target;
                m_service.Open(this, target);
            }
        }

        void OperationPanel_ViewDepthPanel(object sender, EventArgs e)
        {
            // The depth bar follows the state of its toggle button.
            m_depthScrollBar.Visible = m_operationPanel.BtnViewDepthPanel.Checked;
        }

        void OperationPanel_ViewScrollPanel(object sender, EventArgs e)
        {
            m_topmostViewAreaWindow.Visible = m_operationPanel.BtnViewScrollPanel.Checked;
        }

        void OperationPanel_ViewOperationPanel(object sender, EventArgs e)
        {
            if (m_service == null)
            {
                return;
            }
            // The tray counts as open when either its large or its small window is visible; the
            // button then closes it and otherwise opens the large one.
            bool visible = (m_commandListWindow != null && m_commandListWindow.Visible)
                || (m_commandListSmallWindow != null && m_commandListSmallWindow.Visible);
            if (visible)
            {
                CloseCommandListWindows();
            }
            else
            {
                ShowCommandListWindow(true);
                // The guide line goes from the panel button to the newly opened large tray's close
                // button.
                ShowGuideLine(m_commandListWindow);
            }
        }

        /// <summary>操作パネルのボタンから開いた窓の閉じるボタンへ、誘導線をしばらく引く。</summary>
        void ShowGuideLine(SubWindowBase window)
        {
            LineAnimationWindow line = new LineAnimationWindow(m_operationPanel.LinePointCloseButton, window.LinePointCloseButton);
            line.Show(this);
            line.LineAnimationDrawLine();
            Timer timer = new Timer();
            timer.Interval = 1000;
            // The timer disposes itself on its first tick, so the line closes once, about one
            // second after it is drawn.
            timer.Tick += delegate { timer.Dispose(); line.Close(); };
            timer.Start();
        }

        void OperationPanel_ThumbnailSizeChanged(object sender, EventArgs e)
        {
            if (m_service == null)
            {
                return;
            }
            // The size is stored on the service, then applied to the item count and the layout.
            m_service.GridViewItemSize = m_operationPanel.ThumbnailSize;
            ApplyItemCount();
            m_service.LayoutSelectedContents();
        }

        #endregion

        #region オートサーフィン

        /// <summary>キーとマウスの入力の時刻を覚える (入力は止めない)。</summary>
        public bool PreFilterMessage(ref Message m)
        {
            // Covers the Windows keyboard messages from 0x100 to 0x108 and the mouse messages from
            // 0x200 to 0x20E; returning false lets every message through.
            if ((m.Msg >= 0x100 && m.Msg <= 0x108) || (m.Msg >= 0x200 && m.Msg <= 0x20E))
            {
                m_lastInputTime = DateTime.Now;
            }
            return false;
        }

        /// <summary>入力の無いまま設定の時間 (分) が経つと、オートサーフィンを始める。</summary>
        void AutoSurfingTimer_Tick(object sender, EventArgs e)
        {
            // Checked once a second; for example, with a wait time of 5, auto surfing starts on
            // the first tick at least 5 minutes after the last input.
            if (m_autoSurfingSettings.Enabled && DateTime.Now - m_lastInputTime >= TimeSpan.FromMinutes(m_autoSurfingSettings.WaitTime))
            {
                StartAutoSurfing();
            }
        }

        /// <summary>
        /// サービスが許せば、選択されたビューの要素を (検索条件を満たすものだけ) 順に拡大して見せ、
        /// 停止されるまで待つ。
        /// </summary>
        public void StartAutoSurfing()
        {
            // The timer is stopped so that it cannot fire again while the modal dialog is open.
            m_autoSurfingTimer.Stop();
            // Auto surfing needs a shown service, a front table in the grid, and the service's
            // consent.
            if (m_service != null && m_gridView.Controller.FrontTable != null && m_service.OnAutoSurfingStart())
            {
                using (AutoSurfingDialog dialog = new AutoSurfingDialog(m_gridView, m_service.SearchCondition))
                {
                    dialog.ShowDialog(this);
                }
            }
            // Resetting the input time keeps the next idle period from starting auto surfing again
            // straight away.
            m_lastInputTime = DateTime.Now;
            m_autoSurfingTimer.Start();
        }

        #endregion

        #region コマンド トレイ

        /// <summary>コマンド トレイを大きい窓か小さい窓で開く。</summary>
        void ShowCommandListWindow(bool large)
        {
            CloseCommandListWindows();
            if (large)
            {
                m_commandListWindow = new CommandListWindow(this);
                m_commandListWindow.Owner = this;
                // The switch is deferred with BeginInvoke because ShowCommandListWindow closes the
                // window that raised this event.
                m_commandListWindow.WindowModeChanged += delegate { BeginInvoke(new MethodInvoker(delegate { ShowCommandListWindow(false); })); };
                m_commandListWindow.Show();
            }
            else
            {
                m_commandListSmallWindow = new CommandListSmallWindow();
                m_commandListSmallWindow.Owner = this;
                m_commandListSmallWindow.WindowModeChanged += delegate { BeginInvoke(new MethodInvoker(delegate { ShowCommandListWindow(true); })); };
                m_commandListSmallWindow.Show();
            }
        }

        /// <summary>グリッドとコマンド トレイを要素の今のサムネイル画像で描き直す (ローダーのスレッドからも呼ばれる)。</summary>
        void Service_ThumbnailImageUpdated(object sender, ServiceEventArgs e)
        {
            if (InvokeRequired)
            {
                // Calls from the loader thread are queued onto the UI thread with the same
                // arguments.
                BeginInvoke(new EventHandler<ServiceEventArgs>(Service_ThumbnailImageUpdated), sender, e);
                return;
            }
            m_gridView.Invalidate();
            if (m_commandListWindow != null && !m_commandListWindow.IsDisposed)
            {
                m_commandListWindow.UpdateListViewItemImageList();
            }
            if (m_commandListSmallWindow != null && !m_commandListSmallWindow.IsDisposed)
            {
                m_commandListSmallWindow.UpdateListViewItemImageList();
            }
        }

        /// <summary>コマンド トレイの文字 (撮影日時など) を書き直す。</summary>
        void Service_MediaObjectCaptionChanged(object sender, ServiceEventArgs e)
        {
            // Only the large tray rewrites its text; the small window is not updated.
            if (m_commandListWindow != null && !m_commandListWindow.IsDisposed)
            {
                m_commandListWindow.UpdateListViewItemText();
            }
        }

        void CloseCommandListWindows()
        {
            if (m_commandListWindow != null && !m_commandListWindow.IsDisposed)
            {
                m_commandListWindow.Close();
            }
            if (m_commandListSmallWindow != null && !m_commandListSmallWindow.IsDisposed)
            {
                m_commandListSmallWindow.Close();
            }
            // Both references are dropped, so the windows are rebuilt the next time the tray
            // opens.
            m_commandListWindow = null;
            m_commandListSmallWindow = null;
        }

        #endregion
    }
}
