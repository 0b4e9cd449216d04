/*
 * Reads the serial port settings of one RMC, lets the user edit them port by port, and writes them
 * back, all from a modal dialog. ShowDialog gets the port count for the model and runs
 * SerialConfigGetTask to fill a SerialConfigData. It keeps a clone of that data, then fills the
 * list view with one SerialListViewItem per port. Selecting a row enables the edit group and
 * copies that port's values into the fields. Update builds a new PortInfo from the fields and
 * attaches it to the row, leaving _data as loaded. OK copies each row's PortInfo back into _data
 * by index and runs SerialConfigSetTask with the edited data and the clone.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Tallelio.Alex.Objects;

namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// シリアル設定ダイアログ
	/// </summary>
	public class SerialConfigDialog : Form
	{
		private System.Windows.Forms.Label _lblStopBit;
		private System.Windows.Forms.ComboBox _cbStopBit;
		private System.Windows.Forms.Label _lblFlowControl;
		private System.Windows.Forms.ComboBox _cbFlowControl;
		private System.Windows.Forms.Label _lblParity;
		private System.Windows.Forms.ComboBox _cbParity;
		private System.Windows.Forms.Label _lblData;
		private System.Windows.Forms.Label _lblDescription;
		private System.Windows.Forms.TextBox _txtDescription;
		private System.Windows.Forms.Label _lblSpeed;
		private System.Windows.Forms.ComboBox _cbSpeed;
		private System.Windows.Forms.Button _btnOk;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.ListView _lvComPort;
		private System.Windows.Forms.Button _btnReset;
		private System.Windows.Forms.Button _btnUpdate;
		private System.Windows.Forms.ColumnHeader _chPort;
		private System.Windows.Forms.ColumnHeader _chDescription;
		private System.Windows.Forms.ColumnHeader _chSpeed;
		private System.Windows.Forms.ColumnHeader _chData;
		private System.Windows.Forms.ColumnHeader _chParity;
		private System.Windows.Forms.ColumnHeader _chFlowControl;
		private System.Windows.Forms.ColumnHeader _chStopBit;
		private System.Windows.Forms.GroupBox _grpComPort;
		/// <summary>
		/// Data size combo, holding "7 bit" and "8 bit". _btnUpdate_Click reads the size from the
		/// first character of the selected text.
		/// </summary>
		private System.Windows.Forms.ComboBox _cbCSize;
		private System.Windows.Forms.Button _btnDefault;
		private System.Windows.Forms.GroupBox _grpCom2;
		private System.Windows.Forms.RadioButton _rbDevice;
		private System.Windows.Forms.RadioButton _rbConsole;
		private System.Windows.Forms.RadioButton _rbModem;
		private System.Windows.Forms.Panel _panelDummy;

		/// <summary>
		/// required designer variable
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// 対象RMC
		/// </summary>
		private RMC _rmc = null;

		/// <summary>
		/// シリアル設定データ
		/// </summary>
		private SerialConfigData _data = null;

		/// <summary>
		/// 設定前のシリアル設定データ
		/// </summary>
		private SerialConfigData _loadedData = null;

		/// <summary>
		/// 選択しているリストビューアイテム
		/// </summary>
		SerialListViewItem _currentListViewItem = null;

		/// <summary>
		/// Callers must use this constructor. The parameterless one leaves _rmc null, and
		/// ShowDialog reads _rmc.Model before anything else.
		/// </summary>
		internal SerialConfigDialog(RMC rmc) : this()
		{
			// This runs after this() has already called InitializeComponent and InitUI, so neither
			// of those may read _rmc.
			_rmc = rmc;
		}
		
		public SerialConfigDialog()
		{
			// InitializeComponent must come first, because InitUI and InitFormLabels write to the
			// controls it creates.
			InitializeComponent();
			InitUI();
		}

		/// <summary>
		/// UI要素の初期化を行います。
		/// </summary>
		private void InitUI()
		{
			// ラベルの初期化
			InitFormLabels();

			// ボーレート・データ・パリティ・フロー制御・ストップビット項目追加
			string[] speed = { "2400 bps", "4800 bps", "9600 bps", // 0-2
								 "19200 bps", "38400 bps",			 // 3-4
								 "57600 bps", "115200 bps"			 // 5-6
							 };

			// The data size and stop bit entries must each begin with one digit, since
			// _btnUpdate_Click parses only the first character.
			string[] csize = { "7 bit",
								 "8 bit"
							 };

			// _btnUpdate_Click turns the selected text back into a value with
			// ComPortUtil.StringToParity, so each entry must be text that method accepts.
			string[] parity = { "none",
								  "odd",
								  "even"
							  };

			// Converted back with ComPortUtil.StringToFlowControl in _btnUpdate_Click, so the same
			// rule applies as for parity.
			string[] flowControl = { "none",
									   "software",
									   "hardware"
								   };

			string[] stopBit = { "1 bit",
								   "2 bit"
							   };

			// Starts empty, because no port is selected until the user picks a row.
			_txtDescription.Text = "";

			// These item texts must keep the "{0} bps" and "{0} bit" shapes. FillItemValue finds
			// items by formatting values the same way, and _btnUpdate_Click parses the numbers
			// back out of the text.
			_cbSpeed.Items.AddRange(speed);
			_cbCSize.Items.AddRange(csize);
			// The parity and flow control entries are found by the text from
			// ComPortUtil.ParityToString and FlowControlToString, so both lists must begin with
			// that text.
			_cbParity.Items.AddRange(parity);
			_cbFlowControl.Items.AddRange(flowControl);
			_cbStopBit.Items.AddRange(stopBit);

			// COM詳細設定を無効にしておく。
			_grpComPort.Enabled = false;
		}

		/// <summary>
		/// 表示文字列の初期化を行います。
		/// </summary>
		void InitFormLabels()
		{
			// Each resource key is the form name followed by the control name, and the text
			// replaces what the designer set.
			_lblStopBit.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._lblStopBit");
			_lblFlowControl.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._lblFlowControl");
			_lblParity.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._lblParity");
			_lblData.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._lblData");
			_lblSpeed.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._lblSpeed");
			_lblDescription.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._lblDescription");

			_btnOk.Text = CommanderEnv.Strings.GetString("Common.OK");
			_btnCancel.Text = CommanderEnv.Strings.GetString("Common.Cancel");
			_btnReset.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._btnReset");
			_btnUpdate.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._btnUpdate");
			_btnDefault.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._btnDefault");

			_chPort.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._chPort");
			_chDescription.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._chDescription");
			_chSpeed.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._chSpeed");
			_chData.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._chData");
			_chParity.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._chParity");
			_chFlowControl.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._chFlowControl");
			_chStopBit.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._chStopBit");

			// The ".Initial" text is shown while no port is selected. EnableGroup switches between
			// this key and the port-numbered one.
			_grpComPort.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._grpComPort.Initial");
			_grpCom2.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._grpCom2");
			_rbDevice.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._rbDevice");
			_rbConsole.Text =  CommanderEnv.Strings.GetString("Form.SerialConfigDialog._rbConsole");
			_rbModem.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._rbModem");
		}

		/// <summary>
		/// ダイアログを表示します。
		/// </summary>
		public DialogResult ShowDialog(IWin32Window parent)
		{
			// ポート数を取得する。
			int portNum = 0;
			// With an unknown model there is no port count, so the dialog warns and returns Cancel
			// without showing itself.
			if(_rmc.Model != RMCModel.Unknown)
				portNum = AlexUtil.GetRMCPortCount(_rmc.Model);
            else
			{
				// The warning is owned by AlEnv.Frame, because this form has not been shown yet.
				CommanderUtil.Warning(AlEnv.Frame, "Message.SerialConfigDialog.UnknownRMCModel");
				return DialogResult.Cancel;
			}

			// The array is sized to the model's port count, and the get task fills it in.
			_data = new SerialConfigData(portNum);
			// The get task writes into _data, which was created just above with one slot per port.
			SerialConfigGetTask task = new SerialConfigGetTask(_data, _rmc);
			try
			{
				if(task.ShowDialog(AlEnv.Frame) != DialogResult.OK)
				{
					// A status other than Aborted or Error still returns Cancel, but without any
					// message.
					if(task.Status == SyncScriptTaskWindow.TaskStatus.Aborted)
						CommanderUtil.Warning(AlEnv.Frame, "Message.Common.ObtainingDataCancelled");
					else if(task.Status == SyncScriptTaskWindow.TaskStatus.Error)
						CommanderUtil.Warning(AlEnv.Frame, "Message.Common.FailedToObtainingData");

					return DialogResult.Cancel;
				}

				// Replaces the designer's placeholder title with a string formatted with the RMC's
				// name.
				this.Text = CommanderEnv.Strings.GetString("Form.SerialConfig.Text", _rmc.Name);

				// This snapshot is taken before any edit and goes to SerialConfigSetTask with the
				// edited data.
				_loadedData = (SerialConfigData)_data.Clone();
				// Called only after the clone, so the snapshot is always the unedited data.
				SetDataToField();
			}
			catch(Exception)
			{
				// This covers exceptions from the get task, the clone and the list fill alike.
				// Each of them ends in Cancel without showing the form.
				CommanderUtil.Warning(AlEnv.Frame, "Message.Common.ErrorOccurredWhileObtainingData");
                return DialogResult.Cancel;
			}
			// The form itself appears only after the port list loaded and was put into the list
			// view.
			return base.ShowDialog(parent);
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// This is the usual designer pattern. Owned components are released only on an
			// explicit dispose, never from the finalizer path.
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
		/// データをフィールドに反映します。
		/// </summary>
		private void SetDataToField()
		{
			// Clearing first lets _btnReset_Click call this again without adding duplicate rows.
			this._lvComPort.Items.Clear();
			// Items are added in Ports order, and the list is not sorted. _btnOk_Click relies on
			// item i matching Ports[i].
			for(int i=0; i<_data.Ports.Length; i++)
				this._lvComPort.Items.Add(new SerialListViewItem(_data.Ports[i]));
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this._grpComPort = new System.Windows.Forms.GroupBox();
            this._panelDummy = new System.Windows.Forms.Panel();
            this._grpCom2 = new System.Windows.Forms.GroupBox();
            this._rbModem = new System.Windows.Forms.RadioButton();
            this._rbConsole = new System.Windows.Forms.RadioButton();
            this._rbDevice = new System.Windows.Forms.RadioButton();
            this._btnDefault = new System.Windows.Forms.Button();
            this._btnUpdate = new System.Windows.Forms.Button();
            this._lblStopBit = new System.Windows.Forms.Label();
            this._cbStopBit = new System.Windows.Forms.ComboBox();
            this._lblFlowControl = new System.Windows.Forms.Label();
            this._cbFlowControl = new System.Windows.Forms.ComboBox();
            this._lblParity = new System.Windows.Forms.Label();
            this._cbParity = new System.Windows.Forms.ComboBox();
            this._lblData = new System.Windows.Forms.Label();
            this._cbCSize = new System.Windows.Forms.ComboBox();
            this._lblSpeed = new System.Windows.Forms.Label();
            this._cbSpeed = new System.Windows.Forms.ComboBox();
            this._btnOk = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this._lvComPort = new System.Windows.Forms.ListView();
            this._chPort = new System.Windows.Forms.ColumnHeader();
            this._chSpeed = new System.Windows.Forms.ColumnHeader();
            this._chData = new System.Windows.Forms.ColumnHeader();
            this._chParity = new System.Windows.Forms.ColumnHeader();
            this._chFlowControl = new System.Windows.Forms.ColumnHeader();
            this._chStopBit = new System.Windows.Forms.ColumnHeader();
            this._btnReset = new System.Windows.Forms.Button();
            this._chDescription = new System.Windows.Forms.ColumnHeader();
            this._lblDescription = new System.Windows.Forms.Label();
            this._txtDescription = new System.Windows.Forms.TextBox();
            this._grpComPort.SuspendLayout();
            this._panelDummy.SuspendLayout();
            this._grpCom2.SuspendLayout();
            this.SuspendLayout();
            // 
            // _grpComPort
            // 
            this._grpComPort.Controls.Add(this._txtDescription);
            this._grpComPort.Controls.Add(this._lblDescription);
            this._grpComPort.Controls.Add(this._panelDummy);
            this._grpComPort.Controls.Add(this._btnDefault);
            this._grpComPort.Controls.Add(this._btnUpdate);
            this._grpComPort.Controls.Add(this._lblStopBit);
            this._grpComPort.Controls.Add(this._cbStopBit);
            this._grpComPort.Controls.Add(this._lblFlowControl);
            this._grpComPort.Controls.Add(this._cbFlowControl);
            this._grpComPort.Controls.Add(this._lblParity);
            this._grpComPort.Controls.Add(this._cbParity);
            this._grpComPort.Controls.Add(this._lblData);
            this._grpComPort.Controls.Add(this._cbCSize);
            this._grpComPort.Controls.Add(this._lblSpeed);
            this._grpComPort.Controls.Add(this._cbSpeed);
            this._grpComPort.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._grpComPort.Location = new System.Drawing.Point(8, 200);
            this._grpComPort.Name = "_grpComPort";
            this._grpComPort.Size = new System.Drawing.Size(632, 152);
            this._grpComPort.TabIndex = 1;
            this._grpComPort.TabStop = false;
            this._grpComPort.Text = "シリアルポート設定";
            // 
            // _panelDummy
            // 
            this._panelDummy.Controls.Add(this._grpCom2);
            this._panelDummy.Location = new System.Drawing.Point(424, 8);
            this._panelDummy.Name = "_panelDummy";
            this._panelDummy.Size = new System.Drawing.Size(200, 104);
            this._panelDummy.TabIndex = 12;
            // 
            // _grpCom2
            // 
            this._grpCom2.Controls.Add(this._rbModem);
            this._grpCom2.Controls.Add(this._rbConsole);
            this._grpCom2.Controls.Add(this._rbDevice);
            this._grpCom2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._grpCom2.Font = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((System.Byte)(128)));
            this._grpCom2.Location = new System.Drawing.Point(0, 8);
            this._grpCom2.Name = "_grpCom2";
            this._grpCom2.Size = new System.Drawing.Size(200, 96);
            this._grpCom2.TabIndex = 0;
            this._grpCom2.TabStop = false;
            this._grpCom2.Text = "MP200 COM2設定";
            // 
            // _rbModem
            // 
            this._rbModem.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._rbModem.Location = new System.Drawing.Point(8, 64);
            this._rbModem.Name = "_rbModem";
            this._rbModem.Size = new System.Drawing.Size(80, 24);
            this._rbModem.TabIndex = 2;
            this._rbModem.Text = "モデム接続";
            // 
            // _rbConsole
            // 
            this._rbConsole.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._rbConsole.Location = new System.Drawing.Point(8, 40);
            this._rbConsole.Name = "_rbConsole";
            this._rbConsole.Size = new System.Drawing.Size(168, 24);
            this._rbConsole.TabIndex = 1;
            this._rbConsole.Text = "RMCシリアルコンソール接続";
            // 
            // _rbDevice
            // 
            this._rbDevice.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._rbDevice.Location = new System.Drawing.Point(8, 16);
            this._rbDevice.Name = "_rbDevice";
            this._rbDevice.Size = new System.Drawing.Size(80, 24);
            this._rbDevice.TabIndex = 0;
            this._rbDevice.Text = "機器接続";
            // 
            // _btnDefault
            // 
            this._btnDefault.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnDefault.Location = new System.Drawing.Point(424, 120);
            this._btnDefault.Name = "_btnDefault";
            this._btnDefault.Size = new System.Drawing.Size(128, 23);
            this._btnDefault.TabIndex = 13;
            this._btnDefault.Text = "デフォルト値を入力(&D)";
            this._btnDefault.Click += new System.EventHandler(this._btnDefault_Click);
            // 
            // _btnUpdate
            // 
            this._btnUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnUpdate.Location = new System.Drawing.Point(560, 120);
            this._btnUpdate.Name = "_btnUpdate";
            this._btnUpdate.Size = new System.Drawing.Size(64, 23);
            this._btnUpdate.TabIndex = 14;
            this._btnUpdate.Text = "更新(&U)";
            this._btnUpdate.Click += new System.EventHandler(this._btnUpdate_Click);
            // 
            // _lblStopBit
            // 
            this._lblStopBit.Location = new System.Drawing.Point(216, 76);
            this._lblStopBit.Name = "_lblStopBit";
            this._lblStopBit.Size = new System.Drawing.Size(88, 16);
            this._lblStopBit.TabIndex = 10;
            this._lblStopBit.Text = "ストップビット(&S):";
            // 
            // _cbStopBit
            // 
            this._cbStopBit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbStopBit.Location = new System.Drawing.Point(312, 72);
            this._cbStopBit.Name = "_cbStopBit";
            this._cbStopBit.Size = new System.Drawing.Size(104, 20);
            this._cbStopBit.TabIndex = 11;
            // 
            // _lblFlowControl
            // 
            this._lblFlowControl.Location = new System.Drawing.Point(216, 52);
            this._lblFlowControl.Name = "_lblFlowControl";
            this._lblFlowControl.Size = new System.Drawing.Size(88, 16);
            this._lblFlowControl.TabIndex = 8;
            this._lblFlowControl.Text = "フロー制御(&F):";
            // 
            // _cbFlowControl
            // 
            this._cbFlowControl.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbFlowControl.Location = new System.Drawing.Point(312, 48);
            this._cbFlowControl.Name = "_cbFlowControl";
            this._cbFlowControl.Size = new System.Drawing.Size(104, 20);
            this._cbFlowControl.TabIndex = 9;
            // 
            // _lblParity
            // 
            this._lblParity.Location = new System.Drawing.Point(8, 100);
            this._lblParity.Name = "_lblParity";
            this._lblParity.Size = new System.Drawing.Size(88, 16);
            this._lblParity.TabIndex = 6;
            this._lblParity.Text = "パリティ(&A):";
            // 
            // _cbParity
            // 
            this._cbParity.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbParity.Location = new System.Drawing.Point(104, 96);
            this._cbParity.Name = "_cbParity";
            this._cbParity.Size = new System.Drawing.Size(104, 20);
            this._cbParity.TabIndex = 7;
            // 
            // _lblData
            // 
            this._lblData.Location = new System.Drawing.Point(8, 76);
            this._lblData.Name = "_lblData";
            this._lblData.Size = new System.Drawing.Size(88, 16);
            this._lblData.TabIndex = 4;
            this._lblData.Text = "データ(&D):";
            // 
            // _cbCSize
            // 
            this._cbCSize.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbCSize.Location = new System.Drawing.Point(104, 72);
            this._cbCSize.Name = "_cbCSize";
            this._cbCSize.Size = new System.Drawing.Size(104, 20);
            this._cbCSize.TabIndex = 5;
            // 
            // _lblSpeed
            // 
            this._lblSpeed.Location = new System.Drawing.Point(8, 52);
            this._lblSpeed.Name = "_lblSpeed";
            this._lblSpeed.Size = new System.Drawing.Size(88, 16);
            this._lblSpeed.TabIndex = 2;
            this._lblSpeed.Text = "ボーレート(&B):";
            // 
            // _cbSpeed
            // 
            this._cbSpeed.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbSpeed.Location = new System.Drawing.Point(104, 48);
            this._cbSpeed.Name = "_cbSpeed";
            this._cbSpeed.Size = new System.Drawing.Size(104, 20);
            this._cbSpeed.TabIndex = 3;
            // 
            // _btnOk
            // 
            this._btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnOk.Location = new System.Drawing.Point(472, 360);
            this._btnOk.Name = "_btnOk";
            this._btnOk.Size = new System.Drawing.Size(80, 23);
            this._btnOk.TabIndex = 3;
            this._btnOk.Text = "OK";
            this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnCancel.Location = new System.Drawing.Point(560, 360);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(80, 23);
            this._btnCancel.TabIndex = 4;
            this._btnCancel.Text = "キャンセル";
            // 
            // _lvComPort
            // 
            this._lvComPort.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this._chPort,
            this._chDescription,
            this._chSpeed,
            this._chData,
            this._chParity,
            this._chFlowControl,
            this._chStopBit});
            this._lvComPort.FullRowSelect = true;
            this._lvComPort.GridLines = true;
            this._lvComPort.HideSelection = false;
            this._lvComPort.Location = new System.Drawing.Point(8, 8);
            this._lvComPort.Name = "_lvComPort";
            this._lvComPort.Size = new System.Drawing.Size(632, 160);
            this._lvComPort.TabIndex = 0;
            this._lvComPort.View = System.Windows.Forms.View.Details;
            this._lvComPort.SelectedIndexChanged += new System.EventHandler(this._lvComPort_SelectedIndexChanged);
            // 
            // _chPort
            // 
            this._chPort.Text = "ポート";
            this._chPort.Width = 62;
            // 
            // _chSpeed
            // 
            this._chSpeed.Text = "ボーレート";
            this._chSpeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._chSpeed.Width = 76;
            // 
            // _chData
            // 
            this._chData.Text = "データ";
            this._chData.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._chData.Width = 58;
            // 
            // _chParity
            // 
            this._chParity.Text = "パリティ";
            this._chParity.Width = 58;
            // 
            // _chFlowControl
            // 
            this._chFlowControl.Text = "フロー制御";
            this._chFlowControl.Width = 72;
            // 
            // _chStopBit
            // 
            this._chStopBit.Text = "ストップビット";
            this._chStopBit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._chStopBit.Width = 72;
            // 
            // _btnReset
            // 
            this._btnReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnReset.Location = new System.Drawing.Point(504, 176);
            this._btnReset.Name = "_btnReset";
            this._btnReset.Size = new System.Drawing.Size(136, 23);
            this._btnReset.TabIndex = 2;
            this._btnReset.Text = "変更前の状態に戻す(&R)";
            this._btnReset.Click += new System.EventHandler(this._btnReset_Click);
            // 
            // _chDescription
            // 
            this._chDescription.Text = "Description";
            this._chDescription.Width = 202;
            // 
            // _lblDescription
            // 
            this._lblDescription.Location = new System.Drawing.Point(8, 28);
            this._lblDescription.Name = "_lblDescription";
            this._lblDescription.Size = new System.Drawing.Size(88, 16);
            this._lblDescription.TabIndex = 0;
            this._lblDescription.Text = "Description(&E):";
            // 
            // _txtDescription
            // 
            this._txtDescription.Location = new System.Drawing.Point(104, 24);
            this._txtDescription.Name = "_txtDescription";
            this._txtDescription.Size = new System.Drawing.Size(312, 19);
            this._txtDescription.TabIndex = 1;
            this._txtDescription.Text = "";
            // 
            // SerialConfigDialog
            // 
            this.AcceptButton = this._btnOk;
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(650, 392);
            this.Controls.Add(this._btnReset);
            this.Controls.Add(this._lvComPort);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOk);
            this.Controls.Add(this._grpComPort);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SerialConfigDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "192.168.10.216 のシリアルポート設定";
            this._grpComPort.ResumeLayout(false);
            this._panelDummy.ResumeLayout(false);
            this._grpCom2.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// リストビューの選択が変更されたときの処理です。
		/// </summary>
		private void _lvComPort_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// The designer leaves MultiSelect unset, so several rows can be selected at once. Only
			// the first selected item is edited.
			if(_lvComPort.SelectedItems.Count > 0)
			{
				_currentListViewItem = (SerialListViewItem)_lvComPort.SelectedItems[0];
				// The port number sets the group title and also decides whether the RMCMP200 COM2
				// use-type group is enabled.
				EnableGroup(true, _currentListViewItem.PortInfo.PortNumber);
				FillItemValue(_currentListViewItem.PortInfo);
			}
			else
			{
				// Clearing this together with disabling the group keeps Update and Default out of
				// reach while no row is selected. _btnUpdate_Click reads _currentListViewItem
				// without checking it.
				_currentListViewItem = null;
				EnableGroup(false, -1);
			}
		}

		/// <summary>
		/// COMポート設定の入力フィールドを有効/無効にします。
		/// </summary>
		private void EnableGroup(bool enable, int portNumber)
		{
			if(enable)
			{
				// The resource string is formatted with the port number, so selecting COM3 puts 3
				// into the group title.
				_grpComPort.Text = CommanderEnv.Strings.GetString("Form.SerialConfigDialog._grpComPort", portNumber);
				_grpComPort.Enabled = true;
				// The use-type radio buttons apply only to port 2 of an RMCMP200.
				if(_rmc.Model == RMCModel.MP200 && portNumber == 2)
					_grpCom2.Enabled = true;
				else
					_grpCom2.Enabled = false;
			}
			else
			{
				// _grpCom2 keeps its own Enabled value here, but it sits inside the disabled
				// group, so it cannot be used.
				_grpComPort.Text= CommanderEnv.Strings.GetString("Form.SerialConfigDialog._grpComPort.Initial");
				_grpComPort.Enabled = false;
			}
		}

		/// <summary>
		/// 指定した PortInfo の情報を入力フィールドに反映します。
		/// </summary>
		/// <param name="info"></param>
		private void FillItemValue(SerialConfigData.PortInfo info)
		{
			// For example, a Speed of 19200 becomes "19200 bps", which is found at index 3 of the
			// speed list.
			this._txtDescription.Text = info.Description;
			// FindString matches by prefix. A value not in the list gives -1, which leaves the
			// combo with nothing selected.
			this._cbSpeed.SelectedIndex = _cbSpeed.FindString(
				string.Format("{0} bps", info.Speed));
			this._cbCSize.SelectedIndex = _cbCSize.FindString(
				string.Format("{0} bit", info.CSize));
			this._cbParity.SelectedIndex = _cbParity.FindString(
				ComPortUtil.ParityToString(info.Parity));
			this._cbFlowControl.SelectedIndex = _cbFlowControl.FindString(
				ComPortUtil.FlowControlToString(info.FlowControl));
			this._cbStopBit.SelectedIndex = _cbStopBit.FindString(
				string.Format("{0} bit", info.StopBit));
			// Any other UseType leaves the radio buttons as they were.
			switch(info.UseType)
			{
				// The matching radio button is checked. The buttons share a group, so checking one
				// unchecks the others.
				case UseType.DeviceConnection:
					_rbDevice.Checked = true;
					break;
				case UseType.SerialConsole:
					_rbConsole.Checked = true;
					break;
				case UseType.Modem:
					_rbModem.Checked = true;
					break;
			}
		}

		/// <summary>
		/// 入力フィールドをデフォルト値にします。
		/// </summary>
		private void ClearItemValue()
		{
			// The default values are 9600 bps, 8 data bits, no parity, no flow control and 1 stop
			// bit. Each is looked up with the same formatting FillItemValue uses.
			this._txtDescription.Text = "";
			this._cbSpeed.SelectedIndex = _cbSpeed.FindString(
				string.Format("{0} bps", 9600));
			this._cbCSize.SelectedIndex = _cbCSize.FindString(
				string.Format("{0} bit", 8));
			this._cbParity.SelectedIndex = _cbParity.FindString(
				ComPortUtil.ParityToString(Parity.None));
			this._cbFlowControl.SelectedIndex = _cbFlowControl.FindString(
				ComPortUtil.FlowControlToString(FlowControl.None));
			this._cbStopBit.SelectedIndex = _cbStopBit.FindString(
				string.Format("{0} bit", 1));
			// On an RMCMP200, only port 2 defaults to console use. Other ports leave the radio
			// buttons as they are. All other models use device.
			if(_rmc.Model == RMCModel.MP200)
			{
				// _currentListViewItem is null after Update or Reset, so in those paths the port-2
				// console default is not applied.
				if(_currentListViewItem != null && _currentListViewItem.PortInfo.PortNumber == 2)
					_rbConsole.Checked = true;
			}
			else
				_rbDevice.Checked = true;
		}

		/// <summary>
		/// 「更新」ボタンがクリックされた場合の処理です。
		/// </summary>
		private void _btnUpdate_Click(object sender, System.EventArgs e)
		{
			// The constructor receives only the port number. The other fields are filled from the
			// input controls below.
			SerialConfigData.PortInfo info = new SerialConfigData.PortInfo(
				_currentListViewItem.PortInfo.PortNumber);
			info.Description = this._txtDescription.Text;
			// A combo with no selection gives an empty string, and the port's current value is
			// kept for that field.
			SerialConfigData.PortInfo current = _currentListViewItem.PortInfo;
			// Convert.ToString of a null SelectedItem gives an empty string, so the length test
			// below catches a combo with nothing selected.
			string valueStr = Convert.ToString(_cbSpeed.SelectedItem);
			// This drops the 4-character " bps" suffix, so "115200 bps" becomes 115200.
			info.Speed = valueStr.Length == 0 ? current.Speed : int.Parse(valueStr.Substring(0, valueStr.Length - 4));
			valueStr = Convert.ToString(_cbCSize.SelectedItem);
			// For example, "8 bit" gives "8" and then 8.
			info.CSize = valueStr.Length == 0 ? current.CSize : int.Parse(valueStr.Substring(0, 1));
			valueStr = Convert.ToString(_cbParity.SelectedItem);
			info.Parity = valueStr.Length == 0 ? current.Parity : ComPortUtil.StringToParity(valueStr);
			valueStr = Convert.ToString(_cbFlowControl.SelectedItem);
			info.FlowControl = valueStr.Length == 0 ? current.FlowControl : ComPortUtil.StringToFlowControl(valueStr);
			valueStr = Convert.ToString(_cbStopBit.SelectedItem);
			// "2 bit" gives 2 in the same way as the data size.
			info.StopBit = valueStr.Length == 0 ? current.StopBit : int.Parse(valueStr.Substring(0, 1));
			// Models other than RMCMP200 always store device use.
			if(_rmc.Model == RMCModel.MP200)
			{
				// On an RMCMP200 with no radio button checked, UseType keeps whatever the PortInfo
				// constructor set.
				if(_rbDevice.Checked)
					info.UseType = UseType.DeviceConnection;
				else if(_rbConsole.Checked)
					info.UseType = UseType.SerialConsole;
				else if(_rbModem.Checked)
					info.UseType = UseType.Modem;
			}
			else
				info.UseType = UseType.DeviceConnection;

			// The item gets a new PortInfo instead of changing the old one. _data.Ports therefore
			// keeps the loaded values until OK, and Reset reads them from there.
			_currentListViewItem.PortInfo = info;
			// Clearing the selection raises SelectedIndexChanged, which sets _currentListViewItem
			// to null. For that reason it must come after the assignment above, and ClearItemValue
			// then skips the RMCMP200 port-2 case.
			_lvComPort.SelectedItems.Clear();
			// The fields are reset to defaults while the group is disabled, ready for the next
			// selection.
			ClearItemValue();
		}

		/// <summary>
		/// 「デフォルト値を入力」ボタンがクリックされた場合の処理です。
		/// </summary>
		private void _btnDefault_Click(object sender, System.EventArgs e)
		{
			// This changes only the input fields. The row keeps its values until Update is
			// pressed.
			ClearItemValue();
		}

		/// <summary>
		/// 「元に戻す」ボタンがクリックされた場合の処理です。
		/// </summary>
		private void _btnReset_Click(object sender, System.EventArgs e)
		{
			if(_currentListViewItem != null)
			{
				// Ports is indexed by PortNumber - 1, so port numbers must start at 1 and match
				// array positions. For example, COM3 reads Ports[2].
				_currentListViewItem.PortInfo =
					this._data.Ports[_currentListViewItem.PortInfo.PortNumber - 1];
				FillItemValue(_currentListViewItem.PortInfo);
			}

			// Rebuilding from _data.Ports drops every port's pending edit, not just the selected
			// one. It also replaces all items, so the old item reference is discarded below.
			this.SetDataToField();
			ClearItemValue();
			// The group is disabled and the selection cleared so the UI matches the rebuilt list,
			// in which no row is selected.
			EnableGroup(false, -1);
			_lvComPort.SelectedItems.Clear();
			_currentListViewItem = null;
		}

		/// <summary>
		/// OKボタンが押された時に入力されたデータが適切かチェック
		/// </summary>
		private bool IsValidControlValue()
		{
			return true;
		}

		/// <summary>
		/// 「OK」ボタンがクリックされたときの処理です。
		/// </summary>
		private void _btnOk_Click(object sender, System.EventArgs e)
		{
			// 未処理の COM 変更があるかどうかを確認する。
			if(_grpComPort.Enabled)
				if(CommanderUtil.AskUserYesNo(this, "Message.SerialConfigDialog.ConfirmSettingIsNotSaved") == DialogResult.No)
					return;

			// 入力フィールドが適切かどうかを確認する
			if(!IsValidControlValue()) return;

			// Row i is written to slot i. Rows never updated still hold the PortInfo from _data,
			// so those ports are written back unchanged.
			for(int i=0; i<_data.Ports.Length; i++)
				_data.Ports[i] = ((SerialListViewItem)this._lvComPort.Items[i]).PortInfo;

			// The set task receives both the edited data and the snapshot taken at load.
			SerialConfigSetTask task = new SerialConfigSetTask(this._data, _loadedData, _rmc);
			try
			{
				// Setting DialogResult closes the modal form. A status other than Aborted or Error
				// falls through to Close without returning OK.
				if(task.ShowDialog(AlEnv.Frame) == DialogResult.OK)
					this.DialogResult = DialogResult.OK;
				else
				{
					// Returning here without Close leaves the dialog open with its edits, so the
					// user can press OK again.
					if(task.Status == SyncScriptTaskWindow.TaskStatus.Aborted)
					{
						CommanderUtil.Warning(this, "Message.Common.ProcessForModifyingRMCSettingCancelled");
						return;
					}
					else if(task.Status == SyncScriptTaskWindow.TaskStatus.Error)
					{
						CommanderUtil.Warning(this, "Message.Common.ErrorOccurredWhileProcessingForModifyingRMCSetting");
						return;
					}
				}
			}
			catch(Exception)
			{
				// On an exception the dialog closes with Cancel instead of staying open.
				CommanderUtil.Warning(this, "Message.Common.FailedToUpdateRMCSetting");
				// DialogResult is set before the Close below, so callers see Cancel.
				this.DialogResult = DialogResult.Cancel;
			}
			// This is reached after success, after an exception, and after a failed task whose
			// status is neither Aborted nor Error.
			this.Close();
		}

		/// <summary>
		/// リストビューに表示されるシリアルポート情報をもつ拡張 ListViewItem です。
		/// </summary>
		class SerialListViewItem : ListViewItem
		{
			/// <summary>
			/// 初期化を行います。
			/// </summary>
			public SerialListViewItem()
			{
				// A new ListViewItem already holds one subitem, its own text. Adding seven gives
				// indices 0 to 7, and SetValue fills 0 to 6, one per column.
				this.SubItems.AddRange(new string[]{
														 "","","","","","","",
													 });
			}

			/// <summary>
			/// 情報を指定して初期化を行います。
			/// </summary>
			public SerialListViewItem(SerialConfigData.PortInfo info) : this()
			{
				// The chained constructor has already added the subitems, so SetValue can write to
				// indices 0 through 6.
				this.SetValue(info);
			}

			/// <summary>
			/// PortInfo の情報を設定します。
			/// </summary>
			public void SetValue(SerialConfigData.PortInfo info)
			{
				// A null info blanks every column, and PortInfo then returns null.
				_info = info;
				if(_info == null)
				{
					// Every column is blanked so the row shows no stale text from a previous
					// PortInfo.
					this.SubItems[0].Text = "";
					this.SubItems[1].Text = "";
					this.SubItems[2].Text = "";
					this.SubItems[3].Text = "";
					this.SubItems[4].Text = "";
					this.SubItems[5].Text = "";
					this.SubItems[6].Text = "";
					return;
				}

				// For example, port 2 with SerialConsole use is shown as "COM2[E]".
				switch(this._info.UseType)
				{
					case UseType.DeviceConnection:
						// The port column marks console use with [E] and modem use with [M].
						// Device use and unknown values show the plain port name.
						this.SubItems[0].Text = string.Format("COM{0}", _info.PortNumber);
						break;
					case UseType.SerialConsole:
						this.SubItems[0].Text = string.Format("COM{0}[E]", _info.PortNumber);
						break;
					case UseType.Modem:
						this.SubItems[0].Text = string.Format("COM{0}[M]", _info.PortNumber);
						break;
					default :
						this.SubItems[0].Text = string.Format("COM{0}", _info.PortNumber);
						break;
				}
				// Subitems 1 to 6 follow the list view's column order after the port: description,
				// speed, data, parity, flow control and stop bit.
				this.SubItems[1].Text = _info.Description;
				// These use the same "{0} bps" and "{0} bit" shapes as the combo items, so the
				// list and the fields read alike.
				this.SubItems[2].Text = string.Format("{0} bps", _info.Speed);
				this.SubItems[3].Text = string.Format("{0} bit", _info.CSize);
				this.SubItems[4].Text = ComPortUtil.ParityToString(_info.Parity);
				this.SubItems[5].Text = ComPortUtil.FlowControlToString(_info.FlowControl);
				this.SubItems[6].Text = string.Format("{0} bit", _info.StopBit);
			}

			/// <summary>
			/// 設定されている PortInfo の情報を返します。
			/// </summary>
			public SerialConfigData.PortInfo GetValue()
			{
				// This returns the same reference as the PortInfo getter, not a copy.
				return _info;
			}

			/// <summary>
			/// PortInfo の情報を設定、または取得を行います。
			/// </summary>
			public SerialConfigData.PortInfo PortInfo
			{
				get
				{
					return _info;
				}
				// Assigning PortInfo always refreshes the displayed columns, so the row text stays
				// in step with the stored info.
				set
				{
					// _btnUpdate_Click and _btnReset_Click both go through this setter, so their
					// changes show in the row at once.
					SetValue(value);
				}
			}
			
			/// <summary>
			/// 内部処理用の PortInfo
			/// </summary>
			private SerialConfigData.PortInfo _info = null;
		}
	}
}
