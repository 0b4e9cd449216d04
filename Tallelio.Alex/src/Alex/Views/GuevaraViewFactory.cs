/*
 * Creates terminal views for RMC and RMCPort objects. CreateView uses the preset ConnectionTag if
 * one is set, otherwise it opens an SSH2 password connection with parameters loaded from the
 * database for the RMC. For a port it then waits one second and sends a connect command naming the
 * port number. On success the connection is registered globally, attached to a new GuevaraView and
 * given a receiver that hides the view on disconnect.
 */
using System.Windows.Forms;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Guevara;
using Tallelio.Alex.Data;
using Tallelio.Alex.Connection;
using VaraTerm;

namespace Tallelio.Alex.Views
{
	/// <summary>
	/// Factory object for Guevara views
	/// </summary>
	public abstract class GuevaraViewFactory : AlViewFactory
	{
		/// <summary>
		/// When set, every CreateView call uses this connection instead of opening a new one.
		/// </summary>
		ConnectionTag _ct;

		public GuevaraViewFactory()
		{
		}

		public ConnectionTag ConnectionTag
		{
			get
			{ return _ct; }
			set
			{ _ct = value; }
		}

		public override void AdjustMenu(AlexObject[] target, AlMenuItem menu)
		{
			// Enabled only when exactly one object is selected; an empty or multiple selection
			// disables the item.
			menu.Enabled = (target.Length==1);
		}

		public override ViewCreationResult CreateView(AlexObject target, string command_id)
		{
			// Stays null for targets that are neither RMC nor RMCPort; with a preset connection
			// such a target still gets a view, titled null.
			string title = null;
			ConnectionTag ct = _ct;
			if( target is RMC )
			{
				RMC rmc = (RMC)target;
				title = rmc.Name;
				if( ct==null )
					ct = ConnectToRMC(rmc);
			}
			else if( target is RMCPort )
			{
				RMCPort port = (RMCPort)target;
				title = string.Format("{0} - {1}", port.Parent.Name, port.ObjectName);

				if( ct==null )
					ct = ConnectToPort(port);

				if( ct!=null && !ct.IsTerminated )
				{
					// Blocks the calling thread for one second before writing; for port 3 the text
					// sent is "connect com3\r". The pause and command also apply to a preset
					// connection.
					System.Threading.Thread.Sleep(1000);
					string cmd = "connect com"+port.PortNumber+"\r";
					ct.Connection.WriteChars(cmd.ToCharArray());
				}
			}

			ViewCreationResult ret = new ViewCreationResult();
			if( ct!=null )
			{
				GEnv.GlobalCommandTarget.AddNewTerminal(ct);
				GuevaraView view = new GuevaraView();
				
				// The event receiver is set before Attach and holds the view so OnDisconnect can
				// hide it.
				ct.EventReceiver = new GuevaraViewEventReceiver(view);
				view.Attach(ct);
				view.FakeVisible = true;
				ret.position = ViewPosition.Inner;
				ret.result = CommandResult.Succeeded;
				ret.view = view;
				ret.title = view.Text = title;
				ret.imageIndex = 5;
			}
			else
				ret.result = CommandResult.Failed;
			
			return ret;
		}

		private ConnectionTag ConnectToRMC(RMC rmc)
		{
			AlexConnectionParam param = GetConnectionParam(rmc);

			SSHTerminalParam tp = new SSHTerminalParam(ConnectionMethod.SSH2, param.Address.ToString(), param.LoginAccount, param.Password);
			tp.Port = param.Port;
			tp.Encoding = EncodingType.EUC_JP;
			tp.LogType = LogType.None;
			tp.AuthType = AuthType.Password;
			tp.TransmitNL = NewLine.CR;
			// Encoding EUC_JP and CR as transmitted new line are the initial settings; the view's
			// menus can change both afterwards.
			return Tallelio.Guevara.Communication.CommunicationUtil.CreateNewConnection(tp, null);
		}

		/// <summary>
		/// Opens exactly the same connection as ConnectToRMC, to the port's parent RMC; the port
		/// itself is selected later by the command CreateView sends.
		/// </summary>
		private ConnectionTag ConnectToPort(RMCPort port)
		{
			RMC rmc = port.Parent;
			AlexConnectionParam param = GetConnectionParam(rmc);

			SSHTerminalParam tp = new SSHTerminalParam(ConnectionMethod.SSH2, param.Address.ToString(), param.LoginAccount, param.Password);
			tp.Port = param.Port;
			tp.Encoding = EncodingType.EUC_JP;
			tp.LogType = LogType.None;
			tp.AuthType = AuthType.Password;
			tp.TransmitNL = NewLine.CR;
			return Tallelio.Guevara.Communication.CommunicationUtil.CreateNewConnection(tp, null);
		}

		private AlexConnectionParam GetConnectionParam(RMC rmc)
		{
			RMCConnectionParam param = null;
			
			AlexDBSession s = null;
			try
			{
				// The session is closed in the finally block whether or not loading the parameters
				// throws.
				s = AlexDB.CreateSession();
				IAlexDAO dao = AlexDB.CreateAlexDAO(s);
				param = dao.LoadRMCConnectionParam(rmc);
			}
			finally
			{
				if( s!=null )
					s.Close();
			}

			return param;
		}
	}

	/// <summary>
	/// Bridges connection events to the UI: OnDisconnect asks the container to hide the pane
	/// asynchronously, and OnUpdate does nothing.
	/// </summary>
	class GuevaraViewEventReceiver : ConnectionTag.IEventReceiver
	{
		private Tallelio.Guevara.Terminal.TerminalPane _pane;

		public GuevaraViewEventReceiver(Tallelio.Guevara.Terminal.TerminalPane p)
		{
			_pane = p;
		}

		public void OnDisconnect()
		{
			AlEnv.AlexContainer.AsyncShowPane(_pane, false);
		}

		public void OnUpdate()
		{
		}
	}
}
