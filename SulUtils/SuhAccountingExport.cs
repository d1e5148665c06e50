using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// Accounting close and post (right 111, asked by the ribbon): the exports made so far, with the number
    /// and total of their transactions. Close and post puts every transaction not yet exported, up to the day
    /// given, in a new export (SdlAccountingExports; the transactions' Pastel_ExportID) and writes its journal
    /// for the accounting system: a CSV file in the reports folder, each line with the GL account mapped to
    /// its product, payment type, expense type or levy (GarletorGLCodes, as Map GL codes keeps them). Write file writes
    /// the selected export's again.
    /// </summary>
    public class SuhAccountingExport : SulListForm
    {
        private DateTimePicker ToPicker;

        public SuhAccountingExport()
            : base("Accounting close and post", 0, "Export|60", "Date|130", "Transactions|90", "Amount|100")
        {
            ToPicker = AddDateFilter("Post up to", DateTime.Today);
            AddButton("Write file", delegate { if (SelectedID > 0) Message.Text = "Written: " + writeFile(SelectedID); });
            AddButton("Close and post", new EventHandler(PostButton_Click));
        }

        protected override void LoadList()
        {
            DataTable dt = Query("SELECT E.AccountingExportID,E.DateExported,(SELECT COUNT(*) FROM SdTransactions T WHERE T.Pastel_ExportID=E.AccountingExportID) AS Items,"
                                 + "(SELECT SUM(T.Amount) FROM SdTransactions T WHERE T.Pastel_ExportID=E.AccountingExportID) AS Amount FROM SdlAccountingExports E ORDER BY E.AccountingExportID DESC");
            foreach (DataRow dr in dt.Rows)
                AddRow(SdlDB.SQLGetId(dr["AccountingExportID"]), dr["AccountingExportID"], dr["DateExported"], dr["Items"], SdlDB.SQLGetDecimal(dr["Amount"]));
        }

        private void PostButton_Click(object sender, EventArgs e)
        {
            DateTime now = DateTime.Now;
            int exportID = SdlDB.SQLGetId(Query("INSERT INTO SdlAccountingExports (DateExported) OUTPUT inserted.AccountingExportID VALUES (@Now)", "@Now", now).Rows[0][0]);
            int posted = Execute("UPDATE SdTransactions SET Pastel_ExportID=@ExportID,ExportDate=@Now WHERE ISNULL(Pastel_ExportID,0)<=0 AND Cancel_TransactionID IS NULL AND DateEffective<@To",
                                 "@ExportID", exportID, "@Now", now, "@To", ToPicker.Value.Date.AddDays(1));
            if (posted <= 0)
            {
                Execute("DELETE FROM SdlAccountingExports WHERE AccountingExportID=@ExportID", "@ExportID", exportID);
                Message.Text = "There is nothing to post up to " + ToPicker.Value.ToString("dd/MM/yyyy") + ".";
                return;
            }
            RefreshList();
            Message.Text = posted + " transaction(s) posted in export " + exportID + ": " + writeFile(exportID);
        }

        /// <summary>The export's journal as a CSV file in the reports folder; the file's name.</summary>
        private string writeFile(int pExportID)
        {
            DataTable dt = Query("SELECT T.TransactionID,T.DateEffective,T.ReservationID,T.ProductID,T.PaymentTypeID,T.ExpenseTypeID,T.Comments,T.Amount,T.Tax1,"
                                 + "(SELECT TOP 1 G.GLAccount FROM GarletorGLCodes G WHERE G.ProductID=T.ProductID OR G.PaymentTypeID=T.PaymentTypeID OR G.ExpenseTypeID=T.ExpenseTypeID OR G.LevyID=T.LevyID) AS GLAccount"
                                 + " FROM SdTransactions T WHERE T.Pastel_ExportID=@ExportID ORDER BY T.DateEffective,T.TransactionID", "@ExportID", pExportID);
            List<string> lines = new List<string> { "Date,Reference,Folio,GL account,Description,Amount,Tax" };
            foreach (DataRow dr in dt.Rows)
            {
                string text = SdlDB.SQLGetString(dr["Comments"]).Trim();
                if (text.Length == 0)
                    text = SdlDB.SQLGetId(dr["ProductID"]) > 0 ? SdlCache.GetProductName(SdlDB.SQLGetId(dr["ProductID"]))
                         : SdlDB.SQLGetId(dr["PaymentTypeID"]) > 0 ? SdlCache.GetPaymentTypeName(SdlDB.SQLGetId(dr["PaymentTypeID"]))
                         : SdlCache.GetExpenseTypeName(SdlDB.SQLGetId(dr["ExpenseTypeID"]));
                lines.Add(string.Join(",", new object[] { ((DateTime)dr["DateEffective"]).ToString("yyyy-MM-dd"), dr["TransactionID"], dr["ReservationID"], dr["GLAccount"], text,
                                                          SdlDB.SQLGetDecimal(dr["Amount"]).ToString("0.00", CultureInfo.InvariantCulture),
                                                          SdlDB.SQLGetDecimal(dr["Tax1"]).ToString("0.00", CultureInfo.InvariantCulture) }
                                                .Select(v => csv(Convert.ToString(v)))));
            }
            string file = SdlCache.GetReportPath() + "AccountingExport" + pExportID + ".csv";
            File.WriteAllLines(file, lines);
            return file;
        }

        private static string csv(string pValue)
        {
            return pValue.IndexOfAny(new[] { ',', '"', '\n' }) < 0 ? pValue : "\"" + pValue.Replace("\"", "\"\"") + "\"";
        }
    }
}
