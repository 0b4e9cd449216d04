using System;
using System.Net;
using System.Net.NetworkInformation;
using Tallelio.NetUtil;
using Xunit;

namespace Tallelio.Tests
{
	/// <summary>
	/// Category Netns runs only inside namespace rmcd-pc of stubs/iphlpapi/netns.sh (run-tests.sh does that).
	/// </summary>
	public class NetTests
	{
		static uint NetOrder(string ip)
		{
			return BitConverter.ToUInt32(IPAddress.Parse(ip).GetAddressBytes(), 0);
		}

		[Fact, Trait("Category", "Netns")]
		public void AdapterListHasTheVethWithoutLoopback()
		{
			NetworkAdapterInfo a = LocalNetworkInfo.GetAdapter(0);
			Assert.Equal("rmcd0", a.Name);
			Assert.Equal("10.253.0.1", a.IPAddress);
			Assert.Equal("255.255.255.240", a.NetMask);
			Assert.Equal(new byte[] {2, 0, 0, 0, 0, 1}, a.Address);
			Assert.Null(LocalNetworkInfo.GetAdapter(1));
		}

		[Fact, Trait("Category", "Netns")]
		public void SendArpReadsThePeerAfterPingAndFailsForAbsentHosts()
		{
			byte[] mac = new byte[6];
			Assert.Equal(IPStatus.Success, new System.Net.NetworkInformation.Ping().Send("10.253.0.2", 1000).Status);
			Assert.Equal(0, NetCommand.SendArp(NetOrder("10.253.0.2"), 0, mac));
			Assert.Equal(new byte[] {0, 3, 0x45, 2, 0, 1}, mac);
			Assert.Equal(67, NetCommand.SendArp(NetOrder("10.253.0.9"), 0, mac));
		}
	}
}
