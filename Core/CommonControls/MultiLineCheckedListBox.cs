/*
 * An owner-drawn list box with variable item heights that draws a check box beside each item and
 * splits item text into lines. Check state is kept in its own list of item positions, separate
 * from ListBox selection. SetItemChecked and mouse clicks change that list, OnDrawItem reads it,
 * and CheckedIndices hands the same list to callers. OnMeasureItem and OnDrawItem share the static
 * check-box size and margins, so rows fit their drawn content.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    public class MultiLineCheckedListBox : ListBox
    {
        /// <summary>
        /// Item positions are held in the order they were checked, with no duplicates; nothing here
        /// shifts them when Items changes.
        /// </summary>
        private List<int> m_checkedIndexCollection;

        /// <summary>
        /// A 12×12 check glyph and a 2-pixel margin are used by both measuring and drawing.
        /// </summary>
        private static Size sm_checkBoxSize = new Size(12, 12);
        private static Size sm_itemSpaceSize = new Size(2, 2);

        public MultiLineCheckedListBox()
            : base()
        {
            // OwnerDrawVariable makes the list ask OnMeasureItem for each item's height and leaves
            // all item painting to OnDrawItem.
            this.DrawMode = DrawMode.OwnerDrawVariable;
            this.m_checkedIndexCollection = new List<int>();
        }

        public List<int> CheckedIndices
        {
            get
            {
                // This returns the live list rather than a copy, so changes to it alter check
                // state directly.
                return this.m_checkedIndexCollection;
            }
        }

        /// <summary>
        /// Checking twice or unchecking an unchecked item changes nothing. No repaint is requested
        /// here; the glyph shows the change the next time the item is drawn.
        /// </summary>
        public void SetItemChecked(int index, bool @checked)
        {
            if (@checked)
            {
                if (!this.m_checkedIndexCollection.Contains(index))
                {
                    this.m_checkedIndexCollection.Add(index);
                }
            }
            else if (this.m_checkedIndexCollection.Contains(index))
            {
                this.m_checkedIndexCollection.Remove(index);
            }
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            Graphics g = e.Graphics;

            e.DrawBackground();

            // e.Index is -1 when there is no item to draw; then only the background is painted.
            if (e.Index >= 0)
            {
                ButtonState buttonState = ButtonState.Normal;
                if (this.m_checkedIndexCollection.Contains(e.Index))
                {
                    buttonState = ButtonState.Checked;
                }

                Rectangle cbBounds = new Rectangle(0, 0, 0, 0);
                cbBounds.X = sm_itemSpaceSize.Width + e.Bounds.X;
                // The box is centred on the first text line: with a font height of 18, Y is
                // Bounds.Y + 2 + 3. Below 12 pixels the offset would be negative (height 9 gives
                // −1), so the box is pinned to the top margin instead.
                cbBounds.Y = sm_itemSpaceSize.Height + e.Bounds.Y + ((e.Font.Height - sm_checkBoxSize.Height) / 2);
                if (e.Font.Height < sm_checkBoxSize.Height)
                {
                    cbBounds.Y = sm_itemSpaceSize.Height + e.Bounds.Y;
                }

                cbBounds.Width = sm_checkBoxSize.Width;
                cbBounds.Height = sm_checkBoxSize.Height;
                ControlPaint.DrawCheckBox(g, cbBounds, buttonState);

                // The item's display text is used, so items that are not strings are drawn too.
                string[] text = Regex.Split(this.GetItemText(this.Items[e.Index]), Environment.NewLine);
                if ((text != null) && (text.Length > 0))
                {
                    int fontHeight = e.Font.Height;
                    RectangleF rtBounds = new RectangleF();
                    // Text starts after the margin, box and second margin, at Bounds.X + 16. Lines
                    // that do not fit their width end with an ellipsis.
                    rtBounds.X = e.Bounds.X + (sm_itemSpaceSize.Width * 2 + sm_checkBoxSize.Width);
                    rtBounds.Y = e.Bounds.Y + sm_itemSpaceSize.Height;
                    rtBounds.Width = e.Bounds.Width - rtBounds.X;
                    rtBounds.Height = fontHeight;
                    SolidBrush brush = new SolidBrush(e.ForeColor);
                    StringFormat strFmt = new StringFormat();
                    strFmt.Trimming = StringTrimming.EllipsisCharacter;
                    for (int i = 0; i < text.Length; ++i)
                    {
                        g.DrawString(text[i], e.Font, brush, rtBounds, strFmt);
                        if (i == 0)
                        {
                            rtBounds.X += fontHeight;
                            rtBounds.Width -= fontHeight;
                        }
                        rtBounds.Y += fontHeight;
                    }
                    if (brush != null)
                    {
                        brush.Dispose();
                    }
                    if (strFmt != null)
                    {
                        strFmt.Dispose();
                    }
                }

                e.DrawFocusRectangle();
            }
        }

        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            base.OnMeasureItem(e);

            string text = this.GetItemText(this.Items[e.Index]);
            // The whole text, newlines included, is measured with the control's font, so a
            // multi-line item gets the height of all its lines.
            SizeF size = e.Graphics.MeasureString(text, this.Font);

            int itemHeight = (int)size.Height;
            if (itemHeight < sm_checkBoxSize.Height)
            {
                itemHeight = sm_checkBoxSize.Height;
            }

            // The height is at least the check box plus top and bottom margins: a measured 9 gives
            // 12 + 4 = 16, and a measured 30 gives 34.
            e.ItemHeight = sm_itemSpaceSize.Height * 2
                + itemHeight;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Point mousePosition = new Point(e.X, e.Y);
            // A click anywhere on a row toggles that item, not only a click on the box; below the
            // last item IndexFromPoint returns -1 and nothing happens.
            int checkedIndex = this.IndexFromPoint(mousePosition);

            if (checkedIndex != -1)
            {
                if ((checkedIndex >= 0) && (checkedIndex < this.Items.Count))
                {
                    if (m_checkedIndexCollection.Contains(checkedIndex))
                    {
                        m_checkedIndexCollection.Remove(checkedIndex);
                    }
                    else
                    {
                        m_checkedIndexCollection.Add(checkedIndex);
                    }

                }

                // Invalidate followed by Update repaints the list at once, so the toggled glyph
                // shows before the handler returns.
                this.Invalidate();
                this.Update();
            }
        }
    }
}
