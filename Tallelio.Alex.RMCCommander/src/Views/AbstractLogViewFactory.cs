/*
 * Builds a log view for an RMC or for one of its serial ports and returns it to the host in a
 * ViewCreationResult. Subclasses add only their menu entry and target type, so both kinds of log
 * share this creation path.
 */
using System;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Docking;
using Tallelio.Alex.Data;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander.Views
{
	public abstract class AbstractLogViewFactory : AlViewFactory
	{
		public AbstractLogViewFactory()
		{
		}

		public override ViewCreationResult CreateView(AlexObject target,String command_id){
			RMC rmc = null; String log_id=null;
			if(target is RMC){
				rmc = (RMC)target;
				log_id = command_id;
			}else if(target is RMCPort){
				RMCPort port = (RMCPort)target;
				rmc = port.Parent;
				// A port uses its parent RMC's connection and asks for a log named after its
				// number, so port 3 requests the log "com3".
				log_id = "com" + port.PortNumber;
			}

			ViewCreationResult result = new ViewCreationResult();
			RMCLogView ctrl = new RMCLogView(rmc,new LogGetTask(rmc,log_id),log_id);
			// The view is returned however the download ends; only the result code tells the host
			// whether it finished or was cancelled.
			if(ctrl.ExecDownload()){
				result.result = CommandResult.Succeeded;
			}else{
				result.result = CommandResult.Cancelled;
			}
			result.view = ctrl;
			result.title = ctrl.Title;
			result.position = ViewPosition.Inner;
			result.imageIndex = 12;
			return result;
		}
	}
}
