// Stand-in for the outside muvee library: the module that makes a movie project (.mvnx) of photos
// and starts the muvee application on it. It is installed, and MV_LoadLibrary succeeds, when the
// environment variable MEDIASURFING2_MUVEE names an existing program file. MV_AddImageFile
// collects photos; MV_Launch writes their paths, one a line in UTF-8, to
// <temp>/MediaSurfing2/Muvee/Project.mvnx and starts the program with that file as its argument.
// MV_Launch returns 0 when the program started, -100 when the project file can't be written and -1
// when the module isn't loaded or the program can't be started.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Com.Pelvitia.PC.MediaSurfing.Collaborators.Muvee
{
    public sealed class Launcher : IDisposable
    {
        private const string Variable = "MEDIASURFING2_MUVEE";

        private readonly List<string> m_files = new List<string>();
        private string m_program;

        public bool Installed
        {
            get { return ProgramPath() != null; }
        }

        public bool MV_LoadLibrary()
        {
            m_files.Clear();
            m_program = ProgramPath();
            return m_program != null;
        }

        public void MV_AddImageFile(string path)
        {
            m_files.Add(path);
        }

        public int MV_Launch()
        {
            if (m_program == null)
            {
                return -1;
            }
            string project = Path.Combine(Path.Combine(Path.Combine(Path.GetTempPath(), "MediaSurfing2"), "Muvee"), "Project.mvnx");
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(project));
                File.WriteAllLines(project, m_files, new UTF8Encoding(false));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return -100;
            }
            ProcessStartInfo info = new ProcessStartInfo(m_program, "\"" + project + "\"");
            info.UseShellExecute = false;
            try
            {
                using (Process.Start(info))
                {
                }
            }
            catch (Exception e) when (e is Win32Exception || e is InvalidOperationException)
            {
                return -1;
            }
            return 0;
        }

        public void MV_FreeLibrary()
        {
            m_files.Clear();
            m_program = null;
        }

        public void Dispose()
        {
            MV_FreeLibrary();
        }

        private static string ProgramPath()
        {
            string path = Environment.GetEnvironmentVariable(Variable);
            return !string.IsNullOrEmpty(path) && File.Exists(path) ? path : null;
        }
    }
}
