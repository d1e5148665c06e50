using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;
using System.Drawing;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;
using JalvaVel.LordaliaWCF.Enums;

namespace MiraLor
{
    public static class PlateControl
    {
        public static Color PlateColor
        {
            get { return Color.FromArgb(255, 128, 0); }
        }

        public static Color DefaultColor
        {
            get { return Color.FromArgb(0, 51, 102); }
        }

        public static String PlateNowText
        {
            get { return "Plate Now"; }
        }

        public static String PlateLogOffText
        {
            get { return "Plate && Log Off"; }
        }

        /// <summary>
        /// This returns true only when plate control is on for the terminal, the ID is positive and
        /// the product type is flagged. Unknown categories return false.
        /// </summary>
        internal static System.Boolean IsCategoryPlateControlled(System.Int32 pCategoryID)
        {
            if (!SdlCache.ActiveTerminal.EnablePlateControl)
                return false;

            if (pCategoryID <= 0)
                return false;

            BrameviaProductType pType = SdlCache.GetProductType(pCategoryID);
            if (pType == null)
                return false;

            return pType.PlateControl;
        }

        /// <summary>
        /// Both buttons are always re-enabled, whichever mode is chosen. "&amp;&amp;" shows a
        /// single ampersand in a WinForms button caption.
        /// </summary>
        internal static void ChangeProcessButtons(Button pProcessBtn, Button pProcessLogOffBtn, System.Boolean pToPlate)
        {
            if (SdlCache.ActiveTerminal.EnablePlateControl && pToPlate)
            {
                pProcessBtn.Text = PlateNowText; //plateBtn_Text
                pProcessLogOffBtn.Text = PlateLogOffText; //plateLogOffBtn_Text
                pProcessLogOffBtn.BackColor = pProcessBtn.BackColor = PlateColor;
            }
            else
            {
                pProcessBtn.Text = "Process Order"; //defaultBtn_Text
                pProcessLogOffBtn.Text = "Process &&     Log Off"; //defaultLogOffBtn_Text
                pProcessLogOffBtn.BackColor = pProcessBtn.BackColor = DefaultColor;
            }

            pProcessBtn.Enabled = true;
            pProcessLogOffBtn.Enabled = true;
        }


        internal static System.Boolean PosTabHasPlateControlItem(System.Int32 pPosTabID)
        {
            if (!SdlCache.ActiveTerminal.EnablePlateControl)
                return false;

            return SdlDB.DBServer.PosTabHasPlateControlItem(pPosTabID);
        }

        /// <summary>
        /// This returns true once plating has been submitted, even if the server sends back a
        /// message. It returns false when plate control is off, the list is empty, the user cancels
        /// or nothing qualifies.
        /// </summary>
        internal static System.Boolean Plate(ListView.ListViewItemCollection pItems, Int32 pPosTabID, BrameviaTerminal pPosTerm)
        {
            if (!SdlCache.ActiveTerminal.EnablePlateControl)
                return false;

            if (pItems == null || pItems.Count <= 0 || SdlCache.ProductTypes == null)
                return false;

            List<BrameviaTransaction> AllDBTrans = new System.Collections.Generic.List<BrameviaTransaction>(); //Active trans FROM the database based on the Items in the list
            List<BrameviaTransaction> PlatedTrans = new System.Collections.Generic.List<BrameviaTransaction>(); //Active trans FROM the database based on the Items in the list

            Boolean pPlateAll = false;

            SuhSelectionForm diag = new SuhSelectionForm("Plate Selected", "Plate All", "", true, null);
            diag.ShowDialog();

            //Check for user cancel !
            if (diag.ButtonTag == -1)
                return false;

            //User can just press enter to plate selection 
            if (diag.ButtonTag == 2)
                pPlateAll = true;

            List<Int32> posTransID = new System.Collections.Generic.List<int>();
            //Code to loop through list item (of current list items) and find any transactions that require plating 
            foreach (System.Windows.Forms.ListViewItem I in pItems)
            {
                //Logical check if get removed from GUI, if so SKIP !
                if (I.BackColor == Color.Beige) //grilled
                {
                    continue;
                }

                // Each row's Tag holds the transaction ID as a boxed Int32. IDs <= 0 are not
                // looked up.
                Int32 pTransactionID = (Int32)I.Tag; //This should always be an BrameviaTransaction
                if (pTransactionID > 0)
                    posTransID.Add(pTransactionID);
            }

            //Get ALL the transactions !
            BrameviaTransaction pTrans = SdlDB.DBServer.LoadTransaction(TransactionTypes.Sale);

            AllDBTrans = SdlDB.DBServer.LoadTransactions(pTrans, " WHERE SdTransactions.TransactionID IN (" + String.Join(",", posTransID.Select(x => x.ToString()).ToArray()) + ")");

            // A red fore color marks rows shown as printed and awaiting plating. Each one is still
            // checked against its database state below.
            foreach (System.Windows.Forms.ListViewItem I in pItems) //We can only do this with an ENUM here, three states totaly , checked, required plate, not required plate !
            {
                //Find all items in the current list where there is printed BUT NOT platted
                if (I.ForeColor == Color.Red && (pPlateAll || I.Checked))
                {
                    //Get this BrameviaTransaction from the DB Trans list, it could have already been printed !
                    pTrans = AllDBTrans.FirstOrDefault(T => T.TransactionID == (Int32)I.Tag);

                    if (pTrans.TransactionID <= 0) //not found in database list, that should not happen !
                        continue;

                    // Only rows that are printed, in a plate-controlled category and not yet
                    // plated are submitted.
                    if (pTrans.IsPOSPrinted && IsCategoryPlateControlled(pTrans.CategoryID) && !pTrans.HasBeenPlated)
                        PlatedTrans.Add(pTrans);
                }
            }

            //Check theres stuff to Serve, this may be FALSE if ALL printed stuff has been balanced
            if (PlatedTrans.Count <= 0)
                return false;

            //Submit the ones WILL are serving 


            PosPlateDetails pPlateDetails = new PosPlateDetails()
            {
                PosTabID = pPosTabID,
                TransToPlate = PlatedTrans,
                AllTrans = AllDBTrans,
                PosTerminal = pPosTerm,
                ActiveUserID = SdlCache.ActiveUserID,
            };

            String resp = String.Empty;
            // A non-empty resp is shown as information and does not change the return value.
            SdlDB.DBServer.PosPlateNow(ref resp, pPlateDetails);

            if (!String.IsNullOrEmpty(resp))
            {
                ErrorAlertBox alert = new ErrorAlertBox(resp, "Lordalia", "OK", ErrorAlertBox.Type.Information, System.Windows.Forms.HorizontalAlignment.Left);
                alert.ShowDialog();
            }

            return true;
        }

        /// <summary>
        /// Closing is blocked while the server reports a plate-controlled item on the tab. Pass
        /// pDoMessage as false for a silent check.
        /// </summary>
        internal static System.Boolean MayCloseTable(Int32 pPosTabID, Boolean pDoMessage = true)
        {
            if (SdlCache.ActiveTerminal.EnablePlateControl)
            {
                if (PosTabHasPlateControlItem(pPosTabID))
                {
                    if (pDoMessage)
                    {
                        ErrorAlertBox alert = new ErrorAlertBox("Plate all items before closing a table !", "Lordalia", "OK", ErrorAlertBox.Type.Information, System.Windows.Forms.HorizontalAlignment.Left);
                        alert.ShowDialog();
                    }

                    return false;
                }
            }
            return true;
        }
    }
}
