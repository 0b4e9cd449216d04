/*
 * Builds a command script that moves the RMC's spy settings from the state in loadedData to the
 * state in data. Entries are matched on source port string, filter flag, filter number and
 * destination port string; description and target type play no part. Each wanted entry without a
 * match yields a "set spy" command, and each loaded entry without a match yields a "set no spy"
 * command. The script opens with the session setup commands and puts removals before additions.
 */
using System.Collections;

using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// Spy config set task.
	/// </summary>
	internal class SpyConfigSetTask : SyncScriptTaskWindow
	{
		// variable
		private SpyConfigData _data;
		/// <summary>
		/// Spy entries as last read from the RMC, used as the baseline in GetScript.
		/// </summary>
		private SpyConfigData _loadedData;

		/// <summary>
		/// Constructor.
		/// </summary>
		public SpyConfigSetTask(SpyConfigData data, SpyConfigData loadedData, RMC rmc) : base(rmc)
		{ 
			_data = data;
			_loadedData = loadedData;
			this.Message = CommanderEnv.Strings.GetString("Message.Common.UpdatingRMCSetting");
			// Both data sets are read here at construction, so entries changed later are not
			// reflected in the script.
			this.Script = GetScript();
			SimpleArgumentResolver resolver = new SimpleArgumentResolver();
			// Supplies the enable-pass argument from the connection's enable password.
			resolver.Add("enable-pass", ConnectionParam.EnablePassword);
			this.Resolver = resolver;
		}

		/// <summary>
		/// Gets the script.
		/// </summary>
		/// <returns></returns>
		private AlexScript GetScript()
		{
			// init
			AlexScript script = new AlexScript();

			// create command
			script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
			script.AddCommand(CommanderUtil.CreateSetNoPromptCommand());
			script.AddCommand(CommanderUtil.CreateDisableCommand());
			script.AddCommand(CommanderUtil.CreateEnablePassCommand());

			// new entries
			ArrayList newEntries = new ArrayList();

			// check new entries
			foreach (SpyConfigData.SpyEntry entry in _data.SpyEntries)
			{
				// check
				bool found = false;
				foreach (SpyConfigData.SpyEntry loadedEntry in _loadedData.SpyEntries)
				{
					// All four values must match. For example, source COM 1 with filter 3 to MAIL
					// 2 becomes "set spy com1 tfl3 ml2" when no loaded entry matches.
					if (entry.SourcePortString == loadedEntry.SourcePortString && entry.IsFilterEnabled == loadedEntry.IsFilterEnabled && entry.FilterNumber == loadedEntry.FilterNumber && entry.DestinationPortString == loadedEntry.DestinationPortString)
					{
						// set
						found = true;

						// break
						break;
					}
				}

				// check
				if (found == false)
				{
					// dest type
					if (entry.IsFilterEnabled)
					{
						// add
						newEntries.Add(CommanderUtil.CreateCommand("set spy {0} {1} {2}", entry.SourcePortString, entry.FilterString, entry.DestinationPortString));
					}
					else
					{
						// add
						newEntries.Add(CommanderUtil.CreateCommand("set spy {0} {1}", entry.SourcePortString, entry.DestinationPortString));
					}
				}
			}

			// delete entries
			ArrayList deleteEntries = new ArrayList();

			// check delete entries
			foreach (SpyConfigData.SpyEntry loadedEntry in _loadedData.SpyEntries)
			{
				// check
				bool found = false;
				foreach (SpyConfigData.SpyEntry entry in _data.SpyEntries)
				{
					// Removal commands name only the source and destination port strings, not the
					// filter.
					if (loadedEntry.SourcePortString == entry.SourcePortString && loadedEntry.IsFilterEnabled == entry.IsFilterEnabled && loadedEntry.FilterNumber == entry.FilterNumber && loadedEntry.DestinationPortString == entry.DestinationPortString)
					{
						// set flag
						found = true;

						// break
						break;
					}
				}

				// check
				if (found == false)
				{
					// add
					deleteEntries.Add(CommanderUtil.CreateCommand("set no spy {0} {1}", loadedEntry.SourcePortString, loadedEntry.DestinationPortString));
				}
			}

			// check delete entries
			if (deleteEntries.Count > 0)
			{
				// add command
				foreach (ScriptCommand command in deleteEntries)
				{
					// Removals are added to the script before any additions.
					script.AddCommand(command);
				}
			}

			// add command
			if (newEntries.Count > 0)
			{
				// add command
				foreach (ScriptCommand command in newEntries)
				{
					script.AddCommand(command);
				}
			}

			// return
			return script;
		}
	}
}
