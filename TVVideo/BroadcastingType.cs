using Com.Pelvitia.PC.MediaSurfing2.Core;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo {
	/// <summary>
	/// 放送種別を表す列挙型です。
	/// </summary>
	public enum BroadcastingType {
		/// <summary>
		/// 地上デジタル放送です。
		/// </summary>
		TerrestrialDigital,

		/// <summary>
		/// BS放送です。
		/// </summary>
		BSDigital,

		/// <summary>
		/// CS放送です。
		/// </summary>
		CSDigital,

		/// <summary>
		/// アナログ放送です。
		/// </summary>
		TerrestrialAnalog,

		/// <summary>
		/// 外部入力１です。
		/// </summary>
		External1,

		/// <summary>
		/// 外部入力２です。
		/// </summary>
		External2
	}
}
