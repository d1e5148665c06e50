/*
 * Makes a database backup through SdlDB.DataBaseBackup and uploads the file by FTP through a chain
 * of FTPC events. Connect leads to Connected, which logs in; Logged changes and checks the remote
 * folder, then lists it. DirCompleted starts the upload only if the reported folder matches the
 * target, and FileUploadCompleted disconnects and raises evSendFileResult(true). An FTP error
 * raises evSendFileResult(false).
 */
using System.IO;
using System.Windows;
using System.Windows.Forms;
using System.Data.OleDb;
using FTPCom;

namespace JalvaVel
{
	/// <summary>
	/// Summary description for cSendFiles.
	/// </summary>
	public class cSendFiles
	{
		public delegate void delSendFileResult( bool result );
		public event delSendFileResult evSendFileResult;

		FTPC FTP;
		string sendPath="";
		string webPath="";
		bool fileSend=false;
		string sendFile="";

		public cSendFiles()
		{
		}
		//--------------------------------------------------------------
		public bool sendBackup( int pVenueID )
		{
			bool retval=false;

			try
			{
				// if we could backup the database ok...
				if ( SdlDB.DataBaseBackup( pVenueID, out this.sendPath, out this.sendFile ) )
				{
					// The full path is the two out values joined as they are, with no separator
					// added.
					if ( File.Exists( sendPath + sendFile ) )
					{
						this.webPath="/backups.example/lfiles";
						uploadFile();
						// True means only that the upload has started; the real outcome comes
						// later through evSendFileResult.
						retval=true;
					}
				}// if backup ok...
			}
			catch
			{
				retval=false;
			}
			return retval;
		}

		//------------------------------------------------------------------
		private void uploadFile()
		{
			FTP = new FTPC();
			FTP.Username = "backups.example";
			FTP.Password = "<FTP_PASSWORD>";
			FTP.Hostname = "203.0.113.10";
			// With the local folder set, FileUpload needs only the file name.
			FTP.LocalFolder = sendPath;
			this.fileSend=false;
			FTP.Connected += new FTPEventHandler(FTP_Connected);
			FTP.Logged += new FTPEventHandler ( FTP_Logged );
			FTP.DirCompleted += new FTPEventHandler ( FTP_DirCompleted );
			FTP.FileUploadCompleted += new FTPEventHandler ( FTP_FileUploadCompleted );
			FTP.Error += new FTPEventHandler ( FTP_Error );
			FTP.Connect ();

        }
		//------------------------------------------------------------------
        private void FTP_Connected(object sender, FTPEventArgs e)
        {

            FTP.Login();
        }
		//------------------------------------------------------------------
        private void FTP_Logged(object sender, FTPEventArgs e)
        {

            // The expected reply codes are 250 for CWD and 257 for PWD.
            FTP.Command("CWD " + this.webPath, 250);
            FTP.Command("PWD", 257);
            FTP.Dir();
        }
		//------------------------------------------------------------------
        private void FTP_DirCompleted ( object sender, FTPEventArgs e )
        {
			bool bRetval=false;

			// RemoteFolder has to equal the PWD reply text built from webPath; if the CWD failed,
			// it does not match, nothing is uploaded, and no result event is raised.
			bRetval = (FTP.RemoteFolder==" \"" + this.webPath + "\" is current directory.");
			if ( bRetval ){
				// fileSend stops a second upload if another listing completes during the same
				// session.
				if ( this.fileSend==false )
				{
					System.IO.FileInfo fi;
					fi = new System.IO.FileInfo ( sendPath + sendFile );
					// The file size is passed as an int.
					FTP.FileUpload ( sendFile, (int)fi.Length );
					this.fileSend=true;
				}
			}

        }

		//------------------------------------------------------------------
		private void FTP_FileUploadCompleted ( object sender, FTPEventArgs e )
		{
			FTP.Disconnect ();
			if( evSendFileResult != null) evSendFileResult( true );
		}

		//------------------------------------------------------------------
		private void FTP_Error ( object sender, FTPEventArgs e )
		{
			// Every FTPC error reports failure; the connection is not closed here.
			if( evSendFileResult != null) evSendFileResult( false );
		}

	}
}
