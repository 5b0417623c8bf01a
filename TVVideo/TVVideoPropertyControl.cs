/*
 * A property window panel for a TV recording, with a 320x240 preview area above a label that lists
 * the provider's text items. It subscribes to the provider's PropertyChanged only between handle
 * creation and destruction, and fills itself when the handle is created. It fills itself again
 * whenever the provider reports a PreviewItem change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.TVVideo
{
    /// <summary>
    /// プロパティ ウィンドウの TV 録画の内容: プレビューと文字の項目。
    /// </summary>
    public class TVVideoPropertyControl : UserControl
    {
        /// <summary>
        /// Comes from the service's shared PropertyProvider. A new control is built each time the
        /// service's PropertyViewItem is read.
        /// </summary>
        PropertyWindowContentsProvider m_provider;
        Panel PreviewPanel = new Panel();
        Label TextItemLabel = new Label();

        public TVVideoPropertyControl(PropertyWindowContentsProvider provider)
        {
            this.Size = new Size(320, 340);
            this.BackColor = Color.Black;
            this.PreviewPanel.Bounds = new Rectangle(0, 0, 320, 240);
            // The control is 340 tall: 240 for the preview, then the label from y 244 with height
            // 96, which ends exactly at 340.
            this.TextItemLabel.Bounds = new Rectangle(4, 244, 312, 96);
            this.TextItemLabel.ForeColor = Color.White;
            this.Controls.Add(this.PreviewPanel);
            this.Controls.Add(this.TextItemLabel);

            m_provider = provider;
        }

        /// <summary>
        /// 画面に出ている間だけ表示し、要素の変更を受けて表示し直す
        /// (ウィンドウに置かれずに捨てられる複製はプレビューを取らない)。
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            m_provider.PropertyChanged += Provider_PropertyChanged;
            ShowContents();
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Unsubscribing here stops a destroyed control from handling events, and stops the
            // provider's event from keeping it reachable.
            m_provider.PropertyChanged -= Provider_PropertyChanged;
            base.OnHandleDestroyed(e);
        }

        /// <summary>文字の項目を並べ、プレビューがあればパネルに置いて再生する (前のプレビューの絵は描き直して消す)。</summary>
        void ShowContents()
        {
            StringBuilder text = new StringBuilder();
            foreach (PropertyWindowTextItem item in m_provider.TextItems)
            {
                // Each item becomes one line of the form "Name: Description". AppendLine also ends
                // the last line with a newline.
                text.AppendLine(item.Name + ": " + item.Description);
            }
            this.TextItemLabel.Text = text.ToString();
            this.PreviewPanel.Invalidate();
            if (m_provider.PreviewItem != null)
            {
                // Owner and DisplaySize are set before Play, so the preview plays inside the panel
                // at its client size.
                m_provider.PreviewItem.Owner = this.PreviewPanel;
                m_provider.PreviewItem.DisplaySize = this.PreviewPanel.ClientSize;
                m_provider.PreviewItem.Play();
            }
        }

        /// <summary>要素が変わると最後にプレビューの変更が通知される。</summary>
        void Provider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names are ignored. ShowContents also rebuilds the text items, so text
            // changes appear when the PreviewItem notification arrives.
            if (e.PropertyName == "PreviewItem")
            {
                ShowContents();
            }
        }
    }
}
