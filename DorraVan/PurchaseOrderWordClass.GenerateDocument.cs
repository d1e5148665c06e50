using System;
using Microsoft.Office.Interop.Word;
using JalvaVel;

namespace DorraVan
{
    public partial class PurchaseOrderWordClass
    {
        /// <summary>
        /// Merges the order into a Temp copy of PurchaseOrder.doc: header fields, one table row per
        /// order line, then the totals. An e-mailed order goes to the supplier's contact as PDF; a
        /// printed or displayed one is shown in Word.
        /// </summary>
        private void generateDocument()
        {
            try
            {
                mWordApp = new ApplicationClass();
                mWordApp.ApplicationEvents4_Event_Quit += applicationEvents_Event_Quit;
                Open(mDocName);
                FindAndReplaceAll();
                mProductDetailsList = getProductsList();
                new BookmarkClass().LoadPurchaseOrderBookMarks(mWordApp, mProductDetailsList, mTaxPercentage, mDeliveryTaxAmount,
                    mDiscountTaxAmount, mDiscountAmount, mDeliveryAmount, mOrderNo);
                if (!mEmail)
                {
                    mWordApp.Visible = true;
                    return;
                }
                string path;
                var contact = SdlDB.DBServer.LoadContact(mSupplierContactID);
                if (convertToPDF(out path, false) && contact != null && !string.IsNullOrEmpty(contact.EmailAddress))
                    new SdlMapiEmail().sendClient("Dear " + SdlCache.DisplayName(contact) + ",\n\nPlease find attached purchase order " + mOrderNo + ".",
                        new[] { contact.EmailAddress }, null, null, new[] { path });
            }
            catch (Exception ex)
            {
                closeWord();
                SdlDB.WriteLog(ex, SdlDB.LogType.Reports);
            }
        }
    }
}
