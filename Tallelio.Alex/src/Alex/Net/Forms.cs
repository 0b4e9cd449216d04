/*
 * Event argument types for host detection: one reports a found host's IP and MAC address, the
 * other reports progress as a percentage.
 */
using System;

namespace Tallelio.Alex.Net
{
	/// <summary>
	/// Summary description for DetectEventArgs.
	/// </summary>
	public class DetectEventArgs : EventArgs
	{
		System.Net.IPAddress _address;
		MACAddress _mac;
		public DetectEventArgs()
		{
		}

		public System.Net.IPAddress Address {
			get { return _address;}
			set { this._address = value;}
		}

		public MACAddress MAC {
			get { return _mac;}
			set { this._mac = value;}
		}
	}
	
	public class DetectProgressEventArgs : EventArgs
	{
		int _percent = 0;
		public DetectProgressEventArgs()
		{
		}
		
		public int Percent
		{
			get {return _percent;}
			set {
				// Clamps the value into 0..100, so 150 is stored as 100 and -5 as 0.
				if(value<0)_percent=0;
				else if(value>100)_percent=100;
				else _percent = value;							
			}
		}		
	}
}
