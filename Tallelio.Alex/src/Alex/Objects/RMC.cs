using System.Net;
using Tallelio.Alex.Net;

namespace Tallelio.Alex.Objects
{
	/// <summary>
	/// One console server. Its ports follow the model: PortCount = (int)Model.
	/// </summary>
	public class RMC : AlexObject {
		RMCModel _model = RMCModel.Unknown;
		RMCPort[] _ports = new RMCPort[0];

		public string Name { get; set; }
		public IPAddress IPAddress { get; set; }
		public MACAddress MAC { get; set; }
		public string SoftwareVersion { get; set; }
		public string HardwareVersion { get; set; }

		/// <summary>
		/// Stored as rmc_id; read back as a MAC, so a missing MAC is all zeros.
		/// </summary>
		public string RMCID {
			get { return MAC == null ? "000000000000" : MAC.HexString; }
		}

		/// <summary>
		/// A new model gives new (unsaved) ports 1..N; the same model keeps the ports.
		/// </summary>
		public RMCModel Model {
			get { return _model; }
			set {
				if (value == _model)
					return;
				_model = value;
				_ports = new RMCPort[(int)value];
				for (int i = 0; i < _ports.Length; i++)
					_ports[i] = new RMCPort(this, i + 1);
			}
		}

		public int PortCount {
			get { return _ports.Length; }
		}

		public RMCPort[] Ports {
			get { return _ports; }
		}

		public RMCPort GetPortByPortNumber(int portNumber) {
			return (portNumber < 1 || portNumber > _ports.Length) ? null : _ports[portNumber - 1];
		}

		public override string ObjectName {
			get { return Name; }
		}

		public override object ApplyVisitor(IAlexVisitor visitor) {
			return visitor.RMC(this);
		}
	}

	/// <summary>
	/// One serial port of an RMC, numbered from 1. -1 and Unknown mean "not known".
	/// </summary>
	public class RMCPort : AlexObject {
		RMC _parent;
		int _portNumber;

		internal RMCPort(RMC parent, int portNumber) {
			_parent = parent;
			_portNumber = portNumber;
			Speed = StopBit = CSize = -1;
			Parity = Parity.Unknown;
			FlowControl = FlowControl.Unknown;
			UseType = UseType.Unknown;
		}

		public RMC Parent {
			get { return _parent; }
		}

		public int PortNumber {
			get { return _portNumber; }
		}

		public string Description { get; set; }
		public string TargetType { get; set; }
		public int Speed { get; set; }
		public int StopBit { get; set; }
		public int CSize { get; set; }
		public Parity Parity { get; set; }
		public FlowControl FlowControl { get; set; }
		public UseType UseType { get; set; }

		public override string ObjectName {
			get { return "port" + _portNumber; }
		}

		public override object ApplyVisitor(IAlexVisitor visitor) {
			return visitor.RMCPort(this);
		}
	}
}
