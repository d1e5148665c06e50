using System.Windows.Forms;
using JalvaVel;

namespace SharedUtils
{
    public partial class SalesStockAnalysis
    {
        /// <summary>
        /// The ID of the entry chosen in a list: 0 the storage area, category or product list, 1
        /// the first day end, 2 the last day end; -1 when nothing is chosen.
        /// </summary>
        private int getSelectedComboBoxItem(int pComboBox)
        {
            ComboBox box = pComboBox == 1 ? comboBoxFromDayEnd : pComboBox == 2 ? comboBoxToDayEnd : ComboBox;
            return box.SelectedItem is SdlCache.ComboStruct ? ((SdlCache.ComboStruct)box.SelectedItem).mID : -1;
        }
    }
}
