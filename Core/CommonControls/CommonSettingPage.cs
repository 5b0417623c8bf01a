/*
 * Shows and edits three shared settings: the grid's depth-scroll speed, the axis description
 * window flag and the skin. The constructor builds the controls, then Init copies current values
 * from the settings singletons and SkinManager into them and remembers the skin active at that
 * moment. Save writes the values back and persists them, then applies the chosen skin by name and
 * hides the parent form if it differs from the remembered one.
 */
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// 共通の設定画面です。
    /// </summary>
    public class CommonSettingPage : SettingControlBase
    {
        private Label ScrollSpeedLabel;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Its selected index is cast straight to and from ScrlSpeed, so the order of the three
        /// items must match that enum's numeric values.
        /// </summary>
        private ComboBox ScrollSpeed;
        private CheckBox ShowAxisDescriptionCheckBox;
        private Label SkinLabel;
        private ComboBox SkinComboBox;

        /// <summary>
        /// 初期化時に選択されていた案を格納するフィールド
        /// </summary>
        private SkinInfo m_selectedSkin;

        /// <summary>
        /// インスタンスを初期化します。
        /// </summary>
        public CommonSettingPage()
        {
            // この呼び出しは、Windows.Forms フォーム デザイナで必要です。
            InitializeComponent();

            // Must follow InitializeComponent, because Init fills the controls created there.
            Init();

        }

        /// <summary>
        /// 使用されているすべてのリソースをクリーンアップします。
        /// </summary>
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
            this.ScrollSpeedLabel = new System.Windows.Forms.Label();
            this.ScrollSpeed = new System.Windows.Forms.ComboBox();
            this.ShowAxisDescriptionCheckBox = new System.Windows.Forms.CheckBox();
            this.SkinLabel = new System.Windows.Forms.Label();
            this.SkinComboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // ScrollSpeedLabel
            // 
            this.ScrollSpeedLabel.AutoSize = true;
            this.ScrollSpeedLabel.Location = new System.Drawing.Point(23, 20);
            this.ScrollSpeedLabel.Name = "ScrollSpeedLabel";
            this.ScrollSpeedLabel.Size = new System.Drawing.Size(142, 12);
            this.ScrollSpeedLabel.TabIndex = 7;
            this.ScrollSpeedLabel.Text = "奥行き方向のスクロール速度";
            // 
            // ScrollSpeed
            // 
            this.ScrollSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ScrollSpeed.FormattingEnabled = true;
            this.ScrollSpeed.Items.AddRange(new object[] {
            "遅い",
            "標準",
            "速い"});
            this.ScrollSpeed.Location = new System.Drawing.Point(185, 16);
            this.ScrollSpeed.Name = "ScrollSpeed";
            this.ScrollSpeed.Size = new System.Drawing.Size(70, 20);
            this.ScrollSpeed.TabIndex = 0;
            // 
            // ShowAxisDescriptionCheckBox
            // 
            this.ShowAxisDescriptionCheckBox.AutoSize = true;
            this.ShowAxisDescriptionCheckBox.Location = new System.Drawing.Point(25, 51);
            this.ShowAxisDescriptionCheckBox.Name = "ShowAxisDescriptionCheckBox";
            this.ShowAxisDescriptionCheckBox.Size = new System.Drawing.Size(233, 16);
            this.ShowAxisDescriptionCheckBox.TabIndex = 1;
            this.ShowAxisDescriptionCheckBox.Text = "ビューを切替えたときに、軸の説明を表示する";
            this.ShowAxisDescriptionCheckBox.UseVisualStyleBackColor = true;
            // 
            // SkinLabel
            // 
            this.SkinLabel.AutoSize = true;
            this.SkinLabel.Location = new System.Drawing.Point(23, 92);
            this.SkinLabel.Name = "SkinLabel";
            this.SkinLabel.Size = new System.Drawing.Size(29, 12);
            this.SkinLabel.TabIndex = 10;
            this.SkinLabel.Text = "配色";
            // 
            // SkinComboBox
            // 
            this.SkinComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.SkinComboBox.FormattingEnabled = true;
            this.SkinComboBox.Location = new System.Drawing.Point(115, 88);
            this.SkinComboBox.Name = "SkinComboBox";
            this.SkinComboBox.Size = new System.Drawing.Size(140, 20);
            this.SkinComboBox.TabIndex = 2;
            // 
            // CommonSettingPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.SkinComboBox);
            this.Controls.Add(this.SkinLabel);
            this.Controls.Add(this.ShowAxisDescriptionCheckBox);
            this.Controls.Add(this.ScrollSpeed);
            this.Controls.Add(this.ScrollSpeedLabel);
            this.DisplayName = "基本";
            this.Name = "CommonSettingPage";
            this.Size = new System.Drawing.Size(277, 118);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        /// <summary>
        /// Speed and checkbox values are persisted before any skin handling, so they are kept even
        /// when the skin part returns early.
        /// </summary>
        public override void Save()
        {
            //グリッドスクロール速度をチェックボックスの内容によって変更する。
            CommonGridViewSettings.Instance.ScrollSpeed = (ScrlSpeed)ScrollSpeed.SelectedIndex;
            CommonGridViewSettings.Instance.Save();

            AxisDescriptionWindowSettings.Instance.ShowAxisDescriptionWindow = ShowAxisDescriptionCheckBox.Checked;
            AxisDescriptionWindowSettings.Instance.Save();

            //配色案が選択されていない場合は、スキンを変更しない。
            if (null == SkinComboBox.SelectedItem)
            {
                // An empty skin list leaves the combo without items, so this return is taken
                // before m_selectedSkin, which is then still null, is read.
                return;
            }

            //スキンが変更されているかチェック
            if (!m_selectedSkin.Name.Equals(SkinComboBox.SelectedItem.ToString()))
            {
                //スキンが変更されているなら、設定画面を非表示にする。
                this.ParentForm.Visible = false;
            }

            //SkinInfoを取得して設定する。
            foreach (SkinInfo skin in SkinManager.Instance.Skins)
            {
                //Nameはユニークであるため、Nameで判定している。
                if (skin.Name.Equals(SkinComboBox.SelectedItem.ToString()))
                {
                    // If no skin carries the selected name, SelectedSkin stays as it was.
                    SkinManager.Instance.SelectedSkin = skin;
                    break;
                }
            }

        }


        /// <summary>
        /// 画面の初期化を行います。 
        /// </summary>
        private void Init()
        {
            //グリッドを取得して、選択されているスクロールスピードを反映する。
            ScrollSpeed.SelectedIndex = (int)CommonGridViewSettings.Instance.ScrollSpeed;

            ShowAxisDescriptionCheckBox.Checked = AxisDescriptionWindowSettings.Instance.ShowAxisDescriptionWindow;

            //配色案が存在するかチェック
            if (SkinManager.Instance.Skins.Count <= 0)
            {
                SkinComboBox.Enabled = false;
            }
            else
            {
                //配色案の取得
                m_selectedSkin = SkinManager.Instance.SelectedSkin;
            }

            // Add returns the new item's index, so items follow the order of Skins; e.g. the third
            // skin gets index 2 and is selected if it equals the current skin. If none equals it,
            // nothing is selected and Save leaves the skin alone.
            foreach (SkinInfo skin in SkinManager.Instance.Skins)
            {
                //ここでのindexは重要で追加された際の要素数に一致する。
                int index = SkinComboBox.Items.Add(skin.Name);
                // Calls Equals on SelectedSkin, so SelectedSkin must not be null whenever Skins
                // has entries.
                if (SkinManager.Instance.SelectedSkin.Equals(skin))
                {
                    SkinComboBox.SelectedIndex = index;
                }
            }
        }
    }
}
