/*
 * A user control for editing a postal address made of country, province or state, city and
 * free-text address lines, kept in the nested AddressStruct. Callers load a stored address with
 * initialise and read the edited one back through Address. Picking a country fills the province
 * list from its divisions, or the city list straight from its cities. Picking a province then
 * fills the cities that belong to it. The stored struct mAddress is shared by all handlers, which
 * use its Province and City to reselect or re-add those values each time a list is rebuilt.
 */
namespace IXVIZO.Components
{
    using IXVIZO.Classes;
    using JalvaVel;
    using LanteLio;
    using JalvaVel;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class SulAddress : UserControl
    {
        #region "Objects"
        /// <summary>
        /// Before returning, the getter copies the current text of all four inputs into mAddress.
        /// The caller gets a snapshot of the screen even if no selection event has fired, for
        /// example for text typed into an editable combo.
        /// </summary>
        public AddressStruct Address
        {
            get
            {
                mAddress.Country = comboBoxCountry.Text;
                mAddress.Province = ProvincecomboBox.Text;
                mAddress.City = CitycomboBox.Text;
                mAddress.Address = textBoxAddress.Text;
                return this.mAddress;
            }
        }
        /// <summary>
        /// Holds the last known address. The handlers read Province and City from here to restore a
        /// selection after clearing and refilling a list, so it must be set before any list is
        /// rebuilt.
        /// </summary>
        private AddressStruct mAddress;

        private IContainer components;
        private Label CityLabel;
        private Label ProvLabel;
        private Label CountryLabel;
        private Label AddrLabel;
        private ComboBox comboBoxCountry;
        private TextBox textBoxAddress;
        private ComboBox ProvincecomboBox;
        private ComboBox CitycomboBox;
        #endregion

        #region "Constructor"
        public SulAddress()
            : base()
        {
            // The controls are created here, so this call must come before textBoxAddress is
            // passed to the validator below.
            this.InitializeComponent();
            SulValidateText.initialise(textBoxAddress, 200, 
                "a-z,"+"A-Z,"+"0-9, "+",,,"+"’,"+"`,"+"´,"+"',"+
                "(,"+"),"+".,"+"#,"+":,"+"/,"+
                "ß,"+
                "ê,"+"é,"+"ë,"+"è,"+"ê,"+"â,"+"ä,"+"à,"+"å,"+
                "Ä,"+
                "ô,"+"ö,"+"ò,"+
                "Å,"+
                "á,"+"ó,"+"ú,"+"û,"+"ù,"+"ü,"+
                "Ö,"+"Ü", true);
        }
        #endregion
        #region "Methods"
        public void initialise(AddressStruct pAddress)
        {
            // The handlers reselect province and city from the stored values, so those are set first.
            mAddress = pAddress;
            // Country items come from SdlCountries.mCountries. ValueMember "ID" makes
            // SelectedValue comparable with the value GetCountryID returns.
            comboBoxCountry.DataSource = SdlCountries.mCountries;
            comboBoxCountry.ValueMember = "ID";          //  Is the property to take from the list
            comboBoxCountry.DisplayMember = "Name";
            ProvincecomboBox.ValueMember = "Name";
            ProvincecomboBox.DisplayMember = "Name";
            CitycomboBox.ValueMember = "Name";
            CitycomboBox.DisplayMember = "Name";

            // Resetting to -1 first ensures that assigning SelectedValue changes the index and
            // fires comboBoxCountry_SelectedIndexChanged, even when the stored country is the one
            // already selected. That handler fills the province and city lists.
            comboBoxCountry.SelectedIndex = -1;
            comboBoxCountry.SelectedValue = SdlCountries.GetCountryID(pAddress.Country);
            // The stored province and city text are applied after the handlers ran, so they show
            // even when they match no list entry.
            ProvincecomboBox.Text = pAddress.Province;
            CitycomboBox.Text = pAddress.City;
            textBoxAddress.Text = pAddress.Address;
        }

        #endregion

        #region "Events"
        private void comboBoxCountry_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Empty combo data
            ProvLabel.Text = "";
            ProvincecomboBox.Text = "";
            CitycomboBox.Text = "";

            ProvincecomboBox.Items.Clear();
            CitycomboBox.Items.Clear();

            // SelectedItem is null when the index is -1, for example just after initialise resets
            // it. In that case only the clearing above takes effect.
            SdlCountry selectedCountry = (SdlCountry)comboBoxCountry.SelectedItem;
            if (selectedCountry != null)
            {
                if (selectedCountry.HasDivisions)
                {
                    if (selectedCountry.ProvStateStr != "")
                    {
                        ProvLabel.Text = selectedCountry.ProvStateStr + " :";
					}

                    foreach (SdlDivision division in selectedCountry.divisions)
                    {
                        ProvincecomboBox.Items.Add(division);
                    }

                    var storedProvince = mAddress.Province;
                    // FindStringExact returns -1 when nothing matches. Setting a valid index fires
                    // ProvincecomboBox_SelectedIndexChanged, which fills the cities for that
                    // division.
                    ProvincecomboBox.SelectedIndex = ProvincecomboBox.FindStringExact(storedProvince);

                    //Add unknown division (ex: IRELAND) to Divisions list
                    if (ProvincecomboBox.SelectedIndex == -1 && !string.IsNullOrEmpty(storedProvince))
                    {
                        // This placeholder division has only Name set, so the stored province
                        // stays selectable even though the country's list does not contain it.
                        SdlDivision newDivision = new SdlDivision();
                        newDivision.Name = storedProvince;
                        ProvincecomboBox.Items.Add(newDivision);
                        ProvincecomboBox.SelectedIndex = ProvincecomboBox.FindStringExact(storedProvince);
                    }
                }
                else
                {
                    if (selectedCountry.cities != null)
                    {
                        foreach (SdlCity city in selectedCountry.cities)
                        {
                            // Countries without divisions list city names as plain strings, not
                            // SdlCity objects.
                            CitycomboBox.Items.Add(city.Name);
                        }

                        CitycomboBox.SelectedIndex = CitycomboBox.FindStringExact(mAddress.City);
                    }
                }

                //Add unknown City to City list if no matching city is selected
                if (CitycomboBox.SelectedIndex == -1)
                {
                    string storedCity = mAddress.City;
                    if (!string.IsNullOrEmpty(storedCity))
                    {
                        CitycomboBox.Items.Add(storedCity);
                        CitycomboBox.SelectedIndex = CitycomboBox.FindStringExact(storedCity);
                    }
                }
            }
        }

        private void ProvincecomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            CitycomboBox.Text = "";

            // Province is stored before the city list is rebuilt, so the Address getter and later
            // rebuilds see the new choice.
            mAddress.Province = ProvincecomboBox.Text;
            SdlDivision selectedDivision = (SdlDivision)ProvincecomboBox.SelectedItem;

            if (selectedDivision != null)
            {
                SdlCountry selectedCountry = null;

                // A linear search finds the division's country by CountryID. If none matches, the
                // city list is left as it was.
                foreach (SdlCountry country in SdlCountries.mCountries)
                {
                    if (country.ID == selectedDivision.CountryID)
                    {
                       selectedCountry = country;
                       break;
                    }
                }
                if (selectedCountry != null && selectedCountry.cities != null)
                {
                    CitycomboBox.Items.Clear();

                    foreach (SdlCity city in selectedCountry.cities)
                    {
                        // Only cities whose ProvinceID equals the selected division's ID are
                        // offered. For a division with ID 5, a city with ProvinceID 5 is listed
                        // and one with 6 is not.
                        if (city.ProvinceID == selectedDivision.ID)
                        {
                            CitycomboBox.Items.Add(city.Name);
                        }
                    }

                    CitycomboBox.SelectedIndex = CitycomboBox.FindStringExact(mAddress.City);
                }
            }
            //Add unknown City to City list if no matching city is selected
            if (CitycomboBox.SelectedIndex == -1)
            {
                string storedCity = mAddress.City;
                if (!string.IsNullOrEmpty(storedCity))
                {
                    CitycomboBox.Items.Add(storedCity);
                    CitycomboBox.SelectedIndex = CitycomboBox.FindStringExact(storedCity);
                }
            }
        }

        private void CitycomboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Keeps mAddress.City in step with list selections, so a later province rebuild
            // reselects this city.
            mAddress.City = CitycomboBox.Text;
        }

        /// <summary>
        /// Text typed into the editable province or city combo may not change the selection, so
        /// leaving the control copies both texts into mAddress.
        /// </summary>
        private void SulAddress_Leave(object sender, EventArgs e)
        {
            // Less sophisticated handshake between control cities, provinces

            mAddress.Province = ProvincecomboBox.Text;
            mAddress.City = CitycomboBox.Text;
        }
        #endregion

        #region Windows Control

        /// <summary>
        /// Disposes the designer container, if present, before the base control's own cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The country combo uses DropDownList, so only listed countries can be chosen. The
        /// province and city combos keep the default editable style and accept typed names.
        /// </summary>
        private void InitializeComponent()
        {
            this.CityLabel = new System.Windows.Forms.Label();
            this.ProvLabel = new System.Windows.Forms.Label();
            this.CountryLabel = new System.Windows.Forms.Label();
            this.AddrLabel = new System.Windows.Forms.Label();
            this.comboBoxCountry = new System.Windows.Forms.ComboBox();
            this.textBoxAddress = new System.Windows.Forms.TextBox();
            this.ProvincecomboBox = new System.Windows.Forms.ComboBox();
            this.CitycomboBox = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // CityLabel
            // 
            this.CityLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CityLabel.Location = new System.Drawing.Point(0, 41);
            this.CityLabel.Name = "CityLabel";
            this.CityLabel.Size = new System.Drawing.Size(72, 22);
            this.CityLabel.TabIndex = 26;
            this.CityLabel.Text = "City / Town :";
            this.CityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // ProvLabel
            // 
            this.ProvLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.ProvLabel.Location = new System.Drawing.Point(0, 21);
            this.ProvLabel.Name = "ProvLabel";
            this.ProvLabel.Size = new System.Drawing.Size(72, 22);
            this.ProvLabel.TabIndex = 25;
            this.ProvLabel.Text = "Prov / State :";
            this.ProvLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // CountryLabel
            // 
            this.CountryLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.CountryLabel.Location = new System.Drawing.Point(0, 0);
            this.CountryLabel.Name = "CountryLabel";
            this.CountryLabel.Size = new System.Drawing.Size(72, 22);
            this.CountryLabel.TabIndex = 24;
            this.CountryLabel.Text = "Country :";
            this.CountryLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // AddrLabel
            // 
            this.AddrLabel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.AddrLabel.Location = new System.Drawing.Point(0, 63);
            this.AddrLabel.Name = "AddrLabel";
            this.AddrLabel.Size = new System.Drawing.Size(72, 22);
            this.AddrLabel.TabIndex = 23;
            this.AddrLabel.Text = "Address :";
            this.AddrLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // comboBoxCountry
            // 
            this.comboBoxCountry.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCountry.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.comboBoxCountry.ItemHeight = 13;
            this.comboBoxCountry.Location = new System.Drawing.Point(78, 1);
            this.comboBoxCountry.Name = "comboBoxCountry";
            this.comboBoxCountry.Size = new System.Drawing.Size(205, 21);
            this.comboBoxCountry.TabIndex = 0;
            this.comboBoxCountry.SelectedIndexChanged += new System.EventHandler(this.comboBoxCountry_SelectedIndexChanged);
            // 
            // textBoxAddress
            // 
            this.textBoxAddress.AcceptsReturn = true;
            this.textBoxAddress.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.textBoxAddress.Location = new System.Drawing.Point(78, 63);
            this.textBoxAddress.MaxLength = 250;
            this.textBoxAddress.Multiline = true;
            this.textBoxAddress.Name = "textBoxAddress";
            this.textBoxAddress.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBoxAddress.Size = new System.Drawing.Size(205, 39);
            this.textBoxAddress.TabIndex = 3;
            // 
            // ProvincecomboBox
            // 
            this.ProvincecomboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.ProvincecomboBox.ItemHeight = 13;
            this.ProvincecomboBox.Location = new System.Drawing.Point(78, 21);
            this.ProvincecomboBox.Name = "ProvincecomboBox";
            this.ProvincecomboBox.Size = new System.Drawing.Size(205, 21);
            this.ProvincecomboBox.TabIndex = 1;
            this.ProvincecomboBox.SelectedIndexChanged += new System.EventHandler(this.ProvincecomboBox_SelectedIndexChanged);
            // 
            // CitycomboBox
            // 
            this.CitycomboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.CitycomboBox.ItemHeight = 13;
            this.CitycomboBox.Location = new System.Drawing.Point(78, 42);
            this.CitycomboBox.Name = "CitycomboBox";
            this.CitycomboBox.Size = new System.Drawing.Size(205, 21);
            this.CitycomboBox.TabIndex = 2;
            this.CitycomboBox.SelectedIndexChanged += new System.EventHandler(this.CitycomboBox_SelectedIndexChanged);
            // 
            // SulAddress
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.comboBoxCountry);
            this.Controls.Add(this.ProvincecomboBox);
            this.Controls.Add(this.CitycomboBox);
            this.Controls.Add(this.CityLabel);
            this.Controls.Add(this.ProvLabel);
            this.Controls.Add(this.CountryLabel);
            this.Controls.Add(this.AddrLabel);
            this.Controls.Add(this.textBoxAddress);
            this.MaximumSize = new System.Drawing.Size(283, 122);
            this.MinimumSize = new System.Drawing.Size(283, 100);
            this.Name = "SulAddress";
            this.Size = new System.Drawing.Size(283, 103);
            this.Leave += new System.EventHandler(this.SulAddress_Leave);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// A value type, so the Address getter hands out a copy. Changing the returned struct does
        /// not change the control's state.
        /// </summary>
        public struct AddressStruct
        {
            public string Country;
            public string Province;
            public string City;
            public string Address;
        }
    }
}
