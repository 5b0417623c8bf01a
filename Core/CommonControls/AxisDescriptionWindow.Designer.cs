using System;
using System.ComponentModel;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {
  using Com.Pelvitia.PC.MediaSurfing.CommonControls;
  using Com.Pelvitia.PC.MediaSurfing2.Core;

  public partial class AxisDescriptionWindow : System.Windows.Forms.Form {
    private System.Windows.Forms.Timer AutoCloseTimer;
    private System.Windows.Forms.CheckBox ShowWindowCheckBox;
    private StateImageButton CloseButton;
    private System.Windows.Forms.PictureBox AxisDescriptionPictureBox;
    private System.Windows.Forms.Label AxisDescriptionLabel;
    private System.Windows.Forms.Label RemainTimeLabel;
    private System.Windows.Forms.Label TitleLabel;
    private System.ComponentModel.IContainer components;

    private void dispose_components() {
      if(components != null) {
        components.Dispose();
      }
    }

    private void InitializeComponent() {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AxisDescriptionWindow));
      this.AutoCloseTimer = new System.Windows.Forms.Timer(this.components);
      this.ShowWindowCheckBox = new System.Windows.Forms.CheckBox();
      this.CloseButton = new StateImageButton();
      this.AxisDescriptionPictureBox = new System.Windows.Forms.PictureBox();
      this.AxisDescriptionLabel = new System.Windows.Forms.Label();
      this.RemainTimeLabel = new System.Windows.Forms.Label();
      this.TitleLabel = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this.AxisDescriptionPictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // AutoCloseTimer
      // 
      this.AutoCloseTimer.Interval = 1000;
      this.AutoCloseTimer.Tick += new System.EventHandler(this.AutoCloseTimer_Tick);
      // 
      // ShowWindowCheckBox
      // 
      resources.ApplyResources(this.ShowWindowCheckBox, "ShowWindowCheckBox");
      this.ShowWindowCheckBox.BackColor = System.Drawing.Color.Transparent;
      this.ShowWindowCheckBox.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(87)))), ((int)(((byte)(109)))), ((int)(((byte)(125)))));
      this.ShowWindowCheckBox.Name = "ShowWindowCheckBox";
      this.ShowWindowCheckBox.UseVisualStyleBackColor = false;
      this.ShowWindowCheckBox.CheckedChanged += new System.EventHandler(this.ShowWindowCheckBox_CheckedChanged);
      // 
      // CloseButton
      // 
      this.CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources(this.CloseButton, "CloseButton");
      this.CloseButton.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("CloseButton.MouseOnImage")));
      this.CloseButton.Name = "CloseButton";
      this.CloseButton.NormalImage = ((System.Drawing.Image)(resources.GetObject("CloseButton.NormalImage")));
      this.CloseButton.PushImage = ((System.Drawing.Image)(resources.GetObject("CloseButton.PushImage")));
      this.CloseButton.UseVisualStyleBackColor = true;
      this.CloseButton.Click += new System.EventHandler(this.CloseButton_Click);
      // 
      // AxisDescriptionPictureBox
      // 
      this.AxisDescriptionPictureBox.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.AxisDescriptionPictureBox, "AxisDescriptionPictureBox");
      this.AxisDescriptionPictureBox.Name = "AxisDescriptionPictureBox";
      this.AxisDescriptionPictureBox.TabStop = false;
      // 
      // AxisDescriptionLabel
      // 
      this.AxisDescriptionLabel.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.AxisDescriptionLabel, "AxisDescriptionLabel");
      this.AxisDescriptionLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
      this.AxisDescriptionLabel.Name = "AxisDescriptionLabel";
      // 
      // RemainTimeLabel
      // 
      resources.ApplyResources(this.RemainTimeLabel, "RemainTimeLabel");
      this.RemainTimeLabel.Name = "RemainTimeLabel";
      // 
      // TitleLabel
      // 
      this.TitleLabel.BackColor = System.Drawing.Color.Transparent;
      resources.ApplyResources(this.TitleLabel, "TitleLabel");
      this.TitleLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(192)))));
      this.TitleLabel.Name = "TitleLabel";
      // 
      // AxisDescriptionWindow
      // 
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      resources.ApplyResources(this, "$this");
      this.CancelButton = this.CloseButton;
      this.ControlBox = false;
      this.Controls.Add(this.TitleLabel);
      this.Controls.Add(this.RemainTimeLabel);
      this.Controls.Add(this.AxisDescriptionLabel);
      this.Controls.Add(this.AxisDescriptionPictureBox);
      this.Controls.Add(this.CloseButton);
      this.Controls.Add(this.ShowWindowCheckBox);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
      this.Name = "AxisDescriptionWindow";
      this.ShowIcon = false;
      this.ShowInTaskbar = false;
      ((System.ComponentModel.ISupportInitialize)(this.AxisDescriptionPictureBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
  }
}

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {
  using System;
  using Com.Pelvitia.PC.MediaSurfing.CommonControls;
  using Com.Pelvitia.PC.MediaSurfing2.Core;

  public partial class AxisDescriptionWindow : System.Windows.Forms.Form {
    public AxisDescriptionWindow() {
      bool createSuccessful = false;
      try {
        InitializeComponent();
        if(!this.DesignMode) {
          this.InitializeSkin();
        }
        createSuccessful = true;
      }
      finally {
        if(!createSuccessful) {
          base.Dispose(true);
        }
      }
    }

    public System.Drawing.Image DescriptionImage {
      get { return this.AxisDescriptionPictureBox.Image; }
      set { this.AxisDescriptionPictureBox.Image = value; }
    }

    public string DescriptionText {
      get { return this.AxisDescriptionLabel.Text; }
      set { this.AxisDescriptionLabel.Text = value; }
    }

    protected override void OnLoad(System.EventArgs e) {
      using(CommonControlsResources resources = new CommonControlsResources()) {
        this.m_remainTimeFormat = resources.GetString("AxisDescriptionWindow.RemainTimeFormat");
        int remainSec = AxisDescriptionWindowSettings.Instance.AutoCloseTime / 1000;
        this.m_remainTime = remainSec;
        this.RemainTimeLabel.Text = string.Format(
                                        System.Globalization.CultureInfo.CurrentUICulture,
                                        this.m_remainTimeFormat,
                                        remainSec);
        base.OnLoad(e);
      }
    }

    protected override void OnShown(EventArgs e) {
      this.AutoCloseTimer.Enabled = true;
      base.OnShown(e);
    }

    protected override void OnFormClosing(System.Windows.Forms.FormClosingEventArgs e) {
      if(!this.m_closing) {
        this.m_closing = true;
        if(this.AutoCloseTimer != null) {
          this.AutoCloseTimer.Enabled = false;
          IDisposable timer = this.AutoCloseTimer;
          if(timer != null) {
            timer.Dispose();
          }
          this.AutoCloseTimer = null;
        }
      }
      if(!e.Cancel) {
        this.UninitializeSkin();
      }
      base.OnFormClosing(e);
    }

    private void AutoCloseTimer_Tick(object sender, System.EventArgs e) {
      if(!this.m_closing) {
        int remainSec = --this.m_remainTime;
        if(0 <= remainSec) {
          this.RemainTimeLabel.Text = string.Format(
                                        System.Globalization.CultureInfo.CurrentUICulture,
                                        this.m_remainTimeFormat,
                                        remainSec);
        }
        if(this.m_remainTime <= 0) {
          this.Close();
        }
      }
    }

    private void CloseButton_Click(object sender, System.EventArgs e) {
      if(!this.m_closing) {
        this.Close();
      }
    }

    private void ShowWindowCheckBox_CheckedChanged(object sender, System.EventArgs e) {
      if(!this.m_closing) {
        AxisDescriptionWindowSettings.Instance.ShowAxisDescriptionWindow = (this.ShowWindowCheckBox.Checked != true);
        AxisDescriptionWindowSettings.Instance.Save();
      }
    }
  }
}

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {
  using System;
  using Com.Pelvitia.PC.MediaSurfing2.Core;

  public partial class AxisDescriptionWindow : System.Windows.Forms.Form {
    private bool m_closing;
    private string m_remainTimeFormat;
    private int m_remainTime;

    private void InitializeSkin() {
      SkinManager.Instance.SelectedSkinChanged += this.SkinManager_SelectedSkinChanged;
      this.SetSkin(SkinManager.Instance.SelectedSkin);
    }

    private void SetSkin(SkinInfo skinInfo) {
      SkinResourceManager resources = new SkinResourceManager(typeof(AxisDescriptionWindow), skinInfo.SkinAssembly);
      this.SuspendLayout();
      resources.ApplyResources(this.ShowWindowCheckBox, "ShowWindowCheckBox");
      resources.ApplyResources(this.CloseButton, "CloseButton");
      resources.ApplyResources(this.AxisDescriptionPictureBox, "AxisDescriptionPictureBox");
      resources.ApplyResources(this.AxisDescriptionLabel, "AxisDescriptionLabel");
      resources.ApplyResources(this.RemainTimeLabel, "RemainTimeLabel");
      resources.ApplyResources(this.TitleLabel, "TitleLabel");
      resources.ApplyResources(this, "$this");
      this.ResumeLayout(false); 
    }

    private void SkinManager_SelectedSkinChanged(object sender, EventArgs e) {
      this.SetSkin(SkinManager.Instance.SelectedSkin);
      this.Invalidate();
      this.Update();
    }

    private void UninitializeSkin() {
      SkinManager.Instance.SelectedSkinChanged -= this.SkinManager_SelectedSkinChanged;
    }

    protected override void Dispose(bool disposing) {
      if(disposing) {
        try {
          this.dispose_components();
        }
        finally {
          base.Dispose(disposing);
        }
        return;
      }

      base.Dispose(disposing);
    }
  }
}
