namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo {
	/// <summary>
	/// テレビ番組のジャンルを表す列挙型です。
	/// </summary>
	public enum TVGenreCode {
		/// <summary>
		/// ニュース／報道
		/// </summary>
		News = 0,

		/// <summary>
		/// スポーツ
		/// </summary>
		Sports = 10,

		/// <summary>
		/// 情報／ワイドショー
		/// </summary>
		WideShow = 20,

		/// <summary>
		/// ドラマ
		/// </summary>
		Drama = 30,

		/// <summary>
		/// 音楽
		/// </summary>
		Music = 40,

		/// <summary>
		/// バラエティ
		/// </summary>
		Variety = 50,

		/// <summary>
		/// 映画
		/// </summary>
		Movie = 60,

		/// <summary>
		/// アニメ／特撮
		/// </summary>
		Anime = 70,

		/// <summary>
		/// ドキュメンタリー／教養
		/// </summary>
		Documentary = 80,

		/// <summary>
		/// 演劇
		/// </summary>
		Theater = 90,

		/// <summary>
		/// 趣味／教育
		/// </summary>
		Interest = 100,

		/// <summary>
		/// 福祉
		/// </summary>
		Welfare = 110,

		/// <summary>
		/// その他
		/// </summary>
		Other = 150
	}
}
