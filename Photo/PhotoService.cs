/*
 * Runs the photo service. It builds the date-list, event, date-time, date-hour, smile and
 * person-similarity views over the shared object library, and wires correlation calculators,
 * commands, loaders and floating windows into the base service. It also answers base-service calls
 * such as open, edit, copy, delete, mark, hide and rotate. Changes to stored photo data (folder
 * add or removal, refresh, settings save, reinitialize) follow one pattern: take the named
 * photo-data mutex, wait on m_serviceStartedEvent, change the data, then call Stop and StartSync;
 * OnStarted rebuilds the search conditions, the contents set and the marked list.
 * m_serviceStartedEvent starts signalled, and the paths that wait on it give it back on each early
 * exit. m_isResettingContentsSet keeps OnSelectedGridView3DContentsChanged quiet while views are
 * swapped in code.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic.FileIO;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.Eizoukan;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// Service of Photo.
    /// </summary>
    public partial class PhotoService : ServiceBase
    {
        #region constructor

        /// <summary>
        /// Create a new instance PhotoService.
        /// </summary>
        /// <param name="container">Container.</param>
        public PhotoService(IContainer container)
            : base()
        {
            // Records whether setup finished. If InitializeComponent or Initialize throws, the
            // finally block disposes the half-built service, and the exception still reaches the
            // caller.
            var initialized = false;
            try
            {
                //
                // Supports Window.Form Designer
                //
                container.Add(this);

                // Creates the components container that DisposeComponents releases when the
                // service is disposed.
                InitializeComponent();

                // User's Constructor implements from here.
                Initialize();

                // Initialize successfully completed.
                initialized = true;
            }
            finally
            {
                // Only a failed construction disposes here. After a successful one, disposal is
                // left to the container the service was added to, or to whoever owns the service.
                if (!initialized)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Create a new instance PhotoService.
        /// </summary>
        public PhotoService()
            : base()
        {
            // Same guard as the container constructor, but the service is not registered in any
            // container.
            var initialized = false;
            try
            {
                //
                // Supports Window.Form Designer
                //
                InitializeComponent();

                // User's Constructor implements from here.
                Initialize();

                // Initialize successfully completed.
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

        #endregion
        #region Override

        /// <summary>
        /// Gets the <see cref="SettingControlManagerBase"/> for this service.
        /// </summary>
        public override SettingControlManagerBase SettingControlManager
        {
            // Each read builds a separate manager with its own subscriptions to this service's
            // handlers, so two reads give two independent managers. FindView is passed in so the
            // manager can look up this service's views by type.
            get
            {
                var manager = new PhotoSettingControlManager(FindView);
                manager.TryEventViewSetting += SettingControlManager_TryEventViewSetting;
                manager.TryPersonViewSetting += SettingControlManager_TryPersonViewSetting;
                manager.Saved += SettingControlManager_Saved;
                manager.Canceled += SettingControlManager_Canceled;
                return manager;
            }
        }

        /// <summary>
        /// Gets the property view item.
        /// </summary>
        public override Control PropertyViewItem
        {
            // Each read builds a new property control over the shared PropertyProvider. Its
            // attention, rotation, date and create-view events are routed back into this service.
            get
            {
                var control = new PropertyControl(PropertyProvider);
                control.AttentionVisibilityChanged += PropertyControl_AttentionMarkVisibilityChanged;
                control.CreatePersonView += PropertyControl_CreatePersonView;
                control.PhotographingDateTimeChanged += PropertyControl_PhotographingDateTimeChanged;
                control.RotationChanged += PropertyControl_RotationChanged;
                return control;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether show property view.
        /// </summary>
        public override bool ShowPropertyWindow
        {
            // Reads through a fresh PhotoSettings each time, so the value reflects the last Save
            // made by any path.
            get { return (new PhotoSettings()).ShowPropertyWindow; }
            set
            {
                // The setter saves immediately, so the choice persists without a separate save
                // step.
                var settings = new PhotoSettings();
                if (settings != null)
                {
                    settings.ShowPropertyWindow = value;
                    settings.Save();
                }
            }
        }

        /// <summary>
        /// Gets or sets window location of property view.
        /// </summary>
        public override System.Drawing.Point PropertyWindowLocation
        {
            get
            {
                var settings = new PhotoSettings();
                if (settings != null)
                {
                    return settings.PropertyWindowLocation;
                }
                return new System.Drawing.Point(0, 0);
            }
            set
            {
                var settings = new PhotoSettings();
                if (settings != null)
                {
                    settings.PropertyWindowLocation = value;
                    settings.Save();
                }
            }
        }

        /// <summary>
        /// Gets or sets the last clicked item.
        /// </summary>
        public override MediaObjectBase LastClickedItem
        {
            get { return m_lastClickedItem; }
            set { m_lastClickedItem = value; }
        }

        /// <summary>
        /// Gets or sets the image to display in the GridView3D title area.
        /// </summary>
        public override Image DisplayModeImage
        {
            get { return m_displayModeImage; }
            set
            {
                // A null assignment is ignored: the stored image keeps its old value and no change
                // event is raised.
                if (value != null)
                {
                    m_displayModeImage = value;
                    OnDisplayModeImageChanged(new ServiceEventArgs(this));
                }
            }
        }

        /// <summary>
        /// Gets the <see cref="ISearchConditionViewItem"/> for search item in TitleArea.
        /// </summary>
        public override ISearchConditionViewItem SearchConditionViewItem
        {
            // Each read creates a new control bound to the single shared controller, so every such
            // control edits the same conditions.
            get { return new PhotoSearchConditionControl(m_searchConditionController); }
        }

        /// <summary>
        /// Gets the search condition.
        /// </summary>
        public override ISearchCondition SearchCondition
        {
            get { return m_searchConditionController; }
        }

        /// <summary>
        /// Gets a value indicating whether the media objects of this service can copy.
        /// </summary>
        public override bool CanCopyMediaObjects
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the media objects of this service can delete.
        /// </summary>
        public override bool CanDeleteMediaObjects
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether the media objects of this service can mark.
        /// </summary>
        public override bool CanMarkMediaObjects
        {
            get { return true; }
        }

        /// <summary>
        /// The marked objects list.
        /// </summary>
        public override ReadOnlyCollection<MediaObjectBase> MarkedObjects
        {
            // Read-only wrapper over the live list. It reflects later changes made by SetMark,
            // ResetMark, deletion and OnStarted.
            get { return m_markedObjects.AsReadOnly(); }
        }

        /// <summary>
        /// Gets a value indicating whether the media objects of this service can hide.
        /// </summary>
        public override bool CanHideMediaObjects
        {
            get { return true; }
        }

        /// <summary>
        /// Gets a value indicating whether this photo service has hidden a media objects in the selected view.
        /// </summary>
        public override bool IsAnyMediaObjectsHidden
        {
            get
            {
                // Guards against an empty set or no selection (index -1) before SelectedItem is
                // read.
                if ((0 <= GridView3DContentsSet.SelectedIndex) && (GridView3DContentsSet.SelectedIndex < GridView3DContentsSet.Count))
                {
                    // Any exclusion entry at all for the selected view counts as hidden. The IDs
                    // are not checked against the library. The list is emptied after use, as other
                    // callers of GetExcludePhotoList also do.
                    var photoInfoIDList = (new ExcludePhotoManager()).GetExcludePhotoList(GridView3DContentsSet.SelectedItem);

                    if (photoInfoIDList.Count > 0)
                    {
                        photoInfoIDList.Clear();
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the service has the auto surfing popup.
        /// </summary>
        public override bool HasAutoSurfingPopupWindow
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the size of Auto surfing popup window.
        /// </summary>
        public override System.Drawing.Size AutoSurfingPopupWindowSize
        {
            // Uses the stored preview window size, read from settings on each call.
            get { return (new PhotoSettings()).PreviewWindowSize; }
        }

        /// <summary>
        /// Gets a list of the additional object operation.
        /// </summary>
        public override List<Operation> AdditionalObjectOperations
        {
            get
            {
                var list = new List<Operation>();
                return list;
            }
        }

        /// <summary>
        /// Gets a list of the additional object operation on help.
        /// </summary>
        public override List<Operation> AdditionalObjectHelpOperationsAtCurrentView
        {
            get
            {
                var list = new List<Operation>();
                return list;
            }
        }

        /// <summary>
        /// Gets the command list window settings.
        /// </summary>
        public override ICommandListWindowSettings CommandListWindowSettings
        {
            // A new settings object on every read.
            get { return new PhotoSettings(); }
        }

        #endregion

        #region ServiceBase

        /// <summary>
        /// Start this service after services was registered.
        /// </summary>
        public override void Start()
        {
            // Blocks until the started event is signalled. It starts signalled (see Initialize)
            // and is set again by OnStarted or by a data-changing path that gives it back. As an
            // AutoResetEvent it lets one waiter through and resets, so a start cannot overlap a
            // folder add, refresh or settings update that holds it.
            m_serviceStartedEvent.WaitOne();

            base.Start();
        }

        /// <summary>
        /// Stop this service.
        /// </summary>
        public override void Stop()
        {
            // Clearing the flag makes the next OnStarted treat the start as fresh: it rebuilds the
            // contents set and skips its own SaveSearchCondition call.
            m_isStarted = false;
            // Captures the date period and the names of enabled camera models now, so OnStarted
            // can restore them onto the condition objects it recreates.
            SaveSearchCondition();

            base.Stop();
        }

        /// <summary>
        /// Determines whether this service can open the specified object.
        /// </summary>
        /// <param name="object">The target object.</param>
        /// <returns>
        /// True if this service can open the specified object.
        /// </returns>
        public override bool CanOpen(MediaObjectBase @object)
        {
            PhotoObject photoObject = @object as PhotoObject;
            if (photoObject == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Opens the specified object.
        /// </summary>
        /// <param name="owner">The owner of this operation.</param>
        /// <param name="object">The target object.</param>
        public override void Open(System.Windows.Forms.Form owner, MediaObjectBase @object)
        {
            // The object argument is not used. Opening shows the shared preview window and ticks
            // its manager's checkbox so the toggle matches the window.
            m_previewWindowManager.Show();
            m_previewWindowManager.CheckBox.Checked = true;
        }

        /// <summary>
        /// Determines whether this service can edit the specified object.
        /// </summary>
        /// <param name="object">The target object.</param>
        /// <returns>
        /// True if this service can edit the specified object.
        /// </returns>
        public override bool CanEdit(MediaObjectBase @object)
        {
            PhotoObject photoObject = @object as PhotoObject;
            if (photoObject == null)
            {
                return false;
            }

            // A new launcher is built on each call, so the answer follows the current installation
            // state rather than one cached at start.
            Com.Pelvitia.PC.MediaSurfing.Collaborators.Retouch.Launcher launcher = new Com.Pelvitia.PC.MediaSurfing.Collaborators.Retouch.Launcher();

            if (launcher?.Installed == true)
            {
                return true;
            }

            return false;
        }

        public override void Edit(MediaObjectBase @object)
        {
            PhotoObject photoObject = @object as PhotoObject;

            List<string> fileNameList = new List<string>();
            // The launcher takes a list of paths, so the single file is wrapped in a one-item
            // list.
            fileNameList.Add(photoObject.PathText);

            Com.Pelvitia.PC.MediaSurfing.Collaborators.Retouch.Launcher launcher = new Com.Pelvitia.PC.MediaSurfing.Collaborators.Retouch.Launcher();

            try
            {
                // Process.Start can return null when no new process is started. Close only
                // releases this handle; it does not end the editor, which keeps running after
                // using disposes the handle.
                using (System.Diagnostics.Process editor = Process.Start(launcher.CreateStartInfo(fileNameList)))
                {
                    if (editor != null)
                    {
                        editor.Close();
                    }
                }
            }
            catch (Com.Pelvitia.PC.MediaSurfing.Collaborators.Retouch.CollaboratorNotInstalledException)
            {
                // Every failure below is shown in a message box and swallowed, so Edit does not
                // throw for these cases and the caller continues normally.
                MessageBox.Show(PhotoServiceResources.GetStringResource("RetouchCommand.ExecutionFailedMessage"),
                    PhotoServiceResources.GetStringResource("ApplicationName"));
            }
            catch (Com.Pelvitia.PC.MediaSurfing.Collaborators.Retouch.SetUpFailedException)
            {
                // The set-up failure message is formatted with the launcher's argument file path
                // in its first slot.
                string message = string.Format(CultureInfo.InvariantCulture,
                        PhotoServiceResources.GetStringResource("RetouchCommand.SetUpFailedMessage"),
                        launcher.ArgumentFile);
                MessageBox.Show(message,
                    PhotoServiceResources.GetStringResource("ApplicationName"));
            }
            catch (InvalidOperationException)
            {
                // InvalidOperationException and Win32Exception, both possible from Process.Start,
                // share the generic execution-failed message with the not-installed case.
                MessageBox.Show(PhotoServiceResources.GetStringResource("RetouchCommand.ExecutionFailedMessage"),
                    PhotoServiceResources.GetStringResource("ApplicationName"));
            }
            catch (Win32Exception)
            {
                MessageBox.Show(PhotoServiceResources.GetStringResource("RetouchCommand.ExecutionFailedMessage"),
                    PhotoServiceResources.GetStringResource("ApplicationName"));
            }
        }

        /// <summary>
        /// Determines whether this service can show a popup window of the specified object.
        /// </summary>
        /// <param name="object">The target object.</param>
        /// <returns>
        /// True if this service can show popup window of the specified object.
        /// </returns>
        public override bool CanShowPopup(MediaObjectBase @object)
        {
            PhotoObject photoObject = @object as PhotoObject;
            if (photoObject == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Shows the popup window of the specified object.
        /// </summary>
        /// <param name="owner">The owner of popup window.</param>
        /// <param name="object">The target object.</param>
        public override void ShowPopup(System.Windows.Forms.Form owner, MediaObjectBase @object)
        {
            // Does nothing unless the popup preview setting is on; the setting is re-read on every
            // call.
            if ((new PhotoSettings()).ShowPopupPreviewWindow)
            {
                // One popup window is created and then reused. Its owner is set only at creation,
                // so later calls with another owner keep the first one.
                PopupPreviewWindow window = m_popupPreviewWindow;
                if (window == null)
                {
                    window = new PopupPreviewWindow(@object);
                    m_popupPreviewWindow = window;
                    window.Owner = owner;
                }
                else
                {
                    // The cast assumes a photo, which CanShowPopup checks.
                    window.ChangeObject((PhotoObject)@object);
                }

                // Work area of the screen that holds the owner, which excludes taskbars.
                var screen = Screen.FromControl(owner).WorkingArea;

                // The photo's shorter side is scaled to half the work-area height minus 10,
                // keeping the aspect ratio. Example: a 4000x3000 photo on a 1920x1040 work area
                // gives frameHeight 510, width 4000*510/3000 = 680 and height 680/1.333 = 510. A
                // 3000x4000 photo gives height 680 and width 510.
                var size = m_popupPreviewWindow.PhotoSize;
                var frameHeight = screen.Height / 2 - 10;

                double width1 = size.Width;
                double rate = width1 / size.Height;
                int width, height;
                if (size.Width >= size.Height)
                {
                    double width2 = (double)size.Width * frameHeight;
                    width = (int)(width2 / size.Height);
                    height = (int)((double)width / rate);
                }
                else
                {
                    double height2 = (double)size.Height * frameHeight;
                    height = (int)(height2 / size.Width);
                    width = (int)((double)height * rate);
                }

                // Clamps width, then height, to the work area minus a 10-pixel margin. Each clamp
                // recomputes the other side from the ratio, so the shape is kept.
                if (width > screen.Width - 10)
                {
                    width = screen.Width - 10;
                    height = (int)((double)width / rate);
                }

                if (height > screen.Height - 10)
                {
                    height = screen.Height - 10;
                    width = (int)((double)height * rate);
                }

                var previewWindowSize = new System.Drawing.Size(width, height);
                // Places the window 10 pixels right of and below the cursor, or flips it left or
                // up when it would pass the work-area width or height. Example: cursor at (1500,
                // 900) with a 680x510 window: 1500+680+10 exceeds 1920, so X becomes 810;
                // 900+510+10 exceeds 1040, so Y becomes 380.
                var loc = Cursor.Position;
                if ((width + loc.X + 10) > screen.Width)
                {
                    loc.X += -10 - width;
                }
                else
                {
                    loc.X += 10;
                }

                if ((height + loc.Y + 10) > screen.Height)
                {
                    loc.Y += -10 - height;
                }
                else
                {
                    loc.Y += 10;
                }
                // A flip near the top or left edge can give a negative coordinate, so both are
                // clamped to zero.
                loc.X = Math.Max(0, loc.X);
                loc.Y = Math.Max(0, loc.Y);

                var bounds = new Rectangle(loc, previewWindowSize);

                m_popupPreviewWindow.DesktopBounds = bounds;
                m_popupPreviewWindow.Show();
            }
        }

        /// <summary>
        /// Close the popup window.
        /// </summary>
        public override void ClosePopup()
        {
            // Hides instead of closing, so ShowPopup can reuse the same window and its owner.
            var popup = m_popupPreviewWindow;
            if (popup != null)
            {
                popup.Hide();
            }
        }

        /// <summary>
        /// Copy the Media object in this service.
        /// </summary>
        public override void CopyMediaObjects()
        {
            // Puts the paths of the selected objects on the clipboard as a file-drop list, so
            // other programs can paste them as files.
            var objects = ObjectLibrary.SelectedObjectSet;

            // Clipboard.SetFileDropList throws ArgumentException on an empty collection, so an
            // empty selection returns without touching the clipboard.
            if (objects.Count > 0)
            {
                var fileNameList = new StringCollection();

                foreach (var metadata in objects)
                {
                    fileNameList.Add(metadata.PathText);
                }

                Clipboard.SetFileDropList(fileNameList);
            }
        }

        /// <summary>
        /// Delete the Media object in this service.
        /// </summary>
        public override void DeleteMediaObjects()
        {
            // Deletes the selected photos from the library, the stored photo data and the disk,
            // then rebuilds conditions and views the way a start does.
            var selectedObjectSet = ObjectLibrary.SelectedObjectSet;

            if (selectedObjectSet.Count > 0)
            {
                // Person view currently shown, if any. It is used to tell whether the deletion
                // removes faces from the view the user is looking at.
                var viewItem = GridView3DContentsSet.SelectedItem as PersonSimilarityViewContents;
                PersonViewFaceData targetView = null;
                if (viewItem != null)
                {
                    targetView = viewItem.ViewData as PersonViewFaceData;
                }

                // Fresh load of the stored person-view data: the temporary view plus the saved
                // views.
                var dataManager = new PersonViewDataManager2();

                //Notify the user when a face to delete is used by a person view
                bool deletedFromMultipleViews = false;
                bool deletedFacesBelongToCurrentFacesearchView = false;
                // For each face of each selected photo, the temporary view is checked first and,
                // only when it lacks the face, every saved face view; group entries are skipped
                // because they are not PersonViewFaceData. Any hit raises the warning flag, and a
                // hit in the shown view also turns off the focus choice below.
                foreach (PhotoObject photoObject in selectedObjectSet)
                {
                    foreach (var faceInfo in photoObject.PhotoInfo.PhotoFaceInfoList)
                    {
                        if (dataManager.TemporaryViewData.Faces.Contains(faceInfo))
                        {
                            deletedFromMultipleViews = true;

                            if (dataManager.TemporaryViewData.Equals(targetView))
                            {
                                deletedFacesBelongToCurrentFacesearchView = true;
                            }
                        }
                        else
                        {
                            foreach (var view in dataManager.ViewDataSet)
                            {
                                var viewData = view as PersonViewFaceData;
                                if (viewData == null)
                                {
                                    continue;
                                }

                                if (viewData.Faces.Contains(faceInfo))
                                {
                                    deletedFromMultipleViews = true;

                                    if (viewData.Equals(targetView))
                                    {
                                        deletedFacesBelongToCurrentFacesearchView = true;
                                    }
                                }
                            }
                        }
                    }
                }


                // The warning only informs; the delete confirmation still follows.
                if (deletedFromMultipleViews)
                {
                    var messageVersion1 = PhotoServiceResources.GetStringResource("DeletePersonViewFaceMessage");
                    MessageBox.Show(messageVersion1, PhotoServiceResources.GetStringResource("ApplicationName"));
                }

                // Holding Shift while the command runs deletes permanently; otherwise files go to
                // the recycle bin. The confirmation text follows that choice.
                bool deletePermanently = (Control.ModifierKeys & Keys.Shift) == Keys.Shift;

                var messageVersion2 = deletePermanently ? PhotoServiceResources.GetStringResource("ConfirmDeleteFilesMessage") :
                    PhotoServiceResources.GetStringResource("ConfirmMoveFilesToRecycleBinMessage");
                DialogResult result = MessageBox.Show(messageVersion2,
                    PhotoServiceResources.GetStringResource("ApplicationName"), MessageBoxButtons.YesNo);
                if (result == DialogResult.Yes)
                {
                    //Select the item ahead of the list using the focus
                    MediaObjectBase selectedObject = null;
                    // Picks the item to focus after deletion while ignoring the objects about to
                    // go. When the shown person view loses faces, its contents will change, so the
                    // focus stays null.
                    if (!deletedFacesBelongToCurrentFacesearchView)
                    {
                        var excludeObjects = new List<MediaObjectBase>();
                        excludeObjects.AddRange(ObjectLibrary.SelectedObjectSet);
                        selectedObject = GridView3DContentsSet.SelectedItem.ContentsView.GetFocusedObjectExcludeObjects(excludeObjects);
                    }

                    bool deleteFile = false;
                    string errorMessage = null;
                    Mutex mutex = null;
                    try
                    {
                        // Named mutex shared with every process that touches the photo data. It is
                        // held for the whole removal and released in finally.
                        mutex = new Mutex(false, PhotoApplicationSettings.PhotoApplicationAccessingMutexName);
                        mutex.WaitOne();

                        // Always takes the first selected object. The loop advances only because
                        // removing an object from the library also shortens SelectedObjectSet.
                        while (ObjectLibrary.SelectedObjectSet.Count > 0)
                        {
                            var selectedObject1 = (PhotoObject)ObjectLibrary.SelectedObjectSet[0];

                            var path = selectedObject1.PhotoInfo.Path;

                            // Removes the object from the library, the command targets and the
                            // marked list before touching the disk, so none of them refer to it
                            // even if the file step fails.
                            ObjectLibrary.RemoveObject(selectedObject1);

                            if (CommandTargets.Targets.Contains(selectedObject1))
                            {
                                CommandTargets.Unregister(selectedObject1);
                            }

                            m_markedObjects.Remove(selectedObject1);

                            // Objects without a path are only removed from the library. The stored
                            // photo data is removed before the existence check, so a file already
                            // gone from disk still leaves the database.
                            if (!string.IsNullOrEmpty(path))
                            {
                                PhotoApplication.Instance.DeleteDataFromFile(path);
                                deleteFile = true;

                                if (File.Exists(path))
                                {
                                    if (deletePermanently)
                                    {
                                        File.Delete(path);
                                    }
                                    else
                                    {
                                        // The Visual Basic FileSystem.DeleteFile can send to the
                                        // recycle bin, which File.Delete cannot. OnlyErrorDialogs
                                        // shows the shell's dialogs only when something fails.
                                        FileSystem.DeleteFile(path, UIOption.OnlyErrorDialogs, RecycleOption.SendToRecycleBin);
                                    }
                                }
                            }
                        }

                        GC.KeepAlive(mutex);
                    }

                    catch (FileNotFoundException)
                    {
                        // Any of these exceptions ends the loop at the failing file. Files handled
                        // before it stay deleted, and because deleteFile is already true their
                        // removal is still saved in finally.
                        errorMessage = PhotoServiceResources.GetStringResource("DeleteFile.FileNotFoundExceptionMessage");
                    }
                    catch (InvalidDataException)
                    {
                        errorMessage = PhotoServiceResources.GetStringResource("DeleteFile.InvalidDataExceptionMessage");
                    }
                    catch (UnauthorizedAccessException)
                    {
                        errorMessage = PhotoServiceResources.GetStringResource("DeleteFile.UnauthorizedAccessExceptionMessage");
                    }
                    catch (IOException)
                    {
                        errorMessage = PhotoServiceResources.GetStringResource("DeleteFile.IOExceptionMessage");
                    }
                    catch (NotSupportedException)
                    {
                        errorMessage = PhotoServiceResources.GetStringResource("DeleteFile.NotSupportedExceptionMessage");
                    }
                    finally
                    {
                        //Update the photo DB only when the operation succeeded.
                        if (deleteFile == true)
                        {
                            // Saves it for the application.
                            PhotoApplication.Instance.Save();
                        }
                        
                        // Release the mutex.
                        if (mutex != null)
                        {
                            // Released before Close. This thread owns the mutex through the
                            // WaitOne above, and ReleaseMutex needs the handle still open.
                            mutex.ReleaseMutex();
                            mutex.Close();
                        }
                    }

                    // The error is shown only after the mutex has been released, so the dialog
                    // does not hold up other users of the photo data.
                    if (errorMessage != null)
                    {
                        MessageBox.Show(errorMessage, PhotoServiceResources.GetStringResource("ApplicationName"));
                    }

                    //Update the data only when the operation succeeded.
                    if (deleteFile == false)
                    {
                        return;
                    }

                    // From here the service rebuilds the way OnStarted does. It saves the current
                    // search choices, re-registers dates and camera models from the remaining
                    // objects, rebuilds the date period, restores the choices onto it and rebuilds
                    // the views.
                    SaveSearchCondition();

                    // Starts from empty, so dates and camera models found only on deleted photos
                    // drop out of the condition lists.
                    PhotographingDateTimeManager.Instance.UnregisterAll();
                    CameraModelManager.Instance.UnregisterAll();

                    foreach (PhotoObject obj in ObjectLibrary.ObjectSet)
                    {
                        var dateTime = obj.PhotoInfo.PhotographingDateTime;
                        PhotographingDateTimeManager.Instance.Register(dateTime);
                        CameraModelManager.Instance.Register(obj.PhotoInfo.CameraInfo);
                    }

                    PhotoDateTimeSettings photoSettings = new PhotoDateTimeSettings();
                    TimeSpan beginningTimeOfDay = photoSettings.FirstTimeOfDay;
                    DateTimeUtility dateTimeUtility = new DateTimeUtility(photoSettings.FirstDayOfWeek, beginningTimeOfDay);
                    DateTime defaultBeginningDate = DateTime.Today;
                    DateTime defaultEndingDate = DateTime.Today;
                    // ValueList is read as sorted: its first and last entries bound the default
                    // period. With no photos left, both ends fall back to today.
                    if (PhotographingDateTimeManager.Instance.ValueList.Count > 0)
                    {
                        DateTime firstItemDate = PhotographingDateTimeManager.Instance.ValueList[0];
                        DateTime lastItemDate = PhotographingDateTimeManager.Instance.ValueList[PhotographingDateTimeManager.Instance.ValueList.Count - 1];

                        defaultBeginningDate = dateTimeUtility.AdjustDateByFirstTimeOfDay(firstItemDate);
                        defaultEndingDate = dateTimeUtility.AdjustDateByFirstTimeOfDay(lastItemDate);
                    }
                    DateTimePeriodSearchCondition condition = new DateTimePeriodSearchCondition(
                        PhotographingDateTimeMetadata.MyClassName,
                        defaultBeginningDate,
                        defaultEndingDate);
                    condition.DateTimeUtility = dateTimeUtility;
                    m_searchConditionController.DateTimePeriodCondition = condition;

                    // Puts the saved begin, end and active values and the enabled camera models
                    // back onto the new condition objects.
                    RestoreSearchCondition();

                    ResetContentsSet();

                    ClearAllViewContentsState();

                    PhotoEventCorrelationTableCalculator.Instance.Calculate(ObjectLibrary.ObjectSet);

                    ObjectLibrary.CalculateCorrelations();

                    // Restores the focus chosen before deletion (null when the shown person view
                    // lost faces), then reassigns the view to itself so the selection setter runs
                    // again on the changed data.
                    GridView3DContentsSet.SelectedItem.FocusedObject = selectedObject;
                    GridView3DContentsSet.SelectedItem = GridView3DContentsSet.SelectedItem;
                }
            }
        }

        /// <summary>
        /// Sets the mark.
        /// </summary>
        /// <param name="object">The object.</param>
        public override void SetMark(MediaObjectBase @object)
        {
            this.SetMark(new MediaObjectBase[] { @object });
        }

        /// <summary>
        /// Sets the marks.
        /// </summary>
        /// <param name="objects">The target objects.</param>
        public override void SetMark(IEnumerable<MediaObjectBase> objects)
        {
            bool changed = true;

            foreach (var @object in objects)
            {
                var photoObject = @object as PhotoObject;
                // Only photos whose IsCheck is not already true are changed. Already marked photos
                // and non-photo objects are skipped.
                if (photoObject != null && photoObject.PhotoInfo.IsCheck != changed)
                {
                    photoObject.PhotoInfo.IsCheck = true;
                    // The Contains guard keeps the marked list free of duplicates.
                    if (!m_markedObjects.Contains(photoObject))
                    {
                        m_markedObjects.Add(photoObject);
                    }

                    // Reassigns the shown object to SourceObject, passing the updated photo
                    // through that setter again.
                    if (PropertyProvider.SourceObject != null &&
                        photoObject.Equals(PropertyProvider.SourceObject))
                    {
                        PropertyProvider.SourceObject = photoObject;
                    }

                    // Removes the item's cached grid visual, which was built with the old mark
                    // state.
                    photoObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
                }
            }

            // Saves the check flags under the shared photo-data mutex. This and both events run
            // even when no object changed.
            Mutex mutex = null;
            try
            {
                mutex = new Mutex(false, PhotoApplicationSettings.PhotoApplicationAccessingMutexName);
                mutex.WaitOne();

                PhotoApplication.Instance.SavePhotoCheckFlag();

                GC.KeepAlive(mutex);
            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
            }

            this.OnMarkedObjectsChanged(new ServiceEventArgs(this));

            this.OnThumbnailImageUpdated(new ServiceEventArgs(this));
        }

        /// <summary>
        /// Resets the mark.
        /// </summary>
        /// <param name="object">The object.</param>
        public override void ResetMark(MediaObjectBase @object)
        {
            this.ResetMark(new MediaObjectBase[] { @object });
        }

        /// <summary>
        /// Resets the marks.
        /// </summary>
        /// <param name="objects">The target objects.</param>
        public override void ResetMark(IEnumerable<MediaObjectBase> objects)
        {
            foreach (var @object in objects)
            {
                var photoObject = @object as PhotoObject;
                // Only photos that are currently marked change. Null entries, non-photos and
                // unmarked photos are skipped; the flags are still saved and both events still
                // fire.
                if (photoObject?.PhotoInfo.IsCheck == true)
                {
                    photoObject.PhotoInfo.IsCheck = false;
                    m_markedObjects.Remove(photoObject);

                    if (PropertyProvider.SourceObject != null &&
                        photoObject.Equals(PropertyProvider.SourceObject))
                    {
                        PropertyProvider.SourceObject = photoObject;
                    }

                    photoObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
                }
            }

            Mutex mutex = null;
            try
            {
                mutex = new Mutex(false, PhotoApplicationSettings.PhotoApplicationAccessingMutexName);
                mutex.WaitOne();

                PhotoApplication.Instance.SavePhotoCheckFlag();

                GC.KeepAlive(mutex);
            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
            }

            this.OnMarkedObjectsChanged(new ServiceEventArgs(this));

            this.OnThumbnailImageUpdated(new ServiceEventArgs(this));
        }

        /// <summary>
        /// Determines whether this photo service can rotate the specified object.
        /// </summary>
        /// <param name="object">The target object.</param>
        /// <returns>
        /// True if this photo service can rotate the specified object.
        /// </returns>
        public override bool CanRotate(MediaObjectBase @object)
        {
            PhotoObject photoObject = @object as PhotoObject;
            if (photoObject == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Rotates the specified object.
        /// </summary>
        /// <param name="leftRight">A direction.</param>
        /// <param name="object">Target.</param>
        public override void Rotate(RotateDirection leftRight, MediaObjectBase @object)
        {
            // The cast assumes a photo, which CanRotate requires; for any other object Roll cannot
            // be read and the call fails.
            PhotoObject photoObject = (PhotoObject)@object;

            if (leftRight == RotateDirection.Left)
            {
                // Roll is a quarter-turn index from 0 to 3, counted clockwise. Left steps
                // 0→3→2→1→0; the default arm maps 1 and any out-of-range value to 0.
                switch (photoObject.PhotoInfo.Roll)
                {
                    case 3:
                        photoObject.PhotoInfo.Roll = 2;
                        break;
                    case 2:
                        photoObject.PhotoInfo.Roll = 1;
                        break;
                    case 0:
                        photoObject.PhotoInfo.Roll = 3;
                        break;
                    default:
                        photoObject.PhotoInfo.Roll = 0;
                        break;
                }
            }
            else
            {
                // Right steps the other way, 0→1→2→3→0; the default arm maps 3 and any out-of-range
                // value to 0.
                switch (photoObject.PhotoInfo.Roll)
                {
                    case 2:
                        photoObject.PhotoInfo.Roll = 3;
                        break;
                    case 1:
                        photoObject.PhotoInfo.Roll = 2;
                        break;
                    case 0:
                        photoObject.PhotoInfo.Roll = 1;
                        break;
                    default:
                        photoObject.PhotoInfo.Roll = 0;
                        break;
                }
            }

            // Saves the new Roll and refreshes the thumbnail, the cached visual and any open
            // preview.
            ObjectRotationChanged(photoObject);
        }

        #endregion

        /// <summary>
        /// Hide the media object in this service.
        /// </summary>
        public override void Hide(MediaObjectBase @object)
        {
            this.Hide(new MediaObjectBase[] { @object });
        }

        /// <summary>
        /// Hide the media objects in this service.
        /// </summary>
        public override void Hide(IEnumerable<MediaObjectBase> objects)
        {
            // Hiding is per view: the IDs go into the exclusion list of the selected view only.
            // With no valid selection nothing happens.
            if ((0 <= GridView3DContentsSet.SelectedIndex) && (GridView3DContentsSet.SelectedIndex < GridView3DContentsSet.Count))
            {
                GridView3DContents view = GridView3DContentsSet.SelectedItem;

                var manager = new ExcludePhotoManager();
                // The stored list is extended with the new IDs, skipping non-photo objects. An ID
                // already in the list is added again; nothing removes duplicates here.
                var list = manager.GetExcludePhotoList(view);

                foreach (var obj in objects)
                {
                    var photoObject = obj as PhotoObject;
                    if (photoObject == null)
                    {
                        continue;
                    }
                    list.Add(photoObject.PhotoInfo.GetID());
                }

                // Stores the list, then empties the local copy.
                manager.SetExcludePhotoList(view, list);
                list.Clear();

                var excludeObjects = new List<MediaObjectBase>();
                excludeObjects.AddRange(objects);

                // Focus moves to a neighbour outside the hidden set before the saved layout is
                // dropped.
                view.FocusedObject = view.ContentsView.GetFocusedObjectExcludeObjects(excludeObjects);

                // Drops the saved layout, which still includes the hidden items.
                view.GridViewState = null;

                // A group view's exclusions include those of its member views (see
                // GetExcludePhotoList), so each group that contains this person view also loses
                // its saved layout.
                var personView = view as PersonSimilarityViewContents;

                if (personView != null)
                {
                    foreach (var gridView in GridView3DContentsSet.Items)
                    {
                        var personViewContents = gridView as PersonSimilarityViewContents;
                        if (personViewContents == null)
                        {
                            continue;
                        }
                        var personViewData = personViewContents.ViewData as PersonViewDataGroup;
                        if (personViewData != null && personViewData.ContainsView(personView.ViewData))
                        {
                            personViewContents.GridViewState = null;
                        }
                    }
                }

                // The selection is cleared, and the view is reassigned so the selection setter
                // runs again without the hidden items.
                ObjectLibrary.ClearSelectedObjectSet();

                GridView3DContentsSet.SelectedItem = view;
            }
        }

        /// <summary>
        /// Shows the hidden media objects in this service.
        /// </summary>
        public override void ShowHiddenObjects()
        {
            if ((0 <= GridView3DContentsSet.SelectedIndex) && (GridView3DContentsSet.SelectedIndex < GridView3DContentsSet.Count))
            {
                GridView3DContents view = GridView3DContentsSet.SelectedItem;

                var manager = new ExcludePhotoManager();
                var list = manager.GetExcludePhotoList(view);

                // The dialog gets the list itself. On OK its edited contents are stored; on cancel
                // they are discarded.
                var window = new DeletedPhotoReviveWindow(list);
                if (window.ShowDialog() == DialogResult.OK)
                {
                    manager.SetExcludePhotoList(view, list);
                    list.Clear();

                    var personView = view as PersonSimilarityViewContents;

                    if (personView != null)
                    {
                        foreach (var gridView in GridView3DContentsSet.Items)
                        {
                            var personViewContents = gridView as PersonSimilarityViewContents;
                            if (personViewContents == null)
                            {
                                continue;
                            }
                            var personViewData = personViewContents.ViewData as PersonViewDataGroup;
                            if (personViewData != null && personViewData.ContainsView(personView.ViewData))
                            {
                                personViewContents.GridViewState = null;
                            }
                        }
                    }

                    // Empty exclude set: the focus is recomputed from the view as it is now.
                    var excludeObjects = new List<MediaObjectBase>();

                    view.FocusedObject = view.ContentsView.GetFocusedObjectExcludeObjects(excludeObjects);
                    view.GridViewState = null;


                    GridView3DContentsSet.SelectedItem = view;
                }

                // Emptied on both outcomes; after OK it has already been stored.
                list.Clear();
            }
        }

        /// <summary>
        /// Called when preview window closing.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A System.Windows.Forms.FormClosingEventArgs that contains the event data.</param>
        public void PreviewWindow_Closing(object sender,
            FormClosingEventArgs e)
        {

            // The cast assumes the manager's instance is a PhotoPreviewWindow, which
            // CreatePreviewWindow returns.
            PhotoPreviewWindow previewWindow = (PhotoPreviewWindow)m_previewWindowManager.Instance;

            if (previewWindow != null)
            {
                PhotoSettings settings = new PhotoSettings();
                if (settings != null)
                {
                    // Saves location, size and view mode for CreatePreviewWindow to restore the
                    // next time it builds the window.
                    System.Drawing.Point position = previewWindow.DesktopLocation;
                    settings.PreviewWindowLocation = position;
                    System.Drawing.Size size = previewWindow.Size;
                    settings.PreviewWindowSize = size;
                    if (previewWindow.AdjustWindowRadioButton.Checked)
                    {
                        settings.PreviewWindowViewMode = ImageViewMode.BoundedImage;
                    }
                    else
                    {
                        settings.PreviewWindowViewMode = ImageViewMode.OriginalImage;
                    }

                    // The window stays off next time only when the user closed it and ClosedByUser
                    // is set. CloseSpecialWindow clears ClosedByUser first, so a close done by the
                    // service keeps the window on for the next start.
                    if (e.CloseReason == CloseReason.UserClosing && previewWindow.ClosedByUser)
                    {
                        settings.ShowPreviewWindow = false;
                    }
                    else
                    {
                        settings.ShowPreviewWindow = true;
                    }

                    settings.Save();
                }

                // Drops the owner and this handler, so the closed form keeps no link to the
                // service and this code does not run twice for the same window.
                previewWindow.Owner = null;
                previewWindow.FormClosing -= PreviewWindow_Closing;
            }
        }

        /// <summary>
        /// Determine whether the targeted GridView3DContents has the valid object.
        /// </summary>
        /// <param name="view">The targeted GridView3DContents.</param>
        /// <param name="object">The targeted object.</param>
        /// <returns>True if view has the valid object.</returns>
        public override bool IsViewHavingObject(GridView3DContents view, MediaObjectBase @object)
        {
            PhotoObject photoObject = @object as PhotoObject;
            if (photoObject == null)
            {
                return false;
            }

            // An object hidden in this view is reported as absent, whatever the search conditions
            // say.
            var excludeList = GetExcludePhotoList(view);
            if (excludeList.Contains(photoObject.PhotoInfo.GetID()))
            {
                excludeList.Clear();
                return false;
            }
            excludeList.Clear();

            // Person views test face similarity against the view's own face data, through a new
            // condition forced active. Other views use the shared search condition.
            var personView = view as PersonSimilarityViewContents;
            if (personView != null)
            {
                SimilarLevelSearchCondition condition = new SimilarLevelSearchCondition(FaceListMetadata.MyClassName);
                condition.Active = true;
                condition.FaceSimilarityCondition = personView.ViewData.GetFaceSimilarityCondition();
                return condition.Satisfy(@object);
            }

            return SearchCondition.Satisfy(@object);
        }

        /// <summary>
        /// Starts the special window.
        /// </summary>
        /// <param name="owner">The owner for special window.</param>
        /// <param name="gridView">The target GridView3D.</param>
        public override void StartSpecialWindow(System.Windows.Forms.Form owner, IGridView3D gridView)
        {

            PhotoSettings settings = new PhotoSettings();

            if (settings != null)
            {
                // Each toggle is enabled, then only the windows the settings mark as shown are
                // opened.
                m_personWindow.CheckBox.Enabled = true;
                if (settings.ShowPersonWindow)
                {
                    m_personWindow.Show();
                }

                m_popupPreviewWindowManager.CheckBox.Enabled = true;
                // The popup manager only records the setting here; the popup window itself is
                // built and placed by ShowPopup.
                m_popupPreviewWindowManager.Visible = settings.ShowPopupPreviewWindow;


                m_previewWindowManager.CheckBox.Enabled = true;
                if (settings.ShowPreviewWindow)
                {
                    m_previewWindowManager.Show();
                }

                // The slider toggle is usable only while the event view is selected; in other
                // views it is disabled.
                if ((0 <= GridView3DContentsSet.SelectedIndex) && (GridView3DContentsSet.SelectedIndex < GridView3DContentsSet.Count))
                {
                    if (GridView3DContentsSet.SelectedItem.Equals(m_eventView))
                    {
                        m_eventSliderWindow.CheckBox.Enabled = true;
                        if (settings.ShowSliderWindow)
                        {
                            m_eventSliderWindow.Show();
                        }
                    }
                    else
                    {
                        m_eventSliderWindow.CheckBox.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Closes the special window.
        /// </summary>
        public override void CloseSpecialWindow()
        {

            // Only visible windows are closed. The person and slider windows get WindowStateIsTrue
            // just before Close.
            if (m_personWindow.Visible)
            {
                ((PersonWindow)m_personWindow.Instance).WindowStateIsTrue = true;
                m_personWindow.Close();
            }
            if (m_eventSliderWindow.Visible)
            {
                ((EventViewSliderWindow)m_eventSliderWindow.Instance).WindowStateIsTrue = true;
                m_eventSliderWindow.Close();
            }

            ClosePopup();

            // With ClosedByUser false, PreviewWindow_Closing keeps ShowPreviewWindow on, so the
            // preview comes back when the windows are next started.
            if (m_previewWindowManager.Visible)
            {
                ((PhotoPreviewWindow)m_previewWindowManager.Instance).ClosedByUser = false;
                m_previewWindowManager.Close();
            }
        }

        /// <summary>
        /// Shows the special window according to previous closing.
        /// </summary>
        public override void ShowSpecialWindow()
        {

            // Reverses HideSpecialWindow by making existing instances visible again. The slider
            // goes through Show, and only while the event view is selected.
            PhotoSettings settings = new PhotoSettings();
            if (settings != null)
            {
                if (settings.ShowPersonWindow)
                {
                    m_personWindow.Instance.Visible = true;
                }
                if (settings.ShowSliderWindow
                    && GridView3DContentsSet.SelectedItem.Equals(m_eventView))
                {
                    m_eventSliderWindow.Show();
                }
                if (settings.ShowPreviewWindow)
                {
                    m_previewWindowManager.Instance.Visible = true;
                }
            }
        }

        /// <summary>
        /// Hides the special window temporarily.
        /// </summary>
        public override void HideSpecialWindow()
        {

            // Hides without closing, so the window instances and the ShowXxx settings stay as they
            // were for ShowSpecialWindow.
            if (m_personWindow.Visible)
            {
                m_personWindow.Instance.Visible = false;
            }

            if (m_eventSliderWindow.Visible)
            {
                m_eventSliderWindow.Instance.Visible = false;
            }

            ClosePopup();

            if (m_previewWindowManager.Visible)
            {
                m_previewWindowManager.Instance.Visible = false;
            }
        }

        /// <summary>
        /// Activates Photo service.
        /// </summary>
        /// <param name="comfirmUser">If user confirm is true then call the method make appear a confirm dialogue.</param>
        /// <param name="isOnlyNewFolderAdded">If only new folder is added then call the method make appear a confirm dialogue.</param>
        public void AddNewPhotoFolder(bool comfirmUser, bool isOnlyNewFolderAdded)
        {
            // Applies pending new folders and updated files after an optional confirmation, then
            // restarts the service.
            Mutex mutex = null;
            bool created = false;
            try
            {

                // Asks for initial ownership. created is true only when this call made the named
                // mutex, in which case it already owns it. If any handle to that mutex is open, in
                // this process or another, the call returns at once without waiting.
                mutex = new Mutex(true, PhotoApplicationSettings.PhotoApplicationAccessingMutexName, out created);
                if (!created)
                {
                    return;
                }

                // Waits until the service has started.
                m_serviceStartedEvent.WaitOne();

                // With confirmation, an empty message means nothing is pending and No cancels.
                // Both give back the started event taken above before returning.
                if (comfirmUser)
                {
                    var message = string.Empty;

                    // When only a folder was added, the folder message is used directly. Otherwise
                    // the message depends on which pending lists in the application settings are
                    // non-empty.
                    if (isOnlyNewFolderAdded)
                    {
                        message = PhotoServiceResources.GetStringResource("ConfirmAddNewPhotoFolderMessage");
                    }
                    else
                    {
                        using (var settings = new PhotoApplicationSettings())
                        {
                            if ((settings.NewFolders.Length > 0) && (settings.UpdateFiles.Length > 0))
                            {
                                message = PhotoServiceResources.GetStringResource("ConfirmAddNewPhotoFolderAndUpdateFilesMessage");
                            }
                            else if (settings.NewFolders.Length > 0)
                            {
                                message = PhotoServiceResources.GetStringResource("ConfirmAddNewPhotoFolderMessage");
                            }
                            else if (settings.UpdateFiles.Length > 0)
                            {
                                message = PhotoServiceResources.GetStringResource("ConfirmUpdateFilesMessage");
                            }
                        }
                    }
                    if (string.IsNullOrEmpty(message))
                    {
                        // Allow services to start again.
                        m_serviceStartedEvent.Set();
                        return;
                    }
                    if (MessageBox.Show(message, PhotoServiceResources.GetStringResource("ApplicationName"), MessageBoxButtons.YesNo) == DialogResult.No)
                    {
                        // Allow services to start again.
                        m_serviceStartedEvent.Set();
                        return;
                    }
                }

                // Check the command targets.
                if (!ConfirmToClearAllCommandTarget())
                {
                    // Command targets would be cleared and the user declined, so the started event
                    // is given back and nothing changes.
                    m_serviceStartedEvent.Set();
                    return;
                }

                // Make the initialize data from the photo folders.
                RefreshPhotoData(RefreshTarget.NewFoldersAndUpdateFiles);

                // Stop this service.
                Stop();

                // Restart this service when it is installed and selected.
                if (this.Installed && (ServiceManager.Services.SelectedItem.Equals(this)))
                {
                    StartSync();
                }
                else
                {
                    // When the service is not restarted, the started event taken above is given
                    // back here.
                    m_serviceStartedEvent.Set();
                }

                // Keeps the mutex object reachable to this point. The finally block releases it
                // only when this call created it, and so owns it.
                GC.KeepAlive(mutex);
            }
            finally
            {
                if (mutex != null)
                {
                    if (created)
                    {
                        mutex.ReleaseMutex();
                    }
                    mutex.Close();
                }
            }
        }


        /// <summary>
        /// Activates Photo service.
        /// </summary>
        public void AddNewPhotoFolder()
        {
            // Parameterless form used after a start: it asks for confirmation with the message
            // chosen from the pending folders and files.
            AddNewPhotoFolder(true, false);
        }

        /// <summary>
        /// Open the dialogue to here for adding new photo folder.
        /// </summary>
        public void DoPhotoEmptyOperation()
        {


            // Lets the user pick a first folder, starting in My Pictures. Unlike
            // FileOperation_AddPhotoFolder there is no drive-type check, no confirmation, and no
            // mutex or started-event wait.
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = PhotoServiceResources.GetStringResource(
                                     "SelectAddOnePhotoFolder.Description");
                dialog.SelectedPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.MyPictures);
                dialog.ShowNewFolderButton = false;

                if (DialogResult.OK == dialog.ShowDialog())
                {
                    using (var settings = new PhotoApplicationSettings())
                    {
                        // The folder joins the pending new-folder list only if AddImageFolders
                        // accepted it, and settings are saved only when that list changed.
                        bool added = settings.AddImageFolders(dialog.SelectedPath);

                        if (added)
                        {
                            bool changed = settings.AddNewFolders(dialog.SelectedPath);
                            if (changed)
                            {
                                settings.Save();
                            }
                        }
                    }

                    // Rescans everything even when the folder was already known, then restarts the
                    // service.
                    RefreshPhotoData(RefreshTarget.All);

                    Stop();
                    StartSync();
                }
            }
        }

        /// <summary>
        /// On deselected.
        /// </summary>
        public override void OnDeselect()
        {
            // Finishes a layout save deferred by UpdateSettings: the marked person view stores its
            // current layout before the service loses the selection.
            var state = m_saveViewStateContentsOnNextViewChange;

            if (state != null && state.ContentsView != null)
            {
                m_saveViewStateContentsOnNextViewChange.GridViewState = m_saveViewStateContentsOnNextViewChange.ContentsView.SaveState();

                m_saveViewStateContentsOnNextViewChange = null;
            }

            base.OnDeselect();
        }

        /// <summary>
        /// Shows auto surfing popup window.
        /// </summary>
        /// <param name="item">A target item.</param>
        /// <param name="size">The size of AutoSurfing window.</param>
        /// <param name="location">The location of item.</param>
        /// <param name="owner">The owner form.</param>
        /// <param name="itemMagnificationRatio">The magnification ratio of item.</param>
        public override void ShowAutoSurfingPopupWindow(GridView3DItem item, System.Drawing.Size size, System.Drawing.Point location, Form owner, double itemMagnificationRatio)
        {
            // Only one popup exists: the previous one is closed first, even when item is null.
            CloseAutoSurfingPopupWindow();

            if (item != null)
            {
                AutoSurfingFinalWindow surfingWindow = new AutoSurfingFinalWindow(item, itemMagnificationRatio);
                m_autoSurfingPopupWindow = surfingWindow;

                m_autoSurfingPopupWindow.Location = location;
                m_autoSurfingPopupWindow.Size = size;

                m_autoSurfingPopupWindow.Owner = owner;

                // Disabled before Show, so the popup takes no input and does not take focus from
                // the dialog: Mono focuses a form it shows, whatever its ShowWithoutActivation.
                m_autoSurfingPopupWindow.Enabled = false;

                m_autoSurfingPopupWindow.Show();
            }
        }

        /// <summary>
        /// Closes auto surfing popup window.
        /// </summary>
        public override void CloseAutoSurfingPopupWindow()
        {
            var window = m_autoSurfingPopupWindow;
            if (window != null)
            {
                // The owner is cleared before Close, so closing the popup does not bring its owner
                // window to the front. It is enabled again first: Mono does not close a disabled form.
                window.Owner = null;
                window.Enabled = true;
                m_autoSurfingPopupWindow.Close();
                // Cleared so that a second call does nothing.
                m_autoSurfingPopupWindow = null;
            }
        }

        /// <summary>
        /// Called when auto surfing started.
        /// </summary>
        /// <returns>True if the Service start auto surfing.</returns>
        public override bool OnAutoSurfingStart()
        {
            // Builds the slideshow target list in wrap-around order, starting at the front table.
            CommandTargets targets = new CommandTargets(this);

            // The front table comes from the controller of the core GridView3D behind the selected
            // view.
            var gridView = GridView3DContentsSet.SelectedItem.ContentsView as Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.GridView3D;
            bool addToTargets = false;
            // First pass: the front table and every table after it, across all table groups in
            // order. Example: tables T1 to T5 with T3 in front register T3, T4 and T5.
            foreach (var tableCollection in GridView3DContentsSet.SelectedItem.TableGroupList.Items)
            {
                foreach (var table in tableCollection.Items)
                {
                    if (table.Equals(gridView.Controller.FrontTable))
                    {
                        addToTargets = true;
                    }
                    else if (!addToTargets)
                    {
                        continue;
                    }

                    foreach (var item in table.Items)
                    {
                        targets.Register(item.MediaObject);
                    }
                }
            }

            var frontTableFound = false;

            // Second pass: the tables before the front one, stopping when it is reached.
            // Continuing the example, the full order becomes T3, T4, T5, T1, T2.
            foreach (var tableCollection in GridView3DContentsSet.SelectedItem.TableGroupList.Items)
            {
                foreach (var table in tableCollection.Items)
                {
                    if (table.Equals(gridView.Controller.FrontTable))
                    {
                        frontTableFound = true;
                        break;
                    }

                    foreach (var item in table.Items)
                    {
                        targets.Register(item.MediaObject);
                    }
                }

                // The inner break only leaves the current group; this one leaves the outer loop as
                // well.
                if (frontTableFound)
                {
                    break;
                }
            }

            // The slideshow starts only if something was selected as a target. True is returned
            // either way.
            if (targets.SelectedTargets.Count > 0)
            {
                m_realtimeSlideShowCommand.Execute(targets);
            }

            return true;
        }

        /// <summary>
        /// Whether the specified parameter is a media object supported by this service.
        /// </summary>
        /// <param name="target">The target media object.</param>
        /// <returns>True if the parameter is a media object supported by this service.</returns>
        public override bool IsSupportedObjectType(MediaObjectBase target)
        {
            bool isSupported = target as PhotoObject is null ? false : true;
            return isSupported;
        }

        /// <summary>
        /// Create CommandItemManager for Service.
        /// </summary>
        /// <returns>CommandItemManager.</returns>
        protected override CommandListItemManager CreateCommandListItemManager()
        {
            return new CommandListPhotoItemManager();
        }

        /// <summary>
        /// Create an object handler.
        /// </summary>
        protected override void SetUpObjectHandlers()
        {
            ObjectHandlerManager.AddHandler(new PhotoObjectHandler());
        }

        /// <summary>
        /// Create <see cref="GridView3DContentsSet"/> for this service.
        /// </summary>
        protected override void SetUpGridView3DContentsSet()
        {
            // The five fixed views are built here; person views are added later by
            // ResetContentsSet.
            GridView3DHeaderInfo dateListViewHeaderInfo = new GridView3DHeaderInfo();
            dateListViewHeaderInfo.DisplayName = PhotoServiceResources.GetStringResource("DateListViewDisplayName");
            dateListViewHeaderInfo.Description = PhotoServiceResources.GetStringResource("DateListViewDescription");
            dateListViewHeaderInfo.DisplayImage = (Image)PhotoServiceResources.GetBitmapResource("mode-view_phl");
            dateListViewHeaderInfo.AxisDescriptionImage = (Image)PhotoServiceResources.GetBitmapResource("sp-bgpt0");
            dateListViewHeaderInfo.AxisDescriptionText = PhotoServiceResources.GetStringResource("DateListViewAxisDescription");
            m_dateListView = new DateListViewContents(dateListViewHeaderInfo);

            GridView3DHeaderInfo headerInfo = new GridView3DHeaderInfo();
            headerInfo.DisplayName = PhotoServiceResources.GetStringResource("EventViewDisplayName");
            headerInfo.Description = PhotoServiceResources.GetStringResource("EventViewDescription");
            headerInfo.DisplayImage = (Image)PhotoServiceResources.GetBitmapResource("mode-view_phe");
            headerInfo.AxisDescriptionText = PhotoServiceResources.GetStringResource("EventViewAxisDescription");

            m_eventView = new EventViewContents(headerInfo);

            // SetEventViewSettings reads m_eventView, so it runs only after the event view exists.
            EventViewSettings viewSettings = new EventViewSettings();
            m_eventViewSettings = viewSettings;

            this.SetEventViewSettings(viewSettings);

            GridView3DHeaderInfo dateTimeViewHeaderInfo = new GridView3DHeaderInfo();
            dateTimeViewHeaderInfo.DisplayName = PhotoServiceResources.GetStringResource("DateTimViewDisplayName");
            dateTimeViewHeaderInfo.Description = PhotoServiceResources.GetStringResource("DateTimViewDescription");
            dateTimeViewHeaderInfo.DisplayImage = (Image)PhotoServiceResources.GetBitmapResource("mode-view_phd4");
            dateTimeViewHeaderInfo.AxisDescriptionImage = (Image)PhotoServiceResources.GetBitmapResource("sp-bgpt2");
            dateTimeViewHeaderInfo.AxisDescriptionText = PhotoServiceResources.GetStringResource("DateTimViewAxisDescription");
            m_dateTimeView = new DateTimeViewContents(dateTimeViewHeaderInfo);

            GridView3DHeaderInfo dateHourViewInfo = new GridView3DHeaderInfo();
            dateHourViewInfo.DisplayName = PhotoServiceResources.GetStringResource("DateHourViewDisplayName");
            dateHourViewInfo.Description = PhotoServiceResources.GetStringResource("DateHourViewDescription");
            dateHourViewInfo.DisplayImage = (Image)PhotoServiceResources.GetBitmapResource("mode-view_phd1");
            dateHourViewInfo.AxisDescriptionImage = (Image)PhotoServiceResources.GetBitmapResource("sp-bgpt2_1");
            dateHourViewInfo.AxisDescriptionText = PhotoServiceResources.GetStringResource("DateHourViewAxisDescription");
            m_dateHourView = new DateHourViewContents(dateHourViewInfo);

            GridView3DHeaderInfo smileFaceViewInfo = new GridView3DHeaderInfo();
            smileFaceViewInfo.DisplayName = PhotoServiceResources.GetStringResource("SmileFaceViewDisplayName");
            smileFaceViewInfo.Description = PhotoServiceResources.GetStringResource("SmileFaceViewDescription");
            smileFaceViewInfo.DisplayImage = (Image)PhotoServiceResources.GetBitmapResource("mode-view_phs");
            smileFaceViewInfo.AxisDescriptionText = PhotoServiceResources.GetStringResource("SmileFaceViewAxisDescription");
            m_smileFaceView = new SmileFaceViewContents(smileFaceViewInfo);

            // The calculators must exist before SetUpCalculators, which sets their reference times
            // and units. m_timeOfDayCalcForDateListView is shared by the date-list, date-hour and
            // smile views, and m_dateCalc by four views, so changing one calculator affects every
            // view that uses it.
            m_timeOfDayCalcForDateListView = new TimeOfDayCorrelationCalculator(PhotographingDateTimeMetadata.MyClassName);
            m_eventCalcZ = new PhotoEventCorrelationCalculatorZ(PhotographingDateTimeMetadata.MyClassName);
            m_eventCalcY = new PhotoEventCorrelationCalculatorY(PhotographingDateTimeMetadata.MyClassName);
            m_eventCalcX = new PhotoEventCorrelationCalculatorX(PhotographingDateTimeMetadata.MyClassName);
            m_dateCalc = new DateCorrelationCalculator(PhotographingDateTimeMetadata.MyClassName);
            m_timeOfDayCalc = new TimeOfDayCorrelationCalculator(PhotographingDateTimeMetadata.MyClassName);
            m_timeOfDayCalcForDateTimeViewX = new TimeOfDayCorrelationCalculator(PhotographingDateTimeMetadata.MyClassName);
            m_probabilityCalc = new PhotoFaceListCorrelationCalculator(FaceListMetadata.MyClassName);
            m_smileScoreCalc = new PhotoSmileScoreCorrelationCalculator(FaceListMetadata.MyClassName);

            SetUpCalculators();
            m_dateListView.TimeOfDayCalc = m_timeOfDayCalcForDateListView;
            m_dateListView.DateCalc = m_dateCalc;
            m_eventView.EventCalcZ = m_eventCalcZ;
            m_eventView.EventCalcY = m_eventCalcY;
            m_eventView.EventCalcX = m_eventCalcX;
            m_dateTimeView.DateCalc = m_dateCalc;
            m_dateTimeView.TimeOfDayCalc = m_timeOfDayCalc;
            m_dateTimeView.TimeOfDayCalcForX = m_timeOfDayCalcForDateTimeViewX;
            m_dateHourView.DateCalc = m_dateCalc;
            m_dateHourView.TimeOfDayCalc = m_timeOfDayCalcForDateListView;
            m_smileFaceView.TimeOfDayCalc = m_timeOfDayCalcForDateListView;
            m_smileFaceView.DateCalc = m_dateCalc;
            m_smileFaceView.SmileScoreCalc = m_smileScoreCalc;

            // Each calculator is registered with the object library once, however many views share
            // it.
            ObjectLibrary.AddCalculator(m_timeOfDayCalcForDateListView);
            ObjectLibrary.AddCalculator(m_eventCalcZ);
            ObjectLibrary.AddCalculator(m_eventCalcY);
            ObjectLibrary.AddCalculator(m_eventCalcX);
            ObjectLibrary.AddCalculator(m_dateCalc);
            ObjectLibrary.AddCalculator(m_timeOfDayCalc);
            ObjectLibrary.AddCalculator(m_timeOfDayCalcForDateTimeViewX);
            ObjectLibrary.AddCalculator(m_probabilityCalc);
            ObjectLibrary.AddCalculator(m_smileScoreCalc);

            SetDisplayModeImage();
        }

        /// <summary>
        /// Create <see cref="IThumbnailImageLoader"/> oject.
        /// </summary>
        protected override void SetUpImageLoaders()
        {
            // Both flags are on, so the loader manager keeps going after an image loads and after
            // a load fails.
            ImageLoaderManager.ManagerContinuesOnImageLoaded = true;
            ImageLoaderManager.ManagerContinuesOnImageLoadFailed = true;
            ImageLoaderManager.AddLoader(new PhotoThumbnailImageLoader());
            // The base adds the user thumbnail loader after this one, so it is tried first.
            base.SetUpImageLoaders();

            // Loaded thumbnails are stored on their objects by HandleThumbnailImageLoaded.
            ImageLoaderManager.ImageLoaded += new EventHandler<ThumbnailImageLoaderImageLoadedEventArgs>(HandleThumbnailImageLoaded);
        }

        /// <summary>
        /// Create command item.
        /// </summary>
        protected override void SetUpCommands()
        {
            // When the date-adjust command finishes, the metadata, captions and correlations of
            // its targets are rebuilt.
            AdjustPhotographingDateTimeCommand command2 = new AdjustPhotographingDateTimeCommand();
            command2.ExecutionEnded += AdjustPhotographingDateTimeCommand_ExecutionEnded;

            CopyToMediaCommand command3 = new CopyToMediaCommand();
            // Kept in a field because OnAutoSurfingStart runs it directly.
            m_realtimeSlideShowCommand = new RealtimeSlideShowCommand();
            MuveeCommand command5 = new MuveeCommand();
            PrintCommand command6 = new PrintCommand();
            PrintIndexCommand command7 = new PrintIndexCommand();
            MakePostCardCommand command8 = new MakePostCardCommand();
            MakeCalendarCommand command9 = new MakeCalendarCommand();
            MakePhotoSealCommand command10 = new MakePhotoSealCommand();
            MakeScrnSaverCommand command11 = new MakeScrnSaverCommand();
            MakeSlideShowCommand command12 = new MakeSlideShowCommand();
            MakeGadgetSlideShowCommand command13 = new MakeGadgetSlideShowCommand();
            SendMailStillCommand command14 = new SendMailStillCommand();
            EffectPhotoCommand command15 = new EffectPhotoCommand();
            MakeWallPaperCommand command16 = new MakeWallPaperCommand();
            MakeClockCommand command17 = new MakeClockCommand();

            // Commands are added in this order, and then the base set-up runs.
            Commands.Add(command2);
            Commands.Add(command3);
            Commands.Add(m_realtimeSlideShowCommand);
            Commands.Add(command5);
            Commands.Add(command6);
            Commands.Add(command7);
            Commands.Add(command8);
            Commands.Add(command9);
            Commands.Add(command10);
            Commands.Add(command11);
            Commands.Add(command12);
            Commands.Add(command13);
            Commands.Add(command14);
            Commands.Add(command15);
            Commands.Add(command16);
            Commands.Add(command17);

            base.SetUpCommands();
        }

        /// <summary>
        /// Create property providers.
        /// </summary>
        protected override void SetUpPropertyProviders()
        {
            // The base adds the user thumbnail preview first, so it wins over the photo's own.
            base.SetUpPropertyProviders();
            // Text items come from PhotoObject's provider; the preview provider builds local image
            // previews.
            PropertyProvider.TextItemProviders.Add(PhotoObject.TextItemProvider);

            var previewItemProvider = new PropertyWindowItemProvider<MediaObjectBase, PropertyWindowPreviewItem>(new Converter<MediaObjectBase, PropertyWindowPreviewItem>(LocalImagePreviewItem.ProvideLocalImagePreviewItem));
 
            PropertyProvider.PreviewItemProviders.Add(previewItemProvider);
        }

        /// <summary>
        /// Create <see cref="SpecialWindowManager"/> for this service.
        /// </summary>
        protected override void SetUpSpecialWindowSet()
        {
            // PersonWindow
            Image onDown1 = PhotoServiceResources.GetBitmapResource("title-stat7on_dw");
            Image onMouseOn1 = PhotoServiceResources.GetBitmapResource("title-stat7on_mo");
            Image onUp1 = PhotoServiceResources.GetBitmapResource("title-stat7on_up");
            Image offDown1 = PhotoServiceResources.GetBitmapResource("title-stat7off_dw");
            Image offMouseOn1 = PhotoServiceResources.GetBitmapResource("title-stat7off_mo");
            Image offUp1 = PhotoServiceResources.GetBitmapResource("title-stat7off_up");
            Image disabled1 = PhotoServiceResources.GetBitmapResource("title-stat_dw");
            // Each manager gets a creation delegate, a display name and seven images, passed in
            // the same order and keys that SetSpecialWindowCheckBoxImage uses when the skin
            // changes.
            m_personWindow = new SpecialWindowManager(
                CreatePersonWindow,
                PhotoServiceResources.GetStringResource("PersonWindowName"),
                onDown1, onMouseOn1, onUp1, offDown1, offMouseOn1, offUp1, disabled1, false, false);
            SpecialWindowSet.Add(m_personWindow);

            // EventViewSliderWindow
            Image onDown2 = PhotoServiceResources.GetBitmapResource("title-stat8on_dw");
            Image onMouseOn2 = PhotoServiceResources.GetBitmapResource("title-stat8on_mo");
            Image onUp2 = PhotoServiceResources.GetBitmapResource("title-stat8on_up");
            Image offDown2 = PhotoServiceResources.GetBitmapResource("title-stat8off_dw");
            Image offMouseOn2 = PhotoServiceResources.GetBitmapResource("title-stat8off_mo");
            Image offUp2 = PhotoServiceResources.GetBitmapResource("title-stat8off_up");
            Image disabled2 = PhotoServiceResources.GetBitmapResource("title-stat_dw");
            m_eventSliderWindow = new SpecialWindowManager(
                CreateSliderWindow,
                PhotoServiceResources.GetStringResource("SliderWindowName"),
                onDown2, onMouseOn2, onUp2, offDown2, offMouseOn2, offUp2, disabled2, false, false);
            SpecialWindowSet.Add(m_eventSliderWindow);

            // PopupWindow
            Image onDown3 = PhotoServiceResources.GetBitmapResource("title-stat9on_dw");
            Image onMouseOn3 = PhotoServiceResources.GetBitmapResource("title-stat9on_mo");
            Image onUp3 = PhotoServiceResources.GetBitmapResource("title-stat9on_up");
            Image offDown3 = PhotoServiceResources.GetBitmapResource("title-stat9off_dw");
            Image offMouseOn3 = PhotoServiceResources.GetBitmapResource("title-stat9off_mo");
            Image offUp3 = PhotoServiceResources.GetBitmapResource("title-stat9off_up");
            Image disabled3 = PhotoServiceResources.GetBitmapResource("title-stat_dw");
            // CreatePopupPreviewWindow builds no form; the popup shown is ShowPopup's own window.
            // FormClosed on this manager turns the popup setting off again.
            m_popupPreviewWindowManager = new SpecialWindowManager(
                CreatePopupPreviewWindow,
                PhotoServiceResources.GetStringResource("PopupPreviewWindowName"),
                onDown3, onMouseOn3, onUp3, offDown3, offMouseOn3, offUp3, disabled3, false, true);
            m_popupPreviewWindowManager.FormClosed += PopupPreviewWindowManager_FormClosed;
            SpecialWindowSet.Add(m_popupPreviewWindowManager);

            // PreviewWindow
            Image onDown4 = PhotoServiceResources.GetBitmapResource("title-stat10on_dw");
            Image onMouseOn4 = PhotoServiceResources.GetBitmapResource("title-stat10on_mo");
            Image onUp4 = PhotoServiceResources.GetBitmapResource("title-stat10on_up");
            Image offDown4 = PhotoServiceResources.GetBitmapResource("title-stat10off_dw");
            Image offMouseOn4 = PhotoServiceResources.GetBitmapResource("title-stat10off_mo");
            Image offUp4 = PhotoServiceResources.GetBitmapResource("title-stat10off_up");
            Image disabled4 = PhotoServiceResources.GetBitmapResource("title-stat_dw");
            m_previewWindowManager = new SpecialWindowManager(
                CreatePreviewWindow,
                PhotoServiceResources.GetStringResource("PreviewWindowName"),
                onDown4, onMouseOn4, onUp4, offDown4, offMouseOn4, offUp4, disabled4, false, false);
            SpecialWindowSet.Add(m_previewWindowManager);

        }

        /// <summary>
        /// Create file operation item.
        /// </summary>
        protected override void SetUpFileOperations()
        {
            Operation op1 = new Operation(FileOperation_Refresh);
            op1.DisplayName = PhotoServiceResources.GetStringResource("FileOperation.RefreshName");

            AcquireFilesLauncher launcher = new AcquireFilesLauncher();

            Operation op2 = new Operation(FileOperation_Import);
            op2.DisplayName = PhotoServiceResources.GetStringResource("FileOperation.ImportName");
            // Import is enabled only when the acquire launcher reports itself installed at set-up
            // time.
            op2.Enabled = launcher.Installed;

            Operation op3 = new Operation(FileOperation_AddPhotoFolder);
            op3.DisplayName = PhotoServiceResources.GetStringResource("FileOperation.AddPhotoFolderName");

            // add items.
            FileOperations.Add(op1);
            FileOperations.Add(op2);
            FileOperations.Add(op3);
        }

        /// <summary>
        /// Set objects to object library when service was started.
        /// </summary>
        /// <param name="e">A <see cref="ServiceEventArgs" /> that contains the event data.</param>
        protected override void OnStarted(ServiceEventArgs e)
        {
            // Installs the photo filter, combining the deletion, exclusion and current photo
            // conditions, on the library before any view is selected.
            ObjectLibrary.Filter = m_searchConditionManager;

            PhotoDateTimeSettings photoSettings = new PhotoDateTimeSettings();

            TimeSpan beginningTimeOfDay = photoSettings.FirstTimeOfDay;
            DateTimeUtility dateTimeUtility = new DateTimeUtility(photoSettings.FirstDayOfWeek, beginningTimeOfDay);
            DateTime defaultBeginningDate = DateTime.Today;
            DateTime defaultEndingDate = DateTime.Today;
            // ValueList is read as sorted: its first and last dates, adjusted to the first time of
            // day, bound the default period. With no photos, both ends are today.
            if (PhotographingDateTimeManager.Instance.ValueList.Count > 0)
            {
                DateTime firstItemDate = PhotographingDateTimeManager.Instance.ValueList[0];
                DateTime lastItemDate = PhotographingDateTimeManager.Instance.ValueList[PhotographingDateTimeManager.Instance.ValueList.Count - 1];

                defaultBeginningDate = dateTimeUtility.AdjustDateByFirstTimeOfDay(firstItemDate);
                defaultEndingDate = dateTimeUtility.AdjustDateByFirstTimeOfDay(lastItemDate);
            }
            DateTimePeriodSearchCondition condition = new DateTimePeriodSearchCondition(
                PhotographingDateTimeMetadata.MyClassName,
                            defaultBeginningDate,
                            defaultEndingDate);
            condition.DateTimeUtility = dateTimeUtility;

            // On a start without a preceding Stop, the user's current choices are saved before the
            // condition object is replaced. After Stop they were already saved there.
            if (m_isStarted)
            {
                SaveSearchCondition();
            }

            m_searchConditionController.DateTimePeriodCondition = condition;
            // The month-day condition gets the same first-day-of-week and first-time-of-day rules
            // as the date period.
            m_searchConditionController.MonthDayCondition.DateTimeUtility = dateTimeUtility;

            RestoreSearchCondition();

            // Only the first start after Stop, or the very first start, rebuilds the view set from
            // the possibly changed data.
            if (!m_isStarted)
            {
                ResetContentsSet();
            }

            // Set the view mode.
            if (!m_initializeSelectedView)
            {
                // Runs once per service instance and selects the view whose display name was
                // saved, if it can be selected. The flag keeps OnSelectedGridView3DContentsChanged
                // out, so UpdateObjectLibraryForView is called directly.
                var photoSettings1 = new PhotoSettings();
                foreach (var contents in GridView3DContentsSet.Items)
                {
                    if (!photoSettings1.SelectedViewName.Equals(contents.HeaderInfo.DisplayName))
                    {
                        continue;
                    }
                    if (contents.CanSelect)
                    {
                        m_isResettingContentsSet = true;

                        GridView3DContentsSet.SelectedItem = contents;
                        m_isResettingContentsSet = false;

                        UpdateObjectLibraryForView(contents);

                    }
                    break;
                }
                m_initializeSelectedView = true;
            }

            // Get the marked list.
            m_markedObjects.Clear();
            // Rebuilds the marked list from the stored check flags of every library object. The
            // cast assumes every object is a photo.
            foreach (PhotoObject photoObject in ObjectLibrary.ObjectSet)
            {
                if (photoObject.PhotoInfo.IsCheck)
                {
                    m_markedObjects.Add(photoObject);
                }
            }

            m_isStarted = true;

            base.OnStarted(e);
            // Signals one waiter: Start or a data-changing path such as AddNewPhotoFolder,
            // refresh, settings update or Reinitialize.
            m_serviceStartedEvent.Set();

            // A requested folder add runs once after this start, and the flag is then cleared.
            if (DoAddNewPhotoFolderAfterStarted)
            {
                AddNewPhotoFolder();
            }
            DoAddNewPhotoFolderAfterStarted = false;
        }

        /// <summary>
        /// Set search conditions of Preview into <see cref="MediaObjectLibrary"/>, when the GridView3DContents has be changed.
        /// </summary>
        /// <param name="e">A <see cref="ServiceEventArgs" /> that contains the event data.</param>
        protected override void OnSelectedGridView3DContentsChanged(ServiceEventArgs e)
        {

            // Skipped entirely, base handler included, while views are being swapped in code.
            if (!m_isResettingContentsSet)
            {
                // Stores the layout of the person view that UpdateSettings marked for a deferred
                // save before switching away from it.
                var viewState = m_saveViewStateContentsOnNextViewChange;

                if (viewState != null && viewState.ContentsView != null)
                {
                    viewState = m_saveViewStateContentsOnNextViewChange;
                    viewState.GridViewState = viewState.ContentsView.SaveState();

                    m_saveViewStateContentsOnNextViewChange = null;
                }

                if ((0 <= GridView3DContentsSet.SelectedIndex) && (GridView3DContentsSet.SelectedIndex < GridView3DContentsSet.Count))
                {
                    // During a trial (settings dialog or person search), the shown view's name is
                    // not saved as the remembered view.
                    if (m_selectedViewBeforeTryViewSetting == null)
                    {
                        var settings = new PhotoSettings();
                        settings.SelectedViewName = GridView3DContentsSet.SelectedItem.HeaderInfo.DisplayName;
                        settings.Save();
                    }

                    // Points the library filter at this view's condition and exclusions.
                    UpdateObjectLibraryForView(GridView3DContentsSet.SelectedItem);

                    PhotoSettings photoSettings = new PhotoSettings();

                    if (photoSettings != null)
                    {
                        // The slider is offered only for the event view while this service is the
                        // selected one. Anywhere else it is closed, and its toggle is disabled and
                        // unchecked.
                        if (GridView3DContentsSet.SelectedItem.Equals(m_eventView) &&
                            ServiceManager.Services.SelectedItem.Equals(this))
                        {
                            m_eventSliderWindow.CheckBox.Enabled = true;
                            if (photoSettings.ShowSliderWindow)
                            {
                                m_eventSliderWindow.Show();
                            }
                            else
                            {
                                m_eventSliderWindow.Close();
                            }

                            m_eventSliderWindow.CheckBox.Checked = photoSettings.ShowSliderWindow;
                        }
                        else
                        {
                            if (m_eventSliderWindow.Instance != null)
                            {
                                (m_eventSliderWindow.Instance as EventViewSliderWindow).WindowStateIsTrue = true;
                            }
                            m_eventSliderWindow.Close();

                            m_eventSliderWindow.CheckBox.Enabled = false;
                            m_eventSliderWindow.CheckBox.Checked = false;
                        }
                    }
                }

                base.OnSelectedGridView3DContentsChanged(e);
            }
        }

        /// <summary>
        /// Called when the layout of GridView3DContents was changed.
        /// </summary>
        /// <param name="contents">A GridView3DContentsChanged.</param>
        protected override void OnGridView3DContentsLayoutChanged(GridView3DContents contents)
        {
            // The exclusion list is emptied once layout is done; UpdateObjectLibraryForView fills
            // it again on the next selection.
            m_excludeObjectSearchCondition.ExcludePhotoInfoIDList.Clear();

            // A string[] is passed as the params object[] itself, so the count fills slot {0}. For
            // example, 1234 objects put "1234" into the total format.
            var str = new string[] { ObjectLibrary.ObjectSet.Count.ToString() };
            TotalObjectCount = string.Format(CultureInfo.CurrentUICulture, m_totalObjectCountFormat, str);

            PhotoSearchConditionManager searchCondition = m_searchConditionManager;

            // A result count is shown only while a photo condition is active. The items of every
            // table in the laid-out view are summed; tables of 12, 30 and 8 items give 50.
            if (searchCondition.PhotoSearchCondition != null && searchCondition.PhotoSearchCondition.Active)
            {
                int count = 0;

                foreach (var table in contents.AllTables)
                {
                    count += table.Items.Count;
                }

                var searchResult = new string[] { count.ToString() };
                SearchResultObjectCount = string.Format(CultureInfo.CurrentUICulture, m_searchResultObjectCountFormat, searchResult);
            }
            else
            {
                SearchResultObjectCount = string.Empty;
            }
        }

        /// <summary>
        /// Called when the size of GridViewItem was changed.
        /// </summary>
        /// <param name="e">A <see cref="GridViewSettingChangedEventArgs"/> object contains the event data.</param>
        protected override void OnGridViewItemSizeChanged(GridViewSettingChangedEventArgs e)
        {
            // Saves a new thumbnail size and takes the row count from the settings.
            var changeItemSize = false;
            PhotoThumbnailSettings photoThumbnailSetting = new PhotoThumbnailSettings();

            if (GridViewItemSize != photoThumbnailSetting.Size)
            {
                photoThumbnailSetting.Size = GridViewItemSize;
                photoThumbnailSetting.Save();

                changeItemSize = true;
            }

            GridViewItemCount = photoThumbnailSetting.CurrentItemsCountInRow;

            // The base handler runs with UpdateNow false. When the size changed, this method saves
            // the layout and reassigns the view itself.
            e.UpdateNow = false;

            base.OnGridViewItemSizeChanged(e);

            if (changeItemSize)
            {
                GridView3DContentsSet.SelectedItem.GridViewState =
                    GridView3DContentsSet.SelectedItem.ContentsView.SaveState();

                GridView3DContentsSet.SelectedItem = GridView3DContentsSet.SelectedItem;
            }
        }

        /// <summary>
        /// Called when the <see cref="MediaSurfingSkinManager"/>'s selected skin was changed.
        /// </summary>
        protected override void OnSkinManagerSelectedSkinChanged()
        {
            // Reloads every skinned image: the mode image, the view icons and the window toggle
            // images.
            SetDisplayModeImage();
            SetViewIconImage();
            SetSpecialWindowCheckBoxImage();
        }

        #region private fields

        /// <summary>
        /// True from OnStarted until Stop. It decides whether OnStarted saves conditions first and
        /// whether it rebuilds the contents set.
        /// </summary>
        bool m_isStarted;
        /// <summary>
        /// Set while views are replaced or selected in code; OnSelectedGridView3DContentsChanged
        /// does nothing while it is true.
        /// </summary>
        bool m_isResettingContentsSet;
        /// <summary>
        /// The view selected before a trial began. Non-null means a trial is running, and it is the
        /// view UpdateSettings returns to.
        /// </summary>
        GridView3DContents m_selectedViewBeforeTryViewSetting;
        /// <summary>
        /// Person view whose layout is saved on the next view change or on deselect.
        /// </summary>
        GridView3DContents m_saveViewStateContentsOnNextViewChange;

        DateListViewContents m_dateListView;
        EventViewContents m_eventView;
        DateTimeViewContents m_dateTimeView;
        DateHourViewContents m_dateHourView;

        /// <summary>
        /// The temporary person view. It is created once in ResetContentsSet and then updated in
        /// place from PersonViewDataManager2.TemporaryViewData.
        /// </summary>
        PersonSimilarityViewContents m_temporaryPersonView;
        /// <summary>
        /// Trial person view used by the settings dialog. It shows a clone of the edited data, not
        /// the dialog's own object.
        /// </summary>
        PersonSimilarityViewContents m_tryPersonView;

        PhotoEventCorrelationCalculator m_eventCalcZ;
        PhotoEventCorrelationCalculator m_eventCalcY;
        PhotoEventCorrelationCalculator m_eventCalcX;
        DateCorrelationCalculator m_dateCalc;
        TimeOfDayCorrelationCalculator m_timeOfDayCalcForDateTimeViewX;
        TimeOfDayCorrelationCalculator m_timeOfDayCalc;
        TimeOfDayCorrelationCalculator m_timeOfDayCalcForDateListView;
        PhotoSmileScoreCorrelationCalculator m_smileScoreCalc;
        SmileFaceViewContents m_smileFaceView;
        PhotoFaceListCorrelationCalculator m_probabilityCalc;

        /// <summary>
        /// Library filter installed in OnStarted, combining the deletion, exclusion and current
        /// photo conditions.
        /// </summary>
        PhotoSearchConditionManager m_searchConditionManager;
        DeleteObjectSearchCondition m_deleteObjectSearchCondition;
        /// <summary>
        /// Excluded IDs of the selected view, filled by UpdateObjectLibraryForView and emptied
        /// after layout.
        /// </summary>
        ExcludeObjectSearchCondition m_excludeObjectSearchCondition;

        /// <summary>
        /// User search conditions, shared by every title-area control and by SearchCondition.
        /// </summary>
        PhotoSearchConditionController m_searchConditionController;
        /// <summary>
        /// Similarity condition used as the photo condition while a person view is selected.
        /// </summary>
        SimilarLevelSearchCondition m_similarLevelSearchCondition;

        SpecialWindowManager m_personWindow;
        SpecialWindowManager m_eventSliderWindow;
        SpecialWindowManager m_popupPreviewWindowManager;
        SpecialWindowManager m_previewWindowManager;
        PhotoPreviewWindow m_previewWindow;
        PopupPreviewWindow m_popupPreviewWindow;
        EventViewSettings m_eventViewSettings;
        MediaObjectBase m_lastClickedItem;
        Image m_displayModeImage;
        string m_personViewNameFormat;
        string m_personGroupViewNameFormat;
        string m_personViewDescription;
        Image m_personViewAxisDescriptionImage;
        string m_personViewAxisDescriptionText;
        Image m_eventViewAxisDescriptionImageAsc;
        Image m_eventViewAxisDescriptionImageDesc;

        /// <summary>
        /// Layout saved when a settings trial starts. While it is non-null, UpdateSettings restores
        /// it and reselects the view.
        /// </summary>
        GridViewState m_gridViewState;
        /// <summary>
        /// Layout of the temporary person view before a person search, put back on cancel.
        /// </summary>
        GridViewState m_temporaryPersonViewState;

        /// <summary>
        /// Auto-reset gate between starts and stored-data changes; see Start and OnStarted.
        /// </summary>
        AutoResetEvent m_serviceStartedEvent;
        /// <summary>
        /// Names of the enabled camera models kept across restarts. Names are used instead of
        /// indexes because the model list can be rebuilt in another order.
        /// </summary>
        List<string> m_enabledCameraModelSearchCondition;
        /// <summary>
        /// Date period condition captured by SaveSearchCondition; RestoreSearchCondition copies its
        /// values onto the new one.
        /// </summary>
        DateTimePeriodSearchCondition m_dateTimePeriodSerchCondition;
        /// <summary>
        /// Set once OnStarted has restored the saved view, so the restore runs only once.
        /// </summary>
        bool m_initializeSelectedView;

        AutoSurfingFinalWindow m_autoSurfingPopupWindow;
        RealtimeSlideShowCommand m_realtimeSlideShowCommand;
        
        string m_totalObjectCountFormat;
        string m_searchResultObjectCountFormat;

        /// <summary>
        /// Marked photos, kept in step with PhotoInfo.IsCheck by the mark, delete and start paths.
        /// </summary>
        List<MediaObjectBase> m_markedObjects;

        /// <summary>
        /// The person search dialog while it is open; null otherwise.
        /// </summary>
        PersonSearchWindow m_personSerchWindow;

        #endregion

        #region private method

        /// <summary>
        /// Runs once from each constructor, after InitializeComponent. It loads names and images
        /// and creates the condition objects that later set-up and OnStarted rely on.
        /// </summary>
        private void Initialize()
        {
            base.DisplayName = PhotoServiceResources.GetStringResource("ServiceDisplayName");
            // Allows thumbnails of objects that are not on screen to be released.
            base.CanDisposeThumnailImageWhileObjectIsNotDisplayed = true;

            // Grid item size and row count start from the saved thumbnail settings.
            PhotoThumbnailSettings photoThumbnailSettings = new PhotoThumbnailSettings();
            base.GridViewItemSize = photoThumbnailSettings.Size;
            base.GridViewItemCount = photoThumbnailSettings.CurrentItemsCountInRow;

            m_deleteObjectSearchCondition = new DeleteObjectSearchCondition();
            m_excludeObjectSearchCondition = new ExcludeObjectSearchCondition();

            // The manager combines the deletion and exclusion conditions; the photo condition is
            // set per view later.
            m_searchConditionManager = new PhotoSearchConditionManager();
            m_searchConditionManager.DeleteObjectCondition = m_deleteObjectSearchCondition;
            m_searchConditionManager.ExcludeObjectCondition = m_excludeObjectSearchCondition;

            m_searchConditionController = new PhotoSearchConditionController();

            // Active from the start, because UpdateObjectLibraryForView installs it unchanged
            // whenever a person view is selected.
            m_similarLevelSearchCondition = new SimilarLevelSearchCondition(FaceListMetadata.MyClassName);
            m_similarLevelSearchCondition.Active = true;

            m_personViewNameFormat = PhotoServiceResources.GetStringResource("PersonSimilarityViewNameFormat.Face");
            m_personGroupViewNameFormat = PhotoServiceResources.GetStringResource("PersonSimilarityViewNameFormat.FaceGroup");
            m_personViewDescription = PhotoServiceResources.GetStringResource("PersonSimilarityViewDescription");
            m_personViewAxisDescriptionImage = PhotoServiceResources.GetBitmapResource("sp-bgpt3");
            m_personViewAxisDescriptionText = PhotoServiceResources.GetStringResource("PersonViewAxisDescription");

            m_eventViewAxisDescriptionImageAsc = PhotoServiceResources.GetBitmapResource("sp-bgpt1b");
            m_eventViewAxisDescriptionImageDesc = PhotoServiceResources.GetBitmapResource("sp-bgpt1");

            // Created signalled, so the first Start does not block.
            m_serviceStartedEvent = new AutoResetEvent(true);
            m_enabledCameraModelSearchCondition = new List<string>();

            var applicationSettings = new PhotoApplicationSettings();
            var photoSettings = new PhotoSettings();
            if (applicationSettings != null)
            {
                // A true PersonWindowView in the application settings turns the person window on;
                // a false one leaves the photo setting as it is.
                if (photoSettings != null && applicationSettings.PersonWindowView)
                {
                    photoSettings.ShowPersonWindow = applicationSettings.PersonWindowView;
                    photoSettings.Save();
                }
                applicationSettings.Dispose();
            }

            m_totalObjectCountFormat = PhotoServiceResources.GetStringResource("TotalObjectCountFormat");
            m_searchResultObjectCountFormat = PhotoServiceResources.GetStringResource("SearchResultObjectCountFormat");

            m_markedObjects = new List<MediaObjectBase>();
        }

        private void SetUpCalculators()
        {
            PhotoDateTimeSettings settings = new PhotoDateTimeSettings();

            TimeSpan beginningTimeOfDay = settings.FirstTimeOfDay;
            DateTimeUtility dateTimeUtility = new DateTimeUtility(settings.FirstDayOfWeek,
                beginningTimeOfDay);

            // The reference point is tomorrow at the first time of day. With a first time of day
            // of 4 hours, it is tomorrow at 04:00.
            TimeSpan oneDay = new TimeSpan(1, 0, 0, 0);
            DateTime referenceDate = DateTime.Today + oneDay + dateTimeUtility.FirstTimeOfDay;
            // The event table calculator uses the same week and day rules.
            PhotoEventCorrelationTableCalculator.Instance.DateTimeAdjuster = dateTimeUtility;

            m_dateCalc.ReferenceDate = referenceDate;
            m_dateCalc.BeginningTimeOfDay = dateTimeUtility.FirstTimeOfDay;

            m_timeOfDayCalc.ReferenceTime = referenceDate;
            m_timeOfDayCalc.BeginningTimeOfDay = dateTimeUtility.FirstTimeOfDay;
            // The unit differs per calculator: one minute here; one minute with a cap of 60*24/6 =
            // 240 units (four hours) for the date-time X axis; one second for the date-list
            // calculator.
            TimeSpan minuteUnitTime = new TimeSpan(0, 1, 0);
            m_timeOfDayCalc.UnitTimeSpan = minuteUnitTime;

            m_timeOfDayCalcForDateTimeViewX.ReferenceTime = referenceDate;
            m_timeOfDayCalcForDateTimeViewX.BeginningTimeOfDay = dateTimeUtility.FirstTimeOfDay;
            m_timeOfDayCalcForDateTimeViewX.UnitTimeSpan = new TimeSpan(0, 1, 0);
            m_timeOfDayCalcForDateTimeViewX.MaxUnits = 60 * 24 / 6;

            m_timeOfDayCalcForDateListView.ReferenceTime = referenceDate;
            m_timeOfDayCalcForDateListView.BeginningTimeOfDay = dateTimeUtility.FirstTimeOfDay;
            TimeSpan secondUnitTime = new TimeSpan(0, 0, 1);
            m_timeOfDayCalcForDateListView.UnitTimeSpan = secondUnitTime;
        }

        private void HandleThumbnailImageLoaded(object sender, ThumbnailImageLoaderImageLoadedEventArgs e)
        {
            // Locks the object while its thumbnail is replaced and its cached visual dropped, so
            // code that locks the same object sees both changes or neither. Only the first image
            // is used, and a failed load changes nothing.
            var target = e.TargetObject;

            if (e.Succeeded)
            {
                lock (target)
                {
                    target.ThumbnailImage = e.ThumbnailImages[0];
                    target.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
                }
            }
        }

        private void AdjustPhotographingDateTimeCommand_ExecutionEnded(object sender, CommandEventArgs e)
        {
            // Applies the date change to the command's selected targets.
            PhotographingDateTimeChanged(CommandTargets.SelectedTargets);
        }

        /// <summary>
        /// Reset the GridView3DContents for Photo.
        /// Type of GridView3DContents is registered here.
        /// </summary>
        private void ResetContentsSet()
        {
            // Set for the whole rebuild and cleared in finally, so none of the removals or
            // additions run the selection handler.
            m_isResettingContentsSet = true;

            try
            {
                // Selected position, or -1 when the set is empty. It is restored below if still in
                // range; otherwise the first view is selected.
                int oldSelectedIdx = -1;
                if (GridView3DContentsSet.Count > 0)
                {
                    oldSelectedIdx = GridView3DContentsSet.SelectedIndex;
                }

                // Saved person views are rebuilt as new objects, so their layouts are carried
                // over, keyed by ViewData. The temporary and trial views are reused objects and
                // are left out. Each ViewData must occur once here, because Dictionary.Add throws
                // on a repeated key.
                var personViewGridViewStateMap = new Dictionary<PersonViewDataBase, GridViewState>();
                while (GridView3DContentsSet.Count > 0)
                {
                    var personViewContents = GridView3DContentsSet.Items[0] as PersonSimilarityViewContents;

                    if (personViewContents != null &&
                        !personViewContents.Equals(m_temporaryPersonView) &&
                        !personViewContents.Equals(m_tryPersonView))
                    {
                        personViewGridViewStateMap.Add(personViewContents.ViewData,
                            personViewContents.GridViewState);
                    }
                    GridView3DContentsSet.Remove(GridView3DContentsSet.Items[0]);
                }

                // Fresh load of the stored person-view data on every rebuild.
                PersonViewDataManager2 personViewData = new PersonViewDataManager2();

                // Fixed order: date list, event, date-time, date-hour and smile, then the
                // temporary person view, then the saved person views in stored order. The kept
                // selection index depends on this order.
                GridView3DContentsSet.Add(m_dateListView);
                GridView3DContentsSet.Add(m_eventView);
                GridView3DContentsSet.Add(m_dateTimeView);
                GridView3DContentsSet.Add(m_dateHourView);
                GridView3DContentsSet.Add(m_smileFaceView);

                // The first rebuild creates the temporary view. Later rebuilds change it only when
                // the stored data differs, and then also drop its layout.
                if (m_temporaryPersonView == null)
                {
                    var headerInfo = new GridView3DHeaderInfo();
                    headerInfo.DisplayName = PhotoServiceResources.GetStringResource("TemporaryPersonViewDisplayName");
                    headerInfo.Description = PhotoServiceResources.GetStringResource("TemporaryPersonViewDescription");
                    headerInfo.AxisDescriptionImage = m_personViewAxisDescriptionImage;
                    headerInfo.AxisDescriptionText = this.m_personViewAxisDescriptionText;
                    var temporaryPersonView = new PersonSimilarityViewContents(headerInfo,
                        personViewData.TemporaryViewData);

                    m_temporaryPersonView = temporaryPersonView;
                    temporaryPersonView.TimeOfDayCalc = m_timeOfDayCalc;
                    m_temporaryPersonView.DateCalc = m_dateCalc;
                    m_temporaryPersonView.ProbabilityCalc = m_probabilityCalc;

                    // checks the temporary person view has any face. if not, update flags and icon image 
                    var canSelect = personViewData.TemporaryViewData.Faces.Count > 0;
                    m_temporaryPersonView.CanSelect = canSelect;
                    if (m_temporaryPersonView.CanSelect)
                    {
                        var iconSize = GridView3DContentsManager.DisplayImageSize;
                        m_temporaryPersonView.HeaderInfo.DisplayImage = (Image)personViewData.TemporaryViewData.GetIconImage(iconSize);
                    }
                }
                else if (!personViewData.TemporaryViewData.Equals(m_temporaryPersonView.ViewData))
                {
                    m_temporaryPersonView.GridViewState = null;
                    m_temporaryPersonView.ViewData = personViewData.TemporaryViewData;

                    // checks the temporary person view has any face. if not, update flags and icon image 
                    m_temporaryPersonView.CanSelect = personViewData.TemporaryViewData.Faces.Count > 0;
                    if (m_temporaryPersonView.CanSelect)
                    {
                        System.Drawing.Size iconSize = GridView3DContentsManager.DisplayImageSize;
                        m_temporaryPersonView.HeaderInfo.DisplayImage = (Image)personViewData.TemporaryViewData.GetIconImage(iconSize);
                    }
                    else
                    {
                        m_temporaryPersonView.HeaderInfo.DisplayImage = null;
                    }
                }

                GridView3DContentsSet.Add(m_temporaryPersonView);

                foreach (var data in personViewData.ViewDataSet)
                {
                    var headerInfo = new GridView3DHeaderInfo();
                    // Face views and group views use different name formats; the name fills slot
                    // {0}.
                    var personViewNameFormat = m_personViewNameFormat;
                    if (!data.GetType().Equals(typeof(PersonViewFaceData)))
                    {
                        personViewNameFormat = m_personGroupViewNameFormat;
                    }

                    var tmp = new object[] { data.Name };
                    headerInfo.DisplayName = string.Format(CultureInfo.CurrentUICulture, personViewNameFormat, tmp);
                    // In WinForms text a single & marks a mnemonic, so it is doubled to show
                    // literally. "A & B" becomes "A && B".
                    headerInfo.DisplayName = headerInfo.DisplayName.Replace("&", "&&");
                    headerInfo.Description = m_personViewDescription;
                    headerInfo.AxisDescriptionImage = m_personViewAxisDescriptionImage;
                    headerInfo.AxisDescriptionText = m_personViewAxisDescriptionText;

                    if (data.Faces.Count > 0)
                    {
                        System.Drawing.Size iconSize = GridView3DContentsManager.DisplayImageSize;
                        headerInfo.DisplayImage = (Image)data.GetIconImage(iconSize);
                    }

                    var personSimilarityViewContents = new PersonSimilarityViewContents(headerInfo, data);

                    GridViewState mapObject;
                    // Restores the layout saved above for the same person data.
                    if (personViewGridViewStateMap.TryGetValue(data, out mapObject))
                    {
                        personSimilarityViewContents.GridViewState = mapObject;
                    }

                    personSimilarityViewContents.TimeOfDayCalc = m_timeOfDayCalc;
                    personSimilarityViewContents.DateCalc = m_dateCalc;
                    personSimilarityViewContents.ProbabilityCalc = m_probabilityCalc;

                    GridView3DContentsSet.Add(personSimilarityViewContents);
                }

                // The position is kept, not the object. With index 7 selected and 8 views after
                // the rebuild, 7 stays selected; with only 6 views, index 0 is selected.
                if (oldSelectedIdx > -1 && GridView3DContentsSet.Count > oldSelectedIdx)
                {
                    GridView3DContentsSet.SelectedIndex = oldSelectedIdx;
                }
                else if (GridView3DContentsSet.Count > 0)
                {
                    // selects initial contents of GridView3D
                    GridView3DContentsSet.SelectedIndex = 0;
                }
            }
            finally
            {
                m_isResettingContentsSet = false;
            }
        }

        /// <summary>
        /// Create a Form instance of PersonWindow.
        /// It is used for the window specified by a creation delegate
        /// of a <see cref="SpecialWindowManager"/> object.
        /// </summary>
        private Form CreatePersonWindow(SpecialWindowCreateArgs args)
        {
            // Gives the window the grid view from the creation args, or null if it is not the core
            // GridView3D, and turns its create-view request into a person search.
            var personWindow = new PersonWindow();
            personWindow.GridView3D = args.GridView as Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.GridView3D;
            personWindow.CreatePersonView += PersonWindow_CreatePersonView;

            return personWindow;
        }

        /// <summary>
        /// Create a Form instance of EventViewSlider.
        /// It is used for the window specified by a creation delegate
        /// of a <see cref="SpecialWindowManager"/> object.
        /// </summary>
        private Form CreateSliderWindow(SpecialWindowCreateArgs args)
        {
            var sliderWindow = new EventViewSliderWindow();
            // The slider edits the same EventViewSettings object the service holds; TrySetting
            // applies it.
            sliderWindow.EventViewSetting = m_eventViewSettings;
            sliderWindow.TrySetting += EventViewSliderWindow_TrySetting;

            return sliderWindow;
        }

        /// <summary>
        /// Creates the popup preview window.
        /// </summary>
        /// <param name="args">
        /// the creation parameter.
        /// </param>
        /// <returns>
        /// a form object
        /// </returns>
        private Form CreatePopupPreviewWindow(SpecialWindowCreateArgs args)
        {
            // Turning the toggle on builds no form. It saves the setting, marks the manager
            // visible and ticks the checkbox; ShowPopup shows the real popup.
            var settings = new PhotoSettings();
            settings.ShowPopupPreviewWindow = true;
            settings.Save();

            m_popupPreviewWindowManager.Visible = true;
            if (m_popupPreviewWindowManager.CheckBox != null)
            {
                m_popupPreviewWindowManager.CheckBox.Checked = true;
            }

            // Returning null leaves the manager without a window instance.
            return null;
        }

        /// <summary>
        /// Create a Form instance of PhotoPreviewWindow.
        /// It is used for the window specified by a creation delegate
        /// of a <see cref="SpecialWindowManager"/> object.
        /// </summary>
        private Form CreatePreviewWindow(SpecialWindowCreateArgs args)
        {
            // The preview shares the service's PropertyProvider. Closing, rotation and edit
            // requests come back to this service.
            var previewWindow = new PhotoPreviewWindow(PropertyProvider);
            previewWindow.FormClosing += PreviewWindow_Closing;
            previewWindow.RotationChanged += new EventHandler(PreviewWindow_RotationChanged);
            previewWindow.EditButtonClicked += new EventHandler(PreviewWindow_EditButtonClicked);

            PhotoSettings photoSettings = new PhotoSettings();
            if (photoSettings != null)
            {
                // A saved size is used only if both sides are positive, and each side is capped at
                // the work area: 2500x900 on a 1920x1040 work area becomes 1920x900.
                if (photoSettings.PreviewWindowSize.Width > 0
                    && photoSettings.PreviewWindowSize.Height > 0)
                {
                    previewWindow.Size = photoSettings.PreviewWindowSize;

                    var screen = Screen.FromControl(previewWindow).WorkingArea;
                    int width = previewWindow.Size.Width;
                    int height = previewWindow.Size.Height;

                    if (previewWindow.Size.Width > screen.Width)
                    {
                        width = screen.Width;
                    }
                    if (previewWindow.Size.Height > screen.Height)
                    {
                        height = screen.Height;
                    }

                    previewWindow.Size = new System.Drawing.Size(width, height);
                }

                var point = photoSettings.PreviewWindowLocation;
                var adjustedPoint = photoSettings.AdjustSubWindowDesktopLocation(previewWindow, point);
                previewWindow.DesktopLocation = adjustedPoint;

                if (photoSettings.PreviewWindowViewMode == ImageViewMode.BoundedImage)
                {
                    previewWindow.AdjustWindowRadioButton.Checked = true;
                }
                else
                {
                    previewWindow.OriginalSizeRadioButton.Checked = true;
                }
            }

            using (var settings = new PhotoApplicationSettings())
            {
                // The face-frame checkbox starts from the application settings.
                previewWindow.ViewFrameCheckBox.Checked = settings.PreviewWindowViewFaceFrame;
            }

            return previewWindow;
        }

        /// <summary>
        /// Called when PopupPreviewWindow is closed using CheckBox(Window Manager)'s operation.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A System.Windows.Forms.FormClosedEventArgs that contains the event data.</param>
        private void PopupPreviewWindowManager_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The reverse of CreatePopupPreviewWindow: setting off, manager hidden, checkbox
            // cleared, popup hidden.
            PhotoSettings settings = new PhotoSettings();
            settings.ShowPopupPreviewWindow = false;
            settings.Save();

            m_popupPreviewWindowManager.Visible = false;
            if (m_popupPreviewWindowManager.CheckBox != null)
            {
                m_popupPreviewWindowManager.CheckBox.Checked = false;
            }
            ClosePopup();
        }

        /// <summary>
        /// Called when PhotoSettings is saved.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e"></param>
        private void SettingControlManager_Saved(object sender, EventArgs e)
        {
            PhotoSettingControlManager manager = sender as PhotoSettingControlManager;
            if (manager != null)
            {
                // Ends any trial by dropping the trial layout and the pre-trial view before
                // UpdateSettings runs. UpdateSettings then keeps the current view and does not
                // restore the old layout.
                m_gridViewState = null;
                m_selectedViewBeforeTryViewSetting = null;

                // Views whose exclusion list changed lose their saved layout.
                foreach (GridView3DContents view in GridView3DContentsSet.Items)
                {
                    if (manager.IsExcludePhotoListChanged(view))
                    {
                        view.GridViewState = null;
                    }
                }

                this.UpdateSettings(manager);
            }
        }

        /// <summary>
        /// Called when PhotoSettings is canceled.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e"></param>
        private void SettingControlManager_Canceled(object sender, EventArgs e)
        {
            PhotoSettingControlManager manager = sender as PhotoSettingControlManager;
            if (manager != null)
            {
                // Runs while the pre-trial view and layout are still set, so UpdateSettings
                // returns to where the trial began; only then is the trial state cleared.
                this.UpdateSettings(manager);

                m_gridViewState = null;
                m_selectedViewBeforeTryViewSetting = null;
            }
        }

        /// <summary>
        /// Called when EventView setting is try on PhotoSetting.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e"></param>
        private void SettingControlManager_TryEventViewSetting(object sender, EventArgs e)
        {
            PhotoSettingControlManager manager = sender as PhotoSettingControlManager;

            if (manager != null)
            {
                // Saves State
                if (m_gridViewState == null)
                {
                    // The first trial of a session saves the event view's layout and the view
                    // selected before it; later trials keep those.
                    m_gridViewState = m_eventView.ContentsView.SaveState();
                }

                // Saves SelectedItem
                if (m_selectedViewBeforeTryViewSetting == null)
                {
                    m_selectedViewBeforeTryViewSetting = GridView3DContentsSet.SelectedItem;
                }

                // Updates EventView
                m_eventView.GridViewState = null;
                // Copies the three trial values onto the live settings object, reapplies them,
                // recalculates correlations and shows the event view.
                m_eventViewSettings.IsDisplayOrderDateAscending = manager.EventViewSettingData.IsDisplayOrderDateAscending;
                m_eventViewSettings.SheetDistributionValue = manager.EventViewSettingData.SheetDistributionValue;
                m_eventViewSettings.ThumbnailDistributionValue = manager.EventViewSettingData.ThumbnailDistributionValue;
                this.SetEventViewSettings(m_eventViewSettings);
                ObjectLibrary.CalculateCorrelations();
                GridView3DContentsSet.SelectedItem = m_eventView;
            }
        }

        /// <summary>
        /// Called when PersonView setting is try on PhotoSetting.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e"></param>
        private void SettingControlManager_TryPersonViewSetting(object sender, EventArgs e)
        {
            PhotoSettingControlManager manager = sender as PhotoSettingControlManager;

            if (manager != null && manager.CurrentPersonViewData != null)
            {
                // Saves State
                if (m_gridViewState == null)
                {
                    // The first trial saves the selected view's layout in m_gridViewState and on
                    // the view itself, so going back to that view restores it.
                    m_gridViewState = GridView3DContentsSet.SelectedItem.ContentsView.SaveState();
                }

                // Saves SelectedItem
                if (m_selectedViewBeforeTryViewSetting == null)
                {
                    var selectedItem = GridView3DContentsSet.SelectedItem;
                    m_selectedViewBeforeTryViewSetting = selectedItem;
                    selectedItem.GridViewState = m_gridViewState;
                }

                // Updatess PersonView
                if (m_tryPersonView == null)
                {
                    // The trial view is built once and then reused with new data. It always shows
                    // a clone of the dialog's data.
                    var gridViewHeaderInfo = new GridView3DHeaderInfo();
                    gridViewHeaderInfo.DisplayName = string.Empty;
                    gridViewHeaderInfo.Description = m_personViewDescription;
                    gridViewHeaderInfo.AxisDescriptionImage = m_personViewAxisDescriptionImage;
                    gridViewHeaderInfo.AxisDescriptionText = m_personViewAxisDescriptionText;

                    PersonSimilarityViewContents tryPersonView = new PersonSimilarityViewContents(gridViewHeaderInfo,
                        manager.CurrentPersonViewData.Clone());
                    this.m_tryPersonView = tryPersonView;
                    tryPersonView.TimeOfDayCalc = m_timeOfDayCalc;
                    m_tryPersonView.DateCalc = m_dateCalc;
                    m_tryPersonView.ProbabilityCalc = m_probabilityCalc;
                }
                else
                {
                    m_tryPersonView.ViewData = manager.CurrentPersonViewData.Clone();
                }

                if (m_tryPersonView.ViewData.Faces.Count > 0)
                {
                    var size = GridView3DContentsManager.DisplayImageSize;
                    m_tryPersonView.HeaderInfo.DisplayImage = (Image)m_tryPersonView.ViewData.GetIconImage(size);
                }
                // ResetContentsSet does not bring the trial view back, so it is added again when
                // it is missing.
                if (!GridView3DContentsSet.Items.Contains(m_tryPersonView))
                {
                    GridView3DContentsSet.Add(m_tryPersonView);
                }
                m_tryPersonView.GridViewState = null;
                GridView3DContentsSet.SelectedItem = m_tryPersonView;
            }
        }

        /// <summary>
        /// Update Photo Settings
        /// </summary>
        /// <param name="settingManager">The value of PhotoSettingControlManager</param>
        private void UpdateSettings(PhotoSettingControlManager settingManager)
        {

            // Chooses the view to show afterwards: the event view when the set is empty, otherwise
            // the selected view, or the pre-trial view while a trial is running.
            GridView3DContents selectedView = m_eventView;

            if (!GridView3DContentsSet.IsEmpty)
            {
                selectedView = GridView3DContentsSet.SelectedItem;
            }

            var viewBeforeTrySetting = m_selectedViewBeforeTryViewSetting;

            if (viewBeforeTrySetting != null)
            {
                selectedView = viewBeforeTrySetting;
            }

            // changeView means the event settings changed and correlations must be recalculated.
            // changeFolder means the selected view must be reselected so it reloads.
            bool changeView = false;

            Mutex mutex = null;

            // Whether the mutex is owned or not.
            bool lockFolder = false;

            // Whether the service started event has to be set again or not.
            bool waitingForService = false;

            // Whether the selected view has to be updated or not.
            bool changeFolder = false;

            try
            {
                // Changes that alter stored photo data take the shared mutex and the started
                // event, so no start or other data change can overlap. The finally block gives
                // both back.
                if (settingManager.IsPhotoFolderAdded || settingManager.IsPhotoFolderRemoved
                    || settingManager.IsIgnoreFolderSettingChanged || settingManager.IsFaceImportSettingChanged
                    || settingManager.IsAutoRotateSettingChanged)
                {
                    mutex = new Mutex(false, PhotoApplicationSettings.PhotoApplicationAccessingMutexName);
                    mutex.WaitOne();
                    lockFolder = true;

                    m_serviceStartedEvent.WaitOne();
                    waitingForService = true;
                }

                if (settingManager.IsPhotoFolderRemoved)
                {
                    // Data of removed folders is deleted and saved before anything is rebuilt.
                    foreach (string removedFolder in settingManager.RemovedPhotoFolders)
                    {
                        PhotoApplication.Instance.DeleteDataFromFolder(removedFolder);
                    }

                    PhotoApplication.Instance.Save();
                }

                if (settingManager.IsFaceImportSettingChanged)
                {
                    // Turning face import off deletes the stored face data. Turning it on is
                    // handled by the rescan below.
                    if (!settingManager.IsFaceImportEnabled)
                    {
                        PhotoApplication.Instance.DeleteFaceData();
                    }
                }

                // New event settings from the dialog replace the service's object, are applied,
                // and reach an open slider window.
                if (!m_eventViewSettings.Equals(settingManager.EventViewSettingData))
                {
                    // Updateeventview
                    var viewSettings = settingManager.EventViewSettingData;
                    this.m_eventViewSettings = viewSettings;
                    this.SetEventViewSettings(viewSettings);
                    var specialWindow = m_eventSliderWindow;
                    if (specialWindow != null && specialWindow.Instance != null)
                    {
                        (m_eventSliderWindow.Instance as EventViewSliderWindow).EventViewSetting = m_eventViewSettings;
                    }

                    changeView = true;
                    m_eventView.GridViewState = null;

                    // If selected the eventview, the eventview changed by the ResetContentsSet's method.
                    // Then processing delays until the processing ended here.
                    if (!GridView3DContentsSet.IsEmpty &&
                        (0 <= GridView3DContentsSet.SelectedIndex) && (GridView3DContentsSet.SelectedIndex < GridView3DContentsSet.Count))
                    {
                        if (m_eventView.Equals(selectedView))
                        {
                            changeFolder = true;
                        }
                    }
                }

                // Person view data may have changed, so the whole set is rebuilt and the old
                // person contents objects are replaced.
                ResetContentsSet();

                var updateSelectedItem = false;

                // A person view chosen earlier is a stale object after the rebuild. Its
                // replacement is the new view whose name matches the edited person data (the last
                // one if several match). When nothing matches, the event view is used.
                if (selectedView.GetType().Equals(typeof(PersonSimilarityViewContents)))
                {
                    changeFolder = true;
                    GridView3DContents temporaryView = m_eventView;

                    if (settingManager.CurrentPersonViewData != null)
                    {
                        foreach (var item in GridView3DContentsSet.Items)
                        {
                            var personSimilarityViewContents = item as PersonSimilarityViewContents;
                            if (personSimilarityViewContents == null)
                            {
                                continue;
                            }

                            if (personSimilarityViewContents.ViewData.Name.Equals(settingManager.CurrentPersonViewData.Name))
                            {
                                temporaryView = personSimilarityViewContents;
                                // The replacement takes over the old view's control and table
                                // groups. If face import, the exclusions and the face list are all
                                // unchanged, no reload is needed.
                                personSimilarityViewContents.ContentsView = selectedView.ContentsView;
                                personSimilarityViewContents.SetTableGroupList(selectedView.TableGroupList);
                                if (!settingManager.IsFaceImportSettingChanged)
                                {
                                    bool isDifferentFaceList =
                                        !personSimilarityViewContents.ViewData.Equals(
                                        (selectedView as PersonSimilarityViewContents).ViewData);

                                    if (!settingManager.IsExcludePhotoListChanged(personSimilarityViewContents) && !isDifferentFaceList)
                                    {
                                        changeFolder = false;
                                        updateSelectedItem = true;
                                    }
                                }
                            }
                        }
                    }
                    selectedView = temporaryView;
                }

                // A saved trial layout always forces a reselect, so the layout can be restored.
                if (m_gridViewState != null)
                {
                    changeFolder = true;
                }

                // Selected silently; any reload happens through the changeFolder path below.
                m_isResettingContentsSet = true;
                GridView3DContentsSet.SelectedItem = selectedView;
                m_isResettingContentsSet = false;

                if (settingManager.IsPhotoFolderRemoved
                    || (settingManager.IsFaceImportSettingChanged && settingManager.IsFaceImportEnabled))
                {
                    changeFolder = true;
                }

                // Changed exclusions force a reload, with focus moved to an item that is still
                // visible.
                if (settingManager.IsExcludePhotoListChanged(GridView3DContentsSet.SelectedItem))
                {
                    changeFolder = true;

                    if (GridView3DContentsSet.SelectedItem.ContentsView != null)
                    {
                        var excludeObjects = new List<MediaObjectBase>();
                        GridView3DContentsSet.SelectedItem.FocusedObject =
                            GridView3DContentsSet.SelectedItem.ContentsView.GetFocusedObjectExcludeObjects(excludeObjects);
                    }
                }

                PhotoThumbnailSettings photoThumbnailSetting = new PhotoThumbnailSettings();
                // A new thumbnail size also forces a reload. The layout is saved first only when
                // no other reload is pending.
                if (GridViewItemSize != photoThumbnailSetting.Size)
                {
                    GridViewItemSize = photoThumbnailSetting.Size;
                    GridViewItemCount = photoThumbnailSetting.CurrentItemsCountInRow;

                    if (!changeFolder && GridView3DContentsSet.SelectedItem.ContentsView != null)
                    {
                        GridView3DContentsSet.SelectedItem.GridViewState =
                            GridView3DContentsSet.SelectedItem.ContentsView.SaveState();
                    }

                    changeFolder = true;
                }

                bool refreshed = false;

                // These changes need photos rescanned, so the user is asked first. One message is
                // chosen by priority: folder added (with a face or rotate variant), then ignore
                // folders, then face import, then auto-rotate.
                if (settingManager.IsPhotoFolderAdded || settingManager.IsIgnoreFolderSettingChanged
                    || (settingManager.IsFaceImportSettingChanged && settingManager.IsFaceImportEnabled)
                    || (settingManager.IsAutoRotateSettingChanged && settingManager.IsAutoRotateEnabled))
                {
                    var folderChangedMessage = string.Empty;
                    if (settingManager.IsPhotoFolderAdded)
                    {
                        if ((settingManager.IsFaceImportSettingChanged && settingManager.IsFaceImportEnabled) ||
                            (settingManager.IsAutoRotateSettingChanged && settingManager.IsAutoRotateEnabled))
                        {
                            folderChangedMessage = PhotoServiceResources.GetStringResource("ConfirmImportFaceAndAddNewPhotoFolderMessage");
                        }
                        else
                        {
                            folderChangedMessage = PhotoServiceResources.GetStringResource("ConfirmAddNewPhotoFolderMessage");
                        }
                    }
                    else if (settingManager.IsIgnoreFolderSettingChanged)
                    {
                        folderChangedMessage = PhotoServiceResources.GetStringResource("ConfirmChangeIgnoreFolderMessage");
                    }
                    else if (settingManager.IsFaceImportSettingChanged && settingManager.IsFaceImportEnabled)
                    {
                        folderChangedMessage = PhotoServiceResources.GetStringResource("ConfirmImportFaceMessage");
                    }
                    else
                    {
                        folderChangedMessage = PhotoServiceResources.GetStringResource("ConfirmAutoRotateMessage");
                    }

                    DialogResult result = MessageBox.Show(folderChangedMessage,
                        PhotoServiceResources.GetStringResource("ApplicationName"), MessageBoxButtons.YesNo);

                    if (result == DialogResult.Yes)
                    {
                        // User committed the force to update photo data and confirms operation item targets.
                        if ((settingManager.IsPhotoFolderRemoved) || (ConfirmToClearAllCommandTarget()))
                        {
                            // With a removed folder, the command-target question is skipped;
                            // otherwise the user must agree to clear the targets. A plain folder
                            // add scans only new folders and updated files.
                            var target = RefreshTarget.NewFoldersAndUpdateFiles;
                            // Ignore-folder, auto-rotate-on and face-import-on changes rescan
                            // everything.
                            if (settingManager.IsIgnoreFolderSettingChanged
                                || (settingManager.IsAutoRotateSettingChanged && settingManager.IsAutoRotateEnabled)
                                || (settingManager.IsFaceImportSettingChanged && settingManager.IsFaceImportEnabled))
                            {
                                target = RefreshTarget.All;
                            }
                            RefreshPhotoData(target);

                            GridView3DContentsSet.SelectedItem.FocusedObject = null;

                            Stop();
                            StartSync();

                            // Cleared so the finally block does not Set the started event after
                            // this restart.
                            waitingForService = false;
                            refreshed = true;
                        }
                    }
                }

                // Without a rescan, a removal still restarts the service; other changes reload
                // only what they touched.
                if (!refreshed)
                {
                    if (settingManager.IsPhotoFolderRemoved)
                    {
                        this.ClearAllViewContentsState();

                        GridView3DContentsSet.SelectedItem.FocusedObject = null;

                        Stop();
                        StartSync();

                        waitingForService = false;
                    }
                    else
                    {
                        if (changeView)
                        {
                            ObjectLibrary.CalculateCorrelations();
                        }

                        if (changeFolder)
                        {
                            // Restores the layout saved when the trial began, then reassigns the
                            // view so the selection setter runs again.
                            var state = m_gridViewState;
                            if (state != null)
                            {
                                GridView3DContentsSet.SelectedItem.GridViewState = state;
                            }

                            GridView3DContentsSet.SelectedItem = GridView3DContentsSet.SelectedItem;
                        }
                        else
                        {
                            // Turning face import off makes an open person window update its face
                            // data.
                            if (settingManager.IsFaceImportSettingChanged && !settingManager.IsFaceImportEnabled)
                            {
                                if (m_personWindow.Visible)
                                {
                                    var personWindow = m_personWindow.Instance as PersonWindow;
                                    personWindow.UpdateFaceData();
                                }
                            }

                            // A saved person view is marked for a deferred layout save (see
                            // OnDeselect); the temporary view is not.
                            if (GridView3DContentsSet.SelectedItem.GetType().Equals(typeof(PersonSimilarityViewContents)) &&
                                !GridView3DContentsSet.SelectedItem.Equals(m_temporaryPersonView))
                            {
                                m_saveViewStateContentsOnNextViewChange = GridView3DContentsSet.SelectedItem;
                            }

                            // The person view was swapped without a reload, so the icon change is
                            // announced.
                            if (updateSelectedItem)
                            {
                                OnCurrentViewIconChanged(new ServiceEventArgs(this));
                            }
                        }
                    }
                }

                // Maintain a alive mutex
                GC.KeepAlive(mutex);
            }
            finally
            {
                // The started event and the mutex are given back only if this call took them.
                if (waitingForService)
                {
                    m_serviceStartedEvent.Set();
                }

                if (mutex != null)
                {
                    if (lockFolder)
                    {
                        mutex.ReleaseMutex();
                    }
                    mutex.Close();
                }
            }
        }

        /// <summary>
        /// Find the view of the corresponding item.
        /// </summary>
        /// <param name="arg">
        /// The argument.
        /// </param>
        /// <returns>
        /// a GridView3DContents
        /// </returns>
        private GridView3DContents FindView(FindViewCallbackArgs arg)
        {
            // Maps a view type to this service's view. For PersonView it looks for equal ViewData
            // in the current set and skips contents without data. No match, or an unknown type,
            // gives null.
            var result = (GridView3DContents)null;

            switch (arg.ViewType)
            {
                case FindViewType.DateHourView:
                    result = m_dateHourView;
                    break;

                case FindViewType.DateListView:
                    result = m_dateListView;
                    break;

                case FindViewType.DateTimeView:
                    result = m_dateTimeView;
                    break;

                case FindViewType.EventView:
                    result = m_eventView;
                    break;

                case FindViewType.TemporaryPersonView:
                    result = m_temporaryPersonView;
                    break;

                case FindViewType.PersonView:

                    foreach (var item in GridView3DContentsSet.Items)
                    {
                        var personSimilarityViewContents = item as PersonSimilarityViewContents;
                        if (personSimilarityViewContents == null)
                        {
                            continue;
                        }

                        if (personSimilarityViewContents.ViewData == null)
                        {
                            continue;
                        }

                        if (personSimilarityViewContents.ViewData.Equals(arg.PersonViewData))
                        {
                            result = personSimilarityViewContents;
                            // This break leaves only the foreach; the case then ends at its own
                            // break.
                            break;
                        }
                    }

                    break;

                default:
                    result = null;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Called when EventViewSliderWindow is try setting.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e"></param>
        private void EventViewSliderWindow_TrySetting(object sender, EventArgs e)
        {
            var window = m_eventSliderWindow;
            if (window != null && window.Instance != null)
            {
                // Applies and saves the slider's settings, recalculates correlations, moves focus
                // to a valid item and shows the event view with no saved layout.
                SetEventViewSettings((m_eventSliderWindow.Instance as EventViewSliderWindow).EventViewSetting);
                ((m_eventSliderWindow.Instance as EventViewSliderWindow).EventViewSetting).Save();
                ObjectLibrary.CalculateCorrelations();
                m_eventView.FocusedObject = m_eventView.ContentsView.GetFocusedObjectExcludeObjects(
                    new List<MediaObjectBase>());
                m_eventView.GridViewState = null;

                GridView3DContentsSet.SelectedItem = m_eventView;
            }
        }

        /// <summary>
        /// Set the arguments for DateListView to PhotoEventCorrelationTableCalculator.
        /// </summary>
        /// <param name="settings"></param>
        private void SetEventViewSettings(EventViewSettings settings)
        {
            // The sort order goes to the view. The two distribution values scale the event table
            // calculator on Y and Z, which then recalculates.
            m_eventView.IsDateOrderAscending = settings.IsDisplayOrderDateAscending;

            PhotoEventCorrelationTableCalculator.Instance.MagnificationY = settings.ThumbnailDistributionValue;
            PhotoEventCorrelationTableCalculator.Instance.MagnificationZ = settings.SheetDistributionValue;
            PhotoEventCorrelationTableCalculator.Instance.Calculate();

            var eventView = m_eventView;
            // The axis image follows the sort direction, using the images SetViewIconImage keeps
            // current.
            if (eventView.IsDateOrderAscending)
            {
                eventView.HeaderInfo.AxisDescriptionImage = m_eventViewAxisDescriptionImageAsc;
            }
            else
            {
                eventView.HeaderInfo.AxisDescriptionImage = m_eventViewAxisDescriptionImageDesc;
            }
        }

        /// <summary>
        /// Called when CreateNewView menu item invoked on PropertyControl.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e"></param>
        private void PropertyControl_CreatePersonView(object sender, EventArgs e)
        {
            var control = sender as PropertyControl;
            if (control != null)
            {
                // Precondition: the control has at least one selected face; the first one seeds
                // the search.
                ShowPersonSearchWindow(control.SelectedFaces[0]);
            }
        }

        /// <summary>
        /// Called when CreateNewView menu invoked on PersonWindow.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e"></param>
        private void PersonWindow_CreatePersonView(object sender, EventArgs e)
        {
            var personWindow = sender as PersonWindow;
            if (personWindow != null)
            {
                // Same precondition as the property control: at least one face is selected.
                ShowPersonSearchWindow(personWindow.SelectedFaces[0]);
            }
        }

        /// <summary>
        /// Called when RotationChanged on PhotoPropertyControl.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e"></param>
        private void PropertyControl_RotationChanged(object sender, EventArgs e)
        {
            // Saves and refreshes the shown object's rotation. A non-photo source gives null,
            // which ObjectRotationChanged ignores.
            this.ObjectRotationChanged(this.PropertyProvider.SourceObject as PhotoObject);
        }

        /// <summary>
        /// Called when AttentionVisibilityChanged on PhotoPropertyControl.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e"></param>
        private void PropertyControl_AttentionMarkVisibilityChanged(object sender, EventArgs e)
        {
            // The control has already set IsCheck. This saves the flags and brings m_markedObjects
            // and the thumbnail in line with it.
            PhotoObject photoObject = PropertyProvider.SourceObject as PhotoObject;
            if (photoObject != null)
            {
                Mutex mutex = null;
                try
                {
                    mutex = new Mutex(false, PhotoApplicationSettings.PhotoApplicationAccessingMutexName);
                    mutex.WaitOne();

                    PhotoApplication.Instance.SavePhotoCheckFlag();

                    GC.KeepAlive(mutex);
                }
                finally
                {
                    if (mutex != null)
                    {
                        mutex.ReleaseMutex();
                        mutex.Close();
                    }
                }

                if (photoObject.PhotoInfo.IsCheck)
                {
                    if (!m_markedObjects.Contains(photoObject))
                    {
                        m_markedObjects.Add(photoObject);
                    }
                }
                else
                {
                    m_markedObjects.Remove(photoObject);
                }

                this.OnMarkedObjectsChanged(new ServiceEventArgs(this));

                photoObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);

                this.OnThumbnailImageUpdated(new ServiceEventArgs(this));
            }
        }

        /// <summary>
        /// Called when PhotographingDateTImeChanged on PropertyControl.
        /// </summary>
        private void PropertyControl_PhotographingDateTimeChanged(object sender, EventArgs e)
        {
            // The shown object is focused first, so the rebuilt view keeps it as the focused item.
            var targets = new List<MediaObjectBase>();
            targets.Add(PropertyProvider.SourceObject);

            GridView3DContentsSet.SelectedItem.FocusedObject = PropertyProvider.SourceObject;

            PhotographingDateTimeChanged(targets);
        }

        /// <summary>
        /// Called when RotationChange on PhotoPreviewWindow.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e"></param>
        private void PreviewWindow_RotationChanged(object sender, EventArgs e)
        {
            PhotoPreviewWindow previewWindow = sender as PhotoPreviewWindow;
            if (previewWindow != null)
            {
                ObjectRotationChanged(previewWindow.Object);
            }
        }

        /// <summary>
        /// Called when RotationChangsed on PhotoObject.
        /// </summary>
        /// <param name="object">The target object.</param>
        private void ObjectRotationChanged(PhotoObject @object)
        {
            // Null is ignored.
            if (@object != null)
            {
                Mutex mutex = null;
                try
                {
                    mutex = new Mutex(false, PhotoApplicationSettings.PhotoApplicationAccessingMutexName);
                    mutex.WaitOne();

                    // Saves the Roll values under the shared photo-data mutex.
                    PhotoApplication.Instance.SavePhotoRoll();

                    GC.KeepAlive(mutex);
                }
                finally
                {
                    if (mutex != null)
                    {
                        mutex.ReleaseMutex();
                        mutex.Close();
                    }
                }

                // Drops the thumbnail and the cached visual, which were built with the old
                // rotation.
                @object.ThumbnailImage = null;
                @object.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);

                OnThumbnailImageUpdated(new ServiceEventArgs(this));

                // Only when the rotated photo is the one shown: the property preview gets the new
                // Roll, and an open preview window updates its rotation.
                if (PropertyProvider.SourceObject != null &&
                    @object.Equals(PropertyProvider.SourceObject))
                {
                    PropertyProvider.PreviewItem.Rotate = @object.PhotoInfo.Roll;
                    if (m_previewWindowManager.Instance != null)
                    {
                        PhotoPreviewWindow window = (PhotoPreviewWindow)m_previewWindowManager.Instance;
                        window.UpdateObjectRotation();
                    }
                }
            }
        }

        /// <summary>
        /// Called when Edit Button clicked on PhotoPreviewWindow
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e"></param>
        private void PreviewWindow_EditButtonClicked(object sender, EventArgs e)
        {
            PhotoPreviewWindow photoPreviewWindow = sender as PhotoPreviewWindow;
            if (photoPreviewWindow != null)
            {
                // Same path as the Edit command, including its error messages.
                Edit(photoPreviewWindow.Object);
            }
        }

        /// <summary>
        /// Runs when PhotographingDateTimeChanged.
        /// </summary>
        /// <param name="objects">A collection of the selected objects for List2.</param>
        private void PhotographingDateTimeChanged(ICollection<MediaObjectBase> objects)
        {
            // PhotoInfo already holds the new date. Each photo's date metadata and caption are
            // rebuilt from it, and non-photos are skipped.
            foreach (MediaObjectBase obj in objects)
            {
                var photoObject = obj as PhotoObject;

                if (photoObject == null)
                {
                    continue;
                }

                photoObject.RemoveMetadata(PhotographingDateTimeMetadata.MyClassName);
                var photographingDateTime = photoObject.PhotoInfo.PhotographingDateTime;

                photoObject.AddMetadata(new PhotographingDateTimeMetadata(photographingDateTime));
                // The caption uses the current UI culture's date and time format.
                photoObject.CaptionText = photoObject.PhotoInfo.PhotographingDateTime.ToString(CultureInfo.CurrentUICulture.DateTimeFormat);

                photoObject.RemoveMetadata(InternalMetadataClassNames.GridView3DItemVisualCache);
            }
            // Every saved view layout is dropped, then the event table and correlations are
            // recalculated from the whole library.
            ClearAllViewContentsState();

            OnMediaObjectCaptionChanged(new ServiceEventArgs(this));

            // update the correlation to calculator of X and Y axis.
            PhotoEventCorrelationTableCalculator.Instance.Calculate(ObjectLibrary.ObjectSet);

            // execute calculation of correlation for DateListView.
            ObjectLibrary.CalculateCorrelations();

            // The view is reassigned to itself, and the shown object is passed through the
            // SourceObject setter again when its date changed.
            GridView3DContentsSet.SelectedItem = GridView3DContentsSet.SelectedItem;
            if (PropertyProvider.SourceObject != null && objects.Contains(PropertyProvider.SourceObject))
            {
                PropertyProvider.SourceObject = PropertyProvider.SourceObject;
            }
        }

        /// <summary>
        /// Show PersonSearchWindow to search person similarity view corresponding to <paramref name="faceInfo"/>.
        /// </summary>
        /// <param name="faceInfo">PhotoFaceInfo of a face.</param>
        private void ShowPersonSearchWindow(PhotoFaceInfo faceInfo)
        {
            PersonViewDataManager2 manager;

            var selectedItem = GridView3DContentsSet.SelectedItem;
            // The selected view's layout is saved for the cancel path. The temporary view's layout
            // is kept as well: from this save if it is the selected view, otherwise from its
            // stored state.
            var state = selectedItem.ContentsView.SaveState();
            if (m_temporaryPersonView.Equals(selectedItem))
            {
                m_temporaryPersonViewState = state;
            }
            else
            {
                m_temporaryPersonViewState = m_temporaryPersonView.GridViewState;
            }
            // Marks a trial as running, so views shown during the search are not remembered as the
            // saved view.
            m_selectedViewBeforeTryViewSetting = selectedItem;

            var window = new PersonSearchWindow(faceInfo);
            window.TryPersonSearch += PersonSearchWindow_TryPersonSearch;

            // Exclusion changes are staged: the temporary view's exclusions are removed in a
            // transaction that is committed on OK and rolled back on cancel.
            var manager2 = new ExcludePhotoManager();
            manager2.BeginTransaction();
            manager2.Remove(m_temporaryPersonView);

            m_personSerchWindow = window;
            // Modal. While it is open, PersonSearchWindow_TryPersonSearch can change the temporary
            // view.
            if (window.ShowDialog() == DialogResult.OK)
            {
                // OK-----------------------------
                manager = new PersonViewDataManager2();
                // On OK the stored temporary data becomes the single chosen face, with the chosen
                // sort order.
                manager.TemporaryViewData.Faces.Clear();
                manager.TemporaryViewData.Faces.Add(window.Face);
                manager.TemporaryViewData.RepresentativeFace = window.Face;
                manager.TemporaryViewData.IsDateOrderAscending = window.IsDateOrderAscending;

                // adds new view.
                if (window.CreateNewView)
                {
                    var settings = new PhotoSettings();
                    // At the configured maximum no view is added and the limit is shown; the
                    // temporary view is still saved below.
                    if (settings.MaximumCountOfPersonView <= manager.ViewDataSet.Count)
                    {
                        using (new PhotoServiceResources())
                        {
                            var message = PhotoServiceResources.GetStringResource("PersonViewCountIsMaximum-DeleteBySettingWindowMessage");
                            var tmp = new object[] { settings.MaximumCountOfPersonView };
                            MessageBox.Show(string.Format(CultureInfo.CurrentUICulture, message, tmp),
                                PhotoServiceResources.GetStringResource("ApplicationName"));
                        }
                    }
                    else
                    {
                        var personViewData = new PersonViewFaceData();
                        personViewData.Name = window.ViewName;
                        personViewData.IsDateOrderAscending = window.IsDateOrderAscending;

                        personViewData.Faces.Add(window.Face);
                        personViewData.RepresentativeFace = window.Face;

                        // New face views are inserted before the first group entry, so face views
                        // stay ahead of groups. [F1, F2, G1] inserts at index 2; with no groups
                        // the view is appended.
                        int index = 0;
                        if (index < manager.ViewDataSet.Count)
                        {
                            do
                            {
                                if (manager.ViewDataSet[index].GetType().Equals(typeof(PersonViewDataGroup)))
                                {
                                    break;
                                }
                                index++;
                            } while (index < manager.ViewDataSet.Count);
                        }
                        manager.ViewDataSet.Insert(index, personViewData);

                        using (new PhotoServiceResources())
                        {
                            var message = PhotoServiceResources.GetStringResource("PersonViewAddedMessage");
                            var tmp = new object[] { personViewData.Name };
                            MessageBox.Show(string.Format(CultureInfo.CurrentUICulture, message, tmp),
                                PhotoServiceResources.GetStringResource("ApplicationName"));
                        }
                    }
                }

                // Saves.
                manager.Save();
                manager2.Commit();

                // Compared before the temporary view's data is replaced, so the flag reflects the
                // face chosen in this search.
                var representativeFaceCahnged = !manager.TemporaryViewData.RepresentativeFace.Equals(((PersonViewFaceData)m_temporaryPersonView.ViewData).RepresentativeFace);

                // Read before any rebuild, so the test below uses the view that was shown during
                // the search.
                selectedItem = GridView3DContentsSet.SelectedItem;

                if (window.CreateNewView)
                {
                    ResetContentsSet();
                }

                if (!manager.TemporaryViewData.Equals(m_temporaryPersonView.ViewData))
                {
                    m_temporaryPersonView.GridViewState = null;
                }
                // The temporary view is updated and shown when another view was selected, its data
                // differs from storage, or its representative face changed.
                if (!selectedItem.Equals(m_temporaryPersonView) ||
                    !manager.TemporaryViewData.Equals(m_temporaryPersonView.ViewData) ||
                    representativeFaceCahnged)
                {
                    m_temporaryPersonView.ViewData = manager.TemporaryViewData;

                    // checks the temporary person view has any face. if not, update flags and icon image 
                    var canSelect = !manager.TemporaryViewData.Faces.Count.Equals(0);

                    m_temporaryPersonView.CanSelect = canSelect;

                    if (m_temporaryPersonView.CanSelect)
                    {
                        var size = GridView3DContentsManager.DisplayImageSize;
                        m_temporaryPersonView.HeaderInfo.DisplayImage = (Image)manager.TemporaryViewData.GetIconImage(size);
                    }
                    else
                    {
                        m_temporaryPersonView.HeaderInfo.DisplayImage = null;
                    }
                    GridView3DContentsSet.SelectedItem = m_temporaryPersonView;
                }
            }
            else
            {
                // Cancel: staged exclusion changes are dropped and the temporary view is reloaded
                // from storage.
                manager2.RollBack();

                // Cancel-------------------------
                manager = new PersonViewDataManager2();
                var changeView = false;
                // Representative faces are compared null-safely: a null stored face differs only
                // from a non-null current one.
                if (manager.TemporaryViewData.RepresentativeFace == null)
                {
                    if (((PersonViewFaceData)m_temporaryPersonView.ViewData).RepresentativeFace != null)
                    {
                        changeView = true;
                    }
                }
                else
                {
                    if (!manager.TemporaryViewData.RepresentativeFace.Equals(((PersonViewFaceData)m_temporaryPersonView.ViewData).RepresentativeFace))
                    {
                        changeView = true;
                    }
                }

                // Restores the state from before the search when the selection moved, the data
                // differs or the face changed: the earlier view with its saved layout, and the
                // temporary view's earlier layout.
                if (!selectedItem.Equals(GridView3DContentsSet.SelectedItem) ||
                    !manager.TemporaryViewData.Equals(m_temporaryPersonView.ViewData) ||
                    changeView)
                {
                    m_temporaryPersonView.ViewData = manager.TemporaryViewData;

                    // checks the temporary person view has any face. if not, update flags and icon image 
                    var canSelect = manager.TemporaryViewData.Faces.Count > 0;
                    m_temporaryPersonView.CanSelect = canSelect;
                    if (m_temporaryPersonView.CanSelect)
                    {
                        var iconSize = GridView3DContentsManager.DisplayImageSize;
                        m_temporaryPersonView.HeaderInfo.DisplayImage = (Image)manager.TemporaryViewData.GetIconImage(iconSize);
                    }
                    else
                    {
                        m_temporaryPersonView.HeaderInfo.DisplayImage = null;
                    }
                    selectedItem.GridViewState = state;
                    GridView3DContentsSet.SelectedItem = selectedItem;
                    m_temporaryPersonView.GridViewState = m_temporaryPersonViewState;
                }
            }

            // The trial is over; later selections are remembered again.
            m_selectedViewBeforeTryViewSetting = null;

            m_personSerchWindow = null;
        }

        /// <summary>
        /// Called when PersonSearchWindow try person search.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e"></param>
        private void PersonSearchWindow_TryPersonSearch(object sender, EventArgs e)
        {
            PersonSearchWindow window = sender as PersonSearchWindow;

            if (window != null)
            {
                // updates temporary person's view.
                PersonViewFaceData viewData = m_temporaryPersonView.ViewData as PersonViewFaceData;
                // Edits the temporary view's data in place without saving. ShowPersonSearchWindow
                // saves or reverts it when the dialog closes.
                viewData.Faces.Clear();
                viewData.Faces.Add(window.Face);
                viewData.RepresentativeFace = window.Face;
                viewData.IsDateOrderAscending = window.IsDateOrderAscending;
                // Forced selectable, since the view now has exactly one face.
                m_temporaryPersonView.CanSelect = true;

                m_temporaryPersonView.GridViewState = null;
                var size = GridView3DContentsManager.DisplayImageSize;
                m_temporaryPersonView.HeaderInfo.DisplayImage = (Image)viewData.GetIconImage(size);

                GridView3DContentsSet.SelectedItem = m_temporaryPersonView;
            }
        }

        /// <summary>
        /// File menu refresh: rescans every photo folder and restarts the service.
        /// </summary>
        private void FileOperation_Refresh(Operation operation)
        {
            Mutex mutex = null;

            try
            {
                // Waits for the shared photo-data mutex and then for the service to be started;
                // both are held until the restart.
                mutex = new Mutex(false, PhotoApplicationSettings.PhotoApplicationAccessingMutexName);
                mutex.WaitOne();

                // Waits until the service has started.
                m_serviceStartedEvent.WaitOne();

                // Confirms to clear all command target.
                if (!ConfirmToClearAllCommandTarget())
                {
                    // Cancelled, so the started event taken above is given back.
                    m_serviceStartedEvent.Set();
                    return;
                }

                // Full rescan, followed by a restart to reload the views.
                RefreshPhotoData(RefreshTarget.All);

                Stop();
                StartSync();

                GC.KeepAlive(mutex);
            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
            }
        }

        /// <summary>
        /// File menu import: hands a chosen folder to the acquire launcher.
        /// </summary>
        private void FileOperation_Import(Operation operation)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.ShowNewFolderButton = false;
            dialog.Description = PhotoServiceResources.GetStringResource("SelectImportFolder.Description");

            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // A root that starts with two separators marks a UNC path such as \\server\share.
                string selectPathRoot = Path.GetPathRoot(dialog.SelectedPath);
                char[] charArray = new char[2];
                charArray[0] = Path.DirectorySeparatorChar;
                charArray[1] = Path.DirectorySeparatorChar;
                string uNCPath = new string(charArray);

                // UNC paths and non-fixed drives are not questioned. A fixed drive asks first and
                // goes ahead unless Cancel is chosen. The UNC test comes first, so DriveInfo is
                // never built from a network path, which it does not accept.
                if (selectPathRoot.StartsWith(uNCPath) ||
                    (new DriveInfo(dialog.SelectedPath).DriveType != DriveType.Fixed) ||
                    (MessageBox.Show(PhotoServiceResources.GetStringResource("SelectImportFolder.ImportFromFixedDrive"),
                     PhotoServiceResources.GetStringResource("ApplicationName"),
                     MessageBoxButtons.OKCancel) != DialogResult.Cancel))
                {
                    var launcher = new AcquireFilesLauncher();

                    try
                    {
                        // Process.Start can return null; Close only releases the handle, and the
                        // launched program keeps running.
                        using (var editor = Process.Start(launcher.CreateStartInfo(dialog.SelectedPath)))
                        {
                            if (editor != null)
                            {
                                editor.Close();
                            }
                        }
                    }
                    catch (Com.Pelvitia.PC.MediaSurfing.Collaborators.Eizoukan.CollaboratorNotInstalledException)
                    {
                        // Not-installed and start failures show the same message and are
                        // swallowed.
                        MessageBox.Show(PhotoServiceResources.GetStringResource("EizoukanCommand.ExecutionFailedMessage"),
                            PhotoServiceResources.GetStringResource("ApplicationName"));
                    }
                    catch (Win32Exception)
                    {
                        MessageBox.Show(PhotoServiceResources.GetStringResource("EizoukanCommand.ExecutionFailedMessage"),
                            PhotoServiceResources.GetStringResource("ApplicationName"));
                    }
                }
            }
        }

        /// <summary>
        /// File menu add-folder: queues a chosen folder and runs the confirm-and-rescan path.
        /// </summary>
        private void FileOperation_AddPhotoFolder(Operation operation)
        {
            const bool isSelected = true;
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            dialog.ShowNewFolderButton = false;
            dialog.Description = PhotoServiceResources.GetStringResource("SelectAddPhotoFolder.Description");

            if (dialog.ShowDialog() == DialogResult.OK &&
                !string.IsNullOrEmpty(dialog.SelectedPath))
            {
                var applicationName = PhotoServiceResources.GetStringResource("ApplicationName");
                string selectPathRoot = Path.GetPathRoot(dialog.SelectedPath);
                char[] charArray = new char[2];
                charArray[0] = Path.DirectorySeparatorChar;
                charArray[1] = Path.DirectorySeparatorChar;
                string uNCPath = new string(charArray);
                // Local paths on removable or optical drives are refused; UNC paths skip the drive
                // check.
                if (!selectPathRoot.StartsWith(uNCPath))
                {
                    var driveInfo = new DriveInfo(dialog.SelectedPath);
                    if (driveInfo.DriveType == DriveType.Removable ||
                        driveInfo.DriveType == DriveType.CDRom)
                    {
                        MessageBox.Show(PhotoServiceResources.GetStringResource("SelectAddPhotoFolder.SelectRemovableDrive"),
                            applicationName, MessageBoxButtons.OK);
                        return;
                    }
                }

                using (var settings = new PhotoApplicationSettings())
                {
                    // The folder joins the pending new-folder list only when AddImageFolders
                    // returns true, and settings are saved only on change.
                    bool added = settings.AddImageFolders(dialog.SelectedPath);

                    if (added == isSelected)
                    {
                        bool changed = settings.AddNewFolders(dialog.SelectedPath);
                        if (changed)
                        {
                            settings.Save();
                        }
                    }
                }

                // Runs the confirm-and-rescan path with the new-folder message.
                AddNewPhotoFolder(true, true);
            }
        }

        /// <summary>
        /// Confirms.
        /// </summary>
        /// <returns>True</returns>
        private bool ConfirmToClearAllCommandTarget()
        {

            // Returns true when there are no command targets or the user presses OK. It returns
            // false only when targets exist and the user does not confirm.
            if ((CommandTargets.Targets.Count > 0) &&
                (MessageBox.Show(PhotoServiceResources.GetStringResource("ClearAllCommandTargetsConfirmationMessage"),
                PhotoServiceResources.GetStringResource("ApplicationName"), MessageBoxButtons.OKCancel) != DialogResult.OK))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The refresh method of photo data.
        /// </summary>
        /// <param name="target">NewFoldersAndUpdateFiles or All</param>
        private void RefreshPhotoData(RefreshTarget target)
        {
            // Keeps refreshing while more folders or files are queued during a refresh.
            var settings = (PhotoApplicationSettings)null;
            DateTime lastNewFolderAddedDateTime = new DateTime(1, 1, 1);
            DateTime lastUpdateFileAddedDateTime = new DateTime(1, 1, 1);

            try
            {
                // True only on the first pass, which refreshes without asking.
                bool forceYesDialog = true;

                settings = new PhotoApplicationSettings();

                while (true)
                {
                    // Later passes stop when neither queue time stamp changed since the previous
                    // read, meaning nothing was queued during the last refresh. The initial
                    // MinValue stamps never matter, because the first pass is forced.
                    if (!forceYesDialog && (settings.NewFolderAddedDateTime == lastNewFolderAddedDateTime) &&
                       (settings.UpdateFileAddedDateTime == lastUpdateFileAddedDateTime))
                    {
                        break;
                    }
                    lastNewFolderAddedDateTime = settings.NewFolderAddedDateTime;
                    lastUpdateFileAddedDateTime = settings.UpdateFileAddedDateTime;

                    string message = string.Empty;

                    // The message depends on which pending lists are non-empty; it is empty when
                    // both are empty.
                    if ((settings.NewFolders.Length > 0) && (settings.UpdateFiles.Length > 0))
                    {
                        message = PhotoServiceResources.GetStringResource("ConfirmAddNewPhotoFolderAndUpdateFilesMessage");
                    }
                    else if (settings.NewFolders.Length > 0)
                    {
                        message = PhotoServiceResources.GetStringResource("ConfirmAddNewPhotoFolderMessage");
                    }
                    else if (settings.UpdateFiles.Length > 0)
                    {
                        message = PhotoServiceResources.GetStringResource("ConfirmUpdateFilesMessage");
                    }

                    // Settings are released before the dialog and the refresh, then read again at
                    // the end of the pass to pick up new stamps.
                    settings.Dispose();
                    settings = null;

                    // With target NewFoldersAndUpdateFiles and nothing pending, the loop stops. With All, the first
                    // pass refreshes even with no message.
                    if ((string.IsNullOrEmpty(message) && target == RefreshTarget.NewFoldersAndUpdateFiles) ||
                         (!forceYesDialog && (MessageBox.Show(message, PhotoServiceResources.GetStringResource("ApplicationName"),
                                            MessageBoxButtons.YesNo) == DialogResult.No)))
                    {
                        break;
                    }

                    // Example: with target All, pass 1 refreshes everything. If a new folder was
                    // queued meanwhile, pass 2 asks with the new-folder message and, on Yes,
                    // refreshes only new items.
                    PhotoApplication.Instance.Refresh(target);

                    // Every later pass handles only new folders and updated files.
                    target = RefreshTarget.NewFoldersAndUpdateFiles;

                    forceYesDialog = false;

                    settings = new PhotoApplicationSettings();
                }
            }
            finally
            {
                // Saved view layouts are dropped whether or not anything was refreshed.
                ClearAllViewContentsState();
                if (settings != null)
                {
                    settings.Dispose();
                }
            }
        }

        /// <summary>
        /// Captures the date period object and the names of enabled camera models before conditions
        /// are rebuilt.
        /// </summary>
        private void SaveSearchCondition()
        {
            // Keeps a reference to the current date period object. OnStarted and deletion replace
            // the controller's object, so this one keeps the old values.
            m_dateTimePeriodSerchCondition = m_searchConditionController.DateTimePeriodCondition;

            // Enabled models are stored by name: indexes [0, 2] over [X, Y, Z] are saved as [X,
            // Z].
            m_enabledCameraModelSearchCondition.Clear();
            var condition = m_searchConditionController;
            if (condition.CameraModelCondition != null)
            {
                foreach (var item in condition.CameraModelCondition.EnabledIndexes)
                {
                    m_enabledCameraModelSearchCondition.Add(m_searchConditionController.CameraModelCondition.MetadataValueList[item]);
                }
            }
        }

        /// <summary>
        /// Puts the captured choices back onto the controller's current condition objects and saves
        /// them.
        /// </summary>
        private void RestoreSearchCondition()
        {
            var model = m_dateTimePeriodSerchCondition;
            // Copies begin, end and active from the saved object. With nothing saved, the new
            // default period stays as it is.
            if (model != null && m_searchConditionController.DateTimePeriodCondition != null)
            {
                var beginningDate = model.BeginningDate;
                m_searchConditionController.DateTimePeriodCondition.BeginningDate = beginningDate;
                var endingDate = m_dateTimePeriodSerchCondition.EndingDate;
                m_searchConditionController.DateTimePeriodCondition.EndingDate = endingDate;
                m_searchConditionController.DateTimePeriodCondition.Active = m_dateTimePeriodSerchCondition.Active;
                m_searchConditionController.DateTimePeriodCondition.Save();
            }

            var searchCondition = m_searchConditionController;
            if (searchCondition.CameraModelCondition != null)
            {
                // Names are mapped back to indexes in the current list, and names no longer
                // present are dropped. Saved [X, Z] over a new list [Z, W, X] gives indexes [2,
                // 0].
                searchCondition.CameraModelCondition.EnabledIndexes.Clear();
                foreach (var item in m_enabledCameraModelSearchCondition)
                {
                    var index = m_searchConditionController.CameraModelCondition.MetadataValueList.IndexOf(item);
                    if (index > -1)
                    {
                        m_searchConditionController.CameraModelCondition.EnabledIndexes.Add(index);
                    }
                }
                m_searchConditionController.CameraModelCondition.Save();
            }
        }

        /// <summary>
        /// Sets the library filter for a view. It is called on every selection change and once by
        /// OnStarted.
        /// </summary>
        private void UpdateObjectLibraryForView(GridView3DContents view)
        {
            var personView = view as PersonSimilarityViewContents;
            if (personView != null)
            {
                m_probabilityCalc.FaceSimilarityCondition = personView.ViewData.GetFaceSimilarityCondition();
                ObjectLibrary.CalculateCorrelations();
                m_similarLevelSearchCondition.FaceSimilarityCondition = m_probabilityCalc.FaceSimilarityCondition;
                m_searchConditionManager.PhotoSearchCondition = m_similarLevelSearchCondition;
            }
            else
            {
                m_searchConditionManager.PhotoSearchCondition = SearchCondition;
            }

            // The view's excluded IDs replace those of the previous view in the library filter.
            var photoInfoIDList = GetExcludePhotoList(view);
            m_excludeObjectSearchCondition.ExcludePhotoInfoIDList.Clear();
            m_excludeObjectSearchCondition.ExcludePhotoInfoIDList.AddRange(photoInfoIDList);
            photoInfoIDList.Clear();
        }

        /// <summary>
        /// Returns the excluded photo IDs for a view. Group person views combine their members'
        /// lists with their own. Callers empty the returned list after use.
        /// </summary>
        private List<PhotoInfo.PhotoInfoID> GetExcludePhotoList(GridView3DContents view)
        {

            var result = new List<PhotoInfo.PhotoInfoID>();

            var manager = new ExcludePhotoManager();

            // A trial view has no stored exclusions of its own; it uses those of the saved view
            // whose data equals its data.
            if ((view.Equals(m_tryPersonView)))
            {
                view = FindView(new FindViewCallbackArgs(FindViewType.PersonView, m_tryPersonView.ViewData));
            }

            PersonSimilarityViewContents personView = view as PersonSimilarityViewContents;
            if (personView != null)
            {
                // For a group, member lists are combined and then the group's own list is added on
                // top. Members that FindView cannot locate are skipped and do not count as the
                // first member.
                var group = personView.ViewData as PersonViewDataGroup;
                if (group != null)
                {
                    result = new List<PhotoInfo.PhotoInfoID>();
                    bool firstView = true;

                    foreach (var viewData in group.ViewSet)
                    {
                        var childView = FindView(new FindViewCallbackArgs(FindViewType.PersonView, viewData));
                        if (childView != null)
                        {
                            var childList = manager.GetExcludePhotoList(childView);
                            // For an OR group, after the first member only IDs excluded in every
                            // member are kept. For an AND group, or for the first member, the
                            // lists are merged.
                            if (!group.IsAndOperation && !firstView)
                            {
                                var exceptList = new List<PhotoInfo.PhotoInfoID>();

                                foreach (var i in result)
                                {
                                    if (!childList.Contains(i))
                                    {
                                        exceptList.Add(i);
                                    }
                                }

                                foreach (var i in exceptList)
                                {
                                    result.Remove(i);
                                }
                            }
                            else
                            {
                                foreach (var i in childList)
                                {
                                    if (!result.Contains(i))
                                    {
                                        result.Add(i);
                                    }
                                }
                            }

                            firstView = false;

                            childList.Clear();
                        }
                    }

                    // Example: members {1,2} and {2,3} give {1,2,3} for an AND group and {2} for
                    // an OR group. A group list of {5} then gives {1,2,3,5} or {2,5}.
                    var excludeList = manager.GetExcludePhotoList(view);
                    foreach (var i in excludeList)
                    {
                        if (!result.Contains(i))
                        {
                            result.Add(i);
                        }
                    }

                    excludeList.Clear();
                }
                else
                {
                    result = manager.GetExcludePhotoList(view);
                }
            }
            else
            {
                result = manager.GetExcludePhotoList(view);
            }

            return result;
        }

        /// <summary>
        /// Set the image of DisplayMode.
        /// </summary>
        private void SetDisplayModeImage()
        {
            // Goes through the DisplayModeImage setter, so a non-null image raises the change
            // event.
            using (var photoResouces = new PhotoServiceResources())
            {
                DisplayModeImage = (Image)photoResouces.GetObject("mode-sel_p");
            }
        }

        /// <summary>
        /// Set the images of the view to display in GridView3D.
        /// </summary>
        private void SetViewIconImage()
        {
            // Refreshes the fixed views only. The person axis image is stored for views that
            // ResetContentsSet builds later.
            using (var photoResouces = new PhotoServiceResources())
            {
                // DateListView
                m_dateListView.HeaderInfo.DisplayImage = (Image)photoResouces.GetObject("mode-view_phl");
                m_dateListView.HeaderInfo.AxisDescriptionImage = (Image)photoResouces.GetObject("sp-bgpt0");

                // EventView
                m_eventView.HeaderInfo.DisplayImage = (Image)photoResouces.GetObject("mode-view_phe");
                // Both event axis images are reloaded, and the one matching the current sort
                // direction is applied.
                m_eventViewAxisDescriptionImageAsc = (Image)photoResouces.GetObject("sp-bgpt1b");
                var descImage1 = (Image)photoResouces.GetObject("sp-bgpt1");
                m_eventViewAxisDescriptionImageDesc = descImage1;
                var eventViewContent = m_eventView;
                if (eventViewContent.IsDateOrderAscending)
                {
                    eventViewContent.HeaderInfo.AxisDescriptionImage = m_eventViewAxisDescriptionImageAsc;
                }
                else
                {
                    eventViewContent.HeaderInfo.AxisDescriptionImage = descImage1;
                }

                // DateTimeView
                m_dateTimeView.HeaderInfo.DisplayImage = (Image)photoResouces.GetObject("mode-view_phd4");
                m_dateTimeView.HeaderInfo.AxisDescriptionImage = (Image)photoResouces.GetObject("sp-bgpt2");

                // DateHourView
                m_dateHourView.HeaderInfo.DisplayImage = (Image)photoResouces.GetObject("mode-view_phd1");
                m_dateHourView.HeaderInfo.AxisDescriptionImage = (Image)photoResouces.GetObject("sp-bgpt2_1");

                // FaceSearch AxisDescription
                m_personViewAxisDescriptionImage = (Image)photoResouces.GetObject("sp-bgpt3");

                // Fires CurrentViewIconChanged event
                OnCurrentViewIconChanged(new ServiceEventArgs(this));
            }
        }

        /// <summary>
        /// Set the images of the special window's check box.
        /// </summary>
        private void SetSpecialWindowCheckBoxImage()
        {
            // The null checks allow a skin change before SetUpSpecialWindowSet has built the
            // managers. The event fires only if at least one manager exists.
            using (var photoResouces = new PhotoServiceResources())
            {
                // PersonWindow
                if (m_personWindow != null)
                {
                    m_personWindow.CheckedMouseDownImage = (Image)photoResouces.GetObject("title-stat7on_dw");
                    m_personWindow.CheckedMouseOnImage = (Image)photoResouces.GetObject("title-stat7on_mo");
                    m_personWindow.CheckedNormalImage = (Image)photoResouces.GetObject("title-stat7on_up");
                    m_personWindow.UncheckedMouseDownImage = (Image)photoResouces.GetObject("title-stat7off_dw");
                    m_personWindow.UncheckedMouseOnImage = (Image)photoResouces.GetObject("title-stat7off_mo");
                    m_personWindow.UncheckedNormalImage = (Image)photoResouces.GetObject("title-stat7off_up");
                    m_personWindow.DisabledImage = (Image)photoResouces.GetObject("title-stat_dw");
                }

                // EventViewSliderWindow
                if (m_eventSliderWindow != null)
                {
                    m_eventSliderWindow.CheckedMouseDownImage = (Image)photoResouces.GetObject("title-stat8on_dw");
                    m_eventSliderWindow.CheckedMouseOnImage = (Image)photoResouces.GetObject("title-stat8on_mo");
                    m_eventSliderWindow.CheckedNormalImage = (Image)photoResouces.GetObject("title-stat8on_up");
                    m_eventSliderWindow.UncheckedMouseDownImage = (Image)photoResouces.GetObject("title-stat8off_dw");
                    m_eventSliderWindow.UncheckedMouseOnImage = (Image)photoResouces.GetObject("title-stat8off_mo");
                    m_eventSliderWindow.UncheckedNormalImage = (Image)photoResouces.GetObject("title-stat8off_up");
                    m_eventSliderWindow.DisabledImage = (Image)photoResouces.GetObject("title-stat_dw");
                }

                // popup PreviewWindow
                if (m_popupPreviewWindowManager != null)
                {
                    m_popupPreviewWindowManager.CheckedMouseDownImage = (Image)photoResouces.GetObject("title-stat9on_dw");
                    m_popupPreviewWindowManager.CheckedMouseOnImage = (Image)photoResouces.GetObject("title-stat9on_mo");
                    m_popupPreviewWindowManager.CheckedNormalImage = (Image)photoResouces.GetObject("title-stat9on_up");
                    m_popupPreviewWindowManager.UncheckedMouseDownImage = (Image)photoResouces.GetObject("title-stat9off_dw");
                    m_popupPreviewWindowManager.UncheckedMouseOnImage = (Image)photoResouces.GetObject("title-stat9off_mo");
                    m_popupPreviewWindowManager.UncheckedNormalImage = (Image)photoResouces.GetObject("title-stat9off_up");
                    m_popupPreviewWindowManager.DisabledImage = (Image)photoResouces.GetObject("title-stat_dw");
                }

                // PreviewWindow
                if (m_previewWindowManager != null)
                {
                    m_previewWindowManager.CheckedMouseDownImage = (Image)photoResouces.GetObject("title-stat10on_dw");
                    m_previewWindowManager.CheckedMouseOnImage = (Image)photoResouces.GetObject("title-stat10on_mo");
                    m_previewWindowManager.CheckedNormalImage = (Image)photoResouces.GetObject("title-stat10on_up");
                    m_previewWindowManager.UncheckedMouseDownImage = (Image)photoResouces.GetObject("title-stat10off_dw");
                    m_previewWindowManager.UncheckedMouseOnImage = (Image)photoResouces.GetObject("title-stat10off_mo");
                    m_previewWindowManager.UncheckedNormalImage = (Image)photoResouces.GetObject("title-stat10off_up");
                    m_previewWindowManager.DisabledImage = (Image)photoResouces.GetObject("title-stat_dw");
                }

                // Fires SpecialWindowCheckBoxImageChanged event
                if (m_personWindow != null || m_eventSliderWindow != null || m_popupPreviewWindowManager != null || m_previewWindowManager != null)
                {
                    OnSpecialWindowCheckBoxImageChanged(new ServiceEventArgs(this));
                }
            }
        }

        #endregion

        /// <summary>
        /// Gets the <see cref="SpecialWindowManager"/> of PersonWindow.
        /// </summary>
        public SpecialWindowManager PersonWindowManager
        {
            get
            {
                return m_personWindow;
            }
        }

        /// <summary>
        /// Gets the instance of the <see cref="PersonWindow"/>.
        /// </summary>
        public PersonWindow PersonWindowInstance
        {
            get
            {
                SpecialWindowManager window = m_personWindow;
                // Null when no window has been created or the manager has not been built.
                return window?.Instance as PersonWindow;
            }
        }

        /// <summary>
        /// Gets the instance of the <see cref="PersonSearchWindow"/>.
        /// </summary>
        public PersonSearchWindow PersonSearchWindowInstance
        {
            get { return m_personSerchWindow; }
        }

        /// <summary>
        /// Gets or sets whether to invoke AddNewPhotoFolder method after this service started or not.
        /// </summary>
        /// <remarks>
        /// If this property set is true, <see cref="AddNewPhotoFolder"/> method automatically invoked after
        /// this service started.
        /// If this property set is not true, <see cref="AddNewPhotoFolder"/> method does not invokes.
        /// This property is reset to False automatically after this service started.
        /// </remarks>
        public bool DoAddNewPhotoFolderAfterStarted { get; set; }

        /// <summary>
        /// Raised when the specific person's view has to be shown.
        /// </summary>
        public event EventHandler PersonSearchWindowShowing;

        /// <summary>
        /// Try to reset search condition and view mode.
        /// </summary>
        public void Reinitialize()
        {
            // Resets the search conditions to their defaults and turns the controller off.
            m_searchConditionController.LoadDefault();
            m_searchConditionController.SaveWithoutDateOptionEnabledState();
            m_searchConditionController.Active = false;

            // Change view mode.
            m_isResettingContentsSet = true;
            // Selected silently, so the selection handler neither saves the view name nor updates
            // the filter; the restart below rebuilds everything.
            GridView3DContentsSet.SelectedItem = m_dateListView;
            m_isResettingContentsSet = false;

            ClearAllViewContentsState();

            // Reset thumbnail setting.
            PhotoThumbnailSettings photoThumbnailSettings = new PhotoThumbnailSettings();
            // Thumbnail settings go back to their defaults and are saved before the size and row
            // count are applied.
            photoThumbnailSettings.Reset();
            photoThumbnailSettings.Save();

            GridViewItemSize = photoThumbnailSettings.Size;
            GridViewItemCount = photoThumbnailSettings.CurrentItemsCountInRow;

            // Reload photo files.
            Mutex mutex = null;
            try
            {
                // Holds the data mutex and the started event across the restart, like the other
                // reload paths; the event is not Set again here.
                mutex = new Mutex(false, PhotoApplicationSettings.PhotoApplicationAccessingMutexName);
                mutex.WaitOne();

                m_serviceStartedEvent.WaitOne();

                Stop();
                StartSync();

                GC.KeepAlive(mutex);
            }
            finally
            {
                if (mutex != null)
                {
                    mutex.ReleaseMutex();
                    mutex.Close();
                }
            }
        }

        protected void OnPersonSearchWindowShowing(EventArgs e)
        {
            // Raised only when there is at least one subscriber.
            if (PersonSearchWindowShowing != null)
            {
                PersonSearchWindowShowing(this, e);
            }
        }

        /// <summary>
        /// Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released first, and base.Dispose(true) still runs if that
            // throws. A finalizer call (disposing false) leaves managed components alone.
            if (disposing)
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
}
