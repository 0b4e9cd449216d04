/*
 * Adds a menu command that connects to the selected RMC through SyncConnectDialog, then lets the
 * base terminal factory create the view with the resulting connection tag. The flow is the same
 * connect-then-delegate one as the port terminal factory, but it targets the RMC itself.
 */
using Tallelio.Alex.Menus;
using Tallelio.Alex.Views;
using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;
using System.Windows.Forms;

namespace Tallelio.Alex.RMCCommander.Views {
	public class RMCTerminalViewFactory : GuevaraViewFactory{
		public RMCTerminalViewFactory()
		{
		}
		public override AlMenuItem ConstructMenu() {
			AlMenuItem item = new AlMenuItem( this,"rmc-terminal-view");
			item.Text = CommanderEnv.Strings.GetString("Menu.RMCTerminalView");
			item.Order = 1010;
			item.ImageList = AlEnv.ImageList.IL16;
			item.ImageIndex = 5;
			return item;
		}

		public override void AdjustMenu(Tallelio.Alex.Objects.AlexObject[] target,AlMenuItem menu) {
			// Enabled for any single selection; CreateView skips the dialog for targets that are
			// not RMC.
			menu.Enabled = target.Length == 1;
		}

		public override ViewCreationResult CreateView(Tallelio.Alex.Objects.AlexObject target,string command_id) {
			if(target is RMC) {
				RMC rmc = (target as RMC);
				SyncConnectDialog connectDialog = new SyncConnectDialog(rmc);
				if(connectDialog.ShowDialog() == DialogResult.OK) {
					ConnectionTag = connectDialog.ConnectionTag;
				} else {
					if(connectDialog.ErrorMessage != null) {
						AlexUtil.Warning(AlEnv.Frame,connectDialog.ErrorMessage);
					}
					return new ViewCreationResult(){result = CommandResult.Cancelled};
				}
			}
			return base.CreateView (target, command_id);
		}


		public override Tallelio.Alex.Features.FeatureTarget Target{
			get{return FeatureTarget.RMC;}
		}

	}
}
