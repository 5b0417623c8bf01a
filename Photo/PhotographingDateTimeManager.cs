/*
 * Keeps one shared registry of shooting date-times on MetadataManager<DateTime>. The loader
 * empties it at each load and then registers every photo's date-time, so it holds only the latest
 * load.
 */
using System;

using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// 用語：PhotographingDateTimeManager
	/// 概念：
	///		撮影日時管理（Singleton）
	/// </summary>
	public class PhotographingDateTimeManager
		: MetadataManager<DateTime>
	{
		#region Constant & Static

		/// <summary>
		/// This is set during type initialization, so Instance returns this object from the first
		/// call on. The private constructor blocks further instances.
		/// </summary>
		private static PhotographingDateTimeManager s_instance = new PhotographingDateTimeManager();

		#endregion

		#region Constructor
		/// <summary>
		/// コンストラクタを外から呼び出せないようにします。
		/// </summary>
		private PhotographingDateTimeManager()
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// 自身のインスタンスを取得します。
		/// </summary>
		/// <returns>自身</returns>
		public static PhotographingDateTimeManager Instance
		{
			get { return s_instance; }
		}
		#endregion
	}
}
