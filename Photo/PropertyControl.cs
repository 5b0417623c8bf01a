/*
 * Shows the properties of one source object in a single panel: a text grid bound to the provider's
 * text items, a preview image, thumbnails of the faces found in the photo, an attention check box
 * and buttons for rotating, editing and opening it. Assigning PropertyContentsProvider wires
 * everything up. The provider's PropertyChanged event then keeps the panel in step when its
 * PreviewItem or SourceObject is replaced. The buttons write to the photo's PhotoInfo (Roll,
 * IsCheck, photographing date) and raise this control's events so the host can react. When
 * SourceObject is null, the panel is hidden behind a message label.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonComponents = Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using System.IO;
using System.Threading;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    public partial class PropertyControl : UserControl
    {

        /// <summary>
        /// 人物ビューの表示要求イベント。
        /// </summary>
        public event EventHandler CreatePersonView;

        /// <summary>
        /// 回転情報が変更された時に発生するイベント。
        /// </summary>
        public event EventHandler RotationChanged;

        /// <summary>
        /// 注目が変更された時に発生するイベント。
        /// </summary>
        public event EventHandler AttentionVisibilityChanged;

        /// <summary>
        /// 撮影日時が変更された時に発生するイベント。
        /// </summary>
        public event EventHandler PhotographingDateTimeChanged;

        /// <summary>
        /// Current provider. It is set by the PropertyContentsProvider setter and replaced by the
        /// sender of each handled PropertyChanged, and it is read by every click handler, the check
        /// box handler and GetRotate.
        /// </summary>
        private CommonComponents.PropertyWindowContentsProvider m_provider;

        /// <summary>
        /// Filled by SearchPersonButton_Click with at most one face just before CreatePersonView is
        /// raised, so handlers of that event read the chosen face through SelectedFaces.
        /// </summary>
        private List<PhotoFaceInfo> m_selectedFaces;

        /// <summary>
        /// Wires the control to the given provider and listens for face selection changes. A null
        /// provider makes the setter throw, which lands in the catch below.
        /// </summary>
        public PropertyControl(CommonComponents.PropertyWindowContentsProvider provider)
        {
            try
            {
                // コンポーネント、設計者、およびイベントの初期化
                this.InitializeComponent();

                // Runs the whole setter, which binds the grid, sets the rotation and check box and
                // starts the preview, before m_selectedFaces exists.
                this.PropertyContentsProvider = provider;

                // 選択されている顔情報リスト
                m_selectedFaces = new List<PhotoFaceInfo>();

                // 顔情報欄の選択changedイベントを登録
                this.FacePictureBox.SelectChanged += this.FacePictureBox_SelectChanged;
            }
            catch (Exception)
            {
                // Releases the designer's components before rethrowing, so a control that failed
                // halfway holds no resources.
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Builds only the designer layout. No provider is attached, so the panel shows whatever
        /// the designer state shows until PropertyContentsProvider is assigned.
        /// </summary>
        public PropertyControl()
        {
            try
            {
                // コンポーネント、設計者、およびイベントの初期化
                this.InitializeComponent();
            }
            catch (Exception)
            {
                base.Dispose(true);
                throw;
            }
        }

        /// <summary>
        /// Reads back the provider from the binding source, not from m_provider. It yields null
        /// while the data source is still the interface type assigned in the designer, because that
        /// Type object does not cast to a provider.
        /// </summary>
        public CommonComponents.PropertyWindowContentsProvider PropertyContentsProvider
        {
            get
            {
                // DataSourceがNUllの場合はCommonComponents.IPropertyWindowContentsProviderがnewされるのでそのケアが必要。
                return this.PropertyWindowTextItemBindingSource.DataSource as CommonComponents.PropertyWindowContentsProvider;
            }
            set
            {
                // The designer sets the data source to the Type object of the interface. Only a
                // real provider left over from an earlier assignment is unsubscribed, so the old
                // provider stops driving this control.
                if (this.PropertyWindowTextItemBindingSource.DataSource != null && !this.PropertyWindowTextItemBindingSource.DataSource.Equals(typeof(CommonComponents.IPropertyWindowContentsProvider)))
                {
                    (this.PropertyWindowTextItemBindingSource.DataSource as CommonComponents.PropertyWindowContentsProvider).PropertyChanged -= PreviewPictureBox_PropertyChanged;
                }

                // Must come before GetRotate and the check box update, because GetRotate and
                // ShowAttentionCheckBox_CheckedChanged both read m_provider.
                this.m_provider = value;

                GetRotate();

                PhotoObject ph = value.SourceObject as PhotoObject;
                if (ph != null)
                {
                    // Setting Checked fires ShowAttentionCheckBox_CheckedChanged. That handler
                    // finds IsCheck already equal to the box and raises no
                    // AttentionVisibilityChanged, so loading a photo is not reported as a user
                    // change.
                    ShowAttentionCheckBox.Checked = ph.PhotoInfo.IsCheck;
                }
                else
                {
                    ShowAttentionCheckBox.Checked = false;
                }

                Size controlSize = this.PreviewPictureBox.ClientSize;
                // The preview item is given its owner and target size before Play below, so it
                // renders at the picture box's current client size.
                value.PreviewItem.Owner = this.PreviewPictureBox;
                value.PreviewItem.DisplaySize = controlSize;

                // Subscribed before the new provider becomes the grid's data source. Later changes
                // of PreviewItem or SourceObject reach PreviewPictureBox_PropertyChanged.
                value.PropertyChanged += PreviewPictureBox_PropertyChanged;
                this.PropertyWindowTextItemBindingSource.DataSource = value;

                this.SetControlVisibility(value);

                // Playback starts only after visibility has been set for the new source object.
                value.PreviewItem.Play();
            }
        }

        /// <summary>
        /// 選択されている顔情報リスト。
        /// </summary>
        public List<PhotoFaceInfo> SelectedFaces
        {
            get
            {
                return m_selectedFaces;
            }
        }

        /// <summary>
        /// Reacts to two provider property names and ignores all others: a new PreviewItem is
        /// reattached and replayed, and a new SourceObject refreshes the whole panel.
        /// </summary>
        void PreviewPictureBox_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName.Equals("PreviewItem"))
            {
                CommonComponents.PropertyWindowContentsProvider cp = sender as CommonComponents.PropertyWindowContentsProvider;
                this.m_provider = cp;

                cp.PreviewItem.Owner = this.PreviewPictureBox;

                // プレビューウィンドウのサイズ取得
                Size controlSize = this.PreviewPictureBox.ClientSize;
                cp.PreviewItem.DisplaySize = controlSize;

                cp.PreviewItem.Play();
            }

            // Repeats the setter's steps for the new source object and, unlike the setter, also
            // rebuilds the face thumbnails.
            if (e.PropertyName.Equals("SourceObject"))
            {
                CommonComponents.PropertyWindowContentsProvider cp = sender as CommonComponents.PropertyWindowContentsProvider;
                this.m_provider = cp;

                // Mono's binding source does not follow the provider to its new text items, so
                // the grid is bound to them here.
                this.TextPropertyDataGridView.DataMember = string.Empty;
                this.TextPropertyDataGridView.DataSource = cp.TextItems;

                GetRotate();

                PhotoObject ph = cp.SourceObject as PhotoObject;
                if (ph != null)
                {
                    ShowAttentionCheckBox.Checked = ph.PhotoInfo.IsCheck;
                }
                else
                {
                    ShowAttentionCheckBox.Checked = false;
                }

                this.SetControlVisibility(cp);
                // The face list is rebuilt below with no selection, so the search button stays off
                // until FacePictureBox_SelectChanged sees a selected index.
                SearchPersonButton.Enabled = false;

                // Stays null when there is no source object or it has no face metadata, which
                // leaves the thumbnail list empty.
                List<PhotoFaceInfo> faceInfoList = null;
                if (cp.SourceObject != null)
                {
                    FaceListMetadata fm = (FaceListMetadata)cp.SourceObject.GetMetadata(FaceListMetadata.MyClassName);
                    if (fm != null)
                    {
                        faceInfoList = fm.Value;
                    }
                }

                this.FacePictureBox.Items.Clear();

                if (faceInfoList != null)
                {
                    foreach (PhotoFaceInfo fi in faceInfoList)
                    {
                        string path = fi.Path;

                        // Faces with an empty path or a missing file are left out, so a
                        // thumbnail's index counts only displayable faces.
                        // SearchPersonButton_Click repeats this filter to map an index back to a
                        // face.
                        if (!string.IsNullOrEmpty(path) && File.Exists(path))
                        {
                            this.FacePictureBox.Items.Add(new ImageListControl.ImageListItem(path));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Switches between the full property panel and the message label, keyed only on whether
        /// the provider has a source object.
        /// </summary>
        private void SetControlVisibility(CommonComponents.PropertyWindowContentsProvider provider)
        {
            if (provider.SourceObject != null)
            {
                TextPropertyDataGridView.Visible = true;
                FacePictureBox.Visible = true;
                SearchPersonButton.Visible = true;

                PreviewPictureBox.Visible = true;
                RightButton.Visible = true;
                LeftButton.Visible = true;
                EditButton.Visible = true;
                ReferButton.Visible = true;

                MessageLabel.Visible = false;
                ShowAttentionCheckBox.Visible = true;
            }
            else
            {
                TextPropertyDataGridView.Visible = false;
                FacePictureBox.Visible = false;
                SearchPersonButton.Visible = false;

                PreviewPictureBox.Visible = false;
                RightButton.Visible = false;
                LeftButton.Visible = false;
                EditButton.Visible = false;
                ReferButton.Visible = false;

                MessageLabel.Visible = true;
                ShowAttentionCheckBox.Visible = false;
            }
        }

        /// <summary>
        /// Raises the event only when it has subscribers. Because these raisers are protected
        /// virtual, a subclass can intercept them.
        /// </summary>
        protected virtual void OnCreatePersonView(EventArgs e)
        {
            if (CreatePersonView != null)
            {
                CreatePersonView(this, e);
            }
        }

        protected virtual void OnRotationChanged(EventArgs e)
        {
            if (RotationChanged != null)
            {
                RotationChanged(this, e);
            }
        }

        protected virtual void OnAttentionVisibilityChanged(EventArgs e)
        {
            if (AttentionVisibilityChanged != null)
            {
                AttentionVisibilityChanged(this, e);
            }
        }

        protected virtual void OnPhotographingDateTimeChanged(EventArgs e)
        {
            if (PhotographingDateTimeChanged != null)
            {
                PhotographingDateTimeChanged(this, e);
            }
        }


        /// <summary>
        /// Steps Roll one place back through the cycle 0, 3, 2, 1, 0. Any value outside 0 to 3 also
        /// goes to 0.
        /// </summary>
        private void LeftButton_Click(object sender, EventArgs e)
        {
            PhotoObject photo = this.m_provider.SourceObject as PhotoObject;
            if (photo != null)
            {
                switch (photo.PhotoInfo.Roll)
                {
                    case 3:
                        photo.PhotoInfo.Roll = 2;
                        break;
                    case 2:
                        photo.PhotoInfo.Roll = 1;
                        break;
                    case 0:
                        photo.PhotoInfo.Roll = 3;
                        break;
                    default:
                        photo.PhotoInfo.Roll = 0;
                        break;
                }
                this.OnRotationChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Steps Roll one place forward through the cycle 0, 1, 2, 3, 0. Any value outside 0 to 3
        /// also goes to 0.
        /// </summary>
        private void RightButton_Click(object sender, EventArgs e)
        {
            PhotoObject photo = this.m_provider.SourceObject as PhotoObject;
            if (photo != null)
            {
                switch (photo.PhotoInfo.Roll)
                {
                    case 2:
                        photo.PhotoInfo.Roll = 3;
                        break;
                    case 1:
                        photo.PhotoInfo.Roll = 2;
                        break;
                    case 0:
                        photo.PhotoInfo.Roll = 1;
                        break;
                    default:
                        photo.PhotoInfo.Roll = 0;
                        break;
                }
                this.OnRotationChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Maps the selected thumbnail back to its face entry. For faces A (file missing), B and C,
        /// only B and C are shown. A selected index of 1 skips A, counts B as 0 and C as 1, and so
        /// picks C.
        /// </summary>
        private void SearchPersonButton_Click(object sender, EventArgs e)
        {
            List<int> selectIdx = FacePictureBox.SelectedIndices;

            if (selectIdx == null
                || selectIdx.Count <= 0)
            {
                return;
            }

            // The button is only visible when SourceObject is non-null, so the metadata lookup has
            // an object to ask.
            FaceListMetadata FaceInfoList = (FaceListMetadata)m_provider.SourceObject.GetMetadata(FaceListMetadata.MyClassName);
            List<PhotoFaceInfo> faceInfos = FaceInfoList.Value;
            m_selectedFaces.Clear();
            // selectIdx[0] counts only the faces that were shown, so entries skipped while the
            // list was filled are skipped here as well.
            // SingleSelection is set in the designer, so only the first index is taken.
            int shown = -1;
            foreach (PhotoFaceInfo fi in faceInfos)
            {
                if (!string.IsNullOrEmpty(fi.Path) && File.Exists(fi.Path) && ++shown == selectIdx[0])
                {
                    m_selectedFaces.Add(fi);
                    break;
                }
            }
            if (m_selectedFaces.Count == 0)
            {
                return;
            }

            //表示可能なファイルならば、人物ビューを表示
            if (File.Exists(m_selectedFaces[0].Path))
            {
                // The face file is checked again just before the event, so a face whose file has
                // gone since the scan raises nothing.
                OnCreatePersonView(EventArgs.Empty);
            }

        }

        /// <summary>
        /// A failed dialog construction with ArgumentOutOfRangeException ends the click silently.
        /// Otherwise, only an OK result followed by a successful date change raises
        /// PhotographingDateTimeChanged.
        /// </summary>
        private void EditButton_Click(object sender, EventArgs e)
        {
            PhotoObject serviceObject = (PhotoObject)this.m_provider.SourceObject;
            PropertyEditWindow editDialog = null;
            try
            {
                editDialog = new PropertyEditWindow(serviceObject.PhotoInfo);
            }
            catch (ArgumentOutOfRangeException)
            {
                return;
            }
            // Owning the dialog by the parent form keeps it modal over the application window.
            editDialog.Owner = this.ParentForm;
            if (editDialog.ShowDialog() == DialogResult.OK)
            {
                Mutex mutex = null;
                try
                {
                    // The named mutex serialises the date change with any other holder of the same
                    // name. WaitOne blocks until it is free.
                    mutex = new Mutex(false, PhotoApplicationSettings.PhotoApplicationAccessingMutexName);
                    mutex.WaitOne();
                    DateTime selectDateTime = editDialog.PhotographingDateTime;
                    PhotoApplication.Instance.ChangePhotographingDateTime(serviceObject.PhotoInfo, selectDateTime);
                    // Keeps the mutex referenced until the change has completed.
                    GC.KeepAlive(mutex);
                }
                catch (ArgumentOutOfRangeException)
                {
                    // A rejected date shows a message and returns without raising the event. The
                    // finally block still releases the mutex.
                    System.Windows.Forms.MessageBox.Show(PhotoServiceResources.GetStringResource("PropertyControl.CannotChangeDateTimeMessage"),
                        PhotoServiceResources.GetStringResource("ApplicationName"));
                    return;
                }
                finally
                {
                    if (null != mutex)
                    {
                        mutex.ReleaseMutex();
                        mutex.Close();
                    }
                }
                // Raised only after the mutex has been released.
                OnPhotographingDateTimeChanged(EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hands the current source object, with the parent form as owner, to the selected-item
        /// service to open it.
        /// </summary>
        private void ReferButton_Click(object sender, EventArgs e)
        {
            CommonComponents.ServiceManager.Services.SelectedItem.Open(this.ParentForm, m_provider.SourceObject);
        }

        /// <summary>
        /// 顔情報欄選択イベント
        /// </summary>
        private void FacePictureBox_SelectChanged(object e, EventArgs x)
        {
            // Any selected index enables the search button, and an empty or null selection
            // disables it.
            List<int> selectIdx = FacePictureBox.SelectedIndices;
            if (selectIdx != null
                && selectIdx.Count > 0)
            {
                SearchPersonButton.Enabled = true;
            }
            else
            {
                SearchPersonButton.Enabled = false;
            }
        }

        /// <summary>
        /// Copies the photo's Roll into the preview item. A null SourceObject passes the cast and
        /// leaves the preview's rotation unchanged.
        /// </summary>
        private void GetRotate()
        {
            // 写真オブジェクトがない場合は何もしない。
            PhotoObject photo = (PhotoObject)this.m_provider.SourceObject;
            if (photo != null)
            {
                this.m_provider.PreviewItem.Rotate = photo.PhotoInfo.Roll;
            }
            return;
        }

        /// <summary>
        /// The reverse of GetRotate: copies the preview item's rotation back into the photo's Roll.
        /// </summary>
        private void SetRotate()
        {
            PhotoObject photo = (PhotoObject)this.m_provider.SourceObject;
            if (photo != null)
            {
                photo.PhotoInfo.Roll = this.m_provider.PreviewItem.Rotate;
            }

            return;
        }

        /// <summary>
        /// Writes the check box to IsCheck and raises AttentionVisibilityChanged only when the
        /// value really differs, so programmatic sets that match the photo stay silent.
        /// </summary>
        private void ShowAttentionCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            PhotoObject photo = this.m_provider.SourceObject as PhotoObject;
            if (photo != null)
            {
                if (photo.PhotoInfo.IsCheck != ShowAttentionCheckBox.Checked)
                {
                    photo.PhotoInfo.IsCheck = ShowAttentionCheckBox.Checked;
                    this.OnAttentionVisibilityChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Re-raises the event it handles as this control's RotationChanged, with this control as
        /// sender.
        /// </summary>
        private void PreviewWindow_RotationChanged(object sender, EventArgs e)
        {
            this.OnRotationChanged(EventArgs.Empty);
        }

        /// <summary>
        /// 片付けを行います。
        /// </summary>
        /// <param name="disposing"><see langword="true"/> が指定されたとき、管理されているリソースと管理されていないリソースの両方を破棄します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                try
                {
                    // Mirrors the setter's unsubscription, so a provider that outlives this
                    // control no longer calls into it.
                    if (this.PropertyWindowTextItemBindingSource.DataSource != null && !this.PropertyWindowTextItemBindingSource.DataSource.Equals(typeof(CommonComponents.IPropertyWindowContentsProvider)))
                    {
                        (this.PropertyWindowTextItemBindingSource.DataSource as CommonComponents.PropertyWindowContentsProvider).PropertyChanged -= PreviewPictureBox_PropertyChanged;
                    }
                    if (components != null)
                    {
                        components.Dispose();
                    }
                }
                finally
                {
                    // Sits in finally so the base class is disposed even if the unsubscription or
                    // the components' disposal throws.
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
