/*
 * Keeps one terminal connection per AlexObject, opening SSH1, SSH2 or Telnet sessions either at
 * once or asynchronously. Two hashtables index the same connections, one by connection and one by
 * target object, and Add and Remove update both together. New connections are registered with the
 * global command target before they are recorded. Asynchronous results come back through a wrapper
 * that adds the RMC target to each callback.
 */
using System.Collections;
using System.Windows.Forms;
using Tallelio.Alex.Objects;
using Tallelio.Guevara;
using Tallelio.Guevara.Communication;
using VaraTerm;

namespace Tallelio.Alex.Connection
{
	public class AlConnectionManager
	{
		private Hashtable _alConnectionToTag;
		private Hashtable _alObjectToConnection;

		internal AlConnectionManager()
		{
			_alConnectionToTag = new Hashtable();
			_alObjectToConnection = new Hashtable();
		}

		public AlConnection Add(AlexObject target, ConnectionTag ct)
		{
			AlConnection c = new AlConnection(target, ct);
			_alConnectionToTag[c] = ct;
			// Adding again for the same target replaces its entry here, while the earlier
			// connection stays a key of _alConnectionToTag.
			_alObjectToConnection[target] = c;
			return c;
		}
		public void Remove(AlConnection c)
		{
			_alConnectionToTag.Remove(c);
			_alObjectToConnection.Remove(c.Target);
		}
		public AlConnection FinishAsyncConnection(AlexObject target, ConnectionTag ct)
		{
			GEnv.GlobalCommandTarget.AddNewTerminal(ct);
			return Add(target, ct);
		}

		public void Clear()
		{
			// Iterates over a copy of the keys, so the table is not enumerated while each
			// connection is disconnected; both tables are emptied only afterwards.
			foreach(AlConnection c in new ArrayList(_alConnectionToTag.Keys)) {
				new ConnectionCommandTarget(c.ConnectionTag.Connection).Disconnect();
			}
			_alConnectionToTag.Clear();
			_alObjectToConnection.Clear();
		}

		public AlConnection GetConnection(AlexObject obj)
		{
			return (AlConnection)_alObjectToConnection[obj];
		}
		public AlConnection GetOrCreateConnection(IWin32Window parent, AlexObject obj, AlexConnectionParam param)
		{
			AlConnection conn = GetConnection(obj);
			// An existing connection is returned as is, so the param of later calls for the same
			// object is not used.
			if(conn!=null) return conn;

			SSHTerminalParam xparam = FillSSHParam(param);

			ConnectionTag ct = CommunicationUtil.CreateNewConnection(xparam, (HostKeyCheckCallback)null);
			// A null tag means the connection was not made; nothing is registered or recorded.
			if(ct==null) return null;

			// Sets the terminal size to 256 columns by 25 rows.
			ct.Connection.Resize(256,25);
			GEnv.GlobalCommandTarget.AddNewTerminal(ct);
			return Add(obj, ct);
		}
		public SocketWithTimeout AsyncCreateConnection(IAsyncConnectionClient client, IWin32Window parent, AlexObject obj, AlexConnectionParam param)
		{
			// Throws InvalidCastException if obj is not an RMC.
			RMC target = (RMC)obj;
			return CommunicationUtil.StartNewConnection(
				new ConnectionWrapper(target, client), 
				FillSSHParam(param), 
				param.Password,
				(HostKeyCheckCallback)null);
		}
		class ConnectionWrapper : ISocketWithTimeoutClient {
			private RMC _rmc;
			private IAsyncConnectionClient _inner;
			public ConnectionWrapper(RMC rmc, IAsyncConnectionClient inner) {
				_inner = inner;
				_rmc = rmc;
			}
			public void ConnectionFailed(string message)
			{
				_inner.ConnectionFailed(_rmc, message);
			}
			public IWin32Window  GetWindow() { return _inner.GetWindow(); }
			public void CancelTimer() { _inner.CancelTimer(); }
			public void  SuccessfullyExit(object result)
			{
				_inner.SuccessfullyExit(_rmc, (ConnectionTag)result);
			}
		}

		/// <summary>
		/// AlexConnectionParam‚©‚çæ‚è‚¾‚µ‚˝’Ę’MŞpXParam‚đ’‚П‚œB
		/// </summary>
		private static SSHTerminalParam FillSSHParam(AlexConnectionParam param) {
			SSHTerminalParam xparam = new SSHTerminalParam(GetConnectionMethod(param), param.Address.ToString(), param.LoginAccount, param.Password);
			xparam.Port = param.Port;
			// Encoding, logging and newline are fixed here and not taken from param.
			xparam.Encoding = EncodingType.EUC_JP;
			xparam.LogType = LogType.None;
			xparam.AuthType = GetAuthType(param);
			xparam.TransmitNL = VaraTerm.NewLine.CR;
			return xparam;
		}
		private static ConnectionMethod GetConnectionMethod(AlexConnectionParam param) {
			// Any method other than SSH1 or SSH2 falls back to Telnet.
			if(param.Method == AlexConnectionParam.ConnectionMethod.SSH1) 
				return ConnectionMethod.SSH1;
			else if(param.Method == AlexConnectionParam.ConnectionMethod.SSH2)
				return ConnectionMethod.SSH2;
			else
				return ConnectionMethod.Telnet;
		}
		private static AuthType GetAuthType(AlexConnectionParam param) {
			// Any auth type other than Password maps to PublicKey.
			if(param.AuthType == AlexConnectionParam.SSHAuthType.Password) 
				return AuthType.Password;
			else
				return AuthType.PublicKey;
		}
	}

}
