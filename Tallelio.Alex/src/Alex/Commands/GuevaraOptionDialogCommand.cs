/*
 * Exposes the option dialog as a tool-menu command: ConstructMenu builds the menu item, Target
 * places it in the tool menu, and Exec shows the dialog modally over the main frame. Exec reports
 * success only when the dialog closes with OK.
 */
using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Menus;
using Tallelio.Guevara;


namespace Tallelio.Alex.Commands
{
	/// <summary>
	/// change guevara option
	/// </summary>
	internal class GuevaraOptionDialogCommand : AlCommand
	{
		public override AlMenuItem ConstructMenu()
		{
			AlMenuItem mi = new AlMenuItem(this, "guevara-options");
			mi.Text = AlEnv.Strings.GetString("Menu.GuevaraOptionDialog");
			mi.Order = 3030;
			return mi;
		}
		/// <summary>
		/// Nothing to adjust here, so the item looks the same whatever is selected.
		/// </summary>
		public override void AdjustMenu(AlexObject[] target, AlMenuItem menu) {
		}

		public override FeatureTarget Target
		{
			get
			{
				return FeatureTarget.ToolMenu;
			}
		}

		public override CommandResult Exec(AlexObject[] targets, string command_id) {
			GuevaraOptionDialog dlg = new GuevaraOptionDialog();
			// Any other way of closing, such as the window's close box, counts as cancelled.
			if(dlg.ShowDialog(AlEnv.Frame)==System.Windows.Forms.DialogResult.OK) {
				return CommandResult.Succeeded;
			}
			else {
				return CommandResult.Cancelled;
			}
		}
	}
}
