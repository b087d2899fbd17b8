// Stand-in for Microsoft SQL Server, used because SQL Server cannot be had on this machine:
// it speaks TDS to SqlClient and runs the statements on SQLite. This file turns T-SQL text into
// tokens (with parenthesised groups and CASE...END nodes) and rewrites them into SQLite SQL.
using System.Globalization;
using System.Text;

namespace SqlServerStub;

public enum K { Word, Quoted, Name, Str, Num, Var, Op, Group, Case, Raw }

public sealed class Tok
{
    public K Kind; public string S; public List<string> Parts; public List<Tok> Kids; public int Start, End;
    public Tok(K k, string s = null) { Kind = k; S = s; }
    public bool Is(string w) => Kind == K.Word && string.Equals(S, w, StringComparison.OrdinalIgnoreCase);
    public bool IsOp(string o) => Kind == K.Op && S == o;
    public string U => Kind == K.Word ? S.ToUpperInvariant() : "";
    /// <summary>Last part of an identifier-like token (Word, Quoted, Name), else null.</summary>
    public string Ident => Kind == K.Name ? Parts[^1] : (Kind == K.Quoted || (Kind == K.Word && !Lexer.Keywords.Contains(S))) ? S : null;
    public static Tok Group(List<Tok> kids) => new Tok(K.Group) { Kids = kids };
    public static Tok Raw(string s) => new Tok(K.Raw, s);
    public static Tok Str(string s) => new Tok(K.Str, s);
    public static Tok Call(string fn, params List<Tok>[] args)
    {
        var kids = new List<Tok>();
        foreach (var a in args) { if (kids.Count > 0) kids.Add(new Tok(K.Op, ",")); kids.AddRange(a); }
        return new Tok(K.Raw, fn) { Kids = kids };
    }
}

public sealed class SqlError : Exception
{
    public int Number;
    public SqlError(int number, string msg) : base(msg) { Number = number; }
}

public static class Lexer
{
    public static readonly HashSet<string> Keywords = new(StringComparer.OrdinalIgnoreCase) {
        "SELECT","FROM","WHERE","AND","OR","NOT","AS","ON","JOIN","INNER","LEFT","RIGHT","FULL","OUTER","CROSS","GROUP","BY",
        "ORDER","HAVING","ASC","DESC","UNION","ALL","EXCEPT","INTERSECT","DISTINCT","TOP","INSERT","INTO","VALUES","UPDATE","SET",
        "DELETE","CREATE","TABLE","VIEW","INDEX","UNIQUE","PRIMARY","KEY","DROP","ALTER","ADD","CONSTRAINT","DEFAULT","NULL","IS",
        "IN","EXISTS","BETWEEN","LIKE","CASE","WHEN","THEN","ELSE","END","OVER","PARTITION","WITH","COLLATE","ESCAPE","IF","PERCENT",
        "USE","DECLARE","BEGIN","COMMIT","ROLLBACK","TRAN","TRANSACTION","FOREIGN","REFERENCES","CHECK","CLUSTERED","NONCLUSTERED",
        "IDENTITY","EXEC","EXECUTE","RETURN","RETURNS","FUNCTION","TRUNCATE","APPLY","PROCEDURE","PROC","PRINT","GO","ROWS","RANGE",
        "PRECEDING","FOLLOWING","UNBOUNDED","CURRENT","ROW","OPTION","RECURSIVE","LIMIT","OFFSET","FETCH","NEXT","ONLY" };

    public static List<Tok> Lex(string s)
    {
        var r = new List<Tok>(); int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i]; int st = i;
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*')
            {
                int depth = 0;
                while (i < n)
                {
                    if (s[i] == '/' && i + 1 < n && s[i + 1] == '*') { depth++; i += 2; }
                    else if (s[i] == '*' && i + 1 < n && s[i + 1] == '/') { depth--; i += 2; if (depth == 0) break; }
                    else i++;
                }
                continue;
            }
            Tok t;
            if (c == '\'' || ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\''))
            {
                if (c != '\'') i++;
                var sb = new StringBuilder(); i++;
                while (true)
                {
                    if (i >= n) throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.");
                    if (s[i] == '\'') { if (i + 1 < n && s[i + 1] == '\'') { sb.Append('\''); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                t = new Tok(K.Str, sb.ToString());
            }
            else if (c == '[' || c == '"')
            {
                char close = c == '[' ? ']' : '"'; var sb = new StringBuilder(); i++;
                while (true)
                {
                    if (i >= n) throw new SqlError(105, "Unclosed quotation mark after the character string '" + sb + "'.");
                    if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                t = new Tok(K.Quoted, sb.ToString());
            }
            else if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
                {
                    i += 2; while (i < n && Uri.IsHexDigit(s[i])) i++;
                    var hex = s.Substring(st + 2, i - st - 2); if (hex.Length % 2 == 1) hex = "0" + hex;
                    t = new Tok(K.Raw, "X'" + hex + "'");
                }
                else
                {
                    while (i < n && char.IsDigit(s[i])) i++;
                    if (i < n && s[i] == '.') { i++; while (i < n && char.IsDigit(s[i])) i++; }
                    if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || ((s[i + 1] == '+' || s[i + 1] == '-') && i + 2 < n && char.IsDigit(s[i + 2]))))
                    { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                    t = new Tok(K.Num, s.Substring(st, i - st));
                }
            }
            else if (c == '@')
            {
                i++; if (i < n && s[i] == '@') i++;
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$' || s[i] == '@')) i++;
                t = new Tok(K.Var, s.Substring(st, i - st).ToLowerInvariant());
            }
            else if (char.IsLetter(c) || c == '_' || c == '#')
            {
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#' || s[i] == '$' || s[i] == '@')) i++;
                t = new Tok(K.Word, s.Substring(st, i - st));
            }
            else
            {
                string two = i + 1 < n ? s.Substring(i, 2) : "";
                if (two is "<>" or "!=" or "<=" or ">=" or "!<" or "!>" or "||" or "+=" or "-=" or "*=" or "/=") { t = new Tok(K.Op, two); i += 2; }
                else if ("(),.;+-*/%=<>&|^~!".IndexOf(c) >= 0) { t = new Tok(K.Op, c.ToString()); i++; }
                else throw new SqlError(102, $"Incorrect syntax near '{c}'.");
            }
            t.Start = st; t.End = i; r.Add(t);
        }
        return r;
    }

    /// <summary>Lexes and builds the tree: groups for (...), CASE...END nodes, dotted names.</summary>
    public static List<Tok> Parse(string s)
    {
        var flat = Lex(s); int i = 0;
        var res = Build(flat, ref i, null);
        if (i < flat.Count) throw new SqlError(102, $"Incorrect syntax near '{flat[i].S}'.");
        return res;
    }

    static List<Tok> Build(List<Tok> f, ref int i, string until)
    {
        var o = new List<Tok>();
        while (i < f.Count)
        {
            var t = f[i];
            if (until == ")" && t.IsOp(")")) return o;
            if (until == "END" && t.Is("END")) return o;
            if (t.IsOp(")")) return o;
            if (t.IsOp("("))
            {
                int st = t.Start; i++;
                var g = Tok.Group(Build(f, ref i, ")"));
                if (i >= f.Count) throw new SqlError(102, "Incorrect syntax near '('.");
                g.Start = st; g.End = f[i].End; i++; o.Add(g); continue;
            }
            if (t.Is("CASE"))
            {
                i++; var c = new Tok(K.Case) { Kids = Build(f, ref i, "END"), Start = t.Start };
                if (i >= f.Count) throw new SqlError(102, "Incorrect syntax near 'CASE'.");
                c.End = f[i].End; i++; o.Add(c); continue;
            }
            if ((t.Kind == K.Word || t.Kind == K.Quoted) && i + 1 < f.Count && f[i + 1].IsOp("."))
            {
                var parts = new List<string> { t.S }; int st = t.Start;
                while (i + 1 < f.Count && f[i + 1].IsOp("."))
                {
                    i++;
                    if (i + 1 < f.Count && f[i + 1].IsOp(".")) { parts.Add(""); continue; }
                    if (i + 1 < f.Count && (f[i + 1].Kind == K.Word || f[i + 1].Kind == K.Quoted)) { parts.Add(f[i + 1].S); i++; }
                    else if (i + 1 < f.Count && f[i + 1].IsOp("*")) { parts.Add("*"); i++; }
                    else throw new SqlError(102, "Incorrect syntax near '.'.");
                }
                o.Add(new Tok(K.Name) { Parts = parts, Start = st, End = f[i].End }); i++; continue;
            }
            o.Add(t); i++;
        }
        return o;
    }

    public static string Q(string id) => "\"" + id.Replace("\"", "\"\"") + "\"";
    public static string Lit(string s) => "'" + s.Replace("'", "''") + "'";

    public static string Emit(List<Tok> ts)
    {
        var sb = new StringBuilder();
        foreach (var t in ts) { if (sb.Length > 0) sb.Append(' '); Emit(t, sb); }
        return sb.ToString();
    }

    static void Emit(Tok t, StringBuilder sb)
    {
        switch (t.Kind)
        {
            case K.Word: sb.Append(Keywords.Contains(t.S) ? t.S.ToUpperInvariant() : t.S.Equals("rowid", StringComparison.OrdinalIgnoreCase) ? "rowid" : Q(t.S)); break;
            case K.Quoted: sb.Append(Q(t.S)); break;
            case K.Name: sb.Append(string.Join(".", t.Parts.Select(p => p == "*" ? "*" : p.Equals("rowid", StringComparison.OrdinalIgnoreCase) ? "rowid" : Q(p)))); break;
            case K.Str: sb.Append(Lit(t.S)); break;
            case K.Num: case K.Op: case K.Var: sb.Append(t.S); break;
            case K.Group: sb.Append('(').Append(Emit(t.Kids)).Append(')'); break;
            case K.Case: sb.Append("CASE ").Append(Emit(t.Kids)).Append(" END"); break;
            case K.Raw: sb.Append(t.S); if (t.Kids != null) sb.Append('(').Append(Emit(t.Kids)).Append(')'); break;
        }
    }

    /// <summary>Splits a token list at top-level commas.</summary>
    public static List<List<Tok>> SplitComma(List<Tok> ts)
    {
        var r = new List<List<Tok>> { new() };
        foreach (var t in ts) if (t.IsOp(",")) r.Add(new()); else r[^1].Add(t);
        if (r.Count == 1 && r[0].Count == 0) r.Clear();
        return r;
    }

    public static int Find(List<Tok> ts, string word, int from = 0)
    {
        for (int i = from; i < ts.Count; i++) if (ts[i].Is(word)) return i;
        return -1;
    }

    /// <summary>Type text from tokens like: varchar ( 10 ) / decimal(18,2) / nvarchar(max).</summary>
    public static string TypeText(List<Tok> ts, int i, out int next)
    {
        var name = ts[i].Kind == K.Quoted ? ts[i].S : ts[i].S; next = i + 1;
        if (ts[i].Kind == K.Name) name = ts[i].Parts[^1];
        if (next < ts.Count && ts[next].Is("VARYING")) next++;
        if (next < ts.Count && ts[next].Kind == K.Group)
        {
            name += "(" + string.Join(",", ts[next].Kids.Where(k => !k.IsOp(",")).Select(k => k.S.ToLowerInvariant())) + ")";
            next++;
        }
        return name.ToLowerInvariant();
    }
}

/// <summary>Per-statement T-SQL → SQLite rewriting of expressions and queries.</summary>
public sealed class Rewriter
{
    readonly Schema sc;
    readonly HashSet<string> stmtTables = new(StringComparer.OrdinalIgnoreCase);
    public string DbName;

    public Rewriter(Schema schema, string dbName) { sc = schema; DbName = dbName; }

    /// <summary>
    /// DATALENGTH maps to SQLite length(), which counts characters for text. SQL Server counts
    /// bytes, so DATALENGTH(N'ab') gives 2 here but 4 there.
    /// </summary>
    static readonly Dictionary<string, string> Renames = new(StringComparer.OrdinalIgnoreCase) {
        ["ISNULL"] = "ifnull", ["LEN"] = "tsql_len", ["SUBSTRING"] = "substr", ["LEFT"] = "tsql_left", ["RIGHT"] = "tsql_right",
        ["CHARINDEX"] = "tsql_charindex", ["REPLACE"] = "tsql_replace", ["NEWID"] = "tsql_newid", ["REPLICATE"] = "tsql_replicate",
        ["ISNUMERIC"] = "tsql_isnumeric", ["FORMAT"] = "tsql_format", ["CEILING"] = "ceil", ["DATALENGTH"] = "length",
        ["SCOPE_IDENTITY"] = "last_insert_rowid", ["POWER"] = "pow", ["SQUARE"] = "tsql_square", ["STR"] = "tsql_str",
        ["REVERSE"] = "tsql_reverse", ["NCHAR"] = "char", ["UNICODE"] = "unicode", ["ASCII"] = "unicode", ["PATINDEX"] = "tsql_patindex",
    };
    static readonly HashSet<string> DateParts = new(StringComparer.OrdinalIgnoreCase) {
        "year","yy","yyyy","quarter","qq","q","month","mm","m","dayofyear","dy","y","day","dd","d","week","wk","ww","weekday","dw","w",
        "hour","hh","minute","mi","n","second","ss","s","millisecond","ms","iso_week","isowk","isoww","microsecond","mcs","nanosecond","ns" };
    public const string Now = "strftime('%Y-%m-%d %H:%M:%f','now','localtime')";

    /// <summary>Collects table names used in the statement (for column type lookups).</summary>
    public void NoteTables(List<Tok> ts)
    {
        foreach (var t in ts)
        {
            if (t.Kids != null) NoteTables(t.Kids);
            var id = t.Kind is K.Word or K.Quoted ? t.S : t.Kind == K.Name ? t.Parts[^1] : null;
            if (id != null && sc.Columns.ContainsKey(id)) stmtTables.Add(id);
        }
    }

    public string ColumnType(string col)
    {
        foreach (var t in stmtTables) if (sc.Columns[t].TryGetValue(col, out var ty)) return ty;
        foreach (var t in sc.Columns.Values) if (t.TryGetValue(col, out var ty)) return ty;
        return null;
    }

    /// <summary>Best-effort static T-SQL type of an (unrewritten) expression.</summary>
    public string StaticType(List<Tok> e)
    {
        if (e.Count == 1)
        {
            var t = e[0];
            if (t.Kind == K.Group) return StaticType(t.Kids);
            if (t.Kind == K.Str) return "varchar";
            if (t.Kind == K.Num) return t.S.Contains('e') || t.S.Contains('E') ? "float" : t.S.Contains('.') ? $"decimal(38,{t.S.Length - t.S.IndexOf('.') - 1})" : "int";
            if (t.Kind == K.Case) { int th = Lexer.Find(t.Kids, "THEN"); if (th >= 0) { int e2 = th + 1; while (e2 < t.Kids.Count && !t.Kids[e2].Is("WHEN") && !t.Kids[e2].Is("ELSE")) e2++; return StaticType(t.Kids.GetRange(th + 1, e2 - th - 1)); } }
            var id = t.Ident; if (id != null) return ColumnType(id);
        }
        if (e.Count == 2 && e[0].Kind == K.Word && e[1].Kind == K.Group)
        {
            var args = Lexer.SplitComma(e[1].Kids);
            switch (e[0].U)
            {
                case "CONVERT": case "TRY_CONVERT": return args.Count > 0 && args[0].Count > 0 ? Lexer.TypeText(args[0], 0, out _) : null;
                case "CAST": case "TRY_CAST": { int a = LastAs(e[1].Kids); return a >= 0 && a + 1 < e[1].Kids.Count ? Lexer.TypeText(e[1].Kids, a + 1, out _) : null; }
                case "GETDATE": case "SYSDATETIME": case "GETUTCDATE": return "datetime";
                case "DATEADD": return args.Count == 3 ? (StaticType(args[2]) is string s && s.StartsWith("date") ? s : "datetime") : null;
                case "ISNULL": case "COALESCE": case "MAX": case "MIN": case "SUM": return args.Count > 0 ? StaticType(args[0]) : null;
                case "DAY": case "MONTH": case "YEAR": case "DATEPART": case "DATEDIFF": case "LEN": case "CHARINDEX": case "COUNT": return "int";
                case "SUBSTRING": case "LEFT": case "RIGHT": case "REPLACE": case "UPPER": case "LOWER": case "LTRIM": case "RTRIM": case "DATENAME": return "varchar";
            }
        }
        return null;
    }

    /// <summary>Static types of a plain SELECT's named output columns (CAST/CONVERT, literals...), by column name.</summary>
    public Dictionary<string, string> SelectHints(List<Tok> t)
    {
        if (!t[0].Is("SELECT") || t.Any(x => x.Is("UNION") || x.Is("EXCEPT") || x.Is("INTERSECT"))) return null;
        int i = 1;
        if (i < t.Count && (t[i].Is("DISTINCT") || t[i].Is("ALL"))) i++;
        if (i < t.Count && t[i].Is("TOP")) i += 2;
        int from = Lexer.Find(t, "FROM", i); if (from < 0) from = t.Count;
        var r = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var it0 in Lexer.SplitComma(t.GetRange(i, from - i)))
        {
            var it = it0; string name = null; int a = it.FindIndex(x => x.Is("AS"));
            if (a > 0 && a + 1 < it.Count) { name = it[a + 1].Kind == K.Str ? it[a + 1].S : it[a + 1].Ident; it = it.GetRange(0, a); }
            else if (it.Count > 1 && it[^1].Ident != null && it[^2].Kind != K.Op) { name = it[^1].Ident; it = it.GetRange(0, it.Count - 1); }
            if (name != null && StaticType(it) is string ty) r[name] = ty;
        }
        return r;
    }

    static int LastAs(List<Tok> kids) { for (int i = kids.Count - 1; i >= 0; i--) if (kids[i].Is("AS")) return i; return -1; }

    static bool IsOperand(Tok t) => t.Kind is K.Name or K.Quoted or K.Str or K.Num or K.Var or K.Group or K.Case or K.Raw
        || (t.Kind == K.Word && (!Lexer.Keywords.Contains(t.S) || t.Is("NULL")));

    static readonly HashSet<string> CmpOps = new() { "=", "<>", "!=", "<", ">", "<=", ">=", "!<", "!>" };

    /// <summary>Rewrites an expression / query token list. cmp: add the T-SQL collation to comparisons.</summary>
    public List<Tok> Rw(List<Tok> src, bool cmp = true)
    {
        var o = new List<Tok>();
        List<Tok> limit = null;
        for (int i = 0; i < src.Count; i++)
        {
            var t = src[i];
            var next = i + 1 < src.Count ? src[i + 1] : null;
            // table-valued function call
            if ((t.Kind is K.Word or K.Name or K.Quoted) && next?.Kind == K.Group && sc.Functions.TryGetValue(t.Kind == K.Name ? t.Parts[^1] : t.S, out var fn)
                && !(i > 0 && src[i - 1].Is("FUNCTION")))
            {
                o.Add(Tok.Group(Rw(fn.Expand(Lexer.SplitComma(next.Kids)))));
                i++;
                var after = i + 1 < src.Count ? src[i + 1] : null;
                if (!(after != null && (after.Is("AS") || after.Kind == K.Quoted || (after.Kind == K.Word && !Lexer.Keywords.Contains(after.S)))))
                    o.Add(new Tok(K.Quoted, fn.Name));
                continue;
            }
            if (t.Kind == K.Word && next?.Kind == K.Group && !Lexer.Keywords.Contains(t.S) || (t.Is("LEFT") || t.Is("RIGHT")) && next?.Kind == K.Group)
            {
                o.AddRange(Func(t, next)); i++; continue;
            }
            if (t.Kind == K.Name && next?.Kind == K.Group) { o.AddRange(Func(new Tok(K.Word, t.Parts[^1]), next)); i++; continue; }
            switch (t.Kind)
            {
                case K.Group: o.Add(Tok.Group(Rw(t.Kids, cmp))); continue;
                case K.Case: o.Add(new Tok(K.Case) { Kids = Rw(t.Kids, cmp) }); continue;
                case K.Name:
                    {
                        var p = t.Parts;
                        // Names with three or more parts keep only their last part, so db.dbo.T or
                        // db..T reads T from the current SQLite file. SQL Server instead resolves
                        // the named database and schema.
                        if (p.Count >= 3 || (p.Count == 2 && p[0].Equals("dbo", StringComparison.OrdinalIgnoreCase))) { o.Add(new Tok(K.Quoted, p[^1])); continue; }
                        o.Add(t); continue;
                    }
                case K.Var:
                    switch (t.S)
                    {
                        case "@@identity": o.Add(Tok.Raw("last_insert_rowid()")); continue;
                        // SQLite changes() counts only rows touched by the last INSERT, UPDATE or
                        // DELETE, so after a SELECT this still reports the earlier change count.
                        // SQL Server's @@ROWCOUNT also counts the rows a SELECT returned.
                        case "@@rowcount": o.Add(Tok.Raw("changes()")); continue;
                        // These are fixed at 0 whatever the previous statement did. SQL Server
                        // reports the last error number and the number of open transactions.
                        case "@@error": case "@@trancount": o.Add(Tok.Raw("0")); continue;
                        // Every connection gets the same session id, unlike SQL Server, where each
                        // session has its own.
                        case "@@spid": o.Add(Tok.Raw("51")); continue;
                        // This is a fixed text, not build information read from a running server
                        // as SQL Server gives.
                        case "@@version": o.Add(Tok.Str("Microsoft SQL Server 2019 (stand-in on SQLite)")); continue;
                    }
                    break;
                case K.Word:
                    if (t.Is("CURRENT_TIMESTAMP")) { o.Add(Tok.Raw(Now)); continue; }
                    if (t.Is("TOP") && o.Count > 0 && (o[^1].Is("SELECT") || o[^1].Is("DISTINCT") || o[^1].Is("ALL")) && next != null)
                    {
                        limit = new List<Tok> { Tok.Raw("LIMIT") };
                        limit.AddRange(next.Kind == K.Group ? Rw(next.Kids) : new List<Tok> { next });
                        i++;
                        // PERCENT is dropped, so TOP (10) PERCENT returns at most 10 rows. SQL
                        // Server returns 10 percent of the qualifying rows.
                        if (i + 1 < src.Count && src[i + 1].Is("PERCENT")) i++;
                        // WITH TIES is dropped, so rows that tie with the last row inside the
                        // limit are cut off. SQL Server returns those tied rows as well.
                        if (i + 2 < src.Count && src[i + 1].Is("WITH") && src[i + 2].Is("TIES")) i += 2;
                        continue;
                    }
                    // Table hints such as NOLOCK inside WITH (...) are removed and have no effect
                    // on locking here.
                    if ((t.Is("WITH") && next?.Kind == K.Group && next.Kids.Count > 0 && IsHint(next.Kids[0])) ) { i++; continue; }
                    // OPTION (...) query hints are removed unread.
                    if (t.Is("OPTION") && next?.Kind == K.Group) { i++; continue; }
                    // COLLATE and its collation name are dropped, so an explicit collation in the
                    // query is ignored. Comparisons still get COLLATE TSQL added later by Collate.
                    if (t.Is("COLLATE") && next != null) { i++; continue; }
                    break;
                case K.Str: o.Add(Tok.Str(t.S)); continue;
            }
            o.Add(t);
        }
        if (limit != null)
        {
            int u = o.FindIndex(x => x.Is("UNION") || x.Is("EXCEPT") || x.Is("INTERSECT"));
            if (u < 0) o.AddRange(limit);
            else
            {   // SQLite cannot LIMIT one arm of a compound: wrap that arm.
                var arm = o.GetRange(0, u); arm.AddRange(limit);
                o.RemoveRange(0, u);
                o.InsertRange(0, new List<Tok> { Tok.Raw("SELECT * FROM"), Tok.Group(arm) });
            }
        }
        o = Plus(o);
        if (cmp) Collate(o);
        return o;
    }

    static bool IsHint(Tok t) => t.Kind == K.Word && t.U is "NOLOCK" or "ROWLOCK" or "UPDLOCK" or "HOLDLOCK" or "READUNCOMMITTED" or "READPAST" or "TABLOCK" or "TABLOCKX" or "XLOCK" or "PAGLOCK" or "NOWAIT" or "INDEX" or "SERIALIZABLE" or "READCOMMITTED" or "REPEATABLEREAD";

    /// <summary>Rewrites '+' to tsql_add(a,b), which concatenates strings and adds numbers as SQL Server does.</summary>
    static List<Tok> Plus(List<Tok> ts)
    {
        if (!ts.Any(t => t.IsOp("+"))) return ts;
        var o = new List<Tok>(); int i = 0;
        while (i < ts.Count)
        {
            if (!IsOperand(ts[i]) && !IsArith(ts[i])) { o.Add(ts[i++]); continue; }
            int st = i; bool prevOperand = false;
            while (i < ts.Count)
            {
                var t = ts[i];
                if (IsOperand(t))
                {
                    if (prevOperand) break;
                    prevOperand = true; i++;
                }
                else if (IsArith(t)) { prevOperand = false; i++; }
                else break;
            }
            var span = ts.GetRange(st, i - st);
            // split at binary + and -
            var terms = new List<List<Tok>> { new() }; var ops = new List<string>();
            for (int j = 0; j < span.Count; j++)
            {
                var t = span[j];
                if ((t.IsOp("+") || t.IsOp("-")) && j > 0 && IsOperand(span[j - 1])) { ops.Add(t.S); terms.Add(new()); }
                else terms[^1].Add(t);
            }
            if (!ops.Contains("+") || terms.Any(x => x.Count == 0)) { o.AddRange(span); continue; }
            var acc = terms[0];
            for (int j = 0; j < ops.Count; j++)
            {
                if (ops[j] == "+") acc = new List<Tok> { Tok.Call("tsql_add", acc, terms[j + 1]) };
                else { acc = new List<Tok>(acc) { new Tok(K.Op, "-") }; acc.AddRange(terms[j + 1]); }
            }
            o.AddRange(acc);
        }
        return o;
    }

    static bool IsArith(Tok t) => t.Kind == K.Op && t.S is "+" or "-" or "*" or "/" or "%" or "&" or "|" or "^" or "~";

    /// <summary>Adds COLLATE TSQL to the left operand of comparisons, so that text compares as SQL Server's
    /// default collation does (no case, no trailing spaces, date strings against datetimes).</summary>
    static void Collate(List<Tok> o)
    {
        for (int i = 1; i < o.Count; i++)
        {
            var t = o[i];
            bool isCmp = t.Kind == K.Op && CmpOps.Contains(t.S) || t.Is("IN") || t.Is("BETWEEN");
            if (!isCmp) continue;
            int l = i - 1;
            if (o[l].Is("NOT")) l--;
            if (l < 0 || !IsOperand(o[l]) || o[l].Is("NULL")) continue;
            if (o[l].Kind == K.Raw && o[l].S.EndsWith("COLLATE TSQL")) continue;
            o.Insert(l + 1, Tok.Raw("COLLATE TSQL")); i++;
        }
    }

    List<Tok> Func(Tok name, Tok g)
    {
        var fn = name.U; var args = Lexer.SplitComma(g.Kids);
        List<Tok> A(int k) => Rw(args[k]);
        Tok Part(int k)
        {
            if (args.Count <= k || args[k].Count != 1) throw new SqlError(102, $"Incorrect syntax near '{fn}'.");
            var p = args[k][0]; var s = p.Kind is K.Word or K.Quoted or K.Str ? p.S : "";
            if (!DateParts.Contains(s)) throw new SqlError(155, $"'{s}' is not a recognized {fn.ToLowerInvariant()} option.");
            return Tok.Str(s.ToLowerInvariant());
        }
        void Need(int n) { if (args.Count != n) throw new SqlError(174, $"The {fn.ToLowerInvariant()} function requires {n} argument(s)."); }
        switch (fn)
        {
            case "GETDATE": case "SYSDATETIME": case "CURRENT_TIMESTAMP": return new() { Tok.Raw(Now) };
            case "GETUTCDATE": case "SYSUTCDATETIME": return new() { Tok.Raw("strftime('%Y-%m-%d %H:%M:%f','now')") };
            case "DATEADD": Need(3); return new() { Tok.Call("tsql_dateadd", new() { Part(0) }, A(1), A(2)) };
            case "DATEDIFF": Need(3); return new() { Tok.Call("tsql_datediff", new() { Part(0) }, A(1), A(2)) };
            case "DATEPART": Need(2); return new() { Tok.Call("tsql_datepart", new() { Part(0) }, A(1)) };
            case "DATENAME": Need(2); return new() { Tok.Call("tsql_datename", new() { Part(0) }, A(1)) };
            case "DAY": case "MONTH": case "YEAR": Need(1); return new() { Tok.Call("tsql_datepart", new() { Tok.Str(fn.ToLowerInvariant()) }, A(0)) };
            // Only the first argument is read, so a second month-offset argument is silently
            // ignored. SQL Server adds that many months before taking the month's end.
            case "EOMONTH": return new() { Tok.Call("tsql_eomonth", A(0)) };
            case "CONVERT": case "TRY_CONVERT":
                {
                    if (args.Count < 2 || args[0].Count == 0) throw new SqlError(102, "Incorrect syntax near 'CONVERT'.");
                    var ty = Lexer.TypeText(args[0], 0, out _);
                    var style = args.Count > 2 ? A(2) : new() { Tok.Raw("NULL") };
                    return new() { Conv(ty, args[1], style, fn == "TRY_CONVERT") };
                }
            case "CAST": case "TRY_CAST":
                {
                    int a = LastAs(g.Kids);
                    if (a < 1 || a + 1 >= g.Kids.Count) throw new SqlError(102, "Incorrect syntax near 'CAST'.");
                    var ty = Lexer.TypeText(g.Kids, a + 1, out _);
                    return new() { Conv(ty, g.Kids.GetRange(0, a), new() { Tok.Raw("NULL") }, fn == "TRY_CAST") };
                }
            case "IIF": Need(3); break;
            // The result is the table's rowid in sqlite_master, not a SQL Server object id. A
            // second object-type argument is not passed on.
            case "OBJECT_ID": return new() { Tok.Raw("(SELECT rowid FROM sqlite_master WHERE name = tsql_objname(" + Lexer.Emit(A(0)) + "))") };
            // Any argument is ignored and the current database name is always returned. SQL
            // Server's DB_NAME(id) names the database with that id.
            case "DB_NAME": return new() { Tok.Str(DbName) };
            // With two arguments ROUND falls through to SQLite round(), which treats a negative
            // length as 0 and returns a float. ROUND(125, -1) therefore gives 125.0 here, where
            // SQL Server gives 130.
            case "ROUND":
                if (args.Count == 3) return new() { Tok.Call("tsql_round", A(0), A(1), A(2)) };
                break;
            case "SPACE": return new() { Tok.Call("tsql_replicate", new() { Tok.Str(" ") }, A(0)) };
            case "AVG":
                if (args.Count == 1 && StaticType(args[0]) is "int" or "bigint" or "smallint" or "tinyint")
                    return new() { Tok.Raw("CAST(avg(" + Lexer.Emit(Rw(args[0])) + ") AS INTEGER)") };
                break;
        }
        var nm = Renames.TryGetValue(name.S, out var r) ? r : name.S;
        return new() { new Tok(K.Raw, nm) { Kids = Rw(g.Kids) } };
    }

    Tok Conv(string ty, List<Tok> expr, List<Tok> style, bool tryConv)
    {
        var src = StaticType(expr);
        return Tok.Call(tryConv ? "tsql_tryconvert" : "tsql_convert", new() { Tok.Str(ty) }, Rw(expr), style,
            new() { src == null ? Tok.Raw("NULL") : Tok.Str(src) });
    }
}
