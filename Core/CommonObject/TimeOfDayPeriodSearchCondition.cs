/*
 * Filters timestamps by time of day between a beginning and an ending time, both inclusive. A
 * range whose beginning is not before its ending wraps past midnight. The constructor's defaults
 * are kept for LoadDefault, and the setters raise property-change notifications. Satisfy compares
 * the value's time of day, optionally recalculated by a DateTimeUtility, against the current
 * bounds. SaveCondition and LoadCondition move the bounds to and from a Pair so a caller that does
 * not know the concrete type can store and restore them.
 */
using System.ComponentModel;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    /// <summary>
    /// 時刻による検索条件を表すクラス
    /// </summary>
    public class TimeOfDayPeriodSearchCondition : SearchCondition<System.DateTime, Pair<System.TimeSpan, System.TimeSpan>>
    {
        /// <summary>
        /// Bounds given to the constructor, stored as given with no truncation.
        /// </summary>
        System.TimeSpan m_defaultBeginningTime;
        System.TimeSpan m_defaultEndingTime;

        System.TimeSpan m_beginningTime;
        System.TimeSpan m_endingTime;

        /// <summary>
        /// Null means Satisfy uses the value's plain time of day.
        /// </summary>
        Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.DateTimeUtility m_dateTimeUtility = null;

        public TimeOfDayPeriodSearchCondition ( string targetMetadataClassName, System.TimeSpan defaultBeginningTime, System.TimeSpan defaultEndingTime )
            : base ( targetMetadataClassName )
        {
            m_defaultBeginningTime      = defaultBeginningTime;
            m_defaultEndingTime         = defaultEndingTime;

            m_beginningTime             = m_defaultBeginningTime;
            m_endingTime                = m_defaultEndingTime;

            // Starts switched on, with the current bounds equal to the defaults.
            this.Active                 = true;
        }

        /// <summary>
        /// 初期指定の開始時刻
        /// </summary>
        public System.TimeSpan DefaultBeginningTime
        {
            get
            {
                return ( m_defaultBeginningTime );
            }
        }

        /// <summary>
        /// 初期指定の終了時刻
        /// </summary>
        public System.TimeSpan DefaultEndingTime
        {
            get
            {
                return ( m_defaultEndingTime );
            }
        }

        /// <summary>
        /// 指定されている開始時刻
        /// </summary>
        public System.TimeSpan BeginningTime
        {
            get
            {
                return ( m_beginningTime );
            }
            set
            {
                m_beginningTime = value;

                OnPropertyChanged ( new PropertyChangedEventArgs ( "BeginningTime" ) );
            }
        }

        /// <summary>
        /// 指定されている終了時刻
        /// </summary>
        public System.TimeSpan EndingTime
        {
            get
            {
                return ( m_endingTime );
            }
            set
            {
                m_endingTime = value;

                OnPropertyChanged ( new PropertyChangedEventArgs ( "EndingTime" ) );
            }
        }

        /// <summary>
        /// 日付ユーティリティ。 日付の判断方法に、0時を新しい日の始めとするか、サーバーの保有時刻データから日の始まりを決定するかを指定します。
        /// </summary>
        public Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.DateTimeUtility DateTimeUtility
        {
            get
            {
                return ( m_dateTimeUtility );
            }
            set
            {
                m_dateTimeUtility = value;
            }
        }


        /// <summary>
        /// 指定の値が条件を満たしているかを判定する
        /// </summary>
        public override bool Satisfy ( System.DateTime targetValue )
        {
            System.TimeSpan targetValueTimeOfDay = targetValue.TimeOfDay;
            System.TimeSpan beginningTime = this.BeginningTime;
            System.TimeSpan endingTime = this.EndingTime;
            if ( this.DateTimeUtility != null )
            {
                System.TimeSpan timeSpan = targetValue.TimeOfDay;
                // With a utility set, the time of day is replaced by what the utility computes
                // from it. Only the value is recalculated; the bounds are compared as stored.
                targetValueTimeOfDay = this.DateTimeUtility.CalculateTimeFromFirstTimeOfDay ( timeSpan );
            }

            // A beginning before the ending is an ordinary range: with 09:00 to 17:00, 12:00
            // passes and 18:00 fails.
            if ( beginningTime < endingTime )
            {
                return ( beginningTime <= targetValueTimeOfDay &&
                    targetValueTimeOfDay <= endingTime );
            }
            else
            {
                // Otherwise the range wraps past midnight: with 22:00 to 02:00, 23:30 passes the
                // second test and 01:00 the first, while 12:00 fails. Equal bounds also land here
                // and accept every time, since each value is either at or below the shared bound
                // or at or above it.
                return
                    (
                    ( targetValueTimeOfDay <= endingTime )
                    ||
                    ( beginningTime <= targetValueTimeOfDay )
                    );
            }
        }

        /// <summary>
        /// デフォルトの条件にする
        /// </summary>
        public override void LoadDefault ()
        {
            this.BeginningTime = this.DefaultBeginningTime;
            this.EndingTime = this.DefaultEndingTime;
        }

        /// <summary>
        /// SearchConditionCollection のメソッドから呼ばれる。 細かい型を知らない SearchConditionCollection へのデータを渡すために使う
        /// </summary>
        protected override Pair<System.TimeSpan, System.TimeSpan> SaveCondition ()
        {
            System.TimeSpan beginningTime = this.BeginningTime;
            System.TimeSpan endingTime = this.EndingTime;
            // The beginning goes in First and the ending in Second, the order LoadCondition reads
            // back.
            Pair<System.TimeSpan, System.TimeSpan> condition = new Pair<System.TimeSpan, System.TimeSpan> ( beginningTime, endingTime );
            return ( condition );
        }

        /// <summary>
        /// SearchConditionCollection のメソッドから呼ばれる。 細かい型を知らない SearchConditionCollection の機能で、データをロードする
        /// </summary>
        protected override void LoadCondition ( Pair<System.TimeSpan, System.TimeSpan> condition )
        {
            // Fields are set directly, so both bounds are in place before either notification
            // fires.
            m_beginningTime = condition.First;
            m_endingTime = condition.Second;

            OnPropertyChanged ( new PropertyChangedEventArgs ( "BeginningTime" ) );
            OnPropertyChanged ( new PropertyChangedEventArgs ( "EndingTime" ) );
            return;
        }

        /// <summary>
        /// 指定の値が正しい条件を示しているかを検証する。 この検証の実行には、現状  Satisfy メソッドは使っていないので注意されたし
        /// </summary>
        public bool VerifyValidCondition ( System.TimeSpan beginningTimeCandidate, System.TimeSpan endingTimeCandidate )
        {
            bool satisfy = false;
            satisfy = true;

            return ( satisfy );
        }
    }
}
