using System.ComponentModel;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// 用語：PhotoObjectHandler
	/// 概念：
	///		写真オブジェクト取扱者
	/// </summary>
	public class PhotoObjectHandler
		: MediaObjectHandlerBase
	{
		#region Constructor
		/// <summary>
		/// Registers this handler with the given container so the container disposes it along with
		/// its other components.
		/// </summary>
		public PhotoObjectHandler(IContainer container)
		{
			container.Add(this);

			// The designer container must exist before members are set, since cleanup disposes it
			// before releasing them.
			InitializeComponent();

			InitializeMyMembers();
		}

		/// <summary>
		/// Used when no owning container exists; the caller then owns disposal.
		/// </summary>
		public PhotoObjectHandler()
		{
			InitializeComponent();

			InitializeMyMembers();
		}
		#endregion

		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		private void CleanupComponents()
		{
			// Null when construction failed before InitializeComponent ran.
			if (components != null)
			{
				components.Dispose();
			}

			// Runs after the container is disposed, so members are released last.
			DisposeMyMembers();
		}

		#region Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}
		#endregion
		#endregion

		#region Extends
		/// <summary>
		/// インストールされているかどうか
		/// </summary>
		public sealed override bool Installed
		{
			get
			{
				// Always true, so the load-failed branch in LoadCore is never taken for photos.
				return true;
			}
		}

		/// <summary>
		/// ロード処理
		/// </summary>
		protected sealed override void LoadCore()
		{
			// Checked before touching the application core so a missing install reports failure
			// instead of loading.
			if (!this.Installed)
			{
				OnLoadFailed(new MediaObjectHandlerEventArgs(this));
				return;
			}

			// アプリケーションロード
			m_handler.Load();

			// 撮影日時管理初期化
			PhotographingDateTimeManager.Instance.UnregisterAll();

			// カメラ機種管理初期化
			CameraModelManager.Instance.UnregisterAll();

			// 写真オブジェクト生成
			foreach (PhotoInfo photoInfo in m_handler.Items.Values)
			{
				// One object per loaded photo; registration with both managers happens inside this
				// loop, so their contents match the photos just built.
				PhotoObject photo = new PhotoObject(photoInfo);
				// Caption follows the current UI culture, so the same photo shows different text
				// under another language setting.
				photo.CaptionText = photoInfo.PhotographingDateTime.ToString(
					System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat);

				// 撮影日時メタデータ登録
				photo.AddMetadata(new PhotographingDateTimeMetadata(photoInfo.PhotographingDateTime));
				// 撮影日時管理に登録
				PhotographingDateTimeManager.Instance.Register(photoInfo.PhotographingDateTime);

				// カメラ機種メタデータ登録
				photo.AddMetadata(new CameraModelMetadata(photoInfo.CameraInfo));
				// カメラ機種管理に登録
				CameraModelManager.Instance.Register(photoInfo.CameraInfo);

				// 顔リストメタデータ登録
				photo.AddMetadata(new FaceListMetadata(photoInfo.PhotoFaceInfoList));

				// 内部管理リストに追加
				InnerObjectList.Add(photo);
			}

			// 記録日（EventRange）
			PhotoEventCorrelationTableCalculator.Instance.Calculate(InnerObjectList);

			// Raised only after event ranges are calculated, so listeners see complete grouping.
			OnLoadCompleted(new MediaObjectHandlerEventArgs(this));
		}
		#endregion

		#region Private Method
		/// <summary>
		/// 自メンバ変数の初期化を行います。
		/// </summary>
		private void InitializeMyMembers()
		{
			// The handler shares the single application core instance rather than owning its own.
			m_handler = PhotoApplication.Instance;
		}

		/// <summary>
		/// 自メンバ変数の解放を行います。
		/// </summary>
		private void DisposeMyMembers()
		{
			// Only drops the reference; the shared core itself is not disposed here.
			m_handler = null;
		}
		#endregion

		#region Private Field
		/// <summary>
		/// 写真アプリケーションコアに対する参照
		/// </summary>
		private PhotoApplication m_handler;
		#endregion

		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Managed cleanup runs only on explicit disposal; finally still lets the base class
			// release even if cleanup throws.
			if (disposing)
			{
				try
				{
					CleanupComponents();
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
		#endregion
	}
}
