// Part of the LANBERIX stand-in: what the service keeps (clients, tickets, actions, prospects, the lookup
// tables, the global message, the activity log), in memory and, when a file is named, in that file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using IXVIZO.Classes;
using LanteLio;

namespace LanberixServer
{
    [Serializable]
    public class Store
    {
        [Serializable]
        public class Activity
        {
            public string Details;
            public int Category, DataID, UserID;
            public DateTime Date;
        }

        public List<LanteLio.Client> Clients = new List<LanteLio.Client>();
        public List<Prospect> Prospects = new List<Prospect>();
        public List<Ticket> Tickets = new List<Ticket>();
        public List<LanteLio.Message> Messages = new List<LanteLio.Message>();
        public List<ProspectMessage> ProspectMessages = new List<ProspectMessage>();
        public List<Activity> Activities = new List<Activity>();
        public List<User> Users = new List<User>();
        public List<SupportArea> SupportAreas = new List<SupportArea>();
        public List<Product> Products = new List<Product>();
        public List<VenueStatus> VenueStatuses = new List<VenueStatus>();
        public List<TicketStatuses.Status> TicketStatuses = new List<TicketStatuses.Status>();
        public List<TicketPriorities.Priority> TicketPriorities = new List<TicketPriorities.Priority>();
        public List<DBCommands.ContactTypes> ContactTypes = new List<DBCommands.ContactTypes>();
        public List<SdlCountry> Countries = new List<SdlCountry>();
        public string GlobalMessage = "";
        private int mLastID;

        [NonSerialized]
        private string mFile;

        public int NextID()
        {
            return ++mLastID;
        }

        /// <summary>
        /// The store kept in pFile (made with the lookup tables when the file does not exist yet), or a new
        /// store in memory only when pFile is null.
        /// </summary>
        public static Store Open(string pFile)
        {
            Store lStore;
            if (pFile != null && File.Exists(pFile)) {
                using (FileStream lStream = File.OpenRead(pFile)) {
                    lStore = (Store)new BinaryFormatter().Deserialize(lStream);
                }
            } else {
                lStore = new Store();
                lStore.seed();
            }
            lStore.mFile = pFile;
            lStore.Save();
            return lStore;
        }

        public void Save()
        {
            if (mFile == null) return;
            using (FileStream lStream = File.Create(mFile)) {
                new BinaryFormatter().Serialize(lStream, this);
            }
        }

        /// <summary>
        /// The lookup tables of a new support database and its first user, the administrator "admin".
        /// </summary>
        private void seed()
        {
            SupportAreas.Add(new SupportArea { SupportAreaID = NextID(), Name = "Support", Currency = "ZAR" });
            User lAdmin = new User { UserID = NextID(), Username = "admin", FirstName = "System", LastName = "Administrator", UserType = 0, IsAdministrator = true, Status = "Available" };
            lAdmin.UserAreas.Add(new User.UserAreasStruct { UserID = lAdmin.UserID, SupportAreaID = SupportAreas[0].SupportAreaID });
            Users.Add(lAdmin);
            string[] lVenue = { "Active", "Switched off", "No support", "Cancelled" };
            for (int i = 0; i < lVenue.Length; i++) VenueStatuses.Add(new VenueStatus { VenueStatusID = i + 1, Name = lVenue[i] });
            string[] lTicket = { "Open", "Waiting for Client", "Re-Assigned", "In Progress", "Closed", "Enhancement", "Bug", "Installation", "Integration", "Account Management", "Waiting for IT" };
            for (int i = 0; i < lTicket.Length; i++) TicketStatuses.Add(new TicketStatuses.Status { TicketStatusID = i + 1, Name = lTicket[i] });
            string[] lPriority = { "Low", "Normal", "High", "Urgent" };
            for (int i = 0; i < lPriority.Length; i++) TicketPriorities.Add(new TicketPriorities.Priority { TicketPriorityID = i + 1, Name = lPriority[i] });
            string[] lContact = { "Owner", "Manager", "Accounts", "Reception" };
            for (int i = 0; i < lContact.Length; i++) ContactTypes.Add(new DBCommands.ContactTypes { ContactTypeID = i + 1, Name = lContact[i] });
            Products.Add(new Product { ProductCode = "PMS", Description = "Reservations desktop" });
            Products.Add(new Product { ProductCode = "POS", Description = "Point of sale" });
            Products.Add(new Product { ProductCode = "CRS", Description = "Central reservations" });
            string[] lCountries = { "South Africa", "Namibia", "Botswana" };
            for (int i = 0; i < lCountries.Length; i++) Countries.Add(new SdlCountry { ID = i + 1, Name = lCountries[i] });
        }
    }
}
