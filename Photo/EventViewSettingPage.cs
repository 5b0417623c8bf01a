/*
 * A settings page control edits one EventViewSettings object: photo display order through a radio
 * pair, and sheet and thumbnail distribution through two track bars, all bound through a single
 * BindingSource. The track bars take their minimum, maximum and step sizes from that same object,
 * so this page holds no range constants of its own. The public constructor runs
 * InitializeComponent, then Initialize, which may disable the trial button, then attaches the
 * settings object. The trial button only raises TrySetting for subscribers to act on, and the
 * put-back button writes default values into the shared settings object. Dispose releases the
 * designer container before the base cleanup.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// イベントビュー設定ページコントロールクラス
    /// </summary>
    public class EventViewSettingPage: SettingControlBase
    {
        #region フィールド変数

        #endregion

        #region デザイナ用

        /// <summary>
        /// 表示順ラベル
        /// </summary>
        private Label DisplayOrderLabel;

        /// <summary>
        /// シート分布ラベル
        /// </summary>
        private Label SheetDistributionLabel;

        /// <summary>
        /// サムネイル分布ラベル
        /// </summary>
        private Label ThumbnailDistributionLabel;
        
        /// <summary>
        /// 新しい写真から
        /// </summary>
        private StateImageRadioButton StartNewPhotoRadioButton;

        /// <summary>
        /// 古い写真から
        /// </summary>
        private StateImageRadioButton StartOldPhotoRadioButton;

        /// <summary>
        /// シート分布トラックバー
        /// </summary>
        private TrackBar SheetDistributionTrackBar;

        /// <summary>
        /// サムネイル分布トラックバー
        /// </summary>
        private TrackBar ThumbnailDistributionTrackBar;
        /// <summary>
        /// 粗１
        /// </summary>
        private System.Windows.Forms.Label SparseLabel1;

        /// <summary>
        /// 粗２
        /// </summary>
        private System.Windows.Forms.Label SparseLabel2;

        /// <summary>
        /// 密１
        /// </summary>
        private System.Windows.Forms.Label DenseLabel1;

        /// <summary>
        /// 密２
        /// </summary>
        private System.Windows.Forms.Label DenseLabel2;
        /// <summary>
        /// 試験適用ボタン
        /// </summary>
        private StateImageButton TryButton;
        /// <summary>
        /// 分布設定を初期値に戻すボタン
        /// </summary>
        private StateImageButton PutBackButton;

        /// <summary>
        /// Only StartOldPhotoRadioButton is bound, with Checked meaning ascending date order; the
        /// new-photo button follows by radio grouping.
        /// </summary>
        private System.Windows.Forms.BindingSource SettingDataBindingSource;
        /// <summary>
        /// コンポーネント
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 試験適用時発生イベント
        /// </summary>
        public event EventHandler TrySetting;

        #endregion

        /// <summary>
        /// Null when built through the parameterless constructor, so the put-back handler must not
        /// run on such an instance.
        /// </summary>
        private EventViewSettings m_eventViewSetting;

        #region コンストラクタ／デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eventViewSetting">イベントビュー設定</param>
        public EventViewSettingPage( EventViewSettings eventViewSetting )
        {
            // The flag becomes true only after every step has finished, and the finally block
            // reads it to decide whether to clean up.
            bool bIsSucceeded = false;
            // There is no catch, so any exception still reaches the caller after the finally block
            // has run.
            try {
                // Controls must exist before Initialize touches TryButton, so this call comes
                // first.
                InitializeComponent();

                // 初期化処理
                Initialize();

                // The same object is kept so the put-back button can write defaults into it and
                // the track bars follow through the binding.
                m_eventViewSetting = eventViewSetting;
                // Binding to the instance replaces the design-time type source, so the radio
                // button and track bars now read and write this settings object.
                SettingDataBindingSource.DataSource = eventViewSetting;

                // Setting the flag last means a throw from InitializeComponent, from Initialize or
                // from the DataSource assignment leaves it false.
                bIsSucceeded = true;

            } finally {
                if ( !bIsSucceeded ) {
                    // If any initialization step throws, the half-built control and its components
                    // are released here so the failed constructor leaves nothing undisposed.
                    base.Dispose( true );
                }
            }

            return;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        private EventViewSettingPage()
        {
            // This private path runs only InitializeComponent. Initialize is skipped and no
            // settings object is attached, so m_eventViewSetting stays null and the binding source
            // keeps the design-time type as its source.
            bool bIsSucceeded = false;
            try {
                InitializeComponent();

                bIsSucceeded = true;
            } finally {
                // This is the same rollback pattern as the public constructor, limited to failures
                // inside InitializeComponent.
                if ( !bIsSucceeded ) {
                    base.Dispose( true );
                }
            }

            return;
        }

        /// <summary>
        /// アンロード時の処理
        /// </summary>
        private void DisposeComponents()
        {
            // デザイナで生成されたオブジェクトが NULL でないならば
            if ( components != null ) {
                // オブジェクトを破棄します。
                components.Dispose();
            }

            return;
        }

        #endregion

        #region デザイナ

        /// <summary>
        /// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
        /// コード エディタで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.DisplayOrderLabel = new System.Windows.Forms.Label();
            this.SheetDistributionLabel = new System.Windows.Forms.Label();
            this.ThumbnailDistributionLabel = new System.Windows.Forms.Label();
            this.StartNewPhotoRadioButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageRadioButton();
            this.StartOldPhotoRadioButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageRadioButton();
            this.SettingDataBindingSource = new System.Windows.Forms.BindingSource( this.components );
            this.SheetDistributionTrackBar = new System.Windows.Forms.TrackBar();
            this.ThumbnailDistributionTrackBar = new System.Windows.Forms.TrackBar();
            this.SparseLabel1 = new System.Windows.Forms.Label();
            this.SparseLabel2 = new System.Windows.Forms.Label();
            this.DenseLabel1 = new System.Windows.Forms.Label();
            this.DenseLabel2 = new System.Windows.Forms.Label();
            this.TryButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
            this.PutBackButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
            ( (System.ComponentModel.ISupportInitialize)(this.SettingDataBindingSource) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)(this.SheetDistributionTrackBar) ).BeginInit();
            ( (System.ComponentModel.ISupportInitialize)(this.ThumbnailDistributionTrackBar) ).BeginInit();
            this.SuspendLayout();
            // 
            // DisplayOrderLabel
            // 
            this.DisplayOrderLabel.AutoSize = true;
            this.DisplayOrderLabel.Location = new System.Drawing.Point( 23, 17 );
            this.DisplayOrderLabel.Name = "DisplayOrderLabel";
            this.DisplayOrderLabel.Size = new System.Drawing.Size( 41, 12 );
            this.DisplayOrderLabel.TabIndex = 0;
            this.DisplayOrderLabel.Text = "表示順";
            // 
            // SheetDistributionLabel
            // 
            this.SheetDistributionLabel.AutoSize = true;
            this.SheetDistributionLabel.Location = new System.Drawing.Point( 23, 44 );
            this.SheetDistributionLabel.Name = "SheetDistributionLabel";
            this.SheetDistributionLabel.Size = new System.Drawing.Size( 57, 12 );
            this.SheetDistributionLabel.TabIndex = 1;
            this.SheetDistributionLabel.Text = "シート分布";
            // 
            // ThumbnailDistributionLabel
            // 
            this.ThumbnailDistributionLabel.AutoSize = true;
            this.ThumbnailDistributionLabel.Location = new System.Drawing.Point( 23, 73 );
            this.ThumbnailDistributionLabel.Name = "ThumbnailDistributionLabel";
            this.ThumbnailDistributionLabel.Size = new System.Drawing.Size( 78, 12 );
            this.ThumbnailDistributionLabel.TabIndex = 2;
            this.ThumbnailDistributionLabel.Text = "サムネイル分布";
            // 
            // StartNewPhotoRadioButton
            // 
            this.StartNewPhotoRadioButton.AutoSize = true;
            this.StartNewPhotoRadioButton.Checked = true;
            this.StartNewPhotoRadioButton.Location = new System.Drawing.Point( 117, 15 );
            this.StartNewPhotoRadioButton.Name = "StartNewPhotoRadioButton";
            this.StartNewPhotoRadioButton.Size = new System.Drawing.Size( 96, 16 );
            this.StartNewPhotoRadioButton.TabIndex = 3;
            this.StartNewPhotoRadioButton.TabStop = true;
            this.StartNewPhotoRadioButton.Text = "新しい写真から";
            this.StartNewPhotoRadioButton.UseVisualStyleBackColor = true;
            // 
            // StartOldPhotoRadioButton
            // 
            this.StartOldPhotoRadioButton.AutoSize = true;
            this.StartOldPhotoRadioButton.DataBindings.Add( new System.Windows.Forms.Binding( "Checked", this.SettingDataBindingSource, "IsDisplayOrderDateAscending", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged ) );
            this.StartOldPhotoRadioButton.Location = new System.Drawing.Point( 240, 15 );
            this.StartOldPhotoRadioButton.Name = "StartOldPhotoRadioButton";
            this.StartOldPhotoRadioButton.Size = new System.Drawing.Size( 87, 16 );
            this.StartOldPhotoRadioButton.TabIndex = 4;
            this.StartOldPhotoRadioButton.Text = "古い写真から";
            this.StartOldPhotoRadioButton.UseVisualStyleBackColor = true;
            // 
            // SettingDataBindingSource
            // 
            this.SettingDataBindingSource.DataSource = typeof( Com.Pelvitia.PC.MediaSurfing2.Photo.EventViewSettings );
            // 
            // SheetDistributionTrackBar
            // 
            this.SheetDistributionTrackBar.AutoSize = false;
            this.SheetDistributionTrackBar.DataBindings.Add( new System.Windows.Forms.Binding( "Minimum", this.SettingDataBindingSource, "SheetDistributionMinimumValue", true ) );
            this.SheetDistributionTrackBar.DataBindings.Add( new System.Windows.Forms.Binding( "Maximum", this.SettingDataBindingSource, "SheetDistributionMaxmumValue", true ) );
            this.SheetDistributionTrackBar.DataBindings.Add( new System.Windows.Forms.Binding( "SmallChange", this.SettingDataBindingSource, "SheetDistributionSmallChange", true ) );
            this.SheetDistributionTrackBar.DataBindings.Add( new System.Windows.Forms.Binding( "LargeChange", this.SettingDataBindingSource, "SheetDistributionLargeChange", true ) );
            this.SheetDistributionTrackBar.DataBindings.Add( new System.Windows.Forms.Binding( "Value", this.SettingDataBindingSource, "SheetDistributionValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged ) );
            this.SheetDistributionTrackBar.Location = new System.Drawing.Point( 138, 44 );
            this.SheetDistributionTrackBar.Name = "SheetDistributionTrackBar";
            this.SheetDistributionTrackBar.Size = new System.Drawing.Size( 166, 19 );
            this.SheetDistributionTrackBar.TabIndex = 5;
            this.SheetDistributionTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // ThumbnailDistributionTrackBar
            // 
            this.ThumbnailDistributionTrackBar.AutoSize = false;
            this.ThumbnailDistributionTrackBar.DataBindings.Add( new System.Windows.Forms.Binding( "Minimum", this.SettingDataBindingSource, "ThumbnailDistributionMinimumValue", true ) );
            this.ThumbnailDistributionTrackBar.DataBindings.Add( new System.Windows.Forms.Binding( "Maximum", this.SettingDataBindingSource, "ThumbnailDistributionMaxmumValue", true ) );
            this.ThumbnailDistributionTrackBar.DataBindings.Add( new System.Windows.Forms.Binding( "SmallChange", this.SettingDataBindingSource, "ThumbnailDistributionSmallChange", true ) );
            this.ThumbnailDistributionTrackBar.DataBindings.Add( new System.Windows.Forms.Binding( "LargeChange", this.SettingDataBindingSource, "ThumbnailDistributionLargeChange", true ) );
            this.ThumbnailDistributionTrackBar.DataBindings.Add( new System.Windows.Forms.Binding( "Value", this.SettingDataBindingSource, "ThumbnailDistributionValue", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged ) );
            this.ThumbnailDistributionTrackBar.Location = new System.Drawing.Point( 138, 69 );
            this.ThumbnailDistributionTrackBar.Name = "ThumbnailDistributionTrackBar";
            this.ThumbnailDistributionTrackBar.Size = new System.Drawing.Size( 166, 19 );
            this.ThumbnailDistributionTrackBar.TabIndex = 6;
            this.ThumbnailDistributionTrackBar.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // SparseLabel1
            // 
            this.SparseLabel1.AutoSize = true;
            this.SparseLabel1.Location = new System.Drawing.Point( 115, 44 );
            this.SparseLabel1.Name = "SparseLabel1";
            this.SparseLabel1.Size = new System.Drawing.Size( 17, 12 );
            this.SparseLabel1.TabIndex = 7;
            this.SparseLabel1.Text = "粗";
            // 
            // SparseLabel2
            // 
            this.SparseLabel2.AutoSize = true;
            this.SparseLabel2.Location = new System.Drawing.Point( 115, 73 );
            this.SparseLabel2.Name = "SparseLabel2";
            this.SparseLabel2.Size = new System.Drawing.Size( 17, 12 );
            this.SparseLabel2.TabIndex = 8;
            this.SparseLabel2.Text = "粗";
            // 
            // DenseLabel1
            // 
            this.DenseLabel1.AutoSize = true;
            this.DenseLabel1.Location = new System.Drawing.Point( 310, 44 );
            this.DenseLabel1.Name = "DenseLabel1";
            this.DenseLabel1.Size = new System.Drawing.Size( 17, 12 );
            this.DenseLabel1.TabIndex = 9;
            this.DenseLabel1.Text = "密";
            // 
            // DenseLabel2
            // 
            this.DenseLabel2.AutoSize = true;
            this.DenseLabel2.Location = new System.Drawing.Point( 310, 73 );
            this.DenseLabel2.Name = "DenseLabel2";
            this.DenseLabel2.Size = new System.Drawing.Size( 17, 12 );
            this.DenseLabel2.TabIndex = 10;
            this.DenseLabel2.Text = "密";
            // 
            // TryButton
            // 
            this.TryButton.Location = new System.Drawing.Point( 23, 121 );
            this.TryButton.Name = "TryButton";
            this.TryButton.Size = new System.Drawing.Size( 75, 23 );
            this.TryButton.TabIndex = 11;
            this.TryButton.Text = "試験適用";
            this.TryButton.UseVisualStyleBackColor = true;
            this.TryButton.Click += new System.EventHandler( this.TryButton_Click );
            // 
            // PutBackButton
            // 
            this.PutBackButton.Location = new System.Drawing.Point( 328, 121 );
            this.PutBackButton.Name = "PutBackButton";
            this.PutBackButton.Size = new System.Drawing.Size( 157, 23 );
            this.PutBackButton.TabIndex = 12;
            this.PutBackButton.Text = "分布設定を初期値に戻す";
            this.PutBackButton.UseVisualStyleBackColor = true;
            this.PutBackButton.Click += new System.EventHandler( this.PutBackButton_Click );
            // 
            // EventViewSettingPage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add( this.PutBackButton );
            this.Controls.Add( this.TryButton );
            this.Controls.Add( this.DenseLabel2 );
            this.Controls.Add( this.DenseLabel1 );
            this.Controls.Add( this.SparseLabel2 );
            this.Controls.Add( this.SparseLabel1 );
            this.Controls.Add( this.ThumbnailDistributionTrackBar );
            this.Controls.Add( this.SheetDistributionTrackBar );
            this.Controls.Add( this.StartOldPhotoRadioButton );
            this.Controls.Add( this.StartNewPhotoRadioButton );
            this.Controls.Add( this.ThumbnailDistributionLabel );
            this.Controls.Add( this.SheetDistributionLabel );
            this.Controls.Add( this.DisplayOrderLabel );
            this.DisplayName = "イベントビュー";
            this.Name = "EventViewSettingPage";
            this.Size = new System.Drawing.Size( 490, 156 );
            ( (System.ComponentModel.ISupportInitialize)(this.SettingDataBindingSource) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)(this.SheetDistributionTrackBar) ).EndInit();
            ( (System.ComponentModel.ISupportInitialize)(this.ThumbnailDistributionTrackBar) ).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();

        }

        #endregion

        #region イベント通知関数

        /// <summary>
        /// 試験適用ボタンクリック処理
        /// </summary>
        /// <param name="e"></param>
        protected void OnTrySetting( EventArgs e )
        {
            // A null check is needed because raising an event with no subscribers would throw.
            if ( TrySetting != null )
                TrySetting( this, e );
        }

        #endregion

        #region イベントハンドラ

        /// <summary>
        /// 試験適用ボタンクリック処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TryButton_Click( object sender, EventArgs e )
        {
            // OnTrySetting passes this page as the sender, so subscribers see the page rather than
            // TryButton. Only the EventArgs of the click are passed through.
            OnTrySetting( e );
        }
        /// <summary>
        /// 分布設定を初期値に戻すボタンクリック処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PutBackButton_Click( object sender, EventArgs e )
        {
            // Only the two distribution values are reset; the display order stays as the user left
            // it.
            m_eventViewSetting.SheetDistributionValue = m_eventViewSetting.DefaultSheetDistributionValue;
            // As with the sheet value above, the default comes from the settings object itself.
            // Resetting therefore restores whatever that object reports, not a value fixed in this
            // page.
            m_eventViewSetting.ThumbnailDistributionValue = m_eventViewSetting.DefaultThumbnailDistributionValue;
        }


        #endregion

        #region Dispose

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定してください。</param>
        protected override void Dispose( [MarshalAs( UnmanagedType.U1 )] bool disposing )
        {
            // Managed components are released only on explicit disposal, and base.Dispose runs
            // even if that release throws.
            if ( disposing ) {
                // The container built in InitializeComponent owns the BindingSource, because the
                // BindingSource was created with this.components. The child controls are in the
                // Controls collection and are released by the base Control disposal.
                try {
                    DisposeComponents();
                } finally {
                    // Running base.Dispose in finally keeps the control's own disposal going even
                    // when releasing the container throws.
                    base.Dispose( disposing );
                }
            } else {
                // On the finalizer path, other managed objects may already have been finalized, so
                // the container is left alone and only the base cleanup runs.
                base.Dispose( disposing );

                return;
            }

            return;
        }

        #endregion
        #region 'その他
        /// <summary>
        /// 初期化処理
        /// </summary>
        private void Initialize()
        {
            // イベントビュー以外の場合は試験適用ボタンを禁止する
            if ( !ServiceManager.Services.SelectedItem.GridView3DContentsSet.SelectedItem.GetType().Equals( typeof( EventViewContents ) ) ) {
                // The trial-apply button stays enabled only when the currently selected grid
                // contents are exactly EventViewContents; a subclass of that type also disables
                // it, because the type test is exact equality.
                TryButton.Enabled = false;
            }

            // Reaching this line means the whole chain from ServiceManager.Services down to the
            // selected contents resolved. A null at any link throws a NullReferenceException,
            // which makes the public constructor dispose the control and pass the exception on.
            return;
        }
       #endregion
    }
}
