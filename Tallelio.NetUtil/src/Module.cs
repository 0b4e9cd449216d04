/*
 * Declares the iphlpapi entry points used by LocalNetworkInfo and NetCommand;
 * SuppressUnmanagedCodeSecurity skips the runtime's security stack walk on each call.
 */
using System.Runtime.InteropServices;
using System.Security;

namespace Tallelio.NetUtil
{
	internal static class Module
	{
		[DllImport("iphlpapi.dll")]
		[SuppressUnmanagedCodeSecurity]
		unsafe public static extern uint GetAdaptersInfo(IP_ADAPTER_INFO* pAdapterInfo, uint* pOutBufLen);

		[DllImport("iphlpapi.dll")]
		[SuppressUnmanagedCodeSecurity]
		unsafe public static extern uint SendARP(uint DestIP, uint SrcIP, uint * pMacAddr, uint * PhyAddrLen);

		/// <summary>
		/// Test and main both query adapter 0, discard the result and return 0 whatever happens.
		/// </summary>
		public static int Test()
		{
			new LocalNetworkInfo();
			LocalNetworkInfo.GetAdapter(0);
			return 0;
		}

		public static int main()
		{
			new LocalNetworkInfo();
			LocalNetworkInfo.GetAdapter(0);
			return 0;
		}
	}
}
