/*
 * Reads the configuration of a device behind an RMC port and shows it as text that can be saved to
 * a file. The get task clears the session view and runs a script: disable, enable with the
 * password resolved from the connection parameters, then copy target-config for the port source.
 * When all commands finish, it strips RMC prompt lines and a trailing ok from the copy output. The
 * view offers saving through both its popup menu and the shared Save As menu.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Tallelio.Alex;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Views;
using Tallelio.Alex.Scripting;
using Tallelio.Alex.Connection;

namespace Tallelio.Alex.RMCCommander.Views {
	public class TargetDeviceConfigView : RMCTextView {
		/// <summary>
		/// Source name such as com3, used here only in the title.
		/// </summary>
		string _logSource;
		public TargetDeviceConfigView(RMC target,RMCTextViewDataGetTask task,string logSource) : base(target,task) {
			_logSource = logSource;
		}

		public override string Title {
			get{return CommanderEnv.Strings.GetString("Form.TargetDeviceConfigView.Text",TargetRMC.Name,_logSource);}
		}

		protected override void OnCreatePopupMenu(AlPopupMenu popupMenu) {
			popupMenu.MenuCommands.Add(new AlMenuItem( null,"separator","-")); 
            AlMenuItem item = new AlMenuItem(null,"save-to-file");
			item.Text = CommanderEnv.Strings.GetString("ContextMenu.TargetDeviceConfigView.SaveAs");
			item.ImageList = AlEnv.ImageList.IL16;
			item.ImageIndex = (int)ImageList16.SaveToFile;
            item.Click += new EventHandler(OnSaveToFileClicked);
            popupMenu.MenuCommands.Add(item);
		}

		/// <summary>
		/// Writes the view's Text, overwriting any existing file because append is false.
		/// </summary>
		private void OnSaveToFileClicked(object sender,EventArgs args) {
			SaveFileDialog file = new SaveFileDialog();
			file.Filter = "Device Configuration Files (*.txt)|*.txt|All Files|*";
			if(file.ShowDialog(AlEnv.Frame) == DialogResult.OK) {
				using(System.IO.StreamWriter wrt = new System.IO.StreamWriter(file.FileName,false)) {
					wrt.Write(Text);
					wrt.Flush();
				}
			}
		}

        public override void AttachViewMenu(IViewCommonMenus menus) {
            base.AttachViewMenu(menus);
            menus.EnableMenuSaveAs = true;
            menus.AddMenuSaveAsClickHandler(new EventHandler(OnSaveToFileClicked));
        }
        /// <summary>
        /// Removing a newly created delegate works because delegates compare equal when they wrap
        /// the same method on the same instance.
        /// </summary>
        public override void DetachViewMenu(IViewCommonMenus menus) {
            base.DetachViewMenu(menus);
            menus.EnableMenuSaveAs = false;
            menus.RemoveMenuSaveAsClickHandler(new EventHandler(OnSaveToFileClicked));
        }
	}


	internal class TargetDeviceConfigGetTask : RMCTextViewDataGetTask {
		string _logSource;
		string _logData;

		public TargetDeviceConfigGetTask(RMC rmc,string logSource) : base(rmc) {
			_logSource = logSource;
			// Runs in the constructor, so the session view is cleared when the task is created
			// rather than when its script starts.
			CommanderUtil.ActivateSessionView();
			Message = CommanderEnv.Strings.GetString("Message.Common.ObtainingRMCInformation");

			Script = GetScript();
			SimpleArgumentResolver resolver = new SimpleArgumentResolver();
			// Supplies the enable-pass argument that CreateEnablePassCommand pairs with the
			// "password:" text.
			resolver.Add("enable-pass",ConnectionParam.EnablePassword);
			Resolver = resolver;
		}

		protected override void OnFinishedAll(IEnumerable results) {
			base.OnFinishedAll (results);

			foreach(ScriptCommandResult result in results) {
				// Matched by prefix because the raw input includes the source, e.g. "copy
				// target-config:com3 terminal".
				if(result.RawInput.StartsWith("copy target-config")) {
					CopyTargetConfigHandling(result.Output);
				}
			}
		}

		private void CopyTargetConfigHandling(CommandOutput cmdOutput) {
            DefaultCommandOutput output = (DefaultCommandOutput)cmdOutput;

            ArrayList commandList = new ArrayList();
			// Matches any line containing [something@something]#, e.g. "[admin@rmc]# show"; such
			// prompt lines are left out of the kept list.
			Regex regexRMCPrompt = new Regex(@"\[.*@.*\]#.*"); // 正規表現のインスタンス化
			for(int i = 0; i < output.Result.Length; i++){
				string line = output.Result [i];

				// RMC プロンプトの場合は除去
				Match match = regexRMCPrompt.Match (line);		// 正規表現による行文字列の検索
				if (!match.Success) {
					commandList.Add(line);
				}
			}

			// Only the last two kept lines are checked for an exact "ok". With cfg1, cfg2, ok the
			// loop starts at index 1, and the ok at index 2 is removed, leaving cfg1 and cfg2.
			for (int i = Math.Max(0, commandList.Count-2); i < commandList.Count; i++) {
				if ((string)commandList[i] == "ok") {
					commandList.RemoveAt (i);
				}
			}

			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for(int i = 0; i < commandList.Count; i++) {
				// Every line, including the last, ends with CRLF.
				sb.AppendFormat("{0}\r\n",(string)commandList[i]);
			}

			_logData = sb.ToString();
		}

		private AlexScript GetScript() {
			AlexScript script = new AlexScript();
			script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
			script.AddCommand(CommanderUtil.CreateDisableCommand());
			script.AddCommand(CommanderUtil.CreateEnablePassCommand());
			script.AddCommand(CommanderUtil.CreateCommand("copy target-config:{0} terminal",_logSource));
			return script;
		}

		#region Overrides

		/// <summary>
		/// Stays null until OnFinishedAll has handled a copy target-config result.
		/// </summary>
		public override string TextData {
			get{return _logData;}
		}
		#endregion
	}
}
