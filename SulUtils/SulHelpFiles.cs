/*
 * Lists the help files of one part of the program and starts the chosen one through the shell. The
 * constructor keeps each file under the Help folder whose relative path starts with the part's
 * name. Open or a double-click joins that path back onto the folder and reports the outcome in the
 * message label.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrivaRa;
using JalvaVel;

namespace SulUtils
{
    /// <summary>
    /// Each name loses its first two characters to give the part's name, e.g. eHFrontDesk gives
    /// FrontDesk.
    /// </summary>
    public enum SelectedTab { eHGeneral, eHReservations, eHFrontDesk, eHAccounting, eHSetup, eHView, eHStockControl }

    /// <summary>
    /// The help documents of a part of the program: the files in the Help folder beside the program whose folder or
    /// name starts with the part's name (General, Reservations, FrontDesk, Accounting, Setup, View, StockControl).
    /// Open shows the chosen one with the program the system keeps for it.
    /// </summary>
    public class SulHelpFiles : FormTemplate
    {
        private SelectedTab mTab;
        private ListBox FilesList;
        private Label MessageLabel;

        public SulHelpFiles(SelectedTab pTab)
        {
            mTab = pTab;
            InitializeComponent();
            string part = mTab.ToString().Substring(2), folder = Path.Combine(Application.StartupPath, "Help");
            if (Directory.Exists(folder))
                foreach (string file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).OrderBy(f => f))
                {
                    // Strips the folder and its separator, and the prefix test ignores case, so
                    // Help\Setup\Rooms.pdf (as Setup\Rooms.pdf) and Help\SETUPguide.txt both match
                    // Setup.
                    string relative = file.Substring(folder.Length + 1);
                    if (relative.StartsWith(part, StringComparison.OrdinalIgnoreCase)) FilesList.Items.Add(relative);
                }
            // Also shown when the Help folder does not exist.
            MessageLabel.Text = FilesList.Items.Count == 0 ? "There is no help on " + part + " in " + folder + "." : "";
        }

        private void InitializeComponent()
        {
            ScreenData.Window(this, "Help: " + mTab.ToString().Substring(2), 420, 360);
            FilesList = new ListBox();
            FilesList.SetBounds(12, 12, 396, 270);
            FilesList.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            FilesList.DoubleClick += OpenButton_Click;
            Controls.Add(FilesList);
            MessageLabel = ScreenData.Label(this, "", 12, 290, 396);
            MessageLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            ScreenData.Button(this, "Open", 222, 322, OpenButton_Click).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ScreenData.Button(this, "Close", 318, 322, (s, e) => Close()).Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
        }

        private void OpenButton_Click(object sender, EventArgs e)
        {
            // A double-click on an empty part of the list leaves nothing selected and does
            // nothing.
            if (FilesList.SelectedItem == null) return;
            string file = Path.Combine(Application.StartupPath, "Help", (string)FilesList.SelectedItem);
            try
            {
                Process.Start(file);
                MessageLabel.Text = "Opened " + FilesList.SelectedItem + ".";
            }
            catch (Exception ex)
            {
                MessageLabel.Text = "No program opens " + Path.GetFileName(file) + ": " + ex.Message;
            }
        }
    }
}
