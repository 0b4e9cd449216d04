/*
 * Applies the user's edits to an RMC by building a script that sends only the differences between
 * the edited settings (_data) and the settings as loaded from the device (_loadedData). Global
 * settings are emitted first: domain, DNS, NTP, SNMP, traps, SSH and hosts. Then each interface
 * whose address, DHCP or speed changed gets its commands wrapped between a select-port command and
 * an end command. Interfaces are paired by array index, so both objects must list them in the same
 * order.
 */
using Crownwood.DotNetMagic.Docking;
using Tallelio.Alex.Controls;
using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;
using Tallelio.Alex.RMCCommander.Commands;

using System.Collections;

namespace Tallelio.Alex.RMCCommander {
	internal class NetworkConfigSetTask : SyncScriptTaskWindow {
		/// <summary>
		/// The settings as edited in the dialog.
		/// </summary>
		private NetworkConfigData _data;
		/// <summary>
		/// Baseline from the device; a setting equal to the loaded one produces no command.
		/// </summary>
		private NetworkConfigData _loadedData;
 
		public NetworkConfigSetTask(NetworkConfigData data, NetworkConfigData loadedData, RMC rmc) : base(rmc) {
			_data = data;
			_loadedData = loadedData;
			Message = CommanderEnv.Strings.GetString("Message.Common.UpdatingRMCSetting");
			Script = GetScript();
			SimpleArgumentResolver resolver = new SimpleArgumentResolver();
			resolver.Add("enable-pass", ConnectionParam.EnablePassword);
			Resolver = resolver;
		}

		private AlexScript GetScript() {
			AlexScript script = new AlexScript();
				
			// Same session set-up as NetworkConfigGetTask.
			script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
			script.AddCommand(CommanderUtil.CreateSetNoPromptCommand());
			script.AddCommand(CommanderUtil.CreateDisableCommand());
			script.AddCommand(CommanderUtil.CreateEnablePassCommand());

			//ip
			if (_data.DomainName != _loadedData.DomainName) {
				if (_data.DomainName.Length != 0) {
					script.AddCommand(CommanderUtil.CreateCommand("set domain-name {0}", _data.DomainName));
				}
				else {
					script.AddCommand(CommanderUtil.CreateCommand("set no domain-name"));
				}
			}
			// With two servers, both are sent when either differs. With only a primary, it is also
			// resent when the loaded data had a secondary, so the device drops it. If a loaded
			// value is null, Equals returns false and the command is sent.
			if (_data.PrimaryDNS != null) {
				if (_data.SecondaryDNS != null) {
					if (!_data.PrimaryDNS.Equals(_loadedData.PrimaryDNS) || !_data.SecondaryDNS.Equals(_loadedData.SecondaryDNS)) {
						script.AddCommand(CommanderUtil.CreateCommand("set name-servers {0} {1}", _data.PrimaryDNS.ToString(), _data.SecondaryDNS.ToString()));
					}
				}
				else {
					if (!_data.PrimaryDNS.Equals(_loadedData.PrimaryDNS) || _loadedData.SecondaryDNS != null) {
						script.AddCommand(CommanderUtil.CreateCommand("set name-servers {0}", _data.PrimaryDNS.ToString()));
					}
				}
			}
			else {
				// With no primary, each loaded server is removed by its address in its own
				// command.
				if (_loadedData.PrimaryDNS != null) {
					script.AddCommand(CommanderUtil.CreateCommand("set no name-servers {0}", _loadedData.PrimaryDNS.ToString()));
				}
				if (_loadedData.SecondaryDNS != null && _data.SecondaryDNS == null) {
					script.AddCommand(CommanderUtil.CreateCommand("set no name-servers {0}", _loadedData.SecondaryDNS.ToString()));
				}
			}
			
			// Only the enabled flag is compared, for NTP here and for SNMP and traps below. The
			// server or community text is sent only when the flag flips on.
			if (_data.IsNTPEnabled != _loadedData.IsNTPEnabled) {
				if (_data.IsNTPEnabled) {
					script.AddCommand(CommanderUtil.CreateCommand("set ntp-server {0}", _data.NTPServer));
				}
				else {
					script.AddCommand(CommanderUtil.CreateCommand("set no ntp-server"));
				}
			}
			
			if (_data.IsSNMPEnabled != _loadedData.IsSNMPEnabled) {
				if (_data.IsSNMPEnabled) {
					script.AddCommand(CommanderUtil.CreateCommand("set snmp-community {0}", _data.SNMPCommunity));
				}
				else {
					script.AddCommand(CommanderUtil.CreateCommand("set no snmp-community"));
				}
			}
			
			if (_data.IsSNMPTrapEnabled != _loadedData.IsSNMPTrapEnabled) {
				if (_data.IsSNMPTrapEnabled) {
					script.AddCommand(CommanderUtil.CreateCommand("set snmp-traps {0} {1}", _data.SNMPTrapReceiverHost, _data.SNMPTrapCommunity));
				}
				else {
					script.AddCommand(CommanderUtil.CreateCommand("set no snmp-traps"));
				}
			}
			
			// Sent when either protocol flag changed. The branches cover the combinations with at
			// least one protocol on; both off emits no command.
			if (_data.IsSSH1Enabled != _loadedData.IsSSH1Enabled || _data.IsSSH2Enabled != _loadedData.IsSSH2Enabled) {
				if (_data.IsSSH1Enabled && _data.IsSSH2Enabled) {
					script.AddCommand(CommanderUtil.CreateCommand("set ssh-protocol ssh1 ssh2"));
				}
				else if (_data.IsSSH1Enabled && !_data.IsSSH2Enabled) {
					script.AddCommand(CommanderUtil.CreateCommand("set ssh-protocol ssh1"));
				}
				else if (!_data.IsSSH1Enabled && _data.IsSSH2Enabled) {
					script.AddCommand(CommanderUtil.CreateCommand("set ssh-protocol ssh2"));
				}
			}
			
			if (_data.IsSSHPasswordAuthEnabled != _loadedData.IsSSHPasswordAuthEnabled || _data.IsSSHPublicKeyAuthEnabled != _loadedData.IsSSHPublicKeyAuthEnabled) {
				if (_data.IsSSHPasswordAuthEnabled && _data.IsSSHPublicKeyAuthEnabled) {
					script.AddCommand(CommanderUtil.CreateCommand("set ssh-authentication password public-key"));
				}
				else if (_data.IsSSHPasswordAuthEnabled && !_data.IsSSHPublicKeyAuthEnabled) {
					script.AddCommand(CommanderUtil.CreateCommand("set ssh-authentication password"));
				}
				else if (!_data.IsSSHPasswordAuthEnabled && _data.IsSSHPublicKeyAuthEnabled) {
					script.AddCommand(CommanderUtil.CreateCommand("set ssh-authentication public-key"));
				}
			}
			
			// Hosts are compared as whole entries, so a changed address is sent as a "set no" by
			// name for the old entry, then a set for the new one.
			foreach(NetworkConfigData.HostsInfo info in _loadedData.Hosts) {
				if(_data.ContainsHostsInfo(info)) continue;
				script.AddCommand(CommanderUtil.CreateCommand("set no hosts {0}", info.HostName));
			}
			foreach(NetworkConfigData.HostsInfo info in _data.Hosts) {
				if(_loadedData.ContainsHostsInfo(info)) continue;
				script.AddCommand(CommanderUtil.CreateCommand("set hosts {0} {1}", info.HostName, info.Address.ToString()));
			}
			
			
			//port
			ArrayList portCommands;
			NetworkConfigData.InterfaceInfo interfaceInfo;
			NetworkConfigData.InterfaceInfo loadedInterfaceInfo;

			portCommands = new ArrayList();

			// Interfaces are paired by index with _loadedData.Interfaces.
			for(int i=0; i<_data.Interfaces.Length; i++) {
				interfaceInfo = _data.Interfaces[i];
				loadedInterfaceInfo = _loadedData.Interfaces[i];
				// The list is cleared for each interface so that one port's commands never go out
				// under another port's select command.
				portCommands.Clear();

				// Address and DHCP commands go out only for the MP1200 model or when the first
				// three characters of the version compare at or above "3.5", e.g. "3.60" gives
				// "3.6" and qualifies while "3.40" gives "3.4" and is skipped.
				if (this.TargetRMC.Model == RMCModel.MP1200 || _data.SoftwareVersion.Substring(0, 3).CompareTo("3.5") >= 0) {
					// Giving priority to dhcp attribute setting.
					// Setting concerning this attribute has the following influence.
					//   [1] When making dhcp valid, the setting of "set no address" must carry out a last.
					//   [2] When making dhcp invalid, the dhcp valid attribute is changed if the "set address *.*.*.*" setting is carried out.
					if (interfaceInfo.IsDHCPEnabled != loadedInterfaceInfo.IsDHCPEnabled) {
						if (interfaceInfo.IsDHCPEnabled) {
							portCommands.Add(CommanderUtil.CreateCommand("set dhcp"));
							portCommands.Add(CommanderUtil.CreateCommand("set no address"));
						}
						else {
							portCommands.Add(CommanderUtil.CreateCommand("set no dhcp"));
							// Only port 0 gets the default gateway as a third argument to set
							// address. Without both an address and a mask, the address is cleared.
							if(interfaceInfo.Address != null && interfaceInfo.SubnetMask != null) {
								if ((interfaceInfo.PortNumber == 0) && (_data.DefaultGateway != null)) {								
									portCommands.Add(CommanderUtil.CreateCommand("set address {0} {1} {2}", interfaceInfo.Address.ToString(), interfaceInfo.SubnetMask.ToString(), _data.DefaultGateway.ToString()));
								}
								else {
									portCommands.Add(CommanderUtil.CreateCommand("set address {0} {1}", interfaceInfo.Address.ToString(), interfaceInfo.SubnetMask.ToString()));
								}
							}
							else {
								portCommands.Add(CommanderUtil.CreateCommand("set no address"));
							}
						}
					}
					else if (!interfaceInfo.IsDHCPEnabled) {
						if(interfaceInfo.Address != null && interfaceInfo.SubnetMask != null) {
							if (!interfaceInfo.Address.Equals(loadedInterfaceInfo.Address) || !interfaceInfo.SubnetMask.Equals(loadedInterfaceInfo.SubnetMask) ) {
								if ((interfaceInfo.PortNumber == 0) && (_data.DefaultGateway != null)) {								
									portCommands.Add(CommanderUtil.CreateCommand("set address {0} {1} {2}", interfaceInfo.Address.ToString(), interfaceInfo.SubnetMask.ToString(), _data.DefaultGateway.ToString()));
								}
								else {
									portCommands.Add(CommanderUtil.CreateCommand("set address {0} {1}", interfaceInfo.Address.ToString(), interfaceInfo.SubnetMask.ToString()));
								}
							}
						}
						else {
							portCommands.Add(CommanderUtil.CreateCommand("set no address"));
						}
					}
				}
				
				// Speed is never sent for the MP200 model, and otherwise only when it differs from
				// the loaded speed.
				if (this.TargetRMC.Model != RMCModel.MP200 && interfaceInfo.Speed != loadedInterfaceInfo.Speed) {
					if (interfaceInfo.Speed == NetworkConfigData.InterfaceInfo.InterfaceSpeed.AUTO) {
						portCommands.Add(CommanderUtil.CreateCommand("set speed auto"));
					}
					else if(interfaceInfo.Speed == NetworkConfigData.InterfaceInfo.InterfaceSpeed.S10_HALF_DUPLEX) {
						portCommands.Add(CommanderUtil.CreateCommand("set speed 10 half"));
					}
					else if(interfaceInfo.Speed == NetworkConfigData.InterfaceInfo.InterfaceSpeed.S10_FULL_DUPLEX) {
						portCommands.Add(CommanderUtil.CreateCommand("set speed 10 full"));
					}
					else if(interfaceInfo.Speed == NetworkConfigData.InterfaceInfo.InterfaceSpeed.S100_HALF_DUPLEX) {
						portCommands.Add(CommanderUtil.CreateCommand("set speed 100 half"));
					}
					else if(interfaceInfo.Speed == NetworkConfigData.InterfaceInfo.InterfaceSpeed.S100_FULL_DUPLEX) {
						portCommands.Add(CommanderUtil.CreateCommand("set speed 100 full"));
					}
				}
				
				// A port with no changes adds nothing to the script, not even the select and end
				// commands.
				if (portCommands.Count > 0) {
					script.AddCommand(CommanderUtil.CreateSetPortCommand(string.Format("eth{0}", interfaceInfo.PortNumber)));
					foreach(ScriptCommand command in portCommands) {
						script.AddCommand(command);
					}
					script.AddCommand(CommanderUtil.CreateEndCommand());
				}
			}
				
			return script;
		}
	}
}
