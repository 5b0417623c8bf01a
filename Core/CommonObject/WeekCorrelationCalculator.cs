using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject {
	/// <summary>
	/// Represents the calculator by comparing <see cref="DayOfWeek"/> of targetMetadataClassName value and ReferenceTime with considering firstDayOfWeek property.
	/// </summary>
	/// <remarks>
	/// This class is assumed that :
	///   a) target metadata which this class handles are DateTime metadata,
	///   b) ReferenceTime property is set DateTime value, and
	///   c) FirstDayOfWeek property is set DayOfWeek value.
	/// </remarks>
	public class WeekCorrelationCalculator :
		DateTimeCorrelationCalculatorBase {
		/// <summary>
		/// Identifies the <see cref="P:Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.WeekCorrelationCalculator.FirstDayOfWeek"/> property.
		/// </summary>
		/// <value>The identifier of the <see cref="P:Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.WeekCorrelationCalculator.FirstDayOfWeek"/> property.</value>
		private DayOfWeek firstDayOfWeek;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.WeekCorrelationCalculator"/> class.
		/// </summary>
		/// <param name="targetMetadataClassName">Name of the metadata class to support the calculator.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="targetMetadataClassName"/> is <c>null</c> or empty string.</exception>
		public WeekCorrelationCalculator(string targetMetadataClassName)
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
		/// Gets and sets the first day of week.
		/// </summary>
		/// <value>The first day of week.</value>
		public DayOfWeek FirstDayOfWeek {
			get {
				return this.firstDayOfWeek;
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
			int firstdayofWeek = (int)this.FirstDayOfWeek;
			int referenceDayOfWeek = (int)this.ReferenceTime.DayOfWeek;

			// calc -diffReferenceDifference
			int diffreferencedifference = referenceDayOfWeek - firstdayofWeek;
			// The position of the reference within its week is 0..6 days after FirstDayOfWeek.
			if (diffreferencedifference < 0) {
				diffreferencedifference += 7;
			}
			int targetDayOfWeek = (int)metadataValue.DayOfWeek;

			var diffdifference = targetDayOfWeek - firstdayofWeek;
			TimeSpan beginningtimeofday = this.BeginningTimeOfDay;
			if (metadataValue.TimeOfDay < beginningtimeofday) {
				// Before the beginning time, the item counts as the previous day. Any -1 this
				// produces is wrapped to 6 below.
				--diffdifference;
			}


			if (diffdifference < 0) {
				diffdifference += 7;
			}

			var diffreferencespan = new TimeSpan(diffreferencedifference, 0, 0, 0);
			DateTime referencedate = this.ReferenceTime;
			DateTime referenceDate = referencedate.Date - diffreferencespan;
			var diffdifferencespan = new TimeSpan(diffdifference, 0, 0, 0);
			// Both dates are snapped to the start of their own weeks, so their difference is a
			// whole multiple of seven days.
			DateTime targetdate = metadataValue.Date - diffdifferencespan;

			// this process fixes boundary issue in case of metadataValue.Date is equal referenceDate.
			long ticksoffset = 1 - referenceDate.Ticks;

			// 6048000000000 ticks make one week. The +1 tick and the -1 below floor the truncating
			// division: the same week gives 0 and the previous week gives -1.
			long result = (targetdate.Ticks + ticksoffset) / 6048000000000;
			if (targetdate < referenceDate) {
				result += -1;
			}


			// Convert.ToInt32 throws OverflowException if the week count does not fit in an int.
			return (Convert.ToInt32(result));
		}

		/// <summary>
		/// Restore the raw data from the specified correlation value.
		/// </summary>
		/// <param name="correlationValue">The correlation value to be converted to raw data.</param>
		/// <returns>The converted raw data.</returns>
		/// <exception cref="System.NotSupportedException">The calculator object cannot restore raw data, because <see cref="ICorrelationCalculator.CanRestoreRawData"/> is <c>false</c>.</exception>
		public override DateTime RestoreRawData(int correlationValue) {
			int firstdayofWeek = (int)this.FirstDayOfWeek;
			int referenceDayOfWeek = (int)this.ReferenceTime.DayOfWeek;

			// calc -diffReferenceDifference
			int diffreferencedifference = referenceDayOfWeek - firstdayofWeek;
			if (diffreferencedifference < 0) {
				diffreferencedifference += 7;
			}

			var diffreferencespan = new TimeSpan(diffreferencedifference, 0, 0, 0);
			TimeSpan beginningtimeofday = this.BeginningTimeOfDay;
			var weekCorrelationSpan = new TimeSpan((correlationValue) * 7, 0, 0, 0);
			// The result is the week start, at the beginning time, correlationValue weeks away
			// from the reference week.
			return this.ReferenceTime.Date + weekCorrelationSpan + beginningtimeofday - diffreferencespan;
		}
	}
}
