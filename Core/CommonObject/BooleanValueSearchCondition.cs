using System;
namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject {
	/// <summary>
	/// Represents the search condition for metadata having boolean value.
	/// </summary>
	public class BooleanValueSearchCondition : SearchCondition<bool, Pair<bool, bool>> {
		private bool m_defaultSearchingForTrue;
		private bool m_defaultSearchingForFalse;
		private bool m_searchingForTrue;
		private bool m_searchingForFalse;

		/// <summary>
		/// Initializes a new instance of the <see cref="T:Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject.BooleanValueSearchCondition"/> class.
		/// </summary>
		/// <param name="targetMetadataClassName">Name of the class of the metadata to be searched.</param>
		/// <param name="defaultSearchingForTrue">if set to <c>true</c> searching true value.</param>
		/// <param name="defaultSearchingForFalse">if set to <c>true</c> searching false value.</param>
		/// <exception cref="T:System.ArgumentNullException">The argument is <c>null</c> or an empty string.</exception>
		/// <exception cref="T:System.ArgumentException">When targetmetadataclass is not exist.</exception>
		public BooleanValueSearchCondition(string targetMetadataClassName, bool defaultSearchingForTrue, bool defaultSearchingForFalse)
			: base(targetMetadataClassName) {
			m_defaultSearchingForTrue = defaultSearchingForTrue;
			m_defaultSearchingForFalse = defaultSearchingForFalse;
			m_searchingForTrue = defaultSearchingForTrue;
			m_searchingForFalse = defaultSearchingForFalse;
			// Active has to agree with the initial flags before any setter runs.
			UpdateActiveState();
		}

		/// <summary>
		/// Gets a value whether for searching true or not in default.
		/// </summary>
		/// <value><c>true</c> if [default searching for true]; otherwise, <c>false</c>.</value>
		public bool DefaultSearchingForTrue {
			get {
				return m_defaultSearchingForTrue;
			}
		}

		/// <summary>
		/// Gets a value whether for searching false or not in default.
		/// </summary>
		/// <value><c>true</c> if [default searching for false]; otherwise, <c>false</c>.</value>
		public bool DefaultSearchingForFalse {
			get {
				return m_defaultSearchingForFalse;
			}
		}

		/// <summary>
		/// Gets or sets a value whether for searching true or not.
		/// </summary>
		/// <value><c>true</c> if [searching for true]; <c>false</c> otherwise.</value>

		public bool SearchingForTrue {
			get {
				return m_searchingForTrue;
			}
			set {
				m_searchingForTrue = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SearchingForTrue"));
				UpdateActiveState();
			}
		}

		/// <summary>
		/// Gets or sets a value whether for searching false or not.
		/// </summary>
		/// <value><c>true</c> if [searching for false]; <c>false</c> otherwise.</value>
		public bool SearchingForFalse {
			get {
				return m_searchingForFalse;
			}
			set {
				m_searchingForFalse = value;
				OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("SearchingForFalse"));
				UpdateActiveState();
			}
		}

		/// <summary>
		/// Determines whether [satisfy] the metadata value specified.
		/// </summary>
		/// <param name="targetValue">The target metadata value.</param>
		/// <returns>
		/// 	<c>true</c> if [the metadata value is satisfy the condition]; otherwise, <c>false</c>.
		/// </returns>
		public override bool Satisfy(bool targetValue) {
			// Each flag admits one value. With both flags set, everything matches; with neither
			// set, nothing matches, and UpdateActiveState then marks the condition inactive.
			if ((targetValue && SearchingForTrue) || (!targetValue && SearchingForFalse)) {
				return (true);
			}
			else {
				return (false);
			}
		}

		/// <summary>
		/// Loads the default condition.
		/// </summary>
		public override void LoadDefault() {
			// Each assignment raises PropertyChanged and re-evaluates Active separately, so
			// listeners can briefly see a mixed state.
			SearchingForTrue = DefaultSearchingForTrue;
			SearchingForFalse = DefaultSearchingForFalse;
		}

		/// <summary>
		/// Saves the condition value of this instance.
		/// </summary>
		/// <returns>Returns condition value of this instance.</returns>
		protected override Pair<bool, bool> SaveCondition() {
			var saveValue = new Pair<bool, bool>(SearchingForTrue, SearchingForFalse);
			return (saveValue);
		}

		/// <summary>
		/// Loads the condition value to this instance.
		/// </summary>
		/// <param name="condition">Condition value to set.</param>
		protected override void LoadCondition(Pair<bool, bool> condition) {
			// The same order as SaveCondition: First is the true flag and Second is the false
			// flag.
			SearchingForTrue = condition.First;
			SearchingForFalse = condition.Second;
		}

		private void UpdateActiveState() {
			// With no value selected the condition stops filtering, rather than matching nothing.
			Active = (m_searchingForFalse || m_searchingForTrue);
		}
	}
}
