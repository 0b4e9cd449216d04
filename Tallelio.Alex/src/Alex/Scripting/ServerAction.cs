using System.Windows.Forms;

using Tallelio.Alex.Objects;

namespace Tallelio.Alex.Scripting
{
	/// <summary>
	/// 状態
	/// </summary>
	public enum CommandState{Succeeded,Failure,Confirming,Processing};

	/// <summary>
	/// IScriptingHosts is an interface to be implemented in the container side of ScriptingEngine.
	/// usually, the IAlexEnvironment is the only one implementation of it.
	/// </summary>
	public interface IScriptingHost
	{
		/// <summary>
		/// Called as each script command completes, then Error, FinishedAll or Aborted.
		/// </summary>
		void Proceeding(ScriptCommandResult result);
		void Error(ScriptCommandResult result);
		void FinishedAll();
		void Aborted();
	}
}
