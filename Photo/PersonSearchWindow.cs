/*
 * A modal dialog that shows one face image and collects person-search options: the photo date
 * order, whether to save the result as a named view, and that view's name. The constructor that
 * takes a face opens its image file as a bitmap, which the face box's Paint handler draws and
 * OnFormClosed disposes. The caller reads the options back through the read-only properties after
 * the dialog closes. The test button raises TryPersonSearch without closing, so the caller can run
 * a search while the dialog stays open. OK and Cancel close it by setting DialogResult.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// 人物検索画面を表します。	// 2006/04/22 追加
	/// </summary>
	public class PersonSearchWindow : SubWindowBase
	{
		private PictureBox FacePictureBox;
		private CheckBox SaveNameCheckBox;
		private Label DisplayOrderLabel;
		private RadioButton DisplayOrderNewRadioButton;
		private RadioButton DisplayOrderOldRadioButton;
		private Label ViewNameLabel;
		private TextBox ViewNameTextBox;
		private Button TryButton;
		private Button AcceptButton;
		private Button CancelButton;
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// Stays null when the parameterless constructor is used, so the Paint handler then draws
		/// nothing.
		/// </summary>
		private PhotoFaceInfo m_faceInfo;
		/// <summary>
		/// Opened once from the face's file and kept for the window's lifetime, so every repaint
		/// reuses it; it is released in OnFormClosed.
		/// </summary>
		private System.Drawing.Bitmap m_bitmap;

        #region 人物検索画面のコンストラクタ
        /// <summary>
		/// 人物検索画面のデフォルトのコンストラクタです。
		/// </summary>
		/// <param name="face">検索に使用する顔画像の情報。</param>
		public PersonSearchWindow(PhotoFaceInfo face)
		{
			try
			{
				// Checked before InitializeComponent so no controls are built for a call that will
				// fail.
				if (face == null)
				{
					throw (new ArgumentNullException("face"));
				}

				InitializeComponent();

				this.m_faceInfo = face;
				// Setting the text after InitializeComponent fires the TextChanged handler, so the
				// OK button's enabled state starts out matching the default name's length.
				this.m_bitmap = new System.Drawing.Bitmap(face.Path);
				
				using (PhotoServiceResources resources = new PhotoServiceResources())
				{
					this.ViewNameTextBox.Text = resources.GetString("PersonViewFaceData.DefaultName");
				}
			}
			catch
			{
				// Releases the partly built form and its components before the exception reaches
				// the caller, who never receives the instance.
				this.Dispose(true);

				throw;
			}
		}

        /// <summary>
        /// 人物検索画面のデフォルトのコンストラクタです。
        /// </summary>
        public PersonSearchWindow()
        {
            try
            {

                InitializeComponent();

            }
            catch
            {
                this.Dispose(true);

                throw;
            }
        }
        #endregion

        /// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		private void DisposeComponents()
		{
			if (components != null) 
			{
				components.Dispose();
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容をコード エディタで
		/// 変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PersonSearchWindow));
            this.FacePictureBox = new System.Windows.Forms.PictureBox();
            this.SaveNameCheckBox = new System.Windows.Forms.CheckBox();
            this.DisplayOrderLabel = new System.Windows.Forms.Label();
            this.DisplayOrderNewRadioButton = new System.Windows.Forms.RadioButton();
            this.DisplayOrderOldRadioButton = new System.Windows.Forms.RadioButton();
            this.ViewNameLabel = new System.Windows.Forms.Label();
            this.ViewNameTextBox = new System.Windows.Forms.TextBox();
            this.TryButton = new System.Windows.Forms.Button();
            this.AcceptButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.FacePictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.Size = new System.Drawing.Size(382, 22);
            // 
            // FacePictureBox
            // 
            this.FacePictureBox.BackColor = System.Drawing.Color.White;
            this.FacePictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.FacePictureBox.Location = new System.Drawing.Point(20, 37);
            this.FacePictureBox.Name = "FacePictureBox";
            this.FacePictureBox.Size = new System.Drawing.Size(112, 112);
            this.FacePictureBox.TabIndex = 5;
            this.FacePictureBox.TabStop = false;
            this.FacePictureBox.Paint += new System.Windows.Forms.PaintEventHandler(this.FacePictureBox_Paint);
            // 
            // SaveNameCheckBox
            // 
            this.SaveNameCheckBox.AutoSize = true;
            this.SaveNameCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.SaveNameCheckBox.Location = new System.Drawing.Point(159, 85);
            this.SaveNameCheckBox.Name = "SaveNameCheckBox";
            this.SaveNameCheckBox.Size = new System.Drawing.Size(112, 16);
            this.SaveNameCheckBox.TabIndex = 6;
            this.SaveNameCheckBox.Text = "名前を付けて保存";
            this.SaveNameCheckBox.UseVisualStyleBackColor = false;
            this.SaveNameCheckBox.CheckedChanged += new System.EventHandler(this.SaveNameCheckBox_CheckedChanged);
            // 
            // DisplayOrderLabel
            // 
            this.DisplayOrderLabel.AutoSize = true;
            this.DisplayOrderLabel.BackColor = System.Drawing.Color.Transparent;
            this.DisplayOrderLabel.Location = new System.Drawing.Point(157, 45);
            this.DisplayOrderLabel.Name = "DisplayOrderLabel";
            this.DisplayOrderLabel.Size = new System.Drawing.Size(41, 12);
            this.DisplayOrderLabel.TabIndex = 7;
            this.DisplayOrderLabel.Text = "表示順";
            // 
            // DisplayOrderNewRadioButton
            // 
            this.DisplayOrderNewRadioButton.AutoSize = true;
            this.DisplayOrderNewRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.DisplayOrderNewRadioButton.Checked = true;
            this.DisplayOrderNewRadioButton.Location = new System.Drawing.Point(221, 42);
            this.DisplayOrderNewRadioButton.Name = "DisplayOrderNewRadioButton";
            this.DisplayOrderNewRadioButton.Size = new System.Drawing.Size(96, 16);
            this.DisplayOrderNewRadioButton.TabIndex = 8;
            this.DisplayOrderNewRadioButton.TabStop = true;
            this.DisplayOrderNewRadioButton.Text = "新しい写真から";
            this.DisplayOrderNewRadioButton.UseVisualStyleBackColor = false;
            // 
            // DisplayOrderOldRadioButton
            // 
            this.DisplayOrderOldRadioButton.AutoSize = true;
            this.DisplayOrderOldRadioButton.BackColor = System.Drawing.Color.Transparent;
            this.DisplayOrderOldRadioButton.Location = new System.Drawing.Point(344, 42);
            this.DisplayOrderOldRadioButton.Name = "DisplayOrderOldRadioButton";
            this.DisplayOrderOldRadioButton.Size = new System.Drawing.Size(87, 16);
            this.DisplayOrderOldRadioButton.TabIndex = 9;
            this.DisplayOrderOldRadioButton.TabStop = true;
            this.DisplayOrderOldRadioButton.Text = "古い写真から";
            this.DisplayOrderOldRadioButton.UseVisualStyleBackColor = false;
            this.DisplayOrderOldRadioButton.CheckedChanged += new System.EventHandler(this.DisplayOrderOldRadioButton_CheckedChanged);
            // 
            // ViewNameLabel
            // 
            this.ViewNameLabel.AutoSize = true;
            this.ViewNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.ViewNameLabel.Location = new System.Drawing.Point(157, 120);
            this.ViewNameLabel.Name = "ViewNameLabel";
            this.ViewNameLabel.Size = new System.Drawing.Size(29, 12);
            this.ViewNameLabel.TabIndex = 10;
            this.ViewNameLabel.Text = "名前";
            this.ViewNameLabel.Visible = false;
            // 
            // ViewNameTextBox
            // 
            this.ViewNameTextBox.Location = new System.Drawing.Point(220, 116);
            this.ViewNameTextBox.MaxLength = 20;
            this.ViewNameTextBox.Name = "ViewNameTextBox";
            this.ViewNameTextBox.Size = new System.Drawing.Size(220, 19);
            this.ViewNameTextBox.TabIndex = 11;
            this.ViewNameTextBox.Visible = false;
            this.ViewNameTextBox.TextChanged += new System.EventHandler(this.ViewNameTextBox_TextChanged);
            // 
            // TryButton
            // 
            this.TryButton.Location = new System.Drawing.Point(186, 164);
            this.TryButton.Name = "TryButton";
            this.TryButton.Size = new System.Drawing.Size(75, 23);
            this.TryButton.TabIndex = 12;
            this.TryButton.Text = "試験適用";
            this.TryButton.UseVisualStyleBackColor = true;
            this.TryButton.Click += new System.EventHandler(this.TryButton_Click);
            // 
            // AcceptButton
            // 
            this.AcceptButton.Location = new System.Drawing.Point(276, 164);
            this.AcceptButton.Name = "AcceptButton";
            this.AcceptButton.Size = new System.Drawing.Size(75, 23);
            this.AcceptButton.TabIndex = 13;
            this.AcceptButton.Text = "OK";
            this.AcceptButton.UseVisualStyleBackColor = true;
            this.AcceptButton.Click += new System.EventHandler(this.AcceptButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.Location = new System.Drawing.Point(366, 164);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(75, 23);
            this.CancelButton.TabIndex = 14;
            this.CancelButton.Text = "キャンセル";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // PersonSearchWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(457, 200);
            this.ControlBox = true;
            this.Controls.Add(this.CancelButton);
            this.Controls.Add(this.AcceptButton);
            this.Controls.Add(this.TryButton);
            this.Controls.Add(this.ViewNameTextBox);
            this.Controls.Add(this.ViewNameLabel);
            this.Controls.Add(this.DisplayOrderOldRadioButton);
            this.Controls.Add(this.DisplayOrderNewRadioButton);
            this.Controls.Add(this.DisplayOrderLabel);
            this.Controls.Add(this.SaveNameCheckBox);
            this.Controls.Add(this.FacePictureBox);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconImage = ((System.Drawing.Image)(resources.GetObject("$this.IconImage")));
            this.Name = "PersonSearchWindow";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "人物検索";
            this.Controls.SetChildIndex(this.FacePictureBox, 0);
            this.Controls.SetChildIndex(this.SaveNameCheckBox, 0);
            this.Controls.SetChildIndex(this.DisplayOrderLabel, 0);
            this.Controls.SetChildIndex(this.DisplayOrderNewRadioButton, 0);
            this.Controls.SetChildIndex(this.DisplayOrderOldRadioButton, 0);
            this.Controls.SetChildIndex(this.ViewNameLabel, 0);
            this.Controls.SetChildIndex(this.ViewNameTextBox, 0);
            this.Controls.SetChildIndex(this.TryButton, 0);
            this.Controls.SetChildIndex(this.AcceptButton, 0);
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.CancelButton, 0);
            ((System.ComponentModel.ISupportInitialize)(this.FacePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// 顔画像情報を取得します。
		/// </summary>
		public PhotoFaceInfo Face
		{
			get
			{
				return this.m_faceInfo;
			}
		}

		/// <summary>
		/// 写真リストを撮影日時の古い順に並び替えて表示するかどうかを示す値を取得します。
		/// </summary>
		public bool IsDateOrderAscending
		{
			get
			{
				return (this.DisplayOrderOldRadioButton.Checked);
			}
		}

		/// <summary>
		/// 新ビューを作成するかどうかを示す値を取得します。
		/// </summary>
		public bool CreateNewView
		{
			get
			{
				return (this.SaveNameCheckBox.Checked);
			}
		}

		/// <summary>
		/// 保存するビュー名を取得します。
		/// </summary>
		public string ViewName
		{
			get
			{
				return (this.ViewNameTextBox.Text);
			}
		}

		/// <summary>
		/// TryPersonSearch イベントを発生させます。
		/// </summary>
		/// <param name="e">イベント データ。</param>
		protected virtual void OnTryPersonSearch(EventArgs e)
		{
			// Copying the delegate to a local first means a handler removed between the null check
			// and the call cannot leave a null to invoke.
			EventHandler handler = this.TryPersonSearch;
			if (handler != null)
			{
				handler(this, e);
			}
		}

		/// <summary>
		/// FormClosed イベントを発生させます。
		/// </summary>
		/// <param name="e">イベント データ。</param>
		protected override void OnFormClosed(FormClosedEventArgs e)
		{
			// Null when the parameterless constructor was used or the bitmap was never loaded.
			if (this.m_bitmap != null)
			{
				this.m_bitmap.Dispose();
			}
			base.OnFormClosed(e);
		}

		/// <summary>
		/// RadioButton.CheckedChanged イベントが発生した場合に処理を行います。
		/// </summary>
		/// <param name="sender">イベントを発生させたオブジェクト。</param>
		/// <param name="e">イベント データ。</param>
		private void DisplayOrderOldRadioButton_CheckedChanged(object sender, System.EventArgs e)
		{
		}

		/// <summary>
		/// CheckedChanged イベントが発生した場合に処理を行います。
		/// </summary>
		/// <param name="sender">イベントを発生させたオブジェクト。</param>
		/// <param name="e">イベント データ。</param>
		private void SaveNameCheckBox_CheckedChanged(object sender, System.EventArgs e)
		{
			const bool valid = true;

			// The name label and text box are shown or hidden together, so a view name can only be
			// typed while saving is chosen.
			if (this.SaveNameCheckBox.Checked == valid)
			{
				this.ViewNameLabel.Visible = true;
				this.ViewNameTextBox.Visible = true;
			}
			else
			{
				this.ViewNameLabel.Visible = false;
				this.ViewNameTextBox.Visible = false;
			}
		}

		/// <summary>
		/// TryButton.Click イベントが発生した場合に処理を行います。
		/// </summary>
		/// <param name="sender">イベントを発生させたオブジェクト。</param>
		/// <param name="e">イベント データ。</param>
		private void TryButton_Click(object sender, EventArgs e)
		{
			// Unlike OK and Cancel, this leaves DialogResult unset, so the dialog stays open while
			// subscribers run a trial search.
			this.OnTryPersonSearch(EventArgs.Empty);
		}

		/// <summary>
		/// AcceptButton.Click イベントが発生した場合に処理を行います。
		/// </summary>
		/// <param name="sender">イベントを発生させたオブジェクト。</param>
		/// <param name="e">イベント データ。</param>
		private void AcceptButton_Click(object sender, EventArgs e)
		{
			// Setting DialogResult on a form shown with ShowDialog closes it, and the caller then
			// reads the option properties.
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// CancelButton.Click イベントが発生した場合に処理を行います。
		/// </summary>
		/// <param name="sender">イベントを発生させたオブジェクト。</param>
		/// <param name="e">イベント データ。</param>
		private void CancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// ViewNameTextBox.TextChanged イベントが発生した場合に処理を行います。
		/// </summary>
		/// <param name="sender">イベントを発生させたオブジェクト。</param>
		/// <param name="e">イベント データ。</param>
		private void ViewNameTextBox_TextChanged(object sender, EventArgs e)
		{
			// OKボタンの有効/無効を、入力済みの文字列長をチェックして決定する
			bool isEnable = (this.ViewNameTextBox.Text.Length > 0);
			// An empty name disables OK whether or not the name box is visible.
			this.AcceptButton.Enabled = isEnable;
		}

		/// <summary>
		/// PictureBox.Paint イベントが発生した場合に処理を行います。
		/// </summary>
		/// <param name="sender">イベントを発生させたオブジェクト。</param>
		/// <param name="e">イベント データ。</param>
		private void FacePictureBox_Paint(object sender, PaintEventArgs e)
		{
			if (this.m_faceInfo != null)
			{
				// The image is fitted into the box's client area, which excludes the 3D border.
				System.Drawing.Rectangle displayRectangle = this.FacePictureBox.ClientRectangle;
				
				// 現在のコントロールサイズに合った大きさを取得
				System.Drawing.Rectangle displayCenterRectangle = GraphicsUtility.GetLettorBoxRectangle(this.m_bitmap.Size, displayRectangle);

				// Drawn on every Paint rather than assigned to Image, so the box keeps no
				// reference to the bitmap.
				e.Graphics.DrawImage(this.m_bitmap, displayCenterRectangle);
			}
		}

		/// <summary>
		/// TryButton クリック時に発生するイベント。
		/// </summary>
		public event EventHandler TryPersonSearch;

		/// <summary>
		/// OKButton コントロールの画面座標における位置を取得します。
		/// </summary>
		public System.Drawing.Point OKButtonScreenLocation
		{
			get
			{
				// Integer division truncates: for the 75 by 23 OK button at (276, 164), the centre
				// is (276 + 37, 164 + 11) = (313, 175) in client coordinates, which PointToScreen
				// then converts to screen coordinates.
				int verticalCenter = this.AcceptButton.Height / 2;
				int horizontalCenter = this.AcceptButton.Width / 2;
				System.Drawing.Point p = new System.Drawing.Point(this.AcceptButton.Left + horizontalCenter, this.AcceptButton.Top + verticalCenter);

				return (this.PointToScreen(p));
			}
		}

		/// <summary>
		/// OKButton コントロールを取得します。
		/// </summary>
		public System.Windows.Forms.Button OKButton
		{
			get
			{
				return (this.AcceptButton);
			}
		}

		/// <summary>
		/// System.Windows.Form および任意の子コンポーネントによって使用される
		/// リソースをクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					DisposeComponents();
				}
				finally
				{
					// The finally makes sure the base class is disposed even if disposing the
					// component container throws.
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}
	}

}
