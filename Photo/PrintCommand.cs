namespace Com.Pelvitia.PC.MediaSurfing2.Photo {
	using System;
	using System.Diagnostics;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Globalization;

	using Com.Pelvitia.PC.MediaSurfing.Collaborators.Eizoukan;
	using Com.Pelvitia.PC.MediaSurfing2.Core;
	using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
	using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

	/// <summary>
	/// 指定された写真を画像の The Best システムに読み込み、
	/// Easy! 印刷するコマンド。
	/// </summary>
	public sealed class PrintCommand : CommandBase {
		#region TYPE INITIALIZER

		#endregion

		#region CONSTRUCTORS

		/// <summary>
		/// <see cref="PrintCommand"/> クラスのインスタンスを生成します。
		/// </summary>
		/// <param name="container">このコマンドを追加する <see cref="IContainer"/>。
		/// </param>
		public PrintCommand( IContainer container ) {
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
		/// <see cref="PrintCommand"/> クラスのインスタンスを生成します。
		/// </summary>
		public PrintCommand() {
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
		/// Called only from Dispose(true); disposes the container first, then the launcher and
		/// process fields.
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
		/// Eizoukan 機能を起動するコマンドの初期化処理。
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
			// Permitted and CanExecute both report only whether the companion application is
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

			// Only local paths are accepted, so the launched application receives files it can
			// open directly.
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
			// target.picture.filenameの羅列をList.
			List<string> pathList = new List<string>();
			// The foreach cast throws InvalidCastException for a non-PhotoObject target; that
			// exception is not caught below.
			foreach( PhotoObject photoInfo in targets.SelectedTargets ) {
				pathList.Add( photoInfo.PhotoInfo.Path );
			}

			// CreateStartInfo runs inside the try so its SetUpFailedException reaches the matching
			// handler.
			try {
				// 引数を渡してプロセスを起動。
				this.m_commandProcess = Process.Start( this.m_launcher.CreateStartInfo( pathList ) );
				// Raised as soon as the process starts; completion is not awaited.
				this.OnExecutionStarted( new CommandEventArgs( this ) );
			}
			catch( SetUpFailedException ) {
				// The message is formatted with ArgumentFolder as its argument.
				this.OnExecutionErrorOccurred( new CommandEventArgs( this,
					String.Format( CultureInfo.InvariantCulture,
					PhotoResources.GetString( "EizoukanCommand.SetUpFailedMessage" ),
					this.m_launcher.ArgumentFolder ) ) );
			}
			catch( InvalidOperationException ) {
				// Start failures from Process.Start all report the same generic message.
				this.OnExecutionErrorOccurred( new CommandEventArgs( this,
					PhotoResources.GetString( "EizoukanCommand.ExecutionFailedMessage" ) ) );
			}
			catch( Win32Exception ) {
				this.OnExecutionErrorOccurred( new CommandEventArgs( this,
					PhotoResources.GetString( "EizoukanCommand.ExecutionFailedMessage" ) ) );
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
		private WizardEasyPrintLauncher m_launcher;
		/// <summary>
		/// 自身の private フィールドとして保持するのが適切なメンバはここで初期化してください。
		/// </summary>
		private void InitializeMyMembers() {
			// The launcher must exist before any property getter runs, since every getter
			// dereferences it.
			m_launcher = new WizardEasyPrintLauncher();

			DisplayName = PhotoResources.GetString( "CommandPrintName" );
			Description = PhotoResources.GetString( "CommandPrintDescription" );
			IconImage = ( System.Drawing.Bitmap )PhotoResources.GetImage( "cmd_at_easyprint" );
		}
		/// <summary>
		/// 保持した各種リソースを破棄してください。
		/// </summary>
		private void DisposeMyMembers() {
			// 起動したプロセスのハンドルを閉じる
			if( this.m_commandProcess != null ) {
				// Releases only the process handle; the launched application keeps running.
				this.m_commandProcess.Dispose();
			}
			this.m_commandProcess = null;
			// The launcher is disposed only when its type implements IDisposable.
			if( this.m_launcher is IDisposable ) {
				( ( IDisposable )this.m_launcher ).Dispose();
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
