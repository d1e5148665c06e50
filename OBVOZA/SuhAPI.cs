/*
 * Runs a background TCP server that answers simple text commands from one client at a time. The
 * constructor parses the port and starts a below-normal background thread running StartListening.
 * That method accepts a connection, reads ASCII text until "<EOF>" or the peer stops sending, and
 * dispatches on the command. "<GUESTS>" returns in-house reservations from the database,
 * "<VERSION>" returns the executable's assembly version, and anything else gets a "Command not
 * found" result. Replies go through sendSocketData, and errors go through doException before the
 * listener restarts.
 */
using System;
using System.Text;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Reflection;
using System.Data;
using JalvaVel;

namespace OBVOZA
{
    public class SuhAPI
    {
        public delegate void delOnException(string exMsg);
        /// <summary>
        /// Static, so subscribers hear errors from every instance, but they get only the message
        /// text and never the exception.
        /// </summary>
        public static event delOnException evOnException = null;

        private int mPort = 1700;
        private Thread mThread = null;
        private Socket mHandler = null;
        private TcpListener mListener = null;

        /// <summary>
        /// Text that Convert.ToInt32 rejects falls back to 1700. For example, " " survives the
        /// empty check, trims to "", throws and ends at 1700, while " 1800 " becomes 1800. The
        /// thread starts here, so constructing the object opens the port.
        /// </summary>
        public SuhAPI(string pPort)
        {
            if (string.IsNullOrEmpty(pPort))
            {
                this.mPort = 1700;
            }
            else
            {
                try
                {
                    this.mPort = Convert.ToInt32(pPort.Trim());
                }
                catch
                {
                    this.mPort = 1700;
                }
            }

            this.mThread = new Thread(new ThreadStart(this.StartListening));
            this.mThread.Priority = ThreadPriority.BelowNormal;
            this.mThread.IsBackground = true;
            this.mThread.Start();
        }

        public void resumeThread()
        {
            if (this.mThread == null) return;
            this.mThread.Resume();
        }

        public void suspendThread()
        {
            if (this.mThread == null) return;
            this.mThread.Suspend();
        }

        public void stopThread()
        {
            if (this.mThread == null) return;
            this.mThread.Abort();
        }

        private void StartListening()
        {
            int recv = 0;
            byte[] data = new byte[1024];
            string strMessage = null;

            // The listener is created once and kept across restarts, and the IsBound check keeps
            // Start from running on an already bound socket.
            if (this.mListener == null)
                this.mListener = new TcpListener(System.Net.IPAddress.Any, this.mPort);
           
            try
            {
                if (!this.mListener.Server.IsBound)
                    this.mListener.Start();

                SdlDB.WriteLog("Start Listening", SdlDB.LogType.SuhAPI);

                while (true)
                {
                    // mHandler holds only the current connection, and the next client is accepted
                    // only after this one has been answered and closed.
                    this.mHandler = this.mListener.AcceptSocket();
                    strMessage = null;
                    if (this.mHandler.Connected)
                    {
                        // Receive blocks. The 1024-byte buffer means longer messages arrive over
                        // several passes and are concatenated. The loop ends when the peer closes
                        // (0 bytes, which leaves strMessage as "") or once the accumulated text
                        // contains "<EOF>".
                        while (true)
                        {
                            recv = this.mHandler.Receive(data);
                            strMessage += Encoding.ASCII.GetString(data, 0, recv);
                            
                            if (recv <= 0 || strMessage.Length <= 0)
                                break;
                            if (strMessage.LastIndexOf("<EOF>") > -1)
                                break;
                        }

                        SdlDB.WriteLog("Recieved - " + strMessage, SdlDB.LogType.SuhAPI);

                        if (strMessage.LastIndexOf("<EOF>") > -1)
                            strMessage = strMessage.Replace("<EOF>", "");

                        // The match ignores case and surrounding whitespace, so
                        // "<guests>\r\n<EOF>" still matches once the marker is removed.
                        if (strMessage.ToUpper().Trim() == "<GUESTS>")
                        {
                            sendSocketData(this.mHandler, this.getInHouseGuests());
                        }
                        else if (strMessage.ToUpper().Trim().StartsWith("<VERSION>"))
                        {
                            strMessage = strMessage.Replace("<VERSION>", "");
                            AssemblyName an = AssemblyName.GetAssemblyName(Application.ExecutablePath);
                            string vers = an.Version.Major + "." + an.Version.Minor + "." + an.Version.Build + "." + an.Version.Revision;
                            sendSocketData(this.mHandler, "<VERSION>" + vers + "<EOF>");
                        }
                        else
                        {
                            sendSocketData(this.mHandler, "<RESULT>Command not found<EOF>");
                        }
                    }

                    // The 750 ms pause and the close also run when Connected was false and nothing
                    // was sent.
                    Thread.Sleep(750);
                    this.mHandler.Shutdown(SocketShutdown.Both);
                    this.mHandler.Close();
                }
            }
            catch (Exception ex)
            {
                // Any error is logged with an empty message, and both sockets are closed.
                // StartListening is then called again, which restarts the same listener on the
                // same port.
                this.doException("", ex);

                if (this.mListener != null) this.mListener.Stop();
                if(this.mHandler != null)
                {
                    // Shutdown can throw on an already broken connection, so that error is
                    // swallowed and Close still runs.
                    try { this.mHandler.Shutdown(SocketShutdown.Both); }
                    catch (Exception) { }
                    this.mHandler.Close();
                }

                this.StartListening();
            }
        }

        private void doException(string pMessage, Exception pException)
        {
            SdlDB.WriteLog(pMessage, pException, SdlDB.LogType.SuhAPI);
            // The event fires only when someone is subscribed.
            if (evOnException != null)
                evOnException(pMessage);
        }

        private void sendSocketData(Socket pHandler, string pData)
        {
            // The whole reply goes out ASCII-encoded, so characters outside ASCII are sent as '?'.
            pHandler.Send(Encoding.ASCII.GetBytes(pData));
            SdlDB.WriteLog("Sent - " + pData, SdlDB.LogType.SuhAPI);
        }

        private string getInHouseGuests()
        {
            string strSql = "";
            StringBuilder sb = new StringBuilder();

            try
            {
                // The sub-selects fetch the product name and the contact's first and last names.
                // The contact table name comes from SdlCache.ContactTableName.
                strSql = "SELECT ReservationID, (SELECT Name FROM SdlProducts WHERE ProductID=SdReservations.ProductID), " +
                    "(SELECT Firstname FROM " + SdlCache.ContactTableName + " WHERE ContactID=SdReservations.ContactID), " +
                    "(SELECT Lastname FROM " + SdlCache.ContactTableName + " WHERE ContactID=SdReservations.ContactID), BalanceGuest, ETA, ETD " +
                    "FROM SdReservations WHERE ReservationStatusID=2 " +
                    "AND IsActive=" + SdlDB.SQLBoolean(true) + " AND IsConfRoom=" + SdlDB.SQLBoolean(false) + " AND POSBlock=" + SdlDB.SQLBoolean(false) + " AND NoShow=" + SdlDB.SQLBoolean(false) + " ORDER BY ReservationID";
                
                // Each row adds seven fields, each followed by "|": id, product, first name, last
                // name, balance with two decimals, ETA and ETD.
                sb.Append("<GUESTS>");

                DataTable dt = SdlDB.GetDataSetTable(SdlDB.DBServer.GetDataSet1(strSql));
                foreach (DataRow dr in dt.Rows)
                {
                    sb.Append(SdlDB.SQLGetId(dr[0]) + "|");
                    sb.Append(SdlDB.SQLGetString(dr[1]).Trim() + "|");
                    sb.Append(SdlDB.SQLGetString(dr[2]).Trim() + "|");
                    sb.Append(SdlDB.SQLGetString(dr[3]).Trim() + "|");
                    sb.Append(SdlDB.SQLGetDecimal(dr[4]).ToString("0.00") + "|");
                    sb.Append(SdlDB.SQLGetString(dr[5]).Trim() + "|");
                    sb.Append(SdlDB.SQLGetString(dr[6]).Trim() + "|");
                }

                // Length 8 is exactly "<GUESTS>", so anything longer means at least one row was
                // added and its trailing "|" is dropped. With no rows, the reply is
                // "<GUESTS><EOF>".
                if (sb.Length > 8) sb.Length -= 1;
                sb.Append("<EOF>");
            }
            catch
            {
                // After a failure, whatever was built so far is still returned and sent, possibly
                // without "<EOF>".
                this.doException("Could not find guests", null);
            }

            return sb.ToString();
        }
    }
}
