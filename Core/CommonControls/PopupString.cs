using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// <para>ステータスバー部に表示するポップアウト文字列用のフォームを作るクラスです。</para>
    /// <para>Constructs to make a form that are popping out of messages of status bar.</para>
    /// </summary>
    public class PopupString : Form
    {
        /// <summary>
        /// Popup window shouldn't be the foreground window.
        /// The window style must have WS_EX_NOACTIVATE.
        /// </summary>
        private static readonly int WS_EX_NOACTIVATE = 0x08000000;

        /// <summary>
        /// width of the frame of the display which express 'supported slash'.
        /// </summary>
        private static readonly int s_frameWidth = 1;

        /// <summary>
        /// Width for drawing slash in specified point.
        /// </summary>
        private static readonly int slashWidth = 50;

        /// <summary>
        /// The count of timer interval.
        /// </summary>
        private static readonly int animationInterval = 500;

        /// <summary>
        /// The width of the frame.
        /// </summary>
        private static readonly int s_lineSize = 1;

        /// <summary>
        /// The color of frame.
        /// </summary>
        private static readonly Color s_frameColor = Color.Black;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// The direction which indicate a point of Balloon.
        /// </summary>
        private int m_drawDirection;

        /// <summary>
        /// perfect message text.
        /// </summary>
        private string m_popupStrings;

        /// <summary>
        /// Number of strings of constant with timer (animation image).
        /// </summary>
        private int m_stringNum;

        /// <summary>
        /// Size of string.
        /// </summary>
        private SizeF m_stringSize;

        /// <summary>
        /// About an animation, it is a timer to use for what is called timeline.
        /// </summary>
        private Timer myTimer = null;

        /// <summary>
        /// Additonal strings as well as perfect message text.
        /// </summary>
        private IList<string> m_additionalStrings;

        /// <summary>
        /// Gets output size of additional strings.
        /// </summary>
        private SizeF[] m_additionalStringSizes;

        /// <summary>
        /// Output size of all strings.
        /// </summary>
        private SizeF m_allStringSize;

        /// <summary>
        /// <para>コンストラクタです。</para>
        /// <para>Constructor</para>
        /// </summary>
        /// <param name="viewStringPoint">
        /// <para>表示メッセージの位置。</para>
        /// <para>Position of the display message.</para>
        /// </param>
        /// <param name="properties">
        /// <para>サムネイル表示時に表示するプロパティ情報</para>
        /// <para>Property information to display at the time of the thumbnail display.</para>
        /// </param>
        /// <param name="useAnimation">
        /// <para>ポップアップ表示にアニメーションを採用するかどうか。平たく言うと一文字ずつ出てくるかどうか。</para>
        /// <para>It appears to adopt the animation in a popup display and does letter one at a time appear fashionably.</para>
        /// </param>
        public PopupString(Point viewStringPoint, PropertyWindowTextItemCollection properties, bool useAnimation)
        {
            try
            {
                InitializeComponent();

                string popupStrings = string.Empty;
                List<string> additionalStrings = new List<string>();

                // PropertyInfo
                if (properties != null && properties.Count > 0)
                {
                    popupStrings = properties[0].Description;

                    // Index 0 is always the main message. Later entries become extra lines only
                    // when marked IsImportant, and the rest are dropped.
                    for (int i = 1; i < properties.Count; i++)
                    {
                        if (properties[i].IsImportant)
                        {
                            additionalStrings.Add(properties[i].Description);
                        }
                    }
                }

                this.Initialize(viewStringPoint, popupStrings, useAnimation, additionalStrings);
            }
            catch
            {
                // Releases the partly built form before rethrowing, so a failed constructor leaves
                // no live window handle or timer.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// <para>コンストラクタです。</para>
        /// <para>Constructor</para>
        /// </summary>
        /// <param name="viewStringPoint">
        /// <para>表示メッセージの位置。</para>
        /// <para>Position of the display message.</para>
        /// </param>
        /// <param name="popupStrings">
        /// <para>表示メッセージの文字列。</para>
        /// <para>Display message string.</para>
        /// </param>
        /// <param name="useAnimation">
        /// <para>ポップアップ表示にアニメーションを採用するかどうか。平たく言うと一文字ずつ出てくるかどうか。</para>
        /// <para>It appears to adopt the animation in a popup display and does letter one at a time appear fashionably.</para>
        /// </param>
        /// <param name="additionalStrings">
        /// <para>追加の表示メッセージの文字列。</para>
        /// <para>Additional display messages string</para>
        /// </param>
        public PopupString(Point viewStringPoint, string popupStrings, bool useAnimation, IList<string> additionalStrings)
        {
            try
            {
                InitializeComponent();

                // Normalises null to an empty list so Initialize and OnPaint can index it freely.
                // An empty list passed in is also swapped for a fresh one.
                if (additionalStrings == null || additionalStrings.Count <= 0)
                {
                    additionalStrings = new List<string>();
                }

                this.Initialize(viewStringPoint, popupStrings, useAnimation, additionalStrings);
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// <para>コンストラクタです。</para>
        /// <para>Constructor</para>
        /// </summary>
        /// <param name="viewStringPoint">
        /// <para>表示メッセージの位置。</para>
        /// <para>Position of the display message.</para>
        /// </param>
        /// <param name="popupStrings">
        /// <para>表示メッセージの文字列。</para>
        /// <para>Display message string.</para>
        /// </param>
        /// <param name="useAnimation">
        /// <para>ポップアップ表示にアニメーションを採用するかどうか。平たく言うと一文字ずつ出てくるかどうか。</para>
        /// <para>It appears to adopt the animation in a popup display and does letter one at a time appear fashionably.</para>
        /// </param>
        public PopupString(Point viewStringPoint, string popupStrings, bool useAnimation)
        {
            try
            {
                InitializeComponent();
                this.Initialize(viewStringPoint, popupStrings, useAnimation, new List<string>());
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// <para>デフォルトのコンストラクタです。（現在は使っていません）</para>
        /// <para>F:defalut constructor.(but does not use it now)</para>
        /// </summary>
        private PopupString()
        {
            try
            {
                InitializeComponent();
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// <para>クリーンアップされたリソース。</para>
        /// <para>Cleanup resources.</para>
        /// </summary>
        private void ReleaseResources()
        {
            if (components != null)
            {
                components.Dispose();
            }

            Timer timerl = myTimer;

            // A running WinForms Timer would keep raising Tick, and so keep calling Invalidate on
            // a disposed form, so it is stopped here.
            if (timerl != null && timerl.Enabled)
            {
                myTimer.Stop();
            }
        }

        /// <summary>
        /// <para>正常時のレイアウトの描画。</para>
        /// <para>Drawing of the layout at the time of normality.</para>
        /// </summary>
        /// <param name="e">
        /// <para>描画イベントのデータ。</para>
        /// <para>Paint event data.</para>
        /// </param>
        protected override void OnPaint(PaintEventArgs e)
        {
            int index, iy, ix;
            Point[] lines;
            int drawDirection;
            Point oldLocation, newLocation, middleLocation;
            SolidBrush frame, inner;
            string popupString;

            Pen pen = new Pen(this.ForeColor, s_lineSize);

            inner = new SolidBrush(this.ForeColor);
            frame = new SolidBrush(s_frameColor);

            StringFormat stringFormat =
                    new StringFormat(StringFormat.GenericDefault);

            stringFormat.Trimming = StringTrimming.EllipsisCharacter;

            RectangleF rect = new RectangleF();
            // The text area is the window width less the frame on both sides and the diagonal
            // slash width.
            rect.Width = (float)(this.Width - (s_frameWidth << 1) - slashWidth);
            rect.Height = (float)m_stringSize.Height;

            newLocation = new Point();
            middleLocation = new Point();
            oldLocation = new Point();

            drawDirection = m_drawDirection;
            // The pointer runs from the corner touching the anchor point (newLocation), diagonally
            // over slashWidth to middleLocation, then along under the first line to oldLocation.
            // Any m_drawDirection value other than the four cases leaves all three points at the
            // origin.
            switch (drawDirection)
            {
                case 0:
                    newLocation = new Point(s_frameWidth, this.Height - s_frameWidth - 1);
                    middleLocation = new Point(slashWidth + s_frameWidth, (int)((s_frameWidth * 3) + m_stringSize.Height));
                    oldLocation = new Point((int)(rect.Width + middleLocation.X), middleLocation.Y);
                    rect.X = middleLocation.X;
                    rect.Y = s_frameWidth;
                    break;
                case 1:
                    newLocation = new Point(this.Width - s_frameWidth - 1, this.Height - s_frameWidth - 1);
                    middleLocation = new Point(this.Width - 1 - s_frameWidth - slashWidth, (int)((s_frameWidth * 3) + m_stringSize.Height));
                    oldLocation = new Point(s_frameWidth, middleLocation.Y);
                    rect.X = oldLocation.X;
                    rect.Y = s_frameWidth;
                    break;
                case 10:
                    newLocation = new Point(s_frameWidth, s_frameWidth);
                    middleLocation = new Point(slashWidth + s_frameWidth, (int)((s_frameWidth * 3) + m_stringSize.Height));
                    oldLocation = new Point((int)(rect.Width + middleLocation.X), middleLocation.Y);
                    rect.X = middleLocation.X;
                    rect.Y = s_frameWidth;
                    break;
                case 11:
                    newLocation = new Point(this.Width - s_frameWidth - 1, s_frameWidth);
                    middleLocation = new Point(this.Width - 1 - s_frameWidth - slashWidth, (int)((s_frameWidth * 3) + m_stringSize.Height));
                    oldLocation = new Point(s_frameWidth, middleLocation.Y);
                    rect.X = oldLocation.X;
                    rect.Y = s_frameWidth;
                    break;
            }

            lines = new Point[] { newLocation, middleLocation, oldLocation };

            e.Graphics.DrawLines(pen, lines);

            string strPlus = m_popupStrings;
            popupString = strPlus;
            // The animation stops once m_stringNum passes the text length, and the counter is then
            // held at the length so the full text stays shown. When there is no animation, m_stringNum
            // equals the length, so Substring returns the whole text.
            if (m_stringNum > strPlus.Length)
            {
                m_stringNum = strPlus.Length;
                myTimer.Stop();
            }
            else
            {
                popupString =
                    m_popupStrings.Substring(0, m_stringNum);
            }

            // Draws the text in the frame colour at every offset within s_frameWidth, giving a 3x3
            // pass when the width is 1. The text is then drawn on top in ForeColor, which outlines
            // it so it stays readable over any background, since the back colour is made
            // transparent.
            for (iy = -s_frameWidth; iy <= s_frameWidth; iy++)
            {
                for (ix = -s_frameWidth; ix <= s_frameWidth; ix++)
                {
                    RectangleF rectTmp = rect;

                    rectTmp.X = (rectTmp.X + ix);
                    rectTmp.Y = (rectTmp.Y + iy);

                    e.Graphics.DrawString(popupString,
                        this.Font, frame, rectTmp, stringFormat);
                }
            }
            e.Graphics.DrawString(popupString,
                this.Font, inner, rect, stringFormat);

            RectangleF rectAdd = new RectangleF();
            rectAdd.X = rect.X;
            rectAdd.Width = rect.Width;
            // The extra lines start below the pointer line: the line width plus five frame widths
            // plus the first text height. Example: 1 + 5 + 15 = 21 with a 15 px font.
            rectAdd.Y = (float)(s_lineSize + ((s_frameWidth * 5) + m_stringSize.Height));

            for (index = 0; index < m_additionalStrings.Count; ++index)
            {
                rectAdd.Height = m_additionalStringSizes[index].Height;

                for (iy = -s_frameWidth; iy <= s_frameWidth; iy++)
                {
                    for (ix = -s_frameWidth; ix <= s_frameWidth; ix++)
                    {
                        RectangleF rectAddTmp = rectAdd;
                        rectAddTmp.X = (rectAddTmp.X + ix);
                        rectAddTmp.Y = (rectAddTmp.Y + (float)iy);
                        e.Graphics.DrawString(m_additionalStrings[index],
                            this.Font, frame, rectAddTmp, stringFormat);
                    }
                }
                e.Graphics.DrawString(m_additionalStrings[index],
                    this.Font, inner, rectAdd, stringFormat);
                rectAdd.Y = (float)(rectAdd.Y + m_additionalStringSizes[index].Height);
            }

            // after drawing
            if (pen != null) { pen.Dispose(); }
            if (inner != null) { inner.Dispose(); }
            if (frame != null) { frame.Dispose(); }
            if (stringFormat != null) { stringFormat.Dispose(); }
        }

        /// <summary>
        /// <para>ポップアップフォームのアクティブ化を無効にする。</para>
        /// <para>Disable activation of popup form</para>
        /// </summary>
        protected override bool ShowWithoutActivation
        {
            get
            {
                // Showing the window must not steal activation from the window that opened the
                // pop-up.
                return true;
            }
        }

        /// <summary>
        /// Required method for designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PopupString
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ClientSize = new System.Drawing.Size(476, 71);
            this.ControlBox = false;
            this.Font = new System.Drawing.Font("MS UI Gothic", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(128)));
            this.ForeColor = System.Drawing.Color.White;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PopupString";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Event handler for timer.
        /// </summary>
        /// <param name="sender">
        /// Sender.
        /// </param>
        /// <param name="e">
        /// Empty argument.
        /// </param>
        void TimerEventProcessor(object sender, EventArgs e)
        {
            m_stringNum++;
            this.Invalidate();
            // Update forces an immediate repaint, so each character appears on the tick rather
            // than whenever the message queue next gets to it.
            this.Update();
        }

        /// <summary>
        /// Initialize PopupString window.
        /// </summary>
        /// <param name="viewStringPoint">Start point of popup window.</param>
        /// <param name="popupStrings">Perfect message text.</param>
        /// <param name="useAnimation">
        /// If true, enable animation on displaying message text. 
        /// It is a timeline animation.
        /// </param>
        /// <param name="additionalStrings">
        /// Addtional strings.
        /// </param>
        private void Initialize(
            Point viewStringPoint,
            string popupStrings, bool useAnimation,
            IList<string> additionalStrings)
        {
            Font originFont = SystemFonts.IconTitleFont;
            // Uses the system icon-title font family but keeps the designer size, style, unit and
            // charset 128. This must run before MeasureString so the measured sizes match what is
            // painted.
            this.Font = new Font(originFont.FontFamily, this.Font.Size, this.Font.Style, this.Font.Unit, ((byte)(128)));

            Point p = viewStringPoint;
            m_popupStrings = popupStrings;
            m_additionalStrings = additionalStrings;
            // Sized from additionalStrings, so that list must not be null. All public constructors
            // pass a non-null list.
            m_additionalStringSizes = new SizeF[additionalStrings.Count];

            Graphics graphics = this.CreateGraphics();

            // popupStrings must not be null, because Initialize and OnPaint read its Length. The
            // string-only constructors pass it straight through without checking.
            m_stringSize = graphics.MeasureString(popupStrings, this.Font);

            m_allStringSize = m_stringSize;
            m_allStringSize.Width = ((s_frameWidth << 1) + m_allStringSize.Width);
            m_allStringSize.Height = ((s_frameWidth << 1) + m_allStringSize.Height);
            for (int i = 0; i < m_additionalStrings.Count; ++i)
            {
                m_additionalStringSizes[i] = graphics.MeasureString(
                    m_additionalStrings[i], this.Font);
                m_allStringSize.Width = System.Math.Max(m_allStringSize.Width,
                    (s_frameWidth << 1) + m_additionalStringSizes[i].Width);
                m_allStringSize.Height = (m_allStringSize.Height + (s_frameWidth << 1) + m_additionalStringSizes[i].Height);
            }
            // Reserves at least two outlined lines of height plus the line width, so the pointer
            // line drawn at y = 3*frame + text height always fits. Example: text height 15, frame
            // 1, line 1 gives 2 + 1 + (2 + 15) * 2 = 37.
            m_allStringSize.Height = System.Math.Max(m_allStringSize.Height, (s_frameWidth << 1) + s_lineSize + ((s_frameWidth << 1) + m_stringSize.Height) * 2);

            if (graphics != null)
            {
                graphics.Dispose();
            }

            Rectangle workingAreaRectangle = Screen.FromControl(this).WorkingArea;

            // The width is capped at half the working area, and over-long text is then cut with an
            // ellipsis. The slash width plus one frame is added to leave room for the slanted part
            // of the pointer line.
            this.Width = System.Math.Min(workingAreaRectangle.Width / 2, s_frameWidth + (int)(slashWidth + m_allStringSize.Width));
            this.Height = (int)((s_frameWidth << 1) + s_lineSize + m_allStringSize.Height);

            m_drawDirection = 0;
            // If the pop-up would run past the right edge, it flips to the left of the point and
            // m_drawDirection becomes 1. The tens digit then records a vertical flip, so the only
            // values are 0, 1, 10 and 11, matching the cases in OnPaint.
            if (p.X + this.Width > workingAreaRectangle.Right)
            {
                p.X = p.X - this.Width;
                m_drawDirection = 1;
            }
            // By default the window sits above the point. If there is no room above the top of the
            // working area, it stays below the point, and the pointer line is drawn from the top
            // corner instead.
            if (p.Y - this.Height < workingAreaRectangle.Top)
            {
                m_drawDirection += 10;
            }
            else
            {
                p.Y = p.Y - this.Height;
            }

            this.Location = p;

            // Timeline animation
            if (useAnimation)
            {
                // Starts at one character so the first paint already shows text. Each tick of
                // animationInterval ms then adds one character.
                m_stringNum = 1;
                myTimer = new Timer();
                myTimer.Tick += TimerEventProcessor;
                myTimer.Interval = animationInterval;
                myTimer.Start();
            }
            else
            {
                m_stringNum = popupStrings.Length;
            }

            // Disabling the form keeps it from taking mouse or keyboard input. Together with
            // WS_EX_NOACTIVATE and ShowWithoutActivation, this keeps the pop-up from ever taking
            // focus.
            this.Enabled = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">
        /// Clean up all resource? Yes[<see cref="true"/>], no[<see cref="false"/>].
        /// </param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.ReleaseResources();
                }
                finally
                {
                    // Always runs even if ReleaseResources throws, so the base form is disposed in
                    // every case.
                    base.Dispose( true );
                }
            }
            else
            {
                base.Dispose( false );
            }
        }
    }
}
