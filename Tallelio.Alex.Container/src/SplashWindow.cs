using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tallelio.Alex.Container
{
	/// <summary>
	/// Start window: asks for the global password and shows the start-up progress.
	/// </summary>
	internal class SplashWindow : System.Windows.Forms.Form
	{
		private ISplashWindowOwner _owner;
		private System.Windows.Forms.Label _lblTitle;
		private System.Windows.Forms.Label _lblPassword;
		private System.Windows.Forms.TextBox _txtPassword;
		private System.Windows.Forms.Button _btnOK;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Label _lblStatus;

		public SplashWindow(ISplashWindowOwner owner)
		{
			_owner = owner;
			InitializeComponent();
			SetTexts();
		}

		/// <summary>
		/// Read again at each status message: the window is made before Entry has loaded the chosen language.
		/// </summary>
		private void SetTexts()
		{
			_lblPassword.Text = ContainerEnv.Strings.GetString("Form.SplashWindow._lblPassword");
			_btnOK.Text = ContainerEnv.Strings.GetString("Form.SplashWindow._btnOK");
			_btnCancel.Text = ContainerEnv.Strings.GetString("Form.SplashWindow._btnCancel");
		}

		private void InitializeComponent()
		{
			this._lblTitle = new System.Windows.Forms.Label();
			this._lblPassword = new System.Windows.Forms.Label();
			this._txtPassword = new System.Windows.Forms.TextBox();
			this._btnOK = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._lblStatus = new System.Windows.Forms.Label();
			this.SuspendLayout();
			this._lblTitle.Font = new System.Drawing.Font(FontFamily.GenericSansSerif, 18F, FontStyle.Bold);
			this._lblTitle.Location = new System.Drawing.Point(16, 16);
			this._lblTitle.Size = new System.Drawing.Size(328, 40);
			this._lblTitle.Text = "RMC Commander";
			this._lblPassword.Location = new System.Drawing.Point(16, 76);
			this._lblPassword.Size = new System.Drawing.Size(120, 20);
			this._txtPassword.Location = new System.Drawing.Point(144, 72);
			this._txtPassword.PasswordChar = '*';
			this._txtPassword.Size = new System.Drawing.Size(200, 20);
			this._txtPassword.TabIndex = 0;
			this._txtPassword.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnPasswordKeyDown);
			this._btnOK.Location = new System.Drawing.Point(184, 104);
			this._btnOK.TabIndex = 1;
			this._btnOK.Click += new System.EventHandler(this.OnOK);
			this._btnCancel.Location = new System.Drawing.Point(269, 104);
			this._btnCancel.TabIndex = 2;
			this._btnCancel.Click += new System.EventHandler(this.OnCancel);
			this._lblStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._lblStatus.Location = new System.Drawing.Point(0, 140);
			this._lblStatus.Size = new System.Drawing.Size(360, 20);
			this.AcceptButton = this._btnOK;
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(360, 160);
			this.Controls.AddRange(new Control[]{_lblTitle, _lblPassword, _txtPassword, _btnOK, _btnCancel, _lblStatus});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "RMC Commander";
			this.ResumeLayout(false);
		}

		public void SetStatusMessage(string message)
		{
			_lblStatus.Text = message;
			SetTexts();
		}

		/// <summary>
		/// After a wrong password: empty the box and let the user type again.
		/// </summary>
		public void RetryPasswordInput()
		{
			_txtPassword.Text = "";
			_txtPassword.Enabled = _btnOK.Enabled = true;
			_txtPassword.Focus();
		}

		private void OnOK(object sender, EventArgs e)
		{
			_txtPassword.Enabled = _btnOK.Enabled = false;
			_owner.OnNotifyPassword(_txtPassword.Text);
		}

		/// <summary>
		/// Enter in the password box is OK: Entry runs this window in its own DoEvents loop, where Mono
		/// does not apply AcceptButton.
		/// </summary>
		private void OnPasswordKeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode != Keys.Enter || !_btnOK.Enabled) return;
			e.Handled = e.SuppressKeyPress = true;
			OnOK(sender, e);
		}

		private void OnCancel(object sender, EventArgs e)
		{
			_owner.OnCancelPassword();
		}

		/// <summary>
		/// Entry shows status text only once the window was activated; without a window manager
		/// (Xvfb) no activation ever comes, so being shown counts as one.
		/// </summary>
		protected override void OnShown(EventArgs e)
		{
			base.OnShown(e);
			OnActivated(e);
		}

		/// <summary>
		/// Closing the window is a cancel (after a good password it is disposed, not closed).
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			e.Cancel = true;
			_owner.OnCancelPassword();
		}
	}
}
