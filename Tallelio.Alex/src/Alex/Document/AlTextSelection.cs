using System;
using System.Text;

namespace Tallelio.Alex.Document
{
	/// <summary>
	/// Mouse selection on an AlDocument: a pivot range set by the click, widened to the range
	/// under the pointer while dragging. The selection is the span from the smaller start to the
	/// larger end. State flow: None, Pivot, Expansion, Fixed.
	/// </summary>
	public class AlTextSelection
	{
		public struct TextPoint
		{
			public int _line;
			public int _position;
			public TextPoint(int line, int position){ _line = line; _position = position; }
			internal bool Before(TextPoint p){ return _line<p._line || (_line==p._line && _position<p._position); }
		}

		AlDocument _document;
		SelectionState _state;
		RangeType _pivotType;
		int _startX, _startY;
		TextPoint _pivotStart, _pivotEnd, _destStart, _destEnd;

		public AlTextSelection(AlDocument doc){ _document = doc; }

		public SelectionState State { get{return _state;} }
		public RangeType PivotType { get{return _pivotType;} }
		public int StartX { get{return _startX;} }
		public int StartY { get{return _startY;} }
		public TextPoint HeadPoint { get{return _destStart.Before(_pivotStart) ? _destStart : _pivotStart;} }
		public TextPoint TailPoint { get{return _pivotEnd.Before(_destEnd) ? _destEnd : _pivotEnd;} }
		public bool IsEmpty
		{
			get{ TextPoint h = HeadPoint, t = TailPoint; return _state==SelectionState.None || (h._line==t._line && h._position==t._position); }
		}

		public void Clear(){ _state = SelectionState.None; }

		public void StartSelection(AlLine line, int position, RangeType type, int x, int y)
		{
			_state = SelectionState.Pivot;
			_pivotType = type;
			_startX = x;
			_startY = y;
			Range(line, position, type, out _pivotStart, out _pivotEnd);
			_destStart = _pivotStart;
			_destEnd = _pivotEnd;
		}

		public void ExpandTo(AlLine line, int position, RangeType type)
		{
			_state = SelectionState.Expansion;
			Range(line, position, type, out _destStart, out _destEnd);
		}

		public void FixSelection(){ _state = SelectionState.Fixed; }

		// A drag above the first line goes to its start, below the last line to its end, past a line's end to that end.
		public void ConvertSelectionPosition(ref int lineId, ref int col)
		{
			if(_document.IsEmpty) return;
			if(lineId<_document.FirstLine.ID){ lineId = _document.FirstLine.ID; col = 0; return; }
			if(lineId>_document.LastLine.ID){ lineId = _document.LastLine.ID; col = _document.LastLine.CharLength; return; }
			col = Math.Max(0, Math.Min(col, _document.GetLineAt(lineId).CharLength));
		}

		public string GetSelectedText()
		{
			StringBuilder sb = new StringBuilder();
			if(IsEmpty) return "";
			TextPoint h = HeadPoint, t = TailPoint;
			for(int id=h._line; id<=t._line; id++)
			{
				AlLine l = _document.GetLineAtOrNull(id);
				if(l==null) continue;
				int from = id==h._line ? Math.Min(h._position, l.CharLength) : 0;
				int to = id==t._line ? Math.Min(t._position, l.CharLength) : l.CharLength;
				if(to>from) sb.Append(new string(l.Text.Text, from, to-from).Replace("\uFFFF", ""));
				if(id<t._line) sb.Append("\r\n");
			}
			return sb.ToString();
		}

		static void Range(AlLine line, int position, RangeType type, out TextPoint start, out TextPoint end)
		{
			int s = Math.Max(0, Math.Min(position, line.CharLength)), e = s;
			if(type==RangeType.Word){ s = line.FindPrevWordBreak(position); e = line.FindNextWordBreak(position); }
			else if(type==RangeType.Line){ s = 0; e = line.CharLength; }
			start = new TextPoint(line.ID, s);
			end = new TextPoint(line.ID, e);
		}
	}
}
