/*
 * Moves a key cursor across the cells of a table. Setting Table passes the table on to the cursor,
 * and InitializeCursor puts the cursor on the item with the smallest Y, then the smallest X. MoveX
 * and MoveY both go through Move, which keeps the result inside the PhysicalSize of the cursor's
 * own table. Table only reaches a cursor that was already set, so a cursor assigned later gets the
 * table when InitializeCursor runs.
 */
using System;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// キーカーソルをテーブル上で動かします。
	/// </summary>
	/// <remarks>
	/// 上下左右の移動はセル単位で、カーソルのあるテーブルの端より外には動きません。
	/// 位置が変わらない移動では、カーソルの物理位置を設定しません。
	/// </remarks>
	public class GridView3DCursorController
	{
		private GridView3DCursor m_cursor;
		private GridView3DTable m_table;

		/// <summary>
		/// GridView3DCursorController クラスの新しいインスタンスを初期化します。
		/// </summary>
		public GridView3DCursorController()
		{
		}

		/// <summary>
		/// 動かすカーソルを取得または設定します。
		/// </summary>
		public GridView3DCursor Cursor
		{
			get { return m_cursor; }
			set { m_cursor = value; }
		}

		/// <summary>
		/// カーソルを動かすテーブルを取得または設定します。設定するとカーソルもそのテーブルに移ります。
		/// </summary>
		public GridView3DTable Table
		{
			get { return m_table; }
			set
			{
				m_table = value;
				if (m_cursor != null)
				{
					m_cursor.Table = value;
				}
			}
		}

		/// <summary>
		/// カーソルをテーブルの最初のアイテム (一番上の行の一番左) に置きます。
		/// テーブルにアイテムがない場合は物理位置 (0, 0) に置きます。
		/// </summary>
		public void InitializeCursor()
		{
			if (m_cursor == null)
			{
				return;
			}

			// The table is assigned again here so that a cursor set after Table also ends up on
			// the controller's table.
			m_cursor.Table = m_table;

			Point initialPosition = Point.Empty;
			if (m_table != null && 0 < m_table.Items.Count)
			{
				initialPosition = m_table.Items[0].PhysicalPosition;
				// Keeps the smallest Y and, on a tie, the smallest X. For items at (3,0), (1,1)
				// and (2,0), the result is (2,0).
				foreach (GridView3DItem item in m_table.Items)
				{
					Point position = item.PhysicalPosition;
					if (position.Y < initialPosition.Y
						|| (position.Y == initialPosition.Y && position.X < initialPosition.X))
					{
						initialPosition = position;
					}
				}
			}

			// With no table or no items, the cursor is placed at (0,0). The cursor setter raises
			// its change event even when the value is the same.
			m_cursor.PhysicalPosition = initialPosition;
		}

		/// <summary>
		/// カーソルを X 方向 (右が正) に指定したセル数だけ動かします。
		/// </summary>
		/// <param name="amount">移動するセルの数。</param>
		public void MoveX(int amount)
		{
			this.Move(amount, 0);
		}

		/// <summary>
		/// カーソルを Y 方向 (下が正) に指定したセル数だけ動かします。
		/// </summary>
		/// <param name="amount">移動するセルの数。</param>
		public void MoveY(int amount)
		{
			this.Move(0, amount);
		}

		/// <summary>
		/// カーソルを指定した物理位置に動かします。
		/// </summary>
		/// <param name="physicalPosition">カーソルのあるテーブル内の物理位置。</param>
		public void MoveToPhysicalPosition(Point physicalPosition)
		{
			if (m_cursor != null)
			{
				m_cursor.PhysicalPosition = physicalPosition;
			}
		}

		/// <summary>
		/// カーソルを動かします。移動先はカーソルのあるテーブルの範囲に収めます。
		/// </summary>
		private void Move(int amountX, int amountY)
		{
			// Move uses the cursor's own table, which can differ from m_table if the cursor's
			// Table was set directly.
			if (m_cursor == null || m_cursor.Table == null)
			{
				return;
			}

			Size tableSize = m_cursor.Table.PhysicalSize;
			Point current = m_cursor.PhysicalPosition;
			// For a width of 5, X = 3 and amount +4, Min(4, 7) gives 4. For a width of 0, Min
			// gives -1 and Max raises it to 0.
			Point destination = new Point(
				Math.Max(0, Math.Min(tableSize.Width - 1, current.X + amountX)),
				Math.Max(0, Math.Min(tableSize.Height - 1, current.Y + amountY)));

			// The cursor's setter always raises PhysicalPositionChanged, so a move that is blocked
			// at the edge skips it to avoid a false notification.
			if (destination != current)
			{
				m_cursor.PhysicalPosition = destination;
			}
		}
	}
}
