/*
 * Adds a menu command for RMC objects that shows a date-and-time settings dialog, reporting
 * Succeeded on OK and Cancelled otherwise.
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
	public class DateTimeConfigCommand : AlCommand
	{
		public override AlMenuItem ConstructMenu(){
			AlMenuItem m = new AlMenuItem(this,"datetime-config");
			m.Text = "日付と時刻の設定(&T)...";
			m.Order = 2060;
			return m;
		}

		public override void AdjustMenu(AlexObject[] target,AlMenuItem menu){
			menu.Enabled = target.Length == 1;
		}

		public override FeatureTarget Target{
			get{return FeatureTarget.RMC;}
		}

		public override CommandResult Exec(AlexObject[] target,string command_id) {
			// The dialog is built without the selected targets, so the selection only decides
			// whether the menu item is enabled.
			DateTimeConfigDialog dialog = new DateTimeConfigDialog();
			if(dialog.ShowDialog(AlEnv.Frame)==DialogResult.OK){
				return CommandResult.Succeeded;
			}
			return CommandResult.Cancelled;
		}
	}
}
