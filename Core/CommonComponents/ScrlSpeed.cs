namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    using Microsoft.Win32;
    using System.Security;

    /// <summary>
    /// スクロールスピードストラクト
    /// </summary>
    public enum ScrlSpeed
    {
        /// <summary>メディアサーフィン1.1と同じ速さ</summary>
        Slow = 0,
        /// <summary>Macと同等</summary>
        Standard = 1,
        /// <summary>速め</summary>
        Fast = 2
    }
}
