/*
 * Reads an appSettings entry by key and converts it to the requested primitive type. It returns
 * the supplied default when the key is empty, the entry is missing or blank, or the conversion
 * fails.
 */
using System;
using System.Configuration;
using System.Web;

namespace LANREVO
{
    class AppSettings
    {
        public static T Get<T>(string pKey, T pDefaultValue = default(T)) where T : IConvertible
        {
            if (string.IsNullOrEmpty(pKey))
            {
                return pDefaultValue;
            }

            string lValueString = ConfigurationManager.AppSettings[pKey];
            if (string.IsNullOrEmpty(lValueString))
            {
                return pDefaultValue;
            }

            TypeCode lType = Type.GetTypeCode(typeof(T));
            switch (lType)
            {
                case TypeCode.Boolean:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Double:
                case TypeCode.Decimal:
                case TypeCode.DateTime:
                case TypeCode.String:
                    T value;
                    try
                    {
                        // Convert.ChangeType parses with the current culture. For example, "12.5"
                        // becomes a Double, while "abc" requested as Int32 throws and yields the
                        // default.
                        value = (T)Convert.ChangeType(lValueString, lType);
                    }
                    catch
                    {
                        value = pDefaultValue;
                    }

                    return value;
                // Types outside the list, such as Single or Char, throw only when the entry has a
                // non-empty value, because missing or blank entries have already returned the
                // default.
                default:
                    throw new NotSupportedException();
            }
        }
    }
}
