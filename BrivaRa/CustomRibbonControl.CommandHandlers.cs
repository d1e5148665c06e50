/*
 * Handles the Execute events of the ribbon's commands; each one opens a dialog, switches the
 * host's view, or runs a task such as a theme change or a database backup. Most handlers build a
 * form and show it modally with this control as owner, so the handler blocks until the dialog
 * closes, and any follow-up, such as calling callerRefreshFunc, runs only after that. Several
 * handlers first call SdlCache.ActiveUserMayExecute with a numeric code and return without opening
 * anything when it reports false. Work that belongs to the hosting screen goes through the
 * delegate fields callerRefreshFunc, callerChangeView, callerClickFunc, callerPrintScreen,
 * callerCMSChangeView, SearchDiag and ConferenceForm, and each call to one is guarded by a null
 * check, so an unassigned delegate turns that action into a no-op. Some handlers branch on
 * SdlDB.CurrentApp and send hotel and activity applications to different forms or delegates.
 */
#region Using Directives

using System;
using System.Windows.Forms;
using Elegant.Ui;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using System.IO;
using SharedUtils;
using ShSkins;
using SuhCalndr;
using System.Diagnostics;
using ShWizards;
using BelsaTro;
using SulUtils;
using SuAccounting;
using SuReports;
#endregion
namespace BrivaRa
{
    public partial class CustomRibbonControl : UserControl
    {
        #region Ribbon

        #endregion

        #region RibbonPageContainer

        #endregion

        #region RibbonTabPages

        #endregion


        #region Reservations Tab !!!!!

        /// <summary>
        /// Opens SuhAllReservations in its VerifyRes mode; AllReservations_Executed builds the same
        /// form with FormType.AllReservations, so the two commands differ only in that argument.
        /// </summary>
        private void VerifyReservations_Executed(object sender, CommandExecutedEventArgs e)
        {
            // The wait cursor is set before the form is constructed, so any loading done in its
            // constructor shows it; it goes back to the default only after ShowDialog returns.
            Cursor.Current = Cursors.WaitCursor;
            SuhAllReservations frm = new SuhAllReservations(SuhAllReservations.FormType.VerifyRes);
            frm.ShowDialog(this);
            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region general setup !!!!
        #endregion

        #region Financial Tab !!!!

        private void ForeignExchange_Executed(object sender, CommandExecutedEventArgs e)
        {
            // Returns before the form is even created when ActiveUserMayExecute(314, this) is
            // false; the other guarded handlers follow the same early-return pattern with their
            // own codes.
            if (!SdlCache.ActiveUserMayExecute(314, this)) return;
            SulUtils.SuhForeignExchange frm = new SulUtils.SuhForeignExchange();
            frm.ShowDialog(this);
        }


        
        private void KeyCardInterface_Executed(object sender, CommandExecutedEventArgs e)
        {
            KeyCardSetup kcs = new KeyCardSetup();
            kcs.ShowDialog(this);
        }
        

        private void ActivityLog_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulActivityLog frm = new SulActivityLog();
            frm.ShowDialog(this);
        }

        private void TipsManagement_Executed(object sender, CommandExecutedEventArgs e)
        {
            SuhTipsManagement frm = new SuhTipsManagement();
            frm.ShowDialog(this);
        }

        private void ButtonInternetRealTime_Click_Executed(object sender, CommandExecutedEventArgs e)
        {
            SuhInternetForm frm = new SuhInternetForm();
            frm.ShowDialog(this);
        }


        #endregion

        #region RibbonWizardGroup

        #endregion

        #region RibbonPrintScreenGroup
        #endregion

        #region RibbonHelpGroup

        #endregion

        #region Theme

        /// <summary>
        /// The four theme handlers differ only in the EmbeddedTheme they pass, and each asks
        /// loadTheme to save the choice for the active user.
        /// </summary>
        private void CMSThemeSystem_Executed(object sender, CommandExecutedEventArgs e)
        {
            loadTheme(EmbeddedTheme.System, true);
        }
        private void CMSThemeSilver_Executed(object sender, CommandExecutedEventArgs e)
        {
            loadTheme(EmbeddedTheme.Silver, true);
        }

        private void CMSThemeBlue_Executed(object sender, CommandExecutedEventArgs e)
        {
            loadTheme(EmbeddedTheme.Blue, true);
        }

        private void CmsThemeBlack_Executed(object sender, CommandExecutedEventArgs e)
        {
            loadTheme(EmbeddedTheme.Black, true);
        }

        /// <summary>
        /// Applies a skin globally through SkinManager and then, when pDoSave is true, records it
        /// on the active user and persists that user through the database server.
        /// </summary>
        private void loadTheme(EmbeddedTheme pTheme, bool pDoSave)
        {
            Elegant.Ui.SkinManager.LoadEmbeddedTheme(pTheme, Elegant.Ui.Product.Demo);                                                                                                

            // Passing true invalidates the child controls as well, so the whole ribbon repaints in
            // the new skin rather than just this control's own surface.
            this.Invalidate(true);

            if (pDoSave)
            {
                // The enum is stored as its int value on the cached user first; the local copy is
                // then passed by ref to SaveUser, and the cache is replaced with the returned user
                // only when SaveUser returns true, so the cached user already carries the new
                // ThemeSelection whether or not the save succeeds.
                SdlCache.ActiveUser.ThemeSelection = (int)pTheme;
                SdlUser user = SdlCache.ActiveUser;
                if (SdlDB.DBServer.SaveUser(ref user, SdlCache.ActiveUser.DoSave)) SdlCache.ActiveUser = user;
            }
        }


        #endregion
        #region Reports Tab !!!!!

        private void PayComms_Executed(object sender, CommandExecutedEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            SuhPayCommissionForm spcf = new SuhPayCommissionForm(-1);
            spcf.ShowDialog(this);
            Cursor.Current = Cursors.Default;
        }

        private void ViewSales_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SuhInvoiceSearch frm = new SulUtils.SuhInvoiceSearch(true);
            frm.ShowDialog(this);
        }



        #endregion


        #region  Lordalia Setup


   
        #endregion

        #region Admin Setup !!!!!


        /// <summary>
        /// The support form opens only if the password dialog closes with passwordAccepted set; a
        /// closed or rejected password dialog ends the handler, and the cursor is reset on both
        /// paths.
        /// </summary>
        private void LordaliaSupport_Executed(object sender, CommandExecutedEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            SulUtils.SulSuperPassword passwordForm = new SulUtils.SulSuperPassword();
            passwordForm.ShowDialog(this);
            if (passwordForm.passwordAccepted)
            {
                SulUtils.SulLordaliaSupport supportForm = new SulUtils.SulLordaliaSupport();
                supportForm.ShowDialog(this);
            }
            Cursor.Current = Cursors.Default;
        }
        #endregion

        #region Reservations Page !!!!!!

        private void AllReservations_Executed(object sender, CommandExecutedEventArgs e)
        {
            Cursor.Current = Cursors.WaitCursor;
            SuhAllReservations frm = new SuhAllReservations(SuhAllReservations.FormType.AllReservations);
            frm.ShowDialog(this);
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// callerRefreshFunc is called after the dialog closes whatever its result, so the host
        /// redraws even when the user cancelled; many handlers below repeat this follow-up.
        /// </summary>
        private void NoShow_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SuhNoShow frm = new SulUtils.SuhNoShow();
            frm.ShowDialog(this);
            if (callerRefreshFunc != null)
            {
                callerRefreshFunc();
            }
        }
        private void MonthEnd_Executed(object sender, CommandExecutedEventArgs e)
        {
               
            SuhMonthEndAnalysis frm = new SuhMonthEndAnalysis();
            frm.ShowDialog(this);
        }

        private void AccountingExport_Executed(object sender, CommandExecutedEventArgs e)
        {
            // Same early-return guard as the other checked handlers, here with code 111.
            if (!SdlCache.ActiveUserMayExecute(111, this)) return;
            SuhAccountingExport frm = new SuhAccountingExport();
            frm.ShowDialog(this);
        }

        private void DayEnd_Executed(object sender, CommandExecutedEventArgs e)
        {

            SuhDayEndAnalysis frm = new SuhDayEndAnalysis();
            frm.ShowDialog(this);
        }

        private void InvoiceSetup_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SuhInvoiceLayout frm = new SulUtils.SuhInvoiceLayout();
            frm.ShowDialog(this);
        }
        private void InternetReservations_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SuhOnlineReservations frm = new SulUtils.SuhOnlineReservations();
            frm.ShowDialog(this);
        }

        /// <summary>
        /// Process.Start hands the fixed web address to the shell, which opens it with the
        /// machine's default handler.
        /// </summary>
        private void LordaliaWebsite_Executed(object sender, CommandExecutedEventArgs e)
        {
            Process.Start("http://www.hotelsuite.example");
        }

       
       

        #endregion

        #region diag shared !!!!!stuff is coomon

        /// <summary>
        /// Waitlist and Quote share SuhQuotes and differ only in the bool they pass to its
        /// constructor; both refresh the host afterwards.
        /// </summary>
        private void Waitlist_Executed(object sender, CommandExecutedEventArgs e)
        {
            ShSkins.SuhQuotes frm = new ShSkins.SuhQuotes(true);
            frm.ShowDialog(this);
            if (callerRefreshFunc != null)
            {
                callerRefreshFunc();
            }
        }

        /// <summary>
        /// The action depends on the running application: hotel reservations get a modal search
        /// form, activities call the SearchDiag delegate, and any other app type does nothing.
        /// </summary>
        private void Search_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (SdlDB.CurrentApp == ShAppTypes.HotelReservations)
            {
                ShSkins.SuhSearchForm frm = new ShSkins.SuhSearchForm();
                frm.ShowDialog(this);
            }
            else if (SdlDB.CurrentApp == ShAppTypes.Activites)
            {
                if (SearchDiag != null)
                {
                    SearchDiag();
                }
            }
        }

        /// <summary>
        /// The report filter follows the ribbon's current tab page: reservations, front desk or
        /// accounting each map to their own ReportFilter. On any other tab nothing opens.
        /// </summary>
        private void Reports_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (CustomRibbon.CurrentTabPage == ReservationsRibbonTabPage)
            {
                // Each tab branch checks its own code (611, 307 or 106) before building the form,
                // so a user can be allowed one tab's reports and refused another's.
                if (!SdlCache.ActiveUserMayExecute(611, this)) return;
                SuhReportForm frm = new SuhReportForm(ReportFilter.RsvReports);
                frm.ShowDialog(this);
            }
            else if (CustomRibbon.CurrentTabPage == FrontDeskRibbonTabPage)
            {
                if (!SdlCache.ActiveUserMayExecute(307, this)) return;
                SuhReportForm frm = new SuhReportForm(ReportFilter.FroReports);
                frm.ShowDialog(this);
            }
            else if (CustomRibbon.CurrentTabPage == AccountingRibbonTabPage)
            {
                if (!SdlCache.ActiveUserMayExecute(106, this)) return;
                SuhReportForm frm = new SuhReportForm(ReportFilter.AccReports);
                frm.ShowDialog(this);
            }
        }

      
        private void Quote_Executed(object sender, CommandExecutedEventArgs e)
        {
            ShSkins.SuhQuotes frm = new ShSkins.SuhQuotes(false);
            frm.ShowDialog(this);
            if (callerRefreshFunc != null)
            {
                callerRefreshFunc();
            }
        }
        /// <summary>
        /// The view-switch handlers differ only in the short key string handed to callerChangeView
        /// ("Prov" here; "Bal", "Norm", "Int", "Conf", "Out", "In", "Avail" and "AOut" below); this
        /// control does not interpret the key itself.
        /// </summary>
        private void Provisional_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (callerChangeView != null)
            {
                callerChangeView("Prov");
            }
        }

        /// <summary>
        /// Printing is delegated entirely to the host through callerPrintScreen; without one
        /// assigned the command does nothing.
        /// </summary>
        private void PrintScreen_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (callerPrintScreen != null)
            {
                callerPrintScreen();
            }
        }
        /// <summary>
        /// Runs a three-step chain: contact search, product-type choice, then the booking form.
        /// Each step must succeed before the next opens, and the final booking is passed to the
        /// host through callerClickFunc.
        /// </summary>
        private void PersonSearch_Executed(object sender, CommandExecutedEventArgs e)
        {
         
            SulUtils.SuhSearchContactForm contactSearch = new SulUtils.SuhSearchContactForm("","");
            contactSearch.ShowDialog(this);

            // Stops unless the search dialog set MakeRes and returned a positive CustID, so a
            // search that only browses contacts ends here.
            if (contactSearch.MakeRes)
            {
                if (contactSearch.CustID > 0)
                {
                    SulUtils.SuhTreeViewProductTypesForm productTypesForm = new SuhTreeViewProductTypesForm(true);
                    productTypesForm.ShowDialog(this);
                    // When selectedItem returns null, as the check below handles, or no
                    // callerClickFunc is assigned, the booking form is never shown.
                    BrameviaProductType selProduct = productTypesForm.selectedItem();

                    if (callerClickFunc != null && selProduct != null)
                    {
                        // mWhere is a field, so its values persist between calls; all the values
                        // the booking form reads are overwritten here first. Run at 09:00, arrival
                        // is 09:00 today and departure 09:00 tomorrow, for the chosen contact and
                        // product type.
                        mWhere.mRmTypeID = selProduct.ProductTypeID;
                        mWhere.mRmTypeName = selProduct.Name;
                        mWhere.mDateArr = DateTime.Now;
                        mWhere.mDateDep = DateTime.Now.AddDays(1);
                        mWhere.mFolio = -1;
                        mWhere.mContactID = contactSearch.CustID;
                        mWhere.mIs24Hour = selProduct.Is24Hours;
                        SuhCalndrBook bookForm = new SuhCalndrBook(mWhere);
                        DialogResult result = bookForm.ShowDialog(this);
                        // Only an OK result reaches the host: mWhere is replaced by the form's
                        // calWhere, mRetval is set to 1, and that object is what callerClickFunc
                        // receives.
                        if (result == DialogResult.OK)
                        {
                            mWhere = bookForm.calWhere;
                            mWhere.mRetval = 1;
                            callerClickFunc(mWhere);

                        }
                    }
                }
            }
        }

        private void OpenBal_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (callerChangeView != null)
            {
                callerChangeView("Bal");
            }
        }

        private void Normal_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (callerChangeView != null)
            {
                callerChangeView("Norm");
            }
        }

        /// <summary>
        /// Unlike AllReports_Executed, this opens the MyReports filter without any
        /// ActiveUserMayExecute check.
        /// </summary>
        private void MyReports_Executed(object sender, CommandExecutedEventArgs e)
        {
            SuhReportForm frm = new SuhReportForm(ReportFilter.MyReports);
            frm.ShowDialog(this);
        }


        private void MapGL_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SuhGLCodes frm = new SulUtils.SuhGLCodes();
            frm.ShowDialog(this);
        }

        #endregion

        private void Internet_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (callerChangeView != null)
            {
                callerChangeView("Int");
            }
        }

        /// <summary>
        /// Opens the interface form modally; no refresh follows.
        /// </summary>
        private void Interfaces_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulInterface interfaces = new SulInterface();
            interfaces.ShowDialog(this);
        }

        /// <summary>
        /// Group booking may change what the host shows, so the host is refreshed after the dialog,
        /// as in the other booking-related handlers.
        /// </summary>
        private void Groups_Executed(object sender, CommandExecutedEventArgs e)
        {
            ShSkins.SuhGroupBookForm frm = new ShSkins.SuhGroupBookForm();
            frm.ShowDialog(this);
            if (callerRefreshFunc != null)
            {
                callerRefreshFunc();
            }
        }

        /// <summary>
        /// Unlike Groups_Executed, closing this form triggers no host refresh.
        /// </summary>
        private void ManageGroup_Executed(object sender, CommandExecutedEventArgs e)
        {
            ShSkins.SuhManageGroupsForm frm = new ShSkins.SuhManageGroupsForm();
            frm.ShowDialog(this);
        }

        private void DepTracking_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SuhAccountTrack frm = new SulUtils.SuhAccountTrack();
            frm.ShowDialog(this);
            if (callerRefreshFunc != null)
            {
                callerRefreshFunc();
            }
        }

        private void Confirmed_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (callerChangeView != null)
            {
                callerChangeView("Conf");
            }
        }

        /// <summary>
        /// The quick check-out and check-in handlers refresh the host after their dialogs close,
        /// whatever the outcome.
        /// </summary>
        private void CheckOUT_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SuhQuickCheckOut frm = new SulUtils.SuhQuickCheckOut();
            frm.ShowDialog(this);
            if (callerRefreshFunc != null)
            {
                callerRefreshFunc();
            }
        }

        private void CheckIN_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SuhQuickCheckIn frm = new SulUtils.SuhQuickCheckIn();
            frm.ShowDialog(this);
            if (callerRefreshFunc != null)
            {
                callerRefreshFunc();
            }
        }

        private void CheckedOut_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (callerChangeView != null)
            {
                callerChangeView("Out");
            }
        }

        private void CheckedIn_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (callerChangeView != null)
            {
                callerChangeView("In");
            }
        }

        private void CashUp_Executed(object sender, CommandExecutedEventArgs e)
        {
            SharedUtils.SuhCashUp frm = new SharedUtils.SuhCashUp(-1);
            frm.ShowDialog(this);
           
        }

        /// <summary>
        /// Hotel reservations use the parameterless SuhCancelledRes, activities pass true; for any
        /// other app type no form opens, yet the refresh below still runs.
        /// </summary>
        private void CanRes_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (SdlDB.CurrentApp == ShAppTypes.HotelReservations)
            {
                SuhCancelledRes frm = new SuhCancelledRes();
                frm.ShowDialog(this);
            }
            else if (SdlDB.CurrentApp == ShAppTypes.Activites)
            {
                SuhCancelledRes frm = new SuhCancelledRes(true);
                frm.ShowDialog(this);
            }
            // Outside the app-type branches, so the refresh runs for every app type whenever a
            // callback is assigned.
            if (callerRefreshFunc != null)
            {
                callerRefreshFunc();
            }
        }

        private void Birth_Executed(object sender, CommandExecutedEventArgs e)
        {
            SuhReminders frm = new SuhReminders();
            frm.ShowDialog(this);
        }

        private void Notes_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulNotesForm frm = new SulNotesForm();
            frm.ShowDialog(this);
        }

        /// <summary>
        /// After the permission check, one Yes/No question picks the route: Yes runs the
        /// server-side backup and upload, No runs a local backup.
        /// </summary>
        private void Backup_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(700, this)) return;

            DialogResult answer = MessageBox.Show(this, SdlResources.getValue("strBackupToSemp"), SdlResources.getValue("strBackUp"), MessageBoxButtons.YesNo);

            if (answer == DialogResult.Yes)
            {
                string ErrorMessage = "";
                // The remote backup proceeds only when CheckSupportAgreement returns true and
                // leaves no error message; any other outcome ends the Yes path with no message
                // shown.
                if (SdlDB.DBServer.CheckSupportAgreement(out ErrorMessage))
                {
                    if (ErrorMessage == "")
                    {

                        string backupFolder = "";
                        string backupFileName = "";
                        // DataBaseBackup hands back a folder and a file name as two parts. They
                        // are joined here with plain concatenation and no separator, so backupFolder
                        // must already end in one for the File.Exists check and the upload to find
                        // the file.
                        if (SdlDB.DBServer.DataBaseBackup(out backupFolder, out backupFileName, SdlCache.ActiveVenueID))
                        {
                            // The upload happens only if the backup reported success and the
                            // joined path exists on this machine. The full path is the source, and
                            // backupFileName alone is passed as the name.
                            if (File.Exists(backupFolder + backupFileName))
                            {
                                SdlDB.DBServer.UploadBackupFile(backupFolder + backupFileName, backupFileName);
                                MessageBox.Show("Backup successfully sent to Lordalia Support !", "Success", MessageBoxButtons.OK, MessageBoxIcon.Information);
                            }

                        }
                    }
                }
            }
            else if (SdlDB.DataBaseBackupLocal(SdlCache.ActiveVenueID))
            {
                // Reached only when the user answered No. DataBaseBackupLocal runs for the active
                // venue, and the success message appears only if it returns true.
                MessageBox.Show(this, SdlResources.getValue("strBackSuccess"), SdlResources.getValue("strBackUp"), MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void Avail_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (callerChangeView != null)
            {
                callerChangeView("Avail");
            }
        }

        /// <summary>
        /// Guarded with code 400, whereas MyReports_Executed opens the same form type unguarded.
        /// </summary>
        private void AllReports_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(400, this)) return;
            SuhReportForm frm = new SuhReportForm(ReportFilter.AllReports);
            frm.ShowDialog(this);
        }

        /// <summary>
        /// Allocation and room blocking both refresh the host after their dialogs, since either can
        /// change what it displays.
        /// </summary>
        private void Allocation_Executed(object sender, CommandExecutedEventArgs e)
        {
            ShSkins.SuhAllocForm frm = new ShSkins.SuhAllocForm();
            frm.ShowDialog(this);
            if (callerRefreshFunc != null)
            {
                callerRefreshFunc();
            }
        }

        private void BlockRoom_Executed(object sender, CommandExecutedEventArgs e)
        {
            ShSkins.SuhBlockRoomForm frm = new ShSkins.SuhBlockRoomForm();
            frm.ShowDialog(this);
            if (callerRefreshFunc != null)
            {
                callerRefreshFunc();
            }
        }

        private void ActiveOut_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (callerChangeView != null)
            {
                callerChangeView("AOut");
            }
        }

        /// <summary>
        /// Hotel apps choose a form by venue type and then refresh the host; activity apps delegate
        /// to ConferenceForm and get no refresh from here.
        /// </summary>
        private void NewReservation_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (SdlDB.CurrentApp == ShAppTypes.HotelReservations)
            {
                
                // An exact, case-sensitive string comparison; any other venue type value,
                // including null, falls through to ReservationWizard.
                if(SdlCache.ActiveVenueVenueType == "Activities")
                {
                    ShSkins.SuhGroupBookForm frm = new ShSkins.SuhGroupBookForm();
                    frm.ShowDialog(this);
                }
                else{
                    ShWizards.ReservationWizard frm = new ShWizards.ReservationWizard();
                    frm.ShowDialog(this);
                }
                // Shared by both hotel branches, so the host refreshes after either the group form
                // or the wizard closes.
                if (callerRefreshFunc != null)
                {
                    callerRefreshFunc();
                }
              
            }
            else if (SdlDB.CurrentApp == ShAppTypes.Activites)
            {
                if (ConferenceForm != null)
                {
                    ConferenceForm();
                }
            }
        }

        /// <summary>
        /// After the code-102 guard, the form is handed to SdlDB.OpenForm rather than shown modally
        /// here, so how it is displayed is decided by that method.
        /// </summary>
        private void Debtors_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUserMayExecute(102, this)) return;
            SuAccounting.SuhDebtorsLite frm = new SuAccounting.SuhDebtorsLite();
            SdlDB.OpenForm(frm, true);
        }

   
        private void Refunds_Executed(object sender, CommandExecutedEventArgs e)
        {
            SuAccounting.SuhVenueAccount frm = new SuAccounting.SuhVenueAccount();
            frm.ShowDialog(this);
        }

        private void Invoicing_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SuhUninvoiced frm = new SulUtils.SuhUninvoiced();
            frm.ShowDialog(this);
        }

        /// <summary>
        /// Also goes through SdlDB.OpenForm, but with false where Debtors_Executed passes true.
        /// </summary>
        private void Sales_Executed(object sender, CommandExecutedEventArgs e)
        {
            ShWizards.CasualSaleWizard frm = new ShWizards.CasualSaleWizard();
            SdlDB.OpenForm(frm, false);
        }

        private void Pilot_Executed(object sender, CommandExecutedEventArgs e)
        {
            // Starts mPilotPath through the shell only if the file exists; if it is missing, the
            // command does nothing and shows no message.
            if (File.Exists(mPilotPath)) Process.Start(mPilotPath);
        }

        #region admin setup


        /// <summary>
        /// The setup handlers below all open SulTablesSetup and differ only in the tableType member
        /// they pass.
        /// </summary>
        private void Employees_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SulTablesSetup tSetup = new SulUtils.SulTablesSetup(SulUtils.SulTablesSetup.tableType.Employees);
            tSetup.ShowDialog(this);
        }

        private void General_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SuhVenueForm vform = new SulUtils.SuhVenueForm();
            vform.ShowDialog(this);

        }
        private void Packages_Executed(object sender, CommandExecutedEventArgs e)
        {
            ShWizards.PackageWizard frm = new ShWizards.PackageWizard();
            frm.ShowDialog(this);
        }

        private void AccRates_Executed(object sender, CommandExecutedEventArgs e)
        {
            ShWizards.RateWizard frm = new ShWizards.RateWizard(true);
            frm.ShowDialog(this);
        }

        private void OtherRates_Executed(object sender, CommandExecutedEventArgs e)
        {
            ShWizards.RateWizard frm = new ShWizards.RateWizard(false);
            frm.ShowDialog(this);
        }

        private void CRMSetup_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SulTablesSetup tSetup = new SulUtils.SulTablesSetup(SulUtils.SulTablesSetup.tableType.CRMSetup);
            tSetup.ShowDialog(this);
        }

        private void Tables_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SulTablesSetup tSetup = new SulUtils.SulTablesSetup(SulUtils.SulTablesSetup.tableType.Tables);
            tSetup.ShowDialog(this);
        }

        private void ConferenceSetup_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SulTablesSetup tSetup = new SulUtils.SulTablesSetup(SulUtils.SulTablesSetup.tableType.Conferences);
            tSetup.ShowDialog(this);
        }


        private void Accounts_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SulTablesSetup tSetup = new SulUtils.SulTablesSetup(SulUtils.SulTablesSetup.tableType.Accounts);
            tSetup.ShowDialog(this);
        }

        private void Contacts_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SulTablesSetup tSetup = new SulUtils.SulTablesSetup(SulUtils.SulTablesSetup.tableType.Contacts);
            tSetup.ShowDialog(this);
        }

        private void Rooms_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SulTablesSetup tSetup = new SulUtils.SulTablesSetup(SulUtils.SulTablesSetup.tableType.ProductType);
            // The Rooms command opens the ProductType table, not a member named after rooms.
            tSetup.ShowDialog(this);
        }
        #region  Lordalia Setup
        private void Other_Executed(object sender, CommandExecutedEventArgs e)
        {
            // Guarded with code 704 before the extra-product setup form is created.
            if (!SdlCache.ActiveUserMayExecute(704, this)) return;
            SulUtils.ExtraProductSetup eProductSetup = new SulUtils.ExtraProductSetup();
            eProductSetup.ShowDialog(this);
        }
        #endregion

        /// <summary>
        /// Allowed only for super users; anyone else gets a message box and no form.
        /// </summary>
        private void DatabaseActivities_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (!SdlCache.ActiveUser.IsSuperUser)
            {
                MessageBox.Show(this, SdlResources.getValue("strSuperUser"), "Lordalia", System.Windows.Forms.MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            else
            {
                SulUtils.SulTablesSetup tSetup = new SulUtils.SulTablesSetup(SulUtils.SulTablesSetup.tableType.ActivitiesDB);
                tSetup.ShowDialog(this);
            }
        }
        #endregion

        /// <summary>
        /// Returns at once when no callerCMSChangeView is assigned; otherwise the host performs the
        /// view change.
        /// </summary>
        private void Changeview_Executed(object sender, CommandExecutedEventArgs e)
        {
            if (callerCMSChangeView == null)
            {
                return;
            }

            callerCMSChangeView();
        }

        /// <summary>
        /// Opens the venue booking search modally; it neither refreshes the host nor passes a
        /// result back.
        /// </summary>
        private void BookVenue_Executed(object sender, CommandExecutedEventArgs e)
        {
            SulUtils.SulBookAtVenueSearch frm = new SulUtils.SulBookAtVenueSearch();
            frm.ShowDialog(this);
        }

        private void Sync_Executed(object sender, CommandExecutedEventArgs e)
        {
         
        }

    }

       
}
