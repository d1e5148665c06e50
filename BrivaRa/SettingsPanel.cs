using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace BrivaRa
{
    /// <summary>
    /// A column of labelled fields, one per property of a settings object (the venue's...), given as
    /// "Label=Property": a text box for text ("Label=Property*" for several lines), a check box for yes/no, a number
    /// box for a number, or a list for a number with "Label=Property:first:Choice,Choice..." (the first choice is
    /// the number first). Save writes the fields back into the object.
    /// </summary>
    internal class SettingsPanel : Panel
    {
        private readonly object mTarget;
        private readonly List<KeyValuePair<PropertyInfo, Control>> mFields = new List<KeyValuePair<PropertyInfo, Control>>();

        public SettingsPanel(object pTarget, params string[] pFields)
        {
            mTarget = pTarget;
            AutoScroll = true;
            int y = 4;
            foreach (string field in pFields)
            {
                string[] parts = field.Split('=');
                string[] spec = parts[1].Split(':');
                bool lines = spec[0].EndsWith("*");
                PropertyInfo property = pTarget.GetType().GetProperty(spec[0].TrimEnd('*'));
                object value = property.GetValue(pTarget, null);
                Control input;
                if (spec.Length == 3)
                {
                    ComboBox list = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Tag = int.Parse(spec[1]) };
                    list.Items.AddRange(spec[2].Split(','));
                    int index = (int)value - int.Parse(spec[1]);
                    list.SelectedIndex = index >= 0 && index < list.Items.Count ? index : -1;
                    input = list;
                }
                else if (property.PropertyType == typeof(bool))
                    input = new CheckBox { Checked = (bool)value };
                else if (property.PropertyType == typeof(string))
                    input = new TextBox { Text = (string)value ?? "", Multiline = lines, Height = lines ? 60 : 22, ScrollBars = lines ? ScrollBars.Vertical : ScrollBars.None };
                else
                    input = new NumericUpDown { Maximum = int.MaxValue, Minimum = -1, DecimalPlaces = property.PropertyType == typeof(decimal) ? 2 : 0, Value = Convert.ToDecimal(value) };
                input.Name = property.Name;
                BrivaRa.ScreenData.Label(this, parts[0], 4, y, 170);
                BrivaRa.ScreenData.Add(this, input, 180, y, input is CheckBox ? 24 : 300);
                mFields.Add(new KeyValuePair<PropertyInfo, Control>(property, input));
                y += input.Height + 8;
            }
        }

        public void Save()
        {
            foreach (KeyValuePair<PropertyInfo, Control> field in mFields)
            {
                Control c = field.Value;
                object value = c is ComboBox ? (object)(((ComboBox)c).SelectedIndex + (int)c.Tag) : c is CheckBox ? ((CheckBox)c).Checked : c is TextBox ? (object)c.Text.Trim()
                    : Convert.ChangeType(((NumericUpDown)c).Value, field.Key.PropertyType);
                field.Key.SetValue(mTarget, value, null);
            }
        }
    }
}
