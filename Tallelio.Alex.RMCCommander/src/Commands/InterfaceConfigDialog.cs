/*
 * Edits one network interface's settings stored in an InterfaceInfo object. The two-argument
 * constructor stores the RMC and data object, OnLoad copies the data into the controls through
 * SetDataToField, and the three radio buttons decide whether the manual address group can be
 * edited. OK validates the fields, then writes the choices back into the same data object and
 * closes with DialogResult.OK. Cancel closes without changing the data. Both OnLoad and OK read
 * _rmc and _data, so the dialog must be built with the two-argument constructor.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using System.Net;

using Tallelio.Alex.Controls;
using Tallelio.Alex.Resources;

namespace Tallelio.Alex.RMCCommander.Commands
{
	///<summary>
	/// Interface設定ダイアログを提供するクラスです。
	///</summary>
	public class InterfaceConfigDialog : Form
	{
		private System.Windows.Forms.Label _lblBroadcastAddress;
		private System.Windows.Forms.Label _lblSubnetMask;
		private System.Windows.Forms.Label _lblIPAddress;
		private System.Windows.Forms.Label _lblEtherSpeed;
		private System.Windows.Forms.RadioButton _rbManual;
		private System.Windows.Forms.RadioButton _rbDHCP;
		private System.Windows.Forms.RadioButton _rbNoIPAddress;
		private System.Windows.Forms.GroupBox _grpOther;
		private System.Windows.Forms.GroupBox _grpManual;
		private System.Windows.Forms.Button _btnOk;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.ComboBox _cbEtherSpeed;
		/// <summary>
		/// IPAddressCtrl.Address is null while a field is empty, and IsValidControlValue relies on
		/// that to find blank fields.
		/// </summary>
		private IPAddressCtrl _ipBroadcastAddress;
		private IPAddressCtrl _ipSubnetMask;
		private IPAddressCtrl _ipAddress;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		//このダイアログをオープンするオブジェクト
		private Objects.RMC _rmc;

		//実際のデータ(ダイアログで、使われているデータとは異なります。)
		private NetworkConfigData.InterfaceInfo _data = null;
		
		///<summary>
		/// デフォルトコンストラクタです。
		///</summary>
		public InterfaceConfigDialog()
		{
			InitializeComponent();
			InitUI();
			// The default state is "no IP address", with blank address fields and Auto Negotiation
			// selected. SetDataToField later replaces all of this with the real data.
			_rbNoIPAddress.Checked = true;
			_ipAddress.Address = null;
			_ipSubnetMask.Address = null;
			_ipBroadcastAddress.Address = null;
			// The item order is a contract: indexes 0 to 4 map to AUTO, 10 half, 10 full, 100 half
			// and 100 full in both SetDataToField and _btnOk_Click, so reordering these items
			// breaks both mappings.
			_cbEtherSpeed.Items.AddRange(new object[]{"Auto Negotiation",
													  "10Mbps Half Duplex",
													  "10Mbps Full Duplex",
													  "100Mbps Half Duplex",
													  "100Mbps Full Duplex"});
			_cbEtherSpeed.SelectedIndex = 0;
			// The speed box stays disabled until SetDataToField enables it for models other than
			// MP200.
			_cbEtherSpeed.Enabled = false;
		}

		///<summary>
		/// rmcとdataオブジェクトを指定して初期化する場合に使用するコンストラクタです。
		///</summary>
		public InterfaceConfigDialog(Objects.RMC rmc , NetworkConfigData.InterfaceInfo data) : this()
		{
			_rmc  = rmc ;
			_data = data;
			
			//MP1200のPort1にはDHCP設定が効かないので
			if(_rmc.Model == Objects.RMCModel.MP1200 && _data.PortNumber == 1)
			{
				// Only the radio button is disabled. SetDataToField still checks it if the data
				// says DHCP is on, and that choice is kept on OK.
				_rbDHCP.Enabled = false;
				_rbDHCP.Text = CommanderEnv.Strings.GetString("Form.InterfaceConfigDialog.MP1200._rbDHCP");
			}
			else
			{
				_rbDHCP.Enabled = true;
				_rbDHCP.Text = CommanderEnv.Strings.GetString("Form.InterfaceConfigDialog.MP200._rbDHCP");				
			}
			
		}
		
		///<summary>
		/// UI初期化メソッド
		///</summary>
		private void InitUI()
		{
			InitFormLabels();
		}

		///<summary>
		/// 各コントロールの表示文字列を設定します。
		///</summary>
		private void InitFormLabels()
		{
			_lblBroadcastAddress.Text     = CommanderEnv.Strings.GetString("Form.InterfaceConfigDialog._lblBroadcastAddress");
			_lblSubnetMask.Text           = CommanderEnv.Strings.GetString("Form.InterfaceConfigDialog._lblSubnetMask");
			_lblIPAddress.Text            = CommanderEnv.Strings.GetString("Form.InterfaceConfigDialog._lblIPAddress");
			_lblEtherSpeed.Text           = CommanderEnv.Strings.GetString("Form.InterfaceConfigDialog._lblEtherSpeed");
			_rbManual.Text                = CommanderEnv.Strings.GetString("Form.InterfaceConfigDialog._rbManual");
			_rbNoIPAddress.Text           = CommanderEnv.Strings.GetString("Form.InterfaceConfigDialog._rbNoIPAddress");
			_grpOther.Text                = CommanderEnv.Strings.GetString("Form.InterfaceConfigDialog._grpOther");
			_btnOk.Text                   = CommanderEnv.Strings.GetString("Common.OK");
			_btnCancel.Text               = CommanderEnv.Strings.GetString("Common.Cancel");
		}

		///<summary>
		/// 使用されているリソースを解放します。
		///</summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		///<summary>
		///データオブジェクトに格納されている情報を画面に表示します。
		///</summary>
		private void SetDataToField()
		{
			// DHCP takes priority over a stored address. For example, IsDHCPEnabled true with an
			// address set still selects DHCP. A non-null address without DHCP selects manual, and
			// a null address selects none.
			if(_data.IsDHCPEnabled)
				_rbDHCP.Checked = true;
			else if(_data.Address != null)
				_rbManual.Checked = true;
			else
				_rbNoIPAddress.Checked = true;
			// The addresses are shown even when DHCP or none is selected. They stay visible in the
			// disabled group and come back if the user switches to manual.
			_ipAddress.Address = _data.Address;
			_ipSubnetMask.Address = _data.SubnetMask;
			_ipBroadcastAddress.Address = _data.BroadcastAddress;
			// Speed can be edited for every model except MP200, but _btnOk_Click stores it only
			// for MP1200.
			if(_rmc.Model != Objects.RMCModel.MP200){
				_cbEtherSpeed.Enabled = true;
				_lblEtherSpeed.Enabled = true;
				// A speed that matches no branch leaves the index at 0, which the constructor set.
				if(_data.Speed == NetworkConfigData.InterfaceInfo.InterfaceSpeed.AUTO){
					_cbEtherSpeed.SelectedIndex = 0;
				}
				else if(_data.Speed == NetworkConfigData.InterfaceInfo.InterfaceSpeed.S10_HALF_DUPLEX){
					_cbEtherSpeed.SelectedIndex = 1;
				}
				else if(_data.Speed == NetworkConfigData.InterfaceInfo.InterfaceSpeed.S10_FULL_DUPLEX){
					_cbEtherSpeed.SelectedIndex = 2;
				}
				else if(_data.Speed == NetworkConfigData.InterfaceInfo.InterfaceSpeed.S100_HALF_DUPLEX){
					_cbEtherSpeed.SelectedIndex = 3;
				}
				else if(_data.Speed == NetworkConfigData.InterfaceInfo.InterfaceSpeed.S100_FULL_DUPLEX){
					_cbEtherSpeed.SelectedIndex = 4;
				}
			} else {
				_cbEtherSpeed.Enabled = false;
				_lblEtherSpeed.Enabled = false;
			}
		}

		///<summary>
		/// デザイナ作成メソッドです。
		///</summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(InterfaceConfigDialog));
			this._cbEtherSpeed = new System.Windows.Forms.ComboBox();
			this._rbDHCP = new System.Windows.Forms.RadioButton();
			this._rbManual = new System.Windows.Forms.RadioButton();
			this._ipAddress = new Tallelio.Alex.Controls.IPAddressCtrl();
			this._ipSubnetMask = new Tallelio.Alex.Controls.IPAddressCtrl();
			this._ipBroadcastAddress = new Tallelio.Alex.Controls.IPAddressCtrl();
			this._lblIPAddress = new System.Windows.Forms.Label();
			this._lblSubnetMask = new System.Windows.Forms.Label();
			this._lblBroadcastAddress = new System.Windows.Forms.Label();
			this._lblEtherSpeed = new System.Windows.Forms.Label();
			this._btnOk = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._grpManual = new System.Windows.Forms.GroupBox();
			this._grpOther = new System.Windows.Forms.GroupBox();
			this._rbNoIPAddress = new System.Windows.Forms.RadioButton();
			this._grpManual.SuspendLayout();
			this._grpOther.SuspendLayout();
			this.SuspendLayout();
			// 
			// _cbEtherSpeed
			// 
			this._cbEtherSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbEtherSpeed.Location = new System.Drawing.Point(200, 16);
			this._cbEtherSpeed.Name = "_cbEtherSpeed";
			this._cbEtherSpeed.Size = new System.Drawing.Size(160, 20);
			this._cbEtherSpeed.TabIndex = 0;
			// 
			// _rbDHCP
			// 
			this._rbDHCP.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbDHCP.Location = new System.Drawing.Point(16, 29);
			this._rbDHCP.Name = "_rbDHCP";
			this._rbDHCP.Size = new System.Drawing.Size(320, 21);
			this._rbDHCP.TabIndex = 1;
			this._rbDHCP.Text = "DHCP で IP アドレスを自動取得する(&O)";
			this._rbDHCP.CheckedChanged += new System.EventHandler(this._rbDHCP_CheckedChanged);
			// 
			// _rbManual
			// 
			this._rbManual.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbManual.Location = new System.Drawing.Point(16, 53);
			this._rbManual.Name = "_rbManual";
			this._rbManual.Size = new System.Drawing.Size(180, 21);
			this._rbManual.TabIndex = 2;
			this._rbManual.Text = "次の IP アドレスを使う(&S)";
			this._rbManual.CheckedChanged += new System.EventHandler(this._rbManual_CheckedChanged);
			// 
			// _ipAddress
			// 
			this._ipAddress.Address = ((System.Net.IPAddress)(resources.GetObject("_ipAddress.Address")));
			this._ipAddress.CausesValidation = false;
			this._ipAddress.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
			this._ipAddress.Location = new System.Drawing.Point(200, 16);
			this._ipAddress.Name = "_ipAddress";
			this._ipAddress.Size = new System.Drawing.Size(160, 19);
			this._ipAddress.TabIndex = 0;
			// 
			// _ipSubnetMask
			// 
			this._ipSubnetMask.Address = ((System.Net.IPAddress)(resources.GetObject("_ipSubnetMask.Address")));
			this._ipSubnetMask.CausesValidation = false;
			this._ipSubnetMask.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
			this._ipSubnetMask.Location = new System.Drawing.Point(200, 40);
			this._ipSubnetMask.Name = "_ipSubnetMask";
			this._ipSubnetMask.Size = new System.Drawing.Size(160, 19);
			this._ipSubnetMask.TabIndex = 1;
			// 
			// _ipBroadcastAddress
			// 
			this._ipBroadcastAddress.Address = ((System.Net.IPAddress)(resources.GetObject("_ipBroadcastAddress.Address")));
			this._ipBroadcastAddress.CausesValidation = false;
			this._ipBroadcastAddress.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
			this._ipBroadcastAddress.Location = new System.Drawing.Point(200, 64);
			this._ipBroadcastAddress.Name = "_ipBroadcastAddress";
			this._ipBroadcastAddress.Size = new System.Drawing.Size(160, 19);
			this._ipBroadcastAddress.TabIndex = 2;
			// 
			// _lblIPAddress
			// 
			this._lblIPAddress.Location = new System.Drawing.Point(16, 20);
			this._lblIPAddress.Name = "_lblIPAddress";
			this._lblIPAddress.Size = new System.Drawing.Size(144, 16);
			this._lblIPAddress.TabIndex = 0;
			this._lblIPAddress.Text = "IP アドレス(&I):";
			// 
			// _lblSubnetMask
			// 
			this._lblSubnetMask.Location = new System.Drawing.Point(16, 44);
			this._lblSubnetMask.Name = "_lblSubnetMask";
			this._lblSubnetMask.Size = new System.Drawing.Size(144, 16);
			this._lblSubnetMask.TabIndex = 2;
			this._lblSubnetMask.Text = "サブネット マスク(&U):";
			// 
			// _lblBroadcastAddress
			// 
			this._lblBroadcastAddress.Location = new System.Drawing.Point(16, 67);
			this._lblBroadcastAddress.Name = "_lblBroadcastAddress";
			this._lblBroadcastAddress.Size = new System.Drawing.Size(144, 16);
			this._lblBroadcastAddress.TabIndex = 3;
			this._lblBroadcastAddress.Text = "ブロードキャスト アドレス(&B):";
			// 
			// _lblEtherSpeed
			// 
			this._lblEtherSpeed.Location = new System.Drawing.Point(16, 20);
			this._lblEtherSpeed.Name = "_lblEtherSpeed";
			this._lblEtherSpeed.Size = new System.Drawing.Size(168, 16);
			this._lblEtherSpeed.TabIndex = 0;
			this._lblEtherSpeed.Text = "通信スピード(&T) (MP1200のみ):";
			// 
			// _btnOk
			// 
			this._btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnOk.Location = new System.Drawing.Point(216, 216);
			this._btnOk.Name = "_btnOk";
			this._btnOk.TabIndex = 3;
			this._btnOk.Text = "OK";
			this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnCancel.Location = new System.Drawing.Point(304, 216);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.TabIndex = 4;
			this._btnCancel.Text = "キャンセル";
			// 
			// _grpManual
			// 
			this._grpManual.Controls.Add(this._ipAddress);
			this._grpManual.Controls.Add(this._ipSubnetMask);
			this._grpManual.Controls.Add(this._lblSubnetMask);
			this._grpManual.Controls.Add(this._lblIPAddress);
			this._grpManual.Controls.Add(this._ipBroadcastAddress);
			this._grpManual.Controls.Add(this._lblBroadcastAddress);
			this._grpManual.Enabled = false;
			this._grpManual.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpManual.Location = new System.Drawing.Point(8, 56);
			this._grpManual.Name = "_grpManual";
			this._grpManual.Size = new System.Drawing.Size(376, 96);
			this._grpManual.TabIndex = 2;
			this._grpManual.TabStop = false;
			// 
			// _grpOther
			// 
			this._grpOther.Controls.Add(this._cbEtherSpeed);
			this._grpOther.Controls.Add(this._lblEtherSpeed);
			this._grpOther.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpOther.Location = new System.Drawing.Point(8, 160);
			this._grpOther.Name = "_grpOther";
			this._grpOther.Size = new System.Drawing.Size(376, 48);
			this._grpOther.TabIndex = 3;
			this._grpOther.TabStop = false;
			this._grpOther.Text = "詳細設定";
			// 
			// _rbNoIPAddress
			// 
			this._rbNoIPAddress.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbNoIPAddress.Location = new System.Drawing.Point(16, 5);
			this._rbNoIPAddress.Name = "_rbNoIPAddress";
			this._rbNoIPAddress.Size = new System.Drawing.Size(320, 21);
			this._rbNoIPAddress.TabIndex = 0;
			this._rbNoIPAddress.Text = "IP アドレスを設定しない(&N)";
			this._rbNoIPAddress.CheckedChanged += new System.EventHandler(this._rbNoIPAddress_CheckedChanged);
			// 
			// InterfaceConfigDialog
			// 
			this.AcceptButton = this._btnOk;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(394, 248);
			this.Controls.Add(this._rbNoIPAddress);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.Controls.Add(this._grpOther);
			this.Controls.Add(this._rbManual);
			this.Controls.Add(this._rbDHCP);
			this.Controls.Add(this._grpManual);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "InterfaceConfigDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "のプロパティ";
			this._grpManual.ResumeLayout(false);
			this._grpOther.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			
			//タイトル部分設定
			Text = CommanderEnv.Strings.GetString("Form.InterfaceConfigDialog.Text" ,new object[]{_data.PortNumber.ToString()} );
			
			// This runs at load rather than in the constructor, so _data and _rmc must already be
			// assigned before the form is shown.
			SetDataToField();
		}

		/// <summary>
		/// All three radio handlers share one rule: the manual group is enabled only while
		/// _rbManual is checked. A change from any button ends in the same consistent state.
		/// </summary>
		private void _rbNoIPAddress_CheckedChanged(object sender, System.EventArgs e)
		{
			if(_rbManual.Checked){
				_grpManual.Enabled = true;
			}
			else{
				_grpManual.Enabled = false;
			}
		}

		private void _rbManual_CheckedChanged(object sender, System.EventArgs e)
		{
			if(_rbManual.Checked){
				_grpManual.Enabled = true;
			}
			else{
				_grpManual.Enabled = false;
			}
		}

		private void _rbDHCP_CheckedChanged(object sender, System.EventArgs e)
		{
			if(_rbManual.Checked){
				_grpManual.Enabled = true;
			}
			else{
				_grpManual.Enabled = false;
			}
		}

		///<summary>
		/// 画面が正しく設定されている場合にはtrueを返します。
		/// 画面が不正な場合にはフォーカスを修正する位置にあたえ、falseを返します。
		///</summary>
		private bool IsValidControlValue()
		{
			// Only manual mode is validated. The fields are checked in order, and the method stops
			// at the first empty one, warns, and moves focus there.
			if(_rbManual.Checked){
				if(_ipAddress.Address == null){
					CommanderUtil.Warning(this , "Message.InterfaceConfigDialog.PleaseEnterIPAddress");
					_ipAddress.Focus();
					return false;
				}
				if(_ipSubnetMask.Address == null) {
					CommanderUtil.Warning(this , "Message.InterfaceConfigDialog.PleaseEnterSubnetMask");
					_ipSubnetMask.Focus();
					return false;
				}
				if(_ipBroadcastAddress.Address == null) {
					CommanderUtil.Warning(this , "Message.InterfaceConfigDialog.PleaseEnterBroadcastAddress");
					_ipBroadcastAddress.Focus();
					return false;
				}
			}
			return true;
		}

		private void _btnOk_Click(object sender, System.EventArgs e)
		{
			//画面が正しく設定されていないの場合にはメッセージボックスを表示
			if(!IsValidControlValue()){
				return;
			}
			//画面でDHCPが設定されている場合
			if(_rbDHCP.Checked) {
				// When DHCP is chosen, the stored Address, SubnetMask and BroadcastAddress are
				// left as they were.
				_data.IsDHCPEnabled = true;
			} else {//画面でDHCPが有効になっていない場合
				_data.IsDHCPEnabled = false;
				//画面で手動IPが設定されているの場合
				if(_rbManual.Checked){
					_data.Address = _ipAddress.Address;
					_data.SubnetMask = _ipSubnetMask.Address;
					_data.BroadcastAddress = _ipBroadcastAddress.Address;
				} else {//画面でIPアドレスが設定されていないの場合
					// Choosing "no IP address" clears all three addresses, so a reload selects the
					// none option again.
					_data.Address = null;
					_data.SubnetMask = null;
					_data.BroadcastAddress = null;
				}
			}
			// Speed is written only for MP1200, and any other model keeps its previous Speed
			// value.
			if(_rmc.Model == Objects.RMCModel.MP1200){
				if(_cbEtherSpeed.SelectedIndex == 0){
					_data.Speed = NetworkConfigData.InterfaceInfo.InterfaceSpeed.AUTO;
				}
				else if(_cbEtherSpeed.SelectedIndex == 1){
					_data.Speed = NetworkConfigData.InterfaceInfo.InterfaceSpeed.S10_HALF_DUPLEX;
				}
				else if(_cbEtherSpeed.SelectedIndex == 2){
					_data.Speed = NetworkConfigData.InterfaceInfo.InterfaceSpeed.S10_FULL_DUPLEX;
				}
				else if(_cbEtherSpeed.SelectedIndex == 3){
					_data.Speed = NetworkConfigData.InterfaceInfo.InterfaceSpeed.S100_HALF_DUPLEX;
				}
				else if(_cbEtherSpeed.SelectedIndex == 4){
					_data.Speed = NetworkConfigData.InterfaceInfo.InterfaceSpeed.S100_FULL_DUPLEX;
				}
			}
			// _data is changed only on this path, and the Cancel button closes through
			// DialogResult.Cancel without touching it.
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
