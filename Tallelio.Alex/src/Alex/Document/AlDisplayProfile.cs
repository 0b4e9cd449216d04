/*
 * Bundles the font, colors, brushes and per-character pitch that AlLine.Render reads to draw a
 * line. The brushes are created once from the given colors and the pitch is measured once against
 * the Graphics passed in. A profile therefore reflects that font and device and must be rebuilt if
 * either changes.
 */
using System;
using System.Drawing;

namespace Tallelio.Alex.Document
{
	public class AlDisplayProfile
	{
		private Font _font;
		private IntPtr _hfont;
		private Color _backColor;
		private Color _textColor;
		private Brush _backBrush;
		private Brush _textBrush;
		private SizeF _charPitch;

		public AlDisplayProfile(Graphics g, Font font, Color backColor, Color textColor)
		{
			_font = font;
			_backColor = backColor;
			_textColor = textColor;
			_backBrush = new SolidBrush(backColor);
			_textBrush = new SolidBrush(textColor);
			_charPitch = AlexUtil.MeasurePitch(g, font);
		}

		public Font Font { get{return _font;} }
		public Color BackColor { get{return _backColor;} }
		public Color TextColor { get{return _textColor;} }
		public Brush TextBrush { get{return _textBrush;}}
		public Brush BackBrush { get{return _backBrush;}}
		public SizeF Pitch { get{return _charPitch;} }
		public IntPtr HFont { get{return _hfont; } }
	}
}
