/*
 * A settings page that lists the face-based person views from a shared collection and shows the
 * selected view's name, photo order, birth date, age-filter state, face samples and representative
 * face. From it the user can add, edit, reorder and delete views, and restore hidden photos. The
 * host passes the collection through SetViewDataSet, which fills the list box with only the
 * PersonViewFaceData entries; each add, move and delete then changes both the collection and the
 * list box so the face views keep the same relative order. A change of selection drives the detail
 * display and looks up the matching displayed view through FindViewCallback for the revive
 * feature, unless m_updatingViewList is set while the list is being rearranged in code. Preview
 * requests and hidden-list changes go back to the host through the TrySetting and
 * ExcludePhotoListChanged events.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using System.Text;
using System.IO;
using System.Globalization;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.ComponentModel;
using System.Threading;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
	/// <summary>
	/// Holds the host's view collection and the view being edited; the revive button can be enabled
	/// only after both ExcludePhotoManager and FindViewCallback have been set.
	/// </summary>
	public class PersonViewSettingPage : SettingControlBase
	{
		/// <summary>
		/// The controls are created before Initialize runs, because Initialize writes to the detail
		/// labels and buttons.
		/// </summary>
		public PersonViewSettingPage()
		{
			InitializeComponent();
			Initialize();
		}

		/// <summary>
		/// Creates and lays out the controls and wires their handlers; TryButton, AddNewViewButton
		/// and ReviveButton start disabled and are enabled later by Initialize, the selection
		/// handler and UpdateReviveButtonEnabled.
		/// </summary>
		private void InitializeComponent()
		{
			this.PersonViewListLabel = new System.Windows.Forms.Label();
			this.PersonViewListBox = new System.Windows.Forms.ListBox();
			this.ViewIndexDownButton = new System.Windows.Forms.Button();
			this.ViewIndexUpButton = new System.Windows.Forms.Button();
			this.ViewNameLabel = new System.Windows.Forms.Label();
			this.DisplayOrderLabel = new System.Windows.Forms.Label();
			this.SearchFaceLabel = new System.Windows.Forms.Label();
			this.TryButton = new System.Windows.Forms.Button();
			this.SelectFaceImageListControl = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.ImageListControl();
			this.BirthdayLabel = new System.Windows.Forms.Label();
			this.BirthYearLabel = new System.Windows.Forms.Label();
			this.AddNewViewButton = new System.Windows.Forms.Button();
			this.BirthMonthLabel = new System.Windows.Forms.Label();
			this.BirthDaysLabel = new System.Windows.Forms.Label();
			this.DeleteViewButton = new System.Windows.Forms.Button();
			this.AddCopyViewButton = new System.Windows.Forms.Button();
			this.ViewName = new System.Windows.Forms.Label();
			this.OrderLabel = new System.Windows.Forms.Label();
			this.YearLabel = new System.Windows.Forms.Label();
			this.MonthLabel = new System.Windows.Forms.Label();
			this.DayLabel = new System.Windows.Forms.Label();
			this.RepresentativeFacePictureBox = new System.Windows.Forms.PictureBox();
			this.ReviveButton = new System.Windows.Forms.Button();
			this.AgeFilterLabel = new System.Windows.Forms.Label();
			this.AgeFilterValueLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.RepresentativeFacePictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// PersonViewListLabel
			// 
			this.PersonViewListLabel.AutoSize = true;
			this.PersonViewListLabel.Location = new System.Drawing.Point(14, 22);
			this.PersonViewListLabel.Name = "PersonViewListLabel";
			this.PersonViewListLabel.Size = new System.Drawing.Size(79, 12);
			this.PersonViewListLabel.TabIndex = 0;
			this.PersonViewListLabel.Text = "人物ビュー一覧";
			// 
			// PersonViewListBox
			// 
			this.PersonViewListBox.DisplayMember = "Name";
			this.PersonViewListBox.FormattingEnabled = true;
			this.PersonViewListBox.ItemHeight = 12;
			this.PersonViewListBox.Location = new System.Drawing.Point(16, 37);
			this.PersonViewListBox.Name = "PersonViewListBox";
			this.PersonViewListBox.Size = new System.Drawing.Size(157, 208);
			this.PersonViewListBox.TabIndex = 0;
			this.PersonViewListBox.SelectedIndexChanged += new System.EventHandler(this.PersonViewListBox_SelectedIndexChanged);
			// 
			// ViewIndexDownButton
			// 
			this.ViewIndexDownButton.Location = new System.Drawing.Point(16, 256);
			this.ViewIndexDownButton.Name = "ViewIndexDownButton";
			this.ViewIndexDownButton.Size = new System.Drawing.Size(35, 23);
			this.ViewIndexDownButton.TabIndex = 1;
			this.ViewIndexDownButton.Text = "↑";
			this.ViewIndexDownButton.UseVisualStyleBackColor = true;
			this.ViewIndexDownButton.Click += new System.EventHandler(this.ViewIndexDownButton_Click);
			// 
			// ViewIndexUpButton
			// 
			this.ViewIndexUpButton.Location = new System.Drawing.Point(50, 256);
			this.ViewIndexUpButton.Name = "ViewIndexUpButton";
			this.ViewIndexUpButton.Size = new System.Drawing.Size(35, 23);
			this.ViewIndexUpButton.TabIndex = 2;
			this.ViewIndexUpButton.Text = "↓";
			this.ViewIndexUpButton.UseVisualStyleBackColor = true;
			this.ViewIndexUpButton.Click += new System.EventHandler(this.ViewIndexUpButton_Click);
			// 
			// ViewNameLabel
			// 
			this.ViewNameLabel.AutoSize = true;
			this.ViewNameLabel.Location = new System.Drawing.Point(196, 26);
			this.ViewNameLabel.Name = "ViewNameLabel";
			this.ViewNameLabel.Size = new System.Drawing.Size(29, 12);
			this.ViewNameLabel.TabIndex = 0;
			this.ViewNameLabel.Text = "名前";
			// 
			// DisplayOrderLabel
			// 
			this.DisplayOrderLabel.AutoSize = true;
			this.DisplayOrderLabel.Location = new System.Drawing.Point(196, 53);
			this.DisplayOrderLabel.Name = "DisplayOrderLabel";
			this.DisplayOrderLabel.Size = new System.Drawing.Size(41, 12);
			this.DisplayOrderLabel.TabIndex = 7;
			this.DisplayOrderLabel.Text = "表示順";
			// 
			// SearchFaceLabel
			// 
			this.SearchFaceLabel.AutoSize = true;
			this.SearchFaceLabel.Location = new System.Drawing.Point(196, 134);
			this.SearchFaceLabel.Name = "SearchFaceLabel";
			this.SearchFaceLabel.Size = new System.Drawing.Size(72, 12);
			this.SearchFaceLabel.TabIndex = 10;
			this.SearchFaceLabel.Text = "検索する人物";
			// 
			// TryButton
			// 
			this.TryButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.TryButton.Enabled = false;
			this.TryButton.Location = new System.Drawing.Point(486, 256);
			this.TryButton.Name = "TryButton";
			this.TryButton.Size = new System.Drawing.Size(75, 23);
			this.TryButton.TabIndex = 8;
			this.TryButton.Text = "試験適用";
			this.TryButton.UseVisualStyleBackColor = true;
			this.TryButton.Click += new System.EventHandler(this.TryButton_Click);
			// 
			// SelectFaceImageListControl
			// 
			this.SelectFaceImageListControl.BackColor = System.Drawing.Color.Transparent;
			this.SelectFaceImageListControl.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(128)));
			this.SelectFaceImageListControl.HideSelection = true;
			this.SelectFaceImageListControl.Location = new System.Drawing.Point(198, 150);
			this.SelectFaceImageListControl.Margin = new System.Windows.Forms.Padding(4);
			this.SelectFaceImageListControl.Name = "SelectFaceImageListControl";
			this.SelectFaceImageListControl.ShowItemText = true;
			this.SelectFaceImageListControl.Size = new System.Drawing.Size(363, 95);
			this.SelectFaceImageListControl.TabIndex = 4;
			// 
			// BirthdayLabel
			// 
			this.BirthdayLabel.AutoSize = true;
			this.BirthdayLabel.Location = new System.Drawing.Point(196, 80);
			this.BirthdayLabel.Name = "BirthdayLabel";
			this.BirthdayLabel.Size = new System.Drawing.Size(53, 12);
			this.BirthdayLabel.TabIndex = 23;
			this.BirthdayLabel.Text = "生年月日";
			// 
			// BirthYearLabel
			// 
			this.BirthYearLabel.AutoSize = true;
			this.BirthYearLabel.Location = new System.Drawing.Point(300, 80);
			this.BirthYearLabel.Name = "BirthYearLabel";
			this.BirthYearLabel.Size = new System.Drawing.Size(17, 12);
			this.BirthYearLabel.TabIndex = 24;
			this.BirthYearLabel.Text = "年";
			// 
			// AddNewViewButton
			// 
			this.AddNewViewButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.AddNewViewButton.Enabled = false;
			this.AddNewViewButton.Location = new System.Drawing.Point(282, 256);
			this.AddNewViewButton.Name = "AddNewViewButton";
			this.AddNewViewButton.Size = new System.Drawing.Size(70, 23);
			this.AddNewViewButton.TabIndex = 6;
			this.AddNewViewButton.Text = "追加";
			this.AddNewViewButton.UseVisualStyleBackColor = true;
			this.AddNewViewButton.Click += new System.EventHandler(this.AddNewViewButton_Click);
			// 
			// BirthMonthLabel
			// 
			this.BirthMonthLabel.AutoSize = true;
			this.BirthMonthLabel.Location = new System.Drawing.Point(348, 80);
			this.BirthMonthLabel.Name = "BirthMonthLabel";
			this.BirthMonthLabel.Size = new System.Drawing.Size(17, 12);
			this.BirthMonthLabel.TabIndex = 25;
			this.BirthMonthLabel.Text = "月";
			// 
			// BirthDaysLabel
			// 
			this.BirthDaysLabel.AutoSize = true;
			this.BirthDaysLabel.Location = new System.Drawing.Point(395, 80);
			this.BirthDaysLabel.Name = "BirthDaysLabel";
			this.BirthDaysLabel.Size = new System.Drawing.Size(17, 12);
			this.BirthDaysLabel.TabIndex = 26;
			this.BirthDaysLabel.Text = "日";
			// 
			// DeleteViewButton
			// 
			this.DeleteViewButton.Location = new System.Drawing.Point(198, 256);
			this.DeleteViewButton.Name = "DeleteViewButton";
			this.DeleteViewButton.Size = new System.Drawing.Size(70, 23);
			this.DeleteViewButton.TabIndex = 5;
			this.DeleteViewButton.Text = "削除";
			this.DeleteViewButton.UseVisualStyleBackColor = true;
			this.DeleteViewButton.Click += new System.EventHandler(this.DeleteViewButton_Click);
			// 
			// AddCopyViewButton
			// 
			this.AddCopyViewButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.AddCopyViewButton.Location = new System.Drawing.Point(370, 256);
			this.AddCopyViewButton.Name = "AddCopyViewButton";
			this.AddCopyViewButton.Size = new System.Drawing.Size(70, 23);
			this.AddCopyViewButton.TabIndex = 7;
			this.AddCopyViewButton.Text = "更新";
			this.AddCopyViewButton.UseVisualStyleBackColor = true;
			this.AddCopyViewButton.Click += new System.EventHandler(this.AddCopyViewButton_Click);
			// 
			// ViewName
			// 
			this.ViewName.Location = new System.Drawing.Point(264, 26);
			this.ViewName.Name = "ViewName";
			this.ViewName.Size = new System.Drawing.Size(175, 12);
			this.ViewName.TabIndex = 30;
			this.ViewName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.ViewName.UseMnemonic = false;
			// 
			// OrderLabel
			// 
			this.OrderLabel.Location = new System.Drawing.Point(264, 53);
			this.OrderLabel.Name = "OrderLabel";
			this.OrderLabel.Size = new System.Drawing.Size(175, 12);
			this.OrderLabel.TabIndex = 31;
			this.OrderLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// YearLabel
			// 
			this.YearLabel.Location = new System.Drawing.Point(264, 80);
			this.YearLabel.Name = "YearLabel";
			this.YearLabel.Size = new System.Drawing.Size(30, 12);
			this.YearLabel.TabIndex = 32;
			this.YearLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// MonthLabel
			// 
			this.MonthLabel.Location = new System.Drawing.Point(322, 80);
			this.MonthLabel.Name = "MonthLabel";
			this.MonthLabel.Size = new System.Drawing.Size(18, 12);
			this.MonthLabel.TabIndex = 33;
			this.MonthLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// DayLabel
			// 
			this.DayLabel.Location = new System.Drawing.Point(371, 80);
			this.DayLabel.Name = "DayLabel";
			this.DayLabel.Size = new System.Drawing.Size(18, 12);
			this.DayLabel.TabIndex = 34;
			this.DayLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// RepresentativeFacePictureBox
			// 
			this.RepresentativeFacePictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.RepresentativeFacePictureBox.Location = new System.Drawing.Point(445, 26);
			this.RepresentativeFacePictureBox.Name = "RepresentativeFacePictureBox";
			this.RepresentativeFacePictureBox.Size = new System.Drawing.Size(116, 116);
			this.RepresentativeFacePictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.CenterImage;
			this.RepresentativeFacePictureBox.TabIndex = 35;
			this.RepresentativeFacePictureBox.TabStop = false;
			// 
			// ReviveButton
			// 
			this.ReviveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.ReviveButton.Enabled = false;
			this.ReviveButton.Location = new System.Drawing.Point(98, 256);
			this.ReviveButton.Name = "ReviveButton";
			this.ReviveButton.Size = new System.Drawing.Size(75, 23);
			this.ReviveButton.TabIndex = 3;
			this.ReviveButton.Text = "非表示解除";
			this.ReviveButton.UseVisualStyleBackColor = true;
			this.ReviveButton.Click += new System.EventHandler(this.ReviveButton_Click);
			// 
			// AgeFilterLabel
			// 
			this.AgeFilterLabel.AutoSize = true;
			this.AgeFilterLabel.Location = new System.Drawing.Point(196, 107);
			this.AgeFilterLabel.Name = "AgeFilterLabel";
			this.AgeFilterLabel.Size = new System.Drawing.Size(62, 12);
			this.AgeFilterLabel.TabIndex = 36;
			this.AgeFilterLabel.Text = "年齢フィルタ";
			// 
			// AgeFilterValueLabel
			// 
			this.AgeFilterValueLabel.Location = new System.Drawing.Point(264, 107);
			this.AgeFilterValueLabel.Name = "AgeFilterValueLabel";
			this.AgeFilterValueLabel.Size = new System.Drawing.Size(175, 12);
			this.AgeFilterValueLabel.TabIndex = 37;
			// 
			// PersonViewSettingPage
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.AgeFilterValueLabel);
			this.Controls.Add(this.AgeFilterLabel);
			this.Controls.Add(this.RepresentativeFacePictureBox);
			this.Controls.Add(this.DayLabel);
			this.Controls.Add(this.MonthLabel);
			this.Controls.Add(this.YearLabel);
			this.Controls.Add(this.OrderLabel);
			this.Controls.Add(this.ViewName);
			this.Controls.Add(this.ReviveButton);
			this.Controls.Add(this.TryButton);
			this.Controls.Add(this.AddNewViewButton);
			this.Controls.Add(this.AddCopyViewButton);
			this.Controls.Add(this.ViewIndexUpButton);
			this.Controls.Add(this.DeleteViewButton);
			this.Controls.Add(this.ViewIndexDownButton);
			this.Controls.Add(this.SelectFaceImageListControl);
			this.Controls.Add(this.PersonViewListBox);
			this.Controls.Add(this.SearchFaceLabel);
			this.Controls.Add(this.PersonViewListLabel);
			this.Controls.Add(this.BirthDaysLabel);
			this.Controls.Add(this.ViewNameLabel);
			this.Controls.Add(this.BirthMonthLabel);
			this.Controls.Add(this.DisplayOrderLabel);
			this.Controls.Add(this.BirthYearLabel);
			this.Controls.Add(this.BirthdayLabel);
			this.DisplayName = "人物ビュー";
			this.Name = "PersonViewSettingPage";
			this.Size = new System.Drawing.Size(578, 298);
			((System.ComponentModel.ISupportInitialize)(this.RepresentativeFacePictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// The view shown in the detail area; Initialize and the selection handler assign it, so
		/// after a selection it holds the selected view or the empty placeholder.
		/// </summary>
		public PersonViewDataBase CurrentViewData
		{
			get
			{
				return m_currentViewData;
			}
			set
			{
				m_currentViewData = value;
			}
		}

		/// <summary>
		/// Read only when the selection changes; setting it does not update TryButton until the
		/// next selection change.
		/// </summary>
		public bool IsTryButtonEnable
		{
			get { return m_isTryButtonEnable; }
			set { m_isTryButtonEnable = value; }
		}

		/// <summary>
		/// Source of the per-view list of hidden photos; while it is null the revive button stays
		/// disabled.
		/// </summary>
		public ExcludePhotoManager ExcludePhotoManager
		{
			get { return m_excludePhotoManager; }
			set { m_excludePhotoManager = value; }
		}

		/// <summary>
		/// Maps the editing view data to its displayed GridView3DContents; when it is null,
		/// m_editingView is null and revive stays disabled.
		/// </summary>
		public FindViewCallback FindViewCallback
		{
			get { return m_findViewCallback; }
			set { m_findViewCallback = value; }
		}

		/// <summary>
		/// Keeps a reference to the host's collection, so later adds, moves and deletes here change
		/// the host's data; group entries stay in the collection but are left out of the list box.
		/// </summary>
		public void SetViewDataSet(ObservableCollection<PersonViewDataBase> viewDataSet)
		{
			m_viewDataSet = viewDataSet;

			PersonViewListBox.Items.Clear();
			foreach (PersonViewDataBase viewData in viewDataSet)
			{
				PersonViewFaceData personViewFaceData = viewData as PersonViewFaceData;
				if (personViewFaceData != null)
				{
					PersonViewListBox.Items.Add(personViewFaceData);
				}
			}

			// The first face view is selected so the detail area shows it at once; editing is
			// disabled when the list is empty.
			if (PersonViewListBox.Items.Count > 0)
			{
				// Setting the index raises SelectedIndexChanged, which loads the first view into
				// the detail area and sets CurrentViewData.
				PersonViewListBox.SelectedIndex = 0;
				AddCopyViewButton.Enabled = true;
			}
			else
			{
				AddCopyViewButton.Enabled = false;
			}

			// Without face data, adding a new view stays disabled even if Initialize enabled it.
			if (!PhotoApplication.Instance.IsFaceDataExists())
			{
				AddNewViewButton.Enabled = false;
			}

			// Runs last so the move, delete and edit buttons match the selection made above; with
			// an empty list it disables AddCopyViewButton again.
			UpdateViewMoveButtonEnabled();
		}

		/// <summary>
		/// Throws ArgumentNullException for null and does not select the new item, so callers call
		/// SelectView afterwards. Example: with collection [A, B, G], where G is a group, the list
		/// box holds A and B, so a new view C is inserted at index 2, giving [A, B, C, G].
		/// </summary>
		public void AddPersonView(PersonViewFaceData viewData)
		{
			if (viewData == null)
			{
				throw new ArgumentNullException("viewData");
			}

			// The new view goes into the shared collection at the list box count, so face views
			// stay ahead of any group views the list box does not show; this assumes the
			// collection keeps face views first.
			m_viewDataSet.Insert(PersonViewListBox.Items.Count, viewData);
			// Appended last in the list box, which matches its place among the face views in the
			// collection.
			PersonViewListBox.Items.Add(viewData);
		}

		public void SelectView(PersonViewFaceData viewData)
		{
			PersonViewListBox.SelectedItem = viewData;
		}

		/// <summary>
		/// Returns at once while m_updatingViewList is set, so code that rearranges the list keeps
		/// the current editing view; otherwise it rebuilds the whole detail area and the dependent
		/// button states from the selected face view.
		/// </summary>
		public void PersonViewListBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (!m_updatingViewList)
			{
				PersonViewFaceData viewData = PersonViewListBox.SelectedItem as PersonViewFaceData;
				m_editingViewData = viewData;
				if (viewData == null)
				{
					// With nothing selected, an empty face view is shown so the detail labels and
					// face list are cleared rather than left on the last view.
					m_editingViewData = new PersonViewFaceData();
				}

				// Preview is offered only when the host enabled it and a real item is selected.
				if (IsTryButtonEnable && 0 <= PersonViewListBox.SelectedIndex && PersonViewListBox.SelectedIndex < PersonViewListBox.Items.Count)
				{
					TryButton.Enabled = true;
				}
				else
				{
					TryButton.Enabled = false;
				}

				if (this.FindViewCallback != null)
				{
					// The lookup is given m_editingViewData, which is the empty placeholder when
					// nothing is selected.
					m_editingView = this.FindViewCallback(new FindViewCallbackArgs(FindViewType.PersonView, m_editingViewData));
				}
				else
				{
					m_editingView = null;
				}

				// Must follow the m_editingView assignment, because the revive state depends on
				// the view found.
				UpdateReviveButtonEnabled();

				// CurrentViewData follows the selection so the host reads the view being edited.
				CurrentViewData = m_editingViewData;
				// Labels first, then the face list with ages from the birth date, then the
				// picture; Initialize and the edit handler use the same sequence.
				SetDataFromPersonViewFaceData(m_editingViewData);
				PersonViewFaceData personViewFaceData = m_editingViewData;
				DateTime birthDate = personViewFaceData.BirthDate;
				SetFaceImageSetToListView(birthDate, personViewFaceData.Faces);
				SetRepresentativeFace(m_editingViewData.RepresentativeFace);

				UpdateViewMoveButtonEnabled();
			}
		}

		/// <summary>
		/// Raised by the preview button with empty arguments; CurrentViewData then holds the view
		/// selected at that time unless the host replaced it.
		/// </summary>
		public event EventHandler TrySetting;

		/// <summary>
		/// Raised after the revive window is confirmed and the editing view's hidden-photo list has
		/// been replaced.
		/// </summary>
		public event EventHandler ExcludePhotoListChanged;

		/// <summary>
		/// Calls the subscribers with this page as sender, and does nothing when none are attached.
		/// </summary>
		protected void OnTrySetting(EventArgs e)
		{
			if (this.TrySetting != null)
			{
				this.TrySetting(this, e);
			}
		}

		/// <summary>
		/// Same pattern as OnTrySetting for the hidden-list event.
		/// </summary>
		protected void OnExcludePhotoListChanged(EventArgs e)
		{
			if (this.ExcludePhotoListChanged != null)
			{
				this.ExcludePhotoListChanged(this, e);
			}
		}

		/// <summary>
		/// Reads the age text format, loads face data when the settings enable face import, then
		/// shows an empty view so the detail area starts blank.
		/// </summary>
		private void Initialize()
		{
			using (PhotoServiceResources resources = new PhotoServiceResources())
			{
				// Used later as a composite format whose only argument is the computed age.
				m_ageFormat = resources.GetString("AgeFormat");

				using (PhotoApplicationSettings photoApplicationSettings = new PhotoApplicationSettings())
				{
					// When face import is off, no data is loaded here and AddNewViewButton keeps
					// the disabled state set in InitializeComponent.
					if (photoApplicationSettings.ImportFace)
					{
						// The named mutex serialises the face data load with other processes or
						// threads that open the same name; it is released in finally so a failed
						// Load does not leave it held.
						Mutex mutex = null;
						try
						{
							mutex = new Mutex(false, PhotoApplicationSettings.PhotoApplicationAccessingMutexName);
							// The mutex is created without initial ownership, and WaitOne blocks
							// with no timeout until it is free.
							mutex.WaitOne();

							// Skipped when the data is already loaded, so a page created later
							// reuses it.
							if (!PhotoApplication.Instance.IsLoaded)
							{
								PhotoApplication.Instance.Load();
							}

							// Keeps the mutex reachable until this point, so it is not collected
							// while held.
							GC.KeepAlive(mutex);
						}
						finally
						{
							if (mutex != null)
							{
								mutex.ReleaseMutex();
								mutex.Close();
							}
						}

						// Adding a view stays disabled unless face data is present once loading is
						// done.
						AddNewViewButton.Enabled = PhotoApplication.Instance.IsFaceDataExists();
					}
				}

				// The placeholder is added to neither the list nor the collection; it only gives
				// the detail controls something to show until a selection is made.
				PersonViewFaceData viewData = new PersonViewFaceData();
				m_editingViewData = viewData;
				CurrentViewData = viewData;
				SetDataFromPersonViewFaceData(m_editingViewData);
				PersonViewFaceData personViewFaceData = m_editingViewData;
				DateTime birthDate = personViewFaceData.BirthDate;
				SetFaceImageSetToListView(birthDate, personViewFaceData.Faces);
				SetRepresentativeFace(m_editingViewData.RepresentativeFace);

				// The list is still empty here, so this disables the move, delete and edit
				// buttons.
				UpdateViewMoveButtonEnabled();
			}
		}

		/// <summary>
		/// Checks the limit first, which shows its own message, then opens the setting window on a
		/// fresh view; the view is added only when the window returns OK, so a cancelled window
		/// leaves the collection unchanged.
		/// </summary>
		private void AddNewViewButton_Click(object sender, EventArgs e)
		{
			if (!IsViewCountMaximum())
			{
				PersonViewFaceData viewData = new PersonViewFaceData();
				PersonViewSettingWindow dialog = new PersonViewSettingWindow(viewData);
				dialog.Owner = this.ParentForm;
				if (dialog.ShowDialog() == DialogResult.OK)
				{
					m_editingViewData = viewData;
					AddPersonView(viewData);
					// Selecting raises SelectedIndexChanged, which loads the new view and sets
					// CurrentViewData.
					SelectView(m_editingViewData);

					// After a successful add the list holds at least one item, so this enables
					// editing.
					if (PersonViewListBox.Items.Count > 0)
					{
						AddCopyViewButton.Enabled = true;
					}
					else
					{
						AddCopyViewButton.Enabled = false;
					}
				}
			}
		}

		/// <summary>
		/// Opens the setting window on the editing view object itself and, after OK, rebuilds the
		/// detail area from that same object. When the placeholder is being shown, nothing is in
		/// the list to refresh.
		/// </summary>
		private void AddCopyViewButton_Click(object sender, EventArgs e)
		{
			PersonViewSettingWindow dialog = new PersonViewSettingWindow(m_editingViewData);
			dialog.Owner = this.ParentForm;
			if (dialog.ShowDialog() == DialogResult.OK)
			{
				SetDataFromPersonViewFaceData(m_editingViewData);
				PersonViewFaceData personViewFaceData = m_editingViewData;
				DateTime birthDate = personViewFaceData.BirthDate;
				SetFaceImageSetToListView(birthDate, personViewFaceData.Faces);
				SetRepresentativeFace(m_editingViewData.RepresentativeFace);

				UpdateViewMoveButtonEnabled();

				// For the placeholder, IndexOf returns -1 and the list box is left alone.
				int index = PersonViewListBox.Items.IndexOf(m_editingViewData);
				if (index >= 0 && index < PersonViewListBox.Items.Count)
				{
					// The flag stops the SelectedIndexChanged raised by RemoveAt/Insert from
					// treating the edited view as a new selection and reloading it; it must be set
					// before RemoveAt and cleared only after SelectedIndex is restored.
					m_updatingViewList = true;
					PersonViewListBox.BeginUpdate();
					// Removing and reinserting the same object forces the list box to redraw the
					// item with its possibly renamed Name, since it does not track property
					// changes on its own.
					PersonViewListBox.Items.RemoveAt(index);
					PersonViewListBox.Items.Insert(index, m_editingViewData);
					PersonViewListBox.EndUpdate();
					PersonViewListBox.SelectedIndex = index;
					m_updatingViewList = false;
				}
			}
		}

		private void DisplayOrderOldRadioButton_CheckedChanged(object sender, EventArgs e)
		{
		}

		private void ContainsAllRadioButton_CheckedChanged(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Moves the selected view one place toward the top in both the list box and the
		/// collection. Example: list [A, B] and collection [A, B, G] with B selected give fromIndex
		/// 1 and toIndex 0; Move yields [B, A, G] and the list becomes [B, A].
		/// </summary>
		private void ViewIndexDownButton_Click(object sender, EventArgs e)
		{
			int selectedIndex = PersonViewListBox.SelectedIndex;
			if (0 < selectedIndex && selectedIndex < PersonViewListBox.Items.Count)
			{
				PersonViewFaceData targetData = PersonViewListBox.SelectedItem as PersonViewFaceData;
				PersonViewFaceData destinationData = PersonViewListBox.Items[selectedIndex - 1] as PersonViewFaceData;
				// The list box holds only face views, so its indices differ from the shared
				// collection's; the move is done by looking up both objects in the collection
				// rather than reusing the list box index.
				int fromIndex = m_viewDataSet.IndexOf(targetData);
				int toIndex = m_viewDataSet.IndexOf(destinationData);
				m_viewDataSet.Move(fromIndex, toIndex);

				// While the flag is set, the selection change from reinserting the item does not
				// reload the editing view, which stays the moved item.
				m_updatingViewList = true;
				PersonViewListBox.BeginUpdate();
				PersonViewListBox.Items.RemoveAt(selectedIndex);
				PersonViewListBox.Items.Insert(selectedIndex - 1, targetData);
				// Selecting the moved item again keeps the selection on it, and EndUpdate
				// afterwards lets the list redraw once.
				PersonViewListBox.SelectedItem = targetData;
				PersonViewListBox.EndUpdate();
				m_updatingViewList = false;
			}

			// Runs even when nothing moved, so once the item reaches index 0 this button is
			// disabled.
			UpdateViewMoveButtonEnabled();
		}

		/// <summary>
		/// Mirror of the up-arrow handler that moves the selected view one place toward the end;
		/// the Count - 1 bound excludes the last item. Example: list [A, B] and collection [A, B,
		/// G] with A selected give fromIndex 0 and toIndex 1, so Move yields [B, A, G].
		/// </summary>
		private void ViewIndexUpButton_Click(object sender, EventArgs e)
		{
			int selectedIndex = PersonViewListBox.SelectedIndex;
			if (0 <= selectedIndex && selectedIndex < (PersonViewListBox.Items.Count - 1))
			{
				PersonViewFaceData targetData = PersonViewListBox.SelectedItem as PersonViewFaceData;
				PersonViewFaceData destinationData = PersonViewListBox.Items[selectedIndex + 1] as PersonViewFaceData;
				int fromIndex = m_viewDataSet.IndexOf(targetData);
				int toIndex = m_viewDataSet.IndexOf(destinationData);
				m_viewDataSet.Move(fromIndex, toIndex);

				// Set before RemoveAt so the selection change it causes does not reload the detail
				// area.
				m_updatingViewList = true;
				PersonViewListBox.BeginUpdate();
				PersonViewListBox.Items.RemoveAt(selectedIndex);
				PersonViewListBox.Items.Insert(selectedIndex + 1, targetData);
				PersonViewListBox.SelectedItem = targetData;
				PersonViewListBox.EndUpdate();
				m_updatingViewList = false;
			}

			UpdateViewMoveButtonEnabled();
		}

		/// <summary>
		/// Reachable only when UpdateReviveButtonEnabled found both a view and a manager, so
		/// m_editingView and ExcludePhotoManager are set here.
		/// </summary>
		private void ReviveButton_Click(object sender, EventArgs e)
		{
			// The list returned here is edited in place by the revive window; the same list is
			// handed back on OK, and cleared in either case once done.
			List<PhotoInfo.PhotoInfoID> deletedPhotoInfoIDList = this.ExcludePhotoManager.GetExcludePhotoList(m_editingView);
			DeletedPhotoReviveWindow window = new DeletedPhotoReviveWindow(deletedPhotoInfoIDList);
			window.Owner = this.ParentForm;
			if (window.ShowDialog() == DialogResult.OK)
			{
				this.ExcludePhotoManager.SetExcludePhotoList(m_editingView, deletedPhotoInfoIDList);
				// The hidden list may now be empty, so the button state is worked out again before
				// the host is notified.
				UpdateReviveButtonEnabled();
				OnExcludePhotoListChanged(EventArgs.Empty);
			}
			deletedPhotoInfoIDList.Clear();
		}

		/// <summary>
		/// Deletes the selected face view after checking which groups contain it. Example: a group
		/// of A and B is removed together with A, while a group of A, B and C stays in the
		/// collection and is only named in the prompt.
		/// </summary>
		private void DeleteViewButton_Click(object sender, EventArgs e)
		{
			int selectedIndex = PersonViewListBox.SelectedIndex;
			if (0 <= selectedIndex && selectedIndex < PersonViewListBox.Items.Count)
			{
				PersonViewFaceData targetData = PersonViewListBox.SelectedItem as PersonViewFaceData;
				List<PersonViewDataBase> removeList = new List<PersonViewDataBase>();
				List<PersonViewDataBase> specificeList = new List<PersonViewDataBase>();
				// Only PersonViewDataGroup entries are examined; face views are skipped.
				foreach (PersonViewDataBase viewData in m_viewDataSet)
				{
					PersonViewDataGroup viewGroupData = viewData as PersonViewDataGroup;
					if (viewGroupData == null)
					{
						continue;
					}

					if (viewGroupData.ViewSet.Contains(targetData))
					{
						// A group that keeps at most one view after this deletion is removed
						// whole; a group with three or more members only loses this view and is
						// listed as affected.
						if (viewGroupData.ViewSet.Count <= 2)
						{
							removeList.Add(viewGroupData);
						}
						else
						{
							specificeList.Add(viewGroupData);
						}
					}
				}

				using (PhotoServiceResources resources = new PhotoServiceResources())
				{
					// Applied once per listed group, with the group name as its only argument and
					// each item on its own line.
					string listItemFormat = PhotoServiceResources.GetStringResource("ViewListItemFormat");
					StringBuilder message = new StringBuilder();

					message.AppendLine(PhotoServiceResources.GetStringResource("ConfirmToDeletePersonViewMessage"));
					message.AppendLine();
					if (removeList.Count > 0)
					{
						message.AppendLine(PhotoServiceResources.GetStringResource("DeleteViewGroupMessage"));
						foreach (PersonViewDataBase viewData in removeList)
						{
							message.AppendFormat(CultureInfo.InvariantCulture, listItemFormat, viewData.Name);
							message.AppendLine();
						}
						message.AppendLine();
					}

					if (specificeList.Count > 0)
					{
						message.AppendLine(PhotoServiceResources.GetStringResource("AffectViewGroupMessage"));

						foreach (PersonViewDataBase viewData in specificeList)
						{
							message.AppendFormat(CultureInfo.InvariantCulture, listItemFormat, viewData.Name);
							message.AppendLine();
						}
						message.AppendLine();
					}

					// Confirmation is asked only when groups are deleted or changed; a view that
					// belongs to no group is deleted without a prompt.
					if (specificeList.Count + removeList.Count > 0)
					{
						DialogResult dialogResult = MessageBox.Show(
							message.ToString(),
							PhotoServiceResources.GetStringResource("ApplicationName"),
							MessageBoxButtons.YesNo);

						// Choosing No leaves the collection, the list and the button states
						// unchanged.
						if (dialogResult == DialogResult.No)
						{
							return;
						}
					}

					// Groups are removed before the face view itself, and the list box is updated
					// last, so the shared collection never holds a group pointing at a view
					// already gone from the list.
					foreach (PersonViewDataBase viewData in removeList)
					{
						m_viewDataSet.Remove(viewData);
					}
					m_viewDataSet.Remove(targetData);
					PersonViewListBox.Items.Remove(targetData);
				}
			}

			// Runs whether or not a view was deleted; the call after it disables editing again
			// when nothing is selected.
			if (PersonViewListBox.Items.Count > 0)
			{
				AddCopyViewButton.Enabled = true;
			}
			else
			{
				AddCopyViewButton.Enabled = false;
			}

			UpdateViewMoveButtonEnabled();
		}

		/// <summary>
		/// Only raises TrySetting; the page applies nothing itself.
		/// </summary>
		private void TryButton_Click(object sender, EventArgs e)
		{
			OnTrySetting(EventArgs.Empty);
		}

		/// <summary>
		/// Writes a view's name, photo order, birth date and age-filter state to the labels, with
		/// m_settingViewDataToControl set for the duration of the writes.
		/// </summary>
		private void SetDataFromPersonViewFaceData(PersonViewFaceData viewData)
		{
			m_settingViewDataToControl = true;

			ViewName.Text = viewData.Name;

			if (viewData.IsDateOrderAscending)
			{
				OrderLabel.Text = PhotoServiceResources.GetStringResource("OldPhotoOrder");
			}
			else
			{
				OrderLabel.Text = PhotoServiceResources.GetStringResource("NewPhotoOrder");
			}

			// A new settings object is created on each call to read the allowed birth-date range.
			PhotoDateTimeSettings dateTimeSettings = new PhotoDateTimeSettings();
			// A birth date outside the configured range is treated as unset: the date labels are
			// blanked and the age filter label is greyed out.
			if ((viewData.BirthDate >= dateTimeSettings.MinimumBirthDate) && (viewData.BirthDate <= dateTimeSettings.MaximumBirthDate))
			{
				// Each part goes to its own label, for example 2010-05-01 shows 2010, 5 and 1.
				YearLabel.Text = viewData.BirthDate.Year.ToString(CultureInfo.CurrentUICulture.NumberFormat);
				MonthLabel.Text = viewData.BirthDate.Month.ToString(CultureInfo.CurrentUICulture.NumberFormat);
				DayLabel.Text = viewData.BirthDate.Day.ToString(CultureInfo.CurrentUICulture.NumberFormat);

				// The age filter is shown as usable only with a valid birth date and at least two
				// face samples.
				if (viewData.Faces.Count >= 2)
				{
					AgeFilterValueLabel.Enabled = true;
				}
				else
				{
					AgeFilterValueLabel.Enabled = false;
				}
			}
			else
			{
				YearLabel.Text = string.Empty;
				MonthLabel.Text = string.Empty;
				DayLabel.Text = string.Empty;
				AgeFilterValueLabel.Enabled = false;
			}

			// The on or off text is set whatever the birth date, so a view with the filter on but
			// no valid birth date shows the on text greyed out.
			if (viewData.AgeCoefficientEnabled)
			{
				AgeFilterValueLabel.Text = PhotoServiceResources.GetStringResource("PersonViewSettingPage.AgeFilterOn");
			}
			else
			{
				AgeFilterValueLabel.Text = PhotoServiceResources.GetStringResource("PersonViewSettingPage.AgeFilterOff");
			}

			m_settingViewDataToControl = false;
		}

		/// <summary>
		/// Rebuilds the face list for the given faces; the age text uses m_ageFormat read in
		/// Initialize.
		/// </summary>
		void SetFaceImageSetToListView(DateTime birthDate, IEnumerable<PhotoFaceInfo> faces)
		{
			// Ages are shown only for faces taken on or after a known birth date; earlier or
			// undated faces show no age text.
			bool hasBirthDate = birthDate != PersonViewFaceData.InvalidBirthDate;

			// Cleared first so no faces from the previous view remain.
			SelectFaceImageListControl.Items.Clear();
			foreach (PhotoFaceInfo faceInfo in faces)
			{
				String path = faceInfo.Path;
				// Faces whose file path is empty or whose file no longer exists are skipped rather
				// than shown as broken items.
				if (String.IsNullOrEmpty(path)) continue;
				if (!File.Exists(path)) continue;
				ImageListControl.ImageListItem item = new ImageListControl.ImageListItem(path);

				// A photo dated on the birth date itself still gets an age, because the test is
				// >=.
				if(hasBirthDate && faceInfo.PhotoDate >= birthDate)
				{
					DateTime current = faceInfo.PhotoDate;
					// For a birth date of 2010-05-01 and a photo taken 2015-06-01, the age passed
					// to the format is the value GetAge returns for those two dates.
					int newViewAge = PersonViewFaceData.GetAge(birthDate, current);
					item.Text = String.Format(
						CultureInfo.CurrentUICulture.NumberFormat, m_ageFormat, newViewAge);
				}
				SelectFaceImageListControl.Items.Add(item);
			}
		}

		/// <summary>
		/// Shows a scaled copy of the face image in the picture box. It clears the box when the
		/// face is null, its path is null or missing, or the Bitmap constructor throws
		/// ArgumentException.
		/// </summary>
		private void SetRepresentativeFace(PhotoFaceInfo faceInfo)
		{
			Bitmap representativeFaceImage = null;

			if (faceInfo != null)
			{
				if (faceInfo.Path != null && File.Exists(faceInfo.Path))
				{
					try
					{
						// The file is copied into a new bitmap scaled to the letterboxed size, so
						// the file is not held open after the using block ends.
						using (Bitmap image = new Bitmap(faceInfo.Path))
						{
							// Only the size of the returned rectangle is used; the picture box's
							// CenterImage mode places the image.
							Rectangle fit = GraphicsUtility.GetLettorBoxRectangle(
								image.Size, RepresentativeFacePictureBox.ClientRectangle);
							representativeFaceImage = new Bitmap(image, fit.Size);
						}
					}
					catch (ArgumentException)
					{
					}
				}
			}

			// Assigning null clears the picture when no image was produced.
			RepresentativeFacePictureBox.Image = representativeFaceImage;
		}

		private void UpdateViewMoveButtonEnabled()
		{
			// Delete, edit and move buttons follow the selection; with nothing selected all four
			// are disabled.
			int selectedIndex = PersonViewListBox.SelectedIndex;
			if (0 <= selectedIndex && selectedIndex < PersonViewListBox.Items.Count)
			{
				DeleteViewButton.Enabled = true;
				AddCopyViewButton.Enabled = true;

				// The button labelled with an up arrow moves the item toward index zero, so it is
				// disabled on the first item.
				if (0 < selectedIndex)
				{
					ViewIndexDownButton.Enabled = true;
				}
				else
				{
					ViewIndexDownButton.Enabled = false;
				}

				// The down-arrow button is disabled on the last item, for example on index 2 of
				// three items.
				if (selectedIndex < (PersonViewListBox.Items.Count - 1))
				{
					ViewIndexUpButton.Enabled = true;
				}
				else
				{
					ViewIndexUpButton.Enabled = false;
				}
			}
			else
			{
				ViewIndexDownButton.Enabled = false;
				ViewIndexUpButton.Enabled = false;
				DeleteViewButton.Enabled = false;
				AddCopyViewButton.Enabled = false;
			}
		}

		/// <summary>
		/// Depends on m_editingView having been set by the selection handler; it asks the manager
		/// for that view's hidden list and clears the returned list afterwards, as
		/// ReviveButton_Click does.
		/// </summary>
		private void UpdateReviveButtonEnabled()
		{
			GridView3DContents view = m_editingView;
			if (view == null)
			{
				ReviveButton.Enabled = false;
			}
			else
			{
				if(this.ExcludePhotoManager == null)
				{
					ReviveButton.Enabled = false;
				}
				else
				{
					// Revive is enabled only when a matching view was found, an exclude manager is
					// set, a view is selected and it has hidden photos.
					List<PhotoInfo.PhotoInfoID> deletedPhotoInfoIDList = this.ExcludePhotoManager.GetExcludePhotoList(view);
					if ((0 <= PersonViewListBox.SelectedIndex) && 
						(PersonViewListBox.SelectedIndex < PersonViewListBox.Items.Count) &&
						(deletedPhotoInfoIDList.Count > 0))
					{
						ReviveButton.Enabled = true;
					}
					else
					{
						ReviveButton.Enabled = false;
					}
					deletedPhotoInfoIDList.Clear();
				}
			}
		}

		/// <summary>
		/// Returns true and shows a message naming the limit when the collection is full. Example:
		/// with a limit of 10 and 10 entries, groups included, adding is refused; m_viewDataSet
		/// must be set through SetViewDataSet first.
		/// </summary>
		private bool IsViewCountMaximum()
		{
			PhotoSettings settings = new PhotoSettings();
			// The limit counts every entry in the shared collection, groups included, not just the
			// face views listed here.
			if (settings.MaximumCountOfPersonView <= m_viewDataSet.Count)
			{
				using (PhotoServiceResources resources = new PhotoServiceResources())
				{
					MessageBox.Show(
						string.Format(
							CultureInfo.CurrentUICulture, 
							PhotoServiceResources.GetStringResource("PersonViewCountIsMaximumMessage"),
							settings.MaximumCountOfPersonView),
						PhotoServiceResources.GetStringResource("ApplicationName"));
				}

				return true;
			}

			return false;
		}

		/// <summary>
		/// Disposes the components container when disposing and always calls the base, which
		/// disposes the child controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				try
				{
					if (components != null)
					{
						components.Dispose();
					}
				}
				finally
				{
					base.Dispose(disposing);
				}
			}
			else
			{
				base.Dispose(disposing);
			}
		}

		Label PersonViewListLabel;
		ListBox PersonViewListBox;
		Button ViewIndexDownButton;
		Button ViewIndexUpButton;
		Label ViewNameLabel;
		Label DisplayOrderLabel;
		Label SearchFaceLabel;
		Button TryButton;
		ImageListControl SelectFaceImageListControl;
		Label BirthdayLabel;
		Label BirthYearLabel;
		Button AddNewViewButton;
		Label BirthMonthLabel;
		Label BirthDaysLabel;
		Button DeleteViewButton;
		Button AddCopyViewButton;
		Label ViewName;
		Label OrderLabel;
		Label YearLabel;
		Label MonthLabel;
		Label DayLabel;
		PictureBox RepresentativeFacePictureBox;
		Button ReviveButton;
		private Label AgeFilterLabel;
		private Label AgeFilterValueLabel;
		/// <summary>
		/// InitializeComponent creates no container, so this stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		PersonViewDataBase m_currentViewData;
		bool m_isTryButtonEnable;
		ExcludePhotoManager m_excludePhotoManager;
		FindViewCallback m_findViewCallback;

		/// <summary>
		/// The host's collection of face and group views; the list box shows only the face views,
		/// in the same relative order.
		/// </summary>
		ObservableCollection<PersonViewDataBase> m_viewDataSet;
		/// <summary>
		/// The view shown in the detail area: the selected list item or an empty placeholder.
		/// </summary>
		PersonViewFaceData m_editingViewData;
		/// <summary>
		/// Set while code rearranges the list box so that SelectedIndexChanged returns without
		/// reloading.
		/// </summary>
		bool m_updatingViewList = false;
		bool m_settingViewDataToControl = false;
		string m_ageFormat;
		/// <summary>
		/// The displayed view found for m_editingViewData through FindViewCallback; it is null when
		/// nothing is found or no callback is set.
		/// </summary>
		GridView3DContents m_editingView;
	}
}
