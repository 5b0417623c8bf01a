// Stand-in for the outside Eizoukan library: launchers of the photo applications the program hands
// photos to (print, index print, post card, calendar, photo stickers, screen saver, slide show,
// slide show gadget, photo mail, wallpaper, clock) and of the tool that imports photos from a
// folder. A launcher is installed when its environment variable names an existing program file:
//   WizardEasyPrintLauncher        MEDIASURFING2_WIZARDEASYPRINT
//   WizardIndexPrintLauncher       MEDIASURFING2_WIZARDINDEXPRINT
//   WizardPostCardLauncher         MEDIASURFING2_WIZARDPOSTCARD
//   WizardCalendarLauncher         MEDIASURFING2_WIZARDCALENDAR
//   WizardPhotoSealLauncher        MEDIASURFING2_WIZARDPHOTOSEAL
//   WizardScrnSaverLauncher        MEDIASURFING2_WIZARDSCRNSAVER
//   WizardSlideShowLauncher        MEDIASURFING2_WIZARDSLIDESHOW
//   WizardSlideShowGadgetLauncher  MEDIASURFING2_WIZARDSLIDESHOWGADGET
//   WizardSendMailStillLauncher    MEDIASURFING2_WIZARDSENDMAILSTILL
//   WizardWallPaperLauncher        MEDIASURFING2_WIZARDWALLPAPER
//   WizardClockLauncher            MEDIASURFING2_WIZARDCLOCK
//   AcquireFilesLauncher           MEDIASURFING2_ACQUIREFILES
// A wizard launcher writes the photo paths, one a line in UTF-8, to Files.txt in its
// ArgumentFolder (<temp>/MediaSurfing2/<launcher name>) and starts the program with that file as
// its argument; AcquireFilesLauncher starts its program with the folder to import from.
// CreateStartInfo throws CollaboratorNotInstalledException when the program is not installed and
// SetUpFailedException when the argument file can't be written.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Com.Pelvitia.PC.MediaSurfing.Collaborators.Eizoukan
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

    public abstract class WizardLauncherBase
    {
        private readonly string m_variable;

        internal WizardLauncherBase(string name)
        {
            m_variable = "MEDIASURFING2_" + name.ToUpperInvariant();
            ArgumentFolder = Path.Combine(Path.Combine(Path.GetTempPath(), "MediaSurfing2"), name);
        }

        public bool Installed
        {
            get { return ProgramPath(m_variable) != null; }
        }

        public string ArgumentFolder { get; private set; }

        public ProcessStartInfo CreateStartInfo(IEnumerable<string> paths)
        {
            string program = ProgramPath(m_variable);
            if (program == null)
            {
                throw new CollaboratorNotInstalledException(m_variable + " does not name an existing program.");
            }
            string file = Path.Combine(ArgumentFolder, "Files.txt");
            try
            {
                Directory.CreateDirectory(ArgumentFolder);
                File.WriteAllLines(file, paths, new UTF8Encoding(false));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                throw new SetUpFailedException("Can't write " + file + ".", e);
            }
            return StartInfo(program, file);
        }

        internal static string ProgramPath(string variable)
        {
            string path = Environment.GetEnvironmentVariable(variable);
            return !string.IsNullOrEmpty(path) && File.Exists(path) ? path : null;
        }

        internal static ProcessStartInfo StartInfo(string program, string argument)
        {
            ProcessStartInfo info = new ProcessStartInfo(program, "\"" + argument + "\"");
            info.UseShellExecute = false;
            return info;
        }
    }

    public class WizardEasyPrintLauncher : WizardLauncherBase
    {
        public WizardEasyPrintLauncher() : base("WizardEasyPrint")
        {
        }
    }

    public class WizardIndexPrintLauncher : WizardLauncherBase
    {
        public WizardIndexPrintLauncher() : base("WizardIndexPrint")
        {
        }
    }

    public class WizardPostCardLauncher : WizardLauncherBase
    {
        public WizardPostCardLauncher() : base("WizardPostCard")
        {
        }
    }

    public class WizardCalendarLauncher : WizardLauncherBase
    {
        public WizardCalendarLauncher() : base("WizardCalendar")
        {
        }
    }

    public class WizardPhotoSealLauncher : WizardLauncherBase
    {
        public WizardPhotoSealLauncher() : base("WizardPhotoSeal")
        {
        }
    }

    public class WizardScrnSaverLauncher : WizardLauncherBase
    {
        public WizardScrnSaverLauncher() : base("WizardScrnSaver")
        {
        }
    }

    public class WizardSlideShowLauncher : WizardLauncherBase
    {
        public WizardSlideShowLauncher() : base("WizardSlideShow")
        {
        }
    }

    public class WizardSlideShowGadgetLauncher : WizardLauncherBase
    {
        public WizardSlideShowGadgetLauncher() : base("WizardSlideShowGadget")
        {
        }
    }

    public class WizardSendMailStillLauncher : WizardLauncherBase
    {
        public WizardSendMailStillLauncher() : base("WizardSendMailStill")
        {
        }
    }

    public class WizardWallPaperLauncher : WizardLauncherBase
    {
        public WizardWallPaperLauncher() : base("WizardWallPaper")
        {
        }
    }

    public class WizardClockLauncher : WizardLauncherBase
    {
        public WizardClockLauncher() : base("WizardClock")
        {
        }
    }

    public sealed class AcquireFilesLauncher
    {
        private const string Variable = "MEDIASURFING2_ACQUIREFILES";

        public bool Installed
        {
            get { return WizardLauncherBase.ProgramPath(Variable) != null; }
        }

        public ProcessStartInfo CreateStartInfo(string folder)
        {
            string program = WizardLauncherBase.ProgramPath(Variable);
            if (program == null)
            {
                throw new CollaboratorNotInstalledException(Variable + " does not name an existing program.");
            }
            return WizardLauncherBase.StartInfo(program, folder);
        }
    }
}
