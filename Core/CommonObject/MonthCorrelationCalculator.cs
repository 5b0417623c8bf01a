namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject {
	using System;

	/// <summary>
	/// Represents the correlation calculator using the month.
	/// </summary>
	public class MonthCorrelationCalculator : DateTimeCorrelationCalculatorBase {
		/// <summary>
		/// Initializes a new instance of the <see cref="T:Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.MonthCorrelationCalculator"/> class.
		/// </summary>
		/// <param name="targetMetadataClassName">Name of the metadata class to support the calculator.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="targetMetadataClassName"/> is <c>null</c> or empty string.</exception>
		public MonthCorrelationCalculator(string targetMetadataClassName)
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
		/// Calculate the correlation value from the specified metadata value.
		/// </summary>
		/// <param name="metadataValue">Metadata from which to calculate the correlation value.</param>
		/// <returns>
		/// The calculation result.
		/// </returns>
		public override int Calculate(DateTime metadataValue) {
			int metadatavaluemonth = metadataValue.Month;
			int metadatavalueyear = metadataValue.Year;
			int referencetimemonth = this.ReferenceTime.Month;
			int referencetimeyear = this.ReferenceTime.Year;


			// Only day 1 can move to the previous month, because the beginning time is less than
			// one day.
			if (metadataValue.Day == 1) {
				// A time before the beginning time of day on the first day of a month
				// belongs to the previous month.
				TimeSpan beginningtimeofday = this.BeginningTimeOfDay;
				if (metadataValue.TimeOfDay < beginningtimeofday) {
					--metadatavaluemonth;
					// January steps back to December of the previous year.
					if (metadatavaluemonth <= 0) {
						metadatavaluemonth += 12;
						--metadatavalueyear;
					}
				}
			}

			int diffyear = metadatavalueyear - referencetimeyear;
			int diffmonth = metadatavaluemonth - referencetimemonth;

			// The result counts whole months. From a reference of November 2020 to February 2021:
			// 1×12 + (2 - 11) = 3.
			int relativemonth = (diffyear * 12) + diffmonth;

			return (relativemonth);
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
			// The month is wrapped into 1..12. With a reference in November (11) and +3, 14 % 12 =
			// 2, giving February.
			int resultmonth = (this.ReferenceTime.Month + correlationValue) % 12;
			if (resultmonth <= 0) {
				resultmonth += 12;
			}

			// (11 + 3 - 2) / 12 = 1 year ahead. Integer division truncates toward zero, and
			// negative values rely on that.
			int resultyear = (this.ReferenceTime.Month + (correlationValue - resultmonth)) / 12;
			resultyear += this.ReferenceTime.Year;

			TimeSpan beginningTimeOfDay = this.BeginningTimeOfDay;
			// The result is always the first day of the month at the beginning time of day.
			var resultDate = new System.DateTime(resultyear, resultmonth, 1);
			return (resultDate + beginningTimeOfDay);
		}
	}
}
