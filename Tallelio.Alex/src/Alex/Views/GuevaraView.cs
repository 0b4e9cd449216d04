/*
 * A terminal pane that adds a right-click menu, shared application-menu wiring and keyboard
 * shortcuts for editing and configuring the connection it shows. The constructor builds the popup
 * once and hooks Ctrl+A, Ctrl+C and Ctrl+V. AttachViewMenu and DetachViewMenu enable or disable
 * the shared menu entries and add or remove the same handler methods the popup uses, so both
 * routes change the same connection settings. Click handlers write to Connection.Param (encoding,
 * transmitted new line, local echo), and Update handlers set each item's check mark from those
 * values. Paste, select-all, reset and disconnect go through a ConnectionCommandTarget built for
 * each call around the current connection.
 */
using System;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Controls;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Menus;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Features;
using Tallelio.Guevara;
using Tallelio.Guevara.Communication;
using Tallelio.Guevara.Terminal;
using VaraTerm;

namespace Tallelio.Alex.Views
{
 /**
  * This class is a view to show the contents of ConnectionTag.
  */
	internal class GuevaraView : TerminalPane, IAlTerminalView
	{
		/// <summary>
		/// Built once per view in the constructor and reused by every ShowContextMenu call, so its
		/// items keep their handlers bound to this instance.
		/// </summary>
		AlPopupMenu _popupMenu;

		public GuevaraView()
		{
			this.KeyDown += new KeyEventHandler(GuevaraView_KeyDown);

			_popupMenu = CreatePopupMenu();
		}

		//
		// Implementation of IAlTerminalView
		//
		public Control ViewControl
		{
			get{ return this; }
		}
		
		/// <summary>
		/// Enables the shared menu entries for this view and hooks its handlers. Every entry added
		/// here has a matching removal in DetachViewMenu, so a new menu entry must be added to both
		/// methods together.
		/// </summary>
		public virtual void AttachViewMenu(IViewCommonMenus menus)
		{
			menus.EnableMenuCopy = true;
			menus.EnableMenuPaste = true;
			menus.EnableMenuSelectAll = true;
			menus.EnableMenuLocalEcho = true;
			menus.EnableMenuEncoding = true;
			menus.EnableMenuNewLine = true;
			menus.EnableMenuResetTerminal = true;

			menus.AddMenuCopyClickHandler( new EventHandler(PopupMenu_Copy_Click ) );
			menus.AddMenuPasteClickHandler( new EventHandler(PopupMenu_Paste_Click ) );
			menus.AddMenuSelectAllClickHandler( new EventHandler(PopupMenu_SelectAll_Click ) );
			menus.AddMenuLocalEchoClickHandler( new EventHandler(PopupMenu_LocalEcho_Click ) );
			menus.AddMenuLocalEchoUpdateHandler( new EventHandler(PopupMenu_LocalEcho_Update) );

			menus.AddMenuEncoding_ISO_8859_1ClickHandler(new EventHandler(PopupMenu_Encoding_ISO8859_1_Click ) );
			menus.AddMenuEncoding_ISO_8859_1UpdateHandler(new EventHandler(PopupMenu_Encoding_ISO8859_1_Update) );
			menus.AddMenuEncoding_EUC_JPClickHandler(new EventHandler(PopupMenu_Encoding_EUC_JP_Click ) );
			menus.AddMenuEncoding_EUC_JPUpdateHandler(new EventHandler(PopupMenu_Encoding_EUC_JP_Update) );
			menus.AddMenuEncoding_Shift_JISClickHandler(new EventHandler(PopupMenu_Encoding_Shift_JIS_Click ) );
			menus.AddMenuEncoding_Shift_JISUpdateHandler(new EventHandler(PopupMenu_Encoding_Shift_JIS_Update) );
			menus.AddMenuEncoding_UTF8ClickHandler(new EventHandler(PopupMenu_Encoding_UTF8_Click ) );
			menus.AddMenuEncoding_UTF8UpdateHandler(new EventHandler(PopupMenu_Encoding_UTF8_Update) );

			menus.AddMenuNewLine_CRClickHandler( new EventHandler(PopupMenu_TransmitNewLine_CR_Click ) );
			menus.AddMenuNewLine_CRUpdateHandler( new EventHandler(PopupMenu_TransmitNewLine_CR_Update) );
			menus.AddMenuNewLine_LFClickHandler( new EventHandler(PopupMenu_TransmitNewLine_LF_Click ) );
			menus.AddMenuNewLine_LFUpdateHandler( new EventHandler(PopupMenu_TransmitNewLine_LF_Update) );
			menus.AddMenuNewLine_CRLFClickHandler( new EventHandler(PopupMenu_TransmitNewLine_CRLF_Click ) );
			menus.AddMenuNewLine_CRLFUpdateHandler( new EventHandler(PopupMenu_TransmitNewLine_CRLF_Update) );
			menus.AddMenuResetTerminalClickHandler( new EventHandler(PopupMenu_ResetTerminal_Click ) );
		}
		
		/// <summary>
		/// Mirrors AttachViewMenu entry for entry: it disables each shared menu and passes handlers
		/// for the same methods on this instance so they can be matched against the ones added
		/// earlier.
		/// </summary>
		public virtual void DetachViewMenu(IViewCommonMenus menus)
		{
			menus.EnableMenuCopy = false;
			menus.EnableMenuPaste = false;
			menus.EnableMenuSelectAll = false;
			menus.EnableMenuLocalEcho = false;
			menus.EnableMenuEncoding = false;
			menus.EnableMenuNewLine = false;
			menus.EnableMenuResetTerminal = false;

			menus.RemoveMenuCopyClickHandler( new EventHandler(PopupMenu_Copy_Click ) );
			menus.RemoveMenuPasteClickHandler( new EventHandler(PopupMenu_Paste_Click ) );
			menus.RemoveMenuSelectAllClickHandler( new EventHandler(PopupMenu_SelectAll_Click ) );
			menus.RemoveMenuLocalEchoClickHandler( new EventHandler(PopupMenu_LocalEcho_Click ) );
			menus.RemoveMenuLocalEchoUpdateHandler( new EventHandler(PopupMenu_LocalEcho_Update) );

			menus.RemoveMenuEncoding_ISO_8859_1ClickHandler(new EventHandler(PopupMenu_Encoding_ISO8859_1_Click ) );
			menus.RemoveMenuEncoding_ISO_8859_1UpdateHandler(new EventHandler(PopupMenu_Encoding_ISO8859_1_Update) );
			menus.RemoveMenuEncoding_EUC_JPClickHandler(new EventHandler(PopupMenu_Encoding_EUC_JP_Click ) );
			menus.RemoveMenuEncoding_EUC_JPUpdateHandler(new EventHandler(PopupMenu_Encoding_EUC_JP_Update) );
			menus.RemoveMenuEncoding_Shift_JISClickHandler(new EventHandler(PopupMenu_Encoding_Shift_JIS_Click ) );
			menus.RemoveMenuEncoding_Shift_JISUpdateHandler(new EventHandler(PopupMenu_Encoding_Shift_JIS_Update) );
			menus.RemoveMenuEncoding_UTF8ClickHandler(new EventHandler(PopupMenu_Encoding_UTF8_Click ) );
			menus.RemoveMenuEncoding_UTF8UpdateHandler(new EventHandler(PopupMenu_Encoding_UTF8_Update) );

			menus.RemoveMenuNewLine_CRClickHandler( new EventHandler(PopupMenu_TransmitNewLine_CR_Click ) );
			menus.RemoveMenuNewLine_CRUpdateHandler( new EventHandler(PopupMenu_TransmitNewLine_CR_Update) );
			menus.RemoveMenuNewLine_LFClickHandler( new EventHandler(PopupMenu_TransmitNewLine_LF_Click ) );
			menus.RemoveMenuNewLine_LFUpdateHandler( new EventHandler(PopupMenu_TransmitNewLine_LF_Update) );
			menus.RemoveMenuNewLine_CRLFClickHandler( new EventHandler(PopupMenu_TransmitNewLine_CRLF_Click ) );
			menus.RemoveMenuNewLine_CRLFUpdateHandler( new EventHandler(PopupMenu_TransmitNewLine_CRLF_Update) );
			menus.RemoveMenuResetTerminalClickHandler( new EventHandler(PopupMenu_ResetTerminal_Click ) );
		}

		/// <summary>
		/// The connection is told to disconnect before the container is asked to hide this pane;
		/// the hide is requested asynchronously rather than done here.
		/// </summary>
		public void DisconnectAndClose()
		{
			new ConnectionCommandTarget(Connection).Disconnect();
			AlEnv.AlexContainer.AsyncShowPane(this, false);
		}

		/// <summary>
		/// Sends TerminalSize width and height to the connection; with no connection attached it
		/// does nothing, so it can be called before Attach.
		/// </summary>
		public void AdjustTerminalSize()
		{
			Size s = TerminalSize;
			if( Connection!=null )
				Connection.Resize(s.Width, s.Height);
		}

		public void ShowContextMenu(Control parent, Point pt)
		{
			// A non-zero Handle is taken to mean the popup is already being tracked, so a second
			// request is ignored instead of opening the menu again.
			if( _popupMenu.Handle!=IntPtr.Zero )
				return;

			// pt is relative to parent; PointToScreen converts it to the screen coordinates
			// TrackPopup receives.
			_popupMenu.TrackPopup(parent.PointToScreen(pt));
		}

		AlPopupMenu CreatePopupMenu()
		{
			AlPopupMenu popup = new AlPopupMenu();

			// This single separator instance is added three times to the top-level menu.
			AlMenuItem separator = new AlMenuItem(null, "separator");
			separator.Text = "-";

			AlMenuItem item = new AlMenuItem(null, "copy", AlEnv.Strings.GetString("ContextMenu.GuevaraView.Copy") );
			item.ImageList = AlEnv.ImageList.IL16;
			// Copy and paste take images 24 and 25 from the shared IL16 image list; the other
			// items have no image.
			item.ImageIndex = 24;
			item.Click += new EventHandler(PopupMenu_Copy_Click);
			popup.MenuCommands.Add(item);
			
			item = new AlMenuItem(null, "paste", AlEnv.Strings.GetString("ContextMenu.GuevaraView.Paste") );
			item.ImageList = AlEnv.ImageList.IL16;
			item.ImageIndex = 25;
			item.Click += new EventHandler(PopupMenu_Paste_Click);
			popup.MenuCommands.Add(item);

			popup.MenuCommands.Add(separator);

			item = new AlMenuItem(null, "select-all", AlEnv.Strings.GetString("ContextMenu.GuevaraView.SelectAll") );
			item.Click += new EventHandler(PopupMenu_SelectAll_Click);
			popup.MenuCommands.Add(item);

			popup.MenuCommands.Add(separator);

			AlMenuItem parentItem, childItem;

			// Submenu parents such as this one have no Click handler; only their child items
			// change settings.
			parentItem = new AlMenuItem(null, "transmit-new-line", AlEnv.Strings.GetString("ContextMenu.GuevaraView.NewLine") );
			popup.MenuCommands.Add(parentItem);

			childItem = new AlMenuItem(null, "transmit-new-line-cr", AlEnv.Strings.GetString("ContextMenu.GuevaraView.NewLine_CR") );
			childItem.Click += new EventHandler(PopupMenu_TransmitNewLine_CR_Click);
			childItem.Update += new EventHandler(PopupMenu_TransmitNewLine_CR_Update);
			parentItem.MenuCommands.Add(childItem);

			childItem = new AlMenuItem(null, "transmit-new-line-lf", AlEnv.Strings.GetString("ContextMenu.GuevaraView.NewLine_LF") );
			childItem.Click += new EventHandler(PopupMenu_TransmitNewLine_LF_Click);
			childItem.Update += new EventHandler(PopupMenu_TransmitNewLine_LF_Update);
			parentItem.MenuCommands.Add(childItem);

			childItem = new AlMenuItem(null, "transmit-new-line-crlf", AlEnv.Strings.GetString("ContextMenu.GuevaraView.NewLine_CRLF") );
			childItem.Click += new EventHandler(PopupMenu_TransmitNewLine_CRLF_Click);
			childItem.Update += new EventHandler(PopupMenu_TransmitNewLine_CRLF_Update);
			parentItem.MenuCommands.Add(childItem);

			parentItem = new AlMenuItem(null, "encoding", AlEnv.Strings.GetString("ContextMenu.GuevaraView.Encoding") );
			popup.MenuCommands.Add(parentItem);

			childItem = new AlMenuItem(null, "encoding-iso-8859-1", AlEnv.Strings.GetString("ContextMenu.GuevaraView.Encoding_ISO_8859_1") );
			childItem.Click += new EventHandler(PopupMenu_Encoding_ISO8859_1_Click);
			childItem.Update += new EventHandler(PopupMenu_Encoding_ISO8859_1_Update);
			parentItem.MenuCommands.Add(childItem);

			childItem = new AlMenuItem(null, "encoding-euc-jp", AlEnv.Strings.GetString("ContextMenu.GuevaraView.Encoding_EUC_JP") );
			childItem.Click += new EventHandler(PopupMenu_Encoding_EUC_JP_Click);
			childItem.Update += new EventHandler(PopupMenu_Encoding_EUC_JP_Update);
			parentItem.MenuCommands.Add(childItem);

			childItem = new AlMenuItem(null, "encoding-shift-jis", AlEnv.Strings.GetString("ContextMenu.GuevaraView.Encoding_Shift_JIS") );
			childItem.Click += new EventHandler(PopupMenu_Encoding_Shift_JIS_Click);
			childItem.Update += new EventHandler(PopupMenu_Encoding_Shift_JIS_Update);
			parentItem.MenuCommands.Add(childItem);

			childItem = new AlMenuItem(null, "encoding-utf-8", AlEnv.Strings.GetString("ContextMenu.GuevaraView.Encoding_UTF8") );
			childItem.Click += new EventHandler(PopupMenu_Encoding_UTF8_Click);
			childItem.Update += new EventHandler(PopupMenu_Encoding_UTF8_Update);
			parentItem.MenuCommands.Add(childItem);

			item = new AlMenuItem(null, "local-echo", AlEnv.Strings.GetString("ContextMenu.GuevaraView.LocalEcho") );
			// Starts checked, but its Update handler sets Checked from Connection.Param.LocalEcho.
			item.Checked = true;
			item.Click += new EventHandler(PopupMenu_LocalEcho_Click);
			item.Update += new EventHandler(PopupMenu_LocalEcho_Update);
			popup.MenuCommands.Add(item);

			popup.MenuCommands.Add(separator);

			item = new AlMenuItem(null, "reset-terminal", AlEnv.Strings.GetString("ContextMenu.GuevaraView.ResetTerminal") );
			item.Click += new EventHandler(PopupMenu_ResetTerminal_Click);
			popup.MenuCommands.Add(item);

			return popup;
		}

		/// <summary>
		/// Copy goes through the global command target, while paste and select-all go through a
		/// target wrapping this view's connection.
		/// </summary>
		private void PopupMenu_Copy_Click(object sender, EventArgs e)
		{
			GEnv.GlobalCommandTarget.Copy();
		}

		private void PopupMenu_Paste_Click(object sender, EventArgs e)
		{
			new ConnectionCommandTarget(Connection).Paste();
		}

		private void PopupMenu_SelectAll_Click(object sender, EventArgs e)
		{
			new ConnectionCommandTarget(Connection).SelectAll();
		}

		/// <summary>
		/// Each encoding Click writes one EncodingType, and its Update checks the item only when
		/// the parameter equals that value, so at most one of the four encoding items is checked;
		/// none is checked if the encoding is some other type.
		/// </summary>
		private void PopupMenu_Encoding_ISO8859_1_Click(object sender, EventArgs e)
		{
			Connection.Param.Encoding = EncodingType.ISO8859_1;
		}
		private void PopupMenu_Encoding_ISO8859_1_Update(object sender, EventArgs e)
		{
			// sender is the menu item raising Update; the cast assumes these handlers are only
			// attached to MenuCommand items.
			MenuCommand menu = (MenuCommand)sender;
			menu.Checked = (Connection.Param.Encoding==EncodingType.ISO8859_1);
		}

		private void PopupMenu_Encoding_EUC_JP_Click(object sender, EventArgs e)
		{
			Connection.Param.Encoding = EncodingType.EUC_JP;
		}
		private void PopupMenu_Encoding_EUC_JP_Update(object sender, EventArgs e)
		{
			MenuCommand menu = (MenuCommand)sender;
			menu.Checked = (Connection.Param.Encoding==EncodingType.EUC_JP);
		}

		private void PopupMenu_Encoding_Shift_JIS_Click(object sender, EventArgs e)
		{
			Connection.Param.Encoding = EncodingType.SJIS;
		}
		private void PopupMenu_Encoding_Shift_JIS_Update(object sender, EventArgs e)
		{
			MenuCommand menu = (MenuCommand)sender;
			menu.Checked = (Connection.Param.Encoding==EncodingType.SJIS);
		}

		private void PopupMenu_Encoding_UTF8_Click(object sender, EventArgs e)
		{
			Connection.Param.Encoding = EncodingType.UTF8;
		}
		private void PopupMenu_Encoding_UTF8_Update(object sender, EventArgs e)
		{
			MenuCommand menu = (MenuCommand)sender;
			menu.Checked = (Connection.Param.Encoding==EncodingType.UTF8);
		}

		/// <summary>
		/// The new-line handlers follow the same pattern as the encodings: CR, LF and CRLF each set
		/// TransmitNL, and each Update checks its item only while TransmitNL holds that value.
		/// </summary>
		private void PopupMenu_TransmitNewLine_CR_Click(object sender, EventArgs e)
		{
			Connection.Param.TransmitNL = NewLine.CR;
		}
		private void PopupMenu_TransmitNewLine_CR_Update(object sender, EventArgs e)
		{
			MenuCommand menu = (MenuCommand)sender;
			menu.Checked = (Connection.Param.TransmitNL==NewLine.CR);
		}

		private void PopupMenu_TransmitNewLine_LF_Click(object sender, EventArgs e)
		{
			Connection.Param.TransmitNL = NewLine.LF;
		}
		private void PopupMenu_TransmitNewLine_LF_Update(object sender, EventArgs e)
		{
			MenuCommand menu = (MenuCommand)sender;
			menu.Checked = (Connection.Param.TransmitNL==NewLine.LF);
		}

		private void PopupMenu_TransmitNewLine_CRLF_Click(object sender, EventArgs e)
		{
			Connection.Param.TransmitNL = NewLine.CRLF;
		}
		private void PopupMenu_TransmitNewLine_CRLF_Update(object sender, EventArgs e)
		{
			MenuCommand menu = (MenuCommand)sender;
			menu.Checked = (Connection.Param.TransmitNL==NewLine.CRLF);
		}

		/// <summary>
		/// Toggles rather than sets, so each click flips local echo; the check mark follows through
		/// PopupMenu_LocalEcho_Update.
		/// </summary>
		private void PopupMenu_LocalEcho_Click(object sender, EventArgs e)
		{
			Connection.Param.LocalEcho = !Connection.Param.LocalEcho;
		}

		private void PopupMenu_LocalEcho_Update(object sender, EventArgs e)
		{
			MenuCommand menu = (MenuCommand)sender;
			menu.Checked = Connection.Param.LocalEcho;
		}

		private void PopupMenu_SendBreak_Click(object sender, EventArgs e)
		{
			new ConnectionCommandTarget(Connection).SendBreak();
		}

		private void PopupMenu_ResetTerminal_Click(object sender, EventArgs e)
		{
			new ConnectionCommandTarget(Connection).ResetTerminal();
		}

		/// <summary>
		/// Modifiers must equal Keys.Control exactly, so Ctrl+Shift+C or Ctrl+Alt+V match none of
		/// the branches and the key is left unhandled.
		/// </summary>
		private void GuevaraView_KeyDown(object sender, KeyEventArgs e)
		{
			// Ctrl+A selects all, Ctrl+C copies through the global target, and Ctrl+V pastes to
			// the connection.
			if( e.KeyCode==Keys.A && e.Modifiers==Keys.Control )
				new ConnectionCommandTarget(Connection).SelectAll();
			else if( e.KeyCode==Keys.C && e.Modifiers==Keys.Control )
				GEnv.GlobalCommandTarget.Copy();
			else if( e.KeyCode==Keys.V && e.Modifiers==Keys.Control )
				new ConnectionCommandTarget(Connection).Paste();
		}
	}
}
