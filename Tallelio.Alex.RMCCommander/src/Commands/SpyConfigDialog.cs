/*
 * Reads an RMC's serial-port target settings, then its mail server settings, then its forwarding
 * entries, each through a modal task window, and lists the entries in a sorted ListView. In the
 * list the user can add, delete or reset entries; OK writes the result back with a set task.
 * ShowDialog fills _targetConfigData, _mailConfigData, _filters, _data and _loadedData before the
 * form appears, and every button handler relies on them. ShowDialog reads _rmc.Model, so the
 * dialog must be built with the constructor that takes an RMC.
 */
using System;
using System.Text;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Tallelio.Alex.Resources;
using Tallelio.Alex.Objects;

namespace Tallelio.Alex.RMCCommander.Commands
{
	/// <summary>
	/// 受信データの転送設定 編集ダイアログ
	/// </summary>
	public class SpyConfigDialog : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListView _lvSpy;
		private System.Windows.Forms.ColumnHeader _chSrcPort;
		private System.Windows.Forms.ColumnHeader _chFilter;
		private System.Windows.Forms.ColumnHeader _chDestPort;
		private System.Windows.Forms.GroupBox _grpSpy;
		private System.Windows.Forms.Button _btnDelete;
		private System.Windows.Forms.Button _btnAdd;
		private System.Windows.Forms.Button _btnOk;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Button _btnReset;
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// The RMC being edited. Only the internal constructor assigns it.
		/// </summary>
		private RMC			_rmc = null;
		/// <summary>
		/// Working copy that Add, Delete and Reset change and that OK sends to the RMC.
		/// </summary>
		private SpyConfigData	_data = null;
		/// <summary>
		/// Clone of the entries as read from the RMC. Reset restores from it, and SpyConfigSetTask
		/// receives it beside _data.
		/// </summary>
		private SpyConfigData	_loadedData = null;
		/// <summary>
		/// Filled in ShowDialog before the forwarding entries are fetched, because SpyConfigGetTask
		/// takes both this and _mailConfigData. Both are also passed to SpyEntryInputDialog.
		/// </summary>
		private TargetConfigData _targetConfigData = null;
		private MailConfigData _mailConfigData = null;

		// RMC内に登録されているフィルタ情報
		private Hashtable _filters = null;

		#region SpyListViewItem クラス
		/// <summary>
		/// A list row bound to one entry. The default constructor adds three empty sub-items after
		/// the item's own text at index 0, so indices 0 to 2, which SetValue writes, always exist.
		/// </summary>
		private class SpyListViewItem : ListViewItem
		{
			private SpyConfigData.SpyEntry _entry = null;

			public SpyListViewItem()
			{
				SubItems.AddRange(new string[] { "", "", "" });
			}

			public SpyListViewItem(SpyConfigData.SpyEntry entry) : this()
			{
				this.SpyEntry = entry;
			}

			/// <summary>
			/// Renders the three columns from the entry. A non-empty source description gives "port
			/// (description)". A filter shows as "filter (target type)", or "-" when it is off. A
			/// mail destination with an address gives "port &lt;address&gt;", a syslog destination
			/// shows only the port, and any other type shows "(unknown)". A null entry blanks all
			/// three.
			/// </summary>
			private void SetValue()
			{
				if(_entry == null)
				{
					SubItems[0].Text = "";
					SubItems[1].Text = "";
					SubItems[2].Text = "";
					return;
				}

				if(_entry.SourceDescription != null && _entry.SourceDescription.Length!=0)
				{
					SubItems[0].Text = string.Format("{0} ({1})",
						_entry.SourcePortString, _entry.SourceDescription);
				}
				else
				{
					SubItems[0].Text = _entry.SourcePortString;
				}

				if(_entry.IsFilterEnabled)
				{
					SubItems[1].Text = string.Format("{0} ({1})",
						_entry.FilterString, _entry.SourceTargetType);
				}
				else
				{
					SubItems[1].Text = "-";
				}

				if(_entry.DestinationType == SpyConfigData.SpyEntry.PortType.MAIL)
				{
					if(_entry.DestinationMailAddress != null &&
						_entry.DestinationMailAddress.Length!=0)
					{
						SubItems[2].Text = string.Format("{0} <{1}>",
							_entry.DestinationPortString, 
							_entry.DestinationMailAddress);
					}
					else
					{
						SubItems[2].Text = _entry.DestinationPortString;
					}
				}
				else if(_entry.DestinationType == SpyConfigData.SpyEntry.PortType.SYSLOG)
				{
					SubItems[2].Text = _entry.DestinationPortString;
				}
				else
				{
					SubItems[2].Text = "(unknown)";
				}
			}

			public SpyConfigData.SpyEntry SpyEntry
			{
				get { return _entry; }
				// Assigning an entry immediately re-renders the row, so the text always matches
				// the entry it holds.
				set { _entry = value; SetValue(); }
			}
		}
		#endregion
		#region SpyListViewItemComparer クラス
		/// <summary>
		/// Orders rows by source type, source port number, destination port number, then filter off
		/// before filter on, then filter number. Two entries that differ only in filter state sort
		/// with the unfiltered one first. Every item must be a SpyListViewItem with a non-null
		/// entry.
		/// </summary>
		private class SpyListViewItemComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				SpyConfigData.SpyEntry a =
					((SpyListViewItem)x).SpyEntry;
				SpyConfigData.SpyEntry b =
					((SpyListViewItem)y).SpyEntry;

				if(a.SourceType > b.SourceType)
					return 1;
				if(a.SourceType < b.SourceType)
					return -1;

				if(a.SourcePortNumber > b.SourcePortNumber)
					return 1;
				if(a.SourcePortNumber < b.SourcePortNumber)
					return -1;

				if(a.DestinationPortNumber > b.DestinationPortNumber)
					return 1;
				if(a.DestinationPortNumber < b.DestinationPortNumber)
					return -1;

				// 1つOFF 1つONの場合は 1つON  が大きな値として判定
				if(a.IsFilterEnabled && (!b.IsFilterEnabled))
					return 1;
				if((!a.IsFilterEnabled) && b.IsFilterEnabled)
					return -1;

				if(a.FilterNumber > b.FilterNumber)
					return 1;
				if(a.FilterNumber < b.FilterNumber)
					return -1;

				return 0;
			}
		}
		#endregion

		internal SpyConfigDialog(RMC rmc) : this()
		{
			_rmc = rmc;
		}

		public SpyConfigDialog()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent();
			InitUI();

			// The sorter is set after InitializeComponent because it needs the list view to exist.
			_lvSpy.ListViewItemSorter = new SpyListViewItemComparer();
		}

		private void InitUI()
		{
			InitFormLabels();
		}

		/// <summary>
		/// Replaces the designer's fixed texts with strings from CommanderEnv.Strings. The form
		/// title is set separately in ShowDialog, because it includes the RMC name.
		/// </summary>
		private void InitFormLabels()
		{
			StringResources cs = CommanderEnv.Strings;

			_btnDelete.Text = cs.GetString("Form.SpyConfigDialog._btnDelete");
			_btnAdd.Text = cs.GetString("Form.SpyConfigDialog._btnAdd");
			_btnReset.Text = cs.GetString("Form.SpyConfigDialog._btnReset");

			_chSrcPort.Text = cs.GetString("Form.SpyConfigDialog._chSrcPort");
			_chFilter.Text = cs.GetString("Form.SpyConfigDialog._chFilter");
			_chDestPort.Text = cs.GetString("Form.SpyConfigDialog._chDestPort");

			_grpSpy.Text = cs.GetString("Form.SpyConfigDialog._grpSpy");
			_btnOk.Text = cs.GetString("Common.OK");
			_btnCancel.Text = cs.GetString("Common.Cancel");
		}

		/// <summary>
		/// ダイアログを表示し、RMCから取得した受信データの転送設定を編集する
		/// </summary>
		/// <param name="parent"></param>
		/// <returns></returns>
		public new DialogResult ShowDialog(IWin32Window parent)
		{
			// 対象RMCに対応した識別データを作る
			int targetChannelNumber;
			int mailChannelNumber;
			// The model selects the values passed to the TargetConfigData and MailConfigData
			// constructors. Unknown stops with a warning before anything is fetched, and any
			// unlisted model gets 0 for both.
			switch(_rmc.Model)
			{
				case RMCModel.MP200 :	// RMC104
					targetChannelNumber = 2;
					mailChannelNumber = 8;
					break;
				case RMCModel.MP1200 :	// RMC108
					targetChannelNumber = 12;
					mailChannelNumber = 16;
					break;
				case RMCModel.Unknown :
					CommanderUtil.Warning(AlEnv.Frame,
						"Message.SpyConfigDialog.UnknownRMCModel");
					return DialogResult.Cancel;
				default :
					targetChannelNumber = 0;
					mailChannelNumber = 0;
					break;
			}

			#region シリアル通信ポートの情報を取得する
			// In each fetch step, a non-OK result warns only for Aborted or Error status and
			// otherwise returns Cancel silently. An exception gives a separate warning. In every
			// case the form is never shown.
			this._targetConfigData = new TargetConfigData(
				targetChannelNumber);
			TargetConfigGetTask targetTask = new TargetConfigGetTask(
				this._targetConfigData,	_rmc);

			try{
				if(targetTask.ShowDialog(AlEnv.Frame) != DialogResult.OK)
				{
					if(targetTask.Status == SyncScriptTaskWindow.TaskStatus.Aborted)
					{
						CommanderUtil.Warning(AlEnv.Frame,
							"Message.Common.ObtainingDataCancelled");
					}
					else if(targetTask.Status ==
						SyncScriptTaskWindow.TaskStatus.Error)
					{
						CommanderUtil.Warning(AlEnv.Frame,
							"Message.Common.ErrorOccurredWhileObtainingData");
					}
					return DialogResult.Cancel;
				}
			}
			catch(Exception )
			{
				CommanderUtil.Warning(AlEnv.Frame,
					"Message.Common.FailedToObtainingData");
				return DialogResult.Cancel;
			}
			#endregion
			#region メールサーバの設定情報を取得する
			this._mailConfigData = new MailConfigData(mailChannelNumber);
			MailConfigGetTask mailTask = new MailConfigGetTask(
				this._mailConfigData, _rmc);

			try{
				if(mailTask.ShowDialog(AlEnv.Frame) != DialogResult.OK)
				{
					if(mailTask.Status == SyncScriptTaskWindow.TaskStatus.Aborted)
					{
						CommanderUtil.Warning(AlEnv.Frame,
							"Message.Common.ObtainingDataCancelled");
					}
					else if(mailTask.Status ==
						SyncScriptTaskWindow.TaskStatus.Error)
					{
						CommanderUtil.Warning(AlEnv.Frame,
							"Message.Common.ErrorOccurredWhileObtainingData");
					}
					return DialogResult.Cancel;
				}
			}
			catch(Exception )
			{
				CommanderUtil.Warning(AlEnv.Frame,
					"Message.Common.FailedToObtainingData");
				return DialogResult.Cancel;
			}
			#endregion
			#region SPY設定の格納と表示
			// Needs the target and mail data fetched above.
			this._data = new SpyConfigData();
			SpyConfigGetTask task = new SpyConfigGetTask(_data, _rmc,
				this._targetConfigData, this._mailConfigData);

			try{
				if(task.ShowDialog(AlEnv.Frame) != DialogResult.OK)
				{
					if(task.Status == SyncScriptTaskWindow.TaskStatus.Aborted)
					{
						CommanderUtil.Warning(AlEnv.Frame,
							"Message.Common.ObtainingDataCancelled");
					}
					else if(task.Status ==
						SyncScriptTaskWindow.TaskStatus.Error)
					{
						CommanderUtil.Warning(AlEnv.Frame,
							"Message.Common.ErrorOccurredWhileObtainingData");
					}
					return DialogResult.Cancel;
				}
				this.Text = CommanderEnv.Strings.GetString(
					"Form.SpyConfigDialog.Text", _rmc.Name);
				// 取得した設定をデータを編集用・データ消去用に保存
				this._loadedData = (SpyConfigData)this._data.Clone();
				// The filters registered in the RMC, kept so SpyEntryInputDialog can offer them.
				this._filters = task.Filters;
				SetDataToField();
			}
			catch(Exception )
			{
				CommanderUtil.Warning(AlEnv.Frame, 
					"Message.Common.FailedToObtainingData");
				return DialogResult.Cancel;
			}
			finally
			{
				task.Dispose();
			}
			#endregion

			// Reached only after all three fetches return OK.
			return base.ShowDialog(parent);
		}

		/// <summary>
		/// Rebuilds every row from _data. BeginUpdate and EndUpdate keep the list from redrawing
		/// once per added item.
		/// </summary>
		private void SetDataToField()
		{
			this._lvSpy.BeginUpdate();
			this._lvSpy.Items.Clear();

			foreach(SpyConfigData.SpyEntry entry in this._data.SpyEntries)
			{
				this._lvSpy.Items.Add(new SpyListViewItem(entry));
			}
			this._lvSpy.EndUpdate();
		}

		/// <summary>
		/// 使用されているリソースに、後処理を実行します。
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

		#region デザイナによって生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this._btnOk = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this._lvSpy = new System.Windows.Forms.ListView();
			this._chSrcPort = new System.Windows.Forms.ColumnHeader();
			this._chFilter = new System.Windows.Forms.ColumnHeader();
			this._chDestPort = new System.Windows.Forms.ColumnHeader();
			this._grpSpy = new System.Windows.Forms.GroupBox();
			this._btnDelete = new System.Windows.Forms.Button();
			this._btnAdd = new System.Windows.Forms.Button();
			this._btnReset = new System.Windows.Forms.Button();
			this._grpSpy.SuspendLayout();
			this.SuspendLayout();
			// 
			// _btnOk
			// 
			this._btnOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnOk.Location = new System.Drawing.Point(464, 224);
			this._btnOk.Name = "_btnOk";
			this._btnOk.TabIndex = 59;
			this._btnOk.Text = "OK";
			this._btnOk.Click += new System.EventHandler(this._btnOk_Click);
			// 
			// _btnCancel
			// 
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnCancel.Location = new System.Drawing.Point(552, 224);
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.TabIndex = 60;
			this._btnCancel.Text = "キャンセル";
			// 
			// _lvSpy
			// 
			this._lvSpy.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					 this._chSrcPort,
																					 this._chFilter,
																					 this._chDestPort});
			this._lvSpy.FullRowSelect = true;
			this._lvSpy.GridLines = true;
			this._lvSpy.Location = new System.Drawing.Point(8, 16);
			this._lvSpy.Name = "_lvSpy";
			this._lvSpy.Size = new System.Drawing.Size(536, 184);
			this._lvSpy.TabIndex = 61;
			this._lvSpy.View = System.Windows.Forms.View.Details;
			this._lvSpy.SelectedIndexChanged += new System.EventHandler(this._lvSpy_SelectedIndexChanged);
			// 
			// _chSrcPort
			// 
			this._chSrcPort.Text = "転送元ポート";
			this._chSrcPort.Width = 197;
			// 
			// _chFilter
			// 
			this._chFilter.Text = "フィルタ";
			this._chFilter.Width = 105;
			// 
			// _chDestPort
			// 
			this._chDestPort.Text = "転送先ポート";
			this._chDestPort.Width = 198;
			// 
			// _grpSpy
			// 
			this._grpSpy.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this._btnDelete,
																				  this._lvSpy,
																				  this._btnAdd});
			this._grpSpy.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._grpSpy.Location = new System.Drawing.Point(8, 8);
			this._grpSpy.Name = "_grpSpy";
			this._grpSpy.Size = new System.Drawing.Size(624, 208);
			this._grpSpy.TabIndex = 62;
			this._grpSpy.TabStop = false;
			this._grpSpy.Text = "転送設定";
			// 
			// _btnDelete
			// 
			this._btnDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnDelete.Location = new System.Drawing.Point(552, 48);
			this._btnDelete.Name = "_btnDelete";
			this._btnDelete.Size = new System.Drawing.Size(64, 23);
			this._btnDelete.TabIndex = 64;
			this._btnDelete.Text = "削除(&D)";
			this._btnDelete.Click += new System.EventHandler(this._btnDelete_Click);
			// 
			// _btnAdd
			// 
			this._btnAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnAdd.Location = new System.Drawing.Point(552, 16);
			this._btnAdd.Name = "_btnAdd";
			this._btnAdd.Size = new System.Drawing.Size(64, 23);
			this._btnAdd.TabIndex = 63;
			this._btnAdd.Text = "追加(&A)...";
			this._btnAdd.Click += new System.EventHandler(this._btnAdd_Click);
			// 
			// _btnReset
			// 
			this._btnReset.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._btnReset.Location = new System.Drawing.Point(16, 224);
			this._btnReset.Name = "_btnReset";
			this._btnReset.Size = new System.Drawing.Size(136, 23);
			this._btnReset.TabIndex = 63;
			this._btnReset.Text = "変更前の状態に戻す(&R)";
			this._btnReset.Click += new System.EventHandler(this._btnReset_Click);
			// 
			// SpyConfigDialog
			// 
			this.AcceptButton = this._btnOk;
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.CancelButton = this._btnCancel;
			this.ClientSize = new System.Drawing.Size(642, 256);
			this.Controls.Add(this._btnReset);
			this.Controls.Add(this._grpSpy);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOk);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SpyConfigDialog";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "の転送設定";
			this._grpSpy.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		#region イベント処理
		/// <summary>
		/// The new entry goes into _data first, then the whole list is rebuilt from it, so rows and
		/// data stay in step.
		/// </summary>
		private void _btnAdd_Click(object sender, System.EventArgs e)
		{
			SpyEntryInputDialog dlg = new SpyEntryInputDialog(
				this._rmc, this._data, this._targetConfigData,
				this._mailConfigData, this._filters);
			if(dlg.ShowDialog(this) == DialogResult.OK)
			{
				this._data.Add(dlg.SpyEntry);
				SetDataToField();
			}
		}

		/// <summary>
		/// Each selected row is removed from both the list and _data, so OK sends exactly the
		/// entries still shown.
		/// </summary>
		private void _btnDelete_Click(object sender, System.EventArgs e)
		{
			if(this._lvSpy.SelectedItems.Count > 0)
			{
				foreach(SpyListViewItem selectedItem in this._lvSpy.SelectedItems)
				{
					this._lvSpy.Items.Remove(selectedItem);
					this._data.Remove(selectedItem.SpyEntry);
				}
			}
		}

		/// <summary>
		/// Delete is usable only while at least one row is selected.
		/// </summary>
		private void _lvSpy_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			if(this._lvSpy.SelectedItems.Count > 0)
			{
				this._btnDelete.Enabled = true;
			}
			else
			{
				this._btnDelete.Enabled = false;
			}
		}

		/// <summary>
		/// Cloning again instead of reusing _loadedData keeps the loaded copy untouched, so Reset
		/// can be pressed repeatedly.
		/// </summary>
		private void _btnReset_Click(object sender, System.EventArgs e)
		{
			this._data = (SpyConfigData)this._loadedData.Clone();
			SetDataToField();
			this._lvSpy.SelectedItems.Clear();
		}

		/// <summary>
		/// _btnOk has no DialogResult of its own, so the dialog closes only by the Close call at
		/// the end. After an Aborted or Error status it warns and returns, leaving the dialog open
		/// with the edits kept so the user can retry. An exception warns, sets Cancel and closes.
		/// </summary>
		private void _btnOk_Click(object sender, System.EventArgs e)
		{
			SpyConfigSetTask task = new SpyConfigSetTask(this._data, this._loadedData, _rmc);
			try
			{
				if(task.ShowDialog(AlEnv.Frame) == DialogResult.OK)
				{
					this.DialogResult = DialogResult.OK;
				}
				else
				{
					if(task.Status == SyncScriptTaskWindow.TaskStatus.Aborted)
					{
						CommanderUtil.Warning(this,
							"Message.Common.ProcessForModifyingRMCSettingCancelled");
						return;
					}
					else if(task.Status == SyncScriptTaskWindow.TaskStatus.Error)
					{
						CommanderUtil.Warning(this,
								"Message.SpyConfigDialog.ErrorOccurredDuringUpdateRMCSetting");
						return;
					}
				}
			}
			catch(Exception)
			{
				CommanderUtil.Warning(this,
					"Message.SpyConfigDialog.FailedToUpdateRMCSettings");
				this.DialogResult = DialogResult.Cancel;
			}
			finally
			{
				task.Dispose();
			}
			
			this.Close();
		}
		#endregion
	}
}
