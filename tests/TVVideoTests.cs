/*
 * Tests the TV service, started as the program starts, against a recording library in the
 * program's root: an XML list of four recordings, two of whose files ffmpeg writes as two-second
 * videos. Service prepares that folder once, points the library at it through an environment
 * variable and starts the service again to read it. InTVView switches the main window to the TV
 * mode tab for a test body and back to the photo tab afterwards. Items, Item and Titles read what
 * the selected TV view lays out, and Search drives the search window by posting its answers before
 * the operation panel's button opens it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.DirectShow;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.TVRecorder;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Photo;
using Com.Pelvitia.PC.MediaSurfing2.TVVideo;
using Xunit;

namespace MediaSurfing2.Tests
{
    /// <summary>
    /// The TV service as the program's start registers it, over a recorder's library of the test's
    /// own: two short videos ffmpeg writes and two recordings whose files are missing.
    /// </summary>
    public class TVVideoTests
    {
        /// <summary>
        /// Four recordings over two days; only news.mpg and drama.mpg get files, so baseball.mpg
        /// and soccer.mpg have none to take a frame from. News is analog and drama digital, which
        /// the preview test depends on; the genre codes set the order across each table.
        /// </summary>
        const string Recordings = @"<?xml version=""1.0"" encoding=""utf-8""?>
<recordings>
  <recording path=""news.mpg"" title=""ニュース7"" start=""2008-04-01T19:00:00"" end=""2008-04-01T19:30:00"" station=""NHK総合"" channel=""1"" broadcasting-type=""TerrestrialAnalog"" genre-main=""0"" genre-sub=""0"" watched=""true"" />
  <recording path=""drama.mpg"" title=""月曜ドラマ"" start=""2008-04-01T21:00:00"" end=""2008-04-01T21:54:00"" station=""フジテレビ"" channel=""8"" broadcasting-type=""TerrestrialDigital"" genre-main=""3"" genre-sub=""0"" watched=""false"" />
  <recording path=""baseball.mpg"" title=""プロ野球中継"" start=""2008-04-02T18:00:00"" end=""2008-04-02T20:54:00"" station=""日本テレビ"" channel=""4"" broadcasting-type=""TerrestrialDigital"" genre-main=""1"" genre-sub=""1"" watched=""false"" />
  <recording path=""soccer.mpg"" title=""サッカー日本代表"" start=""2008-04-02T21:00:00"" end=""2008-04-02T22:54:00"" station=""NHK総合"" channel=""1"" broadcasting-type=""TerrestrialAnalog"" genre-main=""1"" genre-sub=""2"" watched=""false"" />
</recordings>";

        /// <summary>
        /// Kept for the whole test process, so the folder and the videos are made once.
        /// </summary>
        static TVVideoService s_service;

        /// <summary>
        /// The program's start, then the library pointed at the test's folder and the TV service
        /// started again to read it (Start reloads the recordings).
        /// </summary>
        static TVVideoService Service
        {
            get
            {
                // The program's start is requested on every access; the folder setup and the
                // service's restart happen only on the first.
                PhotoProgram.Start();
                if (s_service == null)
                {
                    string folder = Path.Combine(PhotoProgram.Root, "TV");
                    Directory.CreateDirectory(folder);
                    // The news video shows a test pattern, and the drama video is solid red, the
                    // colour the thumbnail tests look for.
                    WriteVideo(Path.Combine(folder, "news.mpg"), "testsrc=size=320x240:rate=25");
                    WriteVideo(Path.Combine(folder, "drama.mpg"), "color=c=red:size=320x240:rate=25");
                    File.WriteAllText(Path.Combine(folder, "recordings.xml"), Recordings, Encoding.UTF8);
                    // Set before Start, so the library reads this folder.
                    Environment.SetEnvironmentVariable(RecordingLibrary.FolderVariable, folder);
                    // Single also checks that the program registered exactly one TV service.
                    s_service = ServiceManager.Services.Items.OfType<TVVideoService>().Single();
                    s_service.Start();
                }
                return s_service;
            }
        }

        static void WriteVideo(string path, string source)
        {
            // ffmpeg writes two seconds of the given lavfi source as MPEG-2 video; -y overwrites a
            // file left by an earlier run, and the path is quoted for spaces.
            ProcessStartInfo info = new ProcessStartInfo("ffmpeg", "-v error -y -f lavfi -i " + source + " -t 2 -c:v mpeg2video \"" + path + "\"");
            info.UseShellExecute = false;
            using (Process process = Process.Start(info))
            {
                // Waiting for ffmpeg to exit means the file is complete before the service reads
                // the library.
                process.WaitForExit();
            }
        }

        /// <summary>
        /// Shows the TV view as a user does (its button in the TV mode tab, every time), then the
        /// photo mode again; the photo library has its photos, so the grid changes from one
        /// service's tables to the other's.
        /// </summary>
        static void InTVView(Action action)
        {
            TVVideoService service = Service;
            PhotoLibraryTests.EnsureImported();
            // The tabs are listed once, before the click changes the mode.
            List<ModeViewTab> tabs = All<ModeViewTab>(PhotoProgram.Window).ToList();
            // The TV mode tab holds exactly one button; clicking it selects the TV service as a
            // user would.
            Ui.Click(All<RadioButton>(tabs.Single(t => t.Service == service)).Single());
            try
            {
                action();
            }
            finally
            {
                // Done in finally, so the photo mode comes back even when the body fails.
                tabs.Single(t => t.Service == PhotoProgram.Service).Selected = true;
            }
        }

        /// <summary>The controls of the type inside the control, at any depth.</summary>
        static IEnumerable<T> All<T>(Control parent) where T : Control
        {
            // Depth-first and lazy, each control before its children; a control that matches is
            // still searched inside, so nested matches are returned too.
            foreach (Control control in parent.Controls)
            {
                if (control is T)
                {
                    yield return (T)control;
                }
                foreach (T inner in All<T>(control))
                {
                    yield return inner;
                }
            }
        }

        static List<GridView3DItem> Items()
        {
            // Every item across all tables of the TV service's selected view.
            return Service.GridView3DContentsSet.SelectedItem.AllTables.SelectMany(t => t.Items).ToList();
        }

        static GridView3DItem Item(string title)
        {
            // Single also checks that titles are unique among the laid-out items.
            return Items().Single(i => i.MediaObject.CaptionText == title);
        }

        [Fact]
        public void TheTVViewListsTheRecordingsByGenreAndDate()
        {
            Ui.Run(delegate
            {
                InTVView(delegate
                {
                    Assert.Same(Service, ServiceManager.Services.SelectedItem);
                    Assert.Equal("奥行き: 録画日 / 横: ジャンル", Application.OpenForms.OfType<AxisDescriptionWindow>().Single().DescriptionText);
                    Assert.Same(PhotoProgram.Window.GridView, Service.GridView3DContentsSet.SelectedItem.ContentsView);
                    // All four recordings are laid out, including the two whose files are missing.
                    Assert.Equal(new[] { "サッカー日本代表", "ニュース7", "プロ野球中継", "月曜ドラマ" }, Items().Select(i => i.MediaObject.CaptionText).OrderBy(t => t));

                    // a table a day; across it the genres in code order (news 0, sports 1, drama 3)
                    Assert.Same(Item("ニュース7").OwnerTable, Item("月曜ドラマ").OwnerTable);
                    // The two recordings of the second day share a table, and the first day's news
                    // is on another.
                    Assert.Same(Item("プロ野球中継").OwnerTable, Item("サッカー日本代表").OwnerTable);
                    Assert.NotSame(Item("ニュース7").OwnerTable, Item("プロ野球中継").OwnerTable);
                    // News, genre 0, lies left of drama, genre 3, across the same table.
                    Assert.True(Item("ニュース7").PhysicalPosition.X < Item("月曜ドラマ").PhysicalPosition.X);
                });
            });
        }

        /// <summary>Whether the item's picture on the grid, as last drawn, holds red (dimmed on a table behind the front one).</summary>
        static bool ShowsRed(GridView3DItem item)
        {
            // The cached picture is absent until the item has been drawn, which counts as not red.
            Metadata<Image> shown = item.MediaObject.GetMetadata(InternalMetadataClassNames.GridView3DItemVisualCache) as Metadata<Image>;
            if (shown == null)
            {
                return false;
            }
            Bitmap picture = (Bitmap)shown.Value;
            // Every second row down the middle column is checked. The bounds are looser than in
            // the frame check (over 100 rather than 200), since a table behind the front one is
            // drawn dimmed.
            for (int y = 0; y < picture.Height; y += 2)
            {
                Color color = picture.GetPixel(picture.Width / 2, y);
                if (color.R > 100 && color.G < 40 && color.B < 40)
                {
                    return true;
                }
            }
            return false;
        }

        [Fact]
        public void EachRecordingShowsAFrameOrElseItsGenreIcon()
        {
            Ui.Run(delegate
            {
                InTVView(delegate
                {
                    // read again as at the start: no recording has its thumbnail yet
                    Service.Start();
                    // The messages are pumped for up to 30 seconds, until every item has a
                    // thumbnail and the drama is drawn red. On a timeout the assertions below
                    // report which part failed.
                    DateTime end = DateTime.Now.AddSeconds(30);
                    while ((Items().Any(i => i.MediaObject.ThumbnailImage.ActualImage == null) || !ShowsRed(Item("月曜ドラマ"))) && DateTime.Now < end)
                    {
                        Application.DoEvents();
                    }

                    Bitmap frame = Item("月曜ドラマ").MediaObject.ThumbnailImage.ActualImage;
                    // The frame keeps the video's 320 by 240 size, and its centre is the video's
                    // red.
                    Assert.Equal(new Size(320, 240), frame.Size);
                    Color red = frame.GetPixel(160, 120);
                    Assert.True(red.R > 200 && red.G < 60 && red.B < 60, red.ToString());
                    // and the grid was drawn again with it
                    Assert.True(ShowsRed(Item("月曜ドラマ")));

                    // no file to take a frame from: the blank genre icon
                    Bitmap icon = Item("プロ野球中継").MediaObject.ThumbnailImage.ActualImage;
                    // The icon is 160 by 120, with a dark grey centre.
                    Assert.Equal(new Size(160, 120), icon.Size);
                    Assert.Equal(Color.FromArgb(64, 64, 64), icon.GetPixel(80, 60));
                });
            });
        }

        [Fact]
        public void ClickingARecordingShowsItsPropertiesAndTheAnalogOnesPreview()
        {
            Ui.Run(delegate
            {
                InTVView(delegate
                {
                    // OnItemClicked is non-public, so a click on the item is raised through
                    // reflection on the grid itself.
                    MethodInfo onItemClicked = typeof(GridView3D).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance);
                    onItemClicked.Invoke(PhotoProgram.Window.GridView, new object[] { new GridView3DItemClickedEventArgs(Item("ニュース7")) });
                    // Lets the property window update before its controls are read.
                    Application.DoEvents();

                    // Single also checks that just one property window and one TV property control
                    // are open.
                    TVVideoPropertyControl control = All<TVVideoPropertyControl>(Application.OpenForms.OfType<PropertyWindow>().Single()).Single();
                    string text = All<Label>(control).Single().Text;
                    Assert.Contains("番組名: ニュース7", text);
                    // The times are formatted with the current culture's short date and time
                    // ("g"), the same formatting the expected text is built with here.
                    Assert.Contains("録画開始: " + new DateTime(2008, 4, 1, 19, 0, 0).ToString("g"), text);
                    Assert.Contains("録画終了: " + new DateTime(2008, 4, 1, 19, 30, 0).ToString("g"), text);
                    Assert.Contains("放送局: NHK総合 (地上アナログ 1ch)", text);
                    Assert.Contains("ジャンル: ニュース／報道 定時・総合", text);
                    // The analog recording with a file gets a player that has opened it and is
                    // visible.
                    Player player = All<Player>(control).Single();
                    Assert.True(player.HasOpenedFile);
                    Assert.True(player.Visible);

                    // a digital recording has no preview
                    onItemClicked.Invoke(PhotoProgram.Window.GridView, new object[] { new GridView3DItemClickedEventArgs(Item("月曜ドラマ")) });
                    Application.DoEvents();
                    Assert.Contains("番組名: 月曜ドラマ", All<Label>(control).Single().Text);
                    Assert.Empty(All<Player>(control));
                });
            });
        }

        /// <summary>Opens the search window from the operation panel, checks the item of the list (or only clears), presses OK.</summary>
        static void Search(int list, string item)
        {
            // Posted before the click, so it runs from the modal search window's message loop once
            // the click has opened it; Single then finds that window.
            PhotoProgram.Window.BeginInvoke(new MethodInvoker(delegate
            {
                SearchConditionWindow window = Application.OpenForms.OfType<SearchConditionWindow>().Single();
                // Clearing first leaves one checked item at most, so each search holds only the
                // condition given.
                Ui.Click(window.Controls.Find("ClearButton", true).Single());
                if (item != null)
                {
                    // Lists by position: 0 titles, 1 genres, 2 stations, as the tests use them. An
                    // item not in the list gives index -1, and SetItemChecked throws.
                    CheckedListBox listBox = All<CheckedListBox>(window).ElementAt(list);
                    listBox.SetItemChecked(listBox.Items.IndexOf(item), true);
                }
                Ui.Click(window.Controls.Find("ExecButton", true).Single());
            }));
            Ui.Click(PhotoProgram.Window.OperationPanel.BtnSearch);
        }

        static string[] Titles()
        {
            // Sorted, so the result can be compared as a fixed array.
            return Items().Select(i => i.MediaObject.CaptionText).OrderBy(t => t).ToArray();
        }

        [Fact]
        public void TheSearchWindowNarrowsByTitleGenreAndStation()
        {
            Ui.Run(delegate
            {
                InTVView(delegate
                {
                    try
                    {
                        Search(0, "月曜ドラマ");
                        Assert.Equal(new[] { "月曜ドラマ" }, Titles());

                        // the genre list holds the main categories: both sports recordings
                        Search(1, "スポーツ");
                        Assert.Equal(new[] { "サッカー日本代表", "プロ野球中継" }, Titles());

                        Search(2, "NHK総合 (地上アナログ 1ch)");
                        Assert.Equal(new[] { "サッカー日本代表", "ニュース7" }, Titles());
                    }
                    finally
                    {
                        // Clearing in finally leaves all four recordings shown for the next test,
                        // as the check below confirms.
                        Search(0, null);
                    }
                    Assert.Equal(4, Titles().Length);
                });
            });
        }

        [Fact]
        public void AReversedRecordingPeriodIsRefusedWithItsMessage()
        {
            Ui.Run(delegate
            {
                InTVView(delegate
                {
                    // Set by the posted delegate and read after the click returns.
                    string message = null;
                    bool stayedOpen = false;
                    DateTimePicker ending = null;
                    try
                    {
                        PhotoProgram.Window.BeginInvoke(new MethodInvoker(delegate
                        {
                            SearchConditionWindow window = Application.OpenForms.OfType<SearchConditionWindow>().Single();
                            // The second date picker is taken as the period's end and set earlier
                            // than its start.
                            ending = All<DateTimePicker>(window).ElementAt(1);
                            ending.Value = new DateTime(2008, 3, 31);
                            // A second timer catches the message box that Exec opens while the
                            // click is blocked in it: it reads the box's text from a non-public
                            // field and closes the box.
                            using (Timer closer = new Timer())
                            {
                                closer.Interval = 50;
                                closer.Tick += delegate
                                {
                                    // Any visible modal form other than the search window is taken
                                    // to be the message box.
                                    Form box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != window && f.Modal && f.Visible);
                                    if (box != null)
                                    {
                                        closer.Stop();
                                        message = (string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                                        box.Close();
                                    }
                                };
                                closer.Start();
                                Ui.Click(window.Controls.Find("ExecButton", true).Single());
                            }
                            // The window still shows after Exec, so the search was refused; it is
                            // closed here so that the outer click returns.
                            stayedOpen = window.Visible;
                            window.Close();
                        }));
                        Ui.Click(PhotoProgram.Window.OperationPanel.BtnSearch);

                        Assert.True(stayedOpen);
                        Assert.Contains("録画期間の開始日が終了日より後", message);
                        // the close box drops the refused period
                        Assert.NotEqual(new DateTime(2008, 3, 31), ending.Value.Date);
                    }
                    finally
                    {
                        Search(0, null);
                    }
                    Assert.Equal(4, Titles().Length);
                });
            });
        }

        [Fact]
        public void AUserThumbnailShowsOnARecordingAndResetBringsItsFrameBack()
        {
            Ui.Run(delegate
            {
                InTVView(delegate
                {
                    // A 200 by 100 orange picture; any pixel of it reads as orange.
                    string picture = Path.Combine(PhotoProgram.Root, "tv-user.png");
                    using (Bitmap bitmap = new Bitmap(200, 100))
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(Color.Orange);
                        bitmap.Save(picture, ImageFormat.Png);
                    }
                    MediaObjectBase drama = Item("月曜ドラマ").MediaObject;
                    CommandListWindow tray = CommandTrayTests.Tray();
                    try
                    {
                        // The drama recording becomes the command target, so the user thumbnail
                        // commands act on it.
                        Service.CommandTargets.Register(drama);
                        // When the open-file dialog appears, the picture's path is typed in and
                        // Open is pressed.
                        CommandTrayTests.WhenShown<OpenFileDialog>(dialog =>
                        {
                            CommandTrayTests.Field<ComboBox>(dialog, "fileNameComboBox").Text = picture;
                            CommandTrayTests.Field<Button>(dialog, "openSaveButton").PerformClick();
                        });
                        CommandTrayTests.Run(tray, Service.Commands.Items.OfType<SettingUserThumbnailCommand>().Single());

                        // read again by the service's loaders: the user's picture, not the frame (no picture while the grid has released it)
                        Func<Color> shown = () => drama.ThumbnailImage.ActualImage == null ? Color.Empty : drama.ThumbnailImage.ActualImage.GetPixel(5, 5);
                        // Colours are compared through ToArgb, because Color equality also
                        // compares named-colour state and a pixel read from a bitmap is never a
                        // named colour.
                        LookingAtPhotosTests.Wait(() => drama.MyImageLoader is UserThumbnailImageLoader && shown().ToArgb() == Color.Orange.ToArgb());
                        Assert.IsType<UserThumbnailImageLoader>(drama.MyImageLoader);
                        Assert.Equal(Color.Orange.ToArgb(), shown().ToArgb());
                        // With the recording as the property source, the preview is the user
                        // thumbnail's.
                        Service.PropertyProvider.SourceObject = drama;
                        Assert.IsType<UserThumbnailImagePreviewItem>(Service.PropertyProvider.PreviewItem);
                        // the preview reads the thumbnail table on a thread of its own: the reset writes it after that
                        object previewLoader = CommandTrayTests.Field<object>(Service.PropertyProvider.PreviewItem, "m_thumbnailLoader");
                        LookingAtPhotosTests.Wait(() => !CommandTrayTests.Field<bool>(previewLoader, "m_running"));

                        // Resetting removes the user thumbnail, so the preview changes and the
                        // frame loader comes back.
                        CommandTrayTests.Run(tray, Service.Commands.Items.OfType<ResettingUserThumbnailCommand>().Single());

                        Assert.IsNotType<UserThumbnailImagePreviewItem>(Service.PropertyProvider.PreviewItem);
                        // The red frame returns only after the movie frame loader has read it
                        // again.
                        LookingAtPhotosTests.Wait(() => drama.MyImageLoader is MovieFrameImageLoader && shown().R > 200);
                        Color red = shown();
                        Assert.True(red.R > 200 && red.G < 60 && red.B < 60, red.ToString());
                    }
                    finally
                    {
                        // Unregistered and closed in finally, so the tray and the target do not
                        // carry over to other tests.
                        Service.CommandTargets.Unregister(drama);
                        tray.Close();
                    }
                });
            });
        }

        [Fact]
        public void TheCommandTrayOpensInTheTVMode()
        {
            Ui.Run(delegate
            {
                InTVView(delegate
                {
                    // The operation panel's button opens the command tray, and it shows in the TV
                    // mode too.
                    Ui.Click(PhotoProgram.Window.OperationPanel.Controls.Find("BtnViewOperationPanel", true).Single());
                    CommandListWindow tray = Application.OpenForms.OfType<CommandListWindow>().Single();
                    Assert.True(tray.Visible);
                    tray.Close();
                });
            });
        }

        /// <summary>
        /// The 日付 view's state saved away from its first front table (a thumbnail size press saves
        /// it), another photo view, the TV mode, then the 日付 button: the photo mode comes back with
        /// that view at its saved front table, on the grid and on the depth bar.
        /// </summary>
        [Fact]
        public void APhotoViewWithASavedStateChosenInTheTVModeComesBackAtItsSavedFrontTable()
        {
            Ui.Run(delegate
            {
                PhotoLibraryTests.EnsureImported();
                GridView3DContentsSet views = PhotoProgram.Service.GridView3DContentsSet;
                GridView3DContents date = views.Items.First(v => v is DateListViewContents);
                views.SelectedItem = date;
                GridView3DController controller = PhotoProgram.Window.GridView.Controller;
                List<GridView3DTable> tables = date.AllTables.ToList();
                // The first table that is not at the front and has items; its index is checked
                // after the return.
                int front = tables.FindIndex(t => t != controller.FrontTable && t.Items.Count > 0);
                controller.BringTableToFront(tables[front]);
                ThumbnailSize size = PhotoProgram.Service.GridViewItemSize;
                // Pressing the other thumbnail size saves the view's state with this table at the
                // front.
                Ui.Press(PhotoProgram.Window.OperationPanel.Controls.Find("ThumbnailSize" + (size == ThumbnailSize.Large ? ThumbnailSize.Small : ThumbnailSize.Large) + "RadioButton", true).Single());
                // The depth bar's text for this front table, compared after the return.
                string frontInfo = PhotoProgram.Window.DepthScrollBar.GetTopmostZInfo();
                // Another photo view is shown, so choosing the date view from the TV mode has to
                // restore its saved state.
                views.SelectedItem = views.Items.First(v => v != date);
                InTVView(delegate
                {
                    ModeViewTab photoTab = All<ModeViewTab>(PhotoProgram.Window).Single(t => t.Service == PhotoProgram.Service);
                    // The date view's button in the photo tab, clicked while the TV mode is shown,
                    // selects both the photo mode and that view.
                    Ui.Click(All<RadioButton>(photoTab).Single(b => b.Tag == date));

                    Assert.Same(PhotoProgram.Service, ServiceManager.Services.SelectedItem);
                    // The view returns at the saved front table, on the grid and on the depth bar.
                    Assert.Equal(front, date.AllTables.ToList().IndexOf(controller.FrontTable));
                    Assert.Equal(frontInfo, PhotoProgram.Window.DepthScrollBar.GetTopmostZInfo());
                });
                // The starting size is pressed back, so later tests see the grid as before.
                Ui.Press(PhotoProgram.Window.OperationPanel.Controls.Find("ThumbnailSize" + size + "RadioButton", true).Single());
            });
        }

        [Fact]
        public void TheGenreTableKeepsMainCategoriesApartFromTheNextOnesSubCategories()
        {
            // the main category entry of news (sub code short.MaxValue) and sports' first sub category
            Assert.Equal("ニュース／報道", TVGenreManager.Instance.GetTVGenre((short)0).MainCategoryName);
            // The single-code overload on the news code gives its main category entry, which has
            // an empty sub category name.
            Assert.Equal(string.Empty, TVGenreManager.Instance.GetTVGenre((short)0).SubCategoryName);
            // The two-code overload takes the main and the sub category; 1 and 1 is the baseball
            // recording's genre.
            TVGenre baseball = TVGenreManager.Instance.GetTVGenre(1, 1);
            Assert.Equal("スポーツ", baseball.MainCategoryName);
            Assert.Equal("野球", baseball.SubCategoryName);
            // The entry also carries the sports internal code.
            Assert.Equal(TVGenreCode.Sports, baseball.InternalCode);
        }
    }
}
