/*
 * A tool window that shows a main menu's top-level items stacked vertically under the title panel.
 * SetMenu moves those items into MainMenu and resizes the window to fit it; OnFormClosing undoes
 * any menu merge.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    public class CommandHelpWindow : SubWindowBase
    {
        private MenuStrip MainMenu;

        private System.ComponentModel.Container components = null;

        public CommandHelpWindow()
            : base()
        {
            InitializeComponent();
        }

        public void SetMenu(MenuStrip menu)
        {
            // The items are taken into an array first, because adding a ToolStripItem to another
            // strip removes it from its previous owner's collection.
            ToolStripMenuItem[] helpMenu = new ToolStripMenuItem[menu.Items.Count];
            menu.Items.CopyTo(helpMenu, 0);
            this.MainMenu.Items.Clear();
            this.MainMenu.Items.AddRange(helpMenu);
            // The width follows the menu, and the height is the title panel plus the menu; for
            // example, a 22-high title and a 206-high menu give 228.
            this.ClientSize = new System.Drawing.Size(MainMenu.Size.Width, TitlePanel.Size.Height + MainMenu.Size.Height);
        }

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

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            // Undoes any menu merge into this window's menu once it closes. With no merge to undo,
            // Windows does nothing and Mono throws ArgumentNullException, which is passed over.
            try
            {
                ToolStripManager.RevertMerge(this.MainMenu);
            }
            catch (System.ArgumentNullException)
            {
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CommandHelpWindow));
            this.MainMenu = new System.Windows.Forms.MenuStrip();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.Size = new System.Drawing.Size(382, 22);
            // 
            // MainMenu
            // 
            this.MainMenu.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(173)))), ((int)(((byte)(173)))));
            this.MainMenu.Dock = System.Windows.Forms.DockStyle.None;
            this.MainMenu.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.MainMenu.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.MainMenu.Location = new System.Drawing.Point(0, 22);
            this.MainMenu.Name = "MainMenu";
            this.MainMenu.Size = new System.Drawing.Size(30, 206);
            this.MainMenu.Stretch = false;
            this.MainMenu.TabIndex = 0;
            this.MainMenu.Text = "menuStrip1";
            // 
            // CommandHelpWindow
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(318, 228);
            this.ControlBox = true;
            this.Controls.Add(this.MainMenu);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.IconImage = ((System.Drawing.Image)(resources.GetObject("$this.IconImage")));
            this.MainMenuStrip = this.MainMenu;
            this.Name = "CommandHelpWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "コマンドヘルプ";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.MainMenu, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
