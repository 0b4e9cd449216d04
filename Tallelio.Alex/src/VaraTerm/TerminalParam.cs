/*
 * Settings objects for one session: TerminalParam holds the text options, TCPTerminalParam adds
 * host, method and port, and SSHTerminalParam adds account, password and authentication type.
 */
namespace VaraTerm
{
	public enum ConnectionMethod {Telnet, SSH1, SSH2}
	public enum AuthType {Password, PublicKey}
	public enum EncodingType {ISO8859_1, EUC_JP, SJIS, UTF8, NEC_JIS}
	public enum LogType {None}
	public enum NewLine {CR, LF, CRLF}

	/// <summary>
	/// Settings of one terminal session. Encoding, TransmitNL and LocalEcho may change while it runs.
	/// </summary>
	public abstract class TerminalParam
	{
		/// <summary>
		/// Defaults are EUC_JP encoding, CR sent for Enter and no local echo.
		/// </summary>
		private EncodingType _encoding = EncodingType.EUC_JP;
		private NewLine _transmitNL = NewLine.CR;
		private bool _localEcho;

		public EncodingType Encoding {
			get {return _encoding;}
			set {_encoding = value;}
		}
		public LogType LogType {
			// The value is discarded.
			set {}
		}
		public NewLine TransmitNL {
			get {return _transmitNL;}
			set {_transmitNL = value;}
		}
		public bool LocalEcho {
			get {return _localEcho;}
			set {_localEcho = value;}
		}
	}

	public abstract class TCPTerminalParam : TerminalParam
	{
		private string _host;
		private ConnectionMethod _method;
		private int _port;

		protected TCPTerminalParam(ConnectionMethod method, string host) {
			_method = method;
			_host = host;
			// The default port follows the method, 23 for Telnet and 22 for SSH1 and SSH2; the
			// Port setter can change it.
			_port = method==ConnectionMethod.Telnet ? 23 : 22;
		}
		public string Host {
			get {return _host;}
		}
		public int Port {
			get {return _port;}
			set {_port = value;}
		}
		public ConnectionMethod Method {
			get {return _method;}
		}
	}

	public class SSHTerminalParam : TCPTerminalParam
	{
		private string _account;
		private string _password;
		private AuthType _authType;

		public SSHTerminalParam(ConnectionMethod method, string host, string account, string password) : base(method, host) {
			_account = account;
			_password = password;
		}
		public string Account {
			get {return _account;}
		}
		/// <summary>
		/// Returns the password given to the constructor.
		/// </summary>
		public string Passphrase {
			get {return _password;}
		}
		public AuthType AuthType {
			// Defaults to Password, the enum's first value.
			get {return _authType;}
			set {_authType = value;}
		}
	}
}
