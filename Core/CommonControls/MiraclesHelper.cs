/*
 * Converts WPF Media3D points, vectors and sizes to and from the GcMv3DPoint and GcMvSize3D types,
 * copying coordinates one to one. Vector3D and Point3D both map to the same GcMv3DPoint, so the
 * caller picks the type again when converting back.
 */
using System.Windows.Media.Media3D;
using Com.Pelvitia.PC.MediaSurfing.Collaborators.Miracles;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls {
    internal static class MiraclesHelper {

        public static GcMv3DPoint ConvertToGcMv3DPoint(Vector3D vector) {
            var gcVector = new GcMv3DPoint(vector.X, vector.Y, vector.Z);
            return gcVector;
        }

        public static GcMv3DPoint ConvertToGcMv3DPoint(Point3D point) {
            var gcPoint = new GcMv3DPoint(point.X, point.Y, point.Z);
            return gcPoint;
        }

        /// <summary>
        /// Only X and Y are passed to the constructor; the Z component of size is dropped.
        /// </summary>
        public static GcMvSize3D ConvertToGcMvSize3D(Size3D size) {
            var gsSize = new GcMvSize3D(size.X, size.Y);
            return gsSize;
        }

        public static Point3D ConvertToPoint3D(GcMv3DPoint point) {
            var vector = new Point3D(point.m_dX, point.m_dY, point.m_dZ);
            return vector;
        }

        public static Vector3D ConvertToVector3D(GcMv3DPoint point) {
            var vector = new Vector3D(point.m_dX, point.m_dY, point.m_dZ);
            return vector;
        }

        /// <summary>
        /// Z comes back as 0.0, so a round trip through ConvertToGcMvSize3D loses the original Z
        /// value.
        /// </summary>
        public static Size3D ConvertToSize3D(GcMvSize3D size) {
            var size2 = new Size3D(size.m_dWidth, size.m_dHeight, 0.0);
            return size2;
        }
    }
}
