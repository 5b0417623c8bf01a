using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject {
	/// <summary>
	/// Represents the calculator that is supported for all metadata and the correlation value is always zero.
	/// </summary>
	/// <remarks>
	/// This class is a null object for the ICorrelationCalculator.
	/// </remarks>
	public sealed class NullCorrelationCalculator :
		ICorrelationCalculator {
		/// <summary>
		/// Initializes a new instance of the <see cref="T:Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.NullCorrelationCalculator"/> class.
		/// </summary>
		public NullCorrelationCalculator() {
		}

		/// <summary>
		/// Gets the name of target metadata class.
		/// </summary>
		/// <value>An empty string.</value>
		public string TargetMetadataClassName {
			// The empty name means this calculator is tied to no metadata class.
			get {
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the calculator object can restore raw data.
		/// </summary>
		/// <value><c>false</c>.</value>
		public bool CanRestoreRawData {
			get {
				return (false);
			}
		}

		/// <summary>
		/// Calculate the correlation value from the specified media object.
		/// </summary>
		/// <param name="obj">A media object from which to calculate the correlation value.</param>
		/// <returns>0.</returns>
		public int Calculate(MediaObjectBase obj) {
			return (0);
		}

		/// <summary>
		/// Calculate the correlation value from the specified metadata value.
		/// </summary>
		/// <param name="metadata">Metadata from which to calculate the correlation value.</param>
		/// <returns>0.</returns>
		public int Calculate(IMetadata metadata) {
			return (0);
		}

		/// <summary>
		/// Determines whether the specified metadata object is the supporting metadata type of the calculator object.
		/// </summary>
		/// <param name="metadata">An object to be tested.</param>
		/// <returns><c>true</c> if <paramref name="metadata"/> is not <c>null</c>; otherwise, <c>false</c>.</returns>
		public bool SupportsMetadata(IMetadata metadata) {
			// This null object accepts any non-null metadata and maps every input to zero.
			return (metadata != null);
		}

		/// <summary>
		/// Restore the raw data from the specified correlation value.
		/// </summary>
		/// <param name="correlation">The correlation value to be converted to raw data.</param>
		/// <returns>This method does not return.</returns>
		/// <exception cref="T:System.NotSupportedException">This method is not supported.</exception>
		public object RestoreRawData(int correlation) {
			// It throws, which matches CanRestoreRawData returning false.
			throw new NotSupportedException();
		}
	}
}
