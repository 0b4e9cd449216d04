using System.Net.Sockets;
using Microsoft.Win32;
using System.Security;


namespace Tallelio.NetUtil
{
	/// <summary>
	/// Holds no state; the constructor does nothing.
	/// </summary>
	public class NetCommand
	{
		public NetCommand()
		{
		}

		/// <summary>
		/// Looks up the hardware address of destIp (network byte order) into mac; 0 on success.
		/// </summary>
		unsafe public static int SendArp(uint destIp, uint srcIp, byte[] mac)
		{
			uint* buf = stackalloc uint[2];
			uint len = 6;
			uint ret = Module.SendARP(destIp, srcIp, buf, &len);
			if(ret!=0)
				return (int)ret;
			byte* b = (byte*)buf;
			for(int i=0; i<mac.Length && i<len; i++)
				mac[i] = b[i];
			return 0;
		}
	}
}
