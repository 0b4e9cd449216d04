/*
 * Adds a port menu command that shows the configuration of the device attached to that port, read
 * through the parent RMC. The command is enabled for a single port whose RMC model is known.
 * CreateView downloads the data immediately into a floating TargetDeviceConfigView.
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
	public class TargetDeviceConfigViewFactory : AlViewFactory{
		public TargetDeviceConfigViewFactory()
		{
		}
		public override Tallelio.Alex.Menus.AlMenuItem ConstructMenu() {
			Tallelio.Alex.Menus.AlMenuItem item = new Tallelio.Alex.Menus.AlMenuItem( this,"comport-show-target-device-config");
			item.Text = CommanderEnv.Strings.GetString("Menu.TargetDeviceConfigView");
			item.Order = 2020;
			item.ImageList = AlEnv.ImageList.IL16;
			item.ImageIndex = 12;
			return item;
		}

		public override void AdjustMenu(Tallelio.Alex.Objects.AlexObject[] target,Tallelio.Alex.Menus.AlMenuItem menu) {
			// Any selection other than exactly one RMCPort disables the command before the parent
			// RMC is looked at.
			if(target.Length == 1 && target[0] is RMCPort) {
                RMCPort port = (target[0] as RMCPort);
                RMC rmc = port.Parent as RMC;
                if (rmc.Model == RMCModel.Unknown) {
                    menu.Enabled = false;
                } else {
				    menu.Enabled = true;
                }
			}else {
				menu.Enabled = false;
			}
		}
		public override FeatureTarget Target{
			get{return FeatureTarget.Port;}
		}

		public override ViewCreationResult CreateView(AlexObject target,string command_id) {
			// A target that is not RMCPort throws InvalidCastException here.
			RMCPort port = (RMCPort)target;
			RMC rmc = port.Parent as RMC;
			// Port number 3 gives the source name com3, which is used both in the copy command and
			// in the view title.
			string logSrc = "com" + port.PortNumber.ToString();
			ViewCreationResult result = new ViewCreationResult();
			TargetDeviceConfigView chart = new TargetDeviceConfigView(rmc,new TargetDeviceConfigGetTask(rmc,logSrc),logSrc);
			// The view is returned even when the download fails; only the result code differs.
			if(chart.ExecDownload()) {
				result.result = CommandResult.Succeeded;
			}else {
				result.result = CommandResult.Failed;
			}
			result.view = chart;
			result.title = chart.Title;
			result.position = ViewPosition.Floating;
			// Uses image 12, the same index as the menu item, rather than one chosen per RMC.
			result.imageIndex = 12;
			return result;
		}
	}
}
