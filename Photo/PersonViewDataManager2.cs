/*
 * Keeps the user's person views and one temporary face view, and stores both in one XML file under
 * the local application data folder. Access to the file is serialized through a named mutex. The
 * constructor runs Initialize, which loads the file. Loading checks each stored face against the
 * photo application, drops faces it cannot fill, repairs the representative faces, relinks groups
 * to their children by name, and saves again if anything changed. RebuildPersonViewData re-matches
 * stored faces to the faces currently detected in their photos. A collection-change handler gives
 * each added view this manager and a unique name, and removes deleted views from every group.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

using Com.Pelvitia.PC.MediaSurfing2.Photo;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	public class PersonViewDataManager2
	{
		private ObservableCollection<PersonViewDataBase> m_viewDataSet;
		private PersonViewFaceData m_temporaryViewData;
		private String m_dataFilePath; // users\username\appdata\local\Pelvitia\3DMediaSurfing\PersonViewData2.xml

		/// <summary>
		/// Set once by the static constructor, which runs before any instance is built.
		/// </summary>
		private static readonly String s_userDataTableFilePath;
		private static readonly String s_dataFileName;
		internal static readonly String s_dataFolderPath; // users\username\appdata\local\Pelvitia\3DMediaSurfing

		public PersonViewDataManager2( ReloadTarget reloadTarget )
		{
			Initialize( reloadTarget );
		}
		/// <summary>
		/// Defaults to the New target, so the current photo data is loaded before the stored faces
		/// are checked against it.
		/// </summary>
		public PersonViewDataManager2() : this( ReloadTarget.New )
		{
		}

		public PersonViewFaceData TemporaryViewData
		{
			get
			{
				return m_temporaryViewData;
			}
		}

		public ObservableCollection<PersonViewDataBase> ViewDataSet
		{
			get
			{
				return m_viewDataSet;
			}
		}

		public bool ContainsView
		{
			get
			{
				return ( m_viewDataSet.Count > 0 ) ? true : false;
			}
		}


		#region Save

		public void Save()
		{
			Mutex mutex = null;
			FileStream fileStream = null;

			XmlSerializer serializer = new XmlSerializer( typeof( PersonViewSerializeData ) );
			try
			{
				// The mutex name comes from resources and is shared with Load, so a save and a
				// load of this file never overlap across threads or processes.
				mutex = new Mutex( false, PhotoServiceResources.GetStringResource( "PersonViewDataFileMutexName" ) );
				mutex.WaitOne();

				// Create truncates any existing file, so the file always holds exactly what is in
				// memory now.
				fileStream = new FileStream( m_dataFilePath, FileMode.Create );
				PersonViewSerializeData serializeData = new PersonViewSerializeData();
				serializeData.TemporaryViewData = m_temporaryViewData;
				serializeData.ViewDataSet = m_viewDataSet;
				serializer.Serialize( fileStream, serializeData );

				GC.KeepAlive( mutex );
			}
			finally
			{
				if ( fileStream != null )
				{
					fileStream.Close();
				}
				if ( mutex != null )
				{
					mutex.ReleaseMutex();
					mutex.Close();
				}
			}
		}

		#endregion


		#region Load

		public void Load( ReloadTarget reloadTarget )
		{
			// With no file present, nothing is read and the empty state set by Initialize stays in
			// place.
			if ( File.Exists( m_dataFilePath ) == true )
			{
				Mutex mutex = null;
				FileStream fileStream = null;
				bool isModified = false;

				XmlSerializer serializer = new XmlSerializer( typeof( PersonViewSerializeData ) );
				PersonViewSerializeData deserialized;
				try
				{
					mutex = new Mutex( false, PhotoServiceResources.GetStringResource( "PersonViewDataFileMutexName" ) );
					mutex.WaitOne();

					// The file mutex is released as soon as deserialization finishes and before
					// the application mutex is taken, so the two mutexes are never held together.
					fileStream = new FileStream( m_dataFilePath, FileMode.OpenOrCreate );
					deserialized = (PersonViewSerializeData)serializer.Deserialize( fileStream );
					fileStream.Close();
					fileStream = null;

					mutex.ReleaseMutex();
					mutex.Close();
					GC.KeepAlive( mutex );
					mutex = null;

					Mutex mutexApplicationAccessing = null;
					try
					{
						mutexApplicationAccessing = new Mutex( false, PhotoApplicationSettings.PhotoApplicationAccessingMutexName );
						mutexApplicationAccessing.WaitOne();

						// New loads the application only if it is not loaded yet. Old loads the
						// older data for the checks here, and the current data is loaded again at
						// the end of Load.
						if ( reloadTarget == ReloadTarget.New )
						{
							if ( PhotoApplication.Instance.IsLoaded == false )
							{
								PhotoApplication.Instance.Load();
							}
						}
						else if ( reloadTarget == ReloadTarget.Old )
						{
							PhotoApplication.Instance.LoadOldData();
						}
						// Orders faces by PhotoDate, oldest first.
						Comparison<PhotoFaceInfo> comparer = Compare;

						if ( deserialized.TemporaryViewData != null )
						{
							m_temporaryViewData = deserialized.TemporaryViewData;
							PersonViewFaceData facedata = m_temporaryViewData as PersonViewFaceData;
							// Recorded before the loop. A view that stored faces but no
							// representative is sorted by date after the checks. Its
							// representative becomes the first surviving face in stored order,
							// because it is set before the sort.
							bool isNullReperesent = false;
							if ( facedata.RepresentativeFace == null && facedata.Faces.Count > 0 )
							{
								isNullReperesent = true;
							}

							for ( int i = 0; i < m_temporaryViewData.Faces.Count; i++ )
							{
								bool isReperesent = false;
								PersonViewFaceData viewFaceData = m_temporaryViewData as PersonViewFaceData;
								// The deserialized representative is a separate object; replacing
								// it with the matching instance from Faces makes later reference
								// checks see one object.
								if ( viewFaceData.Faces[i].KeyDateEquals( viewFaceData.RepresentativeFace ) )
								{
									m_temporaryViewData.RepresentativeFace = m_temporaryViewData.Faces[i];
									isReperesent = true;
								}

								// A face the application cannot fill is removed, and the index
								// steps back so the next face is not skipped. For faces [a, b, c],
								// if b fails at i = 1, i returns to 0 and the next pass checks c
								// at 1.
								if ( false == PhotoApplication.Instance.FillPhotoFaceInfo( m_temporaryViewData.Faces[i] ) )
								{
									m_temporaryViewData.Faces.RemoveAt( i );
									--i;
									isModified = true;

									if ( isReperesent == true )
									{
										m_temporaryViewData.RepresentativeFace = null;
									}
								}
								viewFaceData = m_temporaryViewData as PersonViewFaceData;
								// If the representative was just removed, or was never set, the
								// first remaining face takes its place.
								if ( viewFaceData.RepresentativeFace == null && viewFaceData.Faces.Count > 0 )
								{
									m_temporaryViewData.RepresentativeFace = m_temporaryViewData.Faces[0];
									isModified = true;
								}
							}

							if ( isNullReperesent == true )
							{
								m_temporaryViewData.Faces.Sort( comparer );
								isModified = true;
							}
						}
						// Re-adding through the collection fires ViewDataSet_CollectionChanged for
						// each view, which sets Manager, makes names unique and subscribes to
						// renames.
						m_viewDataSet.Clear();
						foreach ( PersonViewDataBase viewData in deserialized.ViewDataSet )
						{
							// Groups pass through unchanged here; their children are relinked
							// after both mutexes are released.
							PersonViewFaceData viewFaceData = viewData as PersonViewFaceData;
							if ( viewFaceData != null )
							{
								bool isNullReperesent = false;
								if ( viewFaceData.RepresentativeFace == null && viewFaceData.Faces.Count > 0 )
								{
									isNullReperesent = true;
								}

								for ( int i = 0; i < viewFaceData.Faces.Count; ++i )
								{
									bool isReperesent = false;
									if ( viewFaceData.Faces[i].KeyDateEquals( viewFaceData.RepresentativeFace ) )
									{
										viewFaceData.RepresentativeFace = viewFaceData.Faces[i];
										isReperesent = true;
									}

									if ( false == PhotoApplication.Instance.FillPhotoFaceInfo( viewFaceData.Faces[i] ) )
									{
										viewFaceData.Faces.RemoveAt( i );
										--i;
										isModified = true;

										if ( isReperesent == true )
										{
											viewFaceData.RepresentativeFace = null;
										}
									}
									if ( viewFaceData.RepresentativeFace == null && viewFaceData.Faces.Count > 0 )
									{
										viewFaceData.RepresentativeFace = viewFaceData.Faces[0];
										isModified = true;
									}
								}

								if ( isNullReperesent == true )
								{
									viewFaceData.Faces.Sort( comparer );
									isModified = true;
								}
							}
							m_viewDataSet.Add( viewData );
						}

						GC.KeepAlive( mutexApplicationAccessing );
					}
					finally
					{
						if ( mutexApplicationAccessing != null )
						{
							mutexApplicationAccessing.ReleaseMutex();
							mutexApplicationAccessing.Close();
						}
					}
				}
				finally
				{
					if ( fileStream != null )
					{
						fileStream.Close();
					}
					if ( mutex != null )
					{
						mutex.ReleaseMutex();
						mutex.Close();
					}
				}

				// Groups can be relinked only now, because every top-level view must already be in
				// m_viewDataSet for the names to resolve.
				m_temporaryViewData.Manager = this;
				foreach ( PersonViewDataBase personView in m_viewDataSet )
				{
					RestoreChildPersonView( personView );
				}

				if ( isModified )
				{
					// Rewrites the repaired data, taking the file mutex again.
					Save();
				}
				if ( reloadTarget == ReloadTarget.Old )
				{
					PhotoApplication.Instance.Load();
				}
			}
		}
		public void Load()
		{
			Load( ReloadTarget.New );
		}

		#endregion


		#region ClearAllViewData

		public void ClearAllViewData()
		{
			// The change stays in memory only until Save is called.
			m_temporaryViewData = new PersonViewFaceData();
			m_temporaryViewData.Name = "TemporaryViewData";

			m_viewDataSet.Clear();
		}

		#endregion


		#region Rebuild

		/// <summary>
		/// Returns the number of faces removed across the temporary view and all face views. A face
		/// whose photo lookup returns null is kept without any change. Group views are not visited.
		/// </summary>
		public int RebuildPersonViewData()
		{
			bool isModified = false;
			int removeCount = 0;
			PhotoFaceInfo representativeFace = null;

			if ( m_temporaryViewData != null && m_temporaryViewData.Faces.Count > 0 )
			{
				for ( int i = 0; i < m_temporaryViewData.Faces.Count; ++i )
				{
					PhotoFaceInfo viewFaceInfo = m_temporaryViewData.Faces[i];
					PhotoInfo photoInfo = PhotoApplication.Instance.GetPhotoInfoFromPhotoFaceInfo( viewFaceInfo );
					if ( photoInfo == null )
					{
						continue;
					}

					bool faceMatch = false;
					// The stored face matches a detected face when its center lies inside the
					// detected rectangle shrunk by a quarter of its width and height on each side.
					// For a detected rectangle (100, 100, 80, 80), the shrunk rectangle is (120,
					// 120, 40, 40); a stored face (110, 115, 60, 60) has center (140, 145), which
					// lies inside, so it matches.
					Point viewFaceCenter = new Point( viewFaceInfo.FaceRectangle.X + ( viewFaceInfo.FaceRectangle.Width / 2 ), viewFaceInfo.FaceRectangle.Y + ( viewFaceInfo.FaceRectangle.Height / 2 ) );

					foreach ( PhotoFaceInfo photoFaceInfo in photoInfo.PhotoFaceInfoList )
					{
						Rectangle faceRect = Rectangle.Inflate( photoFaceInfo.FaceRectangle, photoFaceInfo.FaceRectangle.Width / ( -4 ), photoFaceInfo.FaceRectangle.Height / ( -4 ) );
						if ( faceRect.Contains( viewFaceCenter ) )
						{
							if ( viewFaceInfo.KeyDateEquals( m_temporaryViewData.RepresentativeFace ) )
							{
								representativeFace = viewFaceInfo;
							}
							viewFaceInfo.PhotoDateTime = photoFaceInfo.PhotoDateTime;
							viewFaceInfo.PhotoNumber = photoFaceInfo.PhotoNumber;
							viewFaceInfo.FaceNumber = photoFaceInfo.FaceNumber;
							viewFaceInfo.Path = photoFaceInfo.Path;
							viewFaceInfo.FaceType = photoFaceInfo.FaceType;
							viewFaceInfo.FaceScore = photoFaceInfo.FaceScore;
							viewFaceInfo.SmileScore = photoFaceInfo.SmileScore;
							viewFaceInfo.FaceRectangle = photoFaceInfo.FaceRectangle;
							viewFaceInfo.ClusterNumber = photoFaceInfo.ClusterNumber;
							viewFaceInfo.PhotoDate = photoFaceInfo.PhotoDate;
							// Requires the stored FaceModelData array to be at least as long as
							// the detected one.
							photoFaceInfo.FaceModelData.CopyTo( viewFaceInfo.FaceModelData, 0 );

							isModified = true;
							faceMatch = true;
							break;
						}
					}
					// With no detected face matching, the stored face is dropped and counted, and
					// the index steps back so that no face is skipped.
					if ( faceMatch == false )
					{
						m_temporaryViewData.Faces.RemoveAt( i );
						--i;
						++removeCount;
					}
				}
				// Only a matched face that equals the old representative by KeyDateEquals carries
				// over; otherwise the representative falls back to the first remaining face.
				m_temporaryViewData.RepresentativeFace = representativeFace;
				PersonViewFaceData facedata = m_temporaryViewData as PersonViewFaceData;
				if ( facedata.RepresentativeFace == null && facedata.Faces.Count > 0 )
				{
					m_temporaryViewData.RepresentativeFace = m_temporaryViewData.Faces[0];
				}
			}

			PhotoFaceInfo maxPersonViewInfo = null;
			ObservableCollection<PersonViewDataBase> viewDataSet = m_viewDataSet;
			if ( viewDataSet != null && viewDataSet.Count > 0 )
			{
				//　以下、人物ビューも更新する  
				foreach ( PersonViewDataBase personView in m_viewDataSet )
				{
					PersonViewFaceData personViewData = personView as PersonViewFaceData;
					if ( personViewData != null && personViewData.Faces.Count > 0 )
					{
						// Reset for each view, so a representative found for one view never
						// carries into the next.
						maxPersonViewInfo = null;
						for ( int i = 0; i < personViewData.Faces.Count; ++i )
						{
							PhotoFaceInfo personViewInfo = personViewData.Faces[i];
							PhotoInfo photoInfo = PhotoApplication.Instance.GetPhotoInfoFromPhotoFaceInfo( personViewInfo );
							if ( photoInfo == null )
							{
								continue;
							}

							bool faceMatch = false;
							Point viewFaceCenter = new Point( personViewInfo.FaceRectangle.X + ( personViewInfo.FaceRectangle.Width / 2 ), personViewInfo.FaceRectangle.Y + ( personViewInfo.FaceRectangle.Height / 2 ) );
							foreach ( PhotoFaceInfo photoFaceInfo in photoInfo.PhotoFaceInfoList )
							{
								Rectangle faceRect = Rectangle.Inflate( photoFaceInfo.FaceRectangle, photoFaceInfo.FaceRectangle.Width / ( -4 ), photoFaceInfo.FaceRectangle.Height / ( -4 ) );
								if ( faceRect.Contains( viewFaceCenter ) )
								{
									if ( personViewInfo.KeyDateEquals( personViewData.RepresentativeFace ) )
									{
										maxPersonViewInfo = personViewInfo;
									}
									personViewInfo.PhotoDateTime = photoFaceInfo.PhotoDateTime;
									personViewInfo.PhotoNumber = photoFaceInfo.PhotoNumber;
									personViewInfo.FaceNumber = photoFaceInfo.FaceNumber;
									personViewInfo.Path = photoFaceInfo.Path;
									personViewInfo.FaceType = photoFaceInfo.FaceType;
									personViewInfo.FaceScore = photoFaceInfo.FaceScore;
									personViewInfo.SmileScore = photoFaceInfo.SmileScore;
									personViewInfo.FaceRectangle = photoFaceInfo.FaceRectangle;
									personViewInfo.ClusterNumber = photoFaceInfo.ClusterNumber;
									personViewInfo.PhotoDate = photoFaceInfo.PhotoDate;
									photoFaceInfo.FaceModelData.CopyTo( personViewInfo.FaceModelData, 0 );

									isModified = true;
									faceMatch = true;
									break;
								}
							}
							if ( faceMatch == false )
							{
								personViewData.Faces.RemoveAt( i );
								--i;
								++removeCount;
								continue;
							}
						}

						personViewData.RepresentativeFace = maxPersonViewInfo;
						if ( personViewData.RepresentativeFace == null && personViewData.Faces.Count > 0 )
						{
							personViewData.RepresentativeFace = personViewData.Faces[0];
						}
					}
				}
			}
			// isModified is set only when some face is matched and updated, so the file is
			// rewritten only in that case.
			if ( isModified == true )
			{
				Save();
			}
			return ( removeCount > 0 ) ? removeCount : 0;
		}

		#endregion


		static PersonViewDataManager2()
		{
			s_userDataTableFilePath = "Pelvitia\\3DMediaSurfing\\";
			s_dataFileName = "PersonViewData2.xml";
			// Builds the folder path under the user's local application data, and creates the
			// folder if it does not exist yet.
			s_dataFolderPath = System.IO.Path.Combine( Environment.GetFolderPath( Environment.SpecialFolder.LocalApplicationData ), s_userDataTableFilePath );
			if ( Directory.Exists( s_dataFolderPath ) == false )
			{
				Directory.CreateDirectory( s_dataFolderPath );
			}
		}


		/// <summary>
		/// The order matters: the handler is subscribed and the file path is set before Load, so
		/// loaded views get this manager and unique names, and Load can find the file.
		/// </summary>
		private void Initialize( ReloadTarget reloadTarget )
		{
			m_temporaryViewData = new PersonViewFaceData();
			m_temporaryViewData.Name = "TemporaryViewData";
			m_temporaryViewData.Manager = this;
			m_viewDataSet = new ObservableCollection<PersonViewDataBase>();
			m_viewDataSet.CollectionChanged += new NotifyCollectionChangedEventHandler( ViewDataSet_CollectionChanged );
			m_dataFilePath = System.IO.Path.Combine( s_dataFolderPath, s_dataFileName );
			Load( reloadTarget );
		}


		/// <summary>
		/// For each name in the group's ViewNameSet, finds the first top-level view with that name
		/// and restores it first, so nested groups are filled bottom-up. The name is already in
		/// ViewNameSet, so the add leaves that list unchanged, and the foreach over it is not
		/// disturbed.
		/// </summary>
		private void RestoreChildPersonView( PersonViewDataBase personView )
		{
			PersonViewDataGroup viewgroup = personView as PersonViewDataGroup;
			if ( viewgroup != null )
			{
				foreach ( string viewName in viewgroup.ViewNameSet )
				{
					foreach ( PersonViewDataBase childWindow in m_viewDataSet )
					{
						if ( viewName.Equals( childWindow.Name ) )
						{
							RestoreChildPersonView( childWindow );
							if ( !viewgroup.ViewSet.Contains( childWindow ) )
							{
								viewgroup.ViewSet.Add( childWindow );
							}
							break;
						}
					}
				}
			}
		}


		#region ViewDataSet_CollectionChanged

		private void ViewDataSet_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
		{
			if ( e.Action == NotifyCollectionChangedAction.Add )
			{
				// addIndex follows each new item's position, so the name check skips the item
				// itself.
				int addIndex = e.NewStartingIndex;
				foreach ( PersonViewDataBase newItem in e.NewItems )
				{
					newItem.Manager = this;
					int i = 1;
					string name = newItem.Name;
					while ( this.IsViewNameAlreadyExists( newItem.Name, addIndex ) )
					{
						// Keeps the base name and appends a counter until the name is free. If
						// "Alice" exists, the new view becomes "Alice(1)", or "Alice(2)" if that
						// is also taken.
						newItem.Name = String.Format( System.Globalization.CultureInfo.CurrentUICulture, "{0}({1})", name, i );
						++i;
					}
					++addIndex;
					newItem.ViewNameChanging += new EventHandler<ViewNameChangingEventArgs>( PersonViewData_ViewNameChanging );
				}
			}
			if ( e.Action == NotifyCollectionChangedAction.Remove )
			{
				// A removed view is detached from the ViewSet of each top-level group, and it
				// stops receiving rename checks. The handler is removed with a new delegate that
				// has the same target and method, which matches the one added.
				foreach ( PersonViewDataBase oldItem in e.OldItems )
				{
					foreach ( PersonViewDataBase personViewDataBase in m_viewDataSet )
					{
						PersonViewDataGroup viewgroup = personViewDataBase as PersonViewDataGroup;
						if ( viewgroup == null )
						{
							continue;
						}
						if ( viewgroup.ViewSet.Contains( oldItem ) )
						{
							viewgroup.ViewSet.Remove( oldItem );
						}
					}
					oldItem.ViewNameChanging -= new EventHandler<ViewNameChangingEventArgs>( PersonViewData_ViewNameChanging );
				}
			}
		}

		private void PersonViewData_ViewNameChanging( object sender, ViewNameChangingEventArgs e )
		{
			PersonViewDataBase viewData = sender as PersonViewDataBase;
			if ( viewData != null )
			{
				int index = this.m_viewDataSet.IndexOf( viewData );
				if ( 0 <= index && index < this.m_viewDataSet.Count )
				{
					// Vetoes a rename when another view in the collection already has the new
					// name; views not in the collection are not checked.
					e.IsInvalidName = this.IsViewNameAlreadyExists( e.NewName, index );
				}
			}
		}

		/// <summary>
		/// A null or empty name never conflicts. The comparison is case-sensitive, and the entry at
		/// ignoreIndex is skipped so a view never conflicts with itself.
		/// </summary>
		private bool IsViewNameAlreadyExists( string name, int ignoreIndex )
		{
			if ( String.IsNullOrEmpty( name ) )
			{
				return false;
			}
			for ( int i = 0; i < m_viewDataSet.Count; ++i )
			{
				if ( i == ignoreIndex )
				{
					continue;
				}
				if ( name.Equals( m_viewDataSet[i].Name ) )
				{
					return true;
				}
			}
			return false;
		}

		#endregion


		private int Compare( PhotoFaceInfo x, PhotoFaceInfo y )
		{

			if ( x.PhotoDate < y.PhotoDate )
			{
				return -1;
			}
			else if ( x.PhotoDate > y.PhotoDate )
			{
				return 1;
			}
			return 0;
		}
	}
}
