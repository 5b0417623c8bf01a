// Stand-in for the outside MyPhoto library: tells whether the MyPhoto application is installed and
// which folders it saves photos to. Both come from the environment variable
// MEDIASURFING2_MYPHOTOFOLDERS, a list of folders separated by the path separator (':' on Linux,
// ';' on Windows); MyPhoto counts as installed when it names at least one folder.
using System;
using System.Collections.Generic;
using System.IO;

namespace Com.Pelvitia.PC.MediaSurfing.Collaborators.MyPhoto
{
    public sealed class MyPhotoManager
    {
        private const string Variable = "MEDIASURFING2_MYPHOTOFOLDERS";

        public bool Installed
        {
            get { return SaveFolderList.Count > 0; }
        }

        public List<string> SaveFolderList
        {
            get
            {
                List<string> folders = new List<string>();
                string value = Environment.GetEnvironmentVariable(Variable);
                if (value != null)
                {
                    foreach (string folder in value.Split(Path.PathSeparator))
                    {
                        if (folder.Trim().Length > 0)
                        {
                            folders.Add(folder.Trim());
                        }
                    }
                }
                return folders;
            }
        }
    }
}
