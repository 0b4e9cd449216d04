/*
 * Adds a menu command that hands every selected object, as an RMC array, to
 * CommanderUtil.DeleteRMC.
 */
using System.Runtime;

using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Menus;

using Tallelio.Alex;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;




namespace Tallelio.Alex.RMCCommander.Commands
{
	public class RMCDeleteCommand : AlCommand
	{
		public override AlMenuItem ConstructMenu(){
			AlMenuItem m = new AlMenuItem(this,"rmc-delete");
			m.Text = CommanderEnv.Strings.GetString("Menu.RMCDelete");
			
			m.Order = 6010;
			return m;
		}

		/// <summary>
		/// The enabled state is left unchanged for any number of selected objects.
		/// </summary>
		public override void AdjustMenu(AlexObject[] target,AlMenuItem menu){
		}

		public override FeatureTarget Target{
			get{return FeatureTarget.RMC;}
		}

		public override CommandResult Exec(AlexObject[] target,string command_id) {
			RMC[] rmctarget = new RMC[target.Length];
			for(int i=0;i<target.Length;i++)
				rmctarget[i] = target[i] as RMC;

			CommanderUtil.DeleteRMC(rmctarget);
			return CommandResult.Succeeded;
		}

	}
}
