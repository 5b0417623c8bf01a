/*
 * Exception whose only data is the name of the missing configuration entry, passed as its message.
 */
using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// インストーラが書くべき設定の値が見つからないことを表す例外
    /// </summary>
    [Serializable]
    public class ConfigurationNotFoundException : Exception
    {
        public ConfigurationNotFoundException(string entryName)
            : base(entryName)
        {
        }
    }
}
