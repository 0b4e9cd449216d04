/*
 * Adds a menu command for RMC objects that opens a connection-settings dialog for one selected RMC
 * and, when the dialog closes with OK, refreshes the RMC tree so the change shows.
 */
using System.Runtime;
using System.Windows.Forms;

using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Menus;

using Tallelio.Alex;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;


namespace Tallelio.Alex.RMCCommander.Commands
{
	public class ConnectionSettingCommand : AlCommand
	{
		public override AlMenuItem ConstructMenu(){
			AlMenuItem m = new AlMenuItem(this,"connection-setting");
			m.Text = CommanderEnv.Strings.GetString("Menu.ConnectionSetting");
			m.Order = 5010;
			m.ImageList = AlEnv.ImageList.IL16;
			m.ImageIndex = 18;
			return m;
		}

		public override void AdjustMenu(AlexObject[] target,AlMenuItem menu){
			// Enabled only for exactly one selected object, which Exec relies on when it reads
			// targets[0].
			menu.Enabled = target.Length == 1;
		}

		public override FeatureTarget Target{
			get{return FeatureTarget.RMC;}
		}

		public override CommandResult Exec(AlexObject[] targets,string command_id) {
			// The cast throws if the selected object is not an RMC.
			RMC rmc = (RMC)targets[0];
			ConnectionSettingDialog dialog = new ConnectionSettingDialog(rmc);
			if(dialog.ShowDialog(AlEnv.Frame)==DialogResult.OK){
				AlEnv.RMCTree.Refresh();
				return CommandResult.Succeeded;
			}
			return CommandResult.Cancelled;
		}
	}
}
