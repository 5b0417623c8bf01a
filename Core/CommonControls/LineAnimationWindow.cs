using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {
    /// <summary>
    /// 線のアニメーションを描画する画面を提供します
    /// </summary>
    public class LineAnimationWindow : Form {
        #region Const Fields
        private static readonly int s_lineSize = 1;
        #endregion

        #region Fields
        private Point m_from;
        private Point m_to;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="LineAnimationWindow"/> class.
        /// </summary>
        /// <param name="from">The from.</param>
        /// <param name="to">To.</param>
        public LineAnimationWindow(Point from, Point to) {
            bool created = false;
            try {
                InitializeComponent();
                this.m_from = from;
                this.m_to = to;
                // Orders the corners so that Location is the top-left of the box and Size is the
                // absolute difference plus the line size. Example: from (300,50) to (100,200) gives
                // Location (100,50) and Size 201×151.
                Point start = this.m_from;
                Point last = this.m_to;
                if (start.X > last.X) {
                    int tmp = start.X;
                    start.X = last.X;
                    last.X = tmp;
                }
                if (start.Y > last.Y) {
                    int tmp = start.Y;
                    start.Y = last.Y;
                    last.Y = tmp;
                }
                // Setting Location and Size here replaces the placeholder size from
                // InitializeComponent. Manual start position keeps Location as set.
                this.Location = start;
                // The line size is added so both end pixels lie inside, even for a purely horizontal or vertical line.
                Size size = new Size(last.X - start.X + s_lineSize, last.Y - start.Y + s_lineSize);
                this.Size = size;
                created = true;
            } finally {
                if (! created) {
                    Dispose(true);
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LineAnimationWindow"/> class.
        /// </summary>
        public LineAnimationWindow() {
            bool initialized = false;
            try {
                InitializeComponent();
                initialized = true;
            } finally {
                if (! initialized) {
                    Dispose(true);
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Lines the animation draw line.
        /// </summary>
        public void LineAnimationDrawLine() {
            // Forces a synchronous repaint, so the line is drawn before this method returns.
            this.Invalidate();
            this.Update();
        }
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
            if (disposing) {
                try {
                    if (this.components != null) {
                        this.components.Dispose();
                    }
                } finally {
                    base.Dispose(disposing);
                }
            } else {
                base.Dispose(disposing);
            }
        }
        /// <summary>
        /// <para>Raises the <see cref="E:System.Windows.Forms.Form.Paint"/> event.</para>
        /// </summary>
        /// <param name="e">A <see cref="T:System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
        /// <filterpriority>2</filterpriority>
        protected override void OnPaint(PaintEventArgs e) {
            Pen pen = new Pen(this.ForeColor, (float)s_lineSize);
            // The endpoints are kept in screen coordinates and converted on each paint, so they
            // stay correct after the window is moved.
            Point other = PointToClient(m_to);
            Point point = PointToClient(m_from);
            e.Graphics.DrawLine(pen, point, other);
            if (pen != null) {
                pen.Dispose();
            }
        }
        #endregion

        #region Work
        private void InitializeComponent() {
            this.SuspendLayout();
            //
            // LineAnimationWindow
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = Color.Black;
            this.ClientSize = new Size(292, 266);
            this.ControlBox = false;
            this.ForeColor = Color.Red;
            this.FormBorderStyle = FormBorderStyle.None;
            this.Name = "LineAnimationWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.Manual;
            this.TopMost = true;
            this.TransparencyKey = Color.Black;
            this.ResumeLayout(false);
        }

        private Container components;
        #endregion
    }
}
