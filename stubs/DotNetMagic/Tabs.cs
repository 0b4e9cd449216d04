// Stand-in written for this project in place of the Crownwood.DotNetMagic library (tabbed document area), with one tab group.
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Menus;

namespace Crownwood.DotNetMagic.Controls
{
	public enum VisualAppearance { MultiDocument }

	public enum OfficeStyle { Selection }

	// A page: either hosts a control (document tabs) or is itself the panel (wizard pages).
	public class TabPage : Panel
	{
		readonly Control _control;
		readonly ImageList _imageList;
		readonly int _imageIndex = -1;

		public TabPage()
		{
		}

		public TabPage(string title, Control control, ImageList imageList, int imageIndex)
		{
			Title = title;
			_control = control;
			_imageList = imageList;
			_imageIndex = imageIndex;
			if (control != null)
			{
				control.Dock = DockStyle.Fill;
				Controls.Add(control);
			}
		}

		public string Title { get; private set; }
		public Control Control { get { return _control; } }
		public bool Selected { get; set; }
		/// <summary>
		/// ToolTip and the colour setters below are ignored in this stub, unlike DotNetMagic, where
		/// they set the tab's tooltip and its colours.
		/// </summary>
		public string ToolTip { set { } }
		public Color InactiveBackColor { set { } }
		public Color InactiveTextBackColor { set { } }
		public Color InactiveTextColor { set { } }
		public Color SelectBackColor { set { } }
		public Color SelectTextBackColor { set { } }
		public Color SelectTextColor { set { } }

		internal Image GetImage(ImageList fallback)
		{
			ImageList list = _imageList ?? fallback;
			return list != null && _imageIndex >= 0 && _imageIndex < list.Images.Count ? list.Images[_imageIndex] : null;
		}

		internal void Display(bool show)
		{
			Visible = show;
			if (_control != null)
				_control.Visible = show;
		}
	}

	public class TabPageCollection : CollectionBase
	{
		readonly TabControl _owner;

		internal TabPageCollection(TabControl owner)
		{
			_owner = owner;
		}

		public TabPage Add(TabPage value)
		{
			List.Add(value);
			return value;
		}

		public void Remove(TabPage value)
		{
			List.Remove(value);
		}

		internal TabPage this[int index] { get { return (TabPage)List[index]; } }
		internal bool Contains(TabPage page) { return List.Contains(page); }
		protected override void OnInsertComplete(int index, object value) { _owner.PageAdded((TabPage)value); }
		protected override void OnRemoveComplete(int index, object value) { _owner.PageRemoved((TabPage)value, index); }
	}

	// Tab strip (selection, close button, right-click menu) above the selected page.
	public class TabControl : Panel
	{
		readonly TabPageCollection _pages;
		readonly ToolStrip _strip = new ToolStrip();
		readonly Panel _body = new Panel();
		TabPage _selected;
		ImageList _imageList;

		public TabControl()
		{
			_pages = new TabPageCollection(this);
			_strip.GripStyle = ToolStripGripStyle.Hidden;
			_strip.Dock = DockStyle.Top;
			_body.Dock = DockStyle.Fill;
			Controls.Add(_body);
			Controls.Add(_strip);
			RebuildStrip();
		}

		internal event Action<TabPage> PageChanged;
		internal event Action<TabPage> CloseRequest;
		internal event Action<TabPage, Point> ContextRequest;

		internal TabPageCollection TabPages { get { return _pages; } }
		public ImageList ImageList { set { _imageList = value; RebuildStrip(); } }
		/// <summary>
		/// The appearance, offset, border, arrow and shrink setters are ignored in this stub,
		/// unlike DotNetMagic, where they change how tabs are laid out and drawn.
		/// </summary>
		public VisualAppearance Appearance { set { } }
		public int ControlBottomOffset { set { } }
		public int ControlLeftOffset { set { } }
		public int ControlRightOffset { set { } }
		public int ControlTopOffset { set { } }
		public bool IDEPixelBorder { set { } }
		public bool OfficeHeaderBorder { set { } }
		public bool OfficePixelBorder { set { } }
		public OfficeStyle OfficeStyle { set { } }
		public bool ShowArrows { set { } }
		public bool ShrinkPagesToFit { set { } }

		public int SelectedIndex { set { SelectedTab = value >= 0 && value < _pages.Count ? _pages[value] : null; } }

		public TabPage SelectedTab
		{
			get { return _selected; }
			set
			{
				if (value != _selected && value != null && _pages.Contains(value))
					SetSelected(value);
			}
		}

		internal void PageAdded(TabPage page)
		{
			page.Dock = DockStyle.Fill;
			page.Display(false);
			_body.Controls.Add(page);
			RebuildStrip();
			if (page.Selected || _selected == null)
				SetSelected(page);
		}

		// Removing the selected page selects its neighbour and raises PageChanged (null when none is left).
		internal void PageRemoved(TabPage page, int index)
		{
			page.Display(false);
			page.Selected = false;
			_body.Controls.Remove(page);
			RebuildStrip();
			if (page == _selected)
			{
				_selected = null;
				SetSelected(_pages.Count == 0 ? null : _pages[Math.Min(index, _pages.Count - 1)]);
			}
		}

		void SetSelected(TabPage page)
		{
			if (_selected != null)
			{
				_selected.Display(false);
				_selected.Selected = false;
			}
			_selected = page;
			if (page != null)
			{
				page.Selected = true;
				page.Display(true);
			}
			foreach (ToolStripItem item in _strip.Items)
			{
				ToolStripButton b = item as ToolStripButton;
				if (b.Tag != null)
					b.Checked = b.Tag == page;
				else
					b.Enabled = page != null;
			}
			if (PageChanged != null)
				PageChanged(page);
		}

		// Strip actions that may remove pages are posted, so no strip item is removed inside its own event.
		void RebuildStrip()
		{
			_strip.Items.Clear();
			ToolStripButton close = new ToolStripButton("\u00d7");
			close.Alignment = ToolStripItemAlignment.Right;
			close.Enabled = _selected != null;
			close.Click += delegate { Post(delegate { if (_selected != null && CloseRequest != null) CloseRequest(_selected); }); };
			_strip.Items.Add(close);
			foreach (TabPage p in _pages)
			{
				TabPage page = p;
				ToolStripButton tab = new ToolStripButton(p.Title, p.GetImage(_imageList));
				tab.Tag = page;
				tab.Checked = page == _selected;
				tab.MouseDown += delegate(object s, MouseEventArgs e)
				{
					SelectedTab = page;
					Point at = Cursor.Position;
					if (e.Button == MouseButtons.Right)
						Post(delegate { if (ContextRequest != null) ContextRequest(page, at); });
				};
				_strip.Items.Add(tab);
			}
		}

		void Post(MethodInvoker action)
		{
			if (IsHandleCreated)
				BeginInvoke(action);
			else
				action();
		}
	}

	public abstract class TabGroupBase
	{
	}

	public class TabGroupSequence : TabGroupBase
	{
		readonly TabGroupBase[] _children;

		internal TabGroupSequence(params TabGroupBase[] children)
		{
			_children = children;
		}

		public TabGroupBase this[int index] { get { return _children[index]; } }
	}

	public class TabGroupLeaf : TabGroupBase
	{
		readonly TabControl _tabControl = new TabControl();

		public TabControl TabControl { get { return _tabControl; } }
		public TabPageCollection TabPages { get { return _tabControl.TabPages; } }
	}

	public class TGCloseRequestEventArgs
	{
		internal TGCloseRequestEventArgs(TabPage page)
		{
			TabPage = page;
		}

		public TabPage TabPage { get; private set; }
		public bool Cancel { get; set; }
	}

	public class TGContextMenuEventArgs : TGCloseRequestEventArgs
	{
		internal TGContextMenuEventArgs(TabPage page, PopupMenu menu) : base(page)
		{
			ContextMenu = menu;
		}

		public PopupMenu ContextMenu { get; private set; }
	}

	// Document area with a single tab group (leaf); groups are never split.
	public class TabbedGroups : UserControl
	{
		public delegate void PageChangeHandler(TabbedGroups tg, TabPage tp);
		public delegate void PageCloseRequestHandler(TabbedGroups tg, TGCloseRequestEventArgs e);
		public delegate void PageContextMenuHandler(TabbedGroups tg, TGContextMenuEventArgs e);
		public delegate void TabControlCreatedHandler(TabbedGroups tg, TabControl tc);

		readonly TabGroupLeaf _leaf = new TabGroupLeaf();
		readonly TabGroupSequence _root;
		string _closeText = "&Close";

		public TabbedGroups()
		{
			_root = new TabGroupSequence(_leaf);
			TabControl tc = _leaf.TabControl;
			tc.Dock = DockStyle.Fill;
			Controls.Add(tc);
			tc.PageChanged += delegate(TabPage p) { if (PageChanged != null) PageChanged(this, p); };
			tc.CloseRequest += RequestClose;
			tc.ContextRequest += ShowContextMenu;
		}

		public event PageChangeHandler PageChanged;
		public event PageCloseRequestHandler PageCloseRequest;
		public event PageContextMenuHandler PageContextMenu;
		// The only tab control is made by the constructor, before anyone can subscribe; so this is never raised.
		public event TabControlCreatedHandler TabControlCreated { add { } remove { } }

		public TabGroupLeaf ActiveLeaf { get { return _leaf; } }
		public TabPage ActiveTabPage { get { return _leaf.TabControl.SelectedTab; } }
		public TabGroupSequence RootSequence { get { return _root; } }
		public ImageList ImageList { set { _leaf.TabControl.ImageList = value; } }
		public string CloseMenuText { set { _closeText = value; } }
		/// <summary>
		/// These setters, down to the last shortcut, are ignored in this stub. In DotNetMagic they
		/// set key handling, drawing style, the resize bar, and the keys and menu texts for moving
		/// and splitting pages.
		/// </summary>
		public bool AtLeastOneLeaf { set { } }
		public bool IgnoreKeys { set { } }
		public VisualStyle Style { set { } }
		public TabGroupLeaf ProminentLeaf { set { } }
		public Color ResizeBarColor { set { } }
		public string MoveNextMenuText { set { } }
		public string MovePreviousMenuText { set { } }
		public string NewHorizontalMenuText { set { } }
		public string NewVerticalMenuText { set { } }
		public Shortcut CloseShortcut { set { } }
		public Shortcut MoveNextShortcut { set { } }
		public Shortcut MovePreviousShortcut { set { } }
		public Shortcut ProminentShortcut { set { } }
		public Shortcut RebalanceShortcut { set { } }
		public Shortcut SplitHorizontalShortcut { set { } }
		public Shortcut SplitVerticalShortcut { set { } }

		public TabGroupLeaf FirstLeaf() { return _leaf; }
		public TabGroupLeaf NextLeaf(TabGroupLeaf current) { return null; }
		public TabGroupLeaf LeafForPage(TabPage page) { return _leaf.TabPages.Contains(page) ? _leaf : null; }

		void RequestClose(TabPage page)
		{
			TGCloseRequestEventArgs e = new TGCloseRequestEventArgs(page);
			if (PageCloseRequest != null)
				PageCloseRequest(this, e);
			if (!e.Cancel)
				_leaf.TabPages.Remove(page);
		}

		void ShowContextMenu(TabPage page, Point screen)
		{
			PopupMenu menu = new PopupMenu();
			MenuCommand close = new MenuCommand(_closeText);
			close.Click += delegate { RequestClose(page); };
			menu.MenuCommands.Add(close);
			TGContextMenuEventArgs e = new TGContextMenuEventArgs(page, menu);
			if (PageContextMenu != null)
				PageContextMenu(this, e);
			if (!e.Cancel)
				menu.TrackPopup(screen);
		}
	}
}
