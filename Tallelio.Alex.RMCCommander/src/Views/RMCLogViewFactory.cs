/*
 * Supplies the RMC context-menu entry for logs. Each time the menu is adjusted, its submenu is
 * rebuilt with a generic log item and a mail log item, and the mail item is greyed out for RMCs
 * whose model is unknown.
 */
using System.Windows.Forms;
using Tallelio.Alex;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Objects;

namespace Tallelio.Alex.RMCCommander.Views
{
	/// <summary>
	///  [Show Log)] 右クリック（RMC)
	/// </summary>
	public class RMCLogViewFactory : AbstractLogViewFactory
	{
		public RMCLogViewFactory()
		{
		}

		public override AlMenuItem ConstructMenu(){
			AlMenuItem menu = new AlMenuItem(this,"log-view");
			menu.Text = CommanderEnv.Strings.GetString("Menu.RMCLogView");
			menu.Order = 3010;
			return menu;
		}

		public override void AdjustMenu(AlexObject[] target,AlMenuItem menu){
			if(target.Length!=1){
				menu.Enabled = false;
				return;
			}
			
			// The cast assumes that the single target is an RMC; any other object throws
			// InvalidCastException here.
			RMC rmc = (RMC)(target[0]);
			
			menu.Enabled = true;
			
			// The submenu is cleared first, so adjusting the same menu again does not append a
			// second copy of the two items.
			menu.MenuCommands.Clear();
			
			AlMenuItem item = new AlMenuItem(this,"rmc");
			item.Text = CommanderEnv.Strings.GetString("Menu.RMCLogView.Generic") ;
			item.ImageList = AlEnv.ImageList.IL16;
			// The generic item uses the same model-dependent icon as the RMC's node in the tree.
			item.ImageIndex = AlexUtil.GetImageIndexForRMC(rmc);
			menu.MenuCommands.Add(item);
			
			AlMenuItem mailItem = new AlMenuItem(this,"mail");
			mailItem.Text = CommanderEnv.Strings.GetString("Menu.RMCLogView.Mail");
			mailItem.ImageList = AlEnv.ImageList.IL16;
			mailItem.ImageIndex = 14;
			menu.MenuCommands.Add(mailItem);

			if(rmc.Model==RMCModel.Unknown){	//このモデルだけはメール送れないなー
				mailItem.Enabled = false;
			}else{
				mailItem.Enabled = true;
			}
		}

		/// <summary>
		/// メニュー表示対象
		/// </summary>
		public override FeatureTarget Target
		{
			get { return FeatureTarget.RMC; }
		}
	}
}
