using System.Drawing;
using System.Drawing.Imaging;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// <see cref="IGridView3DAxisLabelPresenter"/> が軸ラベルを描画するときに用いる情報です。
	/// </summary>
	/// <remarks>
	/// <see cref="Bounds"/> は論理位置 <see cref="LowerLogicalPosition"/> から <see cref="UpperLogicalPosition"/> までの
	/// ラベルを描く領域です。各論理位置の幅 (高さ) は、<see cref="Layout"/> の物理位置の数とセルの大きさから求めます。
	/// </remarks>
	public class AxisLabelPresentArgs
	{
		private readonly Graphics m_graphics;
		private readonly Rectangle m_bounds;
		private readonly System.Windows.Size m_cellSize;
		private readonly GridView3DTableGroupLayout m_layout;
		private readonly int m_lowerLogicalPosition;
		private readonly int m_upperLogicalPosition;
		private readonly int m_physicalZPosition;
		private readonly int m_groupIndex;
		private readonly GridView3DTable m_table;
		private readonly ColorMatrix m_colorMatrix;
		private readonly Color m_gridLineColor;

		/// <summary>
		/// AxisLabelPresentArgs クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="graphics">描画先。</param>
		/// <param name="bounds">ラベルを描く領域。</param>
		/// <param name="cellSize">描画先での一つのセルの大きさ。</param>
		/// <param name="layout">テーブルグループの論理位置と物理位置の対応。</param>
		/// <param name="lowerLogicalPosition">描く最初の論理位置。</param>
		/// <param name="upperLogicalPosition">描く最後の論理位置。</param>
		/// <param name="physicalZPosition">テーブルの Z 方向の物理位置。</param>
		/// <param name="groupIndex">テーブルグループ内でのテーブルの番号。</param>
		/// <param name="table">ラベルを描くテーブル。</param>
		/// <param name="colorMatrix">色を描くときの色変換行列。</param>
		/// <param name="gridLineColor">格子線の色。</param>
		public AxisLabelPresentArgs(Graphics graphics, Rectangle bounds, System.Windows.Size cellSize, GridView3DTableGroupLayout layout,
			int lowerLogicalPosition, int upperLogicalPosition, int physicalZPosition, int groupIndex,
			GridView3DTable table, ColorMatrix colorMatrix, Color gridLineColor)
		{
			m_graphics = graphics;
			m_bounds = bounds;
			m_cellSize = cellSize;
			m_layout = layout;
			m_lowerLogicalPosition = lowerLogicalPosition;
			m_upperLogicalPosition = upperLogicalPosition;
			m_physicalZPosition = physicalZPosition;
			m_groupIndex = groupIndex;
			m_table = table;
			m_colorMatrix = colorMatrix;
			m_gridLineColor = gridLineColor;
		}

		/// <summary>
		/// 描画先を取得します。
		/// </summary>
		public Graphics Graphics
		{
			get { return m_graphics; }
		}

		/// <summary>
		/// ラベルを描く領域を取得します。
		/// </summary>
		public Rectangle Bounds
		{
			get { return m_bounds; }
		}

		/// <summary>
		/// 描画先での一つのセルの大きさを取得します。
		/// </summary>
		public System.Windows.Size CellSize
		{
			get { return m_cellSize; }
		}

		/// <summary>
		/// テーブルグループの論理位置と物理位置の対応を取得します。
		/// </summary>
		public GridView3DTableGroupLayout Layout
		{
			get { return m_layout; }
		}

		/// <summary>
		/// 描く最初の論理位置を取得します。
		/// </summary>
		public int LowerLogicalPosition
		{
			get { return m_lowerLogicalPosition; }
		}

		/// <summary>
		/// 描く最後の論理位置を取得します。
		/// </summary>
		public int UpperLogicalPosition
		{
			get { return m_upperLogicalPosition; }
		}

		/// <summary>
		/// テーブルの Z 方向の物理位置を取得します。
		/// </summary>
		public int PhysicalZPosition
		{
			get { return m_physicalZPosition; }
		}

		/// <summary>
		/// テーブルグループ内でのテーブルの番号を取得します。
		/// </summary>
		public int GroupIndex
		{
			get { return m_groupIndex; }
		}

		/// <summary>
		/// ラベルを描くテーブルを取得します。
		/// </summary>
		public GridView3DTable Table
		{
			get { return m_table; }
		}

		/// <summary>
		/// 色を描くときの色変換行列を取得します。
		/// </summary>
		public ColorMatrix ColorMatrix
		{
			get { return m_colorMatrix; }
		}

		/// <summary>
		/// 格子線の色を取得します。
		/// </summary>
		public Color GridLineColor
		{
			get { return m_gridLineColor; }
		}
	}
}
