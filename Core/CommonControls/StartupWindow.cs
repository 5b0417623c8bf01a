using System;
using System.Drawing;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	public class StartupWindow : SubWindowBase
	{
		private StateImageButton CancelButton;

		private Label ProductVersionLabel;

		private Label CopyrightLabel;

		private BindingSource VersionInfoBindingSource;

		private PictureBox ProgressPictureBox;

		private ImageList ProgressImageList;

		private System.ComponentModel.IContainer components;

		private int m_imageNum;

		private Timer myTimer;

		private static readonly int animationInterval = 500;

		public StartupWindow()
		{
			// The finally block disposes the half-built form only when an exception escapes before
			// this is set true.
			bool created = false;
			try
			{
				InitializeComponent();
				BindVersionInfo(new VersionInfo());
				if (base.DesignMode)
				{
					created = true;
					return;
				}
				InitializeSkin();
				created = true;
			}
			finally
			{
				if (!created)
				{
					base.Dispose(true);
				}
			}
		}

		/// <summary>
		/// This hides the base Show with new, so calling Show through a base-class reference skips
		/// starting the animation timer.
		/// </summary>
		public new void Show()
		{
			base.Show();
			myTimer.Start();
		}

		private void ReleaseResources()
		{
			System.ComponentModel.IContainer container = components;
			if (container != null)
			{
				container.Dispose();
			}
			// The timer is not registered in components, so it has to be stopped separately here.
			Timer timer = myTimer;
			if (timer != null && timer.Enabled)
			{
				myTimer.Stop();
			}
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(StartupWindow));
			CancelButton = new StateImageButton();
			ProductVersionLabel = new System.Windows.Forms.Label();
			VersionInfoBindingSource = new System.Windows.Forms.BindingSource(components);
			CopyrightLabel = new System.Windows.Forms.Label();
			ProgressPictureBox = new System.Windows.Forms.PictureBox();
			ProgressImageList = new System.Windows.Forms.ImageList(components);
			((System.ComponentModel.ISupportInitialize)VersionInfoBindingSource).BeginInit();
			((System.ComponentModel.ISupportInitialize)ProgressPictureBox).BeginInit();
			SuspendLayout();
			componentResourceManager.ApplyResources(TitlePanel, "TitlePanel");
			CancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			componentResourceManager.ApplyResources(CancelButton, "CancelButton");
			CancelButton.MouseOnImage = (System.Drawing.Image)componentResourceManager.GetObject("CancelButton.MouseOnImage");
			CancelButton.Name = "CancelButton";
			CancelButton.NormalImage = (System.Drawing.Image)componentResourceManager.GetObject("CancelButton.NormalImage");
			CancelButton.PushImage = (System.Drawing.Image)componentResourceManager.GetObject("CancelButton.PushImage");
			CancelButton.UseVisualStyleBackColor = true;
			CancelButton.Click += new System.EventHandler(CancelButton_Click);
			CancelButton.KeyDown += new System.Windows.Forms.KeyEventHandler(CancelButton_KeyDown);
			ProductVersionLabel.BackColor = System.Drawing.Color.Transparent;
			ProductVersionLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", VersionInfoBindingSource, "ApplicationName", true));
			ProductVersionLabel.ForeColor = System.Drawing.Color.FromArgb(57, 87, 113);
			componentResourceManager.ApplyResources(ProductVersionLabel, "ProductVersionLabel");
			ProductVersionLabel.Name = "ProductVersionLabel";
			VersionInfoBindingSource.DataSource = typeof(VersionInfo);
			CopyrightLabel.BackColor = System.Drawing.Color.Transparent;
			CopyrightLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", VersionInfoBindingSource, "CopyrightText", true));
			CopyrightLabel.ForeColor = System.Drawing.Color.FromArgb(57, 87, 113);
			componentResourceManager.ApplyResources(CopyrightLabel, "CopyrightLabel");
			CopyrightLabel.Name = "CopyrightLabel";
			componentResourceManager.ApplyResources(ProgressPictureBox, "ProgressPictureBox");
			ProgressPictureBox.Name = "ProgressPictureBox";
			ProgressPictureBox.TabStop = false;
			ProgressImageList.ImageStream = (System.Windows.Forms.ImageListStreamer)componentResourceManager.GetObject("ProgressImageList.ImageStream");
			ProgressImageList.TransparentColor = System.Drawing.Color.Transparent;
			ProgressImageList.Images.SetKeyName(0, "splash_loading00.bmp");
			ProgressImageList.Images.SetKeyName(1, "splash_loading01.bmp");
			ProgressImageList.Images.SetKeyName(2, "splash_loading02.bmp");
			ProgressImageList.Images.SetKeyName(3, "splash_loading03.bmp");
			ImageList progressImageList = ProgressImageList;
			string key = "splash_loading04.bmp";
			int index = 4;
			progressImageList.Images.SetKeyName(index, key);
			ProgressImageList.Images.SetKeyName(5, "splash_loading05.bmp");
			ProgressImageList.Images.SetKeyName(6, "splash_loading06.bmp");
			ProgressImageList.Images.SetKeyName(7, "splash_loading07.bmp");
			ProgressImageList.Images.SetKeyName(8, "splash_loading08.bmp");
			componentResourceManager.ApplyResources(this, "$this");
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(ProgressPictureBox);
			Controls.Add(CopyrightLabel);
			Controls.Add(ProductVersionLabel);
			Controls.Add(CancelButton);
			Name = "StartupWindow";
			ShowInTaskbar = false;
			Controls.SetChildIndex(CancelButton, 0);
			Controls.SetChildIndex(ProductVersionLabel, 0);
			Controls.SetChildIndex(CopyrightLabel, 0);
			Controls.SetChildIndex(ProgressPictureBox, 0);
			Controls.SetChildIndex(TitlePanel, 0);
			((System.ComponentModel.ISupportInitialize)VersionInfoBindingSource).EndInit();
			((System.ComponentModel.ISupportInitialize)ProgressPictureBox).EndInit();
			ResumeLayout(false);
		}

		private void BindVersionInfo(VersionInfo versionInfo)
		{
			VersionInfoBindingSource.DataSource = versionInfo;
			m_imageNum = 0;
			myTimer = new Timer();
			myTimer.Tick += new System.EventHandler(TimerEventProcessor);
			myTimer.Interval = animationInterval;
		}

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void CancelButton_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (e.KeyCode == System.Windows.Forms.Keys.Escape)
			{
				Close();
			}
		}

		/// <summary>
		/// Each tick shows the current frame and then advances the index. After frame 8 the index
		/// becomes 9, which resets it to 0, matching the nine keyed images.
		/// </summary>
		private void TimerEventProcessor(object myObject, System.EventArgs myEventArgs)
		{
			ProgressPictureBox.Image = ProgressImageList.Images[m_imageNum];
			m_imageNum++;
			if (m_imageNum > 8)
			{
				m_imageNum = 0;
			}
		}

		private void InitializeSkin()
		{
			SetSkin(SkinManager.Instance.SelectedSkin);
		}

		/// <summary>
		/// Reapplies layout resources from the skin assembly over the defaults while layout is
		/// suspended.
		/// </summary>
		private void SetSkin(SkinInfo skinInfo)
		{
			SkinResourceManager skinResourceManager = new SkinResourceManager(typeof(StartupWindow), skinInfo.SkinAssembly);
			SuspendLayout();
			skinResourceManager.ApplyResources(TitlePanel, "TitlePanel");
			skinResourceManager.ApplyResources(CancelButton, "CancelButton");
			skinResourceManager.ApplyResources(ProductVersionLabel, "ProductVersionLabel");
			skinResourceManager.ApplyResources(CopyrightLabel, "CopyrightLabel");
			skinResourceManager.ApplyResources(ProgressPictureBox, "ProgressPictureBox");
			skinResourceManager.ApplyResources(this, "$this");
			ResumeLayout(false);
		}

		/// <summary>
		/// The finally block ensures base disposal runs even if ReleaseResources throws.
		/// </summary>
		protected override void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
		{
			if (disposing)
			{
				try
				{
					ReleaseResources();
				}
				finally
				{
					base.Dispose(true);
				}
				return;
			}
			base.Dispose(false);
		}
	}
}
