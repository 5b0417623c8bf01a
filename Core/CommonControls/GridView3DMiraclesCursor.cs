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
    ///Miraclesの3次元グリッド上でカーソルとアイテムを取り扱うためのクラスです。
    ///</para>
    ///</summary>
    internal class GridView3DMiraclesCursor
        : Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.GridView3DCursor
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
        private GcMvCommonObject m_actualCursor;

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
        ///指定した3次元グリッドを使用して、
        ///GridView3DMiraclesCursorクラスの新しいインスタンスを初期化します。
        ///</para>
        ///</summary>
        ///<param name="view">このオブジェクトを所有する3次元グリッドビュー。</param>
        public GridView3DMiraclesCursor(GridView3D view)
        {
            // The view is kept for Create and for the position math. It must not be null before
            // either is used.
            m_view = view;
        }

        ///<summary>
        ///<para>
        ///このMiraclesオブジェクトだった実体を解放します。
        ///</para>
        ///</summary>
        private void Release()
        {
            // Clearing the field after disposal makes repeated calls do nothing.
            if (m_actualCursor != null)
            {
                m_actualCursor.Dispose();
                m_actualCursor = null;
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
                m_actualCursor.SetPos(ref point);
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
                m_actualCursor.SetSize(ref size);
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
                int visibility = m_actualCursor.GetVisible();

                return MiraclesFunctionWrapper.IsTrue(visibility);
            }
            set
            {
                int visibility = MiraclesFunctionWrapper.ConvertFromBoolean(value);

                m_actualCursor.SetVisible(visibility);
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
                return m_actualCursor;
            }
        }

        ///<summary>
        ///<para>
        ///カーソル枠の位置を示す矩形を表します。
        ///</para>
        ///</summary>
        private Rectangle m_frameRectangle;

        ///<summary>
        ///<para>
        ///カーソル枠の位置を示す矩形を表します。
        ///</para>
        ///</summary>
        public Rectangle FrameRectangle
        {
            get
            {
                return m_frameRectangle;
            }
            set
            {
                m_frameRectangle = value;
            }
        }

        ///<summary>
        ///<para>
        ///カーソル枠の太さをピクセル単位で表します。
        ///</para>
        ///</summary>
        private int m_frameWidth;

        ///<summary>
        ///<para>
        ///カーソル枠の太さをピクセル単位で表します。
        ///</para>
        ///</summary>
        public int FrameWidth
        {
            get
            {
                return m_frameWidth;
            }
            set
            {
                m_frameWidth = value;
            }
        }

        ///<summary>
        ///<para>
        ///カーソル枠の色を表します。
        ///</para>
        ///</summary>
        private Color m_frameColor;

        ///<summary>
        ///<para>
        ///カーソル枠の色を表します。
        ///</para>
        ///</summary>
        public Color FrameColor
        {
            get
            {
                return m_frameColor;
            }
            set
            {
                m_frameColor = value;
            }
        }

        ///<summary>
        ///<para>
        ///このオブジェクトを作成します。
        ///</para>
        ///</summary>
        public void Create()
        {
            // Call this before using Position, Size, Visible or MiraclesObject.
            CreateMiraclesObject();
        }

        ///<summary>
        ///<para>
        ///物理位置の変更に合わせて、3次元上の配置位置を設定し直します。
        ///</para>
        ///</summary>
        ///<param name="e">イベントの情報。</param>
        protected override void OnPhysicalPositionChanged(EventArgs e)
        {
            // Only X and Y follow the grid cell. Z is kept from the current position, where
            // OnTableChanged placed it.
            Point3D position = this.Position;

            System.Drawing.Point physicalPosition = this.PhysicalPosition;

            // The cursor goes to the centre of its cell, and the Y sign is flipped. Example: with
            // an item area of 100x80 and cell (X 2, Y 1), X = 200 + 50 = 250 and Y = -(80 + 40) =
            // -120.
            double positionY = OwnerGridView.ItemAreaSize.Height * physicalPosition.Y;

            double positionX = OwnerGridView.ItemAreaSize.Width * physicalPosition.X;

            Point3D physicalPositionPoint = new Point3D(positionX + OwnerGridView.ItemAreaSize.Width * 0.5,
                -(positionY + OwnerGridView.ItemAreaSize.Height * 0.5), position.Z);

            this.Position = physicalPositionPoint;

            // The base is called after the move, so its handlers see the new position.
            base.OnPhysicalPositionChanged(e);
        }

        ///<summary>
        ///<para>
        ///新しいテーブルを設定したときにオブジェクトのZ軸を改めて設定します。
        ///</para>
        ///</summary>
        protected override void OnTableChanged()
        {
            // Without a table, Z is left unchanged.
            if (this.Table != null)
            {
                Point3D position = Position;
                // The cast assumes the table is a GridView3DMiraclesTable; any other type throws
                // InvalidCastException.
                Point3D tablePosition = ((GridView3DMiraclesTable)(this.Table)).Position;
                // Z is placed half the item distance in front of the table. Example: table Z 10
                // and DistanceToItem 4 give 12.
                position.Z = tablePosition.Z + GridView3DMiraclesTable.DistanceToItem * 0.5;
                Position = position;
            }
        }

        ///<summary>
        ///<para>
        ///カーソルを作成して、シーンに設定します。
        ///</para>
        ///</summary>
        private void CreateMiraclesObject()
        {
            //Miraclesオブジェクトの生成と初期化
            m_actualCursor = new GcMvCommonObject();
            // The last argument is the scene's object count read before AddObject, so the new
            // object gets the next index. Both callbacks are set before AddObject.
            m_actualCursor.Init(
                GridView3D.GcMvControl,		//親コントロールの値
                s_defaultPosition,			//デフォルト位置
                s_defaultSize,				//デフォルトサイズ
                s_defaultVisibility,		//デフォルト表示状態
                this,						//Miraclesオブジェクトへの受け渡し
                OwnerGridView.GcMvScene.GetObjectList().GetCount() //シーンオブジェクト中の項目数
                );
            //callbackの設定  
            //描画の際に行われるコールバック
            m_actualCursor.PrepareDrawCallBackDelegate = new PrepareDrawCallBack(PrepareDrawCallBack);
            //ヒットテスト時のコールバック
            m_actualCursor.HitTestCallBackDelegate = new HitTestCallBack(HitTestCallBack);

            //オブジェクトの登録
            OwnerGridView.GcMvScene.AddObject(m_actualCursor);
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
            Rectangle drawRectangle = callbackArgs.DrawRectangle;

            Rectangle screenRectangle
                = new Rectangle(0, 0, callbackArgs.ScreenSize.Width, callbackArgs.ScreenSize.Height);

            Size3D actualObjectPhysicalSize = Size;

            // The bitmap size comes from Size X and Y truncated to int. A width or height below 1
            // makes the Bitmap constructor throw ArgumentException.
            Bitmap actualCursorBitmap = new Bitmap((int)Size.X,
                (int)actualObjectPhysicalSize.Y,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            Graphics graphics = Graphics.FromImage(actualCursorBitmap);
            Color failClearColor = Color.FromArgb(0, 0, 0, 0);
            // The bitmap is cleared to fully transparent so that only the frame shows over the
            // items.
            graphics.Clear(failClearColor);
            Pen pen = new Pen(FrameColor, FrameWidth);
            using (pen)
            {
                pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Solid;
                // Inset keeps a thick stroke inside FrameRectangle instead of centring it on the
                // edge.
                pen.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
                Rectangle actualFrameRectangle = FrameRectangle;
                // FrameRectangle is in bitmap pixels. Parts that fall outside the bitmap are
                // clipped.
                graphics.DrawRectangle(pen, actualFrameRectangle);
            }
            using (graphics) { }

            //ドローマネージャ
            AbstractDrawManagerCollection collection = new AbstractDrawManagerCollection();
            DrawImageManager drawManagerOfAssetImage = new DrawImageManager();
            drawManagerOfAssetImage.Image = actualCursorBitmap;
            // The whole bitmap is stretched to the draw rectangle. Unlike the separator, there is
            // no screen check, so there is always exactly one entry.
            drawManagerOfAssetImage.DrawRectangle = drawRectangle;
            collection.Add(drawManagerOfAssetImage);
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
