/*
 * Adds a menu command that opens a terminal view on a single RMC port, excluding ports used as
 * modem or serial console. Before the base factory creates the view, the port's parent RMC is
 * connected through SyncConnectDialog. The resulting connection tag is stored for the base class
 * to use.
 */
using Tallelio.Alex.Menus;
using Tallelio.Alex.Views;
using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;
using System.Windows.Forms;

namespace Tallelio.Alex.RMCCommander.Views {
	public class ConnectPortTerminalViewFactory : GuevaraViewFactory {
		public ConnectPortTerminalViewFactory() {
		}

		public override AlMenuItem ConstructMenu() {
			AlMenuItem item = new AlMenuItem( this,"comport-connect");
			item.Text = CommanderEnv.Strings.GetString("Menu.ConnectPortTerminalView");
			item.Order = 1010;
			item.ImageList = AlEnv.ImageList.IL16;
			item.ImageIndex = 5;
			return item;
		}

		public override ViewCreationResult CreateView(Tallelio.Alex.Objects.AlexObject target,string command_id) {
			if(target is RMCPort) {
				RMCPort port = (target as RMCPort);
				SyncConnectDialog connectDialog = new SyncConnectDialog(port.Parent);
				// On OK the tag is stored in ConnectionTag before base.CreateView runs. Any other
				// result returns Cancelled, with a warning only when the dialog set an error
				// message.
				if(connectDialog.ShowDialog() == DialogResult.OK) {
					ConnectionTag = connectDialog.ConnectionTag;
				} else {
					if(connectDialog.ErrorMessage != null) {
						AlexUtil.Warning(AlEnv.Frame,connectDialog.ErrorMessage);
					}
					return new ViewCreationResult(){result = CommandResult.Cancelled};
				}
			}
			// Targets that are not RMCPort skip the dialog and go straight to the base factory.
			return base.CreateView (target, command_id);
		}


		public override void AdjustMenu(Tallelio.Alex.Objects.AlexObject[] target,AlMenuItem menu) {
			menu.Enabled = false;
			if( target.Length == 1 ){
				RMCPort port = (target[0] as RMCPort);	
				// A failed cast gives null, which also covers selections that are not ports.
				if( port != null && port.UseType != UseType.Modem && port.UseType != UseType.SerialConsole ) {
					menu.Enabled = true;
				} else {
					menu.Enabled = false;
				}
			} else {
				menu.Enabled = false;
			}
		} 

		public override Tallelio.Alex.Features.FeatureTarget Target{
			get{return FeatureTarget.Port;}
		}
	}
}
