using System;
using System.Collections;
using System.Reflection;
using System.Windows.Forms;

namespace Tallelio.Alex
{
	/// <summary>
	/// The few user32/gdi32 calls the program makes, done in managed code (those DLLs do not exist
	/// under Mono).
	/// </summary>
	public static class Win32
	{
		private static readonly MethodInfo _wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
		private static Hashtable _selected = Hashtable.Synchronized(new Hashtable());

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

		/// <summary>
		/// Remembers the object (a font handle) selected into hdc; returns the previous one.
		/// </summary>
		public static IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj)
		{
			object prev = _selected[hdc];
			_selected[hdc] = hgdiobj;
			return prev == null ? IntPtr.Zero : (IntPtr)prev;
		}

		internal static IntPtr SelectedObject(IntPtr hdc)
		{
			object o = _selected[hdc];
			return o == null ? IntPtr.Zero : (IntPtr)o;
		}

		/// <summary>
		/// Text drawn here is always transparent, so the mode only needs to be acknowledged.
		/// </summary>
		public static int SetBkMode(IntPtr hdc, int mode)
		{
			return 1;
		}
	}
}
