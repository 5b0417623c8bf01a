/*
 * Draws the axis labels for the person-similarity grid view: each X column shows an hour span, and
 * each Y row shows a formatted date. Both methods turn the logical position into a correlation
 * range through the view's split parameters, then ask that axis's calculator to restore the
 * DateTime at the range bounds. PersonView must be set before drawing. The static constructor
 * loads the colours and the Y format once.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    public class PersonViewAxisLabelPresenter : GridView3DAxisLabelPresenter
    {
        private PersonSimilarityViewContents m_personView;
        private static readonly string s_axisYFormat;
        private static readonly Color s_axisXForeColor;
        private static readonly Color s_axisYForeColor;

        public PersonViewAxisLabelPresenter()
            : base()
        {
            bool initialized = false;
            try
            {
                base.XLabelOptions = GridView3DAxisLabelPresenterOptions.PresentText;
                base.XTextFormat.FormatFlags |= StringFormatFlags.NoWrap;
                // Only the X labels are centred; Y keeps the base alignment.
                base.XTextFormat.Alignment = StringAlignment.Center;
                base.ShouldShowAllXText = true;
                base.XLabelFontIsVertical = false;

                base.YLabelOptions = GridView3DAxisLabelPresenterOptions.PresentText;
                base.YTextFormat.FormatFlags |= StringFormatFlags.NoWrap;
                // Masked XOR clears right-to-left and vertical direction whether or not they were
                // set, so Y text is drawn horizontally left to right.
                base.YTextFormat.FormatFlags ^= (base.YTextFormat.FormatFlags & StringFormatFlags.DirectionRightToLeft);
                base.YTextFormat.FormatFlags ^= (base.YTextFormat.FormatFlags & StringFormatFlags.DirectionVertical);
                base.ShouldShowAllYText = true;
                base.YLabelFontIsVertical = false;
                base.YLabelRotationAngle = LabelRotation.RotationAngle0;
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

        public PersonSimilarityViewContents PersonView
        {
            get
            {
                return m_personView;
            }
            set
            {
                m_personView = value;
            }
        }

        static PersonViewAxisLabelPresenter()
        {
            using (PhotoServiceResources resources = new PhotoServiceResources())
            {
                s_axisYFormat = resources.GetString("PersonViewAxisLabelY.DateFormat");

                // The resource objects are unboxed to Color, so an entry holding any other type
                // throws here during type initialization.
                s_axisXForeColor = (Color)resources.GetObject("PersonViewAxisLabelX.ForeColor");
                s_axisYForeColor = (Color)resources.GetObject("PersonViewAxisLabelY.ForeColor");
            }
        }

        protected override Pair<string, Brush> GetXText(AxisLabelPresentArgs args, int logicalPosition, RectangleF bounds)
        {
            // Unlike the event view, the X label uses logicalPosition directly, along the X split
            // parameter.
            Range1D valueRange = PersonView.LayoutParam.XAxisSplitParam.ConvertLogicalToCorrelationValueRange(logicalPosition);
            DateTime endTime = (DateTime)PersonView.LayoutParam.XAxisSplitParam.Calculator.RestoreRawData(valueRange.UpperBound);
            DateTime startTime = (DateTime)PersonView.LayoutParam.XAxisSplitParam.Calculator.RestoreRawData(valueRange.LowerBound);

            // Only hours are shown, as two digits in invariant culture; a range from 9:30 to 12:15
            // prints "09-12".
            string strHour = string.Format(CultureInfo.InvariantCulture, "{0:00}-{1:00}", new object[] { startTime.Hour, endTime.Hour });
            return new Pair<string, Brush>(strHour, new SolidBrush(s_axisXForeColor));
        }

        protected override Pair<string, Brush> GetYText(AxisLabelPresentArgs args, int logicalPosition, RectangleF bounds)
        {
            Range1D valueRange = PersonView.LayoutParam.YAxisSplitParam.ConvertLogicalToCorrelationValueRange(logicalPosition);
            // Only the upper bound of the row's range is restored and formatted, using the current
            // UI culture's date settings.
            DateTime timePosition = (DateTime)PersonView.LayoutParam.YAxisSplitParam.Calculator.RestoreRawData(valueRange.UpperBound);

            return new Pair<string, Brush>(timePosition.ToString(s_axisYFormat, CultureInfo.CurrentUICulture.DateTimeFormat), new SolidBrush(s_axisYForeColor));
        }
    }
}
