/*
 * Lets the user pick a new shooting date and time and applies it to every selected local photo.
 * ExecuteCommand seeds AdjustPhotographingDateTimeWindow with the earliest-dated selection and
 * checks that each selected file still exists. It then hands all PhotoInfo objects and the chosen
 * time to PhotoApplication while holding a named system mutex. Failures are reported through
 * OnExecutionErrorOccurred.
 */
using System;
using System.Text;

using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Photo;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// 撮影日変更コマンド
	/// </summary>
	public class AdjustPhotographingDateTimeCommand : CommandBase
	{
		/// <summary>
		/// デザイナ用コンテナ
		/// </summary>
		private System.ComponentModel.Container components;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="container">IContainer</param>
		public AdjustPhotographingDateTimeCommand(IContainer container)
		{
			// The flag stays false if any step throws, so the finally block can release the partly
			// built object before the exception reaches the caller.
			bool success = false;
			try
			{
				container.Add(this);
				InitializeComponent();
				Initialize();
				success = true;
			}
			finally
			{
				if ( success == false )
				{
					base.Dispose(true);
				}
			}
		}
		/// <summary>
		/// 初期化
		/// </summary>
		public AdjustPhotographingDateTimeCommand()
		{
			bool success = false;
			try
			{
				InitializeComponent();
				Initialize();
				success = true;
			}
			finally
			{
				if ( success == false )
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// 動的に確保した全てのリソースを破棄する
		/// </summary>
		private void DisposeComponents()
		{
			if ( components != null )
			{
				components.Dispose();
			}
		}
		/// <summary>
		/// デザイナサポートに必要なメソッド。このメソッドの中身を、
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}

		/// <summary>
		/// このコマンドの機能が使用可能になっているかどうかを示す値を取得します
		/// </summary>
		/// <remarks>アイテムが有効でない場合、UI からコマンドを実行できません。</remarks>
		public override Boolean Installed
		{
			get { return true; }
		}

		/// <summary>
		/// このコマンドの使用がセキュリティ マネージャによって許可されているかどうかを示す値を取得します。
		/// </summary>
		/// <remarks>
		/// アイテムの実行が許可されない場合、UI にアイテムは表示されません。
		/// </remarks>
		public override Boolean Permitted
		{
			get { return true; }
		}

		/// <summary>
		/// このコマンドの機能が現在使用可能かどうかを示す値を取得します
		/// </summary>
		public override Boolean CanExecute
		{
			get { return true; }
		}

		/// <summary>
		/// 対象オブジェクトがこのコマンドがサポートするタイプのものであるかどうか判定する
		/// </summary>	
		/// <param name="target">対象オブジェクト</param>
		/// <returns>サポートしている場合は true, サポートしていない場合は false</returns>
		public override Boolean IsSupportedObjectType( MediaObjectBase target )
		{
			// Only photo objects whose PathText FileUtility.IsLocal accepts are supported; any
			// other media type is rejected before the path is looked at.
			if ( target as PhotoObject == null )
			{
				return false;
			}
			return FileUtility.IsLocal(target.PathText);
		}

		/// <summary>
		/// コマンドを実行する
		/// </summary>
		protected override sealed void ExecuteCommand(CommandTargets targets)
		{
			// --- コマンドを実行する
			PhotoObject photoObject = (PhotoObject)targets.SelectedTargets[0];
			// Assumes at least one selected target and that every target is a PhotoObject. The
			// candidate is replaced only on a strictly earlier time, so ties keep the earlier
			// position; if the second item was shot before the first and the third is later, the
			// second seeds the dialog.
			for( int i = 1 ; i < targets.SelectedTargets.Count ; i++ )
			{
				PhotoObject obj = (PhotoObject)targets.SelectedTargets[i];
				DateTime dt = obj.PhotoInfo.PhotographingDateTime;
				if ( photoObject.PhotoInfo.PhotographingDateTime > dt )
				{
					photoObject = obj;
				}
			}

			AdjustPhotographingDateTimeWindow window = null;
			// If building the window throws ArgumentOutOfRangeException, the command ends silently
			// without raising any event.
			try
			{
				window = new AdjustPhotographingDateTimeWindow(photoObject.PhotoInfo);
			}
			catch (ArgumentOutOfRangeException)
			{
				return;
			}
			if ( window.ShowDialog() == DialogResult.OK )
			{
				PhotoInfo[] infos = new PhotoInfo[targets.SelectedTargets.Count];
				int i = 0;
				try
				{
					// Every file is checked before anything changes: one missing file aborts the
					// whole batch, reports the not-exist message and skips OnExecutionEnded.
					foreach (MediaObjectBase obj in targets.SelectedTargets)
					{
						PhotoObject po = (PhotoObject)obj;
						if (!File.Exists(po.PhotoInfo.Path))
						{
							throw new ArgumentOutOfRangeException();
						}
						infos[i] = po.PhotoInfo;
						i++;
					}
				}
				catch (ArgumentOutOfRangeException)
				{
					OnExecutionErrorOccurred( new CommandEventArgs(
						this,
						PhotoResources.GetString("AdjustPhotographingDateTimeCommand.NotExistFileFindMessage")) );
					return;
				}

				Mutex mutex = null;
				try
				{
					// Photoアプリケーションと音バンのDBアクセスが競合しないよう、排他制御を開始する
					mutex = new Mutex(false, PhotoApplicationSettings.PhotoApplicationAccessingMutexName);
					// Blocks with no timeout until another holder of the same named mutex releases
					// it.
					mutex.WaitOne();

					DateTime dt = window.PhotographingDateTime;
					PhotoApplication.Instance.ChangePhotographingDateTime(infos, dt);

					// Keeps the mutex object reachable until the date change has returned.
					GC.KeepAlive(mutex);
				}
				catch (ArgumentOutOfRangeException)
				{
					// This error is reported, but execution still reaches OnExecutionEnded below;
					// other exceptions propagate after the finally releases the mutex.
					OnExecutionErrorOccurred( new CommandEventArgs(
						this,
						PhotoResources.GetString("AdjustPhotographingDateTimeCommand.InvalidFileFindMessage")) );
				}
				finally
				{
					// Photoアプリケーションと音バンのDBアクセスが競合しないよう、排他制御を終了する
					if (mutex != null)
					{
					mutex.ReleaseMutex();
					mutex.Close();
					}
				}				
				OnExecutionEnded( new CommandEventArgs(this) );
			}
		}

		/// <summary>
		/// 初期化する
		/// </summary>
		private void Initialize()
		{
			// The resources object supplies the localized text and is disposed once both strings
			// are read; the icon comes from PhotoResources instead.
			using(AdjustPhotographingDateTimeCommandResources resources = new AdjustPhotographingDateTimeCommandResources())
			{
				this.Description = resources.GetString("Description");
				this.DisplayName = resources.GetString("DisplayName");
				this.IconImage = PhotoResources.GetImage("cmd_adjustdate");
			}
		}
		/// <summary>
		/// クリーンアップ処理を実行します
		/// </summary>
		/// <param name="disposing">dispose中の場合はtrue</param>
		protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
		{
			// Designer components are disposed only on an explicit Dispose, and the finally makes
			// the base cleanup run even if that throws.
			if ( disposing )
			{
				try
				{
					DisposeComponents();
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}

	sealed class AdjustPhotographingDateTimeCommandResources : ResourceTypeBase
	{
		public AdjustPhotographingDateTimeCommandResources()
			:
			base(typeof(AdjustPhotographingDateTimeCommandResources))
		{

		}
	}
}
