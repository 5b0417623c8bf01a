/*
 * Supplies axis labels for a 3D grid view that arranges photos by time of day along Y. X labels
 * carry the logical position number inside a resource format string, all drawn in one fixed gray.
 * Y labels are two-digit hours coloured by time-of-day group. The constructor copies the morning,
 * daytime and night starting times from a fresh PhotoDateTimeSettings into the colour resource, so
 * colours reflect the settings as they stand when the presenter is built. GetYText reads
 * DateTimeView, which must be assigned before labels are drawn.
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
    /// 撮影日時ビューの軸上ラベル描画を行うクラスです。
    /// </summary>
    public class DateTimeViewAxisLabelPresenter : GridView3DAxisLabelPresenter
    {       
        /// <summary>
        /// Opaque mid-gray (alpha 255, each channel 144), shared by every X label of every
        /// instance.
        /// </summary>
        private static Color s_axisXColor = Color.FromArgb(255, 144, 144, 144);

        /// <summary>
        /// Y軸ラベルの色を決定するリソースです。
        /// </summary>
        private readonly TimeOfDayAxisLabelResources m_axisYColorResources;
        
        /// <summary>
        /// X軸ラベルのフォーマット文字列
        /// </summary>
        private readonly string m_axisXFormat;

        /// <summary>
        /// 撮影日時ビューの軸上ラベル描画を行うクラスの新しいインスタンスを初期化します。
        /// </summary>
        public DateTimeViewAxisLabelPresenter()
        {
            this.XLabelOptions = GridView3DAxisLabelPresenterOptions.PresentAll;
            this.XTextFormat.FormatFlags |= StringFormatFlags.NoWrap;
            this.XTextFormat.Alignment = StringAlignment.Center;
            this.ShouldShowAllXText = true;
            this.XLabelFontIsVertical = false;

            this.YLabelOptions = GridView3DAxisLabelPresenterOptions.PresentAll;
            this.YTextFormat.FormatFlags |= StringFormatFlags.NoWrap;
            this.YTextFormat.FormatFlags ^= this.YTextFormat.FormatFlags & StringFormatFlags.DirectionVertical;
            this.YTextFormat.FormatFlags ^= this.YTextFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft;
            // LineAlignment sets the vertical placement, so hour text sits at the top of its cell;
            // horizontal alignment stays at the base class value.
            this.YTextFormat.LineAlignment = StringAlignment.Near;
            this.ShouldShowAllYText = true;
            this.YLabelFontIsVertical = false;
            // A new settings object yields the stored values, or the declared defaults of 4:00,
            // 12:00 and 18:00 when none are stored.
            PhotoDateTimeSettings settings = new PhotoDateTimeSettings();
            this.m_axisYColorResources = new TimeOfDayAxisLabelResources();
            TimeSpan begin =  settings.FirstTimeOfDay;
            // Each group is keyed by its starting time; with the defaults, Morning starts at 4:00,
            // Daytime at 12:00 and Night at 18:00.
            this.m_axisYColorResources[TimeOfDayAxisLabelResources.TimeGroup.Morning] = begin;

            TimeSpan daytimeBegin = settings.DaytimeTimeOfDay;
            this.m_axisYColorResources[TimeOfDayAxisLabelResources.TimeGroup.Daytime] = daytimeBegin;

            TimeSpan nightBegin = settings.NightTimeOfDay;
            this.m_axisYColorResources[TimeOfDayAxisLabelResources.TimeGroup.Night] = nightBegin;
            this.m_axisXFormat = PhotoServiceResources.GetStringResource("DateTimeViewAxisLabelPresenter.AxisXFormat");   
        }
                
        /// <summary>
        /// ビューを取得または設定します。
        /// </summary>
        public DateTimeViewContents DateTimeView { get; set; }

        /// <summary>
        /// X軸の軸上ラベル描画に必要な変数を取得します。
        /// </summary>
        /// <param name="args">軸上ラベル描画のための引数</param>
        /// <param name="logicalPosition">格子における論理座標</param>
        /// <param name="bounds">格子の物理的な領域</param>
        /// <returns>X軸上ラベルの文字列と色のペア</returns>
        protected override Pair<string, Brush> GetXText(AxisLabelPresentArgs args, int logicalPosition, RectangleF bounds)
        {
            // The integer logical position itself, not a date, is the single format argument;
            // position 3 is formatted as 3 under the current UI culture.
            string text = string.Format(CultureInfo.CurrentUICulture, this.m_axisXFormat, logicalPosition);
            Pair<string, Brush> pair = new Pair<string, Brush>(text, new SolidBrush(s_axisXColor));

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
            // Only the lower bound of the logical position's range is restored, and the cast
            // requires the Y-axis calculator to return a DateTime.
            Range1D correlation = this.DateTimeView.LayoutParam.YAxisSplitParam.ConvertLogicalToCorrelationValueRange(logicalPosition);
            DateTime date = (DateTime)this.DateTimeView.LayoutParam.YAxisSplitParam.Calculator.RestoreRawData(correlation.LowerBound);

            TimeSpan time = date.TimeOfDay;

            // The colour comes from the group boundaries set in the constructor, keyed by the time
            // of day alone.
            Color textColor = m_axisYColorResources.GetTimeColor(time);
            // HH gives the two-digit 24-hour hour, so a range starting at 18:00 is labelled "18".
            Pair<string, Brush> pair = new Pair<string, Brush>(date.ToString("HH"), new SolidBrush(textColor));

            return pair;
        }
    }
}
