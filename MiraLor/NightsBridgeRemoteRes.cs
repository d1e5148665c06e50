using JalvaVel.LordaliaWCF.Structs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace MiraLor
{
    /// <summary>
    /// Implements IRemoteRes for the NightsBridge reservation service. Accounts and reverse
    /// batching are not supported and throw NotImplementedException, so callers must not route
    /// those actions here.
    /// </summary>
    internal class NightsBridgeRemoteRes : IRemoteRes
    {
        #region IRemoteRes Members

        public JalvaVel.LordaliaWCF.Enums.RemoteResTypeEnum SystemType
        {
            get { return JalvaVel.LordaliaWCF.Enums.RemoteResTypeEnum.NightsBridge; }
        }

        /// <summary>
        /// The service counts as active only when the active venue has a NightsBridge BBID cached.
        /// Null and empty are both treated as inactive.
        /// </summary>
        public bool IsActive()
        {
            //Has an active BBID at this terminal as a venue set in Manager !
            string bbid = SdlCache.ActiveVenueNightsBridgeBBID;
            if (String.IsNullOrEmpty(bbid))
                return false;
            return true;
        }

        /// <summary>
        /// The alert is shown here, so callers can simply return false without showing a message of
        /// their own.
        /// </summary>
        public bool CanAccessServer()
        {
            if (!SdlDB.DBServer.NightsBridgePosApiIsOnline())
            {
                ErrorAlertBox alert = new ErrorAlertBox("The NightsBridge remote Server is not currently accessible !", "Lordalia", "OK",
                                                       ErrorAlertBox.Type.Alert, System.Windows.Forms.HorizontalAlignment.Left);
                alert.ShowDialog();
                return false;
            }
            return true;
        }

        private void addActivity(string pTableName, string pMessage, int pPosTabID)
        {
            SdlDB.DBServer.AddActivity(pTableName + " - " + pMessage, JalvaVel.LordaliaWCF.Enums.ActivityCategory.NightsBridge, pPosTabID, SdlCache.ActiveUserID);
        }

        /// <summary>
        /// Callers pass POSNightsBridgeInHouseRoom as T, which matches the list type the server
        /// returns. The wait dialog is closed only after the fetch and copy finish.
        /// </summary>
        public List<T> GetInHouseGuests<T>()
        {
            //Non modal wait diag to show fetching rooms
            SulWaitDiag wd = new SulWaitDiag("Fetching Remote Reservations...", "Please Wait");
            List<POSNightsBridgeInHouseRoom> guestRooms=JalvaVel.SdlDB.DBServer.GetNightsBridgeGuests();
            List<T> rooms = (object)guestRooms as List<T>;
            List<T> newRooms = rooms.Cast<T>().ToList();

            wd.kill();

            return newRooms;
        }

        /// <summary>
        /// All the logic if an InHouseBtn is handled in this class i.e. if a tab for checked in guests has been used (i.e. pInHouseTablesTag != null)
        /// just return null, otherwise display the reservations etc and save them to the returned tag
        /// </summary>
        /// <param name="pInHouseTablesTag"></param>
        /// <returns></returns>
        public List<MiraLorForm.RoomTag> InHouseBtn(object pInHouseTablesTag)
        {
            // A non-null tag means the tab already belongs to checked-in guests. Null tells the
            // caller to keep its normal buttons.
            if (pInHouseTablesTag != null)
            {
                //No need to do anything i.e. did not use any of the reserv btns on Reservations
                return null; //just show the btns as normal
            }

            // A null return here follows an access alert that has already been shown.
            if (!CanAccessServer()) //Checks for Nightsbridge server access
                return null;

            //Pick which reservations to display
            List<POSNightsBridgeInHouseRoom> inHouseGuests = GetInHouseGuests<POSNightsBridgeInHouseRoom>();
            SuhAddTab at = new SuhAddTab(inHouseGuests);
            at.ShowDialog();

            return at.Rooms;
        }

        private POSNightsBridgeInHouseRoom selectReservation()
        {
            List<POSNightsBridgeInHouseRoom> inHouseGuests = GetInHouseGuests<POSNightsBridgeInHouseRoom>();
            SuhPostForm suhPost = new SuhPostForm(inHouseGuests);
            suhPost.ShowDialog();

            // The cast relies on the form's selection being a POSNightsBridgeInHouseRoom.
            return (POSNightsBridgeInHouseRoom)suhPost.SelectedRemoteItem;
        }

        /// <summary>
        /// This returns true if the table was closed easily, likely for stock related issue (i.e Balance Zero etc)
        /// but it may also return true if came from Reservation System i.e. not the Account System
        /// no need for returning the ReserTagInfo as it will have been applied to the PosTab already
        /// </summary>
        /// <param name="pPosTab"></param>
        /// <param name="pPrintDetails"></param>
        /// <returns></returns>
        public bool CloseToReservation(BrameviaPosTab pPosTab, out MiraLorForm.PrintDetails pPrintDetails)
        {
            // The out value must be set before any return. It stays null when the table is not
            // posted or when the slip is declined.
            pPrintDetails = null;
            POSNightsBridgeInHouseRoom nightsBridgeReser;
            if (!closeToReser(pPosTab, out nightsBridgeReser))
                return false;

            PosMessageBox msg = new PosMessageBox("Print slip?",
                                        "Lordalia", "Yes", "No", System.Windows.Forms.HorizontalAlignment.Left);
            msg.ShowDialog();

            // The slip uses the last name of the first client on the booking.
            if (msg.DialogResult == System.Windows.Forms.DialogResult.Yes)
            {
                pPrintDetails = new MiraLorForm.PrintDetails()
                {
                    AccName = nightsBridgeReser.Clients[0].Lastname,
                    RoomName = nightsBridgeReser.RoomName,
                    ReservationID = nightsBridgeReser.BookingID,
                };
            }

            return true;
        }

        /// <summary>
        /// This will be usefull to allow for reverse batching (i.e. closeToRes returns true if not reverse batching that
        /// and it will let us then continue with some logic from there, see AirByrd version
        /// </summary>
        /// <param name="pPosTab"></param>
        /// <param name="nightsBridgeReser"></param>
        /// <returns></returns>
        private bool closeToReser(BrameviaPosTab pPosTab, out POSNightsBridgeInHouseRoom nightsBridgeReser)
        {
            // The room starts empty, so BookingID <= 0 means "not found" or "nothing selected" in
            // both branches below.
            nightsBridgeReser = new POSNightsBridgeInHouseRoom();
            if (!CanAccessServer())
                return false;

            // For a tab that is already linked, the booking is found again in the current in-house
            // list. A guest who has checked out no longer appears in that list.
            if (pPosTab.ExternalReservationID > 0)
            {
                List<POSNightsBridgeInHouseRoom> inHouseGuests = GetInHouseGuests<POSNightsBridgeInHouseRoom>();
                foreach (POSNightsBridgeInHouseRoom ny in inHouseGuests)
                {
                    if (ny.BookingID == pPosTab.ExternalReservationID)
                    {
                        nightsBridgeReser = ny;
                        break;
                    }
                }

                if (nightsBridgeReser.BookingID <= 0)
                {
                    ErrorAlertBox alert = new ErrorAlertBox("Can not find the NightsBridge Booking (#" + pPosTab.ExternalReservationID + ")." +
                            "\nIt may not be in-house anymore.", "Lordalia", "OK",
                            ErrorAlertBox.Type.Information, System.Windows.Forms.HorizontalAlignment.Left);
                    alert.ShowDialog();
                    return false;
                }
            }
            else
            {
                // For an unlinked tab, the user picks a booking. The link and the name suffix are
                // set before the confirmation, so they stay on the tab even if the user answers
                // No. For example, "Table 4" becomes "Table 4 - <lastname>".
                nightsBridgeReser = selectReservation();
                if (nightsBridgeReser.BookingID <= 0)
                    return false;

                pPosTab.ExternalReservationID = nightsBridgeReser.BookingID;
                pPosTab.Name = pPosTab.Name + " - " + nightsBridgeReser.Clients[0].Lastname;
            }

            var msgText = String.Format("Post to reservation ?\nFolio # : {0}\nRoom : {1}",
                        nightsBridgeReser.BookingID, nightsBridgeReser.RoomName);
            var msg = new PosMessageBox(msgText, "Lordalia", "Yes", "No", System.Windows.Forms.HorizontalAlignment.Left);
            msg.ShowDialog();
            if (msg.DialogResult != System.Windows.Forms.DialogResult.Yes)
                return false;

            // postTable also closes the table, so true here means the table was both posted and
            // closed.
            if (!postTable(pPosTab, nightsBridgeReser))
                return false;

            return true;
        }

        private bool postTable(BrameviaPosTab pPosTab, POSNightsBridgeInHouseRoom pNightsBridgeRes)
        {
            string resp = string.Empty;

            if (pNightsBridgeRes.BookingID <= 0)
            {
                ErrorAlertBox alert = new ErrorAlertBox("There must be a NightsBridge BookingID", "Lordalia", "OK",
                        ErrorAlertBox.Type.Information, System.Windows.Forms.HorizontalAlignment.Left);
                alert.ShowDialog();
                return false;
            }

            // On failure the server fills resp with its error text. An empty resp gets a generic
            // message.
            if (!SdlDB.DBServer.PostPosTabToNightsBridge(pPosTab.PosTabID, pNightsBridgeRes, ref resp))
            {
                if (String.IsNullOrEmpty(resp))
                    resp = "Unknown ERROR while attempting to post table";

                ErrorAlertBox alert = new ErrorAlertBox(resp, "Lordalia", "OK",
                                ErrorAlertBox.Type.Information, System.Windows.Forms.HorizontalAlignment.Left);
                alert.ShowDialog();
                return false;
            }

            // The booking link is recorded only after a successful post. The activity is logged
            // before the local close, so the post stays on record even if the close fails.
            pPosTab.ExternalReservationID = pNightsBridgeRes.BookingID;
            ErrorAlertBox alert2 = new ErrorAlertBox("Posted Pos Table to NightsBridge with BookingID # : " +
                                    pNightsBridgeRes.BookingID, "Lordalia", "OK",
                                    ErrorAlertBox.Type.Information, System.Windows.Forms.HorizontalAlignment.Left);
            alert2.ShowDialog();

            addActivity(pPosTab.Name, "Posted Pos Table (#" + pPosTab.PosTabID + ") to NightsBridge with BookingID # : " +
                                    pNightsBridgeRes.BookingID, pPosTab.PosTabID);

            if (!MiraLorForm.CloseTable(ref pPosTab, true, false)) //Close table in Lordalia 
                return false;

            return true;
        }

        public bool CloseTable(BrameviaPosTab pPosTab)
        {
            // Linked tabs must go through posting. Unlinked tabs, such as open bar tabs, may close
            // only at a zero balance.
            if (pPosTab.ExternalReservationID > 0) 
            {
                //Attempt to close table from a Reservation 
                POSNightsBridgeInHouseRoom nightsBridgeReser;
                if (!closeToReser(pPosTab, out nightsBridgeReser))
                    return false;
            }
            else
            {
                //Normally means came from open bar 
                if (!SdlCache.IsZero(MiraLorForm.GetTabBalanceFromDatabase(pPosTab.PosTabID)))
                {
                    ErrorAlertBox alert = new ErrorAlertBox("Table balance must be zero !", "Lordalia", "OK",
                                    ErrorAlertBox.Type.Alert, System.Windows.Forms.HorizontalAlignment.Left);
                    alert.ShowDialog();
                    return false;
                }

                if (!MiraLorForm.CloseTable(ref pPosTab, true, false)) //Close table in Lordalia
                    return false;
            }

            return true;
        }

        public void ViewAccounts()
        {
            throw new NotImplementedException("NightsBridge Remote Res Does not implement accounts");
        }

        public bool CloseToAccount(BrameviaPosTab pPosTab, out MiraLorForm.PrintDetails pPrintDetails, ref SuhPostForm.ReserTagInfo pReserTag)
        {
            pPrintDetails = null;
            throw new NotImplementedException("NightsBridge Remote Res Does not implement accounts");
        }

        public bool ReverseBatch(ref BrameviaPosTab pPosTab)
        {
            throw new NotImplementedException("NightsBridge Remote Res Does not implement Reverse Batch");
        }

        #endregion
    }
}
