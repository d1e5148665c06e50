/*
 * Keeps a fixed in-memory catalogue of numbered permission entries, and loads, saves and checks
 * which of them each user holds in the SxUserAppSecurity table. Constructing the class fills the
 * shared list through loadAll when it is empty. The static methods all read that list, and if it
 * was never built they see no entries. getUsersSecurityValues and putUsersSecurityValues exchange
 * bool arrays whose slots match list positions, and copyUsers chains the two to give one user
 * another's rows. activeUserMayExecute answers checks for SdlUsers.ActiveUser through
 * userMayExecute, which queries the table on every call, and can show a message box when access is
 * refused.
 */
using System;
using System.Windows.Forms;
using System.Collections;
using System.Data.OleDb;
using JalvaVel ;

namespace BelraBex
{
	/// <summary>
	/// This singelton keeps a registry of all the securities in the App. When requested
	/// it loads the securities of the currently active user.
	/// </summary>
	public class BrameviaUserSecurity
	{
		/// <summary>
		/// One permission entry: the numeric ID stored in SxUserAppSecurity, plus text fields that
		/// are only descriptive data.
		/// </summary>
		public struct AppSecurityInfo
		{
			/// <summary>
			/// Key used by every lookup here; each lookup stops at the first match, so a repeated
			/// ID would hide the later entry.
			/// </summary>
			public int mAppSecuretyID;
			/// <summary>
			/// Short label used in the refusal message built by activeUserMayExecute.
			/// </summary>
			public string mName;
			public string mDescription;
			/// <summary>
			/// Group label; entries sharing a hundreds digit share a header (e.g. all 3xx are Front
			/// Desk Tab), and no method in this class reads it.
			/// </summary>
			public string mHeader;
		}

		public enum SecurityCategoryTypes : int
		{
			Functions = 1,
			Tables = 2,
			Reports = 3
		}

		/// <summary>
		/// Shared by all instances and every static method; position matters because the bool
		/// arrays from getUsersSecurityValues and for putUsersSecurityValues are indexed by it.
		/// Appending entries keeps existing positions, while inserting or reordering changes which
		/// ID each array slot stands for.
		/// </summary>
		public static ArrayList mAppSecurities = new ArrayList();

		/// <summary>
		/// Builds the list only when it is empty, so a second construction keeps the existing
		/// entries and does not call loadAll again; the null check covers the public field being
		/// null.
		/// </summary>
		public BrameviaUserSecurity()
		{
			if(mAppSecurities == null)
				mAppSecurities = new ArrayList();
			if(mAppSecurities.Count <= 0)
				loadAll();
		}

		// Reloads all the AppSecurities as they can theoretically change after the application
		// has been started
		private static bool loadAll()
		{
			// Clearing first means the list ends up holding exactly the entries added below, in
			// this order, whatever it held before.
			mAppSecurities.Clear();
			// One local struct is reused for every entry: ArrayList.Add boxes a copy, so
			// overwriting the fields for the next entry leaves entries already added unchanged.
			// All four fields are set before the first Add, as C# requires before an unassigned
			// local struct is used.
			AppSecurityInfo sInfo;

			/////
			/* Accounting Tab */
			sInfo.mAppSecuretyID = 100;
			sInfo.mHeader = "Accounting Tab";
			// Tab-level entries such as 100, 304, 402, 612 and 710 are plain IDs; userMayExecute
			// checks only the exact ID asked for, so holding 100 does not imply 101 to 106.
			sInfo.mName = "Accounting";
			sInfo.mDescription = "Access functions under the Accountng tab";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 101;
			sInfo.mHeader = "Accounting Tab";
			sInfo.mName = "Day End";
			sInfo.mDescription = "Process a day end";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 102;
			sInfo.mHeader = "Accounting Tab";
			sInfo.mName = "Debtors";
			sInfo.mDescription = "Manage all debtors";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 103;
			sInfo.mHeader = "Accounting Tab";
			sInfo.mName = "Map GL codes";
			sInfo.mDescription = "Map accounting system GL codes for export to accounting";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 104;
			sInfo.mHeader = "Accounting Tab";
			sInfo.mName = "Month End";
			sInfo.mDescription = "Process a selected month";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 105;
			sInfo.mHeader = "Accounting Tab";
			sInfo.mName = "Refunds";
			sInfo.mDescription = "View and process all refunds due";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 106;
			sInfo.mHeader = "Accounting Tab";
			// Names are not unique across headers: Reports appears here and also as 307 and 611,
			// so only the ID in the refusal message tells them apart.
			sInfo.mName = "Reports";
			sInfo.mDescription = "Debtors only reports";
			mAppSecurities.Add (sInfo); 
			/////

			/////
			/* Calendar */
			sInfo.mAppSecuretyID = 200;
			sInfo.mHeader = "Calendar";
			sInfo.mName = "Add to a group";
			sInfo.mDescription = "Add the reservation to a group";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 201;
			sInfo.mHeader = "Calendar";
			sInfo.mName = "Convert to a group reservation";
			sInfo.mDescription = "Covert a single reservation to a group";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 202;
			sInfo.mHeader = "Calendar";
			sInfo.mName = "Make this the master room";
			sInfo.mDescription = "Allocate the selected room as the master room for the reservation";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 203;
			sInfo.mHeader = "Calendar";
			sInfo.mName = "Move reservation";
			sInfo.mDescription = "Move a reservation from one room to another";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 204;
			sInfo.mHeader = "Calendar";
			sInfo.mName = "Open group";
			sInfo.mDescription = "Open group reservation";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 205;
			sInfo.mHeader = "Calendar";
			sInfo.mName = "Open guest";
			sInfo.mDescription = "Open guest reservation";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 206;
			sInfo.mHeader = "Calendar";
			sInfo.mName = "Remove from group";
			sInfo.mDescription = "Remove the selected reservation from a group and convert it to a single reservation";
			mAppSecurities.Add (sInfo); 
		    /////

			/////
			/* Front Desk */
			sInfo.mAppSecuretyID = 300;
			sInfo.mHeader = "Front Desk Tab";
			sInfo.mName = "Cash-up";
			sInfo.mDescription = "Cash-up individual user";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 301;
			sInfo.mHeader = "Front Desk Tab";
			sInfo.mName = "Cash-up consolidated";
			sInfo.mDescription = "Cash-up other users or consolidate all users in one cash-up";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 302;
			sInfo.mHeader = "Front Desk Tab";
			sInfo.mName = "Check-in";
			sInfo.mDescription = "View and process all reservations due to checkin today";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 303;
			sInfo.mHeader = "Front Desk Tab";
			sInfo.mName = "Check-out";
			sInfo.mDescription = "View and process all reservation due for checkout today";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 304;
			sInfo.mHeader = "Front Desk Tab";
			sInfo.mName = "Front desk";
			sInfo.mDescription = "Access functions under the Front desk tab";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 305;
			sInfo.mHeader = "Front Desk Tab";
			sInfo.mName = "Invoice setup";
			sInfo.mDescription = "Setup summary rules when printing invoices - this will serve as the venue settings";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 306;
			sInfo.mHeader = "Front Desk Tab";
			sInfo.mName = "No-show";
			sInfo.mDescription = "View and process all reservations recorded as no-shows";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 307;
			sInfo.mHeader = "Front Desk Tab";
			sInfo.mName = "Reports";
			sInfo.mDescription = "Front desk only reports";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 308;
			sInfo.mHeader = "Front Desk Tab";
			sInfo.mName = "Sales";
			sInfo.mDescription = "Record sales against a reservation or a casual sale";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 309;
			sInfo.mHeader = "Front Desk Tab";
			sInfo.mName = "Un-invoiced";
			sInfo.mDescription = "View and process all un-invoiced reservations";
			mAppSecurities.Add (sInfo); 
			/////

			/////
			/* General Tab */
			sInfo.mAppSecuretyID = 400;
			sInfo.mHeader = "General Tab";
			// This class gives 400 no special handling; a check for 106, 307 or 611 does not
			// consult it.
			sInfo.mName = "All reports";
			sInfo.mDescription = "Ability to access all reports within the system";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 401;
			sInfo.mHeader = "General Tab";
			sInfo.mName = "Birthdays and anniversary";
			sInfo.mDescription = "View contacts birthdays and anniversary and send email";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 402;
			sInfo.mHeader = "General Tab";
			sInfo.mName = "General";
			sInfo.mDescription = "Access functions under the General tab";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 403;
			sInfo.mHeader = "General Tab";
			sInfo.mName = "Interfaces";
			sInfo.mDescription = "View information posted via the telephone and/or POS system";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 404;
			sInfo.mHeader = "General Tab";
			sInfo.mName = "Search";
			sInfo.mDescription = "Search reservation information";
			mAppSecurities.Add (sInfo); 
			/////

			/////
			/* Reservations Form */
			sInfo.mAppSecuretyID = 500;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Booked by - change";
			sInfo.mDescription = "Change the booked by entity";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 501;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Booked by contact - change";
			sInfo.mDescription = "Select a different contact person for the travel agent, tour operator or corporate company selected";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 502;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Booked by - rate";
			sInfo.mDescription = "Select a deifferent rate table that will apply for this reservation";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 503;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Cancel";
			sInfo.mDescription = "Cancel the reservation selected";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 504;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Define Account";
			sInfo.mDescription = "Define a new travel agent, tour operator or corporate company";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 505;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Define Account Contact";
			sInfo.mDescription = "Define a new contact person for the travel agent, tour operator or corporate company";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 506;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Edit Account";
			sInfo.mDescription = "Edit a travel agent, tour operator or corporate company";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 507;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Edit Account Contact";
			sInfo.mDescription = "Edit a contact linked to a travel agent, tour operator or corporate company";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 508;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Groups - add members";
			sInfo.mDescription = "Add existing reservations to the group selected";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 509;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Groups - cancel";
			sInfo.mDescription = "Cancel all reservation within a group";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 510;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Groups - change allocations";
			sInfo.mDescription = "Change the allocation of transactions within a group";
			mAppSecurities.Add (sInfo); 

			// 511 and 512 repeat the descriptions of 807 and 808 under another header, but they
			// are separate IDs, so a user needs a row for each to be allowed both.
			sInfo.mAppSecuretyID = 511;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Groups - generate accommodation transactions";
			sInfo.mDescription = "Manually generates accommodation transactions if they don’t exist using the rate selected";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 512;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Groups - generate override rate";
			sInfo.mDescription = "Manually generates accommodation transactions if they don’t exist using the rate selected with ability to override the rate";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 513;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "No-Show";
			sInfo.mDescription = "Remove the reservation from the calendar screen and record as a no show";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 514;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Payment responsible - change";
			sInfo.mDescription = "Change the payment responsible entity";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 515;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Payment responsible contact - change";
			sInfo.mDescription = "Select a different contact person for the travel agent, tour operator or corporate company selected";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 516;
			sInfo.mHeader = "Reservations";
			sInfo.mName = "Split";
			sInfo.mDescription = "Create a group by splitting the reservation between two or more rooms";
			mAppSecurities.Add (sInfo); 
			/////

			/////
			/* Reservations Tab */
			sInfo.mAppSecuretyID = 600;
			sInfo.mHeader = "Reservations Tab";
			sInfo.mName = "All reservations";
			sInfo.mDescription = "View all reservations except check-out";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 601;
			sInfo.mHeader = "Reservations Tab";
			sInfo.mName = "Allocations";
			sInfo.mDescription = "Manage allocations";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 602;
			sInfo.mHeader = "Reservations Tab";
			sInfo.mName = "Book at other venue";
			sInfo.mDescription = "Book in real-time at other venues";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 603;
			sInfo.mHeader = "Reservations Tab";
			sInfo.mName = "Cancelled reservations";
			sInfo.mDescription = "View all cancelled reservations with ability to restore";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 604;
			sInfo.mHeader = "Reservations Tab";
			sInfo.mName = "Deposit Tracking";
			sInfo.mDescription = "View and process all reservations with outstanding deposits";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 605;
			sInfo.mHeader = "Reservations Tab";
			sInfo.mName = "Groups";
			sInfo.mDescription = "Record a group reservtaion";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 606;
			sInfo.mHeader = "Reservations Tab";
			sInfo.mName = "Internet sync";
			sInfo.mDescription = "Synchronise with the Internet real-time system";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 607;
			sInfo.mHeader = "Reservations Tab";
			sInfo.mName = "New Internet reservations";
			sInfo.mDescription = "New Internet reservations received";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 608;
			sInfo.mHeader = "Reservations Tab";
			sInfo.mName = "New reservation";
			sInfo.mDescription = "record a new single or group reservation using a wizard";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 609;
			sInfo.mHeader = "Reservations Tab";
			sInfo.mName = "Print calendar screen";
			sInfo.mDescription = "Print the calendar screen displayed";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 610;
			sInfo.mHeader = "Reservations Tab";
			sInfo.mName = "Quotes";
			sInfo.mDescription = "Manage quotations";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 611;
			sInfo.mHeader = "Reservations Tab";
			sInfo.mName = "Reports";
			sInfo.mDescription = "Reservation only reports";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 612;
			sInfo.mHeader = "Reservations Tab";
			sInfo.mName = "Reservations tab";
			sInfo.mDescription = "Access all functions under the reservations tab";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 613;
			sInfo.mHeader = "Reservations Tab";
			sInfo.mName = "Waitlists";
			sInfo.mDescription = "Manage waitlist reservations";
			mAppSecurities.Add (sInfo); 
			/////

			/////
			/* Setup and Admin */
			sInfo.mAppSecuretyID = 700;
			sInfo.mHeader = "Setup and Admin Tab";
			sInfo.mName = "Backup";
			sInfo.mDescription = "Backup your database";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 701;
			sInfo.mHeader = "Setup and Admin Tab";
			sInfo.mName = "Conference";
			sInfo.mDescription = "Conference management system setup";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 702;
			sInfo.mHeader = "Setup and Admin Tab";
			sInfo.mName = "CRM";
			sInfo.mDescription = "CRM setup";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 703;
			sInfo.mHeader = "Setup and Admin Tab";
			sInfo.mName = "Employees";
			sInfo.mDescription = "Setup employees and employee security";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 704;
			sInfo.mHeader = "Setup and Admin Tab";
			sInfo.mName = "Other products";
			sInfo.mDescription = "Define all other products you sell";
			mAppSecurities.Add (sInfo); 
			
			sInfo.mAppSecuretyID = 705;
			sInfo.mHeader = "Setup and Admin Tab";
			sInfo.mName = "Other rates";
			sInfo.mDescription = "Setup rates for all other products you sell";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 706;
			sInfo.mHeader = "Setup and Admin Tab";
			sInfo.mName = "Packages";
			sInfo.mDescription = "Setup packages which include combinations of rooms and other products as packages";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 707;
			sInfo.mHeader = "Setup and Admin Tab";
			sInfo.mName = "People contacts";
			sInfo.mDescription = "Manage contacts defined";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 708;
			sInfo.mHeader = "Setup and Admin Tab";
			sInfo.mName = "Room rates";
			sInfo.mDescription = "Setup room only rates";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 709;
			sInfo.mHeader = "Setup and Admin Tab";
			sInfo.mName = "Rooms";
			sInfo.mDescription = "Define all your rooms and room types";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 710;
			sInfo.mHeader = "Setup and Admin Tab";
			sInfo.mName = "Setup and admin";
			sInfo.mDescription = "Access setup and admin functions";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 711;
			sInfo.mHeader = "Setup and Admin Tab";
			sInfo.mName = "Tables";
			sInfo.mDescription = "Setup standard tables";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 712;
			sInfo.mHeader = "Setup and Admin Tab";
			sInfo.mName = "Travel agents and companies";
			sInfo.mDescription = "Setup travel agents, tour operators and corporate companies";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 713;
			sInfo.mHeader = "Setup and Admin Tab";
			sInfo.mName = "Venue settings";
			sInfo.mDescription = "General venue settings";
			mAppSecurities.Add (sInfo); 

			/////

			/////
			/* Transactions */
			sInfo.mAppSecuretyID = 800;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Charge";
			sInfo.mDescription = "Record a charge (sale) for a company or guest reservation selected";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 801;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Correspondence";
			sInfo.mDescription = "View and excecute correspondence documents";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 802;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Custom pro-forma invoice";
			sInfo.mDescription = "Produce a customised pro-forma invoice for the guest or company selected";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 803;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Custom tax invoice";
			sInfo.mDescription = "Produce a customsied tex invoice for the guest or company selected";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 804;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Deposit invoice";
			sInfo.mDescription = "Generate the deposit invoice";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 805;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Edit un-invoiced";
			sInfo.mDescription = "Change the amount on exsiting transactions selected - only un-invoiced";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 806;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Expense";
			sInfo.mDescription = "Record an expense for a company or guest reservation selected";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 807;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Generate accommodation transactiosn";
			sInfo.mDescription = "Manually generates accommodation transactions if they don’t exist using the rate selected";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 808;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Generate override rate";
			sInfo.mDescription = "Manually generates accommodation transactions if they don’t exist using the rate selected with ability to override the rate";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 809;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Invoices";
			sInfo.mDescription = "View and process all invoices produced";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 810;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Invoices - cancel";
			sInfo.mDescription = "Cancel an existing invoice";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 811;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Invoices - change invoice date";
			sInfo.mDescription = "Change the date recorded on an existing invoice";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 812;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Invoices - re-produce";
			sInfo.mDescription = "Re-produce the selected invoice";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 813;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Invoices - view transactions";
			sInfo.mDescription = "View all transactions that appear on the selected invoice";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 814;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Payment";
			sInfo.mDescription = "Record a payment for a company or guest reservation selected";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 815;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Pro-forma invoice";
			sInfo.mDescription = "Produce a pro-forma invoice for the guest or company selected";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 816;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Reverse un-invoiced";
			sInfo.mDescription = "Reverse selected existing transaction - only un-invoiced";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 817;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Show history";
			sInfo.mDescription = "Display history of any adjustment to transactions for the reservation";
			mAppSecurities.Add (sInfo); 

			sInfo.mAppSecuretyID = 818;
			sInfo.mHeader = "Transactions";
			sInfo.mName = "Tax invoice";
			sInfo.mDescription = "Produce a tax invoice for the guest or company selected";
			mAppSecurities.Add (sInfo); 
			/////

			/////
			return ( mAppSecurities.Count > 0 );
		}
		
		/// <summary>
		/// Rejects non-positive IDs and copying a user onto itself before touching the database.
		/// The destination's rows are deleted and replaced, so if the source holds no matching rows
		/// the destination ends with none and false is returned. Source rows whose IDs are not in
		/// the list are not carried over.
		/// </summary>
		public static bool copyUsers(int sourceUserID, int destUserID)
		{
			if(sourceUserID <= 0 || destUserID <= 0 || sourceUserID == destUserID)
				return false;

			bool [] securities = getUsersSecurityValues(sourceUserID);
			return putUsersSecurityValues(destUserID, securities);

		}
		//If no security object is found for the securityID then an AppSecurityInfo will be returned
		// with mAppSecuretyID == -1 and empty strings.
		private static AppSecurityInfo getAppSecurityInfo(int securityID)
		{
			// Starts from the sentinel (ID -1, empty strings), so a miss returns it unchanged; a
			// hit replaces the whole struct with the first matching entry in list order.
			AppSecurityInfo sInfo;
			sInfo.mAppSecuretyID = -1;
			sInfo.mDescription = "";
			sInfo.mHeader = "";
			sInfo.mName = "";

			foreach(AppSecurityInfo appSecurity in mAppSecurities)
			{
				if(appSecurity.mAppSecuretyID == securityID)
				{
					sInfo = appSecurity;
					break;
				}
			}
			return sInfo;
		}

		// Loads a Bool array with flags with the same number of elements in the mAppSecurities array
		// and sets all the security execute flags for the given user.
		public static bool [] getUsersSecurityValues(int userID)
		{
			int securityID;
			// Sized to the list, so slot i stands for mAppSecurities[i]; with an empty list the
			// array has length zero and every row read is ignored.
			bool [] securities = new bool [mAppSecurities.Count];
			for(int i = 0; i < securities.Length;i++)
				securities[i] = false;
			string select = "SELECT AppSecuretyID FROM SxUserAppSecurity WHERE UserID=" + userID;
			OleDbConnection conn = SdlDB.newConnection();
			try
			{
				OleDbCommand cmd = new OleDbCommand(select,conn);
				conn.Open();
				OleDbDataReader reader = cmd.ExecuteReader();
				while(reader.Read())
				{
					securityID = reader.GetInt32(0);
					// Each stored ID is located by scanning the list: with the list as loaded, a
					// row holding 102 sets slot 2 (after 100 and 101), and 200 sets slot 7. IDs
					// absent from the list are dropped, and a repeated row sets the same slot
					// again.
					int i = 0;
					foreach(AppSecurityInfo appSecurity in mAppSecurities)
					{
						if(appSecurity.mAppSecuretyID == securityID)
						{
							securities[i] = true;
							break;
						}
						i++;
					}
				}
				conn.Close();
			}
			catch(Exception x)
			{
				// The connection is closed on failure too, then the error is rethrown with the
				// user ID in its message and the original as inner exception, so a failure never
				// returns a partial array.
				conn.Close();
				throw new Exception("Could not load Security Codes for UserID=" + userID,x);
			}
			return securities;
		}

		// Deletes all securities linked to the user and then inserts all AppScrutityInfo elements
		// that have their security value as true.
		public static bool putUsersSecurityValues(int userID, bool [] securities)
		{
			int sequenceNextVal;
			bool status = false;
			string delete;
			OleDbCommand cmd;
			OleDbConnection conn;

			// A null or empty array returns false before the database is opened and leaves the
			// user's rows as they are; an all-false array of any length instead deletes them all
			// and also returns false.
			if(securities == null || securities.Length <= 0)
				return false;
			conn = SdlDB.newConnection();
			try
			{
				// All of the user's rows go first, so afterwards the table reflects the array
				// alone, not a merge with what was stored.
				delete = "DELETE FROM SxUserAppSecurity WHERE UserID=" + userID;
				conn.Open();
				cmd = new OleDbCommand(delete,conn);
				cmd.ExecuteNonQuery();
				for(int i=0; i<securities.Length; i++)
				{
					if(securities[i])
					{
						// Each true slot gets a new LinkID from SdlSequence.getNextValue on the
						// same open connection and is mapped back to its ID by position, e.g. slot
						// 2 writes 102. A true flag past the end of the list makes
						// mAppSecurities[i] throw, which surfaces as the wrapped exception below.
						sequenceNextVal = SdlSequence.getNextValue(conn,"SxUserAppSecurity");
						delete = "INSERT INTO SxUserAppSecurity " + 
							"(LinkID,UserID,AppSecuretyID) " + 
							"VALUES (" +
							sequenceNextVal + "," +
							userID + "," +
							((AppSecurityInfo) mAppSecurities[i]).mAppSecuretyID + ")";
						cmd = new OleDbCommand(delete,conn);
						// status becomes true once any insert reports one affected row, so true
						// means at least one row was written, not that every insert did.
						if(cmd.ExecuteNonQuery() == 1)
							status = true;
					}
				}
				conn.Close();
			}
			catch(Exception x)
			{
				// The delete and the inserts run as separate commands with no transaction, so by
				// the time this runs the delete and any earlier inserts have already been applied.
				conn.Close();
				throw new Exception("Could not save Security Codes for UserID=" + userID,x);
			}	
			return status;
		}

		/// <summary>
		/// Super users pass every check, and IDs of zero or below pass too, but SdlUsers.ActiveUser
		/// is read first, so it must be set even then. Otherwise the ID must be in the list and the
		/// active user must have a matching row, counted anew on each call, so rows saved by
		/// putUsersSecurityValues apply on the next check. An ID not in the list is refused even if
		/// the table has a row for it.
		/// </summary>
		private static bool userMayExecute(int securityID)
		{
			string where;
			if(SdlUsers.ActiveUser.IsSuperUser)
				return true;
			if(securityID <= 0)
				return true;
			foreach(AppSecurityInfo appSecurity in mAppSecurities)
			{
				if(appSecurity.mAppSecuretyID == securityID)
				{
					where = " WHERE UserID=" + SdlUsers.ActiveUser.UserID + 
						" AND AppSecuretyID=" + securityID;
					return (SdlDB.countRows("SxUserAppSecurity", where) > 0);
				}
			}
			return false;
		}
		public static bool activeUserMayExecute(int securityID)
		{
			// Checks without showing any dialog, giving the same result as passing a null parent.
			return activeUserMayExecute(securityID,null);
		}

		// Looks up if the currently active user has execute rights for the given SecurityID.
		public static bool activeUserMayExecute(int securityID, IWin32Window promptParent)
		{		
			// This test runs before userMayExecute, so IDs of zero or below pass without reading
			// SdlUsers.ActiveUser or the database.
			if(securityID <= 0)
				return true;
			
			else if(!userMayExecute(securityID))
			{
				// The refusal dialog appears only when a parent window is supplied; the return
				// value is false either way.
				if(promptParent != null)
				{
					// An ID missing from the list is refused for non-super users, and
					// getAppSecurityInfo then returns the sentinel, so the message shows an empty
					// name and (-1). For example, asking for 999 reports '' and (-1), not 999.
					AppSecurityInfo appSecurity = getAppSecurityInfo(securityID);
					string msg = (SdlUsers.ActiveUser.Firstname + ", you do not have Security settings to execute '" 
						+ appSecurity.mName + "'. ("+appSecurity.mAppSecuretyID + ")");
					MessageBox.Show(promptParent,msg,"Lordalia Security",
							MessageBoxButtons.OK, MessageBoxIcon.Stop);
				}
				return false;
			}
			return true;
		}
	}
}
