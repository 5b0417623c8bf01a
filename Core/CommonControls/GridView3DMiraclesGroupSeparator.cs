using System;
using System.Drawing;
using System.Windows;
using System.Windows.Media.Media3D;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.Miracles;
using PointF = System.Drawing.PointF;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    ///<summary>
    ///<para>
    ///Miraclesの3次元グリッド上で空行を示すオブジェクトを取り扱うためのクラスです。
    ///</para>
    ///</summary>
    internal class GridView3DMiraclesGroupSeparator
        : Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.GridView3DGroupSeparator
        , IDisposable
    {
        ///<summary>
        ///<para>
        ///このオブジェクトを所有する3次元グリッドビューです。
        ///</para>
        ///</summary>
        private GridView3D m_view;

        ///<summary>
        ///<para>
        ///このオブジェクトを表示する、Miracles API上の操作対象オブジェクトです。
        ///</para>
        ///</summary>
        private GcMvCommonObject m_actualSeparator;

        ///<summary>
        ///<para>
        ///Miraclesオブジェクト生成時の初期位置です。
        ///</para>
        ///</summary>
        private static readonly GcMv3DPoint s_defaultPosition = new GcMv3DPoint(0, 0, 0);

        ///<summary>
        ///<para>
        ///Miraclesオブジェクト生成時の初期配置用の矩形幅です。
        ///</para>
        ///</summary>
        private static readonly GcMvSize3D s_defaultSize = new GcMvSize3D(0, 0);

        ///<summary>
        ///<para>
        ///Miraclesオブジェクト生成時の初期表示有無です。
        ///</para>
        ///</summary>
        private static readonly bool s_defaultVisibility = true;

        ///<summary>
        ///<para>
        ///指定した3次元グリッドと表示コンテンツプレゼンタを使用して、
        ///GridView3DMiraclesGroupSeparatorクラスの新しいインスタンスを初期化します。
        ///</para>
        ///</summary>
        ///<param name="view">このオブジェクトを所有する3次元グリッドビュー。</param>
        ///<param name="presenter">このオブジェクトの表示内容を決定する表示コンテンツプレゼンタ。</param>
        public GridView3DMiraclesGroupSeparator(GridView3D view, Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.IGridView3DGroupSeparatorPresenter presenter)
            : base(presenter)
        {
            // The view is kept for Create, which reads its scene. It must not be null before
            // Create is called.
            m_view = view;
        }

        ///<summary>
        ///<para>
        ///このMiraclesオブジェクトだった実体を解放します。
        ///</para>
        ///</summary>
        private void Release()
        {
            // Clearing the field after disposal makes repeated calls do nothing, so Dispose can
            // run more than once.
            if (m_actualSeparator != null)
            {
                m_actualSeparator.Dispose();
                m_actualSeparator = null;
            }
        }

        ///<summary>
        ///<para>
        ///このオブジェクトを所有する3次元グリッドビューを取得します。
        ///このプロパティには初期化時に値が設定され、それ以降のプロパティの変更はできません。
        ///</para>
        ///</summary>
        ///<value>このオブジェクトを所有する3次元グリッドビュー。</value>
        public GridView3D OwnerGridView
        {
            get
            {
                return m_view;
            }
        }

        ///<summary>
        ///<para>
        ///この3次元オブジェクトの3次元上の配置位置を取得または設定します。
        ///座標軸は、X軸が左が正で右が負とします。
        ///Y軸が下が正で上が負とします。Z軸が手前が正で奥が負とします。
        ///この値の初期値は(0, 0, 0)です。
        ///</para>
        ///</summary>
        ///<value>
        ///<para>この3次元オブジェクトの3次元上の配置位置。</para>
        ///</value>
        public override System.Windows.Media.Media3D.Point3D Position
        {
            set
            {
                GcMv3DPoint point = MiraclesHelper.ConvertToGcMv3DPoint(value);
                // Position, Size and Visible act directly on the library object. They throw
                // NullReferenceException before Create has run or after Release.
                m_actualSeparator.SetPos(ref point);
                base.Position = value;
            }
        }

        ///<summary>
        ///<para>
        ///このオブジェクトの3次元上のサイズを取得または設定します。
        ///X,Yの各プロパティには、このオブジェクトの幅と高さを入力します。
        ///Zには0を入力します。
        ///正の値を入力した場合、指定単位のサイズで拡大します。
        ///0を入力した場合、画像幅×サイズ倍率のサイズで表示します。
        ///負の値を入力した場合、縦横比を固定したまま、
        ///指定単位のサイズにデフォルトの表示矩形に収まる範囲で縮小して表示します。
        ///ただし、小さすぎて表示できない場合は非表示となります。
        ///この値の初期値は(0, 0, 0)です。
        ///</para>
        ///</summary>
        ///<value>
        ///<para>このオブジェクトのサイズ。</para>
        ///</value>
        public override System.Windows.Media.Media3D.Size3D Size
        {
            set
            {
                GcMvSize3D size = MiraclesHelper.ConvertToGcMvSize3D(value);
                m_actualSeparator.SetSize(ref size);
                base.Size = value;
            }
        }

        ///<summary>
        ///<para>
        ///このオブジェクトがユーザーに表示されている状態かどうかを取得または設定します。
        ///true を指定した場合に、ユーザーに表示されている状態になります。
        ///false を指定した場合に、ユーザーに表示されていない状態になります。
        ///この値の初期値は true です。
        ///</para>
        ///</summary>
        ///<value>
        ///<para>
        ///このオブジェクトがユーザーに表示されている状態かどうかを示す値。
        ///true はオブジェクトがユーザーに表示されている状態を示します。
        ///false はオブジェクトがユーザーに表示されていない状態を示します。
        ///</para>
        ///</value>
        public bool Visible
        {
            get
            {
                int visibility = m_actualSeparator.GetVisible();

                return MiraclesFunctionWrapper.IsTrue(visibility);
            }
            set
            {
                int visibility = MiraclesFunctionWrapper.ConvertFromBoolean(value);

                m_actualSeparator.SetVisible(visibility);
            }
        }

        ///<summary>
        ///<para>
        ///このオブジェクトが持つMiraclesオブジェクトを取得します。
        ///</para>
        ///</summary>
        public GcMvCommonObject MiraclesObject
        {
            get
            {
                return m_actualSeparator;
            }
        }

        ///<summary>
        ///<para>
        ///このオブジェクトを作成します。
        ///</para>
        ///</summary>
        public void Create()
        {
            // Call this before using Position, Size, Visible or MiraclesObject, since they need
            // the object it creates.
            CreateMiraclesObject();
        }

        ///<summary>
        ///<para>
        ///空行を示すオブジェクトを作成して、シーンに設定します。
        ///</para>
        ///</summary>
        private void CreateMiraclesObject()
        {
            //Miraclesオブジェクトの生成と初期化
            m_actualSeparator = new GcMvCommonObject();
            // The last argument is the scene's object count read before AddObject. The new object
            // therefore gets the next index, and the count does not include itself.
            m_actualSeparator.Init(
                GridView3D.GcMvControl,		//親コントロールの値
                s_defaultPosition,			//デフォルト位置
                s_defaultSize,				//デフォルトサイズ
                s_defaultVisibility,		//デフォルト表示状態
                this,						//Miraclesオブジェクトへの受け渡し
                OwnerGridView.GcMvScene.GetObjectList().GetCount() //シーンオブジェクト中の項目数
                );
            //callbackの設定  
            //描画の際に行われるコールバック
            m_actualSeparator.PrepareDrawCallBackDelegate = new PrepareDrawCallBack(PrepareDrawCallBack);
            //ヒットテスト時のコールバック
            m_actualSeparator.HitTestCallBackDelegate = new HitTestCallBack(HitTestCallBack);

            //オブジェクトの登録
            OwnerGridView.GcMvScene.AddObject(m_actualSeparator);
        }

        ///<summary>
        ///<para>
        ///3次元オブジェクトの描画を行う際に、呼び出される関数です。
        ///GcMvCommonObjectのPrepareDrawCallBackDelegateとして設定してください。
        ///</para>
        ///<para>
        ///Miraclesが3次元オブジェクトの描画を行う際に、呼び出します。
        ///画像ハンドルと描画画像をあらかじめDrawManagerに登録しておき、
        ///戻り値として返します。
        ///基本的には、引数の指定を変更しないでください。
        ///引数callbackArgsはリファレンスボードを参照してください。
        ///戻り値はGcMvPrepareDrawCallBackReturnClassを継承したクラスの
        ///インスタンスを返してください。
        ///</para>
        ///<para>
        ///3次元オブジェクトにあたり判定を持たせるには、
        ///HitTestCallBackDelegateを値を設定します。
        ///あたり判定用の画像データがある場合は、
        ///PrepareDrawCallBackDelegateを値を設定します。
        ///</para>
        ///</summary>
        ///<param name="callbackArgs">
        ///<para>PrepareDrawCallBackに渡される引数。</para>
        ///<para>objectLocalPosition 3次元オブジェクト上の指定座標。指定なしは0/0/0</para>
        ///<para>forHitTest ヒットテストを行うかどうか、行うならValidを入れる。</para>
        ///<para>drawRect 描画用の矩形。</para>
        ///</param>
        ///<returns>
        ///3次元オブジェクトの描画に、登録する画像等の情報。
        ///</returns>
        private AbstractDrawManagerCollection PrepareDrawCallBack(PrepareDrawCallBackArgs callbackArgs)
        {
            AbstractDrawManagerCollection collection = new AbstractDrawManagerCollection();

            Rectangle drawRectangle = callbackArgs.DrawRectangle;
            Rectangle screenRectangle = new Rectangle(0, 0, callbackArgs.ScreenSize.Width, callbackArgs.ScreenSize.Height);
            // Each piece's height is scaled to the draw width while keeping its image's aspect
            // ratio. Example: draw width 200 and a 100x20 image give a height of 40. An image
            // width of 0 throws DivideByZeroException.
            int heightOfMiddle = drawRectangle.Width * Presenter.ImageMiddle.Height / Presenter.ImageMiddle.Width;
            int heightOfBottom = drawRectangle.Width * Presenter.ImageBottom.Height / Presenter.ImageBottom.Width;
            int heightOfTop = drawRectangle.Width * Presenter.ImageTop.Height / Presenter.ImageTop.Width;

            Rectangle rectOfTop = new Rectangle(drawRectangle.Left, drawRectangle.Top, drawRectangle.Width, heightOfTop);

            Rectangle rectOfMiddle = new Rectangle(drawRectangle.Left, rectOfTop.Bottom, drawRectangle.Width, heightOfMiddle);

            // The bottom piece is anchored to the bottom edge of the draw rectangle.
            Rectangle rectOfBottom = new Rectangle(drawRectangle.Left, drawRectangle.Bottom - heightOfBottom, drawRectangle.Width, heightOfBottom);
            // When the top and middle pieces already reach past the bottom piece's start, the
            // bottom piece is pushed down. It can then extend beyond the draw rectangle.
            if (rectOfBottom.Top < rectOfMiddle.Bottom)
            {
                rectOfBottom.Y = rectOfMiddle.Bottom;
            }

            // The middle piece stretches to fill the gap. Example: a draw rectangle from 0 to 300
            // with top 40 and bottom 30 gives a middle piece from 40 to 270, height 230. When the
            // bottom piece was pushed down, the middle keeps its scaled height.
            rectOfMiddle.Height = rectOfBottom.Top - rectOfTop.Bottom;

            //ドローマネージャ
            if (screenRectangle.IntersectsWith(rectOfTop))
            {

                // Each piece is added only if it overlaps the screen, so pieces off screen cost no
                // drawing.
                DrawImageManager drawManagerOfTop = new DrawImageManager();
                drawManagerOfTop.Image = (Bitmap)Presenter.ImageTop;
                drawManagerOfTop.DrawRectangle = rectOfTop;
                collection.Add(drawManagerOfTop);
            }
            if (screenRectangle.IntersectsWith(rectOfMiddle))
            {
                DrawImageManager drawManagerOfMiddle = new DrawImageManager();
                drawManagerOfMiddle.Image = (Bitmap)Presenter.ImageMiddle;
                drawManagerOfMiddle.DrawRectangle = rectOfMiddle;
                collection.Add(drawManagerOfMiddle);
            }
            if (screenRectangle.IntersectsWith(rectOfBottom))
            {
                DrawImageManager drawManagerOfBottom = new DrawImageManager();
                drawManagerOfBottom.Image = (Bitmap)Presenter.ImageBottom;
                drawManagerOfBottom.DrawRectangle = rectOfBottom;
                collection.Add(drawManagerOfBottom);
            }
            // The collection is empty when all three pieces lie off screen.
            return collection;
        }


        ///<summary>
        ///<para>
        ///3次元オブジェクトのあたり判定の処理を行う際に、
        ///呼び出されるコールバック用の関数です。
        ///GcMvCommonObjectのHitTestCallBackDelegateとして設定してください。
        ///</para>
        ///<para>
        ///Miraclesが3次元オブジェクトのあたり判定を行う際に、
        ///呼び出します。
        ///あたり判定を行い、主にそのイベントにあたり判定の情報を
        ///一時的に代入してもらうために使います。
        ///</para>
        ///<para>
        ///あたり判定は画像データの代わりに単純な四角のあたり判定として
        ///行われます。そのため、 PrepareDrawCallBackを作成いただいた
        ///3次元オブジェクトには、 HitTestCallBackを設定する必要はありません。
        ///</para>
        ///<para>
        ///戻り値はtrueかfalseのどちらかで問題が起こった場合、
        ///残念ながら、処理が継続できなくなるので、気にしないで、
        ///単純にあたり判定を処理を行う場合には、trueを返すようにしてください。
        ///</para>
        ///<para>
        ///3次元オブジェクトにあたり判定を持たせるには、
        ///HitTestCallBackDelegateを値を設定します。
        ///あたり判定用の画像データがある場合は、
        ///PrepareDrawCallBackDelegateを値を設定します。
        ///</para>
        ///</summary>
        ///<param name="callbackArgs">
        ///<para>HitTestCallBackに渡される引数。</para>
        ///<para>objectLocalPosition 3次元オブジェクト上の指定座標。指定なしは0/0/0</para>
        ///<para>forHitTest ヒットテストを行うかどうか、行うならValidを入れる。</para>
        ///<para>drawRect 描画用の矩形。</para>
        ///</param>
        ///<returns>
        ///<para>
        ///true 処理を呼び出しを継続する。
        ///false エラー発生
        ///</para>
        ///</returns>
        private bool HitTestCallBack(HitTestCallBackArgs callbackArgs)
        {
            return false;
        }

        ///<summary>
        ///オブジェクトによって使用されていたすべてのリソースを解放します。
        ///</summary>
        ///<param name="disposing">
        ///マネージ リソースを破棄する場合は true を指定し、
        ///破棄しない場合は false を指定します。
        ///</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                //ここで実際の解放処理を行います。
                Release();
            }
        }

        ///<summary>
        ///派生クラスによって実装された場合、
        ///管理対象および非管理対象のアンマネージ リソースを解放するか、
        ///またはリセットするアプリケーション定義のタスクを実行します。
        ///</summary>
        public sealed override void Dispose()
        {
            // Releases the library object, then skips finalization because nothing remains to
            // free.
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
