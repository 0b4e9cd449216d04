using System;
using System.Runtime.InteropServices;

namespace Tallelio.NetUtil
{
	/// <summary>
	/// The IP Helper API's IP_ADDR_STRING: addresses as NUL-terminated dotted strings.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct IP_ADDR_STRING
	{
		public IntPtr Next;
		public fixed byte IpAddress[16];
		public fixed byte IpMask[16];
		public uint Context;
	}

	/// <summary>
	/// The IP Helper API's IP_ADAPTER_INFO, with the Windows layout; GetAdaptersInfo chains them through Next.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	unsafe internal struct IP_ADAPTER_INFO
	{
		public IP_ADAPTER_INFO* Next;
		public uint ComboIndex;
		public fixed byte AdapterName[260];
		public fixed byte Description[132];
		public uint AddressLength;
		public fixed byte Address[8];
		public uint Index;
		public uint Type;
		public uint DhcpEnabled;
		public IntPtr CurrentIpAddress;
		public IP_ADDR_STRING IpAddressList;
		public IP_ADDR_STRING GatewayList;
		public IP_ADDR_STRING DhcpServer;
		public int HaveWins;
		public IP_ADDR_STRING PrimaryWinsServer;
		public IP_ADDR_STRING SecondaryWinsServer;
		public long LeaseObtained;
		public long LeaseExpires;
	}
}
