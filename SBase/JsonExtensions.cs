using System.Collections;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SBase
{
    /// <summary>
    /// Extensions the services code uses on JSON tokens, lists and amounts.
    /// </summary>
    public static class JsonExtensions
    {
        /// <summary>
        /// True for null, a JSON null, an empty string, an empty array or object, or an empty list.
        /// </summary>
        public static bool IsNullOrEmpty(this object pValue)
        {
            if (pValue == null) return true;
            JToken lToken = pValue as JToken;
            if (lToken != null)
                return lToken.Type == JTokenType.Null || lToken.Type == JTokenType.Undefined
                    || (lToken.Type == JTokenType.String && string.IsNullOrEmpty((string)lToken))
                    || (lToken is JContainer && !lToken.HasValues);
            ICollection lList = pValue as ICollection;
            return lList != null ? lList.Count == 0 : pValue is string && ((string)pValue).Length == 0;
        }

        /// <summary>
        /// The token's value as T; the default of T for a missing or null token.
        /// </summary>
        public static T GetValue<T>(this JToken pToken)
        {
            if (pToken == null || pToken.Type == JTokenType.Null || pToken.Type == JTokenType.Undefined)
                return default(T);
            return pToken.ToObject<T>();
        }

        /// <summary>
        /// The token as an array; an empty array when it is missing or not an array.
        /// </summary>
        public static JArray GetArray(this JToken pToken)
        {
            return pToken as JArray ?? new JArray();
        }

        /// <summary>
        /// The token as compact JSON text.
        /// </summary>
        public static string ConvertJsonToString(this JToken pToken)
        {
            return pToken.ToString(Formatting.None);
        }

        /// <summary>
        /// An amount with two decimals and thousands separators, e.g. 1,234.50.
        /// </summary>
        public static string CurrenceyFormat(this decimal pAmount)
        {
            return pAmount.ToString("#,##0.00", CultureInfo.InvariantCulture);
        }
    }
}
