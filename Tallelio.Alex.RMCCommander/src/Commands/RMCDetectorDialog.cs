/*
 * Runs a network scan for RMC devices from a modal dialog and hands the new devices it finds back
 * to the caller. The constructor builds an RMCDetector, subscribes three handlers and fills the
 * labels. OK starts the asynchronous scan. The Detect handler sorts each reply by MAC into a new
 * device or a known one, the Progress handler moves the bar, and the Finish handler asks the user
 * and closes with OK or Cancel. Cancel detaches the handlers before closing, and the caller reads
 * DetectedRMC after an OK result.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Tallelio.Alex.Objects;
using Tallelio.Alex.Net;

namespace Tallelio.Alex.RMCCommander.Commands
{
	internal class RMCDetectorDialog : System.Windows.Forms.Form
	{
		/// <summary>
		/// Holds only RMC objects whose MAC was not found in AlEnv.RMCTree. Devices already
		/// registered appear in _resultBox but never here.
		/// </summary>
		ArrayList _detectedRMC;
		RMCDetector _detector;

		private System.Windows.Forms.Label _message;
		private System.Windows.Forms.Label _lAddressRange;
		private System.Windows.Forms.Label _AddressRangeText;
		private System.Windows.Forms.Button _okButton;
		private System.Windows.Forms.Button _cancelButton;
		private System.Windows.Forms.ListBox _resultBox;
		private System.Windows.Forms.ProgressBar _progressBar;
		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;

		public RMCDetectorDialog()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			
			_detector = new RMCDetector(5, 50);
			_detector.Detect += new DetectEventHandler(RMCDetector_Detect);
			_detector.Progress += new DetectProgressEventHandler(RMCDetector_Progress);
			_detector.Finish += new DetectFinishEventHandler(RMCDetector_Finish);
			// Must run after the detector is created, because InitUI reads its FirstAddress and
			// LastAddress for the range label.
			InitUI();
		}

		void InitUI()
		{
			InitFormLabels();
			_progressBar.Minimum = 0; _progressBar.Maximum = 100;
			_progressBar.Value = 0;

			// Shows the scan range as "first - last", using the detector's own address bounds.
			this._AddressRangeText.Text = String.Format("{0} - {1}", _detector.FirstAddress.ToString(), _detector.LastAddress.ToString());
		}

		void InitFormLabels()
		{
			// Initialize Form labels
			this.Text = CommanderEnv.Strings.GetString("Form.RMCDetectorDialog.Text.Initial");
			// The resource strings replace the Japanese defaults set in InitializeComponent, so
			// these keys decide what the user actually sees.
			_message.Text = CommanderEnv.Strings.GetString("Form.RMCDetectorDialog._message");
			_lAddressRange.Text = CommanderEnv.Strings.GetString("Form.RMCDetectorDialog._lAddressRange");
			_okButton.Text = CommanderEnv.Strings.GetString("Common.OK");
			_cancelButton.Text = CommanderEnv.Strings.GetString("Common.Cancel");
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if (disposing && (components != null) ){
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Returns the live list rather than a copy. It holds meaningful content only after Finish
		/// closed the dialog with OK.
		/// </summary>
		public IEnumerable DetectedRMC{ get{return _detectedRMC;} }

		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this._message = new System.Windows.Forms.Label();
			this._lAddressRange = new System.Windows.Forms.Label();
			this._AddressRangeText = new System.Windows.Forms.Label();
			this._okButton = new System.Windows.Forms.Button();
			this._cancelButton = new System.Windows.Forms.Button();
			this._resultBox = new System.Windows.Forms.ListBox();
			this._progressBar = new System.Windows.Forms.ProgressBar();
			this.SuspendLayout();
			// 
			// _message
			// 
			this._message.Location = new System.Drawing.Point(8, 8);
			this._message.Name = "_message";
			this._message.Size = new System.Drawing.Size(288, 32);
			this._message.TabIndex = 0;
			this._message.Text = "このPCとおなじセグメントに繋がれたRMCを自動的に検出し、リストに登録します。";
			// 
			// _lAddressRange
			// 
			this._lAddressRange.Location = new System.Drawing.Point(8, 56);
			this._lAddressRange.Name = "_lAddressRange";
			this._lAddressRange.Size = new System.Drawing.Size(80, 23);
			this._lAddressRange.TabIndex = 1;
			this._lAddressRange.Text = "検索範囲";
			this._lAddressRange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _AddressRangeText
			// 
			this._AddressRangeText.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._AddressRangeText.Location = new System.Drawing.Point(88, 56);
			this._AddressRangeText.Name = "_AddressRangeText";
			this._AddressRangeText.Size = new System.Drawing.Size(200, 23);
			this._AddressRangeText.TabIndex = 2;
			this._AddressRangeText.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// _okButton
			// 
			this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._okButton.Location = new System.Drawing.Point(136, 240);
			this._okButton.Name = "_okButton";
			this._okButton.TabIndex = 3;
			this._okButton.Text = "OK";
			this._okButton.Click += new System.EventHandler(this.OnOK);
			// 
			// _cancelButton
			// 
			this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._cancelButton.Location = new System.Drawing.Point(216, 240);
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.TabIndex = 4;
			this._cancelButton.Text = "キャンセル";
			this._cancelButton.Click += new System.EventHandler(this.OnCancel);
			// 
			// _resultBox
			// 
			this._resultBox.ColumnWidth = 50;
			this._resultBox.Enabled = false;
			this._resultBox.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(128)));
			this._resultBox.ItemHeight = 12;
			this._resultBox.Location = new System.Drawing.Point(8, 88);
			this._resultBox.Name = "_resultBox";
			this._resultBox.SelectionMode = System.Windows.Forms.SelectionMode.None;
			this._resultBox.Size = new System.Drawing.Size(280, 112);
			this._resultBox.TabIndex = 5;
			// 
			// _progressBar
			// 
			this._progressBar.Enabled = false;
			this._progressBar.Location = new System.Drawing.Point(8, 208);
			this._progressBar.Name = "_progressBar";
			this._progressBar.Size = new System.Drawing.Size(280, 23);
			this._progressBar.TabIndex = 6;
			// 
			// RMCDetectorDialog
			// 
			this.AcceptButton = this._okButton;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this._cancelButton;
			this.ClientSize = new System.Drawing.Size(298, 272);
			this.Controls.Add(this._progressBar);
			this.Controls.Add(this._resultBox);
			this.Controls.Add(this._cancelButton);
			this.Controls.Add(this._okButton);
			this.Controls.Add(this._AddressRangeText);
			this.Controls.Add(this._lAddressRange);
			this.Controls.Add(this._message);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "RMCDetectorDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "RMCの検出";
			this.ResumeLayout(false);

		}
		#endregion

		private void OnOK(object sender, EventArgs args)
		{
			// Disabled so a second click cannot start another scan over the running one.
			this._okButton.Enabled = false;
			// The OK button carries no DialogResult, so the dialog stays open while the scan runs
			// (Mono closes a modal form once DialogResult is set, even if it is reset to None).
			this.Text = CommanderEnv.Strings.GetString("Form.RMCDetectorDialog.Text.Running");
			StartDetection();
		}

		void OnCancel(object sender, EventArgs args)
		{
			// Removing with fresh delegates works because delegates compare equal by target and
			// method. After this, events raised by a scan still in progress no longer reach the
			// closing form.
			_detector.Detect -= new DetectEventHandler(RMCDetector_Detect);
			_detector.Progress -= new DetectProgressEventHandler(RMCDetector_Progress);
			_detector.Finish -= new DetectFinishEventHandler(RMCDetector_Finish);
			DialogResult = DialogResult.Cancel;
			Close();
		}

		void StartDetection()
		{
			// A fresh list for each scan; until a scan starts, DetectedRMC returns null.
			_detectedRMC = new ArrayList();
			_progressBar.Value = 0;
			this._progressBar.Enabled = true;
			_detector.AsyncExecute();
		}

		private void RMCDetector_Detect(object sender, DetectEventArgs e)
		{
			// Devices are matched by MAC, so only unknown MACs become new entries; known ones are
			// only listed, noting whether the address changed.
			RMC registered = AlEnv.RMCTree.FindRMC(e.MAC);
			if(registered==null){
				RMC newRMC = new RMC();
				// New entries take their address text as the name, and their model is worked out
				// from the MAC.
				newRMC.Name = e.Address.ToString();
				newRMC.IPAddress = e.Address;
				newRMC.MAC = e.MAC;
				newRMC.Model = e.MAC.GetRMCModel();
				_detectedRMC.Add(newRMC);
				_resultBox.Items.Add(String.Format("{0} {1}", e.MAC.ToString(), e.Address.ToString()));
			}
			else if(!registered.IPAddress.Equals(e.Address))
				_resultBox.Items.Add(String.Format("{0} {1} ({2})", e.MAC.ToString(), e.Address.ToString(), CommanderEnv.Strings.GetString("Message.RMCDetectorDialog.IPAddressChanged")));
			else
				_resultBox.Items.Add(String.Format("{0} {1} ({2})", e.MAC.ToString(), e.Address.ToString(), CommanderEnv.Strings.GetString("Message.RMCDetectorDialog.AlreadyRegistered")));
		}

		private void RMCDetector_Progress(object sender, DetectProgressEventArgs e)
		{
			// Assigned directly, so Percent must stay within the 0..100 range set in InitUI or
			// Value throws.
			_progressBar.Value = e.Percent;
		}

		private void RMCDetector_Finish(object sender, EventArgs e)
		{
			this.Text = CommanderEnv.Strings.GetString("Form.RMCDetectorDialog.Text.Initial");
			// The list stays disabled during the scan and is only enabled once the detector
			// reports completion.
			this._resultBox.Enabled = true;
			// Count covers only new devices, so finding only registered ones still ends here with
			// OK and an empty list.
			if(_detectedRMC.Count==0){
				CommanderUtil.Warning(this, "Message.RMCDetectorDialog.NoRMCDetected");
				DialogResult = DialogResult.OK;
			}
			else{
				// Yes returns OK so the caller adds DetectedRMC; No returns Cancel.
				if(CommanderUtil.AskUserYesNo(this, "Message.RMCDetectorDialog.NewRMCFound", _detectedRMC.Count)==DialogResult.Yes){
					DialogResult = DialogResult.OK;
				}else{
					DialogResult = DialogResult.Cancel;
				}
			}
			// DialogResult is always set on both branches before Close, so the caller never sees
			// None from this path.
			Close();
		}
	}
}
