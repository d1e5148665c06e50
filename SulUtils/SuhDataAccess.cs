/*
 * Cancels a hotel reservation from a Windows Forms screen and settles its money. CancelReservation
 * runs a chain of checks, and the first one that fails shows a message to the parent window and
 * returns false. It then gets a cancellation reason, from the Airbnb reason form or the generic
 * reason form. Bookings that carry a web reservation number go through CancelOnlineBooking, which
 * either cancels or invoices their transactions itself or sets outShowRefund so the caller goes on
 * to the refund dialogs. On the refund path, up to two SuhCancelReservation dialogs feed
 * ProcessCancellation, the reservation is saved as inactive, and
 * InvoiceRefundedZeroBalancedBooking then invoices any open, uninvoiced transactions whose balance
 * has come to zero, using getBalance and getAllTransactions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

using System.Windows.Forms;

using System.Data;
using System.Data.SqlClient;

namespace SulUtils
{
    /// <summary>
    /// Summary description for SuhDataAccess.
    /// </summary>
    public class SuhDataAccess
    {
        //roll back transactions on a reservation, reset the reservation's status and other attributes, and cancel an online booking
        // - if pReason is equal to string.Empty the function will ask for a reason
        public static bool CancelReservation(BrameviaReservation pRes, IWin32Window pParent, SdlVenueInfo pActiveVenue)
        {
            // Passes an empty reason, so the overload shows the generic reason form when the
            // active venue requires a reason.
            return CancelReservation(pRes, string.Empty, pParent, pActiveVenue);
        }
        /// <summary>
        /// Returns true only when the cancellation went through. The checks run in a fixed order,
        /// and a failing one returns false after a message box. pReason can be replaced by the text
        /// from whichever reason form is shown.
        /// </summary>
        public static bool CancelReservation(BrameviaReservation pRes, string pReason, IWin32Window pParent, SdlVenueInfo pActiveVenue)
        {
            // The variables ending in 2 hold the same data for the second refund dialog, the one
            // built with true. When no dialog runs, ProcessCancellation receives refund type -1
            // and zero amounts.
            decimal vRefundAmount = 0;
            decimal vRefundAmount2 = 0;
            decimal vCancellationFee = 0;
            decimal vCancellationFee2 = 0;
            int vRefundTypeID = -1;
            int vRefundTypeID2 = -1;
            int vChannelID;
            string vTSQL;
            int vInvID;
            bool vOk;

            bool vPayNow = false;
            bool vPayNow2 = false;

            // Loaded before the security check because the group-master check below needs the
            // count of rooms in the group.
            List<BrameviaReservation> vGroupReservations = SdlDB.DBServer.GetGroupReservations(pRes.GroupReservationFolio);
            //security
            if (!SdlCache.ActiveUserMayExecute((int)SdlSecuredFunctions.CancelReservation, pParent))
            {
                return false;
            }
            // The master room of a group, whose ReservationID equals the group folio, is refused
            // while other rooms remain. For example, folio 500 holding reservations 500 and 501 is
            // blocked, while a group with only 500 left passes.
            if (pRes.GroupReservationFolio > 0 && pRes.ReservationID == pRes.GroupReservationFolio && vGroupReservations.Count > 1)
            {
                System.Windows.Forms.MessageBox.Show(pParent, SdlResources.getValue("strErrCancMastRoom") + "\n\n" + SdlResources.getValue("strCancGroupFunc"), SdlResources.getValue("strCancelGroup"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            // A status ID above 1 blocks the cancellation unless the reservation is flagged as a
            // no-show.
            if (!pRes.NoShow && pRes.ReservationStatusID > 1)
            {
                MessageBox.Show(pParent, SdlResources.getValue("strCancProvRes"), SdlResources.getValue("strDelRes"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }
            if ((pRes.ConfResID > 0) && (SdlDB.DBServer.IsDisableCancelRooms(pRes.ConfResID)))
            {
                MessageBox.Show(pParent, SdlResources.getValue("strResLockConf"), "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // When the venue does not allow cancelling with payments, any non-zero payment total
            // on the reservation stops the cancellation.
            if (!pActiveVenue.CancelReservationWithPayments && (SdlDB.DBServer.CalculatePaymentsOnReservation(pRes.ReservationID, true, false) != 0))
            {
                MessageBox.Show(pParent, SdlResources.getValue("strPayRes") + "\n" + SdlResources.getValue("strRevRefPayment"), SdlResources.getValue("strDelRes"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Matches transactions on this reservation that have a positive Pastel_ExportID and no
            // payment type, and either no expense type or an expense type whose ShowRefund is
            // false. A single match blocks the cancellation.
            vTSQL = "WHERE Pastel_ExportID IS NOT NULL AND Pastel_ExportID > 0 AND PaymentTypeID IS NULL AND " +
                                "((SdTransactions.ExpenseTypeID IS NULL) OR ((SdTransactions.ExpenseTypeID IS NOT NULL) AND (SdTransactions.ExpenseTypeID IN " +
                                            "(SELECT SdlExpenseTypes.ExpenseTypeID FROM SdlExpenseTypes WITH (NOLOCK) WHERE ShowRefund = " + SdlDB.SQLBoolean(false) + ")))) AND " +
                                "ReservationID = " + (pRes.ReservationID.ToString());

            if (SdlDB.DBServer.CountRows(SdlCache.GetSharedTableName("SdTransactions"), vTSQL) > 0)
            {
                MessageBox.Show(pParent, "Reservation cannot be cancelled,\nTransaction(s) on booking are on a close", SdlResources.getValue("strDelRes"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            //checked if booking is using POS Table
            if (SdlDB.DBServer.ReservationHasInHouseTables(pRes))
            {
                MessageBox.Show(pParent, "There are tables open in the POS system that are linked to this reservation. Process the table before this reservation can be cancelled.", SdlResources.getValue("strDelRes"), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            CancelChannelRes cancel = null;
            List<AirbnbCancelReason> reasons = null;

            //Cancel Channel Bookings
            if (pRes.ChannelID == ((int)SdlConstants.Channels.Airbnb))
            {
                // Reasons are loaded only for Airbnb bookings. For any other channel the list
                // stays null, so only the generic reason form can appear.
                reasons = SdlDB.DBServer.GetAirbnbCancelReasons(pRes.VenueID, -1, pRes.WebResNumber);
            }
            
            // The Airbnb form takes precedence and is shown even if a reason was passed in. Its
            // CancelRes is kept in cancel for the channel cancel call after the save, and its
            // reason overwrites pReason.
            if (!SdlCache.ListIsNullOrEmpty(reasons))
            {
                SharedUtils.SulAirbnbReason vFormAirbnbCancel = new SharedUtils.SulAirbnbReason("", reasons);

                vFormAirbnbCancel.ShowDialog(pParent);

                if (vFormAirbnbCancel.Cancel)
                {
                    return false;
                }
                cancel = vFormAirbnbCancel.CancelRes;
                pReason = cancel.CancelReason;
            }
            else if (SdlCache.ActiveVenuePromptReason && string.IsNullOrEmpty(pReason))
            {
                //reason
                SharedUtils.SulReason vFormReas = new SharedUtils.SulReason(SdlResources.getValue("strRevRes"));

                // Shown only when the venue requires a reason and none was given. Closing it with
                // Cancel aborts the whole cancellation.
                vFormReas.ShowDialog(pParent);

                if (vFormReas.Cancel)
                {
                    return false;
                }

                pReason = vFormReas.ReasonString;
            }

            //check if transactions were invoiced
            if ((vInvID = SdlDB.DBServer.CommissionInvoiced(pRes)) > 0)
            {
                // A positive ID means the commission has already been invoiced, and the user may
                // move that invoice with MoveInvoice. No is the default button and leaves the
                // invoice where it is. The two invoice checks below run after this step.
                if (System.Windows.Forms.MessageBox.Show(pParent, "The company account has already been invoiced.\n\n" +
                                "One of the following actions needs to be taken before the booking can be cancelled.\n\n" +
                                "You can transfer the transactions and the invoice to the company debtor account or you must manually cancel the invoice.\n\n" +
                                "Would you like to transfer the invoice ?", "Transactions Invoiced",
                                    System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question, System.Windows.Forms.MessageBoxDefaultButton.Button2) == System.Windows.Forms.DialogResult.Yes)
                {
                    SdlDB.DBServer.MoveInvoice(vInvID, SdlCache.ActiveUserID);
                }
            }

            // Either an invoice ID on the reservation or an invoiced transaction stops the
            // cancellation with the same message.
            if (SdlDB.DBServer.GetInvoiceIDOnReservation(pRes.ReservationID, false) > 0)
            {
                MessageBox.Show(pParent, SdlResources.getValue("strTransInvoivedRes") + "\n" + SdlResources.getValue("strTransactionP2"), SdlResources.getValue("strDelRes"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            if (SdlDB.DBServer.IsReservationTransactionInvoiced(pRes))
            {
                MessageBox.Show(pParent, SdlResources.getValue("strTransInvoivedRes") + "\n" + SdlResources.getValue("strTransactionP2"), SdlResources.getValue("strDelRes"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            //check we have an online reservation
            if (!string.IsNullOrEmpty(pRes.WebResNumber))
            {
                bool showRefund = false;
                // CancelOnlineBooking does the transaction work for web bookings. When showRefund
                // comes back false, the reservation is closed here and the method returns before
                // the refund dialogs. When it is true, control falls through to the normal refund
                // path below.
                vOk = CancelOnlineBooking(pRes, pReason, SdlCache.ActiveUserID, out showRefund);
                if (vOk && !showRefund)
                {
                    pRes.IsActive = false;
                    pRes.CancelDate = DateTime.Now;
                    pRes.CancelReason = pReason;
                    pRes.CancelByUserID = SdlCache.ActiveUser.UserID;
                    SdlDB.DBServer.AddActivity("User cancelled reservation", ActivityCategory.GuestCategory, pRes.ReservationID, SdlCache.ActiveUserID);
                    // The channel is notified only after the reservation save succeeds.
                    if (SdlDB.DBServer.SaveReservation(ref pRes, SdlCache.ActiveUserID))
                    {
                        vChannelID = pRes.ChannelID;
                        if (vChannelID == ((int)SdlConstants.Channels.Booking))
                        {
                            // A Booking.com delete is reported only when CanReportToBookingCom
                            // allows it.
                            if (SdlDB.DBServer.CanReportToBookingCom(pRes, BookingComReportType.Delete, DateTime.MinValue))
                            {
                                //report to booking.com
                                SdlDB.DBServer.ReportToBookingCom(pRes, BookingComReportType.Delete, false);
                            }
                        }
                        else if ((vChannelID == ((int)SdlConstants.Channels.Airbnb)) && (cancel != null))
                        {
                            string resNumber;
                            // Runs only when the Airbnb reason form supplied cancel. resNumber is
                            // not read afterwards.
                            SdlDB.DBServer.CancelChannelReservation(out resNumber, cancel);
                        }
                    }
                }
                if (!showRefund)
                {
                    // Returns the result of CancelOnlineBooking. The save result above does not
                    // change it.
                    return vOk;
                }
            }

            //try to refund transactions with payment types
            if (pActiveVenue.CancelReservationWithPayments)
            {
                // The first dialog covers refunds checked with false and the second covers those
                // checked with true. If the user leaves either dialog without allowing the cancel
                // (MayCancel false), the method returns before ProcessCancellation.
                if (SdlDB.DBServer.MustRefundReservation(pRes.ReservationID, false))
                {
                    SuhCancelReservation frm = new SuhCancelReservation(pRes, false);
                    frm.ShowDialog(pParent);
                    if (!frm.MayCancel)
                    {
                        return false;
                    }
                    vRefundAmount = frm.RefundAmount;
                    vRefundTypeID = frm.RefundTypeID;
                    vPayNow = frm.PayNow;

                    vCancellationFee = frm.CanFeeAmount;
                }

                if (SdlDB.DBServer.MustRefundReservation(pRes.ReservationID, true))
                {
                    SuhCancelReservation frm = new SuhCancelReservation(pRes, true);

                    frm.ShowDialog(pParent);
                    if (!frm.MayCancel)
                        return false;
                    vRefundAmount2 = frm.RefundAmount;
                    vRefundTypeID2 = frm.RefundTypeID;
                    vPayNow2 = frm.PayNow;

                    vCancellationFee2 = frm.CanFeeAmount;
                }
            }
            // Both refund sets are passed together with the final reason, which may have come from
            // either reason form.
            ProcessCancellationStruct processCancellationStruct = new ProcessCancellationStruct()
            {
                Res = pRes,
                ActiveUserID = SdlCache.ActiveUserID,
                RefundTypeID1 = vRefundTypeID,
                RefundAmmount1 = vRefundAmount,
                PayNow1 = vPayNow,
                RefundTypeID2 = vRefundTypeID2,
                RefundAmmount2 = vRefundAmount2,
                PayNow2 = vPayNow2,
                CancellationFee1 = vCancellationFee,
                CancellationFee2 = vCancellationFee2,
                CancelReason = pReason
            };
            // The reservation is marked inactive and saved only after ProcessCancellation has run.
            SdlDB.DBServer.ProcessCancellation(processCancellationStruct);
            
            //update reservation
            pRes.IsActive = false;
            // Stamps the local time and the active user as the canceller.
            pRes.CancelDate = DateTime.Now;
            pRes.CancelReason = pReason;
            pRes.CancelByUserID = SdlCache.ActiveUser.UserID;
            SdlDB.DBServer.SaveReservation(ref pRes, SdlCache.ActiveUserID);

            // Invoices any open transactions left on a zero-balance booking. No account is passed,
            // so the reservation's AgentID is used for the account side.
            InvoiceRefundedZeroBalancedBooking(pRes);
            return true;
        }

        /// <summary>
        /// Returns false at once when there is no web reservation number. When commission is not
        /// deducted for the account and rate, all transactions are cancelled through
        /// CancelAllTransactions. Otherwise each open transaction is reviewed, and the kept ones
        /// may be invoiced to OtherAccID. outShowRefund set to true tells the caller to run its
        /// refund dialogs.
        /// </summary>
        public static bool CancelOnlineBooking(BrameviaReservation pRes, string pReason, int pActiveUserID, out bool outShowRefund)
        {
            outShowRefund = false;
            bool Result = false;

            if (string.IsNullOrEmpty(pRes.WebResNumber))
            {
                return Result;
            }

            bool vRefundTrans = false;
            bool vRefundDeposit = false;

            if (!SdlDB.DBServer.GetCommissionDeducted(pRes.OtherAccID, pRes.RateNameID))
            {
                // Starts in reverse mode. It switches off, and outShowRefund switches on, when the
                // payments are to be refunded through the caller's dialogs.
                vRefundTrans = true;
                if (SdlDB.DBServer.MustRefundReservation(pRes.ReservationID, false))
                {
                    // A non-zero total from CalculatePaymentsOnReservation with (true, true)
                    // switches to refunding without asking. Otherwise the user is asked whether
                    // the card was processed.
                    if (SdlDB.DBServer.CalculatePaymentsOnReservation(pRes.ReservationID, true, true) != 0)
                    {
                        vRefundTrans = false;
                        outShowRefund = true;
                    }
                    else
                    {
                        if (MessageBox.Show("Did you process the credit card from the guest when the booking was made?", "Semper - Folio: " + pRes.ReservationID.ToString(), MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            vRefundTrans = false;
                            outShowRefund = true;
                        }
                    }
                }
                else if (SdlDB.DBServer.CalculatePaymentsOnReservation(pRes.ReservationID, true, false) != 0)
                {
                    // When no refund is required but payments exist, the user chooses whether to
                    // refund them.
                    if (MessageBox.Show("Would you like to refund the Payments that were made?", "Semper - Folio: " + pRes.ReservationID.ToString(), MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        vRefundTrans = false;
                        outShowRefund = true;
                    }
                }


                // The last argument is the opposite of vRefundTrans, so it is true exactly when
                // the caller will show the refund dialogs.
                Result = SdlDB.DBServer.CancelAllTransactions(pRes.ReservationID, false, pReason, pActiveUserID, vRefundTrans ? false : true);
                return Result;
            }

            BrameviaTransaction vTempTrans;
            List<BrameviaTransaction> vTransList;
            // vTempTrans is a template passed into the transaction queries, and it is reused for
            // the reload before invoicing.
            vTempTrans = SdlDB.DBServer.LoadTransaction(TransactionTypes.Normal);
            vTransList = SdlDB.DBServer.GetReservationGroupTransactions(vTempTrans, pRes.ReservationID, false);

            // With no transactions there is nothing to cancel or invoice, so the method reports
            // success.
            if ((vTransList == null) || (vTransList.Count <= 0))
            {
                //invoiced, no transactions
                return true;
            }

            string accName = SdlCache.GetAccountName(pRes.OtherAccID);
            // Answering No and then OK puts the method in reverse mode, which cancels every open
            // transaction below. Answering Cancel returns false before any transaction is touched.
            if (MessageBox.Show("Will you be invoicing " + accName + " for the deposit paid by the guest?", "Semper - Folio: " + pRes.ReservationID.ToString(), MessageBoxButtons.YesNo) == DialogResult.No)
            {
                if (MessageBox.Show("This action will reverse all transactions for company " + accName + " for this reservation.", "Semper - Folio: " + pRes.ReservationID.ToString(), MessageBoxButtons.OKCancel) == DialogResult.Cancel)
                {
                    return false;
                }
                vRefundTrans = true;
            }
            else
            {
                // Answering No turns on reverse mode, which cancels every open transaction and
                // skips invoicing. The deposit search below still runs.
                if (MessageBox.Show("Please email the invoice that will now be created to " + accName + ".\n" +
                        "Would you like to continue?\n\nNOTE: Selecting 'No' will cancel all the transactions !", "Semper - Folio: " + pRes.ReservationID.ToString(),
                        MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    vRefundTrans = true;
                }

                foreach (BrameviaTransaction vTrans in vTransList)
                {
                    // A deposit is found at the first open credit-card payment that has a negative
                    // amount and a negative AccountID. The loop stops there.
                    if ((vTrans.CancelTransactionID <= 0) && (vTrans.AccountID <= 0) && (vTrans.PaymentTypeID > 0) && (vTrans.PaymentTypeID == ((int)SdlPaymentTypes.CreditCard)) && (vTrans.Amount < 0) && (vTrans.AccountID < 0))
                    {
                        vRefundDeposit = true;
                        break;
                    }
                }
                if (vRefundDeposit)
                {
                    // The deposit stays flagged only if the user confirms the card was processed.
                    // In that case outShowRefund makes the caller show its refund dialogs.
                    if (MessageBox.Show("Did you process the credit card from the guest when the booking was made?", "Semper - Folio: " + pRes.ReservationID.ToString(), MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        outShowRefund = true;
                    }
                    else
                    {
                        vRefundDeposit = false;
                    }
                }
            }

            if (vTransList != null)
            {
                foreach (BrameviaTransaction vTrans in vTransList)
                {
                    if (vTrans.CancelTransactionID <= 0)
                    {
                        // In reverse mode every open transaction is cancelled. Otherwise a
                        // transaction is kept if it is a guest credit-card payment with a negative
                        // amount while a deposit is flagged. It is also kept if it has a positive
                        // AccountID and is either a positive credit-card amount or a full-payment
                        // or commission expense. Every other open transaction is cancelled.
                        if (vRefundTrans ||
                            !(((vTrans.AccountID <= 0) && (vTrans.PaymentTypeID > 0) && (vTrans.PaymentTypeID == ((int)SdlPaymentTypes.CreditCard)) &&
                                vRefundDeposit && (vTrans.Amount < 0)) ||
                            ((vTrans.AccountID > 0) && ((vTrans.PaymentTypeID > 0) && (vTrans.PaymentTypeID == ((int)SdlPaymentTypes.CreditCard)) && (vTrans.Amount > 0) ||
                                ((vTrans.ExpenseTypeID > 0) && ((vTrans.ExpenseTypeID == ((int)SdlExpenseTypes.FullPayment)) || (vTrans.ExpenseTypeID == ((int)SdlExpenseTypes.Commission))))))))
                        {

                            SdlDB.DBServer.CancelTransaction(vTrans, pReason, pActiveUserID);

                        }
                    }
                }
            }

            //invoice transactions
            if (!vRefundTrans)
            {
                string vErr;
                if (pRes.OtherAccID > 0)
                {
                    // The list is fetched again after the cancellations above. Only open
                    // transactions with a positive AccountID go on the new invoice.
                    vTransList = SdlDB.DBServer.GetReservationGroupTransactions(vTempTrans, pRes.ReservationID, false);
                    if (vTransList != null)
                    {
                        BrameviaInvoice vNewInvoice = SdlDB.DBServer.LoadInvoice();
                        vNewInvoice.Transactions = new List<BrameviaTransaction>();
                        foreach (BrameviaTransaction vTrans in vTransList)
                        {
                            if (vTrans.CancelTransactionID <= 0 && vTrans.AccountID > 0)
                            {
                                vNewInvoice.Transactions.Add(vTrans);
                            }
                        }

                        //create new invoice
                        if ((vNewInvoice.Transactions != null) && (vNewInvoice.Transactions.Count > 0))
                        {
                            vNewInvoice.AccountID = pRes.OtherAccID;
                            vNewInvoice.Comments = "Folio " + pRes.ReservationID.ToString();
                            vNewInvoice.ReservationID = pRes.ReservationID;
                            Result = SdlDB.DBServer.SaveInvoice(ref vNewInvoice, out vErr, pActiveUserID);
                        }
                    }
                    else
                    {
                        // A null reload, a booking without OtherAccID, and reverse mode all count
                        // as success, because nothing is invoiced.
                        Result = true;
                    }

                }
                else
                {
                    Result = true;
                }
            }
            else
            {
                Result = true;
            }

            return Result;
        }

        public static void InvoiceRefundedZeroBalancedBooking(int pResID, int pAccID)
        {
            // Loads the reservation by ID and passes the given account on.
            InvoiceRefundedZeroBalancedBooking(SdlDB.DBServer.LoadReservation1(pResID), pAccID);
        }

        /// <summary>
        /// A pAccID of zero or less means the reservation's AgentID is used. Guest-side and
        /// account-side transactions are invoiced separately, and each side only when its own open
        /// balance is exactly zero.
        /// </summary>
        public static void InvoiceRefundedZeroBalancedBooking(BrameviaReservation pRes, int pAccID = -1)
        {
            // Nothing happens for a reservation without a positive ID.
            if (pRes.ReservationID <= 0)
            {
                return;
            }

            if (pAccID <= 0)
            {
                pAccID = pRes.AgentID;
            }

            // Any open payment on this reservation that is posted to the active venue's account
            // skips both invoices.
            if (SdlDB.DBServer.CountRows("SdTransactions", " WHERE Cancel_TransactionID IS NULL AND PaymentTypeID IS NOT NULL AND ReservationID=" + pRes.ReservationID + " AND AccountID=" + SdlCache.ActiveVenueAccountID) > 0)
            {
                return;
            }

            //invoice transactions that are posted to guest
            if (getBalance(pRes, false) == 0)
            {
                // Guest side: the open transactions with no AccountID must sum to zero. For
                // example, a charge of 1000 and a payment of -1000 sum to 0, and both are invoiced
                // to the reservation's contact.
                List<BrameviaTransaction> transactions = getAllTransactions(pRes, -1);
                if (transactions != null && transactions.Count > 0)
                {
                    BrameviaInvoice inv = SdlDB.DBServer.LoadInvoice();
                    inv.ReservationID = pRes.ReservationID;
                    inv.AccountID = -1;
                    inv.ContactID = SdlDB.DBServer.GetContactID(pRes.ReservationID);
                    inv.VenueID = SdlCache.ActiveVenueID;
                    inv.Comments = "Folio: " + pRes.ReservationID + " - " + SdlDB.DBServer.GetGuestName(pRes.ReservationID);
                    inv.Transactions = transactions;
                    string error = string.Empty;
                    if (SdlDB.DBServer.SaveInvoice(ref inv, out error, SdlCache.ActiveUserID))
                    {
                        // The saved invoice is passed by its new ID to ReproduceInvoice.
                        SuhInvoices.ReproduceInvoice(false, inv.InvoiceID);
                    }
                }
            }

            //invoice transactions that are posted to account
            if (pAccID > 0 && getBalance(pRes, true) == 0)
            {
                // Runs only for a positive account, so a booking with AgentID 0 and no pAccID
                // skips it. The balance sums every transaction that has any AccountID, while the
                // list holds only those posted to pAccID.
                List<BrameviaTransaction> transactions = getAllTransactions(pRes, pAccID);
                if (transactions != null && transactions.Count > 0)
                {
                    BrameviaInvoice inv = SdlDB.DBServer.LoadInvoice();
                    inv.ReservationID = pRes.ReservationID;
                    // pAccID is always positive here, so the invoice goes to the account with
                    // ContactID -1 and carries the account name in its comment.
                    inv.AccountID = pAccID > 0 ? pAccID : -1;
                    inv.ContactID = pAccID > 0 ? -1 : SdlDB.DBServer.GetContactID(pRes.ReservationID);
                    inv.VenueID = SdlCache.ActiveVenueID;
                    inv.Comments = "Folio: " + pRes.ReservationID + " - " + (pAccID > 0 ? SdlCache.GetAccountName(pAccID) : SdlDB.DBServer.GetGuestName(pRes.ReservationID));
                    inv.Transactions = transactions;
                    string error = string.Empty;
                    if (SdlDB.DBServer.SaveInvoice(ref inv, out error, SdlCache.ActiveUserID))
                    {
                        SuhInvoices.ReproduceInvoice(false, inv.InvoiceID);
                    }
                }
            }
        }

        /// <summary>
        /// Sums the open transaction amounts for the reservation. Conference bookings are matched
        /// on Conf_ReservationID and others on ReservationID, and pAccount selects transactions
        /// with or without an AccountID. The result is 0 when no row comes back, and any failure is
        /// rethrown as an Exception that wraps the cause.
        /// </summary>
        private static decimal getBalance(BrameviaReservation pRes, bool pAccount)
        {
            decimal vBal = 0;

            try
            {
                string vTSQL = "SELECT SUM(Amount) FROM SdTransactions WHERE SdTransactions.Cancel_TransactionID IS NULL";

                if (pRes.IsConference)
                {
                    vTSQL = vTSQL + " AND SdTransactions.Conf_ReservationID = " + pRes.ReservationID.ToString();
                }
                else
                {
                    vTSQL = vTSQL + " AND SdTransactions.ReservationID = " + pRes.ReservationID.ToString();
                }

                if (pAccount)
                {
                    vTSQL = vTSQL + " AND SdTransactions.AccountID IS NOT NULL";
                }
                else
                {
                    vTSQL = vTSQL + " AND SdTransactions.AccountID IS NULL";
                }

                DataSet vDS = SdlDB.DBServer.GetDataSet1(vTSQL);
                foreach (DataRow vDR in SdlDB.GetDataSetTable(vDS).Rows)
                {
                    // The SUM query yields a single row, so only its first cell is read.
                    vBal = SdlDB.SQLGetDecimal(vDR[0]);
                    break;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Could not get the balance", e);
            }

            return vBal;
        }

        private static List<BrameviaTransaction> getAllTransactions(BrameviaReservation pRes, int pAccID)
        {
            // A positive pAccID limits the filter to that account. Otherwise only guest-side
            // transactions with a null AccountID are matched.
            string vTSQL = " WHERE SdTransactions.Cancel_TransactionID IS NULL" + (pAccID > 0 ? " AND SdTransactions.AccountID=" + pAccID : " AND SdTransactions.AccountID IS NULL");

            if (pRes.IsConference)
            {
                vTSQL = vTSQL + " AND SdTransactions.Conf_ReservationID = " + pRes.ReservationID.ToString();
            }
            else
            {
                vTSQL = vTSQL + " AND SdTransactions.ReservationID = " + pRes.ReservationID.ToString();
            }

            // Leaves out any transaction with a non-cancelled link in SxInvoiceTransaction, so
            // only uninvoiced transactions are returned.
            vTSQL = vTSQL + " AND ((SELECT COUNT(X.TransactionID) FROM SxInvoiceTransaction X WITH (NOLOCK) WHERE X.IsCancelled = " + SdlDB.SQLBoolean(false) + " and X.TransactionID=SdTransactions.TransactionID) = 0)";

            BrameviaTransaction vTempTrans = SdlDB.DBServer.LoadTransaction(TransactionTypes.Normal);
            // The template transaction and the WHERE clause go to LoadTransactions, whose list
            // becomes the invoice's transactions in the caller.
            return SdlDB.DBServer.LoadTransactions(vTempTrans, vTSQL);
        }
    }
}
