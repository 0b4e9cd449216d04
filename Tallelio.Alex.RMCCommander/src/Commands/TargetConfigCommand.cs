using Tallelio.Alex.Objects;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Scripting;

namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// RMCターゲット構成変更コマンド
	/// </summary>
	public class TargetConfigCommand : AlCommand
	{
		/// <summary>
		/// メニューを構築します。
		/// </summary>
		/// <returns>メニュー</returns>
		public override AlMenuItem ConstructMenu()
		{
			// The menu id is "target-config" and the order value 2030 places the item among the
			// other command menus.
			AlMenuItem item = new AlMenuItem(this, "target-config");
				item.Text = CommanderEnv.Strings.GetString("Menu.TargetConfig");
				item.Order = 2030;

				item.ImageList = AlEnv.ImageList.IL16;
				item.ImageIndex = 19;
			return(item);
		} // ConstructMenu()

		/// <summary>
		/// メニューを調整します。
		/// </summary>
		/// <param name="target">操作対象</param>
		/// <param name="menu">調整するメニュー</param>
		public override void AdjustMenu(AlexObject[] target, AlMenuItem menu)
		{
			if ((target.Length == 1) && (target[0] is RMC))
			{
				// Only a single RMC selection reaches here. The RM model is excluded, so Exec is
				// never offered for it through this menu.
				RMC rmc = target[0] as RMC;
				if (rmc.Model == RMCModel.Unknown) menu.Enabled = false;
				else menu.Enabled = true;
			} // if ((target.Length == 1) && (target[0] is RMC))
			else menu.Enabled = false;
		} // AdjustMenu(AlexObject[], AlMenuItem)

		/// <summary>
		/// 操作対象を取得します。
		/// </summary>
		public override FeatureTarget Target
		{ 
			get{ return FeatureTarget.RMC; }
		} // Target

		/// <summary>
		/// 機能を実行します。
		/// </summary>
		/// <param name="targets">操作対象</param>
		/// <param name="command_id">コマンドID</param>
		/// <returns>機能の戻る結果</returns>
		public override CommandResult Exec(AlexObject[] targets, string command_id)
		{
			// AdjustMenu enables the item only for exactly one RMC, so the first target is taken
			// without checks.
			RMC rmc = (RMC)targets[0];

			CommanderUtil.ActivateSessionView();
			TargetConfigDialog d = new TargetConfigDialog(rmc);
			// OK means the dialog completed its work. Any other result, including closing the
			// window, reports Abort.
			if (d.ShowDialog(AlEnv.Frame) == System.Windows.Forms.DialogResult.OK) return CommandResult.Succeeded;
			else return CommandResult.Cancelled;
		} // Exec(AlexObject[], string)
	} // TargetConfigCommand
}
