/*
 * A modal dialog for choosing a command as a copy target. A two-level tree lists each installed
 * service with its commands beneath it, and OK is enabled only while a node without children is
 * selected. The caller reads the choice from TargetCommand after the dialog returns OK. Only the
 * constructor taking a ServiceManager fills the tree; the parameterless one leaves it empty.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    public class CommandListCopyWindow : SubWindowBase
    {
        private TreeView CommandListCopyTreeView;
        private Button AcceptButton;
        private Button CancelButton;

        private System.ComponentModel.Container components = null;

        public CommandListCopyWindow(ServiceManager ServiceManager)
            : base()
        {
            InitializeComponent();
            this.InitializeCommandTreeView(ServiceManager);
        }

        public CommandListCopyWindow()
            : base()
        {
            InitializeComponent();
        }

        #region プロパティ
        public CommandBase TargetCommand
        {
            get
            {
                // SelectedNode is read without a null check, so a node must be selected, as one is
                // once OK has been enabled. Any node whose Tag is not a CommandBase gives null.
                return this.CommandListCopyTreeView.SelectedNode.Tag as CommandBase;
            }
        }
        #endregion

        #region メソッド (プロテクティド)

        /// <summary>
        /// コマンドトゥリービューに読み込まれた表示要素のパラメータを指定する。
        /// </summary>
        protected void InitializeCommandTreeView(ServiceManager serviceManager)
        {
            // The argument only decides whether the tree is filled; the services themselves are
            // read through ServiceManager.Services.
            if (serviceManager != null)
            {
                foreach (ServiceBase service in ServiceManager.Services.Items)
                {
                    // Services that are not installed get no node, and neither do their commands.
                    if (!service.Installed)
                    {
                        continue;
                    }
                    TreeNode serviceNode = new TreeNode();
                    serviceNode.Text = service.DisplayName;
                    // A service node's Tag holds the service and a command node's Tag holds the
                    // command, which TargetCommand reads back.
                    serviceNode.Tag = service;

                    this.CommandListCopyTreeView.Nodes.Add(serviceNode);

                    foreach (CommandBase command in service.Commands.Items)
                    {
                        TreeNode commandNode = new TreeNode();
                        commandNode.Text = command.DisplayName;
                        commandNode.ToolTipText = command.Description;
                        commandNode.Tag = command;

                        serviceNode.Nodes.Add(commandNode);
                    }
                }
                // All nodes are expanded so every command is visible without the user opening each
                // service.
                this.CommandListCopyTreeView.ExpandAll();
            }
        }
        #endregion

        #region イベント メソッド (プロテクティド)

        /// <summary>
        /// トゥリービュー内の要素をクリックした際の処理
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントデータを格納している <see cref="TreeViewEventArgs"/></param>
        protected void CommandListCopyTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            // Because e.Node is the node just selected, its level never equals its own child's
            // level. In effect, nodes with children disable OK and leaves enable it. For example,
            // a service node at level 0 whose last child is at level 1 disables OK, while a
            // command node at level 1 with no children enables it.
            if (CommandListCopyTreeView.SelectedNode.LastNode != null)
            {
                if (e.Node.Level == CommandListCopyTreeView.SelectedNode.LastNode.Level)
                {
                    AcceptButton.Enabled = true;
                }
                else
                {
                    AcceptButton.Enabled = false;
                }
            }
            else
            {
                AcceptButton.Enabled = true;
            }
        }

        /// <summary>
        /// <c>OK</c> ボタンをクリックした時に発生するイベント処理
        /// <para>
        /// ウィンドウを閉じて、<c>DialogResult = Ok</c> を返します。
        /// </para>
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントデータを格納している <see cref="EventArgs"/></param>
        protected void AcceptButton_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// <c>キャンセル</c> ボタンをクリックした時に発生するイベント処理
        /// <para>
        /// ウィンドウを閉じて、<c>DialogResult = Cancel</c> を返します。
        /// </para>
        /// </summary>
        /// <param name="sender">イベントを発生させたオブジェクト</param>
        /// <param name="e">イベントデータを格納している <see cref="EventArgs"/></param>
        protected void CancelButton_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
        }
        #endregion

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

        /// <summary>
        /// OK starts disabled and stays so until AfterSelect finds a leaf.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandListCopyWindow));
            this.CommandListCopyTreeView = new System.Windows.Forms.TreeView();
            this.AcceptButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.Size = new System.Drawing.Size(382, 22);
            // 
            // CommandListCopyTreeView
            // 
            this.CommandListCopyTreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.CommandListCopyTreeView.Location = new System.Drawing.Point(8, 30);
            this.CommandListCopyTreeView.Name = "CommandListCopyTreeView";
            this.CommandListCopyTreeView.Size = new System.Drawing.Size(357, 216);
            this.CommandListCopyTreeView.TabIndex = 0;
            this.CommandListCopyTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.CommandListCopyTreeView_AfterSelect);
            // 
            // AcceptButton
            // 
            this.AcceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.AcceptButton.Enabled = false;
            this.AcceptButton.Location = new System.Drawing.Point(211, 254);
            this.AcceptButton.Name = "AcceptButton";
            this.AcceptButton.Size = new System.Drawing.Size(75, 25);
            this.AcceptButton.TabIndex = 1;
            this.AcceptButton.Text = "OK";
            this.AcceptButton.UseVisualStyleBackColor = true;
            this.AcceptButton.Click += new System.EventHandler(this.AcceptButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelButton.Location = new System.Drawing.Point(290, 254);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(75, 25);
            this.CancelButton.TabIndex = 2;
            this.CancelButton.Text = "キャンセル";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // CommandListCopyWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(373, 284);
            this.ControlBox = true;
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.AcceptButton);
            this.Controls.Add(this.CommandListCopyTreeView);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconImage = ((System.Drawing.Image)(resources.GetObject("$this.IconImage")));
            this.Name = "CommandListCopyWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "コピー先選択";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.CommandListCopyTreeView, 0);
            this.Controls.SetChildIndex(this.AcceptButton, 0);
            this.Controls.SetChildIndex(this.CancelButton, 0);
            this.ResumeLayout(false);

        }
    }
}
