/*
 * Filters timestamps by a span given as separate year, month and day numbers for each end, where
 * -1 leaves a year unset and a month or day of 0 or less leaves that end of the month-day span
 * open. Satisfy first narrows by year, then compares the item's date against month-day bounds
 * rebuilt in the item's own year, so a span such as 12/9..1/7 can wrap across the new year. Each
 * setter raises a change notification and then recomputes Active, which depends only on whether at
 * least one end has both a month and a day. SaveCondition and LoadCondition carry the six numbers
 * as a MonthDay, so code that knows only the base type can store and restore them.
 */
using System.ComponentModel;
using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    /// <summary>
    /// 月・日によって指定した期間の検索条件を表現するクラス
    /// </summary>
    public class MonthDaySearchCondition : SearchCondition<System.DateTime, MonthDay>
    {
        /// <summary>
        /// Defaults are fixed at construction and are what LoadDefault and the Clear methods copy
        /// back; nothing here checks that they form a real date.
        /// </summary>
        int m_defaultBeginningYear;
        int m_defaultBeginningMonth;
        int m_defaultBeginningDay;
        int m_defaultEndingYear;
        int m_defaultEndingMonth;
        int m_defaultEndingDay;

        /// <summary>
        /// Current bounds read by Satisfy. A year of -1 means unset, while a month and day count as
        /// set only when both are above 0; Satisfy can also rewrite the two years when they are
        /// reversed.
        /// </summary>
        int m_beginningYear;
        int m_beginningMonth;
        int m_beginningDay;
        int m_endingYear;
        int m_endingMonth;
        int m_endingDay;
        
        public MonthDaySearchCondition ( string targetMetadataClassName,
            int defaultBeginningYear, int defaultBeginningMonth, int defaultBeginningDay,
            int defaultEndingYear, int defaultEndingMonth, int defaultEndingDay )
            :
            base ( targetMetadataClassName )
        {
            m_defaultBeginningYear = defaultBeginningYear;
            m_defaultBeginningMonth = defaultBeginningMonth;
            m_defaultBeginningDay = defaultBeginningDay;
            m_defaultEndingYear = defaultEndingYear;
            m_defaultEndingMonth = defaultEndingMonth;
            m_defaultEndingDay = defaultEndingDay;

            m_beginningYear = defaultBeginningYear;
            m_beginningMonth = defaultBeginningMonth;
            m_beginningDay = defaultBeginningDay;
            m_endingYear = defaultEndingYear;
            m_endingMonth = defaultEndingMonth;
            m_endingDay = defaultEndingDay;

            // Active is derived from the copied bounds rather than forced to true, so a condition
            // built with no month-day on either end starts inactive.
            UpdateActiveState();
        }

        /// <summary>
        /// 初期指定の開始年
        /// </summary>
        public int DefaultBeginningYear
        {
            get { return m_defaultBeginningYear; }
        }

        /// <summary>
        /// 初期指定の開始月
        /// </summary>
        public int DefaultBeginningMonth
        {
            get { return m_defaultBeginningMonth; }
        }

        /// <summary>
        /// 初期指定の開始日
        /// </summary>
        public int DefaultBeginningDay
        {
            get { return m_defaultBeginningDay; }
        }

        /// <summary>
        /// 初期指定の終了年
        /// </summary>
        public int DefaultEndingYear
        {
            get { return m_defaultEndingYear; }
        }

        /// <summary>
        /// 初期指定の終了月
        /// </summary>
        public int DefaultEndingMonth
        {
            get { return m_defaultEndingMonth; }
        }

        /// <summary>
        /// 初期指定の終了日
        /// </summary>
        public int DefaultEndingDay
        {
            get { return m_defaultEndingDay; }
        }

        /// <summary>
        /// 指定されている開始年
        /// </summary>
        public int BeginningYear
        {
            get { return m_beginningYear; }
            set
            {
                // Each setter stores the value before notifying and recomputing Active, so
                // listeners and Active both see the new number; setting several parts in a row
                // passes through intermediate combinations, each with its own notification.
                m_beginningYear = value;

                OnPropertyChanged(new PropertyChangedEventArgs("BeginningYear"));
                UpdateActiveState();
            }
        }

        /// <summary>
        /// 指定されている開始月
        /// </summary>
        public int BeginningMonth
        {
            get { return m_beginningMonth; }
            set
            {
                m_beginningMonth = value;

                OnPropertyChanged(new PropertyChangedEventArgs("BeginningMonth"));
                UpdateActiveState();
            }
        }

        /// <summary>
        /// 指定されている開始日
        /// </summary>
        public int BeginningDay
        {
            get { return m_beginningDay; }
            set
            {
                m_beginningDay = value;

                OnPropertyChanged(new PropertyChangedEventArgs("BeginningDay"));
                UpdateActiveState();
            }
        }

        /// <summary>
        /// 指定されている終了年
        /// </summary>
        public int EndingYear
        {
            get { return m_endingYear; }
            set
            {
                m_endingYear = value;

                OnPropertyChanged(new PropertyChangedEventArgs("EndingYear"));
                UpdateActiveState();
            }
        }

        /// <summary>
        /// 指定されている終了月
        /// </summary>
        public int EndingMonth
        {
            get { return m_endingMonth; }
            set
            {
                m_endingMonth = value;

                OnPropertyChanged(new PropertyChangedEventArgs("EndingMonth"));
                UpdateActiveState();
            }
        }

        /// <summary>
        /// 指定されている終了日
        /// </summary>
        public int EndingDay
        {
            get { return m_endingDay; }
            set
            {
                m_endingDay = value;

                OnPropertyChanged(new PropertyChangedEventArgs("EndingDay"));
                UpdateActiveState();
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
            //// 期間のすべてを指定していなければ、いつでもOK
            if ( this.BeginningYear == -1 && this.BeginningMonth == -1 && this.BeginningDay == -1 &&
                this.EndingYear == -1 && this.EndingMonth == -1 && this.EndingDay == -1 )
            {
                // The shortcut needs every one of the six numbers to be exactly -1; a month or day
                // of 0 is not caught here and is handled as an open bound further down.
                return ( true );
            }

            // Only the date part is compared, so the time of day never matters; the utility may
            // move an early-hours timestamp onto the previous date before truncation.
            System.DateTime dateTime = targetValue.Date;
            if ( this.DateTimeUtility != null )
            {
                dateTime = this.DateTimeUtility.AdjustDateByFirstTimeOfDay ( targetValue ).Date;
            }

            //// <指定の方法>
            //// 西暦での開始が指定されている場合
            //// 西暦での終了が指定されている場合
            //// に、それぞれの年と終了年を判定する
            int beginningYear = this.BeginningYear;
            // Only -1 marks a year as unset, so any other value, including 0, takes part in the
            // year test.
            if ( beginningYear != -1 )
            {
                int endingYear = this.EndingYear;

                if ( endingYear != -1 )
                {
                    // Reversed years are swapped and written back through the setters, so
                    // evaluating a value changes the stored condition and raises change
                    // notifications. For example 2010..2005 becomes 2005..2010.
                    if ( beginningYear > endingYear )
                    {
                        int temp        = beginningYear;
                        this.BeginningYear  = endingYear;
                        this.EndingYear     = temp;
                    }

                    // The properties are reread after a possible swap, so the test always uses the
                    // ordered pair; the local beginningYear keeps the old value but is only
                    // compared against -1 below. For example, with 2005..2010 an item from 2007
                    // passes and one from 2011 returns false.
                    if ( (this.BeginningYear <= dateTime.Year && this.EndingYear >= dateTime.Year) == false )
                    {
                        return ( false );
                    }
                }
            }

            // 西暦での開始が指定されている場合
            // 西暦での終了が指定されていない場合
            if ( beginningYear != -1 && this.EndingYear == -1 )
            {
                // With only a start year, the item's year must equal it exactly rather than be on
                // or after it.
                if ( beginningYear != dateTime.Year )
                {
                    return ( false );
                }
            }
            // 西暦での開始が指定されていない場合
            // 西暦での終了が指定されている場合
            else if ( ( beginningYear == -1) && this.EndingYear != -1 )
            {
                // With only an end year, the item's year must equal it exactly. When both years
                // are set, neither of these branches runs, because the range test above has
                // already decided.
                if ( this.EndingYear != dateTime.Year )
                {
                    return ( false );
                }
            }
            //// 西暦での開始・終了が指定されていないので、年での判定を行わずに、月日の判定を行う


            //// <指定の方法>
            //// 月での開始と日での開始が指定されている場合
            //// 月での終了と日での終了が指定されている場合
            //// に、それぞれ月日から日付に変換される

            //// <注意・２月29日の取りあつかい>
            //// うるう年ではない場合の ２月29日を特別あつかいして、２月28日として判定します
            System.DateTime beginningDate = new System.DateTime();
            // The month-day bounds are rebuilt in the item's own year, so once the year test has
            // passed only month and day decide, and the same span repeats every year.
            int beginningMonth = this.BeginningMonth;
            // A month or day of 0 or less leaves this end of the span open.
            if ( beginningMonth > 0 && this.BeginningDay > 0 )
            {
                // An exact month-day match on either end returns at once, before any
                // year-dependent date is built.
                if ( beginningMonth == dateTime.Month && this.BeginningDay == dateTime.Day )
                {
                    return ( true );
                }
                else if ( this.BeginningMonth == 2 && System.DateTime.IsLeapYear ( dateTime.Year ) == false && this.BeginningDay == 29 )
                {
                    // February 29 in a non-leap item year becomes February 28, so a span starting
                    // on 2/29 still has a start date in a year such as 2023, where it begins on
                    // Feb 28.
                    beginningDate = new System.DateTime ( dateTime.Year, this.BeginningMonth, 28 );
                }
                else
                {
                    // A month-day that does not exist, such as 4/31 or month 13, makes the
                    // DateTime constructor throw ArgumentOutOfRangeException during evaluation,
                    // because nothing earlier checks the numbers.
                    beginningDate = new System.DateTime ( dateTime.Year, this.BeginningMonth, this.BeginningDay );
                }

            }
            else
            {
                // MinValue lets the final comparisons treat an open start the same as a real one,
                // since every date is on or after it.
                beginningDate = System.DateTime.MinValue;
            }

            System.DateTime endingDate = new System.DateTime();
            int endingMonth = this.EndingMonth;
            if ( endingMonth > 0 && this.EndingDay > 0 )
            {
                // The end side mirrors the start side: an exact month-day match returns true at
                // once, 2/29 falls back to 2/28 in non-leap years, and an open end becomes
                // MaxValue.
                if ( endingMonth == dateTime.Month && this.EndingDay == dateTime.Day )
                {
                    return ( true );
                }
                else if ( this.EndingMonth == 2 && System.DateTime.IsLeapYear ( dateTime.Year ) == false && this.EndingDay == 29 )
                {
                    endingDate = new System.DateTime ( dateTime.Year, this.EndingMonth, 28 );
                }
                else
                {
                    endingDate = new System.DateTime ( dateTime.Year, this.EndingMonth, this.EndingDay );
                }
            }
            else
            {
                endingDate = System.DateTime.MaxValue;
            }

            bool satisfy = false;
            // With both month-day bounds set the span may wrap across the new year; an open
            // bound (MinValue / MaxValue) leaves its side of the span open.
            if ( ( beginningDate > System.DateTime.MinValue ) && ( endingDate < System.DateTime.MaxValue ) )
            {
                // The wrap test compares the raw month and day numbers, not the built dates, so
                // the 2/29 to 2/28 fallback never changes which branch is chosen.
                beginningMonth = this.BeginningMonth;
                endingMonth = this.EndingMonth;

                // A start later than the end wraps across the new year. For example 12/9..1/7
                // matches Dec 9..Dec 31 or Jan 1..Jan 7 of the item's own year.
                if ( beginningMonth > endingMonth ||
                    ( // ( 1 / 1 - 1 / 7) と ( 12 / 9 - 12 / 31 ) は、同じ月を含む場合でも、期間を満たします ( ( 12 / 9 - 1 / 7 ) に変換して判定 )
                    ( beginningMonth == endingMonth ) && ( this.BeginningDay > this.EndingDay ) ) )
                {
                    // These two dates split the wrapped span into two pieces within the item's
                    // year: from the start to Dec 31, and from Jan 1 to the end.
                    System.DateTime beginningYearEnd = new System.DateTime ( dateTime.Year, 12, 31 );

                    System.DateTime endingYearBegin = new System.DateTime ( dateTime.Year, 1, 1 );

                    // Trace for 12/9..1/7: an item dated Dec 20 lies in the first piece and one
                    // dated Jan 3 in the second, so both match; Jun 1 lies in neither and the
                    // result stays false. A same-month span such as 3/20..3/5 also lands here and
                    // matches every date except Mar 6 to Mar 19.
                    if ( (dateTime >= beginningDate && dateTime <= beginningYearEnd) ||
                         (dateTime >= endingYearBegin && dateTime <= endingDate ) )
                     {
                         satisfy = true;
                     }
                }
                else
                {
                    // For an ordered span such as 3/1..5/31, an item dated Apr 15 matches and one
                    // dated Jun 1 does not; both ends are inclusive.
                    if ( (dateTime >= beginningDate && dateTime <= endingDate ) )
                    {
                        satisfy = true;
                    }
                }
            }
            else if ( (dateTime >= beginningDate && dateTime <= endingDate ) )
            {
                // With one end open, the span runs to that edge of the item's year; for example, a
                // start of 6/1 with an open end matches Jun 1 to Dec 31 of every year. With both
                // ends open every date passes, leaving the year test above as the only filter.
                satisfy = true;
            }
            

            return ( satisfy );

        }

        /// <summary>
        /// デフォルトの条件にする
        /// </summary>
        public override void LoadDefault ()
        {
            // Each default goes through its setter, so six notifications are raised and Active is
            // recomputed after each one, ending on the value for the full default set.
            this.BeginningYear = this.DefaultBeginningYear;
            this.BeginningMonth = this.DefaultBeginningMonth;
            this.BeginningDay = this.DefaultBeginningDay;
            this.EndingYear = this.DefaultEndingYear;
            this.EndingMonth = this.DefaultEndingMonth;
            this.EndingDay = this.DefaultEndingDay;
        }

        /// <summary>
        /// 開始の年を、すべてを許可する条件に設定する
        /// </summary>
        [System.Obsolete ("使わないでください")]
        public void ClearBeginningYear ()
        {
            // Restores only this one part from its default through the setter, leaving the other
            // five bounds unchanged.
            this.BeginningYear = this.DefaultBeginningYear;
        }

        /// <summary>
        /// 開始の月を、すべてを許可する条件に設定する
        /// </summary>
        [System.Obsolete ("使わないでください")]
        public void ClearBeginningMonth ()
        {
            this.BeginningMonth = this.DefaultBeginningMonth;
        }

        /// <summary>
        /// 開始の日を、すべてを許可する条件に設定する
        /// </summary>
        [System.Obsolete ("使わないでください")]
        public void ClearBeginningDay ()
        {
            this.BeginningDay = this.DefaultBeginningDay;
        }

        /// <summary>
        /// 終了の年を、すべてを許可する条件に設定する
        /// </summary>
        [System.Obsolete ("使わないでください")]
        public void ClearEndingYear ()
        {
            this.EndingYear = this.DefaultEndingYear;
        }

        /// <summary>
        /// 終了の月を、すべてを許可する条件に設定する
        /// </summary>
        [System.Obsolete ("使わないでください")]
        public void ClearEndingMonth ()
        {
            this.EndingMonth = this.DefaultEndingMonth;
        }

        /// <summary>
        /// 終了の日を、すべてを許可する条件に設定する
        /// </summary>
        [System.Obsolete ("使わないでください")]
        public void ClearEndingDay ()
        {
            this.EndingDay = this.DefaultEndingDay;
        }

        /// <summary>
        /// SearchConditionCollection のメソッドから呼ばれる。 細かい型を知らない SearchConditionCollection へのデータを渡すために使う
        /// </summary>
        protected override MonthDay SaveCondition ()
        {
            // The six current numbers are copied as they stand, including -1 or 0 markers and any
            // years that Satisfy has swapped.
            MonthDay condition = new MonthDay ()
            {
                BeginningYear   = this.BeginningYear,
                BeginningMonth  = this.BeginningMonth,
                BeginningDay    = this.BeginningDay,

                EndingYear      = this.EndingYear,
                EndingMonth     = this.EndingMonth,
                EndingDay       = this.EndingDay
            };

            return ( condition );
        }

        /// <summary>
        /// SearchConditionCollection のメソッドから呼ばれる。 細かい型を知らない SearchConditionCollection の機能で、データをロードする
        /// </summary>
        protected override void LoadCondition ( MonthDay condition )
        {
            // Fields are set directly so UpdateActiveState runs once, after all six are loaded,
            // rather than on each setter.
            m_beginningYear = condition.BeginningYear;
            m_beginningMonth = condition.BeginningMonth;
            m_beginningDay = condition.BeginningDay;

            m_endingYear = condition.EndingYear;
            m_endingMonth = condition.EndingMonth;
            m_endingDay = condition.EndingDay;
            
            // The notifications follow only after all six fields are set, so a listener that reads
            // any property sees the complete loaded span.
            OnPropertyChanged(new PropertyChangedEventArgs("BeginningYear"));
            OnPropertyChanged(new PropertyChangedEventArgs("BeginningMonth"));
            OnPropertyChanged(new PropertyChangedEventArgs("BeginningDay"));
            OnPropertyChanged(new PropertyChangedEventArgs("EndingYear"));
            OnPropertyChanged(new PropertyChangedEventArgs("EndingMonth"));
            OnPropertyChanged(new PropertyChangedEventArgs("EndingDay"));
            UpdateActiveState();
            return;
        }

        /// <summary>
        /// 指定の値が正しい条件を示しているかを検証する。 この検証の実行には、現状  Satisfy メソッドは使っていないので注意されたし
        /// </summary>
        public bool VerifyValidCondition ( int beginningYearCandidate, int beginningMonthCandidate, int beginningDayCandidate,
            int endingYearCandidate, int endingMonthCandidate, int endingDayCandidate )
        {
            bool satisfy                        = true;

            return ( satisfy );
        }


        /// <summary>
        /// Active turns on when either end has a usable month and day. For example, 0/0..6/30 is
        /// active because of its end, while years alone such as 2010..2012 with every month and day
        /// at -1 leave it inactive, even though Satisfy still filters by year whenever it is
        /// called.
        /// </summary>
        public void UpdateActiveState()
        {
            //// 月・日が両方が、どちらかとも0以上なら利用する
            if ( (this.m_beginningMonth > 0 && this.m_beginningDay > 0) || ( this.m_endingMonth > 0 && this.m_endingDay > 0) )
            {
                Active = true;
            }
            else
            {
                Active = false;
            }
        }

        /// <summary>
        /// Read only by Satisfy; while it is null, the day boundary is midnight.
        /// </summary>
        Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.DateTimeUtility m_dateTimeUtility = null;
    }
}
