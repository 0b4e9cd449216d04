using System;
using System.Drawing;
using System.Windows.Forms;
using Tallelio.Alex;
using Tallelio.Guevara.Communication;
using Tallelio.Guevara.Text;
using VaraTerm;

namespace Tallelio.Guevara.Terminal
{
	/// <summary>
	/// Shows a ConnectionTag's document (screen, caret, scrollback), sends typed keys to its
	/// connection and selects text with the mouse for GEnv.GlobalCommandTarget.Copy. The tag tells
	/// the pane of new data on the receive thread; the pane repaints through BeginInvoke.
	/// </summary>
	public class TerminalPane : UserControl, ConnectionTag.IEventReceiver
	{
		ConnectionTag _tag;
		VScrollBar _bar = new VScrollBar();
		SizeF _pitch;
		bool _follow = true, _settingBar, _updatePending, _suppressKeyPress;
		int _anchorID = -1, _anchorCol;

		public TerminalPane()
		{
			SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.DoubleBuffer | ControlStyles.Selectable, true);
			Font = GEnv.TerminalFont;
			ForeColor = GEnv.TerminalForeColor;
			BackColor = GEnv.TerminalBackColor;
			Cursor = Cursors.IBeam;
			_bar.Dock = DockStyle.Right;
			_bar.Cursor = Cursors.Default;
			_bar.ValueChanged += delegate {
				if(!_settingBar) { _follow = _bar.Value>=_bar.Maximum-_bar.LargeChange+1; Invalidate(); }
			};
			Controls.Add(_bar);
		}

		public TerminalConnection Connection { get { return _tag==null ? null : _tag.Connection; } }

		/// <summary>Columns and rows that fit the client area in the current font.</summary>
		public Size TerminalSize
		{
			get {
				SizeF p = Pitch;
				return new Size(Math.Max(1, (int)((ClientSize.Width-_bar.Width)/p.Width)), Math.Max(1, (int)(ClientSize.Height/p.Height)));
			}
		}

		public void Attach(ConnectionTag tag)
		{
			_tag = tag;
			tag.PaneReceiver = this;
			UpdateScrollBar();
			Invalidate();
		}

		public bool FakeVisible { set {} }

		SizeF Pitch
		{
			get {
				if(_pitch.IsEmpty)
					using(Graphics g = Graphics.FromHwnd(IntPtr.Zero)) _pitch = AlexUtil.MeasurePitch(g, Font); // not CreateGraphics: a handle made before the pane has a parent never joins the tab (Mono)
				return _pitch;
			}
		}

		void ConnectionTag.IEventReceiver.OnUpdate() { DataArrived(); }
		void ConnectionTag.IEventReceiver.OnDisconnect() { DataArrived(); }

		void DataArrived()
		{
			if(_updatePending || !IsHandleCreated) return;
			_updatePending = true;
			try {
				BeginInvoke(new MethodInvoker(delegate { _updatePending = false; UpdateScrollBar(); Invalidate(); }));
			}
			catch(InvalidOperationException) { // the handle went away meanwhile
			}
		}

		// Scroll range covers the document's line IDs; following keeps the last line at the bottom.
		void UpdateScrollBar()
		{
			int rows = TerminalSize.Height;
			TerminalDocument d = _tag.Document;
			_settingBar = true;
			lock(d) {
				_bar.Minimum = d.FirstLine.ID;
				_bar.Maximum = Math.Max(d.FirstLine.ID, d.LastLine.ID);
				_bar.LargeChange = rows;
				_bar.Enabled = d.LastLine.ID-d.FirstLine.ID+1>rows;
				_bar.Value = _follow ? FollowTop(rows) : Math.Max(_bar.Minimum, Math.Min(_bar.Value, Math.Max(_bar.Minimum, _bar.Maximum-rows+1)));
			}
			_settingBar = false;
		}

		// Following shows the last lines, or ends at the cursor when more blank lines lie below it (after a reset).
		int FollowTop(int rows)
		{
			TerminalDocument d = _tag.Document;
			int bottom = d.CursorLine.ID<d.LastLine.ID-rows+1 ? d.CursorLine.ID : d.LastLine.ID;
			return Math.Max(d.FirstLine.ID, bottom-rows+1);
		}

		int TopLineID
		{
			get { return _follow ? FollowTop(TerminalSize.Height) : _bar.Value; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			if(_tag==null) return;
			Graphics g = e.Graphics;
			SizeF p = Pitch;
			int rows = TerminalSize.Height;
			TerminalDocument d = _tag.Document;
			lock(d) {
				int top = TopLineID;
				for(int r = 0; r<rows; r++) {
					GLine l = d.FindLineOrNull(top+r);
					if(l==null) continue;
					float y = r*p.Height;
					AlexUtil.DrawString(g, Font, l, 0, l.CharLength, ForeColor, 0, y);
					for(int c = 0; c<l.CharLength; c++) {
						if(!d.IsSelected(l.ID, c)) continue;
						int c2 = c;
						while(c2<l.CharLength && d.IsSelected(l.ID, c2)) c2++;
						DrawInverse(g, l, c, c2-c, y);
						c = c2;
					}
					if(l==d.CursorLine && !_tag.IsTerminated)
						DrawInverse(g, l, Math.Min(d.CursorColumn, d.Width-1), 1, y);
				}
			}
		}

		void DrawInverse(Graphics g, GLine l, int col, int len, float y)
		{
			AlexUtil.FillRect(g, col*Pitch.Width, y, len*Pitch.Width, Pitch.Height, ForeColor);
			AlexUtil.DrawString(g, Font, l, col, len, BackColor, col*Pitch.Width, y);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if(_tag==null) return;
			// The pty follows the pane's size (a minimized window has no client area).
			Size s = TerminalSize;
			if(ClientSize.Height>0 && !_tag.IsTerminated && (s.Width!=_tag.Document.Width || s.Height!=_tag.Document.Height))
				Connection.Resize(s.Width, s.Height);
			UpdateScrollBar();
			Invalidate();
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if(_bar.Enabled)
				_bar.Value = Math.Max(_bar.Minimum, Math.Min(_bar.Maximum-_bar.LargeChange+1, _bar.Value-e.Delta/40));
		}

		// The line ID and column boundary under a point.
		void HitTest(int x, int y, out int id, out int col)
		{
			id = TopLineID+(int)Math.Floor(y/Pitch.Height);
			col = Math.Max(0, (int)Math.Round(x/Pitch.Width));
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown(e);
			Focus();
			if(_tag==null) return;
			if(e.Button==MouseButtons.Right) {
				if(AlEnv.AlexContainer!=null)
					AlEnv.AlexContainer.ShowTerminalContextMenu(FindForm().PointToClient(PointToScreen(e.Location)));
				return;
			}
			if(e.Button!=MouseButtons.Left) return;
			HitTest(e.X, e.Y, out _anchorID, out _anchorCol);
			_tag.Document.ClearSelection();
			Invalidate();
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if(_tag==null || _anchorID<0 || e.Button!=MouseButtons.Left) return;
			int id, col;
			HitTest(e.X, e.Y, out id, out col);
			_tag.Document.Select(_anchorID, _anchorCol, id, col);
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			_anchorID = -1;
		}

		protected override bool IsInputKey(Keys keyData)
		{
			switch(keyData & Keys.KeyCode) {
				case Keys.Up: case Keys.Down: case Keys.Left: case Keys.Right: case Keys.Tab: case Keys.Enter: case Keys.Escape:
					return true;
			}
			return base.IsInputKey(keyData);
		}

		// Every typed char is the terminal's, or a letter would open the menu with that mnemonic (Mono); Alt+letter still does.
		protected override bool IsInputChar(char charCode)
		{
			return (ModifierKeys & Keys.Alt)==0;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			// Ctrl+A, Ctrl+C and Ctrl+V are GuevaraView's select-all, copy and paste, not control codes; Ctrl+] (the
			// device's escape) is sent here, as Mono gives it no KeyPress.
			_suppressKeyPress = e.Modifiers==Keys.Control && (e.KeyCode==Keys.A || e.KeyCode==Keys.C || e.KeyCode==Keys.V || e.KeyCode==Keys.OemCloseBrackets);
			if(Connection==null) return;
			string s = null;
			switch(e.KeyCode) {
				case Keys.Up: s = "\u001b[A"; break;
				case Keys.Down: s = "\u001b[B"; break;
				case Keys.Right: s = "\u001b[C"; break;
				case Keys.Left: s = "\u001b[D"; break;
				case Keys.Delete: s = "\u007f"; break;
				case Keys.OemCloseBrackets: if(e.Modifiers==Keys.Control) s = "\u001d"; break;
			}
			if(s!=null) { Send(s, ""); e.Handled = true; }
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if(_suppressKeyPress || e.Handled || Connection==null) return;
			if(e.KeyChar=='\r') {
				NewLine nl = Connection.Param.TransmitNL;
				Send(nl==NewLine.CR ? "\r" : nl==NewLine.LF ? "\n" : "\r\n", "\r\n");
			}
			else Send(e.KeyChar.ToString(), e.KeyChar.ToString());
			e.Handled = true;
		}

		// Sends to the connection, feeds the echo to the document when LocalEcho is on, and returns to the bottom.
		void Send(string data, string echo)
		{
			Connection.WriteChars(data.ToCharArray());
			if(Connection.Param.LocalEcho && echo.Length>0) _tag.Document.Input(echo);
			_follow = true;
			UpdateScrollBar();
			Invalidate();
		}
	}
}
