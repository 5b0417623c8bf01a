/*
 * Makes a thumbnail by opening a movie file in a hidden DirectShow player, reading its current
 * frame and reporting it through the base loader's loaded or failed events. Both constructors
 * build a designer player and then dispose it, so the player field is null until SetUpLoading
 * creates the working player, and LoadThumbnailImage relies on that call having run. Objects that
 * carry metadata named after this type's full name are refused by IsSupportedObject. Disposal,
 * whether explicit or through the constructors' failure path, always releases the player before
 * the base.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using Com.Pelvitia.PC.MediaSurfing;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.DirectShow;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo {
	/// <summary>
	/// Windows Formsオブジェクト上の動画からサムネイル画像を読み込むオブジェクトです。
	/// </summary>
	public class MovieFrameImageLoader : ThumbnailImageLoaderBase {
		/// <summary>
		/// 使用しないフラグを持つメタデータの名前を表す文字列を取得します。
		/// </summary>
		public static string IgnoreFlagMetadataName {
			get {
				return MovieFrameImageLoader.s_ignoreFlagMetadataName;
			}
		}
		/// <summary>
		/// The name is built from the class's full type name, so the flag name follows any rename
		/// or namespace move of this class.
		/// </summary>
		private static readonly string s_ignoreFlagMetadataName = typeof(MovieFrameImageLoader).FullName;

		/// <summary>
		/// サムネイル画像の取得が可能かどうかを取得します。
		/// </summary>
		/// <value>常にtrueを返します。</value>
		public override bool CanWork {
			get {
				return true;
			}
		}

		/// <summary>
		/// 指定したオブジェクトからサムネイル画像を読み込めるか判定します。
		/// </summary>
		/// <param name="target">判定する対象となるオブジェクト</param>
		/// <returns>読み込める場合はtrue。使用しないフラグを持つ場合などはfalse。</returns>
		public override bool IsSupportedObject(MediaObjectBase target) {
			// The base checks run first, and the ignore flag is only read for objects the base has
			// already accepted.
			if (!base.IsSupportedObject(target)) {
				return false;
			}
			return !target.ContainsMetadata(IgnoreFlagMetadataName);
		}

		/// <summary>
		/// サムネイル画像を読み込みます。
		/// </summary>
		/// <param name="target">動画画像を読み込む対象となるオブジェクト</param>
		/// <param name="state">非同期タスクに渡すオブジェクト</param>
		protected override void LoadThumbnailImage(MediaObjectBase target, object state) {
			// A null target does nothing and raises no event.
			if (target != null) {
				try {
					// Closing first releases any file left open by an earlier load whose exception
					// skipped the second close below.
					m_dsPlayer.Close();
					m_currentObject = target;
					m_dsPlayer.Open(target.PathText);
					// 画像が読み込まれない場合があるので、ちょっと待ち合わせる
					Thread.Sleep(100);
					// The frame is read after the wait, and the file is closed before the event is
					// raised, so handlers get the bitmap after the player has let go of the file.
					Bitmap image = m_dsPlayer.CurrentImage;
					m_dsPlayer.Close();
					this.OnImageLoaded(
						new ThumbnailImageLoaderImageLoadedEventArgs(
						this, m_currentObject, new ThumbnailImageData(image)));
				} catch (System.IO.FileNotFoundException) {
					// 見つからなかったことをイベントで通知する
					OnImageLoadFailed(new ThumbnailImageLoaderImageLoadedEventArgs(this, target));
				} catch (System.NotSupportedException) {
					// A missing file, an unsupported format and a DirectShow error are all
					// reported the same way, with no image data. Any other exception is not caught
					// here.
					this.OnImageLoadFailed(new ThumbnailImageLoaderImageLoadedEventArgs(this, target));
				} catch(DirectShowException) {
					OnImageLoadFailed(new ThumbnailImageLoaderImageLoadedEventArgs(this, target));
				}
			}
		}

		/// <summary>
		/// オブジェクトのイベントハンドラの多重の登録を防いでから、
		/// ページロード非同期処理を開始します。
		/// </summary>
		/// <returns>イベントハンドラの登録に成功した場合はtrue。
		/// イベントハンドラの登録に失敗した場合はfalse。</returns>
		protected override bool SetUpLoading() {
			// A fresh player is created on each setup with DebugMode off, replacing the one
			// cleared in the constructor or the one of the previous setup, disposed here.
			DisposeMyMembers();
			m_dsPlayer = new Com.Pelvitia.PC.MediaSurfing.Collaborators.DirectShow.Player();
			// 
			// m_dsPlayer
			// 
			this.m_dsPlayer.CurrentPosition = System.TimeSpan.Parse("00:00:00");
			// This is the only setting that differs from InitializeComponent, which turns debug
			// mode on.
			this.m_dsPlayer.DebugMode = false;
			this.m_dsPlayer.Location = new System.Drawing.Point(0, 0);
			this.m_dsPlayer.Name = "m_dsPlayer";
			this.m_dsPlayer.Size = new System.Drawing.Size(150, 150);
			this.m_dsPlayer.TabIndex = 0;
			this.m_dsPlayer.Visible = false;
			this.m_dsPlayer.Paused += new System.EventHandler(this.m_dsPlayer_Paused);
			// The base result is returned unchanged, and the player has been replaced even when
			// the base reports false.
			return base.SetUpLoading();
		}
		/// <summary>
		/// 設計担当者が使用する必要があるメソッドです。
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
			this.m_dsPlayer = new Com.Pelvitia.PC.MediaSurfing.Collaborators.DirectShow.Player();
			// 
			// m_dsPlayer
			// 
			this.m_dsPlayer.CurrentPosition = System.TimeSpan.Parse("00:00:00");
			this.m_dsPlayer.DebugMode = true;
			this.m_dsPlayer.Location = new System.Drawing.Point(0, 0);
			this.m_dsPlayer.Name = "m_dsPlayer";
			this.m_dsPlayer.Size = new System.Drawing.Size(150, 150);
			this.m_dsPlayer.TabIndex = 0;
			this.m_dsPlayer.Visible = false;
			this.m_dsPlayer.Paused += new System.EventHandler(this.m_dsPlayer_Paused);
		}

		/// <summary>
		/// MovieFrameImageLoaderのインスタンスを初期化します。
		/// </summary>
		public MovieFrameImageLoader() {
			// If either initializer throws, the flag stays false and the finally block disposes
			// the base before the exception propagates.
			bool callBaseDispose = false;
			try {
				InitializeComponent();
				// This disposes the player that InitializeComponent just built and leaves the
				// field null.
				InitializeMyMembers();
				// 注意：
				// この位置に初期化処理を追加しないでください。
				// 処理を追加する場合は必ず、InitializeComponent()メソッドの直後に行ってください。
				callBaseDispose = true;
			} finally {
				if (!callBaseDispose) {
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// MovieFrameImageLoaderのインスタンスを初期化します。
		/// </summary>
		public MovieFrameImageLoader(System.ComponentModel.IContainer container) {
			bool callBaseDispose = false;
			try {
				// A null container throws here, and that failure also goes through the base
				// dispose in the finally block.
				container.Add(this);
				InitializeComponent();
				InitializeMyMembers();
				// 注意：
				// この位置に初期化処理を追加しないでください。
				// 処理を追加する場合は必ず、InitializeComponent()メソッドの直後に行ってください。
				callBaseDispose = true;
			} finally {
				if (!callBaseDispose) {
					base.Dispose(true);
				}
			}
		}

		#region IDisposable メンバ

		/// <summary>
		/// アンマネージリソースを解放し、オプションでマネージリソースも解放します。
		/// </summary>
		/// <param name="disposing">マネージリソースとアンマネージリソースの両方を解放する場合はtrue、アンマネージリソースだけを解放する場合はfalse。</param>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				try {
					// Managed cleanup sits inside the try so the base is still disposed with true
					// even if the cleanup throws.
					this.DisposeManagedResources();
				}
				finally {
					base.Dispose(true);
				}
			} else {
				// On the finalizer path only the base is asked to release resources, and the
				// player is left alone.
				base.Dispose(false);
			}
		}

		/// <summary>
		/// マネージリソースの解放処理を実行します。
		/// </summary>
		private void DisposeManagedResources() {
			if (this.components != null) {
				this.components.Dispose();
				this.components = null;
			}
			DisposeMyMembers();
		}
		#endregion

		/// <summary>
		/// MV2.TVVideoアセンブリのオブジェクトが用いるメンバを初期化します。
		/// </summary>
		private void InitializeMyMembers() {
			// This disposes the player and clears the field; with the field already null it has no
			// effect.
			if (m_dsPlayer != null) {
				m_dsPlayer.Dispose();
			}
			m_dsPlayer = null;
		}

		/// <summary>
		/// MV2.TVVideoアセンブリのオブジェクトが用いるメンバを解放します。
		/// </summary>
		private void DisposeMyMembers() {
			// The field is cleared after disposal, so a repeated Dispose or SetUpLoading call does
			// not dispose the same player twice.
			if (m_dsPlayer != null) {
				m_dsPlayer.Dispose();
			}
			m_dsPlayer = null;
		}

		private void m_dsPlayer_Paused(object sender, EventArgs e) {
		}

		/// <summary>
		/// ロードするムービー フレーム。
		/// </summary>
		private MediaObjectBase m_currentObject;

		/// <summary>
		/// ロードを行うムービー再生用コントロール。
		/// </summary>
		private Com.Pelvitia.PC.MediaSurfing.Collaborators.DirectShow.Player m_dsPlayer;

		/// <summary>
		/// 他のコードなどの情報。
		/// </summary>
		private System.ComponentModel.Container components;
	}
}
