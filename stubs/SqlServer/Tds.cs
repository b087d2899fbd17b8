// Stand-in for Microsoft SQL Server, used because SQL Server cannot be had on this machine:
// it speaks TDS to SqlClient and runs the statements on SQLite. This file is the TDS 7.x side:
// packets, PRELOGIN, LOGIN7, SQL batches, RPC (sp_executesql), transactions and reply tokens.
using System.Numerics;
using System.Net.Sockets;
using System.Text;

namespace SqlServerStub;

/// <summary>Builds reply tokens; implements ISink for the engine.</summary>
sealed class TokenWriter : ISink
{
    /// <summary>
    /// Attention gets only a DONE with the attention bit. Here a request runs to completion before
    /// the next message is read, so nothing is cancelled, whereas SQL Server cancels the running
    /// batch.
    /// </summary>
    public readonly MemoryStream Ms = new();
    public bool Rpc, AnyError;
    int lastDone = -1;
    static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };

    public void B(int b) => Ms.WriteByte((byte)b);
    public void U16(int v) { B(v); B(v >> 8); }
    public void I32(int v) { U16(v); U16(v >> 16); }
    public void I64(long v) { I32((int)v); I32((int)(v >> 32)); }
    public void Raw(byte[] b) => Ms.Write(b);
    public void BVar(string s) { s ??= ""; B(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
    public void USVar(string s) { s ??= ""; U16(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }

    public void Done(long count, ushort cmd) => DoneTok(Rpc ? 0xFF : 0xFD, (count >= 0 ? 0x10 : 0), cmd, Math.Max(count, 0));

    void DoneTok(int token, int status, int cmd, long count)
    {
        if (lastDone >= 0) Ms.GetBuffer()[lastDone] |= 0x01; // DONE_MORE on the previous one
        B(token); lastDone = (int)Ms.Position; U16(status); U16(cmd); I64(count);
    }

    public void Error(int number, string msg)
    {
        AnyError = true;
        var body = new TokenWriter();
        body.I32(number); body.B(1); body.B(number == 0 ? 10 : 16); body.USVar(msg); body.BVar("SQLSTUB"); body.BVar(""); body.I32(1);
        B(0xAA); U16((int)body.Ms.Length); Raw(body.Ms.ToArray());
        DoneTok(Rpc ? 0xFF : 0xFD, 0x02, 0, 0);
    }

    public void Env(int type, byte[] nv, byte[] ov, bool bytes)
    {
        B(0xE3); U16(1 + 1 + nv.Length + 1 + ov.Length); B(type);
        B(bytes ? nv.Length : nv.Length / 2); Raw(nv); B(bytes ? ov.Length : ov.Length / 2); Raw(ov);
    }

    public void Database(string oldName, string newName) => Env(1, Encoding.Unicode.GetBytes(newName ?? ""), Encoding.Unicode.GetBytes(oldName ?? ""), false);

    public void Finish()
    {
        if (Rpc) { B(0x79); I32(0); DoneTok(0xFE, AnyError ? 0x02 : 0, 0, 0); }
        else if (lastDone < 0) DoneTok(0xFD, 0, 0, 0);
    }

    public void Result(List<Col> cols, List<object[]> rows)
    {
        B(0x81); U16(cols.Count);
        foreach (var c in cols)
        {
            // Every column goes out with user type 0 and flags 0x0009, so all columns look
            // nullable whatever the data allows; SQL Server reports each column's real
            // nullability.
            I32(0); U16(0x0009);
            switch (c.Type)
            {
                case TT.Int: B(0x26); B(4); break;
                case TT.BigInt: B(0x26); B(8); break;
                case TT.SmallInt: B(0x26); B(2); break;
                case TT.TinyInt: B(0x26); B(1); break;
                case TT.Bit: B(0x68); B(1); break;
                case TT.Float: B(0x6D); B(8); break;
                case TT.Real: B(0x6D); B(4); break;
                case TT.Decimal: B(0x6A); B(17); B(c.Prec); B(c.Scale); break;
                case TT.DateTime: B(0x6F); B(8); break;
                case TT.Date: B(0x28); break;
                case TT.DateTime2: B(0x2A); B(7); break;
                case TT.Time: B(0x29); B(7); break;
                case TT.VarBinary: B(0xA5); U16(c.Max ? 0xFFFF : 8000); break;
                default: B(0xE7); U16(c.Max ? 0xFFFF : 8000); Raw(Collation); break;
            }
            BVar(c.Name);
        }
        foreach (var r in rows)
        {
            B(0xD1);
            for (int i = 0; i < cols.Count; i++) Value(cols[i], r[i]);
        }
        Done(rows.Count, 0xC1);
    }

    void Value(Col c, object v)
    {
        switch (c.Type)
        {
            case TT.Int: case TT.BigInt: case TT.SmallInt: case TT.TinyInt:
                {
                    if (v == null) { B(0); return; }
                    long l = (long)v; int n = c.Type switch { TT.Int => 4, TT.BigInt => 8, TT.SmallInt => 2, _ => 1 };
                    B(n); for (int k = 0; k < n; k++) B((int)(l >> (8 * k)));
                    return;
                }
            case TT.Bit: if (v == null) B(0); else { B(1); B((bool)v ? 1 : 0); } return;
            case TT.Float: if (v == null) B(0); else { B(8); Raw(BitConverter.GetBytes((double)v)); } return;
            case TT.Real: if (v == null) B(0); else { B(4); Raw(BitConverter.GetBytes((float)(double)v)); } return;
            case TT.Decimal:
                {
                    if (v == null) { B(0); return; }
                    var m = (decimal)v;
                    var mag = new BigInteger(decimal.Truncate(Math.Abs(m) * (decimal)BigInteger.Pow(10, c.Scale))).ToByteArray();
                    B(17); B(m < 0 ? 0 : 1);
                    for (int k = 0; k < 16; k++) B(k < mag.Length ? mag[k] : 0);
                    return;
                }
            case TT.DateTime:
                {
                    if (v == null) { B(0); return; }
                    var d = (DateTime)v; int days = (d.Date - new DateTime(1900, 1, 1)).Days;
                    long t = (long)Math.Round(d.TimeOfDay.Ticks / 10000.0 * 0.3);
                    if (t >= 300L * 86400) { days++; t = 0; }
                    B(8); I32(days); I32((int)t); return;
                }
            case TT.Date: if (v == null) B(0); else { B(3); Date3(((DateTime)v).Date); } return;
            case TT.DateTime2: if (v == null) B(0); else { var d = (DateTime)v; B(8); Time5(d.TimeOfDay.Ticks); Date3(d.Date); } return;
            case TT.Time: if (v == null) B(0); else { B(5); Time5(((TimeSpan)v).Ticks); } return;
            case TT.VarBinary: Var(c.Max, (byte[])v); return;
            default: Var(c.Max, v == null ? null : Encoding.Unicode.GetBytes((string)v)); return;
        }
    }

    void Date3(DateTime d) { int days = (int)(d.Ticks / TimeSpan.TicksPerDay); B(days); B(days >> 8); B(days >> 16); }
    void Time5(long ticks) { for (int k = 0; k < 5; k++) B((int)(ticks >> (8 * k))); }

    void Var(bool max, byte[] b)
    {
        if (!max) { if (b == null) U16(0xFFFF); else { U16(b.Length); Raw(b); } return; }
        if (b == null) { I64(-1); return; }
        I64(b.Length); if (b.Length > 0) { I32(b.Length); Raw(b); } I32(0);
    }
}

/// <summary>Reads a little-endian TDS payload.</summary>
sealed class Reader
{
    readonly byte[] b; public int P;
    public Reader(byte[] data, int pos = 0) { b = data; P = pos; }
    public bool More => P < b.Length;
    public int B() => b[P++];
    public int U16() { int v = b[P] | b[P + 1] << 8; P += 2; return v; }
    public int I32() { int v = BitConverter.ToInt32(b, P); P += 4; return v; }
    public long I64() { long v = BitConverter.ToInt64(b, P); P += 8; return v; }
    public byte[] Bytes(int n) { var r = b[P..(P + n)]; P += n; return r; }
    public string BVar() => Encoding.Unicode.GetString(Bytes(B() * 2));

    public byte[] Plp()
    {
        long total = I64(); if (total == -1) return null;
        var ms = new MemoryStream();
        while (true) { int n = I32(); if (n == 0) break; ms.Write(b, P, n); P += n; }
        return ms.ToArray();
    }

    static object Str(byte[] x, bool unicode) => x == null ? null : unicode ? Encoding.Unicode.GetString(x) : Encoding.Latin1.GetString(x);
    static object Num(BigInteger mag, int sign, int scale)
    {
        var d = (decimal)mag / (decimal)BigInteger.Pow(10, scale); if (sign == 0) d = -d;
        return scale == 0 && d == decimal.Truncate(d) ? (object)(long)d : (double)d;
    }
    static DateTime Date3(byte[] x, int o) => new DateTime((long)(x[o] | x[o + 1] << 8 | x[o + 2] << 16) * TimeSpan.TicksPerDay);
    static long TimeTicks(byte[] x, int n, int scale) { long v = 0; for (int k = n - 1; k >= 0; k--) v = v << 8 | x[k]; return v * (long)Math.Pow(10, 7 - scale); }
    static string Dt(DateTime d) => F.Canon(d);
    static object Old(int days, long t300) => Dt(new DateTime(1900, 1, 1).AddDays(days).AddTicks((long)Math.Round(t300 * 10000000.0 / 300)));

    /// <summary>Reads TYPE_INFO + value of one RPC parameter; returns a SQLite-bindable value.</summary>
    public object Param()
    {
        int t = B();
        switch (t)
        {
            case 0x30: return (long)B();
            case 0x34: return (long)(short)U16();
            case 0x38: return (long)I32();
            case 0x7F: return I64();
            case 0x32: return (long)(B() != 0 ? 1 : 0);
            case 0x3B: return (double)BitConverter.ToSingle(Bytes(4));
            case 0x3E: return BitConverter.ToDouble(Bytes(8));
            case 0x3D: { int d = I32(); return Old(d, (uint)I32()); }
            case 0x3A: { int d = U16(); return Dt(new DateTime(1900, 1, 1).AddDays(d).AddMinutes(U16())); }
            case 0x3C: { long hi = (uint)I32(), lo = (uint)I32(); return (double)((hi << 32 | lo) / 10000m); }
            case 0x7A: return (double)(I32() / 10000m);
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x6E: case 0x24:
                {
                    B(); int n = B(); if (n == 0) return null; var x = Bytes(n);
                    return t switch
                    {
                        0x26 => n switch { 1 => (long)x[0], 2 => (long)BitConverter.ToInt16(x), 4 => (long)BitConverter.ToInt32(x), _ => BitConverter.ToInt64(x) },
                        0x68 => (long)(x[0] != 0 ? 1 : 0),
                        0x6D => n == 4 ? (double)BitConverter.ToSingle(x) : BitConverter.ToDouble(x),
                        0x6F => n == 8 ? Old(BitConverter.ToInt32(x), BitConverter.ToUInt32(x, 4)) : Dt(new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(x)).AddMinutes(BitConverter.ToUInt16(x, 2))),
                        0x6E => n == 8 ? (double)(((long)BitConverter.ToInt32(x) << 32 | BitConverter.ToUInt32(x, 4)) / 10000m) : (double)(BitConverter.ToInt32(x) / 10000m),
                        _ => new Guid(x).ToString().ToUpperInvariant(),
                    };
                }
            case 0x6A: case 0x6C: case 0x37: case 0x3F:
                {
                    B(); B(); int scale = B(); int n = B(); if (n == 0) return null;
                    int sign = B(); var mag = new BigInteger(Bytes(n - 1), isUnsigned: true);
                    return Num(mag, sign, scale);
                }
            case 0x28: { int n = B(); if (n == 0) return null; var x = Bytes(3); return Dt(Date3(x, 0)); }
            case 0x29: { int sc = B(); int n = B(); if (n == 0) return null; var x = Bytes(n); return new DateTime(1900, 1, 1).AddTicks(TimeTicks(x, n, sc)).ToString("HH:mm:ss.FFFFFFF", F.Inv).TrimEnd('.'); }
            case 0x2A: case 0x2B:
                {
                    int sc = B(); int n = B(); if (n == 0) return null; var x = Bytes(n); int tl = n - 3 - (t == 0x2B ? 2 : 0);
                    var d = Date3(x, tl).AddTicks(TimeTicks(x, tl, sc));
                    if (t == 0x2B) d = d.AddMinutes(BitConverter.ToInt16(x, n - 2));
                    return Dt(d);
                }
            case 0xA7: case 0xAF: case 0xE7: case 0xEF:
                {
                    int max = U16(); Bytes(5); bool uni = t is 0xE7 or 0xEF;
                    if (max == 0xFFFF) return Str(Plp(), uni);
                    int n = U16(); return n == 0xFFFF ? null : Str(Bytes(n), uni);
                }
            case 0xA5: case 0xAD:
                {
                    int max = U16(); if (max == 0xFFFF) return Plp();
                    int n = U16(); return n == 0xFFFF ? null : Bytes(n);
                }
            case 0x63: case 0x23: case 0x22:
                {
                    I32(); if (t != 0x22) Bytes(5);
                    int n = I32(); if (n == -1) return null; var x = Bytes(n);
                    return t == 0x22 ? x : Str(x, t == 0x63);
                }
            case 0xF1: { if (B() != 0) { BVar(); BVar(); P += U16() * 2; } return Str(Plp(), true); }
        }
        // Types not handled above, such as table-valued parameters or sql_variant, are refused
        // here; SQL Server accepts them.
        throw new SqlError(8016, $"The incoming RPC has a parameter of TDS type 0x{t:X2} that this stand-in does not support.");
    }
}

sealed class TdsConn
{
    readonly NetworkStream s; readonly Server srv; readonly bool log;
    Session sess; int packetSize = 4096; uint tdsVersion = 0x74000004; byte pid;
    long tranId;

    public TdsConn(TcpClient c, Server server, bool log) { s = c.GetStream(); srv = server; this.log = log; }

    bool ReadFull(byte[] buf, int n)
    {
        int got = 0;
        while (got < n) { int r = s.Read(buf, got, n - got); if (r <= 0) return false; got += r; }
        return true;
    }

    (int type, int status, byte[] data) ReadMessage()
    {
        var ms = new MemoryStream(); var h = new byte[8]; int type = -1, status0 = 0;
        while (true)
        {
            if (!ReadFull(h, 8)) return (-1, 0, null);
            int len = h[2] << 8 | h[3];
            if (type < 0) { type = h[0]; status0 = h[1]; }
            var body = new byte[Math.Max(0, len - 8)];
            if (!ReadFull(body, body.Length)) return (-1, 0, null);
            ms.Write(body);
            if ((h[1] & 0x01) != 0) return (type, status0, ms.ToArray());
        }
    }

    void Send(int type, byte[] data)
    {
        int max = packetSize - 8, off = 0;
        do
        {
            int n = Math.Min(max, data.Length - off); bool last = off + n >= data.Length;
            var h = new byte[] { (byte)type, (byte)(last ? 1 : 0), (byte)((n + 8) >> 8), (byte)(n + 8), 0, 0x33, ++pid, 0 };
            s.Write(h); s.Write(data, off, n); off += n;
        } while (off < data.Length);
        s.Flush();
    }

    void Reply(TokenWriter w) { w.Finish(); Send(4, w.Ms.ToArray()); }

    public void Run()
    {
        try
        {
            while (true)
            {
                var (type, status, data) = ReadMessage();
                if (data == null) return;
                switch (type)
                {
                    case 0x12: Prelogin(); break;
                    case 0x10: Login(data); break;
                    case 0x01: case 0x03: case 0x0E: Request(type, status, data); break;
                    case 0x06: { var w = new TokenWriter(); w.B(0xFD); w.U16(0x20); w.U16(0); w.I64(0); Send(4, w.Ms.ToArray()); break; }
                    default: return;
                }
            }
        }
        catch (IOException) { }
        catch (ObjectDisposedException) { }
        catch (Exception e) { Console.Error.WriteLine("connection error: " + e); }
        finally { sess?.Dispose(); s.Close(); }
    }

    void Prelogin()
    {
        var w = new TokenWriter();
        (int tok, byte[] val)[] opts = { (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, Array.Empty<byte>()), (4, new byte[] { 0 }) };
        int off = opts.Length * 5 + 1;
        foreach (var (tok, val) in opts) { w.B(tok); w.B(off >> 8); w.B(off); w.B(val.Length >> 8); w.B(val.Length); off += val.Length; }
        w.B(0xFF);
        foreach (var (_, val) in opts) w.Raw(val);
        Send(4, w.Ms.ToArray());
    }

    void Login(byte[] d)
    {
        var r = new Reader(d);
        uint ver = BitConverter.ToUInt32(d, 4);
        tdsVersion = ver >= 0x74000004 ? 0x74000004u : ver >= 0x730B0003 ? 0x730B0003u : ver >= 0x730A0003 ? 0x730A0003u : 0x72090002u;
        int psize = BitConverter.ToInt32(d, 8);
        string Str(int at) { int o = BitConverter.ToUInt16(d, at), n = BitConverter.ToUInt16(d, at + 2); return Encoding.Unicode.GetString(d, o, n * 2); }
        // Only the database name is read from LOGIN7. User name and password are never checked,
        // unlike SQL Server, which refuses a bad login with error 18456.
        string dbName = Str(68);
        bool ext = (d[27] & 0x10) != 0;
        var w = new TokenWriter();
        sess = new Session(srv);
        try { sess.Open(dbName); sess.LoginDb = sess.Db.Name; }
        catch (SqlError e) { w.Error(e.Number, e.Message); Send(4, w.Ms.ToArray()); return; }
        packetSize = psize is >= 512 and <= 32767 ? psize : 4096;
        w.Database("master", sess.Db.Name);
        w.Env(7, new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }, Array.Empty<byte>(), true);
        var prog = Encoding.Unicode.GetBytes("Microsoft SQL Server");
        w.B(0xAD); w.U16(1 + 4 + 1 + prog.Length + 4); w.B(1);
        w.B((int)(tdsVersion >> 24)); w.B((int)(tdsVersion >> 16)); w.B((int)(tdsVersion >> 8)); w.B((int)tdsVersion);
        w.B(prog.Length / 2); w.Raw(prog); w.B(15); w.B(0); w.B(0x07); w.B(0xD0);
        // The feature-extension acknowledgement holds only its terminator, so no requested feature
        // is acknowledged.
        if (ext) { w.B(0xAE); w.B(0xFF); }
        w.Env(4, Encoding.Unicode.GetBytes(packetSize.ToString()), Encoding.Unicode.GetBytes("4096"), false);
        w.B(0xFD); w.U16(0); w.U16(0); w.I64(0);
        Send(4, w.Ms.ToArray());
    }

    void Request(int type, int status, byte[] d)
    {
        var w = new TokenWriter { Rpc = type == 0x03 };
        if (sess == null) { w.Error(18456, "Login failed: no LOGIN7 was received."); Reply(w); return; }
        var r = new Reader(d);
        // ALL_HEADERS are skipped unread, so a transaction descriptor sent by the client has no
        // effect.
        if (tdsVersion >= 0x72090002 && d.Length >= 4) { int total = BitConverter.ToInt32(d, 0); if (total >= 4 && total <= d.Length) r.P = total; }
        try
        {
            if ((status & 0x18) != 0) sess.Reset(w);
            if (type == 0x01)
            {
                var sql = Encoding.Unicode.GetString(d, r.P, d.Length - r.P);
                if (log) Console.Error.WriteLine("batch: " + sql);
                sess.Execute(sql, null, w);
            }
            else if (type == 0x0E) Tm(r, w);
            else Rpc(r, w);
        }
        catch (SqlError e) { w.Error(e.Number, e.Message); }
        catch (Exception e) when (e is not IOException) { Console.Error.WriteLine(e); w.Error(50000, "Internal error in the SQL Server stand-in: " + e.Message); }
        Reply(w);
    }

    void Rpc(Reader r, TokenWriter w)
    {
        int nameLen = r.U16(); string proc; int procId = 0;
        if (nameLen == 0xFFFF) { procId = r.U16(); proc = procId == 10 ? "sp_executesql" : "#" + procId; }
        else proc = Encoding.Unicode.GetString(r.Bytes(nameLen * 2));
        r.U16(); // option flags
        var ps = new List<(string name, object val)>();
        while (r.More)
        {
            int b = r.B(); if (b is 0x80 or 0xFF) break; r.P--;
            var name = r.BVar(); r.B(); ps.Add((name.ToLowerInvariant(), r.Param()));
        }
        // Only sp_executesql runs; any other name or ProcID ends in error 2812 where SQL Server
        // would run the procedure.
        if (!proc.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase) && !proc.EndsWith(".sp_executesql", StringComparison.OrdinalIgnoreCase))
            throw new SqlError(2812, $"Could not find stored procedure '{proc}'.");
        if (ps.Count == 0 || ps[0].val is not string sql) throw new SqlError(201, "Procedure or function 'sp_executesql' expects parameter '@statement', which was not supplied.");
        var prms = new Dictionary<string, object>();
        // The second parameter, the declaration list, is skipped, so declared parameter types are
        // not applied as SQL Server applies them.
        for (int i = 2; i < ps.Count; i++) prms[ps[i].name] = ps[i].val;
        if (log) Console.Error.WriteLine("rpc: " + sql + " | " + string.Join(", ", prms.Select(p => p.Key + "=" + p.Value)));
        sess.Execute(sql, prms, w);
    }

    void Tm(Reader r, TokenWriter w)
    {
        int kind = r.U16();
        byte[] id = BitConverter.GetBytes(tranId), none = Array.Empty<byte>();
        switch (kind)
        {
            case 5:
                // A begin inside an open transaction starts nothing nested. One COMMIT then ends
                // everything, where SQL Server would only lower the transaction count.
                if (!sess.InTransaction) sess.Exec("BEGIN");
                id = BitConverter.GetBytes(++tranId); w.Env(8, id, none, true); break;
            case 7: if (sess.InTransaction) sess.Exec("COMMIT"); w.Env(9, none, id, true); break;
            case 8: if (sess.InTransaction) sess.Exec("ROLLBACK"); w.Env(10, none, id, true); break;
            case 0: break;
            // Savepoints and other request kinds are refused with 3971; SQL Server supports them.
            default: throw new SqlError(3971, "This transaction request is not supported by this stand-in.");
        }
        w.Done(-1, 0);
    }
}
