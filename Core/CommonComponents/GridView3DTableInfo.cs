namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューの Z 方向の一つの物理位置についての、深度パネルなどに表示する情報です。
	/// </summary>
	/// <remarks>
	/// オブジェクトのない論理位置も軸に並べる設定では、テーブルのない物理位置の情報もあります。
	/// その場合 <see cref="Table"/> は null です。
	/// </remarks>
	public class GridView3DTableInfo
	{
		private readonly GridView3DTable m_table;
		private readonly string m_description;
		private readonly string m_itemCountText;
		private readonly string m_monthDay;

		/// <summary>
		/// GridView3DTableInfo クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="table">この物理位置のテーブル。テーブルがない場合は null。</param>
		/// <param name="description">この物理位置の説明。</param>
		/// <param name="itemCountText">アイテムの数を表す文字列。</param>
		/// <param name="monthDay">この物理位置の月日を表す文字列。</param>
		internal GridView3DTableInfo(GridView3DTable table, string description, string itemCountText, string monthDay)
		{
			m_table = table;
			m_description = description;
			m_itemCountText = itemCountText;
			m_monthDay = monthDay;
		}

		/// <summary>
		/// この物理位置のテーブルを取得します。テーブルがない場合は null です。
		/// </summary>
		public GridView3DTable Table
		{
			get { return m_table; }
		}

		/// <summary>
		/// この物理位置にアイテムがあるかどうかを取得します。
		/// </summary>
		public bool HasItem
		{
			get { return m_table != null && 0 < m_table.Items.Count; }
		}

		/// <summary>
		/// この物理位置の説明を取得します。
		/// </summary>
		public string Description
		{
			get { return m_description; }
		}

		/// <summary>
		/// アイテムの数を表す文字列を取得します。
		/// </summary>
		public string ItemCountText
		{
			get { return m_itemCountText; }
		}

		/// <summary>
		/// この物理位置の月日を表す文字列を取得します。
		/// </summary>
		public string MonthDay
		{
			get { return m_monthDay; }
		}
	}
}
