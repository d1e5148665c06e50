using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace MiraLor
{
    /// <summary>
    /// The support tools: remote support, which lets the support desk see this terminal, and the vendor's
    /// support program. Each is a program beside the POS (RemoteSupport.exe, LordaliaSupport.exe); a
    /// missing one is reported.
    /// </summary>
    public class SuhSupportSelection : PosDialog
    {
        public SuhSupportSelection(string pRemoteSupport, string pLordaliaSupport) : base("Support", 360, 210)
        {
            addButton("buttonRemote", pRemoteSupport, 16, 16, 160, 110, (s, e) => start("RemoteSupport.exe"));
            addButton("buttonLordalia", pLordaliaSupport, 184, 16, 160, 110, (s, e) => start("LordaliaSupport.exe"));
            CancelButton = addButton("buttonClose", "Close", 204, 136, 140, 60, DialogResult.Cancel);
        }

        private void start(string pProgram)
        {
            string path = Path.Combine(Application.StartupPath, pProgram);
            if (!File.Exists(path))
            {
                new ErrorAlertBox(pProgram + " is not installed on this terminal.", "Support", "OK", ErrorAlertBox.Type.Information).ShowDialog(this);
                return;
            }
            Process.Start(path);
            DialogResult = DialogResult.OK;
        }
    }
}
