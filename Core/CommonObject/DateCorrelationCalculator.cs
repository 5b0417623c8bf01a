namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject {
	using System;

	/// <summary>
	/// Represents the correlation calculator using the date.
	/// </summary>
	public class DateCorrelationCalculator : DateTimeCorrelationCalculatorBase {

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.DateCorrelationCalculator"/> class.
		/// </summary>
		/// <param name="targetMetadataClassName">Name of the metadata class to support the calculator.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="targetMetadataClassName"/> is <c>null</c> or empty string.</exception>
		public DateCorrelationCalculator(string targetMetadataClassName)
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
		/// Gets or sets the reference date.
		/// </summary>
		/// <value>The reference date.</value>
		public DateTime ReferenceDate {
			get {
				return (this.ReferenceTime);
			}
			set {
				// Only the date part is stored, so Calculate and RestoreRawData work in whole
				// days.
				DateTime referenceDate = value.Date;
				this.ReferenceTime = referenceDate;
			}
		}

		/// <summary>
		/// Calculate the correlation value from the specified metadata value.
		/// </summary>
		/// <param name="metadataValue">Metadata from which to calculate the correlation value.</param>
		/// <returns>
		/// The calculation result.
		/// </returns>
		public override int Calculate(DateTime metadataValue) {
			DateTime targetdate = metadataValue.Date;
			// A time before the beginning of the day counts toward the previous calendar day.
			if (metadataValue.TimeOfDay < this.BeginningTimeOfDay) {
				try {
					// For DateTime.MinValue, subtracting a day throws; the error is swallowed and
					// the date stays unchanged.
					targetdate = targetdate.AddDays(-1);
				}
				catch (System.ArgumentOutOfRangeException) {
				}
			}
			DateTime referenceDate = this.ReferenceDate;
			// The result is the whole number of days between the two dates, negative for dates
			// before the reference.
			return (targetdate - referenceDate).Days;
		}

		/// <summary>
		/// Restore the raw data from the specified correlation value.
		/// </summary>
		/// <param name="correlationValue">The correlation value to be converted to raw data.</param>
		/// <returns>
		/// The converted raw data.
		/// </returns>
		/// <exception cref="T:System.NotSupportedException">The calculator object cannot restore raw data, because <see cref="ICorrelationCalculator.CanRestoreRawData"/> is <c>false</c>.</exception>
		public override DateTime RestoreRawData(int correlationValue) {
			// The restored value is midnight of the target date, and BeginningTimeOfDay is not
			// added.
			return this.ReferenceDate.AddDays(correlationValue);
		}
	}

}
