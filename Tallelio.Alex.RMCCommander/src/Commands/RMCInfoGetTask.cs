using System;
using System.Collections;

using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander.Commands{
	/// <summary>
	/// RMCInfoData の概要の説明です。
	/// </summary>
	internal class RMCInfoData
	{
		private string _hostname;
		private string _softwareVersion;
		private string _hardwareVersion;
		private SerialConfigData _scData;

		/// <summary>
		/// portCount fixes how many PortInfo entries exist; port numbers above it are not stored.
		/// </summary>
		public RMCInfoData(int portCount)
		{
			_hostname = "";
			_scData = new SerialConfigData(portCount);
		}

		public string Hostname
		{
			get{return _hostname;}
			// A null hostname is stored as an empty string, so the getter never returns null.
			set{_hostname=(value==null)?"":value;}
		}

		public string SoftwareVersion
		{
			get{return _softwareVersion;}
			set{_softwareVersion=value;}
		}

		public string HardwareVersion
		{
			get{return _hardwareVersion;}
			set{_hardwareVersion=value;}
		}

		public SerialConfigData.PortInfo[] Ports
		{
			get{return _scData.Ports;}
		}
	}

	/// <summary>
	/// RMCInfoGetTask の概要の説明です。
	/// </summary>
	internal class RMCInfoGetTask:SyncScriptTaskWindow{
		RMCInfoData _rmcInfoData						=null;															// RMCInfoData Object
		SerialConfigData.PortInfo _targetPortInfo		=null;															// PORT information object
		int _currentPortNumber							=-1;															// Information port number

		ArrayList _portPickers							=null;															// PORT information recovery - ArrayList
		ArrayList _versionPickers						=null;															// Version information recovery - ArrayList

		public RMCInfoGetTask(RMCInfoData rmcInfoData,RMC rmc):base(rmc){
			// RMCInfoData Rack
			_rmcInfoData = rmcInfoData;

			// Execution message
			Message = GetRunningMessage();

			// Script
			Script = CreateScript();

			// Impulse conversion
			SimpleArgumentResolver resolver = new SimpleArgumentResolver();

			// Enable an impulse to the certification data.
			resolver.Add("enable-pass", ConnectionParam.EnablePassword);
			
			// Conversion
			Resolver = resolver;

			// Data recovery instrument is initialized.
			DataPickerInitialize();
		}

		/// <summary>
		/// Outputs are routed by the command text each result began with, so results from the setup
		/// commands are ignored.
		/// </summary>
		protected override void OnFinishedAll(IEnumerable results){
			// Finish elegantly and pass results etc.
			base.OnFinishedAll(results);

			// Execution result movement
			foreach(ScriptCommandResult result in results){

				// Command result
				if(result.RawInput.StartsWith("show hostname")){
					ShowHostnameHandling(result.Output);
				}else if(result.RawInput.StartsWith("show version")){
					ShowVersionHandling(result.Output);
				}else if(result.RawInput.StartsWith("show running-config serial")){
					ShowRunningConfigSerialHandling(result.Output);
				}
			}
		}

		//--------------------------------------------------
		// Internal method
		//--------------------------------------------------
		private AlexScript CreateScript(){
			AlexScript script = new AlexScript();						// Script object

			//ターミナルモードをノーマルにして--more-- でハングアップしないようにする
			script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
			script.AddCommand(CommanderUtil.CreateSetNoPromptCommand());
			script.AddCommand(CommanderUtil.CreateDisableCommand());
			script.AddCommand(CommanderUtil.CreateEnablePassCommand());
			// Implementation command
			script.AddCommand(CommanderUtil.CreateCommand("show version"));
			script.AddCommand(CommanderUtil.CreateCommand("show hostname"));
			script.AddCommand(CommanderUtil.CreateCommand("show running-config serial"));

			return script;
		}

		/// <summary>
		/// Send it back in the execution message.
		/// </summary>
		/// <returns></returns>
		private string GetRunningMessage(){
			return CommanderEnv.Strings.GetString("Message.Common.ObtainingRMCInformation");
		}
		
		/// <summary>
		/// Data recovery instrument is initialized.
		/// </summary>
		private void DataPickerInitialize(){
			// Initialization of recovery instrument well-known hardware name
			_versionPickers = new ArrayList();
			_versionPickers.Add(new SingleLineDataPicker("[hH]ardware [mM]odel      : .*","Hardware model      :",new DataPicker.DataPickHandler(PHHardwareModel)));

			// Initialization of recovery instrument well-known software name
			_versionPickers.Add(new SingleLineDataPicker("[sS]oftware [vV]ersion    : .*","Software version    :",new DataPicker.DataPickHandler(PHSoftwareVersion)));

			// Initialization of port related picker recovery
			_portPickers = new ArrayList();
			_portPickers.Add(new SingleLineDataPicker("set port .*",       "set port",      new DataPicker.DataPickHandler(PHPort)));
			_portPickers.Add(new SingleLineDataPicker("set description .*","set description",new DataPicker.DataPickHandler(PHDescription)));
			_portPickers.Add(new SingleLineDataPicker("set target-type .*","set target-type",new DataPicker.DataPickHandler(PHTargetType)));
			_portPickers.Add(new SingleLineDataPicker("set speed .*",      "set speed",     new DataPicker.DataPickHandler(PHSpeed)));
			_portPickers.Add(new SingleLineDataPicker("set csize .*",      "set csize",     new DataPicker.DataPickHandler(PHCSize)));
			_portPickers.Add(new SingleLineDataPicker("set parity .*",     "set parity",    new DataPicker.DataPickHandler(PHParity)));
			_portPickers.Add(new SingleLineDataPicker("set flowcontrol .*","set flowcontrol",new DataPicker.DataPickHandler(PHFlowControl)));
			_portPickers.Add(new SingleLineDataPicker("set stopbits .*",   "set stopbits",  new DataPicker.DataPickHandler(PHStopBits)));
			_portPickers.Add(new SingleLineDataPicker("set modem .*",      "set modem",     new DataPicker.DataPickHandler(PHModem)));
			_portPickers.Add(new SingleLineDataPicker("set exec",          "set exec",      new DataPicker.DataPickHandler(PHExec)));
		}

		/// <summary>
		/// Methods that capture the hostname Resource R analyzes.
		/// </summary>
		/// <param name="cmdOutput"></param>
		private void ShowHostnameHandling(CommandOutput cmdOutput){
			DefaultCommandOutput resultCommand = ((DefaultCommandOutput)cmdOutput);	// Command result
			// Only the first output line is treated as the hostname.
			string hostname = resultCommand.Result[0];								// hostname
			// Only the part before the first dot is kept, so "rack1.example" is stored as "rack1".
			int pointPosition = hostname.IndexOf('.');								// The position to exist causing
			// Save as a hostname
			if(pointPosition != -1){
				_rmcInfoData.Hostname = hostname.Substring(0,pointPosition);
			}else{
				_rmcInfoData.Hostname = hostname;
			}
			// Originally, it invalidates the character data not recovered..
			if(_rmcInfoData.Hostname == null                    ||
			   _rmcInfoData.Hostname.Trim().Length == 0         ||
			   _rmcInfoData.Hostname == "myrmc"){
				// This sets the property, whose setter turns null into an empty string, so the
				// stored value is "" here.
				_rmcInfoData.Hostname = null;
			}
		}

		/// <summary>
		/// Methods that capture the version. Analysis method at the bottom line.
		/// </summary>
		/// <param name="cmdOutput"></param>
		private void ShowVersionHandling(CommandOutput cmdOutput){
			DefaultCommandOutput resultCommand = ((DefaultCommandOutput)cmdOutput);	// Command result

			// Every version picker is run on every output line, so if a pattern matches more than
			// once, the last matching line wins.
			for(int i=0;i<resultCommand.Result.Length;i++){
				foreach(DataPicker picker in _versionPickers){
					picker.Execute(resultCommand.Result[i]);
				}
			}
		}

		/// <summary>
		/// Methods that capture the port conrangulation.
		/// </summary>
		/// <param name="cmdOutput"></param>
		private void ShowRunningConfigSerialHandling(CommandOutput cmdOutput){
			DefaultCommandOutput resultCommand = ((DefaultCommandOutput)cmdOutput);	// Command result

			// Line unit
			string line = null;

			// Repeat number of lines
			for(int i=0;i<resultCommand.Result.Length;i++){
				// Go down one line
				line = resultCommand.Result[i];

				// Advance 1 line if under the processing subject to comment.
				if(line.StartsWith(@";")){
					continue;
				}

				// Execute a data recovery instrument.
				foreach(DataPicker picker in _portPickers){
					picker.Execute(line);
				}
			}
		}

		//--------------------------------------------------
		// Several keyword processing methods are as follows
		//--------------------------------------------------
		private void PHHardwareModel(string value){
			// hardware
			_rmcInfoData.HardwareVersion = value;
		}

		private void PHSoftwareVersion(string value){
			// software
			_rmcInfoData.SoftwareVersion = value;
		}

		private void PHPort(string value){
			// port
			try{
				// The port token is read from its fourth character on, so a value such as "ex5"
				// yields port 5, which is then used as a 1-based index into Ports.
				_currentPortNumber = int.Parse(value.Substring(3));
				_targetPortInfo = _rmcInfoData.Ports[_currentPortNumber-1];
			}catch(Exception){
				// A token that does not parse or lies outside Ports clears the current port, so
				// the setting lines that follow are dropped instead of landing on the previous
				// port.
				_targetPortInfo = null;
			}
		}

		private void PHDescription(string value){
			// description
			if(_targetPortInfo != null){
				_targetPortInfo.Description = value;
			}
		}

		private void PHTargetType(string value){
			// target-type
			if(_targetPortInfo != null){
				_targetPortInfo.TargetType = value;
			}
		}

		private void PHSpeed(string value){
			// speed
			if(_targetPortInfo != null){
				// int.Parse throws on a non-numeric value; the same holds for csize and stopbits.
				_targetPortInfo.Speed = int.Parse(value);
			}
		}

		private void PHCSize(string value){
			// csize
			if(_targetPortInfo != null){
				_targetPortInfo.CSize = int.Parse(value);
			}
		}

		private void PHParity(string value){
			// parity
			if(_targetPortInfo != null){
				_targetPortInfo.Parity = ComPortUtil.StringToParity(value);
			}
		}

		private void PHFlowControl(string value){
			// flowcontrol
			if(_targetPortInfo != null){
				_targetPortInfo.FlowControl = ComPortUtil.StringToFlowControl(value);
			}
		}

		private void PHStopBits(string value){
			// stopbits
			if(_targetPortInfo != null){
				_targetPortInfo.StopBit = int.Parse(value);
			}
		}

		private void PHModem(string value){
			// modem
			if(_targetPortInfo != null){
				// The modem setting applies only to port 2 on the _3500_W3R model; on any other
				// port or model the line changes nothing.
				if(_targetPortInfo.PortNumber == 2 && TargetRMC.Model == RMCModel.MP200){
					_targetPortInfo.UseType = UseType.Modem;
				}
			}
		}

		private void PHExec(string value){
			// exec
			if(_targetPortInfo != null){
				// Under the same port 2 and _3500_W3R condition, an exec line marks the port as a
				// console, overriding a modem setting that came earlier.
				if(_targetPortInfo.PortNumber == 2 && TargetRMC.Model == RMCModel.MP200){
					_targetPortInfo.UseType = UseType.SerialConsole;
				}
			}
		}
	}
}
