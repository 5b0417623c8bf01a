/*
 * Checks that starting the program registers the photo service's four date-based views. It also
 * checks that the mode tab found in the main window belongs to that service and is selected, and
 * that the selected view draws into the window's own grid. FindTab finds that tab by searching the
 * window's control tree.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Photo;
using Xunit;

namespace MediaSurfing2.Tests
{
    /// <summary>
    /// PhotoService as the program's start registers it, over a photo folder of the test's own.
    /// </summary>
    public class PhotoServiceTests
    {
        [Fact]
        public void StartShowsThePhotoViewsInTheGridAndModeTab()
        {
            Ui.Run(delegate
            {
                PhotoProgram.Start();

                List<GridView3DContents> views = PhotoProgram.Service.GridView3DContentsSet.Items.ToList();
                Assert.Contains(views, v => v is DateListViewContents);
                Assert.Contains(views, v => v is EventViewContents);
                Assert.Contains(views, v => v is DateTimeViewContents);
                Assert.Contains(views, v => v is DateHourViewContents);

                ModeViewTab tab = FindTab(PhotoProgram.Window);
                Assert.Same(PhotoProgram.Service, tab.Service);
                Assert.True(tab.Selected);
                Assert.Same(PhotoProgram.Window.GridView, PhotoProgram.Service.GridView3DContentsSet.SelectedItem.ContentsView);
            });
        }

        /// <summary>
        /// Searches depth-first over Controls in their order: a child that is a ModeViewTab is
        /// returned at once, otherwise that child's own controls are searched. Returns null when no
        /// tab is found anywhere below parent.
        /// </summary>
        internal static ModeViewTab FindTab(Control parent)
        {
            foreach (Control control in parent.Controls)
            {
                ModeViewTab tab = control as ModeViewTab ?? FindTab(control);
                if (tab != null)
                {
                    return tab;
                }
            }
            return null;
        }
    }
}
