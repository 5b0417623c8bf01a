/*
 * Shows a small borderless window that draws a map of a GridView3D's front table and lets the user
 * scroll that view from it. GridView_Scroll computes the layout: on each Scroll event of the
 * attached view it re-reads the front table, the map rectangle, the pixel size of one cell and the
 * visible cell area, and the panel's Paint handler draws from those fields. Pressing inside the
 * visible-area frame and dragging turns mouse travel into whole-cell ScrollCells calls. A left
 * click that isn't a drag scrolls toward the clicked cell. The window follows the shared
 * SkinManager from construction until it closes, and its outline is cut from the background image
 * through ImageRegion.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Com.Pelvitia.PC.MediaSurfing.CommonControls;
using C = Com.Pelvitia.PC.MediaSurfing2.Core.CommonComponents;
using Com.Pelvitia.PC.MediaSurfing2.Core.CommonObject;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
  /// <summary>
  /// BackColor and TransparencyKey are set to the same colour in InitializeComponent, so any area
  /// left in that colour shows through; the form also has no border, control box or taskbar entry.
  /// </summary>
  public class TopmostViewAreaWindow : Form
  {
      /// <summary>
      /// ウィンドウのマージン（ピクセル）
      /// </summary>
      private static readonly int s_margin = 6;
      /// <summary>
      /// オブジェクト最小サイズ幅（ピクセル）
      /// </summary>
      private static readonly float s_minObjSize = 1.0f;
      /// <summary>
      /// 見えているエリアを示す色
      /// </summary>
      private static readonly System.Drawing.Color viewAreaColor = System.Drawing.Color.FromArgb(192, 41, 97, 149);
      /// <summary>
      /// データの入っているエリアを示す色
      /// </summary>
      private static readonly System.Drawing.Color dataAreaColor = System.Drawing.Color.FromArgb(255, 37, 195, 221);
      /// <summary>
      /// ドラッグ時に表示する四角の色
      /// </summary>
      private static readonly System.Drawing.Color draggingFrameColor = System.Drawing.Color.White;

      /// <summary>
      /// Created with the components container, so DisposeComponents disposes it along with the
      /// container.
      /// </summary>
      private C.ServiceManager ServiceManager;
      private System.Windows.Forms.Panel DummyPanel;
      private System.ComponentModel.IContainer components;

      /// <summary>
      /// 初期化
      /// </summary>
      public TopmostViewAreaWindow()
      {
          // Stays false only when an exception leaves the try block early; the finally block then
          // disposes the half-built form before the exception propagates.
          bool dispose = false;
          try
          {
              InitializeComponent();

              // In design mode the skin is not hooked up, so no subscription to the shared
              // SkinManager is made.
              if (DesignMode)
              {
                  dispose = true;
                  return;
              }

              // スキンの初期化
              InitializeSkin();

              dispose = true;
          }
          finally
          {
              if (!dispose)
              {
                  base.Dispose(true);
              }
          }
      }

      /// <summary>
      /// Pixel width and height of one table cell on the map, both set in GridView_Scroll; only the
      /// width is kept at or above s_minObjSize.
      /// </summary>
      private float m_objectWidth;
      private float m_objectHeight;
      /// <summary>
      /// True from a press inside the visible-area frame until the left button is released; it
      /// decides whether MouseUp ends a drag or scrolls to the clicked cell.
      /// </summary>
      private bool m_draggingFlag;
      /// <summary>
      /// The dashed frame in panel client pixels; it starts on the visible-area frame and moves in
      /// whole cells while dragging.
      /// </summary>
      private RectangleF m_draggingRect;
      /// <summary>
      /// ドラッグ中のマウスの位置
      /// </summary>
      private System.Drawing.Point m_draggingMousePos;
      /// <summary>
      /// Map of the whole front table in panel client pixels; it is Empty when there is no front
      /// table, which makes Paint draw nothing.
      /// </summary>
      private System.Drawing.Rectangle m_topmostRect;
      /// <summary>
      /// 可視領域（単位はセル）
      /// </summary>
      private System.Drawing.Rectangle m_visibilityPhysicalArea;
      private GridView3D m_GridView;
      private C.GridView3DTable m_frontTable;
      /// <summary>
      /// Holds what GetLastItem picks for the current front table and is cleared together with the
      /// table.
      /// </summary>
      private C.GridView3DItem m_endItem;

      public GridView3D GridView3D
      {
          set
          {
              // Unhooking the previous view first means a window moved to another view stops
              // following the old view's scrolls.
              if (m_GridView != null)
              {
                  m_GridView.Scroll -= GridView_Scroll;
              }

              m_GridView = value;

              if (value != null)
              {
                  m_GridView.Scroll += GridView_Scroll;
                  // Only the table is taken here; the map layout and visible area stay unset until
                  // the view raises its first Scroll event.
                  m_frontTable = m_GridView.Controller.FrontTable;
              }
              else
              {
                  m_frontTable = null;
              }
          }
          get
          {
              return m_GridView;
          }
      }

      /// <summary>
      /// ウィンドウを表示する
      /// </summary>
      public new void Show()
      {
          int width = Width;
          base.Show();

          // 上記のShowでボーダーが付いてしまったため、もう一度Widthをセットする
          Width = width;
      }

      private void DisposeComponents()
      {
          if (components != null)
              components.Dispose();
      }

      protected override void OnBackgroundImageChanged(EventArgs e)
      {
          if (BackgroundImage != null)
          {
              // The outline is cut from the background image against BackColor, and
              // OnBackColorChanged runs the same computation, so a change to either input keeps
              // the shape current; with no image the window is a plain rectangle.
              Region = Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.ImageRegion.GetImageRegion(
                  this,
                  BackgroundImage,
                  BackColor);
          }
          else
          {
              Region = null;
          }
      }

      protected override void OnBackColorChanged(EventArgs e)
      {
          if (BackgroundImage != null)
          {
              Region = Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls.ImageRegion.GetImageRegion(
                  this,
                  BackgroundImage,
                  BackColor);
          }
          else
          {
              Region = null;
          }
      }

      protected override void OnMouseUp(MouseEventArgs e)
      {
          base.OnMouseUp(e);

          // Activation goes back to the owning form after a click, so the floating map does not
          // keep the focus.
          this.Owner.Activate();
      }

      protected override void OnFormClosing(FormClosingEventArgs e)
      {
          base.OnFormClosing(e);

          // Unsubscribing only when the close goes ahead keeps a window whose close was cancelled
          // following skin changes.
          if (!e.Cancel)
          {
              // スキンの後始末
              UninitializeSkin();
          }
      }

      private void InitializeComponent()
      {
          this.components = new System.ComponentModel.Container();
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (TopmostViewAreaWindow));
          this.ServiceManager = new C.ServiceManager (this.components);
          this.DummyPanel = new System.Windows.Forms.Panel();
          this.SuspendLayout();
          //
          // ServiceManager
          //
          this.ServiceManager.DisplayModeImage = null;
          this.ServiceManager.DisplayName = "ServiceManager";
          this.ServiceManager.GridViewItemSize = C.ThumbnailSize.Thumbnail;
          this.ServiceManager.SelectedObjectsChanged += ServiceManager_SelectedObjectsChanged;
          //
          // DummyPanel
          //
          resources.ApplyResources(this.DummyPanel, "DummyPanel");
          this.DummyPanel.BackColor = System.Drawing.Color.Transparent;
          this.DummyPanel.Name = "DummyPanel";
          this.DummyPanel.MouseDown += DummyPanel_MouseDown;
          this.DummyPanel.MouseMove += DummyPanel_MouseMove;
          this.DummyPanel.Paint += DummyPanel_Paint;
          this.DummyPanel.MouseUp += DummyPanel_MouseUp;
          //
          // TopmostViewAreaWindow
          //
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
          this.BackColor = System.Drawing.Color.FromArgb(127, 0, 0);
          resources.ApplyResources(this, "$this");
          this.ControlBox = false;
          this.Controls.Add(this.DummyPanel);
          this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
          this.MaximizeBox = false;
          this.MinimizeBox = false;
          this.Name = "TopmostViewAreaWindow";
          this.ShowIcon = false;
          this.ShowInTaskbar = false;
          this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
          this.TransparencyKey = System.Drawing.Color.FromArgb(127, 0, 0);
          this.ResumeLayout(false);
      }

      private void DummyPanel_MouseDown(object sender, MouseEventArgs e)
      {
          if (e.Button == MouseButtons.Left && m_GridView != null && m_frontTable != null)
          {
              // Frame origin is the map origin plus the visible cell offset times the cell size;
              // map X 6, visible area X 2 and cell width 10 give 26.
              m_draggingRect.X = m_topmostRect.X + m_visibilityPhysicalArea.X * m_objectWidth;
              m_draggingRect.Y = m_topmostRect.Y + m_visibilityPhysicalArea.Y * m_objectHeight;
              // Size is clamped to the panel minus a margin on both sides: 5 visible columns of 10
              // pixels on a 40-pixel panel give min(50, 28) = 28.
              m_draggingRect.Width = Math.Min(m_visibilityPhysicalArea.Width * m_objectWidth, DummyPanel.Width - s_margin * 2);
              m_draggingRect.Height = Math.Min(m_visibilityPhysicalArea.Height * m_objectHeight, DummyPanel.Height - s_margin * 2);

              PointF currentPos = new PointF(e.X, e.Y);

              // A press outside the frame leaves m_draggingFlag false, so the matching MouseUp
              // scrolls toward the clicked cell instead.
              if (m_draggingRect.Contains(currentPos))
              {
                  m_draggingFlag = true;

                  var ptTmpA = new System.Drawing.Point(e.X, e.Y);
                  var ptTmpB = DummyPanel.PointToScreen(ptTmpA);
                  m_draggingMousePos = ptTmpB;

                  var ptTmpC = new System.Drawing.Point(DummyPanel.ClientRectangle.X, DummyPanel.ClientRectangle.Y);
                  var ptTmpD = DummyPanel.PointToScreen(ptTmpC);
                  var rectTmpA = new System.Drawing.Rectangle(
                      ptTmpD.X,
                      ptTmpD.Y,
                      DummyPanel.Width,
                      DummyPanel.Height);
                  // Confining the cursor to the panel's screen rectangle keeps the drag on the map
                  // until MouseUp releases the clip.
                  Cursor.Clip = rectTmpA;
                  DummyPanel.Refresh();
              }
          }
      }

      /// <summary>
      /// マウスに追従して移動する
      /// </summary>
      private void DummyPanel_MouseMove(object sender, MouseEventArgs e)
      {
          if (m_draggingFlag == true)
          {
              var ptTmpA = new System.Drawing.Point(e.X, e.Y);
              var ptTmpB = DummyPanel.PointToScreen(ptTmpA);

              // Travel since the screen-coordinate anchor is turned into whole cells, truncated
              // toward zero: 25 pixels right with 10-pixel cells gives 2, while 7 pixels gives 0
              // and nothing moves yet.
              Int32 scrollCellX = (int)((ptTmpB.X - m_draggingMousePos.X) / m_objectWidth);
              Int32 scrollCellY = (int)((ptTmpB.Y - m_draggingMousePos.Y) / m_objectHeight);

              if (scrollCellX != 0)
              {
                  // The anchor moves only on an axis that crossed at least one cell, so smaller
                  // moves keep adding up; after a step it jumps to the current point, so the
                  // 25-pixel case above drops its last 5 pixels.
                  m_draggingMousePos.X = ptTmpB.X;
                  m_draggingRect.Offset((float)(m_objectWidth * scrollCellX), 0);
              }
              if (scrollCellY != 0)
              {
                  m_draggingMousePos.Y = ptTmpB.Y;
                  m_draggingRect.Offset(0, (float)(m_objectHeight * scrollCellY));
              }

              DummyPanel.Refresh();

              // The view is scrolled by the same cell counts used to move the frame.
              m_GridView.Controller.ScrollCells(scrollCellX, scrollCellY);
          }
      }

      private void DummyPanel_MouseUp(object sender, MouseEventArgs e)
      {
          if (e.Button == MouseButtons.Left)
          {
              if (m_draggingFlag == true)
              {
                  m_draggingFlag = false;
                  // Setting the clip to Empty releases the confinement set when the drag began.
                  Cursor.Clip = Rectangle.Empty;
                  DummyPanel.Refresh();
              }
              else
              {
                  var pt = new System.Drawing.Point(e.X, e.Y);
                  ScrollNearThisPoint(pt);
              }
          }
          this.Owner.Activate();
      }

      private void DummyPanel_Paint(object sender, PaintEventArgs e)
      {
          if (m_GridView != null && m_topmostRect.IsEmpty == false)
          {
              var rectangleBrush = new System.Drawing.SolidBrush(viewAreaColor);
              // The translucent view-area fill covers the whole map first; the frame is drawn on
              // top of it.
              e.Graphics.FillRectangle(
                    rectangleBrush,
                    m_topmostRect.X,
                    m_topmostRect.Y,
                    m_topmostRect.Width,
                    m_topmostRect.Height + 1);

              if (m_frontTable != null)
              {
                  if (m_draggingFlag == true)
                  {
                      System.Drawing.Pen pen = new System.Drawing.Pen(draggingFrameColor, 1);
                      pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                      e.Graphics.DrawRectangle(
                          pen,
                          m_draggingRect.X,
                          m_draggingRect.Y,
                          m_draggingRect.Width,
                          m_draggingRect.Height);
                  }
                  else
                  {
                      // Outside a drag the frame shows the visible area, its width clamped as in
                      // DummyPanel_MouseDown so it matches the frame a drag starts from.
                      System.Drawing.Pen pen = new System.Drawing.Pen(dataAreaColor, 1);
                      var top = m_visibilityPhysicalArea.Y * m_objectHeight;
                      var left = m_visibilityPhysicalArea.X * m_objectWidth;
                      e.Graphics.DrawRectangle(
                          pen,
                          m_topmostRect.X + left,
                          m_topmostRect.Y + top,
                          Math.Min(m_visibilityPhysicalArea.Width * m_objectWidth, DummyPanel.Width - s_margin * 2),
                          m_visibilityPhysicalArea.Height * m_objectHeight);
                  }
              }
          }
      }


      /// <summary>
      /// 近くのセルへスクロールする
      /// </summary>
      private void ScrollNearThisPoint(System.Drawing.Point scrollPoint)
      {
          if (m_GridView != null && m_frontTable != null)
          {
              // The scan covers the table plus, on each side, as many cells as fit before the
              // map's left or top edge plus one, so clicks in the margin still land on a cell;
              // with map Y 16 and cell height 8, rows run from -3 to table height + 2.
              var yIndexStart = (float)(m_topmostRect.Y / m_objectHeight + 1);
              var xIndexStart = (float)(m_topmostRect.X / m_objectWidth + 1);

              for (float yIndex = 0 - yIndexStart; yIndex < m_frontTable.PhysicalSize.Height + yIndexStart; yIndex++)
              {
                  for (float xIndex = 0 - xIndexStart; xIndex < m_frontTable.PhysicalSize.Width + xIndexStart; xIndex++)
                  {
                      RectangleF cellRect = new RectangleF(
                          (float)(m_topmostRect.X + m_objectWidth * xIndex),
                          (float)(m_topmostRect.Y + m_objectHeight * yIndex),
                          m_objectWidth,
                          m_objectHeight);

                      if (cellRect.Contains(scrollPoint))
                      {
                          // The scroll amount is the clicked cell minus the first visible cell, so
                          // clicking row 5 while row 2 is at the top scrolls 3 rows; only the
                          // first cell that contains the point is used.
                          m_GridView.Controller.ScrollCells(
                              (int)(xIndex - m_visibilityPhysicalArea.X),
                              (int)(yIndex - m_visibilityPhysicalArea.Y));
                          return;
                      }
                  }
              }
          }
      }

      private void GridView_Scroll(object sender, EventArgs e)
      {
          // The front table is re-read on every scroll rather than kept from the GridView3D
          // setter.
          C.GridView3DTable tmp;
          var view3D = m_GridView;
          if (view3D != null)
          {
              tmp = view3D.Controller.FrontTable;
              m_frontTable = tmp;
          }
          else
          {
              return;
          }

          if (tmp != null)
          {
              Rectangle tmpRect = DummyPanel.ClientRectangle;
              tmpRect.Inflate(-s_margin, -s_margin);
              var topmostRect = GraphicsUtility.GetLettorBoxRectangle(m_frontTable.PhysicalSize, tmpRect);
              m_topmostRect = topmostRect;

              // A cell's pixel size is the map size divided by the table size in cells; a 20 x 10
              // table letterboxed into 200 x 100 pixels gives 10 x 10.
              m_objectWidth = (float)(m_topmostRect.Width / (float)(m_frontTable.PhysicalSize.Width));
              m_objectHeight = (float)(m_topmostRect.Height / (float)(m_frontTable.PhysicalSize.Height));
              // Only the width has a floor: a 500-cell-wide table in 200 pixels gets 1 pixel per
              // cell instead of 0.4, and the map grows to 500 pixels.
              m_objectWidth = Math.Max(s_minObjSize, m_objectWidth);

              // The map is rebuilt from whole cells and centred in the panel so cell edges line up
              // with it; the 500-pixel map on a 220-pixel panel gets X = -140.
              m_topmostRect.Width = (int)(m_frontTable.PhysicalSize.Width * m_objectWidth);
              m_topmostRect.X = (DummyPanel.Width - m_topmostRect.Width) / 2;
              m_topmostRect.Height = (int)(m_frontTable.PhysicalSize.Height * m_objectHeight);
              m_topmostRect.Y = (DummyPanel.Height - m_topmostRect.Height) / 2;

              Rectangle tmpVisibilityArea = m_GridView.Controller.GetVisibilityPhysicalArea();
              m_visibilityPhysicalArea = tmpVisibilityArea;

              m_endItem = GetLastItem(m_frontTable);
          }
          else
          {
              m_topmostRect = Rectangle.Empty;
              m_visibilityPhysicalArea = Rectangle.Empty;
              m_endItem = null;
          }

          DummyPanel.Refresh();
      }

      private void ServiceManager_SelectedObjectsChanged(object sender, C.ServiceEventArgs e)
      {
          var view3D = m_GridView;
          if (view3D != null)
          {
              // Only the visible area is refreshed; the panel is not repainted here, so the change
              // shows at the next paint.
              Rectangle tmpVisibilityArea = view3D.Controller.GetVisibilityPhysicalArea();
              m_visibilityPhysicalArea = tmpVisibilityArea;
          }
      }

      /// <summary>
      /// Walks the items in enumeration order, remembering the last position where X or Y grew; an
      /// item becomes the result only when neither coordinate is below that position. For (0,0),
      /// (3,0), (0,1), (1,1) the picks are (0,0), (3,0), then (1,1), since (0,1) only moves the
      /// remembered position; an empty table gives null.
      /// </summary>
      private C.GridView3DItem GetLastItem(C.GridView3DTable frontTable)
      {
          C.GridView3DItem object3D = null;

          var oldX = -1;
          var oldY = -1;
          foreach (var item in frontTable.Items)
          {
              if (item.PhysicalPosition.X > oldX || item.PhysicalPosition.Y > oldY)
              {
                  if (item.PhysicalPosition.X >= oldX && item.PhysicalPosition.Y >= oldY)
                  {
                      object3D = item;
                  }
                  oldX = item.PhysicalPosition.X;
                  oldY = item.PhysicalPosition.Y;
              }
          }

          return object3D;
      }

      /// <summary>
      /// スキンを初期化する
      /// </summary>
      private void InitializeSkin()
      {
          // スキンの変更通知イベントハンドラの登録
          SkinManager.Instance.SelectedSkinChanged
              += SkinManager_SelectedSkinChanged;

          // スキンをセットする
          SetSkin(SkinManager.Instance.SelectedSkin);
      }

      /// <summary>
      /// スキンをセットする
      /// </summary>
      /// <param name="skinInfo">スキン情報</param>
      private void SetSkin(SkinInfo skinInfo)
      {
          // Resources for this window type are looked up in the selected skin's assembly and
          // applied under the same keys InitializeComponent uses.
          SkinResourceManager resources =
              new SkinResourceManager(
                  typeof (TopmostViewAreaWindow),
                  skinInfo.SkinAssembly);

          SuspendLayout();
          resources.ApplyResources(this.DummyPanel, "DummyPanel");
          resources.ApplyResources(this, "$this");
          ResumeLayout(false);
      }

      /// <summary>
      /// スキンの変更通知イベントハンドラ
      /// </summary>
      /// <param name="sender">送信者</param>
      /// <param name="e">イベント情報</param>
      private void SkinManager_SelectedSkinChanged(object sender, EventArgs e)
      {
          // Size is saved and restored around applying the skin because the "$this" resources may
          // set it, and the window stays hidden while the skin is swapped.
          Size windowSize = Size;
          Visible = false;

          SetSkin(SkinManager.Instance.SelectedSkin);
          Size = windowSize;

          Visible = true;
          Invalidate();
          Update();
      }

      /// <summary>
      /// スキンの後始末を行う
      /// </summary>
      private void UninitializeSkin()
      {
          // スキンの変更通知イベントハンドラの削除
          SkinManager.Instance.SelectedSkinChanged
              -= SkinManager_SelectedSkinChanged;
      }
      /// <summary>
      /// 使用されているリソースに後処理を実行します。
      /// </summary>
      /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は false です。</param>
      protected override void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
      {
          if (disposing)
          {
              try
              {
                  // base.Dispose runs in the finally block, so the form is still disposed if
                  // disposing the container throws.
                  DisposeComponents();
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
