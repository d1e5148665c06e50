/*
 * Drives a networked key-card encoder to cut a guest card for one reservation. CheckInGuest checks
 * the reservation and settings, then opens a TCP connection. It sends a command frame and waits up
 * to 15 seconds for a reply whose character before "ETX" is "0". Only then does it send the issue
 * frame from sendIssueRequest, ask the user to place the card, and wait again for a "PIC" or "RER"
 * result. Outgoing text uses "STX", "ETX" and "ACK" tokens, which convertDataToBytes turns into
 * control bytes plus an XOR check byte. Incoming bytes go back into those tokens through
 * GetString, so both directions share one textual form.
 */
using System;

using System.Net.Sockets;
using System.Collections.Generic;

using JalvaVel;
using System.Text;
using System.Windows.Forms;
using JalvaVel.LordaliaWCF;
using System.Linq;
using System.Diagnostics;

namespace BelsaTro
{
    /// <summary>
    /// Holds no instance state; every member that does work is static and reads its settings from
    /// SdlCache and SdlDB.
    /// </summary>
    public class Miwa
    {
        #region "  constructors  "
        /// <summary>
        /// Nothing is initialised here, and CheckInGuest can be called without creating an
        /// instance.
        /// </summary>
        public Miwa()
        {
        }
        #endregion

        #region "  static methods  "
        /// <summary>
        /// Blocks the calling thread for the whole exchange: up to two 15-second polling waits,
        /// plus modal message boxes between them. Each failure reaches the user as a message box or
        /// ends in a silent return; no result is passed back to the caller.
        /// </summary>
        public static void CheckInGuest(int pResID)
        {
            if (pResID <= 0) return;       //invalid reservation record ID

            if (!BelsaTro.KeyCardActive()) return;      //not enabled

            BrameviaReservation res = SdlDB.DBServer.LoadReservation1(pResID);
            if (res == null || res.ReservationID <= 0) return;      //failed to load

            // Checked before any network traffic, so a refused re-cut never opens the socket. The
            // flag it reads is set only at the success case further down, and only under the same
            // setting.
            if (!SdlCache.Interfaces.AllowDuplicateKeyCards && res.KeyCardCreated == true)
            {
                MessageBox.Show("Re-cut of key cards not permitted.", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            //Get our ID
            string strMiwaCardID = getMiwaCardID();
           
            // The using block disposes the socket on every exit, including the early returns after
            // a failure notice. Connect sits outside any try, so a refused or unreachable host
            // throws to the caller.
            using (Socket clientSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
            {
                //connect
                clientSocket.Connect(SdlCache.Interfaces.KeyCardHostName, SdlCache.Interfaces.KeyCardPortNumber);

                //send message
                sendSocketData(clientSocket, "STX" + "CES" + strMiwaCardID + "ETX");
                
                // Starting empty guarantees the loop body runs at least once, because an empty
                // string never contains "ETX".
                string strRequestData = string.Empty;
                Stopwatch stopwatch = new Stopwatch();
                stopwatch.Start();
                // Each pass replaces strRequestData with that pass's read and does not append to
                // it. getSocketData returns empty when no bytes are pending, so the loop spins on
                // polling until a read contains "ETX" or the 15-second check breaks out.
                while (!strRequestData.Contains("ETX"))
                {
                    //receive message
                    strRequestData = getSocketData(clientSocket, 7);
                    // On timeout strRequestData may be empty. In that case no ACK is sent, IndexOf
                    // below returns -1, the status check fails, and the user sees the "No
                    // response" notice.
                    if (stopwatch.ElapsedMilliseconds >= 15000)
                        break;
                }
                stopwatch.Stop();
                // Reset zeroes the elapsed time so the second wait, started again further down,
                // gets its own full 15 seconds instead of inheriting the time already spent.
                stopwatch.Reset();

                // The ACK goes out for any non-empty reply, including one that fails the status
                // check on the next lines.
                if (!string.IsNullOrEmpty(strRequestData)) sendSocketData(clientSocket, "ACK");

                // Finds the first "ETX" token. The character just before it is the status, so a
                // decoded reply ending "...RES...0ETX" followed by its check byte passes. A "1" in
                // that place, or no "RES" at all, goes to checkForFailureNotice.
                int intIndex = strRequestData.IndexOf("ETX");
                // intIndex <= 0 also rules out a missing token (-1) and a token at position 0,
                // which has no preceding character and would make Substring(-1, 1) throw.
                if (!strRequestData.Contains("RES") || intIndex <= 0 || strRequestData.Substring(intIndex - 1, 1) != "0")    //0 = CES Command OK
                {
                    // A reply that has "RES" but a non-zero status contains no "RER", so
                    // checkForFailureNotice reports it as "No response received".
                    checkForFailureNotice(strRequestData);
                    return;
                }

                //Send issue request..
                sendIssueRequest(clientSocket, res, strMiwaCardID);
                //Place Card

                MessageBox.Show("Place keycard on keycard device to cut keycard", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);

                // strRequestData is cleared so leftovers from the first exchange cannot satisfy
                // the "PIC" or "RER" tests below.
                strRequestData = string.Empty;
                stopwatch.Start();
                // Same polling pattern as the first wait. It stops on the first read containing
                // "PIC" or "RER", or after 15 seconds measured from the restart just above.
                while (true)
                {
                    //receive message
                    strRequestData = getSocketData(clientSocket, 8);
                    // "PIC" is tested before "RER", so a read holding both is treated as the
                    // result message.
                    if (strRequestData.Contains("PIC"))
                        break;
                    if (strRequestData.Contains("RER"))
                        break;
                    if (stopwatch.ElapsedMilliseconds >= 15000)
                        break;
                }
                stopwatch.Stop();

                if (!string.IsNullOrEmpty(strRequestData)) sendSocketData(clientSocket, "ACK");

                // Both an "RER" reply and a timeout land here. checkForFailureNotice tells them
                // apart by whether "RER" is present.
                if (!strRequestData.Contains("PIC"))
                {
                    checkForFailureNotice(strRequestData);
                    return;
                }

                //Success..  Other values are for error codes
                switch (strRequestData.Substring(8, 1))
                {
                    // Only this case records anything. The other codes leave KeyCardCreated
                    // unchanged, so a failed cut can be retried even when duplicates are off.
                    case "0":
                        MessageBox.Show("Successfully Completed!", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.None);
                        // The flag is written only when duplicates are disallowed, which mirrors
                        // the refusal check at the top; with duplicates allowed the column is
                        // never touched.
                        if (!SdlCache.Interfaces.AllowDuplicateKeyCards)
                        {
                            // The reservation ID comes from the loaded record as an integer, and
                            // SdlDB.SQLBoolean supplies the database's form of true.
                            string strSQL = "UPDATE SdReservations SET KeyCardCreated=" + SdlDB.SQLBoolean(true) + " WHERE ReservationID = " + res.ReservationID.ToString();
                            SdlDB.DBServer.SetDataSet1(strSQL);
                        }
                        break;
                    case "1":
                        MessageBox.Show("Failed to write!", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        break;
                    case "2":
                        MessageBox.Show("Card is stuck!", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        break;
                    case "3":
                        MessageBox.Show("Time out!", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        break;
                    case "9":
                        MessageBox.Show("Other failures!", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        break;
                    // Any code other than 0 to 3 or 9, including a non-digit character, falls
                    // through to the same message as "9".
                    default:
                        MessageBox.Show("Other failures!", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        break;
                }
            }
        }

        /// <summary>
        /// Resolves the terminal ID in a fixed order: the per-venue registry value "MiwaCardID",
        /// then the configured KeyCardDeviceID, then "00". The result is never null or empty, so
        /// callers can concatenate it straight into a frame.
        /// </summary>
        private static string getMiwaCardID()
        {
            //Get ID from registry
            string strMiwaCardID = string.Empty;

            // The ID is stored per venue under HKLM and opened for reading. If the key is missing
            // it is created, which needs write access to HKLM.
            Microsoft.Win32.RegistryKey rKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Lordalia\LO" + SdlCache.ActiveVenueID.ToString(), false);
            if (rKey == null)
                rKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Lordalia\LO" + SdlCache.ActiveVenueID.ToString());

            // rKey may still be null if creating the key failed. The registry step is then skipped
            // and the fallbacks below decide the ID.
            if (rKey != null)
            {
                object objMiwaCardID = rKey.GetValue("MiwaCardID");
                // A freshly created key has no value yet, so objMiwaCardID is null and the ID
                // stays empty for the fallbacks.
                if (objMiwaCardID != null) strMiwaCardID = objMiwaCardID.ToString();
            }

            // The configured device ID is used only when the registry gave nothing. A registry
            // value, once set, takes priority over the configuration.
            if (string.IsNullOrEmpty(strMiwaCardID) && !string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardDeviceID))
                strMiwaCardID = SdlCache.Interfaces.KeyCardDeviceID;

            if (string.IsNullOrEmpty(strMiwaCardID))
                strMiwaCardID = "00";

            return strMiwaCardID;
        }

        /// <summary>
        /// Turns a failed reply into one message box. An empty reply and any reply lacking "RER",
        /// such as a first-stage reply with a non-zero status, both give the "No response" text.
        /// Only "RER" replies are decoded further by their status character.
        /// </summary>
        private static void checkForFailureNotice(string pData)
        {
            // Any non-empty reply comes from the 1024-byte decode, so when "RER" is present the
            // Substring(8, 1) below cannot run past the end.
            if (string.IsNullOrEmpty(pData) || !pData.Contains("RER"))
            {
                MessageBox.Show("No response received by PC!\n\nPlease try again", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.None);
                return;
            }

            // Reads the same index-8 position used for the "PIC" result, with its own set of
            // meanings; digits other than 1 to 7 fall to "Unknown failure".
            switch (pData.Substring(8, 1))
            {
                case "1":
                    MessageBox.Show("In use initiated by terminal !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.None);
                    break;
                case "2":
                    MessageBox.Show("In use initiated by PC !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.None);
                    break;
                case "3":
                    MessageBox.Show("In use initiated by PMS !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.None);
                    break;
                case "4":
                    MessageBox.Show("Failure in terminal !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.None);
                    break;
                case "5":
                    MessageBox.Show("No response from terminal !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.None);
                    break;
                case "6":
                    MessageBox.Show("Failure in text (failure in text ID or terminal ID) !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.None);
                    break;
                case "7":
                    MessageBox.Show("Failure in text integrity !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.None);
                    break;
                default:
                    MessageBox.Show("Unknown failure !", "Lordalia", MessageBoxButtons.OK, MessageBoxIcon.None);
                    break;
            }
        }

        /// <summary>
        /// Builds the card-issue frame as one fixed-order string and sends it on the
        /// already-connected socket. It must follow a first exchange that returned status "0";
        /// CheckInGuest keeps that order.
        /// </summary>
        private static void sendIssueRequest(Socket pSocket, BrameviaReservation res, string pTerminalID)
        { 
            //CES check-in..  issue card..
            string strData = "STXDIC";

            // pTerminalID is inserted as given, with no padding or trimming, so its length sets
            // the offset of every later field.
            strData += pTerminalID;
            strData += "1";             //1=CD, 2=Discount Coupon, 3=Voucher

            //Guest Area
            strData += "GA";
            // Dates use a two-digit year, month and day, six digits each, with no separators.
            strData +=              res.DateArrival.ToString("yyMMdd");
            // A time such as "14:30" becomes "1430". A null or empty time adds nothing, so the
            // departure date directly follows the arrival date.
            strData += string.IsNullOrEmpty(res.StartTime) ? string.Empty : res.StartTime.Replace(":", string.Empty);
            strData +=              res.DateDeparture.ToString("yyMMdd");
            strData += string.IsNullOrEmpty(res.EndTime) ? string.Empty : res.EndTime.Replace(":", string.Empty);
            string strProductName = SdlCache.GetProductName(res.ProductID);

            // Forces the product name to exactly 8 characters: longer names are cut to their first
            // 8, and shorter ones are left-padded with '0'. For example "Suite" becomes "000Suite"
            // and "DeluxeRoom1" becomes "DeluxeRo".
            if (strProductName.Length > 8) strProductName = strProductName.Substring(0, 8);
            while (strProductName.Length < 8) strProductName = "0" + strProductName;
            strData += strProductName;

            // The same scratch string is rebuilt for each filler block: 40 '0', then 32 '0', then
            // 40 'N', then 37 '0' after the two-character key number.
            string strBillutil = string.Empty;  //1-40 All 0000 when CD
            while (strBillutil.Length < 40) strBillutil += "0";
            strData += strBillutil;
            
            strBillutil = string.Empty;   //1-32 All 0000 when CD
            while (strBillutil.Length < 32) strBillutil += "0";
            strData += strBillutil;

            // The comment's 0->N, 1->Y maps bit values to letters; this block sends all 40
            // positions as N.
            strBillutil = string.Empty;  //0->N ; 1->Y
            while (strBillutil.Length < 40) strBillutil += "N";
            strData += strBillutil;
            strData += "01";              //Key Number
            strBillutil = string.Empty;
            while (strBillutil.Length < 37) strBillutil += "0";
            strData += strBillutil;
            //End Guest Area

            string strUserID = SdlCache.ActiveUserID.ToString();
            while (strUserID.Length < 6) strUserID = "0" + strUserID;
            // The user ID is left-padded with '0' to at least six digits, so 42 becomes "000042".
            // An ID longer than six digits is sent in full and not trimmed.
            strData += strUserID;           //Sent User ID
            strData += "0000";              //Spare

            // The trailing "ETX" marks the frame end. convertDataToBytes cuts the text at the
            // first "ETX" it finds, so no field before it may contain those three letters.
            strData += "ETX";

            sendSocketData(pSocket, strData);
        }

        /// <summary>
        /// Converts the token string to bytes, sends them, and logs both forms. Conversion or send
        /// errors are logged and swallowed, so callers carry on as if the frame went out.
        /// </summary>
        private static void sendSocketData(Socket pSocket, string pData)
        {
            // The debug text joins each byte's decimal value with no separator: bytes 2, 65, 3 log
            // as "2653". A failure before the loop leaves it empty.
            string strDebugData = string.Empty;
            try
            {
                byte[] arrBytes = convertDataToBytes(pData);
                pSocket.Send(arrBytes);

                for (int i = 0; i < arrBytes.Length; i++)
                    strDebugData += arrBytes[i].ToString();
            }
            catch (Exception exc)
            {
                SdlDB.WriteLog(exc, SdlDB.LogType.Miwa);
            }

            // Written after the try/catch, so the request is logged on success and on failure
            // alike.
            SdlDB.WriteLog("RequestData: " + pData + " - " + strDebugData, SdlDB.LogType.Miwa);
        }

        /// <summary>
        /// XORs every byte except the first. For a frame starting with STX this leaves STX out and
        /// includes ETX. For example {0x02, 0x41, 0x03} gives 0x41 ^ 0x03 = 0x42, and the ACK frame
        /// {0x00, 0x06} gives 0x06. Null or empty input returns 0.
        /// </summary>
        private static byte GetBCC(byte[] inputStream)
        {
            Byte bcc = 0;
            if (inputStream != null)
            {
                if (inputStream.Length != 0)
                {
                    for (int index = 1; index < inputStream.Length; index++)
                    {
                        bcc ^= inputStream[index];
                    }
                }
            }
            return bcc;
        }

        /// <summary>
        /// Copies the raw in-memory UTF-16 code units, two bytes per character, with no encoding
        /// step. On a little-endian machine "A" becomes {0x41, 0x00}.
        /// </summary>
        private static byte[] GetBytes(string str)
        {
            byte[] bytes = new byte[str.Length * sizeof(char)];
            System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
            return bytes;
        }

        /// <summary>
        /// Non-blocking poll: when Available is 0 it returns an empty string at once. Callers
        /// handle waiting by looping with their own timeout.
        /// </summary>
        private static string getSocketData(Socket pSocket, int pLength)
        {
            string strResult = string.Empty;
            try
            {
                // Receive runs only when data is already pending, so it returns without waiting.
                // It reads up to 1024 bytes of whatever has arrived, which may be part of a
                // message or more than one.
                if (pSocket.Available > 0)
                {
                    int bytesRead = 0;
                    Byte[] bytes = new Byte[1024];    //max length..
                    bytesRead = pSocket.Receive(bytes);
                    // The whole 1024-byte buffer is decoded, not only the bytesRead bytes. Unused
                    // zero bytes become NUL characters at the end of the string, which makes any
                    // non-empty result at least 1024 characters long.
                    strResult = GetString(bytes);

                    SdlDB.WriteLog("ResponseData: " + strResult, SdlDB.LogType.Miwa);
                }
            }
            catch (Exception exc)
            {
                SdlDB.WriteLog(exc, SdlDB.LogType.Miwa);
            }
            return strResult;
        }

        /// <summary>
        /// Each byte maps to one piece of text: 0x02, 0x03, 0x06 and 0x15 become "STX", "ETX",
        /// "ACK" and "NAK", and every other byte becomes one ASCII character. So {0x02, 0x41, 0x03}
        /// decodes to "STXAETX".
        /// </summary>
        private static string GetString(byte[] bytes)
        {
            string result = string.Empty;
            List<byte> byteList = new List<byte>();
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == 0x02) // STX
                    result += "STX";
                else if (bytes[i] == 0x03) // ETX
                    result += "ETX";
                else if (bytes[i] == 0x06) // ACK
                    result += "ACK";
                else if (bytes[i] == 0x15) // NAK
                    result += "NAK";
                else
                {
                    Byte[] curByte = new Byte[] { bytes[i] };
                    // Encoding.ASCII replaces bytes above 0x7F with '?', so the check byte after
                    // ETX may show as '?'.
                    result += Encoding.ASCII.GetString(curByte);
                }
            }
            return result;
        }

        /// <summary>
        /// Adds each control token at most once, and only when its two-digit text appears anywhere
        /// in the input. Then it keeps removing "00" until none remains and decodes what is left
        /// through GetBytes.
        /// </summary>
        private static string GetASCIIString(string pBytestring)
        {
            string result = string.Empty;
            if (pBytestring.Contains("02"))
                result += "STX";
            if (pBytestring.Contains("03"))
                result += "ETX";
            if (pBytestring.Contains("06"))
                result += "ACK";

            while (pBytestring.Contains("00"))
                pBytestring = pBytestring.Replace("00", string.Empty);

            result += Encoding.ASCII.GetString(GetBytes(pBytestring));
            return result;
        }

        /// <summary>
        /// Returns an empty list for null or empty input. Each character adds bytes according to
        /// its case, and a character without a case adds nothing.
        /// </summary>
        private static List<byte> convertASCIIBytes(string pData)
        {
            List<byte> pResult = new List<byte>();

            if (string.IsNullOrEmpty(pData)) return pResult;

            for (int i = 0; i < pData.Length; i++)
            {
                switch (pData.Substring(i, 1))
                {
                    case "!":
                        pResult.Add(createByte(2, 1));
                        break;
                    case "#":
                        pResult.Add(createByte(2, 3));
                        break;
                    case "$":
                        pResult.Add(createByte(2, 4));
                        break;
                    case "%":
                        pResult.Add(createByte(2, 5));
                        break;
                    case "&":
                        pResult.Add(createByte(2, 6));
                        break;
                    case "(":
                        pResult.Add(createByte(2, 8));
                        break;
                    case ")":
                        pResult.Add(createByte(2, 9));
                        break;
                    case "*":
                        pResult.Add(createByte(2, -1, "A"));
                        break;
                    case "+":
                        pResult.Add(createByte(2, -1, "B"));
                        pResult.Add(2);
                        pResult.AddRange(GetBytes("B"));
                        break;
                    case ",":
                        pResult.Add(createByte(2, -1, "C"));
                        pResult.Add(2);
                        pResult.AddRange(GetBytes("C"));
                        break;
                    case "-":
                        pResult.Add(2);                             //2 | 44(Ascii) 
                        pResult.AddRange(GetBytes("D"));
                        break;
                    case ".":
                        pResult.Add(2);
                        pResult.AddRange(GetBytes("E"));
                        break;
                    case "/":
                        pResult.Add(2);
                        pResult.AddRange(GetBytes("F"));
                        break;
                    case "0":
                        pResult.Add(createByte(3, 0));
                        break;
                    case "1":
                        pResult.Add(createByte(3, 1));
                        break;
                    case "2":
                        pResult.Add(3);
                        pResult.Add(2);
                        break;
                    case "3":
                        pResult.Add(3);
                        pResult.Add(3);
                        break;
                    case "4":
                        pResult.Add(3);
                        pResult.Add(4);
                        break;
                    case "5":
                        pResult.Add(3);
                        pResult.Add(5);
                        break;
                    case "6":
                        pResult.Add(3);
                        pResult.Add(6);
                        break;
                    case "7":
                        pResult.Add(3);
                        pResult.Add(7);
                        break;
                    case "8":
                        pResult.Add(3);
                        pResult.Add(8);
                        break;
                    case "9":
                        pResult.Add(3);
                        pResult.Add(9);
                        break;
                    case ":":
                        pResult.Add(3);
                        pResult.AddRange(GetBytes("A"));
                        break;
                    case ";":
                        pResult.Add(3);
                        pResult.AddRange(GetBytes("B"));
                        break;
                    case "<":
                        pResult.Add(3);
                        pResult.AddRange(GetBytes("C"));
                        break;
                    case "=":
                        pResult.Add(3);
                        pResult.AddRange(GetBytes("D"));
                        break;
                    case ">":
                        pResult.Add(3);
                        pResult.AddRange(GetBytes("E"));
                        break;
                    case "?":
                        pResult.Add(3);
                        pResult.AddRange(GetBytes("F"));
                        break;
                    case "@":
                        pResult.Add(4);
                        pResult.Add(0);
                        break;
                    case "A":
                        pResult.Add(4);
                        pResult.Add(1);
                        break;
                    case "B":
                        pResult.Add(4);
                        pResult.Add(2);
                        break;
                    case "C":
                        pResult.Add(createByte(4, 3));
                        break;
                    case "D":
                        pResult.Add(4);
                        pResult.Add(4);
                        break;
                    case "E":
                        pResult.Add(createByte(4, 5));
                        break;
                    case "F":
                        pResult.Add(4);
                        pResult.Add(6);
                        break;
                    case "G":
                        pResult.Add(4);
                        pResult.Add(7);
                        break;
                    case "H":
                        pResult.Add(4);
                        pResult.Add(8);
                        break;
                    case "I":
                        pResult.Add(4);
                        pResult.Add(9);
                        break;
                    case "J":
                        pResult.Add(4);
                        pResult.AddRange(GetBytes("A"));
                        break;
                    case "K":
                        pResult.Add(4);
                        pResult.AddRange(GetBytes("B"));
                        break;
                    case "L":
                        pResult.Add(4);
                        pResult.AddRange(GetBytes("C"));
                        break;
                    case "M":
                        pResult.Add(4);
                        pResult.AddRange(GetBytes("D"));
                        break;
                    case "N":
                        pResult.Add(4);
                        pResult.AddRange(GetBytes("E"));
                        break;
                    case "O":
                        pResult.Add(4);
                        pResult.AddRange(GetBytes("F"));
                        break;
                    case "P":
                        pResult.Add(5);
                        pResult.Add(0);
                        break;
                    case "Q":
                        pResult.Add(5);
                        pResult.Add(1);
                        break;
                    case "R":
                        pResult.Add(5);
                        pResult.Add(2);
                        break;
                    case "S":
                        pResult.Add(createByte(5, 3));
                        break;
                    case "T":
                        pResult.Add(5);
                        pResult.Add(4);
                        break;
                    case "U":
                        pResult.Add(5);
                        pResult.Add(5);
                        break;
                    case "V":
                        pResult.Add(5);
                        pResult.Add(6);
                        break;
                    case "W":
                        pResult.Add(5);
                        pResult.Add(7);
                        break;
                    case "X":
                        pResult.Add(5);
                        pResult.Add(8);
                        break;
                    case "Y":
                        pResult.Add(5);
                        pResult.Add(9);
                        break;
                    case "Z":
                        pResult.Add(5);
                        pResult.AddRange(GetBytes("A"));
                        break;
                    case "[":
                        pResult.Add(5);
                        pResult.AddRange(GetBytes("B"));
                        break;
                    case "¥":
                        pResult.Add(5);
                        pResult.AddRange(GetBytes("C"));
                        break;
                    case "]":
                        pResult.Add(5);
                        pResult.AddRange(GetBytes("D"));
                        break;
                    case "^":
                        pResult.Add(5);
                        pResult.AddRange(GetBytes("E"));
                        break;
                    case "_":
                        pResult.Add(5);
                        pResult.AddRange(GetBytes("F"));
                        break;
                    case "‘":
                        pResult.Add(6);
                        pResult.Add(0);
                        break;
                    case "a":
                        pResult.Add(6);
                        pResult.Add(1);
                        break;
                    case "b":
                        pResult.Add(6);
                        pResult.Add(2);
                        break;
                    case "c":
                        pResult.Add(6);
                        pResult.Add(3);
                        break;
                    case "d":
                        pResult.Add(6);
                        pResult.Add(4);
                        break;
                    case "e":
                        pResult.Add(6);
                        pResult.Add(5);
                        break;
                    case "f":
                        pResult.Add(6);
                        pResult.Add(6);
                        break;
                    case "g":
                        pResult.Add(6);
                        pResult.Add(7);
                        break;
                    case "h":
                        pResult.Add(6);
                        pResult.Add(8);
                        break;
                    case "i":
                        pResult.Add(6);
                        pResult.Add(9);
                        break;
                    case "j":
                        pResult.Add(6);
                        pResult.AddRange(GetBytes("A"));
                        break;
                    case "k":
                        pResult.Add(6);
                        pResult.AddRange(GetBytes("B"));
                        break;
                    case "l":
                        pResult.Add(6);
                        pResult.AddRange(GetBytes("C"));
                        break;
                    case "m":
                        pResult.Add(6);
                        pResult.AddRange(GetBytes("D"));
                        break;
                    case "n":
                        pResult.Add(6);
                        pResult.AddRange(GetBytes("E"));
                        break;
                    case "o":
                        pResult.Add(6);
                        pResult.AddRange(GetBytes("F"));
                        break;
                    case "p":
                        pResult.Add(7);
                        pResult.Add(0);
                        break;
                    case "q":
                        pResult.Add(7);
                        pResult.Add(1);
                        break;
                    case "r":
                        pResult.Add(7);
                        pResult.Add(2);
                        break;
                    case "s":
                        pResult.Add(7);
                        pResult.Add(3);
                        break;
                    case "t":
                        pResult.Add(7);
                        pResult.Add(4);
                        break;
                    case "u":
                        pResult.Add(7);
                        pResult.Add(5);
                        break;
                    case "v":
                        pResult.Add(7);
                        pResult.Add(6);
                        break;
                    case "w":
                        pResult.Add(7);
                        pResult.Add(7);
                        break;
                    case "x":
                        pResult.Add(7);
                        pResult.Add(8);
                        break;
                    case "y":
                        pResult.Add(7);
                        pResult.Add(9);
                        break;
                    case "z":
                        pResult.Add(7);
                        pResult.AddRange(GetBytes("A"));
                        break;
                    case "{":
                        pResult.Add(7);
                        pResult.AddRange(GetBytes("B"));
                        break;
                    case "|":
                        pResult.Add(7);
                        pResult.AddRange(GetBytes("C"));
                        break;
                    case "}":
                        pResult.Add(7);
                        pResult.AddRange(GetBytes("D"));
                        break;
                    case "￣":
                        pResult.Add(7);
                        pResult.AddRange(GetBytes("E"));
                        break;
                }
            }
            return pResult;
        }

        /// <summary>
        /// Packs pUpperBits into the high nibble. The low part is pLowerBits when positive;
        /// otherwise it is the first byte of pLowerBits2 from GetBytes. For example createByte(4,
        /// 3) is 0x43, and createByte(2, -1, "A") is 0x20 | 0x41 = 0x61.
        /// </summary>
        private static byte createByte(int pUpperBits, int pLowerBits, string pLowerBits2 = "")
        {
            byte result = 0;

            // A zero pLowerBits also takes the string branch. With the default argument GetBytes
            // yields no bytes, so createByte(3, 0) ends up as 0x30.
            if (pLowerBits > 0)
                result = (byte)pLowerBits;
            else
            {
                byte[] arrBytes = GetBytes(pLowerBits2);
                result = arrBytes == null || arrBytes.Length == 0 ? (byte)0 : arrBytes[0];
            }

            // The shift is ORed in, not added, so high bits already set by a string byte such as
            // 0x41 stay set.
            result |= (byte)(pUpperBits << 4);
            return result;
        }

        /// <summary>
        /// Rebuilds the frame from the text tokens: an optional {0x00, 0x06} ACK prefix, an
        /// optional 0x02, the ASCII payload, an optional 0x03, then one check byte from GetBCC.
        /// "STXCES00ETX" becomes 0x02, 'C', 'E', 'S', '0', '0', 0x03 and the check byte, while
        /// "ACK" alone becomes {0x00, 0x06, 0x06}.
        /// </summary>
        private static byte[] convertDataToBytes(string pData)
        {
            if (string.IsNullOrEmpty(pData)) return new byte[0];
            List<byte> preBytes, postBytes;

            postBytes = new List<byte>();
            preBytes = new List<byte>();

            // Replace strips every "ACK" in the text, not just a leading one, and the ACK bytes
            // are placed ahead of any STX byte.
            if (pData.Contains("ACK"))
            {
                pData = pData.Replace("ACK", string.Empty);
                preBytes.Add(0);
                preBytes.Add(6);
            }
            // Every "STX" occurrence is removed, but only one 0x02 byte is added at the front.
            if (pData.Contains("STX"))
            {
                pData = pData.Replace("STX", string.Empty);
                preBytes.Add(createByte(0, 2));
            }
            if (pData.Contains("ETX"))
            {
                // Everything from the first "ETX" onwards is dropped, so text after the end marker
                // is never sent.
                pData = pData.Substring(0, pData.IndexOf("ETX"));
                postBytes.Add(createByte(0, 3));
            }

            // Encoding.ASCII turns characters above 0x7F into '?', so payload text must stay
            // within 7-bit ASCII.
            preBytes.AddRange(System.Text.Encoding.ASCII.GetBytes(pData));
            preBytes.AddRange(postBytes);
            // The check byte is computed over the bytes assembled so far, including ETX, and
            // appended last. Any byte added after this line would not be covered by it.
            preBytes.Add(GetBCC(preBytes.ToArray()));
            return preBytes.ToArray();
        }

        #endregion

    }
}
