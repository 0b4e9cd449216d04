/*
 * Shows a modal, tabbed editor for the per-port target settings of one RMC: basic login data,
 * console checking, ping checking, operation logging and a network-info send schedule. ShowDialog
 * first runs TargetConfigGetTask over a new TargetConfigData, keeps a clone of it as _loadedData,
 * and fills five list views whose rows each wrap one port's PortInfo. Selecting a row enables that
 * tab's group box and fills it. Update validates the box and puts a new PortInfo, holding only
 * that tab's fields, into the row. Reset copies the clone back into _data and rebuilds the tab's
 * rows. OK copies every tab's rows into _data by index and passes _data and _loadedData to
 * TargetConfigSetTask.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Tallelio.Alex.Commands;
using Tallelio.Alex.RMCCommander;
using Tallelio.Alex.Objects;
using System.Text;

namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// 機能: 接続先ターゲット設定を行うダイアログです。
	/// </summary>
	public class TargetConfigDialog : System.Windows.Forms.Form
	{
		// 必須デザイナ変数
		private System.ComponentModel.Container components = null;
		
		/// <summary>
		/// 機能: RMC を設定します
		/// 
		/// 引数: rmc RMC
		/// 
		/// 戻値: 作成されたダイアログ
		/// </summary>
		internal TargetConfigDialog(RMC rmc) : this()
		{
			// _rmc must be set before ShowDialog, which reads its Model and Name. The
			// parameterless constructor leaves it at its null initializer, so only this
			// constructor gives a dialog that can be shown.
			_rmc = rmc;
			// The placeholder is made once per dialog. Every port's password boxes show the same
			// text, so the focus and update handlers can spot it with a plain string comparison.
			_dummyPassword = GenerateDummyPassword();
		}

		/// <summary>
		/// Builds an eight-character placeholder from a random non-negative int. The decimal digits
		/// are taken as ASCII bytes, Base64-encoded and cut to eight characters. Base64 of n bytes
		/// is 4*ceil(n/3) characters. A 4- to 6-digit number gives exactly 8, a 7- to 10-digit
		/// number gives 12 or 16 and is cut, and a 1- to 3-digit number gives only 4, which is why
		/// the short case is padded before the cut.
		/// </summary>
		private string GenerateDummyPassword()
		{
			// The generator is seeded from the tick count, so two dialogs built within the same
			// tick get the same placeholder text.
			System.Random ran = new System.Random(System.Environment.TickCount);
			string base64 = System.Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(ran.Next().ToString()));
			// This branch is only reached for numbers of 1 to 3 digits. Their 4 Base64 characters
			// plus the 8 appended ones make 12, and Substring keeps the first 8.
			if(base64.Length < 8) base64 = base64 + "12345678";
			return base64.Substring(0, 8);
		}
        /// <summary>
        /// The controls below come in one set per tab. Each set has a port list view, a group box
        /// that is enabled only while a row is selected, an Update button that writes the box back
        /// into that row, and a Reset button that restores the loaded values for the tab.
        /// </summary>
        private System.Windows.Forms.Button _btnOk;
        private System.Windows.Forms.Button _btnCancel;
        private System.Windows.Forms.TabControl _tab;
        // 基本設定
        private System.Windows.Forms.TabPage _tpBase;
        // TargetCheck設定
        private System.Windows.Forms.TabPage _tpConsoleWatch;
        private System.Windows.Forms.GroupBox _grpTargetCheck;
        private System.Windows.Forms.RadioButton _rbTargetCheck;
        private System.Windows.Forms.RadioButton _rbNoTargetCheck;
        private System.Windows.Forms.Label _lblCheckIntervalSecond;
        private System.Windows.Forms.TextBox _txtCheckInterval;
        private System.Windows.Forms.Label _lblCheckInterval;
        private System.Windows.Forms.Button _btnTargetCheckUpdate;
        // PING監視設定
        private System.Windows.Forms.TabPage _tpPingWatch;
        // 操作ログ取得設定
        private System.Windows.Forms.TabPage _tpOperationLog;
        // 機器情報取得設定
        private System.Windows.Forms.TabPage _tpNetworkInfo;
        // 操作ログ取得設定
        private System.Windows.Forms.GroupBox _grpOperationLog;
        private System.Windows.Forms.RadioButton _rbNoOperationLog;
        private System.Windows.Forms.ListView _lvOperationLog;
        private System.Windows.Forms.ListView _lvNetworkInfo;
        private System.Windows.Forms.Button _btnTargetCheckReset;
        private System.Windows.Forms.Button _btnPingCheckUpdate;
        private System.Windows.Forms.Button _btnOperationLogUpdate;
        private System.Windows.Forms.GroupBox _grpNetworkInfo;
        private System.Windows.Forms.RadioButton _rbNoNetworkInfo;
        private System.Windows.Forms.GroupBox _grpSetNetworkInfo;
        private System.Windows.Forms.TextBox _txtHours;
        private System.Windows.Forms.Button _btnNetworkInfoUpdate;
        private System.Windows.Forms.Button _btnBaseReset;
        private System.Windows.Forms.Button _btnBaseUpdate;
        private System.Windows.Forms.Button _btnOperationLogReset;
        private System.Windows.Forms.RadioButton _rbNoPingCheck;
        private System.Windows.Forms.Label _lblPingDestination;
        private System.Windows.Forms.Label _lblPingSuccessCountLabel;
        private System.Windows.Forms.Label _lblPingSuccessCount;
        private System.Windows.Forms.Label _lblPingCountLabel;
        private System.Windows.Forms.Label _lblPingCount;
        private System.Windows.Forms.Label _lblPingIntervalSecond;
        private System.Windows.Forms.Label _lblPingInterval;
        private System.Windows.Forms.Button _btnPingCheckReset;
        private System.Windows.Forms.Button _btnNetworkInfoReset;
        private System.Windows.Forms.Label _lblNIParameterInfo;
        private System.Windows.Forms.TextBox _txtMinutes;
        private System.Windows.Forms.Label _lblNISendMinute;
        private System.Windows.Forms.Label _lblNISendHour;
        private System.Windows.Forms.GroupBox _grpSetTargetCheck;
        private System.Windows.Forms.ColumnHeader _chTCPort;
        private System.Windows.Forms.ColumnHeader _chTCSetting;
        private System.Windows.Forms.ColumnHeader _chTCCheckInterval;
        private System.Windows.Forms.ListView _lvBase;
        private System.Windows.Forms.ColumnHeader _chBasePort;
        private System.Windows.Forms.ColumnHeader _chBaseTargetType;
        private System.Windows.Forms.ColumnHeader _chBaseTargetLoginName;
        private System.Windows.Forms.ColumnHeader _chBaseDescription;
        private System.Windows.Forms.GroupBox _grpBase;
        private System.Windows.Forms.TextBox _txtDescription;
        private System.Windows.Forms.Label _lblDescription;
        private System.Windows.Forms.TextBox _txtTargetEnablePassword;
        private System.Windows.Forms.TextBox _txtTargetLoginName;
        private System.Windows.Forms.ComboBox _cbTargetType;
        private System.Windows.Forms.Label _lblTargetEnablePassword;
        private System.Windows.Forms.Label _lblTargetPassword;
        private System.Windows.Forms.Label _lblTargetLoginName;
        private System.Windows.Forms.Label _lblTargetType;
        private System.Windows.Forms.ColumnHeader _chOLPort;
        private System.Windows.Forms.ColumnHeader _chOLSetting;
        private System.Windows.Forms.GroupBox _grpPingCheck;
        private System.Windows.Forms.GroupBox _grpSetPingCheck;
        private System.Windows.Forms.ComboBox _cbPingDestination;
        private System.Windows.Forms.TextBox _txtPingSuccessCount;
        private System.Windows.Forms.TextBox _txtPingCount;
        private System.Windows.Forms.TextBox _txtPingInterval;
        private System.Windows.Forms.ListView _lvPingCheck;
        private System.Windows.Forms.ColumnHeader _chPingPort;
        private System.Windows.Forms.ColumnHeader _chPingSetting;
        private System.Windows.Forms.ColumnHeader _chPingDestination;
        private System.Windows.Forms.ColumnHeader _chPingInterval;
        private System.Windows.Forms.ColumnHeader _chPingCount;
        private System.Windows.Forms.ColumnHeader _chPingSuccessCount;
        private System.Windows.Forms.ColumnHeader _chNIPort;
        private System.Windows.Forms.ColumnHeader _chNISetting;
        private System.Windows.Forms.ColumnHeader _chNIHours;
        private System.Windows.Forms.ColumnHeader _chNIMinutes;
        private System.Windows.Forms.TextBox _txtTargetTypeArgument;
        private System.Windows.Forms.Label _lblTargetTypeArgument;
		private System.Windows.Forms.ListView _lvTargetCheck;
		private System.Windows.Forms.ColumnHeader _chTCMethod;
		private System.Windows.Forms.TextBox _txtTargetLoginPassword;
		private System.Windows.Forms.CheckBox _chkDSR;
		private System.Windows.Forms.RadioButton _rbPingCheck;
		private System.Windows.Forms.RadioButton _rbOperationLog;
		private System.Windows.Forms.RadioButton _rbNetworkInfo;
		private System.Windows.Forms.Label _lblPasswordInfo;
		private System.Windows.Forms.Label _lblTargetTypeArgumentInfo;
		private System.Windows.Forms.CheckBox _chkBlankPassword;
		private System.Windows.Forms.CheckBox _chkBlankEnablePassword;

        /// <summary>
        /// 機能: 画面の初期化を行います
        /// 
        /// 引数: なし
        /// 
        /// 戻値: 作成されたダイアログ
        /// </summary>
        public TargetConfigDialog()
        {
            //
            // Windows フォーム デザイナ サポートに必須です
            //
            InitializeComponent();
            // InitUI must run after InitializeComponent because it rewrites texts and states on
            // the controls that method creates. No data is loaded yet, so the groups are only
            // cleared and disabled here.
            InitUI();
        }

        /// <summary>
        /// 機能: 画面を初期化します
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void InitUI()
        {
            // Labels are loaded first. The EnableXGroup(false, -1) calls below then overwrite the
            // group box captions with their ".Initial" strings, so the group texts set in
            // InitFormLabels never stay visible.
            InitFormLabels();
            _tpBase.BackColor = Tallelio.Guevara.ThemeUtil.TabPaneBackColor;
            _tpConsoleWatch.BackColor = Tallelio.Guevara.ThemeUtil.TabPaneBackColor;
            _tpPingWatch.BackColor = Tallelio.Guevara.ThemeUtil.TabPaneBackColor;
            _tpOperationLog.BackColor = Tallelio.Guevara.ThemeUtil.TabPaneBackColor;
            _tpNetworkInfo.BackColor = Tallelio.Guevara.ThemeUtil.TabPaneBackColor;
            // Each Clear call sets radio buttons and check boxes, which fires their CheckedChanged
            // handlers. For example, ClearBaseItemValue checks both blank-password boxes, and
            // their handlers empty and disable the password text boxes. The target type combo is
            // still empty at this point, so its FindString returns -1 and no type is selected.
            ClearBaseItemValue();
            ClearTargetCheckItemValue();
            ClearPingCheckItemValue();
            ClearOperationLogItemValue();
            ClearNetworkInfoItemValue();
            // The -1 port number is ignored, because EnableXGroup only formats the caption with
            // the port number when enable is true.
            EnableBaseGroup(false, -1);
            EnableTargetCheckGroup(false, -1);
            EnablePingCheckGroup(false, -1);
            EnableOperationLogGroup(false, -1);
            EnableNetworkInfoGroup(false, -1);
        }

        /// <summary>
        /// 機能: 画面上のラベルを初期化します
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void InitFormLabels()
        {
            // Every caption comes from the string table under a key made of the form name and
            // control name, replacing the literal texts from InitializeComponent. The group box
            // keys are used again later with a port number as a format argument.
            this.Text   = CommanderEnv.Strings.GetString("Form.TargetConfigDialog.Text");
            _btnTargetCheckUpdate.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._btnTargetCheckUpdate");
            _btnTargetCheckReset.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._btnTargetCheckReset");
            _btnBaseReset.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._btnBaseReset");
            _btnBaseUpdate.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._btnBaseUpdate");
            _btnPingCheckUpdate.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._btnPingCheckUpdate");
            _btnPingCheckReset.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._btnPingCheckReset");
            _btnOperationLogUpdate.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._btnOperationLogUpdate");
            _btnOperationLogReset.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._btnOperationLogReset");
            _btnNetworkInfoReset.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._btnNetworkInfoReset");
            _btnNetworkInfoUpdate.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._btnNetworkInfoUpdate");
            _chkDSR.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chkDSR");
            _chkBlankEnablePassword.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chkBlankEnablePassword");
            _chkBlankPassword.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chkBlankPassword");
            _chBasePort.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chBasePort");
            _chBaseTargetType.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chBaseTargetType");
            _chBaseTargetLoginName.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chBaseTargetLoginName");
            _chBaseDescription.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chBaseDescription");
            _chTCPort.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chTCPort");
            _chTCSetting.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chTCSetting");
            _chTCCheckInterval.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chTCCheckInterval");
            _chTCMethod.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chTCMethod");
            _chPingPort.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chPingPort");
            _chPingSetting.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chPingSetting");
            _chPingDestination.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chPingDestination");
            _chPingInterval.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chPingInterval");
            _chPingCount.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chPingCount");
            _chPingSuccessCount.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chPingSuccessCount");
            _chOLPort.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chOLPort");
            _chOLSetting.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chOLSetting");
            _chNIPort.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chNIPort");
            _chNISetting.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chNISetting");
            _chNIHours.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chNIHours");
            _chNIMinutes.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._chNIMinutes");
            _grpBase.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._grpBase");
            _grpTargetCheck.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._grpTargetCheck");
            _grpPingCheck.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._grpPingCheck");
            _grpOperationLog.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._grpOperationLog");
            _grpNetworkInfo.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._grpNetworkInfo");
            _lblCheckIntervalSecond.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblCheckIntervalSecond");
            _lblCheckInterval.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblCheckInterval");
            _lblPasswordInfo.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblPasswordInfo");
            _lblTargetTypeArgumentInfo.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblTargetTypeArgumentInfo");
            _lblTargetTypeArgument.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblTargetTypeArgument");
            _lblDescription.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblDescription");
            _lblTargetEnablePassword.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblTargetEnablePassword");
            _lblTargetPassword.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblTargetPassword");
            _lblTargetLoginName.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblTargetLoginName");
            _lblTargetType.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblTargetType");
            _lblPingDestination.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblPingDestination");
            _lblPingSuccessCountLabel.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblPingSuccessCountLabel");
            _lblPingSuccessCount.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblPingSuccessCount");
            _lblPingCountLabel.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblPingCountLabel");
            _lblPingCount.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblPingCount");
            _lblPingIntervalSecond.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblPingIntervalSecond");
            _lblPingInterval.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblPingInterval");
            _lblNIParameterInfo.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblNIParameterInfo");
            _lblNISendMinute.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblNISendMinute");
            _lblNISendHour.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._lblNISendHour");
            _rbTargetCheck.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._rbTargetCheck");
            _rbNoTargetCheck.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._rbNoTargetCheck");
            _rbPingCheck.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._rbPingCheck");
            _rbNoPingCheck.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._rbNoPingCheck");
            _rbOperationLog.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._rbOperationLog");
            _rbNoOperationLog.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._rbNoOperationLog");
            _rbNetworkInfo.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._rbNetworkInfo");
            _rbNoNetworkInfo.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._rbNoNetworkInfo");
            _tpBase.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._tpBase");
            _tpConsoleWatch.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._tpConsoleWatch");
            _tpPingWatch.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._tpPingWatch");
            _tpOperationLog.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._tpOperationLog");
            _tpNetworkInfo.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._tpNetworkInfo");
			// OK and Cancel use shared "Common" keys rather than keys specific to this form.
			_btnOk.Text = CommanderEnv.Strings.GetString("Common.OK");
			_btnCancel.Text = CommanderEnv.Strings.GetString("Common.Cancel");
        }

        /// <summary>
        /// 機能: 親ウィンドウを設定してモーダルでダイアログボックスを開きます
        /// 
        /// 引数: parent 親ウィンドウ
        /// 
        /// 戻値: ユーザーが [OK] をクリックすると DialogResult.OK を返しそれ以外の場合は DialogResult.Cancel を返します
        /// </summary>
        public System.Windows.Forms.DialogResult ShowDialog(IWin32Window parent)
        {
            // nRMCModel stays 0 for any model other than MP200, MP1200 and Unknown, and that 0 is
            // what TargetConfigData receives.
            int nRMCModel = 0;                    // ModelIndex

            // Only Unknown stops the dialog before anything is fetched. In that case the method
            // warns and returns Cancel without showing the form.
            RMCModel rmcModel = _rmc.Model;
            if (rmcModel == RMCModel.MP200)
            {
                nRMCModel = (int)RMCModel.MP200;
            }
            else if (rmcModel == RMCModel.MP1200)
            {
                nRMCModel = (int)RMCModel.MP1200;
            }
            else if (rmcModel == RMCModel.Unknown)
            {
                // 機種が不明な場合
                CommanderUtil.Warning(AlEnv.Frame, "Message.TargetConfigDialog.UnknownRMCModel");
                return DialogResult.Cancel;
            }

            // A new TargetConfigData is created on every call, so showing the dialog again starts
            // from freshly fetched data, not from edits made in an earlier showing.
            _data = new TargetConfigData(nRMCModel);
            TargetConfigGetTask task = new TargetConfigGetTask(_data, _rmc);
            try
            {
                // The fetch task runs as its own modal window owned by the main frame, and only an
                // OK result lets the dialog continue. Aborted and Error each get their own
                // warning. Any other non-OK status returns Cancel with no message.
                if (task.ShowDialog(AlEnv.Frame) != DialogResult.OK)
                {
                    if (task.Status == SyncScriptTaskWindow.TaskStatus.Aborted)
                        CommanderUtil.Warning(AlEnv.Frame, "Message.Common.ObtainingDataCancelled");
                    else if (task.Status == SyncScriptTaskWindow.TaskStatus.Error)
                        CommanderUtil.Warning(AlEnv.Frame, "Message.Common.ErrorOccurredWhileObtainingData");

                    return DialogResult.Cancel;
                }
                else
                {
                    // The title key is formatted with the RMC name, which replaces the plain title
                    // that InitFormLabels set.
                    this.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog.Text", _rmc.Name);
                    // This clone is the snapshot that every Reset handler copies from by port
                    // index, and that TargetConfigSetTask receives next to the edited _data.
                    _loadedData = (TargetConfigData)_data.Clone();
                    // The combo is refilled from the type names delivered with the data. Sorted is
                    // set after the items are added, which sorts them, so later FindString calls
                    // search the sorted list.
                    _cbTargetType.Items.Clear();
                    foreach (string targetTypeName in _data.TargetTypes)
                    {
                        _cbTargetType.Items.Add(targetTypeName);
                    }
                    _cbTargetType.Sorted = true;

                    // Replaces the sample rows that InitializeComponent put into the list views
                    // with one row per port on each tab.
                    SetDataToAllField();    // データをすべてのフィールドに設定する
                }
            }
            catch (Exception)
            {
                // Any exception from the fetch or from filling the controls lands here. The form
                // is not shown and Cancel is returned.
                CommanderUtil.Warning(AlEnv.Frame, "Message.Common.FailedToObtainingData");
                return DialogResult.Cancel;
            }

            // This point is reached only after a successful fetch. The form is then shown modally
            // over parent, while the warnings above are always owned by AlEnv.Frame.
            return base.ShowDialog(parent);
        }
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components is disposed only when disposing is true, that is, when the call comes
			// from Dispose() and not from finalization.
			if (disposing)
                if (components != null) 
                    components.Dispose();
			base.Dispose(disposing);
		}

        // すべてのフィールドへデータを設定する
        private void SetDataToAllField()
        {
            // All five tabs are rebuilt from the same Ports array. Each new row's PortInfo is the
            // very object in _data.Ports[i], so a row and _data share that object until the tab's
            // Update replaces it with a new one.
            _lvBase.Items.Clear();
            _lvTargetCheck.Items.Clear();
            _lvPingCheck.Items.Clear();
            _lvOperationLog.Items.Clear();
            _lvNetworkInfo.Items.Clear();

            // Rows are added in Ports order. _btnOk_Click relies on this, because it reads
            // Items[i] of every list as port i.
            for (int i = 0; i < _data.Ports.Length; i++)
            {
                _lvBase.Items.Add(new BaseListViewItem(_data.Ports[i]));
                _lvTargetCheck.Items.Add(new TargetCheckListViewItem(_data.Ports[i]));
                _lvPingCheck.Items.Add(new PingCheckListViewItem(_data.Ports[i]));
                _lvOperationLog.Items.Add(new OperationLogListViewItem(_data.Ports[i]));
                _lvNetworkInfo.Items.Add(new NetworkInfoListViewItem(_data.Ports[i]));
            }
        }

		#region コントローラの実装
        // シリアルポート情報
        private RMC _rmc = null;
        /// <summary>
        /// _data is the working copy. The fetch task fills it, Reset writes into it, OK copies the
        /// rows into it, and it is sent to TargetConfigSetTask.
        /// </summary>
        private TargetConfigData _data = null;
        /// <summary>
        /// _loadedData is the snapshot cloned right after the fetch. The Reset handlers read it at
        /// the same index as _data, so both must keep the same port order.
        /// </summary>
        private TargetConfigData _loadedData = null;
        /// <summary>
        /// _dummyPassword is shown in a password box when the port is not set to blank but its
        /// password value here is null. The update handlers turn this text back into null.
        /// </summary>
        private string _dummyPassword;
        /// <summary>
        /// The selected row on each tab, or null when none is selected. The Update handlers replace
        /// its PortInfo, and the password focus handlers read it.
        /// </summary>
        private BaseListViewItem _currentBaseListViewItem = null;
        private TargetCheckListViewItem _currentTargetCheckListViewItem = null;
        private PingCheckListViewItem _currentPingCheckListViewItem = null;
        private OperationLogListViewItem _currentOperationLogListViewItem = null;
        private NetworkInfoListViewItem _currentNetworkInfoListViewItem = null;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
        {
			System.Windows.Forms.ListViewItem listViewItem1 = new System.Windows.Forms.ListViewItem(new string[] {
																													 "COM1",
																													 "する",
																													 "120 秒"}, -1);
			System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem(new string[] {
																													 "COM1",
																													 "cisco",
																													 "rmc",
																													 "Cisco 2501"}, -1);
			System.Windows.Forms.ListViewItem listViewItem3 = new System.Windows.Forms.ListViewItem(new string[] {
																													 "COM2",
																													 "extreme",
																													 "admin",
																													 "Summit 48i"}, -1);
			System.Windows.Forms.ListViewItem listViewItem4 = new System.Windows.Forms.ListViewItem(new string[] {
																													 "COM1",
																													 "する",
																													 "192.168.100.254",
																													 "10 秒",
																													 "3 回",
																													 "2 回"}, -1);
			System.Windows.Forms.ListViewItem listViewItem5 = new System.Windows.Forms.ListViewItem(new string[] {
																													 "COM1",
																													 "取る"}, -1);
			System.Windows.Forms.ListViewItem listViewItem6 = new System.Windows.Forms.ListViewItem(new string[] {
																													 "COM1",
																													 "する",
																													 "120 秒"}, -1);
			this._grpTargetCheck = new System.Windows.Forms.GroupBox();
			this._rbTargetCheck = new System.Windows.Forms.RadioButton();
			this._rbNoTargetCheck = new System.Windows.Forms.RadioButton();
			this._grpSetTargetCheck = new System.Windows.Forms.GroupBox();
			this._chkDSR = new System.Windows.Forms.CheckBox();
			this._lblCheckIntervalSecond = new System.Windows.Forms.Label();
			this._txtCheckInterval = new System.Windows.Forms.TextBox();
			this._lblCheckInterval = new System.Windows.Forms.Label();
			this._btnTargetCheckUpdate = new System.Windows.Forms.Button();
			this._btnOk = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._lvTargetCheck = new System.Windows.Forms.ListView();
			this._chTCPort = new System.Windows.Forms.ColumnHeader();
			this._chTCSetting = new System.Windows.Forms.ColumnHeader();
			this._chTCCheckInterval = new System.Windows.Forms.ColumnHeader();
			this._chTCMethod = new System.Windows.Forms.ColumnHeader();
			this._btnTargetCheckReset = new System.Windows.Forms.Button();
			this._tab = new System.Windows.Forms.TabControl();
			this._tpBase = new System.Windows.Forms.TabPage();
			this._lvBase = new System.Windows.Forms.ListView();
			this._chBasePort = new System.Windows.Forms.ColumnHeader();
			this._chBaseTargetType = new System.Windows.Forms.ColumnHeader();
			this._chBaseTargetLoginName = new System.Windows.Forms.ColumnHeader();
			this._chBaseDescription = new System.Windows.Forms.ColumnHeader();
			this._btnBaseReset = new System.Windows.Forms.Button();
			this._grpBase = new System.Windows.Forms.GroupBox();
			this._chkBlankEnablePassword = new System.Windows.Forms.CheckBox();
			this._chkBlankPassword = new System.Windows.Forms.CheckBox();
			this._lblPasswordInfo = new System.Windows.Forms.Label();
			this._lblTargetTypeArgumentInfo = new System.Windows.Forms.Label();
			this._txtTargetTypeArgument = new System.Windows.Forms.TextBox();
			this._lblTargetTypeArgument = new System.Windows.Forms.Label();
			this._txtDescription = new System.Windows.Forms.TextBox();
			this._lblDescription = new System.Windows.Forms.Label();
			this._txtTargetEnablePassword = new System.Windows.Forms.TextBox();
			this._txtTargetLoginPassword = new System.Windows.Forms.TextBox();
			this._txtTargetLoginName = new System.Windows.Forms.TextBox();
			this._cbTargetType = new System.Windows.Forms.ComboBox();
			this._lblTargetEnablePassword = new System.Windows.Forms.Label();
			this._lblTargetPassword = new System.Windows.Forms.Label();
			this._lblTargetLoginName = new System.Windows.Forms.Label();
			this._lblTargetType = new System.Windows.Forms.Label();
			this._btnBaseUpdate = new System.Windows.Forms.Button();
			this._tpConsoleWatch = new System.Windows.Forms.TabPage();
			this._tpPingWatch = new System.Windows.Forms.TabPage();
			this._grpPingCheck = new System.Windows.Forms.GroupBox();
			this._rbPingCheck = new System.Windows.Forms.RadioButton();
			this._rbNoPingCheck = new System.Windows.Forms.RadioButton();
			this._grpSetPingCheck = new System.Windows.Forms.GroupBox();
			this._lblPingDestination = new System.Windows.Forms.Label();
			this._cbPingDestination = new System.Windows.Forms.ComboBox();
			this._lblPingSuccessCountLabel = new System.Windows.Forms.Label();
			this._txtPingSuccessCount = new System.Windows.Forms.TextBox();
			this._lblPingSuccessCount = new System.Windows.Forms.Label();
			this._lblPingCountLabel = new System.Windows.Forms.Label();
			this._txtPingCount = new System.Windows.Forms.TextBox();
			this._lblPingCount = new System.Windows.Forms.Label();
			this._lblPingIntervalSecond = new System.Windows.Forms.Label();
			this._txtPingInterval = new System.Windows.Forms.TextBox();
			this._lblPingInterval = new System.Windows.Forms.Label();
			this._btnPingCheckUpdate = new System.Windows.Forms.Button();
			this._lvPingCheck = new System.Windows.Forms.ListView();
			this._chPingPort = new System.Windows.Forms.ColumnHeader();
			this._chPingSetting = new System.Windows.Forms.ColumnHeader();
			this._chPingDestination = new System.Windows.Forms.ColumnHeader();
			this._chPingInterval = new System.Windows.Forms.ColumnHeader();
			this._chPingCount = new System.Windows.Forms.ColumnHeader();
			this._chPingSuccessCount = new System.Windows.Forms.ColumnHeader();
			this._btnPingCheckReset = new System.Windows.Forms.Button();
			this._tpOperationLog = new System.Windows.Forms.TabPage();
			this._grpOperationLog = new System.Windows.Forms.GroupBox();
			this._rbOperationLog = new System.Windows.Forms.RadioButton();
			this._rbNoOperationLog = new System.Windows.Forms.RadioButton();
			this._btnOperationLogUpdate = new System.Windows.Forms.Button();
			this._lvOperationLog = new System.Windows.Forms.ListView();
			this._chOLPort = new System.Windows.Forms.ColumnHeader();
			this._chOLSetting = new System.Windows.Forms.ColumnHeader();
			this._btnOperationLogReset = new System.Windows.Forms.Button();
			this._tpNetworkInfo = new System.Windows.Forms.TabPage();
			this._lvNetworkInfo = new System.Windows.Forms.ListView();
			this._chNIPort = new System.Windows.Forms.ColumnHeader();
			this._chNISetting = new System.Windows.Forms.ColumnHeader();
			this._chNIHours = new System.Windows.Forms.ColumnHeader();
			this._chNIMinutes = new System.Windows.Forms.ColumnHeader();
			this._btnNetworkInfoReset = new System.Windows.Forms.Button();
			this._grpNetworkInfo = new System.Windows.Forms.GroupBox();
			this._rbNetworkInfo = new System.Windows.Forms.RadioButton();
			this._rbNoNetworkInfo = new System.Windows.Forms.RadioButton();
			this._grpSetNetworkInfo = new System.Windows.Forms.GroupBox();
			this._lblNIParameterInfo = new System.Windows.Forms.Label();
			this._txtMinutes = new System.Windows.Forms.TextBox();
			this._lblNISendMinute = new System.Windows.Forms.Label();
			this._txtHours = new System.Windows.Forms.TextBox();
			this._lblNISendHour = new System.Windows.Forms.Label();
			this._btnNetworkInfoUpdate = new System.Windows.Forms.Button();
			this._grpTargetCheck.SuspendLayout();
			this._grpSetTargetCheck.SuspendLayout();
			this._tab.SuspendLayout();
			this._tpBase.SuspendLayout();
			this._grpBase.SuspendLayout();
			this._tpConsoleWatch.SuspendLayout();
			this._tpPingWatch.SuspendLayout();
			this._grpPingCheck.SuspendLayout();
			this._grpSetPingCheck.SuspendLayout();
			this._tpOperationLog.SuspendLayout();
			this._grpOperationLog.SuspendLayout();
			this._tpNetworkInfo.SuspendLayout();
			this._grpNetworkInfo.SuspendLayout();
			this._grpSetNetworkInfo.SuspendLayout();
			this.SuspendLayout();
			// 
			// _grpTargetCheck
			// 
			this._grpTargetCheck.Controls.Add(this._rbTargetCheck);
			this._grpTargetCheck.Controls.Add(this._rbNoTargetCheck);
			this._grpTargetCheck.Controls.Add(this._grpSetTargetCheck);
			this._grpTargetCheck.Controls.Add(this._btnTargetCheckUpdate);
			this._grpTargetCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpTargetCheck.Location = new System.Drawing.Point(8, 208);
			this._grpTargetCheck.Name = "_grpTargetCheck";
			this._grpTargetCheck.Size = new System.Drawing.Size(448, 120);
			this._grpTargetCheck.TabIndex = 2;
			this._grpTargetCheck.TabStop = false;
			this._grpTargetCheck.Text = "コンソール監視(Target-Check)設定";
			// 
			// _rbTargetCheck
			// 
			this._rbTargetCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbTargetCheck.Location = new System.Drawing.Point(16, 35);
			this._rbTargetCheck.Name = "_rbTargetCheck";
			this._rbTargetCheck.Size = new System.Drawing.Size(192, 24);
			this._rbTargetCheck.TabIndex = 1;
			this._rbTargetCheck.Text = "コンソール監視をする";
			this._rbTargetCheck.CheckedChanged += new System.EventHandler(this._rbTargetCheck_CheckedChanged);
			// 
			// _rbNoTargetCheck
			// 
			this._rbNoTargetCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbNoTargetCheck.Location = new System.Drawing.Point(16, 14);
			this._rbNoTargetCheck.Name = "_rbNoTargetCheck";
			this._rbNoTargetCheck.Size = new System.Drawing.Size(192, 24);
			this._rbNoTargetCheck.TabIndex = 0;
			this._rbNoTargetCheck.Text = "コンソール監視をしない";
			this._rbNoTargetCheck.CheckedChanged += new System.EventHandler(this._rbNoTargetCheck_CheckedChanged);
			// 
			// _grpSetTargetCheck
			// 
			this._grpSetTargetCheck.Controls.Add(this._chkDSR);
			this._grpSetTargetCheck.Controls.Add(this._lblCheckIntervalSecond);
			this._grpSetTargetCheck.Controls.Add(this._txtCheckInterval);
			this._grpSetTargetCheck.Controls.Add(this._lblCheckInterval);
			this._grpSetTargetCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpSetTargetCheck.Location = new System.Drawing.Point(8, 40);
			this._grpSetTargetCheck.Name = "_grpSetTargetCheck";
			this._grpSetTargetCheck.Size = new System.Drawing.Size(432, 72);
			this._grpSetTargetCheck.TabIndex = 2;
			this._grpSetTargetCheck.TabStop = false;
			// 
			// _chkDSR
			// 
			this._chkDSR.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkDSR.Location = new System.Drawing.Point(16, 40);
			this._chkDSR.Name = "_chkDSR";
			this._chkDSR.Size = new System.Drawing.Size(264, 24);
			this._chkDSR.TabIndex = 2;
			this._chkDSR.Text = "DSR信号による監視を行う(&D)";
			this._chkDSR.Visible = false;
			// 
			// _lblCheckIntervalSecond
			// 
			this._lblCheckIntervalSecond.Location = new System.Drawing.Point(184, 23);
			this._lblCheckIntervalSecond.Name = "_lblCheckIntervalSecond";
			this._lblCheckIntervalSecond.Size = new System.Drawing.Size(72, 16);
			this._lblCheckIntervalSecond.TabIndex = 2;
			this._lblCheckIntervalSecond.Text = "分";
			// 
			// _txtCheckInterval
			// 
			this._txtCheckInterval.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtCheckInterval.Location = new System.Drawing.Point(128, 19);
			this._txtCheckInterval.MaxLength = 3;
			this._txtCheckInterval.Name = "_txtCheckInterval";
			this._txtCheckInterval.Size = new System.Drawing.Size(48, 19);
			this._txtCheckInterval.TabIndex = 1;
			this._txtCheckInterval.Text = "120";
			this._txtCheckInterval.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// _lblCheckInterval
			// 
			this._lblCheckInterval.Location = new System.Drawing.Point(16, 23);
			this._lblCheckInterval.Name = "_lblCheckInterval";
			this._lblCheckInterval.Size = new System.Drawing.Size(100, 16);
			this._lblCheckInterval.TabIndex = 0;
			this._lblCheckInterval.Text = "チェック間隔(&I):";
			// 
			// _btnTargetCheckUpdate
			// 
			this._btnTargetCheckUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnTargetCheckUpdate.Location = new System.Drawing.Point(364, 16);
			this._btnTargetCheckUpdate.Name = "_btnTargetCheckUpdate";
			this._btnTargetCheckUpdate.TabIndex = 3;
			this._btnTargetCheckUpdate.Text = "更新(&U)";
			this._btnTargetCheckUpdate.Click += new System.EventHandler(this._btnTargetCheckUpdate_Click);
			// 
			// _btnOk
			// 
			this._btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnOk.Location = new System.Drawing.Point(312, 440);
			this._btnOk.Name = "_btnOk";
			this._btnOk.TabIndex = 1;
			this._btnOk.Text = "OK";
			this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnCancel.Location = new System.Drawing.Point(400, 440);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.TabIndex = 2;
			this._btnCancel.Text = "キャンセル";
			// 
			// _lvTargetCheck
			// 
			this._lvTargetCheck.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this._chTCPort,
																							  this._chTCSetting,
																							  this._chTCCheckInterval,
																							  this._chTCMethod});
			this._lvTargetCheck.FullRowSelect = true;
			this._lvTargetCheck.GridLines = true;
			this._lvTargetCheck.HideSelection = false;
			this._lvTargetCheck.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																							listViewItem1});
			this._lvTargetCheck.Location = new System.Drawing.Point(8, 8);
			this._lvTargetCheck.MultiSelect = false;
			this._lvTargetCheck.Name = "_lvTargetCheck";
			this._lvTargetCheck.Size = new System.Drawing.Size(448, 160);
			this._lvTargetCheck.TabIndex = 0;
			this._lvTargetCheck.View = System.Windows.Forms.View.Details;
			this._lvTargetCheck.SelectedIndexChanged += new System.EventHandler(this._lvTargetCheck_SelectedIndexChanged);
			// 
			// _chTCPort
			// 
			this._chTCPort.Text = "ポート";
			this._chTCPort.Width = 52;
			// 
			// _chTCSetting
			// 
			this._chTCSetting.Text = "監視";
			this._chTCSetting.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._chTCSetting.Width = 50;
			// 
			// _chTCCheckInterval
			// 
			this._chTCCheckInterval.Text = "チェック間隔";
			this._chTCCheckInterval.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._chTCCheckInterval.Width = 75;
			// 
			// _chTCMethod
			// 
			this._chTCMethod.Text = "監視方式";
			this._chTCMethod.Width = 100;
			// 
			// _btnTargetCheckReset
			// 
			this._btnTargetCheckReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnTargetCheckReset.Location = new System.Drawing.Point(320, 176);
			this._btnTargetCheckReset.Name = "_btnTargetCheckReset";
			this._btnTargetCheckReset.Size = new System.Drawing.Size(136, 23);
			this._btnTargetCheckReset.TabIndex = 1;
			this._btnTargetCheckReset.Text = "変更前の状態に戻す(&R)";
			this._btnTargetCheckReset.Click += new System.EventHandler(this._btnTargetCheckReset_Click);
			// 
			// _tab
			// 
			this._tab.Controls.Add(this._tpBase);
			this._tab.Controls.Add(this._tpConsoleWatch);
			this._tab.Controls.Add(this._tpPingWatch);
			this._tab.Controls.Add(this._tpOperationLog);
			this._tab.Controls.Add(this._tpNetworkInfo);
			this._tab.Location = new System.Drawing.Point(8, 8);
			this._tab.Name = "_tab";
			this._tab.SelectedIndex = 0;
			this._tab.Size = new System.Drawing.Size(472, 424);
			this._tab.TabIndex = 0;
			// 
			// _tpBase
			// 
			this._tpBase.Controls.Add(this._lvBase);
			this._tpBase.Controls.Add(this._btnBaseReset);
			this._tpBase.Controls.Add(this._grpBase);
			this._tpBase.Location = new System.Drawing.Point(4, 21);
			this._tpBase.Name = "_tpBase";
			this._tpBase.Size = new System.Drawing.Size(464, 399);
			this._tpBase.TabIndex = 2;
			this._tpBase.Text = "基本設定";
			// 
			// _lvBase
			// 
			this._lvBase.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					   this._chBasePort,
																					   this._chBaseTargetType,
																					   this._chBaseTargetLoginName,
																					   this._chBaseDescription});
			this._lvBase.FullRowSelect = true;
			this._lvBase.GridLines = true;
			this._lvBase.HideSelection = false;
			this._lvBase.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																					 listViewItem2,
																					 listViewItem3});
			this._lvBase.Location = new System.Drawing.Point(8, 8);
			this._lvBase.MultiSelect = false;
			this._lvBase.Name = "_lvBase";
			this._lvBase.Size = new System.Drawing.Size(448, 160);
			this._lvBase.TabIndex = 0;
			this._lvBase.View = System.Windows.Forms.View.Details;
			this._lvBase.SelectedIndexChanged += new System.EventHandler(this._lvBase_SelectedIndexChanged);
			// 
			// _chBasePort
			// 
			this._chBasePort.Text = "ポート";
			this._chBasePort.Width = 52;
			// 
			// _chBaseTargetType
			// 
			this._chBaseTargetType.Text = "ターゲットタイプ";
			this._chBaseTargetType.Width = 85;
			// 
			// _chBaseTargetLoginName
			// 
			this._chBaseTargetLoginName.Text = "ログイン名";
			this._chBaseTargetLoginName.Width = 74;
			// 
			// _chBaseDescription
			// 
			this._chBaseDescription.Text = "説明";
			this._chBaseDescription.Width = 205;
			// 
			// _btnBaseReset
			// 
			this._btnBaseReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnBaseReset.Location = new System.Drawing.Point(320, 176);
			this._btnBaseReset.Name = "_btnBaseReset";
			this._btnBaseReset.Size = new System.Drawing.Size(136, 23);
			this._btnBaseReset.TabIndex = 1;
			this._btnBaseReset.Text = "変更前の状態に戻す(&R)";
			this._btnBaseReset.Click += new System.EventHandler(this._btnBaseReset_Click);
			// 
			// _grpBase
			// 
			this._grpBase.Controls.Add(this._chkBlankEnablePassword);
			this._grpBase.Controls.Add(this._chkBlankPassword);
			this._grpBase.Controls.Add(this._lblPasswordInfo);
			this._grpBase.Controls.Add(this._lblTargetTypeArgumentInfo);
			this._grpBase.Controls.Add(this._txtTargetTypeArgument);
			this._grpBase.Controls.Add(this._lblTargetTypeArgument);
			this._grpBase.Controls.Add(this._txtDescription);
			this._grpBase.Controls.Add(this._lblDescription);
			this._grpBase.Controls.Add(this._txtTargetEnablePassword);
			this._grpBase.Controls.Add(this._txtTargetLoginPassword);
			this._grpBase.Controls.Add(this._txtTargetLoginName);
			this._grpBase.Controls.Add(this._cbTargetType);
			this._grpBase.Controls.Add(this._lblTargetEnablePassword);
			this._grpBase.Controls.Add(this._lblTargetPassword);
			this._grpBase.Controls.Add(this._lblTargetLoginName);
			this._grpBase.Controls.Add(this._lblTargetType);
			this._grpBase.Controls.Add(this._btnBaseUpdate);
			this._grpBase.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpBase.Location = new System.Drawing.Point(8, 208);
			this._grpBase.Name = "_grpBase";
			this._grpBase.Size = new System.Drawing.Size(448, 184);
			this._grpBase.TabIndex = 2;
			this._grpBase.TabStop = false;
			this._grpBase.Text = "ターゲットの基本設定";
			// 
			// _chkBlankEnablePassword
			// 
			this._chkBlankEnablePassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkBlankEnablePassword.Location = new System.Drawing.Point(248, 110);
			this._chkBlankEnablePassword.Name = "_chkBlankEnablePassword";
			this._chkBlankEnablePassword.Size = new System.Drawing.Size(184, 24);
			this._chkBlankEnablePassword.TabIndex = 9;
			this._chkBlankEnablePassword.Text = "空の特権パスワードを設定(&Z)";
			this._chkBlankEnablePassword.CheckedChanged += new System.EventHandler(this._chkBlankEnablePassword_CheckedChanged);
			// 
			// _chkBlankPassword
			// 
			this._chkBlankPassword.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkBlankPassword.Location = new System.Drawing.Point(248, 86);
			this._chkBlankPassword.Name = "_chkBlankPassword";
			this._chkBlankPassword.Size = new System.Drawing.Size(184, 24);
			this._chkBlankPassword.TabIndex = 6;
			this._chkBlankPassword.Text = "空のパスワードを設定(&Y)";
			this._chkBlankPassword.CheckedChanged += new System.EventHandler(this._chkBlankPassword_CheckedChanged);
			// 
			// _lblPasswordInfo
			// 
			this._lblPasswordInfo.Enabled = false;
			this._lblPasswordInfo.Location = new System.Drawing.Point(16, 163);
			this._lblPasswordInfo.Name = "_lblPasswordInfo";
			this._lblPasswordInfo.Size = new System.Drawing.Size(416, 16);
			this._lblPasswordInfo.TabIndex = 81;
			this._lblPasswordInfo.Text = "※パスワード・特権パスワードは、変更する場合のみ入力してください。";
			this._lblPasswordInfo.Visible = false;
			// 
			// _lblTargetTypeArgumentInfo
			// 
			this._lblTargetTypeArgumentInfo.Location = new System.Drawing.Point(248, 140);
			this._lblTargetTypeArgumentInfo.Name = "_lblTargetTypeArgumentInfo";
			this._lblTargetTypeArgumentInfo.Size = new System.Drawing.Size(184, 16);
			this._lblTargetTypeArgumentInfo.TabIndex = 80;
			this._lblTargetTypeArgumentInfo.Text = "※通常は空欄のままにしてください。";
			// 
			// _txtTargetTypeArgument
			// 
			this._txtTargetTypeArgument.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtTargetTypeArgument.Location = new System.Drawing.Point(128, 136);
			this._txtTargetTypeArgument.Name = "_txtTargetTypeArgument";
			this._txtTargetTypeArgument.Size = new System.Drawing.Size(112, 19);
			this._txtTargetTypeArgument.TabIndex = 13;
			this._txtTargetTypeArgument.Text = "";
			// 
			// _lblTargetTypeArgument
			// 
			this._lblTargetTypeArgument.Location = new System.Drawing.Point(16, 140);
			this._lblTargetTypeArgument.Name = "_lblTargetTypeArgument";
			this._lblTargetTypeArgument.Size = new System.Drawing.Size(100, 16);
			this._lblTargetTypeArgument.TabIndex = 12;
			this._lblTargetTypeArgument.Text = "引数(&A):";
			// 
			// _txtDescription
			// 
			this._txtDescription.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtDescription.Location = new System.Drawing.Point(128, 16);
			this._txtDescription.MaxLength = 100;
			this._txtDescription.Name = "_txtDescription";
			this._txtDescription.Size = new System.Drawing.Size(312, 19);
			this._txtDescription.TabIndex = 1;
			this._txtDescription.Text = "";
			// 
			// _lblDescription
			// 
			this._lblDescription.Location = new System.Drawing.Point(16, 20);
			this._lblDescription.Name = "_lblDescription";
			this._lblDescription.Size = new System.Drawing.Size(100, 16);
			this._lblDescription.TabIndex = 0;
			this._lblDescription.Text = "説明(&D):";
			// 
			// _txtTargetEnablePassword
			// 
			this._txtTargetEnablePassword.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtTargetEnablePassword.Location = new System.Drawing.Point(128, 111);
			this._txtTargetEnablePassword.Name = "_txtTargetEnablePassword";
			this._txtTargetEnablePassword.PasswordChar = '*';
			this._txtTargetEnablePassword.Size = new System.Drawing.Size(112, 19);
			this._txtTargetEnablePassword.TabIndex = 11;
			this._txtTargetEnablePassword.Text = "";
			this._txtTargetEnablePassword.LostFocus += new System.EventHandler(this._txtTargetEnablePassword_LostFocus);
			this._txtTargetEnablePassword.GotFocus += new System.EventHandler(this._txtTargetEnablePassword_GotFocus);
			// 
			// _txtTargetLoginPassword
			// 
			this._txtTargetLoginPassword.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtTargetLoginPassword.Location = new System.Drawing.Point(128, 87);
			this._txtTargetLoginPassword.Name = "_txtTargetLoginPassword";
			this._txtTargetLoginPassword.PasswordChar = '*';
			this._txtTargetLoginPassword.Size = new System.Drawing.Size(112, 19);
			this._txtTargetLoginPassword.TabIndex = 8;
			this._txtTargetLoginPassword.Text = "";
			this._txtTargetLoginPassword.LostFocus += new System.EventHandler(this._txtTargetLoginPassword_LostFocus);
			this._txtTargetLoginPassword.GotFocus += new System.EventHandler(this._txtTargetLoginPassword_GotFocus);
			// 
			// _txtTargetLoginName
			// 
			this._txtTargetLoginName.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtTargetLoginName.Location = new System.Drawing.Point(128, 64);
			this._txtTargetLoginName.Name = "_txtTargetLoginName";
			this._txtTargetLoginName.Size = new System.Drawing.Size(112, 19);
			this._txtTargetLoginName.TabIndex = 5;
			this._txtTargetLoginName.Text = "";
			// 
			// _cbTargetType
			// 
			this._cbTargetType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbTargetType.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._cbTargetType.Location = new System.Drawing.Point(128, 40);
			this._cbTargetType.Name = "_cbTargetType";
			this._cbTargetType.Size = new System.Drawing.Size(112, 20);
			this._cbTargetType.TabIndex = 3;
			this._cbTargetType.SelectedIndexChanged += new System.EventHandler(this._cbTargetType_SelectedIndexChanged);
			// 
			// _lblTargetEnablePassword
			// 
			this._lblTargetEnablePassword.Location = new System.Drawing.Point(16, 116);
			this._lblTargetEnablePassword.Name = "_lblTargetEnablePassword";
			this._lblTargetEnablePassword.Size = new System.Drawing.Size(100, 16);
			this._lblTargetEnablePassword.TabIndex = 10;
			this._lblTargetEnablePassword.Text = "特権パスワード(&S):";
			// 
			// _lblTargetPassword
			// 
			this._lblTargetPassword.Location = new System.Drawing.Point(16, 92);
			this._lblTargetPassword.Name = "_lblTargetPassword";
			this._lblTargetPassword.Size = new System.Drawing.Size(100, 16);
			this._lblTargetPassword.TabIndex = 7;
			this._lblTargetPassword.Text = "パスワード(&P):";
			// 
			// _lblTargetLoginName
			// 
			this._lblTargetLoginName.Location = new System.Drawing.Point(16, 68);
			this._lblTargetLoginName.Name = "_lblTargetLoginName";
			this._lblTargetLoginName.Size = new System.Drawing.Size(100, 16);
			this._lblTargetLoginName.TabIndex = 4;
			this._lblTargetLoginName.Text = "ログイン名(&N):";
			// 
			// _lblTargetType
			// 
			this._lblTargetType.Location = new System.Drawing.Point(16, 44);
			this._lblTargetType.Name = "_lblTargetType";
			this._lblTargetType.Size = new System.Drawing.Size(100, 16);
			this._lblTargetType.TabIndex = 2;
			this._lblTargetType.Text = "ターゲットタイプ(&T):";
			// 
			// _btnBaseUpdate
			// 
			this._btnBaseUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnBaseUpdate.Location = new System.Drawing.Point(364, 40);
			this._btnBaseUpdate.Name = "_btnBaseUpdate";
			this._btnBaseUpdate.TabIndex = 14;
			this._btnBaseUpdate.Text = "更新(&U)";
			this._btnBaseUpdate.Click += new System.EventHandler(this._btnBaseUpdate_Click);
			// 
			// _tpConsoleWatch
			// 
			this._tpConsoleWatch.Controls.Add(this._lvTargetCheck);
			this._tpConsoleWatch.Controls.Add(this._btnTargetCheckReset);
			this._tpConsoleWatch.Controls.Add(this._grpTargetCheck);
			this._tpConsoleWatch.Location = new System.Drawing.Point(4, 21);
			this._tpConsoleWatch.Name = "_tpConsoleWatch";
			this._tpConsoleWatch.Size = new System.Drawing.Size(464, 399);
			this._tpConsoleWatch.TabIndex = 0;
			this._tpConsoleWatch.Text = "コンソール監視";
			// 
			// _tpPingWatch
			// 
			this._tpPingWatch.Controls.Add(this._grpPingCheck);
			this._tpPingWatch.Controls.Add(this._lvPingCheck);
			this._tpPingWatch.Controls.Add(this._btnPingCheckReset);
			this._tpPingWatch.Location = new System.Drawing.Point(4, 21);
			this._tpPingWatch.Name = "_tpPingWatch";
			this._tpPingWatch.Size = new System.Drawing.Size(464, 399);
			this._tpPingWatch.TabIndex = 1;
			this._tpPingWatch.Text = "PING監視";
			// 
			// _grpPingCheck
			// 
			this._grpPingCheck.Controls.Add(this._rbPingCheck);
			this._grpPingCheck.Controls.Add(this._rbNoPingCheck);
			this._grpPingCheck.Controls.Add(this._grpSetPingCheck);
			this._grpPingCheck.Controls.Add(this._btnPingCheckUpdate);
			this._grpPingCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpPingCheck.Location = new System.Drawing.Point(8, 208);
			this._grpPingCheck.Name = "_grpPingCheck";
			this._grpPingCheck.Size = new System.Drawing.Size(448, 168);
			this._grpPingCheck.TabIndex = 2;
			this._grpPingCheck.TabStop = false;
			this._grpPingCheck.Text = "PING監視(Target-Ping-Check)設定";
			// 
			// _rbPingCheck
			// 
			this._rbPingCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbPingCheck.Location = new System.Drawing.Point(16, 35);
			this._rbPingCheck.Name = "_rbPingCheck";
			this._rbPingCheck.Size = new System.Drawing.Size(152, 24);
			this._rbPingCheck.TabIndex = 1;
			this._rbPingCheck.Text = "PING監視をする";
			this._rbPingCheck.CheckedChanged += new System.EventHandler(this._rbPingCheck_CheckedChanged);
			// 
			// _rbNoPingCheck
			// 
			this._rbNoPingCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbNoPingCheck.Location = new System.Drawing.Point(16, 14);
			this._rbNoPingCheck.Name = "_rbNoPingCheck";
			this._rbNoPingCheck.Size = new System.Drawing.Size(152, 24);
			this._rbNoPingCheck.TabIndex = 0;
			this._rbNoPingCheck.Text = "PING監視をしない";
			this._rbNoPingCheck.CheckedChanged += new System.EventHandler(this._rbNoPingCheck_CheckedChanged);
			// 
			// _grpSetPingCheck
			// 
			this._grpSetPingCheck.Controls.Add(this._lblPingDestination);
			this._grpSetPingCheck.Controls.Add(this._cbPingDestination);
			this._grpSetPingCheck.Controls.Add(this._lblPingSuccessCountLabel);
			this._grpSetPingCheck.Controls.Add(this._txtPingSuccessCount);
			this._grpSetPingCheck.Controls.Add(this._lblPingSuccessCount);
			this._grpSetPingCheck.Controls.Add(this._lblPingCountLabel);
			this._grpSetPingCheck.Controls.Add(this._txtPingCount);
			this._grpSetPingCheck.Controls.Add(this._lblPingCount);
			this._grpSetPingCheck.Controls.Add(this._lblPingIntervalSecond);
			this._grpSetPingCheck.Controls.Add(this._txtPingInterval);
			this._grpSetPingCheck.Controls.Add(this._lblPingInterval);
			this._grpSetPingCheck.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpSetPingCheck.Location = new System.Drawing.Point(8, 40);
			this._grpSetPingCheck.Name = "_grpSetPingCheck";
			this._grpSetPingCheck.Size = new System.Drawing.Size(432, 120);
			this._grpSetPingCheck.TabIndex = 2;
			this._grpSetPingCheck.TabStop = false;
			// 
			// _lblPingDestination
			// 
			this._lblPingDestination.Location = new System.Drawing.Point(16, 24);
			this._lblPingDestination.Name = "_lblPingDestination";
			this._lblPingDestination.Size = new System.Drawing.Size(100, 16);
			this._lblPingDestination.TabIndex = 0;
			this._lblPingDestination.Text = "送信先(&D):";
			// 
			// _cbPingDestination
			// 
			this._cbPingDestination.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._cbPingDestination.Location = new System.Drawing.Point(128, 19);
			this._cbPingDestination.MaxLength = 100;
			this._cbPingDestination.Name = "_cbPingDestination";
			this._cbPingDestination.Size = new System.Drawing.Size(184, 20);
			this._cbPingDestination.TabIndex = 1;
			this._cbPingDestination.Text = "192.168.10.216";
			// 
			// _lblPingSuccessCountLabel
			// 
			this._lblPingSuccessCountLabel.Location = new System.Drawing.Point(184, 95);
			this._lblPingSuccessCountLabel.Name = "_lblPingSuccessCountLabel";
			this._lblPingSuccessCountLabel.Size = new System.Drawing.Size(64, 16);
			this._lblPingSuccessCountLabel.TabIndex = 8;
			this._lblPingSuccessCountLabel.Text = "回";
			// 
			// _txtPingSuccessCount
			// 
			this._txtPingSuccessCount.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtPingSuccessCount.Location = new System.Drawing.Point(128, 91);
			this._txtPingSuccessCount.MaxLength = 2;
			this._txtPingSuccessCount.Name = "_txtPingSuccessCount";
			this._txtPingSuccessCount.Size = new System.Drawing.Size(48, 19);
			this._txtPingSuccessCount.TabIndex = 7;
			this._txtPingSuccessCount.Text = "";
			this._txtPingSuccessCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// _lblPingSuccessCount
			// 
			this._lblPingSuccessCount.Location = new System.Drawing.Point(16, 96);
			this._lblPingSuccessCount.Name = "_lblPingSuccessCount";
			this._lblPingSuccessCount.Size = new System.Drawing.Size(100, 16);
			this._lblPingSuccessCount.TabIndex = 6;
			this._lblPingSuccessCount.Text = "成功回数(&S):";
			// 
			// _lblPingCountLabel
			// 
			this._lblPingCountLabel.Location = new System.Drawing.Point(184, 71);
			this._lblPingCountLabel.Name = "_lblPingCountLabel";
			this._lblPingCountLabel.Size = new System.Drawing.Size(64, 16);
			this._lblPingCountLabel.TabIndex = 5;
			this._lblPingCountLabel.Text = "回";
			// 
			// _txtPingCount
			// 
			this._txtPingCount.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtPingCount.Location = new System.Drawing.Point(128, 67);
			this._txtPingCount.MaxLength = 2;
			this._txtPingCount.Name = "_txtPingCount";
			this._txtPingCount.Size = new System.Drawing.Size(48, 19);
			this._txtPingCount.TabIndex = 5;
			this._txtPingCount.Text = "";
			this._txtPingCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// _lblPingCount
			// 
			this._lblPingCount.Location = new System.Drawing.Point(16, 72);
			this._lblPingCount.Name = "_lblPingCount";
			this._lblPingCount.Size = new System.Drawing.Size(100, 16);
			this._lblPingCount.TabIndex = 4;
			this._lblPingCount.Text = "送信回数(&C):";
			// 
			// _lblPingIntervalSecond
			// 
			this._lblPingIntervalSecond.Location = new System.Drawing.Point(184, 47);
			this._lblPingIntervalSecond.Name = "_lblPingIntervalSecond";
			this._lblPingIntervalSecond.Size = new System.Drawing.Size(64, 16);
			this._lblPingIntervalSecond.TabIndex = 2;
			this._lblPingIntervalSecond.Text = "分";
			// 
			// _txtPingInterval
			// 
			this._txtPingInterval.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtPingInterval.Location = new System.Drawing.Point(128, 43);
			this._txtPingInterval.MaxLength = 4;
			this._txtPingInterval.Name = "_txtPingInterval";
			this._txtPingInterval.Size = new System.Drawing.Size(48, 19);
			this._txtPingInterval.TabIndex = 3;
			this._txtPingInterval.Text = "";
			this._txtPingInterval.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// _lblPingInterval
			// 
			this._lblPingInterval.Location = new System.Drawing.Point(16, 48);
			this._lblPingInterval.Name = "_lblPingInterval";
			this._lblPingInterval.Size = new System.Drawing.Size(100, 16);
			this._lblPingInterval.TabIndex = 2;
			this._lblPingInterval.Text = "送信間隔(&I):";
			// 
			// _btnPingCheckUpdate
			// 
			this._btnPingCheckUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnPingCheckUpdate.Location = new System.Drawing.Point(364, 16);
			this._btnPingCheckUpdate.Name = "_btnPingCheckUpdate";
			this._btnPingCheckUpdate.TabIndex = 3;
			this._btnPingCheckUpdate.Text = "更新(&U)";
			this._btnPingCheckUpdate.Click += new System.EventHandler(this._btnPingCheckUpdate_Click);
			// 
			// _lvPingCheck
			// 
			this._lvPingCheck.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this._chPingPort,
																							this._chPingSetting,
																							this._chPingDestination,
																							this._chPingInterval,
																							this._chPingCount,
																							this._chPingSuccessCount});
			this._lvPingCheck.FullRowSelect = true;
			this._lvPingCheck.GridLines = true;
			this._lvPingCheck.HideSelection = false;
			this._lvPingCheck.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																						  listViewItem4});
			this._lvPingCheck.Location = new System.Drawing.Point(8, 8);
			this._lvPingCheck.MultiSelect = false;
			this._lvPingCheck.Name = "_lvPingCheck";
			this._lvPingCheck.Size = new System.Drawing.Size(448, 160);
			this._lvPingCheck.TabIndex = 0;
			this._lvPingCheck.View = System.Windows.Forms.View.Details;
			this._lvPingCheck.SelectedIndexChanged += new System.EventHandler(this._lvPingCheck_SelectedIndexChanged);
			// 
			// _chPingPort
			// 
			this._chPingPort.Text = "ポート";
			this._chPingPort.Width = 52;
			// 
			// _chPingSetting
			// 
			this._chPingSetting.Text = "監視";
			this._chPingSetting.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._chPingSetting.Width = 50;
			// 
			// _chPingDestination
			// 
			this._chPingDestination.Text = "送信先";
			this._chPingDestination.Width = 140;
			// 
			// _chPingInterval
			// 
			this._chPingInterval.Text = "間隔";
			this._chPingInterval.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._chPingInterval.Width = 65;
			// 
			// _chPingCount
			// 
			this._chPingCount.Text = "回数";
			this._chPingCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._chPingCount.Width = 45;
			// 
			// _chPingSuccessCount
			// 
			this._chPingSuccessCount.Text = "成功回数";
			this._chPingSuccessCount.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._chPingSuccessCount.Width = 65;
			// 
			// _btnPingCheckReset
			// 
			this._btnPingCheckReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnPingCheckReset.Location = new System.Drawing.Point(320, 176);
			this._btnPingCheckReset.Name = "_btnPingCheckReset";
			this._btnPingCheckReset.Size = new System.Drawing.Size(136, 23);
			this._btnPingCheckReset.TabIndex = 1;
			this._btnPingCheckReset.Text = "変更前の状態に戻す(&R)";
			this._btnPingCheckReset.Click += new System.EventHandler(this._btnPingCheckReset_Click);
			// 
			// _tpOperationLog
			// 
			this._tpOperationLog.Controls.Add(this._grpOperationLog);
			this._tpOperationLog.Controls.Add(this._lvOperationLog);
			this._tpOperationLog.Controls.Add(this._btnOperationLogReset);
			this._tpOperationLog.Location = new System.Drawing.Point(4, 21);
			this._tpOperationLog.Name = "_tpOperationLog";
			this._tpOperationLog.Size = new System.Drawing.Size(464, 399);
			this._tpOperationLog.TabIndex = 3;
			this._tpOperationLog.Text = "操作ログ";
			// 
			// _grpOperationLog
			// 
			this._grpOperationLog.Controls.Add(this._rbOperationLog);
			this._grpOperationLog.Controls.Add(this._rbNoOperationLog);
			this._grpOperationLog.Controls.Add(this._btnOperationLogUpdate);
			this._grpOperationLog.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpOperationLog.Location = new System.Drawing.Point(8, 208);
			this._grpOperationLog.Name = "_grpOperationLog";
			this._grpOperationLog.Size = new System.Drawing.Size(448, 65);
			this._grpOperationLog.TabIndex = 2;
			this._grpOperationLog.TabStop = false;
			this._grpOperationLog.Text = "操作ログ取得設定";
			// 
			// _rbOperationLog
			// 
			this._rbOperationLog.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbOperationLog.Location = new System.Drawing.Point(16, 35);
			this._rbOperationLog.Name = "_rbOperationLog";
			this._rbOperationLog.Size = new System.Drawing.Size(160, 24);
			this._rbOperationLog.TabIndex = 1;
			this._rbOperationLog.Text = "操作ログを取る";
			// 
			// _rbNoOperationLog
			// 
			this._rbNoOperationLog.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbNoOperationLog.Location = new System.Drawing.Point(16, 14);
			this._rbNoOperationLog.Name = "_rbNoOperationLog";
			this._rbNoOperationLog.Size = new System.Drawing.Size(160, 24);
			this._rbNoOperationLog.TabIndex = 0;
			this._rbNoOperationLog.Text = "操作ログを取らない";
			// 
			// _btnOperationLogUpdate
			// 
			this._btnOperationLogUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnOperationLogUpdate.Location = new System.Drawing.Point(364, 16);
			this._btnOperationLogUpdate.Name = "_btnOperationLogUpdate";
			this._btnOperationLogUpdate.TabIndex = 2;
			this._btnOperationLogUpdate.Text = "更新(&U)";
			this._btnOperationLogUpdate.Click += new System.EventHandler(this._btnOperationLogUpdate_Click);
			// 
			// _lvOperationLog
			// 
			this._lvOperationLog.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							   this._chOLPort,
																							   this._chOLSetting});
			this._lvOperationLog.FullRowSelect = true;
			this._lvOperationLog.GridLines = true;
			this._lvOperationLog.HideSelection = false;
			this._lvOperationLog.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																							 listViewItem5});
			this._lvOperationLog.Location = new System.Drawing.Point(8, 8);
			this._lvOperationLog.MultiSelect = false;
			this._lvOperationLog.Name = "_lvOperationLog";
			this._lvOperationLog.Size = new System.Drawing.Size(448, 160);
			this._lvOperationLog.TabIndex = 0;
			this._lvOperationLog.View = System.Windows.Forms.View.Details;
			this._lvOperationLog.SelectedIndexChanged += new System.EventHandler(this._lvOperationLog_SelectedIndexChanged);
			// 
			// _chOLPort
			// 
			this._chOLPort.Text = "ポート";
			this._chOLPort.Width = 52;
			// 
			// _chOLSetting
			// 
			this._chOLSetting.Text = "操作ログ";
			this._chOLSetting.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._chOLSetting.Width = 70;
			// 
			// _btnOperationLogReset
			// 
			this._btnOperationLogReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnOperationLogReset.Location = new System.Drawing.Point(320, 176);
			this._btnOperationLogReset.Name = "_btnOperationLogReset";
			this._btnOperationLogReset.Size = new System.Drawing.Size(136, 23);
			this._btnOperationLogReset.TabIndex = 1;
			this._btnOperationLogReset.Text = "変更前の状態に戻す(&R)";
			this._btnOperationLogReset.Click += new System.EventHandler(this._btnOperationLogReset_Click);
			// 
			// _tpNetworkInfo
			// 
			this._tpNetworkInfo.Controls.Add(this._lvNetworkInfo);
			this._tpNetworkInfo.Controls.Add(this._btnNetworkInfoReset);
			this._tpNetworkInfo.Controls.Add(this._grpNetworkInfo);
			this._tpNetworkInfo.Location = new System.Drawing.Point(4, 21);
			this._tpNetworkInfo.Name = "_tpNetworkInfo";
			this._tpNetworkInfo.Size = new System.Drawing.Size(464, 399);
			this._tpNetworkInfo.TabIndex = 4;
			this._tpNetworkInfo.Text = "機器情報取得";
			// 
			// _lvNetworkInfo
			// 
			this._lvNetworkInfo.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							  this._chNIPort,
																							  this._chNISetting,
																							  this._chNIHours,
																							  this._chNIMinutes});
			this._lvNetworkInfo.FullRowSelect = true;
			this._lvNetworkInfo.GridLines = true;
			this._lvNetworkInfo.HideSelection = false;
			this._lvNetworkInfo.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
																							listViewItem6});
			this._lvNetworkInfo.Location = new System.Drawing.Point(8, 8);
			this._lvNetworkInfo.MultiSelect = false;
			this._lvNetworkInfo.Name = "_lvNetworkInfo";
			this._lvNetworkInfo.Size = new System.Drawing.Size(448, 160);
			this._lvNetworkInfo.TabIndex = 0;
			this._lvNetworkInfo.View = System.Windows.Forms.View.Details;
			this._lvNetworkInfo.SelectedIndexChanged += new System.EventHandler(this._lvNetworkInfo_SelectedIndexChanged);
			// 
			// _chNIPort
			// 
			this._chNIPort.Text = "ポート";
			this._chNIPort.Width = 52;
			// 
			// _chNISetting
			// 
			this._chNISetting.Text = "機器情報取得";
			this._chNISetting.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this._chNISetting.Width = 89;
			// 
			// _chNIHours
			// 
			this._chNIHours.Text = "送信時刻（時）";
			this._chNIHours.Width = 125;
			// 
			// _chNIMinutes
			// 
			this._chNIMinutes.Text = "送信時刻（分）";
			this._chNIMinutes.Width = 125;
			// 
			// _btnNetworkInfoReset
			// 
			this._btnNetworkInfoReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnNetworkInfoReset.Location = new System.Drawing.Point(320, 176);
			this._btnNetworkInfoReset.Name = "_btnNetworkInfoReset";
			this._btnNetworkInfoReset.Size = new System.Drawing.Size(136, 23);
			this._btnNetworkInfoReset.TabIndex = 1;
			this._btnNetworkInfoReset.Text = "変更前の状態に戻す(&R)";
			this._btnNetworkInfoReset.Click += new System.EventHandler(this._btnNetworkInfoReset_Click);
			// 
			// _grpNetworkInfo
			// 
			this._grpNetworkInfo.Controls.Add(this._rbNetworkInfo);
			this._grpNetworkInfo.Controls.Add(this._rbNoNetworkInfo);
			this._grpNetworkInfo.Controls.Add(this._grpSetNetworkInfo);
			this._grpNetworkInfo.Controls.Add(this._btnNetworkInfoUpdate);
			this._grpNetworkInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpNetworkInfo.Location = new System.Drawing.Point(8, 208);
			this._grpNetworkInfo.Name = "_grpNetworkInfo";
			this._grpNetworkInfo.Size = new System.Drawing.Size(448, 144);
			this._grpNetworkInfo.TabIndex = 2;
			this._grpNetworkInfo.TabStop = false;
			this._grpNetworkInfo.Text = "機器情報取得(Network-Info)設定";
			// 
			// _rbNetworkInfo
			// 
			this._rbNetworkInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbNetworkInfo.Location = new System.Drawing.Point(16, 35);
			this._rbNetworkInfo.Name = "_rbNetworkInfo";
			this._rbNetworkInfo.Size = new System.Drawing.Size(176, 24);
			this._rbNetworkInfo.TabIndex = 1;
			this._rbNetworkInfo.Text = "機器情報を取得する";
			this._rbNetworkInfo.CheckedChanged += new System.EventHandler(this._rbNetworkInfo_CheckedChanged);
			// 
			// _rbNoNetworkInfo
			// 
			this._rbNoNetworkInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbNoNetworkInfo.Location = new System.Drawing.Point(16, 14);
			this._rbNoNetworkInfo.Name = "_rbNoNetworkInfo";
			this._rbNoNetworkInfo.Size = new System.Drawing.Size(176, 24);
			this._rbNoNetworkInfo.TabIndex = 0;
			this._rbNoNetworkInfo.Text = "機器情報を取得しない";
			this._rbNoNetworkInfo.CheckedChanged += new System.EventHandler(this._rbNoNetworkInfo_CheckedChanged);
			// 
			// _grpSetNetworkInfo
			// 
			this._grpSetNetworkInfo.Controls.Add(this._lblNIParameterInfo);
			this._grpSetNetworkInfo.Controls.Add(this._txtMinutes);
			this._grpSetNetworkInfo.Controls.Add(this._lblNISendMinute);
			this._grpSetNetworkInfo.Controls.Add(this._txtHours);
			this._grpSetNetworkInfo.Controls.Add(this._lblNISendHour);
			this._grpSetNetworkInfo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpSetNetworkInfo.Location = new System.Drawing.Point(8, 40);
			this._grpSetNetworkInfo.Name = "_grpSetNetworkInfo";
			this._grpSetNetworkInfo.Size = new System.Drawing.Size(432, 96);
			this._grpSetNetworkInfo.TabIndex = 2;
			this._grpSetNetworkInfo.TabStop = false;
			// 
			// _lblNIParameterInfo
			// 
			this._lblNIParameterInfo.Location = new System.Drawing.Point(16, 21);
			this._lblNIParameterInfo.Name = "_lblNIParameterInfo";
			this._lblNIParameterInfo.Size = new System.Drawing.Size(360, 16);
			this._lblNIParameterInfo.TabIndex = 4;
			this._lblNIParameterInfo.Text = "送信時刻（「時」「分」）をそれぞれカンマ区切りで入力してください。";
			// 
			// _txtMinutes
			// 
			this._txtMinutes.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtMinutes.Location = new System.Drawing.Point(144, 64);
			this._txtMinutes.MaxLength = 168;
			this._txtMinutes.Name = "_txtMinutes";
			this._txtMinutes.Size = new System.Drawing.Size(272, 19);
			this._txtMinutes.TabIndex = 3;
			this._txtMinutes.Text = "0,1,2,3,4,5,6,7,8,9,10";
			// 
			// _lblNISendMinute
			// 
			this._lblNISendMinute.Location = new System.Drawing.Point(16, 69);
			this._lblNISendMinute.Name = "_lblNISendMinute";
			this._lblNISendMinute.Size = new System.Drawing.Size(120, 16);
			this._lblNISendMinute.TabIndex = 2;
			this._lblNISendMinute.Text = "送信時刻（分）(&M):";
			// 
			// _txtHours
			// 
			this._txtHours.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtHours.Location = new System.Drawing.Point(144, 40);
			this._txtHours.MaxLength = 61;
			this._txtHours.Name = "_txtHours";
			this._txtHours.Size = new System.Drawing.Size(272, 19);
			this._txtHours.TabIndex = 1;
			this._txtHours.Text = "0,1,2,3,4,5,6";
			// 
			// _lblNISendHour
			// 
			this._lblNISendHour.Location = new System.Drawing.Point(16, 45);
			this._lblNISendHour.Name = "_lblNISendHour";
			this._lblNISendHour.Size = new System.Drawing.Size(120, 16);
			this._lblNISendHour.TabIndex = 0;
			this._lblNISendHour.Text = "送信時刻（時）(&H):";
			// 
			// _btnNetworkInfoUpdate
			// 
			this._btnNetworkInfoUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnNetworkInfoUpdate.Location = new System.Drawing.Point(364, 16);
			this._btnNetworkInfoUpdate.Name = "_btnNetworkInfoUpdate";
			this._btnNetworkInfoUpdate.TabIndex = 3;
			this._btnNetworkInfoUpdate.Text = "更新(&U)";
			this._btnNetworkInfoUpdate.Click += new System.EventHandler(this._btnNetworkInfoUpdate_Click);
			// 
			// TargetConfigDialog
			// 
			this.AcceptButton = this._btnOk;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(490, 472);
			this.Controls.Add(this._tab);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "TargetConfigDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "192.168.10.216 の接続ターゲット設定";
			this._grpTargetCheck.ResumeLayout(false);
			this._grpSetTargetCheck.ResumeLayout(false);
			this._tab.ResumeLayout(false);
			this._tpBase.ResumeLayout(false);
			this._grpBase.ResumeLayout(false);
			this._tpConsoleWatch.ResumeLayout(false);
			this._tpPingWatch.ResumeLayout(false);
			this._grpPingCheck.ResumeLayout(false);
			this._grpSetPingCheck.ResumeLayout(false);
			this._tpOperationLog.ResumeLayout(false);
			this._grpOperationLog.ResumeLayout(false);
			this._tpNetworkInfo.ResumeLayout(false);
			this._grpNetworkInfo.ResumeLayout(false);
			this._grpSetNetworkInfo.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        /// <summary>
        /// 機能: [基本設定　Tab] ポートがクリックされたときのイベントハンドラです。
        ///       Cursor キーでもイベントは発生します
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _lvBase_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // MultiSelect is off, so at most one row is selected. The event also fires when the
            // selection is cleared, including by the Update and Reset handlers, and that case
            // takes the else branch.
            if (_lvBase.SelectedItems.Count > 0)
            {
                // The cast holds because SetDataToAllField and SetDataToBaseField only add
                // BaseListViewItem rows to this list.
                _currentBaseListViewItem = (BaseListViewItem)_lvBase.SelectedItems[0];
                // The group is enabled before it is filled. Filling sets the blank-password check
                // boxes, whose handlers then enable or disable the password boxes, so the final
                // state follows the port data.
                EnableBaseGroup(true, _currentBaseListViewItem.PortInfo.PortNumber);
                FillBaseItemValue(_currentBaseListViewItem.PortInfo);
            }
            else
            {
                // Dropping the reference ensures a later Update or password focus event cannot
                // write to a row that is no longer selected.
                _currentBaseListViewItem = null;
                EnableBaseGroup(false, -1);
            }
        }

        /// <summary>
        /// 機能: グループボックスを有効または無効にします
        /// 
        /// 引数: enable    True の場合有効、False の場合無効にする
        ///       portNumber ポート番号
        /// 
        /// 戻値: なし
        /// </summary>
        private void EnableBaseGroup(bool enable, int portNumber)
        {
            if (enable)
            {
                // The caption key is formatted with the port number, for example 2 for the row
                // showing COM2.
                _grpBase.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._grpBase", portNumber);
                _grpBase.Enabled = true;
            }
            else
            {
                _grpBase.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._grpBase.Initial");
                _grpBase.Enabled = false;
            }
        }

        /// <summary>
        /// 機能: グループボックスにポート情報のデータを設定します。
        /// 
        /// 引数: info ポート情報
        /// 
        /// 戻値: なし
        /// </summary>
        private void FillBaseItemValue(TargetConfigData.PortInfo info)
        {
            _txtDescription.Text = info.Description;
            // FindString matches a prefix without regard to case and returns the first match in
            // the sorted list, or -1, which leaves no type selected. Selecting "custom" here fires
            // the combo handler and its warning.
            _cbTargetType.SelectedIndex = _cbTargetType.FindString(info.TargetType);
            _txtTargetLoginName.Text = info.TargetLoginName;
            // The blank flag takes priority over any stored text. The text is set before the check
            // box, so when Checked goes from true to false the handler only re-enables the box and
            // keeps the text just written.
            if(info.IsBlankLoginPassword)
            {
                _txtTargetLoginPassword.Text = null;
                _chkBlankPassword.Checked = true;
			}
			else
			{
				// A null password on a port that is not blank is shown as the placeholder, so the
				// user sees a filled, masked box. A password typed during an earlier Update in
				// this dialog is shown as it is.
				_txtTargetLoginPassword.Text = (info.TargetLoginPassword==null ? _dummyPassword : info.TargetLoginPassword);
				_chkBlankPassword.Checked = false;
			}

			// The enable password follows the same rules as the login password, using its own
			// blank flag and check box.
			if(info.IsBlankEnablePassword)
			{
				_txtTargetEnablePassword.Text = null;
				_chkBlankEnablePassword.Checked = true;
			}
			else
			{
				_txtTargetEnablePassword.Text = (info.TargetEnablePassword==null ? _dummyPassword : info.TargetEnablePassword);
				_chkBlankEnablePassword.Checked = false;
			}

			// The argument is shown as stored. A null value shows as an empty box, and the Update
			// handler turns an empty box back into null.
			_txtTargetTypeArgument.Text = info.TargetTypeArgument;
        }

        /// <summary>
        /// 機能: グループボックスのデータをクリアします。
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void ClearBaseItemValue()
        {
            // This method also runs after Update and Reset, when the combo is filled. Then "cisco"
            // selects the first sorted type that starts with that text, or nothing if there is
            // none.
            _txtDescription.Text = "";
            _cbTargetType.SelectedIndex = _cbTargetType.FindString("cisco");
            _txtTargetLoginName.Text = "";
            _txtTargetLoginPassword.Text = "";
            _txtTargetEnablePassword.Text = "";
            _txtTargetTypeArgument.Text = "";
			// Checking both boxes fires their handlers, which empty and disable the two password
			// boxes. The next row selection sets them again from the port data.
			_chkBlankPassword.Checked = true;
			_chkBlankEnablePassword.Checked = true;
        }

        /// <summary>
        /// 機能: 基本設定のフィールドへデータを設定する
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void SetDataToBaseField()
        {
            // Rebuilds the rows from _data.Ports, dropping any PortInfo that Update put into a
            // row. It is called after ResetBaseData so that the rows show the restored values.
            _lvBase.Items.Clear();
            for (int i = 0; i < _data.Ports.Length; i++)
                _lvBase.Items.Add(new BaseListViewItem(_data.Ports[i]));
        }

		/// <summary>
		/// 機能: 基本設定の入力値チェックを行います
		/// 
		/// 引数: なし
		/// 
		/// 戻値: True は設定可能、False は設定不可
		/// </summary>
		private bool IsValidBaseControlValue()
		{
			// A password that is not blank needs some text. The placeholder counts as text, so an
			// untouched box passes. If the box was emptied and Blank is not checked, the user is
			// warned and focus goes back to the box.
			if(!_chkBlankPassword.Checked && _txtTargetLoginPassword.Text.Length==0)
			{
				CommanderUtil.Warning(this, "Message.TargetConfigDialog.PasswordIsBlank");
				_txtTargetLoginPassword.Focus();
				return false;
			}

			// The same check is made for the enable password, but only after the login password
			// has passed, so the user sees one warning at a time.
			if(!_chkBlankEnablePassword.Checked && _txtTargetEnablePassword.Text.Length==0)
			{
				CommanderUtil.Warning(this, "Message.TargetConfigDialog.EnablePasswordIsBlank");
				_txtTargetEnablePassword.Focus();
				return false;
			}

			return true;
		}

        /// <summary>
        /// 機能: [更新] ボタンがクリックされたときのイベントハンドラです。
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _btnBaseUpdate_Click(object sender, System.EventArgs e)
        {
			// 入力値チェック
			if(!IsValidBaseControlValue()) return;


            // The new PortInfo carries the port number and only this tab's fields. Its other
            // fields do not matter, because OK reads each tab's fields only from that tab's list.
            // A row is always selected here, because the group and its Update button are disabled
            // otherwise.
            TargetConfigData.PortInfo updateInfo = new TargetConfigData.PortInfo(_currentBaseListViewItem.PortInfo.PortNumber);
            string val;
            val = _txtDescription.Text;
			// Description is stored untrimmed, while login name and argument are trimmed. In each
			// case an empty value becomes null.
			updateInfo.Description = (val.Length == 0) ? null : val;
            // With no target type selected in the combo box, the port's current type is kept.
            val = Convert.ToString(_cbTargetType.SelectedItem == null ? _currentBaseListViewItem.PortInfo.TargetType : _cbTargetType.SelectedItem);
			// When SelectedItem and the stored type are both null, Convert.ToString returns an
			// empty string, and that is stored as null.
			updateInfo.TargetType = (val.Length == 0) ? null : val;
			val = _txtTargetLoginName.Text.Trim();
			updateInfo.TargetLoginName = (val.Length == 0) ? null : val;
			// Blank takes priority over the text. The password becomes null and the flag carries
			// the meaning.
			if(_chkBlankPassword.Checked)
			{
				updateInfo.IsBlankLoginPassword = true;
				updateInfo.TargetLoginPassword = null;
			}
			else
			{
				updateInfo.IsBlankLoginPassword = false;
				val = _txtTargetLoginPassword.Text;
				// Both empty text and the unchanged placeholder become null, so the port keeps its
				// loaded state of a password whose value is not known here. Only newly typed text
				// is stored.
				updateInfo.TargetLoginPassword = (val.Length == 0 || val==_dummyPassword) ? null : val;
			}

			if(_chkBlankEnablePassword.Checked)
			{
				updateInfo.IsBlankEnablePassword = true;
				updateInfo.TargetEnablePassword = null;
			}
			else
			{
				updateInfo.IsBlankEnablePassword = false;
				val = _txtTargetEnablePassword.Text;
				// The enable password is mapped the same way: empty text or the placeholder
				// becomes null.
				updateInfo.TargetEnablePassword = (val.Length == 0 || val == _dummyPassword) ? null : val;
			}

			val = _txtTargetTypeArgument.Text.Trim();
			updateInfo.TargetTypeArgument = (val.Length == 0) ? null : val;

            // Assigning PortInfo redraws the row through SetValue. Clearing the selection then
            // fires SelectedIndexChanged, which sets _currentBaseListViewItem to null and disables
            // the group, so the row must be written before the selection is cleared.
            _currentBaseListViewItem.PortInfo = updateInfo;
            _lvBase.SelectedItems.Clear();

            // Resets the box so that the next selection starts from known values.
            ClearBaseItemValue();
        }

        /// <summary>
        /// 機能: 変更前の状態に戻したときにデータをリセットします
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void ResetBaseData()
        {
            // Restores the base-tab fields of every port from the snapshot at the same index, not
            // just the selected port. Strings are copied with String.Copy, so _data receives new
            // string instances. Fields of the other tabs are left unchanged.
            for (int i = 0; i < _data.Ports.Length; i++)
            {
                TargetConfigData.PortInfo data = _data.Ports[i];
                TargetConfigData.PortInfo loadedData = _loadedData.Ports[i];
                // NULL値の場合は Null を設定
                data.Description = (loadedData.Description == null) ? null : String.Copy(loadedData.Description);
                data.TargetType = (loadedData.TargetType == null) ? null : String.Copy(loadedData.TargetType);
                data.TargetLoginName = (loadedData.TargetLoginName == null) ? null : String.Copy(loadedData.TargetLoginName);
                data.TargetLoginPassword = (loadedData.TargetLoginPassword == null) ? null : String.Copy(loadedData.TargetLoginPassword);
                data.TargetEnablePassword = (loadedData.TargetEnablePassword == null) ? null : String.Copy(loadedData.TargetEnablePassword);
                data.TargetTypeArgument = (loadedData.TargetTypeArgument == null) ? null : String.Copy(loadedData.TargetTypeArgument);
				// The blank flags are plain bools and are copied directly.
				data.IsBlankLoginPassword = loadedData.IsBlankLoginPassword;
				data.IsBlankEnablePassword = loadedData.IsBlankEnablePassword;
            }
        }

        /// <summary>
        /// 機能: [変更前の状態に戻す] ボタンがクリックされたときのイベントハンドラです。
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _btnBaseReset_Click(object sender, System.EventArgs e)
        {
            // Order matters. The data is restored first, so the rebuilt rows show it. The old row
            // objects are gone after the rebuild, so the selection and the current-row reference
            // are cleared as well.
            ResetBaseData();
            SetDataToBaseField();
            
            ClearBaseItemValue();
            // Rebuilding the list removes the selected row without a guaranteed selection event
            // here, so the group is disabled explicitly.
            EnableBaseGroup(false, -1);
            _lvBase.SelectedItems.Clear();
            _currentBaseListViewItem = null;
        }

		/// <summary>
		/// 機能: 空のパスワードを設定するのチェック状態が変更されたときのハンドラ
		/// 
		/// 引数: sender		センダ(未使用)
		///       e			引数(未使用)
		/// 
		/// 戻値: なし
		/// </summary>
		private void _chkBlankPassword_CheckedChanged(object sender, System.EventArgs e)
		{
			// Checking the box empties the password box (null reads back as an empty string) and
			// locks it. Unchecking only unlocks it and keeps whatever text FillBaseItemValue
			// wrote.
			if(_chkBlankPassword.Checked)
			{
				_txtTargetLoginPassword.Text = null;
				_txtTargetLoginPassword.Enabled = false;
			}
			else
			{
				_txtTargetLoginPassword.Enabled = true;
			}
		}

		/// <summary>
		/// 機能: 空の特権パスワードを設定するのチェック状態が変更されたときのハンドラ
		/// 
		/// 引数: sender		センダ(未使用)
		///       e			引数(未使用)
		/// 
		/// 戻値: なし
		/// </summary>
		private void _chkBlankEnablePassword_CheckedChanged(object sender, System.EventArgs e)
		{
			// The enable-password check box follows the same pattern for its own text box.
			if(_chkBlankEnablePassword.Checked)
			{
				_txtTargetEnablePassword.Text = null;
				_txtTargetEnablePassword.Enabled = false;
			}
			else
			{
				_txtTargetEnablePassword.Enabled = true;
			}
		}

		/// <summary>
		/// 機能: ターゲットタイプの説明文を表示する
		/// 
		/// 引数: sender		センダ(未使用)
		///       e			引数(未使用)
		/// 
		/// 戻値: なし
		/// </summary>
		private void _cbTargetType_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// SelectedItem is null when the index is -1, and then the comparison is false. The
			// warning appears on every change to "custom", including when FillBaseItemValue
			// selects that type for a port.
			string targetTypeName = (string)_cbTargetType.SelectedItem;

			if(targetTypeName == "custom") CommanderUtil.Warning(this, "Message.TargetConfigDialog.NoRecommendedTargetType");
		}

		/// <summary>
		/// 機能: ダミー文字列がクリアされたらパスワードをクリアする
		/// 
		/// 引数: sender		センダ(未使用)
		///       e			引数(未使用)
		/// 
		/// 戻値: なし
		/// </summary>
		private void _txtTargetLoginPassword_GotFocus(object sender, System.EventArgs e)
		{
			// Entering the box removes the placeholder so that typing starts from empty. Any other
			// text, such as a password typed in an earlier Update, stays in the box.
			if(_txtTargetLoginPassword.Text == _dummyPassword)
			{
				_txtTargetLoginPassword.Text = null;
			}
		}
		
		/// <summary>
		/// 機能: キャンセされたらダミー文字列を設定する
		/// 
		/// 引数: sender		センダ(未使用)
		///       e			引数(未使用)
		/// 
		/// 戻値: なし
		/// </summary>
		private void _txtTargetLoginPassword_LostFocus(object sender, System.EventArgs e)
		{
			// Needs a selected row. Focus can leave the box after the selection is cleared, and
			// then there is nothing to compare with.
			if(_currentBaseListViewItem == null) return;
			TargetConfigData.PortInfo data = _currentBaseListViewItem.PortInfo;
			string currentPassword = _txtTargetLoginPassword.Text;

			// The placeholder comes back only when the port's stored password is null, the port is
			// not blank, and the box was left empty, so leaving the box untouched still means no
			// change. If a password was already typed in an earlier Update, an empty box stays
			// empty and validation then asks for a value.
			if((data.TargetLoginPassword == null && !data.IsBlankLoginPassword) && currentPassword.Length==0)
			{
				_txtTargetLoginPassword.Text = _dummyPassword;
			}
		}

		/// <summary>
		/// 機能: ダミー文字列がクリアされたら特権パスワードをクリアする
		/// 
		/// 引数: sender		センダ(未使用)
		///       e			引数(未使用)
		/// 
		/// 戻値: なし
		/// </summary>
		private void _txtTargetEnablePassword_GotFocus(object sender, System.EventArgs e)
		{
			// This works like the login password GotFocus handler, for the enable password box.
			if(_txtTargetEnablePassword.Text == _dummyPassword)
			{
				_txtTargetEnablePassword.Text = null;
			}
		}
		
		/// <summary>
		/// 機能: キャンセされたらダミー文字列を設定する
		/// 
		/// 引数: sender		センダ(未使用)
		///       e			引数(未使用)
		/// 
		/// 戻値: なし
		/// </summary>
		private void _txtTargetEnablePassword_LostFocus(object sender, System.EventArgs e)
		{
			// The same rule as the login password LostFocus handler, applied to the enable
			// password fields of the selected row.
			if(_currentBaseListViewItem == null) return;
			TargetConfigData.PortInfo data = _currentBaseListViewItem.PortInfo;
			string currentPassword = _txtTargetEnablePassword.Text;

			if((data.TargetEnablePassword == null && !data.IsBlankEnablePassword) && currentPassword.Length==0)
			{
				_txtTargetEnablePassword.Text = _dummyPassword;
			}
		}

        /// <summary>
        /// 機能: [コンソール監視 Tab] ポートがクリックされたときのイベントハンドラです。
        ///       Cursor キーでもイベントは発生します
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _lvTargetCheck_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_lvTargetCheck.SelectedItems.Count > 0)
            {
                // The cast holds because only TargetCheckListViewItem rows are added to this list.
                _currentTargetCheckListViewItem = (TargetCheckListViewItem)_lvTargetCheck.SelectedItems[0];
                EnableTargetCheckGroup(true, _currentTargetCheckListViewItem.PortInfo.PortNumber);
                FillTargetCheckItemValue(_currentTargetCheckListViewItem.PortInfo);
            }
            else
            {
                _currentTargetCheckListViewItem = null;
                EnableTargetCheckGroup(false, -1);
            }
        }

        /// <summary>
        /// 機能: グループボックスを有効または無効にします
        /// 
        /// 引数: enable    True の場合有効、False の場合無効にする
        ///       portNumber ポート番号
        /// 
        /// 戻値: なし
        /// </summary>
        private void EnableTargetCheckGroup(bool enable, int portNumber)
        {
            if (enable)
            {
                // The caption is formatted with the port number. The -1 passed when disabling is
                // not used.
                _grpTargetCheck.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._grpTargetCheck", portNumber);
                _grpTargetCheck.Enabled = true;
            }
            else
            {
                _grpTargetCheck.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._grpTargetCheck.Initial");
                _grpTargetCheck.Enabled = false;
            }
        }

        /// <summary>
        /// 機能: グループボックスにポート情報のデータを設定します。
        /// 
        /// 引数: info ポート情報
        /// 
        /// 戻値: なし
        /// </summary>
        private void FillTargetCheckItemValue(TargetConfigData.PortInfo info)
        {
            // Setting a radio button fires both CheckedChanged handlers, which already enable or
            // disable the settings box. The explicit Enabled lines set the same state directly.
            if (info.IsTargetCheckEnabled)
            {
                _rbTargetCheck.Checked = true;
                _grpSetTargetCheck.Enabled = true;
                _txtCheckInterval.Text = info.TargetCheckInterval.ToString();
                // DSR is loaded into _chkDSR even though InitializeComponent makes that check box
                // invisible, so the flag is carried through Update unchanged.
                _chkDSR.Checked = info.IsDSRCheckEnabled ? true : false;
			}
			else
            {
                _rbNoTargetCheck.Checked = true;
                _grpSetTargetCheck.Enabled = false;
                // A disabled port gets 15 in the box, so switching to enabled starts from that
                // value. The box stays locked until the enabling radio button is checked.
                _txtCheckInterval.Text = "15";
				_chkDSR.Checked = false;
			}
        }

        /// <summary>
        /// 機能: グループボックスのデータをクリアします。
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void ClearTargetCheckItemValue()
        {
            _rbNoTargetCheck.Checked = true;
            _grpSetTargetCheck.Enabled = false;
            // The interval is emptied here rather than set to a default. It only gets a value
            // again when a row is selected.
            _txtCheckInterval.Text = null;
			_chkDSR.Checked = false;
        }

        /// <summary>
        /// 機能: コンソール監視のフィールドへデータを設定する
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void SetDataToTargetCheckField()
        {
            // This rebuild is used only by Reset. Its rows share PortInfo objects with _data until
            // the next Update.
            _lvTargetCheck.Items.Clear();
            for (int i = 0; i < _data.Ports.Length; i++)
                _lvTargetCheck.Items.Add(new TargetCheckListViewItem(_data.Ports[i]));
        }

        /// <summary>
        /// 機能: コンソール監視の入力値チェックを行います
        /// 
        /// 引数: なし
        /// 
        /// 戻値: True は設定可能、False は設定不可
        /// </summary>
        private bool IsValidTargetCheckControlValue()
        {
            int interval;

            // The check runs only when checking is enabled. int.Parse throws on empty or
            // non-numeric text, and the range test throws outside 1 to 300, so both cases reach
            // the same warning. For example, "0" and "abc" are rejected and "300" passes.
            // MaxLength 3 keeps the input to three characters.
            if (_rbTargetCheck.Checked)
            {
                try
                {
                    interval = int.Parse(_txtCheckInterval.Text);
                    if (1 > interval || interval > 300)
                        throw new Exception();
                }
                catch (Exception)
                {
					// The range limits are passed as format arguments for the message.
					CommanderUtil.Warning(this, "Message.TargetConfigDialog.InvalidCheckInterval", 1, 300);
					_txtCheckInterval.Focus();
					return false;
                }
            }

            return true;
        }

        /// <summary>
        /// 機能: [更新] ボタンがクリックされたときのイベントハンドラです。
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _btnTargetCheckUpdate_Click(object sender, System.EventArgs e)
        {
            if (!IsValidTargetCheckControlValue()) 
                return;

            TargetConfigData.PortInfo updateInfo = new TargetConfigData.PortInfo(_currentTargetCheckListViewItem.PortInfo.PortNumber);
            if (_rbTargetCheck.Checked)
            {
                updateInfo.IsTargetCheckEnabled = true;
                // Parsed again here. Validation above guarantees the value parses and lies between
                // 1 and 300.
                updateInfo.TargetCheckInterval = int.Parse(_txtCheckInterval.Text);
				updateInfo.IsDSRCheckEnabled = _chkDSR.Checked?true:false;
            }
            else
            {
                updateInfo.IsTargetCheckEnabled = false;
                // -1 marks that a disabled port has no interval. Its row shows "- min" and the
                // method column shows "-".
                updateInfo.TargetCheckInterval = -1;
				updateInfo.IsDSRCheckEnabled = false;
            }

            // As on the base tab, the row is written and redrawn before the selection is cleared,
            // because the selection event sets the current row to null.
            _currentTargetCheckListViewItem.PortInfo = updateInfo;
            _lvTargetCheck.SelectedItems.Clear();
            ClearTargetCheckItemValue();
        }

        /// <summary>
        /// 機能: 変更前の状態に戻したときにデータをリセットします
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void ResetTargetCheckData()
        {
            // Restores the enabled flag, the interval and the DSR flag for every port. Fields of
            // the other tabs are left unchanged.
            for (int i = 0; i < _data.Ports.Length; i++)
            {
                TargetConfigData.PortInfo data = _data.Ports[i];
                TargetConfigData.PortInfo loadedData = _loadedData.Ports[i];
                data.IsTargetCheckEnabled = loadedData.IsTargetCheckEnabled;
                data.TargetCheckInterval = loadedData.TargetCheckInterval;
                data.IsDSRCheckEnabled = loadedData.IsDSRCheckEnabled;
            }
        }

        /// <summary>
        /// 機能: [変更前の状態に戻す] ボタンがクリックされたときのイベントハンドラです。
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _btnTargetCheckReset_Click(object sender, System.EventArgs e)
        {
            // The same order as the base Reset: restore the data, rebuild the rows, then clear the
            // box and the selection state.
            ResetTargetCheckData();
            SetDataToTargetCheckField();

            ClearTargetCheckItemValue();
            EnableTargetCheckGroup(false, -1);
            _lvTargetCheck.SelectedItems.Clear();
            _currentTargetCheckListViewItem = null;
        }

        /// <summary>
        /// 機能: [コンソール監視をしない] チェックボックスの場合の
        ///       チェックボックスイベントハンドラです 
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _rbNoTargetCheck_CheckedChanged(object sender, System.EventArgs e)
        {
            // Both radio buttons share this logic and look only at the enabling button. Whichever
            // one fires, the settings box ends up enabled exactly when checking is on.
            if (_rbTargetCheck.Checked)
            {
                _grpSetTargetCheck.Enabled = true;
            }
            else
            {
                _grpSetTargetCheck.Enabled = false;
            }
        }

        /// <summary>
        /// 機能: [コンソール監視をする] チェックボックスの場合の
        ///       チェックボックスイベントハンドラです
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _rbTargetCheck_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_rbTargetCheck.Checked)
            {
                _grpSetTargetCheck.Enabled = true;
            }
            else
            {
                _grpSetTargetCheck.Enabled = false;
            }
        }

        /// <summary>
        /// 機能: [PING監視 Tab] ポートがクリックされたときのイベントハンドラです。
        ///       Cursor キーでもイベントは発生します
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _lvPingCheck_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_lvPingCheck.SelectedItems.Count > 0)
            {
                // The cast holds because only PingCheckListViewItem rows are added to this list.
                _currentPingCheckListViewItem = (PingCheckListViewItem)_lvPingCheck.SelectedItems[0];
                EnablePingCheckGroup(true, _currentPingCheckListViewItem.PortInfo.PortNumber);
                FillPingCheckItemValue(_currentPingCheckListViewItem.PortInfo);
            }
            else
            {
                _currentPingCheckListViewItem = null;
                EnablePingCheckGroup(false, -1);
            }
        }

        /// <summary>
        /// 機能: グループボックスを有効または無効にします
        /// 
        /// 引数: enable    True の場合有効、False の場合無効にする
        ///       portNumber ポート番号
        /// 
        /// 戻値: なし
        /// </summary>
        private void EnablePingCheckGroup(bool enable, int portNumber)
        {
            if (enable)
            {
                // The caption is formatted with the port number of the selected row.
                _grpPingCheck.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._grpPingCheck", portNumber);
                _grpPingCheck.Enabled = true;
            }
            else
            {
                _grpPingCheck.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._grpPingCheck.Initial");
                _grpPingCheck.Enabled = false;
            }
        }

        /// <summary>
        /// 機能: グループボックスにポート情報のデータを設定します。
        /// 
        /// 引数: info ポート情報
        /// 
        /// 戻値: なし
        /// </summary>
        private void FillPingCheckItemValue(TargetConfigData.PortInfo info)
        {
            if (info.IsPingCheckEnabled)
            {
                _rbPingCheck.Checked = true;
                _grpSetPingCheck.Enabled = true;
                // The stored destination and numbers are shown as they are. An enabled port always
                // has values from an earlier Update or from the fetch.
                _cbPingDestination.Text = info.PingTarget;
                _txtPingInterval.Text = info.PingInterval.ToString();
                _txtPingCount.Text = info.PingCount.ToString();
                _txtPingSuccessCount.Text = info.PingSuccessCount.ToString();
            }
            else
            {
                // Disabled ports get preset values: interval 5, count 3 and success 1. These
                // already pass validation if the user only switches checking on and enters a
                // destination.
                _rbNoPingCheck.Checked = true;
                _grpSetPingCheck.Enabled = false;
                _cbPingDestination.Text = null;
                _txtPingInterval.Text = "5";
                _txtPingCount.Text = "3";
                _txtPingSuccessCount.Text = "1";
            }
        }

        /// <summary>
        /// 機能: グループボックスのデータをクリアします。
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void ClearPingCheckItemValue()
        {
            // All inputs are emptied. They get values again only when a row is selected.
            _rbNoPingCheck.Checked = true;
            _grpSetPingCheck.Enabled = false;
            _cbPingDestination.Text = null;
            _txtPingInterval.Text = null;
            _txtPingCount.Text = null;
            _txtPingSuccessCount.Text = null;
        }

        /// <summary>
        /// 機能: Ping監視のフィールドへデータを設定する
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void SetDataToPingCheckField()
        {
            // This rebuild is used only by Reset, after ResetPingCheckData has restored _data.
            _lvPingCheck.Items.Clear();
            for (int i = 0; i < _data.Ports.Length; i++)
                _lvPingCheck.Items.Add(new PingCheckListViewItem(_data.Ports[i]));
        }

        /// <summary>
        /// 機能: PING監視の入力値チェックを行います
        /// 
        /// 引数: なし
        /// 
        /// 戻値: True は設定可能、False は設定不可
        /// </summary>
        private bool IsValidPingCheckControlValue()
        {
            int count = -1;

            // The check runs only when checking is enabled. It stops at the first field that
            // fails, shows a warning and moves focus to that field.
            if (_rbPingCheck.Checked)
            {
                // The destination must contain something other than whitespace. The Update handler
                // stores it untrimmed.
                if(_cbPingDestination.Text != null && _cbPingDestination.Text.Trim().Length==0)
				{
					CommanderUtil.Warning(this, "Message.TargetConfigDialog.PleaseEnterDestination");
					_cbPingDestination.Focus();
					return false;
				}
                int interval;
				try
                {
					// The interval must be between 1 and 1440. MaxLength 4 allows values up to
					// 9999, so the range test is what enforces the upper limit.
					interval = int.Parse(_txtPingInterval.Text);
                    if (1 > interval || interval > 1440)
                        throw new Exception();
                }
                catch (Exception)
                {
                    CommanderUtil.Warning(this, "Message.TargetConfigDialog.InvalidTransmitInterval",1, 1440);
					_txtPingInterval.Focus();
					return false;
                }
                try
				{
					// The count must be between 1 and 10. The value is kept for the next check,
					// where it is the upper limit for the success count.
					count = int.Parse(_txtPingCount.Text);
					if(1 > count || count > 10)	throw new Exception();
				}
                catch(Exception)
                {
                    CommanderUtil.Warning(this, "Message.TargetConfigDialog.InvalidTransmitCount", 1, 10);
					_txtPingCount.Focus();
					return false;
                }

                try
                {
                    // The success count must be between 1 and the count just validated. For
                    // example, count 3 with success 4 is rejected, and count 3 with success 3
                    // passes.
                    int successCount = int.Parse(_txtPingSuccessCount.Text);
                    if (1 > successCount || successCount > count)
                        throw new Exception();
                }
				catch(Exception)
				{
                    CommanderUtil.Warning(this, "Message.TargetConfigDialog.InvalidSuccessCount", 1, 10);
					_txtPingSuccessCount.Focus();
					return false;
				}
			}

			return true;
        }

        /// <summary>
        /// 機能: [更新] ボタンがクリックされたときのイベントハンドラです。
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _btnPingCheckUpdate_Click(object sender, System.EventArgs e)
        {
            if (!IsValidPingCheckControlValue())
                return;

            // Only the ping fields are set on the new PortInfo. The selected row is non-null
            // because the group is disabled otherwise.
            TargetConfigData.PortInfo updateInfo = new TargetConfigData.PortInfo(_currentPingCheckListViewItem.PortInfo.PortNumber);
            if (_rbPingCheck.Checked)
            {
                updateInfo.IsPingCheckEnabled = true;
                updateInfo.PingTarget = _cbPingDestination.Text;
                // These parses cannot fail here, because validation has just parsed the same
                // texts.
                updateInfo.PingInterval = int.Parse(_txtPingInterval.Text);
                updateInfo.PingCount = int.Parse(_txtPingCount.Text);
                updateInfo.PingSuccessCount = int.Parse(_txtPingSuccessCount.Text);
            }
            else
            {
                updateInfo.IsPingCheckEnabled = false;
                // A disabled port gets a null destination and -1 for the three numbers. Its row
                // shows "No" and dashes.
                updateInfo.PingTarget = null;
                updateInfo.PingInterval = -1;
                updateInfo.PingCount = -1;
                updateInfo.PingSuccessCount = -1;
            }

            // The row is written before the selection is cleared, for the same reason as on the
            // other tabs.
            _currentPingCheckListViewItem.PortInfo = updateInfo;
            _lvPingCheck.SelectedItems.Clear();

            ClearPingCheckItemValue();
        }

        /// <summary>
        /// 機能: 変更前の状態に戻したときにデータをリセットします
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void ResetPingCheckData()
        {
            // Copies the five ping fields of every port from the snapshot at the same index. The
            // destination string is copied with String.Copy.
            for (int i = 0; i < _data.Ports.Length; i++)
            {
                TargetConfigData.PortInfo data = _data.Ports[i];
                TargetConfigData.PortInfo loadedData = _loadedData.Ports[i];
                data.IsPingCheckEnabled = loadedData.IsPingCheckEnabled;
                data.PingTarget = (loadedData.PingTarget == null) ? null : String.Copy(loadedData.PingTarget);
                data.PingInterval = loadedData.PingInterval;
                data.PingCount = loadedData.PingCount;
                data.PingSuccessCount = loadedData.PingSuccessCount;
            }
        }

        /// <summary>
        /// 機能: [変更前の状態に戻す] ボタンがクリックされたときのイベントハンドラです。
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _btnPingCheckReset_Click(object sender, System.EventArgs e)
        {
            // The same restore, rebuild and clear sequence as the other Reset handlers.
            ResetPingCheckData();
            SetDataToPingCheckField();

            ClearPingCheckItemValue();
            EnablePingCheckGroup(false, -1);
            _lvPingCheck.SelectedItems.Clear();
            _currentPingCheckListViewItem = null;
        }

        /// <summary>
        /// 機能: [PING監視をしない] チェックボックスの場合の
        ///       チェックボックスイベントハンドラです 
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _rbNoPingCheck_CheckedChanged(object sender, System.EventArgs e)
        {
            // Like the console radio handlers, both ping radio buttons look only at the enabling
            // button.
            if (_rbPingCheck.Checked)
            {
                _grpSetPingCheck.Enabled = true;
            }
            else
            {
                _grpSetPingCheck.Enabled = false;
            }
        }

        /// <summary>
        /// 機能: [PING監視をする] チェックボックスの場合の
        ///       チェックボックスイベントハンドラです 
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _rbPingCheck_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_rbPingCheck.Checked)
            {
                _grpSetPingCheck.Enabled = true;
            }
            else
            {
                _grpSetPingCheck.Enabled = false;
            }
        }

        /// <summary>
        /// 機能: [操作ログ Tab] ポートがクリックされたときのイベントハンドラです。
        ///       Cursor キーでもイベントは発生します
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _lvOperationLog_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_lvOperationLog.SelectedItems.Count > 0)
            {
                // The cast holds because only OperationLogListViewItem rows are added to this
                // list.
                _currentOperationLogListViewItem = (OperationLogListViewItem)_lvOperationLog.SelectedItems[0];
                EnableOperationLogGroup(true, _currentOperationLogListViewItem.PortInfo.PortNumber);
                FillOperationLogItemValue(_currentOperationLogListViewItem.PortInfo);
            }
            else
            {
                _currentOperationLogListViewItem = null;
                EnableOperationLogGroup(false, -1);
            }
        }

        /// <summary>
        /// 機能: グループボックスを有効または無効にします
        /// 
        /// 引数: enable    True の場合有効、False の場合無効にする
        ///       portNumber ポート番号
        /// 
        /// 戻値: なし
        /// </summary>
        private void EnableOperationLogGroup(bool enable, int portNumber)
        {
            if (enable)
            {
                // The caption is formatted with the port number of the selected row.
                _grpOperationLog.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._grpOperationLog", portNumber);
                _grpOperationLog.Enabled = true;
            }
            else
            {
                _grpOperationLog.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._grpOperationLog.Initial");
                _grpOperationLog.Enabled = false;
            }
        }

        /// <summary>
        /// 機能: グループボックスにポート情報のデータを設定します。
        /// 
        /// 引数: info ポート情報
        /// 
        /// 戻値: なし
        /// </summary>
        private void FillOperationLogItemValue(TargetConfigData.PortInfo info)
        {
            if (info.IsConnectLogEnabled)
            {
                // Only the radio choice is filled, because this tab has no other input.
                _rbOperationLog.Checked = true;
            }
            else
            {
                _rbNoOperationLog.Checked = true;
            }
        }

        /// <summary>
        /// 機能: グループボックスのデータをクリアします。
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void ClearOperationLogItemValue()
        {
            // Clearing means selecting "no log", the state shown while no row is selected.
            _rbNoOperationLog.Checked = true;
        }

        /// <summary>
        /// 機能: 操作ログのフィールドへデータを設定する
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void SetDataToOperationLogField()
        {
            // This rebuild is used only by Reset, after ResetOperationLogData.
            _lvOperationLog.Items.Clear();
            for (int i = 0; i < _data.Ports.Length; i++)
                _lvOperationLog.Items.Add(new OperationLogListViewItem(_data.Ports[i]));
        }

        /// <summary>
        /// 機能: 操作ログの入力値チェックを行います
        /// 
        /// 引数: なし
        /// 
        /// 戻値: True は設定可能、False は設定不可
        /// </summary>
        private bool IsValidOperationLogControlValue()
        {
            if (_rbOperationLog.Checked)
            {
            }
            return true;
        }

        /// <summary>
        /// 機能: [更新] ボタンがクリックされたときのイベントハンドラです。
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _btnOperationLogUpdate_Click(object sender, System.EventArgs e)
        {
            if (!IsValidOperationLogControlValue())
                return;

            // Only IsConnectLogEnabled is set on the new PortInfo, and that is the only field OK
            // reads from this list.
            TargetConfigData.PortInfo updateInfo = new TargetConfigData.PortInfo(_currentOperationLogListViewItem.PortInfo.PortNumber);
            if (_rbOperationLog.Checked)
            {
                updateInfo.IsConnectLogEnabled = true;
            }
            else
            {
                updateInfo.IsConnectLogEnabled = false;
            }
            // The row is written before the selection is cleared, for the same reason as on the
            // other tabs.
            _currentOperationLogListViewItem.PortInfo = updateInfo;
            _lvOperationLog.SelectedItems.Clear();

            ClearOperationLogItemValue();
        }

        /// <summary>
        /// 機能: 変更前の状態に戻したときにデータをリセットします
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void ResetOperationLogData()
        {
            for (int i = 0; i < _data.Ports.Length; i++)
            {
                TargetConfigData.PortInfo data = _data.Ports[i];
                TargetConfigData.PortInfo loadedData = _loadedData.Ports[i];
                // Only one flag per port is restored on this tab.
                data.IsConnectLogEnabled = loadedData.IsConnectLogEnabled;
            }
        }

        /// <summary>
        /// 機能: [変更前の状態に戻す] ボタンがクリックされたときのイベントハンドラです。
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _btnOperationLogReset_Click(object sender, System.EventArgs e)
        {
            // The same restore, rebuild and clear sequence as the other Reset handlers.
            ResetOperationLogData();
            SetDataToOperationLogField();

            ClearOperationLogItemValue();
            EnableOperationLogGroup(false, -1);
            _lvOperationLog.SelectedItems.Clear();
            _currentOperationLogListViewItem = null;
        }

        /// <summary>
        /// 機能: [機器情報取得 Tab] ポートがクリックされたときのイベントハンドラです。
        ///       Cursor キーでもイベントは発生します
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _lvNetworkInfo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            if (_lvNetworkInfo.SelectedItems.Count > 0)
            {
                // The cast holds because only NetworkInfoListViewItem rows are added to this list.
                _currentNetworkInfoListViewItem = (NetworkInfoListViewItem)_lvNetworkInfo.SelectedItems[0];
                EnableNetworkInfoGroup(true, _currentNetworkInfoListViewItem.PortInfo.PortNumber);
                FillNetworkInfoItemValue(_currentNetworkInfoListViewItem.PortInfo);
            }
            else
            {
                _currentNetworkInfoListViewItem = null;
                EnableNetworkInfoGroup(false, -1);
            }
        }

        /// <summary>
        /// 機能: グループボックスを有効または無効にします
        /// 
        /// 引数: enable    True の場合有効、False の場合無効にする
        ///       portNumber ポート番号
        /// 
        /// 戻値: なし
        /// </summary>
        private void EnableNetworkInfoGroup(bool enable, int portNumber)
        {
            if (enable)
            {
                // The caption is formatted with the port number of the selected row.
                _grpNetworkInfo.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._grpNetworkInfo", portNumber);
                _grpNetworkInfo.Enabled = true;
            }
            else
            {
                _grpNetworkInfo.Text = CommanderEnv.Strings.GetString("Form.TargetConfigDialog._grpNetworkInfo.Initial");
                _grpNetworkInfo.Enabled = false;
            }
        }

        /// <summary>
        /// 機能: グループボックスにポート情報のデータを設定します。
        /// 
        /// 引数: info ポート情報
        /// 
        /// 戻値: なし
        /// </summary>
        private void FillNetworkInfoItemValue(TargetConfigData.PortInfo info)
        {
            if (info.IsNetworkInfoEnabled)
            {
                _rbNetworkInfo.Checked = true;
                _grpSetNetworkInfo.Enabled = true;
                // Hours and minutes are shown as the stored comma-separated text. For a disabled
                // port both boxes are emptied.
                _txtHours.Text = info.NetworkInfoHours;
                _txtMinutes.Text = info.NetworkInfoMinutes;
            }
            else
            {
                _rbNoNetworkInfo.Checked = true;
                _grpSetNetworkInfo.Enabled = false;
                _txtHours.Text = null;
                _txtMinutes.Text = null;
            }
        }

        /// <summary>
        /// 機能: グループボックスのデータをクリアします。
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void ClearNetworkInfoItemValue()
        {
            // Both time boxes are emptied and locked until a row is selected and network info is
            // switched on.
            _rbNoNetworkInfo.Checked = true;
            _grpSetNetworkInfo.Enabled = false;
            _txtHours.Text = null;
            _txtMinutes.Text = null;
        }

        /// <summary>
        /// 機能: 機器情報取得のフィールドへデータを設定する
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void SetDataToNetworkInfoField()
        {
            // This rebuild is used only by Reset, after ResetNetworkInfoData.
            _lvNetworkInfo.Items.Clear();
            for (int i = 0; i < _data.Ports.Length; i++)
                _lvNetworkInfo.Items.Add(new NetworkInfoListViewItem(_data.Ports[i]));
        }

        /// <summary>
        /// 機能: 機器情報の入力値チェックを行います
        /// 
        /// 引数: なし
        /// 
        /// 戻値: True は設定可能、False は設定不可
        /// </summary>
        private bool IsValidNetworkInfoControlValue()
        {
            if (_rbNetworkInfo.Checked)
            {
                // 送信時刻(時)チェック
                try
                {
                    // The whole text is trimmed and split on commas, and each piece goes to
                    // int.Parse, which accepts spaces around a number. For example, "0, 6,12,18"
                    // passes; "1,1" fails as a duplicate, "24" fails as out of range, and "3,"
                    // fails because the empty last piece does not parse. Empty text splits into
                    // one empty piece and also fails.
                    ArrayList seenHours = new ArrayList();
					string[] hours = _txtHours.Text.Trim().Split(',');
                    // At most 24 entries are allowed. A list of all hours from 0 to 23 is exactly
                    // 61 characters, which is the MaxLength of the hours box.
                    if (1 > hours.Length || hours.Length > 24)
                        throw new Exception();
                    for (int i = 0; i < hours.Length; i++)
                    {
						int n = int.Parse(hours[i]);
						if(0 > n || n > 23)
							throw new Exception();
						// ArrayList.Contains compares the boxed ints by value, so a repeated hour
						// is found even though each value is boxed separately.
						if(seenHours.Contains(n))
							throw new Exception();
						seenHours.Add(n);
					}
				}
                catch (Exception)
                {
					// A failure at any step of the hours check, including a parse exception, ends
					// in this one warning.
					CommanderUtil.Warning(this, "Message.TargetConfigDialog.InvalidSendTimeHour");
					_txtHours.Focus();
					return false;
				}

                try
				{
					ArrayList seenMinutes = new ArrayList();
					// Minutes follow the same rules: 1 to 60 distinct values, each from 0 to 59.
					// They are checked only after the hours have passed.
					string[] minutes = _txtMinutes.Text.Trim().Split(',');
					if(1 > minutes.Length || minutes.Length > 60) throw new Exception();
					for(int i=0; i<minutes.Length; i++)
					{
						int n = int.Parse(minutes[i]);
						if(0 > n || n > 59) throw new Exception();
						if(seenMinutes.Contains(n)) throw new Exception();
						seenMinutes.Add(n);
					}
                }
				catch(Exception)
				{
                    CommanderUtil.Warning(this, "Message.TargetConfigDialog.InvalidSendTimeMinute");
					_txtMinutes.Focus();
					return false;
				}
			}
			return true;
        }

        /// <summary>
        /// 機能: [更新] ボタンがクリックされたときのイベントハンドラです。
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _btnNetworkInfoUpdate_Click(object sender, System.EventArgs e)
        {
            if (!IsValidNetworkInfoControlValue())
                return;

            TargetConfigData.PortInfo updateInfo = new TargetConfigData.PortInfo(_currentNetworkInfoListViewItem.PortInfo.PortNumber);
            if (_rbNetworkInfo.Checked)
            {
                updateInfo.IsNetworkInfoEnabled = true;
                // The raw box text is stored, including any spaces, because validation only parsed
                // it and did not normalize it.
                updateInfo.NetworkInfoHours = _txtHours.Text;
                updateInfo.NetworkInfoMinutes = _txtMinutes.Text;
            }
            else
            {
                // A disabled port gets null for both times, and its row shows dashes.
                updateInfo.IsNetworkInfoEnabled = false;
                updateInfo.NetworkInfoHours = null;
                updateInfo.NetworkInfoMinutes = null;
            }
            // The row is written before the selection is cleared, for the same reason as on the
            // other tabs.
            _currentNetworkInfoListViewItem.PortInfo = updateInfo;
            _lvNetworkInfo.SelectedItems.Clear();

            ClearNetworkInfoItemValue();
        }

        /// <summary>
        /// 機能: 変更前の状態に戻したときにデータをリセットします
        /// 
        /// 引数: なし
        /// 
        /// 戻値: なし
        /// </summary>
        private void ResetNetworkInfoData()
        {
            for (int i = 0; i < _data.Ports.Length; i++)
            {
                TargetConfigData.PortInfo data = _data.Ports[i];
                TargetConfigData.PortInfo loadedData = _loadedData.Ports[i];
                // Restores the flag and both time strings of every port. The strings are copied
                // with String.Copy.
                data.IsNetworkInfoEnabled = loadedData.IsNetworkInfoEnabled;
                data.NetworkInfoHours = (loadedData.NetworkInfoHours == null) ? null : String.Copy(loadedData.NetworkInfoHours);
                data.NetworkInfoMinutes = (loadedData.NetworkInfoMinutes == null) ? null : String.Copy(loadedData.NetworkInfoMinutes);
            }
        }

        /// <summary>
        /// 機能: [変更前の状態に戻す] ボタンがクリックされたときのイベントハンドラです。
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _btnNetworkInfoReset_Click(object sender, System.EventArgs e)
        {
            // The same restore, rebuild and clear sequence as the other Reset handlers.
            ResetNetworkInfoData();
            SetDataToNetworkInfoField();
            ClearNetworkInfoItemValue();
            EnableNetworkInfoGroup(false, -1);
            _lvNetworkInfo.SelectedItems.Clear();
            _currentNetworkInfoListViewItem = null;
        }

        /// <summary>
        /// 機能: [機器情報を取得しない] チェックボックスの場合の
        ///       チェックボックスイベントハンドラです。
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _rbNoNetworkInfo_CheckedChanged(object sender, System.EventArgs e)
        {
            // Like the other radio pairs, both handlers look only at the enabling button.
            if (_rbNetworkInfo.Checked)
            {
                _grpSetNetworkInfo.Enabled = true;
            }
            else
            {
                _grpSetNetworkInfo.Enabled = false;
            }
        }

        /// <summary>
        /// 機能: [機器情報を取得する] チェックボックスの場合の
        ///       チェックボックスイベントハンドラです。
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _rbNetworkInfo_CheckedChanged(object sender, System.EventArgs e)
        {
            if (_rbNetworkInfo.Checked)
            {
                _grpSetNetworkInfo.Enabled = true;
            }
            else
            {
                _grpSetNetworkInfo.Enabled = false;
            }
        }

        /// <summary>
        /// 機能: [OK] ボタンがクリックされたときのイベントハンドラです。
        /// 
        /// 引数: sender sender (未使用)
        ///       e e     (未使用)
        /// 
        /// 戻値: なし
        /// </summary>
        private void _btnOk_Click(object sender, System.EventArgs e)
        {
            // グループボックスが有効(更新していない)時のメッセージを表示する
            if (_grpBase.Enabled || _grpOperationLog.Enabled || _grpTargetCheck.Enabled || _grpPingCheck.Enabled || _grpNetworkInfo.Enabled)
            {
                // An enabled group means a row is selected whose box edits have not been applied
                // with Update. Answering No switches to the first such tab in the order base,
                // operation log, console, ping, network info, and keeps the dialog open. Answering
                // Yes continues, and the unapplied edits are dropped because only row data is
                // copied below.
                if(CommanderUtil.AskUserYesNo(this, "Message.TargetConfigDialog.ConfirmSettingIsNotSaved")==DialogResult.No)
                {
                    if (_grpBase.Enabled)
                        _tab.SelectedTab = _tpBase;
                    else if (_grpOperationLog.Enabled)
                        _tab.SelectedTab = _tpOperationLog;
                    else if (_grpTargetCheck.Enabled)
                        _tab.SelectedTab = _tpConsoleWatch;
                    else if (_grpPingCheck.Enabled)
                        _tab.SelectedTab = _tpPingWatch;
                    else if (_grpNetworkInfo.Enabled)
                        _tab.SelectedTab = _tpNetworkInfo;
                    return;
                }
            }

            // リストへ設定しているデータを _data へ設定する
            for (int i = 0; i < _data.Ports.Length; i++)
            {
                // Rows are read by index, so row i on every tab must belong to _data.Ports[i]. For
                // a port that a tab never updated, temp is the same object as data, so the copy
                // leaves it unchanged. Each tab supplies only its own fields.
                TargetConfigData.PortInfo temp = null, data = _data.Ports[i];

				// From the base list come type, argument, login name, both passwords, description
				// and the two blank flags. Strings are copied, and nulls stay null.
				temp = ((BaseListViewItem)_lvBase.Items[i]).PortInfo;
                data.TargetType = (temp.TargetType == null) ? null : String.Copy(temp.TargetType);
				data.TargetTypeArgument = (temp.TargetTypeArgument == null) ? null : String.Copy(temp.TargetTypeArgument);
                data.TargetLoginName = (temp.TargetLoginName == null) ? null : String.Copy(temp.TargetLoginName);
                data.TargetLoginPassword = (temp.TargetLoginPassword == null) ? null : String.Copy(temp.TargetLoginPassword);
                data.TargetEnablePassword = (temp.TargetEnablePassword == null) ? null : String.Copy(temp.TargetEnablePassword);
                data.Description = (temp.Description == null) ? null : String.Copy(temp.Description);
				data.IsBlankLoginPassword = temp.IsBlankLoginPassword;
				data.IsBlankEnablePassword = temp.IsBlankEnablePassword;
                
				// From the console list come the enabled flag, the DSR flag and the interval,
				// which is -1 for disabled ports.
				temp = ((TargetCheckListViewItem)_lvTargetCheck.Items[i]).PortInfo;
                data.IsTargetCheckEnabled = temp.IsTargetCheckEnabled;
				data.IsDSRCheckEnabled = temp.IsDSRCheckEnabled;
				data.TargetCheckInterval = temp.TargetCheckInterval;
                
				// From the ping list come the flag, the destination and the three counts.
				temp = ((PingCheckListViewItem)_lvPingCheck.Items[i]).PortInfo;
                data.IsPingCheckEnabled = temp.IsPingCheckEnabled;
                data.PingTarget = (temp.PingTarget == null) ? null : String.Copy(temp.PingTarget);
                data.PingInterval = temp.PingInterval;
                data.PingCount = temp.PingCount;
                data.PingSuccessCount = temp.PingSuccessCount;
                
				// From the operation log list only the logging flag is taken.
				temp = ((OperationLogListViewItem)_lvOperationLog.Items[i]).PortInfo;
                data.IsConnectLogEnabled = temp.IsConnectLogEnabled;
                
				// From the network info list come the flag and both comma-separated time strings.
				temp = ((NetworkInfoListViewItem)_lvNetworkInfo.Items[i]).PortInfo;
                data.IsNetworkInfoEnabled = temp.IsNetworkInfoEnabled;
                data.NetworkInfoHours = (temp.NetworkInfoHours == null) ? null : String.Copy(temp.NetworkInfoHours);
                data.NetworkInfoMinutes = (temp.NetworkInfoMinutes == null) ? null : String.Copy(temp.NetworkInfoMinutes);
            }

            // 機器の設定を行う
            TargetConfigSetTask task = new TargetConfigSetTask(_data, _loadedData, _rmc);
            try
            {
                // Aborted or Error shows a warning and returns, leaving the dialog open so the
                // user can try OK again. Success sets DialogResult to OK, and an exception sets
                // Cancel. Close then ends the dialog in every case that does not return early.
                if (task.ShowDialog(AlEnv.Frame) != DialogResult.OK)
                {
                    if (task.Status == SyncScriptTaskWindow.TaskStatus.Aborted)
                    {
                        CommanderUtil.Warning(this, "Message.Common.ObtainingDataCancelled");
                        return;
                    }
                    else if (task.Status == SyncScriptTaskWindow.TaskStatus.Error)
                    {
						CommanderUtil.Warning(this, "Message.Common.ErrorOccurredWhileProcessingForModifyingRMCSetting");
                        return;
                    }
                }
				else
				{
                    DialogResult = DialogResult.OK;
				}
            }
            catch (Exception)
            {
                CommanderUtil.Warning(this, "Message.Common.FailedToUpdateRMCSetting");
                DialogResult = DialogResult.Cancel;
            }
            // Close also runs after a non-OK task result whose status is neither Aborted nor
            // Error, without a message.
            Close();
        }
        #endregion

        #region ターゲット設定　リストビュークラス
        /// ターゲット設定　リストビュークラス (基底に当たるクラス)
        /// TargetListViewItemBase を継承 .. 基本設定 .. ※BaseListViewItem クラスへ
        /// TargetListViewItemBase を継承 .. コンソール監視設定 .. ※TargetCheckListViewItem クラスへ
        /// TargetListViewItemBase を継承 .. PING監視設定 .. ※PingCheckListViewItem クラスへ
        /// TargetListViewItemBase を継承 .. 操作ログ設定 .. ※OperationLogListViewItem クラスへ
        /// TargetListViewItemBase を継承 .. 機器情報設定 .. ※NetworkInfoListViewItem クラスへ
		#region TargetListViewItemBase クラス
		abstract private class TargetListViewItemBase : ListViewItem
		{
			/// <summary>
			/// Each subclass writes its own columns from a PortInfo. It is called from the PortInfo
			/// setter, also during construction, so it must handle a null argument.
			/// </summary>
			abstract protected void SetValue(TargetConfigData.PortInfo info);

			/// <summary>
			/// The port data this row shows. It starts as the object in _data.Ports and is replaced
			/// by a new object on Update.
			/// </summary>
			private TargetConfigData.PortInfo _info = null;

			/// <summary>
			/// 機能: サブアイテムを設定してクラスを初期化する
			/// 
			/// 引数: なし
			/// 
			/// 戻値: なし
			/// </summary>
			private TargetListViewItemBase(){}

			/// <summary>
			/// 機能: サブアイテムを設定してクラスを初期化する
			/// 
			/// 引数: subItemCount サブアイテムの個数
			///       info ポート情報
			/// 
			/// 戻値: なし
			/// </summary>
			public TargetListViewItemBase(int subItemCount, TargetConfigData.PortInfo info)
			{
				// The subitems must exist before PortInfo is set, because the setter calls
				// SetValue, which writes to them by index.
				Initialize(subItemCount);
				PortInfo = info;
			}

			/// <summary>
			/// 機能: ポート情報を設定・取得します
			/// 
			/// 引数: なし
			/// 
			/// 戻値: なし
			/// </summary>
			public TargetConfigData.PortInfo PortInfo
			{
				get { return _info; }
				// Every assignment redraws the row. This is how the Update handlers refresh the
				// list after replacing a row's data.
				set 
				{ 
					_info = value;
					SetValue(_info);
				}
			}

			/// <summary>
			/// 機能: サブアイテムを初期化します
			/// 
			/// 引数: subItemCount サブアイテム
			/// 
			/// 戻値: なし
			/// </summary>
			private void Initialize(int subItemCount)
			{
				// Adds subItemCount empty subitems so that SetValue can write indices 0 to
				// subItemCount-1. Index 0 is the item's own text and holds the port name.
				string[] temp = new string[subItemCount];

				for (int i = 0; i < temp.Length; i++)
					temp[i] = "";
				SubItems.AddRange(temp);
			}
        }
        #endregion

        #region BaseListViewItem クラス
        /// <summary>
        /// BaseListViewItem クラスです
        /// TargetListViewItemBase を継承しています
        /// </summary>
        private class BaseListViewItem : TargetListViewItemBase
        {
            /// <summary>
            /// 機能: ポート情報を設定してクラスを初期化します
            /// 
            /// 引数: info ポート情報
            /// 
            /// 戻値: なし
            /// </summary>
            public BaseListViewItem(TargetConfigData.PortInfo info)
                : base(4, info) { }

            /// <summary>
            /// 機能: サブアイテムにポート情報の値を設定する
            /// 
            /// 引数: portinfo ポート情報
            /// 
            /// 戻値: なし
            /// </summary>
			protected override void SetValue(TargetConfigData.PortInfo info)
			{
				// A null PortInfo leaves all four columns empty.
				if(info == null)
				{
					this.SubItems[0].Text = "";
					this.SubItems[1].Text = "";
					this.SubItems[2].Text = "";
					this.SubItems[3].Text = "";
				}
				else
				{
					// Port number 2 shows as "COM2". Every row class formats the first column this
					// way.
					this.SubItems[0].Text = string.Format("COM{0}", info.PortNumber);
					if(info.TargetTypeArgument != null)
					{
						// With an argument, the type column reads "<type> (<argument>)"; without
						// one it shows the bare type.
						this.SubItems[1].Text = string.Format("{0} ({1})", info.TargetType, info.TargetTypeArgument);
					}
					else
					{
						this.SubItems[1].Text = info.TargetType;
					}
					// A null login name shows as "-", and the description is shown as stored.
					this.SubItems[2].Text = (info.TargetLoginName==null) ? "-" : info.TargetLoginName;
					this.SubItems[3].Text = info.Description;
				}
			}
		}
		#endregion

		#region TargetCheckListViewItem クラス
		/// <summary>
		/// TargetCheckListViewItem クラスです
		/// TargetListViewItemBase を継承しています
		/// </summary>
		private class TargetCheckListViewItem : TargetListViewItemBase
		{
			/// <summary>
			/// 機能: ポート情報を設定してクラスを初期化します
			/// 
			/// 引数: info ポート情報
			/// 
			/// 戻値: なし
			/// </summary>
			public TargetCheckListViewItem(TargetConfigData.PortInfo info) : base(4, info) {}

			/// <summary>
			/// 機能: サブアイテムにポート情報の値を設定する
			/// 
			/// 引数: portinfo ポート情報
			/// 
			/// 戻値: なし
			/// </summary>
			protected override void SetValue(TargetConfigData.PortInfo info)
			{
				// A null PortInfo leaves all four columns empty.
				if(info == null)
				{
					this.SubItems[0].Text = "";
					this.SubItems[1].Text = "";
					this.SubItems[2].Text = "";
					SubItems[3].Text = "";
				}
				else
				{
					this.SubItems[0].Text = string.Format("COM{0}", info.PortNumber);
					// An enabled port with interval 120 shows "Yes", "120 min" and "DSR" or
					// "Target Script", depending on the DSR flag. A disabled port shows "No", "-
					// min" and "-".
					this.SubItems[1].Text = info.IsTargetCheckEnabled ? "Yes" : "No";
					this.SubItems[2].Text = info.IsTargetCheckEnabled ? string.Format("{0} min", info.TargetCheckInterval) : "- min";
					SubItems[3].Text = info.IsTargetCheckEnabled ? (info.IsDSRCheckEnabled?"DSR":"Target Script") : "-";
				}
			}
		}
		#endregion

		#region PingCheckListViewItem クラス
		/// <summary>
		/// PingCheckListViewItem クラスです
		/// TargetListViewItemBase を継承しています
		/// </summary>
		private class PingCheckListViewItem : TargetListViewItemBase
		{
			/// <summary>
			/// 機能: ポート情報を設定してクラスを初期化します
			/// 
			/// 引数: info ポート情報
			/// 
			/// 戻値: なし
			/// </summary>
			public PingCheckListViewItem(TargetConfigData.PortInfo info) : base(6, info) {}

			/// <summary>
			/// 機能: サブアイテムにポート情報の値を設定する
			/// 
			/// 引数: portinfo ポート情報
			/// 
			/// 戻値: なし
			/// </summary>
			protected override void SetValue(TargetConfigData.PortInfo info)
			{
				// A null PortInfo leaves all six columns empty.
				if(info == null)
				{
					this.SubItems[0].Text = "";
					this.SubItems[1].Text = "";
					this.SubItems[2].Text = "";
					this.SubItems[3].Text = "";
					this.SubItems[4].Text = "";
					this.SubItems[5].Text = "";
				}
				else
				{
					this.SubItems[0].Text = string.Format("COM{0}", info.PortNumber);
					// An enabled port shows its destination, for example "5 min" for interval 5,
					// and the two counts as plain numbers. A disabled port shows "No" and dashes.
					this.SubItems[1].Text = info.IsPingCheckEnabled ? "Yes" : "No";
					this.SubItems[2].Text = info.IsPingCheckEnabled ? info.PingTarget : "-";
					this.SubItems[3].Text = info.IsPingCheckEnabled ? string.Format("{0} min", info.PingInterval) : "- min";
					this.SubItems[4].Text = info.IsPingCheckEnabled ? info.PingCount.ToString() : "-";
					this.SubItems[5].Text = info.IsPingCheckEnabled ? info.PingSuccessCount.ToString() : "-";
				}
			}
		}
		#endregion

		#region OperationLogListViewItem クラス
		/// <summary>
		/// OperationLogListViewItem クラスです
		/// TargetListViewItemBase を継承しています
		/// </summary>
		private class OperationLogListViewItem : TargetListViewItemBase
		{
			/// <summary>
			/// 機能: ポート情報を設定してクラスを初期化します
			/// 
			/// 引数: info ポート情報
			/// 
			/// 戻値: なし
			/// </summary>
			public OperationLogListViewItem(TargetConfigData.PortInfo info) : base(2, info) {}

			/// <summary>
			/// 機能: サブアイテムにポート情報の値を設定する
			/// 
			/// 引数: portinfo ポート情報
			/// 
			/// 戻値: なし
			/// </summary>
			protected override void SetValue(TargetConfigData.PortInfo info)
			{
				// A null PortInfo leaves both columns empty.
				if(info == null)
				{
					this.SubItems[0].Text = "";
					this.SubItems[1].Text = "";
				}
				else
				{
					this.SubItems[0].Text = string.Format("COM{0}", info.PortNumber);
					// The second column shows only the logging flag, as "Yes" or "No".
					this.SubItems[1].Text = info.IsConnectLogEnabled ? "Yes" : "No";
				}
			}
		}
		#endregion

		#region NetworkInfoListViewItem クラス
		/// <summary>
		/// NetworkInfoListViewItem クラスです
		/// TargetListViewItemBase を継承しています
		/// </summary>
		private class NetworkInfoListViewItem : TargetListViewItemBase
		{
			/// <summary>
			/// 機能: ポート情報を設定してクラスを初期化します
			/// 
			/// 引数: info ポート情報
			/// 
			/// 戻値: なし
			/// </summary>
			public NetworkInfoListViewItem(TargetConfigData.PortInfo info) : base(4, info) {}

			/// <summary>
			/// 機能: サブアイテムにポート情報の値を設定する
			/// 
			/// 引数: portinfo ポート情報
			/// 
			/// 戻値: なし
			/// </summary>
			protected override void SetValue(TargetConfigData.PortInfo info)
			{
				// A null PortInfo leaves all four columns empty.
				if(info == null)
				{
					this.SubItems[0].Text = "";
					this.SubItems[1].Text = "";
					this.SubItems[2].Text = "";
					this.SubItems[3].Text = "";
				}
				else
				{
					this.SubItems[0].Text = string.Format("COM{0}", info.PortNumber);
					// An enabled port shows its hour and minute lists as stored text. A disabled
					// port shows "No" and dashes.
					this.SubItems[1].Text = info.IsNetworkInfoEnabled ? "Yes" : "No";
					this.SubItems[2].Text = info.IsNetworkInfoEnabled ? info.NetworkInfoHours : "-";
					this.SubItems[3].Text = info.IsNetworkInfoEnabled ? info.NetworkInfoMinutes : "-";
				}
			}
        }
        #endregion

        #endregion
    }
}
