// Stand-in written for this project in place of the Crownwood.DotNetMagic library (tree), a multi-select wrapper over the WinForms TreeView.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
	public enum SelectMode { MultiSelect }

	public enum ClickExpandAction { None, Toggle }

	public enum LineBoxVisibility { NoLines }

	public enum GroupColoring { GradientColor }

	public enum TreeControlStyles { OutlookExpress }

	public delegate void LabelEditEventHandler(TreeControl tc, LabelEditEventArgs e);

	public class CancelNodeEventArgs : CancelEventArgs
	{
		internal CancelNodeEventArgs(Node node)
		{
			Node = node;
		}

		public Node Node { get; private set; }
	}

	public class LabelEditEventArgs : CancelNodeEventArgs
	{
		internal LabelEditEventArgs(Node node, string label) : base(node)
		{
			Label = label;
		}

		public string Label { get; private set; }
	}

	// A node; Expanded is kept here, so it holds even while the node has no children yet.
	public class Node : Component
	{
		internal readonly TreeNode Item = new TreeNode();
		readonly NodeCollection _nodes;
		bool _expanded;

		public Node()
		{
			Item.Tag = this;
			_nodes = new NodeCollection(this, Item.Nodes);
		}

		public event EventHandler ExpandedChanged;

		internal NodeCollection Owner { get; set; }
		public NodeCollection Nodes { get { return _nodes; } }
		public object Tag { get; set; }
		public bool Selectable { get; set; } = true;
		public string Text { set { Item.Text = value; } }
		public int ImageIndex { set { Item.ImageIndex = Item.SelectedImageIndex = value; } }
		public int SelectedImageIndex { set { Item.SelectedImageIndex = value; } }
		public int Index { get { return Owner == null ? -1 : Owner.IndexOf(this); } }

		public bool Expanded
		{
			get { return _expanded; }
			set
			{
				if (_expanded == value)
					return;
				_expanded = value;
				ApplyExpanded();
				if (ExpandedChanged != null)
					ExpandedChanged(this, EventArgs.Empty);
			}
		}

		public void Expand()
		{
			Expanded = true;
		}

		public void BeginEdit()
		{
			TreeControl tc = Item.TreeView == null ? null : Item.TreeView.Parent as TreeControl;
			if (tc != null)
				tc.BeginEdit(this);
		}

		internal void ApplyExpanded()
		{
			if (Item.Nodes.Count == 0 || Item.TreeView == null || Item.IsExpanded == _expanded)
				return;
			if (_expanded)
				Item.Expand();
			else
				Item.Collapse();
		}
	}

	public class NodeCollection : CollectionBase
	{
		readonly Node _parent;
		readonly TreeNodeCollection _items;

		internal NodeCollection(Node parent, TreeNodeCollection items)
		{
			_parent = parent;
			_items = items;
		}

		public Node this[int index] { get { return (Node)List[index]; } }

		public Node Add(Node value)
		{
			List.Add(value);
			return value;
		}

		internal int IndexOf(Node node) { return List.IndexOf(node); }

		protected override void OnInsertComplete(int index, object value)
		{
			Node n = (Node)value;
			n.Owner = this;
			_items.Insert(index, n.Item);
			ApplyAll(n);
			if (_parent != null)
				_parent.ApplyExpanded();
		}

		protected override void OnRemoveComplete(int index, object value)
		{
			((Node)value).Owner = null;
			((Node)value).Item.Remove();
		}

		protected override void OnClear()
		{
			foreach (Node n in InnerList)
				n.Owner = null;
			_items.Clear();
		}

		static void ApplyAll(Node n)
		{
			foreach (Node c in n.Nodes)
				ApplyAll(c);
			n.ApplyExpanded();
		}
	}

	public class SelectedNodeCollection : CollectionBase
	{
		public Node this[int index] { get { return (Node)List[index]; } }
		internal void Add(Node n) { List.Add(n); }
		internal void Remove(Node n) { List.Remove(n); }
		internal bool Contains(Node n) { return List.Contains(n); }
		internal Node[] ToArray() { return (Node[])InnerList.ToArray(typeof(Node)); }
	}

	// Ctrl+click toggles, Shift+click selects a range; label editing only through Node.BeginEdit.
	public class TreeControl : Control
	{
		readonly TreeView _tv = new TreeView();
		readonly NodeCollection _nodes;
		readonly SelectedNodeCollection _selected = new SelectedNodeCollection();
		Node _anchor;
		bool _editAllowed;

		public TreeControl()
		{
			_nodes = new NodeCollection(null, _tv.Nodes);
			_tv.Dock = DockStyle.Fill;
			_tv.LabelEdit = true;
			_tv.DrawMode = TreeViewDrawMode.OwnerDrawText;
			_tv.DrawNode += OnTreeDrawNode;
			Controls.Add(_tv);
			_tv.KeyDown += delegate(object s, KeyEventArgs e) { OnKeyDown(e); };
			_tv.MouseUp += delegate(object s, MouseEventArgs e) { OnMouseUp(e); };
			_tv.MouseDown += OnTreeMouseDown;
			_tv.BeforeSelect += delegate(object s, TreeViewCancelEventArgs e) { e.Cancel = !N(e.Node).Selectable; };
			_tv.AfterSelect += delegate(object s, TreeViewEventArgs e) { if (e.Action == TreeViewAction.ByKeyboard) SelectOnly(N(e.Node)); };
			_tv.AfterExpand += delegate(object s, TreeViewEventArgs e) { if (e.Node.TreeView != null) N(e.Node).Expanded = true; };
			_tv.AfterCollapse += delegate(object s, TreeViewEventArgs e) { if (e.Node.TreeView != null) N(e.Node).Expanded = false; };
			_tv.BeforeLabelEdit += delegate(object s, NodeLabelEditEventArgs e) { e.CancelEdit = !_editAllowed; _editAllowed = false; };
			_tv.AfterLabelEdit += OnTreeAfterLabelEdit;
		}

		public event LabelEditEventHandler AfterLabelEdit;

		public NodeCollection Nodes { get { return _nodes; } }
		public ImageList ImageList { set { _tv.ImageList = value; } }
		public LineBoxVisibility LineVisibility { set { _tv.ShowLines = value != LineBoxVisibility.NoLines; } }
		public Node FocusNode { set { _tv.SelectedNode = value == null ? null : value.Item; } }
		/// <summary>
		/// The mode is ignored in this stub, so the tree always handles Ctrl and Shift clicks as
		/// multi-select, whatever is set; the library applies the mode it is given.
		/// </summary>
		public SelectMode SelectMode { set { } }
		/// <summary>
		/// Both expand actions are ignored here. A click only selects, and expanding follows the
		/// plain TreeView (the plus/minus box or a double click), while the library uses the action
		/// that is set.
		/// </summary>
		public ClickExpandAction ClickExpand { set { } }
		public ClickExpandAction DoubleClickExpand { set { } }
		/// <summary>
		/// The group and hot-tracking setters from here down store nothing in this stub, so they
		/// leave the look unchanged; the library draws groups and hot items with them.
		/// </summary>
		public bool GroupArrows { set { } }
		public bool GroupAutoAllocate { set { } }
		public bool GroupAutoCollapse { set { } }
		public bool GroupImageBox { set { } }
		public GroupColoring GroupColoring { set { } }
		public Font GroupFont { set { } }
		public Color HotBackColor { set { } }
		public Color HotForeColor { set { } }
		public Color SelectedNoFocusBackColor { set { } }
		/// <summary>
		/// The style is ignored, and nodes are drawn by OnTreeDrawNode alone, whereas the library
		/// restyles the whole control.
		/// </summary>
		public void SetTreeControlStyle(TreeControlStyles style) { }

		public Node SelectedNode
		{
			set
			{
				DeselectAll();
				if (value != null)
					SelectOnly(value);
			}
		}

		// Nodes no longer in the tree (after Clear or Remove) drop out of the selection.
		public SelectedNodeCollection SelectedNodes
		{
			get
			{
				for (int i = _selected.Count - 1; i >= 0; i--)
					if (_selected[i].Item.TreeView != _tv)
						_selected.RemoveAt(i);
				return _selected;
			}
		}

		public void DeselectAll()
		{
			foreach (Node n in _selected.ToArray())
				Mark(n, false);
			_tv.SelectedNode = null;
		}

		internal void BeginEdit(Node n)
		{
			_editAllowed = true;
			n.Item.BeginEdit();
		}

		static Node N(TreeNode item) { return (Node)item.Tag; }

		void Mark(Node n, bool selected)
		{
			if (selected)
				_selected.Add(n);
			else
				_selected.Remove(n);
			_tv.Invalidate();
		}

		void SelectOnly(Node n)
		{
			foreach (Node o in _selected.ToArray())
				Mark(o, false);
			Mark(n, true);
			_anchor = n;
			_tv.SelectedNode = n.Item;
		}

		// Selection is drawn from SelectedNodes, not from the TreeView's single selected node.
		void OnTreeDrawNode(object sender, DrawTreeNodeEventArgs e)
		{
			bool selected = _selected.Contains(N(e.Node));
			if (selected)
				e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
			TextRenderer.DrawText(e.Graphics, e.Node.Text, _tv.Font, e.Bounds, selected ? SystemColors.HighlightText : _tv.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.NoPrefix);
		}

		void OnTreeMouseDown(object sender, MouseEventArgs e)
		{
			TreeViewHitTestInfo hit = _tv.HitTest(e.Location);
			// A right click selects even a node that is not selectable (the root), so its context menu acts on it.
			if (hit.Node == null || hit.Location == TreeViewHitTestLocations.PlusMinus || !N(hit.Node).Selectable && e.Button != MouseButtons.Right)
				return;
			Node n = N(hit.Node);
			if ((ModifierKeys & Keys.Control) != 0)
			{
				Mark(n, !_selected.Contains(n));
				_anchor = n;
			}
			else if ((ModifierKeys & Keys.Shift) != 0 && _anchor != null && _anchor.Item.TreeView == _tv)
			{
				TreeNode a = _anchor.Item, b = n.Item;
				if (a.Bounds.Y > b.Bounds.Y)
				{
					a = b;
					b = _anchor.Item;
				}
				foreach (Node o in _selected.ToArray())
					Mark(o, false);
				for (TreeNode t = a; t != null; t = t.NextVisibleNode)
				{
					if (N(t).Selectable)
						Mark(N(t), true);
					if (t == b)
						break;
				}
			}
			else if (e.Button != MouseButtons.Right || !_selected.Contains(n))
				SelectOnly(n);
			_tv.SelectedNode = _selected.Contains(n) ? n.Item : null;
		}

		// The event is raised after the TreeView has finished the edit, so handlers may rebuild the tree.
		void OnTreeAfterLabelEdit(object sender, NodeLabelEditEventArgs e)
		{
			e.CancelEdit = true;
			Node n = N(e.Node);
			string label = e.Label;
			BeginInvoke((MethodInvoker)delegate
			{
				LabelEditEventArgs args = new LabelEditEventArgs(n, label);
				if (AfterLabelEdit != null)
					AfterLabelEdit(this, args);
				if (!args.Cancel && label != null)
					n.Item.Text = label;
			});
		}
	}
}
