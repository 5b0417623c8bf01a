using System;
using System.Drawing;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// メイン ウィンドウ: 選択されたサービスのビューを 3D グリッドに表示する。
    /// </summary>
    public class MainWindow : Form
    {
        GridView3D m_gridView;

        public MainWindow()
        {
            this.Text = "3D MediaSurfing";
            this.ClientSize = new Size(1024, 768);
            m_gridView = new GridView3D();
            m_gridView.Dock = DockStyle.Fill;
            this.Controls.Add(m_gridView);
        }

        public GridView3D GridView
        {
            get { return m_gridView; }
        }
    }
}
