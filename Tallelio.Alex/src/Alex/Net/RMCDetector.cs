using System;
using System.Net;
using System.Threading;
using Tallelio.NetUtil;

namespace Tallelio.Alex.Net
{
	/// <summary>
	/// Finds RMCs on the segment of the first local adapter: pings each of its addresses (the own one
	/// left out), reads the MAC of each answering host from ARP and raises Detect for RMC MACs. Events
	/// arrive through the SynchronizationContext of the thread that made the detector, if it has one.
	/// </summary>
	public class RMCDetector
	{
		int _parallel;
		int _timeout;
		uint _first = 1, _last, _local, _next;
		int _done;
		SynchronizationContext _context;

		public event DetectEventHandler Detect;
		public event DetectProgressEventHandler Progress;
		public event DetectFinishEventHandler Finish;

		/// <param name="parallel">pings at a time</param>
		/// <param name="timeout">wait for each reply in ms</param>
		public RMCDetector(int parallel, int timeout)
		{
			_parallel = parallel;
			_timeout = timeout;
			_context = SynchronizationContext.Current;
			NetworkAdapterInfo a = LocalNetworkInfo.GetAdapter(0);
			if(a==null)
				return;
			_local = ToUInt(IPAddress.Parse(a.IPAddress));
			uint mask = ToUInt(IPAddress.Parse(a.NetMask));
			_first = (_local & mask) + 1;
			_last = (_local | ~mask) - 1;
		}

		public IPAddress FirstAddress {
			get { return ToAddress(_first);}
		}

		public IPAddress LastAddress {
			get { return ToAddress(_last);}
		}

		public void AsyncExecute()
		{
			_next = _first;
			_done = 0;
			Thread t = new Thread(new ThreadStart(Run));
			t.IsBackground = true;
			t.Start();
		}

		void Run()
		{
			Thread[] workers = new Thread[_parallel];
			for(int i=0; i<workers.Length; i++) {
				workers[i] = new Thread(new ThreadStart(Scan));
				workers[i].IsBackground = true;
				workers[i].Start();
			}
			foreach(Thread w in workers)
				w.Join();
			Raise(delegate { if(Finish!=null) Finish(this, EventArgs.Empty); });
		}

		void Scan()
		{
			long total = (long)_last - _first + 1;
			while(true) {
				uint ip;
				lock(this) {
					if(_next>_last)
						return;
					ip = _next++;
				}
				if(ip!=_local)
					Probe(ToAddress(ip));
				lock(this) {
					DetectProgressEventArgs p = new DetectProgressEventArgs();
					p.Percent = (int)(++_done * 100 / total);
					Raise(delegate { if(Progress!=null) Progress(this, p); });
				}
			}
		}

		void Probe(IPAddress address)
		{
			PingResult r;
			try {
				r = Ping.Send(address.ToString(), _timeout);
			}
			catch(Exception) {
				return;
			}
			if(!r.Result || !r.MAC.IsRMCAddress)
				return;
			DetectEventArgs e = new DetectEventArgs();
			e.Address = address;
			e.MAC = r.MAC;
			Raise(delegate { if(Detect!=null) Detect(this, e); });
		}

		void Raise(ThreadStart raise)
		{
			if(_context!=null)
				_context.Post(delegate { raise(); }, null);
			else
				raise();
		}

		static uint ToUInt(IPAddress a)
		{
			byte[] b = a.GetAddressBytes();
			return (uint)(b[0]<<24 | b[1]<<16 | b[2]<<8 | b[3]);
		}

		static IPAddress ToAddress(uint ip)
		{
			return new IPAddress(new byte[] {(byte)(ip>>24), (byte)(ip>>16), (byte)(ip>>8), (byte)ip});
		}
	}
}
