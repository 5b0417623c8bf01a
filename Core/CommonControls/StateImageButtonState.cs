/*
 * Visual states a state-image button can display.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	public enum StateImageButtonState
	{
		Normal,
		Pushed,
		MouseOn,
		Focused,
		Disabled
	}
}
