/*
 * Wraps one photo's shooting date-time as metadata named after this class. The loader also uses
 * that same value for the caption and the manager registration.
 */
using System;

using Com.Pelvitia.PC.MediaSurfing2.Core;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// 用語：PhotographingDateTimeMetadata
	/// 概念：
	///		撮影日時メタデータ
	/// </summary>
	public class PhotographingDateTimeMetadata
		: Metadata<DateTime>
	{
		#region Constant & Static

		/// <summary>
		/// The name comes from the type, so all instances share it, and it differs from the other
		/// metadata classes' names.
		/// </summary>
		private static readonly String s_myClassName = typeof(PhotographingDateTimeMetadata).FullName;

		#endregion

		#region Constructor
		public PhotographingDateTimeMetadata(DateTime time)
			: base(MyClassName, time)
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
