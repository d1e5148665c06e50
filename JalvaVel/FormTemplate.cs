using System.Reflection;
using System.Windows.Forms;

namespace JalvaVel
{
    /// <summary>
    /// The base of the suite's windows and dialogs; SdlDB.OpenForm/OpenResForm show one.
    /// </summary>
    public class FormTemplate : Form
    {
        /// <summary>
        /// Called where a number box is made, once its value is set. Under Mono a box whose text is set to what it already
        /// shows (0 when it is made) keeps its "text is being changed" flag, so the first edit typed is not taken as the
        /// user's and Value keeps what it was; .NET clears that flag once its own text is set.
        /// </summary>
        public static void ReadTyping(NumericUpDown pBox)
        {
            typeof(UpDownBase).GetProperty("ChangingText", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(pBox, false);
        }
    }
}
