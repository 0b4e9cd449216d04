/*
 * Supplies the context-menu entry that opens a serial port's log for port targets; view creation
 * comes from the shared log factory.
 */
using System.Windows.Forms;
using Tallelio.Alex;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Objects;

namespace Tallelio.Alex.RMCCommander.Views
{
	/// <summary>
	/// right click on ComPort
	/// </summary>
	public class ComPortLogViewFactory : AbstractLogViewFactory
	{
		public ComPortLogViewFactory()
		{
		}

		public override AlMenuItem ConstructMenu(){
			AlMenuItem menu = new AlMenuItem(this,"comport-show-log");
			menu.Text = CommanderEnv.Strings.GetString("Menu.ComPortLogView");
			menu.Order = 2010;
			menu.ImageList = AlEnv.ImageList.IL16;
			menu.ImageIndex = 12;

			return menu;
		}

		public override void AdjustMenu(AlexObject[] target,AlMenuItem menu){
			// The entry is disabled when zero ports or more than one port are selected, and
			// nothing here enables it again.
			if(target.Length!=1){
				menu.Enabled = false;
			}
		}

		public override FeatureTarget Target
		{
			get { return FeatureTarget.Port; }
		}
	}
}
