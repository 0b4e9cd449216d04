/*
 * Lets the user pick the UI language. The constructor builds the designer layout, then localizes
 * captions from AlEnv.Strings, fills the combo box with two language names and preselects the
 * entry matching AlEnv.Language. Pressing OK writes the chosen name back to AlEnv.Language and
 * closes the dialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Tallelio;

namespace Tallelio.Alex.Commands
{
	public class AlexOptionDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.GroupBox _grpRMC;
		private System.Windows.Forms.Label _lblEnablePassword;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Button _btnOK;
		private System.Windows.Forms.ComboBox _cbLanguage;
		
		private System.ComponentModel.Container components = null;

		public AlexOptionDialog()
		{
			InitializeComponent();
			InitUI();
        }

		private void InitUI() {
			InitFormLabels();
			string[] items = {"Japanese", "English" };
			_cbLanguage.Items.AddRange(items);
			// FindString matches item text that starts with AlEnv.Language; if nothing matches it
			// returns -1, which leaves no item selected.
			_cbLanguage.SelectedIndex = _cbLanguage.FindString(AlEnv.Language);
		}

		private void InitFormLabels() {
			this.Text = AlEnv.Strings.GetString("Form.AlexOptionDialog.Text");
			_btnOK.Text = AlEnv.Strings.GetString("Common.OK");
			_btnCancel.Text = AlEnv.Strings.GetString("Common.Cancel");
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing ) {
				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this._grpRMC = new System.Windows.Forms.GroupBox();
            this._cbLanguage = new System.Windows.Forms.ComboBox();
            this._lblEnablePassword = new System.Windows.Forms.Label();
            this._btnCancel = new System.Windows.Forms.Button();
            this._btnOK = new System.Windows.Forms.Button();
            this._grpRMC.SuspendLayout();
            this.SuspendLayout();
            // 
            // _grpRMC
            // 
            this._grpRMC.Controls.Add(this._cbLanguage);
            this._grpRMC.Controls.Add(this._lblEnablePassword);
            this._grpRMC.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._grpRMC.Location = new System.Drawing.Point(8, 13);
            this._grpRMC.Name = "_grpRMC";
            this._grpRMC.Size = new System.Drawing.Size(328, 48);
            this._grpRMC.TabIndex = 0;
            this._grpRMC.TabStop = false;
            this._grpRMC.Text = "Language Setting";
            // 
            // _cbLanguage
            // 
            this._cbLanguage.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cbLanguage.Location = new System.Drawing.Point(120, 16);
            this._cbLanguage.Name = "_cbLanguage";
            this._cbLanguage.Size = new System.Drawing.Size(200, 20);
            this._cbLanguage.TabIndex = 1;
            // 
            // _lblEnablePassword
            // 
            this._lblEnablePassword.Location = new System.Drawing.Point(8, 21);
            this._lblEnablePassword.Name = "_lblEnablePassword";
            this._lblEnablePassword.Size = new System.Drawing.Size(96, 16);
            this._lblEnablePassword.TabIndex = 0;
            this._lblEnablePassword.Text = "Language(&L):";
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._btnCancel.Location = new System.Drawing.Point(256, 69);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.TabIndex = 2;
            this._btnCancel.Text = "キャンセル";
            // 
            // _btnOK
            // 
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this._btnOK.Location = new System.Drawing.Point(168, 69);
            this._btnOK.Name = "_btnOK";
            this._btnOK.TabIndex = 1;
            this._btnOK.Text = "OK";
            this._btnOK.Click += new System.EventHandler(this._btnOK_Click);
            // 
            // AlexOptionDialog
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScale = false;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(346, 104);
            this.Controls.Add(this._grpRMC);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AlexOptionDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Preference";
            this._grpRMC.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        private void _btnOK_Click(object sender, System.EventArgs e)
        {
            // The notice comes before the value is stored because the new language only applies
            // after a restart.
            AlexUtil.Information(this, AlEnv.Strings.GetString("Message.AlexOptionDialog.ChangesTakeEffectAfterRestart"));
            AlEnv.Language = _cbLanguage.SelectedItem.ToString();
            this.Close();
        }

	}
}
