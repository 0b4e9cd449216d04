/*
 * Lets the user choose a terminal font, text colour and background colour, previewing each change
 * on a sample label. The label is the only working copy: OnFont and OnColor change only the label.
 * Only OnOK copies its font and colours to GEnv, so Cancel or Esc leaves GEnv unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Tallelio.Alex;

namespace Tallelio.Guevara
{
	/// <summary>
	/// Terminal options: font, text colour and background colour (GEnv keeps them in the options).
	/// </summary>
	public class GuevaraOptionDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label _lblSample;
		private System.Windows.Forms.Button _btnFont;
		private System.Windows.Forms.Button _btnForeColor;
		private System.Windows.Forms.Button _btnBackColor;
		private System.Windows.Forms.Button _btnOK;
		private System.Windows.Forms.Button _btnCancel;

		public GuevaraOptionDialog()
		{
			InitializeComponent();
			this.Text = AlEnv.Strings.GetString("Form.GuevaraOptionDialog.Text");
			_btnFont.Text = AlEnv.Strings.GetString("Form.GuevaraOptionDialog._btnFont");
			_btnForeColor.Text = AlEnv.Strings.GetString("Form.GuevaraOptionDialog._btnForeColor");
			_btnBackColor.Text = AlEnv.Strings.GetString("Form.GuevaraOptionDialog._btnBackColor");
			_btnOK.Text = AlEnv.Strings.GetString("Common.OK");
			_btnCancel.Text = AlEnv.Strings.GetString("Common.Cancel");
			// Seeds the preview from GEnv, so the dialogs open on the current values, and OK
			// without changes writes the same values back.
			_lblSample.Font = GEnv.TerminalFont;
			_lblSample.ForeColor = GEnv.TerminalForeColor;
			_lblSample.BackColor = GEnv.TerminalBackColor;
		}

		private void InitializeComponent()
		{
			this._lblSample = new System.Windows.Forms.Label();
			this._btnFont = new System.Windows.Forms.Button();
			this._btnForeColor = new System.Windows.Forms.Button();
			this._btnBackColor = new System.Windows.Forms.Button();
			this._btnOK = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this._lblSample.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this._lblSample.Location = new System.Drawing.Point(8, 8);
			this._lblSample.Size = new System.Drawing.Size(200, 88);
			this._lblSample.Text = "RMC> show version\r\nabc ABC 0123";
			this._btnFont.Location = new System.Drawing.Point(216, 8);
			this._btnFont.Size = new System.Drawing.Size(120, 24);
			this._btnFont.TabIndex = 0;
			this._btnFont.Click += new System.EventHandler(this.OnFont);
			this._btnForeColor.Location = new System.Drawing.Point(216, 40);
			this._btnForeColor.Size = new System.Drawing.Size(120, 24);
			this._btnForeColor.TabIndex = 1;
			this._btnForeColor.Click += new System.EventHandler(this.OnColor);
			this._btnBackColor.Location = new System.Drawing.Point(216, 72);
			this._btnBackColor.Size = new System.Drawing.Size(120, 24);
			this._btnBackColor.TabIndex = 2;
			this._btnBackColor.Click += new System.EventHandler(this.OnColor);
			this._btnOK.Location = new System.Drawing.Point(168, 108);
			this._btnOK.TabIndex = 3;
			this._btnOK.Click += new System.EventHandler(this.OnOK);
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Location = new System.Drawing.Point(256, 108);
			this._btnCancel.TabIndex = 4;
			this.AcceptButton = this._btnOK;
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(346, 140);
			this.Controls.AddRange(new Control[]{_lblSample, _btnFont, _btnForeColor, _btnBackColor, _btnOK, _btnCancel});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}

		private void OnFont(object sender, EventArgs e)
		{
			FontDialog dlg = new FontDialog();
			dlg.Font = _lblSample.Font;
			if(dlg.ShowDialog(this) == DialogResult.OK)
				_lblSample.Font = dlg.Font;
		}

		private void OnColor(object sender, EventArgs e)
		{
			// Both colour buttons share this handler. A click from _btnForeColor edits the text
			// colour, and any other sender edits the background.
			bool fore = sender == _btnForeColor;
			ColorDialog dlg = new ColorDialog();
			dlg.Color = fore ? _lblSample.ForeColor : _lblSample.BackColor;
			if(dlg.ShowDialog(this) != DialogResult.OK)
				return;
			if(fore)
				_lblSample.ForeColor = dlg.Color;
			else
				_lblSample.BackColor = dlg.Color;
		}

		private void OnOK(object sender, EventArgs e)
		{
			GEnv.TerminalFont = _lblSample.Font;
			GEnv.TerminalForeColor = _lblSample.ForeColor;
			GEnv.TerminalBackColor = _lblSample.BackColor;
			// _btnOK has no DialogResult of its own, so GEnv is written first and setting
			// DialogResult here then closes a dialog shown with ShowDialog.
			this.DialogResult = DialogResult.OK;
		}
	}
}
