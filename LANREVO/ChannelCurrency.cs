/*
 * Loads a currency list from a Currencies.json file next to the application and picks the entry
 * whose country matches a country found by id. GetCurrency calls GetCurrencies each time, so the
 * file is read and parsed again on every lookup; nothing is cached.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace LANREVO
{
    public class ChannelCurrency
    {
        [JsonProperty(PropertyName = "Name")]
        public string Name { get; set; }
        [JsonProperty(PropertyName = "Country")]
        public string Country { get; set; }
        [JsonProperty(PropertyName = "Code")]
        public string Code { get; set; }
        [JsonProperty(PropertyName = "Number")]
        public string Number { get; set; }

        /// <summary>
        /// Get Mapping of all currencies to countries from currencies json file
        /// </summary>
        /// <returns></returns>
        public static List<ChannelCurrency> GetCurrencies()
        {
            // The path is the AppDomain base directory, a backslash and the file name. If the file
            // is missing this throws, which GetCurrency turns into null.
            using (StreamReader r = File.OpenText(System.AppDomain.CurrentDomain.BaseDirectory + "\\Currencies.json"))
            {
                var serializer = new JsonSerializer();
                return serializer.Deserialize(r, typeof(List<ChannelCurrency>)) as List<ChannelCurrency>;
            }
        }

        /// <summary>
        /// Get country object by countryId
        /// </summary>
        /// <param name="CountryID"></param>
        /// <returns></returns>
        public static ChannelCurrency GetCurrency(int CountryID)
        {
            try
            {
                var currencies = GetCurrencies();
                SdlCountry country = SdlCountries.CountryGet(CountryID);
                ChannelCurrency currency = null;
                foreach (ChannelCurrency cur in currencies)
                {
                    // Together the three tests pass whenever Country contains the country name,
                    // ignoring case, so the first such entry in file order wins. For example, a
                    // name "India" would also match an entry "British Indian Ocean Territory" if
                    // that entry came first.
                    if (cur.Country == country.Name || cur.Country.Contains(country.Name) || cur.Country.IndexOf(country.Name, System.StringComparison.OrdinalIgnoreCase) >= 0)
                    {
                        currency = cur;
                        break;
                    }
                }

                return currency;
            }
            catch
            {
                // Any exception, such as a missing file or a failed country lookup, returns null,
                // the same result as no match.
                return null;
            }
        }
    }
}
