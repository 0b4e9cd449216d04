/*
 * Wraps MessageBox.Show with one fixed caption for warnings, information and yes/no questions, and
 * packs four address bytes into one unsigned integer.
 */
using System;
using System.Windows.Forms;

namespace Tallelio.Alex
{
	/// <summary>
	/// Message boxes taking ready-made text, and small conversions.
	/// </summary>
	public static partial class AlexUtil
	{
		private const string Caption = "RMC Commander";

		public static void Warning(IWin32Window owner, string message)
		{
			MessageBox.Show(owner, message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		public static void Information(IWin32Window owner, string message)
		{
			MessageBox.Show(owner, message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		public static DialogResult AskUserYesNo(IWin32Window owner, string message)
		{
			// Only Yes and No buttons are offered, so the caller branches on DialogResult.Yes or
			// DialogResult.No.
			return MessageBox.Show(owner, message, Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
		}

		/// <summary>
		/// Big-endian: 192.168.0.1 gives 0xC0A80001.
		/// </summary>
		public static uint BytesAddressToInt(byte[] ipv4)
		{
			// Needs at least four bytes: a shorter array throws IndexOutOfRangeException, and
			// bytes after the fourth are ignored. Each byte is cast to uint before shifting, so a
			// first byte of 192 gives 0xC0000000 rather than a negative int.
			return ((uint)ipv4[0] << 24) | ((uint)ipv4[1] << 16) | ((uint)ipv4[2] << 8) | ipv4[3];
		}
	}
}
