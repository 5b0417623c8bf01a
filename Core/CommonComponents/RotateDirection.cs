namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
	/// <summary>
	/// アイテムを回転させる方向を表します。
	/// </summary>
	public enum RotateDirection
	{
		/// <summary>
		/// 左 (反時計回り) に回転します。
		/// </summary>
		Left,

		/// <summary>
		/// 右 (時計回り) に回転します。
		/// </summary>
		Right,
	}
}
