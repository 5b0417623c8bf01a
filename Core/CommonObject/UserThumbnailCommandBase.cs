/*
 * Provides shared state checks and data-file access for commands that work on a per-user thumbnail
 * table, kept as an XML file under the local application data folder. CanExecute and Permitted
 * each rerun UpdateState, which probes that file. When the file is missing, UpdateState creates
 * the folder and an empty file, so reading either property can write to disk.
 * GetLoadedUserCustomizedDataManager reads the same file into a new manager when it exists.
 * Subclasses call SetSupportedTypes to choose which media objects IsSupportedObjectType accepts.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    /// <summary>
    /// ユーザーサムネイルコマンドのベースクラスを表します。
    /// </summary>
    public abstract class UserThumbnailCommandBase : CommonComponents.CommandBase
    {
        #region Constructors and Destructor

        /// <summary>
        /// 初期化器を指定して、<see cref="UserThumbnailCommandBase"/> クラスの新しいインスタンスを作成します。
        /// </summary>
        /// <param name="container">
        /// 初期化器。
        /// </param>
        public UserThumbnailCommandBase(IContainer container)
        {
            // Registering adds this command to the caller's container. A null container throws
            // NullReferenceException here, before InitializeComponent runs.
            container.Add(this);
            this.InitializeComponent();
        }

        /// <summary>
        /// <see cref="UserThumbnailCommandBase"/> クラスの新しいインスタンスを作成します。
        /// </summary>
        public UserThumbnailCommandBase()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Constants

        /// <summary>
        /// ユーザーデータテーブルファイルのパスを取得します。
        /// </summary>
        private static readonly String s_userDataTableFilePath = Path.Combine("Pelvitia", "3DMediaSurfing");
        
        /// <summary>
        /// ユーザーデータテーブルファイルの名前を取得します。
        /// </summary>
        private static readonly String s_userDataTableFileName = "UserThumbnailImageTable.xml";

        #endregion

        #region Fields and Properties

        /// <summary>
        /// 必要なデザイナ変数を取得または設定します。
        /// </summary>
        private Container components;
        
        /// <summary>
        /// 許可状態に関するフラグを表します。
        /// </summary>
        private Boolean m_permitted;
        
        /// <summary>
        /// コマンドの実行可能性を示すフラグを表します。
        /// </summary>
        private Boolean m_canExecute;
        
        /// <summary>
        /// 対応するオブジェクトのタイプの配列を表します。
        /// </summary>
        private Type[] m_supportedTypes;
        

        /// <summary>
        /// インストール状態を示すフラグの値を取得します。
        /// </summary>
        /// <value>
        /// <c>true</c> の場合は、コマンドが現在自体が使用可能の状態にあることを示します。
        /// <c>false</c> の場合は、コマンドが現在自体が使用不可の状態にあることを示します。
        /// </value>
        public override Boolean Installed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                // This only tests whether a manager instance can be created and does not look at
                // the data file.
                if (UserCustomizedDataManager.CreateInstance() == null)
                {
                    result = false;
                }
                else
                {
                    result = true;
                }
                return result;
            }
        }

        /// <summary>
        /// 許可状態を示すフラグの値を取得します。
        /// </summary>
        /// <remarks>
        /// CanExecuteプロパティがfalseを返却する場合において、
        /// <c>true</c> の場合は権限不足によることであることを示します。
        /// <c>false</c> の場合はそれ以外の理由によることを示します。
        /// なお、このプロパティから返却される値はCanExecuteプロパティの実装から動的に決定されます。
        /// </remarks>
        /// <value>
        /// <c>true</c> の場合はコマンドの権限がオブジェクトに与えられていることを示します。
        /// <c>false</c> の場合はコマンドの権限がオブジェクトに与えられていないことを示します。
        /// </value>
        public override Boolean Permitted
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get 
            {
                // State is recomputed on every read rather than cached, so the result follows the
                // current file system and may create the file.
                this.UpdateState();
                return m_permitted;
            }
        }

        /// <summary>
        /// 実行可能性を示すフラグの値を取得します。
        /// </summary>
        /// <value>
        /// <c>true</c> の場合は、コマンドが現在実行可能な状態にあることを示します。
        /// <c>false</c> の場合は、コマンドが現在実行不可の状態にあることを示します。
        /// </value>
        public override Boolean CanExecute
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get 
            {
                this.UpdateState();
                return m_canExecute;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// 指定したオブジェクトに作用する機能が関連付けられているかどうかを判定します。
        /// </summary>
        /// <param name="target">
        /// 判定するオブジェクト。
        /// </param>
        /// <returns>
        /// <c>true</c> の場合は指定したオブジェクトに作用する機能が関連付けられていることを示します。
        /// <c>false</c> の場合は指定したオブジェクトに作用する機能が関連付けられていないことを示します。
        /// </returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public override Boolean IsSupportedObjectType(MediaObjectBase target)
        {
            // With no types set, no object is supported.
            Type[] supportedTypes = this.m_supportedTypes;
            if (supportedTypes == null)
            {
                return false;
            }
            for (int i = 0; i < this.m_supportedTypes.Length; i++)
            {
                // IsAssignableFrom also accepts subclasses of a listed type, so listing a base
                // type covers its derived media types. Once types are set, target must not be null
                // here.
                if (this.m_supportedTypes[i].IsAssignableFrom(target.GetType()))
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// 対応するオブジェクトタイプの配列を指定します。
        /// </summary>
        /// <param name="supportedTypes">
        /// 対応するオブジェクトタイプ。
        /// </param>
        public void SetSupportedTypes(Type[] supportedTypes) { m_supportedTypes = supportedTypes; }

        /// <summary>
        /// ユーザーデータテーブルファイルを読み込んだユーザーデータマネージャを取得します。
        /// </summary>
        /// <returns>
        /// ユーザーデータマネージャ。
        /// </returns>
        public UserCustomizedDataManager GetLoadedUserCustomizedDataManager()
        {
            UserCustomizedDataManager userDataManager = UserCustomizedDataManager.CreateInstance();
            // Without the file, the newly created manager is returned without loading anything.
            if (File.Exists(CreateUserDataFilePath()))
            {
                // Starting from Stream.Null lets the finally block call Close even when OpenRead
                // itself throws.
                Stream inputStream = Stream.Null;
                try
                {
                    inputStream = File.OpenRead(UserThumbnailCommandBase.CreateUserDataFilePath());
                    // An InvalidOperationException from Load is swallowed and the manager is
                    // returned as it stands. Other exceptions propagate after the stream is
                    // closed. An empty file left by UpdateState also reaches Load on this path.
                    userDataManager.Load(inputStream);
                }
                catch (InvalidOperationException)
                {
                }
                finally
                {
                    inputStream.Close();
                }
            }
            return userDataManager;
        }

        /// <summary>
        /// ユーザーデータテーブルファイルのファイルパスを生成して取得します。
        /// </summary>
        /// <returns>
        /// ユーザーデータテーブルファイルのファイルパス。
        /// </returns>
        public static String CreateUserDataFilePath()
        {
            // The path is rebuilt on each call from the current local application data folder, two
            // fixed subfolder names and the table file name.
            return Path.Combine(CreateUserDataDirectoryPath(), s_userDataTableFileName);
        }

        /// <summary>
        /// ユーザーデータテーブルファイルのディレクトリパスを生成して取得します。
        /// </summary>
        /// <returns>
        /// ユーザーデータテーブルファイルのディレクトリパス。
        /// </returns>
        public static String CreateUserDataDirectoryPath()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), s_userDataTableFilePath);
        }

        /// <summary>
        /// 使用されているすべてのリソースを開放します。
        /// </summary>
        private void DisposeComponents() 
        { 
            Container container = this.components; 
            if (container != null)
            {
                container.Dispose();
            }
        }

        /// <summary>
        /// ユーザーデータテーブルファイルを含むディレクトリを作成します。
        /// </summary>
        protected void CreateDataTableDirectory()
        {
            String dataTableDirPath = CreateUserDataDirectoryPath();
            // Directory.CreateDirectory also creates any missing parent folders of the path.
            if (!Directory.Exists(dataTableDirPath))
            {
                Directory.CreateDirectory(dataTableDirPath);
            }
        }
        
        /// <summary>
        /// デザイナサポートに必要なメソッドです。
        /// このメソッドの内容をコードエディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        
        /// <summary>
        /// 状態を内部情報に反映させる。
        /// </summary>
        private void UpdateState()
        {
            // Both flags start false, so every branch below that does not set them leaves the
            // command disabled.
            this.m_permitted = false;
            this.m_canExecute = false;
            string filePath = CreateUserDataFilePath();
            if (filePath.Length == 0)
            {
                this.m_canExecute = false;
            }
            else if (!File.Exists(filePath))
            {
                // A missing file is treated as a first run: the folder and an empty file are
                // created. On success both flags are set, and the next call takes the file-exists
                // branch.
                try
                {
                    this.CreateDataTableDirectory();
                    FileStream file = File.Create(filePath);
                    // Permitted is set before Close. An IOException thrown by Close would
                    // therefore leave Permitted true and CanExecute false.
                    this.m_permitted = true;
                    file.Close();
                    this.m_canExecute = true;
                }
                catch (UnauthorizedAccessException)
                {
                    // Apart from that Close case, each of these catches leaves both flags false,
                    // as set by the reset above.
                    this.m_permitted = false;
                }
                catch (IOException)
                {
                    this.m_canExecute = false;
                }
                catch (NotSupportedException)
                {
                    this.m_canExecute = false;
                }
            }
            else
            {
                // An existing file is accepted without testing whether it can be opened or
                // written.
                this.m_permitted = true;
                this.m_canExecute = true;
            }
        }

        /// <summary>
        /// The dispose.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // The finally makes the base disposal run even if disposing the container
                    // throws.
                    DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // With disposing false, only the base class is notified and the private container
                // is left alone.
                base.Dispose(false);
            }
        }

        #endregion
    }
}
