using System.Collections.Generic;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューで、X 軸と Y 軸の配置を共有する連続したテーブルのまとまりを表します。
	/// </summary>
	public class GridView3DTableGroup
	{
		private readonly GridView3DTableGroupLayout m_layout;
		private readonly List<GridView3DTable> m_items = new List<GridView3DTable>();

		/// <summary>
		/// 配置を指定して、GridView3DTableGroup クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="layout">グループ内のテーブルに共通の、各軸の論理位置と物理位置の対応。</param>
		public GridView3DTableGroup(GridView3DTableGroupLayout layout)
		{
			m_layout = layout;
		}

		/// <summary>
		/// グループのテーブルを、Z 方向の物理位置の順に取得します。
		/// </summary>
		public List<GridView3DTable> Items
		{
			get { return m_items; }
		}

		/// <summary>
		/// グループ内のテーブルに共通の、各軸の論理位置と物理位置の対応を取得します。
		/// </summary>
		public GridView3DTableGroupLayout Layout
		{
			get { return m_layout; }
		}

		/// <summary>
		/// グループのテーブルのうち、指定した Z 方向の物理位置にある論理位置と、それより奥にあるテーブルを返します。
		/// </summary>
		/// <param name="physicalZ">Z 方向の物理位置。</param>
		/// <returns>指定した論理位置とそれより奥にあるテーブル。</returns>
		public List<GridView3DTable> FindTablesRearOfLogicalZByPhysical(int physicalZ)
		{
			int firstRealZ = m_layout.ZAxisLayoutInfo.GetRealStartAt(physicalZ);
			List<GridView3DTable> foundTables = new List<GridView3DTable>();
			foreach (GridView3DTable table in m_items)
			{
				if (firstRealZ <= table.PhysicalZPosition)
				{
					foundTables.Add(table);
				}
			}
			return foundTables;
		}
	}

	/// <summary>
	/// テーブルグループの各軸について、論理位置と物理位置の対応をまとめたものです。
	/// </summary>
	/// <remarks>
	/// X 軸と Y 軸の対応はグループごとに異なります。Z 軸の対応はテーブルグループ列全体のもので、
	/// どのグループでも同じです。
	/// </remarks>
	public class GridView3DTableGroupLayout
	{
		private readonly AxisLayoutInfo m_xAxisLayoutInfo;
		private readonly AxisLayoutInfo m_yAxisLayoutInfo;
		private readonly AxisLayoutInfo m_zAxisLayoutInfo;

		/// <summary>
		/// GridView3DTableGroupLayout クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="xAxisLayoutInfo">X 軸の対応。</param>
		/// <param name="yAxisLayoutInfo">Y 軸の対応。</param>
		/// <param name="zAxisLayoutInfo">Z 軸の対応 (テーブルグループ列全体)。</param>
		internal GridView3DTableGroupLayout(AxisLayoutInfo xAxisLayoutInfo, AxisLayoutInfo yAxisLayoutInfo, AxisLayoutInfo zAxisLayoutInfo)
		{
			m_xAxisLayoutInfo = xAxisLayoutInfo;
			m_yAxisLayoutInfo = yAxisLayoutInfo;
			m_zAxisLayoutInfo = zAxisLayoutInfo;
		}

		/// <summary>
		/// X 軸の論理位置と物理位置の対応を取得します。
		/// </summary>
		public AxisLayoutInfo XAxisLayoutInfo
		{
			get { return m_xAxisLayoutInfo; }
		}

		/// <summary>
		/// Y 軸の論理位置と物理位置の対応を取得します。
		/// </summary>
		public AxisLayoutInfo YAxisLayoutInfo
		{
			get { return m_yAxisLayoutInfo; }
		}

		/// <summary>
		/// Z 軸の論理位置と物理位置の対応を取得します。テーブルグループ列全体で共通です。
		/// </summary>
		public AxisLayoutInfo ZAxisLayoutInfo
		{
			get { return m_zAxisLayoutInfo; }
		}
	}
}
