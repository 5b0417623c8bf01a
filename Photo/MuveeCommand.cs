namespace Com.Pelvitia.PC.MediaSurfing2.Photo {
	using System;
	using System.Diagnostics;
	using System.ComponentModel;
	using System.IO;
	using Com.Pelvitia.PC.MediaSurfing.Collaborators.Muvee;
	using Com.Pelvitia.PC.MediaSurfing2.Core;
	using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
	using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

	/// <summary>
	/// 指定された写真をmuveeModuleに読み込み、
	/// muveeファイルを作成するコマンドです。
	/// </summary>
	public sealed class MuveeCommand : CommandBase {
		#region TYPE INITIALIZER

		#endregion

		#region CONSTRUCTORS

		/// <summary>
		/// <see cref="MuveeCommand"/> クラスのインスタンスを生成します。
		/// </summary>
		/// <param name="container">このコマンドを追加する <see cref="IContainer"/>。
		/// </param>
		public MuveeCommand( IContainer container ) {
			// Flag stays false if Add or InitializeMyMembers throws, so the finally block can
			// release what was already built.
			bool isCompleted = false;
			try {
				// コマンドが必要とする、ウィンドウ以外のコンポーネントを所属させるコンテナ。
				container.Add( this );

				this.InitializeMyMembers();
				isCompleted = true;
			}
			finally {
				// Partial construction is undone through the base dispose only; this class's
				// Dispose override is not called here.
				if( !isCompleted ) {
					// 引数 true は、関連付けられているコンポーネントが管理する
					// すべてのリソースを破棄することを意味します。
					base.Dispose( true );
				}
			}
		}

		/// <summary>
		/// <see cref="MuveeCommand"/> クラスのインスタンスを生成します。
		/// </summary>
		public MuveeCommand() {
			// Same guard as the container overload, without registering in any container.
			bool isCompleted = false;
			try {
				this.InitializeMyMembers();
				isCompleted = true;
			}
			finally {
				if( !isCompleted ) {
					// 引数 true は、関連付けられているコンポーネントが管理する
					// すべてのリソースを破棄することを意味します。
					base.Dispose( true );
				}
			}
		}

		/// <summary>
		/// Called only from Dispose(true); disposes the container first, then the launcher.
		/// </summary>
		private void DisposeContainer() {
			// コマンドが必要とする、ウィンドウ以外のコンポーネントを所属させるコンテナ。
			if( this.components != null ) {
				this.components.Dispose();
				this.components = null;
			}

			this.DisposeMyMembers();
		}

		#endregion

		#region PUBLIC METHODS

		#endregion

		#region PROTECTED METHODS

		#endregion

		#region PRIVATE METHODS

		/// <summary>
		/// muvee 機能を起動するコマンドの初期化処理。
		/// </summary>
		private void InitializeComponent() {
		}
		#endregion

		#region PROPERTIES

		/// <summary>
		/// 利用者のコンピュータ上にこのコンポーネントが必要とするアプリケーションが
		/// インストールされていれば true、それ以外なら false を返します。
		/// </summary>
		/// <value>
		/// <c>true</c> if installed; otherwise, <c>false</c>.
		/// </value>
		public sealed override bool Installed {
			get { return this.m_launcher.Installed; }
		}

		/// <summary>
		/// このコンポーネントを利用者のコンピュータ上で動作させることが許されていれば
		/// true、それ以外なら false を返します (アクセス権限があるかどうかには拠りません)。
		/// </summary>
		/// <value>
		/// <c>true</c> if permitted; otherwise, <c>false</c>.
		/// </value>
		public sealed override bool Permitted {
			// Permitted and CanExecute both report only whether the launcher reports the module as
			// installed.
			get { return this.m_launcher.Installed; }
		}

		/// <summary>
		/// このコンポーネントを利用者のコンピュータ上で正常に起動できる可能性が
		/// あれば true、それ以外なら false を返します。
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance can execute; otherwise, <c>false</c>.
		/// </value>
		public sealed override bool CanExecute {
			get { return this.m_launcher.Installed; }
		}

		/// <summary>
		/// このコンポーネントで扱えるファイルなら true、それ以外なら false を返します。
		/// 王冠が付いてる等で拡張子は同じだけどキラキラ画像などの場合、
		/// 具象クラスの側で拒否する必要がある可能性があります。
		/// </summary>
		/// <param name="target">判定対象のオブジェクト(ドキュメント、楽曲、写真、動画の自オブジェクト)。</param>
		/// <returns>
		/// <c>true</c> if [is supported object type] [the specified target]; otherwise, <c>false</c>.
		/// </returns>
		public sealed override bool IsSupportedObjectType( MediaObjectBase target ) {
			// Non-photo media, including null, is rejected before PathText is read.
			if( !( target is PhotoObject ) ) {
				return false;
			}

			return FileUtility.IsLocal( target.PathText );
		}
		#endregion

		#region Windows Form Designer

		#endregion

		#region CREATE AND DESTROY THE OBJECT

		/// <summary>
		/// このコンポーネント上で実際に行うコマンド処理を実装する。
		/// </summary>
		/// <param name="targets">操作対象ファイル一群。</param>
		protected sealed override void ExecuteCommand( CommandTargets targets ) {
			// The load result is compared with true; any other result takes the load-failure
			// branch.
			bool result = true;
			try {
				if( m_launcher.MV_LoadLibrary() == result ) {
					// The foreach cast throws InvalidCastException for a non-PhotoObject target;
					// only the two exception types below are caught.
					foreach( PhotoObject photoInfo in targets.SelectedTargets ) {
						string aContentPath = photoInfo.PhotoInfo.Path;
						// Empty paths and files missing on disk are skipped without any message,
						// so the launch can proceed with fewer images or none.
						if( !string.IsNullOrEmpty( aContentPath ) && File.Exists( aContentPath ) ) {
							m_launcher.MV_AddImageFile( aContentPath );
						}
					}
					// The library is freed right after launch, before the result is checked, so
					// every branch below runs with it already unloaded.
					int muveeResult = m_launcher.MV_Launch();
					m_launcher.MV_FreeLibrary();

					// Only 0 counts as started; -100 has its own message and any other value falls
					// to the generic launch failure.
					if( muveeResult == 0 ) {//0:成功終了
						OnExecutionStarted( new CommandEventArgs( this ) );
					}
					else if( muveeResult == -100 ) {//-100:mvnxファイル名の取得に失敗
						OnExecutionErrorOccurred( new CommandEventArgs( this,
							PhotoResources.GetString( "MuveeCommand.CannotMakeMvnxFileName" ) ) );
					}
					else {//それ以外:起動失敗
						OnExecutionErrorOccurred( new CommandEventArgs( this,
							PhotoResources.GetString( "MuveeCommand.CannotExecuteMuvee" ) ) );
					}
				}
				else {//LoadLibrary失敗
					OnExecutionErrorOccurred( new CommandEventArgs( this,
						PhotoResources.GetString( "MuveeCommand.CannotLoadMuveeModule" ) ) );
				}
			}
			catch( InvalidOperationException ) {
				// If an exception is thrown between load and launch, MV_FreeLibrary is skipped in
				// this method.
				this.OnExecutionErrorOccurred( new CommandEventArgs( this,
					PhotoResources.GetString( "CommandMuvee.ExecutionFailedMessage" ) ) );
			}
			catch( Win32Exception ) {
				this.OnExecutionErrorOccurred( new CommandEventArgs( this,
					PhotoResources.GetString( "CommandMuvee.ExecutionFailedMessage" ) ) );
			}
		}

		#endregion

		#region CLASS HELPERS
		/// <summary>
		/// コマンドが必要とする、ウィンドウ以外のコンポーネントを所属させるコンテナ。
		/// </summary>
		private System.ComponentModel.Container components;
		/// <summary>
		/// 引数付きで各アプリケーションを呼び出すための Launcher クラス。
		/// </summary>
		private Launcher m_launcher;
		/// <summary>
		/// 自身の private フィールドとして保持するのが適切なメンバはここで初期化してください。
		/// </summary>
		private void InitializeMyMembers() {
			//クラスの実体を代入
			m_launcher = new Launcher();

			DisplayName = PhotoResources.GetString( "CommandMuveeName" );
			Description = PhotoResources.GetString( "CommandMuveeDescription" );
			IconImage = ( System.Drawing.Bitmap )PhotoResources.GetImage( "cmd_muvee" );
		}
		/// <summary>
		/// 保持した各種リソースを破棄してください。
		/// </summary>
		private void DisposeMyMembers() {
			// 起動したプロセスのハンドルを閉じる
			if( this.m_commandProcess != null ) {
				this.m_commandProcess.Dispose();
			}
			this.m_commandProcess = null;
			if( this.m_launcher != null ) {
				// The launcher is disposed directly here, not through an IDisposable type check.
				this.m_launcher.Dispose();
			}
			this.m_launcher = null;
		}
		/// <summary>
		/// 各アプリケーションの起動を実行したプロセス。
		/// </summary>
		private System.Diagnostics.Process m_commandProcess;
		#endregion

		#region OVERWRITTEN METHODS
		/// <summary>
		/// 内部に保持するリソースのうち、
		/// アンマネージ リソースを解放し、オプションでマネージ リソースも解放します。
		/// </summary>
		/// <param name="disposing">
		/// <c>true</c> の場合、
		/// マネージ リソースおよびアンマネージ リソースを含むオブジェクト内のリソースを解放します。
		/// または
		/// <c>false</c> の場合、
		/// アンマネージ リソースのみを解放します。
		/// </param>
		protected sealed override void Dispose( bool disposing ) {
			// With disposing false, the managed fields are left alone.
			if( disposing ) {
				// リソースをランタイムに解放するように要求
				try {
					// The base dispose in finally still runs if releasing members throws.
					DisposeContainer();
				}
				finally {
					// 基本クラスでも Dispose 処理を呼び出してもらう
					// 引数 true は、関連付けられているコンポーネントが管理する
					// すべてのリソースを破棄することを意味します。
					base.Dispose( true );
				}
			}
			else {
				// 基本クラスでも Dispose 処理を呼び出してもらう
				base.Dispose( false );
			}
		}
		#endregion
	}
}
