/*
 * Shows and edits the network settings of one RMC in a tabbed dialog. The internal constructor
 * records the RMC. The ShowDialog overload then sizes a NetworkConfigData by the model's Ethernet
 * port count, runs NetworkConfigGetTask to fill it, keeps a clone of the fetched values and copies
 * them into the controls. Interface and hosts edits go straight into that shared data object
 * through sub-dialogs; the other fields are written back only when OK passes validation. OK hands
 * the edited data and the fetched clone to NetworkConfigSetTask, and the dialog closes when that
 * task succeeds.
 */
using System;
using System.Drawing;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Net;
using System.Resources;

using Tallelio.Alex.Controls;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Resources;
using Tallelio.Guevara;

namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// ネットワーク要件
	/// </summary>
	public class NetworkConfigDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.TextBox _txtInterfaceInfo;
		private System.Windows.Forms.Label _lblPrimaryDNS;
		private System.Windows.Forms.Label _lblSecondaryDNS;
		private IPAddressCtrl _ipPrimaryDNS;
		private IPAddressCtrl _ipSecondaryDNS;
		/// <summary>
		/// The designer adds the advanced page here, but InitUI removes it, so six pages show at
		/// run time.
		/// </summary>
		private System.Windows.Forms.TabControl _tab;
		private System.Windows.Forms.GroupBox _grpIFStatus;
		private System.Windows.Forms.Button _btnUpdateStatus;
		private System.Windows.Forms.Label _lblInterfaceInfo;
		private System.Windows.Forms.Button _btnInterfaceProperty;
		private System.Windows.Forms.ListView _lvInterface;
		private System.Windows.Forms.Label _lblDNSInfo;
		private System.Windows.Forms.Label _lblTrapInfo;
		private System.Windows.Forms.Label _lblSNMPInfo;
		private System.Windows.Forms.CheckBox _chkTrapEnabled;
		private System.Windows.Forms.Label _lblTrapHost;
		private System.Windows.Forms.TextBox _txtTrapHost;
		private System.Windows.Forms.Label _lblTrapCommunity;
		private System.Windows.Forms.TextBox _txtTrapCommunity;
		private System.Windows.Forms.CheckBox _chkSNMPEnabled;
		private System.Windows.Forms.Label _lblCommunity;
		private System.Windows.Forms.TextBox _txtCommunity;
		private System.Windows.Forms.Label _lblAdvancedInfo;
		private System.Windows.Forms.GroupBox _grpSSH;
		private System.Windows.Forms.GroupBox _grpAuthType;
		private System.Windows.Forms.CheckBox _chkAuthPublicKey;
		private System.Windows.Forms.CheckBox _chkAuthPassword;
		private System.Windows.Forms.GroupBox _grpProtocol;
		private System.Windows.Forms.CheckBox _chkSSHv2;
		private System.Windows.Forms.CheckBox _chkSSHv1;
		private System.Windows.Forms.Button _btnOk;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Label _lblDomainName;
		private System.Windows.Forms.TextBox _txtDomainName;
		/// <summary>
		/// This field can be edited only while eth0 is static; ShowDialog and the interface
		/// property handler enable or disable it together with its label.
		/// </summary>
		private IPAddressCtrl _ipDefaultGateway;
		private System.Windows.Forms.Label _lblDefaultGateway;
		private System.Windows.Forms.Label _lblRoutingInfo;
		private System.Windows.Forms.GroupBox _grpSNMPTrap;
		private System.Windows.Forms.GroupBox _grpSNMP;
		private System.Windows.Forms.ColumnHeader _chInterface;
		private System.Windows.Forms.ColumnHeader _chIPAddress;
		private System.Windows.Forms.ColumnHeader _chSubnetMask;
		private System.Windows.Forms.ColumnHeader _chBroadcastAddress;
		private System.Windows.Forms.ColumnHeader _chDHCP;
		/// <summary>
		/// Exactly one of these two buttons names the port whose status text the update button
		/// fetches; _statusTargetPortNumber mirrors whichever one is checked.
		/// </summary>
		private System.Windows.Forms.RadioButton _rbPortEth0;
		private System.Windows.Forms.RadioButton _rbPortEth1;
		private System.Windows.Forms.Label _lblTargetPort;
		private System.Windows.Forms.CheckBox _chkUseNTP;
		/// <summary>
		/// Only the combo box Text is used: the server name is read from it and written to it, with
		/// no list items.
		/// </summary>
		private System.Windows.Forms.ComboBox _cbNTPServer;
		private System.Windows.Forms.Label _lblNTPServer;
		private System.Windows.Forms.Label _lblNTPInfo;
		private System.Windows.Forms.GroupBox _grpNTP;
		private System.Windows.Forms.Label _lblHostsInfo;
		private System.Windows.Forms.ListView _lvHosts;
		private System.Windows.Forms.ColumnHeader _chHostsIP;
		private System.Windows.Forms.ColumnHeader _chHostsName;
		private System.Windows.Forms.Button _btnHostsAdd;
		private System.Windows.Forms.Button _btnHostsRemove;
		private System.Windows.Forms.Button _btnHostsEdit;
		private System.Windows.Forms.TabPage _tpInterface;
		private System.Windows.Forms.TabPage _tpRouting;
		private System.Windows.Forms.TabPage _tpDNS;
		private System.Windows.Forms.TabPage _tpHosts;
		private System.Windows.Forms.TabPage _tpSNMP;
		private System.Windows.Forms.TabPage _tpNTP;
		private System.Windows.Forms.TabPage _tpAdvanced;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		/// <summary>
		/// The working copy that the fields and sub-dialogs edit; it is null until ShowDialog
		/// creates it, and the handlers that use it only run once the form is shown after that.
		/// </summary>
		private NetworkConfigData _data=null;
		/// <summary>
		/// A clone of _data taken as fetched; nothing here edits it, and it is passed to
		/// NetworkConfigSetTask next to the edited copy.
		/// </summary>
		private NetworkConfigData _loadedData=null;
		/// <summary>
		/// The target RMC, set only by the internal constructor; its model, its name and every task
		/// read it.
		/// </summary>
		private RMC _rmc=null;
		/// <summary>
		/// The port index, 0 or 1, whose status the update button fetches; the same number indexes
		/// _data.Interfaces when the new text is stored.
		/// </summary>
		private int _statusTargetPortNumber;

		#region コンストラクタ

		/// <summary>
		/// The only constructor that sets _rmc; ShowDialog reads _rmc.Model first, so this is the
		/// constructor that prepares the dialog for showing.
		/// </summary>
		internal NetworkConfigDialog(RMC rmc) : this(){
			_rmc = rmc;
			_statusTargetPortNumber = 0;
			// This matches the port number 0 set above, so the status target and the checked
			// button agree from the start.
			_rbPortEth0.Checked = true;
			// Any model not listed here keeps the designer setting, which leaves eth1 disabled, so
			// only MP1200 can pick eth1 for the status view.
			if(_rmc.Model == RMCModel.MP200){
				_rbPortEth1.Enabled = false;	// ETH1はBypass専用。設定画面は使えない。
			} else if(_rmc.Model == RMCModel.MP1200){
				_rbPortEth1.Enabled = true;
			} else if(_rmc.Model == RMCModel.Unknown){
				_rbPortEth1.Enabled = false;   // 無い方が自然
			}
		}

		/// <summary>
		/// Builds the controls and then replaces the designer texts with strings from the string
		/// table; it leaves _rmc null.
		/// </summary>
		public NetworkConfigDialog()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			// InitUI touches the controls, so it has to run after InitializeComponent has created
			// them.
			InitUI();

		}

		#endregion

		#region UI関係

		private void InitUI(){
			// ラベルを初期化
			InitFormLabels();

			// 各タブで、背景をTabPaneと合わせます。
			_tpInterface.BackColor = ThemeUtil.TabPaneBackColor;
			_tpDNS.BackColor = ThemeUtil.TabPaneBackColor;
			_tpRouting.BackColor = ThemeUtil.TabPaneBackColor;
			_tpHosts.BackColor = ThemeUtil.TabPaneBackColor;
			_tpNTP.BackColor = ThemeUtil.TabPaneBackColor;
			_tpSNMP.BackColor = ThemeUtil.TabPaneBackColor;
			// The advanced page is coloured and then detached. Removing it from TabPages does not
			// destroy its controls, so the SSH check boxes on it are still filled from _data and
			// read back on OK, which passes the fetched SSH values through unchanged.
			_tpAdvanced.BackColor = ThemeUtil.TabPaneBackColor;

			// 高度な設定タブを削除
			_tab.TabPages.Remove(_tpAdvanced);

			// 最初に強調するタブ
			_tab.SelectedTab = _tpInterface;
		}

		/// <summary>
		/// Each control text is looked up by a key made of "Form.NetworkConfigDialog." plus the
		/// control's field name; only OK and Cancel use shared "Common." keys. The title set here
		/// is the initial one, and ShowDialog replaces it with a title carrying the RMC name once
		/// the fetch succeeds.
		/// </summary>
		private void InitFormLabels(){
			// このダイアログのタイトル初期
			this.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog.Text.Initial");

			// primal DNS ラベル
			_lblPrimaryDNS.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblPrimaryDNS");

			// secondary DNSラベル
			_lblSecondaryDNS.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblSecondaryDNS");

			// インタフェース情報ラベル
			_lblInterfaceInfo.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblInterfaceInfo");

			// DNS情報ラベル
			_lblDNSInfo.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblDNSInfo");

			// Trap情報ラベル
			_lblTrapInfo.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblTrapInfo");

			// SNMP情報ラベル
			_lblSNMPInfo.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblSNMPInfo");

			// 対象ポートラベル
			_lblTargetPort.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblTargetPort");

			// NTP情報ラベル
			_lblNTPInfo.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblNTPInfo");

			// Hosts情報ラベル
			_lblHostsInfo.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblHostsInfo");

			// SNMPトラップ送信チェックボックス
			_chkTrapEnabled.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._chkTrapEnabled");

			// SNMPトラップ送信ホストラベル
			_lblTrapHost.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblTrapHost");

			// SNMPトラップ送信コミュニィティ名ラベル
			_lblTrapCommunity.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblTrapCommunity");

			// SNMP機能有効チェックボックス
			_chkSNMPEnabled.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._chkSNMPEnabled");

			// コミュニィティ名ラベル
			_lblCommunity.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblCommunity");

			// 公開鍵認証チェックボックス
			_chkAuthPublicKey.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._chkAuthPublicKey");

			// パスワード認証チェックボックス
			_chkAuthPassword.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._chkAuthPassword");

			// SSHバージョン2サポートチェックボックス
			_chkSSHv2.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._chkSSHv2");

			// SSHバージョン1サポートチェックボックス
			_chkSSHv1.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._chkSSHv1");

			// 時刻同期をとるチェック項目
			_chkUseNTP.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._chkUseNTP");

			// NTPサーバラベル
			_lblNTPServer.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblNTPServer");

			// 高度な設定情報ラベル
			_lblAdvancedInfo.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblAdvancedInfo");

			// ドメイン名ラベル
			_lblDomainName.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblDomainName");

			// デフォルトゲートウェイラベル
			_lblDefaultGateway.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblDefaultGateway");

			// デフォルトゲートウェイ情報ラベル
			_lblRoutingInfo.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._lblRoutingInfo");

			// インタフェース状態グループ
			_grpIFStatus.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._grpIFStatus");

			// SSHグループ
			_grpSSH.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._grpSSH");

			// 認証方式グループ
			_grpAuthType.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._grpAuthType");

			// プロトコルグループ
			_grpProtocol.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._grpProtocol");

			// インタフェースリストビュー I/Fヘッダ
			_chInterface.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._chInterface");

			// インタフェースリストビュー IP Addressヘッダ
			_chIPAddress.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._chIPAddress");

			// インタフェースリストビュー SubneMaskヘッダ
			_chSubnetMask.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._chSubnetMask");

			// インタフェースリストビュー Broadcastヘッダ
			_chBroadcastAddress.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._chBroadcastAddress");

			// インタフェースリストビュー DHCPヘッダ
			_chDHCP.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._chDHCP");

			// Hostsリストビュー IPアドレスヘッダ
			_chHostsIP.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._chHostsIP");

			// Hostsリストビュー ホスト名ヘッダ
			_chHostsName.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._chHostsName");

			// eth0ラジオボタン
			_rbPortEth0.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._rbPortEth0");

			// eth1ラジオボタン
			_rbPortEth1.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._rbPortEth1");

			// インタフェース情報更新ボタン
			_btnUpdateStatus.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._btnUpdateStatus");

			// インタフェースプロパティボタン
			_btnInterfaceProperty.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._btnInterfaceProperty");

			// Hostsエントリ追加ボタン
			_btnHostsAdd.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._btnHostsAdd");

			// Hostsエントリ削除ボタン
			_btnHostsRemove.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._btnHostsRemove");

			// Hostsエントリ編集ボタン
			_btnHostsEdit.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._btnHostsEdit");

			// インタフェースタブ
			_tpInterface.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._tpInterface");

			// ルーティングタブ
			_tpRouting.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._tpRouting");

			// DNSタブ
			_tpDNS.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._tpDNS");

			// Hostsタブ
			_tpHosts.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._tpHosts");

			// SNMPタブ
			_tpSNMP.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._tpSNMP");

			// NTPタブ
			_tpNTP.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._tpNTP");

			// 高度な設定タブ
			_tpAdvanced.Text = CommanderEnv.Strings.GetString("Form.NetworkConfigDialog._tpAdvanced");

			// OKボタン
			_btnOk.Text = CommanderEnv.Strings.GetString("Common.OK");

			// キャンセルボタン
			_btnCancel.Text = CommanderEnv.Strings.GetString("Common.Cancel");
		}
		/// <summary>
		/// One row of the interface list. SetValue writes an InterfaceInfo into the five cells, and
		/// GetValue parses the cells back into a new InterfaceInfo; both use "-" for a missing
		/// address.
		/// </summary>
		private class InterfaceListViewItem : ListViewItem{
			public InterfaceListViewItem() : base(){
				// ListViewItem already holds one subitem for its own text, so these four make five
				// columns (0 to 4), matching the interface, address, mask, broadcast and DHCP
				// headers.
				this.SubItems.AddRange(new string[]{"","","",""});
			}
			public InterfaceListViewItem(NetworkConfigData.InterfaceInfo info) : this(){
				SetValue(info);
			}
			public void SetValue(NetworkConfigData.InterfaceInfo info){
				// Port 1 gives "eth1", which is the text the parse in GetValue expects.
				this.SubItems[0].Text = "eth" + info.PortNumber.ToString();
				this.SubItems[1].Text = info.Address == null ? "-" : info.Address.ToString();
				this.SubItems[2].Text = info.SubnetMask == null ? "-" : info.SubnetMask.ToString();
				this.SubItems[3].Text = info.BroadcastAddress == null ? "-" : info.BroadcastAddress.ToString();
				this.SubItems[4].Text = info.IsDHCPEnabled? "Yes" : "No";
			}
			/// <summary>
			/// The result is a new object built from the cell text, not the one held in _data; the
			/// property button uses it only for its port number.
			/// </summary>
			public NetworkConfigData.InterfaceInfo GetValue(){
				// Reads one digit after "eth", so "eth1" gives 1; this only round-trips for port
				// numbers 0 to 9.
				int PortNo = int.Parse(this.SubItems[0].Text.Substring(3, 1));
				NetworkConfigData.InterfaceInfo info = new NetworkConfigData.InterfaceInfo(PortNo);
				// Any text other than "-" must be a valid address, because IPAddress.Parse throws
				// on anything else; "-" becomes null.
				info.Address = this.SubItems[1].Text == "-" ? null : IPAddress.Parse(this.SubItems[1].Text);
				info.SubnetMask = this.SubItems[2].Text == "-" ? null : IPAddress.Parse(this.SubItems[2].Text);
				info.BroadcastAddress = this.SubItems[3].Text == "-" ? null : IPAddress.Parse(this.SubItems[3].Text);
				// Compared case-insensitively, so only "Yes" or "yes" from SetValue reads back as
				// true.
				info.IsDHCPEnabled = this.SubItems[4].Text.ToLower() == "yes" ? true : false;
				return info;
			}
		}
		/// <summary>
		/// One row of the hosts list: cell 0 holds the address or "-", cell 1 holds the host name,
		/// and Tag holds the HostsInfo itself.
		/// </summary>
		private class HostsListViewItem : ListViewItem{
			public HostsListViewItem():base(){
				// Only subitems 0 and 1 are used; the list view has just two columns.
				this.SubItems.AddRange(new string[]{"","","",""});
			}
			public HostsListViewItem(NetworkConfigData.HostsInfo info) : this(){
				SetValue(info);
			}
			public void SetValue(NetworkConfigData.HostsInfo info){
				this.SubItems[0].Text = info.Address == null ? "-" : info.Address.ToString();
				this.SubItems[1].Text = info.HostName;
				// The Tag is the same HostsInfo object that _data holds, so editing it changes
				// _data directly and removing by it matches the entry in _data.
				this.Tag = info;
			}
			/// <summary>
			/// Builds a fresh HostsInfo with a trimmed name; the add, edit and remove handlers use
			/// the Tag object instead of this.
			/// </summary>
			public NetworkConfigData.HostsInfo GetValue(){
				NetworkConfigData.HostsInfo info = new NetworkConfigData.HostsInfo();
				info.Address = this.SubItems[0].Text == "-" ? null : IPAddress.Parse(this.SubItems[0].Text);
				info.HostName = this.SubItems[1].Text.Trim();
				return info;
			}
		}

		#endregion

		/// <summary>
		/// This hides Form.ShowDialog(IWin32Window). A call through a Form reference skips the
		/// fetch and shows empty fields.
		/// </summary>
		public DialogResult ShowDialog(System.Windows.Forms.IWin32Window parent){
			// This count decides how many InterfaceInfo entries _data holds, and so how many rows
			// the interface list shows.
			int PortCount = AlexUtil.GetRMCEtherPortCount(_rmc.Model);
			// A model with no known Ethernet ports gets a warning and no dialog, because _data is
			// sized by this count.
			if(PortCount <1){
				CommanderUtil.Warning(AlEnv.Frame,"Message.NetworkConfigDialog.UnknownRMCModel");
				return DialogResult.Cancel;
			}

			//インタフェース数に合わせてData作成。
			_data = new NetworkConfigData(PortCount);

			//情報取得スクリプト(ダイアログを起動する)
			NetworkConfigGetTask task = new NetworkConfigGetTask(_data, _rmc);
			try{
				// The fetch runs in its own modal task window. Any result other than OK leaves
				// _data unusable, so the method ends here without showing this form.
				if(task.ShowDialog(AlEnv.Frame) != DialogResult.OK){
					// Only an aborted or failed task gets a message; any other non-OK status
					// cancels without one.
					if(task.Status == SyncScriptTaskWindow.TaskStatus.Aborted){
						CommanderUtil.Warning(AlEnv.Frame,"Message.Common.ObtainingDataCancelled");
					}else if(task.Status == SyncScriptTaskWindow.TaskStatus.Error){
						CommanderUtil.Warning(AlEnv.Frame,"Message.Common.ErrorOccurredWhileObtainingData");
					}
					return DialogResult.Cancel;
				}
				// The title now carries the RMC name, replacing the initial text set by
				// InitFormLabels.
				this.Text = CommanderEnv.Strings.GetString(
							"Form.NetworkConfigDialog.Text", 
							new object[]{_rmc.Name});
				// The clone is taken before SetDataToField and before any edit, so it keeps the
				// values as fetched. The set task receives both copies.
				_loadedData = (NetworkConfigData)_data.Clone();   // いま editするクラスがGeterの出力に等しいことは必要
				// SetDataToField appends rows to both list views, so it is meant to run once per
				// dialog, right after the fetch.
				SetDataToField();

				// デフォルトゲートウェイ欄を初期化
				if(_data.Interfaces[0].IsDHCPEnabled){
					// The gateway can be edited only while eth0 is static; the interface dialog
					// handler applies the same rule after a change.
					_ipDefaultGateway.Enabled = false;
					_lblDefaultGateway.Enabled = false;
				}else{
					_ipDefaultGateway.Enabled = true;
					_lblDefaultGateway.Enabled = true;
				}
			}catch(Exception){
				// This catch also covers SetDataToField, so a failure while filling the fields
				// cancels the dialog as well.
				CommanderUtil.Warning(AlEnv.Frame,"Message.Common.FailedToObtainingData");
				return DialogResult.Cancel;
			}
			// The base overload is reached only after a successful fetch. Its result is OK only
			// when the set task started by _btnOk_Click returned OK.
			return base.ShowDialog(parent);
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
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


		#region Windows フォーム デザイナ生成のコード
		/// <summary>
		/// フォームに表示するデータを_dataからフィールドにセットします。
		/// </summary>
		private void SetDataToField(){
			// インタフェース状態 (-> ETH0)
			_txtInterfaceInfo.Text = _data.Interfaces[0].Status;

			// ドメイン名
			_txtDomainName.Text = _data.DomainName;

			// ネームサーバ情報
			_ipPrimaryDNS.Address = _data.PrimaryDNS;
			// IsValidControlValue and _btnOk_Click treat a null Address as an empty field, and
			// nulls from _data are passed in as they are.
			_ipSecondaryDNS.Address = _data.SecondaryDNS;

			// デフォルトゲートウェイ
			_ipDefaultGateway.Address = _data.DefaultGateway;

			// NTP情報
			_chkUseNTP.Checked = _data.IsNTPEnabled;
			// The server field is filled only when NTP is on. Otherwise it stays empty, and its
			// group stays disabled as set in the designer.
			if(_data.IsNTPEnabled){
				_cbNTPServer.Text = _data.NTPServer;
			}

			// SNMP状態
			_chkSNMPEnabled.Checked = _data.IsSNMPEnabled;
			// Setting Checked to true raises CheckedChanged, which enables _grpSNMP. The handlers
			// are already wired in InitializeComponent, so this works while the fields are filled.
			// The NTP and trap boxes enable their groups the same way.
			if(_data.IsSNMPEnabled){
				_txtCommunity.Text = _data.SNMPCommunity;
			}

			// SNMP Trap Receiver状態
			_chkTrapEnabled.Checked = _data.IsSNMPTrapEnabled;
			if(_data.IsSNMPTrapEnabled){
				// Host and community are filled together, and only when the fetched data has traps
				// enabled; otherwise both boxes stay empty.
				_txtTrapHost.Text = _data.SNMPTrapReceiverHost;
				_txtTrapCommunity.Text = _data.SNMPTrapCommunity;
			}

			// SSH状態
			_chkSSHv1.Checked = _data.IsSSH1Enabled;
			// These four boxes sit on the removed advanced page, so the user cannot change them,
			// and OK writes the fetched values back.
			_chkSSHv2.Checked = _data.IsSSH2Enabled;
			_chkAuthPassword.Checked = _data.IsSSHPasswordAuthEnabled;
			_chkAuthPublicKey.Checked = _data.IsSSHPublicKeyAuthEnabled;

			// インタフェース
			for(int i=0; i<_data.Interfaces.Length; i++){
				// Rows are added in array order, so row i shows Interfaces[i].
				_lvInterface.Items.Add(new InterfaceListViewItem(_data.Interfaces[i]));
			}

			// Hosts エントリ
			foreach(NetworkConfigData.HostsInfo HostsInfo in _data.Hosts){
				// Each row's Tag is the HostsInfo from _data.Hosts itself, and the edit and remove
				// handlers rely on that.
				_lvHosts.Items.Add(new HostsListViewItem(HostsInfo));
			}
		}

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NetworkConfigDialog));
			this._lblPrimaryDNS = new System.Windows.Forms.Label();
			this._lblSecondaryDNS = new System.Windows.Forms.Label();
			this._tab = new System.Windows.Forms.TabControl();
			this._tpInterface = new System.Windows.Forms.TabPage();
			this._grpIFStatus = new System.Windows.Forms.GroupBox();
			this._lblTargetPort = new System.Windows.Forms.Label();
			this._rbPortEth1 = new System.Windows.Forms.RadioButton();
			this._rbPortEth0 = new System.Windows.Forms.RadioButton();
			this._txtInterfaceInfo = new System.Windows.Forms.TextBox();
			this._btnUpdateStatus = new System.Windows.Forms.Button();
			this._lblInterfaceInfo = new System.Windows.Forms.Label();
			this._btnInterfaceProperty = new System.Windows.Forms.Button();
			this._lvInterface = new System.Windows.Forms.ListView();
			this._chInterface = new System.Windows.Forms.ColumnHeader();
			this._chIPAddress = new System.Windows.Forms.ColumnHeader();
			this._chSubnetMask = new System.Windows.Forms.ColumnHeader();
			this._chBroadcastAddress = new System.Windows.Forms.ColumnHeader();
			this._chDHCP = new System.Windows.Forms.ColumnHeader();
			this._tpDNS = new System.Windows.Forms.TabPage();
			this._ipPrimaryDNS = new Tallelio.Alex.Controls.IPAddressCtrl();
			this._ipSecondaryDNS = new Tallelio.Alex.Controls.IPAddressCtrl();
			this._lblDomainName = new System.Windows.Forms.Label();
			this._txtDomainName = new System.Windows.Forms.TextBox();
			this._lblDNSInfo = new System.Windows.Forms.Label();
			this._tpRouting = new System.Windows.Forms.TabPage();
			this._ipDefaultGateway = new Tallelio.Alex.Controls.IPAddressCtrl();
			this._lblDefaultGateway = new System.Windows.Forms.Label();
			this._lblRoutingInfo = new System.Windows.Forms.Label();
			this._tpHosts = new System.Windows.Forms.TabPage();
			this._btnHostsEdit = new System.Windows.Forms.Button();
			this._btnHostsRemove = new System.Windows.Forms.Button();
			this._btnHostsAdd = new System.Windows.Forms.Button();
			this._lvHosts = new System.Windows.Forms.ListView();
			this._chHostsIP = new System.Windows.Forms.ColumnHeader();
			this._chHostsName = new System.Windows.Forms.ColumnHeader();
			this._lblHostsInfo = new System.Windows.Forms.Label();
			this._tpNTP = new System.Windows.Forms.TabPage();
			this._chkUseNTP = new System.Windows.Forms.CheckBox();
			this._grpNTP = new System.Windows.Forms.GroupBox();
			this._cbNTPServer = new System.Windows.Forms.ComboBox();
			this._lblNTPServer = new System.Windows.Forms.Label();
			this._lblNTPInfo = new System.Windows.Forms.Label();
			this._tpSNMP = new System.Windows.Forms.TabPage();
			this._lblTrapInfo = new System.Windows.Forms.Label();
			this._lblSNMPInfo = new System.Windows.Forms.Label();
			this._chkTrapEnabled = new System.Windows.Forms.CheckBox();
			this._grpSNMPTrap = new System.Windows.Forms.GroupBox();
			this._lblTrapHost = new System.Windows.Forms.Label();
			this._txtTrapHost = new System.Windows.Forms.TextBox();
			this._lblTrapCommunity = new System.Windows.Forms.Label();
			this._txtTrapCommunity = new System.Windows.Forms.TextBox();
			this._chkSNMPEnabled = new System.Windows.Forms.CheckBox();
			this._grpSNMP = new System.Windows.Forms.GroupBox();
			this._lblCommunity = new System.Windows.Forms.Label();
			this._txtCommunity = new System.Windows.Forms.TextBox();
			this._tpAdvanced = new System.Windows.Forms.TabPage();
			this._lblAdvancedInfo = new System.Windows.Forms.Label();
			this._grpSSH = new System.Windows.Forms.GroupBox();
			this._grpAuthType = new System.Windows.Forms.GroupBox();
			this._chkAuthPublicKey = new System.Windows.Forms.CheckBox();
			this._chkAuthPassword = new System.Windows.Forms.CheckBox();
			this._grpProtocol = new System.Windows.Forms.GroupBox();
			this._chkSSHv2 = new System.Windows.Forms.CheckBox();
			this._chkSSHv1 = new System.Windows.Forms.CheckBox();
			this._btnOk = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._tab.SuspendLayout();
			this._tpInterface.SuspendLayout();
			this._grpIFStatus.SuspendLayout();
			this._tpDNS.SuspendLayout();
			this._tpRouting.SuspendLayout();
			this._tpHosts.SuspendLayout();
			this._tpNTP.SuspendLayout();
			this._grpNTP.SuspendLayout();
			this._tpSNMP.SuspendLayout();
			this._grpSNMPTrap.SuspendLayout();
			this._grpSNMP.SuspendLayout();
			this._tpAdvanced.SuspendLayout();
			this._grpSSH.SuspendLayout();
			this._grpAuthType.SuspendLayout();
			this._grpProtocol.SuspendLayout();
			this.SuspendLayout();
			// 
			// _lblPrimaryDNS
			// 
			this._lblPrimaryDNS.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lblPrimaryDNS.Location = new System.Drawing.Point(16, 91);
			this._lblPrimaryDNS.Name = "_lblPrimaryDNS";
			this._lblPrimaryDNS.Size = new System.Drawing.Size(136, 16);
			this._lblPrimaryDNS.TabIndex = 2;
			this._lblPrimaryDNS.Text = "プライマリ DNS サーバ(&P):";
			// 
			// _lblSecondaryDNS
			// 
			this._lblSecondaryDNS.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lblSecondaryDNS.Location = new System.Drawing.Point(16, 115);
			this._lblSecondaryDNS.Name = "_lblSecondaryDNS";
			this._lblSecondaryDNS.Size = new System.Drawing.Size(136, 16);
			this._lblSecondaryDNS.TabIndex = 4;
			this._lblSecondaryDNS.Text = "セカンダリ DNS サーバ(&A):";
			// 
			// _tab
			// 
			this._tab.Controls.AddRange(new System.Windows.Forms.Control[] {
																			   this._tpInterface,
																			   this._tpDNS,
																			   this._tpRouting,
																			   this._tpHosts,
																			   this._tpNTP,
																			   this._tpSNMP,
																			   this._tpAdvanced});
			this._tab.Location = new System.Drawing.Point(8, 8);
			this._tab.Name = "_tab";
			this._tab.SelectedIndex = 0;
			this._tab.Size = new System.Drawing.Size(424, 336);
			this._tab.TabIndex = 0;
			// 
			// _tpInterface
			// 
			this._tpInterface.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this._grpIFStatus,
																					   this._lblInterfaceInfo,
																					   this._btnInterfaceProperty,
																					   this._lvInterface});
			this._tpInterface.Location = new System.Drawing.Point(4, 21);
			this._tpInterface.Name = "_tpInterface";
			this._tpInterface.Size = new System.Drawing.Size(416, 311);
			this._tpInterface.TabIndex = 0;
			this._tpInterface.Text = "インタフェース";
			// 
			// _grpIFStatus
			// 
			this._grpIFStatus.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this._lblTargetPort,
																					   this._rbPortEth1,
																					   this._rbPortEth0,
																					   this._txtInterfaceInfo,
																					   this._btnUpdateStatus});
			this._grpIFStatus.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpIFStatus.Location = new System.Drawing.Point(16, 152);
			this._grpIFStatus.Name = "_grpIFStatus";
			this._grpIFStatus.Size = new System.Drawing.Size(384, 152);
			this._grpIFStatus.TabIndex = 16;
			this._grpIFStatus.TabStop = false;
			this._grpIFStatus.Text = "インタフェース ステータス";
			// 
			// _lblTargetPort
			// 
			this._lblTargetPort.Location = new System.Drawing.Point(8, 130);
			this._lblTargetPort.Name = "_lblTargetPort";
			this._lblTargetPort.Size = new System.Drawing.Size(88, 16);
			this._lblTargetPort.TabIndex = 4;
			this._lblTargetPort.Text = "対象ポート:";
			// 
			// _rbPortEth1
			// 
			this._rbPortEth1.Enabled = false;
			this._rbPortEth1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbPortEth1.Location = new System.Drawing.Point(160, 128);
			this._rbPortEth1.Name = "_rbPortEth1";
			this._rbPortEth1.Size = new System.Drawing.Size(48, 16);
			this._rbPortEth1.TabIndex = 3;
			this._rbPortEth1.Text = "eth1";
			this._rbPortEth1.CheckedChanged += new System.EventHandler(this._rbPortEth1_CheckedChanged);
			// 
			// _rbPortEth0
			// 
			this._rbPortEth0.Checked = true;
			this._rbPortEth0.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbPortEth0.Location = new System.Drawing.Point(104, 128);
			this._rbPortEth0.Name = "_rbPortEth0";
			this._rbPortEth0.Size = new System.Drawing.Size(48, 16);
			this._rbPortEth0.TabIndex = 2;
			this._rbPortEth0.TabStop = true;
			this._rbPortEth0.Text = "eth0";
			this._rbPortEth0.CheckedChanged += new System.EventHandler(this._rbPortEth0_CheckedChanged);
			// 
			// _txtInterfaceInfo
			// 
			this._txtInterfaceInfo.Location = new System.Drawing.Point(8, 16);
			this._txtInterfaceInfo.Multiline = true;
			this._txtInterfaceInfo.Name = "_txtInterfaceInfo";
			this._txtInterfaceInfo.ReadOnly = true;
			this._txtInterfaceInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this._txtInterfaceInfo.Size = new System.Drawing.Size(368, 104);
			this._txtInterfaceInfo.TabIndex = 0;
			this._txtInterfaceInfo.Text = "";
			// 
			// _btnUpdateStatus
			// 
			this._btnUpdateStatus.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnUpdateStatus.Location = new System.Drawing.Point(240, 124);
			this._btnUpdateStatus.Name = "_btnUpdateStatus";
			this._btnUpdateStatus.Size = new System.Drawing.Size(136, 23);
			this._btnUpdateStatus.TabIndex = 1;
			this._btnUpdateStatus.Text = "最新の情報に更新(&U)";
			this._btnUpdateStatus.Click += new System.EventHandler(this._btnUpdateStatus_Click);
			// 
			// _lblInterfaceInfo
			// 
			this._lblInterfaceInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lblInterfaceInfo.Location = new System.Drawing.Point(16, 16);
			this._lblInterfaceInfo.Name = "_lblInterfaceInfo";
			this._lblInterfaceInfo.Size = new System.Drawing.Size(384, 24);
			this._lblInterfaceInfo.TabIndex = 14;
			this._lblInterfaceInfo.Text = "インタフェースに関する設定（IP アドレスなど）は、RMC ソフトウェア バージョン 3.5" +
				" 以上の場合のみ変更可能です。";
			// 
			// _btnInterfaceProperty
			// 
			this._btnInterfaceProperty.Enabled = false;
			this._btnInterfaceProperty.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnInterfaceProperty.Location = new System.Drawing.Point(304, 120);
			this._btnInterfaceProperty.Name = "_btnInterfaceProperty";
			this._btnInterfaceProperty.Size = new System.Drawing.Size(96, 23);
			this._btnInterfaceProperty.TabIndex = 1;
			this._btnInterfaceProperty.Text = "プロパティ(&P)...";
			this._btnInterfaceProperty.Click += new System.EventHandler(this._btnInterfaceProperty_Click);
			// 
			// _lvInterface
			// 
			this._lvInterface.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						   this._chInterface,
																						   this._chIPAddress,
																						   this._chSubnetMask,
																						   this._chBroadcastAddress,
																						   this._chDHCP});
			this._lvInterface.FullRowSelect = true;
			this._lvInterface.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._lvInterface.HideSelection = false;
			this._lvInterface.Location = new System.Drawing.Point(16, 48);
			this._lvInterface.MultiSelect = false;
			this._lvInterface.Name = "_lvInterface";
			this._lvInterface.Size = new System.Drawing.Size(384, 64);
			this._lvInterface.TabIndex = 0;
			this._lvInterface.View = System.Windows.Forms.View.Details;
			this._lvInterface.SelectedIndexChanged += new System.EventHandler(this._lvInterface_SelectedIndexChanged);
			// 
			// _chInterface
			// 
			this._chInterface.Text = "I/F";
			this._chInterface.Width = 36;
			// 
			// _chIPAddress
			// 
			this._chIPAddress.Text = "IP アドレス";
			this._chIPAddress.Width = 95;
			// 
			// _chSubnetMask
			// 
			this._chSubnetMask.Text = "サブネットマスク";
			this._chSubnetMask.Width = 95;
			// 
			// _chBroadcastAddress
			// 
			this._chBroadcastAddress.Text = "ブロードキャスト";
			this._chBroadcastAddress.Width = 95;
			// 
			// _chDHCP
			// 
			this._chDHCP.Text = "DHCP";
			this._chDHCP.Width = 55;
			// 
			// _tpDNS
			// 
			this._tpDNS.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this._ipPrimaryDNS,
																				 this._ipSecondaryDNS,
																				 this._lblDomainName,
																				 this._txtDomainName,
																				 this._lblDNSInfo,
																				 this._lblPrimaryDNS,
																				 this._lblSecondaryDNS});
			this._tpDNS.Location = new System.Drawing.Point(4, 21);
			this._tpDNS.Name = "_tpDNS";
			this._tpDNS.Size = new System.Drawing.Size(416, 311);
			this._tpDNS.TabIndex = 1;
			this._tpDNS.Text = "DNS";
			// 
			// _ipPrimaryDNS
			// 
			this._ipPrimaryDNS.Address = ((System.Net.IPAddress)(resources.GetObject("_ipPrimaryDNS.Address")));
			this._ipPrimaryDNS.CausesValidation = false;
			this._ipPrimaryDNS.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
			this._ipPrimaryDNS.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._ipPrimaryDNS.Location = new System.Drawing.Point(200, 88);
			this._ipPrimaryDNS.Name = "_ipPrimaryDNS";
			this._ipPrimaryDNS.Size = new System.Drawing.Size(160, 19);
			this._ipPrimaryDNS.TabIndex = 3;
			// 
			// _ipSecondaryDNS
			// 
			this._ipSecondaryDNS.Address = ((System.Net.IPAddress)(resources.GetObject("_ipSecondaryDNS.Address")));
			this._ipSecondaryDNS.CausesValidation = false;
			this._ipSecondaryDNS.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
			this._ipSecondaryDNS.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._ipSecondaryDNS.Location = new System.Drawing.Point(200, 112);
			this._ipSecondaryDNS.Name = "_ipSecondaryDNS";
			this._ipSecondaryDNS.Size = new System.Drawing.Size(160, 19);
			this._ipSecondaryDNS.TabIndex = 5;
			// 
			// _lblDomainName
			// 
			this._lblDomainName.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lblDomainName.Location = new System.Drawing.Point(16, 59);
			this._lblDomainName.Name = "_lblDomainName";
			this._lblDomainName.Size = new System.Drawing.Size(128, 16);
			this._lblDomainName.TabIndex = 0;
			this._lblDomainName.Text = "ドメイン名(&D):";
			// 
			// _txtDomainName
			// 
			this._txtDomainName.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtDomainName.Location = new System.Drawing.Point(200, 56);
			this._txtDomainName.Name = "_txtDomainName";
			this._txtDomainName.Size = new System.Drawing.Size(200, 19);
			this._txtDomainName.TabIndex = 1;
			this._txtDomainName.Text = "";
			// 
			// _lblDNSInfo
			// 
			this._lblDNSInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lblDNSInfo.Location = new System.Drawing.Point(16, 16);
			this._lblDNSInfo.Name = "_lblDNSInfo";
			this._lblDNSInfo.Size = new System.Drawing.Size(384, 24);
			this._lblDNSInfo.TabIndex = 6;
			this._lblDNSInfo.Text = "このページでDNSサーバの設定を変更すると、DHCPで自動取得したDNS設定が上書きされる" +
				"のでご注意ください。";
			// 
			// _tpRouting
			// 
			this._tpRouting.Controls.AddRange(new System.Windows.Forms.Control[] {
																					 this._ipDefaultGateway,
																					 this._lblDefaultGateway,
																					 this._lblRoutingInfo});
			this._tpRouting.Location = new System.Drawing.Point(4, 21);
			this._tpRouting.Name = "_tpRouting";
			this._tpRouting.Size = new System.Drawing.Size(416, 311);
			this._tpRouting.TabIndex = 6;
			this._tpRouting.Text = "ルーティング";
			// 
			// _ipDefaultGateway
			// 
			this._ipDefaultGateway.Address = ((System.Net.IPAddress)(resources.GetObject("_ipDefaultGateway.Address")));
			this._ipDefaultGateway.CausesValidation = false;
			this._ipDefaultGateway.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
			this._ipDefaultGateway.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._ipDefaultGateway.Location = new System.Drawing.Point(200, 56);
			this._ipDefaultGateway.Name = "_ipDefaultGateway";
			this._ipDefaultGateway.Size = new System.Drawing.Size(160, 19);
			this._ipDefaultGateway.TabIndex = 1;
			// 
			// _lblDefaultGateway
			// 
			this._lblDefaultGateway.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lblDefaultGateway.Location = new System.Drawing.Point(16, 60);
			this._lblDefaultGateway.Name = "_lblDefaultGateway";
			this._lblDefaultGateway.Size = new System.Drawing.Size(136, 16);
			this._lblDefaultGateway.TabIndex = 0;
			this._lblDefaultGateway.Text = "デフォルト ゲートウェイ(&D):";
			// 
			// _lblRoutingInfo
			// 
			this._lblRoutingInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lblRoutingInfo.Location = new System.Drawing.Point(16, 16);
			this._lblRoutingInfo.Name = "_lblRoutingInfo";
			this._lblRoutingInfo.Size = new System.Drawing.Size(384, 24);
			this._lblRoutingInfo.TabIndex = 7;
			this._lblRoutingInfo.Text = "デフォルトゲートウェイの設定は、eth0ポートがDHCPを使わない設定になっている場合の" +
				"み設定可能です。";
			// 
			// _tpHosts
			// 
			this._tpHosts.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this._btnHostsEdit,
																				   this._btnHostsRemove,
																				   this._btnHostsAdd,
																				   this._lvHosts,
																				   this._lblHostsInfo});
			this._tpHosts.Location = new System.Drawing.Point(4, 21);
			this._tpHosts.Name = "_tpHosts";
			this._tpHosts.Size = new System.Drawing.Size(416, 311);
			this._tpHosts.TabIndex = 8;
			this._tpHosts.Text = "Hosts";
			// 
			// _btnHostsEdit
			// 
			this._btnHostsEdit.Enabled = false;
			this._btnHostsEdit.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnHostsEdit.Location = new System.Drawing.Point(264, 152);
			this._btnHostsEdit.Name = "_btnHostsEdit";
			this._btnHostsEdit.Size = new System.Drawing.Size(64, 23);
			this._btnHostsEdit.TabIndex = 11;
			this._btnHostsEdit.Text = "編集(&E)...";
			this._btnHostsEdit.Click += new System.EventHandler(this._btnHostsEdit_Click);
			// 
			// _btnHostsRemove
			// 
			this._btnHostsRemove.Enabled = false;
			this._btnHostsRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnHostsRemove.Location = new System.Drawing.Point(336, 152);
			this._btnHostsRemove.Name = "_btnHostsRemove";
			this._btnHostsRemove.Size = new System.Drawing.Size(64, 23);
			this._btnHostsRemove.TabIndex = 10;
			this._btnHostsRemove.Text = "削除(&D)";
			this._btnHostsRemove.Click += new System.EventHandler(this._btnHostsRemove_Click);
			// 
			// _btnHostsAdd
			// 
			this._btnHostsAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnHostsAdd.Location = new System.Drawing.Point(192, 152);
			this._btnHostsAdd.Name = "_btnHostsAdd";
			this._btnHostsAdd.Size = new System.Drawing.Size(64, 23);
			this._btnHostsAdd.TabIndex = 9;
			this._btnHostsAdd.Text = "追加(&A)...";
			this._btnHostsAdd.Click += new System.EventHandler(this._btnHostsAdd_Click);
			// 
			// _lvHosts
			// 
			this._lvHosts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this._chHostsIP,
																					   this._chHostsName});
			this._lvHosts.FullRowSelect = true;
			this._lvHosts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._lvHosts.HideSelection = false;
			this._lvHosts.Location = new System.Drawing.Point(16, 48);
			this._lvHosts.Name = "_lvHosts";
			this._lvHosts.Size = new System.Drawing.Size(384, 97);
			this._lvHosts.TabIndex = 8;
			this._lvHosts.View = System.Windows.Forms.View.Details;
			this._lvHosts.SelectedIndexChanged += new System.EventHandler(this._lvHosts_SelectedIndexChanged);
			// 
			// _chHostsIP
			// 
			this._chHostsIP.Text = "IP アドレス";
			this._chHostsIP.Width = 95;
			// 
			// _chHostsName
			// 
			this._chHostsName.Text = "ホスト名";
			this._chHostsName.Width = 250;
			// 
			// _lblHostsInfo
			// 
			this._lblHostsInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lblHostsInfo.Location = new System.Drawing.Point(16, 16);
			this._lblHostsInfo.Name = "_lblHostsInfo";
			this._lblHostsInfo.Size = new System.Drawing.Size(384, 24);
			this._lblHostsInfo.TabIndex = 7;
			this._lblHostsInfo.Text = "DNSによる名前解決が行えない場合は、IP アドレスとホスト名を静的にマッピングするこ" +
				"とによって名前解決を行うことが可能です。";
			// 
			// _tpNTP
			// 
			this._tpNTP.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this._chkUseNTP,
																				 this._grpNTP,
																				 this._lblNTPInfo});
			this._tpNTP.Location = new System.Drawing.Point(4, 21);
			this._tpNTP.Name = "_tpNTP";
			this._tpNTP.Size = new System.Drawing.Size(416, 311);
			this._tpNTP.TabIndex = 7;
			this._tpNTP.Text = "NTP";
			// 
			// _chkUseNTP
			// 
			this._chkUseNTP.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkUseNTP.Location = new System.Drawing.Point(24, 54);
			this._chkUseNTP.Name = "_chkUseNTP";
			this._chkUseNTP.Size = new System.Drawing.Size(230, 16);
			this._chkUseNTP.TabIndex = 0;
			this._chkUseNTP.Text = "タイムサーバ(NTP)と同期をとる(&S)";
			this._chkUseNTP.CheckedChanged += new System.EventHandler(this._chkUseNTP_CheckedChanged);
			// 
			// _grpNTP
			// 
			this._grpNTP.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this._cbNTPServer,
																				  this._lblNTPServer});
			this._grpNTP.Enabled = false;
			this._grpNTP.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpNTP.Location = new System.Drawing.Point(16, 56);
			this._grpNTP.Name = "_grpNTP";
			this._grpNTP.Size = new System.Drawing.Size(384, 48);
			this._grpNTP.TabIndex = 1;
			this._grpNTP.TabStop = false;
			// 
			// _cbNTPServer
			// 
			this._cbNTPServer.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._cbNTPServer.Location = new System.Drawing.Point(128, 16);
			this._cbNTPServer.Name = "_cbNTPServer";
			this._cbNTPServer.Size = new System.Drawing.Size(248, 20);
			this._cbNTPServer.TabIndex = 1;
			// 
			// _lblNTPServer
			// 
			this._lblNTPServer.Location = new System.Drawing.Point(16, 20);
			this._lblNTPServer.Name = "_lblNTPServer";
			this._lblNTPServer.Size = new System.Drawing.Size(88, 16);
			this._lblNTPServer.TabIndex = 0;
			this._lblNTPServer.Text = "NTPサーバ(&N):";
			// 
			// _lblNTPInfo
			// 
			this._lblNTPInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lblNTPInfo.Location = new System.Drawing.Point(16, 16);
			this._lblNTPInfo.Name = "_lblNTPInfo";
			this._lblNTPInfo.Size = new System.Drawing.Size(384, 24);
			this._lblNTPInfo.TabIndex = 9;
			this._lblNTPInfo.Text = "RMCの時刻設定をタイムサーバと同期する場合には、次の「タイムサーバ(NTP)と同期をとる」" +
				"をチェックしてください。";
			// 
			// _tpSNMP
			// 
			this._tpSNMP.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this._lblTrapInfo,
																				  this._lblSNMPInfo,
																				  this._chkTrapEnabled,
																				  this._grpSNMPTrap,
																				  this._chkSNMPEnabled,
																				  this._grpSNMP});
			this._tpSNMP.Location = new System.Drawing.Point(4, 21);
			this._tpSNMP.Name = "_tpSNMP";
			this._tpSNMP.Size = new System.Drawing.Size(416, 311);
			this._tpSNMP.TabIndex = 4;
			this._tpSNMP.Text = "SNMP";
			// 
			// _lblTrapInfo
			// 
			this._lblTrapInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lblTrapInfo.Location = new System.Drawing.Point(16, 120);
			this._lblTrapInfo.Name = "_lblTrapInfo";
			this._lblTrapInfo.Size = new System.Drawing.Size(384, 24);
			this._lblTrapInfo.TabIndex = 9;
			this._lblTrapInfo.Text = "SNMPマネージャにRMCのイベントをSNMPトラップで送信する場合は、次の「SNMPトラップを送信す" +
				"る」をチェックしてください。";
			// 
			// _lblSNMPInfo
			// 
			this._lblSNMPInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lblSNMPInfo.Location = new System.Drawing.Point(16, 16);
			this._lblSNMPInfo.Name = "_lblSNMPInfo";
			this._lblSNMPInfo.Size = new System.Drawing.Size(384, 24);
			this._lblSNMPInfo.TabIndex = 8;
			this._lblSNMPInfo.Text = "SNMPマネージャでRMCのMIB情報を取得する場合は、次の「SNMP機能を有効にする」をチェック" +
				"してください。";
			// 
			// _chkTrapEnabled
			// 
			this._chkTrapEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkTrapEnabled.Location = new System.Drawing.Point(24, 155);
			this._chkTrapEnabled.Name = "_chkTrapEnabled";
			this._chkTrapEnabled.Size = new System.Drawing.Size(168, 24);
			this._chkTrapEnabled.TabIndex = 2;
			this._chkTrapEnabled.Text = "SNMPトラップを送信する(&T)";
			this._chkTrapEnabled.CheckedChanged += new System.EventHandler(this._chkTrapEnabled_CheckedChanged);
			// 
			// _grpSNMPTrap
			// 
			this._grpSNMPTrap.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this._lblTrapHost,
																					   this._txtTrapHost,
																					   this._lblTrapCommunity,
																					   this._txtTrapCommunity});
			this._grpSNMPTrap.Enabled = false;
			this._grpSNMPTrap.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpSNMPTrap.Location = new System.Drawing.Point(16, 160);
			this._grpSNMPTrap.Name = "_grpSNMPTrap";
			this._grpSNMPTrap.Size = new System.Drawing.Size(384, 72);
			this._grpSNMPTrap.TabIndex = 3;
			this._grpSNMPTrap.TabStop = false;
			// 
			// _lblTrapHost
			// 
			this._lblTrapHost.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lblTrapHost.Location = new System.Drawing.Point(16, 20);
			this._lblTrapHost.Name = "_lblTrapHost";
			this._lblTrapHost.Size = new System.Drawing.Size(128, 16);
			this._lblTrapHost.TabIndex = 0;
			this._lblTrapHost.Text = "送信先ホスト(&H):";
			// 
			// _txtTrapHost
			// 
			this._txtTrapHost.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtTrapHost.Location = new System.Drawing.Point(184, 16);
			this._txtTrapHost.Name = "_txtTrapHost";
			this._txtTrapHost.Size = new System.Drawing.Size(184, 19);
			this._txtTrapHost.TabIndex = 1;
			this._txtTrapHost.Text = "";
			// 
			// _lblTrapCommunity
			// 
			this._lblTrapCommunity.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lblTrapCommunity.Location = new System.Drawing.Point(16, 44);
			this._lblTrapCommunity.Name = "_lblTrapCommunity";
			this._lblTrapCommunity.Size = new System.Drawing.Size(128, 16);
			this._lblTrapCommunity.TabIndex = 2;
			this._lblTrapCommunity.Text = "コミュニティ名(&C):";
			// 
			// _txtTrapCommunity
			// 
			this._txtTrapCommunity.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtTrapCommunity.Location = new System.Drawing.Point(184, 40);
			this._txtTrapCommunity.Name = "_txtTrapCommunity";
			this._txtTrapCommunity.Size = new System.Drawing.Size(184, 19);
			this._txtTrapCommunity.TabIndex = 3;
			this._txtTrapCommunity.Text = "";
			// 
			// _chkSNMPEnabled
			// 
			this._chkSNMPEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkSNMPEnabled.Location = new System.Drawing.Point(24, 50);
			this._chkSNMPEnabled.Name = "_chkSNMPEnabled";
			this._chkSNMPEnabled.Size = new System.Drawing.Size(168, 24);
			this._chkSNMPEnabled.TabIndex = 0;
			this._chkSNMPEnabled.Text = "SNMP機能を有効にする(&S)";
			this._chkSNMPEnabled.CheckedChanged += new System.EventHandler(this._chkSNMPEnabled_CheckedChanged);
			// 
			// _grpSNMP
			// 
			this._grpSNMP.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this._lblCommunity,
																				   this._txtCommunity});
			this._grpSNMP.Enabled = false;
			this._grpSNMP.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpSNMP.Location = new System.Drawing.Point(16, 56);
			this._grpSNMP.Name = "_grpSNMP";
			this._grpSNMP.Size = new System.Drawing.Size(384, 48);
			this._grpSNMP.TabIndex = 1;
			this._grpSNMP.TabStop = false;
			// 
			// _lblCommunity
			// 
			this._lblCommunity.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lblCommunity.Location = new System.Drawing.Point(16, 20);
			this._lblCommunity.Name = "_lblCommunity";
			this._lblCommunity.Size = new System.Drawing.Size(128, 16);
			this._lblCommunity.TabIndex = 0;
			this._lblCommunity.Text = "コミュニティ名(&C):";
			// 
			// _txtCommunity
			// 
			this._txtCommunity.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtCommunity.Location = new System.Drawing.Point(184, 16);
			this._txtCommunity.Name = "_txtCommunity";
			this._txtCommunity.Size = new System.Drawing.Size(184, 19);
			this._txtCommunity.TabIndex = 1;
			this._txtCommunity.Text = "";
			// 
			// _tpAdvanced
			// 
			this._tpAdvanced.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this._lblAdvancedInfo,
																					  this._grpSSH});
			this._tpAdvanced.Location = new System.Drawing.Point(4, 21);
			this._tpAdvanced.Name = "_tpAdvanced";
			this._tpAdvanced.Size = new System.Drawing.Size(416, 311);
			this._tpAdvanced.TabIndex = 5;
			this._tpAdvanced.Text = "高度な設定";
			// 
			// _lblAdvancedInfo
			// 
			this._lblAdvancedInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._lblAdvancedInfo.Location = new System.Drawing.Point(16, 16);
			this._lblAdvancedInfo.Name = "_lblAdvancedInfo";
			this._lblAdvancedInfo.Size = new System.Drawing.Size(376, 24);
			this._lblAdvancedInfo.TabIndex = 4;
			this._lblAdvancedInfo.Text = "このページの項目は、RMCやネットワーク等に関する十分な知識がある場合にのみ変更し" +
				"てください。（通常はデフォルトのままで問題ありません。）";
			// 
			// _grpSSH
			// 
			this._grpSSH.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this._grpAuthType,
																				  this._grpProtocol});
			this._grpSSH.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpSSH.Location = new System.Drawing.Point(16, 56);
			this._grpSSH.Name = "_grpSSH";
			this._grpSSH.Size = new System.Drawing.Size(384, 96);
			this._grpSSH.TabIndex = 0;
			this._grpSSH.TabStop = false;
			this._grpSSH.Text = "SSH";
			// 
			// _grpAuthType
			// 
			this._grpAuthType.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this._chkAuthPublicKey,
																					   this._chkAuthPassword});
			this._grpAuthType.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpAuthType.Location = new System.Drawing.Point(200, 16);
			this._grpAuthType.Name = "_grpAuthType";
			this._grpAuthType.Size = new System.Drawing.Size(168, 72);
			this._grpAuthType.TabIndex = 1;
			this._grpAuthType.TabStop = false;
			this._grpAuthType.Text = "認証方式(&A)";
			// 
			// _chkAuthPublicKey
			// 
			this._chkAuthPublicKey.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkAuthPublicKey.Location = new System.Drawing.Point(16, 40);
			this._chkAuthPublicKey.Name = "_chkAuthPublicKey";
			this._chkAuthPublicKey.Size = new System.Drawing.Size(120, 24);
			this._chkAuthPublicKey.TabIndex = 1;
			this._chkAuthPublicKey.Text = "公開鍵認証(&K)";
			// 
			// _chkAuthPassword
			// 
			this._chkAuthPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkAuthPassword.Location = new System.Drawing.Point(16, 16);
			this._chkAuthPassword.Name = "_chkAuthPassword";
			this._chkAuthPassword.Size = new System.Drawing.Size(120, 24);
			this._chkAuthPassword.TabIndex = 0;
			this._chkAuthPassword.Text = "パスワード認証(&W)";
			// 
			// _grpProtocol
			// 
			this._grpProtocol.Controls.AddRange(new System.Windows.Forms.Control[] {
																					   this._chkSSHv2,
																					   this._chkSSHv1});
			this._grpProtocol.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpProtocol.Location = new System.Drawing.Point(16, 16);
			this._grpProtocol.Name = "_grpProtocol";
			this._grpProtocol.Size = new System.Drawing.Size(168, 72);
			this._grpProtocol.TabIndex = 0;
			this._grpProtocol.TabStop = false;
			this._grpProtocol.Text = "プロトコル(&P)";
			// 
			// _chkSSHv2
			// 
			this._chkSSHv2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkSSHv2.Location = new System.Drawing.Point(16, 40);
			this._chkSSHv2.Name = "_chkSSHv2";
			this._chkSSHv2.Size = new System.Drawing.Size(120, 24);
			this._chkSSHv2.TabIndex = 1;
			this._chkSSHv2.Text = "SSHバージョン2(&2)";
			// 
			// _chkSSHv1
			// 
			this._chkSSHv1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkSSHv1.Location = new System.Drawing.Point(16, 16);
			this._chkSSHv1.Name = "_chkSSHv1";
			this._chkSSHv1.Size = new System.Drawing.Size(120, 24);
			this._chkSSHv1.TabIndex = 0;
			this._chkSSHv1.Text = "SSHバージョン1(&1)";
			// 
			// _btnOk
			// 
			this._btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnOk.Location = new System.Drawing.Point(264, 352);
			this._btnOk.Name = "_btnOk";
			this._btnOk.TabIndex = 1;
			this._btnOk.Text = "OK";
			this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnCancel.Location = new System.Drawing.Point(352, 352);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.TabIndex = 2;
			this._btnCancel.Text = "キャンセル";
			// 
			// NetworkConfigDialog
			// 
			this.AcceptButton = this._btnOk;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(440, 382);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this._btnCancel,
																		  this._btnOk,
																		  this._tab});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NetworkConfigDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "ネットワーク設定";
			this._tab.ResumeLayout(false);
			this._tpInterface.ResumeLayout(false);
			this._grpIFStatus.ResumeLayout(false);
			this._tpDNS.ResumeLayout(false);
			this._tpRouting.ResumeLayout(false);
			this._tpHosts.ResumeLayout(false);
			this._tpNTP.ResumeLayout(false);
			this._grpNTP.ResumeLayout(false);
			this._tpSNMP.ResumeLayout(false);
			this._grpSNMPTrap.ResumeLayout(false);
			this._grpSNMP.ResumeLayout(false);
			this._tpAdvanced.ResumeLayout(false);
			this._grpSSH.ResumeLayout(false);
			this._grpAuthType.ResumeLayout(false);
			this._grpProtocol.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region 各種入力チェック

		// 相互依存のある項目をチェック入力する。
		private bool IsValidControlValue(){
			// プライマリDNSが Emptyならばセカンダリ DNSも Emptyにしなければならない
			if(_ipPrimaryDNS.Address == null && _ipSecondaryDNS.Address != null){
				// The checks run in a fixed order and stop at the first failure, switching to the
				// page that holds the bad field and focusing it. For example, an empty primary DNS
				// with a secondary address set fails here, before NTP is looked at.
				CommanderUtil.Warning(this,"Message.NetworkConfigDialog.CannotEnterSecondaryDNS");
				_tab.SelectedTab = _tpDNS;
				_ipPrimaryDNS.Focus();
				return false;
			}

			// 時刻同期をとるチェックがついていればNTPサーバは必須
			if(_chkUseNTP.Checked && _cbNTPServer.Text.Trim().Length == 0){
				// Text made only of spaces counts as empty because it is trimmed first; the OK
				// handler stores the same trimmed text.
				CommanderUtil.Warning(this,"Message.NetworkConfigDialog.PleaseEnterNTPServer");
				_tab.SelectedTab = _tpNTP;
				_cbNTPServer.Focus();
				return false;
			}

			// SNMP機能を有効チェックがついていればコミュニケーション名は必須
			if(_chkSNMPEnabled.Checked && _txtCommunity.Text.Trim().Length == 0){
				// This is checked only while SNMP is enabled; with SNMP disabled the community may
				// be blank, because OK stores null instead.
				CommanderUtil.Warning(this,"Message.NetworkConfigDialog.PleaseEnterSNMPCommunity");
				_tab.SelectedTab = _tpSNMP;
				_txtCommunity.Focus();
				return false;
			}

			// SNMPトラップ送信チェックがついていればSNMPコミュニケーション名とトラップ送信先は必須
			if(_chkTrapEnabled.Checked){
				// The host is checked before the community, so when both are blank only the host
				// warning appears and focus goes to the host box.
				if(_txtTrapHost.Text.Trim().Length == 0){
					CommanderUtil.Warning(this,"Message.NetworkConfigDialog.PleaseEnterSNMPTrapHost");
					_tab.SelectedTab = _tpSNMP;
					_txtTrapHost.Focus();
					return false;
				}
				if(_txtTrapCommunity.Text.Trim().Length == 0){
					CommanderUtil.Warning(this,"Message.NetworkConfigDialog.PleaseEnterSNMPTrapCommunity");
					_tab.SelectedTab = _tpSNMP;
					_txtTrapCommunity.Focus();
					return false;
				}
			}

			// Interface, hosts and SSH settings are not checked here.
			return true;
		}
		#endregion

		#region イベント処理


		// インタフェース選択リストビューのインデックスが変更されたとき
		private void _lvInterface_SelectedIndexChanged(object sender, System.EventArgs e) {
			// MultiSelect is off in the designer, so at most one row is selected, and the button
			// tracks whether there is one.
			if(_lvInterface.SelectedItems.Count > 0){
				_btnInterfaceProperty.Enabled = true;
			}else{
				_btnInterfaceProperty.Enabled = false;
			}
		}

		// インタフェースプロパティボタンがクリックされたとき
		private void _btnInterfaceProperty_Click(object sender, System.EventArgs e) {
			// The button is enabled only while a row is selected, so index 0 exists.
			InterfaceListViewItem item = (InterfaceListViewItem)_lvInterface.SelectedItems[0];
			// The port number comes from parsing the row's "ethN" text through GetValue.
			int PortNo = item.GetValue().PortNumber;
			// The interface dialog receives the object held in _data itself, so on OK the row is
			// refreshed from _data and not from the list item. Indexing by PortNumber assumes port
			// N sits at index N.
			InterfaceConfigDialog dialog = new InterfaceConfigDialog(_rmc, _data.Interfaces[PortNo]);
			if(dialog.ShowDialog() == DialogResult.OK){
				item.SetValue(_data.Interfaces[PortNo]);
				// Only eth0's DHCP setting controls the default gateway fields, the same rule
				// ShowDialog applies at load.
				if(PortNo == 0){
					if(_data.Interfaces[PortNo].IsDHCPEnabled){
						_ipDefaultGateway.Enabled = false;
						_lblDefaultGateway.Enabled = false;
					}else{
						_ipDefaultGateway.Enabled = true;
						_lblDefaultGateway.Enabled = true;
					}
				}
			}
		}

		// ETH0を選択されたとき
		private void _rbPortEth0_CheckedChanged(object sender, System.EventArgs e) {
			// Both radio handlers run when the choice changes, and each reads whichever button is
			// checked. The target port therefore ends up the same whichever handler runs last.
			if(_rbPortEth0.Checked){
				_statusTargetPortNumber = 0;
				return;
			}else if(_rbPortEth1.Checked){
				_statusTargetPortNumber = 1;
				return;
			}
		    
		}

		// ETH1を選択されたとき
		private void _rbPortEth1_CheckedChanged(object sender, System.EventArgs e) {
			// This mirrors the eth0 handler; see the comment there.
			if(_rbPortEth1.Checked){
				_statusTargetPortNumber = 1;
				return;
			}else if(_rbPortEth0.Checked){
				_statusTargetPortNumber = 0;
				return;
			}
		}

		// 最新の情報に更新ボタンが押されたら、_statusTargetPortNumber のインタフェース情報を取得
		private void _btnUpdateStatus_Click(object sender, System.EventArgs e) {
			// The button stays disabled while the fetch runs, so a second click cannot start
			// another task. It is enabled again even if the fetch fails.
			_btnUpdateStatus.Enabled = false;

			// The task is built for whichever port the radio buttons chose, 0 or 1, and the same
			// number picks the entry in _data.Interfaces below.
			StatusInfoGetTask Task = new StatusInfoGetTask(_statusTargetPortNumber,_rmc);
			try{
				// StatusInfo is copied into the text box and into _data once ShowDialog returns
				// without an exception.
				Task.ShowDialog(AlEnv.Frame);
				// インタフェース状態情報欄の表示を書き換え
				_txtInterfaceInfo.Text = Task.StatusInfo;
				// 内部データに反映
				_data.Interfaces[_statusTargetPortNumber].Status = Task.StatusInfo;
			}catch(Exception){
				// If the exception comes before the store, _data keeps its previous status text.
				CommanderUtil.Warning(this, "Message.Common.FailedToObtainingData");
			}
			_btnUpdateStatus.Enabled = true;
		}

		// SNMP機能を有効にするがクリックされたら、SNMPコミュニティ名入力グループの有効無効を切り替える。
		private void _chkSNMPEnabled_CheckedChanged(object sender, System.EventArgs e) {
			// _grpSNMP starts disabled in the designer, so this handler is what enables the
			// community box, whether the user ticks the box or SetDataToField does.
			if(_chkSNMPEnabled.Checked){
				_grpSNMP.Enabled = true;
			}else{
				_grpSNMP.Enabled = false;
			}
		}

		// SNMPトラップ送信がクリックされたら、SNMPトラップ送信データ入力グループの有効無効を切り替える
		private void _chkTrapEnabled_CheckedChanged(object sender, System.EventArgs e) {
			// The trap group follows the same pattern: host and community can be edited only while
			// sending traps is ticked.
			if(_chkTrapEnabled.Checked){
				_grpSNMPTrap.Enabled = true;
			}else{
				_grpSNMPTrap.Enabled = false;
			}
		}

		// NTPサーバの利用を有効にするがクリックされたら、NTPサーバ情報の割り当てグループの有効無効を切り替える
		private void _chkUseNTP_CheckedChanged(object sender, System.EventArgs e) {
			// The NTP server group follows the same pattern as the SNMP groups.
			if(_chkUseNTP.Checked){
				_grpNTP.Enabled = true;
			}else{
				_grpNTP.Enabled = false;
			}
		}

		// OKボタンがクリックされたら、入力チェックを行い、正しければ値を _Dataに保存し、値をコマンドにして処理し、閉じる。
		private void _btnOk_Click(object sender, System.EventArgs e) {
			// 入力チェック。ダメならリターン

			if(IsValidControlValue() == false){
				// Nothing has been copied into _data yet, so a failed check leaves the working
				// data untouched and the dialog open.
				return;
			}

			// ここまで来たら各フィールドから _Dataに保存
			_data.DomainName = _txtDomainName.Text.Trim().Length == 0 ? null : _txtDomainName.Text.Trim();
			// The addresses are copied as they are, so an empty control stores null. The gateway
			// is copied even while its control is disabled because eth0 uses DHCP.
			_data.PrimaryDNS = _ipPrimaryDNS.Address;
			_data.SecondaryDNS = _ipSecondaryDNS.Address;
			_data.DefaultGateway = _ipDefaultGateway.Address;

			// Unticking a feature clears its text setting to null, so text left in a disabled box
			// is not sent. The SNMP and trap blocks below follow the same rule.
			if(_chkUseNTP.Checked){
				_data.IsNTPEnabled = true;
				_data.NTPServer = _cbNTPServer.Text.Trim();
			}else{
				_data.IsNTPEnabled = false;
				_data.NTPServer = null;
			}

			if(_chkSNMPEnabled.Checked){
				_data.IsSNMPEnabled = true;
				_data.SNMPCommunity = _txtCommunity.Text.Trim();
			}else{
				_data.IsSNMPEnabled = false;
				_data.SNMPCommunity = null;
			}

			if(_chkTrapEnabled.Checked){
				_data.IsSNMPTrapEnabled = true;
				_data.SNMPTrapReceiverHost = _txtTrapHost.Text.Trim();
				_data.SNMPTrapCommunity = _txtTrapCommunity.Text.Trim();
			}else{
				_data.IsSNMPTrapEnabled = false;
				_data.SNMPTrapReceiverHost = null;
				_data.SNMPTrapCommunity = null;
			}

			// The four SSH flags are copied straight from their boxes.
			if(_chkSSHv1.Checked){
				_data.IsSSH1Enabled = true;
			}else{
				_data.IsSSH1Enabled = false;
			}

			if(_chkSSHv2.Checked){
				_data.IsSSH2Enabled = true;
			}else{
				_data.IsSSH2Enabled = false;
			}

			if(_chkAuthPassword.Checked){
				_data.IsSSHPasswordAuthEnabled = true;
			}else{
				_data.IsSSHPasswordAuthEnabled = false;
			}

			if(_chkAuthPublicKey.Checked){
				_data.IsSSHPublicKeyAuthEnabled = true;
			}else{
				_data.IsSSHPublicKeyAuthEnabled = false;
			}

			// ソフトウェアバージョンが 3.5 未満の場合、インタフェース情報は更新できない旨を通知
			if(_rmc.Model != RMCModel.MP1200 && _data.SoftwareVersion.Substring(0,3).CompareTo("3.5") < 0){
				// This is only a notice, and the save still goes ahead. A version text starting
				// "3.4" sorts before "3.5", so the notice shows; one starting "3.5" does not.
				// MP1200 never shows it.
				CommanderUtil.Information(this,"Message.NetworkConfigDialog.CannotUpdateDHCPandIPaddress",
											new string[]{_data.SoftwareVersion});
			}

			// 設定スクリプト(OKダイアログを起動する)
			NetworkConfigSetTask task = new NetworkConfigSetTask(_data,_loadedData,_rmc);
			try{
				// Setting DialogResult on a modal form closes it with that result; the Close call
				// below then ends it as well.
				if(task.ShowDialog(AlEnv.Frame) == DialogResult.OK){
					DialogResult = DialogResult.OK;
				}else{
					// On abort or error the dialog stays open with the edits in place, so the user
					// can try again. Any other non-OK status falls through and closes the form.
					if(task.Status == SyncScriptTaskWindow.TaskStatus.Aborted){
						CommanderUtil.Warning(this,"Message.Common.ProcessForModifyingRMCSettingCancelled");
						return;
					}else if(task.Status == SyncScriptTaskWindow.TaskStatus.Error){
						CommanderUtil.Warning(this,"Message.Common.ErrorOccurredWhileProcessingForModifyingRMCSetting");
						return;
					}

				}
			}catch(Exception){
				// Any exception from the set task lands here.
				CommanderUtil.Warning(this,"Message.Common.FailedToUpdateRMCSetting");
				// After an exception the form closes as Cancel.
				DialogResult = DialogResult.Cancel;
			}
			// This is reached after success, after an exception, or after a non-OK status other
			// than aborted or error. In that last case no result has been set, and a modal form
			// closed this way returns Cancel.
			this.Close();
		}

		// キャンセルボタンがクリックされた。
		private void OnCancel(object sender, System.EventArgs args) {
			DialogResult = DialogResult.Cancel;
			this.Close();
		}

		// Hostsエントリ追加ボタンが押されたら、入力ダイアログを起動、追加
		private void _btnHostsAdd_Click(object sender, System.EventArgs e) {
			HostsConfigDialog Dialog = new HostsConfigDialog();
			// The new entry is built only when the user confirms; cancelling leaves _data and the
			// list unchanged.
			if(Dialog.ShowDialog(this) == DialogResult.OK){
				NetworkConfigData.HostsInfo HostsInfo = new NetworkConfigData.HostsInfo();
				HostsInfo.Address = Dialog.Address;
				HostsInfo.HostName = Dialog.HostName;
				// The entry is added to _data before it is shown, so the list and the data hold
				// the same object.
				_data.AddHostsInfo(HostsInfo);
				_lvHosts.Items.Add(new HostsListViewItem(HostsInfo));
			}
		}

		// Hostsエントリ編集ボタンを押されたら、入力ダイアログを起動、差し替え
		private void _btnHostsEdit_Click(object sender, System.EventArgs e) {
			// Editing is allowed only with exactly one row selected; _lvHosts_SelectedIndexChanged
			// keeps the button state in step with this.
			if(_lvHosts.SelectedItems.Count == 1){
				// Tag holds the HostsInfo that _data also holds, placed there by SetValue.
				HostsListViewItem Item = (HostsListViewItem)_lvHosts.SelectedItems[0];
				NetworkConfigData.HostsInfo HostsInfo = (NetworkConfigData.HostsInfo)Item.Tag;
				HostsConfigDialog Dialog = new HostsConfigDialog(HostsInfo.Address, HostsInfo.HostName);
				if(Dialog.ShowDialog(this) == DialogResult.OK){
					// The object is changed in place, so _data sees the edit without the entry
					// being removed and added again.
					HostsInfo.Address = Dialog.Address;
					HostsInfo.HostName = Dialog.HostName;
					// SetValue rewrites both cells from the edited object and sets Tag to the same
					// object again.
					Item.SetValue(HostsInfo);
				}
			}
		}

		// Hostsエントリ削除ボタンが押されたら、データを削除する。
		private void _btnHostsRemove_Click(object sender, System.EventArgs e) {
			foreach(ListViewItem Item in _lvHosts.SelectedItems){
				// The entry is dropped from _data by its Tag object first, and then the row is
				// removed from the list.
				_data.RemoveHostsInfo((NetworkConfigData.HostsInfo)Item.Tag);
				Item.Remove();
			}
		}

		// Hostsエントリリストビューの選択状況が変わったら、ボタンの活性状態を更新する。
		private void _lvHosts_SelectedIndexChanged(object sender, System.EventArgs e) {
			if(_lvHosts.SelectedItems.Count > 0){
				// Remove accepts several rows at once, but edit needs exactly one row.
				_btnHostsEdit.Enabled = _lvHosts.SelectedItems.Count == 1;
				_btnHostsRemove.Enabled = true;
			}else{
				// With nothing selected, neither edit nor remove has a target.
				_btnHostsEdit.Enabled = false;
				_btnHostsRemove.Enabled = false;
			}
		}
		#endregion
	}
}
