/*
 * Imports RMC devices listed in a Shift-JIS CSV file through a five-page wizard: welcome, file
 * selection, confirmation, progress and finish. WizardPageEnter and NextClick route to per-page
 * handlers by comparing the current page with the page fields. Next on the file page parses the
 * file through CSVParser events into _importDataList and counts rejected rows in _badRows.
 * Entering the confirm page turns that list into checked ListView rows whose Tag holds each row's
 * data. Entering the progress page saves each checked row, pings it, reads show version through
 * ShowVersionTask, merges it into an existing RMC found by MAC or keeps it as new, and then moves
 * to the finish page.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Net;
using System.IO;
using System.Text;
using Tallelio.Alex.Parser;
using Tallelio.Alex.Connection;
using Tallelio.Alex.Data;
using Tallelio.Alex.Net;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;
using Crownwood.DotNetMagic.Controls;

namespace Tallelio.Alex.RMCCommander.Commands {
  /// <summary>
  /// The wizardControl field, the WizardControl property and page navigation come from the
  /// WizardDialog base class. This class adds the five pages and reacts to the base control's
  /// events.
  /// </summary>
  public class RMCImportWizard : Crownwood.DotNetMagic.Forms.WizardDialog {
    private Crownwood.DotNetMagic.Controls.WizardPage _welcomePage;
    private Crownwood.DotNetMagic.Controls.WizardPage _fileSelectionPage;
    private Crownwood.DotNetMagic.Controls.WizardPage _confirmPage;
    private Crownwood.DotNetMagic.Controls.WizardPage _progressPage;
    private Crownwood.DotNetMagic.Controls.WizardPage _finishPage;
    private System.Windows.Forms.ListView _lvData;
    private System.Windows.Forms.ColumnHeader _chRMCName;
    private System.Windows.Forms.ColumnHeader _chIPAddress;
    private System.Windows.Forms.ColumnHeader _chAccount;
    private System.Windows.Forms.ColumnHeader _chPassword;
    private System.Windows.Forms.ColumnHeader _chEnablePassword;
    private System.Windows.Forms.CheckBox _chkEnableUpdate;
    private System.Windows.Forms.Button _btnCheckAll;
    private System.Windows.Forms.Button _btnClearAll;
    private System.Windows.Forms.Button _btnCsvFileBrowse;
    private System.Windows.Forms.Label _lblWelcome;
    private System.Windows.Forms.Label _lblConfirmDescription;
    private System.Windows.Forms.Label _lblCsvFile;
    private System.Windows.Forms.Label _lblRunning;
    private System.Windows.Forms.Label _lblFinished;
    private System.Windows.Forms.TextBox _txtCsvFile;
    private System.Windows.Forms.ProgressBar _progressBar;
    /// <summary>
    /// 必要なデザイナ変数です。
    /// </summary>
    private System.ComponentModel.IContainer components = null;
    /// <summary>
    /// parser_FetchRow fills this list during the file page's Next, and it stays null until then.
    /// ProcessConfirmPageEnter iterates it, so a successful Next on the file page must come before
    /// the confirm page is entered.
    /// </summary>
    private ArrayList _importDataList = null;
    /// <summary>
    /// This is reset to 0 before each parse and raised once for each row that FetchRowError reports
    /// or that FetchRow fails to convert. A positive count shows a warning but does not stop the
    /// wizard.
    /// </summary>
    private int _badRows;

    public RMCImportWizard() {
      //
      // Windows フォーム デザイナ サポートに必要です。
      //
      InitializeComponent();

			// This runs after InitializeComponent so it overrides the designer's fonts, captions
			// and placeholder texts.
			this.InitializeUI();
    }

		/// <summary>
		/// The constructor calls this once. These are the only event subscriptions in the class, so
		/// a second call would attach every handler twice and run each page's work twice.
		/// </summary>
		private void InitializeUI() {
			this.InitializeCaption();
			
			this.wizardControl.WizardPageEnter += 
				new WizardControl.WizardPageHandler(this.wizardControl_WizardPageEnter);
			this.wizardControl.WizardPageLeave += 
				new WizardControl.WizardPageHandler(this.wizardControl_WizardPageLeave);
			this.wizardControl.NextClick += new CancelEventHandler(this.wizardControl_NextClick);

			// 日本語環境だったら日本語フォントを設定する。
			if(AlEnv.Language == "japanese") {
				this.wizardControl.TitleFont = new Font("MS UI Gothic", 11.25F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(128)));
				this.wizardControl.SubTitleFont = new Font("MS UI Gothic", 9F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(128)));
			}else {
				this.wizardControl.TitleFont = new Font("Tahoma", 10F, FontStyle.Bold, GraphicsUnit.Point, ((Byte)(128)));
				this.wizardControl.SubTitleFont = new Font("Tahoma", 8F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(128)));
			}

			this._lvData.FullRowSelect = true;
			this._lvData.ItemCheck += new ItemCheckEventHandler(this._lvData_ItemCheck);
			this._btnCsvFileBrowse.Click += new System.EventHandler(this._btnCsvFileBrowse_Click);
			this._btnCheckAll.Click += new System.EventHandler(this._btnCheckAll_Click);
			this._btnClearAll.Click += new System.EventHandler(this._btnClearAll_Click);

			// This clears the designer's placeholder text.
			this._txtCsvFile.Text = "";
			// Updating already-registered devices is on by default.
			this._chkEnableUpdate.Checked = true;
		}

		/// <summary>
		/// Every caption is looked up in CommanderEnv.Strings by key. Each page uses one key for
		/// both SubTitle and CaptionTitle, so the header and the caption always show the same text.
		/// </summary>
		private void InitializeCaption() {			
			this.WizardControl.ButtonBackText   = CommanderEnv.Strings.GetString("Common.Wizard.Back");
			this.WizardControl.ButtonNextText   = CommanderEnv.Strings.GetString("Common.Wizard.Next");
			this.WizardControl.ButtonFinishText = CommanderEnv.Strings.GetString("Common.Wizard.Finish");
			this.WizardControl.ButtonCloseText  = CommanderEnv.Strings.GetString("Common.Wizard.Close");
			this.WizardControl.ButtonCancelText = CommanderEnv.Strings.GetString("Common.Wizard.Cancel");
			this.WizardControl.ButtonHelpText   = CommanderEnv.Strings.GetString("Common.Wizard.Help");
			this.WizardControl.ButtonUpdateText = CommanderEnv.Strings.GetString("Common.Wizard.Update");

			this.Text                 = CommanderEnv.Strings.GetString("Form.RMCImport.Text");
			this.WizardControl.Title  =	CommanderEnv.Strings.GetString("Form.RMCImport.Text");
			_welcomePage.SubTitle     = CommanderEnv.Strings.GetString("Form.RMCImport._welcomePage");
			_welcomePage.CaptionTitle = CommanderEnv.Strings.GetString("Form.RMCImport._welcomePage");
			_fileSelectionPage.SubTitle     = CommanderEnv.Strings.GetString("Form.RMCImport._fileSelectionPage");
			_fileSelectionPage.CaptionTitle = CommanderEnv.Strings.GetString("Form.RMCImport._fileSelectionPage");
			_confirmPage.SubTitle     = CommanderEnv.Strings.GetString("Form.RMCImport._confirmPage");
			_confirmPage.CaptionTitle = CommanderEnv.Strings.GetString("Form.RMCImport._confirmPage");
			_progressPage.SubTitle     = CommanderEnv.Strings.GetString("Form.RMCImport._progressPage");
			_progressPage.CaptionTitle = CommanderEnv.Strings.GetString("Form.RMCImport._progressPage");
			_finishPage.SubTitle     = CommanderEnv.Strings.GetString("Form.RMCImport._finishPage");
			_finishPage.CaptionTitle = CommanderEnv.Strings.GetString("Form.RMCImport._finishPage");
			
			this._lblWelcome.Text           = CommanderEnv.Strings.GetString("Form.RMCImport._lblWelcome");
			this._lblCsvFile.Text           = CommanderEnv.Strings.GetString("Form.RMCImport._lblCsvFile");
			this._lblConfirmDescription.Text= CommanderEnv.Strings.GetString("Form.RMCImport._lblConfirmDescription");
			this._lblRunning.Text           = CommanderEnv.Strings.GetString("Form.RMCImport._lblRunning");
			this._lblFinished.Text          = CommanderEnv.Strings.GetString("Form.RMCImport._lblFinished");
			this._btnCsvFileBrowse.Text     = CommanderEnv.Strings.GetString("Common.Browse");
			this._btnCheckAll.Text          = CommanderEnv.Strings.GetString("Form.RMCImport._btnCheckAll");
			this._btnClearAll.Text          = CommanderEnv.Strings.GetString("Form.RMCImport._btnClearAll");
			this._chkEnableUpdate.Text      = CommanderEnv.Strings.GetString("Form.RMCImport._chkEnableUpdate");
			this._chRMCName.Text            = CommanderEnv.Strings.GetString("Form.RMCImport._chRMCName");
			this._chIPAddress.Text          = CommanderEnv.Strings.GetString("Form.RMCImport._chIPAddress");
			this._chAccount.Text            = CommanderEnv.Strings.GetString("Form.RMCImport._chAccount");
			this._chPassword.Text           = CommanderEnv.Strings.GetString("Form.RMCImport._chPassword");
			this._chEnablePassword.Text     = CommanderEnv.Strings.GetString("Form.RMCImport._chEnablePassword");
		}

    /// <summary>
    /// 使用されているリソースに後処理を実行します。
    /// </summary>
    protected override void Dispose( bool disposing ) {
      if( disposing ) {
        if ( components != null )
          components.Dispose();
      }

      base.Dispose( disposing );
    }

		#region Windows フォーム デザイナ生成コード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent() {
      System.Windows.Forms.ListViewItem listViewItem2 = new System.Windows.Forms.ListViewItem("aaa");
      this._welcomePage = new Crownwood.DotNetMagic.Controls.WizardPage();
      this._lblWelcome = new System.Windows.Forms.Label();
      this._fileSelectionPage = new Crownwood.DotNetMagic.Controls.WizardPage();
      this._btnCsvFileBrowse = new System.Windows.Forms.Button();
      this._lblCsvFile = new System.Windows.Forms.Label();
      this._txtCsvFile = new System.Windows.Forms.TextBox();
      this._confirmPage = new Crownwood.DotNetMagic.Controls.WizardPage();
      this._btnClearAll = new System.Windows.Forms.Button();
      this._btnCheckAll = new System.Windows.Forms.Button();
      this._chkEnableUpdate = new System.Windows.Forms.CheckBox();
      this._lblConfirmDescription = new System.Windows.Forms.Label();
      this._lvData = new System.Windows.Forms.ListView();
      this._chRMCName = new System.Windows.Forms.ColumnHeader();
      this._chIPAddress = new System.Windows.Forms.ColumnHeader();
      this._chAccount = new System.Windows.Forms.ColumnHeader();
      this._chPassword = new System.Windows.Forms.ColumnHeader();
      this._chEnablePassword = new System.Windows.Forms.ColumnHeader();
      this._finishPage = new Crownwood.DotNetMagic.Controls.WizardPage();
      this._lblFinished = new System.Windows.Forms.Label();
      this._progressPage = new Crownwood.DotNetMagic.Controls.WizardPage();
      this._lblRunning = new System.Windows.Forms.Label();
      this._progressBar = new System.Windows.Forms.ProgressBar();
      this._welcomePage.SuspendLayout();
      this._fileSelectionPage.SuspendLayout();
      this._confirmPage.SuspendLayout();
      this._finishPage.SuspendLayout();
      this._progressPage.SuspendLayout();
      this.SuspendLayout();
      // 
      // wizardControl.HeaderPanel
      // 
      this.wizardControl.HeaderPanel.BackColor = System.Drawing.SystemColors.Window;
      this.wizardControl.HeaderPanel.Dock = System.Windows.Forms.DockStyle.Top;
      this.wizardControl.HeaderPanel.Location = new System.Drawing.Point(0, 0);
      this.wizardControl.HeaderPanel.Name = "_panelTop";
      this.wizardControl.HeaderPanel.Size = new System.Drawing.Size(616, 48);
      this.wizardControl.HeaderPanel.TabIndex = 1;
      // 
      // wizardControl
      // 
      this.wizardControl.Name = "wizardControl";
      this.wizardControl.Picture = null;
      this.wizardControl.SelectedIndex = 4;
      this.wizardControl.ShowCloseButton = Crownwood.DotNetMagic.Controls.Status.No;
      this.wizardControl.ShowFinishButton = Crownwood.DotNetMagic.Controls.Status.No;
      this.wizardControl.Size = new System.Drawing.Size(616, 422);
      this.wizardControl.SubTitleFont = new System.Drawing.Font("MS UI Gothic", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      this.wizardControl.Title = "RMC Information Import Wizard";
      this.wizardControl.TitleFont = new System.Drawing.Font("MS UI Gothic", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
      // 
      // wizardControl.TrailerPanel
      // 
      this.wizardControl.TrailerPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.wizardControl.TrailerPanel.Location = new System.Drawing.Point(0, 374);
      this.wizardControl.TrailerPanel.Name = "_panelBottom";
      this.wizardControl.TrailerPanel.Size = new System.Drawing.Size(616, 48);
      this.wizardControl.TrailerPanel.TabIndex = 2;
			this.wizardControl.WizardPages.AddRange(new Crownwood.DotNetMagic.Controls.WizardPage[] {
                                                                      this._welcomePage,
                                                                      this._fileSelectionPage,
                                                                      this._confirmPage,
                                                                      this._progressPage,
                                                                      this._finishPage});
      // 
      // _welcomePage
      // 
      this._welcomePage.CaptionTitle = "Welcome";
      this._welcomePage.Controls.Add(this._lblWelcome);
      this._welcomePage.FullPage = false;
      this._welcomePage.InactiveBackColor = System.Drawing.Color.Empty;
      this._welcomePage.InactiveTextBackColor = System.Drawing.Color.Empty;
      this._welcomePage.InactiveTextColor = System.Drawing.Color.Empty;
      this._welcomePage.Location = new System.Drawing.Point(0, 0);
      this._welcomePage.Name = "_welcomePage";
      this._welcomePage.SelectBackColor = System.Drawing.Color.Empty;
      this._welcomePage.Selected = false;
      this._welcomePage.SelectTextBackColor = System.Drawing.Color.Empty;
      this._welcomePage.SelectTextColor = System.Drawing.Color.Empty;
      this._welcomePage.Size = new System.Drawing.Size(616, 326);
      this._welcomePage.SubTitle = "Welcome";
      this._welcomePage.TabIndex = 3;
      this._welcomePage.ToolTip = "Page";
      this._welcomePage.Visible = true;
      // 
      // _lblWelcome
      // 
      this._lblWelcome.Location = new System.Drawing.Point(24, 24);
      this._lblWelcome.Name = "_lblWelcome";
      this._lblWelcome.Size = new System.Drawing.Size(544, 24);
      this._lblWelcome.TabIndex = 0;
      this._lblWelcome.Text = "_lblWelcome";
      // 
      // _fileSelectionPage
      // 
      this._fileSelectionPage.CaptionTitle = "File Selection";
      this._fileSelectionPage.Controls.Add(this._btnCsvFileBrowse);
      this._fileSelectionPage.Controls.Add(this._lblCsvFile);
      this._fileSelectionPage.Controls.Add(this._txtCsvFile);
      this._fileSelectionPage.FullPage = false;
      this._fileSelectionPage.InactiveBackColor = System.Drawing.Color.Empty;
      this._fileSelectionPage.InactiveTextBackColor = System.Drawing.Color.Empty;
      this._fileSelectionPage.InactiveTextColor = System.Drawing.Color.Empty;
      this._fileSelectionPage.Location = new System.Drawing.Point(0, 0);
      this._fileSelectionPage.Name = "_fileSelectionPage";
      this._fileSelectionPage.SelectBackColor = System.Drawing.Color.Empty;
      this._fileSelectionPage.Selected = false;
      this._fileSelectionPage.SelectTextBackColor = System.Drawing.Color.Empty;
      this._fileSelectionPage.SelectTextColor = System.Drawing.Color.Empty;
      this._fileSelectionPage.Size = new System.Drawing.Size(616, 326);
      this._fileSelectionPage.SubTitle = "File Selection";
      this._fileSelectionPage.TabIndex = 4;
      this._fileSelectionPage.ToolTip = "Page";
      this._fileSelectionPage.Visible = true;
      // 
      // _btnCsvFileBrowse
      // 
      this._btnCsvFileBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this._btnCsvFileBrowse.Location = new System.Drawing.Point(512, 26);
      this._btnCsvFileBrowse.Name = "_btnCsvFileBrowse";
      this._btnCsvFileBrowse.TabIndex = 2;
      this._btnCsvFileBrowse.Text = "Browse...";
      // 
      // _lblCsvFile
      // 
      this._lblCsvFile.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this._lblCsvFile.Location = new System.Drawing.Point(24, 32);
      this._lblCsvFile.Name = "_lblCsvFile";
      this._lblCsvFile.Size = new System.Drawing.Size(120, 16);
      this._lblCsvFile.TabIndex = 0;
      this._lblCsvFile.Text = "&CSV Data File:";
      // 
      // _txtCsvFile
      // 
      this._txtCsvFile.Location = new System.Drawing.Point(152, 28);
      this._txtCsvFile.Name = "_txtCsvFile";
      this._txtCsvFile.Size = new System.Drawing.Size(352, 19);
      this._txtCsvFile.TabIndex = 1;
      this._txtCsvFile.Text = "textBox1";
      // 
      // _confirmPage
      // 
      this._confirmPage.CaptionTitle = "Confirmation";
      this._confirmPage.Controls.Add(this._btnClearAll);
      this._confirmPage.Controls.Add(this._btnCheckAll);
      this._confirmPage.Controls.Add(this._chkEnableUpdate);
      this._confirmPage.Controls.Add(this._lblConfirmDescription);
      this._confirmPage.Controls.Add(this._lvData);
      this._confirmPage.FullPage = false;
      this._confirmPage.InactiveBackColor = System.Drawing.Color.Empty;
      this._confirmPage.InactiveTextBackColor = System.Drawing.Color.Empty;
      this._confirmPage.InactiveTextColor = System.Drawing.Color.Empty;
      this._confirmPage.Location = new System.Drawing.Point(0, 0);
      this._confirmPage.Name = "_confirmPage";
      this._confirmPage.SelectBackColor = System.Drawing.Color.Empty;
      this._confirmPage.Selected = false;
      this._confirmPage.SelectTextBackColor = System.Drawing.Color.Empty;
      this._confirmPage.SelectTextColor = System.Drawing.Color.Empty;
      this._confirmPage.Size = new System.Drawing.Size(616, 326);
      this._confirmPage.SubTitle = "Confirmation";
      this._confirmPage.TabIndex = 5;
      this._confirmPage.ToolTip = "Page";
      this._confirmPage.Visible = true;
      // 
      // _btnClearAll
      // 
      this._btnClearAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this._btnClearAll.Location = new System.Drawing.Point(160, 224);
      this._btnClearAll.Name = "_btnClearAll";
      this._btnClearAll.Size = new System.Drawing.Size(112, 23);
      this._btnClearAll.TabIndex = 3;
      this._btnClearAll.Text = "&Clear All";
      // 
      // _btnCheckAll
      // 
      this._btnCheckAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this._btnCheckAll.Location = new System.Drawing.Point(40, 224);
      this._btnCheckAll.Name = "_btnCheckAll";
      this._btnCheckAll.Size = new System.Drawing.Size(112, 23);
      this._btnCheckAll.TabIndex = 2;
      this._btnCheckAll.Text = "Check &All";
      // 
      // _chkEnableUpdate
      // 
      this._chkEnableUpdate.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this._chkEnableUpdate.Location = new System.Drawing.Point(40, 256);
      this._chkEnableUpdate.Name = "_chkEnableUpdate";
      this._chkEnableUpdate.Size = new System.Drawing.Size(528, 24);
      this._chkEnableUpdate.TabIndex = 4;
      this._chkEnableUpdate.Text = "_chkEnableUpdate";
      // 
      // _lblConfirmDescription
      // 
      this._lblConfirmDescription.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this._lblConfirmDescription.Location = new System.Drawing.Point(32, 16);
      this._lblConfirmDescription.Name = "_lblConfirmDescription";
      this._lblConfirmDescription.Size = new System.Drawing.Size(536, 23);
      this._lblConfirmDescription.TabIndex = 0;
      this._lblConfirmDescription.Text = "_lblConfirmDescription";
      // 
      // _lvData
      // 
      this._lvData.CheckBoxes = true;
			this._lvData.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
                                                                                this._chRMCName,
                                                                                this._chIPAddress,
                                                                                this._chAccount,
                                                                                this._chPassword,
                                                                                this._chEnablePassword});
      listViewItem2.StateImageIndex = 0;
			this._lvData.Items.AddRange(new System.Windows.Forms.ListViewItem[] {
                                                                              listViewItem2});
      this._lvData.Location = new System.Drawing.Point(32, 48);
      this._lvData.Name = "_lvData";
      this._lvData.Size = new System.Drawing.Size(552, 168);
      this._lvData.TabIndex = 1;
      this._lvData.View = System.Windows.Forms.View.Details;
      // 
      // _chRMCName
      // 
      this._chRMCName.Text = "Name";
      this._chRMCName.Width = 130;
      // 
      // _chIPAddress
      // 
      this._chIPAddress.Text = "IP Address";
      this._chIPAddress.Width = 99;
      // 
      // _chAccount
      // 
      this._chAccount.Text = "Account";
      this._chAccount.Width = 86;
      // 
      // _chPassword
      // 
      this._chPassword.Text = "Password";
      this._chPassword.Width = 85;
      // 
      // _chEnablePassword
      // 
      this._chEnablePassword.Text = "Enable Password";
      this._chEnablePassword.Width = 106;
      // 
      // _finishPage
      // 
      this._finishPage.CaptionTitle = "Finished";
      this._finishPage.Controls.Add(this._lblFinished);
      this._finishPage.FullPage = false;
      this._finishPage.InactiveBackColor = System.Drawing.Color.Empty;
      this._finishPage.InactiveTextBackColor = System.Drawing.Color.Empty;
      this._finishPage.InactiveTextColor = System.Drawing.Color.Empty;
      this._finishPage.Location = new System.Drawing.Point(0, 0);
      this._finishPage.Name = "_finishPage";
      this._finishPage.SelectBackColor = System.Drawing.Color.Empty;
      this._finishPage.SelectTextBackColor = System.Drawing.Color.Empty;
      this._finishPage.SelectTextColor = System.Drawing.Color.Empty;
      this._finishPage.Size = new System.Drawing.Size(616, 326);
      this._finishPage.SubTitle = "Finished";
      this._finishPage.TabIndex = 6;
      this._finishPage.ToolTip = "Page";
      this._finishPage.Visible = true;
      // 
      // _lblFinished
      // 
      this._lblFinished.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this._lblFinished.Location = new System.Drawing.Point(24, 24);
      this._lblFinished.Name = "_lblFinished";
      this._lblFinished.Size = new System.Drawing.Size(560, 23);
      this._lblFinished.TabIndex = 0;
      this._lblFinished.Text = "_lblFinished";
      // 
      // _progressPage
      // 
      this._progressPage.CaptionTitle = "Registering...";
      this._progressPage.Controls.Add(this._lblRunning);
      this._progressPage.Controls.Add(this._progressBar);
      this._progressPage.FullPage = false;
      this._progressPage.InactiveBackColor = System.Drawing.Color.Empty;
      this._progressPage.InactiveTextBackColor = System.Drawing.Color.Empty;
      this._progressPage.InactiveTextColor = System.Drawing.Color.Empty;
      this._progressPage.Location = new System.Drawing.Point(0, 0);
      this._progressPage.Name = "_progressPage";
      this._progressPage.SelectBackColor = System.Drawing.Color.Empty;
      this._progressPage.Selected = false;
      this._progressPage.SelectTextBackColor = System.Drawing.Color.Empty;
      this._progressPage.SelectTextColor = System.Drawing.Color.Empty;
      this._progressPage.Size = new System.Drawing.Size(616, 326);
      this._progressPage.SubTitle = "Registering...";
      this._progressPage.TabIndex = 7;
      this._progressPage.ToolTip = "Page";
      this._progressPage.Visible = true;
      // 
      // _lblRunning
      // 
      this._lblRunning.FlatStyle = System.Windows.Forms.FlatStyle.System;
      this._lblRunning.Location = new System.Drawing.Point(32, 24);
      this._lblRunning.Name = "_lblRunning";
      this._lblRunning.Size = new System.Drawing.Size(552, 23);
      this._lblRunning.TabIndex = 0;
      this._lblRunning.Text = "_lblRunning";
      // 
      // _progressBar
      // 
      this._progressBar.Location = new System.Drawing.Point(32, 56);
      this._progressBar.Name = "_progressBar";
      this._progressBar.Size = new System.Drawing.Size(552, 23);
      this._progressBar.TabIndex = 1;
      // 
      // RMCImportWizard
      // 
      this.AutoScale = false;
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
      this.ClientSize = new System.Drawing.Size(616, 422);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "RMCImportWizard";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "RMC Information Import Wizard";
      this._welcomePage.ResumeLayout(false);
      this._fileSelectionPage.ResumeLayout(false);
      this._confirmPage.ResumeLayout(false);
      this._finishPage.ResumeLayout(false);
      this._progressPage.ResumeLayout(false);
      this.ResumeLayout(false);

    }
		#endregion

    /// <summary>
    /// Dispatch compares references against the five page fields. A page added to WizardPages
    /// without its own branch here gets no enter logic.
    /// </summary>
    private void wizardControl_WizardPageEnter(WizardPage wp, WizardControl wc) {
      if( wp == this._welcomePage )
        this.ProcessWelcomePageEnter(wp, wc);
      else if( wp == this._fileSelectionPage )
        this.ProcessFileSelectionPageEnter(wp, wc);
      else if( wp == this._confirmPage )
        this.ProcessConfirmPageEnter(wp, wc);
      else if( wp == this._progressPage )
        this.ProcessProgressPageEnter(wp, wc);
      else if( wp == this._finishPage )
        this.ProcessFinishPageEnter(wp, wc);
    }

    private void wizardControl_NextClick(object sender, CancelEventArgs e) {
      // The handler is not given the page, so the current one is found through SelectedIndex.
      WizardPage wp = this.wizardControl.WizardPages[this.wizardControl.SelectedIndex];
      if( wp == this._welcomePage )
        this.ProcessWelcomePageNextClick(wp, e);
      else if( wp == this._fileSelectionPage )
        this.ProcessFileSelectionPageNextClick(wp, e);
      else if( wp == this._confirmPage )
        this.ProcessConfirmPageNextClick(wp, e);
      else if( wp == this._progressPage )
        this.ProcessProgressPageNextClick(wp, e);
      else if( wp == this._finishPage )
        this.ProcessFinishPageNextClick(wp, e);
    }

    private void wizardControl_WizardPageLeave(WizardPage wp, WizardControl wc) {
    }

    private void ProcessWelcomePageEnter(WizardPage wp, WizardControl wc) {
    }

    private void ProcessWelcomePageNextClick(WizardPage wp, CancelEventArgs e) {
    }

    private void ProcessFileSelectionPageEnter(WizardPage wp, WizardControl wc) {
      // Next is always enabled here. The path is only checked when Next is clicked.
      wc.EnableNextButton = Status.Yes;
    }

    private void ProcessFileSelectionPageNextClick(WizardPage wp, CancelEventArgs e) {
      // ファイルの存在チェック
      string filePath = this._txtCsvFile.Text;
      // File.Exists also returns false for an empty path, so a blank text box is rejected here.
      if(! File.Exists(filePath)) {
        CommanderUtil.Warning(this, "Form.RMCImport.FileNotExist");
        e.Cancel = true;
        return;
      }

      // The list is recreated on every Next, so re-reading a file replaces the earlier rows
      // instead of appending.
      this._importDataList = new ArrayList();
      this._badRows = 0;

      // CSV ファイルの読み込み処理
      TextReader reader = null;
      // If the StreamReader constructor throws, reader stays null and the finally skips Close.
      // Exceptions from opening or parsing are not caught here, so they leave this handler.
      try {
        // The file is decoded as Shift-JIS, so files in another encoding may show garbled names.
        reader = new StreamReader(filePath, Encoding.GetEncoding("Shift-JIS"));
        CSVParser pr = new CSVParser(reader);
        // The three handlers write into _importDataList and _badRows, so both fields must be reset
        // before Parse runs.
        pr.FetchSchemaRow += new FetchSchemaRowEventHandler(this.parser_FetchSchemaRow);
        pr.FetchRow       += new FetchRowEventHandler(this.parser_FetchRow);
        pr.FetchRowError  += new FetchRowErrorEventHandler(this.parser_FetchRowError);
        pr.Parse();
      }finally {
        if( reader != null )
          reader.Close();
      }

      // Bad rows only produce a warning. For example, 10 data rows with 2 rejected warn about 2
      // and continue to the confirm page with 8.
      if(this._badRows > 0)
        CommanderUtil.Warning(this, "Form.RMCImport.BadRows", this._badRows);
      // Cancel keeps the wizard on the file page. This also covers a file that holds only a header
      // row.
      if(this._importDataList.Count == 0) {
        CommanderUtil.Warning(this, "Form.RMCImport.NoValidData");
        e.Cancel = true;
        return;
      }
    }

    private void ProcessConfirmPageEnter(WizardPage wp, WizardControl wc) {
      // The list is rebuilt on every entry, which also drops the designer's sample row. Going Back
      // and Next again resets every row to checked.
      this._lvData.Items.Clear();;
      foreach(ImportData data in this._importDataList) {
        ListViewItem item = new ListViewItem();
        item.Text = data.Name;
        item.SubItems.Add(data.Address.ToString());
        item.SubItems.Add(data.Account);
        item.SubItems.Add(data.Password);
        item.SubItems.Add(data.EnablePassword);
        item.Checked = true;
        // The progress loop reads the row data back from Tag, so Tag must hold an ImportData.
        item.Tag = data;

        this._lvData.Items.Add(item);
      }
    }

    private void ProcessConfirmPageNextClick(WizardPage wp, CancelEventArgs e) {
    }

    /// <summary>
    /// Each checked row goes through the same steps. It saves a placeholder RMC and its connection
    /// parameters, commits, pings, and, if the device answers, runs show version and merges by MAC.
    /// </summary>
    private void ProcessProgressPageEnter(WizardPage wp, WizardControl wc) {
      // All buttons are locked because the loop below runs synchronously on the UI thread.
      // DoEvents lets the disabled buttons and this page paint first.
      wc.EnableCancelButton = Status.No;
      wc.EnableBackButton = Status.No;
      wc.EnableNextButton = Status.No;

      Application.DoEvents();

      this._progressBar.Minimum = 0;
      // The bar gains one step per checked item, so it reaches Maximum exactly when the loop ends.
      // For example, 3 checked rows gives Maximum 3.
      this._progressBar.Maximum = this._lvData.CheckedItems.Count;
      this._progressBar.Value = 0;

      // セッションビューをアクティブに
      CommanderUtil.ActivateSessionView();

      // リモートの RMC 情報を取得し、データベースに格納する
      AlexDBSession session = null;
      try {
        session = AlexDB.CreateSession();
        IAlexDAO dao = AlexDB.CreateAlexDAO(session);

        foreach(ListViewItem item in this._lvData.CheckedItems) {
          // Tag was set to the row's ImportData on the confirm page. An exception anywhere in this
          // loop ends the whole loop in the catch below, and rows committed in earlier iterations
          // stay saved.
          ImportData data = (ImportData)item.Tag;

          // This first transaction is committed before the device is contacted, so a device that
          // never answers still keeps a record (model NONE) and its login details.
          session.BeginTransaction();

          // DB への登録処理
          RMC rmc = new RMC();
          rmc.Name = data.Name;
          // Parsing the text form creates a new IPAddress with the same value instead of sharing
          // the ImportData's instance.
          rmc.IPAddress = IPAddress.Parse(data.Address.ToString());
          rmc.Model = RMCModel.Unknown;
          rmc.MAC = new MACAddress(0);  // as a reload gives it; the RMC list shows every MAC
          // This save creates the record for the new RMC. Later steps depend on it: a MAC match
          // removes it with RemoveRMC, and a new device saves it again.
          dao.SaveRMC(rmc);

          // 情報取得失敗時に備えて、あらかじめ最低限の情報だけを保持しておく
          RMCConnectionParam param = new RMCConnectionParam(rmc);
					param.Address       = IPAddress.Parse(data.Address.ToString());
					param.HostName      = "";
					// Every imported device gets port 22, SSH1 and password auth, since the CSV
					// has no columns for these.
					param.Port          = 22;
					param.Method        = AlexConnectionParam.ConnectionMethod.SSH1;
					param.AuthType      = AlexConnectionParam.SSHAuthType.Password;
					param.LoginAccount  = data.Account;
					param.Password      = data.Password;
					param.EnablePassword= data.EnablePassword;
          dao.SaveRMCConnectionParam(param);

          session.Commit();

          // 接続確認処理
          Tallelio.Alex.Net.PingResult pingResult = Tallelio.Alex.Net.Ping.Send(data.Address.ToString(), 1000);
          if(pingResult.Result) {
            // 取得処理開始
            ShowVersionTask task = new ShowVersionTask(rmc);
            // The task is shown modally over AlEnv.Frame, and its pickers write the model, MAC and
            // version into this same rmc object, which is why rmc is read again afterwards. With
            // any result other than OK, the row stays saved in the database, and nothing in this
            // loop adds it to the tree.
            if(task.ShowDialog(AlEnv.Frame) == DialogResult.OK) {

              // The lookup keys on the MAC read from the device. If that line could not be parsed,
              // the MAC handler leaves it null.
              RMC existRMC = AlEnv.RMCTree.FindRMC(rmc.MAC);
              // FindRMC receives the MAC just read from the device. A device that reports the MAC
              // of an RMC already in the tree is treated as that RMC, even when the CSV gives a
              // different name or address.
              if(existRMC != null) {
                // 既存の RMC と衝突したら情報を更新する
                string version = rmc.SoftwareVersion;
                
                // Second transaction: the placeholder saved above is removed whether or not
                // updating is enabled. With the box unchecked, the existing record is left as it
                // was, and the import makes no change for that device.
                session.BeginTransaction();

                // データベースから一時的に作成した RMC を削除
                dao.RemoveRMC(rmc);
                  
                // 更新が有効なら既存 RMC の情報を更新する
                if(this._chkEnableUpdate.Checked) {
                  // The existing RMC takes the CSV name, the CSV address and the newly read
                  // software version. Its model and MAC stay as they were.
                  existRMC.Name          = data.Name;
                  existRMC.IPAddress     = IPAddress.Parse(data.Address.ToString());
                  existRMC.SoftwareVersion = version;
                  dao.SaveRMC(existRMC);

                  // Only the address and the three credentials are overwritten. Port, method and
                  // auth type keep the existing record's values.
                  RMCConnectionParam cp = dao.LoadRMCConnectionParam(existRMC);
                  cp.Address       = IPAddress.Parse(data.Address.ToString());
                  cp.LoginAccount  = data.Account;
                  cp.Password      = data.Password;
                  cp.EnablePassword= data.EnablePassword;
                  dao.SaveRMCConnectionParam(cp);
                }
                // The removal of the placeholder and, when enabled, the update of the existing RMC
                // are committed together.
                session.Commit();
              }else {
                // This saves again so the model, MAC and versions read from the device replace the
                // NONE placeholder values.
                dao.SaveRMC(rmc);
                // Only a device that answered, returned OK and matched no existing MAC is added to
                // the tree here, after its second save.
                AlEnv.RMCTree.AddChild(rmc);
              }
            }
          }else {
            // Ping 失敗だと RMCAdd タスクが起こって大量のダイアログが表示される
            AlEnv.RMCTree.AddChild(rmc);
          }

          // The bar advances once for every processed row, whether the device answered, matched an
          // existing RMC or was added as new.
          this._progressBar.Value += 1;
        }
      }catch(Exception ex) {
        // Rows committed in earlier iterations remain in the database. The error text also
        // replaces the finish page's label, so the finish page shows the error.
        if(session != null)
          session.Rollback();
        this._lblFinished.Text = ex.Message;
        MessageBox.Show(this, ex.Message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
      }finally {
        if(session != null)
          session.Close();
      }
      
      // This runs after both success and failure, so rows added before an error still appear in
      // the tree.
      AlEnv.RMCTree.Refresh();
        
      // Next is disabled here, so the wizard moves itself to the finish page.
      wc.SelectedIndex += 1;
    }

    private void ProcessProgressPageNextClick(WizardPage wp, CancelEventArgs e) {
    }

    /// <summary>
    /// The import has already run before this page is entered, because the progress page does all
    /// its work on entry.
    /// </summary>
    private void ProcessFinishPageEnter(WizardPage wp, WizardControl wc) {
      // Only Close remains usable once the import has run.
      wc.ShowCloseButton = Status.Yes;
      wc.EnableCancelButton = Status.No;
      wc.EnableBackButton = Status.No;
    }

    private void ProcessFinishPageNextClick(WizardPage wp, CancelEventArgs e) {
    }

    /// <summary>
    /// This only fills the text box. The file is read on Next, where a path typed by hand passes
    /// through the same File.Exists check.
    /// </summary>
    private void _btnCsvFileBrowse_Click(object sender, System.EventArgs e) {
      OpenFileDialog dialog = new OpenFileDialog();
      dialog.CheckFileExists = true;
      dialog.Multiselect = false;
      dialog.Title  = CommanderEnv.Strings.GetString("Form.RMCImport.CsvFileBrowseDialog.Title");
      dialog.Filter = CommanderEnv.Strings.GetString("Form.RMCImport.CsvFileBrowseDialog.Filter");
      if(dialog.ShowDialog(this) == DialogResult.OK)
        this._txtCsvFile.Text = dialog.FileName;
    }

    /// <summary>
    /// Setting Checked raises ItemCheck for each item, and a Checked NewValue re-enables Next. With
    /// an empty list, no event fires and Next keeps its current state.
    /// </summary>
    private void _btnCheckAll_Click(object sender, System.EventArgs e) {
      foreach(ListViewItem item in this._lvData.Items)
        item.Checked = true;
    }

    private void _btnClearAll_Click(object sender, System.EventArgs e) {
      foreach(ListViewItem item in this._lvData.Items)
        item.Checked = false;
    }

    /// <summary>
    /// For example, with 2 checked rows, unchecking one sees Count 2 and keeps Next enabled.
    /// Unchecking the remaining one sees Count 1 and disables it.
    /// </summary>
    private void _lvData_ItemCheck(object sender, ItemCheckEventArgs e) {
      // ItemCheck fires before CheckedItems changes. A count of 1 with NewValue Unchecked means
      // the last checked item is being cleared, so Next is disabled and the import cannot start
      // with nothing selected. Clear All raises this once per item.
      if(this._lvData.CheckedItems.Count == 1 && e.NewValue == CheckState.Unchecked)
        this.wizardControl.EnableNextButton = Status.No;
      else
        this.wizardControl.EnableNextButton = Status.Yes;
    }

    /// <summary>
    /// Every required column must appear under exactly this lowercase name, because == compares
    /// case-sensitively. Extra columns and any column order are accepted. A missing column aborts
    /// the parse, and an empty list then makes Next show NoValidData.
    /// </summary>
    private void parser_FetchSchemaRow(Object sender, FetchSchemaRowEventArgs e) {
      // データの列を検査して、必要な列がそろっているかチェック
      string[] columns = { "name", "address", "account", "password", "enable-password"};
      // For example, a header cell "Name" does not equal "name", so Abort is called. The loop does
      // not stop after Abort, so Abort is called once for each missing column.
      for(int i = 0; i < columns.Length; i++) {
        bool exist = false;
        for(int j = 0; j < e.ColumnNames.Length; j++) {
          if(columns[i] == e.ColumnNames[j]) {
            exist = true;
            break;
          }
        }

        if(! exist) {
          CSVParser csv = (CSVParser)sender;
          csv.Abort();
        }
      }
    }

    /// <summary>
    /// A row whose fields are missing, not strings, or hold an unparsable address is skipped
    /// and counted, like a malformed row, in the warning after the parse. Duplicate rows are
    /// not filtered, and each becomes its own entry.
    /// </summary>
    private void parser_FetchRow(object sender, FetchRowEventArgs e) {
      try {
        // CSV データ取込
        ImportData data = new ImportData();
        // The entry is added only after all five assignments succeed. A failing row therefore
        // leaves no partial data in the list.
        data.Name = (string)e.Row["name"];
        data.Account = (string)e.Row["account"];
        data.Address = IPAddress.Parse((string)e.Row["address"]);
        data.Password = (string)e.Row["password"];
        data.EnablePassword = (string)e.Row["enable-password"];

        this._importDataList.Add(data);
      }catch(Exception) {
        // 形式が間違っている行は取り込まない
        this._badRows++;
      }
    }

    /// <summary>
    /// Rows the parser itself rejects never reach FetchRow. They only add to the same counter.
    /// </summary>
    private void parser_FetchRowError(object sender, FetchRowErrorEventArgs e) {
      this._badRows++;
    }

    /// <summary>
    /// One accepted CSV row. Address is always a parsed IPAddress, never null.
    /// </summary>
    private class ImportData {
      private string						_name;
			private System.Net.IPAddress		_address;
      private string						_account;
      private string						_password;
      private string						_enablePassword;

      public string     Name {
        get { return this._name; }
        set { this._name = value; }
      }
			public System.Net.IPAddress		Address {
        get { return this._address; }
        set { this._address = value; }
      }
      public string     Account {
        get { return this._account; }
        set { this._account = value; }
      }
      public string     Password {
        get { return this._password; }
        set { this._password = value; }
      }
      public string     EnablePassword {
        get { return this._enablePassword; }
        set { this._enablePassword = value; }
      }
    }

    /// <summary>
    /// Runs show version on one RMC and writes model, MAC and software version into its TargetRMC.
    /// </summary>
    private class ShowVersionTask : SyncScriptTaskWindow {
      private ArrayList _versionPickers = null;

      /// <summary>
      /// The script and the pickers are set in the constructor, before ShowDialog runs the task, so
      /// OnFinishedAll always finds _versionPickers built.
      /// </summary>
      public ShowVersionTask(RMC rmc) : base(rmc) {
        this.Message = CommanderEnv.Strings.GetString("Message.AddRMCDialog.ShowVersionExecuting");
        this.Script = this.GetScript();
        DataPickerInitialize();
      }
			/// <summary>
			/// The base handler runs first. RawInput must equal "show version" exactly, which
			/// matches the text that GetScript passes to CreateCommand.
			/// </summary>
			protected override void OnFinishedAll(System.Collections.IEnumerable results) {
        base.OnFinishedAll(results);
        foreach (ScriptCommandResult cr in results) {
          // Only the show version result is parsed. The output of the command sent before it is
          // ignored.
          if(cr.RawInput.Equals("show version")) {
            this.ShowVersionHandling(cr.Output);
          }
        }
      }

      private void ShowVersionHandling(CommandOutput cmdOutput) {
        // The cast expects a DefaultCommandOutput. Its Result array is walked one line at a time.
        DefaultCommandOutput output = (DefaultCommandOutput)cmdOutput;
        // Each output line is offered to every picker, so pickers can match lines in any order.
        for(int i = 0; i < output.Result.Length; i++) {
          foreach(DataPicker picker in this._versionPickers)
            picker.Execute(output.Result[i]);
        }
      }

      private void DataPickerInitialize() {
        this._versionPickers = new ArrayList();
        // The runs of spaces before each colon must match the device's output exactly, or the
        // picker will not fire.
        this._versionPickers.Add(new SingleLineDataPicker(@"[hH]ardware [mM]odel      : .*",
          @"Hardware model      :", new DataPicker.DataPickHandler(this.PHHardwareModel)));
        this._versionPickers.Add(new SingleLineDataPicker(@"MAC [aA]ddress         : .*",
          @"MAC address         :", new DataPicker.DataPickHandler(this.PHMacAddress)));
        this._versionPickers.Add(new SingleLineDataPicker(@"[sS]oftware [vV]ersion    : .*",
          @"Software version    :", new DataPicker.DataPickHandler(this.PHSoftwareVersion)));    
      }
      private void PHHardwareModel(string value) {
        // Model holds the parsed value, and HardwareVersion keeps the raw model text.
        this.TargetRMC.Model = AlexUtil.ParseRMCModel(value);
        this.TargetRMC.HardwareVersion = value;
      }
      private void PHMacAddress(string value) {
        // The MAC is taken as its first 17 characters. For example, 00:11:22:33:44:55 is 6 pairs
        // plus 5 separators, or 17 characters. Anything after that on the line is ignored.
        string mac = value.Substring(0, Math.Min(17, value.Length));
        // When the value is shorter than 17 characters, Math.Min keeps Substring in range, and the
        // shorter text is passed to MACAddress as it is.
        try {
          this.TargetRMC.MAC = new MACAddress(mac);
        }catch(Exception) {
          this.TargetRMC.MAC = null;
        }
      }
      /// <summary>
      /// The text after the label is stored unchanged. The progress loop later copies it onto an
      /// existing RMC when the MAC matches.
      /// </summary>
      private void PHSoftwareVersion(string value) {
        this.TargetRMC.SoftwareVersion = value;
      }

			/// <summary>
			/// Commands run in the order they are added. The first one comes from
			/// CreateSetNoTerminalCommand, and the RawInput check in OnFinishedAll skips its
			/// result.
			/// </summary>
			private Tallelio.Alex.Scripting.AlexScript GetScript() {
				Tallelio.Alex.Scripting.AlexScript sc = new AlexScript();

				sc.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
				sc.AddCommand(CommanderUtil.CreateCommand("show version"));

				return sc;
			}
    }
  }
}
