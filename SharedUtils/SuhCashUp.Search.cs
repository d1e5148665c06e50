using System;
using System.Collections.Generic;
using JalvaVel;

namespace SharedUtils
{
    public partial class SuhCashUp
    {
        /// <summary>
        /// The cash-up slips of the POS that its terminal prints itself (SdlCache.ActiveTerminal
        /// PrintLocalCashup), by user: kept here in place of the server's terminal printer.
        /// </summary>
        public Dictionary<int, List<string>> PosLocalCahsups { get; private set; } = new Dictionary<int, List<string>>();

        /// <summary>
        /// Prints a cash-up slip at the terminal: through the server, or kept for the POS to print
        /// when the terminal prints locally. True when it is printed or kept.
        /// </summary>
        private bool printPosCashUp(int pUserID, List<string> pLines)
        {
            if (!SdlCache.ActiveTerminal.PrintLocalCashup)
                return SdlDB.DBServer.PrintPosCashUp(mPosTerm, pLines);
            PosLocalCahsups[pUserID] = pLines;
            return true;
        }

        /// <summary>The history is narrowed to the cash-ups of the chosen user.</summary>
        private void UserComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mIgnore) return;
            mUserIDSearch = UserComboBox.SelectedItem is SdlCache.ComboStruct ? ((SdlCache.ComboStruct)UserComboBox.SelectedItem).mID : -1;
            loadHistory();
        }
    }
}
