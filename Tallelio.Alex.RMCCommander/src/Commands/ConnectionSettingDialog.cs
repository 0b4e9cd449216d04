/*
 * Edits the stored connection settings of one RMC device in a modal dialog. The constructor that
 * takes a target chains to the parameterless one, which builds and labels the controls. SetValues
 * then copies the device's name, model, MAC and saved connection parameters into those controls.
 * On OK, the handler validates the port and checks the name against the device tree. It then
 * writes the device and its connection parameters through a DAO inside one database session. If
 * the re-fetch box is ticked, a version task runs afterwards and any MAC or model it reports is
 * saved as well.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Net.Sockets;

using Tallelio.Alex;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Connection;
using Tallelio.Alex.Data;

namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// ConnectionSettingDialog の概要の説明です
	/// </summary>
	public class ConnectionSettingDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label _lblMAC;
		private System.Windows.Forms.TextBox _txtMAC;
		private System.Windows.Forms.Label _lblIPAddress;
		private System.Windows.Forms.Label _lblHostName;
		private System.Windows.Forms.GroupBox _grpSSH;
		private System.Windows.Forms.Panel _pnlAuthType;
		private System.Windows.Forms.RadioButton _rbPublicKey;
		private System.Windows.Forms.RadioButton _rbPassword;
		private System.Windows.Forms.ComboBox _cbPort;
		private System.Windows.Forms.Label _lblProtocol;
		private System.Windows.Forms.Label _lblPort;
		private System.Windows.Forms.ComboBox _cbProtocol;
		private System.Windows.Forms.TextBox _txtUserName;
		private System.Windows.Forms.TextBox _txtPassphrase;
		private System.Windows.Forms.Button _btnKeyFileSelection;
		private System.Windows.Forms.ComboBox _cbKeyFile;
		private System.Windows.Forms.Label _lblKeyFile;
		private System.Windows.Forms.Label _lblAuthType;
		private System.Windows.Forms.Label _lblPassphrase;
		private System.Windows.Forms.Label _lblUserName;
		private System.Windows.Forms.Button _btnOK;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.TextBox _txtHostName;
		/// <summary>
		/// A custom control whose Address is read as an IPAddress, both when saving the device and
		/// when filling in a blank name on OK.
		/// </summary>
		private Tallelio.Alex.Controls.IPAddressCtrl _ipAddress;
		private System.Windows.Forms.GroupBox _grpRMC;
		private System.Windows.Forms.TextBox _txtEnablePassword;
		private System.Windows.Forms.Label _lblEnablePassword;
		private System.Windows.Forms.TextBox _txtRMCModel;
		private System.Windows.Forms.Label _lblRMCModel;
		private System.Windows.Forms.CheckBox _chkExecShowVersion;
	
		/// <summary>
		/// Chaining to this() builds and labels the controls before SetValues fills them. The
		/// target is cast to RMC here and in the OK handler.
		/// </summary>
		public ConnectionSettingDialog(AlexObject target) : this()
		{
			_target = target;
			SetValues();
			_ipAddress.Focus();
			// This title, which includes the device name, replaces the generic one set by
			// InitFormLabels.
			Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog.Text", ((RMC)_target).Name);
		}

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Holds the device being edited; it stays null when only the parameterless constructor
		/// runs, yet SetValues and the OK handler both cast it to RMC.
		/// </summary>
		AlexObject _target = null;

		/// <summary>
		/// Used on its own by the designer, and first by the target constructor; it fills no device
		/// values.
		/// </summary>
		public ConnectionSettingDialog()
		{
			InitializeComponent();
			InitUI();
		}

		private void InitUI()
		{
			InitFormLabels();

			// Because the list style is DropDownList, the user can pick only one of these two
			// strings, and the OK handler maps anything other than "SSH1" to SSH2.
			_cbProtocol.Items.AddRange(new string[] { "SSH1", "SSH2" });
			// Port 22 is only the starting value and is replaced when SetValues runs.
			_cbPort.Text = "22";
		}

		private void InitFormLabels()
		{
			// Each caption is looked up by key and replaces the Japanese text set in
			// InitializeComponent. The form title set here is later overwritten by the
			// device-specific one.
			Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog.Text");
			_lblMAC.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._lblMAC");
			_lblRMCModel.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._lblRMCModel");
			_lblIPAddress.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._lblIPAddress");
			_lblHostName.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._lblHostName");
			_lblPort.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._lblPort");
			_lblProtocol.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._lblProtocol");
			_lblUserName.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._lblUserName");
			_lblPassphrase.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._lblPassphrase");
			_lblAuthType.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._lblAuthType");
			_lblKeyFile.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._lblKeyFile");
			_lblEnablePassword.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._lblEnablePassword");
			_rbPassword.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._rbPassword");
			_rbPublicKey.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._rbPublicKey");
			_grpSSH.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._grpSSH");
			_grpRMC.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._grpRMC");
			_chkExecShowVersion.Text = CommanderEnv.Strings.GetString("Form.ConnectionSettingDialog._chkExecShowVersion");
			_btnOK.Text = CommanderEnv.Strings.GetString("Common.OK");
			_btnCancel.Text = CommanderEnv.Strings.GetString("Common.Cancel");
		}

		/// <summary>
		/// Loads the stored values into the controls. A protocol or auth type outside the listed
		/// values leaves that control as it was.
		/// </summary>
		private void SetValues()
		{
			RMC rmc = (RMC)_target;

			// The name is shown as stored; if it is left blank, the OK handler falls back to the
			// address text.
			_txtHostName.Text = rmc.Name;
			// Shown only for reference: the model box is read-only with no tab stop, and OK never
			// writes it back.
			_txtRMCModel.Text = AlexUtil.GetRMCModelString(rmc.Model);

			// 接続時のプロパティを設定する。
			RMCConnectionParam param = CommanderUtil.GetRMCConnectionParam(rmc);

			// IP
			_ipAddress.Address = param.Address;

			// MACアドレス
			_txtMAC.Text = rmc.MAC.ToString();

			// 接続プロトコル
			if (param.Method == AlexConnectionParam.ConnectionMethod.SSH1)
			{
				// FindString returns -1 when the text is absent, which leaves the list with no
				// selection.
				_cbProtocol.SelectedIndex = _cbProtocol.FindString("SSH1");
			}
			else if (param.Method == AlexConnectionParam.ConnectionMethod.SSH2)
			{
				_cbProtocol.SelectedIndex = _cbProtocol.FindString("SSH2");
			}

			// ポート番号
			_cbPort.Text = param.Port.ToString();

			// SSH認証方式
			if (param.AuthType == AlexConnectionParam.SSHAuthType.Password)
			{
				// _rbPassword is already checked by the designer, so an auth type matching neither
				// branch still shows Password selected.
				_rbPassword.Checked = true;
			}
			else if (param.AuthType == AlexConnectionParam.SSHAuthType.PublicKey)
			{
				_rbPublicKey.Checked = true;
			}
			
			// SSHログイン名
			_txtUserName.Text = param.LoginAccount;

			// パスフレーズ
			_txtPassphrase.Text = param.Password;

			// 特権パスワード
			_txtEnablePassword.Text = param.EnablePassword;
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The designer container is disposed only on an explicit dispose and only if it was
			// created; base.Dispose runs in both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ConnectionSettingDialog));
			this._lblMAC = new System.Windows.Forms.Label();
			this._txtMAC = new System.Windows.Forms.TextBox();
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
			this._txtRMCModel = new System.Windows.Forms.TextBox();
			this._lblRMCModel = new System.Windows.Forms.Label();
			this._chkExecShowVersion = new System.Windows.Forms.CheckBox();
			this._grpSSH.SuspendLayout();
			this._pnlAuthType.SuspendLayout();
			this._grpRMC.SuspendLayout();
			this.SuspendLayout();
			// 
			// _lblMAC
			// 
			this._lblMAC.Location = new System.Drawing.Point(16, 17);
			this._lblMAC.Name = "_lblMAC";
			this._lblMAC.Size = new System.Drawing.Size(96, 16);
			this._lblMAC.TabIndex = 0;
			this._lblMAC.Text = "MACアドレス:";
			// 
			// _txtMAC
			// 
			this._txtMAC.Location = new System.Drawing.Point(120, 13);
			this._txtMAC.Name = "_txtMAC";
			this._txtMAC.ReadOnly = true;
			this._txtMAC.Size = new System.Drawing.Size(152, 19);
			this._txtMAC.TabIndex = 0;
			this._txtMAC.TabStop = false;
			this._txtMAC.Text = "";
			// 
			// _lblIPAddress
			// 
			this._lblIPAddress.Location = new System.Drawing.Point(16, 66);
			this._lblIPAddress.Name = "_lblIPAddress";
			this._lblIPAddress.Size = new System.Drawing.Size(96, 16);
			this._lblIPAddress.TabIndex = 2;
			this._lblIPAddress.Text = "IPアドレス(&A):";
			// 
			// _lblHostName
			// 
			this._lblHostName.Location = new System.Drawing.Point(16, 90);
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
			this._grpSSH.Location = new System.Drawing.Point(8, 120);
			this._grpSSH.Name = "_grpSSH";
			this._grpSSH.Size = new System.Drawing.Size(328, 168);
			this._grpSSH.TabIndex = 4;
			this._grpSSH.TabStop = false;
			this._grpSSH.Text = "SSHパラメータ";
			// 
			// _pnlAuthType
			// 
			this._pnlAuthType.Controls.Add(this._rbPublicKey);
			this._pnlAuthType.Controls.Add(this._rbPassword);
			this._pnlAuthType.Location = new System.Drawing.Point(112, 113);
			this._pnlAuthType.Name = "_pnlAuthType";
			this._pnlAuthType.Size = new System.Drawing.Size(208, 24);
			this._pnlAuthType.TabIndex = 4;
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
			this._rbPassword.Text = "パスワード(&S)";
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
			this._lblProtocol.Size = new System.Drawing.Size(88, 16);
			this._lblProtocol.TabIndex = 0;
			this._lblProtocol.Text = "プロトコル(&R):";
			// 
			// _lblPort
			// 
			this._lblPort.Location = new System.Drawing.Point(8, 48);
			this._lblPort.Name = "_lblPort";
			this._lblPort.Size = new System.Drawing.Size(88, 16);
			this._lblPort.TabIndex = 2;
			this._lblPort.Text = "ポート(&O):";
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
			this._btnKeyFileSelection.TabIndex = 6;
			this._btnKeyFileSelection.Text = "...";
			this._btnKeyFileSelection.Visible = false;
			// 
			// _cbKeyFile
			// 
			this._cbKeyFile.Enabled = false;
			this._cbKeyFile.Location = new System.Drawing.Point(112, 139);
			this._cbKeyFile.Name = "_cbKeyFile";
			this._cbKeyFile.Size = new System.Drawing.Size(184, 20);
			this._cbKeyFile.TabIndex = 5;
			this._cbKeyFile.Visible = false;
			// 
			// _lblKeyFile
			// 
			this._lblKeyFile.Enabled = false;
			this._lblKeyFile.Location = new System.Drawing.Point(8, 144);
			this._lblKeyFile.Name = "_lblKeyFile";
			this._lblKeyFile.Size = new System.Drawing.Size(88, 16);
			this._lblKeyFile.TabIndex = 11;
			this._lblKeyFile.Text = "鍵ファイル(&F):";
			this._lblKeyFile.Visible = false;
			// 
			// _lblAuthType
			// 
			this._lblAuthType.Location = new System.Drawing.Point(8, 120);
			this._lblAuthType.Name = "_lblAuthType";
			this._lblAuthType.Size = new System.Drawing.Size(88, 16);
			this._lblAuthType.TabIndex = 8;
			this._lblAuthType.Text = "認証方法:";
			// 
			// _lblPassphrase
			// 
			this._lblPassphrase.Location = new System.Drawing.Point(8, 96);
			this._lblPassphrase.Name = "_lblPassphrase";
			this._lblPassphrase.Size = new System.Drawing.Size(88, 16);
			this._lblPassphrase.TabIndex = 6;
			this._lblPassphrase.Text = "パスフレーズ(&P):";
			// 
			// _lblUserName
			// 
			this._lblUserName.Location = new System.Drawing.Point(8, 72);
			this._lblUserName.Name = "_lblUserName";
			this._lblUserName.Size = new System.Drawing.Size(88, 16);
			this._lblUserName.TabIndex = 4;
			this._lblUserName.Text = "ユーザ名(&U):";
			// 
			// _btnOK
			// 
			this._btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnOK.Location = new System.Drawing.Point(168, 376);
			this._btnOK.Name = "_btnOK";
			this._btnOK.TabIndex = 7;
			this._btnOK.Text = "OK";
			this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnCancel.Location = new System.Drawing.Point(256, 376);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.TabIndex = 8;
			this._btnCancel.Text = "キャンセル";
			// 
			// _txtHostName
			// 
			this._txtHostName.Location = new System.Drawing.Point(120, 88);
			this._txtHostName.MaxLength = 100;
			this._txtHostName.Name = "_txtHostName";
			this._txtHostName.Size = new System.Drawing.Size(216, 19);
			this._txtHostName.TabIndex = 3;
			this._txtHostName.Text = "";
			// 
			// _ipAddress
			// 
			this._ipAddress.Address = ((System.Net.IPAddress)(resources.GetObject("_ipAddress.Address")));
			this._ipAddress.CausesValidation = false;
			this._ipAddress.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this._ipAddress.Location = new System.Drawing.Point(120, 62);
			this._ipAddress.Name = "_ipAddress";
			this._ipAddress.Size = new System.Drawing.Size(152, 19);
			this._ipAddress.TabIndex = 2;
			// 
			// _grpRMC
			// 
			this._grpRMC.Controls.Add(this._txtEnablePassword);
			this._grpRMC.Controls.Add(this._lblEnablePassword);
			this._grpRMC.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpRMC.Location = new System.Drawing.Point(8, 296);
			this._grpRMC.Name = "_grpRMC";
			this._grpRMC.Size = new System.Drawing.Size(328, 48);
			this._grpRMC.TabIndex = 5;
			this._grpRMC.TabStop = false;
			this._grpRMC.Text = "RMCパラメータ";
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
			this._lblEnablePassword.Text = "特権パスワード(&E):";
			// 
			// _txtRMCModel
			// 
			this._txtRMCModel.Location = new System.Drawing.Point(120, 37);
			this._txtRMCModel.Name = "_txtRMCModel";
			this._txtRMCModel.ReadOnly = true;
			this._txtRMCModel.Size = new System.Drawing.Size(152, 19);
			this._txtRMCModel.TabIndex = 1;
			this._txtRMCModel.TabStop = false;
			this._txtRMCModel.Text = "";
			// 
			// _lblRMCModel
			// 
			this._lblRMCModel.Location = new System.Drawing.Point(16, 41);
			this._lblRMCModel.Name = "_lblRMCModel";
			this._lblRMCModel.Size = new System.Drawing.Size(96, 16);
			this._lblRMCModel.TabIndex = 10;
			this._lblRMCModel.Text = "RMCモデル:";
			// 
			// _chkExecShowVersion
			// 
			this._chkExecShowVersion.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkExecShowVersion.Location = new System.Drawing.Point(16, 349);
			this._chkExecShowVersion.Name = "_chkExecShowVersion";
			this._chkExecShowVersion.Size = new System.Drawing.Size(248, 24);
			this._chkExecShowVersion.TabIndex = 6;
			this._chkExecShowVersion.Text = "MACアドレスとRMCモデルを再取得する(&T)";
			// 
			// ConnectionSettingDialog
			// 
			this.AcceptButton = this._btnOK;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(344, 408);
			this.Controls.Add(this._chkExecShowVersion);
			this.Controls.Add(this._txtRMCModel);
			this.Controls.Add(this._ipAddress);
			this.Controls.Add(this._txtHostName);
			this.Controls.Add(this._txtMAC);
			this.Controls.Add(this._lblRMCModel);
			this.Controls.Add(this._grpRMC);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this._grpSSH);
			this.Controls.Add(this._lblHostName);
			this.Controls.Add(this._lblIPAddress);
			this.Controls.Add(this._lblMAC);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ConnectionSettingDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "RMC接続設定";
			this._grpSSH.ResumeLayout(false);
			this._pnlAuthType.ResumeLayout(false);
			this._grpRMC.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 入力値のチェック
		/// </summary>
		/// <returns></returns>
		private bool IsValidControlValue()
		{
			// ポートチェック
			try
			{
				// Empty, non-numeric or out-of-range text makes Parse throw, and the catch reports
				// that the same way as a port outside 0 to 65535 inclusive.
				int p = Int32.Parse(_cbPort.Text);
				// Example: "70000" parses but is above 65535, so the thrown Exception reaches the
				// same catch as a parse failure on "abc".
				if(p < 0 || p > 65535)
					throw new Exception();
			}
			catch(Exception)
			{
				// The warning text is looked up by key; returning false makes the OK handler stop
				// before any database work.
				CommanderUtil.Warning(this, "Message.ConnectionSettingDialog.InvalidPortNumber");
				_cbPort.Focus();
				return false;
			}
			return true;
		}

		#region イベントハンドラ
		/// <summary>
		/// OK has no DialogResult of its own, so the form stays open until this handler sets
		/// DialogResult and calls Close. Every early return keeps the dialog and the user's edits
		/// on screen.
		/// </summary>
		private void _btnOK_Click(object sender, System.EventArgs e)
		{
			if(!IsValidControlValue())
				return;

			RMC rmc = (RMC)_target;

			if(_txtHostName.Text.Trim().Length == 0)
				_txtHostName.Text = _ipAddress.Address.ToString();

			// The duplicate check runs only when the trimmed name differs from the current one, so
			// saving under the device's own name never counts as a clash.
			if( (rmc.Name != _txtHostName.Text.Trim()) && 
				(AlEnv.RMCTree.FindRMC(_txtHostName.Text.Trim()) != null) )
			{
				CommanderUtil.Warning(this, "Message.ConnectionSettingDialog.AlreadyRegistered");
				_txtHostName.Focus();
				return;
			}

			// Declared outside the try so that catch and finally can roll back and close whatever
			// session exists; if CreateSession throws, it stays null and both are skipped.
			AlexDBSession session = null;
			try
			{
				#region 更新
				session = AlexDB.CreateSession();
				IAlexDAO dao = AlexDB.CreateAlexDAO(session);
				session.BeginTransaction();

				// ホスト名 OK

				rmc.Name = _txtHostName.Text;

				// IPアドレス
				rmc.IPAddress = _ipAddress.Address;

				// The device row is written before its parameters are loaded; both writes use the
				// transaction begun just above.
				dao.SaveRMC(rmc);

				// The parameters are reloaded through the DAO instead of reusing the copy read in
				// SetValues, then each edited field is overwritten before the save.
				RMCConnectionParam param = dao.LoadRMCConnectionParam(rmc);

				// IPアドレス
				param.Address = _ipAddress.Address;

				// ポート番号
				param.Port = Int32.Parse(_cbPort.Text);

				// SSHプロトコル
				param.Method = _cbProtocol.SelectedItem.ToString() == "SSH1" ? 
					AlexConnectionParam.ConnectionMethod.SSH1 : AlexConnectionParam.ConnectionMethod.SSH2;

				// SSH認証方式
				// 認証方式は常にパスワード認証。
				param.AuthType = AlexConnectionParam.SSHAuthType.Password;

				// SSHログイン名
				param.LoginAccount = _txtUserName.Text;

				// パスフレーズ
				param.Password = _txtPassphrase.Text;

				// 特権パスワード
				param.EnablePassword = _txtEnablePassword.Text;

				dao.SaveRMCConnectionParam(param);

				// The edited settings are committed before any version check, so they stay saved
				// even if the device cannot be reached or the user cancels that check.
				session.Commit();

				#endregion

				// バージョン情報を取得するかどうか。
				if(_chkExecShowVersion.Checked == true)
				{
					#region バージョン情報を取得する。
					// セッションパネルを前面に出す。
					CommanderUtil.ActivateSessionView();

					// The task receives the same RMC object whose name and address were just
					// updated.
					ShowVersionTask showVersionTask = new ShowVersionTask(rmc);

					// Shown modally over the main frame rather than this dialog, after the session
					// view has been brought forward.
					if(showVersionTask.ShowDialog(AlEnv.Frame) == DialogResult.OK)
					{
						// A missing address or an unknown model from the check keeps the stored
						// value instead of clearing it.
						if(showVersionTask.MACAddress != null)
							rmc.MAC = showVersionTask.MACAddress;

						if(showVersionTask.RMCModel != RMCModel.Unknown)
							rmc.Model = showVersionTask.RMCModel;

						// Reached only when the task returned OK, so the device is saved a second
						// time with whatever MAC or model the task reported.
						dao.SaveRMC(rmc);


						DialogResult = DialogResult.OK;
					}
					else
					{
						// For these three failure statuses the user is asked whether to close
						// anyway; answering No keeps the dialog open with focus on the address.
						// Any other status closes without asking.
						if(showVersionTask.Status == SyncScriptTaskWindow.TaskStatus.ConnectionFailed)
						{
							// 取得できなかった時はダイアログを消す。
							if( CommanderUtil.AskUserYesNo(this, "Message.ConnectionSettingDialog.ConnectError") != DialogResult.Yes )
							{
								_ipAddress.Focus();
								// Returning here skips Close() and keeps the dialog open, while
								// the finally block still closes the session.
								return;
							}
						}
						else if(showVersionTask.Status == SyncScriptTaskWindow.TaskStatus.Aborted)
						{
							if( CommanderUtil.AskUserYesNo(this, "Message.ConnectionSettingDialog.InterruptedShowVersion") != DialogResult.Yes )
							{
								_ipAddress.Focus();
								return;
							}
						}
						else if(showVersionTask.Status == SyncScriptTaskWindow.TaskStatus.Error)
						{
							if( CommanderUtil.AskUserYesNo(this, "Message.ConnectionSettingDialog.ShowVersionFailure") != DialogResult.Yes )
							{
								_ipAddress.Focus();
								return;
							}
						}
						
						// Reached when one of the three prompts was answered Yes, and for any
						// other non-OK status without a prompt.
						DialogResult = DialogResult.OK;
					}
					#endregion
				}
				else
				{
					DialogResult = DialogResult.OK;
				}
			}
			catch(Exception)
			{
				// Any exception from the update or the version step lands here: the session is
				// rolled back, a warning is shown over the main frame, and the result becomes
				// Cancel.
				if(session != null)
					session.Rollback();
				CommanderUtil.Warning(AlEnv.Frame, "Message.ConnectionSettingDialog.UpdateError");

				DialogResult = DialogResult.Cancel;
			}
			finally
			{
				// Runs on the early returns as well as on success and failure, so the session is
				// closed on every path out of the try.
				if(session != null)
					session.Close();
			}

			// Runs after both success and the catch, so a failed update still closes the dialog;
			// only the returns inside the try keep it open.
			Close();
		}
		#endregion
	}
}
