/*
 * Fills a Word purchase order table. For the bookmark named Details, it reloads the order lines
 * and writes one table row per product, plus an extra row for any remarks. It then moves the
 * selection a fixed number of cells to write the subtotal, delivery, discount, tax and grand
 * total. All writing goes through the shared Selection, so each insert depends on where the
 * previous MoveRight left it and on the template's table layout. getBalance separately adds up
 * transaction amounts.
 */
using System.Collections.Generic;
using MSOffice = Microsoft.Office.Interop;
using GarletorCache = JalvaVel.SdlCache;
using System.Data;
using JalvaVel;
using System.Drawing.Printing;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace DorraVan
{
    public partial class BookmarkClass
    {
        /// <summary>
        /// Adds the mAmount of every transaction; a null or empty list gives 0.
        /// </summary>
        private decimal getBalance(List<JalvaVel.LordaliaWCF.BrameviaTransaction.sTransDispInfo> pTrans)
        {
            decimal lRes = 0;

            if (pTrans != null)
            {
                foreach (JalvaVel.LordaliaWCF.BrameviaTransaction.sTransDispInfo lTran in pTrans)
                {
                    lRes += lTran.mAmount;
                }
            }

            return lRes;
        }
         

        public MSOffice.Word.ApplicationClass LoadPurchaseOrderBookMarks(MSOffice.Word.ApplicationClass pWordApp, List<PurchaseOrderDetailsStruct> pProductDetailsList, decimal pTaxPercentage, decimal pDeliveryTaxAmount, decimal pDiscountTaxAmount, decimal pDiscountAmount, decimal pDeliveryAmount, string pOrderNo)
        {

            // Word interop methods take these arguments by ref as object, so the move count, the
            // number of rows to insert, the unit and the movement type are boxed once here and
            // reused for every call.
            object lCount = 1;
            object lentries = 1;
            object lCellUnit = MSOffice.Word.WdUnits.wdCell;
            object lMove = MSOffice.Word.WdMovementType.wdMove;

            foreach (MSOffice.Word.Bookmark lBookMarks in pWordApp.ActiveDocument.Bookmarks)
            {
                // Totals restart for each bookmark; only the Details case adds to them.
                decimal lTotal = 0;
                decimal lTaxTotal = 0;

                switch (lBookMarks.Name)
                {
                    case "Details":

                        decimal lPItemTax = 0;

                        // The list passed in is replaced by the lines loaded for pOrderNo, so the
                        // argument's own contents are not what gets written.
                        pProductDetailsList = getProductsList(pOrderNo);
                        lBookMarks.Select();

                        foreach (PurchaseOrderDetailsStruct pDetails in pProductDetailsList)
                        {
                            // Tax is taken back out of the tax-inclusive price: with PriceIncl 115
                            // and pTaxPercentage 15, 115 - 115/1.15 = 15. Lines marked ExcludeTax
                            // carry no tax.
                            lPItemTax = pDetails.ExcludeTax == true ? 0.0M : pDetails.PriceIncl - (pDetails.PriceIncl / (1.0M + (pTaxPercentage / 100.0M)));

                            pWordApp.Selection.InsertAfter(GarletorCache.GetProductName(pDetails.ProductID));
                            pWordApp.Selection.MoveRight(ref lCellUnit, ref lCount, ref lMove);

                            pWordApp.Selection.InsertAfter(GarletorCache.GetProductDescription(pDetails.ProductID));
                            pWordApp.Selection.MoveRight(ref lCellUnit, ref lCount, ref lMove);

                            pWordApp.Selection.InsertAfter(pDetails.UnitsOrdered.ToString());
                            pWordApp.Selection.MoveRight(ref lCellUnit, ref lCount, ref lMove);

                            // The venue currency symbol is placed in front of the numeric format,
                            // so 15 prints as that symbol followed by 15.00.
                            pWordApp.Selection.InsertAfter(lPItemTax.ToString(GarletorCache.ActiveVenueCurrencySymbol + "##,###0.00"));
                            pWordApp.Selection.MoveRight(ref lCellUnit, ref lCount, ref lMove);

                            pWordApp.Selection.InsertAfter(pDetails.PriceIncl.ToString(GarletorCache.ActiveVenueCurrencySymbol + "##,###0.00"));

                            if (!string.IsNullOrEmpty(pDetails.Remarks)) //If Stock remarks is Specified
                            {
                                pWordApp.Selection.InsertRowsBelow(ref lentries);//creating new row for Delivery Remark
                                pWordApp.Selection.MoveRight(ref lCellUnit, ref lCount, ref lMove);
                                pWordApp.Selection.MoveRight(ref lCellUnit, ref lCount, ref lMove);
                                pWordApp.Selection.InsertAfter(" ** " + pDetails.Remarks);
                            }

                            pWordApp.Selection.InsertRowsBelow(ref lentries);//creating new row for next products
                            pWordApp.Selection.MoveRight(ref lCellUnit, ref lCount, ref lMove);

                            // Prices are summed including tax; the tax part is subtracted later to
                            // get the subtotal.
                            lTotal += pDetails.PriceIncl; //total of Transaction prices
                            lTaxTotal += lPItemTax; //total of Transaction Taxes
                        }
                        break;
                    default:
                        // Any other bookmark skips the totals below, so totals are written only
                        // after a Details table.
                        continue;
                }

                // Example: lines totalling 115 with 15 tax, delivery 10 with 1.30 tax and discount
                // 5 with 0.65 tax give lTaxTotal 15.65 and lTotal 120.
                lTaxTotal = lTaxTotal + pDeliveryTaxAmount - pDiscountTaxAmount;//Sum of Tax of Del,Disc,transactions
                lTotal = lTotal + pDeliveryAmount - pDiscountAmount;//Amount of Del,Disc,transactions

                // The 13-cell and 4-cell moves assume the template's totals layout counted from
                // where the last product row leaves the selection; a different table would put
                // values in the wrong cells.
                for (int i = 0; i < 13; i++)
                    pWordApp.Selection.MoveRight(ref lCellUnit, ref lCount, ref lMove);//Skipping to "Value" column and "Allocated" row for totals

                // Subtotal is the amount without tax: in the example above, 120 - 15.65 = 104.35.
                pWordApp.Selection.InsertAfter((lTotal - lTaxTotal).ToString(GarletorCache.ActiveVenueCurrencySymbol + "##,###0.00"));//Subtotal AMOUNT

                for (int i = 0; i < 4; i++)
                    pWordApp.Selection.MoveRight(ref lCellUnit, ref lCount, ref lMove);//Skipping to "Delivery" column

                pWordApp.Selection.InsertAfter(pDeliveryAmount.ToString(GarletorCache.ActiveVenueCurrencySymbol + "##,###0.00"));//Total Delivery AMOUNT

                for (int i = 0; i < 4; i++)
                    pWordApp.Selection.MoveRight(ref lCellUnit, ref lCount, ref lMove);//Skipping to "Budget" column

                // The discount is negated so it prints as a deduction.
                pWordApp.Selection.InsertAfter((-pDiscountAmount).ToString(GarletorCache.ActiveVenueCurrencySymbol + "##,###0.00"));//Total Discount AMOUNT

                for (int i = 0; i < 4; i++)
                    pWordApp.Selection.MoveRight(ref lCellUnit, ref lCount, ref lMove);//Skipping to "Tax" column

                pWordApp.Selection.InsertAfter(lTaxTotal.ToString(GarletorCache.ActiveVenueCurrencySymbol + "##,###0.00"));//Total Tax AMOUNT

                for (int i = 0; i < 4; i++)
                    pWordApp.Selection.MoveRight(ref lCellUnit, ref lCount, ref lMove);//Skipping to "TOTAL" column

                pWordApp.Selection.InsertAfter(lTotal.ToString(GarletorCache.ActiveVenueCurrencySymbol + "##,###0.00"));//Grandtotal AMOUNT


            }

            // The same application object that was passed in is returned, with its active document
            // now filled.
            return pWordApp;
        }
    }
}
