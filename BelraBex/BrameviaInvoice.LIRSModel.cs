/*
 * Nested classes carrying no logic or checks describe an invoice for the tax authority. They hold
 * the invoice's number, date, totals and discount, the contact billed, and its line items. Nothing
 * keeps the totals in step with the items.
 */
using System;
using System.Collections.Generic;

namespace BelraBex
{
    /// <summary>An invoice as the tax authority (LIRS) takes it, built by LIRSInvoiceBuilder.</summary>
    public partial class BrameviaInvoice
    {
        public class LIRSInvoiceModel
        {
            public int InvoiceNumber { get; set; }
            public DateTime CreatedAt { get; set; }
            public LIRSContact BilledTo { get; set; }
            /// <summary>
            /// Not initialised here, so it stays null until a caller assigns a list.
            /// </summary>
            public List<LIRSItem> Items { get; set; }
            public decimal AmountTaxExcluded { get; set; }
            public decimal AmountTaxIncluded { get; set; }
            public decimal TaxAmount { get; set; }
            public decimal Discount { get; set; }
        }

        public class LIRSContact
        {
            public string Name { get; set; }
            public string Phone { get; set; }
            public string Email { get; set; }
            public string Address { get; set; }
        }

        public class LIRSItem
        {
            public string ID { get; set; }
            public string Name { get; set; }
            public string Description { get; set; }
            public int Quantity { get; set; }
            public decimal Price { get; set; }
            public decimal UnitPrice { get; set; }
            public decimal TaxAmount { get; set; }
        }
    }
}
