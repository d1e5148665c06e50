// Placeholder for SharedUtils.NoSelectButton (004_SharedUtils, issue 10): a button that does not take the
// focus, until issue 10 brings it into the library; then delete this file.
using System.Windows.Forms;

namespace SharedUtils
{
    public class NoSelectButton : Button
    {
        public NoSelectButton()
        {
            SetStyle(ControlStyles.Selectable, false);
        }
    }
}
