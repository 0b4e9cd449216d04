using System.Collections;
using System.Windows.Forms;
using Tallelio.Guevara.Communication;
using Tallelio.Guevara.Text;
using VaraTerm;

namespace Tallelio.Guevara
{
	public class GlobalCommandTarget
	{
		private ArrayList _terminals = new ArrayList();
		internal static TerminalDocument _selected;

		/// <summary>Registers the session and starts its receive loop; a second call does nothing.</summary>
		public void AddNewTerminal(ConnectionTag tag) {
			lock(_terminals) {
				if(!_terminals.Contains(tag)) _terminals.Add(tag);
			}
			tag.Start();
		}

		/// <summary>Copies the text last selected in any terminal document to the clipboard.</summary>
		public void Copy() {
			string text = _selected==null ? "" : _selected.GetSelectedText();
			if(text.Length>0) Clipboard.SetText(text);
		}
	}

	public class ConnectionCommandTarget
	{
		private TerminalConnection _connection;

		public ConnectionCommandTarget(TerminalConnection connection) {
			_connection = connection;
		}

		public void Disconnect() {
			_connection._tag.MarkTerminated();
			_connection.Close();
		}

		/// <summary>Sends the clipboard text, each newline as Param.TransmitNL.</summary>
		public void Paste() {
			string text = Clipboard.GetText();
			if(text.Length==0) return;
			NewLine nl = _connection.Param.TransmitNL;
			string eol = nl==NewLine.CR ? "\r" : nl==NewLine.LF ? "\n" : "\r\n";
			_connection.WriteChars(text.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\n", eol).ToCharArray());
		}

		public void SelectAll() {
			TerminalDocument d = _connection._tag.Document;
			lock(d) d.Select(d.FirstLine.ID, 0, d.LastLine.ID, d.LastLine.CharLength);
			RepaintPane();
		}

		/// <summary>Not available over SSH.NET's shell stream; its only caller is a handler that is never wired up.</summary>
		public void SendBreak() {
		}

		public void ResetTerminal() {
			_connection._tag.Document.Reset();
			RepaintPane();
		}

		// The document changed without received data: the pane is told as after a received chunk.
		private void RepaintPane() {
			ConnectionTag.IEventReceiver p = _connection._tag.PaneReceiver;
			if(p!=null) p.OnUpdate();
		}
	}
}
