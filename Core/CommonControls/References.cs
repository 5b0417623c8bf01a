/*
 * Declares the handler type that ComboBoxBase uses for its ValueChanged event.
 */
using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {
  public delegate void ComboBoxValueChanged(object sender, EventArgs eventArgs);
}
