using System;
using System.Threading;
using Tallelio.Guevara.Communication;
using Tallelio.Guevara.Text;

namespace Tallelio.Guevara
{
	/// <summary>
	/// One live session: the connection, its document and the receive loop that feeds the document.
	/// After each received chunk the pane (PaneReceiver) is told first, then EventReceiver; both on
	/// the receive thread. OnDisconnect comes once, when the stream ends or fails.
	/// </summary>
	public class ConnectionTag
	{
		public interface IEventReceiver
		{
			void OnUpdate();
			void OnDisconnect();
		}

		private TerminalConnection _connection;
		private TerminalDocument _document;
		private IEventReceiver _eventReceiver, _paneReceiver;
		private Thread _thread;
		private bool _terminated;

		public ConnectionTag(TerminalConnection connection) {
			_connection = connection;
			_document = new TerminalDocument(256, 25);
			connection._tag = this;
		}

		public TerminalConnection Connection {get {return _connection;}}
		public TerminalDocument Document {get {return _document;}}
		public bool IsTerminated {get {return _terminated;}}
		public IEventReceiver EventReceiver {
			get {return _eventReceiver;}
			set {_eventReceiver = value;}
		}
		/// <summary>The link of the terminal pane showing this session, told before EventReceiver.</summary>
		public IEventReceiver PaneReceiver {
			get {return _paneReceiver;}
			set {_paneReceiver = value;}
		}

		internal void Start() {
			lock(this) {
				if(_thread!=null) return;
				_thread = new Thread(Receive);
				_thread.IsBackground = true;
				_thread.Start();
			}
		}

		internal void MarkTerminated() {
			_terminated = true;
		}

		private void Receive() {
			byte[] buffer = new byte[0x10000];
			try {
				int n;
				while((n = _connection.Read(buffer))>0) {
					_document.Input(_connection.Decode(buffer, n));
					Notify(_paneReceiver, true);
					Notify(_eventReceiver, true);
				}
			}
			catch(Exception) {
			}
			_terminated = true;
			_connection.Close();
			Notify(_paneReceiver, false);
			Notify(_eventReceiver, false);
		}

		private static void Notify(IEventReceiver r, bool update) {
			if(r==null) return;
			try {
				if(update) r.OnUpdate();
				else r.OnDisconnect();
			}
			catch(Exception) { // a failing receiver must not end the session
			}
		}
	}
}
