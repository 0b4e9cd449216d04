/*
 * Sends "write memory" to each selected RMC through a script task, with no reload. The overrides
 * give a confirmation naming the RMC and a WriteMemoryTask. The SimpleScriptTask constructor reads
 * that task's script and progress message.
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
    /// <summary>
    /// コンフィグをメモリに書き込んだ後、reloadを行わずに、書き込みコマンドを発行します。
    /// </summary>
    internal class WriteMemoryCommand : WithoutUIScriptCommand {
        public override AlMenuItem ConstructMenu() {
            AlMenuItem item = new AlMenuItem(this, "rmc-writememory");

            item.Text = CommanderEnv.Strings.GetString("Menu.WriteMemory");
			item.Order = 2510;
			item.ImageList = AlEnv.ImageList.IL16;
			item.ImageIndex = 20;
            return item;
        }

        protected override string GetConfirmMessage(RMC rmc) {
            return CommanderEnv.Strings.GetString("Message.WriteMemoryCommand.Confirm", rmc.Name);
        }

        /// <summary>
        /// The data argument is unused; the task depends only on the RMC.
        /// </summary>
        protected override SyncScriptTaskWindow CreateTask(object data, RMC rmc) {
            return new WriteMemoryTask(rmc);
        }

        private class WriteMemoryTask : SimpleScriptTask {
            public WriteMemoryTask(RMC rmc) : base(rmc) {
            }
            protected override AlexScript CreateScript() {
                AlexScript script = new AlexScript();
                script.AddCommand(CommanderUtil.CreateDisableCommand());
                script.AddCommand(CommanderUtil.CreateEnablePassCommand());
                script.AddCommand(CommanderUtil.CreateSetNoPromptCommand());
                // The write comes after the same three setup commands that ReloadCommand uses. A
                // second disable command is queued after it, so it runs once the write has been
                // sent.
                script.AddCommand(CommanderUtil.CreateCommand("write memory"));
                script.AddCommand(CommanderUtil.CreateDisableCommand());
                return script;
            }
            /// <summary>
            /// Called by the SimpleScriptTask constructor before this class's own constructor body
            /// runs.
            /// </summary>
            protected override String GetRunningMessage() {
                return CommanderEnv.Strings.GetString("Message.WriteMemoryCommand.NowWriting");
            }
        }

    }
}
