/*
 * Supplies the axis labels for the smile-face grid view. GetXText resolves the current depth
 * position to a logical group and asks the owning SmileFaceViewContents for that group's text,
 * always drawn in the Monday colour. GetYText supplies no text and no brush. SmileFaceView must be
 * assigned before drawing; the contents' presenter factory callback does this for each presenter
 * it creates.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    public class SmileFaceViewAxisLabelPresenter : GridView3DAxisLabelPresenter
    {
        private SmileFaceViewContents m_smileFaceView;
        private string m_axisXFormat;
        private DayOfWeekAxisLabelResources m_axisXColorResources;
        public SmileFaceViewAxisLabelPresenter()
            : base()
        {
            bool initialized = false;
            try
            {
                base.XLabelOptions = GridView3DAxisLabelPresenterOptions.PresentText;
                base.XTextFormat.FormatFlags |= StringFormatFlags.NoWrap;
                base.XTextFormat.Alignment = StringAlignment.Center;
                base.ShouldShowAllXText = true;
                base.XLabelFontIsVertical = false;

                base.YLabelOptions = GridView3DAxisLabelPresenterOptions.PresentText;
                base.YTextFormat.FormatFlags |= StringFormatFlags.NoWrap;
                // Y labels are near-aligned, but their text is empty because GetYText returns no
                // text.
                base.YTextFormat.Alignment = StringAlignment.Near;
                base.ShouldShowAllYText = true;
                base.YLabelFontIsVertical = false;

                this.m_axisXFormat = PhotoServiceResources.GetStringResource("SmileFaceViewAxisLabelPresenter.AxisXFormat");
                this.m_axisXColorResources = new DayOfWeekAxisLabelResources();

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

        public SmileFaceViewContents SmileFaceView
        {
            get
            {
                return m_smileFaceView;
            }
            set
            {
                m_smileFaceView = value;
            }
        }
        protected override Pair<string, Brush> GetXText(AxisLabelPresentArgs args, int logicalPosition, RectangleF bounds)
        {
            // The group index is computed from the physical depth position, as in the event view,
            // rather than from logicalPosition.
            int groupIndex = args.Layout.ZAxisLayoutInfo.GetLogicalAt(args.PhysicalZPosition);

            bool groupLineExists = false;
            // The contents return null unless the passed group matches the group it computes for
            // the same position. The ref flag is required by the signature, but its value is not
            // read here.
            string axisXString = this.SmileFaceView.GetZInfoText(args.PhysicalZPosition, groupIndex, ref groupLineExists);

            // The colour is fixed to the Monday entry, whatever the group.
            Color color = this.m_axisXColorResources.GetTextColor(DayOfWeek.Monday);

            return new Pair<string, Brush>(axisXString, new SolidBrush(color));
        }

        protected override Pair<string, Brush> GetYText(AxisLabelPresentArgs args, int logicalPosition, RectangleF bounds)
        {
            // Both parts are null, so no Y label text or brush is supplied.
            return new Pair<string, Brush>(null, null);
        }
    }
}
