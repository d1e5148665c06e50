// Placeholder for SharedUtils.SulKeyboard (004_SharedUtils, issue 10): the members 027 calls, until issue 10
// brings the control into the library; then delete this file.
using System.Windows.Forms;

namespace SharedUtils
{
    public class SulKeyboard : UserControl
    {
        public delegate void ButtonClicked(string pNumber);
        public static event ButtonClicked callerButtonClicked;
        public static int mProcessID = 0;
        public static bool OnScreenKeyboardRunning { get { return mProcessID > 0; } }
        public static void ShowWindowsKeyboard() { }
        public static void HideWindowsKeyboard() { }
    }
}
