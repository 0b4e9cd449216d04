/*
 * Tests for AlTextSelection over an AlDocument: how the two points are ordered, the text across
 * lines, how a position outside the document is converted, fixing and clearing, and word and line
 * ranges built from AlLine word breaks.
 */
using Tallelio.Alex.Document;
using Tallelio.Guevara.Text;
using Xunit;

namespace Tallelio.Tests
{
	public class TextViewTests
	{
		// An AlDocument filled the way BackgroundSessionView fills it: from a terminal document's lines.
		static AlDocument Doc(string text)
		{
			TerminalDocument t = new TerminalDocument(80, 25);
			t.Input(text);
			AlDocument d = new AlDocument();
			for(GLine l = t.FirstLine; l!=null; l = l.NextLine) d.AppendLine(l);
			return d;
		}

		[Fact]
		public void SelectionRunsFromTheSmallerToTheLargerPointAcrossLines()
		{
			AlDocument d = Doc("abc def\r\nxyz 12\r\nend");
			AlTextSelection s = new AlTextSelection(d);
			Assert.True(s.IsEmpty);
			s.StartSelection(d.GetLineAt(1), 2, RangeType.Char, 10, 10);
			// Starting a selection alone leaves it empty until ExpandTo.
			Assert.True(s.IsEmpty);
			s.ExpandTo(d.GetLineAt(0), 5, RangeType.Char);
			Assert.Equal(0, s.HeadPoint._line);
			Assert.Equal(5, s.HeadPoint._position);
			Assert.Equal(1, s.TailPoint._line);
			Assert.Equal(2, s.TailPoint._position);
			Assert.Equal("ef\r\nxy", s.GetSelectedText());
			int line = 7, col = 0;
			s.ConvertSelectionPosition(ref line, ref col);
			s.ExpandTo(d.GetLineAt(line), col, RangeType.Char);
			Assert.Equal("z 12\r\nend", s.GetSelectedText());
			s.FixSelection();
			Assert.Equal(SelectionState.Fixed, s.State);
			s.Clear();
			Assert.True(s.IsEmpty);
		}

		[Fact]
		public void WordAndLineSelectionUseTheWordBreaks()
		{
			AlDocument d = Doc("show ip-addr eth0\r\nsecond line");
			AlLine l = d.GetLineAt(0);
			// In "show ip-addr eth0", the word before position 6 starts at 5. The next break after
			// 5 is the '-' at 7.
			Assert.Equal(5, l.FindPrevWordBreak(6));
			Assert.Equal(7, l.FindNextWordBreak(5));
			Assert.Equal(8, l.FindNextWordBreak(7)); // a break character is a word by itself
			AlTextSelection s = new AlTextSelection(d);
			// Position 14 lies inside "eth0", and a word range takes the whole word.
			s.StartSelection(l, 14, RangeType.Word, 0, 0);
			Assert.Equal("eth0", s.GetSelectedText());
			// Expanding to column 1 grows the selection to whole words at both ends.
			s.ExpandTo(l, 1, RangeType.Word);
			Assert.Equal("show ip-addr eth0", s.GetSelectedText());
			s.StartSelection(d.GetLineAt(1), 3, RangeType.Line, 0, 0);
			// A line range takes both lines in full, whatever the columns are.
			s.ExpandTo(l, 9, RangeType.Line);
			Assert.Equal("show ip-addr eth0\r\nsecond line", s.GetSelectedText());
		}
	}
}
