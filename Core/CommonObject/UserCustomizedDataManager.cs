using System;
using System.Runtime.CompilerServices;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject {
	/// <summary>
	/// Manages the <see cref="UserCustomizedData"/>.
	/// </summary>
	public class UserCustomizedDataManager {
		/// <summary>
		/// This is not readonly: CreateInstance creates it lazily under the type lock.
		/// </summary>
		private static UserCustomizedDataManager m_instance = null; // Singleton instance
		private Dictionary<string, UserCustomizedData> m_userCustomizedDataTable; // Key: MediaObjectBase.PathText

		/// <summary>
		/// Initializes a new instance of the <see cref="UserCustomizedDataManager"/> class.
		/// </summary>
		private UserCustomizedDataManager() {
			m_userCustomizedDataTable = new Dictionary<string, UserCustomizedData>();
		}

		/// <summary>
		/// Creates the instance of <see cref="UserCustomizedDataManager"/> or returns the existing one.
		/// </summary>
		/// <returns>The instance of <see cref="UserCustomizedDataManager"/>.</returns>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public static UserCustomizedDataManager CreateInstance() {
			if (m_instance == null) {
				m_instance = new UserCustomizedDataManager();
			}
			return m_instance;
		}

		/// <summary>
		/// Sets the user customized data to <see cref="UserCustomizedDataManager"/>.
		/// </summary>
		/// <param name="target">The target object associated with the user customized data.</param>
		/// <param name="userData">The user customized data.</param>
		/// <remarks>Removes the user customized data, if the data has no item.</remarks>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="target"/>  is <c>null</c>.</exception>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="userData"/>  is <c>null</c>.</exception>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void SetUserCustomizedData(MediaObjectBase target, UserCustomizedData userData) {
			if (target == null) {
				throw new ArgumentNullException("target");
			}

			if (userData == null) {
				throw new ArgumentNullException("userData");
			}

			// An empty item list is never stored, so HasUserCustomizedData means at least one
			// item.
			if (userData.Data.Count > 0) {
				// The table is keyed by PathText. A second set for the same path replaces the
				// earlier data.
				m_userCustomizedDataTable[target.PathText] = userData;
			}
			else {
				// Removes the list in case of no item.
				this.RemoveUserCustomizedData(target);
			}
		}

		/// <summary>
		/// Gets the user customized data from this manager.
		/// </summary>
		/// <param name="target">The target object associated with the user customized data.</param>
		/// <returns>The user customized data; Returns an empty list if no data is associated with the specified object.</returns>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="target"/>  is <c>null</c>.</exception>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public UserCustomizedData GetUserCustomizedData(MediaObjectBase target) {
			if (target == null) {
				throw new ArgumentNullException("target");
			}
			UserCustomizedData data;
			if (!m_userCustomizedDataTable.TryGetValue(target.PathText, out data)) {
				// A fresh object is returned and is not added to the table, so changes to it last
				// only if passed back to SetUserCustomizedData.
				data = new UserCustomizedData();
			}

			return data;
		}

		/// <summary>
		/// Determines whether the specified target has user customized data.
		/// </summary>
		/// <param name="target">The target object to test.</param>
		/// <returns>
		///   <c>true</c> if the specified target has user customized data; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="target"/>  is <c>null</c>.</exception>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public bool HasUserCustomizedData(MediaObjectBase target) {
			if (target == null) {
				throw new ArgumentNullException("target");
			}
			return m_userCustomizedDataTable.ContainsKey(target.PathText);
		}

		/// <summary>
		/// Removes the user customized data from this manager.
		/// </summary>
		/// <param name="target">The target object associated with the user customized data.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="target"/>  is <c>null</c>.</exception>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void RemoveUserCustomizedData(MediaObjectBase target) {
			if (target == null) {
				throw new ArgumentNullException("target");
			}
			m_userCustomizedDataTable.Remove(target.PathText);
		}

		/// <summary>
		/// Loads the user customized data from the specified stream.
		/// </summary>
		/// <param name="stream">The <see cref="T:System.IO.Stream"/> object from which to load the user customized data.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="stream"/> is <c>null</c>.</exception>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Load(Stream stream) {
			if (stream == null) {
				throw new ArgumentNullException("stream");
			}

			//
			//	<?xml version="1.0" encoding="utf-8"?>
			//	<ArrayOfUserCustomizedData xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" xmlns:xsd="http://www.w3.org/2001/XMLSchema">
			//	  <UserCustomizedData>
			//		<Key>data/Shared Albums/005 Modern Library/130312513142347185.png</Key>
			//		<Data>
			//		  <string>this is a comment</string>
			//		  <string>d:/dummydirectory/anotherdirectory/yetanotherdirectory/abcdefgh.wmv</string>
			//		</Data>
			//	  </UserCustomizedData>
			//	</ArrayOfUserCustomizedData>
			//

			// Wrap with Array element, it is expected data is serialized with XML.
			XmlSerializer serializer = new XmlSerializer(typeof(UserCustomizedData[]));
			var userData = (UserCustomizedData[])serializer.Deserialize(stream);
			var setData = new Dictionary<string, UserCustomizedData>(userData.Length);

			foreach (var item in userData) {
				// If a key appears twice, the last entry wins. A null Key makes the indexer throw
				// before the current table is touched.
				setData[item.Key] = item;
			}

			// This clears the old dictionary object before it is replaced.
			m_userCustomizedDataTable.Clear();
			// The new table is built in full first, so a deserialization failure leaves the
			// previous data in place.
			m_userCustomizedDataTable = setData;
		}

		/// <summary>
		/// Saves the user customized data to the specified stream, in the form <see cref="Load"/> reads.
		/// </summary>
		/// <param name="stream">The <see cref="T:System.IO.Stream"/> object to which to save the user customized data.</param>
		/// <exception cref="T:System.ArgumentNullException"><paramref name="stream"/> is <c>null</c>.</exception>
		[MethodImpl(MethodImplOptions.Synchronized)]
		public void Save(Stream stream) {
			if (stream == null) {
				throw new ArgumentNullException("stream");
			}
			XmlSerializer serializer = new XmlSerializer(typeof(UserCustomizedData[]));
			serializer.Serialize(stream, new List<UserCustomizedData>(m_userCustomizedDataTable.Values).ToArray());
		}
	}
}
