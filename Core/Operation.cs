/*
 * Holds menu operations and logo display data. An Operation starts with an empty name, enabled and
 * Unchecked, and Execute passes the operation itself to the callback given at construction.
 * LogoData raises PropertyChanged with the property's name on every set, even when the value is
 * unchanged.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing2.Core
{
    /// <summary>
    /// メニューから実行する操作
    /// </summary>
    public class Operation
    {
        Action<Operation> m_callback;

        public Operation(Action<Operation> callback)
        {
            m_callback = callback;
            this.DisplayName = string.Empty;
            this.Enabled = true;
        }

        public string DisplayName { get; set; }

        public bool Enabled { get; set; }

        public CheckState CheckState { get; set; }

        /// <summary>操作を実行する</summary>
        public void Execute()
        {
            m_callback(this);
        }
    }

}

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// 画面に表示するロゴ
    /// </summary>
    public class LogoData : INotifyPropertyChanged
    {
        System.Drawing.Image m_logoImage;
        bool m_visible = true;

        public event PropertyChangedEventHandler PropertyChanged;

        public System.Drawing.Image LogoImage
        {
            get { return m_logoImage; }
            set { m_logoImage = value; OnPropertyChanged("LogoImage"); }
        }

        public bool Visible
        {
            get { return m_visible; }
            set { m_visible = value; OnPropertyChanged("Visible"); }
        }

        void OnPropertyChanged(string name)
        {
            // Copying the handler to a local first keeps a subscriber removed on another thread
            // from leaving a null delegate between the check and the call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
