/*
 * A dialog that shows a photo's file name and lets the user choose a new photographing date and
 * time. The constructor fills the file name label and the date picker from the given PhotoInfo.
 * The OK and Cancel buttons set DialogResult and are wired as AcceptButton and CancelButton, so
 * Enter and Escape also close the dialog. After it closes, the caller reads the picked value
 * through PhotographingDateTime and applies it to the photo.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// 写真の撮影日時を変更する画面を表します。
    /// </summary>
    /// <remarks>
    /// プロパティ ウィンドウの編集ボタンから開かれます。OK で閉じたら、呼び出し側が
    /// <see cref="PhotographingDateTime"/> を読んで写真の撮影日時を変更します。
    /// </remarks>
    public class PropertyEditWindow : SubWindowBase
    {
        #region デザイナ変数

        /// <summary>
        /// 「ファイル名」
        /// </summary>
        private Label FileNameCaptionLabel;
        /// <summary>
        /// 写真のファイル名
        /// </summary>
        private Label FileNameLabel;
        /// <summary>
        /// 「撮影日時」
        /// </summary>
        private Label PhotographingDateTimeLabel;
        /// <summary>
        /// 撮影日時
        /// </summary>
        private DateTimePicker PhotographingDateTimePicker;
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

        #region コンストラクタ

        /// <summary>
        /// 写真の撮影日時を表示して、撮影日時を変更する画面を初期化します。
        /// </summary>
        /// <param name="photoInfo">撮影日時を変更する写真</param>
        /// <exception cref="ArgumentNullException">photoInfo が null です。</exception>
        /// <exception cref="ArgumentOutOfRangeException">撮影日時が、日時の入力欄で扱える範囲の外です。</exception>
        public PropertyEditWindow(PhotoInfo photoInfo)
        {
            // Any failure while building the form disposes the partly built window before the
            // exception leaves the constructor. This covers the null argument, InitializeComponent
            // and the picker range error, since a caller that never receives the instance cannot
            // dispose it.
            try
            {
                if (photoInfo == null)
                {
                    throw new ArgumentNullException("photoInfo");
                }

                // The label and picker only exist after InitializeComponent, so it must run before
                // their values are set.
                InitializeComponent();

                // Only the file name part of the path is shown. The label has AutoEllipsis and is
                // 236 pixels wide, so a long name is cut with an ellipsis rather than wrapped.
                this.FileNameLabel.Text = Path.GetFileName(photoInfo.Path);
                // Throws ArgumentOutOfRangeException for a date the picker cannot show.
                this.PhotographingDateTimePicker.Value = photoInfo.PhotographingDateTime;
            }
            catch
            {
                // Dispose(true) runs this class's override, which disposes the container and then
                // the base form.
                this.Dispose(true);

                // A bare throw rethrows the same exception with its original stack trace.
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
            this.FileNameCaptionLabel = new System.Windows.Forms.Label();
            this.FileNameLabel = new System.Windows.Forms.Label();
            this.PhotographingDateTimeLabel = new System.Windows.Forms.Label();
            this.PhotographingDateTimePicker = new System.Windows.Forms.DateTimePicker();
            this.OkButton = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.Size = new System.Drawing.Size(330, 22);
            // 
            // FileNameCaptionLabel
            // 
            this.FileNameCaptionLabel.AutoSize = true;
            this.FileNameCaptionLabel.BackColor = System.Drawing.Color.Transparent;
            this.FileNameCaptionLabel.Location = new System.Drawing.Point(18, 42);
            this.FileNameCaptionLabel.Name = "FileNameCaptionLabel";
            this.FileNameCaptionLabel.Size = new System.Drawing.Size(53, 12);
            this.FileNameCaptionLabel.TabIndex = 0;
            this.FileNameCaptionLabel.Text = "ファイル名";
            // 
            // FileNameLabel
            // 
            this.FileNameLabel.AutoEllipsis = true;
            this.FileNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.FileNameLabel.Location = new System.Drawing.Point(90, 42);
            this.FileNameLabel.Name = "FileNameLabel";
            this.FileNameLabel.Size = new System.Drawing.Size(236, 15);
            this.FileNameLabel.TabIndex = 1;
            // 
            // PhotographingDateTimeLabel
            // 
            this.PhotographingDateTimeLabel.AutoSize = true;
            this.PhotographingDateTimeLabel.BackColor = System.Drawing.Color.Transparent;
            this.PhotographingDateTimeLabel.Location = new System.Drawing.Point(18, 70);
            this.PhotographingDateTimeLabel.Name = "PhotographingDateTimeLabel";
            this.PhotographingDateTimeLabel.Size = new System.Drawing.Size(53, 12);
            this.PhotographingDateTimeLabel.TabIndex = 2;
            this.PhotographingDateTimeLabel.Text = "撮影日時";
            // 
            // PhotographingDateTimePicker
            // 
            this.PhotographingDateTimePicker.CustomFormat = "yyyy/MM/dd HH:mm:ss";
            this.PhotographingDateTimePicker.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.PhotographingDateTimePicker.Location = new System.Drawing.Point(90, 66);
            this.PhotographingDateTimePicker.Name = "PhotographingDateTimePicker";
            this.PhotographingDateTimePicker.Size = new System.Drawing.Size(172, 19);
            this.PhotographingDateTimePicker.TabIndex = 3;
            // 
            // OkButton
            // 
            this.OkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OkButton.Location = new System.Drawing.Point(160, 104);
            this.OkButton.Name = "OkButton";
            this.OkButton.Size = new System.Drawing.Size(75, 23);
            this.OkButton.TabIndex = 4;
            this.OkButton.Text = "OK";
            this.OkButton.UseVisualStyleBackColor = true;
            // 
            // CancelBtn
            // 
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(245, 104);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 5;
            this.CancelBtn.Text = "キャンセル";
            this.CancelBtn.UseVisualStyleBackColor = true;
            // 
            // PropertyEditWindow
            // 
            this.AcceptButton = this.OkButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(334, 140);
            this.ControlBox = true;
            this.Controls.Add(this.FileNameCaptionLabel);
            this.Controls.Add(this.FileNameLabel);
            this.Controls.Add(this.PhotographingDateTimeLabel);
            this.Controls.Add(this.PhotographingDateTimePicker);
            this.Controls.Add(this.OkButton);
            this.Controls.Add(this.CancelBtn);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "PropertyEditWindow";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "撮影日時の変更";
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 入力された撮影日時を取得します。
        /// </summary>
        public DateTime PhotographingDateTime
        {
            // Returns whatever the picker holds, including its seconds, regardless of how the
            // dialog was closed. The value reflects a confirmed choice only when it is read after
            // the dialog returned OK.
            get { return this.PhotographingDateTimePicker.Value; }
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
                // The base form is disposed in finally, so its window resources are released even
                // if disposing the container throws.
                base.Dispose(disposing);
            }
        }

        #endregion
    }
}
