/*
 * Registers an RMC through a modal dialog. It checks the IP address and port, fills a blank name
 * from the address, and rejects a name already in the RMC tree. It then saves the RMC and its
 * connection parameters in one committed database session. After the commit it runs a version
 * query and, when a model is known, an info query, saving what they report through the same data
 * access object. If the version query fails, the user chooses whether to keep or remove the
 * record, and TargetRMC hands the result to the caller.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Tallelio.Alex;
using Tallelio.Alex.Data;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Connection;

namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// Registers a new RMC, saves its SSH connection settings, then queries the device for its
	/// model and port settings.
	/// </summary>
	public class AddRMCDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label _lblIPAddress;
		private System.Windows.Forms.Label _lblHostName;
		private System.Windows.Forms.Label _lblPort;
		private System.Windows.Forms.Label _lblProtocol;
		private System.Windows.Forms.Label _lblUserName;
		private System.Windows.Forms.Label _lblPassphrase;
		private System.Windows.Forms.Label _lblAuthType;
		private System.Windows.Forms.Label _lblKeyFile;
		private System.Windows.Forms.Label _lblEnablePassword;

		private System.Windows.Forms.RadioButton _rbPassword;
		private System.Windows.Forms.RadioButton _rbPublicKey;
		private System.Windows.Forms.TextBox _txtPassphrase;
		private System.Windows.Forms.TextBox _txtUserName;
		private System.Windows.Forms.TextBox _txtHostName;
		private System.Windows.Forms.TextBox _txtEnablePassword;
		private System.Windows.Forms.ComboBox _cbProtocol;
		private System.Windows.Forms.ComboBox _cbPort;
		private System.Windows.Forms.ComboBox _cbKeyFile;
		private System.Windows.Forms.Button _btnOK;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Button _btnKeyFileSelection;
		private System.Windows.Forms.GroupBox _grpSSH;
		private Tallelio.Alex.Controls.IPAddressCtrl _ipAddress;
		private System.Windows.Forms.GroupBox _grpRMC;
		private System.Windows.Forms.Panel _pnlAuthType;
		/// <summary>
		///  Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The same object is later updated with the MAC, model, name, versions and port settings
		/// the device reports, and is returned by TargetRMC.
		/// </summary>
		private RMC _targetRMC = null;

		public AddRMCDialog()
		{
			// InitializeComponent creates the controls that InitUI writes to, so it must run first
			// or InitUI would dereference null fields.
			InitializeComponent();
			InitUI();

			_ipAddress.Focus();
		}

		#region Initialize UI
		private void InitUI()
		{
			InitFormLabels();

			// The "SSH1" text must match the literal compared in _btnOK_Click; any other selected
			// text is saved as SSH2.
			string[] PROTOCOLS = new string[]{"SSH1", "SSH2"};
			_cbProtocol.Items.AddRange(PROTOCOLS);
			// The port combo has no items, only preset text, so validation parses whatever text
			// the user leaves there.
			_cbPort.Text = "22";

			// SSH2 is the default protocol.
			_cbProtocol.SelectedIndex = _cbProtocol.FindString("SSH2");

			_txtUserName.Text = "rmc";
			_txtPassphrase.Text = "";
			_txtEnablePassword.Text = "";

			// Overrides the address that InitializeComponent loaded from resources, so the field
			// starts empty.
			_ipAddress.Address = null;
		}

		private void InitFormLabels()
		{
			// Each caption is looked up in CommanderEnv.Strings by form and control name,
			// replacing the designer's Japanese text.
			Text                  = CommanderEnv.Strings.GetString("Form.AddRMCDialog.Text");
			_lblIPAddress.Text    = CommanderEnv.Strings.GetString("Form.AddRMCDialog._lblIPAddress");
			_lblHostName.Text     = CommanderEnv.Strings.GetString("Form.AddRMCDialog._lblHostName");
			_lblPort.Text         = CommanderEnv.Strings.GetString("Form.AddRMCDialog._lblPort");
			_lblProtocol.Text     = CommanderEnv.Strings.GetString("Form.AddRMCDialog._lblProtocol");
			_lblUserName.Text     = CommanderEnv.Strings.GetString("Form.AddRMCDialog._lblUserName");
			_lblPassphrase.Text   = CommanderEnv.Strings.GetString("Form.AddRMCDialog._lblPassphrase");
			_lblAuthType.Text     = CommanderEnv.Strings.GetString("Form.AddRMCDialog._lblAuthType");
			_lblKeyFile.Text      = CommanderEnv.Strings.GetString("Form.AddRMCDialog._lblKeyFile");
			_lblEnablePassword.Text= CommanderEnv.Strings.GetString("Form.AddRMCDialog._lblEnablePassword");
			
			_grpSSH.Text          = CommanderEnv.Strings.GetString("Form.AddRMCDialog._grpSSH");
			_grpRMC.Text          = CommanderEnv.Strings.GetString("Form.AddRMCDialog._grpRMC");
			
			_rbPublicKey.Text     = CommanderEnv.Strings.GetString("Form.AddRMCDialog._rbPublicKey");
			_rbPassword.Text      = CommanderEnv.Strings.GetString("Form.AddRMCDialog._rbPassword");

			_btnOK.Text           = CommanderEnv.Strings.GetString("Common.OK");
			_btnCancel.Text       = CommanderEnv.Strings.GetString("Common.Cancel");
		}
		#endregion//Initialize UI

		#region Windows Form デザイナで生成されたコード
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are disposed only on an explicit Dispose, not from the finalizer
			// path.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AddRMCDialog));
			this._lblIPAddress = new System.Windows.Forms.Label();
			this._lblHostName = new System.Windows.Forms.Label();
			this._grpSSH = new System.Windows.Forms.GroupBox();
			this._pnlAuthType = new System.Windows.Forms.Panel();
			this._rbPublicKey = new System.Windows.Forms.RadioButton();
			this._rbPassword = new System.Windows.Forms.RadioButton();
			this._cbPort = new System.Windows.Forms.ComboBox();
			this._lblProtocol = new System.Windows.Forms.Label();
			this._lblPort = new System.Windows.Forms.Label();
			this._cbProtocol = new System.Windows.Forms.ComboBox();
			this._txtUserName = new System.Windows.Forms.TextBox();
			this._txtPassphrase = new System.Windows.Forms.TextBox();
			this._btnKeyFileSelection = new System.Windows.Forms.Button();
			this._cbKeyFile = new System.Windows.Forms.ComboBox();
			this._lblKeyFile = new System.Windows.Forms.Label();
			this._lblAuthType = new System.Windows.Forms.Label();
			this._lblPassphrase = new System.Windows.Forms.Label();
			this._lblUserName = new System.Windows.Forms.Label();
			this._btnOK = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._txtHostName = new System.Windows.Forms.TextBox();
			this._ipAddress = new Tallelio.Alex.Controls.IPAddressCtrl();
			this._grpRMC = new System.Windows.Forms.GroupBox();
			this._txtEnablePassword = new System.Windows.Forms.TextBox();
			this._lblEnablePassword = new System.Windows.Forms.Label();
			this._grpSSH.SuspendLayout();
			this._pnlAuthType.SuspendLayout();
			this._grpRMC.SuspendLayout();
			this.SuspendLayout();
			// 
			// _lblIPAddress
			// 
			this._lblIPAddress.Location = new System.Drawing.Point(16, 16);
			this._lblIPAddress.Name = "_lblIPAddress";
			this._lblIPAddress.Size = new System.Drawing.Size(96, 16);
			this._lblIPAddress.TabIndex = 2;
			this._lblIPAddress.Text = "IPアドレス(&A):";
			// 
			// _lblHostName
			// 
			this._lblHostName.Location = new System.Drawing.Point(16, 40);
			this._lblHostName.Name = "_lblHostName";
			this._lblHostName.Size = new System.Drawing.Size(96, 16);
			this._lblHostName.TabIndex = 4;
			this._lblHostName.Text = "RMC名(&N):";
			// 
			// _grpSSH
			// 
			this._grpSSH.Controls.Add(this._pnlAuthType);
			this._grpSSH.Controls.Add(this._cbPort);
			this._grpSSH.Controls.Add(this._lblProtocol);
			this._grpSSH.Controls.Add(this._lblPort);
			this._grpSSH.Controls.Add(this._cbProtocol);
			this._grpSSH.Controls.Add(this._txtUserName);
			this._grpSSH.Controls.Add(this._txtPassphrase);
			this._grpSSH.Controls.Add(this._btnKeyFileSelection);
			this._grpSSH.Controls.Add(this._cbKeyFile);
			this._grpSSH.Controls.Add(this._lblKeyFile);
			this._grpSSH.Controls.Add(this._lblAuthType);
			this._grpSSH.Controls.Add(this._lblPassphrase);
			this._grpSSH.Controls.Add(this._lblUserName);
			this._grpSSH.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpSSH.Location = new System.Drawing.Point(8, 64);
			this._grpSSH.Name = "_grpSSH";
			this._grpSSH.Size = new System.Drawing.Size(328, 168);
			this._grpSSH.TabIndex = 6;
			this._grpSSH.TabStop = false;
			this._grpSSH.Text = "SSHパラメータ(&S)";
			// 
			// _pnlAuthType
			// 
			this._pnlAuthType.Controls.Add(this._rbPublicKey);
			this._pnlAuthType.Controls.Add(this._rbPassword);
			this._pnlAuthType.Location = new System.Drawing.Point(112, 113);
			this._pnlAuthType.Name = "_pnlAuthType";
			this._pnlAuthType.Size = new System.Drawing.Size(208, 24);
			this._pnlAuthType.TabIndex = 14;
			// 
			// _rbPublicKey
			// 
			this._rbPublicKey.Enabled = false;
			this._rbPublicKey.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbPublicKey.Location = new System.Drawing.Point(112, 5);
			this._rbPublicKey.Name = "_rbPublicKey";
			this._rbPublicKey.Size = new System.Drawing.Size(80, 16);
			this._rbPublicKey.TabIndex = 1;
			this._rbPublicKey.Text = "公開鍵(&K)";
			this._rbPublicKey.Visible = false;
			// 
			// _rbPassword
			// 
			this._rbPassword.Checked = true;
			this._rbPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbPassword.Location = new System.Drawing.Point(4, 5);
			this._rbPassword.Name = "_rbPassword";
			this._rbPassword.Size = new System.Drawing.Size(96, 16);
			this._rbPassword.TabIndex = 0;
			this._rbPassword.TabStop = true;
			this._rbPassword.Text = "パスワード(&P)";
			// 
			// _cbPort
			// 
			this._cbPort.Location = new System.Drawing.Point(112, 43);
			this._cbPort.Name = "_cbPort";
			this._cbPort.Size = new System.Drawing.Size(88, 20);
			this._cbPort.TabIndex = 1;
			// 
			// _lblProtocol
			// 
			this._lblProtocol.Location = new System.Drawing.Point(8, 24);
			this._lblProtocol.Name = "_lblProtocol";
			this._lblProtocol.Size = new System.Drawing.Size(80, 16);
			this._lblProtocol.TabIndex = 0;
			this._lblProtocol.Text = "プロトコル(&R):";
			// 
			// _lblPort
			// 
			this._lblPort.Location = new System.Drawing.Point(8, 48);
			this._lblPort.Name = "_lblPort";
			this._lblPort.Size = new System.Drawing.Size(80, 16);
			this._lblPort.TabIndex = 2;
			this._lblPort.Text = "ポート(&P):";
			// 
			// _cbProtocol
			// 
			this._cbProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbProtocol.Location = new System.Drawing.Point(112, 19);
			this._cbProtocol.Name = "_cbProtocol";
			this._cbProtocol.Size = new System.Drawing.Size(88, 20);
			this._cbProtocol.TabIndex = 0;
			// 
			// _txtUserName
			// 
			this._txtUserName.Location = new System.Drawing.Point(112, 67);
			this._txtUserName.Name = "_txtUserName";
			this._txtUserName.Size = new System.Drawing.Size(208, 19);
			this._txtUserName.TabIndex = 2;
			this._txtUserName.Text = "";
			// 
			// _txtPassphrase
			// 
			this._txtPassphrase.Location = new System.Drawing.Point(112, 91);
			this._txtPassphrase.Name = "_txtPassphrase";
			this._txtPassphrase.PasswordChar = '*';
			this._txtPassphrase.Size = new System.Drawing.Size(208, 19);
			this._txtPassphrase.TabIndex = 3;
			this._txtPassphrase.Text = "";
			// 
			// _btnKeyFileSelection
			// 
			this._btnKeyFileSelection.Enabled = false;
			this._btnKeyFileSelection.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnKeyFileSelection.Location = new System.Drawing.Point(299, 139);
			this._btnKeyFileSelection.Name = "_btnKeyFileSelection";
			this._btnKeyFileSelection.Size = new System.Drawing.Size(20, 20);
			this._btnKeyFileSelection.TabIndex = 13;
			this._btnKeyFileSelection.Text = "...";
			this._btnKeyFileSelection.Visible = false;
			// 
			// _cbKeyFile
			// 
			this._cbKeyFile.Enabled = false;
			this._cbKeyFile.Location = new System.Drawing.Point(112, 139);
			this._cbKeyFile.Name = "_cbKeyFile";
			this._cbKeyFile.Size = new System.Drawing.Size(184, 20);
			this._cbKeyFile.TabIndex = 4;
			this._cbKeyFile.Visible = false;
			// 
			// _lblKeyFile
			// 
			this._lblKeyFile.Enabled = false;
			this._lblKeyFile.Location = new System.Drawing.Point(8, 144);
			this._lblKeyFile.Name = "_lblKeyFile";
			this._lblKeyFile.Size = new System.Drawing.Size(80, 16);
			this._lblKeyFile.TabIndex = 11;
			this._lblKeyFile.Text = "鍵ファイル(&F):";
			this._lblKeyFile.Visible = false;
			// 
			// _lblAuthType
			// 
			this._lblAuthType.Location = new System.Drawing.Point(8, 120);
			this._lblAuthType.Name = "_lblAuthType";
			this._lblAuthType.Size = new System.Drawing.Size(80, 16);
			this._lblAuthType.TabIndex = 8;
			this._lblAuthType.Text = "認証方法:";
			// 
			// _lblPassphrase
			// 
			this._lblPassphrase.Location = new System.Drawing.Point(8, 96);
			this._lblPassphrase.Name = "_lblPassphrase";
			this._lblPassphrase.Size = new System.Drawing.Size(80, 16);
			this._lblPassphrase.TabIndex = 6;
			this._lblPassphrase.Text = "パスフレーズ(&P):";
			// 
			// _lblUserName
			// 
			this._lblUserName.Location = new System.Drawing.Point(8, 72);
			this._lblUserName.Name = "_lblUserName";
			this._lblUserName.Size = new System.Drawing.Size(80, 16);
			this._lblUserName.TabIndex = 4;
			this._lblUserName.Text = "ユーザ名(&A):";
			// 
			// _btnOK
			// 
			this._btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnOK.Location = new System.Drawing.Point(168, 296);
			this._btnOK.Name = "_btnOK";
			this._btnOK.TabIndex = 3;
			this._btnOK.Text = "OK";
			this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnCancel.Location = new System.Drawing.Point(256, 296);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.TabIndex = 4;
			this._btnCancel.Text = "キャンセル";
			// 
			// _txtHostName
			// 
			this._txtHostName.Location = new System.Drawing.Point(120, 37);
			this._txtHostName.MaxLength = 100;
			this._txtHostName.Name = "_txtHostName";
			this._txtHostName.Size = new System.Drawing.Size(216, 19);
			this._txtHostName.TabIndex = 2;
			this._txtHostName.Text = "";
			// 
			// _ipAddress
			// 
			this._ipAddress.Address = ((System.Net.IPAddress)(resources.GetObject("_ipAddress.Address")));
			this._ipAddress.CausesValidation = false;
			this._ipAddress.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this._ipAddress.Location = new System.Drawing.Point(120, 13);
			this._ipAddress.Name = "_ipAddress";
			this._ipAddress.Size = new System.Drawing.Size(152, 19);
			this._ipAddress.TabIndex = 1;
			// 
			// _grpRMC
			// 
			this._grpRMC.Controls.Add(this._txtEnablePassword);
			this._grpRMC.Controls.Add(this._lblEnablePassword);
			this._grpRMC.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpRMC.Location = new System.Drawing.Point(8, 240);
			this._grpRMC.Name = "_grpRMC";
			this._grpRMC.Size = new System.Drawing.Size(328, 48);
			this._grpRMC.TabIndex = 9;
			this._grpRMC.TabStop = false;
			this._grpRMC.Text = "RMCパラメータ(&R)";
			// 
			// _txtEnablePassword
			// 
			this._txtEnablePassword.Location = new System.Drawing.Point(112, 16);
			this._txtEnablePassword.Name = "_txtEnablePassword";
			this._txtEnablePassword.PasswordChar = '*';
			this._txtEnablePassword.Size = new System.Drawing.Size(208, 19);
			this._txtEnablePassword.TabIndex = 0;
			this._txtEnablePassword.Text = "";
			// 
			// _lblEnablePassword
			// 
			this._lblEnablePassword.Location = new System.Drawing.Point(8, 21);
			this._lblEnablePassword.Name = "_lblEnablePassword";
			this._lblEnablePassword.Size = new System.Drawing.Size(96, 16);
			this._lblEnablePassword.TabIndex = 6;
			this._lblEnablePassword.Text = "特権パスワード(&S):";
			// 
			// AddRMCDialog
			// 
			this.AcceptButton = this._btnOK;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(344, 328);
			this.Controls.Add(this._grpRMC);
			this.Controls.Add(this._ipAddress);
			this.Controls.Add(this._txtHostName);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this._grpSSH);
			this.Controls.Add(this._lblHostName);
			this.Controls.Add(this._lblIPAddress);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddRMCDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "RMCの新規登録";
			this._grpSSH.ResumeLayout(false);
			this._pnlAuthType.ResumeLayout(false);
			this._grpRMC.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region Validation
		/// <summary>
		/// Checks the address first, then the port, and stops at the first bad field, so the user
		/// sees one warning and focus lands on that field. Example: "70000" parses but exceeds
		/// 65535 and is rejected, while "abc" fails in Parse.
		/// </summary>
		private bool IsValidControlValue()
		{
			if(_ipAddress.IsBlank)
			{
				CommanderUtil.Warning(this, "Message.AddRMCDialog.InvalidIPAddress");
				_ipAddress.Focus();
				return false;
			}

			try{
				int port = System.Int32.Parse(_cbPort.Text);
				// Accepts 0 through 65535; non-numeric text makes Parse
				// throw and gets the same warning.
				if(port < 0 || port > 65535){
					throw new Exception();
				}
			}
			catch (Exception) {
				CommanderUtil.Warning(this, "Message.AddRMCDialog.InvalidPortNumber");
				_cbPort.Focus();
				return false;
			}

			return true; // OK
		}
		#endregion //Validation

		/// <summary>
		/// Validation and the duplicate check run before any database work, so a rejected entry
		/// leaves nothing saved.
		/// </summary>
		private void _btnOK_Click(object sender, System.EventArgs e)
		{
			if (!IsValidControlValue())
				return;

			if(_txtHostName.Text.Trim().Length == 0){
				// A blank name becomes the address text, so the duplicate check and the saved name
				// both use it.
				_txtHostName.Text = this._ipAddress.Address.ToString();
			}
			
			// The lookup uses the trimmed name; a match warns and returns with the dialog still
			// open.
			if(AlEnv.RMCTree.FindRMC(_txtHostName.Text.Trim()) != null){
				CommanderUtil.Warning(this, "Message.AddRMCDialog.AlreadyRegistered");
				_txtHostName.Focus();
				return;
			}

			//RMCを新規登録する
			AlexDBSession session = null;
			try{
				// One session serves the whole handler; its transaction covers only the RMC record
				// and its connection parameters.
				session = AlexDB.CreateSession();
				IAlexDAO dao = AlexDB.CreateAlexDAO(session);
				session.BeginTransaction();

				//新しくRMCを作り、保存する
				_targetRMC = new RMC();
				_targetRMC.Name  = _txtHostName.Text;
				_targetRMC.Model = RMCModel.Unknown;
				_targetRMC.MAC = new Tallelio.Alex.Net.MACAddress(0);	// as a reload gives it, for a device that does not answer
				_targetRMC.IPAddress = _ipAddress.Address;
				
				dao.SaveRMC(_targetRMC);

				//パラメータを登録する
				RMCConnectionParam connparam = new RMCConnectionParam(_targetRMC);
				//temporarily only IP parameter for the SerialConfigConnection
				connparam.Address = _ipAddress.Address;
				connparam.HostName = "";

				// Parse cannot fail here because IsValidControlValue already parsed the same text.
				connparam.Port          = Int32.Parse(_cbPort.Text);
				// Any item other than "SSH1" maps to SSH2.
				connparam.Method        = (_cbProtocol.SelectedItem.ToString() == "SSH1") ? AlexConnectionParam.ConnectionMethod.SSH1 : AlexConnectionParam.ConnectionMethod.SSH2;
				// Always Password, matching the hidden and disabled public-key controls.
				connparam.AuthType      = AlexConnectionParam.SSHAuthType.Password;//temporarily fixed
				// The passphrase box is stored as the login password because AuthType is fixed to
				// Password.
				connparam.LoginAccount  = _txtUserName.Text;
				connparam.Password      = _txtPassphrase.Text;
				connparam.EnablePassword= _txtEnablePassword.Text;
				dao.SaveRMCConnectionParam(connparam);
				// Committed before any device query, so the RMC and its settings already exist
				// when the query dialogs open; if the device query fails, the record is removed
				// only through dao.RemoveRMC.
				session.Commit();


				//show ActivateSessionView as the operation takes long
				CommanderUtil.ActivateSessionView();

				//閲覧用コマンドを送り、RMCタイプを取得する
				ShowVersionTask vtask = new ShowVersionTask(_targetRMC);
				// An OK result means the device answered; otherwise vtask.Status tells which
				// failure occurred.
				if(vtask.ShowDialog(AlEnv.Frame)==DialogResult.OK){
					// Only values the device actually reported overwrite the stored ones.
					if(vtask.MACAddress != null)_targetRMC.MAC = vtask.MACAddress;
					if(vtask.RMCModel != RMCModel.Unknown)_targetRMC.Model = vtask.RMCModel;
					dao.SaveRMC(_targetRMC);
				}
				else{
					switch(vtask.Status){
						// A connection failure may be a hardware problem, so the user decides
						// whether to keep the registration. Answering no removes the RMC and
						// returns without closing, leaving the dialog open for correction; any
						// other status keeps it with Model Unknown.
						case SyncScriptTaskWindow.TaskStatus.ConnectionFailed:
							//接続エラーはハードウェア的な問題もありうるので、
							//ここで登録をキャンセルするかどうかはユーザに選ばせる
							if(CommanderUtil.AskUserYesNo(this, "Message.AddRMCDialog.ConnectError")!=DialogResult.Yes){
								// The removal runs after the commit, and the session is still
								// closed by the finally block even though this returns early.
								dao.RemoveRMC(_targetRMC);
								_ipAddress.Focus();
								return;
							}
							break;
						// Aborted and Error offer the same keep-or-remove choice as a connection
						// failure, with their own messages.
						case SyncScriptTaskWindow.TaskStatus.Aborted:
							if(CommanderUtil.AskUserYesNo(this, "Message.AddRMCDialog.InterruptedShowVersion")!=DialogResult.Yes){
								dao.RemoveRMC(_targetRMC);
								_ipAddress.Focus();
								return;
							}
							break;
						case SyncScriptTaskWindow.TaskStatus.Error:
							if(CommanderUtil.AskUserYesNo(this, "Message.AddRMCDialog.ShowVersionFailure")!=DialogResult.Yes){
								dao.RemoveRMC(_targetRMC);
								_ipAddress.Focus();
								return;
							}
							break;
					}
				}

				//改めてRMCから基本情報と各ポートの情報を取得する
				if(_targetRMC.Model != RMCModel.Unknown){
					// The info object is built from PortCount, and the loop below reads info.Ports
					// by each port's number.
					RMCInfoData info = new RMCInfoData(_targetRMC.PortCount);
					RMCInfoGetTask task = new RMCInfoGetTask(info, _targetRMC);

					if(task.ShowDialog(AlEnv.Frame)==DialogResult.OK){
						// A non-empty device hostname replaces the name the user entered or the
						// address text filled in earlier.
						if(info.Hostname.Length>0)_targetRMC.Name = info.Hostname;
						// Falls back to the address text when neither the device nor the user gave
						// a name.
						if(_targetRMC.Name.Length == 0)_targetRMC.Name = _targetRMC.IPAddress.ToString();
						_targetRMC.SoftwareVersion = info.SoftwareVersion;
						_targetRMC.HardwareVersion = info.HardwareVersion;
						foreach(RMCPort port in _targetRMC.Ports){
							// Port numbers start at 1 and info.Ports at 0, so port 1 reads
							// info.Ports[0].
							SerialConfigData.PortInfo pinfo = info.Ports[port.PortNumber-1];
							port.TargetType = pinfo.TargetType;
							port.Description= pinfo.Description;
							port.Speed      = pinfo.Speed;
							port.Parity     = pinfo.Parity;
							port.FlowControl= pinfo.FlowControl;
							port.StopBit    = pinfo.StopBit;
							port.CSize      = pinfo.CSize;
							port.UseType    = pinfo.UseType;
						}
						// Persists the versions and port settings taken from the device.
						dao.SaveRMC(_targetRMC);
					}
				}

				// Reached only when no step threw, including when the info query was skipped or
				// cancelled.
				this.DialogResult = DialogResult.OK;
			}
			catch(Exception ){
				// On any failure the session is rolled back and the dialog result is Cancel; Close
				// below runs on both success and failure.
				if(session != null) session.Rollback();
				// The warning is owned by the main frame, since this dialog closes right after.
				CommanderUtil.Warning(AlEnv.Frame, "Message.AddRMCDialog.RegistrationError");
				this.DialogResult = DialogResult.Cancel;
			}
			finally{
				// Runs on success, on failure, and on the early returns from the removal branches.
				if(session != null) session.Close();
			}

			// Closes on both success and failure; only the removal branches return before this
			// line.
			this.Close();
		}

		/// <summary>
		/// Set once saving starts, so it may hold an RMC even when the dialog result is Cancel.
		/// </summary>
		public RMC TargetRMC{
			// Null when OK never got past validation or the duplicate check.
			get{
				return _targetRMC;
			}
		}
	}
}
