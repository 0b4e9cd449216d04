/*
 * Shows each port the visitor reaches in the shared RMC tree as one row of a sortable details
 * list, and keeps those rows in step with the tree. The constructor builds the controls, registers
 * the control as a tree listener and fills the list by walking the tree with a visitor that adds
 * one row per port. Each update of the whole tree clears the list and refills it. Right-click or
 * the Apps key builds a feature context menu from the selected rows, while double-click or Enter
 * opens a terminal on a single selected port. A column click installs a comparer that sorts rows
 * by that column's port field, mostly breaking ties by RMC name and then port number.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;

using Tallelio.Alex.Objects;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Scripting;

using Crownwood.DotNetMagic.Controls;
using Tallelio.Alex.Views;

namespace Tallelio.Alex.RMCCommander.Views
{
	class ComPortListView : System.Windows.Forms.UserControl,IAlObjectListener,IAlSingletonView
	{
	#region Column numbers
		/// <summary>
		/// Column indices in the order the designer adds the headers. ListViewItemComparer switches
		/// on them to pick the field it compares, so they must stay aligned with the
		/// Columns.AddRange order and with the sub-item order in ComPortListViewItemAdder.
		/// </summary>
		const int LVC_RMC_NAME = 0;
		const int LVC_PORT = 1;
		const int LVC_TARGET_TYPE = 2;
		const int LVC_DESCRIPTION = 3;
		const int LVC_SPEED = 4;
		const int LVC_PARITY = 5;
		const int LVC_FLOW_CONTROL = 6;
		const int LVC_STOP_BIT = 7;
		const int LVC_CSIZE = 8;
		const int LVC_USE_TYPE = 9;
	#endregion

		public ComPortListView()
		{
			InitializeComponent();
			// Runs after InitializeComponent because it wires events onto, and relabels, controls
			// that call creates.
			InitializeUI();
			// Registers for tree updates so Updated can rebuild the rows; Dispose removes the same
			// registration.
			AlEnv.RMCTree.AddEventListener(this);
			FillList();
		}

		void InitializeUI() {
			InitializeCaption();
			_listView.SmallImageList = AlEnv.ImageList.IL16;
			_listView.MouseUp += new System.Windows.Forms.MouseEventHandler(this._listView_MouseUp);
			_listView.DoubleClick  += new EventHandler(this._listView_DoubleClick);
			_listView.ColumnClick += new ColumnClickEventHandler(_listView_ColumnClick);
			_listView.KeyDown += new KeyEventHandler(_listView_KeyDown);
	
		}
		void InitializeCaption() {
			// Replaces the designer's fixed English captions with localized strings. The title key
			// is the same one the factory uses for the view's title.
			this.Text = CommanderEnv.Strings.GetString("Form.ComPortListView.Text");
			_chRMCName.Text = CommanderEnv.Strings.GetString("Form.ComPortListView._chRMCName");
			_chPort.Text = CommanderEnv.Strings.GetString("Form.ComPortListView._chPort");
			_chTargetType.Text = CommanderEnv.Strings.GetString("Form.ComPortListView._chTargetType");
			_chDescription.Text = CommanderEnv.Strings.GetString("Form.ComPortListView._chDescription");
			_chSpeed.Text = CommanderEnv.Strings.GetString("Form.ComPortListView._chSpeed");
			_chParity.Text = CommanderEnv.Strings.GetString("Form.ComPortListView._chParity");
			_chFlowControl.Text = CommanderEnv.Strings.GetString("Form.ComPortListView._chFlowControl");
			_chStopBit.Text = CommanderEnv.Strings.GetString("Form.ComPortListView._chStopBit");
			_chCSize.Text = CommanderEnv.Strings.GetString("Form.ComPortListView._chCSize");
			_chUseType.Text = CommanderEnv.Strings.GetString("Form.ComPortListView._chUseType");
		}

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
				// Unregisters from the shared tree so it no longer calls Updated on a disposed
				// control.
				AlEnv.RMCTree.RemoveEventListener(this);
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		private void InitializeComponent() {
			this._listView = new System.Windows.Forms.ListView();
			this._chRMCName = new System.Windows.Forms.ColumnHeader();
			this._chPort = new System.Windows.Forms.ColumnHeader();
			this._chTargetType = new System.Windows.Forms.ColumnHeader();
			this._chDescription = new System.Windows.Forms.ColumnHeader();
			this._chSpeed = new System.Windows.Forms.ColumnHeader();
			this._chParity = new System.Windows.Forms.ColumnHeader();
			this._chFlowControl = new System.Windows.Forms.ColumnHeader();
			this._chStopBit = new System.Windows.Forms.ColumnHeader();
			this._chCSize = new System.Windows.Forms.ColumnHeader();
			this._chUseType = new System.Windows.Forms.ColumnHeader();
			this.SuspendLayout();
			// 
			// _listView
			// 
			this._listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																						this._chRMCName,
																						this._chPort,
																						this._chTargetType,
																						this._chDescription,
																						this._chSpeed,
																						this._chParity,
																						this._chFlowControl,
																						this._chStopBit,
																						this._chCSize,
																						this._chUseType});
			this._listView.Dock = System.Windows.Forms.DockStyle.Fill;
			this._listView.FullRowSelect = true;
			this._listView.Location = new System.Drawing.Point(0, 0);
			this._listView.Name = "_listView";
			this._listView.Size = new System.Drawing.Size(832, 296);
			this._listView.TabIndex = 0;
			this._listView.View = System.Windows.Forms.View.Details;
			// 
			// _chRMCName
			// 
			this._chRMCName.Text = "RMC Name";
			this._chRMCName.Width = 120;
			// 
			// _chPort
			// 
			this._chPort.Text = "Port";
			this._chPort.Width = 50;
			// 
			// _chTargetType
			// 
			this._chTargetType.Text = "Target Type";
			this._chTargetType.Width = 80;
			// 
			// _chDescription
			// 
			this._chDescription.Text = "Description";
			this._chDescription.Width = 170;
			// 
			// _chSpeed
			// 
			this._chSpeed.Text = "Speed";
			this._chSpeed.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this._chSpeed.Width = 75;
			// 
			// _chParity
			// 
			this._chParity.Text = "Parity";
			// 
			// _chFlowControl
			// 
			this._chFlowControl.Text = "Flow Control";
			// 
			// _chStopBit
			// 
			this._chStopBit.Text = "Stop Bit";
			this._chStopBit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// _chCSize
			// 
			this._chCSize.Text = "CSize";
			this._chCSize.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// _chUseType
			// 
			this._chUseType.Text = "Type";
			// 
			// ComPortListView
			// 
			this.Controls.Add(this._listView);
			this.Name = "ComPortListView";
			this.Size = new System.Drawing.Size(832, 296);
			this.ResumeLayout(false);

		}
		#endregion

		void ShowContextMenu(Point point) {
			// The menu is built for one kind of object only. The first RMC or port row fixes the
			// target, and a row of the other kind ends the method with no menu. For example, two
			// selected ports give a Port menu, while a port plus an RMC shows nothing.
			FeatureTarget target = FeatureTarget.Unknown ;
			ArrayList list = new ArrayList();
			foreach(ListViewItem lvi in _listView.SelectedItems) {
				if(lvi.Tag!=null) {
					if(lvi.Tag is RMC) {
						if(target==FeatureTarget.Unknown) target = FeatureTarget.RMC;
						else if(target==FeatureTarget.RMC) ;
						else return;
					}else if(lvi.Tag is RMCPort) {
						if(target==FeatureTarget.Unknown) target = FeatureTarget.Port;
						else if(target==FeatureTarget.Port) ;
						else return;
					}
					// Any non-null tag is collected, even one of neither type, without changing
					// the target.
					list.Add(lvi.Tag);
				}
			}
			// With no tagged row selected, no menu appears.
			if(list.Count>0) {
				AlexObject[] targets = (AlexObject[])list.ToArray(typeof(AlexObject));
				AlPopupMenu menu = AlEnv.Features.CreateContextMenu(target,targets);
				AlEnv.Features.AdjustMenu(menu, targets);
				// The point is in list-view client coordinates, so it is converted to screen
				// coordinates for the popup.
				menu.TrackPopup(this._listView.PointToScreen(point));
			}
		}

		void _listView_MouseUp(object sender, System.Windows.Forms.MouseEventArgs args)
		{
		if(args.Button != System.Windows.Forms.MouseButtons.Right) return;
			ShowContextMenu(new System.Drawing.Point(args.X,args.Y));
		}

		void _listView_DoubleClick(object sender, EventArgs e) {
			// Only a single selection opens a terminal, and a row whose tag is not a port does
			// nothing.
			if(this._listView.SelectedItems.Count!=1) return;
			RMCPort port = this._listView.SelectedItems[0].Tag as RMCPort;
			if(port!=null) OpenTerminal(port);
		}

		void OpenTerminal(RMCPort port) {
			// Ports used as a modem or serial console are left alone, so only other use types open
			// a terminal view.
			if(port.UseType == UseType.Modem || port.UseType == UseType.SerialConsole) return;
			// The factory connects through its own SyncConnectDialog and warns on failure.
			ViewCreationResult r = new ConnectPortTerminalViewFactory().CreateView(port,null);
			// The view is added to the container only on success; any other result is dropped.
			if(r.result == CommandResult.Succeeded) AlEnv.AlexContainer.AddView(r);
		}

		/// <summary>
		/// Column index of the last sort, -1 before any sort. Together with _orderDesc it lets a
		/// second click on the same header reverse the order.
		/// </summary>
		private int _sortedColumn = -1;
		private bool _orderDesc = false;

		private void _listView_ColumnClick(object sender, ColumnClickEventArgs e)
		{
			// Clicking the sorted column flips the direction, and a new column always starts
			// ascending. For example, clicking Speed, Speed, Port gives Speed ascending, then
			// Speed descending, then Port ascending.
			_orderDesc = (_sortedColumn==e.Column)? !_orderDesc : false;
			_sortedColumn = e.Column;
			_listView.ListViewItemSorter  = new ListViewItemComparer(e.Column,_orderDesc);
			_listView.Sort();
		}

		#region IAlObjectListener メンバ
		public void Updated(AlexObject obj) {
			// Only a change to the whole tree rebuilds the list; updates for any other object are
			// ignored here.
			if(obj is RMCTree) {
				// Clearing first keeps FillList from adding every port a second time.
				_listView.Items.Clear();
				FillList();
			}
		}
		#endregion

		void _listView_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+A selects every row, Enter acts like a double-click, and the Apps key opens the
			// context menu at the list's top-left corner. Each of these sets Handled, so the list
			// does not also handle that key itself.
			if(e.Modifiers == Keys.Control && e.KeyCode == Keys.A) {
				foreach(ListViewItem item in _listView.Items)
				{
					item.Selected = true;
				}
				e.Handled = true;
			}else if(e.Modifiers == Keys.None && e.KeyCode == Keys.Enter) {
				if(_listView.SelectedItems.Count == 1) {
					RMCPort port = _listView.SelectedItems[0].Tag as RMCPort;
					if(port!=null) OpenTerminal(port);
				}
				e.Handled = true;
			}else if(e.Modifiers == Keys.None && e.KeyCode == Keys.Apps) {
				ShowContextMenu(new System.Drawing.Point(0,0));
				e.Handled = true;
			}
		}

		/// <summary>
		/// Orders rows by one column in either direction. Every row it compares must carry an
		/// RMCPort tag, as the adder sets.
		/// </summary>
		private class ListViewItemComparer : IComparer {
			private int _column;
			private bool _desc;
			public ListViewItemComparer() {
				_column=LVC_RMC_NAME;
				_desc = false;
			}
			public ListViewItemComparer(int column, bool desc) {
				_column=column;
				_desc = desc;
			}
			public int Compare(object x, object y) {
				// Tags are read as ports. In most columns the parent RMC's name and then the port
				// number break ties.
				RMCPort p1 = ((ListViewItem)x).Tag as RMCPort;
				RMCPort p2 = ((ListViewItem)y).Tag as RMCPort;

				int r = 0;
				switch(_column) {
					case LVC_RMC_NAME:
						// Descending order swaps the operands rather than negating the result.
						r = _desc ? string.Compare(p2.Parent.Name,p1.Parent.Name) : string.Compare(p1.Parent.Name,p2.Parent.Name);
						if(r==0) r = p1.PortNumber > p2.PortNumber ? 1 : -1;
						break;
					case LVC_PORT:
						if(p1.PortNumber==p2.PortNumber) {
							r = _desc ? string.Compare(p2.Parent.Name,p1.Parent.Name) : string.Compare(p1.Parent.Name,p2.Parent.Name);
						}else {
							// Ports with equal numbers took the branch above, so this branch
							// always gives 1 or -1. For example, comparing COM2 with COM5
							// ascending gives -1.
							r = _desc ? (p2.PortNumber > p1.PortNumber ? 1 : -1) : (p1.PortNumber > p2.PortNumber ? 1 : -1);
						}
						break;
					case LVC_TARGET_TYPE:
						r = _desc ? string.Compare(p2.TargetType,p1.TargetType) : string.Compare(p1.TargetType,p2.TargetType);
						if(r==0) {
							r = _desc ? string.Compare(p2.Parent.Name,p1.Parent.Name) : string.Compare(p1.Parent.Name,p2.Parent.Name);
							if(r==0) r = p1.PortNumber > p2.PortNumber ? 1 : -1;
						}
						break;
					case LVC_DESCRIPTION:
						// Description has no tie-breaker, so equal descriptions compare as 0.
						r = _desc ? string.Compare(p2.Description,p1.Description) : string.Compare(p1.Description,p2.Description);
						break;
					case LVC_SPEED:
						if(p1.Speed==p2.Speed) {
							r = _desc ? string.Compare(p2.Parent.Name,p1.Parent.Name) : string.Compare(p1.Parent.Name,p2.Parent.Name);
							if(r==0) r = p1.PortNumber > p2.PortNumber ? 1 : -1;
						}else {
							// Numeric and enum fields are compared directly. Comparing 9600 with
							// 115200 descending gives 1, which places 115200 first.
							r = _desc ? (p2.Speed > p1.Speed ? 1 : -1) : (p1.Speed > p2.Speed ? 1 : -1);
						}
						break;
					case LVC_PARITY:
						if(p1.Parity==p2.Parity) {
							r = _desc ? string.Compare(p2.Parent.Name,p1.Parent.Name) : string.Compare(p1.Parent.Name,p2.Parent.Name);
							if(r==0) r = p1.PortNumber > p2.PortNumber ? 1 : -1;
						}else {
							r = _desc ? (p2.Parity > p1.Parity ? 1 : -1) : (p1.Parity > p2.Parity ? 1 : -1);
						}
						break;
					case LVC_FLOW_CONTROL:
						if(p1.FlowControl==p2.FlowControl) {
							r = _desc ? string.Compare(p2.Parent.Name,p1.Parent.Name) : string.Compare(p1.Parent.Name,p2.Parent.Name);
							if(r==0) r = p1.PortNumber > p2.PortNumber ? 1 : -1;
						}else {
							r = _desc ? (p2.FlowControl > p1.FlowControl ? 1 : -1) : (p1.FlowControl > p2.FlowControl ? 1 : -1);
						}
						break;
					case LVC_STOP_BIT:
						if(p1.StopBit==p2.StopBit) {
							r = _desc ? string.Compare(p2.Parent.Name,p1.Parent.Name) : string.Compare(p1.Parent.Name,p2.Parent.Name);
							if(r==0) r = p1.PortNumber > p2.PortNumber ? 1 : -1;
						}else {
							r = _desc ? (p2.StopBit > p1.StopBit ? 1 : -1) : (p1.StopBit > p2.StopBit ? 1 : -1);
						}
						break;
					case LVC_CSIZE:
						if(p1.CSize==p2.CSize) {
							r = _desc ? string.Compare(p2.Parent.Name,p1.Parent.Name) : string.Compare(p1.Parent.Name,p2.Parent.Name);
							if(r==0) r = p1.PortNumber > p2.PortNumber ? 1 : -1;
						}else {
							r = _desc ? (p2.CSize > p1.CSize ? 1 : -1) : (p1.CSize > p2.CSize ? 1 : -1);
						}
						break;
					case LVC_USE_TYPE:
						if(p1.UseType==p2.UseType) {
							r = _desc ? string.Compare(p2.Parent.Name,p1.Parent.Name) : string.Compare(p1.Parent.Name,p2.Parent.Name);
							if(r==0) r = p1.PortNumber > p2.PortNumber ? 1 : -1;
						}else {
							r = _desc ? (p2.UseType > p1.UseType ? 1 : -1) : (p1.UseType > p2.UseType ? 1 : -1);
						}
						break;
				}
				return r;
			}
		}

		#region Visitor
		/// <summary>
		/// Visitor that turns each visited port into one list row. Tree and RMC visits add nothing
		/// and only hand on to the base visitor.
		/// </summary>
		private class ComPortListViewItemAdder : DefaultVisitor {
			private ListView _lv;
			public ComPortListViewItemAdder(ComPortListView comPortListView) {
				// Keeps the owner's list view so rows go straight into it.
				_lv = comPortListView._listView;
			}
			public override object RMCTree(RMCTree target) {
				return base.RMCTree (target);
			}

			public override object RMC(RMC target) {
				return base.RMC(target);
			}

			public override object RMCPort(RMCPort target) {
				RMCPort port = target;
				RMC rmc = port.Parent;

				ListViewItem lvi = new ListViewItem();
				lvi.Text = rmc.Name;
				// Fields the port reports as unset (-1, Unknown, or a null target type) show as
				// empty cells. For example, port 3 at speed 9600 shows COM3 and 9600 bps.
				lvi.SubItems.Add(string.Format("COM{0}",port.PortNumber));
				lvi.SubItems.Add(port.TargetType==null ? "" : port.TargetType);
				lvi.SubItems.Add(port.Description);
				lvi.SubItems.Add(port.Speed==-1?"":string.Format("{0} bps",port.Speed));
				lvi.SubItems.Add(port.Parity==Parity.Unknown?"":port.Parity.ToString());
				lvi.SubItems.Add(port.FlowControl==FlowControl.Unknown?"":port.FlowControl.ToString());
				lvi.SubItems.Add(port.StopBit==-1?"":string.Format("{0} bit",port.StopBit));
				lvi.SubItems.Add(port.CSize==-1?"":string.Format("{0} bit",port.CSize));
				lvi.SubItems.Add(UseTypeToString(port.UseType));
				// The tag links the row back to its port for menus, opening terminals and sorting.
				lvi.Tag = target;
				// Uses the same image index the factory gives the view.
				lvi.ImageIndex = 8;
				_lv.Items.Add(lvi);
				// Returning the base result lets the base visitor carry on as it otherwise would.
				return base.RMCPort(target);
			}

			/// <summary>
			/// Any use type other than the three named here shows an empty cell.
			/// </summary>
			private string UseTypeToString(UseType useType) {
				if(useType == UseType.SerialConsole) return "Console";
				else if(useType == UseType.Modem) return "Modem";
				else if(useType == UseType.DeviceConnection) return "Device";
				else return "";
			}
		}
		#endregion

		/// <summary>
		/// The view adds nothing to the shared menus, so attach and detach do nothing.
		/// </summary>
		public void AttachViewMenu(IViewCommonMenus menus)
		{
		}

		public void DetachViewMenu(IViewCommonMenus menus)
		{
		}

		public System.Windows.Forms.Control ViewControl
		{
			// The container hosts the control itself.
			get {return this;}
		}

		public string AlexViewName
		{
			get {return "comport-list-view";}
		}

		/// <summary>
		/// リストの表示を行なう
		/// </summary>
		void FillList() {
			// BeginUpdate and EndUpdate hold off repainting while the visitor adds rows one by
			// one.
			_listView.BeginUpdate();
			AlEnv.RMCTree.ApplyVisitor(new ComPortListViewItemAdder(this));
			_listView.EndUpdate();
		}

		#region control member
		private System.Windows.Forms.ListView _listView;
		private System.Windows.Forms.ColumnHeader _chRMCName;
		private System.Windows.Forms.ColumnHeader _chPort;
		private System.Windows.Forms.ColumnHeader _chTargetType;
		private System.Windows.Forms.ColumnHeader _chDescription;
		private System.Windows.Forms.ColumnHeader _chSpeed;
		private System.Windows.Forms.ColumnHeader _chParity;
		private System.Windows.Forms.ColumnHeader _chFlowControl;
		private System.Windows.Forms.ColumnHeader _chStopBit;
		private System.Windows.Forms.ColumnHeader _chCSize;
		private System.Windows.Forms.ColumnHeader _chUseType;
		private System.ComponentModel.Container components = null;
		#endregion

	}
}
