/*
 * Keeps a catalogue of JPEG photos as a map from file path, compared without regard to case, to
 * PhotoInfo, along with thumbnail and face-crop files in a per-user data folder, and saves the map
 * with BinaryFormatter. A refresh compares the image folders and update-file list from the
 * settings with the catalogue. It builds one RefreshFolderInfo per folder that splits paths into
 * new, changed and deleted, then processes them on the calling thread plus ImportThreads-1
 * BackgroundWorkers. Those threads share m_items, a reserved-index list and progress counters,
 * which m_mutex and Interlocked guard. Folder last-write times saved beside the catalogue let
 * CheckUpdated detect changes without a rescan. Imported face records feed a half-year grouping
 * and a FaceCluster run whose callback writes cluster numbers back, while date or file changes
 * reset them to -1.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.ComponentModel;
using System.IO;
using System.Text;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.FaceDetectClassify;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using System.Threading;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	public partial class PhotoApplication
	{
		/// <summary>
		/// Splits one folder's paths into three sets: FileListMod holds paths both on disk and in
		/// the catalogue, FileListNew holds those only on disk, and FileListDel holds those only in
		/// the catalogue.
		/// </summary>
		public class RefreshFolderInfo
		{
			private string m_folderPath;
			private List<string> m_fileListNew;
			private List<string> m_fileListDel;
			private List<string> m_fileListMod;

			/// <summary>
			/// listA is what was found on disk and listB is what the catalogue holds, and a null
			/// list counts as empty. Example: listA {a, b} and listB {B, c} give Mod {a? no, b},
			/// New {a}, Del {c}, because matching ignores case and Mod keeps listA's spelling.
			/// </summary>
			public RefreshFolderInfo(string folderPath, List<string> listA, List<string> listB)
			{
				this.m_folderPath = folderPath;
				if (listA == null)
				{
					listA = new List<string>();
				}
				if (listB == null)
				{
					listB = new List<string>();
				}
				// Each set operation is a nested linear scan, so the cost grows with the product
				// of the two list sizes; New and Del are each taken against the intersection
				// rather than against the other list.
				List<string> list = PhotoApplication.CombineAnd(listA, listB, true);
				this.m_fileListMod = list;
				this.m_fileListNew = PhotoApplication.Subtract(listA, list, true);
				this.m_fileListDel = PhotoApplication.Subtract(listB, this.m_fileListMod, true);
			}

			public string FolderPath
			{
				get
				{
					return this.m_folderPath;
				}
			}

			/// <summary>
			/// Builds a fresh concatenation on each read, in the order Del, Mod, New. RefreshWorker
			/// subtracts this from its pool of catalogue paths, so every path handled in any of the
			/// three sets counts as covered.
			/// </summary>
			public List<string> FileList
			{
				get
				{
					List<string> listMod = this.m_fileListMod;
					return PhotoApplication.Add(PhotoApplication.Add(m_fileListDel, listMod), m_fileListNew);
				}
			}

			public List<string> FileListNew
			{
				get
				{
					return this.m_fileListNew;
				}
			}

			public List<string> FileListDel
			{
				get
				{
					return this.m_fileListDel;
				}
			}

			public List<string> FileListMod
			{
				get
				{
					return this.m_fileListMod;
				}
			}
		}

		/// <summary>
		/// Reads ImportThreads through the registry settings provider. The default of 1 means no
		/// background workers are created, and all import work runs on the refresh thread.
		/// </summary>
		[SettingsGroupName("3DMediaSurfing"), SettingsProviderAttribute(typeof(Core.RegistrySettingsProvider))]
		private class MultiThreadSettings : ApplicationSettingsBase, IDisposable
		{
			[DefaultSettingValueAttribute("1")]
			[ApplicationScopedSettingAttribute()]
			public int ImportThreads
			{
				get
				{
					return ((int)(this["ImportThreads"]));
				}
				set
				{
					this["ImportThreads"] = value;
				}
			}

			protected virtual void Dispose(bool disposing)
			{
			}

			public void Dispose()
			{
				Dispose(true);
				GC.SuppressFinalize(this);
			}
		}

		#region Field
		/// <summary>
		/// Shared by Instance and CreateNoImportMedeInstance, so whichever is called first fixes
		/// the mode, and the later call returns that same object.
		/// </summary>
		static PhotoApplication s_instance;
		/// <summary>
		/// The catalogue, keyed by full image path with current-culture ignore-case comparison.
		/// Background import threads add to it and remove from it while holding m_mutex.
		/// </summary>
		Dictionary<string, PhotoInfo> m_items = new Dictionary<string, PhotoInfo>(StringComparer.CurrentCultureIgnoreCase);
		/// <summary>
		/// Maps each scanned folder to its Directory.GetLastWriteTime value at scan time. It is
		/// saved to FolderTime.dat and compared by GetUpdateFolderList to find folders that changed
		/// since the last refresh.
		/// </summary>
		Dictionary<string, DateTime> m_foldeUpdateTimeDictionary = new Dictionary<string, DateTime>(StringComparer.CurrentCultureIgnoreCase);

		static string s_folderTimeFileName = "FolderTime.dat";

		string m_photoFolder, m_thumbFolder, m_faceFolder;
		Size m_thumbSize;

		/// <summary>
		/// Upper bound on clusters per clustering run. The property setter keeps it in 1..99, and
		/// Clustering lowers it further to the face count.
		/// </summary>
		int m_ClusteringGroupCount = 20;

		bool m_loaded;
		// クラスタリング用データ
		float[] m_clusteringFaceModelDataListArray;
		int[] m_clusteringFaceListRecFlagListArray;
		int[] m_clusteringImageIdListArray;
		int[] m_clusteringClusterNo;
		float[] m_clusteringDistance;
		/// <summary>
		/// Faces picked by GetClusteringPhotoFaceList, in catalogue order. The callback indexes
		/// this list by position, so it must not change between StartClustering and completion.
		/// </summary>
		public List<PhotoFaceInfo> ClusteringPhotoFaceInfoList;
		IClusteringWindow m_clusteringWindow;
		FaceCluster m_faceCluster;

		BackgroundWorker[] m_backgroundNewWorkers;
		BackgroundWorker[] m_backgroundModWorkers;

		/// <summary>
		/// Entries of the form capture-time string plus a six-digit id. Each one marks an id handed
		/// out by SearchId whose PhotoInfo is not yet in m_items, so a parallel import of a photo
		/// with the same timestamp cannot pick the same id.
		/// </summary>
		List<string> m_reservedIndexList;

		/// <summary>
		/// Shared progress counters across import threads. The workers bump them with
		/// Interlocked.Increment, and RefreshWorker copies them to and from its own event arguments
		/// around each phase.
		/// </summary>
		int m_fileFolderNow;
		int m_fileNow;
		int m_threadCount;
		bool m_cancel;
		/// <summary>
		/// Guards m_items and m_reservedIndexList during multi-threaded import. WaitOne and
		/// ReleaseMutex must run on the same thread, which each import method does within one call.
		/// </summary>
		Mutex m_mutex;
		/// <summary>
		/// Set to 1 by any import thread whose file failed, and read once after all folders are
		/// processed to flag invalid files to the dialog. Volatile reads and writes keep
		/// cross-thread visibility.
		/// </summary>
		byte m_isInvelidFilesExist;
		#endregion

		#region Constructor
		PhotoApplication(bool noImportMode)
		{
			// m_photoFolder has no value yet when the object is built, so the data folder resolves
			// to Pelvitia\3DMediaSurfing\Photo under the local application data folder, with
			// Thumbnail and Face subfolders.
			string folderPath = m_photoFolder;
			if (string.IsNullOrEmpty(m_photoFolder))
			{
				folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
				folderPath = Path.Combine(folderPath, "Pelvitia", "3DMediaSurfing", "Photo");
			}
			m_photoFolder = folderPath;
			m_thumbFolder = folderPath + Path.DirectorySeparatorChar + "Thumbnail";
			m_faceFolder = folderPath + Path.DirectorySeparatorChar + "Face";
			try
			{
				MakePhotoDataFolders();
			}
			catch (IOException ex)
			{
				throw new IOException("データフォルダの作成に失敗しました。", ex);
			}

			// In no-import mode the thumbnail size is not read from the settings and stays an
			// empty Size, so only a normal-mode instance should build thumbnails.
			if(!noImportMode)
			{
				using (PhotoApplicationSettings ps = new PhotoApplicationSettings())
				{
					this.m_thumbSize = ps.ThumbnailSize;
				}
			}

			// クラスタリング用処理
			this.m_faceCluster = new FaceCluster(FaceClusteringProgressCallBack);

			// 取り込み処理用設定
			MultiThreadSettings mts = new MultiThreadSettings();
			// A stored value of zero or less falls back to the processor count, and a count still
			// not positive falls back to one thread. Example: 0 on a 4-core machine gives 4
			// threads, that is, 3 workers per phase plus the refresh thread.
			this.m_threadCount = mts.ImportThreads;
			if (this.m_threadCount <= 0)
			{
				this.m_threadCount = Environment.ProcessorCount;
			}
			if (this.m_threadCount <= 0)
			{
				this.m_threadCount = 1;
			}
			// データ取り込み(New)
			this.m_backgroundNewWorkers = new BackgroundWorker[this.m_threadCount - 1];
			// One worker fewer than m_threadCount, because list 0 of each split is always
			// processed on the thread that calls RefreshWorker. With a count of 1 both arrays are
			// empty.
			for (int i = 0; i < this.m_threadCount - 1; i++)
			{
				this.m_backgroundNewWorkers[i] = new BackgroundWorker();
				this.m_backgroundNewWorkers[i].DoWork +=
				  new DoWorkEventHandler(this.RefreshWorkerNewDoWork);
			}
			// データ取り込み(Mod)
			this.m_backgroundModWorkers = new BackgroundWorker[this.m_threadCount - 1];
			for (int i = 0; i < this.m_threadCount - 1; i++)
			{
				this.m_backgroundModWorkers[i] = new BackgroundWorker();
				this.m_backgroundModWorkers[i].DoWork +=
				  new DoWorkEventHandler(this.RefreshWorkerModDoWork);
			}

			this.m_reservedIndexList = new List<string>();
			// A process-local unnamed mutex, so it only coordinates this instance's threads.
			this.m_mutex = new Mutex();
		}
		#endregion

		#region Factory Method
		public static PhotoApplication Instance
		{
			get
			{
				if (s_instance == null)
				{
					s_instance = new PhotoApplication(false);
				}
				return s_instance;
			}
		}
		/// <summary>
		/// Builds the shared instance without reading the thumbnail size, but only if no instance
		/// exists yet. Otherwise it returns the existing one, whatever mode that was built in.
		/// </summary>
		public static PhotoApplication CreateNoImportMedeInstance()
		{
			if (s_instance == null)
			{
				s_instance = new PhotoApplication(true);
			}
			return s_instance;
		}
		#endregion

		#region Accessor

		public bool Installed
		{
			get { return true; }
		}

		public Dictionary<string, PhotoInfo> Items
		{
			get { return m_items; }
		}

		// クラスタリンググループ数
		public int ClusteringGroupCount
		{
			get { return m_ClusteringGroupCount; }
			// Clamps instead of throwing. Example: 0 becomes 1 and 150 becomes 99.
			set
			{
				if (value < 1)
					value = 1;
				if (value > 99)
					value = 99;
				this.m_ClusteringGroupCount = value;
			}
		}
		// 読み込み状態
		public bool
			IsLoaded
		{
			get
			{
				return this.m_loaded;
			}
		}
		#endregion

		#region Private Method
		/// <summary>
		/// Directory.CreateDirectory makes missing parents too, so creating the thumbnail folder
		/// when the photo folder is absent brings the photo folder into being as well.
		/// </summary>
		void MakePhotoDataFolders()
		{
			if (!Directory.Exists(m_photoFolder))
			{
				try
				{
					Directory.CreateDirectory(m_thumbFolder);
				}
				catch (IOException ex)
				{
					throw new IOException("Photo データフォルダの作成に失敗しました。", ex);
				}
			}
			if (!Directory.Exists(this.m_thumbFolder))
			{
				try
				{
					Directory.CreateDirectory(m_thumbFolder);
				}
				catch (IOException ex)
				{
					throw new IOException("サムネイル画像保存用フォルダの作成に失敗しました。", ex);
				}
			}
			if (!Directory.Exists(this.m_faceFolder))
			{
				try
				{
					Directory.CreateDirectory(this.m_faceFolder);
				}
				catch (IOException ex)
				{
					throw new IOException("顔画像保存用フォルダの作成に失敗しました。", ex);
				}
			}
		}

		/// <summary>
		/// Returns a 14-digit yyyyMMddHHmmss string. The EXIF original date is used when it parses
		/// in exactly that form, and otherwise the file's last write time is formatted the same
		/// way. So every successful call yields a string that DateTime.ParseExact with the same
		/// format accepts.
		/// </summary>
		string GetPhotographingDateTime(Exif exif, string filePath)
		{
			string result = exif.DateTimeOriginal;
			try
			{
				DateTime temp = DateTime.MinValue;
				// TryParseExact returns false for a null or malformed string, and the thrown
				// ArgumentException only serves to jump into the fallback.
				if (!DateTime.TryParseExact(result, "yyyyMMddHHmmss",
					null, DateTimeStyles.None, out temp))
				{
					throw new ArgumentException();
				}
			}
			catch (ArgumentException)
			{
				DateTime lastWriteDate = File.GetLastWriteTime(filePath);
				result = lastWriteDate.ToString("yyyyMMddHHmmss");
			}

			return result;
		}

		string GetPhotographingDateTime(string filePath)
		{
			return GetPhotographingDateTime(new Exif(filePath), filePath);
		}

		string GetPhotographingDateTimeFast(string filePath)
		{
			return GetPhotographingDateTime(new Exif(filePath), filePath);
		}

		/// <summary>
		/// 画像ファイルからメーカー、機種の情報を取得し、返す。
		/// </summary>
		/// <param name="exif">
		/// 画像ファイル。
		/// </param>
		/// <returns>
		/// カメラ情報。不明なのは UnknownCameraName リソースの値。
		/// </returns>
		string GetCameraInfo(Exif exif)
		{
			string result = string.Empty;

			// Joins maker and model with one space when both are set, then falls back to whichever
			// one exists, and then to the localized unknown-camera text. Example: make "M" and
			// model "X1" give "M X1".
			if (!string.IsNullOrEmpty(exif.Make) && !string.IsNullOrEmpty(exif.Model))
			{
				result = exif.Make + " " + exif.Model;
			}
			else if (!string.IsNullOrEmpty(exif.Model))
			{
				result = exif.Model;
			}
			else if (!string.IsNullOrEmpty(exif.Make))
			{
				result = exif.Make;
			}
			else
			{
				result = PhotoResources.GetString("UnknownCameraName");
			}
			return result;
		}

		/// <summary>
		/// Finds the smallest sequence number from 0 to 999999 not used by a catalogued photo with
		/// the same capture string and not reserved by an import in progress. It returns -1 when
		/// all one million are taken. The caller must hold m_mutex so the check and the reservation
		/// happen together.
		/// </summary>
		int SearchId(string photoDateTime)
		{
			// 同じ撮影日時に登録されているインデックスを取得
			List<int> indexList = new List<int>();
			// A linear scan of the whole catalogue on each call. Only photos whose PhotoDateTime
			// equals the given string count, so ids are unique per capture second, not globally.
			foreach (PhotoInfo pi in this.m_items.Values)
			{
				if (photoDateTime.Equals(pi.PhotoDateTime))
				{
					indexList.Add((int)pi.SequentialNumber);
				}
			}
			// 使われていない最小のインデックスを探す
			for (int id = 0; id < 1000000; id++)
			{
				// Example: same-second photos use 0, 1 and 3, and entry "…000002" is reserved, so
				// ids 0 through 3 are skipped and 4 is returned.
				if (!indexList.Contains(id))
				{
					if (!m_reservedIndexList.Contains(photoDateTime + id.ToString("000000")))
					{
						return id;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Fits the bitmap's size inside m_thumbSize while keeping its aspect ratio, via the
		/// letterbox rectangle, and keeps only the resulting size.
		/// </summary>
		Size GetThumbnailSize(Bitmap bitmap)
		{
			Rectangle thumbnailRectangle =
				   new Rectangle(new Point(), m_thumbSize);
			return GraphicsUtility.GetLettorBoxRectangle(bitmap.Size,
				thumbnailRectangle).Size;
		}

		/// <summary>
		/// Returns a new 24-bit RGB bitmap scaled to the letterboxed size, which the caller owns.
		/// The original bitmap is left unchanged.
		/// </summary>
		Bitmap MakeThumbnailBitmap(Bitmap origBitmap)
		{
			Bitmap bitmap;
			Size size = GetThumbnailSize(origBitmap);
			bitmap = new Bitmap(size.Width, size.Height,
				PixelFormat.Format24bppRgb);
			Graphics g = Graphics.FromImage(bitmap);
			g.DrawImage(origBitmap, 0, 0, size.Width, size.Height);
			return bitmap;
		}

		/// <summary>
		/// Returns true when the stored creation time, last write time, byte size or capture time
		/// no longer matches the file on disk. Reading Exif again makes an edited capture date
		/// count as a change even when the other three match. The path must already be a catalogue
		/// key, or the dictionary indexer throws.
		/// </summary>
		bool FileUpdateCheck(string filePath)
		{
			// 保存されているファイルの情報
			PhotoInfo pi = this.m_items[filePath];
			FileInfo file = new FileInfo(filePath);

			// ファイルの作成日時、最終更新日時、サイズ
            return !(pi.CreationDateTime == file.CreationTime
			    && pi.LastWriteDateTime == file.LastWriteTime
			    && pi.FileSize == file.Length
			    && pi.PhotographingDateTime.ToString("yyyyMMddHHmmss")
				  == GetPhotographingDateTime(new Exif(filePath), filePath));
		}

		/// <summary>
		/// Loads the settings, removes every entry equal to the file ignoring case, and saves only
		/// when something was removed. Iterating backwards keeps RemoveAt from skipping the element
		/// that slides into the freed slot. Each import thread calls this once per file, so
		/// settings are reloaded per file.
		/// </summary>
		static void RemoveFromUpdateFileList(string file)
		{
			PhotoApplicationSettings ps = new PhotoApplicationSettings();
			List<string> updateFileList = new List<string>();
			updateFileList.AddRange(ps.UpdateFiles);
			bool found = false;
			for (int i = updateFileList.Count - 1; i >= 0; i--)
			{
				if (string.Compare(updateFileList[i], file, true, CultureInfo.CurrentUICulture) == 0)
				{
					updateFileList.RemoveAt(i);
					found = true;
				}
			}
			if (found)
			{
				ps.UpdateFiles = updateFileList.ToArray();
				ps.Save();
			}
			ps.Dispose();
		}
		#endregion

		#region LOG出力 Method
		public static void OutputLog(string text)
		{
		}
		#endregion

		#region メタデータ保存 Method

		// MediaSurfing2.3dmsファイル
		public void Save()
		{
			// Folder times are written first, to their own file, so they are saved even if
			// serialising the catalogue then fails.
			this.SaveFolderUpdateTime();

			string tempFilePath =
				  Path.DirectorySeparatorChar + "MediaSurfing2.tmp";
			tempFilePath = this.m_photoFolder + tempFilePath;

			string filePath =
				  Path.DirectorySeparatorChar + "MediaSurfing2.3dms";
			filePath = this.m_photoFolder + filePath;

			string migPath =
				  Path.DirectorySeparatorChar + "MediaSurfing2.bak";
			migPath = this.m_photoFolder + migPath;

			// When the catalogue file exists, the new data goes to a temp file that File.Replace
			// swaps in, keeping the previous file as .bak, so a failed write leaves the old
			// catalogue intact. On the very first save the file is written directly.
			bool fileExists = File.Exists(filePath);

			FileStream fs = new FileStream(
				fileExists ? tempFilePath : filePath, FileMode.Create);
			try
			{
				BinaryFormatter formatter = new BinaryFormatter();
				// The PhotoApplicationData wrapper is the format that Load reads back. SaveOldData
				// writes the bare dictionary instead.
				PhotoApplicationData saveObj = new PhotoApplicationData();
				saveObj.Items = m_items;
				formatter.Serialize(fs, saveObj);
			}
			finally
			{
				fs.Close();
			}

			if (fileExists)
			{
				File.Replace(tempFilePath, filePath, migPath);
			}
		}

		// MediaSurfing.3dmsファイル
		public void SaveOldData()
		{
			this.SaveFolderUpdateTime();

			string tempFilePath =
				  Path.DirectorySeparatorChar + "MediaSurfing.tmp";
			tempFilePath = this.m_photoFolder + tempFilePath;

			string filePath =
				  Path.DirectorySeparatorChar + "MediaSurfing.3dms";
			filePath = this.m_photoFolder + filePath;

			string migPath =
				  Path.DirectorySeparatorChar + "MediaSurfing.bak";
			migPath = this.m_photoFolder + migPath;

			bool fileExists = File.Exists(filePath);

			FileStream fs = new FileStream(
				fileExists ? tempFilePath : filePath, FileMode.Create);
			try
			{
				BinaryFormatter formatter = new BinaryFormatter();
				// Writes the dictionary without a wrapper, the layout LoadOldData casts back to,
				// into the MediaSurfing.3dms/.tmp/.bak set.
				formatter.Serialize(fs, m_items);
			}
			finally
			{
				fs.Close();
			}

			if (fileExists)
			{
				File.Replace(tempFilePath, filePath, migPath);
			}
		}

		#region メタデータ読み込み Method

		// MediaSurfing2.3dmsファイルを読み込む (無ければ空)
		public void Load()
		{
			// Reloads folder times before the catalogue. A missing catalogue file still ends in an
			// empty, loaded state rather than an error.
			this.LoadFolderUpdateTime();

			string filePath = this.m_photoFolder + Path.DirectorySeparatorChar + "MediaSurfing2.3dms";
			Dictionary<string, PhotoInfo> items = null;
			if (File.Exists(filePath))
			{
				using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				{
					items = ((PhotoApplicationData)new BinaryFormatter().Deserialize(fs)).Items;
				}
			}
			// The deserialized dictionary is handed to SetLoadedItems and not kept, so the live
			// map always gets this class's ignore-case comparer.
			this.SetLoadedItems(items);
		}

		// MediaSurfing.3dmsファイル (旧版の画像情報) を読み込む (無ければ空)
		public void LoadOldData()
		{
			this.LoadFolderUpdateTime();

			string filePath = this.m_photoFolder + Path.DirectorySeparatorChar + "MediaSurfing.3dms";
			Dictionary<string, PhotoInfo> items = null;
			if (File.Exists(filePath))
			{
				using (FileStream fs = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				{
					// The old file holds the dictionary itself, so casting it to the wrapper type
					// as Load does would fail here.
					items = (Dictionary<string, PhotoInfo>)new BinaryFormatter().Deserialize(fs);
				}
			}
			this.SetLoadedItems(items);
		}

		/// <summary>
		/// Replaces m_items with a new ignore-case map and copies entries in. Keys that differ only
		/// by case collapse, and the last one enumerated wins. A null argument leaves the catalogue
		/// empty, and either way IsLoaded becomes true.
		/// </summary>
		void SetLoadedItems(Dictionary<string, PhotoInfo> items)
		{
			this.m_items = new Dictionary<string, PhotoInfo>(StringComparer.CurrentCultureIgnoreCase);
			if (items != null)
			{
				foreach (KeyValuePair<string, PhotoInfo> pair in items)
				{
					this.m_items[pair.Key] = pair.Value;
				}
			}
			this.m_loaded = true;
		}

		// FolderTime.datファイルを読み込む (無ければ空)
		void LoadFolderUpdateTime()
		{
			// Always starts from an empty map, so a missing FolderTime.dat means every folder
			// later looks new to GetUpdateFolderList. Entries are copied so the ignore-case
			// comparer applies.
			string filePath = System.IO.Path.Combine(this.m_photoFolder, s_folderTimeFileName);
			this.m_foldeUpdateTimeDictionary = new Dictionary<string, DateTime>(StringComparer.CurrentCultureIgnoreCase);
			if (File.Exists(filePath))
			{
				using (FileStream fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				{
					foreach (KeyValuePair<string, DateTime> pair in (Dictionary<string, DateTime>)new BinaryFormatter().Deserialize(fileStream))
					{
						this.m_foldeUpdateTimeDictionary[pair.Key] = pair.Value;
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Overwrites FolderTime.dat in place with FileMode.Create, without the temp-and-replace
		/// step used for the catalogue.
		/// </summary>
		void SaveFolderUpdateTime()
		{
			string filePath = System.IO.Path.Combine(this.m_photoFolder, s_folderTimeFileName);
			BinaryFormatter formatter = new BinaryFormatter();
			FileStream fileStream = null;
			try
			{
				fileStream = new FileStream(filePath, FileMode.Create, FileAccess.Write);
				formatter.Serialize(fileStream, this.m_foldeUpdateTimeDictionary);
			}
			finally
			{
				if (fileStream != null) fileStream.Close();
			}
		}

		/// <summary>
		/// Records the folder's current last write time. A null, empty or missing folder is
		/// ignored. It runs from GetFileListFromFolder for every folder scanned.
		/// </summary>
		void SetFolderUpdateTime(string folder)
		{
			if (string.IsNullOrEmpty(folder) != true && Directory.Exists(folder))
			{
				DateTime time = Directory.GetLastWriteTime(folder);
				m_foldeUpdateTimeDictionary[folder] = time;
			}
		}

		/// <summary>
		/// Drops the folder and every recorded folder beneath it, so a later scan records them
		/// afresh. Matching on the folder plus a separator keeps siblings that only share a prefix.
		/// Example: removing C:\A also removes C:\A\B but keeps C:\AB.
		/// </summary>
		void RemoveFolderUpdateTime(string folder)
		{
			if (string.IsNullOrEmpty(folder) != true)
			{
				m_foldeUpdateTimeDictionary.Remove(folder);

				// Keys to remove are collected first, because removing from a Dictionary while
				// enumerating its Keys throws.
				string[] chArray = new string[] { folder, Path.DirectorySeparatorChar.ToString() };
				string startPath = string.Concat(chArray);

				List<string> removeFolderList = new List<string>();
				foreach (string path in m_foldeUpdateTimeDictionary.Keys)
				{
					if (path.StartsWith(startPath, true, CultureInfo.CurrentUICulture) == true)
						removeFolderList.Add(path);
				}

				foreach (string s in removeFolderList)
				{
					m_foldeUpdateTimeDictionary.Remove(s);
				}
			}
		}

		/// <summary>
		/// Depth-first and recursive: each child is added before its own children. A folder whose
		/// listing is denied is skipped along with everything under it, and other exceptions
		/// propagate.
		/// </summary>
		private static void AddSubDirectories(string folder, List<string> list)
		{
			string[] dirs;
			try
			{
				dirs = Directory.GetDirectories(folder);
			}
			catch (UnauthorizedAccessException)
			{
				return;
			}
			foreach (string dir in dirs)
			{
				list.Add(dir);
				AddSubDirectories(dir, list);
			}
		}

		/// <summary>
		/// Lists folders needing a rescan, in this order: new folders on disk that are not ignored,
		/// then recorded folders no longer present, then known folders that vanished, are now
		/// ignored, changed their last write time, or lack a recorded time. With firstFolderOnly it
		/// returns at the first hit, which is all CheckUpdated needs.
		/// </summary>
		List<string> GetUpdateFolderList(IList<string> imageFolders, IList<string> ignoreFolders, bool firstFolderOnly)
		{

			List<string> list = new List<string>();

			List<string> updateFolders = new List<string>();
			if (imageFolders != null)
			{
				foreach (string folder in imageFolders)
				{
					if (Directory.Exists(folder) == false) continue;

					updateFolders.Add(folder);
					AddSubDirectories(folder, updateFolders);
				}
			}

			List<string> existFolders = new List<string>();
			existFolders.AddRange(this.m_foldeUpdateTimeDictionary.Keys);

			// updateFolders is the current tree of every existing image folder and existFolders is
			// what was recorded. Their intersection is the set still present, and the two
			// differences give added and removed folders.
			List<string> combinePaths = CombineAnd(updateFolders, existFolders, true);
			List<string> addPaths = Subtract(updateFolders, combinePaths, true);
			List<string> delPaths = Subtract(existFolders, combinePaths, true);

			// 新規フォルダを追加
			foreach (string path in addPaths)
			{
				// Added folders under an ignore name are left out. A known folder that has become
				// ignored is still listed below, so its photos can be dropped.
				if (ContainedIgnoreFolder(path, ignoreFolders) == false)
				{
					list.Add(path);
					if (firstFolderOnly) return list;
				}
			}

			// 削除フォルダを追加
			if (delPaths.Count > 0)
			{
				// Deleted folders are listed even when ignored, because their catalogue entries
				// still need removing.
				list.AddRange(delPaths);
				if (firstFolderOnly) return list;
			}

			// 更新フォルダを追加
			foreach (string path in combinePaths)
			{
				if (Directory.Exists(path) == false)
				{
					list.Add(path);
					if (firstFolderOnly) return list;
					continue;
				}

				if (ContainedIgnoreFolder(path, ignoreFolders))
				{
					list.Add(path);
					if (firstFolderOnly) return list;
					continue;
				}

				DateTime lastWriteTime = Directory.GetLastWriteTime(path);

				DateTime time;
				// A changed write time is caught because adding or removing a directory entry
				// updates the folder's own last write time. A file edited in place does not, which
				// is what the update-file list covers.
				if (m_foldeUpdateTimeDictionary.TryGetValue(path, out time))
				{
					if (lastWriteTime != time)
					{
						list.Add(path);
						if (firstFolderOnly) return list;
					}
					continue;
				}

				list.Add(path);
				if (firstFolderOnly) return list;
			}

			return list;
		}

		/// <summary>
		/// Always reloads FolderTime.dat first, so the answer reflects the last saved state. It
		/// returns false whenever FolderUpdateTimeEnabled is off; RefreshWorker turns that flag on
		/// after each refresh.
		/// </summary>
		public bool CheckUpdated()
		{
			this.LoadFolderUpdateTime();

			IList<string> imageFolders = null;
			IList<string> ignoreFolders = null;
			bool folderUpdateTimeEnabled = false;

			using (PhotoApplicationSettings settings = new PhotoApplicationSettings())
			{
				imageFolders = settings.ImageFolders;
				ignoreFolders = settings.IgnoreFolders;
				folderUpdateTimeEnabled = settings.FolderUpdateTimeEnabled;
			}

			if (folderUpdateTimeEnabled)
			{
				List<string> list = GetUpdateFolderList(imageFolders, ignoreFolders, true);
				if (list.Count > 0) return true;
			}

			return false;
		}

		/// <summary>
		/// Finds the photo by the first face record's capture string and photo number. A photo with
		/// no faces can never match, and the scan is linear in the catalogue size.
		/// </summary>
		public PhotoInfo GetPhotoInfoFromPhotoFaceInfo(PhotoFaceInfo photoFaceInfo)
		{
			foreach (PhotoInfo pi in this.m_items.Values)
			{
				if (pi.PhotoFaceInfoList.Count == 0) continue;
				if (pi.PhotoFaceInfoList[0].PhotoDateTime.Equals(photoFaceInfo.PhotoDateTime) &&
			    	pi.PhotoFaceInfoList[0].PhotoNumber == photoFaceInfo.PhotoNumber)
				{
					return pi;
				}
			}

			return null;
		}

		/// <summary>
		/// Fills the given record from the stored face with the same photo key and face number. The
		/// model data is copied into the caller's existing FaceModelData array, which must already
		/// be allocated and at least as long. After the matching photo is found, a missing face
		/// number ends the search with false.
		/// </summary>
		public bool FillPhotoFaceInfo(PhotoFaceInfo photoFaceInfo)
		{
			foreach (PhotoInfo pi in this.m_items.Values)
			{
				if (pi.PhotoFaceInfoList.Count == 0) continue;
				if (pi.PhotoFaceInfoList[0].PhotoDateTime.Equals(photoFaceInfo.PhotoDateTime) &&
			    	pi.PhotoFaceInfoList[0].PhotoNumber == photoFaceInfo.PhotoNumber)
				{
					foreach (PhotoFaceInfo pfi in pi.PhotoFaceInfoList)
					{
						if (pfi.FaceNumber == photoFaceInfo.FaceNumber)
						{
							photoFaceInfo.Path = pfi.Path;
							photoFaceInfo.FaceType = pfi.FaceType;
							photoFaceInfo.FaceScore = pfi.FaceScore;
							photoFaceInfo.SmileScore = pfi.SmileScore;
							Rectangle temp = pfi.FaceRectangle;
							photoFaceInfo.FaceRectangle = temp;
							photoFaceInfo.ClusterNumber = pfi.ClusterNumber;
							photoFaceInfo.PhotoDate = pfi.PhotoDate;
							pfi.FaceModelData.CopyTo(photoFaceInfo.FaceModelData, 0);

							return true;
						}
					}
					break;
				}
			}
			return false;
		}
			
		public void SavePhotoRoll()
		{
			this.Save();
		}
		public void SavePhotoCheckFlag()
		{
			this.Save();
		}

		#endregion
		/// <summary>
		/// Wraps the single photo in a one-element array so the same offset logic applies. For one
		/// photo the earliest date is its own, so it moves exactly to offsetDateTime.
		/// </summary>
		public void ChangePhotographingDateTime(PhotoInfo photoInfo,
				DateTime offsetDateTime)
		{
			PhotoInfo[] photoInfoList = new PhotoInfo[1];
			photoInfoList[0] = photoInfo;
			ChangePhotographingDateTime(photoInfoList, offsetDateTime);
		}

		// 撮影日時を変更したファイルを上書き保存し、
		// キャッシュしている情報とクラスタリング結果をリセットします。
		public void ChangePhotographingDateTime(
			PhotoInfo[] photoInfoList, DateTime offsetDateTime)
		{
			// A null array throws ArgumentNullException and an empty one throws ArgumentException,
			// before any file is touched.
			if (photoInfoList == null)
			{
				throw new ArgumentNullException();
			}
			if (photoInfoList.Length == 0)
			{
				throw new ArgumentException();
			}
			// 基準時刻と消す時刻のオフセットを求める
			DateTime date = DateTime.MaxValue;
			// Finds the earliest capture time among the photos. Null entries, entries without a
			// path, and dates that fail to parse are skipped.
			foreach (PhotoInfo pi in photoInfoList)
			{
				if (pi != null && !string.IsNullOrEmpty(pi.Path))
				{
					try
					{
						string str = GetPhotographingDateTimeFast(pi.Path);
						DateTime temp;
						if (!DateTime.TryParseExact(str, "yyyyMMddHHmmss",
							null, DateTimeStyles.None, out temp))
						{
							throw new ArgumentException();
						}
						if (temp < date)
						{
							date = temp;
						}
					}
					catch (ArgumentException)
					{
					}
				}
			}
			// One shared shift keeps the spacing between photos. Example: photos at 10:00 and
			// 10:30 with offsetDateTime 12:00 give a span of two hours, so they become 12:00 and
			// 12:30.
			TimeSpan timeSpan = offsetDateTime - date;

			// 該当画像を上書き
			foreach (PhotoInfo pi in photoInfoList)
			{
				if (pi != null && !string.IsNullOrEmpty(pi.Path))
				{
					// A bare root path has no directory name, so the root is used. The temp file
					// sits in the same folder as the photo, because File.Replace needs both files
					// on one volume.
					string directoryName = Path.GetDirectoryName(pi.Path);
					if (string.IsNullOrEmpty(directoryName))
					{
						directoryName = Path.GetPathRoot(pi.Path);
					}
					string tempPath;
					// A random name is drawn again until it is free, so an existing file is never
					// overwritten by the temp write.
					tempPath = Path.Combine(directoryName, Path.GetRandomFileName());
					if (File.Exists(tempPath))
					{
						do
						{
							tempPath = Path.Combine(directoryName,
								Path.GetRandomFileName());
						}
						while (File.Exists(tempPath));
					}
					try
					{
						// A photo whose original date was already edited throws
						// ArgumentOutOfRangeException with param name "photoInfo". The catch below
						// rethrows it, which aborts the whole batch before clusters are reset and
						// the catalogue is saved.
						Exif exif = new Exif(pi.Path);
						if (exif.IsDateTimeOriginalEditted)
						{
							throw new ArgumentOutOfRangeException("photoInfo");
						}
						// The new time is this photo's own capture time, or its last write time
						// when EXIF lacks one, plus the shared span.
						DateTime temp =
							DateTime.ParseExact(GetPhotographingDateTime(
							exif, pi.Path), "yyyyMMddHHmmss", null,
							DateTimeStyles.None).Add(timeSpan);
						// The image stays open only for this block. The file is replaced after
						// disposal, since Image.FromFile keeps the source file locked while the
						// image is alive.
						using (Image image = Image.FromFile(pi.Path))
						{
							PropertyItem propItem = null;
							try
							{
								// libgdiplus throws a plain Exception for a missing item (Mono).
								if (Array.IndexOf(image.PropertyIdList, 36867) < 0)
								{
									throw new ArgumentException();
								}
								// Reached only when the tag is present, so propItem keeps that
								// item's existing Value array and length, which the date bytes
								// below overwrite.
								propItem = image.GetPropertyItem(36867);
							}
							catch (ArgumentException)
							{
								// If the capture time tag is missing, a set of tags is copied from
								// a template image to build it. Resolution and pixel sizes are
								// then replaced with this image's own values.
								// libgdiplus reads property items only from a file, not from the resources (Mono).
								Image template = Image.FromFile(Path.Combine(Path.GetDirectoryName(typeof(PhotoApplication).Assembly.Location), "ExifBase.jpg"));
								// The template must sit beside the assembly; if it is missing,
								// Image.FromFile throws a FileNotFoundException, which the outer
								// catches treat as an IOException and do not handle.
								propItem = template.GetPropertyItem(271);
								image.SetPropertyItem(propItem);
								propItem = template.GetPropertyItem(282);
								propItem.Value = new byte[8];
								// Resolution is stored as a rational with trailing zeros removed.
								// Example: 72 dpi gives 7200000/100000, then 72/1.
								// libgdiplus gives 0 dpi for a file without a resolution, where GDI+ gives 96 (Mono).
								uint denominator = (uint)((image.HorizontalResolution > 0 ? image.HorizontalResolution : 96) * 100000d);
								uint numerator = 100000;
								// Strips trailing decimal zeros from the scaled value and shrinks
								// the other term by ten each time, stopping at the first nonzero
								// last digit. Example: 72.5 dpi gives 7250000 and 100000, then 725
								// and 10.
								while (true)
								{
									uint quotient = denominator / 10;
									if (denominator % 10 != 0) break;
									denominator = quotient;
									numerator /= 10;
								}
								BitConverter.GetBytes(denominator).CopyTo(propItem.Value, 0);
								BitConverter.GetBytes(numerator).CopyTo(propItem.Value, 4);
								image.SetPropertyItem(propItem);
								propItem = template.GetPropertyItem(283);
								propItem.Value = new byte[8];
								denominator = (uint)((image.VerticalResolution > 0 ? image.VerticalResolution : 96) * 100000d);
								numerator = 100000;
								while (true)
								{
									uint quotient = denominator / 10;
									if (denominator % 10 != 0) break;
									denominator = quotient;
									numerator /= 10;
								}
								BitConverter.GetBytes(denominator).CopyTo(propItem.Value, 0);
								BitConverter.GetBytes(numerator).CopyTo(propItem.Value, 4);
								image.SetPropertyItem(propItem);
								propItem = template.GetPropertyItem(296);
								image.SetPropertyItem(propItem);
								propItem = template.GetPropertyItem(305);
								image.SetPropertyItem(propItem);
								propItem = template.GetPropertyItem(531);
								image.SetPropertyItem(propItem);
								propItem = template.GetPropertyItem(36864);
								image.SetPropertyItem(propItem);
								propItem = template.GetPropertyItem(37121);
								image.SetPropertyItem(propItem);
								propItem = template.GetPropertyItem(40960);
								image.SetPropertyItem(propItem);
								propItem = template.GetPropertyItem(40961);
								image.SetPropertyItem(propItem);
								propItem = template.GetPropertyItem(40962);
								// BitConverter on an int gives four bytes, so the pixel-size tags
								// carry this image's width and height as 32-bit values.
								propItem.Value = BitConverter.GetBytes(image.Width);
								image.SetPropertyItem(propItem);
								propItem = template.GetPropertyItem(40963);
								propItem.Value = BitConverter.GetBytes(image.Height);
								image.SetPropertyItem(propItem);
								// Taken last from the template, so propItem ends up holding the
								// date tag item that the next statement fills in.
								propItem = template.GetPropertyItem(36867);
								image.SetPropertyItem(propItem);
							}
							// Writes the 19 ASCII characters of "yyyy:MM:dd HH:mm:ss" over the
							// start of Value. Any bytes after them, such as a terminator, keep
							// their previous content.
							Encoding.ASCII.GetBytes(temp.ToString(
								"yyyy:MM:dd HH:mm:ss")).CopyTo(
								propItem.Value, 0);
							image.SetPropertyItem(propItem);
							JpegPropertyItems.Save(image, tempPath, pi.Path);
						}
						// The original creation time is copied onto the temp file before it takes
						// the photo's place, so the replaced file does not carry the temp file's
						// creation time.
						DateTime createTime = File.GetCreationTime(pi.Path);
						File.SetCreationTime(tempPath, createTime);
						// Passing null as the backup means no copy of the previous file is kept.
						// The finally block then deletes the temp file only if it still exists
						// after a failure.
						File.Replace(tempPath, pi.Path, null);
						pi.PhotographingDateTime = temp;

						// Face records keep only the date part, so they follow the new capture
						// date.
						foreach (PhotoFaceInfo pfi in pi.PhotoFaceInfoList)
						{
							pfi.PhotoDate = pi.PhotographingDateTime.Date;
						}
					}
					catch (ArgumentOutOfRangeException ex)
					{
						// Only the edited-date signal propagates unchanged. Any other out-of-range
						// error, for example from the date arithmetic, is rethrown wrapped as an
						// ArgumentException that leaves the method, because a throw inside a catch
						// is not caught by the sibling catch clauses.
						if (!ex.ParamName.Equals("photoInfo"))
						{
							throw new ArgumentException(ex.Message, ex);
						}
						throw;
					}
					catch (ArgumentException)
					{
					}
					catch (UnauthorizedAccessException)
					{
						// A write-protected photo shows a message naming its path and stops the
						// loop. Photos before it stay changed, and the method still resets
						// clusters and saves.
						string caption =
							PhotoResources.GetString("ApplicationName");
						string message =
							PhotoResources.GetString(
							"ChangingPhotoDateTimeUnauthorizedMessage");
						MessageBox.Show(string.Format(
							CultureInfo.CurrentUICulture, message, pi.Path),
							caption);
						break;
					}
					finally
					{
						if (File.Exists(tempPath))
						{
							File.Delete(tempPath);
						}
					}
				}
			}

			// クラスタリング結果を消す
			foreach (PhotoInfo pi in this.m_items.Values)
			{
				// Every photo in the catalogue loses its cluster number, not only the changed
				// ones, so the next clustering run starts over.
				foreach (PhotoFaceInfo pfi in pi.PhotoFaceInfoList)
				{
					pfi.ClusterNumber = -1;
				}
			}
			this.Save();
		}

		#region 更新 Method
		/// <summary>
		/// Shows the modal progress dialog. Its background worker runs RefreshWorker, and
		/// ShowDialog blocks until the dialog closes. All_CantCancel hides the cancel option, which
		/// UpdateOldVersionDataFile relies on.
		/// </summary>
		public void Refresh(RefreshTarget target)
		{
			RefreshFoldersProgressDialog dialog = new RefreshFoldersProgressDialog();
			dialog.RefreshBackgroundWorker.DoWork +=
				new DoWorkEventHandler(this.RefreshWorker);
			dialog.RefreshTarget = target;
			if (target == RefreshTarget.All_CantCancel)
			{
				dialog.EnableCancelButton = false;
			}
			dialog.ShowDialog();
		}

		public void Refresh()
		{
			RefreshFoldersProgressDialog dialog = new RefreshFoldersProgressDialog();
			dialog.RefreshBackgroundWorker.DoWork +=
				new DoWorkEventHandler(this.RefreshWorker);
			dialog.RefreshTarget = RefreshTarget.All;
			dialog.ShowDialog();
		}
		/// <summary>
		/// Processes one RefreshFolderInfo in three phases: deletions one by one on this thread,
		/// then changed files split across all threads, then new files split the same way. Cluster
		/// numbers are reset between the second and third phases. When the folder completes without
		/// cancel, it and, except for UpdateFolder targets, any pending new folders beneath it are
		/// removed from the NewFolders setting.
		/// </summary>
		public void RefreshWorker(RefreshFolderInfo refreshFolderInfo,
			RefreshFoldersProgressDialog.RefreshProcessEventArgs eventArgs,
			RefreshTarget refreshTarget,
			string[] orgNewFolders)
		{
			this.m_cancel = false;
			eventArgs.FileFolderNow = 0;

			// フォルダ内の削除された画像に対する処理
			eventArgs.FileFolderAll = refreshFolderInfo.FileListDel.Count +
				refreshFolderInfo.FileListNew.Count +
				refreshFolderInfo.FileListMod.Count;
			// FileFolderAll counts all three sets for this folder's progress bar.
			eventArgs.Invoke(RefreshFoldersProgressDialog.RefreshProcessEventArgs.ProcessType.RefreshFolderStart);

			// データ削除
			foreach (string file in refreshFolderInfo.FileListDel)
			{
				eventArgs.FilePath = file;
				eventArgs.FolderPath = Path.GetDirectoryName(file);
				eventArgs.FileName = Path.GetFileName(file);
				eventArgs.FaceImagePath = new string[0];
				eventArgs.Faces = 0;
				eventArgs.Type = RefreshFoldersProgressDialog.RefreshProcessEventArgs.ProcessType.RefreshFileStart;
				// The dialog gets its own copy of the arguments, so the redraw sees a snapshot of
				// file name and counters rather than values changed later.
				RefreshFoldersProgressDialog.RefreshProcessEventArgs tempProcessArgs =
						new RefreshFoldersProgressDialog.RefreshProcessEventArgs(eventArgs);
				eventArgs.Dialog.RefreshProcessRedraw(tempProcessArgs);

				// Each deleted file is also dropped from the pending update-file setting, so it is
				// not retried on the next refresh.
				RemoveFromUpdateFileList(file);
				try
				{
					// Any failure on one deleted file is swallowed, so the rest still run.
					// Progress and cancel are checked afterwards whatever the outcome.
					RefreshWorkerDel(eventArgs);
				}
				catch (ArgumentException)
				{
				}
				catch (Exception)
				{
				}
				eventArgs.FileFolderNow++;
				eventArgs.FileNow++;

				eventArgs.Invoke(RefreshFoldersProgressDialog.RefreshProcessEventArgs.ProcessType.RefreshFileEnd);

				if (eventArgs.Cancel == true)
				{
					break;
				}
			}
			// The changed and new phases are skipped entirely once cancel was seen during
			// deletions.
			if (!eventArgs.Cancel)
			{
				this.m_fileFolderNow = eventArgs.FileFolderNow;
				this.m_fileNow = eventArgs.FileNow;
				// Files are dealt round-robin. Example: with 3 threads and files f0 to f4, list 0
				// gets f0 and f3, list 1 gets f1 and f4, and list 2 gets f2.
				List<string>[] lists = new List<string>[m_threadCount];
				for (int i = 0; i < m_threadCount; i++)
				{
					lists[i] = new List<string>();
				}
				int listIndex = 0;
				// データ更新
				foreach (string file in refreshFolderInfo.FileListMod)
				{
					lists[listIndex++].Add(file);
					if (listIndex >= lists.Length) listIndex = 0;
				}
				// Lists 1 and up go to the background workers, each with its own copy of the
				// arguments, while list 0 runs here at the same time.
				for (int i = 1; i < m_threadCount; i++)
				{
					eventArgs.FileList = lists[i];
					this.m_backgroundModWorkers[i - 1].RunWorkerAsync(
						  new RefreshFoldersProgressDialog.RefreshProcessEventArgs(eventArgs));
				}
				eventArgs.FileList = lists[0];
				RefreshWorkerModList(
					  new RefreshFoldersProgressDialog.RefreshProcessEventArgs(eventArgs));

				// Each worker is waited on in turn. This runs on the refresh worker's thread, which
				// has no windows: pumping messages here would handle the UI thread's window events.
				while (true)
				{
					// Waits for each worker in array order until it is idle. A finished worker is
					// passed over at once, so the loop ends after the last one reports not busy.
					foreach (BackgroundWorker bw in m_backgroundModWorkers)
					{
						while (bw.IsBusy)
						{
							Thread.Sleep(1);
						}
						Thread.Sleep(1);
					}
					break;
				}
				// Copies the shared counters back, so progress continues from the total reached by
				// all threads.
				eventArgs.FileFolderNow = this.m_fileFolderNow;
				eventArgs.FileNow = this.m_fileNow;
			}

			// Clusters are reset whenever a file was deleted or changed, even if the run was
			// cancelled. Only new files leave existing cluster numbers alone.
			if (refreshFolderInfo.FileListDel.Count + refreshFolderInfo.FileListMod.Count != 0)
			{
				// クラスタリング結果を消す
				foreach (PhotoInfo pi in this.m_items.Values)
				{
					foreach (PhotoFaceInfo pfi in pi.PhotoFaceInfoList)
					{
						pfi.ClusterNumber = -1;
					}
				}
			}
			// New files are imported last, so ids freed by deleting or replacing changed files are
			// visible to SearchId for the new ones.
			if (!eventArgs.Cancel)
			{
				// データ取り込み
				this.m_fileFolderNow = eventArgs.FileFolderNow;
				this.m_fileNow = eventArgs.FileNow;
				List<string>[] lists = new List<string>[m_threadCount];
				for (int i = 0; i < m_threadCount; i++)
				{
					lists[i] = new List<string>();
				}
				int listIndex = 0;

				foreach (string file in refreshFolderInfo.FileListNew)
				{
					lists[listIndex++].Add(file);
					if (listIndex >= lists.Length) listIndex = 0;
				}

				for (int i = 1; i < m_threadCount; i++)
				{
					eventArgs.FileList = lists[i];
					this.m_backgroundNewWorkers[i - 1].RunWorkerAsync(
						  new RefreshFoldersProgressDialog.RefreshProcessEventArgs(eventArgs));
				}
				eventArgs.FileList = lists[0];
				RefreshWorkerNewList(
					  new RefreshFoldersProgressDialog.RefreshProcessEventArgs(eventArgs));

				// Polls every millisecond. The loop ends on the first pass in which no new-file
				// worker reports busy, and the variable named busy then stays true.
				while (true)
				{
					bool busy = true;
					foreach (BackgroundWorker bw in m_backgroundNewWorkers)
					{
						if (bw.IsBusy)
						{
							Thread.Sleep(1);
							busy = false;
						}
					}
					Thread.Sleep(1);
					if (busy) break;
				}
				eventArgs.FileFolderNow = this.m_fileFolderNow;
				eventArgs.FileNow = this.m_fileNow;
			}

			// Skipped for the update-file info and the leftover-deletion info, both of which have
			// a null FolderPath.
			if ((!eventArgs.Cancel) && (!string.IsNullOrEmpty(refreshFolderInfo.FolderPath)))
			{
				PhotoApplicationSettings ps = null;
				try
				{
					ps = new PhotoApplicationSettings();
					List<string> folders = new List<string>(ps.NewFolders);

					// Removes only the first entry that matches the folder ignoring case, and
					// saves at once.
					for (int i = 0; i < folders.Count; i++)
					{
						if (string.Compare(folders[i], refreshFolderInfo.FolderPath,
							true, CultureInfo.CurrentUICulture) == 0)
						{
							folders.RemoveAt(i);
							ps.NewFolders = folders.ToArray();
							ps.Save();
							break;
						}
					}

					// The trailing separator limits the match to folders strictly beneath this
					// one, not siblings that share a prefix.
					string[] chArray = new string[] { refreshFolderInfo.FolderPath, Path.DirectorySeparatorChar.ToString() };
					string path = string.Concat(chArray);

					// orgNewFolders is the NewFolders list read at the start of the refresh. Its
					// entries under this folder are dropped because the recursive scan of this
					// folder already covered them.
					if (refreshTarget != RefreshTarget.UpdateFolder)
					{
						bool foundFlag = false;
						foreach (string folder in orgNewFolders)
						{
							if (folder.StartsWith(path, true, CultureInfo.CurrentUICulture) == false)
							{
								continue;
							}

							for (int i = 0; i < folders.Count; i++)
							{
								if (string.Compare(folders[i], folder,
									true, CultureInfo.CurrentUICulture) == 0)
								{
									folders.RemoveAt(i);
									foundFlag = true;
									break;
								}
							}
						}
						if (foundFlag)
						{
							ps.NewFolders = folders.ToArray();
							ps.Save();
						}
					}
				}
				finally
				{
					if (ps != null) ps.Dispose();
				}
			}

			// FolderNow advances even when cancelled, before the folder-end event is raised.
			eventArgs.FolderNow++;
			eventArgs.Invoke(RefreshFoldersProgressDialog.RefreshProcessEventArgs.ProcessType.RefreshFolderEnd);
		}

		/// <summary>
		/// The main refresh, run on the dialog's background worker with the dialog as
		/// args.Argument. It chooses folders by RefreshTarget and builds one RefreshFolderInfo per
		/// folder. It adds one for pending single files and, for All, one for catalogue entries
		/// that no scan covered. It then runs each through the per-folder overload, saves the
		/// catalogue, and turns on folder-time checking.
		/// </summary>
		public void RefreshWorker(object sender, DoWorkEventArgs args)
		{

			// Cleared here so that only failures from this run set the invalid-files flag.
			Thread.VolatileWrite(ref this.m_isInvelidFilesExist, 0);

			PhotoApplicationSettings ps;

			RefreshFoldersProgressDialog.RefreshProcessEventArgs eventArgs;

			RefreshFoldersProgressDialog dialog = args.Argument as RefreshFoldersProgressDialog;

			eventArgs =
				  new RefreshFoldersProgressDialog.RefreshProcessEventArgs(dialog);
			eventArgs.Invoke(RefreshFoldersProgressDialog.RefreshProcessEventArgs.ProcessType.ProcessBegin);

			List<RefreshFolderInfo> refreshFolderInfoList = new List<RefreshFolderInfo>();

			eventArgs.Invoke(RefreshFoldersProgressDialog.RefreshProcessEventArgs.ProcessType.CheckFileStart);

			List<string> folderPathList = new List<string>();

			ps = new PhotoApplicationSettings();

			eventArgs.ImportFaceFlag = ps.ImportFace;
			eventArgs.AutoRotateFlag = ps.AutoRotate;
			// The new-folder list is tidied in the settings before reading, and newFolders keeps
			// this snapshot for the per-folder overload.
			ps.CleanUpToUniqueNewFolders();
			string[] newFolders = ps.NewFolders;

			// For new-folder refreshes each listed folder replaces any folder already collected
			// beneath it. Example: with C:\P\A collected first, adding C:\P removes C:\P\A, so the
			// recursive scan of C:\P covers it once.
			if (dialog.RefreshTarget == RefreshTarget.NewFoldersAndUpdateFiles)
			{
				string removesPath;
				string[] chArray;

				foreach (string newFolder in newFolders)
				{
					chArray = new string[] { newFolder, Path.DirectorySeparatorChar.ToString() };
					removesPath = string.Concat(chArray);

					for (int i = folderPathList.Count - 1; i >= 0; i--)
					{
						if (folderPathList[i].StartsWith(removesPath,
							true, CultureInfo.CurrentUICulture))
						{
							folderPathList.RemoveAt(i);
						}
					}

					folderPathList.Add(newFolder);
				}

				// The recorded times under each chosen folder are cleared, so the scan records
				// them afresh.
				foreach (string folderPath in folderPathList)
				{
					this.RemoveFolderUpdateTime(folderPath);
				}
			}
			else if (dialog.RefreshTarget == RefreshTarget.UpdateFolder)
			{
				// Only folders that changed since their times were recorded are rescanned, each
				// without recursion, because subfolders appear in the list on their own.
				IList<string> imageFolders = ps.ImageFolders;
				IList<string> ignoreFolders = ps.IgnoreFolders;
				folderPathList = this.GetUpdateFolderList(imageFolders, ignoreFolders, false);

				foreach (string folderPath in folderPathList)
				{
					this.m_foldeUpdateTimeDictionary.Remove(folderPath);
				}
			}
			else
			{
				// For All and All_CantCancel every image folder is scanned recursively, and the
				// recorded times start empty.
				folderPathList.AddRange(ps.ImageFolders);

				this.m_foldeUpdateTimeDictionary.Clear();
			}

			string[] imageFoldersPath = ps.ImageFolders;
			string[] ignoreFoldersPath = ps.IgnoreFolders;
			string[] updateFilesPath = ps.UpdateFiles;

			ps.Dispose();

			// Starts as every catalogue path; each scanned folder's paths are subtracted, so what
			// remains is catalogue entries no scan accounted for.
			List<string> refreshTargets = new List<string>(m_items.Keys);

			int fileNumberOfAll = 0;
			int fileNumberOfDel = 0;
			int fileNumberOfMod = 0;

			SearchOption option = SearchOption.AllDirectories;
			if (dialog.RefreshTarget == RefreshTarget.UpdateFolder)
			{
				option = SearchOption.TopDirectoryOnly;
			}
			foreach (string folderPath in folderPathList)
			{
				List<string> fileList = this.GetFileListFromFolder(folderPath, ignoreFoldersPath, option);
				List<string> existList = this.GetFileListFromPhotoInfoList(folderPath, option);
				// Disk files against catalogue entries for the same folder scope decide new,
				// changed and deleted. GetFileListFromFolder also records the folder times along
				// the way.
				RefreshFolderInfo refreshFolderInfo = new RefreshFolderInfo(folderPath, fileList, existList);
				refreshFolderInfoList.Add(refreshFolderInfo);

				fileNumberOfAll += refreshFolderInfo.FileListNew.Count;
				fileNumberOfDel += refreshFolderInfo.FileListDel.Count;
				fileNumberOfMod += refreshFolderInfo.FileListMod.Count;

				refreshTargets = Subtract(refreshTargets, refreshFolderInfo.FileList, true);
			}

			// The update-file list holds single files queued for recheck. It is skipped for
			// UpdateFolder refreshes, and files that are outside every image folder or in an
			// ignored folder are dropped from the setting for good.
			if (dialog.RefreshTarget != RefreshTarget.UpdateFolder)
			{
				List<string> delList;

				List<string> updateFileList = new List<string>();
				foreach (string file in updateFilesPath)
				{
					bool isUnderImageFolders = false;
					foreach (string imageFolder in imageFoldersPath)
					{
						if (file.StartsWith(imageFolder + Path.DirectorySeparatorChar, true, CultureInfo.CurrentUICulture))
						{
							isUnderImageFolders = true;
							break;
						}
					}

					if (!isUnderImageFolders)
					{
						RemoveFromUpdateFileList(file);
						continue;
					}

					// Example: ignore name "tmp" and file C:\Pics\Tmp\a.jpg; the lowered path
					// contains "\tmp\", so the file is dropped. C:\Pics\tmpx\a.jpg is kept.
					string str = file.ToLower(CultureInfo.CurrentUICulture);

					bool isIgnoreFolderName = false;
					foreach (string ignoreFolder in ignoreFoldersPath)
					{
						string key = Path.DirectorySeparatorChar + ignoreFolder + Path.DirectorySeparatorChar;
						key = key.ToLower(CultureInfo.CurrentUICulture);
						if (!str.Contains(key)) continue;
						isIgnoreFolderName = true;
						break;
					}

					if (isIgnoreFolderName)
					{
						RemoveFromUpdateFileList(file);
						continue;
					}

					// Files inside a folder scanned this run are already handled there, and
					// duplicates in the setting are kept only once.
					bool isContained = false;
					foreach (string folderPath in folderPathList)
					{
						if (file.StartsWith(folderPath + Path.DirectorySeparatorChar, true, CultureInfo.CurrentUICulture))
						{
							isContained = true;
							break;
						}
					}

					if (!isContained)
					{
						foreach (string file2 in updateFileList)
						{
							if (string.Compare(file, file2, true, CultureInfo.CurrentUICulture) == 0)
							{
								isContained = true;
								break;
							}
						}
					}

					if (!isContained)
					{
						updateFileList.Add(file);
					}
				}

				// orgDelList takes files still in the uncovered pool, meaning catalogued ones.
				// delList takes files missing from disk and removes them from the list to import.
				// So a catalogued file that is gone lands in Del, one that exists in Mod, and an
				// unknown existing file in New.
				if (updateFileList.Count > 0)
				{
					List<string> orgDelList = new List<string>();
					delList = new List<string>();
					foreach (string file in updateFileList)
					{
						foreach (string refreshTarget in refreshTargets)
						{
							if (string.Compare(file, refreshTarget, true, CultureInfo.CurrentUICulture) == 0)
							{
								orgDelList.Add(file);
								break;
							}
						}
						if (!File.Exists(file))
						{
							delList.Add(file);
						}
					}
					foreach (string file in delList)
					{
						updateFileList.Remove(file);
					}
					RefreshFolderInfo refreshFolderInfo =
						new RefreshFolderInfo(null, updateFileList, orgDelList);
					refreshFolderInfoList.Add(refreshFolderInfo);

					fileNumberOfAll += refreshFolderInfo.FileListNew.Count;
					fileNumberOfDel += refreshFolderInfo.FileListDel.Count;
					fileNumberOfMod += refreshFolderInfo.FileListMod.Count;

					refreshTargets = Subtract(refreshTargets, refreshFolderInfo.FileList, true);
				}
			}

			// Only a plain All refresh purges leftovers: catalogue entries under no scanned folder
			// and not in the update list become deletions. All_CantCancel does not reach this.
			if (dialog.RefreshTarget == RefreshTarget.All)
			{
				RefreshFolderInfo refreshFolderInfo =
					new RefreshFolderInfo(null, null, refreshTargets);
				if (refreshFolderInfo.FileList.Count > 0)
				{
					refreshFolderInfoList.Add(refreshFolderInfo);
					// With no disk list, the info's FileList is just its Del set, so counting it
					// as deletions is exact.
					fileNumberOfDel += refreshFolderInfo.FileList.Count;
				}
			}

			// FileAll sums all three kinds, so the overall bar counts deletions as well as
			// imports.
			eventArgs.FileAll = fileNumberOfMod + fileNumberOfDel + fileNumberOfAll;
			eventArgs.FolderAll = refreshFolderInfoList.Count;
			eventArgs.Invoke(RefreshFoldersProgressDialog.RefreshProcessEventArgs.ProcessType.CheckFileEnd);

			// Folders are handled one after another, and a cancel seen in any of them stops the
			// rest.
			foreach (RefreshFolderInfo info in refreshFolderInfoList)
			{
				RefreshWorker(info, eventArgs, dialog.RefreshTarget, newFolders);

				if (eventArgs.Cancel)
				{
					break;
				}
			}
			if (Thread.VolatileRead(ref m_isInvelidFilesExist) == 1)
			{
				eventArgs.InvalidFilesExist = true;
			}

			eventArgs.Invoke(RefreshFoldersProgressDialog.RefreshProcessEventArgs.ProcessType.DataSaveStart);

			// The catalogue and folder times are saved even after a cancel, keeping the work
			// already done.
			this.Save();

			try
			{
				// Enabling folder-time checks only after a refresh means CheckUpdated reports
				// nothing until the times have been recorded once.
				ps = new PhotoApplicationSettings();
				ps.FolderUpdateTimeEnabled = true;
				ps.Save();
			}
			finally
			{
				if (ps != null) ps.Dispose();
			}

			eventArgs.Invoke(RefreshFoldersProgressDialog.RefreshProcessEventArgs.ProcessType.DataSaveEnd);
			eventArgs.Invoke(RefreshFoldersProgressDialog.RefreshProcessEventArgs.ProcessType.ProcessFinish);
		}

		/// <summary>
		/// Imports one file: it checks that the file is a JPEG, reserves a sequence id, writes the
		/// thumbnail, optionally detects faces and saves their crops, then adds the PhotoInfo.
		/// Errors propagate after the bitmap is disposed, and the list loop counts them as invalid
		/// files. A missing file is skipped without error.
		/// </summary>
		public void RefreshWorkerNew(RefreshFoldersProgressDialog.RefreshProcessEventArgs eventArgs, FaceDetectClassify faceDetectClassify)
		{
			string message
				  = "画像取り込み開始：" + eventArgs.FilePath;

			Bitmap bitmap = null;
			try
			{
				if (File.Exists(eventArgs.FilePath))
				{
					Exif exif = new Exif(eventArgs.FilePath);

					bitmap = new Bitmap(eventArgs.FilePath);

					// Only JPEG content is accepted, whatever the extension. Anything else raises
					// ArgumentException before an id is reserved.
					if (!bitmap.RawFormat.Equals(ImageFormat.Jpeg))
					{
						throw new ArgumentException("Jpegではない画像ファイルをみつけた");
					}

					string photoDateTime = GetPhotographingDateTime(exif,
						  eventArgs.FilePath);

					// Choosing the id and reserving it happen under one lock, so two threads
					// importing photos with the same capture second get different ids.
					this.m_mutex.WaitOne();
					int tempId = SearchId(photoDateTime);
					if (tempId < 0)
					{
						message = "画像取り込み失敗：" + eventArgs.FilePath + " / サムネイルインデックス超過。これ以上書き込めない";
						return;
					}
					string photoDateTimeAndTempId = photoDateTime + tempId.ToString("000000");
					m_reservedIndexList.Add(photoDateTimeAndTempId);
					this.m_mutex.ReleaseMutex();

					// The file name is the 14-digit capture string plus the six-digit id. Example:
					// id 3 gives "<capture string>000003.jpg" in the thumbnail folder.
					string tempThumbFilePath = this.m_thumbFolder + Path.DirectorySeparatorChar +
						photoDateTime + tempId.ToString("000000") + ".jpg";

					// Clears any file left at that name, since the id may have belonged to a photo
					// that was removed from the catalogue.
					File.Delete(tempThumbFilePath);

					this.MakeThumbnailBitmap(bitmap).Save(tempThumbFilePath,
						  System.Drawing.Imaging.ImageFormat.Jpeg);


					// 顔画像の取得
					FaceDetectResult[] faceDetectResult = null;
					// Face detection runs only when face import is enabled, so with it off
					// PhotoFaceInfoList stays empty and IsImportFaces is false.
					if (eventArgs.ImportFaceFlag)
					{
						faceDetectResult = faceDetectClassify.DetectFaceFromBitmap(bitmap);
					}

					FileInfo fileInfo = new FileInfo(eventArgs.FilePath);
					PhotoInfo photoInfo = new PhotoInfo();
					// The capture string must be at least 14 characters for Substring.
					// GetPhotographingDateTime's fallback always yields exactly 14.
					photoInfo.PhotoDateTime = photoDateTime.Substring(0, 14);
					photoInfo.SequentialNumber = (uint)tempId;
					photoInfo.Path = eventArgs.FilePath;
					photoInfo.ThumbPath = tempThumbFilePath;
					photoInfo.CameraInfo = GetCameraInfo(exif);
					// Orientation from EXIF is stored as the roll only while the roll is 0, so a
					// nonzero roll is never overwritten here.
					if (eventArgs.AutoRotateFlag && photoInfo.Roll == 0)
					{
						photoInfo.Roll = exif.Orientation;
					}
					photoInfo.IsCheck = false;
					DateTime temp = DateTime.ParseExact(photoDateTime,
						"yyyyMMddHHmmss", null, DateTimeStyles.None);
					photoInfo.PhotographingDateTime = temp;
					temp = fileInfo.CreationTime;
					photoInfo.CreationDateTime = temp;
					temp = fileInfo.LastWriteTime;
					photoInfo.LastWriteDateTime = temp;
					// The cast to uint holds file sizes up to 4 GiB; FileUpdateCheck compares this
					// value against FileInfo.Length.
					photoInfo.FileSize = (uint)fileInfo.Length;
					temp = eventArgs.Dialog.StartTime;
					photoInfo.ImportDateTime = temp;
					photoInfo.IsImportFaces = eventArgs.ImportFaceFlag;
					// Face crops share the thumbnail's prefix plus "_" and a three-digit number
					// starting at 001. Example: the second face of id 3 ends in "000003_002.jpg".
					string tempFaceFilePath = this.m_faceFolder + Path.DirectorySeparatorChar +
						photoDateTime + tempId.ToString("000000") + "_";

					List<string> tempFaceFilePathList = new List<string>();
					if (faceDetectResult != null)
					{
						short tempFaceNumber = 1;

						foreach (FaceDetectResult result in faceDetectResult)
						{
							string tempFilePath = tempFaceFilePath +
								tempFaceNumber.ToString("000") + ".jpg";

							tempFaceFilePathList.Add(tempFilePath);

							result.FaceBitmap.Save(tempFilePath,
								System.Drawing.Imaging.ImageFormat.Jpeg);

							PhotoFaceInfo photoFaceInfo = new PhotoFaceInfo();
							photoFaceInfo.PhotoDateTime = photoInfo.PhotoDateTime;
							photoFaceInfo.PhotoNumber =
								photoInfo.SequentialNumber;
							photoFaceInfo.FaceNumber = tempFaceNumber;
							photoFaceInfo.Path = tempFilePath;
							photoFaceInfo.FaceType = (short)result.FaceRecFlag;
							photoFaceInfo.FaceScore = result.FaceScore;
							photoFaceInfo.SmileScore = result.SmileScore;
							photoFaceInfo.FaceRectangle = result.FaceRectangle;
							photoFaceInfo.ClusterNumber = -1;
							photoFaceInfo.PhotoDate =
								photoInfo.PhotographingDateTime.Date;
							photoFaceInfo.FaceModelData = result.FaceModel;
							photoInfo.PhotoFaceInfoList.Add(photoFaceInfo);

							tempFaceNumber += 1;
						}
					}

					// Dictionary.Add throws on a path already catalogued. The reservation is
					// released right after, so from then on SearchId sees the id through m_items.
					this.m_mutex.WaitOne();
					Items.Add(eventArgs.FilePath, photoInfo);
					m_reservedIndexList.Remove(photoDateTimeAndTempId);
					this.m_mutex.ReleaseMutex();

					// Per-file face paths and counts go to this thread's copy of the progress
					// arguments for the dialog.
					eventArgs.FaceImagePath = tempFaceFilePathList.ToArray();
					int tempFaces = photoInfo.PhotoFaceInfoList.Count;
					eventArgs.Faces = tempFaces;
					eventArgs.TotalFaces += tempFaces;
					eventArgs.Pictures = eventArgs.Pictures + 1;


					message
						  = "画像取り込み完了：" + eventArgs.FilePath +
						" / 顔画像数：" + photoInfo.PhotoFaceInfoList.Count + "枚";
				}
				else
				{
					message
						  = "画像取り込み失敗：" + eventArgs.FilePath +
						" /ファイルなしエラー";
				}
			}
			catch (ArgumentException)
			{
				message
					  = "画像取り込み失敗：" + eventArgs.FilePath +
					" / 画像ファイルではない可能性あり";
				throw;
			}
			catch (Exception)
			{
				message
					  = "画像取り込み失敗：" + eventArgs.FilePath +
					" / 一般エラー";
				throw;
			}
			finally
			{
				if (bitmap != null)
				{
					bitmap.Dispose();
				}
			}
		}

		/// <summary>
		/// Deletes the photo's face crops and thumbnail, then drops the entry under the mutex. An
		/// IOException on a file stops further file deletion but still removes the entry. A path
		/// not in the catalogue throws from the indexer.
		/// </summary>
		public void RefreshWorkerDel(RefreshFoldersProgressDialog.RefreshProcessEventArgs eventArgs)
		{
			PhotoInfo photoInfo = m_items[eventArgs.FilePath];
			try
			{
				foreach (PhotoFaceInfo photoFaceInfo in photoInfo.PhotoFaceInfoList)
				{
					File.Delete(photoFaceInfo.Path);
				}
				File.Delete(photoInfo.ThumbPath);
			}
			catch (IOException)
			{
			}

			this.m_mutex.WaitOne();
			m_items.Remove(eventArgs.FilePath);
			this.m_mutex.ReleaseMutex();
		}

		/// <summary>
		/// Handles a file in both catalogue and disk. If its metadata changed, the old entry is
		/// removed and the file re-imported with a fresh id. Otherwise faces are added when face
		/// import is now on but were not imported before, and the roll is filled from EXIF when
		/// auto-rotate is on. A file gone from disk is left untouched.
		/// </summary>
		public void RefreshWorkerMod(RefreshFoldersProgressDialog.RefreshProcessEventArgs eventArgs,
			FaceDetectClassify faceDetectClassify)
		{
			if (File.Exists(eventArgs.FilePath))
			{
				if (FileUpdateCheck(eventArgs.FilePath))
				{
					RefreshWorkerDel(eventArgs);
					RefreshWorkerNew(eventArgs, faceDetectClassify);
				}
				else
				{
					// 顔画像の取得
					if (eventArgs.ImportFaceFlag && !this.m_items[eventArgs.FilePath].IsImportFaces)
					{
						// The old face list is cleared before detection, so a failure below leaves
						// the photo with no faces but marked as imported.
						PhotoInfo pi = this.m_items[eventArgs.FilePath];
						pi.PhotoFaceInfoList.Clear();
						pi.IsImportFaces = eventArgs.ImportFaceFlag;

						Bitmap bitmap = null;
						try
						{
							if (File.Exists(eventArgs.FilePath))
							{
								bitmap = new Bitmap(eventArgs.FilePath);

								if (!bitmap.RawFormat.Equals(ImageFormat.Jpeg))
								{
									throw new ArgumentException("Jpegではない画像ファイルをみつけた");
								}

								FaceDetectResult[] faceDetectResult = null;
								faceDetectResult = faceDetectClassify.DetectFaceFromBitmap(
									bitmap);

								// Reuses the photo's existing id, so new face crops sit next to
								// its thumbnail without taking another sequence number.
								uint photoNumber = pi.SequentialNumber;
								string tempFaceFilePath = this.m_faceFolder +
												Path.DirectorySeparatorChar + pi.PhotoDateTime +
												photoNumber.ToString("000000") + "_";

								List<string> tempFaceFilePathList = new List<string>();
								if (faceDetectResult != null)
								{
									short tempFaceNumber = 1;

									foreach (FaceDetectResult result in faceDetectResult)
									{
										string tempFilePath = tempFaceFilePath +
											tempFaceNumber.ToString("000") + ".jpg";

										tempFaceFilePathList.Add(tempFilePath);

										result.FaceBitmap.Save(tempFilePath,
											  System.Drawing.Imaging.ImageFormat.Jpeg);

										PhotoFaceInfo photoFaceInfo = new PhotoFaceInfo();
										photoFaceInfo.PhotoDateTime = pi.PhotoDateTime;
										photoFaceInfo.PhotoNumber = pi.SequentialNumber;
										photoFaceInfo.FaceNumber = tempFaceNumber;
										photoFaceInfo.Path = tempFilePath;
										photoFaceInfo.FaceType = (short)result.FaceRecFlag;
										photoFaceInfo.FaceScore = result.FaceScore;
										photoFaceInfo.SmileScore = result.SmileScore;
										Rectangle temp = result.FaceRectangle;
										photoFaceInfo.FaceRectangle = temp;
										photoFaceInfo.ClusterNumber = -1;
										photoFaceInfo.PhotoDate = pi.PhotographingDateTime.Date;
										photoFaceInfo.FaceModelData = result.FaceModel;
										pi.PhotoFaceInfoList.Add(photoFaceInfo);

										tempFaceNumber += 1;
									}
								}

								eventArgs.FaceImagePath = tempFaceFilePathList.ToArray();
								int tempFaces = pi.PhotoFaceInfoList.Count;
								eventArgs.Faces = tempFaces;
								eventArgs.TotalFaces += tempFaces;
								eventArgs.Pictures++;

								string message
									  = "画像取り込み完了：" + eventArgs.FilePath +
									" / 顔画像数：" + pi.PhotoFaceInfoList.Count + "枚";
							}
							else
							{
								string message
									  = "画像取り込み失敗：" + eventArgs.FilePath +
									" /ファイルなしエラー";
							}
						}
						catch (ArgumentException)
						{
							string message
								  = "画像取り込み失敗：" + eventArgs.FilePath +
								" / 画像ファイルではない可能性あり";
							throw;
						}
						catch (Exception)
						{
							string message
								= "画像取り込み失敗：" + eventArgs.FilePath +
								" / 一般エラー";
							throw;
						}
						finally
						{
							if (bitmap != null)
							{
								bitmap.Dispose();
							}
						}
					}

					// 画像の回転
					if (eventArgs.AutoRotateFlag)
					{
						// Exif is read before the existence check, so a file that vanished after
						// the earlier check raises an error here and is counted as invalid.
						PhotoInfo pi = this.m_items[eventArgs.FilePath];

						Exif exif = new Exif(eventArgs.FilePath);

						try
						{
							if (File.Exists(eventArgs.FilePath))
							{
								if (eventArgs.AutoRotateFlag && pi.Roll == 0)
								{
									pi.Roll = exif.Orientation;
								}
							}
							else
							{
								string message
									  = "画像回転失敗：" + eventArgs.FilePath +
									" /ファイルなしエラー";
							}
						}
						catch (ArgumentException)
						{
							string message
								  = "画像回転失敗：" + eventArgs.FilePath +
								" / 画像ファイルではない可能性あり";
							throw;
						}
						catch (Exception)
						{
							string message
								  = "画像回転失敗：" + eventArgs.FilePath +
								" / 一般エラー";
							throw;
						}
						finally
						{
						}
					}
				}
			}
		}

		/// <summary>
		/// Recursively lists .jpg and .jpeg files, with each subfolder's files before the folder's
		/// own. A folder whose path contains an ignore name yields nothing and is not recorded.
		/// Every folder reached has its last write time recorded first. Access, path and IO errors
		/// end that folder's listing silently and return what was gathered so far.
		/// </summary>
		public List<string> GetFileListFromFolder(string imageFolder,
			   string[] ignoreFolders, SearchOption searchOption)
		{
			List<string> fileList = new List<string>();

			if (string.IsNullOrEmpty(imageFolder))
			{
				return fileList;
			}

			if (ignoreFolders != null && ContainedIgnoreFolder(imageFolder, ignoreFolders) == true)
			{
				return fileList;
			}

			try
			{
				// Recorded before listing, so a folder counts as scanned even if its listing then
				// fails.
				SetFolderUpdateTime(imageFolder);

				// A trailing separator is added so the recursion and GetFiles see a folder path in
				// a consistent form.
				if (!imageFolder.EndsWith(Path.DirectorySeparatorChar.ToString()))
				{
					imageFolder = imageFolder + Path.DirectorySeparatorChar;
				}

				if (searchOption == SearchOption.AllDirectories)
				{
					string[] dirs = Directory.GetDirectories(imageFolder);

					for (int i = 0; i < dirs.Length; i++)
					{
						string folder = dirs[i];
						List<string> tempList = GetFileListFromFolder(folder, ignoreFolders, searchOption);
						fileList.AddRange(tempList);
					}
				}

				string[] jpgFileArray = Directory.GetFiles(imageFolder, "*.jpg");
				string[] jpegFileArray = Directory.GetFiles(imageFolder, "*.jpeg");
				if (jpgFileArray != null)
				{
					fileList.AddRange(jpgFileArray);
				}
				if (jpegFileArray != null)
				{
					fileList.AddRange(jpegFileArray);
				}
			}
			catch (UnauthorizedAccessException)
			{
			}
			catch (ArgumentNullException)
			{
			}
			catch (ArgumentException)
			{
			}
			catch (PathTooLongException)
			{
			}
			catch (DirectoryNotFoundException)
			{
			}
			catch (IOException)
			{
			}
			return fileList;
		}

		/// <summary>
		/// Catalogue paths inside the folder: anywhere beneath it for AllDirectories, only directly
		/// in it otherwise. Both compare without regard to case, and this mirrors the disk scan's
		/// scope so the two lists can be compared.
		/// </summary>
		public List<string> GetFileListFromPhotoInfoList(string folderPath, SearchOption searchOption)
		{
			List<string> fileList = new List<string>();

			if (searchOption == SearchOption.AllDirectories)
			{
				foreach (string path in this.m_items.Keys)
				{
					if (path.StartsWith(folderPath + Path.DirectorySeparatorChar, true, CultureInfo.CurrentUICulture))
					{
						fileList.Add(path);
					}
				}
			}
			else
			{
				foreach (string path in this.m_items.Keys)
				{
					if (string.Compare(Path.GetDirectoryName(path),
						folderPath, true, CultureInfo.CurrentUICulture) == 0)
					{
						fileList.Add(path);
					}
				}
			}

			return fileList;
		}
		#endregion

		#region 顔クラスタリング Method
		// 顔クラスタリング対象のグループ
		public SortedList<uint, uint> GetFaceGroupList()
		{
			// Counts faces of type 1 per half-year. The key is year times 10 plus 1 for July to
			// December and 0 otherwise. Example: a face in month 8 of year Y counts under key
			// Y*10+1. SortedList keeps the keys in time order.
			SortedList<uint, uint> result = new SortedList<uint, uint>();

			uint key;

			foreach (PhotoInfo pi in this.m_items.Values)
			{
				foreach (PhotoFaceInfo pfi in pi.PhotoFaceInfoList)
				{
					if (pfi.FaceType == 1)
					{
						int tempMonth = pi.PhotographingDateTime.Month > 6 ? 1 : 0;
						key = (uint)(
							pi.PhotographingDateTime.Year * 10 + tempMonth);
						uint temp;
						// A new key starts at 0 and is then incremented like any other.
						if (!result.TryGetValue(key, out temp))
						{
							result.Add(key, 0);
						}
						uint value = result[key] + 1;
						result[key] = value;
					}
				}
			}

			return result;
		}

		// 指定された範囲内の顔リストをグルーピングして返す
		public void GetClusteringPhotoFaceList(uint key, uint startIndex, int count,
				  bool doClustering, IClusteringWindow window)
		{
			// Window and face list are kept in fields because the clustering callback reports
			// through them later.
			this.m_clusteringWindow = window;

			IClusteringWindow.ClusteringProcessEventArgs eventArgs =
				  new IClusteringWindow.ClusteringProcessEventArgs(window);
			eventArgs.Now = 0;
			eventArgs.All = 100; // プログレスバー
			eventArgs.Invoke(IClusteringWindow.ClusteringProcessEventArgs.ProcessType.ProcessBegin);

			this.ClusteringPhotoFaceInfoList = new List<PhotoFaceInfo>();
			// A count of 0 finishes at once with an empty list and leaves clustering untouched.
			if (count == 0)
			{
				IClusteringWindow.ClusteringProcessEventArgs tempEventArgs =
					new IClusteringWindow.ClusteringProcessEventArgs(this.m_clusteringWindow);
				tempEventArgs.Now = 100;
				tempEventArgs.All = 100;
				tempEventArgs.PhotoFaceInfoList = this.ClusteringPhotoFaceInfoList;
				tempEventArgs.Invoke(IClusteringWindow.ClusteringProcessEventArgs.ProcessType.ProcessFinish);
				return;
			}


			// Decodes the half-year key from GetFaceGroupList into a date range closed at the
			// start and open at the end. Example: key Y*10 spans from January 1 to July 1 of Y,
			// and key Y*10+1 spans from July 1 of Y to January 1 of Y+1, since month 7 makes the
			// end year Y + 7/7.
			int year = (int)key / 10;
			int month = (int)(key - year * 10) == 0 ? 1 : 7 /*months*/;
			DateTime fromDate = new DateTime(year, month, 1);
			DateTime toDate = new DateTime(
				year + month / 7, 8 - month, 1);
			uint tempFaceIndex = 0;
			uint tempFacesCount = 0;
			// A negative count means no limit. startIndex counts only type-1 faces inside the
			// range, in catalogue enumeration order.
			uint tempCount = (count < 0 ? uint.MaxValue : (uint)count);
			bool faceReadEnd = false;
			foreach (PhotoInfo pInfo in this.m_items.Values)
			{
				if (fromDate <= pInfo.PhotographingDateTime
					&& pInfo.PhotographingDateTime < toDate)
				{
					foreach (PhotoFaceInfo pfInfo in pInfo.PhotoFaceInfoList)
					{
						if (pfInfo.FaceType != 1) continue; // MODEL_0の場合

						if (startIndex <= tempFaceIndex)
						{
							this.ClusteringPhotoFaceInfoList.Add(pfInfo);
							tempFacesCount++;

							if (tempCount <= tempFacesCount)
							{
								faceReadEnd = true;
								break;
							}
						}
						tempFaceIndex++;
					}
				}
				if (faceReadEnd)
				{
					break;
				}
			}

			// With clustering the finish event comes later, from Clustering or the FaceCluster
			// callback, rather than from here.
			if (doClustering)
			{
				this.Clustering();
			}
			else
			{
				IClusteringWindow.ClusteringProcessEventArgs tempEventArgs =
					new IClusteringWindow.ClusteringProcessEventArgs(this.m_clusteringWindow);
				tempEventArgs.Now = 100;
				tempEventArgs.All = 100;
				tempEventArgs.PhotoFaceInfoList = this.ClusteringPhotoFaceInfoList;
				tempEventArgs.Invoke(IClusteringWindow.ClusteringProcessEventArgs.ProcessType.ProcessFinish);
			}
		}
		#endregion


		// ファイルパスを元に画像情報を削除
		public void DeleteDataFromFile(string filePath)
		{
			// Deletes the photo's face crops, then its thumbnail, then the entry.
			// Application.DoEvents between face deletions processes pending window messages. A
			// path not in the catalogue is ignored.
			if (this.m_items.ContainsKey(filePath))
			{
				PhotoInfo pi = this.m_items[filePath];
				foreach (PhotoFaceInfo pfi in pi.PhotoFaceInfoList)
				{
					File.Delete(pfi.Path);

					Application.DoEvents();
				}
				File.Delete(pi.ThumbPath);
				this.m_items.Remove(filePath);
			}
		}

		// フォルダパスを元に画像情報を削除
		public void DeleteDataFromFolder(string folderPath)
		{
			// Only paths strictly below the folder are removed; keys are gathered first because
			// DeleteDataFromFile removes from m_items. Cluster numbers reset only when something
			// was removed, while folder times under the folder are always dropped.
			if (!string.IsNullOrEmpty(folderPath))
			{
				List<string> filePathKeys = new List<string>();
				foreach (string filePath in this.m_items.Keys)
				{
					if (filePath.StartsWith(folderPath + Path.DirectorySeparatorChar, true, CultureInfo.CurrentUICulture))
					{
						filePathKeys.Add(filePath);
					}
				}

				if (filePathKeys.Count != 0)
				{
					foreach (string filePath in filePathKeys)
					{
						this.DeleteDataFromFile(filePath);
					}

					foreach (PhotoInfo pi in this.m_items.Values)
					{
						foreach (PhotoFaceInfo pfi in pi.PhotoFaceInfoList)
						{
							pfi.ClusterNumber = -1;
						}
					}
				}
				this.RemoveFolderUpdateTime(folderPath);
			}
		}

		/// <summary>
		/// Deletes every face crop and empties each photo's face list, with IsImportFaces cleared
		/// so a later refresh with face import on detects faces again. The catalogue is saved at
		/// the end.
		/// </summary>
		public void DeleteFaceData()
		{
			foreach (PhotoInfo pi in this.m_items.Values)
			{
				foreach (PhotoFaceInfo pfi in pi.PhotoFaceInfoList)
				{
					File.Delete(pfi.Path);
				}
				pi.PhotoFaceInfoList.Clear();
				pi.IsImportFaces = false;
			}
			this.Save();
		}

		/// <summary>
		/// True as soon as any photo has at least one face record.
		/// </summary>
		public bool IsFaceDataExists()
		{
			foreach (PhotoInfo pi in this.m_items.Values)
			{
				if (pi.PhotoFaceInfoList.Count == 0) continue;
				return true;
			}
			return false;
		}

		// 除外フォルダ判定
		public bool ContainedIgnoreFolder(string path, IList<string> ignoreFolders)
		{

			// A null or empty ignore list never matches.
			if (ignoreFolders == null || ignoreFolders.Count <= 0)
			{
				return false;
			}

			// Compares whole path segments ignoring case, so the name may sit at any depth.
			// Example: ignore "old" matches C:\Pics\Old\x.jpg but not C:\Pics\Older\x.jpg. Empty
			// segments from leading or doubled separators are skipped.
			string[] folders = path.Split(Path.DirectorySeparatorChar);
			foreach (string folder in folders)
			{
				if (string.IsNullOrEmpty(folder))
					continue;

				foreach (string ignoreFolder in ignoreFolders)
				{
					if (string.Compare(folder,
						ignoreFolder, true, CultureInfo.CurrentUICulture) == 0)
					{
						return true;
					}
				}
			}
			return false;
		}

		public bool ContainedIgnoreFolder(string path)
		{
			string[] ignoreFolders = null;
			using (PhotoApplicationSettings ps = new PhotoApplicationSettings())
			{
				ignoreFolders = ps.IgnoreFolders;
			}
			return ContainedIgnoreFolder(path, ignoreFolders);
		}

		// データファイルのバージョンを確認
		public bool CheckDataFileVersion()
		{
			// Returns true exactly when the old-format MediaSurfing.3dms file exists in the data
			// folder.
			int versionIs2 = 0;

			if (File.Exists(this.m_photoFolder + Path.DirectorySeparatorChar + @"MediaSurfing.3dms"))
			{
				versionIs2 = 1;
			}
			
			return 1 == versionIs2;
		}

		/// <summary>
		/// Moves the Face and Thumbnail folders aside as *_Old, recreates them empty, and runs a
		/// full refresh that cannot be cancelled to rebuild everything. Any exception, including a
		/// failed move, returns false, and RestoreOldVersionDataFile can put the old folders back.
		/// </summary>
		public bool UpdateOldVersionDataFile()
		{

			try
			{
				string target = this.m_photoFolder + Path.DirectorySeparatorChar + @"Face";
				string rename = this.m_photoFolder + Path.DirectorySeparatorChar + @"Face_Old";
				Directory.Move(target, rename);
				Directory.CreateDirectory(target);

				target = this.m_photoFolder + Path.DirectorySeparatorChar + @"Thumbnail";
				rename = this.m_photoFolder + Path.DirectorySeparatorChar + @"Thumbnail_Old";
				Directory.Move(target, rename);
				Directory.CreateDirectory(target);

				this.Refresh(RefreshTarget.All_CantCancel);
			}
			catch (Exception)
			{
				return false;
			}

			return true;
		}

		// 画像情報インポート改造版への移行を失敗した場合などに戻す
		public void RestoreOldVersionDataFile()
		{
			try
			{
				string target, rename, file;

				// Removes the new catalogue and its backup, then swaps each *_Old folder back over
				// the new one. The first failure silently ends the restore, so later steps may not
				// run.
				file = this.m_photoFolder + Path.DirectorySeparatorChar + "MediaSurfing2.3dms";
				File.Delete(file);
				file = this.m_photoFolder + Path.DirectorySeparatorChar + "MediaSurfing2.bak";
				File.Delete(file);

				target = this.m_photoFolder + Path.DirectorySeparatorChar + @"Face";
				rename = this.m_photoFolder + Path.DirectorySeparatorChar + @"Face_Old";
				Directory.Delete(target, true);
				Directory.Move(rename, target);

				target = this.m_photoFolder + Path.DirectorySeparatorChar + @"Thumbnail";
				rename = this.m_photoFolder + Path.DirectorySeparatorChar + @"Thumbnail_Old";
				Directory.Delete(target, true);
				Directory.Move(rename, target);
			}
			catch (Exception)
			{

			}
		}

		// 旧版の画像情報、サムネイル画像、顔画像を削除する
		public void DeleteOldVersionDataFile()
		{
			// Deletes the old catalogue, its backup and both *_Old folders, stopping silently at
			// the first failure.
			try
			{
				string file, folder;

				file = this.m_photoFolder + Path.DirectorySeparatorChar + "MediaSurfing.3dms";
				File.Delete(file);
				file = this.m_photoFolder + Path.DirectorySeparatorChar + "MediaSurfing.bak";
				File.Delete(file);

				folder = this.m_photoFolder + Path.DirectorySeparatorChar + "Face_Old";
				Directory.Delete(folder, true);
				folder = this.m_photoFolder + Path.DirectorySeparatorChar + "Thumbnail_Old";
				Directory.Delete(folder, true);
			}
			catch (Exception)
			{

			}
		}

		#region クラスタリング Method
		// クラスタリング
		void Clustering()
		{
			// If no face in the list has cluster -1, the stored numbers are reused and the finish
			// event fires without running FaceCluster.
			bool noClustered = false;
			foreach (PhotoFaceInfo pfi in ClusteringPhotoFaceInfoList)
			{
				if (pfi.ClusterNumber == -1)
				{
					noClustered = true;
					break;
				}
			}
			if (!noClustered)
			{
				IClusteringWindow.ClusteringProcessEventArgs finishEventArgs =
					new IClusteringWindow.ClusteringProcessEventArgs(m_clusteringWindow);
				finishEventArgs.Now = 100;
				finishEventArgs.All = 100;
				finishEventArgs.PhotoFaceInfoList = this.ClusteringPhotoFaceInfoList;
				finishEventArgs.Invoke(IClusteringWindow.ClusteringProcessEventArgs.ProcessType.ProcessFinish);
				return;
			}

			// Faces in a row from the same photo share one image id, which goes up whenever the
			// photo key changes. Example: faces from photos P, P, Q, P get ids 0, 0, 1, 2.
			int tempGroupNumber = -1;
			string tempPhotoDateTime = string.Empty;
			uint tempPhotoNumber = uint.MaxValue;
			List<float[]> tempFaceModelDataList = new List<float[]>();
			List<int> tempImageIdList = new List<int>();
			List<int> tempFaceRecFlagList = new List<int>();
			foreach (PhotoFaceInfo pfi in ClusteringPhotoFaceInfoList)
			{
				if (pfi.PhotoDateTime != tempPhotoDateTime ||
					  pfi.PhotoNumber != tempPhotoNumber)
				{
					tempGroupNumber++;
					tempPhotoDateTime = pfi.PhotoDateTime;
					tempPhotoNumber = pfi.PhotoNumber;
				}
				tempFaceModelDataList.Add(pfi.FaceModelData);
				tempImageIdList.Add(tempGroupNumber);
				tempFaceRecFlagList.Add(pfi.FaceType);
			}

			int tempFacesCount = ClusteringPhotoFaceInfoList.Count;

			// Packs every face model into one flat array of ModelSize floats per face, with face i
			// starting at ModelSize * i. Each FaceModelData must hold at least ModelSize values.
			this.m_clusteringFaceModelDataListArray = new float[FaceDetectResult.ModelSize * tempFacesCount];
			for (int i = 0; i < tempFacesCount; i++)
			{
				tempFaceModelDataList[i].CopyTo(
					 this.m_clusteringFaceModelDataListArray,
					 FaceDetectResult.ModelSize * i);
			}

			this.m_clusteringImageIdListArray = new int[tempFacesCount];
			tempImageIdList.CopyTo(this.m_clusteringImageIdListArray, 0);

			this.m_clusteringFaceListRecFlagListArray = new int[tempFacesCount];
			tempFaceRecFlagList.CopyTo(this.m_clusteringFaceListRecFlagListArray, 0);

			this.m_clusteringClusterNo = new int[tempFacesCount];
			this.m_clusteringDistance = new float[tempFacesCount];

			// Example: a group count of 20 with 7 faces asks for 7 clusters, so there are never
			// more clusters than faces.
			int tempClusterGroupingParameter = this.m_ClusteringGroupCount;
			int tempClusterNum =
					  tempClusterGroupingParameter < tempFacesCount ?
					  tempClusterGroupingParameter : tempFacesCount;

			// StartClustering gets the flattened model, image ids and face types. Results arrive
			// later through FaceClusteringProgressCallBack, which indexes
			// ClusteringPhotoFaceInfoList in this same order.
			this.m_faceCluster.StartClustering(tempClusterNum,
					m_clusteringFaceModelDataListArray,
					m_clusteringImageIdListArray,
					m_clusteringFaceListRecFlagListArray);

			// Sends a 0% working event so the window shows progress before the first callback. A
			// cancel here is copied only to the local arguments.
			IClusteringWindow.ClusteringProcessEventArgs tempEventArgs =
					  new IClusteringWindow.ClusteringProcessEventArgs(
					m_clusteringWindow);
			tempEventArgs.Now = 0;
			tempEventArgs.All = 100;
			tempEventArgs.PhotoFaceInfoList = this.ClusteringPhotoFaceInfoList;
			tempEventArgs.Type = IClusteringWindow.ClusteringProcessEventArgs.ProcessType.ProcessWorking;
			IClusteringWindow.ClusteringProcessEventArgs tempEventArgs2 = new IClusteringWindow.ClusteringProcessEventArgs(tempEventArgs);
			tempEventArgs.Window.ClusteringProcessRedraw(tempEventArgs2);
			if (tempEventArgs2.Cancel == true)
			{
				tempEventArgs.Cancel = true;
			}
		}

		/// <summary>
		/// Called by FaceCluster with progress values: num becomes Now and done becomes All. On
		/// Error it returns 0, or -1 if the window cancelled, without finishing. While running
		/// without cancel it returns 0. On Complete, or on cancel, it assigns numbers if complete,
		/// sends the finish event and ends the clustering.
		/// </summary>
		int FaceClusteringProgressCallBack(int num, int done)
		{
			IClusteringWindow.ClusteringProcessEventArgs eventArgs =
				      new IClusteringWindow.ClusteringProcessEventArgs(
				  m_clusteringWindow);
			eventArgs.All = done;
			eventArgs.Now = num;
			eventArgs.PhotoFaceInfoList = this.ClusteringPhotoFaceInfoList;
			eventArgs.Type = IClusteringWindow.ClusteringProcessEventArgs.ProcessType.ProcessWorking;
			IClusteringWindow.ClusteringProcessEventArgs tempEventArgs =
				  new IClusteringWindow.ClusteringProcessEventArgs(eventArgs);
			eventArgs.Window.ClusteringProcessRedraw(tempEventArgs);
			if (tempEventArgs.Cancel == true)
			{
				eventArgs.Cancel = true;
			}

			ClusterState tempEventStat =
				  this.m_faceCluster.State;

			if (tempEventStat == ClusterState.Error)
			{
				// ~(-1) is 0, so an error without cancel returns 0 and a cancelled error returns
				// -1.
				int tempRetVal = -1;
				if (!eventArgs.Cancel)
				{
					tempRetVal = ~tempRetVal;
				}
				return tempRetVal;
			}
			else if (tempEventStat == ClusterState.Complete)
			{
				// Cluster numbers become one-based; faces the clusterer left unassigned, with a
				// negative result, share one extra number past the highest. Example: results 0, 2,
				// -1 give 1, 3 and 4.
				int[] clusteringClusterNo = this.m_faceCluster.GetResult();

				int maxNum = 0;
				for (int i = 0; i < ClusteringPhotoFaceInfoList.Count; i++)
				{
					int tempNum = clusteringClusterNo[i];
					if (tempNum >= 0)
					{
						this.ClusteringPhotoFaceInfoList[i].ClusterNumber =
							(short)(tempNum + 1);
						tempNum = clusteringClusterNo[i] + 1;
						if (maxNum < tempNum)
						{
							maxNum = tempNum;
						}
					}
				}

				for (int i = 0; i < ClusteringPhotoFaceInfoList.Count; i++)
				{
					if (clusteringClusterNo[i] < 0)
					{
						this.ClusteringPhotoFaceInfoList[i].ClusterNumber =
							(short)(maxNum + 1);
					}
				}
			}
			else if (!eventArgs.Cancel)
			{
				// Still running and not cancelled: this progress report is all, and the finish
				// steps below are left for a later call.
				return 0;
			}

			IClusteringWindow.ClusteringProcessEventArgs tempEventArgs2 =
				  new IClusteringWindow.ClusteringProcessEventArgs(
					m_clusteringWindow);
			tempEventArgs2.All = 100;
			tempEventArgs2.Now = 100;
			tempEventArgs2.PhotoFaceInfoList = this.ClusteringPhotoFaceInfoList;
			tempEventArgs2.Type = IClusteringWindow.ClusteringProcessEventArgs.ProcessType.ProcessFinish;
			IClusteringWindow.ClusteringProcessEventArgs tempEventArgs3 =
				  new IClusteringWindow.ClusteringProcessEventArgs(tempEventArgs2);
			tempEventArgs2.Window.ClusteringProcessRedraw(tempEventArgs3);
			if (tempEventArgs3.Cancel == true)
			{
				tempEventArgs2.Cancel = true;
			}

			// Failures while ending the clustering are ignored, because the result has already
			// been stored or given up.
			try
			{
				this.m_faceCluster.EndClustering();
			}
			catch (Exception)
			{
				// 閉じるだけなので
			}

			return 0;
		}

		/// <summary>
		/// DoWork handler for the new-file workers. It runs the given list on the worker's thread
		/// and hands the same arguments back as the result.
		/// </summary>
		private void RefreshWorkerNewDoWork(object sender, DoWorkEventArgs args)
		{
			RefreshFoldersProgressDialog.RefreshProcessEventArgs eventArgs =
				  args.Argument as RefreshFoldersProgressDialog.RefreshProcessEventArgs;

			this.RefreshWorkerNewList(eventArgs);

			args.Result = eventArgs;
		}

		private void RefreshWorkerModDoWork(object sender, DoWorkEventArgs args)
		{
			RefreshFoldersProgressDialog.RefreshProcessEventArgs eventArgs =
				  args.Argument as RefreshFoldersProgressDialog.RefreshProcessEventArgs;

			this.RefreshWorkerModList(eventArgs);

			args.Result = eventArgs;
		}

		/// <summary>
		/// Imports one list of new files on the calling thread. Each list gets its own
		/// FaceDetectClassify, so detector instances are not shared between threads.
		/// </summary>
		private void RefreshWorkerNewList(RefreshFoldersProgressDialog.RefreshProcessEventArgs eventArgs)
		{
			FaceDetectClassify faceDetectClassify = new FaceDetectClassify();

			foreach (string file in eventArgs.FileList)
			{
				eventArgs.FilePath = file;
				eventArgs.FolderPath = Path.GetDirectoryName(file);
				eventArgs.FileName = Path.GetFileName(file);
				eventArgs.FaceImagePath = new string[0];
				eventArgs.Faces = 0;

				// Shows the shared counters as they stand now, which other threads may be
				// advancing at the same time.
				eventArgs.FileFolderNow = this.m_fileFolderNow;
				eventArgs.FileNow = this.m_fileNow;
				eventArgs.Type = RefreshFoldersProgressDialog.RefreshProcessEventArgs.ProcessType.RefreshFileStart;
				RefreshFoldersProgressDialog.RefreshProcessEventArgs tempEventArgs = new RefreshFoldersProgressDialog.RefreshProcessEventArgs(eventArgs);

				eventArgs.Dialog.RefreshProcessRedraw(tempEventArgs);

				// The file leaves the pending update-file setting before import, so a failure does
				// not keep it queued.
				RemoveFromUpdateFileList(file);

				try
				{
					this.RefreshWorkerNew(eventArgs, faceDetectClassify);
				}
				catch (ArgumentException)
				{
					// Any failure marks the run as having invalid files and goes on with the next
					// file.
					Thread.VolatileWrite(ref this.m_isInvelidFilesExist, 1);
				}
				catch (Exception)
				{
					Thread.VolatileWrite(ref this.m_isInvelidFilesExist, 1);
				}

				// Interlocked keeps increments from different threads from being lost. The values
				// copied back can already include other threads' later steps.
				Interlocked.Increment(ref this.m_fileFolderNow);
				Interlocked.Increment(ref this.m_fileNow);

				eventArgs.FileFolderNow = this.m_fileFolderNow;
				eventArgs.FileNow = this.m_fileNow;

				eventArgs.Type = RefreshFoldersProgressDialog.RefreshProcessEventArgs.ProcessType.RefreshFileEnd;
				RefreshFoldersProgressDialog.RefreshProcessEventArgs tempEventArgs2 = new RefreshFoldersProgressDialog.RefreshProcessEventArgs(eventArgs);
				eventArgs.Dialog.RefreshProcessRedraw(tempEventArgs2);

				// Only this thread's copy of the arguments is checked, so a cancel reported to
				// this copy stops only this list.
				if (eventArgs.Cancel == true)
				{
					break;
				}
			}
		}

		/// <summary>
		/// The changed-file version of the list loop. It calls RefreshWorkerMod per file and
		/// otherwise follows the same progress, settings and error steps.
		/// </summary>
		private void RefreshWorkerModList(RefreshFoldersProgressDialog.RefreshProcessEventArgs eventArgs)
		{
			FaceDetectClassify faceDetectClassify = new FaceDetectClassify();

			foreach (string file in eventArgs.FileList)
			{
				eventArgs.FilePath = file;
				eventArgs.FolderPath = Path.GetDirectoryName(file);
				eventArgs.FileName = Path.GetFileName(file);
				eventArgs.FaceImagePath = new string[0];
				eventArgs.Faces = 0;

				eventArgs.FileFolderNow = this.m_fileFolderNow;
				eventArgs.FileNow = this.m_fileNow;
				eventArgs.Type = RefreshFoldersProgressDialog.RefreshProcessEventArgs.ProcessType.RefreshFileStart;
				RefreshFoldersProgressDialog.RefreshProcessEventArgs tempEventArgs = new RefreshFoldersProgressDialog.RefreshProcessEventArgs(eventArgs);
				eventArgs.Dialog.RefreshProcessRedraw(tempEventArgs);

				RemoveFromUpdateFileList(file);

				try
				{
					this.RefreshWorkerMod(eventArgs, faceDetectClassify);
				}
				catch (ArgumentException)
				{
					Thread.VolatileWrite(ref this.m_isInvelidFilesExist, 1);
				}
				catch (Exception)
				{
					Thread.VolatileWrite(ref this.m_isInvelidFilesExist, 1);
				}

				Interlocked.Increment(ref this.m_fileFolderNow);
				Interlocked.Increment(ref this.m_fileNow);

				eventArgs.FileFolderNow = this.m_fileFolderNow;
				eventArgs.FileNow = this.m_fileNow;

				eventArgs.Type = RefreshFoldersProgressDialog.RefreshProcessEventArgs.ProcessType.RefreshFileEnd;
				RefreshFoldersProgressDialog.RefreshProcessEventArgs tempEventArgs2 = new RefreshFoldersProgressDialog.RefreshProcessEventArgs(eventArgs);
				eventArgs.Dialog.RefreshProcessRedraw(tempEventArgs2);

				if (eventArgs.Cancel == true)
				{
					break;
				}
			}
		}
		#endregion

		#region リスト操作 Method
		/// <summary>
		/// Returns a new list of listA followed by listB, with duplicates kept and neither input
		/// changed.
		/// </summary>
		static List<string> Add(List<string> listA, List<string> listB)
		{
			List<string> result = new List<string>();
			result.AddRange(listA);
			result.AddRange(listB);
			return result;
		}

		/// <summary>
		/// Keeps each item of listA that has no match in listB, in listA's order and with listA's
		/// repeats kept. The culture-aware compare can ignore case. Example: {a, B, c} minus {b}
		/// gives {a, c}.
		/// </summary>
		static List<string> Subtract(List<string> listA, List<string> listB, bool ignoreCase)
		{
			List<string> result = new List<string>();
			foreach (string itemA in listA)
			{
				bool found = false;
				foreach (string itemB in listB)
				{
					if (string.Compare(itemA, itemB, ignoreCase, CultureInfo.CurrentUICulture) == 0)
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					result.Add(itemA);
				}
			}
			return result;
		}

		/// <summary>
		/// Keeps each item of listA that also appears in listB, with listA's spelling and order.
		/// Each kept item is added once per occurrence in listA, however often it appears in listB.
		/// </summary>
		static List<string> CombineAnd(List<string> listA, List<string> listB, bool ignoreCase)
		{
			List<string> result = new List<string>();
			foreach (string itemA in listA)
			{
				foreach (string itemB in listB)
				{
					if (string.Compare(itemA, itemB, ignoreCase, CultureInfo.CurrentUICulture) == 0)
					{
						result.Add(itemA);
						break;
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns listB followed by the items of listA not found in listB, so listB's spelling
		/// wins when the two differ only in case.
		/// </summary>
		static List<string> ConbineOr(List<string> listA, List<string> listB, bool ignoreCase)
		{
			List<string> result = new List<string>();
			result.AddRange(listB);
			foreach (string itemA in listA)
			{
				bool found = false;
				foreach (string itemB in listB)
				{
					if (string.Compare(itemA, itemB, ignoreCase, CultureInfo.CurrentUICulture) == 0)
					{
						found = true;
						break;
					}
				}
				if (!found)
				{
					result.Add(itemA);
				}
			}
			return result;
		}
		#endregion
	}
}
