using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Media.Media3D;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューのテーブルに置かれる、一つのメディアオブジェクトを表すアイテムの基底クラスです。
	/// </summary>
	/// <remarks>
	/// アイテムは <see cref="IGridView3D.CreateItem"/> で作られ、<see cref="GridView3DContents"/> がテーブルに置きます。
	/// 3次元空間への表示は派生クラスが行います。
	/// </remarks>
	public abstract class GridView3DItem : IDisposable
	{
		private readonly MediaObjectBase m_mediaObject;
		private readonly IGridView3DItemPresenter m_presenter;
		private readonly Point m_physicalPosition;
		private GridView3DTable m_ownerTable;
		private GridView3DItemStates m_states;
		private bool m_focused;
		private Point3D m_position;
		private Size3D m_size;

		/// <summary>
		/// GridView3DItem クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="mediaObject">このアイテムが表すメディアオブジェクト。</param>
		/// <param name="presenter">アイテムの内容を描画するプレゼンタ。</param>
		/// <param name="physicalPosition">テーブル内の物理位置 (左上が (0, 0))。</param>
		protected GridView3DItem(MediaObjectBase mediaObject, IGridView3DItemPresenter presenter, Point physicalPosition)
		{
			m_mediaObject = mediaObject;
			m_presenter = presenter;
			m_physicalPosition = physicalPosition;
			m_states = GridView3DItemStates.Normal;
		}

		/// <summary>
		/// このアイテムが表すメディアオブジェクトを取得します。
		/// </summary>
		public MediaObjectBase MediaObject
		{
			get { return m_mediaObject; }
		}

		/// <summary>
		/// アイテムの内容を描画するプレゼンタを取得します。
		/// </summary>
		public IGridView3DItemPresenter Presenter
		{
			get { return m_presenter; }
		}

		/// <summary>
		/// テーブル内の物理位置を取得します。X は右方向、Y は下方向が正です。
		/// </summary>
		public Point PhysicalPosition
		{
			get { return m_physicalPosition; }
		}

		/// <summary>
		/// このアイテムを持つテーブルを取得します。テーブルに置かれる前は null です。
		/// </summary>
		public GridView3DTable OwnerTable
		{
			get { return m_ownerTable; }
			internal set { m_ownerTable = value; }
		}

		/// <summary>
		/// アイテムの表示状態を取得または設定します。初期値は <see cref="GridView3DItemStates.Normal"/> です。
		/// </summary>
		public GridView3DItemStates States
		{
			get { return m_states; }
			set { m_states = value; }
		}

		/// <summary>
		/// アイテムにフォーカスがあるかどうかを取得または設定します。初期値は false です。
		/// </summary>
		public bool Focused
		{
			get { return m_focused; }
			set { m_focused = value; }
		}

		/// <summary>
		/// アイテムを描画するときの色変換行列を取得します。既定では単位行列 (色を変えない) です。
		/// </summary>
		public virtual ColorMatrix ColorMatrix
		{
			get { return new ColorMatrix(); }
		}

		/// <summary>
		/// アイテムの3次元空間上の位置 (中心) を取得または設定します。初期値は (0, 0, 0) です。
		/// </summary>
		public virtual Point3D Position
		{
			get { return m_position; }
			set { m_position = value; }
		}

		/// <summary>
		/// アイテムの3次元空間上の大きさを取得または設定します。初期値は (0, 0, 0) です。
		/// </summary>
		public virtual Size3D Size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		/// <summary>
		/// アイテムが使用しているリソースを解放します。この基底クラスは解放するリソースを持ちません。
		/// </summary>
		public virtual void Dispose()
		{
		}
	}
}
