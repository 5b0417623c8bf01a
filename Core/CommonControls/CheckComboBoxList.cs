/*
 * A borderless pop-up form that hosts a MultiLineCheckedListBox and exposes it through the
 * ComboBoxListBase members, so the drop-down works with checks rather than a single selection.
 * Most members forward straight to the inner list. MaxShowItems converts between a row count and
 * the form height, and TextFont reuses it to keep the same number of visible rows after a font
 * change. Magenta is both the back colour and the transparency key, so any form area the list does
 * not cover is see-through.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    public class CheckComboBoxList : ComboBoxListBase
    {
        private MultiLineCheckedListBox checkedListBox;

        private System.ComponentModel.Container components = null;

        public CheckComboBoxList()
            : base()
        {
            InitializeComponent();
        }

        public override void Add(string itemString)
        {
            this.checkedListBox.Items.Add(itemString);
        }

        public override int FindString(string findStr)
        {
            return this.checkedListBox.FindString(findStr);
        }

        /// <summary>
        /// The live checked list is copied into a fresh array, so callers cannot change check state
        /// through the result. Its order is the order in which items were checked, not item order.
        /// </summary>
        public override int[] GetSelectIndex()
        {
            List<int> checkedIndices = this.checkedListBox.CheckedIndices;
            int count = checkedIndices.Count;
            int[] indices = new int[count];
            for (int i = 0; i < count; ++i)
            {
                indices[i] = checkedIndices[i];
            }
            return indices;
        }

        public void SetItemChecked(int index, bool @checked)
        {
            this.checkedListBox.SetItemChecked(index, @checked);
        }

        #region プロパティ

        public override int SelectedIndex
        {
            set
            {
                this.checkedListBox.SelectedIndex = value;
            }
            get
            {
                return this.checkedListBox.SelectedIndex;
            }
        }

        public override int MaxShowItems
        {
            set
            {
                // The form height changes by the gap between the wanted client height (rows ×
                // ItemHeight) and the current one; the list, anchored on all sides, grows or
                // shrinks by the same amount. With ItemHeight 12, value 10, client height 200 and
                // list height 202, the form height becomes 202 + (120 − 200) = 122.
                Size clientSize = this.checkedListBox.ClientSize;
                int height = (this.checkedListBox.ItemHeight * value) - clientSize.Height;
                this.Height = this.checkedListBox.Height + height;
            }
            get
            {
                Size clientSize = this.checkedListBox.ClientSize;

                // Integer division drops partial rows, so a client height of 200 with ItemHeight
                // 12 gives 16.
                return clientSize.Height / this.checkedListBox.ItemHeight;
            }
        }

        /// <summary>
        /// This exposes the inner list's collection directly; adding through it has the same effect
        /// as Add.
        /// </summary>
        public ListBox.ObjectCollection Items
        {
            get
            {
                return this.checkedListBox.Items;
            }
        }

        public override Font TextFont
        {
            set
            {
                // The row count must be read under the old ItemHeight before the font changes,
                // then applied again so the visible row count stays the same.
                int maxShowItems = this.MaxShowItems;
                this.checkedListBox.Font = value;
                this.checkedListBox.ItemHeight = value.Height;
                this.MaxShowItems = maxShowItems;
            }
            get
            {
                return this.checkedListBox.Font;
            }
        }

        public override Color TextColor
        {
            set
            {
                this.checkedListBox.ForeColor = value;
            }
            get
            {
                return this.checkedListBox.ForeColor;
            }
        }
        #endregion

        #region コンポーネント デザイナで生成されたコード 

        /// <summary>
        /// The list sits at the form origin with the form's own 240×240 size, which MaxShowItems
        /// relies on when it treats the form height as the list height plus a delta.
        /// </summary>
        private void InitializeComponent()
        {
            #region コンポーネント初期化

            this.checkedListBox = new MultiLineCheckedListBox();
            this.SuspendLayout();
            // 
            // checkedListBox
            // 
            this.checkedListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.checkedListBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.checkedListBox.Location = new System.Drawing.Point(0, 0);
            this.checkedListBox.Name = "checkedListBox";
            this.checkedListBox.Size = new System.Drawing.Size(240, 240);
            this.checkedListBox.TabIndex = 0;
            // 
            // CheckComboBoxList
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.BackColor = System.Drawing.Color.Magenta;
            this.ClientSize = new System.Drawing.Size(240, 240);
            this.Controls.Add(this.checkedListBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CheckComboBoxList";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "CheckComboBoxList";
            this.TransparencyKey = System.Drawing.Color.Magenta;
            this.ResumeLayout(false);

            #endregion
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
