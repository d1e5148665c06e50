using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;

namespace SharedUtils
{
    /// <summary>
    /// Touch number pad: a key press is told to every listener of callerButtonClicked as its text
    /// ("0".."9", "00", "." or "Reset"). It also starts and stops the system's on-screen keyboard
    /// for text boxes.
    /// </summary>
    public class SulKeyboard : UserControl
    {
        public delegate void ButtonClicked(string pNumber);
        public static event ButtonClicked callerButtonClicked;

        /// <summary>The process of the on-screen keyboard started here, or 0.</summary>
        public static int mProcessID = 0;

        public static bool OnScreenKeyboardRunning { get { return mProcessID > 0; } }

        public SulKeyboard()
        {
            Size = new Size(221, 270);
            string[] keys = { "7", "8", "9", "4", "5", "6", "1", "2", "3", "0", "00", ".", "Reset" };
            for (int i = 0; i < keys.Length; i++)
            {
                Button b = new NoSelectButton();
                b.Text = keys[i];
                b.Font = new Font("Arial", 14F, FontStyle.Bold);
                b.BackColor = Color.FromArgb(26, 78, 133);
                b.FlatStyle = FlatStyle.Flat;
                b.Click += (s, e) => press(((Button)s).Text);
                Controls.Add(b);
            }
        }

        /// <summary>Three keys a row over the whole pad, Reset across the last row.</summary>
        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            int w = ClientSize.Width / 3, h = ClientSize.Height / 5;
            for (int i = 0; i < Controls.Count; i++)
                Controls[i].SetBounds((i % 3) * w + 1, (i / 3) * h + 1, (i == 12 ? 3 * w : w) - 2, h - 2);
        }

        private static void press(string pKey)
        {
            if (callerButtonClicked != null) callerButtonClicked(pKey);
        }

        public static void ShowWindowsKeyboard()
        {
            if (OnScreenKeyboardRunning) return;
            try
            {
                mProcessID = Process.Start("osk.exe").Id;
            }
            catch (Exception ex)
            {
                mProcessID = 0;
                SdlDB.WriteLog(ex, SdlDB.LogType.System);
            }
        }

        public static void HideWindowsKeyboard()
        {
            try
            {
                if (mProcessID > 0) Process.GetProcessById(mProcessID).Kill();
            }
            catch (ArgumentException) { }
            catch (InvalidOperationException) { }
            mProcessID = 0;
        }
    }

    /// <summary>A button that never takes the focus, so a text box keeps its caret while it is pressed.</summary>
    public class NoSelectButton : Button
    {
        public NoSelectButton()
        {
            SetStyle(ControlStyles.Selectable, false);
        }
    }

    /// <summary>
    /// OK and Cancel buttons of a dialog. A press calls the function given to mOKFunc or
    /// mCancelFunc; Changed says whether the dialog holds unsaved edits.
    /// </summary>
    public class SulOkCancel : UserControl
    {
        public delegate void SulOkCancelClickFunc();
        public SulOkCancelClickFunc mOKFunc;
        public SulOkCancelClickFunc mCancelFunc;
        public Button OKButton = new Button();
        public Button CancelButton = new Button();
        public bool Changed { get; set; }

        public SulOkCancel()
        {
            Size = new Size(170, 30);
            OKButton.Text = "OK";
            OKButton.Name = "OKButton";
            OKButton.SetBounds(0, 2, 80, 26);
            OKButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            CancelButton.Text = "Cancel";
            CancelButton.Name = "CancelButton";
            CancelButton.SetBounds(88, 2, 80, 26);
            CancelButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            OKButton.Click += (s, e) => { if (mOKFunc != null) mOKFunc(); };
            CancelButton.Click += (s, e) => { if (mCancelFunc != null) mCancelFunc(); };
            Controls.Add(OKButton);
            Controls.Add(CancelButton);
        }
    }
}
