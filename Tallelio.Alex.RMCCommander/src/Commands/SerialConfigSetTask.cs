/*
 * Builds a script that writes only those serial settings that differ between an edited
 * SerialConfigData and the one loaded from the device. Ports are compared by array index. Each
 * port with at least one change gets its own block: a port selection command, then the changed
 * settings, then an end command. Ports with no changes add nothing.
 */
using System;
using System.Collections;
using Tallelio.Alex.Scripting;
using Tallelio.Alex.Objects;

namespace Tallelio.Alex.RMCCommander.Commands
{
	internal class SerialConfigSetTask:SyncScriptTaskWindow
	{
		private SerialConfigData _data;
		private SerialConfigData _loadedData;

		public SerialConfigSetTask(SerialConfigData data, SerialConfigData loadedData, RMC rmc):base(rmc){
			_data = data;
			_loadedData = loadedData;
			Message = CommanderEnv.Strings.GetString("Message.Common.UpdatingRMCSetting");

			Script = GetScript();
			SimpleArgumentResolver ar = new SimpleArgumentResolver();
			ar.Add("enable-pass",ConnectionParam.EnablePassword);
			Resolver = ar;
		}

		private AlexScript GetScript(){
			AlexScript script = new AlexScript();

			script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
			script.AddCommand(CommanderUtil.CreateSetNoPromptCommand());
			script.AddCommand(CommanderUtil.CreateDisableCommand());

			script.AddCommand(CommanderUtil.CreateEnablePassCommand());

			ArrayList portCommands = new ArrayList();
			for(int i=0; i<_data.Ports.Length; i++){
				SerialConfigData.PortInfo p = _data.Ports[i];
				// loadedData must have at least as many ports as data, because both arrays are
				// indexed by the same i.
				SerialConfigData.PortInfo lp = _loadedData.Ports[i];
				portCommands.Clear();
				if(p.Description != lp.Description){
					// A null or empty description is cleared. Otherwise CR and LF become spaces so
					// the text stays on one command line; "a\r\nb" becomes "a  b".
					if(p.Description!=null && p.Description.Length>0){
						portCommands.Add(CommanderUtil.CreateCommand("set description {0}", p.Description.Replace("\r", " ").Replace("\n", " ")));
					}else{
						portCommands.Add(CommanderUtil.CreateCommand("set no description"));
					}
				}

				if(p.Speed != lp.Speed){
					portCommands.Add(CommanderUtil.CreateCommand("set speed {0}", p.Speed));
				}

				if(p.CSize != lp.CSize){
					portCommands.Add(CommanderUtil.CreateCommand("set csize {0}", p.CSize));
				}

				if(p.Parity != lp.Parity){
					portCommands.Add(CommanderUtil.CreateCommand("set parity {0}", ComPortUtil.ParityToString(p.Parity)));
				}

				if(p.FlowControl != lp.FlowControl){
					portCommands.Add(CommanderUtil.CreateCommand("set flowcontrol {0}", ComPortUtil.FlowControlToString(p.FlowControl)));
				}

				if(p.StopBit != lp.StopBit){
					portCommands.Add(CommanderUtil.CreateCommand("set stopbits {0}", p.StopBit));
				}

				// UseType is written only on an MP200, which matches the get task, since that task
				// sets it only on that model.
				if(TargetRMC.Model == RMCModel.MP200)
				{
					if(p.UseType != lp.UseType){
						// Returning to DeviceConnection turns off whichever mode was loaded. Any
						// change into SerialConsole or Modem sends only the command that enables
						// that mode.
						if(p.UseType == UseType.DeviceConnection && lp.UseType == UseType.SerialConsole){
							portCommands.Add(CommanderUtil.CreateCommand("set no exec"));
						}else if(p.UseType == UseType.DeviceConnection && lp.UseType == UseType.Modem){
							portCommands.Add(CommanderUtil.CreateCommand("set no modem"));
						}else if(p.UseType == UseType.SerialConsole){
							portCommands.Add(CommanderUtil.CreateCommand("set exec"));
						}else if(p.UseType == UseType.Modem){
							portCommands.Add(CommanderUtil.CreateCommand("set modem"));
						}
					}
				}

				if(portCommands.Count>0){
					// Port number 3 becomes "com3", the same form the get task parses.
					script.AddCommand(CommanderUtil.CreateSetPortCommand(string.Format("com{0}",p.PortNumber)));
					foreach(ScriptCommand c in portCommands)
						script.AddCommand(c);
					script.AddCommand(CommanderUtil.CreateEndCommand());
				}
			}
			
			return script;
		}
	}
}
