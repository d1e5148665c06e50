/*
 * Holds one device's settings as plain properties: its ids, calendar display counts, which panels
 * are expanded, login state and server URLs. It has no behavior, so unset properties keep the
 * default values: 0, false or null.
 */
using System;
using System.Data.SqlClient;

namespace LANREVO
{
    public class sdlDevice
    {
        public int DeviceId { get; set; }
        public int VenueId { get; set; }
        public int ChannelId { get; set; }
        public int DaysVisibleOnCalendar { get; set; }
        public int HistoryDaysVisibleOnCalendar { get; set; }
        public int RoomsVisibleOnCalendar { get; set; }
        /// <summary>
        /// LastLogin is a non-nullable DateTime, so a device whose login was never recorded holds
        /// DateTime.MinValue.
        /// </summary>
        public DateTime LastLogin { get; set; }
        public bool BookingAgentsExpanded { get; set; }
        public bool GuestsExpanded { get; set; }
        public bool ReservationsExpanded { get; set; }
        public bool TransactionsExpanded { get; set; }
        public bool IsLiteChannel { get; set; }
        public bool IsLoggedIn { get; set; }
        public string LiteServerURL { get; set; }
        public string PMSServerURL { get; set; }
        public string DeviceLinkId { get; set; }
        public int UserId { get; set; }
    }
}
