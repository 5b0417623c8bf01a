using Com.Pelvitia.PC.MediaSurfing2.Core;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo
{
    /// <summary>
    /// MediaSurfing2の抽象要素型.
    /// </summary>
    public class TVVideoObject : MediaObjectBase
    {
        #region コンストラクタ.
        /// <summary>
        /// 使用しません.
        /// </summary>
        protected TVVideoObject() { }
        #endregion
    }
}
