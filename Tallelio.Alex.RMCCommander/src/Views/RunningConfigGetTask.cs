/*
 * Fetches an RMC's running configuration as text for a text view. The constructor brings the
 * session view forward, sets a progress message, builds a five-command script and supplies the
 * enable password for the "enable-pass" argument. When all commands finish, the output of the copy
 * command is stripped of prompt lines and of a trailing "ok". It is then joined into _logData,
 * which TextData returns.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;
using Tallelio.Alex;
using Tallelio.Alex.Data;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;
using Tallelio.Alex.Views;

namespace Tallelio.Alex.RMCCommander.Views
{
	/// <summary>
	/// RMCの情報を取得するための動的Viewです
	/// </summary>
	internal class RunningConfigGetTask : RMCTextViewDataGetTask
	{
		/// <summary>
		/// Stays null until the copy command's result has been processed.
		/// </summary>
		string _logData;

		public RunningConfigGetTask(RMC rmc):base(rmc){
			CommanderUtil.ActivateSessionView();
			Message = CommanderEnv.Strings.GetString("Message.Common.ObtainingRMCInformation");
			Script = GetScript();
			SimpleArgumentResolver sr = new SimpleArgumentResolver();
			sr.Add("enable-pass",ConnectionParam.EnablePassword);
			Resolver = sr;
		}

		protected override void OnFinishedAll(System.Collections.IEnumerable results) {
			base.OnFinishedAll (results);
			
			foreach(ScriptCommandResult res in results){
				// Only the result whose input starts with the copy command is parsed; the setup
				// commands' output is ignored.
				if(res.RawInput.StartsWith("copy running-config terminal")){
					CopyRunningConfigHandling(res.Output);
				}
			}
		}
		
		private void CopyRunningConfigHandling(CommandOutput cmdOutput){
			// thread safeじゃあないか。。	
			DefaultCommandOutput dco = (DefaultCommandOutput)cmdOutput;
			
			ArrayList al = new ArrayList();

			int i;
			// Drops lines with a bracketed part containing "@" followed by "#", such as "[a@b]#
			// cmd", so prompt and echo lines do not appear in the text.
			Regex regex = new Regex("\\[.*@.*\\]#.*");
			
			for(i = 0; i < dco.Result.Length; i++){
				string str = dco.Result[i];
				Match m = regex.Match(str);
				if(!m.Success){
					al.Add(str);
				}					
			}
			
			// Only the last two kept lines are checked, and a line that is exactly "ok" is
			// removed; for example, lines ending "end", "ok" lose the "ok".
			for (i = Math.Max(0, al.Count - 2); i < al.Count; i++){
				if((string) al[i]== "ok"){
					al.RemoveAt(i);
				}
			}

			// status log作成
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int j = 0; j < al.Count; j++) {
				// Every line, including the last, ends with CRLF.
				sb.AppendFormat("{0}\r\n", (string)al[j] );
			}
			_logData = sb.ToString();
		}
		
		private AlexScript GetScript(){
			AlexScript script = new AlexScript();
			// The order matters: the terminal and prompt settings come first, then disable and the
			// enable password, and the copy runs last with its output collected.
			script.AddCommand( CommanderUtil.CreateSetNoTerminalCommand() );
			script.AddCommand( CommanderUtil.CreateSetNoPromptCommand() );
			script.AddCommand( CommanderUtil.CreateDisableCommand() );
			script.AddCommand( CommanderUtil.CreateEnablePassCommand() );
			script.AddCommand(  CommanderUtil.CreateCommand("copy running-config terminal") );
			
			return script;
		}
		
		public override string TextData
		{
			get { return _logData; }
		}
	}
}
