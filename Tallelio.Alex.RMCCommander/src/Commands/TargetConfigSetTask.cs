/*
 * Builds and runs a script that writes only changed target settings back to an RMC. The
 * constructor takes the edited data and the data as loaded. GetScript walks both port arrays in
 * step, compares each group of settings, and emits set or set no commands for the groups that
 * differ. Each port's commands are wrapped between a set port command and an end command, and
 * unchanged ports add nothing after the shared setup commands.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander.Commands
{
	//
	// RMCターゲット構成情報更新タスク
	//
	/// <summary>
	/// RMCターゲット構成情報更新タスクのクラスです。
	/// </summary>
	internal class TargetConfigSetTask : SyncScriptTaskWindow
	{
#region -- フィールド --
		/// <summary>
		/// RMCターゲット構成情報領域
		/// </summary>
		private TargetConfigData _data = null;

		/// <summary>
		/// ロードしたRMCターゲット構成情報領域
		/// </summary>
		private TargetConfigData _loadedData = null;
#endregion

#region -- コンストラクタ --
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">RMCターゲット構成情報</param>
		/// <param name="loadedData">ロードしたRM情報</param>
		/// <param name="rmc">対象のRMC</param>
		public TargetConfigSetTask(TargetConfigData data, TargetConfigData loadedData, RMC rmc) : base(rmc)
		{
			_data = data;
			// Both objects must have the same port layout: GetScript indexes _loadedData.Ports
			// with indexes taken from _data.Ports, so a shorter loaded array throws.
			_loadedData = loadedData;

			this.Message = CommanderEnv.Strings.GetString("Message.Common.UpdatingRMCSetting");
			this.Script = this.GetScript();

			SimpleArgumentResolver resolver = new SimpleArgumentResolver();
			// The enable password is resolved for the enable-pass argument in the same way as in
			// the get task.
			resolver.Add("enable-pass", base.ConnectionParam.EnablePassword);
			this.Resolver = resolver;
		} // TargetConfigSetTask(TargetConfigData, TargetConfigData, RMC)
#endregion

#region -- スクリプト構築 --
		/// <summary>
		/// RMCターゲット構成を更新するためのスクリプトを返します。
		/// </summary>
		/// <returns>スクリプト</returns>
		private Tallelio.Alex.Scripting.AlexScript GetScript()
		{
			Tallelio.Alex.Scripting.AlexScript script = new Tallelio.Alex.Scripting.AlexScript();
			script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
			script.AddCommand(CommanderUtil.CreateSetNoPromptCommand());
			script.AddCommand(CommanderUtil.CreateDisableCommand());
			script.AddCommand(CommanderUtil.CreateEnablePassCommand());

			// One list is reused for every port and cleared at the start of each pass. It only
			// collects a port's commands so that the set port wrapper is added when at least one
			// command exists.
			ArrayList commands = new ArrayList();
			for (int i = 0; i < _data.Ports.Length; i++)
			{
				TargetConfigData.PortInfo info = _data.Ports[i];
				TargetConfigData.PortInfo loadedInfo = _loadedData.Ports[i];
				commands.Clear();

				// ####################################
				// 説明情報を確認、格納
				// ####################################
				if (info.Description != loadedInfo.Description)
				{
					// The != comparisons are string value comparisons, so a field left as loaded
					// is skipped. A null or whitespace-only description becomes set no
					// description; otherwise the trimmed text is sent, so "  rack A " sends set
					// description rack A.
					if ((info.Description != null) && (info.Description.Trim().Length > 0))
					{
						commands.Add(CommanderUtil.CreateCommand("set description {0}", info.Description.Trim()));
					} // if ((info.Description != null) && (info.Description.Trim().Length > 0))
					else
					{
						commands.Add(CommanderUtil.CreateCommand("set no description"));
					} // else
				} // if (info.Description != loadedInfo.Description)

				// ####################################
				// ターゲットタイプ情報を確認、格納
				// ####################################
				if ((info.TargetType != loadedInfo.TargetType) ||
					(info.TargetTypeArgument != loadedInfo.TargetTypeArgument))
				{
					// A non-null argument selects the two-value form, matching how the get task
					// splits a target-type line into type and argument.
					if (info.TargetTypeArgument != null)
					{
						commands.Add(CommanderUtil.CreateCommand("set target-type {0} {1}", 
							info.TargetType, info.TargetTypeArgument));
					} // if (info.TargetTypeArgument != null)
					else
					{
						commands.Add(CommanderUtil.CreateCommand("set target-type {0}", 
							info.TargetType));
					} // else
				} // if ((info.TargetType != loadedInfo.TargetType) || ...

				// ####################################
				// ターゲットログイン名情報を確認、格納
				// ####################################
				if (info.TargetLoginName != loadedInfo.TargetLoginName)
				{
					// A null or blank login name removes the setting. A non-blank name is sent as
					// stored, without the trimming applied to the description.
					if ((info.TargetLoginName == null) || (info.TargetLoginName.Trim().Length == 0))
						commands.Add(CommanderUtil.CreateCommand("set no target-login-name"));
					else commands.Add(CommanderUtil.CreateCommand("set target-login-name {0}", info.TargetLoginName));
				} // if (info.TargetLoginName != loadedInfo.TargetLoginName)

				// ####################################
				// ターゲットログインパスワード情報を確認、格納
				// ####################################
				if ((info.IsBlankLoginPassword != loadedInfo.IsBlankLoginPassword) ||
					(info.TargetLoginPassword != loadedInfo.TargetLoginPassword))
				{
					// The blank flag takes precedence over the password text. When the flag is
					// false and the password is null, this group is entered but adds no command.
					if (info.IsBlankLoginPassword)
						commands.Add(CommanderUtil.CreateCommand("set no target-login-password"));
					else if (info.TargetLoginPassword != null)
						commands.Add(CommanderUtil.CreateCommand("set target-login-password {0}", 
							info.TargetLoginPassword));
				} // if ((info.IsBlankLoginPassword != loadedInfo.IsBlankLoginPassword) || ...

				// ####################################
				// ターゲットイネーブルパスワード情報を確認、格納
				// ####################################
				if ((info.IsBlankEnablePassword != loadedInfo.IsBlankEnablePassword) ||
					(info.TargetEnablePassword != loadedInfo.TargetEnablePassword))
				{
					if (info.IsBlankEnablePassword)
						commands.Add(CommanderUtil.CreateCommand("set no target-enable-password"));
					else if (info.TargetEnablePassword != null)
						commands.Add(CommanderUtil.CreateCommand("set target-enable-password {0}", 
							info.TargetEnablePassword));
				} // if ((info.IsBlankEnablePassword != loadedInfo.IsBlankEnablePassword) || ...

				// ####################################
				// ターゲットチェック情報を確認、格納
				// ####################################
				if ((info.IsTargetCheckEnabled != loadedInfo.IsTargetCheckEnabled) ||
					(info.TargetCheckInterval != loadedInfo.TargetCheckInterval) ||
					(info.IsDSRCheckEnabled != loadedInfo.IsDSRCheckEnabled))
				{
					// When the check is enabled, DSR selects the dsr form: interval 30 with DSR
					// gives set target-check dsr 30, and without DSR gives set target-check 30.
					// When disabled, set no target-check is sent whatever the interval holds.
					if (info.IsTargetCheckEnabled)
					{
						if (info.IsDSRCheckEnabled)
						{
							commands.Add(CommanderUtil.CreateCommand(
								"set target-check dsr {0}", info.TargetCheckInterval));
						} // if (info.IsDSRCheckEnabled)
						else
						{
							commands.Add(CommanderUtil.CreateCommand(
								"set target-check {0}", info.TargetCheckInterval));
						} // else
					} // if (info.IsTargetCheckEnabled)
					else
					{
						commands.Add(CommanderUtil.CreateCommand("set no target-check"));
					} // else
				} // if ((info.IsTargetCheckEnabled != loadedInfo.IsTargetCheckEnabled) || ...

				// ####################################
				// ターゲットPINGチェック情報を確認、格納
				// ####################################
				if ((info.IsPingCheckEnabled != loadedInfo.IsPingCheckEnabled) ||
					(info.PingTarget != loadedInfo.PingTarget) ||
					(info.PingInterval != loadedInfo.PingInterval) ||
					(info.PingCount != loadedInfo.PingCount) ||
					(info.PingSuccessCount != loadedInfo.PingSuccessCount))
				{
					if (info.IsPingCheckEnabled)
					{
						// The four values go out in the order the get task reads them back:
						// target, interval, count, success count.
						commands.Add(CommanderUtil.CreateCommand(
							"set target-ping-check {0} {1} {2} {3}", 
							info.PingTarget, info.PingInterval, info.PingCount, info.PingSuccessCount));
					} // if (info.IsPingCheckEnabled)
					else
					{
						commands.Add(CommanderUtil.CreateCommand("set no target-ping-check"));
					} // else
				} // if ((info.IsPingCheckEnabled != loadedInfo.IsPingCheckEnabled) || ...

				// ####################################
				// 接続ログ情報を確認、格納
				// ####################################
				if (info.IsConnectLogEnabled != loadedInfo.IsConnectLogEnabled)
				{
					if (info.IsConnectLogEnabled) commands.Add(CommanderUtil.CreateCommand("set connect-log"));
					else commands.Add(CommanderUtil.CreateCommand("set no connect-log"));
				} // if (info.IsConnectLogEnabled != loadedInfo.IsConnectLogEnabled)

				// ####################################
				// ネットワーク情報取得時刻情報を確認、格納
				// ####################################
				if ((info.IsNetworkInfoEnabled != loadedInfo.IsNetworkInfoEnabled) ||
					(info.NetworkInfoHours != loadedInfo.NetworkInfoHours) ||
					(info.NetworkInfoMinutes != loadedInfo.NetworkInfoMinutes))
				{
					// Hours and minutes are written as the stored strings, with no numeric check.
					if (info.IsNetworkInfoEnabled)
					{
						commands.Add(CommanderUtil.CreateCommand("set network-info-time {0} {1}", 
							info.NetworkInfoHours, info.NetworkInfoMinutes));
					} // if (info.IsNetworkInfoEnabled)
					else
					{
						commands.Add(CommanderUtil.CreateCommand("set no network-info-time"));
					} // else
				} // if ((info.IsNetworkInfoEnabled != loadedInfo.IsNetworkInfoEnabled) || ...

				// ####################################
				// ステートメント群をスクリプトへ格納
				// ####################################
				if (commands.Count > 0)
				{
					// Port N is addressed as comN, so port 3 becomes com3, and the end command
					// closes that port's block before the next port's commands.
					script.AddCommand(CommanderUtil.CreateSetPortCommand(
						String.Format("com{0}", info.PortNumber)));
					foreach (ScriptCommand command in commands) script.AddCommand(command);
					script.AddCommand(CommanderUtil.CreateEndCommand());
				} // if (commands.Count > 0)
			} // for (int i = 0; i < _data.Ports.Length; i++)
			// If no port has any difference, the script holds only the four setup commands.
			return script;
		} // GetScript()
#endregion
	} // TargetConfigSetTask
}
