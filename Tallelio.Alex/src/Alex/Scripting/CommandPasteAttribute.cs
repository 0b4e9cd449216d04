/*
 * Waits until the connection's last line starts with "Enter", then pastes the formatted command
 * list and discards the engine's prompt. The paste is sent only while the state is Confirming.
 */
using System;
using Tallelio.Alex.Connection;

namespace Tallelio.Alex.Scripting
{
	/// <summary>
	/// CommandPasteAttribute (tag and attribute)
	/// </summary>
	public class CommandPasteAttribute : ScriptAttribute
	{
		protected CommandState _state;

		public CommandPasteAttribute()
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
            String detectedLine = ScriptEngineUtil.GLineToString(ScriptEngineUtil.ObtainLastLine(con));

            // Any other last line leaves the state unchanged, so callers keep getting Confirming
            // and can call Process again.
            if (detectedLine.StartsWith("Enter"))
            {
                // After success the state is Succeeded, so a later matching line discards the
                // prompt without resending the list.
                if (_state == CommandState.Confirming)
                {
                    ScriptEngineUtil.WriteLine(con, GetCommandList(resolver));
                    ScriptEngineUtil.WriteLine(con, "\u0004");
                }
                engine.DiscardPrompt();
                _state = CommandState.Succeeded;
            }

            return _state;
        }

        //Specytial implementation of CommandPasteAttribute
        public string GetCommandList(ArgumentResolver resolver)
        {
            // Only the first value is used, and it must be a ScriptElement.
            return ((ScriptElement)_values[0]).Format(resolver);
        }

		public override void Initialize()
		{
			_state = CommandState.Confirming;
		}
	}
}
