using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject {
	/// <summary>
	/// Represents the utility for operating date and time value.
	/// </summary>
	public sealed class DateTimeUtility {
		private DayOfWeek m_firstDayOfWeek;
		private TimeSpan m_firstTimeOfDay;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.DateTimeUtility"/> class.
		/// </summary>
		/// <param name="firstDayOfWeek">The <see cref="DayOfWeek"/> value that indicates the first day of weeks.</param>
		/// <param name="firstTimeOfDay">The <see cref="T:System.TimeSpan"/> value that indicates the beginning of the time of day.</param>
		public DateTimeUtility(DayOfWeek firstDayOfWeek, TimeSpan firstTimeOfDay) {
			this.m_firstDayOfWeek = firstDayOfWeek;
			this.FirstTimeOfDay = firstTimeOfDay;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.DateTimeUtility"/> class.
		/// </summary>
		public DateTimeUtility() {
		}

		/// <summary>
		/// Gets or sets the <see cref="DayOfWeek"/> value that indicates the first day of weeks.
		/// </summary>
		/// <value>The <see cref="DayOfWeek"/> value that indicates the first day of weeks.</value>
		public DayOfWeek FirstDayOfWeek {
			get {
				return this.m_firstDayOfWeek;
			}
			set {
				this.m_firstDayOfWeek = value;
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="T:System.TimeSpan"/> value that indicates the beginning of the time of day.
		/// </summary>
		/// <value>The <see cref="T:System.TimeSpan"/> value that indicates the first time of day.</value>
		/// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="value"/> is negative or not less than one day (<see cref="F:System.TimeSpan.TicksPerDay"/>).</exception>
		public TimeSpan FirstTimeOfDay {
			get {
				return this.m_firstTimeOfDay;
			}
			set {
				// The range is 0 (inclusive) to one day (exclusive), so that the adjust and wrap
				// methods only ever need to shift by a single day.
				if (value < TimeSpan.Zero) {
					throw new ArgumentOutOfRangeException("value");
				}
				if (value.Ticks >= TimeSpan.TicksPerDay) {
					throw new ArgumentOutOfRangeException("value");
				}
				this.m_firstTimeOfDay = value;
			}
		}

		/// <summary>
		/// Updates the properties using date time settings.
		/// </summary>
		/// <param name="firstDayOfWeek">The <see cref="DayOfWeek"/> value that indicates the first day of weeks.</param>
		/// <param name="firstTimeOfDay">The <see cref="T:System.TimeSpan"/> value that indicates the beginning of the time of day.</param>
		public void UpdatePropertiesUsingDateTimeSettings(DayOfWeek firstDayOfWeek, TimeSpan firstTimeOfDay) {
			this.m_firstDayOfWeek = firstDayOfWeek;
			this.FirstTimeOfDay = firstTimeOfDay;
		}

		/// <summary>
		/// Calculates the adjustment date using the time of day.
		/// </summary>
		/// <param name="dateTime">A date and time to be adjusted.</param>
		/// <returns>Date and time adjusted with the time of day.</returns>
		public DateTime AdjustDateByFirstTimeOfDay(DateTime dateTime) {
			// A time before the start of the day belongs to the previous day. With a start of
			// 04:00, 03:00 on the 10th yields 04:00 on the 9th, and 05:00 on the 10th yields 04:00
			// on the 10th.
			if (dateTime.TimeOfDay < this.m_firstTimeOfDay) {
				return (dateTime.Date - new TimeSpan(1, 0, 0, 0)) + this.m_firstTimeOfDay;
			}
			return dateTime.Date + this.m_firstTimeOfDay;
		}

		/// <summary>
		/// Moves the date time value to the first day of the week.
		/// </summary>
		/// <param name="date">The date time value to be moved.</param>
		/// <returns>The new <see cref="T:System.DateTime"/> object which has been moved.</returns>
		public DateTime MoveFirstDayOfWeek(DateTime date) {
			TimeSpan timeOfDay = this.m_firstTimeOfDay;
			DayOfWeek dayOfWeek = date.DayOfWeek;

			// DayOfWeek runs from Sunday (0) to Saturday (6), so the raw difference lies in -6..6;
			// adding 7 to a negative value keeps it in 0..6. With Monday first, a Sunday gives -1
			// + 7 = 6 days back.
			int diff = dayOfWeek - m_firstDayOfWeek;
			if (diff < 0) {
				diff += 7;
			}
			var week = new TimeSpan(diff, 0, 0, 0);
			// The time of the input is dropped, and the result always carries the first time of
			// day, not midnight.
			return (date.Date - week) + timeOfDay;
		}

		/// <summary>
		/// Moves the date time value to the first day of the next week.
		/// </summary>
		/// <param name="date">The date time value to be moved.</param>
		/// <returns>The new <see cref="T:System.DateTime"/> object which has been moved.</returns>
		public DateTime MoveFirstDayOfNextWeek(DateTime date) {
			TimeSpan oneWeek = new TimeSpan(7, 0, 0, 0);
			// Moving a full week ahead before snapping back keeps the result strictly after the
			// current week's start, even when the date already falls on the first day.
			DateTime nextWeek = date + oneWeek;
			return MoveFirstDayOfWeek(nextWeek);
		}


		/// <summary>
		/// Calculates the day difference to the first day of the week.
		/// </summary>
		/// <param name="dayOfWeek">The <see cref="DayOfWeek"/> value of the target date.</param>
		/// <returns>The day difference to the first day of the week.</returns>
		public int CalculateDayDifferenceToFisrtDayOfWeek(DayOfWeek dayOfWeek) {
			// Same 0..6 wrap as MoveFirstDayOfWeek: Tuesday with Monday first gives 1, and Sunday
			// with Monday first gives 6.
			int dayDiff = dayOfWeek - m_firstDayOfWeek;
			if (dayDiff < 0) {
				dayDiff += 7;
			}
			return dayDiff;
		}

		/// <summary>
		/// Calculates the time.
		/// </summary>
		/// <param name="timeOfDay">The time of day.</param>
		/// <returns>The calculated time.</returns>
		public TimeSpan CalculateTimeFromFirstTimeOfDay(TimeSpan timeOfDay) {
			TimeSpan firstTimeofDay = this.m_firstTimeOfDay;
			// The offset is measured on a day that starts at the first time of day. With a start
			// of 04:00, 02:00 maps to -2h + 24h = 22:00.
			TimeSpan diffonce = timeOfDay - firstTimeofDay;
			TimeSpan diff = diffonce;
			if (diffonce < TimeSpan.Zero) {
				var day = new TimeSpan(TimeSpan.TicksPerDay);
				diff = diffonce + day;
			}
			return diff;
		}

		/// <summary>
		/// Calculates the time.
		/// </summary>
		/// <param name="timeOfDay">The time of day.</param>
		/// <returns>The calculated time.</returns>
		public TimeSpan CalculateTimeFromBeginningTimeOfDay(TimeSpan timeOfDay) {
			TimeSpan firstTimeofDay = this.m_firstTimeOfDay;
			// This is the inverse of CalculateTimeFromFirstTimeOfDay: with a start of 04:00, 22:00
			// maps to 26:00 - 24h = 02:00. Inputs must be within one day for a single wrap to be
			// enough.
			TimeSpan sumOfTime = timeOfDay + firstTimeofDay;
			if (sumOfTime.Ticks >= TimeSpan.TicksPerDay) {
				var day = new TimeSpan(TimeSpan.TicksPerDay);
				sumOfTime -= day;
			}
			return sumOfTime;
		}
	}
}
