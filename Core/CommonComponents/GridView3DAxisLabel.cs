/*
 * Abstract base for a table's axis label. It keeps one presenter, set by a derived constructor,
 * and leaves all drawing of the label to that presenter.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューのテーブルの軸ラベルの基底クラスです。描画はプレゼンタに任せます。
	/// </summary>
	public abstract class GridView3DAxisLabel
	{
		/// <summary>
		/// Readonly, so a label keeps the same presenter for its whole life. No null check is made.
		/// </summary>
		private readonly IGridView3DAxisLabelPresenter m_presenter;

		/// <summary>
		/// プレゼンタを指定して、GridView3DAxisLabel クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="presenter">軸ラベルの内容を描画するプレゼンタ。</param>
		protected GridView3DAxisLabel(IGridView3DAxisLabelPresenter presenter)
		{
			m_presenter = presenter;
		}

		/// <summary>
		/// 軸ラベルの内容を描画するプレゼンタを取得します。
		/// </summary>
		public IGridView3DAxisLabelPresenter Presenter
		{
			get { return m_presenter; }
		}
	}
}
