/*
 * Borderless owned window that draws the Z planes of a GridView3D as stacked horizontal rows,
 * placing each table that has items at a height set by its index in the table list, and framing
 * the row at m_viewPoint as the current plane. The scroll bar's Value offsets every row: y = area
 * height − VerticalGap × (index − (Maximum − LargeChange + 1) + Value) − VerticalMargin, so index
 * 0 sits on the bottom row when Value is at its reachable end. SetTableInfoList loads the list,
 * sets the scroll range and window height limits, then repaints. Clicks, keys and buttons move
 * m_viewPoint and bring that table to the grid view's front, while the grid view's Scroll event
 * moves the marker to its front table.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	/// <summary>
	/// デプススクロールバーフォームです。
	/// </summary>
	public partial class DepthScrollBar : Form
	{
		/// <summary>
		/// 水平方向の余白
		/// </summary>
		private int m_horizontalMargin;

		/// <summary>
		/// 垂直方向の余白
		/// </summary>
		private int m_verticalMargin;

		/// <summary>
		/// 垂直方向の目盛間隔
		/// </summary>
		private int m_verticalGap;

		/// <summary>
		/// 表示対象のGridView3Dコントロール
		/// </summary>
		private GridView3D m_GridView;

		/// <summary>
		/// 深度パネルに日付を表示できるかどうか
		/// </summary>
		private bool m_showDateView;

		/// <summary>
		/// 深度パネルに日付を表示するかどうか
		/// </summary>
		private bool m_viewDateOnDepthPanel;

		/// <summary>
		/// Z平面一覧の描画領域
		/// </summary>
		private DoubleBufferedControl m_zplaneViewArea;
		/// <summary>
		/// Pen width for plane rows; also the pixel height of a date cell and, minus one, of the
		/// date font.
		/// </summary>
		private static readonly float s_lineWidth = 10F;
		/// <summary>
		/// Pixel width taken from the right of each row when dates are shown.
		/// </summary>
		private static readonly int s_dateWidth = 26;

		/// <summary>
		/// GridView3Dのテーブル情報
		/// </summary>
		private ObservableCollection<GridView3DTableInfo> m_allTableInfoList;

		/// <summary>
		/// 仮想心棒の垂直位置
		/// </summary>
		private int m_viewPoint;

		/// <summary>
		/// ウィンドウのサイズ変更フラグ
		/// </summary>
		private bool m_sizeChangeWindow;

		/// <summary>
		/// タイトルバーのマウス座標
		/// </summary>
		private Point m_titleBarMousePos;

		/// <summary>
		/// ウィンドウの位置（サイズ変更）
		/// </summary>
		private Point m_desktopLocation;

		/// <summary>
		/// ウィンドウサイズ（サイズ変更）
		/// </summary>
		private Size m_desktopSize;

		/// <summary>
		/// 仮想心棒の左側イメージ
		/// </summary>
		private Image m_leftFrontImage;

		/// <summary>
		/// 仮想心棒の右側イメージ
		/// </summary>
		private Image m_rightFrontImage;

		/// <summary>
		/// DepthScrollBarのインスタンスを初期化します。
		/// </summary>
		public DepthScrollBar()
		{
			// 初期化処理
			InitializeComponent();

			// デザインモードでない場合
			if (!this.DesignMode)
			{
				// スキンの初期化
				InitializeSkin();
			}

			// メンバフィールドを初期化
			InitializeMyMembers();

			// Set after construction so tooltips on the buttons also appear while the window is
			// not active.
			this.toolTip1.ShowAlways = true;
		}

		#region プロパティ

		/// <summary>
		/// 横の余白を取得／設定します。
		/// </summary>
		public int HorizontalMargin
		{
			get { return m_horizontalMargin; }
			set { m_horizontalMargin = value; }
		}

		/// <summary>
		/// 縦の余白を取得／設定します。
		/// </summary>
		public int VerticalMargin
		{
			get { return m_verticalMargin; }
			set { m_verticalMargin = value; }
		}

		/// <summary>
		/// Z平面一覧の縦の間隔を取得／設定します。
		/// </summary>
		public int VerticalGap
		{
			get { return m_verticalGap; }
			set { m_verticalGap = value; }
		}

		/// <summary>
		/// 対応する GridView3D を取得／設定します。
		/// </summary>
		public GridView3D GridView3D
		{
			get { return m_GridView; }
			set
			{
				if (m_GridView != null)
				{
					// Detaches from the previous grid view so its scrolling no longer moves this
					// marker.
					m_GridView.Scroll -= new EventHandler(GridView_Scroll);
				}

				m_GridView = value;

				m_GridView.Scroll += new EventHandler(GridView_Scroll);
			}
		}
		#endregion

		/// <summary>
		/// GridView3Dテーブル情報を設定します。
		/// </summary>
		/// <param name="gridView3DContents">GridView3Dコンテンツ</param>
		public void SetTableInfoList(GridView3DContents gridView3DContents)
		{
			this.m_showDateView = gridView3DContents.ShowDateOnDepthPanel;
			this.DateShowButton.Enabled = m_showDateView;

			ObservableCollection<GridView3DTableInfo> allTableInfoList = gridView3DContents.AllTableInfo;
			this.m_allTableInfoList = allTableInfoList;
			if (allTableInfoList.Count == 0)
			{
				InfoLabel.Text = string.Empty;
			}

			this.m_viewPoint = 0;

			int residual = 0;

			int cnt = 0;
			foreach (GridView3DTableInfo tableInfo in m_allTableInfoList)
			{
				if (tableInfo.HasItem)
				{
					// Ends as the index of the last table with items, e.g. items at indexes 0, 1
					// and 3 of five tables gives 3.
					residual = cnt;
				}

				cnt++;
			}

			VscrollBar.Minimum = 0;
			// Scroll range follows the last populated index, not the table count; with the example
			// above, Maximum is 2.
			VscrollBar.Maximum = residual - 1;
			// Rows that fit between the margins, e.g. height 200, margin 10, gap 16 gives 180 / 16
			// = 11.
			VscrollBar.LargeChange = (m_zplaneViewArea.Height - m_verticalMargin * 2) / VerticalGap;
			// Maximum − LargeChange + 1 is the highest value a scroll bar can reach, and at that
			// value the paint formula puts index 0 on the bottom row.
			VscrollBar.Value = VscrollBar.Maximum - VscrollBar.LargeChange + 1;

			// 最小サイズ（幅はフォームの最小サイズ指定により決定できないので、高さのみによって決定）
			Size minimumSize = new Size(0, LowerPanel.Height + UpperPanel.Height);
			this.MinimumSize = minimumSize;

			// 最大のサイズ（幅はフォームの最大サイズ指定により決定できないので、高さのみによって決定）
			int maximumHeight = (Screen.PrimaryScreen.WorkingArea.Height / 2);
			// Half the primary screen's working area, but never below the height of the two fixed
			// panels.
			maximumHeight = Math.Max(maximumHeight, this.MinimumSize.Height);


			if (maximumHeight < this.Height)
			{
				Point tl = DesktopLocation;
				Point bl = DesktopLocation;

				// Shrinks the window while keeping its bottom edge in place: top 100, height 600,
				// limit 400 moves the top to 300 so the bottom stays at 700.
				int topPositionY = tl.Y - maximumHeight;
				Rectangle rect1 = new Rectangle(bl.X, this.Height + topPositionY, this.Width, maximumHeight);

				DesktopBounds = rect1;
			}

			// The width limit is the current width, so the resize grip only changes height.
			Size maximumSize = new Size(this.Width, maximumHeight);
			this.MaximumSize = maximumSize;

			// 最上位に1個も存在しない場合はクリアするだけ
			if (m_allTableInfoList.Count == 0)
			{
				m_zplaneViewArea.Invalidate();
				m_zplaneViewArea.Update();
			}
			// 最上位に1個でも存在する場合は、GridViewが一番上に持っているZ平面を表示
			else
			{
				// m_viewPoint was reset to 0, so this scrolls plane 0 into view and repaints.
				ShowTopmostZplane(this.m_viewPoint);
			}
		}
		
		/// <summary>
		/// 現在の「最前面Z平面の情報」を表す文字列を取得します。
		/// </summary>
		/// <returns>現在の「最前面Z平面の情報」を表す文字列</returns>
		public string GetTopmostZInfo()
		{
			if (m_allTableInfoList != null && m_allTableInfoList.Count > 0)
			{
				int topmostIdx = 0;

				GridView3DTable front = m_GridView.Controller.FrontTable;
				if (front == null) return string.Empty;
				foreach (GridView3DTableInfo info in m_allTableInfoList)
				{
					// Matches the front table by Z position and group rather than by reference.
					if (info.HasItem && front.PhysicalZPosition == info.Table.PhysicalZPosition && front.Group.Equals(info.Table.Group))
					{
						if (topmostIdx >= m_allTableInfoList.Count || m_allTableInfoList[topmostIdx].HasItem == false) break;
						string topmostZInfo = m_allTableInfoList[topmostIdx].Description + " " + m_allTableInfoList[topmostIdx].ItemCountText;
						return topmostZInfo;
					}
					topmostIdx++;
				}

				// Empty when the front table matches no populated entry, as well as when there is
				// no list or no front table.
				return string.Empty;
			}
			return string.Empty;
		}


		/// <summary>
		/// デプススクロールバーウィンドウを表示します。
		/// </summary>
		public new void Show()
		{
			// TIPSの表示タイミングの関係上、サイズを戻す
			int tempWidth = this.Width;
			base.Show();
			// Restores the width from before showing, so showing the window does not change it.
			this.Width = tempWidth;
		}

		/// <summary>
		/// コンポーネントを破棄します。
		/// </summary>
		private void DisposeComponents()
		{
			if (components != null)
			{
				components.Dispose();
			}
		}

		/// <summary>
		/// フォームを閉じます。
		/// </summary>
		/// <param name="e">イベントデータ</param>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			// ユーザが閉じる場合
			if (e.CloseReason == CloseReason.UserClosing)
			{
				// 閉じない
				e.Cancel = true;

				// 非表示にする
				this.Visible = false;
			}

			// 閉じる場合
			if (e.Cancel == false)
			{
				// スキンのイベントの登録解除
				UninitializeSkin();

				// 日付表示ボタン状態を保存する。
				CommonSettings.Instance.ViewDateOnDepthPanel = this.DateShowButton.Checked;
				// Reached only for closes the user did not start, since user closes are cancelled
				// and hidden above; the saved checkbox state is read back in InitializeMyMembers.
				CommonSettings.Instance.Save();
			}
		}

		/// <summary>
		/// フォームのサイズが変更されたときに呼び出されます。
		/// </summary>
		/// <param name="e">イベントデータ</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// マウスボタンが離されたときに呼び出されます。
		/// </summary>
		/// <param name="e">マウスイベントデータ</param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			// ベースの処理を実行
			base.OnMouseUp(e);

			// 親をアクティブにする
			this.Owner.Activate();
		}

		/// <summary>
		/// マウスのスクロール ホイールが回転したときに呼び出されます。
		/// </summary>
		/// <param name="e">イベントデータ</param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			int newValue, wheelScrollDelta, wheelScrollLines, scrollValue;

			if ((Control.ModifierKeys & Keys.Alt) == 0)
			{
				int dir = -1;
				// Wheel up gives −1 and wheel down +1, so each notch shifts every row by one
				// VerticalGap.
				if (e.Delta <= 0) dir = -dir;

				newValue = Math.Max(VscrollBar.Minimum, VscrollBar.Value + dir);
				newValue = Math.Max(VscrollBar.Minimum, newValue);
				newValue = Math.Min(VscrollBar.Maximum, newValue);

				// Keeps the value within the reachable end, which the Maximum clamp alone does
				// not.
				if (newValue > VscrollBar.Maximum - VscrollBar.LargeChange + 1)
				{
					newValue = VscrollBar.Maximum - VscrollBar.LargeChange + 1;
				}

				// Setting Value raises ValueChanged, which repaints the drawing area.
				VscrollBar.Value = newValue;
			}
			else
			{
				wheelScrollDelta = SystemInformation.MouseWheelScrollDelta;
				wheelScrollLines = SystemInformation.MouseWheelScrollLines;

				// With Alt held the step follows the system setting, e.g. Delta 120, 3 lines and
				// 120 per notch gives −3.
				scrollValue = -(e.Delta * wheelScrollLines / wheelScrollDelta);

				newValue = Math.Max(VscrollBar.Minimum, VscrollBar.Value + scrollValue);
				newValue = Math.Max(VscrollBar.Minimum, newValue);
				newValue = Math.Min(VscrollBar.Maximum, newValue);

				if (newValue > VscrollBar.Maximum - VscrollBar.LargeChange + 1)
				{
					newValue = VscrollBar.Maximum - VscrollBar.LargeChange + 1;
				}
				VscrollBar.Value = newValue;
			}

			base.OnMouseWheel(e);
		}
	}
}
