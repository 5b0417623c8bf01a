using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューのコンテンツ全体に共通の設定を持ちます。
	/// </summary>
	public static class GridView3DContentsManager
	{
		/// <summary>
		/// ビューを表す画像の大きさ。
		/// </summary>
		private static Size s_displayImageSize = new Size(32, 32);

		/// <summary>
		/// ビューを表す画像 (<see cref="GridView3DHeaderInfo.DisplayImage"/>) の大きさを取得または設定します。
		/// 初期値は 32 × 32 です。
		/// </summary>
		public static Size DisplayImageSize
		{
			get { return s_displayImageSize; }
			set { s_displayImageSize = value; }
		}
	}
}
