/*
 * Static helpers that coerce loosely typed values, mostly database cells that may be null or
 * DBNull, into typed results, plus wrappers that run SQL text on a caller's SqlConnection. Each
 * Return* coercer tests null and DBNull first and substitutes a fixed default. Some of them also
 * swallow conversion errors, while ReturnSingle, ReturnDouble and ReturnDateTime let those errors
 * propagate. ExecuteCmd and ReturnDataReader open a closed connection and leave it open, so its
 * lifetime stays with the caller.
 */
using System;
using System.Data.SqlClient;

namespace Caltanex
{
    /// Common Routines that should be everywhere
    public partial class Common
{

    /// START:Path:0
    /// Return the path only
    public static string Path(string FileName){
        // A backslash is appended only when it is missing: "C:\data\a.txt" gives "C:\data\", while
        // for "C:\a.txt" the directory "C:\" already ends in one and is not doubled.
        string returnString = System.IO.Path.GetDirectoryName(FileName);
        if (!returnString.EndsWith("\\"))
            returnString += "\\";
        return returnString;
    } // END:Path:


    /// START:ReturnClipBoardText:10
    /// Returns the text currently on the clipboard
    public static string ReturnClipBoardText()
    {
        if (System.Windows.Forms.Clipboard.GetDataObject().GetDataPresent(System.Windows.Forms.DataFormats.Text))
            return Common.ReturnString(System.Windows.Forms.Clipboard.GetDataObject().GetData(System.Windows.Forms.DataFormats.Text));
        else
            return String.Empty;
    } // END:ReturnClipBoardText:


    /// START:AppendToString:41
    /// Used to make sure string can take NULL or String.Empty values and handle them correctly
    public static void AppendToString(ref string theString, string ToAppend, string LeadChars, bool IncludeBlanks)
    {
        // A null value is never appended, and an empty one only when IncludeBlanks is set. A null
        // or empty theString is replaced by the value without LeadChars, so appending "b" with ",
        // " to "" gives "b", and to "a" gives "a, b".
        if (ToAppend == null || ((ToAppend == String.Empty) && (!IncludeBlanks)))
            return;
        else if ((theString == null) || (theString == String.Empty))
            theString = ToAppend;
        else{
            if ((ToAppend != "") || (IncludeBlanks))
                theString += LeadChars + ToAppend;
        }
    } // END:AppendToString:

    /// <summary>
    /// Returns the count of affected rows. A SqlException is rethrown as a plain Exception that
    /// keeps its message and inner exception, while other exceptions pass through unchanged.
    /// </summary>
    public static int ExecuteCmd(string SqlCmd, SqlConnection con)
    {
        int retVal = 0;
        try
        {
            if (con.State == System.Data.ConnectionState.Closed)
                con.Open();
            SqlCommand cmd = new SqlCommand(SqlCmd, con);
            retVal = cmd.ExecuteNonQuery();
        }
        catch (SqlException sqlE)
        {
            throw new Exception(sqlE.Message, sqlE);
        }
        return retVal;
    }

    /// START:ReturnValue:121629
    /// Returns the value of the query string passed to it.
    public static object ReturnValue(string QueryString, SqlConnection con)
    {
        // The connection is not opened here, so the caller must open it first. A SqlException
        // yields null, as does a query with no rows, so null cannot tell an error from an empty
        // result; a NULL cell gives DBNull.
        object retVal;
        try
        {
            SqlCommand Cmd = new SqlCommand(QueryString, con);
            retVal = Cmd.ExecuteScalar();
        }
        catch (SqlException)
        {
            retVal = null;
        }
        return retVal;
    } // END:ReturnValue:

    /// <summary>
    /// The caller owns the returned reader and must close it. Any failure is rethrown with the
    /// query text in its message but without an inner exception.
    /// </summary>
    public static SqlDataReader ReturnDataReader(string QueryString, SqlConnection con)
    {
        try
        {
            if (con.State == System.Data.ConnectionState.Closed)
                con.Open();
            SqlCommand Cmd = new SqlCommand(QueryString, con);
            return Cmd.ExecuteReader();
        }
        catch (Exception E)
        {
            throw new Exception("Function: ReturnDateReader\nError Message: " + E.Message + "\nQuery: " + QueryString );
        }
    }

    /// <summary>
    /// Fill opens and closes a closed connection by itself. On any error the partly filled table,
    /// often empty, is returned, so an empty result can hide a failed query.
    /// </summary>
    public static System.Data.DataTable ReturnDataTable(string QueryString, SqlConnection con)
    {
        System.Data.DataTable retVal = new System.Data.DataTable();
        SqlDataAdapter da = null;
        try
        {
            da = new SqlDataAdapter(QueryString, con);
            da.Fill(retVal);
            return retVal;
        }
        catch
        {
            return retVal;
        }
        finally
        {
            da.Dispose();
        }
    }
    
    /// START:CompareValues:491200
    /// Performs a compare on two supplied values
    internal static bool CompareValues(object Value1, object Value2)
    {
        // Equal references match, and so does null paired with DBNull in either order. The
        // operands are object, so == compares references here, and boxed numbers fall through to
        // the Equals checks.
        if ((Value1 == Value2) || 
            ((Value1 == null) && (Value2 == System.DBNull.Value)) || 
            ((Value1 == System.DBNull.Value) && (Value2 == null)))
        {
            return true;
        } 
        else if ((Value1 != null) && (Value1 == System.DBNull.Value) && (Value1.Equals(Value2)))
        {
            return true;
        }
        else if ((Value2 != null) && (Value2 != System.DBNull.Value) && (Value2.Equals(Value1)))
        {
            return true;
        }
        else 
        {
            // As a last resort the text forms are compared: byte arrays decode as UTF-16, other
            // values use ToString, and null and DBNull give null. So 5 and "5" match as "5", while
            // null against "" does not.
            string value1Text = null;
            string value2Text = null;
            if ((Value1 != System.DBNull.Value) && (Value1 != null))
                if (Value1 is byte[])
                    value1Text = System.Text.Encoding.Unicode.GetString((byte[])Value1);
                else
                    value1Text = Value1.ToString();

            if ((Value2 != System.DBNull.Value) && (Value2 != null))
                if (Value2 is byte[])
                    value2Text = System.Text.Encoding.Unicode.GetString((byte[])Value2);
                else
                    value2Text = Value2.ToString();

            if (value1Text == value2Text)
                return true;
            else
                return false;
        }
    } // END:CompareValues:
    
    /// START:ReturnByte:505061
    /// Returns a byte value from an object passed to it.
    internal static byte ReturnByte(object Value)
    {
        // Missing or unconvertible input gives 0, so "300" (overflow) and "abc" look the same as a
        // real zero.
        if ((Value == null) || (Value == System.DBNull.Value))
            return 0;
        else
        {
            try
            {
                return System.Convert.ToByte(Value);
            }
            catch
            {
                return 0;
            }
        }
    } // END:ReturnByte:
    
    /// START:ReturnDecimal:606296
    /// Returns a Decimal value object passed to it.
    internal static decimal ReturnDecimal(object Value)
    {
        if ((Value == null) || (Value == System.DBNull.Value))
            return decimal.Zero;
        else
        {
            try
            {
                return System.Convert.ToDecimal(Value);
            }
            catch
            {
                return decimal.Zero;
            }
        }
    } // END:ReturnDecimal:
    
    /// START:ReturnBool:707531
    /// Return a Boolean value from the object passed to it.
    internal static bool ReturnBool(object Value)
    {
        // Convert.ToBoolean accepts true/false text in any case, and numbers, where non-zero is
        // true. Text such as "yes" or "1" throws and becomes false.
        if ((Value == null) || (Value == System.DBNull.Value))
            return false;
        else
        {
            try
            {
                return System.Convert.ToBoolean(Value);
            }
            catch
            {
                return false;
            }
        }

    } // END:ReturnBool:
    
    /// START:ReturnString:808766
    /// Return a "correct" version of the result passed to it.  Null is converted to String.Empty
    /// This prevents .NET from throwing exceptions where object values are null.
    internal static string ReturnString(object Value)
    {
        if ((Value == null) || (Value == DBNull.Value))
            return String.Empty;
        else
            return Value.ToString();
    } // END:ReturnString:
    
    /// START:ReturnSingle:909935
    /// Converts the object to a single
    internal static float ReturnSingle(object theValue)
    {
        // Missing input yields NaN, which equals nothing, not even itself, so test the result with
        // float.IsNaN. Conversion errors are not caught.
        if ((theValue == null) || (theValue == DBNull.Value))
            return float.NaN;
        else
        {
            return System.Convert.ToSingle(theValue);
        }
    } // END:ReturnSingle:
    
    /// START:ReturnInt:1001061
    /// Returns an integer from an object value.
    internal static int ReturnInt(object theValue)
    {
        if ((theValue == null) || (theValue == DBNull.Value))
            return 0;
        else
        {
            try
            {
                // Convert.ToInt32 rounds fractions to the nearest even number, so 2.5 gives 2 and
                // 3.5 gives 4. Bad text or overflow gives 0.
                return System.Convert.ToInt32(theValue);
            }
            catch
            {
                return 0;
            }
        }
    } // END:ReturnInt:
    
    /// START:ReturnDouble:1102292
    /// Returns a double from an object value
    internal static double ReturnDouble(object theValue)
    {
        if ((theValue == null) || (theValue == DBNull.Value))
            return 0d;
        else
            return System.Convert.ToDouble(theValue);
    } // END:ReturnDouble:
    
    /// START:ReturnDate:1205615
    /// Returns a "good" date from a particular text string
    internal static DateTime ReturnDate(object theValue)
    {
        // Missing input gives today. Text is parsed in the current culture with surrounding
        // whitespace allowed. NoCurrentDateDefault gives a time-only string the date of
        // DateTime.MinValue instead of today. .Date strips the time from every parsed result.
        if ((theValue == null) || (theValue == DBNull.Value))
            return DateTime.Today;
        else if (theValue is string)
        {
            try
            {
                return DateTime.Parse(theValue.ToString(), System.Globalization.CultureInfo.CurrentCulture, System.Globalization.DateTimeStyles.AllowWhiteSpaces | System.Globalization.DateTimeStyles.NoCurrentDateDefault).Date;
            }
            catch
            {
                return DateTime.Parse("1900/01/01").Date;
            }
        }
        else
        {
            try
            {
                // Convert.ToDateTime throws for numbers and most other non-text types, so those
                // end at the fixed fallback date.
                return System.Convert.ToDateTime(theValue).Date;
            }
            catch
            {
                return DateTime.Parse("1900/01/01").Date;
            }
        }
    } // END:ReturnDate:
    
    /// START:ReturnDateTime:1304066
    /// Returns a Date + Time value from the object passed to it.
    [System.ComponentModel.Description("Returns a Date + Time from an object passed to it.")]
    internal static DateTime ReturnDateTime(object theValue)
    {
        // Missing input gives the current date and time, not midnight as in ReturnDate. Conversion
        // errors propagate.
        if ((theValue == null ) || (theValue == DBNull.Value))
            return System.DateTime.Now;
        else
            return System.Convert.ToDateTime(theValue);
    } // END:ReturnDateTime:
    
    /// START:ReturnYesNo:1403049
    /// Returns a YesNo enum value from the object passed to it.
    [System.ComponentModel.Description("Returns a YesNo enum value from an object passed to it.")]
    internal static Caltanex.YesNo ReturnYesNo(object theValue)
    {
        // Case-insensitive "no" or "false" give No, and "yes" or "true" give Yes. Anything else
        // goes to Convert.ToBoolean, so non-zero numbers give Yes, while 0 and text it rejects
        // give No.
        if ((theValue == null) || (theValue == DBNull.Value))
            return YesNo.No;
        else
        {
            try
            {
                if ((theValue.ToString().ToUpper() == "NO") || (theValue.ToString().ToUpper() == "FALSE"))
                    return YesNo.No;
                else if ((theValue.ToString().ToUpper() == "YES") || (theValue.ToString().ToUpper() == "TRUE") || (System.Convert.ToBoolean(theValue)))
                    return YesNo.Yes;
                else
                    return YesNo.No;
            }
            catch
            {
                return YesNo.No;
            }
        }
    } // END:ReturnYesNo:
}
}
