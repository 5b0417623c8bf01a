/*
 * Lets the user pick a destination folder and copies each selected photo's file there under the
 * same file name. ExecuteCommand shows the folder dialog before anything else, so a cancelled
 * dialog raises no events. After that it raises ExecutionStarted, copies under a wait cursor,
 * collects every source path that failed with an IOException or UnauthorizedAccessException,
 * reports all of them in one ExecutionErrorOccurred, and raises ExecutionEnded. Installed,
 * Permitted and CanExecute are constant, so IsSupportedObjectType is the only filter.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Photo {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.IO;
	using System.Windows.Forms;

	using Com.Pelvitia.PC.MediaSurfing2.Core;
	using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

	/// <summary>
	/// 指定された写真のファイルを、利用者が選んだフォルダ
	/// （メモリーカードやディスクなどのメディア）にコピーするコマンドです。
	/// </summary>
	public sealed class CopyToMediaCommand : CommandBase {
		#region CONSTRUCTORS

		/// <summary>
		/// <see cref="CopyToMediaCommand"/> クラスのインスタンスを生成します。
		/// </summary>
		public CopyToMediaCommand() {
			// isCompleted stays false if InitializeMyMembers throws, so the finally block disposes
			// the half-built command while the exception still propagates.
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
		/// ほかのアプリケーションを使わないので、常に true を返します。
		/// </summary>
		public sealed override bool Installed {
			get { return true; }
		}

		/// <summary>
		/// 常に true を返します。
		/// </summary>
		public sealed override bool Permitted {
			get { return true; }
		}

		/// <summary>
		/// 常に true を返します。
		/// </summary>
		public sealed override bool CanExecute {
			get { return true; }
		}

		/// <summary>
		/// 写真なら true、それ以外なら false を返します。
		/// </summary>
		/// <param name="target">判定対象のオブジェクト。</param>
		/// <returns>写真なら <c>true</c>。</returns>
		public sealed override bool IsSupportedObjectType( MediaObjectBase target ) {
			return target is PhotoObject;
		}

		#endregion

		#region CREATE AND DESTROY THE OBJECT

		/// <summary>
		/// コピー先のフォルダを選んでもらい、選択された写真のファイルを同じ名前でコピーします。
		/// 同じ名前のファイルがすでにあるなど、コピーできなかった写真は、最後にまとめて
		/// <see cref="CommandBase.ExecutionErrorOccurred"/> で知らせます。
		/// </summary>
		/// <param name="targets">操作対象ファイル一群。</param>
		protected sealed override void ExecuteCommand( CommandTargets targets ) {
			string destinationFolder;
			using( FolderBrowserDialog dialog = new FolderBrowserDialog() ) {
				dialog.Description = PhotoResources.GetString( "CommandCopyToMedia.SelectFolderDescription" );
				// Starts at the computer level so removable drives and disc drives are listed.
				dialog.RootFolder = Environment.SpecialFolder.MyComputer;
				dialog.ShowNewFolderButton = true;
				// A cancelled dialog or an empty path returns before ExecutionStarted, so neither
				// start nor end events are raised.
				if( dialog.ShowDialog() != DialogResult.OK || string.IsNullOrEmpty( dialog.SelectedPath ) ) {
					return;
				}
				destinationFolder = dialog.SelectedPath;
			}

			this.OnExecutionStarted( new CommandEventArgs( this ) );

			List<string> failedFiles = new List<string>();
			// The earlier cursor is saved so that the finally block restores it even if an
			// exception other than the two caught ones leaves the loop.
			Cursor previousCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;
			try {
				foreach( MediaObjectBase target in targets.SelectedTargets ) {
					PhotoObject photoObject = target as PhotoObject;
					if( photoObject == null ) {
						continue;
					}
					string sourcePath = photoObject.PhotoInfo.Path;
					// Only the source file name is kept, so two selected photos with the same name
					// from different folders collide: the second copy throws IOException and its
					// path goes into the failed list.
					string destinationPath = Path.Combine( destinationFolder, Path.GetFileName( sourcePath ) );
					try {
						// An existing file of the same name is never overwritten.
						File.Copy( sourcePath, destinationPath, false );
					}
					catch( IOException ) {
						failedFiles.Add( sourcePath );
					}
					catch( UnauthorizedAccessException ) {
						failedFiles.Add( sourcePath );
					}
				}
			}
			finally {
				Cursor.Current = previousCursor;
			}

			// The folder is the first format argument and the failed paths, one per line, the
			// second.
			if( failedFiles.Count > 0 ) {
				this.OnExecutionErrorOccurred( new CommandEventArgs( this,
					String.Format( CultureInfo.CurrentCulture,
						PhotoResources.GetString( "CommandCopyToMedia.CopyFailedMessage" ),
						destinationFolder, String.Join( Environment.NewLine, failedFiles.ToArray() ) ) ) );
			}

			this.OnExecutionEnded( new CommandEventArgs( this ) );
		}

		#endregion

		#region CLASS HELPERS

		/// <summary>
		/// 表示名、説明、アイコンを設定します。
		/// </summary>
		private void InitializeMyMembers() {
			DisplayName = PhotoResources.GetString( "CommandCopyToMediaName" );
			Description = PhotoResources.GetString( "CommandCopyToMediaDescription" );
			IconImage = PhotoResources.GetImage( "cmd_copytomedia" ) as System.Drawing.Bitmap;
		}

		#endregion
	}
}
