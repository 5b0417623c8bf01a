namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 相関値などの整数の一次元の範囲を表します。
	/// </summary>
	public class Range1D
	{
		private readonly int m_lowerBound;
		private readonly int m_upperBound;
		private readonly bool m_includesUpperBound;

		/// <summary>
		/// 下限と上限を指定して、Range1D クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="lowerBound">範囲の下限。下限は常に範囲に含まれます。</param>
		/// <param name="upperBound">範囲の上限。</param>
		/// <param name="includesUpperBound">上限を範囲に含める場合は true、含めない場合は false。</param>
		public Range1D(int lowerBound, int upperBound, bool includesUpperBound)
		{
			m_lowerBound = lowerBound;
			m_upperBound = upperBound;
			m_includesUpperBound = includesUpperBound;
		}

		/// <summary>
		/// 範囲の下限を取得します。
		/// </summary>
		public int LowerBound
		{
			get { return m_lowerBound; }
		}

		/// <summary>
		/// 範囲の上限を取得します。
		/// </summary>
		public int UpperBound
		{
			get { return m_upperBound; }
		}

		/// <summary>
		/// 範囲に含まれる最大の値を取得します。上限を含まない範囲では上限の一つ手前の値です。
		/// </summary>
		internal int LastValue
		{
			get { return m_includesUpperBound ? m_upperBound : m_upperBound - 1; }
		}
	}
}
