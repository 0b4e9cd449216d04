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
		/// The hint is set before base.OnPaint draws the text, so this paint pass uses it.
		/// </summary>
		protected override void OnPaint(PaintEventArgs args) {
			args.Graphics.TextRenderingHint = _clearType ? System.Drawing.Text.TextRenderingHint.ClearTypeGridFit : System.Drawing.Text.TextRenderingHint.SystemDefault;
			base.OnPaint(args);
		}
	}
}
