// Placeholder for DorraVan's casual invoice and pro forma in Word (003_DorraVan, issue 8): the members 027
// calls, until issue 8 brings them into the library; then delete this file.
using System.Collections.Generic;
using JalvaVel.LordaliaWCF;

namespace DorraVan
{
    public class SulWordCasualInvoiceClass
    {
        public SulWordCasualInvoiceClass(int pInvoiceID, List<BrameviaTransaction> pTrans, bool pDoSort = true, string pRoomName = "", string pPosTableName = "") { }
        public SulWordCasualInvoiceClass(int pResID, int pInvoiceID, List<BrameviaTransaction> pTrans, bool pDoSort = true, string pRoomName = "", string pPosTableName = "") { }
        public static string SaveCasualInvoicePDF(int pResID, int pInvoiceID, List<BrameviaTransaction> pTrans, int pPosTabID, string pPosTableName, bool pOpenFile, string pFooter, string pRoomName) { return ""; }
    }

    public class SulWordCasualProformaClass
    {
        public SulWordCasualProformaClass(string pRef, List<BrameviaTransaction> pTrans, bool pDoSort = true, string pRoomName = "", string pPosTableName = "") { }
        public SulWordCasualProformaClass(int pResID, string pRef, List<BrameviaTransaction> pTrans, bool pDoSort = true, string pRoomName = "", string pPosTableName = "") { }
    }
}
