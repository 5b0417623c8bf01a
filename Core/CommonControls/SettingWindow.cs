/*
 * A dialog that gathers the settings pages of every installed service into tabs, with a common
 * settings page first. The tabs are built when the form loads. OK first has every manager verify
 * its input and saves nothing if any refuses. It then saves the common page and each manager,
 * raises SettingsChanged and sets DialogResult to OK. Cancel tells every manager to cancel. When
 * no service offers a page, the common page sits directly on the form instead of the tab control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	/// <summary>
	/// SettingWindow の概要の説明です。
	/// </summary>
	public class SettingWindow : SubWindowBase
	{
		private System.Windows.Forms.TabControl SettingTabControl;
		private System.Windows.Forms.Button AcceptButton;
		private System.Windows.Forms.Button CancelBtn;
		private System.ComponentModel.Container components = null;

		private CommonSettingPage m_commonSettingPage;
		/// <summary>
		/// Managers of every installed service that supplies one, filled in OnLoad; OK verifies and
		/// saves them, and Cancel cancels them.
		/// </summary>
		private List<SettingControlManagerBase> m_settingManagerList;

		public SettingWindow() : base()
		{
			try
			{
				InitializeComponent();
			}
			catch
			{
				base.Dispose( true );
				throw;
			}
		}


		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		private void DisposeComponents()
		{
			if( components != null )
			{
				components.Dispose();
			}
		}

		#region コンポーネント デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingWindow));
			this.SettingTabControl = new System.Windows.Forms.TabControl();
			this.AcceptButton = new System.Windows.Forms.Button();
			this.CancelBtn = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// TitlePanel
			// 
			this.TitlePanel.Size = new System.Drawing.Size( 302, 22 );
			// 
			// SettingTabControl
			// 
			this.SettingTabControl.Anchor = ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) 
				| System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right );
			this.SettingTabControl.Location = new System.Drawing.Point( 8, 30 );
			this.SettingTabControl.Name = "SettingTabControl";
			this.SettingTabControl.SelectedIndex = 0;
			this.SettingTabControl.Size = new System.Drawing.Size( 611, 360 );
			this.SettingTabControl.TabIndex = 1;
			// 
			// AcceptButton
			// 
			this.AcceptButton.Anchor = ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right );
			this.AcceptButton.Location = new System.Drawing.Point( 465, 396 );
			this.AcceptButton.Name = "AcceptButton";
			this.AcceptButton.Size = new System.Drawing.Size( 75, 23 );
			this.AcceptButton.TabIndex = 2;
			this.AcceptButton.Text = "OK";
			this.AcceptButton.UseVisualStyleBackColor = true;
			this.AcceptButton.Click += new System.EventHandler( this.AcceptButton_Click );
			// 
			// CancelBtn
			// 
			this.CancelBtn.Anchor = ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right );
			this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.CancelBtn.Location = new System.Drawing.Point( 544, 396 );
			this.CancelBtn.Name = "CancelBtn";
			this.CancelBtn.Size = new System.Drawing.Size( 75, 23 );
			this.CancelBtn.TabIndex = 3;
			this.CancelBtn.Text = "キャンセル";
			this.CancelBtn.UseVisualStyleBackColor = true;
			this.CancelBtn.Click += new System.EventHandler( this.CancelButton_Click );
			// 
			// SettingWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.CancelBtn;
			this.ClientSize = new System.Drawing.Size( 627, 424 );
			this.ControlBox = true;
			this.Controls.Add( this.CancelBtn );
			this.Controls.Add( this.AcceptButton );
			this.Controls.Add( this.SettingTabControl );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.IconImage = ((System.Drawing.Image)(resources.GetObject("$this.IconImage")));
			this.Name = "SettingWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "設定";
			this.Controls.SetChildIndex( this.TitlePanel, 0 );
			this.Controls.SetChildIndex( this.SettingTabControl, 0 );
			this.Controls.SetChildIndex( this.AcceptButton, 0 );
			this.Controls.SetChildIndex( this.CancelBtn, 0 );
			this.ResumeLayout( false );

		}
		#endregion

		public event System.EventHandler SettingsChanged;

		#region プロテクトメソッド(呼び出しはサブクラスから)
		protected void OnSettingsChanged( EventArgs e )
		{
			if ( SettingsChanged != null )
				SettingsChanged( this, e );
		}
		#endregion

		#region 基底クラスのメソッドのオーバーライド
            protected override void OnLoad( EventArgs e )
            {
                base.OnLoad( e );

                // These are created here and not in the constructor, so the OK and Cancel handlers
                // rely on the form having loaded.
                m_commonSettingPage = new CommonSettingPage();
                m_settingManagerList = new List<SettingControlManagerBase>();

                List<TabPage> tabList = new List<TabPage>();
                TabPage activeTabPage = null;

                foreach( ServiceBase service in ServiceManager.Services.Items )
                {
                    if( !service.Installed )
                    {
                        continue;
                    }

                    SettingControlManagerBase settingControlManager = service.SettingControlManager;
                    if( settingControlManager == null )
                    {
                        continue;
                    }
                    // A manager is recorded even if its ControlList is empty, so it still takes
                    // part in verify, save and cancel.
                    m_settingManagerList.Add( settingControlManager );

                    foreach( ISettingControl settingControl in settingControlManager.ControlList )
                    {
                        TabPage tabPage = new TabPage();
                        tabPage.Text = settingControl.DisplayName;
                        tabPage.Controls.Add( settingControl.Control );
                        tabPage.Tag = settingControl;

                        // Preselects the active page of the currently selected service; if more
                        // than one page matches, the last one wins.
                        if ( service.Equals( ServiceManager.Services.SelectedItem ) && settingControl.Equals( settingControlManager.ActiveSettingControl ) )
                        {
                            activeTabPage = tabPage;
                        }

                        tabList.Add( tabPage );
                    }
                }

                if ( tabList.Count > 0)
                {
                    // The common page is added before the service tabs, so it is always the first
                    // tab.
                    TabPage tabPage = new TabPage();
                    tabPage.Controls.Add( m_commonSettingPage );
                    tabPage.Text = m_commonSettingPage.DisplayName;
                    tabPage.Tag = m_commonSettingPage;
                    this.SettingTabControl.TabPages.Add( tabPage );

                    if ( activeTabPage == null )
                    {
                        // Falls back to the common tab when no service page matched.
                        activeTabPage = tabPage;
                    }

                    foreach( TabPage commonTabPage in tabList )
                    {
                        this.SettingTabControl.TabPages.Add( commonTabPage );
                    }

                    SettingTabControl.SelectedTab = activeTabPage;

                    // A page that scales with a font other than its designer's may come out larger
                    // than its tab; the window grows so the largest page fits.
                    Size grow = Size.Empty;
                    foreach ( TabPage page in SettingTabControl.TabPages )
                    {
                        // Each page holds exactly the one control added above, so index 0 is that
                        // page's content.
                        Control control = page.Controls[0];
                        grow.Width = Math.Max( grow.Width, control.Right - page.ClientSize.Width );
                        grow.Height = Math.Max( grow.Height, control.Bottom - page.ClientSize.Height );
                    }
                    // If a page's client area is 603x334 and its control ends at Right 650 and
                    // Bottom 300, grow becomes 47x0 and the window widens by 47. Starting from
                    // Size.Empty, the window never shrinks.
                    this.ClientSize += grow;
                }
                else	// 設定するものがない場合、共通設定を設定ウィンドウに直接置く
                {
                    // The tab control is hidden and the common page takes its place at the same
                    // location.
                    m_commonSettingPage.Location = this.SettingTabControl.Location;
                    this.SettingTabControl.Visible = false;
                    this.Controls.Add(m_commonSettingPage);
                }
            }
		#endregion

		#region アプリケーション イベント ハンドラ
        private void AcceptButton_Click(object sender, System.EventArgs e)
        {
            foreach( SettingControlManagerBase settingManager in m_settingManagerList )
            {
                // Every manager is checked before anything is saved, so a refusal leaves all
                // settings unsaved and the window open.
                if ( !settingManager.VerifyInputData() )
                {
                    return;
                }
            }

            this.Cursor = Cursors.WaitCursor;

            this.m_commonSettingPage.Save();
            foreach( SettingControlManagerBase settingManager in m_settingManagerList )
            {
                settingManager.Save();
            }

            this.Cursor = Cursors.Default;

            OnSettingsChanged( EventArgs.Empty );

            // Setting DialogResult closes the window when it is shown as a modal dialog.
            DialogResult = DialogResult.OK;
        }

		private void CancelButton_Click(object sender, System.EventArgs e)
		{
			foreach( SettingControlManagerBase settingManager in m_settingManagerList )
			{
				// CancelBtn is also the form's CancelButton, so closing with Escape reaches this
				// handler too.
				settingManager.Cancel();
			}

			DialogResult = DialogResult.Cancel;
		}

		#endregion


		#region 後処理
			protected override void Dispose( bool disposing )
			{
				try
				{
					if( disposing )
					{
                    DisposeComponents();
					}

				}
				finally
				{
					base.Dispose( disposing );
				}
			}
		#endregion
	}
}
