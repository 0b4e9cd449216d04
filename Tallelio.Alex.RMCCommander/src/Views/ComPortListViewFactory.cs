/*
 * Adds a view-menu entry for the COM port list and, when asked, builds that list view as an inner
 * view with a localized title. Each CreateFirst call constructs a new ComPortListView, which
 * registers with the RMC tree and fills itself during construction.
 */
using Tallelio.Alex.Objects;
using Tallelio.Alex.Features;
using Tallelio.Alex.Views;
using Tallelio.Alex.Net;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Scripting;

using System.Windows.Forms;

namespace Tallelio.Alex.RMCCommander.Views {
	public class ComPortListViewFactory: AlSingletonViewFactory {
		public override AlMenuItem ConstructMenu() {
			AlMenuItem listMenu = new AlMenuItem(this, "comport-list");
			listMenu.Text = CommanderEnv.Strings.GetString("Menu.ComPortListView");
			listMenu.Owner = this;
			listMenu.Order = 2020;
			return listMenu;
		}

		/// <summary>
		/// The entry does not depend on any selection, so nothing needs adjusting.
		/// </summary>
		public override void AdjustMenu(AlexObject[] target, AlMenuItem menu) {}

		public override Tallelio.Alex.Features.FeatureTarget Target {
			get { return FeatureTarget.ViewMenu;}
		}

		public override ViewCreationResult CreateFirst(AlexObject target) {
			ViewCreationResult ret = new ViewCreationResult();
			ret.position = ViewPosition.Inner;
			// Nothing here can fail, so success is always reported.
			ret.result = CommandResult.Succeeded;
			ret.view = new ComPortListView();
			ret.title = RMCCommander.CommanderEnv.Strings.GetString("Form.ComPortListView.Text");
			ret.imageIndex = 8;
			return ret;
		}
	}
}
