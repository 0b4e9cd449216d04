/*
 * Reads a command's output lines into an RMC's software version, hardware model and MAC address,
 * and returns each one as a string through GetValue. Each line is split at its first colon into
 * caption and value. Lines without a colon, or with other captions, are skipped, and a field whose
 * line is missing keeps its default.
 */
using System;

using Tallelio.Alex.Objects;
using Tallelio.Alex.Features;
using Tallelio.Alex.Net;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander.Views {
	public class RMCInfo {
		string _version;
		MACAddress _macAddress;
		RMCModel _model;

		public RMCInfo(DefaultCommandOutput output) {
			foreach(string line in output.Result) {
				// The first colon splits caption from value, so the colons inside a MAC value stay
				// in the value.
				int index = line.IndexOf(':');
				if(index!=-1) {
					string caption = line.Substring(0,index).Trim();
					if(caption=="Software version") {
						_version=line.Substring(index+1).Trim();
					}else if(caption=="Hardware model") {
						// Any value containing M2 counts as MP200; every other value, including an
						// empty one, counts as MP1200.
						_model=(line.Substring(index+1).IndexOf("M2")!=-1 ? RMCModel.MP200 : RMCModel.MP1200);
					}else if(caption=="MAC address") {
						// Skips the colon and the one character after it, then takes exactly 17
						// characters, the length of the aa:bb:cc:dd:ee:ff form. A shorter line
						// makes Substring throw ArgumentOutOfRangeException.
						_macAddress = new MACAddress(line.Substring(index+2,17));
					}
				}
			}
		}
		
		public string Version {
			get { return _version; }
			set { _version = value; }
		}
		public MACAddress MACAddress {
			get { return _macAddress; }
			set { _macAddress = value; }
		}
		public RMCModel Model {
			get { return _model; }
			set { _model = value; }
		}

		public string GetValue(RMCProperty prop) {
			switch(prop) {
				case RMCProperty.Version:
					return _version;
				case RMCProperty.Model:
					return _model.ToString();
				case RMCProperty.MAC:
					return _macAddress.HexString;
				default:
					// Any other property value is rejected with an exception.
					throw new ArgumentException("unexpected RMCProperty");
			}
		}
	}
}
