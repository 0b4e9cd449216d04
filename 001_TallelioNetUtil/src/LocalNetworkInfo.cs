namespace Tallelio.NetUtil
{
	public class LocalNetworkInfo
	{
		/// <summary>
		/// Static, so one buffer is shared by every instance.
		/// </summary>
		static byte[] _buffer;

		public LocalNetworkInfo()
		{
		}
	}
}
