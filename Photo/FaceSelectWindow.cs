/*
 * Lets the user pick reference faces from three areas: a list of shooting periods (year halves,
 * split into pages of at most 200 faces), a list view of the faces in the chosen page, and a top
 * preview strip of faces already picked. Choosing a period asks PhotoApplication for that page's
 * faces and passes this window as the IClusteringWindow. The faces come back through
 * ClusteringProcessRedraw and can be grouped by cluster number. The Select and Release buttons
 * edit the SelectedFaces collection, and its CollectionChanged handler mirrors each insertion and
 * removal into the preview strip at the same index. A BirthDate set before the window is shown
 * hides periods and faces older than it and labels faces with an age, while the grouping checkbox
 * state is loaded from and saved to PhotoSettings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// 撮影時期で絞り込み、人物で絞り込みを統合したもの
    /// </summary>
    public class FaceSelectWindow : SubWindowBase, IClusteringWindow
    {
        /// <summary>
        /// 撮影時期とグループ識別子を保持するクラス
        /// </summary>
        public class TimeSpanFaceGroupData
        {
            /// <summary>表示名</summary>
            private string displayName;
            /// <summary>撮影年と撮影年の1年間の切片（上半期と下半期）の2つをuintに詰め込む</summary>
            private uint timeSpanKey;
            /// <summary>0開始の開始人物インデックス</summary>
            private uint startIndex;
            /// <summary>人物数</summary>
            private int count;

            /// <summary>表示名</summary>
            public string DisplayName
            {
                get
                {
                    return displayName;
                }
                set
                {
                    displayName = value;
                }
            }

            /// <summary>
            /// 撮影年と撮影年の1年間の切片（上半期と下半期）の2つを
            /// uintに詰め込む
            /// </summary>
            public uint TimeSpanKey
            {
                get
                {
                    // Packed as year * 10 + half and decoded in InitializeFaceGroupListBox: 20071
                    // is the second half of 2007 (remainder 1), and 20070 is the first half.
                    return timeSpanKey;
                }
                set
                {
                    timeSpanKey = value;
                }
            }

            /// <summary>
            /// 0開始の開始人物インデックス
            /// </summary>
            public uint StartIndex
            {
                get
                {
                    // Always a multiple of maximumFaceCountInAGroup: page 1 starts at 0, page 2 at
                    // 200, page 3 at 400.
                    return startIndex;
                }
                set
                {
                    startIndex = value;
                }
            }

            /// <summary>
            /// 取得する人物数
            /// </summary>
            public int Count
            {
                get
                {
                    // Never more than maximumFaceCountInAGroup (200); the last page of a period
                    // holds the remainder.
                    return count;
                }
                set
                {
                    count = value;
                }
            }
        }

        /// <summary>
        /// Designerが勝手にいじるコントロール
        /// </summary>
        private System.Windows.Forms.Button AcceptButton;
        /// <summary>
        /// Designerが勝手にいじるコントロール
        /// </summary>
        private System.Windows.Forms.Button CancelButton;
        /// <summary>
        /// Designerが勝手にいじるコントロール
        /// </summary>
        private System.Windows.Forms.ListView FaceSelectListView;
        /// <summary>
        /// Designerが勝手にいじるコントロール
        /// </summary>
        private System.Windows.Forms.ImageList FaceImageList;
        /// <summary>
        /// Designerが勝手にいじるコントロール
        /// </summary>
        private System.Windows.Forms.Label SelectedFaceLabel;
        /// <summary>
        /// Designerが勝手にいじるコントロール
        /// </summary>
        private System.Windows.Forms.ProgressBar ClusteringProgressBar;
        /// <summary>
        /// Designerが勝手にいじるコントロール
        /// </summary>
        private System.Windows.Forms.Button StopButton;

        /// <summary>
        /// 選択済み人物情報と、上部のプレビューリストを対話処理するクラス
        /// </summary>
        private ImageListControl FaceImageListControl;

        /// <summary>
        /// Designerが使用するコンテナ
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// 年関係の数字フォーマット
        /// </summary>
        private string m_ageFormat;

        /// <summary>
        /// 内部生年月日
        /// </summary>
        private System.DateTime m_birthDate = new System.DateTime();

        /// <summary>
        /// 検索フィルタに使う誕生日が有効か
        /// </summary>
        private bool m_isBirthDateEnable = false;

        /// <summary>
        /// １ページに表示する最大人数
        /// </summary>
        private static readonly uint maximumFaceCountInAGroup = 200;

        /// <summary>
        /// 現在選択されているグループボックスのインデックス
        /// </summary>
        private int m_currentSelectedFaceGroupIndex;

        /// <summary>
        /// Designerが勝手にいじるコントロール
        /// </summary>
        private System.Windows.Forms.Label GroupLabel;

        /// <summary>
        /// Designerが勝手にいじるコントロール
        /// </summary>
        private System.Windows.Forms.Label FaceListLabel;

        /// <summary>
        /// Designerが勝手にいじるコントロール
        /// </summary>
        private System.Windows.Forms.ListBox GroupListBox;

        /// <summary>
        /// Designerが勝手にいじるコントロール
        /// </summary>
        private System.Windows.Forms.Button SelectButton;

        /// <summary>
        /// Designerが勝手にいじるコントロール
        /// </summary>
        private System.Windows.Forms.Button ReleaseButton;

        /// <summary>
        /// Designerが勝手にいじるコントロール
        /// </summary>
        private System.Windows.Forms.CheckBox ClassifyCheckBox;

        /// <summary>
        /// Designerが勝手にいじるコントロール
        /// </summary>
        private System.Windows.Forms.Label SelectedFaceLabel2;

        /// <summary>
        /// 中止ボタンが押されたか
        /// </summary>
        private bool m_canceling = false;

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FaceSelectWindow()
        {
            // Must run first, because FaceImageListControl is created inside it and the
            // SelectChanged subscription below needs that instance.
            InitializeComponent();

            using (PhotoServiceResources resources = new PhotoServiceResources())
            {
                // 年齢表示書式をリソースより取得
                m_ageFormat = resources.GetString("AgeFormat");

                // 人物ウインドウを初期化
                m_currentSelectedFaceGroupIndex = -1;

                // 選択済み人物リストと連携する
                m_selectedFaces = new ObservableCollection<PhotoFaceInfo>();
                // From here on, every Insert, Add and RemoveAt on the collection is mirrored into
                // FaceImageListControl by SelectedFaces_CollectionChanged, so the two lists share
                // index positions.
                this.m_selectedFaces.CollectionChanged += this.SelectedFaces_CollectionChanged;
                // Drives whether ReleaseButton is enabled, based on the preview strip's selection.
                FaceImageListControl.SelectChanged += this.FaceImageListControl_SelectChanged;
            }
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 選択済み人物情報
        /// </summary>
        public ObservableCollection<PhotoFaceInfo> SelectedFaces
        {
            get
            {
                // Returns the live collection, not a copy, so adding to or removing from it from
                // outside also updates the preview strip through the CollectionChanged handler.
                return m_selectedFaces;
            }
        }
        /// <summary>
        /// Kept in ascending PhotoDate order by SelectButton_Click, and its positions are the
        /// positions used by FaceImageListControl.Items.
        /// </summary>
        private ObservableCollection<PhotoFaceInfo> m_selectedFaces;

        /// <summary>
        /// 誕生日
        /// </summary>
        public System.DateTime BirthDate
        {
            get
            {
                return m_birthDate;
            }
            set
            {
                PhotoDateTimeSettings photoDateTimeSettings = new PhotoDateTimeSettings();
                // The bounds are inclusive, so a value equal to MinimumBirthDate or
                // MaximumBirthDate still enables the filter. An out-of-range value is still stored
                // but switches off all birth-date filtering and age labels. The period list is
                // built on Shown, so the date must be set before the window is shown to affect it.
                if (value < photoDateTimeSettings.MinimumBirthDate ||
                    photoDateTimeSettings.MaximumBirthDate < value)
                {
                    m_isBirthDateEnable = false;
                }
                else
                {
                    m_isBirthDateEnable = true;
                }
                m_birthDate = value;
            }
        }

        #endregion

        /// <summary>
        /// Disposeメソッド内容
        /// </summary>
        private void DisposeComponents()
        {
            // The container owns FaceImageList (created with it in InitializeComponent), so
            // FaceImageList is disposed along with it.
            if (components != null)
            {
                components.Dispose();
            }
        }

        /// <summary>
        /// Designerが編集しているので手動で触らないように注意
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FaceSelectWindow));
            this.AcceptButton = new System.Windows.Forms.Button();
            this.CancelButton = new System.Windows.Forms.Button();
            this.FaceSelectListView = new System.Windows.Forms.ListView();
            this.FaceImageList = new System.Windows.Forms.ImageList(this.components);
            this.SelectedFaceLabel = new System.Windows.Forms.Label();
            this.FaceImageListControl = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.ImageListControl();
            this.GroupLabel = new System.Windows.Forms.Label();
            this.FaceListLabel = new System.Windows.Forms.Label();
            this.GroupListBox = new System.Windows.Forms.ListBox();
            this.SelectButton = new System.Windows.Forms.Button();
            this.ReleaseButton = new System.Windows.Forms.Button();
            this.ClassifyCheckBox = new System.Windows.Forms.CheckBox();
            this.ClusteringProgressBar = new System.Windows.Forms.ProgressBar();
            this.StopButton = new System.Windows.Forms.Button();
            this.SelectedFaceLabel2 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.Size = new System.Drawing.Size(382, 22);
            // 
            // AcceptButton
            // 
            this.AcceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.AcceptButton.Location = new System.Drawing.Point(532, 410);
            this.AcceptButton.Name = "AcceptButton";
            this.AcceptButton.Size = new System.Drawing.Size(75, 23);
            this.AcceptButton.TabIndex = 8;
            this.AcceptButton.Text = "OK";
            this.AcceptButton.UseVisualStyleBackColor = true;
            this.AcceptButton.Click += new System.EventHandler(this.AcceptButton_Click);
            // 
            // CancelButton
            // 
            this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelButton.Location = new System.Drawing.Point(611, 410);
            this.CancelButton.Name = "CancelButton";
            this.CancelButton.Size = new System.Drawing.Size(75, 23);
            this.CancelButton.TabIndex = 9;
            this.CancelButton.Text = "キャンセル";
            this.CancelButton.UseVisualStyleBackColor = true;
            this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);
            // 
            // FaceSelectListView
            // 
            this.FaceSelectListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.FaceSelectListView.HideSelection = false;
            this.FaceSelectListView.LargeImageList = this.FaceImageList;
            this.FaceSelectListView.Location = new System.Drawing.Point(178, 163);
            this.FaceSelectListView.Name = "FaceSelectListView";
            this.FaceSelectListView.Size = new System.Drawing.Size(513, 209);
            this.FaceSelectListView.TabIndex = 3;
            this.FaceSelectListView.UseCompatibleStateImageBehavior = false;
            this.FaceSelectListView.SelectedIndexChanged += new System.EventHandler(this.FaceSelectListView_SelectedIndexChanged);
            // 
            // FaceImageList
            // 
            this.FaceImageList.ColorDepth = System.Windows.Forms.ColorDepth.Depth24Bit;
            this.FaceImageList.ImageSize = new System.Drawing.Size(64, 64);
            this.FaceImageList.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // SelectedFaceLabel
            // 
            this.SelectedFaceLabel.AutoSize = true;
            this.SelectedFaceLabel.BackColor = System.Drawing.Color.Transparent;
            this.SelectedFaceLabel.Location = new System.Drawing.Point(20, 27);
            this.SelectedFaceLabel.Name = "SelectedFaceLabel";
            this.SelectedFaceLabel.Size = new System.Drawing.Size(72, 12);
            this.SelectedFaceLabel.TabIndex = 5;
            this.SelectedFaceLabel.Text = "選択する人物";
            // 
            // FaceImageListControl
            // 
            this.FaceImageListControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.FaceImageListControl.BackColor = System.Drawing.Color.Transparent;
            this.FaceImageListControl.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(128)));
            this.FaceImageListControl.Location = new System.Drawing.Point(18, 42);
            this.FaceImageListControl.Margin = new System.Windows.Forms.Padding(4);
            this.FaceImageListControl.Name = "FaceImageListControl";
            this.FaceImageListControl.ShowItemText = true;
            this.FaceImageListControl.Size = new System.Drawing.Size(673, 82);
            this.FaceImageListControl.TabIndex = 1;
            // 
            // GroupLabel
            // 
            this.GroupLabel.AutoSize = true;
            this.GroupLabel.BackColor = System.Drawing.Color.Transparent;
            this.GroupLabel.Location = new System.Drawing.Point(21, 146);
            this.GroupLabel.Name = "GroupLabel";
            this.GroupLabel.Size = new System.Drawing.Size(53, 12);
            this.GroupLabel.TabIndex = 7;
            this.GroupLabel.Text = "撮影時期";
            // 
            // FaceListLabel
            // 
            this.FaceListLabel.AutoSize = true;
            this.FaceListLabel.BackColor = System.Drawing.Color.Transparent;
            this.FaceListLabel.Location = new System.Drawing.Point(181, 146);
            this.FaceListLabel.Name = "FaceListLabel";
            this.FaceListLabel.Size = new System.Drawing.Size(53, 12);
            this.FaceListLabel.TabIndex = 8;
            this.FaceListLabel.Text = "人物一覧";
            // 
            // GroupListBox
            // 
            this.GroupListBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.GroupListBox.DisplayMember = "DisplayName";
            this.GroupListBox.FormattingEnabled = true;
            this.GroupListBox.IntegralHeight = false;
            this.GroupListBox.ItemHeight = 12;
            this.GroupListBox.Location = new System.Drawing.Point(18, 163);
            this.GroupListBox.Name = "GroupListBox";
            this.GroupListBox.ScrollAlwaysVisible = true;
            this.GroupListBox.Size = new System.Drawing.Size(150, 209);
            this.GroupListBox.TabIndex = 2;
            this.GroupListBox.SelectedIndexChanged += new System.EventHandler(this.GroupListBox_SelectedIndexChanged);
            // 
            // SelectButton
            // 
            this.SelectButton.Enabled = false;
            this.SelectButton.Location = new System.Drawing.Point(313, 134);
            this.SelectButton.Name = "SelectButton";
            this.SelectButton.Size = new System.Drawing.Size(77, 23);
            this.SelectButton.TabIndex = 4;
            this.SelectButton.Text = "↑選択";
            this.SelectButton.UseVisualStyleBackColor = true;
            this.SelectButton.Click += new System.EventHandler(this.SelectButton_Click);
            // 
            // ReleaseButton
            // 
            this.ReleaseButton.Enabled = false;
            this.ReleaseButton.Location = new System.Drawing.Point(408, 134);
            this.ReleaseButton.Name = "ReleaseButton";
            this.ReleaseButton.Size = new System.Drawing.Size(77, 23);
            this.ReleaseButton.TabIndex = 5;
            this.ReleaseButton.Text = "選択解除";
            this.ReleaseButton.UseVisualStyleBackColor = true;
            this.ReleaseButton.Click += new System.EventHandler(this.ReleaseButton_Click);
            // 
            // ClassifyCheckBox
            // 
            this.ClassifyCheckBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ClassifyCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.ClassifyCheckBox.Checked = true;
            this.ClassifyCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.ClassifyCheckBox.Location = new System.Drawing.Point(183, 384);
            this.ClassifyCheckBox.Name = "ClassifyCheckBox";
            this.ClassifyCheckBox.Size = new System.Drawing.Size(121, 17);
            this.ClassifyCheckBox.TabIndex = 6;
            this.ClassifyCheckBox.Text = "似た顔で分類する";
            this.ClassifyCheckBox.UseVisualStyleBackColor = false;
            this.ClassifyCheckBox.CheckedChanged += new System.EventHandler(this.ClassifyCheckBox_CheckedChanged);
            // 
            // ClusteringProgressBar
            // 
            this.ClusteringProgressBar.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.ClusteringProgressBar.Location = new System.Drawing.Point(308, 383);
            this.ClusteringProgressBar.Name = "ClusteringProgressBar";
            this.ClusteringProgressBar.Size = new System.Drawing.Size(298, 17);
            this.ClusteringProgressBar.TabIndex = 13;
            // 
            // StopButton
            // 
            this.StopButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.StopButton.Location = new System.Drawing.Point(611, 380);
            this.StopButton.Name = "StopButton";
            this.StopButton.Size = new System.Drawing.Size(75, 23);
            this.StopButton.TabIndex = 7;
            this.StopButton.Text = "中止";
            this.StopButton.UseVisualStyleBackColor = true;
            this.StopButton.Click += new System.EventHandler(this.StopButton_Click);
            // 
            // SelectedFaceLabel2
            // 
            this.SelectedFaceLabel2.AutoSize = true;
            this.SelectedFaceLabel2.BackColor = System.Drawing.Color.Transparent;
            this.SelectedFaceLabel2.Location = new System.Drawing.Point(94, 27);
            this.SelectedFaceLabel2.Name = "SelectedFaceLabel2";
            this.SelectedFaceLabel2.Size = new System.Drawing.Size(356, 12);
            this.SelectedFaceLabel2.TabIndex = 15;
            this.SelectedFaceLabel2.Text = "(複数の年代の写真を指定すると抽出される写真に漏れが少なくなります。)";
            // 
            // FaceSelectWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(704, 441);
            this.ControlBox = true;
            this.Controls.Add(this.FaceImageListControl);
            this.Controls.Add(this.SelectedFaceLabel2);
            this.Controls.Add(this.StopButton);
            this.Controls.Add(this.ClusteringProgressBar);
            this.Controls.Add(this.ClassifyCheckBox);
            this.Controls.Add(this.ReleaseButton);
            this.Controls.Add(this.SelectButton);
            this.Controls.Add(this.GroupListBox);
            this.Controls.Add(this.FaceListLabel);
            this.Controls.Add(this.GroupLabel);
            this.Controls.Add(this.SelectedFaceLabel);
            this.Controls.Add(this.FaceSelectListView);
            this.Controls.Add(this.AcceptButton);
            this.Controls.Add(this.CancelButton);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.IconImage = ((System.Drawing.Image)(resources.GetObject("$this.IconImage")));
            this.MinimumSize = new System.Drawing.Size(505, 340);
            this.Name = "FaceSelectWindow";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "人物選択";
            this.Shown += new System.EventHandler(this.FaceSelectWindow_Shown);
            this.Controls.SetChildIndex(this.CancelButton, 0);
            this.Controls.SetChildIndex(this.AcceptButton, 0);
            this.Controls.SetChildIndex(this.FaceSelectListView, 0);
            this.Controls.SetChildIndex(this.SelectedFaceLabel, 0);
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.GroupLabel, 0);
            this.Controls.SetChildIndex(this.FaceListLabel, 0);
            this.Controls.SetChildIndex(this.GroupListBox, 0);
            this.Controls.SetChildIndex(this.SelectButton, 0);
            this.Controls.SetChildIndex(this.ReleaseButton, 0);
            this.Controls.SetChildIndex(this.ClassifyCheckBox, 0);
            this.Controls.SetChildIndex(this.ClusteringProgressBar, 0);
            this.Controls.SetChildIndex(this.StopButton, 0);
            this.Controls.SetChildIndex(this.SelectedFaceLabel2, 0);
            this.Controls.SetChildIndex(this.FaceImageListControl, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// ウィンドウの初期表示を行う直前の処理
        /// </summary>
        /// <param name="e">イベント引数</param>
        override protected void OnLoad(System.EventArgs e)
        {
            base.OnLoad(e);
        }
        /// <summary>
        /// ウィンドウが閉じる瞬間の処理
        /// </summary>
        /// <param name="e"></param>
        override protected void OnFormClosed(System.Windows.Forms.FormClosedEventArgs e)
        {
            // Persists the grouping checkbox on every close, whatever the dialog result, so
            // FaceSelectWindow_Shown can restore it the next time the window opens.
            PhotoSettings photoSettings = new PhotoSettings();
            photoSettings.ClassifyFaces = ClassifyCheckBox.Checked;
            photoSettings.Save();
            base.OnFormClosed(e);
        }

        /// <summary>
        /// グループリストボックスを初期化する
        /// </summary>
        private void InitializeFaceGroupListBox()
        {
            using (PhotoServiceResources resources = new PhotoServiceResources())
            {
                string firstHalfLabel = resources.GetString("FirstHalfOfYearFaceGroupName");
                string latterHalfLabel = resources.GetString("LatterHalfOfYearFaceGroupName");
                string multiFaceGroupFormat = resources.GetString("MultiFaceGroupFormat");

                // 抽出された撮影時期フィルターから、今回出力する撮影時期フィルターの一覧を設定する
                SortedList<uint, uint> faceGroup = PhotoApplication.Instance.GetFaceGroupList();

                // The period list is rebuilt from scratch on each call.
                GroupListBox.Items.Clear();
                // SortedList enumerates keys in ascending order, so periods are listed oldest
                // first, with the first half of a year before the second; each value is that
                // period's face count.
                foreach (uint timeSpanKey in faceGroup.Keys)
                {
                    uint faceCount = faceGroup[timeSpanKey];
                    // Unpacks the key: 20071 / 10 gives year 2007, and 20071 - 2007 * 10 gives
                    // timeSpan 1 (second half).
                    uint year = timeSpanKey / 10;
                    int year1 = (int)year;
                    int timeSpan = (int)timeSpanKey - (int)year * 10;

                    // 誕生日より前の日付のものは表示しないように
                    if (m_isBirthDateEnable &&
                        (year1 < m_birthDate.Year ||
                         (year1 == m_birthDate.Year && timeSpan < m_birthDate.Month / 7)))
                    {
                        // Skips periods that lie wholly before the birth half-year. Month / 7 maps
                        // January–June to 0 and July–December to 1. For a birth date in August
                        // 2007, all 2006 keys and 20070 are skipped and 20071 is kept; for a birth
                        // date in March 2007, 20070 is kept.
                        continue;
                    }
                    string masterFaceGroupName;
                    // Any nonzero remainder counts as the second half.
                    if (timeSpan > 0)
                    {
                        masterFaceGroupName = latterHalfLabel;
                    }
                    else
                    {
                        masterFaceGroupName = firstHalfLabel;
                    }
                    string faceGroupName = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                                         masterFaceGroupName, year1);
                    // Splits the period into pages of at most 200 faces. For 450 faces this gives
                    // page 1 (start 0, count 200), page 2 (start 200, count 200) and page 3 (start
                    // 400, count 50). A period of 150 faces gives one item.
                    int facePage = 1;
                    while (faceCount > 0)
                    {
                        TimeSpanFaceGroupData item = new TimeSpanFaceGroupData();
                        // The plain period name is used only when the whole period fits on one
                        // page; once a period needs paging, even its first page carries a page
                        // number through multiFaceGroupFormat.
                        if (faceCount <= maximumFaceCountInAGroup && facePage <= 1)
                        {
                            item.DisplayName = faceGroupName;
                        }
                        else
                        {
                            item.DisplayName = string.Format(System.Globalization.CultureInfo.InvariantCulture,
                                                             multiFaceGroupFormat, faceGroupName, facePage);
                        }
                        item.TimeSpanKey = timeSpanKey;
                        item.StartIndex = maximumFaceCountInAGroup * ((uint)facePage - 1);
                        item.Count = (int)System.Math.Min(faceCount, maximumFaceCountInAGroup);
                        GroupListBox.Items.Add(item);
                        // Count is at least 1 while faceCount is positive, so the loop always
                        // ends.
                        faceCount -= (uint)item.Count;
                        facePage++;
                    }
                }

                if (GroupListBox.Items.Count > 0)
                {
                    // Selecting the first item raises GroupListBox_SelectedIndexChanged, which
                    // requests that page's faces. If filtering leaves no periods, the face list
                    // view is not touched here.
                    GroupListBox.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// 現在選択されている撮影時期リストに従って、
        /// 人物リストを設定する
        /// </summary>
        private List<PhotoFaceInfo> GetSelectedFaceGroup()
        {
            // 選択されていない場合は空のリストを返す
            TimeSpanFaceGroupData faceGroup = GroupListBox.SelectedItem as TimeSpanFaceGroupData;
            // With no selection, an empty list is returned and PhotoApplication is not contacted.
            if (faceGroup == null)
            {
                return new List<PhotoFaceInfo>();
            }

            // The faces are not returned here. This window is passed as the IClusteringWindow, and
            // the list reaches SetFaceGroupToListView through the ProcessFinish step of
            // ClusteringProcessRedraw. The page's key, start and count go along with the checkbox
            // state.
            PhotoApplication.Instance.GetClusteringPhotoFaceList(faceGroup.TimeSpanKey, faceGroup.StartIndex,
                                                                 faceGroup.Count, ClassifyCheckBox.Checked, this);
            // Callers in this class ignore the return value.
            return null;
        }

        /// <summary>
        /// 人物リストを人物リストビューに設定する
        /// </summary>
        private void SetFaceGroupToListView(List<PhotoFaceInfo> faces)
        {
            // Only the items are cleared. Existing groups and the images already in FaceImageList
            // stay, so new thumbnails are appended after earlier ones.
            FaceSelectListView.Items.Clear();

            foreach(PhotoFaceInfo faceInfo in faces)
            {
                // Only entries of FromType.Face are listed; any other type is dropped.
                if (faceInfo.FaceType == PhotoFaceInfo.FromType.Face)
                {
                    ListViewItem item = new ListViewItem();
                    // クラスタリングしていない場合はグループに入れない
                    if (ClassifyCheckBox.Checked && m_canceling == false)
                    {
                        // Groups are assigned only while grouping is on and Stop has not been
                        // pressed. m_canceling is set only by StopButton_Click and nothing in this
                        // class clears it, so after a stop, later lists also appear ungrouped.
                        item.Group = GetListViewGroup(faceInfo);
                    }
                    item.Tag = faceInfo;
                    if (m_isBirthDateEnable)
                    {
                        // Faces shot before the birth date are skipped before any thumbnail is
                        // loaded. The others get their age at shooting time as item text,
                        // formatted with the AgeFormat resource.
                        if(faceInfo.PhotoDate < m_birthDate)
                        {
                            // 生年月日より前の人物は表示しない
                            continue;
                        }
                        DateTime photoDate = faceInfo.PhotoDate;
                        int age = PersonViewFaceData.GetAge(m_birthDate, photoDate);
                        item.Text = string.Format(System.Globalization.CultureInfo.CurrentUICulture.NumberFormat,
                                                  m_ageFormat, age);
                    }

                    Bitmap faceThumb = null;
                    try
                    {
                        // The source is scaled to the ImageList size (64 x 64) and then disposed,
                        // so only the small thumbnail is kept. A missing file makes the Bitmap
                        // constructor throw ArgumentException, which is swallowed, and such a face
                        // gets no list item.
                        Bitmap sourceImage = new Bitmap(faceInfo.Path);
                        Size displayFaceThumbSize = this.FaceImageList.ImageSize;
                        faceThumb = new Bitmap(sourceImage, displayFaceThumbSize);
                        sourceImage.Dispose();
                    }
                    #region 例外処理
                    catch (ArgumentException)
                    {
                        //該当ファイルが存在しない、又は、ファイル名のディレクトリが消えた時は何もしない
                    }
                    #endregion
                    if (null != faceThumb)
                    {
                        // The thumbnail is appended last, so its index is Count - 1, and the
                        // face's path is its key.
                        this.FaceImageList.Images.Add(faceInfo.Path, faceThumb);
                        item.ImageIndex = this.FaceImageList.Images.Count - 1;
                        this.FaceSelectListView.Items.Add(item);
                    }

                }
            }
        }

        /// <summary>
        /// 人物クラスと同じ人物番号を持つグループに該当するグループを返す
        /// </summary>
        /// <param name="faceInfo">人物</param>
        private ListViewGroup GetListViewGroup(PhotoFaceInfo faceInfo)
        {
            ListViewGroup listViewGroup = null;
            int i = 0;
            // Groups are kept sorted by ascending cluster number held in Tag. The scan stops at a
            // match or at the first larger number, which leaves i at the insert position. With
            // groups 1, 3, 7 and cluster 5, it stops at i = 2 and inserts there, giving 1, 3, 5,
            // 7; with no groups, i stays 0.
            if (0 < this.FaceSelectListView.Groups.Count)
            {
                do
                {
                    ListViewGroup group = this.FaceSelectListView.Groups[i];
                    // Unboxing succeeds only if Tag holds a boxed short; tags are set only in this
                    // method, from ClusterNumber.
                    short groupNumber = (short)group.Tag;
                    if (faceInfo.ClusterNumber == groupNumber)
                    {
                        listViewGroup = group;
                        break;
                    }
                    else if (faceInfo.ClusterNumber < groupNumber)
                    {
                        break;
                    }
                    ++i;
                } while (i < this.FaceSelectListView.Groups.Count);
            }

            if (listViewGroup == null)
            {
                listViewGroup = new ListViewGroup();
                listViewGroup.Header = "人物 " + faceInfo.ClusterNumber;

                listViewGroup.Tag = faceInfo.ClusterNumber;
                this.FaceSelectListView.Groups.Insert(i, listViewGroup);
            }

            return listViewGroup;
        }

        /// <summary>
        /// グループボックスのSelectedIndexが変更されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GroupListBox_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // 前回と同じ人物グループの選択時、人物リストを再更新しない
            if (m_currentSelectedFaceGroupIndex != GroupListBox.SelectedIndex)
            {
                // Remembering the index stops a reselection of the same page from requesting its
                // faces again. The -1 set in the constructor makes the first selection of index 0
                // request them.
                m_currentSelectedFaceGroupIndex = GroupListBox.SelectedIndex;
                GetSelectedFaceGroup();
            }
        }

        /// <summary>
        /// 選択済み人物情報リストの選択が変更されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FaceImageListControl_SelectChanged(object sender, System.EventArgs e)
        {
            System.Collections.Generic.List<int> items = FaceImageListControl.SelectedIndices;
            // A null index list counts as no selection.
            if (null != items && items.Count > 0)
            {
                this.ReleaseButton.Enabled = true;
            }
            else
            {
                this.ReleaseButton.Enabled = false;
            }
        }

        /// <summary>
        /// 人物リストの選択が変更された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FaceSelectListView_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            ListView.SelectedIndexCollection selectedItems = this.FaceSelectListView.SelectedIndices;
            // Select is usable only while at least one face in the list view is selected.
            if (null != selectedItems && selectedItems.Count > 0)
            {
                SelectButton.Enabled = true;
            }
            else
            {
                SelectButton.Enabled = false;
            }
        }

        /// <summary>
        /// 選択ボタンが押された場合
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectButton_Click(object sender, System.EventArgs e)
        {
            // BeginUpdate and EndUpdate hold back list view redrawing while each chosen item is
            // processed and deselected.
            this.FaceSelectListView.BeginUpdate();

            foreach (ListViewItem item in this.FaceSelectListView.SelectedItems)
            {
                PhotoFaceInfo faceInfo = (PhotoFaceInfo)item.Tag;
                // A face is not added if it is already picked, has an empty path, or its file no
                // longer exists, but its item is still deselected.
                if (false == this.m_selectedFaces.Contains(faceInfo))
                {
                    string pathName = faceInfo.Path;
                    if (false == string.IsNullOrEmpty(pathName))
                    {
                        if (System.IO.File.Exists(pathName))
                        {
                            int i;
                            bool inserted = false;
                            // The face goes before the first entry with a strictly later date, so
                            // the list stays in ascending PhotoDate order and a face dated the
                            // same as an existing one goes after it. With picks dated 2005 and
                            // 2008, a 2006 face is inserted at index 1. Each Insert or Add raises
                            // CollectionChanged, which places the preview item at the same index.
                            for (i = 0; i < this.m_selectedFaces.Count; ++i)
                            {
                                DateTime photoDate = faceInfo.PhotoDate;
                                if (this.m_selectedFaces[i].PhotoDate > photoDate)
                                {
                                    this.m_selectedFaces.Insert(i, faceInfo);
                                    inserted = true;
                                    break;
                                }
                            }
                            if (false == inserted)
                            {
                                this.m_selectedFaces.Add(faceInfo);
                            }
                        }
                    }
                }
                item.Selected = false;
            }

            // 人物リストの表示を再設定
            this.FaceSelectListView.EndUpdate();
        }

        /// <summary>
        /// 選択解除ボタンが押されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReleaseButton_Click(object sender, System.EventArgs e)
        {
            // With selection [1, 3], removing 3 first leaves index 1 pointing at the same face;
            // this relies on SelectedIndices being in ascending order. Each RemoveAt raises
            // CollectionChanged, which removes the matching preview item.
            System.Collections.Generic.List<int> items = FaceImageListControl.SelectedIndices;
            if (null != items && items.Count > 0)
            {
                //後ろから削除して、
                //先頭から削除すると削除位置がずれる現象を回避する
                for (int i = items.Count - 1; i >= 0; --i)
                {
                    m_selectedFaces.RemoveAt(items[i]);
                }

                // The selected preview items are gone after removal, so Release is disabled here
                // directly.
                this.ReleaseButton.Enabled = false;
            }
        }

        /// <summary>
        /// チェックボックスのチェック状態が変更されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ClassifyCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            // チェックされて初めて、グループリスト再設定
            if (ClassifyCheckBox.Checked)
            {
                // Checking the box requests the current page's faces again, and the groups are
                // rebuilt when they arrive. Unchecking only drops the groups, and the items stay
                // listed without grouping.
                GetSelectedFaceGroup();
            }
            else
            {
                // グループ表示をクリア
                this.FaceSelectListView.Groups.Clear();
            }
        }

        /// <summary>
        /// 中止ボタンが押されたとき
        /// </summary>
        /// <param name="sender">呼び出し本体</param>
        /// <param name="e">イベント引数</param>
        private void StopButton_Click(object sender, System.EventArgs e)
        {
            // Only raises the flag. The running clustering sees it on its next ProcessWorking
            // report through args.Cancel.
            m_canceling = true;
            StopButton.Enabled = false;
            // グループ表示をクリア
            this.FaceSelectListView.Groups.Clear();
        }

        /// <summary>
        /// クラスタリングの進捗を表示する。処理中は中止ボタンの操作を受け付け、
        /// 終わったら人物リストを設定する。
        /// </summary>
        /// <param name="args">進捗</param>
        public void ClusteringProcessRedraw(IClusteringWindow.ClusteringProcessEventArgs args)
        {
            // Maximum is set before Value, and Value is clamped to it, because a ProgressBar
            // throws when Value exceeds Maximum. For example, Now = 120 with All = 100 shows 100.
            ClusteringProgressBar.Maximum = args.All;
            ClusteringProgressBar.Value = System.Math.Min(args.Now, args.All);
            switch (args.Type)
            {
                case IClusteringWindow.ClusteringProcessEventArgs.ProcessType.ProcessBegin:
                    StopButton.Enabled = true;
                    break;
                case IClusteringWindow.ClusteringProcessEventArgs.ProcessType.ProcessWorking:
                    // Pumping the message queue here lets a Stop click run during clustering; the
                    // flag it sets is handed back through args.Cancel.
                    Application.DoEvents();
                    args.Cancel = m_canceling;
                    break;
                case IClusteringWindow.ClusteringProcessEventArgs.ProcessType.ProcessFinish:
                    StopButton.Enabled = false;
                    // The finish report carries the face list, which goes to the list view whether
                    // or not the run was stopped; after a stop, m_canceling keeps it ungrouped.
                    SetFaceGroupToListView(args.PhotoFaceInfoList);
                    break;
            }
        }

        /// <summary>
        /// 決定ボタンが押されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AcceptButton_Click(object sender, System.EventArgs e)
        {
            // Only sets the result, and SelectedFaces still holds the chosen faces afterwards.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>
        /// キャンセルボタンが押されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CancelButton_Click(object sender, System.EventArgs e)
        {
            this.DialogResult = System.Windows.Forms.DialogResult.Cancel;
        }

        /// <summary>
        /// 選択済み人物情報が変更されたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SelectedFaces_CollectionChanged(object sender,
            System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            int i;
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
            {
                // New preview items are inserted from the collection's starting index so both
                // lists keep the same order. A face whose file is missing adds no preview item.
                int currentIndex = e.NewStartingIndex;
                foreach (PhotoFaceInfo face in e.NewItems)
                {
                    string pathName = face.Path;
                    if (false == string.IsNullOrEmpty(pathName))
                    {
                        if (System.IO.File.Exists(pathName))
                        {
                            Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.ImageListControl.ImageListItem item =
                                new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.ImageListControl.ImageListItem(pathName);
                            // Age text appears only when the birth-date filter is on and the photo
                            // is not older than the birth date; otherwise the item keeps its
                            // default text.
                            if (m_isBirthDateEnable)
                            {
                                if(face.PhotoDate >= m_birthDate)
                                {
                                    DateTime photoDate = face.PhotoDate;
                                    int age = PersonViewFaceData.GetAge(m_birthDate, photoDate);
                                    item.Text = string.Format(System.Globalization.CultureInfo.CurrentUICulture.NumberFormat,
                                                              m_ageFormat, age);
                                }
                            }
                            FaceImageListControl.Items.Insert(currentIndex, item);
                            ++currentIndex;
                        }
                    }
                }
            }
            // Only Add and Remove are handled; Replace, Move and Reset leave the preview
            // unchanged.
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                i = e.OldItems.Count;
                if (i > 0)
                {
                    do
                    {
                        // Removes OldItems.Count items at the same index, each removal shifting
                        // the next one into place, and stops early if the strip has no item at
                        // that index.
                        if (FaceImageListControl.Items.Count <= e.OldStartingIndex)
                        {
                            break;
                        }
                        FaceImageListControl.Items.RemoveAt(e.OldStartingIndex);
                        i--;
                    }
                    while (i > 0);
                }
            }
        }

        /// <summary>
        /// ウィンドウが表示された時
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FaceSelectWindow_Shown(object sender, System.EventArgs e)
        {
            // Building the period list selects its first page, which requests that page's faces
            // before the checkbox is restored below. If the saved setting is off, that change then
            // clears the groups.
            this.InitializeFaceGroupListBox();

            // 初期化
            PhotoSettings photoSettings = new PhotoSettings();
            // Only a value different from the current one raises ClassifyCheckBox_CheckedChanged.
            // The designer default is checked, so a saved true changes nothing.
            ClassifyCheckBox.Checked = photoSettings.ClassifyFaces;
        }

        /// <summary>
        /// Form 由来のリソースを解放します。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
        protected override void Dispose([System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // With disposing true, the container is disposed first, and the finally block makes
            // sure base disposal still runs if that throws. With disposing false, the call goes
            // straight to the base.
            if (disposing)
            {
                try
                {
                    this.DisposeComponents();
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
    }
}
