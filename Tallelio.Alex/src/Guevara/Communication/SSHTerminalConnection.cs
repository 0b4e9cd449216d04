// SSH1 stand-in: no package has an SSH1 client, so a session stored as ConnectionMethod.SSH1 is
// made with SSH2 here. Telnet is unreachable from the program and not made at all.
using System;
using System.Threading;
using Renci.SshNet;
using VaraTerm;

namespace Tallelio.Guevara.Communication
{
	internal class SSHTerminalConnection : TerminalConnection
	{
		private SshClient _client;
		private ShellStream _stream;
		private ManualResetEvent _closed = new ManualResetEvent(false);
		private int _closing;
		private bool _eof;

		/// <summary>Connects, authenticates (password and keyboard-interactive) and opens a vt100 shell.</summary>
		internal SSHTerminalConnection(TCPTerminalParam param, string password, HostKeyCheckCallback keycheck, SocketWithTimeout owner) : base(param) {
			if(param.Method==ConnectionMethod.Telnet) throw new NotSupportedException("Telnet connections are not supported");
			string account = ((SSHTerminalParam)param).Account;
			KeyboardInteractiveAuthenticationMethod kbd = new KeyboardInteractiveAuthenticationMethod(account);
			kbd.AuthenticationPrompt += delegate(object sender, Renci.SshNet.Common.AuthenticationPromptEventArgs e) {
				foreach(Renci.SshNet.Common.AuthenticationPrompt prompt in e.Prompts) prompt.Response = password;
			};
			ConnectionInfo info = new ConnectionInfo(param.Host, param.Port, account, new PasswordAuthenticationMethod(account, password), kbd);
			info.Timeout = TimeSpan.FromSeconds(20);
			_client = new SshClient(info);
			_client.HostKeyReceived += delegate(object sender, Renci.SshNet.Common.HostKeyEventArgs e) {
				e.CanTrust = keycheck==null || keycheck(e);
			};
			if(owner!=null) owner._client = _client;
			_client.Connect();
			_stream = _client.CreateShellStream("vt100", 256, 25, 0, 0, 0x10000);
			_stream.Closed += delegate { _closed.Set(); };
			// A lost session (TCP closed, or a message SSH.NET cannot read) ends only the session, not the stream: end Read too.
			_client.ErrorOccurred += delegate { _closed.Set(); _stream.Dispose(); };
		}

		public override bool Available {
			get {return _closing==0 && _stream.DataAvailable;}
		}

		protected override void Write(byte[] data) {
			if(_closing!=0) return; // keys typed into a pane after the session ended
			_stream.Write(data, 0, data.Length);
			_stream.Flush();
		}

		protected override void ResizePty(int cols, int rows) {
			if(_closing==0) _stream.ChangeWindowSize((uint)cols, (uint)rows, 0, 0);
		}

		protected internal override int Read(byte[] buffer) {
			int n = _stream.Read(buffer, 0, buffer.Length);
			_eof = n==0;
			return n;
		}

		public override void Close() {
			if(Interlocked.Exchange(ref _closing, 1)!=0) return;
			try {
				// Disposing the stream while the server closes the channel can deadlock.
				if(_eof) _closed.WaitOne(3000);
				_stream.Dispose();
				_client.Dispose();
			}
			catch(Exception) {
			}
		}
	}
}
