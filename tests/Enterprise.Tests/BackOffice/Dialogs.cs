// An answerer of the message boxes the back-office forms show.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Enterprise.Tests.BackOffice
{
    /// <summary>Answers every message box that opens while it lives (Yes/OK unless told) and keeps their texts.</summary>
    public sealed class Dialogs : IDisposable
    {
        public readonly List<string> Texts = new List<string>();
        private readonly Timer mTimer = new Timer { Interval = 30 };

        public Dialogs(DialogResult pAnswer = DialogResult.Yes)
        {
            mTimer.Tick += (s, e) =>
            {
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    Texts.Add((string)box.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box));
                    Button[] buttons = (Button[])box.GetType().GetField("buttons", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(box);
                    (buttons.FirstOrDefault(b => b != null && b.DialogResult == pAnswer) ?? buttons.First(b => b != null)).PerformClick();
                }
            };
            mTimer.Start();
        }

        public void Dispose() { mTimer.Dispose(); }
    }
}
