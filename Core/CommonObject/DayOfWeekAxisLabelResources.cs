/*
 * Loads per-weekday label artwork and text colours from resources once, then builds backgrounds
 * and text areas for any rectangle on request. Seven left-edge bitmaps and seven colours are
 * indexed by the DayOfWeek value (Sunday 0 to Saturday 6), while the middle tile and right edge
 * are shared by every day. GetBackground calls GetTextBounds to place its three pieces, so the
 * background and the text area line up. The bitmaps belong to the instance until Dispose, after
 * which GetTextBounds and GetBackground throw.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    using System.Runtime.InteropServices;

    /// <summary>
    /// 曜日軸ラベルに必要なリソースを取得するためのクラスを表します。
    /// </summary>
    public class DayOfWeekAxisLabelResources : IDisposable
    {
        #region Constructors and Destructor

        /// <summary>
        /// <see cref="DayOfWeekAxisLabelResources"/> クラスの新しいインスタンスを初期化します。
        /// </summary>
        public DayOfWeekAxisLabelResources()
        {
            using (var resources = new ResourceTypeBase(typeof(DayOfWeekAxisLabelResources)))
            {
                // Slots follow the DayOfWeek values, because GetBackground and GetTextColor index
                // these arrays with the cast day.
                this.m_backgroundLefts = new Bitmap[7];

                this.m_backgroundLefts[0] = (Bitmap)resources.GetObject("SundayBackgroundLeft32");
                this.m_backgroundLefts[1] = (Bitmap)resources.GetObject("MondayBackgroundLeft32");
                this.m_backgroundLefts[2] = (Bitmap)resources.GetObject("TuesdayBackgroundLeft32");
                this.m_backgroundLefts[3] = (Bitmap)resources.GetObject("WednesdayBackgroundLeft32");
                this.m_backgroundLefts[4] = (Bitmap)resources.GetObject("ThursdayBackgroundLeft32");
                this.m_backgroundLefts[5] = (Bitmap)resources.GetObject("FridayBackgroundLeft32");
                this.m_backgroundLefts[6] = (Bitmap)resources.GetObject("SaturdayBackgroundLeft32");

                this.m_backgroundMiddle = (Bitmap)resources.GetObject("BackgroundMiddle32");
                this.m_backgroundRight = (Bitmap)resources.GetObject("BackgroundRight32");

                this.m_textColors = new Color[7];
                var pairs = new Pair<int, string>[]
                {
                    new Pair<int, string>(0, "SundayTextColor"),
                    new Pair<int, string>(1, "MondayTextColor"),
                    new Pair<int, string>(2, "TuesdayTextColor"),
                    new Pair<int, string>(3, "WednesdayTextColor"),
                    new Pair<int, string>(4, "ThursdayTextColor"),
                    new Pair<int, string>(5, "FridayTextColor"),
                    new Pair<int, string>(6, "SaturdayTextColor"),
                };
                foreach (var pair in pairs)
                {
                    // Each string is parsed as a 32-bit hex ARGB value, so it must include the
                    // alpha digits. For example, "FF0000FF" gives opaque blue, while a six-digit
                    // "0000FF" leaves alpha at zero. A string that is not valid hex makes the
                    // constructor throw FormatException.
                    Color color = Color.FromArgb(int.Parse(resources.GetString(pair.Second), NumberStyles.HexNumber, CultureInfo.InvariantCulture));
                    m_textColors[pair.First] = color;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// 指定した領域を利用して描画するテキストの領域を取得します。
        /// </summary>
        /// <param name="bounds">
        /// 指定する領域。
        /// </param>
        /// <returns>
        /// 描画するテキストの領域。
        /// </returns>
        public RectangleF GetTextBounds(RectangleF bounds)
        {
            // The Sunday image sets the scale for every day, so the edges fit only if all seven
            // left images share its size. Example: bounds (0, 0, 200, 40) with a 16x32 left image
            // and an 8x32 right image give scale 1.25 and edge widths 20 and 10. The text offset
            // is 16, and the result is left 20, top 16, right 190, bottom 40.
            float scale = (float)((double)bounds.Height / (float)m_backgroundLefts[0].Height);
            float leftWidth = (float)((double)m_backgroundLefts[0].Width * scale);
            float rightWidth = (float)((double)m_backgroundRight.Width * scale);
            double textOffset = bounds.Height * 0.4000000059604645;
            // The right side is clamped to one unit past the left, so a rectangle too narrow for
            // both edges still yields a text area one unit wide rather than a negative width.
            return RectangleF.FromLTRB((float)(bounds.Left + (double)leftWidth), (float)(bounds.Top + textOffset), Math.Max((float)(bounds.Left + (double)leftWidth + 1.0), (float)(bounds.Right - (double)rightWidth)), bounds.Bottom);
        }
        
        /// <summary>
        /// 指定した曜日と領域を利用して背景画像を生成して取得します。
        /// </summary>
        /// <param name="dayOfWeek">
        /// 曜日。
        /// </param>
        /// <param name="bounds">
        /// 指定する領域。
        /// </param>
        /// <returns>
        /// 背景画像。
        /// </returns>	
        public Bitmap GetBackground(DayOfWeek dayOfWeek, RectangleF bounds)
        {
            RectangleF textBounds = this.GetTextBounds(bounds);
            RectangleF middleBounds = RectangleF.FromLTRB(textBounds.Left, bounds.Top, textBounds.Right, bounds.Bottom);
            // The left and right pieces each reach one unit into the middle section, so the pieces
            // overlap and no gap opens between them when the edges fall on fractional positions.
            RectangleF leftBounds = RectangleF.FromLTRB(bounds.Left, bounds.Top, middleBounds.Left + 1, bounds.Bottom);
            RectangleF rightBounds = RectangleF.FromLTRB(middleBounds.Right - 1, bounds.Top, bounds.Right, bounds.Bottom);

            // Width and height are truncated to whole pixels, and a size below one makes the
            // Bitmap constructor throw ArgumentException. The caller owns the returned bitmap and
            // must dispose it.
            var resultImage = new Bitmap((int)bounds.Width, (int)bounds.Height);
            using (Graphics graphics = Graphics.FromImage(resultImage))
            {
                // Shifting the origin lets rectangles computed in the caller's coordinates be
                // drawn directly into a bitmap whose top-left is pixel (0, 0).
                graphics.TranslateTransform(-bounds.Left, -bounds.Top);
                graphics.DrawImage(m_backgroundLefts[(int)dayOfWeek], leftBounds);

                // 背景幅画像(中)の表示。
                for (int i = (int)middleBounds.Left; i < middleBounds.Right; i += m_backgroundMiddle.Width)
                {
                    // The fourth argument is the tile height, so the tile spans from Top to
                    // Bottom like the side pieces.
                    Rectangle rectangle = new Rectangle(i, (int)middleBounds.Top, m_backgroundMiddle.Width, (int)middleBounds.Bottom - (int)middleBounds.Top);
                    // 右部にはみ出す場合は、はみ出した分だけ幅を切り詰める。
                    if (((float)(m_backgroundMiddle.Width + i)) >= rightBounds.X)
                        rectangle.Width = rectangle.Width - (int)((float)(m_backgroundMiddle.Width + i) - rightBounds.X);

                    // The rectangle is a destination size, so a shortened last tile is squeezed
                    // into it rather than cropped. In the earlier example with an 8-wide tile,
                    // tiles start at 20, 28 and so on up to 188. At 188, the sum 196 passes
                    // rightBounds.X of 189, so the width drops to 1.
                    graphics.DrawImage(m_backgroundMiddle, rectangle);
                }
                graphics.DrawImage(m_backgroundRight, rightBounds);
            }

            return resultImage;
        }

        /// <summary>
        /// 指定した曜日に合う文字色を取得します。
        /// </summary>
        /// <param name="dayOfWeek">
        /// 曜日。
        /// </param>
        /// <returns>
        /// 曜日に合う文字色。
        /// </returns>
        public Color GetTextColor(DayOfWeek dayOfWeek)
        {
            // Colours are not released by Dispose, so this still works after disposal. An
            // undefined DayOfWeek value throws IndexOutOfRangeException.
            return this.m_textColors[(int)dayOfWeek];
        }

        /// <summary>
        /// 使用されているすべてのリソースを開放します。
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region Fields and Properties

        /// <summary>
        /// 背景左部の画像。
        /// </summary>
        private Bitmap[] m_backgroundLefts;

        /// <summary>
        /// 背景中部の画像。
        /// </summary>
        private Bitmap m_backgroundMiddle;

        /// <summary>
        /// 背景右部の画像。
        /// </summary>
        private Bitmap m_backgroundRight;

        /// <summary>
        /// 文字色。
        /// </summary>
        private Color[] m_textColors;

        #endregion

        #region Overrides

        /// <summary>
        /// The dispose.
        /// </summary>
        /// <param name="disposing">
        /// The disposing.
        /// </param>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.DisposeImages();
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// 使用されているすべてのリソースを開放します。
        /// </summary>
        private void DisposeImages()
        {
            // Each slot is cleared after disposal, so a second Dispose call skips it instead of
            // disposing the same bitmap again.
            for (int i = 0; i < this.m_backgroundLefts.Length; i++)
            {
                IDisposable backgroundLeft = this.m_backgroundLefts[i];
                if (backgroundLeft != null)
                {
                    backgroundLeft.Dispose();
                }
                this.m_backgroundLefts[i] = null;
            }
            IDisposable backgroundMiddle = this.m_backgroundMiddle;
            if (backgroundMiddle != null)
            {
                backgroundMiddle.Dispose();
            }
            this.m_backgroundMiddle = null;
            IDisposable backgroundRight = this.m_backgroundRight;
            if (backgroundRight != null)
            {
                backgroundRight.Dispose();
            }
            this.m_backgroundRight = null;
        }
        #endregion 
    }
}
