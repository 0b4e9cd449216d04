/*
 * Holds per-port serial settings for an RMC as a deep-copyable snapshot, and converts parity and
 * flow-control enums to and from the lowercase words used in the device's command text. The get
 * task fills an instance from the device output. The set task compares an edited instance against
 * the loaded one field by field, so edits must go to a separate copy, which Clone provides.
 */
using System;
using Tallelio.Alex.Objects;

namespace Tallelio.Alex.RMCCommander.Commands
{
	internal class SerialConfigData:ICloneable
	{
		private PortInfo[] _ports = null;
		/// <summary>
		/// Ports are numbered from 1, so index i holds port i+1; portCount 2 gives ports 1 and 2 at
		/// indexes 0 and 1. Other fields start at their defaults, except UseType, which starts at
		/// DeviceConnection.
		/// </summary>
		public SerialConfigData(int portCount){
			_ports = new PortInfo[portCount];
			for(int i=0; i<_ports.Length; i++){
				_ports[i] = new PortInfo(i+1);
			}
		}

		public PortInfo[] Ports{
			get{ return _ports; }
		}

		public object Clone(){
			// The freshly built ports of the new instance are each replaced by a clone of the
			// matching source port, so the copy shares no PortInfo objects with the original.
			SerialConfigData ret = new SerialConfigData(Ports.Length);

			for(int i=0; i<ret.Ports.Length; i++){
				ret.Ports[i] = (PortInfo)Ports[i].Clone();
			}

			return ret;
		}

		public class PortInfo:ICloneable{
			public PortInfo(int portNumber){
				_portNumber = portNumber;
			}

			/// <summary>
			/// Used only by Clone, which sets PortNumber itself.
			/// </summary>
			private PortInfo(){
			}

			private int _portNumber;
			public int PortNumber{
				get{ return _portNumber; }
				set{ _portNumber = value; }
			}

			private int _speed;
			public int Speed{
				get{ return _speed; }
				set{ _speed = value; }
			}

			private int _csize;
			public int CSize{
				get{ return _csize; }
				set{ _csize = value; }
			}

			private Parity _parity;
			public Parity Parity{
				get{ return _parity; }
				set{ _parity = value; }
			}

			private FlowControl _flowControl;
			public FlowControl FlowControl{
				get{ return _flowControl; }
				set{ _flowControl = value; }
			}

			private int _stopBit;
			public int StopBit{
				get{ return _stopBit; }
				set{ _stopBit = value; }
			}

			private UseType _useType = UseType.DeviceConnection;
			public UseType UseType{
				get{ return _useType; }
				set{ _useType = value; }
			}

			private  string _targetType;
			public string TargetType{
				get{ return _targetType; }
				set{ _targetType = value; }
			}

			private  string _description;
			public string Description{
				get{ return _description; }
				set{ _description = value; }
			}

			public object Clone(){
				SerialConfigData.PortInfo ret = new SerialConfigData.PortInfo();
				ret.PortNumber = PortNumber;
				ret.Speed = Speed;
				ret.CSize = CSize;
				ret.Parity = Parity;
				ret.FlowControl = FlowControl;
				ret.StopBit = StopBit;
				ret.UseType = UseType;
				ret.TargetType = SafeStringCopy(TargetType);
				ret.Description = SafeStringCopy(Description);

				return ret;
			}

			/// <summary>
			/// Keeps null as null, and otherwise makes a distinct string instance with the same
			/// text.
			/// </summary>
			private string SafeStringCopy(string str){
				return (str!=null) ? string.Copy(str) : null;
			}
		}
	}

	internal class ComPortUtil{
		/// <summary>
		/// Unknown and None both give "none", so an Unknown value written and read back becomes
		/// None. An enum value with no case returns null.
		/// </summary>
		public static string ParityToString(Parity parity){
			string ret = null;
			switch(parity){
				case Parity.Unknown:
				case Parity.None:
					ret = "none";
					break;
				case Parity.Odd:
					ret = "odd";
					break;
				case Parity.Even:
					ret = "even";
					break;
			}
			return ret;
		}

		/// <summary>
		/// Matching is exact and case-sensitive; anything else, including null, gives Unknown.
		/// </summary>
		public static Parity StringToParity(string parity){
			if(parity=="none"){
				return Parity.None;
			}
			else if(parity=="odd"){
				return Parity.Odd;
			}
			else if(parity=="even"){
				return Parity.Even;
			}
			return Parity.Unknown;
		}

		public static string FlowControlToString(FlowControl flowControl){
			string ret = null;
			switch(flowControl){
				case FlowControl.Unknown:
				case FlowControl.None:
					ret = "none";
					break;
				case FlowControl.Software:
					ret = "software";
					break;
				case FlowControl.Hardware:
					ret = "hardware";
					break;
			}
			return ret;
		}

		public static FlowControl StringToFlowControl(string flowControl){
			if(flowControl=="none"){
				return FlowControl.None;
			}
			else if(flowControl=="hardware"){
				return FlowControl.Hardware;
			}
			else if(flowControl=="software"){
				return FlowControl.Software;
			}
			return FlowControl.Unknown;
		}
	}
}
