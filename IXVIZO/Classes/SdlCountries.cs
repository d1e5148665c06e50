using System;
using System.Collections.Generic;

namespace IXVIZO.Classes
{
    // The countries, their divisions (provinces, states) and cities, as the LANBERIX service lists them for the
    // CRM's address control (IXVIZO.Components.SulAddress).

    [Serializable]
    public class SdlCity
    {
        public string Name { get; set; } = "";
        public int ProvinceID { get; set; } = -1;
    }

    [Serializable]
    public class SdlDivision
    {
        public int ID { get; set; } = -1;
        public string Name { get; set; } = "";
        public int CountryID { get; set; } = -1;

        public override string ToString()
        {
            return Name;
        }
    }

    [Serializable]
    public class SdlCountry
    {
        public int ID { get; set; }
        public string Name { get; set; } = "";
        // What a division is called there ("Province", "State"); empty for none.
        public string ProvStateStr { get; set; } = "";
        public List<SdlDivision> divisions = new List<SdlDivision>();
        public List<SdlCity> cities = new List<SdlCity>();

        public bool HasDivisions
        {
            get { return divisions.Count > 0; }
        }

        public override string ToString()
        {
            return Name;
        }
    }

    public class SdlCountries
    {
        public static SdlCountry[] mCountries = new SdlCountry[0];

        public static int GetCountryID(string pName)
        {
            SdlCountry lCountry = Array.Find(mCountries, c => string.Equals(c.Name, pName, StringComparison.OrdinalIgnoreCase));
            return lCountry != null ? lCountry.ID : -1;
        }
    }
}
