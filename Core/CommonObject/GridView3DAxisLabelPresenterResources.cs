/*
 * Builds the background bitmaps and colors for the X-axis and Y-axis labels of GridView3D from
 * resources, for bounds of any size. Each axis background has two end images scaled to the bounds'
 * cross dimension, with a middle image tiled between them. GetXTextBounds and GetYTextBounds find
 * the area between the ends. GetXBackground and GetYBackground reuse that area to place the tiles.
 * Every image, the brush and the resource object are loaded once in the constructor and kept until
 * Dispose releases them through Clear, after which the bounds and background methods must not be
 * called.
 */
using System;
using System.Text;
using System.Resources;
using System.Globalization;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    /// <summary>
    /// GridView3DのX軸ラベルとY軸ラベルの背景イメージやテキスト色を定義するクラス
    /// </summary>
    internal class GridView3DAxisLabelPresenterResources : IDisposable
    {
        //リソースからロードした背景イメージ等を保持します
        private ResourceTypeBase m_resources;
        /// <summary>
        /// The end images and tiled middle of the horizontal X background; the three Y fields below
        /// play the same roles vertically.
        /// </summary>
        private Bitmap m_xLeft;
        private Bitmap m_xMiddle;
        private Bitmap m_xRight;
        private Bitmap m_yTop;
        private Bitmap m_yMiddle;
        private Bitmap m_yBottom;
        private SolidBrush m_backgroundBrush;
        private Color m_textColor;

        public GridView3DAxisLabelPresenterResources()
        {
            m_resources = new ResourceTypeBase(typeof(GridView3DAxisLabelPresenterResources), true);

            m_xLeft = (Bitmap)m_resources.GetObject("XBackgroundLeft");
            m_xMiddle = (Bitmap)m_resources.GetObject("XBackgroundMiddle");
            m_xRight = (Bitmap)m_resources.GetObject("XBackgroundRight");
            m_yTop = (Bitmap)m_resources.GetObject("YBackgroundTop32");
            m_yMiddle = (Bitmap)m_resources.GetObject("YBackgroundMiddle32");
            m_yBottom = (Bitmap)m_resources.GetObject("YBackgroundBottom32");

            // The resource string is parsed as hex and read as alpha, red, green, blue, so a
            // six-digit value gives alpha 0 and a non-hex string throws FormatException from the
            // constructor.
            Color backgroundColor = Color.FromArgb(Int32.Parse(m_resources.GetString("BackgroundColor"), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            m_backgroundBrush = new SolidBrush(backgroundColor);

            Color txtColor = Color.FromArgb(Int32.Parse(m_resources.GetString("TextColor"), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
            m_textColor = txtColor;
        }

        /// <summary>
        /// 保持しているオブジェクトを解放する
        /// </summary>
        private void Clear()
        {
            // Each field is set to null after disposal, so a second call skips objects it has
            // already released.
            if (m_resources != null)
            {
                m_resources.Dispose();
            }
            m_resources = null;

            if (m_xLeft != null)
            {
                m_xLeft.Dispose();
            }
            m_xLeft = null;

            if (m_xMiddle != null)
            {
                m_xMiddle.Dispose();
            }
            m_xMiddle = null;

            if (m_xRight != null)
            {
                m_xRight.Dispose();
            }
            m_xRight = null;

            if (m_yTop != null)
            {
                m_yTop.Dispose();
            }
            m_yTop = null;

            if (m_yMiddle != null)
            {
                m_yMiddle.Dispose();
            }
            m_yMiddle = null;

            if (m_yBottom != null)
            {
                m_yBottom.Dispose();
            }
            m_yBottom = null;

            if (m_backgroundBrush != null)
            {
                m_backgroundBrush.Dispose();
            }
            m_backgroundBrush = null;
        }


        /// <summary>
        /// X軸ラベルのテキスト描画領域を計算する
        /// </summary>
        /// <remarks>背景の左側と右側の幅は対象領域の高さに合わせて拡大されるので、テキスト描画領域は固定ではない(文字を描く領域が存在しない場合がある)</remarks>
        public RectangleF GetXTextBounds(RectangleF bounds)
        {
            //対象領域の高さから計算して実際の左側背景画像の幅と比較して描画できなく場合は切り詰める
            float scale = bounds.Height / m_xLeft.Height;
            //拡大した左側背景画像の幅
            float xleftWidth = m_xLeft.Width * scale;
            //拡大した右側背景画像の幅
            float xrightWidth = m_xRight.Width * scale;

            // For example, with a bounds height of 32 and a left image 16 high and 10 wide, scale
            // is 2 and the left end takes 20; with a 10-wide right end and a width of 100 the text
            // area starts at Left+20 and is 60 wide, and it becomes zero or negative when the
            // scaled ends fill the bounds.
            RectangleF textBounds = new RectangleF(bounds.Left + xleftWidth, bounds.Top, bounds.Width - xleftWidth - xrightWidth, bounds.Height);
            return textBounds;
        }

        /// <summary>
        /// X軸ラベルの背景画像を取得する
        /// </summary>
        public Bitmap GetXBackground(RectangleF bounds)
        {
            //文字描画領域を取得
            RectangleF textBounds = GetXTextBounds(bounds);

            //背景イメージの左側と右側
            RectangleF leftBounds = RectangleF.FromLTRB(bounds.Left, bounds.Top, textBounds.Left + 1, bounds.Bottom);
            // Each end rectangle reaches one pixel into the text area, so it overlaps the first
            // and last middle tile.
            RectangleF rightBounds = RectangleF.FromLTRB(textBounds.Right - 1, bounds.Top, bounds.Right, bounds.Bottom);

            // The canvas size drops the fractional part of bounds, and the translation below maps
            // bounds.Left and bounds.Top to the canvas origin, so callers keep passing coordinates
            // in their own space.
            Bitmap canvas = new Bitmap((int)bounds.Width, (int)bounds.Height);
            using (Graphics g = Graphics.FromImage(canvas))
            {
                g.TranslateTransform(-bounds.Left, -bounds.Top);
                g.DrawImage(m_xLeft, leftBounds); //左側

                //真ん中の描画開始位置のインデックスを取得します
                int middleStartIndex = (int)textBounds.Left;

                //真ん中の背景イメージが足りなければ同じ描画を繰り返します
                if (middleStartIndex < textBounds.Right)
                {
                    do
                    {
                        // Tiles are laid at the middle image's own width from the truncated text
                        // left edge and stretched to the text height.
                        Rectangle middleBounds = new Rectangle(middleStartIndex, (int)textBounds.Top, m_xMiddle.Width, (int)textBounds.Height);
                        float middleEndIndex = m_xMiddle.Width + middleStartIndex;
                        // The tile that reaches the right end is narrowed. Example: text from 20
                        // to 80, right end at 79, tile width 16; the tile at 68 would end at 84,
                        // so it loses 5 and is drawn 11 wide (scaled, not cropped). The next start
                        // of 84 ends the loop.
                        if (middleEndIndex >= rightBounds.X)
                        {
                            //右側の描画が被る時は切り詰めます
                            float middleCutWidth = m_xMiddle.Width + middleStartIndex;
                            int cutValue = (int)(middleCutWidth - rightBounds.X);
                            middleBounds.Width = middleBounds.Width - cutValue;
                        }
                        g.DrawImage(m_xMiddle, middleBounds);
                        middleStartIndex = m_xMiddle.Width + middleStartIndex;
                    } while (middleStartIndex < textBounds.Right);
                }
                g.DrawImage(m_xRight, rightBounds); //右側
            }
            return canvas;
        }


        /// <summary>
        /// Y軸ラベルのテキスト描画領域を取得する
        /// </summary>
        public RectangleF GetYTextBounds(RectangleF bounds)
        {
            //対象領域の幅から計算して実際の上側背景画像の高さと比較して描画できなく場合は切り詰める
            float scale = bounds.Width / m_yTop.Width;
            //拡大した上側背景画像の高さ
            float yTopHeight = m_yTop.Height * scale;
            //拡大した下側背景画像の高さ
            float yBottomHeight = m_yBottom.Height * scale;

            // Mirrors GetXTextBounds on the other axis: the top image's width against bounds.Width
            // sets the scale, and the scaled top and bottom heights are taken from the height.
            RectangleF textBounds = new RectangleF(bounds.Left, bounds.Top + yTopHeight, bounds.Width, bounds.Height - yTopHeight - yBottomHeight);
            return textBounds;
        }

        /// <summary>
        /// Y軸ラベルの背景画像を取得する
        /// </summary>
        public Bitmap GetYBackground(RectangleF bounds)
        {
            //文字描画領域を取得
            RectangleF textBounds = GetYTextBounds(bounds);

            //背景イメージの上側と下側
            RectangleF topBounds = RectangleF.FromLTRB(bounds.Left, bounds.Top, bounds.Right, textBounds.Top + 1);
            // As on the X axis, each end overlaps the text area by one pixel.
            RectangleF bottomBounds = RectangleF.FromLTRB(bounds.Left, textBounds.Bottom - 1, bounds.Right, bounds.Bottom);

            Bitmap canvas = new Bitmap((int)bounds.Width, (int)bounds.Height);
            using (Graphics g = Graphics.FromImage(canvas))
            {
                g.TranslateTransform(-bounds.Left, -bounds.Top);
                g.DrawImage(m_yTop, topBounds); //上側

                //真ん中の描画開始位置のインデックスを取得します
                int middleStartIndex = (int)textBounds.Top;

                //真ん中の背景イメージが足りなければ同じ描画を繰り返します
                if (middleStartIndex < textBounds.Bottom)
                {
                    do
                    {
                        // Tiles are laid at the middle image's own height and stretched to the
                        // truncated text width.
                        Rectangle middleBounds = new Rectangle((int)textBounds.Left, middleStartIndex, (int)textBounds.Width, m_yMiddle.Height);
                        float middleEndIndex = m_yMiddle.Height + middleStartIndex;
                        // The tile that crosses the bottom end's top is shortened by the overlap.
                        if (middleEndIndex >= bottomBounds.Y)
                        {
                            //下側の描画が被る時は切り詰めます
                            float middleCutHeight = m_yMiddle.Height + middleStartIndex;
                            int cutValue = (int)(middleCutHeight - bottomBounds.Y);
                            middleBounds.Height = middleBounds.Height - cutValue;
                        }
                        g.DrawImage(m_yMiddle, middleBounds);
                        middleStartIndex = m_yMiddle.Height + middleStartIndex;
                    } while (middleStartIndex < textBounds.Bottom);
                }
                g.DrawImage(m_yBottom, bottomBounds); //下側
            }
            return canvas;
        }

        /// <summary>
        /// 背景色のブラシを取得する
        /// </summary>
        public Brush GetBackgroundBrush()
        {
            // The brush is owned by this object and is disposed by Dispose, so callers must not
            // dispose it; after Dispose this returns null.
            return this.m_backgroundBrush;
        }

        /// <summary>
        /// 文字色を取得する
        /// </summary>
        public Color GetTextColor()
        {
            return this.m_textColor;
        }

        #region IDisposable Members

        /// <summary>
        /// Cleanup happens only when disposing is true, that is, on an explicit Dispose call.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Clear();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

	    #endregion
    }
}
