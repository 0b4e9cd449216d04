using System;
using System.Windows.Forms;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;

namespace Tallelio.Alex.RMCCommander.Commands
{
	//
	// UIレスのスクリプト実行系共通機能基底クラス。
	//
	/// <summary>
	/// UIレスのスクリプト実行系共通機能基底クラスです。
	/// </summary>
	internal abstract class WithoutUICommand : AlCommand
	{
#region -- 抽象メソッド --
		/// <summary>
		/// コマンドの実行処理を行います。
		/// </summary>
		/// <param name="rmc">格納するRMC情報</param>
		/// <param name="command_id">コマンドID</param>
		/// <returns>機能の実行結果</returns>
		protected abstract CommandResult ProcessCommand(RMC rmc, string command_id);
#endregion

#region -- オーバーライドメソッド --
		/// <summary>
		/// メニューを調整します。
		/// </summary>
		/// <param name="target">操作対象</param>
		/// <param name="menu">調整するメニュー</param>
		public override void AdjustMenu(AlexObject[] target, AlMenuItem menu)
		{
			// Any single selected object enables the menu. Exec still casts it to RMC.
			menu.Enabled = (target.Length == 1) ? true : false;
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
                    // This cast assumes the single target is an RMC, since AdjustMenu only checks
                    // the count.
                    RMC rmc = (RMC)targets[0];

                    String message = GetConfirmMessage(rmc);
                    // A null message skips the prompt entirely. Anything other than Yes aborts
                    // before any work is done.
                    if(message!=null && AlexUtil.AskUserYesNo(AlEnv.Frame, message) != DialogResult.Yes)
		        return(CommandResult.Cancelled);

		    return ProcessCommand(rmc, command_id);
		} // Exec(AlexObject[], string)

		/// <summary>
		/// 確認メッセージを取得します。
		/// </summary>
		/// <remarks>Null(既定値)の場合は確認メッセージは表示されない。</remarks>
		/// <param name="rmc">確認メッセージを取得するRMC情報。デフォルトでは意味がない</param>
		/// <returns>確認メッセージ</returns>
		protected virtual string GetConfirmMessage(RMC rmc)
		{
			return null;
		} // GetConfirmMessage(RMC)
#endregion
	} // WithoutUICommand
}
