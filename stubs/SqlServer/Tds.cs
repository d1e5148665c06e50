// SQL Server stand-in: the TDS 7.4 wire format as SqlClient speaks it: packets, the tokens a server
// sends (login ack, env changes, column metadata, rows, done, errors) and the typed RPC parameters it reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace SqlServerStandIn
{
    sealed class TdsStream
    {
        readonly Stream s;
        public int PacketSize = 4096;
        public int Status; // status bits of the first packet of the last message read (0x08/0x10: reset connection)
        public TdsStream(Stream stream) { s = stream; }

        /// <summary>One whole message (its packets up to end-of-message), or null when the client has gone.</summary>
        public byte[] Read(out byte type)
        {
            var body = new MemoryStream(); type = 0; var h = new byte[8]; bool first = true;
            while (true)
            {
                if (!Fill(h, 8)) return null;
                type = h[0]; if (first) Status = h[1]; first = false; int len = (h[2] << 8) | h[3];
                var data = new byte[len - 8];
                if (!Fill(data, data.Length)) return null;
                body.Write(data, 0, data.Length);
                if ((h[1] & 1) != 0) return body.ToArray();
            }
        }

        bool Fill(byte[] b, int n)
        {
            for (int o = 0; o < n;) { int r = s.Read(b, o, n - o); if (r <= 0) return false; o += r; }
            return true;
        }

        public void Send(byte type, byte[] payload)
        {
            int max = PacketSize - 8, off = 0; byte id = 1;
            do
            {
                int n = Math.Min(max, payload.Length - off); bool last = off + n >= payload.Length;
                var p = new byte[n + 8];
                // Header bytes 4 to 7 stay zero apart from the packet id. SQL Server puts the
                // session's SPID in bytes 4 and 5.
                p[0] = type; p[1] = (byte)(last ? 1 : 0); p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8); p[6] = id++;
                Buffer.BlockCopy(payload, off, p, 8, n);
                s.Write(p, 0, p.Length); off += n;
            } while (off < payload.Length);
            s.Flush();
        }
    }

    /// <summary>Builds a response message token by token.</summary>
    sealed class TokenWriter
    {
        public readonly MemoryStream M = new MemoryStream();
        public void U8(int v) => M.WriteByte((byte)v);
        public void U16(int v) { U8(v); U8(v >> 8); }
        public void U32(long v) { U16((int)v); U16((int)(v >> 16)); }
        public void U64(long v) { U32(v); U32(v >> 32); }
        public void Bytes(byte[] b) => M.Write(b, 0, b.Length);
        public void BVarChar(string s) { s ??= ""; U8(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public void UsVarChar(string s) { U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
        public static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x00 }; // Latin1_General_CI_AS

        public void EnvChange(int type, string newValue, string oldValue)
        {
            var b = new TokenWriter(); b.U8(type); b.BVarChar(newValue); b.BVarChar(oldValue);
            U8(0xE3); U16((int)b.M.Length); Bytes(b.M.ToArray());
        }

        public void EnvChangeBytes(int type, byte[] newValue, byte[] oldValue)
        {
            U8(0xE3); U16(3 + newValue.Length + oldValue.Length); U8(type);
            U8(newValue.Length); Bytes(newValue); U8(oldValue.Length); Bytes(oldValue);
        }

        public void LoginAck()
        {
            const string name = "Microsoft SQL Server";
            // The ack always carries the same fixed interface, TDS version and program version
            // bytes, whatever TDS version the client asked for. SQL Server answers with the
            // version it negotiated and its own build.
            U8(0xAD); U16(1 + 4 + 1 + name.Length * 2 + 4); U8(1);
            Bytes(new byte[] { 0x74, 0x00, 0x00, 0x04 }); BVarChar(name); Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
        }

        public const int DoneMore = 1, DoneError = 2, DoneInXact = 4, DoneCount = 0x10, DoneAttn = 0x20;
        public void Done(int token, int status, int curCmd, long count) { U8(token); U16(status); U16(curCmd); U64(count); }

        public void Error(int number, int cls, string message, int state = 1, bool info = false)
        {
            var b = new TokenWriter();
            // The server name is always "SQLSTANDIN", the procedure name is empty and the line
            // number is always 1. SQL Server reports its instance name, the procedure and the line
            // in the batch where the error arose.
            b.U32(number); b.U8(state); b.U8(cls); b.UsVarChar(message); b.BVarChar("SQLSTANDIN"); b.BVarChar(""); b.U32(1);
            U8(info ? 0xAB : 0xAA); U16((int)b.M.Length); Bytes(b.M.ToArray());
        }

        public void ReturnStatus(int v) { U8(0x79); U32(v); }

        public void ColMetadata(IList<(string Name, SqlType Type)> cols)
        {
            U8(0x81); U16(cols.Count);
            foreach (var c in cols)
            {
                // Every column is flagged nullable, even one declared NOT NULL, and the user type
                // is always 0. SQL Server reports each column's real nullability.
                U32(0); U16(0x0001 | 0x0008); // nullable, updatable unknown
                TypeInfo(c.Type);
                BVarChar(c.Name);
            }
        }

        void TypeInfo(SqlType t)
        {
            switch (t.Kind)
            {
                case K.Int: U8(0x26); U8(4); break;
                case K.BigInt: U8(0x26); U8(8); break;
                case K.SmallInt: U8(0x26); U8(2); break;
                case K.TinyInt: U8(0x26); U8(1); break;
                case K.Bit: U8(0x68); U8(1); break;
                case K.Decimal: U8(0x6A); U8(17); U8(t.Precision); U8(t.Scale); break;
                case K.Float: U8(0x6D); U8(8); break;
                case K.Real: U8(0x6D); U8(4); break;
                case K.DateTime: U8(0x6F); U8(8); break;
                case K.Date: U8(0x28); break;
                case K.Time: U8(0x29); U8(7); break;
                case K.Guid: U8(0x24); U8(16); break;
                // Strings are always described as nvarchar(max) and binary values as
                // varbinary(max), whatever length the column was declared with. SQL Server sends
                // the declared length, so readers here see every text column as a max type.
                case K.String: U8(0xE7); U16(0xFFFF); Bytes(Collation); break;
                case K.Binary: U8(0xA5); U16(0xFFFF); break;
            }
        }

        public void Row(IList<(string Name, SqlType Type)> cols, object[] values)
        {
            U8(0xD1);
            for (int i = 0; i < cols.Count; i++) Value(cols[i].Type, values[i]);
        }

        void Value(SqlType t, object v)
        {
            if (v == null)
            {
                if (t.Kind == K.String || t.Kind == K.Binary) U64(-1); else U8(0);
                return;
            }
            switch (t.Kind)
            {
                case K.Int: U8(4); U32((long)v); break;
                case K.BigInt: U8(8); U64((long)v); break;
                case K.SmallInt: U8(2); U16((int)(long)v); break;
                case K.TinyInt: U8(1); U8((int)(long)v); break;
                case K.Bit: U8(1); U8((bool)v ? 1 : 0); break;
                case K.Decimal:
                {
                    decimal m = (decimal)v; // sent as the integer of the value at the column's scale
                    var unscaled = System.Numerics.BigInteger.Abs(new System.Numerics.BigInteger(Math.Round(m, t.Scale) * Pow10(t.Scale)));
                    U8(17); U8(m < 0 ? 0 : 1);
                    var bytes = unscaled.ToByteArray(); var pad = new byte[16]; Array.Copy(bytes, pad, Math.Min(16, bytes.Length)); Bytes(pad);
                    break;
                }
                case K.Float: U8(8); Bytes(BitConverter.GetBytes((double)v)); break;
                case K.Real: U8(4); Bytes(BitConverter.GetBytes((float)(double)v)); break;
                case K.DateTime:
                {
                    var d = (DateTime)v; var day = (d.Date - new DateTime(1900, 1, 1)).Days;
                    U8(8); U32(day); U32((long)Math.Round(d.TimeOfDay.Ticks / (TimeSpan.TicksPerSecond / 300.0)));
                    break;
                }
                case K.Date: { int day = (((DateTime)v).Date - DateTime.MinValue).Days; U8(3); U8(day); U8(day >> 8); U8(day >> 16); break; }
                case K.Time: { long ticks = ((TimeSpan)v).Ticks; U8(5); U32(ticks); U8((int)(ticks >> 32)); break; }
                case K.Guid: U8(16); Bytes(((Guid)v).ToByteArray()); break;
                case K.String: Plp(Encoding.Unicode.GetBytes((string)v)); break;
                case K.Binary: Plp((byte[])v); break;
            }
        }

        static decimal Pow10(int n) { decimal r = 1; while (n-- > 0) r *= 10; return r; }

        void Plp(byte[] b)
        {
            U64(b.Length);
            if (b.Length > 0) { U32(b.Length); Bytes(b); }
            U32(0);
        }
    }

    /// <summary>Reads the fields of a client message.</summary>
    sealed class TdsReader
    {
        readonly byte[] b; public int Pos;
        public TdsReader(byte[] data, int pos = 0) { b = data; Pos = pos; }
        public bool End => Pos >= b.Length;
        public int U8() => b[Pos++];
        public int U16() { int v = b[Pos] | (b[Pos + 1] << 8); Pos += 2; return v; }
        public uint U32() { uint v = BitConverter.ToUInt32(b, Pos); Pos += 4; return v; }
        public ulong U64() { ulong v = BitConverter.ToUInt64(b, Pos); Pos += 8; return v; }
        public byte[] Bytes(int n) { var r = new byte[n]; Array.Copy(b, Pos, r, 0, n); Pos += n; return r; }
        public string Unicode(int chars) { var s = Encoding.Unicode.GetString(b, Pos, chars * 2); Pos += chars * 2; return s; }
        public string BVarChar() => Unicode(U8());

        /// <summary>Skips ALL_HEADERS (TDS 7.2+) at the start of a batch, RPC or transaction request.</summary>
        public void SkipAllHeaders() { int total = (int)U32(); Pos += total - 4; }

        /// <summary>
        /// Every non-Unicode parameter is decoded as code page 1252, and the collation bytes sent
        /// with it are skipped. SQL Server decodes by the collation it is given.
        /// </summary>
        static readonly Encoding Ansi = CodePages();
        static Encoding CodePages()
        {
            try { Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); return Encoding.GetEncoding(1252); }
            catch { return Encoding.Latin1; }
        }

        /// <summary>One RPC parameter's TYPE_INFO and value, as the CLR value and the SQL Server type it was sent as.</summary>
        public (object Value, SqlType Type) Param()
        {
            int t = U8();
            switch (t)
            {
                case 0x1F: return (null, null);
                case 0x30: return ((long)U8(), new SqlType(K.TinyInt));
                case 0x32: return (U8() != 0, SqlType.Bit);
                case 0x34: return ((long)(short)U16(), new SqlType(K.SmallInt));
                case 0x38: return ((long)(int)U32(), SqlType.Int);
                case 0x7F: return ((long)U64(), SqlType.BigInt);
                case 0x3B: return ((double)BitConverter.ToSingle(Bytes(4), 0), new SqlType(K.Real));
                case 0x3E: return (BitConverter.ToDouble(Bytes(8), 0), SqlType.Float);
                case 0x3D: return (DateTimeValue(8), SqlType.DateTime);
                case 0x3A: return (DateTimeValue(4), SqlType.DateTime);
                // Money and smallmoney come back typed as decimal with scale 4. SQL Server keeps
                // them as money and smallmoney.
                case 0x3C: return (MoneyValue(8), new SqlType(K.Decimal, 19, 4));
                case 0x7A: return (MoneyValue(4), new SqlType(K.Decimal, 10, 4));
                case 0x26: // INTN
                {
                    U8(); int n = U8();
                    object v = n switch { 0 => null, 1 => (long)U8(), 2 => (long)(short)U16(), 4 => (long)(int)U32(), _ => (long)U64() };
                    // A one- or two-byte INTN is reported as int here, while SQL Server keeps
                    // tinyint or smallint.
                    return (v, n == 8 ? SqlType.BigInt : SqlType.Int);
                }
                case 0x68: { U8(); int n = U8(); return (n == 0 ? null : (object)(U8() != 0), SqlType.Bit); }
                case 0x6D: { int max = U8(); int n = U8(); object v = n == 0 ? null : n == 4 ? (double)BitConverter.ToSingle(Bytes(4), 0) : BitConverter.ToDouble(Bytes(8), 0); return (v, max == 4 ? new SqlType(K.Real) : SqlType.Float); }
                case 0x6E: { U8(); int n = U8(); return (n == 0 ? null : (object)MoneyValue(n), new SqlType(K.Decimal, 19, 4)); }
                case 0x6F: { U8(); int n = U8(); return (n == 0 ? null : (object)DateTimeValue(n), SqlType.DateTime); }
                case 0x6A: case 0x6C: case 0x37: case 0x3F:
                {
                    U8(); int prec = U8(), scale = U8(); int n = U8();
                    if (n == 0) return (null, new SqlType(K.Decimal, prec, scale));
                    int sign = U8(); var mag = new System.Numerics.BigInteger(Bytes(n - 1), isUnsigned: true);
                    decimal v = (decimal)mag; for (int i = 0; i < scale; i++) v /= 10;
                    return (sign == 0 ? -v : v, new SqlType(K.Decimal, prec, scale));
                }
                case 0x24: { U8(); int n = U8(); return (n == 0 ? null : (object)new Guid(Bytes(16)), SqlType.Guid); }
                case 0x28: { int n = U8(); if (n == 0) return (null, SqlType.Date); int d = U8() | (U8() << 8) | (U8() << 16); return (DateTime.MinValue.AddDays(d), SqlType.Date); }
                case 0x29: case 0x2A: case 0x2B:
                {
                    int scale = U8(); int n = U8(); if (n == 0) return (null, t == 0x29 ? new SqlType(K.Time) : SqlType.DateTime);
                    int tl = scale <= 2 ? 3 : scale <= 4 ? 4 : 5; var tb = Bytes(tl); long units = 0;
                    for (int i = tl - 1; i >= 0; i--) units = (units << 8) | tb[i];
                    for (int i = scale; i < 7; i++) units *= 10;
                    if (t == 0x29) return (new TimeSpan(units), new SqlType(K.Time));
                    int d = U8() | (U8() << 8) | (U8() << 16);
                    // The offset is added into a plain DateTime that is typed as datetime, so the
                    // offset itself is lost. SQL Server keeps the value as datetimeoffset.
                    if (t == 0x2B) { short offset = (short)U16(); return (DateTime.MinValue.AddDays(d).AddTicks(units).AddMinutes(offset), SqlType.DateTime); }
                    return (DateTime.MinValue.AddDays(d).AddTicks(units), SqlType.DateTime);
                }
                case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                {
                    int max = U16(); bool chars = t != 0xA5 && t != 0xAD; bool unicode = t == 0xE7 || t == 0xEF;
                    if (chars) Pos += 5;
                    byte[] data;
                    if (max == 0xFFFF) data = Plp();
                    else { int n = U16(); data = n == 0xFFFF ? null : Bytes(n); }
                    if (data == null) return (null, chars ? SqlType.String : SqlType.Binary);
                    return (chars ? (unicode ? Encoding.Unicode.GetString(data) : Ansi.GetString(data)) : data, chars ? SqlType.String : SqlType.Binary);
                }
                case 0x23: case 0x63: case 0x22:
                {
                    U32(); if (t != 0x22) Pos += 5;
                    uint n = U32(); if (n == 0xFFFFFFFF) return (null, t == 0x22 ? SqlType.Binary : SqlType.String);
                    var data = Bytes((int)n);
                    return t == 0x22 ? (data, SqlType.Binary) : (t == 0x63 ? Encoding.Unicode.GetString(data) : Ansi.GetString(data), SqlType.String);
                }
                // Typed xml is rejected, while SQL Server accepts xml bound to a schema
                // collection.
                case 0xF1: { int schema = U8(); if (schema != 0) throw new NotSupportedException("typed xml"); var d = Plp(); return (d == null ? null : Encoding.Unicode.GetString(d), SqlType.String); }
                // Any other type code, for example sql_variant or a table-valued parameter, throws
                // instead of being read.
                default: throw new NotSupportedException("parameter type 0x" + t.ToString("X2"));
            }
        }

        byte[] Plp()
        {
            ulong total = U64(); if (total == ulong.MaxValue) return null;
            var ms = new MemoryStream();
            while (true) { int n = (int)U32(); if (n == 0) break; ms.Write(b, Pos, n); Pos += n; }
            return ms.ToArray();
        }

        DateTime DateTimeValue(int n)
        {
            if (n == 4) { int days = U16(), mins = U16(); return new DateTime(1900, 1, 1).AddDays(days).AddMinutes(mins); }
            int day = (int)U32(); uint ticks = U32();
            return new DateTime(1900, 1, 1).AddDays(day).AddTicks((long)Math.Round(ticks * (TimeSpan.TicksPerSecond / 300.0)));
        }

        decimal MoneyValue(int n)
        {
            long v = n == 4 ? (int)U32() : ((long)(int)U32() << 32) | U32();
            return v / 10000m;
        }
    }
}
