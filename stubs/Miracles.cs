// Stand-in for the outside Miracles 3D renderer library: a scene of flat objects seen through a
// perspective camera and painted by a screen onto a window, each object drawing itself through
// its PrepareDrawCallBack. Only the members the program calls are here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Com.Pelvitia.PC.MediaSurfing.Collaborators.Miracles
{
    public struct GcMv3DPoint
    {
        public double m_dX;
        public double m_dY;
        public double m_dZ;

        public GcMv3DPoint(double x, double y, double z)
        {
            m_dX = x;
            m_dY = y;
            m_dZ = z;
        }

        internal GcMv3DPoint Minus(GcMv3DPoint b)
        {
            return new GcMv3DPoint(m_dX - b.m_dX, m_dY - b.m_dY, m_dZ - b.m_dZ);
        }

        internal double Dot(GcMv3DPoint b)
        {
            return m_dX * b.m_dX + m_dY * b.m_dY + m_dZ * b.m_dZ;
        }

        internal GcMv3DPoint Cross(GcMv3DPoint b)
        {
            return new GcMv3DPoint(m_dY * b.m_dZ - m_dZ * b.m_dY, m_dZ * b.m_dX - m_dX * b.m_dZ, m_dX * b.m_dY - m_dY * b.m_dX);
        }

        // The unit vector, or the given fallback for a zero vector.
        internal GcMv3DPoint Unit(GcMv3DPoint fallback)
        {
            double length = Math.Sqrt(Dot(this));
            return length == 0 ? fallback : new GcMv3DPoint(m_dX / length, m_dY / length, m_dZ / length);
        }
    }

    public struct GcMvSize3D
    {
        public double m_dWidth;
        public double m_dHeight;

        public GcMvSize3D(double width, double height)
        {
            m_dWidth = width;
            m_dHeight = height;
        }
    }

    public struct GcMv2DPoint
    {
        public int m_nX;
        public int m_nY;

        public GcMv2DPoint(int x, int y)
        {
            m_nX = x;
            m_nY = y;
        }
    }

    public struct GcMvRGB
    {
        public int m_nR;
        public int m_nG;
        public int m_nB;

        public GcMvRGB(int r, int g, int b)
        {
            m_nR = r;
            m_nG = g;
            m_nB = b;
        }
    }

    // The library's boolean answer. It converts to int (0 or 1) and to bool, because the
    // program reads GetVisible() both ways.
    public struct GcMvBoolean
    {
        private readonly bool m_value;

        internal GcMvBoolean(bool value)
        {
            m_value = value;
        }

        public static implicit operator int(GcMvBoolean value)
        {
            return value.m_value ? 1 : 0;
        }

        public static implicit operator bool(GcMvBoolean value)
        {
            return value.m_value;
        }
    }

    public enum GcMvScreenFlagKey
    {
        BACKGROUND_COLOR = 0x1,
        RESULT_DRAW = 0x2,
    }

    public enum GcMvScreenBackImageSetMode
    {
        STRECTCHE = 1,
    }

    public enum ProjectionMode
    {
        view_2pPARALLEL = 1,
    }

    public enum TransPropertyKey
    {
        FOCAL = 1,
    }

    public static class MiraclesFunctionWrapper
    {
        public static bool IsTrue(int value)
        {
            return value != 0;
        }

        public static int ConvertFromBoolean(bool value)
        {
            return value ? 1 : 0;
        }
    }

    public delegate AbstractDrawManagerCollection PrepareDrawCallBack(PrepareDrawCallBackArgs callbackArgs);

    public delegate bool HitTestCallBack(HitTestCallBackArgs callbackArgs);

    public class PrepareDrawCallBackArgs
    {
        // The object's projected rectangle, in screen pixels.
        public Rectangle DrawRectangle { get; internal set; }

        public Size ScreenSize { get; internal set; }

        public double DistanceToCamera { get; internal set; }
    }

    public class HitTestCallBackArgs
    {
        public Point HitTestPoint { get; internal set; }

        public Rectangle DrawRectangle { get; internal set; }
    }

    // Something to draw. Rectangles and points are in screen pixels.
    public abstract class AbstractDrawManager
    {
        internal abstract void Draw(Graphics graphics);
    }

    public class AbstractDrawManagerCollection : List<AbstractDrawManager>
    {
        public static AbstractDrawManagerCollection Empty
        {
            get { return new AbstractDrawManagerCollection(); }
        }
    }

    public class DrawImageManager : AbstractDrawManager
    {
        public Image Image { get; set; }

        public Rectangle DrawRectangle { get; set; }

        internal override void Draw(Graphics graphics)
        {
            if (Image != null)
            {
                graphics.DrawImage(Image, DrawRectangle);
            }
        }
    }

    public class DrawLineManager : AbstractDrawManager
    {
        public Color Color { get; set; }

        public Point StartPoint { get; set; }

        public Point EndPoint { get; set; }

        internal override void Draw(Graphics graphics)
        {
            using (Pen pen = new Pen(Color))
            {
                graphics.DrawLine(pen, StartPoint, EndPoint);
            }
        }
    }

    public class GcMvControl
    {
        public void Init(uint flags, object reserved)
        {
        }
    }

    public class GcMvObjectList
    {
        internal readonly List<GcMvObjectBase> Items = new List<GcMvObjectBase>();

        public int GetCount()
        {
            return Items.Count;
        }
    }

    public class GcMvObjectBase
    {
        internal GcMv3DPoint Position;
        internal GcMvSize3D Size;
        internal bool Visible;
        internal object UserData;
        internal PrepareDrawCallBack PrepareDraw;
        internal HitTestCallBack HitTest;
        internal GcMvScene Scene;

        // Where the last ReDraw put the object; LastDistance is NaN when it was not drawn.
        internal Rectangle LastRectangle;
        internal double LastDistance = double.NaN;

        public object GetUserData()
        {
            return UserData;
        }
    }

    public class GcMvCommonObject : GcMvObjectBase, IDisposable
    {
        public void Init(GcMvControl parent, GcMv3DPoint position, GcMvSize3D size, bool visible, object owner, int index)
        {
            Position = position;
            Size = size;
            Visible = visible;
            UserData = owner;
        }

        public PrepareDrawCallBack PrepareDrawCallBackDelegate
        {
            set { PrepareDraw = value; }
        }

        public HitTestCallBack HitTestCallBackDelegate
        {
            set { HitTest = value; }
        }

        public void SetPos(ref GcMv3DPoint position)
        {
            Position = position;
        }

        public void SetSize(ref GcMvSize3D size)
        {
            Size = size;
        }

        public GcMvBoolean GetVisible()
        {
            return new GcMvBoolean(Visible);
        }

        public void SetVisible(int visible)
        {
            Visible = visible != 0;
        }

        public void Dispose()
        {
            if (Scene != null)
            {
                Scene.Objects.Items.Remove(this);
                Scene = null;
            }
        }
    }

    public class GcMvScene : IDisposable
    {
        internal readonly GcMvObjectList Objects = new GcMvObjectList();

        public void Init(GcMvControl control)
        {
        }

        public void AddCamera(GcMvCamera camera)
        {
            camera.Scene = this;
        }

        public void Update()
        {
        }

        public GcMvObjectList GetObjectList()
        {
            return Objects;
        }

        public void AddObject(GcMvCommonObject obj)
        {
            obj.Scene = this;
            Objects.Items.Add(obj);
        }

        public void RemoveAllObjects()
        {
            foreach (GcMvObjectBase obj in Objects.Items)
            {
                obj.Scene = null;
            }
            Objects.Items.Clear();
        }

        public void Dispose()
        {
            RemoveAllObjects();
        }
    }

    public class GcMvCamera
    {
        internal GcMv3DPoint Position;
        internal GcMv3DPoint Direction;
        internal GcMv3DPoint Up;
        internal double Focal = 1;
        internal uint Range;
        internal GcMvScene Scene;
        internal readonly List<GcMvScreen> Screens = new List<GcMvScreen>();

        // Nearer objects are not drawn (see GcMvNearObjectHiidenCamera).
        internal virtual double HiddenDistance
        {
            get { return double.NegativeInfinity; }
        }
    }

    public class GcMvNearObjectHiidenCamera : GcMvCamera, IDisposable
    {
        private double m_hiddenDistance;
        private bool m_hidden;

        public void Init(GcMvControl control, ref GcMv3DPoint position, ref GcMv3DPoint direction, ref GcMv3DPoint up, ProjectionMode mode, uint range)
        {
            Position = position;
            Direction = direction;
            Up = up;
            Range = range;
        }

        public void SetTransProperty(TransPropertyKey key, double value)
        {
            Focal = value;
        }

        public void GetTransProperty(TransPropertyKey key, ref double value)
        {
            value = Focal;
        }

        public void SetObjectHiddenDistance(double distance)
        {
            m_hiddenDistance = distance;
        }

        public double GetObjectHiddenDistance()
        {
            return m_hiddenDistance;
        }

        public void SetObjectHidden(bool hidden)
        {
            m_hidden = hidden;
        }

        internal override double HiddenDistance
        {
            get { return m_hidden ? m_hiddenDistance : double.NegativeInfinity; }
        }

        public void SetPos(GcMv3DPoint position)
        {
            Position = position;
        }

        public GcMv3DPoint GetPos()
        {
            return Position;
        }

        public void GetCameraDirection(ref GcMv3DPoint direction, ref GcMv3DPoint up, ref GcMv3DPoint position)
        {
            direction = Direction;
            up = Up;
            position = Position;
        }

        public void SetCameraDirection(GcMv3DPoint direction, GcMv3DPoint up)
        {
            Direction = direction;
            Up = up;
        }

        public void SetRange(uint range)
        {
            Range = range;
        }

        // Renders the camera's scene on every screen that shows it, at once.
        public void Update()
        {
            foreach (GcMvScreen screen in Screens)
            {
                screen.ReDraw();
            }
        }

        public void Dispose()
        {
            foreach (GcMvScreen screen in Screens)
            {
                screen.Cameras.Remove(this);
            }
            Screens.Clear();
            Scene = null;
        }
    }

    public class GcMvScreen : IDisposable
    {
        internal readonly List<GcMvCamera> Cameras = new List<GcMvCamera>();
        private Control m_control;
        private Color m_backColor;
        private Image m_backImage;

        public void Init(GcMvControl control, IntPtr hwnd, ref GcMvRGB backColor, string backImagePath, int flags)
        {
            m_control = Control.FromHandle(hwnd);
            m_backColor = Color.FromArgb(backColor.m_nR, backColor.m_nG, backColor.m_nB);
            SetBackImage(backImagePath, (int)GcMvScreenBackImageSetMode.STRECTCHE);
        }

        public void AddCamera(GcMvCamera camera)
        {
            Cameras.Add(camera);
            camera.Screens.Add(this);
        }

        // The image is always stretched over the whole screen.
        public void SetBackImage(string path, int mode)
        {
            if (m_backImage != null)
            {
                m_backImage.Dispose();
            }
            m_backImage = string.IsNullOrEmpty(path) ? null : Image.FromFile(path);
        }

        // Paints background, back image and then every visible object, far to near, onto the window.
        public void ReDraw()
        {
            Control control = m_control;
            if (control == null || control.ClientSize.Width <= 0 || control.ClientSize.Height <= 0)
            {
                return;
            }
            Size screenSize = control.ClientSize;
            using (Bitmap bitmap = new Bitmap(screenSize.Width, screenSize.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.Clear(m_backColor);
                    if (m_backImage != null)
                    {
                        graphics.DrawImage(m_backImage, new Rectangle(Point.Empty, screenSize));
                    }
                    foreach (GcMvCamera camera in Cameras)
                    {
                        Draw(graphics, camera, screenSize);
                    }
                }
                using (Graphics graphics = control.CreateGraphics())
                {
                    graphics.DrawImageUnscaled(bitmap, 0, 0);
                }
            }
        }

        private static void Draw(Graphics graphics, GcMvCamera camera, Size screenSize)
        {
            if (camera.Scene == null)
            {
                return;
            }
            // View axes: look along +Z with +Y up unless the camera says otherwise.
            GcMv3DPoint forward = camera.Direction.Unit(new GcMv3DPoint(0, 0, 1));
            GcMv3DPoint right = camera.Up.Unit(new GcMv3DPoint(0, 1, 0)).Cross(forward).Unit(new GcMv3DPoint(1, 0, 0));
            GcMv3DPoint up = forward.Cross(right);

            List<GcMvObjectBase> drawn = new List<GcMvObjectBase>();
            foreach (GcMvObjectBase obj in camera.Scene.Objects.Items.ToArray())
            {
                obj.LastDistance = double.NaN;
                GcMv3DPoint relative = obj.Position.Minus(camera.Position);
                double distance = relative.Dot(forward);
                if (!obj.Visible || distance <= 0 || distance < camera.HiddenDistance || distance > camera.Range)
                {
                    continue;
                }
                // screen = centre + focal * offset / distance; screen Y grows downward.
                int centreX = screenSize.Width / 2 + (int)(camera.Focal * relative.Dot(right) / distance);
                int centreY = screenSize.Height / 2 - (int)(camera.Focal * relative.Dot(up) / distance);
                int width = (int)(camera.Focal * obj.Size.m_dWidth / distance);
                int height = (int)(camera.Focal * obj.Size.m_dHeight / distance);
                obj.LastRectangle = new Rectangle(centreX - width / 2, centreY - height / 2, width, height);
                obj.LastDistance = distance;
                drawn.Add(obj);
            }
            // Stable sort, far to near: of equal distance, the earlier added is drawn first.
            drawn = drawn.OrderByDescending(o => o.LastDistance).ToList();

            foreach (GcMvObjectBase obj in drawn)
            {
                if (obj.PrepareDraw == null)
                {
                    continue;
                }
                PrepareDrawCallBackArgs args = new PrepareDrawCallBackArgs();
                args.DrawRectangle = obj.LastRectangle;
                args.ScreenSize = screenSize;
                args.DistanceToCamera = obj.LastDistance;
                AbstractDrawManagerCollection managers = obj.PrepareDraw(args);
                if (managers != null)
                {
                    foreach (AbstractDrawManager manager in managers)
                    {
                        manager.Draw(graphics);
                    }
                }
            }
        }

        // The nearest object drawn last time whose rectangle holds the point and whose hit test
        // (if any) says yes; otherwise null.
        public GcMvObjectBase GetObjectAtPos(ref GcMv2DPoint position, GcMvObjectList objectList)
        {
            Point point = new Point(position.m_nX, position.m_nY);
            GcMvObjectBase found = null;
            foreach (GcMvObjectBase obj in objectList.Items.ToArray())
            {
                if (double.IsNaN(obj.LastDistance) || !obj.LastRectangle.Contains(point)
                    || (found != null && found.LastDistance <= obj.LastDistance))
                {
                    continue;
                }
                if (obj.HitTest != null)
                {
                    HitTestCallBackArgs args = new HitTestCallBackArgs();
                    args.HitTestPoint = point;
                    args.DrawRectangle = obj.LastRectangle;
                    if (!obj.HitTest(args))
                    {
                        continue;
                    }
                }
                found = obj;
            }
            return found;
        }

        public void Dispose()
        {
            foreach (GcMvCamera camera in Cameras)
            {
                camera.Screens.Remove(this);
            }
            Cameras.Clear();
            SetBackImage(null, 0);
        }
    }
}
