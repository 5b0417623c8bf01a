using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject {
	/// <summary>
	/// Represents the base class for calculator based on <see cref="DateTime"/> value.
	/// </summary>
	public abstract class DateTimeCorrelationCalculatorBase : CorrelationCalculator<DateTime> {
		private DateTime m_referenceTime;
		private TimeSpan m_beginningTimeOfDay;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.DateTimeCorrelationCalculatorBase"/> class.
		/// </summary>
		/// <param name="targetMetadataClassName">Name of the metadata class to support the calculator.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="targetMetadataClassName"/> is <c>null</c> or empty string.</exception>
		public DateTimeCorrelationCalculatorBase(string targetMetadataClassName)
			: base(targetMetadataClassName) {
		}

		/// <summary>
		/// Gets or sets the reference time.
		/// </summary>
		/// <value>The reference time.</value>
		public DateTime ReferenceTime {
			get {
				return (this.m_referenceTime);
			}
			set {
				this.m_referenceTime = value;
			}
		}

		/// <summary>
		/// Gets or sets the beginning time of day.
		/// </summary>
		/// <value>A <see cref="T:System.TimeSpan"/> object that represents beginning time of day.</value>
		/// <exception cref="T:System.ArgumentOutOfRangeException"><paramref name="value"/> is negative or greater than the ticks per day.</exception>
		public TimeSpan BeginningTimeOfDay {
			get {
				return (this.m_beginningTimeOfDay);
			}
			set {
				// The same range of zero up to less than one day as
				// DateTimeUtility.FirstTimeOfDay. The subclasses rely on this when they move a
				// time by at most one day.
				if (value < TimeSpan.Zero || value >= new TimeSpan(TimeSpan.TicksPerDay)) {
					throw new ArgumentOutOfRangeException("value");
				}
				this.m_beginningTimeOfDay = value;
			}
		}

		public override string ToString() {
			var builer = new System.Text.StringBuilder();
			// The current culture is used, so this output is for diagnostics and is not meant to
			// be parsed back.
			builer.AppendFormat(System.Globalization.CultureInfo.CurrentCulture,
				"Class             : {1}{0}", Environment.NewLine, this.GetType().FullName);
			builer.AppendFormat(System.Globalization.CultureInfo.CurrentCulture,
				"ReferenceTime     : {1}{0}", Environment.NewLine, this.ReferenceTime);
			builer.AppendFormat(System.Globalization.CultureInfo.CurrentCulture,
				"BeginningTimeOfDay: {1}{0}", Environment.NewLine, this.BeginningTimeOfDay);

			return builer.ToString();
		}
	}
}
