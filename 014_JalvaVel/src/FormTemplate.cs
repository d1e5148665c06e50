using System.Windows.Forms;

namespace JalvaVel
{
    /// <summary>
    /// The base of the suite's windows and dialogs; SdlDB.OpenForm/OpenResForm show one.
    /// </summary>
    public class FormTemplate : Form
    {
    }
}
