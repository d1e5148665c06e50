using System;

namespace BelraBex
{
    /// <summary>
    ///  This class will parse any HTML file for Tags.
    /// </summary>
    public class ParseHTML : Parse
    {
        /// <summary>
        ///  This function will return the current tag data.
        /// </summary>
        public AttributeList GetTag()
        {
            // The returned list holds clones of each attribute, so later parsing that clears or
            // refills this parser's list does not change it.
            AttributeList anAttributeList = new AttributeList();
            anAttributeList.Name = m_tag;
            foreach (Attribute anAttribute in List)
                anAttributeList.Add((Attribute) anAttribute.Clone());
            return anAttributeList;
        }

        /// <summary>
        ///  This function will build a valid XML tag.
        /// </summary>
        public string BuildTag()
        {
            string tValue = "<";
            tValue += m_tag;
            int aIndex = 0;
            // The indexer is read until it yields null, so the loop stops at the first null entry
            // rather than at a stored count.
            while (this[aIndex] != null)
            {
                tValue += " ";
                // See if the Attribute name is the item or if we need a Name value pair.
                if (this[aIndex].Value == null)
                {
                    // A Delim of zero means the item was unquoted, so no quote characters are
                    // written around it.
                    if (this[aIndex].Delim != 0)
                        tValue += this[aIndex].Delim;
                    tValue += this[aIndex].Name;
                    if (this[aIndex].Delim != 0)
                        tValue += this[aIndex].Delim;
                }
                else
                {
                    tValue += this[aIndex].Name;
                    // This test always passes here, since the outer branch already ruled out a
                    // null value.
                    if (this[aIndex].Value != null)
                    {
                        tValue += "=";
                        if (this[aIndex].Delim != 0)
                            tValue += this[aIndex].Delim;
                        tValue += this[aIndex].Value;
                        if (this[aIndex].Delim != 0)
                            tValue += this[aIndex].Delim;
                    }
                }
                aIndex++;
            }
            tValue += ">";
            return tValue;
        }

        /// <summary>
        ///  This function will parse the tag specified by the CurrentPos property.
        /// </summary>
        protected void ParseTag()
        {
            // Clear out the Tag Name and the Attribute List.
            m_tag = "";
            Clear();
            // Check if this is a ! and then it might be a -- (Comment).
            if (GetCurrentChar() == '!' && GetCurrentChar(1) == '-' && GetCurrentChar(2) == '-')
            {
                // Handle the Comment differently.
                while (!this.Eof())
                {
                    // A comment ends at the first "-->"; its characters up to there, minus
                    // carriage returns, become the tag name.
                    if (GetCurrentChar() == '-' && GetCurrentChar(1) == '-' && GetCurrentChar(2) == '>')
                        break;
                    else if (!(GetCurrentChar() == '\r'))
                        m_tag += GetCurrentChar();
                    Advance();
                }
                // The closing dashes are re-added so the stored name ends in "--", while the three
                // Advance calls step past "-->".
                m_tag += "--";
                // Since we are at the end of the --, skip the rest.
                Advance();
                Advance();
                Advance();
                // A Comment cannot use quotes, so we will set ParseDelim to none.
                ParseDelim = '\0';
            }
            else
            {
                // Parse it normal.
                // Advance through the Tag Name until space or >
                while (!this.Eof())
                {
                    if (BelraBex.Parse.IsWhiteSpace(GetCurrentChar()) || GetCurrentChar() == '>')
                        break;
                    else
                        m_tag += GetCurrentChar();
                    Advance();
                }
                // Find out how many Attributes we have.
                EatWhiteSpace();
                // Each pass reads one attribute; a name directly followed by '>' is stored without
                // a value and ends the loop.
                while (!(GetCurrentChar() == '>'))
                {
                    ParseName = "";
                    ParseValue = "";
                    ParseDelim = '\0';
                    ParseAttributeName();
                    // See if we have a value pair or just a value.
                    if (GetCurrentChar() == '>')
                    {
                        AddAttribute();
                        break;
                    }
                    ParseAttributeValue();
                    AddAttribute();
                }
                // Advance onto the next text
                Advance();
            }
        }

        /// <summary>
        ///  This function will parse the current character, which will advance frmo reading
        ///  Text to parsing tags or continue advancing until we reach the end.
        /// This returns the current character only when parsing normal text.
        /// If parsing a tag it will return a NULL.
        /// </summary>
        public char Parse()
        {
            // A '<' only starts a tag when it is followed by a letter, '!' or '/'; otherwise it is
            // returned as plain text.
            if (GetCurrentChar() == '<')
            {
                // Skip over the <
                Advance();
                // See if we are starting a tag or a Comment value <!--   
                char aChar = char.ToUpper(GetCurrentChar());
                if ((aChar >= 'A' && aChar <= 'Z') || aChar == '!' || aChar == '/')
                {
                    ParseTag();
                    // A null character tells the caller that a tag was parsed and that GetTag or
                    // BuildTag now hold its data.
                    return '\0';
                }
                else
                    return '<';
            }
            else
                return AdvanceCurrentChar();
        }
    }
}
