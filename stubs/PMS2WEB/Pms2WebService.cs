// Part of the PMS2WEB stand-in: the central reservation service's side of the CRS sync. It keeps, in memory,
// the reservations the PMS uploads and those the channels and the website book (Save), and hands the PMS each
// reservation it has not yet downloaded, under LANREVO's rules: a booking waits for the PMS while WebUpdated is
// false or while it was saved after it was last downloaded; SetWebUpdated2 marks it downloaded.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using LANREVO;

namespace Pms2WebServer
{
    public class Pms2WebService
    {
        /// <summary>One reservation as the service holds it.</summary>
        public class Booking
        {
            public SdlReservation Reservation;
            public SdlTransaction[] Transactions;
            public int RateNameID = -1;
            public bool WebUpdated;
            public DateTime LastSaved;
            public DateTime? LastDownloaded;
            public DateTime? HandedOut;
        }

        public readonly List<Booking> Bookings = new List<Booking>();
        private readonly Dictionary<string, int> mChannelRates = new Dictionary<string, int>();
        private int mLastRowID;

        /// <summary>A booking handed to the PMS and not marked downloaded is offered again after this long
        /// (on the PMS's next run), or as soon as it changes.</summary>
        public TimeSpan Lease = TimeSpan.FromMinutes(1);

        /// <summary>
        /// What a channel or the website does: saves the reservation (new when its Row_ReservationID is not
        /// positive) with its transactions, to wait for the PMS. Returns its Row_ReservationID.
        /// </summary>
        public int Save(SdlReservation pReservation, SdlTransaction[] pTransactions, int pRateNameID = -1)
        {
            lock (Bookings) {
                Booking lBooking = store(pReservation);
                lBooking.Transactions = pTransactions;
                lBooking.RateNameID = pRateNameID;
                lBooking.WebUpdated = false;
                return pReservation.Row_ReservationID;
            }
        }

        /// <summary>The rate a channel's bookings take in the PMS (the venue's channel rates).</summary>
        public void SetChannelRate(int pChannelID, int pVenueID, bool pIndividualRate, int pRateNameID)
        {
            lock (Bookings) mChannelRates[pChannelID + "/" + pVenueID + "/" + pIndividualRate] = pRateNameID;
        }

        public Booking Find(int pRow_ReservationID)
        {
            lock (Bookings) return Bookings.FirstOrDefault(b => b.Reservation.Row_ReservationID == pRow_ReservationID);
        }

        private Booking store(SdlReservation pReservation)
        {
            Booking lBooking = pReservation.Row_ReservationID > 0 ? Find(pReservation.Row_ReservationID) : null;
            if (lBooking == null) {
                lBooking = new Booking();
                Bookings.Add(lBooking);
                if (pReservation.Row_ReservationID <= 0) pReservation.Row_ReservationID = ++mLastRowID;
                mLastRowID = Math.Max(mLastRowID, pReservation.Row_ReservationID);
            }
            lBooking.Reservation = pReservation;
            // Whole seconds: the stamp travels to the PMS and back as xs:dateTime.
            DateTime lNow = DateTime.Now;
            lBooking.LastSaved = lNow.AddTicks(-(lNow.Ticks % TimeSpan.TicksPerSecond));
            return lBooking;
        }

        // ---- the operations of the PMS2WEB service that the PMS calls ----

        /// <summary>A reservation from the PMS: kept as downloaded (it came from there); msgID gets its
        /// Row_ReservationID, which the PMS keeps as the reservation's CRS folio.</summary>
        public bool UploadReservationInfo(byte[] dataBuffer, ref int msgID)
        {
            SdlReservation lReservation = (SdlReservation)new BinaryFormatter().Deserialize(new MemoryStream(dataBuffer));
            lock (Bookings) {
                Booking lBooking = store(lReservation);
                lBooking.WebUpdated = true;
                lBooking.LastDownloaded = lBooking.LastSaved;
                msgID = lReservation.Row_ReservationID;
            }
            return true;
        }

        /// <summary>The next of the venue's reservations waiting for the PMS, as a DownloadInfo, with the time
        /// it was last saved; false when none waits.</summary>
        public bool DownloadInfoToPMS(int pVenueID, ref byte[] dataBuffer, ref DateTime lastUpdated)
        {
            DateTime lNow = DateTime.Now;
            lock (Bookings) {
                Booking lBooking = Bookings.FirstOrDefault(b => b.Reservation.VenueID == pVenueID
                    && (!b.WebUpdated || (b.LastDownloaded.HasValue && b.LastSaved > b.LastDownloaded.Value))
                    && (!b.HandedOut.HasValue || b.HandedOut.Value < b.LastSaved || lNow - b.HandedOut.Value > Lease));
                if (lBooking == null) return false;
                lBooking.HandedOut = lNow;
                MemoryStream lStream = new MemoryStream();
                new BinaryFormatter().Serialize(lStream, new DownloadInfo { Reservation = lBooking.Reservation, Transactions = lBooking.Transactions, RateNameID = lBooking.RateNameID });
                dataBuffer = lStream.ToArray();
                lastUpdated = lBooking.LastSaved;
                return true;
            }
        }

        /// <summary>Marks the venue's reservation downloaded as the PMS's reservation resID (and group folio
        /// groupID when positive), as of LastDownloaded; false when the service does not hold it.</summary>
        public bool SetWebUpdated2(int row_ResID, int resID, int groupID, int venueID, DateTime LastDownloaded)
        {
            lock (Bookings) {
                Booking lBooking = Bookings.FirstOrDefault(b => b.Reservation.Row_ReservationID == row_ResID && b.Reservation.VenueID == venueID);
                if (lBooking == null) return false;
                lBooking.WebUpdated = true;
                lBooking.LastDownloaded = LastDownloaded;
                lBooking.Reservation.ReservationID = resID;
                if (groupID > 0) lBooking.Reservation.GroupFolio = groupID;
                return true;
            }
        }

        /// <summary>The PMS rate of a channel's bookings at the venue; -1 when none is set.</summary>
        public int GetRateNameID(int pChannelID, int pVenueID, bool pIndividualRate)
        {
            int lRateNameID;
            lock (Bookings) return mChannelRates.TryGetValue(pChannelID + "/" + pVenueID + "/" + pIndividualRate, out lRateNameID) ? lRateNameID : -1;
        }
    }
}
