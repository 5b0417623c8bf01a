/*
 * Provides the base user control for settings pages: it carries a display name, hands itself out
 * as the page's Control, and offers Save and Cancel as empty virtual methods that pages such as
 * CommonSettingPage override to persist or discard their changes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// 設定画面の基底クラスです。
    /// </summary>
    public class SettingControlBase : UserControl, ISettingControl
    {
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Starts empty and never becomes null, because the DisplayName setter ignores null.
        /// </summary>
        private string m_displayName;

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public SettingControlBase()
        {
            // この呼び出しは、Windows.Forms フォーム デザイナで必要です。
            InitializeComponent();

            m_displayName = String.Empty;


        }

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は
        /// false </param>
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


        #region コンポーネント デザイナで生成されたコード 

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            // 
            // SettingControlBase
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;

        }
        #endregion

        /// <summary>
        /// <see cref="DisplayName">表示名</see>を取得する。
        /// </summary>
        public string DisplayName
        {
            get { return m_displayName; }
            set
            {
                // A null assignment is ignored and the previous name kept; e.g. setting "基本" and
                // then null still returns "基本".
                if (null != value)
                {
                    m_displayName = value;

                }
            }

        }

        /// <summary>
        /// 設定画面へのアクセスを提供する制御要素を取得する。
        /// </summary>
        /// <returns>このページのユーザーインターフェイスと、設定の保存と復元のためのメソッドを提供する制御要素を返す。</returns>
        public Control Control
        {
            // Returns the page itself, so a caller holding the ISettingControl can place the same
            // object straight into its own container.
            get { return this; }
        }

        /// <summary>
        /// ページで行われた変更を保存します。 
        /// </summary>
        public virtual void Save()
        {

        }

        /// <summary>
        /// ページで行われた変更を放棄します。 
        /// </summary>
        public virtual void Cancel()
        {

        }


    }
}
