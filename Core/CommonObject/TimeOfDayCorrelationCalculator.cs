using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject {
	/// <summary>
	/// Represents the calculator by comparing <see cref="TimeSpan"/> of the target metadata value and the reference time.
	/// </summary>
	/// <remarks>
	/// This class is assumed that :
	///   a) targetMetadataClassName metadata which this class handles are DateTime metadata and
	///   b) ReferenceTime property is set DateTime value
	/// </remarks>
	public class TimeOfDayCorrelationCalculator :
		DateTimeCorrelationCalculatorBase {
		private TimeSpan resolutionTime;
		private int maxUnits;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.TimeOfDayCorrelationCalculator"/> class.
		/// </summary>
		/// <param name="targetMetadataClassName">Name of the metadata class to support the calculator.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="targetMetadataClassName"/> is <c>null</c> or empty string.</exception>
		public TimeOfDayCorrelationCalculator(string targetMetadataClassName)
			: base(targetMetadataClassName) {
			// 600000000 ticks at 100 ns each equals 60 s.
			TimeSpan unitTime = new TimeSpan(600000000); // one minute
			this.UnitTimeSpan = unitTime;
			// A value of zero or less disables the modulo step in Calculate.
			this.MaxUnits = 0;
		}

		/// <summary>
		/// Gets a value indicating whether the calculator object can restore raw data.
		/// </summary>
		/// <value><c>true</c> in any case.</value>
		public override bool CanRestoreRawData {
			get { return (true); }
		}

		/// <summary>
		/// Gets or sets the unit time span.
		/// </summary>
		/// <value>The unit time span.</value>
		public TimeSpan UnitTimeSpan {
			get {
				return this.resolutionTime;
			}
			set {
				this.resolutionTime = value;
			}
		}

		/// <summary>
		/// Gets or sets the max units.
		/// </summary>
		/// <value>The max units.</value>
		public int MaxUnits {
			get {
				return maxUnits;
			}
			set {
				maxUnits = value;
			}
		}

		/// <summary>
		/// Calculate the correlation value from the specified metadata value.
		/// </summary>
		/// <param name="metadataValue">Metadata from which to calculate the correlation value.</param>
		/// <returns>The calculation result.</returns>
		public override int Calculate(DateTime metadataValue) {
			// Both times are measured from the beginning of the day and wrapped into 0..one day,
			// so they are compared on the same shifted day.
			var referenceTicksOfDay = this.ReferenceTime.TimeOfDay.Ticks - this.BeginningTimeOfDay.Ticks;

			if (referenceTicksOfDay < 0) {
				referenceTicksOfDay += TimeSpan.TicksPerDay;
			}

			var ticksOfDay = metadataValue.TimeOfDay.Ticks - this.BeginningTimeOfDay.Ticks;

			if (ticksOfDay < 0) {
				ticksOfDay += TimeSpan.TicksPerDay;
			}

			var unitTicks = this.UnitTimeSpan.Ticks;

			// Integer division truncates toward zero. The +1 and the -1 correction below make a
			// later time count from 0 and an earlier time floor downward. With 1-minute units, 30
			// s before the reference gives (-30 s + 1 tick) / 60 s = 0, then -1.
			var unitOffset = (ticksOfDay - referenceTicksOfDay + 1) / unitTicks;
			if (ticksOfDay < referenceTicksOfDay) {
				unitOffset += -1;
			}

			var offset = Convert.ToInt32(unitOffset);

			var max = this.MaxUnits;
			if (max > 0) {
				// C# % keeps the sign of the dividend, so negative offsets stay negative, within
				// -(max-1)..(max-1).
				offset = offset % max;
			}

			return (offset);
		}

		/// <summary>
		/// Restore the raw data from the specified correlation value.
		/// </summary>
		/// <param name="correlationValue">The correlation value to be converted to raw data.</param>
		/// <returns>The converted raw data.</returns>
		/// <exception cref="System.NotSupportedException">The calculator object cannot restore raw data, because <see cref="ICorrelationCalculator.CanRestoreRawData"/> is <c>false</c>.</exception>
		public override DateTime RestoreRawData(int correlationValue) {
			TimeSpan offsetSpan = new TimeSpan(this.UnitTimeSpan.Ticks * correlationValue);

			// Restoring adds units to the full ReferenceTime, not to the beginning time, and can
			// cross into another date.
			return (this.ReferenceTime + offsetSpan);
		}

	}
}
