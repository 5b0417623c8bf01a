/*
 * Builds a ToolStripMenuItem from an Operation by copying its display name, check state and
 * enabled flag.
 */
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// DataSourceを渡してOperationが持つタスクを遷移させるメニューアイテムを扱っているコントロールを作成します。
    /// </summary>
    public static class OperationMenuItemCreator
    {
        /// <summary>
        /// 遷移するタスクを扱っているメニューアイテムを作成します。
        /// </summary>
        /// <param name="source">メニューアイテムに設定する遷移タスクを保持するOperationインスタンス。</param>
        /// <returns>作成したメニューアイテム。</returns>
        public static ToolStripMenuItem CreateMenuItem(Operation source)
        {
            // 遷移するタスク
            ToolStripMenuItem menuItemOfTask = new ToolStripMenuItem();
            menuItemOfTask.Text = source.DisplayName;
            menuItemOfTask.CheckState = source.CheckState;
            // The Operation is kept in Tag so that code handling the item can get back to it. The
            // copied values are a snapshot and do not follow later changes to the Operation.
            menuItemOfTask.Tag = source;
            menuItemOfTask.Enabled = source.Enabled;
            return menuItemOfTask;
        }
    }
}
