using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace BelsaTro
{
    public class SuhSaltoCardInterface
    {
		public SuhSaltoCardInterface()
		{
		}

		public static void CheckInGuest(int reservationID)
		{
			if (reservationID <= 0) return;

			if (!BelsaTro.KeyCardActive()) return;

			string saltoResult = "X";
            string resultStatus = "";

			BrameviaReservation reservation = SdlDB.DBServer.LoadReservation1(reservationID);
			if(reservation != null && reservation.ReservationID > 0) {
				// A reservation that already has a key card is refused unless duplicates are
				// allowed.
				if(!SdlCache.Interfaces.AllowDuplicateKeyCards && reservation.KeyCardCreated) {
					System.Windows.Forms.MessageBox.Show("Re-cut of key cards not permitted.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}

				List<string> data = new List<string>();
				data.Add("STX");
				data.Add("CN");
				data.Add(loadSaltoCardID());
				data.Add("E");															//  1 = Status Character
                data.Add(SdlCache.GetProductName(reservation.ProductID));		        //  2  The room number to claim
				data.Add("");															//  3 Booking number, left empty
                data.Add("");															//  4  Not Found from HOST
				data.Add("");															//  5  Arrival Date of the guest
				data.Add("");															//  6  Departure Date of the guest
				data.Add("");															//  7  Room Type Name
				// Colons are removed from the time and the date is appended in ddMMyy form, so an
				// ETA of "14:30" gives "1430" followed by six date digits.
				data.Add(reservation.ETA.Replace(":", "") + reservation.DateArrival.ToString("ddMMyy"));				//  8 Time of Arrival at Hotel
				data.Add(reservation.ETD.Replace(":", "") + reservation.DateDeparture.ToString("ddMMyy"));			//  9 Time of Departure from Hotel
				SdlUser createUser = SdlCache.ActiveUser;
                if(createUser != null)
					data.Add(createUser.Firstname + " " + createUser.Lastname);					// 10 Name of the User
				else
					data.Add("");
				data.Add("");															// 11  Part1 of a message or information to be displayed on the card
				data.Add("");															// 12  Part2 of the message explained above
				data.Add("");															// 13  Part3 of the message.
				data.Add("0");															// 14  Firmware version of the key encoder 
				data.Add("");															// 15  Sequential Card Number. Can be used to send the serial number of the card to HOST system, if it sends commands 5 or 6
				data.Add("ETX");
				
				try {
					saltoResult = sendDataToSocket(addPipe(data));
				}
			    catch (Exception saltoEx) {
				    resultStatus = saltoEx.Message;
                    if(saltoEx.InnerException != null) resultStatus += "\n\n" + saltoEx.InnerException.Message;
			    }

				switch(saltoResult) {
                    case "0":
                        resultStatus = "Completed Successfully.";
                        break;
					case "ES":
                        resultStatus = "Syntax Error - The received message from Semper is not correct.";
						break;
					case "NC":
						resultStatus = "No Communication - The specified encoder might be switched off or disconnected.";
						break;
					case "NF":
						resultStatus = "No Files - Database file in the PC interface is damaged, corrupted or not found.";
						break;
					case "OV":
						resultStatus = "Overflow - The encoder is still busy executing a previous task and cannot accept a new one.";
						break;
					case "EP":
						resultStatus = "Card Error - Card not found or wrongly inserted in the encoder.";
						break;
					case "EF":
						resultStatus = "Format Error - The card has been encoded by another system or may be damaged.";
						break;
					case "TD":
						resultStatus = "Unknown Room - The room specified does not exist.";
						break;
					case "ED":
						resultStatus = "Timeout Error - The encoder has been waiting too long for a card to be inserted. Operation cancelled.";
						break;
					case "EA":
						resultStatus = "Card Copy Error - Room is already checked out.";
						break;
					case "OS":
						resultStatus = "Command Error - The requested room is out of service.";
						break;
					case "EO":
						resultStatus = "Command Error - The requested guest card is being encoded by another station.";
						break;
					case "EV":
						resultStatus = "Card Type Error - This is a staff card and cannot receive guest commands.";
						break;
					case "EG":
						resultStatus = "General Error - Request and response was successful, but something else went wrong.";
						break;
					default: 
                        // Any reply not listed above is shown to the clerk unchanged.
                        resultStatus = saltoResult;
						break;
				}

                // The reservation is flagged only on success, so a failed cut can be retried even
                // when duplicates are not allowed.
                if (saltoResult == "0") {
                    string query = "UPDATE SdReservations SET KeyCardCreated=" + (SdlDB.SQLBoolean(true)) + " WHERE ReservationID = " + reservation.ReservationID.ToString();
					SdlDB.DBServer.SetDataSet1(query);
                    System.Windows.Forms.MessageBox.Show("Keycard cut successfully.", "Semper", MessageBoxButtons.OK, MessageBoxIcon.Information);
                } else
                    System.Windows.Forms.MessageBox.Show("Could not cut keycard.\n\n" + resultStatus, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}

		private static string loadSaltoCardID()
		{
			// The key is opened read-only and created if it is missing. SaltoCardID is read per
			// venue, then the configured KeyCardDeviceID is used, then "1".
			Microsoft.Win32.RegistryKey regKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Semper\LO" + SdlCache.ActiveVenueID.ToString(), false);
			if (regKey == null)
				regKey = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Semper\LO" + SdlCache.ActiveVenueID.ToString());

			if (regKey != null) {
				Object ioctrlKey = regKey.GetValue("SaltoCardID");
				if (ioctrlKey != null)
					return ioctrlKey.ToString();
			}

			if (!string.IsNullOrEmpty(SdlCache.Interfaces.KeyCardDeviceID))
				return SdlCache.Interfaces.KeyCardDeviceID;
			else
				return "1";
		}

		private static string getTMPText()
		{
			List<string> data = new List<string>();
            data.Add("STX");
            data.Add("ENQ");
            data.Add("ETX");
			return addPipe(data);
		}

		/// <summary>
		/// Joins the fields with the box-drawing separator and no trailing separator, so
		/// ["STX","ENQ","ETX"] becomes "STX│ENQ│ETX". An empty list gives an empty string.
		/// </summary>
		private static string addPipe(List<string> pFields)
		{
			string returnData = "";

			for (int i = 0; i < pFields.Count; i++) {
				returnData += pFields[i];
				if (i + 1 != pFields.Count())
					returnData += "│";
			};

			return returnData;
		}

        private static string sendDataToSocket(string Data)
        {
			string retval = "";

            // Create a TCP/IP  socket.
			Socket sender = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

            try
            {
                sender.Connect(SdlCache.Interfaces.KeyCardHostName, SdlCache.Interfaces.KeyCardPortNumber);
                // A receive that waits 1,800,000 ms (30 minutes) throws, so a silent encoder ends as "X".
                sender.ReceiveTimeout = 1800000;

				bool startOK = false;
                // The enquiry goes first, and the card command is sent only if the encoder answers
                // with exactly ACK (0x06).
                if(sender.Send(convertDataToBytes(getTMPText())) > 0) {
                    int receiveCount = 0;
					byte[] receiveBytes = new byte[1024];
                    receiveCount = sender.Receive(receiveBytes);
                    if(receiveCount > 0) {
                        // The whole 1024-byte buffer is decoded, so the unused zero bytes are
                        // stripped afterwards.
                        retval = ASCIIEncoding.ASCII.GetString(receiveBytes).Replace("\0", "");
						if (retval == "\x06")				// Check the encoder acknowledged the enquiry.
                            startOK = true;
					}
				}

				if (startOK) {
					if (sender.Send(convertDataToBytes(Data)) > 0) {
						System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
						sw.Start();

						// This allows up to 1,800,000 ms, which is 30 minutes. Receive blocks, so
						// the limit is checked between replies, and a single Receive gives up after
						// the same time (ReceiveTimeout). Any reply containing "CN"
						// counts as success; any other reply except a bare ACK ends the wait and
						// its text is returned. A closed connection also ends the wait.
						while (sw.ElapsedMilliseconds <= 1800000) {
							byte[] receiveBytes = new byte[1024];
							int receiveCount = sender.Receive(receiveBytes);

							if (receiveCount > 0) {
								retval = ASCIIEncoding.ASCII.GetString(receiveBytes).Replace("\0", "");
								if (retval.Contains("CN")) {
									retval = "0";		// Set final response to completed.
									break;
								}
								if (retval != "\x06")
									break;
							} else
								break;
						};
					};
				};
			}
			catch (Exception ex) {
				// Socket failures are logged and reported as "X", which the caller shows as-is.
				SdlDB.WriteLog(ex.ToString(), SdlDB.LogType.Error);
				retval = "X";
			} finally {

                sender.Shutdown(SocketShutdown.Both);
                sender.Close();
            }

			return retval;
        }

		/// <summary>
		/// With an upper value of 0 this returns the lower value unchanged, as every call here
		/// does. A lower value of 0 or less falls back to the first byte of the string's UTF-16
		/// form, or 0 for an empty string.
		/// </summary>
		private static byte createByte(int pUpperBits, int pLowerBits, string pLowerBits2 = "")
		{
			byte Result = 0;
			if (pLowerBits > 0) {
				Result = (byte)pLowerBits;
			} else {
				byte[] bytes = GetBytes(pLowerBits2);

				if (bytes != null && bytes.Length > 0)
					Result = bytes[0];
				else
					Result = 0;
			};

			Result |= (byte)(pUpperBits << 4);

			return Result;
		}
	
		/// <summary>
		/// Turns a piped message into encoder bytes. The STX and ENQ markers become leading control
		/// bytes, and an ETX marker becomes a trailing byte before the final CR (13). For the
		/// enquiry "STX│ENQ│ETX" the result is 02 05 03 0D.
		/// </summary>
		private static byte[] convertDataToBytes(string pData)
		{
			List<byte> bytes;
			List<byte> trailerBytes = new List<byte>();

			if (string.IsNullOrEmpty(pData)) return new byte[0];

			bytes = new List<byte>();
			bool stxFound = false;
			bool enqFound = false;

			if (pData.Contains("STX")) {
				stxFound = true;
				pData = pData.Replace("STX│", string.Empty);
			};

			// This runs after "STX│" has been stripped, so an enquiry reduces to "│ETX" here. The
			// ETX step below then cuts it to an empty body.
			if (pData.Contains("ENQ│")) {
				enqFound = true;
				pData = pData.Replace("ENQ", string.Empty);
			};

			if (pData.Contains("│ETX")) {
				pData = pData.Substring(0, pData.IndexOf("│ETX"));
				trailerBytes.Add(createByte(0, 3, ""));
			};

			// ASCII encoding cannot represent the "│" separator and writes '?' (63) in its place.
			// The loop below relies on that substitution.
			if (!string.IsNullOrEmpty(pData))
				bytes.AddRange(ASCIIEncoding.ASCII.GetBytes(pData));
			
			bytes.AddRange(trailerBytes);
			bytes.Add(createByte(0, 13, ""));

			// ENQ is inserted before STX so that STX ends up first.
			if (enqFound)
				bytes.Insert(0, createByte(0, 5, ""));

			if (stxFound)
				bytes.Insert(0, createByte(0, 2, ""));

			List<byte> newBytes = new List<byte>();
			for (int i = 0; i < bytes.Count; i++) {

				// Every 63 byte becomes 179, the separator's byte on the wire. A literal '?' in
				// any field is converted the same way.
				if (bytes[i] == createByte(0, 63, ""))
					newBytes.Add(Convert.ToByte(179));
				else
					newBytes.Add(bytes[i]);
			}

			return newBytes.ToArray();
		}

		private static byte[] GetBytes(string str)
		{
			byte[] bytes = new byte[str.Length * sizeof(char)];
			System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
			return bytes;
		}
	}
}
