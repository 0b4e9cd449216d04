/*
 * Hosts every view of the application in one main window: a tabbed document area in the centre and
 * docking panes around it, with a menu bar on top and a status bar below. AddView places a view by
 * its requested position, and ShowPane later shows, selects or hides it. ShowPane looks first
 * among docking contents, then among live tab pages, then in a cache of added tab pages so that a
 * hidden tab can be restored. When the selected tab changes, a nested adapter hands the shared
 * Edit and Console menu items from the old view to the new one. The constructor must run before
 * InitializeUI, which builds the menus, creates the startup views and restores the saved window
 * bounds. Visibility, size and location of named singleton views are written back to
 * ContainerEnv.Options as they change.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Remoting;
using Crownwood.DotNetMagic.Common;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Controls.Command;
using Crownwood.DotNetMagic.Menus;

using Tallelio;
using Tallelio.Alex.Features;
using Tallelio.Alex.Views;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Objects;
using Tallelio.Alex.RMCCommander.Views;

using TabPage = Crownwood.DotNetMagic.Controls.TabPage;
using TabControl = Crownwood.DotNetMagic.Controls.TabControl;

namespace Tallelio.Alex.Container
{
	/// <summary>
	/// Several handlers below call ShowPane and SetWindowCaption through AlEnv.AlexContainer rather
	/// than directly on this instance, so they depend on that reference being set up elsewhere.
	/// </summary>
	internal class AlFrame : System.Windows.Forms.Form, IAlexContainer
	{
		#region Custom WndProc message definition
		/// <summary>
		/// Private window message id sent to this frame's own handle by AsyncShowPane; WndProc
		/// matches it and then uses WParam to choose the operation.
		/// </summary>
		private const int WM_ALEX_ASYNCFUNCTION = 0x0402;

		/// <summary>
		/// WParam value for WM_ALEX_ASYNCFUNCTION that makes WndProc call ShowPane with the stored
		/// _asyncTargetControl and _asyncShowControl.
		/// </summary>
		private const int SHOWCONTROL = 1;
		#endregion

		#region Private variables
		/// <summary>
		/// Created in the constructor with this form as host. OuterControl is the status bar and
		/// InnerControl is _tg, so docked panes are laid out between those two controls.
		/// </summary>
		private Crownwood.DotNetMagic.Docking.DockingManager _manager;
		private Crownwood.DotNetMagic.Controls.TabbedGroups _tg;
		/// <summary>
		/// Holds every TabPage that AddView has created for an inner view. Hiding a tab removes it
		/// from its leaf but not from this list, which is what lets ShowPane(c, true) bring it
		/// back. In this class, entries leave the list only in WndProc after an asynchronous hide.
		/// </summary>
		private ArrayList _cachedTabPages = null;

		private System.Windows.Forms.StatusBar _statusBar;
		private System.Windows.Forms.StatusBarPanel _textStatusBarPanel;
		private MenuControl _mainMenu;

		private MenuCommand _menuBar;
		private MenuCommand _menuFile;
		private MenuCommand _menuSaveAs;
		private MenuCommand _menuEdit;
		private MenuCommand _menuCopy;
		private MenuCommand _menuPaste;
		private MenuCommand _menuSelectAll;
		private MenuCommand _menuRefresh;
		private MenuCommand _menuConsole;
		private MenuCommand _menuNewLine;
		private MenuCommand _menuNewLine_CR;
		private MenuCommand _menuNewLine_LF;
		private MenuCommand _menuNewLine_CRLF;
		private MenuCommand _menuEncoding;
		private MenuCommand _menuEncoding_ISO_8859_1;
		private MenuCommand _menuEncoding_EUC_JP;
		private MenuCommand _menuEncoding_Shift_JIS;
		private MenuCommand _menuEncoding_UTF8;
		private MenuCommand _menuLocalEcho;
		private MenuCommand _menuResetTerminal;
		private MenuCommand _menuQuit;
		private MenuCommand _menuView;
		private MenuCommand _menuTool;
		private MenuCommand _menuBarTool;
		private MenuCommand _menuOption;
		private MenuCommand _menuHelp;
		private MenuCommand _menuOpenHelp;
		private MenuCommand _menuAboutBox;
		
		/// <summary>
		/// Assigned only in InitializeUI, after the startup views have been added. It is the object
		/// passed to every view's AttachViewMenu and DetachViewMenu.
		/// </summary>
		private AlFrameViewCommonMenus _viewCommonMenus;

		/// <summary>
		/// The tab that was selected before the current one. PageChanged uses it to detach the old
		/// view's menu handlers. OnPageCloseRequest clears it after detaching, so the closing view
		/// is not detached a second time.
		/// </summary>
		private TabPage _prevTabPage = null;
		/// <summary>
		/// Window bounds in the Normal state only. OnResize and OnMove skip updates while the
		/// window is maximized or minimized, so the value saved at closing is the restore
		/// rectangle.
		/// </summary>
		private Rectangle _savedBounds;

		/// <summary>
		/// Arguments for the pending asynchronous ShowPane. AsyncShowPane stores them just before
		/// sending the message, and WndProc reads them when it handles that message.
		/// </summary>
		private Control _asyncTargetControl = null;
		private bool _asyncShowControl;
		#endregion

		#region ViewCommonMenus inner class
		/// <summary>
		/// Adapter implementing IViewCommonMenus over the frame's private MenuCommand fields. Each
		/// member adds or removes one handler, or reads or writes Enabled on one item. A view
		/// receives it in AttachViewMenu and DetachViewMenu and must remove exactly what it added;
		/// otherwise its handlers keep firing after another view has taken the selection.
		/// </summary>
		private class AlFrameViewCommonMenus : IViewCommonMenus
		{
			private AlFrame _frame;

			/// <summary>
			/// Private parameterless constructor, so an adapter cannot be made without a frame to
			/// forward to.
			/// </summary>
			private AlFrameViewCommonMenus()
			{
			}

			public AlFrameViewCommonMenus(AlFrame frame)
			{
				_frame = frame;
			}

			/// <summary>
			/// Event subscription is multicast. Adding the same delegate twice makes it run twice
			/// per click, and each Remove call takes away only one occurrence.
			/// </summary>
			public void AddMenuSaveAsClickHandler(EventHandler e)				{ _frame._menuSaveAs.Click += e; }
			public void AddMenuCopyClickHandler(EventHandler e)					{ _frame._menuCopy.Click += e; }
			public void AddMenuPasteClickHandler(EventHandler e)				{ _frame._menuPaste.Click += e; }
			public void AddMenuSelectAllClickHandler(EventHandler e)			{ _frame._menuSelectAll.Click += e; }
			public void AddMenuRefreshClickHandler(EventHandler e)				{ _frame._menuRefresh.Click += e; }

			public void RemoveMenuSaveAsClickHandler(EventHandler e)			{ _frame._menuSaveAs.Click -= e; }
			public void RemoveMenuCopyClickHandler(EventHandler e)				{ _frame._menuCopy.Click -= e; }
			public void RemoveMenuPasteClickHandler(EventHandler e)				{ _frame._menuPaste.Click -= e; }
			public void RemoveMenuSelectAllClickHandler(EventHandler e)			{ _frame._menuSelectAll.Click -= e; }
			public void RemoveMenuRefreshClickHandler(EventHandler e)			{ _frame._menuRefresh.Click -= e; }

			/// <summary>
			/// The Console submenu items accept both Click and Update handlers, so the attached
			/// view can also refresh their state. The Save As, Copy, Paste, Select All and Refresh
			/// items above accept only Click handlers.
			/// </summary>
			public void AddMenuLocalEchoClickHandler(EventHandler e)			{ _frame._menuLocalEcho.Click += e; }
			public void AddMenuLocalEchoUpdateHandler(EventHandler e)			{ _frame._menuLocalEcho.Update += e; }
			public void AddMenuEncoding_ISO_8859_1ClickHandler(EventHandler e)	{ _frame._menuEncoding_ISO_8859_1.Click += e; }
			public void AddMenuEncoding_ISO_8859_1UpdateHandler(EventHandler e)	{ _frame._menuEncoding_ISO_8859_1.Update += e; }
			public void AddMenuEncoding_EUC_JPClickHandler(EventHandler e)		{ _frame._menuEncoding_EUC_JP.Click += e; }
			public void AddMenuEncoding_EUC_JPUpdateHandler(EventHandler e)		{ _frame._menuEncoding_EUC_JP.Update += e; }
			public void AddMenuEncoding_Shift_JISClickHandler(EventHandler e)	{ _frame._menuEncoding_Shift_JIS.Click += e; }
			public void AddMenuEncoding_Shift_JISUpdateHandler(EventHandler e)	{ _frame._menuEncoding_Shift_JIS.Update += e; }
			public void AddMenuEncoding_UTF8ClickHandler(EventHandler e)		{ _frame._menuEncoding_UTF8.Click += e; }
			public void AddMenuEncoding_UTF8UpdateHandler(EventHandler e)		{ _frame._menuEncoding_UTF8.Update += e; }
			public void AddMenuNewLine_CRClickHandler(EventHandler e)			{ _frame._menuNewLine_CR.Click += e; }
			public void AddMenuNewLine_CRUpdateHandler(EventHandler e)			{ _frame._menuNewLine_CR.Update += e; }
			public void AddMenuNewLine_LFClickHandler(EventHandler e)			{ _frame._menuNewLine_LF.Click += e; }
			public void AddMenuNewLine_LFUpdateHandler(EventHandler e)			{ _frame._menuNewLine_LF.Update += e; }
			public void AddMenuNewLine_CRLFClickHandler(EventHandler e)			{ _frame._menuNewLine_CRLF.Click += e; }
			public void AddMenuNewLine_CRLFUpdateHandler(EventHandler e)		{ _frame._menuNewLine_CRLF.Update += e; }
			public void AddMenuResetTerminalClickHandler(EventHandler e)		{ _frame._menuResetTerminal.Click += e; }

			public void RemoveMenuLocalEchoClickHandler(EventHandler e)			{ _frame._menuLocalEcho.Click -= e; }
			public void RemoveMenuLocalEchoUpdateHandler(EventHandler e)		{ _frame._menuLocalEcho.Update -= e; }
			public void RemoveMenuEncoding_ISO_8859_1ClickHandler(EventHandler e)	{ _frame._menuEncoding_ISO_8859_1.Click -= e; }
			public void RemoveMenuEncoding_ISO_8859_1UpdateHandler(EventHandler e)	{ _frame._menuEncoding_ISO_8859_1.Update -= e; }
			public void RemoveMenuEncoding_EUC_JPClickHandler(EventHandler e)	{ _frame._menuEncoding_EUC_JP.Click -= e; }
			public void RemoveMenuEncoding_EUC_JPUpdateHandler(EventHandler e)	{ _frame._menuEncoding_EUC_JP.Update -= e; }
			public void RemoveMenuEncoding_Shift_JISClickHandler(EventHandler e){ _frame._menuEncoding_Shift_JIS.Click -= e; }
			public void RemoveMenuEncoding_Shift_JISUpdateHandler(EventHandler e){ _frame._menuEncoding_Shift_JIS.Update -= e; }
			public void RemoveMenuEncoding_UTF8ClickHandler(EventHandler e)	{ _frame._menuEncoding_UTF8.Click -= e; }
			public void RemoveMenuEncoding_UTF8UpdateHandler(EventHandler e)	{ _frame._menuEncoding_UTF8.Update -= e; }
			public void RemoveMenuNewLine_CRClickHandler(EventHandler e)		{ _frame._menuNewLine_CR.Click -= e; }
			public void RemoveMenuNewLine_CRUpdateHandler(EventHandler e)		{ _frame._menuNewLine_CR.Update -= e; }
			public void RemoveMenuNewLine_LFClickHandler(EventHandler e)		{ _frame._menuNewLine_LF.Click -= e; }
			public void RemoveMenuNewLine_LFUpdateHandler(EventHandler e)		{ _frame._menuNewLine_LF.Update -= e; }
			public void RemoveMenuNewLine_CRLFClickHandler(EventHandler e)		{ _frame._menuNewLine_CRLF.Click -= e; }
			public void RemoveMenuNewLine_CRLFUpdateHandler(EventHandler e)		{ _frame._menuNewLine_CRLF.Update -= e; }
			public void RemoveMenuResetTerminalClickHandler(EventHandler e)		{ _frame._menuResetTerminal.Click -= e; }

			/// <summary>
			/// These properties write straight through to the menu items. InitializeUI starts Save
			/// As, Refresh and all Edit and Console items disabled, so a view must enable what it
			/// supports after attaching.
			/// </summary>
			public bool EnableMenuSaveAs
			{
				get { return _frame._menuSaveAs.Enabled; }
				set { _frame._menuSaveAs.Enabled = value; }
			}
			public bool EnableMenuCopy
			{
				get { return _frame._menuCopy.Enabled; }
				set { _frame._menuCopy.Enabled = value; }
			}
			public bool EnableMenuPaste
			{
				get { return _frame._menuPaste.Enabled; }
				set { _frame._menuPaste.Enabled = value; }
			}
			public bool EnableMenuSelectAll
			{
				get { return _frame._menuSelectAll.Enabled; }
				set { _frame._menuSelectAll.Enabled = value; }
			}
			public bool EnableMenuRefresh
			{
				get { return _frame._menuRefresh.Enabled; }
				set { _frame._menuRefresh.Enabled = value; }
			}

			/// <summary>
			/// These act on the parent NewLine and Encoding items as a whole, while their child
			/// items receive handlers individually above.
			/// </summary>
			public bool EnableMenuNewLine
			{
				get { return _frame._menuNewLine.Enabled; }
				set { _frame._menuNewLine.Enabled = value; }
			}
			public bool EnableMenuEncoding
			{
				get { return _frame._menuEncoding.Enabled; }
				set { _frame._menuEncoding.Enabled = value; }
			}
			public bool EnableMenuLocalEcho
			{
				get { return _frame._menuLocalEcho.Enabled; }
				set { _frame._menuLocalEcho.Enabled = value; }
			}
			public bool EnableMenuResetTerminal
			{
				get { return _frame._menuResetTerminal.Enabled; }
				set { _frame._menuResetTerminal.Enabled = value; }
			}
		}
		#endregion

		#region Content enumerators
		/// <summary>
		/// GetEnumerator hands back the same enumerator instance every time. Enumerate each object
		/// returned by InnerControls or DockingControls once, and read the property again for
		/// another pass, because a second foreach would start from an exhausted enumerator.
		/// </summary>
		private class SimpleEnumerable : IEnumerable
		{
			private IEnumerator _content;

			public SimpleEnumerable(IEnumerator content)
			{
				_content = content;
			}

			public IEnumerator GetEnumerator()
			{
				return _content;
			}
		}

		/// <summary>
		/// Wraps an enumerator over tab pages and yields each page's hosted Control. Current casts,
		/// so any element that is not a TabPage throws InvalidCastException.
		/// </summary>
		private class TabPageToControl : IEnumerator
		{
			private IEnumerator _pages;

			public TabPageToControl(IEnumerator pages)
			{
				_pages = pages;
			}

			public void Reset()
			{
				_pages.Reset();
			}

			public object Current
			{
				get
				{
					TabPage tp = (TabPage)_pages.Current;
					return tp.Control;
				}
			}

			public bool MoveNext()
			{
				return _pages.MoveNext();
			}
		}

		/// <summary>
		/// Same wrapping as TabPageToControl, but over the docking manager's Content objects,
		/// yielding each content's Control.
		/// </summary>
		private class DockingContentToControl : IEnumerator
		{
			private IEnumerator _contents;

			public DockingContentToControl(IEnumerator contents)
			{
				_contents = contents;
			}

			public void Reset()
			{
				_contents.Reset();
			}

			public object Current
			{
				get
				{
					Content c = (Content)_contents.Current;
					return c.Control;
				}
			}

			public bool MoveNext()
			{
				return _contents.MoveNext();
			}
		}
		#endregion

		/// <summary>
		/// The order matters. InitializeComponent creates _tg and _statusBar before they are
		/// configured here and handed to the DockingManager. SetupMenus runs last to add the menu
		/// control.
		/// </summary>
		public AlFrame()
		{
			// Double buffering together with painting only in WM_PAINT reduces flicker while the
			// frame is resized.
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			InitializeComponent();

			// Seeded from the designer bounds, so OnClosing has a rectangle to save even if the
			// window is never moved or resized.
			_savedBounds = new Rectangle();
			_savedBounds.Location = Location;
			_savedBounds.Width = Size.Width;
			_savedBounds.Height = Size.Height;
			_cachedTabPages = new ArrayList();

			//Initialize the TabGroups
			_tg.Style = VisualStyle.Office2003;
			_tg.ImageList = AlEnv.ImageList.IL16;

			_tg.CloseMenuText = ContainerEnv.Strings.GetString("TGContextMenu.Frame.Close");
			_tg.MovePreviousMenuText = ContainerEnv.Strings.GetString("TGContextMenu.Frame.MovePrevious");
			_tg.MoveNextMenuText = ContainerEnv.Strings.GetString("TGContextMenu.Frame.MoveNext");
			_tg.NewVerticalMenuText = ContainerEnv.Strings.GetString("TGContextMenu.Frame.NewVertical");
			_tg.NewHorizontalMenuText = ContainerEnv.Strings.GetString("TGContextMenu.Frame.NewHorizontal");

			// The tab group ignores keys and all its shortcuts are cleared, so keystrokes reach
			// the hosted views and this form's ProcessDialogKey instead of triggering tab-group
			// commands.
			_tg.IgnoreKeys = true;

			_tg.CloseShortcut = Shortcut.None;
			_tg.ProminentShortcut = Shortcut.None;
			_tg.RebalanceShortcut = Shortcut.None;
			_tg.MovePreviousShortcut = Shortcut.None;
			_tg.MoveNextShortcut = Shortcut.None;
			_tg.SplitVerticalShortcut = Shortcut.None;
			_tg.SplitHorizontalShortcut = Shortcut.None;

			_tg.PageContextMenu +=new TabbedGroups.PageContextMenuHandler(OnPageContextMenu);
			_tg.PageCloseRequest += new TabbedGroups.PageCloseRequestHandler(OnPageCloseRequest);
			_tg.PageChanged += new TabbedGroups.PageChangeHandler(_tg_PageChanged);

			//Initialize the DockingManager
			_manager = new DockingManager(this, VisualStyle.Office2003);
			// Docked panes are arranged between the status bar on the outside and the tabbed area
			// on the inside.
			_manager.OuterControl = _statusBar;
			_manager.InnerControl = _tg;            

			//Initialize menus
			SetupMenus();
		}

		/// <summary>
		/// Hides the Rebalance and Prominent entries of the tab group's context menu, plus a "-"
		/// separator that directly follows Rebalance. Matching uses the library's literal texts,
		/// ampersand included. Example: for items "&amp;Rebalance", "-", "Pro&amp;minent", the
		/// first is hidden by text, the second because prev is Rebalance, and the third by text.
		/// </summary>
		private void OnPageContextMenu(TabbedGroups tg, TGContextMenuEventArgs e)
		{
			MenuCommand prev = null;

			foreach(MenuCommand item in e.ContextMenu.MenuCommands)
			{
				if(item.Text == "&Rebalance" || item.Text == "Pro&minent")
					item.Visible = false;
				if(prev!=null && prev.Text == "&Rebalance" && item.Text == "-")
					item.Visible = false;
				prev = item;
			}
		}

		/// <summary>
		/// Always sets e.Cancel, so the library never removes the page itself. The view's shared
		/// menus are detached first. A terminal view then shuts down through DisconnectAndClose,
		/// and any other control goes through ShowPane(false), which removes the page but keeps it
		/// in _cachedTabPages for reopening.
		/// </summary>
		private void OnPageCloseRequest(TabbedGroups tg, TGCloseRequestEventArgs e)
		{
			TabPage page = e.TabPage;
                
			if(page.Control is IAlView)
			{
				IAlView view = page.Control as IAlView;
				view.DetachViewMenu(_viewCommonMenus);
			}
                
			if(page.Control is IAlTerminalView)
			{
				IAlTerminalView view = page.Control as IAlTerminalView;
				view.DisconnectAndClose();
			}
			else
			{
				ShowPane(page.Control, false);
			}

			_prevTabPage = null;
			e.Cancel = true;
		}

		/// <summary>
		/// Wired in InitializeComponent. It runs for each TabControl the tabbed groups create,
		/// including ones for new splits, so every group gets the same offsets, images and
		/// appearance.
		/// </summary>
		private void OnTabControlCreated(TabbedGroups tg, TabControl tc)
		{
			tc.ControlTopOffset = 1;
			tc.ControlBottomOffset = 2;
			tc.ControlLeftOffset = 1;
			tc.ControlRightOffset = 2;
	
			tc.Appearance = VisualAppearance.MultiDocument;
			tc.ImageList = AlEnv.ImageList.IL16;
			tc.ShowArrows = true;

			tc.IDEPixelBorder = true;
			tc.ShrinkPagesToFit = true;
			tc.OfficeHeaderBorder = true;
			tc.OfficePixelBorder = true;
			tc.OfficeStyle = OfficeStyle.Selection;
		}

		/// <summary>
		/// Sets the window caption to the new tab's title and moves the shared menu handlers from
		/// the previous view to the new one. With a null page, nothing is detached or attached and
		/// _prevTabPage becomes null.
		/// </summary>
		private void _tg_PageChanged(TabbedGroups tg, TabPage tp)
		{
			if(tp!=null)
			{
				AlEnv.AlexContainer.SetWindowCaption(tp.Title);
				if(_prevTabPage!=null && _prevTabPage.Control is Tallelio.Alex.Views.IAlView)
				{
					Tallelio.Alex.Views.IAlView view = _prevTabPage.Control as Tallelio.Alex.Views.IAlView;
					view.DetachViewMenu(_viewCommonMenus);
				}
				if(tp.Control is Tallelio.Alex.Views.IAlView)
				{
					Tallelio.Alex.Views.IAlView view = tp.Control as Tallelio.Alex.Views.IAlView;
					view.AttachViewMenu(_viewCommonMenus);
				}
			}
			_prevTabPage = tp;
		}

		#region Menu handling

		/// <summary>
		/// Builds a two-item tab menu whose Update handlers make exactly one item visible: Close
		/// for ordinary views and Hide for IAlSingletonView views.
		/// </summary>
		private AlPopupMenu CreateTabPagePopupMenu()
		{
			AlPopupMenu context = new AlPopupMenu();
			AlMenuItem mi;

			mi = new AlMenuItem(null, "close");
			mi.Text = ContainerEnv.Strings.GetString("TPContextMenu.Frame.Close");
			mi.Click += new EventHandler(TabPagePopupMenu_Close_Click);
			mi.Update += new EventHandler(TabPagePopupMenu_Close_Update);
			context.MenuCommands.Add(mi);

			mi = new AlMenuItem(null, "hide");
			mi.Text = ContainerEnv.Strings.GetString("TPContextMenu.Frame.Hide");
			mi.Click += new EventHandler(TabPagePopupMenu_Hide_Click);
			mi.Update += new EventHandler(TabPagePopupMenu_Hide_Update);
			context.MenuCommands.Add(mi);

			return context;
		}

		/// <summary>
		/// Like the other popup handlers, this acts on the selected tab of the first element of
		/// RootSequence, not on GetActiveLeaf. Terminal views disconnect; anything else is hidden
		/// so it can be reopened from the cache.
		/// </summary>
		private void TabPagePopupMenu_Close_Click(object sender, System.EventArgs e)
		{
			TabGroupLeaf l = _tg.RootSequence[0] as TabGroupLeaf;
			TabControl tc = l.TabControl;
		
			if(tc.SelectedTab!=null)
			{
				if(tc.SelectedTab.Control is Tallelio.Alex.Views.IAlTerminalView)
				{
					IAlTerminalView view = tc.SelectedTab.Control as IAlTerminalView;
					view.DisconnectAndClose();
				}
				else
					AlEnv.AlexContainer.ShowPane(tc.SelectedTab.Control, false);
			}
		}
		/// <summary>
		/// Visibility is left unchanged when no tab is selected; otherwise Close is hidden for
		/// singleton views.
		/// </summary>
		private void TabPagePopupMenu_Close_Update(object sender, System.EventArgs e)
		{
			AlMenuItem mi = sender as AlMenuItem;
			TabGroupLeaf l = _tg.RootSequence[0] as TabGroupLeaf;
			TabControl tc = l.TabControl;
			if(tc.SelectedTab!=null)
			{
				if(tc.SelectedTab.Control is Tallelio.Alex.Views.IAlSingletonView)
					mi.Visible = false;
				else
					mi.Visible = true;		
			}
		}
		private void TabPagePopupMenu_Hide_Click(object sender, System.EventArgs e)
		{
			TabGroupLeaf l = _tg.RootSequence[0] as TabGroupLeaf;
			TabControl tc = l.TabControl;

			if(tc.SelectedTab!=null)
				AlEnv.AlexContainer.ShowPane(tc.SelectedTab.Control, false);
		}
		/// <summary>
		/// The reverse of TabPagePopupMenu_Close_Update: Hide is visible only for singleton views,
		/// so each tab shows just one of the two entries.
		/// </summary>
		private void TabPagePopupMenu_Hide_Update(object sender, System.EventArgs e)
		{
			AlMenuItem mi = sender as AlMenuItem;
			TabGroupLeaf l = _tg.RootSequence[0] as TabGroupLeaf;
			TabControl tc = l.TabControl;
			if(tc.SelectedTab!=null)
			{
				if(tc.SelectedTab.Control is Tallelio.Alex.Views.IAlSingletonView)
					mi.Visible = true;
				else
					mi.Visible = false;
				
            }
		}

		/// <summary>
		/// Alt+W closes or hides the selected tab of the first leaf, the same way a close request
		/// does. It returns true even when no tab is selected, so the key is always consumed. The
		/// equality test means only that exact combination matches, so Ctrl+Alt+W falls through to
		/// the base class.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if(keyData == (Keys.W|Keys.Alt))
			{
				TabGroupLeaf l = _tg.RootSequence[0] as TabGroupLeaf;
				TabControl tc = l.TabControl;
				
				if(tc.SelectedTab!=null)
				{
					if(tc.SelectedTab.Control is Tallelio.Alex.Views.IAlTerminalView)
					{
						IAlTerminalView view = tc.SelectedTab.Control as IAlTerminalView;
						view.DisconnectAndClose();
					}
					else
						AlEnv.AlexContainer.ShowPane(tc.SelectedTab.Control, false);
				}
				return true;
			}
			return base.ProcessDialogKey( keyData );
		}
		/// <summary>
		/// Creates every MenuCommand, sets the top-level order, loads texts from resource strings,
		/// wires the handlers the frame owns and fills the NewLine and Encoding submenus. The
		/// remaining items are added to the top-level menus later in InitializeUI, after whatever
		/// CreateGlobalMenuItems adds.
		/// </summary>
		private void SetupMenus()
		{
			_mainMenu = new MenuControl();

			_menuBar = new MenuCommand();
			_menuFile = new MenuCommand();
			_menuSaveAs = new MenuCommand();
			_menuQuit = new MenuCommand();
			_menuEdit = new MenuCommand();
			_menuCopy = new MenuCommand();
			_menuPaste = new MenuCommand();
			_menuSelectAll = new MenuCommand();
			_menuRefresh = new MenuCommand();
			_menuConsole = new MenuCommand();
			_menuNewLine = new MenuCommand();
			_menuNewLine_CR = new MenuCommand();
			_menuNewLine_LF = new MenuCommand();
			_menuNewLine_CRLF = new MenuCommand();
			_menuEncoding = new MenuCommand();
			_menuEncoding_ISO_8859_1 = new MenuCommand();
			_menuEncoding_Shift_JIS = new MenuCommand();
			_menuEncoding_EUC_JP = new MenuCommand();
			_menuEncoding_UTF8 = new MenuCommand();
			_menuLocalEcho = new MenuCommand();
			_menuResetTerminal = new MenuCommand();
			_menuView = new MenuCommand();
			_menuTool = new MenuCommand();
			_menuBarTool = new MenuCommand();
			_menuOption = new MenuCommand();
			_menuHelp = new MenuCommand();
			_menuOpenHelp = new MenuCommand();
			_menuAboutBox = new MenuCommand();

			_mainMenu.MenuCommands.AddRange(new MenuCommand[] {
																  _menuFile,
																  _menuEdit,
																  _menuView,
																  _menuConsole,
																  _menuTool,
																  _menuHelp});
			// menuBar
			_menuBar.Text = "-";
			// menuFile
			_menuFile.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuFile");
			// menuSaveAs
			_menuSaveAs.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuSaveAs");
			_menuSaveAs.ImageList = AlEnv.ImageList.IL16;
			_menuSaveAs.ImageIndex = (int)ImageList16.SaveToFile;
			// menuQuit
			_menuQuit.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuQuit");
			// menuEdit
			_menuEdit.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuEdit");
			// menuCopy
			_menuCopy.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuCopy");
			_menuCopy.ImageList = AlEnv.ImageList.IL16;
			_menuCopy.ImageIndex = 24;
			// menuPaste
			_menuPaste.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuPaste");
			_menuPaste.ImageList = AlEnv.ImageList.IL16;
			_menuPaste.ImageIndex = 25;
			// menuSelectAll
			_menuSelectAll.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuSelectAll");
			// menuRefresh
			_menuRefresh.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuRefresh");
			// menuConsole
			_menuConsole.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuConsole");
			// menuNewLine
			_menuNewLine.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuNewLine");
			// menuNewLine_CR
			_menuNewLine_CR.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuNewLine_CR");
			// menuNewLine_LF
			_menuNewLine_LF.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuNewLine_LF");
			// menuNewLine_CRLF
			_menuNewLine_CRLF.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuNewLine_CRLF");
			// menuEncoding
			_menuEncoding.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuEncoding");
			// menuEncoding_ISO_8859_1
			_menuEncoding_ISO_8859_1.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuEncoding_ISO_8859_1");
			// menuEncoding_EUC_JP
			_menuEncoding_EUC_JP.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuEncoding_EUC_JP");
			// menuEncoding_Shift_JIS
			_menuEncoding_Shift_JIS.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuEncoding_Shift_JIS");
			// menuEncoding_UTF8
			_menuEncoding_UTF8.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuEncoding_UTF8");
			// menuLocalEcho
			_menuLocalEcho.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuLocalEcho");
			// menuResetTerminal
			_menuResetTerminal.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuResetTerminal");
			// menuView
			_menuView.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuView");
			// menuTool
			_menuTool.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuTool");
			// menuHelp
			_menuHelp.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuHelp");
			// menuOpenHelp
			_menuOpenHelp.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuOpenHelp");
			// menuAboutBox
			_menuAboutBox.Text = ContainerEnv.Strings.GetString("Menu.Frame._menuAboutBox");

			_menuQuit.Click += new EventHandler(OnQuit);
			// Runs AdjustViewMenu each time the View menu opens, so its check marks reflect the
			// current panes.
			_menuView.PopupStart += new CommandHandler(AdjustViewMenu);
			_menuOpenHelp.Click += new EventHandler(_menuOpenHelp_Click);
			_menuAboutBox.Click += new EventHandler(OnAboutBox);

			this._menuNewLine.MenuCommands.AddRange(new MenuCommand[] {this._menuNewLine_CR,
																		  this._menuNewLine_LF,
																		  this._menuNewLine_CRLF});
			this._menuEncoding.MenuCommands.AddRange(new MenuCommand[] {this._menuEncoding_ISO_8859_1,
																		   this._menuEncoding_EUC_JP,
																		   this._menuEncoding_Shift_JIS,
																		   this._menuEncoding_UTF8});
		
			// mainMenu
			_mainMenu.Dock = DockStyle.Top;
			_mainMenu.Style = VisualStyle.Office2003;
			_mainMenu.Animate = Animate.No;
			this.Controls.Add(_mainMenu);
		}

		/// <summary>
		/// Builds a toolbar with two buttons and a separator and docks it at the top. Commands[2]
		/// is the second button because index 1 is the separator.
		/// </summary>
		private void SetupToolbars()
		{			
			ToolControl toolbar = new ToolControl();
			toolbar.Commands.AddRange(new CommandBase[] {
															new ButtonCommand(null, "First"),
															new Crownwood.DotNetMagic.Controls.Command.SeparatorCommand(),
															new ButtonCommand(null, "Second")});
			toolbar.Style = VisualStyle.Office2003;
			toolbar.Dock = DockStyle.Top;
			toolbar.Office2003GradBack = true;

			((ButtonCommand)toolbar.Commands[0]).Tooltip = "Example tooltip for command";

			((ButtonCommand)toolbar.Commands[0]).ButtonStyle
				= ((ButtonCommand)toolbar.Commands[2]).ButtonStyle
				= Crownwood.DotNetMagic.Common.ButtonStyle.ToolBarButton;

			this.Controls.Add(toolbar);
		}
		#endregion

		#region Standard form routines
		/// <summary>
		/// components is never assigned, so only the base form's disposal does any work here.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// StartPosition is Manual, so the Location restored in InitializeUI is kept instead of
		/// being replaced by a default position.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AlFrame));
			this._tg = new Crownwood.DotNetMagic.Controls.TabbedGroups();
			this._statusBar = new System.Windows.Forms.StatusBar();
			this._textStatusBarPanel = new System.Windows.Forms.StatusBarPanel();
			this.SuspendLayout();
			// _statusBar
			this._statusBar.Location = new System.Drawing.Point(0, 504);
			this._statusBar.Name = "_statusBar";
			this._statusBar.Dock = DockStyle.Bottom;
			this._statusBar.Size = new System.Drawing.Size(864, 22);
			this._statusBar.TabIndex = 0;
			this._statusBar.ShowPanels = true;

			this._statusBar.Panels.Add(this._textStatusBarPanel);
			this._textStatusBarPanel.BorderStyle = System.Windows.Forms.StatusBarPanelBorderStyle.None;
			this._textStatusBarPanel.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;

			// _tg
			this._tg.AllowDrop = true;
			this._tg.AtLeastOneLeaf = true;
			this._tg.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tg.Location = new System.Drawing.Point(0, 47);
			this._tg.Name = "_tg";
			this._tg.ProminentLeaf = null;
			this._tg.ResizeBarColor = System.Drawing.SystemColors.Control;
			this._tg.Size = new System.Drawing.Size(520, 359);
			this._tg.TabIndex = 1;
			this._tg.TabControlCreated += new Crownwood.DotNetMagic.Controls.TabbedGroups.TabControlCreatedHandler(OnTabControlCreated);
			// AlFrame
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 12);
			this.AutoScale = false;
			this.ClientSize = new System.Drawing.Size(960, 600);
			this.Controls.Add(this._tg);
			this.Controls.Add(this._statusBar);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "AFrame";
			this.Text = "RMC Commander";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.ResumeLayout(false);
		}
		#endregion

		#region UI initialization
		/// <summary>
		/// Creates the startup views whose option flags are set, each through its feature factory
		/// and AddView. It then selects the first tab of the active leaf, which relies on
		/// AtLeastOneLeaf guaranteeing a leaf exists. After that it fills the menus, disables
		/// view-dependent items, creates the menu adapter and restores the saved bounds and window
		/// state.
		/// </summary>
		public void InitializeUI()
		{
			AlViewFactory factory = null;
			ViewCreationResult r;

			if(ContainerEnv.Options.ShowRMCTreeView)
			{
				factory = (AlViewFactory)AlEnv.Features.GetFeature(typeof(RMCTreeViewFactory));
				r = factory.CreateView(AlEnv.RMCTree, null);
				AddView(r);
			}
			if(ContainerEnv.Options.ShowRMCListView)
			{
				factory = (AlViewFactory)AlEnv.Features.GetFeature(typeof(RMCListViewFactory));
				r = factory.CreateView(AlEnv.RMCTree, null);
				AddView(r);
			}
			if(ContainerEnv.Options.ShowComPortListView)
			{
				factory = (AlViewFactory)AlEnv.Features.GetFeature(typeof(ComPortListViewFactory));
				r = factory.CreateView(AlEnv.RMCTree, null);
				AddView(r);
			}
			if(ContainerEnv.Options.ShowBackgroundSessionView)
			{
				factory = (AlViewFactory)AlEnv.Features.GetFeature(typeof(SessionViewFactory));
				r = factory.CreateView(AlEnv.RMCTree, null);
				AddView(r);
			}

			TabGroupLeaf l = GetActiveLeaf();
			l.TabControl.SelectedIndex = 0;

			AlEnv.Features.CreateGlobalMenuItems(_menuFile, FeatureTarget.FileMenu);
			AlEnv.Features.CreateGlobalMenuItems(_menuEdit, FeatureTarget.EditMenu);
			AlEnv.Features.CreateGlobalMenuItems(_menuView, FeatureTarget.ViewMenu);
			AlEnv.Features.CreateGlobalMenuItems(_menuConsole, FeatureTarget.ConsoleMenu);
			AlEnv.Features.CreateGlobalMenuItems(_menuTool, FeatureTarget.ToolMenu);

			// Built-in items are appended after the feature items already placed in each menu. The
			// same _menuBar object serves as every separator.
			_menuFile.MenuCommands.AddRange(new MenuCommand[] {_menuBar,
																  _menuSaveAs,
																  _menuBar,
																  _menuQuit});
			_menuEdit.MenuCommands.AddRange(new MenuCommand[] {_menuCopy,
																  _menuPaste,
																  _menuBar,
																  _menuSelectAll});
			_menuView.MenuCommands.AddRange(new MenuCommand[] {_menuBar,
																  _menuRefresh});
			_menuConsole.MenuCommands.AddRange(new MenuCommand[] {_menuNewLine,
																	 _menuEncoding,
																	 _menuLocalEcho,
																	 _menuBar,
																	 _menuResetTerminal});
			_menuHelp.MenuCommands.AddRange(new MenuCommand[] {_menuOpenHelp,
																  _menuBar,
																  _menuAboutBox});

			_menuSaveAs.Enabled = false;
			_menuRefresh.Enabled = false;
			// Disables every Edit and Console entry, including any added by CreateGlobalMenuItems;
			// views re-enable the ones they support through the adapter.
			foreach(MenuCommand command in _menuEdit.MenuCommands)
				command.Enabled = false;
			foreach(MenuCommand command in _menuConsole.MenuCommands)
				command.Enabled = false;

			_viewCommonMenus = new AlFrameViewCommonMenus(this);

			// Restores the last Normal-state bounds saved by OnClosing; WindowState is applied
			// afterwards on top of them.
			Location = ContainerEnv.Options.FramePosition.Location;
			Width = ContainerEnv.Options.FramePosition.Width;
			Height = ContainerEnv.Options.FramePosition.Height;
			WindowState = ContainerEnv.Options.FrameState;
		}
		#endregion

		#region information source
		/// <summary>
		/// Covers only the first element of RootSequence, so pages in other split leaves are not
		/// enumerated, unlike FindTabPage.
		/// </summary>
		public IEnumerable InnerControls
		{
			get
			{
				TabGroupLeaf lf = _tg.RootSequence[0] as TabGroupLeaf;
				return new SimpleEnumerable(new TabPageToControl(lf.TabPages.GetEnumerator()));
			}
		}

		public IEnumerable DockingControls
		{
			get { return new SimpleEnumerable(new DockingContentToControl(_manager.Contents.GetEnumerator())); }
		}

		/// <summary>
		/// Saves the geometry of the two named singleton views as it changes: DisplaySize while
		/// docked, and FloatingSize and DisplayLocation while floating. Other views and other
		/// properties are ignored. Example: dragging the floating tree view raises DisplayLocation
		/// with IsDocked false, which updates RMCTreeViewDisplayLocation.
		/// </summary>
		private void Content_PropertyChanged(Content obj, Content.Property prop)
		{
			if(obj.IsDocked && prop == Crownwood.DotNetMagic.Docking.Content.Property.DisplaySize)
			{
				if(obj.Control is Tallelio.Alex.Views.IAlSingletonView)
				{
					Tallelio.Alex.Views.IAlSingletonView sv = obj.Control as Tallelio.Alex.Views.IAlSingletonView;
					if(sv.AlexViewName == "background-session-view")
						ContainerEnv.Options.BackgroundSessionViewDisplaySize = obj.DisplaySize;
					else if(sv.AlexViewName == "rmc-tree-view")
						ContainerEnv.Options.RMCTreeViewDisplaySize = obj.DisplaySize;
				}
			}
			else if(!obj.IsDocked && prop == Crownwood.DotNetMagic.Docking.Content.Property.FloatingSize)
			{
				if(obj.Control is Tallelio.Alex.Views.IAlSingletonView)
				{
					Tallelio.Alex.Views.IAlSingletonView sv = obj.Control as Tallelio.Alex.Views.IAlSingletonView;
					if(sv.AlexViewName == "background-session-view")
						ContainerEnv.Options.BackgroundSessionViewFloatingSize = obj.FloatingSize;
					else if(sv.AlexViewName == "rmc-tree-view")
						ContainerEnv.Options.RMCTreeViewFloatingSize = obj.FloatingSize;
				}
			}
			else if(!obj.IsDocked && prop == Crownwood.DotNetMagic.Docking.Content.Property.DisplayLocation)
			{
				if(obj.Control is Tallelio.Alex.Views.IAlSingletonView)
				{
					Tallelio.Alex.Views.IAlSingletonView sv = obj.Control as Tallelio.Alex.Views.IAlSingletonView;
					if(sv.AlexViewName == "background-session-view")
						ContainerEnv.Options.BackgroundSessionViewDisplayLocation = obj.DisplayLocation;
					else if(sv.AlexViewName == "rmc-tree-view")
						ContainerEnv.Options.RMCTreeViewDisplayLocation = obj.DisplayLocation;
				}
			}
		}

		/// <summary>
		/// Maps four view names to the Show flags that InitializeUI reads, so a pane's visibility
		/// at exit decides whether it is created at the next start. Unknown names change nothing.
		/// </summary>
		private void UpdateSingletonViewStateOption(IAlSingletonView sv, bool show)
		{
			if(sv.AlexViewName == "background-session-view")
				ContainerEnv.Options.ShowBackgroundSessionView = show;
			else if(sv.AlexViewName == "rmc-tree-view")
				ContainerEnv.Options.ShowRMCTreeView = show;
			else if(sv.AlexViewName == "rmc-list-view")
				ContainerEnv.Options.ShowRMCListView = show;
			else if(sv.AlexViewName == "comport-list-view")
				ContainerEnv.Options.ShowComPortListView = show;
		}

		/// <summary>
		/// Applies saved sizes and location for the two named views. Other singleton views get
		/// fixed sizes of 200x180 docked and 500x300 floating, and no location. Geometry tracking
		/// is always subscribed.
		/// </summary>
		private void SetSingletonViewAdditionalProperties(Content c, IAlSingletonView sv)
		{
			if(sv.AlexViewName == "background-session-view")
			{
				c.DisplaySize = ContainerEnv.Options.BackgroundSessionViewDisplaySize;
				c.DisplayLocation = ContainerEnv.Options.BackgroundSessionViewDisplayLocation;
				c.FloatingSize = ContainerEnv.Options.BackgroundSessionViewFloatingSize;
			}
			else if(sv.AlexViewName == "rmc-tree-view")
			{
				c.DisplaySize = ContainerEnv.Options.RMCTreeViewDisplaySize;
				c.DisplayLocation = ContainerEnv.Options.RMCTreeViewDisplayLocation;
				c.FloatingSize = ContainerEnv.Options.RMCTreeViewFloatingSize;
			}
			else
			{
				//set DisplaySize tentatively
				c.DisplaySize = new Size(200,180);
				c.FloatingSize = new Size(500, 300);
			}
			c.PropertyChanged +=new Content.PropChangeHandler(Content_PropertyChanged);
		}

		/// <summary>
		/// An inner view becomes a selected TabPage in the active leaf and is cached for ShowPane.
		/// Any other position is cast to the docking State, so ViewPosition values must line up
		/// with State values. The view then joins an existing tabbed window in that state, or gets
		/// a new one.
		/// </summary>
		public void AddView(ViewCreationResult r)
		{
			if(r.position == ViewPosition.Inner)
			{
				TabPage page = new TabPage(r.title, r.view.ViewControl, null, r.imageIndex);
				page.Selected = true;
				TabGroupLeaf l = GetActiveLeaf();
				l.TabPages.Add(page);
				_cachedTabPages.Add(page);

				// Resized after the page has been added, so the terminal can fit the area of the
				// tab it now occupies.
				if(r.view.ViewControl is IAlTerminalView)
				{
					IAlTerminalView v = r.view.ViewControl as IAlTerminalView;
					v.AdjustTerminalSize();
				}
			}
			else
			{
				WindowContent wc = FindTabControl(r.position);
				if(wc == null)
				{
					//not found. create one
					Content c = _manager.Contents.Add(r.view.ViewControl, r.title);
					if(c.Control is IAlSingletonView)
					{
						SetSingletonViewAdditionalProperties(c, (IAlSingletonView)c.Control);
					}
					_manager.AddContentWithState(c, (State)r.position);
				}
				else
				{
					//add to that WindowContent
					Content c = _manager.Contents.Add(r.view.ViewControl, r.title);
					c.PropertyChanged +=new Content.PropChangeHandler(Content_PropertyChanged);
					_manager.AddContentToWindowContent(c, wc);
				}
			}

			if(r.view.ViewControl is IAlSingletonView)
			{
				UpdateSingletonViewStateOption((IAlSingletonView)r.view.ViewControl, true);
			}
		}

		/// <summary>
		/// Lookup order is docking content, then live tab pages in any leaf, then the cache. Hiding
		/// a tab removes it from its leaf but keeps the cached page. Showing a page that is not in
		/// a leaf re-adds the cached page to the active leaf. Hiding an unknown control changes
		/// nothing except the option flag.
		/// </summary>
		public void ShowPane(Control c, bool show)
		{
			Content content = FindContent(c);
			if(content!=null)
			{
				//c was docking view
				if(show)
				{
					_manager.ShowContent(content);
				}
				else
				{
					_manager.HideContent(content);
				}
			}
			else
			{
				//we restore tp from _cachedTabPages if it is not found
				TabPage tp = FindTabPage(c);
				if(tp!=null)
				{
					//found in the current tab control
					TabGroupLeaf l = FindTabGroupLeaf(tp);
					if(show)
						l.TabControl.SelectedTab = tp;
					else
						l.TabPages.Remove(tp);
				}
				else if(show)
				{
					tp = FindCachedTabPage(c);
					if(tp!=null)
					{
						//found in cached
						tp.Selected = true;
						TabGroupLeaf l = GetActiveLeaf();
						l.TabPages.Add(tp);
					}
					else
					{
						// Raised when a control is shown that is neither docking content, a live
						// tab, nor a cached tab.
						throw new Exception("FindCachedTabPage() return null.");
					}

				}
			}

			// Runs even when no pane was found, so the Show option follows the request regardless.
			if(c is IAlSingletonView)
			{
				UpdateSingletonViewStateOption((IAlSingletonView)c, show);
			}
		}

		//find WindowContent which state is same as pos
		private WindowContent FindTabControl(ViewPosition pos)
		{
			foreach(Content c in _manager.Contents)
			{
				WindowContentTabbed wc = c.ParentWindowContent as WindowContentTabbed;
				if(wc!=null && wc.State == (State)pos)
				{
					return wc;
				}
			}
			return null;
		}
		//return active TabGroupLeaf. if no active TabGroupLeaf exists we return first TabGroupLeaf
		private TabGroupLeaf GetActiveLeaf()
		{
			if(_tg.ActiveLeaf!=null)
				return _tg.ActiveLeaf;
			return _tg.RootSequence[0] as TabGroupLeaf;
		}

		private TabGroupLeaf FindTabGroupLeaf(TabPage page)
		{
			return _tg.LeafForPage(page);
		}

		/// <summary>
		/// Walks every leaf with FirstLeaf and NextLeaf, matching by control reference.
		/// </summary>
		private TabPage FindTabPage(Control c)
		{
			TabGroupLeaf tl = _tg.FirstLeaf();
			while(tl != null)
			{
				foreach(TabPage p in tl.TabPages)
				{
					if(p.Control == c)
						return p;
				}
				tl = _tg.NextLeaf(tl);
			}
			return null;
		}
		/// <summary>
		/// Returns the first cached page hosting c, or null; docking controls are never cached, so
		/// for them the result is null.
		/// </summary>
		private TabPage FindCachedTabPage(Control c)
		{
			foreach(TabPage p in _cachedTabPages)
			{
				if(p.Control == c)
					return p;
			}
			return null;
		}
		private Content FindContent(Control c)
		{
			foreach(Content content in _manager.Contents)
			{
				if(content.Control == c)
					return content;
			}
			return null;
		}
		#endregion

		#region event handler routines
		private void OnQuit(object sender, System.EventArgs args)
		{
			Close();
		}
		/// <summary>
		/// Picks the Japanese or English help file in the startup folder by AlEnv.Language. If the
		/// file exists it is opened with Process.Start through its shell association; otherwise a
		/// warning is shown.
		/// </summary>
		private void _menuOpenHelp_Click(object sender, EventArgs args)
		{
			string fileName;

			if(AlEnv.Language == "japanese")
				fileName = Application.StartupPath + "\\rmcchelp_ja.chm";
			else
				fileName = Application.StartupPath + "\\rmcchelp_en.chm";
			
			if ( System.IO.File.Exists(fileName) )
			{
				System.Diagnostics.Process.Start( fileName );
			}
			else
			{
				AlexUtil.Warning(this, ContainerEnv.Strings.GetString("Message.Frame.HelpFileNotFound"));
			}
		}

		private void OnAboutBox(object sender, System.EventArgs args)
		{
			AboutBox ab = new AboutBox();
			ab.ShowDialog(this);
		}

		//adjust DisplayCommand of each ViewMenuItem
		private void AdjustViewMenu(MenuCommand mc)
		{
			foreach( MenuCommand command in _menuView.MenuCommands )
			{
				AlMenuItem menuItem = command as AlMenuItem;
				if(menuItem == null)
					continue;
				AlSingletonViewFactory avf = menuItem.Owner as AlSingletonViewFactory;
				if(avf!=null)
				{
					if(!avf.Available)
					{
						command.Checked = false;
						continue;
					}

					Content content = FindContent(((IAlView)avf.View).ViewControl);
					if(content!=null)
					{
						//view of avf is in DockingManager
						command.Checked = content.Visible;
					}
					else
					{
						//view of avf may be in TabbedGroups
						TabPage page = FindTabPage(((IAlView)avf.View).ViewControl);
						command.Checked  = (page==null)? false: true;
					}
				}
			}
		}
		#endregion

		#region Overidden implementations
		public void SetStatusBarText(string text)
		{
			_textStatusBarPanel.Text = text;
		}

		/// <summary>
		/// The caption is a fixed prefix followed by the text; PageChanged passes the selected
		/// tab's title here.
		/// </summary>
		public void SetWindowCaption(string text)
		{
			Text = String.Format("RMC Commander - {0}", text);
		}

		public void SetMouseCursor(Cursor cursor)
		{
			Cursor = cursor;
		}

		/// <summary>
		/// Shows a context menu only when the active tab hosts a terminal view; otherwise nothing
		/// happens.
		/// </summary>
		public void ShowTerminalContextMenu(Point pt)
		{
			TabPage tp = _tg.ActiveTabPage;
			if(tp!=null)
			{
				IAlTerminalView view = tp.Control as IAlTerminalView;
				if(view != null)
				{
					view.ShowContextMenu(this, pt);
				}
			}
		}

		/// <summary>
		/// Stores the window state and Normal-state bounds whether or not a Closing handler cancels
		/// the close.
		/// </summary>
		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			base.OnClosing(e);
			ContainerEnv.Options.FrameState = WindowState;
			ContainerEnv.Options.FramePosition = _savedBounds;
		}

		/// <summary>
		/// Example: a window at 100,100 with size 800x600 is maximized. The Normal check fails, so
		/// _savedBounds stays 100,100 800x600, and that rectangle is what gets saved and restored
		/// beneath the Maximized state.
		/// </summary>
		protected override void OnResize(System.EventArgs e)
		{
			base.OnResize(e);
			if(WindowState == FormWindowState.Normal)
			{
				_savedBounds.Location = Location;
				_savedBounds.Width = Width;
				_savedBounds.Height = Height;
			}
		}

		protected override void OnMove(System.EventArgs e)
		{
			base.OnMove(e);
			if(WindowState == FormWindowState.Normal)
			{
				_savedBounds.Location = Location;
				_savedBounds.Width = Width;
				_savedBounds.Height = Height;
			}
		}
		
		/// <summary>
		/// Returning false means no key is treated as an input key by the form itself, so keys such
		/// as arrows and Tab go through dialog-key processing.
		/// </summary>
		protected override bool IsInputKey(Keys keyData)
		{
			return false;
		}
		#endregion

		#region AsyncFunction support
		/// <summary>
		/// The arguments are stored in fields before the message is sent, because the message
		/// carries only the operation code and WndProc reads the target control and flag from those
		/// fields.
		/// </summary>
		public void AsyncShowPane(Control control, bool show)
		{
			_asyncTargetControl = control;
			_asyncShowControl = show;
			Win32.SendMessage(
				this.Handle, WM_ALEX_ASYNCFUNCTION, 
				new IntPtr(SHOWCONTROL), 
				IntPtr.Zero);
		}
		
		/// <summary>
		/// Inter-thread UI messages are handed to the service and return without reaching the base
		/// procedure. For an asynchronous hide, the page is also dropped from the cache, so a later
		/// ShowPane(c, true) for that control throws. Removing a null entry from an ArrayList is a
		/// no-op, so docking controls pass through unaffected.
		/// </summary>
		protected override void WndProc(ref Message msg)
		{
			if(msg.Msg == Tallelio.Guevara.GConst.WMG_UIMESSAGE)
			{
				Tallelio.Guevara.GEnv.InterThreadUIService.ProcessMessage(msg.WParam, msg.LParam);
				return;
			}
			else if(msg.Msg == WM_ALEX_ASYNCFUNCTION)
			{
				if((int)msg.WParam == SHOWCONTROL)
				{
					ShowPane(_asyncTargetControl, _asyncShowControl);
					if(!_asyncShowControl)
					{
						lock(_cachedTabPages)
						{
							TabPage tp = FindCachedTabPage(_asyncTargetControl);
							_cachedTabPages.Remove(tp);
						}
					}
				}
			}
			base.WndProc (ref msg);
		}
		#endregion
	}
}
