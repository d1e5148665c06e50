using System;
using System.Text;
using System.Windows.Forms;

namespace JalvaVel
{
    public class SulException
    {
        /// <summary>
        /// Logs an error the program could not handle and shows it, with the errors that led to it, to the user.
        /// </summary>
        public static void showException(Exception pException, IWin32Window pOwner, string pCaption)
        {
            SdlDB.WriteLog(pException, SdlDB.LogType.Error);
            StringBuilder text = new StringBuilder();
            for (Exception ex = pException; ex != null; ex = ex.InnerException)
                text.AppendLine(ex.Message);
            MessageBox.Show(pOwner, text.ToString(), pCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
