/*
 * Shows the selected service's command targets as a thumbnail list in a borderless window that the
 * user moves by dragging its edge panels or the list, and resizes by dragging the corner panel.
 * OnLoad creates m_objectItemDictionary and then calls SetService, which restores the saved
 * location and size from the service's settings and fills the list through SetServiceToListView.
 * Drops and removals (button or Delete key) go to the service's CommandTargets, and the
 * ServiceManager registration events then add or remove list items. The dictionary must exist
 * before SetService runs, and every read or change of it takes the m_syncObj lock. Closing saves
 * the location and size back to the service's settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Drawing;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// 選択対象リストの小ウィンドウの表示と制御を行います。
    /// </summary>
    public partial class CommandListSmallWindow : Form
    {
        /// <summary>
        /// 小ウインドウモード変更イベント
        /// </summary>
        public event EventHandler WindowModeChanged;

        #region フィールド群

        /// <summary>
        /// ウインドウ移動中フラグ
        /// </summary>
        private bool m_movingWindow;

        /// <summary>
        /// ウインドウ移動開始時のマウス座標
        /// </summary>
        private Point m_startMovingWindowMousePos;

        /// <summary>
        /// ウインドウ移動開始時のウインドウ位置
        /// </summary>
        private Point m_startMovingWindowDesktopLocation;

        /// <summary>
        /// ウインドウサイズ変更中フラグ
        /// </summary>
        private bool m_resizeWindow;

        /// <summary>
        /// ウインドウサイズ変更開始時のマウス座標
        /// </summary>
        private Point m_startResizingWindowMousePos;

        /// <summary>
        /// ウインドウサイズ変更開始時のウインドウの大きさ
        /// </summary>
        private Size m_startResizingWindowSize;

        /// <summary>
        /// 同期オブジェクト
        /// </summary>
        private object m_syncObj;

        /// <summary>
        /// オブジェクトとリストビューアイテムの対応表
        /// </summary>
        private Dictionary<MediaObjectBase, ImageListViewItem> m_objectItemDictionary;

        /// <summary>
        /// 現在アクティブなサービス
        /// </summary>
        private ServiceBase m_currentService;

        #endregion

        /// <summary>
        /// 小ウインドウの終了ボタンの位置
        /// </summary>
        public Point LinePointCloseButton
        {
            get
            {
                // Top-right corner of the close button in client coordinates (X = left + width, Y
                // = top). For example, a button at (200,4) that is 16 wide gives (216,4), which is
                // then converted to screen coordinates.
                Point pointWindow = new Point(CloseButton.Location.X + CloseButton.Size.Width, CloseButton.Location.Y);
                return PointToScreen(pointWindow);
            }
        }


        #region 基本処理群
        public CommandListSmallWindow()
        {
            try
            {
                // Must run first, because the list setup below reads ListViewAreaPanel and the
                // skin step reapplies the designer's resources.
                InitializeComponent();

                // Created before any method that locks on it. Monitor.Enter throws on a null
                // object.
                m_syncObj = new object();

                this.ListViewAreaPanel.SuspendLayout();
                // The list view is not created by the designer code. It is built here at the
                // panel's client size and anchored on all four sides, so it resizes with the
                // panel.
                this.ThumbnailListView = new ImageListView();
                this.ThumbnailListView.Anchor = ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left)
                    | AnchorStyles.Right));
                this.ThumbnailListView.BorderStyle = BorderStyle.FixedSingle;
                this.ThumbnailListView.BackColor = Color.Transparent;
                this.ThumbnailListView.Location = new Point(0, 0);
                this.ThumbnailListView.Size = this.ListViewAreaPanel.ClientSize;
                // Uses the same move handlers as the edge panels, so a left press anywhere on the
                // list also starts a window move.
                this.ThumbnailListView.MouseDown += new MouseEventHandler(Panel_MouseDown);
                this.ThumbnailListView.MouseMove += new MouseEventHandler(Panel_MouseMove);
                this.ThumbnailListView.MouseUp += new MouseEventHandler(Panel_MouseUp);
                this.ListViewAreaPanel.Controls.Add(this.ThumbnailListView);
                this.ListViewAreaPanel.ResumeLayout(false);

                if (!this.DesignMode)
                {
                    InitializeSkin();
                }

                // Shows tooltips even while the window is not the active one.
                this.toolTip1.ShowAlways = true;
            }
            catch
            {
                // If any step fails, the partly built form and its components are disposed, and
                // `throw;` rethrows the original exception with its stack trace.
                Dispose();

                throw;
            }
        }

        #endregion

        #region メソッド群

        /// <summary>
        /// リストビュー用のイメージリストをアップデートする
        /// </summary>
        /// <remarks>
        /// リストビューを更新する処理との競合を防ぐため、同期オブジェクトでロックする。
        /// </remarks>
        public void UpdateListViewItemImageList()
        {
            try
            {
                // This lock is shared with AddTargetListViewItem and RemoveTargetListViewItem, so
                // the dictionary is not changed while this loop walks it. The dictionary is
                // created in OnLoad, so call this only after the form has loaded.
                System.Threading.Monitor.Enter(m_syncObj);

                foreach (KeyValuePair<MediaObjectBase, ImageListViewItem> pair in m_objectItemDictionary)
                {
                    // Objects with no thumbnail, or with the ThumbnailImageData.Null marker, keep
                    // the image their item already has.
                    if (pair.Key.ThumbnailImage != null && !pair.Key.ThumbnailImage.Equals(ThumbnailImageData.Null))
                    {
                        pair.Value.Image = pair.Key.ThumbnailImage.ActualImage;
                    }
                }

                // Invalidate followed by Update forces the list to repaint now instead of on a
                // later paint message.
                this.ThumbnailListView.Invalidate();
                this.ThumbnailListView.Update();
            }
            finally
            {
                System.Threading.Monitor.Exit(m_syncObj);
            }
        }

        /// <summary>
        /// Occurs when [window mode changed].
        /// <br></br>
        /// ウインドウモードの変更イベント
        /// </summary>

        protected virtual void OnWindowModeChanged(EventArgs e)
        {
            // The delegate is null when nothing has subscribed.
            if (this.WindowModeChanged != null)
            {
                this.WindowModeChanged(this, e);
            }
        }

        /// <summary>
        /// ロード時に処理されるメソッドです。
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnLoad(EventArgs e)
        {
            // Created before SetService because SetServiceToListView clears and refills it.
            m_objectItemDictionary = new Dictionary<MediaObjectBase, ImageListViewItem>();

            // 現在有効なサービスから、位置・大きさ等の情報を反映させる。
            SetService(ServiceManager.Services.SelectedItem);

            // Runs after the window has been positioned, so Load event handlers see the restored
            // location and size.
            base.OnLoad(e);
        }

        /// <summary>
        /// フォームが閉じられているときに発生します。
        /// </summary>
        /// <param name="e">FormClosingEventArgs</param>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // The base call runs first so that FormClosing handlers can cancel. Skin unhooking and
            // settings saving happen only when the close goes ahead.
            base.OnFormClosing(e);

            if (!e.Cancel)
            {
                // Removes this form's handler from the SkinManager singleton, so a closed form no
                // longer receives skin changes.
                UninitializeSkin();

                // 現在有効なサービスへ、位置・大きさ等の情報を保存して終了する。
                if (m_currentService != null)
                {
                    // Saves the same values that SetService saves for the previous service when
                    // switching.
                    ICommandListWindowSettings windowSettings = m_currentService.CommandListWindowSettings;
                    if (windowSettings != null)
                    {
                        windowSettings.CommandListSmallWindowLocation = this.DesktopLocation;
                        windowSettings.CommandListSmallWindowSize = this.Size;
                        windowSettings.Save();
                    }
                }
            }
        }

        /// <summary>
        /// フォームにドラッグ中のマウス ポインタが最初にフォームに入ったときに発生します。
        /// </summary>
        /// <param name="drgevent">DragEventArgs</param>
        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            // Accepts only data carried as ReadOnlyCollection<MediaObjectBase>. The effect starts
            // as None and becomes Copy as soon as one object is supported by the selected service,
            // so a mixed collection is accepted as a whole.
            if (drgevent.Data.GetDataPresent(typeof(ReadOnlyCollection<MediaObjectBase>)))
            {
                drgevent.Effect = DragDropEffects.None;

                ReadOnlyCollection<MediaObjectBase> targetObjects = drgevent.Data.GetData(typeof(ReadOnlyCollection<MediaObjectBase>)) as ReadOnlyCollection<MediaObjectBase>;
                ServiceBase currentService = ServiceManager.Services.SelectedItem;

                foreach (MediaObjectBase mediaObject in targetObjects)
                {
                    // サポートしていれば許可
                    if (currentService.IsSupportedObjectType(mediaObject))
                    {
                        drgevent.Effect = DragDropEffects.Copy;
                        break;
                    }
                }
            }
            else
            {
                drgevent.Effect = DragDropEffects.None;
            }
        }

        /// <summary>
        /// コントロールにドラッグされたオブジェクトがドロップされたときに発生します。
        /// </summary>
        /// <param name="drgevent">DragEventArgs</param>
        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            // The whole collection goes to Register, including objects the service does not
            // support. The list is not changed here; it changes only when ServiceManager raises
            // CommandTargetRegistered.
            ReadOnlyCollection<MediaObjectBase> targetObjects = drgevent.Data.GetData(typeof(ReadOnlyCollection<MediaObjectBase>)) as ReadOnlyCollection<MediaObjectBase>;

            ServiceManager.Services.SelectedItem.CommandTargets.Register(targetObjects);
        }

        /// <summary>
        /// Deleteキーで選択されている対象を削除する
        /// </summary>
        /// <param name="msg">Message</param>
        /// <param name="keyData">Keys</param>
        /// <returns>Deleteキーを処理した場合はTrue</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // keyData includes modifier keys, so Shift+Delete or Ctrl+Delete do not match and go
            // to the base class. Returning true marks the key as handled.
            if (keyData == Keys.Delete)
            {
                UnregisterSelectedTargets();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion

        #region フォームイベント群

        /// <summary>
        /// ウインドウ移動パネル上でクリックした時に移動準備する
        /// </summary>
        /// <param name="sender">Control</param>
        /// <param name="e">MouseEventArgs</param>
        private void Panel_MouseDown(object sender, MouseEventArgs e)
        {
            // Bit test on the Left flag, so the move also starts while other buttons are held
            // down.
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // ウインドウ移動フラグを立てて、掴んだマウス座標とウインドウの位置を保存しておく
                m_movingWindow = true;
                Control control = (Control)sender;
                // Stored in screen coordinates, so later moves measure from the same origin
                // whichever control reports them.
                m_startMovingWindowMousePos = control.PointToScreen(e.Location);
                m_startMovingWindowDesktopLocation = this.DesktopLocation;

                // 移動可能な範囲をCursor領域として制限する
                Rectangle rect = new Rectangle(e.X + Screen.FromControl(control).WorkingArea.X - this.Size.Width / 2,
                                               e.Y + Screen.FromControl(control).WorkingArea.Y - this.Size.Height / 2,
                                               Screen.FromControl(control).WorkingArea.Width,
                                               Screen.FromControl(control).WorkingArea.Height);
                // Clips the pointer to a working-area-sized rectangle moved by the press offset
                // minus half the window size. With the working area at (0,0) and 1920x1040, a
                // 300x200 window and a press at (10,5), the rectangle is (-140,-95,1920,1040).
                Cursor.Clip = rect;
            }
        }

        /// <summary>
        /// ウインドウ移動パネル上でドラッグされた時にウインドウ位置を変更させる。
        /// </summary>
        /// <param name="sender">Control</param>
        /// <param name="e">MouseEventArgs</param>
        private void Panel_MouseMove(object sender, MouseEventArgs e)
        {
            // True only between a left press and a left release on a move panel or on the list.
            if (m_movingWindow == true)
            {
                Point deltaPoint = ((Control)sender).PointToScreen(e.Location);

                // Offset from the pointer to the window origin at grab time. Adding it to the
                // current pointer keeps the grabbed point under the cursor. For example, a window
                // at (100,100) grabbed at (130,110) gives an offset of (-30,-10); with the pointer
                // at (230,160) the window moves to (200,150).
                int deltaY = m_startMovingWindowDesktopLocation.Y - m_startMovingWindowMousePos.Y;
                int deltaX = m_startMovingWindowDesktopLocation.X - m_startMovingWindowMousePos.X;
                Point point = new Point(deltaPoint.X + deltaX, deltaPoint.Y + deltaY);

                this.DesktopLocation = point;
            }
        }

        /// <summary>
        /// ウインドウ移動パネル上でマウスを離した時に移動不可にする
        /// </summary>
        /// <param name="sender">Control</param>
        /// <param name="e">MouseEventArgs</param>
        private void Panel_MouseUp(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // Setting Rectangle.Empty removes the clip set in Panel_MouseDown.
                m_movingWindow = false;

                // カーソル範囲を元に戻す
                Cursor.Clip = Rectangle.Empty;
            }
        }

        /// <summary>
        /// ウインドウサイズ変更パネル上でクリックした時にサイズ変更準備する
        /// </summary>
        /// <param name="sender">Control</param>
        /// <param name="e">MouseEventArgs</param>
        private void ResizePanel_MouseDown(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // ウインドウサイズ変更フラグを立てて、掴んだマウス座標とウインドウの大きさを保存しておく
                m_resizeWindow = true;
                // Unlike moving, resizing sets no pointer clip.
                m_startResizingWindowMousePos = ResizePanel.PointToScreen(e.Location);
                m_startResizingWindowSize = this.Size;
            }
        }

        /// <summary>
        /// ウインドウサイズ変更パネル上でドラッグされた時にウインドウサイズを変更させる。
        /// </summary>
        /// <param name="sender">Control</param>
        /// <param name="e">MouseEventArgs</param>
        private void ResizePanel_MouseMove(object sender, MouseEventArgs e)
        {
            if (m_resizeWindow == true)
            {
                Point deltaPoint = ResizePanel.PointToScreen(e.Location);

                // New size = start size + pointer movement since the press. For example, a start
                // of 300x200 pressed at (500,400), with the pointer now at (520,390), gives
                // 320x190.
                int deltaY = m_startResizingWindowSize.Height - m_startResizingWindowMousePos.Y;
                int deltaX = m_startResizingWindowSize.Width - m_startResizingWindowMousePos.X;
                Size size = new Size(deltaPoint.X + deltaX, deltaPoint.Y + deltaY);

                this.Size = size;
            }
        }

        /// <summary>
        /// ウインドウサイズ変更パネル上でマウスを離した時にサイズ変更不可にする
        /// </summary>
        /// <param name="sender">Control</param>
        /// <param name="e">MouseEventArgs</param>
        private void ResizePanel_MouseUp(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                // Ends the resize. Later MouseMove events no longer change the size.
                m_resizeWindow = false;
            }
        }

        /// <summary>
        /// 閉じるボタンが押された時の処理を行う
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        private void CloseButton_Click(object sender, EventArgs e)
        {
            // Close goes through OnFormClosing, which saves the location and size to the current
            // service.
            Close();
        }

        /// <summary>
        ///ウインドウ戻るボタンが押された時の処理を行う
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        private void RestoreButton_Click(object sender, EventArgs e)
        {
            // Only raises WindowModeChanged. This window stays open, and subscribers decide what
            // to do.
            OnWindowModeChanged(EventArgs.Empty);
        }

        /// <summary>
        /// リストビューアイテム削除ボタンが押された時の処理を行う
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">EventArgs</param>
        private void UnregisterButton_Click(object sender, EventArgs e)
        {
            // Same path as the Delete key in ProcessCmdKey.
            UnregisterSelectedTargets();
        }

        /// <summary>
        /// リストビューで選択されているオブジェクトを、選択対象リストから削除する
        /// </summary>
        private void UnregisterSelectedTargets()
        {
            // Each item's Tag holds the MediaObjectBase set in AddTargetListViewItem. Nothing
            // happens when no item is selected.
            ReadOnlyCollection<ImageListViewItem> selectedItems = ThumbnailListView.SelectedItems;
            if (selectedItems.Count > 0)
            {
                List<MediaObjectBase> selectedObjectCollection = new List<MediaObjectBase>(selectedItems.Count);
                foreach (ImageListViewItem item in selectedItems)
                {
                    selectedObjectCollection.Add((MediaObjectBase)item.Tag);
                }
                // The items stay in the list here. They are removed later by the
                // CommandTargetUnregistered handler.
                ThumbnailListView.Refresh();

                // The selected service takes the collection; the list follows through
                // ServiceManager's events.
                ServiceManager.Services.SelectedItem.CommandTargets.Unregister(selectedObjectCollection);
            }
        }

        #endregion

        #region ServiceManager イベント処理群

        /// <summary>
        /// ラウンチする対象が選ばれたときのイベント
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">CommandTargetRegistrationEventArgs</param>
        private void ServiceManager_CommandTargetRegistered(object sender, CommandTargetRegistrationEventArgs e)
        {
            // Adds the items first, then updates the unregister button from the new item count.
            AddTargetListViewItem(e.TargetObjects);
            ControlUnregisterButton();
        }

        /// <summary>
        /// ラウンチ対象が取り消されたときのイベント
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">CommandTargetRegistrationEventArgs</param>
        private void ServiceManager_CommandTargetUnregistered(object sender, CommandTargetRegistrationEventArgs e)
        {
            // Every object in this event must have been added before, because
            // RemoveTargetListViewItem reads the dictionary with its indexer.
            RemoveTargetListViewItem(e.TargetObjects);
            ControlUnregisterButton();
        }

        /// <summary>
        /// ServiceManager開始時のイベント
        /// </summary>
        /// <param name="sender">Object</param>
        /// <param name="e">ServiceEventArgs</param>
        private void ServiceManager_Started(object sender, ServiceEventArgs e)
        {
            // Rebinds to the selected service, as OnLoad does.
            SetService(ServiceManager.Services.SelectedItem);
        }

        #endregion

        #region プライベートメソッド群

        /// <summary>
        /// アクティブになっているServiceを設定する。
        /// </summary>
        /// <param name="service">今、アクティブになっているサービス</param>
        private void SetService(ServiceBase service)
        {
            // 位置・大きさ等の情報を、前にアクティブだったサービスへ保存しておく。
            if (m_currentService != null)
            {
                // Saves the window state to the service being left before switching to the new
                // one.
                ICommandListWindowSettings currentServiceWindowSettings = m_currentService.CommandListWindowSettings;
                if (currentServiceWindowSettings != null)
                {
                    currentServiceWindowSettings.CommandListSmallWindowLocation = this.DesktopLocation;
                    currentServiceWindowSettings.CommandListSmallWindowSize = this.Size;
                    currentServiceWindowSettings.Save();
                }
            }

            // Set before the new settings are read, so OnFormClosing later saves to this service.
            m_currentService = service;

            // 位置・大きさ等の情報を反映させる。
            if (service != null)
            {
                ICommandListWindowSettings currentServiceWindowSettings = service.CommandListWindowSettings;
                if (currentServiceWindowSettings != null)
                {
                    // ウィンドウ情報を設定
                    Point location = currentServiceWindowSettings.CommandListSmallWindowLocation;
                    Rectangle workingArea = Screen.FromControl(this).WorkingArea;
                    // A stored location equal to InvalidCommandListWindowLocation means nothing
                    // was saved, so the window is centred. A 1920x1040 working area and a 300x200
                    // size give (810,420).
                    if (location == currentServiceWindowSettings.InvalidCommandListWindowLocation)
                    {
                        location.X = (workingArea.Width - currentServiceWindowSettings.CommandListSmallWindowSize.Width) / 2;
                        location.Y = (workingArea.Height - currentServiceWindowSettings.CommandListSmallWindowSize.Height) / 2;
                    }
                    // Clamps X to between -width/2 and workingArea.Width - width/2, so at least
                    // half the window stays inside horizontally; width 300 allows -150..1770. Y is
                    // clamped to between 0 and height - height/2. All four checks use the stored
                    // size applied below.
                    if (location.X < (currentServiceWindowSettings.CommandListSmallWindowSize.Width / -2))
                    {
                        location.X = currentServiceWindowSettings.CommandListSmallWindowSize.Width / -2;
                    }
                    if (location.X > (workingArea.Width - currentServiceWindowSettings.CommandListSmallWindowSize.Width / 2))
                    {
                        location.X = workingArea.Width - currentServiceWindowSettings.CommandListSmallWindowSize.Width / 2;
                    }
                    if (location.Y < 0)
                    {
                        location.Y = 0;
                    }
                    if (location.Y > (workingArea.Height - currentServiceWindowSettings.CommandListSmallWindowSize.Height / 2))
                    {
                        location.Y = workingArea.Height - currentServiceWindowSettings.CommandListSmallWindowSize.Height / 2;
                    }
                    this.DesktopLocation = location;
                    this.Size = currentServiceWindowSettings.CommandListSmallWindowSize;
                }
            }

            // Always called, even with a null service; in that case the list is emptied.
            SetServiceToListView(service);
        }

        /// <summary>
        /// ListWindowChildのListViewにアクティブになっているサービスを設定する
        /// </summary>
        /// <param name="service">アクティブになっているサービス</param>
        private void SetServiceToListView(ServiceBase service)
        {
            // The list's Tag holds the bound service. The list is rebuilt only when the service
            // differs from that Tag, so calling again with the same service leaves the items as
            // they are.
            if (!object.Equals(service, this.ThumbnailListView.Tag))
            {
                this.ThumbnailListView.Tag = service;

                // The dictionary and the items are cleared together so the two stay in step.
                this.m_objectItemDictionary.Clear();
                this.ThumbnailListView.Items.Clear();

                if (service != null)
                {
                    foreach (MediaObjectBase target in service.CommandTargets.Targets)
                    {
                        AddTargetListViewItem(target);
                    }
                }
                // Updates the button after the rebuild, including the empty case.
                ControlUnregisterButton();
            }
        }

        /// <summary>
        /// ListViewに指定したターゲットを追加する
        /// </summary>
        /// <param name="target">追加したい対象</param>
        private void AddTargetListViewItem(MediaObjectBase target)
        {
            if (target != null)
            {
                try
                {
                    System.Threading.Monitor.Enter(m_syncObj);

                    ImageListViewItem item;

                    // Reuses the existing item for a known object. The Contains check below keeps
                    // one item per object even when the same object is registered twice.
                    if (m_objectItemDictionary.ContainsKey(target))
                    {
                        item = m_objectItemDictionary[target];
                    }
                    else
                    {
                        item = new ImageListViewItem();
                        // Unlike UpdateListViewItemImageList, this does not check for
                        // ThumbnailImageData.Null.
                        item.Image = target.ThumbnailImage != null ? target.ThumbnailImage.ActualImage : null;
                        item.Tag = target;
                        m_objectItemDictionary[target] = item;
                    }


                    if (!this.ThumbnailListView.Items.Contains(item))
                    {
                        this.ThumbnailListView.Items.Add(item);
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(m_syncObj);
                }
            }
        }

        /// <summary>
        /// ListViewに指定したターゲットを追加する(複数選択)
        /// </summary>
        /// <param name="targets">ターゲット候補</param>
        private void AddTargetListViewItem(IEnumerable<MediaObjectBase> targets)
        {
            // Null is ignored. Each target takes and releases the lock on its own.
            if (targets != null)
            {
                foreach (MediaObjectBase target in targets)
                {
                    AddTargetListViewItem(target);
                }
            }
        }

        /// <summary>
        /// ListViewから指定したターゲットを削除する
        /// </summary>
        /// <param name="target">削除したい対象</param>
        private void RemoveTargetListViewItem(MediaObjectBase target)
        {
            // Wraps the single target so both overloads share one locked path.
            RemoveTargetListViewItem(new MediaObjectBase[] { target });
        }

        /// <summary>
        /// ListViewから指定したターゲットを削除する(複数選択)
        /// </summary>
        /// <param name="targets">ターゲット候補</param>
        private void RemoveTargetListViewItem(IEnumerable<MediaObjectBase> targets)
        {
            if (targets != null)
            {
                try
                {
                    System.Threading.Monitor.Enter(m_syncObj);

                    foreach (MediaObjectBase target in targets)
                    {
                        // The indexer throws KeyNotFoundException for an object that was never
                        // added. The finally block still releases the lock, but targets after that
                        // one are not removed.
                        ThumbnailListView.Items.Remove(m_objectItemDictionary[target]);
                        m_objectItemDictionary.Remove(target);
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(m_syncObj);
                }
            }
        }

        /// <summary>
        /// 各パーツにスキン情報を適応する(起動時呼び出し用)
        /// </summary>
        private void InitializeSkin()
        {
            // Subscribed to the singleton here and removed in UninitializeSkin when the form
            // closes.
            SkinManager.Instance.SelectedSkinChanged += new EventHandler(SkinManager_SelectedSkinChanged);

            SetSkin(SkinManager.Instance.SelectedSkin);
        }

        /// <summary>
        /// 各パーツにスキン情報を適応する
        /// </summary>
        /// <param name="skinInfo">スキン情報</param>
        private void SetSkin(SkinInfo skinInfo)
        {
            // Reads resources from the skin assembly under the same names the designer code uses,
            // so a skin can replace the layout and images of each part.
            SkinResourceManager resources = new SkinResourceManager(typeof(CommandListSmallWindow), skinInfo.SkinAssembly);

            // Same suspend and resume pattern as InitializeComponent, so the layout is
            // recalculated once after all resources are applied.
            this.RightTopPanel.SuspendLayout();
            this.LeftBottomPanel.SuspendLayout();
            this.SuspendLayout();

            resources.ApplyResources(this.ListViewAreaPanel, "ListViewAreaPanel");
            resources.ApplyResources(this.ResizePanel, "ResizePanel");
            resources.ApplyResources(this.LeftTopPanel, "LeftTopPanel");
            resources.ApplyResources(this.RightTopPanel, "RightTopPanel");
            resources.ApplyResources(this.RestoreButton, "RestoreButton");
            resources.ApplyResources(this.CloseButton, "CloseButton");
            resources.ApplyResources(this.LeftBottomPanel, "LeftBottomPanel");
            resources.ApplyResources(this.UnregisterButton, "UnregisterButton");
            resources.ApplyResources(this.LeftCenterPanel, "LeftCenterPanel");
            resources.ApplyResources(this.TopCenterPanel, "TopCenterPanel");
            resources.ApplyResources(this.BottomCenterPanel, "BottomCenterPanel");
            resources.ApplyResources(this.RightCenterPanel, "RightCenterPanel");
            // "$this" applies resources to the form itself and may change its size;
            // SkinManager_SelectedSkinChanged saves and restores the size around this call.
            resources.ApplyResources(this, "$this");

            this.RightTopPanel.ResumeLayout(false);
            this.LeftBottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// スキン変更イベント
        /// </summary>
        private void SkinManager_SelectedSkinChanged(object sender, EventArgs e)
        {
            // Keeps the user's size, because the skin's form resources may reset it. The window is
            // hidden during the change and shown afterwards, even if it was hidden before.
            Size boundsSize = this.Size;

            // 表示されていない段階でスキンを変更する。
            this.Visible = false;
            SetSkin(SkinManager.Instance.SelectedSkin);

            this.Size = boundsSize;
            this.Visible = true;
        }

        /// <summary>
        /// スキン変更イベントのハンドラ登録解除
        /// </summary>
        private void UninitializeSkin()
        {
            // Removing with a new delegate instance works because delegates compare equal by
            // target and method.
            SkinManager.Instance.SelectedSkinChanged -= new EventHandler(SkinManager_SelectedSkinChanged);
        }

        /// <summary>
        /// アイテムがあれば有効、なければ無効にする
        /// </summary>
        private void ControlUnregisterButton()
        {
            // Called after every change to the list, so the button is enabled only while at least
            // one item is shown.
            if (ThumbnailListView.Items.Count > 0)
            {
                UnregisterButton.Enabled = true;
            }
            else
            {
                UnregisterButton.Enabled = false;
            }
        }
        #endregion

    }
}
