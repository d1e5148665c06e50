/*
 * Loads and saves POS terminals together with one row per product category, which holds the
 * category's storage area and printers. A load runs the terminal query and then one query per
 * terminal for its category rows. A save stores the terminal row first for its ID, then replaces
 * all its category rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using JalvaVel.LordaliaWCF;
using JalvaVel.LordaliaWCF.Structs;

namespace LordaliaServer
{
    /// <summary>The POS terminals (SdPosTerminals) with the storage area and printers of each of their categories.</summary>
    public partial class LordaliaServer
    {
        private List<BrameviaTerminal> loadTerminals(string pSql, params object[] pArgs)
        {
            // Each terminal gets one more query for its category rows, ordered by CategoryID.
            List<BrameviaTerminal> terminals = list<BrameviaTerminal>(pSql, pArgs);
            foreach (BrameviaTerminal t in terminals)
                t.CategoryStoragePrinterList = list<CategoryStoragePrinter>("SELECT * FROM SxCategoryStorageArea WHERE PosTerminalID=@p0 ORDER BY CategoryID", t.PosTerminalID);
            return terminals;
        }

        public BrameviaTerminal LoadTerminal(int pPOSTerminalID)
        {
            // The aliases give TerminalName and TerminalNo the TermName and TermNo names the
            // terminal object uses. The result is null when no terminal has the ID.
            return loadTerminals("SELECT *,TerminalName AS TermName,TerminalNo AS TermNo FROM SdPosTerminals WHERE PosTerminalID=@p0", pPOSTerminalID).FirstOrDefault();
        }

        /// <summary>Stores the terminal and the storage area and printers of each of its categories.</summary>
        public bool SaveTerminal(ref BrameviaTerminal pPosTerminal)
        {
            BrameviaTerminal t = pPosTerminal;
            // save returns the terminal's ID, which is new for an unsaved terminal. A terminal
            // without a venue gets the server's venueID.
            t.PosTerminalID = save("SdPosTerminals", "PosTerminalID", t.PosTerminalID, "TerminalName", t.TermName, "TerminalNo", t.TermNo, "RevGroup", t.RevGroup,
                "IsActive", t.IsActive, "VenueID", t.VenueID > 0 ? t.VenueID : venueID, "Printer", t.Printer, "ProductTypes", t.ProductTypes);
            // Category rows are deleted and written again, so a category missing from the list
            // loses its row. A null list leaves the terminal with no category rows.
            exec("DELETE FROM SxCategoryStorageArea WHERE PosTerminalID=@p0", t.PosTerminalID);
            foreach (CategoryStoragePrinter c in t.CategoryStoragePrinterList ?? new List<CategoryStoragePrinter>())
                exec("INSERT INTO SxCategoryStorageArea (PosTerminalID,CategoryID,StorageAreaID,Printer,Printer2,CombinedPrint) VALUES (@p0,@p1,@p2,@p3,@p4,@p5)",
                    t.PosTerminalID, c.CategoryID, c.StorageAreaID > 0 ? (object)c.StorageAreaID : null, c.Printer, c.Printer2, c.CombinedPrint);
            // Always returns true.
            return true;
        }
    }
}
