using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text.RegularExpressions;

namespace BelraBex
{
	/// <summary>
	/// Pictures in letter bodies (HTML): on save each picture a body takes from a file is stored as an
	/// image record and the body refers to it as "sdlimage:ID"; on load those references become
	/// files again (in the temp folder) that the body points to.
	/// </summary>
	public class SdlTemplate
	{
		private const string cPrefix = "sdlimage:";
		private static readonly Regex mSource = new Regex("(<img\\b[^>]*?\\bsrc\\s*=\\s*[\"'])([^\"']*)([\"'])", RegexOptions.IgnoreCase);

		public static string saveImages(string pBody)
		{
			if (string.IsNullOrEmpty(pBody)) return pBody;
			return mSource.Replace(pBody, m =>
			{
				string source = m.Groups[2].Value;
				string file = source.StartsWith("file:", StringComparison.OrdinalIgnoreCase) ? new Uri(source).LocalPath : source;
				if (source.StartsWith(cPrefix) || !File.Exists(file)) return m.Value;
				GarletorImage image = new GarletorImage();
				image.Image = new Bitmap(file);
				if (!image.save()) return m.Value;
				return m.Groups[1].Value + cPrefix + image.ImageID + m.Groups[3].Value;
			});
		}

		public static string loadImages(string pBody)
		{
			if (string.IsNullOrEmpty(pBody)) return pBody;
			return mSource.Replace(pBody, m =>
			{
				int imageID;
				string source = m.Groups[2].Value;
				if (!source.StartsWith(cPrefix) || !int.TryParse(source.Substring(cPrefix.Length), out imageID)) return m.Value;
				GarletorImage image = new GarletorImage();
				if (!image.load(imageID) || image.Image == null) return m.Value;
				string file = Path.Combine(Path.GetTempPath(), "sdlimage_" + imageID + ".png");
				image.Image.Save(file, ImageFormat.Png);
				return m.Groups[1].Value + file + m.Groups[3].Value;
			});
		}
	}
}
