/*
 * Collects charge lines in mLines, shows them in LinesList with a running total and posts them all
 * at once. Lines come from chargeStay when pAutoCharge is set, from Add one product at a time, and
 * Remove drops the selected one; nothing is saved before Post. If posting fails, the form stays
 * open with its lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace ShSkins
{
    /// <summary>
    /// Charges a folio: products added one by one (quantity, price, date), or with pAutoCharge the nights of
    /// the stay at the reservation's rate as LordaliaServer works them out, leaving out nights already charged.
    /// Post saves the lines to the folio, to the guest or, with pAccountID, to that account.
    /// </summary>
    public class SuhCharge : FormTemplate
    {
        private BrameviaReservation mRes;
        /// <summary>
        /// Above zero the lines go to this account; otherwise each line's AccountID is -1.
        /// </summary>
        private int mAccountID;
        private List<BrameviaTransaction> mLines = new List<BrameviaTransaction>();
        private ComboBox ProductCombo;
        private NumericUpDown QuantityNumber, PriceNumber;
        private DateTimePicker DatePicker;
        private ListView LinesList;
        private Label TotalLabel, MessageLabel;

        public SuhCharge(BrameviaReservation pRes, int pAccountID, bool pAutoCharge)
        {
            mRes = pRes;
            mAccountID = pAccountID;
            InitializeComponent();
            if (pAutoCharge) chargeStay();
            showLines();
        }

        private void InitializeComponent()
        {
            Skin.Dialog(this, "Charge folio #" + mRes.ReservationID + " - " + Skin.GuestName(mRes), 600, 380);
            Skin.Label(this, (SdlCache.GetProductName(mRes.ProductID) ?? "") + ", " + mRes.DateArrival.ToString("dd MMM") + " to " + mRes.DateDeparture.ToString("dd MMM yyyy")
                + (mAccountID > 0 ? ", to account " + SdlCache.GetAccountName(mAccountID) : ""), 10, 8, 580);
            Skin.Label(this, "Product", 10, 36, 60);
            ProductCombo = Skin.Combo(this, "ProductCombo", 70, 36, 200);
            List<int> rooms = Skin.RoomTypes().Select(t => t.ProductTypeID).ToList();
            Skin.Fill(ProductCombo, (SdlCache.Products ?? new List<BrameviaProduct>()).Where(p => p.IsActive && !p.NeverSold && !rooms.Contains(p.ProductTypeID)).OrderBy(p => p.Name),
                p => p.ProductID, p => p.Name, -1);
            ProductCombo.SelectedIndexChanged += delegate { BrameviaProduct p = SdlCache.GetProduct(Skin.ComboID(ProductCombo)); if (p != null) PriceNumber.Value = p.Price; };
            Skin.Label(this, "Qty", 276, 36, 28);
            QuantityNumber = Skin.Number(this, "QuantityNumber", 304, 36, 1);
            QuantityNumber.Width = 50;
            Skin.Label(this, "Price", 358, 36, 36);
            PriceNumber = Skin.Number(this, "PriceNumber", 394, 36, 0, 2, 1000000);
            DatePicker = Skin.Date(this, "DatePicker", 70, 66, DateTime.Today);
            Skin.Button(this, "AddButton", "Add", 480, 36, new EventHandler(AddButton_Click), 110);
            LinesList = Skin.List(this, "LinesList", 10, 98, 580, 200, "Date:90", "Description:200", "Qty:50", "Price:80", "Amount:80", "Tax:70");
            Skin.Button(this, "RemoveButton", "Remove", 10, 306, delegate { BrameviaTransaction t = Skin.Selected<BrameviaTransaction>(LinesList); if (t != null) { mLines.Remove(t); showLines(); } });
            TotalLabel = Skin.Label(this, "", 380, 306, 210);
            TotalLabel.Name = "TotalLabel";
            TotalLabel.TextAlign = ContentAlignment.MiddleRight;
            MessageLabel = Skin.Label(this, "", 10, 340, 370);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            Skin.Button(this, "PostButton", "Post", 400, 344, new EventHandler(PostButton_Click));
            Button cancel = Skin.Button(this, "CancelButton", "Cancel", 500, 344, null);
            cancel.DialogResult = DialogResult.Cancel;
            CancelButton = cancel;
        }

        /// <summary>The nights of the stay at the reservation's rate, less those the folio holds already.</summary>
        private void chargeStay()
        {
            // rateInfo is loaded first and passed by ref to ChargeReservation3, which works out
            // the nights for the reservation's rate.
            BrameviaTransactionGenerate rateInfo = SdlDB.DBServer.LoadTransactionGenerate();
            List<BrameviaTransaction> nights = SdlDB.DBServer.ChargeReservation3(ref rateInfo, mRes, true, mRes.RateNameID, SdlCache.ActiveUserID) ?? new List<BrameviaTransaction>();
            foreach (BrameviaTransaction t in nights)
            {
                // Nights for which TransactionExist is true are skipped, so charging the same stay
                // again adds only new nights.
                if (SdlDB.DBServer.TransactionExist(t, t.ProductID, mRes.ReservationID, t.DateEffective, false)) continue;
                t.ReservationID = mRes.ReservationID;
                t.ContactID = mRes.ContactID;
                t.AccountID = mAccountID > 0 ? mAccountID : -1;
                t.UserID = SdlCache.ActiveUserID;
                // Blank comments fall back to the product's name, and a line with no tax is given
                // one through Skin.Tax.
                if (string.IsNullOrEmpty(t.Comments)) t.Comments = SdlCache.GetProductName(t.ProductID);
                if (t.Tax1ID <= 0) Skin.Tax(t);
                mLines.Add(t);
            }
            // The two messages tell a rate with no nights to charge apart from a stay whose nights
            // are all charged.
            if (mLines.Count == 0) MessageLabel.Text = nights.Count == 0 ? "The reservation's rate gives no charge for this stay." : "The stay is charged already.";
        }

        private void showLines()
        {
            LinesList.Items.Clear();
            foreach (BrameviaTransaction t in mLines) Skin.Row(LinesList, t, t.DateEffective, t.Comments, t.Quantity, t.UnitPrice, t.Amount, t.Tax1);
            // The total is the sum of every line's Amount.
            TotalLabel.Text = "Total: " + Skin.Money(mLines.Sum(t => t.Amount));
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            int productID = Skin.ComboID(ProductCombo);
            // A product must be chosen and the quantity be above zero; the quantity is then cast
            // to short.
            if (productID <= 0 || QuantityNumber.Value <= 0)
            {
                MessageLabel.Text = "Choose a product and a quantity.";
                return;
            }
            mLines.Add(Skin.Charge(mRes, mAccountID, productID, (short)QuantityNumber.Value, PriceNumber.Value, DatePicker.Value));
            MessageLabel.Text = "";
            showLines();
        }

        private void PostButton_Click(object sender, EventArgs e)
        {
            if (mLines.Count == 0)
            {
                MessageLabel.Text = "There is nothing to post.";
                return;
            }
            if (!Skin.Post(mLines, mRes.ReservationID))
            {
                MessageLabel.Text = "Not every line could be posted; see the folio's transactions.";
                return;
            }
            // The activity, with the total posted, is logged only after every line is posted.
            SdlDB.DBServer.AddActivity("Charged " + Skin.Money(mLines.Sum(t => t.Amount)) + " to folio " + mRes.ReservationID, JalvaVel.LordaliaWCF.Enums.ActivityCategory.TRANSACTION, mRes.ReservationID, SdlCache.ActiveUserID);
            DialogResult = DialogResult.OK;
        }
    }
}
