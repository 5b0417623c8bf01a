/*
 * Loads the three group-separator images (top, middle, bottom) for GridView3D from resources and
 * exposes them through overridable properties. The private resource subclass exists only to give
 * the base resource loader its own type. A short-lived instance of it is opened, read and disposed
 * in both the constructor and ChangeSkin, while the loaded bitmaps stay in the fields.
 */
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    /// <summary>
    /// グループ分けセパレータのリソースを読みだすため、分けて実装
    /// </summary>
    sealed internal class GridView3DGroupSeparatorPresenterResources : ResourceTypeBase
    {
        /// <summary>
        /// Passes its own type to the base loader, so the separator resources are read through this
        /// type.
        /// </summary>
        public GridView3DGroupSeparatorPresenterResources() : base(typeof(GridView3DGroupSeparatorPresenterResources), true) { }
    }

    /// <summary>
    /// グループ分けセパレータのリソース管理クラス
    /// </summary>
    /// <remarks>
    /// リソースを読み込んで、GridView3Dエレメントに渡す役割。
    /// </remarks>
    public class GridView3DGroupSeparatorPresenter : IGridView3DGroupSeparatorPresenter
    {
        private Bitmap m_separatorImageTop;
        private Bitmap m_separatorImageMiddle;
        private Bitmap m_separatorImageBottom;

        public GridView3DGroupSeparatorPresenter()
        {
            // The resource object is disposed right after loading, but the bitmaps taken from it
            // are kept.
            using (GridView3DGroupSeparatorPresenterResources r = new GridView3DGroupSeparatorPresenterResources())
            {
                m_separatorImageTop = (Bitmap)r.GetObject("3dv-csept");
                m_separatorImageMiddle = (Bitmap)r.GetObject("3dv-csepm");
                m_separatorImageBottom = (Bitmap)r.GetObject("3dv-csepb");
            }
        }
        //パブリック変数
        public virtual Bitmap ImageTop {
            // Returns the held bitmap itself, so every caller shares one instance.
            get { return m_separatorImageTop;  }
        } 
        public virtual Bitmap ImageMiddle {
            get { return m_separatorImageMiddle; }
        } 
        public virtual Bitmap ImageBottom
        {
            get { return m_separatorImageBottom; }
        } 

        /// <summary>
        /// スキンが更新したときの処理を行う
        /// </summary>
        public virtual void ChangeSkin()
        {
            // Reloads the same three keys with a new resource object and replaces the field
            // references, so later property reads return the new images.
            using (GridView3DGroupSeparatorPresenterResources r = new GridView3DGroupSeparatorPresenterResources())
            {
                m_separatorImageTop = (Bitmap)r.GetObject("3dv-csept");
                m_separatorImageMiddle = (Bitmap)r.GetObject("3dv-csepm");
                m_separatorImageBottom = (Bitmap)r.GetObject("3dv-csepb");
            }
        }
    }
}
