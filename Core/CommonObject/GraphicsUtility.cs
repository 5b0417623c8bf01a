/*
 * Fits one size inside a rectangle with its aspect ratio kept and centres the result
 * (letterboxing), and transforms a single Color by the 4×4 part of a ColorMatrix. Both are static
 * helpers with no state. The preview items and the user thumbnail loader use the letterbox helper
 * to size and place images.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    /// <summary>
    /// グラフィックスユーティリティクラスです。
    /// </summary>
    public sealed class GraphicsUtility
    {
        /// <summary>
        /// 指定された描画領域に収まる最大表示領域を取得します。
        /// </summary>
        /// <param name="target">対象サイズです。</param>
        /// <param name="bounds">描画領域です。</param>
        /// <returns>表示領域です。</returns>
        public static Rectangle GetLettorBoxRectangle(Size target, Rectangle bounds)
        {
            //縦横比を保ったまま描画領域に収まるサイズを計算する
            int scaledHeight = target.Height * bounds.Width;
            // The cross products let each axis be limited without floating point: the width
            // allowed by the bounds' height is target.Width * bounds.Height / target.Height. A
            // target with zero width or height makes the divisions below throw
            // DivideByZeroException.
            int scaledWidth = target.Width * bounds.Height;

            // Example: target 1920x1080 in bounds (10,20,400,400) gives width min(400,
            // 768000/1080=711)=400 and height min(400, 432000/1920=225)=225. Centring then moves
            // it down by (400-225)/2=87, giving (10,107,400,225).
            Size size = new Size(Math.Min(bounds.Width, scaledWidth / target.Height),
                                 Math.Min(bounds.Height, scaledHeight / target.Width));

            //表示できるのは1以上のみ
            size.Width = Math.Max(1, size.Width);
            size.Height = Math.Max(1, size.Height);

            //視聴窓の中心に表示されるための補正値
            int pos_h = (bounds.Height - size.Height) / 2;
            int pos_w = (bounds.Width - size.Width) / 2;
            // 視聴窓の中心に表示される
            Point loc = new Point(bounds.Left + pos_w,
                        bounds.Top + pos_h);

            return new Rectangle(loc, size);
        }

        /// <summary>
        /// 指定された色をカラー行列により変換した色を取得します。
        /// </summary>
        /// <param name="target">元となる色です。</param>
        /// <param name="matrix">カラー行列です。</param>
        /// <returns>変換後の色です。</returns>
        public static Color GetTransformedColor(Color target, ColorMatrix matrix)
        {
            // Channels stay on their 0–255 scale and are not normalised to 0–1, so the matrix
            // factors act on byte-sized values.
            double targetR = Convert.ToSingle(target.R);
            double targetG = Convert.ToSingle(target.G);
            double targetB = Convert.ToSingle(target.B);
            double targetA = Convert.ToSingle(target.A);

            float transformedR;
            float transformedG;
            float transformedB;
            float transformedA;

            // The colour is treated as the row vector [R G B A] times the matrix: column j of rows
            // 0–3 gives output channel j, and row 4 is not read. An identity matrix returns the
            // input colour.
            transformedR = (float)(matrix[0, 0] * targetR + matrix[1, 0] * targetG + matrix[2, 0] * targetB + matrix[3, 0] * targetA);
            transformedG = (float)(matrix[0, 1] * targetR + matrix[1, 1] * targetG + matrix[2, 1] * targetB + matrix[3, 1] * targetA);
            transformedB = (float)(matrix[0, 2] * targetR + matrix[1, 2] * targetG + matrix[2, 2] * targetB + matrix[3, 2] * targetA);
            transformedA = (float)(matrix[0, 3] * targetR + matrix[1, 3] * targetG + matrix[2, 3] * targetB + matrix[3, 3] * targetA);

            transformedR = Math.Min(255F, Math.Max(0F, transformedR));
            transformedG = Math.Min(255F, Math.Max(0F, transformedG));
            transformedB = Math.Min(255F, Math.Max(0F, transformedB));
            transformedA = Math.Min(255F, Math.Max(0F, transformedA));

            // Convert.ToInt32 rounds half to even, so 127.5 (alpha 255 with matrix[3,3]=0.5)
            // becomes 128. The clamping above keeps every argument in FromArgb's 0–255 range.
            return Color.FromArgb(Convert.ToInt32(transformedA), Convert.ToInt32(transformedR), Convert.ToInt32(transformedG), Convert.ToInt32(transformedB));
        }
    }
}
