/*
 * Event argument types for a folder-browsing dialog. They carry the newly selected folder as a
 * shell item ID list, an IUnknown object obtained from the dialog, and text that failed validation
 * together with a settable DismissDialog flag that defaults to false.
 */
using System;
using System.Text;
using System.Windows.Forms;

namespace CP.Windows.Forms
{
	public class FolderSelChangedEventArgs : EventArgs, IDisposable
	{
		private IntPtr pidlNewSelect;

		internal FolderSelChangedEventArgs(IntPtr pidlNewSelect)
		{ this.pidlNewSelect = pidlNewSelect; }

		public IntPtr CurSelFolderPidl
		{ get { return pidlNewSelect; } }

		public string CurSelFolderPath
		{
			get
			{
				// The buffer is sized to MAX_PATH characters before SHGetPathFromIDList writes the
				// folder's file-system path into it.
				StringBuilder path = new StringBuilder(UnManagedMethods.MAX_PATH);
				UnManagedMethods.SHGetPathFromIDList(pidlNewSelect, path);
				return path.ToString();
			}
		}

		/// <summary>
		/// Frees the ID list through SHMemFree, so CurSelFolderPidl and CurSelFolderPath must not
		/// be used after Dispose.
		/// </summary>
		public void Dispose()
		{ UnManagedMethods.SHMemFree(pidlNewSelect); }
	}

	public class IUnknownObtainedEventArgs : EventArgs
	{
		private Object siteUnknown;

		internal IUnknownObtainedEventArgs(Object siteUnknown)
		{ this.siteUnknown = siteUnknown; }

		public Object SiteUnknown
		{ get { return siteUnknown; } }

	}

	public class ValidateFailedEventArgs
	{
		private string invalidText;
		private bool dismissDialog = false;

		internal ValidateFailedEventArgs(string invalidText)
		{ this.invalidText = invalidText; }

		public string InvalidText
		{ get { return invalidText; } }
		public bool DismissDialog
		{
			get { return dismissDialog; }
			set { dismissDialog = value; }
		}
	}
}
