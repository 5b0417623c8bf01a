/*
 * Produces thumbnails from image files the user assigned to a media object, instead of from the
 * media itself. The assignments come from the user data file at
 * UserThumbnailCommandBase.CreateUserDataFilePath, which SetUpLoading reads into a
 * UserCustomizedDataManager. IsSupportedObject triggers that read lazily and then asks the manager
 * whether the object has assignments. LoadThumbnailImage takes the object's file list and scales
 * up to ImageCount readable images to fit ImageSize. It reports each image through
 * OnImageLoadProgressChanged and ends with OnImageLoaded or OnImageLoadFailed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    /// <summary>
    /// ユーザーが指定したサムネイル画像を読み込むクラスです。
    /// </summary>
    /// <remarks>
    /// <para><see cref="Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.LocalFolderThumbnailImageLoader"/>のみ、サムネイルをユーザーが指定できます。</para>
    /// </remarks>
    public class UserThumbnailImageLoader : ThumbnailImageLoaderBase
    {
        /// <summary>
        /// Container created by InitializeComponent and disposed in ReleaseComponents.
        /// </summary>
        private System.ComponentModel.Container components = null;
        /// <summary>
        /// Settings read from the user data file; the field stays null until SetUpLoading creates
        /// it.
        /// </summary>
        private UserCustomizedDataManager m_userDataManager;

        /// <summary>
        /// 指定されたコンテナーから、UserThumbnailImageLoader クラスの新しいインスタンスを初期化します。
        /// </summary>
        /// <param name="container">このコンテナーに UserThumbnailImageLoader を追加します。</param>
        /// <exception cref="System.ArgumentNullException">container が null 参照 (Visual Basic では Nothing) です。</exception>
        public UserThumbnailImageLoader(System.ComponentModel.IContainer container)
        {
            bool initialized = false;
            try
            {
                // If adding to the container or initialising throws, initialized stays false, and
                // the finally block disposes the half-built component before the exception
                // propagates.
                container.Add(this);
                this.InitializeComponent();
                initialized = true;
            }
            finally
            {
                if (!initialized)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// UserThumbnailImageLoader クラスの新しいインスタンスを初期化します。
        /// </summary>
        public UserThumbnailImageLoader()
        {
            bool initialized = false;
            try
            {
                this.InitializeComponent();
                initialized = true;
            }
            finally
            {
                if (!initialized)
                {
                    // This is the same cleanup as in the container overload.
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// 動作できるかどうかを取得します。
        /// </summary>
        public override bool CanWork
        {
            get
            {
                // A manager is created here only to test that one can be made; the instance is not
                // stored.
                return UserCustomizedDataManager.CreateInstance() != null;
            }
        }

        /// <summary>
        /// カスタマイズが有効の場合に該当オブジェクトをサポート対象かどうか示す値を取得します。
        /// </summary>
        /// <param name="target"><see cref="Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.MediaObjectBase"/>です。</param>
        /// <returns>該当オブジェクトがサポート対象の場合は true、そうでない場合は false です。</returns>
        /// <remarks>
        /// <para><see cref="Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.UserThumbnailImageLoader"/>はユーザーが指定したサムネイルしか読み込みしないので、
        /// このプロパティは、指定されたオブジェクトにユーザーが指定したサムネイルがあるかどうかを返します。</para>
        /// </remarks>
        /// <exception cref="System.ArgumentNullException">target が null 参照 (Visual Basic では Nothing) です。</exception>
        public override Boolean IsSupportedObject(MediaObjectBase target)
        {
            // The settings are read lazily on first use; while there is no settings file the
            // manager stays null, no object is supported, and the file is looked for again next
            // time.
            if (this.m_userDataManager == null)
            {
                this.SetUpLoading();
            }

            Boolean retval = this.m_userDataManager != null && this.m_userDataManager.HasUserCustomizedData(target);
            return retval;
        }

        /// <summary>
        /// アンマネージ リソースの解放、または再設定に関連付けられているアプリケーション定義のタスクを実行します。
        /// </summary>
        private void ReleaseComponents()
        {
            // Clean up managed resources
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }

        /// <summary>
        /// サムネイルを読み込みます。
        /// </summary>
        /// <param name="target"><see cref="Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.MediaObjectBase"/> です。</param>
        /// <param name="state">ユーザーにより割り当てられた値です。</param>
        protected override void LoadThumbnailImage(MediaObjectBase target, Object state)
        {
            // 現在のユーザーが指定したイメージのサイズと、ファイルパスのマッピング
            UserCustomizedData customizedData = this.m_userDataManager.GetUserCustomizedData(target);

            //（１）指定したパスにファイルが存在しないか、０件の場合エラーイベントをあげて終了
            if (customizedData == null)
            {
                // When there is no entry for the target, loading fails at once. This method reads
                // m_userDataManager without a null check, so SetUpLoading must have created it
                // before loading starts.
                this.OnImageLoadFailed(new ThumbnailImageLoaderImageLoadedEventArgs(this, target));
            }
            else
            {
                // An entry with a null or empty file list is treated like a missing entry and ends
                // in the failure event at the bottom.
                if (customizedData.Data != null && customizedData.Data.Count > 0)
                {
                    List<ThumbnailImageData> images = new List<ThumbnailImageData>();

                    // ユーザーが指定した画像を取得
                    foreach (String path in customizedData.Data)
                    {
                        // ImageCount caps how many images are produced; files past the cap are not
                        // even checked.
                        if (images.Count >= this.ImageCount)
                        {
                            break;
                        }

                        Image image = null;
                        try
                        {
                            //（２）ファイルを１つずつ読み込んBitmapイメージを生成
                            if (File.Exists(path) == false)
                            {
                                // Missing files are skipped silently, with no trace and no
                                // progress event; continue still runs the finally block.
                                continue;
                            }
                            // Image.FromFile throws OutOfMemoryException for files GDI+ cannot
                            // decode, so the OutOfMemoryException catch below is what skips
                            // non-image files.
                            image = Image.FromFile(path);

                            //（３）サムネイルのサイズをレターボックスに収めたときのサイズに調整し、調整したデータを生成
                            Size imageSize = GraphicsUtility.GetLettorBoxRectangle(
                                                            image.Size,
                                                            new Rectangle(0, 0, this.ImageSize.Width,
                                                            this.ImageSize.Height)).Size;

                            // For example, with ImageSize 160x120 an 800x400 image scales to
                            // 160x80. The new Bitmap is a resized copy, so disposing image in the
                            // finally block leaves the thumbnail valid.
                            ThumbnailImageData imageData = new ThumbnailImageData(new Bitmap(image, imageSize));

                            //（４）できたデータをはじめにできたイメージデータに追加する
                            images.Add(imageData);
                            // Each image is reported as soon as it is ready.
                            // UserThumbnailImagePreviewItem adds every image it receives through
                            // this progress event to its slide list.
                            this.OnImageLoadProgressChanged(new ThumbnailImageLoaderImageLoadedEventArgs(this, target, imageData));
                        }
                        //ここに引っかかった場合は、必ずスキップ(continue)させること
                        catch (InvalidCastException exception)
                        {
                            // An invalid cast skips only this file. The trace is written only when
                            // diagnostic mode is on.
                            if (Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.DiagnosticModeSwitch.Enabled)
                            {
                                Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.CommonTraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error,
                                    Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.ThumbnailImageLoaderEventId, exception.ToString());
                            }
                            continue;
                        }
                        catch (OutOfMemoryException exception)
                        {
                            //リソース確保失敗
                            if (Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.DiagnosticModeSwitch.Enabled)
                            {
                                Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.CommonTraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error,
                                    Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.ThumbnailImageLoaderEventId, exception.ToString());
                            }
                            continue;
                        }
                        //ここに引っかかった場合は、必ず各ファイルの読み込みを行うループから抜けだすこと
                        catch (NullReferenceException exception)
                        {
                            if (Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.DiagnosticModeSwitch.Enabled)
                            {
                                Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.CommonTraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error,
                                    Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.ThumbnailImageLoaderEventId, exception.ToString());
                            }
                            // A NullReferenceException ends the loop for all remaining files, but
                            // the images already collected are still reported below.
                            break;
                        }
                        finally
                        {
                            if (image != null)
                            {
                                // This runs on every exit from the iteration, including continue
                                // and break, so the decoded source image is released each time.
                                image.Dispose();
                            }
                        }
                    }

                    //（５）イメージデータがない場合、エラーイベントを生成して処理を終了する
                    if (images.Count <= 0)
                    {
                        //読み込みエラーのためエラーイベント生成	
                        this.OnImageLoadFailed(new ThumbnailImageLoaderImageLoadedEventArgs(this, target));
                    }
                    else
                    {
                        //（６）イメージデータがある場合、できたデータをバッファに記憶し、ローダオブジェクトの読み込み完了イベントを生成させる
                        this.OnImageLoaded(new ThumbnailImageLoaderImageLoadedEventArgs(this, target, images));
                    }
                }
                //ファイルが０件なのでエラー通知して処理を終了
                else
                {
                    // An empty file list gives the same failure event as a target with no data.
                    this.OnImageLoadFailed(new ThumbnailImageLoaderImageLoadedEventArgs(this, target));
                }
            }
        }

        /// <summary>
        /// サムネイル画像読み込んでいきます。
        /// サムネイルの検索条件を指定したファイルから構築する。
        /// </summary>
        protected override Boolean SetUpLoading()
        {
            // Without a user data file nothing can be loaded. False is returned without creating a
            // manager, so IsSupportedObject looks for the file again on its next call.
            if (File.Exists(UserThumbnailCommandBase.CreateUserDataFilePath()) == false)
            {
                return false;
            }

            UserCustomizedDataManager dataManager = UserCustomizedDataManager.CreateInstance();
            // The manager is stored before the file is read. Once created it stays even if reading
            // then fails, and IsSupportedObject does not call SetUpLoading again.
            this.m_userDataManager = dataManager;
            if (dataManager == null)
            {
                return false;
            }

            // 現在保存されてるサムネイルをロードする
            Stream reader = Stream.Null;
            // reader starts as Stream.Null so the finally block can close it even when OpenRead
            // throws.
            try
            {
                reader = File.OpenRead(UserThumbnailCommandBase.CreateUserDataFilePath());
                this.m_userDataManager.Load(reader);
                // The return still passes through finally, which closes the file.
                return true;
            }
            catch (InvalidOperationException exception)
            {
                // Each listed failure is traced in diagnostic mode and leads to the false return
                // at the end. Other exception types propagate to the caller.
                if (Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.DiagnosticModeSwitch.Enabled)
                {
                    Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.CommonTraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error,
                        Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.ThumbnailImageLoaderEventId, exception.ToString());
                }
            }
            catch (UnauthorizedAccessException exception)
            {
                if (Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.DiagnosticModeSwitch.Enabled)
                {
                    Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.CommonTraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error,
                        Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.ThumbnailImageLoaderEventId, exception.ToString());
                }
            }
            catch (IOException exception)
            {
                if (Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.DiagnosticModeSwitch.Enabled)
                {
                    Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.CommonTraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error,
                        Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.ThumbnailImageLoaderEventId, exception.ToString());
                }
            }
            catch (NotSupportedException exception)
            {
                if (Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.DiagnosticModeSwitch.Enabled)
                {
                    Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.CommonTraceSource.TraceEvent(System.Diagnostics.TraceEventType.Error,
                        Com.Pelvitia.PC.MediaSurfing2.Core.Diagnosis.ThumbnailImageLoaderEventId, exception.ToString());
                }
            }
            finally
            {
                reader.Close();
            }

            return false;
        }

        #region Component Designer generated code
        /// <summary>
        /// デザイナ サポートに必要なメソッドです。コード エディタでこのメソッドの内容を変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion Component Designer generated code

        #region IDisposable メンバ

        /// <summary>
        /// アンマネージ リソースの解放、または再設定に関連付けられているアプリケーション定義のタスクを実行します。
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                try
                {
                    // This class's own components are released first, and the finally block makes
                    // sure base.Dispose(true) runs even if that throws.
                    this.ReleaseComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                // On the finalizer path only the base class cleans up, and the managed container
                // is left alone.
                base.Dispose(false);
            }
        }

        #endregion
    }
}
