using System;
using System.Collections.Specialized;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject {
	/// <summary>
	/// Represents the user customized data associated with a media object.
	/// </summary>
	[Serializable]
	public class UserCustomizedData {
		private string m_key;
		private StringCollection m_data;

		/// <summary>
		/// Initializes a new instance of the <see cref="UserCustomizedData"/> class.
		/// </summary>
		public UserCustomizedData() {
			m_key = string.Empty;
			// New instances hold an empty key and an empty list, not null, so Data.Count can be
			// read at once.
			m_data = new StringCollection();
		}

		/// <summary>
		/// Gets or sets the key of the associated media object.
		/// </summary>
		/// <value>The key of the associated media object.</value>
		public string Key {
			get {
				return m_key;
			}
			set {
				m_key = value;
			}
		}

		/// <summary>
		/// Gets or sets the items of the user customized data.
		/// </summary>
		/// <value>The items of the user customized data.</value>
		public StringCollection Data {
			get {
				return m_data;
			}
			set {
				m_data = value;
			}
		}
	}
}
