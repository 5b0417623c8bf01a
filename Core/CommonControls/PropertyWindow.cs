/*
 * A sub-window that shows a service's property control under its title panel or, when built
 * without a service, only a centered message label. The service constructor checks the service and
 * its control, builds the designer layout, then adds the control, sizes the client area around it
 * and hides the label. Either constructor disposes the partly built form before rethrowing any
 * failure.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;


namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	/// <summary>
	/// PropertyWindow の概要の説明です。
	/// </summary>
	public class PropertyWindow : SubWindowBase
	{
		private System.Windows.Forms.Label MessageLabel;

		/// <summary> 
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		public PropertyWindow( ServiceBase service )
		{
			try
			{
				if( service == null )
				{
					throw new ArgumentNullException("service");
				}
                Control propertyControl = service.PropertyViewItem;
				// A null PropertyViewItem is also reported as an ArgumentNullException naming
				// "service".
				if( propertyControl == null )
				{
					throw new ArgumentNullException("service");
				}

				InitializeComponent();

                AddPropertyControl(propertyControl);
                // The label is only for the case with no control; the parameterless constructor
                // leaves it showing.
                MessageLabel.Visible = false;
            }
			catch
			{
                // Releases what the base form and InitializeComponent already created, so a failed
                // constructor leaves no half-built window behind.
                base.Dispose(true);
                throw;
			}
		}

		public PropertyWindow()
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

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PropertyWindow));
			this.MessageLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// TitlePanel
			// 
			this.TitlePanel.Size = new System.Drawing.Size( 382, 22 );
            
			// 
			// MessageLabel
			// 
			this.MessageLabel.Anchor = ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom ) 
				| System.Windows.Forms.AnchorStyles.Left ) 
				| System.Windows.Forms.AnchorStyles.Right;
			this.MessageLabel.BackColor = System.Drawing.Color.Transparent;
			this.MessageLabel.Location = new System.Drawing.Point( 0, 27 );
			this.MessageLabel.Name = "MessageLabel";
			this.MessageLabel.Size = new System.Drawing.Size( 292, 125 );
			this.MessageLabel.TabIndex = 6;
			this.MessageLabel.Text = "オブジェクトがありません";
			this.MessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// PropertyWindow
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Black;
			this.ClientSize = new System.Drawing.Size( 292, 150 );
			this.ControlBox = true;
			this.Controls.Add( this.MessageLabel );
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.IconImage = ((System.Drawing.Image)(resources.GetObject("$this.IconImage")));
			this.Name = "PropertyWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "プロパティ";
			this.Controls.SetChildIndex( this.TitlePanel, 0 );
			this.Controls.SetChildIndex( this.MessageLabel, 0 );
			this.ResumeLayout( false );

		}
		#endregion

        /// <summary>
        /// 作成したプロパティpanelを追加する
        /// </summary>
        /// <param name="propertyControl"></param>
        private void AddPropertyControl(Control propertyControl)
        {
            // With a 22-pixel title panel and a 300x200 control, the control sits at (0, 30) and
            // the client area becomes max(292, 300) = 300 wide and 200 + 22 + 8 = 230 high, so the
            // width never shrinks below the designer's.
            propertyControl.Location = new Point(0, TitlePanel.Height + 8);
            this.Controls.Add(propertyControl);
            this.ClientSize = new Size(
                Math.Max(this.ClientSize.Width, propertyControl.Width),
                propertyControl.Height + TitlePanel.Height + 8
            );
        }

		/// <summary>
		/// 後処理
		/// </summary>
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
	}
}
