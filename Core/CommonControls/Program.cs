/*
 * Starts the application: Main sets up Windows Forms rendering and a synchronization context, then
 * runs the window that Start returns. Start shows a startup window on its own STA thread, and that
 * thread pumps its own messages. Once the window is visible, Start creates and starts the photo
 * and TV video services, builds the main window, then tells the splash thread to finish and joins
 * it. Two ManualResetEvents carry this handshake: shown holds service setup back until the splash
 * is visible, and started ends the splash loop.
 */
using System;
using System.Threading;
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
            // Both calls must come before any window is created, because the second throws once a
            // window exists, and the splash thread creates one inside Start.
            Application.SetCompatibleTextRenderingDefault(false);
            // Mono posts (a BackgroundWorker's RunWorkerCompleted) through one control, made on the thread
            // that makes the first control: made here, not on the splash thread, whose messages end with it
            SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
            Application.Run(Start());
        }

        /// <summary>
        /// スプラッシュを表示している間にサービスを作って開始し、メイン ウィンドウを作る。
        /// スプラッシュは自分のスレッドでメッセージを処理するので、開始の間もアニメーションが動く。
        /// </summary>
        public static MainWindow Start()
        {
            ManualResetEvent shown = new ManualResetEvent(false);
            ManualResetEvent started = new ManualResetEvent(false);
            Thread splash = new Thread(delegate ()
            {
                using (StartupWindow startupWindow = new StartupWindow())
                {
                    startupWindow.Show();
                    Application.DoEvents();
                    shown.Set();
                    // Waiting 50 ms at a time lets the splash pump its messages between checks, so
                    // it keeps redrawing until started is set; the using block then disposes it.
                    while (!started.WaitOne(50))
                    {
                        Application.DoEvents();
                    }
                }
            });
            splash.SetApartmentState(ApartmentState.STA);
            splash.Start();
            // Service start-up begins only after the splash has been shown and has processed its
            // first messages.
            shown.WaitOne();

            PhotoService photoService = new PhotoService();
            // 開始したら、加わったフォルダーと更新されたファイルを取り込むか聞く
            photoService.DoAddNewPhotoFolderAfterStarted = true;
            ServiceManager.Services.Add(photoService);
            ServiceManager.Services.Add(new TVVideoService());
            ServiceManager.Services.StartAll();

            MainWindow mainWindow = new MainWindow();
            // 写真が無ければ、メイン ウィンドウを見せてから写真フォルダーを聞く
            mainWindow.Shown += delegate
            {
                // This runs when the main window is first shown, inside Application.Run, so the
                // prompt for a photo folder appears over the visible main window.
                if (photoService.ObjectLibrary.ObjectSet.Count == 0)
                {
                    photoService.DoPhotoEmptyOperation();
                }
            };
            started.Set();
            // Joining here means the splash window is already disposed before Main runs the main
            // window.
            splash.Join();
            return mainWindow;
        }
    }
}
