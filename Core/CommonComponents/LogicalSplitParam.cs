using System;
using System.Collections.Generic;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューの一つの軸について、オブジェクトの相関値を論理位置に分割する方法を表します。
	/// </summary>
	/// <remarks>
	/// 論理位置は、相関値を分割幅で割って負の無限大方向に切り捨てた値です。
	/// 例えば分割幅 10 では相関値 0～9 が論理位置 0、-10～-1 が論理位置 -1 になります。
	/// 軸上では論理位置が昇順または降順に並びます。
	/// </remarks>
	public class LogicalSplitParam
	{
		private readonly ICorrelationCalculator m_calculator;
		private readonly bool m_isAscending;
		private readonly int m_splitWidth;
		private readonly bool m_showsEmptyPositions;
		private readonly Range1D m_valueRange;
		private readonly bool m_isFixedToRange;

		/// <summary>
		/// 値の範囲を指定せずに、LogicalSplitParam クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="calculator">オブジェクトの相関値を計算するオブジェクト。</param>
		/// <param name="isAscending">論理位置を昇順に並べる場合は true、降順に並べる場合は false。</param>
		/// <param name="splitWidth">一つの論理位置にまとめる相関値の幅 (1 以上)。</param>
		/// <param name="showsEmptyPositions">
		/// オブジェクトのある論理位置の間にある、オブジェクトのない論理位置も軸に並べる場合は true。
		/// </param>
		public LogicalSplitParam(ICorrelationCalculator calculator, bool isAscending, int splitWidth, bool showsEmptyPositions)
			: this(calculator, isAscending, splitWidth, showsEmptyPositions, null, false)
		{
		}

		/// <summary>
		/// 値の範囲を指定して、LogicalSplitParam クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="calculator">オブジェクトの相関値を計算するオブジェクト。</param>
		/// <param name="isAscending">論理位置を昇順に並べる場合は true、降順に並べる場合は false。</param>
		/// <param name="splitWidth">一つの論理位置にまとめる相関値の幅 (1 以上)。</param>
		/// <param name="showsEmptyPositions">
		/// オブジェクトのある論理位置の間にある、オブジェクトのない論理位置も軸に並べる場合は true。
		/// </param>
		/// <param name="valueRange">オブジェクトの有無にかかわらず、常に軸に並べる相関値の範囲。</param>
		/// <param name="isFixedToRange">
		/// 軸を <paramref name="valueRange"/> の論理位置だけに固定する場合は true。
		/// 範囲外の相関値を持つオブジェクトは範囲の端の論理位置に置かれます。
		/// false の場合、範囲外のオブジェクトの論理位置まで軸が延びます。
		/// </param>
		public LogicalSplitParam(ICorrelationCalculator calculator, bool isAscending, int splitWidth, bool showsEmptyPositions, Range1D valueRange, bool isFixedToRange)
		{
			if (splitWidth < 1)
			{
				throw new ArgumentOutOfRangeException("splitWidth");
			}

			m_calculator = calculator;
			m_isAscending = isAscending;
			m_splitWidth = splitWidth;
			m_showsEmptyPositions = showsEmptyPositions;
			m_valueRange = valueRange;
			m_isFixedToRange = isFixedToRange;
		}

		/// <summary>
		/// オブジェクトの相関値を計算するオブジェクトを取得します。
		/// </summary>
		public ICorrelationCalculator Calculator
		{
			get { return m_calculator; }
		}

		/// <summary>
		/// 論理位置を昇順に並べるかどうかを取得します。
		/// </summary>
		internal bool IsAscending
		{
			get { return m_isAscending; }
		}

		/// <summary>
		/// 論理位置を、その論理位置にまとめられる相関値の範囲 (上限を含む) に変換します。
		/// </summary>
		/// <param name="logicalPosition">論理位置。</param>
		/// <returns>論理位置に対応する相関値の範囲。</returns>
		public Range1D ConvertLogicalToCorrelationValueRange(int logicalPosition)
		{
			long lower = (long)logicalPosition * m_splitWidth;
			long upper = lower + m_splitWidth - 1;
			return new Range1D(ClampToInt(lower), ClampToInt(upper), true);
		}

		/// <summary>
		/// 相関値を論理位置に変換します。
		/// 軸が値の範囲に固定されている場合、範囲外の相関値は範囲の端の論理位置になります。
		/// </summary>
		/// <param name="correlationValue">相関値。</param>
		/// <returns>論理位置。</returns>
		internal int GetLogicalPosition(int correlationValue)
		{
			int logicalPosition = FloorDivide(correlationValue, m_splitWidth);

			if (m_isFixedToRange && m_valueRange != null)
			{
				int first = FloorDivide(m_valueRange.LowerBound, m_splitWidth);
				int last = FloorDivide(m_valueRange.LastValue, m_splitWidth);
				logicalPosition = Math.Max(first, Math.Min(last, logicalPosition));
			}

			return logicalPosition;
		}

		/// <summary>
		/// オブジェクトのある論理位置から、軸に並べる論理位置を軸の順序で返します。
		/// </summary>
		/// <param name="occupiedPositions">オブジェクトのある論理位置 (重複可)。</param>
		/// <returns>軸に並べる論理位置。物理位置の順に並んでいます。</returns>
		internal List<int> ArrangeLogicalPositions(IEnumerable<int> occupiedPositions)
		{
			SortedDictionary<int, bool> positions = new SortedDictionary<int, bool>();

			foreach (int position in occupiedPositions)
			{
				positions[position] = true;
			}

			if (m_valueRange != null && m_valueRange.LowerBound <= m_valueRange.LastValue)
			{
				// The range is always on the axis, with or without objects in it.
				int first = FloorDivide(m_valueRange.LowerBound, m_splitWidth);
				int last = FloorDivide(m_valueRange.LastValue, m_splitWidth);
				for (int position = first; position <= last; position++)
				{
					positions[position] = true;
				}
			}

			List<int> result = new List<int>(positions.Keys);

			if (m_showsEmptyPositions && result.Count > 1)
			{
				int first = result[0];
				int last = result[result.Count - 1];
				result = new List<int>(last - first + 1);
				for (int position = first; position <= last; position++)
				{
					result.Add(position);
				}
			}

			if (!m_isAscending)
			{
				result.Reverse();
			}

			return result;
		}

		private static int FloorDivide(int value, int divisor)
		{
			long quotient = (long)value / divisor;
			if (value < 0 && (long)value % divisor != 0)
			{
				quotient--;
			}
			return (int)quotient;
		}

		private static int ClampToInt(long value)
		{
			return (int)Math.Max(int.MinValue, Math.Min(int.MaxValue, value));
		}
	}
}
