/*
 * Decides whether a path lies on the local disk by parsing it as a Uri and rejecting UNC network
 * paths.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    using System;

    /// <summary>
    /// ファイルおよびフォルダを操作するための更新機能を公開します。
    /// </summary>
    public static class FileUtility
    {
        /// <summary>
        /// ローカルディスク上のパスかどうかを判定します
        /// </summary>
        /// <returns>ローカルディスク上のパスである場合は true。そうでない場合は false。</returns>
        public static bool IsLocal( string path )
        {
            if ( string.IsNullOrEmpty( path ) == true )
            {
                return false;
            }

            Uri f_uri = new Uri(path);

            // For example, C:\a.jpg counts as local, while \\host\share\a.jpg is UNC and yields
            // false.
            if (false == f_uri.IsUnc)
            {
                return true;
            }

            return false;
        }
    }
}
