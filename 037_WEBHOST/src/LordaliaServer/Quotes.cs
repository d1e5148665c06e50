using System;
using System.Collections.Generic;
using System.Linq;
using JalvaVel.LordaliaWCF;

namespace LordaliaServer
{
    /// <summary>Quotes and the waitlist (SdQuotes with their SdQuoteProducts), and the reservation search of RES's screens.</summary>
    public partial class LordaliaServer
    {
        private List<BrameviaQuote> loadQuotes(string pWhere, params object[] pArgs)
        {
            List<BrameviaQuote> quotes = list<BrameviaQuote>("SELECT * FROM SdQuotes " + pWhere, pArgs);
            foreach (BrameviaQuote q in quotes)
                q.AccProducts = list<BrameviaQuoteProduct>("SELECT * FROM SdQuoteProducts WHERE QuoteID=@p0 ORDER BY QuoteProductID", q.QuoteID);
            return quotes;
        }

        public List<BrameviaQuote> LoadQuotes(bool pWaitList)
        {
            return loadQuotes("WHERE ISNULL(IsActive,1)=1 AND ISNULL(IsWaitlist,0)=@p0 ORDER BY DateArrival,QuoteID", pWaitList);
        }

        public BrameviaQuote LoadQuote(int pQuoteID)
        {
            return loadQuotes("WHERE QuoteID=@p0 AND ISNULL(IsActive,1)=1", pQuoteID).FirstOrDefault();
        }

        /// <summary>
        /// Stores the quote and its products (replacing those it had), each priced for the stay at the quote's rate as
        /// its lines (SdQuoteTransactions), each described as a folio's line is; a new one gets its number and today's date.
        /// </summary>
        public bool SaveQuote(ref BrameviaQuote pQuote, int pActiveUserID)
        {
            BrameviaQuote q = pQuote;
            if (q.UserID <= 0) q.UserID = pActiveUserID;
            bool isNew = q.QuoteID <= 0;
            q.QuoteID = store("SdQuotes", "QuoteID", q.QuoteID, q, null, "IsActive", true, "VenueID", venueID);
            if (isNew) exec("UPDATE SdQuotes SET DateCreated=@p0 WHERE QuoteID=@p1", DateTime.Now, q.QuoteID);
            exec("DELETE FROM SdQuoteProducts WHERE QuoteID=@p0", q.QuoteID);
            exec("DELETE FROM SdQuoteTransactions WHERE QuoteID=@p0", q.QuoteID);
            foreach (BrameviaQuoteProduct p in q.AccProducts ?? new List<BrameviaQuoteProduct>())
            {
                store("SdQuoteProducts", "QuoteProductID", -1, p, null, "QuoteID", q.QuoteID, "Accommodation", true);
                BrameviaReservation stay = new BrameviaReservation { ReservationID = -1, ProductID = p.ProductID, RateNameID = q.RateNameID, Adults = p.Adults, Child1 = p.Child1,
                    Child2 = p.Child2, Child3 = p.Child3, DateArrival = q.DateArrival, DateDeparture = q.DateDeparture };
                foreach (BelraBex.BrameviaTransaction t in new BelraBex.BrameviaTransactionGenerate().ChargeReservation(toBelraBex(stay), false, q.RateNameID, pActiveUserID, false))
                    save("SdQuoteTransactions", "QuoteTransactionID", -1, "QuoteID", q.QuoteID, "ProductID", t.ProductID, "DateEffective", t.DateEffective, "Quantity", t.Quantity,
                        "Amount", t.Amount * t.Quantity, "Tax1", t.Tax1 * t.Quantity, "Tax1_TaxID", t.Tax1ID, "Comments", string.IsNullOrEmpty(t.Comments) ? productText(t.ProductID) : t.Comments, "UserID", pActiveUserID, "DateCreated", DateTime.Now, "VenueID", venueID);
            }
            pQuote = LoadQuote(q.QuoteID);
            return true;
        }

        public void DeleteQuote(int pQuoteID, int pActiveUserID)
        {
            exec("UPDATE SdQuotes SET IsActive=0 WHERE QuoteID=@p0", pQuoteID);
        }

        /// <summary>
        /// The stays on a day from pFrom up to pTo whose guest's first name, last name or both, group name or folio number
        /// holds pText: the active ones, or the cancelled ones; each with its guest first.
        /// </summary>
        public List<BrameviaReservation> SearchReservations(string pText, DateTime pFrom, DateTime pTo, bool pCancelled)
        {
            string text = "%" + (pText ?? "").Trim() + "%";
            return loadReservations("WHERE DateArrival<@p1 AND DateDepart>@p0 AND " + (pCancelled ? "(IsActive=0 OR ReservationStatusID=@p3)" : "ISNULL(IsActive,1)=1 AND ISNULL(ReservationStatusID,0)<>@p3")
                + " AND (@p2='%%' OR ISNULL(GroupName,'') LIKE @p2 OR CAST(ReservationID AS nvarchar(20)) LIKE @p2 OR ContactID IN (SELECT ContactID FROM SdContacts WHERE"
                + " ISNULL(FirstName,'') LIKE @p2 OR ISNULL(LastName,'') LIKE @p2 OR ISNULL(FirstName,'')+' '+ISNULL(LastName,'') LIKE @p2)) ORDER BY DateArrival,ReservationID",
                pFrom.Date, pTo.Date, text, cStatusCancelled);
        }
    }
}
