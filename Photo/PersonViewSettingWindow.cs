/*
 * Lets the user edit a person view's name, photo order, birth date, age-filter flag, face list and
 * representative face. Nothing is written back to the view data until OK is pressed. The
 * constructor copies the faces into m_faces, fills the controls from the view data, builds the
 * face list and selects the representative face. After that, the face picker, list selection and
 * birth-date boxes change only m_faces, the controls and the picture box's Tag. AcceptButton_Click
 * copies all of this back into the view data once TrySetName accepts the name, and
 * ControlButtonValidity decides after each edit whether OK is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using System.IO;
using System.Globalization;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	public class PersonViewSettingWindow : SubWindowBase
	{
		private System.Windows.Forms.Label NameLabel;
		/// <summary>
		/// Declared with new, so every reference in this class reaches this Button field rather
		/// than the inherited Form property; the same holds for CancelButton below.
		/// </summary>
		private new System.Windows.Forms.Button AcceptButton;
		private new System.Windows.Forms.Button CancelButton;
		private System.Windows.Forms.TextBox ViewNameTextBox;
		private System.Windows.Forms.TextBox BirthDaysTextBox;
		private System.Windows.Forms.TextBox BirthMonthTextBox;
		private System.Windows.Forms.TextBox BirthYearTextBox;
		private System.Windows.Forms.Label BirthDaysLabel;
		private System.Windows.Forms.Label BirthMonthLabel;
		private System.Windows.Forms.Label BirthYearLabel;
		private System.Windows.Forms.Label BirthdayLabel;
		private ImageListControl SelectFaceImageListControl;
		private System.Windows.Forms.Button SelectFaceButton;
		private System.Windows.Forms.Label SearchFaceLabel;
		private System.Windows.Forms.RadioButton DisplayOrderOldRadioButton;
		private System.Windows.Forms.RadioButton DisplayOrderNewRadioButton;
		private System.Windows.Forms.Label DisplayOrderLabel;
		private System.Windows.Forms.PictureBox RepresentativeFacePictureBox;
		private System.Windows.Forms.Label AgeFilterLabel;
		private System.Windows.Forms.CheckBox AgeFilterCheckBox;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The view data being edited; AcceptButton_Click is the only place that writes to it.
		/// </summary>
		private PersonViewFaceData m_parentViewData;
		/// <summary>
		/// Working face list in selection order; the list control holds one item for each entry
		/// whose file exists, in the same order.
		/// </summary>
		private List<PhotoFaceInfo> m_faces;
		/// <summary>
		/// Format string from resources, filled with the computed age as its only argument to make
		/// each item's caption.
		/// </summary>
		private string m_ageFormat;

		/// <summary>
		/// Builds the controls only; no view data or faces are loaded.
		/// </summary>
		public PersonViewSettingWindow()
		{
			InitializeComponent();
		}

		public PersonViewSettingWindow(PersonViewFaceData editingViewData)
		{
			InitializeComponent();
			using (PhotoServiceResources resources=new PhotoServiceResources())
			{
				m_ageFormat = resources.GetString("AgeFormat");
				m_parentViewData = editingViewData;

				// Works on a copy so edits do not reach editingViewData.Faces until OK.
				m_faces = new List<PhotoFaceInfo>();
				m_faces.AddRange(editingViewData.Faces);

				// Must run before the face list is filled, since the age labels read the birth
				// date from the text boxes set here.
				SetDataFromPersonViewFaceData(editingViewData);
				SetFaceImageSetToListView(m_faces);
				// SetRepresentativeFace stores the face in the picture box's Tag, which
				// SelectRepresentativeFace reads next, so these two calls must stay in this order.
				SetRepresentativeFace(editingViewData.RepresentativeFace);
				SelectRepresentativeFace();
			}
		}

		/// <summary>
		/// The components container is disposed first, and the finally block makes sure the base
		/// dispose still runs if that throws.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (components!=null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(true);
				}
			}
			else
			{
				base.Dispose(false);
			}
		}

		/// <summary>
		/// Layout code; the three birth-date boxes share one TextChanged handler, and MaxLength
		/// limits them to 4, 2 and 2 characters.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources=new System.ComponentModel.ComponentResourceManager(typeof(PersonViewSettingWindow));
			this.NameLabel=new System.Windows.Forms.Label();
			this.AcceptButton=new System.Windows.Forms.Button();
			this.CancelButton=new System.Windows.Forms.Button();
			this.ViewNameTextBox=new System.Windows.Forms.TextBox();
			this.BirthDaysTextBox=new System.Windows.Forms.TextBox();
			this.BirthMonthTextBox=new System.Windows.Forms.TextBox();
			this.BirthYearTextBox=new System.Windows.Forms.TextBox();
			this.BirthDaysLabel=new System.Windows.Forms.Label();
			this.BirthMonthLabel=new System.Windows.Forms.Label();
			this.BirthYearLabel=new System.Windows.Forms.Label();
			this.BirthdayLabel=new System.Windows.Forms.Label();
			this.SelectFaceImageListControl=new ImageListControl();
			this.SelectFaceButton=new System.Windows.Forms.Button();
			this.SearchFaceLabel=new System.Windows.Forms.Label();
			this.DisplayOrderOldRadioButton=new System.Windows.Forms.RadioButton();
			this.DisplayOrderNewRadioButton=new System.Windows.Forms.RadioButton();
			this.DisplayOrderLabel=new System.Windows.Forms.Label();
			this.RepresentativeFacePictureBox=new System.Windows.Forms.PictureBox();
			this.AgeFilterLabel=new System.Windows.Forms.Label();
			this.AgeFilterCheckBox=new System.Windows.Forms.CheckBox();
			((System.ComponentModel.ISupportInitialize)(this.RepresentativeFacePictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// TitlePanel
			// 
			this.TitlePanel.Size=new System.Drawing.Size(382, 22);
			// 
			// NameLabel
			// 
			this.NameLabel.AutoSize=true;
			this.NameLabel.BackColor=System.Drawing.Color.Transparent;
			this.NameLabel.Location=new System.Drawing.Point(25, 40);
			this.NameLabel.Name="NameLabel";
			this.NameLabel.Size=new System.Drawing.Size(29, 12);
			this.NameLabel.TabIndex=5;
			this.NameLabel.Text="名前";
			// 
			// AcceptButton
			// 
			this.AcceptButton.Location=new System.Drawing.Point(243, 256);
			this.AcceptButton.Name="AcceptButton";
			this.AcceptButton.Size=new System.Drawing.Size(68, 24);
			this.AcceptButton.TabIndex=8;
			this.AcceptButton.Text="OK";
			this.AcceptButton.UseVisualStyleBackColor=true;
			this.AcceptButton.Click+=new System.EventHandler(this.AcceptButton_Click);
			// 
			// CancelButton
			// 
			this.CancelButton.Location=new System.Drawing.Point(323, 256);
			this.CancelButton.Name="CancelButton";
			this.CancelButton.Size=new System.Drawing.Size(68, 24);
			this.CancelButton.TabIndex=9;
			this.CancelButton.Text="キャンセル";
			this.CancelButton.UseVisualStyleBackColor=true;
			this.CancelButton.Click+=new System.EventHandler(this.CancelButton_Click);
			// 
			// ViewNameTextBox
			// 
			this.ViewNameTextBox.Location=new System.Drawing.Point(93, 35);
			this.ViewNameTextBox.MaxLength=20;
			this.ViewNameTextBox.Name="ViewNameTextBox";
			this.ViewNameTextBox.Size=new System.Drawing.Size(186, 19);
			this.ViewNameTextBox.TabIndex=0;
			this.ViewNameTextBox.TextChanged+=new System.EventHandler(this.ViewNameTextBox_TextChanged);
			// 
			// BirthDaysTextBox
			// 
			this.BirthDaysTextBox.Location=new System.Drawing.Point(197, 83);
			this.BirthDaysTextBox.MaxLength=2;
			this.BirthDaysTextBox.Name="BirthDaysTextBox";
			this.BirthDaysTextBox.Size=new System.Drawing.Size(20, 19);
			this.BirthDaysTextBox.TabIndex=5;
			this.BirthDaysTextBox.TextChanged+=new System.EventHandler(this.BirthdayTextBox_TextChanged);
			// 
			// BirthMonthTextBox
			// 
			this.BirthMonthTextBox.Location=new System.Drawing.Point(152, 83);
			this.BirthMonthTextBox.MaxLength=2;
			this.BirthMonthTextBox.Name="BirthMonthTextBox";
			this.BirthMonthTextBox.Size=new System.Drawing.Size(20, 19);
			this.BirthMonthTextBox.TabIndex=4;
			this.BirthMonthTextBox.TextChanged+=new System.EventHandler(this.BirthdayTextBox_TextChanged);
			// 
			// BirthYearTextBox
			// 
			this.BirthYearTextBox.Location=new System.Drawing.Point(93, 83);
			this.BirthYearTextBox.MaxLength=4;
			this.BirthYearTextBox.Name="BirthYearTextBox";
			this.BirthYearTextBox.Size=new System.Drawing.Size(34, 19);
			this.BirthYearTextBox.TabIndex=3;
			this.BirthYearTextBox.TextChanged+=new System.EventHandler(this.BirthdayTextBox_TextChanged);
			// 
			// BirthDaysLabel
			// 
			this.BirthDaysLabel.AutoSize=true;
			this.BirthDaysLabel.BackColor=System.Drawing.Color.Transparent;
			this.BirthDaysLabel.Location=new System.Drawing.Point(223, 86);
			this.BirthDaysLabel.Name="BirthDaysLabel";
			this.BirthDaysLabel.Size=new System.Drawing.Size(17, 12);
			this.BirthDaysLabel.TabIndex=41;
			this.BirthDaysLabel.Text="日";
			// 
			// BirthMonthLabel
			// 
			this.BirthMonthLabel.AutoSize=true;
			this.BirthMonthLabel.BackColor=System.Drawing.Color.Transparent;
			this.BirthMonthLabel.Location=new System.Drawing.Point(174, 86);
			this.BirthMonthLabel.Name="BirthMonthLabel";
			this.BirthMonthLabel.Size=new System.Drawing.Size(17, 12);
			this.BirthMonthLabel.TabIndex=40;
			this.BirthMonthLabel.Text="月";
			// 
			// BirthYearLabel
			// 
			this.BirthYearLabel.AutoSize=true;
			this.BirthYearLabel.BackColor=System.Drawing.Color.Transparent;
			this.BirthYearLabel.Location=new System.Drawing.Point(129, 86);
			this.BirthYearLabel.Name="BirthYearLabel";
			this.BirthYearLabel.Size=new System.Drawing.Size(17, 12);
			this.BirthYearLabel.TabIndex=39;
			this.BirthYearLabel.Text="年";
			// 
			// BirthdayLabel
			// 
			this.BirthdayLabel.AutoSize=true;
			this.BirthdayLabel.BackColor=System.Drawing.Color.Transparent;
			this.BirthdayLabel.Location=new System.Drawing.Point(25, 86);
			this.BirthdayLabel.Name="BirthdayLabel";
			this.BirthdayLabel.Size=new System.Drawing.Size(53, 12);
			this.BirthdayLabel.TabIndex=38;
			this.BirthdayLabel.Text="生年月日";
			// 
			// SelectFaceImageListControl
			// 
			this.SelectFaceImageListControl.BackColor=System.Drawing.Color.Transparent;
			this.SelectFaceImageListControl.DeselectItemOnClickSpace=false;
			this.SelectFaceImageListControl.Font=new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(128)));
			this.SelectFaceImageListControl.Location=new System.Drawing.Point(27, 149);
			this.SelectFaceImageListControl.Margin=new System.Windows.Forms.Padding(4);
			this.SelectFaceImageListControl.Name="SelectFaceImageListControl";
			this.SelectFaceImageListControl.ShowItemText=true;
			this.SelectFaceImageListControl.SingleSelection=true;
			this.SelectFaceImageListControl.Size=new System.Drawing.Size(363, 95);
			this.SelectFaceImageListControl.TabIndex=7;
			this.SelectFaceImageListControl.SelectChanged+=new System.EventHandler(this.SelectFaceImageListControl_SelectChanged);
			// 
			// SelectFaceButton
			// 
			this.SelectFaceButton.Location=new System.Drawing.Point(316, 120);
			this.SelectFaceButton.Name="SelectFaceButton";
			this.SelectFaceButton.Size=new System.Drawing.Size(75, 23);
			this.SelectFaceButton.TabIndex=6;
			this.SelectFaceButton.Text="人物選択...";
			this.SelectFaceButton.UseVisualStyleBackColor=true;
			this.SelectFaceButton.Click+=new System.EventHandler(this.SelectFaceButton_Click);
			// 
			// SearchFaceLabel
			// 
			this.SearchFaceLabel.AutoSize=true;
			this.SearchFaceLabel.BackColor=System.Drawing.Color.Transparent;
			this.SearchFaceLabel.Location=new System.Drawing.Point(25, 132);
			this.SearchFaceLabel.Name="SearchFaceLabel";
			this.SearchFaceLabel.Size=new System.Drawing.Size(72, 12);
			this.SearchFaceLabel.TabIndex=33;
			this.SearchFaceLabel.Text="検索する人物";
			// 
			// DisplayOrderOldRadioButton
			// 
			this.DisplayOrderOldRadioButton.AutoSize=true;
			this.DisplayOrderOldRadioButton.BackColor=System.Drawing.Color.Transparent;
			this.DisplayOrderOldRadioButton.Location=new System.Drawing.Point(195, 61);
			this.DisplayOrderOldRadioButton.Name="DisplayOrderOldRadioButton";
			this.DisplayOrderOldRadioButton.Size=new System.Drawing.Size(87, 16);
			this.DisplayOrderOldRadioButton.TabIndex=2;
			this.DisplayOrderOldRadioButton.TabStop=true;
			this.DisplayOrderOldRadioButton.Text="古い写真から";
			this.DisplayOrderOldRadioButton.UseVisualStyleBackColor=false;
			// 
			// DisplayOrderNewRadioButton
			// 
			this.DisplayOrderNewRadioButton.AutoSize=true;
			this.DisplayOrderNewRadioButton.BackColor=System.Drawing.Color.Transparent;
			this.DisplayOrderNewRadioButton.Location=new System.Drawing.Point(93, 61);
			this.DisplayOrderNewRadioButton.Name="DisplayOrderNewRadioButton";
			this.DisplayOrderNewRadioButton.Size=new System.Drawing.Size(96, 16);
			this.DisplayOrderNewRadioButton.TabIndex=1;
			this.DisplayOrderNewRadioButton.TabStop=true;
			this.DisplayOrderNewRadioButton.Text="新しい写真から";
			this.DisplayOrderNewRadioButton.UseVisualStyleBackColor=false;
			// 
			// DisplayOrderLabel
			// 
			this.DisplayOrderLabel.AutoSize=true;
			this.DisplayOrderLabel.BackColor=System.Drawing.Color.Transparent;
			this.DisplayOrderLabel.Location=new System.Drawing.Point(25, 63);
			this.DisplayOrderLabel.Name="DisplayOrderLabel";
			this.DisplayOrderLabel.Size=new System.Drawing.Size(41, 12);
			this.DisplayOrderLabel.TabIndex=30;
			this.DisplayOrderLabel.Text="表示順";
			// 
			// RepresentativeFacePictureBox
			// 
			this.RepresentativeFacePictureBox.BackColor=System.Drawing.Color.Transparent;
			this.RepresentativeFacePictureBox.BorderStyle=System.Windows.Forms.BorderStyle.FixedSingle;
			this.RepresentativeFacePictureBox.Location=new System.Drawing.Point(314, 35);
			this.RepresentativeFacePictureBox.Name="RepresentativeFacePictureBox";
			this.RepresentativeFacePictureBox.Size=new System.Drawing.Size(76, 76);
			this.RepresentativeFacePictureBox.SizeMode=System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.RepresentativeFacePictureBox.TabIndex=45;
			this.RepresentativeFacePictureBox.TabStop=false;
			// 
			// AgeFilterLabel
			// 
			this.AgeFilterLabel.AutoSize=true;
			this.AgeFilterLabel.BackColor=System.Drawing.Color.Transparent;
			this.AgeFilterLabel.Location=new System.Drawing.Point(25, 109);
			this.AgeFilterLabel.Name="AgeFilterLabel";
			this.AgeFilterLabel.Size=new System.Drawing.Size(62, 12);
			this.AgeFilterLabel.TabIndex=46;
			this.AgeFilterLabel.Text="年齢フィルタ";
			// 
			// AgeFilterCheckBox
			// 
			this.AgeFilterCheckBox.AutoSize=true;
			this.AgeFilterCheckBox.BackColor=System.Drawing.Color.Transparent;
			this.AgeFilterCheckBox.Location=new System.Drawing.Point(93, 108);
			this.AgeFilterCheckBox.Name="AgeFilterCheckBox";
			this.AgeFilterCheckBox.Size=new System.Drawing.Size(67, 16);
			this.AgeFilterCheckBox.TabIndex=47;
			this.AgeFilterCheckBox.Text="使用する";
			this.AgeFilterCheckBox.UseVisualStyleBackColor=false;
			// 
			// PersonViewSettingWindow
			// 
			this.AutoScaleDimensions=new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode=System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize=new System.Drawing.Size(406, 292);
			this.ControlBox=true;
			this.Controls.Add(this.AgeFilterLabel);
			this.Controls.Add(this.RepresentativeFacePictureBox);
			this.Controls.Add(this.AgeFilterCheckBox);
			this.Controls.Add(this.BirthdayLabel);
			this.Controls.Add(this.BirthDaysTextBox);
			this.Controls.Add(this.BirthMonthTextBox);
			this.Controls.Add(this.BirthYearTextBox);
			this.Controls.Add(this.SelectFaceImageListControl);
			this.Controls.Add(this.BirthDaysLabel);
			this.Controls.Add(this.BirthMonthLabel);
			this.Controls.Add(this.BirthYearLabel);
			this.Controls.Add(this.SelectFaceButton);
			this.Controls.Add(this.SearchFaceLabel);
			this.Controls.Add(this.DisplayOrderLabel);
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.DisplayOrderOldRadioButton);
			this.Controls.Add(this.DisplayOrderNewRadioButton);
			this.Controls.Add(this.AcceptButton);
			this.Controls.Add(this.ViewNameTextBox);
			this.Controls.Add(this.NameLabel);
			this.FormBorderStyle=System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.IconImage=((System.Drawing.Image)(resources.GetObject("$this.IconImage")));
			this.Name="PersonViewSettingWindow";
			this.ShowInTaskbar=false;
			this.SizeGripStyle=System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition=System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text="人物ビュー設定";
			this.Controls.SetChildIndex(this.NameLabel, 0);
			this.Controls.SetChildIndex(this.ViewNameTextBox, 0);
			this.Controls.SetChildIndex(this.AcceptButton, 0);
			this.Controls.SetChildIndex(this.DisplayOrderNewRadioButton, 0);
			this.Controls.SetChildIndex(this.DisplayOrderOldRadioButton, 0);
			this.Controls.SetChildIndex(this.CancelButton, 0);
			this.Controls.SetChildIndex(this.DisplayOrderLabel, 0);
			this.Controls.SetChildIndex(this.SearchFaceLabel, 0);
			this.Controls.SetChildIndex(this.SelectFaceButton, 0);
			this.Controls.SetChildIndex(this.BirthYearLabel, 0);
			this.Controls.SetChildIndex(this.BirthMonthLabel, 0);
			this.Controls.SetChildIndex(this.BirthDaysLabel, 0);
			this.Controls.SetChildIndex(this.SelectFaceImageListControl, 0);
			this.Controls.SetChildIndex(this.BirthYearTextBox, 0);
			this.Controls.SetChildIndex(this.BirthMonthTextBox, 0);
			this.Controls.SetChildIndex(this.BirthDaysTextBox, 0);
			this.Controls.SetChildIndex(this.BirthdayLabel, 0);
			this.Controls.SetChildIndex(this.AgeFilterCheckBox, 0);
			this.Controls.SetChildIndex(this.RepresentativeFacePictureBox, 0);
			this.Controls.SetChildIndex(this.AgeFilterLabel, 0);
			this.Controls.SetChildIndex(this.TitlePanel, 0);
			((System.ComponentModel.ISupportInitialize)(this.RepresentativeFacePictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Setting the text boxes here raises their TextChanged handlers, which read m_faces and
		/// call ControlButtonValidity, so m_faces must already hold the copied faces when this
		/// runs.
		/// </summary>
		private void SetDataFromPersonViewFaceData(PersonViewFaceData viewData)
		{
			ViewNameTextBox.Text = viewData.Name;
			if (viewData.IsDateOrderAscending)
			{
				DisplayOrderOldRadioButton.Checked = true;
			}
			else
			{
				DisplayOrderNewRadioButton.Checked = true;
			}
			PhotoDateTimeSettings settings=new PhotoDateTimeSettings();
			// Stored dates outside the allowed range leave the boxes empty, which later reads as
			// "no birth date".
			if (viewData.BirthDate>=settings.MinimumBirthDate
				&&settings.MaximumBirthDate>=viewData.BirthDate)
			{
				BirthYearTextBox.Text=viewData.BirthDate.Year.ToString(CultureInfo.CurrentUICulture.NumberFormat);
				BirthMonthTextBox.Text=viewData.BirthDate.Month.ToString(CultureInfo.CurrentUICulture.NumberFormat);
				BirthDaysTextBox.Text=viewData.BirthDate.Day.ToString(CultureInfo.CurrentUICulture.NumberFormat);
			}
			AgeFilterCheckBox.Checked=viewData.AgeCoefficientEnabled;

			// The birth date is read back from the boxes, not from viewData, so a stored date
			// outside the allowed range gives empty boxes, then InvalidBirthDate, and leaves the
			// age filter disabled.
			DateTime birthDate = new DateTime();

			bool enabled=TryGetBirthDate(ref birthDate);
			if (birthDate==PersonViewFaceData.InvalidBirthDate)
			{
				enabled=false;
			}
			// The age filter needs at least two faces; viewData.Faces and m_faces have the same
			// count at this point.
			if (viewData.Faces.Count<2)
			{
				enabled=false;
			}

			AgeFilterLabel.Enabled=enabled;
			AgeFilterCheckBox.Enabled=enabled;
		}

		/// <summary>
		/// Rebuilds the list control from scratch and computes each item's age caption from
		/// whatever date is currently in the boxes.
		/// </summary>
		private void SetFaceImageSetToListView(IEnumerable<PhotoFaceInfo> faces)
		{
			string path;
			DateTime birthDate=new DateTime();
			bool birthDateValid=TryGetBirthDate(ref birthDate);
			if (birthDate==PersonViewFaceData.InvalidBirthDate)
			{
				birthDateValid=false;
			}

			// Clearing first keeps repeated calls after the face picker from appending duplicates.
			SelectFaceImageListControl.Items.Clear();
			foreach (PhotoFaceInfo faceInfo in faces)
			{
				path=faceInfo.Path;
				// Faces whose file is missing are left out of the list control.
				if (!string.IsNullOrEmpty(path)&&File.Exists(path))
				{
					ImageListControl.ImageListItem item=new ImageListControl.ImageListItem(path);
					// An age is shown only for photos dated on or after the birth date; earlier
					// photos show no text.
					if (birthDateValid&&faceInfo.PhotoDate>=birthDate)
					{
						DateTime photoDate=faceInfo.PhotoDate;
						int age=PersonViewFaceData.GetAge(birthDate, photoDate);
						item.Text=string.Format(CultureInfo.CurrentUICulture.NumberFormat, m_ageFormat, age);
					}
					SelectFaceImageListControl.Items.Add(item);

				}
			}
		}


		/// <summary>
		/// Scales the face image to the letterbox size that fits the picture box. If the file is
		/// missing or cannot be read as an image, the box shows no image, but Tag still records the
		/// face.
		/// </summary>
		private void SetRepresentativeFace(PhotoFaceInfo faceInfo)
		{
			Bitmap resizedBitmap=null;
			if (faceInfo!=null&&faceInfo.Path!=null&&File.Exists(faceInfo.Path))
			{
				try
				{
					using (Bitmap srcBitmap=new Bitmap(faceInfo.Path))
					{
						Rectangle clientRect=RepresentativeFacePictureBox.ClientRectangle;
						// The letterbox size keeps the source aspect ratio inside the client
						// rectangle; the source bitmap is released when the using block ends, and
						// only the resized copy is kept.
						Size resizedSize=Core.CommonObject.GraphicsUtility.GetLettorBoxRectangle(srcBitmap.Size, clientRect).Size;
						resizedBitmap=new Bitmap(srcBitmap, resizedSize);
					}
				}
				catch(ArgumentException){}
			}
			RepresentativeFacePictureBox.Image = resizedBitmap;
			// Tag carries the representative face that AcceptButton_Click and the face picker read
			// back.
			RepresentativeFacePictureBox.Tag   = faceInfo;
		}

		/// <summary>
		/// Maps the representative face in Tag to its item in the list control and makes that item
		/// the only selected one.
		/// </summary>
		private void SelectRepresentativeFace()
		{
			PhotoFaceInfo faceInfo=RepresentativeFacePictureBox.Tag as PhotoFaceInfo;
			if (faceInfo!=null)
			{
				// The list index is counted over the faces before it in m_faces whose file exists,
				// since only those faces are added to the list control.
				int index=m_faces.IndexOf(faceInfo);
				if (index>=0&&!string.IsNullOrEmpty(faceInfo.Path)&&File.Exists(faceInfo.Path))
				{
					// Example: m_faces is [A, B with a missing file, C] and the representative is
					// C, so IndexOf gives 2, Take(2) keeps A and B, and only A counts, giving list
					// index 1.
					index=m_faces.Take(index).Count(f=>!string.IsNullOrEmpty(f.Path)&&File.Exists(f.Path));
				}
				else
				{
					// A representative whose file is missing has no list item, so the current
					// selection is left as it is.
					index=-1;
				}
				if (index>=0&&index<SelectFaceImageListControl.Items.Count)
				{
					foreach (ImageListControl.ImageListItem item in SelectFaceImageListControl.Items)
					{
						item.Selected=false;
					}
					SelectFaceImageListControl.Items[index].Selected=true;
					SelectFaceImageListControl.Refresh();
				}
			}
		}



		private void SelectFaceButton_Click(object sender, EventArgs e)
		{
			{
				// DateTime.Now is only a placeholder; the picker's BirthDate is set only when the
				// boxes parse.
				DateTime birthDate=DateTime.Now;

				using (FaceSelectWindow selectFaceWindow=new FaceSelectWindow())
				{
					bool existBirtyDate=TryGetBirthDate(ref birthDate);
					if (existBirtyDate)
					{
						// The picker receives InvalidBirthDate as well when all boxes are empty;
						// only the age-filter flag below excludes it.
						selectFaceWindow.BirthDate=birthDate;
						if (birthDate==PersonViewFaceData.InvalidBirthDate)
						{
							existBirtyDate=false;
						}
					}

					// The picker starts with the current m_faces already selected, so the user
					// edits the existing set instead of starting empty.
					selectFaceWindow.Owner=this;
					//				  選択されたフェイスをセット
					foreach (PhotoFaceInfo nowFaceInfo in m_faces)
					{
						selectFaceWindow.SelectedFaces.Add(nowFaceInfo);
					}
					// On Cancel, m_faces, the representative and the age-filter state stay
					// unchanged, and only the OK state is rechecked.
					if (selectFaceWindow.ShowDialog() == DialogResult.OK)
					{
						m_faces.Clear();
						m_faces.AddRange(selectFaceWindow.SelectedFaces);
						SetFaceImageSetToListView(m_faces);

						// The previous representative is kept only if it is still among the new
						// selection (IndexOf equality). Otherwise the first face is used, or none
						// when the selection is empty.
						PhotoFaceInfo faceInfo=RepresentativeFacePictureBox.Tag as PhotoFaceInfo;

						if (faceInfo!=null)
						{
							int index=m_faces.IndexOf(faceInfo);
							if (index>=0)
							{
								// Takes the instance from the new list, which IndexOf matched by
								// equality, so Tag ends up holding an object from m_faces.
								faceInfo=m_faces[index];
							}
							else
							{
								faceInfo=null;
							}
						}
						if (faceInfo==null)
						{
							if (m_faces.Count>0)
							{
								faceInfo=m_faces[0];
							}
							else
							{
								faceInfo=null;
							}
						}
						// 代表顔写真の設定を行います
						// 基本的に存在する顔写真を設定しますが、もともと登録されていない写真を選択した場合
						// 1枚目の写真を代表顔写真とします
						SetRepresentativeFace(faceInfo);
						SelectRepresentativeFace();

						if (m_faces.Count<2)
						{
							existBirtyDate=false;
						}

						// Same rule as BirthdayTextBox_TextChanged: the filter needs a real birth
						// date and at least two faces.
						this.AgeFilterLabel.Enabled=existBirtyDate;
						this.AgeFilterCheckBox.Enabled=existBirtyDate;
					}
				}

			}

			// Runs whether or not the picker was confirmed; an empty face selection disables OK
			// here.
			ControlButtonValidity();
		}

		/// <summary>
		/// TrySetName runs before any other field is written, so a rejected name leaves the view
		/// data unchanged apart from whatever TrySetName itself does.
		/// </summary>
		private void AcceptButton_Click(object sender, EventArgs e)
		{
			// If the name is rejected, a message is shown and the old name restored; DialogResult
			// is not set, so the dialog stays open.
			if (!m_parentViewData.TrySetName(ViewNameTextBox.Text))
			{
				using (PhotoServiceResources resources=new PhotoServiceResources())
				{
					MessageBox.Show(PhotoServiceResources.GetStringResource("PersonViewNameAlreadyExistsMessage"), PhotoServiceResources.GetStringResource("ApplicationName"));
					ViewNameTextBox.Text=m_parentViewData.Name;
				}
			}
			else
			{
				m_parentViewData.Name=ViewNameTextBox.Text;
				m_parentViewData.IsDateOrderAscending=DisplayOrderOldRadioButton.Checked;

				// The stored birth date changes only when the boxes parse. With all boxes empty
				// this stores InvalidBirthDate.
				DateTime birthDate=m_parentViewData.BirthDate;
				bool birthDateValid=TryGetBirthDate(ref birthDate);
				if (birthDateValid)
				{
					m_parentViewData.BirthDate=birthDate;
				}

				// The checkbox value is stored even when the checkbox is disabled.
				m_parentViewData.AgeCoefficientEnabled=AgeFilterCheckBox.Checked;

				// The parent's face list is replaced only here, so Cancel leaves editingViewData
				// untouched.
				m_parentViewData.Faces.Clear();
				m_parentViewData.Faces.AddRange(m_faces);
				m_parentViewData.RepresentativeFace=RepresentativeFacePictureBox.Tag as PhotoFaceInfo;
				// Setting DialogResult closes the modal dialog and returns OK to the caller of
				// ShowDialog.
				this.DialogResult=DialogResult.OK;
			}

		}

		/// <summary>
		/// Edits live only in the controls and m_faces, so closing with Cancel discards them.
		/// </summary>
		private void CancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void ViewNameTextBox_TextChanged(object sender, EventArgs e)
		{
			ControlButtonValidity();
		}

		/// <summary>
		/// Shared by the year, month and day boxes and raised on each keystroke, so a half-typed
		/// date disables OK and the age filter until it is complete.
		/// </summary>
		private void BirthdayTextBox_TextChanged(object sender, EventArgs e)
		{
			ControlButtonValidity();

			DateTime birthDate=new DateTime();
			bool birthDateValid=TryGetBirthDate(ref birthDate);
			if (birthDate==PersonViewFaceData.InvalidBirthDate)
			{
				birthDateValid=false;
			}

			if (m_faces.Count<2)
			{
				birthDateValid=false;
			}

			this.AgeFilterLabel.Enabled=birthDateValid;
			this.AgeFilterCheckBox.Enabled=birthDateValid;

			// Relies on list item i showing m_faces[i]. The loop stops at whichever count is
			// shorter, so a mismatch in lengths never indexes past either list.
			for (int i=0; ; ++i)
			{
				if (i>=m_faces.Count)
				{
					break;
				}
				if (i>=this.SelectFaceImageListControl.Items.Count)
				{
					break;
				}
				// Photos taken before the birth date, or any photo when no usable date exists, get
				// their age text cleared rather than left stale.
				if (birthDateValid && m_faces[i].PhotoDate>=birthDate)
				{
					DateTime photoDate=m_faces[i].PhotoDate;
					int age=PersonViewFaceData.GetAge(birthDate, photoDate);
					this.SelectFaceImageListControl.Items[i].Text=string.Format(CultureInfo.CurrentUICulture.NumberFormat, m_ageFormat, age);
				}
				else
				{
					this.SelectFaceImageListControl.Items[i].Text=string.Empty;
				}
			}

			this.SelectFaceImageListControl.Refresh();
		}

		/// <summary>
		/// The list allows only one selection, so the first selected index is the only one read,
		/// and it is used directly as an index into m_faces.
		/// </summary>
		private void SelectFaceImageListControl_SelectChanged(object sender, EventArgs e)
		{
			if (SelectFaceImageListControl.SelectedIndices.Count>0)
			{
				int index =  SelectFaceImageListControl.SelectedIndices[0] ;
				if (0<=index && index < m_faces.Count)
				{
					SetRepresentativeFace(m_faces[index]);
				}
			}
		}

		/// <summary>
		/// OK requires a non-empty name, a birth date that is either valid or fully empty, and at
		/// least one face.
		/// </summary>
		private void ControlButtonValidity()
		{
			// The parsed date is discarded; only whether the boxes hold a usable date, or are all
			// empty, counts.
			DateTime date=new DateTime();
			if (ViewNameTextBox.Text.Length > 0 && TryGetBirthDate(ref date))
			{
				if (m_faces.Count>0)
				{
					this.AcceptButton.Enabled=true;
				}
				else
				{
					this.AcceptButton.Enabled=false;
				}
			}
			else
			{
				this.AcceptButton.Enabled = false;
			}
		}


		/// <summary>
		/// Reads the three birth-date boxes. If all three are empty it returns true and sets date
		/// to PersonViewFaceData.InvalidBirthDate, so every caller must compare against that value
		/// before treating the date as real. If only some boxes are filled, or any is non-numeric,
		/// it returns false.
		/// </summary>
		private bool TryGetBirthDate(ref DateTime date)
		{
			// A new settings object is created on each call and used only for the minimum and
			// maximum birth dates.
			PhotoDateTimeSettings dateSetting=new PhotoDateTimeSettings();

			// Example: all three boxes empty gives true with InvalidBirthDate, while year 1990
			// with empty month and day gives false.
			if (BirthYearTextBox.TextLength==0 && BirthMonthTextBox.TextLength==0 && BirthDaysTextBox.TextLength==0)
			{
				date=PersonViewFaceData.InvalidBirthDate;
				return true;
			}

			// 年
			if (BirthYearTextBox.TextLength==0)
			{
				return false;
			}
			int year;
			try
			{
				// MaxLength keeps typed text to at most four digits, well inside Int32 range; a
				// sign such as -5 parses here and is rejected later by the DateTime constructor or
				// the range check.
				year=Int32.Parse(this.BirthYearTextBox.Text, CultureInfo.CurrentUICulture.NumberFormat);
			}
			catch (FormatException)
			{
				return false;
			}
			// 月
			if (BirthMonthTextBox.TextLength==0)
			{
				return false;
			}
			int month;
			try
			{
				month=Int32.Parse(this.BirthMonthTextBox.Text, CultureInfo.CurrentUICulture.NumberFormat);
			}
			catch (FormatException)
			{
				return false;
			}
			// 日
			if (BirthDaysTextBox.TextLength==0)
			{
				return false;
			}
			int day;
			try
			{
				day=Int32.Parse(this.BirthDaysTextBox.Text, CultureInfo.CurrentUICulture.NumberFormat);
			}
			catch (FormatException)
			{
				return false;
			}

			try
			{
				// An impossible day such as 2023/2/30 makes the DateTime constructor throw
				// ArgumentOutOfRangeException, which the catch below turns into false.
				DateTime rDate=new DateTime(year, month, day);

				// Example: 1990/13/1 throws in the constructor and returns false, while a valid
				// date earlier than MinimumBirthDate reaches the return false below.
				DateTime minBirthDate=dateSetting.MinimumBirthDate;
				// Parsable dates outside MinimumBirthDate..MaximumBirthDate count as invalid, so
				// OK stays disabled until the user corrects them.
				if (rDate>=minBirthDate)
				{
					DateTime maxBirthDate=dateSetting.MaximumBirthDate;
					if (rDate<=maxBirthDate)
					{
						date=rDate;
						return true;
					}
				}
				return false;
			}
			catch(ArgumentOutOfRangeException)
			{
				return false;
			}
		}
	}
}
