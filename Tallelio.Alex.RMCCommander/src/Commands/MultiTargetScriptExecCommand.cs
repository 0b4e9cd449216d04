/*
 * Supplies an RMC-targeted command whose menu entry, identified as "multitarget-script" and
 * labelled for running scripts on several selected objects at once, is left unchanged by
 * AdjustMenu.
 */
using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Menus;

namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// 複数オブジェクトを選択した場合のメニュー
	/// </summary>
	internal class MultiTargetScriptExecCommand : AlCommand
	{

		public override AlMenuItem ConstructMenu()
		{
			AlMenuItem ami = new AlMenuItem(this, "multitarget-script");
			ami.Text = "スクリプトの一括実行(&E)...";
			// Order 1010 places this entry relative to MulticastCommand's 1020.
			ami.Order = 1010;
			return ami;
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
			return CommandResult.Succeeded;
		}
	}

}
