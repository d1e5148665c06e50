// The one answerer of the message boxes and dialogs the screens under test show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Enterprise.Tests
{
    /// <summary>
    /// Answers every modal window that opens while it lives: pLook, when given, sees it first (shown, with its data);
    /// then a message box is answered by its button pAnswer (else its first) and its text kept in Texts, and another
    /// window still open is closed. Titles holds every window's title, in order; the windows are disposed at the end.
    /// </summary>
    public sealed class Dialogs : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        public readonly List<string> Titles = new List<string>();
        private readonly List<Form> mForms = new List<Form>();
        private readonly Timer mTimer = new Timer { Interval = 30 };

        public Dialogs(DialogResult pAnswer = DialogResult.Yes, Action<Form> pLook = null)
        {
            mTimer.Tick += (s, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible && !mForms.Contains(f)).ToList())
                {
                    mForms.Add(form);
                    // Answered from the window's own loop, not the timer's tick, so that a window it opens is answered too.
                    form.BeginInvoke((Action)(() => answer(form, pAnswer, pLook)));
                }
            };
            mTimer.Start();
        }

        private void answer(Form pForm, DialogResult pAnswer, Action<Form> pLook)
        {
            Titles.Add(pForm.Text);
            try { if (pLook != null) pLook(pForm); }
            finally
            {
                FieldInfo text = pForm.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                if (text != null)
                {
                    Texts.Add((string)text.GetValue(pForm));
                    Button[] buttons = (Button[])pForm.GetType().GetField("buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(pForm);
                    (buttons.FirstOrDefault(b => b != null && b.Text.Replace("&", "") == pAnswer.ToString()) ?? buttons.First(b => b != null)).PerformClick();
                }
                else if (!pForm.IsDisposed && pForm.DialogResult == DialogResult.None) pForm.Close();
            }
        }

        /// <summary>Runs pAction, answering its windows as above; their titles.</summary>
        public static List<string> Run(Action pAction, Action<Form> pLook = null, DialogResult pAnswer = DialogResult.Yes)
        {
            using (Dialogs dialogs = new Dialogs(pAnswer, pLook))
            {
                pAction();
                return dialogs.Titles;
            }
        }

        public void Dispose()
        {
            mTimer.Dispose();
            foreach (Form form in mForms) form.Dispose();
        }
    }
}
