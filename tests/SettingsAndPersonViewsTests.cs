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
            Queue<Action<Form>> queue = new Queue<Action<Form>>(handlers);
            HashSet<Form> seen = new HashSet<Form>();
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (form.Modal && form.Visible && seen.Add(form) && queue.Count > 0)
                    {
                        Action<Form> handler = queue.Dequeue();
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
                timer.Dispose();
            }
            Assert.Empty(queue);
        }

        /// <summary>A message box's answer.</summary>
        internal static Action<Form> Answer(DialogResult result)
        {
            return delegate (Form box) { box.DialogResult = result; };
        }

        internal static T Find<T>(Control parent, string name = null) where T : Control
        {
            foreach (Control control in parent.Controls)
            {
                T found = control as T;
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
            Find<TabControl>(window).SelectedTab = (TabPage)page.Parent;
            Application.DoEvents();
            return page;
        }

        /// <summary>Clicks the operation panel's Settings button; the handlers answer the settings window and what it opens.</summary>
        internal static void Settings(params Action<Form>[] handlers)
        {
            OperationPanel panel = Application.OpenForms.OfType<OperationPanel>().First();
            WithDialogs(delegate { Ui.Click(Find<Control>(panel, "BtnSettings")); }, handlers);
        }

        [Fact]
        public void SettingsAreShownKeptAcrossARestartAndActedOn()
        {
            Ui.Run(delegate
            {
                PhotoLibraryTests.EnsureImported();
                string added = Path.Combine(PhotoProgram.Root, "Added");
                Directory.CreateDirectory(added);
                TestPhotos.Write(added, "added.jpg", new DateTime(2018, 8, 8, 8, 0, 0), "Sony", "Sony A7", Color.Navy);
                ThumbnailSize size = PhotoProgram.Service.GridViewItemSize == ThumbnailSize.Large ? ThumbnailSize.Small : ThumbnailSize.Large;

                Settings(delegate (Form window)
                {
                    PhotoSettingPage page = Page<PhotoSettingPage>(window);
                    Assert.Contains(PhotoProgram.PhotoFolder, Find<ListBox>(page).Items.Cast<string>());
                    typeof(PhotoSettingPage).GetMethod("AddImageFolder", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(page, new object[] { added });
                    Find<TextBox>(page, "IgnoreFolderTextBox").Text = "Original\r\nBackup";
                    Ui.Click(Find<RadioButton>(page, size == ThumbnailSize.Large ? "LargeThumbnailRadioButton" : "SmallThumbnailRadioButton"));
                    Ui.Click(Find<RadioButton>(Page<EventViewSettingPage>(window), "StartOldPhotoRadioButton"));
                    Ui.Click(Find<Button>(window, "AcceptButton"));
                }, Answer(DialogResult.Yes));

                Assert.Equal(size, PhotoProgram.Service.GridViewItemSize);
                Assert.Equal(size, Application.OpenForms.OfType<OperationPanel>().First().ThumbnailSize);
                Assert.Contains(PhotoProgram.Items(), i => i.MediaObject.PathText.EndsWith("added.jpg"));
                Assert.True(new EventViewSettings().IsDisplayOrderDateAscending);
                using (PhotoApplicationSettings settings = new PhotoApplicationSettings())
                {
                    Assert.Equal(new[] { "Original", "Backup" }, settings.IgnoreFolders);
                    Assert.Contains(added, settings.ImageFolders);
                }
            });
        }
    }
}
