/*
 * Dialog that shows the file name and current shooting time of the oldest selected photo, lets the
 * user pick a new time, and keeps a label showing the difference up to date. The constructor fills
 * the labels and the picker from the PhotoInfo, and every change to the picker runs ShowShift.
 * After the dialog closes with OK, the caller reads PhotographingDateTime; AcceptButton and
 * DialogResult map both Enter and the OK button to that result.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// 選択した写真の撮影日時をまとめてずらす画面を表します。
    /// </summary>
    /// <remarks>
    /// 撮影日変更コマンド (<see cref="AdjustPhotographingDateTimeCommand"/>) から、選択した写真のうち
    /// 撮影日時が最も古い写真を渡されて開かれます。その写真の新しい撮影日時を入力すると、
    /// 呼び出し側が <see cref="PhotographingDateTime"/> を読み、その写真からのずれと同じだけ、
    /// 選択したすべての写真の撮影日時をずらします。
    /// </remarks>
    public class AdjustPhotographingDateTimeWindow : SubWindowBase
    {
        #region デザイナ変数

        /// <summary>
        /// 画面の説明
        /// </summary>
        private Label DescriptionLabel;
        /// <summary>
        /// 「基準の写真」
        /// </summary>
        private Label FileNameCaptionLabel;
        /// <summary>
        /// 基準の写真のファイル名
        /// </summary>
        private Label FileNameLabel;
        /// <summary>
        /// 「現在の撮影日時」
        /// </summary>
        private Label CurrentDateTimeCaptionLabel;
        /// <summary>
        /// 基準の写真の現在の撮影日時
        /// </summary>
        private Label CurrentDateTimeLabel;
        /// <summary>
        /// 「新しい撮影日時」
        /// </summary>
        private Label NewDateTimeCaptionLabel;
        /// <summary>
        /// 基準の写真の新しい撮影日時
        /// </summary>
        private DateTimePicker NewDateTimePicker;
        /// <summary>
        /// 「ずらす時間」
        /// </summary>
        private Label ShiftCaptionLabel;
        /// <summary>
        /// ずらす時間
        /// </summary>
        private Label ShiftLabel;
        /// <summary>
        /// OK ボタン
        /// </summary>
        private Button OkButton;
        /// <summary>
        /// キャンセル ボタン
        /// </summary>
        private Button CancelBtn;
        /// <summary>
        /// 必要なデザイナ変数です。
        /// </summary>
        private System.ComponentModel.Container components = null;

        #endregion

        #region フィールド

        /// <summary>
        /// 基準の写真の現在の撮影日時
        /// </summary>
        private DateTime m_currentDateTime;

        #endregion

        #region コンストラクタ

        /// <summary>
        /// 基準の写真の撮影日時を表示して、撮影日時をずらす画面を初期化します。
        /// </summary>
        /// <param name="photoInfo">選択した写真のうち、撮影日時が最も古い写真</param>
        /// <exception cref="ArgumentNullException">photoInfo が null です。</exception>
        /// <exception cref="ArgumentOutOfRangeException">撮影日時が、日時の入力欄で扱える範囲の外です。</exception>
        public AdjustPhotographingDateTimeWindow(PhotoInfo photoInfo)
        {
            // Any failure during setup disposes the half-built form and rethrows, so the caller
            // never receives an instance it would have to dispose.
            try
            {
                if (photoInfo == null)
                {
                    throw new ArgumentNullException("photoInfo");
                }

                InitializeComponent();

                // Kept as the base against which the shift in ShiftLabel is measured.
                m_currentDateTime = photoInfo.PhotographingDateTime;
                this.FileNameLabel.Text = Path.GetFileName(photoInfo.Path);
                // Formatted with the picker's CustomFormat, so the current time and the new time
                // are shown the same way.
                this.CurrentDateTimeLabel.Text = m_currentDateTime.ToString(this.NewDateTimePicker.CustomFormat, CultureInfo.CurrentCulture);
                // Throws ArgumentOutOfRangeException for a date the picker cannot show.
                this.NewDateTimePicker.Value = m_currentDateTime;
                // Called explicitly so the label is filled even if setting the value raised no
                // ValueChanged; with no change the label reads +0日 00:00:00.
                ShowShift();
            }
            catch
            {
                this.Dispose(true);

                throw;
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容をコード エディタで
        /// 変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.DescriptionLabel = new System.Windows.Forms.Label();
            this.FileNameCaptionLabel = new System.Windows.Forms.Label();
            this.FileNameLabel = new System.Windows.Forms.Label();
            this.CurrentDateTimeCaptionLabel = new System.Windows.Forms.Label();
            this.CurrentDateTimeLabel = new System.Windows.Forms.Label();
            this.NewDateTimeCaptionLabel = new System.Windows.Forms.Label();
            this.NewDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.ShiftCaptionLabel = new System.Windows.Forms.Label();
            this.ShiftLabel = new System.Windows.Forms.Label();
            this.OkButton = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.Size = new System.Drawing.Size(370, 22);
            // 
            // DescriptionLabel
            // 
            this.DescriptionLabel.BackColor = System.Drawing.Color.Transparent;
            this.DescriptionLabel.Location = new System.Drawing.Point(18, 36);
            this.DescriptionLabel.Name = "DescriptionLabel";
            this.DescriptionLabel.Size = new System.Drawing.Size(340, 34);
            this.DescriptionLabel.TabIndex = 0;
            this.DescriptionLabel.Text = "選択した写真のうち最も古い写真の新しい撮影日時を入力してください。すべての写真の撮影日時が同じだけずれます。";
            // 
            // FileNameCaptionLabel
            // 
            this.FileNameCaptionLabel.AutoSize = true;
            this.FileNameCaptionLabel.BackColor = System.Drawing.Color.Transparent;
            this.FileNameCaptionLabel.Location = new System.Drawing.Point(18, 74);
            this.FileNameCaptionLabel.Name = "FileNameCaptionLabel";
            this.FileNameCaptionLabel.Size = new System.Drawing.Size(65, 12);
            this.FileNameCaptionLabel.TabIndex = 1;
            this.FileNameCaptionLabel.Text = "最も古い写真";
            // 
            // FileNameLabel
            // 
            this.FileNameLabel.AutoEllipsis = true;
            this.FileNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.FileNameLabel.Location = new System.Drawing.Point(120, 74);
            this.FileNameLabel.Name = "FileNameLabel";
            this.FileNameLabel.Size = new System.Drawing.Size(238, 15);
            this.FileNameLabel.TabIndex = 2;
            // 
            // CurrentDateTimeCaptionLabel
            // 
            this.CurrentDateTimeCaptionLabel.AutoSize = true;
            this.CurrentDateTimeCaptionLabel.BackColor = System.Drawing.Color.Transparent;
            this.CurrentDateTimeCaptionLabel.Location = new System.Drawing.Point(18, 98);
            this.CurrentDateTimeCaptionLabel.Name = "CurrentDateTimeCaptionLabel";
            this.CurrentDateTimeCaptionLabel.Size = new System.Drawing.Size(89, 12);
            this.CurrentDateTimeCaptionLabel.TabIndex = 3;
            this.CurrentDateTimeCaptionLabel.Text = "現在の撮影日時";
            // 
            // CurrentDateTimeLabel
            // 
            this.CurrentDateTimeLabel.AutoSize = true;
            this.CurrentDateTimeLabel.BackColor = System.Drawing.Color.Transparent;
            this.CurrentDateTimeLabel.Location = new System.Drawing.Point(120, 98);
            this.CurrentDateTimeLabel.Name = "CurrentDateTimeLabel";
            this.CurrentDateTimeLabel.Size = new System.Drawing.Size(0, 12);
            this.CurrentDateTimeLabel.TabIndex = 4;
            // 
            // NewDateTimeCaptionLabel
            // 
            this.NewDateTimeCaptionLabel.AutoSize = true;
            this.NewDateTimeCaptionLabel.BackColor = System.Drawing.Color.Transparent;
            this.NewDateTimeCaptionLabel.Location = new System.Drawing.Point(18, 124);
            this.NewDateTimeCaptionLabel.Name = "NewDateTimeCaptionLabel";
            this.NewDateTimeCaptionLabel.Size = new System.Drawing.Size(89, 12);
            this.NewDateTimeCaptionLabel.TabIndex = 5;
            this.NewDateTimeCaptionLabel.Text = "新しい撮影日時";
            // 
            // NewDateTimePicker
            // 
            this.NewDateTimePicker.CustomFormat = "yyyy/MM/dd HH:mm:ss";
            this.NewDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.NewDateTimePicker.Location = new System.Drawing.Point(120, 120);
            this.NewDateTimePicker.Name = "NewDateTimePicker";
            this.NewDateTimePicker.Size = new System.Drawing.Size(172, 19);
            this.NewDateTimePicker.TabIndex = 6;
            this.NewDateTimePicker.ValueChanged += new System.EventHandler(this.NewDateTimePicker_ValueChanged);
            // 
            // ShiftCaptionLabel
            // 
            this.ShiftCaptionLabel.AutoSize = true;
            this.ShiftCaptionLabel.BackColor = System.Drawing.Color.Transparent;
            this.ShiftCaptionLabel.Location = new System.Drawing.Point(18, 150);
            this.ShiftCaptionLabel.Name = "ShiftCaptionLabel";
            this.ShiftCaptionLabel.Size = new System.Drawing.Size(65, 12);
            this.ShiftCaptionLabel.TabIndex = 7;
            this.ShiftCaptionLabel.Text = "ずらす時間";
            // 
            // ShiftLabel
            // 
            this.ShiftLabel.AutoSize = true;
            this.ShiftLabel.BackColor = System.Drawing.Color.Transparent;
            this.ShiftLabel.Location = new System.Drawing.Point(120, 150);
            this.ShiftLabel.Name = "ShiftLabel";
            this.ShiftLabel.Size = new System.Drawing.Size(0, 12);
            this.ShiftLabel.TabIndex = 8;
            // 
            // OkButton
            // 
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Location = new System.Drawing.Point(200, 180);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 25);
            this.OkButton.TabIndex = 9;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            // 
            // CancelBtn
            // 
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(285, 180);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 25);
            this.CancelBtn.TabIndex = 10;
            this.CancelBtn.Text = "キャンセル";
            this.CancelBtn.UseVisualStyleBackColor = true;
            // 
            // AdjustPhotographingDateTimeWindow
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(374, 216);
            this.ControlBox = true;
            this.Controls.Add(this.DescriptionLabel);
            this.Controls.Add(this.FileNameCaptionLabel);
            this.Controls.Add(this.FileNameLabel);
            this.Controls.Add(this.CurrentDateTimeCaptionLabel);
            this.Controls.Add(this.CurrentDateTimeLabel);
            this.Controls.Add(this.NewDateTimeCaptionLabel);
            this.Controls.Add(this.NewDateTimePicker);
            this.Controls.Add(this.ShiftCaptionLabel);
            this.Controls.Add(this.ShiftLabel);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.CancelBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "AdjustPhotographingDateTimeWindow";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "撮影日時の変更";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 入力された、最も古い写真の新しい撮影日時を取得します。
        /// </summary>
        public DateTime PhotographingDateTime
        {
            // Returns the picker's value as it stands, seconds included; the caller works out the
            // shift for the other photos from it.
            get { return this.NewDateTimePicker.Value; }
        }

        #endregion

        #region 内部メソッド

        /// <summary>
        /// 現在の撮影日時から新しい撮影日時までのずれを「+1日 02:03:04」の形で表示します。
        /// </summary>
        private void ShowShift()
        {
            // The sign is taken before Duration makes the span positive, so none of the parts
            // below is ever negative. For a new time 26 hours before the current one, shift is
            // -1.02:00:00, sign is "-", and the label reads -1日 02:00:00.
            TimeSpan shift = this.NewDateTimePicker.Value - m_currentDateTime;
            string sign = shift < TimeSpan.Zero ? "-" : "+";
            shift = shift.Duration();
            this.ShiftLabel.Text = string.Format(CultureInfo.CurrentCulture, "{0}{1}日 {2:00}:{3:00}:{4:00}",
                sign, shift.Days, shift.Hours, shift.Minutes, shift.Seconds);
        }

        #endregion

        #region イベントハンドラ

        private void NewDateTimePicker_ValueChanged(object sender, EventArgs e)
        {
            // Keeps ShiftLabel in step with every change of the picker.
            ShowShift();
        }

        #endregion

        #region 後処理

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
            }
            finally
            {
                // Runs in finally so the base form is disposed even if disposing the components
                // throws.
                base.Dispose(disposing);
            }
        }

        #endregion
    }
}
