/*
 * Builds a fixed-border sub-window with a group list on the left and a face list on the right,
 * with photo information shown below the face list. Jump, move and group buttons sit beside the
 * face list. Both constructors only lay out the controls through InitializeComponent, which also
 * wires each button's Click event to its handler. The jump handler closes a modal session with OK.
 * Disposal releases the component container before handing off to the base window.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    public class FaceIndexWindow : Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.SubWindowBase
    {
        private System.Windows.Forms.Label GroupLabel;
        private System.Windows.Forms.Label FaceLabel;
        private System.Windows.Forms.ListView FaceListView;
        private System.Windows.Forms.Button JumpButton;
        private System.Windows.Forms.Button MoveButton;
        private System.Windows.Forms.Button GroupButton;
        private System.Windows.Forms.Label InfoLabel;
        private System.Windows.Forms.Label PhotoInfoLabel;
        private System.Windows.Forms.ListView GroupListView;
        /// <summary>
        /// Starts as null, and InitializeComponent never assigns it, so Dispose has to check it
        /// before releasing it.
        /// </summary>
        private System.ComponentModel.Container components = null;
        ///<summary>
        ///顔インデックスウィンドウを指定したサービスマネージャで初期化します。
        ///</summary>
        ///<param name="ServiceManager">適用するサービスマネージャ。</param>
        public FaceIndexWindow(Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.ServiceManager ServiceManager)
        {
            // Must run first, because every control field stays null until InitializeComponent
            // creates it.
            InitializeComponent();
        }
        ///<summary>
        ///顔インデックスウィンドウを初期化します。
        ///</summary>
        public FaceIndexWindow()
        {
            InitializeComponent();
        }
        ///<summary>
        ///ウィンドウ上のコントロールを初期化します。
        ///</summary>
        private void InitializeComponent()
        {
            this.GroupLabel = new System.Windows.Forms.Label();
            this.FaceLabel = new System.Windows.Forms.Label();
            this.FaceListView = new System.Windows.Forms.ListView();
            this.JumpButton = new System.Windows.Forms.Button();
            this.MoveButton = new System.Windows.Forms.Button();
            this.GroupButton = new System.Windows.Forms.Button();
            this.InfoLabel = new System.Windows.Forms.Label();
            this.PhotoInfoLabel = new System.Windows.Forms.Label();
            this.GroupListView = new System.Windows.Forms.ListView();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.Size = new System.Drawing.Size(382, 22);
            // 
            // GroupLabel
            // 
            this.GroupLabel.AutoSize = true;
            this.GroupLabel.BackColor = System.Drawing.Color.Transparent;
            this.GroupLabel.Location = new System.Drawing.Point(10, 34);
            this.GroupLabel.Name = "GroupLabel";
            this.GroupLabel.Size = new System.Drawing.Size(43, 12);
            this.GroupLabel.TabIndex = 5;
            this.GroupLabel.Text = "グループ";
            // 
            // FaceLabel
            // 
            this.FaceLabel.AutoSize = true;
            this.FaceLabel.BackColor = System.Drawing.Color.Transparent;
            this.FaceLabel.Location = new System.Drawing.Point(182, 34);
            this.FaceLabel.Name = "FaceLabel";
            this.FaceLabel.Size = new System.Drawing.Size(17, 12);
            this.FaceLabel.TabIndex = 6;
            this.FaceLabel.Text = "顔";
            // 
            // FaceListView
            // 
            this.FaceListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.FaceListView.Location = new System.Drawing.Point(181, 53);
            this.FaceListView.Name = "FaceListView";
            this.FaceListView.Size = new System.Drawing.Size(386, 206);
            this.FaceListView.TabIndex = 7;
            this.FaceListView.UseCompatibleStateImageBehavior = false;
            // 
            // JumpButton
            // 
            this.JumpButton.Location = new System.Drawing.Point(580, 54);
            this.JumpButton.Name = "JumpButton";
            this.JumpButton.Size = new System.Drawing.Size(75, 23);
            this.JumpButton.TabIndex = 8;
            this.JumpButton.Text = "ジャンプ";
            this.JumpButton.UseVisualStyleBackColor = true;
            this.JumpButton.Click += new System.EventHandler(this.JumpButton_Click);
            // 
            // MoveButton
            // 
            this.MoveButton.Location = new System.Drawing.Point(580, 98);
            this.MoveButton.Name = "MoveButton";
            this.MoveButton.Size = new System.Drawing.Size(74, 23);
            this.MoveButton.TabIndex = 9;
            this.MoveButton.Text = "移動...";
            this.MoveButton.UseVisualStyleBackColor = true;
            this.MoveButton.Click += new System.EventHandler(this.MoveButton_Click);
            // 
            // GroupButton
            // 
            this.GroupButton.Location = new System.Drawing.Point(579, 180);
            this.GroupButton.Name = "GroupButton";
            this.GroupButton.Size = new System.Drawing.Size(74, 23);
            this.GroupButton.TabIndex = 10;
            this.GroupButton.Text = "グループ...";
            this.GroupButton.UseVisualStyleBackColor = true;
            this.GroupButton.Click += new System.EventHandler(this.GroupButton_Click);
            // 
            // InfoLabel
            // 
            this.InfoLabel.AutoSize = true;
            this.InfoLabel.BackColor = System.Drawing.Color.Transparent;
            this.InfoLabel.Location = new System.Drawing.Point(182, 273);
            this.InfoLabel.Name = "InfoLabel";
            this.InfoLabel.Size = new System.Drawing.Size(53, 12);
            this.InfoLabel.TabIndex = 11;
            this.InfoLabel.Text = "画像情報";
            // 
            // PhotoInfoLabel
            // 
            this.PhotoInfoLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.PhotoInfoLabel.BackColor = System.Drawing.Color.Transparent;
            this.PhotoInfoLabel.Location = new System.Drawing.Point(181, 295);
            this.PhotoInfoLabel.Name = "PhotoInfoLabel";
            this.PhotoInfoLabel.Size = new System.Drawing.Size(361, 37);
            this.PhotoInfoLabel.TabIndex = 12;
            this.PhotoInfoLabel.Text = "画像情報";
            // 
            // GroupListView
            // 
            this.GroupListView.Location = new System.Drawing.Point(12, 53);
            this.GroupListView.Name = "GroupListView";
            this.GroupListView.Size = new System.Drawing.Size(157, 281);
            this.GroupListView.TabIndex = 13;
            this.GroupListView.UseCompatibleStateImageBehavior = false;
            // 
            // FaceIndexWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(663, 342);
            this.ControlBox = true;
            this.Controls.Add(this.GroupListView);
            this.Controls.Add(this.PhotoInfoLabel);
            this.Controls.Add(this.InfoLabel);
            this.Controls.Add(this.GroupButton);
            this.Controls.Add(this.MoveButton);
            this.Controls.Add(this.JumpButton);
            this.Controls.Add(this.FaceListView);
            this.Controls.Add(this.FaceLabel);
            this.Controls.Add(this.GroupLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Name = "FaceIndexWindow";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.Text = "顔インデックス";
            this.Controls.SetChildIndex(this.GroupLabel, 0);
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.FaceLabel, 0);
            this.Controls.SetChildIndex(this.FaceListView, 0);
            this.Controls.SetChildIndex(this.JumpButton, 0);
            this.Controls.SetChildIndex(this.MoveButton, 0);
            this.Controls.SetChildIndex(this.GroupButton, 0);
            this.Controls.SetChildIndex(this.InfoLabel, 0);
            this.Controls.SetChildIndex(this.PhotoInfoLabel, 0);
            this.Controls.SetChildIndex(this.GroupListView, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        ///<summary>
        ///顔一覧ビューを初期化します。
        ///</summary>
        ///<param name="serviceManager">動作指定を行うサービスマネージャの参照値。</param>
        protected void InitializeFaceListView(Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.ServiceManager serviceManager)
        {
        }
        ///<summary>
        ///ジャンプボタンが押された際に呼び出されます。
        ///</summary>
        ///<param name="sender"></param>
        ///<param name="e"></param>
        protected void JumpButton_Click(object sender, EventArgs e)
        {
            // When the window was opened with ShowDialog, setting DialogResult closes it and
            // returns OK to the caller.
            DialogResult = DialogResult.OK;
        }
        ///<summary>
        ///移動ボタンが押された際に呼び出されます。
        ///</summary>
        ///<param name="sender"></param>
        ///<param name="e"></param>
        protected void MoveButton_Click(object sender, EventArgs e)
        {
        }
        ///<summary>
        ///グループボタンが押された際に呼び出されます。
        ///</summary>
        ///<param name="sender"></param>
        ///<param name="e"></param>
        protected void GroupButton_Click(object sender, EventArgs e)
        {
        }
        ///<summary>
        ///<para>
        ///オブジェクトによって使用されていたすべてのリソースをクリーンアップします。
        ///</para>
        ///</summary>
        ///<param name="disposing">マネージ リソースを破棄する場合は true を指定し、破棄しない場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The finally block makes base.Dispose run even if disposing the container throws.
                try
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    base.Dispose(disposing);
                }
            }
            else
            {
                // When called from a finalizer, the managed container is left alone and only the
                // base class cleans up.
                base.Dispose(disposing);
            }
        }
    }
}
