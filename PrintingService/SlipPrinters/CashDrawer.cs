/*
 * Sends a fixed short byte sequence straight to a named Windows printer as a RAW spool job, so the
 * bytes reach the device without driver rendering. OpenCashDrawer parses a comma-separated decimal
 * list into bytes, copies them into unmanaged memory, and then runs the spooler sequence: open,
 * start document, start page, write, end page, end document, close. The DOCINFO struct and the
 * byte WritePrinter overload come from UnformattedPrinting. Failures are swallowed, and the only
 * recovery step is closing the handle.
 */
using System;
using System.Runtime.InteropServices;

namespace PrintingService.SlipPrinters
{

    public class CashDrawer
    {

        [DllImport("winspool.drv", EntryPoint = "OpenPrinter", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern long OpenPrinter(string pPrinterName, ref IntPtr phPrinter, int pDefault);
        [DllImport("winspool.drv", EntryPoint = "StartDocPrinter", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern long StartDocPrinter(IntPtr hPrinter, Int32 Level, ref UnformattedPrinting.DOCINFO pDocInfo);
        [DllImport("winspool.drv", EntryPoint = "StartPagePrinter", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern long StartPagePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", EntryPoint = "EndPagePrinter", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern long EndPagePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", EntryPoint = "EndDocPrinter", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern long EndDocPrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", EntryPoint = "ClosePrinter", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern long ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// Returns silently when the name is null or empty, and nothing tells the caller whether
        /// the write reached the device.
        /// </summary>
        public static void OpenCashDrawer(string pPrinterName)
        {
            // Starts at zero so that the catch can pass it to ClosePrinter even if OpenPrinter was
            // never reached.
            var hPrinter = new IntPtr(0);
            try
            {

                #region byte code

                // Decimal values separated by commas; byte.Parse accepts the space after each
                // comma, and a value above 255 would throw into the catch.
                var byteCodes  = "27, 112, 48, 25, 250";

                var byteCodeList =  byteCodes.Split(',');

                var byteList = new byte[byteCodeList.Length];

                for (var i = 0; i < byteCodeList.Length; i++)
                {
                    byteList[i] = byte.Parse(byteCodeList[i]);
                }

                if (byteList == null || byteList.Length == 0) return;

                #endregion

                IntPtr pBytes = new IntPtr(0);
                // The buffer is sized by the token count, which equals byteList.Length, and is
                // freed after ClosePrinter.
                pBytes = Marshal.AllocCoTaskMem(byteCodeList.Length);
                Marshal.Copy(byteList, 0, pBytes, byteCodeList.Length);

                var dwWritten = 0;

                // RAW tells the spooler to hand the bytes to the printer unchanged.
                var di = new UnformattedPrinting.DOCINFO
                {
                    pDocName = "",
                    pDataType = "RAW"
                };

                var printerName = "";

                if (!string.IsNullOrEmpty(pPrinterName))
                {
                    printerName = pPrinterName;
                }
                else
                {
                    return;
                }

                // OpenPrinter fills hPrinter with the handle used by every call below; none of
                // these calls has its return value inspected.
                OpenPrinter((string.IsNullOrEmpty(printerName)) ? getDefaultPrinter().Normalize() : printerName, ref hPrinter, 0);

                // Level 1 matches the DOC_INFO_1 layout that the DOCINFO struct mirrors.
                StartDocPrinter(hPrinter, 1, ref di);
                StartPagePrinter(hPrinter);

                UnformattedPrinting.WritePrinter(hPrinter, pBytes, byteList.Length, out dwWritten);

                EndPagePrinter(hPrinter);
                EndDocPrinter(hPrinter);

                ClosePrinter(hPrinter);

                Marshal.FreeCoTaskMem(pBytes);
            }
            catch 
            {
                // Any exception, such as a parse failure or a spooler error, ends here; the handle
                // is closed and nothing is rethrown.
                ClosePrinter(hPrinter); 
            }
        }

        /// <summary>
        /// A new PrinterSettings starts out pointing at the system default printer, so its
        /// PrinterName is that printer's name.
        /// </summary>
        static string getDefaultPrinter()
        {
            System.Drawing.Printing.PrinterSettings settings = new System.Drawing.Printing.PrinterSettings();
            return settings.PrinterName;
        }

    }
} 
