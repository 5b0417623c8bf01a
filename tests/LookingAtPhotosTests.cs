/*
 * Exercises what a user does with single photos in the grid: the property window and its date
 * edit, the preview, the hover popup, rotating, marking, hiding, reviving, copying and deleting.
 * Most tests import a JPEG of their own through Import. Grid reaches the grid's protected input
 * handlers by reflection and pumps messages afterwards, so any windows the handlers open can be
 * inspected. Modal dialogs are answered by WhenShown, which is armed before the call that opens
 * them and acts only on windows opened after it. Wait polls a condition while pumping messages,
 * for work that finishes later, such as a thumbnail load or an external process.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Photo;
using Xunit;

namespace MediaSurfing2.Tests
{
    /// <summary>
    /// Looking at photos from the grid: the property window, the preview, the hover popup,
    /// rotating, marking, hiding and unhiding, deleting and copying, on photos of the tests' own.
    /// </summary>
    public class LookingAtPhotosTests
    {
        /// <summary>A photo of the test's own, imported by Refresh, with a red block at its top left and a face.</summary>
        static PhotoObject Import(string name, DateTime taken)
        {
            // The shared library is imported first, so the new photo joins a folder that already
            // holds the common photos.
            PhotoLibraryTests.EnsureImported();
            string path = TestPhotos.Write(PhotoProgram.PhotoFolder, name, taken, "Pentax", "K-1 II", Color.SkyBlue);
            // The block and the three ellipses, two eyes and a mouth, are drawn on a copy and
            // saved to a separate file, since the bitmap keeps the original file open.
            using (Bitmap marked = new Bitmap(path))
            using (Graphics g = Graphics.FromImage(marked))
            {
                g.FillRectangle(Brushes.Red, 0, 0, 100, 60);
                g.FillEllipse(Brushes.SaddleBrown, 128, 100, 12, 8);
                g.FillEllipse(Brushes.SaddleBrown, 160, 100, 12, 8);
                g.FillEllipse(Brushes.Brown, 138, 140, 24, 8);
                marked.Save(path + ".tmp", ImageFormat.Jpeg);
            }
            byte[] exif = File.ReadAllBytes(path), pixels = File.ReadAllBytes(path + ".tmp");
            // The first segment after the two-byte start marker begins at byte 2. Its big-endian
            // length at bytes 4 and 5 counts its own two length bytes, so a length of 300 makes
            // the segment end at byte 304.
            int app1 = 4 + (exif[4] << 8 | exif[5]);
            // Keeps the original start marker and first segment, with its metadata, and appends
            // the re-encoded image without its own start marker. The file then carries both the
            // written metadata and the drawn marks.
            File.WriteAllBytes(path, exif.Take(app1).Concat(pixels.Skip(2)).ToArray());
            File.Delete(path + ".tmp");
            // Refresh picks up the new file; First throws if the library has no object with
            // exactly this path.
            PhotoProgram.Refresh();
            return (PhotoObject)PhotoProgram.Service.ObjectLibrary.ObjectSet.First(o => o.PathText == path);
        }

        static GridView3DItem ItemOf(MediaObjectBase photo)
        {
            // Returns null when the photo has no item in the current grid, as after hiding or
            // deleting it.
            return PhotoProgram.Items().FirstOrDefault(i => i.MediaObject == photo);
        }

        /// <summary>Calls the grid's protected handler, as the control's own input does.</summary>
        static void Grid(string handler, EventArgs e)
        {
            // Throws if the grid has no non-public instance method by that name.
            typeof(GridView3D).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(PhotoProgram.Window.GridView, new object[] { e });
            Application.DoEvents();
        }

        /// <summary>The item brought to the front of the grid and its rectangle on screen.</summary>
        static Rectangle Show(MediaObjectBase photo)
        {
            GridView3D grid = PhotoProgram.Window.GridView;
            // Brings the photo's table to the front with the camera on it, then pumps messages so
            // the layout is current before the rectangle is asked for.
            grid.Controller.JumpToInitialPosition(photo);
            Application.DoEvents();
            // GetItemRectangle is non-public, so it is called by reflection on the photo's item.
            return (Rectangle)typeof(GridView3D).GetMethod("GetItemRectangle", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(grid, new object[] { ItemOf(photo) });
        }

        internal static void Wait(Func<bool> done)
        {
            // Gives up after 20 seconds without throwing, leaving the following assert to report
            // the failure; each round pumps messages so work on the UI thread can finish.
            DateTime end = DateTime.Now.AddSeconds(20);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        /// <summary>Answers the next new window of type T (a modal dialog) by the action, once it shows.</summary>
        static void WhenShown<T>(Action<T> answer) where T : Form
        {
            // Takes a snapshot of the open windows, so that a window of type T already open, such
            // as the property window, is not answered.
            List<Form> before = Application.OpenForms.Cast<Form>().ToList();
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && !before.Contains(f));
                if (form != null)
                {
                    // The timer is disposed before answering, so the answer runs once.
                    timer.Dispose();
                    answer(form);
                }
            };
            timer.Start();
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            // Takes the first match among all descendants, and fails with an index error if there
            // is none.
            return (T)parent.Controls.Find(name, true)[0];
        }

        [Fact]
        public void ClickShowsThePhotosExifInThePropertyWindowAndItsDateTakenCanBeChanged()
        {
            Ui.Run(delegate
            {
                PhotoObject photo = Import("property.jpg", new DateTime(2015, 4, 5, 6, 7, 8));
                // A click on the item opens the property window for its photo.
                Grid("OnItemClicked", new GridView3DItemClickedEventArgs(ItemOf(photo)));

                PropertyWindow window = Application.OpenForms.OfType<PropertyWindow>().Single(w => w.Visible);
                DataGridView rows = Find<DataGridView>(window, "TextPropertyDataGridView");
                // Maps each row's name cell to its value cell; ToDictionary throws on a repeated
                // name.
                Dictionary<string, string> text = rows.Rows.Cast<DataGridViewRow>().ToDictionary(r => (string)r.Cells[0].Value, r => (string)r.Cells[1].Value);
                Assert.Equal("2015年04月05日(Sun) 06時07分08秒", text["撮影日時"]);
                Assert.Equal("320 x 240", text["画像サイズ"]);
                Assert.Equal("Pentax", text["カメラの製造元"]);
                Assert.Equal("K-1 II", text["カメラのモデル"]);
                // The face list must hold one entry, for the face that Import drew.
                Assert.Single(Find<ImageListControl>(window, "FacePictureBox").Items);

                PhotoObject other = (PhotoObject)PhotoProgram.Service.ObjectLibrary.ObjectSet.First(o => o.PathText.EndsWith("a.jpg"));
                Grid("OnItemClicked", new GridView3DItemClickedEventArgs(ItemOf(other)));
                // Clicking another photo refills the rows of the same window, with row 3 holding
                // the path; clicking back must show this photo's path again.
                Assert.Equal(other.PathText, rows.Rows[3].Cells[1].Value);
                Grid("OnItemClicked", new GridView3DItemClickedEventArgs(ItemOf(photo)));
                Assert.Equal(photo.PathText, rows.Rows[3].Cells[1].Value);

                // The handler is armed before the edit button is clicked, because that click opens
                // the edit window modally and returns only after it closes.
                WhenShown<PropertyEditWindow>(delegate (PropertyEditWindow edit)
                {
                    Find<DateTimePicker>(edit, "PhotographingDateTimePicker").Value = new DateTime(2016, 8, 9, 10, 11, 12);
                    Find<Button>(edit, "OkButton").PerformClick();
                });
                Find<Button>(window, "EditButton").PerformClick();

                // Reading the file back shows the date written in its compact form, and the camera
                // model written by Import survives the edit.
                Exif exif = new Exif(photo.PathText);
                Assert.Equal("20160809101112", exif.DateTimeOriginal);
                Assert.Equal("K-1 II", exif.Model);
                Assert.Equal(new DateTime(2016, 8, 9, 10, 11, 12), photo.PhotoInfo.PhotographingDateTime);
                // The date metadata the views group by must follow the edit too, and the open
                // property window's first row must be refreshed.
                Assert.Equal(new DateTime(2016, 8, 9), ((PhotographingDateTimeMetadata)photo.GetMetadata(PhotographingDateTimeMetadata.MyClassName)).Value.Date);
                Assert.Equal("2016年08月09日(Tue) 10時11分12秒", rows.Rows[0].Cells[1].Value);
            });
        }

        [Fact]
        public void TheDateEditOfAPhotoWithoutAnExifDateWritesTheDateIntoTheTemplatesExif()
        {
            Ui.Run(delegate
            {
                PhotoLibraryTests.EnsureImported();
                // A blank 320 by 240 JPEG saved straight from the bitmap has no date in its
                // metadata, so the edit has to add one rather than change one.
                string path = Path.Combine(PhotoProgram.PhotoFolder, "noexif.jpg");
                using (Bitmap bitmap = new Bitmap(320, 240))
                {
                    bitmap.Save(path, ImageFormat.Jpeg);
                }
                PhotoProgram.Refresh();
                PhotoObject photo = (PhotoObject)PhotoProgram.Service.ObjectLibrary.ObjectSet.First(o => o.PathText == path);
                Grid("OnItemClicked", new GridView3DItemClickedEventArgs(ItemOf(photo)));

                WhenShown<PropertyEditWindow>(delegate (PropertyEditWindow edit)
                {
                    Find<DateTimePicker>(edit, "PhotographingDateTimePicker").Value = new DateTime(2016, 8, 9, 10, 11, 12);
                    Find<Button>(edit, "OkButton").PerformClick();
                });
                Find<Button>(Application.OpenForms.OfType<PropertyWindow>().Single(w => w.Visible), "EditButton").PerformClick();

                // The date is read back from the file itself, not from the program's cached info.
                Assert.Equal("20160809101112", new Exif(path).DateTimeOriginal);
                Assert.Equal(new DateTime(2016, 8, 9, 10, 11, 12), photo.PhotoInfo.PhotographingDateTime);
            });
        }

        [Fact]
        public void DoubleClickOpensThePreviewWhichTurnsFitsAndHandsThePhotoToTheEditor()
        {
            Ui.Run(delegate
            {
                PhotoObject photo = Import("preview.jpg", new DateTime(2015, 5, 6, 7, 8, 9));
                // A small shell script is set as the retouch editor through the environment
                // variable, and its output file shows what the program hands it.
                string editor = Path.Combine(PhotoProgram.Root, "editor.sh"), edited = Path.Combine(PhotoProgram.Root, "edited.txt");
                File.WriteAllText(editor, "#!/bin/sh\ncat \"$1\" > " + edited + "\n");
                // chmod makes the script executable; waiting for chmod to exit keeps the script
                // from being run before its mode changes.
                System.Diagnostics.Process.Start("chmod", "+x " + editor).WaitForExit();
                Environment.SetEnvironmentVariable("MEDIASURFING2_RETOUCH", editor);
                try
                {
                    // The item is clicked first so it is selected before the double-click opens
                    // the preview.
                    Grid("OnItemClicked", new GridView3DItemClickedEventArgs(ItemOf(photo)));
                    Grid("OnItemDoubleClicked", new GridView3DItemClickedEventArgs(ItemOf(photo)));
                    PhotoPreviewWindow preview = Application.OpenForms.OfType<PhotoPreviewWindow>().Single(w => w.Visible);
                    Assert.Same(photo, preview.Object);

                    // With the photo at original size in a 300 by 250 client area, the horizontal
                    // bar shows; fitting the photo to the window hides it.
                    preview.OriginalSizeRadioButton.Checked = true;
                    preview.ClientSize = new Size(300, 250);
                    Application.DoEvents();
                    Assert.True(Find<HScrollBar>(preview, "HScrollBar").Visible);
                    preview.AdjustWindowRadioButton.Checked = true;
                    Application.DoEvents();
                    Assert.False(Find<HScrollBar>(preview, "HScrollBar").Visible);

                    // Right turns the roll from 0 to 1 and Left turns it back to 0, both saved on
                    // the photo's info.
                    Find<Button>(preview, "RightButton").PerformClick();
                    Assert.Equal(1, photo.PhotoInfo.Roll);
                    Find<Button>(preview, "LeftButton").PerformClick();
                    Assert.Equal(0, photo.PhotoInfo.Roll);

                    Find<Button>(preview, "EditButton").PerformClick();
                    // The script runs as a separate process, so the test polls until its output
                    // has been written.
                    Wait(() => File.Exists(edited) && new FileInfo(edited).Length > 0);
                    Assert.Equal(photo.PathText, File.ReadAllText(edited).Trim());
                    preview.Close();
                }
                finally
                {
                    // The variable is cleared in finally so that no later test launches the
                    // script.
                    Environment.SetEnvironmentVariable("MEDIASURFING2_RETOUCH", null);
                }
            });
        }

        [Fact]
        public void RestingTheMouseOnAnItemShowsItsPopupUntilTheMouseLeaves()
        {
            Ui.Run(delegate
            {
                PhotoObject photo = Import("popup.jpg", new DateTime(2015, 6, 7, 8, 9, 10));
                Rectangle item = Show(photo);
                // The item's centre is used so the mouse rests on the photo rather than on its
                // edge.
                Point centre = new Point(item.X + item.Width / 2, item.Y + item.Height / 2);

                Grid("OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, centre.X, centre.Y, 0));
                // The popup appears only after a delay, so the test waits for it instead of
                // checking at once.
                Wait(() => Application.OpenForms.OfType<PopupPreviewWindow>().Any(w => w.Visible));
                PopupPreviewWindow popup = Application.OpenForms.OfType<PopupPreviewWindow>().Single();
                Assert.True(popup.Visible);
                Assert.Same(photo, popup.Object);

                // Moving to (1,1), off the item, must hide the popup at once, with no wait.
                Grid("OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 1, 1, 0));
                Assert.False(popup.Visible);
            });
        }

        [Fact]
        public void OpenWithTheKeyCursorOnAnEmptyCellOpensNoPhotoOfAnotherTableAndOnAPhotoOpensIt()
        {
            Ui.Run(delegate
            {
                PhotoObject photo = Import("open.jpg", new DateTime(2015, 10, 11, 12, 13, 14));
                GridView3DContentsSet views = PhotoProgram.Service.GridView3DContentsSet;
                // The date list view puts the photo alone in its day's table, which the key moves
                // below rely on.
                views.SelectedItem = views.Items.First(v => v is DateListViewContents);
                Show(photo);
                // The operation panel's open button acts on the cell under the key cursor.
                Control open = Find<Control>(PhotoProgram.Window.OperationPanel, "BtnSelect");

                // the photo is alone in its day's table: the cell beside it is empty
                Grid("OnKeyDown", new KeyEventArgs(Keys.Right));
                Ui.Click(open);
                // With the cursor on the empty cell, opening must not fall through to a photo of
                // another table.
                Assert.DoesNotContain(Application.OpenForms.OfType<PhotoPreviewWindow>(), w => w.Visible);

                Grid("OnKeyDown", new KeyEventArgs(Keys.Left));
                Ui.Click(open);
                PhotoPreviewWindow preview = Application.OpenForms.OfType<PhotoPreviewWindow>().Single(w => w.Visible);
                Assert.Same(photo, preview.Object);
                preview.Close();
            });
        }

        /// <summary>Whether the photo's grid thumbnail, once loaded again, has its red block in the given corner.</summary>
        static bool RedAt(PhotoObject photo, bool right, bool bottom)
        {
            // A turn reloads the thumbnail, so this waits for the image to be back; if it is still
            // null after 20 seconds, the next line throws.
            Wait(() => photo.ThumbnailImage.ActualImage != null);
            Bitmap thumbnail = photo.ThumbnailImage.ActualImage;
            // Samples a pixel two pixels in from the chosen corner, inside the red block whichever
            // way the photo is turned.
            Color corner = thumbnail.GetPixel(right ? thumbnail.Width - 3 : 2, bottom ? thumbnail.Height - 3 : 2);
            // A pixel counts as red when its red channel is above 200 and its green and blue are
            // below 80.
            return corner.R > 200 && corner.G < 80 && corner.B < 80;
        }

        [Fact]
        public void GridPropertyPanelAndPreviewTurnThePhotoClockwiseForRightAndBackForLeft()
        {
            Ui.Run(delegate
            {
                PhotoObject photo = Import("rotate.jpg", new DateTime(2015, 7, 8, 9, 10, 11));
                Rectangle item = Show(photo);
                Point leftTop = new Point(item.X + item.Width / 4, item.Y + item.Height / 4);
                Point rightTop = new Point(item.X + item.Width * 3 / 4, item.Y + item.Height / 4);
                // Before any turn the block is at the top left, where Import drew it.
                Assert.True(RedAt(photo, false, false));

                // dragging over the item from its left top to its right top turns it to the right
                Grid("OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, leftTop.X, leftTop.Y, 0));
                Grid("OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, rightTop.X, rightTop.Y, 0));
                // Each right turn adds one to Roll and moves the block one corner clockwise: top
                // left, then top right, then bottom right, then bottom left.
                Assert.Equal(1, photo.PhotoInfo.Roll);
                Assert.True(RedAt(photo, true, false));

                // The property window is expected to be open after the drag.
                PropertyWindow window = Application.OpenForms.OfType<PropertyWindow>().Single(w => w.Visible);
                Find<Button>(window, "RightButton").PerformClick();
                Assert.Equal(2, photo.PhotoInfo.Roll);
                Assert.True(RedAt(photo, true, true));

                Grid("OnItemDoubleClicked", new GridView3DItemClickedEventArgs(ItemOf(photo)));
                PhotoPreviewWindow preview = Application.OpenForms.OfType<PhotoPreviewWindow>().Single(w => w.Visible);
                Find<Button>(preview, "RightButton").PerformClick();
                Assert.Equal(3, photo.PhotoInfo.Roll);
                Assert.True(RedAt(photo, false, true));
                preview.Close();

                // Left through the service takes Roll back from 3 to 2, and the block back to the
                // bottom right.
                PhotoProgram.Service.Rotate(RotateDirection.Left, photo);
                Assert.Equal(2, photo.PhotoInfo.Roll);
                Assert.True(RedAt(photo, true, true));
            });
        }

        [Fact]
        public void MarkedPhotosAreListedAndHiddenOnesComeBackOnlyThroughTheReviveWindow()
        {
            Ui.Run(delegate
            {
                PhotoObject photo = Import("hide.jpg", new DateTime(2015, 8, 9, 10, 11, 12));
                PhotoService service = PhotoProgram.Service;
                // Marking sets the check flag on the photo's info and lists the photo; resetting
                // the mark takes it off the list.
                service.SetMark(photo);
                Assert.Contains(photo, service.MarkedObjects);
                Assert.True(photo.PhotoInfo.IsCheck);
                service.ResetMark(photo);
                Assert.DoesNotContain(photo, service.MarkedObjects);

                // Hiding removes the photo's grid item and raises the any-hidden flag.
                service.Hide(photo);
                Assert.Null(ItemOf(photo));
                Assert.True(service.IsAnyMediaObjectsHidden);

                // a settings session that brings the photo back, then is cancelled, hides it again
                SettingControlManagerBase session = service.SettingControlManager;
                // Single throws unless the session has exactly one person view settings page.
                ExcludePhotoManager lists = session.ControlList.OfType<PersonViewSettingPage>().Single().ExcludePhotoManager;
                // An empty exclude list for the selected view unhides everything in it while the
                // session is open.
                lists.SetExcludePhotoList(service.GridView3DContentsSet.SelectedItem, new List<PhotoInfo.PhotoInfoID>());
                Assert.False(service.IsAnyMediaObjectsHidden);
                session.Cancel();
                Assert.True(service.IsAnyMediaObjectsHidden);

                // The handler is armed before ShowHiddenObjects opens the revive window modally;
                // reviving all and then accepting brings the photo back to the grid.
                WhenShown<DeletedPhotoReviveWindow>(delegate (DeletedPhotoReviveWindow revive)
                {
                    Find<Button>(revive, "AllReviveButton").PerformClick();
                    Find<Button>(revive, "AcceptButton").PerformClick();
                });
                service.ShowHiddenObjects();
                Assert.NotNull(ItemOf(photo));
                Assert.False(service.IsAnyMediaObjectsHidden);
            });
        }

        [Fact]
        public void CopyPutsTheSelectedFilesOnTheClipboardAndDeleteMovesThemToTheTrash()
        {
            Ui.Run(delegate
            {
                PhotoObject photo = Import("delete.jpg", new DateTime(2015, 9, 10, 11, 12, 13));
                PhotoService service = PhotoProgram.Service;
                // Copy and delete act on the library's selection, so the photo is made the only
                // selected object.
                service.ObjectLibrary.SetSelectedObject(new List<MediaObjectBase> { photo });
                service.CopyMediaObjects();
                // The clipboard must hold exactly one file path, the photo's.
                Assert.Equal(new[] { photo.PathText }, Clipboard.GetFileDropList().Cast<string>());

                // Any window that opens during the delete is taken as the confirmation; setting
                // DialogResult on a modal form closes it with that answer.
                WhenShown<Form>(delegate (Form question)
                {
                    question.DialogResult = DialogResult.Yes;
                });
                service.DeleteMediaObjects();

                Assert.False(File.Exists(photo.PathText));
                // The file is moved, under its own name, into the trash folder beneath the
                // program's data folder rather than deleted outright.
                Assert.True(File.Exists(Path.Combine(PhotoProgram.Root, "data", "Trash", "files", "delete.jpg")));
                Assert.DoesNotContain(photo, service.ObjectLibrary.ObjectSet);
                Assert.Null(ItemOf(photo));
                // The delete also drops the photo from the library, from the grid and from the
                // application's item map keyed by path.
                Assert.False(PhotoApplication.Instance.Items.ContainsKey(photo.PathText));
            });
        }
    }
}
