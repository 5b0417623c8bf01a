/*
 * Drives the photo program's main window through its Core windows and checks what each one leaves
 * behind. Calls that block in a modal loop, such as StartAutoSurfing and the help menu's last
 * item, are answered by WinForms timers started beforehand. Those timers poll
 * Application.OpenForms and act on a window once it is visible. Protected handlers are reached by
 * reflection, and the system screen-saver flag is read and written through SystemParametersInfo.
 * Each test runs inside Ui.Run, and most start from the date list view chosen by DateListView.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Media.Media3D;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Photo;
using Xunit;

namespace MediaSurfing2.Tests
{
    /// <summary>
    /// Auto surfing and the other Core windows as the main window joins them: About, the axis
    /// description, the mini-map, the depth bar, the operation panel's scroll buttons, the grid's keys.
    /// </summary>
    public class AutoSurfingAndCoreWindowsTests
    {
        const uint SPI_GETSCREENSAVEACTIVE = 0x10, SPI_SETSCREENSAVEACTIVE = 0x11;

        /// <summary>The system's screen-saver flag (user32 on Windows, its stand-in here).</summary>
        [DllImport("libMediaSurfing2Native.so")]
        static extern bool SystemParametersInfo(uint action, uint param, ref int value, uint winIni);

        static int ScreenSaverActive()
        {
            // The flag comes back through the ref argument, which starts at 0 so the result is 0
            // if nothing is written.
            int active = 0;
            SystemParametersInfo(SPI_GETSCREENSAVEACTIVE, 0, ref active, 0);
            return active;
        }

        static void SetScreenSaverActive(int active)
        {
            int unused = 0;
            // The new flag goes in the param argument; the ref value is passed only because the
            // signature needs one.
            SystemParametersInfo(SPI_SETSCREENSAVEACTIVE, (uint)active, ref unused, 0);
        }

        /// <summary>The grid showing the date list view of the imported photos.</summary>
        static GridView3D DateListView()
        {
            // The import runs before the view is chosen so that the date list view has photos to
            // lay out.
            PhotoLibraryTests.EnsureImported();
            GridView3DContentsSet views = PhotoProgram.Service.GridView3DContentsSet;
            views.SelectedItem = views.Items.First(v => v is DateListViewContents);
            // Pumps pending messages so the grid has switched to the new view before it is
            // returned.
            Application.DoEvents();
            return PhotoProgram.Window.GridView;
        }

        /// <summary>Acts on the window of type T once it is shown (the caller then opens it modally).</summary>
        static void WhenShown<T>(Action<T> act) where T : Form
        {
            // A Forms timer ticks on the UI thread, so it still fires while the caller sits in a
            // modal loop; that is why it must be started before the blocking call.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                // Any visible window of type T counts, including one that was already open before
                // the call.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form != null)
                {
                    // The timer is disposed before acting, so no further ticks come and the action
                    // runs once, even if it opens another modal loop.
                    timer.Dispose();
                    act(form);
                }
            };
            timer.Start();
        }

        static Control Find(Control parent, string name)
        {
            // Searches all descendants; Single throws when the name matches no control or more
            // than one.
            return parent.Controls.Find(name, true).Single();
        }

        /// <summary>A key combination as the form hands it to the focused control.</summary>
        static void Press(Control control, Keys keys)
        {
            // ProcessCmdKey is protected, so reflection calls it with an empty Message, the way a
            // key combination reaches the control before normal key handling.
            typeof(Control).GetMethod("ProcessCmdKey", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new Message(), keys });
        }

        static void MouseUp(Control control, int x, int y)
        {
            // Sends one left-button release at client point (x, y), without a matching press.
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x, y, 0) });
        }

        [Fact]
        public void AutoSurfingMagnifiesItemsUntilStoppedAndRestoresTheView()
        {
            Ui.Run(delegate
            {
                GridView3D grid = DateListView();
                GridView3DTable front = grid.Controller.FrontTable;
                Point3D camera = grid.Camera.Position;
                Point3D cameraAtLastScroll = new Point3D();
                // Records the camera each time the grid reports a scroll, so the test can check
                // where the last scroll left it.
                EventHandler scrolled = delegate { cameraAtLastScroll = grid.Camera.Position; };
                grid.Scroll += scrolled;
                int registered = 0;
                // A fresh ServiceManager counts command targets registered while surfing; the test
                // expects none.
                ServiceManager manager = new ServiceManager();
                manager.CommandTargetRegistered += delegate { registered++; };
                // The flag is turned on first so the test can see surfing switch it off and then
                // turn it back on.
                SetScreenSaverActive(1);
                HashSet<Form> popups = new HashSet<Form>();
                int screenSaverWhileSurfing = -1;
                bool escLost = false;
                Control stop = null;
                DateTime end = DateTime.Now.AddSeconds(30), escSent = DateTime.MaxValue;
                Timer timer = new Timer();
                timer.Interval = 200;
                // Every 200 ms the tick samples state until it sends Esc, and after that it
                // watches whether Esc ended the run.
                timer.Tick += delegate
                {
                    if (stop == null)
                    {
                        // Popups are collected only before Esc is sent; the set keeps each popup
                        // once, however many ticks see it.
                        popups.UnionWith(Application.OpenForms.OfType<AutoSurfingFinalWindow>());
                        screenSaverWhileSurfing = ScreenSaverActive();
                    }
                    // Sampling stops after two popups or 30 seconds; at a 200 ms interval that is
                    // at most about 150 ticks.
                    if (stop == null && (popups.Count >= 2 || DateTime.Now > end))
                    {
                        // Esc as Mono queues a key of the keyboard: to the control that holds the focus, left
                        // to the dialog to pump while an item is shown
                        stop = Find(Application.OpenForms.OfType<AutoSurfingDialog>().Single(), "StopButton");
                        // Single throws unless exactly one open form holds the focus.
                        Form focused = Application.OpenForms.Cast<Form>().Single(f => f.ContainsFocus);
                        Assembly forms = typeof(Form).Assembly;
                        // Posts the Escape key as a window message to the focused control, or to
                        // the form when no control is active. It goes through the internal
                        // cross-platform layer found by reflection, with the message number
                        // converted into that layer's Msg enum.
                        forms.GetType("System.Windows.Forms.XplatUI").GetMethods(BindingFlags.NonPublic | BindingFlags.Static).Single(m => m.Name == "PostMessage" && m.GetParameters().Length == 4).Invoke(null, new object[] {
                            (focused.ActiveControl ?? focused).Handle, Enum.ToObject(forms.GetType("System.Windows.Forms.Msg"), 0x100), (IntPtr)Keys.Escape, IntPtr.Zero });
                        // The five-second grace period below is counted from this moment.
                        escSent = DateTime.Now;
                    }
                    else if (stop != null && stop.Visible && DateTime.Now > escSent.AddSeconds(5))
                    {
                        // Esc was lost: the stop button ends the run, and the test fails below
                        escLost = true;
                        Ui.Click(stop);
                    }
                };
                timer.Start();

                // Blocks until the auto-surfing run ends, while the timer above keeps ticking.
                PhotoProgram.Window.StartAutoSurfing();
                // Timer, handler and manager are released before the asserts, so a failing assert
                // leaves none of them behind.
                timer.Dispose();
                grid.Scroll -= scrolled;
                manager.Dispose();

                Assert.True(popups.Count >= 2);
                Assert.False(escLost);
                // This value was sampled on the last tick before Esc, so it is the flag as it
                // stood while surfing.
                Assert.Equal(0, screenSaverWhileSurfing);
                Assert.Equal(1, ScreenSaverActive());
                Assert.All(popups, popup => Assert.True(popup.IsDisposed));
                // Ending the run must restore the same front table and camera position, and the
                // last scroll event must have reported that position too.
                Assert.Same(front, grid.Controller.FrontTable);
                Assert.Equal(camera, grid.Camera.Position);
                Assert.Equal(camera, cameraAtLastScroll);
                Assert.Equal(0, registered);
            });
        }

        [Fact]
        public void AutoSurfingLeavesAScreenSaverThatWasOffOff()
        {
            Ui.Run(delegate
            {
                DateListView();
                SetScreenSaverActive(0);
                // Stop is clicked as soon as the dialog shows, so the run ends almost at once.
                WhenShown<AutoSurfingDialog>(dialog => Ui.Click(Find(dialog, "StopButton")));

                PhotoProgram.Window.StartAutoSurfing();
                int after = ScreenSaverActive();
                // The flag is turned back on before asserting, so a failed assert doesn't leave it
                // off for later tests.
                SetScreenSaverActive(1);

                Assert.Equal(0, after);
            });
        }

        [Fact]
        public void TheHelpMenuShowsAboutWithTheInstalledValues()
        {
            Ui.Run(delegate
            {
                // The handler is armed before the click because the About window opens modally,
                // and the click returns only after that window closes.
                PhotoProgram.Start();
                string product = null, copyright = null;
                bool moduleList = false;
                WhenShown<VersionInfoWindow>(window =>
                {
                    product = Find(window, "ProductVersionLabel").Text;
                    copyright = Find(window, "CopyrightLabel").Text;
                    Ui.Click(Find(window, "ShowModuleListButton"));
                    moduleList = Find(window, "ModuleListFramePanel").Visible;
                    Ui.Click(Find(window, "CloseButton"));
                });

                // Picks the top-level menu item by its exact text; Single throws if none or
                // several match.
                ToolStripMenuItem help = PhotoProgram.Window.MainMenuStrip.Items.OfType<ToolStripMenuItem>().Single(i => i.Text == "ヘルプ(&H)");
                // The About item is taken to be the last entry of the drop-down.
                help.DropDownItems[help.DropDownItems.Count - 1].PerformClick();

                VersionInfoSettings installed = new VersionInfoSettings();
                // The product label shows the product type and the current version joined by one
                // space.
                Assert.Equal(installed.ProductTypeDisplay + " " + installed.CurrentVersionDisplay, product);
                Assert.Equal(installed.CopyrightDisplay, copyright);
                Assert.True(moduleList);
                // The close button must have closed the window, not just hidden it.
                Assert.Empty(Application.OpenForms.OfType<VersionInfoWindow>());
            });
        }

        static List<RadioButton> ViewButtons()
        {
            // Each radio button in the tab's view selection panel carries, in its Tag, the view
            // contents it selects.
            return Find(PhotoServiceTests.FindTab(PhotoProgram.Window), "ViewSelectionFlowLayoutPanel").Controls.OfType<RadioButton>().ToList();
        }

        [Fact]
        public void ChoosingAViewShowsItsAxisDescription()
        {
            Ui.Run(delegate
            {
                PhotoLibraryTests.EnsureImported();
                // An unchecked button is taken because checking one that is already checked makes
                // no change.
                RadioButton button = ViewButtons().First(b => !b.Checked);
                GridView3DHeaderInfo header = ((GridView3DContents)button.Tag).HeaderInfo;

                button.Checked = true;

                // Checking the button opens the axis description window before it returns; Single
                // fails if no such window or more than one is open.
                AxisDescriptionWindow window = Application.OpenForms.OfType<AxisDescriptionWindow>().Single();
                Assert.Equal(header.AxisDescriptionText, window.DescriptionText);
                Assert.Same(header.AxisDescriptionImage, window.DescriptionImage);
                // The window is closed so that later tests find no window left over from this one.
                window.Close();
            });
        }

        [Fact]
        public void NoAxisDescriptionWhenTheSettingSaysNotToShowIt()
        {
            Ui.Run(delegate
            {
                PhotoLibraryTests.EnsureImported();
                // The setting lives on a shared instance, so it is restored in finally even when
                // the assert fails.
                AxisDescriptionWindowSettings.Instance.ShowAxisDescriptionWindow = false;
                try
                {
                    ViewButtons().First(b => !b.Checked).Checked = true;

                    Assert.Empty(Application.OpenForms.OfType<AxisDescriptionWindow>());
                }
                finally
                {
                    AxisDescriptionWindowSettings.Instance.ShowAxisDescriptionWindow = true;
                }
            });
        }

        [Fact]
        public void ClickingTheMiniMapMovesTheCamera()
        {
            Ui.Run(delegate
            {
                GridView3D grid = DateListView();
                Control map = Find(PhotoProgram.Window.TopmostViewAreaWindow, "DummyPanel");

                // The point (2,2) and the point two pixels in from the far corner hit opposite
                // corners of the map, so the camera must end up somewhere different.
                MouseUp(map, 2, 2);
                Point3D atTopLeft = grid.Camera.Position;
                MouseUp(map, map.Width - 3, map.Height - 3);

                Assert.NotEqual(atTopLeft, grid.Camera.Position);
            });
        }

        [Fact]
        public void TheDepthBarBringsItsFirstAndLastTablesToTheFront()
        {
            Ui.Run(delegate
            {
                GridView3D grid = DateListView();
                DepthScrollBar bar = PhotoProgram.Window.DepthScrollBar;

                // BottomMost is clicked first so that TopMost then has a real move to make, back
                // to index 0.
                Ui.Click(Find(bar, "BottomMostButton"));
                GridView3DTable last = grid.Controller.FrontTable;
                Ui.Click(Find(bar, "TopMostButton"));

                // The table brought forward by BottomMost must be the last of the selected view's
                // tables.
                Assert.Equal(PhotoProgram.Service.GridView3DContentsSet.SelectedItem.AllTables.Last(), last);
                Assert.Equal(0, grid.Controller.FrontTable.GroupListIndex);
            });
        }

        [Fact]
        public void AltPageUpAndDownMoveTheGridBetweenTablesAndTheDepthBarFollows()
        {
            Ui.Run(delegate
            {
                GridView3D grid = DateListView();
                // Alt+Home resets the grid to the first table, so the next Alt+PageUp lands on
                // index 1 whatever earlier tests left.
                Press(grid, Keys.Alt | Keys.Home);

                Press(grid, Keys.Alt | Keys.PageUp);
                GridView3DTable second = grid.Controller.FrontTable;
                // This is read while the second table is in front; the bar shows that table's
                // description and item count text joined by a space.
                string depthBarInfo = PhotoProgram.Window.DepthScrollBar.GetTopmostZInfo();
                Press(grid, Keys.Alt | Keys.PageDown);

                Assert.Equal(1, second.GroupListIndex);
                Assert.Equal(0, grid.Controller.FrontTable.GroupListIndex);
                GridView3DTableInfo info = PhotoProgram.Service.GridView3DContentsSet.SelectedItem.AllTableInfo.First(i => i.Table == second);
                Assert.Equal(info.Description + " " + info.ItemCountText, depthBarInfo);
            });
        }

        [Fact]
        public void TheOperationPanelsScrollButtonsMoveTheGrid()
        {
            Ui.Run(delegate
            {
                GridView3D grid = DateListView();
                OperationPanel panel = PhotoProgram.Window.OperationPanel;
                // The same reset to the first table makes the forward button's move land on index
                // 1.
                Press(grid, Keys.Alt | Keys.Home);

                Ui.Click(panel.BtnScrollForward);
                int forward = grid.Controller.FrontTable.GroupListIndex;
                // Only X is compared; moving right is expected to raise the camera's X.
                double left = grid.Camera.Position.X;
                Ui.Click(panel.BtnScrollRight);
                double right = grid.Camera.Position.X;
                Ui.Click(panel.BtnScrollBackward);

                Assert.Equal(1, forward);
                Assert.True(right > left);
                Assert.Equal(0, grid.Controller.FrontTable.GroupListIndex);
            });
        }
    }
}
