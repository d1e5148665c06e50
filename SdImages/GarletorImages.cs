using System.Drawing;
using System.Windows.Forms;

namespace SdImages
{
	/// <summary>
	/// The tree and list icons of the suite (venue, product types, products, selected and held
	/// nodes). Their pictures are not in the source: each is a blank 16x16 placeholder.
	/// </summary>
	public class GarletorImages
	{
		private const int cImageCount = 16;
		private readonly ImageList mImageList = new ImageList();

		public GarletorImages()
		{
			mImageList.ImageSize = new Size(16, 16);
			for (int i = 0; i < cImageCount; i++)
				mImageList.Images.Add(new Bitmap(16, 16));
		}

		public ImageList ImageList
		{
			get { return mImageList; }
		}
	}
}
