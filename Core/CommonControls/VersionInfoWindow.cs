/*
 * A borderless about dialog whose labels, module grid and module text box are all bound through
 * one BindingSource to a VersionInfo. The constructor builds the controls from the designer
 * resources, then swaps the binding source's type placeholder for a live VersionInfo instance.
 * Outside design mode it then reapplies layout from the selected skin's assembly. The module list
 * button only flips the frame panel's visibility, and disposal releases the components container
 * before the base form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	/// <summary>
	/// About dialog showing version details, with a module list panel the user can show or hide.
	/// </summary>
	public class VersionInfoWindow : Form
	{
		private Label ProductVersionLabel;

		private Label CopyrightLabel;

		private DataGridView ModuleListDataGridView;

		private BindingSource VersionInfoBindingSource;

		private DataGridViewTextBoxColumn moduleNameDataGridViewTextBoxColumn;

		private DataGridViewTextBoxColumn originalFilenameDataGridViewTextBoxColumn;

		private DataGridViewTextBoxColumn fileVersionDataGridViewTextBoxColumn;

		private DataGridViewTextBoxColumn fileDescriptionDataGridViewTextBoxColumn;

		private Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton CloseButton;

		private TextBox ModuleListTextBox;

		private Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton ShowModuleListButton;

		private Panel ModuleListFramePanel;

		private ToolTip toolTip1;

		private System.ComponentModel.IContainer components;

		public VersionInfoWindow()
		{
			// Stays false if any step throws, so the finally block disposes the half-built form.
			bool created = false;
			try
			{
				InitializeComponent();
				// Must follow InitializeComponent, since it writes to the binding source and
				// tooltip that InitializeComponent creates; run first, it would dereference null
				// fields.
				BindVersionInfo(new VersionInfo());
				// In the designer the skin manager is not consulted; the form keeps its designer
				// resources.
				if (base.DesignMode)
				{
					created = true;
					return;
				}
				// Runs after binding, so the skin only changes layout and appearance, not the
				// bound values.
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

		private void ReleaseResources()
		{
			// The binding source and tooltip were created with this container, so disposing it
			// releases both; child controls are left to the base form's disposal.
			System.ComponentModel.IContainer container = components;
			if (container != null)
			{
				container.Dispose();
			}
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(VersionInfoWindow));
			ProductVersionLabel = new System.Windows.Forms.Label();
			VersionInfoBindingSource = new System.Windows.Forms.BindingSource(components);
			CopyrightLabel = new System.Windows.Forms.Label();
			ModuleListDataGridView = new System.Windows.Forms.DataGridView();
			originalFilenameDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			fileVersionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			fileDescriptionDataGridViewTextBoxColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			CloseButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
			ModuleListTextBox = new System.Windows.Forms.TextBox();
			ShowModuleListButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
			ModuleListFramePanel = new System.Windows.Forms.Panel();
			toolTip1 = new System.Windows.Forms.ToolTip(components);
			((System.ComponentModel.ISupportInitialize)VersionInfoBindingSource).BeginInit();
			((System.ComponentModel.ISupportInitialize)ModuleListDataGridView).BeginInit();
			ModuleListFramePanel.SuspendLayout();
			SuspendLayout();
			componentResourceManager.ApplyResources(ProductVersionLabel, "ProductVersionLabel");
			ProductVersionLabel.BackColor = System.Drawing.Color.Transparent;
			ProductVersionLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", VersionInfoBindingSource, "ApplicationName", true));
			ProductVersionLabel.ForeColor = System.Drawing.Color.FromArgb(99, 161, 210);
			ProductVersionLabel.Name = "ProductVersionLabel";
			VersionInfoBindingSource.DataSource = typeof(VersionInfo);
			componentResourceManager.ApplyResources(CopyrightLabel, "CopyrightLabel");
			CopyrightLabel.BackColor = System.Drawing.Color.Transparent;
			CopyrightLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", VersionInfoBindingSource, "CopyrightText", true));
			CopyrightLabel.ForeColor = System.Drawing.Color.FromArgb(99, 161, 210);
			CopyrightLabel.Name = "CopyrightLabel";
			ModuleListDataGridView.AutoGenerateColumns = false;
			ModuleListDataGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			ModuleListDataGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[3]
			{
				originalFilenameDataGridViewTextBoxColumn,
				fileVersionDataGridViewTextBoxColumn,
				fileDescriptionDataGridViewTextBoxColumn
			});
			ModuleListDataGridView.DataMember = "ModuleList";
			ModuleListDataGridView.DataSource = VersionInfoBindingSource;
			componentResourceManager.ApplyResources(ModuleListDataGridView, "ModuleListDataGridView");
			ModuleListDataGridView.Name = "ModuleListDataGridView";
			ModuleListDataGridView.RowHeadersVisible = false;
			ModuleListDataGridView.RowTemplate.Height = 21;
			originalFilenameDataGridViewTextBoxColumn.DataPropertyName = "OriginalFilename";
			componentResourceManager.ApplyResources(originalFilenameDataGridViewTextBoxColumn, "originalFilenameDataGridViewTextBoxColumn");
			originalFilenameDataGridViewTextBoxColumn.Name = "originalFilenameDataGridViewTextBoxColumn";
			((System.Windows.Forms.DataGridViewColumn)originalFilenameDataGridViewTextBoxColumn).ReadOnly = true;
			fileVersionDataGridViewTextBoxColumn.DataPropertyName = "FileVersion";
			componentResourceManager.ApplyResources(fileVersionDataGridViewTextBoxColumn, "fileVersionDataGridViewTextBoxColumn");
			fileVersionDataGridViewTextBoxColumn.Name = "fileVersionDataGridViewTextBoxColumn";
			((System.Windows.Forms.DataGridViewColumn)fileVersionDataGridViewTextBoxColumn).ReadOnly = true;
			fileDescriptionDataGridViewTextBoxColumn.DataPropertyName = "FileDescription";
			componentResourceManager.ApplyResources(fileDescriptionDataGridViewTextBoxColumn, "fileDescriptionDataGridViewTextBoxColumn");
			fileDescriptionDataGridViewTextBoxColumn.Name = "fileDescriptionDataGridViewTextBoxColumn";
			((System.Windows.Forms.DataGridViewColumn)fileDescriptionDataGridViewTextBoxColumn).ReadOnly = true;
			componentResourceManager.ApplyResources(CloseButton, "CloseButton");
			CloseButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			CloseButton.MouseOnImage = (System.Drawing.Image)componentResourceManager.GetObject("CloseButton.MouseOnImage");
			CloseButton.Name = "CloseButton";
			CloseButton.NormalImage = (System.Drawing.Image)componentResourceManager.GetObject("CloseButton.NormalImage");
			CloseButton.PushImage = (System.Drawing.Image)componentResourceManager.GetObject("CloseButton.PushImage");
			toolTip1.SetToolTip(CloseButton, componentResourceManager.GetString("CloseButton.ToolTip"));
			CloseButton.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(ModuleListTextBox, "ModuleListTextBox");
			ModuleListTextBox.BackColor = System.Drawing.Color.FromArgb(0, 43, 76);
			ModuleListTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			ModuleListTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", VersionInfoBindingSource, "ModuleListString", true));
			ModuleListTextBox.ForeColor = System.Drawing.Color.FromArgb(108, 161, 203);
			ModuleListTextBox.Name = "ModuleListTextBox";
			ModuleListTextBox.ReadOnly = true;
			componentResourceManager.ApplyResources(ShowModuleListButton, "ShowModuleListButton");
			ShowModuleListButton.MouseOnImage = (System.Drawing.Image)componentResourceManager.GetObject("ShowModuleListButton.MouseOnImage");
			ShowModuleListButton.Name = "ShowModuleListButton";
			ShowModuleListButton.NormalImage = (System.Drawing.Image)componentResourceManager.GetObject("ShowModuleListButton.NormalImage");
			ShowModuleListButton.PushImage = (System.Drawing.Image)componentResourceManager.GetObject("ShowModuleListButton.PushImage");
			toolTip1.SetToolTip(ShowModuleListButton, componentResourceManager.GetString("ShowModuleListButton.ToolTip"));
			ShowModuleListButton.UseVisualStyleBackColor = true;
			ShowModuleListButton.Click += new System.EventHandler(ShowModuleListButton_Click);
			componentResourceManager.ApplyResources(ModuleListFramePanel, "ModuleListFramePanel");
			ModuleListFramePanel.BackColor = System.Drawing.Color.FromArgb(108, 161, 203);
			ModuleListFramePanel.Controls.Add(ModuleListTextBox);
			ModuleListFramePanel.Name = "ModuleListFramePanel";
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			componentResourceManager.ApplyResources(this, "$this");
			CancelButton = CloseButton;
			ControlBox = false;
			Controls.Add(ModuleListFramePanel);
			Controls.Add(ShowModuleListButton);
			Controls.Add(CloseButton);
			Controls.Add(CopyrightLabel);
			Controls.Add(ProductVersionLabel);
			Controls.Add(ModuleListDataGridView);
			ForeColor = System.Drawing.Color.White;
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			Name = "VersionInfoWindow";
			ShowIcon = false;
			ShowInTaskbar = false;
			((System.ComponentModel.ISupportInitialize)VersionInfoBindingSource).EndInit();
			((System.ComponentModel.ISupportInitialize)ModuleListDataGridView).EndInit();
			ModuleListFramePanel.ResumeLayout(false);
			ModuleListFramePanel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		private void BindVersionInfo(VersionInfo versionInfo)
		{
			// InitializeComponent set the data source to the VersionInfo type so bindings could be
			// declared; assigning an instance here makes the labels, the "ModuleList" grid rows
			// and the module text box show real values.
			VersionInfoBindingSource.DataSource = versionInfo;
			// Tooltips on the image buttons appear even while the borderless dialog is not active.
			toolTip1.ShowAlways = true;
		}

		/// <summary>
		/// Each click flips the module list panel between visible and hidden; the starting state
		/// comes from the resources.
		/// </summary>
		private void ShowModuleListButton_Click(object sender, System.EventArgs e)
		{
			ModuleListFramePanel.Visible = !ModuleListFramePanel.Visible;
		}

		private void InitializeSkin()
		{
			SetSkin(SkinManager.Instance.SelectedSkin);
		}

		/// <summary>
		/// Reapplies layout from the skin assembly under the designer resource keys, including grid
		/// column headers.
		/// </summary>
		private void SetSkin(SkinInfo skinInfo)
		{
			SkinResourceManager skinResourceManager = new SkinResourceManager(typeof(VersionInfoWindow), skinInfo.SkinAssembly);
			// Layout is suspended so the many resource-driven size and position changes are not
			// laid out one by one; ResumeLayout(false) resumes without forcing an immediate layout
			// pass.
			SuspendLayout();
			skinResourceManager.ApplyResources(ProductVersionLabel, "ProductVersionLabel");
			skinResourceManager.ApplyResources(CopyrightLabel, "CopyrightLabel");
			skinResourceManager.ApplyResources(ModuleListDataGridView, "ModuleListDataGridView");
			skinResourceManager.ApplyResources(originalFilenameDataGridViewTextBoxColumn, "originalFilenameDataGridViewTextBoxColumn");
			skinResourceManager.ApplyResources(fileVersionDataGridViewTextBoxColumn, "fileVersionDataGridViewTextBoxColumn");
			skinResourceManager.ApplyResources(fileDescriptionDataGridViewTextBoxColumn, "fileDescriptionDataGridViewTextBoxColumn");
			skinResourceManager.ApplyResources(CloseButton, "CloseButton");
			skinResourceManager.ApplyResources(ModuleListTextBox, "ModuleListTextBox");
			skinResourceManager.ApplyResources(ShowModuleListButton, "ShowModuleListButton");
			skinResourceManager.ApplyResources(ModuleListFramePanel, "ModuleListFramePanel");
			skinResourceManager.ApplyResources(this, "$this");
			ResumeLayout(false);
		}

		/// <summary>
		/// On the disposing path base disposal still runs even if releasing resources throws.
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
			// On the finalizer path ReleaseResources is skipped, so the components container is
			// not touched.
			base.Dispose(false);
		}
	}
}
