/*
 * Connects point-of-sale tables to the Semper remote reservation system through IRemoteRes: it
 * fetches in-house guests and remote accounts from SdlDB.DBServer, lets staff pick one in dialogs,
 * and posts a table's transactions to a reservation, to an account, or as a casual sale. The
 * public close methods check server access, refuse cases that don't apply, confirm with the user
 * and then hand off to postTable. postTable does the remote post, records the external IDs and an
 * activity on the tab, and closes it locally. ReverseBatch undoes a post by clearing those IDs,
 * and each server call is wrapped in a wait dialog that is killed once the call returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Data.SqlClient;
using System.Data;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace MiraLor
{
    class SemperRemoteRes : IRemoteRes
    {
        #region Constructors

        public RemoteResTypeEnum SystemType { get { return RemoteResTypeEnum.Semper; } }

        public SemperRemoteRes()
        {
            // Calls SdlCache.ResetVenue on construction, before IsActive and the other members
            // read ActiveVenuePOSRemoteRes from the cache.
            JalvaVel.SdlCache.ResetVenue();
        }

        public bool IsActive()
        {
            // Counts the link as configured only when the venue has both a non-empty IP address
            // string and a port above zero.
            if (string.IsNullOrEmpty(JalvaVel.SdlCache.ActiveVenuePOSRemoteRes.IPAddressString)) return false;
            if (JalvaVel.SdlCache.ActiveVenuePOSRemoteRes.IPPort <= 0) return false;
            return true;
        }

        public bool CanAccessServer()
        {
            // Shows the alert itself, so callers just return on false without a message of their
            // own.
            if (!JalvaVel.SdlDB.DBServer.PosRemoteServerCanBeUsed())
            {
                ErrorAlertBox tmpErrorAlertBox = new ErrorAlertBox("The remote Server is not currently accessible or has a incompatible version !", "Semper", "OK", ErrorAlertBox.Type.Alert, HorizontalAlignment.Left);
                tmpErrorAlertBox.ShowDialog();
                return false;
            }

            return true;
        }

        #endregion
        #region Methods

        private void addActivity(string pTableName, string pMessage, int pPosTabID)
        {
            // Logged under the Posting category for the current user as name, dash, message; for
            // example table 'Bar 3' with message 'Posted' gives 'Bar 3 - Posted'.
            JalvaVel.SdlDB.DBServer.AddActivity(pTableName + " - " + pMessage,
                                               ActivityCategory.Posting,
                                               pPosTabID,
                                               JalvaVel.SdlCache.ActiveUserID);
        }

        public List<T> GetInHouseGuests<T>()
        {
            JalvaVel.SulWaitDiag tmpWaitDiag = new JalvaVel.SulWaitDiag("Fetching Remote Reservations...", "Please Wait");
            List<JalvaVel.LordaliaWCF.Structs.POSRemoteResInHouseGuests> inHouseGuests = JalvaVel.SdlDB.DBServer.GetPosRemoteInHouseReservations();
            // The list is cast through object to List<T>, so it only comes back as such when T is
            // POSRemoteResInHouseGuests, which is how every caller in this class uses it; Cast and
            // ToList then build a new list.
            List<T> tmpList = (object)inHouseGuests as List<T>;
            List<T> tmpActualList = tmpList.Cast<T>().ToList();
            tmpWaitDiag.kill();
            return tmpActualList;
        }

        private POSRemoteResInHouseGuests selectReservation()
        {
            List<POSRemoteResInHouseGuests> inHouseGuests = GetInHouseGuests<POSRemoteResInHouseGuests>();

            SuhPostForm tmpPostForm = new SuhPostForm(inHouseGuests);
            tmpPostForm.ShowDialog();
            // SelectedRemoteItem holds what the user picked in SuhPostForm; CloseToReservation
            // treats a ReservationID not above zero as no choice.
            return (POSRemoteResInHouseGuests)tmpPostForm.SelectedRemoteItem;
        }

        private POSRemoteResAccount selectAccount(JalvaVel.LordaliaWCF.BrameviaPosTab pPosTab, out bool pCloseToLocalAccount)
        {
            //select the account
            pCloseToLocalAccount = false;

            //get list of remote accounts
            JalvaVel.SulWaitDiag tmpWaitDiag = new JalvaVel.SulWaitDiag("Fetching Remote Accounts...", "Please Wait");
            List<POSRemoteResAccount> remoteAccounts = JalvaVel.SdlDB.DBServer.GetPosRemoteAccounts();
            tmpWaitDiag.kill();

            // The tab's current balance from the database is passed to the form, and the form also
            // reports whether the user chose to close to a local account instead of posting
            // remotely.
            SuhPostForm tmpPostForm = new SuhPostForm(remoteAccounts, MiraLorForm.GetTabBalanceFromDatabase(pPosTab.PosTabID));
            tmpPostForm.ShowDialog();
            pCloseToLocalAccount = tmpPostForm.CloseToLocalAccount;
            return (POSRemoteResAccount)tmpPostForm.SelectedRemoteItem;
        }

        public List<MiraLorForm.RoomTag> InHouseBtn(object pInHouseTablesTag)
        {
            if (!CanAccessServer()) return null;

            List<POSRemoteResInHouseGuests> inHouseGuests = GetInHouseGuests<POSRemoteResInHouseGuests>();

            // A tag means an existing in-house table was chosen: the products on that reservation
            // are shown, looked up by reservation ID, and null is returned. Without a tag the user
            // picks rooms for new tabs, and those rooms are returned.
            if (pInHouseTablesTag != null)
            {
                ReservationDetails roomInfo = (ReservationDetails)pInHouseTablesTag;
                POSRemoteResInHouseGuests tmpInHouse = inHouseGuests.FirstOrDefault(r => r.ReservationID == roomInfo.ReservationID);
                SuhProductsOnReservation productsForm = new SuhProductsOnReservation(tmpInHouse.Products);
                productsForm.ShowDialog();

                return null;
            }
            else
            {
                SuhAddTab tmpAddTab = new SuhAddTab(inHouseGuests);
                tmpAddTab.ShowDialog();
                return tmpAddTab.Rooms;
            }
        }

        public void ViewAccounts()
        {
            if (!CanAccessServer()) return;

            //get list of remote accounts
            JalvaVel.SulWaitDiag tmpWaitDiag = new JalvaVel.SulWaitDiag("Fetching Remote Accounts...", "Please Wait");
            List<POSRemoteResAccount> remoteAccounts = JalvaVel.SdlDB.DBServer.GetPosRemoteAccounts();
            tmpWaitDiag.kill();

            // Browse-only view: no tab balance is passed and the post button is disabled, so
            // nothing can be posted from here.
            SuhPostForm tmpPostForm = new SuhPostForm(remoteAccounts, null);
            tmpPostForm.DisablePostButton();
            tmpPostForm.ShowDialog();
        }

        public decimal GetDebtorBalance(int pAccID)
        {
            JalvaVel.SulWaitDiag tmpWaitDiag = new JalvaVel.SulWaitDiag("Fetching Remote Account Balance...", "Please Wait");
            // Returns the remote balance for the account ID as given, with only a wait dialog
            // around the call.
            decimal remoteAccountBalance = JalvaVel.SdlDB.DBServer.GetPosRemoteAccountBalance(pAccID);
            tmpWaitDiag.kill();
            return remoteAccountBalance;
        }

        public bool CloseToAccount(BrameviaPosTab pPosTab, out MiraLorForm.PrintDetails pPrintDetails, ref SuhPostForm.ReserTagInfo pReserTag)
        {
            string message = string.Empty;
            pPrintDetails = null;

            if (!CanAccessServer()) return false;

            // A tab already linked to a reservation can only go through CloseToReservation, so it
            // is refused here with a message.
            if (pPosTab.ExternalReservationID > 0)
            {
                ErrorAlertBox tmpInformationDialog = new ErrorAlertBox("In-House tables may only be closed to the reservation.",
                      "Semper",
                      "OK",
                      ErrorAlertBox.Type.Information, HorizontalAlignment.Left);

                tmpInformationDialog.ShowDialog();
                return false;
            }

            bool closeToLocalAccount = false;
            POSRemoteResAccount remoteAccount = selectAccount(pPosTab, out closeToLocalAccount);

            // An empty account number means the user picked nothing. Otherwise the number is
            // parsed as the account ID, and an ID not above zero is refused as well.
            if (string.IsNullOrEmpty(remoteAccount.AccountNumber)) return false;

            int tmpAccID = Convert.ToInt32(remoteAccount.AccountNumber);
            if (tmpAccID <= 0) return false;

            // Closing to a local account posts nothing remotely; once a staff account passes the
            // employee-account check, it only fills pReserTag with the account ID and name, and
            // IDs of -1, for the caller to use.
            if (closeToLocalAccount)
            {
                if (tmpAccID > 0)
                {
                    if (EmployeeAccount.IsStaffAcc(tmpAccID))
                    {
                        if (false == EmployeeAccount.AllowEmployeeAccount(null))
                            return false;
                    }

                    pReserTag = new SuhPostForm.ReserTagInfo()
                    {
                        AccountID = tmpAccID,
                        Name = remoteAccount.AccountName,
                        ContactID = -1,
                        ResID = -1,
                        Room = ""
                    };
                    return true;
                }
                else return false;
            }
            else //Actual remote account posting
            {
                // The account name is appended to the tab name before posting, so the posted tab
                // and the activity log carry it; for example 'Table 5' with account 'Smith'
                // becomes 'Table 5 - Smith'.
                pPosTab.Name = pPosTab.Name + " - " + remoteAccount.AccountName;
                message = "Post to account ?\n" +
                          "Name : " + remoteAccount.AccountName + "\n" +
                          "Number : " + remoteAccount.AccountNumber;

                PosMessageBox tmpMsgBox = new PosMessageBox(message,
                                                            "Semper",
                                                            "Yes",
                                                            "No", HorizontalAlignment.Left);
                tmpMsgBox.ShowDialog();
                if (tmpMsgBox.DialogResult != DialogResult.Yes) return false;

                // postTable shows its own error or success box and closes the local table, so only
                // the activity record and the print prompt remain here.
                if (!postTable(pPosTab, -1, remoteAccount.AccountNumber)) return false;

                addActivity(pPosTab.Name, "Table Posted to remote system account : " + remoteAccount.AccountNumber
                            + " - " + remoteAccount.AccountName, pPosTab.PosTabID);

                tmpMsgBox = new PosMessageBox("Print slip?",
                                              "Semper",
                                              "Yes",
                                              "No", HorizontalAlignment.Left);

                tmpMsgBox.ShowDialog();
                if (tmpMsgBox.DialogResult == DialogResult.Yes)
                {
                    // Filled only when the user wants a slip and null otherwise; an account post
                    // has no room and reservation -1.
                    pPrintDetails = new MiraLorForm.PrintDetails()
                    {
                        AccName = remoteAccount.AccountName,
                        RoomName = "",
                        ReservationID = -1,
                    };
                }
            }

            return true;
        }

        public bool CloseToReservation(BrameviaPosTab pPosTab, out MiraLorForm.PrintDetails pPrintDetails)
        {
            string message = string.Empty;
            pPrintDetails = null;
            Dictionary<int, int> swappedTransactions = new Dictionary<int, int>();
            POSRemoteResInHouseGuests tmpInHouseGuest = new POSRemoteResInHouseGuests();


            if (!CanAccessServer()) return false;

            // For a tab already linked to a reservation, the guest is looked up in the current
            // in-house list by that reservation ID; tmpInHouseGuest stays the fresh instance if
            // none matches.
            if (pPosTab.ExternalReservationID > 0)
            {
                List<POSRemoteResInHouseGuests> inHousGuests = GetInHouseGuests<POSRemoteResInHouseGuests>();
                foreach (POSRemoteResInHouseGuests i in inHousGuests)
                {
                    if (i.ReservationID == pPosTab.ExternalReservationID)
                    {
                        tmpInHouseGuest = i;
                        break;
                    }
                }
            }

            // Falls back to asking the user when the tab has no link or the linked reservation
            // wasn't found in the in-house list.
            if (pPosTab.ExternalReservationID <= 0 || !(tmpInHouseGuest.ReservationID > 0))
            {
                tmpInHouseGuest = selectReservation();

                // Strips a previous ' - name' suffix before adding the guest's last name: 'Table 5
                // - Smith' has '-' at index 8, so Substring(0, 7) keeps 'Table 5', which then
                // becomes 'Table 5 - Jones'. A name that starts with '-' is left whole.
                if (pPosTab.Name.IndexOf("-") > 0)
                    pPosTab.Name = pPosTab.Name.Substring(0, pPosTab.Name.IndexOf("-") - 1);

                pPosTab.Name = pPosTab.Name + " - " + tmpInHouseGuest.LastName;

                // The reservation, contact and account IDs are stored on the tab here so that they
                // reach postTable below.
                pPosTab.ExternalReservationID = tmpInHouseGuest.ReservationID;
                pPosTab.ExternalResContactID = tmpInHouseGuest.ContactID;
                pPosTab.ExternalResAccountID = tmpInHouseGuest.AccountID;
            }

            // Covers both a cancelled selection and a linked guest without a valid reservation ID.
            if (tmpInHouseGuest.ReservationID <= 0) return false; //return false - no reservation selected

            message = String.Format("Post to reservation ?\nFolio # : {0}\n" +
                            "Room : {1}", tmpInHouseGuest.ReservationID, tmpInHouseGuest.RoomName);

            PosMessageBox tmpMessageBox = new PosMessageBox(message,
                                             "Semper",
                                             "Yes",
                                             "No", HorizontalAlignment.Left);

            tmpMessageBox.ShowDialog();
            if (tmpMessageBox.DialogResult != DialogResult.Yes) return false;

            // A product swap is only offered when the reservation has products and the tab has
            // transactions; the swap screen's SwappedTransactions go to postTable, and the
            // dictionary stays empty if the user declines.
            if (tmpInHouseGuest.Products != null && tmpInHouseGuest.Products.Count > 0)
            {
                List<BrameviaTransaction> PosTab = JalvaVel.SdlDB.DBServer.GetPosTableTransactionsWeb(pPosTab.PosTabID);

                if (PosTab != null && PosTab.Count > 0)
                {
                    tmpMessageBox = new PosMessageBox("Would you like to swop products?",
                                                     "Semper",
                                                     "Yes",
                                                     "No", HorizontalAlignment.Left);
                    tmpMessageBox.ShowDialog();
                    if (tmpMessageBox.DialogResult == DialogResult.Yes)
                    {
                        ProductSwopScreen1 tmpScreen = new ProductSwopScreen1(tmpInHouseGuest.Products, PosTab);
                        tmpScreen.ShowDialog();
                        swappedTransactions = tmpScreen.SwappedTransactions;
                    }
                }
            }

            // postTable uses the contact and account IDs stored on the tab, whether they were set
            // above or were already there.
            if (!postTable(pPosTab, tmpInHouseGuest.ReservationID, "", swappedTransactions, pPosTab.ExternalResContactID, pPosTab.ExternalResAccountID)) return false;

            tmpMessageBox = new PosMessageBox("Print slip?",
                                              "Semper",
                                              "Yes",
                                              "No", HorizontalAlignment.Left);

            tmpMessageBox.ShowDialog();
            if (tmpMessageBox.DialogResult == DialogResult.Yes)
            {
                pPrintDetails = new MiraLorForm.PrintDetails()
                {
                    AccName = tmpInHouseGuest.LastName,
                    RoomName = tmpInHouseGuest.RoomName,
                    ReservationID = tmpInHouseGuest.ReservationID,
                };
            }

            return true;
        }

        public bool CloseTable(BrameviaPosTab pPosTab)
        {
            if (pPosTab.ExternalReservationID > 0)
            {
                ErrorAlertBox tmpInformationDialog = new ErrorAlertBox("In-House tables may only be closed to the reservation.",
                      "Semper",
                      "OK",
                      ErrorAlertBox.Type.Information, HorizontalAlignment.Left);

                tmpInformationDialog.ShowDialog();
                return false;
            }


            // Without casual-sale posting the table is only closed locally, and its balance must
            // first be zero as judged by SdlCache.IsZero.
            if (!JalvaVel.SdlCache.ActiveVenuePOSRemoteRes.PostCasualSales)
            {
                decimal tabBal = MiraLorForm.GetTabBalanceFromDatabase(pPosTab.PosTabID);
                if (!JalvaVel.SdlCache.IsZero(tabBal))
                {
                    ErrorAlertBox tmpErrBox = new ErrorAlertBox("Table balance must be zero !",
                     "Semper",
                     "OK",
                     ErrorAlertBox.Type.Alert, HorizontalAlignment.Left);
                    tmpErrBox.ShowDialog();

                    return false;
                }

                if (!MiraLorForm.CloseTable(ref pPosTab, true, false)) return false;
                return true;
            }
            else
            {
                // This branch only runs with PostCasualSales on; the table is posted with
                // reservation -1 and no account number, so postTable records no reservation or
                // account on the tab.
                if (JalvaVel.SdlCache.ActiveVenuePOSRemoteRes.PostCasualSales) //only post to remote system if option is selected
                {
                    if (!CanAccessServer()) return false;

                    if (!postTable(pPosTab, -1, "")) return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Does the remote post and, on success, the local close. The wait dialog is killed on both
        /// paths before any message box is shown. Leaving pSwappedTransactions null and the IDs at
        /// -1 is the form used for account and casual-sale posts.
        /// </summary>
        private bool postTable(BrameviaPosTab pPosTab, int pResID, string pAccountNumber, Dictionary<int, int> pSwappedTransactions = null, int pRemoteResContID = -1, int pRemoteResAccID = -1)
        {
            string errorMessage = string.Empty;

            JalvaVel.SulWaitDiag tmpWaitDialog = new JalvaVel.SulWaitDiag("Posting to Remote System...", "Please Wait");

            if (!JalvaVel.SdlDB.DBServer.PostPosTabToRemoteServer(pPosTab, pResID, pAccountNumber, ref errorMessage, pSwappedTransactions, pRemoteResContID, pRemoteResAccID))
            {
                tmpWaitDialog.kill();

                if (string.IsNullOrEmpty(errorMessage)) errorMessage = "Unknown ERROR while attempting to post table";

                ErrorAlertBox tmpErrBox = new ErrorAlertBox(errorMessage,
                  "Semper",
                  "OK",
                  ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                tmpErrBox.ShowDialog();
                return false;
            }
            else
            {
                tmpWaitDialog.kill();

                string addActivityMessage = "Posted to remote system.";

                ErrorAlertBox tmpInformationDialog = new ErrorAlertBox(addActivityMessage,
                          "Semper",
                          "OK",
                          ErrorAlertBox.Type.Information, HorizontalAlignment.Left);

                tmpInformationDialog.ShowDialog();

                // A positive reservation ID takes priority over an account number. For reservation
                // 1234 the log reads 'Posted to remote system. Reservation Folio # : 1234'; with
                // neither, only the plain message is logged.
                if (pResID > 0)
                {
                    addActivityMessage += String.Format(" Reservation Folio # : {0}", pResID);
                    pPosTab.ExternalReservationID = pResID;
                    pPosTab.ExternalResContactID = pRemoteResContID;
                    pPosTab.ExternalResAccountID = pRemoteResAccID;
                }
                else if (!string.IsNullOrEmpty(pAccountNumber))
                {
                    addActivityMessage = addActivityMessage + " Account Number : " + pAccountNumber;
                    // The account number is parsed to an int and kept as the tab's
                    // ExternalAccountID.
                    pPosTab.ExternalAccountID = Convert.ToInt32(pAccountNumber);
                }

                addActivity(pPosTab.Name, addActivityMessage, pPosTab.PosTabID);

                // The external IDs are set on the tab before it is passed to
                // MiraLorForm.CloseTable; a failed close makes this return false even though the
                // remote post went through.
                if (!MiraLorForm.CloseTable(ref pPosTab, true, false)) return false;
            }

            return true;
        }

        /// <summary>
        /// Asks the server to reverse the tab's remote post. On success it sets all four external
        /// IDs back to -1, so the tab no longer counts as linked to a reservation or account; on
        /// failure the IDs stay as they were and an error is shown.
        /// </summary>
        public bool ReverseBatch(ref BrameviaPosTab pPosTab)
        {
            JalvaVel.SulWaitDiag tmpWaitDialog = new JalvaVel.SulWaitDiag("Reinstating Table...", "Please Wait");

            string errorMessage = string.Empty;

            if (!JalvaVel.SdlDB.DBServer.PosRemoteServerReverseBatch(pPosTab, ref errorMessage))
            {
                tmpWaitDialog.kill();

                if (string.IsNullOrEmpty(errorMessage)) errorMessage = "Unknown ERROR while attempting to reinstate table";

                ErrorAlertBox tmpErrBox = new ErrorAlertBox(errorMessage,
                  "Semper",
                  "OK",
                  ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                tmpErrBox.ShowDialog();
                return false;
            }
            else
            {
                tmpWaitDialog.kill();

                pPosTab.ExternalAccountID = -1;
                pPosTab.ExternalReservationID = -1;
                pPosTab.ExternalResContactID = -1;
                pPosTab.ExternalResAccountID = -1;

                return true;
            }
        }

        #endregion
    }
}
