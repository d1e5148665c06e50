using System.Drawing;
using QRCoder;

namespace Daldefen.Common
{
	/// <summary>
	/// The QR code picture of a text, drawn by QRCoder and scaled to a square of the given size in pixels.
	/// </summary>
	public static class QrCode
	{
		public static Image GenerateImage(string text, int size)
		{
			using (var generator = new QRCodeGenerator())
			using (var data = generator.CreateQrCode(text, QRCodeGenerator.ECCLevel.M))
			using (var code = new QRCoder.QRCode(data))
			using (var drawn = code.GetGraphic(10))
			{
				return new Bitmap(drawn, new Size(size, size));
			}
		}
	}
}
