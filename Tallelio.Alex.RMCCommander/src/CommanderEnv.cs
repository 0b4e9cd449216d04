/*
 * Holds static state for the commander plug-in: an options wrapper that exists only after
 * AttachAlOptions is called, and a string table that is loaded on first use. Reloading the table
 * also points EnumDescAttribute at it, so enum descriptions read from the same resources.
 */
using System.Windows.Forms;
using Tallelio.Alex;
using Tallelio.Alex.Views;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Features;
using Tallelio.Alex.RMCCommander.Views;
using Tallelio.Alex.Resources;

namespace Tallelio.Alex.RMCCommander {
	public class CommanderEnv : ExternalEnvironment {
		/// <summary>
		/// Stays null until AttachAlOptions runs, so Options returns null before then.
		/// </summary>
		static CommanderOptions _options = null;
		public static void AttachAlOptions(AlOptions options) {
			_options = new CommanderOptions(options);
		}

		public static CommanderOptions Options {
			get {return _options;}
		}

		private static StringResources _stringResource = null;

		public static StringResources Strings {
			get {
				if(_stringResource == null) {
					ReloadStringResource();
				}
				return _stringResource;
			}
		}

		public static void ReloadStringResource() {
			_stringResource = new StringResources("Tallelio.Alex.RMCCommander.Resources.strings",typeof(CommanderEnv).Assembly);
			EnumDescAttribute.StringResources = _stringResource;
		}
	}

	public class CommanderOptions {
		private AlOptions _options;

		public CommanderOptions(AlOptions options) {
			_options = options;
		}
	}

}
