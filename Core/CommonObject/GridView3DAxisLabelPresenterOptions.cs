namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    using System;

    /// <summary>
    /// GridView3DAxisLabelPresenter に適用するオプションを表します。
    /// </summary>
    [Flags]
    public enum GridView3DAxisLabelPresenterOptions
    {
        /// <summary>
        /// なにもオプションを指定しません。
        /// </summary>
        None            = 0,

        /// <summary>
        /// テキストを表示します。
        /// </summary>
        PresentText     = ( 1 << 0 ),

        /// <summary>
        /// 背景を表示します。
        /// </summary>
        PresentBackground= ( 1 << 1 ),

        /// <summary>
        /// テキストと背景の両方を表示します。
        /// </summary>
        PresentAll       = (PresentText | PresentBackground),
    }
}
