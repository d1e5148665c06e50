/*
 * Encodes guest key cards through functions of a native library loaded from AdelDll\MainDll.dll.
 * CheckInGuest checks the reservation, venue and active user, and opens a session with Init. It
 * then writes a first card with NewKey, writes extra copies with Dupkey and calls endsession. The
 * software type comes from the registry, and both encoder types come from matching venue text
 * settings against enum names. getFailReason turns native result codes into message box text;
 * exceptions are only logged.
 */
using System;
using System.Runtime.InteropServices;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using Microsoft.Win32;
using System.Windows.Forms;

namespace BelsaTro
{
    public class SolberexAdelCardInterface
    {   
        /// <summary>
        /// The relative path is resolved when the first call loads the library. The code below
        /// treats a return of 0 from every function as success.
        /// </summary>
        [DllImport(@"AdelDll\MainDll.dll")]
        private static extern int Init(int software, char[] server, char[] username, int port, int encoders, int tmencoder);

        [DllImport(@"AdelDll\MainDll.dll")]
        private static extern int endsession();
        
        /// <summary>
        /// NewKey returns the card number through cardno; CheckInGuest passes Track1 and Track2 as
        /// empty arrays.
        /// </summary>
        [DllImport(@"AdelDll\MainDll.dll")]
        private static extern int NewKey(char[] room, char[] gate, char[] stime, 
            char[] guestname, char[] guestid, int overflag, out Int64 cardno, 
            char[] Track1, char[] Track2, 
            int breakfast
        );

        [DllImport(@"AdelDll\MainDll.dll")]
        private static extern int Dupkey(char[] room, char[] gate, char[] stime,
            char[] guestname, char[] guestid, int overflag, out Int64 cardno,
            char[] Track1, char[] TRACK2                               
        );
        /// <summary>
        /// Lists values for Init's software argument. CheckInGuest passes the number read by
        /// getVingCardID rather than a member of this enum.
        /// </summary>
        public enum Software : int
        {
            Lock3200 = 1,      //SC-3200/FlexSys SSS
            lock3200k = 2,     //Keyport
            lock4200 = 3,      //Pixel CLS-F3200P(w32api only)
            lock4200d = 4,     //Pixel CLS-F3200P(PPP/PIDDriver only)
            lock5200 = 5,      //KeycardPrinter(both port)
            Lock6200 = 6,      //E-Touch,E-Plate,KMS
            lock7200 = 7,      //Interface
            lock7200d = 8,     //Interface
            lock9200 = 9,      //Holtek Door Lock System
            lock9200t = 10,     //Holtek Door Lock System
        };

        /// <summary>
        /// Names matched against the venue's KeyCardUserType by getPublisherID; the numbers are
        /// what Init receives as encoders.
        /// </summary>
        public enum Publisher : int
        {
            manualdistributionMachine = 0,      //手动发卡机
            AutomaticPublishingmachine = 1,     //自动发卡机
            msr206 = 2,
        };

        /// <summary>
        /// Names matched against KeyCardUserGroup by getTMPublisherID; the numbers go to Init's
        /// tmencoder argument.
        /// </summary>
        public enum TMPublisher : int
        {
            ds9097e = 1,
            ds9097u = 5,
        };
        
        public SolberexAdelCardInterface()
        {
                    
        }
        /// <summary>
        /// A failed guard returns without any message. Only native errors are shown, and exceptions
        /// are written to the log.
        /// </summary>
        public static void CheckInGuest(int pResID, SdlVenueInfo pActiveVenue)
        {
            try
            {
                if (pResID <= 0)
                    return;
                if (!BelsaTro.KeyCardActive(pActiveVenue))
                    return;

                BrameviaReservation lRes = SdlDB.DBServer.LoadReservation1(pResID);
                // The stay must span 1 to 31 whole days, so same-day arrival and departure (0
                // days) and a 32-day gap both return. Both venue times must also be set.
                if (lRes == null || lRes.ReservationID <= 0 || lRes.Contacts == null || lRes.Contacts.Count <= 0 || (lRes.DateDeparture - lRes.DateArrival).Days <= 0 || (lRes.DateDeparture - lRes.DateArrival).Days > 31 || pActiveVenue.TimeArrive == null || pActiveVenue.TimeDepart == null)
                    return;

                Int64 cardno = 0;
                int resultCode = -1;
                SdlUser lUser = SdlCache.ActiveUser;
                if (lUser == null || lUser.Lastname == null)
                    return;

                // The active user's last name is used as the session user name.
                resultCode = Init(getVingCardID(), pActiveVenue.KeyCardHostName.ToCharArray(), SdlCache.ActiveUser.Lastname.ToCharArray(), pActiveVenue.KeyCardPortNumber,
                    getPublisherID(pActiveVenue.KeyCardUserType), getTMPublisherID(pActiveVenue.KeyCardUserGroup));
                if (resultCode == 0)
                {
                    // Access window as one string from the venue times, not the reservation's.
                    // With "14:00" and "11:00" it is the arrival yyyyMMdd, "1400", the departure
                    // yyyyMMdd and "1100", 24 characters in all.
                    char[] Time = (lRes.DateArrival.ToString("yyyyMMdd") + pActiveVenue.TimeArrive.Replace(":", "").ToString() + lRes.DateDeparture.ToString("yyyyMMdd") + pActiveVenue.TimeDepart.Replace(":", "").ToString()).ToCharArray();

                    // The product name goes to NewKey's first parameter (declared room), and the
                    // fixed text "010203" goes to the second (declared gate).
                    char[] upgradeflag = SdlCache.GetProductName(lRes.ProductID).ToCharArray();
                    char[] room = ("010203").ToCharArray();
                    char[] guestname = (lRes.Contacts[0].Firstname + " " + lRes.Contacts[0].Lastname).ToCharArray();
                    char[] guestid = (lRes.Contacts[0].ContactID.ToString()).ToCharArray();
                    
                    char[] Track1 = "".ToCharArray();
                    char[] Track2 = "".ToCharArray();
                    // The Yes/No answer becomes overflag 1 or 0 for the first card; the copies
                    // below always pass 1.
                    resultCode = NewKey(upgradeflag, room, Time, guestname, guestid, MessageBox.Show("OverWrite current card", "Semper", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes ? 1 : 0, out cardno, Track1, Track2, 0);

                    if (resultCode == 0)
                    {
                        // Asked only after the first card succeeds. Copies counts that first card,
                        // so 3 copies means two Dupkey calls (i = 1 and 2).
                        KeyCardCopies lCopies = new KeyCardCopies();
                        lCopies.ShowDialog();
                        if (lCopies.Copies > 1)
                        {
                            for (int i = 1; i < lCopies.Copies; i++)
                            {
                                resultCode = Dupkey(upgradeflag, room, Time, guestname, guestid, 1, out cardno, Track1, Track2);
                                if (resultCode != 0)
                                {
                                    MessageBox.Show(getFailReason(resultCode) + " !", "Semper",  MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    bool lRetry = false;
                                    // The listed codes repeat the same copy by undoing the loop
                                    // increment, and any other code stops making copies. Each
                                    // failure shows its reason before the next attempt.
                                    switch (resultCode)
                                    {
                                        case 1:
                                        case 2:
                                        case 3:
                                        case 5:
                                        case 6:
                                        case 7:
                                        case 8:
                                        case 9:
                                        case 10:
                                        case 13:
                                        case 17:
                                        case 18:
                                        case 27:
                                            lRetry = true;
                                            break;
                                        default:
                                            break;
                                    }
                                    if (lRetry)
                                        i--;
                                    else
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(getFailReason(resultCode) + " !", "Semper",  MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }
                else
                {
                    MessageBox.Show(getFailReason(resultCode) + " !", "Semper",  MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                // Called after Init whatever Init returned; an exception earlier in the try skips
                // it.
                endsession();
            }

            catch (Exception ex)
            {
                SdlDB.WriteLog(ex);
            }
        }

        /// <summary>
        /// Case-sensitive match against enum names: "ds9097e" gives 1, "ds9097u" gives 5 and
        /// anything else gives 0.
        /// </summary>
        private static int getTMPublisherID(string pKeyCardUserGroup)
        {
            if (pKeyCardUserGroup == TMPublisher.ds9097e.ToString())
                return 1; 
            else if (pKeyCardUserGroup == TMPublisher.ds9097u.ToString())
                return 5;
            return 0;
        }

        /// <summary>
        /// Case-sensitive: "AutomaticPublishingmachine" gives 1 and "msr206" gives 2.
        /// "manualdistributionMachine" or any other text gives 0.
        /// </summary>
        private static int getPublisherID(string pKeyCardUserType)
        {
            if (pKeyCardUserType == Publisher.AutomaticPublishingmachine.ToString())
                return 1; 
            else if (pKeyCardUserType == Publisher.manualdistributionMachine.ToString())
                return 0;
            else if (pKeyCardUserType == Publisher.msr206.ToString())
                return 2;
            return 0;
        }
        /// <summary>
        /// Unknown codes give an empty string, so the message box then reads just " !".
        /// </summary>
        private static string getFailReason(int pData)
        {
            switch(pData)
            {
                case 1:
                    return "read-write error/Data Errors";
                case 2:
                    return "Card is corrupted";
                case 3:
                    return "No card";
                case 4:
                    return "Serial Port Error";
                case 5:
                    return "Card is replaced";
                case 6:
                    return "not new card";
                case 7:
                    return "Card is new card";
                case 8:
                    return "non-this system card";
                case 9:
                    return "not guest card";
                case 10:
                    return "not a membership card";
                case 11:
                    return "Password Error";
                case 12:
                    return "no opening records";
                case 13:
                    return "Incorrect card type";
                case 14:
                    return "ParametersNumber of Errors";
                case 15:
                    return "User Cancel action (press <ESC> key)";
                case 16:
                    return "Wait Timeout";
                case 17:
                    return "Card Error";
                case 18:
                    return "card is a blank card or card error";
                case 19:
                    return "reserved (forward compatible)";
                case 20:
                    return "Not calling init function";
                case 21:
                    return "This version of the lock software is not supported";
                case 22:
                    return "Connection (lock system database) error";
                case 23:
                    return "door lock system parameter does not exist";
                case 24:
                    return "Initialization Failure";
                case 25:
                    return "guests live/designate guest does not exist";
                case 26:
                    return "Guest room full";
                case 27:
                    return "no record of this card";
                case 28:
                    return "No call to Setport function";
                case 29:
                    return "Invalid room number";
                case 30:
                    return "Wrong time range";
                case 31:
                    return "card number already exists, cannot be registered (LOCK9200)";
                case 32:
                    return "Call 33 not supported-Invalid authorization code, error or expiration of authorization code";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Reads VingCardID from the venue's key under HKLM. A missing or non-numeric value gives
        /// 0. The key is opened read-only and is created when absent, which needs write access to
        /// HKLM.
        /// </summary>
        private static int getVingCardID()
        {
            int vingCardID = 0  ;
          
            RegistryKey key;
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString(), false);
            if (key == null)
                key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString());
            if (key != null)
            {
                object value = key.GetValue("VingCardID");
                if (value != null)
                    int.TryParse(value.ToString(), out vingCardID);
            }
            return vingCardID;
        }
    }
}
