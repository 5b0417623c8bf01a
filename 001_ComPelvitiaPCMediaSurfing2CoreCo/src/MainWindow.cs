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
    public class MainWindow : Form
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
        ServiceBase m_service;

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

            m_tabPanel = new FlowLayoutPanel();
            m_tabPanel.Dock = DockStyle.Top;
            m_tabPanel.AutoSize = true;
            m_specialWindowPanel = new FlowLayoutPanel();
            m_specialWindowPanel.Dock = DockStyle.Right;
            m_specialWindowPanel.AutoSize = true;
            m_tabPanel.Controls.Add(m_specialWindowPanel);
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
                    contents.ContentsView = m_gridView;
                }
                service.GridView3DContentsLayoutChanged += Service_GridView3DContentsLayoutChanged;
                service.Started += Service_Started;
            }

            m_menuStrip = new MenuStrip();

            this.Controls.Add(m_gridView);
            this.Controls.Add(m_tabPanel);
            this.Controls.Add(m_menuStrip);
            this.MainMenuStrip = m_menuStrip;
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
            m_operationPanel.Show();
            m_operationPanel.Location = new Point(this.Left + 16, this.Bottom - m_operationPanel.Height - 16);

            m_operationPanel.BtnViewDepthPanel.Checked = true;
            m_depthScrollBar.Show();
            m_depthScrollBar.Location = new Point(this.Right - m_depthScrollBar.Width - 16, this.Top + 120);
            m_operationPanel.BtnViewScrollPanel.Checked = true;
            m_topmostViewAreaWindow.Show();
            m_topmostViewAreaWindow.Location = new Point(this.Right - m_topmostViewAreaWindow.Width - 16, m_depthScrollBar.Bottom + 8);

            foreach (Control control in m_tabPanel.Controls)
            {
                ModeViewTab tab = control as ModeViewTab;
                if (tab != null && tab.Service == ServiceManager.Services.SelectedItem)
                {
                    tab.Selected = true;
                }
            }
        }

        /// <summary>
        /// サービスを選択し、そのメニュー、特別な窓、コマンド トレイ、選択されたビューを表示する。
        /// </summary>
        void SelectService(ServiceBase service)
        {
            ClosePropertyWindow();
            CloseCommandListWindows();
            ServiceManager.Services.SelectedItem = service;
            m_service = service;

            CreateMenu();
            m_specialWindowPanel.Controls.Clear();
            foreach (SpecialWindowManager manager in service.SpecialWindowSet)
            {
                manager.Owner = this;
                manager.GridView = m_gridView;
                m_specialWindowPanel.Controls.Add(manager.CheckBox);
            }
            service.StartSpecialWindow(this, m_gridView);

            m_operationPanel.ThumbnailSize = service.GridViewItemSize;
            ApplyItemCount();
            if (service.CommandListWindowSettings != null)
            {
                ShowCommandListWindow(service.CommandListWindowSettings.CommandListWindowState != FormWindowState.Minimized);
            }
            ShowSelectedContents();
        }

        /// <summary>選択されたビューを並べる (選ばれていなければ最初のビューを選ぶ)。</summary>
        void ShowSelectedContents()
        {
            GridView3DContentsSet contentsSet = m_service.GridView3DContentsSet;
            if (contentsSet.SelectedItem == null && contentsSet.Count > 0)
            {
                contentsSet.SelectedIndex = 0;
            }
            else
            {
                m_service.LayoutSelectedContents();
            }
        }

        void ApplyItemCount()
        {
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
            AddMenu("操作(&O)", m_service.AdditionalObjectOperations);
            AddMenu("ヘルプ(&H)", m_service.AdditionalObjectHelpOperationsAtCurrentView);
        }

        void AddMenu(string text, List<Operation> operations)
        {
            ToolStripMenuItem menu = new ToolStripMenuItem(text);
            foreach (Operation operation in operations)
            {
                menu.DropDownItems.Add(OperationMenuItemCreator.CreateMenuItem(operation));
            }
            menu.DropDownItemClicked += MenuStrip_ItemClicked;
            menu.Enabled = menu.DropDownItems.Count > 0;
            m_menuStrip.Items.Add(menu);
        }

        void MenuStrip_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            Operation operation = e.ClickedItem.Tag as Operation;
            if (operation != null)
            {
                operation.Execute();
            }
        }

        void ModeViewTab_SelectedChanged(object sender, EventArgs e)
        {
            ModeViewTab tab = (ModeViewTab)sender;
            if (tab.Selected)
            {
                SelectService(tab.Service);
            }
        }

        void ModeViewTab_ViewChanged(object sender, EventArgs e)
        {
            ModeViewTab tab = (ModeViewTab)sender;
            if (!tab.Selected)
            {
                tab.Selected = true;
            }
        }

        /// <summary>並べ直したビューを、保存した状態が無ければ初めの位置から見せる。</summary>
        void Service_GridView3DContentsLayoutChanged(object sender, ServiceEventArgs e)
        {
            if (e.Service != m_service)
            {
                return;
            }
            GridView3DContents contents = m_service.GridView3DContentsSet.SelectedItem;
            // The depth bar gets the new tables first: the jump selects an item, which repaints it.
            if (m_depthScrollBar != null)
            {
                m_depthScrollBar.SetTableInfoList(contents);
            }
            if (contents.GridViewState == null)
            {
                m_gridView.Controller.JumpToInitialPosition(contents.FocusedObject);
            }
        }

        /// <summary>要素を読み込み直して開始したサービスのビューを並べ直す。</summary>
        void Service_Started(object sender, ServiceEventArgs e)
        {
            if (e.Service == m_service)
            {
                ShowSelectedContents();
            }
        }

        #region グリッド

        void GridView_ItemClicked(object sender, GridView3DItemClickedEventArgs e)
        {
            m_service.LastClickedItem = e.MediaObject;
            m_service.PropertyProvider.SourceObject = e.MediaObject;
            if (m_service.PropertyViewItem != null && (m_propertyWindow == null || m_propertyWindow.IsDisposed))
            {
                m_propertyWindow = new PropertyWindow(m_service);
                m_propertyWindow.Owner = this;
                m_propertyWindow.Show();
                m_service.ShowPropertyWindow = true;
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
            m_propertyWindow = null;
        }

        #endregion

        #region 操作パネル

        void OperationPanel_Settings(object sender, EventArgs e)
        {
            using (SettingWindow window = new SettingWindow())
            {
                window.SettingsChanged += delegate { m_operationPanel.ThumbnailSize = m_service.GridViewItemSize; ApplyItemCount(); m_service.LayoutSelectedContents(); };
                window.ShowDialog(this);
            }
        }

        void OperationPanel_Search(object sender, EventArgs e)
        {
            if (m_service == null || m_service.SearchConditionViewItem == null)
            {
                return;
            }
            using (SearchConditionWindow window = new SearchConditionWindow(m_service))
            {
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
            MediaObjectBase target = m_gridView.GetFocusedObjectExcludeObjects(new List<MediaObjectBase>());
            if (target != null && m_service.CanOpen(target))
            {
                m_service.Open(this, target);
            }
        }

        void OperationPanel_ViewDepthPanel(object sender, EventArgs e)
        {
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
            bool visible = (m_commandListWindow != null && m_commandListWindow.Visible)
                || (m_commandListSmallWindow != null && m_commandListSmallWindow.Visible);
            if (visible)
            {
                CloseCommandListWindows();
            }
            else
            {
                ShowCommandListWindow(true);
            }
        }

        void OperationPanel_ThumbnailSizeChanged(object sender, EventArgs e)
        {
            if (m_service == null)
            {
                return;
            }
            m_service.GridViewItemSize = m_operationPanel.ThumbnailSize;
            ApplyItemCount();
            m_service.LayoutSelectedContents();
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
            m_commandListWindow = null;
            m_commandListSmallWindow = null;
        }

        #endregion
    }
}
