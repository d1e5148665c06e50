using PrintingService.SlipPrinters;

namespace POSSlipBuilder.Unformatted
{
    /// <summary>
    /// The base of the plain-text slips: the printer they are sent to and the centring of their
    /// header lines on the 40-character slip line.
    /// </summary>
    public class UnformattedSlip
    {
        protected static UnformattedPrinting mUnformatedPrintingService = new UnformattedPrinting();

        /// <summary>
        /// Pads the text on both sides by half the shortfall to 40 characters; a "label : value"
        /// with no value gives "" (the line is left out). pNewLine starts it on a new line.
        /// </summary>
        protected static string CenterText(string pText, bool pNewLine)
        {
            if (string.IsNullOrEmpty(pText))
                return "";
            int startIndex = pText.LastIndexOf(" : ");
            if (startIndex > 0 && string.IsNullOrEmpty(pText.Substring(startIndex + 3)))
                return "";
            int half = (40 - pText.Length) / 2;
            if (half > 0)
                pText = new string(' ', half) + pText + new string(' ', half);
            return pNewLine ? "\n" + pText : pText;
        }
    }
}
