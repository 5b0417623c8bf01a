/*
 * Base for a per-media-type service. It owns an object library, a set of 3D grid views, commands,
 * property window providers, object handlers and a thumbnail loader manager, and it routes their
 * events to its own events and to ServiceManager. Start calls StartSync, which builds the parts
 * through the SetUp* hooks on the first call only. On every call StartSync reloads the objects
 * from the handlers, recalculates correlations and raises Started. LayoutSelectedContents filters
 * the library into the selected view, queues objects that lack a thumbnail for loading, and
 * notifies listeners before it restores the view's saved state. Most operations are virtual and by
 * default do nothing or return false, null or empty, so a derived service overrides only what it
 * supports.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// メディアの種類ごとのサービス (プラグイン) の基底。
    /// 要素の集合、グリッドのビュー、コマンド、プロパティ ウィンドウの内容などを持つ。
    /// Start で初めに SetUp* を呼んで部品を組み立て、ハンドラから要素を読み込む。
    /// </summary>
    public abstract class ServiceBase : Component
    {
        /// <summary>
        /// Starts empty rather than null because ToString returns it directly.
        /// </summary>
        string m_displayName = string.Empty;
        Image m_displayModeImage;
        MediaObjectLibrary m_objectLibrary = new MediaObjectLibrary();
        GridView3DContentsSet m_contentsSet = new GridView3DContentsSet();
        /// <summary>
        /// Assigned in the constructor rather than here because CommandTargets needs a reference to
        /// this service.
        /// </summary>
        CommandTargets m_commandTargets;
        CommandCollection m_commands = new CommandCollection();
        /// <summary>
        /// Left null until the first read of CommandListItemManager.
        /// </summary>
        CommandListItemManager m_commandListItemManager;
        PropertyWindowContentsProvider m_propertyProvider = new PropertyWindowContentsProvider();
        MediaObjectHandlerManager m_objectHandlerManager = new MediaObjectHandlerManager();
        ThumbnailImageLoaderManager m_imageLoaderManager = new ThumbnailImageLoaderManager();
        List<Operation> m_fileOperations = new List<Operation>();
        List<SpecialWindowManager> m_specialWindowSet = new List<SpecialWindowManager>();
        ThumbnailSize m_gridViewItemSize = ThumbnailSize.Medium;
        /// <summary>
        /// Set at the start of the setup block in StartSync, so the SetUp* hooks run at most once
        /// per instance however often Start is called.
        /// </summary>
        bool m_isSetUp;
        bool m_showPropertyWindow;
        Point m_propertyWindowLocation;
        MediaObjectBase m_lastClickedItem;

        /// <summary>開始したときに発生する</summary>
        public event EventHandler<ServiceEventArgs> Started;

        /// <summary>選択されたビューが変わったときに発生する</summary>
        public event EventHandler<ServiceEventArgs> SelectedGridView3DContentsChanged;

        /// <summary>ビューの配置が変わったときに発生する</summary>
        public event EventHandler<ServiceEventArgs> GridView3DContentsLayoutChanged;

        /// <summary>要素のサムネイル画像が変わったときに発生する</summary>
        public event EventHandler<ServiceEventArgs> ThumbnailImageUpdated;

        /// <summary>印を付けた要素が変わったときに発生する</summary>
        public event EventHandler<ServiceEventArgs> MarkedObjectsChanged;

        /// <summary>モード タブの画像が変わったときに発生する</summary>
        public event EventHandler<ServiceEventArgs> DisplayModeImageChanged;

        /// <summary>ビューの画像が変わったときに発生する</summary>
        public event EventHandler<ServiceEventArgs> CurrentViewIconChanged;

        /// <summary>要素の見出しが変わったときに発生する</summary>
        public event EventHandler<ServiceEventArgs> MediaObjectCaptionChanged;

        /// <summary>特別な窓のチェック ボックスの画像が変わったときに発生する</summary>
        public event EventHandler<ServiceEventArgs> SpecialWindowCheckBoxImageChanged;

        /// <summary>グリッドのアイテムの大きさが変わったときに発生する</summary>
        public event EventHandler<GridViewSettingChangedEventArgs> GridViewItemSizeChanged;

        /// <summary>
        /// Wires the parts' events so that library selection changes reach ServiceManager, view
        /// selection changes may trigger a new layout, and loaded images update thumbnails.
        /// </summary>
        protected ServiceBase()
        {
            m_commandTargets = new CommandTargets(this);
            // ServiceManager forwards this change only while this service is the selected one.
            m_objectLibrary.SelectedObjectsChanged += delegate { ServiceManager.RaiseSelectedObjectsChanged(this); };
            // A change of the selected view goes through OnSelectedGridView3DContentsChanged,
            // which lays out the new view when this service is selected.
            m_contentsSet.SelectedItemChanged += delegate { OnSelectedGridView3DContentsChanged(new ServiceEventArgs(this)); };
            m_imageLoaderManager.ImageLoaded += ImageLoaderManager_ImageLoaded;
        }

        #region 表示

        public string DisplayName
        {
            get { return m_displayName; }
            set { m_displayName = value; }
        }

        /// <summary>モード タブに表示する画像</summary>
        public virtual Image DisplayModeImage
        {
            get { return m_displayModeImage; }
            set { m_displayModeImage = value; }
        }

        /// <summary>サービスが使えるかどうか</summary>
        public virtual bool Installed
        {
            get { return true; }
        }

        /// <summary>グリッドのアイテムの大きさ。変えるとビューを作り直す。</summary>
        public ThumbnailSize GridViewItemSize
        {
            get { return m_gridViewItemSize; }
            set
            {
                // Setting the current size again raises nothing and causes no new layout.
                if (m_gridViewItemSize != value)
                {
                    m_gridViewItemSize = value;
                    // Whether the view is laid out again depends on UpdateNow of these new
                    // arguments; see OnGridViewItemSizeChanged.
                    OnGridViewItemSizeChanged(new GridViewSettingChangedEventArgs());
                }
            }
        }

        /// <summary>グリッドの一行に並べるアイテムの数</summary>
        public int GridViewItemCount { get; set; }

        /// <summary>要素の総数の表示</summary>
        public string TotalObjectCount { get; set; }

        /// <summary>検索結果の要素数の表示</summary>
        public string SearchResultObjectCount { get; set; }

        /// <summary>表示されていない要素のサムネイル画像を捨ててよいかどうか</summary>
        public bool CanDisposeThumnailImageWhileObjectIsNotDisplayed { get; set; }

        #endregion

        #region 要素とビュー

        public MediaObjectLibrary ObjectLibrary
        {
            get { return m_objectLibrary; }
        }

        /// <summary>グリッドのビューの一覧と、選択されているビュー</summary>
        public GridView3DContentsSet GridView3DContentsSet
        {
            get { return m_contentsSet; }
        }

        protected MediaObjectHandlerManager ObjectHandlerManager
        {
            get { return m_objectHandlerManager; }
        }

        protected ThumbnailImageLoaderManager ImageLoaderManager
        {
            get { return m_imageLoaderManager; }
        }

        /// <summary>要素がビューに並ぶかどうか</summary>
        public virtual bool IsViewHavingObject(GridView3DContents view, MediaObjectBase target)
        {
            // The base accepts every object for every view. Derived services narrow this to split
            // objects between views.
            return true;
        }

        /// <summary>
        /// 選択されているビューに、絞り込み条件を満たし、ビューに並ぶ要素を並べ直す。
        /// </summary>
        public void LayoutSelectedContents()
        {
            GridView3DContents contents = m_contentsSet.SelectedItem;
            // Without a selected view, or with a view that has no ContentsView, nothing is laid
            // out and no event is raised.
            if (contents == null || contents.ContentsView == null)
            {
                return;
            }
            List<MediaObjectBase> objects = new List<MediaObjectBase>();
            List<MediaObjectBase> withoutImage = new List<MediaObjectBase>();
            // An object is placed when it passes the library filter (a null filter passes all) and
            // IsViewHavingObject accepts it. For example, from 10 objects where the filter passes
            // 6 and the view accepts 4 of those, 4 are laid out. Only those 4 can be queued for
            // image loading.
            foreach (MediaObjectBase target in m_objectLibrary.ObjectSet)
            {
                if ((m_objectLibrary.Filter == null || m_objectLibrary.Filter.Satisfy(target)) && IsViewHavingObject(contents, target))
                {
                    objects.Add(target);
                    // Only objects being laid out are queued, so filtered-out objects cause no
                    // image loads.
                    if (target.ThumbnailImage.ActualImage == null)
                    {
                        withoutImage.Add(target);
                    }
                }
            }
            // The library's GetCorrelation is passed as a method, so the view can ask for
            // correlations between objects as it arranges them.
            contents.LayoutObjects(objects, m_objectLibrary.GetCorrelation);
            m_imageLoaderManager.Load(withoutImage);
            // The derived hook runs before public listeners of GridView3DContentsLayoutChanged.
            OnGridView3DContentsLayoutChanged(contents);
            Raise(GridView3DContentsLayoutChanged, new ServiceEventArgs(this));
            // Restored once the listeners have the new tables: restoring selects items, which repaints them.
            if (contents.GridViewState != null)
            {
                contents.ContentsView.RestoreState(contents.GridViewState);
            }
        }

        /// <summary>すべてのビューの保存した表示状態を捨てる。</summary>
        protected void ClearAllViewContentsState()
        {
            // After this, LayoutSelectedContents skips RestoreState for every view until a state
            // is stored on it again.
            foreach (GridView3DContents contents in m_contentsSet.Items)
            {
                contents.GridViewState = null;
            }
        }

        /// <summary>読み込んだ画像を要素のサムネイル画像にして知らせる (ローダーのスレッドで呼ばれる)。</summary>
        void ImageLoaderManager_ImageLoaded(object sender, ThumbnailImageLoaderImageLoadedEventArgs e)
        {
            // The old image may be being drawn on the UI thread right now: it is left to the
            // garbage collector instead of being disposed here.
            e.TargetObject.SetThumbnailImageDataWithoutReleaseOldData(e.ThumbnailImages[0]);
            // Drops the object's grid-item visual cache metadata so that a cache built from the
            // old image is not kept with the new one. Because this handler runs on the loader's
            // thread, ThumbnailImageUpdated listeners are called on that thread here.
            e.TargetObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
            // Only told: OnThumbnailImageUpdated would queue every item still without its image
            // once more for each image loaded (80,000 loads for 400 photos).
            Raise(ThumbnailImageUpdated, new ServiceEventArgs(this));
        }

        #endregion

        #region コマンド

        /// <summary>コマンド トレイの対象</summary>
        public CommandTargets CommandTargets
        {
            get { return m_commandTargets; }
        }

        public CommandCollection Commands
        {
            get { return m_commands; }
        }

        public CommandListItemManager CommandListItemManager
        {
            get
            {
                // Created on first access, not in the constructor, so the derived class's factory
                // never runs while the base constructor is running.
                if (m_commandListItemManager == null)
                {
                    m_commandListItemManager = CreateCommandListItemManager();
                }
                return m_commandListItemManager;
            }
        }

        public virtual ICommandListWindowSettings CommandListWindowSettings
        {
            get { return null; }
        }

        /// <summary>メニューの [ファイル] の操作</summary>
        public List<Operation> FileOperations
        {
            get { return m_fileOperations; }
        }

        /// <summary>メニューに加える要素の操作</summary>
        public virtual List<Operation> AdditionalObjectOperations
        {
            // Returns a new list on every read, so anything added to the returned list is lost.
            get { return new List<Operation>(); }
        }

        /// <summary>メニューの [ヘルプ] に加える、今のビューの操作</summary>
        public virtual List<Operation> AdditionalObjectHelpOperationsAtCurrentView
        {
            // As with AdditionalObjectOperations, a fresh list on every read.
            get { return new List<Operation>(); }
        }

        #endregion

        #region プロパティ ウィンドウと検索と設定

        public PropertyWindowContentsProvider PropertyProvider
        {
            get { return m_propertyProvider; }
        }

        /// <summary>プロパティ ウィンドウに置くコントロール</summary>
        public virtual Control PropertyViewItem
        {
            get { return null; }
        }

        /// <summary>プロパティ ウィンドウを表示するかどうか</summary>
        public virtual bool ShowPropertyWindow
        {
            get { return m_showPropertyWindow; }
            set { m_showPropertyWindow = value; }
        }

        public virtual Point PropertyWindowLocation
        {
            get { return m_propertyWindowLocation; }
            set { m_propertyWindowLocation = value; }
        }

        /// <summary>最後にクリックされた要素</summary>
        public virtual MediaObjectBase LastClickedItem
        {
            get { return m_lastClickedItem; }
            set { m_lastClickedItem = value; }
        }

        /// <summary>検索条件ウィンドウに置く画面</summary>
        public virtual ISearchConditionViewItem SearchConditionViewItem
        {
            get { return null; }
        }

        public virtual ISearchCondition SearchCondition
        {
            get { return null; }
        }

        public virtual SettingControlManagerBase SettingControlManager
        {
            get { return null; }
        }

        #endregion

        #region 要素の操作

        public virtual bool CanCopyMediaObjects
        {
            get { return false; }
        }

        public virtual bool CanDeleteMediaObjects
        {
            get { return false; }
        }

        public virtual bool CanMarkMediaObjects
        {
            get { return false; }
        }

        public virtual bool CanHideMediaObjects
        {
            get { return false; }
        }

        public virtual ReadOnlyCollection<MediaObjectBase> MarkedObjects
        {
            // The base returns a new empty read-only collection on every read.
            get { return new List<MediaObjectBase>().AsReadOnly(); }
        }

        public virtual bool IsAnyMediaObjectsHidden
        {
            get { return false; }
        }

        public virtual void CopyMediaObjects()
        {
        }

        public virtual void DeleteMediaObjects()
        {
        }

        public virtual void SetMark(MediaObjectBase target)
        {
        }

        public virtual void SetMark(IEnumerable<MediaObjectBase> targets)
        {
        }

        public virtual void ResetMark(MediaObjectBase target)
        {
        }

        public virtual void ResetMark(IEnumerable<MediaObjectBase> targets)
        {
        }

        public virtual void Hide(MediaObjectBase target)
        {
        }

        public virtual void Hide(IEnumerable<MediaObjectBase> targets)
        {
        }

        public virtual void ShowHiddenObjects()
        {
        }

        public virtual bool CanOpen(MediaObjectBase target)
        {
            return false;
        }

        public virtual void Open(Form owner, MediaObjectBase target)
        {
        }

        public virtual bool CanEdit(MediaObjectBase target)
        {
            return false;
        }

        public virtual void Edit(MediaObjectBase target)
        {
        }

        public virtual bool CanShowPopup(MediaObjectBase target)
        {
            return false;
        }

        public virtual void ShowPopup(Form owner, MediaObjectBase target)
        {
        }

        public virtual void ClosePopup()
        {
        }

        public virtual bool CanRotate(MediaObjectBase target)
        {
            return false;
        }

        public virtual void Rotate(RotateDirection direction, MediaObjectBase target)
        {
        }

        /// <summary>サービスが扱える要素かどうか</summary>
        public virtual bool IsSupportedObjectType(MediaObjectBase target)
        {
            // The base supports any non-null object.
            return target != null;
        }

        #endregion

        #region 特別な窓とオートサーフィン

        /// <summary>サービスの特別な窓</summary>
        public List<SpecialWindowManager> SpecialWindowSet
        {
            get { return m_specialWindowSet; }
        }

        /// <summary>特別な窓を、設定に従って開く。</summary>
        public virtual void StartSpecialWindow(Form owner, IGridView3D gridView)
        {
        }

        public virtual void CloseSpecialWindow()
        {
        }

        public virtual void ShowSpecialWindow()
        {
        }

        public virtual void HideSpecialWindow()
        {
        }

        /// <summary>オートサーフィンで要素を拡大表示する窓を持つかどうか</summary>
        public virtual bool HasAutoSurfingPopupWindow
        {
            get { return false; }
        }

        public virtual Size AutoSurfingPopupWindowSize
        {
            get { return Size.Empty; }
        }

        public virtual void ShowAutoSurfingPopupWindow(GridView3DItem item, Size size, Point location, Form owner, double ratio)
        {
        }

        public virtual void CloseAutoSurfingPopupWindow()
        {
        }

        /// <summary>オートサーフィンを始める前に呼ばれる。false なら始めない。</summary>
        public virtual bool OnAutoSurfingStart()
        {
            // The base never blocks auto surfing.
            return true;
        }

        #endregion

        #region 開始と停止

        /// <summary>サービスを開始する</summary>
        public virtual void Start()
        {
            // A derived Start that does not call base.Start can still call StartSync itself.
            StartSync();
        }

        /// <summary>サービスを停止する</summary>
        public virtual void Stop()
        {
        }

        /// <summary>
        /// 初めての開始なら部品を組み立て、ハンドラから要素を読み込み直して開始を通知する。
        /// 派生クラスの Start を通らない。
        /// </summary>
        protected void StartSync()
        {
            // The flag is set before the hooks run, so if a hook throws, setup is not attempted
            // again on the next Start.
            if (!m_isSetUp)
            {
                m_isSetUp = true;
                // Every hook runs before LoadObjects below, so object handlers added here take
                // part in the first load.
                SetUpObjectHandlers();
                SetUpGridView3DContentsSet();
                SetUpImageLoaders();
                SetUpCommands();
                SetUpPropertyProviders();
                SetUpSpecialWindowSet();
                SetUpFileOperations();
            }
            // Runs on every Start, not only the first, so a restart replaces the library's objects
            // and recalculates correlations over the whole new set.
            m_objectLibrary.SetObjects(m_objectHandlerManager.LoadObjects());
            m_objectLibrary.CalculateCorrelations();
            // Raised only after the objects and correlations are in place, so Started listeners
            // see the loaded library.
            OnStarted(new ServiceEventArgs(this));
        }

        /// <summary>サービスの選択が解除されたときに呼ばれる</summary>
        public virtual void OnDeselect()
        {
            // The base only closes the special window when the service is deselected.
            CloseSpecialWindow();
        }

        protected abstract CommandListItemManager CreateCommandListItemManager();

        protected virtual void SetUpObjectHandlers()
        {
        }

        protected virtual void SetUpGridView3DContentsSet()
        {
        }

        /// <summary>利用者が指定したサムネイル画像のローダーを加える (先に加えたローダーより先に試される)。</summary>
        protected virtual void SetUpImageLoaders()
        {
            m_imageLoaderManager.AddLoader(new UserThumbnailImageLoader());
        }

        /// <summary>サムネイル画像を指定するコマンドと元に戻すコマンドを加える。</summary>
        protected virtual void SetUpCommands()
        {
            // Both commands get the same setup, restricted to MediaObjectBase so that they apply
            // to any media object.
            UserThumbnailCommandBase[] commands = { new SettingUserThumbnailCommand(), new ResettingUserThumbnailCommand() };
            foreach (UserThumbnailCommandBase command in commands)
            {
                command.SetSupportedTypes(new Type[] { typeof(MediaObjectBase) });
                // After either command ends, UserThumbnailCommand_ExecutionEnded reloads the
                // thumbnails of the selected targets.
                command.ExecutionEnded += UserThumbnailCommand_ExecutionEnded;
                m_commands.Add(command);
            }
        }

        /// <summary>利用者が指定したサムネイル画像のプレビューの提供者を加える (先に加えた提供者が先に試される)。</summary>
        protected virtual void SetUpPropertyProviders()
        {
            m_propertyProvider.PreviewItemProviders.Add(new UserThumbnailPreviewItemProvider());
        }

        /// <summary>サムネイル画像を指定し直した (元に戻した) 対象の画像を読み込み直して知らせる。</summary>
        void UserThumbnailCommand_ExecutionEnded(object sender, CommandEventArgs e)
        {
            // Queues every currently selected command target for loading. OnThumbnailImageUpdated
            // then also queues any item in the selected view that still has no image.
            m_imageLoaderManager.Load(m_commandTargets.SelectedTargets);
            OnThumbnailImageUpdated(new ServiceEventArgs(this));
            // The property window's object is set again only when it is one of the targets whose
            // thumbnail was changed.
            if (m_propertyProvider.SourceObject != null && m_commandTargets.SelectedTargets.Contains(m_propertyProvider.SourceObject))
            {
                m_propertyProvider.SourceObject = m_propertyProvider.SourceObject;
            }
        }

        protected virtual void SetUpSpecialWindowSet()
        {
        }

        protected virtual void SetUpFileOperations()
        {
        }

        #endregion

        #region イベント

        protected virtual void OnStarted(ServiceEventArgs e)
        {
            // The instance event fires first, then the static forward through ServiceManager. That
            // forward reaches listeners whether or not this service is selected.
            Raise(Started, e);
            ServiceManager.RaiseStarted(this);
        }

        /// <summary>選択されたサービスなら、選択されたビューを並べ直す (ほかのサービスのビューは、モードを変えたときに並ぶ)。</summary>
        protected virtual void OnSelectedGridView3DContentsChanged(ServiceEventArgs e)
        {
            if (ServiceManager.Services.SelectedItem == this)
            {
                LayoutSelectedContents();
            }
            Raise(SelectedGridView3DContentsChanged, e);
        }

        protected virtual void OnGridView3DContentsLayoutChanged(GridView3DContents contents)
        {
        }

        /// <summary>アイテムの大きさが変わったことを通知し、UpdateNow なら選択されたビューを並べ直す。</summary>
        protected virtual void OnGridViewItemSizeChanged(GridViewSettingChangedEventArgs e)
        {
            // Copied to a local first, so a handler removed between the check and the call does
            // not cause a null call.
            EventHandler<GridViewSettingChangedEventArgs> handler = GridViewItemSizeChanged;
            if (handler != null)
            {
                handler(this, e);
            }
            // Listeners are told before any new layout happens.
            if (e.UpdateNow)
            {
                LayoutSelectedContents();
            }
        }

        protected virtual void OnSkinManagerSelectedSkinChanged()
        {
        }

        /// <summary>要素の画像が変わったことを知らせ、画像を捨てた要素 (回転した写真など) を読み込み直す。</summary>
        protected virtual void OnThumbnailImageUpdated(ServiceEventArgs e)
        {
            // Only the selected view is scanned. LayoutSelectedContents queues images for other
            // views when they are laid out.
            GridView3DContents contents = m_contentsSet.SelectedItem;
            if (contents != null)
            {
                List<MediaObjectBase> withoutImage = new List<MediaObjectBase>();
                // An object shown by several items is added once for each item.
                foreach (GridView3DTable table in contents.AllTables)
                {
                    foreach (GridView3DItem item in table.Items)
                    {
                        if (item.MediaObject.ThumbnailImage.ActualImage == null)
                        {
                            withoutImage.Add(item.MediaObject);
                        }
                    }
                }
                m_imageLoaderManager.Load(withoutImage);
            }
            Raise(ThumbnailImageUpdated, e);
        }

        protected virtual void OnMarkedObjectsChanged(ServiceEventArgs e)
        {
            Raise(MarkedObjectsChanged, e);
        }

        protected virtual void OnDisplayModeImageChanged(ServiceEventArgs e)
        {
            Raise(DisplayModeImageChanged, e);
        }

        protected virtual void OnCurrentViewIconChanged(ServiceEventArgs e)
        {
            Raise(CurrentViewIconChanged, e);
        }

        protected virtual void OnMediaObjectCaptionChanged(ServiceEventArgs e)
        {
            Raise(MediaObjectCaptionChanged, e);
        }

        protected virtual void OnSpecialWindowCheckBoxImageChanged(ServiceEventArgs e)
        {
            Raise(SpecialWindowCheckBoxImageChanged, e);
        }

        internal void OnCommandTargetRegistered(CommandTargetRegistrationEventArgs e)
        {
            // ServiceManager drops this unless this service is the selected one.
            ServiceManager.RaiseCommandTargetRegistered(this, e);
        }

        internal void OnCommandTargetUnregistered(CommandTargetRegistrationEventArgs e)
        {
            ServiceManager.RaiseCommandTargetUnregistered(this, e);
        }

        /// <summary>
        /// A null handler means there are no subscribers, so nothing is called.
        /// </summary>
        void Raise(EventHandler<ServiceEventArgs> handler, ServiceEventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        #endregion

        public override string ToString()
        {
            return m_displayName;
        }
    }

    /// <summary>
    /// サービスのコマンドの一覧
    /// </summary>
    public class CommandCollection
    {
        /// <summary>
        /// Items wraps this live list read-only, so it shows later additions, but Add is the only
        /// way to change the list. Null and duplicate commands are not rejected.
        /// </summary>
        List<CommandBase> m_items = new List<CommandBase>();

        public ReadOnlyCollection<CommandBase> Items
        {
            get { return m_items.AsReadOnly(); }
        }

        public void Add(CommandBase command)
        {
            m_items.Add(command);
        }
    }
}
