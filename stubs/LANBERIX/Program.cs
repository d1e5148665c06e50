// The LANBERIX stand-in as a console program, for manual runs of the CRM:
//   mono LanberixServer.exe [data file] [prefix]
// keeps its data in the file (default lanberix.dat beside the program) and listens on the prefix
// (default http://127.0.0.1:8542/, where the CRM's setting JalvaVel_LANBERIX_LANBERIX points).
using System;
using System.IO;
using System.Threading;

namespace LanberixServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string lFile = args.Length > 0 ? args[0] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "lanberix.dat");
            string lPrefix = args.Length > 1 ? args[1] : SoapListener.DefaultPrefix;
            using (new SoapListener(lPrefix, Store.Open(lFile))) {
                Console.WriteLine("LANBERIX stand-in on " + lPrefix + ", data in " + lFile);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
