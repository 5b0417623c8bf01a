/*
 * Hosts a WinForms control that draws groups of tables of media items as stacked planes in a 3D
 * scene. The scene is built from the static GcMvControl plus a GcMvScene, GcMvScreen and
 * ViewCamera owned by each instance. Mouse, wheel and key input become selection changes,
 * key-cursor moves, camera scrolling, drag-and-drop and item-rotation events. AttachTableGroupList
 * builds the scene from a GridView3DTableGroupList and gives every table a running GroupListIndex,
 * which SaveState, RestoreState, GetTable and GetItem all rely on. Selection lives in the shared
 * ServiceManager object library, and each change removes an item's visual-cache metadata so that
 * it redraws. Moving the key cursor raises PhysicalPositionChanged; the handler reads
 * m_modifiersOnKeyCursorMove, which callers set just before a move and reset to Keys.None
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Windows.Media.Media3D;
using Com.Pelvitia.PC.MediaSurfing;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.Miracles;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Size = System.Drawing.Size;
using Timer = System.Windows.Forms.Timer;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	/// <summary>
	/// 3Dグリッドビューのコントロールを定義します。
	/// </summary>
	public class GridView3D : Control, IGridView3D
	{
		#region フィールド

		private IGridView3DGroupSeparatorPresenter m_groupSepaPresenter;
		/// <summary>
		/// Set to true in the constructor, so group separators are only created once a caller
		/// clears this flag and also supplies GroupSeparatorPresenter.
		/// </summary>
		private bool m_ignoreTableGroupSeparator;
		private bool m_canDisposeThumbnailImage;
		private string m_backgroundImagePath;

		#endregion フィールド

		#region イベント

		public event EventHandler Scroll;

		#endregion イベント

		#region フィールド

		/// <summary>
		/// When false, KeyCursor_PhysicalPositionChanged skips all of its work: no
		/// FocusedItemChanged event, no selection update and no camera jump.
		/// </summary>
		internal bool SelectObjectOnCursorMove;

		/// <summary>
		/// 内部で使用するMiracles制御オブジェクトです。
		/// </summary>
		private static GcMvControl s_control;
		/// <summary>
		/// The scene, screen and camera are created together in CreateMiracles and released
		/// together in DeleteMiracles. Every method that reads them assumes the constructor has
		/// already run CreateMiracles.
		/// </summary>
		private GcMvScene m_scene;
		private GcMvScreen m_screen;
		private ViewCamera m_camera;
		private GridView3DController m_controller;
		/// <summary>
		/// Holds the list that is currently shown. DeleteMiraclesObjects disposes the tables in
		/// this list, so it must still point at the old list while AttachTableGroupList tears the
		/// scene down.
		/// </summary>
		private GridView3DTableGroupList m_tableGroupList;
		/// <summary>
		/// Rectangle.Empty means no drag is being tracked. While the rectangle is set, a mouse move
		/// that leaves it either starts drag-and-drop for the pressed item or starts drag
		/// scrolling.
		/// </summary>
		private Rectangle m_dragRectangle;
		/// <summary>
		/// Set on mouse down and cleared by mouse up, by a completed drag-and-drop and by
		/// AttachTableGroupList. When it is null at mouse up, the press counts as a click on empty
		/// space.
		/// </summary>
		private GridView3DItem m_itemAtMouseDownPosition;
		/// <summary>
		/// Point.Empty is used as "not recorded", so OnMouseUp only tries a rotation after a left
		/// press on an item has stored a position here.
		/// </summary>
		private Point m_mouseDownPosition;

		/// <summary>
		/// ドラッグでカメラの移動をした時の直前のマウスポインタの位置を保持する変数です。
		/// </summary>
		private Point m_previousMousePosition;

		/// <summary>
		/// カメラの位置移動中にtrueになります。ドラッグのキャンセル用です。
		/// </summary>
		private bool m_isDragScrolling;

		/// <summary>
		/// MouseWheelイベントが次に発生するのを無視する時刻です。
		/// </summary>
		private DateTime m_lastMouseWheelEventProcessTime;

		/// <summary>
		/// MouseWheelイベントを無視する時間です。
		/// </summary>
		private static readonly double s_ignoreMouseWheelEventTime = 100.0;

		private ToolStripMenuItem m_mainMenuStrip;
		private ContextMenuStrip m_contextMenuStrip;

		/// <summary>
		/// 現在のアイテム全体の論理サイズです。
		/// </summary>
		private System.Windows.Size m_currentItemAreaSize;

		/// <summary>
		/// 現在のアイテムの論理サイズです。
		/// </summary>
		private Size3D m_currentItemSize;

		/// <summary>
		/// 現在のアイテムのサムネイル領域です。
		/// </summary>
		private Rectangle m_currentItemThumbnailBounds;

		private System.Windows.Size[] m_itemAreaSizes;
		private Size3D[] m_itemSizes;

		/// <summary>
		/// The setter refuses null, because the key-cursor colours, the item padding and the table
		/// distance are all read through this object.
		/// </summary>
		private GridView3DSettings m_settings;
		private ServiceManager m_serviceManager;
		/// <summary>
		/// Only one text popup exists at a time; ShowPopupString closes the previous one before it
		/// creates another.
		/// </summary>
		private PopupString m_popupString;
		private bool m_enableThumbnailTextInfo;

		/// <summary>
		/// キーカーソルオブジェクトです。
		/// </summary>
		private GridView3DMiraclesCursor m_keyCursor;
		/// <summary>
		/// Cursor moves made through this controller raise the cursor's PhysicalPositionChanged
		/// event. RemoveAllObjectsFromScene re-points it whenever the cursor object is recreated.
		/// </summary>
		private GridView3DCursorController m_keyCursorController;
		/// <summary>
		/// キーカーソルを動かしている時に指定されている修飾キー(alt, control, shift)です。
		/// </summary>
		private Keys m_modifiersOnKeyCursorMove;
		/// <summary>
		/// tableのX方向の範囲を通常選択するための座標です。
		/// </summary>
		private Point m_rangeSelectionStartPosition;
		/// <summary>
		/// X方向に最大何個描画できるか
		/// </summary>
		private int m_displayableItemCountInXByMaximumWidth;

		/// <summary>
		/// 前面にあるテーブルのキーカーソルの位置
		/// </summary>
		private Point m_frontTableKeyCursorPosition;

		/// <summary>
		/// メモリ使用量が大きくなった時にthumbnailBitmapをnullに戻すクラスです。
		/// </summary>
		private GridView3DMemoryManager m_memoryManager;

		/// <summary>
		/// While true, cursor moves made by RestoreState do not rewrite the selection or fire
		/// FocusedItemChanged from the position handler.
		/// </summary>
		private bool m_restoringState;
		/// <summary>
		/// Set during GetFocusedObjectExcludeObjects so that its probing cursor moves do not change
		/// the selection.
		/// </summary>
		private bool m_findingFocuseObjectOnDeleteObjects;

		/// <summary>
		/// Set when a table-list swap drops the pressed item in the middle of a gesture. The
		/// following mouse move then cancels drag tracking, and the following mouse up clears the
		/// flag without touching the selection.
		/// </summary>
		private bool m_itemAtMouseDownPositionClearedOnTableGroupChanged;


		/// <summary>
		/// Both delays are in milliseconds. Each setter copies its value into the Interval of a
		/// newly built timer.
		/// </summary>
		private int m_startPopupPreviewTime;
		private int m_closePopupPreviewTime;
		private Timer m_showPopupPreviewTimer;
		private Timer m_closePopupPreviewTimer;
		/// <summary>
		/// True from the show-timer tick that raised ItemMouseEntered until ClosePopupPreviewWindow
		/// raises ItemMouseLeaved.
		/// </summary>
		private bool m_popupPreviewShowing;
		/// <summary>
		/// The item under the pointer at the last button-free mouse move. The show timer opens the
		/// preview for this item, and the timer only starts when the pointer reaches a different
		/// item.
		/// </summary>
		private GridView3DMiraclesItem m_mouseEnteredItem;
		private GridView3DMiraclesItem m_popupPreviewShowingItem;
		private DateTime m_autoCloseTime;
		#endregion フィールド

		#region コンストラクタ等

		/// <summary>
		/// 静的コンストラクタです。
		/// </summary>
		static GridView3D()
		{
			// A single engine control object is created and initialised once for the type and is
			// shared by every GridView3D instance and by the nested camera.
			s_control = new GcMvControl();
			s_control.Init(0u, null);
		}

		/// <summary>
		/// インスタンスを生成および初期化します。
		/// </summary>
		public GridView3D()
		{
			// Stays false if any step below throws, so the finally block can release the base
			// Control, including the window handle that CreateMiracles forced into existence.
			bool isRegularLeave = false;
			try
			{
				// reduce flicker
				SetStyle(ControlStyles.AllPaintingInWmPaint, true);
                SetStyle(ControlStyles.UserPaint, true);
				// パフォーマンス向上のためDoubleBufferingを使わない。

				// create associated object of miracles.
				m_settings = new GridView3DSettings();
				// Must come after m_settings is created, because the key cursor built here takes
				// its frame colour and width from the settings.
				this.CreateMiracles();

                // Needs the camera from CreateMiracles. The setter converts 100 visible tables
                // into a far-plane distance.
                this.MaximumVisibleTableCount = 100;

				//item Z position
				m_controller = new GridView3DController(this);

				// The cursor controller is given the cursor object that CreateMiracles just built.
				m_keyCursorController = new GridView3DCursorController();
				m_keyCursorController.Cursor = m_keyCursor;

				//Scroll Speed                
				m_itemAreaSizes = new System.Windows.Size[] { };
				m_itemSizes = new Size3D[] { };

				// Needs m_controller, which the line above creates. It is also re-run each time
				// CommonGridViewSettings saves, so a changed animation duration takes effect.
				this.ChangeScrollSpeed();
				CommonGridViewSettings.Instance.SettingsSaving += new SettingsSavingEventHandler(CommonGridViewSettings_SettingsSaving);

				// Registration events from this manager clear the cached visuals of the target
				// objects and redraw, so selection highlights follow commands from elsewhere.
				m_serviceManager = new ServiceManager();
				m_serviceManager.CommandTargetRegistered += new EventHandler<CommandTargetRegistrationEventArgs>(ServiceManager_CommandTargetRegistered);
				m_serviceManager.CommandTargetUnregistered += new EventHandler<CommandTargetRegistrationEventArgs>(ServiceManager_CommandTargetUnregistered);

				// 区切りのデフォルトを無視にする
				this.IgnoreTableGroupSeparator = true;
				// メモリ使用量管理クラスのインスタンスを生成する
				m_memoryManager = new GridView3DMemoryManager(this);

				//　X方向に最大何個描画できるか　初期値は１
				// プロパティを呼び出しているので最後にやる必要あり
				m_displayableItemCountInXByMaximumWidth = 1;

				// Cursor moves update the selection by default.
				SelectObjectOnCursorMove = true;

				// ポップアップウィンドウを表示するまでの時間
				this.StartPopupPreviewTime = 200;

				// ポップアップウィンドウを自動で非表示にするまでの時間
				this.ClosePopupPreviewTime = 10000;

				isRegularLeave = true;
			}
			finally
			{
				if (!isRegularLeave)
				{
					// Only the base Control is disposed here; Cleanup is not run on this failure
					// path.
					base.Dispose(true);
				}
			}
		}

		private void CommonGridViewSettings_SettingsSaving(object sender, CancelEventArgs e)
		{
			this.ChangeScrollSpeed();
		}

		/// <summary>
		/// m_scene, m_control, m_screenのインスタンスを破棄します。
		/// </summary>
		private void Cleanup()
		{
			// Engine objects are released first. The settings-saving handler is then detached so
			// the shared settings instance no longer holds this control.
			this.DeleteMiracles();
			CommonGridViewSettings.Instance.SettingsSaving -= new SettingsSavingEventHandler(CommonGridViewSettings_SettingsSaving);
		}
		#endregion　コンストラクタ等

		#region プロパティ

		/// <summary>
		/// 3次元ビューのカメラを取得します。
		/// </summary>
		public ViewCamera Camera
		{
			get
			{
                return m_camera;
			}
		}

		public GridView3DController Controller
		{
			get
			{
				return m_controller;
			}
		}

		public IGridView3DGroupSeparatorPresenter GroupSeparatorPresenter
		{
			get
			{
				return m_groupSepaPresenter;
			}
			set
			{
				m_groupSepaPresenter = value;
			}
		}

		public virtual ContextMenuStrip ContextMenuStrip
		{
			get { return m_contextMenuStrip; }
			set { m_contextMenuStrip = value; }
		}

		public ToolStripMenuItem MainMenuRootMenuItem
		{
			get { return m_mainMenuStrip; }
			set
			{
				m_mainMenuStrip = value;
			}
		}

		public GridView3DSettings Settings
		{
			get
			{
				return m_settings;
			}
			set
			{
				// A null value is rejected before the field is replaced, so the old settings
				// remain in use.
				if (value == null)
				{
					throw new ArgumentNullException("value");
				}
				m_settings = value;
			}
		}

		/// <summary>
		/// サムネイルのテキスト情報ウインドウを有効にするかどうか
		/// </summary>
		public bool EnableThumbnailTextInfo
		{
			get
			{
				return m_enableThumbnailTextInfo;
			}
			set
			{
				// Turning the feature off also closes any text popup that is currently open.
				m_enableThumbnailTextInfo = value;

				// ウインドウを閉じる
				// 有効なままだとマウスが通り過ぎると次々にウインドウが開いたり閉じたりしてしまう
				if (false == value)
				{
					ClosePopupString();
				}
			}
		}

		[DefaultValue(200)]
		public int StartPopupPreviewTime
		{
			get { return m_startPopupPreviewTime; }
			set
			{
				// Each set builds a new show timer with a fresh Tick handler; the interval is
				// taken from the value just stored. The constructor sets 200 ms.
				m_startPopupPreviewTime = value;
				// ポップアップウィンドウを表示するまでの時間が更新されたらタイマーのインターバルを更新する
				this.m_showPopupPreviewTimer = new Timer();
				if (this.m_showPopupPreviewTimer != null)
				{
					this.m_showPopupPreviewTimer.Tick += new EventHandler(ShowPopupPreviewTimerEventProcessor);
					this.m_showPopupPreviewTimer.Interval = this.m_startPopupPreviewTime;
				}
			}
		}

		[DefaultValue(10000)]
		public int ClosePopupPreviewTime
		{
			get { return m_closePopupPreviewTime; }
			set
			{
				// Each set builds a new close timer in the same way. The constructor sets 10000
				// ms, which is how long a preview stays open before it closes itself.
				m_closePopupPreviewTime = value;
				// ポップアップウィンドウを自動で非表示にするまでの時間が更新されたらタイマーのインターバルを更新する
				this.m_closePopupPreviewTimer = new Timer();
				if (this.m_closePopupPreviewTimer != null)
				{
					this.m_closePopupPreviewTimer.Tick += new EventHandler(ClosePopupPreviewTimerEventProcessor);
					this.m_closePopupPreviewTimer.Interval = this.m_closePopupPreviewTime;
				}
			}
		}

		/// <summary>
		/// 背景にくっつける画像のパス
		/// 空か、画像ファイルが存在する場合のみ設定される
		/// </summary>
		[Browsable(false)]
		public string BackgroundImagePath
		{
			get
			{
				return m_backgroundImagePath;
			}
			// Null, empty and paths of existing files are passed on to the screen with stretch
			// mode. Any other path is ignored silently, and both the field and the screen keep
			// their previous image.
			set
			{
				// 空の場合か、ファイルが存在する場合のみ設定する
				if ((string.IsNullOrEmpty(value)) ||
					(File.Exists(value)))
				{
					m_backgroundImagePath = value;
					m_screen.SetBackImage(value, (int)GcMvScreenBackImageSetMode.STRECTCHE);
				}
			}
		}

		/// <summary>
		/// デフォルトではグループ切り替えを見えないようにする
		/// </summary>
		public bool IgnoreTableGroupSeparator
		{
			get
			{
				return m_ignoreTableGroupSeparator;
			}
			set
			{
				m_ignoreTableGroupSeparator = value;
			}
		}

		public bool CanDisposeThumbnailImage
		{
			get
			{
				return m_canDisposeThumbnailImage;
			}

			set
			{
				m_canDisposeThumbnailImage = value;
			}
		}

		/// <summary>
		/// X方向に最大何個描画できるか 1以上
		/// </summary>
		public int DisplayableItemCountInXByMaximumWidth
		{
			// Values below 1 throw before anything changes. A new value reruns CalculateItemSize,
			// which divides the usable width by this count; setting the same value again does
			// nothing.
			set
			{
				// 1未満に設定できない
				if (1 > value)
				{
					throw new ArgumentOutOfRangeException("value", "1未満は設定できない。");
				}

				if (m_displayableItemCountInXByMaximumWidth != value)
				{
					m_displayableItemCountInXByMaximumWidth = value;
					CalculateItemSize();
				}
			}
			get
			{
				return m_displayableItemCountInXByMaximumWidth;
			}
		}

		public override System.Drawing.Size MaximumSize
		{
			set
			{
				// Item sizes are recalculated only when the maximum size really changes, because
				// CalculateItemSize takes its width from MaximumSize.Width.
				if (base.MaximumSize != value)
				{
					base.MaximumSize = value;
					CalculateItemSize();
				}
			}
			get
			{
				return base.MaximumSize;
			}
		}

        public int MaximumVisibleTableCount
		{
			get
			{
				// Counts how many table planes fit between the focal plane and the far plane. For
				// example, with FocalLength 2000, FarPlaneDistance 12000 and DistanceBetweenTables
				// 100 the result is (int)(10000 / 100) + 1 = 101.
				ViewCamera camera = this.m_camera;
				return (int)((camera.FarPlaneDistance - camera.FocalLength)
					/ this.DistanceBetweenTables) + 1;
			}
			set
			{
				if (value <= 0)
				{
					throw new ArgumentOutOfRangeException("value", "1以上を設定してください。");
				}
				// The last visible table sits at FocalLength + DistanceBetweenTables × (value −
				// 1). The far plane is pushed one table thickness plus 1 beyond that point, so the
				// getter returns value + (int)((Thickness + 1) / DistanceBetweenTables).
				double tableMaxZ = m_camera.FocalLength
					+ this.DistanceBetweenTables * (value - 1);
				m_camera.FarPlaneDistance = GridView3DMiraclesTable.Thickness + tableMaxZ + 1;
			}
		}
		#endregion プロパティ

		#region プロパティ-GridViewSettingsのラッパー

		public ViewLight TableLight
		{
			get
			{
				return this.m_settings.TableLight;
			}
		}

		public ViewLight ItemLight
		{
			get
			{
				return this.m_settings.ItemLight;
			}
		}

		public Color GridLineColor
		{
			get
			{
				return this.m_settings.GridLineColor;
			}
		}

		/// <summary>
		/// キーカーソルの枠の色を取得します。
		/// </summary>
		public Color KeyCursorFrameColor
		{
			get
			{
				return this.m_settings.KeyCursorFrameColor;
			}
		}

		/// <summary>
		/// キーカーソル枠の幅を取得します。
		/// </summary>
		public int KeyCursorFrameSize
		{
			get
			{
				return this.m_settings.KeyCursorFrameSize;
			}
		}

		/// <summary>
		/// 表を区切る間隔を取得します。
		/// </summary>
		public int AxisLabelVisibleCount
		{
			get
			{
				return this.m_settings.AxisLabelVisibleCount;
			}
		}

		/// <summary>
		/// アイテムサムネイル領域のパディングを取得します。
		/// </summary>
		public Padding ItemAreaPadding
		{
			get
			{
				return this.m_settings.ItemAreaPadding;
			}
		}

		/// <summary>
		/// アイテムサムネイル領域の高さ／幅を取得します。
		/// </summary>
		public double ItemHeightRatio
		{
			get
			{
				return this.m_settings.ItemHeightRatio;
			}
		}

		/// <summary>
		/// X軸の目盛およびラベルの高さ(pixel)を取得します。
		/// </summary>
		public int AxisXLabelHeight
		{
			get
			{
				return this.m_settings.AxisXLabelHeight;
			}
		}

		/// <summary>
		/// Y軸の目盛およびラベルの幅（Pixel）を取得します。
		/// </summary>
		public int AxisYLabelWidth
		{
			get
			{
				return this.m_settings.AxisYLabelWidth;
			}
		}

		/// <summary>
		/// テーブル間の距離を取得します。
		/// </summary>
		public double DistanceBetweenTables
		{
			get
			{
				return this.m_settings.DistanceBetweenTables;
			}
		}

		public double EmphasizedItemDrawingRatio
		{
			get
			{
				return this.m_settings.EmphasizedItemDrawingRatio;
			}
		}

		public double EmphasizeItemNearPlane
		{
			get
			{
				return this.m_settings.EmphasizeItemNearPlane;
			}
		}

		public double EmphasizeItemFarPlane
		{
			get
			{
				return this.m_settings.EmphasizeItemFarPlane;
			}
		}
		#endregion プロパティ-GridViewSettingsのラッパー

		#region メソッド

		#region 公開メソッド

		/// <summary>
		/// 3Dビューを更新します。
		/// </summary>
		public void UpdateView()
		{
			// Holds the same lock as AttachTableGroupList and OnPaint, so the scene is not updated
			// while tables are being rebuilt. Monitor is re-entrant on the same thread.
			Monitor.Enter(this);
			try
			{
				m_scene.Update();
			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		[Obsolete("CreateTableGroupList()を利用するように変更する必要あり。")]
		public GridView3DTableGroupList GetSource()
		{
			return this.CreateTableGroupList();
		}

		[Obsolete("AttachTableGroupList()をを利用するように変更する必要あり。")]
		public void SetSource(GridView3DTableGroupList tableGroupList)
		{
			this.AttachTableGroupList(tableGroupList);
		}


		/// <summary>
		/// テーブルグループ列を生成して返します。
		/// </summary>
		/// <returns>アイテムを持たないテーブルグループ列。</returns>
		/// <remarks>
		/// 派生クラスでオーバーライドされることを前提にしています。
		/// </remarks>
		public virtual GridView3DTableGroupList CreateTableGroupList()
		{
			return new GridView3DTableGroupList(this);
		}

		/// <summary>
		/// このビューに表示するテーブルグループ列を設定します。
		/// </summary>
		/// <param name="tableGroupList">テーブルグループ列。</param>
		/// <remarks>
		/// 派生クラスでオーバーライドされることを前提にしています。
		/// </remarks>
		public virtual void AttachTableGroupList(GridView3DTableGroupList tableGroupList)
		{
			Monitor.Enter(this);
			try
			{
				// Any press in progress loses its item. The flag records this so that the matching
				// mouse move and mouse up neither drag-scroll nor clear the selection.
				m_itemAtMouseDownPositionClearedOnTableGroupChanged = false;

				if (null != m_itemAtMouseDownPosition)
				{
					m_itemAtMouseDownPosition = null;
					m_itemAtMouseDownPositionClearedOnTableGroupChanged = true;
				}

				// Runs while m_tableGroupList still points at the old list, so the old tables and
				// items are disposed and a fresh key cursor is placed in the emptied scene.
				this.RemoveAllObjectsFromScene();

				// Called before the tables are created, so the presenter of the first item can
				// adjust the item size and the cursor frame. A null or empty list leaves the
				// current sizes unchanged.
				this.AdjustItemSize(tableGroupList);
				if (null != tableGroupList)
				{
					int index = 0;
					foreach (GridView3DTableGroup tableGroups in tableGroupList.Items)
					{
						foreach (GridView3DMiraclesTable table in tableGroups.Items)
						{
							// グループ区切りを判断する。
							if (null != this.GroupSeparatorPresenter
								&& tableGroups.Items.Count - 1 <= tableGroups.Items.IndexOf(table)
								&& false == this.IgnoreTableGroupSeparator)
							{
								// Only the last table of each group gets a separator, and only
								// when a presenter exists and separators are not being ignored.
								table.Separator = this.CreateGroupSeparator();
							}

							// テーブル全体での通し番号を設定する
							table.GroupListIndex = index;
							// The numbering runs across group boundaries. For example, groups with
							// 3 and 2 tables give GroupListIndex 0, 1, 2, 3, 4, which is the order
							// that GetTable walks.
							index++;

							// アイテムを生成
							table.Create();
						}
					}
				}

				// The list is stored only after every table has been created. A null argument
				// leaves the view empty.
				m_tableGroupList = tableGroupList;

			}
			finally
			{
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// アイテムを生成して返します。
		/// </summary>
		/// <param name="presenter">アイテム表示のためのビジター。</param>
		/// <param name="physicalPosition">テーブル内の物理位置（0、0）基準。（無視される場合があります）</param>
		/// <returns>アイテム、生成されなかった場合はnull。</returns>
		/// <remarks>
		/// 派生クラスでオーバーライドされることを前提にしています。
		/// </remarks>
		public virtual GridView3DItem CreateItem(MediaObjectBase mediaObject, IGridView3DItemPresenter presenter, Point physicalPosition)
		{
			return new GridView3DMiraclesItem(this, mediaObject, presenter, physicalPosition);
		}

		[Obsolete("MediaObjectBase引数付の方を利用するように変更する必要あり。")]
		public virtual GridView3DItem CreateItem(IGridView3DItemPresenter presenter, Point physicalPosition)
		{
			return CreateItem(null, presenter, physicalPosition);
		}

		/// <summary>
		/// テーブルを生成して返します。
		/// </summary>
		/// <param name="logicalSize">テーブルの論理サイズ。</param>
		/// <param name="physicalSize">テーブルの物理サイズ。</param>
		/// <param name="physicalZPositon">テーブルのZ方向物理位置（0基準）</param>
		/// <param name="axisLabel">Y方向の表示用ラベル。</param>
		/// <returns>テーブル、生成されなかった場合はnull。</returns>
		/// <remarks>
		/// 派生クラスでオーバーライドされることを前提にしています。
		/// </remarks>
		public virtual GridView3DTable CreateTable(Size logicalSize
			, Size physicalSize, int physicalZPositon, GridView3DAxisLabel axisLabel)
		{
			return new GridView3DMiraclesTable(this, logicalSize, physicalSize, physicalZPositon, axisLabel);
		}

		/// <summary>
		/// テーブルのY軸方向のラインラベルを生成して返します。
		/// </summary>
		/// <param name="presenter">目盛ラベルのビジター</param>
		/// <returns>テーブルの目盛ラベル、生成情報がなかった場合はnull。</returns>
		/// <remarks>
		/// 派生クラスでオーバーライドされることを前提にしています。
		/// </remarks>
		public virtual GridView3DAxisLabel CreateAxisLabel(IGridView3DAxisLabelPresenter presenter)
		{
			return new GridView3DMiraclesAxisLabel(presenter);
		}

		/// <summary>
		/// 指定位置にあるアイテムを取得します。
		/// GridViewの（X、Y）左上から（※Xは右方向、Yは下方向Zは手前方向が正）
		/// </summary>
		/// <param name="point">（X、Y）座標。</param>
		/// <returns>指定位置にあるアイテムまたはnull。</returns>
		public GridView3DItem GetItemAt(Point point)
		{
			// 指定座標にあるアイテムのオブジェクトを取得する
			GcMvObjectBase obj;
			// Hit-testing is done by the screen against every object in the scene; the item is
			// found through the object's user data.
			GcMv2DPoint pos = new GcMv2DPoint(point.X, point.Y);

			obj = this.m_screen.GetObjectAtPos(ref pos, this.m_scene.GetObjectList());
			if (null == obj)
			{
				return null;
			}
			// A hit on an object that is not a GridView3DItem, such as a separator or label,
			// returns null through the as-cast.
			return obj.GetUserData() as GridView3DItem;
		}

		/// <summary>
		/// アイテムのサイズを更新します。
		/// </summary>
		public void UpdateItemSize()
		{
			if (null != m_tableGroupList)
			{
				// Resizing tables can move items and the camera. Saving the state first and
				// restoring it afterwards keeps focus, front table, camera X/Y and selection in
				// place.
				GridViewState state = this.SaveState();
				foreach (GridView3DTableGroup tableGroup in m_tableGroupList.Items)
				{
					foreach (GridView3DMiraclesTable table in tableGroup.Items)
					{
						table.Resize();
					}
				}
				this.RestoreState(state);
			}
		}

		/// <summary>
		/// 状態を保存し返します。
		/// </summary>
		/// <returns>状態を保存したオブジェクト。</returns>
		public virtual GridViewState SaveState()
		{
			// Records the key-cursor object and its table, the front table and the item at the
			// remembered front-table cursor cell, the camera position and a copy of the selection.
			GridViewState state = new GridViewState();

			List<GridView3DItem> foundItems;
			GridView3DItem keyCursorItem = this.GetItemOnKeyCursor();
			if (null != keyCursorItem)
			{
				state.FocusedObject = keyCursorItem.MediaObject;
			}

			if (null != m_keyCursor
				&& null != m_keyCursor.Table)
			{
				state.FocusedObjectZPosition = m_keyCursor.Table.GroupListIndex;
			}

			GridView3DController controller = this.m_controller;
			if (null != controller.FrontTable)
			{
				state.FrontTableIndex = controller.FrontTable.GroupListIndex;

				// キーカーソルのある位置からアイテムを取得し、ある場合はステートに保存する
				// X方向に何もないと取れない
				Rectangle rect = new Rectangle(m_frontTableKeyCursorPosition.X, m_frontTableKeyCursorPosition.Y, 0, 0);
				// A zero-size rectangle at the remembered cursor cell asks the front table for the
				// single item at that cell.
				foundItems = m_controller.FrontTable.FindItemsAtPhysicalXYArea(rect);
				if ((null != foundItems) && (0 < foundItems.Count))
				{
					state.FocusedObjectAtFrontTable = foundItems[0].MediaObject;
				}
			}
			else
			{
				// −1 marks "no front table". RestoreState takes its clearing branch for this
				// value.
				state.FrontTableIndex = -1;
			}

			if (null != m_camera)
			{
				// The camera position is copied into the state here, but RestoreState later keeps
				// the current camera Z.
				Point3D cameraPos = m_camera.Position;
				state.CameraPosition = cameraPos;
			}

			// 選択しているもののリストを保存
			if (0 < ServiceManager.Services.SelectedItem.ObjectLibrary.SelectedObjectSet.Count)
			{
				// Capacity is set first so that AddRange copies the selection set in a single
				// allocation.
				state.SelectedObjects.Capacity = ServiceManager.Services.SelectedItem.ObjectLibrary.SelectedObjectSet.Count;
				state.SelectedObjects.AddRange(ServiceManager.Services.SelectedItem.ObjectLibrary.SelectedObjectSet);
			}

			return state;
		}

		/// <summary>
		/// 状態を復元します。
		/// </summary>
		/// <param name="state">状態を保存したオブジェクト。</param>
		public virtual void RestoreState(GridViewState state)
		{
			try
			{
				// Cleared in the finally block even if a step throws, so the cursor-position
				// handler is never left switched off.
				m_restoringState = true;
				if (null != state)
				{
					// マウスで選択されている位置を復元するため、FocusedObjectとFocusedObjectZPositionとで取れたitemをキーカーソルの位置に移動させる
					// もしも前回選択されていたフォルダ等が削除されていたら見つからないので、前面にあるテーブル上の、XYを合わせた位置に移動する
					if ((null != m_tableGroupList)
						&& (0 < m_tableGroupList.Items.Count)
						&& (0 <= state.FrontTableIndex))
					{
						// GroupListIndex of the last table of the last group, which is the highest
						// index. For example, with 5 tables a saved index of 7 is clamped to 4.
						int maxZindex = m_tableGroupList.Items[m_tableGroupList.Items.Count - 1]
							.Items[m_tableGroupList.Items[m_tableGroupList.Items.Count - 1].Items.Count - 1].GroupListIndex;

						// 保存しようとしているindexを念のためクランプしておく
						state.FrontTableIndex = Math.Min(maxZindex, state.FrontTableIndex);
						state.FocusedObjectZPosition = Math.Min(maxZindex, state.FocusedObjectZPosition);

						// マウスで選択されている位置のitemを検索する
						GridView3DItem itemAtFrontTable = GetItem(state.FocusedObjectAtFrontTable, state.FrontTableIndex);

						// GetItem searches from FrontTableIndex onward, so an object that moved to
						// a later table is still found and its table is brought to the front.
						if (null != itemAtFrontTable)
						{
							m_controller.BringTableToFront(itemAtFrontTable.OwnerTable.GroupListIndex);
							m_frontTableKeyCursorPosition = itemAtFrontTable.PhysicalPosition;
						}
						else
						{
							// それでも無かったら、先頭のテーブルに変える
							GridView3DTable frontTable = this.GetTable(state.FrontTableIndex);
							// Fallback when the saved object is gone: the table at the saved index
							// comes to the front, and the loop below picks its top-left cell
							// (smallest Y, then smallest X).
							m_controller.BringTableToFront(frontTable.GroupListIndex);
							m_frontTableKeyCursorPosition = m_controller.FrontTable.Items[0].PhysicalPosition;

							// 先頭テーブルの左上をフォーカスする
							foreach (GridView3DItem item in m_controller.FrontTable.Items)
							{
								// Rows are compared before columns. For example, (5,0) wins over
								// (0,1) because its Y is smaller.
								if ((item.PhysicalPosition.Y < m_frontTableKeyCursorPosition.Y) ||
									((item.PhysicalPosition.Y == m_frontTableKeyCursorPosition.Y) && (item.PhysicalPosition.X < m_frontTableKeyCursorPosition.X)))
								{
									m_frontTableKeyCursorPosition = item.PhysicalPosition;
								}
							}
						}

						// The controller is pointed at the new front table only if it already had
						// a table.
						if (null != m_keyCursorController.Table)
						{
							m_keyCursorController.Table = m_controller.FrontTable;
						}

						if (null != m_camera)
						{
							// X and Y come from the saved state, while Z keeps the value that
							// BringTableToFront just set, so the depth matches the restored front
							// table.
							Point3D cameraPosition = state.CameraPosition;
							Point3D cameraFrontPosition = m_camera.Position;
							cameraPosition.Z = cameraFrontPosition.Z;
							m_camera.Position = cameraPosition;
						}


						// The key cursor goes back to the saved object if it can be found from its
						// saved table onward. Otherwise it goes to the front-table cell chosen
						// above.
						GridView3DItem itemAtCursor = GetItem(state.FocusedObject, state.FocusedObjectZPosition);
						if (null != itemAtCursor)
						{
							m_keyCursor.Table = itemAtCursor.OwnerTable;
							System.Drawing.Point itemPos = itemAtCursor.PhysicalPosition;
							m_keyCursor.PhysicalPosition = itemPos;
						}
						else
						{
							// キーカーソル移動
							m_keyCursor.Table = m_keyCursorController.Table;
							m_keyCursor.PhysicalPosition = m_frontTableKeyCursorPosition;
						}

						// まずアイテムに保存されている選択状態を消す
						foreach (MediaObjectBase selectedObject in ServiceManager.Services.SelectedItem.ObjectLibrary.SelectedObjectSet)
						{
							// Visual caches of the currently selected objects are cleared before
							// the set is replaced, so those items redraw as unselected.
							selectedObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
						}
						// 実際に状態に保存されている選択状態を復元するためコピーしてから上書きする。
						// 効率は悪いが前のを消すことが重要
						ServiceManager.Services.SelectedItem.ObjectLibrary.SetSelectedObject(state.SelectedObjects);
						foreach (MediaObjectBase selectedObject in ServiceManager.Services.SelectedItem.ObjectLibrary.SelectedObjectSet)
						{
							selectedObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
						}

						//後はアイテムの選択状態を反映する。
						OnFocusedItemChanged(EventArgs.Empty);

						// The controller state is refreshed and the camera updated only after
						// selection and cursor are settled, so the redraw reflects both.
						m_controller.UpdateState();
						// カメラの位置を更新する
						m_camera.Update();
					}
					else
					{
						// 前面にあるテーブルが-1なら最背面にカメラを持っていく
						foreach (MediaObjectBase selectedObject in ServiceManager.Services.SelectedItem.ObjectLibrary.SelectedObjectSet)
						{
							// Reached when there are no tables or the saved front index is −1. The
							// selection is cleared and no table is brought forward.
							selectedObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
						}

						ServiceManager.Services.SelectedItem.ObjectLibrary.ClearSelectedObjectSet();
						// 前面に持ってくるテーブルは無いので-1にする
						m_controller.BringTableToFront(-1);

						OnFocusedItemChanged(EventArgs.Empty);

						m_controller.UpdateState();
						// カメラの位置を更新する
						m_camera.Update();
					}
				}
				else
				{
					// 保存状態リストが無い場合はクリアする
					foreach (MediaObjectBase selectedObject in ServiceManager.Services.SelectedItem.ObjectLibrary.SelectedObjectSet)
					{
						selectedObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
					}

					ServiceManager.Services.SelectedItem.ObjectLibrary.ClearSelectedObjectSet();
					// 前面に持ってくるテーブルは無いので-1にする
					m_controller.BringTableToFront(-1);
					OnFocusedItemChanged(EventArgs.Empty);

					m_controller.UpdateState();
					// カメラの位置を更新する
					m_camera.Update();
				}
			}
			finally
			{
				m_restoringState = false;
			}
		}

		/// <summary>
		/// 指定したオブジェクト以外でMediaSuffing本体がオブジェクトを削除した時等に、
		/// 次にフォーカスを与えるオブジェクトを検索する時に使用する。
		/// 現在フォーカスされているオブジェクトが現在選択されているオブジェクトの中で一番先頭にあると想定しているため、
		/// ファイルの一括削除をしても画面上で一番先頭にあるものにしかフォーカスを与えない。
		/// </summary>
		/// <param name="excludeObjects">除外するオブジェクト</param>
		/// <returns>フォーカスを与えるオブジェクト</returns>
		public virtual MediaObjectBase GetFocusedObjectExcludeObjects(List<MediaObjectBase> excludeObjects)
		{
			// Without a front table there is nothing to search, so null is returned before the
			// flag is set.
			if (null == m_controller.FrontTable)
			{
				return null;
			}

			// Keeps KeyCursor_PhysicalPositionChanged from changing the selection while the cursor
			// is moved around to probe cells.
			m_findingFocuseObjectOnDeleteObjects = true;
			GridView3DItem selectedItem = null;

			try
			{
				// Puts the cursor back on the front table at its remembered cell before the search
				// starts.
				if (!m_controller.FrontTable.Equals(m_keyCursor.Table))
				{
					// キーカーソルのあるテーブルが最前面にないならここでキーカーソルを再度作成する
					m_keyCursor.Table = m_controller.FrontTable;
					m_keyCursor.PhysicalPosition = m_frontTableKeyCursorPosition;
				}

				// キーカーソルのあるテーブルから順に、除外対象に含まれていないアイテムを探す
				GridView3DTable currentTable = m_keyCursor.Table;
				// For each table, the search walks right from the cursor cell and then left from
				// it, and stops at the first item whose object is not excluded. If nothing is
				// found it moves on to later tables, and after the last table it goes back through
				// the tables before the starting one.
				bool findItem = false;
				bool isEnd = false;
				int tableDelta = 1;
				while (!isEnd)
				{
					// 最初は右方向に探し、端まで到達したら左方向に探す。
					int searchStartTableX = 1;

					// Each pass starts from the item currently under the cursor in the current
					// table.
					GridView3DItem keyCursorItem = this.GetItemOnKeyCursor();
					GridView3DItem previousKeyCursorItem = null;
					selectedItem = keyCursorItem;

					// The walk ends when the cursor falls off the items (null) or MoveX leaves it
					// on the same item, which is taken as reaching a row edge.
					while ((null != selectedItem) && (selectedItem != previousKeyCursorItem))
					{
						// アイテムが取れた場合、そのアイテムが除外対象のリストに含まれているかどうか調べる
						if (!excludeObjects.Contains(selectedItem.MediaObject))
						{
							// カーソル位置でアイテムが含まれていなかった場合
							findItem = true;

							// 次にフォーカスを与えるオブジェクトが取れたので処理終了
							break;
						}

						// 前のオブジェクトを保持する
						previousKeyCursorItem = selectedItem;

						// アイテムが含まれているのでキーカーソルを横に移動させて調べる
						m_keyCursorController.MoveX(searchStartTableX);
						// The item after the step is read back. If it is the same item, the cursor
						// could not move further in this direction.
						selectedItem = this.GetItemOnKeyCursor();
						if ((null == selectedItem) || (selectedItem == previousKeyCursorItem))
						{
							// The reversal happens only once per table: after the right walk is
							// exhausted, the cursor goes back to the first item and one step to
							// the left.
							if (0 < searchStartTableX)
							{
								// 端まで到達したが、リストに含まれていたので反対方向を調べる。
								searchStartTableX = -1;
								// If the first item was the only candidate, the left step sees the
								// same item again and the outer while exits.
								m_keyCursor.PhysicalPosition = keyCursorItem.PhysicalPosition;
								previousKeyCursorItem = keyCursorItem;
								// キーカーソルを左に移動させて調べる
								m_keyCursorController.MoveX(-1);
								selectedItem = this.GetItemOnKeyCursor();
							}
						}
					}

					if (findItem)
					{
						// 次にフォーカスを与えるオブジェクトが取れたので処理終了
						break;
					}

					// 次に調べるテーブルのテーブル全体の中でのインデックスを求める
					int tableGroupListIndex = m_keyCursor.Table.GroupListIndex + tableDelta;
					// With tableDelta −1, stepping below index 0 ends the whole search.
					if (tableGroupListIndex < 0)
					{
						// 最前面のテーブル(0が最前面状態)を超えてしまった場合
						// 終了させる
						isEnd = true;
					}
					else
					{
						// まだテーブルがある場合
						GridView3DTable table = this.GetTable(tableGroupListIndex);
						// A missing table during the forward pass means the last table was passed,
						// so the search switches to the table just before the starting table and
						// runs backward.
						if (null == table)
						{
							if (0 > tableDelta)
							{
								// 逆方向の探索中にテーブルが見つからない場合は終了
								break;
							}
							// 最後まで見つからなかったので、最初のテーブルの手前から逆方向に探す。
							tableGroupListIndex = currentTable.GroupListIndex - 1;

							// 探索を中止する位置に到達してしまった場合は終了
							if (0 > tableGroupListIndex)
							{
								isEnd = true;
								break;
							}

							table = GetTable(tableGroupListIndex);
							// From here on each table switch moves one index toward 0.
							tableDelta = -1;

							// まだ見当たらなかったら終わり
							if ((null == table))
							{
								break;
							}
						}

						// テーブルの切り替え　（次のテーブル）
						m_keyCursorController.Table = table;
					}
				}
			}
			finally
			{
				// The flag is cleared even if a cursor move throws. The cursor is left wherever
				// the search stopped.
				m_findingFocuseObjectOnDeleteObjects = false;
			}

			// The last item checked may still be excluded when every table was exhausted, so it is
			// checked again and null is returned in that case.
			if ((null == selectedItem) || excludeObjects.Contains(selectedItem.MediaObject))
			{
				return null;
			}

			return selectedItem.MediaObject;
		}

		#endregion 公開メソッド

		#region 内部メソッド

		/// <summary>
		/// 内部で使用する静的な制御オブジェクトを取得します。
		/// </summary>
		internal static GcMvControl GcMvControl
		{
			get
			{
				return s_control;
			}
		}

		/// <summary>
		/// 内部で使用するシーンオブジェクトを取得します。
		/// </summary>
		internal GcMvScene GcMvScene
		{
			get
			{
				return m_scene;
			}
		}

		/// <summary>
		/// 内部で使用するテーブルグループ列を取得します。
		/// </summary>
		internal GridView3DTableGroupList TableGroupList
		{
			get
			{
				return m_tableGroupList;
			}
		}

		/// <summary>
		/// 一つのアイテムの全体のサイズを取得します。
		/// </summary>
		internal System.Windows.Size ItemAreaSize
		{
			get
			{
				return m_currentItemAreaSize;
			}
		}

		/// <summary>
		/// サムネイルの表示領域を取得します。
		/// </summary>
		internal Rectangle ItemThumbnailBounds
		{
			get
			{
				return m_currentItemThumbnailBounds;
			}
		}

		/// <summary>
		/// 内部で使用するアイテムのサイズを取得します。
		/// </summary>
		internal Size3D ItemSize
		{
			get
			{
				return m_currentItemSize;
			}
		}

		/// <summary>
		/// キーカーソルオブジェクトを取得します。
		/// </summary>
		internal GridView3DMiraclesCursor KeyCursor
		{
			get
			{
				return m_keyCursor;
			}
		}

		/// <summary>
		/// キーカーソルのコントローラを取得します。
		/// </summary>
		internal GridView3DCursorController KeyCursorController
		{
			get
			{
				return m_keyCursorController;
			}
		}

		/// <summary>
		/// メモリ使用量が大きくなった時にthumbnailBitmapをnullに戻すクラスを取得します。
		/// </summary>
		internal GridView3DMemoryManager MemoryManager
		{
			get
			{
				return m_memoryManager;
			}
		}

		/// <summary>
		/// 状態を復元中かどうかを取得します。
		/// </summary>
		internal bool RestoringState
		{
			get
			{
				return m_restoringState;
			}
		}

		/// <summary>
		/// Scrollイベントを発生させます。
		/// </summary>
		internal void RaiseScrollEvent()
		{
			this.OnScroll(EventArgs.Empty);
		}

		/// <summary>
		/// キーカーソルの表示の切替えを行います。
		/// 自分自身がフォーカスがある状態かつ表示中のアイテムがある場合は表示し、それ以外は非表示にします。
		/// </summary>
		internal void UpdateCursorVisibility()
		{
			if (null != m_keyCursor)
			{
				// The cursor shows only while this control has focus and some table is in front,
				// and its Visible property is written only when the value actually changes.
				bool cursorVisible = this.Focused
					&& (null != m_controller.FrontTable);
				if (m_keyCursor.Visible != cursorVisible)
				{
					m_keyCursor.Visible = cursorVisible;
				}
			}
		}

		/// <summary>
		/// 表示中のテーブルのうちキーカーソルの位置にあるアイテムを取得します。
		/// </summary>
		/// <returns>表示中のテーブルのうちキーカーソルの位置にあるアイテム、見つからなかった場合はnull。</returns>
		internal GridView3DItem GetItemOnKeyCursor()
		{
			if (null == m_keyCursor.Table)
			{
				return null;
			}

			List<GridView3DItem> foundItems;
			// A zero-size rectangle at the cursor cell is how this file addresses a single cell;
			// if several items come back, the first is used.
			Rectangle rect = new Rectangle(m_keyCursor.PhysicalPosition.X, m_keyCursor.PhysicalPosition.Y, 0, 0);
			foundItems = m_keyCursor.Table.FindItemsAtPhysicalXYArea(rect);

			if ((null != foundItems) && (0 < foundItems.Count))
			{
				return foundItems[0];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// 指定されたオブジェクトを持つアイテムを取得します。
		/// </summary>
		/// <param name="object">取得するアイテムのオブジェクト。</param>
		/// <param name="startTableIndex">探索を始めるテーブルのインデックス。</param>
		/// <returns>指定されたオブジェクトを持つアイテム。取得できなかった場合はnull。</returns>
		internal GridView3DItem GetItem(MediaObjectBase @object, int startTableIndex)
		{
			// テーブル全体から指定したオブジェクトを探す
			GridView3DTableGroupList itemGroupList = m_tableGroupList;
			if (null != itemGroupList
				&& null != @object)
			{
				// Starts at −1 so the increment before each test gives the first table index 0,
				// the same numbering AttachTableGroupList assigns.
				int index = -1;
				foreach (GridView3DTableGroup groups in itemGroupList.Items)
				{
					foreach (GridView3DTable table in groups.Items)
					{
						++index;
						// Tables before startTableIndex are skipped, and the search never wraps
						// back to them. For example, start 2 searches tables 2, 3, 4 and so on.
						if (index < startTableIndex)
						{
							continue;
						}

						GridView3DItem foundItem = GetItemAtTable(table, @object);
						if (null != foundItem)
						{
							return foundItem;
						}
					}
				}
			}

			// テーブルにアイテムが見つからなかった場合は null を返す。
			return null;
		}

		internal GridView3DItem GetItem(MediaObjectBase @object)
		{
			return GetItem(@object, 0);
		}

		/// <summary>
		/// 指定されたオブジェクトを持つアイテムを、テーブルのアイテムから探して返す。
		/// </summary>
		/// <param name="table">探索対象テーブル。</param>
		/// <param name="object">探索対象オブジェクト。</param>
		/// <returns>探索対象オブジェクトを持つ、アイテム。</returns>
		internal static GridView3DItem GetItemAtTable(GridView3DTable table, MediaObjectBase @object)
		{
			if ((null != table) && (null != @object))
			{
				foreach (GridView3DItem item in table.Items)
				{
					if (@object.Equals(item.MediaObject))
					{
						return item;
					}
				}

				return null;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// 指定されたテーブルリスト上のインデックスを持つテーブルを取得します。
		/// </summary>
		/// <param name="tableGroupListIndex">テーブルのテーブルリスト上でのインデックス。</param>
		/// <returns>テーブルリスト上で指定したインデックスを持つテーブル。</returns>
		internal GridView3DTable GetTable(int tableGroupListIndex)
		{
			GridView3DTableGroupList itemGroupList = m_tableGroupList;
			if (null != itemGroupList
				&& 0 <= tableGroupListIndex)
			{
				// Walks the groups in order, counting tables until the count equals the index. A
				// negative index, a missing list or an index past the last table all return null.
				int index = 0;
				foreach (GridView3DTableGroup groups in itemGroupList.Items)
				{
					foreach (GridView3DTable table in groups.Items)
					{
						if (index == tableGroupListIndex)
						{
							return table;
						}
						++index;
					}
				}
			}
			// テーブルの数を超えても無かった場合は、nullを返す
			return null;
		}
		#endregion 内部メソッド

		#region フック

		/// <summary>
		/// ペイントイベントの発生時に呼び出されます。
		/// </summary>
		/// <param name="e">System.Windows.Forms.PaintEventArgs</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			// TryEnter skips the redraw instead of blocking the UI thread while another thread
			// holds the lock during a table rebuild or UpdateView; a redraw skipped this way is
			// not repeated by this method.
			if (Monitor.TryEnter(this))
			{
				m_screen.ReDraw();
				Monitor.Exit(this);
			}
		}

		/// <summary>
		/// グリッドビューの背景を塗る必要がある時に呼び出されます。
		/// </summary>
		/// <param name="e">System.Windows.Forms.PaintEventArgs</param>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
			// nothing to do
		}

		/// <summary>
		/// グリッドビュー上でマウスのボタンが押されたとき（一回だけ）に呼び出されます。
		/// </summary>
		/// <param name="e">System.Windows.Forms.MouseEventArgs</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			Focus();

			ClosePopupString();
			GridView3DItem foundItem;
			foundItem = GetItemAt(e.Location);
			if (foundItem != null)
			{
				// A press on an item uses the item's projected screen rectangle as the drag
				// threshold, so a drag only starts once the pointer leaves the item.
				m_dragRectangle = GetItemRectangle(foundItem as GridView3DMiraclesItem);
			}
			else
			{
				// ドラッグ開始と判断する長方形領域（マウスポインタ位置中心）を算出し、設定します。
				Size dragSize = SystemInformation.DragSize;
				// Centres the system drag size on the pointer. For example, a DragSize of 4×4 at
				// (100,100) gives the rectangle (98,98,4,4).
				m_dragRectangle = new Rectangle(
					e.Location.X - dragSize.Width / 2, // X座標（左端）
					e.Location.Y - dragSize.Height / 2, // Y座標（上端）
					dragSize.Width, // 幅
					dragSize.Height); // 高さ
			}

			MediaObjectLibrary library = ServiceManager.Services.SelectedItem.ObjectLibrary;
			foundItem = GetItemAt(e.Location);
			m_itemAtMouseDownPosition = foundItem;

			// Ctrl-presses leave both cursor and selection alone here; OnMouseUp toggles the item
			// instead.
			if ((foundItem != null) && (Keys.Control != (Control.ModifierKeys & Keys.Control)))
			{
				if (e.Button == MouseButtons.Left)
				{
					// Only left presses record a start point, so only left drags can produce a
					// rotation in OnMouseUp.
					m_mouseDownPosition = e.Location;
				}

				if (m_itemAtMouseDownPosition.OwnerTable.Equals(m_controller.FrontTable))
				{
					// フォーカスされているテーブル内であることが事前にわかるので
					// キーカーソルを移動したときのイベントを無視する。
					m_modifiersOnKeyCursorMove = Control.ModifierKeys;

					// A right-click with Shift leaves the cursor where it is, so an existing range
					// selection survives for the context menu.
					if ((e.Button != MouseButtons.Right)
						|| (Keys.Shift != (m_modifiersOnKeyCursorMove & Keys.Shift)))
					{
						// A plain press on an already selected item is passed to the position
						// handler as Control, which leaves the selection alone so a multi-item
						// drag can follow.
						if ((library.SelectedObjectSet.Contains(
							m_itemAtMouseDownPosition.MediaObject))
							&& (Keys.Shift != (m_modifiersOnKeyCursorMove & Keys.Shift)))
						{
							// 選択しているものの上でクリックしていた場合、
							// ClearSelectionを発生させないようにする。
							m_modifiersOnKeyCursorMove = Keys.Control;
						}

						// The cursor is moved through the controller, so the position handler sees
						// m_modifiersOnKeyCursorMove and applies Shift range selection or single
						// selection.
						m_keyCursor.Table = m_itemAtMouseDownPosition.OwnerTable;
						m_keyCursorController.MoveToPhysicalPosition(
							m_itemAtMouseDownPosition.PhysicalPosition);
					}

					// Reset right after the move so that later moves from other sources are not
					// treated as modified.
					m_modifiersOnKeyCursorMove = Keys.None;
				}
				else
				{
					// For an item on a background table, the cursor table and position are set
					// directly and the controller is not used.
					m_keyCursor.Table = m_itemAtMouseDownPosition.OwnerTable;
					m_keyCursor.PhysicalPosition = m_itemAtMouseDownPosition.PhysicalPosition;
				}
			}

			base.OnMouseDown(e);
		}

		/// <summary>
		/// マウスが移動したときに呼び出されます。
		/// </summary>
		/// <param name="e">System.Windows.Forms.MouseEventArgs</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// ドラッグ中です。ドラッグ対象を検索、対象があればドラッグを開始します。
			if (0 != (e.Button & (MouseButtons.Left | MouseButtons.Right)))
			{
				// ドラッグ可能領域の外にマウスポインタが移動しているかどうか調べます。
				if ((m_dragRectangle != Rectangle.Empty) && !m_dragRectangle.Contains(e.Location))
				{
					// マウスにドラッグ対象アイテムがくっついていた場合は
					// DoDragDropを行いオブジェクトをコピーする
					if (m_itemAtMouseDownPosition != null)
					{
						MediaObjectLibrary library
							= ServiceManager.Services.SelectedItem.ObjectLibrary;

						// The current modifiers are captured for the cursor move below. With Ctrl
						// held the pressed item is first added to the selection, so a Ctrl-drag
						// carries it.
						m_modifiersOnKeyCursorMove = Control.ModifierKeys;
						if ((m_modifiersOnKeyCursorMove & Keys.Control) == Keys.Control)
						{
							// ドラッグをする場合はコピー選択になる
							SelectItem(m_itemAtMouseDownPosition);
						}

						// Same cursor placement as in OnMouseDown: through the controller on the
						// front table, directly on other tables.
						if (m_itemAtMouseDownPosition.OwnerTable.Equals(m_controller.FrontTable))
						{
							// フォーカスされているテーブル内であることが事前にわかるので
							// キーカーソルを移動したときのイベントを無視する。
							m_keyCursor.Table = m_itemAtMouseDownPosition.OwnerTable;
							m_keyCursorController.MoveToPhysicalPosition(
								m_itemAtMouseDownPosition.PhysicalPosition);
						}
						else
						{
							m_keyCursor.Table = m_itemAtMouseDownPosition.OwnerTable;
							m_keyCursor.PhysicalPosition = m_itemAtMouseDownPosition.PhysicalPosition;
						}
						m_modifiersOnKeyCursorMove = Keys.None;

						// ドラッグ対象がある場合のみドラッグする
						if (0 < library.SelectedObjectSet.Count)
						{
							// The data object carries the selected object set. A file drop list of
							// the objects' PathText values is added only when the service reports
							// that media objects can be copied.
							DataObject data = new DataObject(ServiceManager.Services.SelectedItem.ObjectLibrary.SelectedObjectSet);
							if (ServiceManager.Services.SelectedItem.CanCopyMediaObjects)
							{
								StringCollection fileNames = new StringCollection();
								foreach (MediaObjectBase obj in ServiceManager.Services.SelectedItem.ObjectLibrary.SelectedObjectSet)
								{
									fileNames.Add(obj.PathText);
								}
								data.SetFileDropList(fileNames);
							}

							// ドラッグ対象をセット
							DoDragDrop(data, DragDropEffects.Copy);
							// Cleared after DoDragDrop returns, so the mouse up that ends the
							// gesture neither raises ItemClicked nor rotates the item.
							m_itemAtMouseDownPosition = null;
						}
					}
					else if (true == m_itemAtMouseDownPositionClearedOnTableGroupChanged)
					{
						// テーブルグループ切り替えによって、クリアされました。
						// ドラッグによるスクロールなどは行わないようにするための処理です。
						m_dragRectangle = Rectangle.Empty;
					}
					else
					{
						// ドラッグは開始十分な距離に達しました。
						if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
						{
							// A drag on empty space without Ctrl drops the current selection
							// before scrolling starts.
							this.ReleaseAllItemsSelection();
							m_camera.Update();
						}

						// ドラッグ開始の距離を満たしたので
						m_dragRectangle = Rectangle.Empty;

						// マウスを移動した開始を記録しておく
						m_previousMousePosition = e.Location;

						// スクロールフラグをONにする
						m_isDragScrolling = true;
					}
				}
				else if (m_isDragScrolling)
				{
					// カメラオブジェクトの位置のX座標を、マウスポインタのX方向移動量だけ移動します。
					Point3D camera = m_camera.Position;
					// The camera moves against the pointer in X and with it in Y, because screen Y
					// grows downward. For example, a move of +10, +5 pixels gives camera X −10 and
					// camera Y +5.
					camera.X -= (e.X - m_previousMousePosition.X) / 1;

					// カメラオブジェクトの位置のY座標を、マウスポインタのY方向移動量だけ移動します。
					// 画面に写す座標系は上向き方向がY軸正の方向になっているので、Y方向は逆に移動させます。
					double positionY = e.Y - m_previousMousePosition.Y;
					camera.Y += positionY / 1;

					// カメラを移動します。
					m_controller.MoveCameraTo(camera);

					// 次のイベントが発生するまで、時間がかかる可能性があるので、直前のマウスポインタ位置を更新しておきます。
					m_previousMousePosition = e.Location;
				}
			}
			else
			{
                // With no button held, hovering drives the preview timers; a null here closes any
                // preview.
                GridView3DMiraclesItem item = GetItemAt(e.Location) as GridView3DMiraclesItem;
				if ((null != item) && (null != this.m_showPopupPreviewTimer))
				{
					if (this.m_popupPreviewShowing)
					{
						// 同じアイテムの中でマウスポインタが移動しただけなら何もしない
						if (!item.Equals(m_popupPreviewShowingItem))
						{
							// 違うアイテムに乗り移った場合はポップアップのタイマーを止めて閉じる
                            ClosePopupPreviewWindow();
						}
					}
					else
					{
						// The show timer starts only when the pointer reaches a different item
						// than last time, so moving within one item does not restart the
						// countdown.
						if (!this.m_showPopupPreviewTimer.Enabled)
						{
							// タイマーが有効になっていないかつ、前回のマウス移動時のアイテムではない
							if(m_mouseEnteredItem != item)
							{
								// アイテム上にマウスポインタが来てから一定の時間後にポップアップウィンドウを作成するタイマー開始
								this.m_showPopupPreviewTimer.Start();
							}
						}
						// 現在のアイテムを前回のマウス位置のアイテムとして記録
                        m_mouseEnteredItem = item;

					}
				}
				else
				{
					// アイテムの上ではない場合はタイマーが起動していた場合は停止して閉じる
					// もしポップアップウインドウが表示されていても閉じる
                    ClosePopupPreviewWindow();

                    m_mouseEnteredItem = null;
				}
			}

			base.OnMouseMove(e);
		}

		/// <summary>
		/// マウスのボタンが離されたとき（一回だけ）に呼び出されます。
		/// </summary>
		/// <param name="e">System.Windows.Forms.MouseEventArgs</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// Set only for a plain left click, and used after the drag state is reset to decide
			// whether to rotate.
			GridView3DItem itemAtMouseDownPosition = null;

			if (m_itemAtMouseDownPosition != null)
			{
				if (e.Button == MouseButtons.Left)
				{
					// Ctrl+left toggles only the clicked item. The cursor is then moved with Ctrl
					// in the modifiers, so the position handler leaves the rest of the selection
					// untouched.
					if (Keys.Control == (Control.ModifierKeys & Keys.Control))
					{
						// ctrlキーが押されていた場合は、もともと選択されたアイテムは
						// クリアするべきではないので、このアイテムの選択状態を反転する。
						m_modifiersOnKeyCursorMove = Control.ModifierKeys;
						ReverseItemSelection(m_itemAtMouseDownPosition);
						if (m_itemAtMouseDownPosition.OwnerTable.Equals(m_controller.FrontTable))
						{
							// フォーカスされているテーブル内であることが事前にわかるので
							// キーカーソルを移動したときのイベントを無視する。
							m_keyCursor.Table = m_itemAtMouseDownPosition.OwnerTable;
							m_keyCursorController.MoveToPhysicalPosition(
								m_itemAtMouseDownPosition.PhysicalPosition);
						}
						else
						{
							m_keyCursor.Table = m_itemAtMouseDownPosition.OwnerTable;
							m_keyCursor.PhysicalPosition = m_itemAtMouseDownPosition.PhysicalPosition;
						}
						m_modifiersOnKeyCursorMove = Keys.None;
					}
					else
					{
						// 最前面のテーブルだったら回すかどうか判断する為に保持
						itemAtMouseDownPosition = m_itemAtMouseDownPosition;

						// Plain left release: the cursor is moved with the live modifiers, so
						// Shift extends a range from the anchor and no modifier selects just this
						// item.
						m_modifiersOnKeyCursorMove = Control.ModifierKeys;

						if (m_itemAtMouseDownPosition.OwnerTable.Equals(m_controller.FrontTable))
						{
							// フォーカスされているテーブル内であることが事前にわかるので
							// キーカーソルを移動したときのイベントを無視する。
							m_keyCursor.Table = m_itemAtMouseDownPosition.OwnerTable;
							m_keyCursorController.MoveToPhysicalPosition(
								m_itemAtMouseDownPosition.PhysicalPosition);
						}
						else
						{
							m_keyCursor.Table = m_itemAtMouseDownPosition.OwnerTable;
							m_keyCursor.PhysicalPosition = m_itemAtMouseDownPosition.PhysicalPosition;
						}
						m_modifiersOnKeyCursorMove = Keys.None;
					}
				}

				// マウスクリックされたアイテムを通知します。
				OnItemClicked(new GridView3DItemClickedEventArgs(m_itemAtMouseDownPosition));

				// サムネイルのテキスト情報用ウインドウを開く
				if (e.Button == MouseButtons.Left)
				{
					Point location = new Point(e.Location.X, e.Location.Y);
					ShowPopupString(m_itemAtMouseDownPosition, location);
				}

				// The click event and the text popup fire for a press that was not turned into a
				// drag-and-drop; the item is then forgotten.
				m_itemAtMouseDownPosition = null;
			}
			else
			{
				// A press whose item was dropped by a table-list swap is finished here without
				// clearing the selection, and the flag is reset for the next gesture.
				if (m_itemAtMouseDownPositionClearedOnTableGroupChanged)
				{
					// テーブルグループ切り替えによって、クリアされました。
					// ドラッグによるスクロールなどは行わないようにするための処理です。
					m_itemAtMouseDownPositionClearedOnTableGroupChanged = false;
				}
				else
				{
					// A plain click on empty space clears the selection; with Ctrl held the
					// selection is kept.
					if ((Control.ModifierKeys & Keys.Control) != Keys.Control)
					{
						this.ReleaseAllItemsSelection();
						m_camera.Update();
					}
				}
			}

			// ドラッグ検出データをを初期化し、ドラッグ検出を解除します。
			m_dragRectangle = Rectangle.Empty;

			// スクロールフラグをOFFにします。
			m_isDragScrolling = false;

			// Rotation needs a plain left release over a front-table item whose press point was
			// recorded. A press at exactly (0,0) counts as not recorded.
			if ((null != itemAtMouseDownPosition)
				&& (e.Button == MouseButtons.Left) // マウスの左ボタンが離され
				&& (Keys.Control != (Control.ModifierKeys & Keys.Control)) // Ctrlキーが押されていない
				&& (itemAtMouseDownPosition.OwnerTable.Equals(m_controller.FrontTable)) // 押された場所は最前面にあるテーブルだった
				&& (m_mouseDownPosition != Point.Empty)) // マウスのボタンが押されたとき押されていた場所の座標が記録されていないならアイテムを回転させない
			{
				// 回転処理
				this.RotateObject(itemAtMouseDownPosition, m_mouseDownPosition, e.Location);
				// The press point is reset only after a rotation check. A left press that ends on
				// a Ctrl release, a background table or empty space keeps its old value until the
				// next left press overwrites it.
				m_mouseDownPosition = Point.Empty;
			}

			base.OnMouseUp(e);

			// マウスの右ボタンが押されたときはコンテキストメニューを表示する
			if ((e.Button == MouseButtons.Right) &&
				(null != m_contextMenuStrip))
			{
				// The context menu is shown after the base handler, at the release point in client
				// coordinates.
				m_contextMenuStrip.Show(this, e.Location);
			}
		}

		/// <summary>
		/// マウスのホイールが回されたときに呼び出されます。
		/// </summary>
		/// <param name="e">System.Windows.Forms.MouseEventArgs</param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			// Any wheel turn closes the text popup first.
			ClosePopupString();

			// [MSedj2-533] 対応
			// Altが押されていない時は画面をスクロールさせる
			if (0 == (Control.ModifierKeys & Keys.Alt))
			{
				int deltaRow;
				int wheelScrollDelta = SystemInformation.MouseWheelScrollDelta;
				int wheelScrollLines = SystemInformation.MouseWheelScrollLines;
				// Converts wheel notches to rows. For example, Delta 120, 3 lines and a delta of
				// 120 give −3, so turning the wheel away from the user scrolls up.
				deltaRow = (-(e.Delta * wheelScrollLines / wheelScrollDelta));

				m_controller.ScrollCells(0, deltaRow);
				base.OnMouseWheel(e);
			}
			else
			{
				// Altが押されたらテーブルをスクロールさせる
				// テーブルをスライドさせる
				TimeSpan span = DateTime.Now - m_lastMouseWheelEventProcessTime;
				// With Alt held, wheel events that arrive within 100 ms of the last handled one
				// are dropped, so a fast spin moves one table at a time.
				if (span.TotalMilliseconds >= s_ignoreMouseWheelEventTime)
				{
					// Only the sign of Delta is used, so each handled event slides the tables by
					// one step whatever the wheel speed.
					m_controller.ScrollZ(Math.Sign(e.Delta));

					base.OnMouseWheel(e);
					m_lastMouseWheelEventProcessTime = DateTime.Now;
				}
			}
		}

		/// <summary>
		/// マウスのボタンが押された後一定時間の間にダブルクリックされたときに呼び出されます。
		/// </summary>
		/// <param name="e">System.Windows.Forms.MouseEventArgs</param>
		protected override void OnMouseDoubleClick(MouseEventArgs e)
		{
            GridView3DMiraclesItem item = GetItemAt(e.Location) as GridView3DMiraclesItem;
			if (item != null)
			{
				// Only double-clicks on an item raise ItemDoubleClicked; double-clicks on empty
				// space are ignored.
				OnItemDoubleClicked(new GridView3DItemClickedEventArgs(item));
			}
		}

		/// <summary>
		/// グリッドビューのサイズが変更されたときに呼び出されます。
		/// </summary>
		/// <param name="e">System.EventArgs</param>
		protected override void OnSizeChanged(System.EventArgs e)
		{
			// Mono sizes the window while the constructor creates the handle, before the
			// controller exists.
			if (m_controller == null)
			{
				return;
			}
			m_controller.OnGridViewSizeChanged();
		}

		/// <summary>
		/// Scrollイベントを発生させます。
		/// </summary>
		/// <param name="e">System.EventArgs</param>
		protected virtual void OnScroll(EventArgs e)
		{
			if (null != Scroll)
			{
				Scroll(this, e);
			}
		}

		public event EventHandler<GridView3DItemClickedEventArgs> ItemClicked;
		public event EventHandler<GridView3DItemClickedEventArgs> ItemDoubleClicked;
		public event EventHandler<GridView3DItemClickedEventArgs> ItemMouseEntered;
		public event EventHandler ItemMouseLeaved;
		public event ItemRotateEventHandler ItemRotate;

		/// <summary>
		/// MouseClickedイベントを発生させます。
		/// </summary>
		/// <param name="e">GridView3DItemClickedEventArgs。</param>
		protected virtual void OnItemClicked(GridView3DItemClickedEventArgs e)
		{
			if (ItemClicked != null)
			{
				ItemClicked(this, e);
			}
		}

		/// <summary>
		/// MouseDoubleClickedイベントを発生させます。
		/// </summary>
		/// <param name="e">GridView3DItemClickedEventArgs。</param>
		protected virtual void OnItemDoubleClicked(GridView3DItemClickedEventArgs e)
		{
			if (ItemDoubleClicked != null)
			{
				ItemDoubleClicked(this, e);
			}
		}

		/// <summary>
		/// ItemMouseEnteredイベントを発生させます。
		/// </summary>
		/// <param name="e">GridView3DItemClickedEventArgs。</param>
		protected virtual void OnItemMouseEntered(GridView3DItemClickedEventArgs e)
		{
			// 文字列ウインドウを閉じてから、アイテムにマウスポインタが来たことを通知する
			bool isEnabled = true;
			ClosePopupString();

			if (ItemMouseEntered != null)
			{
				ItemMouseEntered(this, e);
			}

			// マウスポインタを少し長い時間アイテムの上に合わせたままにしておくとポップアップウィンドウを閉じる
			if (this.m_closePopupPreviewTimer != null)
			{
				// Stopping a running close timer before starting it again resets the countdown, so
				// the preview closes ClosePopupPreviewTime after the latest entry.
				if (this.m_closePopupPreviewTimer.Enabled == isEnabled)
				{
                    this.m_closePopupPreviewTimer.Stop();
                }
				// 閉じるためのタイマー動作開始
				this.m_closePopupPreviewTimer.Start();
			}
		}

		protected virtual void OnItemMouseLeaved(EventArgs e)
		{
			if (ItemMouseLeaved != null)
			{
				ItemMouseLeaved(this, e);
			}
		}

		/// <summary>
		/// ItemRotateイベントを発生させます。
		/// </summary>
		/// <param name="e">回転方向</param>
		protected virtual void OnItemRotate(RotateDirection e)
		{
			if (ItemRotate != null)
			{
				ItemRotate(this, e);
			}
		}

		#region FocusedItemChangedイベント

		/// <summary>
		/// フォーカスを持つアイテムが変更されたときに発生します。
		/// </summary>
		public event EventHandler FocusedItemChanged;

		/// <summary>
		/// フォーカスを持つアイテムが変更されたときに発生します。
		/// </summary>
		/// <param name="e">イベントデータ。</param>
		protected virtual void OnFocusedItemChanged(EventArgs e)
		{
			if (null != FocusedItemChanged)
			{
				FocusedItemChanged(this, e);
			}
		}
		#endregion FocusedItemChangedイベント

		/// <summary>
		/// このコントロールへのキーの押下を処理します。
		/// </summary>
		/// <param name="e">System.Windows.Forms.KeyEventArgs</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			GridView3DItem item;
			// Arrow and page keys close the text popup and mark the event handled. Keys not listed
			// here go to the base handler.
			switch (e.KeyCode)
			{
					case Keys.Enter:
					// 選択しているアイテムをダブルクリックする処理。

					// キーカーソルがないとき
					if (null == m_keyCursor)
					{
						// 何もしない
						break;
					}

					// キーカーソルが指しているアイテムを探す
					item = this.GetItemOnKeyCursor();
					// Enter on an empty cell does nothing; on an item it raises the same event as
					// a double-click.
					if (null == item)
					{
						// 何もしない
						break;
					}

					// ダブルクリックをしたときと同じ通知処理を呼ぶ
					OnItemDoubleClicked(new GridView3DItemClickedEventArgs(item));
					break;
				case Keys.Space:
                    // Space adds the cursor item to the selection, and Ctrl+Space toggles it.
                    ChangeItemSelectionOnKeyCursor(e.Modifiers);
					break;
				case Keys.PageUp:
					ClosePopupString();
					//アイテムの上移動
					m_controller.ScrollY(-1);
					// PageUp and PageDown scroll one step within the front table through the
					// controller; the key cursor is not moved.
					e.Handled = true;
					break;
				case Keys.PageDown:
					ClosePopupString();
					//アイテムの下移動
					m_controller.ScrollY(1);
					e.Handled = true;
					break;
				case Keys.Left:
					ClosePopupString();
					//キーカーソルの左移動
					MoveKeyCursor(new Point(-1, 0), e.Modifiers);
					e.Handled = true;
					break;
				case Keys.Right:
					ClosePopupString();
					//キーカーソルの右移動
					MoveKeyCursor(new Point(1, 0), e.Modifiers);
					e.Handled = true;
					break;
				case Keys.Up:
					ClosePopupString();
					//キーカーソルの上移動
					MoveKeyCursor(new Point(0, -1), e.Modifiers);
					e.Handled = true;
					break;
				case Keys.Down:
					ClosePopupString();
					//キーカーソルの下移動
					MoveKeyCursor(new Point(0, 1), e.Modifiers);
					e.Handled = true;
					break;
				case Keys.A:
					if (!e.Control)
					{
						break;
					}

					// Ctrl+A adds every item of the front table to the selection without clearing
					// items selected on other tables.
					this.SelectAllItemsOnFrontTable();
					m_camera.Update();

					break;
				case Keys.Apps:
					ClosePopupString();
					//メニューのドロップダウン表示の切替え
					if ((null != m_mainMenuStrip))
					{
						// The Apps key toggles the drop-down of the main menu root item when one
						// has been assigned.
						if (m_mainMenuStrip.IsOnDropDown)
						{
							m_mainMenuStrip.HideDropDown();
						}
						else
						{
							m_mainMenuStrip.ShowDropDown();
						}
					}
					e.Handled = true;
					break;
				default:
					base.OnKeyDown(e);
					break;
			}
		}

		/// <summary>
		/// このコントロールへのキーの押下を処理します。
		/// </summary>
		/// <param name="e">System.Windows.Forms.KeyEventArgs</param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (Keys.Menu == e.KeyCode)
			{
				e.Handled = true;
			}

			base.OnKeyUp(e);
		}

		/// <summary>
		/// キー入力かどうかを判定し、キー入力の場合にキーイベントを発生させます。
		/// </summary>
		/// <param name="keyData">キーデータ、上、下、左、右（Shift付きを含む）、Altを指定。</param>
		/// <returns>キー入力はTrue。</returns>
		protected override bool IsInputKey(Keys keyData)
		{
			// Plain and Shift arrow keys are claimed as input keys so they reach OnKeyDown instead
			// of moving focus to another control; Ctrl combinations take the default path.
			switch (keyData)
			{
				case Keys.Up:
				case Keys.Down:
				case Keys.Left:
				case Keys.Right:
				case Keys.Shift | Keys.Up:
				case Keys.Shift | Keys.Down:
				case Keys.Shift | Keys.Left:
				case Keys.Shift | Keys.Right:
				case Keys.Alt:
					return true;
				default:
					return base.IsInputKey(keyData);
			}
		}

		/// <summary>
		/// コントロールオブジェクトでキーの組み合わせを処理します。
		/// </summary>
		/// <param name="msg">キーが押された時の Windows メッセージを表す、System.Windows.Forms.Message への参照渡しパラメーター。</param>
		/// <param name="keyData">System.Windows.Forms.Keys 値の 1 つ。これはキーを表します。</param>
		/// <returns>このコントロールがキーを処理した場合はtrue。</returns>
		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// Alt combinations are handled here, before the key-down stage, and return true so the
			// form does not process them further.
			switch (keyData)
			{
				//テーブルを移動する。
				case (Keys.Alt | Keys.PageUp):
					ClosePopupString();
					m_controller.ScrollZ(1);
					return true;

				//テーブルを逆方向に移動する。
				case (Keys.Alt | Keys.PageDown):
					ClosePopupString();
					m_controller.ScrollZ(-1);
					return true;

				//最背面へ移動
				case (Keys.Alt | Keys.End):
					ClosePopupString();
					m_controller.JumpToEndTable();
					return true;

				//最前面へ移動
				case (Keys.Alt | Keys.Home):
					ClosePopupString();
					// Alt+Home brings the table with GroupListIndex 0 to the front.
					m_controller.BringTableToFront(0);
					return true;

				default:
					return base.ProcessCmdKey(ref msg, keyData);
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			// マウスポインタがアイテムの上から移動した場合はポップアップウィンドウを閉じる
            ClosePopupPreviewWindow();

            // 内部で保持しているマウスが上を通過していたアイテムのリセット
            m_mouseEnteredItem = null;

			// マウスポインタがアイテムから離れたらサムネイルの文字列ウインドウは閉じる
			ClosePopupString();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			// Focus changes show or hide the key cursor, and the camera update makes the change
			// visible.
			UpdateCursorVisibility();
			m_camera.Update();
		}

		protected override void OnLostFocus(EventArgs e)
		{
			UpdateCursorVisibility();
			m_camera.Update();
		}

		#endregion フック

		#region プライベートメソッド

		/// <summary>
		/// シーン、制御、スクリーンを作成します。
		/// </summary>
		private void CreateMiracles()
		{
			// Miraclesとの連係用オブジェクトを生成する。
			m_scene = new GcMvScene();
			// The scene is tied to the shared static control, and the same engine camera is added
			// to both scene and screen.
			m_scene.Init(s_control);

			// 内部のカメラ
			m_camera = new ViewCamera(this);
			m_scene.AddCamera(m_camera.GcMvCamera);

			// ディスプレイ
			m_screen = new GcMvScreen();
			Color background;
			GcMvRGB backRGB = new GcMvRGB(0, 0, 0);
			// Reading Handle creates the window handle during construction, which can raise size
			// events before m_controller exists.
			IntPtr screenHandle = Handle;
			// The screen draws into this control's window on a black background.
			m_screen.Init(s_control, screenHandle, ref backRGB, null
				, (int)GcMvScreenFlagKey.BACKGROUND_COLOR | (int)GcMvScreenFlagKey.RESULT_DRAW
				| (int)GcMvScreenFlagKey.RESULT_DRAW);
			m_screen.AddCamera(m_camera.GcMvCamera);

			// カーソルの作成とプロパティー初期化
			m_keyCursor = new GridView3DMiraclesCursor(this);
			// The cursor takes its frame colour and width from the current settings, and the
			// position handler is attached so that cursor moves update the selection.
			m_keyCursor.Create();
			background = this.KeyCursorFrameColor;
			m_keyCursor.FrameColor = background;
			m_keyCursor.FrameWidth = this.KeyCursorFrameSize;

			RegisterKeyCursorEventHandler();
		}

		/// <summary>
		/// MiraclesとのオブジェクトのGC.Collectの解放対象にします。
		/// </summary>
		private void DeleteMiracles()
		{
			// Tables and items are disposed first, then the cursor, scene, camera and screen. Each
			// field is set to null, so a second call skips them.
			this.DeleteMiraclesObjects();

			// カーソル オブジェクト
			if (null != m_keyCursor)
			{
				// The handler is detached before disposal, so the old cursor object no longer
				// calls back into this control.
				UnregisterKeyCursorEventHandler();
				IDisposable key = m_keyCursor;
				if (null != key)
				{
					key.Dispose();
				}
				m_keyCursor = null;
			}

			// シーン オブジェクト
			if (null != m_scene)
			{
				((IDisposable)m_scene).Dispose();
				m_scene = null;
			}

			// カメラ オブジェクト
			if (null != m_camera)
			{
				m_camera.Dispose();
				m_camera = null;
			}

			// スクリーン オブジェクト
			if (null != m_screen)
			{
				((IDisposable)m_screen).Dispose();
				m_screen = null;
			}
		}

		/// <summary>
		/// Miraclesが保持しているテーブルやアイテムのオブジェクトを解放対象にします。
		/// </summary>
		private void DeleteMiraclesObjects()
		{
			// テーブル、およびアイテムのオブジェクト
			if (null != m_tableGroupList)
			{
				// Disposes every item, every separator that implements IDisposable, and every
				// table of the current list. The list reference itself is kept.
				foreach (GridView3DTableGroup tableGroup in m_tableGroupList.Items)
				{
					foreach (GridView3DMiraclesTable table in tableGroup.Items)
					{
						foreach (GridView3DMiraclesItem item in table.Items)
						{
							if (null != item)
							{
								((IDisposable)item).Dispose();
							}
						}
						if (null != table.Separator)
						{
							IDisposable separator = table.Separator as IDisposable;
							if (null != separator)
							{
								separator.Dispose();
							}
						}
						((IDisposable)table).Dispose();
					}
				}
			}
		}

		private void RemoveAllObjectsFromScene()
		{
			if (null != m_scene)
			{
				// Clearing the scene also discards the cursor, so a new one is built and given the
				// current frame settings.
				m_scene.RemoveAllObjects();
				if (null != m_keyCursor)
				{
					UnregisterKeyCursorEventHandler();
					((IDisposable)m_keyCursor).Dispose();
				}

				m_keyCursor = new GridView3DMiraclesCursor(this);
				m_keyCursor.Create();
				Color color = this.KeyCursorFrameColor;
				m_keyCursor.FrameColor = color;
				m_keyCursor.FrameWidth = this.KeyCursorFrameSize;

				RegisterKeyCursorEventHandler();
				// The controller must be given the new cursor, or its moves would act on the
				// disposed one.
				m_keyCursorController.Cursor = m_keyCursor;
			}
			// The old tables and items are disposed after the scene is emptied.
			this.DeleteMiraclesObjects();
		}

		/// <summary>
		/// グループ区切りを作成します。
		/// </summary>
		/// <returns>グループ区切りを返します。</returns>
		private GridView3DGroupSeparator CreateGroupSeparator()
		{
			return new GridView3DMiraclesGroupSeparator(this, GroupSeparatorPresenter);
		}

		/// <summary>
		/// 指定した座標にあるアイテムに相当するテーブルの物理位置を返す
		/// </summary>
		/// <param name="table">テーブル</param>
		/// <param name="point">座標</param>
		/// <returns>テーブル上の物理位置</returns>
		private Point GetPhysicalPositionAt(GridView3DTable table, Point point)
		{
			// 奥行を算出します。
			double fDepth = (table as GridView3DMiraclesTable).Position.Z - m_camera.Position.Z;

			System.Windows.Point meshPoint = new System.Windows.Point();

			// 横方向の３次元空間での座標値を、ピクセルに対する座標変換式に代入して算出します。
			int centerWidth = (Size.Width / 2);
			// Inverse of the projection used in GetItemRectangle: a pixel offset from the centre
			// is scaled by depth / FocalLength into scene units.
			meshPoint.X = m_camera.Position.X +
						(((point.X - centerWidth) * fDepth) / m_camera.FocalLength);

			// 縦方向の３次元空間での座標値を、ピクセルに対する座標変換式に代入して算出します。
			int centerHeight = (Size.Height / 2);
			// The screen Y offset is scaled the same way and then offset by the camera Y position
			// rather than added to it.
			meshPoint.Y = (((point.Y - centerHeight) * fDepth) / m_camera.FocalLength) - m_camera.Position.Y;

			// アイテム領域のサイズで割って物理位置を求める
			System.Windows.Size itemAreaSize = this.ItemAreaSize;
			// Division by the item area size and truncation toward zero turn the scene coordinates
			// into a column and row.
			Point physicalPosition = new Point((int)(meshPoint.X / itemAreaSize.Width), (int)(meshPoint.Y / itemAreaSize.Height));

			return physicalPosition;
		}

		/// <summary>
		/// カメラの操作に対応するアニメーションの速度を設定します。
		/// </summary>
		private void ChangeScrollSpeed()
		{
			// The duration comes from the shared CommonGridViewSettings; AnimationSteps is set to
			// 0.
			GridView3DAnimationSettings settings = new GridView3DAnimationSettings();

			settings.Duration = CommonGridViewSettings.Instance.CurrentDurationTime;
			settings.AnimationSteps = 0;

			m_controller.AnimationSettings = settings;
		}

		/// <summary>
		/// アイテムのサイズを計算します。
		/// </summary>
		private void CalculateItemSize()
		{
			int xLabelArea;
			double itemWidth;
			double itemHeight;

			// MaximumSize, not the current size, defines the width that the items are laid out
			// across.
			Size maximumSize = this.MaximumSize;
			xLabelArea = maximumSize.Width - AxisYLabelWidth;
			System.Windows.Size calculatedItemAreaSize = new System.Windows.Size();
			Size3D calculatedItemSize = new Size3D();

			// Integer division before widening. For example, width 1000 minus a label width of 50
			// leaves 950, and with 4 items per row each item area is 237 wide.
			itemWidth = Math.Max(0, (xLabelArea / m_displayableItemCountInXByMaximumWidth));
			calculatedItemAreaSize.Width = itemWidth;

			// Horizontal padding is taken off the item's area to give the drawable item width,
			// never below 0. For example, 237 − 10 = 227.
			itemWidth = Math.Max(0, itemWidth - this.ItemAreaPadding.Horizontal);
			// The height follows the settings ratio. For example, 227 × 0.75 = 170.25.
			itemHeight = this.ItemHeightRatio * itemWidth;
			calculatedItemSize.X = itemWidth;
			calculatedItemSize.Y = Math.Max(0, itemHeight);

			// The area height adds the vertical padding back onto the item height, so the area is
			// always the item plus padding in both directions.
			itemHeight = calculatedItemSize.Y + this.ItemAreaPadding.Vertical;
			calculatedItemAreaSize.Height = Math.Max(0, itemHeight);

			// 結果を記録しておきます。
			m_currentItemAreaSize = calculatedItemAreaSize;
			m_currentItemSize = calculatedItemSize;

			// The first item's presenter may still override the computed size for the list that is
			// currently shown.
			this.AdjustItemSize(m_tableGroupList);
		}

		/// <summary>
		/// アイテムのサイズを調整します。
		/// </summary>
		/// <param name="tableGroupList">テーブルグループ列。</param>
		/// <remarks>
		/// MediaSurfingのディレクトリのアイテムのようにパディングの指定が無い領域は領域が大きくなっていたので、
		/// アイテムを先に作成しScreemSize::Set()で上書きする
		/// </remarks>
		private void AdjustItemSize(GridView3DTableGroupList tableGroupList)
		{
			// Nothing changes for a null or empty list, and the sizes from CalculateItemSize stay
			// in effect.
			if (null != tableGroupList
				&& null != tableGroupList.Items
				&& 0 < tableGroupList.Items.Count)
			{
				// The first item of the first table of the first group stands in for all items, so
				// every table uses the size its presenter returns.
				GridView3DItem item = tableGroupList.Items[0].Items[0].Items[0];
				if (null != item)
				{
					Size itemSize = new Size((int)m_currentItemSize.X, (int)m_currentItemSize.Y);
					
					// The presenter receives the computed size truncated to whole pixels. Its
					// answer replaces the item size, and padding is added again for the area.
					itemSize = item.Presenter.GetItemSize(itemSize);
					m_currentItemSize.X = itemSize.Width;
					m_currentItemSize.Y = itemSize.Height;
					m_currentItemAreaSize.Width = m_currentItemSize.X + this.ItemAreaPadding.Horizontal;
					m_currentItemAreaSize.Height = m_currentItemSize.Y + this.ItemAreaPadding.Vertical;

					Rectangle thumbnailBounds = item.Presenter.GetThumbnailBounds(itemSize);
					m_currentItemThumbnailBounds = thumbnailBounds;
					Size3D cursorsize = new Size3D(m_currentItemAreaSize.Width, m_currentItemAreaSize.Height, 0);
					m_keyCursor.Size = cursorsize;
					// The cursor frame is inset by half the left and top padding, and its size
					// shrinks by half the total padding. For example, padding 10 with an area of
					// 237 gives an inset of 5 and a width of 232.
					Rectangle cursorRect = new Rectangle(
						this.ItemAreaPadding.Left / 2,
						this.ItemAreaPadding.Top / 2,
						(int)(m_currentItemAreaSize.Width - this.ItemAreaPadding.Horizontal * 0.5),
						(int)(m_currentItemAreaSize.Height - this.ItemAreaPadding.Vertical * 0.5));
					m_keyCursor.FrameRectangle = cursorRect;
					m_keyCursor.FrameWidth = this.KeyCursorFrameSize;
				}
			}
		}

		/// <summary>
		/// サービスマネージャでターゲットのオブジェクトが登録されたときに実行されるイベントハンドラです。
		/// </summary>
		/// <param name="sender">イベントソース。</param>
		/// <param name="e">CommandTargetRegistrationEventArgs。</param>
		private void ServiceManager_CommandTargetRegistered(object sender, CommandTargetRegistrationEventArgs e)
		{
			// 選択状態が変わった
			foreach (MediaObjectBase o in e.TargetObjects)
			{
				// 再表示してほしいよ
				o.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
			}

			// UIの状態を更新
			m_camera.Update();
		}

		/// <summary>
		/// サービスマネージャでターゲットのオブジェクトが登録解除されたときに実行されるイベントハンドラです。
		/// </summary>
		/// <param name="sender">イベントソース。</param>
		/// <param name="e">CommandTargetRegistrationEventArgs。</param>
		private void ServiceManager_CommandTargetUnregistered(object sender, CommandTargetRegistrationEventArgs e)
		{
			// 選択状態が変わった
			foreach (MediaObjectBase o in e.TargetObjects)
			{
				// 再表示してほしいよ
				o.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
			}

			// UIの状態を更新
			m_camera.Update();
		}

		/// <summary>
		/// ポップアップウインドウを開く
		/// </summary>
		private void ShowPopupString(GridView3DItem targetItem, Point position)
		{
			// The previous popup is closed only when the feature is enabled; with the feature off
			// this method does nothing.
			if (this.m_enableThumbnailTextInfo)
			{
				// 前に開いていたものを閉じる
				ClosePopupString();
				// サムネイルかサムネイルのフォルダなどを想定
				if (null != targetItem)
				{
					// The click point is converted to screen coordinates because the popup is a
					// separate top-level window.
					Point screenPoint = PointToScreen(position);
					m_popupString = new PopupString(screenPoint,
									ServiceManager.Services.SelectedItem.PropertyProvider.GetTextItems(targetItem.MediaObject),
									false);

					// 子ウインドウの親をこのコントロールのフォームにする
					m_popupString.Owner = FindForm();

					// 開く
					m_popupString.Show();

					// 開いてからこのコントロールにフォーカスを強制的に持たせる。
					Focus();
				}
			}
		}

		/// <summary>
		/// ポップアップウインドウを閉じる
		/// </summary>
		private void ClosePopupString()
		{
			// 開いていたら閉じる
			if (null != m_popupString)
			{
				// オーナーを外す
				m_popupString.Owner = null;

				// ウインドウを閉じる
				m_popupString.Close();
				// The owner is detached before Close, and the field is cleared so the next call is
				// a no-op.
				m_popupString = null;
			}
		}

        /// <summary>
        /// キーカーソルにイベントハンドラを追加します。
        /// </summary>
        private void RegisterKeyCursorEventHandler()
        {
			// Both registration helpers work on the current m_keyCursor, so they must run before
			// the field is replaced.
			if (null != m_keyCursor)
			{
				m_keyCursor.PhysicalPositionChanged += new EventHandler(KeyCursor_PhysicalPositionChanged);
			}
        }

        /// <summary>
        /// キーカーソルにイベントハンドラを削除します。
        /// </summary>
        private void UnregisterKeyCursorEventHandler()
        {
			if (null != m_keyCursor)
			{
				m_keyCursor.PhysicalPositionChanged -= new EventHandler(KeyCursor_PhysicalPositionChanged);
			}
		}

        /// <summary>
        /// キーカーソルの物理座標が変更されたときに実行される処理です。
        /// </summary>
        /// <param name="sender">イベントソース。</param>
        /// <param name="e">イベント引数。</param>
        private void KeyCursor_PhysicalPositionChanged(object sender, EventArgs e)
        {
			// Does nothing while a state restore or a focus search is moving the cursor, or when
			// cursor moves are set not to select.
			if ((!m_restoringState) &&
				(this.SelectObjectOnCursorMove) &&
				(!m_findingFocuseObjectOnDeleteObjects))
			{
				// マウスでの操作で何か選択していればFocusedObjectを通知させる
				OnFocusedItemChanged(EventArgs.Empty);


				// Selection and camera follow the cursor only while a front table exists.
				if (null != m_controller.FrontTable)
				{
					// キーカーソルをマウスで動かしてもキーカーソルの位置にあるアイテムがfocusedItemではないので
					// それへの対応。マウスで動かしたらそのキーカーソルの位置にあるアイテムのみにすることで
					// focusedItemと選択カーソルを合わせる。

					if (((m_controller.FrontTable.Equals(m_keyCursor.Table))
						|| ((m_modifiersOnKeyCursorMove & Keys.Control) != 0))
						&& ((m_modifiersOnKeyCursorMove & (Keys.Shift | Keys.Control)) != 0))
					{
						// With Shift held, the items between the range anchor and the cursor
						// become the whole selection. For example, an anchor at (1,2) and the
						// cursor at (3,0) give the rectangle (1,0,2,2) on the front table.
						if ((m_modifiersOnKeyCursorMove & Keys.Shift) == Keys.Shift)
						{
							// 範囲選択
							Point rangeEndPoint = m_keyCursor.PhysicalPosition;
							Point rangeStartPoint = m_rangeSelectionStartPosition;
							// A Ctrl-only move falls into the outer branch but skips this block,
							// so the existing selection is kept.
							Rectangle rect = new Rectangle(
								Math.Min(rangeStartPoint.X, rangeEndPoint.X),
								Math.Min(rangeStartPoint.Y, rangeEndPoint.Y),
								Math.Abs(rangeStartPoint.X - rangeEndPoint.X),
								Math.Abs(rangeStartPoint.Y - rangeEndPoint.Y));

							MediaObjectLibrary library = ServiceManager.Services.SelectedItem.ObjectLibrary;

							// フォーカス中のテーブルの領域をスキャン
							List<GridView3DItem> found = m_controller.FrontTable.FindItemsAtPhysicalXYArea(rect);

							// 前の範囲内に含まれていて、今回の範囲に含まれない項目の選択を外す
							foreach (MediaObjectBase o in
								new List<MediaObjectBase>(library.SelectedObjectSet))
							{
								bool isIncluded = false;
								foreach (GridView3DItem item2 in found)
								{
									if (item2.MediaObject.Equals(o))
									{
										// 今回の範囲に入っている、つまり除外する必要はなく
										// そのままで良いので
										isIncluded = true;
										break;
									}
								}

								// The copy of the selection taken for the loop lets CancelSelect
								// change the set during iteration. Objects outside the new range,
								// including those on other tables, are deselected.
								if (!isIncluded)
								{
									// 今回の範囲に入っていないので、選択を外して再描画させる
									library.CancelSelect(o);
									o.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
								}
							}

							// 今回範囲に入っている項目を含めていく、
							foreach (GridView3DItem item2 in found)
							{
								// 含めて、再描画もさせる
								library.Select(item2.MediaObject);
								item2.MediaObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
							}
						}
					}
					else
					{
						// キーカーソルの位置にあるアイテムを取得する
						GridView3DItem item = this.GetItemOnKeyCursor();
						// A move without modifiers makes the item under the cursor the only
						// selection, or clears the selection when the cell is empty.
						if (null != item)
						{
							this.SelectOneItem(item);
						}
						else
						{
							this.ReleaseAllItemsSelection();
						}
					}

					// On the front table the cell is remembered and the controller jumps the view
					// to it. On other tables only a camera update is needed.
					if (m_controller.FrontTable.Equals(m_keyCursor.Table))
					{
						// フォーカスされているテーブル内であることが事前にわかるので
						// 普通にキーカーソルを移動する。
						m_frontTableKeyCursorPosition = m_keyCursor.PhysicalPosition;
						m_controller.JumpToKeyCursorPosition();
					}
					else
					{
						//JumpToKeyCursorPositionが呼ばれないためここで通知
						m_camera.Update();
					}
				}
			}
		}

		/// <summary>
		/// 表示中のテーブルのうちキーカーソルを移動させます。
		/// </summary>
		/// <param name="moveAmount">移動量。</param>
		/// <param name="modifiers">修飾キー。</param>
		private void MoveKeyCursor(Point moveAmount, Keys modifiers)
		{
			if (null != m_controller.FrontTable)
			{
				// When the cursor sits on another table, the first arrow press only brings it back
				// to the remembered front-table cell and does not step.
				if (!m_controller.FrontTable.Equals(m_keyCursor.Table))
				{
					// キーカーソルのあるテーブルが最前面にないならここでキーカーソルを再度作成する
					m_keyCursor.Table = m_controller.FrontTable;
					m_keyCursor.PhysicalPosition = m_frontTableKeyCursorPosition;
				}
				else
				{
					// キーカーソルのイベント発生したときの修飾キー
					// 選択アイテムの変更に使う
					m_modifiersOnKeyCursorMove = modifiers;

					// X軸に関しては移動する
					if (0 != moveAmount.X)
					{
						m_keyCursorController.MoveX(moveAmount.X);
					}

					// Y軸に関しても移動する
					if (0 != moveAmount.Y)
					{
						m_keyCursorController.MoveY(moveAmount.Y);
					}

					// The modifiers are reset after both axis moves, so each step raised by MoveX
					// or MoveY was handled with the key's modifiers.
					m_modifiersOnKeyCursorMove = Keys.None;
				}
			}
		}

		/// <summary>
		/// 表示中のテーブルのうちキーカーソルの位置にあるアイテムの選択状態を切替えます。
		/// </summary>
		/// <param name="modifiers">修飾キー。</param>
		private void ChangeItemSelectionOnKeyCursor(Keys modifiers)
		{
			GridView3DItem item = this.GetItemOnKeyCursor();
			if (null != item)
			{
                // Only Ctrl is tested, so Shift+Space behaves like Space.
                if ((modifiers & Keys.Control) == Keys.Control)
                {
                    this.ReverseItemSelection(item);
					m_camera.Update();
                }
				else
				{
					this.SelectItem(item);
					m_camera.Update();
				}
			}
		}

		/// <summary>
		/// 全てのアイテムを選択状態にします。
		/// </summary>
		private void SelectAllItemsOnFrontTable()
		{
			// A missing front table makes select-all a no-op.
			GridView3DTable table = m_controller.FrontTable;
			if (null != table)
			{
				MediaObjectLibrary library
					= ServiceManager.Services.SelectedItem.ObjectLibrary;
				foreach (GridView3DItem item in table.Items)
				{
					library.Select(item.MediaObject);
					item.MediaObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
				}
			}
		}

		/// <summary>
		/// 引数のアイテムを選択し、他のアイテムの選択を解除する
		/// </summary>
		/// <param name="item">選択するアイテム</param>
		private void SelectOneItem(GridView3DItem item)
		{
			MediaObjectLibrary library
					= ServiceManager.Services.SelectedItem.ObjectLibrary;
			// The clicked item is selected before the others are cancelled, so the selection is
			// never empty in between.
			library.Select(item.MediaObject);
			item.MediaObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);

			// Items on the front table become the anchor for later Shift range selection; items
			// elsewhere leave the anchor unchanged.
			if (item.OwnerTable.Equals(m_controller.FrontTable))
			{
				m_rangeSelectionStartPosition = item.PhysicalPosition;
			}

			// The set is copied because CancelSelect changes it while the loop runs. Every object
			// other than the item is deselected and redrawn.
			foreach (MediaObjectBase o in
				new List<MediaObjectBase>(library.SelectedObjectSet))
			{
				if (!item.MediaObject.Equals(o))
				{
					o.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
					library.CancelSelect(o);
				}
			}
		}

		/// <summary>
		/// 引数のアイテムを選択し、他のアイテムの選択を解除しない
		/// </summary>
		/// <param name="item">選択する項目</param>
		private void SelectItem(GridView3DItem item)
		{
			// Adds to the selection without clearing other items; a duplicate add depends on the
			// library's Select.
			ServiceManager.Services.SelectedItem.ObjectLibrary.Select(item.MediaObject);
			item.MediaObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);

			if (item.OwnerTable.Equals(m_controller.FrontTable))
			{
				m_rangeSelectionStartPosition = item.PhysicalPosition;
			}
		}

		/// <summary>
		/// 引数のアイテムが選択されていたら解除し、選択されていなかったら選択する。
		/// 他のアイテムの選択を解除しない
		/// </summary>
		/// <param name="item">トグルさせる項目</param>
		private void ReverseItemSelection(GridView3DItem item)
		{
			MediaObjectLibrary library
				= ServiceManager.Services.SelectedItem.ObjectLibrary;
			// Toggles membership and redraws the item in either case. On the front table the item
			// also becomes the range anchor.
			if (library.SelectedObjectSet.Contains(item.MediaObject))
			{
				library.CancelSelect(item.MediaObject);
			}
			else
			{
				library.Select(item.MediaObject);
			}
			item.MediaObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);

			if (item.OwnerTable.Equals(m_controller.FrontTable))
			{
				m_rangeSelectionStartPosition = item.PhysicalPosition;
			}
		}

		/// <summary>
		/// 全てのアイテムの選択を解除する
		/// </summary>
		private void ReleaseAllItemsSelection()
		{
			MediaObjectLibrary library
				= ServiceManager.Services.SelectedItem.ObjectLibrary;

			// Caches are cleared while the set is still filled, so every previously selected item
			// redraws as unselected.
			foreach (MediaObjectBase o in library.SelectedObjectSet)
			{
				o.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
			}

			library.ClearSelectedObjectSet();
		}

		/// <summary>
		/// ポップアップでのアイテムのプレビューを表示するタイマーが
		/// 一定の時間がたったら起動する処理
		/// </summary>
		/// <param name="sender">イベントソース。</param>
		/// <param name="e">イベント引数。</param>
        private void ShowPopupPreviewTimerEventProcessor(object sender, EventArgs e)
        {
            // マウスが移動しているアイテムが記録されているのでポップアップウインドウを開く
            if (!this.m_popupPreviewShowing)
            {
                // nullでないならポップアップウィンドウを開く
                // nullならアイテムの上にいないので何もしない
                GridView3DMiraclesItem enteredItem = this.m_mouseEnteredItem;
                // If the pointer left all items before the tick, m_mouseEnteredItem is null and no
                // preview opens; the timer is stopped either way.
                if (enteredItem != null)
                {
                    // The shown item is recorded before the event, so OnMouseMove can tell a move
                    // onto a different item from a move within this one.
                    this.m_popupPreviewShowingItem = enteredItem;
                    this.OnItemMouseEntered(new GridView3DItemClickedEventArgs(enteredItem));

                    // ウインドウが表示されていることが分かるようフラグを立てる
                    this.m_popupPreviewShowing = true;
                }
            }

            // タイマーを止める
            this.m_showPopupPreviewTimer.Stop();
        }

		/// <summary>
		/// ポップアップでのアイテムのプレビューを閉じるタイマーが
		/// 一定の時間がたったら起動する処理
		/// </summary>
		/// <param name="sender">イベントソース。</param>
		/// <param name="e">イベント引数。</param>
		private void ClosePopupPreviewTimerEventProcessor(object sender, EventArgs e)
		{
			// One tick only. The close timer is stopped before the preview is closed and the time
			// is noted.
			this.m_closePopupPreviewTimer.Stop();
			// マウスポインタがアイテムの上に乗ったままであったらポップアップウィンドウを閉じる
			ClosePopupPreviewWindow();

			// 自動でポップアップウィンドウを閉じた時刻を記録しておく
			this.m_autoCloseTime = DateTime.Now;
		}

		/// <summary>
		/// サムネイルアイテムのプレビューウインドウを閉じる
		/// </summary>
        private void ClosePopupPreviewWindow()
        {
            // Both timers are stopped if running, so a pending open or a pending auto-close cannot
            // fire after the pointer has left.
            bool result = true;
			// ポップアップウィンドウを開くタイマーが起動中なら止める
            if (m_showPopupPreviewTimer != null)
            {
                // マウスポインタがアイテムの上に来たが
                // ポップアップウィンドウを開く前にマウスポインタがアイテムから出て行ってしまった時は
                // ウィンドウが開く直前なので、ウィンドウを開くタイマーを止めておく
                if (m_showPopupPreviewTimer.Enabled == result)
                {
                    m_showPopupPreviewTimer.Stop();
                }
            }

            if (m_closePopupPreviewTimer != null)
            {
                // 上と全く同じ理由
                if (m_closePopupPreviewTimer.Enabled == result)
                {
                    m_closePopupPreviewTimer.Stop();
                }
            }

            // ポップアップウインドウが表示されていたら、
            if (m_popupPreviewShowing == result)
            {
                // ItemMouseLeaved is raised only if a preview was actually showing, which keeps it
                // paired with ItemMouseEntered.
                OnItemMouseLeaved(EventArgs.Empty);

                // 表示されていることを示すフラグをOffにする
                m_popupPreviewShowing = false;
                // 開いていたアイテムをnullに戻す
                m_popupPreviewShowingItem = null;
            }
        }

		/// <summary>
		/// 指定されたアイテムの描画領域の矩形
		/// </summary>
		/// <param name="item">アイテム</param>
		/// <returns>描画領域の矩形</returns>
		private Rectangle GetItemRectangle(GridView3DMiraclesItem item)
		{
			// double のx, y で座標を受けて
			// アイテムの描画領域を計算する

			double distanceX, distanceY, distanceZ;
			Point itemRectPoint = new Point();
			// Offsets from the camera in scene units. Z is the depth used to scale both position
			// and size.
			distanceX = item.Position.X - this.Camera.Position.X;
			distanceY = item.Position.Y - this.Camera.Position.Y;
			distanceZ = item.Position.Z - this.Camera.Position.Z;

			int distanceForPixelX, distanceForPixelY;
			// Perspective projection: the pixel offset is FocalLength × offset / depth. For
			// example, FocalLength 2000, an X offset of 100 and a depth of 4000 give 50 pixels
			// right of the centre; Y is subtracted because screen Y points down.
			distanceForPixelX = (int)(this.Camera.FocalLength * distanceX / distanceZ);
			itemRectPoint.X = this.Width / 2 + distanceForPixelX;
			distanceForPixelY = (int)(this.Camera.FocalLength * distanceY / distanceZ);
			itemRectPoint.Y = this.Height / 2 - distanceForPixelY;

			// 画面上での大きさをカメラの位置から算出
			Size itemRegionSize = new Size();

			// The item size is scaled by the same factor. A width of 200 at that depth becomes 100
			// pixels, and the rectangle is centred on the projected point.
			itemRegionSize.Width = (int)(this.Camera.FocalLength * item.Size.X / distanceZ);
			itemRegionSize.Height = (int)(this.Camera.FocalLength * item.Size.Y / distanceZ);

			// 指定したアイテムの部分の矩形
			int halfItemHeight = itemRegionSize.Height / 2;
			int halfItemWidth = itemRegionSize.Width / 2;
			Rectangle rectangle = new Rectangle(itemRectPoint.X - halfItemWidth,
													itemRectPoint.Y - halfItemHeight,
													itemRegionSize.Width,
													itemRegionSize.Height);

			return rectangle;
		}

		/// <summary>
		/// アイテム上の4等分した領域でどこにいるのかを渡されたRectangleから、
		/// positionの座標から取得するメソッド
		/// </summary>
		/// <param name="rectangle">アイテムの描画領域</param>
		/// <param name="position">調べる座標</param>
		/// <returns>座標が含まれる領域</returns>
		private DragArea GetAreaAtItem(Rectangle rectangle, Point position)
		{
			// 長方形を四つに分割して、それらのいずれかに
			// positionのPointが入っているかを調べて、
			// 入っている領域を返す
			// + Y軸が下向きにでかくなるから注意

			DragArea dragArea;

			// 十字に割る
			int rectCenterX = rectangle.Width / 2 + rectangle.X;
			// A point exactly on a centre line counts as right or bottom, because only strictly
			// smaller coordinates fall into the left or top half.
			if (position.X < rectCenterX)
			{
				// 左
				int rectCenterY = rectangle.Height / 2 + rectangle.Y;

				// 上下の判定
				if (position.Y < rectCenterY)
				{
					// 左上
					dragArea = DragArea.Left_Top;
				}
				else
				{
					// 左下
					dragArea = DragArea.Left_Bottom;
				}
			}
			else
			{
				int rectCenterY = rectangle.Height / 2 + rectangle.Y;

				// 上下の判定
				if (position.Y < rectCenterY)
				{
					// 右上
					dragArea = DragArea.Right_Top;
				}
				else
				{
					// 右下
					dragArea = DragArea.Right_Bottom;
				}
			}

			return dragArea;
		}

		/// <summary>
		/// 分割した領域の中でドラッグした時の回転
		/// </summary>
		/// <param name="preArea">ドラッグしていた分割領域</param>
		/// <param name="startArea">ドラッグしていたときのマウスがあった領域</param>
		/// <param name="endArea">ドラッグを終えた時のマウスがあった領域</param>
		private void RotateByArea(DragArea preArea, DragArea startArea, DragArea endArea)
		{
			RotateDirection dir;
			// Used when press and release are in the same quadrant of the item. preArea is that
			// quadrant; startArea and endArea are positions relative to the quarter-size
			// sub-rectangle. For some sub-quadrants the direction is fixed whatever the end; for
			// others it depends on where the pointer ended, and diagonal moves return without an
			// event.
			switch (preArea)
			{
				case (DragArea.Left_Top):
					switch (startArea)
					{
						case (DragArea.Left_Top):
							if (endArea == DragArea.Right_Top)
							{
								dir = RotateDirection.Right;
								break;
							}
							else if (endArea == DragArea.Left_Bottom)
							{
								dir = RotateDirection.Left;
								break;
							}

							return;
						case (DragArea.Right_Top):
							dir = RotateDirection.Left;
							break;
						case (DragArea.Left_Bottom):
							dir = RotateDirection.Right;
							break;
						case (DragArea.Right_Bottom):
							if (endArea == DragArea.Right_Top)
							{
								// 通常回転方向は右
								dir = RotateDirection.Right;
								break;
							}
							else if (endArea == DragArea.Left_Bottom)
							{
								// 通常回転方向は左
								dir = RotateDirection.Left;
								break;
							}

							return;
						default:
							return;
					}

					break;
				case (DragArea.Right_Top):
					switch (startArea)
					{
						case (DragArea.Left_Top):
							dir = RotateDirection.Right;
							break;
						case (DragArea.Right_Top):
							if (endArea == DragArea.Left_Top)
							{
								dir = RotateDirection.Left;
								break;
							}
							else if (endArea == DragArea.Right_Bottom)
							{
								dir = RotateDirection.Right;
								break;
							}

							return;
						case (DragArea.Left_Bottom):
							if (endArea == DragArea.Left_Top)
							{
								dir = RotateDirection.Left;
								break;
							}
							else if (endArea == DragArea.Right_Bottom)
							{
								dir = RotateDirection.Right;
								break;
							}

							return;
						case (DragArea.Right_Bottom):
							dir = RotateDirection.Left;
							break;
						default:
							return;
					}

					break;
				case (DragArea.Left_Bottom):
					switch (startArea)
					{
						case (DragArea.Left_Top):
							dir = RotateDirection.Left;
							break;
						case (DragArea.Right_Top):
							if (endArea == DragArea.Left_Top)
							{
								dir = RotateDirection.Right;
								break;
							}
							else if (endArea == DragArea.Right_Bottom)
							{
								dir = RotateDirection.Left;
								break;
							}
							return;
						case (DragArea.Left_Bottom):
							if (endArea == DragArea.Left_Top)
							{
								dir = RotateDirection.Right;
								break;
							}
							else if (endArea == DragArea.Right_Bottom)
							{
								dir = RotateDirection.Left;
								break;
							}
							return;
						case (DragArea.Right_Bottom):
							dir = RotateDirection.Right;
							break;
						default:
							return;
					}

					break;
				case (DragArea.Right_Bottom):
					switch (startArea)
					{
						case (DragArea.Left_Top):
							if (endArea == DragArea.Right_Top)
							{
								dir = RotateDirection.Left;
								break;
							}
							else if (endArea == DragArea.Left_Bottom)
							{
								dir = RotateDirection.Right;
								break;
							}

							return;
						case (DragArea.Right_Top):
							dir = RotateDirection.Right;
							break;
						case (DragArea.Left_Bottom):
							dir = RotateDirection.Left;
							break;
						case (DragArea.Right_Bottom):
							if (endArea == DragArea.Right_Top)
							{
								dir = RotateDirection.Left;
								break;
							}
							else if (endArea == DragArea.Left_Bottom)
							{
								dir = RotateDirection.Right;
								break;
							}

							return;
						default:
							return;
					}

					break;
				default:
					return;
			}

			// Reached only when one of the cases above has assigned a direction.
			OnItemRotate(dir);
		}

		/// <summary>
		/// 領域から回転方向を判別し、ItemRotateイベントを発生させる。
		/// </summary>
		/// <param name="startArea">ドラッグ開始領域。</param>
		/// <param name="endArea">ドラッグ終了領域。</param>
		private void RotateByArea(DragArea startArea, DragArea endArea)
		{
			RotateDirection dir;
			// On screen, with Y growing downward, a move to the neighbouring quadrant clockwise
			// (top-left to top-right, top-right to bottom-right, bottom-right to bottom-left,
			// bottom-left to top-left) gives Right. The reverse gives Left, and a diagonal move
			// gives no event.
			switch (startArea)
			{
				case (DragArea.Left_Top):
					if (endArea == DragArea.Right_Top)
					{
						// Right
						dir = RotateDirection.Right;
					}
					else if (endArea == DragArea.Left_Bottom)
					{
						// Left
						dir = RotateDirection.Left;
					}
					else
					{
						return;
					}
					break;
				case (DragArea.Right_Top):
					if (endArea == DragArea.Left_Top)
					{
						// Left
						dir = RotateDirection.Left;
					}
					else if (endArea == DragArea.Right_Bottom)
					{
						// Right
						dir = RotateDirection.Right;
					}
					else
					{
						return;
					}
					break;
				case (DragArea.Left_Bottom):
					if (endArea == DragArea.Left_Top)
					{
						// Right
						dir = RotateDirection.Right;
					}
					else if (endArea == DragArea.Right_Bottom)
					{
						// Left
						dir = RotateDirection.Left;
					}
					else
					{
						return;
					}
					break;
				case (DragArea.Right_Bottom):
					if (endArea == DragArea.Right_Top)
					{
						// Left
						dir = RotateDirection.Left;
					}
					else if (endArea == DragArea.Left_Bottom)
					{
						// Right
						dir = RotateDirection.Right;
					}
					else
					{
						return;
					}
					break;
				default:
					return;
			}

			OnItemRotate(dir);
		}

		/// <summary>
		/// 回転対象の領域内でのドラッグの動きから回転の方向を判断するメソッド
		/// </summary>
		/// <param name="item">クリックしたアイテム。</param>
		/// <param name="startPos">クリックしたマウスの位置。</param>
		/// <param name="endPos">アイテムをクリックして離したときのマウスの位置。</param>
		private void RotateObject(GridView3DItem item, Point startPos, Point endPos)
		{
			// 動いてきた方向を求める
			DragArea startArea, endArea;
			// Hit zones use the item's projected screen rectangle at release time.
			Rectangle itemRectangle = GetItemRectangle(item as GridView3DMiraclesItem);

			// アイテム描画領域を2×2で分割しそれぞれどの領域を含んでいるのかを求める
			// マウスのクリック開始地点で含まれていたパーティション
			startArea = GetAreaAtItem(itemRectangle, startPos);

			// マウスのクリック終了地点で含まれていたパーティション
			endArea = GetAreaAtItem(itemRectangle, endPos);

			// 始めのパーティションと、終わりのパーティションが違うので回転検出する可能性あり
			if (startArea != endArea)
			{
				// Press and release in different quadrants are decided at item scale. For example,
				// a press at the top-left and a release at the top-right gives Right.
				RotateByArea(startArea, endArea);
			}
			else
			{
				Rectangle rectA1, rectA2, rectA3, rectA4;
				int height, width;

				// A short drag inside one quadrant is examined again inside that quadrant's own
				// rectangle. Integer halving means an odd width loses one pixel.
				width = itemRectangle.Width / 2;
				height = itemRectangle.Height / 2;

				switch (startArea)
				{
					case DragArea.Left_Top:
						rectA1 = new Rectangle(itemRectangle.X,
														itemRectangle.Y,
														width,
														height);

						startArea = GetAreaAtItem(rectA1, startPos);
						endArea = GetAreaAtItem(rectA1, endPos);
						if (startArea != endArea)
						{
							RotateByArea(DragArea.Left_Top, startArea, endArea);
						}

						break;
					case DragArea.Right_Top:
						rectA2 = new Rectangle(itemRectangle.X + width,
														itemRectangle.Y,
														width,
														height);

						startArea = GetAreaAtItem(rectA2, startPos);
						endArea = GetAreaAtItem(rectA2, endPos);
						if (startArea != endArea)
						{
							RotateByArea(DragArea.Right_Top, startArea, endArea);
						}

						break;
					case DragArea.Left_Bottom:
						rectA3 = new Rectangle(itemRectangle.X,
														itemRectangle.Y + height,
														width,
														height);

						startArea = GetAreaAtItem(rectA3, startPos);
						endArea = GetAreaAtItem(rectA3, endPos);
						if (startArea != endArea)
						{
							RotateByArea(DragArea.Left_Bottom, startArea, endArea);
						}

						break;
					case DragArea.Right_Bottom:
						rectA4 = new Rectangle(itemRectangle.X + width,
														itemRectangle.Y + height,
														width,
														height);

						startArea = GetAreaAtItem(rectA4, startPos);
						endArea = GetAreaAtItem(rectA4, endPos);
						if (startArea != endArea)
						{
							RotateByArea(DragArea.Right_Bottom, startArea, endArea);
						}

						break;
					default:
						break;
				}
			}
		}

		/// <summary>
		/// マネージドコードのリソースを解放を行う。
		/// </summary>
		/// <param name="disposing">マネージリソースを解放する場合はtrue、それ以外はfalse。</param>
		protected override void Dispose(bool disposing)
		{
			// Engine objects and the settings handler are released only on an explicit Dispose,
			// and the base disposal runs even if Cleanup throws.
			if (disposing)
			{
				try
				{
					this.Cleanup();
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

		#endregion プライベートメソッド

		#endregion メソッド

		#region 入れ子型

		/// <summary>
		/// 3次元ビューの仮想カメラを表します。
		/// </summary>
		public class ViewCamera : IDisposable
		{
			#region フィールド

			/// <summary>
			/// デフォルトの位置を参照します。
			/// </summary>
			private static readonly Point3D s_defaultPosition
				= new Point3D(0, 0, (float)0);

			/// <summary>
			/// デフォルトの方向を参照します。
			/// </summary>
			private static readonly Vector3D s_defaultLookDirection
				= new Vector3D(0, 0, (float)0);

			/// <summary>
			/// デフォルトの上方向を参照します。
			/// </summary>
			private static readonly Vector3D s_defaultUpDirection
				= new Vector3D(0, 0, (float)0);

			/// <summary>
			/// デフォルトの描画最近側距離を参照します。
			/// </summary>
			private static readonly double s_defaultNearPlaneDistance
				= (double)0;

			/// <summary>
			/// デフォルトの描画最遠側距離を参照します。
			/// </summary>
			private static readonly double s_defaultFarPlaneDistance
				= 40000.0;

			/// <summary>
			/// カメラの焦点距離を参照します。
			/// </summary>
			private static readonly double s_defaultFocalLength
				= (double)2000f;

			/// <summary>
			/// カメラオブジェクトを保持します。
			/// </summary>
			private GcMvNearObjectHiidenCamera m_gcMvCamera;

			/// <summary>
			/// 使用中の GridView3D を保持します。
			/// </summary>
			private GridView3D m_gridView;

			/// <summary>
			/// The setter keeps this copy and it is what the getter returns, so FarPlaneDistance
			/// reads back the value last set rather than the range stored by the engine.
			/// </summary>
			private double m_farPlaneDistance;

			#endregion フィールド

			#region コンストラクタ等

			/// <summary>
			/// GridView3D.ViewCamera の初期化を行います。
			/// 内部でのみ使用します。
			/// </summary>
			/// <param name="gridView">使用中の GridView3D。</param>
			internal ViewCamera(GridView3D gridView)
			{
				// The camera starts at the origin with zero direction vectors, the 40000 far
				// range, focal length 2000 and a near distance of 0, which leaves object hiding
				// off.
				m_gridView = gridView;

				// カメラのインスタンスを生成します。
				m_gcMvCamera = new GcMvNearObjectHiidenCamera();

				// Miraclesのカメラの初期化を行います。
				GcMv3DPoint pCamera = MiraclesHelper.ConvertToGcMv3DPoint(s_defaultPosition);
				GcMv3DPoint pCameraDir = MiraclesHelper.ConvertToGcMv3DPoint(s_defaultLookDirection);
				GcMv3DPoint pCameraUp = MiraclesHelper.ConvertToGcMv3DPoint(s_defaultUpDirection);
				// view_2pPARALLEL is chosen as the projection mode, and the far distance is passed
				// to the engine as an unsigned integer.
				m_gcMvCamera.Init(GridView3D.GcMvControl, ref pCamera, ref pCameraDir, ref pCameraUp
					, ProjectionMode.view_2pPARALLEL // 平行投影法で表現するかどうかを指定、2.5Dを実現するには2pPARALLELが必要。
					, (uint)s_defaultFarPlaneDistance); // 描画可能奥行き
				// カメラのフォーカスにあたる焦点距離、大きくするとズームインしているような表示になる。
				double focalLength = s_defaultFocalLength;
				m_gcMvCamera.SetTransProperty(TransPropertyKey.FOCAL, focalLength);
				// 描画可能な手前側。
				double nearPlaneDistance = s_defaultNearPlaneDistance;
				m_gcMvCamera.SetObjectHiddenDistance(nearPlaneDistance);
				// Hiding of near objects is switched on only for a positive distance.
				byte isEnable = (nearPlaneDistance > 0) ? (byte)1 : (byte)0;
				m_gcMvCamera.SetObjectHidden(0 != isEnable); // この値が0より大きいならオブジェクトの描画をスキップする機能を有効にする。

				m_farPlaneDistance = s_defaultFarPlaneDistance;
			}

			/// <summary>
			/// 使用していたオブジェクトの解放を行います。
			/// </summary>
			private void Cleanup()
			{
				// カメラオブジェクト
				if (null != m_gcMvCamera)
				{
					((IDisposable)m_gcMvCamera).Dispose();
					m_gcMvCamera = null;
				}
			}

			#endregion コンストラクタ等

			#region プロパティ

			/// <summary>
			/// 3Dシステム上での主体となるオブジェクトを参照します。
			/// </summary>
			internal GcMvCamera GcMvCamera
			{
				get
				{
					return m_gcMvCamera;
				}
			}

			/// <summary>
			/// 3次元空間上の位置を取得、または設定します。
			/// </summary>
			public Point3D Position
			{
				set
				{
					GcMv3DPoint pt = MiraclesHelper.ConvertToGcMv3DPoint(value);
					m_gcMvCamera.SetPos(pt);
				}
				get
				{
					return MiraclesHelper.ConvertToPoint3D(m_gcMvCamera.GetPos());
				}
			}

			/// <summary>
			/// 3次元空間上での方向を取得、または設定します。
			/// </summary>
			public Vector3D LookDirection
			{
				set
				{
					GcMv3DPoint camera, cameraDir, cameraUp;

					// UPDirectionはSetのために取り出す
					cameraDir = new GcMv3DPoint();
					cameraUp = new GcMv3DPoint();
					camera = new GcMv3DPoint();
					// The current direction and up vectors are read first so that the up vector
					// can be passed back unchanged with the new direction.
					m_gcMvCamera.GetCameraDirection(ref cameraDir, ref cameraUp, ref camera);

					cameraDir = MiraclesHelper.ConvertToGcMv3DPoint(value);
					m_gcMvCamera.SetCameraDirection(cameraDir, cameraUp);
				}
				get
				{
					GcMv3DPoint camera, cameraDir, cameraUp;
					cameraDir = new GcMv3DPoint();
					camera = new GcMv3DPoint();
					cameraUp = new GcMv3DPoint();
					m_gcMvCamera.GetCameraDirection(ref cameraDir, ref cameraUp, ref camera);
					return MiraclesHelper.ConvertToVector3D(cameraDir);
				}
			}

			/// <summary>
			/// 3次元空間上での上方向を取得、または設定します。
			/// </summary>
			public Vector3D UpDirection
			{
				set
				{
					GcMv3DPoint camera, cameraDir, cameraUp;
					camera = new GcMv3DPoint();
					cameraDir = new GcMv3DPoint();
					cameraUp = new GcMv3DPoint();
					// Mirror of the LookDirection setter: the current direction is preserved while
					// only the up vector is replaced.
					m_gcMvCamera.GetCameraDirection(ref cameraDir, ref cameraUp, ref camera);
					cameraUp = MiraclesHelper.ConvertToGcMv3DPoint(value);
					m_gcMvCamera.SetCameraDirection(cameraDir, cameraUp);
				}
				get
				{
					GcMv3DPoint camera, cameraDir, cameraUp;
					cameraUp = new GcMv3DPoint();
					camera = new GcMv3DPoint();
					cameraDir = new GcMv3DPoint();
					m_gcMvCamera.GetCameraDirection(ref cameraDir, ref cameraUp, ref camera);
					return MiraclesHelper.ConvertToVector3D(cameraUp);
				}
			}

			/// <summary>
			/// 3次元空間上で描画される最近点を取得、または設定します。
			/// </summary>
			/// <remarks>Miraclesの機能のオブジェクト非表示距離は描画面への投影面を最近距離とするので、
			/// 標準的な描画最近距離とは離れています。</remarks>
			public double NearPlaneDistance
			{
				set
				{
					m_gcMvCamera.SetObjectHiddenDistance(value);
					// Same rule as in the constructor: a distance of 0 or below turns hiding off,
					// any positive value turns it on.
					byte isEnable = (value > 0) ? (byte)1 : (byte)0;
					m_gcMvCamera.SetObjectHidden(0 != isEnable);
				}
				get
				{
					return m_gcMvCamera.GetObjectHiddenDistance();
				}
			}

			/// <summary>
			/// 3次元空間上で描画される最遠点を取得、または設定します。
			/// </summary>
			public double FarPlaneDistance
			{
				set
				{
					// The engine receives the value truncated to uint; for example 12000.9 becomes
					// 12000, while the cached copy keeps the fraction.
					m_gcMvCamera.SetRange((uint)value);
					m_farPlaneDistance = value;
				}
				get
				{
					return m_farPlaneDistance;
				}
			}

			/// <summary>
			/// 平行投影法の焦点距離、取得、または設定します。焦点距離を大きくすると大きく表示されるようになります。
			/// </summary>
			public double FocalLength
			{
				set
				{
					m_gcMvCamera.SetTransProperty(TransPropertyKey.FOCAL, Convert.ToDouble(value));
				}
				get
				{
					// FocalLength is read from the engine on every call. MaximumVisibleTableCount,
					// the picking math and the rectangle math all depend on it.
					double focal = new double();
					m_gcMvCamera.GetTransProperty(TransPropertyKey.FOCAL, ref focal);
					return Convert.ToDouble(focal);
				}
			}

			#endregion プロパティ

			#region メソッド

			/// <summary>
			/// 3次元カメラの設定の変更を反映させます。
			/// </summary>
			public void Update()
			{
				// Pushes pending camera and scene changes to the engine. GridView3D calls this
				// after selection or focus changes so the view redraws.
				m_gcMvCamera.Update();
			}

			/// <summary>
			/// 内包するリソースを解放します。
			/// </summary>
			/// <param name="disposing">マネージリソースを解放する場合はtrue。</param>
			protected virtual void Dispose(bool disposing)
			{
				if (disposing)
				{
					this.Cleanup();
				}
			}

			#region IDisposable メンバ

			public void Dispose()
			{
				// The finalizer is suppressed because all release work happens on the disposing
				// path.
				Dispose(true);
				GC.SuppressFinalize(this);
			}

			#endregion IDisposable メンバ
			#endregion メソッド
		}

		#endregion 入れ子型
	}
}
