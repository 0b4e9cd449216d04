/*
 * Sends one ICMP echo request over a raw socket and reports whether a reply arrived, how long the
 * wait took and, through an ARP lookup, the replying host's MAC address. MACAddress packs six
 * bytes into the low 48 bits of a ulong and converts between that value, colon-separated hex text,
 * and vendor and model checks. Send builds the packet with CreatePacket, which computes the
 * checksum by serializing the packet once with a zero checksum; Serialize then produces the bytes
 * actually sent. PingResult carries the outcome, and its fields keep their defaults when no reply
 * is recognised.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;

using Tallelio.Alex.Objects;

namespace Tallelio.Alex.Net
{
	[Serializable]
	public class MACAddress {
		/// <summary>
		/// Holds the six address bytes big-endian in the low 48 bits; values built from bytes leave
		/// the upper 16 bits zero.
		/// </summary>
		private ulong _mac;
		public MACAddress(ulong mac) {
			_mac = mac;
		}
		
		public MACAddress(string value) {
			StringBuilder sb = new StringBuilder();
			// Removes the colons and parses the rest as one hex number, so "00:11:22:33:44:55"
			// becomes 0x001122334455; non-hex text or more than 16 hex digits makes Int64.Parse
			// throw.
			foreach(string s in value.Split(':'))
				sb.Append(s);
			_mac = (ulong)Int64.Parse(sb.ToString(), System.Globalization.NumberStyles.HexNumber);
		}
		
		public MACAddress(byte[] mac) {
			_mac = 0;
			// Reads the first six bytes with the first one most significant, so
			// {0x00,0x11,0x22,0x33,0x44,0x55} gives 0x001122334455; an array shorter than six
			// bytes throws.
			for(int i=0; i<6; i++) {
				  _mac <<= 8;
				  _mac |= mac[i];
			}
		}
		
		public ulong LongVal {
			get {
				return _mac;
			}
		}
		
		public string StrVal {
			get {
				StringBuilder sb = new StringBuilder();
				// Emits the bytes from the most significant of the six down, so 0x001122334455
				// prints as 00:11:22:33:44:55.
				for(int i=5; i>=0; i--) {
					sb.Append(((byte)(_mac >> i * 8)).ToString("X2"));
					if(i > 0)
						sb.Append(':');
				}
				
				return sb.ToString();
			}
		}
		
		public string HexString {
			get {
				// Gives the same digits as StrVal without separators, zero-padded to 12.
				return _mac.ToString("X12");
			}
		}
		
		public override string ToString() {
			return StrVal;
		}
		
		public override int GetHashCode() {
			return _mac.GetHashCode();
		}
		
		public override bool Equals(object obj) {
			// Compares only the stored value; an argument that is not a MACAddress throws
			// InvalidCastException.
			return this._mac == ((MACAddress)obj)._mac;
		}

		static private uint GetVendorID(ulong mac) {
			// Drops the low 24 bits and keeps the next 32; for a 48-bit value, that is its top 24
			// bits.
			return (uint)((mac>>24)&0xFFFFFFFF);
		}

		public bool IsRMCAddress {
			get {
				if(GetVendorID(this._mac)!=837) return false;
				return true;
			}
		}
		
		public RMCModel GetRMCModel() {
			if(!IsRMCAddress)
				return RMCModel.Unknown;

			// The low 24 bits pick the model by range. For example, 0x000080 and 0x000500 give
			// MP200 and 0x021000 gives MP1200, while 0x000100 through 0x0003FF fall in a gap and
			// give Unknown.
			int code = (int)(this._mac & 0xFFFFFF);
			if(0x60 <= code && code <= 0xFF) {
				return RMCModel.MP200;
			} else if(0x400 <= code && code <= 0x1FFFF) {
				return RMCModel.MP200;
			} else if(0x20000 <= code && code <= 0x2FFFF) {
				return RMCModel.MP1200;
			} else {
				return RMCModel.Unknown;
			}
		}
	}
	
	public class PingResult
	{
		IPAddress _address;
		MACAddress _mac;// arp から取得
		
		bool _result;
		int _responseTime;
		
		public IPAddress Address {
			get { return _address;}
			set { this._address = value;}
		}
		
		public MACAddress MAC {
			get { return _mac;}
			set { this._mac = value;}
		}
		
		public bool Result {
			get { return _result;}
			set { this._result = value;}
		}
		
		public int ResponseTime {
			get { return _responseTime;}
			set { this._responseTime = value;}
		}
	}
	public sealed class Ping
	{
		private class IcmpPacket
		{
			public Byte Type;// type of message
			public Byte SubCode;// type subcode
			public UInt16 CheckSum;// ones complement checksum of struct
			public UInt16 Identifier;
			public UInt16 SequenceNumber;
			public Byte[] Data;
		}// end class IcmpPacket

		#region private static constants
		private const int SOCKET_ERROR = -1;
		private const int ICMP_ECHO = 8;
		#endregion

		private Ping(){}
			
		/// <summary>
		/// Resolves the host, sends one echo request with a 32-byte payload and waits up to timeout
		/// milliseconds for the first read; Result is true only when a type-0 reply was read.
		/// </summary>
		public static PingResult Send(string host, int timeout) 
		{
			PingResult res = new PingResult();
			
			Socket sock = new Socket(AddressFamily.InterNetwork, SocketType.Raw, ProtocolType.Icmp);
			// This timeout bounds the synchronous ReceiveFrom in the loopback branch; the
			// asynchronous wait below is bounded by the timeout argument instead.
			sock.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 1000);
			
			EndPoint localEndPoint = GetLocalEndPoint();
			EndPoint remoteEndPoint = GetEndPoint( host );

			IcmpPacket packet = CreatePacket(32);
			byte[] sendData = Serialize( packet );
			if ( sendData == null ) {
				throw new Exception( "Error in Making Packet" );
			}
					
			// client send time
			int tickCountBegin = Environment.TickCount;
			int errorCode;
			errorCode = sock.SendTo(sendData, sendData.Length, 0, remoteEndPoint);
			if ( errorCode == SOCKET_ERROR ) {
				throw new Exception("Socket Error: cannot send packet");
			}
			// 256 bytes holds a 20-byte IP header plus the 40-byte echo reply.
			byte[] rcvData = new byte[256];
			// server response time + client receive time

			IAsyncResult ar = sock.BeginReceiveFrom(rcvData, 0, rcvData.Length, SocketFlags.None, ref localEndPoint, null, null);
			
			bool completed = ar.AsyncWaitHandle.WaitOne(timeout, false);
			// Measured after the wait ends, so it includes the whole wait whether or not a reply
			// came.
			int responseTime = Environment.TickCount - tickCountBegin;
			if(completed) {
				int bytesReceived = sock.EndReceiveFrom(ar, ref localEndPoint);
				// On loopback the raw socket first reads the echo request it sent; the reply follows.
				if(bytesReceived>21 && rcvData[20] == ICMP_ECHO)
					bytesReceived = sock.ReceiveFrom(rcvData, ref localEndPoint);
				// Offset 20 skips an IPv4 header without options and lands on the ICMP type, where
				// 0 means echo reply; the length check ensures that byte was received.
				if(bytesReceived>21 && rcvData[20] == 0) {
					IPAddress address = ((IPEndPoint)remoteEndPoint).Address;
					res.Address = address;
					res.Result = true;
					res.ResponseTime = responseTime;
					MACAddress mac = GetMACAddress(address);
					// When ARP fails, a zero MAC is stored instead of null, so a successful result
					// always carries a MAC object.
					if(mac!=null) {
						res.MAC = mac;
					} else {
						res.MAC = new MACAddress(0);
					}
				}
			}
			sock.Close();
			return res;
		}
		
		private static MACAddress GetMACAddress(IPAddress address) {
			byte[] macbytes = new byte[6];
			// Builds the address big-endian and passes it through HostToNetworkOrder; any nonzero
			// return from SendArp is treated as failure and gives null.
			uint ipaddress = BytesAddressToInt(address.GetAddressBytes());
			int ret = NetUtil.NetCommand.SendArp((uint)IPAddress.HostToNetworkOrder((int)ipaddress), 0xFF000001, macbytes);
			if(ret!=0)
				return null;
			
			return new MACAddress(macbytes);
		}
		
		private static uint BytesAddressToInt(byte[] t) {
			uint x = 0;
			for(int i=0; i<t.Length; i++) {
				x |= (uint)t[i] << ((3-i)<<3);
			}
			return x;
		}
		
		private static EndPoint GetEndPoint( string host ) {
			IPHostEntry remoteHostEntry;
			
			try {
				remoteHostEntry = Dns.GetHostByName( host );
			}catch (Exception) {
				return null;
			}
		
			// Uses the first resolved address; the port is 0 because ICMP has no ports.
			return new IPEndPoint( remoteHostEntry.AddressList[0], 0 );
		}//Ping.getEndPoint
		
		private static EndPoint GetLocalEndPoint() {
			IPHostEntry localHostEntry = Dns.GetHostByName(Dns.GetHostName());
			
			return new IPEndPoint(localHostEntry.AddressList[0], 0);
		}//Ping.getLocalEndPoint
		private static IcmpPacket CreatePacket(int dataSize) {
			IcmpPacket packet = new IcmpPacket();

			packet.Type = ICMP_ECHO;				// types 
			packet.SubCode = 0;						// subcodes
			// The checksum starts at zero so it does not feed into its own computation; the real
			// value is set at the end of this method.
			packet.CheckSum = UInt16.Parse("0");
			packet.Identifier = UInt16.Parse("45");    
			packet.SequenceNumber = UInt16.Parse("0");

			packet.Data = new Byte[dataSize];

			for(int i = 0; i < dataSize; i++) {
				packet.Data[i] = (byte)'#';
			}
			
			packet.CheckSum = GetCheckSum( packet );

			return packet;
		}//Ping->createPacket

		private static int GetPacketSize(IcmpPacket packet) {
			// Adds the 8-byte ICMP header (type, code, checksum, identifier, sequence) to the
			// payload length.
			return packet.Data.Length + 8;
		 }//Ping->getPacketSize
		 
		private static byte[] Serialize(IcmpPacket packet) {
			int index = 0;
			byte[] sendData = new Byte[GetPacketSize(packet)];

			byte[] type		= new byte[1];
			Byte[]	code		= new Byte[1];

			// BitConverter writes these fields in machine byte order, the same order GetCheckSum
			// uses to read them back.
			byte[] checkSum	= BitConverter.GetBytes(packet.CheckSum);
			byte[] identifier	= BitConverter.GetBytes(packet.Identifier);
			byte[] seqNumber		= BitConverter.GetBytes(packet.SequenceNumber);
			byte[] data			= packet.Data;

			type[0] = packet.Type;
			code[0] = packet.SubCode;
				
			Array.Copy(type, 0, sendData, index, type.Length);
			index += type.Length;
			
			Array.Copy(code, 0, sendData, index, code.Length);
			index += code.Length;
			
			Array.Copy(checkSum, 0, sendData, index, checkSum.Length);
			index += checkSum.Length;

			Array.Copy(identifier, 0, sendData, index, identifier.Length);
			index += identifier.Length;

			Array.Copy(seqNumber, 0, sendData, index, seqNumber.Length);
			index += seqNumber.Length;

			Array.Copy(data, 0, sendData, index, data.Length);
			index += data.Length;
					
			// A length mismatch returns null, which both callers turn into an exception.
			if(index!=GetPacketSize(packet)) {
				return null;
			}
	
			return sendData;
		}//end serialize
	 
		private static UInt16 GetCheckSum(IcmpPacket packet) {
			// Serializes with the checksum field still zero, because CreatePacket calls this
			// before assigning it.
			byte[] data = Serialize( packet );
			if ( data == null ) {
				throw new Exception( "Error in Making Packet" );
			}
			double	packetsize=Convert.ToDouble(GetPacketSize(packet));
			// Rounds up so that an odd byte count still gets a last word; the 40-byte packet built
			// by Send gives 20 words.
			int		wordCount=Convert.ToInt32(Math.Ceiling(packetsize/2));
			
			UInt16[] packetarray = new UInt16[wordCount];
			int index = 0;
			for(int i = 0; i < wordCount; i++) {
				packetarray[i]=BitConverter.ToUInt16(data,index);
				index = index + 2;
			}

			return CalcCheckSum(packetarray, wordCount);
		}

		private static UInt16 CalcCheckSum(UInt16[] buf, int size) {
			int sumOfShorts = 0;
			int i = 0;

			for(; size > 0; size--) {
				sumOfShorts += Convert.ToInt32(buf[i]);
				i++;
			}

			// Folds carries from the high 16 bits back into the low 16, twice, then inverts the
			// result to form the ones' complement checksum. For example, a sum of 0x1FFFE folds to
			// 0xFFFF, and ~ gives 0x0000.
			sumOfShorts = (sumOfShorts >> 16) + (sumOfShorts & 0xffff);
			sumOfShorts += (sumOfShorts >> 16);

			return (UInt16)(~sumOfShorts);
		}
	}
}
