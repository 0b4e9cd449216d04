using System.Windows.Forms;

using Tallelio.Alex.Objects;
using Tallelio.Guevara;
using System.Net.Sockets;

namespace Tallelio.Alex.Connection
{
	/// <summary>
	/// interface for callbacks during async connect
	/// </summary>
	public interface IAsyncConnectionClient
	{
        /// <summary>
        /// Reports a failed async connect for the given RMC with its message.
        /// </summary>
        void ConnectionFailed(RMC rmc,string message);
        /// <summary>
        /// Owner window for any dialogs raised during the connect.
        /// </summary>
        IWin32Window GetWindow();
        void CancelTimer();
        /// <summary>
        /// Called when the connect completes, passing the resulting ConnectionTag.
        /// </summary>
        void SuccessfullyExit(RMC rmc,ConnectionTag result);
    }

	/// <summary>
	/// status of OverlappedConnector
	/// </summary>
	public enum OverlappedConnectorStatus
	{
		Connecting,
		Finished,
	}
}
