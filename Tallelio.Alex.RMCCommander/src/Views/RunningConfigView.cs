/*
 * Shows an RMC's running configuration as text and lets the user save it to a file, from the
 * view's context menu or from the shared Save As menu, which is enabled while the view's menus are
 * attached.
 */
namespace Tallelio.Alex.RMCCommander.Views {
using System;
using System.Windows.Forms;
using System.IO;

using Crownwood.DotNetMagic.Menus;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Features;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Resources;
using Tallelio.Alex.Views;

/// <summary>
/// Show RMC's RunningConfig
/// </summary>
public class RunningConfigView : RMCTextView {

  public RunningConfigView(RMC target, RMCTextViewDataGetTask task) : base(target, task) {
  }

  public override string Title {
    get {
      return CommanderEnv.Strings.GetString("Form.RunningConfigView.Title", TargetRMC.Name);
    }
  }

  /// <summary>
  /// Adds a separator, then a localized save item that uses the same handler as Save As.
  /// </summary>
  protected override void OnCreatePopupMenu(AlPopupMenu popupMenu) {
    popupMenu.MenuCommands.Add(new AlMenuItem(null, "separator", "-"));
    AlMenuItem item = new AlMenuItem(null, "save-to-file");
    item.Text = CommanderEnv.Strings.GetString("ContextMenu.RunningConfigView.SaveAs");
    item.ImageList = AlEnv.ImageList.IL16; item.ImageIndex = (int)ImageList16.SaveToFile;  item.Click+=new EventHandler(OnSaveToFileClicked);
    popupMenu.MenuCommands.Add(item);
  }

  /// <summary>
  /// Writes the view's Text to the chosen path and replaces any existing file; cancelling the
  /// dialog writes nothing.
  /// </summary>
  void OnSaveToFileClicked(object sender,EventArgs args) {
    SaveFileDialog dlg = new SaveFileDialog();
    dlg.Filter = "RMC Configuration Files (*.txt)|*.txt|All Files|*";
    if(dlg.ShowDialog(AlEnv.Frame)==DialogResult.OK) {
      using(StreamWriter sw = new StreamWriter(dlg.FileName,false)) {
        sw.Write(Text);
        sw.Flush();
      }
    }
  }
  public override void AttachViewMenu(IViewCommonMenus menus) {
    base.AttachViewMenu(menus);
    menus.EnableMenuSaveAs = true;
    menus.AddMenuSaveAsClickHandler(new System.EventHandler(this.OnSaveToFileClicked));
  }
  /// <summary>
  /// Removing a new delegate still works, because delegates for the same instance and method
  /// compare equal, so this undoes the handler added in AttachViewMenu.
  /// </summary>
  public override void DetachViewMenu(IViewCommonMenus menus){
    base.DetachViewMenu(menus);
    menus.EnableMenuSaveAs = false;
    menus.RemoveMenuSaveAsClickHandler(new System.EventHandler(this.OnSaveToFileClicked));
    }
}
}
