/*
 * Bit flags for 3D directions; X, Y, Z and All combine the plus/minus bits.
 */
using System;

namespace Com.Pelvitia.PC.MediaSurfing2.Core.CommonControls
{
	[Flags]
	public enum Direction3D
	{
		X = 0x3,
		XPlus = 0x1,
		XMinus = 0x2,
		Y = 0xC,
		YPlus = 0x4,
		YMinus = 0x8,
		Z = 0x30,
		ZPlus = 0x10,
		ZMinus = 0x20,
		None = 0x0,
		All = 0x3F
	}
}
