namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
    /// <summary>
    /// 年月日を表します。
    /// </summary>
    public struct MonthDay
    {
        /// <summary>
        /// 期間開始年を取得または設定します。
        /// </summary>
        public int BeginningYear;

        /// <summary>
        /// 期間開始月を取得または設定します。
        /// </summary>
        public int BeginningMonth;

        /// <summary>
        /// 期間開始日を取得または設定します。
        /// </summary>
        public int BeginningDay;

        /// <summary>
        /// 期間終了年を取得または設定します。
        /// </summary>
        public int EndingYear;

        /// <summary>
        /// 期間終了月を取得または設定します。
        /// </summary>
        public int EndingMonth;

        /// <summary>
        /// 期間終了日を取得または設定します。
        /// </summary>
        public int EndingDay;
    }
}
