/*
 * Keeps a session's lines both in a list indexed by ID and in a chain through _next/_prev, and
 * runs a one-character-at-a-time state machine that turns received text into writes, cursor moves
 * and erases on those lines. Input feeds each char through Input(char), which dispatches to
 * Control, Csi and the line helpers, all under the same lock. The screen is the last Height lines,
 * so MoveToRow and ClearScreen append new lines rather than reuse old ones, and Append trims the
 * oldest lines in blocks. The selection is two (ID, column) points, read back by IsSelected and
 * GetSelectedText.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace Tallelio.Guevara.Text
{
	/// <summary>
	/// The lines of one session (scrollback plus screen) and the emulator that writes them: the VT100
	/// subset a line-oriented CLI needs. The screen is the last Height lines; a line feed on the last
	/// line appends a new line. Input and the selection take lock(this); readers lock it too.
	/// </summary>
	public class TerminalDocument
	{
		/// <summary>
		/// Append lets the list grow past MaxLines by 1000 and then drops the oldest 1000; at 21001
		/// lines it keeps 20001.
		/// </summary>
		const int MaxLines = 20000;
		enum State {Normal, Esc, Csi, Osc, Skip}

		/// <summary>
		/// IDs are consecutive, so a line's index is its ID minus the first line's ID; the list and
		/// the _next/_prev chain hold the same lines in the same order.
		/// </summary>
		private List<GLine> _lines = new List<GLine>();
		/// <summary>
		/// _col may equal _width, meaning the cursor waits past the last column until the next
		/// printable char wraps.
		/// </summary>
		private int _width, _height, _col;
		private GLine _cursor;
		private State _state;
		private StringBuilder _csi = new StringBuilder();
		/// <summary>
		/// A _selFromID of -1 means no selection; otherwise the from point is kept before the to
		/// point.
		/// </summary>
		private int _selFromID = -1, _selFromCol, _selToID, _selToCol;

		public TerminalDocument(int width, int height) {
			_width = width;
			_height = height;
			_cursor = new GLine(0, width);
			_lines.Add(_cursor);
		}

		public int Width {get {return _width;}}
		public int Height {get {return _height;}}
		public GLine FirstLine {get {return _lines[0];}}
		public GLine LastLine {get {return _lines[_lines.Count-1];}}
		/// <summary>The first line of the screen.</summary>
		public GLine TopLine {get {return FindLineOrEdge(LastLine.ID-_height+1);}}
		public GLine CursorLine {get {return _cursor;}}
		/// <summary>ID of the cursor line; every line before it is complete.</summary>
		public int CurrentLineNumber {get {return _cursor.ID;}}
		/// <summary>Column of the cursor; equals Width when the next character wraps.</summary>
		public int CursorColumn {get {return _col;}}

		public GLine FindLineOrNull(int id) {
			// Null for IDs trimmed away or not yet appended, where FindLineOrEdge clamps to the
			// first or last line instead.
			int i = id-_lines[0].ID;
			return i<0 || i>=_lines.Count ? null : _lines[i];
		}
		public GLine FindLineOrEdge(int id) {
			return _lines[Math.Max(0, Math.Min(_lines.Count-1, id-_lines[0].ID))];
		}

		public void Resize(int width, int height) {
			lock(this) {
				_width = width;
				_height = height;
				// Existing lines are not reflowed, and the column is clamped only to width, which
				// keeps a pending wrap.
				if(_col>width) _col = width;
			}
		}

		/// <summary>Full reset: parser state, screen cleared into the scrollback, cursor home.</summary>
		public void Reset() {
			// Monitor locks are reentrant, so ESC c reaching Reset from inside Input's lock takes
			// it again without blocking.
			lock(this) {
				_state = State.Normal;
				_col = 0;
				ClearScreen(0);
			}
		}

		public void Input(string text) {
			lock(this) {
				foreach(char ch in text) Input(ch);
			}
		}

		private void Input(char ch) {
			switch(_state) {
				case State.Esc:
					// The one char after ESC picks the action: '[' and ']' start CSI and OSC,
					// charset designators skip their next char, D, E and M move the cursor, c
					// resets, and any other char is dropped.
					_state = State.Normal;
					if(ch=='[') {_csi.Length = 0; _state = State.Csi;}
					else if(ch==']') _state = State.Osc;
					else if(ch=='(' || ch==')' || ch=='*' || ch=='+') _state = State.Skip;
					else if(ch=='D') LineFeed();
					else if(ch=='E') {_col = 0; LineFeed();}
					else if(ch=='M') MoveToRow(Row-1);
					else if(ch=='c') Reset();
					return;
				case State.Skip:
					_state = State.Normal;
					return;
				case State.Osc:
					// OSC text is discarded until BEL or until ESC, which is read as a new escape,
					// so ESC \ ends it too.
					if(ch=='\u0007') _state = State.Normal;
					else if(ch=='\u001b') _state = State.Esc;
					return;
				case State.Csi:
					// Controls inside a CSI still act, and an ESC there abandons the sequence;
					// chars below '@' are parameters, and the first one from '@' on is the final
					// byte.
					if(ch<' ') Control(ch);
					else if(ch<'@') _csi.Append(ch);
					else {_state = State.Normal; Csi(ch);}
					return;
			}
			if(ch<' ' || ch=='\u007f') Control(ch);
			else {
				// Deferred wrap: the full line is marked Continue, so GetSelectedText joins it to
				// the next line without CRLF.
				if(_col>=_width) {
					_cursor.EOLType = EOLType.Continue;
					LineFeed();
					_col = 0;
				}
				_cursor.Put(_col++, ch);
			}
		}

		private void Control(char ch) {
			switch(ch) {
				case '\r': _col = 0; break;
				case '\n': case '\u000b': case '\u000c': LineFeed(); break;
				// From the pending-wrap column 80 of width 80, backspace lands on column 79.
				case '\b': if(_col>0) _col = Math.Min(_col, _width)-1; break;
				// Tab stops every 8 columns but stays inside the line: column 5 goes to 8, column
				// 78 of 80 to 79.
				case '\t': _col = Math.Min(_width-1, (_col/8+1)*8); break;
				case '\u001b': _state = State.Esc; break;
			}
		}

		private void Csi(char final) {
			string p = _csi.ToString();
			if(p.StartsWith("?") || p.StartsWith(">")) return; // private modes are ignored
			string[] args = p.Split(';');
			// Arg gives the default for missing, unparsable or non-positive values, so "0;0H"
			// means home.
			int n = Arg(args, 0, 1);
			switch(final) {
				case 'A': MoveToRow(Row-n); break;
				case 'B': MoveToRow(Row+n); break;
				case 'C': _col = Math.Min(_width-1, _col+n); break;
				case 'D': _col = Math.Max(0, Math.Min(_col, _width-1)-n); break;
				case 'G': _col = Math.Min(_width-1, n-1); break;
				case 'd': MoveToRow(n-1); break;
				// For example "5;10H" moves to row 4, column 9.
				case 'H': case 'f':
					MoveToRow(n-1);
					_col = Math.Min(_width-1, Arg(args, 1, 1)-1);
					break;
				case 'K': EraseLine(_cursor, Arg(args, 0, 0)); break;
				case 'J':
					int mode = Arg(args, 0, 0);
					// Mode 0 erases from the cursor to the screen's end, mode 1 from the screen's
					// top through the cursor column, and mode 2 starts a fresh screen with the
					// cursor on the same row.
					if(mode==2) {ClearScreen(Row); break;}
					EraseLine(_cursor, mode);
					for(GLine l = mode==0 ? _cursor._next : TopLine; l!=null && l!=_cursor; l = l._next)
						l.Erase(0, l.Length);
					break;
			}
		}

		private static int Arg(string[] args, int i, int def) {
			int v;
			return i<args.Length && int.TryParse(args[i], out v) && v>0 ? v : def;
		}

		private void EraseLine(GLine l, int mode) {
			// Mode 1 erases through the cursor column itself.
			int c = Math.Min(_col, _width);
			if(mode==0) l.Erase(c, l.Length);
			else if(mode==1) l.Erase(0, c+1);
			else l.Erase(0, l.Length);
		}

		private int Row {get {return _cursor.ID-TopLine.ID;}}

		private void MoveToRow(int row) {
			int id = TopLine.ID+Math.Max(0, Math.Min(_height-1, row));
			while(LastLine.ID<id) Append();
			_cursor = FindLineOrEdge(id);
		}

		// Moves the whole screen into the scrollback: new blank lines, the cursor keeps its row.
		private void ClearScreen(int row) {
			int top = LastLine.ID+1;
			while(LastLine.ID<top+_height-1) Append();
			_cursor = FindLineOrEdge(top+row);
		}

		private void LineFeed() {
			if(_cursor._next==null) Append();
			_cursor = _cursor._next;
		}

		private void Append() {
			GLine last = LastLine, l = new GLine(last.ID+1, _width);
			last._next = l;
			l._prev = last;
			_lines.Add(l);
			if(_lines.Count>MaxLines+1000) {
				_lines.RemoveRange(0, 1000);
				// Cuts the chain to the removed lines.
				_lines[0]._prev = null;
			}
		}

		/// <summary>Selects from (fromID, fromCol) up to, not including, (toID, toCol), in either order; GEnv.GlobalCommandTarget.Copy copies it.</summary>
		public void Select(int fromID, int fromCol, int toID, int toCol) {
			lock(this) {
				// The to point is exclusive, and the points are swapped when given backwards.
				bool swap = toID<fromID || (toID==fromID && toCol<fromCol);
				_selFromID = swap ? toID : fromID;
				_selFromCol = swap ? toCol : fromCol;
				_selToID = swap ? fromID : toID;
				_selToCol = swap ? fromCol : toCol;
			}
			GlobalCommandTarget._selected = this;
		}
		public void ClearSelection() {
			lock(this) _selFromID = -1;
		}
		public bool IsSelected(int id, int col) {
			return _selFromID>=0 && (id>_selFromID || (id==_selFromID && col>=_selFromCol)) && (id<_selToID || (id==_selToID && col<_selToCol));
		}
		public string GetSelectedText() {
			StringBuilder b = new StringBuilder();
			lock(this) {
				if(_selFromID<0) return "";
				// Starts at the first kept line if the selection's start has been trimmed.
				for(GLine l = FindLineOrEdge(_selFromID); l!=null && l.ID<=_selToID; l = l._next) {
					int from = l.ID==_selFromID ? _selFromCol : 0;
					int to = Math.Min(l.CharLength, l.ID==_selToID ? _selToCol : l.CharLength);
					if(from<to) b.Append(l.Text, from, to-from);
					// Rows end with CRLF, except wrapped rows and the last selected row.
					if(l.ID<_selToID && l.EOLType!=EOLType.Continue) b.Append("\r\n");
				}
			}
			return b.ToString();
		}
	}
}
