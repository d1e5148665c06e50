// Starts stand-ins of stubs/HttpServices for a run by hand: mono HttpServices.exe NAME PREFIX [NAME PREFIX ...], each
// NAME a class of Stubs.HttpServices (AirbnbService, BookingComService, NightsBridgeService, EsdService, ...) served at
// its PREFIX, e.g. AirbnbService http://127.0.0.1:8567/. They serve until the program is stopped.
using System;
using System.Threading;

namespace Stubs.HttpServices
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                var lStub = (HttpStub)Activator.CreateInstance(typeof(HttpStub).Assembly.GetType("Stubs.HttpServices." + args[i], true));
                lStub.Start(args[i + 1]);
                Console.WriteLine(args[i] + " on " + args[i + 1]);
            }
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
