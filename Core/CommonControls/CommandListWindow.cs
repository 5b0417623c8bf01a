/*
 * Shows a sub-window that lists the media objects registered as command targets for the selected
 * service, with a panel of buttons that run that service's commands on the checked targets.
 * SetService ties the window to a service: it saves the outgoing service's window placement,
 * restores the incoming one's, and rebuilds both the button panel and the list view, each of which
 * is skipped when its Tag already holds that service. ServiceManager events for registration and
 * unregistration feed UpdateCommandTargetListView. That method keeps m_objectItemDictionary and
 * the list view in step, and check marks are mirrored into the service's CommandTargets. Drag and
 * drop serves three cases: dropping objects from outside registers them, dragging rows inside the
 * list reorders the targets, and a timer scrolls the list while the pointer rests near its top or
 * bottom edge. The first column header is owner drawn with a check box that checks or unchecks
 * every row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using System.Windows.Forms.VisualStyles;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	/// <summary>
	/// コマンドトレイウィンドウです。
	/// </summary>
	public class CommandListWindow : SubWindowBase
	{
		/// <summary>
		/// コマンドボタンのサイズ
		/// </summary>
		private static readonly Size s_commandButtonSize = new Size(188, 40);
		/// <summary>
		/// チェックボックス描画矩形の左マージン
		/// </summary>
		private static readonly int s_checkBoxMarginLeft = 2;
		/// <summary>
		/// チェックボックス描画矩形の右マージン
		/// </summary>
		private static readonly int s_checkBoxMarginRight = 2;

		#region フィールド

		/// <summary>
		/// ビュー用の分割コンテナ
		/// </summary>
		private SplitContainer ViewSplitContainer;
		/// <summary>
		/// コマンドトレイのリストビュー
		/// </summary>
		private ListView CommandTargetListView = null;
		/// <summary>
		/// サービスマネージャー
		/// </summary>
		private ServiceManager ServiceManager = null;

		/// <summary>
		/// ドラッグアンドドロップによって表示を変更する際に使用するタイマー
		/// </summary>
		private System.Windows.Forms.Timer ListViewScrollTimer = null;
		/// <summary>
		/// 登録項目数値ラベル
		/// </summary>
		private Label ItemCountValueLabel;
		/// <summary>
		/// 登録項目数ラベル
		/// </summary>
		private Label ItemCountLabel;
		/// <summary>
		/// 選択項目数値ラベル
		/// </summary>
		private Label CheckedItemCountValueLabel;
		/// <summary>
		/// 選択項目数ラベル
		/// </summary>
		private Label CheckedItemCountLabel;
		/// <summary>
		/// ナビゲーションボタンフローレイアウトパネル
		/// </summary>
		private FlowLayoutPanel CommandButtonFlowLayoutPanel = null;
		/// <summary>
		/// 説明文表示用ツールチップ
		/// </summary>
		private ToolTip DescriptionToolTip = null;
		/// <summary>
		/// コマンドを実行対象から削除するボタン
		/// </summary>
		private Button ReleaseCommandButton;
		/// <summary>
		/// サムネイルリスト
		/// </summary>
		private ImageList ThumbnailImageList;

		/// <summary>
		/// オブジェクトとリストビューアイテムを関連付けている辞書
		/// </summary>
		private Dictionary<MediaObjectBase, ListViewItem> m_objectItemDictionary;
		/// <summary>
		/// スレッド同期用のロックオブジェクト
		/// </summary>
		private object m_syncObj;
		/// <summary>
		/// オーナー
		/// </summary>
		private Form m_owner;
		/// <summary>
		/// リストビューヘッダーの高さ
		/// </summary>
		private int m_listViewHeaderHeight;
		/// <summary>
		/// チェックボックス描画矩形
		/// </summary>
		private Rectangle m_checkBoxRect;
		/// <summary>
		/// 現在のリストビュー表示行インデックス
		/// </summary>
		private int m_listViewCurrentScrollingIndex;
		/// <summary>
		/// リストビューに表示しているスクロールの方向
		/// </summary>
		private int m_listViewScrollingDirection;
		/// <summary>
		/// カレントサービス
		/// </summary>
		private ServiceBase m_currentService;
		/// <summary>
		/// 実行対象から削除する機能の説明
		/// </summary>
		private string m_releaseCommandDescription;

		#region Designer

		/// <summary>
		/// デザイナ用の必要な変数
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion Designer

		#endregion フィールド

		#region コンストラクタ

		/// <summary>
		/// オーナーを指定して<see cref="CommandListWindow"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="owner">所有者</param>
		public CommandListWindow(Form owner)
		{
			// ret only becomes true once every step has finished, so the finally block can tell a
			// failed construction from a normal one.
			bool ret = false;
			try
			{
				InitializeComponent();
				m_owner = owner;
				m_syncObj = new object();

				ret = true;
			}
			finally
			{
				if (!ret)
				{
					// If InitializeComponent throws, the half-built form is disposed before the
					// exception leaves the constructor.
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// <see cref="CommandListWindow"/> クラスの新しいインスタンスを初期化します。
		/// </summary>
		public CommandListWindow()
		{
			// Works like the owner constructor, except that m_owner is left null.
			bool ret = false;
			try
			{
				InitializeComponent();
				m_syncObj = new object();

				ret = true;
			}
			finally
			{
				if (!ret)
				{
					base.Dispose(true);
				}
			}
		}

		#endregion コンストラクタ

		#region メソッド

		/// <summary>
		/// 指定したコマンドをボタンで選択した状態にします。
		/// </summary>
		/// <param name="command">選択するコマンド</param>
		public void SelectCommand(CommandBase command)
		{
			// Selects the first button whose Tag equals the command; if no button matches, nothing
			// happens and no error is raised.
			bool matched = true;
			if (command == null)
			{
				throw new ArgumentNullException("command");
			}
			// Only buttons built by SetServiceToCommandButtonPanel carry a command in Tag, so this
			// search covers the current service's commands.
			foreach (Control control in CommandButtonFlowLayoutPanel.Controls)
			{
				if (command.Equals(control.Tag) == matched)
				{
					control.Select();
					break;
				}
			}
		}

		/// <summary>
		/// アイテムの表示文字列を更新します。
		/// </summary>
		public void UpdateListViewItemText()
		{
			// m_objectItemDictionary is created in OnLoad, so this method and
			// UpdateListViewItemImageList need the window to have loaded first.
			try
			{
				Monitor.Enter(this.m_syncObj);
				foreach (KeyValuePair<MediaObjectBase, ListViewItem> pair in this.m_objectItemDictionary)
				{
					// The selected service's item manager rewrites each item's text from its
					// object, so the list reflects the current state of every registered object.
					ServiceManager.Services.SelectedItem.CommandListItemManager.UpdateListViewItemText(pair.Key, pair.Value);
				}

				// 画面再描画
				CommandTargetListView.Invalidate();
				// Invalidate only marks the control dirty; Update paints it at once, so the new
				// text shows before this call returns.
				CommandTargetListView.Update();
			}
			finally
			{
				Monitor.Exit(this.m_syncObj);
			}
		}

		/// <summary>
		/// アイテムのイメージを更新します。
		/// </summary>
		public void UpdateListViewItemImageList()
		{
			try
			{
				Monitor.Enter(this.m_syncObj);
				foreach (KeyValuePair<MediaObjectBase, ListViewItem> pair in this.m_objectItemDictionary)
				{
					// Objects with no thumbnail, or with ThumbnailImageData.Null, keep their
					// present image instead of being passed to the manager.
					if(pair.Key.ThumbnailImage != null && !pair.Key.ThumbnailImage.Equals(ThumbnailImageData.Null))
					{
						ServiceManager.Services.SelectedItem.CommandListItemManager.UpdateListViewItemImage(pair.Key, pair.Value, ThumbnailImageList);
					}
				}

				// 画面再描画
				CommandTargetListView.Invalidate();
				CommandTargetListView.Update();
			}
			finally
			{
				Monitor.Exit(this.m_syncObj);
			}
		}

		#endregion メソッド

		#region イベントハンドル

		/// <summary>
		/// 表示モードが変更された時に発生します。
		/// </summary>
		public event System.EventHandler WindowModeChanged;

		#endregion イベントハンドル

		#region イベントハンドルメソッド

		#region WindowModeChanged

		/// <summary>
		/// <see cref="WindowModeChanged"/> イベントを発生させます。
		/// </summary>
		/// <param name="e">発生したイベントに関するデータを含む EventArgs。</param>
		protected virtual void OnWindowModeChanged(EventArgs e)
		{
			// The delegate is copied to a local so that a handler removed between the null check
			// and the call cannot cause a null invocation.
			EventHandler handler = WindowModeChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}
		#endregion

		#region Form レベルイベント

		#region OnLoad

		/// <summary>
		/// ウィンドウ読み込み時に発生するイベントです。
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			// The dictionary is built before SetService runs, because SetServiceToListView clears
			// it and AddTargetListViewItem fills it.
			CommandListWindowResources resources = null;
			// リストビューに関連付けするアイテムの辞書
			this.m_objectItemDictionary = new Dictionary<MediaObjectBase, ListViewItem>();
			bool ret = false;
			try
			{
				resources = new CommandListWindowResources();
				// Resetting the rectangle makes the next header paint measure the check box glyph
				// again.
				m_checkBoxRect = Rectangle.Empty;

				// Binds the window to whatever service is selected when it loads; the Started
				// handler does the same later if the manager starts afterwards.
				SetService(ServiceManager.Services.SelectedItem);

				this.MinimizeBox = true;
				// One image for each button state (pushed, hovered, normal) replaces the base
				// window's minimize button look.
				Dictionary<StateImageButtonState, Image> dic = new Dictionary<StateImageButtonState, Image>();
				Image pressedImage = (Image)resources.GetObject("subw-minw_dw");
				dic.Add(StateImageButtonState.Pushed, pressedImage);
				Image mouseOveredImage = (Image)resources.GetObject("subw-minw_mo");
				dic.Add(StateImageButtonState.MouseOn, mouseOveredImage);
				Image image = (Image)resources.GetObject("subw-minw_up");
				dic.Add(StateImageButtonState.Normal, image);
				this.ChangeWindowStateChangeButtonImage(FormWindowState.Minimized, dic, resources.GetString("MinimizeButton.Text"));
				// base.OnLoad runs after the service placement is applied, so Load handlers see
				// the restored size and position.
				base.OnLoad(e);
				ret = true;
			}
			finally
			{
				if (!ret)
				{
					resources.Dispose();
				}
			}
			resources.Dispose();
		}

		#endregion OnLoad

		#region OnFormClosing

		/// <summary>
		/// FormClosingイベント発生時に行う処理を記述します。
		/// </summary>
		/// <param name="e">イベントデータ</param>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// The base handler runs first so that any cancel it sets is honoured before settings
			// are written.
			base.OnFormClosing(e);
			if (e.Cancel == false)
			{
				// クローズ処理
				ICommandListWindowSettings settings;
				// The same saving steps appear in SetService for the outgoing service; here they
				// run for the service the window is bound to when it closes.
				ServiceBase service = m_currentService;
				if (service != null)
				{
					settings = service.CommandListWindowSettings;
					if (settings != null)
					{
						// 通常状態(Normal)ならサイズを保存しておく
						if (this.WindowState == FormWindowState.Normal)
						{
							Point location = this.DesktopLocation;
							settings.CommandListWindowLocation = location;
							Size size = this.Size;
							settings.CommandListWindowSize = size;
						}
						// 表示状態を記憶しておく
						settings.CommandListWindowState = this.WindowState;
						// A minimized state is recorded as Normal, so the next restore cannot
						// reopen the window minimized.
						if (settings.CommandListWindowState == FormWindowState.Minimized)
						{
							// 最小化状態を記憶しておかない
							settings.CommandListWindowState = FormWindowState.Normal;
						}
						// The splitter position is stored with the placement so SetService can
						// reapply it when this service is bound again.
						settings.CommandListWindowSplitterDistance = this.ViewSplitContainer.SplitterDistance;
						settings.Save();
					}
					// Column header state is saved whenever the service has an item manager, even
					// when it has no window settings.
					if (m_currentService.CommandListItemManager != null)
					{
						m_currentService.CommandListItemManager.SaveHeaderState();
					}
				}
			}
		}

		#endregion OnFormClosing

		/// <summary>
		/// <see cref="SubWindowBase.WindowStateChanging"/> イベントを発生させます。
		/// </summary>
		/// <param name="e">イベントデータを格納している<see cref="WindowStateChangingEventArgs"/>。
		/// Cancel プロパティを設定することで、
		/// 状態の変更を中断して<see cref="System.Windows.Forms.Form.Show"/> メソッドから制御を戻すことができます。</param>
		protected override void OnWindowStateChanging(WindowStateChangingEventArgs e)
		{
			// Minimizing raises WindowModeChanged; the state change itself goes ahead, since
			// e.Cancel is never set.
			if (e.NewState == FormWindowState.Minimized)
			{
				OnWindowModeChanged(EventArgs.Empty);
			}
		}

		#region OnDragEnter

		/// <summary>
		/// フォームにコントロールがドラッグされたときに発生します。
		/// </summary>
		/// <param name="drgevent"></param>
		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			// Only a ReadOnlyCollection of MediaObjectBase is accepted; any other data format gets
			// no drop effect.
			if (drgevent.Data.GetDataPresent(typeof(ReadOnlyCollection<MediaObjectBase>)) == true)
			{
				// The effect starts at None and becomes Copy as soon as one object in the
				// collection is supported by the selected service.
				drgevent.Effect = DragDropEffects.None;
				ReadOnlyCollection<MediaObjectBase> objectCollection = drgevent.Data.GetData(typeof(ReadOnlyCollection<MediaObjectBase>)) as ReadOnlyCollection<MediaObjectBase>;
				ServiceBase service = ServiceManager.Services.SelectedItem;
				// ドロップされようとしているデータがコマンドやフィルタの実行対象であるかどうか
				foreach (MediaObjectBase target in objectCollection)
				{
					if (service.IsSupportedObjectType(target) == true)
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

		#endregion // OnDragEnter

		#region OnDragDrop

		/// <summary>
		/// ドラッグアンドドロップ操作が完了すると発生します。
		/// </summary>
		/// <param name="drgevent"></param>
		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			// Every object in the dropped collection is passed to Register, not only the ones that
			// made DragEnter allow the drop.
			ReadOnlyCollection<MediaObjectBase> objectCollection = drgevent.Data.GetData(typeof(ReadOnlyCollection<MediaObjectBase>)) as ReadOnlyCollection<MediaObjectBase>;
			ServiceManager.Services.SelectedItem.CommandTargets.Register(objectCollection);
		}

		#endregion // OnDragDrop

		#endregion Form レベルイベント

		#region ServiceBase レベルイベント

		#region SetService

		/// <summary>
		/// 指定したサービスにこのフォームが対応するよう設定を行います。
		/// </summary>
		/// <param name="service">対応させるサービス</param>
		private void SetService(ServiceBase service)
		{
			// The order matters: the outgoing service's placement is captured before
			// m_currentService changes, and the incoming one's is applied after.
			ICommandListWindowSettings settings;
			ServiceBase currentService = m_currentService;
			if (currentService != null)
			{
				// Location and size are taken only in the Normal state, because a maximized or
				// minimized window reports bounds that should not be restored later.
				settings = currentService.CommandListWindowSettings;
				if (settings != null)
				{
					//通常状態(Normal)ならサイズを保存しておく
					if (this.WindowState == FormWindowState.Normal)
					{
						Point location = this.DesktopLocation;
						settings.CommandListWindowLocation = location;
						Size size = this.Size;
						settings.CommandListWindowSize = size;
					}
					// 表示状態を記憶しておく
					settings.CommandListWindowState = this.WindowState;
					if (settings.CommandListWindowState == FormWindowState.Minimized)
					{
						// 最小化状態を記憶しておかない
						settings.CommandListWindowState = FormWindowState.Normal;
					}
					settings.CommandListWindowSplitterDistance = this.ViewSplitContainer.SplitterDistance;
					settings.Save();
				}
				if (m_currentService.CommandListItemManager != null)
				{
					m_currentService.CommandListItemManager.SaveHeaderState();
				}
			}
			// From here on, OnFormClosing and later SetService calls save placement under the new
			// service.
			m_currentService = service;
			if (service != null)
			{
				settings = service.CommandListWindowSettings;
				if (settings != null)
				{
					// A stored location equal to InvalidCommandListWindowLocation stands for "no
					// saved position", which triggers the centring below.
					Point location = settings.CommandListWindowLocation;
					// 初期位置（ホーム）の位置を指定する場合は初期位置に移動する。
					if (location == settings.InvalidCommandListWindowLocation)
					{
						// Centring example: a working area of 1920 by 1040 and a stored size of
						// 600 by 400 give X = (1920 - 600) / 2 = 660 and Y = (1040 - 400) / 2 =
						// 320.
						Rectangle displayRect = Screen.FromControl(this).WorkingArea; //スクリーン全体の大きさ
						location.X = (displayRect.Width - settings.CommandListWindowSize.Width) / 2;
						location.Y = (displayRect.Height - settings.CommandListWindowSize.Height) / 2;
					}
					// 負の数で画面幅の半分以上を行った場合
					if (location.X < (-1) * settings.CommandListWindowSize.Width / 2)
					{
						location.X = (-1) * settings.CommandListWindowSize.Width / 2;
					}
					// 画面幅 - 正の数で画面幅の半分以上を行った場合
					if (location.X > (Screen.FromControl(this).WorkingArea.Width - (settings.CommandListWindowSize.Width / 2)))
					{
						location.X = (Screen.FromControl(this).WorkingArea.Width - (settings.CommandListWindowSize.Width / 2));
					}

					//Y座標が負の数になった場合
					if (location.Y < 0)
					{
						location.Y = 0;
					}
					//画面サイズの半分まできた場合
					if (location.Y > (Screen.FromControl(this).WorkingArea.Height - (settings.CommandListWindowSize.Height / 2)))
					{
						location.Y = (Screen.FromControl(this).WorkingArea.Height - (settings.CommandListWindowSize.Height / 2));
					}
					// After the clamps, X lies between minus half the width and the working width
					// less half the width, and Y between 0 and the working height less half the
					// height; with a 600-wide window on a 1920 area, X stays within -300 to 1620,
					// so at least half the window stays on screen.
					DesktopLocation = location;
					Size = settings.CommandListWindowSize;
					// WindowState is set after Size, so a stored Normal size is in place before
					// any maximized state is applied.
					this.WindowState = settings.CommandListWindowState;
					// The saved splitter distance is applied last, after the window has taken its
					// restored size.
					this.ViewSplitContainer.SplitterDistance = settings.CommandListWindowSplitterDistance;
				}
			}
			if (service != null)
			{
				// The panels are rebuilt only for a non-null service; with null, m_currentService
				// is cleared and the old buttons and items stay as they are.
				this.SetServiceToCommandButtonPanel(service);
				this.SetServiceToListView(service);
			}
		}

		/// <summary>
		/// サービスの管理しているコマンドを追加する。
		/// </summary>
		/// <param name="service">対応させるサービス</param>
		private void SetServiceToCommandButtonPanel(ServiceBase service)
		{
			// The panel Tag records which service its buttons were built for, so repeated calls
			// for the same service keep the existing buttons.
			bool matched = true;
			// コマンドボタンにサービスが設定されていない場合
			if (service.Equals(this.CommandButtonFlowLayoutPanel.Tag) != matched)
			{
				// The Tag is set before the buttons are built, so a new service is recorded even
				// if building stops with an exception.
				CommandButtonFlowLayoutPanel.Tag = service;
				CommandButtonFlowLayoutPanel.Controls.Clear();
				// 右クリックでコマンドの選択とコマンドヘルプを開く
				if (CommandButtonFlowLayoutPanel.ContextMenuStrip == null)
				{
					// The context menu is created once and added to components, so it is disposed
					// with the form; later rebuilds reuse it.
					CommandButtonFlowLayoutPanel.ContextMenuStrip = new ContextMenuStrip(this.components);
					using (CommandListWindowResources resources = new CommandListWindowResources())
					{
						CommandButtonFlowLayoutPanel.ContextMenuStrip.Items.Add(resources.GetString("SelectCommandMenuItem.Text"), null, SelectCommandMenuItem_Click);
						CommandButtonFlowLayoutPanel.ContextMenuStrip.Items.Add(resources.GetString("CommandHelpMenuItem.Text"), null, CommandHelpMenuItem_Click);
					}
				}
				// Tooltips from the previous service's buttons are removed before new ones are
				// set, since the old buttons are being discarded.
				DescriptionToolTip.RemoveAll();
				// サービスのコマンドを追加
				foreach (CommandBase command in service.Commands.Items)
				{
					// ナビゲーションボタンを作成
					StateImageButton button = new StateImageButton();
					if(command.IconImage != null)
					{
						// Each button receives its own Bitmap copy of the command icon rather than
						// sharing the command's Image object.
						button.Image = new Bitmap(command.IconImage);
					}
					button.UseVisualStyleBackColor = true;
					button.Size = s_commandButtonSize;

					button.TextImageRelation = TextImageRelation.ImageBeforeText;
					button.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
					button.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;

					// 実体となるコマンドをボタン自体に記憶する。
					button.Tag = command;
					// Commands without an icon get a button with text only; the Tag holds the
					// command so ExecuteButton_Click can find it again.
					button.Text = command.DisplayName;
					// ボタンがクリックされたときのイベントハンドラを登録
					button.Click += new EventHandler(ExecuteButton_Click);
					// Every button shares the panel's menu, so right-clicking a button opens the
					// same select-command and help items.
					button.ContextMenuStrip = CommandButtonFlowLayoutPanel.ContextMenuStrip;
					// ボタンをパネルに追加
					CommandButtonFlowLayoutPanel.Controls.Add(button);
					// ボタンの説明を設定
					DescriptionToolTip.SetToolTip(button, command.Description);
				}
			}
		}

		/// <summary>
		/// サービスにリストビューを対応させる。
		/// </summary>
		/// <param name="service">対応させるサービス</param>
		private void SetServiceToListView(ServiceBase service)
		{
			// Like the button panel, the list view is rebuilt only when its Tag does not already
			// hold this service.
			bool matched = true;
			// リストビューにサービスが設定されていない場合
			if (service.Equals(this.CommandTargetListView.Tag) != matched)
			{
				// The list view, the dictionary and the thumbnail list are all reset together, so
				// no item or image from the previous service survives.
				this.CommandTargetListView.Tag = service;

				// 現在の情報をクリア
				m_objectItemDictionary.Clear();
				// ListView.Clear removes the columns as well as the items, which is why the
				// headers are added again just below.
				CommandTargetListView.Clear();
				ThumbnailImageList.Images.Clear();

				// ヘッダー(列)を追加
				foreach (ColumnHeader header in service.CommandListItemManager.Headers)
				{
					// The ColumnHeader objects come from the service's item manager, so column
					// order and widths follow that manager.
					CommandTargetListView.Columns.Add(header);
				}

				// アイテムを追加
				foreach (MediaObjectBase target in service.CommandTargets.Targets)
				{
					// Items are added in the order CommandTargets.Targets lists them, which is
					// also the order that drag reordering and sorting change.
					AddTargetListViewItem(target);
				}
				// Both count labels are refreshed once, after the whole list has been filled.
				this.UpdateItemCount();
				this.UpdateCheckedItemCount();
			}
		}

		#endregion SetService

		#region UpdateCommandTargetListView

		/// <summary>
		/// マネージャに登録されているコマンド対象オブジェクトの情報をフォームに反映させる。
		/// </summary>
		/// <param name="added">リストビューに追加対象のオブジェクト一覧</param>
		/// <param name="removed">リストビューから除外対象のオブジェクト一覧</param>
		private void UpdateCommandTargetListView(IEnumerable<MediaObjectBase> added, IEnumerable<MediaObjectBase> removed)
		{
			// 削除対象があるか
			if (removed != null)
			{
				// Removal runs under m_syncObj, the same lock that AddTargetListViewItem and the
				// update methods take.
				try
				{
					Monitor.Enter(this.m_syncObj);
					// リストビューから項目を削除
					foreach (MediaObjectBase removedItem in removed)
					{
						// Each removed object must already be in m_objectItemDictionary; an
						// unknown object makes the indexer throw KeyNotFoundException.
						CommandTargetListView.Items.Remove(m_objectItemDictionary[removedItem]);
						m_objectItemDictionary.Remove(removedItem);
					}
					this.UpdateItemCount();
					this.UpdateCheckedItemCount();
				}
				finally
				{
					Monitor.Exit(this.m_syncObj);
				}
			}
			// 追加対象があるか
			if (added != null)
			{
				// リストビューへ項目を追加
				foreach (MediaObjectBase addedItem in added)
				{
					// Each added object takes the lock on its own inside AddTargetListViewItem,
					// and objects already shown are not duplicated.
					AddTargetListViewItem(addedItem);
				}
				this.UpdateItemCount();
				this.UpdateCheckedItemCount();
			}
		}

		#endregion UpdateCommandTargetListView

		#region AddTargetListViewItem

		/// <summary>
		/// コマンド対象オブジェクトに関連付けされたアイテムをリストビューに追加する。
		/// </summary>
		/// <param name="target">対象のオブジェクト</param>
		private void AddTargetListViewItem(MediaObjectBase target)
		{
			// A null target is ignored without any change to the list.
			if (target != null)
			{
				try
				{
					Monitor.Enter(this.m_syncObj);
					ListViewItem item;

					// 追加されたオブジェクトに関連付けされたリストビューアイテムを取得
					if (m_objectItemDictionary.ContainsKey(target))
					{
						// An object already known keeps its existing ListViewItem, so its text,
						// image and position are reused instead of created again.
						item = m_objectItemDictionary[target];
					}
					else
					{
						// リストビューアイテムを生成
						item = ServiceManager.Services.SelectedItem.CommandListItemManager.CreateListViewItem(target, ThumbnailImageList);
						item.Tag = target;
						m_objectItemDictionary[target] = item;
					}
					// The check mark is set from CommandTargets.IsSelected every time, so
					// re-adding an item brings its check box back in line with the model.
					item.Checked = ServiceManager.Services.SelectedItem.CommandTargets.IsSelected(target);
					// The Contains check lets this method be called for objects whose item is
					// already in the list, as the rebuild loops do.
					if (!CommandTargetListView.Items.Contains(item))
					{
						// コマンド対象リストビューへ追加
						CommandTargetListView.Items.Add(item);
					}
				}
				finally
				{
					Monitor.Exit(this.m_syncObj);
				}
			}
		}

		#endregion AddTargetListViewItem

		#region ExecuteCommand

		/// <summary>
		/// 指定したコマンドを実行します。
		/// </summary>
		/// <param name="command">実行するコマンド</param>
		private void ExecuteCommand(CommandBase command)
		{
			// A null command does nothing, so a button with a Tag that is not a CommandBase is
			// ignored quietly.
			CommandListWindowResources resources = null;
			if (command != null)
			{
				CommandTargets targets = ServiceManager.Services.SelectedItem.CommandTargets;
				// With no checked targets, a message is shown and the command is not called.
				if (targets.SelectedTargets.Count <= 0)
				{
					// 実行対象が1つも無い場合
					using (resources = new CommandListWindowResources())
					{
						MessageBox.Show(
							resources.GetString("NoTargetMessage"),
							resources.GetString("MessageTitle"));
					}
				}
				else
				{
					// 実行対象がある場合 (コマンドの誤りはメッセージで知らせる)
					command.ExecutionErrorOccurred += Command_ExecutionErrorOccurred;
					// The error handler is attached only while Execute runs, so errors raised by
					// this command during this call show a message box.
					try
					{
						command.Execute(targets);
					}
					finally
					{
						// Detaching in finally keeps handlers from piling up on the command when
						// Execute throws or the button is clicked again.
						command.ExecutionErrorOccurred -= Command_ExecutionErrorOccurred;
					}
				}
			}
		}

		#endregion

		#region UnregisterCheckedTargets

		/// <summary>
		/// 選択状態のアイテムを実行対象から除外する。
		/// </summary>
		private void UnregisterCheckedTargets()
		{
			CommandListWindowResources resources = null;
			// Only checked targets are unregistered; a selected but unchecked row stays in the
			// tray.
			ReadOnlyCollection<MediaObjectBase> selTargets = ServiceManager.Services.SelectedItem.CommandTargets.SelectedTargets;
			if (selTargets.Count <= 0)
			{
				using (resources = new CommandListWindowResources())
				{
					MessageBox.Show(
						resources.GetString("NoTargetMessage"),
						resources.GetString("MessageTitle"));
				}
			}
			else
			{
				// Unregister receives a new list holding the checked targets rather than the
				// SelectedTargets collection itself.
				List<MediaObjectBase> targetList = new List<MediaObjectBase>(selTargets.Count);
				targetList.AddRange(selTargets);
				ServiceManager.Services.SelectedItem.CommandTargets.Unregister(targetList);
			}
		}

		#endregion

		#region GetListViewAreaFirstItem

		/// <summary>
		/// リストビューのアイテム描画範囲の最初のアイテムを取得する。
		/// </summary>
		/// <returns>
		/// 最初のアイテム。
		/// 取得できない場合は null が返される。
		/// </returns>
		private ListViewItem GetListViewAreaFirstItem()
		{
			// Hit-testing at x = 0 just below the header finds the row at the top of the visible
			// area; with no header painted yet, m_listViewHeaderHeight is 0.
			if (CommandTargetListView.Items.Count <= 0)
			{
				return null;
			}
			// GetItemAt returns null when no row lies at that point, which callers treat as having
			// no first item.
			return this.CommandTargetListView.GetItemAt(0, m_listViewHeaderHeight);
		}
		#endregion GetListViewAreaFirstItem

		#region GetListViewAreaLastItem

		/// <summary>
		/// リストビューのアイテム描画範囲の最後のアイテムを取得する。
		/// </summary>
		/// <returns>
		/// 最後のアイテム。
		/// 取得できない場合は null が返される。
		/// </returns>
		private ListViewItem GetListViewAreaLastItem()
		{
			if (CommandTargetListView.Items.Count <= 0)
			{
				return null;
			}
			ListViewItem returnItem = null;
			// Scans upward from the bottom pixel row of the client area to the header's bottom,
			// looking for the last row that is fully visible.
			for (int y = CommandTargetListView.ClientSize.Height - 1;
							y >= m_listViewHeaderHeight;
							y--)
			{
				ListViewItem item = CommandTargetListView.GetItemAt(0, y);
				if (item != null)
				{
					// A row whose bottom edge reaches past the client height is only partly
					// visible and is not returned.
					if (item.Bounds.Bottom < CommandTargetListView.ClientSize.Height)
					{
						returnItem = item;
						break;
					}
					// Jumping y to the partial row's top makes the next pass, after y--, hit-test
					// just above it; with rows 18 pixels high starting at y = 190, the next test
					// is at 189.
					y = item.Bounds.Y;
				}
			}
			return returnItem;
		}
		#endregion GetListViewAreaLastItem

		#region ドラッグアンドドロップにより表示位置更新

		/// <summary>
		/// ドラッグアンドドロップによって表示変更するタイマー。
		/// 表示行は転送先のリストビューの項目をドラッグする度に変更する。
		/// </summary>
		/// <param name="sender">イベント発生オブジェクト</param>
		/// <param name="e">イベントのパラメータ</param>
		private void ListViewScrollTimer_Tick(object sender, EventArgs e)
		{
			// Direction 0 means no scrolling; -1 moves one row up and 1 one row down each 500 ms
			// tick.
			int nextIndex;
			switch (m_listViewScrollingDirection)
			{
				case 0:
					break;
				case -1:
					// The index moves even when out of range, for example from 0 to -1;
					// EnsureVisible is skipped then, and the index keeps moving until DragOver,
					// DragLeave or DragDrop resets it.
					nextIndex = --m_listViewCurrentScrollingIndex;
					if (0 <= nextIndex && nextIndex < CommandTargetListView.Items.Count)
					{
						CommandTargetListView.EnsureVisible(m_listViewCurrentScrollingIndex);
					}
					break;
				case 1:
					nextIndex = ++m_listViewCurrentScrollingIndex;
					if (0 <= nextIndex && nextIndex < CommandTargetListView.Items.Count)
					{
						CommandTargetListView.EnsureVisible(m_listViewCurrentScrollingIndex);
					}
					break;
				default:
					break;
			}
		}
		#endregion

		#region UpdateItemCount

		/// <summary>
		/// 登録数表示ラベルを更新します。
		/// </summary>
		private void UpdateItemCount()
		{
			// The label shows the count of rows in the list view, formatted with the current UI
			// culture.
			int itemCount = CommandTargetListView.Items.Count;
			ItemCountValueLabel.Text = itemCount.ToString(CultureInfo.CurrentUICulture.NumberFormat);
		}

		#endregion

		#region UpdateCheckedItemCount

		/// <summary>
		/// 選択数表示ラベルを更新します。
		/// </summary>
		private void UpdateCheckedItemCount()
		{
			int checkedItemCount = CommandTargetListView.CheckedItems.Count;
			// The header check box area is repainted after the count changes, so it can switch
			// between checked, unchecked and disabled.
			CheckedItemCountValueLabel.Text = checkedItemCount.ToString(CultureInfo.CurrentUICulture.NumberFormat);

			// 描画を更新
			CommandTargetListView.Invalidate(m_checkBoxRect, true);
			CommandTargetListView.Update();
		}

		#endregion

		#region アイテムをチェック状態にする

		/// <summary>
		/// リストビューのすべてのアイテムをチェックマークを付ける
		/// </summary>
		private void CheckAllItems()
		{
			// Only rows not yet checked are changed; setting Checked also raises ItemChecked,
			// whose handler selects the target and refreshes the count as well.
			bool isChecked = true;
			ServiceBase service = ServiceManager.Services.SelectedItem;
			CommandTargets commandTargets = service.CommandTargets;
			foreach (ListViewItem item in CommandTargetListView.Items)
			{
				if (item.Checked != isChecked)
				{
					item.Checked = true;
					MediaObjectBase target = (MediaObjectBase)item.Tag;
					commandTargets.Select(target);
				}
			}
			this.UpdateCheckedItemCount();
		}

		#endregion

		#region 項目のチェックマークを解除する

		/// <summary>
		/// リストビューのすべての項目のチェックマークを解除。
		/// </summary>
		private void UncheckAllItems()
		{
			// Only rows that are checked are changed, so each target is deselected at most once by
			// this loop.
			bool isChecked = true;
			ServiceBase service = ServiceManager.Services.SelectedItem;
			CommandTargets commandTargets = service.CommandTargets;
			foreach (ListViewItem item in CommandTargetListView.Items)
			{
				if (item.Checked == isChecked)
				{
					item.Checked = false;
					MediaObjectBase target = (MediaObjectBase)item.Tag;
					commandTargets.Deselect(target);
				}
			}
			this.UpdateCheckedItemCount();
		}
		#endregion

		#region コマンド項目系イベント

		#region ExecuteButton_Click

		/// <summary>
		/// 実行ボタンが押されたときのイベント
		/// </summary>
		/// <param name="sender">実行ボタン</param>
		/// <param name="e">パラメータ</param>
		private void ExecuteButton_Click(object sender, EventArgs e)
		{
			// The command is read from the sending button's Tag, where
			// SetServiceToCommandButtonPanel stored it.
			Control button = sender as Control;
			if (button != null)
			{
				CommandBase command = button.Tag as CommandBase;
				this.ExecuteCommand(command);
			}
		}

		#endregion

		/// <summary>
		/// コマンドの実行中に誤りが起きたときに、そのメッセージを表示します。
		/// </summary>
		private void Command_ExecutionErrorOccurred(object sender, CommandEventArgs e)
		{
			// The message comes from the event data, and the title from the window's resources.
			using (CommandListWindowResources resources = new CommandListWindowResources())
			{
				MessageBox.Show(e.Message, resources.GetString("MessageTitle"));
			}
		}

		/// <summary>
		/// コピー先選択ウィンドウで選んだコマンドをボタンで選択した状態にします。
		/// </summary>
		private void SelectCommandMenuItem_Click(object sender, EventArgs e)
		{
			// targetCommand stays null unless the dialog closes with OK and a command was chosen.
			CommandBase targetCommand = null;
			using (CommandListCopyWindow window = new CommandListCopyWindow(this.ServiceManager))
			{
				// 閉じる前に読む (Mono のツリービューは閉じると選択を失う)
				window.FormClosing += delegate { if (window.DialogResult == DialogResult.OK) targetCommand = window.TargetCommand; };
				// Only OK with a command chosen moves focus to that command's button.
				if (window.ShowDialog(this) == DialogResult.OK && targetCommand != null)
				{
					this.SelectCommand(targetCommand);
				}
			}
		}

		/// <summary>
		/// コマンドの名前のメニューと、その下に説明を並べたコマンドヘルプを開きます。
		/// </summary>
		private void CommandHelpMenuItem_Click(object sender, EventArgs e)
		{
			// The help window is not modal; it gets one menu entry per command, with the command's
			// description as that entry's only sub-item.
			CommandHelpWindow window = new CommandHelpWindow();
			// SetMenu moves the items; the menu is not disposed, since Mono would dispose them with it
			MenuStrip menu = new MenuStrip();
			foreach (CommandBase command in ServiceManager.Services.SelectedItem.Commands.Items)
			{
				ToolStripMenuItem item = new ToolStripMenuItem(command.DisplayName);
				item.DropDownItems.Add(command.Description);
				menu.Items.Add(item);
			}
			window.SetMenu(menu);
			// Making this window the owner keeps the help window with the tray; the next line
			// places it at the tray's right edge but pulls it left when needed, for example
			// Math.Min(1500, 1920 - 500) = 1420.
			window.Owner = this;
			// トレイの右に、画面からはみ出さないように置く
			window.Location = new Point(Math.Min(this.Right, Screen.FromControl(this).WorkingArea.Right - window.Width), this.Top);
			window.Show();
		}

		#endregion コマンド項目系イベント

		#region Service 系

		#region ReleaseCommandButton

		#region ReleaseCommandButton_Click

		/// <summary>
		/// コマンドトレイから出すボタンのクリックイベント
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void ReleaseCommandButton_Click(object sender, EventArgs e)
		{
			// Unregistration reaches the list view through the ServiceManager's unregister event,
			// not by changing the list here.
			this.UnregisterCheckedTargets();
		}

		#endregion ReleaseCommandButton_Click

		#endregion ReleaseCommandButton

		#region ServiceManager

		#region ServiceManager_CommandTargetRegistered

		/// <summary>
		/// コマンド対象オブジェクトがマネージャに登録された時のイベント
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">引数</param>
		private void ServiceManager_CommandTargetRegistered(object sender, CommandTargetRegistrationEventArgs e)
		{
			// Registrations come in as additions only; the removed side is passed as null so no
			// removal runs.
			this.UpdateCommandTargetListView(e.TargetObjects, null);
		}

		#endregion ServiceManager_CommandTargetRegistered

		#region ServiceManager_CommandTargetUnregistered

		/// <summary>
		/// コマンド対象オブジェクトがマネージャに登録解除された時のイベント
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">引数</param>
		private void ServiceManager_CommandTargetUnregistered(object sender, CommandTargetRegistrationEventArgs e)
		{
			// Unregistrations come in as removals only, so every object in TargetObjects must
			// already be in the dictionary.
			this.UpdateCommandTargetListView(null, e.TargetObjects);
		}

		#endregion ServiceManager_CommandTargetUnregistered

		#region ServiceManager_Started

		/// <summary>
		/// <see cref="ServiceManager"/> が開始されたときのイベント。
		/// フォームに対応するサービスを<see cref="ServiceManager.Services"/> の
		/// SelectedItem プロパティから
		/// 取得して<see cref="SetService"/> メソッドで設定する。
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">引数</param>
		private void ServiceManager_Started(object sender, ServiceEventArgs e)
		{
			// The service is read again from the manager, not from the event data.
			SetService(ServiceManager.Services.SelectedItem);
		}

		#endregion ServiceManager_Started

		#endregion ServiceManager

		#region CommandTargetListView

		#region DragEnter

		/// <summary>
		/// ドラッグ＆ドロップ操作中にドラッグされたアイテムがコントロールの境界内に入った時に発生する。
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">引数</param>
		private void CommandTargetListView_DragEnter(object sender, DragEventArgs e)
		{
			// Unlike the form-level handler, this grants whatever effect the source allows, so an
			// internal Move drag stays a move.
			if (e.Data.GetDataPresent(typeof(ReadOnlyCollection<MediaObjectBase>)) == true)
			{
				e.Effect = DragDropEffects.None;
				ReadOnlyCollection<MediaObjectBase> objectCollection = e.Data.GetData(typeof(ReadOnlyCollection<MediaObjectBase>)) as ReadOnlyCollection<MediaObjectBase>;
				ServiceBase service = ServiceManager.Services.SelectedItem;
				// ドロップされようとしているデータがコマンドやフィルタの実行対象であるかどうか
				foreach (MediaObjectBase target in objectCollection)
				{
					if (service.IsSupportedObjectType(target) == true)
					{
						// One supported object is enough to allow the drop for the whole
						// collection.
						e.Effect = e.AllowedEffect;
						break;
					}
				}
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		#endregion DragEnter

		#region DragOver

		/// <summary>
		/// ドラッグ＆ドロップ操作中にドラッグされたアイテムがコントロールの境界を通過した時に発生する。
		/// リストビューのドラッグ中に挿入位置の変更を行う。
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">引数</param>
		private void CommandTargetListView_DragOver(object sender, DragEventArgs e)
		{
			// The insertion mark and auto-scroll are only handled for the same data format that
			// DragEnter accepts.
			if (e.Data.GetDataPresent(typeof(ReadOnlyCollection<MediaObjectBase>)) == true)
			{
				Point cp = new Point(e.X, e.Y);
				Point sp = CommandTargetListView.PointToClient(cp);
				// itemIndex stays -1 when the pointer is over no row, and at the end of the
				// handler that hides the insertion mark.
				int itemIndex = -1;
				// e.X and e.Y are screen coordinates, so they are turned into client coordinates
				// and tested at x = 0 to find the row under the pointer.
				ListViewItem item = this.CommandTargetListView.GetItemAt(0, sp.Y);
				if (item != null)
				{
					itemIndex = item.Index;

					if (itemIndex > -1)
					{
						Rectangle itemRect = this.CommandTargetListView.GetItemRect(itemIndex);
						// The mark goes after the row when the pointer is below the row's
						// midpoint; for a row at Y = 40 with height 18 the centre is 49, so y = 52
						// gives "after".
						int itemCenterY = (itemRect.Height / 2) + itemRect.Y;
						bool appearsAfterItem = (sp.Y > itemCenterY);

						this.CommandTargetListView.InsertionMark.AppearsAfterItem = appearsAfterItem;
						// マウス位置がスクロール範囲に入っている場合はタイマーを起動
						// そうでない場合は停止
						ListViewItem firstItem = GetListViewAreaFirstItem();
						ListViewItem lastItem = GetListViewAreaLastItem();
						// m_listViewScrollingDirection is a small state machine: while scrolling,
						// a pointer still inside the active zone keeps the timer running, and
						// leaving the zone stops it and resets to 0.
						switch (m_listViewScrollingDirection)
						{
							case -1:
								if (firstItem != null)
								{
									// The upper zone runs from the top of the first visible row
									// down to its midpoint.
									int upperScrollingLimit = firstItem.Bounds.Y + (firstItem.Bounds.Height / 2);
									if (sp.Y <= upperScrollingLimit)
									{
										// 上スクロール継続
										break;
									}
								}
								// Leaving the upper zone, or having no first row, stops the timer
								// and resets the direction and index together, as DragLeave does.
								ListViewScrollTimer.Stop();
								m_listViewScrollingDirection = 0;
								m_listViewCurrentScrollingIndex = -1;
								break;
							case 1:
								if (lastItem != null)
								{
									// Downward scrolling only applies while rows remain below the
									// last fully visible one.
									if ((lastItem.Index < (CommandTargetListView.Items.Count - 1)))
									{
										int underScrollingLimit = lastItem.Bounds.Y + (lastItem.Bounds.Height / 2);
										if (sp.Y > underScrollingLimit)
										{
											// 下スクロール継続
											break;
										}
									}
								}
								ListViewScrollTimer.Stop();
								m_listViewScrollingDirection = 0;
								m_listViewCurrentScrollingIndex = -1;
								break;
							default:
								if (firstItem != null)
								{
									int upperScrollingLimit = firstItem.Bounds.Y + (firstItem.Bounds.Height / 2);
									if (sp.Y <= upperScrollingLimit)
									{
										// Scrolling starts from the first visible row's index, so
										// the first tick makes the row above it visible.
										m_listViewScrollingDirection = -1;
										m_listViewCurrentScrollingIndex = firstItem.Index;
										ListViewScrollTimer.Start();
										break;
									}
								}
								if (lastItem != null)
								{
									if ((lastItem.Index < (CommandTargetListView.Items.Count - 1)))
									{
										int underScrollingLimit = lastItem.Bounds.Y + (lastItem.Bounds.Height / 2);
										if (sp.Y > underScrollingLimit)
										{
											// Downward scrolling starts from the last fully
											// visible row, so each tick reveals the next row
											// below.
											m_listViewScrollingDirection = 1;
											m_listViewCurrentScrollingIndex = lastItem.Index;
											ListViewScrollTimer.Start();
										}
									}
								}
								break;
						}
					}
				}
				// 挿入マークの移動
				this.CommandTargetListView.InsertionMark.Index = itemIndex;
			}
		}

		#endregion // DragOver

		#region DragLeave

		/// <summary>
		/// ドラッグ＆ドロップ操作中にドラッグされたアイテムがコントロールの境界外に出た時に発生する。
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">引数</param>
		private void CommandTargetListView_DragLeave(object sender, EventArgs e)
		{
			// Leaving the list hides the mark and resets the scroll state, so no later tick keeps
			// scrolling.
			CommandTargetListView.InsertionMark.Index = -1;
			ListViewScrollTimer.Stop();
			m_listViewScrollingDirection = 0;
			m_listViewCurrentScrollingIndex = -1;
		}

		#endregion // DragLeave

		#region DragDrop

		/// <summary>
		/// ドラッグ＆ドロップ操作が完了した時に発生する。
		/// 挿入位置を変更する。
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">引数</param>
		private void CommandTargetListView_DragDrop(object sender, DragEventArgs e)
		{
			// Scrolling stops before the drop is processed, so the timer cannot move the view
			// during the rebuild.
			ListViewScrollTimer.Stop();
			m_listViewScrollingDirection = 0;
			m_listViewCurrentScrollingIndex = -1;

			ReadOnlyCollection<MediaObjectBase> objectCollection = e.Data.GetData(typeof(ReadOnlyCollection<MediaObjectBase>)) as ReadOnlyCollection<MediaObjectBase>;
			// An empty or missing collection leaves the list untouched; the insertion mark then
			// stays where DragOver left it.
			if (objectCollection != null && objectCollection.Count > 0)
			{
				CommandTargetListView.BeginUpdate();
				// A mark index of -1 means the end of the list; AppearsAfterItem adds one, so a
				// mark on row 5 shown after it gives 6.
				int insertionIndex = this.CommandTargetListView.InsertionMark.Index;
				if (insertionIndex == -1)
				{
					insertionIndex = this.CommandTargetListView.Items.Count;
				}
				if (this.CommandTargetListView.InsertionMark.AppearsAfterItem)
				{
					insertionIndex++;
				}

				// 挿入情報を保存しておく
				int topIndex = insertionIndex;
				// コピーなら転送先リストビューに登録する
				if (e.AllowedEffect == DragDropEffects.Copy)
				{
					// Only a drag whose allowed effect is exactly Copy registers the objects
					// first; the internal ItemDrag uses Move, so its objects are already present.
					ServiceManager.Services.SelectedItem.CommandTargets.Register(objectCollection);
				}
				// 先にマネージャで順番を移動する。
				// リストビューのインデックスは再設定する。
				// リストビューへのスクロール維持のための挿入位置指定は、選択アイテムによって
				// ずれが生じてしまうため、選択アイテムが指定順より前にある場合は補正をしておく。
				List<int> indicies = new List<int>(objectCollection.Count);
				// Every moved object must be in m_objectItemDictionary; insertionIndex drops by
				// one for each moved row above it, so with insertion at 6 and rows 1 and 8 moved
				// it becomes 5, while topIndex stays 6.
				foreach (MediaObjectBase moveItem in objectCollection)
				{
					indicies.Add(m_objectItemDictionary[moveItem].Index);
					if (insertionIndex > m_objectItemDictionary[moveItem].Index)
					{
						insertionIndex--;
					}
				}
				// The model is reordered first with the original topIndex; the list view is then
				// rebuilt from the model's new order.
				ServiceManager.Services.SelectedItem.CommandTargets.MoveTargetByIndex(indicies, topIndex);

				// 現在の先頭を取得
				int topItemIndex = -1;
				// The first visible row is recorded before the rebuild so the view can be scrolled
				// back near where it was.
				ListViewItem topItem = GetListViewAreaFirstItem();
				if (topItem != null)
				{
					// 現在の先頭のインデックスを覚えておく
					topItemIndex = topItem.Index;
				}
				// リストビューを全て再作成
				CommandTargetListView.Items.Clear();
				// Items.Clear keeps the dictionary, so the rebuild reuses each object's existing
				// ListViewItem in the new order.
				foreach (MediaObjectBase target in ServiceManager.Services.SelectedItem.CommandTargets.Targets)
				{
					AddTargetListViewItem(target);
				}
				UpdateItemCount();
				UpdateCheckedItemCount();

				// リストビューの表示位置をドラッグ時の直前の状態に復元
				if (topItemIndex >= 0)
				{
					if (CommandTargetListView.Items.Count > 0)
					{
						// Scrolling to the last row first and then to the saved top row makes that
						// row appear at the top rather than at the bottom of the view.
						CommandTargetListView.EnsureVisible(CommandTargetListView.Items[CommandTargetListView.Items.Count - 1].Index);
					}
					CommandTargetListView.EnsureVisible(topItemIndex);
					// 指定したインデックスが範囲外の場合は補正。
					if (insertionIndex >= CommandTargetListView.Items.Count)
					{
						// insertionIndex is clamped to a valid row, and that row is made visible
						// last so the dropped position stays in view.
						insertionIndex = CommandTargetListView.Items.Count - 1;
					}
					if (insertionIndex < 0)
					{
						insertionIndex = 0;
					}
					CommandTargetListView.EnsureVisible(insertionIndex);
				}
				// The mark is hidden before EndUpdate, so the repaint shows the new order without
				// it.
				this.CommandTargetListView.InsertionMark.Index = -1;
				CommandTargetListView.EndUpdate();
			}
		}

		#endregion DragDrop

		#region ItemDrag

		/// <summary>
		/// リストビュー内でドラッグ＆ドロップ操作が開始された時に発生する。
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">引数</param>
		private void CommandTargetListView_ItemDrag(object sender, ItemDragEventArgs e)
		{
			// Only selected rows are dragged, and their Tags are passed as a read-only collection,
			// the format that the DragEnter and DragOver handlers accept.
			List<MediaObjectBase> moveItems = new List<MediaObjectBase>(CommandTargetListView.SelectedItems.Count);
			foreach (ListViewItem item in CommandTargetListView.SelectedItems)
			{
				moveItems.Add((MediaObjectBase)item.Tag);
			}
			// 移動のドラッグ＆ドロップを開始
			CommandTargetListView.DoDragDrop(moveItems.AsReadOnly(), DragDropEffects.Move);
		}

		#endregion ItemDrag

		#region ColumnClick

		/// <summary>
		/// 列がクリックされたとき、その列を使用して項目をソートする。
		/// チェックボックス列の場合は、全てチェックするか、全てチェック解除を行う。
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">引数</param>
		private void CommandTargetListView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// For column 0, a click on the drawn check box toggles all rows instead of sorting.
			ColumnHeader colHeader = CommandTargetListView.Columns[e.Column];
			if (e.Column == 0)
			{
				// カーソルがチェックボックスの上にあるときはクリック幅チェックをせず
				Size size = m_checkBoxRect.Size;
				Point point = m_checkBoxRect.Location;
				// m_checkBoxRect is in client coordinates and is converted to screen coordinates
				// to compare with MousePosition; before the header is first painted it is empty,
				// so it contains no point.
				Point checkBoxLocation = CommandTargetListView.PointToScreen(point);
				Rectangle checkBoxRect = new Rectangle(checkBoxLocation, size);
				Point mp = MousePosition;
				if (checkBoxRect.Contains(mp))
				{
					if (CommandTargetListView.Items.Count > 0)
					{
						// All rows checked means uncheck all; any unchecked row means check all.
						if (CommandTargetListView.CheckedItems.Count == CommandTargetListView.Items.Count)
						{
							// すでに全項目選択状態であれば、全項目解除
							this.UncheckAllItems();
						}
						else
						{
							// 全項目選択状態ではない場合は、全項目選択
							CheckAllItems();
						}
					}
					// A click on the check box never sorts, even when the list is empty.
					return;
				}
			}
			CommandListItemManager itemManager = ServiceManager.Services.SelectedItem.CommandListItemManager;
			// The sort state is kept per column by the item manager; NotSortable columns ignore
			// clicks entirely.
			ColumnSortType oldOrderType = itemManager.get_OrderType(colHeader);
			if (oldOrderType == ColumnSortType.NotSortable)
			{
				// ソート対象外の列
				return;
			}
			// Any state other than Ascent (including the first click) becomes Ascent, and Ascent
			// becomes Descent. Columns whose sort type is NotSortable never sort.
			ColumnSortType newOrderType = oldOrderType == ColumnSortType.Ascent ? ColumnSortType.Descent : ColumnSortType.Ascent;
			itemManager.set_OrderType(colHeader, newOrderType);
			ServiceManager.Services.SelectedItem.CommandTargets.Sort(itemManager);
			// After the model is sorted, the rows are re-added in the model's order; the count
			// labels are left as they are, since the rows are the same.
			CommandTargetListView.Items.Clear();
			foreach (MediaObjectBase target in ServiceManager.Services.SelectedItem.CommandTargets.Targets)
			{
				AddTargetListViewItem(target);
			}
		}

		#endregion ColumnClick

		#region CommandTargetListView_ItemChecked

		/// <summary>
		/// リストビューの項目がチェック状態に変更されたときに発生。
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">引数</param>
		private void CommandTargetListView_ItemChecked(object sender, ItemCheckedEventArgs e)
		{
			// Each check change is written back to the selected service's CommandTargets, which
			// ExecuteCommand and UnregisterCheckedTargets read.
			bool matched = true;
			MediaObjectBase target = (MediaObjectBase)e.Item.Tag;
			if (target != null)
			{
				if (e.Item.Checked == matched)
				{
					ServiceManager.Services.SelectedItem.CommandTargets.Select(target);
				}
				else
				{
					ServiceManager.Services.SelectedItem.CommandTargets.Deselect(target);
				}
			}
			// The count and header check box are refreshed even when the item has no target in its
			// Tag.
			this.UpdateCheckedItemCount();
		}

		#endregion

		#region DrawColumnHeader

		/// <summary>
		/// 列ヘッダーの描画を所有者描画にします。
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">引数</param>
		private void CommandTargetListView_DrawColumnHeader(object sender, DrawListViewColumnHeaderEventArgs e)
		{
			bool matched = true;
			const TextFormatFlags _columnHeaderTextFormatFlags =
				TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;

			Rectangle bounds = e.Bounds;
			// The header height is recorded on every paint; GetListViewAreaFirstItem and
			// GetListViewAreaLastItem use it as the top of the row area.
			m_listViewHeaderHeight = bounds.Height;

			// Only the first column is custom drawn, with a check box; the others use the default
			// header drawing.
			if (e.ColumnIndex > 0)
			{
				e.DrawDefault = true;
				return;
			}

			if (m_checkBoxRect.IsEmpty)
			{
				// チェックマーク描画矩形
				Size size = CheckBoxRenderer.GetGlyphSize(e.Graphics, CheckBoxState.UncheckedNormal);
				// The glyph is centred vertically and set 2 pixels in; a header 24 pixels high
				// with a 13-pixel glyph gives Y = (24 - 13) / 2 = 5.
				Point point = new Point(e.Bounds.X + s_checkBoxMarginLeft,
				  (e.Bounds.Height - size.Height) / 2);
				m_checkBoxRect = new Rectangle(point, size);
			}

			VisualStyleRenderer renderer = null;

			// In the selected state the header shows Hot while the pointer is over the check box,
			// and Pressed otherwise.
			if ((e.State & ListViewItemStates.Selected) == ListViewItemStates.Selected)
			{
				// 選択状態
				Size size = m_checkBoxRect.Size;
				Point point = m_checkBoxRect.Location;
				Point checkBoxScreenLocation = CommandTargetListView.PointToScreen(point);
				Rectangle checkBoxScreenRect = new Rectangle(checkBoxScreenLocation, size);
				Point mp = MousePosition;
				if (checkBoxScreenRect.Contains(mp))
				{
					// チェックボックス上にポインタがある場合は Hot
					if (VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.Header.Item.Hot))
					{
						renderer = new VisualStyleRenderer(VisualStyleElement.Header.Item.Hot);
					}
				}
				else
				{
					// それ以外は Pressed
					if (VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.Header.Item.Pressed))
					{
						renderer = new VisualStyleRenderer(VisualStyleElement.Header.Item.Pressed);
					}
				}
			}
			else
			{
				// カーソル位置が、リストのヘッダの範囲に掛かっているかどうかを調べる
				Cursor cursor = Cursor.Current;
				Point mousePoint = Control.MousePosition;
				//リストビューヘッダー
				Size size = bounds.Size;
				Point point = bounds.Location;
				Rectangle headerRectangle = new Rectangle(e.Header.ListView.PointToScreen(point), size);
				bool isHot = false;
				// Inside this header, it counts as hot when the cursor is the default arrow or the
				// pointer is in its right half.
				if (headerRectangle.Contains(mousePoint) == matched)
				{
					// ポインタが列ヘッダー内にあるとき
					isHot = cursor.Equals(Cursors.Default) ||
						mousePoint.X > (headerRectangle.Width / 2) + headerRectangle.X;
				}
				else if (cursor.Equals(Cursors.Default) == false)
				{
					// 右隣の列ヘッダーの左半分にポインタがあるとき
					int lastIndex = e.Header.ListView.Columns.Count - 1;
					// With a non-default cursor outside this header, it still counts as hot when
					// the pointer is in the left half of the next column's header.
					if (e.ColumnIndex < lastIndex)
					{
						ColumnHeader rightHeader = e.Header.ListView.Columns[e.ColumnIndex + 1];
						headerRectangle.X += e.Header.Width;
						headerRectangle.Width = rightHeader.Width;
						isHot = headerRectangle.Contains(mousePoint) == matched &&
						  (headerRectangle.Width / 2) + headerRectangle.X >= mousePoint.X;
					}
				}

				if (isHot && VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.Header.Item.Hot))
				{
					// ホットトラッキング
					renderer = new VisualStyleRenderer(VisualStyleElement.Header.Item.Hot);
				}
				else if (VisualStyleRenderer.IsSupported && VisualStyleRenderer.IsElementDefined(VisualStyleElement.Header.Item.Normal))
				{
					// Normal
					renderer = new VisualStyleRenderer(VisualStyleElement.Header.Item.Normal);
				}
			}
			// Without visual styles, or when the element is not defined, the default background
			// drawing is used.
			if (renderer != null)
			{
				renderer.DrawBackground(e.Graphics, e.Bounds);
			}
			else
			{
				e.DrawBackground();
			}

			// チェックボックスの表示
			if (CommandTargetListView.Items.Count <= 0)
			{
				// リストが空
				Point point = m_checkBoxRect.Location;
				// An empty list shows a disabled, unchecked box, so the toggle in ColumnClick
				// cannot be mistaken for active.
				CheckBoxRenderer.DrawCheckBox(e.Graphics, point, CheckBoxState.UncheckedDisabled);
			}
			else if (CommandTargetListView.CheckedItems.Count == CommandTargetListView.Items.Count)
			{
				// リストのアイテムが全部チェック状態
				Point point = m_checkBoxRect.Location;
				CheckBoxRenderer.DrawCheckBox(e.Graphics, point, CheckBoxState.CheckedNormal);
			}
			else
			{
				// アイテムが一つでもチェックなしになっている
				Point point = m_checkBoxRect.Location;
				CheckBoxRenderer.DrawCheckBox(e.Graphics, point, CheckBoxState.UncheckedNormal);
			}
			// Text is drawn with the renderer when one was created, and with GDI+ DrawString
			// otherwise.
			if (renderer != null)
			{
				// 文字の描画
				Rectangle textBounds = new Rectangle();
				// The text starts 2 pixels right of the check box; if the box ends at 15, the text
				// begins at 17 and its width is the column width minus 17.
				textBounds.X = m_checkBoxRect.Right + s_checkBoxMarginRight;
				textBounds.Y = 0;
				textBounds.Width = e.Bounds.Width - textBounds.X;
				textBounds.Height = e.Bounds.Height;

				TextFormatFlags flags = _columnHeaderTextFormatFlags;
				switch (e.Header.TextAlign)
				{
					case HorizontalAlignment.Left:
						flags = _columnHeaderTextFormatFlags;
						break;
					case HorizontalAlignment.Right:
						flags = TextFormatFlags.EndEllipsis | TextFormatFlags.Right | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
						break;
					case HorizontalAlignment.Center:
						flags = TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
						break;
					default:
						flags = TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
						break;
				}
				renderer.DrawText(e.Graphics, textBounds, e.Header.Text, false, flags);
			}
			else
			{
				// 文字列の表示位置を調整
				RectangleF textBounds = new RectangleF();
				textBounds.X = m_checkBoxRect.Right + s_checkBoxMarginRight;
				textBounds.Y = 0;

				textBounds.Width = e.Bounds.Width - textBounds.X;
				textBounds.Height = e.Bounds.Height;

				// The StringFormat mirrors the renderer path: same alignment, single line,
				// vertical centring and ellipsis trimming.
				using (StringFormat stringFormat = new StringFormat())
				{
					switch (e.Header.TextAlign)
					{
						case HorizontalAlignment.Left:
							stringFormat.Alignment = StringAlignment.Near;
							break;
						case HorizontalAlignment.Right:
							stringFormat.Alignment = StringAlignment.Far;
							break;
						case HorizontalAlignment.Center:
							stringFormat.Alignment = StringAlignment.Center;
							break;
						default:
							stringFormat.Alignment = StringAlignment.Near;
							break;
					}
					stringFormat.FormatFlags = StringFormatFlags.NoWrap;
					stringFormat.LineAlignment = StringAlignment.Center;
					stringFormat.Trimming = StringTrimming.EllipsisCharacter;

					// ヘッダーの前景色で描画する。
					using (SolidBrush brush = new SolidBrush(e.ForeColor))
					{
						e.Graphics.DrawString(
							e.Header.Text,
							e.Font,
							brush,
							textBounds,
							stringFormat);
					}
				}
			}
		}

		#endregion

		#region DrawItem

		/// <summary>
		/// アイテムは既定の描画を行います。
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">引数</param>
		private void CommandTargetListView_DrawItem(object sender, DrawListViewItemEventArgs e)
		{
			// OwnerDraw is on for the header's sake, so rows are handed back to default drawing.
			e.DrawDefault = true;
		}

		#endregion

		#region DrawSubItem

		/// <summary>
		/// サブアイテムは既定の描画を行います。
		/// </summary>
		/// <param name="sender">イベント発生元</param>
		/// <param name="e">引数</param>
		private void CommandTargetListView_DrawSubItem(object sender, DrawListViewSubItemEventArgs e)
		{
			// Sub-items are also drawn by default, so only column 0's header is custom drawn.
			e.DrawDefault = true;
		}

		#endregion

		#endregion CommandTargetListView

		#endregion Service 系

		#endregion ServiceBase レベルイベント

		#endregion イベントハンドルメソッド

		#region override

		#region Dispose

		/// <summary>
		/// アンマネージ リソースを解放し、オプションでマネージ リソースも解放します。
		/// </summary>
		/// <param name="disposing">マネージ リソースとアンマネージ リソースの両方を解放する場合は true。
		/// アンマネージ リソースだけを解放する場合は false。</param>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
		{
			// With disposing true, the components are disposed first and base.Dispose still runs
			// if that fails; with false, only the base is called.
			if (disposing)
			{
				try
				{
					this.InnerDispose();
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				base.Dispose(disposing);
			}
		}
		#endregion Dispose

		#endregion override

		#region InitializeComponent

		#region コンポーネント デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandListWindow));
			this.ViewSplitContainer = new System.Windows.Forms.SplitContainer();
			this.ReleaseCommandButton = new System.Windows.Forms.Button();
			this.CheckedItemCountValueLabel = new System.Windows.Forms.Label();
			this.CheckedItemCountLabel = new System.Windows.Forms.Label();
			this.ItemCountValueLabel = new System.Windows.Forms.Label();
			this.ItemCountLabel = new System.Windows.Forms.Label();
			this.CommandTargetListView = new System.Windows.Forms.ListView();
			this.ThumbnailImageList = new System.Windows.Forms.ImageList(this.components);
			this.CommandButtonFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this.ServiceManager = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.ServiceManager(this.components);
			this.ListViewScrollTimer = new System.Windows.Forms.Timer(this.components);
			this.DescriptionToolTip = new System.Windows.Forms.ToolTip(this.components);
			this.ViewSplitContainer.Panel1.SuspendLayout();
			this.ViewSplitContainer.Panel2.SuspendLayout();
			this.ViewSplitContainer.SuspendLayout();
			this.SuspendLayout();
			// 
			// TitlePanel
			// 
			this.TitlePanel.Size = new System.Drawing.Size(640, 22);
			// 
			// ViewSplitContainer
			// 
			this.ViewSplitContainer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.ViewSplitContainer.BackColor = System.Drawing.Color.Transparent;
			this.ViewSplitContainer.Location = new System.Drawing.Point(14, 28);
			this.ViewSplitContainer.Name = "ViewSplitContainer";
			// 
			// ViewSplitContainer.Panel1
			// 
			this.ViewSplitContainer.Panel1.Controls.Add(this.ReleaseCommandButton);
			this.ViewSplitContainer.Panel1.Controls.Add(this.CheckedItemCountValueLabel);
			this.ViewSplitContainer.Panel1.Controls.Add(this.CheckedItemCountLabel);
			this.ViewSplitContainer.Panel1.Controls.Add(this.ItemCountValueLabel);
			this.ViewSplitContainer.Panel1.Controls.Add(this.ItemCountLabel);
			this.ViewSplitContainer.Panel1.Controls.Add(this.CommandTargetListView);
			this.ViewSplitContainer.Panel1MinSize = 276;
			// 
			// ViewSplitContainer.Panel2
			// 
			this.ViewSplitContainer.Panel2.Controls.Add(this.CommandButtonFlowLayoutPanel);
			this.ViewSplitContainer.Size = new System.Drawing.Size(666, 313);
			this.ViewSplitContainer.SplitterDistance = 276;
			this.ViewSplitContainer.TabIndex = 9;
			// 
			// ReleaseCommandButton
			// 
			this.ReleaseCommandButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.ReleaseCommandButton.Location = new System.Drawing.Point(168, 287);
			this.ReleaseCommandButton.Name = "ReleaseCommandButton";
			this.ReleaseCommandButton.Size = new System.Drawing.Size(107, 26);
			this.ReleaseCommandButton.TabIndex = 12;
			this.ReleaseCommandButton.Text = "ｺﾏﾝﾄﾞﾄﾚｲから出す";
			this.DescriptionToolTip.SetToolTip(this.ReleaseCommandButton, "コマンドトレイから出す");
			this.ReleaseCommandButton.UseVisualStyleBackColor = true;
			this.ReleaseCommandButton.Click += new System.EventHandler(this.ReleaseCommandButton_Click);
			// 
			// CheckedItemCountValueLabel
			// 
			this.CheckedItemCountValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CheckedItemCountValueLabel.AutoSize = true;
			this.CheckedItemCountValueLabel.Location = new System.Drawing.Point(52, 298);
			this.CheckedItemCountValueLabel.Name = "CheckedItemCountValueLabel";
			this.CheckedItemCountValueLabel.Size = new System.Drawing.Size(35, 12);
			this.CheckedItemCountValueLabel.TabIndex = 11;
			this.CheckedItemCountValueLabel.Text = "0";
			this.CheckedItemCountValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// CheckedItemCountLabel
			// 
			this.CheckedItemCountLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.CheckedItemCountLabel.AutoSize = true;
			this.CheckedItemCountLabel.Location = new System.Drawing.Point(3, 298);
			this.CheckedItemCountLabel.Name = "CheckedItemCountLabel";
			this.CheckedItemCountLabel.Size = new System.Drawing.Size(47, 12);
			this.CheckedItemCountLabel.TabIndex = 10;
			this.CheckedItemCountLabel.Text = "選択数：";
			// 
			// ItemCountValueLabel
			// 
			this.ItemCountValueLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.ItemCountValueLabel.AutoSize = true;
			this.ItemCountValueLabel.Location = new System.Drawing.Point(138, 298);
			this.ItemCountValueLabel.Name = "ItemCountValueLabel";
			this.ItemCountValueLabel.Size = new System.Drawing.Size(35, 12);
			this.ItemCountValueLabel.TabIndex = 9;
			this.ItemCountValueLabel.Text = "0";
			this.ItemCountValueLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ItemCountLabel
			// 
			this.ItemCountLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.ItemCountLabel.AutoSize = true;
			this.ItemCountLabel.Location = new System.Drawing.Point(89, 298);
			this.ItemCountLabel.Name = "ItemCountLabel";
			this.ItemCountLabel.Size = new System.Drawing.Size(47, 12);
			this.ItemCountLabel.TabIndex = 8;
			this.ItemCountLabel.Text = "登録数：";
			// 
			// CommandTargetListView
			// 
			this.CommandTargetListView.Alignment = System.Windows.Forms.ListViewAlignment.SnapToGrid;
			this.CommandTargetListView.AllowDrop = true;
			this.CommandTargetListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.CommandTargetListView.CheckBoxes = true;
			this.CommandTargetListView.FullRowSelect = true;
			this.CommandTargetListView.HideSelection = false;
			this.CommandTargetListView.Location = new System.Drawing.Point(0, 0);
			this.CommandTargetListView.Name = "CommandTargetListView";
			this.CommandTargetListView.OwnerDraw = true;
			this.CommandTargetListView.Size = new System.Drawing.Size(275, 284);
			this.CommandTargetListView.SmallImageList = this.ThumbnailImageList;
			this.CommandTargetListView.TabIndex = 4;
			this.CommandTargetListView.UseCompatibleStateImageBehavior = false;
			this.CommandTargetListView.View = System.Windows.Forms.View.Details;
			this.CommandTargetListView.DragEnter += new System.Windows.Forms.DragEventHandler(this.CommandTargetListView_DragEnter);
			this.CommandTargetListView.DragDrop += new System.Windows.Forms.DragEventHandler(this.CommandTargetListView_DragDrop);
			this.CommandTargetListView.ItemChecked += new System.Windows.Forms.ItemCheckedEventHandler(this.CommandTargetListView_ItemChecked);
			this.CommandTargetListView.DrawItem += new System.Windows.Forms.DrawListViewItemEventHandler(this.CommandTargetListView_DrawItem);
			this.CommandTargetListView.DragOver += new System.Windows.Forms.DragEventHandler(this.CommandTargetListView_DragOver);
			this.CommandTargetListView.DrawSubItem += new System.Windows.Forms.DrawListViewSubItemEventHandler(this.CommandTargetListView_DrawSubItem);
			this.CommandTargetListView.DragLeave += new System.EventHandler(this.CommandTargetListView_DragLeave);
			this.CommandTargetListView.ColumnClick += new System.Windows.Forms.ColumnClickEventHandler(this.CommandTargetListView_ColumnClick);
			this.CommandTargetListView.DrawColumnHeader += new System.Windows.Forms.DrawListViewColumnHeaderEventHandler(this.CommandTargetListView_DrawColumnHeader);
			this.CommandTargetListView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.CommandTargetListView_ItemDrag);
			// 
			// ThumbnailImageList
			// 
			this.ThumbnailImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
			this.ThumbnailImageList.ImageSize = new System.Drawing.Size(64, 64);
			this.ThumbnailImageList.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// CommandButtonFlowLayoutPanel
			// 
			this.CommandButtonFlowLayoutPanel.AutoScroll = true;
			this.CommandButtonFlowLayoutPanel.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(171)))), ((int)(((byte)(171)))));
			this.CommandButtonFlowLayoutPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.CommandButtonFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.CommandButtonFlowLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.CommandButtonFlowLayoutPanel.Name = "CommandButtonFlowLayoutPanel";
			this.CommandButtonFlowLayoutPanel.Size = new System.Drawing.Size(386, 313);
			this.CommandButtonFlowLayoutPanel.TabIndex = 0;
			// 
			// ServiceManager
			// 
			this.ServiceManager.DisplayModeImage = null;
			this.ServiceManager.DisplayName = "表示名未初期化";
			this.ServiceManager.GridViewItemSize = Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.ThumbnailSize.L48X48;
			this.ServiceManager.CommandTargetUnregistered += new System.EventHandler<Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.CommandTargetRegistrationEventArgs>(this.ServiceManager_CommandTargetUnregistered);
			this.ServiceManager.Started += new System.EventHandler<Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.ServiceEventArgs>(this.ServiceManager_Started);
			this.ServiceManager.CommandTargetRegistered += new System.EventHandler<Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.CommandTargetRegistrationEventArgs>(this.ServiceManager_CommandTargetRegistered);
			// 
			// ListViewScrollTimer
			// 
			this.ListViewScrollTimer.Interval = 500;
			this.ListViewScrollTimer.Tick += new System.EventHandler(this.ListViewScrollTimer_Tick);
			// 
			// CommandListWindow
			// 
			this.AllowDrop = true;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(698, 350);
			this.ControlBox = true;
			this.Controls.Add(this.ViewSplitContainer);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.IconImage = ((System.Drawing.Image)(resources.GetObject("$this.IconImage")));
			this.MaximizeBox = true;
			this.MinimumSize = new System.Drawing.Size(528, 210);
			this.Name = "CommandListWindow";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "コマンドトレイ";
			this.Controls.SetChildIndex(this.TitlePanel, 0);
			this.Controls.SetChildIndex(this.ViewSplitContainer, 0);
			this.ViewSplitContainer.Panel1.ResumeLayout(false);
			this.ViewSplitContainer.Panel1.PerformLayout();
			this.ViewSplitContainer.Panel2.ResumeLayout(false);
			this.ViewSplitContainer.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Disposes the components container, which holds the ServiceManager, scroll timer,
		/// tooltip, image list and the buttons' context menu.
		/// </summary>
		private void InnerDispose()
		{
			if (components != null)
			{
				components.Dispose();
			}
		}

		#endregion コンポーネント デザイナで生成されたコード

		#endregion InitializeComponent

	}
}
