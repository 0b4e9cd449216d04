using System;
using System.Drawing;
using System.Windows.Forms;
using Tallelio.Alex;

namespace Tallelio.Guevara
{
	/// <summary>
	/// The terminal library's environment: its UI service and the terminal settings, which are kept
	/// in AlEnv.Options (font, text and background colour).
	/// </summary>
	public static partial class GEnv
	{
		private static InterThreadUIService _interThreadUIService = new InterThreadUIService();

		public static InterThreadUIService InterThreadUIService
		{
			get { return _interThreadUIService; }
		}

		/// <summary>
		/// The terminal library reads no string of its own; there is no table to reload.
		/// </summary>
		public static void ReloadStringResource()
		{
		}

		public static Font TerminalFont
		{
			get {
				string s = AlEnv.Options.GetOptionValue("guevara.font", null);
				return s == null ? new Font(FontFamily.GenericMonospace, 10) : (Font)new FontConverter().ConvertFromInvariantString(s);
			}
			set { AlEnv.Options.SetOption("guevara.font", new FontConverter().ConvertToInvariantString(value)); }
		}

		public static Color TerminalForeColor
		{
			get { return ColorTranslator.FromHtml(AlEnv.Options.GetOptionValue("guevara.forecolor", "Black")); }
			set { AlEnv.Options.SetOption("guevara.forecolor", ColorTranslator.ToHtml(value)); }
		}

		public static Color TerminalBackColor
		{
			get { return ColorTranslator.FromHtml(AlEnv.Options.GetOptionValue("guevara.backcolor", "White")); }
			set { AlEnv.Options.SetOption("guevara.backcolor", ColorTranslator.ToHtml(value)); }
		}
	}

	/// <summary>
	/// Terminal code marshals to the UI thread with Control.BeginInvoke, so no WMG_UIMESSAGE is ever
	/// posted and there is nothing to process here.
	/// </summary>
	public class InterThreadUIService
	{
		public void ProcessMessage(IntPtr wParam, IntPtr lParam)
		{
		}
	}

	public class GConst
	{
		/// <summary>
		/// WM_USER+0x100, clear of the frame's and the script tasks' own messages (0x0402).
		/// </summary>
		public const int WMG_UIMESSAGE = 0x0500;
	}

	public static class ThemeUtil
	{
		private static Color _tabPaneBackColor = SystemColors.Control;

		public static void Init()
		{
			_tabPaneBackColor = Application.RenderWithVisualStyles ? SystemColors.ControlLightLight : SystemColors.Control;
		}

		public static Color TabPaneBackColor
		{
			get { return _tabPaneBackColor; }
		}
	}
}
