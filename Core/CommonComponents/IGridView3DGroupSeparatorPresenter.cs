using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューのグループ区切りの画像を提供します。区切りは上端、中間、下端の三つの画像で描きます。
	/// </summary>
	public interface IGridView3DGroupSeparatorPresenter
	{
		/// <summary>
		/// 区切りの上端の画像を取得します。
		/// </summary>
		Bitmap ImageTop { get; }

		/// <summary>
		/// 区切りの中間の画像を取得します。高さ方向に引き伸ばして描きます。
		/// </summary>
		Bitmap ImageMiddle { get; }

		/// <summary>
		/// 区切りの下端の画像を取得します。
		/// </summary>
		Bitmap ImageBottom { get; }
	}
}
