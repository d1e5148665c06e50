/*
 * Collects sale lines in memory and, on Finish, either posts them to an in-house guest's folio or
 * saves them as a paid cash sale with its own invoice. Lines are built by Skin.Charge against a
 * blank reservation, and they get a reservation and contact only when posted to a guest. In-house
 * guests are today's calendar reservations with the InHouse status; the form starts in guest mode
 * when any exist and in casual mode otherwise. done clears the lines after each completed sale, so
 * the next sale starts empty.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using ShSkins;

namespace ShWizards
{
    /// <summary>
    /// Product sales at the desk: to an in-house guest, charged to their folio, or to a casual visitor, paid at
    /// once and put on a cash-sale invoice produced in the venue's invoice format.
    /// </summary>
    public class CasualSaleWizard : FormTemplate
    {
        /// <summary>
        /// The unsaved sale lines. After any change, showLines must be called to redraw the list
        /// and the total.
        /// </summary>
        private List<BrameviaTransaction> mLines = new List<BrameviaTransaction>();
        private RadioButton InHouseRadio, CasualRadio;
        private ComboBox GuestCombo, ProductCombo, PaymentTypeCombo;
        private TextBox NameText;
        private NumericUpDown QuantityNumber, PriceNumber;
        private ListView LinesList;
        private Label TotalLabel, MessageLabel;

        public CasualSaleWizard()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The radio's CheckedChanged handler uses PaymentTypeCombo, which is created further down.
        /// It is only raised once Checked is set at the end, when every control exists, and that
        /// call also sets the enabled state of the guest and visitor fields.
        /// </summary>
        private void InitializeComponent()
        {
            Skin.Dialog(this, "Sales", 600, 450);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MinimizeBox = true;
            ShowInTaskbar = true;
            InHouseRadio = Skin.Put(this, new RadioButton(), "InHouseRadio", 10, 10, 130);
            InHouseRadio.Text = "In-house guest";
            GuestCombo = Skin.Combo(this, "GuestCombo", 150, 10, 300);
            List<BrameviaReservation> inHouse = (SdlDB.DBServer.LoadCalendarReservations(DateTime.Today, DateTime.Today.AddDays(1)) ?? new List<BrameviaReservation>())
                .Where(r => r.ReservationStatusID == Skin.InHouse).ToList();
            Skin.Fill(GuestCombo, inHouse.OrderBy(r => SdlCache.GetProductName(r.ProductID)), r => r.ReservationID,
                r => SdlCache.GetProductName(r.ProductID) + " - " + Skin.GuestName(r) + " (folio " + r.ReservationID + ")", -1);
            CasualRadio = Skin.Put(this, new RadioButton(), "CasualRadio", 10, 40, 130);
            CasualRadio.Text = "Casual visitor";
            NameText = Skin.Text(this, "NameText", 150, 40, 300);
            InHouseRadio.CheckedChanged += delegate { GuestCombo.Enabled = InHouseRadio.Checked; NameText.Enabled = PaymentTypeCombo.Enabled = !InHouseRadio.Checked; };
            Skin.Label(this, "Product", 10, 76, 60);
            ProductCombo = Skin.Combo(this, "ProductCombo", 70, 76, 200);
            List<int> rooms = Skin.RoomTypes().Select(t => t.ProductTypeID).ToList();
            Skin.Fill(ProductCombo, (SdlCache.Products ?? new List<BrameviaProduct>()).Where(p => p.IsActive && !p.NeverSold && !rooms.Contains(p.ProductTypeID)).OrderBy(p => p.Name),
                p => p.ProductID, p => p.Name, -1);
            ProductCombo.SelectedIndexChanged += delegate { BrameviaProduct p = SdlCache.GetProduct(Skin.ComboID(ProductCombo)); if (p != null) PriceNumber.Value = p.Price; };
            Skin.Label(this, "Qty", 276, 76, 28);
            QuantityNumber = Skin.Number(this, "QuantityNumber", 304, 76, 1);
            QuantityNumber.Width = 50;
            Skin.Label(this, "Price", 358, 76, 36);
            PriceNumber = Skin.Number(this, "PriceNumber", 394, 76, 0, 2, 1000000);
            Skin.Button(this, "AddButton", "Add", 490, 75, new EventHandler(AddButton_Click), 100);
            LinesList = Skin.List(this, "LinesList", 10, 108, 580, 200, "Product:220", "Qty:60", "Price:90", "Amount:90", "Tax:80");
            Skin.Button(this, "RemoveButton", "Remove", 10, 314, delegate { BrameviaTransaction t = Skin.Selected<BrameviaTransaction>(LinesList); if (t != null) { mLines.Remove(t); showLines(); } });
            TotalLabel = Skin.Label(this, "", 380, 314, 210);
            TotalLabel.Name = "TotalLabel";
            TotalLabel.TextAlign = ContentAlignment.MiddleRight;
            Skin.Label(this, "Paid by", 10, 350, 60);
            PaymentTypeCombo = Skin.Combo(this, "PaymentTypeCombo", 70, 350, 200);
            Skin.Fill(PaymentTypeCombo, (SdlCache.Payments ?? new List<SdlPaymentType>()).Where(p => p.IsActive).OrderBy(p => p.Name), p => p.PaymentTypeID, p => p.Name, -1);
            if (PaymentTypeCombo.Items.Count > 0) PaymentTypeCombo.SelectedIndex = 0;
            MessageLabel = Skin.Label(this, "", 10, 382, 580);
            MessageLabel.Name = "MessageLabel";
            MessageLabel.ForeColor = Color.Firebrick;
            Skin.Button(this, "FinishButton", "Finish", 400, 414, new EventHandler(FinishButton_Click));
            Button close = Skin.Button(this, "CloseButton", "Close", 500, 414, delegate { Close(); });
            CancelButton = close;
            if (GuestCombo.Items.Count > 0) GuestCombo.SelectedIndex = 0;
            InHouseRadio.Checked = GuestCombo.Items.Count > 0;
            CasualRadio.Checked = GuestCombo.Items.Count == 0;
            showLines();
        }

        private void showLines()
        {
            LinesList.Items.Clear();
            foreach (BrameviaTransaction t in mLines) Skin.Row(LinesList, t, t.Comments, t.Quantity, t.UnitPrice, t.Amount, t.Tax1);
            TotalLabel.Text = "Total: " + Skin.Money(mLines.Sum(t => t.Amount));
        }

        private void AddButton_Click(object sender, EventArgs e)
        {
            int productID = Skin.ComboID(ProductCombo);
            if (productID <= 0 || QuantityNumber.Value <= 0)
            {
                MessageLabel.Text = "Choose a product and a quantity.";
                return;
            }
            // The line is made against a placeholder reservation with IDs of -1. For a guest sale,
            // Finish sets the real reservation and contact; for a cash sale they stay -1.
            mLines.Add(Skin.Charge(new BrameviaReservation { ReservationID = -1, ContactID = -1 }, -1, productID, (short)QuantityNumber.Value, PriceNumber.Value, DateTime.Today));
            MessageLabel.Text = "";
            showLines();
        }

        private void FinishButton_Click(object sender, EventArgs e)
        {
            if (mLines.Count == 0)
            {
                MessageLabel.Text = "Add what is sold.";
                return;
            }
            if (InHouseRadio.Checked)
            {
                // The guest combo holds reservation IDs, and the reservation is reloaded so its
                // current contact is used.
                BrameviaReservation res = SdlDB.DBServer.LoadReservation1(Skin.ComboID(GuestCombo));
                if (res == null)
                {
                    MessageLabel.Text = "Choose the guest.";
                    return;
                }
                foreach (BrameviaTransaction t in mLines)
                {
                    t.ReservationID = res.ReservationID;
                    t.ContactID = res.ContactID;
                }
                // On failure the lines stay in the form and done is not called.
                if (!Skin.Post(mLines, res.ReservationID))
                {
                    MessageLabel.Text = "Not every line could be charged; see the folio's transactions.";
                    return;
                }
                done("Charged " + Skin.Money(mLines.Sum(t => t.Amount)) + " to folio " + res.ReservationID + ".");
                return;
            }
            int paymentTypeID = Skin.ComboID(PaymentTypeCombo);
            if (paymentTypeID <= 0)
            {
                MessageLabel.Text = "Choose how the visitor pays.";
                return;
            }
            BrameviaTransaction payment = SdlDB.DBServer.LoadTransaction(TransactionTypes.Normal);
            // The cash payment belongs to no reservation, account, contact or product. Its amount
            // is the negated total, so lines of 30 and 20 give a payment of -50 and the sale sums
            // to zero.
            payment.ReservationID = payment.AccountID = payment.ContactID = payment.ProductID = -1;
            payment.PaymentTypeID = paymentTypeID;
            payment.Amount = -mLines.Sum(t => t.Amount);
            payment.Quantity = 1;
            payment.Comments = SdlCache.GetPaymentTypeName(paymentTypeID);
            payment.DateEffective = payment.BankDate = DateTime.Today;
            payment.UserID = SdlCache.ActiveUserID;
            List<BrameviaTransaction> sale = mLines.Concat(new[] { payment }).ToList();
            List<BrameviaTransaction> saved = new List<BrameviaTransaction>();
            // The lines and the payment are saved one by one as cash sales. The first failure
            // stops the loop with a message, leaving the earlier ones already saved.
            foreach (BrameviaTransaction t in sale)
            {
                BrameviaTransaction tran = t;
                tran.IsCashSale = true;
                if (!SdlDB.DBServer.SaveNewTransaction(ref tran, -1, -1, tran.ProductID, -1, false, SdlCache.ActiveUserID))
                {
                    MessageLabel.Text = "The sale could not be saved.";
                    return;
                }
                saved.Add(tran);
            }
            // The invoice carries no reservation, account or contact, only the active venue, the
            // saved transactions and the visitor's name when one was typed.
            BrameviaInvoice inv = SdlDB.DBServer.LoadInvoice();
            inv.ReservationID = inv.AccountID = inv.ContactID = -1;
            inv.VenueID = SdlCache.ActiveVenueID;
            inv.DateCreated = inv.IssueDate = DateTime.Now;
            inv.Comments = "Cash sale" + (NameText.Text.Trim() == "" ? "" : " - " + NameText.Text.Trim());
            inv.Transactions = saved;
            string error;
            if (!SdlDB.DBServer.SaveInvoice(ref inv, out error, SdlCache.ActiveUserID))
            {
                MessageLabel.Text = "The sale is saved but its invoice is not. " + error;
                return;
            }
            // Constructing the object is the whole call; the instance is not kept.
            new DorraVan.SulWordCasualInvoiceClass(inv.InvoiceID, saved);
            done("Cash sale invoice " + inv.InvoiceID + " made.");
        }

        /// <summary>
        /// Clears only the lines and the visitor name; the chosen guest, product and payment type
        /// remain for the next sale.
        /// </summary>
        private void done(string pMessage)
        {
            mLines.Clear();
            showLines();
            NameText.Text = "";
            MessageLabel.Text = pMessage;
        }
    }
}
