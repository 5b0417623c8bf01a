/*
 * A dialog that edits one PersonViewDataGroup in place. It fills a checked list with the
 * PersonViewFaceData entries from the supplied collection, then loads the group's name, date
 * order, any/all mode and member views. It writes them all back on OK, but only after TrySetName
 * accepts the name. TextChanged and ItemCheck both keep OK enabled only while the name is
 * non-empty and more than one entry is checked.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Photo;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	public class PersonViewCombinationSettingWindow : SubWindowBase
	{
		private TextBox ViewNameTextBox;
		private Label ViewNameLabel;
		private Label DisplayOrderLabel;
		private RadioButton DisplayOrderNewRadioButton;
		private RadioButton DisplayOrderOldRadioButton;
		private Label SelectViewCombinationLabel;
		private CheckedListBox SelectCombinationCheckedListBox;
		private Panel ConditionGroupPanel;
		private RadioButton ContainsAnyRadioButton;
		private RadioButton ContainsAllRadioButton;
		private Button CancelButton;
		private Button AcceptButton;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components;

		private PersonViewDataGroup m_parentViewData;
		/// <summary>
		/// True while SetDataFromPersonViewDataGroup checks items itself, so ItemCheck does not
		/// recompute the button for each item; the constructor recomputes it once afterwards.
		/// </summary>
		private bool m_settingChildViewCheckState = false;

		public PersonViewCombinationSettingWindow(ObservableCollection<PersonViewDataBase> viewDataSet, PersonViewDataGroup editingViewData)
		{
			try
			{
				InitializeComponent();

				m_parentViewData = editingViewData;

				foreach (PersonViewDataBase viewData in viewDataSet)
				{
					// Only face views are listed; other entry types in the set never appear in the
					// dialog.
					if (viewData as PersonViewFaceData != null)
					{
						SelectCombinationCheckedListBox.Items.Add(viewData);
					}
				}

				SetDataFromPersonViewDataGroup(m_parentViewData);

				ControlButtonValidity();
			}
			catch
			{
				// Releases the partly built form before passing the exception on.
				Dispose();
				throw;
			}
		}

		/// <summary>
		/// Builds the controls only; no group is loaded and m_parentViewData stays unset.
		/// </summary>
		public PersonViewCombinationSettingWindow()
		{
			try
			{
				//
				// Required for Windows Form Designer support
				//
				InitializeComponent();
			}
			catch
			{
				Dispose();
				throw;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose( disposing );
				}
			}
			else
			{
				base.Dispose( disposing );
			}
		}

		#region Windows Forms Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PersonViewCombinationSettingWindow));
			this.ViewNameTextBox = new System.Windows.Forms.TextBox();
			this.ViewNameLabel = new System.Windows.Forms.Label();
			this.DisplayOrderLabel = new System.Windows.Forms.Label();
			this.DisplayOrderNewRadioButton = new System.Windows.Forms.RadioButton();
			this.DisplayOrderOldRadioButton = new System.Windows.Forms.RadioButton();
			this.SelectViewCombinationLabel = new System.Windows.Forms.Label();
			this.SelectCombinationCheckedListBox = new System.Windows.Forms.CheckedListBox();
			this.ConditionGroupPanel = new System.Windows.Forms.Panel();
			this.ContainsAnyRadioButton = new System.Windows.Forms.RadioButton();
			this.ContainsAllRadioButton = new System.Windows.Forms.RadioButton();
			this.CancelButton = new System.Windows.Forms.Button();
			this.AcceptButton = new System.Windows.Forms.Button();
			this.ConditionGroupPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// TitlePanel
			// 
			this.TitlePanel.Size = new System.Drawing.Size(382, 22);
			// 
			// ViewNameTextBox
			// 
			this.ViewNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			this.ViewNameTextBox.Location = new System.Drawing.Point(74, 37);
			this.ViewNameTextBox.MaxLength = 20;
			this.ViewNameTextBox.Name = "ViewNameTextBox";
			this.ViewNameTextBox.Size = new System.Drawing.Size(182, 19);
			this.ViewNameTextBox.TabIndex = 0;
			this.ViewNameTextBox.TextChanged += new System.EventHandler(this.ViewNameTextBox_TextChanged);
			// 
			// ViewNameLabel
			// 
			this.ViewNameLabel.AutoSize = true;
			this.ViewNameLabel.BackColor = System.Drawing.Color.Transparent;
			this.ViewNameLabel.Location = new System.Drawing.Point(25, 40);
			this.ViewNameLabel.Name = "ViewNameLabel";
			this.ViewNameLabel.Size = new System.Drawing.Size(29, 12);
			this.ViewNameLabel.TabIndex = 20;
			this.ViewNameLabel.Text = "\x540d\x524d";
			// 
			// DisplayOrderLabel
			// 
			this.DisplayOrderLabel.AutoSize = true;
			this.DisplayOrderLabel.BackColor = System.Drawing.Color.Transparent;
			this.DisplayOrderLabel.Location = new System.Drawing.Point(25, 73);
			this.DisplayOrderLabel.Name = "DisplayOrderLabel";
			this.DisplayOrderLabel.Size = new System.Drawing.Size(41, 12);
			this.DisplayOrderLabel.TabIndex = 22;
			this.DisplayOrderLabel.Text = "\x8868\x793a\x9806";
			// 
			// DisplayOrderNewRadioButton
			// 
			this.DisplayOrderNewRadioButton.AutoSize = true;
			this.DisplayOrderNewRadioButton.BackColor = System.Drawing.Color.Transparent;
			this.DisplayOrderNewRadioButton.Location = new System.Drawing.Point(74, 71);
			this.DisplayOrderNewRadioButton.Name = "DisplayOrderNewRadioButton";
			this.DisplayOrderNewRadioButton.Size = new System.Drawing.Size(96, 16);
			this.DisplayOrderNewRadioButton.TabIndex = 1;
			this.DisplayOrderNewRadioButton.Text = "\x65b0\x3057\x3044\x5199\x771f\x304b\x3089";
			this.DisplayOrderNewRadioButton.UseVisualStyleBackColor = false;
			// 
			// DisplayOrderOldRadioButton
			// 
			this.DisplayOrderOldRadioButton.AutoSize = true;
			this.DisplayOrderOldRadioButton.BackColor = System.Drawing.Color.Transparent;
			this.DisplayOrderOldRadioButton.Location = new System.Drawing.Point(176, 71);
			this.DisplayOrderOldRadioButton.Name = "DisplayOrderOldRadioButton";
			this.DisplayOrderOldRadioButton.Size = new System.Drawing.Size(87, 16);
			this.DisplayOrderOldRadioButton.TabIndex = 2;
			this.DisplayOrderOldRadioButton.Text = "\x53e4\x3044\x5199\x771f\x304b\x3089";
			this.DisplayOrderOldRadioButton.UseVisualStyleBackColor = false;
			// 
			// SelectViewCombinationLabel
			// 
			this.SelectViewCombinationLabel.AutoSize = true;
			this.SelectViewCombinationLabel.BackColor = System.Drawing.Color.Transparent;
			this.SelectViewCombinationLabel.Location = new System.Drawing.Point(25, 102);
			this.SelectViewCombinationLabel.Name = "SelectViewCombinationLabel";
			this.SelectViewCombinationLabel.Size = new System.Drawing.Size(72, 12);
			this.SelectViewCombinationLabel.TabIndex = 25;
			this.SelectViewCombinationLabel.Text = "\x691c\x7d22\x3059\x308b\x4eba\x7269";
			// 
			// SelectCombinationCheckedListBox
			// 
			this.SelectCombinationCheckedListBox.CheckOnClick = true;
			this.SelectCombinationCheckedListBox.FormattingEnabled = true;
			this.SelectCombinationCheckedListBox.Location = new System.Drawing.Point(25, 119);
			this.SelectCombinationCheckedListBox.Name = "SelectCombinationCheckedListBox";
			this.SelectCombinationCheckedListBox.Size = new System.Drawing.Size(365, 116);
			this.SelectCombinationCheckedListBox.TabIndex = 3;
			this.SelectCombinationCheckedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.SelectCombinationCheckedListBox_ItemCheck);
			// 
			// ConditionGroupPanel
			// 
			this.ConditionGroupPanel.BackColor = System.Drawing.Color.Transparent;
			this.ConditionGroupPanel.Controls.Add(this.ContainsAnyRadioButton);
			this.ConditionGroupPanel.Controls.Add(this.ContainsAllRadioButton);
			this.ConditionGroupPanel.Location = new System.Drawing.Point(25, 246);
			this.ConditionGroupPanel.Name = "ConditionGroupPanel";
			this.ConditionGroupPanel.Size = new System.Drawing.Size(215, 19);
			this.ConditionGroupPanel.TabIndex = 4;
			// 
			// ContainsAnyRadioButton
			// 
			this.ContainsAnyRadioButton.AutoSize = true;
			this.ContainsAnyRadioButton.Location = new System.Drawing.Point(3, 1);
			this.ContainsAnyRadioButton.Name = "ContainsAnyRadioButton";
			this.ContainsAnyRadioButton.Size = new System.Drawing.Size(76, 16);
			this.ContainsAnyRadioButton.TabIndex = 0;
			this.ContainsAnyRadioButton.Text = "\x8ab0\x304b\x3092\x542b\x3080";
			this.ContainsAnyRadioButton.UseVisualStyleBackColor = true;
			// 
			// ContainsAllRadioButton
			// 
			this.ContainsAllRadioButton.AutoSize = true;
			this.ContainsAllRadioButton.Location = new System.Drawing.Point(117, 1);
			this.ContainsAllRadioButton.Name = "ContainsAllRadioButton";
			this.ContainsAllRadioButton.Size = new System.Drawing.Size(78, 16);
			this.ContainsAllRadioButton.TabIndex = 1;
			this.ContainsAllRadioButton.Text = "\x5168\x54e1\x3092\x542b\x3080";
			this.ContainsAllRadioButton.UseVisualStyleBackColor = true;
			// 
			// CancelButton
			// 
			this.CancelButton.Location = new System.Drawing.Point(323, 277);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Size = new System.Drawing.Size(68, 24);
			this.CancelButton.TabIndex = 6;
			this.CancelButton.Text = "\x30ad\x30e3\x30f3\x30bb\x30eb";
			this.CancelButton.UseVisualStyleBackColor = true;
			this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
			// 
			// AcceptButton
			// 
			this.AcceptButton.Location = new System.Drawing.Point(243, 277);
			this.AcceptButton.Name = "AcceptButton";
			this.AcceptButton.Size = new System.Drawing.Size(68, 24);
			this.AcceptButton.TabIndex = 5;
			this.AcceptButton.Text = "OK";
			this.AcceptButton.UseVisualStyleBackColor = true;
			this.AcceptButton.Click += new System.EventHandler(this.AcceptButton_Click);
			// 
			// PersonViewCombinationSettingWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(410, 312);
			this.ControlBox = true;
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.AcceptButton);
			this.Controls.Add(this.ViewNameTextBox);
			this.Controls.Add(this.ViewNameLabel);
			this.Controls.Add(this.DisplayOrderLabel);
			this.Controls.Add(this.DisplayOrderNewRadioButton);
			this.Controls.Add(this.DisplayOrderOldRadioButton);
			this.Controls.Add(this.SelectViewCombinationLabel);
			this.Controls.Add(this.SelectCombinationCheckedListBox);
			this.Controls.Add(this.ConditionGroupPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.IconImage = ((System.Drawing.Image)(resources.GetObject("$this.IconImage")));
			this.Name = "PersonViewCombinationSettingWindow";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "\x8907\x6570\x4eba\x7269\x30d3\x30e5\x30fc\x8a2d\x5b9a";
			this.Controls.SetChildIndex(this.TitlePanel, 0);
			this.Controls.SetChildIndex(this.ConditionGroupPanel, 0);
			this.Controls.SetChildIndex(this.SelectCombinationCheckedListBox, 0);
			this.Controls.SetChildIndex(this.SelectViewCombinationLabel, 0);
			this.Controls.SetChildIndex(this.DisplayOrderOldRadioButton, 0);
			this.Controls.SetChildIndex(this.DisplayOrderNewRadioButton, 0);
			this.Controls.SetChildIndex(this.DisplayOrderLabel, 0);
			this.Controls.SetChildIndex(this.ViewNameLabel, 0);
			this.Controls.SetChildIndex(this.ViewNameTextBox, 0);
			this.Controls.SetChildIndex(this.AcceptButton, 0);
			this.Controls.SetChildIndex(this.CancelButton, 0);
			this.ConditionGroupPanel.ResumeLayout(false);
			this.ConditionGroupPanel.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		private void AcceptButton_Click(object sender, EventArgs e)
		{
			// When the name is refused, nothing else in the group is touched and DialogResult
			// stays unset, so the dialog remains open.
			if (m_parentViewData.TrySetName(this.ViewNameTextBox.Text))
			{
				// Ascending date order corresponds to the "old photos first" radio button.
				m_parentViewData.IsDateOrderAscending = this.DisplayOrderOldRadioButton.Checked;
				// ViewSet is rebuilt from the checked items, so unchecking a view removes it from
				// the group, and list order becomes set order.
				m_parentViewData.ViewSet.Clear();

				foreach (PersonViewDataBase viewData in this.SelectCombinationCheckedListBox.CheckedItems)
				{
					m_parentViewData.ViewSet.Add(viewData);
				}

				// The group uses AND matching when the "all" radio button is checked, otherwise
				// any member matches.
				m_parentViewData.IsAndOperation = this.ContainsAllRadioButton.Checked;

				DialogResult = DialogResult.OK;
			}
			else
			{
                using (PhotoServiceResources resources = new PhotoServiceResources())
                {
                    MessageBox.Show(PhotoServiceResources.GetStringResource("PersonViewNameAlreadyExistsMessage"), PhotoServiceResources.GetStringResource("ApplicationName"));
                    // The text box reverts to the group's current, still-unchanged name.
                    this.ViewNameTextBox.Text = m_parentViewData.Name;
                }
			}

		}

		private void CancelButton_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void ViewNameTextBox_TextChanged(object sender, EventArgs e)
		{
			// 有効性を制御するメソッドの呼び出し
			ControlButtonValidity();
		}

		#region "ボタンの有効性の制御"
		private void SelectCombinationCheckedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
		{
			if (m_settingChildViewCheckState)
			{
				return;
			}

			// ItemCheck fires before CheckedItems includes the change, so the count is corrected
			// by hand: with one item checked and a second being checked, the count becomes 2 and
			// OK is enabled.
			int checkedItemCount = SelectCombinationCheckedListBox.CheckedItems.Count;
			if (e.NewValue == CheckState.Checked)
			{
				checkedItemCount++;
			}
			else
			{
				checkedItemCount--;
			}

			// 有効性を制御するメソッドを直接呼び出さずに、if文を付加して呼び出し回数を減らす。
			if (this.ViewNameTextBox.Text.Length <= 0)
			{
				AcceptButton.Enabled = false;
			}
			else
			{
				// Strictly more than one: a combination of a single view is not accepted.
				if (checkedItemCount > 1)
				{
					AcceptButton.Enabled = true;
				}
				else
				{
					AcceptButton.Enabled = false;
				}
			}
		}

		/// <summary>
		/// OKボタンの有効性を制御するメソッド
		/// 表示名が空文字でなく、個別ビューが2つ以上あるときに	OK ボタンを有効にする
		/// </summary>
		private void ControlButtonValidity()
		{
			if (this.ViewNameTextBox.Text.Length <= 0)
			{
				AcceptButton.Enabled = false;
			}
			else
			{
				if (this.SelectCombinationCheckedListBox.CheckedItems.Count > 1)
				{
					AcceptButton.Enabled = true;
				}
				else
				{
					AcceptButton.Enabled = false;
				}
			}
		}		
		#endregion

		private void SetDataFromPersonViewDataGroup(PersonViewDataGroup viewData)
		{
			this.ViewNameTextBox.Text = viewData.Name;
			if (viewData.IsDateOrderAscending)
			{
				this.DisplayOrderOldRadioButton.Checked = true;
			}
			else
			{
				this.DisplayOrderNewRadioButton.Checked = true;
			}

			if (viewData.IsAndOperation == true)
			{
				ContainsAllRadioButton.Checked = true;
			}
			else
			{
				ContainsAnyRadioButton.Checked = true;
			}

			// Suppresses ItemCheck handling until every item's state is set.
			this.m_settingChildViewCheckState = true;
			int i = 0;
			// The guard skips the do-while loop entirely when the list is empty.
			if (0 < this.SelectCombinationCheckedListBox.Items.Count)
			{
				do
				{
					PersonViewDataBase viewDataBase = this.SelectCombinationCheckedListBox.Items[i] as PersonViewDataBase;
					// Each listed item is checked exactly when the group's ViewSet contains it;
					// items are found by Contains, not by position.
					this.SelectCombinationCheckedListBox.SetItemChecked(i, viewData.ViewSet.Contains(viewDataBase));
					i = i + 1;
				}
				while (i < this.SelectCombinationCheckedListBox.Items.Count);
			}
			this.m_settingChildViewCheckState = false;
		}
	}
}
