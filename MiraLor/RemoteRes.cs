/*
 * Static helpers that close or inspect point-of-sale tables against a remote reservation server.
 * Public entry points first check reachability with CanAccessServer, fetch in-house guests or
 * accounts behind a wait dialog, and let the user pick one in SuhPostForm. After a confirmation
 * dialog they hand the tab to postTable. postTable posts to the server, shows the result, logs an
 * activity and closes the local tab through MiraLorForm.CloseTable. The tab's Name,
 * ExternalReservationID and ExternalAccountID are changed on the passed object itself, so callers
 * see those changes even when a later step returns false.
 */
using System;
using System.Collections.Generic;
using JalvaVel;
using System.Windows.Forms;
using System.Linq;
using SemperWCF = JalvaVel.LordaliaWCF;

namespace MiraLor
{
    class RemoteRes
    {
        /// <summary>
        /// Remote reservations count as active only when the cached venue settings carry an address
        /// whose text is non-empty. A null address and an address that renders as an empty string
        /// both yield false.
        /// </summary>
        public static bool IsActive()
        {
            if (JalvaVel.SdlCache.ActiveVenuePOSRemoteRes.IPAddress == null)
                return false;
            else if (string.IsNullOrEmpty(JalvaVel.SdlCache.ActiveVenuePOSRemoteRes.IPAddress.ToString())) return false;
            return true;
        }

        /// <summary>
        /// Asks the database server whether the remote server is usable. On failure it shows the
        /// alert itself and returns false, so callers only need to return.
        /// </summary>
        public static bool CanAccessServer()
        {
            if (!SdlDB.DBServer.PosRemoteServerCanBeUsed())
            {
                ErrorAlertBox raEoBox = new ErrorAlertBox(
                    "The remote Server is not currently accessible or has a incompatible version !",
                    "Semper",
                    "OK",
                    ErrorAlertBox.Type.Alert,
                    HorizontalAlignment.Left);
                raEoBox.ShowDialog();
                return false;
            }
            return true;
        }

        /// <summary>
        /// The activity text is the table name and message joined by " - " and is logged in the POS
        /// category against the tab and the current user. For example, "Table 4" and "Posted" give
        /// "Table 4 - Posted".
        /// </summary>
        private static void addActivity(string pTableName, string pMessage, int pPosTabID)
        {
            JalvaVel.SdlDB.DBServer.AddActivity(pTableName + " - " + pMessage, SemperWCF.Enums.ActivityCategory.POS, pPosTabID, SdlCache.ActiveUserID);
        }

        /// <summary>
        /// The wait dialog is created before the blocking server call and killed after it; the list
        /// is returned as received.
        /// </summary>
        private static List<SemperWCF.Structs.POSRemoteResInHouseGuests> GetInHouseGuests()
        {
            SulWaitDiag wait = new SulWaitDiag("Fetching Remote Reservations...", "Please Wait");
            List<SemperWCF.Structs.POSRemoteResInHouseGuests> guests = SdlDB.DBServer.GetPosRemoteInHouseReservations();
            wait.kill();
            return guests;
        }

        /// <summary>
        /// Shows all in-house guests and returns whatever item the form left selected, cast to the
        /// guest type. Callers test ReservationID &lt;= 0 to detect that nothing usable was chosen.
        /// </summary>
        private static SemperWCF.Structs.POSRemoteResInHouseGuests selectReservation()
        {
            var guests = GetInHouseGuests();

            SuhPostForm frmPost = new SuhPostForm(guests);
            frmPost.ShowDialog();
            return (SemperWCF.Structs.POSRemoteResInHouseGuests)frmPost.SelectedRemoteItem;
        }


        /// <summary>
        /// Fetches remote accounts and shows them alongside the tab's current database balance. The
        /// out flag reports whether the user chose to close to a local account instead. It is set
        /// to false first so it has a value on every path.
        /// </summary>
        private static SemperWCF.Structs.POSRemoteResAccount selectAccount(SemperWCF.BrameviaPosTab pPosTab, out bool pCloseToLocalAccount)
        {
            pCloseToLocalAccount = false;

            SulWaitDiag wait = new SulWaitDiag("Fetching Remote Accounts...", "Please Wait");
            List<SemperWCF.Structs.POSRemoteResAccount> accounts = SdlDB.DBServer.GetPosRemoteAccounts();
            wait.kill();

            SuhPostForm frmPost = new SuhPostForm(accounts, MiraLorForm.GetTabBalanceFromDatabase(pPosTab.PosTabID));
            frmPost.ShowDialog();
            pCloseToLocalAccount = frmPost.CloseToLocalAccount;
            return (SemperWCF.Structs.POSRemoteResAccount)frmPost.SelectedRemoteItem;
        }


        /// <summary>
        /// With a tag, the tag is read as the room's reservation details, and the method only shows
        /// the products on the matching in-house reservation, then returns null. Without a tag, it
        /// opens the add-tab form over all guests and returns the rooms chosen there. Null is also
        /// returned when the server is unreachable.
        /// </summary>
        public static List<MiraLorForm.RoomTag> InHouseBtn(Object pInHouseTablesTag)
        {

            if (!CanAccessServer()) return null;
            var guests = GetInHouseGuests();
            if (pInHouseTablesTag != null)
            {
                JalvaVel.LordaliaWCF.Structs.ReservationDetails roomInfo = (JalvaVel.LordaliaWCF.Structs.ReservationDetails)pInHouseTablesTag;


                var roomGuests = guests.FirstOrDefault(r => r.ReservationID == roomInfo.ReservationID);
                SuhProductsOnReservation frmProds = new SuhProductsOnReservation(roomGuests.Products);
                frmProds.ShowDialog();
                return null;
            }
            SuhAddTab frmAddTab = new SuhAddTab(guests);
            frmAddTab.ShowDialog();
            return frmAddTab.Rooms;
        }

        /// <summary>
        /// This is a read-only listing: no balance is passed and the post button is disabled before
        /// the form is shown.
        /// </summary>
        public static void ViewAccounts()
        {
            if (!CanAccessServer()) return;
            SulWaitDiag wait = new SulWaitDiag("Fetching Remote Accounts...", "Please Wait");
            List<SemperWCF.Structs.POSRemoteResAccount> accounts = SdlDB.DBServer.GetPosRemoteAccounts();
            wait.kill();
            SuhPostForm frmPost = new SuhPostForm(accounts, null);
            frmPost.DisablePostButton();
            frmPost.ShowDialog();
        }


        /// <summary>
        /// Returns the server-reported balance for the given account ID behind a wait dialog,
        /// without calling CanAccessServer first.
        /// </summary>
        public static decimal GetDebtorBalance(int pAccID)
        {
            SulWaitDiag wait = new SulWaitDiag("Fetching Remote Account Balance...", "Please Wait");
            decimal balance = SdlDB.DBServer.GetPosRemoteAccountBalance(pAccID);
            wait.kill();
            return balance;
        }



        /// <summary>
        /// Closes a tab that is not in-house, either to a remote account or to a local account. A
        /// remote account is posted immediately. A local account posts nothing; instead pReserTag
        /// is filled for the caller. pPrintDetails stays null unless a remote post succeeds and the
        /// user asks for a slip.
        /// </summary>
        public static bool CloseToAccount(SemperWCF.BrameviaPosTab pPosTab, out MiraLorForm.PrintDetails pPrintDetails, ref SuhPostForm.ReserTagInfo pReserTag)
        {
            string confirmMessage = string.Empty;
            pPrintDetails = null;
            if (!CanAccessServer()) return false;

            // In-house tables are those linked to a reservation, meaning ExternalReservationID is
            // above zero. They are refused here and go through CloseToReservation instead.
            if (pPosTab.ExternalReservationID > 0)
            {
                ErrorAlertBox errMsg = new ErrorAlertBox(
                    "In-House tables may only be closed to the reservation.",
                    "Semper",
                    "OK",
                    ErrorAlertBox.Type.Information,
                    HorizontalAlignment.Left);
                errMsg.ShowDialog();
                return false;
            }


            bool isLocalAccount;
            var account = selectAccount(pPosTab, out isLocalAccount);
            // A selection with neither an account number nor a positive ID is treated as a
            // cancelled selection.
            if (string.IsNullOrEmpty(account.AccountNumber) && account.AccountID <= 0)
                return false;

            // The local path needs a positive account ID, and staff accounts must also pass the
            // employee-account check. ContactID and ResID of -1 with an empty room mark the tag as
            // account-only.
            if (isLocalAccount)
            {
                if (account.AccountID > 0)
                {
                    if (EmployeeAccount.IsStaffAcc(account.AccountID))
                    {
                        if (!EmployeeAccount.AllowEmployeeAccount(null)) return false;
                    }
                    pReserTag = new SuhPostForm.ReserTagInfo()
                    {
                        AccountID = account.AccountID,
                        Name = account.AccountName,
                        ContactID = -1,
                        ResID = -1,
                        Room = ""
                    };
                    return true;
                }
                return false;
            }




            // The name is suffixed before the confirmation, so it stays changed on the object even
            // if the user answers No. For example, "Table 4" with account "Smith" becomes "Table 4
            // - Smith".
            pPosTab.Name = pPosTab.Name + " - " + account.AccountName;
            confirmMessage += "Post to account ?" + "\n";
            confirmMessage += "Name : " + account.AccountName + "\nNumber : " + account.AccountNumber;

            PosMessageBox frm = new PosMessageBox(confirmMessage,
                                                        "Semper",
                                                        "Yes",
                                                        "No",
                                                        HorizontalAlignment.Left);

            frm.ShowDialog();
            // Anything but an explicit Yes, including closing the box, stops before any server
            // write.
            if (frm.DialogResult != DialogResult.Yes) return false;



            // Passing -1 as the reservation makes postTable post to the account number. postTable
            // also logs its own activity on success, so this account-specific entry is a second
            // log line.
            if (!postTable(pPosTab, -1, account.AccountNumber)) return false;
            addActivity(pPosTab.Name, "Table Posted to remote system account : " + account.AccountNumber + " - " + account.AccountName, pPosTab.PosTabID);

            frm = new PosMessageBox("Print slip?",
                                        "Semper",
                                        "Yes",
                                        "No",
                                        HorizontalAlignment.Left);

            frm.ShowDialog();

            if (frm.DialogResult == DialogResult.Yes)
            {
                // Slip details for an account carry an empty room and reservation ID -1.
                pPrintDetails = new MiraLorForm.PrintDetails()
                {
                    AccName = account.AccountName,
                    RoomName = "",
                    ReservationID = -1
                };
            }


            return true;
        }

        /// <summary>
        /// Closes a tab to an in-house reservation. A tab already linked to a reservation reuses
        /// that guest if the guest is still in the in-house list. Otherwise the user picks a guest,
        /// and the tab's reservation ID and name are updated before the confirmation.
        /// </summary>
        public static bool CloseToReservation(SemperWCF.BrameviaPosTab pPosTab, out MiraLorForm.PrintDetails pPrintDetails)
        {
            string confirmMessage = string.Empty;
            pPrintDetails = null;

            // Starts empty so postTable receives a dictionary even when no swap happens.
            Dictionary<int, int> swappedTransList = new Dictionary<int, int>();

            // The fresh guest acts as a not-found marker; the checks below rely on its
            // ReservationID not being positive.
            SemperWCF.Structs.POSRemoteResInHouseGuests guest = new SemperWCF.Structs.POSRemoteResInHouseGuests();
            if (!CanAccessServer()) return false;
            if (pPosTab.ExternalReservationID > 0) //Reservation already selected...
            {
                var guests = GetInHouseGuests();
                foreach (var inHouseGuest in guests)
                {
                    if (inHouseGuest.ReservationID == pPosTab.ExternalReservationID)
                    {
                        guest = inHouseGuest;
                        break;
                    }
                }
            }
            // Falls through to manual selection when the tab has no reservation, or when its
            // reservation is no longer among the in-house guests. For example, a tab linked to 120
            // whose guest has left finds nothing in the loop, so the user is asked to pick.
            if (pPosTab.ExternalReservationID <= 0 || guest.ReservationID <= 0)
            {
                guest = selectReservation();
                // These writes happen before the positivity check below, so a cancelled pick still
                // assigns the returned item's ID and suffixes the name.
                pPosTab.ExternalReservationID = guest.ReservationID;
                pPosTab.Name = pPosTab.Name + " - " + guest.LastName;
            }
            if (guest.ReservationID <= 0) return false;


            confirmMessage = String.Format("Post to reservation ?\nFolio # : {0}\nRoom : {1}", guest.ReservationID, guest.RoomName);
            PosMessageBox frm = new PosMessageBox(confirmMessage,
                                                        "Semper",
                                                        "Yes",
                                                        "No",
                                                        HorizontalAlignment.Left);
            frm.ShowDialog();
            if (frm.DialogResult != DialogResult.Yes) return false;

            // A product swap is offered only when the reservation carries products and the tab has
            // transactions. The form's SwappedTransactions map is passed to the server as it is.
            if (guest.Products != null && guest.Products.Count > 0)
            {
                var newTrans = SdlDB.DBServer.GetPosTableTransactionsWeb(pPosTab.PosTabID);
                if (newTrans != null && newTrans.Count > 0)
                {
                    frm = new PosMessageBox("Would you like to swop products?",
                                              "Semper",
                                              "Yes",
                                              "No",
                                              HorizontalAlignment.Left);
                    frm.ShowDialog();

                    if (frm.DialogResult == DialogResult.Yes)
                    {
                        ProductSwopScreen1 frmSwap = new ProductSwopScreen1(guest.Products, newTrans);
                        frmSwap.ShowDialog();
                        swappedTransList = frmSwap.SwappedTransactions;
                    }
                }
            }

            // An empty account number together with a positive reservation ID makes postTable post
            // to the folio.
            if (!postTable(pPosTab, guest.ReservationID, "", swappedTransList)) return false;

            frm = new PosMessageBox("Print slip?",
                                                       "Semper",
                                                       "Yes",
                                                       "No",
                                                       HorizontalAlignment.Left);

            frm.ShowDialog();
            if (frm.DialogResult == DialogResult.Yes)
            {
                pPrintDetails = new MiraLorForm.PrintDetails()
                {
                    AccName = guest.LastName,
                    RoomName = guest.RoomName,
                    ReservationID = guest.ReservationID
                };
            }


            return true;
        }


        /// <summary>
        /// Closes a tab that is not in-house without a customer. If the venue does not post casual
        /// sales, the tab must balance to zero and is closed locally only. Otherwise it is posted
        /// to the remote server with no reservation and no account.
        /// </summary>
        public static bool CloseTable(SemperWCF.BrameviaPosTab pPosTab)
        {
            if (pPosTab.ExternalReservationID > 0)
            {
                ErrorAlertBox errMsg = new ErrorAlertBox(
                    "In-House tables may only be closed to the reservation.",
                    "Semper",
                    "OK",
                    ErrorAlertBox.Type.Information,
                    HorizontalAlignment.Left);
                errMsg.ShowDialog();
                return false;
            }

            if (!SdlCache.ActiveVenuePOSRemoteRes.PostCasualSales)
            {
                if (!SdlCache.IsZero(MiraLorForm.GetTabBalanceFromDatabase(pPosTab.PosTabID)))
                {
                    ErrorAlertBox errMsg = new ErrorAlertBox(
                        "Table balance must be zero !",
                        "Semper",
                        "OK",
                        ErrorAlertBox.Type.Alert,
                        HorizontalAlignment.Left);
                    errMsg.ShowDialog();
                    return false;
                }
                // The local close result is returned directly; no remote call is made on this
                // path.
                if (!MiraLorForm.CloseTable(ref pPosTab, false)) return false;
                return true;
            }



            // PostCasualSales is already known to be true here, so only the reachability check
            // decides.
            if (SdlCache.ActiveVenuePOSRemoteRes.PostCasualSales && !CanAccessServer()) return false;
            if (!postTable(pPosTab, -1, "")) return false;
            return true;
        }


        /// <summary>
        /// private process to attempt posting the local pos table. 
        /// </summary>
        private static bool postTable(SemperWCF.BrameviaPosTab pPosTab,
                                              int pResID,
                                              string pAccountNumber,
                                              Dictionary<int, int> pSwappedTransactions = null)
        {
            string confirmMessage = string.Empty;
            string errMsg = string.Empty;
            // errMsg is passed by ref so the server call can supply the failure text. The
            // swapped-transactions map is null for account and casual posts.
            if (!SdlDB.DBServer.PostPosTabToRemoteServer(pPosTab, pResID, pAccountNumber, ref errMsg, pSwappedTransactions))
            {
                // Fallback text for when the server reports failure without giving a message.
                if (string.IsNullOrEmpty(errMsg)) errMsg = "Unknown ERROR while attempting to post table";
                ErrorAlertBox errMsgBox = new ErrorAlertBox(
                    errMsg,
                    "Semper",
                    "OK",
                    ErrorAlertBox.Type.Information,
                    HorizontalAlignment.Left);
                errMsgBox.ShowDialog();
                return false;
            }

            confirmMessage = "Posted to remote system.";
            // The success box is shown before the message is extended, so the user sees only the
            // base text while the activity log gets the suffix. For example, resID 120 logs
            // "Posted to remote system. Reservation Folio # : 120".
            ErrorAlertBox frmSucc = new ErrorAlertBox(
                    confirmMessage,
                    "Semper",
                    "OK",
                    ErrorAlertBox.Type.Information,
                    HorizontalAlignment.Left);
            frmSucc.ShowDialog();

            // A positive reservation ID takes precedence over an account number. Casual posts,
            // with -1 and "", log only the base text.
            if (pResID > 0)
                confirmMessage += string.Format(" Reservation Folio # : {0}", pResID);
            else if (!string.IsNullOrEmpty(pAccountNumber))
            {
                confirmMessage += " Account Number : " + pAccountNumber;
                // A non-numeric or out-of-range account number is not stored as the external
                // account ID; the remote post has already succeeded, so the local tab still closes.
                int accountID;
                if (int.TryParse(pAccountNumber, out accountID)) pPosTab.ExternalAccountID = accountID;
            }

            addActivity(pPosTab.Name, confirmMessage, pPosTab.PosTabID);
            // A failed local close returns false even though the remote post has already gone
            // through.
            if (!MiraLorForm.CloseTable(ref pPosTab, false)) return false;
            return true;
        }







    }
}
