/*
 * Fetches one controller's basic settings with a modal get task and shows them for editing. It can
 * also write the changed settings back with a set task. The form, _data, _loadedData and _rmc are
 * shared by the load step in ShowDialog and the save step in _btnOk_Click. Callers must use the
 * RMC constructor and then call ShowDialog(parent). That call runs the fetch, keeps a copy of what
 * was loaded, fills the fields, and only then opens the form. On OK the fields are validated,
 * copied into _data, and sent to the set task. The form closes or stays open depending on the
 * task's result.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Resources;


namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// Edits the basic settings of one controller: values are fetched before the form opens and
	/// written back only when OK passes validation and the set task runs.
	/// </summary>
	public class BasicConfigDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// The form's AcceptButton, so pressing Enter also runs its Click handler, which validates
		/// the fields and saves them.
		/// </summary>
		private System.Windows.Forms.Button _btnOk;
		/// <summary>
		/// Carries DialogResult.Cancel and is the form's CancelButton, so clicking it or pressing
		/// Esc closes the modal form with Cancel.
		/// </summary>
		private System.Windows.Forms.Button _btnCancel;

		/// <summary>
		/// DropDownList style allows only the listed items, so a fetched value that is not in the
		/// list shows as no selection.
		/// </summary>
		private System.Windows.Forms.ComboBox _cbLanguage;
		private System.Windows.Forms.ComboBox _cbEscapeKey;

		private System.Windows.Forms.GroupBox _grpTerminal;
		private System.Windows.Forms.GroupBox _grpBasic;

		private System.Windows.Forms.Label _lblLanguage;
		private System.Windows.Forms.Label _lblLoginTimeout;
		private System.Windows.Forms.Label _lblSecond;
		private System.Windows.Forms.Label _lblPlus;
		private System.Windows.Forms.Label _lblEscapeCharacter;
		private System.Windows.Forms.Label _lblHostName;
		private System.Windows.Forms.Label _lblBanner;

		/// <summary>
		/// MaxLength 3 caps typed input at three characters, which fits the 0 to 999 range checked
		/// on OK.
		/// </summary>
		private System.Windows.Forms.TextBox _txtLoginTimeout;
		private System.Windows.Forms.TextBox _txtBanner;
		/// <summary>
		/// MaxLength 1 limits typed input to a single character, which is combined with the key
		/// chosen in _cbEscapeKey.
		/// </summary>
		private System.Windows.Forms.TextBox _txtEscapeCharacter;
		private System.Windows.Forms.TextBox _txtHostName;
		
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The get task fills this object, SetDataToField reads it, and on OK the edited field
		/// values are written into it for the set task.
		/// </summary>
		private BasicConfigData _data = null;
		/// <summary>
		/// Snapshot of the fetched values, taken before any edit; _data is overwritten on OK, so
		/// this copy alone keeps what was loaded.
		/// </summary>
		private BasicConfigData _loadedData = null;
		/// <summary>
		/// Gives the controller name for the title and is passed to both the get task and the set
		/// task.
		/// </summary>
		private RMC _rmc = null;

		/// <summary>
		/// ShowDialog reads _rmc, and only this constructor sets it.
		/// </summary>
		internal BasicConfigDialog(RMC rmc) : this() {
			_rmc = rmc;
		}

		public BasicConfigDialog()
		{
			// Must run before InitUI, because InitUI writes to the controls it creates.
			InitializeComponent();
			InitUI();
		}

		private void InitUI() {
			InitFormLabels();
			// Fetched values are found in these lists with FindString, a case-insensitive prefix
			// search.
			string[] languages = new string[] { "en-ascii", "ja-euc", "ja-sjis"};
			string[] escapeKeys = new string[] { "ctrl", "esc" };

			_cbLanguage.Items.AddRange(languages);
			_cbEscapeKey.Items.AddRange(escapeKeys);

				// 先頭を選択
			_cbEscapeKey.SelectedIndex = 0;
		}

		/// <summary>
		/// Form に表示されるラベルの設定を行います。
		/// </summary>
		private void InitFormLabels() {
			// Replaces the designer's default texts with localized strings looked up by form and
			// control name.
			_lblLanguage.Text          = CommanderEnv.Strings.GetString("Form.BasicConfigDialog._lblLanguage");
			_lblLoginTimeout.Text      = CommanderEnv.Strings.GetString("Form.BasicConfigDialog._lblLoginTimeout");
			_lblSecond.Text            = CommanderEnv.Strings.GetString("Form.BasicConfigDialog._lblSecond");
			_lblPlus.Text              = CommanderEnv.Strings.GetString("Form.BasicConfigDialog._lblPlus");
			_lblEscapeCharacter.Text   = CommanderEnv.Strings.GetString("Form.BasicConfigDialog._lblEscapeCharacter");

			_lblBanner.Text            = CommanderEnv.Strings.GetString("Form.BasicConfigDialog._lblBanner");
			_lblHostName.Text          = CommanderEnv.Strings.GetString("Form.BasicConfigDialog._lblHostName");

			_grpTerminal.Text          = CommanderEnv.Strings.GetString("Form.BasicConfigDialog._grpTerminal");
			_grpBasic.Text             = CommanderEnv.Strings.GetString("Form.BasicConfigDialog._grpBasic");

			_btnOk.Text = CommanderEnv.Strings.GetString("Common.OK");
			_btnCancel.Text = CommanderEnv.Strings.GetString("Common.Cancel");
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// BasisConfigGetTaskを使って現在の設定情報を取得した上で、Dialogを表示します。
		/// </summary>
		public DialogResult ShowDialog(IWin32Window parent) {
			// This method hides, not overrides, Form.ShowDialog, so the fetch runs only when it is
			// called through a BasicConfigDialog reference.
			_data = new BasicConfigData();
			// The task receives _data, and _data is read only after the task returns OK, so the
			// fetched values end up in that object.
			BasicConfigGetTask t = new BasicConfigGetTask(_data, _rmc);

			try {
				// Any result other than OK returns Cancel without showing the form; only Aborted
				// and Error get a message.
				if(t.ShowDialog(AlEnv.Frame) != DialogResult.OK) {
					if(t.Status == SyncScriptTaskWindow.TaskStatus.Aborted) {
						CommanderUtil.Warning(AlEnv.Frame , "Message.Common.ObtainingDataCancelled");
					} else if(t.Status == SyncScriptTaskWindow.TaskStatus.Error) {
						CommanderUtil.Warning(AlEnv.Frame , "Message.Common.ErrorOccurredWhileObtainingData");
					}
					return DialogResult.Cancel;
				}

					// BasicConfigDialog のタイトルにコネクション名を設定
				this.Text = CommanderEnv.Strings.GetString("Form.BasicConfigDialog.Text" , _rmc.Name);
					// ロードした値のディープコピーを作成しておく
				_loadedData = (BasicConfigData)_data.Clone();

				SetDataToField();
			} catch(Exception ex) {
				CommanderUtil.Warning(AlEnv.Frame , "Message.Common.FailedToObtainingData");
				return DialogResult.Cancel;				
			}

			// Shows the filled form modally; the result comes from _btnOk_Click or from the Cancel
			// button.
			return base.ShowDialog(parent);
		}

		/// <summary>
		/// _dataの各プロパティをフィールドにセットします。
		/// </summary>
		private void SetDataToField() {
			_txtHostName.Text = _data.HostName;
			_txtBanner.Text = _data.Banner;
			// FindString returns -1 for a value not in the list, which leaves no selection; for
			// the escape key this replaces the first item chosen in InitUI.
			_cbLanguage.SelectedIndex = _cbLanguage.FindString(_data.Language);
			_cbEscapeKey.SelectedIndex = _cbEscapeKey.FindString(_data.EscapeCharacter1);
			_txtEscapeCharacter.Text = _data.EscapeCharacter2;
			// Written as decimal text and read back with int.Parse on OK.
			_txtLoginTimeout.Text = _data.ExecTimeout.ToString();
		}
		#region Component Designer 生成コード

		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this._lblLanguage = new System.Windows.Forms.Label();
			this._btnOk = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._txtBanner = new System.Windows.Forms.TextBox();
			this._cbLanguage = new System.Windows.Forms.ComboBox();
			this._lblLoginTimeout = new System.Windows.Forms.Label();
			this._txtLoginTimeout = new System.Windows.Forms.TextBox();
			this._lblSecond = new System.Windows.Forms.Label();
			this._grpTerminal = new System.Windows.Forms.GroupBox();
			this._lblPlus = new System.Windows.Forms.Label();
			this._cbEscapeKey = new System.Windows.Forms.ComboBox();
			this._txtEscapeCharacter = new System.Windows.Forms.TextBox();
			this._lblEscapeCharacter = new System.Windows.Forms.Label();
			this._grpBasic = new System.Windows.Forms.GroupBox();
			this._lblBanner = new System.Windows.Forms.Label();
			this._lblHostName = new System.Windows.Forms.Label();
			this._txtHostName = new System.Windows.Forms.TextBox();
			this._grpTerminal.SuspendLayout();
			this._grpBasic.SuspendLayout();
			this.SuspendLayout();
			// 
			// _lblLanguage
			// 
			this._lblLanguage.Location = new System.Drawing.Point(8, 19);
			this._lblLanguage.Name = "_lblLanguage";
			this._lblLanguage.Size = new System.Drawing.Size(280, 16);
			this._lblLanguage.TabIndex = 0;
			this._lblLanguage.Text = "RMCメッセージの言語と文字コード(&L):";
			// 
			// _btnOk
			// 
			this._btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnOk.Location = new System.Drawing.Point(264, 192);
			this._btnOk.Name = "_btnOk";
			this._btnOk.TabIndex = 2;
			this._btnOk.Text = "OK";
			this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnCancel.Location = new System.Drawing.Point(352, 192);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.TabIndex = 3;
			this._btnCancel.Text = "キャンセル";
			// 
			// _txtBanner
			// 
			this._txtBanner.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtBanner.Location = new System.Drawing.Point(96, 40);
			this._txtBanner.MaxLength = 100;
			this._txtBanner.Name = "_txtBanner";
			this._txtBanner.Size = new System.Drawing.Size(320, 19);
			this._txtBanner.TabIndex = 3;
			this._txtBanner.Text = "";
			// 
			// _cbLanguage
			// 
			this._cbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbLanguage.ImeMode = System.Windows.Forms.ImeMode.Off;
			this._cbLanguage.Location = new System.Drawing.Point(304, 16);
			this._cbLanguage.Name = "_cbLanguage";
			this._cbLanguage.Size = new System.Drawing.Size(104, 20);
			this._cbLanguage.TabIndex = 1;
			// 
			// _lblLoginTimeout
			// 
			this._lblLoginTimeout.Location = new System.Drawing.Point(8, 67);
			this._lblLoginTimeout.Name = "_lblLoginTimeout";
			this._lblLoginTimeout.Size = new System.Drawing.Size(280, 18);
			this._lblLoginTimeout.TabIndex = 6;
			this._lblLoginTimeout.Text = "ログインタイムアウト(&T):";
			// 
			// _txtLoginTimeout
			// 
			this._txtLoginTimeout.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtLoginTimeout.Location = new System.Drawing.Point(304, 64);
			this._txtLoginTimeout.MaxLength = 3;
			this._txtLoginTimeout.Name = "_txtLoginTimeout";
			this._txtLoginTimeout.Size = new System.Drawing.Size(48, 19);
			this._txtLoginTimeout.TabIndex = 7;
			this._txtLoginTimeout.Text = "";
			this._txtLoginTimeout.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// _lblSecond
			// 
			this._lblSecond.Location = new System.Drawing.Point(354, 68);
			this._lblSecond.Name = "_lblSecond";
			this._lblSecond.Size = new System.Drawing.Size(54, 16);
			this._lblSecond.TabIndex = 8;
			this._lblSecond.Text = "分";
			// 
			// _grpTerminal
			// 
			this._grpTerminal.Controls.Add(this._lblPlus);
			this._grpTerminal.Controls.Add(this._cbEscapeKey);
			this._grpTerminal.Controls.Add(this._txtEscapeCharacter);
			this._grpTerminal.Controls.Add(this._lblEscapeCharacter);
			this._grpTerminal.Controls.Add(this._lblSecond);
			this._grpTerminal.Controls.Add(this._txtLoginTimeout);
			this._grpTerminal.Controls.Add(this._lblLoginTimeout);
			this._grpTerminal.Controls.Add(this._lblLanguage);
			this._grpTerminal.Controls.Add(this._cbLanguage);
			this._grpTerminal.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpTerminal.Location = new System.Drawing.Point(8, 88);
			this._grpTerminal.Name = "_grpTerminal";
			this._grpTerminal.Size = new System.Drawing.Size(424, 96);
			this._grpTerminal.TabIndex = 1;
			this._grpTerminal.TabStop = false;
			this._grpTerminal.Text = "ターミナル設定";
			// 
			// _lblPlus
			// 
			this._lblPlus.Location = new System.Drawing.Point(362, 44);
			this._lblPlus.Name = "_lblPlus";
			this._lblPlus.Size = new System.Drawing.Size(8, 16);
			this._lblPlus.TabIndex = 4;
			this._lblPlus.Text = "+";
			// 
			// _cbEscapeKey
			// 
			this._cbEscapeKey.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbEscapeKey.ImeMode = System.Windows.Forms.ImeMode.Off;
			this._cbEscapeKey.Location = new System.Drawing.Point(304, 40);
			this._cbEscapeKey.Name = "_cbEscapeKey";
			this._cbEscapeKey.Size = new System.Drawing.Size(56, 20);
			this._cbEscapeKey.TabIndex = 3;
			// 
			// _txtEscapeCharacter
			// 
			this._txtEscapeCharacter.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtEscapeCharacter.Location = new System.Drawing.Point(376, 40);
			this._txtEscapeCharacter.MaxLength = 1;
			this._txtEscapeCharacter.Name = "_txtEscapeCharacter";
			this._txtEscapeCharacter.Size = new System.Drawing.Size(31, 19);
			this._txtEscapeCharacter.TabIndex = 5;
			this._txtEscapeCharacter.Text = "";
			this._txtEscapeCharacter.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// _lblEscapeCharacter
			// 
			this._lblEscapeCharacter.Location = new System.Drawing.Point(8, 43);
			this._lblEscapeCharacter.Name = "_lblEscapeCharacter";
			this._lblEscapeCharacter.Size = new System.Drawing.Size(280, 18);
			this._lblEscapeCharacter.TabIndex = 2;
			this._lblEscapeCharacter.Text = "connectコマンド実行時のエスケープキャラクタ(&E):";
			// 
			// _grpBasic
			// 
			this._grpBasic.Controls.Add(this._lblBanner);
			this._grpBasic.Controls.Add(this._lblHostName);
			this._grpBasic.Controls.Add(this._txtHostName);
			this._grpBasic.Controls.Add(this._txtBanner);
			this._grpBasic.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpBasic.Location = new System.Drawing.Point(9, 8);
			this._grpBasic.Name = "_grpBasic";
			this._grpBasic.Size = new System.Drawing.Size(423, 72);
			this._grpBasic.TabIndex = 0;
			this._grpBasic.TabStop = false;
			this._grpBasic.Text = "RMC基本設定";
			// 
			// _lblBanner
			// 
			this._lblBanner.Location = new System.Drawing.Point(8, 44);
			this._lblBanner.Name = "_lblBanner";
			this._lblBanner.Size = new System.Drawing.Size(80, 18);
			this._lblBanner.TabIndex = 2;
			this._lblBanner.Text = "バナー(&B):";
			// 
			// _lblHostName
			// 
			this._lblHostName.Location = new System.Drawing.Point(8, 20);
			this._lblHostName.Name = "_lblHostName";
			this._lblHostName.Size = new System.Drawing.Size(80, 18);
			this._lblHostName.TabIndex = 0;
			this._lblHostName.Text = "ホスト名(&T):";
			// 
			// _txtHostName
			// 
			this._txtHostName.ImeMode = System.Windows.Forms.ImeMode.Disable;
			this._txtHostName.Location = new System.Drawing.Point(96, 16);
			this._txtHostName.MaxLength = 100;
			this._txtHostName.Name = "_txtHostName";
			this._txtHostName.Size = new System.Drawing.Size(320, 19);
			this._txtHostName.TabIndex = 1;
			this._txtHostName.Text = "";
			// 
			// BasicConfigDialog
			// 
			this.AcceptButton = this._btnOk;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(442, 224);
			this.Controls.Add(this._grpBasic);
			this.Controls.Add(this._grpTerminal);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "BasicConfigDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "の基本設定";
			this._grpTerminal.ResumeLayout(false);
			this._grpBasic.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private bool IsValidControlValue() {
			string tmp;

			// Fields are checked in screen order; the first failure warns, focuses that field and
			// stops.
			tmp = _txtHostName.Text.Trim();
			if(tmp.Length == 0) {
				CommanderUtil.Warning(this , "Message.BasicConfigDialog.PleaseEnterTheHostname" , new object[]{1 , 100});
				_txtHostName.Focus();
				return false;
			} else if(!(1 <= tmp.Length && tmp.Length <= 100)) {
				CommanderUtil.Warning(this , "Message.BasicConfigDialog.HostnameTooLong" , new object[]{1 , 100});
				_txtHostName.Focus();
				return false;
			}

			tmp = _txtBanner.Text.Trim();
			// The lower bound is always met, so an empty banner passes; only length over 100
			// fails.
			if(!(0 <= tmp.Length && tmp.Length <= 100)) {
				CommanderUtil.Warning(this , "Message.BasicConfigDialog.BannerTooLong" , new object[]{100});
				_txtBanner.Focus();
				return false;
			}

			try {
				// int.Parse accepts surrounding spaces and a sign, and throws on empty or
				// non-numeric text, so "abc", "" and "-1" all get the same warning.
				int t = int.Parse(_txtLoginTimeout.Text);
				// For example, "120" parses and passes, while "-5" parses but fails this range
				// check.
				if(!(0 <= t && t <= 999)) {
					throw new Exception();
				}
			} catch(Exception ex) {
				CommanderUtil.Warning(this , "Message.BasicConfigDialog.InvalidLoginTimeout" , new object[]{0 , 999});
				_txtLoginTimeout.Focus();
				return false;
			}

			return true;
		}
		/// <summary>
		/// Every value is read from the controls again here, so edits made after a failed attempt
		/// are picked up on the next OK.
		/// </summary>
		private void _btnOk_Click(object sender, System.EventArgs e)
		{
				// コントロールのvalidation
			if(this.IsValidControlValue() == false) {
				return;
			}

				// 入力された情報を _data にセット
			_data.HostName = (_txtHostName.Text.Trim().Length == 0 ? null : _txtHostName.Text.Trim());
			// The host name cannot be empty after validation, so only the banner can become null
			// here.
			_data.Banner = (_txtBanner.Text.Trim().Length == 0 ? null : _txtBanner.Text.Trim());
			// SelectedItem is null only when the fetched value was not found, so the loaded value
			// is sent back unchanged.
			_data.Language = (_cbLanguage.SelectedItem == null ? _loadedData.Language : _cbLanguage.SelectedItem.ToString());
			_data.EscapeCharacter1 = (_cbEscapeKey.SelectedItem == null ? _loadedData.EscapeCharacter1 : _cbEscapeKey.SelectedItem.ToString());
			// The escape character is not validated and may be empty.
			_data.EscapeCharacter2 = _txtEscapeCharacter.Text.Trim();
			// IsValidControlValue already parsed this same text, and int.Parse ignores surrounding
			// spaces, so this parse sees the value that passed validation.
			_data.ExecTimeout = int.Parse(_txtLoginTimeout.Text.Trim());

				// _data にセットされた情報を設定するやつをモーダルで起動
			BasicConfigSetTask t = new BasicConfigSetTask(_data , _loadedData , _rmc);

			try {
				if(t.ShowDialog(AlEnv.Frame) == DialogResult.OK) {
					// Setting DialogResult on a modal form ends it with OK, and the Close below is
					// also reached.
					this.DialogResult = DialogResult.OK;
				} else {
					// On Aborted or Error the dialog stays open with the edited values, so the
					// user can retry or cancel; any other non-OK status falls through to Close.
					if(t.Status == SyncScriptTaskWindow.TaskStatus.Aborted) {
						CommanderUtil.Warning(this , "Message.Common.ProcessForModifyingRMCSettingCancelled");
						return;				
					} else if(t.Status == SyncScriptTaskWindow.TaskStatus.Error) {
						CommanderUtil.Warning(this , "Message.Common.ErrorOccurredWhileProcessingForModifyingRMCSetting");
						return;		
					}
				}
			} catch(Exception ex) {
				CommanderUtil.Warning(this , "Message.Common.FailedToUpdateRMCSetting");
				// An exception from the set task ends the dialog with Cancel after the warning.
				this.DialogResult = DialogResult.Cancel;		
			}
			// Reached after OK, after an exception, or after a non-OK status other than Aborted or
			// Error.
			Close();
		}

		/// <summary>
		/// Ends the modal form with Cancel.
		/// </summary>
		private void _btnCancel_Click(object sender, System.EventArgs args) {
			this.DialogResult = DialogResult.Cancel;
			Close();
		}
	}
}
