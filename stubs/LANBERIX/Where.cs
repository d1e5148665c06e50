// Part of the LANBERIX stand-in: evaluates the WHERE clauses (T-SQL) that the CRM sends with SearchClients,
// LoadTickets, LoadMessages and CountRows against the rows the stand-in keeps. It knows what those clauses use:
// AND, OR, NOT, parentheses, = <> < > <= >=, IS [NOT] NULL, [NOT] LIKE, [NOT] IN (list or sub-select), and
// sub-selects "SELECT column FROM table [alias] [WHERE ...]", with columns named plain, by table or by alias.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace LanberixServer
{
    public class Where
    {
        public delegate IEnumerable<Dictionary<string, object>> TableSource(string pTable);

        private class Scope
        {
            public string Table, Alias;
            public Dictionary<string, object> Row;
            public Scope Outer;
        }

        private readonly List<string> mTokens = new List<string>();
        private int mPos;
        private readonly TableSource mTables;
        private readonly Func<Scope, bool> mFilter;

        public Where(string pWhere, TableSource pTables)
        {
            mTables = pTables;
            tokenize(pWhere ?? "");
            accept("WHERE");
            Func<Scope, object> lExpr = mPos < mTokens.Count ? parseOr() : (s => true);
            if (mPos < mTokens.Count) throw new FormatException("Unexpected '" + mTokens[mPos] + "' in WHERE clause");
            mFilter = s => isTrue(lExpr(s));
        }

        public bool Matches(string pTable, Dictionary<string, object> pRow)
        {
            return mFilter(new Scope { Table = pTable, Alias = pTable, Row = pRow });
        }

        private void tokenize(string pText)
        {
            Regex lToken = new Regex(@"\s*(?:('(?:[^']|'')*')|(\d+(?:\.\d+)?)|([A-Za-z_][A-Za-z0-9_]*)|(<>|!=|<=|>=|[=<>(),.\-*]))");
            int i = 0;
            while (i < pText.Length) {
                Match m = lToken.Match(pText, i);
                if (!m.Success || m.Index != i) {
                    if (pText.Substring(i).Trim().Length == 0) break;
                    throw new FormatException("Cannot read WHERE clause at: " + pText.Substring(i));
                }
                mTokens.Add(m.Value.Trim());
                i += m.Length;
            }
        }

        private string peek(int pAhead = 0)
        {
            return mPos + pAhead < mTokens.Count ? mTokens[mPos + pAhead] : "";
        }

        private bool accept(string pToken)
        {
            if (string.Equals(peek(), pToken, StringComparison.OrdinalIgnoreCase)) {
                mPos++;
                return true;
            }
            return false;
        }

        private void expect(string pToken)
        {
            if (!accept(pToken)) throw new FormatException("Expected '" + pToken + "' but found '" + peek() + "'");
        }

        private Func<Scope, object> parseOr()
        {
            Func<Scope, object> lLeft = parseAnd();
            while (accept("OR")) {
                Func<Scope, object> a = lLeft, b = parseAnd();
                lLeft = s => isTrue(a(s)) || isTrue(b(s));
            }
            return lLeft;
        }

        private Func<Scope, object> parseAnd()
        {
            Func<Scope, object> lLeft = parseNot();
            while (accept("AND")) {
                Func<Scope, object> a = lLeft, b = parseNot();
                lLeft = s => isTrue(a(s)) && isTrue(b(s));
            }
            return lLeft;
        }

        private Func<Scope, object> parseNot()
        {
            if (accept("NOT")) {
                Func<Scope, object> a = parseNot();
                // Every test here gives true or false and never unknown, so NOT over a comparison
                // with NULL is true; SQL Server treats such a row as unknown and leaves it out.
                return s => !isTrue(a(s));
            }
            if (peek() == "(" && !string.Equals(peek(1), "SELECT", StringComparison.OrdinalIgnoreCase)) {
                mPos++;
                Func<Scope, object> lInner = parseOr();
                expect(")");
                return lInner;
            }
            return parsePredicate();
        }

        private Func<Scope, object> parsePredicate()
        {
            Func<Scope, object> lLeft = parseOperand();
            if (accept("IS")) {
                bool lNot = accept("NOT");
                expect("NULL");
                return s => (lLeft(s) == null) != lNot;
            }
            bool lNegate = accept("NOT");
            if (accept("LIKE")) {
                Func<Scope, object> lPattern = parseOperand();
                return s => like(lLeft(s), lPattern(s)) != lNegate;
            }
            if (accept("IN")) {
                Func<Scope, IEnumerable<object>> lValues = parseList();
                // A NULL inside the list or sub-select never equals, so NOT IN can still match; in
                // SQL Server, NOT IN over a list that holds a NULL matches no row.
                return s => { object v = lLeft(s); return v != null && lValues(s).Any(x => compare(v, x) == 0) != lNegate; };
            }
            string lOp = peek();
            if (new[] { "=", "<>", "!=", "<", ">", "<=", ">=" }.Contains(lOp)) {
                mPos++;
                Func<Scope, object> lRight = parseOperand();
                return s => {
                    int? c = compare(lLeft(s), lRight(s));
                    if (c == null) return false;
                    switch (lOp) {
                        case "=": return c == 0;
                        case "<": return c < 0;
                        case ">": return c > 0;
                        case "<=": return c <= 0;
                        case ">=": return c >= 0;
                        default: return c != 0;
                    }
                };
            }
            return lLeft;
        }

        private Func<Scope, IEnumerable<object>> parseList()
        {
            expect("(");
            if (string.Equals(peek(), "SELECT", StringComparison.OrdinalIgnoreCase)) {
                Func<Scope, IEnumerable<object>> lSelect = parseSelect();
                expect(")");
                return lSelect;
            }
            List<Func<Scope, object>> lItems = new List<Func<Scope, object>> { parseOperand() };
            while (accept(",")) lItems.Add(parseOperand());
            expect(")");
            return s => lItems.Select(f => f(s));
        }

        private Func<Scope, object> parseOperand()
        {
            string t = peek();
            if (t == "(") {
                mPos++;
                Func<Scope, IEnumerable<object>> lSelect = parseSelect();
                expect(")");
                // When several rows come back, the first value is used; SQL Server raises an error
                // when a scalar sub-select returns more than one value.
                return s => lSelect(s).FirstOrDefault();
            }
            mPos++;
            if (t.StartsWith("'")) {
                string lText = t.Substring(1, t.Length - 2).Replace("''", "'");
                return s => lText;
            }
            if (t == "-" || char.IsDigit(t[0])) {
                decimal lNumber = decimal.Parse(t == "-" ? "-" + mTokens[mPos++] : t, CultureInfo.InvariantCulture);
                return s => lNumber;
            }
            if (string.Equals(t, "NULL", StringComparison.OrdinalIgnoreCase)) return s => null;
            string lQualifier = null, lColumn = t;
            if (accept(".")) {
                lQualifier = t;
                lColumn = mTokens[mPos++];
            }
            return s => column(s, lQualifier, lColumn);
        }

        private Func<Scope, IEnumerable<object>> parseSelect()
        {
            expect("SELECT");
            string lQualifier = null, lColumn = mTokens[mPos++];
            if (accept(".")) {
                lQualifier = lColumn;
                lColumn = mTokens[mPos++];
            }
            expect("FROM");
            string lTable = mTokens[mPos++];
            string lAlias = lTable;
            string lNext = peek().ToUpperInvariant();
            if (lNext.Length > 0 && lNext != "WHERE" && lNext != ")") lAlias = mTokens[mPos++];
            Func<Scope, object> lWhere = accept("WHERE") ? parseOr() : (s => true);
            return s => mTables(lTable)
                .Select(r => new Scope { Table = lTable, Alias = lAlias, Row = r, Outer = s })
                .Where(inner => isTrue(lWhere(inner)))
                .Select(inner => column(inner, lQualifier, lColumn))
                .ToList();
        }

        private static object column(Scope pScope, string pQualifier, string pColumn)
        {
            for (Scope s = pScope; s != null; s = s.Outer) {
                if (pQualifier != null && !string.Equals(pQualifier, s.Alias, StringComparison.OrdinalIgnoreCase) && !string.Equals(pQualifier, s.Table, StringComparison.OrdinalIgnoreCase)) continue;
                object lValue;
                if (s.Row.TryGetValue(pColumn, out lValue)) return lValue;
                if (pQualifier != null) break;
            }
            throw new FormatException("Unknown column " + (pQualifier != null ? pQualifier + "." : "") + pColumn);
        }

        private static bool isTrue(object pValue)
        {
            return pValue is bool && (bool)pValue;
        }

        private static object normalise(object pValue)
        {
            if (pValue is bool) return (bool)pValue ? 1m : 0m;
            if (pValue is int || pValue is long || pValue is double || pValue is float) return Convert.ToDecimal(pValue);
            return pValue;
        }

        /// <summary>
        /// SQL comparison: null when either side is NULL; numbers, dates and text (without case) compare
        /// by their kind, and text read as a number or date when the other side is one.
        /// </summary>
        private static int? compare(object a, object b)
        {
            a = normalise(a);
            b = normalise(b);
            if (a == null || b == null) return null;
            if (a is decimal || b is decimal) {
                decimal x, y;
                if (decimal.TryParse(Convert.ToString(a, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out x)
                    && decimal.TryParse(Convert.ToString(b, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out y)) return x.CompareTo(y);
                // Text that cannot be read as a number makes the test false; SQL Server instead
                // stops the query with a conversion error.
                return null;
            }
            if (a is DateTime || b is DateTime) {
                DateTime x, y;
                if (toDate(a, out x) && toDate(b, out y)) return x.CompareTo(y);
                return null;
            }
            return string.Compare(Convert.ToString(a).TrimEnd(), Convert.ToString(b).TrimEnd(), StringComparison.OrdinalIgnoreCase);
        }

        private static bool toDate(object pValue, out DateTime pDate)
        {
            if (pValue is DateTime) {
                pDate = (DateTime)pValue;
                return true;
            }
            return DateTime.TryParse(Convert.ToString(pValue).Trim(), CultureInfo.InvariantCulture, DateTimeStyles.None, out pDate);
        }

        private static bool like(object pValue, object pPattern)
        {
            if (pValue == null || pPattern == null) return false;
            StringBuilder lRegex = new StringBuilder("^");
            foreach (char c in Convert.ToString(pPattern)) {
                // Brackets match only themselves here, unlike T-SQL LIKE, where [ ] give a set or
                // range of characters.
                lRegex.Append(c == '%' ? ".*" : c == '_' ? "." : Regex.Escape(c.ToString()));
            }
            return Regex.IsMatch(Convert.ToString(pValue), lRegex.Append("$").ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline);
        }
    }
}
