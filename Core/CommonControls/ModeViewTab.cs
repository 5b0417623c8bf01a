/*
 * Shows one service as a tab: a mode name label bound to the service's DisplayName, a row of
 * unlabeled radio buttons (one per view in the service's GridView3DContentsSet) and a label
 * showing the chosen view's DisplayName. A user click on a button writes that view into the set's
 * SelectedItem, raises ViewChanged and rebinds the view label. When the service raises
 * GridView3DContentsLayoutChanged, the buttons are rebuilt if the view list changed, and the
 * selected view's button is checked only while this tab is Selected. Setting Selected to true
 * clears Selected on sibling ModeViewTab controls, and setting it to false unchecks this tab's
 * buttons.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// モードのタブとビューのタブで構成されるコントロール。
    /// </summary>
    public class ModeViewTab : UserControl
    {
        private System.Windows.Forms.Label ViewNameLabel;
        private System.Windows.Forms.Label ModeNameLabel;
        /// <summary>
        /// Holds the tab's service: the Service property reads its DataSource back, and
        /// ModeNameLabel's Text is bound through it.
        /// </summary>
        private System.Windows.Forms.BindingSource ServiceBindingSource;
        /// <summary>
        /// Holds the header info of the shown view; ViewNameLabel's Text is bound to its
        /// DisplayName.
        /// </summary>
        private System.Windows.Forms.BindingSource ViewBindingSource;
        private System.Windows.Forms.FlowLayoutPanel ViewAreaFlowLayoutPanel;
        private System.Windows.Forms.FlowLayoutPanel ViewSelectionFlowLayoutPanel;
        private System.ComponentModel.IContainer components;

        private bool m_selected;

        /// <summary>選択されたビューのボタンをチェックしている間 true (ビューを選び直さない)</summary>
        private bool m_checkingSelectedView;

        /// <summary>
        /// サービスを指定してModeViewTab型の新しいインスタンスを作成する。
        /// </summary>
        /// <param name="service"></param>
        public ModeViewTab(ServiceBase service)
        {
            // Service is required, since the mode name binding and the view buttons both read from
            // it.
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }
            this.InitializeComponent();
            this.BindService(service);
            // Must follow BindService, because the buttons are built from Service, which reads the
            // binding source.
            this.CreateViewSelectionButtons();
            // Subscribed last, after the buttons exist, because the handler compares those buttons
            // with the service's current view list.
            service.GridView3DContentsLayoutChanged += Service_GridView3DContentsLayoutChanged;
        }

        /// <summary>
        /// パラメタなしの既定のコンストラクタを指定してModeViewTab型の新しいインスタンスを作成する。
        /// </summary>
        private ModeViewTab()
        {
            // Leaves both binding sources on their design-time types, with no buttons and no
            // service event subscription.
            this.InitializeComponent();
        }

        /// <summary>
        /// タブが属するサービスを取得する。
        /// </summary>
        public ServiceBase Service
        {
            // After BindService this is the service passed to the public constructor.
            get { return (ServiceBase)ServiceBindingSource.DataSource; }
        }

        /// <summary>
        /// タブが選択状態にあるかどうかを表す値を取得または設定する。
        /// </summary>
        public bool Selected
        {
            get { return m_selected; }
            set
            {
                // Equal values return early, so SelectedChanged fires only on a real change and
                // setting true twice does not rescan siblings.
                if (m_selected != value)
                {
                    m_selected = value;
                    OnSelectedChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Selected プロパティが変更されたときに発生する。
        /// </summary>
        public event EventHandler SelectedChanged;

        /// <summary>
        /// Selectedプロパティの変更された時に発生するイベントを発生させる。
        /// </summary>
        /// <param name="e">イベントデータを格納しているEventArgs</param>
        protected virtual void OnSelectedChanged(EventArgs e)
        {
            // Keeps at most one selected tab among siblings; each deselection raises
            // SelectedChanged on that sibling before this tab's own event. A deselected tab's
            // view button is unchecked, so clicking it again selects its mode again.
            if (this.Selected == true)
            {
                DeselectOtherTabs();
            }
            else
            {
                // The cast relies on the panel holding only the RadioButtons added by
                // CreateViewSelectionButtons; unchecking raises CheckedChanged, but the handler
                // ignores unchecked buttons.
                foreach (RadioButton viewButton in this.ViewSelectionFlowLayoutPanel.Controls)
                {
                    viewButton.Checked = false;
                }
            }

            if (this.SelectedChanged != null)
            {
                this.SelectedChanged(this, e);
            }
        }

        /// <summary>
        /// ビュータブが切り替えられた時に発生する。
        /// </summary>
        public event EventHandler ViewChanged;

        /// <summary>
        /// <see cref="ViewChanged"/>イベントを発生させる。
        /// </summary>
        /// <param name="e">イベントデータを格納しているEventArgs。</param>
        protected virtual void OnViewChanged(EventArgs e)
        {
            if (this.ViewChanged != null)
            {
                this.ViewChanged(this, e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // The two binding sources were created with this container, so disposing it
                // disposes them as well.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.ViewNameLabel = new System.Windows.Forms.Label();
            this.ViewBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.ModeNameLabel = new System.Windows.Forms.Label();
            this.ServiceBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.ViewAreaFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this.ViewSelectionFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this.ViewBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ServiceBindingSource)).BeginInit();
            this.ViewAreaFlowLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // ViewNameLabel
            // 
            this.ViewNameLabel.AutoSize = true;
            this.ViewNameLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.ViewBindingSource, "DisplayName", true));
            this.ViewNameLabel.Location = new System.Drawing.Point(3, 25);
            this.ViewNameLabel.Name = "ViewNameLabel";
            this.ViewNameLabel.Size = new System.Drawing.Size(86, 12);
            this.ViewNameLabel.TabIndex = 1;
            this.ViewNameLabel.Text = string.Empty;
            // 
            // ViewBindingSource
            // 
            this.ViewBindingSource.DataSource = typeof(GridView3DHeaderInfo);
            // 
            // ModeNameLabel
            // 
            this.ModeNameLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ModeNameLabel.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.ServiceBindingSource, "DisplayName", true));
            this.ModeNameLabel.Location = new System.Drawing.Point(0, 0);
            this.ModeNameLabel.Margin = new System.Windows.Forms.Padding(0);
            this.ModeNameLabel.Name = "ModeNameLabel";
            this.ModeNameLabel.Size = new System.Drawing.Size(117, 12);
            this.ModeNameLabel.TabIndex = 1;
            this.ModeNameLabel.Text = "ModeNameLabel";
            // 
            // ServiceBindingSource
            // 
            this.ServiceBindingSource.DataSource = typeof(Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.ServiceBase);
            // 
            // ViewAreaFlowLayoutPanel
            // 
            this.ViewAreaFlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                        | System.Windows.Forms.AnchorStyles.Left) 
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ViewAreaFlowLayoutPanel.Controls.Add(this.ViewSelectionFlowLayoutPanel);
            this.ViewAreaFlowLayoutPanel.Controls.Add(this.ViewNameLabel);
            this.ViewAreaFlowLayoutPanel.Location = new System.Drawing.Point(0, 15);
            this.ViewAreaFlowLayoutPanel.Name = "ViewAreaFlowLayoutPanel";
            this.ViewAreaFlowLayoutPanel.Size = new System.Drawing.Size(117, 50);
            this.ViewAreaFlowLayoutPanel.TabIndex = 2;
            // 
            // ViewSelectionFlowLayoutPanel
            // 
            this.ViewSelectionFlowLayoutPanel.Location = new System.Drawing.Point(3, 3);
            this.ViewSelectionFlowLayoutPanel.Name = "ViewSelectionFlowLayoutPanel";
            this.ViewSelectionFlowLayoutPanel.Size = new System.Drawing.Size(111, 19);
            this.ViewSelectionFlowLayoutPanel.TabIndex = 2;
            // 
            // ModeViewTab
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
            this.Controls.Add(this.ModeNameLabel);
            this.Controls.Add(this.ViewAreaFlowLayoutPanel);
            this.Name = "ModeViewTab";
            this.Size = new System.Drawing.Size(117, 68);
            ((System.ComponentModel.ISupportInitialize)(this.ViewBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ServiceBindingSource)).EndInit();
            this.ViewAreaFlowLayoutPanel.ResumeLayout(false);
            this.ViewAreaFlowLayoutPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        private void BindService(ServiceBase service)
        {
            // Replacing the DataSource moves the mode name label's binding to this service's
            // DisplayName.
            this.ServiceBindingSource.DataSource = service;
        }

        private void BindView(GridView3DHeaderInfo viewInfo)
        {
            // A null viewInfo is never passed by the callers here, since both check or dereference
            // the view first.
            this.ViewBindingSource.DataSource = viewInfo;
        }

        /// <summary>
        /// このモードのビュー切替ボタンを作成する。
        /// </summary>
        private void CreateViewSelectionButtons()
        {
            // One unlabeled radio button per view; the view object is kept in Tag for the check
            // handler. No button is checked here, so no view is chosen until the user clicks.
            foreach (GridView3DContents view in Service.GridView3DContentsSet.Items)
            {
                RadioButton viewButton = new RadioButton();
                viewButton.AutoSize = true;
                viewButton.Text = string.Empty;
                viewButton.Tag = view;
                viewButton.CheckedChanged += new EventHandler(ViewSelectinButton_CheckChanged);
                this.ViewSelectionFlowLayoutPanel.Controls.Add(viewButton);
            }

            // The buttons stay on one row: the tab widens with them.
            int width = 0;
            foreach (Control button in this.ViewSelectionFlowLayoutPanel.Controls)
            {
                // For example, three buttons with a preferred width of 15 and the default margin
                // of 3 per side add up to 3 × (15 + 6) = 63; against a client width of 111, grow
                // is negative and nothing changes.
                width += button.PreferredSize.Width + button.Margin.Horizontal;
            }
            // Only growth is applied, and the tab widens by the same amount so the panel stays
            // inside it; fewer views never shrink the tab.
            int grow = width - this.ViewSelectionFlowLayoutPanel.ClientSize.Width;
            if (grow > 0)
            {
                this.ViewSelectionFlowLayoutPanel.Width += grow;
                this.Width += grow;
            }
        }

        /// <summary>
        /// ビューを並べるたびに、ビューの一覧が変わっていればボタンを作り直し、選択中のタブなら選択されたビューのボタンをチェックして名前を表示する。
        /// </summary>
        private void Service_GridView3DContentsLayoutChanged(object sender, ServiceEventArgs e)
        {
            Control.ControlCollection buttons = this.ViewSelectionFlowLayoutPanel.Controls;
            // The lists differ when the counts differ or any button's Tag is not the same object
            // as the item at its index, so the same views in a new order also count as changed.
            bool changed = buttons.Count != Service.GridView3DContentsSet.Count;
            for (int index = 0; !changed && index < buttons.Count; index++)
            {
                changed = buttons[index].Tag != Service.GridView3DContentsSet.Items[index];
            }
            if (changed)
            {
                // Disposing a button also takes it out of the panel.
                while (buttons.Count > 0)
                {
                    buttons[0].Dispose();
                }
                // Rebuilding measures against the panel's current, possibly widened, client width,
                // so the tab grows only if the new buttons need more room.
                this.CreateViewSelectionButtons();
            }
            // The flag makes ViewSelectinButton_CheckChanged ignore these programmatic checks, so
            // no SelectedItem write and no ViewChanged result from them.
            m_checkingSelectedView = true;
            foreach (RadioButton button in buttons)
            {
                // When the tab is not Selected every button ends unchecked; when SelectedItem is
                // null no Tag matches, so all buttons are unchecked as well.
                button.Checked = this.Selected && button.Tag == Service.GridView3DContentsSet.SelectedItem;
            }
            m_checkingSelectedView = false;
            // With no selected view, the view name label keeps its previous binding.
            if (Service.GridView3DContentsSet.SelectedItem != null)
            {
                BindView(Service.GridView3DContentsSet.SelectedItem.HeaderInfo);
            }
        }

        private void ViewSelectinButton_CheckChanged(object sender, EventArgs e)
        {
            // The cast holds because this handler is attached only to the RadioButtons made in
            // CreateViewSelectionButtons.
            RadioButton button = (RadioButton)sender;
            // Unchecking a button also raises CheckedChanged; only the newly checked one acts.
            if (button.Checked == true && !m_checkingSelectedView)
            {
                GridView3DContents targetView = (GridView3DContents)button.Tag;
                // The selection is stored before ViewChanged fires, so handlers see the new view;
                // the view name label is rebound only after the handlers run.
                Service.GridView3DContentsSet.SelectedItem = targetView;
                OnViewChanged(EventArgs.Empty);
                BindView(targetView.HeaderInfo);
            }
        }

        /// <summary>
        /// 自分以外のModeViewTabの選択状態を解除する。
        /// </summary>
        private void DeselectOtherTabs()
        {
            // Needs a parent. The exact type check skips subclasses of ModeViewTab.
            foreach (Control control in this.Parent.Controls)
            {
                // Each sibling deselected here runs its own OnSelectedChanged, unchecking its view
                // buttons before this tab's SelectedChanged fires.
                if (control.GetType().Equals(typeof(ModeViewTab)) && control != this)
                {
                    ((ModeViewTab)control).Selected = false;
                }
            }
        }


    }
}
