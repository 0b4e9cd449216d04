/*
 * Declares a fixed-size modal Windows Forms dialog for a date, a time, a time zone and time-server
 * (NTP) synchronisation settings. InitializeComponent builds and places every control, and no
 * handler in this class reads their values. OK and Cancel close the dialog only through their
 * DialogResult values, so a caller learns which was pressed from ShowDialog.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// DateTimeConfigDialog の概要の説明です。
	/// </summary>
	public class DateTimeConfigDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox _grpDateTime;
		private System.Windows.Forms.GroupBox _grpNtp;
		private System.Windows.Forms.DateTimePicker _dtpDate;
		private System.Windows.Forms.DateTimePicker _dtpTime;
		private System.Windows.Forms.MonthCalendar _monthCalendar;
		/// <summary>
		/// Added to the form rather than to _grpNtp, and placed over that group's top edge, where a
		/// caption would sit because the group has no Text.
		/// </summary>
		private System.Windows.Forms.CheckBox _chkUseNtp;
		private System.Windows.Forms.ComboBox _cbTimeZone;
		private System.Windows.Forms.ComboBox _cbNtpServer;
		private System.Windows.Forms.Button _btnOk;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Label _lblDate;
		private System.Windows.Forms.Label _lblTime;
		private System.Windows.Forms.Label _lblTimeZone;
		private System.Windows.Forms.Label _lblNtpServer;

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// 既定のコンストラクタです
		/// </summary>
		public DateTimeConfigDialog()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
		}

		/// <summary>
		/// 使用されているすべてのリソースをクリーンアップします。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on explicit disposal; the base call runs in
			// both cases.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナ生成のコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this._dtpDate = new System.Windows.Forms.DateTimePicker();
			this._monthCalendar = new System.Windows.Forms.MonthCalendar();
			this._grpDateTime = new System.Windows.Forms.GroupBox();
			this._cbTimeZone = new System.Windows.Forms.ComboBox();
			this._lblTimeZone = new System.Windows.Forms.Label();
			this._lblTime = new System.Windows.Forms.Label();
			this._lblDate = new System.Windows.Forms.Label();
			this._dtpTime = new System.Windows.Forms.DateTimePicker();
			this._grpNtp = new System.Windows.Forms.GroupBox();
			this._cbNtpServer = new System.Windows.Forms.ComboBox();
			this._lblNtpServer = new System.Windows.Forms.Label();
			this._chkUseNtp = new System.Windows.Forms.CheckBox();
			this._btnOk = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._grpDateTime.SuspendLayout();
			this._grpNtp.SuspendLayout();
			this.SuspendLayout();
			// 
			// _dtpDate
			// 
			this._dtpDate.CustomFormat = "yyyy\'/\'MM\'/\'dd";
			this._dtpDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this._dtpDate.Location = new System.Drawing.Point(112, 24);
			this._dtpDate.Name = "_dtpDate";
			this._dtpDate.ShowUpDown = true;
			this._dtpDate.Size = new System.Drawing.Size(120, 19);
			this._dtpDate.TabIndex = 1;
			// 
			// _monthCalendar
			// 
			this._monthCalendar.Location = new System.Drawing.Point(240, 24);
			this._monthCalendar.Name = "_monthCalendar";
			this._monthCalendar.TabIndex = 2;
			// 
			// _grpDateTime
			// 
			this._grpDateTime.Controls.Add(this._cbTimeZone);
			this._grpDateTime.Controls.Add(this._lblTimeZone);
			this._grpDateTime.Controls.Add(this._lblTime);
			this._grpDateTime.Controls.Add(this._lblDate);
			this._grpDateTime.Controls.Add(this._dtpTime);
			this._grpDateTime.Controls.Add(this._dtpDate);
			this._grpDateTime.Controls.Add(this._monthCalendar);
			this._grpDateTime.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpDateTime.Location = new System.Drawing.Point(8, 8);
			this._grpDateTime.Name = "_grpDateTime";
			this._grpDateTime.Size = new System.Drawing.Size(416, 184);
			this._grpDateTime.TabIndex = 3;
			this._grpDateTime.TabStop = false;
			this._grpDateTime.Text = "日付と時刻(&G)";
			// 
			// _cbTimeZone
			// 
			this._cbTimeZone.Location = new System.Drawing.Point(112, 72);
			this._cbTimeZone.Name = "_cbTimeZone";
			this._cbTimeZone.Size = new System.Drawing.Size(121, 20);
			this._cbTimeZone.TabIndex = 7;
			this._cbTimeZone.Text = "GMT-10";
			// 
			// _lblTimeZone
			// 
			this._lblTimeZone.Location = new System.Drawing.Point(16, 78);
			this._lblTimeZone.Name = "_lblTimeZone";
			this._lblTimeZone.Size = new System.Drawing.Size(88, 16);
			this._lblTimeZone.TabIndex = 6;
			this._lblTimeZone.Text = "タイムゾーン(&Z):";
			// 
			// _lblTime
			// 
			this._lblTime.Location = new System.Drawing.Point(16, 54);
			this._lblTime.Name = "_lblTime";
			this._lblTime.Size = new System.Drawing.Size(64, 16);
			this._lblTime.TabIndex = 5;
			this._lblTime.Text = "時刻(&T):";
			// 
			// _lblDate
			// 
			this._lblDate.Location = new System.Drawing.Point(16, 30);
			this._lblDate.Name = "_lblDate";
			this._lblDate.Size = new System.Drawing.Size(64, 16);
			this._lblDate.TabIndex = 4;
			this._lblDate.Text = "日付(&D):";
			// 
			// _dtpTime
			// 
			this._dtpTime.CustomFormat = "HH\':\'mm\':\'ss";
			this._dtpTime.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
			this._dtpTime.Location = new System.Drawing.Point(112, 48);
			this._dtpTime.Name = "_dtpTime";
			this._dtpTime.ShowUpDown = true;
			this._dtpTime.Size = new System.Drawing.Size(120, 19);
			this._dtpTime.TabIndex = 3;
			// 
			// _grpNtp
			// 
			this._grpNtp.Controls.Add(this._cbNtpServer);
			this._grpNtp.Controls.Add(this._lblNtpServer);
			this._grpNtp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpNtp.Location = new System.Drawing.Point(8, 200);
			this._grpNtp.Name = "_grpNtp";
			this._grpNtp.Size = new System.Drawing.Size(416, 56);
			this._grpNtp.TabIndex = 4;
			this._grpNtp.TabStop = false;
			// 
			// _cbNtpServer
			// 
			this._cbNtpServer.Location = new System.Drawing.Point(112, 24);
			this._cbNtpServer.Name = "_cbNtpServer";
			this._cbNtpServer.Size = new System.Drawing.Size(288, 20);
			this._cbNtpServer.TabIndex = 8;
			this._cbNtpServer.Text = "clock.nc.fukuoka-u.ac.jp";
			// 
			// _lblNtpServer
			// 
			this._lblNtpServer.Location = new System.Drawing.Point(16, 28);
			this._lblNtpServer.Name = "_lblNtpServer";
			this._lblNtpServer.Size = new System.Drawing.Size(88, 16);
			this._lblNtpServer.TabIndex = 7;
			this._lblNtpServer.Text = "NTPサーバ(&N):";
			// 
			// _chkUseNtp
			// 
			this._chkUseNtp.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._chkUseNtp.Location = new System.Drawing.Point(16, 200);
			this._chkUseNtp.Name = "_chkUseNtp";
			this._chkUseNtp.Size = new System.Drawing.Size(192, 16);
			this._chkUseNtp.TabIndex = 5;
			this._chkUseNtp.Text = "タイムサーバ(NTP)と同期をとる(&S)";
			// 
			// _btnOk
			// 
			this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnOk.Location = new System.Drawing.Point(256, 264);
			this._btnOk.Name = "_btnOk";
			this._btnOk.TabIndex = 6;
			this._btnOk.Text = "OK";
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnCancel.Location = new System.Drawing.Point(344, 264);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.TabIndex = 7;
			this._btnCancel.Text = "キャンセル";
			// 
			// DateTimeConfigDialog
			// 
			this.AcceptButton = this._btnOk;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(434, 294);
			this.ControlBox = false;
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.Controls.Add(this._chkUseNtp);
			this.Controls.Add(this._grpNtp);
			this.Controls.Add(this._grpDateTime);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "DateTimeConfigDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "の日付・時刻設定";
			this._grpDateTime.ResumeLayout(false);
			this._grpNtp.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
