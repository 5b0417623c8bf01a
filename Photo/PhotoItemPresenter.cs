/*
 * Chooses the status icons drawn on photo cells of a 3D grid view. ProvideStatusIcons adds
 * favourite, focus and network icons, in that order, each under its own check. The favourite icon
 * depends on VerifyShowDecoration, which is true only for photo objects whose info is checked.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    using System.Collections.Generic;
    using System.Drawing;

    using Com.Pelvitia.PC.MediaSurfing2.Core;
    using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
    using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

    /// <summary>
    /// 格子に配置された写真アイテムの描画を行うクラスです。
    /// </summary>
    public class PhotoItemPresenter : GridView3DItemPresenter
    {
        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public PhotoItemPresenter()
        {
        }

        /// <summary>
        /// お気に入りアイコン等のステータスを表示するかどうかの判定を行います。
        /// </summary>
        /// <param name="presentArgs">写真アイテム描画に用いる各種パラメータ</param>
        /// <param name="bounds">写真アイテムの描画先前の矩形</param>
        /// <returns>お気に入りアイコン等のステータスを表示する場合はtrue、そうでない場合はfalse</returns>
        protected override bool VerifyShowDecoration(ItemPresentArgs presentArgs, Rectangle bounds)
        {
            // The as-cast yields null for any media object that is not a PhotoObject, and such
            // items never show decoration.
            PhotoObject photoObject = presentArgs.Target.MediaObject as PhotoObject;

            return (photoObject != null) ? photoObject.PhotoInfo.IsCheck : false;
        }

        /// <summary>
        /// ステータスアイコン群を取得します。
        /// </summary>
        /// <param name="presentArgs">写真アイテム描画に用いる各種パラメータ</param>
        /// <param name="bounds">写真アイテムの描画先前の矩形</param>
        /// <returns>ステータスアイコン群</returns>
        protected override List<Bitmap> ProvideStatusIcons(ItemPresentArgs presentArgs, Rectangle bounds)
        {
            // The list starts empty and is returned empty when none of the checks below holds.
            List<Bitmap> stasusIconImages = new List<Bitmap>();

            // Goes through the overridable check, so a subclass that changes VerifyShowDecoration
            // also changes whether the favourite icon appears.
            if (this.VerifyShowDecoration(presentArgs, bounds))
            {
                stasusIconImages.Add(GridView3DItemPresenterResources.GetStatusIconImage(GridView3DItemPresenterResources.StatusType.Favorite));
            }

            // Masking with Pointing isolates that flag: states that combine Pointing with other
            // flags still pass, and states without it mask to zero and fail.
            if ((int)(presentArgs.Target.States & GridView3DItemStates.Pointing) == (int)GridView3DItemStates.Pointing)
            {
                stasusIconImages.Add(GridView3DItemPresenterResources.GetStatusIconImage(GridView3DItemPresenterResources.StatusType.Focus));
            }

            // Any path that FileUtility does not report as local gets the network icon.
            if (!FileUtility.IsLocal(presentArgs.Target.MediaObject.PathText))
            {
                stasusIconImages.Add(GridView3DItemPresenterResources.GetStatusIconImage(GridView3DItemPresenterResources.StatusType.Network));
            }

            return stasusIconImages;
        }
    }
}
