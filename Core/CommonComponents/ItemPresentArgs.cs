using System.Drawing;
using System.Drawing.Imaging;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// <see cref="IGridView3DItemPresenter"/> がアイテムを描画するときに用いる情報です。
	/// </summary>
	public class ItemPresentArgs
	{
		private readonly GridView3DItem m_target;
		private readonly Graphics m_graphics;
		private readonly Rectangle m_bounds;
		private readonly ImageAttributes m_imageAttributes;
		private readonly ColorMatrix m_colorMatrix;
		private readonly double m_drawRatio;

		/// <summary>
		/// 等倍で描画するための ItemPresentArgs クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="target">描画するアイテム。</param>
		/// <param name="graphics">描画先。</param>
		/// <param name="bounds">アイテムを描く領域。</param>
		/// <param name="imageAttributes">画像を描くときの属性。</param>
		/// <param name="colorMatrix">色を描くときの色変換行列。</param>
		public ItemPresentArgs(GridView3DItem target, Graphics graphics, Rectangle bounds, ImageAttributes imageAttributes, ColorMatrix colorMatrix)
			: this(target, graphics, bounds, imageAttributes, colorMatrix, 1.0)
		{
		}

		/// <summary>
		/// 倍率を指定して、ItemPresentArgs クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="target">描画するアイテム。</param>
		/// <param name="graphics">描画先。</param>
		/// <param name="bounds">アイテムを描く領域。</param>
		/// <param name="imageAttributes">画像を描くときの属性。</param>
		/// <param name="colorMatrix">色を描くときの色変換行列。</param>
		/// <param name="drawRatio">余白や装飾の大きさに掛ける倍率。</param>
		public ItemPresentArgs(GridView3DItem target, Graphics graphics, Rectangle bounds, ImageAttributes imageAttributes, ColorMatrix colorMatrix, double drawRatio)
		{
			m_target = target;
			m_graphics = graphics;
			m_bounds = bounds;
			m_imageAttributes = imageAttributes;
			m_colorMatrix = colorMatrix;
			m_drawRatio = drawRatio;
		}

		/// <summary>
		/// 描画するアイテムを取得します。
		/// </summary>
		public GridView3DItem Target
		{
			get { return m_target; }
		}

		/// <summary>
		/// 描画先を取得します。
		/// </summary>
		public Graphics Graphics
		{
			get { return m_graphics; }
		}

		/// <summary>
		/// アイテムを描く領域を取得します。
		/// </summary>
		public Rectangle Bounds
		{
			get { return m_bounds; }
		}

		/// <summary>
		/// 画像を描くときの属性を取得します。
		/// </summary>
		public ImageAttributes ImageAttributes
		{
			get { return m_imageAttributes; }
		}

		/// <summary>
		/// 色を描くときの色変換行列を取得します。
		/// </summary>
		public ColorMatrix ColorMatrix
		{
			get { return m_colorMatrix; }
		}

		/// <summary>
		/// 余白や装飾の大きさに掛ける倍率を取得します。等倍は 1.0 です。
		/// </summary>
		public double DrawRatio
		{
			get { return m_drawRatio; }
		}
	}
}
