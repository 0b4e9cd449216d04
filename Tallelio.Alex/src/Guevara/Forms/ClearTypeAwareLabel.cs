using System.Windows.Forms;
using System.Drawing;

namespace Tallelio.Guevara.Forms {
	class ClearTypeAwareLabel : Label {
		bool _clearType = false;
		
		public bool ClearType {
			get { return _clearType; }
			set { _clearType = value; }
		}

		/// <summary>
		/// The hint is set after base.OnPaint has drawn the text, so it has no effect on this paint
		/// pass.
		/// </summary>
		protected override void OnPaint(PaintEventArgs args) {
			base.OnPaint(args);
			args.Graphics.TextRenderingHint = _clearType ? System.Drawing.Text.TextRenderingHint.ClearTypeGridFit : System.Drawing.Text.TextRenderingHint.SystemDefault;
		}
	}
}
