/*
 * Lists the products on a reservation that the POS has not yet put through, with their date,
 * quantity and total. The list is read-only, with only a Close button.
 */
using System.Collections.Generic;
using JalvaVel.LordaliaWCF.Structs;

namespace MiraLor
{
    /// <summary>
    /// Shows the products on a reservation that the POS has not yet put through.
    /// </summary>
    public class SuhProductsOnReservation : PosDialog
    {
        /// <summary>
        /// Gets the products from SuhAddTab.GetUnProcessedProducts using the reservation's id,
        /// account and contact. The room name is added to the title.
        /// </summary>
        public SuhProductsOnReservation(ReservationDetails pReservation)
            : this(SuhAddTab.GetUnProcessedProducts(pReservation.ReservationID, pReservation.AccountID, pReservation.ContactID), pReservation.RoomName) { }

        public SuhProductsOnReservation(List<ReservationProductDetails> pProducts, string pRoomName = "") : base("Reservation Products " + pRoomName, 560, 520)
        {
            var list = addList("listViewProducts", 16, 16, 528, 400, false, "Product:220", "Date:100", "Qty:60", "Amount:120");
            // A null list shows an empty table.
            foreach (ReservationProductDetails p in pProducts ?? new List<ReservationProductDetails>())
                list.Items.Add(new System.Windows.Forms.ListViewItem(new[] { p.ProductName, p.EffectiveDate.ToString("dd/MM/yyyy"), p.Quantity.ToString(), p.TotalPrice.ToString("0.00") }));
            CancelButton = addButton("buttonClose", "Close", 404, 430, 140, 74, System.Windows.Forms.DialogResult.Cancel);
        }
    }
}
