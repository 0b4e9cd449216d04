/*
 * Base class for tasks that run one fixed script against an RMC; the constructor fills Message,
 * Script and Resolver from the overrides.
 */
using System;
using System.Windows.Forms;


using Crownwood.DotNetMagic.Docking;
using Tallelio.Alex.Scripting;
using Tallelio.Alex.Resources;
using Tallelio.Alex.Objects;

namespace Tallelio.Alex.RMCCommander {
	/// <summary>
	/// シンプルなスクリプトを実行するタスク
	/// </summary>
	public abstract class SimpleScriptTask : SyncScriptTaskWindow  {
		protected abstract AlexScript CreateScript();
		
		private SimpleScriptTask() {
		}
		/// <summary>
		/// The overrides are called here, before any derived constructor body, so they must not
		/// rely on derived fields. The resolver maps "enable-pass" to
		/// ConnectionParam.EnablePassword.
		/// </summary>
		public SimpleScriptTask(RMC rmc):base(rmc) {
			Message = GetRunningMessage();
			Script = CreateScript();
			SimpleArgumentResolver r = new SimpleArgumentResolver();
			r.Add("enable-pass",ConnectionParam.EnablePassword);
			Resolver = r;
		}
		protected virtual String GetRunningMessage() {
			return CommanderEnv.Strings.GetString("Message.SyncScriptTaskWindow.RunningMessage");
		}

    }
}
