using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// 3Dグリッドビューのアイテムの内容を描画し、その配置を決めます。
	/// </summary>
	public interface IGridView3DItemPresenter
	{
		/// <summary>
		/// キャプションのフォントを取得します。
		/// </summary>
		Font CaptionFont { get; }

		/// <summary>
		/// キャプションの書式を取得します。
		/// </summary>
		StringFormat CaptionFormat { get; }

		/// <summary>
		/// 指定した大きさを元に、アイテムの大きさを返します。
		/// </summary>
		/// <param name="itemSize">ビューが求めるアイテムの大きさ。</param>
		/// <returns>アイテムの大きさ。</returns>
		Size GetItemSize(Size itemSize);

		/// <summary>
		/// 指定した大きさのアイテムの中で、サムネイルを描く領域を返します。
		/// </summary>
		/// <param name="itemSize">アイテムの大きさ。</param>
		/// <returns>サムネイルの領域。</returns>
		Rectangle GetThumbnailBounds(Size itemSize);

		/// <summary>
		/// アイテムの内容を描画します。
		/// </summary>
		/// <param name="presentArgs">描画に用いる情報。</param>
		void Present(ItemPresentArgs presentArgs);

		/// <summary>
		/// キャプションを描く領域を返します。
		/// </summary>
		/// <param name="presentArgs">描画に用いる情報。</param>
		/// <returns>キャプションの領域。</returns>
		Rectangle GetCaptionRectangle(ItemPresentArgs presentArgs);

		/// <summary>
		/// キャプションを描くブラシを返します。
		/// </summary>
		/// <param name="presentArgs">描画に用いる情報。</param>
		/// <returns>キャプションのブラシ。</returns>
		Brush GetCaptionBrush(ItemPresentArgs presentArgs);
	}
}
