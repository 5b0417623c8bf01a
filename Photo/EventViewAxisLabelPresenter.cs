/*
 * Supplies the axis labels for the event grid view. The instance constructor sets both axes to
 * horizontal, non-wrapping text, and the static constructor loads the format strings from
 * resources once. GetXText maps the current depth position to an event range and picks one of
 * three date formats, coloured by weekday. GetYText numbers the rows from 1 and switches to an
 * overflow label above 99. EventView must be assigned before GetXText runs, because it is
 * dereferenced without a check.
 */
using System;
using System.Globalization;
using System.Text;
using System.Drawing;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    public class EventViewAxisLabelPresenter : GridView3DAxisLabelPresenter
    {
        private EventViewContents m_eventView;
        private static readonly string s_dateRangeFormat;
        private static readonly string s_dateFormat;
        private static readonly string s_serialDateFormat;
        private static readonly string s_axisYFormat;
        private static readonly string s_axisYOverFlow;
        private static readonly Color s_axisYColor;
        public EventViewAxisLabelPresenter()
            : base()
        {
            // If any setting throws, the flag stays false and the finally block disposes the base
            // object before the exception propagates.
            bool initialized = false;
            try
            {
                base.XLabelOptions = GridView3DAxisLabelPresenterOptions.PresentText;
                base.XTextFormat.FormatFlags |= StringFormatFlags.NoWrap;
                base.ShouldShowAllXText = true;
                base.XLabelFontIsVertical = false;
                base.YLabelOptions = GridView3DAxisLabelPresenterOptions.PresentText;
                base.YTextFormat.FormatFlags |= StringFormatFlags.NoWrap;
                // XOR with the masked flag clears the bit whether or not it is set: when set, the
                // mask equals the flag and XOR removes it; when clear, the mask is 0 and nothing
                // changes.
                base.YTextFormat.FormatFlags ^= (base.YTextFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft);
                base.YTextFormat.FormatFlags ^= (base.YTextFormat.FormatFlags & StringFormatFlags.DirectionVertical);
                base.ShouldShowAllYText = true;
                base.YLabelFontIsVertical = false;
                base.YLabelRotationAngle = LabelRotation.RotationAngle0;

                m_axisXColorResources = new DayOfWeekAxisLabelResources();
                initialized = true;
            }
            finally
            {
                if (!initialized)
                {
                    base.Dispose(true);
                }
            }
        }

        public EventViewContents EventView
        {
            get
            {
                return m_eventView;
            }
            set
            {
                m_eventView = value;
            }
        }


        /// <summary>
        /// Assigned in the instance constructor and read only by GetXText to pick the text colour
        /// for a weekday.
        /// </summary>
        private DayOfWeekAxisLabelResources m_axisXColorResources;
        // 横軸の日付の色情報。
        // ベースビューの描画はUIスレッド内で実行するので特に同期化しない。

        static EventViewAxisLabelPresenter()
        {
            // Static readonly fields can be assigned only here, so every string is read before the
            // resources object is disposed; the Y colour is a fixed opaque grey.
            using (PhotoServiceResources resources = new PhotoServiceResources())
            {
                s_dateRangeFormat = resources.GetString("EventViewAxisLabelX.DateRangeFormat");
                s_dateFormat = resources.GetString("EventViewAxisLabelX.DateFormat");
                s_serialDateFormat = resources.GetString("EventViewAxisLabelX.SerialDateFormat");
                s_axisYFormat = resources.GetString("EventViewAxisLabelY.Format");
                s_axisYOverFlow = resources.GetString("EventViewAxisLabelY.GroupOverFlow");
                s_axisYColor = Color.FromArgb(255, 144, 144, 144);
            }
        }

        protected override Pair<string, Brush> GetXText(AxisLabelPresentArgs args, int logicalPosition, RectangleF bounds)
        {
            // The label ignores logicalPosition. The physical depth position is turned into a
            // logical group, then into a correlation value range, and the range's lower bound
            // selects the event.
            Range1D valueRange = EventView.LayoutParam.ZAxisSplitParam.ConvertLogicalToCorrelationValueRange(args.Layout.ZAxisLayoutInfo.GetLogicalAt(args.PhysicalZPosition));
            EventRange range = PhotoEventCorrelationTableCalculator.Instance.GetZEventRange(valueRange.LowerBound);

            string axisXString = string.Empty;
            // The Monday colour is the fallback both when no event is found and when the event
            // spans several days; only single-day labels take their own weekday's colour.
            Color color = this.m_axisXColorResources.GetTextColor(DayOfWeek.Monday);

            if (range != null)
            {
                // A range with different start and end dates shows both dates. A same-day range
                // with a positive serial number uses the serial format. Any other range shows the
                // plain date.
                if (range.StartDate != range.EndDate)
                {
                    axisXString = string.Format(CultureInfo.CurrentUICulture, s_dateRangeFormat, new object[] { range.StartDate, range.EndDate });
                }
                else if (range.SerialNumberInDay > 0)
                {
                    axisXString = string.Format(CultureInfo.CurrentUICulture, s_serialDateFormat, new object[] { range.StartDate, range.SerialNumberInDay });
                    color = m_axisXColorResources.GetTextColor(range.StartDate.DayOfWeek);
                }
                else
                {
                    axisXString = string.Format(CultureInfo.CurrentUICulture, s_dateFormat, new object[] { range.StartDate });
                    color = m_axisXColorResources.GetTextColor(range.StartDate.DayOfWeek);
                }
            }

            // A new SolidBrush is created on every call and handed to the caller inside the Pair.
            return new Pair<string, Brush>(axisXString, new SolidBrush(color));
        }

        protected override Pair<string, Brush> GetYText(AxisLabelPresentArgs args, int logicalPosition, RectangleF bounds)
        {
            // logicalPosition is zero-based, so position 0 shows 1 and position 98 shows 99.
            // Position 99 gives a count of 100, which shows the overflow text in red instead.
            int count = logicalPosition + 1;
            if (count > 99)
            {
                Color color = Color.Red;
                return new Pair<string, Brush>(s_axisYOverFlow, new SolidBrush(color));
            }
            else
            {
                return new Pair<string, Brush>(string.Format(CultureInfo.CurrentUICulture, s_axisYFormat, new object[] { count }), new SolidBrush(s_axisYColor));
            }
        }
    }
}
