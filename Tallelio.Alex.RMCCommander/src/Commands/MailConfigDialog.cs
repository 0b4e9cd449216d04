/*
 *   メールアドレス設定ダイアログ
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text;

using Tallelio.Alex;
using Tallelio.Alex.Resources;
using Tallelio.Alex.Objects;
using Tallelio.Guevara;

namespace Tallelio.Alex.RMCCommander.Commands
{
	#region MailConfigDialog
	/// <summary>
	/// メール設定ダイアログ
	/// </summary>
	public class MailConfigDialog : System.Windows.Forms.Form
	{
		// フォーム部品 -------------------------------------------------------------------------
		private System.Windows.Forms.Label _lblErrorAddress;
		/// <summary>
		/// The controls declared from here to _tab are created and laid out in InitializeComponent,
		/// and their visible texts are then replaced by resource strings in InitFormLabels.
		/// </summary>
		private System.Windows.Forms.Label _lblMaxNumOfLine;
		private System.Windows.Forms.Label _lblMaxNumOfChar;
		private System.Windows.Forms.Label _lblInactivityTimer;
		private System.Windows.Forms.Label _lblToAddress;
		private System.Windows.Forms.Label _lblSecond;
		private System.Windows.Forms.Label _lblLine;
		private System.Windows.Forms.Label _lblByte;
		private System.Windows.Forms.Label _lblServiceStatus;
		private System.Windows.Forms.Label _lblMailCertificationInfo;
		private System.Windows.Forms.Label _lblRelayHost;
		private System.Windows.Forms.Label _lblRelayHostInfo;
		/// <summary>
		/// Toggling this box enables or disables _grpRelayHostEnabled through
		/// _chkRelayHostEnabled_CheckedChanged, and any toggle outside SetDataToConfigurationField
		/// also sets _dirty.
		/// </summary>
		private System.Windows.Forms.CheckBox _chkMailCertificationEnabled;
		private System.Windows.Forms.CheckBox _chkRelayHostEnabled;
		private System.Windows.Forms.TextBox _txtMaxNumOfChar;
		private System.Windows.Forms.TextBox _txtMaxNumOfLine;
		private System.Windows.Forms.TextBox _txtInactivityTimer;
		/// <summary>
		/// The Enabled state of this group is also how _btnOk_Click tells that a port row is
		/// selected and possibly holds unapplied edits. EnableGroup turns it on when a row is
		/// selected and off when none is.
		/// </summary>
		private System.Windows.Forms.GroupBox _grpMailPort;
		private System.Windows.Forms.GroupBox _grpEncryption;
		private System.Windows.Forms.GroupBox _grpService;
		private System.Windows.Forms.GroupBox _grpRelayHost;
		private System.Windows.Forms.GroupBox _grpMailCertification;
		private System.Windows.Forms.GroupBox _grpRelayHostEnabled;
		/// <summary>
		/// These three radio buttons share _grpEncryption as their container, so checking one
		/// unchecks the others. _btnUpdate_Click reads them in the order PGP, RES, then none.
		/// </summary>
		private System.Windows.Forms.RadioButton _rbPGP;
		private System.Windows.Forms.RadioButton _rbRES;
		private System.Windows.Forms.RadioButton _rbNoEncryption;
		/// <summary>
		/// Update writes the edit fields into the selected row. It changes nothing on the device by
		/// itself.
		/// </summary>
		private System.Windows.Forms.Button _btnUpdate;
		private System.Windows.Forms.Button _btnReset;
		/// <summary>
		/// Unlike _btnCancel, this button has no preset DialogResult, so the dialog closes only
		/// when _btnOk_Click sets DialogResult or calls Close.
		/// </summary>
		private System.Windows.Forms.Button _btnOk;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Button _btnDefault;
		/// <summary>
		/// ChangeMailServiceControlStatus keeps the Run and Stop buttons in opposite enabled
		/// states. The click handlers disable their own button until the task result is known.
		/// </summary>
		private System.Windows.Forms.Button _btnRunMailService;
		private System.Windows.Forms.Button _btnStopMailService;
        private System.Windows.Forms.TabPage _tpAddress;
        private System.Windows.Forms.TabPage _tpConfig;
        private System.Windows.Forms.TabPage _tpService;
        /// <summary>
        /// Only the Text of these combo boxes is read and written in this class.
        /// </summary>
        private System.Windows.Forms.ComboBox _cbToAddress;
		private System.Windows.Forms.ComboBox _cbErrorAddress;
        private System.Windows.Forms.ComboBox _cbRelayHost;
        /// <summary>
        /// Holds one MailListViewItem per entry of _data.Ports, in index order.
        /// SetControlValuesToData depends on that order when it reads rows back by position.
        /// </summary>
        private System.Windows.Forms.ListView _lvMailPort;

        /// <summary>
        /// This panel only contains _grpEncryption and has no logic attached.
        /// </summary>
        private System.Windows.Forms.Panel _panelDummy;
		// --------------------------------------------------------------------------------------

        private System.Windows.Forms.ColumnHeader _chPort;
        /// <summary>
        /// The columns are added in this order, and that order matches the SubItems indexes 0 to 6
        /// that MailListViewItem.SetValue fills.
        /// </summary>
        private System.Windows.Forms.ColumnHeader _chMailTo;
        private System.Windows.Forms.ColumnHeader _chErrorTo;
        private System.Windows.Forms.ColumnHeader _chMaxNumOfChar;
        private System.Windows.Forms.ColumnHeader _chMaxNumOfLine;
        private System.Windows.Forms.ColumnHeader _chInactivityTimer;
        private System.Windows.Forms.ColumnHeader _chEncryption;
        // --------------------------------------------------------------------------------------
        private System.Windows.Forms.TabControl _tab;
		/// <summary>
		/// Dispose releases this container only when it is not null.
		/// </summary>
		private System.ComponentModel.Container components = null;

        // コンストラクタ----------------------------------------------------------------------
        internal MailConfigDialog(RMC rmc)
			: this()
		{
			// This runs after the chained constructor, so InitializeComponent and InitUI finish
			// before _rmc is assigned. Neither of them reads it.
			_rmc = rmc;
		}

        /// <summary>
        /// The designer uses this constructor. ShowDialog reads _rmc, so that field must be set
        /// through the other constructor before the dialog is shown.
        /// </summary>
        public MailConfigDialog()
        {
            // This must run before InitUI, because InitUI sets texts and colors on the controls
            // created here.
            InitializeComponent();
            InitUI();
        }
		// ------------------------------------------------------------------------------------

        // インスタンス変数等 ----------------------------------------------------------------
        private RMC _rmc = null; // 操作対象のRMCインスタンス
        /// <summary>
        /// The working copy of the settings. It is rebuilt for each ShowDialog, replaced with a
        /// clone by the reset button, filled from the controls by SetControlValuesToData, and sent
        /// to MailConfigSetTask.
        /// </summary>
        private MailConfigData _data = null; // メール設定情報
        /// <summary>
        /// Set by the Update button and by changes to the certification and relay controls. Cleared
        /// only by a completed ExecMailConfigSetTask. Only the Run button handler reads it.
        /// </summary>
        private bool _dirty; // 一時保存状態のフラグ
        /// <summary>
        /// Assigned once per ShowDialog and not written afterwards. Reset clones from it, and each
        /// MailConfigSetTask receives it together with _data.
        /// </summary>
        private MailConfigData _loadedData = null; // ダイアログ表示時点のメール設定情報
        /// <summary>
        /// The row being edited, or null when no row is selected. _btnUpdate_Click depends on it
        /// being set.
        /// </summary>
        private MailListViewItem _currentListViewItem = null; // メールポート一覧から選択した行の対象アイテムを格納するフィールド
        /// <summary>
        /// True only while SetDataToConfigurationField assigns the controls, which keeps the three
        /// change handlers from setting _dirty.
        /// </summary>
        private bool _initializing; // コンボボックスのチェック時、初期化を行っている場合にTrueにする
        // ------------------------------------------------------------------------------------

        // 再定義メソッド --------------------------------------------------------------------

        /// <summary>
        /// RMCからメール設定を取得してダイアログを表示する
        /// </summary>
        public DialogResult ShowDialog(IWin32Window parent)
        {
            // Cleared for each showing, so a flag left over from an earlier use of the form does
            // not carry over.
            _dirty = false;
            int numOfPorts = 0;
            // Any model other than the three checked here leaves numOfPorts at 0, so the port list
            // opens empty.
            if (_rmc.Model == RMCModel.MP200)
            {
                // For example, MP200 gives 8, so MailConfigData gets eight port slots and the list
                // later shows eight rows.
                numOfPorts = 8;
            }
            else if (_rmc.Model == RMCModel.MP1200)
            {
                numOfPorts = 16;
            }
            else if (_rmc.Model == RMCModel.Unknown)
            {
                // The dialog returns at this point, before any task runs or the form is shown.
                CommanderUtil.Warning(AlEnv.Frame, "Message.MailConfigDialog.UnknownRMCModel");
                return DialogResult.Cancel;
            }
            // A fresh data object sized for the model is created on each call. The get task below
            // fills it.
            _data = new MailConfigData(numOfPorts);

            // データ取得タスク起動
            MailConfigGetTask getTask = new MailConfigGetTask(_data, _rmc);
            // This try block covers both the fetch and the filling of the controls, so an
            // exception in either one ends in the same warning.
            try
            {
                // The get task runs in its own modal window over AlEnv.Frame. Any result other
                // than OK cancels the dialog.
                if (getTask.ShowDialog(AlEnv.Frame) != DialogResult.OK)
                {
                    // A non-OK result whose status is neither Aborted nor Error still returns
                    // Cancel, but without a warning.
                    if (getTask.Status == SyncScriptTaskWindow.TaskStatus.Aborted)
                    {
                        CommanderUtil.Warning(AlEnv.Frame, "Message.Common.FailedToObtainingData");
                    }
                    else if (getTask.Status == SyncScriptTaskWindow.TaskStatus.Error)
                    {
                        CommanderUtil.Warning(AlEnv.Frame, "Message.Common.ErrorOccurredWhileObtainingData");
                    }
                    return DialogResult.Cancel;
                }

                // 画面表示
                this.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog.Text", _rmc.Name);
                // The snapshot has to be taken after the get task has filled _data. It is the
                // baseline for the reset button and for every MailConfigSetTask.
                _loadedData = (MailConfigData)_data.Clone();  // 現在の情報をとっておく
                // The port list, then the settings tab, then the service buttons are filled from
                // _data, all before the form appears.
                SetDataToMailPortField();
                SetDataToConfigurationField();
                ChangeMailServiceControlStatus(_data.IsRunningMailService);
            }
            catch (Exception)
            {
                // This is the same message as for an aborted fetch, and the form is not shown.
                CommanderUtil.Warning(AlEnv.Frame, "Message.Common.FailedToObtainingData");
                return DialogResult.Cancel;
            }
            // The value returned is the result the form closes with: OK from _btnOk_Click after a
            // successful set task, or Cancel from the Cancel button or a failed save.
            return base.ShowDialog();
        }

        /// <summary>
        /// 破棄
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The components container is released only on an explicit Dispose, not from a
            // finalizer.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
		// ------------------------------------------------------------------------------------

		#region Windows フォーム デザイナで生成されたコード
		private void InitializeComponent()
		{
			this._grpMailPort = new System.Windows.Forms.GroupBox();
			this._panelDummy = new System.Windows.Forms.Panel();
			this._grpEncryption = new System.Windows.Forms.GroupBox();
			this._rbPGP = new System.Windows.Forms.RadioButton();
			this._rbRES = new System.Windows.Forms.RadioButton();
			this._rbNoEncryption = new System.Windows.Forms.RadioButton();
			this._btnDefault = new System.Windows.Forms.Button();
			this._lblSecond = new System.Windows.Forms.Label();
			this._lblLine = new System.Windows.Forms.Label();
			this._lblByte = new System.Windows.Forms.Label();
			this._txtInactivityTimer = new System.Windows.Forms.TextBox();
			this._txtMaxNumOfLine = new System.Windows.Forms.TextBox();
			this._txtMaxNumOfChar = new System.Windows.Forms.TextBox();
			this._lblErrorAddress = new System.Windows.Forms.Label();
			this._cbErrorAddress = new System.Windows.Forms.ComboBox();
			this._btnUpdate = new System.Windows.Forms.Button();
			this._lblMaxNumOfLine = new System.Windows.Forms.Label();
			this._lblMaxNumOfChar = new System.Windows.Forms.Label();
			this._lblInactivityTimer = new System.Windows.Forms.Label();
			this._lblToAddress = new System.Windows.Forms.Label();
			this._cbToAddress = new System.Windows.Forms.ComboBox();
			this._btnOk = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._lvMailPort = new System.Windows.Forms.ListView();
			this._chPort = new System.Windows.Forms.ColumnHeader();
			this._chMailTo = new System.Windows.Forms.ColumnHeader();
			this._chErrorTo = new System.Windows.Forms.ColumnHeader();
			this._chMaxNumOfChar = new System.Windows.Forms.ColumnHeader();
			this._chMaxNumOfLine = new System.Windows.Forms.ColumnHeader();
			this._chInactivityTimer = new System.Windows.Forms.ColumnHeader();
			this._chEncryption = new System.Windows.Forms.ColumnHeader();
			this._btnReset = new System.Windows.Forms.Button();
			this._grpService = new System.Windows.Forms.GroupBox();
			this._btnStopMailService = new System.Windows.Forms.Button();
			this._btnRunMailService = new System.Windows.Forms.Button();
			this._lblServiceStatus = new System.Windows.Forms.Label();
			this._tab = new System.Windows.Forms.TabControl();
			this._tpAddress = new System.Windows.Forms.TabPage();
			this._tpConfig = new System.Windows.Forms.TabPage();
			this._grpMailCertification = new System.Windows.Forms.GroupBox();
			this._lblMailCertificationInfo = new System.Windows.Forms.Label();
			this._chkMailCertificationEnabled = new System.Windows.Forms.CheckBox();
			this._grpRelayHost = new System.Windows.Forms.GroupBox();
			this._lblRelayHostInfo = new System.Windows.Forms.Label();
			this._chkRelayHostEnabled = new System.Windows.Forms.CheckBox();
			this._grpRelayHostEnabled = new System.Windows.Forms.GroupBox();
			this._lblRelayHost = new System.Windows.Forms.Label();
			this._cbRelayHost = new System.Windows.Forms.ComboBox();
			this._tpService = new System.Windows.Forms.TabPage();
			this._grpMailPort.SuspendLayout();
			this._panelDummy.SuspendLayout();
			this._grpEncryption.SuspendLayout();
			this._grpService.SuspendLayout();
			this._tab.SuspendLayout();
			this._tpAddress.SuspendLayout();
			this._tpConfig.SuspendLayout();
			this._grpMailCertification.SuspendLayout();
			this._grpRelayHost.SuspendLayout();
			this._grpRelayHostEnabled.SuspendLayout();
			this._tpService.SuspendLayout();
			this.SuspendLayout();
			// 
			// _grpMailPort
			// 
			this._grpMailPort.Controls.Add(this._panelDummy);
			this._grpMailPort.Controls.Add(this._btnDefault);
			this._grpMailPort.Controls.Add(this._lblSecond);
			this._grpMailPort.Controls.Add(this._lblLine);
			this._grpMailPort.Controls.Add(this._lblByte);
			this._grpMailPort.Controls.Add(this._txtInactivityTimer);
			this._grpMailPort.Controls.Add(this._txtMaxNumOfLine);
			this._grpMailPort.Controls.Add(this._txtMaxNumOfChar);
			this._grpMailPort.Controls.Add(this._lblErrorAddress);
			this._grpMailPort.Controls.Add(this._cbErrorAddress);
			this._grpMailPort.Controls.Add(this._btnUpdate);
			this._grpMailPort.Controls.Add(this._lblMaxNumOfLine);
			this._grpMailPort.Controls.Add(this._lblMaxNumOfChar);
			this._grpMailPort.Controls.Add(this._lblInactivityTimer);
			this._grpMailPort.Controls.Add(this._lblToAddress);
			this._grpMailPort.Controls.Add(this._cbToAddress);
			this._grpMailPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpMailPort.Location = new System.Drawing.Point(8, 200);
			this._grpMailPort.Name = "_grpMailPort";
			this._grpMailPort.Size = new System.Drawing.Size(640, 128);
			this._grpMailPort.TabIndex = 2;
			this._grpMailPort.TabStop = false;
			this._grpMailPort.Text = "メールポート設定";
			// 
			// _panelDummy
			// 
			this._panelDummy.Controls.Add(this._grpEncryption);
			this._panelDummy.Location = new System.Drawing.Point(8, 64);
			this._panelDummy.Name = "_panelDummy";
			this._panelDummy.Size = new System.Drawing.Size(352, 56);
			this._panelDummy.TabIndex = 76;
			// 
			// _grpEncryption
			// 
			this._grpEncryption.Controls.Add(this._rbPGP);
			this._grpEncryption.Controls.Add(this._rbRES);
			this._grpEncryption.Controls.Add(this._rbNoEncryption);
			this._grpEncryption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpEncryption.Location = new System.Drawing.Point(0, 8);
			this._grpEncryption.Name = "_grpEncryption";
			this._grpEncryption.Size = new System.Drawing.Size(352, 48);
			this._grpEncryption.TabIndex = 4;
			this._grpEncryption.TabStop = false;
			this._grpEncryption.Text = "送信メールの暗号化(&C)";
			// 
			// _rbPGP
			// 
			this._rbPGP.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbPGP.Location = new System.Drawing.Point(64, 16);
			this._rbPGP.Name = "_rbPGP";
			this._rbPGP.Size = new System.Drawing.Size(48, 24);
			this._rbPGP.TabIndex = 1;
			this._rbPGP.Text = "PGP";
			// 
			// _rbRES
			// 
			this._rbRES.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbRES.Location = new System.Drawing.Point(120, 16);
			this._rbRES.Name = "_rbRES";
			this._rbRES.Size = new System.Drawing.Size(224, 24);
			this._rbRES.TabIndex = 2;
			this._rbRES.Text = "Tallelio Encryption Scheme （ml0のみ）";
			// 
			// _rbNoEncryption
			// 
			this._rbNoEncryption.Checked = true;
			this._rbNoEncryption.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._rbNoEncryption.Location = new System.Drawing.Point(8, 16);
			this._rbNoEncryption.Name = "_rbNoEncryption";
			this._rbNoEncryption.Size = new System.Drawing.Size(48, 24);
			this._rbNoEncryption.TabIndex = 0;
			this._rbNoEncryption.TabStop = true;
			this._rbNoEncryption.Text = "なし";
			// 
			// _btnDefault
			// 
			this._btnDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnDefault.Location = new System.Drawing.Point(416, 96);
			this._btnDefault.Name = "_btnDefault";
			this._btnDefault.Size = new System.Drawing.Size(128, 23);
			this._btnDefault.TabIndex = 11;
			this._btnDefault.Text = "デフォルト値を入力(&D)";
			this._btnDefault.Click += new System.EventHandler(this._btnDefault_Click);
			// 
			// _lblSecond
			// 
			this._lblSecond.Location = new System.Drawing.Point(592, 69);
			this._lblSecond.Name = "_lblSecond";
			this._lblSecond.Size = new System.Drawing.Size(40, 16);
			this._lblSecond.TabIndex = 75;
			this._lblSecond.Text = "秒";
			// 
			// _lblLine
			// 
			this._lblLine.Location = new System.Drawing.Point(592, 45);
			this._lblLine.Name = "_lblLine";
			this._lblLine.Size = new System.Drawing.Size(40, 16);
			this._lblLine.TabIndex = 74;
			this._lblLine.Text = "行";
			// 
			// _lblByte
			// 
			this._lblByte.Location = new System.Drawing.Point(592, 21);
			this._lblByte.Name = "_lblByte";
			this._lblByte.Size = new System.Drawing.Size(40, 16);
			this._lblByte.TabIndex = 73;
			this._lblByte.Text = "バイト";
			// 
			// _txtInactivityTimer
			// 
			this._txtInactivityTimer.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtInactivityTimer.Location = new System.Drawing.Point(504, 64);
			this._txtInactivityTimer.MaxLength = 3;
			this._txtInactivityTimer.Name = "_txtInactivityTimer";
			this._txtInactivityTimer.Size = new System.Drawing.Size(80, 19);
			this._txtInactivityTimer.TabIndex = 10;
			this._txtInactivityTimer.Text = "";
			this._txtInactivityTimer.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// _txtMaxNumOfLine
			// 
			this._txtMaxNumOfLine.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtMaxNumOfLine.Location = new System.Drawing.Point(504, 40);
			this._txtMaxNumOfLine.MaxLength = 5;
			this._txtMaxNumOfLine.Name = "_txtMaxNumOfLine";
			this._txtMaxNumOfLine.Size = new System.Drawing.Size(80, 19);
			this._txtMaxNumOfLine.TabIndex = 8;
			this._txtMaxNumOfLine.Text = "";
			this._txtMaxNumOfLine.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// _txtMaxNumOfChar
			// 
			this._txtMaxNumOfChar.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtMaxNumOfChar.Location = new System.Drawing.Point(504, 16);
			this._txtMaxNumOfChar.MaxLength = 7;
			this._txtMaxNumOfChar.Name = "_txtMaxNumOfChar";
			this._txtMaxNumOfChar.Size = new System.Drawing.Size(80, 19);
			this._txtMaxNumOfChar.TabIndex = 6;
			this._txtMaxNumOfChar.Text = "";
			this._txtMaxNumOfChar.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// _lblErrorAddress
			// 
			this._lblErrorAddress.Location = new System.Drawing.Point(8, 45);
			this._lblErrorAddress.Name = "_lblErrorAddress";
			this._lblErrorAddress.Size = new System.Drawing.Size(112, 16);
			this._lblErrorAddress.TabIndex = 2;
			this._lblErrorAddress.Text = "エラー通知アドレス(&E):";
			// 
			// _cbErrorAddress
			// 
			this._cbErrorAddress.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._cbErrorAddress.Location = new System.Drawing.Point(128, 40);
			this._cbErrorAddress.MaxLength = 100;
			this._cbErrorAddress.Name = "_cbErrorAddress";
			this._cbErrorAddress.Size = new System.Drawing.Size(232, 20);
			this._cbErrorAddress.TabIndex = 3;
			// 
			// _btnUpdate
			// 
			this._btnUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnUpdate.Location = new System.Drawing.Point(556, 96);
			this._btnUpdate.Name = "_btnUpdate";
			this._btnUpdate.TabIndex = 12;
			this._btnUpdate.Text = "更新(&U)";
			this._btnUpdate.Click += new System.EventHandler(this._btnUpdate_Click);
			// 
			// _lblMaxNumOfLine
			// 
			this._lblMaxNumOfLine.Location = new System.Drawing.Point(384, 44);
			this._lblMaxNumOfLine.Name = "_lblMaxNumOfLine";
			this._lblMaxNumOfLine.Size = new System.Drawing.Size(112, 16);
			this._lblMaxNumOfLine.TabIndex = 7;
			this._lblMaxNumOfLine.Text = "最大行数(&L):";
			// 
			// _lblMaxNumOfChar
			// 
			this._lblMaxNumOfChar.Location = new System.Drawing.Point(384, 20);
			this._lblMaxNumOfChar.Name = "_lblMaxNumOfChar";
			this._lblMaxNumOfChar.Size = new System.Drawing.Size(112, 16);
			this._lblMaxNumOfChar.TabIndex = 5;
			this._lblMaxNumOfChar.Text = "最大文字数(&R):";
			// 
			// _lblInactivityTimer
			// 
			this._lblInactivityTimer.Location = new System.Drawing.Point(384, 68);
			this._lblInactivityTimer.Name = "_lblInactivityTimer";
			this._lblInactivityTimer.Size = new System.Drawing.Size(112, 16);
			this._lblInactivityTimer.TabIndex = 9;
			this._lblInactivityTimer.Text = "送信待ち時間(&I):";
			// 
			// _lblToAddress
			// 
			this._lblToAddress.Location = new System.Drawing.Point(8, 21);
			this._lblToAddress.Name = "_lblToAddress";
			this._lblToAddress.Size = new System.Drawing.Size(112, 16);
			this._lblToAddress.TabIndex = 0;
			this._lblToAddress.Text = "送信先アドレス(&T):";
			// 
			// _cbToAddress
			// 
			this._cbToAddress.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._cbToAddress.Location = new System.Drawing.Point(128, 16);
			this._cbToAddress.MaxLength = 100;
			this._cbToAddress.Name = "_cbToAddress";
			this._cbToAddress.Size = new System.Drawing.Size(232, 20);
			this._cbToAddress.TabIndex = 1;
			// 
			// _btnOk
			// 
			this._btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnOk.Location = new System.Drawing.Point(504, 376);
			this._btnOk.Name = "_btnOk";
			this._btnOk.TabIndex = 3;
			this._btnOk.Text = "OK";
			this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnCancel.Location = new System.Drawing.Point(592, 376);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.TabIndex = 4;
			this._btnCancel.Text = "キャンセル";
			// 
			// _lvMailPort
			// 
			this._lvMailPort.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
				this._chPort,
				this._chMailTo,
				this._chErrorTo,
				this._chMaxNumOfChar,
				this._chMaxNumOfLine,
				this._chInactivityTimer,
				this._chEncryption});
			this._lvMailPort.FullRowSelect = true;
			this._lvMailPort.GridLines = true;
			this._lvMailPort.Location = new System.Drawing.Point(8, 8);
			this._lvMailPort.Name = "_lvMailPort";
			this._lvMailPort.Size = new System.Drawing.Size(640, 160);
			this._lvMailPort.TabIndex = 0;
			this._lvMailPort.View = System.Windows.Forms.View.Details;
			this._lvMailPort.SelectedIndexChanged += new System.EventHandler(this._lvMailPort_SelectedIndexChanged);
			// 
			// _chPort
			// 
			this._chPort.Text = "ポート";
			this._chPort.Width = 44;
			// 
			// _chMailTo
			// 
			this._chMailTo.Text = "送信先アドレス";
			this._chMailTo.Width = 157;
			// 
			// _chErrorTo
			// 
			this._chErrorTo.Text = "エラー通知アドレス";
			this._chErrorTo.Width = 144;
			// 
			// _chMaxNumOfChar
			// 
			this._chMaxNumOfChar.Text = "最大文字数";
			this._chMaxNumOfChar.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._chMaxNumOfChar.Width = 79;
			// 
			// _chMaxNumOfLine
			// 
			this._chMaxNumOfLine.Text = "最大行数";
			this._chMaxNumOfLine.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._chMaxNumOfLine.Width = 67;
			// 
			// _chInactivityTimer
			// 
			this._chInactivityTimer.Text = "待ち時間";
			this._chInactivityTimer.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._chInactivityTimer.Width = 62;
			// 
			// _chEncryption
			// 
			this._chEncryption.Text = "暗号化";
			this._chEncryption.Width = 55;
			// 
			// _btnReset
			// 
			this._btnReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnReset.Location = new System.Drawing.Point(504, 176);
			this._btnReset.Name = "_btnReset";
			this._btnReset.Size = new System.Drawing.Size(136, 23);
			this._btnReset.TabIndex = 1;
			this._btnReset.Text = "変更前の状態に戻す(&R)";
			this._btnReset.Click += new System.EventHandler(this._btnReset_Click);
			// 
			// _grpService
			// 
			this._grpService.Controls.Add(this._btnStopMailService);
			this._grpService.Controls.Add(this._btnRunMailService);
			this._grpService.Controls.Add(this._lblServiceStatus);
			this._grpService.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpService.Location = new System.Drawing.Point(8, 16);
			this._grpService.Name = "_grpService";
			this._grpService.Size = new System.Drawing.Size(640, 48);
			this._grpService.TabIndex = 5;
			this._grpService.TabStop = false;
			this._grpService.Text = "メール送信サービス";
			// 
			// _btnStopMailService
			// 
			this._btnStopMailService.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnStopMailService.Location = new System.Drawing.Point(544, 16);
			this._btnStopMailService.Name = "_btnStopMailService";
			this._btnStopMailService.Size = new System.Drawing.Size(88, 23);
			this._btnStopMailService.TabIndex = 2;
			this._btnStopMailService.Text = "停止(&S)";
			this._btnStopMailService.Click += new System.EventHandler(this._btnStopMailService_Click);
			// 
			// _btnRunMailService
			// 
			this._btnRunMailService.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnRunMailService.Location = new System.Drawing.Point(448, 16);
			this._btnRunMailService.Name = "_btnRunMailService";
			this._btnRunMailService.Size = new System.Drawing.Size(88, 23);
			this._btnRunMailService.TabIndex = 1;
			this._btnRunMailService.Text = "起動(&R)";
			this._btnRunMailService.Click += new System.EventHandler(this._btnRunMailService_Click);
			// 
			// _lblServiceStatus
			// 
			this._lblServiceStatus.Location = new System.Drawing.Point(8, 22);
			this._lblServiceStatus.Name = "_lblServiceStatus";
			this._lblServiceStatus.Size = new System.Drawing.Size(344, 16);
			this._lblServiceStatus.TabIndex = 0;
			this._lblServiceStatus.Text = "現在の状態: メール送信サービスは停止しています。";
			// 
			// _tab
			// 
			this._tab.Controls.Add(this._tpAddress);
			this._tab.Controls.Add(this._tpConfig);
			this._tab.Controls.Add(this._tpService);
			this._tab.Location = new System.Drawing.Point(8, 8);
			this._tab.Name = "_tab";
			this._tab.SelectedIndex = 0;
			this._tab.Size = new System.Drawing.Size(664, 360);
			this._tab.TabIndex = 6;
			// 
			// _tpAddress
			// 
			this._tpAddress.Controls.Add(this._grpMailPort);
			this._tpAddress.Controls.Add(this._btnReset);
			this._tpAddress.Controls.Add(this._lvMailPort);
			this._tpAddress.Location = new System.Drawing.Point(4, 21);
			this._tpAddress.Name = "_tpAddress";
			this._tpAddress.Size = new System.Drawing.Size(656, 335);
			this._tpAddress.TabIndex = 0;
			this._tpAddress.Text = "メールポート";
			// 
			// _tpConfig
			// 
			this._tpConfig.Controls.Add(this._grpMailCertification);
			this._tpConfig.Controls.Add(this._grpRelayHost);
			this._tpConfig.Location = new System.Drawing.Point(4, 21);
			this._tpConfig.Name = "_tpConfig";
			this._tpConfig.Size = new System.Drawing.Size(656, 335);
			this._tpConfig.TabIndex = 2;
			this._tpConfig.Text = "設定";
			// 
			// _grpMailCertification
			// 
			this._grpMailCertification.Controls.Add(this._lblMailCertificationInfo);
			this._grpMailCertification.Controls.Add(this._chkMailCertificationEnabled);
			this._grpMailCertification.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpMailCertification.Location = new System.Drawing.Point(8, 16);
			this._grpMailCertification.Name = "_grpMailCertification";
			this._grpMailCertification.Size = new System.Drawing.Size(640, 80);
			this._grpMailCertification.TabIndex = 0;
			this._grpMailCertification.TabStop = false;
			this._grpMailCertification.Text = "受信メール認証";
			// 
			// _lblMailCertificationInfo
			// 
			this._lblMailCertificationInfo.Location = new System.Drawing.Point(12, 24);
			this._lblMailCertificationInfo.Name = "_lblMailCertificationInfo";
			this._lblMailCertificationInfo.Size = new System.Drawing.Size(604, 24);
			this._lblMailCertificationInfo.TabIndex = 0;
			this._lblMailCertificationInfo.Text = "RMC <==> RMS間の暗号化設定が「PGP」の場合は、受信メール認証を行うために「RMSのPGP公開鍵」をRMCに登録しておく必要があります。";
			// 
			// _chkMailCertificationEnabled
			// 
			this._chkMailCertificationEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkMailCertificationEnabled.Location = new System.Drawing.Point(16, 48);
			this._chkMailCertificationEnabled.Name = "_chkMailCertificationEnabled";
			this._chkMailCertificationEnabled.Size = new System.Drawing.Size(432, 24);
			this._chkMailCertificationEnabled.TabIndex = 1;
			this._chkMailCertificationEnabled.Text = "RMSから受信したメールの認証を行う(&C)";
			this._chkMailCertificationEnabled.CheckedChanged += new System.EventHandler(this._chkMailCertificationEnabled_CheckedChanged);
			// 
			// _grpRelayHost
			// 
			this._grpRelayHost.Controls.Add(this._lblRelayHostInfo);
			this._grpRelayHost.Controls.Add(this._chkRelayHostEnabled);
			this._grpRelayHost.Controls.Add(this._grpRelayHostEnabled);
			this._grpRelayHost.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpRelayHost.Location = new System.Drawing.Point(8, 104);
			this._grpRelayHost.Name = "_grpRelayHost";
			this._grpRelayHost.Size = new System.Drawing.Size(640, 104);
			this._grpRelayHost.TabIndex = 1;
			this._grpRelayHost.TabStop = false;
			this._grpRelayHost.Text = "メールリレーホスト";
			// 
			// _lblRelayHostInfo
			// 
			this._lblRelayHostInfo.Location = new System.Drawing.Point(12, 24);
			this._lblRelayHostInfo.Name = "_lblRelayHostInfo";
			this._lblRelayHostInfo.Size = new System.Drawing.Size(616, 16);
			this._lblRelayHostInfo.TabIndex = 0;
			this._lblRelayHostInfo.Text = "RMCから直接メール送信できない場合は、外部のメールサーバにリレーさせることができます。";
			// 
			// _chkRelayHostEnabled
			// 
			this._chkRelayHostEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkRelayHostEnabled.Location = new System.Drawing.Point(16, 40);
			this._chkRelayHostEnabled.Name = "_chkRelayHostEnabled";
			this._chkRelayHostEnabled.Size = new System.Drawing.Size(184, 20);
			this._chkRelayHostEnabled.TabIndex = 1;
			this._chkRelayHostEnabled.Text = "メールリレーホストを設定する(&R)";
			this._chkRelayHostEnabled.CheckedChanged += new System.EventHandler(this._chkRelayHostEnabled_CheckedChanged);
			// 
			// _grpRelayHostEnabled
			// 
			this._grpRelayHostEnabled.Controls.Add(this._lblRelayHost);
			this._grpRelayHostEnabled.Controls.Add(this._cbRelayHost);
			this._grpRelayHostEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpRelayHostEnabled.Location = new System.Drawing.Point(8, 44);
			this._grpRelayHostEnabled.Name = "_grpRelayHostEnabled";
			this._grpRelayHostEnabled.Size = new System.Drawing.Size(376, 48);
			this._grpRelayHostEnabled.TabIndex = 2;
			this._grpRelayHostEnabled.TabStop = false;
			// 
			// _lblRelayHost
			// 
			this._lblRelayHost.Location = new System.Drawing.Point(8, 23);
			this._lblRelayHost.Name = "_lblRelayHost";
			this._lblRelayHost.Size = new System.Drawing.Size(112, 16);
			this._lblRelayHost.TabIndex = 0;
			this._lblRelayHost.Text = "リレーホスト(&H):";
			// 
			// _cbRelayHost
			// 
			this._cbRelayHost.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._cbRelayHost.Location = new System.Drawing.Point(128, 18);
			this._cbRelayHost.MaxLength = 100;
			this._cbRelayHost.Name = "_cbRelayHost";
			this._cbRelayHost.Size = new System.Drawing.Size(232, 20);
			this._cbRelayHost.TabIndex = 1;
			this._cbRelayHost.TextChanged += new System.EventHandler(this._cbRelayHost_TextChanged);
			// 
			// _tpService
			// 
			this._tpService.Controls.Add(this._grpService);
			this._tpService.Location = new System.Drawing.Point(4, 21);
			this._tpService.Name = "_tpService";
			this._tpService.Size = new System.Drawing.Size(656, 335);
			this._tpService.TabIndex = 1;
			this._tpService.Text = "サービス制御";
			// 
			// MailConfigDialog
			// 
			this.AcceptButton = this._btnOk;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(682, 408);
			this.Controls.Add(this._tab);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MailConfigDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "のメールアドレス設定";
			this._grpMailPort.ResumeLayout(false);
			this._panelDummy.ResumeLayout(false);
			this._grpEncryption.ResumeLayout(false);
			this._grpService.ResumeLayout(false);
			this._tab.ResumeLayout(false);
			this._tpAddress.ResumeLayout(false);
			this._tpConfig.ResumeLayout(false);
			this._grpMailCertification.ResumeLayout(false);
			this._grpRelayHost.ResumeLayout(false);
			this._grpRelayHostEnabled.ResumeLayout(false);
			this._tpService.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

        // メールポート・エリア更新メソッド ---------------------------------------------------

        /// <summary>
        /// メールポート情報をメールポートリストに設定する
        /// </summary>
        private void SetDataToMailPortField()
        {
            // Clearing first lets this method be called again, as the reset button does, without
            // adding duplicate rows.
            _lvMailPort.Items.Clear();
            // Row i holds _data.Ports[i], so a row's position in the list equals its index in
            // Ports.
            for (int i = 0; i < _data.Ports.Length; i++)
            {
                // 拡張したListViewItemクラスインスタンスを生成して、
                // RMCから受信済みのデータを、ListViewコントロールに設定する
                _lvMailPort.Items.Add(new MailListViewItem(_data.Ports[i]));
            }
        }

        /// <summary>
        /// 設定情報をフォームのコントロールに設定する
        /// </summary>
        private void SetDataToConfigurationField()
        {
            // While this flag is set, the CheckedChanged and TextChanged handlers do not mark the
            // dialog dirty. Loading the device values therefore does not count as a user edit.
            _initializing = true;
            // Setting Checked raises CheckedChanged. For the relay box, that handler also enables
            // or disables the relay host area.
            _chkMailCertificationEnabled.Checked = _data.IsCertificationEnabled;
            _chkRelayHostEnabled.Checked = _data.IsRelayHostEnabled;
            // When relay is disabled, the combo box text is left as it was, which is empty the
            // first time the dialog is shown.
            if (_data.IsRelayHostEnabled)
            {
                _cbRelayHost.Text = _data.RelayHost;
            }
            // From this point on, user changes to these three controls set _dirty again.
            _initializing = false;
        }
        // ------------------------------------------------------------------------------------

        // メールポート設定エリア操作関連メソッド ----------------------------------------------

        /// <summary>
        /// メールポート一覧の情報を選択した際に呼ばれるイベントハンドラ。
        /// 入力内容のクリア、値のセット処理などの画面制御
        /// </summary>
        private void _lvMailPort_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Moving the selection from one row to another deselects the old row first, so this
			// handler can run with no selection just before it runs with the new one.
			if(_lvMailPort.SelectedItems.Count > 0) // 選択したとき
			{
				// MultiSelect keeps its default, so more than one row can be selected. Only the
				// first selected row is edited.
				_currentListViewItem = (MailListViewItem)_lvMailPort.SelectedItems[0];

                // This titles the edit area with the port number and enables it, which also opens
                // the Update and Default buttons.
                EnableGroup(true, _currentListViewItem.PortInfo.PortNumber);    // メールポート設定エリアを操作可に
				// The fields show the row's stored values and replace anything typed for a
				// previously selected row that was not applied.
				FillItemValue(_currentListViewItem.PortInfo);                   // 選択したアイテムの値を、メールポート設定エリアにセット
				// The RES option is offered only on port 0, matching its label. Every other port
				// can choose only none or PGP.
				if(_currentListViewItem.PortInfo.PortNumber == 0)
				{
					_rbRES.Enabled = true;
				}
				else
				{
					_rbRES.Enabled = false;
				}
			}
			else // 選択が解除されたとき
			{
				// With no selection, the Update button is unreachable because its group is
				// disabled.
				_currentListViewItem = null;
                EnableGroup(false, -1);     // メールポート設定エリアは操作不可に
			}
		}

        /// <summary>
        /// メールポート設定エリアのコントロールのEnableをセットする
        /// </summary>
        /// <param name="enable">コントロールを操作可にするときは true、操作不可にするときは false</param>
        private void EnableGroup(bool enable, int portNumber)
        {
            if (enable)
            {
                // The resource string is formatted with the port number. Port 3, for example, gets
                // the title text for port 3.
                _grpMailPort.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._grpMailPort", portNumber);
                _grpMailPort.Enabled = true;
            }
            else
            {
                // In this branch portNumber is not used. Callers pass -1.
                _grpMailPort.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._grpMailPort.Initial");
                _grpMailPort.Enabled = false;
            }
        }

        /// <summary>
        /// メールポート設定エリアの各コントロールに値をセットする
        /// </summary>
        /// <param name="info">代入値を保持するメールポート情報クラス</param>
        private void FillItemValue(MailConfigData.PortInfo info)
        {
            _cbToAddress.Text = info.ToAddress;
            _cbErrorAddress.Text = info.ErrorAddress;
            // The numbers are written as plain integers, so IsValidControlValue can parse them
            // back unchanged if the user does not edit them.
            _txtMaxNumOfChar.Text = info.MaxNumOfChar.ToString();
            _txtMaxNumOfLine.Text = info.MaxNumOfLine.ToString();
            _txtInactivityTimer.Text = info.InactivityTimer.ToString();
            // Any encryption value other than PGP or RES is shown as no encryption.
            switch (info.Encryption)
            {
                // Checking one radio button unchecks the other two, so exactly one is checked
                // after this switch.
                case MailPortConstants.Encryption.PGP:
                    _rbPGP.Checked = true;
                    break;
                case MailPortConstants.Encryption.RES:
                    _rbRES.Checked = true;
                    break;
                default:
                    _rbNoEncryption.Checked = true;
                    break;
            }
        }

        /// <summary>
        /// メールポート設定エリアの各コントロールからデフォルト値にセットする
        /// </summary>
        private void ClearItemValue()
        {
            // The defaults fall inside the ranges checked by IsValidControlValue: 64000 of
            // 0..307200 characters, 10000 of 0..10000 lines, and 10 of 0..999 seconds.
            _cbToAddress.Text = "";
            // This resets the field values only. It does not change whether _rbRES is enabled or
            // whether the group is enabled.
            _cbErrorAddress.Text = "";
            _txtMaxNumOfChar.Text = "64000";
            _txtMaxNumOfLine.Text = "10000";
            _txtInactivityTimer.Text = "10";
            _rbNoEncryption.Checked = true;
        }
        // ------------------------------------------------------------------------------------
        
        // データチェック関連メソッド ----------------------------------------------------------

        /// <summary>
        /// 入力値をチェック
        /// </summary>
        private bool IsValidControlValue()
        {
            // 最大文字数チェック
            int maxChar;
            try
            {
                // A parse failure (empty text, non-digits, or a value outside int) and an
                // out-of-range value both end up in the catch below. The thrown Exception only
                // routes the range case there.
                maxChar = int.Parse(_txtMaxNumOfChar.Text);
                // Both bounds are inclusive: 307200 passes and 307201 is rejected. The text box
                // MaxLength of 7 allows such values to be typed.
                if (0 > maxChar || maxChar > 307200)
                {
                    // int.Parse accepts surrounding whitespace, so " 500 " passes here, and the
                    // Trim in _btnUpdate_Click yields the same 500.
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                // The two numbers are passed to the warning so the message can show the allowed
                // range.
                CommanderUtil.Warning(this, "Message.MailConfigDialog.InvalidMaxNumOfChar", 0, 307200);
                // Focus returns to the rejected field so the user can correct it right away.
                _txtMaxNumOfChar.Focus();
                return false;
            }

            // 最大行数チェック
            int maxLine;
            try
            {
                // As above, "-1" parses and is rejected by the range test, while "abc" fails in
                // the parse. Both show the same warning.
                maxLine = int.Parse(_txtMaxNumOfLine.Text);
                // 10000 is allowed as a maximum and is also the default. The text box MaxLength of
                // 5 cannot hold anything larger than 99999.
                if (0 > maxLine || maxLine > 10000)
                {
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                // The warning shows the range 0 to 10000, and the line field gets the focus.
                CommanderUtil.Warning(this, "Message.MailConfigDialog.InvalidMaxNumOfLine", 0, 10000);
                _txtMaxNumOfLine.Focus();
                return false;
            }

            // 送信待ち時間チェック
            int inactiveTime;
            try
            {
                // An empty field fails to parse, so the timer can't be left blank. It must be a
                // number from 0 to 999.
                inactiveTime = int.Parse(_txtInactivityTimer.Text);
                // With MaxLength 3 on the text box, only negative input can fail this check
                // without also failing the parse.
                if (0 > inactiveTime || inactiveTime > 999)
                {
                    throw new Exception();
                }
            }
            catch (Exception)
            {
                // The timer warning shows the range 0 to 999, and the timer field gets the focus.
                CommanderUtil.Warning(this, "Message.MailConfigDialog.InvalidInactivityTimer", 0, 999);
                _txtInactivityTimer.Focus();
                return false;
            }

            // Checks run in order and stop at the first bad field, which gets the focus.
            return true;
        }

        /// <summary>
        /// 入力値（リレーホスト関連）をチェックする
        /// </summary>
        /// <returns>OKならtrueを返す</returns>
		private bool IsValidControlValueForRelayHost()
        {
            // リレーホストを使用するだったら
            if(_chkRelayHostEnabled.Checked)
            {
                // リレーホスト指定チェック
                if (_cbRelayHost.Text == null || _cbRelayHost.Text.Trim().Length == 0)
                {
                    // This check runs only when relay is enabled. A blank or all-space host stops
                    // OK and the save before starting the service.
                    CommanderUtil.Warning(this, "Message.MailConfigDialog.PleaseEnterRelayHost");
                    // The Config tab is selected before Focus is called, because the relay combo
                    // box sits on that tab and may not be visible when the check runs.
                    _tab.SelectedTab = _tpConfig;
                    _cbRelayHost.Focus();
                    return false;
                }
            }
            
            // When relay is disabled, the host text is not checked at all, even if it is blank.
            return true;
        }
        // ------------------------------------------------------------------------------------

        // イベントハンドラ -------------------------------------------------------------------

        /// <summary>
        /// 「更新」ボタンがクリックされた際に呼ばれるイベントハンドラ。
        /// 入力内容を、基本データ格納情報クラスに格納後、ポート情報設定エリアをクリアしてデフォルト値に戻す。
        /// また、該当のリストアイテムのデータを更新する
        /// </summary>
        private void _btnUpdate_Click(object sender, System.EventArgs e)
		{
            // 入力値チェック
            if(! IsValidControlValue())
            {
                // On invalid input, the row stays selected and the typed values stay in place so
                // the user can correct them.
                return;
            }

			// A new PortInfo is built rather than editing the old one, so the list item and the
			// copies in _data and _loadedData do not share it. The Update button is reachable only
			// while a row is selected, so _currentListViewItem is set here.
			MailConfigData.PortInfo info = new MailConfigData.PortInfo(_currentListViewItem.PortInfo.PortNumber);

            string tmp;
            // Leading and trailing spaces are removed before storing. An address of "  a@b  " is
            // stored as "a@b".
            tmp = _cbToAddress.Text.Trim();
			// Blank addresses are stored as null, and the list shows them as "-".
			info.ToAddress = (tmp.Length == 0) ? null : tmp;

            tmp = _cbErrorAddress.Text.Trim();
			// A blank error address is likewise stored as null.
			info.ErrorAddress = (tmp.Length == 0) ? null : tmp;

            tmp = _txtMaxNumOfChar.Text.Trim();
			// These parses cannot fail because IsValidControlValue has just accepted the same
			// text.
			info.MaxNumOfChar = int.Parse(tmp);

            tmp = _txtMaxNumOfLine.Text.Trim();
			// The line limit is parsed the same way.
			info.MaxNumOfLine = int.Parse(tmp);

            tmp = _txtInactivityTimer.Text.Trim();
			// The timer is parsed the same way.
			info.InactivityTimer = int.Parse(tmp);

			// If neither PGP nor RES is checked, the port is stored as no encryption.
			if(_rbPGP.Checked)
				info.Encryption = MailPortConstants.Encryption.PGP;
			else if(_rbRES.Checked)
				info.Encryption = MailPortConstants.Encryption.RES;
			else
				info.Encryption = MailPortConstants.Encryption.None;

            // 選択したポートリストアイテムの内容を更新
            _currentListViewItem.PortInfo = info;
            // Clearing the selection raises SelectedIndexChanged, which disables the edit area and
            // sets _currentListViewItem to null. Only after that are the fields reset to defaults.
            _lvMailPort.SelectedItems.Clear();
            // ClearItemValue runs after the selection is cleared, so the edit area is already
            // disabled and shows defaults until the next row is picked.
            ClearItemValue();
            // _dirty is set even when the new values equal the old ones, because no comparison is
            // made.
            _dirty = true;
        }

        /// <summary>
        /// 「デフォルト値を入力する」ボタンがクリックされた際に呼ばれるイベントハンドラ
        /// 入力されているデータをデフォルト値に戻す
        /// </summary>
		private void _btnDefault_Click(object sender, System.EventArgs e)
		{
			// Only the edit fields change. Nothing is stored in the row until Update is pressed.
			ClearItemValue();
		}

        /// <summary>
        /// 「変更前の状態に戻す」ボタンがクリックされた際に呼ばれるイベントハンドラ
        /// メールポート設定情報を書き戻し後、ポート情報設定エリアをデフォルト値に戻す
        /// </summary>
		private void _btnReset_Click(object sender, System.EventArgs e)
		{
			// 現在のデータ値を変更前の状態に戻す
			_data = (MailConfigData)_loadedData.Clone();
			// This rebuilds every row from the snapshot copy, so the old row objects, including
			// _currentListViewItem, are no longer in the list.
			SetDataToMailPortField();
			
			// 選択中のポートに対して、状態を元に戻す
			if(_currentListViewItem != null)
			{
				// This indexes Ports by PortNumber, which assumes each port's number equals its
				// position in the array.
				_currentListViewItem.PortInfo = _data.Ports[_currentListViewItem.PortInfo.PortNumber];
				// This fills the fields, but the steps below reset them to defaults and disable
				// the area right away.
				FillItemValue(_currentListViewItem.PortInfo);
			}
			// Only the port list is reverted. The certification and relay host controls and _dirty
			// keep their current state.
			ClearItemValue();
			// The edit area ends disabled with its default title.
			EnableGroup(false, -1);
			// The rebuilt rows start unselected. This also clears any selection left in the list.
			_lvMailPort.SelectedItems.Clear();
			// The field is set to null directly, so it agrees with the disabled edit area whether
			// or not a selection event fires.
			_currentListViewItem = null;
		}

        /// <summary>
        /// 「OK」ボタンがクリックされた際に呼ばれるイベントハンドラ
        /// 編集中のポート設定が未保存のまま続けるかを訪ね、
        /// リレーホストの入力チェック後、設定データをRMCへ反映する
        /// </summary>
        private void _btnOk_Click(object sender, System.EventArgs e)
		{
            // 入力チェック前に、現在選択しているポートリストを保持するか訪ねる
            if (_grpMailPort.Enabled &&
                CommanderUtil.AskUserYesNo(this, "Message.MailConfigDialog.ConfirmSettingIsNotSaved") == DialogResult.No)
            {
                // The edit area is enabled only while a port row is selected. Answering No keeps
                // the dialog open on that tab; answering Yes goes on and drops the unapplied field
                // values.
                _tab.SelectedTab = _tpAddress;
                // The dialog stays open with no change sent to the device.
                return;
            }

            // リレーホストを使用するかどうかのフォーム状態をチェック
            if (! IsValidControlValueForRelayHost())
            {
                // IsValidControlValueForRelayHost has already shown the warning and moved the
                // focus to the relay host box.
                return;
            }

			// RMC設定変更
			SetControlValuesToData();

			// The set task receives both the edited data and the snapshot loaded when the dialog
			// opened.
			MailConfigSetTask setTask = new MailConfigSetTask(_data, _loadedData, _rmc);
			// Unlike ExecMailConfigSetTask, this path never clears _dirty, because the dialog
			// closes on success.
			try
			{
				// The set task runs in its own modal window over AlEnv.Frame.
				if(setTask.ShowDialog(AlEnv.Frame) == DialogResult.OK)
				{
					// Setting DialogResult on a modal form closes it with OK once the handler
					// returns.
					DialogResult = DialogResult.OK;
				}
				else
				{
					if(setTask.Status == SyncScriptTaskWindow.TaskStatus.Aborted)
					{
						CommanderUtil.Warning(this, "Message.Common.ProcessForModifyingRMCSettingCancelled");
						// このウインドウを閉じずに抜ける
						return;
					}
					else if(setTask.Status == SyncScriptTaskWindow.TaskStatus.Error)
					{
						CommanderUtil.Warning(this, "Message.Common.ErrorOccurredWhileProcessingForModifyingRMCSetting");
						// このウインドウを閉じずに抜ける
						return;
					}
				}
			}
			catch(Exception)
			{
				// After an exception the dialog closes with Cancel. Abort and Error instead leave
				// it open so the user can retry.
				CommanderUtil.Warning(this, "Message.Common.FailedToUpdateRMCSetting");
				// After an exception the dialog closes even though the save did not finish.
				DialogResult = DialogResult.Cancel;
			}
			// This runs after success, after an exception, and after a non-OK result whose status
			// is neither Aborted nor Error, so that last case also closes the dialog.
			Close();
		}
		// ------------------------------------------------------------------------------------

		// メールサービス制御関連メソッド -----------------------------------------------------

        /// <summary>
        /// メールサービスコントロールステータスを稼働状態に応じて変更する
        /// （「起動」「停止」ボタン枠内メールサービス状態、稼働中かどうか）
        /// </summary>
        /// <param name="running">サービス稼働中ならTrue/停止中ならFalseを指定する</param>
		private void ChangeMailServiceControlStatus(bool running)
		{
			// The state text is looked up from resources and then inserted into the status label.
			string str = null;
			// Exactly one of the Run and Stop buttons is enabled, matching the reported state.
			if(running)
			{
				// Running: Run is disabled and Stop is enabled.
				str = CommanderEnv.Strings.GetString("Message.MailConfigDialog.Started");
				_btnRunMailService.Enabled = false;
				_btnStopMailService.Enabled = true;
			}
			else
			{
				// Stopped: Run is enabled and Stop is disabled.
				str = CommanderEnv.Strings.GetString("Message.MailConfigDialog.Stopped");
				_btnRunMailService.Enabled = true;
				_btnStopMailService.Enabled = false;
			}
			// This replaces the label text set in InitFormLabels with the same resource formatted
			// with the state string.
			_lblServiceStatus.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._lblServiceStatus", str);
		}

        /// <summary>
        /// メールサービス稼働状態変更処理
        /// </summary>
        /// <param name="service">メールサービスを開始する場合はtrueを/停止する場合はfalseをしていする</param>
        /// <returns>実際のサービスの状態に応じて、何らかの原因で起動（終了）できない場合は、指定値と違う値を返却する</returns>
		private bool ExecMailServiceControlTask(bool service)
		{
			// The task receives the requested state: true to start and false to stop.
			MailServiceControlTask serviceTask =  new MailServiceControlTask(service, _rmc);
			try
			{
				// The task runs modally. Its Status is checked only when the window does not end
				// with OK.
				if(serviceTask.ShowDialog(AlEnv.Frame) != DialogResult.OK)
				{
					if(serviceTask.Status == SyncScriptTaskWindow.TaskStatus.Aborted)
					{
						// The warning text depends on whether a start or a stop was requested.
						if(service)
						{
							CommanderUtil.Warning(this, "Message.MailConfigDialog.ProcessForStartingMailServiceCancelled");
						}
						else
						{
							CommanderUtil.Warning(this, "Message.MailConfigDialog.ProcessForStoppingMailServiceCancelled");
						}
						// On abort, error or exception the service is assumed to be still in its
						// previous state, so the opposite of the requested state is returned.
						return !service;
					}
					else if(serviceTask.Status == SyncScriptTaskWindow.TaskStatus.Error)
					{
						if(service)
						{
							CommanderUtil.Warning(this, "Message.MailConfigDialog.ErrorOccurredWhileProcessingForStartingMailService");
						}
						else
						{
							CommanderUtil.Warning(this, "Message.MailConfigDialog.ErrorOccurredWhileProcessingForStoppingMailService");
						}
						// After an Error status, the result is the same as after an abort: the
						// previous state is assumed.
						return !service;
					}
				}
			}
			catch(Exception)
			{
				if(service)
				{
					CommanderUtil.Warning(this, "Message.MailConfigDialog.FailedToStartingMailService");
				}
				else
				{
					CommanderUtil.Warning(this, "Message.MailConfigDialog.FailedToStoppingMailService");
				}
				// After an exception, for example when starting, false is returned, so the Run
				// button is enabled again.
				return !service;
			}
			// In every other case the state reported by the task is used, even if the task window
			// did not close with OK.
			return serviceTask.IsMailServiceRunning;
		}
		// ------------------------------------------------------------------------------------

		// メール設定更新メソッド -------------------------------------------------------------

		/// <summary>
		/// Copies the port list and the settings area from the controls into _data.
		/// </summary>
		private void SetControlValuesToData()
		{
			// メールポートの情報を再セット
			for(int i = 0; i < _data.Ports.Length; i++)
			{
				// List items are in the same order as _data.Ports because SetDataToMailPortField
				// adds them by index, so position i maps back to port i.
				_data.Ports[i] = ((MailListViewItem)(_lvMailPort.Items[i])).PortInfo;
			}
			
			// 設定領域の情報をセット
			_data.IsCertificationEnabled = _chkMailCertificationEnabled.Checked;
			// The relay flag is taken from the checkbox whether it is on or off.
			_data.IsRelayHostEnabled = _chkRelayHostEnabled.Checked;
			// The host text is trimmed, so "  host  " is saved as "host".
			// IsValidControlValueForRelayHost has already rejected a blank value when relay is
			// enabled.
			if (_data.IsRelayHostEnabled)
			{
				// When relay is disabled, RelayHost is left as it was in _data and only the
				// enabled flag changes.
				_data.RelayHost = _cbRelayHost.Text.Trim();
			}
		}

        /// <summary>
        /// メール設定を更新する。
        /// RMCへメール設定情報を反映する。
        /// </summary>
        /// <returns>反映に成功した場合は true</returns>
		private bool ExecMailConfigSetTask()
		{
			// Copies the controls as OK does, so the save sends what OK would send.
			SetControlValuesToData();

			// _loadedData is not replaced after this save, so a later OK passes the same
			// dialog-open snapshot to its set task.
			MailConfigSetTask setTask = new MailConfigSetTask(_data, _loadedData, _rmc);
			try
			{
				// As in the OK handler, the set task runs modally over AlEnv.Frame.
				if(setTask.ShowDialog(AlEnv.Frame) != DialogResult.OK)
				{
					if(setTask.Status == SyncScriptTaskWindow.TaskStatus.Aborted)
					{
						CommanderUtil.Warning(this, "Message.Common.ProcessForModifyingRMCSettingCancelled");
						// After an abort, _dirty stays set, so the next Run click asks again.
						return false;
					}
					else if(setTask.Status == SyncScriptTaskWindow.TaskStatus.Error)
					{
						CommanderUtil.Warning(this, "Message.Common.ErrorOccurredWhileProcessingForModifyingRMCSetting");
						return false;
					}
				}
			}
			catch(Exception)
			{
				// After an exception, false is returned and _dirty stays set.
				CommanderUtil.Warning(this, "Message.Common.FailedToUpdateRMCSetting");
				return false;
			}
			// _dirty is cleared only when the save reached the end without an abort, error or
			// exception.
			_dirty = false;
			// The caller goes on to start the service only when this returns true.
			return true;
		}
		// ------------------------------------------------------------------------------------

        // サービス開始・サービス停止ボタン関連イベントハンドラ -------------------------------

        /// <summary>
        /// 「起動」ボタンがクリックされた際に呼ばれるイベントハンドラ
        /// （メールサービスを開始する）
        /// </summary>
		private void _btnRunMailService_Click(object sender, System.EventArgs e)
		{
			// The button is disabled at once so it cannot be clicked again while the prompts and
			// task windows run. Every early return below enables it again.
			_btnRunMailService.Enabled = false;
			// Without unsaved changes, the service starts at once with no prompt.
			if(_dirty)
			{
				// Yes saves and then starts, No starts without saving, and Cancel or closing the
				// prompt does neither.
				DialogResult result = CommanderUtil.AskUserYesNoCancel(this, "Message.MailConfigDialog.ConfirmSaveSettingBeforeStartingMailService");
				switch(result)
				{
					// No starts the service with the settings already on the device and leaves
					// _dirty set.
					case DialogResult.No: // 保存しないで起動する場合
						// The service starts with the device's current settings.
						break;
					case DialogResult.Yes: // 保存してから起動する場合（リレーホストチェック＋保存処理）
                        // リレーホストを使用するかどうかのフォーム状態をチェック
                        if (! IsValidControlValueForRelayHost())
                        {
                            // An invalid relay host stops both the save and the start.
                            _btnRunMailService.Enabled = true;
                            return;
                        }

                        // A failed save also stops the start. ExecMailConfigSetTask has already
                        // shown the warning.
                        if (! ExecMailConfigSetTask())
						{
							_btnRunMailService.Enabled = true;
							return;
						}
						// After a successful save, _dirty is clear and the service is started.
						break;
					// Nothing is saved or started.
					case DialogResult.Cancel: // [CANCEL] または [ESC] などで閉じた場合
						_btnRunMailService.Enabled = true;
						return;
				}
			}
			// On the normal path the button states are restored here from the actual result, not
			// from the click.
			bool running = ExecMailServiceControlTask(true);
			// For example, if the start is aborted, running is false, so Run is enabled again and
			// Stop stays disabled.
			ChangeMailServiceControlStatus(running);
		}

        /// <summary>
        /// 「停止」ボタンがクリックされた際に呼ばれるイベントハンドラ
        /// （メールサービスを停止する）
        /// </summary>
		private void _btnStopMailService_Click(object sender, System.EventArgs e)
		{
			// Stopping does not check _dirty because it does not depend on the unsaved settings.
			_btnStopMailService.Enabled = false;
			// The stop task's result decides the new button state, just as in the Run handler.
			bool running = ExecMailServiceControlTask(false);
			// If the stop fails, running comes back true, and the Stop button is enabled again.
			ChangeMailServiceControlStatus(running);
		}
		// ------------------------------------------------------------------------------------

		// コンボボックス TextChanged対応 -----------------------------------------------------

        /// <summary>
        /// 「メールリレーホストを設定する」をチェックした際に呼ばれるイベントハンドラ。
        /// リレーホスト設定エリアの操作可・不可を切り替える
        /// </summary>
		private void _chkRelayHostEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
			if(_chkRelayHostEnabled.Checked)
			{
				// The relay host area is editable only while the box is checked.
				_grpRelayHostEnabled.Enabled = true;
			}
			else
			{
				_grpRelayHostEnabled.Enabled = false;
			}
			
			// A change during SetDataToConfigurationField only updates the enabled state and does
			// not mark the dialog dirty.
			if(!_initializing)
			{
				_dirty = true;
			}
		}

        /// <summary>
        /// 「RMSから受信したメールの認証を行う」の変更時に変更フラグを立てる
        /// （初期化中の状態変更は対象外）
        /// </summary>
		private void _chkMailCertificationEnabled_CheckedChanged(object sender, System.EventArgs e)
		{
			// Only a user change to the certification box counts as an unsaved edit.
			if(!_initializing)
			{
				_dirty = true;
			}
		}

        /// <summary>
        /// 「リレーホスト」の変更時に変更フラグを立てる
        /// （初期化中の状態変更は対象外）
        /// </summary>
		private void _cbRelayHost_TextChanged(object sender, System.EventArgs e)
		{
			// TextChanged fires on every keystroke, and also when SetDataToConfigurationField
			// assigns the text. The guard skips only that second case.
			if(!_initializing)
			{
				_dirty = true;
			}
		}
		// ------------------------------------------------------------------------------------

		// フォーム共通 -----------------------------------------------------------------------

        /// <summary>
        /// フォームの初期化処理
        ///   ・ボタン,ラベルのカルチャ文字設定
        ///   ・設定操作可・不可の変更
        /// </summary>
        private void InitUI()
        {
            // The labels are localized first, then the tab backgrounds take the theme color.
            InitFormLabels();
            // All three tab pages get the same theme color.
            _tpAddress.BackColor = ThemeUtil.TabPaneBackColor;
            _tpConfig.BackColor = ThemeUtil.TabPaneBackColor;
            _tpService.BackColor = ThemeUtil.TabPaneBackColor;
            // Both areas start disabled. The relay checkbox starts unchecked, so its
            // CheckedChanged handler would not disable the relay area until the box was toggled.
            _grpMailPort.Enabled = false; // メールポート設定エリアの操作不可
            // _grpMailPort starts disabled until a row is selected, and the relay area starts
            // disabled until the box is checked.
            _grpRelayHostEnabled.Enabled = false; // リレーホスト設定エリアの操作不可
        }

        /// <summary>
        /// コントロールのカルチャコード対応
        ///   ・ボタン,ラベル系等の文字設定
        /// </summary>
        private void InitFormLabels()
        {
            // ラベル
            _lblErrorAddress.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._lblErrorAddress");
            // These resource strings replace the designer texts, so the designer texts are not
            // what the user sees.
            _lblMaxNumOfLine.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._lblMaxNumOfLine");
            // Each control's text is read from the resource key that matches its field name.
            _lblMaxNumOfChar.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._lblMaxNumOfChar");
            _lblInactivityTimer.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._lblInactivityTimer");
            _lblToAddress.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._lblToAddress");
            _lblSecond.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._lblSecond");
            _lblLine.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._lblLine");
            _lblByte.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._lblByte");
            // This is the label's starting text. ChangeMailServiceControlStatus replaces it with
            // the formatted state when the dialog is shown.
            _lblServiceStatus.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._lblServiceStatus");
            _lblMailCertificationInfo.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._lblMailCertificationInfo");
            _lblRelayHost.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._lblRelayHost");
            _lblRelayHostInfo.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._lblRelayHostInfo");

            // チェックボックス
            _chkMailCertificationEnabled.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._chkMailCertificationEnabled");
            _chkRelayHostEnabled.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._chkRelayHostEnabled");

            // グループボックス
            _grpMailPort.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._grpMailPort.Initial");
            // The mail port group title assigned before this line is the same initial title that
            // EnableGroup(false, -1) sets later.
            _grpEncryption.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._grpEncryption");
            _grpService.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._grpService");
            _grpRelayHost.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._grpRelayHost");
            _grpMailCertification.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._grpMailCertification");

            // ラジオボタン
            _rbPGP.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._rbPGP");
            _rbRES.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._rbRES");
            _rbNoEncryption.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._rbNoEncryption");

            // ボタン
            _btnUpdate.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._btnUpdate");
            _btnReset.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._btnReset");
            // OK and Cancel use shared resource keys rather than keys specific to this dialog.
            _btnOk.Text = CommanderEnv.Strings.GetString("Common.OK");
            _btnCancel.Text = CommanderEnv.Strings.GetString("Common.Cancel");
            _btnDefault.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._btnDefault");
            _btnRunMailService.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._btnRunMailService");
            _btnStopMailService.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._btnStopMailService");
            // The three tab titles are also taken from resources.
            _tpAddress.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._tpAddress");
            _tpConfig.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._tpConfig");
            _tpService.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._tpService");

            // リストビュー
            _chPort.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._chPort");
            // The column header texts come from resources, in the same order as the columns.
            _chMailTo.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._chMailTo");
            _chErrorTo.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._chErrorTo");
            _chMaxNumOfChar.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._chMaxNumOfChar");
            _chMaxNumOfLine.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._chMaxNumOfLine");
            _chInactivityTimer.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._chInactivityTimer");
            _chEncryption.Text = CommanderEnv.Strings.GetString("Form.MailConfigDialog._chEncryption");
        }
		// ------------------------------------------------------------------------------------


		private class MailListViewItem : ListViewItem
		{
			/// <summary>
			/// This holds the PortInfo for the row. The grid texts are derived from it in SetValue,
			/// and SetControlValuesToData reads it back.
			/// </summary>
			private MailConfigData.PortInfo _info = null;

			/// <summary>
			/// This constructor only prepares the column slots. The other constructor then fills
			/// them.
			/// </summary>
			public MailListViewItem()
				: base()
			{
				// This provides slots for the seven columns. SubItems[0] is the item's own text
				// and is shown in the port column.
				SubItems.AddRange(new string[]{"", "", "", "", "", "", ""});
			}

			/// <summary>
			/// Chaining to the parameterless constructor ensures the subitems exist before SetValue
			/// writes to them.
			/// </summary>
			public MailListViewItem(MailConfigData.PortInfo info)
				: this()
			{
				SetValue(info);
			}

			private void SetValue(MailConfigData.PortInfo info)
			{
				// The PortInfo is stored first, so the PortInfo getter returns whatever the
				// columns were built from.
				_info = info;
				// A null PortInfo blanks every column instead of showing placeholders.
				if(_info == null)
				{
					SubItems[0].Text = "";
					SubItems[1].Text = "";
					SubItems[2].Text = "";
					SubItems[3].Text = "";
					SubItems[4].Text = "";
					SubItems[5].Text = "";
					SubItems[6].Text = "";
				}
				else
				{
					// Port 3 is shown as "ml3", and an inactivity timer of 10 is shown as "10
					// sec".
					SubItems[0].Text = String.Format("ml{0}", _info.PortNumber);
					// A null address, which the Update button stores for blank input, is shown as
					// "-".
					SubItems[1].Text = (_info.ToAddress == null) ? "-" : _info.ToAddress;
					SubItems[2].Text = (_info.ErrorAddress == null) ? "-" : _info.ErrorAddress;
					SubItems[3].Text = String.Format("{0}", _info.MaxNumOfChar);
					SubItems[4].Text = String.Format("{0}", _info.MaxNumOfLine);
					SubItems[5].Text = String.Format("{0} sec", _info.InactivityTimer);
					// The encryption column text comes from MailPortUtil.EncryptionToString, not
					// from the radio button labels.
					SubItems[6].Text = MailPortUtil.EncryptionToString(_info.Encryption);
				}
			}
			
			/// <summary>
			/// Assigning this property is the only way shown here to change a row after it is
			/// created, and each assignment redraws all seven columns.
			/// </summary>
			public MailConfigData.PortInfo PortInfo
			{
				get
				{
					return _info;
				}
				set
				{
					// The setter goes through SetValue, so the stored info and the visible texts
					// never differ.
					SetValue(value);
				}
			}
		}
	}
	#endregion MailConfigDialog
}
