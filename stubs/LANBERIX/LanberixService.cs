// Part of the LANBERIX stand-in: the operations of the vendor's LANBERIX web service that the CRM calls
// (JalvaVel.LANBERIX proxy), answered from the Store. Objects travel BinaryFormatter-serialised, as the CRM
// sends and reads them. The licence serial is never issued: like the vendor's licence service seen from a
// machine without a licence, GetSerial always refuses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using IXVIZO.Classes;
using LanteLio;

namespace LanberixServer
{
    public class LanberixService
    {
        private readonly Store mStore;

        public LanberixService(Store pStore)
        {
            mStore = pStore;
        }

        private static byte[] serialize(object pObject)
        {
            using (MemoryStream lStream = new MemoryStream()) {
                new BinaryFormatter().Serialize(lStream, pObject);
                return lStream.ToArray();
            }
        }

        private static T deserialize<T>(byte[] pData)
        {
            using (MemoryStream lStream = new MemoryStream(pData)) {
                return (T)new BinaryFormatter().Deserialize(lStream);
            }
        }

        private bool saved()
        {
            mStore.Save();
            return true;
        }

        /// <summary>
        /// A row as the vendor's tables name its columns: the object's fields and properties, and the
        /// columns the CRM's clauses name that the objects keep under another name.
        /// </summary>
        private static Dictionary<string, object> row(object pItem)
        {
            Dictionary<string, object> lRow = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (FieldInfo f in pItem.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) lRow[f.Name] = f.GetValue(pItem);
            foreach (PropertyInfo p in pItem.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)) lRow[p.Name] = p.GetValue(pItem, null);
            if (pItem is Ticket) {
                lRow["Responsible_UserID"] = ((Ticket)pItem).ResponsibleUserID;
                lRow["DateAmended"] = ((Ticket)pItem).DateSaved;
            }
            if (pItem is LanteLio.Client) lRow["Products"] = string.Join(",", ((LanteLio.Client)pItem).Products);
            if (pItem is LanteLio.Message) lRow["Message"] = ((LanteLio.Message)pItem).MessageString;
            return lRow;
        }

        private IEnumerable table(string pTable)
        {
            switch (pTable.ToLowerInvariant()) {
                case "clients": return mStore.Clients;
                case "tickets": return mStore.Tickets;
                case "messages": return mStore.Messages;
                case "prospectmessages": return mStore.ProspectMessages;
                case "prospects": return mStore.Prospects;
                case "sxuserareas": return mStore.Users.SelectMany(u => u.UserAreas.Cast<User.UserAreasStruct>()).ToList();
                default: throw new ArgumentException("Unknown table " + pTable);
            }
        }

        private IEnumerable<Dictionary<string, object>> rows(string pTable)
        {
            return table(pTable).Cast<object>().Select(row);
        }

        private List<T> select<T>(string pTable, string pWhere)
        {
            Where lWhere = new Where(pWhere, rows);
            return table(pTable).Cast<T>().Where(i => lWhere.Matches(pTable, row(i))).ToList();
        }

        private static void replace<T>(List<T> pList, Predicate<T> pSame, T pItem)
        {
            int i = pList.FindIndex(pSame);
            if (i >= 0) pList[i] = pItem; else pList.Add(pItem);
        }

        // Clients.

        public bool SearchClients(string pWhere, out byte[] pClients)
        {
            pClients = serialize(select<LanteLio.Client>("Clients", pWhere).ToArray());
            return true;
        }

        public bool LoadClient(int pClientID, out byte[] pClientData)
        {
            LanteLio.Client lClient = mStore.Clients.Find(c => c.ClientID == pClientID);
            pClientData = lClient != null ? serialize(lClient) : null;
            return lClient != null;
        }

        /// <summary>
        /// Stores the client; a new client, contact or remark gets its ID here.
        /// </summary>
        public bool SaveClient(byte[] pClientData)
        {
            LanteLio.Client lClient = deserialize<LanteLio.Client>(pClientData);
            if (string.IsNullOrEmpty(lClient.Name)) return false;
            if (lClient.ClientID <= 0) lClient.ClientID = mStore.NextID();
            for (int i = 0; i < (lClient.Contacts ?? new LanteLio.Client.Contact[0]).Length; i++) {
                if (lClient.Contacts[i].ContactID <= 0) lClient.Contacts[i].ContactID = mStore.NextID();
            }
            foreach (Remarks lRemark in lClient.Remarks) {
                if (lRemark.RemarksID <= 0) lRemark.RemarksID = mStore.NextID();
            }
            replace(mStore.Clients, c => c.ClientID == lClient.ClientID, lClient);
            return saved();
        }

        public int GetClientID(string pName)
        {
            LanteLio.Client lClient = mStore.Clients.LastOrDefault(c => string.Equals(c.Name, pName, StringComparison.OrdinalIgnoreCase));
            return lClient != null ? lClient.ClientID : -1;
        }

        public string GetClientName(int pClientID)
        {
            LanteLio.Client lClient = mStore.Clients.Find(c => c.ClientID == pClientID);
            return lClient != null ? lClient.Name : "";
        }

        public string GetClientContactName(int pContactID)
        {
            foreach (LanteLio.Client lClient in mStore.Clients) {
                foreach (LanteLio.Client.Contact lContact in lClient.Contacts ?? new LanteLio.Client.Contact[0]) {
                    if (lContact.ContactID == pContactID) return lContact.FirstName + " " + lContact.LastName;
                }
            }
            return "";
        }

        public bool GetCompanyGroupList(out byte[] pCompanyGroupList)
        {
            pCompanyGroupList = serialize(mStore.Clients.Select(c => c.CompanyGroup).Where(g => !string.IsNullOrEmpty(g)).Distinct().OrderBy(g => g).ToList());
            return true;
        }

        public bool GetSerial(int pClientID, out string pSerial)
        {
            pSerial = "";
            return false;
        }

        public int CountRows(string pTable, string pWhere)
        {
            return select<object>(pTable, pWhere).Count;
        }

        public bool VenueMessagesDue(int pClientID)
        {
            return mStore.Messages.Any(m => m.ClientID == pClientID && m.MessageDate.Date <= DateTime.Today);
        }

        // Prospects, remarks, activity log.

        public string GetProspectName(int pProspectID)
        {
            Prospect lProspect = mStore.Prospects.Find(p => p.ProspectID == pProspectID);
            return lProspect != null ? lProspect.Name : "";
        }

        public bool LoadProspect(int pProspectID, out byte[] pProspectData)
        {
            Prospect lProspect = mStore.Prospects.Find(p => p.ProspectID == pProspectID);
            pProspectData = lProspect != null ? serialize(lProspect) : null;
            return lProspect != null;
        }

        public bool DeleteRemark(int pRemarksID)
        {
            return mStore.Clients.Sum(c => c.Remarks.RemoveAll(r => r.RemarksID == pRemarksID)) > 0 && saved();
        }

        public bool DeleteProspectRemark(int pRemarksID)
        {
            return mStore.Prospects.Sum(p => p.Remarks.RemoveAll(r => r.RemarksID == pRemarksID)) > 0 && saved();
        }

        public bool SaveActivity(string pDetails, int pCategory, int pDataID, int pUserID)
        {
            mStore.Activities.Add(new Store.Activity { Details = pDetails, Category = pCategory, DataID = pDataID, UserID = pUserID, Date = DateTime.Now });
            return saved();
        }

        // Tickets.

        public bool LoadTickets(string pWhere, out byte[] pTickets)
        {
            pTickets = serialize(select<Ticket>("Tickets", pWhere).ToArray());
            return true;
        }

        public bool LoadTicket(int pTicketID, out byte[] pTicketData)
        {
            Ticket lTicket = mStore.Tickets.Find(t => t.TicketID == pTicketID);
            pTicketData = lTicket != null ? serialize(lTicket) : null;
            return lTicket != null;
        }

        public bool SaveTicket(byte[] pTicketData, out int pTicketID)
        {
            Ticket lTicket = deserialize<Ticket>(pTicketData);
            pTicketID = -1;
            if (mStore.Clients.Find(c => c.ClientID == lTicket.ClientID) == null) return false;
            if (lTicket.TicketID <= 0) lTicket.TicketID = mStore.NextID();
            replace(mStore.Tickets, t => t.TicketID == lTicket.TicketID, lTicket);
            pTicketID = lTicket.TicketID;
            return saved();
        }

        /// <summary>
        /// How many tickets the user is responsible for in each status.
        /// </summary>
        public bool CalcTickets(int pUserID, out byte[] pDescriptions)
        {
            Func<TicketStatus, string> lCount = s => mStore.Tickets.Count(t => t.ResponsibleUserID == pUserID && t.TicketStatusID == (int)s).ToString();
            DBCommands.TicketStatusDescriptions lDescriptions;
            lDescriptions.ReAssigned = lCount(TicketStatus.Re_Assigned);
            lDescriptions.FutureEnhancement = lCount(TicketStatus.Enhancement);
            lDescriptions.Closed = lCount(TicketStatus.Closed);
            lDescriptions.InProgress = lCount(TicketStatus.In_Progress);
            lDescriptions.WaitingClient = lCount(TicketStatus.Waiting_For_Client);
            lDescriptions.Bug = lCount(TicketStatus.Bug);
            lDescriptions.Integration = lCount(TicketStatus.Integration);
            lDescriptions.Installation = lCount(TicketStatus.Installation);
            lDescriptions.AccManage = lCount(TicketStatus.Accountancy_Management);
            lDescriptions.IT = lCount(TicketStatus.Waiting_For_IT);
            pDescriptions = serialize(lDescriptions);
            return true;
        }

        // Actions (messages) on clients and prospects.

        public bool LoadMessages(string pWhere, out byte[] pMessages)
        {
            pMessages = serialize(select<LanteLio.Message>("Messages", pWhere).ToArray());
            return true;
        }

        public bool LoadProspectMessages(string pWhere, out byte[] pMessages)
        {
            pMessages = serialize(select<ProspectMessage>("ProspectMessages", pWhere).ToArray());
            return true;
        }

        public bool LoadMessage(int pMessageID, out byte[] pMessageData)
        {
            LanteLio.Message lMessage = mStore.Messages.Find(m => m.MessageID == pMessageID);
            pMessageData = lMessage != null ? serialize(lMessage) : null;
            return lMessage != null;
        }

        public bool LoadProspectMessage(int pMessageID, out byte[] pMessageData)
        {
            ProspectMessage lMessage = mStore.ProspectMessages.Find(m => m.MessageID == pMessageID);
            pMessageData = lMessage != null ? serialize(lMessage) : null;
            return lMessage != null;
        }

        public bool SaveMessage(byte[] pMessageData)
        {
            LanteLio.Message lMessage = deserialize<LanteLio.Message>(pMessageData);
            if (lMessage.MessageID <= 0) lMessage.MessageID = mStore.NextID();
            replace(mStore.Messages, m => m.MessageID == lMessage.MessageID, lMessage);
            return saved();
        }

        public bool SaveProspectMessage(byte[] pMessageData)
        {
            ProspectMessage lMessage = deserialize<ProspectMessage>(pMessageData);
            if (lMessage.MessageID <= 0) lMessage.MessageID = mStore.NextID();
            replace(mStore.ProspectMessages, m => m.MessageID == lMessage.MessageID, lMessage);
            return saved();
        }

        public bool DeleteMessage(int pMessageID)
        {
            return mStore.Messages.RemoveAll(m => m.MessageID == pMessageID) > 0 && saved();
        }

        public bool DeleteProspectMessage(int pMessageID)
        {
            return mStore.ProspectMessages.RemoveAll(m => m.MessageID == pMessageID) > 0 && saved();
        }

        // Support areas, products, users, global message.

        /// <summary>
        /// The area, or a new empty one for an ID that has none (the area form fills it in).
        /// </summary>
        public bool LoadSupportArea(int pSupportAreaID, out byte[] pSupportAreaData)
        {
            pSupportAreaData = serialize(mStore.SupportAreas.Find(a => a.SupportAreaID == pSupportAreaID) ?? new SupportArea());
            return true;
        }

        public bool SaveSupportArea(byte[] pSupportAreaData)
        {
            SupportArea lArea = deserialize<SupportArea>(pSupportAreaData);
            if (lArea.SupportAreaID <= 0) lArea.SupportAreaID = mStore.NextID();
            replace(mStore.SupportAreas, a => a.SupportAreaID == lArea.SupportAreaID, lArea);
            return saved();
        }

        /// <summary>
        /// Deletes an area that no client is in, and takes it from the users.
        /// </summary>
        public bool DeleteArea(int pSupportAreaID)
        {
            if (mStore.Clients.Any(c => c.SupportAreaID == pSupportAreaID)) return false;
            foreach (User lUser in mStore.Users) {
                lUser.UserAreas = new ArrayList(lUser.UserAreas.Cast<User.UserAreasStruct>().Where(a => a.SupportAreaID != pSupportAreaID).ToList());
            }
            return mStore.SupportAreas.RemoveAll(a => a.SupportAreaID == pSupportAreaID) > 0 && saved();
        }

        public bool SaveCreatedProduct(byte[] pProducts)
        {
            foreach (Product lProduct in deserialize<List<Product>>(pProducts)) {
                if (mStore.Products.Exists(p => p.ProductCode == lProduct.ProductCode)) return false;
                mStore.Products.Add(lProduct);
            }
            return saved();
        }

        public bool UpdateIXVIZOProducts(byte[] pProducts)
        {
            foreach (Product lUpdate in deserialize<List<Product>>(pProducts)) {
                Product lProduct = mStore.Products.Find(p => p.ProductCode == lUpdate.OrginalCode);
                if (lProduct == null) return false;
                lProduct.ProductCode = lUpdate.UpdateCode;
                lProduct.Description = lUpdate.UpdateDescription;
                lProduct.SupplierName = lUpdate.UpdateSupplier;
            }
            return saved();
        }

        public bool DeleteIXVIZOProducts(byte[] pProducts)
        {
            foreach (Product lDelete in deserialize<List<Product>>(pProducts)) {
                if (mStore.Products.RemoveAll(p => p.ProductCode == lDelete.OrginalCode) == 0) return false;
            }
            return saved();
        }

        public bool IsAdministrator(int pUserID)
        {
            return mStore.Users.Exists(u => u.UserID == pUserID && u.IsAdministrator);
        }

        public string GetGlobalMessage()
        {
            return mStore.GlobalMessage;
        }

        public bool UpdateGlobalMessage(string pMessage)
        {
            mStore.GlobalMessage = pMessage ?? "";
            return saved();
        }

        // The lookup tables the CRM caches at start.

        public bool LoadUsersCache(out byte[] pData) { pData = serialize(mStore.Users.ToArray()); return true; }
        public bool LoadSupportAreasCache(out byte[] pData) { pData = serialize(mStore.SupportAreas.ToArray()); return true; }
        public bool LoadProductsCache(out byte[] pData) { pData = serialize(mStore.Products.ToArray()); return true; }
        public bool LoadVenueStatusesCache(out byte[] pData) { pData = serialize(mStore.VenueStatuses.ToArray()); return true; }
        public bool LoadTicketStatusesCache(out byte[] pData) { pData = serialize(mStore.TicketStatuses.ToArray()); return true; }
        public bool LoadTicketPrioritiesCache(out byte[] pData) { pData = serialize(mStore.TicketPriorities.ToArray()); return true; }
        public bool LoadContactTypesCache(out byte[] pData) { pData = serialize(mStore.ContactTypes.ToArray()); return true; }
        public bool LoadCountriesCache(out byte[] pData) { pData = serialize(mStore.Countries.ToArray()); return true; }
    }
}
