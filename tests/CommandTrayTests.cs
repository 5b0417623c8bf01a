/*
 * Tests that drive the command tray the way a user would, checking the files, the index and the
 * views afterwards. Each test opens the large tray window from the operation panel or the small
 * tray, then fills it by calling the window's drag-drop handler with the library's selection. It
 * presses command buttons, which are found by their Tag, and reaches private controls by
 * reflection through Field. Modal dialogs are answered by a timer that WhenShown arms before the
 * dialog opens. Launched applications are small shell scripts that copy the file they receive next
 * to themselves, for Received to read. Dispose empties the tray after every test.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Photo;
using Xunit;

namespace MediaSurfing2.Tests
{
    /// <summary>
    /// The command tray and its commands, as the main window opens the tray and PhotoService
    /// creates the commands.
    /// </summary>
    public class CommandTrayTests : IDisposable
    {
        /// <summary>
        /// Only instance members are found with these flags, so Field cannot reach static private
        /// fields.
        /// </summary>
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>Empties the tray after each test: with targets in it, Refresh asks before it clears them.</summary>
        public void Dispose()
        {
            // Targets is copied with ToList before Unregister is called, so Unregister gets a list
            // separate from the collection it changes.
            Ui.Run(delegate
            {
                CommandTargets targets = PhotoProgram.Service.CommandTargets;
                targets.Unregister(targets.Targets.ToList());
            });
        }

        internal static T Field<T>(object owner, string name)
        {
            // GetField with NonPublic does not return private fields declared in a base class, so
            // the walk climbs the type chain until some type declares the field. A misspelled name
            // ends in a NullReferenceException once the walk passes System.Object.
            Type type = owner.GetType();
            while (type.GetField(name, Private) == null)
            {
                type = type.BaseType;
            }
            return (T)type.GetField(name, Private).GetValue(owner);
        }

        /// <summary>The large tray the main window shows, opened from the operation panel when closed.</summary>
        internal static CommandListWindow Tray()
        {
            // An open large tray is reused. Otherwise the small tray's RestoreButton is clicked,
            // or the operation panel's button if no small tray exists. DoEvents lets the new form
            // open before First looks for it, and First throws if it still is not open.
            CommandListWindow tray = Application.OpenForms.OfType<CommandListWindow>().FirstOrDefault();
            if (tray == null)
            {
                CommandListSmallWindow small = Application.OpenForms.OfType<CommandListSmallWindow>().FirstOrDefault();
                Ui.Click(small != null ? Field<Control>(small, "RestoreButton") : Field<Control>(PhotoProgram.Window.OperationPanel, "BtnViewOperationPanel"));
                Application.DoEvents();
                tray = Application.OpenForms.OfType<CommandListWindow>().First();
            }
            return tray;
        }

        /// <summary>Puts exactly these photos in the tray, checked, as a drop of the grid's selection does.</summary>
        static void SendToTray(CommandListWindow tray, params string[] names)
        {
            CommandTargets targets = PhotoProgram.Service.CommandTargets;
            // Whatever an earlier step left in the tray is removed first, so the rows are exactly
            // these names, in selection order.
            targets.Unregister(targets.Targets.ToList());
            MediaObjectLibrary library = PhotoProgram.Service.ObjectLibrary;
            library.ClearSelectedObjectSet();
            foreach (string name in names)
            {
                library.Select(Photo(name));
            }
            DataObject data = new DataObject(library.SelectedObjectSet);
            // OnDragDrop is protected, so it is invoked by reflection with a Copy drop carrying
            // the selected object set.
            typeof(Control).GetMethod("OnDragDrop", Private).Invoke(tray, new object[] { new DragEventArgs(data, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
            // The selection is cleared again so that it does not leak into later steps.
            library.ClearSelectedObjectSet();
        }

        static PhotoObject Photo(string name)
        {
            // Photos are matched by their full path in the photo folder, and First throws if the
            // photo was never imported.
            return PhotoProgram.Service.ObjectLibrary.ObjectSet.OfType<PhotoObject>().First(p => p.PhotoInfo.Path == Path.Combine(PhotoProgram.PhotoFolder, name));
        }

        static T Command<T>() where T : CommandBase
        {
            // Single throws unless exactly one registered command has type T.
            return PhotoProgram.Service.Commands.Items.OfType<T>().Single();
        }

        /// <summary>Clicks the tray's button of a command.</summary>
        internal static void Run(CommandListWindow tray, CommandBase command)
        {
            // Tag holds the command object, so this compares references and picks the one button
            // bound to that command.
            Ui.Click(Field<Control>(tray, "CommandButtonFlowLayoutPanel").Controls.Cast<Control>().Single(b => b.Tag == command));
        }

        /// <summary>Answers the next dialog of type T from inside its own message loop.</summary>
        internal static void WhenShown<T>(Action<T> answer) where T : class
        {
            // This must be called before the call that shows the dialog, because ShowDialog
            // blocks. The timer ticks run inside the dialog's own message loop. Polling happens
            // every 100 ms and stops silently after 20 seconds.
            Timer timer = new Timer();
            timer.Interval = 100;
            DateTime end = DateTime.Now.AddSeconds(20);
            timer.Tick += delegate
            {
                // Mono shows a common dialog in a form that keeps the dialog in its "owner" field.
                T dialog = Application.OpenForms.Cast<Form>()
                    .Select(f => f as T ?? f.GetType().GetField("owner", Private)?.GetValue(f) as T)
                    .FirstOrDefault(d => d != null);
                if (dialog != null || DateTime.Now > end)
                {
                    // The timer is disposed before answer runs, so only the first matching dialog
                    // is answered, even if answering it opens another.
                    timer.Dispose();
                    if (dialog != null)
                    {
                        answer(dialog);
                    }
                }
            };
            timer.Start();
        }

        /// <summary>Chooses a folder in the next folder dialog and closes it with OK.</summary>
        static void ChooseFolder(string folder)
        {
            WhenShown<FolderBrowserDialog>(dialog =>
            {
                dialog.SelectedPath = folder;
                // Setting DialogResult on the inner form ends its modal loop with OK, after
                // SelectedPath has been set.
                Field<Form>(dialog, "form").DialogResult = DialogResult.OK;
            });
        }

        /// <summary>A program that copies the file it is started with to its own path + ".txt".</summary>
        static string Recorder(string name)
        {
            string script = Path.Combine(PhotoProgram.Root, name + ".sh");
            // $0 is the script's own path, so the copy lands in "name.sh.txt". The first argument
            // is a file, and its contents are copied.
            File.WriteAllText(script, "#!/bin/sh\ncat \"$1\" > \"$0.txt\"\n");
            // WaitForExit makes the script executable before any command can start it.
            System.Diagnostics.Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            return script;
        }

        /// <summary>The lines a recorder program was handed.</summary>
        static string[] Received(string script)
        {
            DateTime end = DateTime.Now.AddSeconds(10);
            // The wait for the output file lasts up to 10 seconds. If the file never appears,
            // ReadAllLines throws FileNotFoundException.
            while (!File.Exists(script + ".txt") && DateTime.Now < end)
            {
                System.Threading.Thread.Sleep(100);
            }
            // This extra pause gives cat time to finish writing once the file exists.
            System.Threading.Thread.Sleep(200);
            return File.ReadAllLines(script + ".txt");
        }

        static List<PhotoObject> Rows(CommandListWindow tray)
        {
            // The rows are returned in display order, with each row's Tag cast to the photo it
            // shows.
            return Field<ListView>(tray, "CommandTargetListView").Items.Cast<ListViewItem>().Select(i => (PhotoObject)i.Tag).ToList();
        }

        [Fact]
        public void TheTrayListsTheSentPhotosAndSortsThemByDateBothWays()
        {
            Ui.Run(delegate
            {
                PhotoLibraryTests.EnsureImported();
                CommandListWindow tray = Tray();
                // Sending c, a, b in that order checks that the rows keep the drop order rather
                // than a sorted one.
                SendToTray(tray, "c.jpg", "a.jpg", "b.jpg");

                ListView list = Field<ListView>(tray, "CommandTargetListView");
                Assert.Equal(new[] { "c.jpg", "a.jpg", "b.jpg" }, Rows(tray).Select(p => Path.GetFileName(p.PhotoInfo.Path)));
                // Every row must be checked and point at an image that really exists in the small
                // image list.
                Assert.True(list.Items.Cast<ListViewItem>().All(i => i.Checked && i.ImageIndex < list.SmallImageList.Images.Count));
                // Row 1 is a.jpg, and its date column uses the current UI culture's date format.
                Assert.Equal(Photo("a.jpg").PhotoInfo.PhotographingDateTime.ToString(System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat), list.Items[1].SubItems[1].Text);

                CommandListItemManager manager = PhotoProgram.Service.CommandListItemManager;
                ColumnHeader dateColumn = list.Columns[1];
                MethodInfo columnClick = typeof(ListView).GetMethod("OnColumnClick", Private);
                List<DateTime> seen = new List<DateTime>();
                // Each column click flips the date order. The expected order is read back from the
                // manager for that column, and the tray's target order must follow the list.
                for (int i = 0; i < 2; i++)
                {
                    columnClick.Invoke(list, new object[] { new ColumnClickEventArgs(1) });
                    List<DateTime> dates = Rows(tray).Select(p => p.PhotoInfo.PhotographingDateTime).ToList();
                    Assert.Equal(manager.get_OrderType(dateColumn) == ColumnSortType.Ascent ? dates.OrderBy(d => d) : dates.OrderByDescending(d => d), dates);
                    Assert.Equal(dates, PhotoProgram.Service.CommandTargets.Targets.Cast<PhotoObject>().Select(p => p.PhotoInfo.PhotographingDateTime));
                    seen.Add(dates[0]);
                }
                // The two clicks must give different first dates, which proves the order actually
                // reversed.
                Assert.NotEqual(seen[0], seen[1]);
            });
        }

        [Fact]
        public void TheHelpAndCopyWindowsShowTheTraysCommandsAndTheChosenOneIsSelected()
        {
            Ui.Run(delegate
            {
                PhotoProgram.Start();
                CommandListWindow tray = Tray();
                ContextMenuStrip menu = Field<Control>(tray, "CommandButtonFlowLayoutPanel").ContextMenuStrip;
                List<CommandBase> commands = PhotoProgram.Service.Commands.Items.ToList();

                // Menu item 1 opens the help window. It lists each command's name as a menu item,
                // in Commands order, with the description as that item's first entry.
                menu.Items[1].PerformClick();
                CommandHelpWindow help = Application.OpenForms.OfType<CommandHelpWindow>().Last();
                List<ToolStripMenuItem> items = Field<MenuStrip>(help, "MainMenu").Items.Cast<ToolStripMenuItem>().ToList();
                Assert.Equal(commands.Select(c => c.DisplayName), items.Select(i => i.Text));
                Assert.Equal(commands.Select(c => c.Description), items.Select(i => i.DropDownItems[0].Text));
                help.Close();

                PrintIndexCommand chosen = Command<PrintIndexCommand>();
                // The copy window is armed before menu item 0 opens it, because the window is
                // modal.
                WhenShown<CommandListCopyWindow>(copy =>
                {
                    TreeView tree = Field<TreeView>(copy, "CommandListCopyTreeView");
                    Assert.Equal(commands.Select(c => c.DisplayName), tree.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                    tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Tag == chosen);
                    Field<Button>(copy, "AcceptButton").PerformClick();
                });
                menu.Items[0].PerformClick();
                Control active = tray;
                // The ActiveControl chain is followed down to the focused control, whose Tag must
                // be the command chosen in the copy window.
                while (active is ContainerControl && ((ContainerControl)active).ActiveControl != null)
                {
                    active = ((ContainerControl)active).ActiveControl;
                }
                Assert.Same(chosen, active.Tag);
            });
        }

        [Fact]
        public void ALauncherCommandHandsItsApplicationExactlyTheCheckedPhotos()
        {
            Ui.Run(delegate
            {
                PhotoLibraryTests.EnsureImported();
                string print = Recorder("print");
                Environment.SetEnvironmentVariable("MEDIASURFING2_WIZARDEASYPRINT", print);
                CommandListWindow tray = Tray();
                SendToTray(tray, "b.jpg", "c.jpg", "a.jpg");
                // Unchecking c.jpg leaves it in the tray, but it must not be handed to the
                // application.
                PhotoProgram.Service.CommandTargets.Deselect(Photo("c.jpg"));

                PrintCommand command = Command<PrintCommand>();
                Assert.True(command.Installed && command.CanExecute && command.IsSupportedObjectType(Photo("a.jpg")));
                Run(tray, command);

                // The recorder receives the checked photos in tray order, so b then a, with c left
                // out.
                Assert.Equal(new[] { "b.jpg", "a.jpg" }.Select(n => Path.Combine(PhotoProgram.PhotoFolder, n)), Received(print));
            });
        }

        [Fact]
        public void AnUninstalledLauncherReportsTheCommandsOwnMessage()
        {
            Ui.Run(delegate
            {
                PhotoLibraryTests.EnsureImported();
                // Clearing the variable makes the command count as not installed, so CanExecute is
                // false.
                Environment.SetEnvironmentVariable("MEDIASURFING2_WIZARDCLOCK", null);
                SendToTray(Tray(), "a.jpg");
                MakeClockCommand command = Command<MakeClockCommand>();
                List<string> messages = new List<string>();
                command.ExecutionErrorOccurred += (sender, e) => messages.Add(e.Message);

                Assert.False(command.CanExecute);
                // Execute is called directly, even though CanExecute is false. The failure must
                // come through ExecutionErrorOccurred as exactly one message.
                command.Execute(PhotoProgram.Service.CommandTargets);

                // The expected text is looked up under the same resource key the program uses, so
                // the test holds in any UI language.
                Assert.Equal(new[] { new System.Resources.ResourceManager("Com.Pelvitia.PC.MediaSurfing2.Photo.PhotoResources", typeof(PhotoService).Assembly).GetString("EizoukanCommand.ExecutionFailedMessage") }, messages);
            });
        }

        [Fact]
        public void TheEffectCommandHandsTheCheckedPhotosToTheRetouchApplication()
        {
            Ui.Run(delegate
            {
                PhotoLibraryTests.EnsureImported();
                string retouch = Recorder("retouch");
                Environment.SetEnvironmentVariable("MEDIASURFING2_RETOUCH", retouch);
                CommandListWindow tray = Tray();
                SendToTray(tray, "c.jpg", "a.jpg");

                Run(tray, Command<EffectPhotoCommand>());

                Assert.Equal(new[] { "c.jpg", "a.jpg" }.Select(n => Path.Combine(PhotoProgram.PhotoFolder, n)), Received(retouch));
            });
        }

        [Fact]
        public void TheDateShiftWritesTheFilesAndTheIndexAndTheViewsReLayThePhotos()
        {
            Ui.Run(delegate
            {
                PhotoLibraryTests.EnsureImported();
                // The two photos are taken on 1 and 2 June. Shifting shift1 to 2 June 9:00 moves
                // it onto shift2's day.
                TestPhotos.Write(PhotoProgram.PhotoFolder, "shift1.jpg", new DateTime(2018, 6, 1, 10, 0, 0), "Canon", "EOS 5D", Color.Khaki);
                TestPhotos.Write(PhotoProgram.PhotoFolder, "shift2.jpg", new DateTime(2018, 6, 2, 12, 0, 0), "Canon", "EOS 5D", Color.Teal);
                PhotoProgram.Refresh();
                GridView3DContentsSet views = PhotoProgram.Service.GridView3DContentsSet;
                // The date list view is selected so that the re-layout puts photos into tables by
                // day.
                views.SelectedItem = views.Items.First(v => v is DateListViewContents);
                CommandListWindow tray = Tray();
                SendToTray(tray, "shift1.jpg");

                WhenShown<AdjustPhotographingDateTimeWindow>(window =>
                {
                    Field<DateTimePicker>(window, "NewDateTimePicker").Value = new DateTime(2018, 6, 2, 9, 0, 0);
                    Field<Button>(window, "OkButton").PerformClick();
                });
                Run(tray, Command<AdjustPhotographingDateTimeCommand>());

                string path = Path.Combine(PhotoProgram.PhotoFolder, "shift1.jpg");
                using (Image image = Image.FromFile(path))
                {
                    // DateTimeOriginal (36867) is ASCII "yyyy:MM:dd HH:mm:ss". Only its first 19
                    // bytes are compared, which excludes the trailing null.
                    Assert.Equal("2018:06:02 09:00:00", Encoding.ASCII.GetString(image.GetPropertyItem(36867).Value, 0, 19));
                }
                PhotoApplication.Instance.Items.Clear();
                // The index is cleared and reloaded from disk, so the new date must have been
                // saved and not only kept in memory.
                PhotoApplication.Instance.Load();
                Assert.Equal(new DateTime(2018, 6, 2, 9, 0, 0), PhotoApplication.Instance.Items[path].PhotographingDateTime);
                GridView3DTable table = PhotoProgram.Items().First(i => i.MediaObject.PathText == path).OwnerTable;
                // After the shift, shift1 sits in the same table as shift2.
                Assert.Contains(table.Items, i => i.MediaObject.PathText.EndsWith("shift2.jpg"));
                // The tray row shows the photo's new date.
                Assert.Equal(Photo("shift1.jpg").PhotoInfo.PhotographingDateTime.ToString(System.Globalization.CultureInfo.CurrentUICulture.DateTimeFormat), Field<ListView>(tray, "CommandTargetListView").Items[0].SubItems[1].Text);
            });
        }

        [Fact]
        public void CopyToMediaCopiesTheCheckedPhotosAndReportsTheOnesItWouldOverwrite()
        {
            Ui.Run(delegate
            {
                PhotoLibraryTests.EnsureImported();
                string media = Path.Combine(PhotoProgram.Root, "Media");
                Directory.CreateDirectory(media);
                // A file is placed at b.jpg beforehand, so copying b.jpg would overwrite it.
                File.WriteAllText(Path.Combine(media, "b.jpg"), "already there");
                CommandListWindow tray = Tray();
                SendToTray(tray, "a.jpg", "b.jpg");
                CopyToMediaCommand command = Command<CopyToMediaCommand>();
                List<string> messages = new List<string>();
                command.ExecutionErrorOccurred += (sender, e) => messages.Add(e.Message);

                // The folder dialog is answered with the media folder before Execute shows it.
                ChooseFolder(media);
                command.Execute(PhotoProgram.Service.CommandTargets);

                Assert.Equal(File.ReadAllBytes(Path.Combine(PhotoProgram.PhotoFolder, "a.jpg")), File.ReadAllBytes(Path.Combine(media, "a.jpg")));
                // The existing b.jpg keeps its content, so the command did not overwrite it.
                Assert.Equal("already there", File.ReadAllText(Path.Combine(media, "b.jpg")));
                Assert.Single(messages);
                // Exactly one message is raised. It names the source path of b.jpg, and a.jpg,
                // which was copied, is not in it.
                Assert.Contains(Path.Combine(PhotoProgram.PhotoFolder, "b.jpg"), messages[0]);
                Assert.DoesNotContain(Path.Combine(PhotoProgram.PhotoFolder, "a.jpg"), messages[0]);
            });
        }

        [Fact]
        public void AUserThumbnailIsSetKeptShownAndReset()
        {
            Ui.Run(delegate
            {
                PhotoLibraryTests.EnsureImported();
                string picture = Path.Combine(PhotoProgram.Root, "user.png");
                string second = Path.Combine(PhotoProgram.Root, "user2.png");
                foreach (Color color in new[] { Color.Orange, Color.Blue })
                {
                    using (Bitmap bitmap = new Bitmap(200, 100))
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(color);
                        bitmap.Save(color == Color.Orange ? picture : second, ImageFormat.Png);
                    }
                }
                TestPhotos.Write(PhotoProgram.PhotoFolder, "user.jpg", new DateTime(2017, 3, 3, 3, 0, 0), "Canon", "EOS 5D", Color.Purple);
                PhotoProgram.Refresh();
                CommandListWindow tray = Tray();
                SendToTray(tray, "user.jpg");
                PhotoObject photo = Photo("user.jpg");

                WhenShown<OpenFileDialog>(dialog =>
                {
                    // Two quoted names are typed into the dialog's file name box, so the command
                    // receives a multi-selection of the orange and the blue picture.
                    Field<ComboBox>(dialog, "fileNameComboBox").Text = "\"" + picture + "\" \"" + second + "\"";
                    Field<Button>(dialog, "openSaveButton").PerformClick();
                });
                Run(tray, PhotoProgram.Service.Commands.Items.OfType<SettingUserThumbnailCommand>().Single());

                Assert.Contains(picture, File.ReadAllText(UserThumbnailCommandBase.CreateUserDataFilePath()));
                // The thumbnail now shows the first picture, which is orange.
                Assert.Equal(Color.Orange.ToArgb(), photo.ThumbnailImage.ActualImage.GetPixel(5, 5).ToArgb());
                PhotoProgram.Service.PropertyProvider.SourceObject = photo;
                Assert.IsType<UserThumbnailImagePreviewItem>(PhotoProgram.Service.PropertyProvider.PreviewItem);
                // the property panel's slideshow goes round, also when a new panel plays it again after all were read
                Func<Control, char> shown = delegate (Control panel)
                {
                    PictureBox box = Field<PictureBox>(panel, "PreviewPictureBox");
                    using (Bitmap drawn = new Bitmap(box.Width, box.Height))
                    {
                        box.DrawToBitmap(drawn, new Rectangle(Point.Empty, drawn.Size));
                        int argb = drawn.GetPixel(drawn.Width / 2, drawn.Height / 2).ToArgb();
                        return argb == Color.Orange.ToArgb() ? 'o' : argb == Color.Blue.ToArgb() ? 'b' : '-';
                    }
                };
                using (Control panel = PhotoProgram.Service.PropertyViewItem)
                {
                    // The first panel is watched until the blue picture shows, so that every
                    // picture has been read once.
                    LookingAtPhotosTests.Wait(() => shown(panel) == 'b');
                }
                string seen = "";
                using (Control panel = PhotoProgram.Service.PropertyViewItem)
                {
                    // Frames from a second panel are collected until blue is followed by orange.
                    LookingAtPhotosTests.Wait(() => (seen += shown(panel)).Contains("bo"));
                }
                // Orange, then blue, then orange means the new panel starts again at the first
                // picture and wraps after the last.
                Assert.Matches("o+b+o", seen);

                Run(tray, PhotoProgram.Service.Commands.Items.OfType<ResettingUserThumbnailCommand>().Single());

                // After the reset, the data file no longer names the picture, and the preview is
                // no longer a user thumbnail.
                Assert.DoesNotContain(picture, File.ReadAllText(UserThumbnailCommandBase.CreateUserDataFilePath()));
                Assert.IsNotType<UserThumbnailImagePreviewItem>(PhotoProgram.Service.PropertyProvider.PreviewItem);
                DateTime end = DateTime.Now.AddSeconds(20);
                // Messages are pumped for up to 20 seconds until a regenerated thumbnail replaces
                // the orange one.
                while ((photo.ThumbnailImage.ActualImage == null || photo.ThumbnailImage.ActualImage.GetPixel(2, 2).ToArgb() == Color.Orange.ToArgb()) && DateTime.Now < end)
                {
                    Application.DoEvents();
                }
                Color corner = photo.ThumbnailImage.ActualImage.GetPixel(2, 2);
                // Color.Purple is (128, 0, 128). These bounds accept it with JPEG drift and reject
                // orange, whose blue is 0.
                Assert.True(corner.R > 100 && corner.G < 60 && corner.B > 100, corner.ToString());
            });
        }
    }
}
