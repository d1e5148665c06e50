// Stand-in for the web browser the suite starts by name, Internet Explorer (iexplore.exe): a host program that is
// not on this machine. The documents (SulHTMLDocumentClass, SulHTMLClass) write a page and call
// Process.Start("iexplore.exe", page); built as iexplore.exe beside every program, this program takes the place of
// the browser: it records the page it was asked to show, one line per page, in $ENTERPRISE_BROWSER_FILE (default
// /tmp/enterprise-browser.txt): the time, the page's full path (an address is kept as given) and, for a page that is
// not there, "(not found)". It shows nothing.
using System;
using System.IO;

namespace Stubs.Browser
{
    public static class InternetExplorer
    {
        public static int Main(string[] pArgs)
        {
            // Windows hands the browser one command line; Mono splits it at the spaces, which are put back.
            string page = string.Join(" ", pArgs).Trim().Trim('"');
            bool isFile = page.Length > 0 && !page.Contains("://");
            string shown = isFile ? Path.GetFullPath(page) : page;
            string file = Environment.GetEnvironmentVariable("ENTERPRISE_BROWSER_FILE");
            File.AppendAllText(string.IsNullOrEmpty(file) ? "/tmp/enterprise-browser.txt" : file,
                DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "\t" + shown + (isFile && !File.Exists(shown) ? "\t(not found)" : "") + Environment.NewLine);
            return isFile && !File.Exists(shown) ? 1 : 0;
        }
    }
}
