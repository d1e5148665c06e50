/*
 * A list control that shows the active venue's guest surveys, newest first. Either refreshList
 * overload rebuilds the list from one query: the venue is always a condition, a reservation ID
 * above 0 adds another, and a from-date adds a date range.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF.Structs;

namespace SulUtils
{
    /// <summary>
    /// The guest surveys (reviews) the venue received, newest first: all of them, those of one
    /// reservation (pReservationID above 0), or those received between two dates.
    /// </summary>
    public class SulSurveys : UserControl
    {
        private readonly ListView SurveysListView = new ListView();

        public SulSurveys()
        {
            SurveysListView.Dock = DockStyle.Fill;
            SurveysListView.View = View.Details;
            SurveysListView.FullRowSelect = true;
            SurveysListView.Columns.Add("Received", 80);
            SurveysListView.Columns.Add("Folio", 55, HorizontalAlignment.Right);
            SurveysListView.Columns.Add("Guest", 130);
            SurveysListView.Columns.Add("Source", 80);
            SurveysListView.Columns.Add("Score", 50, HorizontalAlignment.Right);
            SurveysListView.Columns.Add("Comments", 300);
            Controls.Add(SurveysListView);
        }

        public void refreshList(int pReservationID)
        {
            // DateTime.MinValue as the from-date means no date condition.
            refreshList(pReservationID, DateTime.MinValue, DateTime.MinValue);
        }

        public void refreshList(int pReservationID, DateTime pFromDate, DateTime pToDate)
        {
            string sql = "SELECT DateReceived,ReservationID,GuestName,Source,Score,Comments FROM SdSurveys WHERE VenueID=@VenueID";
            List<DBParam> lParams = new List<DBParam> { new DBParam { Name = "@VenueID", DBType = SqlDbType.Int, Value = SdlCache.ActiveVenueID } };
            if (pReservationID > 0)
            {
                sql += " AND ReservationID=@ReservationID";
                lParams.Add(new DBParam { Name = "@ReservationID", DBType = SqlDbType.Int, Value = pReservationID });
            }
            // The to-date becomes the start of the next day and is compared exclusively, so 1 to 3
            // March takes surveys before 4 March. The to-date is read only when a from-date is
            // given.
            if (pFromDate > DateTime.MinValue)
            {
                sql += " AND DateReceived >= @FromDate AND DateReceived < @ToDate";
                lParams.Add(new DBParam { Name = "@FromDate", DBType = SqlDbType.DateTime, Value = pFromDate.Date });
                lParams.Add(new DBParam { Name = "@ToDate", DBType = SqlDbType.DateTime, Value = pToDate.Date.AddDays(1) });
            }
            DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql + " ORDER BY DateReceived DESC", lParams));
            // BeginUpdate holds repainting until EndUpdate, so the clear and the refill show once.
            SurveysListView.BeginUpdate();
            SurveysListView.Items.Clear();
            // A null table leaves the list empty, since it was cleared just above.
            if (dt != null)
                foreach (DataRow row in dt.Rows)
                {
                    // Cells are read by position, so the order of the SELECT columns must match
                    // the columns set up in the constructor.
                    ListViewItem item = new ListViewItem(SdlDB.SQLGetDateTime(row[0]).ToString("dd/MM/yyyy"));
                    item.SubItems.Add(SdlDB.SQLGetZeroId(row[1]).ToString());
                    item.SubItems.Add(SdlDB.SQLGetString(row[2]));
                    item.SubItems.Add(SdlDB.SQLGetString(row[3]));
                    // Scores show with one decimal place.
                    item.SubItems.Add(SdlDB.SQLGetDecimal(row[4]).ToString("0.0"));
                    item.SubItems.Add(SdlDB.SQLGetString(row[5]));
                    SurveysListView.Items.Add(item);
                }
            SurveysListView.EndUpdate();
        }
    }
}
