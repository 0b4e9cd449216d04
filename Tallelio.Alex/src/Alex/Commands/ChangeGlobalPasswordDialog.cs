/*
 * Changes the stored global password; the OK handler runs three checks in order. The
 * current-password box must equal the value loaded through IAlexDAO, and the new and confirm boxes
 * must match. An empty new password also needs a Yes from the user. Each database access opens its
 * own AlexDBSession and closes it in a finally block, so checking and saving use separate
 * sessions. The dialog ends with DialogResult.OK only after a successful save, while Cancel works
 * through CancelButton.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Tallelio;
using Tallelio.Alex.Data;

namespace Tallelio.Alex.Commands
{
	/// <summary>
	/// グローバルパスワードの変更ダイアログです。
	/// </summary>
	internal class ChangeGlobalPasswordDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label _lblCurrent;
		private System.Windows.Forms.Label _lblNew;
		private System.Windows.Forms.Label _lblConfirm;
		private System.Windows.Forms.TextBox _txtCurrent;
		private System.Windows.Forms.TextBox _txtNew;
		private System.Windows.Forms.TextBox _txtConfirm;
		private System.Windows.Forms.Button _btnOK;
		private System.Windows.Forms.Button _btnCancel;

		private System.ComponentModel.Container components = null;

		public ChangeGlobalPasswordDialog()
		{
			InitializeComponent();
			InitUI();
		}

		private void InitUI() {
			InitFormLabels();
		}

		private void InitFormLabels() {
            this.Text = AlEnv.Strings.GetString("Form.ChangeGlobalPasswordDialog.Text");
            _lblCurrent.Text = AlEnv.Strings.GetString("Form.ChangeGlobalPasswordDialog._lblCurrent");
            _lblNew.Text = AlEnv.Strings.GetString("Form.ChangeGlobalPasswordDialog._lblNew");
            _lblConfirm.Text = AlEnv.Strings.GetString("Form.ChangeGlobalPasswordDialog._lblConfirm");
            _btnOK.Text = AlEnv.Strings.GetString("Common.OK");
            _btnCancel.Text = AlEnv.Strings.GetString("Common.Cancel");
        }

		/// <summary>
		/// 使用されているすべてのリソースをクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region コンポーネント デザイナ生成コード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this._lblCurrent = new System.Windows.Forms.Label();
			this._txtCurrent = new System.Windows.Forms.TextBox();
			this._txtNew = new System.Windows.Forms.TextBox();
			this._lblNew = new System.Windows.Forms.Label();
			this._txtConfirm = new System.Windows.Forms.TextBox();
			this._lblConfirm = new System.Windows.Forms.Label();
			this._btnOK = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _lblCurrent
			// 
			this._lblCurrent.Location = new System.Drawing.Point(8, 8);
			this._lblCurrent.Name = "_lblCurrent";
			this._lblCurrent.Size = new System.Drawing.Size(144, 16);
			this._lblCurrent.TabIndex = 0;
			this._lblCurrent.Text = "現在のパスワード(&C)";
			this._lblCurrent.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _txtCurrent
			// 
			this._txtCurrent.Location = new System.Drawing.Point(168, 8);
			this._txtCurrent.MaxLength = 16;
			this._txtCurrent.Name = "_txtCurrent";
			this._txtCurrent.PasswordChar = '*';
			this._txtCurrent.Size = new System.Drawing.Size(136, 19);
			this._txtCurrent.TabIndex = 1;
			this._txtCurrent.Text = "";
			// 
			// _txtNew
			// 
			this._txtNew.Location = new System.Drawing.Point(168, 32);
			this._txtNew.MaxLength = 16;
			this._txtNew.Name = "_txtNew";
			this._txtNew.PasswordChar = '*';
			this._txtNew.Size = new System.Drawing.Size(136, 19);
			this._txtNew.TabIndex = 3;
			this._txtNew.Text = "";
			// 
			// _lblNew
			// 
			this._lblNew.Location = new System.Drawing.Point(8, 32);
			this._lblNew.Name = "_lblNew";
			this._lblNew.Size = new System.Drawing.Size(144, 16);
			this._lblNew.TabIndex = 2;
			this._lblNew.Text = "新しいパスワード(&N)";
			this._lblNew.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _txtConfirm
			// 
			this._txtConfirm.Location = new System.Drawing.Point(168, 56);
			this._txtConfirm.MaxLength = 16;
			this._txtConfirm.Name = "_txtConfirm";
			this._txtConfirm.PasswordChar = '*';
			this._txtConfirm.Size = new System.Drawing.Size(136, 19);
			this._txtConfirm.TabIndex = 5;
			this._txtConfirm.Text = "";
			// 
			// _lblConfirm
			// 
			this._lblConfirm.Location = new System.Drawing.Point(8, 56);
			this._lblConfirm.Name = "_lblConfirm";
			this._lblConfirm.Size = new System.Drawing.Size(144, 16);
			this._lblConfirm.TabIndex = 4;
			this._lblConfirm.Text = "確認入力(&O)";
			this._lblConfirm.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _btnOK
			// 
			this._btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._btnOK.Location = new System.Drawing.Point(144, 88);
			this._btnOK.Name = "_btnOK";
			this._btnOK.TabIndex = 6;
			this._btnOK.Text = "OK";
			this._btnOK.Click += new System.EventHandler(this.OnOK);
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this._btnCancel.Location = new System.Drawing.Point(232, 88);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.TabIndex = 7;
			this._btnCancel.Text = "キャンセル";
			// 
			// ChangeGlobalPasswordDialog
			// 
			this.AcceptButton = this._btnOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(314, 118);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this._txtConfirm);
			this.Controls.Add(this._txtNew);
			this.Controls.Add(this._txtCurrent);
			this.Controls.Add(this._lblConfirm);
			this.Controls.Add(this._lblNew);
			this.Controls.Add(this._lblCurrent);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ChangeGlobalPasswordDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "グローバルパスワードの変更";
			this.ResumeLayout(false);
		}
		#endregion

		// 「OK」ボタンクリック時の処理
		private void OnOK(object sender, System.EventArgs args) {
			// Resetting to None keeps the modal dialog open when a check fails and the handler
			// returns early.
			this.DialogResult = DialogResult.None;
			string current = _txtCurrent.Text;
			if (!VerifyCurrentPassword(current)) {
				AlexUtil.Warning(this,
						 AlEnv.Strings.GetString("Message.ChangeGlobalPassword.InvalidCurrentPassword"));
				return;
			}
			string newPassword = _txtNew.Text;
			string confirmedPassword = _txtConfirm.Text;
			// String inequality compares values ordinally, so "abc" and "ABC" count as different.
			if (newPassword != confirmedPassword) {
				AlexUtil.Warning(this,
						 AlEnv.Strings.GetString("Message.ChangeGlobalPassword.NotMatchNewPassword"));			
				return;
			}
			// An empty new password goes on only if the user answers Yes; any other answer returns
			// and leaves the dialog open.
			if (newPassword.Length == 0 && AlexUtil.AskUserYesNo(this,
																									 AlEnv.Strings.GetString("Message.ChangeGlobalPassword.ConfirmNoPassword"))
					!= DialogResult.Yes)
			{
				return;
			}
			SaveNewPassword(newPassword);
			// The success message is owned by AlEnv.Frame rather than this dialog.
			AlexUtil.Information(AlEnv.Frame, AlEnv.Strings.GetString("Message.ChangeGlobalPassword.SuccessfullyChanged"));
			// Setting OK here is what closes the modal dialog after a successful save.
			this.DialogResult = DialogResult.OK;
		}

		// 現在入力されているパスワードがGlobalパスワードか確認する
		private bool VerifyCurrentPassword(string current) {
			AlexDBSession session = null;
			// If CreateSession throws, session is still null, so the finally block skips Close.
			try {
				session = AlexDB.CreateSession();
				IAlexDAO dao = AlexDB.CreateAlexDAO(session);
				string pass = dao.LoadGlobalPassword();
				// The typed text must equal the loaded password exactly, so an empty box matches
				// only an empty stored password.
				if (pass == current)
					return true;
				else
					return false;
			} finally {
				if(session != null) session.Close();
			}
		}

		// 新しいパスワードを保存する
		private void SaveNewPassword(string newpass) {
			AlexDBSession session = null;
			try {
				session = AlexDB.CreateSession();
				IAlexDAO dao = AlexDB.CreateAlexDAO(session);
				// The session is closed in finally even if SaveGlobalPassword throws; the
				// exception still propagates out of OnOK.
				dao.SaveGlobalPassword(newpass);
			} finally {
				if(session != null) session.Close();
			}
		}
	}
}
