using System;
using System.Drawing;
using System.Net;
using System.Windows.Forms;

namespace Tallelio.Alex.Controls
{
	/// <summary>
	/// IPv4 entry box: four octet fields. Address is null while the box is blank or a field is not a number
	/// from 0 to 255; an empty field of a partly filled box reads as 0, as in the Windows IP address control.
	/// </summary>
	public class IPAddressCtrl : UserControl
	{
		private TextBox[] _fields = new TextBox[4];

		public IPAddressCtrl()
		{
			for(int i = 0; i < 4; i++){
				_fields[i] = new TextBox();
				_fields[i].MaxLength = 3;
				_fields[i].TextAlign = HorizontalAlignment.Center;
				Controls.Add(_fields[i]);
			}
			Size = new Size(128, 20);
		}

		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			if(_fields[3] == null) return;	// adding the first fields lays out before the rest exist
			int w = (Width - 18) / 4;
			for(int i = 0; i < 4; i++)
				_fields[i].SetBounds(i * (w + 6), 0, w, Height);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			int w = (Width - 18) / 4;
			for(int i = 1; i < 4; i++)
				e.Graphics.DrawString(".", Font, SystemBrushes.ControlText, i * (w + 6) - 6, 2);
		}

		public bool IsBlank
		{
			get {
				foreach(TextBox t in _fields)
					if(t.Text.Trim().Length > 0)
						return false;
				return true;
			}
		}

		public IPAddress Address
		{
			get {
				if(IsBlank) return null;
				byte[] b = new byte[4];
				for(int i = 0; i < 4; i++)
					if(_fields[i].Text.Trim().Length > 0 && !Byte.TryParse(_fields[i].Text.Trim(), out b[i]))
						return null;
				return new IPAddress(b);
			}
			set {
				byte[] b = value == null ? null : value.GetAddressBytes();
				for(int i = 0; i < 4; i++)
					_fields[i].Text = b == null ? "" : b[i].ToString();
			}
		}
	}
}
