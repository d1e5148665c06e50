/*
 * Holds the metadata for one database column as public fields: names, server type name, key kind,
 * lengths, order, lookup settings, flags and a read-only switch. It also translates the stored
 * server type name into either a .NET runtime type or an OLE DB parameter type. Both translations
 * read only mDataType and change nothing, so a caller sets that field first and can then ask for
 * whichever type it needs.
 */
using System;
using System.Data.OleDb;
namespace VelreNix {

    public class Column {
        /// <summary>
        /// Set to -1 by the constructor, whereas mViewColumnID keeps the default of 0.
        /// </summary>
        public int mColumnID;
        public int mViewColumnID;

        public string mName;
        public string mDisplayName;
        /// <summary>
        /// Server type name such as int or nvarchar. Both type methods compare it exactly and
        /// case-sensitively, so it must match the lower-case names they list to be recognised.
        /// </summary>
        public string mDataType;
        public KeyType mKeyType;
        public int mLength;
        public int mDisplayLength;
        public int mColOrder;
        public string mLookupTable;
        public string mLookupID;
        public string mLookupDisplayField;
        public string mLookupFilterField;
        public int mFlags;
        public string mTrueValue;
        public string mFalseValue;
        public bool mReadOnly ;

        /// <summary>
        /// Only the ID and the read-only switch are set here; the string fields stay null and the
        /// other numbers stay 0 until the caller fills them.
        /// </summary>
        public Column(){
            mColumnID = -1;
            this.mReadOnly = false ;
        }

        public Type getCodeDataType() {
            // The tests run in order until one matches, and each is an ordinal, case-sensitive
            // string equality. Unknown or null names fall to the final else and give string, as
            // the text-like names do. For example tinyint gives byte and bit gives bool, but INT
            // gives string. Several server names share a runtime type: money, smallmoney, decimal
            // and numeric all give decimal, and varbinary, binary, timestamp and image all give
            // byte[].
            if (this.mDataType == "int")
                return typeof(int);
            else if (this.mDataType == "varchar")
                return typeof(string);
            else if (this.mDataType == "nvarchar")
                return typeof(string);
            else if (this.mDataType == "char")
                return typeof(string);
            else if (this.mDataType == "smallint")
                return typeof(short);
            else if (this.mDataType == "datetime")
                return typeof(System.DateTime);
            else if (this.mDataType == "varbinary")
                return typeof(byte[]);
            else if (this.mDataType == "money")
                return typeof(decimal);
            else if (this.mDataType == "decimal")
                return typeof(decimal);
            else if (this.mDataType == "bit")
                return typeof(bool);
            else if (this.mDataType == "timestamp")
                return typeof(byte[]);
            else if (this.mDataType == "binary")
                return typeof(byte[]);
            else if (this.mDataType == "numeric")
                return typeof(decimal);
            else if (this.mDataType == "smallmoney")
                return typeof(decimal);
            else if (this.mDataType == "bigint")
                return typeof(long);
            else if (this.mDataType == "float")
                return typeof(double);
            else if (this.mDataType == "real")
                return typeof(float);
            else if (this.mDataType == "text")
                return typeof(string);
            else if (this.mDataType == "tinyint")
                return typeof(byte);
            else if (this.mDataType == "smalldatetime")
                return typeof(System.DateTime);
            else if (this.mDataType == "image")
                return typeof(byte[]);
            else if (this.mDataType == "uniqueidentifier")
                return typeof(System.Guid);
            else if (this.mDataType == "sql_variant")
                return typeof(System.Object);
            else if (this.mDataType == "ntext")
                return typeof(string);
            else if (this.mDataType == "nchar")
                return typeof(string);
            else if (this.mDataType == "sysname")
                return typeof(string);
            else 
                return typeof(string);
        }

        /// <summary>
        /// Maps the stored server type name to the OLE DB parameter type. This differs from
        /// getCodeDataType on unknown names: those yield OleDbType.Empty here, while the runtime
        /// type falls back to string. sysname maps to Variant rather than a wide type, so the two
        /// methods do not always agree for one column.
        /// </summary>
        public OleDbType getOleDBDataType() {
            // Matching uses the same exact comparison as getCodeDataType. Here real maps to Double
            // while getCodeDataType gives float. datetime and smalldatetime map to different OLE
            // DB types even though both give DateTime at run time.
            if (this.mDataType == "int")
                return OleDbType.Integer;
            else if (this.mDataType == "varchar")
                return OleDbType.VarChar;
            else if (this.mDataType == "nvarchar")
                return OleDbType.VarWChar;
            else if (this.mDataType == "char")
                return OleDbType.Char;
            else if (this.mDataType == "smallint")
                return OleDbType.SmallInt;
            else if (this.mDataType == "datetime")
                return OleDbType.DBTimeStamp;
            else if (this.mDataType == "varbinary")
                return OleDbType.VarBinary;
            else if (this.mDataType == "money")
                return OleDbType.Currency;
            else if (this.mDataType == "decimal")
                return OleDbType.Numeric;
            else if (this.mDataType == "timestamp")
                return OleDbType.Binary;
            else if (this.mDataType == "binary")
                return OleDbType.Binary;
            else if (this.mDataType == "numeric")
                return OleDbType.Numeric;
            else if (this.mDataType == "smallmoney")
                return OleDbType.Currency;
            else if (this.mDataType == "bigint")
                return OleDbType.BigInt;
            else if (this.mDataType == "float")
                return OleDbType.Double;
            else if (this.mDataType == "bit")
                return OleDbType.Boolean;
            else if (this.mDataType == "real")
                return OleDbType.Double;
            else if (this.mDataType == "text")
                return OleDbType.LongVarChar;
            else if (this.mDataType == "tinyint")
                return OleDbType.UnsignedTinyInt;
            else if (this.mDataType == "smalldatetime")
                return OleDbType.Date;
            else if (this.mDataType == "image")
                return OleDbType.LongVarBinary;
            else if (this.mDataType == "uniqueidentifier")
                return OleDbType.Guid;
            else if (this.mDataType == "sql_variant")
                return OleDbType.Variant;
            else if (this.mDataType == "ntext")
                return OleDbType.LongVarWChar;
            else if (this.mDataType == "nchar")
                return OleDbType.WChar;
            else if (this.mDataType == "sysname")
                return OleDbType.Variant;
            else 
                return OleDbType.Empty;
        }

    }
}
