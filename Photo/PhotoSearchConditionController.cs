/*
 * Holds four photo search conditions (a date-time period, a month-day, a photographic-object
 * condition and a camera model) and keeps them registered in the inherited SearchConditions
 * collection. Each condition property's setter swaps the old instance out of the collection and
 * the new one in. The parameterless constructor builds all four with defaults derived from photo
 * date settings and the first and last entries of the photographing date list. Save copies the two
 * date enabled flags from Control into the date conditions before the base save, so Control must
 * be set beforehand. SaveWithoutDateOptionEnabledState skips that copy.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
/// <summary>
/// 【型】: 検索コントローラ
/// 【機能】 : 写真の検索条件（撮影日時の期間、撮影月日、顔、カメラの機種）を保持し、
/// CommonComponents.SearchConditionController の検索条件一覧に登録します。
/// </summary>
public class PhotoSearchConditionController : SearchConditionController
{
    #region ---private変数

    /// <summary>
    /// 必要なデザイナ変数です。
    /// </summary>
    private System.ComponentModel.Container components;

    /// <summary>
    /// 【参照型】 【プロパティ格納変数】:  検索条件を入力するコントロール
    /// </summary>
    private PhotoSearchConditionControl m_control;
        
    /// <summary>
    /// 【参照型】 【プロパティ格納変数】 検索条件: この項目は、撮影日付（時刻を含む日時）のみで絞り込みに使用する。
    /// </summary>
    private DateTimePeriodSearchCondition m_dateTimePeriodCondition;
    /// <summary>
    /// 【参照型】 【プロパティ格納変数】 検索条件: この項目は、撮影日付（時刻を含まない日付のみ）のみで絞り込みに使用する。
    /// </summary>
    private MonthDaySearchCondition m_monthDayCondition;
    /// <summary>
    /// 【参照型】 【プロパティ格納変数】 検索条件: 顔
    /// </summary>
    private PhotographicObjectSearchCondition m_photographicObjectCondition;
    /// <summary>
    /// 【参照型】 【プロパティ格納変数】 検索条件: カメラで絞る際の情報のコンディション
    /// </summary>
    private CameraModelSearchCondition m_cameraModelCondition;

    #endregion


    #region ---privateメソッド

    #region コンストラクタ

    /// <summary>
    /// デザイナ用
    /// </summary>
    /// <param name="container"></param>
    public PhotoSearchConditionController(System.ComponentModel.IContainer container) // デザイン時サポートで利用できるコンストラクタ
    {
        // success is set only after both steps complete; if either throws, the finally block
        // disposes the object before the exception propagates.
        bool success = false;
        try
        {
            // This constructor calls only InitializeComponent, not InitializeMembers, so it leaves
            // the four condition properties unset.
            container.Add(this);
            InitializeComponent();
            success = true;
        }
        finally
        {
            if (success == false)
            {
                base.Dispose(true);
            }
        }
    }
    public PhotoSearchConditionController()
    {
        bool success = false;
        try
        {
            // InitializeMembers runs after InitializeComponent and registers each condition
            // through its property setter; any exception on the way triggers disposal in finally.
            InitializeComponent();
            InitializeMembers();
            success = true;
        }
        finally
        {
            if (success == false)
            {
                base.Dispose(true);
            }
        }
    }

    #endregion コンストラクタ

    #region Dispose
    protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
    {
        if (disposing)  // マネージリソースも解放する場合
        {
            try
            {
                // components is created by InitializeComponent, which both constructors call, but
                // the null check still covers a constructor that threw before reaching it.
                if (components != null)
                {
                    components.Dispose();
                }
            }
            finally
            {
                // The base class is disposed even if disposing components throws.
                base.Dispose(true);
            }
        }
        else
        {
            base.Dispose(false);
        }
    }
    #endregion Dispose

    private void InitializeComponent()
    {
        components = new System.ComponentModel.Container();
    }

    #endregion privateメソッド



    #region プロパティ

    /// <summary>
    /// 【プロパティ】 写真の撮影日時の期間で絞るキーの初期化・セット
    /// </summary>
    /// <value>---</value>
    public DateTimePeriodSearchCondition DateTimePeriodCondition
    {
        get
        {
            return m_dateTimePeriodCondition;
        }
        set
        {
            // The old instance is removed before the new one is added, so a replacement is not
            // left registered next to its predecessor. On the first assignment the field is still
            // null when Remove is called.
            SearchConditions.Remove(m_dateTimePeriodCondition);
            m_dateTimePeriodCondition = value;
            SearchConditions.Add(value);
        }
    }

    /// <summary>
    /// 【プロパティ】 写真の撮影月日で絞るキーの初期化・セット
    /// </summary>
    /// <value>---</value>
    public MonthDaySearchCondition MonthDayCondition
    {
        get
        {
            return m_monthDayCondition;
        }
        set
        {
            // The swap order matches DateTimePeriodCondition: remove the current instance, store
            // the new one, then add it.
            SearchConditions.Remove(m_monthDayCondition);
            m_monthDayCondition = value;
            SearchConditions.Add(value);
        }
    }

    /// <summary>
    /// 【プロパティ】 顔で絞るキーの初期化・セット
    /// </summary>
    /// <value>顔で絞るキーの値</value>
    public PhotographicObjectSearchCondition PhotographicObjectCondition
    {
        get
        {
            return m_photographicObjectCondition;
        }
        set
        {
            // The same remove, store and add sequence applies here.
            SearchConditions.Remove(m_photographicObjectCondition);
            m_photographicObjectCondition = value;
            SearchConditions.Add(value);
        }
    }

    /// <summary>
    /// 【プロパティ】 カメラの機種で絞るキーの初期化・セット
    /// </summary>
    /// <value>カメラの機種で絞るキーの値</value>
    public CameraModelSearchCondition CameraModelCondition
    {
        get
        {
            return m_cameraModelCondition;
        }
        set
        {
            // The same remove, store and add sequence applies here.
            SearchConditions.Remove(m_cameraModelCondition);
            m_cameraModelCondition = value;
            SearchConditions.Add(value);
        }
    }


    /// <summary>
    /// 【プロパティ】 検索条件を入力する PhotoSearchConditionControl を設定/取得します。
    /// </summary>
    public PhotoSearchConditionControl Control
    {
        get
        {
            return m_control;
        }
        set
        {
            m_control = value;
        }
    }

    #endregion プロパティ

    #region クラスが継承しているメソッドのオーバーライド

    public override void Save()
    {
        // The UI's enabled flags decide which date conditions are active; Control and both
        // conditions must be non-null here, or NullReferenceException follows.
        DateTimePeriodCondition.Active = Control.PhotographingPeriodEnabled;

        MonthDayCondition.Active = Control.PhotographingDateEnabled;

        // The flags are copied before base.Save so they are already in place when the base save
        // runs.
        base.Save();
    }

    #endregion クラスが継承しているメソッドのオーバーライド

    internal void SaveWithoutDateOptionEnabledState()
    {
        // The base save runs with the Active flags of the date conditions left as they are,
        // instead of overwriting them from Control.
        base.Save();
    }

    #region ---関数

    /// <summary>
    /// このクラスが使用しているメンバの初期化をおこなう。
    /// </summary>
    private void InitializeMembers()
    {
        DateTimeUtility utility;
        DateTime today, endingToday;

        PhotoDateTimeSettings photoDateTimeSettings = new PhotoDateTimeSettings();
        TimeSpan firstTimeOfDay = photoDateTimeSettings.FirstTimeOfDay;

        // The same utility, built from the configured first day of week and first time of day,
        // adjusts the period bounds below and is then handed to the period condition, so both use
        // one day boundary.
        utility = new DateTimeUtility(photoDateTimeSettings.FirstDayOfWeek, firstTimeOfDay);

        // With no photographing dates recorded, both bounds stay at DateTime.Today, giving a
        // period from today to today.
        endingToday = DateTime.Today;
        today = DateTime.Today;

        if (PhotographingDateTimeManager.Instance.ValueList.Count > 0)
        {
            DateTime first;
            DateTime last;
            // The first list entry becomes the start bound (held in today) and the last becomes
            // the end bound, each adjusted by the configured first time of day.
            first = PhotographingDateTimeManager.Instance.ValueList[0];
            last = PhotographingDateTimeManager.Instance.ValueList[PhotographingDateTimeManager.Instance.ValueList.Count - 1];

            today = utility.AdjustDateByFirstTimeOfDay(first);
            endingToday = utility.AdjustDateByFirstTimeOfDay(last);
        }

        #region 検索するキーを決める
        // Assigning through the property registers the new condition in SearchConditions.
        DateTimePeriodCondition = new DateTimePeriodSearchCondition(
            PhotographingDateTimeMetadata.MyClassName, // key
            today, // from
            endingToday); // to
        // The utility is set after construction, on the instance that is already registered.
        DateTimePeriodCondition.DateTimeUtility = utility;

        // Assigning each condition through its property registers it in SearchConditions.
        MonthDayCondition = new MonthDaySearchCondition(PhotographingDateTimeMetadata.MyClassName, -1, -1, -1, -1, -1, -1);
        PhotographicObjectCondition = new PhotographicObjectSearchCondition(FaceListMetadata.MyClassName, 0);
        CameraModelCondition = new CameraModelSearchCondition(CameraModelMetadata.MyClassName);
        #endregion

        #region 初期化
        // The period, face and camera conditions start active, and the month-day condition starts
        // inactive.
        DateTimePeriodCondition.Active = true; // 時刻
        MonthDayCondition.Active = false;  // 日付
        PhotographicObjectCondition.Active = true;     // 顔
        CameraModelCondition.Active = true;

        // The controller itself starts inactive, whatever its individual conditions are set to.
        this.Active = false; // コントローラ自体は初期状態では無効にしておく
        #endregion

    }

    #endregion

}
}
