/*
 * Discards the script engine's pending prompt when processed and reports success. Until Process
 * runs, State reads Confirming, which the constructor sets through Initialize.
 */
using Tallelio.Alex.Connection;

namespace Tallelio.Alex.Scripting
{
	/// <summary>
	/// ChangePromptAttribute (tag and attribute)
	/// </summary>
	public class ChangePromptAttribute : ScriptAttribute
	{
		protected CommandState _state;

		public ChangePromptAttribute()
		{
			Initialize();
		}

		public CommandState State
		{
			get
			{
				return _state;
			}
		}

        public virtual CommandState Process(ScriptEngine engine, AlConnection con, ArgumentResolver resolver)
        {
            engine.DiscardPrompt();
            _state = CommandState.Succeeded;
            return _state;
        }

		public override void Initialize()
		{
			// Calling Initialize again puts the step back into its waiting state.
			_state = CommandState.Confirming;
		}
	}
}
