/*
 * Supplies the contents of a 3D photo grid whose depth (Z) axis splits items by date through
 * DateCalc. Its other two axes both split by time of day through TimeOfDayCalc, with the same
 * width and an explicit value range. Both calculators are set from outside and must hold values
 * before CreateLayoutParam builds the splits. The constructor installs a presenter factory, whose
 * callback gives each axis label presenter this object as its DateListView, and then allows only
 * whole tables to be selected. GetZInfoText and GetZMonthDayText map a Z position through the
 * first table group's Z layout and the Z split back to a date, and format it as a label.
 */
using System;
using System.ComponentModel;
using System.Globalization;

using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
/// <summary>
///  写真を撮影日付と時刻で並べる 3D グリッドの内容を提供します。
/// </summary>
public class DateListViewContents : GridView3DContents
{
    /// <summary>
    /// 必要なデザイナ変数です。
    /// </summary>
    private System.ComponentModel.Container components;

    /// <summary>
    /// 【参照型】 時刻(一日内の)の相関値計算オブジェクト
    /// </summary>
    private TimeOfDayCorrelationCalculator m_timeOfDayCalc;
    /// <summary>
    /// 【参照型】 日付の相関値計算オブジェクト
    /// </summary>
    private DateCorrelationCalculator m_dateCalc;

    /// <summary>
    /// Both strings are loaded once by the static constructor and shared by all instances: one
    /// formats item counts, the other the month-day Z label.
    /// </summary>
    private static readonly string s_itemCountFormat;
    private static readonly string s_dateMothDayFormat;

    #region コンストラクタ

    // 3D Grid View を作成するコンテンツ
    // 全ての項目を日付と時間帯で割ります
    public DateListViewContents(Com.Pelvitia.PC.MediaSurfing2.Core.GridView3DHeaderInfo headerInfo)
    {
        // success turns true only after every step has run, so if any step throws, the finally
        // block disposes the partly built object before the exception leaves the constructor.
        bool success = false;
        try
        {
            // The presenter factory must be installed here, because its callback is the only place
            // where axis label presenters are linked back to this object.
            InitializeMyMembers();

            this.HeaderInfo = headerInfo;

            this.ShowOneGroup = false;
            this.MaximumVisibleTableCount = 10;

            this.CanSelectRow = false; // 行の概念がない
            this.CanSelectColumn = false; // 列の概念がない
            this.CanSelectTable = true;   // テーブルの選択を有効にします。
            this.CanSelectDepth = false; // Depth の選択は無効

            success = true;
        }
        finally
        {
            if (success == false)
            {
                // コンストラクタに成功しなかった場合
                base.Dispose(true);
            }
        }
    }

    // デザイン時サポートで利用できるコンストラクタ
    private DateListViewContents(System.ComponentModel.IContainer container)
    {
        bool success = false;
        try
        {
            //
            // Windows フォーム デザイナ サポートに必要です。
            //
            container.Add(this);
            //
            InitializeComponent();

            success = true;
        }
        finally
        {
            if (success == false)
            {
                // コンストラクタに成功しなかった場合
                base.Dispose(true);
            }
        }
    }

    #endregion




    #region Dispose

    // メモリを解法する処理
    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        // このオブジェクトでありメモリを解放する際の定型処理（dispose）
        if (disposing)  // マネージリソースも解放する場合
        {
            try
            {
                // Only the designer constructor creates components, through InitializeComponent,
                // so instances from the public constructor arrive here with it null.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                // The finally block makes base disposal happen even if disposing components
                // throws.
                base.Dispose(true);
            }
        }
        else
        {
            // ファイナライザ内では、アンマネージリソースだけを Dispose したいときに用いる
            base.Dispose(false);
        }
    }

    #endregion 


    /// <summary>
    /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
    /// コード エディタで変更しないでください。
    /// </summary>
    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
    }


    #region このクラスで提供しているメソッド

    /// <summary>
    /// 【プロパティ】 TimeOfDay相関値計算オブジェクトを返します。
    /// </summary>
    public TimeOfDayCorrelationCalculator TimeOfDayCalc
    {
        get
        {
            return this.m_timeOfDayCalc;
        }
        set
        {
            this.m_timeOfDayCalc = value;
        }
    }

    /// <summary>
    /// 【プロパティ】 日付相関値計算オブジェクトを返します。
    /// </summary>
    public DateCorrelationCalculator DateCalc
    {
        get
        {
            return this.m_dateCalc;
        }
        set
        {
            this.m_dateCalc = value;
        }
    }

    public override string GetZInfoText(int realZ, int logicalGroup, ref bool outHasNextGroupBorder)
    {
        // Without any table group there is no Z-axis layout to consult, so an empty list throws
        // instead of returning a label.
        if (base.TableGroupList.Items.Count <= 0)
        {
            throw new System.InvalidOperationException();
        }

        GridView3DLayoutParam param = this.LayoutParam;
         // The real Z position is mapped to a logical split index using only the first table
         // group's Z-axis layout.
         int zType = base.TableGroupList.Items[0].Layout.ZAxisLayoutInfo.GetLogicalAt(realZ);

         // The result is null unless that index equals the requested group; for example, realZ
         // mapping to 4 with logicalGroup 4 yields a label, while logicalGroup 5 yields null.
         if (logicalGroup != zType)  // 表示の仕方が変わった場合 (groupがzType次第で変化したとき)
         {
             return null;
         }

        // The split's correlation value range is recovered, and its lower bound stands for the
        // whole split, so the label shows the split's first date.
        int zTypeValue = param.ZAxisSplitParam.ConvertLogicalToCorrelationValueRange(zType).LowerBound;

        // A null DateCalc makes this line throw NullReferenceException. The ref flag
        // outHasNextGroupBorder is left exactly as the caller passed it.
        DateTime date = this.DateCalc.RestoreRawData(zTypeValue);
        return date.ToShortDateString();
    }

    public override string GetZMonthDayText(int realZ, int logicalGroup)
    {
        if (base.TableGroupList.Items.Count <= 0)
        {
            throw new System.InvalidOperationException();
        }

        int zType = base.TableGroupList.Items[0].Layout.ZAxisLayoutInfo.GetLogicalAt(realZ);

        if (logicalGroup != zType)  // 表示の仕方が変わった場合 (groupがzType次第で変化したとき)
        {
            return null;
        }

        GridView3DLayoutParam param = this.LayoutParam;
        int zTypeValue = param.ZAxisSplitParam.ConvertLogicalToCorrelationValueRange(zType).LowerBound;

        DateTime date = this.DateCalc.RestoreRawData(zTypeValue);

        // The steps are the same as in GetZInfoText, but the date is formatted with the resource
        // month-day pattern under the current UI culture.
        return string.Format(
            CultureInfo.CurrentUICulture,
            s_dateMothDayFormat,
            date
        );
    }

    protected override string GetItemCountText(int count)
    {
        // The invariant culture is used so the count's digits and separators do not change with
        // the user's culture.
        return string.Format(CultureInfo.InvariantCulture, s_itemCountFormat, count);
    }

    #endregion


    #region 関数

    /// <summary>
    /// レイアウトパラメータの作成
    /// </summary>
    /// <returns></returns>
    protected override GridView3DLayoutParam CreateLayoutParam()
    {
        // CurrentItemsCountInRow comes from a settings instance created anew on each call.
        PhotoThumbnailSettings settings = new PhotoThumbnailSettings();

        // The bounds 0 and 86399 span 86400 integer values when both ends are counted, which
        // equals the split width of 86400 used by both time-of-day splits below.
        Range1D dayValueRange = new Range1D(0, 86399, true);
        Range1D targetDayValueRange = new Range1D(0, 86399, true);
        // Each time-of-day split gets its own Range1D instance even though the values are equal.
        // The two date splits use width 1, and TimeOfDayCalc and DateCalc are captured here, so
        // they must be set first.
        return new GridView3DLayoutParam(
            new LogicalSplitParam(TimeOfDayCalc, true, 86400, true, targetDayValueRange, true),
            new LogicalSplitParam(TimeOfDayCalc, true, 86400, true, dayValueRange, true),
            new LogicalSplitParam(DateCalc, false, 1, false),
            new LogicalSplitParam(DateCalc, false, 1, false),
            new SpreadYCellLayoutRule(settings.CurrentItemsCountInRow, true));
    }

    #endregion

    #region 静的メソッドの呼び出し

    /// <summary>
    /// This runs once per type before first use, and the resources object is disposed right after
    /// both strings are read. An exception here makes the type unusable.
    /// </summary>
    static DateListViewContents()
    {
        using (PhotoServiceResources photoServiceResources = new PhotoServiceResources())
        {
            s_itemCountFormat = photoServiceResources.GetString("GridVewItemCountFormat");
            s_dateMothDayFormat = photoServiceResources.GetString("ZInfoFormat.MonthDay");
        }
    }

    #endregion

    #region オブジェクト状態のセッター

    private void InitializeMyMembers()
    {
        // The first argument is null, so only axis label presenters receive an adjustment
        // callback.
        this.PresenterFactory = new GridView3DPresenterFactory<PhotoItemPresenter, DateListViewAxisLabelPresenter>(
            null, AdjustAxisLabelPresenter
        );
    }

    private void AdjustAxisLabelPresenter(DateListViewAxisLabelPresenter axisLabelPresenter)
    {
        // A null presenter is skipped; any other presenter is given this object as its
        // DateListView.
        if (axisLabelPresenter != null)
        {
            axisLabelPresenter.DateListView = this;
        }
    }

    #endregion
}
}
