namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    partial class CommandListSmallWindow
    {
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;
        private ImageListView ThumbnailListView;
        private System.Windows.Forms.Panel ListViewAreaPanel;
        private System.Windows.Forms.Panel ResizePanel;
        private System.Windows.Forms.Panel LeftTopPanel;
        private StateImageButton RestoreButton;
        private StateImageButton CloseButton;
        private System.Windows.Forms.Panel LeftBottomPanel;
        private StateImageButton UnregisterButton;
        private System.Windows.Forms.Panel LeftCenterPanel;
        private System.Windows.Forms.Panel TopCenterPanel;
        private System.Windows.Forms.Panel BottomCenterPanel;
        private System.Windows.Forms.Panel RightCenterPanel;
        private System.Windows.Forms.Panel RightTopPanel;
        private System.Windows.Forms.ToolTip toolTip1;
        private Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.ServiceManager ServiceManager;
		#region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                base.Dispose(disposing);
            }
            else
            {
                base.Dispose(disposing);
            }
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandListSmallWindow));
            this.ListViewAreaPanel = new System.Windows.Forms.Panel();
            this.ResizePanel = new System.Windows.Forms.Panel();
            this.LeftTopPanel = new System.Windows.Forms.Panel();
            this.RightTopPanel = new System.Windows.Forms.Panel();
            this.RestoreButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
            this.CloseButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
            this.LeftBottomPanel = new System.Windows.Forms.Panel();
            this.UnregisterButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
            this.LeftCenterPanel = new System.Windows.Forms.Panel();
            this.TopCenterPanel = new System.Windows.Forms.Panel();
            this.BottomCenterPanel = new System.Windows.Forms.Panel();
            this.RightCenterPanel = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.ServiceManager = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.ServiceManager(this.components);
            this.RightTopPanel.SuspendLayout();
            this.LeftBottomPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ListViewAreaPanel
            // 
            resources.ApplyResources(this.ListViewAreaPanel, "ListViewAreaPanel");
            this.ListViewAreaPanel.Name = "ListViewAreaPanel";
            // 
            // ResizePanel
            // 
            resources.ApplyResources(this.ResizePanel, "ResizePanel");
            this.ResizePanel.Cursor = System.Windows.Forms.Cursors.SizeNWSE;
            this.ResizePanel.Name = "ResizePanel";
            this.toolTip1.SetToolTip(this.ResizePanel, resources.GetString("ResizePanel.ToolTip"));
            this.ResizePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.ResizePanel_MouseDown);
            this.ResizePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.ResizePanel_MouseMove);
            this.ResizePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.ResizePanel_MouseUp);
            // 
            // LeftTopPanel
            // 
            resources.ApplyResources(this.LeftTopPanel, "LeftTopPanel");
            this.LeftTopPanel.Name = "LeftTopPanel";
            this.LeftTopPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseDown);
            this.LeftTopPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseMove);
            this.LeftTopPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseUp);
            // 
            // RightTopPanel
            // 
            resources.ApplyResources(this.RightTopPanel, "RightTopPanel");
            this.RightTopPanel.Controls.Add(this.RestoreButton);
            this.RightTopPanel.Controls.Add(this.CloseButton);
            this.RightTopPanel.Name = "RightTopPanel";
            this.RightTopPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseDown);
            this.RightTopPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseMove);
            this.RightTopPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseUp);
            // 
            // RestoreButton
            // 
            resources.ApplyResources(this.RestoreButton, "RestoreButton");
            this.RestoreButton.BackColor = System.Drawing.Color.Transparent;
            this.RestoreButton.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("RestoreButton.MouseOnImage")));
            this.RestoreButton.Name = "RestoreButton";
            this.RestoreButton.NormalImage = ((System.Drawing.Image)(resources.GetObject("RestoreButton.NormalImage")));
            this.RestoreButton.PushImage = ((System.Drawing.Image)(resources.GetObject("RestoreButton.PushImage")));
            this.toolTip1.SetToolTip(this.RestoreButton, resources.GetString("RestoreButton.ToolTip"));
            this.RestoreButton.UseVisualStyleBackColor = false;
            this.RestoreButton.Click += new System.EventHandler(this.RestoreButton_Click);
            // 
            // CloseButton
            // 
            resources.ApplyResources(this.CloseButton, "CloseButton");
            this.CloseButton.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("CloseButton.MouseOnImage")));
            this.CloseButton.Name = "CloseButton";
            this.CloseButton.NormalImage = ((System.Drawing.Image)(resources.GetObject("CloseButton.NormalImage")));
            this.CloseButton.PushImage = ((System.Drawing.Image)(resources.GetObject("CloseButton.PushImage")));
            this.toolTip1.SetToolTip(this.CloseButton, resources.GetString("CloseButton.ToolTip"));
            this.CloseButton.UseVisualStyleBackColor = true;
            this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
            // 
            // LeftBottomPanel
            // 
            resources.ApplyResources(this.LeftBottomPanel, "LeftBottomPanel");
            this.LeftBottomPanel.Controls.Add(this.UnregisterButton);
            this.LeftBottomPanel.Name = "LeftBottomPanel";
            this.LeftBottomPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseDown);
            this.LeftBottomPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseMove);
            this.LeftBottomPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseUp);
            // 
            // UnregisterButton
            // 
            resources.ApplyResources(this.UnregisterButton, "UnregisterButton");
            this.UnregisterButton.DisabledImage = ((System.Drawing.Image)(resources.GetObject("UnregisterButton.DisabledImage")));
            this.UnregisterButton.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("UnregisterButton.MouseOnImage")));
            this.UnregisterButton.Name = "UnregisterButton";
            this.UnregisterButton.NormalImage = ((System.Drawing.Image)(resources.GetObject("UnregisterButton.NormalImage")));
            this.UnregisterButton.PushImage = ((System.Drawing.Image)(resources.GetObject("UnregisterButton.PushImage")));
            this.toolTip1.SetToolTip(this.UnregisterButton, resources.GetString("UnregisterButton.ToolTip"));
            this.UnregisterButton.UseVisualStyleBackColor = true;
            this.UnregisterButton.Click += new System.EventHandler(this.UnregisterButton_Click);
            // 
            // LeftCenterPanel
            // 
            resources.ApplyResources(this.LeftCenterPanel, "LeftCenterPanel");
            this.LeftCenterPanel.Name = "LeftCenterPanel";
            this.LeftCenterPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseDown);
            this.LeftCenterPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseMove);
            this.LeftCenterPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseUp);
            // 
            // TopCenterPanel
            // 
            resources.ApplyResources(this.TopCenterPanel, "TopCenterPanel");
            this.TopCenterPanel.Name = "TopCenterPanel";
            this.TopCenterPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseDown);
            this.TopCenterPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseMove);
            this.TopCenterPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseUp);
            // 
            // BottomCenterPanel
            // 
            resources.ApplyResources(this.BottomCenterPanel, "BottomCenterPanel");
            this.BottomCenterPanel.Name = "BottomCenterPanel";
            this.BottomCenterPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseDown);
            this.BottomCenterPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseMove);
            this.BottomCenterPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseUp);
            // 
            // RightCenterPanel
            // 
            resources.ApplyResources(this.RightCenterPanel, "RightCenterPanel");
            this.RightCenterPanel.Name = "RightCenterPanel";
            this.RightCenterPanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseDown);
            this.RightCenterPanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseMove);
            this.RightCenterPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.Panel_MouseUp);
            // 
            // ServiceManager
            // 
            this.ServiceManager.DisplayModeImage = null;
            this.ServiceManager.DisplayName = "表示名未初期化";
            this.ServiceManager.GridViewItemSize = Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.ThumbnailSize.Size120;
            this.ServiceManager.CommandTargetUnregistered += new System.EventHandler<Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.CommandTargetRegistrationEventArgs>(this.ServiceManager_CommandTargetUnregistered);
            this.ServiceManager.Started += new System.EventHandler<Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.ServiceEventArgs>(this.ServiceManager_Started);
            this.ServiceManager.CommandTargetRegistered += new System.EventHandler<Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.CommandTargetRegistrationEventArgs>(this.ServiceManager_CommandTargetRegistered);
            // 
            // CommandListSmallWindow
            // 
            this.AllowDrop = true;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            resources.ApplyResources(this, "$this");
            this.ControlBox = false;
            this.Controls.Add(this.ListViewAreaPanel);
            this.Controls.Add(this.BottomCenterPanel);
            this.Controls.Add(this.TopCenterPanel);
            this.Controls.Add(this.LeftCenterPanel);
            this.Controls.Add(this.LeftBottomPanel);
            this.Controls.Add(this.RightTopPanel);
            this.Controls.Add(this.LeftTopPanel);
            this.Controls.Add(this.ResizePanel);
            this.Controls.Add(this.RightCenterPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "CommandListSmallWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TransparencyKey = System.Drawing.Color.FromArgb(((int)(((byte)(127)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this.RightTopPanel.ResumeLayout(false);
            this.LeftBottomPanel.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		#endregion
    }
}
