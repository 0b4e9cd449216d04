// Stand-in written for this project in place of the Crownwood.DotNetMagic library (menus), on WinForms ToolStrips.
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Menus
{
	public delegate void CommandHandler(MenuCommand item);

	public enum Animate { No }

	// A menu item; its UI items are built afresh each time a menu opens, so one command may sit in many menus.
	public class MenuCommand : Component
	{
		readonly MenuCommandCollection _commands = new MenuCommandCollection();
		string _text = "";
		bool _enabled = true, _visible = true;

		public MenuCommand()
		{
			_commands.Changed += delegate { OnChanged(); };
		}

		public MenuCommand(string text) : this()
		{
			_text = text;
		}

		public event EventHandler Click;
		public event EventHandler Update;
		public event CommandHandler PopupStart;
		internal event EventHandler Changed;

		public string Text { get { return _text; } set { _text = value; OnChanged(); } }
		public bool Enabled { get { return _enabled; } set { _enabled = value; OnChanged(); } }
		public bool Visible { get { return _visible; } set { _visible = value; OnChanged(); } }
		public bool Checked { get; set; }
		public ImageList ImageList { get; set; }
		public int ImageIndex { get; set; } = -1;
		public MenuCommandCollection MenuCommands { get { return _commands; } }

		internal Image Image
		{
			get { return ImageList != null && ImageIndex >= 0 && ImageIndex < ImageList.Images.Count ? ImageList.Images[ImageIndex] : null; }
		}

		internal void OnClick() { if (Click != null) Click(this, EventArgs.Empty); }
		internal void OnUpdate() { if (Update != null) Update(this, EventArgs.Empty); }
		internal void OnPopupStart() { if (PopupStart != null) PopupStart(this); }
		void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
	}

	// Ordered list of commands; the same command may appear more than once.
	public class MenuCommandCollection : CollectionBase
	{
		internal event EventHandler Changed;

		public MenuCommand Add(MenuCommand value)
		{
			List.Add(value);
			return value;
		}

		public void AddRange(MenuCommand[] values)
		{
			foreach (MenuCommand c in values)
				Add(c);
		}

		protected override void OnInsertComplete(int index, object value) { OnChanged(); }
		protected override void OnRemoveComplete(int index, object value) { OnChanged(); }
		protected override void OnClearComplete() { OnChanged(); }
		void OnChanged() { if (Changed != null) Changed(this, EventArgs.Empty); }
	}

	static class MenuBuilder
	{
		// Raises Update on the commands, then builds their items; "-" is a separator (never leading, trailing or doubled).
		internal static void Fill(ToolStripItemCollection items, MenuCommandCollection commands, Action<MenuCommand> click)
		{
			foreach (MenuCommand c in commands)
				c.OnUpdate();
			items.Clear();
			bool separator = false;
			foreach (MenuCommand c in commands)
			{
				if (!c.Visible)
					continue;
				if (c.Text == "-")
				{
					separator = items.Count > 0;
					continue;
				}
				if (separator)
					items.Add(new ToolStripSeparator());
				separator = false;
				items.Add(Item(c, click));
			}
		}

		internal static ToolStripMenuItem Item(MenuCommand c, Action<MenuCommand> click)
		{
			ToolStripMenuItem item = new ToolStripMenuItem(c.Text, c.Image);
			item.Enabled = c.Enabled;
			item.Checked = c.Checked;
			if (c.MenuCommands.Count > 0)
			{
				// Placeholder so the submenu arrow shows; the real items are built when it opens.
				item.DropDownItems.Add(new ToolStripMenuItem());
				item.DropDownOpening += delegate
				{
					c.OnPopupStart();
					Fill(item.DropDownItems, c.MenuCommands, click);
				};
			}
			else
				item.Click += delegate { click(c); };
			return item;
		}
	}

	// Context menu shown modally by TrackPopup.
	public class PopupMenu
	{
		static ContextMenuStrip _open;
		readonly MenuCommandCollection _commands = new MenuCommandCollection();
		IntPtr _handle = IntPtr.Zero;

		public MenuCommandCollection MenuCommands { get { return _commands; } }
		public VisualStyle Style { set { } }
		public Animate Animate { set { } }

		// Non-zero only while the popup is on screen.
		public IntPtr Handle { get { return _handle; } }

		// Shows the popup at a screen point, blocks until it closes, then raises Click on the chosen command.
		public MenuCommand TrackPopup(Point screenPos)
		{
			MenuCommand chosen = null;
			using (PopupStrip strip = new PopupStrip())
			{
				MenuBuilder.Fill(strip.Items, _commands, delegate(MenuCommand c) { chosen = c; });
				if (strip.Items.Count == 0)
					return null;
				bool open = true;
				strip.Closed += delegate { open = false; };
				if (_open != null)
					_open.Close();
				_open = strip;
				strip.Show(screenPos);
				// The control whose mouse event opened us still holds the capture (Mono: a pointer grab); release it.
				strip.Capture = true;
				strip.Capture = false;
				_handle = strip.Handle;
				Application.AddMessageFilter(strip);
				try
				{
					while (open && !strip.IsDisposed)
					{
						Application.DoEvents();
						Thread.Sleep(10);
					}
				}
				finally
				{
					Application.RemoveMessageFilter(strip);
					_handle = IntPtr.Zero;
					if (_open == strip)
						_open = null;
				}
			}
			if (chosen != null)
				chosen.OnClick();
			return chosen;
		}
	}

	// Mono closes an open drop-down on an outside click or Escape only in Application.Run's loop, not in the
	// DoEvents loop of TrackPopup; as a message filter, this strip does it there and swallows that click or key.
	class PopupStrip : ContextMenuStrip, IMessageFilter
	{
		const int WM_KEYDOWN = 0x100, WM_LBUTTONDOWN = 0x201, WM_RBUTTONDOWN = 0x204, WM_MBUTTONDOWN = 0x207;
		const int WM_NCLBUTTONDOWN = 0xA1, WM_NCRBUTTONDOWN = 0xA4, WM_NCMBUTTONDOWN = 0xA7;

		public bool PreFilterMessage(ref Message m)
		{
			bool click = m.Msg == WM_LBUTTONDOWN || m.Msg == WM_RBUTTONDOWN || m.Msg == WM_MBUTTONDOWN
				|| m.Msg == WM_NCLBUTTONDOWN || m.Msg == WM_NCRBUTTONDOWN || m.Msg == WM_NCMBUTTONDOWN;
			bool outsideClick = click && !IsOwnDropDown(Control.FromHandle(m.HWnd));
			bool escape = m.Msg == WM_KEYDOWN && ((Keys)(int)m.WParam & Keys.KeyCode) == Keys.Escape;
			if (!outsideClick && !escape)
				return false;
			// Escape as Mono's own loop hands it on: it also ends the keyboard capture that hovering an item gives the strip.
			ProcessDialogKey(Keys.Escape);
			Close(outsideClick ? ToolStripDropDownCloseReason.AppClicked : ToolStripDropDownCloseReason.Keyboard);
			return true;
		}

		// This strip or one of its submenus' drop-downs.
		bool IsOwnDropDown(Control c)
		{
			ToolStripDropDown dropDown = c as ToolStripDropDown;
			while (dropDown != null && dropDown != this)
				dropDown = dropDown.OwnerItem != null ? dropDown.OwnerItem.Owner as ToolStripDropDown : null;
			return dropDown != null;
		}
	}

	// Menu bar: one drop-down per top-level command.
	public class MenuControl : MenuStrip
	{
		readonly MenuCommandCollection _commands = new MenuCommandCollection();

		public MenuControl()
		{
			_commands.Changed += Rebuild;
		}

		public MenuCommandCollection MenuCommands { get { return _commands; } }
		public VisualStyle Style { set { } }
		public Animate Animate { set { } }

		void Rebuild(object sender, EventArgs e)
		{
			Items.Clear();
			foreach (MenuCommand c in _commands)
			{
				c.Changed -= Rebuild;
				c.Changed += Rebuild;
				if (c.Visible)
					Items.Add(MenuBuilder.Item(c, delegate(MenuCommand chosen) { chosen.OnClick(); }));
			}
		}
	}
}
