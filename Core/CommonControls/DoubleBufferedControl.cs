using System.ComponentModel;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// ダブルバッファ構造のコントロールのクラスです。
    /// </summary>
    [ToolboxItem(false)]
    public class DoubleBufferedControl : Control
    {
        /// <summary>
        /// インスタンスを初期化する。
        /// </summary>
        public DoubleBufferedControl()
        {
            // DoubleBufferedプロパティをtrueに設定し、
            //ダブルバッファリングを有効にする
            this.DoubleBuffered = true;
            //コントロールをフォーカスや未割り当てキーの入力メッセージの受信を可能する
            SetStyle(
                ControlStyles.Selectable       // コントロールをフォーカスや未割り当てキーの入力メッセージの受信を可能または不能にする
                | ControlStyles.UserMouse,    // ユーザーがマウスを使って操作しているかどうか
                true);
        }
    }
}
