using System;
using System.Collections;

namespace BelraBex
{
    /// <summary>
    ///  One attribute of a tag: its name, its value (null when the tag gives a name only) and the
    ///  quote character that delimited it ('\0' when unquoted).
    /// </summary>
    public class Attribute : ICloneable
    {
        public string Name;
        public string Value;
        public char Delim;

        public Attribute()
        {
        }

        public Attribute(string pName, string pValue, char pDelim)
        {
            Name = pName;
            Value = pValue;
            Delim = pDelim;
        }

        public object Clone()
        {
            return new Attribute(Name, Value, Delim);
        }
    }

    /// <summary>
    ///  A named list of attributes (a tag). The indexer gives null past the end.
    /// </summary>
    public class AttributeList : Attribute
    {
        protected ArrayList m_list = new ArrayList();

        public ArrayList List
        {
            get { return m_list; }
        }

        public void Add(Attribute pAttribute)
        {
            m_list.Add(pAttribute);
        }

        public void Clear()
        {
            m_list.Clear();
        }

        public Attribute this[int pIndex]
        {
            get { return pIndex >= 0 && pIndex < m_list.Count ? (Attribute)m_list[pIndex] : null; }
        }

        public Attribute this[string pName]
        {
            get
            {
                foreach (Attribute lAttribute in m_list)
                    if (string.Compare(lAttribute.Name, pName, true) == 0)
                        return lAttribute;
                return null;
            }
        }
    }

    /// <summary>
    ///  Reads a text (Source) character by character and splits a tag's inside into its name and
    ///  attributes (name, optional =value, optional quotes).
    /// </summary>
    public class Parse : AttributeList
    {
        private string m_source = "";
        private int m_idx;
        protected string m_tag = "";
        protected string ParseName;
        protected string ParseValue;
        protected char ParseDelim;

        /// <summary>The text being parsed; setting it starts again at its first character.</summary>
        public string Source
        {
            get { return m_source; }
            set
            {
                m_source = value ?? "";
                m_idx = 0;
            }
        }

        public static bool IsWhiteSpace(char pChar)
        {
            return " \t\n\r".IndexOf(pChar) >= 0;
        }

        public bool Eof()
        {
            return m_idx >= m_source.Length;
        }

        public void Advance()
        {
            m_idx++;
        }

        public char GetCurrentChar()
        {
            return GetCurrentChar(0);
        }

        /// <summary>The character pPeek places ahead, or '\0' past the end.</summary>
        public char GetCurrentChar(int pPeek)
        {
            return m_idx + pPeek < m_source.Length ? m_source[m_idx + pPeek] : '\0';
        }

        public char AdvanceCurrentChar()
        {
            char lChar = GetCurrentChar();
            Advance();
            return lChar;
        }

        public void EatWhiteSpace()
        {
            while (!Eof() && IsWhiteSpace(GetCurrentChar()))
                Advance();
        }

        /// <summary>Reads an attribute name up to white space, '=' or '>'.</summary>
        public void ParseAttributeName()
        {
            EatWhiteSpace();
            while (!Eof() && !IsWhiteSpace(GetCurrentChar()) && GetCurrentChar() != '=' && GetCurrentChar() != '>')
                ParseName += AdvanceCurrentChar();
            EatWhiteSpace();
        }

        /// <summary>Reads "=value", quoted with ' or " or unquoted; nothing when no '=' follows.</summary>
        public void ParseAttributeValue()
        {
            if (GetCurrentChar() != '=')
            {
                ParseValue = null;
                return;
            }
            Advance();
            EatWhiteSpace();
            if (GetCurrentChar() == '\'' || GetCurrentChar() == '"')
            {
                ParseDelim = AdvanceCurrentChar();
                while (!Eof() && GetCurrentChar() != ParseDelim)
                    ParseValue += AdvanceCurrentChar();
                Advance();
            }
            else
            {
                while (!Eof() && !IsWhiteSpace(GetCurrentChar()) && GetCurrentChar() != '>')
                    ParseValue += AdvanceCurrentChar();
            }
            EatWhiteSpace();
        }

        /// <summary>Adds the name, value and delimiter just read as an attribute.</summary>
        public void AddAttribute()
        {
            Add(new Attribute(ParseName, ParseValue, ParseDelim));
        }
    }
}
