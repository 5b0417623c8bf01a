// Stand-in for the outside common-controls library: FrameTextBox, a framed text box (a user
// control whose background is the frame, hosting a borderless TextBox at TextLocationLeft with
// width TextWidth).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing.CommonControls
{
    public class FrameTextBox : UserControl
    {
        private readonly TextBox m_textBox = new TextBox();

        public FrameTextBox()
        {
            m_textBox.BorderStyle = BorderStyle.None;
            m_textBox.TextChanged += delegate { OnTextChange(EventArgs.Empty); };
            m_textBox.MouseDown += delegate (object sender, MouseEventArgs e) { OnMouseDown(e); };
            Controls.Add(m_textBox);
            SizeChanged += delegate { CentreText(); };
            m_textBox.SizeChanged += delegate { CentreText(); };
        }

        public event EventHandler TextChange;

        public override string Text
        {
            get { return m_textBox.Text; }
            set { m_textBox.Text = value; }
        }

        public bool ReadOnly
        {
            get { return m_textBox.ReadOnly; }
            set { m_textBox.ReadOnly = value; }
        }

        public int MaxLength
        {
            get { return m_textBox.MaxLength; }
            set { m_textBox.MaxLength = value; }
        }

        public Font TextFont
        {
            get { return m_textBox.Font; }
            set { m_textBox.Font = value; }
        }

        public Color TextColor
        {
            get { return m_textBox.ForeColor; }
            set { m_textBox.ForeColor = value; }
        }

        public int TextLocationLeft
        {
            get { return m_textBox.Left; }
            set { m_textBox.Left = value; }
        }

        public int TextWidth
        {
            get { return m_textBox.Width; }
            set { m_textBox.Width = value; }
        }

        protected virtual void OnTextChange(EventArgs e)
        {
            EventHandler handler = TextChange;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        // The text box sits in the vertical middle of the frame.
        private void CentreText()
        {
            m_textBox.Top = (Height - m_textBox.Height) / 2;
        }
    }
}
