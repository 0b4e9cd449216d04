/*
 * A modal Windows Forms dialog that runs one typed block of commands on a list of RMC devices, one
 * device at a time. The caller sets Targets, which fills the list view, and may set CommandBody
 * before showing the form. OK resets every row and calls ProcessNext. ProcessNext opens a
 * connection for the next device, builds a script from a fixed preamble plus the user's lines, and
 * starts it asynchronously. WndProc answers WM_SCRIPT_MESSAGE by calling ProcessNext again, until
 * the index passes the last target and the form closes with OK. _processingIndex and _engine are
 * shared by these steps, and by OnCancel, under lock(this).
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Text;

using Tallelio.Alex.Objects;
using Tallelio.Alex.Connection;
using Tallelio.Alex.Views;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander.Commands
{
	internal class MulticastCommandDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.TextBox _text;
		private System.Windows.Forms.DataGrid _gridParam;
		private System.Data.DataSet _dsParam;
		private System.Data.DataTable _tableParam;
		private System.Data.DataColumn _colName;
		private System.Data.DataColumn _colHostname;
		private System.Windows.Forms.ListView _lvTargetRMC;
		private System.Windows.Forms.Label _targetRMCLabel;
		private System.Windows.Forms.Label _commandLabel;
		private System.Windows.Forms.Button _parameterButton;
		private System.Windows.Forms.Label _parameterLabel;
		private System.Windows.Forms.Button _importButton;
		private System.Windows.Forms.Button _saveButton;
		private System.Windows.Forms.Button _addColumnButton;
		private System.Windows.Forms.ColumnHeader _chName;
		private System.Windows.Forms.ColumnHeader _chIPAddress;
		private System.Windows.Forms.ColumnHeader _chModel;
		private System.Windows.Forms.ColumnHeader _chStatus;
		/// <summary>
		/// Devices to run on. Element i matches list view row i, because FillTargetRMCList adds the
		/// rows in array order.
		/// </summary>
		private AlexObject[] _targets;
		/// <summary>
		/// Index of the device being run. It is -1 before the first ProcessNext call, and it is
		/// also used to find the row WndProc marks as finished.
		/// </summary>
		private int _processingIndex;
		/// <summary>
		/// Engine for the current device. ProcessNext replaces it for each device, and OnCancel
		/// aborts whichever one is stored here.
		/// </summary>
		private ScriptEngine _engine;
		private ScriptExecutor _executor;
		/// <summary>
		/// Holds which layout ShowParameter last applied; _parameterButton_Click reads it to decide
		/// which way to toggle.
		/// </summary>
		private bool _hideParameter = true;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public MulticastCommandDialog()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			// Must run after InitializeComponent, because InitUI sets text and the image list on
			// controls created there.
			InitUI();
		}

		//
		// UI の初期化
		//
		private void InitUI()
		{
			InitFormLabels();
			// Rows set ImageIndex in SetValue, which needs this image list attached to show an
			// icon.
			_lvTargetRMC.SmallImageList = AlEnv.ImageList.IL16;

			// The dialog opens in the short layout. The button is disabled here and also invisible
			// from the designer, so the user cannot open the parameter area.
			ShowParameter(false);
			_parameterButton.Enabled = false;
		}
		private void InitFormLabels()
		{
			this.Text = CommanderEnv.Strings.GetString("Form.MulticastCommandDialog.Text");			
			_targetRMCLabel.Text = CommanderEnv.Strings.GetString("Form.MulticastCommandDialog._targetRMCLabel");
			_commandLabel.Text = CommanderEnv.Strings.GetString("Form.MulticastCommandDialog._commandLabel");
			_chName.Text = CommanderEnv.Strings.GetString("Form.MulticastCommandDialog._chName");
			_chIPAddress.Text = CommanderEnv.Strings.GetString("Form.MulticastCommandDialog._chIPAddress");
			_chModel.Text = CommanderEnv.Strings.GetString("Form.MulticastCommandDialog._chModel");
			_chStatus.Text = CommanderEnv.Strings.GetString("Form.MulticastCommandDialog._chStatus");
			_okButton.Text = CommanderEnv.Strings.GetString("Common.OK");
			_cancelButton.Text = CommanderEnv.Strings.GetString("Common.Cancel");
		}
		/// <summary>
		/// Switches between the tall layout (464) that shows the parameter area and the short one
		/// (320).
		/// </summary>
		private void ShowParameter(bool show)
		{
			if(show == true) {
				_hideParameter = false;
				_parameterButton.Text = "<< パラメータ(&P)";
				this.Height = 464;
			}
			else {
				_hideParameter = true;
				_parameterButton.Text = "パラメータ(&P) >>";
				this.Height = 320;
			}			
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only a true disposing call releases the designer container; the base form is
			// disposed either way.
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
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this._text = new System.Windows.Forms.TextBox();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._lvTargetRMC = new System.Windows.Forms.ListView();
			this._chName = new System.Windows.Forms.ColumnHeader();
			this._chIPAddress = new System.Windows.Forms.ColumnHeader();
			this._chModel = new System.Windows.Forms.ColumnHeader();
			this._chStatus = new System.Windows.Forms.ColumnHeader();
			this._targetRMCLabel = new System.Windows.Forms.Label();
			this._commandLabel = new System.Windows.Forms.Label();
			this._parameterButton = new System.Windows.Forms.Button();
			this._parameterLabel = new System.Windows.Forms.Label();
			this._importButton = new System.Windows.Forms.Button();
			this._saveButton = new System.Windows.Forms.Button();
			this._addColumnButton = new System.Windows.Forms.Button();
			this._gridParam = new System.Windows.Forms.DataGrid();
			this._dsParam = new System.Data.DataSet();
			this._tableParam = new System.Data.DataTable();
			this._colName = new System.Data.DataColumn();
			this._colHostname = new System.Data.DataColumn();
			((System.ComponentModel.ISupportInitialize)(this._gridParam)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._dsParam)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._tableParam)).BeginInit();
			this.SuspendLayout();
			// 
			// _text
			// 
			this._text.AcceptsReturn = true;
			this._text.Location = new System.Drawing.Point(8, 144);
			this._text.Multiline = true;
			this._text.Name = "_text";
			this._text.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this._text.Size = new System.Drawing.Size(488, 136);
			this._text.TabIndex = 0;
			this._text.Text = "";
			// 
			// _okButton
			// 
			this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._okButton.Location = new System.Drawing.Point(504, 24);
			this._okButton.Name = "_okButton";
			this._okButton.Size = new System.Drawing.Size(104, 23);
			this._okButton.TabIndex = 1;
			this._okButton.Text = "OK";
			this._okButton.Click += new System.EventHandler(this.OnOK);
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancelButton.Location = new System.Drawing.Point(504, 56);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.Size = new System.Drawing.Size(104, 23);
			this._cancelButton.TabIndex = 2;
			this._cancelButton.Text = "キャンセル";
			this._cancelButton.Click += new System.EventHandler(this.OnCancel);
			// 
			// _lvTargetRMC
			// 
			this._lvTargetRMC.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																							this._chName,
																							this._chIPAddress,
																							this._chModel,
																							this._chStatus});
			this._lvTargetRMC.FullRowSelect = true;
			this._lvTargetRMC.GridLines = true;
			this._lvTargetRMC.Location = new System.Drawing.Point(8, 24);
			this._lvTargetRMC.MultiSelect = false;
			this._lvTargetRMC.Name = "_lvTargetRMC";
			this._lvTargetRMC.Size = new System.Drawing.Size(488, 97);
			this._lvTargetRMC.TabIndex = 4;
			this._lvTargetRMC.View = System.Windows.Forms.View.Details;
			// 
			// _chName
			// 
			this._chName.Text = "RMC名";
			this._chName.Width = 147;
			// 
			// _chIPAddress
			// 
			this._chIPAddress.Text = "IP アドレス";
			this._chIPAddress.Width = 110;
			// 
			// _chModel
			// 
			this._chModel.Text = "モデル名";
			this._chModel.Width = 96;
			// 
			// _chStatus
			// 
			this._chStatus.Text = "実行状態";
			this._chStatus.Width = 77;
			// 
			// _targetRMCLabel
			// 
			this._targetRMCLabel.Location = new System.Drawing.Point(8, 8);
			this._targetRMCLabel.Name = "_targetRMCLabel";
			this._targetRMCLabel.Size = new System.Drawing.Size(100, 16);
			this._targetRMCLabel.TabIndex = 5;
			this._targetRMCLabel.Text = "対象RMC:";
			// 
			// _commandLabel
			// 
			this._commandLabel.Location = new System.Drawing.Point(8, 128);
			this._commandLabel.Name = "_commandLabel";
			this._commandLabel.Size = new System.Drawing.Size(100, 16);
			this._commandLabel.TabIndex = 6;
			this._commandLabel.Text = "コマンド:";
			// 
			// _parameterButton
			// 
			this._parameterButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._parameterButton.Location = new System.Drawing.Point(504, 256);
			this._parameterButton.Name = "_parameterButton";
			this._parameterButton.Size = new System.Drawing.Size(104, 23);
			this._parameterButton.TabIndex = 7;
			this._parameterButton.Text = "<< パラメータ(&P)";
			this._parameterButton.Visible = false;
			this._parameterButton.Click += new System.EventHandler(this._parameterButton_Click);
			// 
			// _parameterLabel
			// 
			this._parameterLabel.Location = new System.Drawing.Point(8, 288);
			this._parameterLabel.Name = "_parameterLabel";
			this._parameterLabel.Size = new System.Drawing.Size(100, 16);
			this._parameterLabel.TabIndex = 9;
			this._parameterLabel.Text = "パラメータ:";
			this._parameterLabel.Visible = false;
			// 
			// _importButton
			// 
			this._importButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._importButton.Location = new System.Drawing.Point(504, 368);
			this._importButton.Name = "_importButton";
			this._importButton.Size = new System.Drawing.Size(104, 23);
			this._importButton.TabIndex = 10;
			this._importButton.Text = "インポート(&I)...";
			this._importButton.Visible = false;
			// 
			// _saveButton
			// 
			this._saveButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._saveButton.Location = new System.Drawing.Point(504, 400);
			this._saveButton.Name = "_saveButton";
			this._saveButton.Size = new System.Drawing.Size(104, 23);
			this._saveButton.TabIndex = 12;
			this._saveButton.Text = "ファイルに保存(&W)...";
			this._saveButton.Visible = false;
			// 
			// _addColumnButton
			// 
			this._addColumnButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._addColumnButton.Location = new System.Drawing.Point(504, 304);
			this._addColumnButton.Name = "_addColumnButton";
			this._addColumnButton.Size = new System.Drawing.Size(104, 23);
			this._addColumnButton.TabIndex = 11;
			this._addColumnButton.Text = "カラムの追加(&C)...";
			this._addColumnButton.Visible = false;
			
			//
			// _gridParam
			// 
			this._gridParam.CaptionVisible = false;
			this._gridParam.DataMember = "Parameter Table";
			this._gridParam.DataSource = this._dsParam;
			this._gridParam.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this._gridParam.Location = new System.Drawing.Point(8, 304);
			this._gridParam.Name = "_gridParam";
			this._gridParam.Size = new System.Drawing.Size(488, 120);
			this._gridParam.TabIndex = 15;
			this._gridParam.Visible = false;
			// 
			// _dsParam
			// 
			this._dsParam.DataSetName = "Parameter Data Set";
			this._dsParam.Locale = new System.Globalization.CultureInfo("ja-JP");
			this._dsParam.Tables.AddRange(new System.Data.DataTable[] {
																		  this._tableParam});
			// 
			// _tableParam
			// 
			this._tableParam.Columns.AddRange(new System.Data.DataColumn[] {
																			   this._colName,
																			   this._colHostname});
			this._tableParam.Constraints.AddRange(new System.Data.Constraint[] {
																				   new System.Data.UniqueConstraint("Constraint1", new string[] {
																																					"name"}, true)});
			this._tableParam.MinimumCapacity = 100;
			this._tableParam.PrimaryKey = new System.Data.DataColumn[] {
																		   this._colName};
			this._tableParam.TableName = "Parameter Table";
			// 
			// _colName
			// 
			this._colName.AllowDBNull = false;
			this._colName.Caption = "RMC名 (name)";
			this._colName.ColumnName = "name";
			this._colName.DefaultValue = "Default";
			this._colName.MaxLength = 100;
			this._colName.ReadOnly = true;
			// 
			// _colHostname
			// 
			this._colHostname.ColumnName = "hostname";
			this._colHostname.DefaultValue = "";
			// 
			
			// MulticastCommandDialog
			// 
			this.AcceptButton = this._okButton;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this._cancelButton;
			this.ClientSize = new System.Drawing.Size(618, 432);
			this.Controls.Add(this._gridParam);
			this.Controls.Add(this._saveButton);
			this.Controls.Add(this._addColumnButton);
			this.Controls.Add(this._importButton);
			this.Controls.Add(this._parameterLabel);
			this.Controls.Add(this._parameterButton);
			this.Controls.Add(this._commandLabel);
			this.Controls.Add(this._targetRMCLabel);
			this.Controls.Add(this._lvTargetRMC);
			this.Controls.Add(this._text);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MulticastCommandDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "RMCコマンドの一括実行";
			((System.ComponentModel.ISupportInitialize)(this._gridParam)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._dsParam)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._tableParam)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		public string CommandBody
		{
			// Returns the raw text; blank lines are removed only when ProcessNext builds the
			// command list.
			get { return _text.Text; }
			set { _text.Text = value; }
		}
		public AlexObject[] Targets
		{
			get { return _targets; }
			// Assigning the targets rebuilds the list right away. A null array throws in
			// FillTargetRMCList.
			set { 
				_targets = value;
				FillTargetRMCList();
			}
		}
		//
		// 実行対象のRMCリストを埋める.
		//
		private void FillTargetRMCList()
		{
			_lvTargetRMC.Items.Clear();
			// Rows are added in _targets order, so _processingIndex indexes both the array and the
			// list. Every element must be an RMC or the cast throws.
			for(int i = 0; i < _targets.Length; i++) {
				_lvTargetRMC.Items.Add(new TargetRMCListViewItem((RMC)_targets[i]));
			}
		}
		private void OnOK(Object sender, EventArgs args)
		{
			try {
				_okButton.Enabled = false;
				_text.Enabled = false;
				// Overrides the OK button's DialogResult so the form stays open while devices run.
				// ProcessNext sets OK when the last one is done.
				DialogResult = DialogResult.None;
	            CommanderUtil.ActivateSessionView();

				// Each row shows Standby before the first device starts, then moves to Running and
				// Finished as the devices are processed.
				for(int i = 0; i < _lvTargetRMC.Items.Count; i++) {
					TargetRMCListViewItem item = (TargetRMCListViewItem)_lvTargetRMC.Items[i];
					item.ExecStatus = CommanderEnv.Strings.GetString("Message.MulticastCommandDialog.ExecStatus.Standby");
				}

				// -1 makes the first ProcessNext call begin at index 0.
				_processingIndex = -1;
				ProcessNext();
			}
			catch(Exception pe) {
				// A failure during setup or in the first ProcessNext call is shown as a warning
				// instead of escaping the click handler.
				AlexUtil.Warning(AlEnv.Frame, pe.Message);
			}
		}
		private void OnCancel(Object sender, EventArgs args)
		{
			// Takes the same lock ProcessNext holds while it replaces _engine, so the abort hits
			// the engine that is current.
			lock(this) {
				if(_engine != null) {
					_engine.Abort();
				}
			}
			DialogResult = DialogResult.Cancel;
			Close();
		}
		/// <summary>
		/// RMCごとのコマンドの実行処理
		/// _processingIndex で処理する AlexObject のインデックスを表わす
		/// </summary>
		private void ProcessNext()
		{
			lock(this) {
				// With 3 targets, indexes 0, 1 and 2 run, and the call after index 2 sees 2 == 2
				// and closes with OK. With 0 targets, -1 == -1, so the first call closes at once.
				if(_processingIndex == this._targets.Length-1) {
					DialogResult = DialogResult.OK;
					Close();
					return;
				}
				_processingIndex++;

				//対象RMCへの connection 取得
				RMCConnectionParam param = CommanderUtil.GetRMCConnectionParam((RMC)_targets[_processingIndex]);
				AlConnection connection = AlEnv.ConnectionManager.GetOrCreateConnection(AlEnv.Frame, _targets[_processingIndex], param);
				// A device with no connection is skipped by recursing to the next index, and its
				// row stays at Standby. The lock is reentrant on the same thread, so the nested
				// call does not block.
				if(connection == null) {
					ProcessNext();
					return;
				}

				// set connection to SessionView
				SessionViewFactory fac = SessionViewFactory.Get();
				// Points the shared session view at this device's connection before its script
				// starts.
				fac.ViewControl.SetConnection(connection);

				// 一時的な AlexScript の作成 set no terminal-length 追加
				AlexScript script = new AlexScript();
				// The order matters: privilege is reset before the enable password is sent, and
				// all of these run before the user's commands.
				script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
				script.AddCommand(CommanderUtil.CreateSetNoPromptCommand());	// due to chunk response anomaly
				script.AddCommand(CommanderUtil.CreateDisableCommand());	//本処理を実行前に, 特権レベルリセット
				script.AddCommand(CommanderUtil.CreateEnablePassCommand());		//本処理を実行前に, Enableパスワード入力
				script.AddCommand(CommanderUtil.CreateCopyTerminalRunningConfig());	// Dirty WorkAround

				StringBuilder builder = new StringBuilder();
				// Splitting on both CR and LF leaves an empty entry between each CR LF pair. Blank
				// and whitespace-only entries are dropped, and kept lines are not trimmed.
				// "a\r\n\r\n b" becomes "a\n b\n".
				String[] lines = _text.Text.Split(new char[]{'\n', '\r'});
				for(int i=0; i<lines.Length; i++) {
					if( lines[i].Trim().Length > 0 ) {
						builder.AppendFormat("{0}\n", lines[i]);
					}
				}
				// Each device gets a fresh engine and executor. The executor is given this form
				// and the device index.
				_engine = new ScriptEngine(connection, script);
				_executor = new ScriptExecutor(this, connection, _processingIndex);
				_engine.Host = _executor;

				// The resolver supplies the enable password and the joined command lines to the
				// script.
				SimpleArgumentResolver argResolver = new SimpleArgumentResolver();
				argResolver.Add("enable-pass", param.EnablePassword);
				argResolver.Add("command-list", builder.ToString());
				_engine.Resolver = argResolver;

				// _processingIndex also indexes the list view, so this is the row for the device
				// about to start.
				TargetRMCListViewItem currentItem = (TargetRMCListViewItem)_lvTargetRMC.Items[_processingIndex];
				currentItem.ExecStatus = CommanderEnv.Strings.GetString("Message.MulticastCommandDialog.ExecStatus.Running");
	            _engine.AsyncExecute();
			}
		}
		/// <summary>
		/// Script completion comes back as a window message, so ProcessNext runs again on the UI
		/// thread. Any WM_SCRIPT_MESSAGE advances to the next device, but only SE_TERMINATE marks
		/// the current row as finished.
		/// </summary>
		protected override void WndProc( ref System.Windows.Forms.Message m)
		{
			const int WM_SCRIPT_MESSAGE = 1026;
			const int SE_TERMINATE = 2;
			if(m.Msg == WM_SCRIPT_MESSAGE) {
				if(m.LParam.ToInt32() == SE_TERMINATE) {
					// _processingIndex still refers to the device that just ended, because
					// ProcessNext increments it only afterwards.
					TargetRMCListViewItem item = (TargetRMCListViewItem)_lvTargetRMC.Items[_processingIndex];
					item.ExecStatus = CommanderEnv.Strings.GetString("Message.MulticastCommandDialog.ExecStatus.Finished");
				}
				ProcessNext();
            }
			else {
				base.WndProc (ref m);
			}
		}

		/// <summary>
		/// List row bound to one RMC. Sub-items 0 to 3 follow the column order name, IP address,
		/// model, status.
		/// </summary>
		private class TargetRMCListViewItem : ListViewItem
		{
			private RMC _rmc = null;
			public TargetRMCListViewItem()
			{
				// Creates four blank entries so indexes 0 to 3 exist before SetValue or ExecStatus
				// write to them.
				this.SubItems.AddRange(new String[]{"", "", "", ""});
			}
			public TargetRMCListViewItem(RMC rmc) : this()
			{
				this.TargetRMC = rmc;
			}

			public RMC TargetRMC
			{
				get { return _rmc; }
				set { _rmc = value; SetValue(); }
			}
			private void SetValue()
			{
				// Clearing TargetRMC blanks all four columns and removes the icon.
				if( this._rmc == null ){
					this.SubItems[0].Text = "";
					this.SubItems[1].Text = "";
					this.SubItems[2].Text = "";
					this.SubItems[3].Text = "";
					this.ImageIndex = -1;
					return;
				}
				//set name
				this.SubItems[0].Text = _rmc.Name;
				//set ip address
				this.SubItems[1].Text = _rmc.IPAddress.ToString();
				//set model
				this.SubItems[2].Text = AlexUtil.GetRMCModelString( _rmc.Model );
				//set exec status
				this.SubItems[3].Text = "-";
				this.ImageIndex = AlexUtil.GetImageIndexForRMC(_rmc);
			}

			/// <summary>
			/// Reads and writes column 3, the status column that OnOK, ProcessNext and WndProc
			/// update.
			/// </summary>
			public string ExecStatus
			{
				get { return this.SubItems[3].Text; }
				set { this.SubItems[3].Text = value; }
			}
		}

		private void _parameterButton_Click(object sender, System.EventArgs e)
		{
			// Toggles to the opposite layout: it shows the parameter area when hidden and hides it
			// otherwise.
			if(_hideParameter == true) {
				ShowParameter(true);
				return;
			}
			ShowParameter(false);
		}
	}
}
