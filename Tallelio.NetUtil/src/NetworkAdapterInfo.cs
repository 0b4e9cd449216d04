/*
 * Holds one adapter's details as read-only properties. The values are fixed by the internal
 * constructor, which LocalNetworkInfo.GetAdapter calls after copying them from the native record.
 */
using System;

namespace Tallelio.NetUtil
{
	public class NetworkAdapterInfo
	{
		private string		_name;
		private string		_description;
		private string		_ipAddress;
		private string		_netMask;
		private byte[]		_address;
		private int			_type;
		private int			_index;
		private int			_dhcpEnabled;
		private string		_gatewayAddress;

		internal NetworkAdapterInfo(string name, string description, string ipAddress, string netMask, byte[] address, int type, int index, int dhcpEnabled, string gatewayAddress)
		{
			_name = name;
			_description = description;
			_ipAddress = ipAddress;
			_netMask = netMask;
			// The caller's array is stored as is, and Address hands out that same array, so any
			// change made by a caller shows in every later read.
			_address = address;
			_type = type;
			_index = index;
			_dhcpEnabled = dhcpEnabled;
			_gatewayAddress = gatewayAddress;
		}

		public string Name
		{
			get {return _name;}
		}

		public string Description
		{
			get {return _description;}
		}

		public string IPAddress
		{
			get {return _ipAddress;}
		}

		public string NetMask
		{
			get {return _netMask;}
		}

		public byte[] Address
		{
			get {return _address;}
		}

		public int Type
		{
			get {return _type;}
		}

		public int Index
		{
			get {return _index;}
		}

		/// <summary>
		/// This is a raw integer copied from the native record rather than a bool.
		/// </summary>
		public int DHCPEnabled
		{
			get {return _dhcpEnabled;}
		}

		public string GatewayAddress
		{
			get {return _gatewayAddress;}
		}
	}
}
