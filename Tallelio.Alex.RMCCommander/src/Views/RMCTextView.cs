/*
 * Shows text fetched from an RMC by a scripted task in a read-only, fixed-width box. RMCTextView
 * owns the box, a popup menu with copy, select all and refresh, and the wiring to the common view
 * menus. A refresh clears the box and calls ExecDownload, which shows the task's dialog and, on
 * OK, copies the task's TextData into the box. RMCLogView adds a title naming the log source and
 * saving to a file. LogGetTask's script runs CommanderUtil's set-no-terminal command and then
 * "show log" for one source, and once all commands finish it strips prompt lines from that output
 * to form TextData.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Tallelio.Alex.Objects;
using Tallelio.Alex.Scripting;
using Tallelio.Alex.Views;
using Tallelio.Alex.Features;
using Tallelio.Alex.Menus;
using Tallelio.Alex.Resources;
using System.Drawing;
using System.IO;

namespace Tallelio.Alex.RMCCommander.Views
{
	/// <summary>
	/// Base for read-only RMC text views; subclasses supply Title and may add popup items through
	/// OnCreatePopupMenu.
	/// </summary>
	public abstract class RMCTextView : UserControl, IAlTextView
	{
        private RMC _target;
        private RMCTextViewDataGetTask _task;

        private TextBox		_textBox;

        private AlPopupMenu _popupMenu;

        public RMCTextView(RMC target, RMCTextViewDataGetTask task)
        {
            // The target is exposed through TargetRMC. The task may be null, in which case
            // ExecDownload does nothing and returns false.
            _target = target;
            _task = task;
            // CreatePopupMenu is virtual and runs inside this base constructor. An override of
            // OnCreatePopupMenu therefore runs before the derived constructor body and must not
            // rely on fields that body sets.
            _popupMenu = CreatePopupMenu();

            AddTextBox();
        }

        public abstract string Title { get; }

        private void AddTextBox() {
            _textBox = new TextBox();
            _textBox.Anchor = (((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right);
            _textBox.Multiline = true;
            _textBox.ScrollBars = ScrollBars.Both;
            _textBox.ReadOnly = true;
            _textBox.WordWrap = false;
            _textBox.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Window);
            _textBox.ForeColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.WindowText);
            _textBox.Dock = DockStyle.Fill;
            // An empty ContextMenu suppresses the TextBox's built-in edit menu, so a right-click
            // shows only the AlPopupMenu opened in _textBox_MouseUp.
            _textBox.ContextMenu = new ContextMenu();
            _textBox.MouseUp += new System.Windows.Forms.MouseEventHandler(this._textBox_MouseUp);
            _textBox.KeyDown += new KeyEventHandler(this._textBox_KeyDown);

            // Both fonts are fixed-width, so columned output lines up; the Japanese setting picks
            // a font that also covers Japanese characters.
            if(AlEnv.Language == "japanese") {
                _textBox.Font = new System.Drawing.Font("MS Gothic", 10F);
            } else {
                _textBox.Font = new System.Drawing.Font("Courier New", 9F);
            }
            Controls.Add(_textBox);
        }

        #region G± : CeLXgjãu
        protected virtual AlPopupMenu CreatePopupMenu() {
            AlPopupMenu menu = new AlPopupMenu();
            AlMenuItem separator = new AlMenuItem(null, "separator"); 
            separator.Text = "-";

            AlMenuItem item = new AlMenuItem(null, "copy"); 
            item.Text = CommanderEnv.Strings.GetString("ContextMenu.RMCTextView.Copy");
            item.ImageList = AlEnv.ImageList.IL16;
            item.ImageIndex = 24;
            item.Click += new System.EventHandler(this.PopupMenu_Copy_Click);
            menu.MenuCommands.Add(item);
            menu.MenuCommands.Add(separator);

            item = new AlMenuItem(null, "select-all"); 
            item.Text = CommanderEnv.Strings.GetString("ContextMenu.RMCTextView.SelectAll");
            item.Click += new System.EventHandler(this.PopupMenu_SelectAll_Click);
            menu.MenuCommands.Add(item);
            menu.MenuCommands.Add(separator);

            item = new AlMenuItem(null, "update-log");
            item.Text = CommanderEnv.Strings.GetString("ContextMenu.RMCTextView.Refresh");
            item.Click += new System.EventHandler(this.PopupMenu_UpdateLog_Click);
            menu.MenuCommands.Add(item);

            // The hook runs after the base items are added, so subclass items appear at the end of
            // the menu.
            OnCreatePopupMenu(menu);

            return menu;
        }

        protected virtual void OnCreatePopupMenu(AlPopupMenu popupMenu) {}

        /// <summary>
        /// Copy does nothing when no text is selected, which leaves the clipboard unchanged.
        /// </summary>
        private void PopupMenu_Copy_Click(object sender, EventArgs e) {
            //IðÍàÌê¶ÊüÌê¶ŸÉŸÂ¸
            if (_textBox.SelectionLength > 0)
                _textBox.Copy();
        }

        private void PopupMenu_SelectAll_Click(object sender, EventArgs e) {
            _textBox.SelectAll();
        }

        /// <summary>
        /// Refresh empties the box before fetching, so a failed fetch leaves it empty.
        /// </summary>
        private void PopupMenu_UpdateLog_Click(object sender, EventArgs e) {
            _textBox.Clear();
		 ExecDownload();
		
        }
	
	/// <summary>
	/// Runs the data task modally over the main frame and returns true only when the dialog result
	/// is OK; the box then receives TextData with nothing selected. An aborted task gives a
	/// cancellation warning, any other non-OK result gives an error warning, and an exception gives
	/// a failure warning. All three return false without writing to the box.
	/// </summary>
	public bool ExecDownload() {
            if (_task == null)
                return false;

            bool result = false;
            try {
                //Dialog : OK
                //Failed : Cancel or Error
                if(_task.ShowDialog(AlEnv.Frame) == System.Windows.Forms.DialogResult.OK) {
                    _textBox.Text = _task.TextData;
                    _textBox.SelectionLength = 0;
                    result = true;

				
                } else if(_task.Status == SyncScriptTaskWindow.TaskStatus.Aborted) {
                    CommanderUtil.Warning(AlEnv.Frame, "Message.Common.ObtainingDataCancelled");
     
                    result = false;
                } else {
                    CommanderUtil.Warning(AlEnv.Frame, "Message.Common.ErrorOccurredWhileObtainingData");
 
                    result = false;
                }
            } catch(Exception) {
                CommanderUtil.Warning(AlEnv.Frame, "Message.Common.FailedToObtainingData");
                      
                result = false;
            }
            return result;
        }

        #endregion //-- G± : CeLXgjãu --

        private void _textBox_MouseUp(object sender, MouseEventArgs e) {
            //Ogì(Eì± : RMCÜÅ)
            if (e.Button == MouseButtons.Right) {
                //é : Å[ÅAÈÇçÎÌÅA
                if (_popupMenu.Handle != IntPtr.Zero)
                    return;
                //IÀÞtamNXÌÌ!
                _popupMenu.TrackPopup(_textBox.PointToScreen(new Point(e.X, e.Y)));
            }
        }

        /// <summary>
        /// Ctrl+A selects all, and F5 refreshes through the same path as the popup's refresh item.
        /// </summary>
        private void _textBox_KeyDown(object sender, KeyEventArgs e) {
            //Ctrl + A : Sel. All
            if (e.KeyCode == Keys.A && e.Modifiers==Keys.Control) {
                _textBox.SelectAll();
                return;
            }
            //F5
            if (e.KeyCode == Keys.F5 && e.Modifiers==Keys.None) {
                PopupMenu_UpdateLog_Click(this, new EventArgs());
                return;
            }
        }

		#region öJ
		/// <summary>
		/// The RMC given at construction.
		/// </summary>
		public RMC TargetRMC
		{
			get { return _target; }
		}

		/// <summary>
		/// Reads the box contents; RMCLogView saves this value to file.
		/// </summary>
		public override string Text
		{
			get { return _textBox.Text; }
		}
		#endregion

        #region IAlTextView * IAlView é¼
        public Control ViewControl
        {
            get { return this; }
        }
        /// <summary>
        /// Enables the common Copy, Select All and Refresh menus and routes them to the same
        /// handlers as the popup. Detach reverses this: delegates built over the same instance and
        /// method compare equal, so the fresh ones passed on removal match the ones added here.
        /// </summary>
        public virtual void AttachViewMenu(IViewCommonMenus menus) {
            menus.EnableMenuCopy = true;
            menus.EnableMenuSelectAll = true;
            menus.EnableMenuRefresh = true;

            menus.AddMenuCopyClickHandler(new EventHandler(PopupMenu_Copy_Click));
            menus.AddMenuSelectAllClickHandler(new EventHandler(PopupMenu_SelectAll_Click));
            menus.AddMenuRefreshClickHandler(new EventHandler(PopupMenu_UpdateLog_Click));
        }

        public virtual void DetachViewMenu(IViewCommonMenus menus) {
            menus.EnableMenuCopy = false;
            menus.EnableMenuSelectAll = false;
            menus.EnableMenuRefresh = false;

            menus.RemoveMenuCopyClickHandler(new EventHandler(PopupMenu_Copy_Click));
            menus.RemoveMenuSelectAllClickHandler(new EventHandler(PopupMenu_SelectAll_Click));
            menus.RemoveMenuRefreshClickHandler(new EventHandler(PopupMenu_UpdateLog_Click));
        }
        #endregion

    }

    /// <summary>
    /// Text view for one RMC log source; the source appears in the title and the content can be
    /// saved to a file.
    /// </summary>
    public class RMCLogView : RMCTextView
    {
        private string _logSource;
        public RMCLogView(RMC target, RMCTextViewDataGetTask task, string logSource) : base(target, task)
        {
            _logSource = logSource;
        }

        /// <summary>
        /// Localized title formatted with the RMC name and the log source.
        /// </summary>
        public override string Title
        {
            get
            {
                return CommanderEnv.Strings.GetString("Form.RMCLogView.Text",
                    TargetRMC.Name, _logSource);
            }
        }

        #region G± : CeLXgjãu
        /// <summary>
        /// Appends a separator and a Save As item after the base items. This runs during the base
        /// constructor, before _logSource is assigned.
        /// </summary>
        protected override void OnCreatePopupMenu(AlPopupMenu popupMenu) {
            popupMenu.MenuCommands.Add(
                new AlMenuItem(null, "separator", "-")
            );

            AlMenuItem item = new AlMenuItem(null, "save-to-file");
            item.Text = CommanderEnv.Strings.GetString("ContextMenu.RMCLogView.SaveAs");
            item.ImageList = AlEnv.ImageList.IL16;
            item.ImageIndex = (int)ImageList16.SaveToFile;
            item.Click += new System.EventHandler(this.OnSaveToFileClicked);
            popupMenu.MenuCommands.Add(item);
        }
        /// <summary>
        /// Writes the current box text to the chosen file, replacing any existing content because
        /// append is false. Cancelling the dialog writes nothing.
        /// </summary>
        private void OnSaveToFileClicked(object sender, EventArgs args) {
            SaveFileDialog dlg = new SaveFileDialog();
            dlg.Filter = "Log Files (*.txt)|*.txt|All Files|*";
            if (dlg.ShowDialog(AlEnv.Frame) == DialogResult.OK) {
                using (StreamWriter sw = new StreamWriter(dlg.FileName, false)) {
                    sw.Write(Text);
                    sw.Flush();
                }
            }
        }
        #endregion

        #region IAlTextView * IAlView é¼
        /// <summary>
        /// Adds Save As to the base menus; detach mirrors this.
        /// </summary>
        public override void AttachViewMenu(IViewCommonMenus menus) {
            base.AttachViewMenu(menus);

            menus.EnableMenuSaveAs = true;
            menus.AddMenuSaveAsClickHandler(new System.EventHandler(this.OnSaveToFileClicked));
        }

        public override void DetachViewMenu(IViewCommonMenus menus) {
            base.DetachViewMenu(menus);

            menus.EnableMenuSaveAs = false;
            menus.RemoveMenuSaveAsClickHandler(new System.EventHandler(this.OnSaveToFileClicked));
        }
        #endregion
    }

    /// <summary>
    /// Scripted task window whose result is text; ExecDownload reads TextData after the dialog
    /// returns OK.
    /// </summary>
    public abstract class RMCTextViewDataGetTask : SyncScriptTaskWindow {
        public RMCTextViewDataGetTask(RMC rmc) : base(rmc) {}
        public abstract string TextData { get;}
    }

    /// <summary>
    /// Task that fetches one log source from the RMC.
    /// </summary>
    internal class LogGetTask : RMCTextViewDataGetTask 
    {
        private string _logSource;
        //Ftghãæð éK½
        private string _logData;

        public LogGetTask(RMC rmc, string logSource)
            : base(rmc)
        {
            // Must be set before GetScript, which embeds the source in the command.
            _logSource = logSource;

            CommanderUtil.ActivateSessionView();
            //Xeý[Xæ`½
            Message = CommanderEnv.Strings.GetString("Message.RMCLogView.NowObtainingLogData");
            System.Diagnostics.Debug.Assert(Message != null);

            // The script runs the set-no-terminal command, then "show log <source>".
            Script = GetScript();

            //æð : enable(enable-pass){è}Ä½
            Tallelio.Alex.Scripting.SimpleArgumentResolver resolver = new Tallelio.Alex.Scripting.SimpleArgumentResolver();
            // The script's enable-pass argument resolves to the connection's enable password.
            resolver.Add("enable-pass",ConnectionParam.EnablePassword);
            Resolver = resolver;
        }
        /// <summary>
        /// After base processing, takes every result whose raw input begins with "show log
        /// &lt;source&gt;" and filters its output into _logData. If none matches, _logData stays
        /// null.
        /// </summary>
        protected override void OnFinishedAll(System.Collections.IEnumerable results) {
            base.OnFinishedAll(results);

            foreach (ScriptCommandResult result in results) {
                if (result.RawInput.StartsWith(string.Format("show log {0}", _logSource)))
                    ShowLogHandling(result.Output);
            }
        }
        /// <summary>
        /// Keeps the lines that do not match the prompt pattern ("[", then "@", then "]#"), drops
        /// an "ok" line among the last two kept lines, and joins the rest with CRLF. Example:
        /// "[u@h]# show log x", "line1", "ok" becomes "line1\r\n".
        /// </summary>
        private void ShowLogHandling(CommandOutput cmdOutput) {
            System.Diagnostics.Debug.Assert(cmdOutput is DefaultCommandOutput);
            DefaultCommandOutput output = (DefaultCommandOutput)cmdOutput;


            //v»Ì
            ArrayList noPrompt = new ArrayList();
            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(
                            @"\[.*@.*\]#.*");
            for (int i = 0; i < output.Result.Length; i++) {
                string line = output.Result[i];
                System.Text.RegularExpressions.Match m = regex.Match(line);
                if (!m.Success)
                    noPrompt.Add(line);
            }
            // Only the final two kept lines are checked for the "ok" acknowledgement.
            for (int j = Math.Max(0, noPrompt.Count - 2); j < noPrompt.Count; j++) {
                if ((string)noPrompt[j] == "ok")
                    noPrompt.RemoveAt(j);
            }

            System.Text.StringBuilder logString = new System.Text.StringBuilder();
            for (int i = 0; i < noPrompt.Count; i++)
                logString.AppendFormat("{0}\r\n", (string)noPrompt[i]);

            //Code0300`$fئlægI
            _logData = logString.ToString();
        }
        private AlexScript GetScript() {
            AlexScript script = new AlexScript();

            script.AddCommand(CommanderUtil.CreateSetNoTerminalCommand());
            script.AddCommand(CommanderUtil.CreateCommand("show log {0}", _logSource));

            return script;
        }

        #region er : RMCTextViewDataGetTask b : Code å¤çÍ
        /// <summary>
        /// Stays null until a matching show-log result has been processed.
        /// </summary>
        public override string TextData
		{
			get { return _logData; }
		}
		#endregion
    }

}
