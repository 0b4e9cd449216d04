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
	internal abstract class WithoutUIScriptCommand : WithoutUICommand
	{
#region -- 抽象メソッド --
		/// <summary>
		/// スクリプト実行系のタスクを生成します。
		/// </summary>
		/// <param name="data">受け渡し情報</param>
		/// <param name="rmc">格納するRMC情報</param>
		/// <returns>生成したタスク</returns>
		protected abstract SyncScriptTaskWindow CreateTask(object data, RMC rmc);

        protected override CommandResult	ProcessCommand(RMC rmc, string command_id) 
		{
			// The session view is brought forward before the task dialog opens.
			CommanderUtil.ActivateSessionView();		

			// 実行する機能に関する設定情報を取得する。
			object data = this.CreateDataObject(rmc);

			// 実行する機能に関するタスクを作成する。
			SyncScriptTaskWindow task = this.CreateTask(data, rmc);

			try
			{
				// 作成したタスクを実行します。
				if (task.ShowDialog(AlEnv.Frame) != DialogResult.OK)
				{
					// Any failure other than an abort, a failed connection too, gets the error warning.
					if (task.Status == SyncScriptTaskWindow.TaskStatus.Aborted)
					{
						CommanderUtil.Warning(AlEnv.Frame, "Message.Common.InterruptedRMCCommandExecution");
					} // if (task.Status == SyncScriptTaskWindow.TaskStatus.Aborted)
					else
					{
						CommanderUtil.Warning(AlEnv.Frame, "Message.Common.RMCCommandExecutionError");
					} // else
					// ProcessData runs only after a successful task, so failed runs never store
					// partial data.
					return(CommandResult.Failed);
				} // if (task.ShowDialog(AlEnv.Frame) != DialogResult.OK)

				// 取得した設定情報を格納領域へ保存する。
				this.ProcessData(data, rmc);
			} // try				
			catch (Exception)
			{
				// Exceptions from the task or from ProcessData are reported as one generic
				// failure, and the details are dropped.
				CommanderUtil.Warning(AlEnv.Frame, "Message.Common.RMCCommandExecutionFailure");
				return(CommandResult.Failed);
			} // catch
			return(CommandResult.Succeeded);
		} // ProcessCommand(RMC, string)

		/// <summary>
		/// 受け渡しに使用するデータを作成します。
		/// </summary>
		/// <param name="rmc">格納するRMC情報</param>
		/// <returns>受け渡しに使用するデータ</returns>
		protected virtual object CreateDataObject(RMC rmc)
		{
			return null;
		} // CreateDataObject(RMC)

		/// <summary>
		/// 生成済みの受け渡しデータの後処理を行います。
		/// </summary>
		/// <param name="data">格納するデータ</param>
		/// <param name="rmc">格納するRMC情報</param>
		protected virtual void ProcessData(object data, RMC rmc)
		{
		} // ProcessData(object, RMC)
#endregion
	} // WithoutUIScriptCommand
}
