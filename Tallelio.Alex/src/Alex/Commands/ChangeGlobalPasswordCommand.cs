/*
 * Puts a change-password entry in the tool menu that opens the global password dialog modally over
 * the main frame.
 */
using System.Windows.Forms;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Features;

namespace Tallelio.Alex.Commands
{
	internal class ChangeGlobalPasswordCommand : AlCommand
	{
		public override AlMenuItem ConstructMenu()
		{
			AlMenuItem item = new AlMenuItem(this, "change-password");
			item.Text = AlEnv.Strings.GetString("Menu.ChangeGlobalPassword");
			item.Order = 3020;
			return item;
		}
		/// <summary>
		/// The entry is the same whatever objects are selected, so nothing needs adjusting.
		/// </summary>
		public override void AdjustMenu(AlexObject[] target, AlMenuItem menu) {/*NO OP*/}
		public override FeatureTarget Target{get{ return FeatureTarget.ToolMenu;}}

		public override CommandResult Exec(AlexObject[] targets, string command_id) 
		{
			ChangeGlobalPasswordDialog dlg= new ChangeGlobalPasswordDialog();
			// Only OK maps to Succeeded; every other dialog result is reported as Cancelled.
			if(dlg.ShowDialog(AlEnv.Frame)==DialogResult.OK)
				return CommandResult.Succeeded;
			else
				return CommandResult.Cancelled;
		}

	}
}
