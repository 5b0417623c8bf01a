using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	partial class DepthScrollBar
	{
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// 使用中のリソースをすべてクリーンアップします。
		/// </summary>
		/// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				try
				{
					// コンポーネントの破棄
					DisposeComponents();
				}
				finally
				{
					// フォームの破棄
					base.Dispose( true );
				}
			}
			else
			{
				base.Dispose( false );
			}
		}

		#region Windows フォーム デザイナで生成されたコード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DepthScrollBar));
			this.toolTip1 = new System.Windows.Forms.ToolTip( this.components );
			this.BottomMostButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
			this.TopMostButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageButton();
			this.DateShowButton = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.StateImageCheckBox();
			this.DummyPanel = new System.Windows.Forms.Panel();
			this.VscrollBar = new System.Windows.Forms.VScrollBar();
			this.InfoLabel = new System.Windows.Forms.Label();
			this.UpperPanel = new System.Windows.Forms.Panel();
			this.SizeChangePanel = new System.Windows.Forms.Panel();
			this.LowerPanel = new System.Windows.Forms.Panel();
			this.CenterPanel = new System.Windows.Forms.Panel();
			this.ServiceManager = new Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.ServiceManager(this.components);
			this.UpperPanel.SuspendLayout();
			this.LowerPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// BottomMostButton
			// 
			resources.ApplyResources(this.BottomMostButton, "BottomMostButton");
			this.BottomMostButton.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("BottomMostButton.MouseOnImage")));
			this.BottomMostButton.Name = "BottomMostButton";
			this.BottomMostButton.NormalImage = ((System.Drawing.Image)(resources.GetObject("BottomMostButton.NormalImage")));
			this.BottomMostButton.PushImage = ((System.Drawing.Image)(resources.GetObject("BottomMostButton.PushImage")));
			this.toolTip1.SetToolTip(this.BottomMostButton, resources.GetString("BottomMostButton.ToolTip"));
			this.BottomMostButton.UseVisualStyleBackColor = true;
			this.BottomMostButton.Click += new System.EventHandler(this.BottomMostButton_Click);
			// 
			// TopMostButton
			// 
			resources.ApplyResources(this.TopMostButton, "TopMostButton");
			this.TopMostButton.MouseOnImage = ((System.Drawing.Image)(resources.GetObject("TopMostButton.MouseOnImage")));
			this.TopMostButton.Name = "TopMostButton";
			this.TopMostButton.NormalImage = ((System.Drawing.Image)(resources.GetObject("TopMostButton.NormalImage")));
			this.TopMostButton.PushImage = ((System.Drawing.Image)(resources.GetObject("TopMostButton.PushImage")));
			this.toolTip1.SetToolTip(this.TopMostButton, resources.GetString("TopMostButton.ToolTip"));
			this.TopMostButton.UseVisualStyleBackColor = true;
			this.TopMostButton.Click += new System.EventHandler(this.TopMostButton_Click);
			// 
			// DateShowButton
			// 
			this.DateShowButton.CheckedDisabledImage = ((System.Drawing.Image)(resources.GetObject("DateShowButton.CheckedDisabledImage")));
			this.DateShowButton.CheckedMouseDownImage = ((System.Drawing.Image)(resources.GetObject("DateShowButton.CheckedMouseDownImage")));
			this.DateShowButton.CheckedMouseOnImage = ((System.Drawing.Image)(resources.GetObject("DateShowButton.CheckedMouseOnImage")));
			this.DateShowButton.CheckedNormalImage = ((System.Drawing.Image)(resources.GetObject("DateShowButton.CheckedNormalImage")));
			resources.ApplyResources(this.DateShowButton, "DateShowButton");
			this.DateShowButton.Name = "DateShowButton";
			this.toolTip1.SetToolTip(this.DateShowButton, resources.GetString("DateShowButton.ToolTip"));
			this.DateShowButton.UncheckedDisabledImage = ((System.Drawing.Image)(resources.GetObject("DateShowButton.UncheckedDisabledImage")));
			this.DateShowButton.UncheckedMouseDownImage = ((System.Drawing.Image)(resources.GetObject("DateShowButton.UncheckedMouseDownImage")));
			this.DateShowButton.UncheckedMouseOnImage = ((System.Drawing.Image)(resources.GetObject("DateShowButton.UncheckedMouseOnImage")));
			this.DateShowButton.UncheckedNormalImage = ((System.Drawing.Image)(resources.GetObject("DateShowButton.UncheckedNormalImage")));
			this.DateShowButton.UseVisualStyleBackColor = true;
			this.DateShowButton.Click += new System.EventHandler(this.DateShowButton_Click);
			// 
			// DummyPanel
			// 
			resources.ApplyResources(this.DummyPanel, "DummyPanel");
			this.DummyPanel.BackColor = System.Drawing.SystemColors.Control;
			this.DummyPanel.Name = "DummyPanel";
			// 
			// VscrollBar
			// 
			resources.ApplyResources(this.VscrollBar, "VscrollBar");
			this.VscrollBar.LargeChange = 14;
			this.VscrollBar.Maximum = 23;
			this.VscrollBar.Name = "VscrollBar";
			this.VscrollBar.Value = 23;
			this.VscrollBar.ValueChanged += new System.EventHandler(this.VscrollBar_ValueChanged);
			// 
			// InfoLabel
			// 
			resources.ApplyResources(this.InfoLabel, "InfoLabel");
			this.InfoLabel.BackColor = System.Drawing.Color.Transparent;
			this.InfoLabel.ForeColor = System.Drawing.Color.FromArgb(69, 162, 248);
			this.InfoLabel.Name = "InfoLabel";
			// 
			// UpperPanel
			// 
			this.UpperPanel.BackColor = System.Drawing.Color.FromArgb(127, 0, 0);
			resources.ApplyResources(this.UpperPanel, "UpperPanel");
			this.UpperPanel.Controls.Add(this.BottomMostButton);
			this.UpperPanel.Controls.Add(this.SizeChangePanel);
			this.UpperPanel.Name = "UpperPanel";
			this.UpperPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.UpperPanel_MouseUp);
			// 
			// SizeChangePanel
			// 
			this.SizeChangePanel.BackColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.SizeChangePanel, "SizeChangePanel");
			this.SizeChangePanel.Name = "SizeChangePanel";
			this.SizeChangePanel.MouseLeave += new System.EventHandler(this.SizeChangePanel_MouseLeave);
			this.SizeChangePanel.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SizeChangePanel_MouseDown);
			this.SizeChangePanel.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SizeChangePanel_MouseMove);
			this.SizeChangePanel.MouseEnter += new System.EventHandler(this.SizeChangePanel_MouseEnter);
			this.SizeChangePanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.SizeChangePanel_MouseUp);
			// 
			// LowerPanel
			// 
			resources.ApplyResources(this.LowerPanel, "LowerPanel");
			this.LowerPanel.Controls.Add(this.TopMostButton);
			this.LowerPanel.Controls.Add(this.DateShowButton);
			this.LowerPanel.Controls.Add(this.InfoLabel);
			this.LowerPanel.Name = "LowerPanel";
			this.LowerPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.LowerPanel_MouseUp);
			// 
			// CenterPanel
			// 
			resources.ApplyResources(this.CenterPanel, "CenterPanel");
			this.CenterPanel.Name = "CenterPanel";
			this.CenterPanel.MouseUp += new System.Windows.Forms.MouseEventHandler(this.CenterPanel_MouseUp);
			// 
			// ServiceManager
			// 
			this.ServiceManager.DisplayModeImage = null;
			this.ServiceManager.DisplayName = "ServiceManager";
			this.ServiceManager.GridViewItemSize = Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.ThumbnailSize.Small;
			this.ServiceManager.SelectedObjectsChanged += new System.EventHandler<Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.ServiceEventArgs>(this.ServiceManager_SelectedObjectsChanged);
			// 
			// DepthScrollBar
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.Color.FromArgb(127, 0, 0);
			resources.ApplyResources(this, "$this");
			this.ControlBox = false;
			this.Controls.Add(this.DummyPanel);
			this.Controls.Add(this.VscrollBar);
			this.Controls.Add(this.CenterPanel);
			this.Controls.Add(this.UpperPanel);
			this.Controls.Add(this.LowerPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "DepthScrollBar";
			this.ShowInTaskbar = false;
			this.TransparencyKey = System.Drawing.Color.FromArgb(127, 0, 0);
			this.UpperPanel.ResumeLayout(false);
			this.LowerPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}

		/// <summary>
		/// メンバフィールドを初期化します。
		/// </summary>
		private void InitializeMyMembers()
		{
			// リソースマネージャー
			CommonControlsResources controlsResources = null;
			try
			{
				// 表示パーツの追加 ------------------------------

				// 初期化
				this.m_horizontalMargin = 8;
				this.m_verticalMargin = 10;
				this.m_verticalGap = 16;
				this.m_viewDateOnDepthPanel = CommonSettings.Instance.ViewDateOnDepthPanel;
				this.DateShowButton.Checked = m_viewDateOnDepthPanel;

				// リソースマネージャー
				controlsResources = new CommonControlsResources();

				// 仮想心棒の手前イメージ
				this.m_leftFrontImage = (Image)controlsResources.GetObject("zp-curmkl");
				this.m_rightFrontImage = (Image)controlsResources.GetObject("zp-curmkr");

				// 深度スクロールバー用の描画領域
				m_zplaneViewArea = new DoubleBufferedControl();
				m_zplaneViewArea.Location = DummyPanel.Location;
				m_zplaneViewArea.Size = DummyPanel.Size;
				m_zplaneViewArea.BackColor = Color.FromArgb(255, 0, 47, 76);
				m_zplaneViewArea.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left);
				m_zplaneViewArea.Paint += new PaintEventHandler(ZplaneViewArea_Paint);
				m_zplaneViewArea.SizeChanged += new EventHandler(ZplaneViewArea_SizeChanged);
				m_zplaneViewArea.MouseClick += new MouseEventHandler(ZplaneViewArea_MouseClick);
				m_zplaneViewArea.MouseMove += new MouseEventHandler(ZplaneViewArea_MouseMove);
				m_zplaneViewArea.KeyDown += new KeyEventHandler(ZplaneViewArea_KeyDown);
				m_zplaneViewArea.PreviewKeyDown += new PreviewKeyDownEventHandler(ZplaneViewArea_PreviewKeyDown);
				m_zplaneViewArea.TabIndex = 1;
				m_zplaneViewArea.TabStop = true;
				this.DummyPanel.Visible = false;
				this.Controls.Add(m_zplaneViewArea);
				this.m_zplaneViewArea.BringToFront();
			}
			finally
			{
				// リソースマネージャーの後始末
				if( controlsResources != null )
				{
					controlsResources.Dispose();
				}
			}

			// 完了
		}
		#endregion

		/// <summary>
		/// GridViewのスクロールイベント処理を行います。
		/// </summary>
		/// <param name="sender">それは送信者です。</param>
		/// <param name="e">これがイベントデータです。</param>
		private void GridView_Scroll(object sender, System.EventArgs e)
		{
			if (m_allTableInfoList != null && m_allTableInfoList.Count > 0)
			{
				int topmostIdx = 0;

				GridView3DTable front = m_GridView.Controller.FrontTable;

				if (front != null)
				{
					foreach (GridView3DTableInfo info in m_allTableInfoList)
					{
						if (info.HasItem && front.PhysicalZPosition == info.Table.PhysicalZPosition && front.Group.Equals(info.Table.Group))
						{
							break;
						}
						else
						{
							topmostIdx++;
						}
					}

					if (topmostIdx < m_allTableInfoList.Count && m_allTableInfoList[topmostIdx].HasItem)
					{
						this.m_viewPoint = topmostIdx;
						ShowTopmostZplane(topmostIdx);
					}
				}
			}
		}

		/// <summary>
		/// Z平面一覧の描画領域サイズ変更イベント
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void ZplaneViewArea_SizeChanged(object sender, System.EventArgs e)
		{
			// 1画面あたりのItem数再計算
			VscrollBar.LargeChange = (m_zplaneViewArea.Height - m_verticalMargin * 2) / VerticalGap;

			// Valueの位置を調整
			if (VscrollBar.Value > VscrollBar.Maximum - VscrollBar.LargeChange + 1)
			{
				VscrollBar.Value = VscrollBar.Maximum - VscrollBar.LargeChange + 1;
			}

			// 仮想心棒が一番上になるように表示する
			ShowTopmostZplane(this.m_viewPoint);
		}

		/// <summary>
		/// Z平面一覧の描画領域のマウスクリックイベント
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void ZplaneViewArea_MouseClick(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (m_allTableInfoList != null && m_allTableInfoList.Count > 0)
			{
				int tempItemYPos, tmpItemYPosBottom, tmpItemYPosTop;
				int topPosition = VscrollBar.Value;
				int lastPosition = VscrollBar.Maximum - VscrollBar.LargeChange + 1;
				int zPlaneCountheight = m_zplaneViewArea.Height - VerticalMargin;

				int zPlaneCount = 0;
				foreach (GridView3DTableInfo info in m_allTableInfoList)
				{
					if (info.HasItem)
					{
						tempItemYPos = (zPlaneCountheight) - VerticalGap * (zPlaneCount - lastPosition + topPosition);
						tmpItemYPosTop = tempItemYPos - VerticalGap / 2;
						if (e.Y >= tmpItemYPosTop)
						{
							tmpItemYPosBottom = tempItemYPos + VerticalGap / 2;
							if (e.Y <= tmpItemYPosBottom)
							{
								this.m_viewPoint = zPlaneCount;
								if (m_viewPoint >= m_allTableInfoList.Count) break;
								JumpToTopmostZplane();

								break;
							}
						}
					}
					zPlaneCount++;
				}
			}
		}

		/// <summary>
		/// Z平面一覧の描画領域のマウス移動イベント
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void ZplaneViewArea_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
		{
			if (m_allTableInfoList != null && m_allTableInfoList.Count > 0)
			{
				int tempItemYPos, tmpItemYPosBottom, tmpItemYPosTop;
				int topPosition = VscrollBar.Value;
				int lastPosition = VscrollBar.Maximum - VscrollBar.LargeChange + 1;
				int zPlaneCountheight = m_zplaneViewArea.Height - VerticalMargin;

				int zPlaneCount = 0;
				foreach (GridView3DTableInfo info in m_allTableInfoList)
				{
					if (info.HasItem)
					{
						tempItemYPos = (zPlaneCountheight) - VerticalGap * (zPlaneCount - lastPosition + topPosition);
						tmpItemYPosTop = tempItemYPos - VerticalGap / 2;
						if (e.Y >= tmpItemYPosTop)
						{
							tmpItemYPosBottom = tempItemYPos + VerticalGap / 2;
							if (e.Y <= tmpItemYPosBottom)
							{
								this.m_viewPoint = zPlaneCount;
								if (m_viewPoint >= m_allTableInfoList.Count) break;

								this.m_zplaneViewArea.Invalidate();
								this.m_zplaneViewArea.Update();

								break;
							}
						}
					}
					zPlaneCount++;
				}
			}
		}

		/// <summary>
		/// キー押下イベント
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void ZplaneViewArea_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if (m_allTableInfoList != null && m_allTableInfoList.Count > 0)
			{
				switch (e.KeyCode)
				{
					case Keys.Enter:
						this.JumpToTopmostZplane();
						return;

					case Keys.PageUp:
						ScrollUp();
						break;

					case Keys.PageDown:
						ScrollDown();
						break;

					case Keys.End:
						m_viewPoint = m_allTableInfoList.Count - 1;
						break;

					case Keys.Home:
						m_viewPoint = 0;
						break;

					case Keys.Left:
					case Keys.Down:
						if (m_viewPoint <= 0) return;
						ZplaneDown();
						break;

					case Keys.Up:
					case Keys.Right:
						if (m_viewPoint >= m_allTableInfoList.Count - 1) return;
						ZplaneUp();
						break;

					default:
						// 何もしない
						return;
				}
				ShowTopmostZplane(this.m_viewPoint);
			}
		}

		/// <summary>
		/// キー押下イベントをキャッチします。
		/// 方向キーのイベントをキャッチしないと360°方向回転になってしまいます。
		/// 回避のための実装
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void ZplaneViewArea_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
		{
			// 方向キー等を入力キーとして扱う
			if ((e.KeyCode & Keys.Up) == Keys.Up
				|| (e.KeyCode & Keys.Right) == Keys.Right
				|| (e.KeyCode & Keys.Down) == Keys.Down
				|| (e.KeyCode & Keys.Left) == Keys.Left
				|| (e.KeyCode & Keys.PageUp) == Keys.PageUp
				|| (e.KeyCode & Keys.PageDown) == Keys.PageDown
				|| (e.KeyCode & Keys.Home) == Keys.Home
				|| (e.KeyCode & Keys.End) == Keys.End
				|| (e.KeyCode & Keys.Enter) == Keys.Enter)
			{
				e.IsInputKey = true;
			}
		}

		/// <summary>
		/// Z平面一覧の描画領域の描画イベント
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void ZplaneViewArea_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			if (m_allTableInfoList != null && m_allTableInfoList.Count > 0)
			{
				// ブラシ
				using (SolidBrush backBrush = new SolidBrush(Color.Black))
				{
					// 余白部分を黒塗る
					e.Graphics.FillRectangle(backBrush,
						new RectangleF(
						0,
						0,
						HorizontalMargin,
						m_zplaneViewArea.Height));
					e.Graphics.FillRectangle(backBrush,
						new RectangleF(
						m_zplaneViewArea.Width - HorizontalMargin,
						0,
						HorizontalMargin,
						m_zplaneViewArea.Height));


					int lastPosition = VscrollBar.Maximum - VscrollBar.LargeChange + 1;

					int topPosition = VscrollBar.Value;

					// 日付の描画位置
					int dateXPosition = 0;

					// 仮想心棒より上にはテーブルが何もないとき用
					float topYPos = float.MinValue;
					// 先頭Item
					PointF topStartPos = new PointF(HorizontalMargin + 2, float.MinValue);
					// 先頭Item
					PointF topEndPos = new PointF(m_zplaneViewArea.Width - 5 - HorizontalMargin * 2, float.MinValue);

					// テーブル数
					int zPlaneCount = 0;

					// 仮想心棒の上にテーブルがいくつ存在するか探す
					foreach (GridView3DTableInfo info in m_allTableInfoList)
					{
						if (info.HasItem)
						{
							if (info.Table.Visible)
							{
								if (topStartPos.Y == topYPos)
								{
									topStartPos.Y = m_zplaneViewArea.Height - VerticalGap * (zPlaneCount - lastPosition + topPosition) - VerticalMargin;
								}
								else
								{
									topEndPos.Y = m_zplaneViewArea.Height - VerticalGap * (zPlaneCount - lastPosition + topPosition) - VerticalMargin;
								}
							}
							else if (topEndPos.Y != topYPos)
							{
								break;
							}
						}
						zPlaneCount++;
					}

					if (topStartPos.Y != topYPos && topEndPos.Y == topYPos)
					{
						topEndPos.Y = topStartPos.Y;
					}

					if (topStartPos.Y != topYPos && topEndPos.Y != topYPos)
					{
						Pen pXPenTop = new Pen(Color.Aquamarine, 1);
						float yPosDown = topStartPos.Y;
						Rectangle recTop = new Rectangle((int)topStartPos.X, (int)(topEndPos.Y - (float)(VerticalGap / 2)), (int)topEndPos.X, (int)(yPosDown - topEndPos.Y + (float)VerticalGap));

						if (m_viewDateOnDepthPanel && m_showDateView)
						{
							recTop.Width -= s_dateWidth;
						}

						e.Graphics.DrawRectangle(pXPenTop, recTop);

						dateXPosition = (recTop.Width + recTop.X) + 2;
					}

					// 仮想心棒の色をテーブル選択有無で使い分けるため
					// 未選択時と選択時の色(色1, 色2)を用意する
					Color color1 = Color.FromArgb(255, 69, 162, 248);
					Color notSelectedBrushColor = color1;
					Color color2 = Color.FromArgb(255, 201, 248, 255);
					Color selectedBrushColor = color2;

					Pen notSelectedPen = new Pen(color1, s_lineWidth);
					Pen selectedPen = new Pen(color2, s_lineWidth);

					// 先頭Item
					PointF startPos = new PointF(HorizontalMargin, m_zplaneViewArea.Height - VerticalMargin);
					// 先頭Item
					PointF endPos = new PointF(m_zplaneViewArea.Width - HorizontalMargin, m_zplaneViewArea.Height - VerticalMargin);

					// テーブル数
					zPlaneCount = 0;

					GridView3DTable frontTable = this.m_GridView.Controller.FrontTable;
					Rectangle frontRectImg = new Rectangle(-1, -1, 0, 0);

					// 日付を表示しなければnullのまま
					StringFormat dateStrFormat = null;
					Font dateFont = null;

					// 必要な場合、 色や文字表示要素（日付用）を生成する
					if (m_viewDateOnDepthPanel && m_showDateView)
					{
						dateStrFormat = new StringFormat(StringFormat.GenericDefault);
						dateStrFormat.Alignment = StringAlignment.Center;
						dateStrFormat.LineAlignment = StringAlignment.Center;
						dateFont = new Font("MS UI Gothic", s_lineWidth - 1, FontStyle.Regular, GraphicsUnit.Pixel, 128);
					}

					// テーブル数分繰り返し
					foreach (GridView3DTableInfo info in m_allTableInfoList)
					{
						// テーブルにItemが存在していない場合(既に無いものも含む)
						if (!info.HasItem)
						{
							zPlaneCount++;
							continue;
						}

						// テーブルの横方向ポイント数
						Size physicalSize = info.Table.PhysicalSize;
						int xCount = physicalSize.Width;

						// 深度パネルに日付を表示する場合はマージンを空けて計算
						float zPlanWidth;
						if (m_viewDateOnDepthPanel && m_showDateView)
						{
							zPlanWidth = (((float)m_zplaneViewArea.Width - ((float)HorizontalMargin * 2) - 8) - s_dateWidth) / xCount;
						}
						else
						{
							zPlanWidth = ((float)m_zplaneViewArea.Width - ((float)HorizontalMargin * 2) - 8) / xCount;
						}

						startPos.Y = m_zplaneViewArea.Height - VerticalGap * (zPlaneCount - lastPosition + topPosition) - VerticalMargin;
						endPos.Y = startPos.Y;
						if (startPos.Y >= 0 - s_lineWidth)
						{
							if (startPos.Y <= m_zplaneViewArea.Height - VerticalMargin)
							{
								startPos.X = HorizontalMargin + 5;
								endPos.X = startPos.X + zPlanWidth - 2;

								// 何か表示対象のアイテムがあるかどうか
								bool hasTableItem = false;
								AxisLayoutInfo xLayoutInfo = info.Table.Group.Layout.XAxisLayoutInfo;
								foreach (int x in xLayoutInfo)
								{
									int xSize = xLayoutInfo.GetRealSizeAt(x);

									endPos.X = startPos.X + (xSize * zPlanWidth) - 2;

									List<GridView3DItem> gridPit = info.Table.FindItemsAtLogicalX(x);
									if ((gridPit != null) && (0 < gridPit.Count))
									{
										if (frontTable != null && frontTable.Equals(info.Table))
										{
											frontRectImg.X = 0;
											frontRectImg.Y = (int)(startPos.Y - s_lineWidth * 0.5);
											frontRectImg.Width = (int)s_lineWidth;
											frontRectImg.Height = frontRectImg.Width;
											frontRectImg.Inflate(-1, -1);
										}
										if (IsSelected(gridPit) == true)
										{
											e.Graphics.DrawLine(selectedPen, startPos, endPos);
											hasTableItem = true;
										}
										else
										{
											e.Graphics.DrawLine(notSelectedPen, startPos, endPos);
										}
									}

									startPos.X = endPos.X + 2;
								}

								// 深度パネルに日付テキストを描画
								if (m_viewDateOnDepthPanel && m_showDateView)
								{
									SolidBrush dateBrush;

									if (hasTableItem == true)
									{
										dateBrush = new SolidBrush(selectedBrushColor);
									}
									else
									{
										dateBrush = new SolidBrush(notSelectedBrushColor);
									}

									Rectangle dateRect = new Rectangle(dateXPosition, (int)(startPos.Y - s_lineWidth * 0.5), s_dateWidth + 1, (int)s_lineWidth);
									e.Graphics.DrawString(m_allTableInfoList[zPlaneCount].MonthDay, dateFont, dateBrush, dateRect, dateStrFormat);

									dateBrush.Dispose();
								}
							}
						}
						zPlaneCount++;
					}

					if (dateStrFormat != null)
					{
						dateStrFormat.Dispose();
					}

					if (dateFont != null)
					{
						dateFont.Dispose();
					}

					// 仮想心棒の手前イメージを描画
					if (frontRectImg.Y + frontRectImg.Height >= 0
						&& frontRectImg.Y < m_zplaneViewArea.Height)
					{
						// 描画
						e.Graphics.DrawImage(m_leftFrontImage, frontRectImg);

						// 右側に描画
						frontRectImg.X = m_zplaneViewArea.Width + (3 - HorizontalMargin * 3 / 2);

						// 描画
						e.Graphics.DrawImage(m_rightFrontImage, frontRectImg);
					}

					//仮想心棒を描画
					Pen pXPen = new Pen(Color.FromArgb(255, 37, 179, 255), 1);

					topYPos = m_zplaneViewArea.Height - VerticalGap * (m_viewPoint + (topPosition - lastPosition)) - VerticalMargin;

                    Rectangle rectLine = new Rectangle(
                        HorizontalMargin * 3 / 4 - 2,
                        (int)(topYPos - (float)(VerticalGap / 2) + 1),
                        m_zplaneViewArea.Width + (3 - HorizontalMargin * 3 / 2),
                        VerticalGap - 3);

					e.Graphics.DrawRectangle(pXPen, rectLine);

					pXPen.Dispose();

					Color color3 = Color.FromArgb(255, 37, 179, 255);

					SolidBrush brush = new SolidBrush(color3);
					
					Rectangle rect = new Rectangle(
                        HorizontalMargin / 4,
                        (int)(topYPos - (float)(VerticalGap / 2) + 1),
                        HorizontalMargin / 2 + 1,
                        VerticalGap - 2);

					e.Graphics.FillRectangle(brush, rect);

					rect.X = m_zplaneViewArea.Width + (-2 - (HorizontalMargin << 1) / 3);
					e.Graphics.FillRectangle(brush, rect);

					brush.Dispose();

					this.InfoLabel.Text = m_allTableInfoList[m_viewPoint].Description
						+ System.Environment.NewLine
						+ m_allTableInfoList[m_viewPoint].ItemCountText;
				}
			}
		}

		/// <summary>
		/// スクロールバーの値変更イベント
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void VscrollBar_ValueChanged(object sender, System.EventArgs e)
		{
			if (this.m_allTableInfoList != null && this.m_allTableInfoList.Count > 0)
			{
				m_zplaneViewArea.Invalidate();
				m_zplaneViewArea.Update();
			}
		}

		/// <summary>
		/// 仮想心棒の位置のZ平面に移動する
		/// </summary>
		private void JumpToTopmostZplane()
		{
			if (m_GridView != null && m_allTableInfoList[m_viewPoint].HasItem)
			{
				m_GridView.Controller.BringTableToFront(m_allTableInfoList[m_viewPoint].Table);
			}
			// フォーカスを戻す
			m_zplaneViewArea.Focus();
		}

		/// <summary>
		/// 指定したインデックスのZ平面が一番上に来るように表示する
		/// </summary>
		/// <param name="topMostIndex">インデックス</param>
		private void ShowTopmostZplane(int topMostIndex)
		{
			// 1件以上存在する場合
			if (m_allTableInfoList != null && m_allTableInfoList.Count > 0)
			{
				if (topMostIndex < 0)
				{
					m_viewPoint = 0;
				}
				else if (topMostIndex >= m_allTableInfoList.Count)
				{
					this.m_viewPoint = m_allTableInfoList.Count - 1;
				}
				else
				{
					m_viewPoint = topMostIndex;
				}

				int topPosition = VscrollBar.Value;

				int lastPosition = VscrollBar.Maximum - VscrollBar.LargeChange + 1;

				int murabaIndex = m_viewPoint;

				int itemYPosition = m_zplaneViewArea.Height - VerticalGap
					* (murabaIndex - lastPosition + topPosition) - VerticalMargin;

				// 1個上に行きすぎた状態
				if (itemYPosition < VerticalMargin)
				{
					while (itemYPosition < VerticalMargin)
					{
						// topPositionをどこまで減らさないといけないか計算
						// マイナスだったら0までやる

						int newItemIndex;
						int diff;

						if (murabaIndex > 0)
						{
							// その1個前のx平面が存在しないとき
							newItemIndex = murabaIndex - 1;
							if (!m_allTableInfoList[newItemIndex].HasItem)
							{
								while (newItemIndex > 0)
								{
									newItemIndex = newItemIndex - 1;
									if (m_allTableInfoList[newItemIndex].HasItem)
									{
										break;
									}
								}
							}

							diff = 1 - newItemIndex + m_viewPoint;
						}
						else
						{
							// 現時点で先頭に到達しているとき
							diff = 1;
						}

						topPosition = topPosition - diff;

						if (topPosition <= 0)
						{
							break;
						}

						murabaIndex = m_viewPoint;
						itemYPosition = m_zplaneViewArea.Height
							- VerticalGap * (murabaIndex - lastPosition + topPosition)
							- VerticalMargin;
					}
					VscrollBar.Value = Math.Max(0, topPosition);
				}
				else if (itemYPosition > m_zplaneViewArea.Height - VerticalMargin)
				{
					while (itemYPosition > m_zplaneViewArea.Height - VerticalMargin)
					{
						// topPositionをどこまで増やさないといけないか計算
						// lastPositionでストップ

						murabaIndex = m_viewPoint;
						int newItemIndex;
						int diff;

						if (murabaIndex < m_allTableInfoList.Count - 1)
						{
							// その1個後のx平面が存在しないとき
							newItemIndex = murabaIndex + 1;
							if (!m_allTableInfoList[newItemIndex].HasItem)
							{
								while (newItemIndex < m_allTableInfoList.Count - 1)
								{
									newItemIndex = newItemIndex + 1;
									if (m_allTableInfoList[newItemIndex].HasItem)
									{
										break;
									}
								}
							}
							diff = newItemIndex - m_viewPoint + 1;
						}
						else
						{
							// 現時点で末尾に到達しているとき
							diff = 1;
						}

						topPosition = diff + topPosition;

						if (topPosition >= lastPosition)
						{
							break;
						}

						itemYPosition = m_zplaneViewArea.Height
							- VerticalGap * (m_viewPoint + (topPosition - lastPosition))
							- VerticalMargin;
					}
					VscrollBar.Value = Math.Min(lastPosition, topPosition);
				}


				this.m_zplaneViewArea.Invalidate();
				this.m_zplaneViewArea.Update();
			}

			// 完了
		}

		/// <summary>
		/// サイズ変更パネルのマウス押下イベント
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void SizeChangePanel_MouseDown(object sender, MouseEventArgs e)
		{
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				m_sizeChangeWindow = true;
				m_titleBarMousePos = this.PointToScreen(new Point(e.X, e.Y));
				m_desktopLocation = this.DesktopLocation;
				m_desktopSize = new Size(this.Width, this.Height);
			}
		}

		/// <summary>
		/// サイズ変更パネルのマウス移動イベント
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void SizeChangePanel_MouseMove(object sender, MouseEventArgs e)
		{
			if (m_sizeChangeWindow == true)
			{
				Point posNow = this.PointToScreen(new Point(e.X, e.Y));

				if (m_desktopSize.Height - posNow.Y + m_titleBarMousePos.Y > this.MinimumSize.Height)
				{
					if (m_desktopSize.Height - posNow.Y + m_titleBarMousePos.Y < this.MaximumSize.Height)
					{
						int posY = m_desktopSize.Height - posNow.Y;
						int hHeight = m_titleBarMousePos.Y + posY;
						
						if (hHeight < this.MinimumSize.Height)
						{
							hHeight = this.MinimumSize.Height;
						}

						if (hHeight > this.MaximumSize.Height)
						{
							hHeight = this.MaximumSize.Height;
						}

						int hTop = (this.m_desktopLocation.Y) - m_titleBarMousePos.Y;

						Rectangle rect = new Rectangle(
							m_desktopLocation.X,
							posNow.Y + hTop,
							m_desktopSize.Width,
							hHeight);

						this.DesktopBounds = rect;
					}
				}
			}
		}

		/// <summary>
		/// サイズ変更パネルのマウスアップイベント
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void SizeChangePanel_MouseUp(object sender, MouseEventArgs e)
		{
			if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
			{
				m_sizeChangeWindow = false;
			}
			this.Owner.Activate();
		}

		/// <summary>
		/// サイズ変更パネルのマウス進入イベント
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void SizeChangePanel_MouseEnter(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.SizeNS;
		}

		/// <summary>
		/// サイズ変更パネルのマウス退出イベント
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void SizeChangePanel_MouseLeave(object sender, System.EventArgs e)
		{
			this.Cursor = Cursors.Default;
		}

		/// <summary>
		/// サービス間で共有している選択オブジェクトが変更された
		/// </summary>
		/// <param name="sender">送信者</param>
		/// <param name="e">イベント情報</param>
		void ServiceManager_SelectedObjectsChanged(object sender, ServiceEventArgs e)
		{
			this.m_zplaneViewArea.Invalidate();
			this.m_zplaneViewArea.Update();
		}

		/// <summary>
		/// 指定項目に対するオブジェクトが、アプリ間で共有しているSelectedObjectsかを判定する
		/// </summary>
		/// <param name="items">項目</param>
		/// <returns>選択されている項目を含む場合は"真"、それ以外は"偽"を返却します</returns>
		private bool IsSelected(List<GridView3DItem> items)
		{
			foreach (GridView3DItem item in items)
			{
				// SelectedObjectListに含まれているか
				if (ServiceManager.Services.SelectedItem.ObjectLibrary.SelectedObjectSet.Contains(item.MediaObject))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// 上部パネルのマウスアップイベント
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void UpperPanel_MouseUp(object sender, MouseEventArgs e)
		{
			Owner.Activate();
		}

		/// <summary>
		/// 中央パネルのマウスアップイベント
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void CenterPanel_MouseUp(object sender, MouseEventArgs e)
		{
			Owner.Activate();
		}

		/// <summary>
		/// 下部パネルのマウスアップイベント
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void LowerPanel_MouseUp(object sender, MouseEventArgs e)
		{
			Owner.Activate();
		}

		#region スキン更新

		/// <summary>
		/// スキンを初期化します。
		/// </summary>
		private void InitializeSkin()
		{
			// 選択が変更された場合
			SkinManager.Instance.SelectedSkinChanged += new EventHandler(SkinManager_SelectedSkinChanged);

			// GUI を更新
			SetSkin(SkinManager.Instance.SelectedSkin);
		}

		/// <summary>
		/// スキンを指定してGUIを設定します。
		/// </summary>
		/// <param name="skinInfo">スキン情報</param>
		private void SetSkin(SkinInfo skinInfo)
		{
			// リソースマネージャ
			SkinResourceManager resources = new SkinResourceManager(typeof(DepthScrollBar), skinInfo.SkinAssembly);

			// レイアウトの一時停止
			this.UpperPanel.SuspendLayout();
			this.LowerPanel.SuspendLayout();
			this.SuspendLayout();

            resources.ApplyResources(this.BottomMostButton, "BottomMostButton");
            resources.ApplyResources(this.TopMostButton, "TopMostButton");
            resources.ApplyResources(this.DateShowButton, "DateShowButton");

			resources.ApplyResources(this.DummyPanel, "DummyPanel");
			resources.ApplyResources(this.VscrollBar, "VscrollBar");
			resources.ApplyResources(this.InfoLabel, "InfoLabel");
			resources.ApplyResources(this.UpperPanel, "UpperPanel");
			resources.ApplyResources(this.SizeChangePanel, "SizeChangePanel");
			resources.ApplyResources(this.LowerPanel, "LowerPanel");

			resources.ApplyResources(this.CenterPanel, "CenterPanel");
			resources.ApplyResources(this, "$this");

			// レイアウトの再開
			this.UpperPanel.ResumeLayout(false);
			this.LowerPanel.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		/// <summary>
		/// スキンが変更されたときに呼び出されます。
		/// </summary>
		/// <param name="sender">送信元</param>
		/// <param name="e">イベント引数</param>
		private void SkinManager_SelectedSkinChanged(object sender, EventArgs e)
		{
			// 大きさを保存
			Size size = this.Size;

			// 一時的に非表示にする
			this.Visible = false;

			// スキンの変更
			SetSkin(SkinManager.Instance.SelectedSkin);

			// 描画領域のサイズを合わせる
			this.m_zplaneViewArea.Size = DummyPanel.Size;

			// ウィンドウ大きさを戻す
			this.Size = size;

			// 再表示する
			this.Visible = true;

			// 再描画する
			this.Invalidate();
			this.Update();
		}

		/// <summary>
		/// スキンを終了処理を実行します。
		/// </summary>
		private void UninitializeSkin()
		{
			// 選択が変更された場合
			SkinManager.Instance.SelectedSkinChanged -= new EventHandler(SkinManager_SelectedSkinChanged);
		}
		#endregion

		/// <summary>
		/// Z平面一番上にジャンプする
		/// </summary>
		private void TopMostButton_Click(object sender, EventArgs e)
		{
			if (m_allTableInfoList != null && m_allTableInfoList.Count > 0)
			{
				m_viewPoint = 0;
				this.JumpToTopmostZplane();
			}
			Owner.Activate();
		}

		/// <summary>
		/// Z平面一番下にジャンプする
		/// </summary>
		private void BottomMostButton_Click(object sender, EventArgs e)
		{
			if (m_allTableInfoList != null && m_allTableInfoList.Count > 0)
			{
				m_viewPoint = m_allTableInfoList.Count - 1;
				this.JumpToTopmostZplane();
			}
			Owner.Activate();
		}

		/// <summary>
		/// 日付表示ボタンクリックイベント
		/// </summary>
		/// <param name="sender">該当なし</param>
		/// <param name="e">該当なし</param>
		private void DateShowButton_Click(object sender, System.EventArgs e)
		{
			bool tempCheck = this.DateShowButton.Checked;
			if (m_viewDateOnDepthPanel != tempCheck)
			{
				m_viewDateOnDepthPanel = tempCheck;
				m_zplaneViewArea.Refresh();
			}
		}

        /// <summary>
        /// 1画面分上にスクロールする
        /// </summary>
        private void ScrollUp()
        {
            int newItemIndex = Math.Min(m_allTableInfoList.Count - 1, VscrollBar.LargeChange + m_viewPoint);
            m_viewPoint = newItemIndex;
            if (newItemIndex < m_allTableInfoList.Count - 1)
            {
                // その位置のx平面が存在しないとき
                if (!m_allTableInfoList[newItemIndex].HasItem)
                {
                    while (newItemIndex < m_allTableInfoList.Count - 1)
                    {
                        newItemIndex = newItemIndex + 1;
                        if (m_allTableInfoList[newItemIndex].HasItem)
                        {
                            break;
                        }
                    }
                }
            }
            this.m_viewPoint = newItemIndex;
        }

        /// <summary>
        /// 1画面分下にスクロールする
        /// </summary>
        private void ScrollDown()
        {
            int newItemIndex = Math.Max(0, this.m_viewPoint - VscrollBar.LargeChange);
            this.m_viewPoint = newItemIndex;
            if (newItemIndex > 0)
            {
                // その位置のx平面が存在しないとき
                if (!m_allTableInfoList[newItemIndex].HasItem)
                {
                    while (newItemIndex > 0)
                    {
                        newItemIndex = newItemIndex - 1;
                        if (m_allTableInfoList[newItemIndex].HasItem)
                        {
                            break;
                        }
                    }
                }
            }
            this.m_viewPoint = newItemIndex;
        }

        /// <summary>
        /// Z平面一つ上に移動する
        /// </summary>
        private void ZplaneUp()
        {
            int targetViewPoint = m_viewPoint + 1;
            m_viewPoint = targetViewPoint;
            int pointer = targetViewPoint;
            if (pointer < m_allTableInfoList.Count - 1)
            {
                while (!m_allTableInfoList[pointer].HasItem)
                {
                    pointer = pointer + 1;

                    if (pointer >= m_allTableInfoList.Count - 1)
                    {
                        break;
                    }
                }
            }
            m_viewPoint = pointer;
        }

        /// <summary>
        /// Z平面一つ下に移動する
        /// </summary>
        private void ZplaneDown()
        {
            int targetViewPoint = m_viewPoint - 1;
            m_viewPoint = targetViewPoint;
            int pointer = targetViewPoint;
            if (pointer > 0)
            {
                while (!m_allTableInfoList[pointer].HasItem)
                {
                    pointer = pointer - 1;

                    if (pointer <= 0)
                    {
                        break;
                    }
                }
            }
            m_viewPoint = pointer;
        }

		private System.Windows.Forms.Panel DummyPanel;
		private System.Windows.Forms.VScrollBar VscrollBar;
		private System.Windows.Forms.Label InfoLabel;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.Panel UpperPanel;
		private System.Windows.Forms.Panel LowerPanel;
		private System.Windows.Forms.Panel CenterPanel;
		private System.Windows.Forms.Panel SizeChangePanel;
		private Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents.ServiceManager ServiceManager;
		private StateImageButton BottomMostButton;
		private StateImageButton TopMostButton;
		private StateImageCheckBox DateShowButton;
	}
}
