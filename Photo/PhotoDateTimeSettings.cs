/*
 * Typed accessors over the settings store named by the SettingsProvider attribute, grouped under
 * PhotoDateTimeSettings. Each stored property casts the indexer's object to its declared type, so
 * a stored value of another type makes the getter throw. The two date-only properties are derived
 * from the stored date-times and have no storage of their own. Callers read values by creating a
 * new instance, as the date-time view's label presenter does.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    using System;
    using System.Configuration;
    using System.Diagnostics.CodeAnalysis;

    using Com.Pelvitia.PC.MediaSurfing2.Core;

    /// <summary>
    /// 画面ごとに保持する値は UserScoped、全画面で共通に保持する値は ApplicationScoped としています。
    /// </summary>
    [SettingsProvider(typeof(RegistrySettingsProvider))]
    [SettingsGroupName("PhotoDateTimeSettings")]
    public class PhotoDateTimeSettings : ApplicationSettingsBase
    {
        #region 撮影日時ビュー

        /// <summary>
        /// The default string is converted by the settings infrastructure to DayOfWeek.Sunday.
        /// </summary>
        [DefaultSettingValue("Sunday")]
        [UserScopedSetting]
        public DayOfWeek FirstDayOfWeek
        {
            get { return (DayOfWeek)this["FirstDayOfWeek"]; }
            set { this["FirstDayOfWeek"] = value; }
        }

        /// <summary>
        /// TimeSpan text in d.hh:mm:ss form: zero days and four hours, i.e. 4:00.
        /// </summary>
        [DefaultSettingValue("0.04:00:00")]
        [UserScopedSetting]
        public TimeSpan FirstTimeOfDay
        {
            get { return (TimeSpan)this["FirstTimeOfDay"]; }
            set { this["FirstTimeOfDay"] = value; }
        }

        /// <summary>
        /// Twelve hours, so the daytime group starts at noon by default.
        /// </summary>
        [DefaultSettingValue("0.12:00:00")]
        [UserScopedSetting]
        public TimeSpan DaytimeTimeOfDay
        {
            get { return (TimeSpan)this["DaytimeTimeOfDay"]; }
            set { this["DaytimeTimeOfDay"] = value; }
        }

        /// <summary>
        /// Eighteen hours, i.e. 18:00.
        /// </summary>
        [DefaultSettingValue("0.18:00:00")]
        [UserScopedSetting]
        public TimeSpan NightTimeOfDay
        {
            get { return (TimeSpan)this["NightTimeOfDay"]; }
            set { this["NightTimeOfDay"] = value; }
        }

        #endregion

        #region 撮影日ビュー

        /// <summary>
        /// Midnight at the start of 1 January 1800 is the lower bound for shooting date-times.
        /// </summary>
        [DefaultSettingValue("1800/1/1 0:0:0")]
        [ApplicationScopedSetting]
        public DateTime MinimumPhotographingDateTime
        {
            get { return (DateTime)this["MinimumPhotographingDateTime"]; }
            set { this["MinimumPhotographingDateTime"] = value; }
        }

        /// <summary>
        /// The upper bound includes the last second of 31 December 2099.
        /// </summary>
        [DefaultSettingValue("2099/12/31 23:59:59")]
        [ApplicationScopedSetting]
        public DateTime MaximumPhotographingDateTime
        {
            get { return (DateTime)this["MaximumPhotographingDateTime"]; }
            set { this["MaximumPhotographingDateTime"] = value; }
        }

        /// <summary>
        /// A read-only value with no storage that drops the time: 1800/1/1 0:0:0 stays 1800/1/1
        /// 00:00:00.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "公開オブジェクトではないので。")]
        public DateTime MinimumPhotographingDate
        {
            get { return this.MinimumPhotographingDateTime.Date; }
        }

        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "公開オブジェクトではないので。")]
        public DateTime MaximumPhotographingDate
        {
            // With the default, 2099/12/31 23:59:59 becomes 2099/12/31 00:00:00.
            get { return this.MaximumPhotographingDateTime.Date; }
        }

        #endregion

        #region 全タグビュー

        [DefaultSettingValue("1800/1/1 0:0:0")]
        [ApplicationScopedSetting]
        public DateTime MinimumBirthDate
        {
            get { return (DateTime)this["MinimumBirthDate"]; }
            set { this["MinimumBirthDate"] = value; }
        }

        /// <summary>
        /// Unlike the photographing maximum, this bound is midnight at the start of 31 December
        /// 2099.
        /// </summary>
        [DefaultSettingValue("2099/12/31 0:0:0")]
        [ApplicationScopedSetting]
        public DateTime MaximumBirthDate
        {
            get { return (DateTime)this["MaximumBirthDate"]; }
            set { this["MaximumBirthDate"] = value; }
        }

        #endregion
    }
}
