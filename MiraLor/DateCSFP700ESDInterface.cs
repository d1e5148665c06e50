/*
 * Sends an invoice to a fiscal device over a serial port, one framed command at a time.
 * SignInvoice opens the port under a process-wide lock and sets the device clock. It then opens a
 * receipt, merges the invoice transactions into one line per tax label and item, sends the sale
 * lines and any negative total, and closes with three commands that carry no data. doRequest
 * builds each frame, with the checksum from cal_BCC (which uses getByte), writes it, and waits up
 * to three seconds for a reply that it logs and returns. addBytes grows the byte buffers while
 * comment text is packed into a sale line.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Text;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace MiraLor
{
    public class DateCSFP700ESDInterface
    {
        /// <summary>
        /// Shared by every caller, so only one thread in this process talks to a device at a time;
        /// the whole command sequence for an invoice runs under it, so frames from two invoices in
        /// this process do not interleave.
        /// </summary>
        static readonly object locker = new object(); 

        /// <summary>
        /// Does nothing when no port name is given. The port is opened and disposed inside the
        /// method, so each invoice gets its own connection; the replies doRequest returns are never
        /// inspected here, so a device answer does not change the sequence.
        /// </summary>
        public static void SignInvoice(BrameviaInvoice pInvoice, string pESDPortName)
        {
            if (string.IsNullOrEmpty(pESDPortName))
                return;

            lock (locker)
            {

                //Configure port settings
                using (SerialPort port = new SerialPort(pESDPortName))
                {
                    port.BaudRate = 115200;
                    port.Encoding = System.Text.Encoding.ASCII;
                    port.Open();
                    // ReadTimeout does not govern the reply wait, because doRequest polls the
                    // non-blocking ReadExisting against its own three-second stopwatch.
                    port.ReadTimeout = 3000;

                    //Set datetime
                    DateTime dtm = DateTime.Now;
                    // Command 61 receives the local time as two-digit day, month and year joined
                    // by dashes, then a space, then 24-hour hours and minutes.
                    string sDate = dtm.ToString("dd-MM-yy") + " " + dtm.ToString("HH:mm");
                    doRequest(port, sDate, 61, 61, "");

                    //start receipt
                    sDate = "16,000000,12";
                    // The buyer name and TPIN are appended as tab-separated fields only when both
                    // are present; if either is missing, the fixed header is sent alone.
                    if (!(string.IsNullOrEmpty(pInvoice.BuyerRegName)) && !(string.IsNullOrEmpty(pInvoice.BuyerTPIN)))
                        sDate = sDate + "\t" + pInvoice.BuyerRegName + "\t" + pInvoice.BuyerTPIN;
                    doRequest(port, sDate, 48, 48, "");

                    //// Add transactions
                    decimal totalIn = 0;
                    decimal totalOut = 0;

                    // Group the transactions by tax label and product, levy, expense type or payment type
                    List<TranItem> tranItemList = new List<TranItem>();
                    // A transaction joins an existing entry when its tax label matches and one of
                    // its four IDs is positive and equal to that entry's; otherwise it starts a
                    // new entry.
                    for (int i = 0; i < pInvoice.Transactions.Count; i++)
                    {
                        bool FoundItem = false;

                        // Rounding happens per transaction before summing, so two amounts of 1.005
                        // become 1.01 each and add up to 2.02, not the 2.01 that rounding the sum
                        // would give.
                        decimal li_Amount = Math.Round(pInvoice.Transactions[i].Amount, 2, MidpointRounding.AwayFromZero);
                        for (int c = 0; c < tranItemList.Count; c++)
                        {
                            if ((pInvoice.Transactions[i].TaxLabel == tranItemList[c].TaxLabel)
                            && ((pInvoice.Transactions[i].ProductID > 0 && pInvoice.Transactions[i].ProductID == tranItemList[c].ProductID)
                            || (pInvoice.Transactions[i].LevyID > 0 && pInvoice.Transactions[i].LevyID == tranItemList[c].LevyID)
                            || (pInvoice.Transactions[i].ExpenseTypeID > 0 && pInvoice.Transactions[i].ExpenseTypeID == tranItemList[c].ExpenseTypeID)
                            || (pInvoice.Transactions[i].PaymentTypeID > 0 && pInvoice.Transactions[i].PaymentTypeID == tranItemList[c].PaymentTypeID)))
                            {
                                FoundItem = true;
                                // TranItem is a struct, so the list hands back a copy; without
                                // writing it back to index c, the added amount would be lost.
                                TranItem li = tranItemList[c];
                                li.Amount += li_Amount;
                                tranItemList[c] = li;
                                break;
                            }
                        }

                        //if not found
                        if (!FoundItem)
                        {
                            TranItem ti = new TranItem();
                            ti.TaxLabel = pInvoice.Transactions[i].TaxLabel;
                            // Product lines keep the transaction's own comments; levy, expense and
                            // payment lines overwrite this with the name looked up in SdlCache.
                            // Only the first positive ID, checked in the order product, levy,
                            // expense, payment, is stored.
                            ti.Comment = pInvoice.Transactions[i].Comments;
                            ti.Amount = li_Amount;
                            if (pInvoice.Transactions[i].ProductID > 0)
                            {
                                ti.ProductID = pInvoice.Transactions[i].ProductID;
                                ti.Comment = pInvoice.Transactions[i].Comments;
                            }
                            else if (pInvoice.Transactions[i].LevyID > 0)
                            {
                                ti.LevyID = pInvoice.Transactions[i].LevyID;
                                ti.Comment = SdlCache.GetLevyName(pInvoice.Transactions[i].LevyID);
                            }
                            else if (pInvoice.Transactions[i].ExpenseTypeID > 0)
                            {
                                ti.ExpenseTypeID = pInvoice.Transactions[i].ExpenseTypeID;
                                ti.Comment = SdlCache.GetExpenseTypeName(pInvoice.Transactions[i].ExpenseTypeID);
                            }
                            else if (pInvoice.Transactions[i].PaymentTypeID > 0)
                            {
                                ti.PaymentTypeID = pInvoice.Transactions[i].PaymentTypeID;
                                ti.Comment = SdlCache.GetPaymentTypeName(pInvoice.Transactions[i].PaymentTypeID);
                            }

                            tranItemList.Add(ti);
                        }
                    }

                    // OrderBy puts false before true, so entries with no ID come first, then
                    // payment, expense and levy entries, and product entries last. For example, a
                    // payment entry has keys (F,F,F,T) and sorts before an expense entry with keys
                    // (F,F,T,F).
                    tranItemList = tranItemList.OrderBy(s => s.ProductID > 0).ThenBy(s => s.LevyID > 0).ThenBy(s => s.ExpenseTypeID > 0).ThenBy(s => s.PaymentTypeID > 0).ToList();

                    foreach (var ti in tranItemList)
                    {
                        //payment type do not count towards the tax, so they are ignored
                        if (ti.PaymentTypeID > 0)
                        {
                        }
                        else if (ti.Amount < 0)
                        {
                            // Negative entries are not sent as sale lines; their sum is reported
                            // once, after the loop.
                            totalOut += ti.Amount;
                        }
                        else
                        {
                            totalIn += ti.Amount;

                            // The line text is the tax label followed by the amount padded to five
                            // integer and three decimal digits, so label A with 12.5 gives
                            // A00012.500. The entry's comment goes to doRequest separately.
                            sDate = ti.TaxLabel + (ti.Amount > 0 ? "" : "-") + ti.Amount.ToString("00000.000");

                            doRequest(port, sDate, 49, 49, ti.Comment);
                        }
                    }

                    // This is sent only when negative entries exist; a negative total of -3.5
                    // gives the data 10;-3.50.
                    if (totalOut != 0)
                    {
                        // payment register
                        sDate = "10" + ";" + totalOut.ToString("0.00"); //Display payment type TEXT
                        doRequest(port, sDate, 51, 51, "");
                    }

                    doRequest(port, "", 53, 53, "");

                    //subtotal
                    doRequest(port, "", 56, 56, "");

                    //print format
                    doRequest(port, "", 45, 45, "");
                }
            }
        }

        /// <summary>
        /// Builds one frame: the start byte 0x01; a body of length byte, sequence byte, command
        /// byte, data and 0x05; four checksum characters computed over that body; and the end byte
        /// 0x03. Only index 0 of each integer's bytes is kept (the low byte on a little-endian
        /// machine), so the length field wraps once data length plus 36 reaches 256. Returns the
        /// first text the port yields within about three seconds, or an empty string.
        /// </summary>
        private static string doRequest(SerialPort pSerialPort, string pData, int pCommand, int pSeq, string pComments = "")
        {
            string recvData = string.Empty;

            //calculate lrc and stx,lrc,etx
            byte[] buf = Encoding.ASCII.GetBytes(pData);
            byte[] append_buf = null;

            //Comment must split 36 chars each
            //Comment includes 2 useful chars "\t" and "\n"
            if (pCommand == 49 && !string.IsNullOrEmpty(pComments))
            {
                byte[] comment_buf = null;
                if (pComments.Length > 36)
                {
                    string[] ary = pComments.Split(' ');
                    if (ary != null && ary.Length != 0)
                    {
                        string data = "";
                        int count = 0;
                        for (int j = 0; j < ary.Length; j++)
                        {
                            if (data.Length + ary[j].Length + 1 > 36)
                            {
                                count++;
                                if (count == 1)
                                {
                                    //cannot puti other character behind /n
                                    comment_buf = Encoding.ASCII.GetBytes(data);
                                    append_buf = addBytes(comment_buf, 1);
                                    // GetBytes on a char yields two bytes; index 0 is the
                                    // character code on a little-endian machine.
                                    append_buf[append_buf.Length - 1] = BitConverter.GetBytes('\n')[0];
                                    data = ary[j];
                                }
                                else
                                {
                                    break;
                                }

                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(data))
                                    data += " ";
                                data += ary[j];
                            }
                        }
                        // Appends the line still being built after any first line and its newline;
                        // len marks where it starts.
                        if (!string.IsNullOrEmpty(data))
                        {
                            int len = append_buf == null ? 0 : append_buf.Length;
                            comment_buf = Encoding.ASCII.GetBytes(data);
                            append_buf = addBytes(append_buf, comment_buf.Length);
                            comment_buf.CopyTo(append_buf, len);
                        }
                    }
                }
                else
                    append_buf = Encoding.ASCII.GetBytes(pComments);

                append_buf = addBytes(append_buf, 1);
                append_buf[append_buf.Length - 1] = BitConverter.GetBytes('\t')[0];
            }


            // The three reversals put the comment bytes ahead of the data: data AB with comment
            // bytes x, y and a tab becomes x, y, tab, A, B.
            if (append_buf != null)
            {
                Array.Reverse(buf);
                Array.Reverse(append_buf);
                byte[] resultbuff = new byte[buf.Length + append_buf.Length];
                for (int j = 0; j < buf.Length; j++)
                {
                    resultbuff[j] = buf[j];
                }
                for (int j = 0; j < append_buf.Length; j++)
                {
                    resultbuff[j + buf.Length] = append_buf[j];
                }

                Array.Reverse(resultbuff);
                buf = resultbuff;
            }

            List<byte> body = new List<byte>();
            List<byte> frame = new List<byte>();
            byte[] intBytes;
            // With 12 data bytes, such as the receipt header 16,000000,12, the length byte is 12 +
            // 36 = 48 (0x30).
            intBytes = BitConverter.GetBytes(buf.Length + 36);     //add size befoe stx
            body.Add(intBytes[0]);
            intBytes = BitConverter.GetBytes(pSeq);                //add seq
            body.Add(intBytes[0]);
            intBytes = BitConverter.GetBytes(pCommand);            //add command
            body.Add(intBytes[0]);

            for (int i = 0; i < buf.Length; i++)
                body.Add(buf[i]);

            intBytes = BitConverter.GetBytes(0x05);
            body.Add(intBytes[0]);

            intBytes = BitConverter.GetBytes(0x01);
            frame.Add(intBytes[0]);
            for (int i = 0; i < body.Count; i++)
                frame.Add(body[i]);

            // The checksum covers only the body, not the leading 0x01 or the trailing 0x03.
            byte[] lrc = cal_BCC(body.ToArray(), body.ToArray().Length);
            for (int i = 0; i < lrc.Length; i++)
                frame.Add(lrc[i]);

            intBytes = BitConverter.GetBytes(0x03);
            frame.Add(intBytes[0]);


            string hexChar = "";
            hexChar = BitConverter.ToString(frame.ToArray()).Replace("-", " ");

            string log = "Post data - " + pCommand.ToString() + ",\"" + pData + "\" - " + hexChar;
            SdlDB.WriteLog(log, SdlDB.LogType.Sockets);

            pSerialPort.Write(frame.ToArray(), 0, frame.ToArray().Length);


            Stopwatch timer = new Stopwatch();
            timer.Start();
            // ReadExisting does not block, so this spins until any text arrives or 3000 ms pass;
            // only what the first successful read returns is kept.
            while (string.IsNullOrEmpty(recvData) && !(timer.ElapsedMilliseconds > 3000))
                recvData = pSerialPort.ReadExisting();
            timer.Stop();

            if (!(string.IsNullOrEmpty(recvData)))
            {
                byte[] recvBuffer = Encoding.ASCII.GetBytes(recvData);
                log = "Received data - " + BitConverter.ToString(recvBuffer).Replace("-", " ") + " - " + recvData;
                SdlDB.WriteLog(log, SdlDB.LogType.Sockets);
            }

            return recvData;
        }

        /// <summary>
        /// Adds the bytes as unsigned values, takes the last four hex digits of the sum, and turns
        /// each digit into 0x30 plus its value. A sum of 0x01A7 gives 30 31 3A 37; larger sums keep
        /// only their low 16 bits.
        /// </summary>
        private static byte[] cal_BCC(byte[] pBytes, int pLength)
        {
            int total = 0;
            for (int i = 0; i < pLength; i++) // zero-based
            {
                total += pBytes[i];
            }


            byte[] totalBytes = BitConverter.GetBytes(total);
            // Reversing to big-endian order puts the most significant digit first, so the last
            // four hex characters are the low 16 bits.
            if (BitConverter.IsLittleEndian)
                Array.Reverse(totalBytes);

            string result = BitConverter.ToString(totalBytes).Replace("-", "");
            result = result.Substring(result.Length - 4);

            byte[] lrc = new byte[4];
            char[] hexDigits = result.ToCharArray();
            for (int i = 0; i < 4; i++)
            {
                // Decimal digits map to their own character codes; the uppercase letters that
                // BitConverter.ToString produces go through getByte.
                if (Char.IsDigit(hexDigits[i]))
                    lrc[i] = BitConverter.GetBytes(hexDigits[i])[0];
                else
                    lrc[i] = getByte("3" + hexDigits[i]);
            }


            return lrc;
        }

        /// <summary>
        /// Returns a copy of pBytes with pCount zero bytes added at the end, or a new zeroed array
        /// of pCount bytes when pBytes is null. Callers then fill the new slots.
        /// </summary>
        private static byte[] addBytes(byte[] pBytes, int pCount)
        {
            if (pBytes == null)
                return new byte[pCount];
            else
            {
                byte[] result = new byte[pBytes.Length + pCount];
                pBytes.CopyTo(result, 0);
                return result;
            }
        }

        /// <summary>
        /// One merged invoice line, in which at most one of the four IDs is positive. As a value
        /// type, a list entry must be copied out, changed and stored back.
        /// </summary>
        private struct TranItem
        {
            public string Comment;
            public string TaxLabel;
            public Decimal Amount;
            public int ProductID;
            public int LevyID;
            public int ExpenseTypeID;
            public int PaymentTypeID;
        }

        /// <param name="pValue">append byte, ex "3A"</param>
        private static byte getByte(string pValue)
        {
            // Maps a hex letter A to F, prefixed with 3, to the bytes 0x3A to 0x3F, so cal_BCC
            // gets 0x30 plus the digit's value; any other text gives 0.
            switch (pValue)
            {
                case "3A":
                    return BitConverter.GetBytes(0x3A)[0];
                case "3B":
                    return BitConverter.GetBytes(0x3B)[0];
                case "3C":
                    return BitConverter.GetBytes(0x3C)[0];
                case "3D":
                    return BitConverter.GetBytes(0x3D)[0];
                case "3E":
                    return BitConverter.GetBytes(0x3E)[0];
                case "3F":
                    return BitConverter.GetBytes(0x3F)[0];
                default:
                    return 0;
            }
        }
    }
}
