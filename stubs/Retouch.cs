// Stand-in for the outside photo retouch library: the launcher of the photo editing application.
// It is installed when the environment variable MEDIASURFING2_RETOUCH names an existing program
// file. CreateStartInfo writes the photo paths, one a line in UTF-8, to ArgumentFile
// (<temp>/MediaSurfing2/Retouch/Files.txt) and starts the program with that file as its argument;
// it throws CollaboratorNotInstalledException when the program is not installed and
// SetUpFailedException when the file can't be written.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Com.Pelvitia.PC.MediaSurfing.Collaborators.Retouch
{
    public class CollaboratorNotInstalledException : InvalidOperationException
    {
        public CollaboratorNotInstalledException(string message) : base(message)
        {
        }
    }

    public class SetUpFailedException : Exception
    {
        public SetUpFailedException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public sealed class Launcher
    {
        private const string Variable = "MEDIASURFING2_RETOUCH";

        public Launcher()
        {
            ArgumentFile = Path.Combine(Path.Combine(Path.Combine(Path.GetTempPath(), "MediaSurfing2"), "Retouch"), "Files.txt");
        }

        public bool Installed
        {
            get { return ProgramPath() != null; }
        }

        public string ArgumentFile { get; private set; }

        public ProcessStartInfo CreateStartInfo(IEnumerable<string> paths)
        {
            string program = ProgramPath();
            if (program == null)
            {
                throw new CollaboratorNotInstalledException(Variable + " does not name an existing program.");
            }
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(ArgumentFile));
                File.WriteAllLines(ArgumentFile, paths, new UTF8Encoding(false));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new SetUpFailedException("Can't write " + ArgumentFile + ".", e);
            }
            ProcessStartInfo info = new ProcessStartInfo(program, "\"" + ArgumentFile + "\"");
            info.UseShellExecute = false;
            return info;
        }

        private static string ProgramPath()
        {
            string path = Environment.GetEnvironmentVariable(Variable);
            return !string.IsNullOrEmpty(path) && File.Exists(path) ? path : null;
        }
    }
}
