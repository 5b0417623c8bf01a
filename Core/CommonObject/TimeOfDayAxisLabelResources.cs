using System;
using System.Drawing;
using System.Globalization;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject
{
	/// <summary>
	/// Represents a set of the resources that is used as the appearance of
	/// the time of day axis label.
	/// </summary>
	public class TimeOfDayAxisLabelResources
	{
		#region Defiition of Inner Object

		/// <summary>
		/// Order matters: GetTimeGroup assumes the beginning times rise in declaration order.
		/// </summary>
		public enum TimeGroup
		{
			Morning,
			Daytime,
			Night
		}

		#endregion

		#region Field

		private TimeSpan[] m_timeGroupBeginningTime;

		#endregion
		#region static Field

		private static readonly int s_groupCount;
		private static Color[] s_timeGroupColor;
		/// <summary>
		/// Defaults: morning from 04:00, daytime from 12:00, night from 18:00.
		/// </summary>
		private static readonly TimeSpan s_defaultBeginningTimeOfMorning = new TimeSpan (4, 0, 0); // 永遠の定数
		private static readonly TimeSpan s_defaultBeginningTimeOfDaytime = new TimeSpan (12, 0, 0); // 永遠の定数
		private static readonly TimeSpan s_defaultBeginningTimeOfNight = new TimeSpan (18, 0, 0); // 永遠の定数

		#endregion

		#region Constructor

		/// <summary>
		/// Create an instance.
		/// </summary>
		public TimeOfDayAxisLabelResources ()
		{
			// The default parameters is applied. 
			m_timeGroupBeginningTime = new TimeSpan[s_groupCount];
			this.m_timeGroupBeginningTime[(int) TimeGroup.Morning] = s_defaultBeginningTimeOfMorning;
			this.m_timeGroupBeginningTime[(int) TimeGroup.Daytime] = s_defaultBeginningTimeOfDaytime;
			this.m_timeGroupBeginningTime[(int) TimeGroup.Night] = s_defaultBeginningTimeOfNight;
		}

		static TimeOfDayAxisLabelResources ()
		{
			// Colours are loaded once per process; a missing or non-hex resource string makes the
			// type initializer fail.
			s_groupCount = Enum.GetValues (typeof (TimeGroup)).Length;
			s_timeGroupColor = new Color[s_groupCount];

			ResourceTypeBase res = new ResourceTypeBase (typeof (TimeOfDayAxisLabelResources));
			Color morningColor = Color.FromArgb (Int32.Parse (res.GetString ("MorningColor"), System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture));
			s_timeGroupColor[(int) TimeGroup.Morning] = morningColor;
			Color daytimeColor = Color.FromArgb (Int32.Parse (res.GetString ("DaytimeColor"), System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture));
			s_timeGroupColor[(int) TimeGroup.Daytime] = daytimeColor;
			Color nightColor = Color.FromArgb (Int32.Parse (res.GetString ("NightColor"), System.Globalization.NumberStyles.HexNumber, CultureInfo.InvariantCulture));
			s_timeGroupColor[(int) TimeGroup.Night] = nightColor;
		}

		#endregion

		#region Public Method

		/// <summary>
		/// Gets the color for the time of day axis label at the time.
		/// </summary>
		/// <param name="time">The time of day.</param>
		/// <returns>The color.</returns>
		public Color GetTimeColor (TimeSpan time)
		{
			return s_timeGroupColor[(int) GetTimeGroup (time)];
		}

		/// <summary>
		/// Gets the time group that the time belongs.
		/// </summary>
		/// <param name="time">The time of day.</param>
		/// <returns>The time group.</returns>
		public TimeGroup GetTimeGroup (TimeSpan time)
		{
			// Times before the first group's start wrap round to the last group, e.g. 02:00 with
			// the defaults is Night.
			if (time < m_timeGroupBeginningTime[0]) return (TimeGroup) (s_groupCount - 1);

			// Returns the group whose start is the latest one not after the time, e.g. 13:30 falls
			// before 18:00 and gives Daytime. This holds only while the beginning times stay in
			// ascending order.
			for (int i = 1; i < s_groupCount; i++)
			{
				if (time < m_timeGroupBeginningTime[i])
				{
					return (TimeGroup) (i - 1);
				}
			}

			return TimeGroup.Night;
		}

		/// <summary>
		/// Gets or sets the beginnning time of the time group.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("BeginningTimes")]
		public TimeSpan this[TimeGroup group]
		{
			get { return this.m_timeGroupBeginningTime[(int) group]; }
			// No ordering check is made; setting a start out of order changes what GetTimeGroup
			// returns.
			set { this.m_timeGroupBeginningTime[(int) group] = value; }
		}

		#endregion
	}
}
