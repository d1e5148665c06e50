/*
 * Writes text to a printer as a RAW spool job through winspool, so the text reaches the device
 * without driver layout, and then sends a paper-cut byte sequence. Print checks its inputs
 * synchronously, returning a message for a missing printer name or text, and does the spooler work
 * on a background thread at below-normal priority. That thread opens the printer, starts a
 * document and page, writes each line, pads with blank lines, calls cutPaper, and then ends the
 * page and document and closes the printer. cutPaper takes its bytes from poscut.txt in the
 * application folder when that file exists, otherwise from a built-in list.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using POSPrintingQueue.Enums;

namespace PrintingService.SlipPrinters
{
    public class UnformattedPrinting
    {

        /// <summary>
        /// Mirrors the Win32 DOC_INFO_1 structure; StartDocPrinter at level 1 needs this field
        /// order and wide-string marshaling.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct DOCINFO
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDocName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pOutputFile;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDataType;
        }
        [DllImport("winspool.drv", EntryPoint = "OpenPrinter", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern long OpenPrinter(string pPrinterName, ref IntPtr phPrinter, int pDefault);
        [DllImport("winspool.drv", EntryPoint = "StartDocPrinter", CharSet = CharSet.Unicode, ExactSpelling = false, CallingConvention = CallingConvention.StdCall)]
        private static extern long StartDocPrinter(IntPtr hPrinter, Int32 Level, ref DOCINFO pDocInfo);
        [DllImport("winspool.drv", EntryPoint = "StartPagePrinter", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern long StartPagePrinter(IntPtr hPrinter);
        /// <summary>
        /// Ansi marshaling converts the string to the system code page before writing, so buf,
        /// given as a character count, equals the byte count only for single-byte code pages.
        /// </summary>
        [DllImport("winspool.drv", EntryPoint = "WritePrinter", CharSet = CharSet.Ansi, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern long WritePrinter(IntPtr hPrinter, string data, int buf, ref int pcWritten);
        /// <summary>
        /// Byte-buffer overload for control sequences; it is public so that other printer classes
        /// can write prepared unmanaged buffers.
        /// </summary>
        [DllImport("winspool.drv", SetLastError = true, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        public static extern bool WritePrinter(IntPtr hPrinter, IntPtr pBytes, Int32 dwCount, out Int32 dwWritten);
        [DllImport("winspool.drv", EntryPoint = "EndPagePrinter", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern long EndPagePrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", EntryPoint = "EndDocPrinter", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern long EndDocPrinter(IntPtr hPrinter);
        [DllImport("winspool.drv", EntryPoint = "ClosePrinter", CharSet = CharSet.Unicode, ExactSpelling = true, CallingConvention = CallingConvention.StdCall)]
        private static extern long ClosePrinter(IntPtr hPrinter);

        /// <summary>
        /// Only the empty-input checks are reported before the method returns. The actual printing
        /// runs on the new thread, which may not finish until after this method has returned.
        /// </summary>
        public string Print(string pPrinterName, string pPrintText)
        {
            string errorMessage = "";

            if (string.IsNullOrEmpty(pPrinterName) || string.IsNullOrEmpty(pPrintText))
            {
                if (string.IsNullOrEmpty(pPrinterName))
                {
                    errorMessage = "No Printer Connected to terminal";
                }
                else if (string.IsNullOrEmpty(pPrintText))
                {
                    errorMessage = "No Text to print on slip";
                }

                return errorMessage;
            }

            // The lambda captures pPrinterName, pPrintText and errorMessage, so assignments inside
            // the thread change these same variables.
            var printingThread = new Thread(() =>
            {
                var hPrinter = new IntPtr(0);

                try
                {
                    var di = new DOCINFO
                    {
                        pDocName = "",
                        pDataType = "RAW"
                    };

                    var dwWritten = 0;

                    // A whitespace-only name passes the IsNullOrEmpty check above, so it reaches
                    // this point and falls back to the system default printer.
                    if (pPrinterName.Trim() == "")
                    {
                        pPrinterName = getDefaultPrinter();
                    }

                    OpenPrinter(pPrinterName, ref hPrinter, 0);

                    // A zero handle means the printer did not open, and the whole job is then
                    // skipped without a message.
                    if (hPrinter != IntPtr.Zero)
                    {
                        StartDocPrinter(hPrinter, 1, ref di);
                        StartPagePrinter(hPrinter);

                        //SEND THE TEXT TO THE PRINTER
                        var textLines = pPrintText.Split('\n');

                        for (var i = 0; i < textLines.Length; i++)
                        {
                            // Each line is prefixed rather than suffixed with a line break, so
                            // even the first line starts fresh; "A\nB" writes "\n\rA" and then
                            // "\n\rB". A '\r' from CRLF input stays at the end of each piece.
                            textLines[i] = "\n\r" + textLines[i];
                            WritePrinter(hPrinter, textLines[i], textLines[i].Length, ref dwWritten);
                        }

                        // The variable is reused to hold the padding written by the loop below;
                        // the original text is no longer needed.
                        pPrintText = "\n\r ";

                        // Eleven writes of a line break plus a space advance the paper past the
                        // printed text before the cut.
                        for (var i = 1; i <= 11; i++)
                        {
                            WritePrinter(hPrinter, pPrintText, pPrintText.Length, ref dwWritten);
                        }


                        //FEED SLIP
                        cutPaper(hPrinter);

                        EndPagePrinter(hPrinter);
                        EndDocPrinter(hPrinter);
                        ClosePrinter(hPrinter);

                        errorMessage = "";
                    }
                }
                catch(Exception ex)
                {
                    // Closes the handle after any failure and stores the cause in the captured
                    // errorMessage.
                    ClosePrinter(hPrinter);

                    errorMessage = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
                }
            })
            { IsBackground = true, Priority = ThreadPriority.BelowNormal };

            // A background thread does not keep the process alive, so an unfinished job can be cut
            // short when the application exits.
            printingThread.Start();

            return errorMessage;
        }

        /// <summary>
        /// Gets the default printer name from a new PrinterSettings, as CashDrawer does.
        /// </summary>
        private string getDefaultPrinter()
        {
            System.Drawing.Printing.PrinterSettings settings = new System.Drawing.Printing.PrinterSettings();
            return settings.PrinterName;
        }

        /// <summary>
        /// File, parse and write errors are all swallowed here, so the caller always goes on to end
        /// the page and document.
        /// </summary>
        private void cutPaper(IntPtr pPrinter)
        {
            try
            {
                // Built-in sequence, used when poscut.txt is absent.
                var byteCodes = "27,64,29,86,1";
                var cutFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "poscut.txt");

                // Only the first line is read; an empty file or a blank first line disables
                // cutting, while a missing file keeps the built-in sequence.
                if (File.Exists(cutFilePath))
                {
                    using (var file = new StreamReader(cutFilePath))
                    {
                        byteCodes = file.ReadLine();

                        if (byteCodes == null || byteCodes.Trim() == "") return;
                    }
                }

                var byteCodeList = byteCodes.Split(',');
                var byteList = new byte[byteCodeList.Length];

                for (var i = 0; i < byteCodeList.Length; i++)
                {
                    // Each token must be a decimal value from 0 to 255; otherwise byte.Parse
                    // throws and nothing is written.
                    byteList[i] = byte.Parse(byteCodeList[i]);
                }

                if (byteList.Length == 0) return;

                IntPtr pBytes = new IntPtr(0);
                // The copy into unmanaged memory is needed because the byte WritePrinter overload
                // takes a pointer, not an array.
                pBytes = Marshal.AllocCoTaskMem(byteCodeList.Length);
                Marshal.Copy(byteList, 0, pBytes, byteCodeList.Length);

                var dwWritten = 0;

                WritePrinter(pPrinter, pBytes, byteList.Length, out dwWritten);

                Marshal.FreeCoTaskMem(pBytes);
            }
            catch 
            {
            }
        }
    }
}
