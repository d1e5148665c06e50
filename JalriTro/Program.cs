using System;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using JalvaVel;

namespace JalriTro {
  static class Program {
    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static void Main() {
      Mutex mutex;
      string mutexName = "FormJalriTro";
      bool createdNew = false;
      //--- start ---
      try {
        // The mutex name comes from the executable path with backslashes, slashes and colons
        // turned into underscores, so "C:\App\a.exe" becomes "C__App_a.exe" and one instance per
        // install location is allowed.
        mutexName = Application.ExecutablePath;
        mutexName = mutexName.Replace("\\", "_");
        mutexName = mutexName.Replace("/" , "_");
        mutexName = mutexName.Replace(":" , "_");
        mutex = new Mutex(true, mutexName, out createdNew);
        // A false createdNew means another process already holds this named mutex, so this one
        // shows the message and exits.
        if (!createdNew) {
          MessageBox.Show("This application is already running at '" +
            Application.ExecutablePath + "'.\n" +
            "Please close that instance before starting a new one.",
            "Convert", MessageBoxButtons.OK, MessageBoxIcon.Hand);
          return;
        }//if
        //--- fix current directory ---
        Directory.SetCurrentDirectory(Application.StartupPath);
        //--- start licensing... ---
        SdlDB l = new SdlDB();
        SdlDB.Active = true;
        //--- app ---
        Application.EnableVisualStyles();
        Application.SetCompatibleTextRenderingDefault(false);
        Application.Run(new FormJalriTro());
        // Keeps the mutex reachable until the form closes, so the GC cannot reclaim it and free
        // the name early.
        GC.KeepAlive(mutex);
      }
      catch(Exception ex) {
        // Any startup failure is rethrown with the original exception kept as the inner exception.
        throw new Exception("Installation error...\n" + ex.Message, ex);
      }//catch
    } //Main
  } //Program
} //ns
