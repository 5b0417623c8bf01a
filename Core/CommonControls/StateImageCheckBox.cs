/*
 * Draws a check box entirely from images, picking one of ten pictures by checked state and then by
 * disabled, hover, focus and pressed state; unless both normal images are set it paints as an
 * ordinary CheckBox. Mouse overrides keep two flags that OnPaint reads, and the hover, move and
 * leave handlers repaint at once. Each image setter stores its image and repaints immediately when
 * that image is the one now shown. The two normal images, and BackColor, also reshape the control
 * by setting Region from ImageRegion.GetImageRegion.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// イメージでチェック・チェックなし各状態を表示するチェックボックスのクラスです。
    /// </summary>
    [ToolboxBitmap(typeof(CheckBox))]
    public class StateImageCheckBox : CheckBox
    {
        /// <summary>
        /// Images assigned here are disposed with the control, so an Image given to it must not be
        /// used elsewhere after disposal; a setter replacing an image does not dispose the old one,
        /// which stays the caller's.
        /// </summary>
        private Image m_uncheckedNormalImage;       // チェックなしの通常イメージ
        private Image m_uncheckedMouseOnImage;      // チェックなしのマウスオンイメージ
        private Image m_uncheckedMouseDownImage;    // チェックなしのマウスダウンイメージ
        private Image m_uncheckedFocusedImage;      // チェックなしのフォーカスありイメージ
        private Image m_uncheckedDisabledImage;     // チェックなしのディスエーブルイメージ
        private Image m_checkedNormalImage;         // チェックありの通常イメージ
        private Image m_checkedMouseOnImage;        // チェックありのマウスオンイメージ
        private Image m_checkedMouseDownImage;      // チェックありのマウスダウンイメージ
        private Image m_checkedFocusedImage;        // チェックありのフォーカスありイメージ
        private Image m_checkedDisabledImage;       // チェックありのディスエーブルイメージ

        /// <summary>
        /// Set by hover and by every mouse move, cleared on leave.
        /// </summary>
        private bool m_mouseOn;
        /// <summary>
        /// Set on mouse down and cleared on mouse up; neither handler repaints.
        /// </summary>
        private bool m_mouseDown;

        /// <summary>
        /// インスタンスを初期化する。
        /// </summary>
        public StateImageCheckBox()
        {
        }

        /// <summary>
        /// 背景色
        /// </summary>
        public override Color BackColor
        {
            // Only the setter is overridden, so reading BackColor returns the base value; the
            // region is rebuilt from the unchecked normal image with the new color, never from the
            // checked one.
            set
            {
                //背景色を設定する。
                base.BackColor = value;

                Image uncheckedNormalImage = m_uncheckedNormalImage;
                // With no unchecked normal image yet, only the color changes and Region keeps its
                // previous value.
                if (uncheckedNormalImage != null)
                {
                    //領域を設定する。
                    this.Region = ImageRegion.GetImageRegion(this, uncheckedNormalImage, value);
                }
            }

        }



        /// <summary>
        /// チェックなしの通常イメージ
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Image), "0")]
        public Image UncheckedNormalImage
        {
            get { return m_uncheckedNormalImage; }
            set
            {
                // repaint is always true, so each comparison with it below only tests that the
                // flag is set; the other setters use the same local the same way.
                bool repaint = true;

                m_uncheckedNormalImage = value;

                // Clearing either normal image also clears Region, and OnPaint then falls back to
                // base painting because it needs both normal images.
                if (value == null)
                {
                    this.Region = null;
                }
                else
                {
                    Color backColor = this.BackColor;
                    // Both normal image setters assign Region, so whichever was set last decides
                    // the shape; the shape is computed with the BackColor current at this moment.
                    this.Region =
                        ImageRegion.GetImageRegion(this, m_uncheckedNormalImage, backColor);

                    // 通常イメージが切り替わったことにより、表示が変更されていない場合は、
                    // ここで再描画する
                    if ( (!this.Checked)
                         && (this.Enabled == repaint)
                         && (!m_mouseOn)
                         && (!this.Focused)
                         && (!m_mouseDown) )
                    {
                        // Runs only when unchecked, enabled, not hovered, not focused and not
                        // pressed, the state in which OnPaint shows this image whichever other
                        // images exist; Update paints at once instead of waiting for the next
                        // paint message.
                        this.Invalidate();
                        this.Update();
                    }
                }
            }
        }

        /// <summary>
        /// チェックなしのマウスダウンイメージ
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Image), "0")]
        public Image UncheckedMouseDownImage
        {
            get { return m_uncheckedMouseDownImage; }
            set
            {
                bool repaint = true;

                m_uncheckedMouseDownImage = value;

                // マウスダウンイメージが切り替わったことにより、表示が変更されていない場合は、
                // ここで再描画する
                if ( (!this.Checked)
                     && (this.Enabled == repaint)
                     && (!m_mouseOn)
                     && (!this.Focused)
                     && (m_mouseDown == repaint) )
                {
                    // Matches the only case where OnPaint reaches the unchecked pressed image:
                    // unchecked and enabled, with hover and focus both off because those are
                    // tested first.
                    this.Invalidate();
                    this.Update();
                }
            }
        }

        /// <summary>
        /// チェックなしのマウスオンイメージ
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Image), "0")]
        public Image UncheckedMouseOnImage
        {
            get { return m_uncheckedMouseOnImage; }
            set
            {
                bool repaint = true;

                m_uncheckedMouseOnImage = value;

                // マウスオンイメージが切り替わったことにより、表示が変更されていない場合は、
                // ここで再描画する
                if ( (!this.Checked)
                     && (this.Enabled == repaint)
                     && (m_mouseOn == repaint) )
                {
                    // Hover outranks focus and pressed in OnPaint, so those flags are not tested
                    // here; disabled outranks hover, hence the Enabled check.
                    this.Invalidate();
                    this.Update();
                }
            }
        }

        /// <summary>
        /// チェックなしのフォーカスありイメージ
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Image), "0")]
        public Image UncheckedFocusedImage
        {
            get { return m_uncheckedFocusedImage; }
            set
            {
                bool repaint = true;

                m_uncheckedFocusedImage = value;

                // フォーカスありイメージが切り替わったことにより、表示が変更されていない場合は、
                // ここで再描画する
                if ( (!this.Checked)
                     && (this.Enabled == repaint)
                     && (!m_mouseOn)
                     && (this.Focused == repaint))
                {
                    // Focus is tested after hover in OnPaint, so the repaint requires no hover;
                    // the pressed flag ranks lower and is ignored.
                    this.Invalidate();
                    this.Update();
                }
            }
        }

        /// <summary>
        /// チェックなしのディスエーブルイメージ
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Image), "0")]
        public Image UncheckedDisabledImage
        {
            get { return m_uncheckedDisabledImage; }
            set
            {
                m_uncheckedDisabledImage = value;


                // ディスエーブルイメージが切り替わったことにより、表示が変更されていない場合は、
                // ここで再描画する
                if ( (!this.Checked)
                     && (!this.Enabled) )
                {
                    // Disabled is tested first in OnPaint, so being unchecked and disabled is
                    // enough for this image to be the one shown.
                    this.Invalidate();
                    this.Update();
                }

            }
        }

        /// <summary>
        /// チェックありの通常イメージ
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Image), "0")]
        public Image CheckedNormalImage
        {
            get { return m_checkedNormalImage; }
            set
            {
                bool repaint = true;

                m_checkedNormalImage = value;

                if (null == value)
                {
                    this.Region = null;
                }
                else
                {
                    Color backColor = this.BackColor;
                    // The region now follows the checked image until the unchecked normal image is
                    // set, or BackColor is set while an unchecked image exists.
                    this.Region =
                       ImageRegion.GetImageRegion(this, m_checkedNormalImage, backColor);

                    // 通常イメージが切り替わったことにより、表示が変更されていない場合は、
                    // ここで再描画する
                    if ( (this.Checked == repaint)
                         && (this.Enabled == repaint)
                         && (!m_mouseOn)
                         && (!this.Focused)
                         && (!m_mouseDown) )
                    {
                        // Same state test as the unchecked normal setter, but for the checked
                        // state.
                        this.Invalidate();
                        this.Update();
                    }
                }
            }
        }

        /// <summary>
        /// チェックありのマウスダウンイメージ
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Image), "0")]
        public Image CheckedMouseDownImage
        {
            get { return m_checkedMouseDownImage; }
            set
            {
                bool repaint = true;

                m_checkedMouseDownImage = value;

                // マウスダウンイメージが切り替わったことにより、表示が変更されていない場合は、
                // ここで再描画する
                if ((this.Checked == repaint)
                    && (this.Enabled == repaint)
                    && (!m_mouseOn)
                    && (!this.Focused)
                    && (m_mouseDown == repaint))
                {
                    // Checked counterpart of the unchecked pressed-image test.
                    this.Invalidate();
                    this.Update();
                }
            }
        }

        /// <summary>
        /// チェックありのマウスオンイメージ
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Image), "0")]
        public Image CheckedMouseOnImage
        {
            get { return m_checkedMouseOnImage; }
            set
            {
                bool repaint = true;

                m_checkedMouseOnImage = value;

                // マウスオンイメージが切り替わったことにより、表示が変更されていない場合は、
                // ここで再描画する
                if ( (this.Checked == repaint)
                     && (this.Enabled == repaint)
                     && (m_mouseOn == repaint) )
                {
                    // Checked counterpart of the unchecked hover-image test.
                    this.Invalidate();
                    this.Update();
                }
            }
        }

        /// <summary>
        /// チェックありのフォーカスありイメージ
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Image), "0")]
        public Image CheckedFocusedImage
        {
            get { return m_checkedFocusedImage; }
            set
            {
                bool repaint = true;

                m_checkedFocusedImage = value;

                // フォーカスありイメージが切り替わったことにより、表示が変更されていない場合は、
                // ここで再描画する
                if ( (this.Checked == repaint)
                     && (this.Enabled == repaint)
                     && (!m_mouseOn)
                     && (this.Focused == repaint) )
                {
                    // Checked counterpart of the unchecked focus-image test.
                    this.Invalidate();
                    this.Update();
                }
            }
        }

        /// <summary>
        /// チェックありのディスエーブルイメージ
        /// </summary>
        [System.ComponentModel.DefaultValue(typeof(Image), "0")]
        public Image CheckedDisabledImage
        {
            get { return m_checkedDisabledImage; }
            set
            {
                bool repaint = true;

                m_checkedDisabledImage = value;

                // ディスエーブルイメージが切り替わったことにより、表示が変更されていない場合は、
                // ここで再描画する
                if ( (this.Checked == repaint) && (!this.Enabled) )
                {
                    // Checked and disabled is enough, since disabled is tested first in OnPaint.
                    this.Invalidate();
                    this.Update();
                }
            }
        }

        /// <summary>
        /// オブジェクトを後処理をし初期化する。
        /// </summary>
        /// <param name="disposing">マネージ リソースが破棄される場合 true、破棄されない場合は
        /// false。</param>
        protected override void Dispose(bool disposing)
        {
            // Each image still held is disposed before the base control is released.
            if (disposing)
            {
                if (null != m_uncheckedNormalImage)
                {
                    m_uncheckedNormalImage.Dispose();
                }

                if (null != m_uncheckedMouseOnImage)
                {
                    m_uncheckedMouseOnImage.Dispose();
                }

                if (null != m_uncheckedMouseDownImage)
                {
                    m_uncheckedMouseDownImage.Dispose();
                }

                if (null != m_uncheckedFocusedImage)
                {
                    m_uncheckedFocusedImage.Dispose();
                }

                if (null != m_uncheckedDisabledImage)
                {
                    m_uncheckedDisabledImage.Dispose();
                }

                if (null != m_checkedNormalImage)
                {
                    m_checkedNormalImage.Dispose();
                }

                if (null != m_checkedMouseOnImage)
                {
                    m_checkedMouseOnImage.Dispose();
                }

                if (null != m_checkedMouseDownImage)
                {
                    m_checkedMouseDownImage.Dispose();
                }

                if (null != m_checkedFocusedImage)
                {
                    m_checkedFocusedImage.Dispose();
                }

                if (null != m_checkedDisabledImage)
                {
                    m_checkedDisabledImage.Dispose();
                }
            }

            base.Dispose(disposing);
        }




        /// <summary>
        /// 描画メッセージを通知する。
        /// </summary>
        /// <param name="paintArg">PaintEventArgsイベント。</param>
        protected override void OnPaint(PaintEventArgs paintArg)
        {
            // enabled is always true; comparing a flag with it just tests that the flag is set.
            bool enabled = true;

            // 条件を判定し、適切な画像を選択し、
            // チェックボックス部分全体に描画する。
            if ( (null != m_uncheckedNormalImage)
                 && (null != m_checkedNormalImage) )
            {
                // Within each checked state the priority is disabled, then hover, then focus, then
                // pressed; a missing image skips to the next test and the normal image stays if
                // none match. Example: checked, enabled, hovered and focused with no checked hover
                // image gives the checked focused image.
                Graphics graphic = paintArg.Graphics;
                // イメージを描画する。
                Image bitmap;
                // チェックが有効か
                if (this.Checked)
                {
                    // 通常イメージ
                    bitmap = m_checkedNormalImage;

                    // 無効
                    if ( (!this.Enabled) && (m_checkedDisabledImage != null) )
                    {
                        // A disabled control shows this image even while hovered or focused.
                        bitmap = m_checkedDisabledImage;
                    }
                    else if ( (m_mouseOn == enabled) && (m_checkedMouseOnImage != null) )
                    {
                        bitmap = m_checkedMouseOnImage;
                    }
                    else if ( (this.Focused == enabled) && (m_checkedFocusedImage != null) )
                    {
                        bitmap = m_checkedFocusedImage;
                    }
                    else if ( (m_mouseDown == enabled) && (m_checkedMouseDownImage != null) )
                    {
                        // A press normally happens under the pointer, so while m_mouseOn is set
                        // and a hover image exists this pressed image is not reached.
                        bitmap = m_checkedMouseDownImage;
                    }
                }
                else
                {
                    // 通常イメージ
                    bitmap = m_uncheckedNormalImage;

                    // 無効
                    if ( (!this.Enabled) && (m_uncheckedDisabledImage != null) )
                    {
                        bitmap = m_uncheckedDisabledImage;
                    }
                    else if ( (m_mouseOn == enabled) && (m_uncheckedMouseOnImage != null) )
                    {
                        bitmap = m_uncheckedMouseOnImage;
                    }
                    else if ( (this.Focused == enabled) && (m_uncheckedFocusedImage != null) )
                    {
                        bitmap = m_uncheckedFocusedImage;
                    }
                    else if ( (m_mouseDown == enabled) && (m_uncheckedMouseDownImage != null) )
                    {
                        bitmap = m_uncheckedMouseDownImage;
                    }
                }
                // Drawn at the origin at the image's own size, with no scaling to the control's
                // bounds.
                graphic.DrawImage(bitmap, 0, 0, bitmap.Width, bitmap.Height);
            } else {
                // Without both normal images the control paints as a standard CheckBox, even if
                // state images are set.
                base.OnPaint(paintArg);
            }
        }

        /// <summary>
        /// MouseHoverメッセージを通知する。
        /// </summary>
        /// <param name="eventArg">EventArgsイベント。</param>
        protected override void OnMouseHover(EventArgs eventArg)
        {
            bool mouseOn = true;
            // Sets the flag before the repaint below so OnPaint already sees the hover state.
            m_mouseOn = mouseOn;
            base.OnMouseHover(eventArg);
            this.Invalidate();
            this.Update();
        }

        /// <summary>
        /// MouseDownメッセージを通知する。
        /// </summary>
        /// <param name="mouseEventArg">MouseEventArgsイベント。</param>
        protected override void OnMouseDown(MouseEventArgs mouseEventArg)
        {
            bool mouseDown = true;
            m_mouseDown = mouseDown;
            // Only the flag changes; no repaint is requested here, so the pressed image appears at
            // the next paint of the control.
            base.OnMouseDown(mouseEventArg);
        }

        /// <summary>
        /// MouseMoveメッセージを通知する。
        /// </summary>
        /// <param name="mouseEventArg">MouseEventArgsイベント。</param>
        protected override void OnMouseMove(MouseEventArgs mouseEventArg)
        {
            bool mouseOn = true;
            m_mouseOn = mouseOn;
            // Every move repaints synchronously, which also shows the hover image as soon as the
            // pointer enters, before any hover event.
            this.Invalidate();
            this.Update();
            base.OnMouseMove(mouseEventArg);
        }

        /// <summary>
        /// MouseLeaveメッセージを通知する。
        /// </summary>
        /// <param name="eventArg">EventArgsイベント。</param>
        protected override void OnMouseLeave(EventArgs eventArg)
        {
            bool mouseOn = false;
            m_mouseOn = mouseOn;
            // Clearing the flag before repainting returns the picture to the focus, pressed or
            // normal image.
            base.OnMouseLeave(eventArg);
            this.Invalidate();
            this.Update();
        }

        /// <summary>
        /// MouseUpメッセージを通知する。
        /// </summary>
        /// <param name="mouseEventArg">MouseEventArgsイベント。</param>
        protected override void OnMouseUp(MouseEventArgs mouseEventArg)
        {
            bool mouseDown = false;
            m_mouseDown = mouseDown;
            // Clears the pressed flag without repainting; the change appears at the next paint.
            base.OnMouseUp(mouseEventArg);
        }
    }
}
