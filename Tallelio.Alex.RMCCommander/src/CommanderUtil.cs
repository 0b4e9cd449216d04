/*
 * Builds the script commands sent to an RMC and wraps a few shared operations: loading connection
 * parameters, deleting RMCs in one database transaction, clearing the session view and showing
 * localized message boxes. ScriptExecutor collects command results from the scripting engine. It
 * reports the outcome to a parent window with a single WM_SCRIPT_FINISHED message carrying its key
 * and an end code.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;
using Tallelio.Alex;
using Tallelio.Alex.Connection;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;
using Tallelio.Alex.Data;
using Tallelio.Alex.Views;


namespace Tallelio.Alex.RMCCommander {
	
	internal class CommanderUtil {
		//コマンド生成ユーティリティ
		public static ScriptCommand CreateCommand(string token) {
			// Each command holds one token with the full command text; the other builders add
			// attributes to that same command.
			ScriptCommand command = new ScriptCommand();
			command.AddElement(new ScriptToken(token));
			return command;
		}
		public static ScriptCommand CreateCommand(string tokenFormat,params object[] args) {
			// Formatting happens first, so CreateCommand("set port {0}", "3") yields the single
			// token "set port 3".
			return CreateCommand(String.Format(tokenFormat,args));
		}
		public static ScriptCommand CreateDisableCommand() {
			ScriptCommand command = CreateCommand("disable");
			// The disable, set port, end and set hostname builders carry a ChangePromptAttribute;
			// the other builders do not.
			command.AddAttribute(new ChangePromptAttribute());
			return command;
		}

		public static ScriptCommand CreateEnablePassCommand() {
			ScriptCommand command = CreateCommand("enable");
			CustomPromptAttribute attr = new CustomPromptAttribute();
			// Pairs the text "password:" with the script argument named enable-pass;
			// TargetDeviceConfigGetTask registers a value for that name from the connection's
			// enable password.
			attr.AddParam("password:",new ScriptArgument("enable-pass"));
			attr.SetDelayTime(250);
			command.AddAttribute(attr);
			return command;
		}

		public static ScriptCommand CreateSetNoPromptCommand() {
			return CreateCommand("set no prompt");
		}

		public static ScriptCommand CreateSetNoTerminalCommand() {
			return CreateCommand("set no terminal");
		}

		public static ScriptCommand CreateSetPortCommand(string port) {
			ScriptCommand command = CreateCommand("set port {0}",port);
			command.AddAttribute(new ChangePromptAttribute());
			return command;
		}
		public static ScriptCommand CreateEndCommand() {
			ScriptCommand command = CreateCommand("end");
			command.AddAttribute(new ChangePromptAttribute());
			return command;
		}

		public static ScriptCommand CreateCopyTerminalRunningConfig() {
			ScriptCommand command= CreateCommand("copy terminal running-config");
			CommandPasteAttribute attr = new CommandPasteAttribute();
			// Binds the text "line." to the script argument named command-list.
			attr.AddParam("line.",new ScriptArgument("command-list"));
			command.AddAttribute(attr);
			return command;
		}

		public static ScriptCommand CreateSetHostNameCommand(string hostName) {
			ScriptCommand command = CreateCommand("set hostname {0}",hostName);
			command.AddAttribute(new ChangePromptAttribute());
			return command;
		}

		/// <summary>
		/// If CreateSession throws, session is still null and the finally block skips closing it,
		/// so the first error propagates.
		/// </summary>
		public static RMCConnectionParam GetRMCConnectionParam(RMC rmc) {
			// An exception from the DAO load propagates after the finally block has closed the
			// session.
			RMCConnectionParam cp= null;
			AlexDBSession session = null;
			try {
				session = AlexDB.CreateSession();
				IAlexDAO dao = AlexDB.CreateAlexDAO(session);
				cp = dao.LoadRMCConnectionParam(rmc);
			}finally {
				if(session != null) session.Close();
			}
			return cp;
		}

		public static void DeleteRMC(RMC[] targets)  {
			// Answering No returns before any session is opened, so nothing is removed.
			if(AskUserYesNo(AlEnv.Frame,"Form.RMCDelete.Confirm") == DialogResult.No) return;
			AlexDBSession session = null;
			try {
				session = AlexDB.CreateSession();
				IAlexDAO dao = AlexDB.CreateAlexDAO(session);
				// All targets are removed inside one transaction. Either every DAO removal
				// commits, or any exception triggers Rollback before it is rethrown.
				session.BeginTransaction(); //ここからトランザクション
				RMCTree tree = AlEnv.RMCTree;
				foreach(RMC target in targets) {
					dao.RemoveRMC(target);
					tree.RemoveChild(target);
				}
				// The tree is refreshed once after the loop, before the commit.
				tree.Refresh();
				session.Commit();
			} catch(Exception ex) {
				if(session != null) session.Rollback();
				throw ex;
			}finally {
				if(session != null) session.Close();
			}
		}

		public static void ActivateSessionView() {
			SessionViewFactory factory = SessionViewFactory.Get();
			// TargetDeviceConfigGetTask calls this from its constructor, so the view is shown and
			// emptied when that task is created.
			factory.EnsureVisiblity();
			factory.ViewControl.Clear();
		}

		public static void Warning(IWin32Window parent,string messageID,params object[] args) {
			// messageID is looked up in the commander string table and args fill its placeholders.
			// All four message helpers use the caption RMC Commander and differ only in buttons
			// and icon.
			string message = CommanderEnv.Strings.GetString(messageID,args);
			MessageBox.Show(parent,message,"RMC Commander",MessageBoxButtons.OK,MessageBoxIcon.Warning);
		}

		public static void Information(IWin32Window parent,string messageID,params object[] args) {
			string message = CommanderEnv.Strings.GetString(messageID,args);
			MessageBox.Show(parent,message,"RMC Commander",MessageBoxButtons.OK,MessageBoxIcon.Information);
		}

		public static DialogResult AskUserYesNo(IWin32Window parent,string messageID,params object[] args) {
			string message = CommanderEnv.Strings.GetString(messageID,args);
			return MessageBox.Show(parent,message,"RMC Commander",MessageBoxButtons.YesNo,MessageBoxIcon.Warning);
		}

		public static DialogResult AskUserYesNoCancel(IWin32Window parent,string messageID,params object[] args) {
			string message = CommanderEnv.Strings.GetString(messageID,args);
			return MessageBox.Show(parent,message,"RMC Commander",MessageBoxButtons.YesNoCancel,MessageBoxIcon.Warning);
		}


	}

	/// <summary>
	/// Proceeding and Error append results. Error, FinishedAll and Aborted each try to send the one
	/// completion message to the parent.
	/// </summary>
	public class ScriptExecutor : IScriptingHost {
		/// <summary>
		/// 1026 is WM_USER + 2, in the range Win32 leaves for a window's private messages. wParam
		/// carries the key given at construction and lParam one of the end codes below.
		/// </summary>
		private const int WM_SCRIPT_FINISHED = 1026;
		private const int COMPLETE_END = 2;
		private const int ERROR_END = 3;
		private const int ABORTED_END = 4;

		IWin32Window _parent;
		AlConnection _connection;
		System.Collections.ArrayList _results;
		/// <summary>
		/// Once set, later Error, FinishedAll or Aborted calls send nothing, so the parent receives
		/// at most one completion message per executor.
		/// </summary>
		bool _finished;
		int _key;
		public System.Collections.IEnumerable Results {get{return _results;}}
		public Tallelio.Alex.Objects.AlexObject Target{get{return _connection.Target;}}
	
		public ScriptExecutor(IWin32Window parent,AlConnection con,int key) {
			_key = key;
			_parent = parent;
			_connection = con;
			_results = new System.Collections.ArrayList();
			_finished = false;
		}

		public void Error(ScriptCommandResult result) {
			// The error result is stored before the message is sent, and SendMessage waits for the
			// handler. The parent can therefore read it from Results while handling ERROR_END.
			_results.Add(result);
			// Sends only while unfinished and when the parent has a non-zero handle. _finished is
			// set afterwards either way, so without a parent the completion passes silently.
			if(!_finished && _parent != null && _parent.Handle != System.IntPtr.Zero) {
				Win32.SendMessage(_parent.Handle,WM_SCRIPT_FINISHED,new System.IntPtr(_key),new System.IntPtr(ERROR_END));
			}
			_finished = true;
		}

		public void FinishedAll() {
			if(!_finished && _parent != null && _parent.Handle != System.IntPtr.Zero) {
				Win32.SendMessage(_parent.Handle,WM_SCRIPT_FINISHED,new System.IntPtr(_key),new System.IntPtr(COMPLETE_END));
			}
			_finished = true;
		}

		public void Proceeding(ScriptCommandResult result){
			_results.Add(result);
		}
		public void Aborted() {
			if(!_finished && _parent != null && _parent.Handle != System.IntPtr.Zero) {
				Win32.SendMessage(_parent.Handle,WM_SCRIPT_FINISHED,new System.IntPtr(_key),new System.IntPtr(ABORTED_END));
			}
			_finished = true;
		}

		
	}
}
