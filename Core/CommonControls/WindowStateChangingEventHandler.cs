namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// Declares the handler signature for window-state-changing notifications.
    /// </summary>
    public delegate void WindowStateChangingEventHandler(object sender, WindowStateChangingEventArgs e);
}
