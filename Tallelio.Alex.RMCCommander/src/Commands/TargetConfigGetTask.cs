/*
 * Reads an RMC's target configuration into a TargetConfigData by running a fixed script and
 * parsing its text output. The constructor builds the script, registers the enable password for
 * argument resolution and sets up three groups of line pickers. When the script finishes,
 * OnFinishedAll sends each command's output to the matching picker group by command text, and the
 * handlers write into the shared data object. Port-level lines depend on state kept between lines:
 * a set port line selects _targetPortInfo, and later serial lines update that port until the next
 * set port line.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander.Commands
{
	//
	// RMCターゲット構成情報取得タスク
	//
	/// <summary>
	/// RMCターゲット構成情報取得タスクのクラスです。
	/// </summary>
	internal class TargetConfigGetTask : SyncScriptTaskWindow
	{
#region -- フィールド --
		/// <summary>
		/// RMCターゲット構成情報領域
		/// </summary>
		private TargetConfigData _data = null;

		/// <summary>
		/// 編集中のターゲットポート情報領域
		/// </summary>
		private TargetConfigData.PortInfo _targetPortInfo = null;

		/// <summary>
		/// データビッカーの設定情報領域
		/// </summary>
		private ArrayList _pickers = null;

		/// <summary>
		/// データビッカーのシステムレベル設定情報領域
		/// </summary>
		private ArrayList _systemPickers = null;

		/// <summary>
		/// データビッカーのバージョン情報領域
		/// </summary>
		private ArrayList _versionPickers = null;

		/// <summary>
		/// 適用するポート番号領域
		/// </summary>
		private int _currentPortNumber = 0;
#endregion

#region -- コンストラクタ --
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">RMCターゲット構成情報</param>
		/// <param name="rmc">対象のRMC</param>
		public TargetConfigGetTask(TargetConfigData data, RMC rmc) : base(rmc)
		{
			// The data object is filled in place, so the caller sees the parsed values through its
			// own reference. Its Ports array must already be sized for the device, since ports are
			// looked up by index.
			_data = data;

			this.Message = CommanderEnv.Strings.GetString("Message.Common.ObtainingRMCInformation");
			this.Script = this.GetScript();

			SimpleArgumentResolver resolver = new SimpleArgumentResolver();
			// The enable-pass argument used by the script is resolved from the connection
			// parameters of the RMC passed to the base constructor.
			resolver.Add("enable-pass", base.ConnectionParam.EnablePassword);
			this.Resolver = resolver;

			// The picker lists are created here, before any output can arrive, because the three
			// handling methods iterate them without null checks.
			this.DataPickerInitialize();
		} // TargetConfigGetTask(TargetConfigData, RMC)
#endregion

#region -- スクリプト終了時処理 --
		/// <summary>
		/// スクリプトの終了を処理します。
		/// </summary>
		/// <param name="results">スクリプトの結果</param>
		protected override void OnFinishedAll(IEnumerable results)
		{
			// The base handling runs first. Results are then matched on their raw command text,
			// with StartsWith for the serial command and exact Equals for the other two, so only
			// these three commands produce data and the setup commands are ignored.
			base.OnFinishedAll(results);

			foreach (ScriptCommandResult result in results)
			{
				if (result.RawInput.StartsWith("show running-config serial")) this.ShowRunningConfigSerialHandling(result.Output);
				else if (result.RawInput.Equals("show running-config system")) this.ShowRunningConfigSystemHandling(result.Output);
				else if (result.RawInput.Equals("show version")) this.ShowVersionHandling(result.Output);
			} // foreach (ScriptCommandResult result in results)
		} // OnFinishedAll(IEnumerable)

		/// <summary>
		/// 「show running-config serial」の結果を処理します。
		/// </summary>
		/// <param name="cmdOutput">結果</param>
		private void ShowRunningConfigSerialHandling(CommandOutput cmdOutput)
		{
			// The cast requires each result from these commands to be a DefaultCommandOutput; any
			// other output type throws InvalidCastException.
			DefaultCommandOutput output = (DefaultCommandOutput)cmdOutput;
			string line = null;
			for (int i = 0; i < output.Result.Length; i++)
			{
				line = output.Result[i];
				// Lines starting with a semicolon never reach a picker. Every other line is
				// offered to every port picker in list order, so one line can fire more than one
				// handler if several patterns match it.
				if (line.StartsWith(";")) continue;
				// ポート単位のデータビック処理を行います。
				foreach (DataPicker picker in this._pickers) picker.Execute(line);
			} // for (int i = 0; i < output.Result.Length; i++)
		} // ShowRunningConfigSerialHandling(CommandOutput)

		/// <summary>
		/// 「show running-config system」の結果を処理します。
		/// </summary>
		/// <param name="cmdOutput">結果</param>
		private void ShowRunningConfigSystemHandling(CommandOutput cmdOutput)
		{
			DefaultCommandOutput output = (DefaultCommandOutput)cmdOutput;
			string line = null;
			for (int i = 0; i < output.Result.Length; i++)
			{
				line = output.Result[i];
				if (line.StartsWith(";")) continue;
				// システム単位のデータビック処理を行います。
				foreach (DataPicker picker in this._systemPickers) picker.Execute(line);
			} // for (int i = 0; i < output.Result.Length; i++)
		} // ShowRunningConfigSystemHandling(CommandOutput)

		/// <summary>
		/// 「show version」の結果を処理します。
		/// </summary>
		/// <param name="cmdOutput">結果</param>
		private void ShowVersionHandling(CommandOutput cmdOutput)
		{
			DefaultCommandOutput output = (DefaultCommandOutput)cmdOutput;
			for (int i = 0; i < output.Result.Length; i++)
			{
				// Unlike the two running-config handlers, version output is not filtered for
				// semicolon lines; each line goes straight to the version picker.
				foreach (DataPicker picker in this._versionPickers) picker.Execute(output.Result[i]);
			} // for (int i = 0; i < output.Result.Length; i++)
		} // ShowVersionHandling(CommandOutput)
#endregion

#region -- データビッカー --
		/// <summary>
		/// データビッカーを初期化します。
		/// </summary>
		private void DataPickerInitialize()
		{
			// ポートレベルの設定情報を扱うデータビッカーを初期化します。
			this._pickers = new ArrayList();
			// Each picker gets a pattern, a prefix and a handler. The set port picker must stay in
			// this list, because it is the only handler that selects the port the other port
			// handlers write to.
			this._pickers.Add(new SingleLineDataPicker("set port .*", "set port", 
				new DataPicker.DataPickHandler(this.PHPort)));
			this._pickers.Add(new SingleLineDataPicker("set target-type .*", "set target-type",
				new DataPicker.DataPickHandler(this.PHTargetType)));
			this._pickers.Add(new SingleLineDataPicker("set target-login-name .*", "set target-login-name",
				new DataPicker.DataPickHandler(this.PHTargetLoginName)));
			this._pickers.Add(new SingleLineDataPicker("set no target-login-password", "set no target-login-password",
				new DataPicker.DataPickHandler(this.PHNoTargetLoginPassword)));
			this._pickers.Add(new SingleLineDataPicker("set no target-enable-password", "set no target-enable-password",
				new DataPicker.DataPickHandler(this.PHNoTargetEnablePassword)));
			this._pickers.Add(new SingleLineDataPicker("set description .*", "set description",
				new DataPicker.DataPickHandler(this.PHDescription)));
			this._pickers.Add(new SingleLineDataPicker("set target-check .*", "set target-check",
				new DataPicker.DataPickHandler(this.PHTargetCheck)));
			this._pickers.Add(new SingleLineDataPicker("set target-ping-check .*", "set target-ping-check",
				new DataPicker.DataPickHandler(this.PHTargetPingCheck)));
			this._pickers.Add(new SingleLineDataPicker("set connect-log", "set connect-log",
				new DataPicker.DataPickHandler(this.PHConnectLog)));
			this._pickers.Add(new SingleLineDataPicker("set network-info-time .*", "set network-info-time",
				new DataPicker.DataPickHandler(this.PHNetworkInfoTime)));

			// システムレベルの設定情報を扱うデータビッカーを初期化します。
			this._systemPickers = new ArrayList();
			this._systemPickers.Add(new SingleLineDataPicker("set user-target-type .*", "set user-target-type",
				new DataPicker.DataPickHandler(this.PHUserTargetType)));

			// バージョン情報を扱うデータビッカーを初期化します。
			this._versionPickers = new ArrayList();
			// The pattern accepts an upper- or lower-case initial on Software and version, with a
			// fixed run of spaces before the colon.
			this._versionPickers.Add(new SingleLineDataPicker("[sS]oftware [vV]ersion    : .*", "Software version    :", 
				new DataPicker.DataPickHandler(this.PHSoftwareVersion)));
		} // DataPickerInitialize()
#endregion

#region -- データビッカーの設定情報を扱うハンドラ --
		/// <summary>
		/// ポート番号情報のデータビッカーハンドラです。
		/// </summary>
		/// <param name="value">取得した情報</param>
		private void PHPort(string value)
		{
			try
			{
				// Drops the first three characters and parses the rest as the port number; a value
				// such as com2 gives 2 and selects Ports[1]. A value shorter than three
				// characters, a non-numeric remainder or a number outside 1 to Ports.Length
				// throws. The catch then clears _targetPortInfo, so following lines are ignored
				// until the next valid set port line.
				_currentPortNumber = Int32.Parse(value.Substring(3));
				_targetPortInfo = _data.Ports[_currentPortNumber - 1];
			} // try
			catch (Exception)
			{
				_targetPortInfo = null;
			} // catch (Exception)
		} // PHPort(string)

		/// <summary>
		/// ターゲットタイプ情報のデータビッカーハンドラです。
		/// </summary>
		/// <param name="value">取得した情報</param>
		private void PHTargetType(string value)
		{
			// Lines seen before any valid set port line are dropped here, as in every port handler
			// below.
			if (_targetPortInfo == null) return;

			// Splits on single spaces. "cisco" gives one term and sets only the type, leaving
			// TargetTypeArgument as it was. "custom abc" gives two terms and sets both. Three or
			// more terms change nothing.
			string[] terms = value.Split(new char[]{' '});
			if (terms.Length == 1) _targetPortInfo.TargetType = terms[0];
			else if (terms.Length == 2)
			{
				_targetPortInfo.TargetType = terms[0];
				_targetPortInfo.TargetTypeArgument = terms[1];
			} // else if (terms.Length == 2)
		} // PHTargetType(string)

		/// <summary>
		/// ターゲットログイン名情報のデータビッカーハンドラです。
		/// </summary>
		/// <param name="value">取得した情報</param>
		private void PHTargetLoginName(string value)
		{
			if (_targetPortInfo != null) _targetPortInfo.TargetLoginName = value;
		} // PHTargetLoginName(string)

		/// <summary>
		/// ターゲットログインパスワード情報のデータビッカーハンドラです。
		/// </summary>
		/// <param name="value">取得した情報</param>
		private void PHNoTargetLoginPassword(string value)
		{
			// The value is not used; the line's presence alone marks the password as blank.
			if (_targetPortInfo != null) _targetPortInfo.IsBlankLoginPassword = true;
		} // PHNoTargetLoginPassword(string)

		/// <summary>
		/// ターゲットイネーブルパスワード情報のデータビッカーハンドラです。
		/// </summary>
		/// <param name="value">取得した情報</param>
		private void PHNoTargetEnablePassword(string value)
		{
			if (_targetPortInfo != null) _targetPortInfo.IsBlankEnablePassword = true;
		} // PHNoTargetEnablePassword(string)

		/// <summary>
		/// ターゲット説明情報のデータビッカーハンドラです。
		/// </summary>
		/// <param name="value">取得した情報</param>
		private void PHDescription(string value)
		{
			if (_targetPortInfo != null) _targetPortInfo.Description = value;
		} // PHDescription(string)

		/// <summary>
		/// ターゲットチェック情報のデータビッカーハンドラです。
		/// </summary>
		/// <param name="value">取得した情報</param>
		private void PHTargetCheck(string value)
		{
			if (_targetPortInfo != null)
			{
				// The flag is set before the terms are checked, so a line with three or more terms
				// still turns the check on without changing the interval. "dsr 30" sets
				// IsDSRCheckEnabled and interval 30, and "60" sets interval 60. In the two-term
				// form, a first term other than dsr still takes the interval from the second term.
				_targetPortInfo.IsTargetCheckEnabled = true;
			        string[] terms = value.Split(new char[]{' '});
				if (terms.Length == 1) _targetPortInfo.TargetCheckInterval = Int32.Parse(terms[0]);
				else if (terms.Length == 2)
				{
					if (terms[0] == "dsr") _targetPortInfo.IsDSRCheckEnabled = true;
					_targetPortInfo.TargetCheckInterval = Int32.Parse(terms[1]);
				} // else if (terms.Length == 2)
			} // if (targetPortInfo != null)
		} // PHTargetCheck(string)

		/// <summary>
		/// ターゲットPINGチェック情報のデータビッカーハンドラです。
		/// </summary>
		/// <param name="value">取得した情報</param>
		private void PHTargetPingCheck(string value)
		{
			if (_targetPortInfo != null)
			{
				// The flag is set for any ping-check line, but target, interval, count and success
				// count are stored only when there are exactly four terms. For example, "host1 5 3
				// 2" gives target host1, interval 5, count 3 and success count 2.
				_targetPortInfo.IsPingCheckEnabled = true;
			        string[] terms = value.Split(new char[]{' '});
				if (terms.Length == 4)
				{
					_targetPortInfo.PingTarget = terms[0];
					_targetPortInfo.PingInterval = Int32.Parse(terms[1]);
					_targetPortInfo.PingCount = Int32.Parse(terms[2]);
					_targetPortInfo.PingSuccessCount = Int32.Parse(terms[3]);
				} // if (terms.Length == 4).
			} // if (targetPortInfo != null)
		} // PHTargetPingCheck(string)

		/// <summary>
		/// 接続ログ情報のデータビッカーハンドラです。
		/// </summary>
		/// <param name="value">取得した情報</param>
		private void PHConnectLog(string value)
		{
			if (_targetPortInfo != null)  _targetPortInfo.IsConnectLogEnabled = true;
		} // PHConnectLog(string)

		/// <summary>
		/// ネットワーク情報取得時刻情報のデータビッカーハンドラです。
		/// </summary>
		/// <param name="value">取得した情報</param>
		private void PHNetworkInfoTime(string value)
		{
			if (_targetPortInfo != null)
			{
				_targetPortInfo.IsNetworkInfoEnabled = true;
			        string[] terms = value.Split(new char[]{' '});
				// Only a two-term value such as "3 15" stores hours and minutes; any other form
				// leaves them as they were but still enables the setting.
				if (terms.Length == 2)
				{
					_targetPortInfo.NetworkInfoHours = terms[0];
					_targetPortInfo.NetworkInfoMinutes = terms[1];
				} // if (terms.Length == 2)
			} // if (targetPortInfo != null)
		} // PHNetworkInfoTime(string)
#endregion

#region -- データビッカーのシステムレベルの設定情報を扱うハンドラ --
		/// <summary>
		/// ソフトウエアバージョン情報のデータビッカーハンドラです。
		/// </summary>
		/// <param name="value">取得した情報</param>
		private void PHSoftwareVersion(string value)
		{
			// Keeps at most five characters and pads a short value with ".0" so that the
			// three-character prefix taken next exists. For example, "3.6.2" stays "3.6.2" and
			// "3.5" becomes "3.5.0".
			if (value.Length >= 5) _data.SoftwareVersion = value.Substring(0, 5);
			else _data.SoftwareVersion = value + ".0";

			// The first three characters are compared as strings, not numbers. "3.6" is at least
			// "3.5" and at least "3.6", so it gets the full list including rpc. "3.5" gets the
			// full list without rpc, and anything ordered before "3.5" gets only cisco and custom.
			string verNo = _data.SoftwareVersion.Substring(0, 3);
			if (verNo.CompareTo("3.5") >= 0)
			{
				_data.TargetTypes.Add("cisco");
				_data.TargetTypes.Add("custom");
				_data.TargetTypes.Add("extreme");
				_data.TargetTypes.Add("fitelnet");
				_data.TargetTypes.Add("foundry");
				_data.TargetTypes.Add("ip8800");
				_data.TargetTypes.Add("juniper");
				_data.TargetTypes.Add("netscreen");
				if (verNo.CompareTo("3.6") >= 0) _data.TargetTypes.Add("rpc");
				_data.TargetTypes.Add("rpm");
				_data.TargetTypes.Add("solaris");
				_data.TargetTypes.Add("windows");
				_data.TargetTypes.Add("yamaha-rt");
			} // if (verNo.CompareTo("3.5") >= 0)
			else
			{
				_data.TargetTypes.Add("cisco");
				_data.TargetTypes.Add("custom");
			} // else
		} // PHSoftwareVersion(string)

		/// <summary>
		/// ユーザターゲットタイプ情報のデータビッカーハンドラです。
		/// </summary>
		/// <param name="value">取得した情報</param>
		private void PHUserTargetType(string value)
		{
			// Appended as read, with no duplicate check; the names end up after the built-in ones
			// only if the version output was handled first.
			_data.TargetTypes.Add(value);
		} // PHUserTargetType(string)
#endregion

#region -- スクリプト構築 --
		/// <summary>
		/// RMCターゲット構成を取得するためのスクリプトを返します。
		/// </summary>
		/// <returns>スクリプト</returns>
		private Tallelio.Alex.Scripting.AlexScript GetScript()
		{
			// The setup commands come first, then the three show commands whose output
			// OnFinishedAll parses. show version precedes show running-config system, so if
			// results are handled in script order, the built-in types are listed before user
			// types.
			Tallelio.Alex.Scripting.AlexScript script = new Tallelio.Alex.Scripting.AlexScript();
			script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
			script.AddCommand(CommanderUtil.CreateSetNoPromptCommand());
			script.AddCommand(CommanderUtil.CreateDisableCommand());
			script.AddCommand(CommanderUtil.CreateEnablePassCommand());
			script.AddCommand(CommanderUtil.CreateCommand("show version"));
			script.AddCommand(CommanderUtil.CreateCommand("show running-config system"));
			script.AddCommand(CommanderUtil.CreateCommand("show running-config serial"));
			return script;
		} // GetScript()
#endregion
	} // TargetConfigGetTask
}
