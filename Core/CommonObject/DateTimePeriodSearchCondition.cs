/*
 * Filters timestamps by an inclusive range of calendar dates. The default and current bounds are
 * stored as dates only. The setters and LoadDefault raise property-change notifications. Satisfy
 * compares the date part of a value, optionally shifted by a DateTimeUtility, against the current
 * bounds. SaveCondition and LoadCondition turn the current bounds into and out of a Pair, so a
 * caller that does not know the concrete type can store and restore them. VerifyValidCondition
 * checks a candidate range without touching the stored bounds.
 */
using System.ComponentModel;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    /// <summary>
    /// 日付の期間による検索条件を表すクラス
    /// </summary>
    public class DateTimePeriodSearchCondition : SearchCondition<System.DateTime, Pair<System.DateTime, System.DateTime>>
    {
        /// <summary>
        /// Bounds given to the constructor, kept as dates only; LoadDefault and the Clear methods
        /// put the current bounds back to these.
        /// </summary>
        System.DateTime m_defaultBeginningDate;
        System.DateTime m_defaultEndingDate;

        /// <summary>
        /// Current bounds, both inclusive; Satisfy reads them through the properties.
        /// </summary>
        System.DateTime m_beginningDate;
        System.DateTime m_endingDate;

        /// <summary>
        /// Null means Satisfy uses the plain calendar date of the value.
        /// </summary>
        Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.DateTimeUtility m_dateTimeUtility = null;

        public DateTimePeriodSearchCondition ( string targetMetadataClassName, System.DateTime defaultBeginningDate, System.DateTime defaultEndingDate )
            : base ( targetMetadataClassName )
        {
            // .Date drops the time of day, so a bound such as 15:30 acts as the start of its day.
            m_defaultBeginningDate      = defaultBeginningDate.Date;
            m_defaultEndingDate         = defaultEndingDate.Date;

            m_beginningDate             = m_defaultBeginningDate;
            m_endingDate                = m_defaultEndingDate;

            // The condition starts switched on, with the current bounds equal to the defaults.
            this.Active                 = true;
        }

        /// <summary>
        /// 初期指定の開始日
        /// </summary>
        public System.DateTime DefaultBeginningDate
        {
            get
            {
                return ( m_defaultBeginningDate );
            }
        }

        /// <summary>
        /// 初期指定の終了日
        /// </summary>
        public System.DateTime DefaultEndingDate
        {
            get
            {
                return ( m_defaultEndingDate );
            }
        }

        /// <summary>
        /// 指定されている開始日
        /// </summary>
        public System.DateTime BeginningDate
        {
            get
            {
                return ( m_beginningDate );
            }
            set
            {
                // Cutting to the date keeps Satisfy at whole-day granularity, so a value at 23:59
                // on the ending day still passes.
                m_beginningDate = value.Date;

                OnPropertyChanged ( new PropertyChangedEventArgs ( "BeginningDate" ) );
            }
        }

        /// <summary>
        /// 指定されている終了日
        /// </summary>
        public System.DateTime EndingDate
        {
            get
            {
                return ( m_endingDate );
            }
            set
            {
                m_endingDate = value.Date;

                OnPropertyChanged ( new PropertyChangedEventArgs ( "EndingDate" ) );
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
            System.DateTime dateTime = targetValue.Date;
            if ( this.DateTimeUtility != null )
            {
                // With a utility set, the date of its adjusted value replaces the plain date, so
                // the day a value counts toward follows the utility's start of day.
                dateTime = this.DateTimeUtility.AdjustDateByFirstTimeOfDay ( targetValue ).Date;
            }

            // Both ends are inclusive; when BeginningDate is after EndingDate, no value passes.
            return ( dateTime >= this.BeginningDate && dateTime <= this.EndingDate ? true : false );
        }

        /// <summary>
        /// デフォルトの条件にする
        /// </summary>
        public override void LoadDefault ()
        {
            this.BeginningDate = this.DefaultBeginningDate;
            this.EndingDate = this.DefaultEndingDate;
        }

        /// <summary>
        /// 開始の日を、すべてを許可する条件に設定する
        /// </summary>
        [System.Obsolete ("使わないでください")]
        public void ClearBeginningDate ()
        {
            this.BeginningDate = this.DefaultBeginningDate;
        }

        /// <summary>
        /// 終了の日を、すべてを許可する条件に設定する
        /// </summary>
        [System.Obsolete ("使わないでください")]
        public void ClearEndingDate ()
        {
            this.EndingDate = this.DefaultEndingDate;
        }

        /// <summary>
        /// SearchConditionCollection のメソッドから呼ばれる。 細かい型を知らない SearchConditionCollection へのデータを渡すために使う
        /// </summary>
        protected override Pair<System.DateTime, System.DateTime> SaveCondition ()
        {
            System.DateTime beginningDate = this.BeginningDate;
            System.DateTime endingDate = this.EndingDate;
            // The pair holds the beginning in First and the ending in Second, the order
            // LoadCondition reads back.
            Pair<System.DateTime, System.DateTime> condition = new Pair<System.DateTime, System.DateTime> ( beginningDate, endingDate );
            return ( condition );
        }

        /// <summary>
        /// SearchConditionCollection のメソッドから呼ばれる。 細かい型を知らない SearchConditionCollection の機能で、データをロードする
        /// </summary>
        protected override void LoadCondition ( Pair<System.DateTime, System.DateTime> condition )
        {
            // Fields are written directly, so both bounds are in place before either notification
            // fires; the values are used exactly as they arrive in the pair.
            m_beginningDate = condition.First;
            m_endingDate    = condition.Second;

            OnPropertyChanged ( new PropertyChangedEventArgs ( "BeginningDate" ) );
            OnPropertyChanged ( new PropertyChangedEventArgs ( "EndingDate" ) );
            return;
        }

        /// <summary>
        /// 指定の値が正しい条件を示しているかを検証する。 この検証の実行には、現状  Satisfy メソッドは使っていないので注意されたし
        /// </summary>
        public bool VerifyValidCondition ( System.DateTime beginningDateCandidate, System.DateTime endingDateCandidate )
        {
            bool satisfy                = false;
            // Equal dates count as valid, giving a one-day range.
            if ( beginningDateCandidate <= endingDateCandidate )
            {
                satisfy = true;
            }

            return ( satisfy );
        }
    }
}
