/*
 * Keeps one shared registry of camera model strings on MetadataManager<String>. On each load the
 * photo loader empties it with UnregisterAll and then registers each photo's camera info.
 */
using System;

using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// 用語：CameraModelManager
	/// 概念：
	///		カメラ機種管理（Singleton）
	/// </summary>
	public class CameraModelManager
		: MetadataManager<String>
	{
		#region Constant & Static

		/// <summary>
		/// This is set during type initialization, before Instance is first read. The private
		/// constructor stops other code from creating more.
		/// </summary>
		private static CameraModelManager s_instance = new CameraModelManager();

		#endregion

		#region Constructor
		/// <summary>
		/// コンストラクタを外から呼び出せないようにします。
		/// </summary>
		private CameraModelManager()
		{
		}
		#endregion

		#region Properties
		/// <summary>
		/// 自身のインスタンスを取得します。
		/// </summary>
		/// <returns>自身</returns>
		public static CameraModelManager Instance
		{
			get { return s_instance; }
		}
		#endregion
	}
}
