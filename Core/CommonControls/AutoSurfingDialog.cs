/*
 * Runs an automatic tour over a GridView3D. OnLoad saves the view state, brings a random table to
 * the front and starts a BackgroundWorker with that table as the starting point. The worker walks
 * the tables in order and sorts each table's items by position. For each item that meets the
 * optional search condition, it runs five browse steps on the UI thread through Invoke: scroll to
 * the table, scroll to the item, magnify or zoom, hold, then reset. Stop requests arrive through
 * m_stopClicked and the worker's cancellation flag, which are checked between steps. On completion
 * the saved view is restored and the dialog closes itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Media.Media3D;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using System.Threading;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// オートサーフィンを実行するダイアログを提供します。
    /// </summary>
    public class AutoSurfingDialog : SubWindowBase
    {
        /// <summary>
        /// Immutable bundle handed to the worker as e.Argument; its values are read on the UI
        /// thread in OnLoad before the worker starts.
        /// </summary>
        private class AutoSurfingWorkerArgs
        {
            private GridView3DTableGroupList m_tableGroupList;
            private GridView3DTable m_startTable;
            private ISearchCondition m_searchCondition;

            public AutoSurfingWorkerArgs(GridView3DTableGroupList tableGroupList, GridView3DTable startTable, ISearchCondition searchCondition)
            {
                m_tableGroupList = tableGroupList;
                m_startTable = startTable;
                m_searchCondition = searchCondition;
            }

            public GridView3DTableGroupList TableGroupList
            {
                [System.Diagnostics.DebuggerStepThrough()]
                get { return m_tableGroupList; }
            }

            public GridView3DTable StartTable
            {
                [System.Diagnostics.DebuggerStepThrough()]
                get { return m_startTable; }
            }

            public ISearchCondition SearchCondition
            {
                [System.Diagnostics.DebuggerStepThrough()]
                get { return m_searchCondition; }
            }

        }

        /// <summary>
        /// Win32 call used only to read the screensaver-active flag and switch it off and back on
        /// around the tour.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("User32.DLL", SetLastError = true)]
        public static unsafe extern bool SystemParametersInfo(UInt32 uiAction, UInt32 uiParam, void* pvParam, UInt32 fWinIni);

        /// <summary>
        /// For the GET action Windows writes a BOOL through pvParam; for the SET action the new
        /// value travels in uiParam, which is why OnFormClosing passes the saved value there.
        /// </summary>
        private static readonly Int32 SPI_GETSCREENSAVEACTIVE = 0x0010;
        private static readonly Int32 SPI_SETSCREENSAVEACTIVE = 0x0011;


        /// <summary>
        /// 対象のGridView3Dと検索条件を指定して、AutoSurfingDialog クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="targetGridView">オートサーフィンの対象となるGridView3D。</param>
        /// <param name="searchCondition">停止する項目の検索条件。</param>
        public AutoSurfingDialog(GridView3D targetGridView, ISearchCondition searchCondition)
        {
            // Both public constructors set up the same state. This one also keeps a search
            // condition; when it is null, every item becomes a stop.
            InitializeComponent();
            
            // Stays true until OnLoad, so the dialog can still be closed before the tour has
            // started.
            m_canClose = true;

            Thread.VolatileWrite(ref m_stopClicked, 0);

            m_targetGridView = targetGridView;
            m_searchCondition = searchCondition;

            // The delegates are created once and reused, because Invoke takes a Delegate and is
            // called five times for every browsed item.
            m_broseItemAction0 = BrowseItem0;
            m_broseItemAction1 = BrowseItem1;
            m_broseItemAction2 = BrowseItem2;
            m_broseItemAction3 = BrowseItem3;
            m_broseItemAction4 = BrowseItem4;


            m_jumpToFirstTableInvoker = JumpToFirstTable;

            m_serviceManager = new ServiceManager();

        }

        /// <summary>
        /// 対象のGridView3Dを指定して、AutoSurfingDialog クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="targetGridView">オートサーフィンの対象となるGridView3D。</param>
        public AutoSurfingDialog(GridView3D targetGridView)
        {
            // Leaves m_searchCondition null, so the worker browses every item.
            InitializeComponent();

            m_canClose = true;

            Thread.VolatileWrite(ref m_stopClicked, 0);

            m_targetGridView = targetGridView;

            m_broseItemAction0 = BrowseItem0;
            m_broseItemAction1 = BrowseItem1;
            m_broseItemAction2 = BrowseItem2;
            m_broseItemAction3 = BrowseItem3;
            m_broseItemAction4 = BrowseItem4;

            m_jumpToFirstTableInvoker = JumpToFirstTable;

            m_serviceManager = new ServiceManager();

        }

        /// <summary>
        /// デフォルトのコンストラクタです。
        /// </summary>
        private AutoSurfingDialog()
        {
            InitializeComponent();

        }


        #region override メソッド

        /// <summary>
        /// <see cref="Form.Load"/>イベントを発生させます。
        /// </summary>
        /// <param name="e">イベントデータを格納しているEventArgs。</param>
        protected override unsafe void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // While this is false, OnFormClosing cancels user-initiated closes. RunWorkerCompleted
            // sets it back to true just before it calls Close itself.
            m_canClose = false;

            // Cursor-move selection is turned off for the duration of the tour and turned back on
            // in RunWorkerCompleted.
            m_targetGridView.SelectObjectOnCursorMove = false;

            // Saves the view state before the tour changes it. It is restored when the worker
            // completes.
            m_gridViewRestoreData = m_targetGridView.Controller.Save();

            // Drops the cached visuals of the selected objects and clears the selection.
            // RunWorkerCompleted repeats the same cleanup before restoring the view.
            foreach (MediaObjectBase objBase in ServiceManager.Services.SelectedItem.ObjectLibrary.SelectedObjectSet)
            {
                objBase.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
            }

            ServiceManager.Services.SelectedItem.ObjectLibrary.ClearSelectedObjectSet();


            // Default ratio, used by ZoomToItem when the service has no popup window.
            m_itemMagnificationRatio = 2.0;

            m_serviceHasPopupWindow = ServiceManager.Services.SelectedItem.HasAutoSurfingPopupWindow;
            if (m_serviceHasPopupWindow)
            {
                Size popupWindowSize = ServiceManager.Services.SelectedItem.AutoSurfingPopupWindowSize;
                GridView3D gridView = m_targetGridView;
                Size gridViewItemSize = new Size((int)gridView.ItemSize.X, (int)gridView.ItemSize.Y);
                Rectangle gridViewItemThumbnailBounds = gridView.ItemThumbnailBounds;
                // The ratio is the width of the item size fitted into the popup size, divided by
                // the item width. For example, if the fitted width comes out at 800 for a 200-wide
                // item, the ratio is 4.0, and a 200x150 item gives a magnified size of 800x600.
                m_itemMagnificationRatio = (double)GraphicsUtility.GetLettorBoxRectangle(gridViewItemSize, new Rectangle(new Point(0, 0), popupWindowSize)).Size.Width / gridView.ItemSize.X;
                m_itemMagnificationSize = new Size((int)(gridView.ItemSize.X * m_itemMagnificationRatio), (int)(gridView.ItemSize.Y * m_itemMagnificationRatio));


                Point location = new Point();
                // Location is in the parent's client coordinates, so the grid view's center is
                // converted to screen coordinates through the parent.
                location = m_targetGridView.Parent.PointToScreen(new Point(m_targetGridView.Location.X + (m_targetGridView.Width / 2),
                    m_targetGridView.Location.Y + (m_targetGridView.Height / 2)));
                // Centers the popup horizontally on the grid view. Vertically it is centered, then
                // shifted by half the gap between the item height and the thumbnail's Top plus
                // Bottom, scaled. Example: height 150, Top 10, Bottom 120, ratio 4 gives
                // (150-130)*-0.5*4 = -40, which is subtracted, so the popup moves 40 px down.
                m_popupWindowLocation.X = location.X - (m_itemMagnificationSize.Width / 2);
                m_popupWindowLocation.Y = location.Y + (m_itemMagnificationSize.Height / -2) - (int)((gridView.ItemSize.Y - (gridViewItemThumbnailBounds.Top + gridViewItemThumbnailBounds.Bottom)) * -0.5 * m_itemMagnificationRatio);

                m_popupWindowOwner = m_targetGridView.FindForm();
            }

            // The GroupListIndex of the last table in the last group is taken as the highest
            // index. An empty group list or empty last group makes this indexing throw.
            GridView3DTableGroup lastTableGroup = m_targetGridView.TableGroupList.Items[m_targetGridView.TableGroupList.Items.Count - 1];
            Int32 listMaxCount = lastTableGroup.Items[lastTableGroup.Items.Count - 1].GroupListIndex;


            // Next(max + 1) yields 0 through max inclusive; with max 9 any of the ten tables can
            // be chosen.
            Int32 randomValue = new Random().Next(listMaxCount + 1);

            // Must run before FrontTable is read below, so that the worker starts at the randomly
            // chosen table.
            m_targetGridView.Controller.BringTableToFront(randomValue);

            GridView3D gridViewOfThis = m_targetGridView;
            AutoSurfingWorker.RunWorkerAsync(new AutoSurfingWorkerArgs(gridViewOfThis.TableGroupList, gridViewOfThis.Controller.FrontTable, m_searchCondition));

            // Turns the screensaver off while the tour runs. OnFormClosing sets it back to what it
            // was.
            Int32 screenSaverActive = 0;
            // Saves the current screensaver state into m_screenSaverActive, then disables the
            // screensaver.
            SystemParametersInfo((UInt32)SPI_GETSCREENSAVEACTIVE, 0, &screenSaverActive, 0u);
            m_screenSaverActive = (UInt32)screenSaverActive;
            SystemParametersInfo((UInt32)SPI_SETSCREENSAVEACTIVE, 0, (void*)0, 0u);
        }

        /// <summary>
        /// <see cref="Form.FormClosing"/>イベントを発生させます。
        /// </summary>
        /// <param name="e">イベントデータを格納しているFormClosingEventArgs。</param>
        protected override unsafe void OnFormClosing(FormClosingEventArgs e)
        {
            // If an earlier handler already cancelled the close, nothing is stopped.
            base.OnFormClosing(e);

            if (e.Cancel) return;

            StopButton.Visible = false;
            StoppingLabel.Visible = true;

            // Sets the flag that lets the UI-thread browse steps bail out between and during
            // steps.
            Thread.VolatileWrite(ref m_stopClicked, 1);

            // CancelAsync is requested only once and only while the worker runs. It is allowed
            // because WorkerSupportsCancellation is set in InitializeComponent.
            if (AutoSurfingWorker.IsBusy && (!AutoSurfingWorker.CancellationPending))
            {
                AutoSurfingWorker.CancelAsync();
            }

            // User and unspecified closes are held back until the worker finishes. Other close
            // reasons are let through even while the tour runs.
            if (!m_canClose)
            {
                if ((e.CloseReason == CloseReason.UserClosing) || (e.CloseReason == CloseReason.None))
                {
                    e.Cancel = true;
                }
            }

            // This runs even when the close was cancelled above, and again on the final close.
            SystemParametersInfo((UInt32)SPI_SETSCREENSAVEACTIVE, m_screenSaverActive, (void*)0, 0);
        }

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージリソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // base.Dispose sits in finally so the form is disposed even if disposing
                // components throws.
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Mono's Application.DoEvents, which pumps the messages while an item is shown, hands a key
        /// to the focused control without first offering it to the dialog keys as Windows does: it
        /// is offered here, so Esc still reaches the CancelButton.
        /// </summary>
        protected override bool ProcessKeyPreview(ref Message m)
        {
            // 0x100 is WM_KEYDOWN. The key is combined with the current modifier keys, and if
            // ProcessDialogKey handles it, the base preview is skipped.
            return (m.Msg == 0x100 && ProcessDialogKey((Keys)m.WParam.ToInt32() | ModifierKeys)) || base.ProcessKeyPreview(ref m);
        }

        #endregion


        #region デザイナで生成されたコード

        /// <summary>
        /// StopButton is the CancelButton and carries DialogResult.Cancel, so Esc or a click runs
        /// StopButton_Click and, in a modal dialog, also starts the close that OnFormClosing turns
        /// into a cancel request.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AutoSurfingDialog));
            this.AutoSurfingWorker = new System.ComponentModel.BackgroundWorker();
            this.StopButton = new StateImageButton();
            this.StoppingLabel = new Label();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.Size = new Size(192, 21);
            // 
            // AutoSurfingWorker
            // 
            this.AutoSurfingWorker.WorkerReportsProgress = true;
            this.AutoSurfingWorker.WorkerSupportsCancellation = true;
            this.AutoSurfingWorker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.AutoSurfingWorker_DoWork);
            this.AutoSurfingWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.AutoSurfingWorker_RunWorkerCompleted);
            this.AutoSurfingWorker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.AutoSurfingWorker_ProgressChanged);
            // 
            // StopButton
            // 
            this.StopButton.DialogResult = DialogResult.Cancel;
            this.StopButton.Location = new Point(50, 36);
            this.StopButton.Margin = new Padding(2, 3, 2, 3);
            this.StopButton.Name = "StopButton";
            this.StopButton.Size = new Size(92, 23);
            this.StopButton.TabIndex = 0;
            ((ButtonBase)this.StopButton).Text = "停止";
            this.StopButton.UseVisualStyleBackColor = true;
            this.StopButton.Click += new EventHandler(this.StopButton_Click);
            // 
            // StoppingLabel
            // 
            this.StoppingLabel.AutoSize = true;
            this.StoppingLabel.BackColor = Color.Transparent;
            this.StoppingLabel.Location = new Point(14, 41);
            this.StoppingLabel.Margin = new Padding(2, 0, 2, 0);
            this.StoppingLabel.Name = "StoppingLabel";
            this.StoppingLabel.Size = new Size(164, 12);
            this.StoppingLabel.TabIndex = 5;
            this.StoppingLabel.Text = "オートサーフィンを停止しています。";
            this.StoppingLabel.Visible = false;
            // 
            // AutoSurfingDialog
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.StopButton;
            this.ClientSize = new Size(192, 75);
            this.Controls.Add(this.StoppingLabel);
            this.Controls.Add(this.StopButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.IconImage = (Image)resources.GetObject("$this.IconImage");
            this.Name = "AutoSurfingDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "オートサーフィン";
            this.Controls.SetChildIndex(this.StopButton, 0);
            this.Controls.SetChildIndex(this.StoppingLabel, 0);
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion


        #region 内部プロセス

        #region AutoSurfingWorker_DoWork メソッド

        /// <summary>
        /// Runs on the worker thread and touches the grid only through Invoke. Only
        /// CancellationPending ends the outer loop. m_stopClicked merely cuts an item's steps
        /// short, so a stop takes effect once OnFormClosing calls CancelAsync.
        /// </summary>
        private void AutoSurfingWorker_DoWork(Object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            System.ComponentModel.BackgroundWorker bgWorker = (System.ComponentModel.BackgroundWorker)sender;

            AutoSurfingWorkerArgs args = (AutoSurfingWorkerArgs)e.Argument;

            GridView3DTableGroupList tableGroupList = args.TableGroupList;
            GridView3DTable table;
            ISearchCondition searchCondition = args.SearchCondition;

            bool stopCondition;
            List<GridView3DItem> sortedItems;
            GridView3DItem item;

            bool isSearchedTable = false;

            while (!bgWorker.CancellationPending)
            {
                foreach (GridView3DTableGroup tableGroup in tableGroupList.Items)
                {
                    foreach (GridView3DTable tableInGroup in tableGroup.Items)
                    {
                        // On the first pass, tables before StartTable are skipped. isSearchedTable
                        // stays true afterwards, so later passes cover every table from the first
                        // one.
                        if (!isSearchedTable && !tableInGroup.Equals(args.StartTable)) continue;

                        isSearchedTable = true;
                        table = tableInGroup;
                        
                        // Sorts a copy so the table's own item order is left untouched.
                        sortedItems = new List<GridView3DItem>();
                        sortedItems.AddRange(table.Items);
                        sortedItems.Sort(CompareGridView3DItem);

                        foreach (GridView3DItem sortedItem in sortedItems)
                        {
                            item = sortedItem;
                            stopCondition = true;

                            if (searchCondition != null)
                            {
                                stopCondition = searchCondition.Satisfy(item.MediaObject);
                            }

                            if (stopCondition)
                            {
                                // Blocks until all five steps have run, or until a stop cuts them
                                // short.
                                InvokeBrowseItem(item, bgWorker);

                                // A 200 ms pause after each browsed item; items that do not match
                                // are passed over without a pause.
                                Thread.Sleep(200);
                            }

                            // These checks, repeated at each loop level, carry a cancel out of all
                            // three nested loops.
                            if (bgWorker.CancellationPending) break;
                        }

                        if (bgWorker.CancellationPending) break;
                    }

                    if (bgWorker.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }
                }

                if (!bgWorker.CancellationPending)
                {
                    // Brings table 0 to the front before the next pass starts from the first
                    // table.
                    Invoke(m_jumpToFirstTableInvoker);
                }
            }

            // The while loop only exits once cancellation is pending, so a worker that ends
            // without throwing always reports Cancelled to RunWorkerCompleted.
            e.Cancel = true;
        }

        #endregion

        #region AutoSurfingWorker_ProgressChanged メソッド

        private void AutoSurfingWorker_ProgressChanged(Object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
        }

        #endregion

        #region AutoSurfingWorker_RunWorkerCompleted メソッド

        /// <summary>
        /// Runs on the UI thread after the worker ends. The cleanup block and the close run whether
        /// or not the worker reported a cancel.
        /// </summary>
        private void AutoSurfingWorker_RunWorkerCompleted(Object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            
            // After a cancel, an item left magnified or zoomed in mid-browse is put back first,
            // using the popup or zoom path it was shown with; then the saved view is restored.
            if (e.Cancelled)
            {
                // m_browsingItem is non-null when BrowseItem2 ran but BrowseItem4 did not, for
                // example after a stop during the hold.
                GridView3DItem browsingItem = m_browsingItem;
                if (browsingItem != null)
                {
                    if (m_serviceHasPopupWindow)
                    {
                        ServiceManager.Services.SelectedItem.CloseAutoSurfingPopupWindow();
                        m_targetGridView.Controller.ResetItemMagnification(m_browsingItem);
                        m_browsingItem.MediaObject.HideCaption = false;
                        m_targetGridView.Camera.Update();
                    }
                    else
                    {

                        m_targetGridView.Controller.ZoomOutFromItem(browsingItem);
                    }
                }
            }

            {
                foreach (MediaObjectBase objBase in ServiceManager.Services.SelectedItem.ObjectLibrary.SelectedObjectSet)
                {
                    objBase.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
                }

                ServiceManager.Services.SelectedItem.ObjectLibrary.ClearSelectedObjectSet();

                // Puts back the camera and view state captured in OnLoad.
                m_targetGridView.Controller.Restore(m_gridViewRestoreData);
            }

            // Must precede Close, otherwise OnFormClosing would cancel this close as a user close.
            m_canClose = true;

            m_targetGridView.SelectObjectOnCursorMove = true; 

            Close();
        }

        #endregion

        #region InvokeBrowseItem メソッド
        /// <summary>
        /// Runs the five steps in order, each synchronously on the UI thread. A stop or cancel seen
        /// between steps skips the remaining ones; a stop after step 2 leaves m_browsingItem set
        /// for RunWorkerCompleted to undo.
        /// </summary>
        private void InvokeBrowseItem(GridView3DItem item, System.ComponentModel.BackgroundWorker worker)
        {
            Invoke(m_broseItemAction0, new Object[] { item });

            if (Thread.VolatileRead(ref m_stopClicked) == 1) return;
            if (worker.CancellationPending) return;

            Invoke(m_broseItemAction1, new Object[] { item });

            if (Thread.VolatileRead(ref m_stopClicked) == 1) return;
            if (worker.CancellationPending) return;

            Invoke(m_broseItemAction2, new Object[] { item });

            if (Thread.VolatileRead(ref m_stopClicked) == 1) return;
            if (worker.CancellationPending) return;

            Invoke(m_broseItemAction3, new Object[] { item });

            if (Thread.VolatileRead(ref m_stopClicked) == 1) return;
            if (worker.CancellationPending) return;

            Invoke(m_broseItemAction4, new Object[] { item });

            if (Thread.VolatileRead(ref m_stopClicked) == 1) return;
            if (worker.CancellationPending) return;
        }


        /// <summary>
        /// Scrolls in depth one table at a time until the front table's group index matches the
        /// item's table. Example: front 2, owner 5 gives direction +1 and three ScrollZ calls.
        /// </summary>
        private void BrowseItem0(GridView3DItem item)
        {
            if (!m_targetGridView.Controller.FrontTable.Equals(item.OwnerTable))
            {
                Int32 frontTableGroupListIndex = m_targetGridView.Controller.FrontTable.GroupListIndex;
                Int32 ownerTableGroupListIndex = item.OwnerTable.GroupListIndex;
                Int32 scrollDirection = Math.Sign(ownerTableGroupListIndex - frontTableGroupListIndex);

                // If the front table differs but has the same group index, no scrolling happens.
                if (frontTableGroupListIndex != ownerTableGroupListIndex)
                {
                    do
                    {
                        m_targetGridView.Controller.ScrollZ(scrollDirection);
                        frontTableGroupListIndex += scrollDirection;

                        // Pumps messages after each scroll so every step is drawn and the Stop
                        // button stays responsive.
                        Application.DoEvents();

                    } while ((Thread.VolatileRead(ref m_stopClicked) != 1) &&
                        (!AutoSurfingWorker.CancellationPending) &&
                        (frontTableGroupListIndex != ownerTableGroupListIndex));
                }
           }

            // WM_PAINTメッセージが何度も送られないように、
            // イベントメッセージキューにWM_PAINTメッセージが溜まるまで
            // 処理を中断します。
            Application.DoEvents();
        }

        // Invoke中に呼ばれるメソッドが増えた場合は、m_browseItemActionを増やして下さい。

        private void BrowseItem1(GridView3DItem item)
        {
            // Brings the item into view within the table that is now at the front.
            m_targetGridView.Controller.ScrollToItem(item);
            Application.DoEvents();
        }

        private void BrowseItem2(GridView3DItem item)
        {
            // Popup path: hides the caption, magnifies the item and shows the service popup. The
            // dialog is then reactivated so it stays on top and keeps Esc.
            if (m_serviceHasPopupWindow)
            {
                item.MediaObject.HideCaption = true;
                m_targetGridView.Controller.MagnifyItem(item, m_itemMagnificationRatio);
                ServiceManager.Services.SelectedItem.ShowAutoSurfingPopupWindow(item, m_itemMagnificationSize, m_popupWindowLocation, m_popupWindowOwner, m_itemMagnificationRatio);

                Activate();
                this.BringToFront();
            }
            else 
            {
                m_targetGridView.Controller.ZoomToItem(item, m_itemMagnificationRatio);
            }

            Application.DoEvents();
            // Set only after the item is shown, so RunWorkerCompleted knows which item to reset.
            m_browsingItem = item;
        }

        /// <summary>
        /// Holds the item for up to 4 x 500 ms = 2 s while pumping messages. The hold ends after
        /// the first 500 ms slice in which a stop or cancel is seen.
        /// </summary>
        private void BrowseItem3(GridView3DItem item)
        {
            Int32 sleepCount = 0;
            do
            {
                Thread.Sleep(500);

                Application.DoEvents();

                if ((Thread.VolatileRead(ref m_stopClicked) == 1) ||
                    (AutoSurfingWorker.CancellationPending)) break;

                sleepCount++;

            } while (sleepCount < 4);
        }

        /// <summary>
        /// Reverses BrowseItem2 along the same path, chosen by m_serviceHasPopupWindow, then clears
        /// m_browsingItem.
        /// </summary>
        private void BrowseItem4(GridView3DItem item)
        {
            if (m_serviceHasPopupWindow)
            {
                ServiceManager.Services.SelectedItem.CloseAutoSurfingPopupWindow();
                m_targetGridView.Controller.ResetItemMagnification(item);
                item.MediaObject.HideCaption = false;
                m_targetGridView.Camera.Update();
            }
            else
            {
                m_targetGridView.Controller.ZoomOutFromItem(item);
            }
            
            Application.DoEvents();
            m_browsingItem = null;
        }

        private void JumpToFirstTable()
        {
            m_targetGridView.Controller.BringTableToFront(0);
        }

        #endregion

        #region StopButton_Click メソッド

        /// <summary>
        /// Only flags the stop and swaps the button for the label; the worker itself is cancelled
        /// from OnFormClosing.
        /// </summary>
        private void StopButton_Click(Object sender, System.EventArgs e)
        {
            Thread.VolatileWrite(ref m_stopClicked, 1);

            StopButton.Visible = false;
            StoppingLabel.Visible = true;
        }

        #endregion
        #endregion


        #region その他のメソッド

        /// <summary>
        /// Orders items row by row: by Y first, then by X. Example: (X 3, Y 1) against (X 0, Y 2)
        /// gives 1-2 = -1, so the first item comes first.
        /// </summary>
        private static Int32 CompareGridView3DItem(GridView3DItem x, GridView3DItem y)
        {
            if (x.PhysicalPosition.Y != y.PhysicalPosition.Y)
            {
                return x.PhysicalPosition.Y - y.PhysicalPosition.Y;
            }

            return x.PhysicalPosition.X - y.PhysicalPosition.X;

        }

        #endregion


        #region フィールド

        private System.ComponentModel.BackgroundWorker AutoSurfingWorker;
        private StateImageButton StopButton;
        private Label StoppingLabel;
        private System.ComponentModel.Container components;

        private GridView3D m_targetGridView;
        private ISearchCondition m_searchCondition;
        /// <summary>
        /// Captured in OnLoad and restored in RunWorkerCompleted.
        /// </summary>
        private GridView3DState m_gridViewRestoreData;

        private Boolean m_canClose;

        /// <summary>
        /// 0 while running, 1 once a stop is requested. It is written on the UI thread and read
        /// both inside Invoke'd steps and on the worker thread, so all access uses VolatileRead and
        /// VolatileWrite.
        /// </summary>
        private Int32 m_stopClicked;

        // 自動で検索している間のGridView3Dを操作中の場合にサーフィンを終了できないバグ対策用
        private GridView3DItem m_browsingItem;

        private ServiceManager m_serviceManager;

        /// <summary>
        /// Invoked in numeric order by InvokeBrowseItem, one per browse step.
        /// </summary>
        private Action<GridView3DItem> m_broseItemAction0;
        private Action<GridView3DItem> m_broseItemAction1;
        private Action<GridView3DItem> m_broseItemAction2;
        private Action<GridView3DItem> m_broseItemAction3;
        private Action<GridView3DItem> m_broseItemAction4;

        private MethodInvoker m_jumpToFirstTableInvoker;

        /// <summary>
        /// Screensaver state saved in OnLoad and written back by every pass through OnFormClosing.
        /// </summary>
        private UInt32 m_screenSaverActive;
        /// <summary>
        /// Decided in OnLoad. It selects popup magnification or camera zoom in BrowseItem2,
        /// BrowseItem4 and RunWorkerCompleted.
        /// </summary>
        private Boolean m_serviceHasPopupWindow;
        private Double m_itemMagnificationRatio;
        /// <summary>
        /// Magnified size, popup location and owner are computed only when the service has a popup
        /// window.
        /// </summary>
        private Size m_itemMagnificationSize;
        private Point m_popupWindowLocation;
        private Form m_popupWindowOwner;


        #endregion
    }
}
