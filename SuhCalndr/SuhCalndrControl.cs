/*
 * Draws a booking grid with one row per room, grouped under its room type, and one column per day
 * from the start date, and lets the user act on it with the mouse. Rows come from SdlCache in
 * loadRows. The reservations for the visible period come from the server in
 * SulCalndr_UploadBooksDisplay. OnPaint derives every cell from mRows, mBookings, mStartDate and
 * mDays through bookingAt. Mouse handlers share the selection fields, then pass a SuhWhere to the
 * booking dialog or to the host through the three events. Nothing loads until SuhCalndrActivate
 * sets mActive.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace SuhCalndr
{
    /// <summary>
    /// The booking chart of the RES window: the venue's rooms under their room types down the side, the days
    /// across, and each reservation over the nights it stays in its room. The ribbon's views pick which
    /// bookings stand out (Avail shows the free rooms of each type per day). Dragging over free days books
    /// them, a double-click opens a booking, the right button offers the other actions.
    /// </summary>
    public class SuhCalndrControl : UserControl
    {
        public delegate void SuhNewGroupFunc(DateTime pArrival, int pProductID);
        public delegate void SuhCalndrClickFunc(SuhWhere pVals);
        public delegate void SuhCalndrOpenResFunc(int pReservationID);

        /// <summary>
        /// callerNewGroupFunc gets the day clicked and the row's ProductID, which is -1 on a room
        /// type's row. callerClickFunc gets a SuhWhere whose mRetval is 1 for a booked selection, 3
        /// for room statuses and 4 for a quote. callerOpenResFunc gets a reservation ID.
        /// </summary>
        public event SuhNewGroupFunc callerNewGroupFunc;
        public event SuhCalndrClickFunc callerClickFunc;
        public event SuhCalndrOpenResFunc callerOpenResFunc;

        /// <summary>
        /// One chart row. ProductTypeID is set on the type's own row and on each of its rooms, so
        /// freeRooms can count a type's rooms by it.
        /// </summary>
        private class CalndrRow
        {
            public int ProductID;       // -1 on a room type's own row
            public int ProductTypeID;
            public string Name;
        }

        /// <summary>
        /// Pixel sizes that painting and hitCell both use, so a change to one changes both the
        /// drawing and the click mapping.
        /// </summary>
        private const int cRowHeight = 20, cDayWidth = 46, cNameWidth = 150, cHeaderHeight = 34;

        // By status ID: 0 confirmed, 1 provisional, 2 in house, 3 checked out, 4 active out (left with a balance).
        private static readonly Color[] sStatusColors = { Color.LightSkyBlue, Color.Khaki, Color.LightGreen, Color.Silver, Color.SandyBrown };
        /// <summary>
        /// Pairs of a view code and the label shown in mViewLabel; inView decides which bookings
        /// each code keeps in colour.
        /// </summary>
        private static readonly string[,] sViews = { { "Norm", "All reservations" }, { "Prov", "Provisional" }, { "Conf", "Confirmed" },
            { "In", "In house" }, { "Out", "Checked out" }, { "AOut", "Active out" }, { "Bal", "Open balances" },
            { "Int", "Internet" }, { "Avail", "Availability" } };

        /// <summary>
        /// Each room type row is followed directly by its rooms; the row index is what scrolling,
        /// hitCell and the selection use.
        /// </summary>
        private List<CalndrRow> mRows = new List<CalndrRow>();
        /// <summary>
        /// Holds only the reservations of the loaded period, is replaced whole on each load and is
        /// never null.
        /// </summary>
        private List<BrameviaReservation> mBookings = new List<BrameviaReservation>();
        private DateTime mStartDate = DateTime.Today;
        /// <summary>
        /// The number of day columns, which is also the length of the period loaded from the
        /// server; ShCalndrResetDLL recomputes it from the width.
        /// </summary>
        private int mDays = 14;
        private string mView = "Norm";
        /// <summary>
        /// False until SuhCalndrActivate, so loads and refresh events before login do nothing.
        /// </summary>
        private bool mActive = false;
        private bool mMayRedraw = true;
        private int mTreeLayout = -1;
        /// <summary>
        /// Index of the first row drawn below the header, kept equal to the scroll bar's value.
        /// </summary>
        private int mTopRow = 0;
        // The free days being dragged over in one room: the row, the day pressed and the day reached.
        private int mSelRow = -1, mSelFrom = -1, mSelTo = -1;
        /// <summary>
        /// Reservation last clicked, outlined in red; -1 when none.
        /// </summary>
        private int mSelectedResID = -1;

        private Panel mToolPanel;
        private DateTimePicker mDatePicker;
        private Label mViewLabel;
        private VScrollBar mScroll;

        public SuhCalndrControl()
        {
            // With UserPaint and AllPaintingInWmPaint, OnPaint draws everything; double buffering
            // stops flicker, and ResizeRedraw repaints the whole control on every resize.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
            mToolPanel = new Panel();
            mToolPanel.Dock = DockStyle.Top;
            mToolPanel.Height = 30;
            mDatePicker = new DateTimePicker();
            mDatePicker.Format = DateTimePickerFormat.Custom;
            mDatePicker.CustomFormat = "ddd dd MMM yyyy";
            mDatePicker.SetBounds(72, 4, 150, 22);
            mDatePicker.ValueChanged += new EventHandler(mDatePicker_ValueChanged);
            mViewLabel = new Label();
            mViewLabel.SetBounds(340, 7, 300, 18);
            mViewLabel.Font = new Font(Font, FontStyle.Bold);
            // The << and >> buttons move the chart by a week, < and > by a day, and Today (pDays
            // 0) jumps to today; they are laid out left to right by their pLeft values.
            mToolPanel.Controls.AddRange(new Control[] { toolButton("<<", -7, 4), toolButton("<", -1, 38), mDatePicker,
                toolButton(">", 1, 226), toolButton(">>", 7, 260), toolButton("Today", 0, 294), mViewLabel });
            mScroll = new VScrollBar();
            mScroll.Dock = DockStyle.Right;
            mScroll.Scroll += new ScrollEventHandler(mScroll_Scroll);
            Controls.Add(mScroll);
            Controls.Add(mToolPanel);
            mViewLabel.Text = viewName(mView);
            // The event is static, so the control stays subscribed until Dispose removes the
            // handler.
            SdlDB.evRefreshCalender += new SdlDB.delRefreshCalender(SdlDB_evRefreshCalender);
        }

        /// <summary>
        /// A pDays of 0 makes the wider Today button; every button sets StartDate, so each click
        /// also reloads bookings.
        /// </summary>
        private Button toolButton(string pText, int pDays, int pLeft)
        {
            Button b = new Button();
            b.Text = pText;
            b.SetBounds(pLeft, 3, pDays == 0 ? 42 : 32, 24);
            b.Click += delegate { StartDate = pDays == 0 ? DateTime.Today : mStartDate.AddDays(pDays); };
            return b;
        }

        protected override void Dispose(bool disposing)
        {
            // A new delegate over the same method and instance compares equal to the one added, so
            // this removes the subscription made in the constructor.
            if (disposing) SdlDB.evRefreshCalender -= new SdlDB.delRefreshCalender(SdlDB_evRefreshCalender);
            base.Dispose(disposing);
        }

        #region What the host calls

        /// <summary>False holds the chart as it is drawn; true draws it again.</summary>
        public bool MayRedraw
        {
            get { return mMayRedraw; }
            set
            {
                mMayRedraw = value;
                // While false, OnPaint stops after base.OnPaint; turning it back on forces one
                // full repaint.
                if (value) Invalidate();
            }
        }

        /// <summary>The first day shown; setting it loads that period's bookings.</summary>
        public DateTime StartDate
        {
            get { return mStartDate; }
            set
            {
                // The time of day is dropped so day arithmetic and the date comparisons in
                // painting line up.
                mStartDate = value.Date;
                // The picker's ValueChanged sets StartDate again; setting it only when different
                // stops that loop.
                if (mDatePicker.Value.Date != mStartDate) mDatePicker.Value = mStartDate;
                // Reloads even when the date did not change, so the Today button also refreshes
                // the chart.
                SulCalndr_UploadBooksDisplay();
            }
        }

        public int DayCount { get { return mDays; } }
        public string View { get { return mView; } }

        /// <summary>
        /// Starts the chart once a user is logged in: its rooms from SdlCache and its bookings from the
        /// server. pTreeLayout is the layout the program was started with (TreeLayout=); the chart has one,
        /// rooms under their room types.
        /// </summary>
        public void SuhCalndrActivate(int pTreeLayout)
        {
            // Rows are loaded before ShCalndrResetDLL so its scroll bar update sees the row count.
            // If the width adds days, bookings load inside ShCalndrResetDLL and then once more
            // here.
            mTreeLayout = pTreeLayout;
            mActive = true;
            loadRows();
            ShCalndrResetDLL();
            SulCalndr_UploadBooksDisplay();
        }

        /// <summary>
        /// Fits the days shown to the chart's width (after the host moved or sized it), loading the bookings
        /// of days that come into view.
        /// </summary>
        public void ShCalndrResetDLL()
        {
            // A ceiling division, so a partly visible last column counts as a day. For example, a
            // chart 800 wide gives (800 - 150 + 45) / 46 = 15. The result is at least 1 when the
            // chart is narrower than the name column.
            int days = Math.Max(1, (chartArea().Width - cNameWidth + cDayWidth - 1) / cDayWidth);
            // Only a wider chart needs a reload; when it narrows, the bookings already loaded
            // still cover the fewer days.
            bool more = days > mDays;
            mDays = days;
            updateScroll();
            if (more) SulCalndr_UploadBooksDisplay();
            else Invalidate();
        }

        /// <summary>Loads the bookings of the days shown from the server again and redraws them.</summary>
        public void SulCalndr_UploadBooksDisplay()
        {
            if (!mActive) return;
            try
            {
                // The period runs from mStartDate to mStartDate plus mDays. A null reply becomes
                // an empty list. If the call throws, the previous bookings stay and are drawn
                // again.
                mBookings = SdlDB.DBServer.LoadCalendarReservations(mStartDate, mStartDate.AddDays(mDays)) ?? new List<BrameviaReservation>();
            }
            catch (Exception ex)
            {
                // The exception is shown to the user only when CheckServerError returns false.
                if (!SdlDB.CheckServerError(ex)) SulException.showException(ex, this, "Booking chart");
            }
            Invalidate();
        }

        /// <summary>
        /// Shows the bookings of a view (Prov, Conf, In, Out, AOut, Bal, Int) in their colours and the rest
        /// greyed; Norm shows all; Avail shows the free rooms of each room type per day.
        /// </summary>
        public void SulCalndr_ChangeView(string pView)
        {
            // Any code is accepted: one not in sViews behaves like Norm in inView and is shown as
            // its own text in the label.
            mView = pView;
            mViewLabel.Text = viewName(pView);
            Invalidate();
        }

        /// <summary>Prints the chart as it is on the screen, on one landscape page.</summary>
        public void SulCalndr_PrintScreen()
        {
            // Captures the whole control, toolbar included. Bitmap refuses a zero width or height,
            // hence the minimum of 1.
            Bitmap bmp = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
            DrawToBitmap(bmp, new Rectangle(0, 0, bmp.Width, bmp.Height));
            PrintDocument doc = new PrintDocument();
            doc.DocumentName = "Booking chart " + mStartDate.ToShortDateString();
            doc.DefaultPageSettings.Landscape = true;
            doc.PrintPage += delegate(object sender, PrintPageEventArgs e)
            {
                Rectangle m = e.MarginBounds;
                // The smaller ratio makes the image fit the margins and keeps its aspect. For
                // example, margins 1000×700 and a bitmap 1200×600 give 0.833, so it prints
                // 1000×500. A small bitmap is enlarged the same way.
                float scale = Math.Min((float)m.Width / bmp.Width, (float)m.Height / bmp.Height);
                e.Graphics.DrawImage(bmp, m.Left, m.Top, bmp.Width * scale, bmp.Height * scale);
            };
            try
            {
                PrintDialog dlg = new PrintDialog();
                dlg.Document = doc;
                dlg.UseEXDialog = true;
                if (dlg.ShowDialog(this) == DialogResult.OK) doc.Print();
            }
            catch (Exception ex)
            {
                SulException.showException(ex, this, "Print Calendar");
            }
            finally
            {
                // Print runs the PrintPage handler before it returns, so the bitmap is used only
                // before this dispose.
                bmp.Dispose();
            }
        }

        /// <summary>
        /// What a cell shows: on a room's row the guest (or group) staying that day, on a room type's row in
        /// the Avail view the number of its rooms still free.
        /// </summary>
        public string CellText(int pRow, int pDay)
        {
            // pRow indexes mRows and pDay counts days from mStartDate. Neither is range-checked.
            CalndrRow row = mRows[pRow];
            DateTime date = mStartDate.AddDays(pDay);
            // A type row has text only in the Avail view.
            if (row.ProductID < 0) return mView == "Avail" ? freeRooms(row.ProductTypeID, date).ToString() : "";
            BrameviaReservation res = bookingAt(row.ProductID, date);
            return res == null ? "" : bookingText(res);
        }

        #endregion

        #region Rooms and bookings

        /// <summary>
        /// Adds active accommodation and conference types by name, each followed by its active
        /// rooms by name. A type with no rooms still gets its row. When either cache list is null,
        /// the chart is empty. The view returns to the top.
        /// </summary>
        private void loadRows()
        {
            mRows.Clear();
            if (SdlCache.ProductTypes != null && SdlCache.Products != null)
            {
                foreach (BrameviaProductType type in SdlCache.ProductTypes.Where(t => t.IsActive && (t.IsAccommodation || t.IsConference)).OrderBy(t => t.Name))
                {
                    CalndrRow typeRow = new CalndrRow();
                    typeRow.ProductID = -1;
                    typeRow.ProductTypeID = type.ProductTypeID;
                    typeRow.Name = type.Name;
                    mRows.Add(typeRow);
                    foreach (BrameviaProduct room in SdlCache.Products.Where(p => p.IsActive && p.ProductTypeID == type.ProductTypeID).OrderBy(p => p.Name))
                    {
                        CalndrRow row = new CalndrRow();
                        row.ProductID = room.ProductID;
                        row.ProductTypeID = type.ProductTypeID;
                        row.Name = room.Name;
                        mRows.Add(row);
                    }
                }
            }
            mTopRow = 0;
            updateScroll();
        }

        /// <summary>The stay in the room on the day; a no-show holds no room, as in the service's availability.</summary>
        private BrameviaReservation bookingAt(int pProductID, DateTime pDate)
        {
            // A linear scan that returns the first match, so when two stays overlap in one room,
            // the one earlier in mBookings is shown.
            foreach (BrameviaReservation res in mBookings)
                if (res.ProductID == pProductID && !res.NoShow && staysOn(res, pDate)) return res;
            return null;
        }

        private BrameviaReservation cellBooking(int pRow, int pDay)
        {
            // A type row's ProductID of -1 gives no booking.
            return mRows[pRow].ProductID < 0 ? null : bookingAt(mRows[pRow].ProductID, mStartDate.AddDays(pDay));
        }

        /// <summary>
        /// A stay takes its nights, from arrival to the day before departure; a booking for part of one day
        /// (a conference room, or arrival and departure on the same day) takes that day.
        /// </summary>
        private static bool staysOn(BrameviaReservation pRes, DateTime pDate)
        {
            // For example, arrival on the 10th and departure on the 12th covers the 10th and 11th
            // but not the 12th. Arrival and departure both on the 10th covers only the 10th, and
            // so does a departure earlier than the arrival.
            return pDate >= pRes.DateArrival.Date && (pDate < pRes.DateDeparture.Date || pDate == pRes.DateArrival.Date);
        }

        /// <summary>
        /// ProductID &gt; 0 skips type rows. Each room calls bookingAt, so one cell costs rooms
        /// times bookings comparisons.
        /// </summary>
        private int freeRooms(int pProductTypeID, DateTime pDate)
        {
            int free = 0;
            foreach (CalndrRow row in mRows)
                if (row.ProductID > 0 && row.ProductTypeID == pProductTypeID && bookingAt(row.ProductID, pDate) == null) free++;
            return free;
        }

        private static string bookingText(BrameviaReservation pRes)
        {
            // The first contact's name is used, then the group name, and last the ID. For example,
            // no contacts and no group on reservation 512 gives "#512".
            string name = (pRes.Contacts != null && pRes.Contacts.Count > 0) ? SdlCache.DisplayName(pRes.Contacts[0]) : "";
            if (name == "") name = pRes.GroupName ?? "";
            return name == "" ? "#" + pRes.ReservationID : name;
        }

        /// <summary>
        /// Status IDs follow the sStatusColors comment. Bal tests the sum of guest and company
        /// balances against zero. Int accepts a channel, the venue's own website or any web
        /// reservation number. Avail greys every bar. Norm and unknown codes keep all in colour.
        /// </summary>
        private bool inView(BrameviaReservation pRes)
        {
            switch (mView)
            {
                case "Prov": return pRes.ReservationStatusID == 1;
                case "Conf": return pRes.ReservationStatusID == 0;
                case "In": return pRes.ReservationStatusID == 2;
                case "Out": return pRes.ReservationStatusID == 3;
                case "AOut": return pRes.ReservationStatusID == 4;
                case "Bal": return pRes.BalanceGuest + pRes.BalanceCompany != 0;
                case "Int": return pRes.ChannelID > 0 || pRes.FromOwnWebsite || !string.IsNullOrEmpty(pRes.WebResNumber);
                case "Avail": return false;
                default: return true;
            }
        }

        private static string viewName(string pView)
        {
            // GetLength(0) is the number of code and label pairs.
            for (int i = 0; i < sViews.GetLength(0); i++)
                if (sViews[i, 0] == pView) return sViews[i, 1];
            return pView;
        }

        private void SdlDB_evRefreshCalender(bool pProducts, bool pBookings)
        {
            // The event can arrive on another thread; BeginInvoke queues the call on the UI thread
            // without waiting for it.
            if (InvokeRequired)
            {
                BeginInvoke(new SdlDB.delRefreshCalender(SdlDB_evRefreshCalender), pProducts, pBookings);
                return;
            }
            if (!mActive) return;
            // New rooms need their bookings too, so a product change also reloads bookings.
            if (pProducts) loadRows();
            if (pBookings || pProducts) SulCalndr_UploadBooksDisplay();
        }

        #endregion

        #region Drawing

        private Rectangle chartArea()
        {
            // The area below the toolbar and left of the scroll bar, clamped at zero when the
            // control is too small.
            return new Rectangle(0, mToolPanel.Height, Math.Max(0, ClientSize.Width - mScroll.Width), Math.Max(0, ClientSize.Height - mToolPanel.Height));
        }

        private int visibleRows()
        {
            // At least 1, so LargeChange and the wheel's lower limit stay positive.
            return Math.Max(1, (chartArea().Height - cHeaderHeight) / cRowHeight);
        }

        private void updateScroll()
        {
            mScroll.Minimum = 0;
            mScroll.LargeChange = visibleRows();
            // Maximum is the last row index. Since a WinForms scroll bar stops at Maximum -
            // LargeChange + 1, dragging leaves the last page full.
            mScroll.Maximum = Math.Max(0, mRows.Count - 1);
            // mTopRow is clamped before it goes into Value, which must lie between Minimum and
            // Maximum after rows shrink.
            mTopRow = Math.Min(mTopRow, Math.Max(0, mRows.Count - 1));
            mScroll.Value = mTopRow;
        }

        private void mScroll_Scroll(object sender, ScrollEventArgs e)
        {
            mTopRow = e.NewValue;
            Invalidate();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            // Each wheel event moves three rows, and a positive Delta moves up. The top is capped
            // at rows minus visible rows. For example, with 50 rows and 20 visible, 29 scrolling
            // down becomes 30. When all rows fit, the top is 0.
            int top = Math.Max(0, Math.Min(mRows.Count - visibleRows(), mTopRow - Math.Sign(e.Delta) * 3));
            if (top < 0 || top == mTopRow) return;
            // The scroll bar is kept in step with the wheel.
            mTopRow = mScroll.Value = top;
            Invalidate();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The base class can resize before the constructor has created the toolbar, and
            // chartArea needs it.
            if (mToolPanel != null) ShCalndrResetDLL();
        }

        private void mDatePicker_ValueChanged(object sender, EventArgs e)
        {
            // The guard skips the reload when StartDate itself moved the picker.
            if (mDatePicker.Value.Date != mStartDate) StartDate = mDatePicker.Value;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!mMayRedraw) return;
            Graphics g = e.Graphics;
            Rectangle area = chartArea();
            // The clip keeps the grid off the toolbar and scroll bar; it is reset at the end.
            g.SetClip(area);
            int left = area.Left + cNameWidth, top = area.Top + cHeaderHeight;
            using (Font bold = new Font(Font, FontStyle.Bold))
            using (StringFormat centre = new StringFormat())
            using (StringFormat near = new StringFormat())
            {
                centre.Alignment = centre.LineAlignment = StringAlignment.Center;
                near.LineAlignment = StringAlignment.Center;
                near.Trimming = StringTrimming.EllipsisCharacter;
                near.FormatFlags = StringFormatFlags.NoWrap;
                for (int d = 0; d < mDays; d++)
                {
                    DateTime date = mStartDate.AddDays(d);
                    Rectangle cell = new Rectangle(left + d * cDayWidth, area.Top, cDayWidth, cHeaderHeight);
                    // Today is gold and weekends are grey. The comparison works because mStartDate
                    // carries no time of day.
                    g.FillRectangle(date == DateTime.Today ? Brushes.Gold : (date.DayOfWeek == DayOfWeek.Saturday || date.DayOfWeek == DayOfWeek.Sunday ? Brushes.Gainsboro : Brushes.WhiteSmoke), cell);
                    g.DrawRectangle(Pens.Gray, cell);
                    g.DrawString(date.ToString("ddd") + "\n" + date.ToString("dd MMM"), Font, Brushes.Black, cell, centre);
                }
                // The corner above the names shows the month of the first day.
                g.DrawString(mStartDate.ToString("MMMM yyyy"), bold, Brushes.Black, new Rectangle(area.Left, area.Top, cNameWidth, cHeaderHeight), centre);
                for (int r = mTopRow; r < mRows.Count; r++)
                {
                    int y = top + (r - mTopRow) * cRowHeight;
                    // Stops at the first row starting below the area; a partly visible row is
                    // drawn and clipped.
                    if (y > area.Bottom) break;
                    CalndrRow row = mRows[r];
                    Rectangle nameCell = new Rectangle(area.Left, y, cNameWidth, cRowHeight);
                    g.FillRectangle(row.ProductID < 0 ? Brushes.LightSteelBlue : Brushes.White, nameCell);
                    g.DrawRectangle(Pens.Gray, nameCell);
                    g.DrawString(row.ProductID < 0 ? row.Name : "  " + row.Name, row.ProductID < 0 ? bold : Font, Brushes.Black, nameCell, near);
                    for (int d = 0; d < mDays; d++)
                    {
                        Rectangle cell = new Rectangle(left + d * cDayWidth, y, cDayWidth, cRowHeight);
                        // Inclusive between the pressed and reached days in either order, so
                        // dragging leftward highlights too.
                        bool selected = r == mSelRow && d >= Math.Min(mSelFrom, mSelTo) && d <= Math.Max(mSelFrom, mSelTo);
                        g.FillRectangle(selected ? SystemBrushes.Highlight : (row.ProductID < 0 ? Brushes.AliceBlue : Brushes.White), cell);
                        g.DrawRectangle(Pens.Gainsboro, cell);
                        // Free-room counts appear only on type rows in the Avail view.
                        if (row.ProductID < 0 && mView == "Avail") g.DrawString(CellText(r, d), bold, Brushes.DarkGreen, cell, centre);
                    }
                    if (row.ProductID < 0) continue;
                    // Each booking as one bar over its days in view, with its guest's name.
                    for (int d = 0; d < mDays; )
                    {
                        // The bar is extended while the next day holds the same reservation object
                        // from mBookings. For example, a stay on columns 3 to 5 gives one bar 3 ×
                        // 46 - 2 = 134 wide. A stay that began before mStartDate starts at column
                        // 0.
                        BrameviaReservation res = cellBooking(r, d);
                        int end = d + 1;
                        while (res != null && end < mDays && cellBooking(r, end) == res) end++;
                        if (res != null)
                        {
                            Rectangle bar = new Rectangle(left + d * cDayWidth + 1, y + 2, (end - d) * cDayWidth - 2, cRowHeight - 4);
                            // The status is clamped into the colour table, so IDs below 0 take the
                            // first colour and above 4 the last. Bookings outside the view are
                            // grey.
                            Color colour = inView(res) ? sStatusColors[Math.Max(0, Math.Min(sStatusColors.Length - 1, res.ReservationStatusID))] : Color.Gainsboro;
                            using (SolidBrush brush = new SolidBrush(colour)) g.FillRectangle(brush, bar);
                            g.DrawRectangle(res.ReservationID == mSelectedResID ? Pens.Red : Pens.DimGray, bar);
                            g.DrawString(bookingText(res), Font, inView(res) ? Brushes.Black : Brushes.Gray, bar, near);
                        }
                        d = end;
                    }
                }
            }
            g.ResetClip();
        }

        #endregion

        #region Mouse

        private bool hitCell(Point pPoint, out int pRow, out int pDay)
        {
            Rectangle area = chartArea();
            pRow = pDay = -1;
            // False outside the area, in the name column or in the header.
            if (!area.Contains(pPoint) || pPoint.X < area.Left + cNameWidth || pPoint.Y < area.Top + cHeaderHeight) return false;
            // Integer division by the column width. For example, 100 pixels past the name column
            // is day 2.
            pDay = (pPoint.X - area.Left - cNameWidth) / cDayWidth;
            pRow = mTopRow + (pPoint.Y - area.Top - cHeaderHeight) / cRowHeight;
            // Also false past the last day or row, in which case the out values still hold the
            // computed numbers.
            return pDay < mDays && pRow < mRows.Count;
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            int row, day;
            if (!hitCell(e.Location, out row, out day)) return;
            BrameviaReservation res = cellBooking(row, day);
            if (e.Button == MouseButtons.Left)
            {
                // A left press selects the booking under it, or clears the selection on a free
                // cell.
                mSelectedResID = res == null ? -1 : res.ReservationID;
                // A drag can start only on a free cell of a room; type rows and booked cells leave
                // no selection.
                mSelRow = (res == null && mRows[row].ProductID > 0) ? row : -1;
                mSelFrom = mSelTo = day;
                Invalidate();
            }
            else if (e.Button == MouseButtons.Right)
                showMenu(row, day, res, e.Location);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            int row, day;
            // Reacts only while a drag started by OnMouseDown is under way, in the same row, on a
            // new day.
            if (mSelRow < 0 || e.Button != MouseButtons.Left || !hitCell(e.Location, out row, out day) || row != mSelRow || day == mSelTo) return;
            // The stay dragged out stops short of the first booked day.
            int step = day > mSelFrom ? 1 : -1;
            int reach = mSelFrom;
            while (reach != day && cellBooking(row, reach + step) == null) reach += step;
            mSelTo = reach;
            Invalidate();
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // A press without a drag books nothing; a single free night is booked by double-click
            // or the menu.
            if (e.Button == MouseButtons.Left && mSelRow >= 0 && mSelTo != mSelFrom) bookSelection();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            int row, day;
            if (e.Button != MouseButtons.Left || !hitCell(e.Location, out row, out day)) return;
            BrameviaReservation res = cellBooking(row, day);
            // A booked cell opens its reservation, a free room cell books one night, and a type
            // row does nothing.
            if (res != null)
            {
                if (callerOpenResFunc != null) callerOpenResFunc(res.ReservationID);
            }
            else if (mRows[row].ProductID > 0)
            {
                mSelRow = row;
                mSelFrom = mSelTo = day;
                bookSelection();
            }
        }

        private void showMenu(int pRow, int pDay, BrameviaReservation pRes, Point pAt)
        {
            // With a reservation, the menu built from it brings its own items, and Open is put
            // first.
            ContextMenuStrip menu = pRes != null ? new SulUtils.SulCustomContextMenu(pRes) : new ContextMenuStrip();
            if (pRes != null)
            {
                // Copied so the handler keeps the ID after pRes goes out of scope.
                int resID = pRes.ReservationID;
                menu.Items.Insert(0, new ToolStripMenuItem("Open reservation " + resID, null, delegate { if (callerOpenResFunc != null) callerOpenResFunc(resID); }));
            }
            else
            {
                // Built once when the menu opens and shared by its items; on a type row mRmID is
                // -1.
                SuhWhere where = newWhere(mRows[pRow], pDay);
                if (mRows[pRow].ProductID > 0)
                    menu.Items.Add("New reservation...", null, delegate { mSelRow = pRow; mSelFrom = mSelTo = pDay; bookSelection(); });
                menu.Items.Add("New group booking...", null, delegate { if (callerNewGroupFunc != null) callerNewGroupFunc(where.mDateArr, where.mRmID); });
                // The chart reloads after the quick booking dialog closes, whatever its result.
                menu.Items.Add("Quick book...", null, delegate { new ShSkins.QuickBook(where.mDateArr).ShowDialog(this); SulCalndr_UploadBooksDisplay(); });
                menu.Items.Add("Raise quote...", null, delegate { askHost(where, 4); });
                if (mRows[pRow].ProductID > 0)
                    menu.Items.Add("Room statuses...", null, delegate { askHost(where, 3); });
            }
            menu.Show(this, pAt);
        }

        private void askHost(SuhWhere pWhere, int pRetval)
        {
            pWhere.mRetval = pRetval;
            if (callerClickFunc != null) callerClickFunc(pWhere);
        }

        /// <summary>
        /// Defaults to one night from that day. Folio and contact are -1, and the room fields are
        /// blank on a type row.
        /// </summary>
        private SuhWhere newWhere(CalndrRow pRow, int pDay)
        {
            BrameviaProductType type = SdlCache.GetProductType(pRow.ProductTypeID);
            SuhWhere where = new SuhWhere();
            where.mFolio = -1;
            where.mContactID = -1;
            where.mRmID = pRow.ProductID;
            where.mRmName = pRow.ProductID > 0 ? pRow.Name : "";
            where.mRmDesc = pRow.ProductID > 0 ? (SdlCache.GetProductDescription(pRow.ProductID) ?? "") : "";
            where.mRmTypeID = pRow.ProductTypeID;
            where.mRmTypeName = type == null ? "" : type.Name;
            where.mIs24Hour = type != null && type.Is24Hours;
            where.mDateArr = mStartDate.AddDays(pDay);
            where.mDateDep = where.mDateArr.AddDays(1);
            where.mDesc = where.mStartTime = where.mEndTime = "";
            return where;
        }

        /// <summary>
        /// The booking dialog for the days selected in one room; on OK the host opens the new reservation
        /// (mRetval 1).
        /// </summary>
        private void bookSelection()
        {
            // Arrival is the earliest selected day and departure the day after the latest. For
            // example, days 2 to 4 from the 1st give the 3rd to the 6th, three nights.
            SuhWhere where = newWhere(mRows[mSelRow], Math.Min(mSelFrom, mSelTo));
            where.mDateDep = mStartDate.AddDays(Math.Max(mSelFrom, mSelTo) + 1);
            // Clearing first drops the highlight while the dialog shows. It also stops the
            // mouse-up that follows a double-click from booking again.
            mSelRow = mSelFrom = mSelTo = -1;
            Invalidate();
            SuhCalndrBook book = new SuhCalndrBook(where);
            // The host receives the dialog's calWhere rather than the one built here.
            if (book.ShowDialog(this) == DialogResult.OK) askHost(book.calWhere, 1);
        }

        #endregion
    }
}
