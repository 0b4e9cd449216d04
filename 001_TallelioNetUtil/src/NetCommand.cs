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
	}
}
