using System;
using System.Windows.Media.Media3D;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューでテーブルグループの境目に置く区切りの基底クラスです。画像はプレゼンタから得ます。
	/// </summary>
	public abstract class GridView3DGroupSeparator : IDisposable
	{
		private readonly IGridView3DGroupSeparatorPresenter m_presenter;
		private Point3D m_position;
		private Size3D m_size;

		/// <summary>
		/// プレゼンタを指定して、GridView3DGroupSeparator クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="presenter">区切りの画像を提供するプレゼンタ。</param>
		protected GridView3DGroupSeparator(IGridView3DGroupSeparatorPresenter presenter)
		{
			m_presenter = presenter;
		}

		/// <summary>
		/// 区切りの画像を提供するプレゼンタを取得します。
		/// </summary>
		public IGridView3DGroupSeparatorPresenter Presenter
		{
			get { return m_presenter; }
		}

		/// <summary>
		/// 区切りの3次元空間上の位置 (中心) を取得または設定します。初期値は (0, 0, 0) です。
		/// </summary>
		public virtual Point3D Position
		{
			get { return m_position; }
			set { m_position = value; }
		}

		/// <summary>
		/// 区切りの3次元空間上の大きさを取得または設定します。初期値は (0, 0, 0) です。
		/// </summary>
		public virtual Size3D Size
		{
			get { return m_size; }
			set { m_size = value; }
		}

		/// <summary>
		/// 区切りが使用しているリソースを解放します。この基底クラスは解放するリソースを持ちません。
		/// </summary>
		public virtual void Dispose()
		{
		}
	}
}
