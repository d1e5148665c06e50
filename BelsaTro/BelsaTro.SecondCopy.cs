/*
 * Sends guest check-in data to a key card system and describes fixed-size binary messages for it.
 * CheckInGuest checks the reservation and venue, then drives sendData through Connect, Register,
 * EncodeRemote, Unregister and Disconnect, stopping early only when Connect or Register fails.
 * sendData turns each Functions value into a code with getFunction and builds a field list joined
 * by character 30. It passes that text to sendDataToSocket and maps the reply to message box text.
 * Settings come from the venue record and from per-venue values under HKLM. The explicit-layout
 * structs, SetHeader, GetSize and the marshalling helpers define a binary header and message
 * bodies.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.SemperWCF;
using System.Runtime.InteropServices;
using Microsoft.Win32;

namespace BelsaTro
{
    public partial class BelsaTro
    {
        /// <summary>
        /// Command kinds whose one-character codes come from getCommand, e.g. CheckInGuest is "A"
        /// and CheckOutAll is "!".
        /// </summary>
        private enum Commands : int
        {
            CheckInGuest = 0,
            CheckOutGuest = 1,
            ChangeGuestStatus = 2,
            ReplaceGuestCard = 3,
            VerifyGuestCard = 4,
            ReplaceGuesUserID = 5,
            PreCheckInGuest = 6,
            AddGuest = 7,
            CheckOutOldCheckInNew = 8,
            WriteToCard = 9,
            CheckOutAll = 10
        }
        /// <summary>
        /// Operations sendData can perform. getFunction turns Connect, Disconnect and Wait into
        /// words, and every later member into the MessageCommands number two below its own value,
        /// so Register (3) becomes "1" and VerifyKeycode (14) becomes "12".
        /// </summary>
        private enum Functions : int
        {
            Connect = 0,
            Disconnect = 1,
            Wait = 2,
            Register = 3,
            Unregister = 4,
            EncodeLocal = 5,
            EncodeRemote = 6,
            ReturnKeycode = 7,
            GetUsergroups = 8,
            GetDefaultUsergroup = 9,
            GetKeycardtypes = 10,
            GetDefaultKeycardtype = 11,
            GetPMSAddress = 12,
            ShutdownVision = 13,
            VerifyKeycode = 14
        }
        /// <summary>
        /// Numeric identifiers that SetHeader writes into MessageHeader.ui32Cmd; the same numbers
        /// appear as text in the first field built by sendData.
        /// </summary>
        private enum MessageCommands : int
        {
            PMSifRegister = 1,//Register
            PMSifUnregister = 2,//Unregister
            PMSifEncodeKcdLcl = 3,//Encode card to local encoder
            PMSifEncodeKcdRmt = 4,//Encode card to remote encoder
            PMSifReturnKcdLcl = 5,//Returns keycode from the encoder
            PMSifGetUserGroups = 6,//Get A list of UserGroups available for selection
            PMSifGetDefUserGroup = 7,//Get The default UserGroup available for this extension
            PMSifGetKeycardTypes = 8,//Get A list of KeycardTypes available for selection
            PMSifGetDefKeycardType = 9,//Get The default Keycardtype available for this extension
            PMSifGetAddress = 10,//Returns the remote host name and port number
            PMSifShutdownVision = 11,//Notifies VisionLauncher to Shutdown communication with the PMS
            PMSIfVerifyKcdLcl = 12//Verifies the Key Card
        }


        /// <summary>
        /// Packed 18-byte header: two 4-byte values, a 2-byte version, then the 4-byte command at
        /// offset 10 directly after the ushort, and the 4-byte body size at offset 14.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 18)]
        unsafe struct MessageHeader                  // размер 18 байт
        {
            [FieldOffset(0)]
            public uint ui32Synch1;         // идентификатор блока (1)
            [FieldOffset(4)]
            public uint ui32Synch2;         // идентификатор блока (2)
            [FieldOffset(8)]
            public ushort ui16Version;       // Версия протокола
            [FieldOffset(10)]
            public uint ui32Cmd;            // индентификатор функции
            [FieldOffset(14)]
            public uint ui32BodySize;       // длина блока данных
        }

        /// <summary>
        /// Register message: 18-byte header, two 20-byte text fields and a 4-byte result,
        /// 18+20+20+4 = 62 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 62)]
        unsafe struct SPMSifRegisterMsg           // тип функции PMSifRegister
        {                             // размер сообщения 62 байтами
            [FieldOffset(0)]
            public MessageHeader Header;          // хедер сообщения
            [FieldOffset(18)]
            public fixed byte szLisence[20];      // код авторизации на вызов функций   
            [FieldOffset(38)]
            public fixed byte szApplName[20];     // имя приложения-клиента
            [FieldOffset(58)]
            public int ReturnCode;                  // возвращаемое значение
        };

        /// <summary>
        /// Unregister message: the header plus a 4-byte result, 18+4 = 22 bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 22)]
        unsafe struct SPMSifUnregisterMsg           // тип функции PMSifUnregister
        {                               // размер сообщения 22 байта
            [FieldOffset(0)]
            public MessageHeader Header;          // хедер сообщения
            [FieldOffset(18)]
            public int ReturnCode;                  // возвращаемое значение
        };

        /// <summary>
        /// Remote-encode message. The offsets run 18, 19, 531, 534, 537, 541, 551 and 567, and the
        /// last 16-byte field ends at 583, the declared size.
        /// </summary>
        [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 583)]
        unsafe struct SPMSifEncodeKcdRmtMsg           // тип функции PMSifEncodeKcdRmt
        {
            [FieldOffset(0)]
            public MessageHeader Header;              // хедер сообщения 
            [FieldOffset(18)]
            public fixed byte Flag[1];
            [FieldOffset(19)]
            public fixed byte RoomData[512];          // Данные, которые записываются на карту
            [FieldOffset(531)]
            public fixed byte Date[3];
            [FieldOffset(534)]
            public fixed byte Time[3];
            [FieldOffset(537)]
            public fixed byte Debug[4];          // Debug Version
            [FieldOffset(541)]
            public fixed byte OperatorId[10];        // идентификатор пользователя инициализирующего процесс
            [FieldOffset(551)]
            public fixed byte szOpFirst[16];     // Имя пользователя, инициализирующего процесс  (REG1)
            [FieldOffset(567)]
            public fixed byte szOpLast[16];      // Фамилия пользователя, инициализирующего процесс  (REG2)
        };


        /// <summary>
        /// Static, so this one socket field is shared by every caller of the class.
        /// </summary>
        private static System.Net.Sockets.Socket mSocket;
        
        public BelsaTro()
        {
            
        }

        /// <summary>
        /// Returns silently on a non-positive ID, an inactive key card setup or a reservation that
        /// does not load. Otherwise it runs the connect, register, encode, unregister and
        /// disconnect sequence.
        /// </summary>
        public static void CheckInGuest(int pResID, SdlVenueInfo pActiveVenue)
        {
            if (pResID <= 0)
                return;
            if (!KeyCardActive(pActiveVenue))
                return;

            BrameviaReservation lRes = SdlDB.DBServer.LoadReservation1(pResID);
            // A loaded reservation whose ReservationID is 0 or less is treated like a missing one.
            if (lRes == null || lRes.ReservationID <= 0)
                return;

            // Register is tried only after Connect succeeds, and encoding only after Register
            // succeeds. Each failing step has already shown its own message box inside sendData.
            if (sendData(lRes, Functions.Connect, pActiveVenue))
            {
                if (sendData(lRes, Functions.Register, pActiveVenue))
                {
                    // The results of these three calls are ignored, so Unregister and Disconnect
                    // are still sent when encoding fails.
                    sendData(lRes, Functions.EncodeRemote, pActiveVenue);
                    sendData(lRes, Functions.Unregister, pActiveVenue);
                    sendData(lRes, Functions.Disconnect, pActiveVenue);
                }
            }
        }

        /// <summary>
        /// Decides from KeyCardProvider whether key cards can be used for the venue. A null
        /// argument falls back to the active venue from the database.
        /// </summary>
        public static bool KeyCardActive(SdlVenueInfo pActiveVenue = null)
        {
            if(pActiveVenue == null)
                pActiveVenue = SdlDB.DBServer.GetActiveVenue();
            switch(pActiveVenue.KeyCardProvider)
            {
                // Provider 0 turns key cards off whatever the other settings are.
                case 0:
                    return false;
                // Provider 1 needs only a host name and a port above zero.
                case 1:
                    if (string.IsNullOrEmpty(pActiveVenue.KeyCardHostName) ||
                        pActiveVenue.KeyCardPortNumber <= 0)
                    {
                        return false;
                    }
                    break;
                // Provider 2 also needs a license code, application name, user group and user
                // type.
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
                // Provider 3 needs no license code and accepts port 0, because only a negative
                // port fails here.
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
            // Reached by providers 1 to 3 that pass their checks, and by any other provider value,
            // which is not checked at all.
            return true;
        }
 
        /// <summary>
        /// Reads the ID as text from the venue's HKLM key, whose name ends in ActiveVenueID. The
        /// result is "00" when the value is absent, which includes a key that was just created.
        /// </summary>
        private static string getVingCardID()
        {
            string rtn = "00";
            RegistryKey key;
            // Opened read-only, since only GetValue is used afterwards.
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Semper\\LO"+SdlCache.ActiveVenueID.ToString(), false);
            if(key == null)
                key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString());
            if (key != null)
            {
                object keyValue0 = key.GetValue("VingCardID");
                if (keyValue0 != null)
                    rtn = keyValue0.ToString();
            }
            return rtn;
        }
        /// <summary>
        /// Reads a boolean from the same venue key. The default true is kept when the key cannot be
        /// opened or created, or when the value is absent.
        /// </summary>
        private static bool track3Only()
        {
            bool rtn = true;
            RegistryKey key;
            key = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString(), false);
            if (key == null)
            {
                // Creating a key under HKLM can be refused for lack of rights. Both refusal
                // exceptions are caught and leave key null, so the default is returned.
                try
                {
                    key = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString());
                }
                catch (UnauthorizedAccessException)
                {
                    key = null;
                }
                catch (System.Security.SecurityException)
                {
                    key = null;
                }
            }
            if (key != null)
            {
                object keyValue0 = key.GetValue("VingCardTrack3Only");
                // Convert.ToBoolean accepts a DWORD, where zero is false, or the strings "True"
                // and "False". Other text throws FormatException out of this method.
                if (keyValue0 != null)
                    rtn = Convert.ToBoolean(keyValue0);
            }
            return rtn;
        }
        /// <summary>
        /// Builds the message text for one function and hands it to sendDataToSocket. It returns
        /// true only when the reply is "0"; any other reply or an exception is shown in a message
        /// box. The encode codes expect pRes.Contacts to hold at least one contact.
        /// </summary>
        private static bool sendData(BrameviaReservation pRes, Functions pFunction, SdlVenueInfo pActiveVenue)
        {
            string sResult = "";
            string sMessage = "";
            List<string> Data = new List<string>();


            //Header Line
            Data.Add(getFunction(pFunction));
            // Register sends the code followed by the license code and the application name, e.g.
            // "1", license and name joined by character 30.
            if (Data[0].ToString() == "1")      //Register
            {
                Data.Add(pActiveVenue.KeyCardLicenseCode);
                Data.Add(pActiveVenue.KeyCardApplicationName);
            }
            else if (Data[0].ToString() == "3" ||       //EncodeLocal
                Data[0].ToString() == "4" ||        //EncodeRemote
                Data[0].ToString() == "5") //Retrun Keycode
            {
                // The copies dialog is modal, so building the message waits until the user closes
                // it.
                KeyCardCopies lCopies = new KeyCardCopies();
                lCopies.ShowDialog();

                // Entries without a letter tag are sent as given, and empty entries are dropped
                // when joining, so only filled fields go out.
                Data.Add("");   //A - TransactionCode
                Data.Add("");   //B - Request Response
                Data.Add("semper"); //O - Original Application
                Data.Add("semper"); //M - Name of the front desk employee who originated the keycard
                Data.Add("semper"); //AA - Name of the front desk employee who last modified the keycard
                Data.Add("");   //L - Assign Lock
                Data.Add("R" + SdlCache.GetProductName(pRes.ProductID));   //R - Guest Room 
                Data.Add("");   //S - Issue Sequence number
                Data.Add("T" + pActiveVenue.KeyCardUserType); //T - Card Type Number
                Data.Add("F" + pRes.Contacts[0].Firstname);   //F - First Name
                Data.Add("N" + pRes.Contacts[0].Lastname);   //N - Last Name
                Data.Add("");   //J - Magnetic Stripe Encoded on the keycard
                Data.Add("");   //EE - EndCode2Name Is only used when Loading a Key into the Keycard Manager
                Data.Add("");   //FF - BeginCode2Name Is only used when Loading a Key into the Keycard Manager
                Data.Add("");   //2 - Text
                Data.Add("");   //H - Card Information
                Data.Add("U" + pActiveVenue.KeyCardUserGroup);   //U - User group
                // Date plus time with the colons removed: an ETA of "14:00" gives yyyyMMdd
                // followed by "1400".
                Data.Add("D" + pRes.DateArrival.ToString("yyyyMMdd") + pRes.ETA.Replace(":", ""));   //D - Access Begins Date And Time
                Data.Add("O" + pRes.DateDeparture.ToString("yyyyMMdd") + pRes.ETD.Replace(":", ""));   //O - Access Ends Date And Time

                // Text field example: with track3Only false and ReservationID 42, three copies
                // give "242", character 30, "C3". With track3Only true and one copy it stays empty
                // and is dropped.
                string lString = "";
                if (!track3Only())
                    lString += "2" + pRes.ReservationID.ToString();  //2/3Text
                if (lCopies.Copies > 1)
                {
                    if (!string.IsNullOrEmpty(lString))
                        lString += Convert.ToChar(30).ToString();
                    lString += "C" + lCopies.Copies;  //2/3Text
                }
                Data.Add(lString);
                Data.Add("");   //X - Minibar Posting Code
                // Clearing the code makes the join skip it, so encode messages start with the
                // first filled field instead of "3", "4" or "5".
                Data[0] = "";   //Clear the command
                //Clear first value so command code is not sent
            }
            else if (Data[0].ToString() == "6" || Data[0].ToString() == "7" || 
                Data[0].ToString() == "8" || Data[0].ToString() == "9")   
            {
                // The empty entry is dropped by the join, so these requests carry only their code.
                Data.Add("");   //EMPTY MESSAGG
            }
            else if (Data[0].ToString() == "10")
            {//PMSifGetAddress
                Data.Add("");   //EMPTY MESSAGG
            }
            else if (Data[0].ToString() == "12")
            {//PMSIfVerifyKcdLcl
                // Without an active user the three fields are empty and dropped, which leaves only
                // the code.
                SdlUser lUser = SdlCache.ActiveUser;
                if (lUser != null)
                {
                    Data.Add(lUser.UserID.ToString());    //K - Employee ID
                    Data.Add(lUser.Firstname);    //F - First Name
                    Data.Add(lUser.Lastname);    //N - Last Name
                }
                else
                {
                    Data.Add("");    //K - Employee ID
                    Data.Add("");    //F - First Name
                    Data.Add("");    //N - Last Name
                }
                Data.Add("");    //Z - Verify Card Info
                Data.Add("");    //EMPTY MESSAGE
            }
                
            // Joins non-empty entries with character 30 between them, e.g. "1", "", "app" becomes
            // "1", character 30, "app". An empty value is skipped entirely, so the values after it
            // move up one place.
            string lString0 = "";
            for (int i = 0; i < Data.Count; i++)
            {
                if (Data[i].ToString().Length > 0)      //Skip empty data
                {
                    if (lString0.Length > 0)        //seperate values by 30
                        lString0 += Convert.ToChar(30).ToString();
                    lString0 += Data[i].ToString();
                }
            }

            try
            {
                // The reply is compared as text. Digits 0 to 9 and the letters R, D, O, T, U, J, S
                // and V have fixed messages, and anything else is reported with its raw value.
                sResult = sendDataToSocket(pFunction, lString0, pActiveVenue);
                if (sResult == "0")
                {
                    sMessage = "Command completed successfully";
                }
                else if (sResult == "1")
                {
                    sMessage = "Unspecified error";
                }
                else if (sResult == "2")
                {
                    sMessage = "Illegal device address";
                }
                else if (sResult == "3")
                {
                    sMessage = "Illegal Command Code";
                }
                else if (sResult == "4")
                {
                    sMessage = "Room is in use - Someone else is currently carrying out an operation on one of the rooms specified in the Command Message, either via the PMS or directly from the VingCard User Interface";
                }
                else if (sResult == "5")
                {
                    sMessage = "Device is busy - The VingCard workstation / unit that was asked to carry out the Command has a user logged in";
                }
                else if (sResult == "6")
                {
                    sMessage = "Cannot make more cards for room - The limit for number of guests in a room has been reached. For 2800 this is 5. For other VingCard systems there is no fixed limit";
                }
                else if (sResult == "7")
                {
                    sMessage = "Key Code already in use";
                }
                else if (sResult == "8")
                {
                    sMessage = "Device time-out - VingCard could not carry out the Command. This might be due to a problem reading from or writing to the encoder";
                }
                else if (sResult == "9")
                {
                    sMessage = "Room not occupied - An attempt was made to remove a guest from or add a guest to an unoccupied room";
                }
                else if (sResult == "R")
                {
                    sMessage = "Error with R Field or L Field - Either the room does not exist or the syntax is incorrect";
                }
                else if (sResult == "D")
                {
                    sMessage = "Error with D Field - Either the date does not exist or the syntax is incorrect";
                }
                else if (sResult == "O")
                {
                    sMessage = "Error with O Field - Either the date does not exist or the syntax is incorrect";
                }
                else if (sResult == "T")
                {
                    sMessage = "Error with T Field - Either the User Type (also known as Keycard Type) does not exist or the syntax is incorrect";
                }
                else if (sResult == "U")
                {
                    sMessage = "Error with U Field - Either the User Group does not exist or the syntax is incorrect";
                }
                    
                else if (sResult == "J")
                {
                    sMessage = "Error with J field";
                }
                else if (sResult == "S")
                {
                    sMessage = "Error with S field";
                }
                else if (sResult == "V")
                {
                    sMessage = "Error with V field";
                }
                else
                {
                    sMessage = "Unknown Result (" + sResult + ")";
                }
            }
            catch (Exception ex)
            {
                // An exception leaves sResult empty, so it is shown below and the method returns
                // false.
                sMessage = ex.Message;
                if (ex.InnerException != null)
                    sMessage += "\n\n" + ex.InnerException.Message;
            }
            // Unknown replies and caught exceptions both reach this box, because neither equals
            // "0".
            if(sResult != "0")
                MessageBox.Show(sMessage + " !", "Semper",  MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            return (sResult == "0");
        }

        /// <summary>
        /// Pads with NUL characters up to pLength, e.g. ("ab", 4) gives "ab" plus two NULs. Longer
        /// text comes back unchanged, and a null pText throws.
        /// </summary>
        private static string addNullText(string pText, int pLength)
        {
            return pText.PadRight(pLength, Convert.ToChar(0));
        }
        
        /// <summary>
        /// Copies a marshalled structure into a new byte array through a temporary unmanaged buffer
        /// of Marshal.SizeOf bytes, e.g. an SPMSifRegisterMsg gives 62 bytes.
        /// </summary>
        private static byte[] StructureToByteArray(object anything)
        {
            int rawsize = Marshal.SizeOf(anything);
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.StructureToPtr(anything, buffer, false);
            byte[] rawdatas = new byte[rawsize];
            Marshal.Copy(buffer, rawdatas, 0, rawsize);
            Marshal.FreeHGlobal(buffer);
            return rawdatas;
        }
        /// <summary>
        /// Reverses StructureToByteArray. anything supplies only the type and size; a shorter array
        /// returns null, and extra bytes are ignored.
        /// </summary>
        private static object ByteArrayToStructure(byte[] rawdatas, object anything)
        {
            int rawsize = Marshal.SizeOf(anything);
            if (rawsize > rawdatas.Length)
                return null;
            IntPtr buffer = Marshal.AllocHGlobal(rawsize);
            Marshal.Copy(rawdatas, 0, buffer, rawsize);
            object retobj = Marshal.PtrToStructure(buffer, anything.GetType());
            Marshal.FreeHGlobal(buffer);
            return retobj;
        }

        /// <summary>
        /// A value outside the enum falls through the switch and gives an empty string.
        /// </summary>
        private static string getFunction(Functions pFunction)
        {
            string sFunc = "";
            switch (pFunction)
            {
                case Functions.Connect:
                    sFunc = "connect";
                    break;
                case Functions.Disconnect:
                    sFunc = "disconnect";
                    break;
                case Functions.Wait:
                    sFunc = "wait";
                    break;
                case Functions.Register:
                    sFunc = "1";
                    break;
                case Functions.Unregister:
                    sFunc = "2";
                    break;
                case Functions.EncodeLocal:
                    sFunc = "3";
                    break;
                case Functions.EncodeRemote:
                    sFunc = "4";
                    break;
                case Functions.ReturnKeycode:
                    sFunc = "5";
                    break;
                case Functions.GetUsergroups:
                    sFunc = "6";
                    break;
                case Functions.GetDefaultUsergroup:
                    sFunc = "7";
                    break;
                case Functions.GetKeycardtypes:
                    sFunc = "8";
                    break;
                case Functions.GetDefaultKeycardtype:
                    sFunc = "9";
                    break;
                case Functions.GetPMSAddress:
                    sFunc = "10";
                    break;
                case Functions.ShutdownVision:
                    sFunc = "11";
                    break;
                case Functions.VerifyKeycode:
                    sFunc = "12";
                    break;
            }
            return sFunc;
        }
        /// <summary>
        /// Maps each Commands member to its one-character code; a value outside the enum gives an
        /// empty string.
        /// </summary>
        private static string getCommand(Commands pCommand)
        {
            string sFunc = "";
            switch (pCommand)
            {
                case Commands.CheckInGuest:
                    sFunc = "A";
                    break;
                case Commands.CheckOutGuest:
                    sFunc = "B";
                    break;
                case Commands.ChangeGuestStatus:
                    sFunc = "C";
                    break;
                case Commands.ReplaceGuestCard:
                    sFunc = "D";
                    break;
                case Commands.VerifyGuestCard:
                    sFunc = "E";
                    break;
                case Commands.ReplaceGuesUserID:
                    sFunc = "F";
                    break;
                case Commands.PreCheckInGuest:
                    sFunc = "G";
                    break;
                case Commands.AddGuest:
                    sFunc = "H";
                    break;
                case Commands.CheckOutOldCheckInNew:
                    sFunc = "I";
                    break;
                case Commands.WriteToCard:
                    sFunc = "W";
                    break;
                case Commands.CheckOutAll:
                    sFunc = "!";
                    break;
            }
            return sFunc;
        }
        /// <summary>
        /// Fills a header for pCommand: fixed constants in both Synch fields, version 1, the
        /// command number, and a body size equal to the whole message size minus the 18-byte
        /// header, e.g. Register gives 62 - 18 = 44.
        /// </summary>
        private static void SetHeader(MessageCommands pCommand, ref MessageHeader hdr)
        {
            hdr.ui32Synch1 = 0x55555555;
            hdr.ui32Synch2 = 0xAAAAAAAA;
            hdr.ui16Version = 0x0001;
            hdr.ui32Cmd = (uint) pCommand;  //функция
            hdr.ui32BodySize = (uint) GetSize(pCommand);	//размер
            hdr.ui32BodySize = (hdr.ui32BodySize - (uint) Marshal.SizeOf(hdr));
        }
        /// <summary>
        /// Returns the marshalled size of the message struct for the three commands that have one
        /// here (62, 22 and 583 bytes), and 0 for every other command.
        /// </summary>
        private static int GetSize(MessageCommands pCommand)
        {
            int sData = 0;
            switch (pCommand)
            {
                case MessageCommands.PMSifRegister:
                    sData = Marshal.SizeOf(new SPMSifRegisterMsg());  //размер
                    break;
                case MessageCommands.PMSifUnregister:
                    sData = Marshal.SizeOf(new SPMSifUnregisterMsg());	//размер
                    break;
                case MessageCommands.PMSifEncodeKcdRmt:
                    sData = Marshal.SizeOf(new SPMSifEncodeKcdRmtMsg());	//размер
                    break;
            }
            return sData;
        }

    }
}
