/*
 * Builds the figures of the period from pFrom up to, but not including, pTo as a table of text
 * rows (Section, Item, Value). It reads the reservations that overlap the period once and derives
 * the room figures from them. It then reads the period's uncancelled transactions once and splits
 * them by sign into charges and payments. Every value is already formatted, so a caller can append
 * rows of its own before binding the table.
 */
using System;
using System.Data;
using System.Linq;
using BrivaRa;
using JalvaVel;

namespace SuReports
{
    /// <summary>
    /// The figures of a period that the day-end and month-end analyses show: rooms sold and occupancy, arrivals
    /// and departures, the charges by product type and the payments by type, as rows of section, item and value.
    /// </summary>
    internal static class PeriodAnalysis
    {
        public static DataTable Analyse(DateTime pFrom, DateTime pTo)
        {
            DataTable result = new DataTable();
            result.Columns.Add("Section", typeof(string));
            result.Columns.Add("Item", typeof(string));
            result.Columns.Add("Value", typeof(string));
            // At least one day, so the occupancy below never divides by zero: a day end passes day
            // to day+1 and gets 1, and a 30-day month gets 30.
            int days = Math.Max(1, (pTo - pFrom).Days);
            int rooms = SdlCache.Products.Count(p => p.IsActive && SdlCache.IsTypeAccommodation(p.ProductTypeID));
            // Active reservations that are not no-shows and overlap the period, arriving before
            // pTo and departing on or after pFrom; a missing guest count adds as zero.
            DataRow[] stays = ScreenData.Table("SELECT ProductID, DateArrival, DateDepart, ISNULL(Adults,0)+ISNULL(Child1,0)+ISNULL(Child2,0)+ISNULL(Child3,0) AS Guests " +
                "FROM SdReservations WHERE IsActive=1 AND ISNULL(NoShow,0)=0 AND DateArrival<@To AND DateDepart>=@From", "@From", pFrom, "@To", pTo).Select();
            int nights = 0, guestNights = 0;
            foreach (DataRow stay in stays)
            {
                DateTime arrival = SdlDB.SQLGetDateTime(stay["DateArrival"]).Date, departure = SdlDB.SQLGetDateTime(stay["DateDepart"]).Date;
                // Nights inside the period, with the stay clipped to the period and never
                // negative. A stay from the 3rd to the 6th, counted for the 5th to the 6th, gives
                // 1 night; a stay departing on pFrom gives 0.
                int n = Math.Max(0, ((departure < pTo ? departure : pTo) - (arrival > pFrom ? arrival : pFrom)).Days);
                // Stays of other products add no nights, but they still count among Arrivals and
                // Departures, which use the whole stays array.
                if (!SdlCache.IsAccommodation(SdlDB.SQLGetId(stay["ProductID"]))) continue;
                nights += n;
                guestNights += n * SdlDB.SQLGetId(stay["Guests"]);
            }
            result.Rows.Add("Rooms", "Rooms", rooms.ToString());
            result.Rows.Add("Rooms", "Room nights sold", nights.ToString());
            // With 20 rooms, 1 day and 15 nights sold this gives 100 × 15 / 20 = 75.0 %.
            result.Rows.Add("Rooms", "Occupancy", rooms == 0 ? "0 %" : (100m * nights / (rooms * days)).ToString("0.0") + " %");
            result.Rows.Add("Rooms", "Guest nights", guestNights.ToString());
            result.Rows.Add("Rooms", "Arrivals", stays.Count(s => SdlDB.SQLGetDateTime(s["DateArrival"]) >= pFrom).ToString());
            result.Rows.Add("Rooms", "Departures", stays.Count(s => SdlDB.SQLGetDateTime(s["DateDepart"]) < pTo && SdlDB.SQLGetDateTime(s["DateDepart"]) >= pFrom).ToString());
            DataRow[] transactions = ScreenData.Table("SELECT ProductID, PaymentTypeID, Amount FROM SdTransactions WHERE Cancel_TransactionID IS NULL " +
                "AND DateEffective>=@From AND DateEffective<@To", "@From", pFrom, "@To", pTo).Select();
            // Positive amounts are charges, summed per product type name in name order, and a
            // blank name shows as Other; zero amounts are neither charges nor payments.
            foreach (var type in transactions.Where(t => SdlDB.SQLGetDecimal(t["Amount"]) > 0)
                .GroupBy(t => SdlCache.GetProductTypeNameFromProductID(SdlDB.SQLGetId(t["ProductID"]))).OrderBy(g => g.Key))
                result.Rows.Add("Charges", type.Key == "" ? "Other" : type.Key, SdlCache.GetCurrencyString(type.Sum(t => SdlDB.SQLGetDecimal(t["Amount"]))));
            result.Rows.Add("Charges", "Total charges", SdlCache.GetCurrencyString(transactions.Where(t => SdlDB.SQLGetDecimal(t["Amount"]) > 0).Sum(t => SdlDB.SQLGetDecimal(t["Amount"]))));
            // Negative amounts are payments, grouped by payment type name, and their sums are
            // negated so they show as positive.
            foreach (var type in transactions.Where(t => SdlDB.SQLGetDecimal(t["Amount"]) < 0)
                .GroupBy(t => SdlCache.GetPaymentTypeName(SdlDB.SQLGetId(t["PaymentTypeID"]))).OrderBy(g => g.Key))
                result.Rows.Add("Payments", type.Key == "" ? "Other" : type.Key, SdlCache.GetCurrencyString(-type.Sum(t => SdlDB.SQLGetDecimal(t["Amount"]))));
            result.Rows.Add("Payments", "Total payments", SdlCache.GetCurrencyString(-transactions.Where(t => SdlDB.SQLGetDecimal(t["Amount"]) < 0).Sum(t => SdlDB.SQLGetDecimal(t["Amount"]))));
            return result;
        }
    }
}
