/*
 * Starts the built program under mono as a new user whose home is a fresh temporary folder, then
 * watches the X display's top-level windows through xwininfo and answers the folder dialog with
 * xdotool. It polls until the program's library index names the written photo, waits for the main
 * window's panels, stops the program if it still runs, and only then asserts on the dialog, index,
 * window names and collected output. Tests run one at a time.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MediaSurfing2.Tests
{
    /// <summary>
    /// The program's own start path under the X display: splash, services started, main window
    /// with its grid and panels, and a new user's photo folder asked for and imported.
    /// </summary>
    public class StartTests
    {
        /// <summary>The built program (MediaSurfing2.exe beside its config and native stand-in).</summary>
        internal static string ProgramPath
        {
            get
            {
                string folder = Path.GetDirectoryName(typeof(StartTests).Assembly.Location);
                while (!File.Exists(Path.Combine(folder, "MediaSurfing2.csproj")))
                {
                    // TrimEnd keeps a trailing separator from making GetDirectoryName return the
                    // same folder again.
                    folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
                }
                return Path.Combine(folder, "bin", "Debug", "net48", "MediaSurfing2.exe");
            }
        }

        static string TopLevelWindows()
        {
            // Each child of the root window is listed with its id first and its name in quotes,
            // which the callers match against.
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

        /// <summary>Waits (a minute at most) until the program's top-level windows hold the name.</summary>
        static string WaitForWindow(string name)
        {
            string windows = string.Empty;
            // 600 polls of 100 ms give the one-minute cap; the last listing is returned even when
            // the name never showed, so callers assert on it themselves.
            for (int i = 0; i < 600 && !windows.Contains(name); i++)
            {
                Thread.Sleep(100);
                windows = TopLevelWindows();
            }
            return windows;
        }

        [Fact]
        public void StartCommandAsksANewUserForThePhotoFolderImportsItAndOpensTheMainWindowWithItsPanels()
        {
            // a new user: no settings and no library, a photo in the pictures folder
            string home = Path.Combine(Path.GetTempPath(), "ms2home-" + Guid.NewGuid().ToString("N"));
            string photo = TestPhotos.Write(Directory.CreateDirectory(Path.Combine(home, "Pictures")).FullName, "first.jpg", new DateTime(2019, 2, 3, 4, 5, 6), "Canon", "EOS 5D", Color.Gold);
            string index = Path.Combine(home, "data", "Pelvitia", "3DMediaSurfing", "Photo", "MediaSurfing2.3dms");
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + ProgramPath + "\"");
            info.UseShellExecute = false;
            info.RedirectStandardError = true;
            info.RedirectStandardOutput = true;
            // HOME and both XDG folders point into the new temporary home, so the program finds no
            // earlier settings or library and writes its index under home/data.
            info.EnvironmentVariables["HOME"] = home;
            info.EnvironmentVariables["XDG_DATA_HOME"] = Path.Combine(home, "data");
            info.EnvironmentVariables["XDG_CONFIG_HOME"] = Path.Combine(home, "config");
            using (Process program = Process.Start(info))
            {
                // the folder dialog, shown over the main window, has the pictures folder chosen: OK
                string dialog = WaitForWindow("\"Browse For Folder\"").Split('\n').FirstOrDefault(l => l.Contains("\"Browse For Folder\""));
                if (dialog != null)
                {
                    // Return presses the dialog's default button, accepting the Pictures folder
                    // already chosen.
                    Process.Start("xdotool", "key --window " + dialog.Trim().Split(' ')[0] + " Return").WaitForExit();
                }
                // The index must both exist and hold the photo's full path in its UTF-8 text.
                for (int i = 0; i < 600 && !(File.Exists(index) && Encoding.UTF8.GetString(File.ReadAllBytes(index)).Contains(photo)); i++)
                {
                    Thread.Sleep(100);
                }
                string windows = WaitForWindow("\"上面視点位置\"");
                // Read before the kill, so the assertion tells a crash from the test's own stop.
                bool exited = program.HasExited;
                if (!exited)
                {
                    program.Kill();
                }
                string errors = program.StandardError.ReadToEnd() + program.StandardOutput.ReadToEnd();

                // Assertions come after the kill so a failure never leaves the program running.
                Assert.NotNull(dialog);
                Assert.Contains(photo, Encoding.UTF8.GetString(File.ReadAllBytes(index)));
                Assert.False(exited, errors);
                Assert.DoesNotContain("Exception", errors);
                Assert.Contains("\"3D MediaSurfing\"", windows);
                Assert.Contains("\"操作パネル\"", windows);
                Assert.Contains("\"奥行きスクロールバー\"", windows);
            }
        }
    }
}
