/*
 * Puts an options entry in the tool menu; choosing it shows the options dialog modally over the
 * main frame and reports whether the user confirmed it.
 */
using System.Windows.Forms;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Features;

namespace Tallelio.Alex.Commands
{
	internal class AlexOptionDialogCommand : AlCommand
	{
		public override AlMenuItem ConstructMenu()
		{
			AlMenuItem item = new AlMenuItem(this, "alex-options");
			item.Text = AlEnv.Strings.GetString("Menu.AlexOptionDialog");
			item.Order = 3110;
			return item;
		}
		public override void AdjustMenu(AlexObject[] target, AlMenuItem menu) {/*NO OP*/}
		public override FeatureTarget Target{get{ return FeatureTarget.ToolMenu;}}

		public override CommandResult Exec(AlexObject[] targets, string command_id) 
		{
			AlexOptionDialog dlg = new AlexOptionDialog();
			// Only OK counts as success; any other result, such as closing the window, yields
			// Cancelled, and targets and command_id go unused.
			if(dlg.ShowDialog(AlEnv.Frame)==DialogResult.OK)
				return CommandResult.Succeeded;
			else
				return CommandResult.Cancelled;
		}
	}
}
