/*
 * Declares the points at which a thumbnail view reference is found, a callback that builds grid
 * contents from its arguments, and a two-valued reload target.
 */
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// 参照が見つかるタイミング
    /// </summary>
    public enum FindViewType
    {
        /// <summary>
        /// Members take the numbers 0 to 6 in declaration order, so reordering them changes any
        /// values stored or cast as integers.
        /// </summary>
        DateListView,
        DateTimeView,
        DateHourView,
        EventView,
        SmileFaceView,
        TemporaryPersonView,
        PersonView
    }

    /// <summary>
    /// サムネビュー参照デリゲート
    /// </summary>
    /// <param name="arg">参照のタイミングによりグリッドを生成する際に必要な情報</param>
    /// <returns>グリッドの内容</returns>
    public delegate GridView3DContents FindViewCallback(FindViewCallbackArgs arg);

    public enum ReloadTarget
    {
        Old,
        New
    }
}
