/*
 * Shows the period figures of one picked day and lets the user stamp that day's open transactions
 * with it as their day end. analyse runs at construction, on Analyse and after each close, and
 * each time it rewrites the grid and the message. The two static events let the host open its
 * reservation lists; a button does nothing unless the host has subscribed to its event.
 */
using System;
using System.Data;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;
using JalvaVel.LordaliaWCF.Enums;

namespace SuReports
{
    /// <summary>
    /// The day-end analysis of a day: rooms sold, occupancy, arrivals and departures, charges and payments. Close
    /// day puts the day's transactions that are in no day end yet into this one. The day's reservations and all
    /// reservations open in the host's reservation list.
    /// </summary>
    public class SuhDayEndAnalysis : FormTemplate
    {
        public delegate void OpenSuhAllReservationsFunc(DateTime pStartDate, DateTime pEndDate);
        public static event OpenSuhAllReservationsFunc callerOpenSuhAllReservationsFunc;
        public delegate void OpenSuhAllResersFunc();
        public static event OpenSuhAllResersFunc callerOpenSuhAllResersFunc;

        private DateTimePicker DayPicker;
        private DataGridView AnalysisGrid;
        private Label MessageLabel;

        public SuhDayEndAnalysis()
        {
            InitializeComponent();
            analyse();
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Day-end analysis", 560, 500);
            ScreenData.Label(this, "Day", 12, 12, 35);
            DayPicker = ScreenData.Add(this, new DateTimePicker(), 50, 12, 130);
            DayPicker.Format = DateTimePickerFormat.Short;
            DayPicker.Value = DateTime.Today;
            ScreenData.Button(this, "Analyse", 190, 10, (s, e) => analyse());
            ScreenData.Button(this, "Close day", 285, 10, CloseDayButton_Click);
            AnalysisGrid = ScreenData.Grid(this, 12, 45, 536, 380);
            MessageLabel = ScreenData.Label(this, "", 12, 432, 536);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Day's reservations", 12, 464, (s, e) => { if (callerOpenSuhAllReservationsFunc != null) callerOpenSuhAllReservationsFunc(DayPicker.Value.Date, DayPicker.Value.Date.AddDays(1)); }, 130).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "All reservations", 148, 464, (s, e) => { if (callerOpenSuhAllResersFunc != null) callerOpenSuhAllResersFunc(); }, 120).Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Close", 458, 464, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void analyse()
        {
            DateTime day = DayPicker.Value.Date;
            AnalysisGrid.DataSource = PeriodAnalysis.Analyse(day, day.AddDays(1));
            // Counts every transaction of the day that has no day end, cancelled ones included,
            // which is the same set that Close day stamps.
            int open = SdlDB.SQLGetZeroId(ScreenData.Scalar("SELECT COUNT(*) FROM SdTransactions WHERE InDayEnd IS NULL AND DateEffective>=@From AND DateEffective<@To",
                "@From", day, "@To", day.AddDays(1)));
            MessageLabel.Text = open == 0 ? "No transactions of this day wait for its day end." : open + " transactions of this day are in no day end yet.";
        }

        private void CloseDayButton_Click(object sender, EventArgs e)
        {
            DateTime day = DayPicker.Value.Date;
            // Only rows that still have no day end are taken, so closing the same day again takes
            // only transactions posted since; InDayEnd gets the day as yyyy-MM-dd text.
            int closed = ScreenData.Execute("UPDATE SdTransactions SET InDayEnd=@Day WHERE InDayEnd IS NULL AND DateEffective>=@From AND DateEffective<@To",
                "@Day", day.ToString("yyyy-MM-dd"), "@From", day, "@To", day.AddDays(1));
            SdlDB.DBServer.AddActivity("Day end of " + day.ToShortDateString() + ": " + closed + " transactions", ActivityCategory.Posting, -1, SdlCache.ActiveUserID);
            analyse();
            // This is set after analyse, which rewrites the label, so the result of the close is
            // what stays on screen.
            MessageLabel.Text = "Day end of " + day.ToShortDateString() + " done: " + closed + " transactions.";
        }
    }
}
