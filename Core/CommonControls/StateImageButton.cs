/*
 * A button that paints itself with one of several images chosen by its state and cuts its shape to
 * the normal image's outline. Setting NormalImage or BackColor rebuilds Region through
 * ImageRegion.GetImageRegion, with BackColor as the colour treated as outside. The mouse handlers
 * keep two flags, pushed and hovered, and force an immediate repaint when they change. OnPaint
 * reads those flags together with Enabled and Focused to pick the image, and the button disposes
 * every assigned image when it is disposed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    /// <summary>
    /// 支持显示多种状态图片的按钮
    /// </summary>
    public class StateImageButton : Button
    {       
        private System.Drawing.Image m_normalImage;
        private System.Drawing.Image m_pushImage;
        private System.Drawing.Image m_mouseOnImage;
        private System.Drawing.Image m_focusedImage;
        private System.Drawing.Image m_disabledImage;
        /// <summary>
        /// True while the left button is held and, during capture, while the pointer is inside
        /// Region.
        /// </summary>
        private bool m_pushed = false;
        /// <summary>
        /// Set by a hover until the pointer leaves; while dragging with capture it tracks m_pushed.
        /// </summary>
        private bool m_mouseOn = false;
        public StateImageButton()
        {
         
        }
        /// <summary>
        /// 按钮颜色
        /// </summary>
        public override Color BackColor
        {
            // The base colour is stored first, then Region is rebuilt with the new colour as the
            // key; without a normal image, Region is left as it is.
            set
            {
                base.BackColor = value;
                Image bkImage = this.m_normalImage;
                if (bkImage != null)
                    this.Region = ImageRegion.GetImageRegion(this, bkImage, value);
            }
        }

        /// <summary>
        /// 正常图标
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(typeof(Image), "0")]
        public Image NormalImage
        {
            get
            {
                return m_normalImage;
            }
            set
            {
                m_normalImage = value;
                // A null image resets Region to null, which gives back the plain rectangular
                // shape.
                if (value == null)
                    this.Region = null;
                else
                {
                    Color bc = this.BackColor;
                    
                    this.Region = ImageRegion.GetImageRegion(this, m_normalImage, bc);
                    // Repaints at once only in the plain state where the normal image is on
                    // screen; Invalidate marks the control dirty and Update paints it immediately.
                    if (this.Enabled == true && m_pushed == false && m_mouseOn == false && this.Focused == false)
                    {

                        this.Invalidate();
                        this.Update();
                    }
                }
            }
        }
        /// <summary>
        /// 鼠标按下图标
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(typeof(Image), "0")]
        public Image PushImage
        {
            get
            {
                return m_pushImage;
            }
            set
            {
                m_pushImage = value;
                // Redraws only while the button is enabled and pushed, the state in which this
                // image is drawn.
                if (this.Enabled == true && m_pushed == true)
                {
                    this.Invalidate();
                    this.Update();
                }
            }
        }
        /// <summary>
        /// 鼠标停留图标
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(typeof(Image), "0")]
        public Image MouseOnImage
        {
            get
            {
                return m_mouseOnImage;
            }
            set
            {
                m_mouseOnImage = value;
                if (this.Enabled == true && m_pushed == false && m_mouseOn == true)
                {
                    this.Invalidate();
                    this.Update();
                }
            }
        }
        /// <summary>
        /// 获取焦点图标
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(typeof(Image), "0")]
        public Image FocusedImage
        {
            get
            {
                return m_focusedImage;
            }
            set
            {
                m_focusedImage = value;
                if (this.Enabled == true && m_pushed == false && m_mouseOn == false && this.Focused == true)
                {
                    this.Invalidate();
                    this.Update();
                }
            }
        }
        /// <summary>
        /// 禁用图标
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute(typeof(Image), "0")]
        public Image DisabledImage
        {
            get
            {
                return m_disabledImage;
            }
            set
            {
                m_disabledImage = value;
                // The disabled image replaces all others whenever Enabled is false.
                if (this.Enabled == false)
                {
                    this.Invalidate();
                    this.Update();
                }
            }
        }

        /// <summary>
        /// 资源释放
        /// </summary>
        private void ReleaseResource()
        {
            // Images are disposed here, so each image assigned to the button belongs to it and
            // must not still be in use elsewhere. The normal image field is cleared directly
            // rather than through NormalImage, so no Region rebuild runs; the other images are
            // cleared through their setters.
            if (NormalImage != null)
            {
                NormalImage.Dispose();
                m_normalImage = null;
            }

            if (MouseOnImage != null)
            {
                MouseOnImage.Dispose();
                MouseOnImage = null;
            }

            if (PushImage != null)
            {
                PushImage.Dispose();
                PushImage = null;
            }

            if (FocusedImage != null)
            {
                FocusedImage.Dispose();
                FocusedImage = null;
            }

            if (DisabledImage != null)
            {
                DisabledImage.Dispose();
                DisabledImage = null;
            }
        }
        /// <summary>
        /// 每次绘制，更换合适的图片显示
        /// </summary>
        protected override void OnPaint(PaintEventArgs paintArg)
        {
            // Without a normal image, stock Button painting is used even if the other images are
            // set.
            if (m_normalImage == null)
                base.OnPaint(paintArg);
            else
            {

                Graphics g = paintArg.Graphics;

                Image drawImage = m_normalImage;
                // Priority: the disabled image when disabled, else the pushed image when pushed,
                // else the hover image, else the focused image; a missing image falls back to the
                // normal one. Example: pushed with no PushImage draws the normal image even while
                // hovered.
                if (this.Enabled == false && this.DisabledImage != null)
                    drawImage = this.DisabledImage;
                else
                {
                    if (m_pushed == true)
                    {
                        if (this.PushImage != null)
                            drawImage = this.PushImage;
                    }
                    else
                    {
                        if (m_mouseOn == true && this.MouseOnImage != null)
                            drawImage = this.MouseOnImage;
                        else if (this.Focused == true && this.FocusedImage != null)
                            drawImage = this.FocusedImage;
                    }
                } 
                // Drawn at the image's own size from the top-left corner, with no scaling to the
                // button size.
                g.DrawImage(drawImage, 0, 0, drawImage.Width, drawImage.Height);
            }
        }
        /// <summary>
        /// 鼠标停留
        /// </summary>
        protected override void OnMouseHover(EventArgs eventArg)
        {
            // Hover is raised only after the pointer rests on the control, so the hover image
            // appears after that delay.
            m_mouseOn = true;

            base.OnMouseHover(eventArg);

            this.Invalidate();
            this.Update();
        }
        /// <summary>
        /// 鼠标按下
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs mouseEventArg)
        {
            // Only the left button presses the button. Capturing the mouse keeps move and up
            // events coming after the pointer leaves the control.
            if ((mouseEventArg.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                m_pushed = true;
                this.Capture = true;
            }
            else
                this.Capture = false;

            base.OnMouseDown(mouseEventArg);
        }
        /// <summary>
        /// 鼠标移动
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs mouseEventArg)
        {
            
            Point pt = new Point(mouseEventArg.X, mouseEventArg.Y);
            
            Region rgn =this.Region; 
            // While captured, pushed follows whether the pointer is inside the shaped Region.
            // Example: dragging out of the shape clears both flags and shows the unpushed image,
            // and dragging back sets both. Repaints happen only on a change.
            if (rgn != null && this.Capture == true)
            {

                bool pushed = rgn.IsVisible(pt) == true;

                if (pushed != m_pushed)
                {
                    m_pushed = pushed;
                    m_mouseOn = pushed;
                    
                    this.Invalidate();
                    this.Update();
                }
            }
                                    

            base.OnMouseMove(mouseEventArg);
        }
        /// <summary>
        /// 鼠标离开
        /// </summary>
        protected override void OnMouseLeave(EventArgs eventArg)
        {
                m_mouseOn = false;
         
            base.OnMouseLeave(eventArg);
            
            this.Invalidate();
            this.Update();
        }
        /// <summary>
        /// 鼠标释放
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs mouseEventArg)
        {
            // The base raises Click only while the button still holds the capture (Mono).
            base.OnMouseUp(mouseEventArg);

            // Clearing after the base call keeps Click working; clearing first would release
            // capture before the base checks it.
            if ((mouseEventArg.Button & MouseButtons.Left) == MouseButtons.Left)
            {
                m_pushed = false;
                this.Capture = false;
            }
        }
        /// <summary>
        /// 资源释放
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // base.Dispose runs in finally, so the control is still released if disposing an
                // image throws.
                try
                {
                    this.ReleaseResource();
                }
                finally
                {
                    base.Dispose(true);
                }
            }
            else
                base.Dispose(false);
        }
    }
}
