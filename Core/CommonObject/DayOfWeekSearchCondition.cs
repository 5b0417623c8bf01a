/*
 * Filters timestamps by weekday using seven flags indexed by the System.DayOfWeek numbering,
 * Sunday at 0 through Saturday at 6. Each public day property writes through a private indexer,
 * which recomputes Active so the condition is active when at least one day is enabled. The
 * property then raises a property-change notification. Satisfy looks up the flag for the value's
 * weekday, taken from a DateTimeUtility adjustment when one is set. SaveCondition and
 * LoadCondition move the flags to and from a BitArray in the same Sunday-first order for callers
 * that do not know the concrete type.
 */
using System.ComponentModel;
using System.Collections;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    /// <summary>
    /// 月曜日、火曜日などの曜日による検索条件を表現するクラス
    /// </summary>
    public class DayOfWeekSearchCondition : SearchCondition<System.DateTime, BitArray>
    {
        /// <summary>
        /// One flag per weekday, indexed by (int)DayOfWeek; InitializeMember allocates it with
        /// s_daysOfWeek entries.
        /// </summary>
        bool[] m_enabledState;
        /// <summary>
        /// The value every day returns to in LoadDefault and Clear.
        /// </summary>
        bool m_defaultEnabledState;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="defaultEnabledState">初期状態。すべての曜日の初期状態を true ・すべてが検索エンジンに通す条件を、false ・すべてが拒否する条件にします</param>
        public DayOfWeekSearchCondition ( string targetMetadataClassName, bool defaultEnabledState )
            : base ( targetMetadataClassName )
        {
            InitializeMember ( defaultEnabledState );
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DayOfWeekSearchCondition ( string targetMetadataClassName )
            : base ( targetMetadataClassName )
        {
            // Without an explicit default, every day starts disabled.
            InitializeMember ( false );
        }

        /// <summary>
        /// 日曜日を指定しているかどうか
        /// </summary>
        public bool IsSundayEnabled
        {
            get
            {
                return ( this [System.DayOfWeek.Sunday] );
            }
            set
            {
                // The indexer setter updates Active before the notification below fires, so
                // listeners already see the new active state.
                this [System.DayOfWeek.Sunday] = value;

                this.OnPropertyChanged ( new PropertyChangedEventArgs ( "IsSundayEnabled" ) );
            }
        }

        /// <summary>
        /// 月曜日を指定しているかどうか
        /// </summary>
        public bool IsMondayEnabled
        {
            get
            {
                return ( this [System.DayOfWeek.Monday] );
            }
            set
            {
                this [System.DayOfWeek.Monday] = value;

                this.OnPropertyChanged ( new PropertyChangedEventArgs ( "IsMondayEnabled" ) );
            }
        }

        /// <summary>
        /// 火曜日を指定しているかどうか
        /// </summary>
        public bool IsTuesdayEnabled
        {
            get
            {
                return ( this [System.DayOfWeek.Tuesday] );
            }
            set
            {
                this [System.DayOfWeek.Tuesday] = value;

                this.OnPropertyChanged ( new PropertyChangedEventArgs ( "IsTuesdayEnabled" ) );
            }
        }

        /// <summary>
        /// 水曜日を指定しているかどうか
        /// </summary>
        public bool IsWednesdayEnabled
        {
            get
            {
                return ( this [System.DayOfWeek.Wednesday] );
            }
            set
            {
                this [System.DayOfWeek.Wednesday] = value;

                this.OnPropertyChanged ( new PropertyChangedEventArgs ( "IsWednesdayEnabled" ) );
            }
        }

        /// <summary>
        /// 木曜日を指定しているかどうか
        /// </summary>
        public bool IsThursdayEnabled
        {
            get
            {
                return ( this [System.DayOfWeek.Thursday] );
            }
            set
            {
                this [System.DayOfWeek.Thursday] = value;

                this.OnPropertyChanged ( new PropertyChangedEventArgs ( "IsThursdayEnabled" ) );
            }
        }

        /// <summary>
        /// 金曜日を指定しているかどうか
        /// </summary>
        public bool IsFridayEnabled
        {
            get
            {
                return ( this [System.DayOfWeek.Friday] );
            }
            set
            {
                this [System.DayOfWeek.Friday] = value;

                this.OnPropertyChanged ( new PropertyChangedEventArgs ( "IsFridayEnabled" ) );
            }
        }

        /// <summary>
        /// 土曜日を指定しているかどうか
        /// </summary>
        public bool IsSaturdayEnabled
        {
            get
            {
                return ( this [System.DayOfWeek.Saturday] );
            }
            set
            {
                this [System.DayOfWeek.Saturday] = value;

                this.OnPropertyChanged ( new PropertyChangedEventArgs ( "IsSaturdayEnabled" ) );
            }
        }

        /// <summary>
        /// Null means Satisfy uses the value's plain calendar weekday.
        /// </summary>
        Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.DateTimeUtility m_dateTimeUtility = null;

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
            System.DayOfWeek dayOfWeek = targetValue.DayOfWeek;
            if ( this.DateTimeUtility != null )
            {
                // With a utility set, the weekday of its adjusted value is used instead, so a
                // value can count toward a different weekday than its calendar one.
                dayOfWeek = this.DateTimeUtility.AdjustDateByFirstTimeOfDay ( targetValue ).DayOfWeek;
            }

            // Example: with only Monday and Friday enabled, a Friday value returns true and a
            // Sunday value returns false.
            return ( this [dayOfWeek] );
        }

        /// <summary>
        /// デフォルトの条件にする
        /// </summary>
        public override void LoadDefault ()
        {
            // Each assignment goes through a setter, so Active is recomputed after every day and
            // seven notifications are raised.
            this.IsSundayEnabled = m_defaultEnabledState;
            this.IsMondayEnabled = m_defaultEnabledState;
            this.IsTuesdayEnabled = m_defaultEnabledState;
            this.IsWednesdayEnabled = m_defaultEnabledState;
            this.IsThursdayEnabled = m_defaultEnabledState;
            this.IsFridayEnabled = m_defaultEnabledState;
            this.IsSaturdayEnabled = m_defaultEnabledState;
        }

        /// <summary>
        /// すべての曜日を初期状態の条件にする
        /// </summary>
        public void Clear ()
        {
            this.IsSundayEnabled = m_defaultEnabledState;
            this.IsMondayEnabled = m_defaultEnabledState;
            this.IsTuesdayEnabled = m_defaultEnabledState;
            this.IsWednesdayEnabled = m_defaultEnabledState;
            this.IsThursdayEnabled = m_defaultEnabledState;
            this.IsFridayEnabled = m_defaultEnabledState;
            this.IsSaturdayEnabled = m_defaultEnabledState;
        }

        /// <summary>
        /// SearchConditionCollection のメソッドから呼ばれる。 細かい型を知らない SearchConditionCollection へのデータを渡すために使う
        /// </summary>
        protected override BitArray SaveCondition ()
        {
            // A new BitArray is built from the flags, so later changes to the days leave the saved
            // condition as it was; bit 0 is Sunday.
            BitArray condition = new BitArray ( m_enabledState );
            return ( condition );
        }

        /// <summary>
        /// Reads bits 0 to 6 as Sunday to Saturday, matching SaveCondition; a BitArray shorter than
        /// seven bits makes the BitArray indexer throw. Each setter recomputes Active and raises
        /// its notification.
        /// </summary>
        protected override void LoadCondition ( BitArray condition )
        {
            this.IsSundayEnabled = condition [0];
            this.IsMondayEnabled = condition [1];
            this.IsTuesdayEnabled = condition [2];
            this.IsWednesdayEnabled = condition [3];
            this.IsThursdayEnabled = condition [4];
            this.IsFridayEnabled = condition [5];
            this.IsSaturdayEnabled = condition [6];
        }

        /// <summary>
        /// The attribute gives the indexer the name EnabledState in metadata. The key is cast to
        /// int, so each DayOfWeek value maps straight to its array slot.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName ( "EnabledState" )]
        private bool this [System.DayOfWeek dayOfWeek]
        {
            get
            {
                return ( m_enabledState [(int) dayOfWeek] );
            }
            set
            {
                m_enabledState [(int) dayOfWeek] = value;
                // Every write recomputes Active, which keeps it in step with the flags.
                this.UpdateActiveState ();
            }
        }

        void InitializeMember ( bool defaultEnabledState )
        {
            m_defaultEnabledState = defaultEnabledState;
            // The array must exist before Clear, because Clear writes every slot through the
            // indexer.
            m_enabledState = new bool [s_daysOfWeek];

            Clear ();

            // Active is set to true last, overriding the value Clear computed; with
            // defaultEnabledState false, it stays true until a day property is next set.
            this.Active = true;
        }
        
        void LoadFrom ( BitArray condition )
        {
            this.IsSundayEnabled = condition [0];
            this.IsMondayEnabled = condition [1];
            this.IsTuesdayEnabled = condition [2];
            this.IsWednesdayEnabled = condition [3];
            this.IsThursdayEnabled = condition [4];
            this.IsFridayEnabled = condition [5];
            this.IsSaturdayEnabled = condition [6];
        }

        void UpdateActiveState ()
        {
            // Scans for the first enabled flag; the counter stops at that index or runs on to
            // s_daysOfWeek. Example: with only Wednesday on, it stops at 3, and 3 < 7 makes Active
            // true; with no day on, it reaches 7 and Active becomes false.
            int enabledDaysOfWeek = 0;
            for ( ; enabledDaysOfWeek < s_daysOfWeek; ++enabledDaysOfWeek )
            {
                if ( m_enabledState [enabledDaysOfWeek] == true )
                {
                    break;
                }
            }

            this.Active = ( enabledDaysOfWeek < s_daysOfWeek );
        }

        /// <summary>
        /// Number of DayOfWeek members, 7, taken from the enum so the array size and the scan bound
        /// agree. Being static, it is set before any constructor allocates m_enabledState.
        /// </summary>
        static readonly int s_daysOfWeek = System.Enum.GetValues(typeof (System.DayOfWeek)).Length;
    }
}
