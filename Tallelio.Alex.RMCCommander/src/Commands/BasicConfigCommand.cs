/*
 * Provides the RMC menu command that opens the basic configuration dialog. The menu item is
 * enabled only when exactly one object is selected. Exec casts the first target to RMC, brings the
 * session view forward and shows the dialog modally over the main frame, returning Succeeded on OK
 * and Cancelled otherwise.
 */
using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Scripting;
using Crownwood.DotNetMagic.Menus;

namespace Tallelio.Alex.RMCCommander.Commands
{
	public class BasicConfigCommand:AlCommand
	{
		public override AlMenuItem ConstructMenu() {
			AlMenuItem item = new AlMenuItem(this,"basic-config");
			item.Text = CommanderEnv.Strings.GetString("Menu.BasicConfig");
			item.Order = 2070;
			item.ImageList = AlEnv.ImageList.IL16;
			item.ImageIndex = 2;
			return item;
		}

		public override void AdjustMenu(AlexObject[] target, AlMenuItem menu) {
			menu.Enabled = target.Length==1;
		}

		
		public override FeatureTarget Target{
			get {
				return FeatureTarget.RMC;
			}
		}

		
		public override CommandResult Exec(AlexObject[] targets, string command_id) {
			// The cast relies on AdjustMenu allowing exactly one target and on Target restricting
			// the command to RMC objects.
			RMC rmc = (RMC)targets[0];
			CommanderUtil.ActivateSessionView();
			BasicConfigDialog dlg = new BasicConfigDialog(rmc);
			if(dlg.ShowDialog(AlEnv.Frame)==System.Windows.Forms.DialogResult.OK) {
				return CommandResult.Succeeded;
			} else {
				return CommandResult.Cancelled;
			}
		}

		
	}
}
