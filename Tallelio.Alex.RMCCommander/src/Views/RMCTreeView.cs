/*
 * Shows the controller hierarchy as a docked tree: one fixed root, one node per RMC, and port
 * nodes under their RMC. The control loads each RMC's saved expanded flag from the database,
 * builds the nodes with a visitor over AlEnv.RMCTree, and listens to that tree so that any change
 * clears and rebuilds the nodes. Expand and collapse events update the shared _treeState table in
 * memory. On dispose the table, now also holding each node's position, is written back. A
 * right-click opens a context menu suited to the selection; F2 renames an RMC and Delete removes
 * RMCs.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Menus;
using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Views;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Data;

namespace Tallelio.Alex.RMCCommander.Views
{
	
	/// <summary>
	///  RMCを表示する、左上のトップレベルビュー
	/// </summary>
	public class RMCTreeViewFactory : AlSingletonViewFactory
	{
		public override AlMenuItem ConstructMenu()
		{
			AlMenuItem menu = new AlMenuItem( this, "rmc-explorer" );
			menu.Text =  CommanderEnv.Strings.GetString("Menu.RMCTreeView") ;
			menu.Owner = this;
			menu.Order = 1010;
			return menu;
		}

		public override void AdjustMenu(AlexObject[] target,AlMenuItem menu){}
		public override FeatureTarget Target { get { return FeatureTarget.ViewMenu; } }
		
		/// <summary>
		/// The factory fixes the view at the left dock and gives it a control that needs no target,
		/// so the target argument is not used.
		/// </summary>
		public override ViewCreationResult CreateFirst(AlexObject target) {
			ViewCreationResult ret = new ViewCreationResult();
			ret.position = ViewPosition.DockLeft;
			ret.result = CommandResult.Succeeded;
			ret.view = new RMCTreeViewControl(this);
			ret.title = CommanderEnv.Strings.GetString("Form.RMCTreeView.Text");
		
			return ret;
		}
		
		internal void OnDisposedControl(RMCTreeViewControl c){
		}
	}
	
	/// <summary>
	/// RMCTreeViewの実体。
	/// </summary>
	internal sealed class RMCTreeViewControl : System.Windows.Forms.UserControl, Tallelio.Alex.Objects.IAlObjectListener, IAlSingletonView
	{
		/// <summary>
		/// 木構造を構築するためのクラス
		/// </summary>
		private class TreeNodeAdder : DefaultVisitor
		{
			Crownwood.DotNetMagic.Controls.TreeControl _tv;
			Crownwood.DotNetMagic.Controls.Node _rmcRoot;
			
			Hashtable _treeState = null;
			private event EventHandler _expandedChangedDelegate = null;
			
			/// <summary>
			/// The state table and the expand handler are copied at construction, so both must be
			/// assigned on the control before the visitor is created.
			/// </summary>
			public TreeNodeAdder(RMCTreeViewControl rmcTreeViewControl) {
				_tv = rmcTreeViewControl._treeView;
				_treeState = rmcTreeViewControl._treeState;
				_expandedChangedDelegate = rmcTreeViewControl._expandedChangedDelegate;
			}
            
			/// <summary>
			/// RMC nodes go directly under this root, and FindRMCNode later searches only the
			/// root's direct children.
			/// </summary>
			public override Object RMCTree(RMCTree target)
			{
				//ルートに"RouteMagic Controller"というノードを表示
				_rmcRoot = new Crownwood.DotNetMagic.Controls.Node();
				_rmcRoot.ImageIndex = 0;
				_rmcRoot.Tag = target;
				_rmcRoot.Text = "RouteMagic Controller";
				_rmcRoot.Selectable = false;
				_tv.Nodes.Add( _rmcRoot );

				//子供を順に探せ
				foreach(AlexObject rmc in target.Children){
					rmc.ApplyVisitor(this);
				}

				//ルートはデフォルトで展開
				_rmcRoot.Expand();
				
				return null;
			}
			public override Object RMC(RMC target){
				Crownwood.DotNetMagic.Controls.Node tn = new Crownwood.DotNetMagic.Controls.Node();
				tn.Selectable = true;
				tn.Text = target.Name;
				tn.Tag = target;
				tn.ImageIndex = AlexUtil.GetImageIndexForRMC(target);
				tn.SelectedImageIndex = AlexUtil.GetImageIndexForRMC(target);
				// The handler is attached before the saved flag is restored, so later expand and
				// collapse changes on this node reach the shared state table.
				tn.ExpandedChanged += _expandedChangedDelegate;
				
				_rmcRoot.Nodes.Add(tn);

				// RMCs with no saved entry keep the control's default expansion.
				if( _treeState.ContainsKey(target.ObjectID) ){
					RMCTreeNodeState state = _treeState[target.ObjectID] as RMCTreeNodeState;
					tn.Expanded = state.IsExpanded;
				}
				
				return base.RMC(target);
			}
			public override Object RMCPort(RMCPort target){
				Crownwood.DotNetMagic.Controls.Node cpn = new Crownwood.DotNetMagic.Controls.Node();
				// With no description the object name is shown; otherwise the number is appended,
				// for example "Modem" on port 2 gives "Modem (COM2)".
				cpn.Text = target.Description==null ? target.ObjectName : string.Format("{0} (COM{1})",target.Description,target.PortNumber);
				cpn.ImageIndex = 8;
				cpn.Selectable = true;
				cpn.Tag = target;
				
				// The parent RMC's node must already be under the root, so ports have to be
				// visited after their RMC; otherwise an ArgumentException is thrown.
				Crownwood.DotNetMagic.Controls.Node rmcNode = FindRMCNode(target.Parent);
				rmcNode.Nodes.Add(cpn);
				
				return base.RMCPort(target);
			}

			
			private Crownwood.DotNetMagic.Controls.Node FindRMCNode(RMC target)
			{
				for(int i=0;i<_rmcRoot.Nodes.Count;i++){
					// Matching uses reference equality on Tag, so the port's Parent must be the
					// same instance that was visited as an RMC.
					if(_rmcRoot.Nodes[i].Tag==target) return _rmcRoot.Nodes[i];
				}
				throw new ArgumentException("invalid argument (target="+target+")");
			}
		}

		/// <summary>
		/// Routes every RMC node's ExpandedChanged to rmcNode_ExpandedChanged; it is assigned in
		/// the constructor before the first FillTree.
		/// </summary>
		private event EventHandler _expandedChangedDelegate = null;
		
		private System.ComponentModel.IContainer components = null;

		private Crownwood.DotNetMagic.Controls.TreeControl _treeView;
		private RMCTreeViewFactory _parentFactory;
		
		/// <summary>
		/// Maps an RMC ObjectID to its RMCTreeNodeState. It is loaded once, changed by expand
		/// events, and saved on dispose.
		/// </summary>
		private Hashtable _treeState = null;
		
		/// <summary>
		/// 唯一のコンストラクタ
		/// </summary>
		public RMCTreeViewControl(RMCTreeViewFactory factory){
			_parentFactory = factory;
			this.InitializeComponent();
			
			// Only the exact string "japanese" selects the Japanese UI font; every other language
			// gets Tahoma.
			if(AlEnv.Language == "japanese")
				_treeView.GroupFont = new System.Drawing.Font("MS UI Gothic", 12, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			else
				_treeView.GroupFont = new System.Drawing.Font("Tahoma", 12, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			_treeView.ImageList = AlEnv.ImageList.IL16;
			_treeView.SetTreeControlStyle(TreeControlStyles.OutlookExpress);
			_treeView.GroupImageBox = false;
			_treeView.GroupAutoAllocate = false;
			_treeView.GroupAutoCollapse = false;
			_treeView.GroupArrows = false;
			_treeView.LineVisibility = LineBoxVisibility.NoLines;
			// Multi-select lets the context menu and Delete act on several RMCs at once.
			_treeView.SelectMode = Crownwood.DotNetMagic.Controls.SelectMode.MultiSelect;
			_treeView.ClickExpand = ClickExpandAction.None;
			_treeView.DoubleClickExpand = ClickExpandAction.Toggle;
			_treeView.KeyDown += new KeyEventHandler(_treeView_KeyDown);
			_treeView.AfterLabelEdit += new Crownwood.DotNetMagic.Controls.LabelEditEventHandler(_treeView_AfterLabelEdit);
			
			//Dbとの引数
			AlexDBSession alexDB = null;
			try{
				alexDB = AlexDB.CreateSession();
				IAlexDAO dao = Tallelio.Alex.Data.AlexDB.CreateAlexDAO(alexDB);
				// The table must be loaded before FillTree, because the visitor looks up every RMC
				// in it.
				_treeState = dao.LoadRMCTreeState();
			}finally{
				if(alexDB != null) alexDB.Close();
			}
			
			//Delegateに関数をセットしている
			_expandedChangedDelegate = new System.EventHandler(rmcNode_ExpandedChanged);
			
			this.FillTree();
			
			//もしツリーが変更されたら、再描画してもらう
			AlEnv.RMCTree.AddEventListener( this );
		}	

		/// <summary>
		/// クリーンアップではRMCTreeから抜けるの忘れないで
		/// </summary>
		protected override void Dispose( bool disposing ){
			if(disposing ){
				if(components != null){
					components.Dispose();
				}
				
				// The state is saved while the nodes still exist, because the save reads the
				// expanded flag and index from each RMC node under the root.
				SaveRMCTreeState();
     			_parentFactory.OnDisposedControl(this);
				// Unregistering stops Updated from rebuilding a disposed control.
				AlEnv.RMCTree.RemoveEventListener(this);
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// DBからRMCTreeStateを読み込む
		/// </summary>
		private void LoadRMCTreeState(){
			// Replaces the whole table; the session is closed in finally even if the load throws.
			AlexDBSession alexDB = null;
			try{
				alexDB = AlexDB.CreateSession();
				IAlexDAO dao = Tallelio.Alex.Data.AlexDB.CreateAlexDAO(alexDB);
				_treeState = dao.LoadRMCTreeState();
			}finally{
				if(alexDB != null) alexDB.Close();
			}
			
		}
		
		/// <summary>
		/// ツリーの状態をDBに保存する
		/// </summary>
		private void SaveRMCTreeState(){
			RMCTreeNodeState newState = null;
			// Reads only the root's direct children, so port nodes and nodes with other tags add
			// nothing.
			foreach(Node node in _treeView.Nodes[0].Nodes){
				if(!(node.Tag is RMC)) continue;
				RMC rmc = node.Tag as RMC;
				
				if(_treeState.ContainsKey(rmc.ObjectID)){
					RMCTreeNodeState state = _treeState[rmc.ObjectID] as RMCTreeNodeState;
					state.IsExpanded = node.Expanded;
					// The position is the node's index under the root; with three RMCs it is 0, 1
					// or 2.
					state.Position = node.Index;
				}else{
					newState = new RMCTreeNodeState();
					newState.IsExpanded = node.Expanded;
					newState.Position = node.Index;
					
					// Entries are only updated or added, so an RMC no longer in the tree keeps its
					// old entry in the saved table.
					_treeState.Add(rmc.ObjectID, newState);
				}
			}
			
			AlexDBSession alexDB = null;
			try{
				alexDB = AlexDB.CreateSession();
				IAlexDAO dao = Tallelio.Alex.Data.AlexDB.CreateAlexDAO(alexDB);
				dao.SaveRMCTreeState(_treeState);
			}finally{
				if(alexDB != null) alexDB.Close();
			}
		}		

		#region コンポーネント デザイナで生成されたコード 
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this._treeView = new Crownwood.DotNetMagic.Controls.TreeControl();
			this.SuspendLayout();
			// 
			// _treeView
			// 
			this._treeView.Dock = System.Windows.Forms.DockStyle.Fill;
			this._treeView.FocusNode = null;
			this._treeView.GroupColoring = Crownwood.DotNetMagic.Controls.GroupColoring.GradientColor;
			this._treeView.GroupFont = new System.Drawing.Font("MS UI Gothic", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.World);
			this._treeView.HotBackColor = System.Drawing.Color.Empty;
			this._treeView.HotForeColor = System.Drawing.Color.Empty;
			this._treeView.Location = new System.Drawing.Point(0, 0);
			this._treeView.Name = "_treeView";
			this._treeView.SelectedNode = null;
			this._treeView.SelectedNoFocusBackColor = System.Drawing.SystemColors.Control;
			this._treeView.Size = new System.Drawing.Size(408, 304);
			this._treeView.TabIndex = 0;
			this._treeView.Text = "RMCリスト";
			this._treeView.MouseUp += new System.Windows.Forms.MouseEventHandler(this.OnMouseUp);
			// 
			// RMCTreeViewControl
			// 
			this.Controls.Add(this._treeView);
			this.Name = "RMCTreeViewControl";
			this.Size = new System.Drawing.Size(408, 304);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// 再描画
		/// </summary>
		public void Updated(AlexObject obj){
			// Any change reported for the RMCTree rebuilds the whole tree, so selection is not
			// kept; saved expansion comes back from _treeState.
			if(obj is RMCTree){
				_treeView.Nodes.Clear();
				FillTree();
			}
		}

		/// <summary>
		/// ツリー構造を塗るべし
		/// </summary>
		private void FillTree(){
			AlEnv.RMCTree.ApplyVisitor(new TreeNodeAdder(this));
		}

		private void OnMouseUp(object sender, MouseEventArgs args) {
			if(args.Button!=MouseButtons.Right) return;

			//クリックした対象は？
			FeatureTarget ft = FeatureTarget.MotherTree;
			ArrayList objList = new ArrayList();
			foreach(Node node in _treeView.SelectedNodes){
				if(node.Tag==null)continue;
				if(node.Tag is RMC){
					if(ft==FeatureTarget.MotherTree)
						ft = FeatureTarget.RMC;
					else if(ft==FeatureTarget.RMC)
						;// ok
					else
						return;
				}else if(node.Tag is RMCPort){
					if(ft==FeatureTarget.MotherTree)
						ft = FeatureTarget.Port;
					else if(ft==FeatureTarget.Port)
						;
					else
						return;
				}
				
				// A tag that is neither an RMC nor a port is still added but does not change the
				// menu kind.
				objList.Add( node.Tag );
			}
			// An empty or untagged selection shows no menu.
			if( objList.Count <= 0 ) return;
			
			AlexObject[] array = (AlexObject[])objList.ToArray(typeof(AlexObject));
			// The menu is built for the kind found and then adjusted with the same objects, which
			// lets factories such as the log factories enable or disable their items.
			AlPopupMenu menu = AlEnv.Features.CreateContextMenu(ft,array);
			AlEnv.Features.AdjustMenu(menu,array);
			
			//Place the pop-up on the tree
			menu.TrackPopup( _treeView.PointToScreen( new Point(args.X, args.Y) ));
		}
		

		#region IAlSingletonView メンバ

		public Control ViewControl
		{
			get { return this; }
		}

		public void AttachViewMenu(IViewCommonMenus menus)
		{
		}

		public void DetachViewMenu(IViewCommonMenus menus)
		{
		}

		public string AlexViewName
		{
			get { return "rmc-tree-view"; }
		}
		#endregion

		private void _treeView_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e) {
			// リネーム
			if(e.Modifiers == Keys.None && e.KeyCode == Keys.F2){
				// Only a single selected RMC node enters rename mode. The key is marked handled
				// even when nothing is edited, so F2 never reaches the control's default handling.
				if(_treeView.SelectedNodes.Count == 1){
					Node node = _treeView.SelectedNodes[0];
					if(node.Tag is RMC)				// RMCノードのみ
						node.BeginEdit();
				}
				e.Handled = true;
				
			// 削除
			}else if(e.Modifiers == Keys.None && e.KeyCode == Keys.Delete){
				if(_treeView.SelectedNodes.Count >= 1 && IsAllRMCNode(_treeView.SelectedNodes)){
					// The RMCs are copied out first because the selection is cleared before they
					// are deleted.
					RMC[] rmcs = new RMC[_treeView.SelectedNodes.Count];
					for(int i = 0; i < _treeView.SelectedNodes.Count; i++){
						rmcs[i] = _treeView.SelectedNodes[i].Tag as RMC;
					}
					
					// ここでDeSelectしとかないと、treeviewが落ちる
					_treeView.DeselectAll();
					CommanderUtil.DeleteRMC(rmcs);
				}
				e.Handled = true;
			}
		}
		
		/// <summary>
		/// 全部のノードはRMCですか? 
		/// </summary>
		private bool IsAllRMCNode(SelectedNodeCollection nodes){
			// Returns true for an empty collection, so the caller checks the count separately.
			bool ret = true;
			for(int i = 0; i < nodes.Count; i++){
				if(!(nodes[i].Tag is RMC)){
					ret = false;
					break;
				}
			}
			return ret;
		}

		private void _treeView_AfterLabelEdit(TreeControl tc, Crownwood.DotNetMagic.Controls.LabelEditEventArgs e) {
			// A null, empty or whitespace-only label cancels the edit and keeps the old text.
			if (e.Label == null || e.Label.Trim().Length == 0) {
				e.Cancel = true;
				return ;
			}
			
			if(e.Node.Tag is RMC){
				RMC rmc = (RMC)e.Node.Tag;
				// The label is stored exactly as typed, so surrounding spaces are kept even though
				// only the trimmed text is tested.
				rmc.Name = e.Label;
				// Saved at once, so the new name is still there after a restart.
				AlexDBSession alexDB = AlexDB.CreateSession();
				try{
					AlexDB.CreateAlexDAO(alexDB).SaveRMC(rmc);
				}finally{
					alexDB.Close();
				}
				// The refresh lets listeners rebuild from the renamed object; this view then
				// recreates all of its nodes.
				AlEnv.RMCTree.Refresh();
			} else {
				// Non-RMC nodes never keep an edited label.
				e.Cancel = true;
			}
		}
		
		private void rmcNode_ExpandedChanged(object sender, EventArgs e){
			Node node = (Node)sender;
			// This handler is attached only to RMC nodes, so the cast holds.
			RMC rmc = (RMC)node.Tag;

			if(_treeState.ContainsKey(rmc.ObjectID)){
				RMCTreeNodeState state = _treeState[rmc.ObjectID] as RMCTreeNodeState;
				state.IsExpanded = node.Expanded;
			}else{
				// A new entry gets only the expanded flag; its position is filled in when the
				// state is saved on dispose.
				RMCTreeNodeState newInfo = new RMCTreeNodeState();
				newInfo.IsExpanded = node.Expanded;
				_treeState.Add(rmc.ObjectID,newInfo);
			}
		}
	}
}
