/*
 * Builds an editor for each public field of SdlCache.POSTerminal by reflection, then writes the
 * edited values back into the active terminal and saves it. The constructor lays rows down a
 * scrolling panel: two combos first, then one row for each field. mEditors pairs each field with
 * its control so that save can read the control back in the way the field's type needs. The
 * terminal and rate fields are not in the loop, because their values are IDs picked from lists of
 * the venue's active terminals and rates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using JalvaVel;
using JalvaVel.LordaliaWCF;

namespace MiraLor
{
    /// <summary>
    /// This machine's POS terminal settings (SdlCache.ActiveTerminal, kept in POSTerminal.config): which of
    /// the venue's terminals it is, its rate, layout, theme, serial ports of the scale and fiscal device,
    /// printing and the other switches. OK saves them with SdlCache.SavePOSTerminalInfo.
    /// </summary>
    public class SuhTerminalSettingsForm : PosDialog
    {
        /// <summary>
        /// Each edited field and its editor, filled in the constructor and read back in save; the
        /// three fields taken from the combos are not in it.
        /// </summary>
        private readonly Dictionary<FieldInfo, Control> mEditors = new Dictionary<FieldInfo, Control>();
        private readonly ComboBox mTerminal;
        private readonly ComboBox mRate;

        public SuhTerminalSettingsForm() : base("Terminal Settings", 620, 700)
        {
            // AutoScroll lets rows below 590 pixels scroll; at 32 pixels a row, about 18 rows show
            // at once.
            Panel panel = new Panel { Location = new Point(12, 12), Size = new Size(596, 590), AutoScroll = true };
            Controls.Add(panel);
            SdlCache.POSTerminal term = SdlCache.ActiveTerminal;
            // The y of the next row; combo and the field loop each move it down by 32.
            int top = 4;
            // Only active terminals are listed; if the current POSTerminalID is not among them,
            // nothing is selected and save leaves the terminal fields as they are.
            mTerminal = combo(panel, "Terminal", ref top, SdlCache.Terminals.Where(t => t.IsActive).Select(t => new SdlCache.ComboStruct { mID = t.PosTerminalID, mDesc = t.TermNo + " " + t.TermName }), term.POSTerminalID);
            mRate = combo(panel, "Rate", ref top, SdlCache.RateNames.Where(r => r.IsActive).Select(r => new SdlCache.ComboStruct { mID = r.RateNameID, mDesc = r.Name }), term.RateNameID);
            foreach (FieldInfo f in typeof(SdlCache.POSTerminal).GetFields())
            {
                // These are set in save from the two combos, TerminalNo from the terminal chosen,
                // so they get no editor of their own.
                if (f.Name == "POSTerminalID" || f.Name == "TerminalNo" || f.Name == "RateNameID") continue;
                object value = f.GetValue(term);
                Control editor;
                // A bool field gets a checkbox across the row with the field's name as its text,
                // and no label.
                if (f.FieldType == typeof(bool))
                    editor = new CheckBox { Text = f.Name, Checked = (bool)value, Width = 560, Height = 26 };
                else
                {
                    panel.Controls.Add(new Label { Text = f.Name + " :", Location = new Point(0, top + 4), Size = new Size(200, 24) });
                    if (f.FieldType.IsEnum)
                    {
                        ComboBox c = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 340 };
                        c.Items.AddRange(Enum.GetNames(f.FieldType));
                        // The stored enum value is selected by its name, which is how
                        // Enum.GetNames listed the items.
                        c.SelectedItem = value.ToString();
                        editor = c;
                    }
                    else if (f.Name.EndsWith("Port") || f.Name.EndsWith("PortName"))
                    {
                        ComboBox c = new ComboBox { Width = 340, Text = (string)value ?? "" };
                        c.Items.AddRange(SerialPort.GetPortNames());
                        editor = c;
                    }
                    else
                        editor = new TextBox { Text = Convert.ToString(value), Width = 340 };
                    editor.Left = 210;
                }
                editor.Top = top;
                editor.Name = f.Name;
                panel.Controls.Add(editor);
                mEditors[f] = editor;
                top += 32;
            }
            AcceptButton = addButton("buttonOK", "OK", 322, 614, 140, 74, (s, e) => save());
            CancelButton = addButton("buttonClose", "Cancel", 468, 614, 140, 74, DialogResult.Cancel);
        }

        /// <summary>
        /// Adds a label and a drop-down list at row pTop and selects the item whose mID equals
        /// pSelectedID (the last such item if several match), then moves pTop down one row.
        /// </summary>
        private static ComboBox combo(Panel pPanel, string pText, ref int pTop, IEnumerable<SdlCache.ComboStruct> pItems, int pSelectedID)
        {
            pPanel.Controls.Add(new Label { Text = pText + " :", Location = new Point(0, pTop + 4), Size = new Size(200, 24) });
            ComboBox c = new ComboBox { Name = "comboBox" + pText, DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(210, pTop), Width = 340 };
            foreach (SdlCache.ComboStruct item in pItems)
            {
                c.Items.Add(item);
                if (item.mID == pSelectedID) c.SelectedItem = item;
            }
            pPanel.Controls.Add(c);
            pTop += 32;
            return c;
        }

        private void save()
        {
            // term is held as object so that FieldInfo.SetValue changes the one instance later
            // cast and saved, whether POSTerminal is a class or a struct.
            object term = SdlCache.ActiveTerminal;
            if (mTerminal.SelectedItem != null)
            {
                SdlCache.ComboStruct t = (SdlCache.ComboStruct)mTerminal.SelectedItem;
                // The item came from SdlCache.Terminals, so First finds it while that list is
                // unchanged.
                BrameviaTerminal terminal = SdlCache.Terminals.First(x => x.PosTerminalID == t.mID);
                typeof(SdlCache.POSTerminal).GetField("POSTerminalID").SetValue(term, terminal.PosTerminalID);
                typeof(SdlCache.POSTerminal).GetField("TerminalNo").SetValue(term, terminal.TermNo);
            }
            if (mRate.SelectedItem != null)
                typeof(SdlCache.POSTerminal).GetField("RateNameID").SetValue(term, ((SdlCache.ComboStruct)mRate.SelectedItem).mID);
            // Each value is read back by the field's type: checkbox state for bool, the parsed
            // name for an enum, a checked number for int, and the trimmed text for anything else.
            foreach (KeyValuePair<FieldInfo, Control> e in mEditors)
            {
                Type type = e.Key.FieldType;
                object value;
                if (type == typeof(bool)) value = ((CheckBox)e.Value).Checked;
                else if (type.IsEnum) value = Enum.Parse(type, ((ComboBox)e.Value).SelectedItem.ToString());
                else if (type == typeof(int))
                {
                    int i;
                    // A non-number stops the save before SavePOSTerminalInfo, and the dialog stays
                    // open; fields set earlier in this loop keep their new values on term.
                    if (!int.TryParse(e.Value.Text, out i))
                    {
                        new ErrorAlertBox(e.Key.Name + " must be a number.", "Semper", "OK", ErrorAlertBox.Type.Error).ShowDialog(this);
                        return;
                    }
                    value = i;
                }
                else value = e.Value.Text.Trim();
                e.Key.SetValue(term, value);
            }
            SdlCache.SavePOSTerminalInfo((SdlCache.POSTerminal)term);
            // Setting DialogResult closes the modal dialog with OK.
            DialogResult = DialogResult.OK;
        }
    }
}
