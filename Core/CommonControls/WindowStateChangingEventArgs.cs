/*
 * Event data carrying a proposed FormWindowState along with the Cancel flag inherited from
 * CancelEventArgs; the state is fixed at construction and read-only.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    public class WindowStateChangingEventArgs : System.ComponentModel.CancelEventArgs
    {
        private System.Windows.Forms.FormWindowState m_newState;

        public WindowStateChangingEventArgs(System.Windows.Forms.FormWindowState newState, bool cancel)
            : base(cancel)
        {
            m_newState = newState;
        }
        /// <summary>
        /// Cancel starts as false with this overload.
        /// </summary>
        public WindowStateChangingEventArgs(System.Windows.Forms.FormWindowState newState)
        {
            m_newState = newState;
        }

        public System.Windows.Forms.FormWindowState NewState
        {
            get
            {
                return m_newState;
            }
        }
    }
}
