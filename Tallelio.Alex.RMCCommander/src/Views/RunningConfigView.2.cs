/*
 * Fetches an RMC's running configuration by script and shows it as text. The task's script sends
 * set no terminal, disable, enable with the password, set no prompt, and finally copy
 * running-config terminal. When the task finishes, the results are gathered into a terminal log.
 * That log becomes the output text and is also set as the command list on the RunningConfig passed
 * in.
 */
using System.Collections;
using System.Windows.Forms;
using Tallelio.Alex;
using Tallelio.Alex.Features;
using Tallelio.Alex.Log;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Views;
using Tallelio.Alex.Scripting;
using Tallelio.Alex.Connection;
using Tallelio.Toolbox;
using Tallelio.Toolbox.Log;
using Tallelio.Toolbox.Forms;

namespace Tallelio.Alex.RMCCommander.Views {
	public class RunningConfigView : RMCTextView {

		public RunningConfigView(RMC target,RMCTextViewDataGetTask task) : base(target,task){
		}
	}

	internal class RunningConfigGetTask : Tallelio.Alex.Views.RMCTextViewDataGetTask {
		public RunningConfigGetTask(RMC rmc) : base(rmc) {
			Message = CommanderEnv.Strings.GetString("Message.Common.ObtainingRMCInformation");
            Script = GetScript();
		}

		public override void OnTaskFinished(IConnectionConfiguration configuration) {
			// The cast throws InvalidCastException for any other IConnectionConfiguration, so
			// callers must pass a RunningConfig.
			RunningConfig rcv = (RunningConfig)configuration;

			TerminalLog log = new TerminalLog();
			foreach(ScriptCommandResult result in (ICollection)GetData()) {
				log.AppendCommandResult(result);
			}
			_data = new DefaultCommandOutput();
			_data.SetResult(log.ToString());
			// The VT100 rendering of the same log goes to the RunningConfig, while the plain
			// string becomes the output result.
			rcv.CommandList = log.GetLog(TerminalMode.VT100);
			_state = _data.ConnectionState = RemoteObjectState.NORMAL;
		}

		AlexScript GetScript(){
			AlexScript script = new AlexScript();
			ICommand cmd;
			cmd = CommanderUtil.CreateSetNoTerminalCommand();
			script.Commands.Add(cmd);
			cmd = CommanderUtil.CreateDisableCommand();
			script.Commands.Add(cmd);
			cmd = CommanderUtil.CreateEnablePassCommand();
			script.Commands.Add(cmd);
			cmd = CommanderUtil.CreateSetNoPromptCommand();
			// Commands run in list order, so the copy is the last command and runs after enable.
			script.Commands.Add(cmd);
			cmd = CommanderUtil.CreateCommand("copy running-config terminal");
			script.Commands.Add(cmd);

			return script;
		}
	}


	internal class RunningConfig : IConnectionConfiguration{
		RMC _rmc;
		DefaultCommandOutput _dcv;
		public RunningConfig(RMC rmc,DefaultCommandOutput dcv) {
			_rmc = rmc;
			_dcv = dcv;
		}

		public AlexObject Target{ get { return _rmc;}}
		public string CommandList{ set { _dcv.SetCommandList(value);}}
		/// <summary>
		/// The result is looked up by the exact text GetScript sends, so the two strings must stay
		/// identical.
		/// </summary>
		public ScriptCommandResult CommandListResult{ get {return _dcv.GetCommandResult("copy running-config terminal");}}
		public DefaultCommandOutput CommandOutput {get {return _dcv;}} 
	}
}
