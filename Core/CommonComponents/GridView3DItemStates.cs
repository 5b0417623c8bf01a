using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューのアイテムの表示状態を表します。ビットごとに組み合わせることができます。
	/// </summary>
	/// <remarks>
	/// Normal もビットの一つなので、選択されたアイテム (Selected | Normal) も Normal の判定に一致します。
	/// </remarks>
	[Flags]
	public enum GridView3DItemStates
	{
		/// <summary>
		/// 通常の状態。
		/// </summary>
		Normal = 0x01,

		/// <summary>
		/// 選択されている状態。
		/// </summary>
		Selected = 0x02,

		/// <summary>
		/// コマンドの対象として登録されている状態。
		/// </summary>
		CommandTarget = 0x04,

		/// <summary>
		/// ポインティングされている (フォーカスのある) 状態。
		/// </summary>
		Pointing = 0x08,
	}
}
