// The PMS2WEB stand-in as a console program, for manual runs: mono Pms2WebServer.exe [prefix]
// listens on the prefix (default http://127.0.0.1:8541/, where the setting JalvaVel_PMS2WEB_PMS2WEB points)
// and keeps the reservations it is sent while it runs.
using System;
using System.Threading;

namespace Pms2WebServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string lPrefix = args.Length > 0 ? args[0] : SoapListener.DefaultPrefix;
            using (new SoapListener(lPrefix, new Pms2WebService())) {
                Console.WriteLine("PMS2WEB stand-in on " + lPrefix);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
