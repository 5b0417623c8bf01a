/*
 * Maps one axis of the 3D grid between logical positions and physical cells. The constructor lays
 * the given logical positions end to end in the given order, each taking its given number of
 * cells. It builds a start and size table for each entry, plus a table that gives the entry index
 * for each cell. GetLogicalAt and GetRealStartAt go from a cell to its entry through the per-cell
 * table. GetRealAt and GetRealSizeAt go from a logical position to its entry through a dictionary
 * that holds the first occurrence. The constructor fills all state once, and it is only read
 * afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューの一つの軸について、論理位置と物理位置 (セルの番号) の対応を表します。
	/// </summary>
	/// <remarks>
	/// 軸には論理位置が物理位置の順に並び、一つの論理位置は 1 個以上の連続した物理位置を占めます。
	/// 列挙すると、論理位置を物理位置の順に返します。
	/// </remarks>
	public class AxisLayoutInfo : IEnumerable<int>
	{
		/// <summary>
		/// 物理位置の順に並べた論理位置。
		/// </summary>
		private readonly int[] m_logicalPositions;

		/// <summary>
		/// 各論理位置が始まる物理位置。
		/// </summary>
		private readonly int[] m_realPositions;

		/// <summary>
		/// 各論理位置が占める物理位置の数。
		/// </summary>
		private readonly int[] m_realSizes;

		/// <summary>
		/// 物理位置ごとの、その物理位置を占める論理位置の番号 (m_logicalPositions の添字)。
		/// </summary>
		private readonly int[] m_entryIndexes;

		/// <summary>
		/// 論理位置から、最初にその論理位置が現れる番号への対応。
		/// </summary>
		private readonly Dictionary<int, int> m_entryIndexOfLogical;

		/// <summary>
		/// 論理位置が昇順に並んでいるかどうか。
		/// </summary>
		private readonly bool m_isAscending;

		/// <summary>
		/// AxisLayoutInfo クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="logicalPositions">物理位置の順に並べた論理位置。</param>
		/// <param name="realSizes">各論理位置が占める物理位置の数。</param>
		/// <param name="isAscending">論理位置が昇順に並んでいる場合は true、降順の場合は false。</param>
		internal AxisLayoutInfo(IList<int> logicalPositions, IList<int> realSizes, bool isAscending)
		{
			// Each entry i is one logical position, and m_realPositions is a running sum of the
			// sizes: with sizes {2, 1, 3} the starts are {0, 2, 3} and the total length is 6.
			int count = logicalPositions.Count;
			m_logicalPositions = new int[count];
			m_realPositions = new int[count];
			m_realSizes = new int[count];
			m_entryIndexOfLogical = new Dictionary<int, int>();
			m_isAscending = isAscending;

			int length = 0;
			for (int i = 0; i < count; i++)
			{
				m_logicalPositions[i] = logicalPositions[i];
				m_realPositions[i] = length;
				m_realSizes[i] = realSizes[i];
				length += realSizes[i];

				// When a logical position repeats, only its first entry is remembered, so
				// GetRealAt and GetRealSizeAt report the first occurrence.
				if (!m_entryIndexOfLogical.ContainsKey(logicalPositions[i]))
				{
					m_entryIndexOfLogical.Add(logicalPositions[i], i);
				}
			}

			// The per-cell table is sized by the sum of all sizes; an entry of size 0 takes no
			// cell and can't be reached from GetLogicalAt or GetRealStartAt.
			m_entryIndexes = new int[length];
			for (int i = 0; i < count; i++)
			{
				// Fills the cells of entry i: with starts {0, 2, 3} and sizes {2, 1, 3}, cells 0
				// to 5 get entries {0, 0, 1, 2, 2, 2}.
				for (int real = m_realPositions[i]; real < m_realPositions[i] + m_realSizes[i]; real++)
				{
					m_entryIndexes[real] = i;
				}
			}
		}

		/// <summary>
		/// 軸全体の物理的な長さ (物理位置の数) を取得します。
		/// </summary>
		internal int Length
		{
			get { return m_entryIndexes.Length; }
		}

		/// <summary>
		/// 指定した物理位置にある論理位置を取得します。
		/// </summary>
		/// <param name="realPosition">物理位置 (0 以上、軸の長さ未満)。</param>
		/// <returns>論理位置。</returns>
		public int GetLogicalAt(int realPosition)
		{
			if (realPosition < 0 || realPosition >= m_entryIndexes.Length)
			{
				throw new ArgumentOutOfRangeException("realPosition");
			}

			// Two lookups: the cell gives its entry index, and the entry index gives its logical
			// position.
			return m_logicalPositions[m_entryIndexes[realPosition]];
		}

		/// <summary>
		/// 指定した論理位置が始まる物理位置を取得します。
		/// 軸にない論理位置では、軸の順序でその論理位置が入るはずの物理位置を返します。
		/// </summary>
		/// <param name="logicalPosition">論理位置。</param>
		/// <returns>物理位置。</returns>
		public int GetRealAt(int logicalPosition)
		{
			int index;
			if (m_entryIndexOfLogical.TryGetValue(logicalPosition, out index))
			{
				return m_realPositions[index];
			}

			// For a logical position not on the axis, the scan returns the start of the first
			// entry that comes after it in the axis direction; on an ascending axis {1, 3, 5} with
			// sizes {2, 2, 2}, asking for 4 returns 4, the start of 5.
			for (int i = 0; i < m_logicalPositions.Length; i++)
			{
				bool isAfter = m_isAscending
					? m_logicalPositions[i] > logicalPosition
					: m_logicalPositions[i] < logicalPosition;
				if (isAfter)
				{
					return m_realPositions[i];
				}
			}

			// No entry comes after it, so the answer is one past the last cell, the axis length.
			return m_entryIndexes.Length;
		}

		/// <summary>
		/// 指定した論理位置が占める物理位置の数を取得します。軸にない論理位置では 0 です。
		/// </summary>
		/// <param name="logicalPosition">論理位置。</param>
		/// <returns>物理位置の数。</returns>
		public int GetRealSizeAt(int logicalPosition)
		{
			int index;
			if (m_entryIndexOfLogical.TryGetValue(logicalPosition, out index))
			{
				return m_realSizes[index];
			}

			return 0;
		}

		/// <summary>
		/// 指定した物理位置を含む論理位置が始まる物理位置を取得します。
		/// </summary>
		/// <param name="realPosition">物理位置 (0 以上、軸の長さ未満)。</param>
		/// <returns>論理位置が始まる物理位置。</returns>
		internal int GetRealStartAt(int realPosition)
		{
			if (realPosition < 0 || realPosition >= m_entryIndexes.Length)
			{
				throw new ArgumentOutOfRangeException("realPosition");
			}

			// Uses the same cell-to-entry lookup as GetLogicalAt but returns where that entry
			// begins, so every cell of a wide entry maps to the same start.
			return m_realPositions[m_entryIndexes[realPosition]];
		}

		/// <summary>
		/// 論理位置を物理位置の順に列挙します。
		/// </summary>
		/// <returns>論理位置の列挙子。</returns>
		public IEnumerator<int> GetEnumerator()
		{
			// The cast to IEnumerable<int> gives the typed enumerator of the array; both
			// enumerators walk the stored array in cell order.
			return ((IEnumerable<int>)m_logicalPositions).GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return m_logicalPositions.GetEnumerator();
		}
	}
}
