/*
 * Tests for how TerminalDocument reads terminal input. They cover control characters and escape
 * sequences that move the cursor or erase, wrapping at the width, and scrolling. Old lines are
 * trimmed while line IDs keep counting, and lookups by ID and selections across lines still work.
 */
using Tallelio.Guevara.Text;
using Xunit;

public class TerminalDocumentTests
{
	static string Line(TerminalDocument d, int id) { return d.FindLineOrNull(id).ToString(); }

	[Fact]
	public void ControlCharactersMoveTheCursor() {
		TerminalDocument d = new TerminalDocument(80, 25);
		// "xy\rZ" overwrites x to give "Zy", and "ab\bC" overwrites b to give "aC". The tab moves
		// to column 8, so T lands there and the cursor ends at 9. The bell prints nothing.
		d.Input("abc\r\nde\r\nxy\rZ\r\nab\bC\tT\u0007");
		Assert.Equal(new[] {"abc", "de", "Zy", "aC      T"}, new[] {Line(d, 0), Line(d, 1), Line(d, 2), Line(d, 3)});
		Assert.Equal(3, d.CurrentLineNumber);
		Assert.Equal(9, d.CursorColumn);
		d.Input("\u001b[1;31mred\u001b[0m\u001b]0;title\u0007\u001b[2;3HX\u001b[4;1H");
		Assert.Equal("aC      Tred", Line(d, 3));
		Assert.Equal("deX", Line(d, 1));
		Assert.Equal(3, d.CurrentLineNumber);
	}

	[Fact]
	public void EraseKeepsEarlierLinesAndIds() {
		TerminalDocument d = new TerminalDocument(80, 3);
		// Moving back 6 from column 11 lands on column 5, and ESC[K erases from there, leaving
		// "hello". ESC[1K erases "second" up to the cursor.
		d.Input("hello world\u001b[6D\u001b[K\r\nsecond\u001b[1K");
		Assert.Equal("hello", Line(d, 0));
		Assert.Equal(0, d.FindLineOrNull(1).CharLength);
		GLine old = d.FindLineOrNull(0);
		// Clearing the screen keeps the same line object with ID 0 and its text. The new top line
		// comes after it with a higher ID.
		d.Input("x\u001b[2J\u001b[HP");
		Assert.Same(old, d.FindLineOrNull(0));
		Assert.Equal("hello", old.ToString());
		Assert.Equal("P", d.TopLine.ToString());
		Assert.True(d.TopLine.ID>1);
		d.Input("\u001b[J");
		Assert.Equal("P", d.CursorLine.ToString());
	}

	[Fact]
	public void WrapAndScrollAppendNewLines() {
		TerminalDocument d = new TerminalDocument(5, 3);
		d.Input("abcdefg");
		Assert.Equal("abcde", Line(d, 0));
		Assert.Equal(EOLType.Continue, d.FindLineOrNull(0).EOLType);
		Assert.Equal("fg", Line(d, 1));
		d = new TerminalDocument(10, 3);
		for(int i=0; i<30000; i++) d.Input("\r\nL" + i);
		Assert.Equal("L29999", d.LastLine.ToString());
		Assert.Equal(30000, d.LastLine.ID);
		Assert.Equal(29998, d.TopLine.ID);
		Assert.True(d.LastLine.ID-d.FirstLine.ID>=10000);
		Assert.Null(d.FindLineOrNull(0));
		Assert.Same(d.FirstLine, d.FindLineOrEdge(0));
		Assert.Same(d.LastLine, d.FindLineOrEdge(99999));
		Assert.Same(d.LastLine, d.FindLineOrNull(29999).NextLine);
		// The end points are given in reverse order. The text runs from column 1 of "L29998" to
		// column 3 of "L29999".
		d.Select(30000, 3, 29999, 1);
		Assert.Equal("29998\r\nL29", d.GetSelectedText());
	}
}
