/*
 * Enumerates four refresh scopes, with All as the default zero value.
 */
using Com.Pelvitia.PC.MediaSurfing2.Core;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    public enum RefreshTarget
    {
        All,
        NewFoldersAndUpdateFiles,
        UpdateFolder,
        All_CantCancel,
    }
}
