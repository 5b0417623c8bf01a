/*
 * The TV recording service. Its constructor puts six search conditions into a controller that the
 * filter panel and ObjectLibrary.Filter share. It overrides ServiceBase hooks to add the object
 * handler, the genre and date grid view, image loaders, property providers and a command list
 * manager. The handler loads recordings from RecordingLibrary, gives each one its metadata, and
 * registers the values with the metadata managers. OnStarted uses the registered recording times
 * to widen the date period before the filter is set. Each read of PropertyViewItem or
 * SearchConditionViewItem builds a new control.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.TVRecorder;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo
{
    /// <summary>
    /// TV 録画のサービス: 録画機のライブラリの録画番組を、ジャンルと録画日のビューに並べる。
    /// </summary>
    public class TVVideoService : ServiceBase
    {
        SearchConditionController m_searchCondition = new SearchConditionController();
        /// <summary>
        /// Passed to TVGenreViewContents and registered in ObjectLibrary, so the view and the
        /// library use the same instance.
        /// </summary>
        DateCorrelationCalculator m_dateCalc = new DateCorrelationCalculator(RecordingTimeMetadata.MyClassName);
        TVGenreCorrelationCalculator m_genreCalc = new TVGenreCorrelationCalculator(TVGenreMetadata.MyClassName);

        public TVVideoService()
        {
            DisplayName = TVVideoResources.GetString("ServiceDisplayName");
            // The filter panel finds each condition by type, and OnStarted finds the period with
            // FindIndex, so list order does not matter. Each type must appear at least once.
            m_searchCondition.SearchConditions.Add(new TitleSearchCondition(TitleMetadata.MyClassName));
            m_searchCondition.SearchConditions.Add(new TVGenreSearchCondition(TVGenreMetadata.MyClassName));
            m_searchCondition.SearchConditions.Add(new BroadcastStationSearchCondition(BroadcastStationMetadata.MyClassName));
            m_searchCondition.SearchConditions.Add(new BooleanValueSearchCondition(HasWatchedMetadata.MyClassName, true, true));
            // Starts as today to today, and stays that way if no recording times are registered
            // when the service starts.
            m_searchCondition.SearchConditions.Add(new DateTimePeriodSearchCondition(RecordingTimeMetadata.MyClassName, DateTime.Today, DateTime.Today));
            m_searchCondition.SearchConditions.Add(new TimeOfDayPeriodSearchCondition(RecordingTimeMetadata.MyClassName, TimeSpan.Zero, TimeSpan.Zero));
        }

        public override Control PropertyViewItem
        {
            // A new control each time; it listens to the shared PropertyProvider only while its
            // handle exists.
            get { return new TVVideoPropertyControl(PropertyProvider); }
        }

        public override ISearchConditionViewItem SearchConditionViewItem
        {
            // A new panel each time. It stays subscribed to the shared conditions until it is
            // disposed.
            get { return new TVVideoSearchConditionControl(m_searchCondition); }
        }

        public override ISearchCondition SearchCondition
        {
            get { return m_searchCondition; }
        }

        protected override CommandListItemManager CreateCommandListItemManager()
        {
            return new TVVideoCommandListItemManager();
        }

        protected override void SetUpObjectHandlers()
        {
            ObjectHandlerManager.AddHandler(new TVVideoObjectHandler());
        }

        protected override void SetUpGridView3DContentsSet()
        {
            GridView3DHeaderInfo headerInfo = new GridView3DHeaderInfo();
            headerInfo.DisplayName = TVVideoResources.GetString("GenreViewDisplayName");
            headerInfo.Description = TVVideoResources.GetString("GenreViewDescription");
            headerInfo.AxisDescriptionText = TVVideoResources.GetString("GenreViewAxisDescription");
            GridView3DContentsSet.Add(new TVGenreViewContents(headerInfo, m_dateCalc, m_genreCalc));
            // The same calculator instances go to the view and to the library.
            ObjectLibrary.AddCalculator(m_dateCalc);
            ObjectLibrary.AddCalculator(m_genreCalc);
        }

        /// <summary>利用者の指定した画像、動画のフレームの順に試し、読めなければジャンルのアイコンにする。</summary>
        protected override void SetUpImageLoaders()
        {
            // With this flag set, the manager continues with another loader when a load fails.
            ImageLoaderManager.ManagerContinuesOnImageLoadFailed = true;
            ImageLoaderManager.AddLoader(new GenreIconImageLoader());
            ImageLoaderManager.AddLoader(new MovieFrameImageLoader());
            base.SetUpImageLoaders();
        }

        protected override void SetUpPropertyProviders()
        {
            // The base providers are set up first, then the TV items are added to the same
            // PropertyProvider.
            base.SetUpPropertyProviders();
            PropertyProvider.TextItemProviders.Add(new PropertyWindowItemProvider<TVVideoObject, PropertyWindowTextItemCollection>(ProvideTextItems));
            PropertyProvider.PreviewItemProviders.Add(new MoviePreviewItemProvider());
        }

        /// <summary>録画の期間の条件を、読み込んだ録画の最初の日から最後の日にして、絞り込みを始める。</summary>
        protected override void OnStarted(ServiceEventArgs e)
        {
            // These values come from RecordingTimeManager, which TVVideoObjectHandler.LoadCore
            // fills. The first and last elements are taken as the earliest and latest recording.
            IList<DateTime> times = RecordingTimeManager.Instance.ValueList;
            if (times.Count > 0)
            {
                int index = m_searchCondition.SearchConditions.FindIndex(c => c is DateTimePeriodSearchCondition);
                // The period condition is replaced with a new instance rather than edited. It
                // always exists here, because the constructor adds it and nothing in this class
                // removes it.
                m_searchCondition.SearchConditions[index] = new DateTimePeriodSearchCondition(RecordingTimeMetadata.MyClassName, times[0], times[times.Count - 1]);
            }
            // The filter is set on every start, using the controller that the filter panel edits.
            ObjectLibrary.Filter = m_searchCondition;
            base.OnStarted(e);
        }

        /// <summary>番組名、録画の開始と終了、放送局、ジャンル</summary>
        static PropertyWindowTextItemCollection ProvideTextItems(TVVideoObject target)
        {
            // Each cast assumes the metadata is present. TVVideoObjectHandler adds all six kinds
            // to every object it loads.
            TVGenre genre = ((TVGenreMetadata)target.GetMetadata(TVGenreMetadata.MyClassName)).Value;
            List<PropertyWindowTextItem> items = new List<PropertyWindowTextItem>();
            items.Add(new PropertyWindowTextItem(TVVideoResources.GetString("TitleItemName"), ((TitleMetadata)target.GetMetadata(TitleMetadata.MyClassName)).Value));
            // "g" gives the current culture's short date with short time.
            items.Add(new PropertyWindowTextItem(TVVideoResources.GetString("RecordingTimeItemName"), ((RecordingTimeMetadata)target.GetMetadata(RecordingTimeMetadata.MyClassName)).Value.ToString("g")));
            items.Add(new PropertyWindowTextItem(TVVideoResources.GetString("RecordingEndTimeItemName"), ((RecordingEndTimeMetadata)target.GetMetadata(RecordingEndTimeMetadata.MyClassName)).Value.ToString("g")));
            items.Add(new PropertyWindowTextItem(TVVideoResources.GetString("BroadcastStationItemName"), ((BroadcastStationMetadata)target.GetMetadata(BroadcastStationMetadata.MyClassName)).Value.Name));
            // Trim drops the separating space when the subcategory is empty: "Drama" with "" gives
            // "Drama".
            items.Add(new PropertyWindowTextItem(TVVideoResources.GetString("GenreItemName"), (genre.MainCategoryName + " " + genre.SubCategoryName).Trim()));
            return new PropertyWindowTextItemCollection(items);
        }
    }

    /// <summary>
    /// コマンド トレイの一覧の TV 録画の行: 画像と番組名 (番組名の列で並べ替える)
    /// </summary>
    public class TVVideoCommandListItemManager : CommandListItemManager
    {
        public TVVideoCommandListItemManager()
        {
            ColumnHeader image = new ColumnHeader();
            image.Text = string.Empty;
            image.Width = 80;
            // The first column holds only the thumbnail and cannot be sorted. The title column
            // starts with ColumnSortType.None.
            HeaderOrderTypeDictionary.Add(image, ColumnSortType.NotSortable);
            ColumnHeader title = new ColumnHeader();
            title.Text = TVVideoResources.GetString("TitleItemName");
            title.Width = 160;
            HeaderOrderTypeDictionary.Add(title, ColumnSortType.None);
        }

        public override int Compare(MediaObjectBase x, MediaObjectBase y)
        {
            // Returns 0 for every pair when no column is selected, or when its order type is below
            // Ascent. The same CaptionText compare serves any sorted column, and Descent negates
            // the result.
            if (CurrentSortColumn == null || get_OrderType(CurrentSortColumn) < ColumnSortType.Ascent)
            {
                return 0;
            }
            int result = string.Compare(x.CaptionText, y.CaptionText, StringComparison.CurrentCulture);
            return get_OrderType(CurrentSortColumn) == ColumnSortType.Descent ? -result : result;
        }

        public override ListViewItem CreateListViewItem(MediaObjectBase target, ImageList imageList)
        {
            ListViewItem item = new ListViewItem();
            // The image count before the add becomes the index. The new image is appended right
            // after, so with 3 images the item gets index 3 and the image lands at 3.
            item.ImageIndex = imageList.Images.Count;
            item.Tag = target;
            item.SubItems.Add(target.CaptionText);
            imageList.Images.Add(CreateListViewImage(target.ThumbnailImage, imageList.ImageSize));
            return item;
        }

        public override void UpdateListViewItemImage(MediaObjectBase target, ListViewItem item, ImageList imageList)
        {
            // Replaces the image in place, so the item's ImageIndex stays valid.
            imageList.Images[item.ImageIndex] = CreateListViewImage(target.ThumbnailImage, imageList.ImageSize);
        }

        public override void UpdateListViewItemText(MediaObjectBase target, ListViewItem item)
        {
            // SubItems[0] is the item's own empty text, and the title was added as SubItems[1] in
            // CreateListViewItem.
            item.SubItems[1].Text = target.CaptionText;
        }

        public override void SaveHeaderState()
        {
        }
    }

    /// <summary>
    /// 録画機のライブラリにある一つの録画番組
    /// </summary>
    public class RecordedTVVideoObject : TVVideoObject
    {
        string m_path;

        public RecordedTVVideoObject(string path)
        {
            m_path = path;
        }

        public override string PathText
        {
            get { return m_path; }
        }
    }

    /// <summary>
    /// 録画機のライブラリから録画番組を読み込み、そのメタデータの値を管理に登録するハンドラ
    /// </summary>
    public class TVVideoObjectHandler : MediaObjectHandlerBase
    {
        protected override void LoadCore()
        {
            // The four managers are cleared so a reload does not keep values from earlier loads.
            // Watched flags are not registered with any manager.
            TitleManager.Instance.UnregisterAll();
            RecordingTimeManager.Instance.UnregisterAll();
            BroadcastStationManager.Instance.UnregisterAll();
            TVGenreManager.Instance.UnregisterAll();
            foreach (Recording recording in RecordingLibrary.Load())
            {
                BroadcastStation station = new BroadcastStation(recording.StationName, recording.ChannelNumber,
                    (BroadcastingType)Enum.Parse(typeof(BroadcastingType), recording.BroadcastingType));
                TVGenre genre = TVGenreManager.Instance.GetTVGenre(recording.GenreMainCode, recording.GenreSubCode);

                RecordedTVVideoObject video = new RecordedTVVideoObject(recording.Path);
                // CaptionText drives the command list's title column and its sorting.
                video.CaptionText = recording.Title;
                video.AddMetadata(new TitleMetadata(recording.Title));
                video.AddMetadata(new RecordingTimeMetadata(recording.Start));
                video.AddMetadata(new RecordingEndTimeMetadata(recording.End));
                video.AddMetadata(new BroadcastStationMetadata(station));
                video.AddMetadata(new TVGenreMetadata(genre));
                video.AddMetadata(new HasWatchedMetadata(recording.Watched));

                // These registrations fill the value lists behind the filter panel's choices, and
                // RecordingTimeManager's values are what OnStarted uses for the period.
                TitleManager.Instance.Register(recording.Title);
                RecordingTimeManager.Instance.Register(recording.Start);
                BroadcastStationManager.Instance.Register(station);
                TVGenreManager.Instance.Register(genre);
                InnerObjectList.Add(video);
            }
            // Raised once after every recording has been added. It is not reached if loading
            // throws.
            OnLoadCompleted(new MediaObjectHandlerEventArgs(this));
        }
    }
}
