namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    partial class PropertyControl
    {
        private System.ComponentModel.IContainer components = null;

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.TextPropertyDataGridView = new System.Windows.Forms.DataGridView();
            this.nameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.descriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.PropertyWindowTextItemBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.PreviewPictureBox = new System.Windows.Forms.PictureBox();
            this.SearchPersonButton = new System.Windows.Forms.Button();
            this.RightButton = new System.Windows.Forms.Button();
            this.LeftButton = new System.Windows.Forms.Button();
            this.EditButton = new System.Windows.Forms.Button();
            this.ReferButton = new System.Windows.Forms.Button();
            this.MessageLabel = new System.Windows.Forms.Label();
            this.ShowAttentionCheckBox = new System.Windows.Forms.CheckBox();
            this.FacePictureBox = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.ImageListControl();
            ((System.ComponentModel.ISupportInitialize)(this.TextPropertyDataGridView)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PropertyWindowTextItemBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreviewPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // TextPropertyDataGridView
            // 
            this.TextPropertyDataGridView.AllowUserToAddRows = false;
            this.TextPropertyDataGridView.AutoGenerateColumns = false;
            this.TextPropertyDataGridView.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.TextPropertyDataGridView.BackgroundColor = System.Drawing.Color.White;
            this.TextPropertyDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.TextPropertyDataGridView.ColumnHeadersVisible = false;
            this.TextPropertyDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.nameDataGridViewTextBoxColumn,
            this.descriptionDataGridViewTextBoxColumn});
            this.TextPropertyDataGridView.DataMember = "TextItems";
            this.TextPropertyDataGridView.DataSource = this.PropertyWindowTextItemBindingSource;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(128)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.TextPropertyDataGridView.DefaultCellStyle = dataGridViewCellStyle1;
            this.TextPropertyDataGridView.Location = new System.Drawing.Point(8, 4);
            this.TextPropertyDataGridView.Name = "TextPropertyDataGridView";
            this.TextPropertyDataGridView.RowHeadersVisible = false;
            this.TextPropertyDataGridView.RowTemplate.Height = 21;
            this.TextPropertyDataGridView.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.TextPropertyDataGridView.Size = new System.Drawing.Size(263, 130);
            this.TextPropertyDataGridView.TabIndex = 1;
            // 
            // nameDataGridViewTextBoxColumn
            // 
            this.nameDataGridViewTextBoxColumn.DataPropertyName = "Name";
            this.nameDataGridViewTextBoxColumn.HeaderText = "Name";
            this.nameDataGridViewTextBoxColumn.Name = "nameDataGridViewTextBoxColumn";
            this.nameDataGridViewTextBoxColumn.ReadOnly = true;
            // 
            // descriptionDataGridViewTextBoxColumn
            // 
            this.descriptionDataGridViewTextBoxColumn.DataPropertyName = "Description";
            this.descriptionDataGridViewTextBoxColumn.HeaderText = "Description";
            this.descriptionDataGridViewTextBoxColumn.Name = "descriptionDataGridViewTextBoxColumn";
            this.descriptionDataGridViewTextBoxColumn.ReadOnly = true;
            this.descriptionDataGridViewTextBoxColumn.Width = 147;
            // 
            // PropertyWindowTextItemBindingSource
            // 
            this.PropertyWindowTextItemBindingSource.DataSource = typeof(Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.IPropertyWindowContentsProvider);
            // 
            // PreviewPictureBox
            // 
            this.PreviewPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.PreviewPictureBox.BackColor = System.Drawing.Color.LightGray;
            this.PreviewPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.PreviewPictureBox.Location = new System.Drawing.Point(8, 142);
            this.PreviewPictureBox.Name = "PreviewPictureBox";
            this.PreviewPictureBox.Size = new System.Drawing.Size(472, 246);
            this.PreviewPictureBox.TabIndex = 3;
            this.PreviewPictureBox.TabStop = false;
            // 
            // SearchPersonButton
            // 
            this.SearchPersonButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.SearchPersonButton.Enabled = false;
            this.SearchPersonButton.Location = new System.Drawing.Point(390, 110);
            this.SearchPersonButton.Name = "SearchPersonButton";
            this.SearchPersonButton.Size = new System.Drawing.Size(89, 23);
            this.SearchPersonButton.TabIndex = 3;
            this.SearchPersonButton.Text = "人物検索";
            this.SearchPersonButton.UseVisualStyleBackColor = true;
            this.SearchPersonButton.Click += new System.EventHandler(this.SearchPersonButton_Click);
            // 
            // RightButton
            // 
            this.RightButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.RightButton.Location = new System.Drawing.Point(30, 400);
            this.RightButton.Name = "RightButton";
            this.RightButton.Size = new System.Drawing.Size(23, 23);
            this.RightButton.TabIndex = 5;
            this.RightButton.Text = "右";
            this.RightButton.UseVisualStyleBackColor = true;
            this.RightButton.Click += new System.EventHandler(this.RightButton_Click);
            // 
            // LeftButton
            // 
            this.LeftButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.LeftButton.Location = new System.Drawing.Point(8, 400);
            this.LeftButton.Name = "LeftButton";
            this.LeftButton.Size = new System.Drawing.Size(23, 23);
            this.LeftButton.TabIndex = 4;
            this.LeftButton.Text = "左";
            this.LeftButton.UseVisualStyleBackColor = true;
            this.LeftButton.Click += new System.EventHandler(this.LeftButton_Click);
            // 
            // EditButton
            // 
            this.EditButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.EditButton.Location = new System.Drawing.Point(328, 400);
            this.EditButton.Name = "EditButton";
            this.EditButton.Size = new System.Drawing.Size(70, 23);
            this.EditButton.TabIndex = 6;
            this.EditButton.Text = "編集...";
            this.EditButton.UseVisualStyleBackColor = true;
            this.EditButton.Click += new System.EventHandler(this.EditButton_Click);
            // 
            // ReferButton
            // 
            this.ReferButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ReferButton.Location = new System.Drawing.Point(411, 400);
            this.ReferButton.Name = "ReferButton";
            this.ReferButton.Size = new System.Drawing.Size(70, 23);
            this.ReferButton.TabIndex = 7;
            this.ReferButton.Text = "プレビュー...";
            this.ReferButton.UseVisualStyleBackColor = true;
            this.ReferButton.Click += new System.EventHandler(this.ReferButton_Click);
            // 
            // MessageLabel
            // 
            this.MessageLabel.BackColor = System.Drawing.Color.Transparent;
            this.MessageLabel.Location = new System.Drawing.Point(0, 0);
            this.MessageLabel.Name = "MessageLabel";
            this.MessageLabel.Size = new System.Drawing.Size(491, 429);
            this.MessageLabel.TabIndex = 0;
            this.MessageLabel.Text = "クリックしたサムネイルの情報を表示します";
            this.MessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // ShowAttentionCheckBox
            // 
            this.ShowAttentionCheckBox.AutoSize = true;
            this.ShowAttentionCheckBox.Location = new System.Drawing.Point(79, 404);
            this.ShowAttentionCheckBox.Name = "ShowAttentionCheckBox";
            this.ShowAttentionCheckBox.Size = new System.Drawing.Size(63, 16);
            this.ShowAttentionCheckBox.TabIndex = 8;
            this.ShowAttentionCheckBox.Text = "▲マーク";
            this.ShowAttentionCheckBox.UseVisualStyleBackColor = true;
            this.ShowAttentionCheckBox.CheckedChanged += new System.EventHandler(this.ShowAttentionCheckBox_CheckedChanged);
            // 
            // FacePictureBox
            // 
            this.FacePictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.FacePictureBox.BackColor = System.Drawing.Color.Transparent;
            this.FacePictureBox.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(128)));
            this.FacePictureBox.Location = new System.Drawing.Point(280, 4);
            this.FacePictureBox.Margin = new System.Windows.Forms.Padding(4);
            this.FacePictureBox.Name = "FacePictureBox";
            this.FacePictureBox.ShowItemText = false;
            this.FacePictureBox.SingleSelection = true;
            this.FacePictureBox.Size = new System.Drawing.Size(200, 82);
            this.FacePictureBox.TabIndex = 2;
            // 
            // PropertyControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.ShowAttentionCheckBox);
            this.Controls.Add(this.ReferButton);
            this.Controls.Add(this.EditButton);
            this.Controls.Add(this.RightButton);
            this.Controls.Add(this.LeftButton);
            this.Controls.Add(this.SearchPersonButton);
            this.Controls.Add(this.FacePictureBox);
            this.Controls.Add(this.PreviewPictureBox);
            this.Controls.Add(this.TextPropertyDataGridView);
            this.Controls.Add(this.MessageLabel);
            this.Name = "PropertyControl";
            this.Size = new System.Drawing.Size(491, 429);
            ((System.ComponentModel.ISupportInitialize)(this.TextPropertyDataGridView)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PropertyWindowTextItemBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.PreviewPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.DataGridView TextPropertyDataGridView;
        private System.Windows.Forms.BindingSource PropertyWindowTextItemBindingSource;
        private System.Windows.Forms.PictureBox PreviewPictureBox;
        private Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.ImageListControl FacePictureBox;
        private System.Windows.Forms.Button SearchPersonButton;
        private System.Windows.Forms.Button RightButton;
        private System.Windows.Forms.Button LeftButton;
        private System.Windows.Forms.Button EditButton;
        private System.Windows.Forms.Button ReferButton;
        private System.Windows.Forms.Label MessageLabel;
        private System.Windows.Forms.DataGridViewTextBoxColumn nameDataGridViewTextBoxColumn;
        private System.Windows.Forms.DataGridViewTextBoxColumn descriptionDataGridViewTextBoxColumn;
        private System.Windows.Forms.CheckBox ShowAttentionCheckBox;
    }
}
