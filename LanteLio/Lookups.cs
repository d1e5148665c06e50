/*
 * Each lookup list is a static array that starts empty, so a lookup made before loading finds
 * nothing instead of failing. Loading replaces the whole array. Every get method scans its array
 * with Array.Find. That returns the first element whose ID matches, so with duplicate IDs the
 * earlier entry wins. When nothing matches it returns null, and callers must handle that null.
 */
using System;

namespace LanteLio
{
    // The lookup tables of the support CRM, loaded once from the LANBERIX service (IXVIZO.Classes.Base).

    [Serializable]
    public class Product
    {
        public string ProductCode = "";
        public string Description = "";
        public string SupplierName = "";
        // Set when a product is changed or deleted: the code it had, and its new code, description and supplier.
        public string OrginalCode = "";
        public string UpdateCode = "";
        public string UpdateDescription = "";
        public string UpdateSupplier = "";
    }

    public class Products
    {
        public static Product[] mProducts = new Product[0];
    }

    [Serializable]
    public class SupportArea
    {
        /// <summary>
        /// -1 marks an area created without an ID, so getSupportArea(-1) would match such an entry.
        /// </summary>
        public int SupportAreaID { get; set; } = -1;
        public string Name { get; set; } = "";
        public string Currency { get; set; } = "";
    }

    public class SupportAreas
    {
        public static SupportArea[] mSupportAreas = new SupportArea[0];

        public static SupportArea getSupportArea(int pSupportAreaID)
        {
            return Array.Find(mSupportAreas, a => a.SupportAreaID == pSupportAreaID);
        }
    }

    [Serializable]
    public class VenueStatus
    {
        /// <summary>
        /// Casting a member to int gives an ID to pass to getStatus. For example,
        /// (int)VenueStatusTypes.Cancelled is 4.
        /// </summary>
        public enum VenueStatusTypes { Active = 1, Switchoff = 2, NoSupport = 3, Cancelled = 4 }

        public int VenueStatusID = -1;
        public string Name = "";
    }

    public class VenueStatuses
    {
        public static VenueStatus[] mVenueStatuses = new VenueStatus[0];

        public static VenueStatus getStatus(int pVenueStatusID)
        {
            return Array.Find(mVenueStatuses, s => s.VenueStatusID == pVenueStatusID);
        }
    }

    public class TicketStatuses
    {
        [Serializable]
        public class Status
        {
            /// <summary>
            /// There is no default here, so a status created without an ID has ID 0, unlike
            /// VenueStatusID's -1. getStatus(0) can therefore match such a status.
            /// </summary>
            public int TicketStatusID;
            public string Name = "";
        }

        public static Status[] mStatuses = new Status[0];

        public static Status getStatus(int pTicketStatusID)
        {
            return Array.Find(mStatuses, s => s.TicketStatusID == pTicketStatusID);
        }
    }

    public class TicketPriorities
    {
        [Serializable]
        public class Priority
        {
            public int TicketPriorityID;
            public string Name = "";
        }

        public static Priority[] mPriorities = new Priority[0];

        public static Priority getPriority(int pTicketPriorityID)
        {
            return Array.Find(mPriorities, p => p.TicketPriorityID == pTicketPriorityID);
        }
    }
}
