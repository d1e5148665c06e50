/*
 * Turns transaction rows into one invoice model. The row constructor reads the invoice header and
 * billed-to contact from the first row, then hands that row to AddDataRow. Each further row is
 * passed to AddDataRow, which keeps a signed running total of every row and turns qualifying rows
 * into items while adding to the discount, tax-included and tax totals. IsValid checks the running
 * total, and GetLIRSInvoice derives the tax-excluded amount before returning the model.
 */
using System;
using System.Collections.Generic;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;
using SBase;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data;

namespace BelraBex
{
    public class LIRSInvoiceBuilder
    {
        private BrameviaInvoice.LIRSInvoiceModel Invoice;
        /// <summary>
        /// Signed sum of column 22 over every row given to AddDataRow, including rows that produce
        /// no item.
        /// </summary>
        private decimal TransactionTotal;

        /// <summary>
        /// Creates only the item list; the invoice number, date and contact are left unassigned.
        /// </summary>
        public LIRSInvoiceBuilder()
        {
            Invoice = new BrameviaInvoice.LIRSInvoiceModel();
            Invoice.Items = new List<BrameviaInvoice.LIRSItem>();
        }

        /// <summary>
        /// Column 0 is the invoice number and column 2 the creation date. The row also becomes the
        /// first item, so callers must not pass it to AddDataRow again.
        /// </summary>
        public LIRSInvoiceBuilder(DataRow pDR)
        {
            Invoice = new BrameviaInvoice.LIRSInvoiceModel();
            Invoice.InvoiceNumber = Utils.SQLObjectGetId(pDR[0]);
            Invoice.CreatedAt = Utils.SQLObjectGetDateTime(pDR[2]);
            // The contact comes from columns 4–7 when column 3 differs from Utils.SQLNull(),
            // otherwise from columns 9–12 when column 8 does, otherwise it is an empty contact.
            if (Utils.SQLObjectGetString(pDR[3]) != Utils.SQLNull())
            {
                Invoice.BilledTo = new BrameviaInvoice.LIRSContact
                {
                    Name = Utils.SQLObjectGetString(pDR[4]),
                    Phone = Utils.SQLObjectGetString(pDR[5]),
                    Email = Utils.SQLObjectGetString(pDR[6]),
                    Address = Utils.SQLObjectGetString(pDR[7])
                };
            }
            else if (Utils.SQLObjectGetString(pDR[8]) != Utils.SQLNull())
            {
                Invoice.BilledTo = new BrameviaInvoice.LIRSContact
                {
                    Name = Utils.SQLObjectGetString(pDR[9]),
                    Phone = Utils.SQLObjectGetString(pDR[10]),
                    Email = Utils.SQLObjectGetString(pDR[11]),
                    Address = Utils.SQLObjectGetString(pDR[12])
                };
            }
            else
            {
                Invoice.BilledTo = new BrameviaInvoice.LIRSContact();
            }
            Invoice.Items = new List<BrameviaInvoice.LIRSItem>();
            Invoice.AmountTaxExcluded = 0;
            Invoice.AmountTaxIncluded = 0;
            Invoice.TaxAmount = 0;
            Invoice.Discount = 0;
            AddDataRow(pDR);
        }

        /// <summary>
        /// Only rows with a negative product ID in column 24 become items. Other rows still change
        /// TransactionTotal.
        /// </summary>
        public void AddDataRow(DataRow pDR)
        {
            BrameviaInvoice.LIRSItem item = new BrameviaInvoice.LIRSItem();
            int productID = Utils.SQLObjectGetId(pDR[24]);
            int expenseTypeID = Utils.SQLObjectGetId(pDR[25]);

            TransactionTotal += Utils.SQLObjectGetDecimal(pDR[22]);
            if(Math.Abs(Utils.SQLObjectGetDecimal(pDR[22])) >= 0  && productID < 0)
            {
                // The item's identity comes from columns 16–18, or from 28–30 when column 16 is DB
                // null.
                if (pDR[16] != DBNull.Value)
                {
                    item.ID = Utils.SQLObjectGetId(pDR[16]).ToString();
                    item.Name = Utils.SQLObjectGetString(pDR[17]);
                    item.Description = Utils.SQLObjectGetString(pDR[18]);
                }
                else if (pDR[28] != DBNull.Value)
                {
                    item.ID = Utils.SQLObjectGetId(pDR[28]).ToString();
                    item.Name = Utils.SQLObjectGetString(pDR[29]);
                    item.Description = Utils.SQLObjectGetString(pDR[30]);
                }

                item.Quantity = Utils.SQLGetObjectZeroId(pDR[21]); //Quantity
                // Price and tax are kept as magnitudes, so an amount of -90 gives a price of 90.
                item.Price = Math.Abs(Utils.SQLObjectGetDecimal(pDR[22])); //Amount
                item.TaxAmount = Math.Abs(Utils.SQLObjectGetDecimal(pDR[23])); //Tax
                // Divides by the quantity, so a zero quantity leaves the unit price unset; e.g.
                // an amount of 90 over 3 gives a unit price of 30.
                if (item.Quantity != 0)
                    item.UnitPrice = item.Price / item.Quantity; //Amount / Quantity

                // A row with an expense type replaces the identity set above with the transaction
                // ID and the expense type name. Its amount counts toward Discount only for type 5
                // and never reaches the tax-included or tax totals.
                if (expenseTypeID >= 0)
                {
                    item.ID = Utils.SQLObjectGetId(pDR[0]).ToString(); //Transaction
                    item.Name = Utils.SQLObjectGetString(pDR[26]); //Expense Type
                    item.Description = Utils.SQLObjectGetString(pDR[26]); // Expense Type
                    if (expenseTypeID == 5)
                    {
                        Invoice.Discount += Math.Abs(Utils.SQLObjectGetDecimal(pDR[22])); //Amount
                    }
                }
                else
                {
                    Invoice.AmountTaxIncluded += item.Price; //Amount
                    Invoice.TaxAmount += item.TaxAmount; //Tax
                }
                Invoice.Items.Add(item);
            }
        }

        public int InvoiceID()
        {
            return Invoice.InvoiceNumber;
        }

        //function that checks if the built transaction list has a zero total. if zero return true else return false
        public bool IsValid()
        {

            // For example, rows of 115 and -115 pass, while a lone 115 fails.
            return TransactionTotal == 0;
        }

        public BrameviaInvoice.LIRSInvoiceModel GetLIRSInvoice()
        {
            // For example, 115 tax-included less 15 tax gives 100.
            Invoice.AmountTaxExcluded = Invoice.AmountTaxIncluded - Invoice.TaxAmount;
            return Invoice;
        }
    }
}
