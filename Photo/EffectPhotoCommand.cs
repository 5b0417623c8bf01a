namespace Com.Pelvitia.PC.MediaSurfing2.Photo {
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Globalization;

	using Com.Pelvitia.PC.MediaSurfing.Collaborators.Retouch;
	using Com.Pelvitia.PC.MediaSurfing2.Core;
	using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
	using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

	/// <summary>
	/// 指定された写真を写真編集アプリケーション (Retouch) に渡し、
	/// 効果を付けたり補正したりするコマンドです。
	/// </summary>
	public sealed class EffectPhotoCommand : CommandBase {
		#region CONSTRUCTORS

		/// <summary>
		/// <see cref="EffectPhotoCommand"/> クラスのインスタンスを生成します。
		/// </summary>
		public EffectPhotoCommand() {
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

		#endregion

		#region PROPERTIES

		/// <summary>
		/// 写真編集アプリケーションがインストールされていれば true、それ以外なら false を返します。
		/// </summary>
		public sealed override bool Installed {
			get { return this.m_launcher.Installed; }
		}

		/// <summary>
		/// 写真編集アプリケーションがインストールされていれば true、それ以外なら false を返します。
		/// </summary>
		public sealed override bool Permitted {
			get { return this.m_launcher.Installed; }
		}

		/// <summary>
		/// 写真編集アプリケーションがインストールされていれば true、それ以外なら false を返します。
		/// </summary>
		public sealed override bool CanExecute {
			get { return this.m_launcher.Installed; }
		}

		/// <summary>
		/// ローカルにある写真なら true、それ以外なら false を返します。
		/// </summary>
		/// <param name="target">判定対象のオブジェクト。</param>
		/// <returns>ローカルにある写真なら <c>true</c>。</returns>
		public sealed override bool IsSupportedObjectType( MediaObjectBase target ) {
			if( !( target is PhotoObject ) ) {
				return false;
			}

			// The application receives the files themselves, so only local paths are accepted.
			return FileUtility.IsLocal( target.PathText );
		}

		#endregion

		#region CREATE AND DESTROY THE OBJECT

		/// <summary>
		/// 選択された写真のファイルを引数にして、写真編集アプリケーションを起動します。
		/// 起動を待たずに戻ります。
		/// </summary>
		/// <param name="targets">操作対象ファイル一群。</param>
		protected sealed override void ExecuteCommand( CommandTargets targets ) {
			List<string> pathList = new List<string>();
			foreach( MediaObjectBase target in targets.SelectedTargets ) {
				PhotoObject photoObject = target as PhotoObject;
				if( photoObject != null ) {
					pathList.Add( photoObject.PhotoInfo.Path );
				}
			}

			try {
				// The process handle is only released; the application runs on its own.
				using( Process editor = Process.Start( this.m_launcher.CreateStartInfo( pathList ) ) ) {
					if( editor != null ) {
						editor.Close();
					}
				}
				this.OnExecutionStarted( new CommandEventArgs( this ) );
			}
			catch( CollaboratorNotInstalledException ) {
				this.OnExecutionErrorOccurred( new CommandEventArgs( this,
					PhotoServiceResources.GetStringResource( "RetouchCommand.ExecutionFailedMessage" ) ) );
			}
			catch( SetUpFailedException ) {
				// The message receives the launcher's argument file.
				this.OnExecutionErrorOccurred( new CommandEventArgs( this,
					String.Format( CultureInfo.InvariantCulture,
						PhotoServiceResources.GetStringResource( "RetouchCommand.SetUpFailedMessage" ),
						this.m_launcher.ArgumentFile ) ) );
			}
			catch( InvalidOperationException ) {
				this.OnExecutionErrorOccurred( new CommandEventArgs( this,
					PhotoServiceResources.GetStringResource( "RetouchCommand.ExecutionFailedMessage" ) ) );
			}
			catch( Win32Exception ) {
				this.OnExecutionErrorOccurred( new CommandEventArgs( this,
					PhotoServiceResources.GetStringResource( "RetouchCommand.ExecutionFailedMessage" ) ) );
			}
		}

		#endregion

		#region CLASS HELPERS

		/// <summary>
		/// 引数付きで写真編集アプリケーションを呼び出すための Launcher。
		/// </summary>
		private Launcher m_launcher;

		/// <summary>
		/// Launcher を作り、表示名、説明、アイコンを設定します。
		/// </summary>
		private void InitializeMyMembers() {
			// Every property getter uses the launcher, so it is created first.
			m_launcher = new Launcher();

			DisplayName = PhotoResources.GetString( "CommandEffectPhotoName" );
			Description = PhotoResources.GetString( "CommandEffectPhotoDescription" );
			IconImage = PhotoResources.GetImage( "cmd_effectphoto" ) as System.Drawing.Bitmap;
		}

		#endregion
	}
}
