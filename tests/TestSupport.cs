using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Photo;
using Com.Pelvitia.PC.MediaSurfing2.TVVideo;

namespace MediaSurfing2.Tests
{
    /// <summary>
    /// One user-interface thread for the whole test run, as the program has one: every form is
    /// created and used on it.
    /// </summary>
    internal static class Ui
    {
        static Form s_marshal;

        public static void Run(Action action)
        {
            if (s_marshal == null)
            {
                ManualResetEvent ready = new ManualResetEvent(false);
                Thread thread = new Thread(delegate ()
                {
                    s_marshal = new Form();
                    IntPtr handle = s_marshal.Handle;
                    ready.Set();
                    Application.Run();
                });
                thread.SetApartmentState(ApartmentState.STA);
                thread.IsBackground = true;
                thread.Start();
                ready.WaitOne();
            }
            Exception failure = null;
            s_marshal.Invoke(new MethodInvoker(delegate
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    failure = e;
                }
            }));
            if (failure != null)
            {
                throw new Exception("UI thread failed: " + failure.Message, failure);
            }
        }

        /// <summary>Clicks a control as the mouse does (a check box toggles, then Click is raised).</summary>
        public static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(control, new object[] { EventArgs.Empty });
            Application.DoEvents();
        }

        /// <summary>Presses a control as the mouse does: the left button down and up at its centre, the control holding the capture between.</summary>
        public static void Press(Control control)
        {
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, control.Width / 2, control.Height / 2, 0);
            control.Capture = true;
            foreach (string handler in new[] { "OnMouseDown", "OnMouseUp" })
            {
                typeof(Control).GetMethod(handler, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(control, new object[] { e });
            }
            Application.DoEvents();
        }
    }

    /// <summary>
    /// The program as its start joins it, with PhotoService over a photo folder of the test's own
    /// (data under a temporary XDG_DATA_HOME) and TVVideoService, created once for the run.
    /// </summary>
    internal static class PhotoProgram
    {
        public static string Root;
        public static string PhotoFolder;
        public static PhotoService Service;
        public static MainWindow Window;

        public static void Start()
        {
            if (Window != null)
            {
                return;
            }
            Root = Path.Combine(Path.GetTempPath(), "ms2test-" + Guid.NewGuid().ToString("N"));
            PhotoFolder = Path.Combine(Root, "Photos");
            Directory.CreateDirectory(PhotoFolder);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "data"));
            using (PhotoApplicationSettings settings = new PhotoApplicationSettings())
            {
                settings.ImageFolders = new string[] { PhotoFolder };
                settings.IgnoreFolders = new string[0];
                settings.NewFolders = new string[0];
                settings.UpdateFiles = new string[0];
                settings.Save();
            }
            // no auto surfing started by the idle timer while the tests run
            CommonAutoSurfingSettings autoSurfing = new CommonAutoSurfingSettings();
            autoSurfing.Enabled = false;
            autoSurfing.Save();
            Service = new PhotoService();
            ServiceManager.Services.Add(Service);
            ServiceManager.Services.Add(new TVVideoService());
            ServiceManager.Services.StartAll();
            Window = new MainWindow();
            Window.Show();
            Application.DoEvents();
        }

        /// <summary>The file operation Refresh, as the menu runs it.</summary>
        public static void Refresh()
        {
            Service.FileOperations[0].Execute();
            Application.DoEvents();
        }

        /// <summary>All items the grid shows in the selected view.</summary>
        public static List<GridView3DItem> Items()
        {
            List<GridView3DItem> items = new List<GridView3DItem>();
            foreach (GridView3DTable table in Service.GridView3DContentsSet.SelectedItem.AllTables)
            {
                items.AddRange(table.Items);
            }
            return items;
        }
    }

    /// <summary>
    /// Writes JPEG files with an EXIF block (date taken, camera maker and model), as a camera does.
    /// </summary>
    internal static class TestPhotos
    {
        public static string Write(string folder, string name, DateTime taken, string make, string model, Color background)
        {
            byte[] jpeg;
            using (Bitmap bitmap = new Bitmap(320, 240))
            using (Graphics g = Graphics.FromImage(bitmap))
            using (MemoryStream stream = new MemoryStream())
            {
                g.Clear(background);
                g.FillEllipse(new SolidBrush(Color.FromArgb(230, 180, 150)), 110, 70, 80, 100);
                bitmap.Save(stream, ImageFormat.Jpeg);
                jpeg = stream.ToArray();
            }
            string path = Path.Combine(folder, name);
            using (FileStream file = File.Create(path))
            {
                file.Write(jpeg, 0, 2);
                byte[] app1 = Exif(taken, make, model);
                file.Write(app1, 0, app1.Length);
                file.Write(jpeg, 2, jpeg.Length - 2);
            }
            return path;
        }

        /// <summary>An APP1 segment: big-endian TIFF, IFD0 (Make, Model, Exif IFD), Exif IFD (DateTimeOriginal).</summary>
        static byte[] Exif(DateTime taken, string make, string model)
        {
            byte[][] texts = { Ascii(make), Ascii(model), Ascii(taken.ToString("yyyy:MM:dd HH:mm:ss")) };
            List<byte> tiff = new List<byte>();
            tiff.AddRange(new byte[] { (byte)'M', (byte)'M', 0, 42, 0, 0, 0, 8 });
            int ifd0 = 8, ifd0Size = 2 + 3 * 12 + 4, exifIfd = ifd0 + ifd0Size, exifSize = 2 + 12 + 4;
            int data = exifIfd + exifSize;
            Short(tiff, 3);
            Entry(tiff, 271, 2, texts[0].Length, data);
            Entry(tiff, 272, 2, texts[1].Length, data + texts[0].Length);
            Entry(tiff, 34665, 4, 1, exifIfd);
            Long(tiff, 0);
            Short(tiff, 1);
            Entry(tiff, 36867, 2, texts[2].Length, data + texts[0].Length + texts[1].Length);
            Long(tiff, 0);
            foreach (byte[] text in texts)
            {
                tiff.AddRange(text);
            }
            List<byte> segment = new List<byte> { 0xFF, 0xE1 };
            Short(segment, tiff.Count + 8);
            segment.AddRange(Encoding.ASCII.GetBytes("Exif\0\0"));
            segment.AddRange(tiff);
            return segment.ToArray();
        }

        static byte[] Ascii(string text)
        {
            return Encoding.ASCII.GetBytes(text + "\0");
        }

        static void Entry(List<byte> bytes, int tag, int type, int count, int value)
        {
            Short(bytes, tag);
            Short(bytes, type);
            Long(bytes, count);
            Long(bytes, value);
        }

        static void Short(List<byte> bytes, int value)
        {
            bytes.Add((byte)(value >> 8));
            bytes.Add((byte)value);
        }

        static void Long(List<byte> bytes, int value)
        {
            Short(bytes, value >> 16);
            Short(bytes, value);
        }
    }
}
