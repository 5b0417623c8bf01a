/*
 * Gives access to the strings and bitmaps of CommonControlsResources through one shared instance.
 * The instance is created under a lock with a second null check, so concurrent first callers build
 * only one. The static helpers forward to it.
 */
using System.Drawing;
using System.Threading;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {
  public class CommonControlsResources : ResourceTypeBase {

    private static CommonControlsResources s_resources = null;
    private static object s_syncObj = new object();

    public CommonControlsResources() : base(typeof(CommonControlsResources)) {
      return;
    }

    public static CommonControlsResources Resources {
      get {
        if(s_resources == null) {
          Monitor.Enter(s_syncObj);
          try {
            if(s_resources == null) {
              s_resources = new CommonControlsResources();
            }
          }
          finally {
            Monitor.Exit(s_syncObj);
          }
        }
        return s_resources;
      }
    }

    public static string GetStringResource(string name) {
      return Resources.GetString(name);
    }

    public static Bitmap GetBitmapResource(string name) {
      // A null result passes through the cast, but an object that is not a Bitmap throws
      // InvalidCastException.
      return (Bitmap)Resources.GetObject(name);
    }
  }
}
