/*
 * Callbacks through which the splash window reports an entered password or cancellation.
 */
namespace Tallelio.Alex.Container
{
	interface ISplashWindowOwner
	{
		void OnNotifyPassword(string password);
		void OnCancelPassword();
	}
}
