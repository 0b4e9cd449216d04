using System;
using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Connection;
using Tallelio.Alex.Data;


namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// RMCCommanderの機能拡張です。[ネットワーク上のRMC検出]メニューを追加します。
	/// </summary>
	class RMCDetectorCommand : AlCommand
	{
		public override AlMenuItem ConstructMenu()
		{
			AlMenuItem m = new AlMenuItem(this, "rmc-detection");
			m.Text = CommanderEnv.Strings.GetString("Menu.RMCDetector");
			m.Order = 2010;
			return m;
		}

		public override void AdjustMenu( AlexObject[] target, AlMenuItem menu )
		{
		}

		public override FeatureTarget Target{ get{return FeatureTarget.MotherTree;}}

		/// <summary>
		/// Windows Vista (NT 6.0) refuses the command and shows a warning before the detection
		/// dialog opens.
		/// </summary>
		public override CommandResult Exec( AlexObject[] target, string command_id )
		{
			OperatingSystem os = Environment.OSVersion;
			if(os.Platform == PlatformID.Win32NT && os.Version.Major == 6 && os.Version.Minor == 0)
			{
				CommanderUtil.Warning(AlEnv.Frame, "Message.RMCDetectorDialog.FeatureNotAvailableOnVista");
				return CommandResult.Cancelled;
			}
			else
			{
				using(RMCDetectorDialog dialog = new RMCDetectorDialog())
				{
					if(dialog.ShowDialog(AlEnv.Frame) == System.Windows.Forms.DialogResult.OK)
					{
						// All devices are saved in one transaction, so if any save fails, none of
						// them are kept.
						AlexDBSession session = null;
						try
						{
							session = AlexDB.CreateSession();
							IAlexDAO dao = AlexDB.CreateAlexDAO(session);
							session.BeginTransaction();
							foreach(RMC rmc in dialog.DetectedRMC)
							{
								// SaveRMC runs before the connection parameters are built, so rmc
								// carries its key when RMCConnectionParam is created from it.
								dao.SaveRMC(rmc); // 登録し、PKを取得
								// 接続用パラメータを生成
								RMCConnectionParam conParam = new RMCConnectionParam(rmc);
								conParam.Address = rmc.IPAddress;
								// Default connection is SSH with password authentication on port
								// 22; the account is a placeholder and the password is left empty
								// for the user to enter later.
								conParam.HostName = "";
								conParam.Port = 22;
								conParam.Method = AlexConnectionParam.ConnectionMethod.SSH2;
								conParam.AuthType = AlexConnectionParam.SSHAuthType.Password;
								conParam.LoginAccount = "rmc";	// ダミー
								conParam.Password = "";	// 後でユーザに入力してもらう
								conParam.EnablePassword = "";
								dao.SaveRMCConnectionParam(conParam);

								// Tree nodes are added inside the transaction, while Refresh runs
								// only after Commit succeeds.
								AlEnv.RMCTree.AddChild(rmc);
							}
							session.Commit();
							AlEnv.RMCTree.Refresh();
						}
						catch(Exception)
						{
							// If CreateSession itself throws, session is still null here and in
							// the finally block, so these calls are skipped.
							if(session != null)
								session.Rollback();
							// エラー
							CommanderUtil.Warning(AlEnv.Frame, "Message.AddRMCDialog.RegistrationError");
							return CommandResult.Failed;
						}
						finally
						{
							if(session != null)
								session.Close();
						}
						return CommandResult.Succeeded;
					}
					else
						return CommandResult.Cancelled;
				}
			}
		}
	}
}
