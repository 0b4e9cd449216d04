/*
 * Wraps one GLine of an AlDocument together with its ID, an optional highlighted range and a
 * word-boundary search. Neighbouring lines are looked up in the owning document by ID plus or
 * minus one. InverseRange sets the range that Render draws with swapped colors, and the word-break
 * methods treat only ASCII letters and digits as word characters.
 */
using System;
using Tallelio.Guevara.Text;

namespace Tallelio.Alex.Document
{
	public class AlLine
	{
		private AlDocument _document;
		private GLine _text;
		private int _id;
		/// <summary>
		/// When both bounds are -1 there is no highlight, and Render checks for that pair.
		/// </summary>
		private int _inversedRangeStart;
		private int _inversedRangeEnd;

		public GLine Text 
		{
			get {return _text;}
			set {_text = value;}
		}

		public EOLType EOLType
		{
			get {return _text.EOLType; }
		}

		public int ID
		{
			get {return _id;}
		}

		public AlDocument Document
		{
			get {return _document;}
		}

		public int CharLength
		{
			get {return _text.CharLength;}
		}
		
		public AlLine(AlDocument doc, GLine text ,int id)
		{
			_document = doc;
			_text = text;
			_id = id;
			_inversedRangeStart = -1;
			_inversedRangeEnd = -1;
		}

		///<summary>Cloneする。なお、イベントハンドラは引き継がない</summary>
		public AlLine Clone()
		{
			// The clone shares the same GLine and ID but starts with no highlighted range.
			return new AlLine(_document, _text, _id);
		}

		///<summary>次のラインを取得する</summary>
		///<remarks>次がなければnull</remarks>
		public AlLine NextLine
		{
			get {return _document.GetLineAtOrNull(_id+1);}
		}

		///<summary>前のラインを取得する</summary>
		///<remarks>前がなければnull</remarks>
		public AlLine PrevLine
		{
			get {return _document.GetLineAtOrNull(_id-1);}
		}

		///<summary>指定されたレンジを反転する。引数は文字数(全角半角双方カウント)</summary>
		/// <param name="start">反転開始位置(0以上)</param>
		/// <param name="end">反転終了位置(最大文字数以下。最大文字数より大きかったら最大文字数まで反転)</param>
		public void InverseRange(int start, int end)
		{
			// A start at or past the text length clears the highlight.
			if(start>=_text.Length) {_inversedRangeStart=-1;  _inversedRangeEnd=-1; return;}  //画面外
			// Out-of-range values are clamped: a start below 0 becomes 0, and an end at or past
			// the length becomes the length.
			if(start<0) start = 0; if(end>=_text.Length) end = _text.Length;
			//ダブルワイド文字の途中だったら頭出し
			if( _text.Text[start]=='\uFFFF')start--;
			if(end<_text.Length && _text.Text[end]=='\uFFFF')end++;
			_inversedRangeStart = start;
			_inversedRangeEnd = end;
		}
		

		/// <summary>
		/// x and y give the top-left corner. Text before the range is drawn normally; the range is
		/// then filled with the text color and its characters are drawn in the back color. x
		/// advances by pitch width times the character count of each part, so with pitch 8 and
		/// range 2..5 the fill starts at x+16 and is 24 wide.
		/// </summary>
		public void Render(System.Drawing.Graphics g, AlDisplayProfile prof, float x, float y) //左上の座標
		{
			if(_inversedRangeStart==-1 && _inversedRangeEnd==-1) 
				AlexUtil.DrawString(g, prof.Font, _text, 0, _text.CharLength, prof.TextColor, x, y);
			else
			{
				if(_inversedRangeStart!=0)
					AlexUtil.DrawString(g, prof.Font, _text, 0, _inversedRangeStart, prof.TextColor, x, y);
				x += prof.Pitch.Width*_inversedRangeStart;
				AlexUtil.FillRect(g, x, y, prof.Pitch.Width*(_inversedRangeEnd-_inversedRangeStart), prof.Pitch.Height, prof.TextColor);
				AlexUtil.DrawString(g, prof.Font, _text, _inversedRangeStart, _inversedRangeEnd-_inversedRangeStart, prof.BackColor, x, y);
				x += prof.Pitch.Width*(_inversedRangeEnd-_inversedRangeStart);
				if(_inversedRangeEnd<_text.Length)
					AlexUtil.DrawString(g, prof.Font, _text, _inversedRangeEnd, _text.CharLength, prof.TextColor, x, y);
			}
		}
	
		///<summary>Start of the word at pos; a break character is a word by itself</summary>
		public int FindPrevWordBreak(int pos)
		{
			// At or past the end this returns CharLength, and on a break character it returns pos
			// itself. Otherwise it walks back to the character just after the previous break; for
			// "ab cd" and pos 4 the result is 3.
			if(pos>=CharLength || IsWordBreak(_text.Text[pos])) return Math.Min(pos, CharLength);
			while(pos>0 && !IsWordBreak(_text.Text[pos-1])) pos--;
			return pos;
		}

		///<summary>End (exclusive) of the word at pos</summary>
		public int FindNextWordBreak(int pos)
		{
			if(pos>=CharLength) return CharLength;
			// For "ab cd", pos 2 (the space) returns 3, while pos 3 walks forward and returns 5,
			// the end of the text.
			if(IsWordBreak(_text.Text[pos])) return pos+1;
			while(pos<CharLength && !IsWordBreak(_text.Text[pos])) pos++;
			return pos;
		}

		private static bool IsWordBreak(char ch){
			if('0'<=ch && ch<='9')return false;
			else if('a'<=ch && ch<='z')return false;
			else if('A'<=ch && ch<='Z')return false;
			else return true;
		}
	}
}
