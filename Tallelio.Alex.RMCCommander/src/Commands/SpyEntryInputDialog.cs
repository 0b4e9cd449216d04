/*
 * Builds one forwarding entry in a modal dialog: the user picks a source port, optionally a
 * filter, and a mail destination. The constructor fills the source list with com and target items,
 * using port counts from the device model plus a single rmc item, and fills the destination list
 * with mail slots. Picking a source clears the later choices, rebuilds the filter list for com
 * sources from the filter table keyed by that port's target type, and enables the destination
 * list. OK parses the chosen item texts back into a new entry, refuses a source and destination
 * pair already in the existing configuration, and otherwise closes with DialogResult.OK so the
 * caller can read SpyEntry.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using Tallelio.Alex;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Resources;

namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// SpyEntryInput の概要の説明です。
	/// </summary>
	public class SpyEntryInputDialog : System.Windows.Forms.Form
	{
		//パラメータ
		Objects.RMC _rmc = null;

		private System.Windows.Forms.ComboBox _cbSourcePort;
		private System.Windows.Forms.ComboBox _cbFilter;
		private System.Windows.Forms.ComboBox _cbDestinationPort;
		private System.Windows.Forms.Button _btnOk;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Label _lblSrcPort;
		private System.Windows.Forms.Label _lblDescription;
		private System.Windows.Forms.Label _lblFilter;
		private System.Windows.Forms.Label _lblDestPort;
		private System.Windows.Forms.GroupBox _grpFilterScript;
		private System.Windows.Forms.TextBox _txtFilterScript;

		/// <summary>
		/// 必要なデザイナ変数です。
		/// </summary>
		private System.ComponentModel.Container components = null;
		
		SpyConfigData _data = null;
		TargetConfigData _targetConfigData = null;
		MailConfigData _mailConfigData = null;

		/// <summary>
		/// Created by the OK handler and read by the caller through the SpyEntry property after the
		/// dialog returns OK.
		/// </summary>
		SpyConfigData.SpyEntry _spyEntry = null;
		/// <summary>
		/// Looked up by target type string in the selection handler; values are read as
		/// TargetFilterData.
		/// </summary>
		System.Collections.Hashtable _filters = null;

		public SpyEntryInputDialog()
		{
			InitializeComponent();
			InitUI();
			// Filter and destination stay disabled until a source is chosen, which keeps the
			// source, filter, destination order shown in the description label.
			_cbFilter.Enabled = false;
			_cbDestinationPort.Enabled = false;
		}

		public SpyEntryInputDialog(Objects.RMC rmc, SpyConfigData data,TargetConfigData targetConfigData, 
				MailConfigData mailConfigData, System.Collections.Hashtable filters):
			this()
		{
			_rmc = rmc;
			_data = data;
			_targetConfigData = targetConfigData;
			_mailConfigData = mailConfigData;
			_filters = filters;

			int numberOfTargets = 0;
			int numberOfMails = 0;
			// Any other model leaves both counts at zero, so the source list holds only rmc and
			// the destination list stays empty.
			switch (_rmc.Model)
			{
				case RMCModel.MP200:
					numberOfTargets = 2;
					numberOfMails = 8;
					break;
				case RMCModel.MP1200:
					numberOfTargets = 12;
					numberOfMails = 16;
					break;
			}

			//com
			for (int i=1; i<=numberOfTargets; i++)
			{
				// The port token comes before the first space because both handlers split the item
				// text on a space and keep the first part. Port index 0 with description X gives
				// "com1 (X)", whose token is com1.
				if (_targetConfigData.Ports[i-1].Description != null)
				{
					_cbSourcePort.Items.Add(
						string.Format("com{0} ({1})", i, _targetConfigData.Ports[i-1].Description));
				}
				else
				{
					_cbSourcePort.Items.Add(
						string.Format("com{0}", i));
				}
			}

			//target
			for (int i=1; i<=numberOfTargets; i++)
			{
				// Target items read the same Ports entries as the com items, so targetN and comN
				// share description N.
				if (_targetConfigData.Ports[i-1].Description != null)
				{
					_cbSourcePort.Items.Add(
						string.Format("target{0} ({1})", i, _targetConfigData.Ports[i-1].Description));
				}
				else
				{
					_cbSourcePort.Items.Add(
						string.Format("target{0}", i));
				}
			}

			// The rmc item has no number; the OK handler stores -1 for it.
			_cbSourcePort.Items.Add(string.Format("rmc"));

			// Mail slots are numbered from 0, unlike com and target, so the OK handler uses the
			// parsed number directly as the index into the mail ports.
			for (int i=0; i<numberOfMails; i++)
			{
				if (_mailConfigData.Ports[i].ToAddress != null)
				{
					_cbDestinationPort.Items.Add(
						string.Format("ml{0} <{1}>", i, _mailConfigData.Ports[i].ToAddress));
				}
				else
				{
					_cbDestinationPort.Items.Add(
						string.Format("ml{0}", i));
				}
			}
		}

		private void InitUI()
		{
			InitFormLabels();
		}

		private void InitFormLabels()
		{
			this.Text = CommanderEnv.Strings.GetString("Form.SpyEntryInputDialog.Text");
			_lblDescription.Text = CommanderEnv.Strings.GetString("Form.SpyEntryInputDialog._lblDescription");
			_lblSrcPort.Text = CommanderEnv.Strings.GetString("Form.SpyEntryInputDialog._lblSrcPort");
			_lblFilter.Text = CommanderEnv.Strings.GetString("Form.SpyEntryInputDialog._lblFilter");
			_lblDestPort.Text = CommanderEnv.Strings.GetString("Form.SpyEntryInputDialog._lblDestPort");
			_grpFilterScript.Text =  CommanderEnv.Strings.GetString("Form.SpyEntryInputDialog._grpFilterScript.Initial");
			_btnOk.Text = CommanderEnv.Strings.GetString("Common.OK");
			_btnCancel.Text = CommanderEnv.Strings.GetString("Common.Cancel");
		}

		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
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

		public SpyConfigData.SpyEntry SpyEntry
		{
			get{return _spyEntry;}
		}
		#region Windows フォーム デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this._btnOk = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._cbSourcePort = new System.Windows.Forms.ComboBox();
			this._cbFilter = new System.Windows.Forms.ComboBox();
			this._cbDestinationPort = new System.Windows.Forms.ComboBox();
			this._lblSrcPort = new System.Windows.Forms.Label();
			this._lblDescription = new System.Windows.Forms.Label();
			this._lblFilter = new System.Windows.Forms.Label();
			this._lblDestPort = new System.Windows.Forms.Label();
			this._grpFilterScript = new System.Windows.Forms.GroupBox();
			this._txtFilterScript = new System.Windows.Forms.TextBox();
			this._grpFilterScript.SuspendLayout();
			this.SuspendLayout();
			// 
			// _btnOk
			// 
			this._btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnOk.Location = new System.Drawing.Point(400, 240);
			this._btnOk.Name = "_btnOk";
			this._btnOk.TabIndex = 6;
			this._btnOk.Text = "OK";
			this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnCancel.Location = new System.Drawing.Point(480, 240);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.TabIndex = 7;
			this._btnCancel.Text = "キャンセル";
			// 
			// _cbSourcePort
			// 
			this._cbSourcePort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbSourcePort.Location = new System.Drawing.Point(8, 56);
			this._cbSourcePort.Name = "_cbSourcePort";
			this._cbSourcePort.Size = new System.Drawing.Size(208, 20);
			this._cbSourcePort.TabIndex = 1;
			this._cbSourcePort.SelectedIndexChanged += new System.EventHandler(this._cbSourcePort_SelectedIndexChanged);
			// 
			// _cbFilter
			// 
			this._cbFilter.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbFilter.Location = new System.Drawing.Point(224, 56);
			this._cbFilter.Name = "_cbFilter";
			this._cbFilter.Size = new System.Drawing.Size(120, 20);
			this._cbFilter.TabIndex = 3;
			// 
			// _cbDestinationPort
			// 
			this._cbDestinationPort.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._cbDestinationPort.Location = new System.Drawing.Point(352, 56);
			this._cbDestinationPort.Name = "_cbDestinationPort";
			this._cbDestinationPort.Size = new System.Drawing.Size(208, 20);
			this._cbDestinationPort.TabIndex = 5;
			// 
			// _lblSrcPort
			// 
			this._lblSrcPort.Location = new System.Drawing.Point(8, 40);
			this._lblSrcPort.Name = "_lblSrcPort";
			this._lblSrcPort.Size = new System.Drawing.Size(160, 16);
			this._lblSrcPort.TabIndex = 0;
			this._lblSrcPort.Text = "転送元ポート(&S):";
			// 
			// _lblDescription
			// 
			this._lblDescription.Location = new System.Drawing.Point(8, 16);
			this._lblDescription.Name = "_lblDescription";
			this._lblDescription.Size = new System.Drawing.Size(544, 16);
			this._lblDescription.TabIndex = 9;
			this._lblDescription.Text = "「転送元ポート」「フィルタ」「転送先ポート」の順に設定してください。";
			// 
			// _lblFilter
			// 
			this._lblFilter.Location = new System.Drawing.Point(224, 40);
			this._lblFilter.Name = "_lblFilter";
			this._lblFilter.Size = new System.Drawing.Size(100, 16);
			this._lblFilter.TabIndex = 2;
			this._lblFilter.Text = "フィルタ(&F):";
			// 
			// _lblDestPort
			// 
			this._lblDestPort.Location = new System.Drawing.Point(352, 40);
			this._lblDestPort.Name = "_lblDestPort";
			this._lblDestPort.Size = new System.Drawing.Size(136, 16);
			this._lblDestPort.TabIndex = 4;
			this._lblDestPort.Text = "転送先ポート(&D):";
			// 
			// _grpFilterScript
			// 
			this._grpFilterScript.Controls.AddRange(new System.Windows.Forms.Control[] {
																							this._txtFilterScript});
			this._grpFilterScript.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpFilterScript.Location = new System.Drawing.Point(8, 96);
			this._grpFilterScript.Name = "_grpFilterScript";
			this._grpFilterScript.Size = new System.Drawing.Size(552, 136);
			this._grpFilterScript.TabIndex = 10;
			this._grpFilterScript.TabStop = false;
			this._grpFilterScript.Text = "インストール済みフィルタ";
			// 
			// _txtFilterScript
			// 
			this._txtFilterScript.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World, ((System.Byte)(0)));
			this._txtFilterScript.Location = new System.Drawing.Point(8, 16);
			this._txtFilterScript.Multiline = true;
			this._txtFilterScript.Name = "_txtFilterScript";
			this._txtFilterScript.ReadOnly = true;
			this._txtFilterScript.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this._txtFilterScript.Size = new System.Drawing.Size(536, 112);
			this._txtFilterScript.TabIndex = 0;
			this._txtFilterScript.Text = "";
			// 
			// SpyEntryInputDialog
			// 
			this.AcceptButton = this._btnOk;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(570, 272);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this._grpFilterScript,
																		  this._lblDestPort,
																		  this._lblFilter,
																		  this._lblDescription,
																		  this._lblSrcPort,
																		  this._cbDestinationPort,
																		  this._cbFilter,
																		  this._cbSourcePort,
																		  this._btnCancel,
																		  this._btnOk});
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SpyEntryInputDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "転送設定の新規追加";
			this._grpFilterScript.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Only the two port choices are required; an unselected filter is treated as no filter by
		/// the OK handler.
		/// </summary>
		private bool IsValidControlValue()
		{
			//1. source port
			if (_cbSourcePort.SelectedIndex == -1)
			{
				CommanderUtil.Warning(
					this,
					"Message.SpyEntryInputDialog.PleaseSelectSourcePort");
				_cbSourcePort.Focus();
				return false;
			}

			//3. destination port
			if (_cbDestinationPort.SelectedIndex == -1)
			{
				CommanderUtil.Warning(
					this,
					"Message.SpyEntryInputDialog.PleaseSelectDestinationPort");
				_cbDestinationPort.Focus();
				return false;
			}
			return true;
		}

		private void _btnOk_Click(object sender, System.EventArgs e)
		{
			if (!IsValidControlValue())
				return;

			_spyEntry = new SpyConfigData.SpyEntry();

			//1.source port

			string srcPort = (string)_cbSourcePort.SelectedItem;
			// For "com3 (X)" this gives the token com3.
			string sPort = srcPort.Split(new char[1]{' '})[0];

			if (sPort.StartsWith("com"))
			{
				_spyEntry.SourceType = SpyConfigData.SpyEntry.PortType.COM;
				// The number after the three-letter prefix is 1-based, so com12 yields 12 and
				// reads Ports[11].
				_spyEntry.SourcePortNumber = int.Parse(sPort.Substring(3));
				_spyEntry.SourceDescription =
					_targetConfigData.Ports[_spyEntry.SourcePortNumber - 1].Description;
				_spyEntry.SourceTargetType =
					_targetConfigData.Ports[_spyEntry.SourcePortNumber - 1].TargetType;
			}
			else if (sPort.StartsWith("rmc"))
			{
				_spyEntry.SourceType = SpyConfigData.SpyEntry.PortType.RMC;
				_spyEntry.SourcePortNumber = -1;
			}
			else if (sPort.StartsWith("target"))
			{
				_spyEntry.SourceType = SpyConfigData.SpyEntry.PortType.TARGET;
				// target3 gives Substring(6) = "3", which reads Ports[2]; unlike com, no target
				// type is copied.
				_spyEntry.SourcePortNumber = int.Parse(sPort.Substring(6));
				_spyEntry.SourceDescription =
					_targetConfigData.Ports[_spyEntry.SourcePortNumber - 1].Description;
			}

			//2.filter

			if (_cbFilter.SelectedIndex != -1)
			{
				string filter = (string)_cbFilter.SelectedItem;
				// Index 0 always holds the "(no filter)" item, which maps to a disabled filter
				// with number -1.
				if (!filter.StartsWith("(no filter)"))
				{
					_spyEntry.IsFilterEnabled = true;
					// The number is parsed from the fourth character onward of the filter name.
					_spyEntry.FilterNumber = int.Parse(filter.Substring(3));
				}
				else
				{
					_spyEntry.IsFilterEnabled = false;
					_spyEntry.FilterNumber = -1;
				}
			}
			else
			{
				_spyEntry.IsFilterEnabled = false;
				_spyEntry.FilterNumber = -1;
			}

			//3.destination port
			string destinationPort = (string)_cbDestinationPort.SelectedItem;
			// For "ml5 <addr>" the token is ml5, and Substring(2) yields slot 5.
			string dPort = destinationPort.Split(new char[1]{' '})[0];

				_spyEntry.DestinationType = SpyConfigData.SpyEntry.PortType.MAIL;
				_spyEntry.DestinationPortNumber = int.Parse(dPort.Substring(2));
				_spyEntry.DestinationMailAddress =
					_mailConfigData.Ports[_spyEntry.DestinationPortNumber].ToAddress;

			//_spyEntry
			SpyConfigData.SpyEntry newEntry = _spyEntry;

			//check newEntry
			foreach (SpyConfigData.SpyEntry entry in _data.SpyEntries)
			{
				// A duplicate is the same source and destination strings, whatever the filter; the
				// warning returns early and leaves the dialog open for another choice.
				if (newEntry.SourcePortString == entry.SourcePortString &&
					newEntry.DestinationPortString == entry.DestinationPortString)
				{
					CommanderUtil.Warning(
						this,
						"Message.SpyEntryInputDialog.AlreadyRegistered",
						newEntry.SourcePortString,
						newEntry.DestinationPortString);

					return;
				}
			}

			// Setting DialogResult before Close lets a ShowDialog caller see OK.
			this.DialogResult = DialogResult.OK;
			Close();
		}

		private void _cbSourcePort_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Clearing both choices makes the user pick a filter and destination again for each
			// new source.
			_cbFilter.SelectedIndex = -1;
			_cbDestinationPort.SelectedIndex = -1;

			// With DropDownList style, Text is the selected item's text.
			string srcPort = _cbSourcePort.Text;
			string sPort = srcPort.Split(new char[1]{' '})[0];

			if (sPort.StartsWith("com"))
			{
				int portNumber = int.Parse(sPort.Substring(3));
				string targetType = _targetConfigData.Ports[portNumber-1].TargetType;

				//フィルタリスト作成
				_cbFilter.Items.Clear();
				_cbFilter.Items.Add("(no filter)");
				_txtFilterScript.Text = null;

				// The as cast gives null when the target type has no entry, leaving only "(no
				// filter)" and an empty script box.
				TargetFilterData filterData = _filters[targetType] as TargetFilterData;
				if (filterData != null)
				{
					foreach (string name in filterData.Filters)
					{
						_cbFilter.Items.Add(name);
					}
					_txtFilterScript.Text = filterData.FilterScript;
				}

				// Makes "(no filter)" the default choice.
				_cbFilter.SelectedIndex = 0;
				_cbFilter.Enabled = true;
				_grpFilterScript.Enabled = true;
				_grpFilterScript.Text =
					CommanderEnv.Strings.GetString("Form.SpyEntryInputDialog._grpFilterScript", targetType);
			}
			else
			{
				// Target and rmc sources get no filter, so the OK handler records FilterNumber -1.
				_cbFilter.SelectedIndex = -1;
				_cbFilter.Enabled = false;

				_txtFilterScript.Text = null;
				_grpFilterScript.Enabled = false;
				_grpFilterScript.Text = 
					CommanderEnv.Strings.GetString("Form.SpyEntryInputDialog._grpFilterScript.Initial");
			}
			_cbDestinationPort.Enabled = true;
		}
	}
}
