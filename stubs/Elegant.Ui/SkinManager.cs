// Stand-in for the Elegant.Ui skin, licence and saved-state managers (the library is not served; own
// code written from its callers): they keep what they are given and give it back. The ribbon paints
// in the colours of the theme loaded last (or of DefaultTheme); the licence key is only kept.
using System.Drawing;
using System.IO;

namespace Elegant.Ui
{
    /// <summary>Stored by the callers as their integer value: 0 Black, 1 Blue, 2 Silver, 3 System.</summary>
    public enum EmbeddedTheme
    {
        Black,
        Blue,
        Silver,
        System
    }

    public enum Product
    {
        Demo
    }

    public static class SkinManager
    {
        private static EmbeddedTheme? sLoaded;
        // Strip, strip text and page colours, by theme.
        private static readonly Color[,] sColors =
        {
            { Color.FromArgb(70, 70, 70), Color.White, Color.FromArgb(225, 225, 225) },
            { Color.FromArgb(191, 219, 255), Color.FromArgb(21, 66, 139), Color.FromArgb(223, 236, 247) },
            { Color.FromArgb(208, 212, 221), Color.Black, Color.FromArgb(238, 238, 242) },
            { SystemColors.Control, SystemColors.ControlText, SystemColors.ControlLightLight }
        };

        public static EmbeddedTheme DefaultTheme { get; set; }

        public static void LoadEmbeddedTheme(EmbeddedTheme theme, Product product)
        {
            sLoaded = theme;
        }

        private static int Theme { get { return (int)(sLoaded ?? DefaultTheme); } }
        internal static Color StripColor { get { return sColors[Theme, 0]; } }
        internal static Color StripTextColor { get { return sColors[Theme, 1]; } }
        internal static Color PageColor { get { return sColors[Theme, 2]; } }
    }

    public static class RibbonLicenser
    {
        public static string LicenseKey { get; set; }
    }

    /// <summary>Keeps the last state loaded and writes it back on Save (nothing when none was loaded).</summary>
    public static class PersistentStateManager
    {
        private static byte[] sState;

        public static void Load(Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            sState = copy.ToArray();
        }

        public static void Save(Stream stream)
        {
            if (sState != null) stream.Write(sState, 0, sState.Length);
        }
    }
}
