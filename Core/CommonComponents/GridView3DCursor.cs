using System;
using System.Drawing;
using System.Windows.Media.Media3D;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューのテーブル上のセルを指すキーカーソルの基底クラスです。
	/// </summary>
	/// <remarks>
	/// カーソルは一つのテーブル (<see cref="Table"/>) の、一つの物理位置 (<see cref="PhysicalPosition"/>) を指します。
	/// 3次元空間への表示は派生クラスが行います。
	/// </remarks>
	public abstract class GridView3DCursor : IDisposable
	{
		private GridView3DTable m_table;
		private Point m_physicalPosition;
		private Point3D m_position;
		private Size3D m_size;

		/// <summary>
		/// 物理位置が設定されたときに発生します。
		/// </summary>
		public event EventHandler PhysicalPositionChanged;

		/// <summary>
		/// カーソルのあるテーブルを取得または設定します。
		/// </summary>
		/// <remarks>
		/// 設定すると <see cref="OnTableChanged"/> が呼ばれます。物理位置は変わりません。
		/// </remarks>
		public GridView3DTable Table
		{
			get { return m_table; }
			set
			{
				m_table = value;
				this.OnTableChanged();
			}
		}

		/// <summary>
		/// カーソルのあるテーブル内の物理位置を取得または設定します。
		/// </summary>
		/// <remarks>
		/// 設定するたびに、値が前と同じでも <see cref="PhysicalPositionChanged"/> が発生します。
		/// カーソルが別のテーブルに移ったあとに同じ位置を設定しても、カーソルの移動として通知されます。
		/// </remarks>
		public Point PhysicalPosition
		{
			get { return m_physicalPosition; }
			set
			{
				m_physicalPosition = value;
				this.OnPhysicalPositionChanged(EventArgs.Empty);
			}
		}

		/// <summary>
		/// カーソルの3次元空間上の位置 (中心) を取得または設定します。初期値は (0, 0, 0) です。
		/// </summary>
		public virtual Point3D Position
		{
			get { return m_position; }
			set { m_position = value; }
		}

		/// <summary>
		/// カーソルの3次元空間上の大きさを取得または設定します。初期値は (0, 0, 0) です。
		/// </summary>
		public virtual Size3D Size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		/// <summary>
		/// <see cref="PhysicalPositionChanged"/> イベントを発生させます。
		/// </summary>
		/// <param name="e">イベントデータ。</param>
		protected virtual void OnPhysicalPositionChanged(EventArgs e)
		{
			EventHandler handler = this.PhysicalPositionChanged;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// <see cref="Table"/> が設定されたときに呼ばれます。
		/// </summary>
		protected virtual void OnTableChanged()
		{
		}

		/// <summary>
		/// カーソルが使用しているリソースを解放します。この基底クラスは解放するリソースを持ちません。
		/// </summary>
		public virtual void Dispose()
		{
		}
	}
}
