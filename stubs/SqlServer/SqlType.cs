// SQL Server stand-in: the SQL Server column types, their TDS type info, and the conversion of SQLite
// values into them (dates are stored as 'yyyy-MM-dd HH:mm:ss.fff' text, bit as 0/1, guids as text).
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
    enum K { Int, BigInt, SmallInt, TinyInt, Bit, Decimal, Float, Real, DateTime, Date, Time, String, Binary, Guid }

    sealed class SqlType
    {
        public readonly K Kind; public readonly int Precision, Scale;
        public SqlType(K kind, int precision = 0, int scale = 0) { Kind = kind; Precision = precision; Scale = scale; }

        public static readonly SqlType Int = new SqlType(K.Int), BigInt = new SqlType(K.BigInt), Bit = new SqlType(K.Bit),
            Float = new SqlType(K.Float), DateTime = new SqlType(K.DateTime), Date = new SqlType(K.Date),
            String = new SqlType(K.String), Binary = new SqlType(K.Binary), Guid = new SqlType(K.Guid),
            Identity = new SqlType(K.Decimal, 38, 0);

        public bool IsString => Kind == K.String;
        public bool IsNumber => Kind <= K.Real;
        public bool IsDate => Kind == K.DateTime || Kind == K.Date;

        // Precedence as SQL Server orders types when an expression mixes them (higher wins).
        public int Rank => Kind switch
        {
            K.DateTime => 20, K.Date => 19, K.Time => 18, K.Float => 17, K.Real => 16, K.Decimal => 15,
            K.BigInt => 12, K.Int => 11, K.SmallInt => 10, K.TinyInt => 9, K.Bit => 8, K.Guid => 7,
            K.String => 5, _ => 1
        };

        public static SqlType Max(SqlType a, SqlType b)
        {
            if (a == null) return b; if (b == null) return a;
            if (a.Kind == K.Decimal && b.Kind == K.Decimal)
                return new SqlType(K.Decimal, Math.Min(38, Math.Max(a.Precision - a.Scale, b.Precision - b.Scale) + Math.Max(a.Scale, b.Scale)), Math.Max(a.Scale, b.Scale));
            return a.Rank >= b.Rank ? a : b;
        }

        /// <summary>A T-SQL type name as written in DDL, CAST or CONVERT: "decimal(18,2)", "nvarchar(max)", "int"...</summary>
        public static SqlType Parse(string decl)
        {
            if (string.IsNullOrWhiteSpace(decl)) return null;
            var m = Regex.Match(decl.Trim().ToLowerInvariant(), @"^\[?(\w+)\]?\s*(?:\(\s*(\w+)\s*(?:,\s*(\d+)\s*)?\))?");
            string n = m.Groups[1].Value; int.TryParse(m.Groups[2].Value, out int p); int.TryParse(m.Groups[3].Value, out int s);
            switch (n)
            {
                case "int": case "integer": return Int;
                case "bigint": return BigInt;
                case "smallint": return new SqlType(K.SmallInt);
                case "tinyint": return new SqlType(K.TinyInt);
                case "bit": return Bit;
                case "decimal": case "numeric": case "dec": return new SqlType(K.Decimal, p == 0 ? 18 : p, s);
                case "money": return new SqlType(K.Decimal, 19, 4);
                case "smallmoney": return new SqlType(K.Decimal, 10, 4);
                case "float": return p > 0 && p <= 24 ? new SqlType(K.Real) : Float;
                case "real": return new SqlType(K.Real);
                // datetime2, datetimeoffset and smalldatetime all become datetime here, kept to
                // milliseconds, so datetime2's finer fractions and the offset of datetimeoffset
                // are lost where SQL Server keeps them.
                case "datetime": case "smalldatetime": case "datetime2": case "datetimeoffset": return DateTime;
                case "date": return Date;
                case "time": return new SqlType(K.Time);
                // Lengths are ignored: char(n) is not padded and longer values are neither cut nor
                // refused, unlike SQL Server.
                case "char": case "varchar": case "nchar": case "nvarchar": case "text": case "ntext": case "sysname": case "xml": return String;
                case "binary": case "varbinary": case "image": case "timestamp": case "rowversion": return Binary;
                case "uniqueidentifier": return Guid;
                default: return null;
            }
        }

        /// <summary>The type of a value SQLite gives where nothing else tells it.</summary>
        public static SqlType OfValue(object v) => v switch
        {
            long l => l >= int.MinValue && l <= int.MaxValue ? Int : BigInt,
            double => Float,
            string => String,
            byte[] => Binary,
            _ => null
        };

        // ---- values -------------------------------------------------------------------------

        public static readonly string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        static readonly string[] DateFormats = {
            "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF",
            "yyyy-MM-ddTHH:mm:ss", "yyyy/MM/dd HH:mm:ss.FFFFFFF", "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd HH:mm", "yyyy/MM/dd", "yyyyMMdd",
            "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm", "yyyy.MM.dd", "yyyy.MM.dd HH:mm:ss", "dd MMM yyyy", "d MMM yyyy", "dd MMM yyyy HH:mm:ss",
            "d MMM yyyy HH:mm", "dd MMM yyyy HH:mm", "d MMM yyyy HH:mm:ss", "MMM d yyyy", "MMM dd yyyy", "MMM d yyyy h:mmtt", "MMM dd yyyy hh:mmtt",
            "dd/MM/yyyy", "dd/MM/yyyy HH:mm:ss", "dd-MM-yyyy", "HH:mm:ss", "HH:mm:ss.FFFFFFF", "HH:mm" };

        public static bool TryDate(string s, out System.DateTime d) =>
            System.DateTime.TryParseExact(s.Trim(), DateFormats, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out d);

        /// <summary>A date given as text in SQL (a literal or a value) in the form the database stores, or null.</summary>
        public static string NormaliseDate(string s) => TryDate(s, out var d) ? d.ToString(DateFormat, CultureInfo.InvariantCulture) : null;

        static readonly System.DateTime Base1900 = new System.DateTime(1900, 1, 1);

        public static System.DateTime ToDate(object v) => v switch
        {
            string s when TryDate(s, out var d) => d,
            long l => Base1900.AddDays(l),
            double f => Base1900.AddDays(f),
            _ => throw new FormatException("Conversion failed when converting date and/or time from character string.")
        };

        /// <summary>A SQLite value converted to this type, as the CLR value the TDS writer sends (null for NULL).</summary>
        public object Convert(object v)
        {
            if (v == null || v is DBNull) return null;
            var ci = CultureInfo.InvariantCulture;
            switch (Kind)
            {
                case K.Int: case K.BigInt: case K.SmallInt: case K.TinyInt:
                    long l = v switch { long x => x, double f => (long)Math.Truncate(f), string s => ParseLong(s), bool b => b ? 1 : 0, _ => throw Fail(v) };
                    bool fits = Kind switch { K.Int => l >= int.MinValue && l <= int.MaxValue, K.SmallInt => l >= short.MinValue && l <= short.MaxValue, K.TinyInt => l >= 0 && l <= 255, _ => true };
                    if (!fits) throw new OverflowException("Arithmetic overflow error converting expression to data type " + Name + ".");
                    return l;
                case K.Bit:
                    return v switch { long x => x != 0, double f => f != 0, string s => s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) ? true : s == "0" || s.Equals("false", StringComparison.OrdinalIgnoreCase) ? false : throw Fail(v), _ => throw Fail(v) };
                case K.Decimal:
                    decimal m = v switch { long x => x, double f => (decimal)f, string s => decimal.Parse(s.Trim(), NumberStyles.Float, ci), _ => throw Fail(v) };
                    // Only the scale is applied; a value with more digits than the precision is
                    // kept, where SQL Server raises arithmetic overflow 8115.
                    return Math.Round(m, Scale, MidpointRounding.AwayFromZero);
                case K.Float: case K.Real:
                    return v switch { long x => (double)x, double f => f, string s => double.Parse(s.Trim(), NumberStyles.Float, ci), _ => throw Fail(v) };
                case K.DateTime: case K.Date:
                    var d = ToDate(v); return Kind == K.Date ? d.Date : d;
                case K.Time:
                    return ToDate(v).TimeOfDay;
                case K.String:
                    return v switch { string s => s, long x => x.ToString(ci), double f => f.ToString("0.############", ci), byte[] b => System.Text.Encoding.UTF8.GetString(b), _ => v.ToString() };
                case K.Binary:
                    return v switch { byte[] b => b, string s => System.Text.Encoding.Unicode.GetBytes(s), long x => BitConverter.GetBytes(x), _ => throw Fail(v) };
                case K.Guid:
                    return v switch { string s => System.Guid.Parse(s), byte[] b when b.Length == 16 => new System.Guid(b), _ => throw Fail(v) };
            }
            return v;
        }

        static long ParseLong(string s)
        {
            if (long.TryParse(s.Trim(), NumberStyles.Integer, CultureInfo.InvariantCulture, out long l)) return l;
            throw new FormatException("Conversion failed when converting the varchar value '" + s + "' to data type int.");
        }

        Exception Fail(object v) => new FormatException("Conversion failed when converting the value '" + v + "' to data type " + Name + ".");

        public string Name => Kind switch
        {
            K.Decimal => "decimal(" + Precision + "," + Scale + ")", K.String => "nvarchar", K.Binary => "varbinary",
            K.Guid => "uniqueidentifier", _ => Kind.ToString().ToLowerInvariant()
        };

        /// <summary>A CLR value (from a TDS parameter) in the form SQLite stores for this kind.</summary>
        public static object ToSqlite(object v)
        {
            switch (v)
            {
                case null: case DBNull: return DBNull.Value;
                case bool b: return b ? 1L : 0L;
                // A decimal parameter is stored as double, so digits beyond what a double holds
                // are lost, which SQL Server's decimal keeps.
                case decimal m: return (double)m;
                case System.DateTime d: return d.ToString(DateFormat, CultureInfo.InvariantCulture);
                case TimeSpan t: return new System.DateTime(1900, 1, 1).Add(t).ToString(DateFormat, CultureInfo.InvariantCulture);
                case System.Guid g: return g.ToString().ToUpperInvariant();
                default: return v;
            }
        }
    }
}
