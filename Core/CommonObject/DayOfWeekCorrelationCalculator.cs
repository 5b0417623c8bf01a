using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject {
	/// <summary>
	/// Represents the calculator by comparing <see cref="DayOfWeek"/> of the target metadata value and the reference time.
	/// </summary>
	/// <remarks>
	/// This class is assumed that :
	///   a) targetMetadataClassName metadata which this class handles are DateTime metadata and
	///   b) ReferenceTime property is set DateTime value
	/// </remarks>
	public class DayOfWeekCorrelationCalculator : DateTimeCorrelationCalculatorBase {
		/// <summary>
		/// Identifies the <see cref="P:Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.DayOfWeekCorrelationCalculator.FirstDayOfWeek"/> property.
		/// </summary>
		/// <value>The identifier of the <see cref="P:Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.DayOfWeekCorrelationCalculator.FirstDayOfWeek"/> property.</value>
		private DayOfWeek firstDayOfWeek;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.DayOfWeekCorrelationCalculator"/> class.
		/// </summary>
		/// <param name="targetMetadataClassName">Name of the metadata class to support the calculator.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="targetMetadataClassName"/> is <c>null</c> or empty string.</exception>
		public DayOfWeekCorrelationCalculator(string targetMetadataClassName)
			: base(targetMetadataClassName) {
		}

		/// <summary>
		/// Gets a value indicating whether the calculator object can restore raw data.
		/// </summary>
		/// <value><c>true</c> in any case.</value>
		public override bool CanRestoreRawData {
			get { return (true); }
		}

		/// <summary>
		/// Gets or sets the reference day of week.
		/// </summary>
		/// <value>The reference day of week.</value>
		public DayOfWeek ReferenceDayOfWeek {
			get {
				return (this.ReferenceTime.DayOfWeek);
			}
			set {
				// The move stays inside the same Sunday-to-Saturday span as the current reference,
				// so a shift of -6..6 days keeps the time of day.
				var diff = value - this.ReferenceDayOfWeek;
				var timeSpan = new TimeSpan(diff, 0, 0, 0);
				DateTime referenceTime = this.ReferenceTime + timeSpan;
				this.ReferenceTime = referenceTime;
			}
		}

		/// <summary>
		/// Gets and sets the first day of week.
		/// </summary>
		/// <value>The <see cref="DayOfWeek"/> object that indicates the first day of week.</value>
		public DayOfWeek FirstDayOfWeek {
			get {
				return firstDayOfWeek;
			}
			set {
				this.firstDayOfWeek = value;
			}
		}

		/// <summary>
		/// Calculate the correlation value from the specified metadata value.
		/// </summary>
		/// <param name="metadataValue">Metadata from which to calculate the correlation value.</param>
		/// <returns>The calculation result.</returns>
		public override int Calculate(DateTime metadataValue) {
			var targetDay = (int)metadataValue.DayOfWeek;
			TimeSpan beginningTime = this.BeginningTimeOfDay;
			if (metadataValue.TimeOfDay < beginningTime) {
				// Before the beginning of the day, the day of the week moves back one; Sunday
				// wraps to Saturday (6).
				--targetDay;
				if (targetDay < 0) {
					targetDay += 7;
				}
			}
			// Both days are first turned into 0..6 positions from FirstDayOfWeek, so the result
			// lies in -6..6.
			return (CalcDifferenceOfDayOfWeek((DayOfWeek)targetDay) - CalcDifferenceOfDayOfWeek(this.ReferenceDayOfWeek));
		}

		/// <summary>
		/// Restore the raw data from the specified correlation value.
		/// </summary>
		/// <param name="correlationValue">The correlation value to be converted to raw data.</param>
		/// <returns>The converted raw data.</returns>
		/// <exception cref="System.NotSupportedException">The calculator object cannot restore raw data, because <see cref="ICorrelationCalculator.CanRestoreRawData"/> is <c>false</c>.</exception>
		public override DateTime RestoreRawData(int correlationValue) {
			// The correlation value is relative to the reference day's position counted from
			// FirstDayOfWeek, as in Calculate. Only one wrap of 7 is applied, so the resulting
			// sum is expected to stay within -7..13.
			var targetDayOfWeek = (int)this.FirstDayOfWeek + CalcDifferenceOfDayOfWeek(this.ReferenceDayOfWeek) + correlationValue;

			if (targetDayOfWeek < 0) {
				targetDayOfWeek += 7;
			}
			else if (targetDayOfWeek >= 7) {
				targetDayOfWeek -= 7;
			}

			int diff = targetDayOfWeek - (int)ReferenceDayOfWeek;
			TimeSpan beginningTimeOfDay = this.BeginningTimeOfDay;
			var timeSpan = new TimeSpan(diff, 0, 0, 0);
			// The result is a date within the same Sunday-to-Saturday span as ReferenceTime, at
			// the beginning time of day.
			return this.ReferenceTime.Date + timeSpan + beginningTimeOfDay;
		}

		private int CalcDifferenceOfDayOfWeek(DayOfWeek target) {
			int diff = target - this.FirstDayOfWeek;

			if (diff < 0) {
				diff += 7;
			}

			return (diff);
		}
	}
}
