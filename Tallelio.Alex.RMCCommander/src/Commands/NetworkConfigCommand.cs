/*
 * Adds a menu command that opens NetworkConfigDialog for one RMC, modal over the main frame, and
 * reports Succeeded on OK and Cancelled otherwise. ConstructMenu builds the menu entry. AdjustMenu
 * enables it only for a single selection, which Exec relies on when it casts the first target to
 * RMC.
 */
using System.Windows.Forms;

using Crownwood.DotNetMagic.Controls;

using Tallelio.Alex.Objects;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Scripting;

using Tallelio.Alex.RMCCommander;

namespace Tallelio.Alex.RMCCommander.Commands {
	public class NetworkConfigCommand : Tallelio.Alex.Features.AlCommand {
		public override Tallelio.Alex.Menus.AlMenuItem ConstructMenu() {
			AlMenuItem menu = new AlMenuItem(this, "network-config");
			menu.Text = CommanderEnv.Strings.GetString("Menu.NetworkConfig");
			menu.Order = 2010;
			menu.ImageList = AlEnv.ImageList.IL16;
			menu.ImageIndex = 7;
			return menu; 
		}

		public override void AdjustMenu(Tallelio.Alex.Objects.AlexObject[] target, Tallelio.Alex.Menus.AlMenuItem menu) {
			// Exec reads only targets[0], so the entry is disabled for an empty selection or a
			// multiple one.
			menu.Enabled = (target.Length == 1);
		}

		public override FeatureTarget Target {
			get {
				return FeatureTarget.RMC;
			}
		}

		public override CommandResult Exec(Tallelio.Alex.Objects.AlexObject[] targets, string command_id) {
			RMC rmc = (RMC)targets[0];

			CommanderUtil.ActivateSessionView();

			NetworkConfigDialog dlg = new NetworkConfigDialog(rmc);

			if (dlg.ShowDialog(AlEnv.Frame) == DialogResult.OK)
				return CommandResult.Succeeded;
			else
				return CommandResult.Cancelled;
		}
	}
}
