/*
 * Adds a mother-tree menu entry that opens an AddRMCDialog; on OK the dialog's TargetRMC is added
 * as a child of the RMC tree and the tree is refreshed, returning Succeeded, while any other
 * dialog result returns Cancelled without touching the tree.
 */
using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Menus;

namespace Tallelio.Alex.RMCCommander.Commands
{
	public class AddRMCCommand : AlCommand
	{
		public override AlMenuItem ConstructMenu()
		{
            AlMenuItem item = new AlMenuItem(this, "add-rmc");
            item.Text = CommanderEnv.Strings.GetString("Menu.AddRMC");
            item.Order = 1010;

			return item;
		}

		/// <summary>
		/// Leaves the menu item unchanged whatever targets are selected.
		/// </summary>
		public override void AdjustMenu(AlexObject[] target, AlMenuItem menu)
		{

		}

		public override FeatureTarget Target
		{
			get{ return FeatureTarget.MotherTree;}
		}

		public override CommandResult Exec(AlexObject[] targets, string command_id)
		{
            AddRMCDialog addRMCDialog = new AddRMCDialog();
            // The dialog is shown modally over the main frame.
            if (addRMCDialog.ShowDialog(AlEnv.Frame) == System.Windows.Forms.DialogResult.OK)
            {
                AlEnv.RMCTree.AddChild(addRMCDialog.TargetRMC);
                AlEnv.RMCTree.Refresh();
                return CommandResult.Succeeded;
            }
            else
                return CommandResult.Cancelled;
		}
	}
}
