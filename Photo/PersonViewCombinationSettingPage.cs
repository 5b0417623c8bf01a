/*
 * Lets the user browse, reorder, add, edit, delete and test multi-person photo views that combine
 * several single-person views, mirroring a shared ObservableCollection of view data in WinForms
 * list boxes. The host passes that collection in through SetViewDataSet. Only PersonViewDataGroup
 * entries appear in the left list, while the right list shows, in collection order, the entries
 * that the selected group's ViewSet contains. Selecting a group runs a handler that loads its
 * details, looks up its displayed view through FindViewCallback and refreshes the enabled state of
 * the buttons. Edits go through modal dialogs and are written into the collection, whose
 * CollectionChanged events keep the list boxes in step, and the m_updatingViewList flag mutes the
 * selection handler while code rearranges list items.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Windows.Forms;
using System.Drawing;
using System.Globalization;
using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    //複数ユーザビュー専用設定ページ
    public class PersonViewCombinationSettingPage : SettingControlBase
    {
        private System.Windows.Forms.Label PersonViewListLabel;
        private System.Windows.Forms.ListBox PersonViewListBox;
        private System.Windows.Forms.Button ViewIndexDownButton;
        private System.Windows.Forms.Button ViewIndexUpButton;
        private System.Windows.Forms.Button DeleteViewButton;
        private System.Windows.Forms.Button AddNewViewButton;
        private System.Windows.Forms.Label ViewNameLabel;
        private System.Windows.Forms.Label DisplayOrderLabel;
        private System.Windows.Forms.Label SelectViewCombinationLabel;
        private System.Windows.Forms.Button TryButton;
        private System.Windows.Forms.ListBox SelectCombinationListBox;
        private System.Windows.Forms.Button AddCopyViewButton;
        private System.Windows.Forms.Label ViewName;
        private System.Windows.Forms.Label OrderLabel;
        private System.Windows.Forms.Label UnitingConditionLabel;
        private System.Windows.Forms.Label UnitingCondition;
        private System.Windows.Forms.Button ReviveButton;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Starts with an empty group and no collection, so the labels show that group's values,
        /// the membership list stays empty and the delete and move buttons are disabled until
        /// SetViewDataSet supplies data.
        /// </summary>
        public PersonViewCombinationSettingPage()
        {
            InitializeComponent();

            m_editingViewData = new PersonViewDataGroup();
            this.CurrentViewData = m_editingViewData;

            // ダイナミック部分をクリアし、複数ユーザビュー設定データからデータをセット
            this.SetDataFromPersonViewDataGroup(m_editingViewData);

            // 上下移動ボタンの許可状態をおく
            this.UpdateViewMoveButtonEnabled();
        }

        /// <summary>
        /// Builds the controls: the person-view list shows each item's Name property through
        /// DisplayMember, the membership list uses SelectionMode.None so it is display only,
        /// ViewName turns off mnemonics so an ampersand in a name shows literally, and the try and
        /// revive buttons start disabled until the selection handler enables them.
        /// </summary>
        private void InitializeComponent()
        {
            this.PersonViewListLabel = new System.Windows.Forms.Label();
            this.PersonViewListBox = new System.Windows.Forms.ListBox();
            this.ViewIndexDownButton = new System.Windows.Forms.Button();
            this.ViewIndexUpButton = new System.Windows.Forms.Button();
            this.DeleteViewButton = new System.Windows.Forms.Button();
            this.SelectCombinationListBox = new System.Windows.Forms.ListBox();
            this.TryButton = new System.Windows.Forms.Button();
            this.SelectViewCombinationLabel = new System.Windows.Forms.Label();
            this.DisplayOrderLabel = new System.Windows.Forms.Label();
            this.ViewNameLabel = new System.Windows.Forms.Label();
            this.AddCopyViewButton = new System.Windows.Forms.Button();
            this.AddNewViewButton = new System.Windows.Forms.Button();
            this.ViewName = new System.Windows.Forms.Label();
            this.OrderLabel = new System.Windows.Forms.Label();
            this.UnitingConditionLabel = new System.Windows.Forms.Label();
            this.UnitingCondition = new System.Windows.Forms.Label();
            this.ReviveButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // PersonViewListLabel
            // 
            this.PersonViewListLabel.AutoSize = true;
            this.PersonViewListLabel.Location = new System.Drawing.Point(14, 22);
            this.PersonViewListLabel.Name = "PersonViewListLabel";
            this.PersonViewListLabel.Size = new System.Drawing.Size(103, 12);
            this.PersonViewListLabel.TabIndex = 0;
            this.PersonViewListLabel.Text = "複数人物ビュー一覧";
            // 
            // PersonViewListBox
            // 
            this.PersonViewListBox.DisplayMember = "Name";
            this.PersonViewListBox.FormattingEnabled = true;
            this.PersonViewListBox.ItemHeight = 12;
            this.PersonViewListBox.Location = new System.Drawing.Point(16, 37);
            this.PersonViewListBox.Name = "PersonViewListBox";
            this.PersonViewListBox.Size = new System.Drawing.Size(157, 232);
            this.PersonViewListBox.TabIndex = 0;
            this.PersonViewListBox.SelectedIndexChanged += new System.EventHandler(this.PersonViewListBox_SelectedIndexChanged);
            // 
            // ViewIndexDownButton
            // 
            this.ViewIndexDownButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ViewIndexDownButton.Location = new System.Drawing.Point(16, 273);
            this.ViewIndexDownButton.Name = "ViewIndexDownButton";
            this.ViewIndexDownButton.Size = new System.Drawing.Size(35, 23);
            this.ViewIndexDownButton.TabIndex = 1;
            this.ViewIndexDownButton.Text = "↑";
            this.ViewIndexDownButton.UseVisualStyleBackColor = true;
            this.ViewIndexDownButton.Click += new System.EventHandler(this.ViewIndexDownButton_Click);
            // 
            // ViewIndexUpButton
            // 
            this.ViewIndexUpButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ViewIndexUpButton.Location = new System.Drawing.Point(50, 273);
            this.ViewIndexUpButton.Name = "ViewIndexUpButton";
            this.ViewIndexUpButton.Size = new System.Drawing.Size(35, 23);
            this.ViewIndexUpButton.TabIndex = 2;
            this.ViewIndexUpButton.Text = "↓";
            this.ViewIndexUpButton.UseVisualStyleBackColor = true;
            this.ViewIndexUpButton.Click += new System.EventHandler(this.ViewIndexUpButton_Click);
            // 
            // DeleteViewButton
            // 
            this.DeleteViewButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DeleteViewButton.Location = new System.Drawing.Point(196, 273);
            this.DeleteViewButton.Name = "DeleteViewButton";
            this.DeleteViewButton.Size = new System.Drawing.Size(70, 23);
            this.DeleteViewButton.TabIndex = 5;
            this.DeleteViewButton.Text = "削除";
            this.DeleteViewButton.UseVisualStyleBackColor = true;
            this.DeleteViewButton.Click += new System.EventHandler(this.DeleteViewButton_Click);
            // 
            // SelectCombinationListBox
            // 
            this.SelectCombinationListBox.FormattingEnabled = true;
            this.SelectCombinationListBox.ItemHeight = 12;
            this.SelectCombinationListBox.Location = new System.Drawing.Point(196, 121);
            this.SelectCombinationListBox.Name = "SelectCombinationListBox";
            this.SelectCombinationListBox.SelectionMode = System.Windows.Forms.SelectionMode.None;
            this.SelectCombinationListBox.Size = new System.Drawing.Size(365, 112);
            this.SelectCombinationListBox.TabIndex = 4;
            // 
            // TryButton
            // 
            this.TryButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.TryButton.Enabled = false;
            this.TryButton.Location = new System.Drawing.Point(486, 273);
            this.TryButton.Name = "TryButton";
            this.TryButton.Size = new System.Drawing.Size(75, 23);
            this.TryButton.TabIndex = 8;
            this.TryButton.Text = "試験適用";
            this.TryButton.UseVisualStyleBackColor = true;
            this.TryButton.Click += new System.EventHandler(this.TryButton_Click);
            // 
            // SelectViewCombinationLabel
            // 
            this.SelectViewCombinationLabel.AutoSize = true;
            this.SelectViewCombinationLabel.BackColor = System.Drawing.Color.Transparent;
            this.SelectViewCombinationLabel.Location = new System.Drawing.Point(196, 104);
            this.SelectViewCombinationLabel.Name = "SelectViewCombinationLabel";
            this.SelectViewCombinationLabel.Size = new System.Drawing.Size(72, 12);
            this.SelectViewCombinationLabel.TabIndex = 10;
            this.SelectViewCombinationLabel.Text = "検索する人物";
            // 
            // DisplayOrderLabel
            // 
            this.DisplayOrderLabel.AutoSize = true;
            this.DisplayOrderLabel.BackColor = System.Drawing.Color.Transparent;
            this.DisplayOrderLabel.Location = new System.Drawing.Point(196, 75);
            this.DisplayOrderLabel.Name = "DisplayOrderLabel";
            this.DisplayOrderLabel.Size = new System.Drawing.Size(41, 12);
            this.DisplayOrderLabel.TabIndex = 7;
            this.DisplayOrderLabel.Text = "表示順";
            // 
            // ViewNameLabel
            // 
            this.ViewNameLabel.AutoSize = true;
            this.ViewNameLabel.BackColor = System.Drawing.Color.Transparent;
            this.ViewNameLabel.Location = new System.Drawing.Point(196, 42);
            this.ViewNameLabel.Name = "ViewNameLabel";
            this.ViewNameLabel.Size = new System.Drawing.Size(29, 12);
            this.ViewNameLabel.TabIndex = 0;
            this.ViewNameLabel.Text = "名前";
            // 
            // AddCopyViewButton
            // 
            this.AddCopyViewButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AddCopyViewButton.Location = new System.Drawing.Point(364, 273);
            this.AddCopyViewButton.Name = "AddCopyViewButton";
            this.AddCopyViewButton.Size = new System.Drawing.Size(70, 23);
            this.AddCopyViewButton.TabIndex = 7;
            this.AddCopyViewButton.Text = "更新";
            this.AddCopyViewButton.UseVisualStyleBackColor = true;
            this.AddCopyViewButton.Click += new System.EventHandler(this.AddCopyViewButton_Click);
            // 
            // AddNewViewButton
            // 
            this.AddNewViewButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.AddNewViewButton.Location = new System.Drawing.Point(282, 273);
            this.AddNewViewButton.Name = "AddNewViewButton";
            this.AddNewViewButton.Size = new System.Drawing.Size(70, 23);
            this.AddNewViewButton.TabIndex = 6;
            this.AddNewViewButton.Text = "追加";
            this.AddNewViewButton.UseVisualStyleBackColor = true;
            this.AddNewViewButton.Click += new System.EventHandler(this.AddNewViewButton_Click);
            // 
            // ViewName
            // 
            this.ViewName.Location = new System.Drawing.Point(243, 40);
            this.ViewName.Name = "ViewName";
            this.ViewName.Size = new System.Drawing.Size(203, 17);
            this.ViewName.TabIndex = 31;
            this.ViewName.TextAlign = ContentAlignment.MiddleLeft;
            this.ViewName.UseMnemonic = false;
            // 
            // OrderLabel
            // 
            this.OrderLabel.Location = new System.Drawing.Point(243, 72);
            this.OrderLabel.Name = "OrderLabel";
            this.OrderLabel.Size = new System.Drawing.Size(203, 17);
            this.OrderLabel.TabIndex = 32;
            this.OrderLabel.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // UnitingConditionLabel
            // 
            this.UnitingConditionLabel.AutoSize = true;
            this.UnitingConditionLabel.BackColor = System.Drawing.Color.Transparent;
            this.UnitingConditionLabel.Location = new System.Drawing.Point(196, 246);
            this.UnitingConditionLabel.Name = "UnitingConditionLabel";
            this.UnitingConditionLabel.Size = new System.Drawing.Size(53, 12);
            this.UnitingConditionLabel.TabIndex = 33;
            this.UnitingConditionLabel.Text = "結合条件";
            // 
            // UnitingCondition
            // 
            this.UnitingCondition.Location = new System.Drawing.Point(255, 244);
            this.UnitingCondition.Name = "UnitingCondition";
            this.UnitingCondition.Size = new System.Drawing.Size(203, 17);
            this.UnitingCondition.TabIndex = 34;
            this.UnitingCondition.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // ReviveButton
            // 
            this.ReviveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ReviveButton.Enabled = false;
            this.ReviveButton.Location = new System.Drawing.Point(98, 273);
            this.ReviveButton.Name = "ReviveButton";
            this.ReviveButton.Size = new System.Drawing.Size(75, 23);
            this.ReviveButton.TabIndex = 3;
            this.ReviveButton.Text = "非表示解除";
            this.ReviveButton.UseVisualStyleBackColor = true;
            this.ReviveButton.Click += new System.EventHandler(this.ReviveButton_Click);
            // 
            // PersonViewCombinationSettingPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.ReviveButton);
            this.Controls.Add(this.UnitingCondition);
            this.Controls.Add(this.UnitingConditionLabel);
            this.Controls.Add(this.OrderLabel);
            this.Controls.Add(this.ViewName);
            this.Controls.Add(this.ViewNameLabel);
            this.Controls.Add(this.DisplayOrderLabel);
            this.Controls.Add(this.SelectViewCombinationLabel);
            this.Controls.Add(this.SelectCombinationListBox);
            this.Controls.Add(this.AddCopyViewButton);
            this.Controls.Add(this.TryButton);
            this.Controls.Add(this.DeleteViewButton);
            this.Controls.Add(this.ViewIndexUpButton);
            this.Controls.Add(this.ViewIndexDownButton);
            this.Controls.Add(this.PersonViewListBox);
            this.Controls.Add(this.PersonViewListLabel);
            this.Controls.Add(this.AddNewViewButton);
            this.DisplayName = "複数人物ビュー";
            this.Name = "PersonViewCombinationSettingPage";
            this.Size = new System.Drawing.Size(578, 302);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        /// <summary>
        /// Set to m_editingViewData by the constructor and the selection handler, so when nothing
        /// is selected it holds an empty new group rather than null.
        /// </summary>
        public PersonViewDataBase CurrentViewData { get; set; }

        /// <summary>
        /// Read only in the selection handler, where the try button is enabled only when this is
        /// true and a group is selected, so it needs to be set before SetViewDataSet selects the
        /// first item.
        /// </summary>
        public bool IsTryButtonEnable { get; set; }

        public ExcludePhotoManager ExcludePhotoManager { get; set; }
        /// <summary>
        /// Called on each selection change to find the displayed view for the chosen group; when it
        /// is null, m_editingView becomes null and the revive button stays disabled.
        /// </summary>
        public FindViewCallback FindViewCallback { get; set; }

        /// <summary>
        /// The shared model: this page subscribes to its CollectionChanged and changes it directly
        /// on add, move and delete.
        /// </summary>
        private ObservableCollection<PersonViewDataBase> m_viewDataSet;

        /// <summary>
        /// Swaps the observed collection and rebuilds the person-view list from it; the argument
        /// must be non-null because it is enumerated directly.
        /// </summary>
        public void SetViewDataSet(ObservableCollection<PersonViewDataBase> viewDataSet)
        {
            // 古い viewDataSet のアクションを管理しているイベントハンドラの解除
            this.DetachViewDataSetChangeEventHandler(m_viewDataSet);

            m_viewDataSet = viewDataSet;

            // 新しい viewDataSet のアクションを管理しているイベントハンドラの設定
            AttachViewDataSetChangeEventHandler(viewDataSet);

            // モデルを UI クラスにセット
            this.PersonViewListBox.Items.Clear();
            // Entries that are not PersonViewDataGroup, such as single-person face data, stay in
            // the collection but are left out of this list, so list indices and collection indices
            // can differ.
            foreach (PersonViewDataBase viewData in viewDataSet)
            {
                PersonViewDataGroup viewGroupData = viewData as PersonViewDataGroup;
                if (viewGroupData != null)
                {
                    this.PersonViewListBox.Items.Add(viewGroupData);
                }
            }

            // 人物ビューリストの先頭を選択
            if (this.PersonViewListBox.Items.Count > 0)
            {
                // Setting the index raises SelectedIndexChanged while m_updatingViewList is false,
                // so the first group's details, view lookup and try and revive buttons are
                // refreshed through that handler.
                this.PersonViewListBox.SelectedIndex = 0;
            }

            // 人物ビュー数をチェックし、追加・更新ボタンの許可状態をおく
            UpdateAddUpdButtonEnabled();

            // 上下移動ボタンの許可状態をおく
            UpdateViewMoveButtonEnabled();
        }

        /// <summary>
        /// The group that the labels and dialogs work on; once the selection handler has run it is
        /// never null.
        /// </summary>
        private PersonViewDataGroup m_editingViewData;
        /// <summary>
        /// While true, PersonViewListBox_SelectedIndexChanged does nothing, so removing,
        /// reinserting or reselecting items does not reload the details midway.
        /// </summary>
        private bool m_updatingViewList = false;
        //入力フィールドを更新中
        private bool m_settingViewDataToControl = false;
        //子オブジェクトをセット中
        private bool m_settingChildViewCheckState = false;

        /// <summary>
        /// The displayed view found for the selected group; the revive button reads and writes the
        /// exclusion list kept for it.
        /// </summary>
        private GridView3DContents m_editingView;

        /// <summary>
        /// 人物ビューの選択が変更されたときの動作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void PersonViewListBox_SelectedIndexChanged(Object sender, EventArgs e)
        {
            if (m_updatingViewList == false)
            {
                PersonViewDataGroup viewData = this.PersonViewListBox.SelectedItem as PersonViewDataGroup;
                m_editingViewData = viewData;
                // A missing selection, or an item that is not a group, becomes an empty group so
                // later calls never receive null.
                if (viewData == null)
                {
                    m_editingViewData = new PersonViewDataGroup();
                }

                // For example, with IsTryButtonEnable true but SelectedIndex -1 the try button is
                // disabled.
                if (IsTryButtonEnable == true
                        && 0 <= PersonViewListBox.SelectedIndex
                        && PersonViewListBox.SelectedIndex < PersonViewListBox.Items.Count)
                {
                    TryButton.Enabled = true;
                }
                else
                {
                    TryButton.Enabled = false;
                }

                // m_editingView must be assigned before the revive-button check that follows,
                // because that check reads it.
                if (this.FindViewCallback != null)
                {
                    m_editingView = this.FindViewCallback(
                        new FindViewCallbackArgs(FindViewType.PersonView, m_editingViewData));
                }
                else
                {
                    m_editingView = null;
                }
                //非表示解除ボタンの状態を更新
                UpdateReviveButtonEnabled();

                this.CurrentViewData = m_editingViewData;

                // 新しい選択された人物ビューにあるデータをUIの各コントロールにセット
                SetDataFromPersonViewDataGroup(m_editingViewData);

                // 人物ビュー数をチェックし、追加・更新ボタンの許可状態をおく
                UpdateAddUpdButtonEnabled();

                // 上下移動ボタンの許可状態をおく
                UpdateViewMoveButtonEnabled();
            }
	      }


        /// <summary>
        /// Backing delegate for TrySetting; the explicit accessors only combine into it and remove
        /// from it.
        /// </summary>
        private EventHandler m_TrySetting;
        /// <summary>
        /// 試行ボタンが押されたイベント
        /// </summary>
        public event System.EventHandler TrySetting
        {
            add
            {
                this.m_TrySetting += value;
            }
            remove
            {
                this.m_TrySetting -= value;
            }
        }
        /// <summary>
        /// Backing delegate for ExcludePhotoListChanged, handled the same way as m_TrySetting.
        /// </summary>
        private EventHandler m_ExcludePhotoListChanged;
        /// <summary>
        /// 除外リストを変更したときのイベント
        /// </summary>
        public event System.EventHandler ExcludePhotoListChanged
        {
            add
            {
                this.m_ExcludePhotoListChanged += value;
            }
            remove
            {
                this.m_ExcludePhotoListChanged -= value;
            }
        }

        protected void OnTrySetting(EventArgs e)
        {
            // Copying the delegate to a local before the null check means an unsubscribe between
            // check and call cannot leave a null to invoke.
            EventHandler handler = this.m_TrySetting;
            if (handler != null)
            {
                handler(this, e);
            }
        }
        protected void OnExcludePhotoListChanged(EventArgs e)
        {
            // Same local-copy pattern; raised after the revive dialog changes an exclusion list.
            EventHandler handler = this.m_ExcludePhotoListChanged;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// モデルの変更を受け入れるよういベントハンドラを設定
        /// </summary>
        /// <param name="viewDataSet"></param>
        private void AttachViewDataSetChangeEventHandler(ObservableCollection<PersonViewDataBase> viewDataSet)
        {
            if (viewDataSet != null)
            {
                viewDataSet.CollectionChanged += new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ViewDataSet_CollectionChanged);
            }
        }

        /// <summary>
        /// モデルの変更を辞めるようベントハンドラを解除
        /// </summary>
        /// <param name="viewDataSet"></param>
        private void DetachViewDataSetChangeEventHandler(ObservableCollection<PersonViewDataBase> viewDataSet)
        {
            if (viewDataSet != null)
            {
                // A newly created delegate still removes the earlier subscription because delegate
                // removal matches on target and method, not on instance.
                viewDataSet.CollectionChanged -= new System.Collections.Specialized.NotifyCollectionChangedEventHandler(ViewDataSet_CollectionChanged);
            }
        }

        /// <summary>
        /// モデルの変更を受けて UI クラスが変更するイベントハンドラ
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewDataSet_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // 人物ビューの順番リスト(リストボックス)の順番を配列と同じくする
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Move)
            {
                // On Move the membership list is rebuilt from the whole collection so its order
                // follows the new collection order, keeping only entries in the current group's
                // ViewSet.
                this.SelectCombinationListBox.BeginUpdate();
                this.SelectCombinationListBox.Items.Clear();
                foreach (PersonViewDataBase viewData in m_viewDataSet)
                {
                    if (this.m_editingViewData.ViewSet.Contains (viewData) == true)
                    {
                        this.SelectCombinationListBox.Items.Add(viewData);
                    }
                }
                this.SelectCombinationListBox.EndUpdate();
            }

            // 削除した viewData を 人物ビューのリストボックスからも削除
            if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Remove)
            {
                // On Remove, removed face data leaves the membership list and a removed group
                // leaves the person-view list; DeleteViewButton_Click relies on this, as it only
                // removes from the collection.
                foreach (PersonViewDataBase viewData in e.OldItems)
                {
                    PersonViewFaceData personViewFaceData = viewData as PersonViewFaceData;
                    if (personViewFaceData != null)
                    {
                        this.SelectCombinationListBox.Items.Remove(personViewFaceData);
                    }

                    if (this.PersonViewListBox.Items.Contains(viewData))
                    {
                        this.PersonViewListBox.Items.Remove(viewData);
                    }
                }
            }
            // Runs for every action, including Add from the add button, so the add button follows
            // the number of face views.
            UpdateAddUpdButtonEnabled();
        }

        /// <summary>
        /// 追加補クリックしたときのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddNewViewButton_Click(Object sender, EventArgs e)
        {
            // At the limit IsViewCountMaximum has already shown a message, and nothing else
            // happens.
            if (IsViewCountMaximum() == false)
            {
                //追加する複数人物ビューの初期値を作成
                PersonViewDataGroup newViewData = new PersonViewDataGroup();
                // New groups start with newest-first order and all-members combining, which
                // SetDataFromPersonViewDataGroup shows as NewPhotoOrder and ContainedAllMembers.
                newViewData.IsDateOrderAscending = false;
                newViewData.IsAndOperation = true;
                PersonViewCombinationSettingWindow personViewCombinationSettingWindow = new PersonViewCombinationSettingWindow(m_viewDataSet, newViewData);
                personViewCombinationSettingWindow.Owner = this.ParentForm;
                // The dialog receives the collection and the new group, and the group is added
                // only on OK, so cancelling leaves the collection unchanged.
                if (personViewCombinationSettingWindow.ShowDialog() == DialogResult.OK)
                {
                    m_editingViewData = newViewData;
                    // Adding to the collection first raises CollectionChanged, where this page's
                    // handler only refreshes buttons for Add; the list item is added here, and
                    // selecting it runs the selection handler to load the details.
                    m_viewDataSet.Add(newViewData);
                    this.PersonViewListBox.Items.Add(m_editingViewData);
                    this.PersonViewListBox.SelectedItem = m_editingViewData;
                    //追加の有効無効
                    UpdateAddUpdButtonEnabled();
                }
            }
        }

        /// <summary>
        /// 更新ボタンクリックしたとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AddCopyViewButton_Click(Object sender, EventArgs e)
        {
            //選択されている人物ビューを編集
            PersonViewCombinationSettingWindow personViewCombinationSettingWindow = new PersonViewCombinationSettingWindow(m_viewDataSet, m_editingViewData);
            personViewCombinationSettingWindow.Owner = this.ParentForm;
            // The dialog works on m_editingViewData, the selected group; on cancel the list is
            // left untouched.
            if (personViewCombinationSettingWindow.ShowDialog () == DialogResult.OK)
            {
                //アイテムを更新しないと、リストの表示が更新されないので、
                int index = this.PersonViewListBox.Items.IndexOf(m_editingViewData);
                if (0 <= index && index < this.PersonViewListBox.Items.Count)
                {
                    // Removing and reinserting the same object makes the list box redraw its Name,
                    // and the flag keeps those steps from firing the selection handler. Example:
                    // editing the third of four groups removes index 2, reinserts at 2 and selects
                    // 2 again.
                    m_updatingViewList = true;
                    this.PersonViewListBox.BeginUpdate();
                    this.PersonViewListBox.Items.RemoveAt(index);
                    this.PersonViewListBox.Items.Insert(index, m_editingViewData);
                    this.PersonViewListBox.EndUpdate();
                    this.PersonViewListBox.SelectedIndex = index;
                    m_updatingViewList = false;
                }
                this.PersonViewListBox.SelectedItem = m_editingViewData;
                // With the handler muted above, this explicit call reloads the edited group's
                // labels, membership list and buttons once.
                PersonViewListBox_SelectedIndexChanged(this, System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// 作成日順ラジオボタンの値が変化したとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DisplayOrderOldRadioButton_CheckedChanged(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 全員含むラジオボタンの値が変化したとき
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ContainsAllRadioButton_CheckedChanged(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// ↑ボタンクリックしたときのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewIndexDownButton_Click(object sender, EventArgs e)
        {
            // Moves the selected group one place toward the top of the list, the button showing ↑.
            int currentIndex = PersonViewListBox.SelectedIndex;
            // Index 0 cannot move up, and -1 means nothing is selected.
            if (0 < currentIndex && currentIndex < this.PersonViewListBox.Items.Count)
            {
                PersonViewDataGroup viewData1 = this.PersonViewListBox.SelectedItem as PersonViewDataGroup;
                PersonViewDataGroup viewData2 = this.PersonViewListBox.Items[currentIndex - 1] as PersonViewDataGroup;
                int index1, index2;
                // Collection indices are looked up because face entries in the collection are
                // absent from the list. Example: collection [F1, G1, F2, G2], list [G1, G2], G2
                // selected at list index 1: index1 = 3, index2 = 1, and Move(3, 1) gives [F1, G2,
                // G1, F2] while the list becomes [G2, G1].
                index1 = m_viewDataSet.IndexOf(viewData1);
                index2 = m_viewDataSet.IndexOf(viewData2);
                // Move raises CollectionChanged with the Move action, which rebuilds the
                // membership list in the new order; the flag is set afterwards and covers only the
                // list box steps.
                m_viewDataSet.Move(index1, index2);
                m_updatingViewList = true;
                this.PersonViewListBox.BeginUpdate();
                this.PersonViewListBox.Items.RemoveAt(currentIndex);
                this.PersonViewListBox.Items.Insert(currentIndex - 1, viewData1);
                // Reselecting the same object under the flag keeps the loaded details, which still
                // belong to that group.
                this.PersonViewListBox.SelectedItem = viewData1;
                this.PersonViewListBox.EndUpdate();
                m_updatingViewList = false;
            }
            //人物ビューを選択していない場合のボタン使用の無効
            UpdateViewMoveButtonEnabled();
		      }

        /// <summary>
        /// ↓ボタンクリックしたときのイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ViewIndexUpButton_Click(object sender, EventArgs e)
        {
            // Moves the selected group one place toward the bottom of the list, the button showing
            // ↓.
            int currentIndex = PersonViewListBox.SelectedIndex;
            // The last item cannot move down, and -1 means nothing is selected.
            if (0 <= currentIndex && currentIndex < PersonViewListBox.Items.Count - 1)
            {
                PersonViewDataGroup viewData1 = this.PersonViewListBox.SelectedItem as PersonViewDataGroup;
                PersonViewDataGroup viewData2 = this.PersonViewListBox.Items[currentIndex + 1] as PersonViewDataGroup;
                int index1, index2;
                // Example: collection [G1, F1, G2], list [G1, G2], G1 selected at list index 0:
                // index1 = 0, index2 = 2, and Move(0, 2) gives [F1, G2, G1] while the list becomes
                // [G2, G1].
                index1 = m_viewDataSet.IndexOf(viewData1);
                index2 = m_viewDataSet.IndexOf(viewData2);
                m_viewDataSet.Move(index1, index2);
                m_updatingViewList = true;
                this.PersonViewListBox.BeginUpdate();
                this.PersonViewListBox.Items.RemoveAt(currentIndex);
                this.PersonViewListBox.Items.Insert(currentIndex + 1, viewData1);
                this.PersonViewListBox.SelectedItem = viewData1;
                this.PersonViewListBox.EndUpdate();
                m_updatingViewList = false;
            }
            //人物ビューを選択していない場合のボタン使用の無効
            UpdateViewMoveButtonEnabled();
        }

        /// <summary>
        /// 非表示解除クリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ReviveButton_Click(object sender, EventArgs e)
        {
            // The button is enabled only when m_editingView and ExcludePhotoManager are non-null,
            // as UpdateReviveButtonEnabled checks, and this handler relies on that.
            List<PhotoInfo.PhotoInfoID> photoInfoIdList = 
                this.ExcludePhotoManager.GetExcludePhotoList(this.m_editingView);
            DeletedPhotoReviveWindow window = new DeletedPhotoReviveWindow(photoInfoIdList);
            window.Owner = this.ParentForm;
            if (window.ShowDialog () == DialogResult.OK)
            {
                // The same list instance given to the dialog is stored back for the view, then the
                // button state is rechecked and ExcludePhotoListChanged is raised.
                this.ExcludePhotoManager.SetExcludePhotoList(
                    this.m_editingView, photoInfoIdList);
                UpdateReviveButtonEnabled();
                this.OnExcludePhotoListChanged(EventArgs.Empty);
            }
            photoInfoIdList.Clear();
        }

        /// <summary>
        /// 削除ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteViewButton_Click(object sender, EventArgs e)
        {
            // Only the collection is changed here; the list entry disappears through the Remove
            // branch of ViewDataSet_CollectionChanged, so the button updates below read the
            // selection after that removal.
            int currentIndex = this.PersonViewListBox.SelectedIndex;
            if (0 <= currentIndex && currentIndex < this.PersonViewListBox.Items.Count)
            {
                PersonViewDataGroup viewGroupData = this.PersonViewListBox.SelectedItem as PersonViewDataGroup;
                m_viewDataSet.Remove(viewGroupData);
            }
            //追加、更新可能数のチェック
            UpdateAddUpdButtonEnabled();

            //人物ビューを選択していない場合のボタン使用の無効
            UpdateViewMoveButtonEnabled();
        }

        /// <summary>
        /// 試験適用ボタンクリック
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TryButton_Click(object sender, EventArgs e)
        {
            // TrySetting carries no data; CurrentViewData holds the selected group at this point.
            OnTrySetting(EventArgs.Empty);
        }

        /// <summary>
        /// 各コントロールにデータを設定
        /// </summary>
        /// <param name="viewData"></param>
        private void SetDataFromPersonViewDataGroup(PersonViewDataGroup viewData)
        {
            // Fills the labels from viewData and rebuilds the membership list; viewData must be
            // non-null.
            this.ViewName.Text = viewData.Name;
            // Example: the add defaults, IsDateOrderAscending false and IsAndOperation true, show
            // the NewPhotoOrder and ContainedAllMembers resources.
            if (viewData.IsDateOrderAscending == true)
            {
                this.OrderLabel.Text = PhotoServiceResources.GetStringResource("OldPhotoOrder");
            }
            else
            {
                this.OrderLabel.Text = PhotoServiceResources.GetStringResource("NewPhotoOrder");
            }
            if (viewData.IsAndOperation == true)
            {
                this.UnitingCondition.Text = PhotoServiceResources.GetStringResource("ContainedAllMembers");
            }
            else
            {
                this.UnitingCondition.Text = PhotoServiceResources.GetStringResource("ContainedSomeone");
            }

            this.SelectCombinationListBox.BeginUpdate();
            this.SelectCombinationListBox.Items.Clear();
            // When m_viewDataSet is null, as in the constructor, the membership list stays empty;
            // otherwise entries appear in collection order, not ViewSet order.
            ObservableCollection<PersonViewDataBase> viewDataSet = m_viewDataSet;
            if (viewDataSet != null)
            {
                foreach (PersonViewDataBase viewDataOfThis in viewDataSet)
                {
                    if (viewData.ViewSet.Contains(viewDataOfThis) == true)
                    {
                        this.SelectCombinationListBox.Items.Add(viewDataOfThis);
                    }
                }
            }
            this.SelectCombinationListBox.EndUpdate();
        }

        /// <summary>
        /// 人物ビューを選択していない場合のボタン使用の無効
        /// </summary>
        private void UpdateViewMoveButtonEnabled()
        {
            // Example with three items: index 0 enables delete and ViewIndexUpButton (↓) but not
            // ViewIndexDownButton (↑), index 2 the reverse, index 1 both, and -1 disables all
            // three.
            int currentIndex = this.PersonViewListBox.SelectedIndex;
            if (0 <= currentIndex && currentIndex < PersonViewListBox.Items.Count)
            {
                DeleteViewButton.Enabled = true;
                //人物ビューが先頭件ではない場合
                if (0 < currentIndex)
                {
                    this.ViewIndexDownButton.Enabled = true;
                }
                else
                {
                    this.ViewIndexDownButton.Enabled = false;
                }

                if (currentIndex < PersonViewListBox.Items.Count - 1)
                {
                    this.ViewIndexUpButton.Enabled = true;
                }
                else
                {
                    this.ViewIndexUpButton.Enabled = false;
                }
            }
            else
            {
                this.ViewIndexDownButton.Enabled = false;
                this.ViewIndexUpButton.Enabled = false;
                this.DeleteViewButton.Enabled = false;
            }
        }

        /// <summary>
        /// 非表示解除ボタン許可･不許可
        /// </summary>
        private void UpdateReviveButtonEnabled()
        {
            GridView3DContents view = this.m_editingView;
            // The object cast makes this a reference test, bypassing any == operator the view type
            // might define.
            if ((object)view == null)
            {
                this.ReviveButton.Enabled = false;
            }
            else if (this.ExcludePhotoManager == null)
            {
                this.ReviveButton.Enabled = false;
            }
            else
            {
                // Enabled only with a selected group and at least one excluded photo for its view.
                List<PhotoInfo.PhotoInfoID> photoInfoIdList =
                    this.ExcludePhotoManager.GetExcludePhotoList(view);
                if (0 <= PersonViewListBox.SelectedIndex
                    && PersonViewListBox.SelectedIndex < PersonViewListBox.Items.Count
                    && photoInfoIdList.Count > 0)
                {
                    this.ReviveButton.Enabled = true;
                }
                else
                {
                    this.ReviveButton.Enabled = false;
                }
                photoInfoIdList.Clear();
            }
        }

        /// <summary>
        /// 複数人物ビューが設定できる数を超えている場合
        /// </summary>
        /// <returns></returns>
        private bool IsViewCountMaximum()
        {
            // Counts every entry, face data included, not just groups. Example: with a maximum of
            // 10 and 10 entries the message is shown and true is returned, blocking the add.
            PhotoSettings settings = new PhotoSettings();
            if (settings.MaximumCountOfPersonView <= m_viewDataSet.Count)
            {
                using (PhotoServiceResources res = new PhotoServiceResources())
                {
                    // The message resource is formatted with the maximum as its argument, using
                    // the current UI culture.
                    MessageBox.Show(
                        String.Format(
                            CultureInfo.CurrentUICulture,
                            PhotoServiceResources.GetStringResource("PersonViewCountIsMaximumMessage"),
                            settings.MaximumCountOfPersonView),
                        PhotoServiceResources.GetStringResource("ApplicationName")
                    );
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 「追加,更新」ボタンの許可状態をおく
        /// </summary>
        private void UpdateAddUpdButtonEnabled()
        {
            // Add needs at least two PersonViewFaceData entries, and the loop stops at the second.
            // Example: one face entry and three groups leave add disabled.
            int userViewCount = 0;
            if (m_viewDataSet != null)
            {
                foreach (PersonViewDataBase viewData in m_viewDataSet)
                {
                    if (viewData is PersonViewFaceData)
                    {
                        userViewCount++;
                        if (userViewCount >= 2) break;
                    }
                }

                if (userViewCount > 1)
                {
                    this.AddNewViewButton.Enabled = true;
                }
                else
                {
                    this.AddNewViewButton.Enabled = false;
                }
            }
            else
            {
                this.AddNewViewButton.Enabled = false;
            }

            //選択されている人物ビューを更新するボタン
            if (PersonViewListBox.Items.Count > 0
                && 0 <= PersonViewListBox.SelectedIndex
                && PersonViewListBox.SelectedIndex < PersonViewListBox.Items.Count)
            {
                this.AddCopyViewButton.Enabled = true;
            }
            else
            {
                this.AddCopyViewButton.Enabled = false;
            }
        }

        /// <summary>
        /// 複数人物ビュー専用設定ページで使用するリソースをすべてクリアする
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // When disposing, the components container is released and base.Dispose runs in
            // finally even if that throws; otherwise only base.Dispose runs.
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
    }
}
