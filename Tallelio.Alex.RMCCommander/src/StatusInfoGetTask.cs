/*
 * Fetches the status block of one Ethernet port and exposes it as StatusInfo. The script runs the
 * set-no-terminal command and one show port command for that port. OnFinishedAll picks the result
 * whose command text starts with that show command and extracts the status lines the way
 * NetworkConfigGetTask does, stopping at the first empty line. StatusInfo stays null until the
 * script finishes.
 */
using System;
using System.Collections;
using System.Text;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander
{
		internal class StatusInfoGetTask : SyncScriptTaskWindow {
			private int _portNumber;
			
			private string _statusInfo = null;

			/// <summary>
			/// Keeps the task from being built without a port and an RMC.
			/// </summary>
			private StatusInfoGetTask() {
			}

			/// <summary>
			/// Unlike the other tasks, this one sets no argument resolver and adds no enable step
			/// to its script.
			/// </summary>
			public StatusInfoGetTask(int portNumber, RMC rmc) {
				_portNumber = portNumber;
				TargetRMC = rmc;
				Message = CommanderEnv.Strings.GetString("Message.NetworkConfigDialog.ObtainingInterfaceStatus");
				Script = GetScript();
			}
			
			protected override void OnFinishedAll(IEnumerable results) {
				base.OnFinishedAll(results);
				
				foreach(ScriptCommandResult cmdResult in results) {
					if (cmdResult.RawInput.StartsWith("show port eth" + _portNumber.ToString())) {
						ShowPortHandling(_portNumber, cmdResult.Output);
					}
				}
			}
			
			private void ShowPortHandling(int portNumber, CommandOutput cmdOutput) {
				DefaultCommandOutput output = (DefaultCommandOutput)cmdOutput;

				//Line head of the intended interface info.
				string lineHead = "eth" + portNumber.ToString();

				string output_line = null;

				int printIndex = 0;
				for(printIndex=0; printIndex<output.Result.Length; printIndex++) {
					output_line = output.Result[printIndex];
					if(output_line.StartsWith(lineHead)) break;
				}

				StringBuilder statusBuilder = new StringBuilder();
				for(int i=printIndex; i<output.Result.Length; i++) {
					output_line = output.Result[i];
					// Stops at the first blank line, so the command area that follows the status
					// block is not included. If no line starts with "ethN", the result is an empty
					// string.
					if(output_line.Length == 0) break;
					if (output_line.StartsWith(lineHead)) {
						StringBuilder builder = new StringBuilder(output_line);
						builder.Replace(lineHead, "");
						output_line = builder.ToString();
					}
					statusBuilder.AppendFormat("{0}\r\n", output_line.Trim());
				}

				_statusInfo = statusBuilder.ToString();
			}


			private AlexScript GetScript() {
				AlexScript script = new AlexScript();
				
				script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
				script.AddCommand(CommanderUtil.CreateCommand("show port eth{0}", _portNumber));
				
				return script;
			}
			
			public int PortNumber {
				get {
					return _portNumber;
				}
			}
			
			public string StatusInfo {
				get {
					return _statusInfo;
				}
			}
			
		}
	}
