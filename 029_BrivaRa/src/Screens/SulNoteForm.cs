// Placeholder (issue 12): the smallest declaration its callers in 028_ShRES/029_BrivaRa need to compile.
// The screen itself is not written yet.

using System;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    public class SulNoteForm : FormTemplate
    {
        public delegate int GetReservationIDFromSearch(); public static event GetReservationIDFromSearch getReservationIDFromSearch;
        public delegate void OpenResForm(int reservationID); public static event OpenResForm openResForm;
        public delegate void OpenDebtorDetailForm(int accountID); public static event OpenDebtorDetailForm openDebtorDetailForm;
        public delegate int OpenQuotesForm(bool pAddNote); public static event OpenQuotesForm openQuotesForm;
        public delegate void OpenQuoteForm(int pQuoteID); public static event OpenQuoteForm openQuoteForm;
    }
}
