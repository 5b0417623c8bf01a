// Stand-in for the outside WPF library PresentationCore (System.Windows.Media.Media3D): the
// Point3D, Vector3D and Size3D value types, with only the members the program uses. Mono has no
// PresentationCore, so these take its place.
using System;

namespace System.Windows.Media.Media3D
{
    public struct Point3D
    {
        public double X;
        public double Y;
        public double Z;

        public Point3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3D operator -(Point3D a, Point3D b)
        {
            return new Vector3D(a.X - b.X, a.Y - b.Y, a.Z - b.Z);
        }

        public static Point3D operator +(Point3D p, Vector3D v)
        {
            return new Point3D(p.X + v.X, p.Y + v.Y, p.Z + v.Z);
        }
    }

    public struct Vector3D
    {
        public double X;
        public double Y;
        public double Z;

        public Vector3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public double Length
        {
            get { return Math.Sqrt(X * X + Y * Y + Z * Z); }
        }
    }

    public struct Size3D
    {
        public double X;
        public double Y;
        public double Z;

        public Size3D(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }
    }
}
