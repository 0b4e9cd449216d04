/*
 * Adds a reload command for RMCs on top of WithoutUIScriptCommand. Its overrides supply a
 * confirmation text naming the RMC and a ReloadTask. The SimpleScriptTask constructor reads that
 * task's script and progress message.
 */
using System;
using System.Windows.Forms;
using System.Text;

using Crownwood.DotNetMagic.Docking;

using Tallelio;

using Tallelio.Alex;
using Tallelio.Alex.Data;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Resources;
using Tallelio.Alex.Connection;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander.Commands {
	internal class ReloadCommand : WithoutUIScriptCommand {

        public override AlMenuItem ConstructMenu() {
            AlMenuItem item = new AlMenuItem(this, "rmc-reload");

            item.Text = CommanderEnv.Strings.GetString("Menu.Reload");
			item.Order = 2550;
            return item;
        }

        /// <summary>
        /// The RMC name is a format argument, so the confirmation names the device about to be
        /// reloaded.
        /// </summary>
        protected override string GetConfirmMessage(RMC rmc) {
            return CommanderEnv.Strings.GetString("Message.ReloadCommand.Confirm",rmc.Name);
        }

        /// <summary>
        /// The data object is ignored; the task needs only the RMC.
        /// </summary>
        protected override SyncScriptTaskWindow CreateTask(object data,RMC rmc) {
            return new ReloadTask(rmc);
        }
        private class ReloadTask : SimpleScriptTask {
            public ReloadTask(RMC rmc) : base(rmc) {
            }
            protected override AlexScript CreateScript() {
                AlexScript script = new AlexScript();
                // Commands run in the order they are added, so the three setup commands from
                // CommanderUtil all precede "reload".
                script.AddCommand(CommanderUtil.CreateDisableCommand());
                script.AddCommand(CommanderUtil.CreateEnablePassCommand());
                script.AddCommand(CommanderUtil.CreateSetNoPromptCommand());
                script.AddCommand(CommanderUtil.CreateCommand("reload"));
                return script;
            }
            /// <summary>
            /// Called from the SimpleScriptTask constructor, so it must not depend on any
            /// ReloadTask field.
            /// </summary>
            protected override String GetRunningMessage() {
                return CommanderEnv.Strings.GetString("Message.ReloadCommand.NowReloading");
            }
        }
	}
}
