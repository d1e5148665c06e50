/*
 * Looks up localized strings in the JalvaVel.Language resources of the executing assembly. It
 * returns a placeholder naming the key when a string is missing or empty, or when the lookup
 * throws.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading;

namespace JalvaVel
{
    public class SdlResources
    {
        private static CultureInfo mCultureInfo;
        private static ResourceManager mResourceManager;

        public static string getValue(string pName)
        {
            return GetStringValue(pName);
        }

        public static string GetStringValue(string pName)
        {
            try
            {
                // Created on the first call. The culture is captured only once here, so later
                // changes to the thread culture do not affect lookups.
                if (mResourceManager == null)
                {
                    mCultureInfo = Thread.CurrentThread.CurrentCulture;
                    mResourceManager = new ResourceManager("JalvaVel.Language", Assembly.GetExecutingAssembly());
                }
                string wText = mResourceManager.GetString(pName, mCultureInfo);
                return string.IsNullOrEmpty(wText) ? "Could not find the text for '" + pName + "'" : wText;
            }
            catch (Exception wException)
            {
                SdlDB.WriteLog(wException, SdlDB.LogType.System);
                return "Could not find the text for '" + pName + "'";
            }
        }
    }
}
