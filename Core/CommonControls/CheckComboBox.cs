/*
 * A drop-down whose list part is a checkable multi-line list, with the list itself supplied by
 * CreateListBox. SetAllItemChecked and SetSelect change checks through that list and then call
 * SetEditText once. SetEditText rebuilds the shown text from the checked items. It keeps the
 * previous checked indices in m_iSelItemIndex to tell whether the set of checked items changed. It
 * raises OnValueChanged itself only when that set changed but the text did not.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    public class CheckComboBox : ComboBoxBase
    {
        private System.ComponentModel.Container components = null;

        public CheckComboBox()
            : base()
        { }

        /// <summary>
        /// Checks or unchecks every item, then refreshes the text once after the loop rather than
        /// once per item.
        /// </summary>
        public void SetAllItemChecked(bool @checked)
        {
            // The cast expects m_ListBox to be the CheckComboBoxList made by CreateListBox; with
            // any other type checkedListBox would be null.
            CheckComboBoxList checkedListBox = this.m_ListBox as CheckComboBoxList;
            ListBox.ObjectCollection items = checkedListBox.Items;
            int count = items.Count;
            for (int i = 0; i < count; ++i)
            {
                checkedListBox.SetItemChecked(i, @checked);
            }

            SetEditText();
        }

        public void SetSelect(int index, bool @checked)
        {
            CheckComboBoxList checkedListBox = this.m_ListBox as CheckComboBoxList;
            checkedListBox.SetItemChecked(index, @checked);
            SetEditText();
        }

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

        protected override ComboBoxListBase CreateListBox()
        {
            return new CheckComboBoxList();
        }

        protected override void SetEditText()
        {
            String change = String.Empty;
            // The previous set must be taken before GetSelectIndex overwrites the field, because
            // the field is the only record of the last state.
            int[] oldSelItemIndex = m_iSelItemIndex;
            m_iSelItemIndex = m_ListBox.GetSelectIndex();
            bool isDifference = false;
            if (m_iSelItemIndex != null)
            {
                int _count = m_iSelItemIndex.Length;
                if (_count > 0)
                {
                    if (oldSelItemIndex == null)
                    {
                        isDifference = true;
                    }
                    else
                    {
                        int _oldCount = oldSelItemIndex.Length;
                        if (_oldCount != _count)
                        {
                            isDifference = true;
                        }
                        else
                        {
                            // This is an order-independent set comparison: the counts already
                            // match, and each new index must appear among the old ones. With old
                            // {2,5}, new {5,2} is no difference, but new {2,6} is one because 6 is
                            // not found.
                            for (int j = 0; j < m_iSelItemIndex.Length; ++j)
                            {
                                int i = 0;

                                for (; i < _oldCount; ++i)
                                {
                                    if (m_iSelItemIndex[j] == oldSelItemIndex[i])
                                    {
                                        break;
                                    }
                                }
                                if (i >= _oldCount)
                                {
                                    isDifference = true;
                                    break;
                                }
                            }
                        }
                    }
                }
                else if ((oldSelItemIndex != null) && (oldSelItemIndex.Length > 0))
                {
                    // Nothing is checked now but something was before, so the set changed.
                    isDifference = true;
                }
            }
            else if ((oldSelItemIndex != null) && (oldSelItemIndex.Length > 0))
            {
                isDifference = true;
            }

            change = string.Empty;
            // The text is the first line of each checked item's m_strItemData entry, joined by
            // single spaces in the order GetSelectIndex returns. With entries "Movie\r\nsub" and
            // "Music" checked, the text is "Movie Music".
            for (int i = 0; i < m_iSelItemIndex.Length; ++i)
            {
                // Each newline character splits on its own, so "\r\n" leaves an empty piece
                // between them; only piece 0, the text before the first line break, is used.
                string[] itemValue = m_strItemData[m_iSelItemIndex[i]].Split(Environment.NewLine.ToCharArray());
                if (itemValue != null && itemValue.Length > 0)
                {
                    if (i < (m_iSelItemIndex.Length - 1))
                    {
                        change += (itemValue[0] + " ");
                    }
                    else
                    {
                        change += itemValue[0];
                    }
                }
            }

            bool isChanged = !change.Equals(this.EditText);
            this.EditText = change;
            // OnValueChanged is raised here only when the text stays equal while the checked set
            // differs. One case is unchecking one of two items that share the same first line.
            if (!isChanged && isDifference)
            {
                this.OnValueChanged(EventArgs.Empty);
            }
        }

        private void InitializeComponent()
        {
        }
    }
}
