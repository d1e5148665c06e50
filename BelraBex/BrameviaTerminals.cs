/*
 * Loads POS setup data: terminals with their category-to-storage-area links, the product tablet
 * sales are charged as, the active tablet POS restaurants, and summed cash-up counts. It also
 * declares plain row shapes for the check-in and check-out lists. Each loader opens one
 * DatabaseHandler handler, reads rows through the SQLGet helpers into new objects and returns
 * them. BrameviaTerminals builds its queries from one select text plus a WHERE or ORDER BY suffix.
 * It then fills each terminal's storage links with a second query per terminal on the same
 * handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using DatabaseHandlers;
using DatabaseHandlers.DatabaseInterface;

namespace BelraBex
{
    /// <summary>A POS terminal (SdPosTerminals): its number, revenue group, slip printer and the storage areas of its categories.</summary>
    public class BrameviaTerminal
    {
        /// <summary>The storage area stock of a category is taken from at this terminal.</summary>
        public class CategoryStoragePrinter
        {
            /// <summary>
            /// Both IDs are filled together from one SxCategoryStorageArea row.
            /// </summary>
            public int CategoryID;
            public int StorageAreaID;
        }

        /// <summary>
        /// -1 marks a terminal not read from the database; load replaces it with PosTerminalID.
        /// </summary>
        public int TerminalID = -1;
        public string TermNo = "";
        public string Name = "";
        public int RevGroup = -1;
        public string Printer = "";
        public bool IsActive = true;
        /// <summary>
        /// Starts empty and is filled only by load, with one entry per SxCategoryStorageArea row of
        /// the terminal.
        /// </summary>
        public List<CategoryStoragePrinter> CategoryStoragePrinterList = new List<CategoryStoragePrinter>();
    }

    public static class BrameviaTerminals
    {
        /// <summary>
        /// Callers append a WHERE or ORDER BY clause to this text, so it must stay a complete
        /// SELECT that ends at the table name.
        /// </summary>
        private const string cSelect = "SELECT PosTerminalID,TerminalNo,TerminalName,RevGroup,Printer,IsActive FROM SdPosTerminals";

        /// <summary>The terminal with this ID; null when there is none.</summary>
        public static BrameviaTerminal Load(int pTerminalID)
        {
            // The WHERE filters on the key, so the first row is taken and null is returned when
            // there is none.
            List<BrameviaTerminal> terminals = load(" WHERE PosTerminalID=@ID", pTerminalID);
            return terminals.Count > 0 ? terminals[0] : null;
        }

        public static List<BrameviaTerminal> LoadAll()
        {
            // Passing -1 keeps load from binding @ID, which this ORDER BY suffix does not use.
            return load(" ORDER BY TerminalNo", -1);
        }

        private static List<BrameviaTerminal> load(string pWhere, int pID)
        {
            List<BrameviaTerminal> terminals = new List<BrameviaTerminal>();
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                db.CreateCommand(cSelect + pWhere);
                if (pID > 0) db.AddParameter("@ID", DbType.Int32, pID, ParameterDirection.Input);
                // A null IsActive counts as active through the IsDBNull check.
                using (DbDataReader dr = db.ExecuteReader())
                    while (dr.Read())
                        terminals.Add(new BrameviaTerminal
                        {
                            TerminalID = db.SQLGetId(dr, 0),
                            TermNo = db.SQLGetString(dr, 1),
                            Name = db.SQLGetString(dr, 2),
                            RevGroup = db.SQLGetId(dr, 3),
                            Printer = db.SQLGetString(dr, 4),
                            IsActive = dr.IsDBNull(5) || db.SQLGetBoolean(dr, 5)
                        });
                // Storage links are read after the terminal reader is disposed, reusing the same
                // handler with a fresh command for each terminal, so N terminals cost N further
                // queries.
                foreach (BrameviaTerminal terminal in terminals)
                {
                    db.CreateCommand("SELECT CategoryID,StorageAreaID FROM SxCategoryStorageArea WHERE PosTerminalID=@ID");
                    db.AddParameter("@ID", DbType.Int32, terminal.TerminalID, ParameterDirection.Input);
                    using (DbDataReader dr = db.ExecuteReader())
                        while (dr.Read())
                            terminal.CategoryStoragePrinterList.Add(new BrameviaTerminal.CategoryStoragePrinter { CategoryID = db.SQLGetId(dr, 0), StorageAreaID = db.SQLGetId(dr, 1) });
                }
            }
            return terminals;
        }
    }

    /// <summary>The POS interface settings (SdPosSetup): the product tablet POS sales are charged as.</summary>
    public class POSInterfaceInfo
    {
        /// <summary>
        /// Holds -1 until LoadAll runs, and again after it when the setup table has no row or a
        /// null ProductID.
        /// </summary>
        public int ProductID = -1;

        public void LoadAll()
        {
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // TOP 1 has no ORDER BY, so with several setup rows the database decides which one
                // is read.
                db.CreateCommand("SELECT TOP 1 ProductID FROM SdPosSetup");
                object id = db.ExecuteScalar();
                // Example: a stored 42 gives 42, while no row or a NULL gives -1.
                ProductID = id == null || id == DBNull.Value ? -1 : Convert.ToInt32(id);
            }
        }
    }

    /// <summary>The restaurants of the tablet POS (Lightspeed/iKentoo) the venue takes sales from (SdlTabletPOSRestaurants).</summary>
    public static class TabletPOSInterface
    {
        /// <summary>
        /// Holds the name, the code and the two API values read for one restaurant, all as strings.
        /// </summary>
        public struct TabletPOSRestaurant
        {
            public string TabletPOSName;
            public string TabletPOSCode;
            public string TabletPOSKey;
            public string TabletPOSAuth;
        }

        public static List<TabletPOSRestaurant> LoadPOSRestaurants()
        {
            List<TabletPOSRestaurant> restaurants = new List<TabletPOSRestaurant>();
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // Only active rows are read; SQLBoolean(true) writes the boolean literal for the
                // handler's database straight into the SQL text.
                db.CreateCommand("SELECT Name,Code,APIKey,APIAuth FROM SdlTabletPOSRestaurants WHERE IsActive=" + DatabaseHandler.SQLBoolean(true));
                using (DbDataReader dr = db.ExecuteReader())
                    while (dr.Read())
                        restaurants.Add(new TabletPOSRestaurant { TabletPOSName = db.SQLGetString(dr, 0), TabletPOSCode = db.SQLGetString(dr, 1), TabletPOSKey = db.SQLGetString(dr, 2), TabletPOSAuth = db.SQLGetString(dr, 3) });
            }
            return restaurants;
        }
    }

    /// <summary>What a user counted in their cash-up, per payment type.</summary>
    public class UserCashupPayments
    {
        public int PaymentTypeID;
        public decimal Amount;
    }

    /// <summary>The amounts users counted at cash-up (SdlUserCashupPayments).</summary>
    public static class CashupPayments
    {
        /// <summary>The counted amounts of one cash-up, or of every cash-up consolidated into it.</summary>
        public static List<UserCashupPayments> LoadUserCashPayments(int pCashUpID, bool pIsConsolidated)
        {
            List<UserCashupPayments> payments = new List<UserCashupPayments>();
            using (IDatabase db = DatabaseHandler.GetDatabaseHandler())
            {
                // pIsConsolidated picks the filter column: ConsolidatedCashUpID for a consolidated
                // cash-up, CashUpNumber otherwise. Rows are summed per payment type, so two cash
                // counts of 100 and 50 return a single entry of 150.
                db.CreateCommand("SELECT PaymentTypeID,SUM(Amount) FROM SdlUserCashupPayments WHERE "
                    + (pIsConsolidated ? "ConsolidatedCashUpID=@ID" : "CashUpNumber=@ID") + " GROUP BY PaymentTypeID");
                db.AddParameter("@ID", DbType.Int32, pCashUpID, ParameterDirection.Input);
                using (DbDataReader dr = db.ExecuteReader())
                    while (dr.Read())
                        payments.Add(new UserCashupPayments { PaymentTypeID = db.SQLGetId(dr, 0), Amount = db.SQLGetDecimal(dr, 1) });
            }
            return payments;
        }
    }

    /// <summary>A guest arriving on a date, for the check-in list.</summary>
    public class ReadyForCheckInReservations
    {
        public int ReservationID;
        public int ProductID;
        public int ContactID;
        public string RoomName;
        public string FirstName;
        public string LastName;
        public string Remarks;
        public string GroupName;
        public DateTime ArrivalDate;
        public DateTime DepartureDate;
        /// <summary>
        /// Both pre-check-in dates read DateTime.MinValue when left unset.
        /// </summary>
        public DateTime PreCheckInSent;
        public DateTime PreCheckIn;
    }

    /// <summary>A bill (account or contact) of a reservation departing on a date, for the check-out list.</summary>
    public class ReadyForCheckOutReservations
    {
        public int ReservationID;
        public int AccountID;
        public int ContactID;
        public string Name;
        public string Room;
        public string Group;
        public decimal Balance;
        public DateTime ArrivalDate;
        public DateTime DepartureDate;
    }
}
