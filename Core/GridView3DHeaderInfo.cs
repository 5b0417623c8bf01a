using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core
{
	/// <summary>
	/// 3Dグリッドビューの一つのビュー (コンテンツ) の名前、説明、画像などの表示用の情報です。
	/// </summary>
	public class GridView3DHeaderInfo
	{
		private string m_displayName = string.Empty;
		private string m_description = string.Empty;
		private Image m_displayImage;
		private Image m_axisDescriptionImage;
		private string m_axisDescriptionText = string.Empty;

		/// <summary>
		/// GridView3DHeaderInfo クラスの新しいインスタンスを初期化します。文字列は空、画像は null です。
		/// </summary>
		public GridView3DHeaderInfo()
		{
		}

		/// <summary>
		/// ビューの表示名を取得または設定します。
		/// </summary>
		public string DisplayName
		{
			get { return m_displayName; }
			set { m_displayName = value; }
		}

		/// <summary>
		/// ビューの説明を取得または設定します。
		/// </summary>
		public string Description
		{
			get { return m_description; }
			set { m_description = value; }
		}

		/// <summary>
		/// ビューを表す画像 (アイコン) を取得または設定します。
		/// </summary>
		public Image DisplayImage
		{
			get { return m_displayImage; }
			set { m_displayImage = value; }
		}

		/// <summary>
		/// 軸の説明の画像を取得または設定します。
		/// </summary>
		public Image AxisDescriptionImage
		{
			get { return m_axisDescriptionImage; }
			set { m_axisDescriptionImage = value; }
		}

		/// <summary>
		/// 軸の説明の文章を取得または設定します。
		/// </summary>
		public string AxisDescriptionText
		{
			get { return m_axisDescriptionText; }
			set { m_axisDescriptionText = value; }
		}
	}
}
