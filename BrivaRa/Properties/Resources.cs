/*
 * Loads resources through one ResourceManager that is created on first access and then reused,
 * looked up by the base name "BrivaRa.Properties.Resources" in this assembly.
 */
namespace BrivaRa.Properties
{
    /// <summary>BrivaRa's own images (Properties/Resources.resx), as the designer reads them.</summary>
    internal static class Resources
    {
        private static System.Resources.ResourceManager mResourceManager;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (mResourceManager == null)
                    mResourceManager = new System.Resources.ResourceManager("BrivaRa.Properties.Resources", typeof(Resources).Assembly);
                return mResourceManager;
            }
        }

        internal static System.Drawing.Bitmap money
        {
            // GetObject returns null when no resource named "money" exists, and the cast then
            // gives null rather than throwing.
            get { return (System.Drawing.Bitmap)ResourceManager.GetObject("money"); }
        }
    }
}
