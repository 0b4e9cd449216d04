/*
 * Defines a menu command for serial port objects: ConstructMenu builds an entry with id
 * "comport-property", a localized label, order 3010 and image 18 from IL16, Target limits it to
 * ports, and Exec returns Succeeded without reading its targets.
 */
using System.Data;
using System.Windows.Forms;
using System.Text;

using Crownwood.DotNetMagic.Docking;

using Tallelio;

using Tallelio.Guevara;


using Tallelio.Alex;
using Tallelio.Alex.Data;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Resources;

namespace Tallelio.Alex.RMCCommander.Commands {
	internal class ComPortPropertyCommand : AlCommand {

		public override AlMenuItem ConstructMenu() {
			AlMenuItem item = new AlMenuItem(this, "comport-property");

			item.Text = CommanderEnv.Strings.GetString("Menu.ComPortProperty");
			item.Order = 3010;
			item.ImageList       = AlEnv.ImageList.IL16;
			item.ImageIndex      = 18;

			return item;
		}

		public override void AdjustMenu(AlexObject[] target ,AlMenuItem menu) {
		}

		public override FeatureTarget Target { get { return FeatureTarget.Port;}}

		public override CommandResult Exec(AlexObject[] targets, string command_id){
			return CommandResult.Succeeded;
		}

	}
}
