using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    public partial class GestureWindowBase : Form
    {
        //声明Gesture的结构体

        [StructLayout(LayoutKind.Sequential)]
        public unsafe struct GESTUREINFO
        {
            public UInt32 cbSize;                    // size, in bytes, of this structure (including variable length Args field)
            public UInt32 dwFlags;                   // input flags
            public UInt32 dwID;                      // gesture ID, one of GID_*
            public IntPtr hwndTarget;                // handle to window targeted by this gesture
            /// <summary>
            /// ptsLocation is split into two shorts so the layout matches the native POINTS field,
            /// which is two 16-bit screen coordinates.
            /// </summary>
            public short ptsLocation_x;          // current location of this gesture
            public short ptsLocation_y;          // current location of this gesture
            public UInt32 dwInstanceID;              // internally used
            public UInt32 dwSequenceID;              // internally used
            /// <summary>
            /// Holds the packed argument for each gesture, e.g. the zoom distance or the encoded
            /// rotation angle.
            /// </summary>
            public UInt64 ullArguments;              // arguments for gestures whose arguments fit in 8 BYTES
            public UInt32 cbExtraArgs;               // size, in bytes, of extra arguments, if any, that accompany this GESTUREINFO structure
        }


        [StructLayout(LayoutKind.Sequential)]
        public struct GESTURECONFIG
        {
            public UInt32 dwID;     // gesture ID
            public UInt32 dwWant;   // settings related to gesture ID that are to be turned on
            public UInt32 dwBlock;  // settings related to gesture ID that are to be turned off
        }


        private static uint WM_GESTURECOMMAND = 0x011D;
        private static uint WM_GESTURE = 0x0119;
        private static uint WM_TABLET_FLICK = 0x02cb;
        private static uint WM_TABLET_QUERYSYSTEMGESTURESTATUS = 0x02cc;
        private static uint TABLET_DISABLE_FLICKS = 0x00010000;

        //不同手势的Command ID

        private static uint GID_BEGIN = 1;            //GID_BEGIN消息发生在手势操作开始的时候,手势起始点的x，y坐标通过ptsLocation 进行访问
        private static uint GID_END = 2;              //GID_END消息代表了手势操作的结束
        private static uint GID_ZOOM = 3;             //缩放操作
        private static uint GID_PAN = 4;              //平移操作
        private static uint GID_ROTATE = 5;           //旋转操作
        private static uint GID_TWOFINGERTAP = 6;     //双指轻击操作
        private static uint GID_ROLLOVER = 7;         //手势flick 操作

        //以下为决定手势属性的模式，用在函数setGestureConfig中

        private static uint GC_ALLGESTURES = 0x00000001;  //接收所有手势
        /// <summary>
        /// Each GC_* flag here has the value 1; the gesture is chosen by dwID in GESTURECONFIG, and
        /// dwWant = 1 asks for that gesture in its default form.
        /// </summary>
        private static uint GC_ZOOM = 0x00000001;         //接收Zoom手势
        private static uint GC_PAN = 0x00000001;          //接收Pan手势
        private static uint GC_ROTATE = 0x00000001;       //接收Rotate手势
        private static uint GC_TWOFINGERTAP = 0x00000001; //接收twoFingerTap手势
        private static uint GC_ROLLOVER = 0x00000001;     //接收rollover手势


        public static uint GF_BEGIN = 0x00000001;

        /// <summary>
        /// 该函数用于注册产生手势的窗口，以便能在该窗口上方产生手势。
        /// </summary>
        /// <param name="hWnd">要注册窗口的句柄</param>
        /// <param name="ulFlags">对该窗口的各种设置，一般选择默认设置（该参数的值为0）</param>
        /// <returns>如果函数的返回值为零，则调用函数失败</returns> 

        [DllImport("User32.DLL", SetLastError = true)]
        static extern bool RegisterGestureHandlerWindow(IntPtr hWnd, uint ulFlags);

        /// <summary>
        /// 该函数用于注销带有手势功能的窗口，使该窗口不在具有产生手势的功能。
        /// </summary>
        /// <param name="hWnd">要注销手势的窗口的句柄</param>
        /// <param name="ulFlags">与函数RegisterGestureHandlerWindow的ulFlags参数值相同</param>
        /// <returns>如果函数的返回值为零，则调用函数失败</returns>

        [DllImport("User32.DLL", SetLastError = true)]
        static extern bool UnregisterGestureHandlerWindow(IntPtr hWnd, uint ulFlags);


        /// <summary>
        /// 该函数用于取得触摸后的屏幕点坐标
        /// </summary>
        /// <param name="hGestureInfo">有关于触摸手势的句柄</param>
        /// <param name="pGestureInfo">包含触摸屏幕坐标的结构指针</param>
        /// <returns>如果函数的返回值为零，则取得触摸手势失败</returns>
        [DllImport("User32.DLL", SetLastError = true)]
        static extern unsafe bool GetGestureInfo(IntPtr hGestureInfo, GESTUREINFO* pGestureInfo);

        /// <summary>
        /// Every handle that a gesture message delivers must be closed once its info has been read.
        /// </summary>
        [DllImport("User32.DLL", SetLastError = true)]
        static extern bool CloseGestureInfoHandle(IntPtr hGestureInfo);

        /// <summary>
        /// cbSize has to equal sizeof(GESTURECONFIG), 12 bytes, or the call fails.
        /// </summary>
        [DllImport("User32.DLL", SetLastError = true)]
        static extern unsafe bool SetGestureConfig(
                            IntPtr hWnd,                // window for which configuration is specified
                            int dwReserved,             // reserved, must be set to 0
                            uint cIDs,                // count of GESTURECONFIG structures
                            GESTURECONFIG* pGestureConfig,  // array of GESTURECONFIG structures, dwIDs will be processed in the
                                                        // order specified and repeated occurances will overwrite previous ones
                            Int32 cbSize                  // sizeof(GESTURECONFIG)
                            );

        [DllImport("Kernel32.DLL", SetLastError = true)]
        private static extern int GetLastError();

        /// <summary>
        /// Empty by design; gesture registration happens in OnLoad, once the window handle exists.
        /// </summary>
        public GestureWindowBase()
        { }
        /// <summary>
        /// RegisterGesture runs before base.OnLoad, so Load event handlers already see a window
        /// that is set up for gestures.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            //注册手势窗口
            RegisterGesture();
            base.OnLoad(e);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
        }



        //捕捉WM_GESTURE消息

        /// <summary> 
        /// 消息处理函数  
        /// </summary> 
        protected override void WndProc(ref Message m)
        {
            //当msg为WM_GESTURE消息的时候
            if (m.Msg == WM_GESTURE || m.Msg == WM_GESTURECOMMAND)
            {
                //取得lParam、wParam变量的值
                IntPtr lParam = m.LParam;
                IntPtr wParam = m.WParam;

                //将所获得的手势信息解析到相应的数据结构里
                DecodeGesture(wParam, lParam);
                // Marks the gesture message as handled here, so it is never passed to base.WndProc
                // or DefWindowProc.
                m.Result = new IntPtr(14);

            }
            else if (m.Msg == WM_TABLET_QUERYSYSTEMGESTURESTATUS)
            {
                // The return value for this query is a set of flags; returning
                // TABLET_DISABLE_FLICKS turns pen and touch flicks off for this window, so those
                // strokes reach the app as input instead of being used as system gestures.
                m.Result = new IntPtr(TABLET_DISABLE_FLICKS);
            }
            else
            {
                // All other messages keep the default Form handling, so only the gesture and
                // flick-status messages above are taken over.
                base.WndProc(ref m);
            }

        }

        private void UnregisterGesture()
        {

        }

        #region 手势处理接口
        /// <summary>
        /// 手势开始处理
        /// </summary>
        protected virtual void MainWindowGestureBegin(ValueType gestureLocation, UInt64 ullArguments)
        {

        }

        protected virtual void MainWindowGestureEnd(ValueType gestureLocation)
        {

        }

        protected virtual void MainWindowGestureZoom(ValueType gestureLocation, UInt64 ullArguments)
        {

        }
        /// <summary>
        /// The rotation angle is packed into ullArguments; GID_ROTATE_ANGLE_FROM_ARGUMENT turns it
        /// into radians.
        /// </summary>
        protected virtual void MainWindowGestureRotate(int dwFlags, UInt64 ullArguments)
        {

        }
        #endregion

        #region 公共函数
        /// <summary>
        /// 公共函数
        /// </summary>
        public double GID_ROTATE_ANGLE_FROM_ARGUMENT(long arg)
        {
            // Maps the 16-bit argument range 0..65535 onto -2π..+2π radians. For example, 0 gives
            // -2π, 32767.5 gives 0, and 65535 gives +2π.
            return (((arg / 65535.0) * 4.0 * 3.14159265) - 6.2831853);
        }
        #endregion
    }
}
