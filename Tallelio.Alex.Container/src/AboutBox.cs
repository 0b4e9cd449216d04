/*
 * Fixed-border dialog whose title and product line come from ContainerEnv.Strings, the product
 * line filled with the application's name and version; its one button is both accept and cancel,
 * so Enter and Esc act like clicking OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tallelio.Alex.Container
{
	/// <summary>
	/// Help > About: product name and version.
	/// </summary>
	internal class AboutBox : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label _lblProduct;
		private System.Windows.Forms.Button _btnOK;

		public AboutBox()
		{
			InitializeComponent();
			// Runs after InitializeComponent, which creates _lblProduct; setting these texts
			// earlier would dereference a null label.
			this.Text = ContainerEnv.Strings.GetString("Form.AboutBox.Text");
			_lblProduct.Text = ContainerEnv.Strings.GetString("Form.AboutBox._lblProduct", Application.ProductName, Application.ProductVersion);
		}

		private void InitializeComponent()
		{
			this._lblProduct = new System.Windows.Forms.Label();
			this._btnOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			this._lblProduct.Location = new System.Drawing.Point(16, 16);
			this._lblProduct.Size = new System.Drawing.Size(264, 48);
			this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOK.Location = new System.Drawing.Point(205, 72);
			this._btnOK.Text = "OK";
			this.AcceptButton = this._btnOK;
			this.CancelButton = this._btnOK;
			this.ClientSize = new System.Drawing.Size(296, 104);
			this.Controls.AddRange(new Control[]{_lblProduct, _btnOK});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.ResumeLayout(false);
		}
	}
}
