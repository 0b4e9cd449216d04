using System.Drawing;
using System.Windows.Forms;

namespace Tallelio.Alex
{
	/// <summary>
	/// IL16 indices named by the code.
	/// </summary>
	public enum ImageList16 { SaveToFile = 13 }

	/// <summary>
	/// The 16x16 image strip; there is no art, so its 26 images are blank placeholders.
	/// </summary>
	public class AlImageList
	{
		private ImageList _il16 = new ImageList();

		public AlImageList()
		{
			_il16.ImageSize = new Size(16, 16);
			for(int i = 0; i < 26; i++)
				_il16.Images.Add(new Bitmap(16, 16));
		}

		public ImageList IL16
		{
			get { return _il16; }
		}
	}
}
