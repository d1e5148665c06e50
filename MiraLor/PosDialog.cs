/*
 * Supplies the shared look and the control helpers for the POS's touch dialogs. Subclasses call
 * the protected constructor with a caption and client size, then place controls with the add
 * helpers. Each helper creates its control at absolute coordinates, adds it to Controls and
 * returns it for further setup. textAlign and textHeight help align and size labels.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using JalvaVel;

namespace MiraLor
{
    /// <summary>
    /// The base of the POS's touch dialogs: a fixed dialog centred on its owner in the POS colours, with the
    /// labels, big buttons, text boxes and lists the dialogs are made of.
    /// </summary>
    public class PosDialog : FormTemplate
    {
        protected PosDialog(string pCaption, int pWidth, int pHeight)
        {
            // A null or empty caption falls back to "Lordalia", so the title bar is never blank.
            Text = string.IsNullOrEmpty(pCaption) ? "Lordalia" : pCaption;
            ClientSize = new Size(pWidth, pHeight);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            BackColor = Color.FromArgb(26, 78, 133);
            ForeColor = Color.White;
            // Child controls that set no font of their own take this one; addTextBox overrides it
            // with a 14-point face.
            Font = new Font("Arial", 12F);
        }

        protected Label addLabel(string pName, string pText, int pX, int pY, int pWidth, int pHeight)
        {
            Label l = new Label { Name = pName, Text = pText, Location = new Point(pX, pY), Size = new Size(pWidth, pHeight) };
            Controls.Add(l);
            return l;
        }

        private protected PosButton addButton(string pName, string pText, int pX, int pY, int pWidth, int pHeight, EventHandler pClick)
        {
            // The click handler is attached only when given; a null pClick leaves the button with
            // no handler, which the DialogResult overload relies on.
            PosButton b = new PosButton { Name = pName, Text = pText, Location = new Point(pX, pY), Size = new Size(pWidth, pHeight) };
            b.UseVisualStyleBackColor = false;
            b.BackColor = Color.FromArgb(229, 229, 229);
            b.ForeColor = Color.FromArgb(26, 78, 133);
            if (pClick != null) b.Click += pClick;
            Controls.Add(b);
            return b;
        }

        /// <summary>A button that closes the dialog with pResult.</summary>
        private protected PosButton addButton(string pName, string pText, int pX, int pY, int pWidth, int pHeight, DialogResult pResult)
        {
            // With no handler, clicking this button only closes a modal dialog through its
            // DialogResult.
            PosButton b = addButton(pName, pText, pX, pY, pWidth, pHeight, (EventHandler)null);
            b.DialogResult = pResult;
            return b;
        }

        protected TextBox addTextBox(string pName, string pText, int pX, int pY, int pWidth)
        {
            TextBox t = new TextBox { Name = pName, Text = pText, Location = new Point(pX, pY), Width = pWidth, Font = new Font("Arial", 14F) };
            Controls.Add(t);
            return t;
        }

        /// <summary>A list in details view; each column is "Heading:width".</summary>
        protected ListView addList(string pName, int pX, int pY, int pWidth, int pHeight, bool pCheckBoxes, params string[] pColumns)
        {
            ListView lv = new ListView { Name = pName, Location = new Point(pX, pY), Size = new Size(pWidth, pHeight), View = View.Details,
                                         FullRowSelect = true, HideSelection = false, MultiSelect = false, CheckBoxes = pCheckBoxes };
            foreach (string c in pColumns)
                lv.Columns.Add(c.Split(':')[0], int.Parse(c.Split(':')[1]));
            Controls.Add(lv);
            return lv;
        }

        protected static ContentAlignment textAlign(HorizontalAlignment pAlignment)
        {
            // Only the horizontal part is mapped, always onto the middle row: Center becomes
            // MiddleCenter, Right becomes MiddleRight, and Left or any other value becomes
            // MiddleLeft.
            return pAlignment == HorizontalAlignment.Center ? ContentAlignment.MiddleCenter
                 : pAlignment == HorizontalAlignment.Right ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
        }

        /// <summary>The height pText needs in a label pWidth wide, at least one line.</summary>
        protected int textHeight(string pText, int pWidth)
        {
            // Measures with word wrap at pWidth and no height limit, adds 8 pixels of padding, and
            // never returns less than 30; null text measures as empty. For example, a line
            // measuring 18 gives 30, and three lines measuring 54 give 62.
            return Math.Max(30, TextRenderer.MeasureText(pText ?? "", Font, new Size(pWidth, 0), TextFormatFlags.WordBreak).Height + 8);
        }
    }
}
