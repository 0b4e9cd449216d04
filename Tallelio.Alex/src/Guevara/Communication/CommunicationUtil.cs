using System;
using System.Threading;
using System.Windows.Forms;
using VaraTerm;

namespace Tallelio.Guevara.Communication
{
	/// <summary>Decides on a host key; null accepts any.</summary>
	public delegate bool HostKeyCheckCallback(object hostKeyInfo);

	/// <summary>Callbacks of StartNewConnection, on the connecting thread.</summary>
	public interface ISocketWithTimeoutClient
	{
		void SuccessfullyExit(object result);
		void ConnectionFailed(string message);
		/// <summary>Only while a host-key question is shown: stop the caller's timeout.</summary>
		void CancelTimer();
		IWin32Window GetWindow();
	}

	/// <summary>A connection being made; after Interrupt no callback comes and the socket is closed.</summary>
	public class SocketWithTimeout
	{
		private bool _interrupted;
		internal IDisposable _client;

		public bool Interrupted {
			get {return _interrupted;}
		}

		public void Interrupt() {
			_interrupted = true;
			IDisposable c = _client;
			if(c!=null) c.Dispose();
		}

		internal void Run(ISocketWithTimeoutClient client, TCPTerminalParam param, string password, HostKeyCheckCallback keycheck) {
			ConnectionTag tag;
			try {
				tag = new ConnectionTag(new SSHTerminalConnection(param, password, keycheck, this));
			}
			catch(Exception ex) {
				if(!_interrupted) client.ConnectionFailed(ex.Message);
				return;
			}
			if(_interrupted) tag.Connection.Close();
			else client.SuccessfullyExit(tag);
		}
	}

	public static class CommunicationUtil
	{
		/// <summary>Connects on the calling thread (20 s timeout per step); null on failure.</summary>
		public static ConnectionTag CreateNewConnection(SSHTerminalParam param, HostKeyCheckCallback keycheck) {
			try {
				return new ConnectionTag(new SSHTerminalConnection(param, param.Passphrase, keycheck, null));
			}
			catch(Exception) {
				return null;
			}
		}

		/// <summary>Connects on a worker thread and reports to the client there.</summary>
		public static SocketWithTimeout StartNewConnection(ISocketWithTimeoutClient client, TCPTerminalParam param, string password, HostKeyCheckCallback keycheck) {
			SocketWithTimeout s = new SocketWithTimeout();
			Thread t = new Thread(delegate() { s.Run(client, param, password, keycheck); });
			t.IsBackground = true;
			t.Start();
			return s;
		}
	}
}
