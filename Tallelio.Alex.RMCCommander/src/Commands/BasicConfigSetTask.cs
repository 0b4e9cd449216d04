/*
 * Builds a device script that applies only the basic settings the user changed. It compares the
 * edited settings object with the one loaded from the device and adds one set command for each
 * field that differs. The constructor builds the script right away and sets up a resolver for the
 * enable password. Because of that, the comparison uses both objects as they are when the task is
 * constructed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander.Commands
{
	internal class BasicConfigSetTask : SyncScriptTaskWindow
	{
		BasicConfigData _data;
		BasicConfigData _loadedData;

		public BasicConfigSetTask(BasicConfigData data, BasicConfigData loadedData, RMC rmc)
			: base(rmc)
		{
			_data = data;
			_loadedData = loadedData;

			this.Message = CommanderEnv.Strings.GetString("Message.Common.UpdatingRMCSetting");

			this.Script = GetScript();

			// Maps the name "enable-pass" to the connection's enable password so the running
			// script can resolve it.
			SimpleArgumentResolver r = new SimpleArgumentResolver();
			r.Add("enable-pass", ConnectionParam.EnablePassword);
			this.Resolver = r;
		}

		protected override void OnAborted()
		{
		}

		protected override void OnError(IEnumerable results)
		{
		}

		protected override void OnFinishedAll(IEnumerable results)
		{
		}

		/// <summary>
		/// The four session commands are added every time, so the script is never empty. Change
		/// commands follow in a fixed order: host name, banner, language, escape characters, then
		/// exec timeout.
		/// </summary>
		private AlexScript GetScript()
		{
			AlexScript s = new AlexScript();
			s.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
			s.AddCommand(CommanderUtil.CreateSetNoPromptCommand());
			s.AddCommand(CommanderUtil.CreateDisableCommand());
			s.AddCommand(CommanderUtil.CreateEnablePassCommand());

			if (_data.HostName != _loadedData.HostName)
				s.AddCommand(CommanderUtil.CreateSetHostNameCommand(_data.HostName));

			if (_data.Banner != _loadedData.Banner)
			{
				// A null banner clears the setting with "set no banner" rather than sending an
				// empty value.
				if (_data.Banner == null)
					s.AddCommand(CommanderUtil.CreateCommand("set no banner"));
				else
					s.AddCommand(CommanderUtil.CreateCommand("set banner {0}", _data.Banner));
			}

			if (_data.Language != _loadedData.Language)
				s.AddCommand(CommanderUtil.CreateCommand("set lang {0}", _data.Language));

			// A change to either character sends both in one command; for example, "A" and "B"
			// give "set escape-character A-B".
			if (_data.EscapeCharacter1 != _loadedData.EscapeCharacter1 || _data.EscapeCharacter2 != _loadedData.EscapeCharacter2)
				s.AddCommand(CommanderUtil.CreateCommand("set escape-character {0}-{1}", _data.EscapeCharacter1, _data.EscapeCharacter2));

			if (_data.ExecTimeout != _loadedData.ExecTimeout)
			{
				// Zero means no timeout: 0 sends "set no exec-timeout", while 30 sends "set
				// exec-timeout 30".
				if (_data.ExecTimeout == 0)
					s.AddCommand(CommanderUtil.CreateCommand("set no exec-timeout"));
				else
					s.AddCommand(CommanderUtil.CreateCommand("set exec-timeout {0}", _data.ExecTimeout.ToString()));
			}
			return s;
		}
	}

	internal class BasicConfigData : ICloneable
	{
		string _hostName;
		string _banner;
		string _language;
		string _escape1;
		string _escape2;
		int _execTimeout;

		public string HostName { get { return _hostName; } set { _hostName = value; } }
		public string Banner { get { return _banner; } set { _banner = value; } }
		public string Language { get { return _language; } set { _language = value; } }
		public string EscapeCharacter1 { get { return _escape1; } set { _escape1 = value; } }
		public string EscapeCharacter2 { get { return _escape2; } set { _escape2 = value; } }
		public int ExecTimeout { get { return _execTimeout; } set { _execTimeout = value; } }

		#region ICloneable メンバ

		/// <summary>
		/// Returns a new object with the same values, so setting properties on the copy leaves this
		/// instance unchanged.
		/// </summary>
		public object Clone()
		{
			BasicConfigData d = new BasicConfigData();
			d.HostName = HostName == null ? null : string.Copy(HostName);
			d.Banner = Banner == null ? null : string.Copy(Banner);
			d.Language = Language == null ? null : string.Copy(Language);
			d.EscapeCharacter1 = EscapeCharacter1 == null ? null : string.Copy(EscapeCharacter1);
			d.EscapeCharacter2 = EscapeCharacter2 == null ? null : string.Copy(EscapeCharacter2);
			d.ExecTimeout = ExecTimeout;
			return d;
		}

		#endregion
	}
}
