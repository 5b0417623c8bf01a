/*
 * Shows the progress of a folder refresh that runs on a BackgroundWorker, which the dialog starts
 * from its Shown event with itself as the argument. The work reports each stage by filling one
 * RefreshProcessEventArgs and calling Invoke with a ProcessType. Invoke copies the args and hands
 * the copy to RefreshProcessRedraw, which moves it to the UI thread and updates the labels, the
 * progress bar and up to five face thumbnails for that stage. Closing the dialog sets m_canceling,
 * which the work can poll through Cancel, and then waits, pumping messages, until the
 * ProcessFinish stage signals m_closeEvent. The ProcessFinish stage also closes the dialog itself
 * when no close is already under way. m_enableCancelButton controls both the cancel button and
 * whether any close is allowed.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Collections.Generic;

using Com.Pelvitia.PC.MediaSurfing2.Core;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;

namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    public class RefreshFoldersProgressDialog : SubWindowBase
    {
        /// <summary>
        /// One instance is meant to live on the worker side for a whole run: the worker updates its
        /// fields and calls Invoke once per stage, and the dialog only ever sees copies.
        /// </summary>
        public class RefreshProcessEventArgs
        {
            /// <summary>
            /// None is the starting value and has no case in RefreshProcessRedraw, so invoking with
            /// None draws and logs nothing.
            /// </summary>
            public enum ProcessType
            {
                None,
                ProcessBegin,
                CheckFileStart,
                CheckFileEnd,
                RefreshFolderStart,
                RefreshFileStart,
                RefreshFileEnd,
                RefreshFolderEnd,
                DataSaveStart,
                DataSaveEnd,
                ProcessFinish,
            }

            public RefreshFoldersProgressDialog Dialog;
            public ProcessType Type;
            /// <summary>
            /// Of these counters, only FileNow and FileAll are read by this dialog, and they drive
            /// the progress bar and the "now/all" label; the rest travel with each copy but are not
            /// used here.
            /// </summary>
            public int FileFolderNow;
            public int FileFolderAll;
            public int FileNow;
            public int FileAll;
            public int FolderNow;
            public int FolderAll;
            public int Faces;
            public int Pictures;
            public int TotalFaces;
            /// <summary>
            /// FolderPath and FileName fill the two path labels at RefreshFileStart, while FilePath
            /// is carried along but not read by the dialog.
            /// </summary>
            public String FilePath;
            public String FolderPath;
            public String FileName;
            /// <summary>
            /// At RefreshFileEnd, entries 0 to 4 are loaded as thumbnails in that order, and entry
            /// 0 must be non-empty for any of them to load.
            /// </summary>
            public String[] FaceImagePath;
            /// <summary>
            /// ImportFaceFlag is read at CheckFileEnd and InvalidFilesExist at ProcessFinish;
            /// AutoRotateFlag is only carried.
            /// </summary>
            public Boolean ImportFaceFlag;
            public Boolean AutoRotateFlag;
            public Boolean InvalidFilesExist;
            public List<string> FileList;

            /// <summary>
            /// Copy constructor used for snapshots; FileList must be non-null or the list copy
            /// throws.
            /// </summary>
            public RefreshProcessEventArgs(RefreshProcessEventArgs args)
            {
                Dialog = args.Dialog;
                Type = args.Type;
                FileFolderNow = args.FileFolderNow;
                FileFolderAll = args.FileFolderAll;
                FileNow = args.FileNow;
                FileAll = args.FileAll;
                FolderNow = args.FolderNow;
                FolderAll = args.FolderAll;
                Faces = args.Faces;
                Pictures = args.Pictures;
                TotalFaces = args.TotalFaces;
                FilePath = args.FilePath;
                FolderPath = args.FolderPath;
                FileName = args.FileName;
                FaceImagePath = args.FaceImagePath;
                ImportFaceFlag = args.ImportFaceFlag;
                AutoRotateFlag = args.AutoRotateFlag;
                InvalidFilesExist = args.InvalidFilesExist;
                FileList = new List<string>(args.FileList);
            }

            /// <summary>
            /// Starts every counter at zero, every string at null and FileList as an empty list, so
            /// the first Invoke can copy this instance without special cases.
            /// </summary>
            public RefreshProcessEventArgs(RefreshFoldersProgressDialog dialog)
            {
                Dialog = dialog;
                Type = ProcessType.None;
                FileFolderNow = 0;
                FileFolderAll = 0;
                FileNow = 0;
                FileAll = 0;
                FolderNow = 0;
                FolderAll = 0;
                Faces = 0;
                Pictures = 0;
                TotalFaces = 0;
                FilePath = null;
                FolderPath = null;
                FileName = null;
                FaceImagePath = null;
                ImportFaceFlag = false;
                AutoRotateFlag = false;
                InvalidFilesExist = false;
                FileList = new List<string>();
            }

            /// <summary>
            /// Sends a snapshot rather than this instance, so the worker can keep changing its own
            /// fields. FileList is copied, but FaceImagePath is shared by reference.
            /// </summary>
            public void Invoke(ProcessType processType)
            {
                // The stage is written into this instance before copying, so the copy carries it
                // and this instance keeps the last stage sent.
                Type = processType;
                RefreshProcessEventArgs newArgs = new RefreshProcessEventArgs(this);
                // This call does not return until the UI thread has finished drawing the stage,
                // including any message box shown at ProcessFinish.
                Dialog.RefreshProcessRedraw(newArgs);
            }

            /// <summary>
            /// Reads the dialog's flag directly on each access. The worker should poll this between
            /// steps to stop after the user closes the dialog.
            /// </summary>
            public Boolean Cancel
            {
                get
                {
                    return Dialog.m_canceling;
                }
            }
        }

        /// <summary>
        /// Has the same signature as RefreshProcessRedraw, so Control.Invoke can call that method
        /// again on the UI thread.
        /// </summary>
        private delegate void RefreshProcessEventHandler(RefreshProcessEventArgs args);

        public RefreshFoldersProgressDialog()
        {
            // If InitializeComponent throws, the base form is disposed before the exception
            // propagates, so a half-built window is not left behind.
            bool bInitSucceeded = false;
            try
            {
                //
                // Windows フォーム デザイナ サポートに必要です。
                //
                InitializeComponent();

                // Starts unsignaled, so a close made before ProcessFinish has to wait. An
                // AutoResetEvent resets after one successful wait, so each Set releases a single
                // check in FormClosing.
                m_closeEvent = new System.Threading.AutoResetEvent(false);

                // init.
                m_canShowInvalidFilesExistMessage = true;

                // enable cancel button
                m_enableCancelButton = true;

                bInitSucceeded = true;
            }
            finally
            {
                if (!bInitSucceeded)
                {
                    base.Dispose(true);
                }
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Designer layout. The five 64x64 face boxes sit in a row at y=30, with x at 12, 76, 140,
        /// 204 and 268. The face checkbox starts disabled until CheckFileEnd. The minimum and
        /// maximum sizes are both set to 432x214, so the size is fixed.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RefreshFoldersProgressDialog));
            this.facePictureBox3 = new System.Windows.Forms.PictureBox();
            this.facePictureBox4 = new System.Windows.Forms.PictureBox();
            this.progressBarFiles = new System.Windows.Forms.ProgressBar();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.labelFolderPath = new System.Windows.Forms.Label();
            this.refreshBackgroundWorker = new System.ComponentModel.BackgroundWorker();
            this.facePictureBox1 = new System.Windows.Forms.PictureBox();
            this.labelFileCount = new System.Windows.Forms.Label();
            this.facePictureBox2 = new System.Windows.Forms.PictureBox();
            this.facePictureBox5 = new System.Windows.Forms.PictureBox();
            this.showFaceCheckBox = new System.Windows.Forms.CheckBox();
            this.labelFileName = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.facePictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.facePictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.facePictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.facePictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.facePictureBox5)).BeginInit();
            this.SuspendLayout();
            // 
            // TitlePanel
            // 
            this.TitlePanel.Size = new System.Drawing.Size(382, 22);
            // 
            // facePictureBox3
            // 
            this.facePictureBox3.BackColor = System.Drawing.Color.Transparent;
            this.facePictureBox3.Location = new System.Drawing.Point(140, 30);
            this.facePictureBox3.Name = "facePictureBox3";
            this.facePictureBox3.Size = new System.Drawing.Size(64, 64);
            this.facePictureBox3.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.facePictureBox3.TabIndex = 11;
            this.facePictureBox3.TabStop = false;
            // 
            // facePictureBox4
            // 
            this.facePictureBox4.BackColor = System.Drawing.Color.Transparent;
            this.facePictureBox4.Location = new System.Drawing.Point(204, 30);
            this.facePictureBox4.Name = "facePictureBox4";
            this.facePictureBox4.Size = new System.Drawing.Size(64, 64);
            this.facePictureBox4.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.facePictureBox4.TabIndex = 12;
            this.facePictureBox4.TabStop = false;
            // 
            // progressBarFiles
            // 
            this.progressBarFiles.Location = new System.Drawing.Point(12, 149);
            this.progressBarFiles.Name = "progressBarFiles";
            this.progressBarFiles.Size = new System.Drawing.Size(408, 23);
            this.progressBarFiles.TabIndex = 0;
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(178, 178);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "中断";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // labelFolderPath
            // 
            this.labelFolderPath.BackColor = System.Drawing.Color.Transparent;
            this.labelFolderPath.Location = new System.Drawing.Point(12, 97);
            this.labelFolderPath.Name = "labelFolderPath";
            this.labelFolderPath.Size = new System.Drawing.Size(408, 16);
            this.labelFolderPath.TabIndex = 3;
            this.labelFolderPath.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelFolderPath.Paint += new System.Windows.Forms.PaintEventHandler(this.labelFolderPath_Paint);
            // 
            // facePictureBox1
            // 
            this.facePictureBox1.BackColor = System.Drawing.Color.Transparent;
            this.facePictureBox1.Location = new System.Drawing.Point(12, 30);
            this.facePictureBox1.Name = "facePictureBox1";
            this.facePictureBox1.Size = new System.Drawing.Size(64, 64);
            this.facePictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.facePictureBox1.TabIndex = 5;
            this.facePictureBox1.TabStop = false;
            // 
            // labelFileCount
            // 
            this.labelFileCount.BackColor = System.Drawing.Color.Transparent;
            this.labelFileCount.Location = new System.Drawing.Point(12, 130);
            this.labelFileCount.Name = "labelFileCount";
            this.labelFileCount.Size = new System.Drawing.Size(408, 16);
            this.labelFileCount.TabIndex = 9;
            this.labelFileCount.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // facePictureBox2
            // 
            this.facePictureBox2.BackColor = System.Drawing.Color.Transparent;
            this.facePictureBox2.Location = new System.Drawing.Point(76, 30);
            this.facePictureBox2.Name = "facePictureBox2";
            this.facePictureBox2.Size = new System.Drawing.Size(64, 64);
            this.facePictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.facePictureBox2.TabIndex = 10;
            this.facePictureBox2.TabStop = false;
            // 
            // facePictureBox5
            // 
            this.facePictureBox5.BackColor = System.Drawing.Color.Transparent;
            this.facePictureBox5.Location = new System.Drawing.Point(268, 30);
            this.facePictureBox5.Name = "facePictureBox5";
            this.facePictureBox5.Size = new System.Drawing.Size(64, 64);
            this.facePictureBox5.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.facePictureBox5.TabIndex = 13;
            this.facePictureBox5.TabStop = false;
            // 
            // showFaceCheckBox
            // 
            this.showFaceCheckBox.AutoSize = true;
            this.showFaceCheckBox.BackColor = System.Drawing.Color.Transparent;
            this.showFaceCheckBox.Enabled = false;
            this.showFaceCheckBox.Location = new System.Drawing.Point(339, 77);
            this.showFaceCheckBox.Name = "showFaceCheckBox";
            this.showFaceCheckBox.Size = new System.Drawing.Size(81, 16);
            this.showFaceCheckBox.TabIndex = 2;
            this.showFaceCheckBox.Text = "人物を表示";
            this.showFaceCheckBox.UseVisualStyleBackColor = false;
            this.showFaceCheckBox.CheckedChanged += new System.EventHandler(this.showFaceCheckBox_CheckedChanged);
            // 
            // labelFileName
            // 
            this.labelFileName.BackColor = System.Drawing.Color.Transparent;
            this.labelFileName.Location = new System.Drawing.Point(12, 114);
            this.labelFileName.Name = "labelFileName";
            this.labelFileName.Size = new System.Drawing.Size(408, 16);
            this.labelFileName.TabIndex = 15;
            this.labelFileName.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.labelFileName.Paint += new System.Windows.Forms.PaintEventHandler(this.labelFileName_Paint);
            // 
            // RefreshFoldersProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(430, 212);
            this.ControlBox = true;
            this.Controls.Add(this.labelFileName);
            this.Controls.Add(this.showFaceCheckBox);
            this.Controls.Add(this.facePictureBox5);
            this.Controls.Add(this.facePictureBox4);
            this.Controls.Add(this.facePictureBox3);
            this.Controls.Add(this.facePictureBox2);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.labelFolderPath);
            this.Controls.Add(this.facePictureBox1);
            this.Controls.Add(this.labelFileCount);
            this.Controls.Add(this.progressBarFiles);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.IconImage = ((System.Drawing.Image)(resources.GetObject("$this.IconImage")));
            this.MaximumSize = new System.Drawing.Size(432, 214);
            this.MinimumSize = new System.Drawing.Size(432, 214);
            this.Name = "RefreshFoldersProgressDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "最新の情報に更新";
            this.Shown += new System.EventHandler(this.RefreshFoldersProgressDialog_Shown);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.RefreshFoldersProgressDialog_FormClosing);
            this.Controls.SetChildIndex(this.progressBarFiles, 0);
            this.Controls.SetChildIndex(this.labelFileCount, 0);
            this.Controls.SetChildIndex(this.facePictureBox1, 0);
            this.Controls.SetChildIndex(this.labelFolderPath, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.Controls.SetChildIndex(this.TitlePanel, 0);
            this.Controls.SetChildIndex(this.facePictureBox2, 0);
            this.Controls.SetChildIndex(this.facePictureBox3, 0);
            this.Controls.SetChildIndex(this.facePictureBox4, 0);
            this.Controls.SetChildIndex(this.facePictureBox5, 0);
            this.Controls.SetChildIndex(this.showFaceCheckBox, 0);
            this.Controls.SetChildIndex(this.labelFileName, 0);
            ((System.ComponentModel.ISupportInitialize)(this.facePictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.facePictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.facePictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.facePictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.facePictureBox5)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        /// <summary>
        /// Gives outside code the designer-created worker, so it can attach its handlers before the
        /// dialog is shown; the worker is started in Shown.
        /// </summary>
        public System.ComponentModel.BackgroundWorker RefreshBackgroundWorker
        {
            get
            {
                return refreshBackgroundWorker;
            }
        }

        /// <summary>
        /// Clears the cancel flag so each showing starts not cancelled, and applies whatever
        /// EnableCancelButton value the caller set before showing.
        /// </summary>
        private void RefreshFoldersProgressDialog_Shown(object sender, EventArgs e)
        {
            // init
            m_canceling = false;

            // enable cancel button
            this.buttonCancel.Enabled = this.m_enableCancelButton;

            // The close wait in FormClosing depends on this time being taken before the worker
            // starts; the worker receives the dialog itself as its argument.
            m_startTime = DateTime.Now;
            // Shown fires once, so the worker is started once per showing; calling RunWorkerAsync
            // while it is still busy would throw.
            RefreshBackgroundWorker.RunWorkerAsync(this);
        }


        /// <summary>
        /// Called from the worker thread through RefreshProcessEventArgs.Invoke. Invoke blocks the
        /// worker until the UI thread has handled the step, so progress steps are shown in order.
        /// </summary>
        public void RefreshProcessRedraw(RefreshProcessEventArgs args)
        {
            // On the worker thread this runs the same method again on the UI thread. Because args
            // is a copy, the worker can go on changing its own instance without changing what is
            // drawn.
            if (this.InvokeRequired)
            {
                this.Invoke(new RefreshProcessEventHandler(this.RefreshProcessRedraw), new object[] { args });
            }
            else
            {
                // Stages with no case, such as None, leave the screen unchanged.
                switch (args.Type)
                {
                    case RefreshProcessEventArgs.ProcessType.ProcessBegin:
                        RefreshProcessRedrawProcessBegin(args);
                        break;
                    case RefreshProcessEventArgs.ProcessType.CheckFileStart:
                        RefreshProcessRedrawCheckFileStart(args);
                        break;
                    case RefreshProcessEventArgs.ProcessType.CheckFileEnd:
                        RefreshProcessRedrawCheckFileEnd(args);
                        break;
                    case RefreshProcessEventArgs.ProcessType.RefreshFolderStart:
                        RefreshProcessRedrawRefreshFolderStart(args);
                        break;
                    case RefreshProcessEventArgs.ProcessType.RefreshFileStart:
                        RefreshProcessRedrawRefreshFileStart(args);
                        break;
                    case RefreshProcessEventArgs.ProcessType.RefreshFileEnd:
                        RefreshProcessRedrawRefreshFileEnd(args);
                        break;
                    case RefreshProcessEventArgs.ProcessType.RefreshFolderEnd:
                        RefreshProcessRedrawRefreshFolderEnd(args);
                        break;
                    case RefreshProcessEventArgs.ProcessType.DataSaveStart:
                        RefreshProcessRedrawDataSaveStart(args);
                        break;
                    case RefreshProcessEventArgs.ProcessType.DataSaveEnd:
                        RefreshProcessRedrawDataSaveEnd(args);
                        break;
                    case RefreshProcessEventArgs.ProcessType.ProcessFinish:
                        RefreshProcessRedrawProcessFinish(args);
                        break;
                }
            }
        }

        /// <summary>
        /// The begin, check-start, save-start and save-end stages only write a log line and change
        /// nothing on screen.
        /// </summary>
        private void RefreshProcessRedrawProcessBegin(RefreshProcessEventArgs args)
        {
            PhotoApplication.OutputLog("処理開始");
        }

        private void RefreshProcessRedrawCheckFileStart(RefreshProcessEventArgs args)
        {
            PhotoApplication.OutputLog("ファイルチェック開始");
        }

        private void RefreshProcessRedrawCheckFileEnd(RefreshProcessEventArgs args)
        {
            PhotoApplication.OutputLog("ファイルチェック終了");
            // Faces are shown and can be toggled only when face import is on for this run.
            this.showFaceCheckBox.Checked = args.ImportFaceFlag;
            this.showFaceCheckBox.Enabled = args.ImportFaceFlag;
        }

        private void RefreshProcessRedrawRefreshFolderStart(RefreshProcessEventArgs args)
        {
            PhotoApplication.OutputLog("フォルダ処理開始");
            // Maximum is set before Value; ProgressBar throws if Value is outside the current
            // Minimum..Maximum range, e.g. FileNow 10 against an old Maximum of 5.
            this.progressBarFiles.Maximum = args.FileAll;
            this.progressBarFiles.Value = args.FileNow;
            // Shows the same numbers as the bar; for example, FileNow 3 and FileAll 12 give
            // "3/12".
            this.labelFileCount.Text = String.Format("{0}/{1}", args.FileNow, args.FileAll);
        }

        /// <summary>
        /// Only the path labels change here; the bar and count wait until RefreshFileEnd for the
        /// same file.
        /// </summary>
        private void RefreshProcessRedrawRefreshFileStart(RefreshProcessEventArgs args)
        {
            PhotoApplication.OutputLog("ファイル処理開始");
            // Setting Text invalidates each label, and its custom Paint handler redraws the path
            // with a middle ellipsis.
            this.labelFolderPath.Text = args.FolderPath;
            this.labelFileName.Text = args.FileName;
        }

        /// <summary>
        /// Moves the bar, refreshes the thumbnails when face display is on, and then updates the
        /// count label.
        /// </summary>
        private void RefreshProcessRedrawRefreshFileEnd(RefreshProcessEventArgs args)
        {
            PhotoApplication.OutputLog("ファイル処理終了");
            // As at folder start, Maximum is assigned first, so FileNow has to fall within
            // 0..FileAll.
            this.progressBarFiles.Maximum = args.FileAll;
            this.progressBarFiles.Value = args.FileNow;
            // Thumbnails refresh only when faces are shown and the first path is non-empty; an
            // empty first entry leaves the previous faces on screen.
            if (this.showFaceCheckBox.Checked && !(args.FaceImagePath == null || args.FaceImagePath.Length == 0 || String.IsNullOrEmpty(args.FaceImagePath[0])))
            {
                try
                {
                    // Box order matches index order, so FaceImagePath[0] appears leftmost and
                    // FaceImagePath[4] rightmost.
                    PictureBox[] fpb = {  this.facePictureBox1, this.facePictureBox2, this.facePictureBox3, this.facePictureBox4, this.facePictureBox5 };
                    // Fills at most five boxes. Boxes past FaceImagePath.Length are cleared, so 2
                    // paths leave boxes 3 to 5 empty.
                    for (int i = 0; i < 5; i++)
                    {
                        // Each box is cleared just before its own load. If loading fails at i=2,
                        // boxes 1 and 2 show the new faces, box 3 is empty and boxes 4 and 5 keep
                        // the old ones, because the loop stops at the catch.
                        fpb[i].Image = null;
                        if (i < args.FaceImagePath.Length)
                        {
                            // A Bitmap built from a path keeps that file open until it is
                            // disposed; the using block disposes it right after the copy is made.
                            using (Bitmap CurrentImage = new Bitmap(args.FaceImagePath[i]))
                            {
                                // The copy is independent of the file, so the source can be
                                // released when the using block ends.
                                Bitmap bmpInmemory = new Bitmap(CurrentImage);//copy the image to use the disposed image
                                fpb[i].Image = bmpInmemory;
                            }
                        }
                    }
                }
                catch (ArgumentException)
                {
                    //If the face image is still saving at this point, loading it 
                    //throws an exception of not knowing the image path.  We need to catch the exception here
                    //so that the execution can continue.
                }

            }
            // The count updates even when faces are hidden or an image failed to load.
            this.labelFileCount.Text = String.Format("{0}/{1}", args.FileNow, args.FileAll);
        }

        /// <summary>
        /// Applies the final counts for the folder in the same order as at folder start, with
        /// Maximum set before Value.
        /// </summary>
        private void RefreshProcessRedrawRefreshFolderEnd(RefreshProcessEventArgs args)
        {
            PhotoApplication.OutputLog("フォルダ処理終了");
            this.progressBarFiles.Maximum = args.FileAll;
            this.progressBarFiles.Value = args.FileNow;
            this.labelFileCount.Text = String.Format("{0}/{1}", args.FileNow, args.FileAll);
        }

        private void RefreshProcessRedrawDataSaveStart(RefreshProcessEventArgs args)
        {
            PhotoApplication.OutputLog("保存処理開始");
        }

        private void RefreshProcessRedrawDataSaveEnd(RefreshProcessEventArgs args)
        {
            PhotoApplication.OutputLog("保存処理終了");
        }

        private void RefreshProcessRedrawProcessFinish(RefreshProcessEventArgs args)
        {
            PhotoApplication.OutputLog("処理終了");
            // Forces cancel back on so the closing handler does not reject the final close.
            m_enableCancelButton = true;
            // The MessageBox is modal and owned by this dialog, so the event is not set and the
            // worker's Invoke does not return until the user dismisses it.
            if (m_canShowInvalidFilesExistMessage && args.InvalidFilesExist)
            {
                MessageBox.Show(this, PhotoResources.GetString("RefreshFoldersProgressDialog.FindInvalidFilesMessage"), PhotoResources.GetString("ApplicationName"));
            }
            // Set before Close so the wait loop in FormClosing ends; without it, closing from here
            // would spin forever.
            m_closeEvent.Set();
            // If the user already started a close, that FormClosing is still pumping in the wait
            // loop; calling Close again here would only re-enter it.
            if (!m_canceling)
            {
                this.Close();
            }
        }

        /// <summary>
        /// Uses the same FormClosing path as the title-bar close: cancelling means setting the flag
        /// and waiting for ProcessFinish, not stopping the worker directly.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Written on the UI thread in FormClosing and Shown. It is read from the worker thread
        /// through Cancel, and by ProcessFinish to decide whether to call Close.
        /// </summary>
        private Boolean m_canceling;
        private DateTime m_startTime;

        /// <summary>
        /// Holds the default DateTime until the first Shown, and then the moment just before the
        /// worker was started.
        /// </summary>
        public DateTime StartTime
        {
            get
            {
                return m_startTime;
            }
        }

        /// <summary>
        /// Read at Shown for the button's Enabled state and at every close attempt. Changing it
        /// after Shown gates closing but does not re-enable or disable the button.
        /// </summary>
        private Boolean m_enableCancelButton;

        public Boolean EnableCancelButton
        {
            get
            {
                return m_enableCancelButton;
            }
            set
            {
                m_enableCancelButton = value;
            }
        }

        private System.Threading.AutoResetEvent m_closeEvent;
        private Boolean m_autoClose;
        private Boolean m_canShowInvalidFilesExistMessage;
        /// <summary>
        /// Only stored and returned through the RefreshTarget property; nothing in this class reads
        /// it.
        /// </summary>
        private RefreshTarget m_refreshTarget;

        /// <summary>
        /// Closing blocks until ProcessFinish sets m_closeEvent, pumping messages so the worker's
        /// marshalled redraw calls keep running instead of deadlocking on Invoke. When cancel is
        /// disabled the close is refused outright.
        /// </summary>
        private void RefreshFoldersProgressDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Refusing here blocks every close, the user's included; ProcessFinish sets the flag
            // back to true before its own Close so the final close goes through.
            if (!m_enableCancelButton)
            {
                e.Cancel = true;
            }
            else
            {
                // Set before the wait so the worker can see Cancel as true while this handler is
                // still pumping.
                m_canceling = true;
                // Disabled so the user cannot click again while the wait loop processes input.
                this.buttonCancel.Enabled = false;

                // A close not started by the user, such as the one issued from ProcessFinish,
                // suppresses the invalid-files message for the rest of the run.
                if (e.CloseReason != CloseReason.UserClosing)
                {
                    m_canShowInvalidFilesExistMessage = false;
                }

                // Checked with a zero timeout first so a close arriving after ProcessFinish
                // returns at once without pumping.
                if (!m_closeEvent.WaitOne(0, false))
                {
                    do
                    {
                        // Processes queued messages, including the worker's marshalled Invoke
                        // calls; one of these is the ProcessFinish stage that sets the event and
                        // ends this loop.
                        Application.DoEvents();
                    } while (!m_closeEvent.WaitOne(0, false));
                }
            }
        }

        /// <summary>
        /// A plain get/set pair; the dialog itself never uses the value.
        /// </summary>
        public RefreshTarget RefreshTarget
        {
            get { return m_refreshTarget; }
            set { m_refreshTarget = value; }
        }

        private void showFaceCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking clears every face box; checking again shows faces only from the next
            // file-end step.
            if (!this.showFaceCheckBox.Checked)
            {
                PictureBox[] fpb = {this.facePictureBox1, this.facePictureBox2, this.facePictureBox3, this.facePictureBox4, this.facePictureBox5 };
                for (int i = 0; i < 5; i++)
                {
                    fpb[i].Image = null; //メモリリーク
                }
            }
        }

        /// <summary>
        /// Custom paint trims long paths with a middle ellipsis on one line, which a plain Label
        /// cannot do.
        /// </summary>
        private void labelFolderPath_Paint(object sender, PaintEventArgs e)
        {
            // The StringFormat keeps the text on one line, centred vertically, and trims it with
            // EllipsisPath, so the start and end of a long path stay visible.
            StringFormat format = new StringFormat();
            format.Trimming = StringTrimming.EllipsisPath;
            format.LineAlignment = StringAlignment.Center;
            format.FormatFlags = StringFormatFlags.NoWrap;
            Brush brush = new SolidBrush(labelFolderPath.ForeColor);
            // Paints the background first, which covers the text the Label has already drawn, so
            // only the trimmed version is visible.
            InvokePaintBackground(labelFolderPath, e);
            // The label is 408x16 with no padding, so the trimmed text fills the whole client
            // area.
            RectangleF rc = labelFolderPath.ClientRectangle;
            e.Graphics.DrawString(labelFolderPath.Text, labelFolderPath.Font, brush, rc, format);
        }

        /// <summary>
        /// Same trimming and painting as labelFolderPath_Paint, applied to the file-name label.
        /// </summary>
        private void labelFileName_Paint(object sender, PaintEventArgs e)
        {
            StringFormat format = new StringFormat();
            format.Trimming = StringTrimming.EllipsisPath;
            format.LineAlignment = StringAlignment.Center;
            format.FormatFlags = StringFormatFlags.NoWrap;
            Brush brush = new SolidBrush(labelFileName.ForeColor);
            InvokePaintBackground(labelFileName, e);
            RectangleF rc = labelFileName.ClientRectangle;
            e.Graphics.DrawString(labelFileName.Text, labelFileName.Font, brush, rc, format);
        }

        /// <summary>
        /// Designer components are disposed first; the finally block makes sure the base disposal
        /// still runs if that throws.
        /// </summary>
        protected override void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            // Called with true from the constructor's failure path and from a normal Dispose, and
            // disposes the designer container if one was created.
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
                    base.Dispose(true);
                }
            }
            else
            {
                // A finalizer-style call with false skips the managed components and only passes
                // the call to the base class.
                base.Dispose(false);
            }
        }

        /// <summary>
        /// Designer-created controls that InitializeComponent assigns; each handler in this class
        /// assumes that assignment has already happened.
        /// </summary>
        private System.Windows.Forms.ProgressBar progressBarFiles;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label labelFolderPath;
        private System.ComponentModel.BackgroundWorker refreshBackgroundWorker;
        private System.Windows.Forms.PictureBox facePictureBox1;
        private System.Windows.Forms.Label labelFileCount;
        private System.Windows.Forms.PictureBox facePictureBox2;
        private System.Windows.Forms.PictureBox facePictureBox5;
        private System.Windows.Forms.CheckBox showFaceCheckBox;
        private System.Windows.Forms.Label labelFileName;
        private System.Windows.Forms.PictureBox facePictureBox3;
        private System.Windows.Forms.PictureBox facePictureBox4;
    }
}
