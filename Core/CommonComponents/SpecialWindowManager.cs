/*
 * Pairs a service's extra window with the image check box on the main window that opens and closes
 * it. Ticking the box calls Show, which builds the window through the creator delegate on first
 * use, gives it the owner and sets up close tracking. Unticking it calls Close. When the window
 * closes by any route, Instance_FormClosed clears the instance and unticks the box. Code-driven
 * changes to the box go through SetChecked, whose flag keeps them from looping back into Show or
 * Close.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents
{
    /// <summary>
    /// サービスの特別な窓を作るデリゲート。窓を作らない (チェックだけの) 場合は null を返す。
    /// </summary>
    public delegate Form SpecialWindowCreator(SpecialWindowCreateArgs args);

    /// <summary>
    /// 特別な窓を作るときに渡す値
    /// </summary>
    public class SpecialWindowCreateArgs : EventArgs
    {
        public SpecialWindowCreateArgs(IGridView3D gridView)
        {
            this.GridView = gridView;
        }

        /// <summary>メイン ウィンドウのグリッド</summary>
        public IGridView3D GridView { get; private set; }
    }

    /// <summary>
    /// サービスの特別な窓 (人物の窓、プレビューなど) と、それを開閉するメイン ウィンドウのチェック ボックス
    /// </summary>
    public class SpecialWindowManager
    {
        /// <summary>
        /// Called on each Show while no window exists; a null result means the service shows no
        /// window.
        /// </summary>
        SpecialWindowCreator m_creator;
        StateImageCheckBox m_checkBox = new StateImageCheckBox();
        Form m_instance;
        bool m_visible;
        /// <summary>
        /// True only while this class sets the box itself, so CheckBox_CheckedChanged can tell
        /// those changes from the user's.
        /// </summary>
        bool m_settingCheckBox;

        /// <summary>窓が閉じたときに発生する</summary>
        public event FormClosedEventHandler FormClosed;

        public SpecialWindowManager(SpecialWindowCreator creator, string name,
            Image checkedMouseDownImage, Image checkedMouseOnImage, Image checkedNormalImage,
            Image uncheckedMouseDownImage, Image uncheckedMouseOnImage, Image uncheckedNormalImage,
            Image disabledImage, bool visible, bool enabled)
        {
            m_creator = creator;
            this.Name = name;
            m_checkBox.Text = string.Empty;
            // The box takes the checked image's size, or 24 by 24 when no checked image is given.
            m_checkBox.Size = checkedNormalImage == null ? new Size(24, 24) : checkedNormalImage.Size;
            this.CheckedMouseDownImage = checkedMouseDownImage;
            this.CheckedMouseOnImage = checkedMouseOnImage;
            this.CheckedNormalImage = checkedNormalImage;
            this.UncheckedMouseDownImage = uncheckedMouseDownImage;
            this.UncheckedMouseOnImage = uncheckedMouseOnImage;
            this.UncheckedNormalImage = uncheckedNormalImage;
            this.DisabledImage = disabledImage;
            m_checkBox.Enabled = enabled;
            m_visible = visible;
            // The box is ticked before the handler is attached, so a starting value of true does
            // not open the window.
            m_checkBox.Checked = visible;
            m_checkBox.CheckedChanged += CheckBox_CheckedChanged;
        }

        public string Name { get; private set; }

        /// <summary>窓を開閉するチェック ボックス (メイン ウィンドウに置く)</summary>
        public StateImageCheckBox CheckBox
        {
            get { return m_checkBox; }
        }

        /// <summary>窓の持ち主 (メイン ウィンドウ)</summary>
        public Form Owner { get; set; }

        /// <summary>窓に渡すグリッド</summary>
        public IGridView3D GridView { get; set; }

        /// <summary>作った窓。閉じていれば null。</summary>
        public Form Instance
        {
            get { return m_instance; }
        }

        /// <summary>窓が開いているか (窓を作らない場合はチェックの状態)</summary>
        public bool Visible
        {
            get { return m_visible; }
            // Only the flag and the box change here; no window is created or closed.
            set
            {
                m_visible = value;
                SetChecked(value);
            }
        }

        public Image CheckedMouseDownImage { get { return m_checkBox.CheckedMouseDownImage; } set { m_checkBox.CheckedMouseDownImage = value; } }
        public Image CheckedMouseOnImage { get { return m_checkBox.CheckedMouseOnImage; } set { m_checkBox.CheckedMouseOnImage = value; } }
        public Image CheckedNormalImage { get { return m_checkBox.CheckedNormalImage; } set { m_checkBox.CheckedNormalImage = value; } }
        public Image UncheckedMouseDownImage { get { return m_checkBox.UncheckedMouseDownImage; } set { m_checkBox.UncheckedMouseDownImage = value; } }
        public Image UncheckedMouseOnImage { get { return m_checkBox.UncheckedMouseOnImage; } set { m_checkBox.UncheckedMouseOnImage = value; } }
        public Image UncheckedNormalImage { get { return m_checkBox.UncheckedNormalImage; } set { m_checkBox.UncheckedNormalImage = value; } }
        /// <summary>
        /// One image covers both the checked and the unchecked disabled state; the getter reads
        /// only the checked one.
        /// </summary>
        public Image DisabledImage { get { return m_checkBox.CheckedDisabledImage; } set { m_checkBox.CheckedDisabledImage = value; m_checkBox.UncheckedDisabledImage = value; } }

        /// <summary>窓を作って表示する (作ってあればそれを表示する)。</summary>
        public void Show()
        {
            if (m_instance == null)
            {
                // When the creator returns null, nothing is shown and the method returns, leaving
                // the box as it was.
                m_instance = m_creator(new SpecialWindowCreateArgs(this.GridView));
                if (m_instance == null)
                {
                    return;
                }
                // The owner and close handler are set once, when the window is created; a later
                // Show only displays the existing instance.
                m_instance.Owner = this.Owner;
                m_instance.FormClosed += Instance_FormClosed;
            }
            m_instance.Show();
            m_visible = true;
            SetChecked(true);
        }

        /// <summary>窓を閉じる。</summary>
        public void Close()
        {
            if (m_instance != null)
            {
                // Closing the window leads to Instance_FormClosed, which resets the state and
                // raises FormClosed.
                m_instance.Close();
            }
            else
            {
                // With no window to close, the state is reset here and FormClosed is raised with
                // UserClosing, so listeners are told of the close either way.
                m_visible = false;
                SetChecked(false);
                RaiseFormClosed(this, new FormClosedEventArgs(CloseReason.UserClosing));
            }
        }

        void RaiseFormClosed(object sender, FormClosedEventArgs e)
        {
            FormClosedEventHandler handler = FormClosed;
            if (handler != null)
            {
                handler(sender, e);
            }
        }

        void Instance_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Unhooking and dropping the instance lets the next Show build a fresh window instead
            // of using a closed one.
            m_instance.FormClosed -= Instance_FormClosed;
            m_instance = null;
            m_visible = false;
            SetChecked(false);
            RaiseFormClosed(sender, e);
        }

        void SetChecked(bool value)
        {
            m_settingCheckBox = true;
            m_checkBox.Checked = value;
            m_settingCheckBox = false;
        }

        void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Skips changes made by SetChecked, which already match the window's state.
            if (m_settingCheckBox)
            {
                return;
            }
            if (m_checkBox.Checked)
            {
                Show();
            }
            else
            {
                Close();
            }
        }
    }
}
