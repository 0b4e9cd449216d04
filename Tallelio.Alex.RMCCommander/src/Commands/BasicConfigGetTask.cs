/*
 * Reads an RMC's basic settings into a shared BasicConfigData by running a fixed command script.
 * The constructor sets the script and argument resolver, then registers line pickers; the pickers
 * must exist before OnFinishedAll runs. When all commands finish, each result is routed by its
 * exact command text. Every output line not starting with ";" is offered to that command's
 * pickers, whose handlers write the parsed values into _data.
 */
using System;
using System.Collections;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander.Commands
{
	internal class BasicConfigGetTask:SyncScriptTaskWindow
	{
		private BasicConfigData _data;
		private ArrayList _pickers = null;
		private ArrayList _ipPickers = null;

		public BasicConfigGetTask(BasicConfigData data,RMC rmc):base(rmc) {
			_data = data;
			Message = CommanderEnv.Strings.GetString("Message.Common.ObtainingRMCInformation");
			Script = GetScript();
			SimpleArgumentResolver resolver = new SimpleArgumentResolver();
			// The "enable-pass" argument name is mapped to the connection's enable password.
			resolver.Add("enable-pass",ConnectionParam.EnablePassword);
			Resolver = resolver;
			DataPickerInitialize();
		}

		protected override void OnAborted() {
		}

		protected override void OnError(IEnumerable results) {
		}

		protected override void OnFinishedAll(IEnumerable results) {
			base.OnFinishedAll (results);
			foreach(ScriptCommandResult r in results) {
				// The match is on exact raw text, so these strings must stay identical to the ones
				// in GetScript or the output is silently ignored.
				if(r.RawInput.Equals("show running-config system")) {
					ShowRunningConfigSystemHandling(r.Output);
				}
				else if(r.RawInput.Equals("show running-config ip")) {
					ShowRunningConfigIpHandling(r.Output);
				}
			}
		}

		private void ShowRunningConfigSystemHandling(CommandOutput cmdOutput){
			DefaultCommandOutput lineOutput = (DefaultCommandOutput)cmdOutput;
			string line = null;
			for(int i=0;i<lineOutput.Result.Length;i++) {
				line = lineOutput.Result[i];
				// Lines beginning with ";" are skipped without reaching any picker.
				if(line.StartsWith(";")) continue;
				// Each line goes to every picker, so if several lines match one picker, the last
				// value written wins.
				foreach(DataPicker picker in _pickers){
					picker.Execute(line);
				}
			}
		}

		private void ShowRunningConfigIpHandling(CommandOutput cmdOutput){
			DefaultCommandOutput lineOutput = (DefaultCommandOutput)cmdOutput;
			string line = null;
			for(int i=0;i<lineOutput.Result.Length;i++) {
				line = lineOutput.Result[i];
				if(line.StartsWith(";")) continue;
				foreach(DataPicker picker in _ipPickers){
					picker.Execute(line);
				}
			}
		}

		private void DataPickerInitialize(){
			_pickers = new ArrayList();
			// Each picker takes a match pattern, a prefix and a handler that stores the picked
			// value into _data.
			_pickers.Add(new SingleLineDataPicker("set banner .*","set banner" ,new DataPicker.DataPickHandler(PHBanner)));
			_pickers.Add(new SingleLineDataPicker("set lang .*","set lang" ,new DataPicker.DataPickHandler(PHLang)));
			_pickers.Add(new SingleLineDataPicker("set escape-character .*","set escape-character" ,new DataPicker.DataPickHandler(PHEscapeCharacter)));
			_pickers.Add(new SingleLineDataPicker("set exec-timeout .*","set exec-timeout" ,new DataPicker.DataPickHandler(PHExecTimeout)));
			_ipPickers = new ArrayList();
			_ipPickers.Add(new SingleLineDataPicker("set hostname .*","set hostname" ,new DataPicker.DataPickHandler(PHHostName)));
		}

		private void PHHostName(string value){
			_data.HostName = value;
		}
		private void PHBanner(string value){
			_data.Banner = value;
		}
		private void PHLang(string value){
			_data.Language = value;
		}
		private void PHEscapeCharacter(string value){
			// A value such as "a-b" gives EscapeCharacter1 "a" and EscapeCharacter2 "b". A value
			// without '-' makes ary[1] throw.
			string[] ary = value.Split('-');
			_data.EscapeCharacter1 = ary[0];
			_data.EscapeCharacter2 = ary[1];
		}
		private void PHExecTimeout(string value){
			// A non-numeric value makes Int32.Parse throw FormatException.
			_data.ExecTimeout = Int32.Parse(value);
		}

		private AlexScript GetScript() {
			AlexScript script = new AlexScript();
			// The terminal and prompt settings come first, then disable and enable with the
			// password. The two show commands run last, and their text must match the checks in
			// OnFinishedAll.
			script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
			script.AddCommand(CommanderUtil.CreateSetNoPromptCommand());
			script.AddCommand(CommanderUtil.CreateDisableCommand());
			script.AddCommand(CommanderUtil.CreateEnablePassCommand());
			script.AddCommand(CommanderUtil.CreateCommand("show running-config system"));
			script.AddCommand(CommanderUtil.CreateCommand("show running-config ip"));
			return script;
		}
	}
}
