/*
 * Drives the settings window, the person-view editor, the face picker and the person window
 * through their own controls, then checks what the photo service and a fresh read of the saved
 * settings hold. WithDialogs is the core: a timer watches for modal forms and hands each newly
 * shown one to the next handler in order, so a test lists the windows it expects as a chain of
 * delegates. Settings and AddPersonView build such chains from the operation panel's Settings
 * button, while Find and Page locate controls by type and name. Run wraps each test body so the
 * view shown before it is selected and laid out again afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Photo;
using Xunit;

namespace MediaSurfing2.Tests
{
    /// <summary>
    /// The settings window (opened by the operation panel's Settings button) with its photo pages,
    /// the person views it makes, the person window and the person search.
    /// </summary>
    public class SettingsAndPersonViewsTests
    {
        /// <summary>
        /// Runs action; each form shown modally while it runs is handed, once shown, to the next
        /// handler in turn. Every handler must have been used.
        /// </summary>
        internal static void WithDialogs(Action action, params Action<Form>[] handlers)
        {
            // Handlers are used first in, first out, so their order must match the order in which
            // the modal forms appear.
            Queue<Action<Form>> queue = new Queue<Action<Form>>(handlers);
            // Each form gets one handler at most, even though it stays open over many ticks; a
            // form that closes and is shown again as a new instance counts as new.
            HashSet<Form> seen = new HashSet<Form>();
            // A Windows Forms timer ticks on the UI thread's message loop, which a modal dialog's
            // own loop keeps pumping, so it still fires while action is blocked inside ShowDialog.
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // The list is copied first because a handler can open or close forms and change
                // OpenForms during the scan.
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    // The form is added to seen before the queue is checked, so once every handler
                    // is used, any later modal form is still marked but gets no handler.
                    if (form.Modal && form.Visible && seen.Add(form) && queue.Count > 0)
                    {
                        Action<Form> handler = queue.Dequeue();
                        // Posting the handler lets this Tick finish scanning the forms; the
                        // handler then runs on the form's own thread.
                        form.BeginInvoke(new MethodInvoker(delegate { handler(form); }));
                    }
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                // The timer is stopped even when action throws, so no handler is dealt out after
                // the test has left.
                timer.Dispose();
            }
            // Fails when fewer modal forms were shown than handlers were given.
            Assert.Empty(queue);
        }

        /// <summary>A message box's answer.</summary>
        internal static Action<Form> Answer(DialogResult result)
        {
            // Setting DialogResult on a modal form closes it, and ShowDialog returns that result
            // to the code that opened it.
            return delegate (Form box) { box.DialogResult = result; };
        }

        /// <summary>
        /// Depth-first search in Controls order. It returns the first control of type T whose Name
        /// matches, or of type T with any name when name is null, and null when nothing matches.
        /// </summary>
        internal static T Find<T>(Control parent, string name = null) where T : Control
        {
            foreach (Control control in parent.Controls)
            {
                T found = control as T;
                // A control of the wrong type or name is not a result, but its children are still
                // searched; a match is returned without looking inside it.
                if (found == null || (name != null && control.Name != name))
                {
                    found = Find<T>(control, name);
                }
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>Selects the settings window's tab of page T, as a click on the tab does.</summary>
        internal static T Page<T>(Form window) where T : Control
        {
            T page = Find<T>(window);
            // The page must sit directly on a TabPage, or the cast throws; only the first
            // TabControl found in the window is used.
            Find<TabControl>(window).SelectedTab = (TabPage)page.Parent;
            // Lets the window handle the tab change before the test reads or changes the page's
            // controls.
            Application.DoEvents();
            return page;
        }

        /// <summary>Clicks the operation panel's Settings button; the handlers answer the settings window and what it opens.</summary>
        internal static void Settings(params Action<Form>[] handlers)
        {
            // First throws when no operation panel is open.
            OperationPanel panel = Application.OpenForms.OfType<OperationPanel>().First();
            // The first handler gets the settings window that this button opens.
            WithDialogs(delegate { Ui.Click(Find<Control>(panel, "BtnSettings")); }, handlers);
        }

        /// <summary>
        /// In the settings window's person page: Add, then in its window the name, the birth date and,
        /// through the face picker, the faces of every half-year group; then the settings' OK.
        /// </summary>
        internal static void AddPersonView(string name, params Action<Form>[] more)
        {
            // The first three handlers answer, in order, the settings window, the view's window
            // opened by Add, and the face picker opened from it; the handlers in more follow
            // these.
            List<Action<Form>> handlers = new List<Action<Form>>
            {
                delegate (Form window)
                {
                    // Add opens the view's window, which the next handler answers; the settings'
                    // OK follows in this same handler.
                    Ui.Click(Find<Button>(Page<PersonViewSettingPage>(window), "AddNewViewButton"));
                    Ui.Click(Find<Button>(window, "AcceptButton"));
                },
                delegate (Form window)
                {
                    // The birth date goes in as three separate text boxes;
                    // APersonViewIsSavedReloadedAndLaidOutWithItsIcon expects exactly this date
                    // back from the saved data.
                    Find<TextBox>(window, "ViewNameTextBox").Text = name;
                    Find<TextBox>(window, "BirthYearTextBox").Text = "2015";
                    Find<TextBox>(window, "BirthMonthTextBox").Text = "4";
                    Find<TextBox>(window, "BirthDaysTextBox").Text = "1";
                    // Opens the face picker, which the third handler answers, before the view's
                    // OK.
                    Ui.Click(Find<Button>(window, "SelectFaceButton"));
                    Ui.Click(Find<Button>(window, "AcceptButton"));
                },
                delegate (Form picker)
                {
                    // The face stand-in groups the faces on a thread of its own and reports back
                    // through the window's message loop, so each step waits on a timer for the
                    // report instead of holding the loop.
                    Find<CheckBox>(picker, "ClassifyCheckBox").Checked = true;
                    ListBox groups = Find<ListBox>(picker, "GroupListBox");
                    // The first tick works on the group already shown when the picker opens; index
                    // counts the groups done so far.
                    int index = 0;
                    Timer steps = new Timer { Interval = 50 };
                    steps.Tick += delegate
                    {
                        // The timer is stopped first, so a slow tick never overlaps the next; it
                        // is started again only while work remains.
                        steps.Stop();
                        // While StopButton is enabled the grouping is still running, so the faces
                        // are not read yet and the tick comes back in 50 ms.
                        if (Find<Button>(picker, "StopButton").Enabled)
                        {
                            steps.Start();
                            return;
                        }
                        // Every face of the current group is selected and added with SelectButton.
                        foreach (ListViewItem face in Find<ListView>(picker, "FaceSelectListView").Items)
                        {
                            face.Selected = true;
                        }
                        Ui.Click(Find<Button>(picker, "SelectButton"));
                        // With three groups, the ticks handle groups 0, 1 and 2; after the third,
                        // index is 3, which is not below 3, so the picker is accepted. Each group
                        // change waits on StopButton again at the next tick.
                        if (++index < groups.Items.Count)
                        {
                            groups.SelectedIndex = index;
                            steps.Start();
                        }
                        else
                        {
                            // The timer is disposed before the picker closes, so no tick reaches
                            // the closed window.
                            steps.Dispose();
                            Ui.Click(Find<Button>(picker, "AcceptButton"));
                        }
                    };
                    steps.Start();
                },
            };
            // Any extra handlers answer windows that appear after these three, such as a message
            // box raised by the settings' OK.
            handlers.AddRange(more);
            Settings(handlers.ToArray());
        }

        /// <summary>
        /// Runs body on the UI thread on the imported photos, and shows again the view shown
        /// before (one of the fixed views, which outlive a rebuild of the view set), as the other
        /// tests expect it.
        /// </summary>
        static void Run(Action body)
        {
            Ui.Run(delegate
            {
                // The photos are imported before body, so every test sees the same library.
                PhotoLibraryTests.EnsureImported();
                GridView3DContentsSet views = PhotoProgram.Service.GridView3DContentsSet;
                // The view is remembered before body can select another view or change the view
                // set.
                GridView3DContents shown = views.SelectedItem;
                try
                {
                    body();
                }
                finally
                {
                    // Done in finally, so the earlier view is shown again even when an assertion
                    // in body fails.
                    views.SelectedItem = shown;
                    PhotoProgram.Service.LayoutSelectedContents();
                }
            });
        }

        /// <summary>
        /// Returns the first person similarity view with that name, or null. Tests call it again
        /// after each settings change instead of holding on to a view object.
        /// </summary>
        internal static PersonSimilarityViewContents View(string name)
        {
            return PhotoProgram.Service.GridView3DContentsSet.Items.OfType<PersonSimilarityViewContents>().FirstOrDefault(v => v.ViewData.Name == name);
        }

        [Fact]
        public void SettingsAreShownKeptAcrossARestartAndActedOn()
        {
            Run(delegate
            {
                // A folder of its own under the root, holding a single photo, so that adding the
                // folder and removing it again can both be seen in the grid.
                string added = Path.Combine(PhotoProgram.Root, "Added");
                Directory.CreateDirectory(added);
                TestPhotos.Write(added, "added.jpg", new DateTime(2018, 8, 8, 8, 0, 0), "Sony", "Sony A7", Color.Navy);
                ThumbnailSize original = PhotoProgram.Service.GridViewItemSize;
                // The size is always the other one from the current size, so the change shows
                // whichever size the test starts from.
                ThumbnailSize size = original == ThumbnailSize.Large ? ThumbnailSize.Small : ThumbnailSize.Large;
                // The event view's order and the ignore list are read first, so the second
                // settings pass can put them back.
                bool oldFirst = new EventViewSettings().IsDisplayOrderDateAscending;
                string ignored;
                using (PhotoApplicationSettings settings = new PhotoApplicationSettings())
                {
                    // Joined with CRLF, the same line form the ignore text box takes, so it can be
                    // written back as it stands.
                    ignored = string.Join("\r\n", settings.IgnoreFolders);
                }

                // The settings window is followed by one more modal form, which is answered Yes.
                Settings(delegate (Form window)
                {
                    PhotoSettingPage page = Page<PhotoSettingPage>(window);
                    Assert.Contains(PhotoProgram.PhotoFolder, Find<ListBox>(page).Items.Cast<string>());
                    // AddImageFolder is non-public, so it is called through reflection with the
                    // folder created above.
                    typeof(PhotoSettingPage).GetMethod("AddImageFolder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(page, new object[] { added });
                    Find<TextBox>(page, "IgnoreFolderTextBox").Text = "Original\r\nBackup";
                    Ui.Click(Find<RadioButton>(page, size == ThumbnailSize.Large ? "LargeThumbnailRadioButton" : "SmallThumbnailRadioButton"));
                    Ui.Press(Find<RadioButton>(Page<EventViewSettingPage>(window), "StartOldPhotoRadioButton"));
                    Ui.Click(Find<Button>(window, "AcceptButton"));
                }, Answer(DialogResult.Yes));

                // The new size reaches both the service and the operation panel's own value.
                Assert.Equal(size, PhotoProgram.Service.GridViewItemSize);
                Assert.Equal(size, Application.OpenForms.OfType<OperationPanel>().First().ThumbnailSize);
                Assert.Contains(PhotoProgram.Items(), i => i.MediaObject.PathText.EndsWith("added.jpg"));
                // New settings objects read back what the OK saved, not what the open windows
                // hold.
                Assert.True(new EventViewSettings().IsDisplayOrderDateAscending);
                using (PhotoApplicationSettings settings = new PhotoApplicationSettings())
                {
                    Assert.Equal(new[] { "Original", "Backup" }, settings.IgnoreFolders);
                    Assert.Contains(added, settings.ImageFolders);
                }

                // the folder removed and the rest put back: its photos leave the grid
                Settings(delegate (Form window)
                {
                    PhotoSettingPage page = Page<PhotoSettingPage>(window);
                    // Selecting the added folder and deleting it, then restoring the ignore list
                    // and the event order read at the start.
                    Find<ListBox>(page).SelectedItem = added;
                    Ui.Click(Find<Button>(page, "DeleteFolderButton"));
                    Find<TextBox>(page, "IgnoreFolderTextBox").Text = ignored;
                    Ui.Click(Find<RadioButton>(Page<EventViewSettingPage>(window), oldFirst ? "StartOldPhotoRadioButton" : "StartNewPhotoRadioButton"));
                    Ui.Click(Find<Button>(window, "AcceptButton"));
                }, Answer(DialogResult.Yes));
                // the operation panel's size button, pressed as the mouse does
                Ui.Press(Find<RadioButton>(Application.OpenForms.OfType<OperationPanel>().First(), "ThumbnailSize" + original + "RadioButton"));

                // The removed folder's photo has left the grid, and the panel's button has brought
                // back the starting size.
                Assert.DoesNotContain(PhotoProgram.Items(), i => i.MediaObject.PathText.EndsWith("added.jpg"));
                Assert.Equal(original, PhotoProgram.Service.GridViewItemSize);
            });
        }
    

        [Fact]
        public void TryShowsTheEventViewsGroupingAndCancelLeavesSettingsAndHiddenPhotos()
        {
            Run(delegate
            {
                // The view gets one hidden photo before the settings window opens, so the cancel
                // below can be checked against it.
                AddPersonView("Carol");
                GridView3DContentsSet views = PhotoProgram.Service.GridView3DContentsSet;
                ExcludePhotoManager hiding = new ExcludePhotoManager();
                // The list is read, extended by the library's first photo, and stored back for
                // this view.
                List<PhotoInfo.PhotoInfoID> hidden = hiding.GetExcludePhotoList(View("Carol"));
                hidden.Add(PhotoApplication.Instance.Items.Values.First().GetID());
                hiding.SetExcludePhotoList(View("Carol"), hidden);
                // The event view is shown first, so Try can be checked to leave it selected.
                GridView3DContents eventView = views.Items.First(v => v is EventViewContents);
                views.SelectedItem = eventView;
                // Both values are kept for comparison after Cancel.
                int saved = new EventViewSettings().SheetDistributionValue;
                double magnification = PhotoEventCorrelationTableCalculator.Instance.MagnificationZ;

                Settings(delegate (Form window)
                {
                    PersonViewSettingPage personPage = Page<PersonViewSettingPage>(window);
                    ListBox list = Find<ListBox>(personPage, "PersonViewListBox");
                    list.SelectedItem = list.Items.Cast<PersonViewDataBase>().First(d => d.Name == "Carol");
                    Ui.Click(Find<Button>(personPage, "DeleteViewButton"));
                    // The deletion shows in the page's list at once, before any OK or Cancel.
                    Assert.DoesNotContain(list.Items.Cast<PersonViewDataBase>(), d => d.Name == "Carol");

                    TrackBar bar = Find<TrackBar>(Page<EventViewSettingPage>(window), "SheetDistributionTrackBar");
                    // The bar moves to the end opposite its current place, so the value always
                    // changes: at the maximum it goes to the minimum, anywhere else to the
                    // maximum.
                    bar.Value = bar.Value == bar.Maximum ? bar.Minimum : bar.Maximum;
                    // Try applies the bar to the calculator while the window stays open and the
                    // event view stays selected.
                    Ui.Click(Find<Button>(window, "TryButton"));
                    Assert.Same(eventView, views.SelectedItem);
                    Assert.Equal(bar.Value, PhotoEventCorrelationTableCalculator.Instance.MagnificationZ);
                    Ui.Click(Find<Button>(window, "CancelBtn"));
                });

                // After Cancel the saved setting, the calculator's value and the hidden list are
                // all as before, so the deleted view was never removed.
                Assert.Equal(saved, new EventViewSettings().SheetDistributionValue);
                Assert.Equal(magnification, PhotoEventCorrelationTableCalculator.Instance.MagnificationZ);
                Assert.Equal(hidden, new ExcludePhotoManager().GetExcludePhotoList(View("Carol")));
            });
        }

        [Fact]
        public void APersonViewIsSavedReloadedAndLaidOutWithItsIcon()
        {
            Run(delegate
            {
                AddPersonView("Dana");

                // A new manager reads the saved view set; Single also checks that only one view
                // carries this name.
                PersonViewFaceData saved = new PersonViewDataManager2().ViewDataSet.OfType<PersonViewFaceData>().Single(d => d.Name == "Dana");
                // The picker added the faces of every group, which gives more than one.
                Assert.True(saved.Faces.Count > 1);
                Assert.Equal(new DateTime(2015, 4, 1), saved.BirthDate);
                // The first saved face is the representative, and the base class reports the same
                // faces.
                Assert.Same(saved.Faces[0], saved.RepresentativeFace);
                Assert.Equal(saved.Faces, ((PersonViewDataBase)saved).Faces);

                PersonSimilarityViewContents view = View("Dana");
                // The view's header has an image to show on its button.
                Assert.NotNull(view.HeaderInfo.DisplayImage);
                ModeViewTab tab = PhotoServiceTests.FindTab(PhotoProgram.Window);
                // The view's button in the mode tab is the one whose Tag is the view object
                // itself.
                RadioButton button = Find<FlowLayoutPanel>(tab, "ViewSelectionFlowLayoutPanel").Controls.OfType<RadioButton>().Single(b => b.Tag == view);
                Ui.Click(button);
                Assert.Same(view, PhotoProgram.Service.GridView3DContentsSet.SelectedItem);
                // every photo with a face; a photo without one has no similarity to the view's faces
                Assert.Equal(PhotoProgram.Service.ObjectLibrary.ObjectSet.Count(o => ((FaceListMetadata)o.GetMetadata(FaceListMetadata.MyClassName)).Value.Count > 0), PhotoProgram.Items().Count);
            });
        }

        [Fact]
        public void ACombinationOfPersonViewsIsSavedAsAGroup()
        {
            Run(delegate
            {
                // Two single-person views that the combination below takes as its members.
                AddPersonView("Erin");
                AddPersonView("Finn");
                Settings(delegate (Form window)
                {
                    // Add on the combination page opens the combination's window, which the second
                    // handler answers.
                    Ui.Click(Find<Button>(Page<PersonViewCombinationSettingPage>(window), "AddNewViewButton"));
                    Ui.Click(Find<Button>(window, "AcceptButton"));
                }, delegate (Form window)
                {
                    Find<TextBox>(window, "ViewNameTextBox").Text = "Erin and Finn";
                    CheckedListBox members = Find<CheckedListBox>(window, "SelectCombinationCheckedListBox");
                    for (int index = 0; index < members.Items.Count; index++)
                    {
                        // Only the two views made above are checked; every other view in the list,
                        // including those left by other tests, is unchecked.
                        members.SetItemChecked(index, members.Items[index].ToString() == "Erin" || members.Items[index].ToString() == "Finn");
                    }
                    // The contains-any choice is saved as IsAndOperation false.
                    Ui.Click(Find<RadioButton>(window, "ContainsAnyRadioButton"));
                    Ui.Click(Find<Button>(window, "AcceptButton"));
                });

                PersonViewDataGroup group = new PersonViewDataManager2().ViewDataSet.OfType<PersonViewDataGroup>().Single(d => d.Name == "Erin and Finn");
                Assert.False(group.IsAndOperation);
                Assert.Equal(new[] { "Erin", "Finn" }, group.ViewSet.Select(v => v.Name).OrderBy(n => n));
                // The group's faces are its members' faces together: with three faces and four
                // faces, the group has seven.
                Assert.Equal(group.ViewSet.Sum(v => v.Faces.Count), group.Faces.Count);
                Assert.NotEmpty(group.Faces);
                PersonSimilarityViewContents view = View("Erin and Finn");
                PhotoProgram.Service.GridView3DContentsSet.SelectedItem = view;
                Assert.NotEmpty(PhotoProgram.Items());
            });
        }

        [Fact]
        public void ThePersonWindowsSearchShowsThatFacesPhotosAndSavesTheView()
        {
            // The body is a method of its own, so it can be called apart from this fact.
            Run(ThePersonWindowsSearchShowsThatFacesPhotosAndSavesTheView_Body);
        }

        internal void ThePersonWindowsSearchShowsThatFacesPhotosAndSavesTheView_Body()
        {
            {
                // The date view is selected before the person window is clicked, so the click
                // picks from its photos.
                PhotoProgram.Service.GridView3DContentsSet.SelectedItem = PhotoProgram.Service.GridView3DContentsSet.Items.First(v => v is DateListViewContents);
                Assert.Equal(10, PhotoProgram.Window.GridView.MaximumVisibleTableCount);
                PersonWindow personWindow = Application.OpenForms.OfType<PersonWindow>().Single();
                // OnMouseClick is non-public, so a left click at a fixed point is raised through
                // reflection on the person window's drawing control.
                typeof(Control).GetMethod("OnMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(Find<DoubleBufferedControl>(personWindow), new object[] { new MouseEventArgs(MouseButtons.Left, 1, 34, 34, 0) });
                // The photo that has focus after that click is the one whose face is searched.
                MediaObjectBase focused = PhotoProgram.Window.GridView.Controller.FocusedItem.MediaObject;

                // The search window saves the view under a name and with oldest-first order; a
                // message box follows and is answered OK.
                WithDialogs(delegate { Ui.Click(personWindow.SearchButton); }, delegate (Form window)
                {
                    Ui.Click(Find<CheckBox>(window, "SaveNameCheckBox"));
                    Find<TextBox>(window, "ViewNameTextBox").Text = "Gus";
                    Ui.Click(Find<RadioButton>(window, "DisplayOrderOldRadioButton"));
                    Ui.Click(Find<Button>(window, "AcceptButton"));
                }, Answer(DialogResult.OK));

                PhotoFaceInfo face = personWindow.SelectedFaces.Single();
                // The face chosen in the person window belongs to the focused photo's face list.
                Assert.Contains(face, ((FaceListMetadata)focused.GetMetadata(FaceListMetadata.MyClassName)).Value);
                // The search shows a view of its own, holding just that face, in the order chosen
                // in the window.
                PersonSimilarityViewContents temporary = (PersonSimilarityViewContents)PhotoProgram.Service.GridView3DContentsSet.SelectedItem;
                Assert.True(face.KeyDateEquals(((PersonViewFaceData)temporary.ViewData).Faces.Single()));
                Assert.True(temporary.ViewData.IsDateOrderAscending);
                // The operation panel's search button is disabled while this view is shown.
                Assert.False(PhotoProgram.Window.OperationPanel.BtnSearch.Enabled);
                Assert.Contains(PhotoProgram.Items(), i => i.MediaObject == focused);
                // The saved view takes the searched face as its representative.
                Assert.True(face.KeyDateEquals(((PersonViewFaceData)View("Gus").ViewData).RepresentativeFace));
            }
        }

        [Fact]
        public void ADuplicateOrEmptyPersonViewNameIsRefused()
        {
            Run(delegate
            {
                // Two views: Gail to take as a name clash, and Hank to copy.
                AddPersonView("Gail");
                AddPersonView("Hank");
                Settings(delegate (Form window)
                {
                    ListBox list = Find<ListBox>(Page<PersonViewSettingPage>(window), "PersonViewListBox");
                    list.SelectedItem = list.Items.Cast<PersonViewDataBase>().First(d => d.Name == "Hank");
                    // Copying Hank opens its window, which the second handler answers; Cancel then
                    // closes the settings window.
                    Ui.Click(Find<Button>(window, "AddCopyViewButton"));
                    Ui.Click(Find<Button>(window, "CancelBtn"));
                }, delegate (Form window)
                {
                    TextBox name = Find<TextBox>(window, "ViewNameTextBox");
                    // A name already in use is refused: the window stays open and the name goes
                    // back to the copied view's. The message box raised here is answered by the
                    // third handler.
                    name.Text = "Gail";
                    Ui.Click(Find<Button>(window, "AcceptButton"));
                    Assert.True(window.Visible);
                    Assert.Equal("Hank", name.Text);
                    // An empty name disables OK, so the copy is left through Cancel.
                    name.Text = string.Empty;
                    Assert.False(Find<Button>(window, "AcceptButton").Enabled);
                    Ui.Click(Find<Button>(window, "CancelButton"));
                }, Answer(DialogResult.OK));

                // Hank still exists, and the saved data still holds only one view named Gail.
                Assert.NotNull(View("Hank"));
                Assert.Single(new PersonViewDataManager2().ViewDataSet, d => d.Name == "Gail");
            });
        }
    }
}
