using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Media.Media3D;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューの一つの Z 平面 (テーブル) の基底クラスです。テーブルはアイテムを格子状に持ちます。
	/// </summary>
	/// <remarks>
	/// テーブルは <see cref="IGridView3D.CreateTable"/> で作られ、<see cref="GridView3DContents"/> が
	/// テーブルグループに加えます。論理位置と物理位置の対応は、所属するテーブルグループの
	/// <see cref="GridView3DTableGroup.Layout"/> に従います。3次元空間への表示は派生クラスが行います。
	/// </remarks>
	public abstract class GridView3DTable : IDisposable
	{
		private readonly Size m_physicalSize;
		private readonly int m_physicalZPosition;
		private readonly GridView3DAxisLabel m_axisLabel;
		private readonly List<GridView3DItem> m_items = new List<GridView3DItem>();
		private GridView3DTableGroup m_group;
		private int m_groupIndex;
		private int m_groupListIndex;
		private GridView3DGroupSeparator m_separator;
		private bool m_visible = true;
		private Point3D m_position;
		private Size3D m_size;

		/// <summary>
		/// GridView3DTable クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="logicalSize">テーブルの論理サイズ (X 軸、Y 軸の論理位置の数)。</param>
		/// <param name="physicalSize">テーブルの物理サイズ (X 軸、Y 軸のセルの数)。</param>
		/// <param name="physicalZPosition">テーブルの Z 方向の物理位置 (0 基準)。</param>
		/// <param name="axisLabel">軸ラベル。</param>
		protected GridView3DTable(Size logicalSize, Size physicalSize, int physicalZPosition, GridView3DAxisLabel axisLabel)
		{
			m_physicalSize = physicalSize;
			m_physicalZPosition = physicalZPosition;
			m_axisLabel = axisLabel;
		}

		/// <summary>
		/// テーブルの物理サイズ (X 軸、Y 軸のセルの数) を取得します。
		/// </summary>
		public Size PhysicalSize
		{
			get { return m_physicalSize; }
		}

		/// <summary>
		/// テーブルの Z 方向の物理位置を取得します。テーブルグループ列全体で 0 から数えます。
		/// </summary>
		public int PhysicalZPosition
		{
			get { return m_physicalZPosition; }
		}

		/// <summary>
		/// 軸ラベルを取得します。
		/// </summary>
		public GridView3DAxisLabel AxisLabel
		{
			get { return m_axisLabel; }
		}

		/// <summary>
		/// テーブルに置かれたアイテムを取得します。
		/// </summary>
		public List<GridView3DItem> Items
		{
			get { return m_items; }
		}

		/// <summary>
		/// このテーブルが所属するテーブルグループを取得します。
		/// </summary>
		public GridView3DTableGroup Group
		{
			get { return m_group; }
			internal set { m_group = value; }
		}

		/// <summary>
		/// テーブルグループ内でのこのテーブルの番号を取得します。
		/// </summary>
		public int GroupIndex
		{
			get { return m_groupIndex; }
			internal set { m_groupIndex = value; }
		}

		/// <summary>
		/// テーブルグループ列全体でのこのテーブルの通し番号を取得または設定します。
		/// </summary>
		public int GroupListIndex
		{
			get { return m_groupListIndex; }
			set { m_groupListIndex = value; }
		}

		/// <summary>
		/// テーブルの後ろに置くグループ区切りを取得または設定します。
		/// </summary>
		public virtual GridView3DGroupSeparator Separator
		{
			get { return m_separator; }
			set { m_separator = value; }
		}

		/// <summary>
		/// テーブルが表示されているかどうかを取得または設定します。初期値は true です。
		/// </summary>
		public virtual bool Visible
		{
			get { return m_visible; }
			set { m_visible = value; }
		}

		/// <summary>
		/// テーブルの3次元空間上の位置 (中心) を取得または設定します。初期値は (0, 0, 0) です。
		/// </summary>
		public virtual Point3D Position
		{
			get { return m_position; }
			set { m_position = value; }
		}

		/// <summary>
		/// テーブルの3次元空間上の大きさを取得または設定します。初期値は (0, 0, 0) です。
		/// </summary>
		public virtual Size3D Size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		/// <summary>
		/// 指定した物理領域にあるアイテムを返します。領域の右端と下端の物理位置も含みます。
		/// </summary>
		/// <param name="area">物理位置の領域。幅と高さが 0 の場合は一つのセルを表します。</param>
		/// <returns>領域にあるアイテム。</returns>
		public List<GridView3DItem> FindItemsAtPhysicalXYArea(Rectangle area)
		{
			List<GridView3DItem> foundItems = new List<GridView3DItem>();
			foreach (GridView3DItem item in m_items)
			{
				Point position = item.PhysicalPosition;
				if (area.Left <= position.X && position.X <= area.Right
					&& area.Top <= position.Y && position.Y <= area.Bottom)
				{
					foundItems.Add(item);
				}
			}
			return foundItems;
		}

		/// <summary>
		/// 指定した X 軸の論理位置にあるアイテムを返します。
		/// </summary>
		/// <param name="logicalX">X 軸の論理位置。</param>
		/// <returns>論理位置にあるアイテム。</returns>
		public List<GridView3DItem> FindItemsAtLogicalX(int logicalX)
		{
			AxisLayoutInfo xAxisLayoutInfo = m_group.Layout.XAxisLayoutInfo;
			List<GridView3DItem> foundItems = new List<GridView3DItem>();
			foreach (GridView3DItem item in m_items)
			{
				if (xAxisLayoutInfo.GetLogicalAt(item.PhysicalPosition.X) == logicalX)
				{
					foundItems.Add(item);
				}
			}
			return foundItems;
		}

		/// <summary>
		/// 指定した物理位置と同じ X 軸の論理位置にあるアイテムを返します。
		/// </summary>
		/// <param name="physicalX">X 軸の物理位置。</param>
		/// <returns>同じ論理位置にあるアイテム。</returns>
		public List<GridView3DItem> FindItemsAtLogicalXByPhysical(int physicalX)
		{
			return this.FindItemsAtLogicalX(m_group.Layout.XAxisLayoutInfo.GetLogicalAt(physicalX));
		}

		/// <summary>
		/// 指定した物理位置と同じ Y 軸の論理位置にあるアイテムを返します。
		/// </summary>
		/// <param name="physicalY">Y 軸の物理位置。</param>
		/// <returns>同じ論理位置にあるアイテム。</returns>
		public List<GridView3DItem> FindItemsAtLogicalYByPhysical(int physicalY)
		{
			AxisLayoutInfo yAxisLayoutInfo = m_group.Layout.YAxisLayoutInfo;
			int logicalY = yAxisLayoutInfo.GetLogicalAt(physicalY);
			List<GridView3DItem> foundItems = new List<GridView3DItem>();
			foreach (GridView3DItem item in m_items)
			{
				if (yAxisLayoutInfo.GetLogicalAt(item.PhysicalPosition.Y) == logicalY)
				{
					foundItems.Add(item);
				}
			}
			return foundItems;
		}

		/// <summary>
		/// 指定した物理位置と同じ論理位置 (X, Y) のセルにあるアイテムを返します。
		/// </summary>
		/// <param name="physicalPosition">物理位置。</param>
		/// <returns>同じセルにあるアイテム。</returns>
		public List<GridView3DItem> FindItemsAtLogicalXYByPhysical(Point physicalPosition)
		{
			AxisLayoutInfo xAxisLayoutInfo = m_group.Layout.XAxisLayoutInfo;
			AxisLayoutInfo yAxisLayoutInfo = m_group.Layout.YAxisLayoutInfo;
			int logicalX = xAxisLayoutInfo.GetLogicalAt(physicalPosition.X);
			int logicalY = yAxisLayoutInfo.GetLogicalAt(physicalPosition.Y);
			List<GridView3DItem> foundItems = new List<GridView3DItem>();
			foreach (GridView3DItem item in m_items)
			{
				if (xAxisLayoutInfo.GetLogicalAt(item.PhysicalPosition.X) == logicalX
					&& yAxisLayoutInfo.GetLogicalAt(item.PhysicalPosition.Y) == logicalY)
				{
					foundItems.Add(item);
				}
			}
			return foundItems;
		}

		/// <summary>
		/// テーブルが使用しているリソースを解放します。この基底クラスは解放するリソースを持ちません。
		/// アイテムとグループ区切りは、それぞれ別に解放します。
		/// </summary>
		public virtual void Dispose()
		{
		}
	}
}
