using System;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Photo;
using Com.Pelvitia.PC.MediaSurfing2.TVVideo;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// プログラムの開始
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(Start());
        }

        /// <summary>
        /// スプラッシュを表示している間にサービスを作って開始し、メイン ウィンドウを作る。
        /// </summary>
        public static MainWindow Start()
        {
            using (StartupWindow startupWindow = new StartupWindow())
            {
                startupWindow.Show();
                Application.DoEvents();

                ServiceManager.Services.Add(new PhotoService());
                ServiceManager.Services.Add(new TVVideoService());
                ServiceManager.Services.StartAll();

                MainWindow mainWindow = new MainWindow();
                startupWindow.Close();
                return mainWindow;
            }
        }
    }
}
