/*
 * Lets the user add or edit one entry pairing an IP address with a host name, in a modal dialog.
 * The parameterless constructor sets up a blank add dialog. The two-argument constructor runs it
 * first, then retitles the form for editing and fills in the given values. Labels and titles come
 * from CommanderEnv.Strings at construction and replace the designer's fixed text. OK validates
 * both fields and, only when both pass, copies them into Address and HostName and closes with
 * DialogResult.OK.
 */
using System;
using System.Net;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// HostsConfigDialog の概要の説明です。
	/// </summary>
	internal class HostsConfigDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button _btnOK;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.TextBox _txtHostName;
		/// <summary>
		/// Set only by a successful OK click, so this and _hostName stay null after Cancel.
		/// </summary>
		private System.Net.IPAddress _address = null;
		private string _hostName = null;
		private System.Windows.Forms.Label _lblIPAddress;
		private System.Windows.Forms.Label _lblHostName;
		private Tallelio.Alex.Controls.IPAddressCtrl _ipAddress;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public HostsConfigDialog()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			
			// Clears the address the designer loaded from resources, so the add form starts blank.
			_ipAddress.Address = null;
			this._txtHostName.Text="";
			InitUI();
			this.Text = CommanderEnv.Strings.GetString("Form.HostsConfigDialog.Add.Text");
		}

		/// <summary>
		/// Chains to the parameterless constructor, so InitUI runs twice and the add title is set,
		/// then overwritten.
		/// </summary>
		public HostsConfigDialog(IPAddress address, string hostName) : this() 
		{
			InitUI();
			this.Text = CommanderEnv.Strings.GetString("Form.HostsConfigDialog.Edit.Text");
			_ipAddress.Address = address;
			this._txtHostName.Text=hostName;
		}

		private void InitUI()
		{
			//Init form labels
			InitFormLabels();
		}

		private void InitFormLabels()
		{
			this._lblIPAddress.Text = CommanderEnv.Strings.GetString("Form.HostsConfigDialog._lblIPAddress");
			this._lblHostName.Text = CommanderEnv.Strings.GetString("Form.HostsConfigDialog._lblHostName");
			this._btnOK.Text = CommanderEnv.Strings.GetString("Common.OK");
			this._btnCancel.Text = CommanderEnv.Strings.GetString("Common.Cancel");
		}

		/// <summary>
		/// 使用されているすべてのリソースをクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		public System.Net.IPAddress Address
		{
			get {
				return _address;
			}
		}
		public string HostName {
			get {
				return _hostName;
			}
		}

		#region Windows フォーム デザイナ生成のコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(HostsConfigDialog));
			this._btnOK = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._txtHostName = new System.Windows.Forms.TextBox();
			this._lblIPAddress = new System.Windows.Forms.Label();
			this._lblHostName = new System.Windows.Forms.Label();
			this._ipAddress = new Tallelio.Alex.Controls.IPAddressCtrl();
			this.SuspendLayout();
			// 
			// _btnOK
			// 
			this._btnOK.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnOK.Location = new System.Drawing.Point(192, 64);
			this._btnOK.Name = "_btnOK";
			this._btnOK.TabIndex = 4;
			this._btnOK.Text = "OK";
			this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnCancel.Location = new System.Drawing.Point(272, 64);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.TabIndex = 5;
			this._btnCancel.Text = "キャンセル";
			// 
			// _txtHostName
			// 
			this._txtHostName.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtHostName.Location = new System.Drawing.Point(104, 32);
			this._txtHostName.MaxLength = 100;
			this._txtHostName.Name = "_txtHostName";
			this._txtHostName.Size = new System.Drawing.Size(248, 19);
			this._txtHostName.TabIndex = 3;
			this._txtHostName.Text = "";
			// 
			// _lblIPAddress
			// 
			this._lblIPAddress.Location = new System.Drawing.Point(8, 12);
			this._lblIPAddress.Name = "_lblIPAddress";
			this._lblIPAddress.Size = new System.Drawing.Size(88, 16);
			this._lblIPAddress.TabIndex = 0;
			this._lblIPAddress.Text = "IP アドレス(&A):";
			// 
			// _lblHostName
			// 
			this._lblHostName.Location = new System.Drawing.Point(8, 36);
			this._lblHostName.Name = "_lblHostName";
			this._lblHostName.Size = new System.Drawing.Size(88, 16);
			this._lblHostName.TabIndex = 2;
			this._lblHostName.Text = "ホスト名(&H):";
			// 
			// _ipAddress
			// 
			this._ipAddress.Address = ((System.Net.IPAddress)(resources.GetObject("_ipAddress.Address")));
			this._ipAddress.CausesValidation = false;
			this._ipAddress.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this._ipAddress.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._ipAddress.Location = new System.Drawing.Point(104, 8);
			this._ipAddress.Name = "_ipAddress";
			this._ipAddress.Size = new System.Drawing.Size(160, 19);
			this._ipAddress.TabIndex = 1;
			// 
			// HostsConfigDialog
			// 
			this.AcceptButton = this._btnOK;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(360, 94);
			this.Controls.Add(this._ipAddress);
			this.Controls.Add(this._lblHostName);
			this.Controls.Add(this._lblIPAddress);
			this.Controls.Add(this._txtHostName);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOK);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HostsConfigDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Hostsエントリの追加";
			this.ResumeLayout(false);
		}
		#endregion

		/// <summary>
		/// Checks the IP field first, then the host name. On the first failure it shows a localized
		/// warning, focuses that control and returns false. A host name made only of spaces counts
		/// as empty.
		/// </summary>
		private bool IsValidControlValue()
		{
			if (this._ipAddress.Address == null) {
				CommanderUtil.Warning(this, "Message.HostsConfigDialog.PleaseEnterIPAddress");
				this._ipAddress.Focus();
				return false;
			}
			if (this._txtHostName.Text == null || this._txtHostName.Text.Trim().Length == 0)
			{
				CommanderUtil.Warning(this, "Message.HostsConfigDialog.PleaseEnterHostname");
				this._txtHostName.Focus();
				return false;
			}
			return true;
		}

		private void _btnOK_Click(object sender, System.EventArgs e)
		{		
			if (!IsValidControlValue()) { return; }			
			// Parsing the control's address text yields a separate IPAddress object to store.
			this._address = System.Net.IPAddress.Parse(this._ipAddress.Address.ToString());
			this._hostName = this._txtHostName.Text.Trim();
			// Set here because _btnOK has no DialogResult of its own; this makes ShowDialog return
			// OK.
			this.DialogResult = DialogResult.OK;
			this.Close();
		}
	}
}
