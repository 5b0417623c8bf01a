// Stand-in for Microsoft.VisualBasic's FileIO.FileSystem.DeleteFile, whose Mono version deletes the
// file outright even when asked to send it to the recycle bin. Here SendToRecycleBin moves the file
// into the user's trash as the freedesktop.org trash specification lays it out ($XDG_DATA_HOME/Trash,
// else ~/.local/share/Trash): the file under files/ (with a number added to its name when the name
// is taken) and NAME.trashinfo under info/ with its original path and the deletion time;
// DeletePermanently deletes it. No dialog is shown: errors are thrown to the caller.
using System;
using System.IO;

namespace Microsoft.VisualBasic.FileIO
{
    public enum UIOption
    {
        OnlyErrorDialogs = 2,
        AllDialogs = 3,
    }

    public enum RecycleOption
    {
        DeletePermanently = 2,
        SendToRecycleBin = 3,
    }

    public static class FileSystem
    {
        public static void DeleteFile(string file, UIOption showUI, RecycleOption recycle)
        {
            if (recycle == RecycleOption.DeletePermanently)
            {
                File.Delete(file);
                return;
            }
            string dataHome = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            if (string.IsNullOrEmpty(dataHome))
            {
                dataHome = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share");
            }
            string files = Path.Combine(dataHome, "Trash", "files");
            string info = Path.Combine(dataHome, "Trash", "info");
            Directory.CreateDirectory(files);
            Directory.CreateDirectory(info);
            string name = Path.GetFileName(file);
            for (int i = 2; File.Exists(Path.Combine(files, name)) || File.Exists(Path.Combine(info, name + ".trashinfo")); i++)
            {
                name = Path.GetFileNameWithoutExtension(file) + "." + i + Path.GetExtension(file);
            }
            File.WriteAllText(Path.Combine(info, name + ".trashinfo"), "[Trash Info]\nPath=" + Uri.EscapeUriString(Path.GetFullPath(file))
                + "\nDeletionDate=" + DateTime.Now.ToString("yyyy-MM-ddTHH:mm:ss") + "\n");
            File.Move(file, Path.Combine(files, name));
        }
    }
}
