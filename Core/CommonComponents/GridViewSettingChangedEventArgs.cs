using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// グリッドビューの設定 (アイテムの大きさなど) が変わったときのイベントデータです。
	/// </summary>
	public class GridViewSettingChangedEventArgs : EventArgs
	{
		private bool m_updateNow = true;

		/// <summary>
		/// GridViewSettingChangedEventArgs クラスの新しいインスタンスを初期化します。
		/// </summary>
		public GridViewSettingChangedEventArgs()
		{
		}

		/// <summary>
		/// 変更をすぐにビューに反映するかどうかを取得または設定します。初期値は true です。
		/// 処理する側が自分で反映する場合は false を設定します。
		/// </summary>
		public bool UpdateNow
		{
			get { return m_updateNow; }
			set { m_updateNow = value; }
		}
	}
}
