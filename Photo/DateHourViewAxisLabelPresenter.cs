/*
 * Supplies axis labels for a 3D grid view that arranges photos by date and by hour. The
 * constructor sets up both axes' label formats and loads the format string and colour resources.
 * The base presenter then calls GetXText and GetYText for each label's text and brush. Both
 * methods read the split parameters of DateHourView, so that property must be assigned before any
 * label is drawn.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    using System;
    using System.Drawing;
    using System.Globalization;

    using Com.Pelvitia.PC.MediaSurfing2.Core;
    using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
    using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

    /// <summary>
    /// 撮影日時フォルダのビューの軸上ラベル描画を行うクラスです。
    /// </summary>
    public class DateHourViewAxisLabelPresenter : GridView3DAxisLabelPresenter
    {
        /// <summary>
        /// X軸ラベルのフォーマット文字列
        /// </summary>
        private readonly string m_axisXFormat;

        /// <summary>
        /// X軸ラベルの色を決定するリソースです。
        /// </summary>
        private readonly DayOfWeekAxisLabelResources m_axisXColorResources;

        /// <summary>
        /// Y軸ラベルの色を決定するリソースです。
        /// </summary>
        private readonly TimeOfDayAxisLabelResources m_axisYColorResources;

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public DateHourViewAxisLabelPresenter()
        {
            this.XLabelOptions = GridView3DAxisLabelPresenterOptions.PresentAll;
            // OR-ing in NoWrap keeps any other flags the base class already set on the X format.
            this.XTextFormat.FormatFlags |= StringFormatFlags.NoWrap;
            this.XTextFormat.Alignment = StringAlignment.Center;
            this.ShouldShowAllXText = true;
            this.XLabelFontIsVertical = false;

            this.YLabelOptions = GridView3DAxisLabelPresenterOptions.PresentAll;
            this.YTextFormat.FormatFlags |= StringFormatFlags.NoWrap;
            // XOR with the masked bit clears DirectionVertical only when it is set: flags Vertical
            // plus NoWrap give a mask of Vertical, and the XOR leaves NoWrap; when the bit is off
            // the mask is zero and nothing changes.
            this.YTextFormat.FormatFlags ^= this.YTextFormat.FormatFlags & StringFormatFlags.DirectionVertical;
            // The same masking clears DirectionRightToLeft, so hour labels are laid out left to
            // right whatever the base class set.
            this.YTextFormat.FormatFlags ^= this.YTextFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft;
            this.YTextFormat.Alignment = StringAlignment.Near;
            this.ShouldShowAllYText = true;
            this.YLabelFontIsVertical = false;

            // The format string is looked up once by key and reused for every X label, where it
            // receives a DateTime argument.
            this.m_axisXFormat = PhotoServiceResources.GetStringResource("DateHourViewAxisLabelPresenter.AxisXFormat");
            this.m_axisXColorResources = new DayOfWeekAxisLabelResources();    
            // No group boundaries are assigned to this time-of-day resource here, so GetTimeColor
            // works with whatever the resource object holds after construction.
            this.m_axisYColorResources = new TimeOfDayAxisLabelResources();           
        }

        /// <summary>
        /// ビューを取得または設定します。
        /// </summary>
        public DateHourViewContents DateHourView { get; set; }

        /// <summary>
        /// X軸の軸上ラベル描画に必要な変数を取得します。
        /// </summary>
        /// <param name="args">軸上ラベル描画のための引数</param>
        /// <param name="logicalPosition">格子における論理座標</param>
        /// <param name="bounds">格子の物理的な領域</param>
        /// <returns>X軸上ラベルの文字列と色のペア</returns>
        protected override Pair<string, Brush> GetXText(AxisLabelPresentArgs args, int logicalPosition, RectangleF bounds)
        {
            // 軸の分割幅が一定なので、格子にセットした値(論理値)はそのまま分割幅に使用できる。
            int logical = args.Layout.ZAxisLayoutInfo.GetLogicalAt(args.PhysicalZPosition);
            // The logical cell is taken from the physical Z position, not from logicalPosition,
            // and only the lower bound of its correlation range is used, so each label names the
            // start of its interval.
            Range1D correlation = this.DateHourView.LayoutParam.ZAxisSplitParam.ConvertLogicalToCorrelationValueRange(logical);
            // The cast assumes the Z-axis calculator restores DateTime values; any other type
            // throws InvalidCastException.
            DateTime date = (DateTime)this.DateHourView.LayoutParam.ZAxisSplitParam.Calculator.RestoreRawData(correlation.LowerBound);
            // Culture-dependent parts of the format follow the current UI culture rather than the
            // thread's formatting culture.
            string text = string.Format(CultureInfo.CurrentUICulture, this.m_axisXFormat, date);
            // Colour depends only on the weekday of the interval start, so labels falling on the
            // same weekday share one colour.
            Color textColor = this.m_axisXColorResources.GetTextColor(date.DayOfWeek);
            Pair<string, Brush> pair = new Pair<string, Brush>(text, new SolidBrush(textColor));

            return pair;
        }

        /// <summary>
        /// Y軸の軸上ラベル描画に必要な変数を取得します。
        /// </summary>
        /// <param name="args">軸上ラベル描画のための引数</param>
        /// <param name="logicalPosition">格子における論理座標</param>
        /// <param name="bounds">格子の物理的な領域</param>
        /// <returns>Y軸上ラベルの文字列と色のペア</returns>
        protected override Pair<string, Brush> GetYText(AxisLabelPresentArgs args, int logicalPosition, RectangleF bounds)
        {
            // DateTimeViewと同じ
            Range1D correlation = this.DateHourView.LayoutParam.YAxisSplitParam.ConvertLogicalToCorrelationValueRange(logicalPosition);
            // As on the X axis, only the lower bound is restored and the result must be a DateTime
            // for the cast to succeed.
            DateTime date = (DateTime)this.DateHourView.LayoutParam.YAxisSplitParam.Calculator.RestoreRawData(correlation.LowerBound);

            // Only the time of day feeds the colour, so the date part of the restored value has no
            // effect.
            TimeSpan time = date.TimeOfDay;

            Color textColor = m_axisYColorResources.GetTimeColor(time);
            // HH is the two-digit 24-hour hour: an interval starting at 14:30 is labelled "14",
            // one starting at 7:00 is labelled "07".
            Pair<string, Brush> pair = new Pair<string, Brush>(date.ToString("HH"), new SolidBrush(textColor));

            return pair;
        }
    }
}
