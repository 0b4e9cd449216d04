using System;
using System.Runtime.InteropServices;
using System.Text;

namespace CP.Windows.Forms
{
	internal static class UnManagedMethods
	{
		public const int MAX_PATH = 260;

		[DllImport("shell32.dll", CharSet=CharSet.Auto)]
		public static extern bool SHGetPathFromIDList(IntPtr pidl, StringBuilder path);

		/// <summary>
		/// Frees a PIDL the shell allocated with its task allocator.
		/// </summary>
		public static void SHMemFree(IntPtr pidl)
		{
			Marshal.FreeCoTaskMem(pidl);
		}
	}
}
