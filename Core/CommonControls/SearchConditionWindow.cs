/*
 * A dialog that hosts a service's search condition editor inside a group box headed by a filter
 * checkbox. The checkbox enables the editor and Clear button, and OK or Apply write its state to
 * the condition's Active flag before saving. OK verifies, saves, raises ConditionChanged and
 * closes. Apply does the same without closing, Clear loads the condition's defaults, and Cancel
 * closes without saving. The stored condition is loaded when the form loads, after the editor was
 * added in the constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	/// <summary>
	/// SearchConditionWindow の概要の説明です。
	/// </summary>
	public class SearchConditionWindow : SubWindowBase
	{
		private System.Windows.Forms.GroupBox ReleaseGroupBox;
		private System.Windows.Forms.CheckBox ReleaseCheckBox;
		private System.Windows.Forms.Button ClearButton;
		private System.Windows.Forms.Button SearchButton;
		private System.Windows.Forms.Button ExecButton;
		private System.Windows.Forms.Button CancelButton;
		private System.ComponentModel.Container components = null;

		private ISearchConditionViewItem m_searchConditionViewItem = null;

		public SearchConditionWindow( ServiceBase service ) : base()
		{
			try
			{
				if( service == null )
				{
					throw new ArgumentNullException("service");
				}
				// The service's SearchConditionViewItem must be non-null here; a null ViewItem is
				// reported as an ArgumentNullException naming "service".
				Control searchConditionControl = service.SearchConditionViewItem.ViewItem;
				if( searchConditionControl == null )
				{
					throw new ArgumentNullException("service");
				}

				InitializeComponent();

				AddSearchConditionControl( searchConditionControl );
			}
			catch
			{
				base.Dispose( true );
				throw;
			}
		}

		private SearchConditionWindow() : base()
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

		public event System.EventHandler ConditionChanged;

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
		#region プロテクトメソッド(呼び出しはサブクラスから)
		protected void OnConditionChanged( EventArgs e )
		{
			if ( ConditionChanged != null )
				ConditionChanged( this, e );
		}
		#endregion

		#region コンポーネント デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SearchConditionWindow));
			this.SearchButton = new System.Windows.Forms.Button();
			this.ExecButton = new System.Windows.Forms.Button();
			this.CancelButton = new System.Windows.Forms.Button();
			this.ClearButton = new System.Windows.Forms.Button();
			this.ReleaseGroupBox = new System.Windows.Forms.GroupBox();
			this.ReleaseCheckBox = new System.Windows.Forms.CheckBox();
			this.ReleaseGroupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// TitlePanel
			// 
			this.TitlePanel.Size = new System.Drawing.Size( 382, 22 );
			// 
			// SearchButton
			// 
			this.SearchButton.Anchor = ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left );
			this.SearchButton.Location = new System.Drawing.Point( 336, 89 );
			this.SearchButton.Name = "SearchButton";
			this.SearchButton.Size = new System.Drawing.Size( 69, 23 );
			this.SearchButton.TabIndex = 20;
			this.SearchButton.Text = "適用";
			this.SearchButton.UseVisualStyleBackColor = true;
			this.SearchButton.Click += new System.EventHandler( this.SearchButton_Click );
			// 
			// ExecButton
			// 
			this.ExecButton.Anchor = ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right );
			this.ExecButton.Location = new System.Drawing.Point( 174, 89 );
			this.ExecButton.Name = "ExecButton";
			this.ExecButton.Size = new System.Drawing.Size( 75, 23 );
			this.ExecButton.TabIndex = 22;
			this.ExecButton.Text = "OK";
			this.ExecButton.UseVisualStyleBackColor = true;
			this.ExecButton.Click += new System.EventHandler( this.ExecButton_Click );
			// 
			// CancelButton
			// 
			this.CancelButton.Anchor = ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right );
			this.CancelButton.Location = new System.Drawing.Point( 255, 89 );
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Size = new System.Drawing.Size( 75, 23 );
			this.CancelButton.TabIndex = 23;
			this.CancelButton.Text = "キャンセル";
			this.CancelButton.UseVisualStyleBackColor = true;
			this.CancelButton.Click += new System.EventHandler( this.CancelButton_Click );
			// 
			// ClearButton
			// 
			this.ClearButton.Anchor = ( System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right );
			this.ClearButton.Location = new System.Drawing.Point( 12, 8 );
			this.ClearButton.Name = "ClearButton";
			this.ClearButton.Size = new System.Drawing.Size( 75, 23 );
			this.ClearButton.TabIndex = 19;
			this.ClearButton.Text = "クリア";
			this.ClearButton.UseVisualStyleBackColor = true;
			this.ClearButton.Click += new System.EventHandler( this.ClearButton_Click );
			// 
			// ReleaseGroupBox
			// 
			this.ReleaseGroupBox.Anchor = ( ( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) 
				| System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right ) );
			this.ReleaseGroupBox.BackColor = System.Drawing.Color.Transparent;
			this.ReleaseGroupBox.Controls.Add( this.ClearButton );
			this.ReleaseGroupBox.Location = new System.Drawing.Point( 10, 37 );
			this.ReleaseGroupBox.Name = "ReleaseGroupBox";
			this.ReleaseGroupBox.Size = new System.Drawing.Size( 395, 36 );
			this.ReleaseGroupBox.TabIndex = 24;
			this.ReleaseGroupBox.TabStop = false;
			this.ReleaseGroupBox.Text = "          ";
			// 
			// ReleaseCheckBox
			// 
			this.ReleaseCheckBox.AutoSize = true;
			this.ReleaseCheckBox.BackColor = System.Drawing.Color.Transparent;
			this.ReleaseCheckBox.Location = new System.Drawing.Point( 23, 37 );
			this.ReleaseCheckBox.Name = "ReleaseCheckBox";
			this.ReleaseCheckBox.Size = new System.Drawing.Size( 59, 16 );
			this.ReleaseCheckBox.TabIndex = 25;
			this.ReleaseCheckBox.Text = "絞込み";
			this.ReleaseCheckBox.UseVisualStyleBackColor = false;
			this.ReleaseCheckBox.CheckedChanged += new System.EventHandler( this.ReleaseCheckBox_CheckedChanged );
			// 
			// SearchConditionWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 416, 117 );
			this.ControlBox = true;
			this.Controls.Add( this.ReleaseCheckBox );
			this.Controls.Add( this.ReleaseGroupBox );
			this.Controls.Add( this.CancelButton );
			this.Controls.Add( this.ExecButton );
			this.Controls.Add( this.SearchButton );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.IconImage = ((System.Drawing.Image)(resources.GetObject("$this.IconImage")));
			this.Name = "SearchConditionWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "絞込み";
			this.Controls.SetChildIndex( this.TitlePanel, 0 );
			this.Controls.SetChildIndex( this.SearchButton, 0 );
			this.Controls.SetChildIndex( this.ExecButton, 0 );
			this.Controls.SetChildIndex( this.CancelButton, 0 );
			this.Controls.SetChildIndex( this.ReleaseGroupBox, 0 );
			this.Controls.SetChildIndex( this.ReleaseCheckBox, 0 );
			this.ReleaseGroupBox.ResumeLayout( false );
			this.ResumeLayout( false );
			this.PerformLayout();

		}
		#endregion

		#region 基底クラスのメソッドのオーバーライド
			protected override void OnLoad( EventArgs e )
			{
				base.OnLoad( e );
				
				if( m_searchConditionViewItem != null )
				{
					// The editor gets the stored condition only now, when the window is loaded,
					// not when it is built.
					m_searchConditionViewItem.SearchCondition.Load();
				}
			}

			/// <summary>
			/// Leaving out the base call means Form's own deactivate handling, including raising
			/// Deactivate, does not run for this window.
			/// </summary>
			protected override void OnDeactivate( EventArgs e )
			{
			}
		#endregion

		#region 内部メソッド
			/// <summary>
			/// 作成した絞込みのためのパネルを追加する
			/// </summary>
			/// <param name="searchConditionControl"></param>
			private void AddSearchConditionControl( Control searchConditionControl )
			{
				this.ReleaseGroupBox.Controls.Add( searchConditionControl );
				// With the designer size 416x117, a 395-wide group box and an 80-high control, the
				// width is max(416, 395 + 20) = 416 and the height 80 + 117 = 197. The group box
				// is anchored top and bottom, so it stretches by the same 80 pixels to hold the
				// control.
				this.ClientSize = new System.Drawing.Size( Math.Max( ClientSize.Width, ReleaseGroupBox.Width + 20 ), searchConditionControl.Height + ClientSize.Height );

				m_searchConditionViewItem = searchConditionControl as ISearchConditionViewItem;
				if( m_searchConditionViewItem != null )
				{
					// Binding the window as owner lets the editor learn, through FormClosed, when
					// this window closes.
					m_searchConditionViewItem.OwnerForm = this;
				}

				bool active = true;
				if( m_searchConditionViewItem != null && m_searchConditionViewItem.SearchCondition.Active == active )
				{
					// Setting Checked raises ReleaseCheckBox_CheckedChanged, which also enables
					// the editor.
					ReleaseCheckBox.Checked = true;
					ClearButton.Enabled = true;
				}
				else
				{
					if( m_searchConditionViewItem != null )
					{
						// The checkbox keeps its designer default of unchecked, so the editor
						// starts disabled to match it.
						m_searchConditionViewItem.ViewItem.Enabled = false;
					}
					ClearButton.Enabled = false;
				}
			}
		#endregion

		#region アプリケーション イベント ハンドラ
			private void ExecButton_Click(object sender, System.EventArgs e)
			{
			if( m_searchConditionViewItem != null )
			{
				// A rejected condition leaves the window open with nothing saved.
				if( !m_searchConditionViewItem.VerifyCondition() )
				{
					return;
				}

				if ( ReleaseCheckBox.Checked )
				{
					m_searchConditionViewItem.SearchCondition.Active = true;
				}
				else
				{
					m_searchConditionViewItem.SearchCondition.Active = false;
				}
				m_searchConditionViewItem.SearchCondition.Save();
				}
				// Raised even when no editor is hosted.
				OnConditionChanged( EventArgs.Empty );
				Close();
			}

			private void CancelButton_Click(object sender, System.EventArgs e)
			{
				Close();
			}

			private void ClearButton_Click(object sender, System.EventArgs e)
			{
			if( m_searchConditionViewItem != null )
				m_searchConditionViewItem.SearchCondition.LoadDefault();
			}

		/// <summary>
		/// Same steps as OK, except the window stays open so further changes can be applied.
		/// </summary>
		private void SearchButton_Click(object sender, System.EventArgs e)
		{
			if( m_searchConditionViewItem != null )
			{
				if( !m_searchConditionViewItem.VerifyCondition() )
				{
					return;
				}

				if ( ReleaseCheckBox.Checked )
				{
					m_searchConditionViewItem.SearchCondition.Active = true;
				}
				else
				{
					m_searchConditionViewItem.SearchCondition.Active = false;
				}
				m_searchConditionViewItem.SearchCondition.Save();
			}
			OnConditionChanged( EventArgs.Empty );
		}

		private void ReleaseCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			bool checkedFlag = true;
			if( ReleaseCheckBox.Checked == checkedFlag )
			{
				if( m_searchConditionViewItem != null )
				{
					m_searchConditionViewItem.ViewItem.Enabled = true;
				}
				ClearButton.Enabled = true;
			}
			else
			{
				if( m_searchConditionViewItem != null )
				{
					m_searchConditionViewItem.ViewItem.Enabled = false;
				}
				ClearButton.Enabled = false;
			}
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
