/*
 * Copies one entry of the native adapter list into a managed NetworkAdapterInfo. The list comes
 * from GetAdaptersInfo and is held in a static buffer that persists between calls. Fill makes the
 * native call, and GetAdapter resizes the buffer and retries once.
 */
using System;

namespace Tallelio.NetUtil
{
	public class LocalNetworkInfo
	{
		static byte[] _buffer;

		public LocalNetworkInfo()
		{
		}

		const uint ERROR_BUFFER_OVERFLOW = 111;

		/// <summary>
		/// The adapter at the given position of the system's list, or null when there is none.
		/// </summary>
		unsafe public static NetworkAdapterInfo GetAdapter(int index)
		{
			// On a first call the size is 0, so the native call reports overflow and writes back
			// the size it needs.
			uint size = _buffer==null? 0 : (uint)_buffer.Length;
			uint ret = Fill(&size);
			if(ret==ERROR_BUFFER_OVERFLOW) {
				_buffer = new byte[size];
				ret = Fill(&size);
			}
			if(ret!=0)
				return null;
			fixed(byte* p = _buffer) {
				IP_ADAPTER_INFO* info = (IP_ADAPTER_INFO*)p;
				// For index 2 this follows Next twice; those pointers lie inside _buffer, which is
				// why the walk stays within the fixed block.
				for(int i=0; info!=null && i<index; i++)
					info = info->Next;
				if(info==null)
					return null;
				byte[] mac = new byte[Math.Min(info->AddressLength, 8)];
				for(int i=0; i<mac.Length; i++)
					mac[i] = info->Address[i];
				return new NetworkAdapterInfo(Text(info->AdapterName), Text(info->Description),
					Text(info->IpAddressList.IpAddress), Text(info->IpAddressList.IpMask), mac,
					(int)info->Type, (int)info->Index, (int)info->DhcpEnabled, Text(info->GatewayList.IpAddress));
			}
		}

		unsafe static uint Fill(uint* size)
		{
			if(_buffer==null || _buffer.Length==0)
				return Module.GetAdaptersInfo(null, size);
			fixed(byte* p = _buffer)
				return Module.GetAdaptersInfo((IP_ADAPTER_INFO*)p, size);
		}

		unsafe static string Text(byte* s)
		{
			return new string((sbyte*)s);
		}
	}
}
