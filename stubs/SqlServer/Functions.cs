// SQL Server stand-in: the T-SQL built-in functions the suite's SQL calls, as SQLite functions
// (dates are 'yyyy-MM-dd HH:mm:ss.fff' text; a number given as a date counts days from 1900-01-01).
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
    static class Functions
    {
        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        static bool Null(object v) => v == null || v is DBNull;
        static string Str(object v) => v switch { string s => s, long l => l.ToString(Inv), double d => d.ToString("0.############", Inv), byte[] b => System.Text.Encoding.UTF8.GetString(b), _ => v.ToString() };
        static long Long(object v) => v switch { long l => l, double d => (long)Math.Truncate(d), string s => long.Parse(s.Trim(), Inv), _ => 0 };
        static double Dbl(object v) => v switch { long l => l, double d => d, string s => double.Parse(s.Trim(), NumberStyles.Float, Inv), _ => 0 };
        static DateTime Date(object v) => SqlType.ToDate(v);
        static string Out(DateTime d) => d.ToString(SqlType.DateFormat, Inv);

        public static void Register(SqliteConnection c, Catalog cat)
        {
            c.CreateFunction("getdate", () => Out(DateTime.Now));
            c.CreateFunction("sysdatetime", () => Out(DateTime.Now));
            c.CreateFunction("getutcdate", () => Out(DateTime.UtcNow));
            c.CreateFunction("dateadd", (object p, object n, object d) => Null(n) || Null(d) ? null : Out(DateAdd(Part(p), Long(n), Date(d))));
            c.CreateFunction("datediff", (object p, object a, object b) => Null(a) || Null(b) ? null : (object)DateDiff(Part(p), Date(a), Date(b)));
            c.CreateFunction("datepart", (object p, object d) => Null(d) ? null : (object)DatePart(Part(p), Date(d)));
            c.CreateFunction("datename", (object p, object d) => Null(d) ? null : Part(p) switch { "month" => Date(d).ToString("MMMM", Inv), "weekday" => Date(d).DayOfWeek.ToString(), var x => DatePart(x, Date(d)).ToString(Inv) });
            c.CreateFunction("year", (object d) => Null(d) ? null : (object)(long)Date(d).Year);
            c.CreateFunction("month", (object d) => Null(d) ? null : (object)(long)Date(d).Month);
            c.CreateFunction("day", (object d) => Null(d) ? null : (object)(long)Date(d).Day);
            c.CreateFunction("eomonth", (object d) => { if (Null(d)) return null; var x = Date(d); return Out(new DateTime(x.Year, x.Month, DateTime.DaysInMonth(x.Year, x.Month))); });
            c.CreateFunction("isdate", (object d) => !Null(d) && SqlType.TryDate(Str(d), out _) ? 1L : 0L);
            c.CreateFunction("tsql_len", (object s) => Null(s) ? null : (object)(long)Str(s).TrimEnd(' ').Length);
            // Every string counts two bytes a character here, as if nvarchar, so 'abc' gives 6
            // even where T-SQL DATALENGTH of a varchar gives 3.
            c.CreateFunction("datalength", (object s) => Null(s) ? null : (object)(long)(s is byte[] b ? b.Length : Str(s).Length * 2));
            c.CreateFunction("charindex", (object f, object s) => Null(f) || Null(s) ? null : (object)(long)(Str(s).IndexOf(Str(f), StringComparison.OrdinalIgnoreCase) + 1));
            c.CreateFunction("charindex", (object f, object s, object start) => Null(f) || Null(s) ? null : (object)(long)(Str(s).IndexOf(Str(f), (int)Math.Clamp(Long(start) - 1, 0, Str(s).Length), StringComparison.OrdinalIgnoreCase) + 1));
            // A negative length is clamped to 0 and gives an empty string here, in LEFT and RIGHT
            // alike, where T-SQL raises an error.
            c.CreateFunction("tsql_left", (object s, object n) => Null(s) || Null(n) ? null : Str(s).Substring(0, (int)Math.Clamp(Long(n), 0, Str(s).Length)));
            c.CreateFunction("tsql_right", (object s, object n) => { if (Null(s) || Null(n)) return null; var x = Str(s); int k = (int)Math.Clamp(Long(n), 0, x.Length); return x.Substring(x.Length - k); });
            // A negative count gives an empty string here, in SPACE and REPLICATE alike, where
            // T-SQL returns NULL.
            c.CreateFunction("space", (object n) => Null(n) ? null : new string(' ', (int)Math.Max(0, Long(n))));
            c.CreateFunction("replicate", (object s, object n) => Null(s) || Null(n) ? null : string.Concat(Enumerable.Repeat(Str(s), (int)Math.Max(0, Long(n)))));
            c.CreateFunction("reverse", (object s) => Null(s) ? null : new string(Str(s).Reverse().ToArray()));
            c.CreateFunction("stuff", (object s, object st, object n, object r) =>
            {
                if (Null(s)) return null; var x = Str(s); int a = (int)Long(st) - 1; if (a < 0 || a > x.Length) return null;
                return x.Remove(a, (int)Math.Min(Long(n), x.Length - a)).Insert(a, Null(r) ? "" : Str(r));
            });
            // A number too wide for the length comes back whole here, where T-SQL STR fills the
            // length with asterisks.
            c.CreateFunction("str", (object v) => Null(v) ? null : Math.Round(Dbl(v)).ToString("0", Inv).PadLeft(10));
            c.CreateFunction("str", (object v, object len) => Null(v) ? null : Math.Round(Dbl(v)).ToString("0", Inv).PadLeft((int)Long(len)));
            c.CreateFunction("str", (object v, object len, object dec) => Null(v) ? null : Dbl(v).ToString("F" + Long(dec), Inv).PadLeft((int)Long(len)));
            c.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant());
            c.CreateFunction("isnumeric", (object v) => !Null(v) && (v is long || v is double || double.TryParse(Str(v), NumberStyles.Float, Inv, out _)) ? 1L : 0L);
            c.CreateFunction("ascii", (object s) => Null(s) || Str(s).Length == 0 ? null : (object)(long)Str(s)[0]);
            c.CreateFunction("quotename", (object s) => Null(s) ? null : "[" + Str(s).Replace("]", "]]") + "]");
            c.CreateFunction("floor", (object v) => Null(v) ? null : v is long ? v : Math.Floor(Dbl(v)));
            c.CreateFunction("ceiling", (object v) => Null(v) ? null : v is long ? v : Math.Ceiling(Dbl(v)));
            c.CreateFunction("power", (object v, object e) => Null(v) || Null(e) ? null : (object)Math.Pow(Dbl(v), Dbl(e)));
            c.CreateFunction("sqrt", (object v) => Null(v) ? null : (object)Math.Sqrt(Dbl(v)));
            c.CreateFunction("sign", (object v) => Null(v) ? null : (object)(long)Math.Sign(Dbl(v)));
            c.CreateFunction("round", (object v, object n, object f) => Null(v) ? null : (object)(Long(f) != 0 ? Math.Truncate(Dbl(v) * Math.Pow(10, Long(n))) / Math.Pow(10, Long(n)) : Math.Round(Dbl(v), (int)Long(n), MidpointRounding.AwayFromZero)));
            // A negative length rounds nothing here: ROUND(1234, -2) reaches Math.Round(1234.0, 0)
            // and gives 1234, where T-SQL gives 1200.
            c.CreateFunction("round", (object v, object n) => Null(v) ? null : v is long l && Long(n) >= 0 ? l : (object)Math.Round(Dbl(v), (int)Math.Max(0, Long(n)), MidpointRounding.AwayFromZero));
            c.CreateFunction("format", (object v, object f) => Null(v) ? null : v switch { long l => l.ToString(Str(f), Inv), double d => d.ToString(Str(f), Inv), _ => SqlType.TryDate(Str(v), out var x) ? x.ToString(Str(f), Inv) : Str(v) });
            c.CreateFunction("concat", (object[] a) => string.Concat(a.Where(x => !Null(x)).Select(Str)));
            c.CreateFunction("tsql_convert", (object t, object v) => Convert(Str(t), v, -1));
            c.CreateFunction("tsql_convert", (object t, object v, object style) => Convert(Str(t), v, Null(style) ? -1 : (int)Long(style)));
            // Any string column reports -1 and any other 8 here; T-SQL COL_LENGTH gives the
            // declared byte length, and -1 only for max types.
            c.CreateFunction("col_length", (object t, object col) => Null(t) || Null(col) ? null : cat.Column(Str(t), Str(col)) is SqlType x ? (object)(x.IsString ? -1L : 8L) : null);
            c.CreateFunction("object_id", (object t) => Null(t) ? null : cat.Has(Regex.Replace(Str(t), @"^(tempdb\.\.|dbo\.)", "", RegexOptions.IgnoreCase)) ? (object)(long)(Str(t).ToUpperInvariant().GetHashCode() & 0x7FFFFFFF) : null);
            // The kind argument is ignored, so a name in the catalog gives an id whatever its
            // kind, where T-SQL OBJECT_ID returns NULL for an object of another type.
            c.CreateFunction("object_id", (object t, object kind) => Null(t) ? null : cat.Has(Regex.Replace(Str(t), @"^(tempdb\.\.|dbo\.)", "", RegexOptions.IgnoreCase)) ? (object)(long)(Str(t).ToUpperInvariant().GetHashCode() & 0x7FFFFFFF) : null);
        }

        static string Part(object p) => Str(p).ToLowerInvariant() switch
        {
            "yy" or "yyyy" or "year" => "year", "qq" or "q" or "quarter" => "quarter", "mm" or "m" or "month" => "month",
            "dd" or "d" or "day" => "day", "dy" or "y" or "dayofyear" => "dayofyear", "wk" or "ww" or "week" => "week",
            "dw" or "w" or "weekday" => "weekday", "hh" or "hour" => "hour", "mi" or "n" or "minute" => "minute",
            "ss" or "s" or "second" => "second", "ms" or "millisecond" => "millisecond", var x => throw new ArgumentException("'" + x + "' is not a recognized datepart option.")
        };

        static DateTime DateAdd(string p, long n, DateTime d) => p switch
        {
            "year" => d.AddYears((int)n), "quarter" => d.AddMonths((int)n * 3), "month" => d.AddMonths((int)n),
            "week" => d.AddDays(n * 7), "hour" => d.AddHours(n), "minute" => d.AddMinutes(n), "second" => d.AddSeconds(n),
            "millisecond" => d.AddMilliseconds(n), _ => d.AddDays(n)
        };

        static long DateDiff(string p, DateTime a, DateTime b) => p switch
        {
            "year" => b.Year - a.Year,
            "quarter" => (b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3,
            "month" => (b.Year - a.Year) * 12 + b.Month - a.Month,
            "week" => ((b.Date.AddDays(-(int)b.DayOfWeek)) - a.Date.AddDays(-(int)a.DayOfWeek)).Days / 7,
            "hour" => (long)(Trunc(b, TimeSpan.TicksPerHour) - Trunc(a, TimeSpan.TicksPerHour)) / TimeSpan.TicksPerHour,
            "minute" => (long)(Trunc(b, TimeSpan.TicksPerMinute) - Trunc(a, TimeSpan.TicksPerMinute)) / TimeSpan.TicksPerMinute,
            "second" => (long)(Trunc(b, TimeSpan.TicksPerSecond) - Trunc(a, TimeSpan.TicksPerSecond)) / TimeSpan.TicksPerSecond,
            "millisecond" => (long)(b - a).TotalMilliseconds,
            _ => (b.Date - a.Date).Days
        };

        static long Trunc(DateTime d, long unit) => d.Ticks - d.Ticks % unit;

        static long DatePart(string p, DateTime d) => p switch
        {
            "year" => d.Year, "quarter" => (d.Month - 1) / 3 + 1, "month" => d.Month, "dayofyear" => d.DayOfYear,
            "week" => Inv.Calendar.GetWeekOfYear(d, CalendarWeekRule.FirstDay, DayOfWeek.Sunday), "weekday" => (int)d.DayOfWeek + 1,
            "hour" => d.Hour, "minute" => d.Minute, "second" => d.Second, "millisecond" => d.Millisecond, _ => d.Day
        };

        static readonly Regex Stored = new(@"^\d{4}-\d{2}-\d{2} \d{2}:\d{2}:\d{2}\.\d{3}$");

        /// <summary>CAST/CONVERT to a T-SQL type, with CONVERT's date styles.</summary>
        static object Convert(string typeText, object v, int style)
        {
            if (Null(v)) return null;
            var type = SqlType.Parse(typeText) ?? throw new ArgumentException("Cannot find data type " + typeText + ".");
            switch (type.Kind)
            {
                case K.Int: case K.BigInt: case K.SmallInt: case K.TinyInt: return v is double f ? (long)Math.Truncate(f) : Long(v);
                // A string such as 'true' reaches double.Parse through Dbl and throws here, where
                // T-SQL converts 'TRUE' and 'FALSE' to bit.
                case K.Bit: return Dbl(v) != 0 ? 1L : 0L;
                case K.Decimal: { var m = Math.Round((decimal)Dbl(v), type.Scale, MidpointRounding.AwayFromZero); return type.Scale == 0 ? (object)(long)m : (double)m; }
                case K.Float: case K.Real: return Dbl(v);
                case K.DateTime: case K.Date:
                {
                    DateTime d;
                    if (v is string s && style > 0 && !Stored.IsMatch(s))
                        d = DateTime.ParseExact(s.Trim(), Style(style).Split('|'), Inv, DateTimeStyles.AllowWhiteSpaces);
                    else d = Date(v);
                    return Out(type.Kind == K.Date ? d.Date : d);
                }
                case K.String:
                {
                    string r = v is string s && Stored.IsMatch(s) ? FormatDate(Date(s), style < 0 ? 0 : style) : Str(v);
                    var m = Regex.Match(typeText, @"\(\s*(\d+)\s*\)");
                    int len = m.Success ? int.Parse(m.Groups[1].Value) : Regex.IsMatch(typeText, @"\(\s*max\s*\)", RegexOptions.IgnoreCase) ? int.MaxValue : 30;
                    return r.Length > len ? r.Substring(0, len) : r;
                }
                case K.Guid: return Str(v).ToUpperInvariant();
                default: return v;
            }
        }

        /// <summary>
        /// Styles with no entry, such as 23, fall back to yyyy-MM-dd HH:mm:ss.fff, where T-SQL
        /// style 23 gives the date alone.
        /// </summary>
        static string Style(int style) => (style % 100) switch
        {
            1 => "MM/dd/yyyy|MM/dd/yy", 2 => "yyyy.MM.dd|yy.MM.dd", 3 => "dd/MM/yyyy|dd/MM/yy|dd/MM/yyyy HH:mm:ss", 4 => "dd.MM.yyyy|dd.MM.yy",
            5 => "dd-MM-yyyy|dd-MM-yy", 6 => "dd MMM yyyy|dd MMM yy", 7 => "MMM dd, yyyy|MMM dd, yy", 8 => "HH:mm:ss", 10 => "MM-dd-yyyy|MM-dd-yy",
            11 => "yyyy/MM/dd|yy/MM/dd", 12 => "yyyyMMdd|yyMMdd", 13 => "dd MMM yyyy HH:mm:ss:fff", 14 => "HH:mm:ss:fff",
            20 => "yyyy-MM-dd HH:mm:ss|yyyy-MM-dd", 21 => "yyyy-MM-dd HH:mm:ss.fff|yyyy-MM-dd HH:mm:ss|yyyy-MM-dd", 26 => "yyyy-MM-ddTHH:mm:ss.fff|yyyy-MM-ddTHH:mm:ss",
            _ => "yyyy-MM-dd HH:mm:ss.fff"
        };

        static string FormatDate(DateTime d, int style)
        {
            if (style == 0 || style == 100)
                return d.ToString("MMM", Inv) + " " + d.Day.ToString(Inv).PadLeft(2) + " " + d.Year + " " + (d.Hour % 12 == 0 ? 12 : d.Hour % 12).ToString(Inv).PadLeft(2) + ":" + d.ToString("mm", Inv) + (d.Hour < 12 ? "AM" : "PM");
            string f = Style(style).Split('|')[style < 100 && style % 100 <= 12 ? 1 : 0];
            return d.ToString(f, Inv);
        }
    }
}
