namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューにオブジェクトを配置するための、各軸の分割方法とセル内の配置規則を表します。
	/// </summary>
	/// <remarks>
	/// Z 軸には二つの分割方法があります。<see cref="ZAxisSplitParam"/> の論理位置ごとにテーブルを作り、
	/// <see cref="ZAxisGroupSplitParam"/> の論理位置ごとにテーブルをテーブルグループにまとめます。
	/// X 軸と Y 軸の物理的な配置は、テーブルグループ内のテーブルで共通です。
	/// </remarks>
	public class GridView3DLayoutParam
	{
		private readonly LogicalSplitParam m_xAxisSplitParam;
		private readonly LogicalSplitParam m_yAxisSplitParam;
		private readonly LogicalSplitParam m_zAxisSplitParam;
		private readonly LogicalSplitParam m_zAxisGroupSplitParam;
		private readonly SpreadYCellLayoutRule m_cellLayoutRule;

		/// <summary>
		/// GridView3DLayoutParam クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="xAxisSplitParam">X 軸の分割方法。</param>
		/// <param name="yAxisSplitParam">Y 軸の分割方法。</param>
		/// <param name="zAxisSplitParam">Z 軸 (テーブル) の分割方法。</param>
		/// <param name="zAxisGroupSplitParam">Z 軸のテーブルグループの分割方法。</param>
		/// <param name="cellLayoutRule">一つのセルに入る複数のアイテムの並べ方。</param>
		public GridView3DLayoutParam(LogicalSplitParam xAxisSplitParam, LogicalSplitParam yAxisSplitParam,
			LogicalSplitParam zAxisSplitParam, LogicalSplitParam zAxisGroupSplitParam, SpreadYCellLayoutRule cellLayoutRule)
		{
			m_xAxisSplitParam = xAxisSplitParam;
			m_yAxisSplitParam = yAxisSplitParam;
			m_zAxisSplitParam = zAxisSplitParam;
			m_zAxisGroupSplitParam = zAxisGroupSplitParam;
			m_cellLayoutRule = cellLayoutRule;
		}

		/// <summary>
		/// X 軸の分割方法を取得します。
		/// </summary>
		public LogicalSplitParam XAxisSplitParam
		{
			get { return m_xAxisSplitParam; }
		}

		/// <summary>
		/// Y 軸の分割方法を取得します。
		/// </summary>
		public LogicalSplitParam YAxisSplitParam
		{
			get { return m_yAxisSplitParam; }
		}

		/// <summary>
		/// Z 軸 (テーブル) の分割方法を取得します。
		/// </summary>
		public LogicalSplitParam ZAxisSplitParam
		{
			get { return m_zAxisSplitParam; }
		}

		/// <summary>
		/// Z 軸のテーブルグループの分割方法を取得します。
		/// </summary>
		internal LogicalSplitParam ZAxisGroupSplitParam
		{
			get { return m_zAxisGroupSplitParam; }
		}

		/// <summary>
		/// 一つのセルに入る複数のアイテムの並べ方を取得します。
		/// </summary>
		internal SpreadYCellLayoutRule CellLayoutRule
		{
			get { return m_cellLayoutRule; }
		}
	}
}
