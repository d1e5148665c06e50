/*
 * Cuts guest key cards for a reservation by talking to a door-lock encoder over TCP, and decides
 * from cached settings whether a key card interface is configured. CheckInGuest drives one session
 * on the shared static socket: Connect, Register, EncodeRemote, then Unregister and Disconnect.
 * Each step goes through sendData, which builds a field text separated by 0x1E, passes it to
 * sendDataToSocket and turns the reply code into a user message. sendDataToSocket packs the fields
 * into fixed-layout binary structs, sends them with sendMessage and unpacks the reply into the
 * same struct type. The order matters, since every message after Connect travels on the socket
 * that Connect opened.
 */
using System;
using System.Windows.Forms;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using JalvaVel;




namespace BelsaTro
{
    public partial class BelsaTro
    {

        #region Private Variables

        /// <summary>
        /// Connect assigns a new socket here, Disconnect closes it and resets it to null, and
        /// sendMessage uses it without a null check, so a message sent before Connect or after
        /// Disconnect throws. Being static, it allows only one encoder session at a time.
        /// </summary>
        private static Socket mSocket = null;

        #endregion

        #region Private Structures


        #endregion
        
        #region Private Enums

        /// <summary>
        /// getCommand turns each member into a one-character code: A through I, then W and !.
        /// </summary>
        enum Commands
        { 
            CheckInGuest,
            CheckOutGuest,
            ChangeGuestStatus,
            ReplaceGuestCard,
            VerifyGuestCard,
            ReplaceGuesUserID,
            PreCheckInGuest,
            AddGuest,
            CheckOutOldCheckInNew,
            WriteToCard,
            CheckOutAll
        }

        /// <summary>
        /// getFunction turns Connect, Disconnect and Wait into words and each other member into a
        /// number from "1" to "12". That number equals the value of the MessageCommands member with
        /// the matching meaning, e.g. EncodeRemote gives "4" and PMSifEncodeKcdRmt is 4.
        /// </summary>
        enum Functions
        { 
            Connect,
            Disconnect,
            Wait,
            Register,
            Unregister,
            EncodeLocal,
            EncodeRemote,
            ReturnKeycode,
            GetUsergroups,
            GetDefaultUsergroup,
            GetKeycardtypes,
            GetDefaultKeycardtype,
            GetPMSAddress,
            ShutdownVision,
            VerifyKeycode
        }

        /// <summary>
        /// Explicit offsets with Pack 1 place the fields back to back with no padding, 4+4+2+4+4 =
        /// 18 bytes, so ui32Cmd starts unaligned at offset 10. SetHeader fills every field.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Ansi, Size = 18, Pack = 1)]
        struct SPMSifHdr
        {
                [FieldOffset(0)]
                public UInt32 ui32Synch1;          //  used to identify the start of a message  
                [FieldOffset(4)]
                public UInt32 ui32Synch2;          //  two separate words  
                [FieldOffset(8)]
                public UInt16 ui16Version;         //  message version 
                [FieldOffset(10)]
                public UInt32 ui32Cmd;             //  message type 
                [FieldOffset(14)]
                public UInt32 ui32BodySize;        //  size of the body only
        };

        /// <summary>
        /// Totals 583 bytes: 18 bytes of header, then 1+512+3+3+4+10+16+16 = 565 body bytes, which
        /// is the value SetHeader writes to ui32BodySize. The fixed buffers make the struct unsafe
        /// and let setText and the Status read work on its bytes in place.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Ansi, Size = 583, Pack = 1)]
        unsafe struct SPMSifEncodeKcdRmtMsg
        {
            [FieldOffset(0)]
            public SPMSifHdr Header;           // HEADER 
            [FieldOffset(18)]
            public fixed byte Flags[1];
            /// <summary>
            /// sendDataToSocket writes the whole field text here, NUL-padded or cut to 512 bytes.
            /// </summary>
            [FieldOffset(19)]
            public fixed byte Data[512];
            [FieldOffset(531)]
            public fixed byte DateField[3];
            /// <summary>
            /// The encoder's result code comes back in these bytes. sendDataToSocket reads all
            /// three as text and trims trailing NULs.
            /// </summary>
            [FieldOffset(534)]
            public fixed byte Status[3];
            [FieldOffset(537)]
            public fixed byte Debug[4];
            [FieldOffset(541)]
            public fixed byte szOpID[10];     //  7 character + 3 checksum operator ID 
            [FieldOffset(551)]
            public fixed byte szOpFirst[16];  //  Operator First name.  will be exactly as passed, no check sum added. 
            [FieldOffset(567)]
            public fixed byte szOpLast[16];   //  Operator Last name.  will be exactly as passed, no check sum added. 
        };

        /// <summary>
        /// Totals 62 bytes, 18 + 20 + 20 + 4, giving a body size of 44. Both text fields are filled
        /// by setText, so a value of 20 or more characters fills its field with no NUL after it.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Ansi, Size = 62, Pack = 1)]
        unsafe struct SPMSifRegisterMsg
        {
            [FieldOffset(0)]
            public SPMSifHdr Header;                //  HEADER 
            [FieldOffset(18)]
            public fixed byte szLisence[20];       //  Vision Lic. code */
            [FieldOffset(38)]
            public fixed byte szApplName[20];      //  PMS User app name  */
            /// <summary>
            /// This is zero in the sent message, because the struct is new and nothing sets it. The
            /// reply copy carries the encoder's answer, and sendData compares its decimal text with
            /// "0".
            /// </summary>
            [FieldOffset(58)]
            public int nRet;                      //  Register ack value  */
        }

        /// <summary>
        /// Totals 22 bytes: the header plus the four-byte nRet, so the body size is 4. The message
        /// carries no other data, and the reply's nRet is the result.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, CharSet = CharSet.Ansi, Size = 22, Pack = 1)]
        struct SPMSifUnregisterMsg
        {
            [FieldOffset(0)]
            public SPMSifHdr Header;                //  HEADER 
            [FieldOffset(18)]
            public int nRet;                      //  Register ack value  */
        }

        /// <summary>
        /// These values go into the header's ui32Cmd. Only PMSifRegister, PMSifUnregister and
        /// PMSifEncodeKcdRmt have a message struct that GetSize knows; for every other command it
        /// returns 0.
        /// </summary>
        private enum MessageCommands
        {
            PMSifRegister = 1,
            PMSifUnregister = 2,
            PMSifEncodeKcdLcl = 3,
            PMSifEncodeKcdRmt = 4,
            PMSifReturnKcdLcl = 5,
            PMSifGetUserGroups = 6,
            PMSifGetDefUserGroup = 7,
            PMSifGetKeycardTypes = 8,
            PMSifGetDefKeycardType = 9,
            PMSifGetAddress = 10,
            PMSifShutdownVision = 11,
            PMSIfVerifyKcdLcl = 12,
        }

        #endregion



        #region Public Methods

        /// <summary>
        /// Encodes the key cards for a reservation and marks the reservation as having key cards. 
        /// </summary>
        /// <param name="pResID"></param>
        public static void CheckInGuest(int pResID)
        {
            // Each guard down to the reservation ID check ends the method silently when it fails:
            // a non-positive ID, an inactive interface, a null reservation or one whose ID is 0 or
            // less. Only a refused re-cut shows a message.
            if (pResID > 0)
            {
                // This calls the parameterless overload, because C# prefers the candidate that
                // needs no default argument. The check therefore uses SdlCache.Interfaces, not the
                // venue loaded from the database.
                if (KeyCardActive())
                {
                    JalvaVel.LordaliaWCF.BrameviaReservation iciRes = SdlDB.DBServer.LoadReservation1(pResID);
                    if (iciRes != null)
                    {
                        if (iciRes.ReservationID > 0)
                        {
                            // A reservation whose cards are already cut gets new ones only when
                            // the cached setting allows duplicates.
                            if (SdlCache.Interfaces.AllowDuplicateKeyCards == true || iciRes.KeyCardCreated == false)
                            {
                                // Each sendData call shows its own error and returns false on
                                // failure, so the nesting stops at the first failed step.
                                // Unregister and Disconnect are sent only once Register has
                                // succeeded.
                                if (sendData(iciRes, Functions.Connect) == true)
                                {
                                    if (sendData(iciRes, Functions.Register) == true)
                                    {
                                        if (sendData(iciRes, Functions.EncodeRemote) == true)
                                        {
                                            // The flag is set only after a successful encode, so a
                                            // failed encode leaves the reservation open to another
                                            // attempt even when duplicates are not allowed.
                                            // ReservationID is an int, so the concatenated text is
                                            // digits only.
                                            string sql = "UPDATE SdReservations SET KeyCardCreated=" + SdlDB.SQLBoolean(true) + " WHERE ReservationID = " + iciRes.ReservationID.ToString();
                                            SdlDB.DBServer.SetDataSet1(sql);
                                        }

                                        // These two run whether the encode succeeded or not,
                                        // ending the session. Their results are not checked,
                                        // though a failure still shows a message from sendData.
                                        sendData(iciRes, Functions.Unregister);
                                        sendData(iciRes, Functions.Disconnect);
                                    }
                                }
                            }
                            else
                            {
                                MessageBox.Show("Re-cut of key cards not permitted.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Checks whether the settings in SdlCache.Interfaces are complete for the selected
        /// provider. Provider 1 needs a host name and a positive port. Provider 2 also needs the
        /// licence code, application name, user group and user type. Provider 3 needs those last
        /// three but no licence, and allows port 0. Providers 4 and 5 need only a host name with a
        /// port of 0 or more. Provider 0 and any unlisted value give false.
        /// </summary>
        public static bool KeyCardActive()
        {
            switch (SdlCache.Interfaces.KeyCardProvider)
            {
                case 0:
                    {
                        break;
                    }
                case 2:
                    {
                        if (string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardHostName) == false && SdlCache.Interfaces.KeyCardPortNumber > 0 && string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardLicenseCode) == false && string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardApplicationName) == false && string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardUserGroup) == false && string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardUserType) == false)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                case 1:
                    {
                        if (string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardHostName) == false && SdlCache.Interfaces.KeyCardPortNumber > 0)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                case 3:
                    {
                        if (string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardHostName) == false && SdlCache.Interfaces.KeyCardPortNumber >= 0 && string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardApplicationName) == false && string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardUserGroup) == false && string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardUserType) == false)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                case 4:
                case 5:
                    {
                        if (string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardHostName) == false && SdlCache.Interfaces.KeyCardPortNumber >= 0)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
            }

            return false;
        }

        /// <summary>
        /// Runs the same kind of check on a venue record, loaded through GetActiveVenue when none
        /// is passed. Here a failing provider 1–3 check returns false and every other path falls
        /// through to true. Providers 4 and 5, and any value besides 0–3, therefore count as active
        /// with no settings checked; provider 0 gives false.
        /// </summary>
        public static bool KeyCardActive(JalvaVel.LordaliaWCF.SdlVenueInfo pActiveVenue = null)
        {
            if(pActiveVenue == null)
                pActiveVenue = SdlDB.DBServer.GetActiveVenue();
            switch(pActiveVenue.KeyCardProvider)
            {
                case 0:
                    return false;
                case 1:
                    if (string.IsNullOrEmpty(pActiveVenue.KeyCardHostName) ||
                        pActiveVenue.KeyCardPortNumber <= 0)
                    {
                        return false;
                    }
                    break;
                case 2:
                    if (string.IsNullOrEmpty(pActiveVenue.KeyCardHostName) ||
                        pActiveVenue.KeyCardPortNumber <= 0 ||
                        string.IsNullOrEmpty(pActiveVenue.KeyCardLicenseCode) ||
                        string.IsNullOrEmpty(pActiveVenue.KeyCardApplicationName) ||
                        string.IsNullOrEmpty(pActiveVenue.KeyCardUserGroup) ||
                        string.IsNullOrEmpty(pActiveVenue.KeyCardUserType))
                    {
                        return false;
                    }
                    break;
                case 3:
                    if (string.IsNullOrEmpty(pActiveVenue.KeyCardHostName) ||
                        pActiveVenue.KeyCardPortNumber < 0 ||
                        string.IsNullOrEmpty(pActiveVenue.KeyCardApplicationName) ||
                        string.IsNullOrEmpty(pActiveVenue.KeyCardUserGroup) ||
                        string.IsNullOrEmpty(pActiveVenue.KeyCardUserType))
                    {
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Cuts the key cards of a guest checked in on the venue's encoder (KeyCardProvider), each over its own
        /// interface: 1 Salto, 2 VingCard Vision, 3 Adel, 4 Miwa, 5 HotelTronix. With none chosen nothing is sent.
        /// </summary>
        public static void CheckInGuestOnEncoder(int pResID)
        {
            // Provider 2 runs CheckInGuest in this class, which repeats the settings and
            // reservation checks itself. Provider 3 also passes the cached interface settings to
            // its handler.
            switch (SdlCache.Interfaces.KeyCardProvider)
            {
                case 1: SuhSaltoCardInterface.CheckInGuest(pResID); break;
                case 2: CheckInGuest(pResID); break;
                case 3: SolberexAdelCardInterface.CheckInGuest(pResID, SdlCache.Interfaces); break;
                case 4: Miwa.CheckInGuest(pResID); break;
                case 5: HotelTronix.CheckInGuest(pResID); break;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Finds the device ID in three steps: the registry value read below under the active
        /// venue's subkey of HKLM\SOFTWARE, then the cached KeyCardDeviceID, then "00" when both
        /// are missing or empty. This method catches nothing, so a CreateSubKey failure for lack of
        /// rights throws to the caller.
        /// </summary>
        private static string getVingCardID()
        {
            string vingCardID = string.Empty;

            // The key is opened read-only and created when absent; only creating it needs write
            // access to HKLM.
            Microsoft.Win32.RegistryKey iciKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString(), false);
            if (iciKey == null) iciKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString());
            if (iciKey != null)
            {
                object iciValue = iciKey.GetValue("VingCardID");
                // A value of any registry type is used through its ToString text.
                if (iciValue != null) vingCardID = iciValue.ToString();
            }

            if (string.IsNullOrEmpty(vingCardID))
            {
                if (string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardDeviceID) == false) vingCardID = SdlCache.Interfaces.KeyCardDeviceID;
            }

            if (string.IsNullOrEmpty(vingCardID)) vingCardID = "00";

            return vingCardID;
        }

        /// <summary>
        /// Returns the registry value read below, converted with Convert.ToBoolean, when it is
        /// present, and otherwise the cached KeyCardTrackOnly setting. Every path overwrites the
        /// initial true. Unlike the device ID lookup, a subkey that cannot be created for lack of
        /// rights is caught here and leads to the cached setting.
        /// </summary>
        private static bool track3Only()
        {
            bool isTrack3Only = true;

            Microsoft.Win32.RegistryKey iciKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString(), false);
            if (iciKey == null)
            {
                try { iciKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString()); }
                catch (UnauthorizedAccessException) { }
                catch (System.Security.SecurityException) { }
            }
            if (iciKey != null)
            {
                
                object iciValue = iciKey.GetValue("VingCardTrack3Only");
                // A DWORD value of 0 gives false and any other number gives true. A string value
                // must read True or False.
                if (iciValue != null) isTrack3Only = Convert.ToBoolean(iciValue);
                else isTrack3Only = SdlCache.Interfaces.KeyCardTrackOnly;
            }
            else isTrack3Only = SdlCache.Interfaces.KeyCardTrackOnly;

            return isTrack3Only;
        }

        /// <summary>
        /// Builds the field list for one function, joins it and sends it through sendDataToSocket.
        /// It returns true only when the reply code is "0", and shows a warning for anything else.
        /// </summary>
        private static bool sendData(JalvaVel.LordaliaWCF.BrameviaReservation pRes, Functions pFunction)
        {
            string result = "";
            string msg = "";

            List<string> data = new List<string>();

            // getFunction's code becomes the first field and selects the branch below. Connect and
            // Disconnect give words that match no branch, so their text is that word alone, which
            // sendDataToSocket does not read.
            data.Add(getFunction(pFunction));
            if (data[0] == "1")
            {
                // sendDataToSocket reads these as fields 1 and 2. Because empty entries are
                // dropped when joining, an empty licence code would shift the application name
                // into field 1; KeyCardActive for provider 2 requires both to be set.
                data.Add(SdlCache.Interfaces.KeyCardLicenseCode);
                data.Add(SdlCache.Interfaces.KeyCardApplicationName);
            }
            else if (data[0] == "3" || data[0] == "4" || data[0] == "5")
            {
                // Codes 3, 4 and 5 all build the encode field list. The copies dialog is shown
                // modally first, and its Copies value is read after it closes. Only code 4 becomes
                // a binary message in sendDataToSocket; 3 and 5 give an empty result there.
                KeyCardCopies iciForm = new KeyCardCopies();
                iciForm.ShowDialog();

                // Each tagged field starts with one letter: R for the product name, T for the user
                // type, F and N for the first contact's names, U for the user group, and D and O
                // for arrival and departure. Besides these there are three fixed literal fields.
                // The empty strings hold list positions but vanish from the joined text.
                data.Add("");
                data.Add("");
                data.Add("semper");
                data.Add("semper");
                data.Add("semper");
                data.Add("");
                data.Add("R" + SdlCache.GetProductName(pRes.ProductID));
                data.Add("");
                data.Add("T" + SdlCache.Interfaces.KeyCardUserType);
                // Contacts must hold at least one entry. This code runs outside the try below, so
                // an exception here reaches the caller.
                data.Add("F" + pRes.Contacts[0].Firstname);
                data.Add("N" + pRes.Contacts[0].Lastname);
                data.Add("");
                data.Add("");
                data.Add("");
                data.Add("");
                data.Add("");
                data.Add("U" + SdlCache.Interfaces.KeyCardUserGroup);
                // Gives the date as yyyyMMdd followed by the time with its colons removed, so an
                // ETA of "14:30" adds "1430". Departure and ETD are handled the same way.
                data.Add("D" + pRes.DateArrival.ToString("yyyyMMdd") + pRes.ETA.Replace(":", ""));
                data.Add("O" + pRes.DateDeparture.ToString("yyyyMMdd") + pRes.ETD.Replace(":", ""));
                string ri = "";
                // For example, ReservationID 57 with track3Only false and 3 copies gives "257",
                // 0x1E, "C3". With track3Only true and one copy, ri stays empty and is dropped.
                // Since ri can contain the separator, it can become two fields in the sent text.
                if (track3Only() == false) ri += "2" + pRes.ReservationID.ToString();
                if (iciForm.Copies > 1)
                {
                    if (string.IsNullOrEmpty(ri) == false) ri += Convert.ToChar(0x1E).ToString();
                    ri += "C" + iciForm.Copies.ToString();
                }
                data.Add(ri);
                data.Add("");

                // Clearing the code drops it from the joined text, so the encode text starts with
                // the first literal field. sendDataToSocket takes the function from its parameter
                // instead.
                data[0] = "";
            }
            else if (data[0] == "6" || data[0] == "7")
            {
                // For codes 6 to 10 the added empty string is dropped when joining, so the text is
                // the code alone. sendDataToSocket sends nothing for these and returns "", which
                // is reported as an unknown result.
                data.Add("");
            }
            else if (data[0] == "8" || data[0] == "9")
            {
                data.Add("");
            }
            else if (data[0] == "10")
            {
                data.Add("");
            }
            else if (data[0] == "12")
            {
                // Code 12 adds the active user's ID and names when SdlCache.ActiveUser is an
                // SdlUser. Otherwise it adds empty strings, which the join drops.
                JalvaVel.LordaliaWCF.SdlUser iciUser = SdlCache.ActiveUser as JalvaVel.LordaliaWCF.SdlUser;
                if (iciUser != null)
                {
                    data.Add(iciUser.UserID.ToString());
                    data.Add(iciUser.Firstname);
                    data.Add(iciUser.Lastname);
                }
                else
                {
                    data.Add("");
                    data.Add("");
                    data.Add("");
                }

                data.Add("");
                data.Add("");
            }

            // Joins all non-empty entries with 0x1E, with no leading or trailing separator. For
            // example, entries "1", "ABC", "" and "App" give "1", 0x1E, "ABC", 0x1E, "App".
            string text = "";
            for (int x = 0; x < data.Count; x++)
            {
                if (data[x].Length > 0)
                {
                    if (text.Length > 0) text += Convert.ToChar(0x1E).ToString();
                    text += data[x];
                }
            }

            // On an exception, result stays "" and the message box shows the exception text, plus
            // any inner exception's text after a blank line.
            try
            {
                result = sendDataToSocket(pFunction, text);
                // Codes arrive as text: "0" to "9" for numbered results, or a field letter naming
                // the field the encoder rejected. For Register and Unregister the text is nRet in
                // decimal, so a negative or multi-digit value falls to the unknown branch.
                if (result == "0")
                {
                    msg = "Command completed successfully";
                }
                else if (result == "1")
                {
                    msg = "Unspecified error";
                }
                else if (result == "2")
                {
                    msg = "Illegal device address";
                }
                else if (result == "3")
                {
                    msg = "Illegal Command Code";
                }
                else if (result == "4")
                {
                    msg = "Room is in use - Someone else is currently carrying out an operation on one of the rooms specified in the Command Message, either via the PMS or directly from the VingCard User Interface";
                }
                else if (result == "5")
                {
                    msg = "Device is busy - The VingCard workstation / unit that was asked to carry out the Command has a user logged in";
                }
                else if (result == "6")
                {
                    msg = "Cannot make more cards for room - The limit for number of guests in a room has been reached. For 2800 this is 5. For other VingCard systems there is no fixed limit";
                }
                else if (result == "7")
                {
                    msg = "Key Code already in use";
                }
                else if (result == "8")
                {
                    msg = "Device time-out - VingCard could not carry out the Command. This might be due to a problem reading from or writing to the encoder";
                }
                else if (result == "9")
                {
                    msg = "Room not occupied - An attempt was made to remove a guest from or add a guest to an unoccupied room";
                }
                else if (result == "R")
                {
                    msg = "Error with R Field or L Field - Either the room does not exist or the syntax is incorrect";
                }
                else if (result == "D")
                {
                    msg = "Error with D Field - Either the date does not exist or the syntax is incorrect";
                }
                else if (result == "O")
                {
                    msg = "Error with O Field - Either the date does not exist or the syntax is incorrect";
                }
                else if (result == "T")
                {
                    msg = "Error with T Field - Either the User Type (also known as Keycard Type) does not exist or the syntax is incorrect";
                }
                else if (result == "U")
                {
                    msg = "Error with U Field - Either the User Group does not exist or the syntax is incorrect";
                }
                else if (result == "J")
                {
                    msg = "Error with J field";
                }
                else if (result == "S")
                {
                    msg = "Error with S field";
                }
                else if (result == "V")
                {
                    msg = "Error with V field";
                }
                else
                {
                    msg = "Unknown Result (" + result + ")";
                }
            }
            catch (Exception ex)
            {
                msg = ex.Message;
                if (ex.InnerException != null) msg = msg + "\n\n" + ex.InnerException.Message;
            }

            // Any result other than "0" shows exactly one warning here before false is returned.
            if (result != "0") MessageBox.Show(msg + " !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return result == "0";
        }

        /// <summary>
        /// PadRight adds NUL characters up to pLength and never shortens, so "AB" with 5 becomes
        /// "AB" plus three NULs, while a 7-character text stays 7 long. setText cuts off any
        /// excess.
        /// </summary>
        private static string addNullText(string pText, int pLength)
        {
            return pText.PadRight(pLength, Convert.ToChar(0x0));
        }

        /// <summary>
        /// Copies a struct through unmanaged memory into a new array of Marshal.SizeOf bytes, which
        /// is the declared struct Size, e.g. 62 for a register message. The unmanaged block is
        /// freed before returning.
        /// </summary>
        private static byte[] StructureToByteArray(object anything)
        {
            int nSize = Marshal.SizeOf(anything);
            IntPtr ptr = Marshal.AllocHGlobal(nSize);

            Marshal.StructureToPtr(anything, ptr, false); // Call Marshal.StructureToPtr - copy the struct into pointer

            byte[] retval = new byte[nSize];
            Marshal.Copy(ptr, retval, 0, nSize);
            Marshal.FreeHGlobal(ptr);

            return retval;
        }

        /// <summary>
        /// Builds a new struct of the same type as anything from the first SizeOf bytes of
        /// rawdatas, ignoring any extra bytes. A shorter array gives null, and unboxing that null
        /// at the casts in sendDataToSocket throws a NullReferenceException, which sendData catches
        /// and shows.
        /// </summary>
        private static object ByteArrayToStructure(byte[] rawdatas, object anything)
        {
            int nSize = Marshal.SizeOf(anything);
            if (nSize > rawdatas.Length) return null;

            // Copy data from byte array to pointer
            IntPtr ptr = Marshal.AllocHGlobal(nSize);
            Marshal.Copy(rawdatas, 0, ptr, nSize);

            // Cast the pointer data to the struct
            object retobj = Marshal.PtrToStructure(ptr, anything.GetType());
            Marshal.FreeHGlobal(ptr);

            // Return new object
            return retobj;
        }

        /// <summary>
        /// Maps each Functions member to its wire code; a value outside the enum gives "".
        /// </summary>
        private static string getFunction(Functions pFunction)
        {
            string code = "";

            switch (pFunction)
            {
                case Functions.Connect:
                    {
                        code = "connect";
                        break;
                    }
                case Functions.Disconnect:
                    {
                        code = "disconnect";
                        break;
                    }
                case Functions.Wait:
                    {
                        code = "wait";
                        break;
                    }
                case Functions.Register:
                    {
                        code = "1";
                        break;
                    }
                case Functions.Unregister:
                    {
                        code = "2";
                        break;
                    }
                case Functions.EncodeLocal:
                    {
                        code = "3";
                        break;
                    }
                case Functions.EncodeRemote:
                    {
                        code = "4";
                        break;
                    }
                case Functions.ReturnKeycode:
                    {
                        code = "5";
                        break;
                    }
                case Functions.GetUsergroups:
                    {
                        code = "6";
                        break;
                    }
                case Functions.GetDefaultUsergroup:
                    {
                        code = "7";
                        break;
                    }
                case Functions.GetKeycardtypes:
                    {
                        code = "8";
                        break;
                    }
                case Functions.GetDefaultKeycardtype:
                    {
                        code = "9";
                        break;
                    }
                case Functions.GetPMSAddress:
                    {
                        code = "10";
                        break;
                    }
                case Functions.ShutdownVision:
                    {
                        code = "11";
                        break;
                    }
                case Functions.VerifyKeycode:
                    {
                        code = "12";
                        break;
                    }
            }
            return code;
        }

        /// <summary>
        /// Maps each Commands member to its one-character code; a value outside the enum gives "".
        /// </summary>
        private static string getCommand(Commands pCommand)
        {
            string code = "";

            switch (pCommand)
            {
                case Commands.CheckInGuest:
                    {
                        code = "A";
                        break;
                    }
                case Commands.CheckOutGuest:
                    {
                        code = "B";
                        break;
                    }
                case Commands.ChangeGuestStatus:
                    {
                        code = "C";
                        break;
                    }
                case Commands.ReplaceGuestCard:
                    {
                        code = "D";
                        break;
                    }
                case Commands.VerifyGuestCard:
                    {
                        code = "E";
                        break;
                    }
                case Commands.ReplaceGuesUserID:
                    {
                        code = "F";
                        break;
                    }
                case Commands.PreCheckInGuest:
                    {
                        code = "G";
                        break;
                    }
                case Commands.AddGuest:
                    {
                        code = "H";
                        break;
                    }
                case Commands.CheckOutOldCheckInNew:
                    {
                        code = "I";
                        break;
                    }
                case Commands.WriteToCard:
                    {
                        code = "W";
                        break;
                    }
                case Commands.CheckOutAll:
                    {
                        code = "!";
                        break;
                    }
            }
            return code;
        }

        /// <summary>
        /// Writes the two fixed sync words, version 1 and the command number. The body size is the
        /// full struct size less the 18 header bytes, e.g. 62 − 18 = 44 for Register.
        /// </summary>
        private static void SetHeader(MessageCommands pCommand, ref SPMSifHdr hdr)
        {
            hdr.ui32Synch1 = 0x55555555;
            hdr.ui32Synch2 = 0xaaaaaaaa;
            hdr.ui16Version = 1;
            hdr.ui32Cmd = (uint)pCommand;

            hdr.ui32BodySize = (uint)GetSize(pCommand);
            hdr.ui32BodySize -= (uint)Marshal.SizeOf(hdr);
        }

        /// <summary>
        /// Returns the marshalled size of the message struct for the three commands that have one,
        /// 62, 22 or 583 bytes, and 0 for every other command.
        /// </summary>
        private static int GetSize(MessageCommands pCommand)
        {
            int size = 0;

            switch (pCommand)
            {
                case MessageCommands.PMSifRegister:
                    {
                        size = Marshal.SizeOf(new SPMSifRegisterMsg());
                        break;
                    }
                case MessageCommands.PMSifUnregister:
                    {
                        size = Marshal.SizeOf(new SPMSifUnregisterMsg());
                        break;
                    }
                case MessageCommands.PMSifEncodeKcdRmt:
                    {
                        size = Marshal.SizeOf(new SPMSifEncodeKcdRmtMsg());
                        break;
                    }
            }
            return size;
        }

        /// <summary>
        /// Connect opens mSocket to the encoder and Disconnect closes it, both giving "0". Register,
        /// Unregister and EncodeRemote go out as their binary message, and the encoder answers with a
        /// message of the same layout: nRet gives the result of Register and Unregister, and the
        /// Status text the result of an encode. Any other function sends nothing and gives "".
        /// </summary>
        private static unsafe string sendDataToSocket(Functions pFunction, string pData)
        {
            string result = "";
            // Register reads the licence code and application name at positions 1 and 2; a missing
            // position becomes an empty field.
            string[] fields = pData.Split(Convert.ToChar(0x1E));

            switch (pFunction)
            {
                case Functions.Connect:
                    {
                        // A new socket is created on each Connect, with the host and port taken
                        // from the cached settings. A failure to connect throws to sendData.
                        mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                        mSocket.Connect(SdlCache.Interfaces.KeyCardHostName, SdlCache.Interfaces.KeyCardPortNumber);
                        result = "0";
                        break;
                    }
                case Functions.Disconnect:
                    {
                        if (mSocket != null)
                        {
                            // Shutdown ends both directions before Close releases the socket.
                            // Calling Disconnect with no socket still gives "0".
                            mSocket.Shutdown(SocketShutdown.Both);
                            mSocket.Close();
                            mSocket = null;
                        }
                        result = "0";
                        break;
                    }
                case Functions.Register:
                    {
                        // The text is "1", the licence code and the application name.
                        SPMSifRegisterMsg msg = new SPMSifRegisterMsg();
                        SetHeader(MessageCommands.PMSifRegister, ref msg.Header);
                        setText(msg.szLisence, 20, fields.Length > 1 ? fields[1] : "");
                        setText(msg.szApplName, 20, fields.Length > 2 ? fields[2] : "");
                        // The reply is read to the length of the sent message and unpacked into
                        // the same struct type, so every field, nRet included, now holds the
                        // encoder's bytes.
                        msg = (SPMSifRegisterMsg)ByteArrayToStructure(sendMessage(StructureToByteArray(msg)), msg);
                        result = msg.nRet.ToString();
                        break;
                    }
                case Functions.Unregister:
                    {
                        SPMSifUnregisterMsg msg = new SPMSifUnregisterMsg();
                        SetHeader(MessageCommands.PMSifUnregister, ref msg.Header);
                        msg = (SPMSifUnregisterMsg)ByteArrayToStructure(sendMessage(StructureToByteArray(msg)), msg);
                        result = msg.nRet.ToString();
                        break;
                    }
                case Functions.EncodeRemote:
                    {
                        // The whole field text goes into Data; the encoder writes its result code
                        // into Status.
                        SPMSifEncodeKcdRmtMsg msg = new SPMSifEncodeKcdRmtMsg();
                        SetHeader(MessageCommands.PMSifEncodeKcdRmt, ref msg.Header);
                        setText(msg.Data, 512, pData);
                        msg = (SPMSifEncodeKcdRmtMsg)ByteArrayToStructure(sendMessage(StructureToByteArray(msg)), msg);
                        // Reads exactly three Status bytes as text, then trims trailing NULs, so
                        // "0" followed by two NULs gives "0".
                        result = new string((sbyte*)msg.Status, 0, 3).TrimEnd(Convert.ToChar(0x0));
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Writes the text into a fixed field, padded with NUL and cut at the field length.
        /// </summary>
        private static unsafe void setText(byte* pField, int pLength, string pText)
        {
            // Encoding.ASCII turns characters outside ASCII into '?', so there is one byte per
            // character. The loop copies exactly pLength bytes, so a 25-character licence keeps
            // only its first 20, with no NUL after them.
            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(addNullText(pText, pLength));
            for (int i = 0; i < pLength; i++) pField[i] = bytes[i];
        }

        /// <summary>
        /// Sends one message on mSocket and reads the reply until it is as long as the message or
        /// the encoder closes the connection.
        /// </summary>
        private static byte[] sendMessage(byte[] pMessage)
        {
            mSocket.Send(pMessage);

            // The reply buffer matches the sent length, because the encoder answers with the same
            // layout.
            byte[] reply = new byte[pMessage.Length];
            int received = 0;
            while (received < reply.Length)
            {
                int count = mSocket.Receive(reply, received, reply.Length - received, SocketFlags.None);
                // Receive returns 0 once the peer has closed the connection. The loop stops, and
                // the array is shrunk to what arrived, which ByteArrayToStructure then rejects as
                // too short.
                if (count <= 0) break;
                received += count;
            }
            if (received < reply.Length) Array.Resize(ref reply, received);
            return reply;
        }
        


        #endregion

    }
}
