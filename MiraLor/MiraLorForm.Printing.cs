/*
 * Sends a tab's order lines to the kitchen printers, prints dockets and invoices, and drives the
 * docket button on the transactions list. sendOrders asks the server to print orders through
 * SdlDB.DBServer.PosPrintOrders; when the terminal asks for process messages, it first groups
 * lines by printer and lets the user attach a message per printer. The order text for each line
 * comes from printModifiers, which walks the modifier tree. print and PrintToDefaultPrinter send
 * raw text straight to a local printer through the spooler calls. The list view's row colours and
 * sub-items decide the docket button's caption and enabled state, and buttonDocket_Click acts on
 * that caption.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Enums;
using JalvaVel.LordaliaWCF.Structs;
using SharedUtils;
using DorraVan;
using SulUtils;
using Color = System.Drawing.Color;

namespace MiraLor
{
    public partial class MiraLorForm : Form
    {
        /// <summary>
        /// Runs the whole order-processing flow for pTrans: printer warning, optional per-printer
        /// messages, the server print call, local printing and missing-printer alerts, then an
        /// optional return through back(doAsk). Every early exit caused by a declined dialog sets
        /// selectScreenCancelled to true.
        /// </summary>
        protected void sendOrders(List<BrameviaTransaction> pTrans, bool pIsVoid, bool pDoBack, bool doAsk = true)
        {
            // An empty or null list, or no cached product types, skips all printing, and only the
            // pDoBack branch at the end runs.
            if (pTrans != null && pTrans.Count > 0 && SdlCache.ProductTypes != null)
            {
                // seenPrinters holds printer names already grouped, so each printer gets one batch
                // of lines when messages are built.
                var seenPrinters = new List<string>();
                // Stays false unless the user picks the "process with message" button, and is
                // passed to the server in POSPrintDetails.
                var processWithMessage = false;
                var posProductsPerPrinterList = new List<POSProductsPerPrinter>();
                var tmpPosProductsPerPrinter = new POSProductsPerPrinter();
                var tmpPosProductPerPrinter = new ProductForPrint();
                //check for any Category Type not linked to a printer
                var prnExist = false;
                // A false result means at least one category in pTrans has no printer. The warning
                // is shown unless the terminal ignores print warnings.
                prnExist = checkIfPrinterExist(pTrans);
                if (!prnExist)
                {
                    if (!SdlCache.ActiveTerminal.IgnorePrintWarnings)
                    {
                        var pForm = new PosMessageBox("One or more categories are not linked to a printer!\n\nContinue with process?", "Semper", "Yes", "No");
                        pForm.ShowDialog();
                        if (pForm.DialogResult == DialogResult.No)
                        {
                            selectScreenCancelled = true;
                            return;
                        }
                    }
                }

                // Only the first transaction's IsPOSPrinted flag decides whether the message step
                // is offered at all.
                if (pTrans != null && !pTrans[0].IsPOSPrinted)
                {
                    if (SdlCache.ActiveTerminal.AddTextMessageOnProcess)
                    {
                        var selectScreen = new SuhSelectionForm("Process", "Process Message", "", true);
                        // The selection dialog is only shown when every category has a printer.
                        // Otherwise processing goes on without messages.
                        if (prnExist)
                        {
                            selectScreen.ShowDialog(this);
                            selectScreenCancelled = false;
                            // ButtonTag -1 means the dialog was cancelled, and 2 means process
                            // with message. Any other value goes on as a plain process.
                            if (selectScreen.ButtonTag == -1)
                            {
                                selectScreenCancelled = true;
                                return;
                            }
                            // Builds one POSProductsPerPrinter entry per distinct printer, holding
                            // the formatted lines of every category routed to it, for
                            // SuhPrinterTextMessageForm to show.
                            if (selectScreen.ButtonTag == 2)
                            {
                                //Process with message
                                processWithMessage = true;
                                //Creates a list of the product types that have not been processed to be used to create the process messages.
                                if (SdlCache.ProductTypes != null)
                                {
                                    // The outer loop picks each printer once, using seenPrinters
                                    // as the seen-set. The inner loop then gathers the lines of
                                    // every category routed to that same printer. Entries with no
                                    // printer or a "<None>" printer, in either spelling, are
                                    // skipped, and so are categories absent from pTrans.
                                    foreach (var CS1 in mPosTerm.CategoryStoragePrinterList)
                                    {
                                        // A new product list is started for every category entry.
                                        // It stays empty when the printer was already handled by
                                        // an earlier entry.
                                        var tmpPosProductPerPrinterList = new List<ProductForPrint>();
                                        if (string.IsNullOrEmpty(CS1.Printer)) 
                                            continue;
                                        if (CS1.Printer == "<None>" || CS1.Printer == "< None >")  
                                            continue;
                                        if (pTrans.All(T => T.CategoryID != CS1.CategoryID)) 
                                            continue;
                                        if (!seenPrinters.Contains(CS1.Printer))
                                        {
                                            seenPrinters.Add(CS1.Printer);
                                            // The second pass over the same list catches every
                                            // other category routed to CS1's printer, so lines
                                            // from several categories sharing one printer land in
                                            // one batch.
                                            foreach (var CS2 in mPosTerm.CategoryStoragePrinterList)
                                            {
                                                if (string.IsNullOrEmpty(CS2.Printer)) 
                                                    continue;
                                                if (CS2.Printer == "<None>" || CS2.Printer == "< None >") 
                                                    continue;
                                                if (pTrans.All(T => T.CategoryID != CS2.CategoryID)) 
                                                    continue;
                                                if (CS1.Printer != CS2.Printer) 
                                                    continue;
                                                for (var x = 0; x < pTrans.Count; x++)
                                                {
                                                    var tran = pTrans[x];
                                                    // On a normal run, transactions whose comment starts
                                                    // with "*" are left out here. Void runs keep them.
                                                    if (!pIsVoid && tran.Comments.StartsWith("*"))
                                                        continue;
                                                    if (CS2.CategoryID != tran.CategoryID) 
                                                        continue;
                                                    tmpPosProductPerPrinter.ProductID = tran.ProductID;
                                                    tmpPosProductPerPrinter.CategoryID = tran.CategoryID;
                                                    // The line text is "quantity X comment", with the
                                                    // comment cut to 34 characters. For example,
                                                    // Quantity 2 and Comments "Burger" give "2 X
                                                    // Burger".
                                                    if (tran.Comments.Trim().Length > 34)
                                                        tmpPosProductPerPrinter.Comment = tran.Quantity + " X " + tran.Comments.Trim().Substring(0, 34);
                                                    else
                                                        tmpPosProductPerPrinter.Comment = tran.Quantity + " X " + tran.Comments.Trim();

                                                    // Each POS comment line is appended on its own line,
                                                    // trimmed and cut to 37 characters, and prefixed
                                                    // with "VOID " when voiding.
                                                    if (SdlDB.SQLGetString(tran.POSComment) != "")
                                                    {
                                                        var lines = SdlDB.SQLGetString(tran.POSComment).Split('\n');
                                                        foreach (var line in lines)
                                                        {
                                                            if (line.Trim().Length > 37)
                                                                tmpPosProductPerPrinter.Comment += "\n" + (pIsVoid ? "VOID " : "") + line.Trim().Substring(0, 37);
                                                            else
                                                                tmpPosProductPerPrinter.Comment += "\n" + (pIsVoid ? "VOID " : "") + line.Trim();
                                                        }
                                                    }

                                                    // printModifiers appends the lines of every modifier
                                                    // attached to this transaction, including nested
                                                    // ones, beneath the product line.
                                                    var printText = tmpPosProductPerPrinter.Comment;
                                                    printModifiers(pTrans, ref printText, tran.TransactionID);
                                                    tmpPosProductPerPrinter.Comment = printText;

                                                    tmpPosProductPerPrinter.Quantity = tran.Quantity;
                                                    // The printer names are taken from CS1, the entry
                                                    // that opened this printer's group. A second printer
                                                    // set to "< None >" or empty becomes "".
                                                    tmpPosProductsPerPrinter.mPrinter = CS1.Printer;
                                                    tmpPosProductsPerPrinter.mPrinter2 = CS1.Printer2 == "< None >" || string.IsNullOrEmpty(CS1.Printer2) ? "" : CS1.Printer2;
                                                    tmpPosProductPerPrinterList.Add(tmpPosProductPerPrinter);
                                                }
                                            }
                                        }
                                        // mId is the index the entry would take in
                                        // posProductsPerPrinterList. It is later used to match
                                        // entries returned by the message form.
                                        tmpPosProductsPerPrinter.mProducts = tmpPosProductPerPrinterList;
                                        tmpPosProductsPerPrinter.mId = posProductsPerPrinterList.Count;

                                        //Check first for a duplicate for a printer. There might be a printer linked to more than one category.
                                        var found = false;
                                        // Looks for an entry already listed for the same printer.
                                        // If one is found, the new lines are appended to it
                                        // instead of adding a second entry for that printer.
                                        foreach (var tmpPosProductsPerPrinter1 in from tmpPosProductsPerPrinter1 in posProductsPerPrinterList where tmpPosProductsPerPrinter1.mPrinter == tmpPosProductsPerPrinter.mPrinter select tmpPosProductsPerPrinter1 into tmpPosProductsPerPrinter1 where tmpPosProductsPerPrinter1.mPrinter == tmpPosProductsPerPrinter.mPrinter select tmpPosProductsPerPrinter1)
                                        {
                                            found = true;
                                            foreach (var tmpPosProductPerPrinter1 in tmpPosProductsPerPrinter.mProducts)
                                            {
                                                tmpPosProductsPerPrinter1.mProducts.Add(tmpPosProductPerPrinter1);
                                            }
                                        }
                                        if (!found)
                                            posProductsPerPrinterList.Add(tmpPosProductsPerPrinter);
                                    }
                                }

                                // An empty list means no line could be routed to a printer, which
                                // leads to the "needs to be linked" warning below.
                                if (posProductsPerPrinterList.Count > 0)
                                {
                                    var messageForm = new SuhPrinterTextMessageForm(posProductsPerPrinterList);
                                    messageForm.ShowDialog(this);
                                    // The form returns its own list, and only mComment is copied
                                    // back. The copy happens only where the printer and mId at the
                                    // same index still match.
                                    if (messageForm.Cancel == false)
                                    {
                                        var tmpTextMessageList = messageForm.PosProductsPerPrinterList;
                                        for (var x = 0; x < posProductsPerPrinterList.Count; x++)
                                        {
                                            if (posProductsPerPrinterList[x].mPrinter == tmpTextMessageList[x].mPrinter && posProductsPerPrinterList[x].mId == tmpTextMessageList[x].mId)
                                            {
                                                tmpPosProductsPerPrinter = posProductsPerPrinterList[x];
                                                tmpPosProductsPerPrinter.mComment = tmpTextMessageList[x].mComment;
                                                posProductsPerPrinterList[x] = tmpPosProductsPerPrinter; // This is stupid but there is no other way to modify the content of the sturct
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Cancelling the message form stops processing before
                                        // anything is sent to the server.
                                        selectScreenCancelled = true;
                                        return;
                                    }
                                }
                                else
                                {
                                    // Same warning as at the start, shown when no printable lines
                                    // were grouped; answering No aborts.
                                    if (!SdlCache.ActiveTerminal.IgnorePrintWarnings)
                                    {
                                        var pForm = new PosMessageBox("One or more categories needs to be linked to a printer ! \nContinue with process?", "Semper", "Yes", "No");
                                        pForm.ShowDialog();
                                        if (pForm.DialogResult == DialogResult.No)
                                        {
                                            selectScreenCancelled = true;
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                var categoryPrinterMissing = false;
                var combinedPrinterMissing = false;
                //passes the whole List on the form to be save to the database , using a separate struct to save memory
                var transactionListViewDetails = new List<PosTransactionListViewDetails>();
                // Takes a light copy of every list-view row for the server to save. Beige rows are
                // recorded as not processed, and they are left out entirely on a void.
                for (var i = 0; i < TransactionsListView.Items.Count; i++)
                {
                    var tmpListViewItem = TransactionsListView.Items[i];
                    // Separator rows and rows without a quantity column get quantity 0. Otherwise
                    // the quantity is parsed from sub-item 1, and the transaction ID comes from
                    // the row's Tag.
                    if (pIsVoid && tmpListViewItem.BackColor == Color.Beige)
                        continue;
                    transactionListViewDetails.Add(new PosTransactionListViewDetails
                    {
                        IsProcessed = tmpListViewItem.BackColor != Color.Beige,
                        Quantity = tmpListViewItem.Text == mSeparatorText || tmpListViewItem.SubItems.Count <= 1 ? 0 : Convert.ToInt32(tmpListViewItem.SubItems[1].Text),
                        SubItemsCount = tmpListViewItem.SubItems.Count,
                        Text = tmpListViewItem.Text,
                        TransactionId = Convert.ToInt32(tmpListViewItem.Tag)
                    });
                }
                // Bundles everything the server needs to route and print the orders, including the
                // per-printer messages built above when ProcessWithMessage is set.
                var pPrintDetails = new POSPrintDetails
                {
                    CombinedPrinter = SdlCache.ActiveTerminal.CombinedPrinter,
                    IsVoid = pIsVoid,
                    PosTerminal = mPosTerm,
                    ProcessWithMessage = processWithMessage,
                    PosProductsPerPrinterList = posProductsPerPrinterList,
                    TableName = getTableName(false),
                    UserId = SdlCache.ActiveUserID,
                    PosTabId = mSelectedPosTabID,
                    Trans = pTrans,
                    TransactionListViewDetails = transactionListViewDetails,
                    EnablePlateControl = SdlCache.ActiveTerminal.EnablePlateControl,
                    UsingLocalPrinting = SdlCache.ActiveTerminal.PrintLocalOrders
                };

                List<string> localText = null;
                // The two missing-printer flags and localText are passed by ref so the server call
                // can set them. localText carries text for the local printer.
                SdlDB.DBServer.PosPrintOrders(ref categoryPrinterMissing, ref combinedPrinterMissing, ref localText, pPrintDetails);
                // A void run does not mark the tab as POS printed. A normal run does, so a later
                // call sees IsPOSPrinted and skips the message step.
                if (!pPrintDetails.IsVoid)
                    SdlDB.DBServer.UpdatePOSPrinted(pPrintDetails.PosTabId);
                // With local order printing on, the text returned by the server is printed on this
                // terminal as well.
                if (SdlCache.ActiveTerminal.PrintLocalOrders)
                {
                    printPosOrdersToLocalPrinter(pPrintDetails, localText);
                }

                // Builds one alert for either problem. Both flags give both texts, the category
                // flag alone gives the category text, and the combined flag alone names the
                // terminal's combined printer.
                if (categoryPrinterMissing | combinedPrinterMissing)
                {
                    var missingCategoryPrinterText = "One or more categories needs to be linked to a printer !";
                    var message = "Could not find combined printer " + SdlCache.ActiveTerminal.CombinedPrinter + " !";
                    if (categoryPrinterMissing & combinedPrinterMissing)
                        message = missingCategoryPrinterText + "\n\n" + message;
                    else if (categoryPrinterMissing)
                        message = missingCategoryPrinterText;
                    var errorBox = new ErrorAlertBox(message, "Semper", "OK", ErrorAlertBox.Type.Information);
                    errorBox.ShowDialog();
                }
                // Restores the docket button to its print mode after processing.
                buttonBack.Enabled = true;

                buttonDocket.Text = "Print Docket";

                // Returning happens only after printing and alerts, so the user sees any
                // missing-printer message first.
                if (pDoBack)
                    back(doAsk);
            }
            else
            {
                // With nothing to send, the method still honours pDoBack.
                if (pDoBack)
                    back(doAsk);
            }
        }

        /// <summary>
        /// Returns the CombinedPrint setting of the category entry matching the transaction
        /// identified by pTag. Tags of zero or below, and transactions that fail to load, give
        /// true.
        /// </summary>
        private bool mayPrint(int pTag, BrameviaTerminal pTerminal)
        {
            if (pTag > 0)
            {
                var tran = SdlDB.DBServer.LoadTransaction();
                // LoadTransaction1 fills tran by ref and reports success. Only then is the
                // category lookup done.
                if (SdlDB.DBServer.LoadTransaction1(ref tran, pTag))
                    return pTerminal.CategoryStoragePrinterList.FirstOrDefault(a => a.CategoryID == tran.CategoryID).CombinedPrint;
            }
            return true;
        }

        /// <summary>
        /// Merges repeated entries in docket text by adding up their quantities. Entries are blocks
        /// separated by blank lines, and the quantity is the number after the last " X " on the
        /// block's first line.
        /// </summary>
        private string summariseText(string pText)
        {
            //DO NOT SUMMARISE FOR THIS CUSTOMER
            if (SdlCache.ActiveVenueID == 17169) return pText;

            // Any parsing failure, such as a first line with no " X " or a quantity that isn't a
            // number, is logged and the unchanged text is returned.
            try
            {
                var found = false;
                var start = 0;
                var quantity = 0;
                var addedQuantity = 0;
                var entryLine = "";
                var mergedLine = "";
                string modifiers = "";
                string mergedModifiers = "";
                var mergedEntries = new List<string>();
                // Blank-line separators become "|" so the text can be split into entries. A
                // leading separator produces an empty first entry, which is skipped.
                var entries = pText.Replace("\n\n", "|").Split('|');
                for (var i = 0; i < entries.Length; i++)
                {
                    if (string.IsNullOrEmpty(entries[i]))
                        continue;

                    found = false;
                    // Compares the entry with each entry merged so far. The key is the first line
                    // up to its last " X ", plus any following modifier lines, so the same item
                    // with different modifiers is not merged.
                    for (var j = 0; j < mergedEntries.Count; j++)
                    {
                        modifiers = "";
                        entryLine = entries[i];

                        if (entries[i].Contains("\n"))
                        {
                            start = entries[i].IndexOf("\n");
                            modifiers = entries[i].Substring(start);
                            entryLine = entries[i].Substring(0, start);
                        }
                        // For "Burger X 2\nNo salt" the key is "Burger\nNo salt". A first line
                        // without " X " makes LastIndexOf return -1 and Substring throw, which
                        // lands in the catch.
                        string entryKey = entryLine.Substring(0, entryLine.LastIndexOf(" X ")) + modifiers;
                        mergedModifiers = "";
                        mergedLine = mergedEntries[j].Replace("\n\n", "");

                        if (mergedEntries[j].Replace("\n\n", "").Contains("\n"))
                        {
                            start = mergedEntries[j].Replace("\n\n", "").IndexOf("\n");
                            mergedModifiers = mergedEntries[j].Replace("\n\n", "").Substring(start);
                            mergedLine = mergedEntries[j].Replace("\n\n", "").Substring(0, start);
                        }
                        string mergedKey = mergedLine.Substring(0, mergedLine.LastIndexOf(" X ")) + mergedModifiers;
                        // Example: with "Burger X 2" already merged, an incoming "Burger X 3"
                        // matches, and the merged entry becomes "\n\nBurger X 5".
                        if (mergedKey == entryKey)
                        {
                            found = true;
                            // The added quantity is the text after " X " on the incoming line. The
                            // existing quantity is recovered by removing the modifiers, the name,
                            // " X " and blank lines from the merged entry, leaving only its
                            // number.
                            addedQuantity = Convert.ToInt32(entryLine.Substring(entryLine.LastIndexOf(" X ") + 3));
                            entryLine = entryLine.Substring(0, entryLine.LastIndexOf(" X "));
                            mergedLine = mergedEntries[j];
                            if (!string.IsNullOrEmpty(modifiers)) mergedLine = mergedLine.Replace(modifiers, "");
                            mergedLine = mergedLine.Replace(entryLine, "");
                            mergedLine = mergedLine.Replace(" X ", "");
                            mergedLine = mergedLine.Replace("\n\n", "");
                            quantity = Convert.ToInt32(mergedLine);
                            quantity += addedQuantity;
                            // The merged entry is rebuilt with a leading blank line, the name, the
                            // summed quantity and the incoming entry's modifier text.
                            mergedEntries[j] = "\n\n" + entryLine + " X " + quantity + modifiers;
                        }
                    }
                    // An entry with no match is kept as it stands and can absorb later duplicates.
                    if (!found)
                    {
                        mergedEntries.Add(entries[i]);
                    }
                }
                string newPrintText = "";
                // Rejoins the entries with blank lines. In each entry's modifier lines, " X 1" is
                // removed, so single-quantity modifiers print without a count.
                foreach (var entry in mergedEntries)
                {
                    mergedLine = entry.Replace("\n\n", "");
                    mergedModifiers = "";
                    entryLine = entry;
                    if (mergedLine.Contains("\n"))
                    {
                        start = mergedLine.IndexOf("\n");
                        mergedModifiers = mergedLine.Substring(start).Replace(" X 1", "");
                        entryLine = mergedLine.Substring(0, start);
                    }
                    newPrintText = newPrintText + "\n\n" + entryLine + mergedModifiers;
                }

                return newPrintText;
            }
            catch (Exception ex)
            {
                // The exception is logged before falling back to the original text, so summarising
                // can never stop a print.
                SdlDB.WriteLog(ex);
                return pText;
            }
        }

        /// <summary>
        /// Appends to printText every transaction whose Modifier_TransactionID is pTranID, then
        /// recurses on each one's own ID. Nested modifiers therefore follow their parent
        /// depth-first.
        /// </summary>
        private void printModifiers(List<BrameviaTransaction> pTrans, ref string printText, int pTranID)
        {
            if (pTrans != null)
            {
                var start = 0;
                string modifierText;
                var quantityText = "";
                for (var i = 0; i < pTrans.Count; i++)
                {
                    // Only direct modifiers of pTranID are handled at this level. Deeper ones are
                    // reached through the recursive call below.
                    if (pTrans[i].Modifier_TransactionID != pTranID) continue;

                    modifierText = pTrans[i].Comments.Trim();
                    quantityText = pTrans[i].Quantity + " X ";
                    start = 0;
                    // The quantity is inserted just after the first "*", or at the start when
                    // there is none. For example, quantity 1 and "*No onions" give "*1 X No
                    // onions".
                    if (modifierText.Contains("*"))
                        start = modifierText.IndexOf("*") + 1;

                    // The comment is cut to 34 characters before the quantity is inserted, so the
                    // printed line can be longer than 34.
                    if (modifierText.Length > 34)
                    {
                        modifierText = modifierText.Substring(0, 34);
                        printText = printText + "\n" + modifierText.Insert(start, quantityText);
                    }
                    else
                    {
                        printText = printText + "\n" + modifierText.Insert(start, quantityText);
                    }

                    // POS comment lines of the modifier follow it, trimmed and cut to 37
                    // characters each, matching the product line formatting in sendOrders.
                    if (pTrans[i].POSComment != "")
                    {
                        var lines = pTrans[i].POSComment.Split('\n');
                        foreach (var line in lines)
                        {
                            if (line.Trim().Length > 37)
                                printText = printText + "\n" + line.Trim().Substring(0, 37);
                            else
                                printText = printText + "\n" + line.Trim();
                        }
                    }

                    // The recursion ends when no transaction names this modifier as its parent. A
                    // cycle of Modifier_TransactionID links would never end.
                    printModifiers(pTrans, ref printText, pTrans[i].TransactionID);
                }
            }
        }

        /// <summary>
        /// Prints only when the active terminal has PrintLocal set and there is text. Passing an
        /// empty printer name makes print use the default printer.
        /// </summary>
        public static void PrintToDefaultPrinter(string printValue)
        {
            if (SdlCache.ActiveTerminal.PrintLocal && !string.IsNullOrEmpty(printValue)) print(printValue, string.Empty);
        }

        /// <summary>
        /// Writes printValue line by line as a RAW spool job, feeds paper and cuts. Any exception
        /// is swallowed after closing the printer handle.
        /// </summary>
        private static void print(string printValue, string printerName)
        {
            IntPtr hPrinter = new IntPtr();
            try
            {
                MiraLorForm.DOCINFO di;
                di = default(MiraLorForm.DOCINFO);
                var written = 0;
                di.pDocName = "";
                // The RAW data type hands the bytes to the printer without driver formatting, so
                // the line feeds and the cut command go through as written.
                di.pDataType = "RAW";
                // An empty or blank printer name selects the Windows default printer.
                if (printerName.Trim() == "")
                {
                    printerName = getDefaultPrinter();
                }

                // If the printer can't be opened the handle stays zero and nothing is written.
                MiraLorForm.OpenPrinter(printerName, ref hPrinter, 0);
                if (hPrinter != IntPtr.Zero)
                {
                    MiraLorForm.StartDocPrinter(hPrinter, 1, ref di);
                    MiraLorForm.StartPagePrinter(hPrinter);
                    // Each line is written separately with a "\n\r" prefix, so the text starts on
                    // a fresh line and each line is fed on its own.
                    var pLines = printValue.Split('\n');

                    for (var i = 0; i < pLines.Length; i++)
                    {
                        // Retail Print Feed
                        pLines[i] = "\n\r" + pLines[i];
                        MiraLorForm.WritePrinter(hPrinter, pLines[i], pLines[i].Length, ref written);
                        // End Feed
                    }

                    printValue = "\n\r " ;// This fixes the spooled text all being pushed to the buffer
                    // Eleven extra feed writes push the last printed line past the cutter before
                    // cutPaper runs.
                    for (var i = 1; i <= 11; i++)
                    {
                        MiraLorForm.WritePrinter(hPrinter, printValue, printValue.Length, ref written);
                    }

                    // The cut is sent inside the page, before EndPagePrinter and EndDocPrinter
                    // close the job.
                    cutPaper(hPrinter);

                    MiraLorForm.EndPagePrinter(hPrinter);
                    MiraLorForm.EndDocPrinter(hPrinter);
                    MiraLorForm.ClosePrinter(hPrinter);
                }
            }
            catch
            {
                // The handle is closed on failure too, even if the document was never ended.
                MiraLorForm.ClosePrinter(hPrinter);
            }
        }

        /// <summary>
        /// A new PrinterSettings instance reports the system default printer as its PrinterName.
        /// </summary>
        private static string getDefaultPrinter()
        {
            var pset = new System.Drawing.Printing.PrinterSettings();
            return pset.PrinterName;
        }

        /// <summary>
        /// Centres text in a 40-character line. Empty text, and labels of the form "name : " with
        /// nothing after the colon, give an empty string, so blank fields print no line.
        /// </summary>
        private string centerText(string pText, bool pNewLine)
        {
            if (string.IsNullOrEmpty(pText))
                return "";

            // Only a " : " after the first character counts. A label starting with " : " is still
            // centred and printed.
            var startIndex = pText.LastIndexOf(" : ");
            if (startIndex > 0)
            {
                if (string.IsNullOrEmpty(pText.Substring(startIndex + 3)))
                    return "";
            }

            // Text of 40 or more characters is returned without padding.
            var addLength = 40 - pText.Length;
            if (addLength > 0)
            {
                // Each side gets half the shortfall, rounded down. For example, "Total : 12.50"
                // (13 characters) gets 13 spaces on each side, giving 39 characters.
                var half = addLength / 2;
                pText = pText.PadLeft(pText.Length + half);
                pText = pText.PadRight(pText.Length + half);
            }
            // With pNewLine the centred text is preceded by "\n", ready to be appended to a docket
            // body.
            return pNewLine ? "\n" + pText : pText;
        }

        /// <summary>
        /// Prints an invoice when pInvoice is given, otherwise a pro forma docket for the selected
        /// tab. It uses Word documents or the server docket printer, depending on the terminal.
        /// </summary>
        private void printDocket(BrameviaInvoice pInvoice, PrintDetails pPrintDetails = null)
        {
            //Authenticate Supervisor For Reprints
            var posAdminUserID = -1;
            // Without details, the docket prints with no account or room name and no reservation.
            if (pPrintDetails == null)
                pPrintDetails = new PrintDetails
                {
                    AccName = "",
                    RoomName = "",
                    ReservationID = -1
                };

            var pTab = new BrameviaPosTab();
            SdlDB.DBServer.LoadPosTab1(ref pTab, mSelectedPosTabID);

            //VALIDATE PREVIOUS DOCKET PRINTS
            if (!SdlCache.ActiveUserMayExecute(1020))
            {
                // A user without right 1020 who is not a POS admin needs a supervisor to reprint
                // the pro forma of an open tab that has already been printed.
                if (!pTab.Closed && pInvoice == null && pTab.DocketPrintCount > 0 && !isPosAdmin())
                {
                    if (!getSupervisor()) 
                        return;
                    // The supervisor's ID is kept for the server call, and the shared field is
                    // cleared so the approval is not reused for a later action.
                    posAdminUserID = mSuperVisorUserID;
                    mSuperVisorUserID = 0;//Clear out the supervisor
                }
            }

            //INVOICE RES NR
            if (!SdlCache.ActiveTerminal.ExcludeResSystem)
            {
                // Unless the terminal excludes the reservation system, a missing reservation is
                // taken from the tab's first room. Excluding it blanks both the room and the
                // reservation.
                if (!(pPrintDetails.ReservationID > 0))
                    pPrintDetails.ReservationID = pTab.Rooms.FirstOrDefault();
            }
            else
            {
                pPrintDetails.RoomName = string.Empty;
                pPrintDetails.ReservationID = -1;
            }

            // An invoice prints its own transactions, and a pro forma prints the tab's current
            // transactions. A null list stops printing.
            var trans = pInvoice == null ? getTransactions(false) : pInvoice.Transactions;
            if (trans == null) 
                return;
            // When viewing closed tables, a pro forma request whose lines all carry an invoice ID
            // is turned into an invoice. The invoice number is taken from the first line.
            if (mShowDeletedTables && pTab.Closed && pInvoice == null)
            {
                if (trans.All(T => T.InvoiceID > 0))
                {
                    pInvoice = new BrameviaInvoice();
                    pInvoice.InvoiceID = trans.FirstOrDefault().InvoiceID;
                }
            }

            var venueInfo = SdlDB.DBServer.GetActiveVenue();
            var tableNumber = string.Empty;
            // The Word path labels dine-in tables "Sit Down: name" and adds " :" after "Take Out"
            // or "Sale" in the other names.
            if (SdlCache.ActiveTerminal.UseWordInvoice)
            {
                //Word Invoice or Pro Forma
                tableNumber = getTableName(false);
                if (!tableNumber.Contains("Take Out") && !tableNumber.Contains("Sale"))
                    tableNumber = "Sit Down: " + tableNumber;
                else
                    tableNumber = tableNumber.Replace("Take Out", "Take Out :").Replace("Sale", "Sale :");
                // A reservation selects the constructor overloads that take a reservation ID.
                // Creating the object is what produces the document.
                if (pPrintDetails.ReservationID > 0)
                {
                    if (pInvoice != null)
                        new SulWordCasualInvoiceClass(pPrintDetails.ReservationID, pInvoice.InvoiceID, trans, false, pPrintDetails.RoomName, tableNumber);
                    else
                        new SulWordCasualProformaClass(pPrintDetails.ReservationID, getTableName(false), trans, false, pPrintDetails.RoomName, tableNumber);
                }
                else
                {
                    if (pInvoice != null)
                        new SulWordCasualInvoiceClass(pInvoice.InvoiceID, trans, false, pPrintDetails.RoomName, tableNumber);
                    else
                        new SulWordCasualProformaClass(getTableName(false), trans, false, pPrintDetails.RoomName, tableNumber);
                }
                // Every Word docket print is recorded in the activity log with the tab's balance,
                // formatted with two decimals.
                var tabBal = GetTabBalanceFromDatabase(pTab.PosTabID);
                SdlDB.DBServer.AddActivity("Docket printed for Table : " + pTab.Name + ", Balance Due: " + (tabBal == decimal.Zero ? decimal.Zero : tabBal).ToString("0.00"), ActivityCategory.Pos, pTab.PosTabID, SdlCache.ActiveUserID);
            }
            else
            {
                //Semper Invoice or Pro Forma
                if (!string.IsNullOrEmpty(pPrintDetails.AccName) && pTab != null)
                    tableNumber = "Table : " + pTab.Name + " - " + pPrintDetails.AccName + "   Covers : " + pTab.Covers;
                else
                    tableNumber = getTableName(true, true, pTab);
                string localText = string.Empty;
                var userName = SdlCache.ActiveUser.Firstname + ' ' + SdlCache.ActiveUser.Lastname;
                // The server builds and prints the docket, and can return text for local printing
                // in localText. An invoice ID of -1 means a pro forma.
                if (SdlDB.DBServer.PosPrintDocket(ref localText, trans, mPosTerm, tableNumber, mShowDeletedTables, userName, pPrintDetails.RoomName, pPrintDetails.ReservationID, pInvoice == null ? -1 : pInvoice.InvoiceID, SdlCache.ActiveTerminal.DaldefenSiteID, SdlCache.ActiveTerminal.ExcludeResSystem, posAdminUserID, SdlCache.ActiveUserID, SdlCache.ActiveTerminal.PrintLocal))
                {
                    // The local copy prints only when the terminal prints locally and the server
                    // returned text.
                    if (SdlCache.ActiveTerminal.PrintLocal && !string.IsNullOrEmpty(localText)) print(localText, string.Empty);
                    // A PDF copy is saved only after a successful server print. It uses the
                    // invoice ID only when the invoice has transactions, otherwise -1.
                    SulWordCasualInvoiceClass.SaveCasualInvoicePDF(pPrintDetails.ReservationID, pInvoice != null && pInvoice.Transactions != null && pInvoice.Transactions.Count > 0 ? pInvoice.InvoiceID : -1, trans, pTab.PosTabID, tableNumber, false, SdlCache.ActiveTerminal.FooterInvoice, pPrintDetails.RoomName);
                }
            }
        }

        /// <summary>
        /// The button's caption selects its action: "Print Docket" prints the pro forma and goes
        /// back, and any other caption opens the process-message editor for the eligible rows.
        /// </summary>
        private void buttonDocket_Click(object sender, EventArgs e)
        {
            if (buttonDocket.Text == "Print Docket")
            {
                var pTab = new BrameviaPosTab();
                SdlDB.DBServer.LoadPosTab1(ref pTab, mSelectedPosTabID);
                var roomNo = "";
                var resID = -1;
                // The docket uses the tab's first reservation and that room's name. A tab without
                // rooms prints with reservation -1 and no room.
                if (pTab.Rooms.Count > 0)
                {
                    resID = pTab.Rooms.FirstOrDefault();
                    roomNo = getTableRoomName(resID);
                }
                printDocket(null, new PrintDetails
                {
                    RoomName = roomNo,
                    ReservationID = resID
                });
                // Returns after printing, using back's default prompt setting.
                back();
            }
            else
            {
                // Checked rows take precedence. With none checked, every row is considered.
                if (TransactionsListView.Items.Count > 0)
                {
                    var pTrans = new List<BrameviaTransaction>();
                    if (TransactionsListView.CheckedItems.Count > 0)
                    {
                        for (var i = 0; i < TransactionsListView.CheckedItems.Count; i++)
                        {
                            // Rows are skipped when their text is empty or starts with "*", when
                            // they have fewer than ten sub-items, or when sub-item 9 is empty or
                            // not a positive number. Only the remaining rows can take a message.
                            if (string.IsNullOrEmpty(TransactionsListView.CheckedItems[i].SubItems[0].Text)) continue;
                            if (TransactionsListView.CheckedItems[i].SubItems[0].Text.StartsWith("*")) continue;
                            if (TransactionsListView.CheckedItems[i].SubItems.Count <= 9) continue;
                            if (string.IsNullOrEmpty(TransactionsListView.CheckedItems[i].SubItems[9].Text)) continue;
                            if (Convert.ToInt32(TransactionsListView.CheckedItems[i].SubItems[9].Text) <= 0) continue;
                            // Only the fields the message form needs are filled. The ID comes from
                            // the row Tag, the message from sub-item 8, the text from sub-item 0
                            // and the quantity from sub-item 1.
                            var pTran = new BrameviaTransaction
                            {
                                TransactionID = (int)TransactionsListView.CheckedItems[i].Tag,
                                ProcessMessage = TransactionsListView.CheckedItems[i].SubItems[8].Text,
                                Comments = TransactionsListView.CheckedItems[i].SubItems[0].Text,
                                Quantity = Convert.ToInt16(TransactionsListView.CheckedItems[i].SubItems[1].Text)
                            };
                            pTrans.Add(pTran);
                        }
                    }
                    else
                    {
                        for (var i = 0; i < TransactionsListView.Items.Count; i++)
                        {
                            if (string.IsNullOrEmpty(TransactionsListView.Items[i].SubItems[0].Text)) continue;
                            if (TransactionsListView.Items[i].SubItems[0].Text.StartsWith("*")) continue;
                            if (TransactionsListView.Items[i].SubItems.Count <= 9) continue;
                            if (string.IsNullOrEmpty(TransactionsListView.Items[i].SubItems[9].Text)) continue;
                            if (Convert.ToInt32(TransactionsListView.Items[i].SubItems[9].Text) <= 0) continue;
                            var pTran = new BrameviaTransaction
                            {
                                TransactionID = (int)TransactionsListView.Items[i].Tag,
                                ProcessMessage = TransactionsListView.Items[i].SubItems[8].Text,
                                Comments = TransactionsListView.Items[i].SubItems[0].Text,
                                Quantity = Convert.ToInt16(TransactionsListView.Items[i].SubItems[1].Text)
                            };
                            pTrans.Add(pTran);
                        }
                    }
                    // Transactions are reloaded only when the message form closes with OK, so the
                    // list shows the saved messages.
                    var pForm = new SuhPOSProcessMessages(pTrans);
                    pForm.ShowDialog(this);
                    if (pForm.DialogResult == DialogResult.OK)
                        loadTransactions(false);
                }
            }
        }

        /// <summary>
        /// Clicking a single row toggles its check box and clears the selection, so a tap works as
        /// a check toggle and the same row can be tapped again.
        /// </summary>
        private void TransactionsListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (TransactionsListView.SelectedItems.Count == 1)
            {
                TransactionsListView.SelectedItems[0].Checked = !TransactionsListView.SelectedItems[0].Checked;
                TransactionsListView.SelectedItems[0].Selected = false;
            }

            // Every selection change recomputes the button caption and enabled state from the
            // current checks.
            doButtonDocketTextEnabled();
        }

        /// <summary>
        /// Sets the docket button's caption and enabled state from the list's row colours and
        /// eligible rows. Checked rows decide the caption whenever any are checked.
        /// </summary>
        private void doButtonDocketTextEnabled()
        {
            // The caption is reset first, so it reads "Add Message" only while the rows still
            // qualify.
            buttonDocket.Text = "Print Docket";
            ListViewItem[] items = null;
            // With checked rows, the caption becomes "Add Message" when addProccessMessage accepts
            // them. The button is enabled for that caption, or when no checked row is Beige.
            if (TransactionsListView.CheckedItems.Count > 0)
            {
                items = new ListViewItem[TransactionsListView.CheckedItems.Count];
                TransactionsListView.CheckedItems.CopyTo(items, 0);
                if (items != null && items.Length > 0)
                {
                    if (addProccessMessage(items))
                        buttonDocket.Text = "Add Message";
                }
                buttonDocket.Enabled = buttonDocket.Text == "Add Message" || !items.Any(T => T.BackColor == Color.Beige);
            }
            // Enabled is computed again over every row, so this result is the one that stands
            // whenever the list has rows. An empty list disables the button.
            items = new ListViewItem[TransactionsListView.Items.Count];
            TransactionsListView.Items.CopyTo(items, 0);
            if (items != null && items.Length > 0)
            {
                // The caption is taken from all rows only when nothing is checked.
                if (!(TransactionsListView.CheckedItems.Count > 0))
                {
                    if (addProccessMessage(items))
                        buttonDocket.Text = "Add Message";
                    else
                        buttonDocket.Text = "Print Docket";
                }
                buttonDocket.Enabled = buttonDocket.Text == "Add Message" || !items.Any(T => T.BackColor == Color.Beige);
            }
            else
                buttonDocket.Enabled = false;
        }

        /// <summary>
        /// Returns true when at least one eligible Beige row exists and no eligible row has another
        /// colour. Eligible means text not starting with "*", more than nine sub-items, and a
        /// positive number in sub-item 9.
        /// </summary>
        static private bool addProccessMessage(ListViewItem[] pItems)
        {
            // The eligibility checks run left to right, so the sub-item count is confirmed before
            // sub-item 9 is read. A non-numeric sub-item 9 makes Convert.ToInt32 throw.
            if (pItems.Any(T => T.BackColor == Color.Beige && (!T.SubItems[0].Text.StartsWith("*") && T.SubItems.Count > 9 && !string.IsNullOrEmpty(T.SubItems[9].Text) && Convert.ToInt32(T.SubItems[9].Text) > 0)))
                return !pItems.Any(T => T.BackColor != Color.Beige && (!T.SubItems[0].Text.StartsWith("*") && T.SubItems.Count > 9 && !string.IsNullOrEmpty(T.SubItems[9].Text) && Convert.ToInt32(T.SubItems[9].Text) > 0));

            // No eligible Beige row means messages can't be added, and the caller keeps "Print
            // Docket".
            return false;
        }
    }
}
