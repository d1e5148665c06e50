/*
 * Lets a permitted user move an open POS tab onto a staff account, and passes staff pricing
 * requests to the database layer. SelectEmployee checks permission with AllowEmployeeAccount and
 * rejects tabs that already have a room, an external account or reservation, or a staff account
 * (found through IsStaffAcc). It then asks for an employee, renames and saves the tab, optionally
 * reprices existing charges and records an activity. ChangeButtonText uses the same permission
 * check to decide whether a button may switch to employee selection.
 */
using System;
using System.Collections.Generic;
using JalvaVel;
using System.Windows.Forms;
using static JalvaVel.SdlDB;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;

namespace MiraLor
{
    public class EmployeeAccount
    {
        /// <summary>
        /// Super users and holders of support manager rights pass without any further check; anyone
        /// else goes through ActiveUserMayExecute with code 1018 and the given window.
        /// </summary>
        internal static bool AllowEmployeeAccount(IWin32Window pPromptParent = null)
        {
            if (SdlCache.ActiveUser.IsSuperUser || SdlCache.ActiveUserMayExecute(AccessLevel.SupportManagerFunctions))
                return true;

            return SdlCache.ActiveUserMayExecute(1018, pPromptParent);
        }

        /// <param name="pToEmpSelect">if true, set the button text to EmpSelect else set to the defult buttonPos text</param>
        internal static void ChangeButtonText(System.Windows.Forms.Button pButton, string pButtonDefaultText, bool pToEmpSelect)
        {
            // Without permission the button is reset to its default text and a null Tag, whatever
            // pToEmpSelect says; with permission, a Tag of true marks the selection mode.
            if (!AllowEmployeeAccount())
            {
                pButton.Text = pButtonDefaultText;
                pButton.Tag = null;
            }
            else
            {
                pButton.Text = pToEmpSelect ? "Select Employee Account" : pButtonDefaultText;
                pButton.Tag = (pToEmpSelect ? true : (object) null);
            }
        }

        /// <summary>
        /// Searches the cached accounts first and reloads the cache for one more search only when
        /// the ID is not found. A found account counts when its type ID is 7; IDs of zero or below,
        /// and accounts still missing after the reload, give false.
        /// </summary>
        public static bool IsStaffAcc(int pAccID)
        {
            if (pAccID <= 0)
                return false;

            foreach (AccountsStruct account in SdlCache.Accounts)
                if (account.mAccountID == pAccID)
                    return (account.mAccountTypeID == 7);

            SdlCache.ReloadAccounts();
            foreach (AccountsStruct account in SdlCache.Accounts)
                if (account.mAccountID == pAccID)
                    return (account.mAccountTypeID == 7);

            return false;
        }

        internal static bool SelectEmployee(int pSelectedPosTabID)
        {
            if (!AllowEmployeeAccount())
                return false;

            if (pSelectedPosTabID <= 0)
                return false;

            BrameviaPosTab PosTab = new BrameviaPosTab();
            DBServer.LoadPosTab1(ref PosTab, pSelectedPosTabID);

            if (PosTab == null)
                return false;

            // Each check below shows an information box and returns before anything is changed, so
            // a rejected tab stays as it was.
            if (PosTab.Rooms.Count > 0)
            {
                ErrorAlertBox eb = new ErrorAlertBox("This table has a room allocated to it.", "Lordalia", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                eb.ShowDialog();
                return false;
            }

            if (PosTab.ExternalAccountID > 0)
            {
                ErrorAlertBox eb = new ErrorAlertBox("This table has a External Account allocated to it.", "Lordalia", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                eb.ShowDialog();
                return false;
            }

            if (PosTab.ExternalReservationID > 0)
            {
                ErrorAlertBox eb = new ErrorAlertBox("This table has a External Reservation allocated to it.", "Lordalia", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                eb.ShowDialog();
                return false;
            }

            if (IsStaffAcc(PosTab.AccountID))
            {
                ErrorAlertBox eb = new ErrorAlertBox("This table is already on an employee account.", "Lordalia", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                eb.ShowDialog();
                return false;
            }

            SuhPostForm TagForm = new SuhPostForm(MiraLorForm.GetTabBalanceFromDatabase(PosTab.PosTabID));
            TagForm.ShowDialog();

            // An account ID of zero or less from the form ends the method without saving.
            if (TagForm.ReserTag.AccountID <= 0)
                return false;

            // The tab is changed in memory first: choosing an employee named Staff turns a tab
            // named Table 4 into Table 4 - (Staff), sets the contact to -1 and clears the room
            // links.
            PosTab.AccountID = TagForm.ReserTag.AccountID;
            PosTab.Name += " - (" + TagForm.ReserTag.Name + ")";
            PosTab.ContactID = -1;
            PosTab.Rooms = new List<int>();

            // Looks for an open tab of the active user with the new name, doubling apostrophes for
            // the SQL literal. The body returns, so the loop runs at most once, and a name clash
            // ends the method before the save.
            while (DBServer.CountRows("SdPosTabs", "WHERE Closed=" + SQLBoolean(false) + " AND UserID=" + SdlCache.ActiveUser.UserID + " AND Name='" + PosTab.Name.Trim().Replace("'", "''") + "'") > 0)
            {
                ErrorAlertBox eb = new ErrorAlertBox("Tab/Table, '" + PosTab.Name + "', already exists !", "Lordalia", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                eb.ShowDialog();
                return false;
            }

            string sActivityAdditionalText = string.Empty;
            // Repricing is offered only after a successful save and only when the tab has
            // transactions that are not cancelled; answering No leaves existing charges as they
            // are.
            if (DBServer.SavePosTab(ref PosTab))
            {
                if (DBServer.CountRows("SdTransactions", "WHERE PosTabID = " + PosTab.PosTabID + " AND Cancel_TransactionID IS NULL") > 0)
                {
                    DialogResult YNRes = MessageBox.Show("Would you like to apply the rate for the selected staff member\nto the charges already present on the table ?", "Lordalia", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                    if (YNRes == DialogResult.Yes)
                    {
                        sActivityAdditionalText = ". User chose to apply the staff rate to existing table transactions.";
                        applyStaffAmountToTable(PosTab);
                    }
                }

                ErrorAlertBox eb = new ErrorAlertBox("Table was allocated to the employee account " + TagForm.ReserTag.Name, "Lordalia", "OK", ErrorAlertBox.Type.Information, HorizontalAlignment.Left);
                eb.ShowDialog();
                // The repricing note, if any, was built earlier and is appended after the
                // allocation text, so the activity reads allocation first, then the user's choice.
                sActivityAdditionalText = "Allocated table '" + PosTab.Name + "' to the employee account of " + TagForm.ReserTag.Name + sActivityAdditionalText;
                DBServer.AddActivity(sActivityAdditionalText, ActivityCategory.Staff_Accounts, pSelectedPosTabID, SdlCache.ActiveUserID);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Hands every argument to DBServer.GetPosStaffAmount and returns its result unchanged.
        /// </summary>
        internal static decimal GetStaffAmount(BrameviaProduct pProduct, decimal pAmountPrice, int pQty, int pSelectedPosTabID, int pStorageAreaID)
        {
            return DBServer.GetPosStaffAmount(pProduct, pAmountPrice, pQty, pSelectedPosTabID, pStorageAreaID);
        }

        /// <summary>
        /// Reprices the tab's charges through DBServer as the active user; SelectEmployee ignores
        /// the returned flag.
        /// </summary>
        static bool applyStaffAmountToTable(BrameviaPosTab pPosTab)
        {
            return DBServer.ApplyPosStaffAmountToTable(pPosTab, SdlCache.ActiveUserID);
        }
    }
}
