namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    partial class EventViewSliderWindow
    {
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region メイン
        /// <summary>
        /// 使用されているすべてのリソースをクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true、破棄しない場合は false です。</param>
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
        #endregion

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EventViewSliderWindow));
            this.DenseLabel2 = new System.Windows.Forms.Label();
            this.DenseLabel1 = new System.Windows.Forms.Label();
            this.SparseLabel2 = new System.Windows.Forms.Label();
            this.SparseLabel1 = new System.Windows.Forms.Label();
            this.ThumbnailDistributionTrackBar = new System.Windows.Forms.TrackBar();
            this.SettingDataBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.SheetDistributionTrackBar = new System.Windows.Forms.TrackBar();
            this.ThumbnailDistributionLabel = new System.Windows.Forms.Label();
            this.SheetDistributionLabel = new System.Windows.Forms.Label();
            this.TryButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
            this.DummyPanel1 = new System.Windows.Forms.Panel();
            this.DummyPanel2 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.ThumbnailDistributionTrackBar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SettingDataBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.SheetDistributionTrackBar)).BeginInit();
            this.DummyPanel1.SuspendLayout();
            this.DummyPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.Size = new System.Drawing.Size(382, 22);
            // 
            // DenseLabel2
            // 
            this.DenseLabel2.AutoSize = true;
            this.DenseLabel2.BackColor = System.Drawing.Color.Transparent;
            this.DenseLabel2.Location = new System.Drawing.Point(284, 60);
            this.DenseLabel2.Name = "DenseLabel2";
            this.DenseLabel2.Size = new System.Drawing.Size(17, 12);
            this.DenseLabel2.TabIndex = 18;
            this.DenseLabel2.Text = "密";
            // 
            // DenseLabel1
            // 
            this.DenseLabel1.AutoSize = true;
            this.DenseLabel1.BackColor = System.Drawing.Color.Transparent;
            this.DenseLabel1.Location = new System.Drawing.Point(284, 31);
            this.DenseLabel1.Name = "DenseLabel1";
            this.DenseLabel1.Size = new System.Drawing.Size(17, 12);
            this.DenseLabel1.TabIndex = 17;
            this.DenseLabel1.Text = "密";
            // 
            // SparseLabel2
            // 
            this.SparseLabel2.AutoSize = true;
            this.SparseLabel2.BackColor = System.Drawing.Color.Transparent;
            this.SparseLabel2.Location = new System.Drawing.Point(89, 60);
            this.SparseLabel2.Name = "SparseLabel2";
            this.SparseLabel2.Size = new System.Drawing.Size(17, 12);
            this.SparseLabel2.TabIndex = 16;
            this.SparseLabel2.Text = "粗";
            // 
            // SparseLabel1
            // 
            this.SparseLabel1.AutoSize = true;
            this.SparseLabel1.BackColor = System.Drawing.Color.Transparent;
            this.SparseLabel1.Location = new System.Drawing.Point(89, 31);
            this.SparseLabel1.Name = "SparseLabel1";
            this.SparseLabel1.Size = new System.Drawing.Size(17, 12);
            this.SparseLabel1.TabIndex = 15;
            this.SparseLabel1.Text = "粗";
            // 
            // ThumbnailDistributionTrackBar
            // 
            this.ThumbnailDistributionTrackBar.AutoSize = false;
            this.ThumbnailDistributionTrackBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(171)))), ((int)(((byte)(171)))), ((int)(((byte)(171)))));
            this.ThumbnailDistributionTrackBar.DataBindings.Add(new System.Windows.Forms.Binding("Minimum", this.SettingDataBindingSource, "ThumbnailDistributionMinimumValue", true));
            this.ThumbnailDistributionTrackBar.DataBindings.Add(new System.Windows.Forms.Binding("Maximum", this.SettingDataBindingSource, "ThumbnailDistributionMaxmumValue", true));
            this.ThumbnailDistributionTrackBar.DataBindings.Add(new System.Windows.Forms.Binding("SmallChange", this.SettingDataBindingSource, "ThumbnailDistributionSmallChange", true));
            this.ThumbnailDistributionTrackBar.DataBindings.Add(new System.Windows.Forms.Binding("LargeChange", this.SettingDataBindingSource, "ThumbnailDistributionLargeChange", true));
            this.ThumbnailDistributionTrackBar.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.SettingDataBindingSource, "ThumbnailDistributionValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.ThumbnailDistributionTrackBar.Location = new System.Drawing.Point(0, 0);
            this.ThumbnailDistributionTrackBar.Name = "ThumbnailDistributionTrackBar";
            this.ThumbnailDistributionTrackBar.Size = new System.Drawing.Size(170, 19);
            this.ThumbnailDistributionTrackBar.TabIndex = 6;
            this.ThumbnailDistributionTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // SettingDataBindingSource
            // 
            this.SettingDataBindingSource.DataSource = typeof(Com.Pelvitia.PC.MediaSurfing2.Photo.EventViewSettings);
            // 
            // SheetDistributionTrackBar
            // 
            this.SheetDistributionTrackBar.AutoSize = false;
            this.SheetDistributionTrackBar.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(195)))), ((int)(((byte)(195)))));
            this.SheetDistributionTrackBar.DataBindings.Add(new System.Windows.Forms.Binding("Minimum", this.SettingDataBindingSource, "SheetDistributionMinimumValue", true));
            this.SheetDistributionTrackBar.DataBindings.Add(new System.Windows.Forms.Binding("Maximum", this.SettingDataBindingSource, "SheetDistributionMaxmumValue", true));
            this.SheetDistributionTrackBar.DataBindings.Add(new System.Windows.Forms.Binding("SmallChange", this.SettingDataBindingSource, "SheetDistributionSmallChange", true));
            this.SheetDistributionTrackBar.DataBindings.Add(new System.Windows.Forms.Binding("LargeChange", this.SettingDataBindingSource, "SheetDistributionLargeChange", true));
            this.SheetDistributionTrackBar.DataBindings.Add(new System.Windows.Forms.Binding("Value", this.SettingDataBindingSource, "SheetDistributionValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.SheetDistributionTrackBar.Location = new System.Drawing.Point(0, 0);
            this.SheetDistributionTrackBar.Name = "SheetDistributionTrackBar";
            this.SheetDistributionTrackBar.Size = new System.Drawing.Size(170, 19);
            this.SheetDistributionTrackBar.TabIndex = 5;
            this.SheetDistributionTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // ThumbnailDistributionLabel
            // 
            this.ThumbnailDistributionLabel.AutoSize = true;
            this.ThumbnailDistributionLabel.BackColor = System.Drawing.Color.Transparent;
            this.ThumbnailDistributionLabel.Location = new System.Drawing.Point(5, 60);
            this.ThumbnailDistributionLabel.Name = "ThumbnailDistributionLabel";
            this.ThumbnailDistributionLabel.Size = new System.Drawing.Size(78, 12);
            this.ThumbnailDistributionLabel.TabIndex = 12;
            this.ThumbnailDistributionLabel.Text = "サムネイル分布";
            // 
            // SheetDistributionLabel
            // 
            this.SheetDistributionLabel.AutoSize = true;
            this.SheetDistributionLabel.BackColor = System.Drawing.Color.Transparent;
            this.SheetDistributionLabel.Location = new System.Drawing.Point(5, 31);
            this.SheetDistributionLabel.Name = "SheetDistributionLabel";
            this.SheetDistributionLabel.Size = new System.Drawing.Size(57, 12);
            this.SheetDistributionLabel.TabIndex = 11;
            this.SheetDistributionLabel.Text = "シート分布";
            // 
            // TryButton
            // 
            this.TryButton.Location = new System.Drawing.Point(307, 26);
            this.TryButton.Name = "TryButton";
            this.TryButton.Size = new System.Drawing.Size(30, 48);
            this.TryButton.TabIndex = 19;
            this.TryButton.Text = "適用";
            this.TryButton.UseVisualStyleBackColor = true;
            this.TryButton.Click += new System.EventHandler(this.TryButton_Click);
            // 
            // DummyPanel1
            // 
            this.DummyPanel1.BackColor = System.Drawing.Color.Transparent;
            this.DummyPanel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DummyPanel1.Controls.Add(this.SheetDistributionTrackBar);
            this.DummyPanel1.Location = new System.Drawing.Point(109, 26);
            this.DummyPanel1.Name = "DummyPanel1";
            this.DummyPanel1.Size = new System.Drawing.Size(172, 18);
            this.DummyPanel1.TabIndex = 20;
            // 
            // DummyPanel2
            // 
            this.DummyPanel2.BackColor = System.Drawing.Color.Transparent;
            this.DummyPanel2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.DummyPanel2.Controls.Add(this.ThumbnailDistributionTrackBar);
            this.DummyPanel2.Location = new System.Drawing.Point(109, 56);
            this.DummyPanel2.Name = "DummyPanel2";
            this.DummyPanel2.Size = new System.Drawing.Size(172, 18);
            this.DummyPanel2.TabIndex = 21;
            // 
            // EventViewSliderWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(344, 82);
            this.ControlBox = true;
            this.Controls.Add(this.DummyPanel2);
            this.Controls.Add(this.DummyPanel1);
            this.Controls.Add(this.TryButton);
            this.Controls.Add(this.DenseLabel2);
            this.Controls.Add(this.DenseLabel1);
            this.Controls.Add(this.SparseLabel2);
            this.Controls.Add(this.SparseLabel1);
            this.Controls.Add(this.ThumbnailDistributionLabel);
            this.Controls.Add(this.SheetDistributionLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.IconImage = ((System.Drawing.Image)(resources.GetObject("$this.IconImage")));
            this.Name = "EventViewSliderWindow";
            this.ShowInTaskbar = false;
            this.Text = "イベントビュー設定";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.SheetDistributionLabel, 0);
            this.Controls.SetChildIndex(this.ThumbnailDistributionLabel, 0);
            this.Controls.SetChildIndex(this.SparseLabel1, 0);
            this.Controls.SetChildIndex(this.SparseLabel2, 0);
            this.Controls.SetChildIndex(this.DenseLabel1, 0);
            this.Controls.SetChildIndex(this.DenseLabel2, 0);
            this.Controls.SetChildIndex(this.TryButton, 0);
            this.Controls.SetChildIndex(this.DummyPanel1, 0);
            this.Controls.SetChildIndex(this.DummyPanel2, 0);
            ((System.ComponentModel.ISupportInitialize)(this.ThumbnailDistributionTrackBar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SettingDataBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.SheetDistributionTrackBar)).EndInit();
            this.DummyPanel1.ResumeLayout(false);
            this.DummyPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label DenseLabel2;
        private System.Windows.Forms.Label DenseLabel1;
        private System.Windows.Forms.Label SparseLabel2;
        private System.Windows.Forms.Label SparseLabel1;
        private System.Windows.Forms.TrackBar ThumbnailDistributionTrackBar;
        private System.Windows.Forms.TrackBar SheetDistributionTrackBar;
        private System.Windows.Forms.Label ThumbnailDistributionLabel;
        private System.Windows.Forms.Label SheetDistributionLabel;
        private Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton TryButton;
        private System.Windows.Forms.BindingSource SettingDataBindingSource;
        private System.Windows.Forms.Panel DummyPanel1;
        private System.Windows.Forms.Panel DummyPanel2;
    }
}
