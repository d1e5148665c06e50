/*
 * Prints text slips through the PrintDocument pipeline, so the printer driver lays out and renders
 * the output. One Print overload takes a document the caller built, forces zero margins and
 * portrait, checks the printer, and prints, wrapping any failure in a new exception. The other
 * overload builds its own document through formatSlip and reports failure as a returned message,
 * which is empty on success. formatSlip chooses a bold monospace font by slip type, appends an end
 * marker, and attaches a PrintPage handler that draws what fits and carries the rest to the next
 * page.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using POSPrintingQueue.Enums;

namespace PrintingService.SlipPrinters
{
    public class FormattedPrinting
    {
        public FormattedPrinting()
        {
        }

        /// <summary>
        /// Throws on failure: an invalid printer or any printing error comes out as a generic
        /// Exception whose InnerException holds the cause.
        /// </summary>
        public void Print(PrintDocument pPrintDocument)
        {
            try
            {
                pPrintDocument.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
                pPrintDocument.OriginAtMargins = false;
                pPrintDocument.DefaultPageSettings.Landscape = false;

                //Validate Printer
                if (!pPrintDocument.PrinterSettings.IsValid)
                {
                    throw new InvalidPrinterException(pPrintDocument.PrinterSettings);
                }

                pPrintDocument.Print();
            }
            catch (Exception ex)
            {
                throw new Exception("Could not complete formatted printing", ex);
            }
        }

        /// <summary>
        /// Returns an empty string on success. On failure it returns the inner exception's message
        /// if there is one, otherwise the exception's own message. When the name or text is empty,
        /// formatSlip returns null, and the failure that follows is also returned as a message.
        /// </summary>
        public string Print(Enums.SlipTypes pSlipType, string pPrinterName, string pPrintText)
        {
            var errorMessage = "";

            try
            {
                var printDocument = formatSlip(pSlipType, pPrinterName, pPrintText);

                //Validate Printer
                if (!printDocument.PrinterSettings.IsValid)
                {
                    errorMessage = new InvalidPrinterException(printDocument.PrinterSettings).Message;
                    throw new InvalidPrinterException(printDocument.PrinterSettings);
                }

                printDocument.Print();
            }
            catch(Exception ex)
            {
                // Prefers the inner message, so the wrapper text from formatSlip gives way to the
                // underlying cause.
                errorMessage = ex.InnerException != null ? ex.InnerException.Message : ex.Message;
            }
            return errorMessage;
        }

        /// <summary>
        /// Returns null when either the printer name or the text is empty; otherwise it returns a
        /// document that is ready but not yet printed.
        /// </summary>
        private PrintDocument formatSlip(Enums.SlipTypes pSlipType, string pPrinterName, string pPrintText)
        {
            if (string.IsNullOrEmpty(pPrinterName) || string.IsNullOrEmpty(pPrintText))
            {
                return null;
            }

            try
            {
                // Slips other than Payout use 18 in pixel units, while Payout switches to 10
                // points, which is a physical size.
                Font printFont = new Font(FontFamily.GenericMonospace, 18, FontStyle.Bold, GraphicsUnit.Pixel);

                if (pSlipType == Enums.SlipTypes.Payout)
                {
                    printFont = new Font(FontFamily.GenericMonospace, 10, FontStyle.Bold, GraphicsUnit.Point);
                }

                //Smoothing Mode
                var smoothingMode = SmoothingMode.HighSpeed;

                //Set up string to print
                pPrintText += "\n\n\n-- End of Report --";

                //Setup Printer and Print Document Object
                PrintDocument thePrintDocument = new PrintDocument();

                // IsValid, checked later by Print, refers to the printer named here.
                thePrintDocument.PrinterSettings.PrinterName = pPrinterName;
                thePrintDocument.DocumentName = "POS Slip";

                // With zero margins, MarginBounds covers the whole page, so the handler draws into
                // the full page area.
                thePrintDocument.DefaultPageSettings.Margins = new Margins(0, 0, 0, 0);
                thePrintDocument.OriginAtMargins = false;
                thePrintDocument.DefaultPageSettings.Landscape = false;

                //Start Printing
                thePrintDocument.PrintPage += new PrintPageEventHandler((sender, args) =>
                {
                    // The handler runs once per page and shares the captured pPrintText, so each
                    // call shortens the same string.
                    int chars = 0;
                    int lines = 0;

                    // MeasureString sets chars to the number of characters that fit in the
                    // rectangle, DrawString draws the text clipped to that rectangle, and
                    // Substring(chars) drops the part already shown. For example, 5000 characters
                    // with 1800 fitting leaves 3200, which sets HasMorePages and triggers another
                    // call.
                    var graphics = args.Graphics;

                    graphics.SmoothingMode = smoothingMode;

                    // Measures how much will fit on a page
                    graphics.MeasureString(pPrintText, printFont, args.MarginBounds.Size, StringFormat.GenericTypographic, out chars, out lines);
                    // Draws what will fit on the current page
                    graphics.DrawString(pPrintText, printFont, Brushes.Black, args.MarginBounds, StringFormat.GenericTypographic);

                    // Removes the parts that did fit on the current page
                    pPrintText = pPrintText.Substring(chars);

                    // Stops printing when no more is to be printed
                    args.HasMorePages = (pPrintText.Length > 0);
                });

                return thePrintDocument;
            }
            catch (Exception ex)
            {
                // Wraps construction errors; the slip overload of Print unwraps them back to the
                // inner message.
                throw new Exception("Could not get formatted printing slip", ex);
            }
        }
    }



}
