/*
 * Describes the 3D grid of recorded TV programs: one axis is split by genre and depth is split by
 * recording date. Both splits use calculators that the service creates and also registers in
 * ObjectLibrary. The axis label presenter draws genre main category names on the horizontal axis
 * and switches the vertical labels off. It maps positions back to genres with its own static
 * calculator, built on the same genre metadata name.
 */
using System;
using System.Drawing;
using System.Globalization;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo
{
    /// <summary>
    /// 録画番組を、横にジャンル (大分類)、奥行きに録画日で並べる 3D グリッドの内容
    /// </summary>
    public class TVGenreViewContents : GridView3DContents
    {
        /// <summary>
        /// Shared with TVVideoService, which created it and registers it in ObjectLibrary;
        /// GetZInfoText uses it to turn a logical group back into a date.
        /// </summary>
        DateCorrelationCalculator m_dateCalc;
        TVGenreCorrelationCalculator m_genreCalc;

        public TVGenreViewContents(GridView3DHeaderInfo headerInfo, DateCorrelationCalculator dateCalc, TVGenreCorrelationCalculator genreCalc)
        {
            this.HeaderInfo = headerInfo;
            m_dateCalc = dateCalc;
            m_genreCalc = genreCalc;
            // The factory is given TVGenreViewAxisLabelPresenter as its axis label type, so that
            // class draws this grid's genre labels.
            this.PresenterFactory = new GridView3DPresenterFactory<GridView3DItemPresenter, TVGenreViewAxisLabelPresenter>(null, null);
        }

        /// <summary>奥行きの位置の録画日 (奥行きは 1 日ずつに分けるので論理位置は相関値)</summary>
        public override string GetZInfoText(int realZ, int logicalGroup, ref bool outHasNextGroupBorder)
        {
            // The logical group is the date calculator's correlation value. RestoreRawData turns
            // it back into a DateTime, which is formatted with the current culture's short date
            // pattern.
            return m_dateCalc.RestoreRawData(logicalGroup).ToShortDateString();
        }

        protected override string GetItemCountText(int count)
        {
            // The format string comes from resources, and the count is formatted with the current
            // culture.
            return string.Format(CultureInfo.CurrentCulture, TVVideoResources.GetString("GridViewItemCountFormat"), count);
        }

        protected override GridView3DLayoutParam CreateLayoutParam()
        {
            // The first split uses the genre calculator, and the third and fourth use the date
            // calculator. The second split is given NullCorrelationCalculator instead of a
            // metadata calculator. This matches the label presenter, which draws no vertical
            // labels.
            return new GridView3DLayoutParam(
                new LogicalSplitParam(m_genreCalc, true, 1, false),
                new LogicalSplitParam(new NullCorrelationCalculator(), true, 1, false),
                new LogicalSplitParam(m_dateCalc, false, 1, false),
                new LogicalSplitParam(m_dateCalc, false, 1, false),
                new SpreadYCellLayoutRule(4, false));
        }
    }

    /// <summary>
    /// 横の軸にジャンルの大分類名を描く (縦の軸は描かない)
    /// </summary>
    public class TVGenreViewAxisLabelPresenter : GridView3DAxisLabelPresenter
    {
        /// <summary>
        /// Static, so one instance is shared by every presenter.
        /// </summary>
        static readonly TVGenreCorrelationCalculator s_genreCalc = new TVGenreCorrelationCalculator(TVGenreMetadata.MyClassName);

        public TVGenreViewAxisLabelPresenter()
        {
            this.YLabelOptions = GridView3DAxisLabelPresenterOptions.None;
        }

        protected override Pair<string, Brush> GetXText(AxisLabelPresentArgs args, int logicalPosition, RectangleF bounds)
        {
            // The text brush prototype is cloned for each label, so the prototype itself is never
            // handed out in a Pair.
            return new Pair<string, Brush>(s_genreCalc.RestoreRawData(logicalPosition).MainCategoryName, (Brush)this.TextBrushPrototype.Clone());
        }
    }
}
