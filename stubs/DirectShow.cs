// Stand-in for the outside DirectShow player control: a control that opens a video file and shows
// its frames. Debian's ffmpeg (the program ffmpeg on the PATH) decodes the frames, at 25 a second:
// Open shows the first frame (a missing file throws FileNotFoundException; a file ffmpeg can't
// decode, or no ffmpeg, throws DirectShowException), CurrentImage is a copy of the frame shown,
// and PlayStep(n) shows the next n frames from CurrentPosition on a worker thread, then raises
// Paused and PlayCompleted on that thread. Stop ends a PlayStep; Close also forgets the file.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing.Collaborators.DirectShow
{
    public class DirectShowException : Exception
    {
        public DirectShowException(string message) : base(message)
        {
        }
    }

    public class Player : Control
    {
        private const int FramesPerSecond = 25;
        private readonly object m_sync = new object();
        private string m_path;
        private Bitmap m_frame;
        private int m_playId;

        public event EventHandler Paused;
        public event EventHandler PlayCompleted;

        public Player()
        {
            BackColor = Color.Black;
            DoubleBuffered = true;
        }

        public bool DebugMode { get; set; }

        public TimeSpan CurrentPosition { get; set; }

        public bool HasOpenedFile
        {
            get { return m_path != null; }
        }

        public Bitmap CurrentImage
        {
            get
            {
                lock (m_sync)
                {
                    return m_frame == null ? null : new Bitmap(m_frame);
                }
            }
        }

        public void Open(string path)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The video file is not found.", path);
            }
            Close();
            ShowFrame(Decode(path, TimeSpan.Zero, 1)[0]);
            m_path = path;
        }

        public void Close()
        {
            Stop();
            m_path = null;
            CurrentPosition = TimeSpan.Zero;
            ShowFrame(null);
        }

        public void Stop()
        {
            Interlocked.Increment(ref m_playId);
        }

        public void PlayStep(int steps)
        {
            int playId = Interlocked.Increment(ref m_playId);
            string path = m_path;
            TimeSpan from = CurrentPosition;
            Thread thread = new Thread(delegate ()
            {
                List<Bitmap> frames;
                try
                {
                    frames = Decode(path, from, steps);
                }
                catch (DirectShowException)
                {
                    frames = new List<Bitmap>();
                }
                foreach (Bitmap frame in frames)
                {
                    if (playId != m_playId)
                    {
                        frame.Dispose();
                        continue;
                    }
                    ShowFrame(frame);
                    Thread.Sleep(1000 / FramesPerSecond);
                }
                if (playId == m_playId)
                {
                    CurrentPosition = from + TimeSpan.FromSeconds((double)frames.Count / FramesPerSecond);
                    Paused?.Invoke(this, EventArgs.Empty);
                    PlayCompleted?.Invoke(this, EventArgs.Empty);
                }
            });
            thread.IsBackground = true;
            thread.Start();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            lock (m_sync)
            {
                if (m_frame == null)
                {
                    return;
                }
                double scale = Math.Min((double)ClientSize.Width / m_frame.Width, (double)ClientSize.Height / m_frame.Height);
                Size size = new Size((int)(m_frame.Width * scale), (int)(m_frame.Height * scale));
                e.Graphics.DrawImage(m_frame, (ClientSize.Width - size.Width) / 2, (ClientSize.Height - size.Height) / 2, size.Width, size.Height);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Close();
            }
            base.Dispose(disposing);
        }

        private void ShowFrame(Bitmap frame)
        {
            lock (m_sync)
            {
                if (m_frame != null)
                {
                    m_frame.Dispose();
                }
                m_frame = frame;
            }
            try
            {
                if (IsHandleCreated)
                {
                    BeginInvoke(new MethodInvoker(Invalidate));
                }
            }
            catch (InvalidOperationException)
            {
                // the control was disposed meanwhile: nothing to paint
            }
        }

        /// <summary>The frames ffmpeg decodes from the position on, as BMP images one after another.</summary>
        private static List<Bitmap> Decode(string path, TimeSpan from, int count)
        {
            ProcessStartInfo startInfo = new ProcessStartInfo("ffmpeg",
                string.Format(System.Globalization.CultureInfo.InvariantCulture,
                    "-v quiet -ss {0:0.###} -i \"{1}\" -vf fps={2} -frames:v {3} -f image2pipe -c:v bmp -",
                    from.TotalSeconds, path, FramesPerSecond, count));
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardOutput = true;
            MemoryStream output = new MemoryStream();
            try
            {
                using (Process process = Process.Start(startInfo))
                {
                    process.StandardOutput.BaseStream.CopyTo(output);
                    process.WaitForExit();
                }
            }
            catch (Win32Exception e)
            {
                throw new DirectShowException("ffmpeg can't be started: " + e.Message);
            }
            byte[] bytes = output.ToArray();
            List<Bitmap> frames = new List<Bitmap>();
            for (int offset = 0; offset + 6 <= bytes.Length;)
            {
                int length = BitConverter.ToInt32(bytes, offset + 2);
                using (MemoryStream stream = new MemoryStream(bytes, offset, length))
                using (Bitmap bitmap = new Bitmap(stream))
                {
                    frames.Add(new Bitmap(bitmap));
                }
                offset += length;
            }
            if (frames.Count == 0)
            {
                throw new DirectShowException("ffmpeg can't decode " + path);
            }
            return frames;
        }
    }
}
