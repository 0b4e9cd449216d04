/*
 * Reads an RMC's network settings into a caller-supplied NetworkConfigData by running a fixed
 * script of show commands and parsing each result. The constructor builds the script from the
 * data's interface list and sets up groups of DataPickers. When every command has finished,
 * OnFinishedAll sends each result to a handler chosen by its command text. The handler feeds
 * output lines to one picker group, whose callbacks write into _data. _targetInterfaceInfo is
 * shared state: port and ether-config handlers set it first, and the per-interface callbacks then
 * write into whichever interface it points at.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;
using Crownwood.DotNetMagic.Docking;
using Tallelio.Alex.Controls;
using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;
using Tallelio.Alex.RMCCommander.Commands;
using System.Net;

namespace Tallelio.Alex.RMCCommander
{
		internal class NetworkConfigGetTask : SyncScriptTaskWindow {
			/// <summary>
			/// Filled in place, so the caller reads the results from the same object it passed in.
			/// </summary>
			private NetworkConfigData _data = null;

			/// <summary>
			/// Selected by the port digit in "show port ethN" or "set port ethN". Per-interface
			/// callbacks (address, mask, broadcast, DHCP, speed) write to it.
			/// </summary>
			private NetworkConfigData.InterfaceInfo _targetInterfaceInfo = null;
			
			/// <summary>
			/// One list per kind of output: _pickers for the command area of show port,
			/// _statusPickers for its status block, and the others for the three running-config
			/// sections and show version.
			/// </summary>
			private ArrayList _pickers = null;
			private ArrayList _statusPickers = null;
			private ArrayList _etherPickers = null;
			private ArrayList _ipPickers = null;
			private ArrayList _systemPickers = null;
			private ArrayList _versionPickers = null;
			
			public NetworkConfigGetTask(NetworkConfigData data, RMC rmc) : base(rmc) {
				_data = data;
				TargetRMC = rmc;
				Message = CommanderEnv.Strings.GetString("Message.Common.ObtainingRMCInformation");
				// GetScript reads _data.Interfaces, so _data must already be assigned at this
				// point.
				Script = GetScript();
				SimpleArgumentResolver resolver = new SimpleArgumentResolver();
				// Supplies the "enable-pass" script argument from the connection's enable
				// password.
				resolver.Add("enable-pass", ConnectionParam.EnablePassword);
				Resolver = resolver;
				
				// The pickers are only used later, when OnFinishedAll handles the results.
				DataPickerInitialize();
			}
			
			protected override void OnFinishedAll(IEnumerable results) {
				base.OnFinishedAll(results);
				
				int portNumber;
				
				// Results are matched by their raw command text: show port by prefix and the
				// others by exact text. A result that matches nothing is ignored.
				foreach(ScriptCommandResult cmdResult in results) {
					if (cmdResult.RawInput.StartsWith("show port eth")) {
						// "show port eth" is 13 characters, so this reads the single digit after
						// it, e.g. "show port eth1" gives 1. That digit is used directly as an
						// index into _data.Interfaces, so port N's entry must sit at index N.
						portNumber = int.Parse(cmdResult.RawInput.Substring(13, 1));
						// Set before parsing so the status pickers' callbacks write into this
						// port's InterfaceInfo.
						_targetInterfaceInfo = _data.Interfaces[portNumber];
						
						ShowPortHandling(portNumber, cmdResult.Output);
					}
					else if (cmdResult.RawInput.Equals("show running-config ether")) {
						ShowRunningConfigEtherHandling(cmdResult.Output);
					}
					else if (cmdResult.RawInput.Equals("show running-config ip")) {
						ShowRunningConfigIpHandling(cmdResult.Output);
					}
					else if (cmdResult.RawInput.Equals("show running-config system")) {
						ShowRunningConfigSystemHandling(cmdResult.Output);
					}
					else if (cmdResult.RawInput.Equals("show version")) {
						ShowVersionHandling(cmdResult.Output);
					}
				}
			}
			
			/// <summary>
			/// Splits "show port" output into two parts: the status block, which starts at the
			/// first line beginning with "ethN" and runs until an empty line, and the command area,
			/// which is every non-empty line after that. If no line starts with "ethN", printIndex
			/// ends at Length, nothing is collected, and Status becomes an empty string.
			/// </summary>
			private void ShowPortHandling(int portNumber, CommandOutput cmdOutput) {
				DefaultCommandOutput output = (DefaultCommandOutput)cmdOutput;

				//Line head of the intended interface info.
				string lineHead = "eth" + portNumber.ToString();

				TextReader reader = null;

				string output_line = null;

				int printIndex = 0;
				for(printIndex=0; printIndex<output.Result.Length; printIndex++) {
					output_line = output.Result[printIndex];
					if(output_line.StartsWith(lineHead)) break;
				}

				bool pastStatusArea = false;
				StringBuilder statusBuilder = new StringBuilder();
				StringBuilder commandBuilder = new StringBuilder();
				// Any empty line switches to the command area for good; empty lines themselves are
				// never kept.
				for(int i=printIndex; i<output.Result.Length; i++) {
					output_line = output.Result[i];
					if(output_line.Length == 0) {
						pastStatusArea = true;
						continue;
					}
					if(pastStatusArea) {
						commandBuilder.AppendFormat("{0}\r\n", output_line.Trim());
					}
					else {
						// Removes the port label from the header line, e.g. "eth0   Link
						// encap:..." becomes "Link encap:..." after Trim, so the status pickers
						// see only the fields.
						if (output_line.StartsWith(lineHead)) {
							StringBuilder builder = new StringBuilder(output_line);
							builder.Replace(lineHead, "");
							output_line = builder.ToString();
						}
						statusBuilder.AppendFormat("{0}\r\n", output_line.Trim());
					}
				}

				// The status text keeps one trimmed line per source line, each ending in CRLF.
				_targetInterfaceInfo.Status = statusBuilder.ToString();

				// The gateway and domain pickers write to _data rather than to the interface, so
				// when several ports report them, the port processed last sets the value.
				reader = new StringReader(commandBuilder.ToString());

				while ((output_line = reader.ReadLine()) != null) {
					foreach(DataPicker pick in _pickers) {
						pick.Execute(output_line);
					}
				}

				// Address, broadcast and mask come from the status block and are stored on
				// _targetInterfaceInfo.
				reader = new StringReader(statusBuilder.ToString());
				while ((output_line = reader.ReadLine()) != null) {
					foreach(DataPicker pick in _statusPickers) {
						pick.Execute(output_line);
					}
				}
			}

			/// <summary>
			/// Running-config lines beginning with ';' are skipped. A "set port ethN" line selects
			/// interface N, and every following line up to the next such line is offered to the
			/// ether pickers for that interface.
			/// </summary>
			private void ShowRunningConfigEtherHandling(CommandOutput cmdOutput) {
				DefaultCommandOutput output = (DefaultCommandOutput)cmdOutput;

				string cmdLine = null;
				int portNumber = 0;

				for (int printIndex=0; printIndex<output.Result.Length; printIndex++) {
					cmdLine = output.Result[printIndex];
					if (cmdLine.StartsWith(";")) continue;
					if (cmdLine.StartsWith("set port eth")) {
						// "set port eth" is 12 characters, so this reads one digit, e.g. "set port
						// eth2" gives 2.
						portNumber = int.Parse(cmdLine.Substring(12, 1));
						_targetInterfaceInfo = _data.Interfaces[portNumber];
					}
					else {
						foreach(DataPicker pick in _etherPickers) {
							pick.Execute(cmdLine);
						}
					}
				}
			}

			/// <summary>
			/// Offers every line not starting with ';' to the ip pickers, whose callbacks set DNS,
			/// NTP, SNMP, trap and hosts data on _data.
			/// </summary>
			private void ShowRunningConfigIpHandling(CommandOutput cmdOutput) {
				DefaultCommandOutput output = (DefaultCommandOutput)cmdOutput;

				string cmdLine = null;

				for (int printIndex=0; printIndex<output.Result.Length; printIndex++) {
					cmdLine = output.Result[printIndex];
					if (cmdLine.StartsWith(";")) continue;
					foreach(DataPicker pick in _ipPickers) {
						pick.Execute(cmdLine);
					}
				}				
			}

			/// <summary>
			/// Offers every line not starting with ';' to the SSH protocol and authentication
			/// pickers.
			/// </summary>
			private void ShowRunningConfigSystemHandling(CommandOutput cmdOutput) {
				DefaultCommandOutput output = (DefaultCommandOutput)cmdOutput;

				string cmdLine = null;
				
				for (int printIndex=0; printIndex<output.Result.Length; printIndex++) {
					cmdLine = output.Result[printIndex];
					if (cmdLine.StartsWith(";")) continue;
					foreach(DataPicker pick in _systemPickers) {
						pick.Execute(cmdLine);
					}
				}
			}

			/// <summary>
			/// Unlike the running-config handlers, this one filters nothing: every line of show
			/// version is offered to both version pickers.
			/// </summary>
			private void ShowVersionHandling(CommandOutput cmdOutput) {
				DefaultCommandOutput output = (DefaultCommandOutput)cmdOutput;

				for (int printIndex=0; printIndex<output.Result.Length; printIndex++) {
					foreach(DataPicker pick in _versionPickers) {
						pick.Execute(output.Result[printIndex]);
					}
				}
			}
			
			/// <summary>
			/// Each SingleLineDataPicker takes a pattern, a label and a callback. The callbacks
			/// below treat their argument as the text after the label, e.g. PHSpeed expects "auto"
			/// or "100 full".
			/// </summary>
			private void DataPickerInitialize() {
				_pickers = new ArrayList();
				_pickers.Add(new SingleLineDataPicker("default gateway: (\\d+\\.\\d+\\.\\d+\\.\\d+)", "default gateway:", new DataPicker.DataPickHandler(PHDefaultGateway)));
				_pickers.Add(new SingleLineDataPicker("domain name: .*", "domain name:", new DataPicker.DataPickHandler(PHDomainName)));
				
				_statusPickers = new ArrayList();
				_statusPickers.Add(new SingleLineDataPicker("inet addr:(\\d+\\.\\d+\\.\\d+\\.\\d+)",  "inet addr:",  new DataPicker.DataPickHandler(PHIPAddress)));
				_statusPickers.Add(new SingleLineDataPicker("Bcast:(\\d+\\.\\d+\\.\\d+\\.\\d+)",  "Bcast:",  new DataPicker.DataPickHandler(PHBroadcastAddress)));
				_statusPickers.Add(new SingleLineDataPicker("Mask:(\\d+\\.\\d+\\.\\d+\\.\\d+)",  "Mask:",  new DataPicker.DataPickHandler(PHSubnetMask)));
				
				_etherPickers = new ArrayList();
				_etherPickers.Add(new SingleLineDataPicker("set dhcp",  "set dhcp",  new DataPicker.DataPickHandler(PHDhcp)));
				_etherPickers.Add(new SingleLineDataPicker("set no dhcp",  "set no dhcp",  new DataPicker.DataPickHandler(PHNoDhcp)));
				_etherPickers.Add(new SingleLineDataPicker("set speed .*",  "set speed",  new DataPicker.DataPickHandler(PHSpeed)));
				
				_ipPickers = new ArrayList();
				_ipPickers.Add(new SingleLineDataPicker("set name-servers .*", "set name-servers",  new DataPicker.DataPickHandler(PHNameServer)));
				_ipPickers.Add(new SingleLineDataPicker("set ntp-server .*",  "set ntp-server",  new DataPicker.DataPickHandler(PHNTPServer)));
				_ipPickers.Add(new SingleLineDataPicker("set snmp-community .*",  "set snmp-community",  new DataPicker.DataPickHandler(PHSnmpCommunity)));
				_ipPickers.Add(new SingleLineDataPicker("set snmp-traps .*",  "set snmp-traps",  new DataPicker.DataPickHandler(PHSnmpTraps)));
				_ipPickers.Add(new SingleLineDataPicker("set hosts .*",  "set hosts",  new DataPicker.DataPickHandler(PHHosts)));
				
				_systemPickers = new ArrayList();
				_systemPickers.Add(new SingleLineDataPicker("set ssh-protocol .*",  "set ssh-protocol",  new DataPicker.DataPickHandler(PHSshProtocol)));
				_systemPickers.Add(new SingleLineDataPicker("set ssh-authentication .*",  "set ssh-authentication",  new DataPicker.DataPickHandler(PHSshAuthentication)));

				_versionPickers = new ArrayList();
				_versionPickers.Add(new SingleLineDataPicker("[sS]oftware [vV]ersion    : .*",  "Software version    :",  new DataPicker.DataPickHandler(PHSoftwareVersion)));
				_versionPickers.Add(new SingleLineDataPicker("[hH]ardware [mM]odel      : .*",  "Hardware model      :",  new DataPicker.DataPickHandler(PHHardwareModel)));
			}
			
			/// <summary>
			/// IPAddress.Parse throws FormatException for text it cannot read as an address.
			/// </summary>
			private void PHDefaultGateway(string value) {
				_data.DefaultGateway = IPAddress.Parse(value);
			}

			private void PHDomainName(string value) {
				_data.DomainName = value;
			}
			
			private void PHIPAddress(string value) {
				_targetInterfaceInfo.Address = IPAddress.Parse(value);
			}
			
			private void PHSubnetMask(string value) {
				_targetInterfaceInfo.SubnetMask = IPAddress.Parse(value);;
			}
			
			private void PHBroadcastAddress(string value) {
				_targetInterfaceInfo.BroadcastAddress = IPAddress.Parse(value);;
			}

			private void PHDhcp(string value) {
				_targetInterfaceInfo.IsDHCPEnabled = true;
			}
			
			private void PHNoDhcp(string value) {
				_targetInterfaceInfo.IsDHCPEnabled = false;
			}
			
			/// <summary>
			/// "auto" maps to AUTO. Otherwise the value is split on spaces, e.g. "10 half" gives
			/// ["10","half"] and S10_HALF_DUPLEX. Any other shape or combination leaves Speed
			/// unchanged.
			/// </summary>
			private void PHSpeed(string value) {
				if (value == "auto") {
					_targetInterfaceInfo.Speed = NetworkConfigData.InterfaceInfo.InterfaceSpeed.AUTO;
				}
				else {
					string[] setting = value.Split(' ');
					if (setting.Length == 2) {
						if (setting[0] == "10" && setting[1] == "half") {
							_targetInterfaceInfo.Speed = NetworkConfigData.InterfaceInfo.InterfaceSpeed.S10_HALF_DUPLEX;
						}
						else if (setting[0] == "10" && setting[1] == "full") {
							_targetInterfaceInfo.Speed = NetworkConfigData.InterfaceInfo.InterfaceSpeed.S10_FULL_DUPLEX;
						}
						else if (setting[0] == "100" && setting[1] == "half") {
							_targetInterfaceInfo.Speed = NetworkConfigData.InterfaceInfo.InterfaceSpeed.S100_HALF_DUPLEX;
						}
						else if (setting[0] == "100" && setting[1] == "full") {
							_targetInterfaceInfo.Speed = NetworkConfigData.InterfaceInfo.InterfaceSpeed.S100_FULL_DUPLEX;
						}
					}
				}
			}
			
			/// <summary>
			/// One address sets the primary DNS and clears the secondary, and two addresses set
			/// both. Any other token count leaves both DNS values as they were.
			/// </summary>
			private void PHNameServer(string value) {
				string[] setting = value.Split(' ');
				if (setting.Length == 1) {
					_data.PrimaryDNS = IPAddress.Parse(setting[0]);
					_data.SecondaryDNS = null;
				}
				else if (setting.Length == 2) {
					_data.PrimaryDNS = IPAddress.Parse(setting[0]);
					_data.SecondaryDNS = IPAddress.Parse(setting[1]);
				}
			}
			
			/// <summary>
			/// The line's presence is what marks NTP enabled; nothing here sets the flag false, so
			/// it keeps its prior value when the line is absent.
			/// </summary>
			private void PHNTPServer(string value) {
				_data.IsNTPEnabled = true;
				_data.NTPServer = value;
			}
			
			private void PHSnmpCommunity(string value) {
				_data.IsSNMPEnabled = true;
				_data.SNMPCommunity = value;
			}
			
			/// <summary>
			/// Expects "host community" separated by one space: the first token is the receiver
			/// host and the second the trap community.
			/// </summary>
			private void PHSnmpTraps(string value) {
				string[] setting = value.Split(' ');
				_data.IsSNMPTrapEnabled = true;
				_data.SNMPTrapReceiverHost = setting[0];
				_data.SNMPTrapCommunity = setting[1];
			}
			
			/// <summary>
			/// Expects "name address". A malformed address or a missing token throws, and the catch
			/// drops just that entry.
			/// </summary>
			private void PHHosts(string value) {
				string[] setting = value.Split(' ');
				NetworkConfigData.HostsInfo info;
				try {
					info = new NetworkConfigData.HostsInfo();
					info.Address = IPAddress.Parse(setting[1]);
					info.HostName = setting[0].Trim();
					
					_data.AddHostsInfo(info);
				}
				catch (Exception) {
					// ignore
				}
			}
			
			/// <summary>
			/// Each token is checked on its own, and the flags are only ever set true here, so a
			/// protocol not listed keeps its prior value. The same holds for the authentication
			/// methods below.
			/// </summary>
			private void PHSshProtocol(string value) {
				string[] protocols = value.Split(' ');
				int index;
				
				for(index=0; index<protocols.Length; index++) {
					if ("ssh1".Equals(protocols[index])) {
						_data.IsSSH1Enabled = true;
					}
					if ("ssh2".Equals(protocols[index])) {
						_data.IsSSH2Enabled = true;
					}
				}
			}
			
			private void PHSshAuthentication(string value) {
				string[] auths = value.Split(' ');
				int index;
				
				for(index=0; index<auths.Length; index++) {
					if ("password".Equals(auths[index])) {
						_data.IsSSHPasswordAuthEnabled = true;
					}
					if ("public-key".Equals(auths[index])) {
						_data.IsSSHPublicKeyAuthEnabled = true;
					}
				}
			}
			
			/// <summary>
			/// Keeps the first five characters, e.g. "3.60 build" gives "3.60 ". A shorter value
			/// gets ".0" appended, e.g. "3.5" gives "3.5.0". NetworkConfigSetTask compares the
			/// first three characters of this value against "3.5".
			/// </summary>
			private void PHSoftwareVersion(string value) {
				if(value.Length >= 5) {
					_data.SoftwareVersion = value.Substring(0, 5);
				}
				else {
					_data.SoftwareVersion = value + ".0";
				}
			}

			private void PHHardwareModel(string value) {
				_data.HardwareModel = value.Trim();
			}
			
			//
			// Create command script.
			//
			private AlexScript GetScript() {
				AlexScript script = new AlexScript();
				
				// Session set-up that NetworkConfigSetTask's script repeats before its own
				// commands.
				script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
				script.AddCommand(CommanderUtil.CreateSetNoPromptCommand());
				script.AddCommand(CommanderUtil.CreateDisableCommand());
				script.AddCommand(CommanderUtil.CreateEnablePassCommand());
				script.AddCommand(CommanderUtil.CreateCommand("show version"));
				script.AddCommand(CommanderUtil.CreateCommand("show running-config ether"));
				script.AddCommand(CommanderUtil.CreateCommand("show running-config ip"));
				script.AddCommand(CommanderUtil.CreateCommand("show running-config system"));
	
				// Adds one show port command per interface, by its PortNumber. OnFinishedAll maps
				// each result back by that single digit, used as an array index.
				for(int i=0; i<_data.Interfaces.Length; i++) {
					script.AddCommand(CommanderUtil.CreateCommand("show port eth{0}", _data.Interfaces[i].PortNumber));
				}
				
				return script;
			}
		}
	}
