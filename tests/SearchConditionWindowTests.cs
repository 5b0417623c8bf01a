/*
 * Tests narrowing the grid in two ways: by setting the PhotoSearchConditionController directly and
 * laying the grid out again (Narrowed, Shown), or by driving the modal search window through its
 * named controls (InWindow, Find). Photos adds a fourth photo to the shared library once per
 * process; it carries EXIF data but shows no face. The program and the controller are shared by
 * every test, so each test ends in a finally that clears the condition, switches it off and
 * confirms the window, leaving all photos shown for the next test. Grid only reads the current
 * items, while Shown lays the grid out first.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Photo;
using Xunit;

namespace MediaSurfing2.Tests
{
    /// <summary>
    /// Narrowing the grid with the search condition window (絞込み) and PhotoService's
    /// PhotoSearchConditionController: period, month/day, faces and camera model.
    /// </summary>
    public class SearchConditionWindowTests
    {
        /// <summary>
        /// Set once the landscape photo has been written and refreshed. It is static, so later
        /// tests reuse that photo.
        /// </summary>
        static bool s_written;

        /// <summary>a.jpg, b.jpg (2020/1/1, Canon, a face), c.jpg (2021/5/3, Nikon, a face) and a landscape of our own (2018/8/8, Olympus, no face).</summary>
        static PhotoSearchConditionController Photos()
        {
            PhotoLibraryTests.EnsureImported();
            if (!s_written)
            {
                // Written with a date, maker and model of its own. Its picture is replaced below,
                // and only the EXIF segment is kept.
                string path = TestPhotos.Write(PhotoProgram.PhotoFolder, "search-landscape.jpg", new DateTime(2018, 8, 8, 9, 0, 0), "Olympus", "E-M5", Color.Navy);
                // the same EXIF block over a picture with no face in it
                byte[] withFace = File.ReadAllBytes(path);
                // Bytes 0–1 are the JPEG start marker and bytes 2–3 the next segment's marker.
                // Bytes 4–5 hold that segment's big-endian length, which counts the length bytes
                // themselves but not the marker, so app1 covers marker plus segment. For example,
                // a length of 0x001E = 30 gives app1 = 32.
                int app1 = 2 + (withFace[4] << 8 | withFace[5]);
                using (Bitmap bitmap = new Bitmap(320, 240))
                using (Graphics g = Graphics.FromImage(bitmap))
                using (MemoryStream stream = new MemoryStream())
                {
                    // A plain Navy fill, so nothing in the picture can be detected as a face.
                    g.Clear(Color.Navy);
                    bitmap.Save(stream, ImageFormat.Jpeg);
                    byte[] jpeg = stream.ToArray();
                    // Joins three parts: the new start marker, the segment copied from the old
                    // file, and the new JPEG from its byte 2 on, past its own start marker. The
                    // file keeps its capture date, maker and model under the new picture.
                    File.WriteAllBytes(path, jpeg.Take(2).Concat(withFace.Skip(2).Take(app1)).Concat(jpeg.Skip(2)).ToArray());
                }
                // Refresh imports the landscape, so every test sees four photos.
                PhotoProgram.Refresh();
                s_written = true;
            }
            // The service's SearchCondition is used as the photo controller, and it is the same
            // instance for every test.
            return (PhotoSearchConditionController)PhotoProgram.Service.SearchCondition;
        }

        /// <summary>The grid laid out again, as the main window does on the window's ConditionChanged.</summary>
        static List<string> Shown()
        {
            // Changes made on the controller are not shown until this layout runs. The window's
            // own buttons apply their changes to the grid without it.
            PhotoProgram.Service.LayoutSelectedContents();
            return Grid();
        }

        /// <summary>
        /// Opens the window from the operation panel's Search as the main window does (modal), and
        /// runs the action on it once it is shown.
        /// </summary>
        static void InWindow(Action<SearchConditionWindow> action)
        {
            // The modal call below does not return until the window closes, so the action runs
            // from a Forms Timer that ticks inside the modal message loop.
            Exception failure = null;
            using (Timer timer = new Timer())
            {
                timer.Interval = 50;
                timer.Tick += delegate
                {
                    // Ticks that come before the window is shown do nothing; the first visible
                    // SearchConditionWindow is taken.
                    SearchConditionWindow window = Application.OpenForms.OfType<SearchConditionWindow>().FirstOrDefault(w => w.Visible);
                    if (window == null)
                    {
                        return;
                    }
                    // Stopped first, so the action runs only once even when it pumps messages or
                    // opens further dialogs.
                    timer.Stop();
                    try
                    {
                        action(window);
                    }
                    catch (Exception e)
                    {
                        // An exception thrown in the tick would go to the message loop, so it is
                        // kept here and rethrown after the modal call has returned.
                        failure = e;
                    }
                    // Closed only if the action's OK or Cancel has not already closed it.
                    // Otherwise the modal call would never return.
                    if (window.Visible)
                    {
                        window.Close();
                    }
                };
                timer.Start();
                // Calls the main window's non-public handler for the operation panel's Search,
                // with a null sender.
                typeof(MainWindow).GetMethod("OperationPanel_Search", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(PhotoProgram.Window, new object[] { null, EventArgs.Empty });
            }
            if (failure != null)
            {
                // Wraps the original exception as the inner exception, so its stack trace is kept.
                throw new Exception(failure.Message, failure);
            }
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            // Searches all descendants by Name. Single throws unless exactly one control has that
            // name.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>The photos the grid shows now.</summary>
        static List<string> Grid()
        {
            // Returns file names only, so the asserts can use the names the photos were written
            // under.
            return PhotoProgram.Items().Select(i => Path.GetFileName(i.MediaObject.PathText)).ToList();
        }

        /// <summary>Clear, switched off and OK, as a user leaves the window for the other tests.</summary>
        static void SwitchOff()
        {
            // Clicking Clear, unchecking ReleaseCheckBox and clicking ExecButton leaves the
            // condition switched off and empty, so the grid shows every photo again.
            InWindow(w =>
            {
                Ui.Click(Find<Button>(w, "ClearButton"));
                Find<CheckBox>(w, "ReleaseCheckBox").Checked = false;
                Ui.Click(Find<Button>(w, "ExecButton"));
            });
        }

        /// <summary>One condition of the controller set and switched on (the rest cleared), and the grid laid out.</summary>
        static List<string> Narrowed(Action<PhotoSearchConditionController> set)
        {
            PhotoSearchConditionController controller = Photos();
            // LoadDefault drops whatever earlier calls set, so only the condition set in this call
            // applies.
            controller.LoadDefault();
            controller.Active = true;
            set(controller);
            return Shown();
        }

        [Fact]
        public void PeriodConditionKeepsThePhotosOfItsDays()
        {
            Ui.Run(delegate
            {
                try
                {
                    // The period 2020/1/1 to 2020/12/31 keeps a.jpg and b.jpg (both 2020/1/1) and
                    // drops c.jpg (2021) and the landscape (2018).
                    List<string> shown = Narrowed(c =>
                    {
                        c.DateTimePeriodCondition.BeginningDate = new DateTime(2020, 1, 1);
                        c.DateTimePeriodCondition.EndingDate = new DateTime(2020, 12, 31);
                    });
                    Assert.Contains("a.jpg", shown);
                    Assert.Contains("b.jpg", shown);
                    Assert.DoesNotContain("c.jpg", shown);
                    Assert.DoesNotContain("search-landscape.jpg", shown);
                }
                finally
                {
                    // Runs even when an assert failed, so the next test starts with the grid
                    // unnarrowed.
                    SwitchOff();
                }
            });
        }

        [Fact]
        public void MonthDayConditionKeepsThePhotosOfItsMonthsAndDaysInAnyYear()
        {
            Ui.Run(delegate
            {
                try
                {
                    // The range 5/1 to 5/31 keeps c.jpg (5/3) and drops a.jpg (1/1) and the
                    // landscape (8/8).
                    List<string> shown = Narrowed(c =>
                    {
                        c.MonthDayCondition.BeginningMonth = 5;
                        c.MonthDayCondition.BeginningDay = 1;
                        c.MonthDayCondition.EndingMonth = 5;
                        c.MonthDayCondition.EndingDay = 31;
                    });
                    Assert.Contains("c.jpg", shown);
                    Assert.DoesNotContain("a.jpg", shown);
                    Assert.DoesNotContain("search-landscape.jpg", shown);

                    // only a beginning: from 5/1 to the end of each year
                    shown = Narrowed(c =>
                    {
                        c.MonthDayCondition.BeginningMonth = 5;
                        c.MonthDayCondition.BeginningDay = 1;
                    });
                    Assert.Contains("c.jpg", shown);
                    // 8/8 falls after 5/1, so the landscape now passes while a.jpg's 1/1 still
                    // does not.
                    Assert.Contains("search-landscape.jpg", shown);
                    Assert.DoesNotContain("a.jpg", shown);
                }
                finally
                {
                    SwitchOff();
                }
            });
        }

        [Fact]
        public void FaceConditionKeepsPhotosWithOrWithoutFaces()
        {
            Ui.Run(delegate
            {
                try
                {
                    // The asserts treat 2 as keeping photos without a face and 1 as keeping photos
                    // with one. The landscape is the only photo built without a face.
                    List<string> withoutFaces = Narrowed(c => c.PhotographicObjectCondition.SearchingObject = 2);
                    List<string> withFaces = Narrowed(c => c.PhotographicObjectCondition.SearchingObject = 1);
                    Assert.Contains("search-landscape.jpg", withoutFaces);
                    Assert.DoesNotContain("a.jpg", withoutFaces);
                    Assert.Contains("a.jpg", withFaces);
                    Assert.DoesNotContain("search-landscape.jpg", withFaces);
                }
                finally
                {
                    SwitchOff();
                }
            });
        }

        [Fact]
        public void CameraModelConditionKeepsTheTickedModels()
        {
            Ui.Run(delegate
            {
                try
                {
                    // Model entries are the maker and model joined by a space, so c.jpg's "Nikon"
                    // and "Nikon D90" appear as "Nikon Nikon D90". That entry's index in
                    // MetadataValueList is ticked.
                    List<string> shown = Narrowed(c => c.CameraModelCondition.EnabledIndexes.Add(c.CameraModelCondition.MetadataValueList.IndexOf("Nikon Nikon D90")));
                    Assert.Contains("c.jpg", shown);
                    Assert.DoesNotContain("a.jpg", shown);
                    Assert.DoesNotContain("search-landscape.jpg", shown);
                }
                finally
                {
                    SwitchOff();
                }
            });
        }

        [Fact]
        public void ConditionsTogetherKeepOnlyThePhotosThatSatisfyAll()
        {
            Ui.Run(delegate
            {
                try
                {
                    // The period 2020–2021 keeps a.jpg, b.jpg and c.jpg, and the Canon model keeps
                    // only a.jpg and b.jpg. A photo must pass both, so c.jpg fails on the model
                    // and the landscape fails on both.
                    List<string> shown = Narrowed(c =>
                    {
                        c.DateTimePeriodCondition.BeginningDate = new DateTime(2020, 1, 1);
                        c.DateTimePeriodCondition.EndingDate = new DateTime(2021, 12, 31);
                        c.CameraModelCondition.EnabledIndexes.Add(c.CameraModelCondition.MetadataValueList.IndexOf("Canon EOS 5D"));
                    });
                    Assert.Contains("a.jpg", shown);
                    Assert.DoesNotContain("c.jpg", shown);
                    Assert.DoesNotContain("search-landscape.jpg", shown);
                }
                finally
                {
                    SwitchOff();
                }
            });
        }

        /// <summary>
        /// Asserts that the grid is narrowed to the Nikon model: c.jpg is shown, while the Canon
        /// photo and the Olympus landscape are hidden.
        /// </summary>
        static void OnlyNikon(List<string> shown)
        {
            Assert.Contains("c.jpg", shown);
            Assert.DoesNotContain("a.jpg", shown);
            Assert.DoesNotContain("search-landscape.jpg", shown);
        }

        [Fact]
        public void OkKeepsTheConditionOverARestartCancelDropsTheEditsAndClearOrTheSwitchBringAllBack()
        {
            Ui.Run(delegate
            {
                try
                {
                    Photos();
                    // The unnarrowed count, which is expected again whenever the condition is
                    // switched off.
                    int all = Shown().Count;
                    InWindow(w =>
                    {
                        Ui.Click(Find<Button>(w, "ClearButton"));
                        Find<CheckBox>(w, "ReleaseCheckBox").Checked = true;
                        Find<CheckBox>(w, "CameraModelCheckBox").Checked = true;
                        CheckedListBox models = Find<CheckedListBox>(w, "CameraModelCheckedListBox");
                        models.SetItemChecked(models.Items.IndexOf("Nikon Nikon D90"), true);
                        // ExecButton applies the condition and closes the window, so Grid already
                        // shows only c.jpg without another layout.
                        Ui.Click(Find<Button>(w, "ExecButton"));
                    });
                    OnlyNikon(Grid());

                    InWindow(w =>
                    {
                        CheckedListBox models = Find<CheckedListBox>(w, "CameraModelCheckedListBox");
                        // On reopening, the list shows exactly the model that was ticked before
                        // OK.
                        Assert.Equal(new object[] { "Nikon Nikon D90" }, models.CheckedItems.Cast<object>());
                        models.SetItemChecked(models.Items.IndexOf("Olympus E-M5"), true);
                        // Cancel must drop the Olympus tick made during this opening.
                        Ui.Click(Find<Button>(w, "CancelButton"));
                    });
                    OnlyNikon(Grid());
                    // After Refresh the grid is laid out again and must still apply the Nikon
                    // condition kept by OK.
                    PhotoProgram.Refresh();
                    OnlyNikon(Shown());

                    InWindow(w =>
                    {
                        // OK left the switch on, so it must open checked.
                        Assert.True(Find<CheckBox>(w, "ReleaseCheckBox").Checked);
                        Find<CheckBox>(w, "ReleaseCheckBox").Checked = false;
                        // SearchButton applies the condition while the window stays open: switched
                        // off it shows all photos, switched back on only the Nikon one.
                        Ui.Click(Find<Button>(w, "SearchButton"));
                        Assert.Equal(all, Grid().Count);
                        Find<CheckBox>(w, "ReleaseCheckBox").Checked = true;
                        Ui.Click(Find<Button>(w, "SearchButton"));
                        OnlyNikon(Grid());
                        Ui.Click(Find<Button>(w, "ClearButton"));
                        // Clear followed by OK brings every photo back.
                        Ui.Click(Find<Button>(w, "ExecButton"));
                    });
                    Assert.Equal(all, Grid().Count);
                }
                finally
                {
                    SwitchOff();
                }
            });
        }

        [Fact]
        public void MonthDaySwitchedOffStaysOffWhenTheWindowOpensAgain()
        {
            Ui.Run(delegate
            {
                try
                {
                    Photos();
                    int all = Shown().Count;
                    InWindow(w =>
                    {
                        Ui.Click(Find<Button>(w, "ClearButton"));
                        Find<CheckBox>(w, "ReleaseCheckBox").Checked = true;
                        Find<CheckBox>(w, "PhotographingDateCheckBox").Checked = true;
                        // The month and day combo boxes are set by selecting int items.
                        Find<ComboBox>(w, "BeginningMonthComboBox").SelectedItem = 5;
                        Find<ComboBox>(w, "BeginningDayComboBox").SelectedItem = 1;
                        Find<ComboBox>(w, "EndingMonthComboBox").SelectedItem = 5;
                        Find<ComboBox>(w, "EndingDayComboBox").SelectedItem = 31;
                        Ui.Click(Find<Button>(w, "ExecButton"));
                    });
                    Assert.DoesNotContain("a.jpg", Grid());
                    InWindow(w =>
                    {
                        // Only the month/day check is turned off; the other settings are left as
                        // they are.
                        Find<CheckBox>(w, "PhotographingDateCheckBox").Checked = false;
                        Ui.Click(Find<Button>(w, "ExecButton"));
                    });
                    // Opening and then cancelling must not turn the month/day condition back on,
                    // so a fresh layout shows all photos.
                    InWindow(w => Ui.Click(Find<Button>(w, "CancelButton")));

                    Assert.Equal(all, Shown().Count);
                }
                finally
                {
                    SwitchOff();
                }
            });
        }

        [Fact]
        public void LoadBeforeAnySaveGoesBackToTheDefault()
        {
            // Built with -1 for all six values. Load is expected to bring the beginning month back
            // to -1 and leave the condition inactive.
            MonthDaySearchCondition condition = new MonthDaySearchCondition(PhotographingDateTimeMetadata.MyClassName, -1, -1, -1, -1, -1, -1);
            condition.BeginningMonth = 5;
            condition.BeginningDay = 1;

            // Load replaces the values set just above.
            condition.Load();

            Assert.Equal(-1, condition.BeginningMonth);
            Assert.False(condition.Active);
        }

        [Fact]
        public void ConditionsTheUserCannotSatisfyAreAnsweredWithoutAThrow()
        {
            Ui.Run(delegate
            {
                try
                {
                    Photos();
                    int all = Shown().Count;
                    InWindow(w =>
                    {
                        Ui.Click(Find<Button>(w, "ClearButton"));
                        Find<CheckBox>(w, "ReleaseCheckBox").Checked = true;
                        Find<DateTimePicker>(w, "BeginningDatePicker").Value = new DateTime(2021, 1, 1);
                        // A beginning date after the ending date cannot be satisfied by any photo.
                        Find<DateTimePicker>(w, "EndingDatePicker").Value = new DateTime(2020, 1, 1);
                        Form message = null;
                        // ExecButton shows a modal message while the window is itself modal. This
                        // inner timer closes the first other visible modal form, so that Ui.Click
                        // can return.
                        using (Timer closer = new Timer())
                        {
                            closer.Interval = 50;
                            closer.Tick += delegate
                            {
                                message = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != w && f.Modal && f.Visible);
                                if (message != null)
                                {
                                    closer.Stop();
                                    message.Close();
                                }
                            };
                            closer.Start();
                            Ui.Click(Find<Button>(w, "ExecButton"));
                        }
                        Assert.NotNull(message);
                        // When Exec is refused, the window stays open and the grid is not
                        // narrowed.
                        Assert.True(w.Visible);
                        Assert.Equal(all, Grid().Count);
                    });

                    // reversed years are put in order by the condition itself
                    List<string> shown = Narrowed(c =>
                    {
                        // The years are given in reverse order. The asserts show that 2020–2021
                        // with 5/1–5/31 keeps c.jpg (2021/5/3).
                        c.MonthDayCondition.BeginningYear = 2021;
                        c.MonthDayCondition.EndingYear = 2020;
                        c.MonthDayCondition.BeginningMonth = 5;
                        c.MonthDayCondition.BeginningDay = 1;
                        c.MonthDayCondition.EndingMonth = 5;
                        c.MonthDayCondition.EndingDay = 31;
                    });
                    Assert.Contains("c.jpg", shown);
                    Assert.DoesNotContain("a.jpg", shown);
                    // Photos returns the same controller, whose beginning year now reads 2020, the
                    // smaller of the two years.
                    Assert.Equal(2020, Photos().MonthDayCondition.BeginningYear);
                }
                finally
                {
                    SwitchOff();
                }
            });
        }
    }
}
