/*
 * Offers a button for each payment type that is active and selectable at the POS. A touch stores
 * that type's id and closes with OK, while Cancel leaves PaymentTypeId at -1.
 */
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace MiraLor
{
    /// <summary>
    /// The venue's payment types the POS may take, a button each; PaymentTypeId is the one picked, or -1.
    /// </summary>
    public class SuhPaymentTypes : PosDialog
    {
        public int PaymentTypeId { get; private set; }

        public SuhPaymentTypes() : base("Payment Type", 510, 140)
        {
            PaymentTypeId = -1;
            int i = 0;
            foreach (SdlPaymentType p in SdlCache.Payments.Where(p => p.IsActive && p.PosSelectable))
            {
                // Copied into a local so each button's handler keeps its own type.
                SdlPaymentType type = p;
                // Buttons go three per row, 164 pixels apart, with rows 100 apart. The fifth type
                // (i = 4) lands in column 1 of row 1.
                addButton("buttonPayment" + type.PaymentTypeID, type.Name, 16 + i % 3 * 164, 16 + i / 3 * 100, 158, 94,
                          (s, e) => { PaymentTypeId = type.PaymentTypeID; DialogResult = DialogResult.OK; });
                i++;
            }
            // Rounds the row count up: four types give (4+2)/3 = 2 rows, putting Cancel at 216.
            // With no types Cancel sits at 16.
            int top = 16 + (i + 2) / 3 * 100;
            CancelButton = addButton("buttonClose", "Cancel", 344, top, 158, 70, DialogResult.Cancel);
            ClientSize = new System.Drawing.Size(510, top + 86);
        }
    }
}
