/*
 * Wraps a photo's face info list as metadata named after this class. Unlike the date and camera
 * values, the loader registers the list with no manager.
 */
using System;
using System.Collections.Generic;

using Com.Pelvitia.PC.MediaSurfing2.Core;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// 用語：FaceListMetadata
	/// 概念：
	///		顔リストメタデータ
	/// </summary>
	public class FaceListMetadata : Metadata<List<PhotoFaceInfo>>
	{
		#region Cosntant & Static

		/// <summary>
		/// FullName includes the namespace, so this yields
		/// Com.Pelvitia.PC.MediaSurfing2.Photo.FaceListMetadata, and that name is shared by every
		/// instance.
		/// </summary>
		private static readonly String s_myClassName = typeof(FaceListMetadata).FullName;

		#endregion

		#region Constructor
		public FaceListMetadata(List<PhotoFaceInfo> faceList)
			: base(MyClassName, faceList)
		{
		}
		#endregion

		#region Properties
		public static String MyClassName
		{
			get { return s_myClassName; }
		}
		#endregion
	}
}
