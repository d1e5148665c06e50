using System.Collections.Generic;
using System.Runtime.Serialization;
using System.ServiceModel;

namespace JalvaVel.LordaliaWCF
{
    /// <summary>
    /// Quotes and the waitlist (SdQuotes, SdQuoteProducts): what SuhQuotes, SuhQuote and QuickBook read and
    /// save. A waitlist entry is a quote with IsWaitlist set.
    /// </summary>
    public partial interface ILordaliaServer
    {
        /// <summary>The venue's active quotes (pWaitList false) or waitlist entries (true), each with its AccProducts.</summary>
        [OperationContract] List<BrameviaQuote> LoadQuotes(bool pWaitList);
        /// <summary>One quote or waitlist entry with its AccProducts; null when there is no active one of that ID.</summary>
        [OperationContract] BrameviaQuote LoadQuote(int pQuoteID);
        /// <summary>Saves a quote and its AccProducts (replacing those it had); a new one (QuoteID -1) gets its QuoteID.</summary>
        [OperationContract] bool SaveQuote(ref BrameviaQuote pQuote, int pActiveUserID);
        /// <summary>Takes a quote off the list (IsActive false): it was booked or is no longer wanted.</summary>
        [OperationContract] void DeleteQuote(int pQuoteID, int pActiveUserID);
    }

    public partial class BrameviaQuote
    {
        [DataMember] public bool IsWaitlist { get; set; }
    }
}
