/*
 * Closes the live connections of the selected RMCs. Exec walks the targets and skips any that are
 * not RMCs or have no connection in the connection manager. It disconnects each remaining one
 * through a ConnectionCommandTarget, then removes it from the manager.
 */
using System.Data;
using System.Windows.Forms;
using System.Text;
using System.IO.Ports;

using Crownwood.DotNetMagic.Docking;

using Tallelio;

using Tallelio.Guevara;

using Tallelio.Alex;
using Tallelio.Alex.Data;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Resources;
using Tallelio.Alex.Connection;

namespace Tallelio.Alex.RMCCommander.Commands {
	internal class ForceDisconnectCommand : AlCommand {

		public override AlMenuItem ConstructMenu() {
			AlMenuItem item = new AlMenuItem(this, "force-disconnect");

			item.Text = CommanderEnv.Strings.GetString("Menu.ForceDisconnect");
			item.Order = 5020;
			item.ImageList       = AlEnv.ImageList.IL16;
			item.ImageIndex      = 23;

			return item;
		}

		public override void AdjustMenu(AlexObject[] target ,AlMenuItem menu) {
		}
		public override FeatureTarget Target { get { return FeatureTarget.RMC;}}

		public override CommandResult Exec(AlexObject[] targets, string command_id){
			// Succeeded is returned even when no target had a connection to close.
			foreach(AlexObject ao in targets) {
				RMC rmcFromTree = ao as RMC;
				if(rmcFromTree != null) {
					AlConnection con = AlEnv.ConnectionManager.GetConnection(rmcFromTree);
					if(con!=null){
						// The disconnect runs on the connection held by the tag before Remove,
						// while the manager still lists the entry.
						ConnectionCommandTarget cct = new ConnectionCommandTarget(con.ConnectionTag.Connection);
						cct.Disconnect();
						AlEnv.ConnectionManager.Remove(con);
					}
				}
			}
			return CommandResult.Succeeded;
		}
	}
}
