/*
 * Adds a menu command that opens a floating view of one RMC's running configuration. The view
 * downloads its data immediately through RunningConfigGetTask. The result is marked Succeeded or
 * Failed according to that download, but the view is returned either way.
 */
using System.Windows.Forms;
using Tallelio.Alex;
using Tallelio.Alex.Views; 
using Tallelio.Alex.Connection;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Data;
using Tallelio.Alex.Scripting;
using Tallelio.Alex.Features;

namespace Tallelio.Alex.RMCCommander.Views {
	public class RunningConfigViewFactory : AlViewFactory{
		public RunningConfigViewFactory()
		{
		}
		public override Tallelio.Alex.Menus.AlMenuItem ConstructMenu() {
			Tallelio.Alex.Menus.AlMenuItem item = new Tallelio.Alex.Menus.AlMenuItem( this,"running-config-view");
			item.Text = CommanderEnv.Strings.GetString("Menu.RunningConfigView");
			item.Order = 4010;
			item.ImageList = AlEnv.ImageList.IL16;
			item.ImageIndex = 13;
			return item;
		}

		public override void AdjustMenu(Tallelio.Alex.Objects.AlexObject[] target,Tallelio.Alex.Menus.AlMenuItem menu) {
			menu.Enabled = target.Length == 1;
		}
		public override FeatureTarget Target{
			get{return FeatureTarget.RMC;}
		}

		public override ViewCreationResult CreateView(AlexObject target,string command_id) {
			// A target that is not an RMC gives null here; AdjustMenu only checks that exactly one
			// object is selected.
			RMC rmc = target as RMC;
			ViewCreationResult result = new ViewCreationResult();
			RunningConfigView chart = new RunningConfigView(rmc,new RunningConfigGetTask(rmc));
			if(chart.ExecDownload()) {
				result.result = CommandResult.Succeeded;
			}else {
				result.result = CommandResult.Failed;
			}
			result.view = chart;
			result.title = chart.Title;
			result.position = ViewPosition.Floating;
			// The image comes from the RMC, unlike the target device factory, which uses a fixed
			// index.
			result.imageIndex = AlexUtil.GetImageIndexForRMC(rmc);

			return result;
		}
	}
}
