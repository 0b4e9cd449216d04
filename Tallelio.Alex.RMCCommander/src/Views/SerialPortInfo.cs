/*
 * Parses a port's settings from command output lines into fields that GetValue returns by
 * SerialPortProperty. A line starting with Description: gives the description. Each set line gives
 * one key and value, and set no followed by a key sets that key to an empty string.
 */
using System;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander.Views {
	public class SerialPortInfo {
		private string _description;

		#region SetParamPropertyNames
		private string _speed;
        private string _parity;
        private string _csize;
        private string _flowcontrol;
        private string _stopbits;
        private string _targetType;
        private string _networkInfoTime;
        private string _targetCheck;
        private string _targetPingCheck;
		#endregion

		public SerialPortInfo(DefaultCommandOutput output)
		{
			foreach(string line in output.Result) {
				if(line.StartsWith("Description:")) {
					// 12 is the length of "Description:", so only the trimmed text after the colon
					// is kept.
					_description = line.Substring(12).Trim();
				}else if(line.StartsWith("set ")) {
					// Splits on single spaces: "set speed 9600" gives key speed and value 9600,
					// while "set no flowcontrol" gives key flowcontrol and an empty value. A value
					// containing spaces keeps only its first word, and lines with fewer than three
					// parts are ignored.
					string[] param = line.Split(' ');
					if(param.Length >= 3) {
						string key = param[1] == "no" ? param[2] : param[1];
						string val = param[1] == "no" ? "" : param[2];
						SetMember(key,val);
					}
				}
			}

		}
#region SetParamProc
		/// <summary>
		/// Unknown keys are ignored; a later line for the same key overwrites the earlier value.
		/// </summary>
		private void SetMember(string member,string value) {
			if(member == "speed") {
				_speed = value;
			} else if(member == "parity") {
				_parity = value;
			} else if(member == "csize") {
				_csize = value;
			} else if(member == "flowcontrol") {
				_flowcontrol = value;
			} else if(member == "stopbits") {
				_stopbits = value;
			} else if(member == "target-type") {
				_targetType = value;
			} else if(member == "network-info-time") {
				_networkInfoTime = value;
			} else if(member == "target-ping-check") {
				_targetPingCheck = value;
			} else if(member == "target-check") {
				_targetCheck = value;
			}
		}
#endregion
		/// <summary>
		/// Seven properties map to fields and any other value throws ArgumentException. A property
		/// whose line never appeared returns null.
		/// </summary>
		public string GetValue(SerialPortProperty prop) {
			switch(prop) {
				case SerialPortProperty.Description:
					return _description;
				case SerialPortProperty.BoudRate:
					return _speed;
				case SerialPortProperty.Parity:
					return _parity;
				case SerialPortProperty.DataSize:
					return _csize;
				case SerialPortProperty.FlowControl:
					return _flowcontrol;
				case SerialPortProperty.StopBits:
					return _stopbits;
                case SerialPortProperty.TargetType:
                    return _targetType;
				default:
					throw new ArgumentException("unexpected SerialPortProperty");
			}
		}

	}
}
