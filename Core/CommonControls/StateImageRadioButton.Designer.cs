using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
  /// <summary>
  /// 画像が切り替わるラジオボタンです。
  /// </summary>
  [ToolboxBitmap(typeof(RadioButton))]
  public class StateImageRadioButton : RadioButton
  {
    /// <summary>
    /// 通常時の画像
    /// </summary>
    private Image m_normalImage;

    /// <summary>
    /// マウスがオンのときの画像
    /// </summary>
    private Image m_mouseOnImage;

    /// <summary>
    /// プッシュ時の画像
    /// </summary>
    private Image m_pushImage;

    /// <summary>
    /// フォーカス時の画像
    /// </summary>
    private Image m_focusedImage;

    /// <summary>
    /// ディスエーブル時の画像
    /// </summary>
    private Image m_disabledImage;

    /// <summary>
    /// ボタンの状態が選択のときの画像
    /// </summary>
    private Image m_selectedImage;

    /// <summary>
    /// ボタンの状態が選択でかつプッシュ時の画像
    /// </summary>
    private Image m_selectedPushImage;

    /// <summary>
    /// ボタンの状態が選択でかつマウスオン時の画像
    /// </summary>
    private Image m_selectedMouseOnImage;

    /// <summary>
    /// ボタンの状態が選択でかつフォーカス時の画像
    /// </summary>
    private Image m_selectedFocusedImage;

    /// <summary>
    /// ボタンの状態が選択でかつディスエーブル時の画像
    /// </summary>
    private Image m_selectedDisabledImage;

    /// <summary>
    /// 押されているかどうか
    /// </summary>
    private bool m_pushed;

    /// <summary>
    /// マウスカーソルがオンかどうか
    /// </summary>
    private bool m_mouseOn;

      /// <summary>
      /// 背景色を取得または設定します。
      /// </summary>
      public override Color BackColor
      {
          set
          {
              base.BackColor = value;
              Image image = m_normalImage;
              if (image != null)
              {
                  Region = ImageRegion.GetImageRegion(this, image, value);
              }
          }
      }

      /// <summary>
      /// 通常時の表示に用いる画像を取得または設定します。
      /// </summary>
      [DefaultValue(typeof(Image), "0")]
      public Image NormalImage
      {
          get
          {
              return m_normalImage;
          }
          set
          {
              m_normalImage = value;

              if (value == null)
              {
                  Region = null;
              }
              else
              {
                  Color backColor = BackColor;
                  Region = ImageRegion.GetImageRegion(
                      this,
                      m_normalImage,
                      backColor);

                  if (!Checked &&
                      Enabled &&
                      m_mouseOn == false &&
                      Focused == false &&
                      m_pushed == false)
                  {
                      Invalidate();
                      Update();
                  }
              }
          }
      }

      /// <summary>
      /// プッシュ時の表示に用いる画像を取得または設定します。
      /// </summary>
      [DefaultValue(typeof(Image), "0")]
      public Image PushImage
      {
          get
          {
              return m_pushImage;
          }
          set
          {
              m_pushImage = value;

              if (!Checked &&
                  Enabled &&
                  m_pushed)
              {
                  Invalidate();
                  Update();
              }
          }
      }

      /// <summary>
      /// マウスカーソルがオンの状態時の表示に用いる画像を取得または設定します。
      /// </summary>
      [DefaultValue(typeof(Image), "0")]
      public Image MouseOnImage
      {
          get
          {
              return m_mouseOnImage;
          }
          set
          {
              m_mouseOnImage = value;

              if (!Checked &&
                  Enabled &&
                  m_mouseOn &&
                  m_pushed == false)
              {
                  Invalidate();
                  Update();
              }
          }
      }

      /// <summary>
      /// フォーカスを得ているときの表示に用いる画像を取得または設定します。
      /// </summary>
      [DefaultValue(typeof(Image), "0")]
      public Image FocusedImage
      {
          get
          {
              return m_focusedImage;
          }
          set
          {
              m_focusedImage = value;

              if (!Checked &&
                  Enabled &&
                  m_mouseOn == false &&
                  Focused &&
                  m_pushed == false)
              {
                  Invalidate();
                  Update();
              }
          }
      }

      /// <summary>
      /// ディスエーブル時の表示に用いる画像を取得または設定します。
      /// </summary>
      [DefaultValue(typeof(Image), "0")]
      public Image DisabledImage
      {
          get
          {
              return m_disabledImage;
          }
          set
          {
              m_disabledImage = value;

              if (!Checked &&
                  !Enabled)
              {
                  Invalidate();
                  Update();
              }
          }
      }

      /// <summary>
      /// チェックされて有効な状態で、さらに通常時の表示をするときに用いる
      /// 画像を取得または設定します。
      /// </summary>
      [DefaultValue(typeof(Image), "0")]
      public Image SelectedImage
      {
          get
          {
              return m_selectedImage;
          }
          set
          {
              m_selectedImage = value;

              if (Checked &&
                  Enabled &&
                  m_mouseOn == false &&
                  Focused == false &&
                  m_pushed == false)
              {
                  Invalidate();
                  Update();
              }
          }
      }

      /// <summary>
      /// チェックされて有効な状態で、さらにプッシュ時の表示をするときに用いる画像を
      /// 取得または設定します。
      /// </summary>
      [DefaultValue(typeof(Image), "0")]
      public Image SelectedPushImage
      {
          get
          {
              return m_selectedPushImage;
          }
          set
          {
              m_selectedPushImage = value;

              if (Checked &&
                  Enabled &&
                  m_pushed)
              {
                  Invalidate();
                  Update();
              }
          }
      }

      /// <summary>
      /// チェックされて有効な状態で、さらにマウスカーソルがオンのときの表示をする
      /// ときに用いる画像を取得または設定します。
      /// </summary>
      [DefaultValue(typeof(Image), "0")]
      public Image SelectedMouseOnImage
      {
          get
          {
              return m_selectedMouseOnImage;
          }
          set
          {
              m_selectedMouseOnImage = value;

              if (Checked &&
                  Enabled &&
                  m_mouseOn &&
                  m_pushed == false)
              {
                  Invalidate();
                  Update();
              }
          }
      }

      /// <summary>
      /// チェックされて有効な状態で、さらにフォーカスを得ているときの表示をする
      /// ときに用いる画像を取得または設定します。
      /// </summary>
      [DefaultValue(typeof(Image), "0")]
      public Image SelectedFocusedImage
      {
          get
          {
              return m_selectedFocusedImage;
          }
          set
          {
              m_selectedFocusedImage = value;

              if (Checked &&
                  Enabled &&
                  m_mouseOn == false &&
                  Focused &&
                  m_pushed == false)
              {
                  Invalidate();
                  Update();
              }
          }
      }

      /// <summary>
      /// チェックされて有効または無効な状態で、さらにディスエーブル時の表示をする
      /// ときに用いる画像を取得または設定します。
      /// </summary>
      [DefaultValue(typeof(Image), "0")]
      public Image SelectedDisabledImage
      {
          get
          {
              return m_selectedDisabledImage;
          }
          set
          {
              m_selectedDisabledImage = value;

              if (Checked &&
                  !Enabled)
              {
                  Invalidate();
                  Update();
              }
          }
      }

      /// <summary>
      /// オブジェクトに割り当てられているリソースの解放に使用します
      /// </summary>
      private void DisposeImages()
      {
          if (m_normalImage != null)
          {
              ((IDisposable) m_normalImage).Dispose();
              m_normalImage = null;
          }
          if (m_mouseOnImage != null)
          {
              ((IDisposable) m_mouseOnImage).Dispose();
              m_mouseOnImage = null;
          }
          if (m_pushImage != null)
          {
              ((IDisposable) m_pushImage).Dispose();
              m_pushImage = null;
          }
          if (m_focusedImage != null)
          {
              ((IDisposable) m_focusedImage).Dispose();
              m_focusedImage = null;
          }
          if (m_disabledImage != null)
          {
              ((IDisposable) m_disabledImage).Dispose();
              m_disabledImage = null;
          }
          if (m_selectedImage != null)
          {
              ((IDisposable) m_selectedImage).Dispose();
              m_selectedImage = null;
          }
          if (m_selectedPushImage != null)
          {
              ((IDisposable) m_selectedPushImage).Dispose();
              m_selectedPushImage = null;
          }
          if (m_selectedMouseOnImage != null)
          {
              ((IDisposable) m_selectedMouseOnImage).Dispose();
              m_selectedMouseOnImage = null;
          }
          if (m_selectedFocusedImage != null)
          {
              ((IDisposable) m_selectedFocusedImage).Dispose();
              m_selectedFocusedImage = null;
          }
          if (m_selectedDisabledImage != null)
          {
              ((IDisposable) m_selectedDisabledImage).Dispose();
              m_selectedDisabledImage = null;
          }
      }

      /// <summary>
      /// ペイントイベントを発生させます。
      /// </summary>
      /// <param name="paintArg">PaintEventArgs</param>
      protected override void OnPaint(PaintEventArgs paintArg)
      {
          if (m_normalImage == null)
          {
              base.OnPaint(paintArg);
          }
          else
          {
              Graphics graphics = paintArg.Graphics;
              Image image;
              if (Checked)
              {
                  image = m_selectedImage ?? m_normalImage;
                  if (!Enabled && m_selectedDisabledImage != null)
                  {
                      image = m_selectedDisabledImage;
                  }
                  else if (m_pushed == false)
                  {
                      if (m_mouseOn && m_selectedMouseOnImage != null)
                      {
                          image = m_selectedMouseOnImage;
                      }
                      else if (Focused && m_selectedFocusedImage != null)
                      {
                          image = m_selectedFocusedImage;
                      }
                  }
                  else if (m_selectedPushImage != null)
                  {
                      image = m_selectedPushImage;
                  }
              }
              else
              {
                  image = m_normalImage;
                  if (!Enabled && m_disabledImage != null)
                  {
                      image = m_disabledImage;
                  }
                  else if (m_pushed == false)
                  {
                      if (m_mouseOn && m_mouseOnImage != null)
                      {
                          image = m_mouseOnImage;
                      }
                      else if (Focused && m_focusedImage != null)
                      {
                          image = m_focusedImage;
                      }
                  }
                  else if (m_pushImage != null)
                  {
                      image = m_pushImage;
                  }
              }

              graphics.DrawImage(image, 0, 0, image.Width, image.Height);
          }
      }

      /// <summary>
      /// マウスカーソルがオーバーレイできるとき、つまり直前にこのオブジェクトから
      /// マウスカーソルが離れていたときに発生させます。
      /// </summary>
      /// <param name="eventArg">EventArgs</param>
      protected override void OnMouseHover(EventArgs eventArg)
      {
          m_mouseOn = true;
          base.OnMouseHover(eventArg);
          Invalidate();
          Update();
      }

      /// <summary>
      /// その原因に関係なく、マウスカーソルがオブジェクト上にあるとき、ボタンが
      /// 押されると発生します。
      /// </summary>
      /// <param name="mouseEventArg">MouseEventArgs</param>
      protected override void OnMouseDown(MouseEventArgs mouseEventArg)
      {
          if ((mouseEventArg.Button & MouseButtons.Left) == MouseButtons.Left)
          {
              m_pushed = true;
              Capture = true;
          }
          else
          {
              Capture = false;
          }
          base.OnMouseDown(mouseEventArg);
      }

      /// <summary>
      /// その原因に関係なく、オブジェクト上をマウスが移動するときに発生させます。
      /// </summary>
      /// <param name="mouseEventArg">MouseEventArgs</param>
      protected override void OnMouseMove(MouseEventArgs mouseEventArg)
      {
          bool inRegion;
          Point location = new Point(mouseEventArg.X, mouseEventArg.Y);
          Region region = Region;
          if (region != null && Capture)
          {
              inRegion = region.IsVisible(location);
              if (inRegion != m_pushed)
              {
                  m_pushed = inRegion;
                  m_mouseOn = inRegion;
                  Invalidate();
                  Update();
              }
          }
          base.OnMouseMove (mouseEventArg);
      }

      /// <summary>
      /// マウスカーソルがオーバーレイできなくなったとき、つまりマウスカーソルが
      /// オブジェクトから離れたときに発生させます。
      /// </summary>
      /// <param name="eventArg">EventArgs</param>
      protected override void OnMouseLeave(EventArgs eventArg)
      {
          m_mouseOn = false;
          base.OnMouseLeave(eventArg);
          Invalidate();
          Update();
      }

      /// <summary>
      /// その原因に関係なく、マウスカーソルがオブジェクト上にあるとき、ボタンが
      /// 離れると発生します。
      /// </summary>
      /// <param name="mouseEventArg">MouseEventArgs</param>
      protected override void OnMouseUp(MouseEventArgs mouseEventArg)
      {
          // The base raises Click only while the button still holds the capture (Mono).
          base.OnMouseUp(mouseEventArg);
          if ((mouseEventArg.Button & MouseButtons.Left) == MouseButtons.Left)
          {
              m_pushed = false;
              Capture = false;
          }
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
                  DisposeImages ();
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
