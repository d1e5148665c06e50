using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SharedUtils
{
    public partial class SulXeroInterface
    {
        /// <summary>
        /// The accounting link's page as the "AccountingLink=" line of LordaliaIXVIZO.config beside
        /// the program sets it (the service addresses file), or null when it is not set.
        /// </summary>
        private static string accountingLinkUrl()
        {
            string file = Path.Combine(Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath), "LordaliaIXVIZO.config");
            if (!File.Exists(file)) return null;
            string line = File.ReadAllLines(file).FirstOrDefault(l => l.StartsWith("AccountingLink="));
            return line == null ? null : line.Substring("AccountingLink=".Length).Trim();
        }
    }
}
