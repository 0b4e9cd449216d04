using System;
using System.Drawing;
using Tallelio.Guevara.Text;

namespace Tallelio.Alex
{
	// Text drawing for the text views and the terminal pane, in managed code (GDI is absent under Mono).
	public static partial class AlexUtil
	{
		// One character cell of a fixed-pitch font: the advance per column and the line height.
		public static SizeF MeasurePitch(Graphics g, Font font)
		{
			SizeF s = g.MeasureString("0000000000", font, 10000, StringFormat.GenericTypographic);
			return new SizeF(s.Width/10, font.Height);
		}

		// Draws line.Text[start..start+length) with the first character at x; the range is clamped to CharLength.
		public static void DrawString(Graphics g, Font font, GLine line, int start, int length, Color color, float x, float y)
		{
			int end = Math.Min(start+length, line.CharLength);
			if(start<0 || start>=end) return;
			string s = new string(line.Text, start, end-start).Replace("\uFFFF", "");
			using(SolidBrush b = new SolidBrush(color))
				g.DrawString(s, font, b, x, y, StringFormat.GenericTypographic);
		}

		public static void FillRect(Graphics g, float x, float y, float width, float height, Color color)
		{
			using(SolidBrush b = new SolidBrush(color))
				g.FillRectangle(b, x, y, width, height);
		}
	}
}
