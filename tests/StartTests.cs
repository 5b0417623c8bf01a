using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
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
                string folder = Path.GetDirectoryName(typeof(StartTests).Assembly.Location);
                while (!File.Exists(Path.Combine(folder, "MediaSurfing2.csproj")))
                {
                    folder = Path.GetDirectoryName(folder.TrimEnd(Path.DirectorySeparatorChar));
                }
                return Path.Combine(folder, "bin", "Debug", "net48", "MediaSurfing2.exe");
            }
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
