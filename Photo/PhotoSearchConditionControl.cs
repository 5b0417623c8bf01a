/*
 * Edits the four photo filters held by PhotoSearchConditionController and keeps the controls and
 * the conditions in step in both directions. User input is written into the conditions at once by
 * the control event handlers. Change notices from the conditions, such as those after Load or
 * LoadDefault, are copied back to the controls by the Show methods. The m_updating flag is set
 * around every copy in either direction, so that the change a copy itself causes is not sent back.
 * Subscriptions are made in the constructor and removed when the owning window closes or the
 * control is disposed; the two date check boxes are not written to the conditions but are read by
 * the controller's Save.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// 【型】: 写真の絞込み条件入力コントロール
    /// 【機能】 : 絞込みウィンドウ (SearchConditionWindow) に置かれ、
    /// <see cref="PhotoSearchConditionController"/> が持つ四つの条件
    /// （撮影期間、撮影月日、人物、カメラの機種）を表示・編集します。
    /// </summary>
    /// <remarks>
    /// 入力した値はその場で各条件に書き込みます。保存と読み込みは絞込みウィンドウがコントローラの
    /// Save / Load を呼んで行い、撮影期間と撮影月日を使うかどうかだけは、コントローラの Save が
    /// このコントロールの <see cref="PhotographingPeriodEnabled"/> と
    /// <see cref="PhotographingDateEnabled"/> から読みます。
    /// </remarks>
    public class PhotoSearchConditionControl : SearchConditionViewItemBase
    {
        #region デザイナ変数

        /// <summary>
        /// 撮影期間で絞り込むかどうか
        /// </summary>
        private CheckBox PhotographingPeriodCheckBox;
        /// <summary>
        /// 撮影期間の開始日
        /// </summary>
        private DateTimePicker BeginningDatePicker;
        /// <summary>
        /// 「～」
        /// </summary>
        private Label PeriodSeparatorLabel;
        /// <summary>
        /// 撮影期間の終了日
        /// </summary>
        private DateTimePicker EndingDatePicker;

        /// <summary>
        /// 撮影月日で絞り込むかどうか
        /// </summary>
        private CheckBox PhotographingDateCheckBox;
        /// <summary>
        /// 「開始」
        /// </summary>
        private Label BeginningLabel;
        /// <summary>
        /// 開始の年
        /// </summary>
        private ComboBox BeginningYearComboBox;
        /// <summary>
        /// 開始の「年」
        /// </summary>
        private Label BeginningYearLabel;
        /// <summary>
        /// 開始の月
        /// </summary>
        private ComboBox BeginningMonthComboBox;
        /// <summary>
        /// 開始の「月」
        /// </summary>
        private Label BeginningMonthLabel;
        /// <summary>
        /// 開始の日
        /// </summary>
        private ComboBox BeginningDayComboBox;
        /// <summary>
        /// 開始の「日」
        /// </summary>
        private Label BeginningDayLabel;
        /// <summary>
        /// 「終了」
        /// </summary>
        private Label EndingLabel;
        /// <summary>
        /// 終了の年
        /// </summary>
        private ComboBox EndingYearComboBox;
        /// <summary>
        /// 終了の「年」
        /// </summary>
        private Label EndingYearLabel;
        /// <summary>
        /// 終了の月
        /// </summary>
        private ComboBox EndingMonthComboBox;
        /// <summary>
        /// 終了の「月」
        /// </summary>
        private Label EndingMonthLabel;
        /// <summary>
        /// 終了の日
        /// </summary>
        private ComboBox EndingDayComboBox;
        /// <summary>
        /// 終了の「日」
        /// </summary>
        private Label EndingDayLabel;

        /// <summary>
        /// 人物で絞り込むかどうか
        /// </summary>
        private CheckBox PhotographicObjectCheckBox;
        /// <summary>
        /// 人物が写っている写真
        /// </summary>
        private RadioButton PersonRadioButton;
        /// <summary>
        /// 人物が写っていない写真
        /// </summary>
        private RadioButton LandscapeRadioButton;

        /// <summary>
        /// カメラの機種で絞り込むかどうか
        /// </summary>
        private CheckBox CameraModelCheckBox;
        /// <summary>
        /// カメラの機種の一覧
        /// </summary>
        private CheckedListBox CameraModelCheckedListBox;

        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.Container components = null;

        #endregion

        #region フィールド

        /// <summary>
        /// 表示・編集する条件を持つコントローラ
        /// </summary>
        private PhotoSearchConditionController m_controller;

        /// <summary>
        /// 変更を通知するために購読している撮影期間の条件
        /// </summary>
        private DateTimePeriodSearchCondition m_dateTimePeriodCondition;

        /// <summary>
        /// 変更を通知するために購読している撮影月日の条件
        /// </summary>
        private MonthDaySearchCondition m_monthDayCondition;

        /// <summary>
        /// 変更を通知するために購読している人物の条件
        /// </summary>
        private PhotographicObjectSearchCondition m_photographicObjectCondition;

        /// <summary>
        /// 変更を通知するために購読しているカメラの機種の条件
        /// </summary>
        private CameraModelSearchCondition m_cameraModelCondition;

        /// <summary>
        /// 条件の値をコントロールに写している間は true。その間のコントロールの変更を条件に書き戻さない。
        /// </summary>
        private bool m_updating;

        /// <summary>
        /// 年・月・日のコンボボックスで「指定なし」を表す項目の文字列
        /// </summary>
        private string m_notSpecifiedText;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 写真の絞込み条件入力コントロールを初期化し、コントローラの入力コントロールとして登録します。
        /// </summary>
        /// <param name="controller">表示・編集する条件を持つコントローラ</param>
        public PhotoSearchConditionControl(PhotoSearchConditionController controller)
            : base()
        {
            // Set to true only after setup finishes; otherwise the finally block disposes the
            // partly built control and the exception passes on to the caller.
            bool success = false;
            try
            {
                if (controller == null)
                {
                    throw new ArgumentNullException("controller");
                }

                InitializeComponent();

                m_controller = controller;
                // The controller's Save reads the two date flags back from this control.
                m_controller.Control = this;

                // Subscribes before ShowConditions copies the values; that copy runs with
                // m_updating set, so the control events it raises write nothing back.
                AttachConditions();
                ShowConditions();

                success = true;
            }
            finally
            {
                if (!success)
                {
                    base.Dispose(true);
                }
            }
        }

        #endregion

        #region コンポーネント デザイナで生成されたコード

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            PhotoSearchConditionControlResources resources = new PhotoSearchConditionControlResources();
            this.PhotographingPeriodCheckBox = new System.Windows.Forms.CheckBox();
            this.BeginningDatePicker = new System.Windows.Forms.DateTimePicker();
            this.PeriodSeparatorLabel = new System.Windows.Forms.Label();
            this.EndingDatePicker = new System.Windows.Forms.DateTimePicker();
            this.PhotographingDateCheckBox = new System.Windows.Forms.CheckBox();
            this.BeginningLabel = new System.Windows.Forms.Label();
            this.BeginningYearComboBox = new System.Windows.Forms.ComboBox();
            this.BeginningYearLabel = new System.Windows.Forms.Label();
            this.BeginningMonthComboBox = new System.Windows.Forms.ComboBox();
            this.BeginningMonthLabel = new System.Windows.Forms.Label();
            this.BeginningDayComboBox = new System.Windows.Forms.ComboBox();
            this.BeginningDayLabel = new System.Windows.Forms.Label();
            this.EndingLabel = new System.Windows.Forms.Label();
            this.EndingYearComboBox = new System.Windows.Forms.ComboBox();
            this.EndingYearLabel = new System.Windows.Forms.Label();
            this.EndingMonthComboBox = new System.Windows.Forms.ComboBox();
            this.EndingMonthLabel = new System.Windows.Forms.Label();
            this.EndingDayComboBox = new System.Windows.Forms.ComboBox();
            this.EndingDayLabel = new System.Windows.Forms.Label();
            this.PhotographicObjectCheckBox = new System.Windows.Forms.CheckBox();
            this.PersonRadioButton = new System.Windows.Forms.RadioButton();
            this.LandscapeRadioButton = new System.Windows.Forms.RadioButton();
            this.CameraModelCheckBox = new System.Windows.Forms.CheckBox();
            this.CameraModelCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.SuspendLayout();
            // 
            // PhotographingPeriodCheckBox
            // 
            this.PhotographingPeriodCheckBox.AutoSize = true;
            this.PhotographingPeriodCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.PhotographingPeriodCheckBox.Location = new System.Drawing.Point(3, 6);
            this.PhotographingPeriodCheckBox.Name = "PhotographingPeriodCheckBox";
            this.PhotographingPeriodCheckBox.Size = new System.Drawing.Size(72, 16);
            this.PhotographingPeriodCheckBox.TabIndex = 0;
            this.PhotographingPeriodCheckBox.Text = resources.GetString("PhotographingPeriodCheckBox.Text");
            this.PhotographingPeriodCheckBox.UseVisualStyleBackColor = false;
            this.PhotographingPeriodCheckBox.CheckedChanged += new System.EventHandler(this.PhotographingPeriodCheckBox_CheckedChanged);
            // 
            // BeginningDatePicker
            // 
            this.BeginningDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.BeginningDatePicker.Location = new System.Drawing.Point(104, 4);
            this.BeginningDatePicker.Name = "BeginningDatePicker";
            this.BeginningDatePicker.Size = new System.Drawing.Size(120, 19);
            this.BeginningDatePicker.TabIndex = 1;
            this.BeginningDatePicker.ValueChanged += new System.EventHandler(this.BeginningDatePicker_ValueChanged);
            // 
            // PeriodSeparatorLabel
            // 
            this.PeriodSeparatorLabel.AutoSize = true;
            this.PeriodSeparatorLabel.BackColor = System.Drawing.Color.Transparent;
            this.PeriodSeparatorLabel.Location = new System.Drawing.Point(230, 8);
            this.PeriodSeparatorLabel.Name = "PeriodSeparatorLabel";
            this.PeriodSeparatorLabel.Size = new System.Drawing.Size(17, 12);
            this.PeriodSeparatorLabel.TabIndex = 2;
            this.PeriodSeparatorLabel.Text = resources.GetString("PeriodSeparatorLabel.Text");
            // 
            // EndingDatePicker
            // 
            this.EndingDatePicker.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.EndingDatePicker.Location = new System.Drawing.Point(253, 4);
            this.EndingDatePicker.Name = "EndingDatePicker";
            this.EndingDatePicker.Size = new System.Drawing.Size(120, 19);
            this.EndingDatePicker.TabIndex = 3;
            this.EndingDatePicker.ValueChanged += new System.EventHandler(this.EndingDatePicker_ValueChanged);
            // 
            // PhotographingDateCheckBox
            // 
            this.PhotographingDateCheckBox.AutoSize = true;
            this.PhotographingDateCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.PhotographingDateCheckBox.Location = new System.Drawing.Point(3, 36);
            this.PhotographingDateCheckBox.Name = "PhotographingDateCheckBox";
            this.PhotographingDateCheckBox.Size = new System.Drawing.Size(72, 16);
            this.PhotographingDateCheckBox.TabIndex = 4;
            this.PhotographingDateCheckBox.Text = resources.GetString("PhotographingDateCheckBox.Text");
            this.PhotographingDateCheckBox.UseVisualStyleBackColor = false;
            this.PhotographingDateCheckBox.CheckedChanged += new System.EventHandler(this.PhotographingDateCheckBox_CheckedChanged);
            // 
            // BeginningLabel
            // 
            this.BeginningLabel.AutoSize = true;
            this.BeginningLabel.BackColor = System.Drawing.Color.Transparent;
            this.BeginningLabel.Location = new System.Drawing.Point(104, 37);
            this.BeginningLabel.Name = "BeginningLabel";
            this.BeginningLabel.Size = new System.Drawing.Size(29, 12);
            this.BeginningLabel.TabIndex = 5;
            this.BeginningLabel.Text = resources.GetString("BeginningLabel.Text");
            // 
            // BeginningYearComboBox
            // 
            this.BeginningYearComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BeginningYearComboBox.Location = new System.Drawing.Point(142, 33);
            this.BeginningYearComboBox.MaxDropDownItems = 12;
            this.BeginningYearComboBox.Name = "BeginningYearComboBox";
            this.BeginningYearComboBox.Size = new System.Drawing.Size(60, 20);
            this.BeginningYearComboBox.TabIndex = 6;
            this.BeginningYearComboBox.SelectedIndexChanged += new System.EventHandler(this.MonthDayComboBox_SelectedIndexChanged);
            // 
            // BeginningYearLabel
            // 
            this.BeginningYearLabel.AutoSize = true;
            this.BeginningYearLabel.BackColor = System.Drawing.Color.Transparent;
            this.BeginningYearLabel.Location = new System.Drawing.Point(204, 37);
            this.BeginningYearLabel.Name = "BeginningYearLabel";
            this.BeginningYearLabel.Size = new System.Drawing.Size(17, 12);
            this.BeginningYearLabel.TabIndex = 7;
            this.BeginningYearLabel.Text = resources.GetString("YearLabel.Text");
            // 
            // BeginningMonthComboBox
            // 
            this.BeginningMonthComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BeginningMonthComboBox.Location = new System.Drawing.Point(228, 33);
            this.BeginningMonthComboBox.MaxDropDownItems = 13;
            this.BeginningMonthComboBox.Name = "BeginningMonthComboBox";
            this.BeginningMonthComboBox.Size = new System.Drawing.Size(44, 20);
            this.BeginningMonthComboBox.TabIndex = 8;
            this.BeginningMonthComboBox.SelectedIndexChanged += new System.EventHandler(this.MonthDayComboBox_SelectedIndexChanged);
            // 
            // BeginningMonthLabel
            // 
            this.BeginningMonthLabel.AutoSize = true;
            this.BeginningMonthLabel.BackColor = System.Drawing.Color.Transparent;
            this.BeginningMonthLabel.Location = new System.Drawing.Point(274, 37);
            this.BeginningMonthLabel.Name = "BeginningMonthLabel";
            this.BeginningMonthLabel.Size = new System.Drawing.Size(17, 12);
            this.BeginningMonthLabel.TabIndex = 9;
            this.BeginningMonthLabel.Text = resources.GetString("MonthLabel.Text");
            // 
            // BeginningDayComboBox
            // 
            this.BeginningDayComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.BeginningDayComboBox.Location = new System.Drawing.Point(298, 33);
            this.BeginningDayComboBox.MaxDropDownItems = 16;
            this.BeginningDayComboBox.Name = "BeginningDayComboBox";
            this.BeginningDayComboBox.Size = new System.Drawing.Size(44, 20);
            this.BeginningDayComboBox.TabIndex = 10;
            this.BeginningDayComboBox.SelectedIndexChanged += new System.EventHandler(this.MonthDayComboBox_SelectedIndexChanged);
            // 
            // BeginningDayLabel
            // 
            this.BeginningDayLabel.AutoSize = true;
            this.BeginningDayLabel.BackColor = System.Drawing.Color.Transparent;
            this.BeginningDayLabel.Location = new System.Drawing.Point(344, 37);
            this.BeginningDayLabel.Name = "BeginningDayLabel";
            this.BeginningDayLabel.Size = new System.Drawing.Size(17, 12);
            this.BeginningDayLabel.TabIndex = 11;
            this.BeginningDayLabel.Text = resources.GetString("DayLabel.Text");
            // 
            // EndingLabel
            // 
            this.EndingLabel.AutoSize = true;
            this.EndingLabel.BackColor = System.Drawing.Color.Transparent;
            this.EndingLabel.Location = new System.Drawing.Point(104, 63);
            this.EndingLabel.Name = "EndingLabel";
            this.EndingLabel.Size = new System.Drawing.Size(29, 12);
            this.EndingLabel.TabIndex = 12;
            this.EndingLabel.Text = resources.GetString("EndingLabel.Text");
            // 
            // EndingYearComboBox
            // 
            this.EndingYearComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.EndingYearComboBox.Location = new System.Drawing.Point(142, 59);
            this.EndingYearComboBox.MaxDropDownItems = 12;
            this.EndingYearComboBox.Name = "EndingYearComboBox";
            this.EndingYearComboBox.Size = new System.Drawing.Size(60, 20);
            this.EndingYearComboBox.TabIndex = 13;
            this.EndingYearComboBox.SelectedIndexChanged += new System.EventHandler(this.MonthDayComboBox_SelectedIndexChanged);
            // 
            // EndingYearLabel
            // 
            this.EndingYearLabel.AutoSize = true;
            this.EndingYearLabel.BackColor = System.Drawing.Color.Transparent;
            this.EndingYearLabel.Location = new System.Drawing.Point(204, 63);
            this.EndingYearLabel.Name = "EndingYearLabel";
            this.EndingYearLabel.Size = new System.Drawing.Size(17, 12);
            this.EndingYearLabel.TabIndex = 14;
            this.EndingYearLabel.Text = resources.GetString("YearLabel.Text");
            // 
            // EndingMonthComboBox
            // 
            this.EndingMonthComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.EndingMonthComboBox.Location = new System.Drawing.Point(228, 59);
            this.EndingMonthComboBox.MaxDropDownItems = 13;
            this.EndingMonthComboBox.Name = "EndingMonthComboBox";
            this.EndingMonthComboBox.Size = new System.Drawing.Size(44, 20);
            this.EndingMonthComboBox.TabIndex = 15;
            this.EndingMonthComboBox.SelectedIndexChanged += new System.EventHandler(this.MonthDayComboBox_SelectedIndexChanged);
            // 
            // EndingMonthLabel
            // 
            this.EndingMonthLabel.AutoSize = true;
            this.EndingMonthLabel.BackColor = System.Drawing.Color.Transparent;
            this.EndingMonthLabel.Location = new System.Drawing.Point(274, 63);
            this.EndingMonthLabel.Name = "EndingMonthLabel";
            this.EndingMonthLabel.Size = new System.Drawing.Size(17, 12);
            this.EndingMonthLabel.TabIndex = 16;
            this.EndingMonthLabel.Text = resources.GetString("MonthLabel.Text");
            // 
            // EndingDayComboBox
            // 
            this.EndingDayComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.EndingDayComboBox.Location = new System.Drawing.Point(298, 59);
            this.EndingDayComboBox.MaxDropDownItems = 16;
            this.EndingDayComboBox.Name = "EndingDayComboBox";
            this.EndingDayComboBox.Size = new System.Drawing.Size(44, 20);
            this.EndingDayComboBox.TabIndex = 17;
            this.EndingDayComboBox.SelectedIndexChanged += new System.EventHandler(this.MonthDayComboBox_SelectedIndexChanged);
            // 
            // EndingDayLabel
            // 
            this.EndingDayLabel.AutoSize = true;
            this.EndingDayLabel.BackColor = System.Drawing.Color.Transparent;
            this.EndingDayLabel.Location = new System.Drawing.Point(344, 63);
            this.EndingDayLabel.Name = "EndingDayLabel";
            this.EndingDayLabel.Size = new System.Drawing.Size(17, 12);
            this.EndingDayLabel.TabIndex = 18;
            this.EndingDayLabel.Text = resources.GetString("DayLabel.Text");
            // 
            // PhotographicObjectCheckBox
            // 
            this.PhotographicObjectCheckBox.AutoSize = true;
            this.PhotographicObjectCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.PhotographicObjectCheckBox.Location = new System.Drawing.Point(3, 92);
            this.PhotographicObjectCheckBox.Name = "PhotographicObjectCheckBox";
            this.PhotographicObjectCheckBox.Size = new System.Drawing.Size(48, 16);
            this.PhotographicObjectCheckBox.TabIndex = 19;
            this.PhotographicObjectCheckBox.Text = resources.GetString("PhotographicObjectCheckBox.Text");
            this.PhotographicObjectCheckBox.UseVisualStyleBackColor = false;
            this.PhotographicObjectCheckBox.CheckedChanged += new System.EventHandler(this.PhotographicObjectCheckBox_CheckedChanged);
            // 
            // PersonRadioButton
            // 
            this.PersonRadioButton.AutoSize = true;
            this.PersonRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.PersonRadioButton.Checked = true;
            this.PersonRadioButton.Location = new System.Drawing.Point(104, 92);
            this.PersonRadioButton.Name = "PersonRadioButton";
            this.PersonRadioButton.Size = new System.Drawing.Size(131, 16);
            this.PersonRadioButton.TabIndex = 20;
            this.PersonRadioButton.TabStop = true;
            this.PersonRadioButton.Text = resources.GetString("PersonRadioButton.Text");
            this.PersonRadioButton.UseVisualStyleBackColor = false;
            this.PersonRadioButton.CheckedChanged += new System.EventHandler(this.PhotographicObjectRadioButton_CheckedChanged);
            // 
            // LandscapeRadioButton
            // 
            this.LandscapeRadioButton.AutoSize = true;
            this.LandscapeRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.LandscapeRadioButton.Location = new System.Drawing.Point(104, 112);
            this.LandscapeRadioButton.Name = "LandscapeRadioButton";
            this.LandscapeRadioButton.Size = new System.Drawing.Size(143, 16);
            this.LandscapeRadioButton.TabIndex = 21;
            this.LandscapeRadioButton.Text = resources.GetString("LandscapeRadioButton.Text");
            this.LandscapeRadioButton.UseVisualStyleBackColor = false;
            this.LandscapeRadioButton.CheckedChanged += new System.EventHandler(this.PhotographicObjectRadioButton_CheckedChanged);
            // 
            // CameraModelCheckBox
            // 
            this.CameraModelCheckBox.AutoSize = true;
            this.CameraModelCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.CameraModelCheckBox.Location = new System.Drawing.Point(3, 142);
            this.CameraModelCheckBox.Name = "CameraModelCheckBox";
            this.CameraModelCheckBox.Size = new System.Drawing.Size(84, 16);
            this.CameraModelCheckBox.TabIndex = 22;
            this.CameraModelCheckBox.Text = resources.GetString("CameraModelCheckBox.Text");
            this.CameraModelCheckBox.UseVisualStyleBackColor = false;
            this.CameraModelCheckBox.CheckedChanged += new System.EventHandler(this.CameraModelCheckBox_CheckedChanged);
            // 
            // CameraModelCheckedListBox
            // 
            this.CameraModelCheckedListBox.CheckOnClick = true;
            this.CameraModelCheckedListBox.FormattingEnabled = true;
            this.CameraModelCheckedListBox.IntegralHeight = false;
            this.CameraModelCheckedListBox.Location = new System.Drawing.Point(104, 140);
            this.CameraModelCheckedListBox.Name = "CameraModelCheckedListBox";
            this.CameraModelCheckedListBox.Size = new System.Drawing.Size(269, 70);
            this.CameraModelCheckedListBox.TabIndex = 23;
            this.CameraModelCheckedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.CameraModelCheckedListBox_ItemCheck);
            // 
            // PhotoSearchConditionControl
            // 
            // Scales with the filter window it is placed in, so it keeps fitting the group box.
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.PhotographingPeriodCheckBox);
            this.Controls.Add(this.BeginningDatePicker);
            this.Controls.Add(this.PeriodSeparatorLabel);
            this.Controls.Add(this.EndingDatePicker);
            this.Controls.Add(this.PhotographingDateCheckBox);
            this.Controls.Add(this.BeginningLabel);
            this.Controls.Add(this.BeginningYearComboBox);
            this.Controls.Add(this.BeginningYearLabel);
            this.Controls.Add(this.BeginningMonthComboBox);
            this.Controls.Add(this.BeginningMonthLabel);
            this.Controls.Add(this.BeginningDayComboBox);
            this.Controls.Add(this.BeginningDayLabel);
            this.Controls.Add(this.EndingLabel);
            this.Controls.Add(this.EndingYearComboBox);
            this.Controls.Add(this.EndingYearLabel);
            this.Controls.Add(this.EndingMonthComboBox);
            this.Controls.Add(this.EndingMonthLabel);
            this.Controls.Add(this.EndingDayComboBox);
            this.Controls.Add(this.EndingDayLabel);
            this.Controls.Add(this.PhotographicObjectCheckBox);
            this.Controls.Add(this.PersonRadioButton);
            this.Controls.Add(this.LandscapeRadioButton);
            this.Controls.Add(this.CameraModelCheckBox);
            this.Controls.Add(this.CameraModelCheckedListBox);
            // Placed at the top of the filter window's group box; the window grows by this control's
            // height, and the Clear button, anchored to the bottom, ends up below the left column.
            this.Location = new System.Drawing.Point(6, 18);
            this.Name = "PhotoSearchConditionControl";
            this.Size = new System.Drawing.Size(383, 216);
            this.m_notSpecifiedText = resources.GetString("NotSpecifiedItem.Text");
            this.ResumeLayout(false);
            this.PerformLayout();
            resources.Dispose();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 撮影期間で絞り込むかどうかを取得します。コントローラの Save が撮影期間の条件の Active に写します。
        /// </summary>
        public bool PhotographingPeriodEnabled
        {
            get { return PhotographingPeriodCheckBox.Checked; }
        }

        /// <summary>
        /// 撮影月日で絞り込むかどうかを取得します。コントローラの Save が撮影月日の条件の Active に写します。
        /// </summary>
        public bool PhotographingDateEnabled
        {
            get { return PhotographingDateCheckBox.Checked; }
        }

        /// <summary>
        /// 絞込み条件（<see cref="PhotoSearchConditionController"/>）を取得します。
        /// </summary>
        public override ISearchCondition SearchCondition
        {
            // The controller is handed out as the single ISearchCondition for this control.
            get { return m_controller; }
        }

        #endregion

        #region パブリックメソッド

        /// <summary>
        /// 絞込みウィンドウの OK / 適用で呼ばれ、使う条件が正しいかを各条件の検証で確かめます。
        /// 正しくなければメッセージを出して false を返し、ウィンドウは閉じられません。
        /// </summary>
        /// <returns>条件が正しければ true</returns>
        public override bool VerifyCondition()
        {
            // While the filter is switched off in the window this control is disabled, and the
            // conditions are not used.
            if (!this.Enabled)
            {
                return true;
            }

            // Only checked filters are verified; an unchecked one may hold any values, since the
            // controller's Save makes it inactive.
            if (PhotographingPeriodCheckBox.Checked)
            {
                // The values are read from the condition rather than the pickers, because the
                // pickers' handlers have already written them there.
                DateTimePeriodSearchCondition period = m_controller.DateTimePeriodCondition;
                if (!period.VerifyValidCondition(period.BeginningDate, period.EndingDate))
                {
                    ShowMessage("InvalidPeriodMessage");
                    // Focus moves to the end date picker so the period can be corrected there.
                    EndingDatePicker.Focus();
                    return false;
                }
            }

            if (PhotographingDateCheckBox.Checked)
            {
                MonthDaySearchCondition monthDay = m_controller.MonthDayCondition;
                if (!monthDay.VerifyValidCondition(
                    monthDay.BeginningYear, monthDay.BeginningMonth, monthDay.BeginningDay,
                    monthDay.EndingYear, monthDay.EndingMonth, monthDay.EndingDay))
                {
                    // Unlike the period check, this one moves focus to no field.
                    ShowMessage("InvalidMonthDayMessage");
                    return false;
                }
            }

            return true;
        }

        #endregion

        #region プロテクトメソッド

        /// <summary>
        /// 絞込みウィンドウが閉じたら、条件の変更通知の購読をやめ、OK・適用で保存していない変更
        /// （キャンセル、閉じるボタン）を捨てて保存した条件に戻します。
        /// </summary>
        protected override void OnOwnerFormClosed()
        {
            // Unsubscribes first, so the notices raised by Load do not update the controls of a
            // window that is closing. Load then restores the last saved state, or the defaults if
            // nothing was saved, which drops any edits not saved with OK or Apply.
            DetachConditions();
            m_controller.Load();
            base.OnOwnerFormClosed();
        }

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    // The conditions belong to the controller and may outlive this control;
                    // removing the handlers stops them from holding and calling it after disposal.
                    DetachConditions();
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        #endregion

        #region 内部メソッド

        /// <summary>
        /// コントローラが今持っている四つの条件の変更通知を購読します。
        /// </summary>
        private void AttachConditions()
        {
            // The subscribed instances are kept so that DetachConditions removes the handlers from
            // the same objects, even if the controller later returns different ones.
            m_dateTimePeriodCondition = m_controller.DateTimePeriodCondition;
            m_monthDayCondition = m_controller.MonthDayCondition;
            m_photographicObjectCondition = m_controller.PhotographicObjectCondition;
            m_cameraModelCondition = m_controller.CameraModelCondition;

            m_dateTimePeriodCondition.PropertyChanged += DateTimePeriodCondition_PropertyChanged;
            m_monthDayCondition.PropertyChanged += MonthDayCondition_PropertyChanged;
            m_photographicObjectCondition.PropertyChanged += PhotographicObjectCondition_PropertyChanged;
            // The camera condition is watched through its EnabledIndexes collection rather than
            // through PropertyChanged.
            m_cameraModelCondition.EnabledIndexes.CollectionChanged += CameraModelEnabledIndexes_CollectionChanged;
        }

        /// <summary>
        /// 条件の変更通知の購読をやめます。二度呼ばれても構いません。
        /// </summary>
        private void DetachConditions()
        {
            // Setting each field to null after removing its handler is what makes repeated calls
            // harmless; both OnOwnerFormClosed and Dispose call this method.
            if (m_dateTimePeriodCondition != null)
            {
                m_dateTimePeriodCondition.PropertyChanged -= DateTimePeriodCondition_PropertyChanged;
                m_dateTimePeriodCondition = null;
            }
            if (m_monthDayCondition != null)
            {
                m_monthDayCondition.PropertyChanged -= MonthDayCondition_PropertyChanged;
                m_monthDayCondition = null;
            }
            if (m_photographicObjectCondition != null)
            {
                m_photographicObjectCondition.PropertyChanged -= PhotographicObjectCondition_PropertyChanged;
                m_photographicObjectCondition = null;
            }
            if (m_cameraModelCondition != null)
            {
                m_cameraModelCondition.EnabledIndexes.CollectionChanged -= CameraModelEnabledIndexes_CollectionChanged;
                m_cameraModelCondition = null;
            }
        }

        /// <summary>
        /// 四つの条件と、撮影期間・撮影月日を使うかどうかをコントロールに写します。
        /// </summary>
        private void ShowConditions()
        {
            // Held for the whole copy, so the CheckedChanged, SelectedIndexChanged and ItemCheck
            // events raised by these assignments write nothing into the conditions.
            m_updating = true;
            try
            {
                // The check boxes mirror Active, and their handlers only refresh the enabled
                // states, so Active itself stays unchanged until the controller's Save.
                PhotographingPeriodCheckBox.Checked = m_controller.DateTimePeriodCondition.Active;
                PhotographingDateCheckBox.Checked = m_controller.MonthDayCondition.Active;

                // The year lists run over the years that have photos.
                int firstYear = DateTime.Today.Year;
                int lastYear = firstYear;
                // The first and last entries are taken as the earliest and latest years, so the
                // list is read as sorted in ascending order; six years of photos give a year list
                // of seven items, with the not-specified item first.
                IList<DateTime> dates = PhotographingDateTimeManager.Instance.ValueList;
                if (dates.Count > 0)
                {
                    firstYear = dates[0].Year;
                    lastYear = dates[dates.Count - 1].Year;
                }
                // Both lists get the same range; a condition year outside it is inserted later by
                // SelectValue in ShowMonthDay.
                FillYearComboBox(BeginningYearComboBox, firstYear, lastYear);
                FillYearComboBox(EndingYearComboBox, firstYear, lastYear);
                // Twelve months plus the not-specified item make 13 entries. The day lists are
                // filled in ShowMonthDay, once the months are known.
                FillNumberComboBox(BeginningMonthComboBox, 12);
                FillNumberComboBox(EndingMonthComboBox, 12);

                // The camera list holds the models of the library, in the order the condition's
                // indexes refer to.
                CameraModelCheckedListBox.Items.Clear();
                foreach (string model in m_controller.CameraModelCondition.MetadataValueList)
                {
                    CameraModelCheckedListBox.Items.Add(model);
                }
                // Any enabled model switches the filter on, and an empty list leaves it off.
                CameraModelCheckBox.Checked = m_controller.CameraModelCondition.EnabledIndexes.Count > 0;
            }
            finally
            {
                m_updating = false;
            }

            // Called after the finally block because each Show method sets and clears m_updating
            // itself.
            ShowDateTimePeriod();
            ShowMonthDay();
            ShowPhotographicObject();
            ShowCameraModels();
            UpdateEnabledStates();
        }

        /// <summary>
        /// 撮影期間の条件をコントロールに写します。
        /// </summary>
        private void ShowDateTimePeriod()
        {
            m_updating = true;
            try
            {
                // Setting Value raises ValueChanged, and m_updating keeps that handler from
                // writing the same date back.
                BeginningDatePicker.Value = m_controller.DateTimePeriodCondition.BeginningDate;
                EndingDatePicker.Value = m_controller.DateTimePeriodCondition.EndingDate;
            }
            finally
            {
                m_updating = false;
            }
        }

        /// <summary>
        /// 撮影月日の条件をコントロールに写します。
        /// </summary>
        private void ShowMonthDay()
        {
            MonthDaySearchCondition condition = m_controller.MonthDayCondition;
            m_updating = true;
            try
            {
                // Each month is selected before its day list is rebuilt, since the number of days
                // depends on the month, and the day is selected last. With BeginningMonth 4 the
                // day list gets 30 days, and a BeginningDay of -1 selects the not-specified item.
                SelectValue(BeginningYearComboBox, condition.BeginningYear);
                SelectValue(BeginningMonthComboBox, condition.BeginningMonth);
                FillNumberComboBox(BeginningDayComboBox, GetDaysInMonth(condition.BeginningMonth));
                SelectValue(BeginningDayComboBox, condition.BeginningDay);

                SelectValue(EndingYearComboBox, condition.EndingYear);
                SelectValue(EndingMonthComboBox, condition.EndingMonth);
                FillNumberComboBox(EndingDayComboBox, GetDaysInMonth(condition.EndingMonth));
                SelectValue(EndingDayComboBox, condition.EndingDay);
            }
            finally
            {
                m_updating = false;
            }
        }

        /// <summary>
        /// 人物の条件をコントロールに写します。0 はすべて、1 は人物が写っている写真、2 は写っていない写真です。
        /// </summary>
        private void ShowPhotographicObject()
        {
            // For 0 only the check box is cleared; the radio buttons keep their last choice and
            // are disabled by UpdateEnabledStates.
            int searchingObject = m_controller.PhotographicObjectCondition.SearchingObject;
            m_updating = true;
            try
            {
                PhotographicObjectCheckBox.Checked = searchingObject != 0;
                if (searchingObject == 2)
                {
                    LandscapeRadioButton.Checked = true;
                }
                else if (searchingObject == 1)
                {
                    PersonRadioButton.Checked = true;
                }
            }
            finally
            {
                m_updating = false;
            }
            // Called here as well, because CheckedChanged is not raised when the check box already
            // had the value being shown.
            UpdateEnabledStates();
        }

        /// <summary>
        /// カメラの機種の条件で選ばれている機種にチェックを付けます。
        /// </summary>
        private void ShowCameraModels()
        {
            m_updating = true;
            try
            {
                IList<int> enabledIndexes = m_controller.CameraModelCondition.EnabledIndexes;
                for (int i = 0; i < CameraModelCheckedListBox.Items.Count; i++)
                {
                    // SetItemChecked raises ItemCheck, and m_updating stops that handler from
                    // editing EnabledIndexes while it is being read here.
                    CameraModelCheckedListBox.SetItemChecked(i, enabledIndexes.Contains(i));
                }
                // This can only turn the filter on; turning it off when the list becomes empty is
                // done by CameraModelEnabledIndexes_CollectionChanged.
                if (enabledIndexes.Count > 0)
                {
                    CameraModelCheckBox.Checked = true;
                }
            }
            finally
            {
                m_updating = false;
            }
            UpdateEnabledStates();
        }

        /// <summary>
        /// チェックボックスに合わせて、各条件の入力欄を有効・無効にします。
        /// </summary>
        private void UpdateEnabledStates()
        {
            // Every input follows its check box. The check box handlers call this even while
            // m_updating is set, so the enabled states never lag behind a copied value.
            bool period = PhotographingPeriodCheckBox.Checked;
            BeginningDatePicker.Enabled = period;
            EndingDatePicker.Enabled = period;

            bool monthDay = PhotographingDateCheckBox.Checked;
            BeginningYearComboBox.Enabled = monthDay;
            BeginningMonthComboBox.Enabled = monthDay;
            BeginningDayComboBox.Enabled = monthDay;
            EndingYearComboBox.Enabled = monthDay;
            EndingMonthComboBox.Enabled = monthDay;
            EndingDayComboBox.Enabled = monthDay;

            bool photographicObject = PhotographicObjectCheckBox.Checked;
            PersonRadioButton.Enabled = photographicObject;
            LandscapeRadioButton.Enabled = photographicObject;

            CameraModelCheckedListBox.Enabled = CameraModelCheckBox.Checked;
        }

        /// <summary>
        /// 人物の条件に、チェックボックスとラジオボタンの選択を書き込みます。
        /// </summary>
        private void WritePhotographicObject()
        {
            // Writes 0 when the filter is off, otherwise 2 for LandscapeRadioButton and 1 for
            // PersonRadioButton; with the check box on and Landscape chosen, 2 is written.
            int searchingObject = 0;
            if (PhotographicObjectCheckBox.Checked)
            {
                searchingObject = LandscapeRadioButton.Checked ? 2 : 1;
            }
            // Set while writing, so the condition's SearchingObject notice does not run
            // ShowPhotographicObject and reset the controls being edited.
            m_updating = true;
            try
            {
                m_controller.PhotographicObjectCondition.SearchingObject = searchingObject;
            }
            finally
            {
                m_updating = false;
            }
        }

        /// <summary>
        /// 年のコンボボックスに「指定なし」と指定の範囲の年を並べます。
        /// </summary>
        private void FillYearComboBox(ComboBox comboBox, int firstYear, int lastYear)
        {
            // Clearing drops the selection, so callers select a value afterwards. Index 0 holds
            // the not-specified string and every later item is an int year, which GetValue and
            // SelectValue depend on.
            comboBox.Items.Clear();
            comboBox.Items.Add(m_notSpecifiedText);
            for (int year = firstYear; year <= lastYear; year++)
            {
                comboBox.Items.Add(year);
            }
        }

        /// <summary>
        /// 月・日のコンボボックスに「指定なし」と 1 から count までを並べます。選択は保ちます。
        /// </summary>
        private void FillNumberComboBox(ComboBox comboBox, int count)
        {
            // When the length is unchanged, the list and its selection are left alone; changing
            // from one 31-day month to another rebuilds nothing.
            if (comboBox.Items.Count == count + 1)
            {
                return;
            }
            // Read before Clear, which loses the selection. An empty list gives -1, so the first
            // fill selects the not-specified item.
            int selected = GetValue(comboBox);
            comboBox.Items.Clear();
            comboBox.Items.Add(m_notSpecifiedText);
            for (int number = 1; number <= count; number++)
            {
                comboBox.Items.Add(number);
            }
            // Clamps a day past the new month's end: day 31 becomes 30 when the month changes to a
            // 30-day month, while -1 stays -1 and selects the not-specified item.
            SelectValue(comboBox, Math.Min(selected, count));
        }

        /// <summary>
        /// コンボボックスで選ばれている値を返します。「指定なし」は -1 です。
        /// </summary>
        private static int GetValue(ComboBox comboBox)
        {
            // The not-specified string and having no selection at all both give -1.
            object item = comboBox.SelectedItem;
            if (item is int)
            {
                return (int)item;
            }
            return -1;
        }

        /// <summary>
        /// コンボボックスで値を選びます。-1 以下は「指定なし」です。一覧にない年は並び順を保って加えます。
        /// </summary>
        private static void SelectValue(ComboBox comboBox, int value)
        {
            // Zero and below select the not-specified item, or nothing when the list is still
            // empty.
            if (value <= 0)
            {
                comboBox.SelectedIndex = comboBox.Items.Count > 0 ? 0 : -1;
                return;
            }
            int index = 1;
            // Finds the first position whose number is not less than value, assuming the items
            // after index 0 are ints in ascending order. With the items not-specified, 5, 7 and a
            // value of 6, the loop stops at index 2; 7 differs from 6, so 6 is inserted there and
            // selected.
            while (index < comboBox.Items.Count && (int)comboBox.Items[index] < value)
            {
                index++;
            }
            if (index >= comboBox.Items.Count || (int)comboBox.Items[index] != value)
            {
                // Inserting at this position keeps the list ascending for the next search.
                comboBox.Items.Insert(index, value);
            }
            comboBox.SelectedIndex = index;
        }

        /// <summary>
        /// 月の日数を返します。2 月は 29 日まで選べます（撮影月日の条件は、うるう年でない年の 2 月 29 日を
        /// 2 月 28 日として扱います）。月が指定されていなければ 31 です。
        /// </summary>
        private static int GetDaysInMonth(int month)
        {
            if (month < 1 || month > 12)
            {
                return 31;
            }
            // 2000 is a leap year, so month 2 gives 29; the not-specified month, -1, gives 31.
            return DateTime.DaysInMonth(2000, month);
        }

        /// <summary>
        /// 絞込み条件入力コントロールのリソースのメッセージを表示します。
        /// </summary>
        private void ShowMessage(string name)
        {
            string message;
            // The resources are released as soon as the text is read; the caption comes from the
            // application name resource.
            using (PhotoSearchConditionControlResources resources = new PhotoSearchConditionControlResources())
            {
                message = resources.GetString(name);
            }
            MessageBox.Show(this, message, PhotoServiceResources.GetStringResource("ApplicationName"));
        }

        #endregion

        #region イベントハンドラ

        /// <summary>
        /// Only the enabled states change here; the controller's Save copies Active from this check
        /// box.
        /// </summary>
        private void PhotographingPeriodCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStates();
        }

        /// <summary>
        /// As with the period, Active waits for the controller's Save, and the month-day values
        /// stay in the condition while the box is unchecked.
        /// </summary>
        private void PhotographingDateCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStates();
        }

        private void BeginningDatePicker_ValueChanged(object sender, EventArgs e)
        {
            // Skips the ValueChanged raised by ShowDateTimePeriod.
            if (m_updating)
            {
                return;
            }
            // Set during the write, so the condition's PropertyChanged does not copy the dates
            // straight back into the pickers.
            m_updating = true;
            try
            {
                m_controller.DateTimePeriodCondition.BeginningDate = BeginningDatePicker.Value;
            }
            finally
            {
                m_updating = false;
            }
        }

        private void EndingDatePicker_ValueChanged(object sender, EventArgs e)
        {
            if (m_updating)
            {
                return;
            }
            // Follows the same pattern as the beginning date, guarded against both the copies and
            // the echo from the condition.
            m_updating = true;
            try
            {
                m_controller.DateTimePeriodCondition.EndingDate = EndingDatePicker.Value;
            }
            finally
            {
                m_updating = false;
            }
        }

        /// <summary>
        /// 年・月・日のどれかが選ばれたら、撮影月日の条件の六つの値を書き込みます。
        /// 月が変わったら、日の一覧をその月の日数にします（ない日は月末になります）。
        /// </summary>
        private void MonthDayComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (m_updating)
            {
                return;
            }
            m_updating = true;
            try
            {
                // Both day lists are refreshed whichever combo box changed. A refill that clamps
                // the day raises SelectedIndexChanged again, which returns at once because
                // m_updating is set. If the beginning month moves from 1 to 2 with day 31
                // selected, the day becomes 29 and the condition receives month 2, day 29.
                FillNumberComboBox(BeginningDayComboBox, GetDaysInMonth(GetValue(BeginningMonthComboBox)));
                FillNumberComboBox(EndingDayComboBox, GetDaysInMonth(GetValue(EndingMonthComboBox)));

                MonthDaySearchCondition condition = m_controller.MonthDayCondition;
                // All six values are written every time, with -1 meaning not specified, so the
                // condition always matches the six combo boxes.
                condition.BeginningYear = GetValue(BeginningYearComboBox);
                condition.BeginningMonth = GetValue(BeginningMonthComboBox);
                condition.BeginningDay = GetValue(BeginningDayComboBox);
                condition.EndingYear = GetValue(EndingYearComboBox);
                condition.EndingMonth = GetValue(EndingMonthComboBox);
                condition.EndingDay = GetValue(EndingDayComboBox);
            }
            finally
            {
                m_updating = false;
            }
        }

        private void PhotographicObjectCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStates();
            // The enabled states follow every change, but the condition is written only for the
            // user's own clicks.
            if (!m_updating)
            {
                WritePhotographicObject();
            }
        }

        private void PhotographicObjectRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // Each click raises this for both buttons; only the one turned on writes.
            if (!m_updating && ((RadioButton)sender).Checked)
            {
                WritePhotographicObject();
            }
        }

        /// <summary>
        /// カメラの機種で絞り込まないときは、選んだ機種をすべて外します
        /// （カメラの機種の条件は、選ばれた機種がないときに無効になります）。
        /// </summary>
        private void CameraModelCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateEnabledStates();
            // Unticking clears the chosen models, which is how the camera filter is switched off.
            // Any notice the collection raises is handled with m_updating clear, so
            // CameraModelEnabledIndexes_CollectionChanged then unticks the models in the list.
            // Ticking the box writes nothing until a model is ticked.
            if (!m_updating && !CameraModelCheckBox.Checked)
            {
                m_controller.CameraModelCondition.EnabledIndexes.Clear();
            }
        }

        private void CameraModelCheckedListBox_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            // Skips the ItemCheck raised by ShowCameraModels.
            if (m_updating)
            {
                return;
            }
            // Set so that the collection's change notice does not run ShowCameraModels while the
            // list box is in the middle of this check change.
            m_updating = true;
            try
            {
                IList<int> enabledIndexes = m_controller.CameraModelCondition.EnabledIndexes;
                // ItemCheck is raised before the check state changes, so e.NewValue holds the new
                // state. The Contains test keeps an index from being added twice, and removing an
                // index that is absent changes nothing.
                if (e.NewValue == CheckState.Checked)
                {
                    if (!enabledIndexes.Contains(e.Index))
                    {
                        enabledIndexes.Add(e.Index);
                    }
                }
                else
                {
                    enabledIndexes.Remove(e.Index);
                }
            }
            finally
            {
                m_updating = false;
            }
        }

        private void DateTimePeriodCondition_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property notice, Active included, redraws both pickers; ShowDateTimePeriod
            // touches only the pickers, so the check box keeps the user's choice.
            if (!m_updating)
            {
                ShowDateTimePeriod();
            }
        }

        private void MonthDayCondition_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Active is changed by the condition itself and by the controller's Save; the check box
            // keeps the user's choice.
            if (!m_updating && e.PropertyName != "Active")
            {
                ShowMonthDay();
            }
        }

        private void PhotographicObjectCondition_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property notices are ignored, because only SearchingObject affects these
            // controls.
            if (!m_updating && e.PropertyName == "SearchingObject")
            {
                ShowPhotographicObject();
            }
        }

        /// <summary>
        /// 選ばれた機種が外から変わったら（読み込み、初期化）チェックを写します。
        /// すべて外されたら（初期化）カメラの機種で絞り込まない状態にします。
        /// </summary>
        private void CameraModelEnabledIndexes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (m_updating)
            {
                return;
            }
            // A Reset that leaves the list empty switches the filter check box off. The write is
            // wrapped in m_updating, so CameraModelCheckBox_CheckedChanged does not clear the
            // collection again.
            if (e.Action == NotifyCollectionChangedAction.Reset && m_controller.CameraModelCondition.EnabledIndexes.Count == 0)
            {
                m_updating = true;
                try
                {
                    CameraModelCheckBox.Checked = false;
                }
                finally
                {
                    m_updating = false;
                }
            }
            // Runs for every notice, so the ticks follow the additions and removals made by Load
            // as well.
            ShowCameraModels();
        }

        #endregion
    }
}
