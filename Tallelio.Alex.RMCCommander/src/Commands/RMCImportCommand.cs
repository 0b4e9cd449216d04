/*
 * Adds a menu command that opens the RMC import wizard modally over the main frame and refreshes
 * the RMC tree once the wizard is accepted.
 */
#pragma warning disable 1591			// 警告 CS1591 を無効にする


using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Menus;
using Tallelio.Alex.RMCCommander;
using Tallelio.Alex.Scripting;
using Tallelio.Alex;

namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// RMCImportCommand の概要の説明です。
	/// </summary>
	internal class RMCImportCommand : AlCommand
	{
		public override AlMenuItem ConstructMenu() 
		{
			AlMenuItem menu = new AlMenuItem(this, "multitarget-script");
			menu.Text = CommanderEnv.Strings.GetString("Menu.RMCImport");
			menu.Order = 1020;
			
			return menu;
		}

		/// <summary>
		/// The menu item stays unchanged whatever the selected targets are.
		/// </summary>
		public override void AdjustMenu(AlexObject[] target, AlMenuItem menu)
		{
			//do nothing
		}

		public override FeatureTarget Target
		{
			get{return FeatureTarget.MotherTree;}
		}

		public override CommandResult Exec(AlexObject[] targets, string command_id)
		{
			RMCImportWizard dlg = new RMCImportWizard();
			// Only an OK result refreshes the tree and reports success; any other dialog result
			// returns Failed and skips the refresh.
			if(dlg.ShowDialog(AlEnv.Frame)==System.Windows.Forms.DialogResult.OK)
			{
				AlEnv.RMCTree.Refresh();
				return CommandResult.Succeeded;
			}
			return CommandResult.Failed;
		}
	}
}
