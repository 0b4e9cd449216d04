/*
 * Declares container operations: adding a newly created view, showing or hiding panes at once or
 * asynchronously, enumerating inner and docking controls, and setting status text, window caption,
 * mouse cursor and the terminal context menu position.
 */
using Tallelio.Alex.Features;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace Tallelio.Alex
{
    public interface IAlexContainer
    {
        void AddView(ViewCreationResult r);
        void ShowPane(Control c, bool show);
        IEnumerable InnerControls{ get;}
        IEnumerable DockingControls { get;}
        void AsyncShowPane(Control c, bool show);
        void SetStatusBarText(string text);
        void SetWindowCaption(string text);
        void SetMouseCursor(Cursor cursor);
        void ShowTerminalContextMenu(Point pt);
    }
}
