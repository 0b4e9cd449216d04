/*
 * Holds one device's network settings as a mutable object and makes deep copies of it. The
 * constructor fixes the number of interface entries and numbers them from zero, and starts an
 * empty hosts list. Clone rebuilds every part: strings through String.Copy, addresses re-parsed
 * from their text, and each interface and hosts entry through its own Clone. Hosts entries are
 * added and removed only through the methods here, which match entries by host name and address
 * through HostsInfo.Equals.
 */
using System;
using System.Collections;
using System.Net;


namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// ネットワーク関係の設定値を保持するクラスです
	/// GetNetworkConfig, SetNetworkConfigで授受されるデータです。
	/// Windows Formsから使いやすいように、Cloneableにしてあります。
	/// </summary>
	public class NetworkConfigData : ICloneable
	{
		private string _domainName = null;
		private IPAddress _primaryDNS = null;
		private IPAddress _secondaryDNS = null;
		private IPAddress _defaultGateway = null;
		private bool _isNTPEnabled = false;
		private string _ntpServer = null;
		private bool _isSNMPEnabled = false;
		private string _snmpCommunity = null;
		private bool _isSNMPTrapEnabled = false;
		private string _snmpTrapReceiverHost = null;
		private string _snmpTrapCommunity = null;
		private bool _isSSH1Enabled = false;
		private bool _isSSH2Enabled = false;
		private bool _isSSHPublicKeyAuthEnabled = false;
		private bool _isSSHPasswordAuthEnabled = false;
		private InterfaceInfo[] _interfaces = null;
		private string _softwareVersion = null;
		private string _hardwareModel = null;
		private ArrayList _hosts = null;

		/// <summary>
		/// portCount sets the length of the interface array for the object's lifetime. For example,
		/// 3 yields entries with PortNumber 0, 1 and 2, and 0 yields an empty array; a negative
		/// count makes the array allocation throw.
		/// </summary>
		public NetworkConfigData(int portCount)
		{
			_interfaces = new InterfaceInfo[portCount];
			for(int i = 0; i < _interfaces.Length; i++)
			{
				_interfaces[i] = new InterfaceInfo(i);
			}
			_hosts = new ArrayList();
		}

		#region プロパティ
		public string DomainName
		{
			get { return _domainName; }
			set { _domainName = value; }
		}

		public IPAddress PrimaryDNS
		{
			get { return _primaryDNS; }
			set { _primaryDNS = value; }
		}

		public IPAddress SecondaryDNS
		{
			get { return _secondaryDNS; }
			set { _secondaryDNS = value; }
		}

		public IPAddress DefaultGateway
		{
			get { return _defaultGateway; }
			set { _defaultGateway = value; }
		}

		public bool IsNTPEnabled
		{
			get { return _isNTPEnabled; }
			set { _isNTPEnabled = value; }
		}

		public string NTPServer
		{
			get { return _ntpServer; }
			set { _ntpServer = value; }
		}

		public bool IsSNMPEnabled
		{
			get { return _isSNMPEnabled; }
			set { _isSNMPEnabled = value; }
		}

		public string SNMPCommunity
		{
			get { return _snmpCommunity; }
			set { _snmpCommunity = value; }
		}

		public bool IsSNMPTrapEnabled
		{
			get { return _isSNMPTrapEnabled; }
			set { _isSNMPTrapEnabled = value; }
		}

		public string SNMPTrapReceiverHost
		{
			get { return _snmpTrapReceiverHost; }
			set { _snmpTrapReceiverHost = value; }
		}

		public string SNMPTrapCommunity
		{
			get { return _snmpTrapCommunity; }
			set { _snmpTrapCommunity = value; }
		}

		public bool IsSSH1Enabled
		{
			get { return _isSSH1Enabled; }
			set { _isSSH1Enabled = value; }
		}

		public bool IsSSH2Enabled
		{
			get { return _isSSH2Enabled; }
			set { _isSSH2Enabled = value; }
		}

		public bool IsSSHPublicKeyAuthEnabled
		{
			get { return _isSSHPublicKeyAuthEnabled; }
			set { _isSSHPublicKeyAuthEnabled = value; }
		}

		public bool IsSSHPasswordAuthEnabled
		{
			get { return _isSSHPasswordAuthEnabled; }
			set { _isSSHPasswordAuthEnabled = value; }
		}

		/// <summary>
		/// The property has no setter, so the array length stays fixed, but its slots can still be
		/// replaced, as Clone does for every index.
		/// </summary>
		public InterfaceInfo[] Interfaces
		{
			get { return _interfaces; }
		}

		public string SoftwareVersion
		{
			get { return _softwareVersion; }
			set { _softwareVersion = value; }
		}

		public string HardwareModel
		{
			get { return _hardwareModel; }
			set { _hardwareModel = value; }
		}

		/// <summary>
		/// The list is exposed only as IEnumerable, so callers read it here and change it through
		/// the Add, Remove and Contains methods below.
		/// </summary>
		public IEnumerable Hosts
		{
			get { return _hosts; }
		}

		public void AddHostsInfo(HostsInfo info)
		{
			_hosts.Add(info);
		}

		/// <summary>
		/// ArrayList.RemoveAt throws ArgumentOutOfRangeException when index is negative or not less
		/// than the number of entries.
		/// </summary>
		public void RemoveAtHostsInfo(int index)
		{
			_hosts.RemoveAt(index);
		}

		/// <summary>
		/// The entry is matched through HostsInfo.Equals, so a separate object with the same host
		/// name and address counts as a match. Only the first match is removed, and nothing happens
		/// if there is none.
		/// </summary>
		public void RemoveHostsInfo(HostsInfo info)
		{
			_hosts.Remove(info);
		}

		/// <summary>
		/// Like RemoveHostsInfo, this matches by host name and address rather than by object
		/// identity.
		/// </summary>
		public bool ContainsHostsInfo(HostsInfo info)
		{
			return _hosts.Contains(info);
		}
		#endregion

		#region ICloneable メンバ
		/// <summary>
		/// Returns a NetworkConfigData that shares no strings, addresses, interfaces or hosts
		/// entries with this one, so a form can edit the copy and discard it without touching the
		/// source.
		/// </summary>
		public object Clone()
		{
			// The copy starts with the same port count, so its array has the same length. The
			// placeholder entries the constructor creates are then overwritten by the loop below.
			NetworkConfigData ret = new NetworkConfigData(Interfaces.Length);
			ret.DomainName = (DomainName == null ? null : String.Copy(DomainName));
			// Formatting the address and parsing the text again yields a separate IPAddress with
			// the same value.
			ret.PrimaryDNS = (PrimaryDNS == null ? null : IPAddress.Parse(PrimaryDNS.ToString()));
			ret.SecondaryDNS = (SecondaryDNS == null ? null : IPAddress.Parse(SecondaryDNS.ToString()));
			ret.DefaultGateway = (DefaultGateway == null ? null : IPAddress.Parse(DefaultGateway.ToString()));
			ret.IsNTPEnabled = IsNTPEnabled;
			ret.NTPServer = (NTPServer == null ? null : String.Copy(NTPServer));
			ret.IsSNMPEnabled = IsSNMPEnabled;
			ret.SNMPCommunity = (SNMPCommunity == null ? null : String.Copy(SNMPCommunity));
			ret.IsSNMPTrapEnabled = IsSNMPTrapEnabled;
			ret.SNMPTrapReceiverHost = (SNMPTrapReceiverHost == null ? null : String.Copy(SNMPTrapReceiverHost));
			ret.SNMPTrapCommunity = (SNMPTrapCommunity == null ? null : String.Copy(SNMPTrapCommunity));
			ret.IsSSH1Enabled = IsSSH1Enabled;
			ret.IsSSH2Enabled = IsSSH2Enabled;
			ret.IsSSHPublicKeyAuthEnabled = IsSSHPublicKeyAuthEnabled;
			ret.IsSSHPasswordAuthEnabled = IsSSHPasswordAuthEnabled;
			// Bounding the loop by the copy's length is the same as bounding it by this object's
			// length, because both come from Interfaces.Length.
			for(int i = 0; i < ret.Interfaces.Length; i++)
			{
				ret.Interfaces[i] = (InterfaceInfo)Interfaces[i].Clone();
			}
			// Each entry is cloned and appended in enumeration order, so indexes used with
			// RemoveAtHostsInfo refer to the same entries in the copy.
			foreach(HostsInfo hi in Hosts)
			{
				ret.AddHostsInfo((HostsInfo)hi.Clone());
			}
			ret.SoftwareVersion = (SoftwareVersion == null ? null : String.Copy(SoftwareVersion));
			ret.HardwareModel = (HardwareModel == null ? null : String.Copy(HardwareModel));
			return ret;
		}

		#endregion

		
		/// <summary>
		/// 各NIC毎の設定項目をまとめたクラスです
		/// </summary>
		public class InterfaceInfo : ICloneable
		{
			/// <summary>
			/// AUTO is 0, so it is the speed of any interface whose Speed was never set. The
			/// remaining members take 1 through 4 in the order listed.
			/// </summary>
			public enum InterfaceSpeed
			{
				AUTO = 0,
				S10_HALF_DUPLEX,
				S10_FULL_DUPLEX,
				S100_HALF_DUPLEX,
				S100_FULL_DUPLEX
			}


            /// <summary>
            /// This constructor is used by Clone, which sets PortNumber itself right after
            /// construction.
            /// </summary>
            private InterfaceInfo()
			{
			}

			public InterfaceInfo(int portNumber)
			{
				_portNumber = portNumber;
			}


			#region プロパティ
			public int PortNumber
			{
				get { return _portNumber; }
				set { _portNumber = value; }
			}

			public bool IsDHCPEnabled
			{
				get { return _isDHCPEnabled; }
				set { _isDHCPEnabled = value; }
			}

			public IPAddress Address
			{
				get { return _address; }
				set { _address = value; }
			}

			public IPAddress SubnetMask
			{
				get { return _subnetMask; }
				set { _subnetMask = value; }
			}

			public IPAddress BroadcastAddress
			{
				get { return _broadcastAddress; }
				set { _broadcastAddress = value; }
			}

			public InterfaceSpeed Speed
			{
				get { return _speed; }
				set { _speed = value; }
			}

			public string Status
			{
				get { return _status; }
				set { _status = value; }
			}
            #endregion

			#region フィールド
			/// <summary>
			/// Until the properties are set, these fields hold their defaults: port number 0 only
			/// through this path, DHCP false, addresses and status null, and speed AUTO.
			/// </summary>
			private int _portNumber;
			private bool _isDHCPEnabled;
			private IPAddress _address;
			private IPAddress _subnetMask;
			private IPAddress _broadcastAddress;
			private InterfaceSpeed _speed;
			private string _status;

            #endregion

            #region ICloneable メンバ
            /// <summary>
            /// Copies each value into a new instance, re-parsing addresses and copying the status
            /// string, so the copy shares no objects with this one.
            /// </summary>
            public object Clone()
            {
				InterfaceInfo ret = new InterfaceInfo();
				ret.PortNumber = PortNumber;
				ret.IsDHCPEnabled = IsDHCPEnabled;
				ret.Address = (Address == null ? null : IPAddress.Parse(Address.ToString()));
				ret.SubnetMask = (SubnetMask == null ? null : IPAddress.Parse(SubnetMask.ToString()));
				ret.BroadcastAddress = (BroadcastAddress == null ? null : IPAddress.Parse(BroadcastAddress.ToString()));
				ret.Speed = Speed;
				ret.Status = (Status == null ? null : String.Copy(Status));
				return ret;
            }
            #endregion

			
		}

		public class HostsInfo : ICloneable
		{
			public HostsInfo()
			{
			}

			#region プロパティ
			public IPAddress Address
			{
				get { return _address; }
				set { _address = value; }
			}

			public string HostName
			{
				get { return _hostName; }
				set { _hostName = value; }
			}
			#endregion

			/// <summary>
			/// Two entries are equal when both HostName and Address compare equal by value, which
			/// is what Contains and Remove on the hosts list rely on.
			/// </summary>
			public override bool Equals(object obj)
			{
				HostsInfo self = this;
				HostsInfo target = (HostsInfo)obj;

				return (self.HostName.Equals(target.HostName) && self.Address.Equals(target.Address));
			}

			public override int GetHashCode()
			{
				return base.GetHashCode ();
			}

			#region ICloneable メンバ
			/// <summary>
			/// Null address or host name values stay null in the copy; other values are rebuilt as
			/// separate objects.
			/// </summary>
			public object Clone()
			{
				HostsInfo ret = new HostsInfo();
				ret.Address = (Address == null ? null : IPAddress.Parse(Address.ToString()));
				ret.HostName = (HostName == null ? null : String.Copy(HostName));
				return ret;
			}
			#endregion

			#region フィールド
			private IPAddress _address;
			private string _hostName;
			#endregion
		}
	}
}
