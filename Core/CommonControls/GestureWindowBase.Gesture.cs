/*
 * Handles Windows touch gestures for the window. RegisterGesture asks Windows to deliver every
 * gesture type to this window's handle. DecodeGesture reads one gesture message and passes its
 * location and arguments to the begin, end, zoom or rotate handler.
 */
using System;
using System.Drawing;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
    public partial class GestureWindowBase
    {
        /// <summary>
        /// この窓がすべての手勢を受け取るように設定する。
        /// </summary>
        private unsafe void RegisterGesture()
        {
            GESTURECONFIG config = new GESTURECONFIG();
            // An ID of 0 applies the setting to every gesture type; nothing is blocked.
            config.dwID = 0;
            config.dwWant = GC_ALLGESTURES;
            config.dwBlock = 0;
            SetGestureConfig(this.Handle, 0, 1, &config, sizeof(GESTURECONFIG));
        }

        /// <summary>
        /// 手勢の情報を読み、種類に応じた処理を呼ぶ。読んだ情報のハンドルは閉じる。
        /// </summary>
        private unsafe void DecodeGesture(IntPtr wParam, IntPtr lParam)
        {
            GESTUREINFO info = new GESTUREINFO();
            // GetGestureInfo needs the structure size filled in before the call.
            info.cbSize = (uint)sizeof(GESTUREINFO);
            if (!GetGestureInfo(lParam, &info))
            {
                return;
            }
            Point location = new Point(info.ptsLocation_x, info.ptsLocation_y);
            if (info.dwID == GID_BEGIN)
            {
                MainWindowGestureBegin(location, info.ullArguments);
            }
            else if (info.dwID == GID_END)
            {
                MainWindowGestureEnd(location);
            }
            else if (info.dwID == GID_ZOOM)
            {
                MainWindowGestureZoom(location, info.ullArguments);
            }
            else if (info.dwID == GID_ROTATE)
            {
                // Rotation passes the gesture flags and arguments without the location.
                MainWindowGestureRotate((int)info.dwFlags, info.ullArguments);
            }
            // Gesture IDs not matched above are ignored, but their info handle is still closed.
            CloseGestureInfoHandle(lParam);
        }
    }
}
