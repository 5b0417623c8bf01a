using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MediaSurfing2.Tests
{
    /// <summary>
    /// The program's own start path under the X display: splash, services started, main window
    /// with its grid and panels.
    /// </summary>
    public class StartTests
    {
        /// <summary>The built program (MediaSurfing2.exe beside its config and native stand-in).</summary>
        internal static string ProgramPath
        {
            get
            {
                string folder = AppDomain.CurrentDomain.BaseDirectory;
                while (!File.Exists(Path.Combine(folder, "MediaSurfing2.csproj")))
                {
                    folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
                }
                return Path.Combine(folder, "bin", "Debug", "net48", "MediaSurfing2.exe");
            }
        }

        /// <summary>Runs a piece of the user interface on an STA thread of its own.</summary>
        internal static void RunOnUiThread(Action action)
        {
            Exception failure = null;
            Thread thread = new Thread(delegate ()
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    failure = e;
                }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (failure != null)
            {
                throw new Exception("UI thread failed", failure);
            }
        }

        /// <summary>Clicks a control as the mouse does (a check box toggles, then Click is raised).</summary>
        internal static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(control, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        static string TopLevelWindows()
        {
            ProcessStartInfo info = new ProcessStartInfo("xwininfo", "-root -children");
            info.UseShellExecute = false;
            info.RedirectStandardOutput = true;
            using (Process process = Process.Start(info))
            {
                string text = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return text;
            }
        }

        [Fact]
        public void StartCommandOpensTheMainWindowWithItsPanels()
        {
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + ProgramPath + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            info.RedirectStandardOutput = true;
            using (Process program = Process.Start(info))
            {
                string windows = string.Empty;
                for (int i = 0; i < 600 && !windows.Contains("\"上面視点位置\""); i++)
                {
                    Thread.Sleep(100);
                    windows = TopLevelWindows();
                }
                bool exited = program.HasExited;
                if (!exited)
                {
                    program.Kill();
                }
                string errors = program.StandardError.ReadToEnd() + program.StandardOutput.ReadToEnd();

                Assert.False(exited, errors);
                Assert.DoesNotContain("Exception", errors);
                Assert.Contains("\"3D MediaSurfing\"", windows);
                Assert.Contains("\"操作パネル\"", windows);
                Assert.Contains("\"奥行きスクロールバー\"", windows);
            }
        }
    }
}
