/*
 * Supplies the contents of a 3D photo grid whose depth (Z) axis splits items by date through
 * DateCalc. X and Y split by time of day, each through its own calculator: TimeOfDayCalcForX for X
 * and TimeOfDayCalc, which is backed by the Y-axis field, for Y. All three calculators are set
 * from outside and must hold values before CreateLayoutParam builds the splits. The constructor
 * installs a presenter factory, whose callback hands each axis label presenter this object as its
 * DateTimeView, and then allows only table selection. GetZInfoText and GetZMonthDayText map a Z
 * position through the first table group's Z layout and the Z split back to a date label.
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
public class DateTimeViewContents : GridView3DContents
{
    /// <summary>
    /// 必要なデザイナ変数です。
    /// </summary>
    private System.ComponentModel.Container components;

    /// <summary>
    /// 【参照型】 時刻(一日内の)の相関値計算オブジェクト(X列用)
    /// </summary>
    private TimeOfDayCorrelationCalculator m_TimeOfDayCalcForXAxis;
    /// <summary>
    /// 【参照型】 時刻(一日内の)の相関値計算オブジェクト(Y列用)
    /// </summary>
    private TimeOfDayCorrelationCalculator m_TimeOfDayCalcForYAxis;
    /// <summary>
    /// 【参照型】 日付の相関値計算オブジェクト
    /// </summary>
    private DateCorrelationCalculator m_dateCalc;

    /// <summary>
    /// Both strings are filled once by the static constructor and shared by all instances: one for
    /// item counts, the other for the month-day Z label.
    /// </summary>
    private static readonly string s_itemCountFormat;
    private static readonly string s_dateMothDayFormat;

    #region コンストラクタ

    // 3D Grid View を作成するコンテンツ
    // 全ての項目を日付と時間帯で割ります
    public DateTimeViewContents(Com.Pelvitia.PC.MediaSurfing2.Core.GridView3DHeaderInfo headerInfo)
    {
        // success is set only after every step has run, so any exception leaves it false, and the
        // finally block disposes the unfinished object before the exception propagates.
        bool success = false;
        try
        {
            // The presenter factory is installed first, and its callback is what ties axis label
            // presenters to this instance.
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
    private DateTimeViewContents(System.ComponentModel.IContainer container)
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
                // Only InitializeComponent, which the designer constructor calls, creates
                // components, so after the public constructor it is null here.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                // Placing this in finally keeps base disposal running even when disposing
                // components throws.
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
    /// 【プロパティ】 TimeOfDay相関値計算オブジェクトを返します。(X軸用)
    /// </summary>
    public TimeOfDayCorrelationCalculator TimeOfDayCalcForX
    {
        get
        {
            return this.m_TimeOfDayCalcForXAxis;
        }
        set
        {
            this.m_TimeOfDayCalcForXAxis = value;
        }
    }
    /// <summary>
    /// 【プロパティ】 TimeOfDay相関値計算オブジェクトを返します。
    /// </summary>
    public TimeOfDayCorrelationCalculator TimeOfDayCalc
    {
        // Despite its name, this property reads and writes m_TimeOfDayCalcForYAxis, and
        // CreateLayoutParam uses it for the Y split.
        get
        {
            return this.m_TimeOfDayCalcForYAxis;
        }
        set
        {
            this.m_TimeOfDayCalcForYAxis = value;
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
        // An empty table group list leaves no Z layout to read, so it is reported as
        // InvalidOperationException.
        if (base.TableGroupList.Items.Count <= 0)
        {
            throw new System.InvalidOperationException();
        }

        GridView3DLayoutParam param = this.LayoutParam;
         // The logical split index for the real Z position comes from the first table group's
         // Z-axis layout only.
         int zType = base.TableGroupList.Items[0].Layout.ZAxisLayoutInfo.GetLogicalAt(realZ);

         // The method answers only for the requested group; for example, realZ mapping to index 2
         // with logicalGroup 2 gives a date, while any other logicalGroup gives null.
         if (logicalGroup != zType)  // 表示の仕方が変わった場合 (groupがzType次第で変化したとき)
         {
             return null;
         }

        // The lower bound of the split's correlation value range represents the split, so the
        // label names its first date.
        int zTypeValue = param.ZAxisSplitParam.ConvertLogicalToCorrelationValueRange(zType).LowerBound;

        // DateCalc must be set, or NullReferenceException follows. outHasNextGroupBorder is never
        // assigned and returns as passed.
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

        // The path is identical to GetZInfoText up to the date, which is then formatted with the
        // resource month-day pattern under the current UI culture.
        return string.Format(
            CultureInfo.CurrentUICulture,
            s_dateMothDayFormat,
            date
        );
    }

    protected override string GetItemCountText(int count)
    {
        // Formatting under the invariant culture keeps the count's appearance the same in every
        // user culture.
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
        // The bounds 0 and 239 span 240 integer values when both ends are counted, the same number
        // as the Y split width of 240 below.
        Range1D targetDayValueRange = new Range1D(0, 239, true);
        // The items-per-row value is read from a settings instance created on each call.
        PhotoThumbnailSettings settings = new PhotoThumbnailSettings();
        return new GridView3DLayoutParam(

            // X 軸、Y 軸の情報
            new LogicalSplitParam(TimeOfDayCalcForX, true, 60, true, targetDayValueRange, true),
            new LogicalSplitParam(TimeOfDayCalc, true, 240, false),

            // Z 軸の情報
            new LogicalSplitParam(DateCalc, false, 1, false),
            new LogicalSplitParam(DateCalc, false, 1, false),
         
            // X 軸 Y 軸の配置法
            new SpreadYCellLayoutRule(settings.CurrentItemsCountInRow / 4, true)
        );
    }

    #endregion

    #region 静的メソッドの呼び出し

    /// <summary>
    /// The type initializer runs once before first use and disposes the resources object after
    /// reading both strings. If it throws, the type cannot be used.
    /// </summary>
    static DateTimeViewContents()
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
        // Passing null as the first argument means only axis label presenters get an adjustment
        // callback.
        this.PresenterFactory = new GridView3DPresenterFactory<PhotoItemPresenter, DateTimeViewAxisLabelPresenter>(
            null, AdjustAxisLabelPresenter
        );
    }

    private void AdjustAxisLabelPresenter(DateTimeViewAxisLabelPresenter axisLabelPresenter)
    {
        // A null presenter is ignored; otherwise the presenter's DateTimeView is set to this
        // object.
        if (axisLabelPresenter != null)
        {
            axisLabelPresenter.DateTimeView = this;
        }
    }

    #endregion
}
}
