/*
 * Declares a listener with one callback that receives status message text.
 */
namespace Tallelio.Alex
{
	public interface IAlEnvInitializeEventListener
	{
        void OnNotifyStatusMessage(string message);
	}
}
