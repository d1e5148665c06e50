/*
 * Reads, saves and deletes rows of the SdCustomDocuments table, and renders and mails a custom
 * document report as a PDF. Each database method opens its own connection from SdlDB.newConnection
 * and closes it on both the success and the failure path. Database errors are logged through
 * SdlDB.WriteLog and rethrown inside a new Exception that keeps the original as its inner
 * exception. EmailDocument does not use the table: it asks the report execution web service for a
 * PDF, writes the PDF to disk and sends it as an attachment.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net.Mail;

namespace LANREVO
{
    /// <summary>
    /// Each instance mirrors one SdCustomDocuments row, and SaveCustomDocument writes the five
    /// flags to bit columns of the same names.
    /// </summary>
    [Serializable()]
    public class CustomDocuments
    {
        public int VenueId { get; set; }
        public int ChannelId { get; set; }
        /// <summary>
        /// A value of zero or below makes SaveCustomDocument insert a new row; a positive value
        /// makes it update the row with that id.
        /// </summary>
        public int DocumentId { get; set; }
        public string Name { get; set; }
        public string Body { get; set; }
        public bool GuestTransactions { get; set; }
        public bool BookCompanyTransactions { get; set; }
        public bool PayCompanyTransactions { get; set; }
        public bool AllTransactions { get; set; }
        public bool GroupDetails { get; set; }

        /// <summary>
        /// Returns the rows for the channel, or for the venue when the channel id is not positive.
        /// When no row matches, the result is an empty list; it is never null, because a failure
        /// throws instead.
        /// </summary>
        public static List<CustomDocuments> LoadCustomDocuments(int pVenueId, int pChannelId)
        {
            SqlDataReader dr;
            SqlConnection connection = SdlDB.newConnection();
            List<CustomDocuments> customDocuments = new List<CustomDocuments>();
            CustomDocuments customDocument;

            // WITH (NOLOCK) reads without taking shared locks, so rows from writes that are not
            // yet committed can appear in the result.
            string sql = "SELECT DocumentId,VenueId,ChannelId,Name,Body,GuestTransactions,BookCompanyTransactions,PayCompanyTransactions,AllTransactions, GroupDetails " +
                " FROM SdCustomDocuments WITH (NOLOCK) WHERE ";

            // A positive channel id takes priority and the venue id is then ignored.
            if (pChannelId > 0)
                sql += "ChannelId=" + SdlDB.SQLSetIdParm(pChannelId);
            else
                sql += "VenueId=" + SdlDB.SQLSetIdParm(pVenueId);

            try
            {
                // Opening the connection inside the try means a failed open is logged and wrapped
                // like any query error.
                connection.Open();
                SqlCommand cmd = new SqlCommand(sql, connection);
                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // GetBoolean throws on a NULL bit column, which the catch reports as a load
                    // failure.
                    customDocument = new CustomDocuments()
                    {
                        DocumentId = SdlDB.SQLGetId(dr, 0),
                        VenueId = SdlDB.SQLGetId(dr, 1),
                        ChannelId = SdlDB.SQLGetId(dr, 2),
                        Name = SdlDB.SQLGetString(dr, 3),
                        Body = SdlDB.SQLGetString(dr, 4),
                        GuestTransactions = dr.GetBoolean(5),
                        BookCompanyTransactions = dr.GetBoolean(6),
                        PayCompanyTransactions = dr.GetBoolean(7),
                        AllTransactions = dr.GetBoolean(8),
                        GroupDetails = dr.GetBoolean(9)
                    };
                    customDocuments.Add(customDocument);
                }
                dr.Close();
                connection.Close();
            }
            catch (Exception e)
            {
                connection.Close();
                // The log entry carries the venue id that was passed in, even when the channel id
                // was the one that selected the rows.
                SdlDB.WriteLog(e, pVenueId, SdlDB.LogType.System);
                throw new Exception("SdCustomDocuments : Error in Custom Documents table, could not load custom documents details...", e);
            }
            return customDocuments;
        }

        /// <summary>
        /// Returns true when the statement changed at least one row, so an update whose DocumentId
        /// matches no row returns false. After an insert the new id is not read back, so
        /// doc.DocumentId keeps its old value and saving the same object again inserts a second
        /// row.
        /// </summary>
        public static bool SaveCustomDocument(CustomDocuments doc)
        {
            SqlConnection connection = SdlDB.newConnection();
            bool retVal;
            // The insert names no columns, so its nine values fill the table's columns in their
            // declared order. The update leaves VenueId and ChannelId as they are.
            string sql = "";

            //check if update
            if (doc.DocumentId > 0)
            {
                //do update
                sql += "UPDATE SdCustomDocuments SET Name=@Name,Body=@Body,GuestTransactions=@GuestTransactions,BookCompanyTransactions=@BookCompanyTransactions," +
                    "PayCompanyTransactions=@PayCompanyTransactions,AllTransactions=@AllTransactions,GroupDetails=@GroupDetails" +
                    " WHERE DocumentId=" + SdlDB.SQLSetIdParm(doc.DocumentId);
            }
            else
            {
                //do insert
                sql += "INSERT INTO SdCustomDocuments VALUES (@VenueId, @ChannelId, @Name, @Body, @GuestTransactions, @BookCompanyTransactions, @PayCompanyTransactions, @AllTransactions, @GroupDetails)";
            }

            try
            {
                connection.Open();
                SqlCommand cmd = new SqlCommand(sql, connection);
                // Parameters the update text does not use are still added; SQL Server ignores
                // them.
                cmd.Parameters.Add("@VenueId", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(doc.VenueId);
                cmd.Parameters.Add("@ChannelId", System.Data.SqlDbType.Int).Value = SdlDB.SQLSetIdParm(doc.ChannelId);
                cmd.Parameters.Add("@Name", System.Data.SqlDbType.NChar).Value = SdlDB.setStringPar(doc.Name, false);
                cmd.Parameters.Add("@Body", System.Data.SqlDbType.NVarChar).Value = SdlDB.setStringPar(doc.Body, false);
                cmd.Parameters.Add("@GuestTransactions", System.Data.SqlDbType.Bit).Value = doc.GuestTransactions;
                cmd.Parameters.Add("@BookCompanyTransactions", System.Data.SqlDbType.Bit).Value = doc.BookCompanyTransactions;
                cmd.Parameters.Add("@PayCompanyTransactions", System.Data.SqlDbType.Bit).Value = doc.PayCompanyTransactions;
                cmd.Parameters.Add("@AllTransactions", System.Data.SqlDbType.Bit).Value = doc.AllTransactions;
                cmd.Parameters.Add("@GroupDetails", System.Data.SqlDbType.Bit).Value = doc.GroupDetails;

                retVal = cmd.ExecuteNonQuery() > 0;
                connection.Close();
            }
            catch (Exception e)
            {
                connection.Close();
                // The log entry uses the venue id of the document being saved.
                SdlDB.WriteLog(e, doc.VenueId, SdlDB.LogType.System);
                throw new Exception("SdCustomDocuments : Error in Custom Documents table, could not save custom document...", e);
            }
            return retVal;
        }

        /// <summary>
        /// Deletes at most the one row with that id. The log entry uses -1 as the venue because
        /// only the document id is known here.
        /// </summary>
        public static bool DeleteCustomDocument(int pDocumentId)
        {
            SqlConnection connection = SdlDB.newConnection();
            bool retVal = false;
            string sql = "DELETE FROM SdCustomDocuments WHERE DocumentId=" + SdlDB.SQLSetIdParm(pDocumentId);

            try
            {
                connection.Open();
                SqlCommand cmd = new SqlCommand(sql, connection);
                // False means no row had that id; database errors throw instead.
                retVal = cmd.ExecuteNonQuery() > 0;
                connection.Close();
            }
            catch (Exception e)
            {
                connection.Close();
                SdlDB.WriteLog(e, -1, SdlDB.LogType.System);
                throw new Exception("SdCustomDocuments : Error in Custom Documents table, could not delete custom document...", e);
            }

            return retVal;
        }

        /// <summary>
        /// Renders the custom document report to a PDF on disk, then mails it to pTo with a copy to
        /// pFrom. Render failures throw; only mail failures return false.
        /// </summary>
        public static bool EmailDocument(string pVenueName, string pFrom, string pTo, string pRowReservationId, string pDocId, string pDocName,
            string pUserName, bool pIsDevelopment, string pEmailBody, bool pIsDebug)
        {
            //http://technet.microsoft.com/en-us/library/ms154104(SQL.90).aspx there are some important notes listed here

            string fileName = pVenueName + "_" + DateTime.Now.Day + "_" + DateTime.Now.Month + "_" + DateTime.Now.Year + "_" + DateTime.Now.Hour + "_" + DateTime.Now.Minute + "_" +
                DateTime.Now.Second + "_" + DateTime.Now.Millisecond + ".pdf";

            // Development takes priority over debug when both flags are set; the same choice
            // selects the report folder below.
            string finalPath = Path.Combine("C:" + Path.DirectorySeparatorChar + "LordaliaServices", "LITE2WEBNEW" + ((pIsDevelopment) ? "DEV" : pIsDebug ? "DEBUG" : ""), "Email Documents", fileName);

            //1. create default pdf
            sharpPDF.pdfDocument doc = new sharpPDF.pdfDocument("Lordalia", "Lordalia");
            // The file name joins the venue name with the current day, month, year, hour, minute,
            // second and millisecond, without zero padding.
            doc.addPage();
            // A blank one-page PDF is written first so the file exists before the rendered report
            // replaces its contents.
            doc.createPDF(finalPath);

            //2. overwrite with real pdf
            Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution.ReportExecutionService pReportExecutionService = new Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution.ReportExecutionService();
            // Render is asked for the PDF format. Render overwrites fileExtension through its out
            // parameter, so the value set here is replaced.
            string mimeType = "PDF";
            string fileExtension = "PDF";
            // The same flags choose the report path: development gives
            // /CustomDocumentDev/CustomDocument, debug alone gives
            // /CustomDocumentDebug/CustomDocument, and neither gives
            // /CustomDocument/CustomDocument.
            string reportURL = @"/CustomDocument" + ((pIsDevelopment) ? "Dev" : pIsDebug ? "Debug" : "") + @"/CustomDocument";

            string extension;
            string[] streams;
            Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution.Warning[] warnings;
            // The report takes three named parameters, rid, did and un. They are filled from the
            // reservation id, the document id and the user name, all passed as strings.
            Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution.ParameterValue[] pParameters = new Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution.ParameterValue[3];
            pParameters[0] = new Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution.ParameterValue();
            pParameters[1] = new Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution.ParameterValue();
            pParameters[2] = new Microsoft.Reporting.WinForms.Internal.Soap.ReportingServices2005.Execution.ParameterValue();
            pParameters[0].Name = "rid";
            pParameters[0].Value = pRowReservationId;
            pParameters[1].Name = "did";
            pParameters[1].Value = pDocId;
            pParameters[2].Name = "un";
            pParameters[2].Value = pUserName;

            // Calls to the service run under the default network credentials of the current
            // process.
            pReportExecutionService.Credentials = System.Net.CredentialCache.DefaultCredentials;
            // AppSettings.Get is given the ReportExecutionURL key and a fallback address.
            pReportExecutionService.Url = AppSettings.Get("ReportExecutionURL", "http://127.0.0.1:8545/ReportServer_LORDALIA/ReportExecution2005.asmx");
            string historyID = null;
            string deviceInfo = string.Empty;
            string encoding = string.Empty;
            // LoadReport must come before SetExecutionParameters and Render, because the
            // parameters and the rendering apply to the report that was loaded.
            pReportExecutionService.LoadReport(reportURL, historyID);
            pReportExecutionService.SetExecutionParameters(pParameters, "en-us");
            // Render returns the whole PDF as one byte array. An exception from the service leaves
            // this method before any mail is built, and the blank PDF stays on disk.
            byte[] buffer = pReportExecutionService.Render(mimeType, deviceInfo, out extension, out encoding, out fileExtension, out warnings, out streams);
            // OpenWrite does not truncate, so if the blank PDF were larger than the rendered one
            // its tail bytes would remain.
            FileStream fStream = File.OpenWrite(finalPath);
            fStream.Write(buffer, 0, buffer.Length);
            fStream.Close();

            // Only the mail stage is inside the try. The PDF file stays on disk whether sending
            // succeeds or fails.
            try
            {
                //3. Create mail
                MailMessage mailMessage = new MailMessage();

                //4. Attachment 
                mailMessage.Subject = pDocName;
                mailMessage.Body = pEmailBody;
                mailMessage.IsBodyHtml = true;
                // An empty or malformed recipient or sender address throws here, and the catch
                // turns that into false.
                mailMessage.To.Add(pTo);
                mailMessage.CC.Add(pFrom);
                mailMessage.From = new MailAddress(pFrom);
                // The attachment keeps the file open until the message is disposed.
                Attachment inLine = new Attachment(finalPath);
                mailMessage.Attachments.Add(inLine);

                //5. Send
                SmtpClient client = new SmtpClient();
                client.Host = SdlDB.APIHost;
                client.Credentials = new System.Net.NetworkCredential(SdlDB.APIUser, SdlDB.APIPass);

                // Send blocks until the server accepts or rejects the message. A rejection throws
                // and ends in the catch below.
                client.Send(mailMessage);

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
