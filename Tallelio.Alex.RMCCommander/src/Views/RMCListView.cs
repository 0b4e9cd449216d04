/*
 * Shows every RMC in the shared AlEnv.RMCTree as one row of a detail list and keeps that list in
 * step with the tree. The constructor registers the control as a listener on the tree and fills
 * the list through a visitor, which turns each RMC into a row whose Tag holds the RMC itself.
 * Later tree updates clear and refill the rows, and Dispose unregisters the listener. Mouse and
 * keyboard handlers read those Tags to open a terminal view, delete RMCs or build a context menu.
 * Column clicks install a comparer that sorts on the tagged RMC's fields rather than on the
 * displayed text, and a singleton factory builds the view for the view menu.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Views;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Resources;
using Crownwood.DotNetMagic.Controls;

namespace Tallelio.Alex.RMCCommander.Views {
    /// <summary>
    /// RMCÇÃÇ»Ç∫ÇØÉäÉXÉg
    /// </summary>
    internal class RMCListView : UserControl, IAlObjectListener, IAlSingletonView{
        #region ÉÅÉìÉoïœêî
        private ListView _listView;
        private ColumnHeader _chRMCName;
        private ColumnHeader _chModel;
        private ColumnHeader _chMACAddress;
        private ColumnHeader _chIPAddress;
        private ColumnHeader _chSoftwareVersion;
        private ColumnHeader _chHardwareVersion;
        private System.ComponentModel.Container components = null;
        #endregion

        /// <summary>
        /// Column indices used by the sort comparer. They follow the order in which
        /// InitializeComponent adds the headers and in which the visitor adds subitems (name,
        /// model, IP, MAC, software, hardware), so reordering columns means changing all three
        /// together.
        /// </summary>
        private const int LVC_RMC_NAME = 0;
        private const int LVC_MODEL = 1;
        private const int LVC_IP_ADDRESS = 2;
        private const int LVC_MAC = 3;
        private const int LVC_SOFTWARE_VERSION = 4;
        private const int LVC_HARDWARE_VERSION = 5;

        #region ́¿ê›íË
        public RMCListView() {
            // The designer layout must run first because InitializeUI and FillList use the
            // controls it creates.
            InitializeComponent();
            InitializeUI();
            // Registering before the first fill means any tree update from this point on reaches
            // Updated and rebuilds the rows.
            AlEnv.RMCTree.AddEventListener(this);
            FillList();
        }

        void InitializeUI() {
            InitializeCaption();

            // Row icons index into this shared image list; the visitor picks each index through
            // AlexUtil.GetImageIndexForRMC.
            _listView.SmallImageList = AlEnv.ImageList.IL16;
            _listView.MouseUp += new MouseEventHandler(_listView_MouseUp);
            _listView.DoubleClick += new EventHandler(_listView_DoubleClick);
            _listView.ColumnClick += new ColumnClickEventHandler(_listView_ColumnClick);
            _listView.KeyDown += new KeyEventHandler(_listView_KeyDown);
        }

        void InitializeCaption() {
            // Localized captions replace the English defaults that InitializeComponent assigns.
            Text = CommanderEnv.Strings.GetString("Form.RMCListView.Text");
            _chRMCName.Text = CommanderEnv.Strings.GetString("Form.RMCListView._chRMCName");
            _chModel.Text = CommanderEnv.Strings.GetString("Form.RMCListView._chModel");
            _chMACAddress.Text = CommanderEnv.Strings.GetString("Form.RMCListView._chMACAddress");
            _chIPAddress.Text = CommanderEnv.Strings.GetString("Form.RMCListView._chIPAddress");
            _chSoftwareVersion.Text= CommanderEnv.Strings.GetString("Form.RMCListView._chSoftwareVersion");
            _chHardwareVersion.Text= CommanderEnv.Strings.GetString("Form.RMCListView._chHardwareVersion");
        }
        #endregion

        #region Dispose()
        protected override void Dispose(bool disposing) {
            if(disposing) {
                // Removing the listener stops the shared tree from calling Updated on a disposed
                // control.
                AlEnv.RMCTree.RemoveEventListener(this);
                if(components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows ëgÇ›çûÇ›ÉRÅ[Éh
        private void InitializeComponent() {
            _listView = new ListView();
            _chRMCName = new ColumnHeader();
            _chModel = new ColumnHeader();
            _chIPAddress = new ColumnHeader();
            _chMACAddress = new ColumnHeader();
            _chSoftwareVersion = new ColumnHeader();
            _chHardwareVersion = new ColumnHeader();
            SuspendLayout();
            // 
            // _listView
            // 
            _listView.Columns.AddRange(new ColumnHeader[]{_chRMCName, _chModel,
                                                         _chIPAddress, _chMACAddress, _chSoftwareVersion, _chHardwareVersion});
            _listView.Dock = DockStyle.Fill;
            _listView.FullRowSelect = true;
            _listView.Location = new System.Drawing.Point(0, 0);
            _listView.Name = "_listView";
            _listView.Size = new System.Drawing.Size(672, 328);
            _listView.TabIndex = 0;
            _listView.View = View.Details;
            // 
            // _chRMCName
            // 
            _chRMCName.Text = "RMC Name";
            _chRMCName.Width = 120;
            // 
            // _chModel
            // 
            _chModel.Text = "Model";
            _chModel.Width = 80;
            // 
            // _chIPAddress
            // 
            _chIPAddress.Text = "IP Address";
            _chIPAddress.Width = 100;
            // 
            // _chMACAddress
            // 
            _chMACAddress.Text = "MAC Address";
            _chMACAddress.Width = 120;
            // 
            // _chSoftwareVersion
            // 
            _chSoftwareVersion.Text = "Software Version";
            _chSoftwareVersion.Width = 110;
            // 
            // _chHardwareVersion
            // 
            _chHardwareVersion.Text = "Hardware Version";
            _chHardwareVersion.Width = 110;
            // 
            // RMCListView
            // 
            Controls.Add(_listView);
            Name = "RMCListView";
            Size = new System.Drawing.Size(672, 328);
            ResumeLayout(false);

        }
        #endregion

        #region ÉRÉìÉeÉLÉXÉgÉÅÉjÉÖÅ[
        /// <summary>
        /// Builds a feature context menu for the selected rows at a point given in list-client
        /// coordinates. All tagged objects must be of one kind, and rows holding RMCs cannot be
        /// mixed with rows holding RMCPorts. On a mix the method returns without showing anything.
        /// For example, two RMC rows give target type RMC and an array of both, while an RMC row
        /// followed by a port row stops at the port.
        /// </summary>
        private void ShowContextMenu(Point point) {
            //I̼ÀÞWFNgðÌ
            FeatureTarget targetType = FeatureTarget.Unknown;
            ArrayList targets = new ArrayList();

            foreach (ListViewItem li in _listView.SelectedItems) {
                if (li.Tag == null)
                    continue;

                //I„à‹¾¢éWFNgÌàðr
                if (li.Tag is RMC) {
                    // The first RMC fixes the target type, further RMCs keep it, and an RMC after
                    // a port aborts.
                    if (targetType == FeatureTarget.Unknown)
                        targetType = FeatureTarget.RMC;
                    else if (targetType == FeatureTarget.RMC)
                        ;
                    else
                        //RMCƪÉŸRMCÌárÌêÍÎª
                        return;
                }
                else if (li.Tag is RMCPort) {
                    // The same rule applies to ports: a port after an RMC aborts the menu.
                    if (targetType == FeatureTarget.Unknown)
                        targetType = FeatureTarget.Port;
                    else if (targetType == FeatureTarget.Port)
                        ;
                    else
                        //ŸRMCÉPortðÞ¦Ä¢éêÍÎª
                        return;
                }
                targets.Add(li.Tag);
            }

            // No menu is shown when no selected row carries a Tag.
            if (targets.Count > 0) {
                // ToArray with the element type yields a typed AlexObject array, which is passed
                // both to menu creation and to menu adjustment.
                AlexObject[] array = (AlexObject[])targets.ToArray(typeof(AlexObject));
                AlPopupMenu contextMenu = AlEnv.Features.CreateContextMenu(targetType, array);
                // AdjustMenu receives the same targets, so the created items are adjusted for
                // exactly this selection.
                AlEnv.Features.AdjustMenu(contextMenu, array);
                // Converts the client point to screen coordinates for the popup.
                contextMenu.TrackPopup(_listView.PointToScreen(point));
            }
        }
        #endregion

        #region ÉCÉxÉìÉgÉnÉìÉhÉâ
        private void _listView_MouseUp(object sender, MouseEventArgs args) {
            // Only a right-button release opens the menu.
            if(args.Button != MouseButtons.Right) {
                return;
            }
            ShowContextMenu(new Point(args.X,args.Y));
 
        }
        private void _listView_DoubleClick(object sender, EventArgs e) {
            // Opening a terminal needs exactly one selected row whose Tag is an RMC; any other
            // selection does nothing.
            if(_listView.SelectedItems.Count != 1) {
                return;
            }
            RMC rmc = _listView.SelectedItems[0].Tag as RMC;
            if (rmc != null) {
                OpenTerminal(rmc);
            }
        }
        private void _listView_ColumnClick(object sender, ColumnClickEventArgs e) {
            // A new column starts ascending, and clicking the same column again flips the
            // direction. Because _sortedColumn starts at -1, the first click on any column is
            // ascending.
            if (_sortedColumn != e.Column) {
                // Ctwâ - ñ\~âÍû\E(d_)
                _orderDesc = false;
            } else {
                // é Ç·êÍÛÓoâ - oê\-(d_)
                _orderDesc = !_orderDesc;
            }
            _sortedColumn = e.Column;
            // A new comparer carrying the column index and direction is installed on each click,
            // and Sort then reorders the rows with it.
            _listView.ListViewItemSorter = new ListViewItemComparer(e.Column, _orderDesc);
            _listView.Sort();
        }
        #endregion

        /// <summary>
        /// Sort state kept between clicks: the current direction and the last sorted column index,
        /// where -1 means none yet.
        /// </summary>
        private bool _orderDesc = false;
        private int _sortedColumn = -1;


        /// <summary>
        /// Orders rows by the RMC in each row's Tag, not by subitem text. Descending order is
        /// produced by swapping the operands rather than negating the result. Model and version
        /// ties fall back to the name, equal IP addresses give 0, and MAC has no fallback. A column
        /// index outside the six cases leaves the result at 0.
        /// </summary>
        private class ListViewItemComparer : IComparer {
            private int _column;
            private bool _desc;

            public ListViewItemComparer() {
                _column = LVC_RMC_NAME;
                _desc = false;
            }
            public ListViewItemComparer(int column, bool desc) {
                _column = column;
                _desc = desc;
            }
            public int Compare(object x, object y) {
                RMC rmcX = ((ListViewItem)x).Tag as RMC;
                RMC rmcY = ((ListViewItem)y).Tag as RMC;
                int result = 0;
                switch (_column) {
                    case LVC_RMC_NAME:
                        result = _desc ? String.Compare(rmcY.Name, rmcX.Name) : String.Compare(rmcX.Name, rmcY.Name);
                        break;
                    case LVC_MODEL:
                        if (rmcX.Model == rmcY.Model) {
                            result = _desc ? String.Compare(rmcY.Name, rmcX.Name) : String.Compare(rmcX.Name, rmcY.Name);
                        }
                        else {
                            // Models are compared with >, and this branch never yields 0 because
                            // equality was handled above. Example: ascending with X.Model 1 and
                            // Y.Model 3 gives -1 (X first), while descending gives 1 (X after).
                            result = _desc ? (rmcY.Model>rmcX.Model ? 1 : -1) : (rmcX.Model>rmcY.Model ? 1 : -1);
                        }
                        break;
                    case LVC_IP_ADDRESS: {
                        // Addresses are compared as the unsigned numbers returned by
                        // AlexUtil.BytesAddressToInt, not as dotted text.
                        uint x_addr = AlexUtil.BytesAddressToInt(rmcX.IPAddress.GetAddressBytes());
                        uint y_addr = AlexUtil.BytesAddressToInt(rmcY.IPAddress.GetAddressBytes());
                        if(x_addr == y_addr) {
                            result = 0;
                        }else {
                            result = _desc ? (y_addr>x_addr ? 1 : -1) : (x_addr>y_addr ? 1 : -1);
                        }
                        break;
                    }
                    case LVC_MAC:
                        // MAC addresses are compared as their hex strings, with no tie-breaker.
                        result = _desc ? String.Compare(rmcY.MAC.HexString, rmcX.MAC.HexString) : String.Compare(rmcX.MAC.HexString, rmcY.MAC.HexString);
                        break;
                    case LVC_SOFTWARE_VERSION:
                        // Versions compare as text, so ordering is lexical; for example, "10.0"
                        // sorts before "9.0". Equal versions are then ordered by name.
                        result = _desc ? String.Compare(rmcY.SoftwareVersion, rmcX.SoftwareVersion) : String.Compare(rmcX.SoftwareVersion, rmcY.SoftwareVersion);
                        if (result == 0) {
                            result = _desc ? String.Compare(rmcY.Name, rmcX.Name) : String.Compare(rmcX.Name, rmcY.Name);
                        }
                        break;
                    case LVC_HARDWARE_VERSION:
                        result = _desc ? String.Compare(rmcY.HardwareVersion, rmcX.HardwareVersion) : String.Compare(rmcX.HardwareVersion, rmcY.HardwareVersion);
                        if (result == 0) {
                            result = _desc ? String.Compare(rmcY.Name, rmcX.Name) : String.Compare(rmcX.Name, rmcY.Name);
                        }
                        break;
                }
                return result;
            }
        }


        #region ÉLÅ[éQët : ...
        /// <summary>
        /// Handles Ctrl+A, Enter, the Apps key and Delete; any other key passes through unhandled.
        /// </summary>
        private void _listView_KeyDown(object sender, KeyEventArgs e) {
            // Ctrl+A selects every row in the list.
            if(e.Modifiers == Keys.Control && e.KeyCode == Keys.A) {
                //Ctrl+A
                foreach(ListViewItem li in _listView.Items) {
                    li.Selected = true;
                }
                e.Handled = true;
                return;
            }
            //ĻÞÊÛ : extélÉLÅ[(Å©)ÉÅÉjÉÖÅ[Ñè
            if(e.Modifiers == Keys.None && e.KeyCode == Keys.Enter) {
                // Enter with zero or several selected rows returns without marking the key
                // handled.
                if(_listView.SelectedItems.Count != 1) {
                    return;
                }
                RMC rmc = _listView.SelectedItems[0].Tag as RMC;
                if (rmc != null) {
                    OpenTerminal(rmc);
                }
                e.Handled = true;
                return;
            }
            if(e.Modifiers == Keys.None && e.KeyCode == Keys.Apps) {
                // The Apps key has no mouse position, so the menu opens at the list's top-left
                // client point (0,0).
                ShowContextMenu(new Point(0,0));
                e.Handled =true;
                return;
            }
            //ÐÞÊÛ : extélÉLÅ[Height []
            
            if(e.Modifiers == Keys.None && e.KeyCode == Keys.Delete) {
                // Delete hands the Tag of each selected row, cast to RMC, to
                // CommanderUtil.DeleteRMC as one batch.
                if(_listView.SelectedItems.Count < 1) {
                    return;
                }
                RMC[] rmcs = new RMC[_listView.SelectedItems.Count];
                for(int i=0;i<_listView.SelectedItems.Count; i++) {
                    rmcs[i] = _listView.SelectedItems[i].Tag as RMC;
                }
                CommanderUtil.DeleteRMC(rmcs);

                e.Handled =true;
            }
        }
        #endregion

        /// <summary>
        /// Creates a terminal view for the RMC through its factory. The view is added to the shared
        /// container only when creation reports success; otherwise nothing is shown.
        /// </summary>
        void OpenTerminal(RMC rmc) {
            RMCTerminalViewFactory factory = new RMCTerminalViewFactory();
            ViewCreationResult viewEntry = factory.CreateView(rmc, null);
            if (viewEntry.result == CommandResult.Succeeded) {
                AlEnv.AlexContainer.AddView(viewEntry);
            }
        }

        #region IAlObjectListener å¤çÍ
        /// <summary>
        /// Only an RMCTree notification triggers a rebuild, which clears all rows and runs the
        /// visitor again. Updates from other objects are ignored.
        /// </summary>
        public void Updated(AlexObject obj) {
            if(obj is RMCTree) {
                _listView.Items.Clear();
                FillList();
            }
        }
        #endregion




        #region IAlView å¤çÍ
        /// <summary>
        /// The control itself is the view content.
        /// </summary>
        public Control ViewControl {
            get { return this; }
        }
        
        /// <summary>
        /// The list adds nothing to the common view menus, so attach and detach are empty.
        /// </summary>
        public void AttachViewMenu(IViewCommonMenus menus) {
        }

        public void DetachViewMenu(IViewCommonMenus menus) {
        }

        /// <summary>
        /// Fixed identifier under which the container knows this view.
        /// </summary>
        public string AlexViewName {
            get { return "rmc-list-view"; }
        }
        #endregion


        #region IAlObjectVisitor é¼
        /// <summary>
        /// Visitor that appends one row per visited RMC to the owning view's list. Tree and port
        /// visits only defer to DefaultVisitor.
        /// </summary>
        private class RMCListViewItemAdder : DefaultVisitor {
            private ListView _lv;
            public RMCListViewItemAdder(RMCListView rmcListView) {
                _lv = rmcListView._listView;
            }

            public override object RMCTree(RMCTree target) {
                return base.RMCTree (target);
            }

            public override object RMC(RMC target) {
                ListViewItem li = new ListViewItem();
                li.Text = target.Name;
                li.SubItems.Add(AlexUtil.GetRMCModelShortString(target.Model));
                li.SubItems.Add(target.IPAddress.ToString());
                li.SubItems.Add(target.MAC.ToString());
                //ç≈òJ SoftwareVersion
			li.SubItems.Add(target.SoftwareVersion != null ? target.SoftwareVersion.ToString() : "");
			li.SubItems.Add(target.HardwareVersion != null ? target.HardwareVersion.ToString() : "");
                // The Tag links the row back to its RMC; sorting, the context menu, Enter,
                // double-click and Delete all depend on it.
                li.Tag = target;
                li.ImageIndex = AlexUtil.GetImageIndexForRMC(target);
                _lv.Items.Add(li);
                // Calling the base keeps DefaultVisitor's own handling for this RMC.
                return base.RMC (target);
            }

            public override object RMCPort(RMCPort target) {
                return base.RMCPort (target);
            }
        }
        #endregion

        void FillList() {
            // BeginUpdate and EndUpdate suspend repainting while the whole tree is added, so the
            // list redraws only once.
            _listView.BeginUpdate();
            AlEnv.RMCTree.ApplyVisitor(new RMCListViewItemAdder(this));
            _listView.EndUpdate();
        }
    }

    /// <summary>
    /// Singleton view factory that offers the RMC list in the view menu and builds the view on
    /// first request.
    /// </summary>
    public class RMCListViewFactory : AlSingletonViewFactory {
        public override AlMenuItem ConstructMenu() {
            AlMenuItem menu = new AlMenuItem(this, "rmc-list");
            menu.Text = CommanderEnv.Strings.GetString("Menu.RMCListView");
            // Order places this entry among the other view-menu entries.
            menu.Order = 2010; //ÄœÌÏýÆîœÇ
            return menu;
        }

        /// <summary>
        /// Nothing to adjust, since the entry does not depend on the selected objects.
        /// </summary>
        public override void AdjustMenu(AlexObject[] target, AlMenuItem menu) {}

        public override FeatureTarget Target {
            get { return FeatureTarget.ViewMenu; }
        }

        /// <summary>
        /// Builds the list view inside the main container, titled with the same localized string
        /// the view uses for its own Text; the target argument is not used.
        /// </summary>
        public override ViewCreationResult CreateFirst(AlexObject target) {
            ViewCreationResult result = new ViewCreationResult();
            result.position = ViewPosition.Inner;
            result.result = CommandResult.Succeeded;
            result.view = new RMCListView();
            result.title =CommanderEnv.Strings.GetString("Form.RMCListView.Text");
			result.imageIndex = 2;
            return result;
        }
    }
}
