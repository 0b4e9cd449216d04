/*
 * Reads an RMC's serial settings into a SerialConfigData by running a script that ends in "show
 * running-config serial" and then scanning that command's output line by line. Each non-comment
 * line is offered to every registered picker. A port line selects which PortInfo the later setting
 * lines update, so the output's line order decides where each value lands. That selection is
 * carried between lines in _targetPortInfo, which stays null until a valid port line is seen.
 */
using System;
using System.Collections;
using Tallelio.Alex.Scripting;
using Tallelio.Alex.Objects;

namespace Tallelio.Alex.RMCCommander.Commands
{
	internal class SerialConfigGetTask:SyncScriptTaskWindow
	{
		private SerialConfigData _data = null;
		private SerialConfigData.PortInfo _targetPortInfo = null;
		private ArrayList _pickers = null;
		private int _currentPortNumber = 0;

		public SerialConfigGetTask(SerialConfigData data, RMC rmc):base(rmc){
			_data = data;
			Message = CommanderEnv.Strings.GetString("Message.Common.ObtainingRMCInformation");

			Script = GetScript();
			SimpleArgumentResolver ar = new SimpleArgumentResolver();
			// The script's enable-pass argument is filled from the connection's enable password.
			ar.Add("enable-pass",ConnectionParam.EnablePassword);
			Resolver = ar;

			DataPickerInitialize();
		}

		protected override void OnFinishedAll(IEnumerable results){
			base.OnFinishedAll (results);

			// Only the output of the show command is parsed; the results of the setup commands are
			// ignored.
			foreach(ScriptCommandResult r in results){
				if(r.RawInput.StartsWith("show running-config serial")){
					ShowRunningConfigSerialHandling(r.Output);
				}
			}
		}

		private void ShowRunningConfigSerialHandling(CommandOutput cmdOutput){
			DefaultCommandOutput d = (DefaultCommandOutput)cmdOutput;
			string line = null;

			for(int i=0; i<d.Result.Length; i++)
			{
				line = d.Result[i];
				// Lines beginning with a semicolon are skipped and never reach the pickers.
				if(!line.StartsWith(";"))
				{
					foreach(DataPicker p in _pickers)
						p.Execute(line);
				}
			}
		}

		private void DataPickerInitialize(){
			_pickers = new ArrayList();

			_pickers.Add(new SingleLineDataPicker(
				"set port .*",
				"set port",
				new DataPicker.DataPickHandler(PHPort)));

			_pickers.Add(new SingleLineDataPicker(
				"set description .*",
				"set description",
				new DataPicker.DataPickHandler(PHDescription)));

			_pickers.Add(new SingleLineDataPicker(
				"set speed .*",
				"set speed",
				new DataPicker.DataPickHandler(PHSpeed)));

			_pickers.Add(new SingleLineDataPicker(
				"set csize .*",
				"set csize",
				new DataPicker.DataPickHandler(PHCSize)));

			_pickers.Add(new SingleLineDataPicker(
				"set parity .*",
				"set parity",
				new DataPicker.DataPickHandler(PHParity)));

			_pickers.Add(new SingleLineDataPicker(
				"set flowcontrol .*",
				"set flowcontrol",
				new DataPicker.DataPickHandler(PHFlowControl)));

			_pickers.Add(new SingleLineDataPicker(
				"set stopbits .*",
				"set stopbits",
				new DataPicker.DataPickHandler(PHStopBits)));

			_pickers.Add(new SingleLineDataPicker(
				"set modem .*",
				"set modem",
				new DataPicker.DataPickHandler(PHModem)));

			// This pattern has no trailing ".*", unlike the other pickers.
			_pickers.Add(new SingleLineDataPicker(
				"set exec",
				"set exec",
				new DataPicker.DataPickHandler(PHExec)));
		}

		private void PHPort(string value){
			try{
				// For a value like "com2", Substring(3) gives "2", which selects port 2 at index
				// 1. A value that fails to parse, or that names a port outside the array, throws.
				// The catch then clears the target, so later setting lines are dropped until the
				// next valid port line.
				_currentPortNumber = int.Parse(value.Substring(3));
				_targetPortInfo = _data.Ports[_currentPortNumber-1];
			}catch(Exception){
				_targetPortInfo = null;
			}
		}

		private void PHDescription(string value){
			if(_targetPortInfo!=null){
				_targetPortInfo.Description = value;
			}
		}

		private void PHSpeed(string value){
			if(_targetPortInfo!=null){
				_targetPortInfo.Speed = int.Parse(value);
			}
		}

		private void PHCSize(string value){
			if(_targetPortInfo!=null){
				_targetPortInfo.CSize = int.Parse(value);
			}
		}

		private void PHParity(string value){
			if(_targetPortInfo!=null){
				_targetPortInfo.Parity = ComPortUtil.StringToParity(value);
			}
		}

		private void PHFlowControl(string value){
			if(_targetPortInfo!=null){
				_targetPortInfo.FlowControl = ComPortUtil.StringToFlowControl(value);
			}
		}

		private void PHStopBits(string value){
			if(_targetPortInfo!=null){
				_targetPortInfo.StopBit = int.Parse(value);
			}
		}

		private void PHModem(string value){
			// Modem use is recorded only for port 2 on an MP200. On other ports or models the line
			// is ignored and UseType keeps its previous value.
			if( _targetPortInfo!=null && 
				_targetPortInfo.PortNumber == 2 &&
				TargetRMC.Model==RMCModel.MP200)
			{
				_targetPortInfo.UseType = UseType.Modem;
			}
		}

		private void PHExec(string value){
			if( _targetPortInfo!=null && 
				_targetPortInfo.PortNumber == 2 &&
				TargetRMC.Model==RMCModel.MP200)
			{
				_targetPortInfo.UseType = UseType.SerialConsole;
			}
		}

		/// <summary>
		/// The four preparation commands come first, then the show command whose output
		/// OnFinishedAll parses.
		/// </summary>
		private AlexScript GetScript(){
			AlexScript script = new AlexScript();

			script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
			script.AddCommand(CommanderUtil.CreateSetNoPromptCommand());
			script.AddCommand(CommanderUtil.CreateDisableCommand());

			script.AddCommand(CommanderUtil.CreateEnablePassCommand());

			script.AddCommand(CommanderUtil.CreateCommand("show running-config serial"));

			return script;
		}
	}
}
