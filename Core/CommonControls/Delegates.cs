/*
 * Declares the delegate signature for combo box value-change notifications.
 */
namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	public delegate void ComboBoxValueChanged(object sender, System.EventArgs eventArg);
}
