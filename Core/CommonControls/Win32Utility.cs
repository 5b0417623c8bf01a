/*
 * Structures matching the Win32 gesture types POINTS, GESTUREINFO and GESTURECONFIG, used for
 * touch-gesture interop.
 */
using System.Runtime.InteropServices;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	public struct POINTS
	{
		public short x;

		public short y;
	}
	public struct GESTUREINFO
	{
		public int cbSize;

		public int dwFlags;

		public int dwID;

		public System.IntPtr hwndTarget;

		[MarshalAs(UnmanagedType.Struct)]
		public POINTS ptsLocation;

		public int dwInstanceID;

		public int dwSequenceID;

		public ulong ullArguments;

		public uint cbExtraArgs;
	}
	public struct GESTURECONFIG
	{
		public int dwID;

		public int dwWant;

		public int dwBlock;
	}
}
