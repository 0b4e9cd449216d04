/*
 * Adds a menu entry for a single selected RMC. Running it opens SerialConfigDialog for that RMC
 * over the main frame, and it reports success only when the dialog closes with OK.
 */
using System.Text;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Menus;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Features;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander.Commands{
	public class SerialConfigCommand:AlCommand {
		public override AlMenuItem ConstructMenu(){
			AlMenuItem item = new AlMenuItem(
				this,
				"serial-config");

			item.Text = CommanderEnv.Strings.GetString("Menu.SerialConfig");
			item.Order = 2020;
			item.ImageList = AlEnv.ImageList.IL16;
			item.ImageIndex = 8;

			return item;
		}

		public override void AdjustMenu(AlexObject[] target, AlMenuItem menu){
			// Enabled only when exactly one object is selected, which Exec relies on when it casts
			// targets[0] to RMC.
			menu.Enabled = (target.Length == 1);
		}

		public override FeatureTarget Target{
			get{ return FeatureTarget.RMC; }
		}

		public override CommandResult Exec(AlexObject[] targets, string command_id) {
			RMC rmc = (RMC)targets[0];

			CommanderUtil.ActivateSessionView();
			SerialConfigDialog dialog = new SerialConfigDialog(rmc);
			// Any result other than OK, including cancel, is reported as Failed.
			if(dialog.ShowDialog(AlEnv.Frame)==DialogResult.OK)
				return CommandResult.Succeeded;
			else
				return CommandResult.Failed;
		}
	}
}
