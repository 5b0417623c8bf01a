using System.Collections.Generic;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューに表示するテーブルグループの列を表します。
	/// </summary>
	/// <remarks>
	/// <see cref="IGridView3D.CreateTableGroupList"/> で作られ、<see cref="IGridView3D.AttachTableGroupList"/> で
	/// ビューに表示されます。
	/// </remarks>
	public class GridView3DTableGroupList
	{
		private readonly IGridView3D m_view;
		private readonly List<GridView3DTableGroup> m_items = new List<GridView3DTableGroup>();

		/// <summary>
		/// ビューを指定して、GridView3DTableGroupList クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="view">この列を作ったビュー。</param>
		public GridView3DTableGroupList(IGridView3D view)
		{
			m_view = view;
		}

		/// <summary>
		/// この列を作ったビューを取得します。
		/// </summary>
		public IGridView3D View
		{
			get { return m_view; }
		}

		/// <summary>
		/// テーブルグループを、Z 方向の物理位置の順に取得します。
		/// </summary>
		public List<GridView3DTableGroup> Items
		{
			get { return m_items; }
		}
	}
}
