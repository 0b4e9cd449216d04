/*
 * Defines the contracts between views and the menus they share. Every view exposes one control and
 * is handed a shared menu object on attach and on detach; the singleton variant adds a name, and
 * the terminal variant adds resizing, disconnect-and-close and a context menu shown at a point.
 * The shared menu object offers an Enable flag for each common item and pairs of Add and Remove
 * methods that take EventHandler delegates for that item.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Tallelio.Alex.Views
{
    /// <summary>
    /// 唯一一個だけインスタンスが存在考えるビュー
    /// </summary>
    public interface IAlSingletonView:IAlView
    {
        /// <summary>
        /// Read-only name for the view; implementers supply only a getter.
        /// </summary>
        string AlexViewName
        {
            get;
        }

    }

    public interface IAlView
    {
        /// <summary>
        /// The control through which this view appears and is handled by the container.
        /// </summary>
        Control ViewControl{get;}
        /// <summary>
        /// Attach and detach receive the same kind of shared menu object, so whatever a view
        /// enables or registers on attach can be undone on detach.
        /// </summary>
        void AttachViewMenu(IViewCommonMenus menus);
        void DetachViewMenu(IViewCommonMenus menus);
    }

    public interface IAlTerminalView:IAlView
    {
        /// <summary>
        /// Resizes the terminal to fit; callers invoke it without arguments, so the size is taken
        /// from the view's own state.
        /// </summary>
        void AdjustTerminalSize();
        void DisconnectAndClose();
        /// <summary>
        /// The point is passed together with the parent control it belongs to.
        /// </summary>
        void ShowContextMenu(Control parent,Point pt);
    }

    public interface IViewCommonMenus
    {
        /// <summary>
        /// Each Enable property belongs to the item whose Add and Remove handler methods carry the
        /// same name below.
        /// </summary>
        bool EnableMenuSaveAs
        {
            get;set;
        }
        bool EnableMenuCopy
        {
            get;set;
        }
        bool EnableMenuPaste
        {
            get;set;
        }
        bool EnableMenuSelectAll
        {
            get;set;
        }
        bool EnableMenuRefresh
        {
            get;set;
        }
        bool EnableMenuLocalEcho
        {
            get;set;
        }
        bool EnableMenuNewLine
        {
            get;set;
        }
        bool EnableMenuEncoding
        {
            get;set;
        }
        bool EnableMenuResetTerminal
        {
            get;set;
        }
        /// <summary>
        /// Update handlers exist only for local echo, the four encodings and the three newline
        /// modes; every other item takes click handlers only.
        /// </summary>
        void AddMenuSaveAsClickHandler(EventHandler e);
        void AddMenuCopyClickHandler(EventHandler e);
        void AddMenuPasteClickHandler(EventHandler e);
        void AddMenuSelectAllClickHandler(EventHandler e);
        void AddMenuRefreshClickHandler(EventHandler e);
        void AddMenuLocalEchoClickHandler(EventHandler e);
        void AddMenuLocalEchoUpdateHandler(EventHandler e);
        /// <summary>
        /// Encoding items come in four choices, ISO-8859-1, EUC-JP, Shift_JIS and UTF-8, each with
        /// its own click and update handler pair.
        /// </summary>
        void AddMenuEncoding_ISO_8859_1ClickHandler(EventHandler e);
        void AddMenuEncoding_ISO_8859_1UpdateHandler(EventHandler e);
        void AddMenuEncoding_EUC_JPClickHandler(EventHandler e);
        void AddMenuEncoding_EUC_JPUpdateHandler(EventHandler e);
        void AddMenuEncoding_Shift_JISClickHandler(EventHandler e);
        void AddMenuEncoding_Shift_JISUpdateHandler(EventHandler e);
        void AddMenuEncoding_UTF8ClickHandler(EventHandler e);
        void AddMenuEncoding_UTF8UpdateHandler(EventHandler e);
        /// <summary>
        /// Newline items come in three choices, CR, LF and CRLF, each with a click and an update
        /// handler pair.
        /// </summary>
        void AddMenuNewLine_CRClickHandler(EventHandler e);
        void AddMenuNewLine_CRUpdateHandler(EventHandler e);
        void AddMenuNewLine_LFClickHandler(EventHandler e);
        void AddMenuNewLine_LFUpdateHandler(EventHandler e);
        void AddMenuNewLine_CRLFClickHandler(EventHandler e);
        void AddMenuNewLine_CRLFUpdateHandler(EventHandler e);
        void AddMenuResetTerminalClickHandler(EventHandler e);

        /// <summary>
        /// Each Remove method mirrors the Add method of the same item and kind, taking the handler
        /// to take off.
        /// </summary>
        void RemoveMenuSaveAsClickHandler(EventHandler e);
        void RemoveMenuCopyClickHandler(EventHandler e);
        void RemoveMenuPasteClickHandler(EventHandler e);
        void RemoveMenuSelectAllClickHandler(EventHandler e);
        void RemoveMenuRefreshClickHandler(EventHandler e);
        void RemoveMenuLocalEchoClickHandler(EventHandler e);
        void RemoveMenuLocalEchoUpdateHandler(EventHandler e);
        void RemoveMenuEncoding_ISO_8859_1ClickHandler(EventHandler e);
        void RemoveMenuEncoding_ISO_8859_1UpdateHandler(EventHandler e);
        void RemoveMenuEncoding_EUC_JPClickHandler(EventHandler e);
        void RemoveMenuEncoding_EUC_JPUpdateHandler(EventHandler e);
        void RemoveMenuEncoding_Shift_JISClickHandler(EventHandler e);
        void RemoveMenuEncoding_Shift_JISUpdateHandler(EventHandler e);
        void RemoveMenuEncoding_UTF8ClickHandler(EventHandler e);
        void RemoveMenuEncoding_UTF8UpdateHandler(EventHandler e);
        void RemoveMenuNewLine_CRClickHandler(EventHandler e);
        void RemoveMenuNewLine_CRUpdateHandler(EventHandler e);
        void RemoveMenuNewLine_LFClickHandler(EventHandler e);
        void RemoveMenuNewLine_LFUpdateHandler(EventHandler e);
        void RemoveMenuNewLine_CRLFClickHandler(EventHandler e);
        void RemoveMenuNewLine_CRLFUpdateHandler(EventHandler e);
        void RemoveMenuResetTerminalClickHandler(EventHandler e);

    }
}
