/*
 * Gives SettingUserThumbnailCommand its localized strings and icon, which ResourceTypeBase
 * resolves from this type.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    internal sealed class SettingUserThumbnailCommandResources : ResourceTypeBase
    {
        public SettingUserThumbnailCommandResources()
            : base( typeof( SettingUserThumbnailCommandResources ) )
        {
        }
    }
}
