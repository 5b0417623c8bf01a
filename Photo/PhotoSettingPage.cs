/*
 * Edits the stored photo settings in a settings page: the photo folders, the folder names to leave
 * out, face detection, auto-rotate and the grid thumbnail size. The constructor reads the stored
 * values once into the m_original fields and shows them. Edits live only in m_imageFolders and the
 * controls until Save writes them back or Cancel shows the originals again. The folder list never
 * holds one folder under another, because AddImageFolder refuses covered folders and drops the
 * children of a new one. Save compares the edited list with the originals to fill AddedFolders and
 * DeletedFolders for the caller, and every folder and name comparison ignores case under the
 * current UI culture.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// 写真設定ページコントロールクラス
    /// </summary>
    /// <remarks>
    /// <see cref="PhotoApplicationSettings"/> の写真フォルダ、除外するフォルダ名、顔の検出、自動回転と、
    /// <see cref="PhotoThumbnailSettings"/> のサムネイルの大きさを編集します。
    /// 編集はこのページの中だけで行い、<see cref="Save"/> で設定に書き込み、<see cref="Cancel"/> で捨てます。
    /// </remarks>
    public class PhotoSettingPage : SettingControlBase
    {
        #region デザイナ用

        /// <summary>
        /// 写真フォルダのグループ
        /// </summary>
        private GroupBox ImageFolderGroupBox;
        /// <summary>
        /// 写真フォルダの一覧
        /// </summary>
        private ListBox ImageFolderListBox;
        /// <summary>
        /// 写真フォルダの追加ボタン
        /// </summary>
        private Button AddFolderButton;
        /// <summary>
        /// 写真フォルダの削除ボタン
        /// </summary>
        private Button DeleteFolderButton;
        /// <summary>
        /// 除外するフォルダ名のグループ
        /// </summary>
        private GroupBox IgnoreFolderGroupBox;
        /// <summary>
        /// 除外するフォルダ名の説明
        /// </summary>
        private Label IgnoreFolderLabel;
        /// <summary>
        /// 除外するフォルダ名（1 行に 1 つ）
        /// </summary>
        private TextBox IgnoreFolderTextBox;
        /// <summary>
        /// 顔を検出するかどうか
        /// </summary>
        private CheckBox FaceImportCheckBox;
        /// <summary>
        /// 写真を自動で回転するかどうか
        /// </summary>
        private CheckBox AutoRotateCheckBox;
        /// <summary>
        /// グリッドのサムネイルの大きさのグループと、大・中・小の選択
        /// </summary>
        private GroupBox ThumbnailSizeGroupBox;
        /// <summary>
        /// Save picks Large or Small when that button is checked and Medium otherwise, so when no
        /// button is checked (a stored size that is none of the three) saving writes Medium.
        /// </summary>
        private RadioButton LargeThumbnailRadioButton;
        private RadioButton MediumThumbnailRadioButton;
        private RadioButton SmallThumbnailRadioButton;
        /// <summary>
        /// コンポーネント
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #endregion

        #region フィールド

        /// <summary>
        /// ページを開いたときの写真フォルダ
        /// </summary>
        private string[] m_originalImageFolders;

        /// <summary>
        /// ページを開いたときの除外するフォルダ名
        /// </summary>
        private string[] m_originalIgnoreFolders;

        /// <summary>
        /// ページを開いたときの顔の検出の設定
        /// </summary>
        private bool m_originalImportFace;

        /// <summary>
        /// ページを開いたときの自動回転の設定
        /// </summary>
        private bool m_originalAutoRotate;

        /// <summary>
        /// ページを開いたときのグリッドのサムネイルの大きさ
        /// </summary>
        private ThumbnailSize m_originalThumbnailSize;

        /// <summary>
        /// 編集中の写真フォルダ
        /// </summary>
        private List<string> m_imageFolders;

        /// <summary>
        /// 保存で新しく加わった写真フォルダ
        /// </summary>
        private List<string> m_addedFolders;

        /// <summary>
        /// 保存で外れた写真フォルダ。設定マネージャがこのリストそのものを保持するので、作り直さない。
        /// </summary>
        private List<string> m_deletedFolders;

        #endregion

        #region コンストラクタ／デストラクタ

        /// <summary>
        /// 写真設定ページを初期化し、今の写真の設定を表示します。
        /// </summary>
        public PhotoSettingPage()
        {
            // Set only after every step has succeeded; the finally block reads it to dispose the
            // half-built control when InitializeComponent, reading the settings or
            // ShowOriginalSettings throws, and the exception still propagates.
            bool bIsSucceeded = false;
            try
            {
                InitializeComponent();

                // These lists are made once here and from then on only cleared and refilled, so
                // the objects returned by AddedFolders and DeletedFolders stay the same for the
                // page's whole lifetime.
                m_imageFolders = new List<string>();
                m_addedFolders = new List<string>();
                m_deletedFolders = new List<string>();

                // The settings object holds a named mutex until it is disposed, so it is only kept
                // while the values are read.
                using (PhotoApplicationSettings settings = new PhotoApplicationSettings())
                {
                    // CopyOf turns a null setting into an empty array, so later loops and
                    // comparisons need no null checks, and it keeps the page's snapshot apart from
                    // the arrays the settings object returned.
                    m_originalImageFolders = CopyOf(settings.ImageFolders);
                    m_originalIgnoreFolders = CopyOf(settings.IgnoreFolders);
                    m_originalImportFace = settings.ImportFace;
                    m_originalAutoRotate = settings.AutoRotate;
                }
                m_originalThumbnailSize = new PhotoThumbnailSettings().Size;

                // Must run after the snapshot fields are set, because it copies them into
                // m_imageFolders and the controls.
                ShowOriginalSettings();

                bIsSucceeded = true;
            }
            finally
            {
                if (!bIsSucceeded)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer components are released only on an explicit Dispose call, not when
            // disposing is false.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region デザイナ

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.ImageFolderGroupBox = new System.Windows.Forms.GroupBox();
            this.ImageFolderListBox = new System.Windows.Forms.ListBox();
            this.AddFolderButton = new System.Windows.Forms.Button();
            this.DeleteFolderButton = new System.Windows.Forms.Button();
            this.IgnoreFolderGroupBox = new System.Windows.Forms.GroupBox();
            this.IgnoreFolderLabel = new System.Windows.Forms.Label();
            this.IgnoreFolderTextBox = new System.Windows.Forms.TextBox();
            this.FaceImportCheckBox = new System.Windows.Forms.CheckBox();
            this.AutoRotateCheckBox = new System.Windows.Forms.CheckBox();
            this.ThumbnailSizeGroupBox = new System.Windows.Forms.GroupBox();
            this.LargeThumbnailRadioButton = new System.Windows.Forms.RadioButton();
            this.MediumThumbnailRadioButton = new System.Windows.Forms.RadioButton();
            this.SmallThumbnailRadioButton = new System.Windows.Forms.RadioButton();
            this.ImageFolderGroupBox.SuspendLayout();
            this.IgnoreFolderGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // ImageFolderGroupBox
            // 
            this.ImageFolderGroupBox.Controls.Add(this.ImageFolderListBox);
            this.ImageFolderGroupBox.Controls.Add(this.AddFolderButton);
            this.ImageFolderGroupBox.Controls.Add(this.DeleteFolderButton);
            this.ImageFolderGroupBox.Location = new System.Drawing.Point(14, 10);
            this.ImageFolderGroupBox.Name = "ImageFolderGroupBox";
            this.ImageFolderGroupBox.Size = new System.Drawing.Size(550, 124);
            this.ImageFolderGroupBox.TabIndex = 0;
            this.ImageFolderGroupBox.TabStop = false;
            this.ImageFolderGroupBox.Text = "写真フォルダー";
            // 
            // ImageFolderListBox
            // 
            this.ImageFolderListBox.FormattingEnabled = true;
            this.ImageFolderListBox.HorizontalScrollbar = true;
            this.ImageFolderListBox.IntegralHeight = false;
            this.ImageFolderListBox.ItemHeight = 12;
            this.ImageFolderListBox.Location = new System.Drawing.Point(12, 20);
            this.ImageFolderListBox.Name = "ImageFolderListBox";
            this.ImageFolderListBox.Size = new System.Drawing.Size(432, 92);
            this.ImageFolderListBox.TabIndex = 0;
            this.ImageFolderListBox.SelectedIndexChanged += new System.EventHandler(this.ImageFolderListBox_SelectedIndexChanged);
            // 
            // AddFolderButton
            // 
            this.AddFolderButton.Location = new System.Drawing.Point(458, 20);
            this.AddFolderButton.Name = "AddFolderButton";
            this.AddFolderButton.Size = new System.Drawing.Size(80, 23);
            this.AddFolderButton.TabIndex = 1;
            this.AddFolderButton.Text = "追加...";
            this.AddFolderButton.UseVisualStyleBackColor = true;
            this.AddFolderButton.Click += new System.EventHandler(this.AddFolderButton_Click);
            // 
            // DeleteFolderButton
            // 
            this.DeleteFolderButton.Enabled = false;
            this.DeleteFolderButton.Location = new System.Drawing.Point(458, 49);
            this.DeleteFolderButton.Name = "DeleteFolderButton";
            this.DeleteFolderButton.Size = new System.Drawing.Size(80, 23);
            this.DeleteFolderButton.TabIndex = 2;
            this.DeleteFolderButton.Text = "削除";
            this.DeleteFolderButton.UseVisualStyleBackColor = true;
            this.DeleteFolderButton.Click += new System.EventHandler(this.DeleteFolderButton_Click);
            // 
            // IgnoreFolderGroupBox
            // 
            this.IgnoreFolderGroupBox.Controls.Add(this.IgnoreFolderLabel);
            this.IgnoreFolderGroupBox.Controls.Add(this.IgnoreFolderTextBox);
            this.IgnoreFolderGroupBox.Location = new System.Drawing.Point(14, 142);
            this.IgnoreFolderGroupBox.Name = "IgnoreFolderGroupBox";
            this.IgnoreFolderGroupBox.Size = new System.Drawing.Size(550, 96);
            this.IgnoreFolderGroupBox.TabIndex = 1;
            this.IgnoreFolderGroupBox.TabStop = false;
            this.IgnoreFolderGroupBox.Text = "除外するフォルダー";
            // 
            // IgnoreFolderLabel
            // 
            this.IgnoreFolderLabel.AutoSize = true;
            this.IgnoreFolderLabel.Location = new System.Drawing.Point(10, 20);
            this.IgnoreFolderLabel.Name = "IgnoreFolderLabel";
            this.IgnoreFolderLabel.Size = new System.Drawing.Size(305, 12);
            this.IgnoreFolderLabel.TabIndex = 0;
            this.IgnoreFolderLabel.Text = "この名前のフォルダーにある写真は表示しません（1 行に 1 つ）。";
            // 
            // IgnoreFolderTextBox
            // 
            this.IgnoreFolderTextBox.AcceptsReturn = true;
            this.IgnoreFolderTextBox.Location = new System.Drawing.Point(12, 38);
            this.IgnoreFolderTextBox.Multiline = true;
            this.IgnoreFolderTextBox.Name = "IgnoreFolderTextBox";
            this.IgnoreFolderTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.IgnoreFolderTextBox.Size = new System.Drawing.Size(432, 48);
            this.IgnoreFolderTextBox.TabIndex = 1;
            // 
            // FaceImportCheckBox
            // 
            this.FaceImportCheckBox.AutoSize = true;
            this.FaceImportCheckBox.Location = new System.Drawing.Point(20, 250);
            this.FaceImportCheckBox.Name = "FaceImportCheckBox";
            this.FaceImportCheckBox.Size = new System.Drawing.Size(329, 16);
            this.FaceImportCheckBox.TabIndex = 2;
            this.FaceImportCheckBox.Text = "写真から顔を検出する（人物ウィンドウと人物ビューで使います）";
            this.FaceImportCheckBox.UseVisualStyleBackColor = true;
            // 
            // AutoRotateCheckBox
            // 
            this.AutoRotateCheckBox.AutoSize = true;
            this.AutoRotateCheckBox.Location = new System.Drawing.Point(20, 274);
            this.AutoRotateCheckBox.Name = "AutoRotateCheckBox";
            this.AutoRotateCheckBox.Size = new System.Drawing.Size(281, 16);
            this.AutoRotateCheckBox.TabIndex = 3;
            this.AutoRotateCheckBox.Text = "撮影したときの向きに合わせて写真を自動で回転する";
            this.AutoRotateCheckBox.UseVisualStyleBackColor = true;
            // 
            // ThumbnailSizeGroupBox
            // 
            this.ThumbnailSizeGroupBox.Controls.Add(this.LargeThumbnailRadioButton);
            this.ThumbnailSizeGroupBox.Controls.Add(this.MediumThumbnailRadioButton);
            this.ThumbnailSizeGroupBox.Controls.Add(this.SmallThumbnailRadioButton);
            this.ThumbnailSizeGroupBox.Location = new System.Drawing.Point(404, 242);
            this.ThumbnailSizeGroupBox.Name = "ThumbnailSizeGroupBox";
            this.ThumbnailSizeGroupBox.Size = new System.Drawing.Size(160, 48);
            this.ThumbnailSizeGroupBox.TabIndex = 4;
            this.ThumbnailSizeGroupBox.TabStop = false;
            this.ThumbnailSizeGroupBox.Text = "サムネイルの大きさ";
            // 
            // LargeThumbnailRadioButton
            // 
            this.LargeThumbnailRadioButton.Location = new System.Drawing.Point(8, 20);
            this.LargeThumbnailRadioButton.Name = "LargeThumbnailRadioButton";
            this.LargeThumbnailRadioButton.Size = new System.Drawing.Size(46, 20);
            this.LargeThumbnailRadioButton.TabIndex = 0;
            this.LargeThumbnailRadioButton.Text = "大";
            // 
            // MediumThumbnailRadioButton
            // 
            this.MediumThumbnailRadioButton.Location = new System.Drawing.Point(58, 20);
            this.MediumThumbnailRadioButton.Name = "MediumThumbnailRadioButton";
            this.MediumThumbnailRadioButton.Size = new System.Drawing.Size(46, 20);
            this.MediumThumbnailRadioButton.TabIndex = 1;
            this.MediumThumbnailRadioButton.Text = "中";
            // 
            // SmallThumbnailRadioButton
            // 
            this.SmallThumbnailRadioButton.Location = new System.Drawing.Point(108, 20);
            this.SmallThumbnailRadioButton.Name = "SmallThumbnailRadioButton";
            this.SmallThumbnailRadioButton.Size = new System.Drawing.Size(46, 20);
            this.SmallThumbnailRadioButton.TabIndex = 2;
            this.SmallThumbnailRadioButton.Text = "小";
            // 
            // PhotoSettingPage
            // 
            // Scales with the settings window it is placed in, so it keeps fitting its tab.
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.ImageFolderGroupBox);
            this.Controls.Add(this.IgnoreFolderGroupBox);
            this.Controls.Add(this.FaceImportCheckBox);
            this.Controls.Add(this.AutoRotateCheckBox);
            this.Controls.Add(this.ThumbnailSizeGroupBox);
            this.DisplayName = "写真";
            this.Name = "PhotoSettingPage";
            this.Size = new System.Drawing.Size(578, 298);
            this.ImageFolderGroupBox.ResumeLayout(false);
            this.IgnoreFolderGroupBox.ResumeLayout(false);
            this.IgnoreFolderGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 保存で新しく写真フォルダになったフォルダを取得します（保存するまでは空）。
        /// </summary>
        public List<string> AddedFolders
        {
            // The field itself is returned, so a caller holding it sees its contents replaced by
            // the next Save or emptied by Cancel.
            get { return m_addedFolders; }
        }

        /// <summary>
        /// 保存で写真フォルダから外れたフォルダを取得します（保存するまでは空）。
        /// 追加したフォルダの下に入ったフォルダは、外れたフォルダに含みません。
        /// </summary>
        public List<string> DeletedFolders
        {
            // Example: the originals hold D:\A\B and the user adds D:\A, which removed D:\A\B from
            // the list; Save then lists D:\A as added and nothing as deleted, since D:\A covers
            // D:\A\B.
            get { return m_deletedFolders; }
        }

        /// <summary>
        /// 顔の検出の設定が、ページを開いたときから変わっているかどうかを取得します。
        /// </summary>
        public bool IsFaceImportSettingChanged
        {
            // Reads the live checkbox, so it can be true before Save; Save does not update the
            // m_original fields, so afterwards it still compares against the value the page opened
            // with.
            get { return FaceImportCheckBox.Checked != m_originalImportFace; }
        }

        /// <summary>
        /// 顔の検出が有効かどうかを取得します。
        /// </summary>
        public bool IsFaceImportEnabled
        {
            get { return FaceImportCheckBox.Checked; }
        }

        /// <summary>
        /// 自動回転の設定が、ページを開いたときから変わっているかどうかを取得します。
        /// </summary>
        public bool IsAutoRotateSettingChanged
        {
            get { return AutoRotateCheckBox.Checked != m_originalAutoRotate; }
        }

        /// <summary>
        /// 自動回転が有効かどうかを取得します。
        /// </summary>
        public bool IsAutoRotateEnabled
        {
            get { return AutoRotateCheckBox.Checked; }
        }

        /// <summary>
        /// 除外するフォルダ名が、ページを開いたときから変わっているかどうかを取得します（大文字小文字と順序は問いません）。
        /// </summary>
        public bool IsIgnoreFolderSettingChanged
        {
            get
            {
                string[] ignoreFolders = GetIgnoreFolders();
                // Set equality built from two subset checks. Example: originals {"tmp","Backup"}
                // and text lines "backup", "TMP", "", "tmp" give {"backup","TMP"}; each side
                // contains the other, so the result is false.
                return !ContainsAll(ignoreFolders, m_originalIgnoreFolders)
                    || !ContainsAll(m_originalIgnoreFolders, ignoreFolders);
            }
        }

        #endregion

        #region パブリック メソッド

        /// <summary>
        /// 入力データの検証を行います。除外するフォルダ名は、パスの一部分（フォルダ名）と比べるので、
        /// フォルダ名に使えない文字（区切り文字を含む）があれば、メッセージを出して false を返します。
        /// </summary>
        /// <returns>正しければ true</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool VerifyInputData()
        {
            // File-name invalid characters include the directory separators, so a name like a\b is
            // rejected; names are checked after GetIgnoreFolders trims them and drops duplicates,
            // and only the first bad name is reported.
            char[] invalidChars = Path.GetInvalidFileNameChars();
            foreach (string name in GetIgnoreFolders())
            {
                if (name.IndexOfAny(invalidChars) >= 0)
                {
                    MessageBox.Show(
                        string.Format(CultureInfo.CurrentCulture,
                            PhotoServiceResources.GetStringResource("PhotoSettingPage.InvalidIgnoreFolderNameMessage"), name),
                        PhotoServiceResources.GetStringResource("ApplicationName"));
                    // Puts the cursor back in the text box holding the bad name before reporting
                    // failure.
                    IgnoreFolderTextBox.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// ページで行われた変更を写真の設定に保存し、追加・削除されたフォルダを
        /// <see cref="AddedFolders"/> と <see cref="DeletedFolders"/> に入れます。
        /// 追加したフォルダは新着フォルダにも登録し、次の更新で読み込まれるようにします。
        /// </summary>
        public override void Save()
        {
            // A folder counts as added only when no original path matches it as a whole, ignoring
            // case, so a folder whose path changed only in case is treated as unchanged.
            m_addedFolders.Clear();
            foreach (string folder in m_imageFolders)
            {
                if (IndexOf(m_originalImageFolders, folder) < 0)
                {
                    m_addedFolders.Add(folder);
                }
            }

            // A folder that now lies under an added parent is still covered, so its photos stay.
            m_deletedFolders.Clear();
            // Uses FindCoveringFolder on the edited list instead of an exact match, so an original
            // survives when it or any parent of it is still listed.
            foreach (string folder in m_originalImageFolders)
            {
                if (FindCoveringFolder(folder) < 0)
                {
                    m_deletedFolders.Add(folder);
                }
            }

            // Inside one settings object: set the folder list, remove deleted folders from the
            // new-folder registration, register the added ones, set the other values, then write
            // everything with a single Save.
            using (PhotoApplicationSettings settings = new PhotoApplicationSettings())
            {
                settings.ImageFolders = m_imageFolders.ToArray();
                foreach (string folder in m_deletedFolders)
                {
                    settings.RemoveNewFolders(folder);
                }
                foreach (string folder in m_addedFolders)
                {
                    settings.AddNewFolders(folder);
                }
                settings.IgnoreFolders = GetIgnoreFolders();
                settings.ImportFace = FaceImportCheckBox.Checked;
                settings.AutoRotate = AutoRotateCheckBox.Checked;
                settings.Save();
            }

            // Thumbnail size belongs to a separate settings class and is saved after the
            // application settings, so it is not written if that earlier save throws.
            PhotoThumbnailSettings thumbnailSettings = new PhotoThumbnailSettings();
            thumbnailSettings.Size = LargeThumbnailRadioButton.Checked ? ThumbnailSize.Large
                : SmallThumbnailRadioButton.Checked ? ThumbnailSize.Small : ThumbnailSize.Medium;
            thumbnailSettings.Save();
        }

        /// <summary>
        /// ページで行われた変更を放棄し、ページを開いたときの設定に戻します。
        /// </summary>
        public override void Cancel()
        {
            // The lists are cleared in place rather than replaced, so references already handed
            // out through the properties stay valid.
            m_addedFolders.Clear();
            m_deletedFolders.Clear();
            ShowOriginalSettings();
        }

        #endregion

        #region 内部メソッド

        /// <summary>
        /// ページを開いたときの設定を表示します。
        /// </summary>
        private void ShowOriginalSettings()
        {
            m_imageFolders.Clear();
            m_imageFolders.AddRange(m_originalImageFolders);
            ShowImageFolders();

            // Shows the stored names exactly as stored, without the trimming and de-duplication
            // that GetIgnoreFolders applies on the way back.
            IgnoreFolderTextBox.Lines = m_originalIgnoreFolders;
            FaceImportCheckBox.Checked = m_originalImportFace;
            AutoRotateCheckBox.Checked = m_originalAutoRotate;
            // Each button is set on its own, so a stored size that matches none of the three
            // leaves all of them unchecked.
            LargeThumbnailRadioButton.Checked = m_originalThumbnailSize == ThumbnailSize.Large;
            MediumThumbnailRadioButton.Checked = m_originalThumbnailSize == ThumbnailSize.Medium;
            SmallThumbnailRadioButton.Checked = m_originalThumbnailSize == ThumbnailSize.Small;
        }

        /// <summary>
        /// 編集中の写真フォルダを一覧に表示します。
        /// </summary>
        private void ShowImageFolders()
        {
            // BeginUpdate and EndUpdate stop a repaint for every item. Clearing the items leaves
            // nothing selected, so Delete ends up disabled unless the caller selects an item
            // afterwards.
            ImageFolderListBox.BeginUpdate();
            ImageFolderListBox.Items.Clear();
            foreach (string folder in m_imageFolders)
            {
                ImageFolderListBox.Items.Add(folder);
            }
            ImageFolderListBox.EndUpdate();
            DeleteFolderButton.Enabled = ImageFolderListBox.SelectedIndex >= 0;
        }

        /// <summary>
        /// 写真フォルダを加えます。<see cref="PhotoApplicationSettings.AddImageFolders"/> と同じく、
        /// 同じフォルダかその親がもうあれば何もせず、加えるフォルダの下にあるフォルダは一覧から外します。
        /// </summary>
        /// <param name="addFolder">加えるフォルダ</param>
        private void AddImageFolder(string addFolder)
        {
            // Example: the list holds D:\Photos; adding d:\photos\trip matches the prefix
            // "D:\Photos\" ignoring case, so the existing entry is selected and nothing is added.
            int covering = FindCoveringFolder(addFolder);
            if (covering >= 0)
            {
                ImageFolderListBox.SelectedIndex = covering;
                return;
            }

            // The trailing separator keeps siblings out: adding D:\Pic removes D:\Pic\Trip but not
            // D:\Pictures.
            string childFolderStartString = addFolder + Path.DirectorySeparatorChar;
            m_imageFolders.RemoveAll(delegate(string folder)
            {
                return folder.StartsWith(childFolderStartString, true, CultureInfo.CurrentUICulture);
            });
            m_imageFolders.Add(addFolder);

            ShowImageFolders();
            // The new folder was appended, so it sits at the last index; selecting it raises
            // SelectedIndexChanged, which enables Delete.
            ImageFolderListBox.SelectedIndex = m_imageFolders.Count - 1;
        }

        /// <summary>
        /// 編集中の写真フォルダのうち、指定のフォルダと同じか、その親であるものの位置を返します。なければ -1 です。
        /// </summary>
        private int FindCoveringFolder(string folder)
        {
            for (int index = 0; index < m_imageFolders.Count; index++)
            {
                string registeredFolder = m_imageFolders[index];
                // A match is either the same path or a path that starts with the registered folder
                // followed by a separator, both ignoring case; the first such entry in list order
                // wins.
                if (string.Compare(folder, registeredFolder, true, CultureInfo.CurrentUICulture) == 0
                    || folder.StartsWith(registeredFolder + Path.DirectorySeparatorChar, true, CultureInfo.CurrentUICulture))
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// 入力された除外するフォルダ名を返します。前後の空白を除き、空の行と重複（大文字小文字を問わない）は除きます。
        /// </summary>
        private string[] GetIgnoreFolders()
        {
            // Property checks, VerifyInputData and Save all call this, so they see the same
            // cleaned-up list.
            List<string> names = new List<string>();
            foreach (string line in IgnoreFolderTextBox.Lines)
            {
                string name = line.Trim();
                // Example: the lines " Temp ", "" and "temp" give just ["Temp"], because the first
                // spelling wins.
                if (name.Length > 0 && IndexOf(names, name) < 0)
                {
                    names.Add(name);
                }
            }
            return names.ToArray();
        }

        /// <summary>
        /// 一覧の中の、大文字小文字を問わず同じ文字列の位置を返します。なければ -1 です。
        /// </summary>
        private static int IndexOf(IList<string> list, string value)
        {
            for (int index = 0; index < list.Count; index++)
            {
                // An ordinal-free comparison that ignores case under the current UI culture, the
                // same rule the folder checks use.
                if (string.Compare(list[index], value, true, CultureInfo.CurrentUICulture) == 0)
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// values のすべてが list にある（大文字小文字を問わない）かどうかを返します。
        /// </summary>
        private static bool ContainsAll(IList<string> list, IList<string> values)
        {
            foreach (string value in values)
            {
                if (IndexOf(list, value) < 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 設定の文字列配列の写しを返します。null は空の配列にします。
        /// </summary>
        private static string[] CopyOf(string[] values)
        {
            if (values == null)
            {
                return new string[0];
            }
            return (string[])values.Clone();
        }

        #endregion

        #region イベントハンドラ

        private void ImageFolderListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Delete is usable only while a folder is selected.
            DeleteFolderButton.Enabled = ImageFolderListBox.SelectedIndex >= 0;
        }

        /// <summary>
        /// フォルダを選んで写真フォルダに加えます。写真の追加と同じく、リムーバブル ドライブと CD ドライブは選べません。
        /// </summary>
        private void AddFolderButton_Click(object sender, EventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.ShowNewFolderButton = false;
                dialog.Description = PhotoServiceResources.GetStringResource("SelectAddPhotoFolder.Description");

                // A cancelled dialog or an empty path leaves the list unchanged.
                if (dialog.ShowDialog(this) != DialogResult.OK || string.IsNullOrEmpty(dialog.SelectedPath))
                {
                    return;
                }

                // A root starting with two separators is a network share, which is not checked.
                string uncPrefix = new string(Path.DirectorySeparatorChar, 2);
                // For \\server\share\x the root is \\server\share, which starts with two
                // separators, so the drive-type check is skipped for network shares.
                string selectPathRoot = Path.GetPathRoot(dialog.SelectedPath);
                if (!selectPathRoot.StartsWith(uncPrefix))
                {
                    DriveInfo driveInfo = new DriveInfo(dialog.SelectedPath);
                    if (driveInfo.DriveType == DriveType.Removable || driveInfo.DriveType == DriveType.CDRom)
                    {
                        MessageBox.Show(PhotoServiceResources.GetStringResource("SelectAddPhotoFolder.SelectRemovableDrive"),
                            PhotoServiceResources.GetStringResource("ApplicationName"), MessageBoxButtons.OK);
                        return;
                    }
                }

                AddImageFolder(dialog.SelectedPath);
            }
        }

        private void DeleteFolderButton_Click(object sender, EventArgs e)
        {
            // List box items are added in m_imageFolders order, so the selected index also indexes
            // the edited list.
            int index = ImageFolderListBox.SelectedIndex;
            if (index < 0)
            {
                return;
            }
            m_imageFolders.RemoveAt(index);
            ShowImageFolders();
            if (m_imageFolders.Count > 0)
            {
                // Example: with three folders, deleting index 2 selects index 1 and deleting index
                // 0 selects the new index 0; once the list is empty nothing is selected and Delete
                // stays disabled.
                ImageFolderListBox.SelectedIndex = Math.Min(index, m_imageFolders.Count - 1);
            }
        }

        #endregion
    }
}
