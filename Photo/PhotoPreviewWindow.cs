/*
 * Shows one photo in a preview window, either fitted into the view area or at its pixel size with
 * scroll bars, and lets the user turn it in quarter steps, outline detected faces and save each
 * face as a JPEG crop. ChangeObject loads the file into m_originalBitmap, MakeRotateBitmap derives
 * the displayed m_bitmap from it using PhotoInfo.Roll, SetScrollBar sizes the scroll ranges and
 * the view, and ImageViewArea_Paint draws from m_bitmap and the scroll values. Turns come from the
 * two buttons, the arrow keys in fitted mode or a rotate gesture, and each writes the new Roll
 * into the shared photo object before raising RotationChanged. m_scrollValueChanging is shared
 * state that mutes per-value repaints while several scroll values are set together. A change of
 * the provider's SourceObject reloads the photo, and closing the window unhooks that handler and
 * releases both bitmaps.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    /// <summary>
    /// Derives from SubWindowBase, whose base types supply TitlePanel, IconImage and the gesture
    /// hooks overridden near the end of this class.
    /// </summary>
    public class PhotoPreviewWindow : SubWindowBase
    {
        /// <summary>
        /// Pixels moved per arrow key press in original-size mode; read only by
        /// ImageViewArea_KeyDown.
        /// </summary>
        private static readonly int s_scrollValue = 10;

        //フォルダ名称
        private static readonly string s_faceFolder = "顔写真";

        #region Members

        /// <summary>
        /// These three controls are public, so code outside the window can read or set the display
        /// mode and the outline check box directly; setting Checked raises the same CheckedChanged
        /// handlers as a click.
        /// </summary>
        public RadioButton AdjustWindowRadioButton;
        public RadioButton OriginalSizeRadioButton;
        public CheckBox ViewFrameCheckBox;
        /// <summary>
        /// Only a layout placeholder: InitializeMyMembers copies its location and size to
        /// m_imageViewArea and hides it, and nothing is drawn into it.
        /// </summary>
        private PictureBox FacePictureBox;
        /// <summary>
        /// Left steps Roll down and Right steps it up; the same click handlers also serve the arrow
        /// keys in fitted mode and the rotate gesture.
        /// </summary>
        private Button LeftButton;
        private Button RightButton;
        private Button CancelButton;
        /// <summary>
        /// Each scroll bar value is the pixel offset of the image at original size; the paint
        /// handler subtracts it from the drawing origin.
        /// </summary>
        private HScrollBar HScrollBar;
        private VScrollBar VScrollBar;
        private Panel DummyPanel;
        /// <summary>
        /// Enabled only for photos with faces and, once the outline check box has been toggled,
        /// only while outlines are shown.
        /// </summary>
        private Button SaveFaceButton;
        /// <summary>
        /// Raises EditButtonClicked; the public constructor hides it for good when the photo cannot
        /// be edited.
        /// </summary>
        private Button EditButton;
        private Container components;

        /// <summary>
        /// The photo being shown; PhotoInfo.Roll is written in place on every turn, so the change
        /// is visible to everyone holding this object, including the provider.
        /// </summary>
        private PhotoObject m_photoObject;
        /// <summary>
        /// Unrotated copy of the photo file and the source for every display bitmap and every face
        /// crop. Null while no readable file is loaded, which makes the turn buttons and the mode
        /// handlers do nothing.
        /// </summary>
        private Bitmap m_originalBitmap;
        /// <summary>
        /// Display bitmap: m_originalBitmap turned by Roll, rebuilt on every turn. When it is null
        /// the paint handler shows the missing-file message instead of an image.
        /// </summary>
        private Bitmap m_bitmap;
        /// <summary>
        /// Custom control that takes the place of FacePictureBox; all image and outline painting,
        /// dragging and arrow-key scrolling happen on it.
        /// </summary>
        private DoubleBufferedControl m_imageViewArea;
        /// <summary>
        /// True from a left-button press in original-size mode until the left button is released.
        /// </summary>
        private bool m_movingImage;
        /// <summary>
        /// Guard set around batches of scroll-value assignments; while it is true,
        /// ScrollBar_ValueChanged does not repaint.
        /// </summary>
        private bool m_scrollValueChanging;
        /// <summary>
        /// Last mouse position during a drag, kept in screen coordinates so it can be compared with
        /// later MouseMove positions.
        /// </summary>
        private Point m_imageMousePos;

        private bool m_saveFaceButtonEnabled;

        /// <summary>
        /// Source of the photo; the public constructor subscribes to its PropertyChanged and
        /// OnFormClosed unsubscribes.
        /// </summary>
        private PropertyWindowContentsProvider m_provider;

        /// <summary>呼び出し元がRotationChangedイベント中か</summary>
        private bool m_rotationChangedInvoking;

        /// <summary>(true:user return / false:system call) </summary>
        private bool m_closedByUser;

        // ジェスチャの制御用
        private ulong m_dwArguments = 0;
        /// <summary>
        /// Angle in degrees at which the last quarter turn fired during the current rotate gesture;
        /// cleared when a gesture begins or ends.
        /// </summary>
        private double m_lastAngleDegrees = 0;

        private int m_zoomCount;

        private ValueType m_baseSize;

        #endregion Members

        #region Constructor

        /// <summary>Initializes Preview</summary>
        /// <param name="provider">Property Window contents provider</param>
        public PhotoPreviewWindow(PropertyWindowContentsProvider provider)
        {
            // If any step throws, the partly built window is disposed and the exception rethrown,
            // so no half-initialized window reaches the caller.
            try // Fix FxCop Violation - CA2000:DisposeObjectsBeforeLosingScope
            {
                InitializeComponent();
                // InitializeMyMembers reads FacePictureBox's bounds, so it must follow
                // InitializeComponent, and both must precede ChangeObject, which touches the
                // buttons and the view.
                InitializeMyMembers();

                // provider must not be null, and its SourceObject must be a PhotoObject or null;
                // any other type makes the cast below throw, and the catch disposes the window.
                m_provider = provider;
                // The handler stays attached until OnFormClosed removes it, so every later
                // SourceObject change reloads this window.
                m_provider.PropertyChanged += Provider_PropertyChanged;

                // 写真情報とボタンの初期化
                ChangeObject((PhotoObject)provider.SourceObject, true);
                // Edit stays visible only when the selection service allows editing this photo;
                // the check runs after ChangeObject so m_photoObject is already set. Hiding is
                // separate from the Enabled state ChangeObject sets, and nothing later makes the
                // button visible again.
                if (ServiceManager.Services.SelectedItem.CanEdit(m_photoObject))
                {
                    return;
                }
                else
                {
                    EditButton.Visible = false;
                    return;
                }
            }
            catch
            {
                base.Dispose(true);
                throw;
            } // End of catch
        }

        #endregion Constructor



        /// <summary>
        /// Parameterless constructor that builds the controls without a provider or photo; being
        /// private, it can only be used from inside this class.
        /// </summary>
        private PhotoPreviewWindow()
        {
            try // Fix FxCop Violation - CA2000:DisposeObjectsBeforeLosingScope
            {
                InitializeComponent();
                InitializeMyMembers();
            }
            catch
            {
                base.Dispose(true);
                throw;
            } // End of catch
        }



        /// <summary>表示中の写真オブジェクトを取得</summary>
        public PhotoObject Object
        {
            get { return m_photoObject; }
        }

        /// <summary>(true:user return / false:system call) </summary>
        public bool ClosedByUser
        {
            // The U1 marshalling attributes make the bool one byte wide when the accessor is
            // called through interop.
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_closedByUser; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_closedByUser = value; }
        }

        /// <summary>写真オブジェクトを変更</summary>
        /// <param name="object">写真オブジェクト</param>
        /// <param name="initFlag">初期化フラグ</param>
        public void ChangeObject(PhotoObject @object, [MarshalAs(UnmanagedType.U1)] bool initFlag)
        {
            // Stored before the checks so that the file test and the later Roll and face reads use
            // the new object; on the error path it is cleared by the recursive call and then put
            // back.
            m_photoObject = @object;
            // With no photo, an empty path or a missing file, both bitmaps are released and the
            // controls are disabled; the paint handler then shows the "file not exist" message.
            if ((@object != null) && (string.IsNullOrEmpty(@object.PhotoInfo.Path) == false) && File.Exists(m_photoObject.PhotoInfo.Path))
            {
                try
                {
                    // new Bitmap throws ArgumentException for a file GDI+ cannot decode; only that
                    // type is caught below, so other exception types propagate to the caller.
                    using (Bitmap originalBitmap = new Bitmap(m_photoObject.PhotoInfo.Path))
                    {
                        // Copy the loaded image so the file handle opened by the using block is
                        // released at its end; the window then never keeps the photo file locked.
                        if (m_originalBitmap != null)
                        {
                            m_originalBitmap.Dispose();
                        }
                        m_originalBitmap = new Bitmap(originalBitmap);
                    }
                }
                // 壊れたファイルを読み込めないため
                catch (ArgumentException)
                {
                    // Recursing with null takes the else branch, which releases both bitmaps and
                    // disables every control; the real object is then put back so Object still
                    // reports the unreadable photo. initFlag is passed on, but that branch does
                    // not read it.
                    ChangeObject(null, initFlag);
                    m_photoObject = @object;
                    return;
                }

                // If the ArgumentException above was caught, both bitmaps were released and the
                // method returned, so the rotation is built only from the newly loaded image.
                MakeRotateBitmap();
                // MakeRotateBitmap must run first because SetScrollBar sizes the ranges from
                // m_bitmap. With initFlag true both scroll values go back to 0; with false the old
                // position is clamped into the new range.
                SetScrollBar(initFlag);
                // Re-enables controls that an earlier missing or unreadable file may have
                // disabled.
                LeftButton.Enabled = true;
                RightButton.Enabled = true;
                AdjustWindowRadioButton.Enabled = true;
                OriginalSizeRadioButton.Enabled = true;
                EditButton.Enabled = true;

                // Face outlines and face saving are enabled only when at least one face was
                // detected. m_saveFaceButtonEnabled remembers this so the check box can toggle the
                // button later.
                if (m_photoObject.PhotoInfo.PhotoFaceInfoList.Count <= 0)
                {
                    ViewFrameCheckBox.Enabled = false;
                    SaveFaceButton.Enabled = false;
                    m_saveFaceButtonEnabled = false;
                }
                else
                {
                    ViewFrameCheckBox.Enabled = true;
                    SaveFaceButton.Enabled = true;
                    m_saveFaceButtonEnabled = true;
                }
            }
            else
            {
                if (m_originalBitmap != null)
                {
                    m_originalBitmap.Dispose();
                    m_originalBitmap = null;
                }
                if (m_bitmap != null)
                {
                    m_bitmap.Dispose();
                    m_bitmap = null;
                }

                // Controls are only disabled here, so their Checked states carry over unchanged to
                // the next photo that loads.
                LeftButton.Enabled = false;
                RightButton.Enabled = false;
                AdjustWindowRadioButton.Enabled = false;
                OriginalSizeRadioButton.Enabled = false;
                EditButton.Enabled = false;
                ViewFrameCheckBox.Enabled = false;
                SaveFaceButton.Enabled = false;
            }

            // Refresh repaints at once rather than on the next paint cycle, so the new image or
            // the message is on screen before ChangeObject returns.
            m_imageViewArea.Refresh();
        }


        #region Events

        /// <summary>写真の上下左右の回転が変更された時に発生</summary>
        public event EventHandler RotationChanged;

        /// <summary>
        /// Raised from EditButton_Click through OnEditButtonClicked; the window itself performs no
        /// editing.
        /// </summary>
        public event EventHandler EditButtonClicked;

        #endregion Events

        #region Implementation

        /// <summary>
        /// Called only from Dispose when disposing is true.
        /// </summary>
        private void components_Dispose()
        {
            if (components != null)
            {
                components.Dispose();
            }
        }

        #region Overrides

        /// <summary>
        /// ウィンドウが閉じられた時の処理。
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Unhooking drops the provider's reference to this window, so a later SourceObject
            // change no longer reloads into a closed window.
            m_provider.PropertyChanged -= Provider_PropertyChanged;

            // The bitmaps are released when the window closes, not in Dispose.
            if (m_originalBitmap != null)
            {
                m_originalBitmap.Dispose();
            }
            if (m_bitmap != null)
            {
                m_bitmap.Dispose();
            }

            base.OnFormClosed(e);
        }

        /// <summary>
        /// ウィンドウのサイズ変更時の処理。
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected override void OnSizeChanged(EventArgs e)
        {
            // The base call runs first so the anchored view already has its new size when the
            // scroll ranges are recomputed. This override can run while InitializeComponent sets
            // ClientSize, before m_imageViewArea exists, hence the null checks.
            base.OnSizeChanged(e);
            if (m_bitmap != null)
            {
                SetScrollBar(false);
            }
            DoubleBufferedControl imageViewArea = m_imageViewArea;
            if (imageViewArea != null)
            {
                imageViewArea.Refresh();
            }
        }

        /// <summary>
        /// 写真の回転変更時の処理。
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected virtual void OnRotationChanged(EventArgs e)
        {
            // Set while handlers run so that UpdateObjectRotation, if called back from a handler,
            // does not rebuild the bitmap twice.
            m_rotationChangedInvoking = true;
            // Copying the delegate to a local keeps the null check and the call on the same
            // invocation list even if a handler is removed in between.
            EventHandler handler = RotationChanged;
            if (handler != null)
            {
                handler(this, e);
            }
            m_rotationChangedInvoking = false;
        }

        /// <summary>
        /// 編集のハンドル
        /// </summary>
        /// <param name="e">イベント引数</param>
        protected virtual void OnEditButtonClicked(EventArgs e)
        {
            EventHandler handler = EditButtonClicked;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Handles Enter and Backspace at form level, before the focused control receives them.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Enterキーの押下時
            if (keyData == Keys.Return)
            {
                // Enter toggles between fitted and original size and is consumed, so the focused
                // button is not clicked.
                if (OriginalSizeRadioButton.Checked)
                {
                    // Setting Checked clears the other radio button, so both CheckedChanged
                    // handlers run, and the mode switch and repaint happen there.
                    AdjustWindowRadioButton.Checked = true;
                }
                else
                {
                    OriginalSizeRadioButton.Checked = true;
                }

                return true;
            }

            // Backspaceキー押下時
            if (keyData == Keys.Back)
            {
                // Backspace closes the window, and the key still falls through to the base handler
                // below.
                this.Close();
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        #endregion Overrides

        /// <summary>
        /// Designer-style layout: creates every control, places it for a 778 × 578 client area and
        /// wires each event handler; it runs once from each constructor. Anchors let the picture
        /// area stretch with the window while the buttons stay at the bottom left. The scroll bars
        /// and the corner panel start hidden and are shown by SetScrollBar. AdjustWindowRadioButton
        /// starts checked, before its handler is attached, so the window opens in fitted mode. The
        /// resource manager is used only for the title icon.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PhotoPreviewWindow));
            FacePictureBox = new PictureBox();
            LeftButton = new Button();
            RightButton = new Button();
            AdjustWindowRadioButton = new RadioButton();
            OriginalSizeRadioButton = new RadioButton();
            CancelButton = new Button();
            HScrollBar = new HScrollBar();
            VScrollBar = new VScrollBar();
            DummyPanel = new Panel();
            ViewFrameCheckBox = new CheckBox();
            SaveFaceButton = new Button();
            EditButton = new Button();
            ((ISupportInitialize)(FacePictureBox)).BeginInit();
            SuspendLayout();
            //
            // TitlePanel
            //
            TitlePanel.Size = new Size(382, 22);
            //
            // FacePictureBox
            //
            FacePictureBox.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
            FacePictureBox.BackColor = Color.Black;
            FacePictureBox.Location = new Point(18, 41);
            FacePictureBox.Name = "FacePictureBox";
            FacePictureBox.Size = new Size(741, 455);
            FacePictureBox.TabIndex = 0;
            FacePictureBox.TabStop = false;
            //
            // LeftButton
            //
            LeftButton.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left));
            LeftButton.Location = new Point(18, 517);
            LeftButton.Name = "LeftButton";
            LeftButton.Size = new Size(23, 23);
            LeftButton.TabIndex = 0;
            LeftButton.Text = "左";
            LeftButton.UseVisualStyleBackColor = true;
            LeftButton.Click += LeftButton_Click;
            //
            // RightButton
            //
            RightButton.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left));
            RightButton.Location = new Point(40, 517);
            RightButton.Name = "RightButton";
            RightButton.Size = new Size(23, 23);
            RightButton.TabIndex = 1;
            RightButton.Text = "右";
            RightButton.UseVisualStyleBackColor = true;
            RightButton.Click += RightButton_Click;
            //
            // AdjustWindowRadioButton
            //
            AdjustWindowRadioButton.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left));
            AdjustWindowRadioButton.AutoSize = true;
            AdjustWindowRadioButton.BackColor = Color.Transparent;
            AdjustWindowRadioButton.Checked = true;
            AdjustWindowRadioButton.Location = new Point(73, 521);
            AdjustWindowRadioButton.Name = "AdjustWindowRadioButton";
            AdjustWindowRadioButton.Size = new Size(140, 16);
            AdjustWindowRadioButton.TabIndex = 2;
            AdjustWindowRadioButton.TabStop = true;
            AdjustWindowRadioButton.Text = "ウィンドウに合わせて表示";
            AdjustWindowRadioButton.UseVisualStyleBackColor = false;
            AdjustWindowRadioButton.CheckedChanged += AdjustWindowRadioButton_CheckedChanged;
            //
            // OriginalSizeRadioButton
            //
            OriginalSizeRadioButton.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left));
            OriginalSizeRadioButton.AutoSize = true;
            OriginalSizeRadioButton.BackColor = Color.Transparent;
            OriginalSizeRadioButton.Location = new Point(221, 521);
            OriginalSizeRadioButton.Name = "OriginalSizeRadioButton";
            OriginalSizeRadioButton.Size = new Size(93, 16);
            OriginalSizeRadioButton.TabIndex = 3;
            OriginalSizeRadioButton.TabStop = true;
            OriginalSizeRadioButton.Text = "原寸大で表示";
            OriginalSizeRadioButton.UseVisualStyleBackColor = false;
            OriginalSizeRadioButton.CheckedChanged += OriginalSizeRadioButton_CheckedChanged;
            //
            // CancelButton
            //
            CancelButton.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left));
            CancelButton.Location = new Point(372, 549);
            CancelButton.Name = "CancelButton";
            CancelButton.Size = new Size(75, 23);
            CancelButton.TabIndex = 7;
            CancelButton.Text = "閉じる";
            CancelButton.UseVisualStyleBackColor = true;
            CancelButton.Click += CancelButton_Click;
            //
            // HScrollBar
            //
            HScrollBar.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
            HScrollBar.Location = new Point(18, 480);
            HScrollBar.Name = "HScrollBar";
            HScrollBar.Size = new Size(725, 16);
            HScrollBar.TabIndex = 9;
            HScrollBar.Visible = false;
            HScrollBar.ValueChanged += ScrollBar_ValueChanged;
            //
            // VScrollBar
            //
            VScrollBar.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right));
            VScrollBar.Location = new Point(743, 41);
            VScrollBar.Name = "VScrollBar";
            VScrollBar.Size = new Size(16, 438);
            VScrollBar.TabIndex = 8;
            VScrollBar.Visible = false;
            VScrollBar.ValueChanged += ScrollBar_ValueChanged;
            //
            // DummyPanel
            //
            DummyPanel.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Right));
            DummyPanel.Location = new Point(743, 480);
            DummyPanel.Name = "DummyPanel";
            DummyPanel.Size = new Size(16, 16);
            DummyPanel.TabIndex = 0;
            DummyPanel.Visible = false;
            //
            // ViewFrameCheckBox
            //
            ViewFrameCheckBox.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left));
            ViewFrameCheckBox.AutoSize = true;
            ViewFrameCheckBox.BackColor = Color.Transparent;
            ViewFrameCheckBox.Location = new Point(21, 553);
            ViewFrameCheckBox.Name = "ViewFrameCheckBox";
            ViewFrameCheckBox.Size = new Size(163, 16);
            ViewFrameCheckBox.TabIndex = 4;
            ViewFrameCheckBox.Text = "検出した顔に枠線を表示する";
            ViewFrameCheckBox.UseVisualStyleBackColor = false;
            ViewFrameCheckBox.CheckedChanged += ViewFrameCheckBox_CheckedChanged;
            //
            // SaveFaceButton
            //
            SaveFaceButton.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left));
            SaveFaceButton.Location = new Point(186, 549);
            SaveFaceButton.Name = "SaveFaceButton";
            SaveFaceButton.Size = new Size(107, 23);
            SaveFaceButton.TabIndex = 5;
            SaveFaceButton.Text = "顔写真を保存する";
            SaveFaceButton.UseVisualStyleBackColor = true;
            SaveFaceButton.Click += SaveFaceButton_Click;
            //
            // EditButton
            //
            EditButton.Anchor = ((AnchorStyles.Bottom | AnchorStyles.Left));
            EditButton.Location = new Point(297, 549);
            EditButton.Name = "EditButton";
            EditButton.Size = new Size(56, 23);
            EditButton.TabIndex = 6;
            EditButton.Text = "編集";
            EditButton.UseVisualStyleBackColor = true;
            EditButton.Click += EditButton_Click;
            //
            // PhotoPreviewWindow
            //
            AutoScaleDimensions = new SizeF(6F, 12F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(778, 578);
            ControlBox = true;
            Controls.Add(EditButton);
            Controls.Add(SaveFaceButton);
            Controls.Add(ViewFrameCheckBox);
            Controls.Add(DummyPanel);
            Controls.Add(VScrollBar);
            Controls.Add(HScrollBar);
            Controls.Add(CancelButton);
            Controls.Add(OriginalSizeRadioButton);
            Controls.Add(AdjustWindowRadioButton);
            Controls.Add(RightButton);
            Controls.Add(LeftButton);
            Controls.Add(FacePictureBox);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            IconImage = (Image)resources.GetObject("$this.IconImage");
            MinimumSize = new Size(470, 450);
            Name = "PhotoPreviewWindow";
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Show;
            StartPosition = FormStartPosition.Manual;
            Text = "プレビュー";
            Controls.SetChildIndex(FacePictureBox, 0);
            Controls.SetChildIndex(LeftButton, 0);
            Controls.SetChildIndex(TitlePanel, 0);
            Controls.SetChildIndex(RightButton, 0);
            Controls.SetChildIndex(AdjustWindowRadioButton, 0);
            Controls.SetChildIndex(OriginalSizeRadioButton, 0);
            Controls.SetChildIndex(CancelButton, 0);
            Controls.SetChildIndex(HScrollBar, 0);
            Controls.SetChildIndex(VScrollBar, 0);
            Controls.SetChildIndex(DummyPanel, 0);
            Controls.SetChildIndex(ViewFrameCheckBox, 0);
            Controls.SetChildIndex(SaveFaceButton, 0);
            Controls.SetChildIndex(EditButton, 0);
            ((System.ComponentModel.ISupportInitialize)(this.FacePictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>画像の回転設定に合わせて表示内容を更新</summary>
        public void UpdateObjectRotation()
        {
            // Skip the rebuild when this window is the one raising RotationChanged;
            // LeftButton_Click and RightButton_Click already rebuild right after raising the
            // event.
            if (this.m_rotationChangedInvoking != true) // BTS:79
            {
                // Same rebuild sequence as the turn buttons: derive the bitmap from Roll,
                // recompute the scroll ranges while keeping the position, and repaint. Roll must
                // already hold the new value when this is called.
                MakeRotateBitmap();
                SetScrollBar(false);
                m_imageViewArea.Refresh();
            }
        }

        /// <summary>
        /// Puts a custom control at the designer placeholder's bounds and anchoring and wires the
        /// paint, mouse and key handlers to it.
        /// </summary>
        private void InitializeMyMembers()
        {
            m_imageViewArea = new DoubleBufferedControl();
            m_imageViewArea.Location = FacePictureBox.Location;
            m_imageViewArea.Size = FacePictureBox.Size;
            // ウィンドウ背景色と同じ色にしておかないとコントロール背景色との境目がはっきりする
            m_imageViewArea.BackColor = Color.FromArgb(255, 0, 47, 76);
            m_imageViewArea.Anchor = ((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right));
            m_imageViewArea.Paint += ImageViewArea_Paint;
            m_imageViewArea.MouseDown += ImageViewArea_MouseDown;
            m_imageViewArea.MouseMove += ImageViewArea_MouseMove;
            m_imageViewArea.MouseUp += ImageViewArea_MouseUp;
            m_imageViewArea.KeyDown += ImageViewArea_KeyDown;
            m_imageViewArea.PreviewKeyDown += ImageViewArea_PreviewKeyDown;
            m_imageViewArea.TabIndex = 1;
            // TabStop lets the view take keyboard focus, so arrow keys can reach
            // ImageViewArea_KeyDown.
            m_imageViewArea.TabStop = true;

            this.FacePictureBox.Visible = false;
            this.Controls.Add(m_imageViewArea);

            // With the view in front of every other control, the scroll bars inside its original
            // bounds (the horizontal bar at y 480 lies within 41 to 496) can be seen only because
            // SetScrollBar shrinks the view by a bar's thickness whenever it shows that bar.
            m_imageViewArea.BringToFront();

            // Defaults to true; callers set ClosedByUser false when they close the window
            // themselves.
            m_closedByUser = true;

            return;
        }

        /// <summary>
        /// Draws one of three things: a centred message when there is no bitmap, the rotated bitmap
        /// fitted into the view, or the bitmap at pixel size offset by the scroll values. Face
        /// outlines follow when the check box is on.
        /// </summary>
        private void ImageViewArea_Paint(object sender, PaintEventArgs e)
        {
            if (m_bitmap == null)
            {
                RectangleF rect;
                // The message font takes the form font's family, style and unit, at size 20.
                using (Font font = new Font(Font.FontFamily, 20F, Font.Style, Font.Unit, 128))
                {
                    PhotoServiceResources resources;
                    string message;
                    using (SolidBrush brush = new SolidBrush(Color.White))
                    {
                        using (StringFormat format = new StringFormat(StringFormat.GenericDefault))
                        {
                            format.Alignment = StringAlignment.Center;
                            format.LineAlignment = StringAlignment.Center;

                            // A PhotoServiceResources instance is created and disposed for this
                            // single lookup of the message text.
                            using ((PhotoServiceResources)(resources = new PhotoServiceResources()))
                            {
                                message = resources.GetString("ImageFileNotExistMessage");
                                rect = m_imageViewArea.ClientRectangle;
                                // The text is centred both ways in the view's client rectangle and
                                // wraps if it is wider than the view.
                                e.Graphics.DrawString(message, font, brush, rect, format);
                                return;
                            }
                        }
                    }
                }
            }

            // Fitted mode. The rectangle returned for the bitmap size and the view is both where
            // the image is drawn and the frame the face outlines are mapped into.
            if (this.AdjustWindowRadioButton.Checked)
            {
                Rectangle targetRectangle = m_imageViewArea.ClientRectangle;
                Rectangle lettorBoxAreaRectangle = GraphicsUtility.GetLettorBoxRectangle(m_bitmap.Size, targetRectangle);
                e.Graphics.DrawImage(m_bitmap, lettorBoxAreaRectangle);

                // Outlines are drawn only while the check box is on; ChangeObject disables the
                // check box for photos without faces.
                if (!this.ViewFrameCheckBox.Checked)
                {
                    return;
                }

                // The face rectangles are in the unrotated image's coordinates, so the transform
                // rotates them first and then moves the origin to the corner where the unrotated
                // top-left now lies. For Roll 1 (90°) that corner is the top-right of the drawn
                // area.
                switch (m_photoObject.PhotoInfo.Roll)
                {
                    case 0:
                        e.Graphics.TranslateTransform(
                            lettorBoxAreaRectangle.Left,
                            lettorBoxAreaRectangle.Top,
                            MatrixOrder.Append);
                        break;

                    case 1:
                        // RotateTransform prepends by default and the translation is appended, so
                        // the rotation applies first: a face point (x, y) lands at (Right − y, Top
                        // + x).
                        e.Graphics.RotateTransform(90F);
                        e.Graphics.TranslateTransform(
                            lettorBoxAreaRectangle.Right,
                            lettorBoxAreaRectangle.Top,
                            MatrixOrder.Append);
                        break;

                    case 2:
                        // Half turn: a face point (x, y) lands at (Right − x, Bottom − y).
                        e.Graphics.RotateTransform(180F);
                        e.Graphics.TranslateTransform(
                            lettorBoxAreaRectangle.Right,
                            lettorBoxAreaRectangle.Bottom,
                            MatrixOrder.Append);
                        break;

                    case 3:
                        // Three quarter turns: a face point (x, y) lands at (Left + y, Bottom −
                        // x). A Roll outside 0 to 3 matches no case, so outlines are then drawn
                        // from the view's origin.
                        e.Graphics.RotateTransform(270F);
                        e.Graphics.TranslateTransform(
                            lettorBoxAreaRectangle.Left,
                            lettorBoxAreaRectangle.Bottom,
                            MatrixOrder.Append);
                        break;
                }

                // 縦横比
                double scaleX = ((double)lettorBoxAreaRectangle.Width / (double)m_bitmap.Width);
                double scaleY = ((double)lettorBoxAreaRectangle.Height / (double)m_bitmap.Height);

                using (Pen pen = new Pen(Color.Red, 1))
                {
                    foreach (PhotoFaceInfo faceInfo in m_photoObject.PhotoInfo.PhotoFaceInfoList)
                    {
                        // The int casts truncate each scaled value toward zero, so an outline can
                        // sit up to a pixel left of or above its exact position.
                        System.Drawing.Rectangle drawRectangle = new System.Drawing.Rectangle(
                            (int)(faceInfo.FaceRectangle.X * scaleX),
                            (int)(faceInfo.FaceRectangle.Y * scaleY),
                            (int)(faceInfo.FaceRectangle.Width * scaleX),
                            (int)(faceInfo.FaceRectangle.Height * scaleY));
                        e.Graphics.DrawRectangle(pen, drawRectangle);
                    }
                }

                // Reset so that later painting in this handler's Graphics is not drawn rotated or
                // translated.
                e.Graphics.ResetTransform();

                return;
            }

            int centerX = 0;
            int centerY = 0;

            // Centre the image when it is smaller than the view; otherwise its origin is offset by
            // the scroll positions.
            if (m_bitmap.Width < m_imageViewArea.Width)
            {
                // For example, a 400-pixel-wide bitmap in a 741-pixel view gives (741 − 400) / 2 =
                // 170 with integer division.
                centerX = (m_imageViewArea.Width - m_bitmap.Width) / 2;
            }

            if (m_bitmap.Height < m_imageViewArea.Height)
            {
                centerY = (m_imageViewArea.Height - m_bitmap.Height) / 2;
            }

            // The scroll value is subtracted, so a horizontal Value of 100 draws the image 100
            // pixels to the left and its pixel column 100 appears at the view's left edge.
            Rectangle normalRectangle = new Rectangle(
                centerX - this.HScrollBar.Value,
                centerY - this.VScrollBar.Value,
                m_bitmap.Width,
                m_bitmap.Height);

            // The target here already has the bitmap's own width and height.
            Rectangle normalLettorBoxAreaRectangle = GraphicsUtility.GetLettorBoxRectangle(m_bitmap.Size, normalRectangle);
            e.Graphics.DrawImage(m_bitmap, normalLettorBoxAreaRectangle);

            if (!ViewFrameCheckBox.Checked)
            {
                return;
            }

            // Same corner mapping as in fitted mode, anchored to the scrolled pixel-size rectangle
            // so the outlines move with the image.
            switch (m_photoObject.PhotoInfo.Roll)
            {
                case 0:
                    e.Graphics.TranslateTransform(
                        normalLettorBoxAreaRectangle.Left,
                        normalLettorBoxAreaRectangle.Top,
                        MatrixOrder.Append);
                    break;

                case 1:
                    e.Graphics.RotateTransform(90F);
                    e.Graphics.TranslateTransform(
                        normalLettorBoxAreaRectangle.Right,
                        normalLettorBoxAreaRectangle.Top,
                        MatrixOrder.Append);
                    break;

                case 2:
                    e.Graphics.RotateTransform(180F);
                    e.Graphics.TranslateTransform(
                        normalLettorBoxAreaRectangle.Right,
                        normalLettorBoxAreaRectangle.Bottom,
                        MatrixOrder.Append);
                    break;

                case 3:
                    e.Graphics.RotateTransform(270F);
                    e.Graphics.TranslateTransform(
                        normalLettorBoxAreaRectangle.Left,
                        normalLettorBoxAreaRectangle.Bottom,
                        MatrixOrder.Append);
                    break;
            }

            using (Pen pen = new Pen(Color.Red, 1))
            {
                foreach (PhotoFaceInfo faceInfo in m_photoObject.PhotoInfo.PhotoFaceInfoList)
                {
                    // At original size no scaling is applied; face coordinates are used as stored
                    // pixels.
                    Rectangle drawRectangle = new Rectangle(
                                faceInfo.FaceRectangle.X, 
                                faceInfo.FaceRectangle.Y,
                                faceInfo.FaceRectangle.Width,
                                faceInfo.FaceRectangle.Height);
                    e.Graphics.DrawRectangle(pen, drawRectangle);
                }
            }

            e.Graphics.ResetTransform();
        }

        /// <summary>
        /// At original size, arrow keys scroll by s_scrollValue pixels; in fitted mode Left and
        /// Right turn the photo instead, and Up and Down do nothing.
        /// </summary>
        private void ImageViewArea_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Left:
                    if (OriginalSizeRadioButton.Checked)
                    {
                        // Clamp to [Minimum, Maximum - view width], the furthest scroll that still
                        // shows the right edge. Setting a ScrollBar.Value outside Minimum..Maximum
                        // throws, so this clamp keeps it in range.
                        HScrollBar.Value = Math.Max(
                            HScrollBar.Minimum,
                            Math.Min(HScrollBar.Value - s_scrollValue, HScrollBar.Maximum - m_imageViewArea.Width));
                    }
                    else
                    {
                        // Calling the click handler directly means a key turn, like a button
                        // click, happens only when a bitmap is loaded.
                        LeftButton_Click(this, EventArgs.Empty);
                    }
                    break;

                case Keys.Right:
                    if (OriginalSizeRadioButton.Checked)
                    {
                        // For example, Maximum 1999 (a 2000-pixel image) and a 741-pixel view cap
                        // Value at 1258; a press at 1255 gives 1258, not 1265.
                        HScrollBar.Value = Math.Max(
                            HScrollBar.Minimum,
                            Math.Min(HScrollBar.Value + s_scrollValue, HScrollBar.Maximum - m_imageViewArea.Width));
                    }
                    else
                    {
                        RightButton_Click(this, EventArgs.Empty);
                    }
                    break;

                case Keys.Up:
                    if (OriginalSizeRadioButton.Checked)
                    {
                        // Up and Down apply the same clamp to the vertical bar, using the view's
                        // height.
                        VScrollBar.Value = Math.Max(
                            VScrollBar.Minimum,
                            Math.Min(VScrollBar.Value - s_scrollValue, VScrollBar.Maximum - m_imageViewArea.Height));
                    }
                    break;

                case Keys.Down:
                    if (OriginalSizeRadioButton.Checked)
                    {
                        VScrollBar.Value = Math.Max(
                            VScrollBar.Minimum,
                            Math.Min(VScrollBar.Value + s_scrollValue, VScrollBar.Maximum - m_imageViewArea.Height));
                    }
                    break;
            }
        }

        private void ImageViewArea_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            // Keys.Up/Right/Down/Left are plain values, not flags, so this bitwise test also
            // matches other key codes that share their bits. IsInputKey lets arrow keys reach
            // KeyDown instead of moving focus.
            if ((e.KeyCode & Keys.Up) == Keys.Up
                || (e.KeyCode & Keys.Right) == Keys.Right
                || (e.KeyCode & Keys.Down) == Keys.Down
                || (e.KeyCode & Keys.Left) == Keys.Left)
            {
                // The keys are claimed as input only while this window holds focus; otherwise they
                // keep their default handling.
                if (this.ContainsFocus)
                {
                    e.IsInputKey = true;
                }
            }
        }

        private void CancelButton_Click(object sender, EventArgs e)
        {
            // Close leads to OnFormClosed, which unhooks the provider and releases the bitmaps;
            // ClosedByUser keeps its default of true.
            this.Close();
        }

        private void LeftButton_Click(object sender, EventArgs e)
        {
            // Without a loaded image the click does nothing, so Roll never changes for a missing
            // or unreadable file.
            if (m_originalBitmap != null)
            {
                // Left turn steps Roll down by one modulo 4 (3→2→1→0→3); an unexpected value
                // resets to 0.
                switch (m_photoObject.PhotoInfo.Roll)
                {
                    case 3:
                        m_photoObject.PhotoInfo.Roll = 2;
                        break;
                    case 2:
                        m_photoObject.PhotoInfo.Roll = 1;
                        break;
                    case 0:
                        m_photoObject.PhotoInfo.Roll = 3;
                        break;
                    case 1:
                    default:
                        m_photoObject.PhotoInfo.Roll = 0;
                        break;
                }
                // The event is raised before the bitmap is rebuilt; handlers that call
                // UpdateObjectRotation are ignored during this call because of
                // m_rotationChangedInvoking.
                this.OnRotationChanged(EventArgs.Empty);
                MakeRotateBitmap();
                // The position is kept but clamped, since a quarter turn swaps the bitmap's width
                // and height.
                SetScrollBar(false);
                m_imageViewArea.Refresh();
            }
        }

        private void RightButton_Click(object sender, EventArgs e)
        {
            if (m_originalBitmap != null)
            {
                // Right turn steps Roll up by one modulo 4 (0→1→2→3→0); an unexpected value resets
                // to 0.
                switch (m_photoObject.PhotoInfo.Roll)
                {
                    case 2:
                        m_photoObject.PhotoInfo.Roll = 3;
                        break;
                    case 1:
                        m_photoObject.PhotoInfo.Roll = 2;
                        break;
                    case 0:
                        m_photoObject.PhotoInfo.Roll = 1;
                        break;
                    case 3:
                    default:
                        m_photoObject.PhotoInfo.Roll = 0;
                        break;
                }
                // Same order as LeftButton_Click: notify first, then rebuild, resize the scroll
                // ranges and repaint.
                this.OnRotationChanged(EventArgs.Empty);
                MakeRotateBitmap();
                SetScrollBar(false);
                m_imageViewArea.Refresh();
            }
        }

        /// <summary>
        /// Runs when this radio button is checked and when it is unchecked; only the checked case
        /// restores the layout, and both cases repaint.
        /// </summary>
        private void AdjustWindowRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (m_originalBitmap != null)
            {
                if (this.AdjustWindowRadioButton.Checked)
                {
                    // Leaving original size returns the space the scroll bars had taken from the
                    // view before they are hidden.
                    if (this.VScrollBar.Visible == true)
                    {
                        // For example, a view 725 pixels wide while the 16-pixel vertical bar is
                        // shown grows back to 741.
                        this.m_imageViewArea.Size = new Size(
                            this.m_imageViewArea.Width + this.VScrollBar.Width,
                            this.m_imageViewArea.Height);
                        this.HScrollBar.Width = this.m_imageViewArea.Width;
                    }
                    if (this.HScrollBar.Visible == true)
                    {
                        this.m_imageViewArea.Size = new Size(
                            this.m_imageViewArea.Width,
                            this.HScrollBar.Height + this.m_imageViewArea.Height);
                        this.VScrollBar.Height = this.m_imageViewArea.Height;
                    }
                    this.VScrollBar.Visible = false;
                    this.HScrollBar.Visible = false;
                    this.DummyPanel.Visible = false;
                }
                this.m_imageViewArea.Refresh();
            }
        }

        /// <summary>
        /// Switching to original size first recomputes the ranges and shows any needed bars,
        /// because the view's size depends on them and the starting position depends on that size.
        /// </summary>
        private void OriginalSizeRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (m_originalBitmap != null)
            {
                if (OriginalSizeRadioButton.Checked)
                {
                    SetScrollBar(false);
                    m_scrollValueChanging = true;
                    // Start the original-size view centred on the image; negative offsets, when
                    // the image is smaller than the view, are clamped to 0. The flag suppresses
                    // the two ValueChanged repaints, and one Refresh follows.
                    this.VScrollBar.Value = Math.Max(0, ((this.m_bitmap.Height - this.m_imageViewArea.Height) / 2));
                    // For example, a 2000-pixel-wide bitmap in a 725-pixel view starts at (2000 −
                    // 725) / 2 = 637.
                    this.HScrollBar.Value = Math.Max(0, ((this.m_bitmap.Width - this.m_imageViewArea.Width) / 2));
                    m_scrollValueChanging = false;
                }
                this.m_imageViewArea.Refresh();
            }
        }

        private void SetScrollBar([MarshalAs(UnmanagedType.U1)] bool initFlag)
        {
            // Maximum is size - 1 and LargeChange is the view size, matching the WinForms range
            // rule: the largest value the user can reach is Maximum - LargeChange + 1 = image size
            // - view size.
            const bool bTrue = true;
            
            // Held for the whole method: the Value assignments at the end raise ValueChanged, and
            // the flag keeps them from repainting; every caller refreshes the view afterwards.
            this.m_scrollValueChanging = true;
            bool isVisibleVScroll;
            bool isVisibleHScroll;
            Bitmap bitmap = this.m_bitmap;
            // With no bitmap, every range collapses to 0..0 and the bars' visibility is left as it
            // was.
            if (bitmap == null)
            {
                this.VScrollBar.Maximum = 0;
                this.VScrollBar.Minimum = 0;
                this.VScrollBar.LargeChange = this.m_imageViewArea.Height;
                this.HScrollBar.Maximum = 0;
                this.HScrollBar.Minimum = 0;
                this.HScrollBar.LargeChange = this.m_imageViewArea.Width;
            }
            else
            {
                // For a 3000 × 2000 bitmap in a 741 × 455 view, the vertical Maximum is 1999 with
                // LargeChange 455, and the horizontal Maximum is 2999 with LargeChange 741.
                this.VScrollBar.Maximum = bitmap.Height - 1;
                this.VScrollBar.Minimum = 0;
                this.VScrollBar.LargeChange = this.m_imageViewArea.Height;
                this.HScrollBar.Maximum = (this.m_bitmap.Width - 1);
                this.HScrollBar.Minimum = 0;
                this.HScrollBar.LargeChange = this.m_imageViewArea.Width;

                // Bars are shown or hidden only in original-size mode; in fitted mode only the
                // ranges are updated.
                if (this.OriginalSizeRadioButton.Checked)
                {
                    isVisibleVScroll = this.VScrollBar.Visible;
                    isVisibleHScroll = this.HScrollBar.Visible;

                    // Showing or hiding a scroll bar shrinks or grows the view by the bar's
                    // thickness. The vertical bar is decided first, so the horizontal test sees
                    // the already adjusted width.
                    if (this.m_bitmap.Height <= this.m_imageViewArea.Height)
                    {
                        if (isVisibleVScroll == bTrue)
                        {
                            this.VScrollBar.Visible = false;
                            this.m_imageViewArea.Size = new Size(
                                this.m_imageViewArea.Width + this.VScrollBar.Width,
                                this.m_imageViewArea.Height);
                            isVisibleVScroll = false;
                        }
                    }
                    else
                    {
                        if (isVisibleVScroll == false)
                        {
                            this.VScrollBar.Visible = true;
                            this.m_imageViewArea.Size = new Size(
                                this.m_imageViewArea.Width - this.VScrollBar.Width,
                                this.m_imageViewArea.Height);
                            isVisibleVScroll = true;
                        }
                    }
                    // Keep each bar's length equal to the view's current size so the bars meet at
                    // the corner square.
                    this.HScrollBar.Width = this.m_imageViewArea.Width;
                    // As with the vertical test, a bar is needed only when the image is strictly
                    // larger. With the vertical bar just shown, a 735-pixel-wide image in a
                    // 741-pixel window is compared with 725 and gets a horizontal bar.
                    if (this.m_bitmap.Width <= this.m_imageViewArea.Width)
                    {
                        if (isVisibleHScroll == bTrue)
                        {
                            this.HScrollBar.Visible = false;
                            this.m_imageViewArea.Size = new Size(
                                this.m_imageViewArea.Width,
                                this.HScrollBar.Height + this.m_imageViewArea.Height);
                            isVisibleHScroll = false;
                        }
                    }
                    else
                    {
                        if (isVisibleHScroll == false)
                        {
                            this.HScrollBar.Visible = true;
                            this.m_imageViewArea.Size = new Size(
                                this.m_imageViewArea.Width,
                                this.m_imageViewArea.Height - this.HScrollBar.Height);
                            isVisibleHScroll = true;
                        }
                    }
                    this.VScrollBar.Height = this.m_imageViewArea.Height;

                    if ((isVisibleVScroll == true) && (isVisibleHScroll == true))
                    {
                        // DummyPanel fills the corner square left empty when both bars are
                        // visible.
                        this.DummyPanel.Visible = true;
                    }
                    else
                    {
                        this.DummyPanel.Visible = false;
                    }
                }
            }

            // The constructor passes true for the first load; Provider_PropertyChanged, the turn
            // handlers, resizing and UpdateObjectRotation pass false. Value 0 is always in range
            // because Minimum is 0.
            if (initFlag)
            {
                this.VScrollBar.Value = 0;
                this.HScrollBar.Value = 0;
            }
            else
            {
                // Keep the previous position but pull it back inside the new range after a resize
                // or rotation. Max is applied last, so if the view is larger than the image the
                // result is Minimum.
                this.VScrollBar.Value = Math.Max(
                    this.VScrollBar.Minimum,
                    Math.Min(this.VScrollBar.Value, this.VScrollBar.Maximum - this.m_imageViewArea.Height));
                // For example, scrolled to 1500 on a 3000-pixel-wide image, a quarter turn makes
                // it 2000 wide; in a 725-pixel view the cap is 1999 − 725 = 1274, so Value becomes
                // 1274.
                this.HScrollBar.Value = Math.Max(
                    this.HScrollBar.Minimum,
                    Math.Min(this.HScrollBar.Value, this.HScrollBar.Maximum - this.m_imageViewArea.Width));
            }
            this.m_scrollValueChanging = false;
        }

        private void ScrollBar_ValueChanged(object sender, EventArgs e)
        {
            // Repaint is suppressed while code is setting several scroll values together; the
            // caller refreshes once afterwards.
            if (!m_scrollValueChanging)
            {
                m_imageViewArea.Refresh();
            }
        }

        /// <summary>
        /// Dragging starts only at original size, with the left button.
        /// </summary>
        private void ImageViewArea_MouseDown(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left
                && this.OriginalSizeRadioButton.Checked)
            {
                m_movingImage = true;
                m_imageMousePos = m_imageViewArea.PointToScreen(new Point(e.X, e.Y));
                Point point = m_imageViewArea.PointToScreen(new Point(0, 0));
                // Confine the cursor to the view while dragging so MouseUp is received there;
                // MouseUp clears the clip.
                Cursor.Clip = new Rectangle(point.X, point.Y, m_imageViewArea.Width, m_imageViewArea.Height);
            }
        }

        private void ImageViewArea_MouseMove(object sender, MouseEventArgs e)
        {
            const bool bTrue = true;

            // MouseMove fires on every pointer move; outside a drag it does nothing.
            if (m_movingImage == bTrue)
            {
                Point mouseMovePoint = m_imageViewArea.PointToScreen(new Point(e.X, e.Y));

                m_scrollValueChanging = true;
                // New value = previous mouse position + old value - current position; for example,
                // dragging down 5 pixels lowers Value by 5, so the image follows the cursor.
                int verticalDiff = this.VScrollBar.Value - mouseMovePoint.Y;
                int verticalValue = m_imageMousePos.Y + verticalDiff;
                this.VScrollBar.Value = Math.Max(
                    this.VScrollBar.Minimum,
                    Math.Min(verticalValue, this.VScrollBar.Maximum - m_imageViewArea.Height));
                int horizontalDiff = this.HScrollBar.Value - mouseMovePoint.X;
                int horizontalValue = m_imageMousePos.X + horizontalDiff;
                this.HScrollBar.Value = Math.Max(
                    this.HScrollBar.Minimum,
                    Math.Min(horizontalValue, this.HScrollBar.Maximum - m_imageViewArea.Width));
                m_scrollValueChanging = false;
                
                // Called directly because the flag suppressed the repaints from the two Value
                // assignments.
                this.ScrollBar_ValueChanged(this, EventArgs.Empty);

                // The reference point moves to the current cursor, so the next event applies only
                // the movement made since this one.
                m_imageMousePos = m_imageViewArea.PointToScreen(new Point(e.X, e.Y));
            }
        }

        /// <summary>
        /// Ends a drag on any left-button release, in either mode; assigning Rectangle.Empty to
        /// Cursor.Clip frees the cursor.
        /// </summary>
        private void ImageViewArea_MouseUp(object sender, MouseEventArgs e)
        {
            if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                m_movingImage = false;
                Cursor.Clip = Rectangle.Empty;
            }
        }

        /// <summary>
        /// Rebuilds m_bitmap from m_originalBitmap and PhotoInfo.Roll. Callers follow it with
        /// SetScrollBar and a refresh, because a quarter turn swaps width and height.
        /// </summary>
        private void MakeRotateBitmap()
        {
            if (m_originalBitmap != null)
            {
                if (m_bitmap != null)
                {
                    m_bitmap.Dispose();
                    m_bitmap = null;
                }

                // m_bitmap is always a fresh copy of m_originalBitmap, so rotating it never alters
                // the unrotated source used for face cropping.
                Bitmap dummyBitmap = new Bitmap(m_originalBitmap);

                m_bitmap = dummyBitmap;
                if (m_bitmap != null)
                {
                    RotateFlipType type = RotateFlipType.RotateNoneFlipNone;
                    // A 3000 × 2000 image with Roll 1 or 3 becomes 2000 × 3000; Roll 2 keeps its
                    // size.
                    switch (m_photoObject.PhotoInfo.Roll)
                    {
                        case 1:
                            type = RotateFlipType.Rotate90FlipNone;
                            break;
                        case 2:
                            type = RotateFlipType.Rotate180FlipNone;
                            break;
                        case 3:
                            type = RotateFlipType.Rotate270FlipNone;
                            break;
                        case 0:
                            type = RotateFlipType.RotateNoneFlipNone;
                            break;
                    }
                    // Roll 0..3 maps to quarter turns clockwise; any other Roll value falls
                    // through with no rotation applied.
                    m_bitmap.RotateFlip(type);
                }
            }
            else
            {
                m_bitmap = null;
            }
        }

        private void ViewFrameCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Repainting first makes the outlines appear or vanish at once.
            m_imageViewArea.Refresh();

            // The save button follows the outline check box, but only for photos that have faces.
            if (m_saveFaceButtonEnabled == true)
            {
                SaveFaceButton.Enabled = ViewFrameCheckBox.Checked;
            }
        }

        /// <summary>
        /// Crops every detected face from the unrotated original, turns each crop to the current
        /// Roll and writes it as a JPEG into a fixed folder under My Pictures, then adds that
        /// folder's name to the settings' ignore list and reports where the files went.
        /// </summary>
        private void SaveFaceButton_Click(object sender, EventArgs e)
        {
            string imageFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);

            //マイピクチャに「顔写真」フォルダが無い場合新規で作る
            string faceFolderPath = Path.Combine(imageFolderPath, s_faceFolder);
            if (!Directory.Exists(faceFolderPath))
            {
                try
                {
                    // CreateDirectory throws IOException when a file already exists at that path;
                    // only that case is caught and reported, and other exception types propagate.
                    Directory.CreateDirectory(faceFolderPath);
                }
                catch (IOException)
                {
                    MessageBox.Show(
                        PhotoServiceResources.GetStringResource("SameNameFileExist"),
                        PhotoServiceResources.GetStringResource("ApplicationName"),
                        MessageBoxButtons.OK);
                    return;
                }
            }

            // Stays false for an empty face list; then nothing is written and no message is shown,
            // but the ignore list below is still updated.
            bool existFaceFlag = false;
            //写真オブジェクトから顔データ取得
            foreach (PhotoFaceInfo faceInfo in this.m_photoObject.PhotoInfo.PhotoFaceInfoList)
            {
                existFaceFlag = true;

                //顔を囲むための矩形を作る
                Rectangle croppedRectangle = new Rectangle(
                    faceInfo.FaceRectangle.Left, 
                    faceInfo.FaceRectangle.Top, 
                    faceInfo.FaceRectangle.Width,
                    faceInfo.FaceRectangle.Height);

                // Clip the face rectangle to the unrotated image bounds. For example, X = -10 with
                // Width 50 becomes X = 0 with Width 40. A rectangle that lies wholly outside would
                // leave a non-positive size, and new Bitmap would throw.
                if (croppedRectangle.X < 0)
                {
                    croppedRectangle.Width = croppedRectangle.Width + croppedRectangle.X;
                    croppedRectangle.X = 0;
                }

                if (croppedRectangle.Y < 0)
                {
                    croppedRectangle.Height = croppedRectangle.Height + croppedRectangle.Y;
                    croppedRectangle.Y = 0;
                }

                if (croppedRectangle.Right > m_originalBitmap.Width)
                {
                    // For example, X 980 and Width 50 on a 1000-pixel-wide image give Right 1030,
                    // so Width becomes 1000 − 1030 + 50 = 20.
                    croppedRectangle.Width = m_originalBitmap.Width - croppedRectangle.Right + croppedRectangle.Width;
                }

                if (croppedRectangle.Bottom > m_originalBitmap.Height)
                {
                    croppedRectangle.Height = m_originalBitmap.Height - croppedRectangle.Bottom + croppedRectangle.Height;
                }

                //オリジナルの画像から矩形の部分を切り出す
                Bitmap croppedBitmap = new Bitmap(croppedRectangle.Width, croppedRectangle.Height);
                using (Graphics g = Graphics.FromImage(croppedBitmap))
                {
                    g.DrawImage(
                        m_originalBitmap, 
                        new Rectangle(0, 0, croppedBitmap.Width, croppedBitmap.Height), 
                        croppedRectangle, 
                        GraphicsUnit.Pixel);
                }

                // Crop from the unrotated original, then turn the crop so that it matches the
                // displayed orientation.
                RotateFlipType type = RotateFlipType.RotateNoneFlipNone;
                // Same Roll-to-rotation mapping as MakeRotateBitmap, so each crop matches what is
                // on screen.
                switch (m_photoObject.PhotoInfo.Roll)
                {
                    case 1:
                        type = RotateFlipType.Rotate90FlipNone;
                        break;
                    case 2:
                        type = RotateFlipType.Rotate180FlipNone;
                        break;
                    case 3:
                        type = RotateFlipType.Rotate270FlipNone;
                        break;
                    case 0:
                        type = RotateFlipType.RotateNoneFlipNone;
                        break;
                }
                croppedBitmap.RotateFlip(type);
                
                //写真ファイル名
                string srcPhotoFileName = Path.GetFileName(faceInfo.Path);
                //写真ファイルを保存するパス作成
                string savePhotoPath = Path.Combine(faceFolderPath, srcPhotoFileName);

                //同じ名称のファイルがあった場合は、削除すし上書きさせる
                if (File.Exists(savePhotoPath))
                {
                    File.Delete(savePhotoPath);
                }

                //写真ファイルに実際保存する
                croppedBitmap.Save(savePhotoPath, ImageFormat.Jpeg);
            }

            //設定ファイルにあるマイピクチャの「顔写真」フォルダを除外して顔情報を保存する。

            // プロファイル保存（Settings.settingsの編集にVisual Studio 2005 のProject Propatiesの編集を使用）
            using (PhotoApplicationSettings settings = new PhotoApplicationSettings())
            {
                if (settings != null)
                {
                    //除外フォルダ取得
                    string[] newFolders = settings.IgnoreFolders;

                    string folderString = string.Empty;
                    bool alreadyIgnored = false;

                    int count = 0;
                    //取得した除外フォルダの中にすでに「顔写真」がある場合は、設定ファイルを変更しない
                    for (int i = 0; i < newFolders.Length; i++)
                    {
                        string str = newFolders[i];
                        // Compared against the bare folder name, not the full path created above.
                        if (str.CompareTo(s_faceFolder) == 0)
                        {
                            alreadyIgnored = true;
                            break;
                        }
                        // For example, {"A", "B"} builds "A:B"; the separator and the face folder
                        // name are then appended, and splitting gives three names.
                        folderString += str;
                        count += 1;
                        if (count < newFolders.Length)
                        {
                            folderString += ":";
                        }
                    }

                    if (!alreadyIgnored)
                    {
                        if (folderString.Length > 0)
                        {
                            folderString += ":";
                        }

                        folderString += s_faceFolder;

                        if (folderString.Length > 0)
                        {
                            newFolders = folderString.Split(':');
                        }

                        settings.IgnoreFolders = newFolders;
                        // Saved only when the name was added, so repeated clicks leave the
                        // settings file untouched.
                        settings.Save();
                    }
                }
            } // Fix FxCop Violation - CA2000:DisposeObjectsBeforeLosingScope

            if (existFaceFlag == true)
            {
                // The folder path is inserted into the resource's format string.
                MessageBox.Show(
                    string.Format(
                        PhotoServiceResources.GetStringResource("SaveFaceJpgToMyPicture"),
                        faceFolderPath),
                    PhotoServiceResources.GetStringResource("ApplicationName"),
                    MessageBoxButtons.OK);
            }
        }

        private void EditButton_Click(object sender, EventArgs e)
        {
            // The photo object is passed as EventArgs through an 'as' cast, so handlers receive
            // null unless PhotoObject derives from EventArgs.
            OnEditButtonClicked((object)this.m_photoObject as EventArgs);
        }

        /// <summary>
        /// Only a change of SourceObject reloads; any other property name is ignored.
        /// </summary>
        private void Provider_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of SourceObject reloads; initFlag false keeps the current scroll
            // position, clamped to the new image's range.
            if (e.PropertyName.Equals("SourceObject"))
            {
                // 写真情報とボタンの初期化
                ChangeObject((PhotoObject)(m_provider.SourceObject), false);
            }
        }

        /// <summary>
        /// Begin and end both clear the gesture state, so no angle carries over from one gesture to
        /// the next.
        /// </summary>
        protected override void MainWindowGestureBegin(ValueType target, ulong ullArguments)
        {
            m_zoomCount = 0;
            m_lastAngleDegrees = 0;
        }

        protected override void MainWindowGestureEnd(ValueType target)
        {
            m_dwArguments = 0;
            m_zoomCount = 0;
            m_lastAngleDegrees = 0;
        }

        protected override void MainWindowGestureRotate(int dwFlags, ulong ullArguments)
        {
            // The begin message only resets the reference angle; no turn happens on it.
            if ((Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.GestureWindowBase.GF_BEGIN & dwFlags) != 0)
            {
                m_lastAngleDegrees = 0;
            }
            else
            {
                // The gesture angle is converted to degrees. A quarter turn fires only after more
                // than 30° of change since the last turn or since the gesture began, and each turn
                // resets the reference. Increasing angle calls the right turn.
                double rotateAngleDegrees = this.GID_ROTATE_ANGLE_FROM_ARGUMENT((long)ullArguments) * 180 / Math.PI; // 角度

                // 回転（左回りで画像を回転）
                if (m_lastAngleDegrees < rotateAngleDegrees - 30) // BTS:80
                {
                    RightButton_Click(this, System.EventArgs.Empty);
                    m_lastAngleDegrees = rotateAngleDegrees;
                }
                // 回転（右回りで画像を回転）
                else if (m_lastAngleDegrees > rotateAngleDegrees + 30) // BTS:80
                {
                    LeftButton_Click(this, System.EventArgs.Empty);
                    m_lastAngleDegrees = rotateAngleDegrees;
                }
            }
        }

        /// <summary>
        /// Only the disposing path releases components; the bitmaps are released in OnFormClosed
        /// instead.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                try
                {
                    this.components_Dispose();
                }
                finally
                {
                    // base.Dispose runs even if releasing components throws.
                    base.Dispose(true);
                }
                return;
            }
            // Finalizer path: only the base cleanup runs.
            base.Dispose(false);
        }

        #endregion Implementation
    }
}
