/*
 * Supplies axis labels for a 3D grid view that arranges photos by date only. X labels show a
 * formatted date coloured by weekday. The Y axis gets an empty pair, so no hour text is drawn.
 * GetXText reads the Z-axis split parameters of DateListView, so that property must be set before
 * labels are requested.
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
    public class DateListViewAxisLabelPresenter : GridView3DAxisLabelPresenter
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
        /// インスタンスを初期化します。
        /// </summary>
        public DateListViewAxisLabelPresenter()
        {
            // Every X label is presented and shown in full, centred on one horizontal line.
            this.XLabelOptions = GridView3DAxisLabelPresenterOptions.PresentAll;
            this.XTextFormat.FormatFlags |= StringFormatFlags.NoWrap;
            this.XTextFormat.Alignment = StringAlignment.Center;
            this.ShouldShowAllXText = true;
            this.XLabelFontIsVertical = false;

            this.YLabelOptions = GridView3DAxisLabelPresenterOptions.PresentAll;
            // The Y format only gains NoWrap and near alignment; its direction flags stay as the
            // base class set them.
            this.YTextFormat.FormatFlags |= StringFormatFlags.NoWrap;
            this.YTextFormat.Alignment = StringAlignment.Near;
            this.ShouldShowAllYText = true;
            this.YLabelFontIsVertical = false;

            // The format is looked up once by key and applied to a DateTime for each X label.
            this.m_axisXFormat = PhotoServiceResources.GetStringResource("DateListViewAxisLabelPresenter.AxisXFormat");
            this.m_axisXColorResources = new DayOfWeekAxisLabelResources();        
        }
      
        /// <summary>
        /// ビューを取得または設定します。
        /// </summary>
        public DateListViewContents DateListView { get; set; }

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
            // The logical cell comes from the physical Z position rather than logicalPosition, and
            // only the lower bound of its range is used, so a label names the first date of its
            // interval.
            Range1D correlation = this.DateListView.LayoutParam.ZAxisSplitParam.ConvertLogicalToCorrelationValueRange(logical);
            // The cast assumes the Z-axis calculator restores DateTime values; any other type
            // throws InvalidCastException.
            DateTime date = (DateTime)this.DateListView.LayoutParam.ZAxisSplitParam.Calculator.RestoreRawData(correlation.LowerBound);
            string text = string.Format(CultureInfo.CurrentUICulture, this.m_axisXFormat, date);
            // Colour depends only on the weekday of that first date.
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
            // 何もしない
            Pair<string, Brush> pair = new Pair<string, Brush>(null, null);

            // Both parts of the pair are null, so the base presenter receives neither text nor a
            // brush for any Y position.
            return pair;
        }
    }
}
