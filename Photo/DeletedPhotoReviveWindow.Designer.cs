namespace Com.Pelvitia.PC.MediaSurfing2.Photo
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using System.Drawing;
    using System.ComponentModel;

    using Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls;
    using Com.Pelvitia.PC.MediaSurfing2.Core;
	
	public class DeletedPhotoReviveWindow : SubWindowBase
	{
		private System.ComponentModel.Container components;
		private ImageListControl DeletedPhotoImageListControl;
		private Button CancelButton;
		private Button AcceptButton;
		private Button AllReviveButton;
		private List<PhotoInfo.PhotoInfoID> m_excludePhotoList;

		public DeletedPhotoReviveWindow(List<PhotoInfo.PhotoInfoID> excludePhotoList)
		{
			InitializeComponent();
			
			this.m_excludePhotoList = excludePhotoList;
			
			// ImageList の ThumnailBitmap を消去
			Bitmap emptyBitmap = new Bitmap(1, 1);
			using (Graphics gf = Graphics.FromImage(emptyBitmap))
			{
				gf.Clear(System.Drawing.Color.Transparent);
			}
			
			List<PhotoInfo.PhotoInfoID> deletedExcludePhotoList = new List<PhotoInfo.PhotoInfoID>();
			
			//全アイテムの画像として何も登録されていない画像をセットする
			this.DeletedPhotoImageListControl.Items.Clear();

			foreach(PhotoInfo.PhotoInfoID excludePhotoID in this.m_excludePhotoList)
			{
				if(!PhotoApplication.Instance.Items.ContainsKey(excludePhotoID.Path))
				{
					// カタログから見つからない配下の場合は非表示リストを見直す
					deletedExcludePhotoList.Add(excludePhotoID);
				}
				else
				{
					// カタログから取得した場合は、パスや日付により適切に取得できているものかどうかを確認
					Photo.PhotoInfo photoInfo = PhotoApplication.Instance.Items[excludePhotoID.Path];
					if(!photoInfo.PhotoInfoIDEquals(excludePhotoID))
					{
						// カタログから見つかったとしてもオブジェクトIDによる比較の結果それがカタログ上に登録されている写真と不一致の場合には、除外リストから除去する
						deletedExcludePhotoList.Add(excludePhotoID);
						continue;
					}

					string imagePath = photoInfo.ThumbPath;
            
					// 保存先のパスが無しだったら空の画像、有ったら指定されたパスから取得
					if (!string.IsNullOrEmpty(imagePath) && System.IO.File.Exists(imagePath))
					{
						ImageListControl.ImageListItem imageListItem = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.ImageListControl.ImageListItem(imagePath);

						this.DeletedPhotoImageListControl.Items.Add(imageListItem);
					}
					else
					{
						ImageListControl.ImageListItem imageListItem = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.ImageListControl.ImageListItem(emptyBitmap); // 画像を取得できなかった
						this.DeletedPhotoImageListControl.Items.Add(imageListItem);
					}
				}
			}
			
			// 除外条件リストから冗長なエンティティを除去
			foreach(PhotoInfo.PhotoInfoID deletedPhotoInfoID in deletedExcludePhotoList)
			{
				this.m_excludePhotoList.Remove(deletedPhotoInfoID);
			}

			if (this.m_excludePhotoList.Count == 0)
			{
				// 複活できるものが全然ないので全て復活ボタンを無効化
				this.AllReviveButton.Enabled = false;
			}
		}

		public DeletedPhotoReviveWindow()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeletedPhotoReviveWindow));
			this.CancelButton = new System.Windows.Forms.Button();
			this.AcceptButton = new System.Windows.Forms.Button();
			this.DeletedPhotoImageListControl = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.ImageListControl();
			this.AllReviveButton = new System.Windows.Forms.Button();
			this.SuspendLayout();

			this.TitlePanel.Size = new System.Drawing.Size(382, 22);

			this.CancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.CancelButton.Location = new System.Drawing.Point(563, 218);
			this.CancelButton.Name = "CancelButton";
			this.CancelButton.Size = new System.Drawing.Size(68, 24);
			this.CancelButton.TabIndex = 3;
			this.CancelButton.Text = "キャンセル";
			this.CancelButton.UseVisualStyleBackColor = true;
			this.CancelButton.Click += new System.EventHandler(this.CancelButton_Click);

			this.AcceptButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.AcceptButton.Enabled = false;
			this.AcceptButton.Location = new System.Drawing.Point(484, 218);
			this.AcceptButton.Name = "AcceptButton";
			this.AcceptButton.Size = new System.Drawing.Size(68, 24);
			this.AcceptButton.TabIndex = 2;
			this.AcceptButton.Text = "OK";
			this.AcceptButton.UseVisualStyleBackColor = true;
			this.AcceptButton.Click += new System.EventHandler(this.AcceptButton_Click);

			this.DeletedPhotoImageListControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.DeletedPhotoImageListControl.BackColor = System.Drawing.Color.Transparent;
			this.DeletedPhotoImageListControl.Font = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(128)));
			this.DeletedPhotoImageListControl.Location = new System.Drawing.Point(13, 37);
			this.DeletedPhotoImageListControl.Margin = new System.Windows.Forms.Padding(4);
			this.DeletedPhotoImageListControl.Name = "DeletedPhotoImageListControl";
			this.DeletedPhotoImageListControl.Size = new System.Drawing.Size(616, 168);
			this.DeletedPhotoImageListControl.TabIndex = 1;
			this.DeletedPhotoImageListControl.SelectChanged += new System.EventHandler(this.DeletedPhotoImageListControl_SelectChanged);

			this.AllReviveButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.AllReviveButton.Location = new System.Drawing.Point(405, 218);
			this.AllReviveButton.Name = "AllReviveButton";
			this.AllReviveButton.Size = new System.Drawing.Size(68, 24);
			this.AllReviveButton.TabIndex = 5;
			this.AllReviveButton.Text = "全て復活";
			this.AllReviveButton.UseVisualStyleBackColor = true;
			this.AllReviveButton.Click += new System.EventHandler(this.AllReviveButton_Click);

			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(642, 248);
			this.ControlBox = true;
			this.Controls.Add(this.AllReviveButton);
			this.Controls.Add(this.DeletedPhotoImageListControl);
			this.Controls.Add(this.CancelButton);
			this.Controls.Add(this.AcceptButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.IconImage = ((System.Drawing.Image)(resources.GetObject("$this.IconImage")));
			this.Name = "DeletedPhotoReviveWindow";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "非表示写真の復活";
			this.Controls.SetChildIndex(this.TitlePanel, 0);
			this.Controls.SetChildIndex(this.AcceptButton, 0);
			this.Controls.SetChildIndex(this.CancelButton, 0);
			this.Controls.SetChildIndex(this.DeletedPhotoImageListControl, 0);
			this.Controls.SetChildIndex(this.AllReviveButton, 0);
			this.ResumeLayout(false);
		}
		
		private void DeletedPhotoImageListControl_SelectChanged(object sender, System.EventArgs e)
		{
			List<int> cursels = this.DeletedPhotoImageListControl.SelectedIndices;
			
			if (cursels != null && cursels.Count > 0)
			{
				this.AcceptButton.Enabled = true;
			}
			else
			{
				this.AcceptButton.Enabled = false;
			}
		}
		
		private void AcceptButton_Click(object sender, EventArgs e)
		{
			List<int> indices = this.DeletedPhotoImageListControl.SelectedIndices;

			if (indices != null)
			{			
				for (int icnt = indices.Count - 1; icnt >= 0; icnt--)
				{
					// 選択されているものを除外リストから削除
					this.m_excludePhotoList.RemoveAt(indices[icnt]);
				}
			}

			this.DialogResult = DialogResult.OK;
		}
		
		private void CancelButton_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.Cancel;
		}

		private void AllReviveButton_Click(object sender, EventArgs e)
		{
			// 除外リストを全て削除
			this.m_excludePhotoList.Clear();
		
			this.DialogResult = DialogResult.OK;
		}

	}
}
