/*
 * Declares the handler signature for item rotation events, which receive a RotateDirection.
 */
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	public delegate void ItemRotateEventHandler(object sender, RotateDirection e);
}
