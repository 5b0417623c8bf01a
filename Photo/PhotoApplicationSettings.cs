/*
 * Keeps the photo feature's settings for the current user, and holds a named mutex for the
 * lifetime of each instance. Four path lists (image folders, ignored folders, new-arrival folders,
 * updated files) sit in plain string arrays in memory. They are loaded from and written to
 * multi-string values under one HKCU key through the private *Core properties. The remaining
 * user-scoped properties go through the settings provider indexer. The constructor loads the lists
 * and fills in defaults for any that are missing. Add and Remove calls change only the in-memory
 * arrays, and Save writes them back. Dispose releases the mutex.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Configuration;
using Microsoft.Win32;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.MyPhoto;
using System.IO;
using System.Globalization;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.FaceDetectClassify;
using System.Drawing;
using System.Threading;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using System.Security.AccessControl;
using Com.Pelvitia.PC.MediaSurfing2.Core;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{   
    /// <summary>
    /// The four folder and file lists live in hand-written registry values; only the user-scoped
    /// properties go through the settings provider.
    /// </summary>
    [SettingsGroupName("PhotoSettings")]
    [SettingsProvider(typeof(RegistrySettingsProvider))]
    public class PhotoApplicationSettings : ApplicationSettingsBase , IDisposable
    {
        /// <summary>
        /// Only exposed through PhotoApplicationAccessingMutexName; the constructor's mutex uses
        /// the separate name "ImageFoldersMutex", so the two do not lock each other.
        /// </summary>
        private static readonly string s_photoApplicationAccessingMutexName = "3DMediaSurfing_PhotoApplicationAccessingMutexName";

        /// <summary>
        /// Owned from the end of the constructor until ReleaseMyMutex sets it to null; the null
        /// then makes any later release call a no-op.
        /// </summary>
        private Mutex m_myMutex;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public PhotoApplicationSettings()
        {
            // The value true is passed as initiallyOwned before the out argument overwrites it
            // with whether this call created the mutex.
            bool isCreatedNew = true;
            // Requests initial ownership; when the named mutex already exists the request is not
            // granted, so the constructor blocks until the other holder releases it.
            this.m_myMutex = new Mutex(isCreatedNew, "ImageFoldersMutex", out isCreatedNew);

            // Ownership lasts until Dispose, so every instance must be disposed or other instances
            // will wait forever.
            if (isCreatedNew == false)
            {
                this.m_myMutex.WaitOne();
            }

            //アプリケーション設定から値を取得
            this.ImageFolders = this.ImageFoldersCore;
            this.IgnoreFolders = this.IgnoreFoldersCore;
            this.NewFolders = this.NewFoldersCore;
            this.UpdateFiles = this.UpdateFilesCore;
            //フォルダ設定の新規作成
            if (this.ImageFolders == null)
            {
                // The default image list is the My Pictures folder. It is written to the registry
                // at once, so a later instance reads it even if this one is never saved.
                string[] tempImageFolders = new string[1];
                tempImageFolders[0] = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
                this.ImageFoldersCore = tempImageFolders;
                this.ImageFolders = tempImageFolders;

                // Folders reported by MyPhotoManager are merged in only when it reports Installed;
                // otherwise My Pictures stays the only entry.
                MyPhotoManager myPhotoManager = new MyPhotoManager();
                if (myPhotoManager.Installed == true)
                {
                    foreach (string myPhotoPath in myPhotoManager.SaveFolderList)
                    {
                        // AddImageFolders drops paths already covered by a registered parent and
                        // replaces registered children, so the list stays free of nesting.
                        this.AddImageFolders(myPhotoPath);
                    }
                    // Written again because AddImageFolders changes only the in-memory list.
                    this.ImageFoldersCore = this.ImageFolders;
                }
            }

            //除外フォルダ設定の新規作成
            if (this.IgnoreFolders == null)
            {
                // The default ignore list is one entry, the folder name read from the resource
                // "EizoukanOriginalFolderName".
                string[] tempIgnoreFolders = new string[1];
                tempIgnoreFolders[0] = PhotoResources.GetString("EizoukanOriginalFolderName");
                this.IgnoreFoldersCore = tempIgnoreFolders;
                this.IgnoreFolders = tempIgnoreFolders;
            }

            //新着ファイルフォルダを新規作成
            if (this.NewFolders == null)
            {
                // Empty arrays rather than null are kept for both lists, because AddNewFolders,
                // RemoveNewFolders and the other list methods iterate them without a null check.
                string[] tempNewFolders = new string[0];
                this.NewFoldersCore = tempNewFolders;
                this.NewFolders = tempNewFolders;
            }

            //更新ファイルフォルダを新規作成
            if (this.UpdateFiles == null)
            {
                string[] tempUpdateFiles = new string[0];
                this.UpdateFilesCore = tempUpdateFiles;
                this.UpdateFiles = tempUpdateFiles;
            }
        }

        /// <summary>
        /// Must be called on the thread that acquired the mutex, or ReleaseMutex throws.
        /// </summary>
        private void ReleaseMyMutex()
        {
            // The null check lets Dispose run more than once without a second ReleaseMutex.
            if (m_myMutex != null)
            {
                m_myMutex.ReleaseMutex();
                // Close follows the release so that the handle is freed only after ownership is
                // given up; clearing the field then marks the instance as released.
                m_myMutex.Close();
                m_myMutex = null;
            }
        }

        #region アプリケーションフィールド
        /// <summary>
        /// The four list fields are the working copies that every list method reads and replaces.
        /// They reach the registry only through Save, or the constructor's default writes, via the
        /// matching *Core setter.
        /// </summary>
        private string[] m_imageFolders;
        /// <summary>
        /// アプリケーションで使用する画像フォルダの格納変数
        /// </summary>
        public string[] ImageFolders
        {
            get { return m_imageFolders; }
            set { m_imageFolders = value; }
        }

        private string[] m_ignoreFolders;
        /// <summary>
        /// アプリケーションで除外する画像フォルダの格納変数
        /// </summary>
        public string[] IgnoreFolders
        {
            get { return m_ignoreFolders; }
            set { m_ignoreFolders = value; }
        }

        private string[] m_newFolders;
        /// <summary>
        /// 新着表示する画像フォルダの格納変数
        /// </summary>
        public string[] NewFolders
        {
            get { return m_newFolders; }
            set { m_newFolders = value; }
        }

        private string[] m_updateFiles;
        /// <summary>
        /// 更新日の異なったファイルの格納変数
        /// </summary>
        public string[] UpdateFiles
        {
            get { return m_updateFiles; }
            set { m_updateFiles = value; }
        }

        #endregion

        #region ユーザ設定
        /// <summary>
        /// 直近に新着記録をつけた日付
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1/1/1")]
        public DateTime NewFolderAddedDateTime
        {
            // Each indexer access goes through the settings base, which uses
            // RegistrySettingsProvider for storage. The cast expects the stored value to already
            // be a DateTime.
            get { return (DateTime)this["NewFolderAddedDateTime"]; }
            set { this["NewFolderAddedDateTime"] = value; }
        }
        /// <summary>
        /// 直近に更新日チェックをした日付
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("1/1/1")]
        public DateTime UpdateFileAddedDateTime
        {
            get { return (DateTime)this["UpdateFileAddedDateTime"]; }
            set { this["UpdateFileAddedDateTime"] = value; }
        }

        /// <summary>
        /// 顔キャッシュ化&人物ウィンドウの表示を有効にするかどうか
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("true")]
        public bool ImportFace
        {
            get { return (bool)this["ImportFace"]; }
            set { this["ImportFace"] = value; }
        }

        /// <summary>
        /// 人物の代表画像をウィンドウ内に表示するかどうかのフラグ
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("true")]
        public bool PersonWindowView
        {
            get { return (bool)this["PersonWindowView"]; }
            set { this["PersonWindowView"] = value; }
        }

        /// <summary>
        /// サムネイル作成サイズを記録しておく用のフィールド 初期値：240x180
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("240,180")]
        public Size ThumbnailSize
        {
            get { return (Size)this["ThumbnailSize"]; }
            set { this["ThumbnailSize"] = value; }
        }

        /// <summary>
        /// プレビューウィンドウの顔表示のオンオフフラグ
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("true")]
        public bool PreviewWindowViewFaceFrame
        {
            get { return (bool)this["PreviewWindowViewFaceFrame"]; }
            set { this["PreviewWindowViewFaceFrame"] = value; }
        }

        /// <summary>
        /// 画像回転機能を使うかどうか
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("true")]
        public bool AutoRotate
        {
            get { return (bool)this["AutoRotate"]; }
            set { this["AutoRotate"] = value; }
        }

        /// <summary>
        /// フォルダ更新日適用のチェック有効/無効フラグ追加
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("false")]
        public bool FolderUpdateTimeEnabled
        {
            get { return (bool)this["FolderUpdateTimeEnabled"]; }
            set { this["FolderUpdateTimeEnabled"] = value; }
        }
        #endregion

        #region アプリケーション外部提供プロパティ

        /// <summary>
        /// ファイルアクセスのための Mutex の障害名を取得する
        /// </summary>
        public static string PhotoApplicationAccessingMutexName
        {
            get
            {
                return PhotoApplicationSettings.s_photoApplicationAccessingMutexName;
            }
        }

        #endregion


        #region アプリケーション外部提供メソッド

        /// <summary>
        /// 対象フォルダを検索対象フォルダ一覧に追加する
        /// </summary>
        /// <param name="addFolder">パス名</param>
        /// <returns></returns>
        public bool AddImageFolders(string addFolder)
        {
            // The separator is used for the parent and child prefix tests below.
            string separatorString = Path.DirectorySeparatorChar.ToString();

            // ImageFolders must be non-null here, as it is after the constructor or Reset; foreach
            // over a null array would throw.
            string[] registeredFolders = this.ImageFolders;

            foreach (string registeredFolder in registeredFolders)
            {
                // Matching ignores case under the current UI culture. An exact match returns true
                // and leaves the list unchanged.
                if (string.Compare(addFolder, registeredFolder, true, CultureInfo.CurrentUICulture) == 0)
                {
                    // 同じフォルダが登録済み
                    return true;
                }

                // The separator is appended so that "C:\Photo" is not taken for a parent of
                // "C:\Photos".
                if (addFolder.StartsWith(registeredFolder + separatorString, true, CultureInfo.CurrentUICulture) == true)
                {
                    // 親フォルダが登録済み
                    return true;
                }
            }

            // The registered folders are copied into a List so entries can be removed and appended
            // before the array is rebuilt.
            List<string> currentFolders = new List<string>();
            {
                for (int index = 0; index < registeredFolders.Length; index++)
                {
                    currentFolders.Add(registeredFolders[index]);
                }
            }

            // Example: adding "C:\A" gives the prefix "C:\A\", which matches "C:\A\B" but not
            // "C:\AB".
            string childFolderStartString = addFolder + separatorString;
            if (currentFolders.Count > 0)
            {
                // Walks backwards so RemoveAt does not shift entries that are still to be checked.
                for (int index = currentFolders.Count - 1; index >= 0; index--)
                {
                    if (currentFolders[index].StartsWith(childFolderStartString, true, CultureInfo.CurrentUICulture) == true)
                    {
                        // フォルダ追加要求に含まれるフォルダを削除
                        currentFolders.RemoveAt(index);                        
                    }
                }
            } // if

            // Example: with "C:\A\B" registered, adding "C:\A" removes "C:\A\B" and leaves
            // ["C:\A"].
            currentFolders.Add(addFolder);

            
            // Only the in-memory array is replaced; the registry value keeps its old contents
            // until Save or the ImageFoldersCore setter runs.
            this.ImageFolders = currentFolders.ToArray();
            // Every path through this method returns true, whether the folder was added, already
            // present, or covered by a parent.
            return true;
        }

        /// <summary>
        /// 対象フォルダを新着検索対象フォルダ一覧に追加する
        /// </summary>
        /// <param name="addFolder">パス名</param>
        /// <returns></returns>
        public bool AddNewFolders(string addFolder)
        {
            // No duplicate check is made, so the same path can be appended more than once;
            // CleanUpToUniqueNewFolders removes repeats later.
            string[] registeredFolders = this.NewFolders;

            //追加対象のフォルダを作成する
            List<string> currentFolders = new List<string>();
            {
                for (int index = 0; index < registeredFolders.Length; index++)
                {
                    currentFolders.Add(registeredFolders[index]);
                }
            }
            currentFolders.Add(addFolder);

            this.NewFolders = currentFolders.ToArray();
            // The timestamp is set in memory through the provider-backed property and is persisted
            // with the next Save.
            NewFolderAddedDateTime = DateTime.Now;

            return true;
        }
        /// <summary>
        /// 新着フォルダ対象フォルダ一覧から対象フォルダを削除する
        /// </summary>
        /// <param name="delFolder">パス名</param>
        /// <returns></returns>
        public bool RemoveNewFolders(string delFolder)
        {
            string[] registeredFolders = this.NewFolders;

            //削除対象のフォルダ以外を新着検索用に作りなおす
            List<string> currentFolders = new List<string>();
            {
                for (int index = 0; index < registeredFolders.Length; index++)
                {
                    // Every case-insensitive match is dropped, not just the first. A path that is
                    // not present leaves the list unchanged and still returns true.
                    if (string.Compare(delFolder, registeredFolders[index], true, CultureInfo.CurrentUICulture) == 0)
                    {
                        // 削除するものなので加えない
                    }
                    else
                    {
                        currentFolders.Add(registeredFolders[index]);
                    }
                }
            }
            this.NewFolders = currentFolders.ToArray();

            return true;
        }

        /// <summary>
        /// 新着フォルダ対象フォルダ内に重複があれば削除する。
        /// </summary>
        public void CleanUpToUniqueNewFolders()
        {
            // Example: ["C:\A", "c:\a", "C:\B"] becomes ["C:\A", "C:\B"]; the first spelling seen
            // is the one kept.
            string[] registeredFolders = this.NewFolders;

            //重複しているフォルダ以外を新着検索用に作りなおす
            List<string> currentFolders = new List<string>();
            for (int index = 0; index < registeredFolders.Length; index++)
            {
                string folderA = registeredFolders[index];
                bool isDuplicated = false;
                // Each entry is compared against the entries already kept, so the work grows with
                // the square of the list length.
                foreach (string folderB in currentFolders)
                {
                    // 重複チェック
                    if (string.Compare(folderA, folderB, true, CultureInfo.CurrentUICulture) == 0)
                    {
                        isDuplicated = true; // 重複したので登録してはいけない
                        break;
                    }
                }

                if (isDuplicated == false)
                {
                    // 重複してなかったので登録
                    currentFolders.Add(folderA);
                }
            }

            this.NewFolders = currentFolders.ToArray();
            // Unlike the other list methods, this one persists at once, writing all four lists and
            // the user settings.
            this.Save();
        }

        /// <summary>
        /// 対象ファイルを検更新ファイル対象フォルダ一覧に追加する
        /// </summary>
        /// <param name="addFile">パス名</param>
        /// <returns></returns>
        public bool AddUpdateFile(string addFile)
        {
            // Appends like AddNewFolders, with no duplicate check; the result becomes the new
            // UpdateFiles array.
            string[] registeredFolders = this.UpdateFiles;

            //追加対象のフォルダを作成する
            List<string> currentFolders = new List<string>();
            {
                for (int index = 0; index < registeredFolders.Length; index++)
                {
                    currentFolders.Add(registeredFolders[index]);
                }
            }
            currentFolders.Add(addFile);

            this.UpdateFiles = currentFolders.ToArray();
            // The timestamp is recorded in memory and reaches storage with the next Save.
            UpdateFileAddedDateTime = DateTime.Now;

            return true;
        }
        /// <summary>
        /// 更新ファイル対象ファイル一覧から対象ファイルを削除する
        /// </summary>
        /// <param name="delFile">パス名</param>
        /// <returns></returns>
        public bool RemoveUpdateFile(string delFile)
        {
            string[] registeredFolders = this.UpdateFiles;

            //削除対象のフォルダ以外を新着検索用に作りなおす
            List<string> currentFolders = new List<string>();
            {
                for (int index = 0; index < registeredFolders.Length; index++)
                {
                    // Every case-insensitive match is removed; the method returns true even when
                    // nothing matched.
                    if (string.Compare(delFile, registeredFolders[index], true, CultureInfo.CurrentUICulture) == 0)
                    {
                        // 削除するものなので、保持に含めない
                    }
                    else
                    {
                        currentFolders.Add(registeredFolders[index]);
                    }
                }
            }
            this.UpdateFiles = currentFolders.ToArray();

            return true;
        }

        /// <summary>
        /// 変更をアプリケーション設定プロバイダに保存する Save メソッド
        /// </summary>
        public override void Save()
        {
            // Lists go to the registry before base.Save so that both kinds of settings are written
            // in the same call.
            this.ImageFoldersCore = this.ImageFolders;
            this.IgnoreFoldersCore = this.IgnoreFolders;
            this.NewFoldersCore = this.NewFolders;
            this.UpdateFilesCore = this.UpdateFiles;
            // base.Save runs after the lists are written, so a failure in the provider leaves the
            // registry lists already updated.
            base.Save();
        }

        /// <summary>
        /// 各種フォルダやファイルのパスをインストール時の初期値に戻す
        /// </summary>
        /// <returns>void</returns>
        public void Reset()
        {

            //追加対象のフォルダを作成する
            this.ImageFolders = new string[1];
            // The lists change only in memory here; Save must follow to write them to the
            // registry. Calls made through an ApplicationSettingsBase reference reach the base
            // Reset instead of this method.
            this.ImageFolders[0] = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

            MyPhotoManager myPhotoManager = new MyPhotoManager();
            if (myPhotoManager.Installed == true)
            {
                foreach (string myPhotoPath in myPhotoManager.SaveFolderList)
                {
                    // Each MyPhoto folder is merged by the same nesting rules as in the
                    // constructor, acting only on the new in-memory list.
                    this.AddImageFolders(myPhotoPath);
                }
            }



            this.IgnoreFolders = new string[1];
            this.IgnoreFolders[0] = PhotoResources.GetString("EizoukanOriginalFolderName");

            this.NewFolders = new string[0];

            this.UpdateFiles = new string[0];

            // Resets only the provider-backed user settings to their defaults.
            base.Reset();
        }

        /// <summary>
        /// アプリケーション設定プロバイダから値をリロードするReload メソッド
        /// </summary>
        public void Reload()
        {
            // Unsaved list changes are replaced by the registry contents. No defaults are
            // reapplied here, so ImageFolders or IgnoreFolders can become null if their values are
            // missing. A base-typed reference calls base.Reload only.
            this.ImageFolders = this.ImageFoldersCore;
            this.IgnoreFolders = this.IgnoreFoldersCore;
            this.NewFolders = this.NewFoldersCore;
            this.UpdateFiles = this.UpdateFilesCore;
            
            base.Reload();
        }

        #endregion

        #region アプリケーションプロパティの実装

        /// <summary>
        /// フォルダ一覧の、レジストリから取得・設定処理
        /// </summary>
        private string[] ImageFoldersCore
        {
            get
            {
                // The getter opens or creates the key, reads the named value and closes the key.
                // It returns null when the key cannot be opened or the value is absent.
                RegistryKey registryKey;
                string registryKeyString;
                string registryNameString;

                this.GetImageFolderRegistryEntry(out registryKeyString, out registryNameString);

                registryKey = RegistoryOpen(ref registryKeyString, ref registryNameString);
                if (registryKey == null)
                {
                    return null;
                }

                // RegistoryOpen has already deleted any value that is not a MultiString, so
                // GetValue yields either a string[] or null and the cast does not throw.
                string[] imageFolders = (string[])registryKey.GetValue(registryNameString);
                registryKey.Close();
               
                return imageFolders;
            }
            set
            {
                // A null list is stored as an empty multi-string value, so the next read sees
                // "empty" rather than "missing".
                if (value == null)
                {
                    value = new string[0];
                }

                RegistryKey registryKey;
                string registryKeyString;
                string registryNameString;

                this.GetImageFolderRegistryEntry(out registryKeyString, out registryNameString);

                registryKey = RegistoryOpen(ref registryKeyString, ref registryNameString);
                if (registryKey != null)
                {
                    // Passing a string[] makes SetValue store the value as a MultiString, which is
                    // the kind RegistoryOpen keeps.
                    registryKey.SetValue(registryNameString, value);
                    registryKey.Close();
                }

                // When the key cannot be opened, the write is skipped with no error reported to
                // the caller.
                return;
            }
        }

        /// <summary>
        /// 除外フォルダ一覧の、レジストリから取得・設定処理
        /// </summary>
        private string[] IgnoreFoldersCore
        {
            get
            {
                RegistryKey registryKey;
                string registryKeyString;
                string registryNameString;

                this.GetIgnoreFolderRegistryEntry(out registryKeyString, out registryNameString);

                registryKey = RegistoryOpen(ref registryKeyString, ref registryNameString);
                if (registryKey == null)
                {
                    return null;
                }

                // The same read path as ImageFoldersCore, against the "IgnoreFolders" value; a
                // missing key gives null.
                string[] imageFolders = (string[])registryKey.GetValue(registryNameString);
                registryKey.Close();

                return imageFolders;
            }
            set
            {
                if (value == null)
                {
                    value = new string[0];
                }

                RegistryKey registryKey;
                string registryKeyString;
                string registryNameString;

                this.GetIgnoreFolderRegistryEntry(out registryKeyString, out registryNameString);

                registryKey = RegistoryOpen(ref registryKeyString, ref registryNameString);
                if (registryKey != null)
                {
                    registryKey.SetValue(registryNameString, value);
                    registryKey.Close();
                }

                return;
            }
        }

        /// <summary>
        /// 新規フォルダ一覧の、レジストリから取得・設定処理
        /// </summary>
        private string[] NewFoldersCore
        {
            get
            {
                RegistryKey registryKey;
                string registryKeyString;
                string registryNameString;

                this.GetNewFolderRegistryEntry(out registryKeyString, out registryNameString);

                registryKey = RegistoryOpen(ref registryKeyString, ref registryNameString);
                if (registryKey == null)
                {
                    // Unlike the image and ignore getters, a key that cannot be opened yields an
                    // empty array. A missing value still reads back as null from GetValue.
                    return new string[0];
                }

                string[] imageFolders = (string[])registryKey.GetValue(registryNameString);
                registryKey.Close();

                return imageFolders;
            }
            set
            {
                if (value == null)
                {
                    value = new string[0];
                }

                RegistryKey registryKey;
                string registryKeyString;
                string registryNameString;

                this.GetNewFolderRegistryEntry(out registryKeyString, out registryNameString);

                registryKey = RegistoryOpen(ref registryKeyString, ref registryNameString);
                if (registryKey != null)
                {
                    registryKey.SetValue(registryNameString, value);
                    registryKey.Close();
                }

                return;
            }
        }

        /// <summary>
        /// 更新ファイル一覧の、レジストリから取得・設定処理
        /// </summary>
        private string[] UpdateFilesCore
        {
            get
            {
                RegistryKey registryKey;
                string registryKeyString;
                string registryNameString;

                this.GetUpdateFilesRegistryEntry(out registryKeyString, out registryNameString);

                registryKey = RegistoryOpen(ref registryKeyString, ref registryNameString);
                if (registryKey == null)
                {
                    // The same as NewFoldersCore: an empty array when the key cannot be opened,
                    // and null when only the value is missing.
                    return new string[0];
                }

                string[] imageFolders = (string[])registryKey.GetValue(registryNameString);
                registryKey.Close();

                return imageFolders;
            }
            set
            {
                if (value == null)
                {
                    value = new string[0];
                }

                RegistryKey registryKey;
                string registryKeyString;
                string registryNameString;

                this.GetUpdateFilesRegistryEntry(out registryKeyString, out registryNameString);

                registryKey = RegistoryOpen(ref registryKeyString, ref registryNameString);
                if (registryKey != null)
                {
                    registryKey.SetValue(registryNameString, value);
                    registryKey.Close();
                }

                return;
            }
        }

        /// <summary>
        /// レジストリを開く共通処理
        /// </summary>
        /// <param name="keyString"></param>
        /// <param name="nameString"></param>
        /// <returns></returns>
        RegistryKey RegistoryOpen(ref string keyString, ref string nameString)
        {
            // CreateSubKey opens the key, or creates it when it is missing, under HKCU.
            RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(keyString);
            // A null key makes every *Core getter and setter skip its registry access.
            if (registryKey == null)
            {
                return null;
            }

            try
            {
                // A value of any other kind is deleted so that the later string[] cast and the
                // SetValue both work with a MultiString.
                RegistryValueKind registryValueKind = registryKey.GetValueKind(nameString);
                // A missing value leads GetValueKind to throw IOException, which the catch below
                // absorbs, so a first run reaches the return with no value deleted.
                if (registryValueKind != RegistryValueKind.MultiString)
                {
                    // Mono reports a missing value as Unknown instead of throwing IOException.
                    registryKey.DeleteValue(nameString, false);
                }
            }
            catch (IOException)
            {
                // 見つからなかった(新規作成)
                // 何もしない
            }

            // The caller owns the returned key and must close it.
            return registryKey;
        }

        /// <summary>
        /// フォルダ一覧のレジストリ情報を取得する
        /// </summary>
        /// <param name="keyString"></param>
        /// <param name="nameString"></param>
        void GetImageFolderRegistryEntry(out string keyString, out string nameString)
        {
            // All four lists share this key and differ only by value name, so a single
            // CreateSubKey covers every list.
            keyString = @"Software\Pelvitia\3DMediaSurfing\PhotoSettings";
            nameString = "ImageFolders";
            return;
        }
        /// <summary>
        /// 除外フォルダ一覧のレジストリ情報を取得する
        /// </summary>
        /// <param name="keyString"></param>
        /// <param name="nameString"></param>
        void GetIgnoreFolderRegistryEntry(out string keyString, out string nameString)
        {
            keyString = @"Software\Pelvitia\3DMediaSurfing\PhotoSettings";
            nameString = "IgnoreFolders";

            return;
        }
        /// <summary>
        /// 新着ファイルフォルダファイル一覧のレジストリ情報を取得する
        /// </summary>
        /// <param name="keyString"></param>
        /// <param name="nameString"></param>
        void GetNewFolderRegistryEntry(out string keyString, out string nameString)
        {
            keyString = @"Software\Pelvitia\3DMediaSurfing\PhotoSettings";
            nameString = "NewFolders";

            return;
        }
        /// <summary>
        /// 更新ファイル一覧のレジストリ情報を取得する
        /// </summary>
        /// <param name="keyString"></param>
        /// <param name="nameString"></param>
        void GetUpdateFilesRegistryEntry(out string keyString, out string nameString)
        {
            keyString = @"Software\Pelvitia\3DMediaSurfing\PhotoSettings";
            nameString = "UpdateFiles";

            return;
        }

        #endregion
        /// <summary>
        /// When disposing is false the mutex is left untouched, since ReleaseMutex would have to
        /// run on the thread that acquired it.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Called only on the explicit Dispose path.
                this.ReleaseMyMutex();
            }
        }
        /// <summary>
        /// Disposing releases the cross-process mutex taken in the constructor, so other instances
        /// can continue.
        /// </summary>
        public void Dispose()
        {
            //接言語の呼び内でのスレッド間の排他制御mutexを放棄する
            this.Dispose(true);
            //デストラクタはすでにdisposeで解放しているので呼び出さない
            GC.SuppressFinalize(this);
        }
    }
}
