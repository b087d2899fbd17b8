// Stand-in for Microsoft SQL Server, used because SQL Server cannot be had on this machine:
// it speaks TDS to SqlClient and runs the statements on SQLite. This file holds the SQL Server
// built-ins that SQLite lacks (dates, CONVERT styles, '+' semantics) and the T-SQL collation.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

namespace SqlServerStub;

public sealed class TypeSpec
{
    public string Name; public int Len = -2; public int Prec = 18, Scale;
    static readonly ConcurrentDictionary<string, TypeSpec> Cache = new();
    public static TypeSpec Parse(string s) => Cache.GetOrAdd(s, x =>
    {
        var t = new TypeSpec(); int p = x.IndexOf('(');
        t.Name = (p < 0 ? x : x[..p]).Trim().ToLowerInvariant();
        if (p >= 0)
        {
            var a = x[(p + 1)..].TrimEnd(')').Split(',');
            if (a[0].Trim() is "max" or "-1") t.Len = -1; else if (int.TryParse(a[0], out var n)) { t.Len = n; t.Prec = n; }
            if (a.Length > 1 && int.TryParse(a[1], out var sc)) t.Scale = sc;
        }
        if (t.Name is "money") { t.Prec = 19; t.Scale = 4; }
        if (t.Name is "smallmoney") { t.Prec = 10; t.Scale = 4; }
        return t;
    });
    public bool IsText => Name is "char" or "varchar" or "nchar" or "nvarchar" or "text" or "ntext" or "sysname" or "xml" or "uniqueidentifier";
    public bool IsDate => Name is "datetime" or "smalldatetime" or "datetime2" or "date" or "time" or "datetimeoffset";
    public bool IsInt => Name is "int" or "integer" or "bigint" or "smallint" or "tinyint";
    public bool IsDec => Name is "decimal" or "numeric" or "money" or "smallmoney";
}

public static class F
{
    public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
    public const string CanonFmt = "yyyy-MM-dd HH:mm:ss.fff";
    static readonly DateTime Base1900 = new(1900, 1, 1);

    public static Exception Err(int num, string msg) => new Exception("#" + num + "#" + msg);
    static object N(object o) => o is DBNull ? null : o;

    public static bool IsCanon(string s) => s.Length == 23 && s[4] == '-' && s[7] == '-' && s[10] == ' ' && s[13] == ':' && s[16] == ':' && s[19] == '.' && char.IsDigit(s[0]) && char.IsDigit(s[22]);
    public static string Canon(DateTime d) => d.ToString(CanonFmt, Inv);

    static readonly string[] Fmts = {
        "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss",
        "yyyy-MM-ddTHH:mm", "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyyMMdd HH:mm", "yyyyMMdd HH:mm:ss.FFF", "yyyy/MM/dd", "yyyy/MM/dd HH:mm:ss", "yyyy/MM/dd HH:mm",
        "yyyy/MM/dd HH:mm:ss.FFF", "yyyy.MM.dd", "yyyy.MM.dd HH:mm:ss", "yyyy-M-d", "yyyy-M-d H:m:s", "yyyy-M-d H:m", "yyyy/M/d", "yyyy/M/d H:m:s", "yyyy/M/d H:m",
        "M/d/yyyy", "M/d/yyyy H:m:s", "M/d/yyyy H:m", "M/d/yyyy h:m:s tt", "M/d/yyyy h:m tt", "M-d-yyyy", "M.d.yyyy", "HH:mm:ss.FFFFFFF", "HH:mm:ss", "HH:mm", "H:m:s", "H:m",
        "MMM d yyyy h:mmtt", "MMM d yyyy", "d MMM yyyy", "d MMM yyyy HH:mm:ss", "d MMM yyyy HH:mm:ss:fff", "MMM d yyyy h:mm:ss:ffftt", "MMMM d, yyyy", "MMM d, yyyy",
        "yyyy-MM-ddTHH:mm:ss.FFFFFFFzzz", "yyyy-MM-ddTHH:mm:ssZ", "yyyy-MM-dd HH:mm:ss.FFFFFFF zzz", "yyyy" };

    public static bool TryDate(object v, out DateTime d, int? style = null)
    {
        d = default; v = N(v);
        switch (v)
        {
            case null: return false;
            case long l: if (l < -53690 || l > 2958463) return false; d = Base1900.AddDays(l); return true;
            case double x: if (x < -53690 || x > 2958463) return false; d = Base1900.AddDays(x); return true;
            case string s:
                s = s.Trim();
                if (IsCanon(s) && DateTime.TryParseExact(s, CanonFmt, Inv, DateTimeStyles.None, out d)) return true;
                if (s.Length == 0) { d = Base1900; return true; }
                if (style is 103 or 104 or 105 or 3 or 4 or 5 or 113 or 13 or 131)
                {
                    var m = Regex.Match(s, @"^(\d{1,2})[/.\-](\d{1,2})[/.\-](\d{2,4})(?:\s+(\d{1,2}):(\d{2})(?::(\d{2}))?)?$");
                    if (m.Success)
                    {
                        int y = int.Parse(m.Groups[3].Value); if (y < 100) y += y < 50 ? 2000 : 1900;
                        try { d = new DateTime(y, int.Parse(m.Groups[2].Value), int.Parse(m.Groups[1].Value)); } catch { return false; }
                        if (m.Groups[4].Success) d = d.AddHours(int.Parse(m.Groups[4].Value)).AddMinutes(int.Parse(m.Groups[5].Value)).AddSeconds(m.Groups[6].Success ? int.Parse(m.Groups[6].Value) : 0);
                        return true;
                    }
                }
                if (s.Length < 4 || !(char.IsDigit(s[0]) || char.IsLetter(s[0]))) return false;
                if (DateTime.TryParseExact(s, Fmts, Inv, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault, out d)
                    || (char.IsLetter(s[0]) && DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces | DateTimeStyles.NoCurrentDateDefault, out d)))
                {
                    if (d.Year == 1 && d.Month == 1 && d.Day == 1) d = Base1900 + d.TimeOfDay;
                    return true;
                }
                return false;
        }
        return false;
    }

    public static DateTime Date(object v)
    {
        if (TryDate(v, out var d)) return d;
        throw Err(241, "Conversion failed when converting date and/or time from character string.");
    }

    /// <summary>Normalizes a value stored into / converted to a date-family type: canonical text.</summary>
    public static object Norm(string kind, object v, int? style = null)
    {
        v = N(v); if (v == null) return null;
        var ts = TypeSpec.Parse(kind); kind = ts.Name;
        if (kind == "bit") return Bit(v);
        if (!ts.IsDate) return v is long or double && !ts.IsDec && !ts.IsInt ? v : Convert_(TypeText(ts), v, null, null);
        if (!TryDate(v, out var d, style))
            throw Err(241, "Conversion failed when converting date and/or time from character string.");
        switch (kind)
        {
            case "date": return Canon(d.Date);
            case "time": return d.TimeOfDay.Ticks % TimeSpan.TicksPerSecond == 0 ? d.ToString("HH:mm:ss", Inv) : d.ToString("HH:mm:ss.fffffff", Inv);
            case "smalldatetime": d = new DateTime(d.Year, d.Month, d.Day, d.Hour, d.Minute, 0).AddMinutes(d.Second >= 30 ? 1 : 0); return Canon(d);
            case "datetime":
                if (d.Year < 1753) throw Err(242, "The conversion of a varchar data type to a datetime data type resulted in an out-of-range value.");
                // Milliseconds are kept exactly as parsed here, whereas SQL Server's datetime
                // rounds the fraction to steps of .000, .003 or .007 seconds.
                return Canon(d);
            // datetime2 and datetimeoffset end up in the same millisecond text here, so any digits
            // past the third and any offset are lost, whereas SQL Server's datetime2 keeps up to
            // seven fractional digits and datetimeoffset keeps the offset.
            default: return Canon(d);
        }
    }

    static string TypeText(TypeSpec t) => t.IsDec ? $"{t.Name}({t.Prec},{t.Scale})" : t.Name;

    static object Bit(object v) => v switch
    {
        long l => l != 0 ? 1L : 0L,
        double x => x != 0 ? 1L : 0L,
        string s when s.Trim().Equals("true", StringComparison.OrdinalIgnoreCase) => 1L,
        string s when s.Trim().Equals("false", StringComparison.OrdinalIgnoreCase) => 0L,
        string s when double.TryParse(s, NumberStyles.Float, Inv, out var x) => x != 0 ? 1L : 0L,
        _ => throw Err(245, $"Conversion failed when converting the varchar value '{v}' to data type bit."),
    };

    static object Num(object v, string target = "int")
    {
        switch (v)
        {
            case long or double: return v;
            case byte[] b: return (long)b.Length;
            case string s:
                s = s.Trim();
                if (long.TryParse(s, NumberStyles.AllowLeadingSign, Inv, out var l)) return l;
                if (double.TryParse(s, NumberStyles.Float, Inv, out var x)) return x;
                if (s.Length == 0) return 0L;
                throw Err(245, $"Conversion failed when converting the varchar value '{s}' to data type {target}.");
        }
        throw Err(245, $"Conversion failed when converting the value to data type {target}.");
    }
    static double Dbl(object v) => Num(v) is long l ? l : (double)Num(v);

    /// <summary>SQL Server '+': strings concatenate, anything numeric adds (strings converted), datetime + number adds days.</summary>
    public static object Add(object a, object b)
    {
        a = N(a); b = N(b);
        if (a == null || b == null) return null;
        if (a is string sa && b is string sb) return sa + sb;
        if (a is byte[] ba && b is byte[] bb) return ba.Concat(bb).ToArray();
        if (a is string da && IsCanon(da) && b is long or double) return Canon(Date(da).AddDays(Dbl(b)));
        if (b is string db && IsCanon(db) && a is long or double) return Canon(Date(db).AddDays(Dbl(a)));
        var x = Num(a); var y = Num(b);
        if (x is long lx && y is long ly) { try { return checked(lx + ly); } catch (OverflowException) { return (double)lx + ly; } }
        return Dbl(x) + Dbl(y);
    }

    public static string Str(object v) => v switch
    {
        null => null,
        string s => s,
        long l => l.ToString(Inv),
        double d => FloatStr(d),
        byte[] b => Encoding.Latin1.GetString(b),
        _ => Convert.ToString(v, Inv),
    };

    /// <summary>SQL Server's float-to-varchar style 0: at most 6 significant digits.</summary>
    public static string FloatStr(double d)
    {
        if (d == Math.Floor(d) && Math.Abs(d) < 1e15 && Math.Abs(d) < 1e6) return ((long)d).ToString(Inv);
        var s = d.ToString("G6", Inv);
        var m = Regex.Match(s, @"E([+-])(\d+)$");
        if (m.Success) s = s[..m.Index] + "e" + m.Groups[1].Value + m.Groups[2].Value.PadLeft(3, '0');
        return s;
    }

    static readonly Dictionary<int, string> Styles = new()
    {
        [1] = "MM/dd/yy", [2] = "yy.MM.dd", [3] = "dd/MM/yy", [4] = "dd.MM.yy", [5] = "dd-MM-yy", [6] = "dd MMM yy", [7] = "MMM dd, yy", [8] = "HH:mm:ss",
        [10] = "MM-dd-yy", [11] = "yy/MM/dd", [12] = "yyMMdd", [101] = "MM/dd/yyyy", [102] = "yyyy.MM.dd", [103] = "dd/MM/yyyy", [104] = "dd.MM.yyyy",
        [105] = "dd-MM-yyyy", [106] = "dd MMM yyyy", [107] = "MMM dd, yyyy", [108] = "HH:mm:ss", [110] = "MM-dd-yyyy", [111] = "yyyy/MM/dd",
        [112] = "yyyyMMdd", [13] = "dd MMM yyyy HH:mm:ss:fff", [113] = "dd MMM yyyy HH:mm:ss:fff", [14] = "HH:mm:ss:fff", [114] = "HH:mm:ss:fff",
        [20] = "yyyy-MM-dd HH:mm:ss", [120] = "yyyy-MM-dd HH:mm:ss", [21] = "yyyy-MM-dd HH:mm:ss.fff", [121] = "yyyy-MM-dd HH:mm:ss.fff",
        [25] = "yyyy-MM-dd HH:mm:ss.fff", [23] = "yyyy-MM-dd", [24] = "HH:mm:ss", [126] = "yyyy-MM-ddTHH:mm:ss.fff", [127] = "yyyy-MM-ddTHH:mm:ss.fff",
    };

    public static string FormatDate(DateTime d, int style, string src)
    {
        if (src == "date" && style is 0 or 100 or 20 or 120 or 21 or 121 or 25 or 126 or 127) return d.ToString("yyyy-MM-dd", Inv);
        if (src == "time" && style is 0 or 100) return d.ToString("HH:mm:ss.fffffff", Inv);
        string h12 = (d.Hour % 12 == 0 ? 12 : d.Hour % 12).ToString().PadLeft(2), ampm = d.Hour < 12 ? "AM" : "PM";
        switch (style)
        {
            case 0: case 100: return $"{d.ToString("MMM", Inv)} {d.Day,2} {d.Year} {h12}:{d.Minute:00}{ampm}";
            case 9: case 109: return $"{d.ToString("MMM", Inv)} {d.Day,2} {d.Year} {h12}:{d.Minute:00}:{d.Second:00}:{d.Millisecond:000}{ampm}";
            case 22: return d.ToString("MM/dd/yy", Inv) + $" {h12}:{d.Minute:00}:{d.Second:00} {ampm}";
            case 126: case 127: return d.ToString(d.Millisecond == 0 ? "yyyy-MM-ddTHH:mm:ss" : "yyyy-MM-ddTHH:mm:ss.fff", Inv);
        }
        if (Styles.TryGetValue(style, out var f)) return d.ToString(f, Inv);
        throw Err(281, $"{style} is not a valid style number when converting from datetime to a character string.");
    }

    static decimal Dec(object v, TypeSpec t)
    {
        try
        {
            decimal m = v switch { long l => l, double d => (decimal)d, _ => Num(v, "numeric") is long l2 ? l2 : (decimal)(double)Num(v, "numeric") };
            return Math.Round(m, Math.Min(t.Scale, 28), MidpointRounding.AwayFromZero);
        }
        catch (OverflowException) { throw Err(8115, "Arithmetic overflow error converting expression to data type numeric."); }
    }

    public static object Convert_(object ty, object v, object style, object src)
    {
        v = N(v); if (v == null) return null;
        var t = TypeSpec.Parse((string)ty); var st = N(style) is long sl ? (int?)sl : null; var srcT = N(src) as string;
        var s0 = srcT == null ? null : TypeSpec.Parse(srcT);
        if (t.IsInt)
        {
            if (v is string ds && IsCanon(ds)) return (long)(Date(ds) - Base1900).TotalDays;
            // A string such as '1.5' becomes a double and is truncated to 1 here, whereas SQL
            // Server rejects it with error 245. A whole number outside the 32-bit range also comes
            // back as a long, whereas converting it to int in SQL Server fails with error 8115.
            var n = Num(v, t.Name);
            if (n is long l) return l;
            try { return checked((long)Math.Truncate((double)n)); } catch (OverflowException) { throw Err(8115, "Arithmetic overflow error converting expression to data type int."); }
        }
        if (t.Name == "bit") return Bit(v);
        if (t.Name is "float" or "real")
        {
            if (v is string s && !double.TryParse(s.Trim(), NumberStyles.Float, Inv, out _) && s.Trim().Length > 0)
                throw Err(8114, $"Error converting data type varchar to {t.Name}.");
            return Dbl(v);
        }
        if (t.IsDec)
        {
            if (v is string s && s.Trim().Length > 0 && !double.TryParse(s.Trim(), NumberStyles.Float, Inv, out _))
                throw Err(8114, "Error converting data type varchar to numeric.");
            var d = Dec(v, t); return t.Scale == 0 ? (object)(long)d : (double)d;
        }
        if (t.IsDate) return Norm(t.Name, v, st);
        if (t.IsText)
        {
            string r;
            if (v is long l) r = s0 != null && s0.IsDec && s0.Scale > 0 ? ((decimal)l).ToString("F" + s0.Scale, Inv) : l.ToString(Inv);
            else if (v is double d) r = s0 != null && s0.IsDec ? Math.Round((decimal)d, s0.Scale, MidpointRounding.AwayFromZero).ToString("F" + s0.Scale, Inv)
                    : s0 != null && s0.IsInt ? ((long)d).ToString(Inv) : FloatStr(d);
            else if (v is string s && (s0 == null ? IsCanon(s) : s0.IsDate) && TryDate(s, out var dt)) r = FormatDate(dt, st ?? 0, s0?.Name);
            else r = Str(v);
            int len = t.Len == -2 ? 30 : t.Len;
            if (len > 0 && r.Length > len) r = r[..len];
            if (len > 0 && t.Name is "char" or "nchar" && r.Length < len) r = r.PadRight(len);
            return r;
        }
        if (t.Name is "varbinary" or "binary" or "image") return v is byte[] ? v : Encoding.Latin1.GetBytes(Str(v));
        throw Err(243, $"Type {t.Name} is not a defined system type.");
    }

    static DateTime Add(string part, long n, DateTime d) => part switch
    {
        "year" or "yy" or "yyyy" => d.AddYears((int)n),
        "quarter" or "qq" or "q" => d.AddMonths((int)n * 3),
        "month" or "mm" or "m" => d.AddMonths((int)n),
        "dayofyear" or "dy" or "y" or "day" or "dd" or "d" or "weekday" or "dw" or "w" => d.AddDays(n),
        "week" or "wk" or "ww" => d.AddDays(7 * n),
        "hour" or "hh" => d.AddHours(n),
        "minute" or "mi" or "n" => d.AddMinutes(n),
        "second" or "ss" or "s" => d.AddSeconds(n),
        "millisecond" or "ms" => d.AddMilliseconds(n),
        _ => throw Err(155, $"'{part}' is not a recognized dateadd option."),
    };

    /// <summary>
    /// The week and weekday parts always count Sunday as the first day. SQL Server changes both
    /// results with SET DATEFIRST.
    /// </summary>
    public static long Part(string part, DateTime d) => part switch
    {
        "year" or "yy" or "yyyy" => d.Year,
        "quarter" or "qq" or "q" => (d.Month - 1) / 3 + 1,
        "month" or "mm" or "m" => d.Month,
        "dayofyear" or "dy" or "y" => d.DayOfYear,
        "day" or "dd" or "d" => d.Day,
        "week" or "wk" or "ww" => (d.DayOfYear - 1 + (int)new DateTime(d.Year, 1, 1).DayOfWeek) / 7 + 1,
        "weekday" or "dw" or "w" => (int)d.DayOfWeek + 1,
        "hour" or "hh" => d.Hour,
        "minute" or "mi" or "n" => d.Minute,
        "second" or "ss" or "s" => d.Second,
        "millisecond" or "ms" => d.Millisecond,
        "iso_week" or "isowk" or "isoww" => ISOWeek.GetWeekOfYear(d),
        _ => throw Err(155, $"'{part}' is not a recognized datepart option."),
    };

    static long Diff(string part, DateTime a, DateTime b)
    {
        long Floor(double x) => (long)Math.Floor(x);
        switch (part)
        {
            case "year": case "yy": case "yyyy": return b.Year - a.Year;
            case "quarter": case "qq": case "q": return (b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3;
            case "month": case "mm": case "m": return (b.Year - a.Year) * 12 + b.Month - a.Month;
            case "day": case "dd": case "d": case "dayofyear": case "dy": case "y": case "weekday": case "dw": case "w": return (long)(b.Date - a.Date).TotalDays;
            case "week": case "wk": case "ww": { var s = new DateTime(1899, 12, 31); return Floor((b.Date - s).TotalDays / 7) - Floor((a.Date - s).TotalDays / 7); }
            case "hour": case "hh": return Floor((b - DateTime.MinValue).TotalHours) - Floor((a - DateTime.MinValue).TotalHours);
            case "minute": case "mi": case "n": return Floor((b - DateTime.MinValue).TotalMinutes) - Floor((a - DateTime.MinValue).TotalMinutes);
            case "second": case "ss": case "s": return Floor((b - DateTime.MinValue).TotalSeconds) - Floor((a - DateTime.MinValue).TotalSeconds);
            case "millisecond": case "ms": return (long)(b - a).TotalMilliseconds;
        }
        throw Err(155, $"'{part}' is not a recognized datediff option.");
    }

    /// <summary>Collation TSQL: case-insensitive, trailing spaces ignored; a date string compared with a stored
    /// datetime compares as a datetime (SQL Server converts the string implicitly).</summary>
    public static int Collate(string a, string b)
    {
        a ??= ""; b ??= "";
        int la = a.Length, lb = b.Length;
        while (la > 0 && a[la - 1] == ' ') la--;
        while (lb > 0 && b[lb - 1] == ' ') lb--;
        if (la != lb && la > 0 && lb > 0 && char.IsDigit(a[0]) && char.IsDigit(b[0]))
        {
            bool ca = IsCanon(a), cb = IsCanon(b);
            if (ca && !cb && TryDate(b, out var db) && b.Length >= 6) { b = Canon(db); lb = 23; }
            else if (cb && !ca && TryDate(a, out var da) && a.Length >= 6) { a = Canon(da); la = 23; }
        }
        // Characters are compared by ordinal code point after case folding. The SQL Server
        // case-insensitive collations sort linguistically instead, so punctuation such as '_' can
        // order differently against letters.
        return a.AsSpan(0, la).CompareTo(b.AsSpan(0, lb), StringComparison.OrdinalIgnoreCase);
    }

    static string S(object o) => Str(N(o));
    static long L(object o) => Num(N(o)) is long l ? l : (long)(double)Num(N(o));

    public static void Register(SqliteConnection c)
    {
        c.CreateCollation("TSQL", Collate);
        c.CreateFunction("tsql_add", (object a, object b) => Add(a, b), true);
        c.CreateFunction("tsql_norm", (object k, object v) => Norm((string)k, v), true);
        c.CreateFunction("tsql_convert", (object t, object v, object st, object src) => Convert_(t, v, st, src), true);
        c.CreateFunction("tsql_tryconvert", (object t, object v, object st, object src) => { try { return Convert_(t, v, st, src); } catch { return null; } }, true);
        c.CreateFunction("tsql_dateadd", (object p, object n, object d) => N(n) == null || N(d) == null ? null : Canon(Add((string)p, (long)Math.Truncate(Dbl(N(n))), Date(N(d)))), true);
        c.CreateFunction("tsql_datediff", (object p, object a, object b) => N(a) == null || N(b) == null ? null : (object)Diff((string)p, Date(N(a)), Date(N(b))), true);
        c.CreateFunction("tsql_datepart", (object p, object d) => N(d) == null ? null : (object)Part((string)p, Date(N(d))), true);
        c.CreateFunction("tsql_datename", (object p, object d) =>
        {
            if (N(d) == null) return null; var dt = Date(N(d)); var ps = (string)p;
            return ps is "month" or "mm" or "m" ? dt.ToString("MMMM", Inv) : ps is "weekday" or "dw" or "w" ? dt.DayOfWeek.ToString() : Part(ps, dt).ToString(Inv);
        }, true);
        c.CreateFunction("tsql_eomonth", (object d) => N(d) == null ? null : Canon(new DateTime(Date(N(d)).Year, Date(N(d)).Month, 1).AddMonths(1).AddDays(-1)), true);
        c.CreateFunction("tsql_len", (object s) => S(s) is string x ? (object)(long)x.TrimEnd(' ').Length : null, true);
        // A negative length gives an empty string here, whereas SQL Server's LEFT and RIGHT raise
        // an invalid length parameter error.
        c.CreateFunction("tsql_left", (object s, object n) => S(s) is string x && N(n) != null ? x[..(int)Math.Clamp(L(n), 0, x.Length)] : null, true);
        c.CreateFunction("tsql_right", (object s, object n) => S(s) is string x && N(n) != null ? x[(x.Length - (int)Math.Clamp(L(n), 0, x.Length))..] : null, true);
        c.CreateFunction("tsql_charindex", (object[] a) =>
        {
            if (a.Length < 2 || S(a[0]) is not string f || S(a[1]) is not string h) return (object)null;
            int st = a.Length > 2 && N(a[2]) != null ? (int)Math.Max(1, L(a[2])) : 1;
            if (f.Length == 0 || st > h.Length) return 0L;
            return (long)(h.IndexOf(f, st - 1, StringComparison.OrdinalIgnoreCase) + 1);
        });
        c.CreateFunction("tsql_replace", (object s, object f, object r) =>
            S(s) is string x && S(f) is string y && S(r) is string z ? (y.Length == 0 ? x : x.Replace(y, z, StringComparison.OrdinalIgnoreCase)) : null, true);
        c.CreateFunction("tsql_newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), false);
        c.CreateFunction("tsql_replicate", (object s, object n) => S(s) is string x && N(n) != null && L(n) >= 0 ? string.Concat(Enumerable.Repeat(x, (int)L(n))) : null, true);
        // Only text that parses as a plain number gives 1. A lone '$', '+' or '-' gives 0 here,
        // whereas SQL Server's ISNUMERIC returns 1 for it.
        c.CreateFunction("tsql_isnumeric", (object s) => N(s) is long or double ? 1L : S(s) is string x && double.TryParse(x.Trim(), NumberStyles.Float | NumberStyles.AllowThousands, Inv, out _) ? 1L : 0L, true);
        c.CreateFunction("tsql_reverse", (object s) => S(s) is string x ? new string(x.Reverse().ToArray()) : null, true);
        c.CreateFunction("tsql_square", (object s) => N(s) == null ? null : (object)(Dbl(N(s)) * Dbl(N(s))), true);
        c.CreateFunction("tsql_round", (object x, object n, object f) =>
        {
            if (N(x) == null) return null; var d = (decimal)Dbl(N(x)); int k = (int)L(n); var p = (decimal)Math.Pow(10, k);
            var r = L(f) != 0 ? Math.Truncate(d * p) / p : Math.Round(d * p, MidpointRounding.AwayFromZero) / p;
            return N(x) is long ? (object)(long)r : (double)r;
        }, true);
        c.CreateFunction("tsql_str", (object[] a) =>
        {
            if (a.Length == 0 || N(a[0]) == null) return null;
            int len = a.Length > 1 ? (int)L(a[1]) : 10, dec = a.Length > 2 ? (int)L(a[2]) : 0;
            var s = Math.Round((decimal)Dbl(N(a[0])), dec, MidpointRounding.AwayFromZero).ToString("F" + dec, Inv);
            return (object)(s.Length > len ? new string('*', len) : s.PadLeft(len));
        });
        c.CreateFunction("tsql_format", (object[] a) =>
        {
            if (a.Length < 2 || N(a[0]) == null) return null;
            var ci = a.Length > 2 && S(a[2]) is string cn ? CultureInfo.GetCultureInfo(cn) : CultureInfo.GetCultureInfo("en-US");
            var fmt = S(a[1]);
            return (object)(N(a[0]) switch
            {
                long l => l.ToString(fmt, ci),
                double d => d.ToString(fmt, ci),
                string s when TryDate(s, out var dt) => dt.ToString(fmt, ci),
                var o => Str(o),
            });
        });
        c.CreateFunction("tsql_patindex", (object p, object s) =>
        {   // LIKE pattern -> regex; position of the first match of the pattern's core
            if (S(p) is not string pat || S(s) is not string x) return null;
            var core = Regex.Replace(pat.Trim('%'), @"%|_|\[[^\]]*\]|[^%_\[]+", m => m.Value == "%" ? ".*" : m.Value == "_" ? "." : m.Value[0] == '[' ? m.Value : Regex.Escape(m.Value));
            var rx = (pat.StartsWith("%") ? "" : "^") + core + (pat.EndsWith("%") ? "" : "$");
            var mt = Regex.Match(x, rx, RegexOptions.IgnoreCase | RegexOptions.Singleline);
            return (object)(long)(mt.Success ? mt.Index + 1 : 0);
        }, true);
        c.CreateFunction("tsql_objname", (object s) => S(s) is string x ? x.Split('.')[^1].Trim('[', ']', '"') : null, true);
    }
}
