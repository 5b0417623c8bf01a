/*
 * Keeps a list of excluded photo IDs for each view display name, each list in its own binary file
 * under a folder in local application data. A separate index file maps each display name to its
 * list file. Every public operation except RebuildExcludePhotoDataFile runs under one static lock
 * shared by all instances. Between BeginTransaction and Commit or RollBack, an existing list file
 * is copied to a .bak file before its first change or deletion. Commit deletes those backups,
 * while RollBack copies them back and restores removed index entries. Deserialization goes through
 * a binder that limits which types can be created.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Globalization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// 除外した写真を管理します。
	/// </summary>
	public class ExcludePhotoManager
	{
		#region フィールド
		/// <summary>
		/// Relative folder combined with local application data in the static constructor; the list
		/// files and the index file all live there.
		/// </summary>
		private static readonly string s_dataFilePath = @"Pelvitia\3DMediaSurfing\";
		private static readonly string s_dataFolderPath;
		private static readonly string s_viewDataFileDictionaryFileName = "ExcludePhoto.dat";
		private static readonly string s_viewDataFileDictionaryFilePath;
		private static readonly string s_excludePhotoListFileExtension = ".dat";
		private static readonly string s_excludePhotoListBackupFileExtension = ".bak";
		/// <summary>
		/// Static, so all instances serialize their file access through it, while each instance
		/// keeps its own dictionaries.
		/// </summary>
		private static readonly object s_thisLock = new object();
		/// <summary>
		/// Maps display name to list file path; loaded from the index file in the constructor and
		/// written back after each change to a mapping.
		/// </summary>
		private Dictionary<string, string> m_viewDataFileDictionary;
		/// <summary>
		/// Mappings removed during the active transaction, kept so RollBack can restore them and
		/// Commit can delete their backups.
		/// </summary>
		private Dictionary<string, string> m_deletedViewDataFileDictionary;
		/// <summary>
		/// Set by BeginTransaction and cleared by Commit or RollBack; while true, list files are
		/// backed up before being overwritten or deleted.
		/// </summary>
		private bool m_transactionActive = false;
		#endregion

		#region コンストラクタ
		/// <summary>
		/// <see cref="ExcludePhotoManager"/> クラスのインスタンスを初期化します。
		/// </summary>
		public ExcludePhotoManager()
		{
			m_viewDataFileDictionary = new Dictionary<string, string>();
			m_deletedViewDataFileDictionary = new Dictionary<string, string>();

			// Replaces the empty dictionary with the saved one when the index file exists;
			// otherwise the instance starts with no mappings.
			this.LoadViewDataFileDictionary();
		}
		#endregion

		#region パブリック メソッド
		/// <summary>
		/// 指定したビューの除外写真リストを取得します。
		/// </summary>
		/// <param name="view"></param>
		/// <returns></returns>
		public List<PhotoInfo.PhotoInfoID> GetExcludePhotoList(GridView3DContents view)
		{
			List<PhotoInfo.PhotoInfoID> excludePhotoList = null;

			// Only the lookup and the file read are locked; the empty-list fallback happens after
			// the lock is released.
			Monitor.Enter(s_thisLock);
			try
			{
				if (view != null)
				{
					string fileName = null;
					if (m_viewDataFileDictionary.TryGetValue(view.HeaderInfo.DisplayName, out fileName) == true)
					{
						if (string.IsNullOrEmpty(fileName) == false)
						{
							excludePhotoList = LoadExcludePhotoList(fileName);
						}
					}
				}
			}
			finally
			{
				Monitor.Exit(s_thisLock);
			}

			// Never returns null: a null view, an unknown display name, an empty file name or a
			// missing file all yield an empty list.
			if (excludePhotoList == null)
			{
				excludePhotoList = new List<PhotoInfo.PhotoInfoID>();
			}

			return (excludePhotoList);
		}

		/// <summary>
		/// 指定したビューの除外写真リストを設定します。
		/// </summary>
		/// <param name="view"></param>
		/// <param name="excludePhotoList"></param>
		public void SetExcludePhotoList(GridView3DContents view, List<PhotoInfo.PhotoInfoID> excludePhotoList)
		{
			if (view != null)
			{
				Monitor.Enter(s_thisLock);
				try
				{
					string fileName = null;
					m_viewDataFileDictionary.TryGetValue(view.HeaderInfo.DisplayName, out fileName);

					// A non-empty list is written to the view's file, while an empty one deletes
					// the file. In that case the mapping stays in the index, so a later non-empty
					// save reuses the same path.
					if (excludePhotoList.Count > 0)
					{
						if (string.IsNullOrEmpty(fileName) == true)
						{
							// First save for this view: a fresh random path is created, and the
							// index is saved before the list file is written.
							fileName = CreateExcludePhotoListFileName();
							m_viewDataFileDictionary[view.HeaderInfo.DisplayName] = fileName;

							this.SaveViewDataFileDictionary();
						}
						else
						{
							if (m_transactionActive == true)
							{
								// The current contents are backed up before being overwritten.
								BackupExcludePhotoList(fileName);
							}
						}

						SaveExcludePhotoList(fileName, excludePhotoList);
					}
					else
					{
						if (string.IsNullOrEmpty(fileName) != true)
						{
							if (m_transactionActive == true)
							{
								BackupExcludePhotoList(fileName);
							}
							// File.Delete does not fail when the file is already absent.
							File.Delete(fileName);
						}
					}
				}
				finally
				{
					Monitor.Exit(s_thisLock);
				}
			}
		}

		/// <summary>
		/// 指定したビューの除外写真リストを削除します。
		/// </summary>
		/// <param name="view"></param>
		public void Remove(GridView3DContents view)
		{
			if (view != null)
			{
				Monitor.Enter(s_thisLock);
				try
				{
					string fileName = null;
					m_viewDataFileDictionary.TryGetValue(view.HeaderInfo.DisplayName, out fileName);
					// During a transaction, the file is backed up and the mapping recorded before
					// deletion so RollBack can restore both; the recorded value may be null when
					// the display name had no mapping.
					if (m_transactionActive == true)
					{
						if (string.IsNullOrEmpty(fileName) != true)
						{
							BackupExcludePhotoList(fileName);
						}

						m_deletedViewDataFileDictionary[view.HeaderInfo.DisplayName] = fileName;
					}
					if (string.IsNullOrEmpty(fileName) != true)
					{
						File.Delete(fileName);
					}
					// The mapping is removed and the index saved whether or not a transaction is
					// active.
					m_viewDataFileDictionary.Remove(view.HeaderInfo.DisplayName);

					this.SaveViewDataFileDictionary();
				}
				finally
				{
					Monitor.Exit(s_thisLock);
				}
			}
		}
		#endregion

		#region パブリック メソッド(トランザクション)
		/// <summary>
		/// トランザクションを開始します。
		/// </summary>
		public void BeginTransaction()
		{
			Monitor.Enter(s_thisLock);
			try
			{
				// Only raises the flag; backups left from earlier work are not touched.
				m_transactionActive = true;
			}
			finally
			{
				Monitor.Exit(s_thisLock);
			}
		}

		/// <summary>
		/// 現在のトランザクションをコミットします。
		/// </summary>
		public void Commit()
		{
			// Commit only deletes backup files; RollBack restores from them.
			Monitor.Enter(s_thisLock);
			try
			{
				// Covers the current mappings and, in the next loop, those removed during the
				// transaction, so no .bak from this transaction remains.
				foreach (string fileName in m_viewDataFileDictionary.Values)
				{
					//バックアップファイルが存在する場合は削除します。
					if (string.IsNullOrEmpty(fileName) != true)
					{
						string backupFileName = GetBackupFileName(fileName);
						if (string.IsNullOrEmpty(backupFileName) != true)
						{
							if (File.Exists(backupFileName) == true)
							{
								File.Delete(backupFileName);
							}
						}
					}
				}

				foreach (string fileName in m_deletedViewDataFileDictionary.Values)
				{
					//ビュー削除で生じたバックアップファイルが存在する場合は削除します。
					if (string.IsNullOrEmpty(fileName) != true)
					{
						string backupFileName = GetBackupFileName(fileName);
						if (string.IsNullOrEmpty(backupFileName) != true)
						{
							if (File.Exists(backupFileName) == true)
							{
								File.Delete(backupFileName);
							}
						}
					}
				}

				// Cleared only after both loops, so an exception while deleting leaves the removed
				// mappings and the active flag in place.
				m_deletedViewDataFileDictionary.Clear();

				m_transactionActive = false;
			}
			finally
			{
				Monitor.Exit(s_thisLock);
			}
		}
		#endregion

		#region パブリック メソッド(ロールバック)
		/// <summary>
		/// 現在のトランザクションで変更したリストをバックアップから戻し、削除したビューのリストを元に戻します。
		/// </summary>
		public void RollBack()
		{
			Monitor.Enter(s_thisLock);
			try
			{
				// Removed mappings are put back first so the following loop also restores their
				// deleted files. For example, a view removed in this transaction regains its
				// entry, and its .bak is copied back to the list path and then deleted.
				foreach (KeyValuePair<string, string> deleted in m_deletedViewDataFileDictionary)
				{
					m_viewDataFileDictionary[deleted.Key] = deleted.Value;
				}
				foreach (string fileName in m_viewDataFileDictionary.Values)
				{
					if (string.IsNullOrEmpty(fileName) != true && File.Exists(GetBackupFileName(fileName)) == true)
					{
						// The backup overwrites the current file and is then deleted; files
						// without a backup keep their current contents, including lists first
						// created during the transaction.
						File.Copy(GetBackupFileName(fileName), fileName, true);
						File.Delete(GetBackupFileName(fileName));
					}
				}
				this.SaveViewDataFileDictionary();

				m_deletedViewDataFileDictionary.Clear();
				m_transactionActive = false;
			}
			finally
			{
				Monitor.Exit(s_thisLock);
			}
		}
		#endregion

		#region パブリック メソッド(再構築)
		/// <summary>
		/// Rewrites each mapped list so it keeps only the IDs whose Path is still a key in
		/// PhotoApplication.Instance.Items, replacing each with the ID that item currently returns
		/// from GetID. A mapped file that does not exist loads as an empty list and is written back
		/// as one.
		/// </summary>
		public void RebuildExcludePhotoDataFile()
		{
			foreach (string excludeFilePath in m_viewDataFileDictionary.Values)
			{
				if (string.IsNullOrEmpty(excludeFilePath) != true)
				{
					List<PhotoInfo.PhotoInfoID> photoInfoIDList = new List<PhotoInfo.PhotoInfoID>();

					List<PhotoInfo.PhotoInfoID> infoIdList = LoadExcludePhotoList(excludeFilePath);
					foreach (PhotoInfo.PhotoInfoID infoID in infoIdList)
					{
						if (PhotoApplication.Instance.Items.ContainsKey(infoID.Path))
						{
							PhotoInfo.PhotoInfoID cacheID = PhotoApplication.Instance.Items[infoID.Path].GetID();
							photoInfoIDList.Add(cacheID);
						}
					}

					SaveExcludePhotoList(excludeFilePath, photoInfoIDList);
				}
			}
		}
		#endregion

		#region コンストラクタ(スタティック)
		static ExcludePhotoManager()
		{
			// Creates the data folder if needed, so later writes into it do not fail for a missing
			// directory.
			s_dataFolderPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), s_dataFilePath);
			if (Directory.Exists(s_dataFolderPath) != true)
			{
				Directory.CreateDirectory(s_dataFolderPath);
			}
			s_viewDataFileDictionaryFilePath = Path.Combine(s_dataFolderPath, s_viewDataFileDictionaryFileName);
		}
		#endregion

		#region プライベート メソッド(スタティック)
		/// <summary>
		/// 除外写真リストをロードします。
		/// </summary>
		/// <param name="fileName"></param>
		/// <returns></returns>
		private static List<PhotoInfo.PhotoInfoID> LoadExcludePhotoList(string fileName)
		{
			// A missing file means no exclusions.
			if (File.Exists(fileName) == false)
			{
				return (new List<PhotoInfo.PhotoInfoID>());
			}

			List<PhotoInfo.PhotoInfoID> excludePhotoList = null;

			FileStream filestream = null;
			// FileNotFoundException is swallowed in case the file vanishes after the existence
			// check; other read or format errors propagate to the caller.
			try
			{
				filestream = File.Open(fileName, FileMode.Open, FileAccess.Read);
				BinaryFormatter bf = new BinaryFormatter();
				bf.Binder = new ExcludePhotoDataBinder();
				// The binder restricts the types the formatter may create; a disallowed type
				// raises SerializationException.
				excludePhotoList = (List<PhotoInfo.PhotoInfoID>) bf.Deserialize(filestream);
			}
			catch (FileNotFoundException)
			{
			}
			finally
			{
				if (filestream != null)
				{
					filestream.Close();
				}
			}

			if (excludePhotoList == null)
			{
				excludePhotoList = new List<PhotoInfo.PhotoInfoID>();
			}

			return excludePhotoList;
		}

		/// <summary>
		/// 除外写真リストを指定のファイル名でIO保存します。
		/// </summary>
		/// <param name="fileName"></param>
		/// <param name="excludePhotoList"></param>
		private static void SaveExcludePhotoList(string fileName, List<PhotoInfo.PhotoInfoID> excludePhotoList)
		{
			FileStream filestream = null;
			try
			{
				// FileMode.Create truncates an existing file, so the list is replaced entirely
				// rather than appended.
				filestream = File.Open(fileName, FileMode.Create, FileAccess.Write);
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(filestream, excludePhotoList);
			}
			finally
			{
				if (filestream != null)
				{
					filestream.Close();
				}
			}
		}

		/// <summary>
		/// 指定したファイルのバックアップファイルを作成します。
		/// </summary>
		/// <param name="fileName"></param>
		private static void BackupExcludePhotoList(string fileName)
		{
			if (File.Exists(fileName) == true)
			{
				// The backup shares the list file's path, with the extension changed to .bak.
				string backupFileName = Path.ChangeExtension(fileName, s_excludePhotoListBackupFileExtension);
				if (string.IsNullOrEmpty(backupFileName) != true)
				{
					// An existing backup is kept, so within a transaction it holds the contents
					// from before the first change, however many saves follow.
					if (File.Exists(backupFileName) == false)
					{
						File.Copy(fileName, backupFileName);
					}
				}
			}
		}

		/// <summary>
		/// 除外写真リストのファイル名を生成します。
		/// </summary>
		/// <returns></returns>
		private static string CreateExcludePhotoListFileName()
		{
			string fileName;
			do
			{
				// Path.GetRandomFileName yields a random name whose extension is replaced with
				// .dat; names are drawn again until no file with that path exists.
				string fileNameWithoutPath = Path.ChangeExtension(Path.GetRandomFileName(), s_excludePhotoListFileExtension);
				fileName = Path.Combine(s_dataFolderPath, fileNameWithoutPath);
			}
			while (File.Exists(fileName));

			return (fileName);
		}

		/// <summary>
		/// バックアップファイル名を取得します。
		/// </summary>
		/// <returns></returns>
		private static string GetBackupFileName(string fileName)
		{
			return Path.ChangeExtension(fileName, s_excludePhotoListBackupFileExtension);
		}
		#endregion

		#region プライベート メソッド
		/// <summary>
		/// ロードします。
		/// </summary>
		private void LoadViewDataFileDictionary()
		{
			if (File.Exists(s_viewDataFileDictionaryFilePath) == true)
			{
				// The lock is taken only after the existence check, and the finally block releases
				// it together with the stream.
				Monitor.Enter(s_thisLock);

				FileStream filestream = null;
				try
				{
					filestream = File.Open(s_viewDataFileDictionaryFilePath, FileMode.Open, FileAccess.Read);
					BinaryFormatter bf = new BinaryFormatter();
					bf.Binder = new ExcludePhotoDataBinder();
					m_viewDataFileDictionary = (Dictionary<string, string>)bf.Deserialize(filestream);
				}
				catch (FileNotFoundException)
				{
					//処理なし
				}
				finally
				{
					if (filestream != null)
					{
						filestream.Close();
					}

					Monitor.Exit(s_thisLock);
				}
			}
		}

		/// <summary>
		/// ファイル保存します。
		/// </summary>
		private void SaveViewDataFileDictionary()
		{
			Monitor.Enter(s_thisLock);

			FileStream filestream = null;
			try
			{
				// The whole dictionary is rewritten each time; the lock is re-entrant, so callers
				// that already hold it can call this method.
				filestream = File.Open(s_viewDataFileDictionaryFilePath, FileMode.Create, FileAccess.Write);
				BinaryFormatter bf = new BinaryFormatter();
				bf.Serialize(filestream, m_viewDataFileDictionary);
			}
			finally
			{
				if (filestream != null)
				{
					filestream.Close();
				}

				Monitor.Exit(s_thisLock);
			}
		}
		#endregion

		#region 逆シリアル化の型制限
		/// <summary>
		/// 逆シリアル化で復元できる型を、コレクションとアプリケーション自身の型に限定します。
		/// </summary>
		private sealed class ExcludePhotoDataBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				// Resolves the type from the stream's names; an unresolvable or disallowed type
				// aborts deserialization instead of returning null.
				Type type = Type.GetType(string.Format(CultureInfo.InvariantCulture, "{0}, {1}", typeName, assemblyName));
				if ((type == null) || (IsAllowedType(type) == false))
				{
					throw new SerializationException(string.Format(CultureInfo.InvariantCulture, "Type not allowed: {0}", typeName));
				}
				return type;
			}

			/// <summary>
			/// Arrays are checked by element type and generic types by every type argument,
			/// recursively. After that, primitives, enums, string, decimal and DateTime pass. Types
			/// from the core library pass only from System.Collections.Generic, and any other type
			/// passes only if its assembly name starts with MediaSurfing. For example,
			/// Dictionary&lt;string, string&gt; passes because its namespace and both arguments
			/// qualify.
			/// </summary>
			private static bool IsAllowedType(Type type)
			{
				if (type.IsArray)
				{
					return IsAllowedType(type.GetElementType());
				}
				if (type.IsGenericType)
				{
					foreach (Type argument in type.GetGenericArguments())
					{
						if (IsAllowedType(argument) == false)
						{
							return false;
						}
					}
				}
				if (type.IsPrimitive || type.IsEnum || (type == typeof(string)) || (type == typeof(decimal)) || (type == typeof(DateTime)))
				{
					return true;
				}
				if (type.Assembly == typeof(object).Assembly)
				{
					return (type.Namespace == "System.Collections.Generic");
				}
				string assemblyName = type.Assembly.GetName().Name;
				return ((assemblyName != null) && assemblyName.StartsWith("MediaSurfing", StringComparison.Ordinal));
			}
		}
		#endregion
	}
}
