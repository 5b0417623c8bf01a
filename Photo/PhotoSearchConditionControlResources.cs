namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    using Com.Pelvitia.PC.MediaSurfing2.Core;

    /// <summary>
    /// 前条件入力コントロールのリソースを提供します。
    /// </summary>
    /// <remarks>
    /// このクラスは静的リソースアクセス機能を実現するための基礎となるクラスです。使用方法は子クラスのコンストラクタを参照してください。
    /// </remarks>
    internal sealed class PhotoSearchConditionControlResources : ResourceTypeBase
    {
        /// <summary>
        /// 前条件入力ビューの型を指定して<see cref="PhotoSearchConditionControlResources"/>を初期化します。
        /// </summary>
        public PhotoSearchConditionControlResources()
            : base(typeof(PhotoSearchConditionControlResources))
        {
        }
    }
}
