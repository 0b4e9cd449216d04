/*
 * Sequential layout keeps the fields in their declared order, matching the field order of the
 * Win32 RECT and POINT structures.
 */
using System.Runtime.InteropServices;

namespace UtilityLibrary.Win32
{
	[StructLayout(LayoutKind.Sequential)]
	public struct RECT
	{
		public int left;
		public int top;
		public int right;
		public int bottom;
	}

	[StructLayout(LayoutKind.Sequential)]
	public struct POINT
	{
		public int x;
		public int y;
	}
}
