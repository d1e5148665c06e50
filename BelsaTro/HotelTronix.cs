/*
 * Sends a key-card request for a reservation to a lock system over TCP and acts on the reply.
 * CheckInGuest checks the reservation and the duplicate rule, gets a terminal ID from the registry
 * or configuration, and opens a socket. sendData builds pipe-separated fields, convertDataToBytes
 * frames them with 0x02, 0x03 and an XOR checksum, and sendSocketData sends and logs them. The
 * reply is polled through getSocketData, which turns control bytes into text tokens via GetString,
 * until "ETX" arrives or 15 seconds pass. A status of "0" sets the reservation's KeyCardCreated
 * column, and any other status shows a message box.
 */
using JalvaVel;
using JalvaVel.LordaliaWCF;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;

namespace BelsaTro
{
    /// <summary>
    /// Holds no fields and every member is static. Each CheckInGuest call opens and disposes its
    /// own socket, so calls share no connection state.
    /// </summary>
    public class HotelTronix
    {
        /// <summary>
        /// Runs one full key-card request: guards, terminal lookup, connect, send, wait for the
        /// reply and act on its status code. It returns quietly on a non-positive ID, when
        /// BelsaTro.KeyCardActive() returns false, when no reservation is found or when the
        /// terminal ID is empty. The last cannot happen with getHotelTronixCardID, which falls back
        /// to "00".
        /// </summary>
        public static void CheckInGuest(int pResID)
        {
            if (pResID <= 0)
                return;
            if (!BelsaTro.KeyCardActive())
                return;

            // A null reservation and one whose ReservationID is not positive both end the call
            // without any message.
            BrameviaReservation res = SdlDB.DBServer.LoadReservation1(pResID);
            if (res == null || res.ReservationID <= 0)
                return;

            // When duplicates are not allowed, a reservation already flagged KeyCardCreated is
            // refused with a message. When they are allowed, the request goes on and sendData puts
            // "G" instead of "I" in its second field.
            if (!SdlCache.Interfaces.AllowDuplicateKeyCards)
            {
                if (res.KeyCardCreated)
                {
                    MessageBox.Show("Re-cut of key cards not permitted.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return;
                }
            }

            // The registry value comes first, then the configured device ID, then "00". The result
            // starts the first request field.
            string terminalID = getHotelTronixCardID();
            if (string.IsNullOrEmpty(terminalID))
                return;

            // The using block disposes the socket on every path. Connect is not wrapped in a try,
            // so a refused connection raises out of this method, while send errors are caught and
            // logged inside sendSocketData.
            using (Socket mySocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                mySocket.Connect(SdlCache.Interfaces.KeyCardHostName, SdlCache.Interfaces.KeyCardPortNumber);

                sendData(mySocket, res, terminalID);
                string sData = string.Empty;
                // The stopwatch starts after sending, so the 15000 ms limit covers only the wait
                // for the reply.
                Stopwatch sw = new Stopwatch();
                sw.Start();
                // Polls without blocking on the calling thread. It collects chunks until an ETX
                // token arrives or gives up after 15000 ms. If sendData sent nothing, for example because
                // the contact was missing, the full 15 s is spent here.
                while (sData.IndexOf("ETX") < 0)
                {
                    // getSocketData decodes the whole 1024-byte buffer, so the bytes past the
                    // received length come back as '\0' characters. Trimming them keeps that
                    // padding out of the text gathered across chunks.
                    sData += getSocketData(mySocket, 1024).TrimEnd('\0');
                    if (sw.ElapsedMilliseconds >= 15000)
                        break;
                }
                sw.Stop();

                // A result without ETX means the lock system did not reply in time. Nothing is shown to
                // the user and the booking is not marked.
                if (sData.IndexOf("ETX") >= 0)
                {
                    // Worked example: a reply of byte 0x02, the digits "00030" and byte 0x03
                    // becomes "STX00030ETX" in GetString. Cutting at ETX and removing STX leaves
                    // "00030", dropping the first four characters leaves "0", and that field
                    // selects the success case. Anything after the first ETX is discarded.
                    sData = sData.Substring(0, sData.IndexOf("ETX"));
                    sData = sData.Replace("STX", "").Replace("ETX", "");
                    // A reply of fewer than four characters gives an empty string. Splitting it
                    // yields one empty field, which falls to the "Unknown error" case.
                    sData = sData.Length >= 4 ? sData.Substring(4) : string.Empty;
                    // Only the first field is read, and any further pipe-separated fields are
                    // ignored.
                    string[] sFields = sData.Split('|');
                    if (sFields != null && sFields.Length > 0)
                    {
                        switch (sFields[0])
                        {
                            // On status "0" the flag is written only if it is not yet set, so a
                            // re-cut for an already flagged reservation issues no update. The SQL
                            // is built by concatenating the integer ID with the value from
                            // SdlDB.SQLBoolean.
                            case "0":
                                if (res.KeyCardCreated == false)
                                {
                                    string sSQL = "UPDATE SdReservations SET KeyCardCreated=" + SdlDB.SQLBoolean(true) + " WHERE ReservationID = " + res.ReservationID.ToString();
                                    SdlDB.DBServer.SetDataSet1(sSQL);
                                }
                                break;
                            // Every non-zero code only shows a message and leaves the reservation
                            // unchanged. Code 9 and any code not listed fall to the default
                            // message.
                            case "1":
                                MessageBox.Show("Unconfirmed error", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                break;
                            case "2":
                                MessageBox.Show("Wrong (invalid) destination address", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                break;
                            case "3":
                                MessageBox.Show("Invalid command code", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                break;
                            case "4":
                                MessageBox.Show("Room is occupied", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                break;
                            case "5":
                                MessageBox.Show("Wrong COMM or Encoder is busy", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                break;
                            case "6":
                                MessageBox.Show("Invalid room number", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                break;
                            case "7":
                                MessageBox.Show("Key code already exits", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                break;
                            case "8":
                                MessageBox.Show("Encoder waiting overtime", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                break;
                            case "10":
                                MessageBox.Show("Invalid time", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                break;
                            case "11":
                                MessageBox.Show("Client end not connected", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                break;
                            case "12":
                                MessageBox.Show("Wrong communication from the client end", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                break;
                            default:
                                MessageBox.Show("Unknown error", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the terminal ID for the active venue from HKLM under SOFTWARE\Semper\LO followed
        /// by the venue ID. For example, venue 7 reads SOFTWARE\Semper\LO7.
        /// </summary>
        private static string getHotelTronixCardID()
        {
            string terminalID = string.Empty;

            // Opened read-only, so reading an existing key needs no write access to HKLM.
            Microsoft.Win32.RegistryKey Semper = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString(), false);
            // A missing key is created, which needs write access to HKLM, and an exception from
            // CreateSubKey is not caught here. The new key holds no value, so the fallbacks below
            // apply.
            if (Semper == null)
                Semper = Microsoft.Win32.Registry.LocalMachine.CreateSubKey("SOFTWARE\\Semper\\LO" + SdlCache.ActiveVenueID.ToString());
            if (Semper != null)
            {
                object value = Semper.GetValue("HotelTronixCardID");
                if (value != null)
                    terminalID = value.ToString();
            }

            // The registry value wins even over a configured KeyCardDeviceID. An empty or missing
            // value passes on to KeyCardDeviceID, and if that is empty too the result is "00", so
            // the method never returns an empty string.
            if (string.IsNullOrEmpty(terminalID) && !string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardDeviceID))
                terminalID = SdlCache.Interfaces.KeyCardDeviceID;
            if (string.IsNullOrEmpty(terminalID))
                terminalID = "00";

            return terminalID;
        }
       
        /// <summary>
        /// Maps a failure reply to a message box. A null or empty reply, or one without "RER", is
        /// reported as no response; otherwise the single character at index 8 picks the message. A
        /// reply containing "RER" must therefore be at least nine characters long, or Substring
        /// throws.
        /// </summary>
        private static void checkForFailureNotice(string pData)
        {
            if (string.IsNullOrEmpty(pData) || !pData.Contains("RER"))
            {
                MessageBox.Show("No response received by PC!\n\nPlease try again", "Semper", MessageBoxButtons.OK, MessageBoxIcon.None);
            }
            else
            {
                switch (pData.Substring(8, 1))
                {
                    case "1":
                        MessageBox.Show("In use initiated by terminal !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.None);
                        break;
                    case "2":
                        MessageBox.Show("In use initiated by PC !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.None);
                        break;
                    case "3":
                        MessageBox.Show("In use initiated by PMS !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.None);
                        break;
                    case "4":
                        MessageBox.Show("Failure in terminal !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.None);
                        break;
                    case "5":
                        MessageBox.Show("No response from terminal !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.None);
                        break;
                    case "6":
                        MessageBox.Show("Failure in text (failure in text ID or terminal ID) !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.None);
                        break;
                    case "7":
                        MessageBox.Show("Failure in text integrity !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.None);
                        break;
                    default:
                        MessageBox.Show("Unknown failure !", "Semper", MessageBoxButtons.OK, MessageBoxIcon.None);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the request text from the reservation and passes it to sendSocketData. The loop
        /// runs its four cases in order, so the fields are always added as terminal, command
        /// letter, "R" plus product name, "N" plus surname, then arrival and departure.
        /// </summary>
        private static void sendData(Socket pSocket, BrameviaReservation res, string pTerminalID)
        {
            List<string> keyCardData = new List<string>();

            for (int i = 1; i <= 4; i++)
            {
                switch (i)
                {
                    case 1:
                        // The terminal ID is followed by "03", so the default "00" gives the field
                        // "0003".
                        keyCardData.Add(pTerminalID + "03");
                        break;
                    case 2:
                        // "G" is used when the reservation is already flagged KeyCardCreated,
                        // otherwise "I".
                        if (res.KeyCardCreated)
                            keyCardData.Add("G");
                        else
                            keyCardData.Add("I");
                        break;
                    case 3:
                        keyCardData.Add("R" + SdlCache.GetProductName(res.ProductID));
                        break;
                    case 4:
                        SdlContact contact = SdlCache.GetContact(res.ContactID);
                        if (contact == null)
                            return;
                        string surname = contact.Lastname;
                        // Surnames longer than 30 characters are cut to their first 30.
                        if (surname.Length > 30)
                            surname = surname.Substring(0, 30);
                        keyCardData.Add("N" + surname);
                        // Dates are formatted yyyyMMdd and the time has its colons removed, so an
                        // ETA of "14:00" adds "1400" right after the eight date digits.
                        keyCardData.Add("D" + res.DateArrival.ToString("yyyyMMdd") + res.ETA.Replace(":", string.Empty));
                        keyCardData.Add("O" + res.DateDeparture.ToString("yyyyMMdd") + res.ETD.Replace(":", string.Empty));
                        break;
                }
            }

            string sendString = string.Empty;
            // Non-empty fields are joined with "|", but a separator is added only from index 2 on,
            // so the first two fields run together. With terminal "00" the text starts "0003I|R"
            // followed by the product name, then "|N" and the surname, and so on. Empty fields are
            // skipped without a separator.
            for (int i = 0; i < keyCardData.Count; i++)
            {
                if (keyCardData[i].ToString().Length > 0)
                {
                    if (i > 1)
                        sendString += "|";

                    sendString += keyCardData[i].ToString();
                }
            }
            // The markers are literal text here. convertDataToBytes later replaces them with the
            // bytes 0x02 and 0x03.
            sendString = "<STX>" + sendString.Trim() + "<ETX>";

            sendSocketData(pSocket, sendString);
        }

        /// <summary>
        /// Converts the framed text to bytes, sends them and logs both the text and the bytes.
        /// Conversion and send errors are logged and swallowed, so CheckInGuest goes on to wait for
        /// a reply either way. The request log line is written even after a failure, in which case
        /// its byte list is empty.
        /// </summary>
        private static void sendSocketData(Socket pSocket, string pData)
        { 
            string bytesSent = string.Empty;
            try
            {
                byte[] sendBytes = convertDataToBytes(pData);
                pSocket.Send(sendBytes);
                // Each byte is appended as its decimal value with no separator, so 0x02 followed
                // by '0' (48) logs as "248".
                for (int i = 0 ; i < sendBytes.Length; i++)
                    bytesSent += sendBytes[i].ToString();
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, SdlDB.LogType.HotelTronix);
            }
            SdlDB.WriteLog("RequestData: " + pData + " - " + bytesSent, SdlDB.LogType.HotelTronix);

        }

        /// <summary>
        /// The checksum is the XOR of every byte from index 1 on, so the first byte is skipped.
        /// Example: 0x02 0x41 0x03 gives 0x41 ^ 0x03 = 0x42. Null, empty or one-byte input gives 0.
        /// </summary>
        private static byte GetBCC(byte[] inputStream)
        {
            byte bcc = 0;    /* BCC initial val shall be 0 */
            if (inputStream != null && inputStream.Length > 0)
            {
                for (int i = 1; i < inputStream.Length; i++)
                {
                    bcc ^= inputStream[i];
                }
            }
            return bcc;
        }

        /// <summary>
        /// Copies the UTF-16 code units of the string as raw bytes, two per character, in the
        /// machine's byte order. On a little-endian machine "A" becomes 0x41 0x00, so a caller that
        /// takes only the first byte gets the character's low byte.
        /// </summary>
        private static byte[] GetBytes(string str)
        {
            byte[] bytes = new byte[str.Length * sizeof(char)];
            Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Returns an empty string at once when no bytes are waiting, which lets the caller poll.
        /// Receive errors are logged and also yield an empty string.
        /// </summary>
        private static string getSocketData(Socket pSocket, int pLength)
        { 
            string sData = string.Empty;
            try
            {
                if (pSocket.Available > 0)
                {
                    int size = 0;

                    byte[] rcvBytes = new byte[1024];
                    // Reads at most 1024 bytes per call. A longer reply arrives over later calls,
                    // which the caller makes until the ETX token arrives.
                    size = pSocket.Receive(rcvBytes);
                    // The whole buffer is decoded, not just the size bytes received. Because the
                    // array is new on each call, the unused tail is zero bytes, which become '\0'
                    // characters that CheckInGuest trims.
                    sData = GetString(rcvBytes);
                    SdlDB.WriteLog("ResponseData: " + sData, SdlDB.LogType.HotelTronix);
                }
            }
            catch (Exception e)
            {
                SdlDB.WriteLog(e, SdlDB.LogType.HotelTronix);
            }

            return sData;
        }

        /// <summary>
        /// Decodes byte by byte: 2, 3, 6 and 15 become the text tokens "STX", "ETX", "ACK" and
        /// "NAK", and every other byte becomes one ASCII character. Bytes above 127 become '?'
        /// under Encoding.ASCII. Because the tokens are plain text, the letters "ETX" received as
        /// data read the same as byte 0x03.
        /// </summary>
        private static string GetString(byte[] bytes)
        {
            string sBytes = string.Empty;

            List<byte> bytesToConvert = new List<byte>();
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == 2)
                    sBytes += "STX";
                else if (bytes[i] == 3)
                    sBytes += "ETX";
                else if (bytes[i] == 6)
                    sBytes += "ACK";
                else if (bytes[i] == 15)
                    sBytes += "NAK";
                else
                {
                    byte[] singleByte = { bytes[i] };
                    sBytes += Encoding.ASCII.GetString(singleByte);
                }
            }
            return sBytes;
        }

        /// <summary>
        /// Prepends "STX", "ETX" and "ACK" in that fixed order when "02", "03" or "06" appear
        /// anywhere in the input, whatever their position. It then removes "00" pairs, repeating
        /// until none are left, so "0003" becomes "03". The rest goes through GetBytes and ASCII
        /// decoding, so on a little-endian machine each remaining character is followed by a '\0'.
        /// </summary>
        private static string GetASCIIString(string pBytestring)
        {
            string sBytes = string.Empty;
            if (pBytestring.Contains("02"))
                sBytes += "STX";
            if (pBytestring.Contains("03"))
                sBytes += "ETX";
            if (pBytestring.Contains("06"))
                sBytes += "ACK";
            while (pBytestring.Contains("00"))
                pBytestring = pBytestring.Replace("00", string.Empty);
            sBytes += Encoding.ASCII.GetString(GetBytes(pBytestring));

            return sBytes;
        }

        /// <summary>
        /// Maps each character to bytes from a fixed table and returns them in order. Characters
        /// not in the table add nothing, and null or empty input gives an empty list. Cases either
        /// pack two values into one byte through createByte or add a byte followed by the two
        /// GetBytes bytes of a letter.
        /// </summary>
        private static List<byte> convertASCIIBytes(string pData)
        {
            List<byte> bytes = new List<byte>() ;
            if (string.IsNullOrEmpty(pData))
                return bytes;

            for (int i = 0 ; i < pData.Length ; i ++)
            {
                switch (pData.Substring(i, 1))
                {
                    case "!":
                        // createByte(0x02, 1) packs to the single byte 0x21.
                        bytes.Add(createByte(0x02, 1));
                        break;
                    case @"#":
                        bytes.Add(createByte(0x02, 3));
                        break;
                    case @"$":
                        bytes.Add(createByte(0x02, 4));
                        break;
                    case @"%":
                        bytes.Add(createByte(0x02, 5));
                        break;
                    case "&":
                        bytes.Add(createByte(0x02, 6));
                        break;
                    case @"(":
                        bytes.Add(createByte(0x02, 8));
                        break;
                    case @")":
                        bytes.Add(createByte(0x02, 9));
                        break;
                    case @"*":
                        // A negative lower value makes createByte use the first byte of
                        // GetBytes("A"), which is 0x41 on a little-endian machine, giving 0x41 |
                        // 0x20 = 0x61.
                        bytes.Add(createByte(0x02, -1 , "A"));
                        break;
                    case @"+":
                        // These cases add the packed byte and then 0x02 and the two GetBytes
                        // bytes, four bytes in all.
                        bytes.Add(createByte(0x02, -1, "B"));
                        bytes.Add(0x02);
                        bytes.AddRange(GetBytes("B"));
                        break;
                    case @",":
                        bytes.Add(createByte(0x02, -1, "C"));
                        bytes.Add(0x02);
                        bytes.AddRange(GetBytes("C"));
                        break;
                    case "-":
                        // GetBytes adds two bytes per letter, so these cases add three bytes: 0x02
                        // plus the letter's two bytes.
                        bytes.Add(0x02);
                        bytes.AddRange(GetBytes("D"));
                        break;
                    case @".":
                        bytes.Add(0x02);
                        bytes.AddRange(GetBytes("E"));
                        break;
                    case @"/":
                        bytes.Add(0x02);
                        bytes.AddRange(GetBytes("F"));
                        break;
                    case @"0":
                        // A lower value of 0 is not above zero, so createByte reads the empty
                        // default string instead, gets 0 and returns just 0x30.
                        bytes.Add(createByte(0x03, 0));
                        break;
                    case @"1":
                        bytes.Add(createByte(0x03, 1));
                        break;
                    case @"2":
                        bytes.Add(0x03);
                        bytes.Add(0x02);
                        break;
                    case @"3":
                        bytes.Add(0x03);
                        bytes.Add(0x03);
                        break;
                    case @"4":
                        bytes.Add(0x03);
                        bytes.Add(0x04);
                        break;
                    case @"5":
                        bytes.Add(0x03);
                        bytes.Add(0x05);
                        break;
                    case @"6":
                        bytes.Add(0x03);
                        bytes.Add(0x06);
                        break;
                    case @"7":
                        bytes.Add(0x03);
                        bytes.Add(0x07);
                        break;
                    case @"8":
                        bytes.Add(0x03);
                        bytes.Add(0x08);
                        break;
                    case @"9":
                        bytes.Add(0x03);
                        bytes.Add(0x09);
                        break;
                    case @":":
                        bytes.Add(0x03);
                        bytes.AddRange(GetBytes("A"));
                        break;
                    case @";":
                        bytes.Add(0x03);
                        bytes.AddRange(GetBytes("B"));
                        break;
                    case @"<":
                        bytes.Add(0x03);
                        bytes.AddRange(GetBytes("C"));
                        break;
                    case @"=":
                        bytes.Add(0x03);
                        bytes.AddRange(GetBytes("D"));
                        break;
                    case @">":
                        bytes.Add(0x03);
                        bytes.AddRange(GetBytes("E"));
                        break;
                    case @"?":
                        bytes.Add(0x03);
                        bytes.AddRange(GetBytes("F"));
                        break;
                    case @"@":
                        bytes.Add(0x04);
                        bytes.Add(0x00);
                        break;
                    case @"A":
                        bytes.Add(0x04);
                        bytes.Add(0x01);
                        break;
                    case @"B":
                        bytes.Add(0x04);
                        bytes.Add(0x02);
                        break;
                    case @"C":
                        bytes.Add(createByte(0x04, 3));
                        break;
                    case @"D":
                        bytes.Add(0x04);
                        bytes.Add(0x04);
                        break;
                    case @"E":
                        bytes.Add(createByte(0x04, 5));
                        break;
                    case @"F":
                        bytes.Add(0x04);
                        bytes.Add(0x06);
                        break;
                    case @"G":
                        bytes.Add(0x04);
                        bytes.Add(0x07);
                        break;
                    case @"H":
                        bytes.Add(0x04);
                        bytes.Add(0x08);
                        break;
                    case @"I":
                        bytes.Add(0x04);
                        bytes.Add(0x09);
                        break;
                    case @"J":
                        bytes.Add(0x04);
                        bytes.AddRange(GetBytes("A"));
                        break;
                    case @"K":
                        bytes.Add(0x04);
                        bytes.AddRange(GetBytes("B"));
                        break;
                    case @"L":
                        bytes.Add(0x04);
                        bytes.AddRange(GetBytes("C"));
                        break;
                    case @"M":
                        bytes.Add(0x04);
                        bytes.AddRange(GetBytes("D"));
                        break;
                    case @"N":
                        bytes.Add(0x04);
                        bytes.AddRange(GetBytes("E"));
                        break;
                    case @"O":
                        bytes.Add(0x04);
                        bytes.AddRange(GetBytes("F"));
                        break;
                    case @"P":
                        bytes.Add(0x05);
                        bytes.Add(0x00);
                        break;
                    case @"Q":
                        bytes.Add(0x05);
                        bytes.Add(0x01);
                        break;
                    case @"R":
                        bytes.Add(0x05);
                        bytes.Add(0x02);
                        break;
                    case @"S":
                        bytes.Add(createByte(0x05, 3));
                        break;
                    case @"T":
                        bytes.Add(0x05);
                        bytes.Add(0x04);
                        break;
                    case @"U":
                        bytes.Add(0x05);
                        bytes.Add(0x05);
                        break;
                    case @"V":
                        bytes.Add(0x05);
                        bytes.Add(0x06);
                        break;
                    case @"W":
                        bytes.Add(0x05);
                        bytes.Add(0x07);
                        break;
                    case @"X":
                        bytes.Add(0x05);
                        bytes.Add(0x08);
                        break;
                    case @"Y":
                        bytes.Add(0x05);
                        bytes.Add(0x09);
                        break;
                    case @"Z":
                        bytes.Add(0x05);
                        bytes.AddRange(GetBytes("A"));
                        break;
                    case @"[":
                        bytes.Add(0x05);
                        bytes.AddRange(GetBytes("B"));
                        break;
                    case "¥":
                        bytes.Add(0x05);
                        bytes.AddRange(GetBytes("C"));
                        break;
                    case "]":
                        bytes.Add(0x05);
                        bytes.AddRange(GetBytes("D"));
                        break;
                    case @"^":
                        bytes.Add(0x05);
                        bytes.AddRange(GetBytes("E"));
                        break;
                    case "_":
                        bytes.Add(0x05);
                        bytes.AddRange(GetBytes("F"));
                        break;
                    case @"‘":
                        bytes.Add(0x06);
                        bytes.Add(0x00);
                        break;
                    case @"a":
                        bytes.Add(0x06);
                        bytes.Add(0x01);
                        break;
                    case @"b":
                        bytes.Add(0x06);
                        bytes.Add(0x02);
                        break;
                    case @"c":
                        bytes.Add(0x06);
                        bytes.Add(0x03);
                        break;
                    case @"d":
                        bytes.Add(0x06);
                        bytes.Add(0x04);
                        break;
                    case @"e":
                        bytes.Add(0x06);
                        bytes.Add(0x05);
                        break;
                    case @"f":
                        bytes.Add(0x06);
                        bytes.Add(0x06);
                        break;
                    case @"g":
                        bytes.Add(0x06);
                        bytes.Add(0x07);
                        break;
                    case @"h":
                        bytes.Add(0x06);
                        bytes.Add(0x08);
                        break;
                    case @"i":
                        bytes.Add(0x06);
                        bytes.Add(0x09);
                        break;
                    case @"j":
                        bytes.Add(0x06);
                        bytes.AddRange(GetBytes("A"));
                        break;
                    case @"k":
                        bytes.Add(0x06);
                        bytes.AddRange(GetBytes("B"));
                        break;
                    case @"l":
                        bytes.Add(0x06);
                        bytes.AddRange(GetBytes("C"));
                        break;
                    case @"m":
                        bytes.Add(0x06);
                        bytes.AddRange(GetBytes("D"));
                        break;
                    case @"n":
                        bytes.Add(0x06);
                        bytes.AddRange(GetBytes("E"));
                        break;
                    case @"o":
                        bytes.Add(0x06);
                        bytes.AddRange(GetBytes("F"));
                        break;
                    case @"p":
                        bytes.Add(0x07);
                        bytes.Add(0x00);
                        break;
                    case @"q":
                        bytes.Add(0x07);
                        bytes.Add(0x01);
                        break;
                    case @"r":
                        bytes.Add(0x07);
                        bytes.Add(0x02);
                        break;
                    case @"s":
                        bytes.Add(0x07);
                        bytes.Add(0x03);
                        break;
                    case @"t":
                        bytes.Add(0x07);
                        bytes.Add(0x04);
                        break;
                    case @"u":
                        bytes.Add(0x07);
                        bytes.Add(0x05);
                        break;
                    case @"v":
                        bytes.Add(0x07);
                        bytes.Add(0x06);
                        break;
                    case @"w":
                        bytes.Add(0x07);
                        bytes.Add(0x07);
                        break;
                    case @"x":
                        bytes.Add(0x07);
                        bytes.Add(0x08);
                        break;
                    case @"y":
                        bytes.Add(0x07);
                        bytes.Add(0x09);
                        break;
                    case @"z":
                        bytes.Add(0x07);
                        bytes.AddRange(GetBytes("A"));
                        break;
                    case @"{":
                        bytes.Add(0x07);
                        bytes.AddRange(GetBytes("B"));
                        break;
                    case @"|":
                        bytes.Add(0x07);
                        bytes.AddRange(GetBytes("C"));
                        break;
                    case @"}":
                        bytes.Add(0x07);
                        bytes.AddRange(GetBytes("D"));
                        break;
                    case @"￣":
                        bytes.Add(0x07);
                        bytes.AddRange(GetBytes("E"));
                        break;
                    default:
                        break;
                }
            }
            return bytes;
        }

        /// <summary>
        /// Packs two values into one byte. The lower part is pLowerBits when it is above zero,
        /// otherwise the first byte of GetBytes(pLowerBits2), or 0 for an empty string; the upper
        /// value is shifted left four bits and ORed in. Example: (0x03, 5) gives 0x05 | 0x30 =
        /// 0x35.
        /// </summary>
        private static byte createByte(int pUpperBits, int pLowerBits, string pLowerBits2 = "")
        {
            byte result = 0;
            if (pLowerBits > 0)
                result = (byte)pLowerBits;
            else
            {
                byte[] lowerBytes = GetBytes(pLowerBits2);
                result = (lowerBytes != null && lowerBytes.Length > 0 ? lowerBytes[0] : (byte)0);
            }

            // An upper value above 0x0F loses bits in the shift and cast, and a lower part of 0x10
            // or more overlaps the shifted bits.
            result = (byte)(result | (byte)(pUpperBits << 4));
            return result;
        }

        /// <summary>
        /// Turns the marked-up text into a framed request. Bytes 0x00 0x06 come first if "<ACK>" is
        /// present, then 0x02, the ASCII text, 0x03 and the checksum.
        /// </summary>
        private static byte[] convertDataToBytes(string pData)
        {
            // Null or empty input yields an empty array, so sendSocketData then sends zero bytes.
            if (string.IsNullOrEmpty(pData))
                return new byte[0];

            List<byte> bytes;
            List<byte> bytesEnd = new List<byte>();

            bytes = new List<byte>();

            if (pData.Contains("<ACK>"))
            {
                pData = pData.Replace("<ACK>", string.Empty);
                bytes.Add(0);
                bytes.Add(0x06);
            }

            // The test looks for "STX" but removes only the bracketed "<STX>". The 0x02 byte is
            // added right after any ACK prefix.
            if (pData.Contains("STX"))
            {
                pData = pData.Replace("<STX>", string.Empty);
                bytes.Add(createByte(0 , 2));
            }

            if (pData.Contains("ETX"))
            {
                // Text from "<ETX>" on is dropped. The 0x03 byte is held in bytesEnd so it lands
                // after the ASCII text. The bracketed form is required whenever "ETX" occurs,
                // since IndexOf otherwise returns -1 and Substring throws.
                pData = pData.Substring(0, pData.IndexOf("<ETX>"));
                bytesEnd.Add(createByte(0, 3));
            }

            // Encoding.ASCII turns each non-ASCII character, such as an accented letter in a
            // surname, into '?'.
            bytes.AddRange(System.Text.Encoding.ASCII.GetBytes(pData));

            bytes.AddRange(bytesEnd);
            // Worked example: "<STX>A<ETX>" gives 0x02 0x41 0x03, and GetBCC skips the first byte,
            // so the appended checksum is 0x41 ^ 0x03 = 0x42. With the ACK prefix the skipped byte
            // is the leading 0x00, so 0x06 and 0x02 enter the checksum.
            bytes.Add(GetBCC(bytes.ToArray()));
            return bytes.ToArray();
        }
    }
}
