/*
 * Part of the main POS form that works out which user a tab's transaction is charged to, checks
 * whether the selected tab is already closed, and reposts a tab to the remote server. It also
 * clears the tab list selection when the panel or header is clicked, prints cash-up texts and
 * order slips on the local printer, and declares small data types the form uses. The closed check
 * and the repost both act on the tab in mSelectedPosTabID. After a repost, loadTabs refreshes the
 * tab list.
 */
#region Using

using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Elegant.Ui;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using SharedUtils;
using Button = System.Windows.Forms.Button;
using Point = System.Drawing.Point;
using TextBox = System.Windows.Forms.TextBox;
using Timer = System.Windows.Forms.Timer;
#endregion
namespace MiraLor {
    public partial class MiraLorForm : Form {
        /// <summary>
        /// Reads the owning UserID of the tab. If there is no row, or the value is zero or
        /// negative, the active user is used instead. The transaction is changed only when the
        /// owner and the active user differ: a cancellation is charged to the owner, anything else
        /// to the active user. The owner is returned in every case. Example: owner 7, active user
        /// 3, cancelling gives ChargedByUserID 7 and returns 7; not cancelling gives 3 and still
        /// returns 7.
        /// </summary>
        public static int SetChargedByUserID(ref BrameviaTransaction refTran, int pPosTabID, bool pIsCancelling = false)
        {
            int TabChargedByUser = -1;
            DataTable Table = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT UserID FROM SdPosTabs (NOLOCK) WHERE PosTabID=" +
                                       pPosTabID.ToString()));
            if (Table.Rows.Count > 0)
            {
                TabChargedByUser = SdlDB.SQLGetId(Table.Rows[0].ItemArray[0]);
            }

            // The negated test catches the -1 left when no row was found, as well as a stored zero
            // or negative ID.
            if (!(TabChargedByUser > 0))
            {
                TabChargedByUser = SdlCache.ActiveUserID;
            }
            // When the owner is the active user, refTran.ChargedByUserID keeps whatever value it
            // already had.
            if (SdlCache.ActiveUserID != TabChargedByUser)
            {
                if (pIsCancelling)
                {
                    refTran.ChargedByUserID = TabChargedByUser;
                }
                else
                {
                    refTran.ChargedByUserID = SdlCache.ActiveUserID;
                }
            }
            return TabChargedByUser;
        }

        private bool getPosTabClosed(bool pShowMessage = false)
        { //checks if the current open POS Tab is already closed. This is to prevent closed tables from being accidentally reopenned when selected from the list
            bool Closed = false;
            // With no tab selected (ID of zero or less), or no matching row, the result stays
            // false.
            if (mSelectedPosTabID > 0)
            {
                DataTable Table = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1("SELECT Closed FROM SdPosTabs (NOLOCK) WHERE PosTabID=" +
                                                mSelectedPosTabID.ToString()));
                if (Table.Rows.Count > 0) Closed = SdlDB.SQLGetBoolean(Table.Rows[0].ItemArray[0]);
            }
            // The message box appears only when the tab is closed and the caller asked for it; the
            // closed state is returned either way.
            if (Closed & pShowMessage)
            {
                ErrorAlertBox pErrBox = new ErrorAlertBox("This table has already been closed !", "Lordalia",
                    "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                pErrBox.ShowDialog();
            }
            return Closed;
        }

        #region Events
        
        private void Supportbutton_Click(object sender, EventArgs e)
        {
            var supSelection = new SuhSupportSelection("Remote Support", "Lordalia Support");
            supSelection.ShowDialog(this);
        }
        private void panelPosTab_Click(object sender, EventArgs e)
        {
            clearTableSelection();
        }
        private void headerControls_Click(object sender, EventArgs e)
        {
            clearTableSelection();
        }
        private void clearTableSelection()
        {
            TabsListView.SelectedItems.Clear();
        }
        /// <summary>
        /// Does nothing unless a tab is selected and mayRePostTable allows it for that ID.
        /// </summary>
        private void RepostButton_Click(object sender, EventArgs e)
        {
            if (mSelectedPosTabID > 0)
            {
                if (mayRePostTable(mSelectedPosTabID))
                {
                    BrameviaPosTab Tab = new BrameviaPosTab();
                    string Reference = string.Empty;
                    // Loads the full tab by reference into the new object before it is posted.
                    SdlDB.DBServer.LoadPosTab1(ref Tab, mSelectedPosTabID);
                    // Closed is cleared only on the in-memory copy that is sent, not on the row
                    // read earlier.
                    Tab.Closed = false;
                    // An external account ID of zero or less is sent as null rather than as text;
                    // Reference receives any value the call writes back.
                    SdlDB.DBServer.PostPosTabToRemoteServer(Tab, Tab.ExternalReservationID, 
                                                     Tab.ExternalAccountID <= 0 ? null : Tab.ExternalAccountID.ToString(),
                                                     ref Reference, null,
                                                     Tab.ExternalResContactID, 
                                                     Tab.ExternalResAccountID);
                    // Reloads the tab list so it shows the state after the post.
                    loadTabs();
                }
            }
        }

        /// <summary>
        /// Each entry pairs a user ID with that user's cash-up lines. A null or empty dictionary
        /// returns at once.
        /// </summary>
        private void printPosCashupToLocalPrinter(Dictionary<int, List<string>> pPosCahsups)
        {
            if (pPosCahsups == null || pPosCahsups.Count <= 0)
                return;

            string CashupType = "";
            // Each user's lines are joined with a newline after every line, printed as one job,
            // and logged as an activity naming that user ID. A failure is logged and the loop
            // moves on to the next user.
            foreach (var cc in pPosCahsups)
            {
                // Reset for each user so one user's text is not printed again with the next.
                CashupType = "";
                int UserID = cc.Key;
                List<string> CashupText = cc.Value;
                try
                {
                    if (CashupText == null)
                        continue;
                    foreach (string Txt in CashupText)
                        CashupType = CashupType + Txt + "\n";
                    print(CashupType, string.Empty);
                    SdlDB.DBServer.AddActivity("User Printed POS Cash Up " + UserID.ToString(), ActivityCategory.POS);
                }
                catch (Exception e)
                {
                    SdlDB.WriteLog(e);
                }
            }
        }

        private void printPosOrdersToLocalPrinter(POSPrintDetails pPrintDetails, List<string> pSlips)
        {
            // Local order printing is off unless the active terminal's PrintLocalOrders flag is
            // set.
            if (!SdlCache.ActiveTerminal.PrintLocalOrders) return;
            if (pSlips == null || pSlips.Count <= 0)
                return;

            // Each non-empty slip is printed as a separate job. An exception on one slip is logged
            // and the remaining slips still print.
            foreach (var slip in pSlips)
            {
                try
                {
                    if (string.IsNullOrEmpty(slip))
                        continue;

                    print(slip, string.Empty);
                }
                catch (Exception e)
                {
                    SdlDB.WriteLog(e);
                }
            }
        }

        #endregion Events

        #region Support Structs

        public class PrintDetails
        {
            public int ReservationID;
            public string AccName;
            public string RoomName;
        }

        private struct ButtonInfo
        {
            public int ProductID;
            public int StorageAreaID;
            public int ProductTypeID;
            public int SubCategoryID;
            public string Name;
            public Color ForeColor;
            public Color BackColor;
            public bool IsStockItem;
            public decimal StockOnHand;
        }

        /// <summary>
        /// Values start at 1, so the default value 0 of this enum matches none of the named
        /// members.
        /// </summary>
        private enum ButtonTypes
        {
            Category = 1,
            SubCategory = 2,
            Product = 3
        }

        /// <summary>
        /// Each string field is marshalled as a pointer to a wide-character string when the struct
        /// is passed to unmanaged code.
        /// </summary>
        public struct DOCINFO
        {
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDocName;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pOutputFile;
            [MarshalAs(UnmanagedType.LPWStr)]
            public string pDataType;
        }

        /// <summary>
        /// Layout1 is 0, so it is the default value of this enum.
        /// </summary>
        private enum Layouts
        {
            Layout1 = 0,
            Layout2 = 1
        }

        private struct ModifierDetails
        {
            public int ProductID;
            public int ModifierID;
            public int Quantity;
            public decimal Price;
            public int StorageAreaID;
            public int RoomProductID;
            public int ModifierProductID;
        }

        public struct RecipeProductStockStruct
        {
            public int RecipeID;
            public int ProductID;
        }

        public struct RoomTag
        {
            public int ReservationID;
            public int ContactID;
            public int AccountID;
            public string GuestName;
            public string GroupName;
            public string RoomName;
            public List<JalvaVel.LordaliaWCF.Structs.ReservationProductDetails> UnProcessedProductsDetail;
        }

        private struct SelectedSearchItem
        {
            public string ProductID;
            public int Qty;
        }

        private struct tranTag
        {
            public int TranID;
            public int ResID;
            public int AlreadyLinkResID;
        }

        #endregion Support Structs
    }
}
