using System;
using System.Reflection;
using System.Windows.Forms;

namespace Tallelio.Alex
{
	/// <summary>
	/// SendMessage done in managed code (user32 does not exist under Mono).
	/// </summary>
	public static class Win32
	{
		private static readonly MethodInfo _wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);

		/// <summary>
		/// Delivers the message synchronously to the window's WndProc on the thread that owns it.
		/// </summary>
		public static IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
		{
			Control c = Control.FromHandle(hWnd);
			if(c == null)
				return IntPtr.Zero;
			object[] args = new object[]{ Message.Create(hWnd, msg, wParam, lParam) };
			MethodInvoker call = delegate { _wndProc.Invoke(c, args); };
			if(c.InvokeRequired)
				c.Invoke(call);
			else
				call();
			return ((Message)args[0]).Result;
		}
	}
}
