/*
 * Runs a script against an RMC in a small modal window and reports how it ended. OnLoad gets or
 * creates a connection and starts the script engine asynchronously. The engine's end state comes
 * back as window message 1026, which WndProc routes to the virtual OnAborted, OnError or
 * OnFinishedAll hooks before closing the window. Each path leaves a TaskStatus and a DialogResult
 * that the caller can read once the window closes.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Tallelio;

using Tallelio.Alex.Connection;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;
using Tallelio.Alex.Views;

namespace Tallelio.Alex.RMCCommander
{
  /// <summary>
  /// SyncScriptTaskWindow は、RMCに対してスクリプトを実行するタスクを抽象化した
  /// ウインドウクラスです。
  /// 派生クラスでは、Script プロパティにスクリプトを，Resolver プロパティにパ
  /// ース結果の取得方法を実装すれば，そのスクリプトが実行されます。
  /// スクリプト終了時にOnFinishedメソッドが実行されるので、必要に応じてメソッ
  /// ドをオーバーライドしてください。
  /// またユーザがキャンセルした場合にはOnAbortedメソッドが実行されます。
  /// なおScriptの実行中には、このクラスが前面にあるウインドウとして表示されます。
  /// 派生クラス内ではシステムのメインウインドウをOwnerとして表示されるダイアログを作
  /// ることができます。
  /// </summary>
  public abstract class SyncScriptTaskWindow : System.Windows.Forms.Form
	{
    /// <summary>
    /// Ready is set by the constructor; each of the other values is set by exactly one kind of
    /// outcome below.
    /// </summary>
    public enum TaskStatus
    {
      Ready,
      ConnectionFailed,
      Finished,
      Error,
      Aborted
    }
    private System.Windows.Forms.Label _lblMessage;
    private System.Windows.Forms.Label _lblAbort;
    AlConnection _connection = null;
    RMCConnectionParam _connectionParam = null;
    AlexScript _script = null;
    ArgumentResolver _resolver = null;
    ScriptExecutor _executor = null;
    ScriptEngine _engine = null;
    RMC _targetRMC = null;
    private System.Windows.Forms.Button _btnCancel;
    /// <summary>
    /// Protected so that derived hooks can override the outcome. Callers read it through Status.
    /// </summary>
    protected TaskStatus _status;
    /// <summary>
    /// Necessary designer variable.
    /// </summary>
    private System.ComponentModel.Container components = null;

    /// <summary>
    /// コンストラクタ
    /// </summary>
    public SyncScriptTaskWindow()
		{
			InitializeComponent();
      _status = TaskStatus.Ready;
      // Makes the main frame the owner, so that StartPosition.CenterParent centers this window
      // over it.
      Owner = AlEnv.Frame;
      _lblAbort.Text = CommanderEnv.Strings.GetString("Form.SyncScriptTaskWindow._lblAbort");
		}

    /// <summary>
    /// Derives the connection parameters from the given RMC. The parameterless constructor leaves
    /// both the RMC and its parameters null.
    /// </summary>
    public SyncScriptTaskWindow(RMC rmc) : this()
    {
      _targetRMC = rmc;
      _connectionParam = CommanderUtil.GetRMCConnectionParam(_targetRMC);
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad (e);
      // The connection is looked up only at load time, so TargetRMC must be final before the
      // window is shown.
      _connection = AlEnv.ConnectionManager.GetOrCreateConnection(AlEnv.Frame, _targetRMC, _connectionParam);
      // On failure the window closes at once with Cancel and ConnectionFailed, and no script is
      // run.
      if(Connection==null) {
        _status = TaskStatus.ConnectionFailed;
        DialogResult = DialogResult.Cancel;
        Close();
        return;
      }

      // Script must be assigned before the window loads. Without it no engine is created and no
      // completion message arrives.
      if(_script!=null) {
        SessionViewFactory factory = SessionViewFactory.Get();
        factory.ViewControl.SetConnection(_connection);
        _engine = new ScriptEngine(_connection, _script);
        _executor = new ScriptExecutor(this, _connection, 0 /*no use*/);
        _engine.Host = _executor;
        if(_resolver!=null) _engine.Resolver = _resolver;
        // Returns immediately. The result arrives later as message 1026 handled in WndProc.
        _engine.AsyncExecute();
      }
    }

    /// <summary>
    /// Also fires on ESC, because this button is the form's CancelButton.
    /// </summary>
    void _btnCancel_Click(object sender, EventArgs e)
    {
      _engine.Abort();
      DialogResult = DialogResult.Cancel;
      _status = TaskStatus.Aborted;
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this._lblMessage = new System.Windows.Forms.Label();
      this._btnCancel = new System.Windows.Forms.Button();
      this._lblAbort = new System.Windows.Forms.Label();
      this.SuspendLayout();
      // 
      // _lblMessage
      // 
      this._lblMessage.Location = new System.Drawing.Point(8, 16);
      this._lblMessage.Name = "_lblMessage";
      this._lblMessage.Size = new System.Drawing.Size(264, 16);
      this._lblMessage.TabIndex = 0;
      this._lblMessage.Text = "RMCからデータを取得しています...";
      this._lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // _btnCancel
      // 
      this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this._btnCancel.Location = new System.Drawing.Point(80, 96);
      this._btnCancel.Name = "_btnCancel";
      this._btnCancel.Size = new System.Drawing.Size(100, 24);
      this._btnCancel.TabIndex = 1;
      this._btnCancel.Text = "キャンセル";
      this._btnCancel.Click += new System.EventHandler(this._btnCancel_Click);
      // 
      // _lblAbort
      // 
      this._lblAbort.Location = new System.Drawing.Point(8, 40);
      this._lblAbort.Name = "_lblAbort";
      this._lblAbort.Size = new System.Drawing.Size(264, 23);
      this._lblAbort.TabIndex = 2;
      this._lblAbort.Text = "※ESCキーで中断";
      this._lblAbort.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // SyncScriptTaskWindow
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
      this.CancelButton = this._btnCancel;
      this.ClientSize = new System.Drawing.Size(282, 66);
      this.ControlBox = false;
      this.Controls.Add(this._lblAbort);
      this.Controls.Add(this._btnCancel);
      this.Controls.Add(this._lblMessage);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SyncScriptTaskWindow";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.ResumeLayout(false);

    }
    #endregion

    /// <summary>
    /// スクリプトの実行状態をウインドウ間通信で検知するメッセージを中継するので
    /// オーバーライドしています。
    /// </summary>
    /// <param name="msg"></param>
    protected override void WndProc(ref System.Windows.Forms.Message msg)
    {
      // LParam carries a ScriptMachine.State value. Every message 1026 ends in Close(), including
      // states this switch does not match.
      if(msg.Msg==1026) {
        try {
          IntPtr p = msg.LParam;
          int enumVal = (int)p;
          switch((ScriptMachine.State)enumVal) {
            case ScriptMachine.State.Aborted:
              OnAborted();
              break;
            case ScriptMachine.State.Error:
              OnError(_executor.Results);
              break;
            // A reply to an "enable" command containing the failure text throws, so OnFinishedAll
            // is skipped and the catch marks the task as Error.
            case ScriptMachine.State.Finished:
              //check reply message of enable command when finished
              foreach(ScriptCommandResult r in _executor.Results) {
                if(r.RawInput.Equals("enable")) {
                  EnableHandling(r.Output);
                }
              }

              OnFinishedAll(_executor.Results);
              break;
          }
        }
        catch(BadEnablePasswordException) {
          _status = TaskStatus.Error;
          DialogResult = DialogResult.Abort;
        }
        catch(Exception) {
          _status = TaskStatus.Error;
          DialogResult = DialogResult.Abort;
        }
        
        //作業終了、ウインドウクローズ
        Close();
      }
      else {
        base.WndProc(ref msg);
      }
    }

    /// <summary>
    /// Assumes the output is a DefaultCommandOutput. It throws on the first result line that starts
    /// with the bad-password text.
    /// </summary>
    private void EnableHandling(CommandOutput cmdOutput)
    {
      DefaultCommandOutput co = (DefaultCommandOutput)cmdOutput;
      string line = null;
      for(int i=0; i<co.Result.Length; i++) {
        line = co.Result[i];
        if(line.StartsWith("Bad password. Authentication failure.")) {
          throw new BadEnablePasswordException("Bad password exception");
        }
      }
    }

    /// <summary>
    /// These protected accessors let derived windows configure the task before load and inspect it
    /// afterwards.
    /// </summary>
    protected RMC TargetRMC {
      get {
        return _targetRMC;
      }
      set {
        _targetRMC = value;
      }
    }

    protected string Message {
      get {
        return _lblMessage.Text;
      }
      set {
        _lblMessage.Text = value;
      }
    }

    protected AlConnection Connection {
      get {
        return _connection;
      }
      set {
        _connection = value;
      }
    }

    protected AlexScript Script {
      get {
        return _script;
      }
      set {
        _script = value;
      }
    }

    protected ArgumentResolver Resolver {
      get {
        return _resolver;
      }
      set {
        _resolver = value;
      }
    }

    /// <summary>
    /// Meaningful once the window has closed. It stays Ready if no completion message ever arrived.
    /// </summary>
    public TaskStatus Status {
      get {
        return _status;
      }
    }
      
    /// <summary>
    /// OnAbortedは、スクリプトがユーザによって中断された際に実行されます。
    /// メッセージ中継用のウインドウプロシージャ WndProc より実行されます。
    /// </summary>
    protected virtual void OnAborted()
    {
      // Derived overrides should call the base method or set _status and DialogResult themselves,
      // or the window closes with whatever was set before.
      _status = TaskStatus.Aborted;
      DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// OnErrorは、スクリプトがエラー終了した際に実行されます。
    /// メッセージ中継用のウインドウプロシージャ WndProc より実行されます。
    /// </summary>
    protected virtual void OnError(IEnumerable results)
    {
      // The base version ignores results. Overrides can inspect _executor's collected command
      // results here.
      _status = TaskStatus.Error;
      DialogResult = DialogResult.Cancel;
    }

    /// <summary>
    /// OnFinishedAllは、スクリプトが正常終了した際に実行されます。
    /// メッセージ中継用のウインドウプロシージャ WndProc より実行されます。
    /// </summary>
    protected virtual void OnFinishedAll(IEnumerable results)
    {
      // Runs only after the enable-password check has passed.
      _status = TaskStatus.Finished;
      DialogResult = DialogResult.OK;
    }
    
    /// <summary>
    /// Read-only. It is set only by the constructor that takes an RMC.
    /// </summary>
    protected RMCConnectionParam ConnectionParam {
      get {
        return _connectionParam;
      }
    }
	}
}
