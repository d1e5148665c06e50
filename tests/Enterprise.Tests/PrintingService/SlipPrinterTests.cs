/*
 * Checks the exact bytes the slip printer classes produce. The constructor points
 * ENTERPRISE_PRINTER_DIR at a fresh temporary folder. Each test then prints and polls the .prn
 * file named after the printer until enough bytes have arrived.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using POSPrintingQueue.Enums;
using PrintingService.SlipPrinters;
using Xunit;

namespace Enterprise.Tests.PrintingService
{
    /// <summary>Slips go to the spooler stand-in (stubs/native/winspool.c), which appends each printer's bytes to a file.</summary>
    public class SlipPrinterTests
    {
        /// <summary>
        /// A new GUID per instance, and xUnit builds one instance per test, so no test reads bytes
        /// that another test appended.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "printers-" + Guid.NewGuid().ToString("N"));

        public SlipPrinterTests()
        {
            Environment.SetEnvironmentVariable("ENTERPRISE_PRINTER_DIR", dir);
        }

        /// <summary>
        /// Polls up to 100 times at 50 ms, about five seconds, until the file holds at least length
        /// bytes. It then waits one more 50 ms so any trailing bytes land before reading, and
        /// throws TimeoutException if nothing arrives.
        /// </summary>
        private byte[] WaitForPrinter(string name, int length)
        {
            var file = Path.Combine(dir, name + ".prn");
            for (var i = 0; i < 100; i++)
            {
                if (File.Exists(file) && new FileInfo(file).Length >= length)
                {
                    Thread.Sleep(50);
                    return File.ReadAllBytes(file);
                }
                Thread.Sleep(50);
            }
            throw new TimeoutException("nothing printed on " + name);
        }

        [Fact]
        public void UnformattedSlipIsSentAsLinesFeedAndCut()
        {
            var error = new UnformattedPrinting().Print("Bar", "Table 4\n2 x Cola");

            // The text starts with \n\r, each \n becomes \n\r, and eleven "\n\r " groups follow
            // before the fixed five-byte tail.
            var expected = Encoding.ASCII.GetBytes("\n\rTable 4\n\r2 x Cola" + string.Concat(Enumerable.Repeat("\n\r ", 11)))
                .Concat(new byte[] { 27, 64, 29, 86, 1 }).ToArray();
            Assert.Equal("", error);
            Assert.Equal(expected, WaitForPrinter("Bar", expected.Length));
        }

        [Fact]
        public void SlipWithoutPrinterOrTextIsRefused()
        {
            // Refusals come back as the returned string, not as an exception, while success
            // returns an empty string, as the first test asserts.
            Assert.Equal("No Printer Connected to terminal", new UnformattedPrinting().Print("", "text"));
            Assert.Equal("No Text to print on slip", new UnformattedPrinting().Print("Bar", ""));
            Assert.NotEqual("", new FormattedPrinting().Print(Enums.SlipTypes.Docket, "", "text"));
        }

        [Fact]
        public void CashDrawerGetsItsKickCode()
        {
            CashDrawer.OpenCashDrawer("Till");

            Assert.Equal(new byte[] { 27, 112, 48, 25, 250 }, WaitForPrinter("Till", 5));
        }
    }
}
