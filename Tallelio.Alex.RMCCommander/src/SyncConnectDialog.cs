/*
 * Shows a small modal window that, once displayed, reads a target RMC's stored connection settings
 * from the database and starts an SSH2 password connection. It then closes itself with OK or
 * Cancel when the connection code calls back through the ISocketWithTimeoutClient methods. The
 * caller sets TargetRMC before showing it, which the public constructor does. After the dialog
 * closes, the caller reads ConnectionTag on OK or ErrorMessage on Cancel. Pressing Escape while
 * connecting interrupts the attempt and closes the dialog with a null ErrorMessage.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Tallelio.Guevara.Communication;

namespace Tallelio.Alex.RMCCommander
{
	internal class SyncConnectDialog : Form, ISocketWithTimeoutClient
	{

		private void InitializeCaption()
		{
			Text = CommanderEnv.Strings.GetString("Form.SyncConnectDialog.Text");
			_lblEscCancel.Text = CommanderEnv.Strings.GetString("Form.SyncConnectDialog._lblEscCancel");
		}

		private System.Windows.Forms.Label _lblMessage;
		private System.Windows.Forms.Label _lblEscCancel;

		private System.ComponentModel.Container components = null;

		protected SyncConnectDialog()
		{
			InitializeComponent();
			InitializeUI();		
		}

		public SyncConnectDialog(Tallelio.Alex.Objects.RMC rmc) : this()
		{
			TargetRMC = rmc;
		}

		private void InitializeUI()
		{
			InitializeCaption();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent()
		{
			this._lblMessage = new System.Windows.Forms.Label();
			this._lblEscCancel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// _lblMessage
			// 
			this._lblMessage.Location = new System.Drawing.Point(8, 7);
			this._lblMessage.Name = "_lblMessage";
			this._lblMessage.Size = new System.Drawing.Size(328, 16);
			this._lblMessage.TabIndex = 0;
			this._lblMessage.Text = "192.168.10.119 に接続しています...";
			this._lblMessage.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// _lblEscCancel
			// 
			this._lblEscCancel.Location = new System.Drawing.Point(9, 28);
			this._lblEscCancel.Name = "_lblEscCancel";
			this._lblEscCancel.Size = new System.Drawing.Size(327, 16);
			this._lblEscCancel.TabIndex = 1;
			this._lblEscCancel.Text = "※ESC キーでキャンセル";
			this._lblEscCancel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// SyncConnectDialog
			// 
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.ClientSize = new System.Drawing.Size(346, 48);
			this.ControlBox = false;
			this.Controls.Add(this._lblEscCancel);
			this.Controls.Add(this._lblMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.KeyPreview = true;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SyncConnectDialog";
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "接続中...";
			this.ResumeLayout(false);

		}
		#endregion

		private Guevara.ConnectionTag _result;
		public Guevara.ConnectionTag ConnectionTag
		{
			get{return _result;}
		}

		//Set RMC Before showing dialog
		private Tallelio.Alex.Objects.RMC _targetRMC;
		public Tallelio.Alex.Objects.RMC TargetRMC	{get{return _targetRMC;}set{_targetRMC=value;}}

		private string _errorMessage;
		public string ErrorMessage {get {return _errorMessage;}}


		private Tallelio.Guevara.Communication.SocketWithTimeout _connector;
		/// <summary>
		/// Escape is swallowed by returning true even when no attempt is running, so default dialog
		/// handling never sees it. Only a live, uninterrupted connector is interrupted, and
		/// clearing it stops a second Escape from acting again.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if(keyData == Keys.Escape) {
				if(_connector != null && !_connector.Interrupted) {		//connecting
					_connector.Interrupt();
					_connector = null;
					_errorMessage = null;
					Close();
				}
				return true;
			}
			else
				return base.ProcessDialogKey (keyData);
		}

		//Execute after the dialog is displayed (once: Activated comes again after a message box, and never without a window manager)
		protected override void OnShown(EventArgs e)
		{
			base.OnShown (e);
			Connect();
		}

		/// <summary>
		/// The database session exists only for this lookup and is closed in finally even if
		/// loading throws.
		/// </summary>
		private Tallelio.Alex.Connection.AlexConnectionParam GetConnectionParam(Tallelio.Alex.Objects.RMC rmc)
		{
			Tallelio.Alex.Connection.RMCConnectionParam cp = null;
			Tallelio.Alex.Data.AlexDBSession s = null;
			try{
				s = Tallelio.Alex.Data.AlexDB.CreateSession();
				Tallelio.Alex.Data.IAlexDAO dao = Tallelio.Alex.Data.AlexDB.CreateAlexDAO(s);
				cp = dao.LoadRMCConnectionParam(rmc);
			}
			finally{
				if(s != null) s.Close();
			}
			return cp;
		}

		private void Connect()
		{
			_lblMessage.Text = CommanderEnv.Strings.GetString("Message.SyncConnectDialog.Connecting",_targetRMC.Name);
			Cursor.Current = Cursors.WaitCursor;

			Tallelio.Alex.Connection.AlexConnectionParam cp = GetConnectionParam(_targetRMC);
			// Builds SSH2 settings from the stored address, account, password and port, using
			// password authentication, no logging and CR as the newline sent.
			VaraTerm.SSHTerminalParam p = new VaraTerm.SSHTerminalParam(VaraTerm.ConnectionMethod.SSH2,cp.Address.ToString(),cp.LoginAccount,cp.Password);
			p.Port = cp.Port;
			p.Encoding = VaraTerm.EncodingType.NEC_JIS;
			p.LogType = VaraTerm.LogType.None;
			p.AuthType = VaraTerm.AuthType.Password;
			p.TransmitNL =VaraTerm.NewLine.CR;
			_connector = Tallelio.Guevara.Communication.CommunicationUtil.StartNewConnection(this,p,p.Passphrase,null);
			// A null connector means the attempt never started, so the dialog closes at once with
			// Cancel and a fixed message instead of waiting for a callback.
			if(_connector == null) {
				_connector = null;
				_errorMessage = "Connection Error";
				DialogResult = DialogResult.Cancel;
				Close();
			}
		}


		#region ISocketWithTimeoutClient
		public void SuccessfullyExit(object result)
		{
			_result = (Guevara.ConnectionTag)result;
			Cursor.Current = Cursors.Default;
			// DialogResult is set before Close so ShowDialog returns OK to the caller.
			DialogResult = DialogResult.OK;
			// The callback may run off the UI thread, so Close is marshalled through Invoke when
			// required.
			if(InvokeRequired) {
				this.Invoke(new MethodInvoker(this.Close));
				return;
			}
			Close();
		}

		public void ConnectionFailed(string message)
		{
			_errorMessage = message;
			_result = null;
			Cursor.Current = Cursors.Default;
			DialogResult = DialogResult.Cancel;
			if(InvokeRequired) {
				this.Invoke(new MethodInvoker(this.Close));
				return;
			}
			Close();
		}

		/// <summary>
		/// A timer cancellation ends the dialog the same way as a failure, with a fixed marker
		/// message.
		/// </summary>
		public void CancelTimer()
		{
			_errorMessage = "CancelTimer";
			_result = null;
			Cursor.Current = Cursors.Default;
			DialogResult = DialogResult.Cancel;
			if(InvokeRequired) {
				this.Invoke(new MethodInvoker(this.Close));
				return;
			}
			Close();
		}
		public IWin32Window GetWindow()
		{
			return this;
		}
		#endregion
	}
}
