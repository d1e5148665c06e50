/*
 * Builds a pipe-separated check-in frame for a reservation, sends it over TCP to the venue's
 * key-card host, and shows a warning dialog for any reply other than "0". CheckInGuest loads the
 * reservation and assembles the fields, then hands the frame to sendDataToSocket. That method
 * performs an enquiry/acknowledge handshake before sending and returns the raw reply text. Socket
 * failures come back as "X" or an empty string rather than as a code, and both fall to the default
 * message.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.SemperWCF;

#endregion

namespace BelsaTro
{
  public class SuhSaltoCardInterface
  {
    /// <summary>
    /// Returns quietly, with no dialog, when the ID is not positive or the reservation cannot be
    /// loaded.
    /// </summary>
    public static void CheckInGuest(int reservationID, SdlVenueInfo pVenue)
    {
      if (reservationID <= 0)
        return;

      var svResult = "X";
      var szErrorMessage = string.Empty;
      var szData = string.Empty;
      var reservation = SdlDB.DBServer.LoadReservation1(reservationID);

      if (reservation == null || reservation.ReservationID <= 0) return;

      // The order of the adds fixes each value's position in the frame. The first element is STX
      // and the last is ETX followed by a space and a carriage return, so the frame starts
      // "\x02|CN|1|E|" and then the product name.
      var szFieldArray = new List<string>();

      szFieldArray.Add("\x02");
      szFieldArray.Add("CN");
      szFieldArray.Add("1");
      szFieldArray.Add("E");
      szFieldArray.Add(SdlCache.GetProductName(reservation.ProductID));
      szFieldArray.Add("");
      szFieldArray.Add("");
      szFieldArray.Add("");
      szFieldArray.Add("");
      szFieldArray.Add("");
      // The time has its colons removed and is followed by the yyMMdd date, so an ETA of "14:30"
      // becomes "1430" and then six date digits.
      szFieldArray.Add(reservation.ETA.Replace(":", "") + reservation.DateArrival.ToString("yyMMdd"));
      szFieldArray.Add(reservation.ETD.Replace(":", "") + reservation.DateDeparture.ToString("yyMMdd"));
      // The active user's full name fills this field, or it is left empty when no user is set.
      var user = SdlCache.ActiveUser;
      if (user != null)
        szFieldArray.Add(user.Firstname + " " + user.Lastname);
      else
        szFieldArray.Add("");
      szFieldArray.Add("");
      szFieldArray.Add("");
      szFieldArray.Add("");
      szFieldArray.Add("0");
      szFieldArray.Add("\x03 \r");

      // A pipe goes between elements but not after the last one, so the 18 elements give 17 pipes.
      for (var i = 0; i < szFieldArray.Count; i++)
      {
        szData += szFieldArray[i];
        if ((i + 1) != szFieldArray.Count())
          szData = szData + "|";
      }

      try
      {
        svResult = sendDataToSocket(szData, pVenue);
      }
      catch (Exception ex)
      {
        // This text does not reach the user, because svResult stays "X" and the switch below
        // replaces it with the default message.
        szErrorMessage = ex.Message;
        if (ex.InnerException != null)
          szErrorMessage = szErrorMessage + "\n\n" + ex.InnerException.Message;
      }

      // The reply must equal a code exactly; anything else, including "X" and "", takes the
      // default branch.
      switch (svResult)
      {
        case "0":
          szErrorMessage = "Completed Successfully.";
          break;
        case "ES":
          szErrorMessage = "Syntax Error - The received message from Semper is not correct.";
          break;
        case "NC":
          szErrorMessage = "No Communication - The specified encoder might be switched off or disconnected.";
          break;
        case "NF":
          szErrorMessage = "No Files - Database file in the PC interface is damaged, corrupted or not found.";
          break;
        case "OV":
          szErrorMessage = "Overflow - The encoder is still busy executing a previous task and cannot accept a new one.";
          break;
        case "EP":
          szErrorMessage = "Card Error - Card not found or wrongly inserted in the encoder.";
          break;
        case "EF":
          szErrorMessage = "Format Error - The card has been encoded by another system or may be damaged.";
          break;
        case "TD":
          szErrorMessage = "Unknown Room - The room specified does not exist.";
          break;
        case "ED":
          szErrorMessage = "Timeout Error - The encoder has been waiting too long for a card to be inserted. Operation cancelled.";
          break;
        case "EA":
          szErrorMessage = "Card Copy Error - Room is already checked out.";
          break;
        case "OS":
          szErrorMessage = "Command Error - The requested room is out of service.";
          break;
        case "EO":
          szErrorMessage = "Command Error - The requested guest card is being encoded by another station.";
          break;
        case "EV":
          szErrorMessage = "Card Type Error - This is a staff card and cannot receive guest commands.";
          break;
        case "ER":
          szErrorMessage = "General Error - Request and response was successful, but something else went wrong.";
          break;
        default:
          szErrorMessage = "An unknown error occurred. Please try again.";
          break;
      }

      // Success shows nothing, while every other result shows its message in a dialog.
      if (svResult != "0")
        MessageBox.Show(szErrorMessage, "Semper", MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    private static string sendDataToSocket(string Data, SdlVenueInfo ActiveVenue)
    {
      var Result = "";

      // A new IPv4 TCP socket is opened for each call.
      var s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);

      try
      {
        s.Connect(ActiveVenue.KeyCardHostName, ActiveVenue.KeyCardPortNumber);
        // A receive gives up after 1,800,000 ms (30 minutes, as the other copy allows) and throws, which returns "X".
        s.ReceiveTimeout = 1800000;
        var sw = System.Diagnostics.Stopwatch.StartNew();

        var reply = false;
        do
        {
          if (s.Send(Encoding.ASCII.GetBytes("\x05")) > 0)
          {
            var buffer = new byte[1];
            var bytesReceived = s.Receive(buffer);
            if (bytesReceived > 0)
            {
              // buffer[0].ToString() gives the byte's decimal text, so this matches only a reply
              // byte of 6, not the character '6'. The handshake repeats, sending 0x05 each time,
              // until that byte arrives or the same 30 minutes have passed; then no frame is sent
              // and the empty result falls to the default message.
              if (buffer[0].ToString() == "6") reply = true;
            }
          }
        } while (!reply && sw.ElapsedMilliseconds <= 1800000);

        // The frame is sent only after the acknowledge byte. A single receive of up to 1024 bytes
        // is then taken as the whole reply.
        if (reply && s.Send(Encoding.ASCII.GetBytes(Data)) > 0)
        {
          var buffer = new byte[1024];
          var bytesReceived = s.Receive(buffer);
          if (bytesReceived > 0)
          {
            Result = Encoding.ASCII.GetString(buffer, 0, bytesReceived);
          }
        }
      }
      catch
      {
        Result = "X";
      }
      finally
      {
        // The socket is shut down and closed on every path out of the try.
        s.Shutdown(SocketShutdown.Both);
        s.Close();
      }
      // The result is "X" after an exception inside the try. It is empty when no acknowledge came
      // or nothing was read, and otherwise it is the reply text.
      return Result;
    }
  }
}
