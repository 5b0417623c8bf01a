/*
 * Builds and coordinates the photo service settings pages: photo folders, event view, person view
 * and person combination view. The constructor opens a transaction on one ExcludePhotoManager
 * shared by both person pages, loads person view data, finds the data behind the currently shown
 * view to edit, and picks the active page from the type of the selected view. Save commits that
 * transaction, writes the event and person view settings, and copies change flags from the photo
 * page before raising the saved event, while Cancel reloads and rolls back instead. Exclusion list
 * edits are recorded by view display name, together with the one view known to show the newest
 * list, so IsExcludePhotoListChanged can tell callers which views are stale.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Collections.Specialized;

using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// 写真の設定コントロールを管理するクラス
	/// </summary>
	class PhotoSettingControlManager : SettingControlManagerBase
	{
		#region イベント

		/// <summary>
		/// イベントビューでの、設定ページの[試す]ボタンがクリックされたときに発生するイベント
		/// </summary>
		public event EventHandler TryEventViewSetting;

		/// <summary>
		/// キャラクター・出演者ビューでの、設定ページの[試す]ボタンがクリックされたときに発生するイベント
		/// </summary>
		public event EventHandler TryPersonViewSetting;

		#endregion


		#region フィールド
		/// <summary>
		/// 写真サービスの設定ページ
		/// </summary>
		private PhotoSettingPage m_photoSettingPage;

		/// <summary>
		/// イベントビューの設定ページ
		/// </summary>
		private EventViewSettingPage m_eventViewSettingPage;

		/// <summary>
		/// キャラクター・出演者ビューの設定ページ
		/// </summary>
		private PersonViewSettingPage m_personViewSettingPage;

		/// <summary>
		/// キャラクター・出演者コンビに用のキャラクター・出演者ビューの設定ページ
		/// </summary>
		private PersonViewCombinationSettingPage m_personViewCombinationSettingPage;

		/// <summary>
		/// イベントビュー用の設定を管理するオブジェクト
		/// </summary>
		private EventViewSettings m_eventViewSettings;

		/// <summary>
		/// PersonViewDataManager2のインスタンス
		/// </summary>
		private PersonViewDataManager2 m_personViewDataManager;

		/// <summary>
		/// 編集中のキャラクター・出演者ビュー用のデータ
		/// </summary>
		private PersonViewDataBase m_editingPersonViewData;

		/// <summary>
		/// 起動した時点で表示していたキャラクター・出演者ビュー用のデータ
		/// </summary>
		private PersonViewDataBase m_currentPersonViewData;

		/// <summary>
		/// アクティブな設定コントロール
		/// </summary>
		private ISettingControl m_activeSettingControl;

		/// <summary>
		/// 新しく写真フォルダが追加されたか
		/// </summary>
		private bool m_isPhotoFolderAdded;

		/// <summary>
		/// 写真フォルダが削除されたか
		/// </summary>
		private bool m_isPhotoFolderRemoved;

		/// <summary>
		/// 顔ファイルの作成に関する設定が変更されているか
		/// </summary>
		private bool m_isFaceImportSettingChanged;

		/// <summary>
		/// 顔ファイルの作成が有効であるか
		/// </summary>
		private bool m_isFaceImportEnabled;

		/// <summary>
		/// 自動回転に関する設定が変更されているか
		/// </summary>
		private bool m_isAutoRotateSettingChanged;

		/// <summary>
		/// 自動回転が有効であるか
		/// </summary>
		private bool m_isAutoRotateEnabled;

		/// <summary>
		/// 写真フォルダ削除リスト
		/// </summary>
		private List<string> m_removedPhotoFolders;

		/// <summary>
		/// 除外フォルダが変更しているか
		/// </summary>
		private bool m_isIgnoreFolderSettingChanged;

		/// <summary>
		/// 除外写真リストの変更を含んで変更となったビューの表示名のリスト
		/// </summary>
		private List<string> m_excludePhotoListChangedViews;

		/// <summary>
		/// 除外写真リストを管理するオブジェクト
		/// </summary>
		private ExcludePhotoManager m_excludePhotoManager;

		/// <summary>
		/// FindTheViewのコールバック
		/// </summary>
		private FindViewCallback m_findViewCallback;

		/// <summary>
		/// 現在表示中のビューについて最新状態の除外写真リストを反映していないならnull、反映しているならそのビューコンテンツ
		/// </summary>
		private GridView3DContents m_currentViewUsingNewestExcludePhotoList;

		#endregion

		#region プロパティ
		/// <summary>
		/// 現在アクティブな設定コントロールを取得する
		/// </summary>
		public override ISettingControl ActiveSettingControl
		{
			get { return this.m_activeSettingControl; }
		}

		/// <summary>
		/// イベントビューの設定データを取得する
		/// </summary>
		public EventViewSettings EventViewSettingData
		{
			get { return this.m_eventViewSettings; }
		}

		/// <summary>
		/// キャラクター・出演者ビューの現在の設定データを取得する
		/// </summary>
		public PersonViewDataBase CurrentPersonViewData
		{
			// Returns the data being edited, not the startup data; it is null when no person view
			// was shown at startup, when no entry matched by name, or after that entry was removed
			// from the data set.
			get { return this.m_editingPersonViewData; }
		}

		/// <summary>
		/// 写真フォルダが追加されているかを取得する
		/// </summary>
		public bool IsPhotoFolderAdded
		{
			get { return m_isPhotoFolderAdded; }
		}

		/// <summary>
		/// 写真フォルダが除去されているかを取得する
		/// </summary>
		public bool IsPhotoFolderRemoved
		{
			get { return m_isPhotoFolderRemoved; }
		}

		/// <summary>
		/// 写真フォルダ除去リストを取得する
		/// </summary>
		public List<string> RemovedPhotoFolders
		{
			// Holds the list the photo page returned for DeletedFolders at construction.
			get { return m_removedPhotoFolders; }
		}

		/// <summary>
		/// 顔ファイルの作成に関する設定が変更されているかを取得する
		/// </summary>
		public bool IsFaceImportSettingChanged
		{
			get { return m_isFaceImportSettingChanged; }
		}


		/// <summary>
		/// 顔ファイルの作成が有効であるかを取得する
		/// </summary>
		public bool IsFaceImportEnabled
		{
			get { return m_isFaceImportEnabled; }
		}


		/// <summary>
		/// 自動回転に関する設定が変更されているかを取得する
		/// </summary>
		public bool IsAutoRotateSettingChanged
		{
			get { return m_isAutoRotateSettingChanged; }
		}


		/// <summary>
		/// 自動回転が有効であるかを取得する
		/// </summary>
		public bool IsAutoRotateEnabled
		{
			get { return m_isAutoRotateEnabled; }
		}

		/// <summary>
		/// 除外フォルダ設定が変更されたかを取得する
		/// </summary>
		public bool IsIgnoreFolderSettingChanged
		{
			get { return m_isIgnoreFolderSettingChanged; }
		}

		/// <summary>
		/// FindTheViewコールバック
		/// </summary>
		public FindViewCallback FindViewCallback
		{
			get { return this.m_findViewCallback; }
			set
			{
				// The new callback is also pushed to both person pages so all three lookups
				// resolve views the same way; both pages must already exist, which the constructor
				// guarantees.
				this.m_findViewCallback = value;
				this.m_personViewSettingPage.FindViewCallback = value;
				this.m_personViewCombinationSettingPage.FindViewCallback = this.m_findViewCallback;
			}
		}
		#endregion

		#region コンストラクタ
		/// <summary>
		/// PhotoSettingControlManagerオブジェクトを初期化する
		/// </summary>
		public PhotoSettingControlManager(FindViewCallback findViewCallback)
		{
			this.m_findViewCallback = findViewCallback;

			// 設定を扱うオブジェクト
			this.m_excludePhotoManager = new ExcludePhotoManager();
			// Opened before any page can edit exclusions; Save ends it with Commit and Cancel ends
			// it with RollBack.
			this.m_excludePhotoManager.BeginTransaction();

			// 写真設定ページの作成
			{
				this.m_photoSettingPage = new PhotoSettingPage();
				// Taken once, so RemovedPhotoFolders keeps whatever list the page returned here.
				this.m_removedPhotoFolders = this.m_photoSettingPage.DeletedFolders;
				base.ControlList.Add(this.m_photoSettingPage);
			}

			// イベントビュー設定ページの作成
			{
				this.m_eventViewSettings = new EventViewSettings();
				this.m_eventViewSettingPage = new EventViewSettingPage(this.m_eventViewSettings);

				this.m_eventViewSettingPage.TrySetting += this.EventViewSettingPage_TrySetting;

				base.ControlList.Add(this.m_eventViewSettingPage);
			}

			// キャラクター・出演者ビューの設定ページ
			{
				this.m_personViewSettingPage = new PersonViewSettingPage();
				this.m_personViewCombinationSettingPage = new PersonViewCombinationSettingPage();

				// Both person pages get the same manager instance, so their exclusion edits fall
				// into the one transaction opened above.
				this.m_personViewSettingPage.ExcludePhotoManager = this.m_excludePhotoManager;
				this.m_personViewSettingPage.FindViewCallback = this.m_findViewCallback;
				this.m_personViewSettingPage.TrySetting += this.PersonViewSettingPage_TrySetting;
				this.m_personViewSettingPage.ExcludePhotoListChanged += this.PersonViewSettingPage_ExcludePhotoListChanged;

				this.m_personViewCombinationSettingPage.ExcludePhotoManager = this.m_excludePhotoManager;
				this.m_personViewCombinationSettingPage.FindViewCallback = this.m_findViewCallback;
				this.m_personViewCombinationSettingPage.TrySetting += this.PersonViewCombinationSettingPage_TrySetting;
				this.m_personViewCombinationSettingPage.ExcludePhotoListChanged += this.PersonViewCombinationSettingPage_ExcludePhotoListChanged;

				// Try buttons are enabled only when the selected service's runtime type is exactly
				// PhotoService.
				bool isPhotoService = ServiceManager.Services.SelectedItem.GetType().Equals( typeof( PhotoService ) );

				this.m_personViewSettingPage.IsTryButtonEnable = isPhotoService;
				this.m_personViewCombinationSettingPage.IsTryButtonEnable = isPhotoService;
			}

			// キャラクター・出演者ビュー用のデータマネージャオブジェクト
			{
				this.m_personViewDataManager = new PersonViewDataManager2();
				// Data is loaded before the removal handler is attached and before the pages
				// receive the set, so the initial load does not trigger that handler.
				m_personViewDataManager.Load( ReloadTarget.New );

				// データセット内のアイテムの数を監視する
				this.m_personViewDataManager.ViewDataSet.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler( PersonViewDataSet_CollectionChanged );

				this.m_personViewSettingPage.SetViewDataSet( this.m_personViewDataManager.ViewDataSet );
				this.m_personViewCombinationSettingPage.SetViewDataSet( this.m_personViewDataManager.ViewDataSet );


				// 起動した時点で表示していたキャラクター・出演者ビュー用の設定データを探す

				PersonSimilarityViewContents currentViewContents = ServiceManager.Services.SelectedItem.GridView3DContentsSet.SelectedItem as PersonSimilarityViewContents;

				// When the shown view is not a person similarity view, both the startup data and
				// the editing data stay null.
				if (currentViewContents != null)
				{
					this.m_currentPersonViewData = currentViewContents.ViewData;

					// 編集対象のデータを決定する
					if (currentViewContents.ViewData.Name.Equals(this.m_personViewDataManager.TemporaryViewData.Name))
					{
						// 一時的なビューの場合
						this.m_editingPersonViewData = this.m_personViewDataManager.TemporaryViewData;
					}
					else
					{
						// 一時的でないビューの場合

						foreach (PersonViewDataBase viewData in this.m_personViewDataManager.ViewDataSet)
						{
							// The first entry whose name matches is used; if none matches, the
							// editing data stays null and the pages receive null.
							if (currentViewContents.ViewData.Name.Equals(viewData.Name))
							{
								this.m_editingPersonViewData = viewData;
								break;
							}
						}
					}

					this.m_personViewSettingPage.CurrentViewData = m_editingPersonViewData;
					// The pages' selection handlers are called directly so their controls refresh
					// for the data just assigned.
					this.m_personViewSettingPage.PersonViewListBox_SelectedIndexChanged(this, EventArgs.Empty);

					this.m_personViewCombinationSettingPage.CurrentViewData = m_editingPersonViewData;
					this.m_personViewCombinationSettingPage.PersonViewListBox_SelectedIndexChanged(this, EventArgs.Empty);
				}

				base.ControlList.Add(this.m_personViewSettingPage);

				base.ControlList.Add(this.m_personViewCombinationSettingPage);
			}

			// アクティブなコントロールの決定
			{
				// The photo page is the default; only exact type matches below switch to another
				// page, so subclasses of those views keep the default.
				this.m_activeSettingControl = this.m_photoSettingPage;

				{
					// The code reads the selected view's type without a null check, so a selected
					// view must exist.
					GridView3DContents selectedView = ServiceManager.Services.SelectedItem.GridView3DContentsSet.SelectedItem;

					// イベントビューの場合
					if (selectedView.GetType().Equals(typeof(EventViewContents)))
					{
						this.m_activeSettingControl = this.m_eventViewSettingPage;
					}

					// キャラクター・出演者ビューの場合
					if (selectedView.GetType().Equals(typeof(PersonSimilarityViewContents)))
					{
						this.m_activeSettingControl = this.m_personViewSettingPage;
						// Face data selects the person page; any other data type, such as a group,
						// selects the combination page.
						if (!((PersonSimilarityViewContents)selectedView).ViewData.GetType().Equals(typeof(PersonViewFaceData)))
						{
							this.m_activeSettingControl = this.m_personViewCombinationSettingPage;
						}
					}
				}
			}

			this.m_excludePhotoListChangedViews = new List<string>();
			// At startup no exclusion edits exist yet, so the shown view is marked as using the
			// newest list.
			this.m_currentViewUsingNewestExcludePhotoList = ServiceManager.Services.SelectedItem.GridView3DContentsSet.SelectedItem;
		}
		#endregion

		#region パブリック メソッド

		/// <summary>
		/// 入力データの検証を行う
		/// </summary>
		/// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override bool VerifyInputData()
		{
			// Only the photo page is validated; the other pages are not checked here.
			return this.m_photoSettingPage.VerifyInputData();
		}

		/// <summary>
		/// OKボタンがクリックされたときに呼ばれるメソッドです。設定の保存を行います。
		/// </summary>

		public override void Save()
		{
			// The order is photo page, event settings, exclusion commit, face-view cleanup, person
			// data save, flag copy, then OnSaved.
			this.m_photoSettingPage.Save();

			this.m_eventViewSettings.Save();

			// 除外写真リストの保存
			this.m_excludePhotoManager.Commit();

			#region フェイス分析オフになった、フェイスビューの存在チェック。あれば削除する
			// Runs only when face import was just turned off: each view found for every data entry
			// and for the temporary data is removed from the exclusion manager, and
			// ClearAllViewData runs before the data manager saves.
			if (m_photoSettingPage.IsFaceImportSettingChanged && !m_photoSettingPage.IsFaceImportEnabled)
			{
				foreach (PersonViewDataBase data in m_personViewDataManager.ViewDataSet)
				{
					GridView3DContents view = m_findViewCallback(new FindViewCallbackArgs(FindViewType.PersonView, data));
					if (view != null)
					{
						m_excludePhotoManager.Remove(view);
					}
				}
				GridView3DContents tempView = m_findViewCallback(new FindViewCallbackArgs(FindViewType.TemporaryPersonView, m_personViewDataManager.TemporaryViewData));
				if (tempView != null)
				{
					m_excludePhotoManager.Remove(tempView);
				}
				m_personViewDataManager.ClearAllViewData();
			}
			#endregion

			// 設定したデータをキャラクター・出演者ビュー用のデータファイルへ出力する
			this.m_personViewDataManager.Save();

			// 新しく写真が追加されたか
			bool isPhotoFolderAdded = 0 < this.m_photoSettingPage.AddedFolders.Count;
			// True when at least one folder was added, e.g. two added folders give true and zero
			// gives false.
			this.m_isPhotoFolderAdded = isPhotoFolderAdded;

			// 写真が削除されたか
			bool isPhotoFolderRemoved = 0 < this.m_photoSettingPage.DeletedFolders.Count;
			this.m_isPhotoFolderRemoved = isPhotoFolderRemoved;

			// 設定変更データ取得
			{
				PhotoSettingPage settingPage = this.m_photoSettingPage;

				// Flags are copied before OnSaved so handlers of the saved event can read them
				// through the properties.
				this.m_isFaceImportSettingChanged = settingPage.IsFaceImportSettingChanged;
				this.m_isFaceImportEnabled = settingPage.IsFaceImportEnabled;		// 顔ファイルの作成が有効であるか

				this.m_isAutoRotateSettingChanged = settingPage.IsAutoRotateSettingChanged;
				this.m_isAutoRotateEnabled = settingPage.IsAutoRotateEnabled;		// 自動回転が有効であるか

				this.m_isIgnoreFolderSettingChanged = settingPage.IsIgnoreFolderSettingChanged;		// 除外フォルダが変更したか
			}
			base.OnSaved(EventArgs.Empty);

		}

		/// <summary>
		/// キャンセルボタンがクリックされたときに呼ばれるメソッドです。
		/// </summary>
		public override void Cancel()
		{
			this.m_photoSettingPage.Cancel();

			// 設定変更フラグのクリア用
			PhotoSettingPage sett = m_photoSettingPage;

			// The flags are re-read after the page's Cancel has run, so they take the page's
			// values after cancelling.
			this.m_isFaceImportSettingChanged = sett.IsFaceImportSettingChanged;
			this.m_isFaceImportEnabled = sett.IsFaceImportEnabled;

			this.m_isAutoRotateSettingChanged = sett.IsAutoRotateSettingChanged;
			this.m_isAutoRotateEnabled = sett.IsAutoRotateEnabled;

			// 設定ファイルから値をReLoadする
			this.m_eventViewSettings.Reload();
			// Restores the data shown at startup, which may be null.
			this.m_editingPersonViewData = this.m_currentPersonViewData;

			this.m_excludePhotoManager.RollBack();
			// Clearing the recorded names means no view is reported as changed after a cancel.
			this.m_excludePhotoListChangedViews.Clear();

			base.OnCanceled(EventArgs.Empty);
		}


		/// <summary>
		/// 顔アルバムを追加し、アクティブな設定コントロールにする
		/// </summary>
		/// <param name="faces"></param>
		public void AddNewPersonView(List<PhotoFaceInfo> faces)
		{
            // A null faces list makes AddRange throw ArgumentNullException; an empty list gives a
            // view with no faces.
            PersonViewFaceData viewData = new PersonViewFaceData();
			viewData.Faces.AddRange(faces);

			this.m_personViewSettingPage.AddPersonView(viewData);
			this.m_personViewSettingPage.SelectView(viewData);

			// The newly added view's page becomes active so the dialog opens on it.
			this.m_activeSettingControl = m_personViewSettingPage;
		}

		/// <summary>
		/// ビューの除外写真リストが変更したかを判定する
		/// </summary>
		/// <param name="view"></param>
		/// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool IsExcludePhotoListChanged(GridView3DContents view)
		{
			if (view == null)
			{
				return false;
			}

			// Views are matched by display name, so a view sharing the marked view's name is also
			// treated as up to date.
			if (m_currentViewUsingNewestExcludePhotoList != null
				&& view.HeaderInfo.DisplayName.Equals(m_currentViewUsingNewestExcludePhotoList.HeaderInfo.DisplayName))
			{
				// 現在表示中のビューの場合、最新状態であることが分かっているので、警告しない
				return false;
			}

			// グループ内のビューの除外リストの変更も含めて判定する
			return CheckExcludePhotoListChanged(view);
		}
		#endregion

		private void EventViewSettingPage_TrySetting(object sender, EventArgs e)
		{
			// Forwards the event with the manager as sender.
			OnTryEventViewSetting( e );
		}

		private void PersonViewSettingPage_TrySetting( object sender, EventArgs e )
		{
			// 試すボタンが押された表示の除外写真リストは最新なので、最新マークをつける
			// 設定した値から一致するViewContentsを持ってきて、それを反映する

			PersonViewDataBase data = this.m_personViewSettingPage.CurrentViewData;
			// The data being tried becomes the editing data even when no view is found for it.
			this.m_editingPersonViewData = data;

			GridView3DContents view = this.m_findViewCallback( new FindViewCallbackArgs( FindViewType.PersonView, data ) );
			if (view != null)
			{
				// If no view is found, the previous newest-list mark is kept.
				this.m_currentViewUsingNewestExcludePhotoList = view;
			}
			OnTryPersonViewSetting( e );
		}

		private void PersonViewCombinationSettingPage_TrySetting(object sender, EventArgs e)
		{
			// 試すボタンが押された表示の除外写真リストは最新なので、最新マークをつける
			// 設定した値から一致するViewContentsを持ってきて、それを反映する

			PersonViewDataBase data = this.m_personViewCombinationSettingPage.CurrentViewData;
			this.m_editingPersonViewData = data;

			// Combination data is also looked up with FindViewType.PersonView, the same as single
			// person data.
			GridView3DContents view = this.m_findViewCallback(new FindViewCallbackArgs(FindViewType.PersonView, data));
			if (view != null)
			{
				this.m_currentViewUsingNewestExcludePhotoList = view;
			}

			this.OnTryPersonViewSetting(e);
		}

		private void PersonViewDataSet_CollectionChanged(object sender,NotifyCollectionChangedEventArgs e)
		{
			// Only removals are handled; additions and other changes to the data set are ignored.
			if (e.Action == NotifyCollectionChangedAction.Remove)
			{
				// キャラ・出演者ビュー削除時のみ監視する

				foreach (PersonViewDataBase data in e.OldItems)
				{
					// Compared by reference, so only the same object clears the editing data, not
					// one that merely shares its name.
					if(object.ReferenceEquals(data, this.m_editingPersonViewData))
					{
						m_editingPersonViewData = null;
					}

					// 削除された表示と一致するグリッドビューを取得し
					GridView3DContents view = this.m_findViewCallback(new FindViewCallbackArgs(FindViewType.PersonView, data));

					// Removed data with no open view leaves the exclusion manager unchanged.
					if (view != null)
					{
						// 除外写真の管理から削除する
						this.m_excludePhotoManager.Remove(view);
					}
				}
			}
		}

		/// <summary>
		/// 除外写真リストが変更されたときの処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PersonViewSettingPage_ExcludePhotoListChanged(object sender, EventArgs e)
		{
			PersonViewSettingPage page = this.m_personViewSettingPage;
			// Nothing is recorded while the page has no current data; a lookup that finds no view
			// passes null, which OnExcludePhotoListChanged ignores.
			if (page.CurrentViewData != null)
			{
				GridView3DContents view = this.m_findViewCallback(new FindViewCallbackArgs(FindViewType.PersonView, page.CurrentViewData));
				this.OnExcludePhotoListChanged(view);
			}
		}

		/// <summary>
		/// 除外写真リストが変更されたときの処理
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void PersonViewCombinationSettingPage_ExcludePhotoListChanged(object sender, EventArgs e)
		{
			PersonViewCombinationSettingPage page = this.m_personViewCombinationSettingPage;
			if (page.CurrentViewData != null)
			{
				GridView3DContents view = this.m_findViewCallback(new FindViewCallbackArgs(FindViewType.PersonView, page.CurrentViewData));
				this.OnExcludePhotoListChanged(view);
			}
		}

		private void OnExcludePhotoListChanged(GridView3DContents view)
		{
			const bool CONTAINED = true;

			// 変更されたビューを記録する
			if (view != null)
			{
				// Each display name is stored at most once, e.g. editing view "A" twice leaves one
				// "A" in the list.
				if (this.m_excludePhotoListChangedViews.Contains(view.HeaderInfo.DisplayName) != CONTAINED)
				{
					this.m_excludePhotoListChangedViews.Add(view.HeaderInfo.DisplayName);
				}

				// 最新フラグをOFF
				this.m_currentViewUsingNewestExcludePhotoList = null;
			}
		}


		protected void OnTryEventViewSetting( EventArgs e )
		{
			// The event is raised only when at least one handler is attached.
			if (TryEventViewSetting != null)
			{
				TryEventViewSetting( this, e );
			}
		}

		protected void OnTryPersonViewSetting( EventArgs e )
		{
			if (TryPersonViewSetting != null)
			{
				TryPersonViewSetting( this, e );
			}
		}

		/// <summary>
		/// ビューの除外写真リストが変更したかを判定する（[内部用]グループ内の除外ビュー名を確認する）
		/// </summary>
		/// <param name="view"></param>
		/// <returns></returns>
        [return: MarshalAs( UnmanagedType.U1 )]
        private bool CheckExcludePhotoListChanged( GridView3DContents view )
		{
			// 自分の除外ビュー名があれば変更ビュー
			if (this.m_excludePhotoListChangedViews.Contains( view.HeaderInfo.DisplayName ))
				return true;

			// Non-person views are judged only by their own recorded name.
			PersonSimilarityViewContents paview = view as PersonSimilarityViewContents;

			if (paview == null)
			{
				return false;
			}

			// グループ内の除外ビューを確認する
			PersonViewDataGroup data = paview.ViewData as PersonViewDataGroup;

			// Only group data has child views to check; single person data stops here.
			if (data == null)
			{
				return false;
			}

			foreach (PersonViewDataBase child in data.ViewSet)
			{
				// Each child is resolved to its open view and matched by that view's display name;
				// children with no open view are skipped, e.g. a group with children A and B
				// returns true when B's name was recorded.
				GridView3DContents childView = m_findViewCallback( new FindViewCallbackArgs( FindViewType.PersonView, child ) );
				if (childView != null && this.m_excludePhotoListChangedViews.Contains( childView.HeaderInfo.DisplayName ))
				{
					return true;
				}
			}

			// グループ内のビューすべての除外ビュー名が記録されていなければ変更ビューでない
			return false;
		}

	}
}
