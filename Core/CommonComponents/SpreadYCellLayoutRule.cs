using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 同じ論理位置 (X, Y) のセルに入る複数のアイテムを、行を増やして (Y 方向に) 並べる規則を表します。
	/// </summary>
	/// <remarks>
	/// セルのアイテムは左上から一行に itemsPerRow 個ずつ並び、入りきらない分は次の行に続きます。
	/// 論理位置 Y の行数は、その行のセルのうち最も多くの行を要するセルに合わせます。
	/// </remarks>
	public class SpreadYCellLayoutRule
	{
		private readonly int m_itemsPerRow;
		private readonly bool m_fixesCellWidth;

		/// <summary>
		/// SpreadYCellLayoutRule クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="itemsPerRow">セルの一行に並べるアイテムの最大数。1 未満の値は 1 として扱います。</param>
		/// <param name="fixesCellWidth">
		/// 論理位置 X の幅を常に <paramref name="itemsPerRow"/> 個分にする場合は true。
		/// false の場合、その列で最も多く横に並ぶセルの個数分の幅になります。
		/// </param>
		public SpreadYCellLayoutRule(int itemsPerRow, bool fixesCellWidth)
		{
			m_itemsPerRow = Math.Max(1, itemsPerRow);
			m_fixesCellWidth = fixesCellWidth;
		}

		/// <summary>
		/// 指定した個数のアイテムを並べるのに要する列数を返します。
		/// </summary>
		/// <param name="itemCount">セルのアイテムの数。</param>
		/// <returns>列数。</returns>
		internal int GetColumnCount(int itemCount)
		{
			return m_fixesCellWidth ? m_itemsPerRow : Math.Max(1, Math.Min(itemCount, m_itemsPerRow));
		}

		/// <summary>
		/// 指定した個数のアイテムを、指定した列数で並べるのに要する行数を返します。
		/// </summary>
		/// <param name="itemCount">セルのアイテムの数。</param>
		/// <param name="columnCount">列数。</param>
		/// <returns>行数 (1 以上)。</returns>
		internal static int GetRowCount(int itemCount, int columnCount)
		{
			return Math.Max(1, (itemCount + columnCount - 1) / columnCount);
		}
	}
}
