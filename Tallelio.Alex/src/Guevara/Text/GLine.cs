namespace Tallelio.Guevara.Text
{
	public enum EOLType {Continue, CRLF, CR, LF}

	/// <summary>
	/// One terminal row. IDs grow by one per row and are never reused; Text beyond CharLength is spaces.
	/// </summary>
	public class GLine
	{
		private char[] _text;
		private int _charLength;
		private int _id;
		private EOLType _eolType = EOLType.CRLF;
		internal GLine _next, _prev;

		public GLine(int id, int width) {
			_id = id;
			_text = new string(' ', width).ToCharArray();
		}

		public char[] Text {get {return _text;}}
		public int CharLength {get {return _charLength;}}
		public int Length {get {return _text.Length;}}
		public int ID {get {return _id;}}
		public GLine NextLine {get {return _next;}}
		public GLine PrevLine {get {return _prev;}}
		public EOLType EOLType {
			get {return _eolType;}
			internal set {_eolType = value;}
		}

		internal void Put(int col, char ch) {
			if(col>=_text.Length) {
				char[] t = new string(' ', col+1).ToCharArray();
				_text.CopyTo(t, 0);
				_text = t;
			}
			_text[col] = ch;
			if(col>=_charLength) _charLength = col+1;
		}

		// Blanks columns [from, to); cutting the tail shortens CharLength.
		internal void Erase(int from, int to) {
			for(int i=from; i<to && i<_charLength; i++) _text[i] = ' ';
			if(to>=_charLength && from<_charLength) _charLength = from;
		}

		public override string ToString() {
			return new string(_text, 0, _charLength);
		}
	}
}
