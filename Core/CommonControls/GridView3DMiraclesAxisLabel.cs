using System.Windows;
using System.Windows.Media.Media3D;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.Miracles;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    ///<summary>
    ///<para>
    ///Miraclesの3次元グリッド上で軸ラベルを取り扱うためのクラスです。
    ///</para>
    ///</summary>
    internal class GridView3DMiraclesAxisLabel : Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.GridView3DAxisLabel
    {
        ///<summary>
        ///<para>
        ///指定した表示コンテンツプレゼンタを使用して、
        ///GridView3DMiraclesAxisLabelクラスの新しいインスタンスを初期化します。
        ///</para>
        ///</summary>
        ///<param name="presenter">軸ラベルの表示内容を決定する表示コンテンツプレゼンタ。</param>
        public GridView3DMiraclesAxisLabel(Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.IGridView3DAxisLabelPresenter presenter)
            : base(presenter)
        {
        }
        ///<summary>
        ///<para>
        ///軸ラベルの表示コンテンツを表示します。
        ///</para>
        ///</summary>
        ///<param name="presentArgs">
        ///表示コンテンツ表示のイベントにかかわる情報。
        ///</param>
        public void PresentX(AxisLabelPresentArgs presentArgs)
        {
            // This class keeps no drawing state. What the X and Y axis labels show is decided
            // entirely by the presenter given to the base constructor; these methods only route
            // the call to it.
            Presenter.PresentX(presentArgs);
        }
        ///<summary>
        ///<para>
        ///軸ラベルの表示コンテンツを表示します。
        ///</para>
        ///</summary>
        ///<param name="presentArgs">
        ///表示コンテンツ表示のイベントにかかわる情報。
        ///</param>
        public void PresentY(AxisLabelPresentArgs presentArgs)
        {
            Presenter.PresentY(presentArgs);
        }
    }
}
