/*
 * Names the four corners from which a drag can start.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	public enum DragArea
	{
		Left_Top,
		Right_Top,
		Left_Bottom,
		Right_Bottom
	}
}
