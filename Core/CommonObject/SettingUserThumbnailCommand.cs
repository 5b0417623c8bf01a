/*
 * Lets the user pick image files and turns the first one into a letterboxed thumbnail for every
 * selected media object. ExecuteCommand shows a file dialog on an STA thread and builds one
 * bitmap. For each target it stores the chosen file list as customized data, replaces the
 * thumbnail and drops the GridView3D visual cache. It then saves the user data to a file. Listed
 * I/O and format failures become error events with localized messages. The chosen files pass from
 * SelectFile to ExecuteCommand through a field.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;
    using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

    public class SettingUserThumbnailCommand : UserThumbnailCommandBase
    {
        /// <summary>
        /// Adds the command to the container before initializing it. If any step throws, the
        /// finally block disposes the half-built instance, and the exception still propagates.
        /// </summary>
        public SettingUserThumbnailCommand(IContainer container)
        {
            bool f_isInitSucceeded = false;

            try
            {
                container.Add(this);

                this.InitializeComponent();
                this.Initialize();

                f_isInitSucceeded = true;
            }
            finally
            {
                if (false == f_isInitSucceeded)
                {
                    base.Dispose(true);
                }
            }
        }

        public SettingUserThumbnailCommand()
        {
            bool f_isInitSucceeded = false;

            try
            {
                this.InitializeComponent();
                this.Initialize();

                f_isInitSucceeded = true;
            }
            finally
            {
                if (false == f_isInitSucceeded)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// DefaultValue matches the 100 by 100 size that Initialize sets, so designers treat that
        /// size as unchanged.
        /// </summary>
        [DefaultValue(typeof(Size), "100, 100")]
        public Size ThumbnailSize
        {
            get
            {
                return this.m_thumbnailSize;
            }

            set
            {
                this.m_thumbnailSize = value;
            }
        }

        public override bool IsSupportedObjectType(MediaObjectBase target)
        {
            return base.IsSupportedObjectType(target);
        }

        /// <summary>
        /// When disposing is true, the owned components container is released first, and the base
        /// disposal runs even if that throws. The finalizer path only calls the base.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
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

        protected override void ExecuteCommand(CommandTargets targets)
        {
            try
            {
                UserCustomizedDataManager f_manager = this.GetLoadedUserCustomizedDataManager();

                // 縮小画像となる画像ファイルを参照します。
                if (Thread.CurrentThread.ApartmentState != ApartmentState.STA)
                {
                    // OpenFileDialog needs a single-threaded apartment, so a call from an MTA
                    // thread runs the dialog on a new STA thread. Join blocks until the user
                    // closes the dialog, so m_thumnailImageFiles is filled before it is read
                    // below.
                    Thread f_thread = new Thread(this.SelectFile);
                    f_thread.SetApartmentState(ApartmentState.STA);
                    f_thread.Start();
                    f_thread.Join();
                }
                else
                {
                    // The code is already on an STA thread, such as the UI thread, so the dialog
                    // is shown directly.
                    this.SelectFile();
                }

                // A cancelled dialog leaves an empty collection, so nothing is changed or saved
                // and no ended event is raised.
                if (this.m_thumnailImageFiles != null && this.m_thumnailImageFiles.Count > 0)
                {
                    Bitmap f_concatenatedImage = null;
                    foreach (string f_currentFilePath in this.m_thumnailImageFiles)
                    {
                        Image f_currentImage = null;
                        try
                        {
                            // Image.FromFile reports a file that is not a valid image with
                            // OutOfMemoryException. That exception is rewrapped as
                            // InvalidDataException so the matching catch below reports it.
                            f_currentImage = Image.FromFile(f_currentFilePath);
                        }
                        catch (OutOfMemoryException exception)
                        {
                            throw new InvalidDataException(
                                "読込めないファイルがあった",
                                exception
                            );
                        }

                        // Only the first file is scaled into the thumbnail. Later files are just
                        // loaded, and an unreadable one still fails the whole command.
                        if (null == f_concatenatedImage)
                        {
                            Rectangle f_destBounds = new Rectangle(
                                0,
                                0,
                                this.ThumbnailSize.Width,
                                this.ThumbnailSize.Height
                            );

                            // The Bitmap(Image, Size) constructor scales the image to the size of
                            // the rectangle that GetLettorBoxRectangle returns for the
                            // ThumbnailSize bounds.
                            f_concatenatedImage = new Bitmap(
                                f_currentImage,
                                GraphicsUtility.GetLettorBoxRectangle(
                                    f_currentImage.Size,
                                    f_destBounds
                                ).Size
                            );
                        }

                        // An image from Image.FromFile keeps its file open until disposed, so it
                        // is released as soon as it has been read.
                        f_currentImage.Dispose();
                        f_currentImage = null;
                    }

                    // 処理対象となったMediaObjectをユーザーが設定したサムネイル
                    // 画像で更新
                    foreach (MediaObjectBase f_file in targets.SelectedTargets)
                    {
                        // Each target's customized data is keyed by its path and stores the whole
                        // list of chosen file paths, not the generated bitmap.
                        UserCustomizedData f_data = f_manager.GetUserCustomizedData(f_file);
                        f_data.Key = f_file.PathText;
                        f_data.Data = this.m_thumnailImageFiles;
                        f_manager.SetUserCustomizedData(f_file, f_data);

                        // ースデータキャッシュの削除は必須
                        f_file.RemoveMetadata(
                            InternalMetadataClassNames.GridView3DItemVisualCache
                        );

                        // Each target gets its own copy of the bitmap, because the shared one is
                        // disposed after the loop.
                        f_file.ThumbnailImage = new ThumbnailImageData(
                            new Bitmap(f_concatenatedImage)
                        );
                    }
                    f_concatenatedImage.Dispose();
                    f_concatenatedImage = null;

                    // 保存します。
                    this.CreateDataTableDirectory();
                    // FileMode.Create overwrites any existing user data file with the manager's
                    // full contents.
                    using (Stream f_stream = new FileStream(
                        UserThumbnailCommandBase.CreateUserDataFilePath(),
                        FileMode.Create))
                    {
                        f_manager.Save(f_stream);
                        f_stream.Close();
                    }

                    this.OnExecutionEnded(
                        new CommandEventArgs(this)
                    );
                }
            }
            catch (FileNotFoundException)
            {
                // FileNotFoundException is caught ahead of its base class IOException so it keeps
                // its own message. Each handler raises the error event with a localized text from
                // the command's resources.
                using (
                    SettingUserThumbnailCommandResources f_resources =
                                    new SettingUserThumbnailCommandResources()
                )
                {
                    this.OnExecutionErrorOccurred(
                        new CommandEventArgs(
                            this,
                            f_resources.GetString("FileNotFoundExceptionMessage")
                        )
                    );
                }
            }
            catch (InvalidDataException)
            {
                using (
                    SettingUserThumbnailCommandResources f_resources =
                                    new SettingUserThumbnailCommandResources()
                )
                {
                    this.OnExecutionErrorOccurred(
                        new CommandEventArgs(
                            this,
                            f_resources.GetString("InvalidDataExceptionMessage")
                        )
                    );
                }
            }
            catch (UnauthorizedAccessException)
            {
                using (
                    SettingUserThumbnailCommandResources f_resources =
                                    new SettingUserThumbnailCommandResources()
                )
                {
                    this.OnExecutionErrorOccurred(
                        new CommandEventArgs(
                            this,
                            f_resources.GetString("UnauthorizedAccessExceptionMessage")
                        )
                    );
                }
            }
            catch (IOException)
            {
                // Catches the remaining I/O failures, including those from opening or writing the
                // user data file.
                using (
                    SettingUserThumbnailCommandResources f_resources =
                                    new SettingUserThumbnailCommandResources()
                )
                {
                    this.OnExecutionErrorOccurred(
                        new CommandEventArgs(
                            this,
                            f_resources.GetString("IOExceptionMessage")
                        )
                    );
                }
            }
            catch (NotSupportedException)
            {
                using (
                    SettingUserThumbnailCommandResources f_resources =
                                    new SettingUserThumbnailCommandResources()
                )
                {
                    this.OnExecutionErrorOccurred(
                        new CommandEventArgs(
                            this,
                            f_resources.GetString("NotSupportedExceptionMessage")
                        )
                    );
                }
            }
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }

        private void Initialize()
        {
            SettingUserThumbnailCommandResources f_resources;

            using (
                f_resources = new SettingUserThumbnailCommandResources()
            )
            {
                // The lookups run inside using, so the resource set is released right after the
                // text and icon are read.
                this.Description = f_resources.GetString("Description");
                this.DisplayName = f_resources.GetString("DisplayName");
                this.IconImage = f_resources.GetObject("cmd_snimagechange") as Bitmap;

                this.ThumbnailSize = new Size(100, 100);
            }
        }

        private void SelectFile()
        {
            // A new collection on each call drops the previous selection, so a cancelled dialog
            // leaves it empty.
            this.m_thumnailImageFiles = new StringCollection();

            OpenFileDialog f_dialog = new OpenFileDialog();
            // The first filter limits the dialog to BMP, JPG, GIF and PNG files. The second allows
            // any file, which Image.FromFile may then reject.
            f_dialog.Filter
                = "Image Files(*.BMP;*.JPG;*.GIF;*.PNG)|*.BMP;*.JPG;*.GIF;*.PNG|All files (*.*)|*.*";
            f_dialog.Multiselect = true;
            // 「開く(O)」ボタンイベント
            if ( DialogResult.OK == f_dialog.ShowDialog() )
            {
                // With Multiselect on, FileNames holds every selected file, and its first entry
                // becomes the thumbnail.
                this.m_thumnailImageFiles.AddRange(f_dialog.FileNames);
            }
        }
       
        #region Dispose

        private void DisposeComponents()
        {
            if (this.components != null)
            {
                this.components.Dispose();
            }
        }

        private System.ComponentModel.Container components = null;
        
        #endregion // Dispose
       
        private Size m_thumbnailSize;
        /// <summary>
        /// SelectFile writes this field, possibly on another thread, and ExecuteCommand reads it
        /// after Join.
        /// </summary>
        private StringCollection m_thumnailImageFiles;
    }
    
}
