/*
 * Grid view contents for photos laid out by time of day, date and smile score. The public
 * constructor installs a presenter factory whose callback links each new axis label presenter back
 * to this instance. It then allows only whole tables to be selected. CreateLayoutParam builds the
 * split parameters from the three calculator properties when it is called. The depth labels are
 * resolved from the smile score through resource lookups, and the shared format strings are loaded
 * once in the static constructor.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    public class SmileFaceViewContents : GridView3DContents
    {
        /// <summary>
        /// Created only by the private container constructor; DisposeComponents tolerates it being
        /// null.
        /// </summary>
        private System.ComponentModel.Container components;

        private TimeOfDayCorrelationCalculator m_timeOfDayCalc;
        private DateCorrelationCalculator m_dateCalc;
        private PhotoSmileScoreCorrelationCalculator m_smileScoreCalc;

        public SmileFaceViewContents(GridView3DHeaderInfo headerInfo)
            : base()
        {
            bool initialized = false;
            try
            {
                this.InitializeMyMembers();
                base.HeaderInfo = headerInfo;
                base.ShowOneGroup = false;
                // At most ten tables are visible at once, and table selection is the only kind
                // enabled.
                base.MaximumVisibleTableCount = 10;
                base.CanSelectRow = false;
                base.CanSelectColumn = false;
                base.CanSelectTable = true;
                base.CanSelectDepth = false;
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

        /// <summary>
        /// This path registers with the container and creates components only; it sets no presenter
        /// factory and no header info.
        /// </summary>
        private SmileFaceViewContents(System.ComponentModel.IContainer container)
            : base()
        {
            bool initialized = false;
            try
            {
                container.Add(this);
                InitializeComponent();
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

        private void DisposeComponents()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        public TimeOfDayCorrelationCalculator TimeOfDayCalc
        {
            get
            {
                return m_timeOfDayCalc;
            }
            set
            {
                m_timeOfDayCalc = value;
            }
        }

        public DateCorrelationCalculator DateCalc
        {
            get
            {
                return m_dateCalc;
            }
            set
            {
                m_dateCalc = value;
            }
        }

        public PhotoSmileScoreCorrelationCalculator SmileScoreCalc
        {
            get
            {
                return m_smileScoreCalc;
            }
            set
            {
                m_smileScoreCalc = value;
            }
        }

        public override bool ShowDateOnDepthPanel
        {
            get { return false; }
        }

        public override string GetZInfoText(int realZ, int logicalGroup, ref bool outHasNextGroupBorder)
        {
            // Fails only in debug builds via Debug.Fail; every build then throws, because without
            // a table group there is no layout to resolve the depth position.
            if (TableGroupList.Items.Count <= 0)
            {
                Debug.Fail("Not group, but don't replace zInfo. Bug?");
                throw new InvalidOperationException();
            }

            // The position is resolved against the first table group's layout. Text is returned
            // only when that group equals logicalGroup; otherwise the result is null.
            int groupIndex = TableGroupList.Items[0].Layout.ZAxisLayoutInfo.GetLogicalAt(realZ);
            if (logicalGroup == groupIndex)
            {
                // The lower bound of the group's correlation range is used as the smile score.
                int smileScore = base.LayoutParam.ZAxisSplitParam.ConvertLogicalToCorrelationValueRange(groupIndex).LowerBound;
                using (PhotoServiceResources resources = new PhotoServiceResources())
                {
                    string format = resources.GetString("SmileFaceFormat");
                    // The formatted string is itself used as a resource name, so each score value
                    // needs its own resource entry for the second lookup.
                    string formatID = string.Format(CultureInfo.CurrentUICulture, format, new object[] { smileScore });
                    return resources.GetString(formatID);
                }
            }
            else
            {
                return null;
            }
        }

        public override string GetZMonthDayText(int realZ, int logicalGroup)
        {
            if (TableGroupList.Items.Count <= 0)
            {
                Debug.Fail("Not group, but don't replace zInfo. Bug?");
                throw new InvalidOperationException();
            }

            int groupIndex = TableGroupList.Items[0].Layout.ZAxisLayoutInfo.GetLogicalAt(realZ);
            if (logicalGroup == groupIndex)
            {
                int dateCorrelationValue = base.LayoutParam.ZAxisSplitParam.ConvertLogicalToCorrelationValueRange(groupIndex).LowerBound;
                // The group's lower bound is converted back to a DateTime through DateCalc before
                // it is formatted with the month-day pattern.
                DateTime date = (DateTime)this.DateCalc.RestoreRawData(dateCorrelationValue);
                return string.Format(CultureInfo.CurrentUICulture, s_dateMothDayFormat, new object[] { date });
            }
            else
            {
                return null;
            }
        }

        protected override string GetItemCountText(int count)
        {
            // The count is formatted with the invariant culture, so its digits do not depend on
            // the user's locale.
            return string.Format(CultureInfo.InvariantCulture, s_itemCountFormat, new object[] { count });
        }

        protected override GridView3DLayoutParam CreateLayoutParam()
        {
            PhotoThumbnailSettings settings = new PhotoThumbnailSettings();

            // 86400 is the number of seconds in a day, so the range runs from 0 to 86399, midnight
            // through 23:59:59.
            Range1D dayRange = new Range1D(0, 86400 - 1, true);
            // The same SmileScoreCalc instance backs two split parameters. The row cell rule takes
            // its item count from the current thumbnail settings.
            return new GridView3DLayoutParam(new LogicalSplitParam(this.TimeOfDayCalc, true, 86400, true, dayRange, true),
                                                new LogicalSplitParam(this.DateCalc, false, 1, false),
                                                new LogicalSplitParam(this.SmileScoreCalc, false, 1, true),
                                                new LogicalSplitParam(this.SmileScoreCalc, false, 1, true),
                                                new SpreadYCellLayoutRule(settings.CurrentItemsCountInRow, true));
        }

        private static readonly string s_itemCountFormat;               // PhotoServiceResources["GridVewItemCountFormat"]
        private static readonly string s_dateMothDayFormat;             // PhotoServiceResources["ZInfoFormat.MonthDay"]

        static SmileFaceViewContents()
        {
            using (PhotoServiceResources resources = new PhotoServiceResources())
            {
                s_itemCountFormat = resources.GetString("GridVewItemCountFormat");
                s_dateMothDayFormat = resources.GetString("ZInfoFormat.MonthDay");
            }
        }

        private void InitializeMyMembers()
        {
            // No item-presenter callback is given; only axis label presenters are adjusted after
            // creation.
            base.PresenterFactory = new GridView3DPresenterFactory<PhotoItemPresenter, SmileFaceViewAxisLabelPresenter>(null, this.AdjustAxisLabelPresenter);
        }

        private void AdjustAxisLabelPresenter(SmileFaceViewAxisLabelPresenter axisLabelPresenter)
        {
            // Null is ignored. Otherwise the presenter is pointed back at this view so that its
            // GetXText can call GetZInfoText.
            if (axisLabelPresenter != null)
            {
                axisLabelPresenter.SmileFaceView = this;
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally block disposes the base object even if disposing the components
                // throws; the finalizer path only disposes the base.
                try
                {
                    DisposeComponents();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
            {
                base.Dispose(false);
            }
        }
    }
}
