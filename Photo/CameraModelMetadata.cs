/*
 * Wraps a camera model string as metadata named after this class. The loader attaches it to each
 * photo next to the date and face metadata.
 */
using System;

using Com.Pelvitia.PC.MediaSurfing2.Core;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// 用語：CameraModelMetadata
	/// 概念：
	///		カメラ機種メタデータ
	/// </summary>
	public class CameraModelMetadata
		: Metadata<String>
	{
		#region Constant & Static

		/// <summary>
		/// This is computed once for the type, so every instance passes the same name as the base
		/// constructor's first argument.
		/// </summary>
		private static readonly String s_myClassName = typeof(CameraModelMetadata).FullName;

		#endregion

		#region Constructor
		public CameraModelMetadata(String model)
			: base(MyClassName, model)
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
