/*
 * Provides an RMC-targeted command that adds a localized menu entry with an icon. When run, it
 * passes every selected object to a MulticastCommandDialog shown modally over the main frame and
 * turns the dialog's outcome into a CommandResult.
 */
using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Menus;
using System.Windows.Forms;
using System.Text;

namespace Tallelio.Alex.RMCCommander.Commands
{
	internal class MulticastCommand : AlCommand
	{
		public MulticastCommand()
		{
		}

		public override AlMenuItem ConstructMenu()
		{
			AlMenuItem amc = new AlMenuItem(this, "rmc-multicastcommand");
			// The label is looked up by key, so its wording comes from the commander's string
			// resources.
			amc.Text = CommanderEnv.Strings.GetString("Menu.MulticastCommand");
			amc.Order = 1020;
			amc.ImageList = AlEnv.ImageList.IL16;
			amc.ImageIndex = 17;
			return amc;
		}

		public override void AdjustMenu(AlexObject[] target, AlMenuItem menu)
		{

		}
		public override FeatureTarget Target
		{
			get
			{
				return FeatureTarget.RMC;
			}
		}
		public override CommandResult Exec(AlexObject[] targets, string command_id)
		{
			MulticastCommandDialog cmd = new MulticastCommandDialog();
			StringBuilder sb = new StringBuilder();
			foreach (AlexObject ao in targets)
			{
				if (sb.Length > 0)
				{
					sb.Append(", ");
				}
				sb.Append(ao.ObjectName);
			}
			cmd.Targets = targets;
			// Any dialog result other than OK is reported as Cancelled.
			if (cmd.ShowDialog(AlEnv.Frame) == DialogResult.OK)
				return CommandResult.Succeeded;
			
			return CommandResult.Cancelled;
		}

	}
}
