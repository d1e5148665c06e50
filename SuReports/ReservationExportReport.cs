/*
 * Builds a spreadsheet of active, non-cancelled reservations whose chosen date falls inside the
 * range picked on the form. Pressing Generate runs doReport, which writes a title block and 37
 * column headings, then queries reservation IDs with a date filter picked by the radio buttons. It
 * then loads each reservation and its main contact and writes one row per reservation before
 * showing the sheet. Title, product, market category and text-three names are looked up by ID in
 * in-memory caches. The two date pickers' change handlers keep the start date no later than the
 * end date.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using LordaliaWCF = JalvaVel.LordaliaWCF;

namespace SuReports
{
public partial class ReservationExportReport : JalvaVel.FormTemplate
{
    /// <summary>
    /// Workbook built by the latest doReport call; each Generate press replaces it with a new one,
    /// so nothing carries over between runs.
    /// </summary>
    DorraVan.ClosedXML mExcelView;
    public ReservationExportReport()
	{
		// Creates and lays out the pickers, radio buttons and buttons declared in the designer
		// part, and wires their event handlers; the handlers below rely on those controls
		// existing.
		InitializeComponent();
	}
    void GenerateButton_Click(object sender, EventArgs e)
    {
        // The whole export runs on the UI thread inside this click, so the form stays busy until
        // the sheet is shown.
        doReport();
    }

    /// <summary>
    /// Header and data writes share the same nRow/nCol cursor, so the heading block must be fully
    /// written before the query loop starts appending rows beneath it.
    /// </summary>
    void doReport()
    {

		// The cursor in use before the wait cursor is shown; it is put back after the sheet has
		// been shown.
		var Cur = Cursor.Current;
		Cursor = Cursors.WaitCursor;
        string sql = "";

        int nRow = 1;
        int nCol = 1;

        try
        {

            mExcelView = new DorraVan.ClosedXML("Reservation Export");

            // setHeader writes the report title and the two dates as dd/MM/yyyy, and its return
            // value becomes the row where the next content goes.
            nRow = mExcelView.setHeader("Reservation Export", StartDateTimePicker.Value.Date.ToString("dd/MM/yyyy"), EndDateTimePicker.Value.Date.ToString("dd/MM/yyyy"));
            mExcelView.setPageOrientation(true);//landscape
            mExcelView.setRowFontBold(nRow);

            mExcelView.setRowFontBold(nRow);

            // The explanatory note takes one row; the extra increment below leaves a blank row
            // between it and the column headings.
            mExcelView.setCellValue(nRow++, 1, "This report selects all reservations that fall within the period selected and are related to reservations only. Both dates are inclusive. e.g. If you select the arrival date option it will select all reservations where the arrival date falls on or within the dates selected. This report only display the main contact on a reservation.");

            nRow++;

            // Every heading follows the same pattern: bold the heading row, set the column's
            // alignment and width in characters, write the caption, then advance nCol. Their order
            // fixes which column each data value later lands in.
            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 8); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Title");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "First Name");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Last Name");

			mExcelView.setRowFontBold(nRow);
			mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
			mExcelView.setColWidth(nCol, 15); //characters to display
			// The phone-number columns are given a text format before any data is written, so the
			// values written into them later are shown in that format.
			mExcelView.setColFormatText(nCol);
			mExcelView.setCellValue(nRow, nCol++, "Cell Number");

			mExcelView.setRowFontBold(nRow);
			mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
			mExcelView.setColWidth(nCol, 15); //characters to display
			mExcelView.setColFormatText(nCol);
			mExcelView.setCellValue(nRow, nCol++, "Tel Number Home");

			mExcelView.setRowFontBold(nRow);
			mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
			mExcelView.setColWidth(nCol, 15); //characters to display
			mExcelView.setColFormatText(nCol);
			mExcelView.setCellValue(nRow, nCol++, "Tel Number Work");

			mExcelView.setRowFontBold(nRow);
			mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
			mExcelView.setColWidth(nCol, 20); //characters to display
			mExcelView.setCellValue(nRow, nCol++, "Email Address");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 30); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Reservation Remarks");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Postal Country");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Postal Province/State");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Postal City/Town");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 20); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Postal Address");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 07); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Postal Code/Zip");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Residential Country");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Residential Province/State");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Residential City/Town");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Residential Address");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Residential Code/Zip");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 12); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Arrival Date");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 12); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Departure Date");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 10); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Room Number");

            mExcelView.setRowFontBold(nRow);
            // The guest-count columns are centred, unlike the text columns around them.
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Center);
            mExcelView.setColWidth(nCol, 07); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Adult");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Center);
            mExcelView.setColWidth(nCol, 07); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Child 1");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Center);
            mExcelView.setColWidth(nCol, 07); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Child 2");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Center);
            mExcelView.setColWidth(nCol, 07); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Child 3");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "Status");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "ReservationText1");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "ReservationText2");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "ReservationText3");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "ReservationText4");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 07); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "2nd Guest Title");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "2nd Guest First Name");

            mExcelView.setRowFontBold(nRow);
            mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
            mExcelView.setColWidth(nCol, 15); //characters to display
            mExcelView.setCellValue(nRow, nCol++, "2nd Guest Last Name");

			mExcelView.setRowFontBold(nRow);
			mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
			mExcelView.setColWidth(nCol, 15); //characters to display
			mExcelView.setColFormatText(nCol);
			mExcelView.setCellValue(nRow, nCol++, "2nd Guest Cell Number");

			mExcelView.setRowFontBold(nRow);
			mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
			mExcelView.setColWidth(nCol, 15); //characters to display
			mExcelView.setColFormatText(nCol);
			mExcelView.setCellValue(nRow, nCol++, "2nd Guest Tel Number Home");

			mExcelView.setRowFontBold(nRow);
			mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
			mExcelView.setColWidth(nCol, 15); //characters to display
			mExcelView.setColFormatText(nCol);
			mExcelView.setCellValue(nRow, nCol++, "2nd Guest Tel Number Work");

			mExcelView.setRowFontBold(nRow);
			mExcelView.setColAlignment(nCol, HorizontalAlignment.Left);
			mExcelView.setColWidth(nCol, 20); //characters to display
			mExcelView.setCellValue(nRow, nCol++, "2nd Guest Email Address");

			// Data rows start again at column 1 on the row below the headings; the loop also
			// resets nCol for each reservation.
			nCol = 1;

            nRow++;

            // Base filter: active reservations only, excluding the cancelled status. The date
            // clause appended below is what the radio buttons change.
            sql = "SELECT  R.ReservationID FROM SdReservations R WHERE R.IsActive=" + SdlDB.SQLBoolean(true) + " AND R.ReservationStatusID <> " + ((int)BrameviaReservationStatus.CxLD).ToString();

            if (radioButtonArrival.Checked)
            {
                // Arrival option: the arrival date lies between Start and End, both ends included.
                sql += " AND R.DateArrival>=@DateArrival AND R.DateArrival<=@DateDepart";
            }
            else if (radioButtonArrAndStayOver.Checked)
            {
                // Stay-over option picks any stay that overlaps the range: it departs after Start
                // and arrives no later than End. Example with 1 to 5 March: arrived 28 Feb,
                // departs 2 Mar is included; departs exactly at 1 Mar 00:00 is not, since the
                // departure test is strictly greater.
                sql += " AND R.DateDepart>@DateArrival AND R.DateArrival<=@DateDepart";
            }
            else if (radioButtonDeparture.Checked)
            {
                // Departure option: the departure date lies between Start and End, both ends
                // included.
                sql += " AND R.DateDepart>=@DateArrival AND R.DateDepart<=@DateDepart";
            }
            else if (radioButtonCaptureDate.Checked)
            {
                // Capture option compares the creation timestamp with the same range, reusing the
                // two parameters despite their names.
                sql += " AND R.DateCreated>=@DateArrival AND R.DateCreated<=@DateDepart";
            }

            // Grouping by ID leaves one result row per reservation, so each reservation is written
            // once.
            sql += " GROUP BY R.ReservationID";

            DateTime Start = StartDateTimePicker.Value.Date;
            // End is stretched to the last second of the chosen day so times during that day still
            // match. Example: picking 5 March gives 5 March 23:59:59, while Start is 1 March
            // 00:00:00.
            DateTime End = EndDateTimePicker.Value.Date.AddDays(1).AddSeconds(-1);

            // Both parameters are sent as DateTime values rather than being put into the SQL text;
            // their names must match the @DateArrival and @DateDepart placeholders above.
            var sqlParams = new List<LordaliaWCF.Structs.DBParam> { };
            LordaliaWCF.Structs.DBParam sqlParam = new LordaliaWCF.Structs.DBParam();
            sqlParam.Name = "@DateArrival";
            sqlParam.DBType = SqlDbType.DateTime;
            sqlParam.Value = Start;
            sqlParams.Add(sqlParam);
            sqlParam = new LordaliaWCF.Structs.DBParam();
            sqlParam.Name = "@DateDepart";
            sqlParam.DBType = SqlDbType.DateTime;
            sqlParam.Value = End;
            sqlParams.Add(sqlParam);

            // Only reservation IDs come back from this query; every other field is loaded per
            // reservation inside the loop.
            var resDb = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet2(sql, sqlParams));
            
            foreach (DataRow Row in resDb.Rows)
            {
                // Each reservation fills one sheet row from column 1, in the same order as the
                // headings written above.
                nCol = 1;

                //MAIN GUEST
                int reservationID = SdlDB.SQLGetId(Row[0]);

                // Each row costs two server loads, one for the reservation and one for its main
                // contact, so export time grows with the number of matching reservations.
                var Res = SdlDB.DBServer.LoadReservation1(reservationID);
                var contact = SdlDB.DBServer.LoadContact(Res.ContactID);

				// The title ID is resolved to its display name from the cached lookup list; when
				// no entry matches, the Title cell is left empty.
				var TitleEl = SdlCache.LuLookupTitles.list.Find(
														delegate(LordaliaWCF.SdlLookupElement Type)
														{
															return Type.ID == contact.TitleID;
														});
				mExcelView.setCellValue(nRow, nCol++, TitleEl == null ? "" : TitleEl.name);
				mExcelView.setCellValue(nRow, nCol++, contact.Firstname);
				mExcelView.setCellValue(nRow, nCol++, contact.Lastname);
				mExcelView.setCellValue(nRow, nCol++, contact.TelNumberCell);
				mExcelView.setCellValue(nRow, nCol++, contact.TelNumberHome);
				mExcelView.setCellValue(nRow, nCol++, contact.TelNumberWork);
				mExcelView.setCellValue(nRow, nCol++, contact.EmailAddress);
				mExcelView.setCellValue(nRow, nCol++, Res.Remarks);
				mExcelView.setCellValue(nRow, nCol++, contact.AddressPostalCntry);
				mExcelView.setCellValue(nRow, nCol++, contact.AddressPostalProv);
				mExcelView.setCellValue(nRow, nCol++, contact.AddressPostalCity);
				mExcelView.setCellValue(nRow, nCol++, contact.AddressPostalAddress);
				mExcelView.setCellValue(nRow, nCol++, contact.AddressPostalCode);
				mExcelView.setCellValue(nRow, nCol++, contact.AddressHomeCntry);
				mExcelView.setCellValue(nRow, nCol++, contact.AddressHomeProv);
				mExcelView.setCellValue(nRow, nCol++, contact.AddressHomeCity);
				mExcelView.setCellValue(nRow, nCol++, contact.AddressHomeAddress);
				mExcelView.setCellValue(nRow, nCol++, contact.AddressHomeCode);
				mExcelView.setCellValue(nRow, nCol++, Res.DateArrival);
				mExcelView.setCellValue(nRow, nCol++, Res.DateDeparture);
				// The reservation's product ID is resolved to a product name from the cache and
				// written under the Room Number heading; with no match the cell is empty.
				var ProductEl = SdlCache.Products.Find(
														delegate(LordaliaWCF.BrameviaProduct P)
														{
															return P.ProductID == Res.ProductID;
														});
				mExcelView.setCellValue(nRow, nCol++, ProductEl == null ? "" : ProductEl.Name);
                mExcelView.setCellValue(nRow, nCol++, Res.Adults);
                mExcelView.setCellValue(nRow, nCol++, Res.Child1);
                mExcelView.setCellValue(nRow, nCol++, Res.Child2);
                mExcelView.setCellValue(nRow, nCol++, Res.Child3);
				// The status is written as its numeric ID, not as a name.
				mExcelView.setCellValue(nRow, nCol++,Res.ReservationStatusID.ToString() );

                // The market category name fills the ReservationText1 column, and a missing or
                // empty name becomes an empty cell.
                var MarketCat = SdlCache.MarketCategories.Find(
										delegate(LordaliaWCF.SdlMarketCategory MC)
										{
											return MC.MarketCategoryID == Res.MarketCatID;
                                        });
                string Catname = MarketCat == null ? null : MarketCat.Name;
                mExcelView.setCellValue(nRow, nCol++, (String.IsNullOrEmpty(Catname) ? "" : Catname));

                // In order, the ReservationText2, ReservationText3 and ReservationText4 columns
                // receive UserText1, the cached text-three name and UserText3.
                mExcelView.setCellValue(nRow, nCol++, Res.UserText1);

                var ResText3 = SdlCache.ReservationText3s.Find(
                                        delegate (LordaliaWCF.SdlReservationTextThree T)
                                        {
                                            return T.ReservationText3ID == Res.ReservationText3ID;
                                        });
                string Name = ResText3 == null ? null : ResText3.Name;
                mExcelView.setCellValue(nRow, nCol++, (String.IsNullOrEmpty(Name) ? "" : Name));
                mExcelView.setCellValue(nRow, nCol++, Res.UserText3);

                // Second-guest columns are filled only when the reservation lists more than one
                // contact; otherwise they stay blank for this row.
                if (Res.Contacts.Count > 1)
                {
                    //Other Guest

                    var contact2 = new LordaliaWCF.SdlContact();
                    // Picks the first listed contact whose ID differs from the main contact's, so
                    // extra guests beyond that one are not exported.
                    foreach (var c in Res.Contacts)
                    {
                        if (c.ContactID != Res.ContactID)
                        {
                            contact2 = c;
                            break;
                        }
                    }

                    if (contact2 != null)
                    {
						// The second guest's title is resolved the same way as the main guest's,
						// and it fills the first of the seven 2nd Guest columns.
						mExcelView.setCellValue(nRow, nCol++, SdlCache.LuLookupTitles.list.Find(
													delegate(LordaliaWCF.SdlLookupElement Type)
													{
														return Type.ID == contact2.TitleID;
													}).name);
                        mExcelView.setCellValue(nRow, nCol++, contact2.Firstname);
						mExcelView.setCellValue(nRow, nCol++, contact2.Lastname);
                        mExcelView.setCellValue(nRow, nCol++, contact2.TelNumberCell);
                        mExcelView.setCellValue(nRow, nCol++, contact2.TelNumberHome);
                        mExcelView.setCellValue(nRow, nCol++, contact2.TelNumberWork);
                        mExcelView.setCellValue(nRow, nCol++, contact2.EmailAddress);
                    }
                }

                // Moves to the next sheet row for the next reservation, whether or not the
                // second-guest columns were filled.
                nRow++;
            }

        }
        catch (Exception E)
        {
            // Any failure while building the sheet or querying is rethrown wrapped, with the
            // original exception kept as the inner exception, so showExcel is reached only when
            // every row was written.
            throw new Exception("Could not load the Functions", E);
        }

        // Shows the finished workbook once every reservation row has been written.
        mExcelView.showExcel();

		Cursor = Cur;
    }

    void CloseButton_Click(object sender, EventArgs e)
    {
        // CloseButton is also the form's CancelButton, so pressing Escape goes through this same
        // handler.
        Close();
    }
    void StartDateTimePicker_ValueChanged(object sender, EventArgs e)
    {
        // Moving the start date past the end date drags the end date along. Example: end is 5
        // March and start is set to 10 March, so end becomes 10 March. Its handler then finds end
        // equal to start, not earlier, and stops.
        if (StartDateTimePicker.Value.Date > EndDateTimePicker.Value.Date)
        {
            EndDateTimePicker.Value = StartDateTimePicker.Value;
        }
    }
    void EndDateTimePicker_ValueChanged(object sender, EventArgs e)
    {
        // Mirror of the start handler: moving the end date before the start date pulls the start
        // date back to match, so the query range is never reversed.
        if (EndDateTimePicker.Value.Date < StartDateTimePicker.Value.Date)
        {
            StartDateTimePicker.Value = EndDateTimePicker.Value;
        }
    }
}
}
