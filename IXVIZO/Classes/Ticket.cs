using System;

namespace IXVIZO.Classes
{
    /// <summary>
    /// The ticket statuses, by their TicketStatusID in the service.
    /// </summary>
    public enum TicketStatus
    {
        Open = 1, Waiting_For_Client = 2, Re_Assigned = 3, In_Progress = 4, Closed = 5, Enhancement = 6,
        Bug = 7, Installation = 8, Integration = 9, Accountancy_Management = 10, Waiting_For_IT = 11
    }

    /// <summary>
    /// A support ticket raised for a client. The contact is a client contact (ContactID) or, with ContactID -1,
    /// the name and number typed in. HandledProducts holds the product codes, each followed by a comma.
    /// </summary>
    [Serializable]
    public class Ticket
    {
        public int TicketID = -1;
        public int ClientID = -1;
        public int ContactID = -1;
        public string ContactsName = "";
        public string ContactsNumber = "";
        public string Description = "";
        public string Solution = "";
        public string HandledProducts = "";
        public int TicketStatusID = (int)TicketStatus.Open;
        public int TicketPriorityID = 1;
        public int ResponsibleUserID = -1;
        public int CreatedUserID = -1;
        public DateTime DateCreated = DateTime.Now;
        public DateTime DateSaved = DateTime.Now;
        public DateTime DateClosed;
        public bool HasReminderDate;
        public DateTime ReminderDate = DateTime.Today;
    }
}
