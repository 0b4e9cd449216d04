/*
 * Holds the settings for reaching a device: address or host name, protocol, port, authentication
 * method and login credentials. RMCConnectionParam adds the RMC they belong to and an enable
 * password. The properties are plain stores with no checks.
 */
using System.Net;

namespace Tallelio.Alex.Connection
{
	/// <summary>
	/// Abstract with a protected constructor, so only subclasses such as RMCConnectionParam are
	/// created.
	/// </summary>
	public abstract class AlexConnectionParam
	{
		public enum ConnectionMethod {
			SSH1,
			SSH2,
		}
		public enum SSHAuthType {
			Password,
			PublicKey,
		}

		/// <summary>
		/// Defaults: no address or host name, SSH2, password authentication and port 22.
		/// </summary>
		IPAddress _address = null;
		string _hostname = null;
		ConnectionMethod _connectionMethod = ConnectionMethod.SSH2;
		SSHAuthType _authType = SSHAuthType.Password;
		int _port = 22;
		string _loginAccount;
		string _password;
		
		protected AlexConnectionParam()
		{
		}
		public IPAddress Address {
			get {
				return _address;
			}
			set {
				_address = value; 
			}
		}
		public string HostName {
			get {
				return _hostname;
			}
			set {
				_hostname = value; 
			}
		}
		public ConnectionMethod Method {
			get {
				return _connectionMethod; 
			}
			set {
				_connectionMethod = value; 
			}
		}
		public int Port {
			get {
				return _port;
			}
			set {
				_port = value; 
			}
		}
		public SSHAuthType AuthType {
			get {
				return _authType; 
			}
			set {
				_authType = value; 
			}
		}
		public string LoginAccount {
			get {
				return _loginAccount;
			}
			set {
				_loginAccount = value; 
			}
		}
		public string Password {
			get {
				return _password;
			}
			set {
				_password = value; 
			}
		}
	}
	public class RMCConnectionParam : AlexConnectionParam {
		Objects.RMC _rmc;
		string _enablePassword;

		/// <summary>
		/// Private, so outside this class an instance can only be made by passing an RMC, which is
		/// read-only afterwards.
		/// </summary>
		RMCConnectionParam():base() {}
		public RMCConnectionParam(Objects.RMC rmc) {
			_rmc = rmc;
		}
		public Objects.RMC RMC {
			get {
				return _rmc;
			}
		}
		public string EnablePassword {
			get {
				return _enablePassword;
			}
			set {
				_enablePassword = value; 
			}
		}

	}
}
