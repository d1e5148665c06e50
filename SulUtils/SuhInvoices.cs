using DorraVan;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;

namespace SulUtils
{
    public class SuhInvoices
    {
        /// <summary>
        /// Makes the document of a saved invoice again from what the server holds: the guest's
        /// invoice for one without an account, else the account's; mailed when pIsEmail is set.
        /// </summary>
        public static void ReproduceInvoice(bool pIsEmail, int pInvoiceID)
        {
            if (pInvoiceID <= 0) return;
            BrameviaInvoice lInvoice = SdlDB.DBServer.LoadInvoice();
            SdlDB.DBServer.LoadInvoice1(ref lInvoice, pInvoiceID);
            BrameviaReservation lRes = lInvoice.ReservationID > 0 ? SdlDB.DBServer.LoadReservation1(lInvoice.ReservationID) : null;
            SdlAccount lAccount = null;
            if (lInvoice.AccountID > 0)
            {
                lAccount = SdlDB.DBServer.LoadAccount1();
                SdlDB.DBServer.LoadAccount2(ref lAccount, lInvoice.AccountID, false);
            }
            new SulWordInvoiceClass(pInvoiceID, false, false, lRes, lInvoice.ContactID, lAccount, lInvoice.Transactions, null,
                                    lAccount != null ? InvoiceTypeConsts.FOR_ACCOUNT : InvoiceTypeConsts.FOR_GUEST, pIsEmail, false);
        }
    }
}
