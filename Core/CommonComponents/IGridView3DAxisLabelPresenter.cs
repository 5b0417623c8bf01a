namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューのテーブルの軸ラベルを描画します。
	/// </summary>
	public interface IGridView3DAxisLabelPresenter
	{
		/// <summary>
		/// X 軸のラベルを描画します。
		/// </summary>
		/// <param name="presentArgs">描画に用いる情報。</param>
		void PresentX(AxisLabelPresentArgs presentArgs);

		/// <summary>
		/// Y 軸のラベルを描画します。
		/// </summary>
		/// <param name="presentArgs">描画に用いる情報。</param>
		void PresentY(AxisLabelPresentArgs presentArgs);
	}
}
