// SQL Server stand-in: T-SQL tokens (names, [bracketed] and "quoted" names, N'strings', numbers,
// @variables, symbols) and their emission as SQLite text.
using System;
using System.Collections.Generic;
using System.Text;

namespace SqlServerStandIn
{
    enum TT { Word, QName, Str, Num, Var, Sym }

    sealed class Tok
    {
        public TT T; public string S; public string U;
        public Tok(TT t, string s) { T = t; S = s; U = t == TT.Word || t == TT.Sym ? s.ToUpperInvariant() : s; }
        public bool Is(string w) => (T == TT.Word || T == TT.Sym) && U == w;
        public bool IsName => T == TT.Word || T == TT.QName;
        public override string ToString() => Emit();

        public string Emit() => T switch
        {
            TT.QName => "\"" + S.Replace("\"", "\"\"") + "\"",
            TT.Word when S.StartsWith("#") => "\"" + S + "\"",
            TT.Str => "'" + S.Replace("'", "''") + "'",
            TT.Var => "@" + S.Substring(1).ToLowerInvariant(),
            _ => S
        };
    }

    sealed class SqlError : Exception
    {
        public readonly int Number;
        public SqlError(int number, string message) : base(message) { Number = number; }
    }

    static class Lexer
    {
        public static List<Tok> Lex(string s)
        {
            var r = new List<Tok>(); int i = 0, n = s.Length;
            while (i < n)
            {
                char c = s[i];
                if (char.IsWhiteSpace(c)) { i++; continue; }
                if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
                // A block comment left open runs to the end of the text and is dropped without
                // error here; SQL Server refuses such a batch with error 113, missing end comment
                // mark.
                if (c == '/' && i + 1 < n && s[i + 1] == '*')
                {
                    int depth = 0;
                    do
                    {
                        if (s[i] == '/' && i + 1 < n && s[i + 1] == '*') { depth++; i += 2; }
                        else if (s[i] == '*' && i + 1 < n && s[i + 1] == '/') { depth--; i += 2; }
                        else i++;
                    } while (i < n && depth > 0);
                    continue;
                }
                if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; }
                if (c == '\'' || c == '[' || c == '"')
                {
                    char close = c == '[' ? ']' : c; var sb = new StringBuilder(); i++;
                    while (true)
                    {
                        if (i >= n) throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.");
                        if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; }
                        sb.Append(s[i++]);
                    }
                    r.Add(new Tok(c == '\'' ? TT.Str : TT.QName, sb.ToString()));
                    continue;
                }
                if (c == '@')
                {
                    int j = i + 1; while (j < n && (char.IsLetterOrDigit(s[j]) || s[j] == '_' || s[j] == '@' || s[j] == '#' || s[j] == '$')) j++;
                    r.Add(new Tok(TT.Var, s.Substring(i, j - i))); i = j; continue;
                }
                if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
                {
                    int j = i;
                    if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                    {
                        j = i + 2; while (j < n && Uri.IsHexDigit(s[j])) j++;
                        r.Add(new Tok(TT.Num, "X'" + s.Substring(i + 2, j - i - 2) + "'")); i = j; continue;
                    }
                    while (j < n && (char.IsDigit(s[j]) || s[j] == '.')) j++;
                    if (j < n && (s[j] == 'e' || s[j] == 'E') && j + 1 < n && (char.IsDigit(s[j + 1]) || s[j + 1] == '-' || s[j + 1] == '+'))
                    { j += 2; while (j < n && char.IsDigit(s[j])) j++; }
                    r.Add(new Tok(TT.Num, s.Substring(i, j - i))); i = j; continue;
                }
                if (char.IsLetter(c) || c == '_' || c == '#')
                {
                    int j = i + 1; while (j < n && (char.IsLetterOrDigit(s[j]) || s[j] == '_' || s[j] == '#' || s[j] == '$' || s[j] == '@')) j++;
                    r.Add(new Tok(TT.Word, s.Substring(i, j - i))); i = j; continue;
                }
                if (i + 1 < n)
                {
                    string two = s.Substring(i, 2);
                    // Only += and -= are read as compound operators; SQL Server also has *=, /=,
                    // %=, &=, |= and ^=, which this lexer splits into two separate symbols.
                    if (two == "<=" || two == ">=" || two == "<>" || two == "!=" || two == "||" || two == "!<" || two == "!>" || two == "+=" || two == "-=")
                    { r.Add(new Tok(TT.Sym, two == "!<" ? ">=" : two == "!>" ? "<=" : two)); i += 2; continue; }
                }
                r.Add(new Tok(TT.Sym, c.ToString())); i++;
            }
            return r;
        }

        public static string Emit(List<Tok> t, int a = 0, int b = -1)
        {
            if (b < 0) b = t.Count;
            var sb = new StringBuilder();
            for (int i = a; i < b; i++)
            {
                bool dotNear = t[i].Is(".") || (i > a && t[i - 1].Is("."));
                if (sb.Length > 0 && !dotNear) sb.Append(' ');
                sb.Append(t[i].Emit());
            }
            return sb.ToString();
        }

        /// <summary>Index of the bracket that closes the one at i (a "(" token).</summary>
        public static int Match(List<Tok> t, int i)
        {
            int d = 0;
            for (int j = i; j < t.Count; j++)
            {
                if (t[j].Is("(")) d++;
                else if (t[j].Is(")") && --d == 0) return j;
            }
            throw new SqlError(102, "Incorrect syntax near '('.");
        }

        public static int MatchBack(List<Tok> t, int i)
        {
            int d = 0;
            for (int j = i; j >= 0; j--)
            {
                if (t[j].Is(")")) d++;
                else if (t[j].Is("(") && --d == 0) return j;
            }
            return 0;
        }

        /// <summary>Top-level comma-separated ranges of t[a..b).</summary>
        public static List<(int A, int B)> Split(List<Tok> t, int a, int b)
        {
            var r = new List<(int, int)>(); int d = 0, s = a, cs = 0;
            for (int i = a; i < b; i++)
            {
                if (t[i].Is("(")) d++;
                else if (t[i].Is(")")) d--;
                else if (t[i].Is("CASE")) cs++;
                else if (t[i].Is("END") && cs > 0) cs--;
                else if (d == 0 && cs == 0 && t[i].Is(",")) { r.Add((s, i)); s = i + 1; }
            }
            if (b > s) r.Add((s, b));
            return r;
        }
    }
}
