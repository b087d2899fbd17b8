// Stand-in for Microsoft SQL Server, used because SQL Server cannot be had on this machine:
// it speaks TDS to SqlClient and runs the statements on SQLite. This file holds the databases,
// the per-connection session that runs T-SQL batches, DDL translation and result typing.
using System.Collections.Concurrent;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;
using SQLitePCL;

namespace SqlServerStub;

public enum TT { Int, BigInt, SmallInt, TinyInt, Bit, Float, Real, Decimal, NVarChar, DateTime, Date, DateTime2, Time, VarBinary }
public sealed class Col { public string Name; public TT Type; public byte Prec = 18, Scale; public bool Max; }

public interface ISink
{
    void Result(List<Col> cols, List<object[]> rows);
    void Done(long count, ushort cmd);
    void Error(int number, string msg);
    void Database(string oldName, string newName);
}

public sealed class Fn
{
    public string Name, Body; public List<string> Params;
    public List<Tok> Expand(List<List<Tok>> args)
    {
        if (args.Count != Params.Count) throw new SqlError(313, $"An insufficient number of arguments were supplied for the procedure or function {Name}.");
        return Subst(Lexer.Parse(Body), args);
    }
    List<Tok> Subst(List<Tok> ts, List<List<Tok>> args)
    {
        var o = new List<Tok>();
        foreach (var t in ts)
        {
            int k = t.Kind == K.Var ? Params.IndexOf(t.S) : -1;
            if (k >= 0) o.AddRange(args[k].Count == 1 ? args[k] : new List<Tok> { Tok.Group(args[k]) });
            else if (t.Kids != null) o.Add(new Tok(t.Kind, t.S) { Kids = Subst(t.Kids, args), Parts = t.Parts });
            else o.Add(t);
        }
        return o;
    }
}

public sealed class Key { public string Table, Name, Kind; public string[] Cols; }

public sealed class Schema
{
    public Dictionary<string, Dictionary<string, string>> Columns = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, List<string>> Order = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, Fn> Functions = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, string> Identity = new(StringComparer.OrdinalIgnoreCase);
    public List<Key> Keys = new();

    public static string TsqlType(string decl)
    {
        if (string.IsNullOrEmpty(decl)) return null;
        var d = decl.ToLowerInvariant().Replace(" text", "").Replace("(-1)", "(max)").Trim();
        return d == "integer" ? "int" : d;
    }

    public static Schema Load(Session s)
    {
        var sc = new Schema();
        foreach (var r in s.Rows("SELECT name FROM sqlite_master WHERE type IN ('table','view') AND name NOT LIKE 'sqlite%' AND name NOT LIKE '__tsql%'"))
        {
            var t = (string)r[0]; var cols = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); var ord = new List<string>();
            foreach (var c in s.Rows($"PRAGMA table_info({Lexer.Q(t)})")) { cols[(string)c[1]] = TsqlType(c[2] as string); ord.Add((string)c[1]); }
            sc.Columns[t] = cols; sc.Order[t] = ord;
        }
        foreach (var r in s.Rows("SELECT kind, obj, name, val FROM __tsql_meta"))
        {
            string kind = (string)r[0], obj = (string)r[1], name = (string)r[2], val = (string)r[3];
            if (kind == "function") { var p = val.Split('\n', 2); sc.Functions[obj] = new Fn { Name = obj, Params = p[0].Split(',', StringSplitOptions.RemoveEmptyEntries).ToList(), Body = p[1] }; }
            else if (kind == "identity") sc.Identity[obj] = name;
            else sc.Keys.Add(new Key { Table = obj, Name = name, Kind = kind, Cols = val.Split(',') });
        }
        return sc;
    }
}

public sealed class Database
{
    public string Name, Path; Schema schema; readonly object gate = new();
    public Schema Get(Session s) { lock (gate) return schema ??= Schema.Load(s); }
    public void Invalidate() { lock (gate) schema = null; }
}

public sealed class Server
{
    public string DataDir;
    public Dictionary<string, string> SchemaFiles = new(StringComparer.OrdinalIgnoreCase);
    readonly ConcurrentDictionary<string, Database> dbs = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// SQL Server opens only databases it already has and fails any other with 4060. Here, a name
    /// with no .db file in DataDir is built on first request from its registered schema file, and
    /// master or tempdb open as new empty SQLite files.
    /// </summary>
    public Database Get(string name)
    {
        if (string.IsNullOrWhiteSpace(name)) name = "master";
        lock (dbs)
        {
            if (dbs.TryGetValue(name, out var db)) return db;
            var existing = Directory.GetFiles(DataDir, "*.db").FirstOrDefault(f => System.IO.Path.GetFileNameWithoutExtension(f).Equals(name, StringComparison.OrdinalIgnoreCase));
            if (existing == null)
            {
                if (SchemaFiles.TryGetValue(name, out var file)) { Create(System.IO.Path.GetFileNameWithoutExtension(file), file); existing = System.IO.Path.Combine(DataDir, System.IO.Path.GetFileNameWithoutExtension(file) + ".db"); }
                else if (name.Equals("master", StringComparison.OrdinalIgnoreCase) || name.Equals("tempdb", StringComparison.OrdinalIgnoreCase)) existing = System.IO.Path.Combine(DataDir, name.ToLowerInvariant() + ".db");
                else throw new SqlError(4060, $"Cannot open database \"{name}\" requested by the login. The login failed.");
            }
            return dbs[name] = new Database { Name = System.IO.Path.GetFileNameWithoutExtension(existing), Path = existing };
        }
    }

    /// <summary>Creates data/NAME.db by running the schema file (batches split at GO lines).</summary>
    void Create(string name, string file)
    {
        var path = System.IO.Path.Combine(DataDir, name + ".db"); var tmp = path + ".tmp";
        foreach (var f in new[] { tmp, tmp + "-wal", tmp + "-shm", tmp + "-journal" }) File.Delete(f);
        var sink = new LogSink { Db = name };
        using (var s = new Session(this))
        {
            s.Attach(new Database { Name = name, Path = tmp }, wal: false);
            var batches = Regex.Split(File.ReadAllText(file), @"^\s*GO\s*(?:--.*)?$", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            foreach (var b in batches) { sink.Batch++; if (b.Trim().Length > 0) s.Execute(b, null, sink); }
        }
        File.Move(tmp, path, true);
        Console.Error.WriteLine($"[{name}] created {path} from {file}" + (sink.Errors > 0 ? $" with {sink.Errors} error(s)" : ""));
    }

    sealed class LogSink : ISink
    {
        public string Db; public int Batch, Errors;
        public void Result(List<Col> cols, List<object[]> rows) { }
        public void Done(long count, ushort cmd) { }
        public void Error(int number, string msg) { Errors++; Console.Error.WriteLine($"[{Db}] schema batch {Batch}: error {number}: {msg}"); }
        public void Database(string o, string n) { }
    }
}

public sealed class Stmt { public List<Tok> Toks = new(), Cond; public Stmt Body, Else; public List<Stmt> Block; }

public static class Splitter
{
    public static List<Stmt> Split(List<Tok> ts)
    {
        int i = 0; var r = new List<Stmt>();
        while (i < ts.Count)
        {
            var s = One(ts, ref i, false);
            if (s != null) r.Add(s);
            else if (i < ts.Count) throw new SqlError(156, $"Incorrect syntax near the keyword '{ts[i].S}'.");
        }
        return r;
    }

    static Stmt One(List<Tok> ts, ref int i, bool inIf)
    {
        while (i < ts.Count && ts[i].IsOp(";")) i++;
        if (i >= ts.Count || ts[i].Is("END") || ts[i].Is("ELSE")) return null;
        if (ts[i].Is("IF"))
        {
            i++; var cond = new List<Tok>();
            while (i < ts.Count && !(cond.Count > 0 && IsStart(ts, i, cond)) && !ts[i].Is("BEGIN")) cond.Add(ts[i++]);
            var st = new Stmt { Cond = cond, Body = One(ts, ref i, true) ?? throw new SqlError(102, "Incorrect syntax near the end of the IF statement.") };
            int j = i; while (j < ts.Count && ts[j].IsOp(";")) j++;
            if (j < ts.Count && ts[j].Is("ELSE")) { i = j + 1; st.Else = One(ts, ref i, true); }
            return st;
        }
        if (ts[i].Is("BEGIN") && !(i + 1 < ts.Count && (ts[i + 1].Is("TRAN") || ts[i + 1].Is("TRANSACTION"))))
        {
            i++; var blk = new Stmt { Block = new() };
            while (true)
            {
                var s = One(ts, ref i, false);
                if (s != null) { blk.Block.Add(s); continue; }
                if (i < ts.Count && ts[i].Is("END")) { i++; return blk; }
                throw new SqlError(102, "Incorrect syntax: BEGIN without END.");
            }
        }
        var stmt = new Stmt();
        while (i < ts.Count)
        {
            var x = ts[i];
            if (x.IsOp(";")) { i++; break; }
            if (x.Is("END") || (inIf && x.Is("ELSE"))) break;
            if (stmt.Toks.Count > 0 && IsStart(ts, i, stmt.Toks)) break;
            stmt.Toks.Add(x); i++;
        }
        return stmt;
    }

    static bool IsStart(List<Tok> ts, int i, List<Tok> cur)
    {
        var t = ts[i]; if (t.Kind != K.Word) return false;
        var prev = cur.Count > 0 ? cur[^1] : null; var first = cur.Count > 0 ? cur[0].U : "";
        bool Has(string w) => cur.Any(x => x.Is(w));
        bool Verb() => cur.Any(x => x.Is("SELECT") || x.Is("INSERT") || x.Is("UPDATE") || x.Is("DELETE"));
        switch (t.U)
        {
            case "SELECT":
                if (prev != null && (prev.Is("UNION") || prev.Is("ALL") || prev.Is("EXCEPT") || prev.Is("INTERSECT"))) return false;
                if (first == "INSERT" && !Has("SELECT") && !Has("VALUES")) return false;
                if (first == "WITH" && !Verb()) return false;
                if (first is "CREATE" or "ALTER" && !Has("SELECT")) return false;
                return true;
            case "INSERT": case "UPDATE": case "DELETE":
                if (prev != null && prev.Is("ON")) return false;
                if (first == "WITH" && !Verb()) return false;
                return true;
            case "SET": return !(first == "UPDATE" && !Has("SET")) && !(prev != null && (prev.Is("DELETE") || prev.Is("UPDATE")));
            case "WITH":
                if (i + 1 < ts.Count && (ts[i + 1].Kind == K.Group || ts[i + 1].Is("TIES") || ts[i + 1].Is("SCHEMABINDING") || ts[i + 1].Is("CHECK") || ts[i + 1].Is("NOCHECK"))) return false;
                return first is not ("CREATE" or "ALTER");
            case "DROP": return first != "ALTER";
            case "ALTER": return !(prev != null && prev.Is("OR"));
            case "CREATE": case "TRUNCATE": case "USE": case "DECLARE": case "EXEC": case "EXECUTE": case "PRINT":
            case "COMMIT": case "ROLLBACK": case "IF": case "BEGIN": case "GO": case "SAVE": case "WHILE":
                return true;
        }
        return false;
    }
}

public sealed class Session : IDisposable
{
    readonly Server srv;
    public Database Db; public string LoginDb;
    SqliteConnection conn; sqlite3 H;
    Dictionary<string, object> prms = new();
    string batchText;

    public Session(Server s) { srv = s; }

    public void Attach(Database db, bool wal = true)
    {
        conn?.Dispose();
        conn = new SqliteConnection($"Data Source={db.Path};Pooling=False");
        conn.Open(); F.Register(conn); H = conn.Handle; Db = db;
        raw.sqlite3_db_config(H, 1013 /*DQS_DML*/, 0, out int _);
        raw.sqlite3_db_config(H, 1014 /*DQS_DDL*/, 0, out int _);
        Exec((wal ? "PRAGMA journal_mode=WAL;" : "") + "PRAGMA busy_timeout=10000; PRAGMA foreign_keys=OFF;" +
             "CREATE TABLE IF NOT EXISTS __tsql_meta(kind TEXT, obj TEXT COLLATE NOCASE, name TEXT, val TEXT);");
    }

    public void Open(string name) { var db = srv.Get(name); if (db != Db) Attach(db); }

    public void Reset(ISink o)
    {
        if (H != null && raw.sqlite3_get_autocommit(H) == 0) Exec("ROLLBACK");
        if (LoginDb != null && !LoginDb.Equals(Db?.Name, StringComparison.OrdinalIgnoreCase)) { var old = Db?.Name; Open(LoginDb); o?.Database(old, Db.Name); }
    }

    public bool InTransaction => H != null && raw.sqlite3_get_autocommit(H) == 0;
    public void Dispose() { conn?.Dispose(); conn = null; }

    // ---------- running SQLite ----------
    public static bool Log;

    sqlite3_stmt Prepare(string sql, out string tail)
    {
        if (Log && !sql.StartsWith("PRAGMA table_info") && !sql.Contains("__tsql_meta")) Console.Error.WriteLine("  sqlite: " + sql);
        if (raw.sqlite3_prepare_v2(H, sql, out sqlite3_stmt st, out tail) != raw.SQLITE_OK) throw Fail();
        if (st == null || st.IsInvalid) return st;
        int n = raw.sqlite3_bind_parameter_count(st);
        for (int i = 1; i <= n; i++)
        {
            var name = raw.sqlite3_bind_parameter_name(st, i).utf8_to_string();
            if (name == null || !prms.TryGetValue(name.ToLowerInvariant(), out var v)) { st.Dispose(); throw new SqlError(137, $"Must declare the scalar variable \"{name}\"."); }
            switch (v)
            {
                case null: raw.sqlite3_bind_null(st, i); break;
                case long l: raw.sqlite3_bind_int64(st, i, l); break;
                case double d: raw.sqlite3_bind_double(st, i, d); break;
                case byte[] b: raw.sqlite3_bind_blob(st, i, b); break;
                default: raw.sqlite3_bind_text(st, i, v.ToString()); break;
            }
        }
        return st;
    }

    SqlError Fail() => Translate(raw.sqlite3_errmsg(H).utf8_to_string());

    /// <summary>Runs SQLite statements without results.</summary>
    public void Exec(string sql)
    {
        while (!string.IsNullOrWhiteSpace(sql))
        {
            var st = Prepare(sql, out var tail);
            if (st != null && !st.IsInvalid) using (st) { int rc; while ((rc = raw.sqlite3_step(st)) == raw.SQLITE_ROW) { } if (rc != raw.SQLITE_DONE) throw Fail(); }
            sql = tail;
        }
    }

    public List<object[]> Rows(string sql) => Query(sql, out _, out _, out _);

    List<object[]> Query(string sql, out string[] names, out string[] decls, out bool hasCols)
    {
        var st = Prepare(sql, out _); var rows = new List<object[]>();
        names = decls = null; hasCols = false;
        if (st == null || st.IsInvalid) return rows;
        using (st)
        {
            int n = raw.sqlite3_column_count(st); hasCols = n > 0;
            names = new string[n]; decls = new string[n];
            for (int i = 0; i < n; i++)
            {
                names[i] = raw.sqlite3_column_name(st, i).utf8_to_string() ?? "";
                decls[i] = raw.sqlite3_column_decltype(st, i).utf8_to_string();
                if (!Regex.IsMatch(names[i], @"^[\p{L}_@#][\p{L}\p{N}_@#$]*$"))
                {
                    string origin = null; try { origin = raw.sqlite3_column_origin_name(st, i).utf8_to_string(); } catch { }
                    if (origin == null) names[i] = "";
                }
            }
            int rc;
            while ((rc = raw.sqlite3_step(st)) == raw.SQLITE_ROW)
            {
                var r = new object[n];
                for (int i = 0; i < n; i++)
                    r[i] = raw.sqlite3_column_type(st, i) switch
                    {
                        raw.SQLITE_INTEGER => raw.sqlite3_column_int64(st, i),
                        raw.SQLITE_FLOAT => raw.sqlite3_column_double(st, i),
                        raw.SQLITE_TEXT => raw.sqlite3_column_text(st, i).utf8_to_string(),
                        raw.SQLITE_BLOB => raw.sqlite3_column_blob(st, i).ToArray(),
                        _ => null,
                    };
                rows.Add(r);
            }
            if (rc != raw.SQLITE_DONE) throw Fail();
        }
        return rows;
    }

    Schema Sc => Db.Get(this);

    SqlError Translate(string msg)
    {
        Match m;
        if ((m = Regex.Match(msg, @"^#(\d+)#(.*)$", RegexOptions.Singleline)).Success) return new SqlError(int.Parse(m.Groups[1].Value), m.Groups[2].Value);
        if ((m = Regex.Match(msg, @"no such (?:table|view): (?:\w+\.)?(.+)$")).Success) return new SqlError(208, $"Invalid object name '{m.Groups[1].Value}'.");
        if ((m = Regex.Match(msg, @"no such column: ""?(?:[^"".]*\.)?([^""\s]+)")).Success) return new SqlError(207, $"Invalid column name '{m.Groups[1].Value}'.");
        if ((m = Regex.Match(msg, @"ambiguous column name: (?:.*\.)?(.+)$")).Success) return new SqlError(209, $"Ambiguous column name '{m.Groups[1].Value}'.");
        if ((m = Regex.Match(msg, "near \"(.*)\": syntax error")).Success) return new SqlError(102, $"Incorrect syntax near '{m.Groups[1].Value}'.");
        if (msg.Contains("incomplete input")) return new SqlError(102, "Incorrect syntax near the end of the statement.");
        if ((m = Regex.Match(msg, @"no such function: (.+)$")).Success) return new SqlError(195, $"'{m.Groups[1].Value}' is not a recognized built-in function name.");
        if ((m = Regex.Match(msg, @"NOT NULL constraint failed: (\w+)\.(\w+)")).Success)
            return new SqlError(515, $"Cannot insert the value NULL into column '{m.Groups[2].Value}', table '{Db.Name}.dbo.{m.Groups[1].Value}'; column does not allow nulls. INSERT fails.");
        if ((m = Regex.Match(msg, @"UNIQUE constraint failed: (.+)$")).Success)
        {
            var parts = m.Groups[1].Value.Split(", ").Select(p => p.Split('.')).ToList();
            var table = parts[0][0]; var cols = parts.Select(p => p[^1]).ToArray();
            var key = Sc.Keys.FirstOrDefault(k => k.Table.Equals(table, StringComparison.OrdinalIgnoreCase) && k.Cols.Length == cols.Length && k.Cols.All(c => cols.Contains(c, StringComparer.OrdinalIgnoreCase)));
            var val = DupValue?.Invoke(key?.Cols ?? cols) ?? "";
            if (key == null || key.Kind == "pk") return new SqlError(2627, $"Violation of PRIMARY KEY constraint '{key?.Name ?? "PK_" + table}'. Cannot insert duplicate key in object 'dbo.{table}'. The duplicate key value is ({val}).");
            if (key.Kind == "uq") return new SqlError(2627, $"Violation of UNIQUE KEY constraint '{key.Name}'. Cannot insert duplicate key in object 'dbo.{table}'. The duplicate key value is ({val}).");
            return new SqlError(2601, $"Cannot insert duplicate key row in object 'dbo.{table}' with unique index '{key.Name}'. The duplicate key value is ({val}).");
        }
        if (Regex.IsMatch(msg, @"has \d+ columns but \d+ values were supplied|\d+ values for \d+ columns"))
            return new SqlError(213, "Column name or number of supplied values does not match table definition.");
        if ((m = Regex.Match(msg, @"(?:table|view|index) ""?(\w+)""? already exists")).Success) return new SqlError(2714, $"There is already an object named '{m.Groups[1].Value}' in the database.");
        if (msg.Contains("database is locked")) return new SqlError(1222, "Lock request time out period exceeded.");
        if (msg.Contains("sub-select returns")) return new SqlError(116, "Only one expression can be specified in the select list when the subquery is not introduced with EXISTS.");
        return new SqlError(50000, msg);
    }

    Func<string[], string> DupValue;

    // ---------- batches ----------
    public void Execute(string sql, Dictionary<string, object> parameters, ISink o)
    {
        prms = parameters ?? new();
        batchText = sql;
        try
        {
            var stmts = Splitter.Split(Lexer.Parse(sql));
            foreach (var s in stmts) if (!Run(s, o)) break;
        }
        catch (SqlError e) { o.Error(e.Number, e.Message); }
    }

    bool Run(Stmt s, ISink o)
    {
        try
        {
            if (s.Block != null) { foreach (var b in s.Block) if (!Run(b, o)) return false; return true; }
            if (s.Cond != null)
            {
                var rw = new Rewriter(Sc, Db.Name); rw.NoteTables(s.Cond);
                var v = Rows("SELECT CASE WHEN " + Lexer.Emit(rw.Rw(s.Cond)) + " THEN 1 ELSE 0 END")[0][0];
                var b = (long)v == 1 ? s.Body : s.Else;
                return b == null || Run(b, o);
            }
            if (s.Toks.Count > 0) Simple(s.Toks, o);
            return true;
        }
        catch (SqlError e)
        {
            o.Error(e.Number, e.Message);
            return e.Number is 2627 or 2601 or 515 or 547; // statement-level errors let the batch go on
        }
        finally { DupValue = null; }
    }

    static List<Tok> Range(List<Tok> t, int a, int b) => t.GetRange(a, Math.Max(0, b - a));

    void Simple(List<Tok> t, ISink o)
    {
        var rw = new Rewriter(Sc, Db.Name); rw.NoteTables(t);
        string Name(int i) => i < t.Count ? (t[i].Kind == K.Name ? t[i].Parts[^1] : t[i].Kind is K.Word or K.Quoted ? t[i].S : throw new SqlError(102, $"Incorrect syntax near '{t[i].S}'.")) : throw new SqlError(102, "Incorrect syntax near the end of the statement.");
        switch (t[0].U)
        {
            case "SELECT": case "WITH":
                if (t.Count > 2 && t[0].Is("SELECT") && t[1].Kind == K.Var && t[2].IsOp("=")) { AssignVars(t, rw); o.Done(-1, 0); return; }
                Select(Lexer.Emit(rw.Rw(t)), o, rw.SelectHints(t)); return;
            case "INSERT": Insert(t, rw, o); return;
            case "UPDATE": Update(t, rw, o); return;
            case "DELETE": Delete(t, rw, o); return;
            case "USE": { var old = Db.Name; Open(Name(1)); o.Database(old, Db.Name); o.Done(-1, 0); return; }
            // Only SET @variable takes effect here. Session options such as NOCOUNT, XACT_ABORT or
            // IDENTITY_INSERT are accepted and ignored, so row counts are still sent and explicit
            // identity values are taken without IDENTITY_INSERT. SQL Server applies each option.
            case "SET":
                if (t.Count > 2 && t[1].Kind == K.Var)
                {
                    int eq = t.FindIndex(x => x.Kind == K.Op && x.S.EndsWith("="));
                    var e = Range(t, eq + 1, t.Count); if (t[eq].S != "=") { e.Insert(0, t[1]); e.Insert(1, new Tok(K.Op, t[eq].S[..1])); }
                    prms[t[1].S] = Rows("SELECT " + Lexer.Emit(rw.Rw(e)))[0][0];
                }
                o.Done(-1, 0); return;
            case "DECLARE":
                foreach (var d in Lexer.SplitComma(t.GetRange(1, t.Count - 1)))
                {
                    if (d.Count == 0 || d[0].Kind != K.Var) throw new SqlError(102, "Incorrect syntax near 'DECLARE'.");
                    int eq = d.FindIndex(x => x.IsOp("="));
                    prms[d[0].S] = eq > 0 ? Rows("SELECT " + Lexer.Emit(rw.Rw(Range(d, eq + 1, d.Count))))[0][0] : null;
                }
                o.Done(-1, 0); return;
            // A nested BEGIN TRANSACTION opens nothing new here, so the first COMMIT commits
            // everything. SQL Server counts nesting in @@TRANCOUNT and commits only at the
            // outermost COMMIT.
            case "BEGIN": if (!InTransaction) Exec("BEGIN"); o.Done(-1, 0); return;
            case "COMMIT": if (!InTransaction) throw new SqlError(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION."); Exec("COMMIT"); o.Done(-1, 0); return;
            case "ROLLBACK": if (!InTransaction) throw new SqlError(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION."); Exec("ROLLBACK"); o.Done(-1, 0); return;
            // PRINT sends no message here, and a GO that reaches the server is a no-op. SQL Server
            // returns PRINT text as an informational message and rejects GO, a client-tool
            // separator, as a syntax error.
            case "PRINT": case "GO": o.Done(-1, 0); return;
            case "TRUNCATE":
                { var n = Name(t[1].Is("TABLE") ? 2 : 1); Exec($"DELETE FROM {Lexer.Q(n)}"); if (Rows("SELECT 1 FROM sqlite_master WHERE name='sqlite_sequence'").Count > 0) Exec($"DELETE FROM sqlite_sequence WHERE name={Lexer.Lit(n)}"); o.Done(-1, 0); return; }
            case "CREATE": case "ALTER": Ddl(t, rw, Name); Db.Invalidate(); o.Done(-1, 0); return;
            case "DROP":
                {
                    var what = t[1].U; int i = 2;
                    if (i + 1 < t.Count && t[i].Is("IF") && t[i + 1].Is("EXISTS")) i += 2;
                    for (; i < t.Count; i++)
                    {
                        if (t[i].IsOp(",")) continue;
                        var n = Name(i);
                        if (what == "FUNCTION")
                        {
                            if (!Sc.Functions.ContainsKey(n) && !t[2].Is("IF")) throw new SqlError(3701, $"Cannot drop the function '{n}', because it does not exist or you do not have permission.");
                            Exec($"DELETE FROM __tsql_meta WHERE kind='function' AND obj={Lexer.Lit(n)}");
                        }
                        else if (what is "TABLE" or "VIEW" or "INDEX")
                        {
                            if (what == "INDEX" && i + 2 < t.Count && t[i + 1].Is("ON")) i += 2;
                            // Dropping a missing table or view without IF EXISTS surfaces SQLite's
                            // no-such-table error, which Translate turns into 208 Invalid object
                            // name; SQL Server raises 3701 Cannot drop instead.
                            Exec($"DROP {what} {(t[2].Is("IF") ? "IF EXISTS " : "")}{Lexer.Q(n)}");
                            if (what == "TABLE") Exec($"DELETE FROM __tsql_meta WHERE obj={Lexer.Lit(n)} AND kind<>'function'");
                            if (what == "INDEX") Exec($"DELETE FROM __tsql_meta WHERE name={Lexer.Lit(n)}");
                        }
                        else throw new SqlError(343, $"DROP {what} is not supported by this stand-in.");
                    }
                    Db.Invalidate(); o.Done(-1, 0); return;
                }
            // Every EXEC fails with 2812 here because procedures are never stored, as CREATE
            // PROCEDURE raises 343. SQL Server runs an existing procedure, including system ones
            // such as sp_executesql.
            case "EXEC": case "EXECUTE": throw new SqlError(2812, $"Could not find stored procedure '{(t.Count > 1 ? Name(1) : "")}'.");
        }
        // Statements with no case above, such as WHILE or SAVE TRANSACTION, end in a syntax error
        // here even though Splitter accepts them as statement starts; SQL Server runs them.
        throw new SqlError(102, $"Incorrect syntax near '{(t.Count > 1 ? Lexer.Emit(t.GetRange(1, 1)) : t[0].S)}'.");
    }

    void AssignVars(List<Tok> t, Rewriter rw)
    {
        var items = Lexer.SplitComma(t.GetRange(1, t.Count - 1));
        int from = items[^1].FindIndex(x => x.Is("FROM"));
        var tail = from >= 0 ? Lexer.Emit(rw.Rw(Range(items[^1], from, items[^1].Count))) : "";
        if (from >= 0) items[^1] = items[^1].GetRange(0, from);
        var exprs = items.Select(it => Lexer.Emit(rw.Rw(Range(it, 2, it.Count))));
        var rows = Rows("SELECT " + string.Join(", ", exprs) + " " + tail);
        if (rows.Count > 0) for (int i = 0; i < items.Count; i++) prms[items[i][0].S] = rows[^1][i];
    }

    void Select(string sql, ISink o, Dictionary<string, string> hints = null)
    {
        var rows = Query(sql, out var names, out var decls, out var hasCols);
        if (!hasCols) { o.Done(-1, 0); return; }
        var cols = new List<Col>();
        for (int i = 0; i < names.Length; i++) cols.Add(Decide(names[i], Schema.TsqlType(decls[i]) ?? (hints != null && hints.TryGetValue(names[i], out var h) ? h : null), rows, i));
        foreach (var r in rows) for (int i = 0; i < cols.Count; i++) r[i] = Clr(r[i], cols[i]);
        o.Result(cols, rows);
    }

    void Dml(string sql, ISink o, ushort cmd)
    {
        Query(sql, out _, out _, out _);
        o.Done(raw.sqlite3_changes(H), cmd);
    }

    // ---------- INSERT / UPDATE / DELETE ----------
    void Insert(List<Tok> t, Rewriter rw, ISink o)
    {
        int i = 1; if (i < t.Count && t[i].Is("INTO")) i++;
        if (i >= t.Count) throw new SqlError(102, "Incorrect syntax near 'INSERT'.");
        var table = t[i].Kind == K.Name ? t[i].Parts[^1] : t[i].S; i++;
        if (i + 1 < t.Count && t[i].Is("WITH") && t[i + 1].Kind == K.Group) i += 2;
        List<string> cols = null;
        if (i < t.Count && t[i].Kind == K.Group) { cols = Lexer.SplitComma(t[i].Kids).Select(c => c[^1].Ident ?? c[^1].S).ToList(); i++; }
        if (i < t.Count && t[i].Is("OUTPUT")) throw new SqlError(343, "OUTPUT clauses are not supported by this stand-in.");
        var rest = Range(t, i, t.Count);
        if (cols == null && Sc.Identity.TryGetValue(table, out var idc) && Sc.Order.TryGetValue(table, out var ord) && rest.Count > 0 && (rest[0].Is("VALUES") || rest[0].Is("SELECT")))
            cols = ord.Where(c => !c.Equals(idc, StringComparison.OrdinalIgnoreCase)).ToList();
        if (rest.Count == 2 && rest[0].Is("VALUES") && rest[1].Kind == K.Group)
        {
            var vals = Lexer.SplitComma(rest[1].Kids); var names = cols ?? (Sc.Order.TryGetValue(table, out var o2) ? o2 : new());
            DupValue = keys =>
            {
                var ex = keys.Select(k => names.FindIndex(n => n.Equals(k, StringComparison.OrdinalIgnoreCase))).Select(ix => ix >= 0 && ix < vals.Count ? Lexer.Emit(rw.Rw(vals[ix])) : "NULL");
                try { return string.Join(", ", Rows("SELECT " + string.Join(", ", ex))[0].Select(v => F.Str(v) ?? "<NULL>")); } catch { return "?"; }
            };
        }
        var sql = $"INSERT INTO {Lexer.Q(table)}" + (cols != null ? " (" + string.Join(", ", cols.Select(Lexer.Q)) + ")" : "") + " " + Lexer.Emit(rw.Rw(rest));
        Dml(sql, o, 0xC3);
    }

    /// <summary>Finds the FROM-clause item (table, alias) that the UPDATE/DELETE target names.</summary>
    static (string table, string alias)? Target(string target, List<Tok> from)
    {
        for (int i = 0; i < from.Count; i++)
        {
            var t = from[i];
            bool starts = i == 0 || from[i - 1].Is("JOIN") || from[i - 1].IsOp(",");
            if (!starts || t.Kind is not (K.Word or K.Quoted or K.Name)) continue;
            var table = t.Kind == K.Name ? t.Parts[^1] : t.S; string alias = null;
            int j = i + 1; if (j < from.Count && from[j].Is("AS")) j++;
            if (j < from.Count && from[j].Ident != null) alias = from[j].Ident;
            if (target.Equals(alias, StringComparison.OrdinalIgnoreCase) || (target.Equals(table, StringComparison.OrdinalIgnoreCase))) return (table, alias ?? table);
        }
        return null;
    }

    void Update(List<Tok> t, Rewriter rw, ISink o)
    {
        int i = 1;
        if (t[i].Is("TOP")) throw new SqlError(343, "UPDATE TOP is not supported by this stand-in.");
        var target = t[i].Kind == K.Name ? t[i].Parts[^1] : t[i].S; i++;
        if (i + 1 < t.Count && t[i].Is("WITH") && t[i + 1].Kind == K.Group) i += 2;
        if (i >= t.Count || !t[i].Is("SET")) throw new SqlError(102, $"Incorrect syntax near '{target}'.");
        int set = i, from = Lexer.Find(t, "FROM", set), where = Lexer.Find(t, "WHERE", set);
        int setEnd = from >= 0 ? from : where >= 0 ? where : t.Count;
        var fromToks = from >= 0 ? Range(t, from + 1, where >= 0 ? where : t.Count) : null;
        var whereToks = where >= 0 ? Range(t, where + 1, t.Count) : null;
        var tgt = fromToks != null ? Target(target, fromToks) : null;
        string table = tgt?.table ?? target;
        var sets = new List<string>(); var vals = new List<string>();
        foreach (var a in Lexer.SplitComma(Range(t, set + 1, setEnd)))
        {
            int eq = a.FindIndex(x => x.Kind == K.Op && x.S is "=" or "+=" or "-=" or "*=" or "/=");
            if (eq != 1) throw new SqlError(102, "Incorrect syntax near '='.");
            var col = a[0].Ident ?? throw new SqlError(102, $"Incorrect syntax near '{a[0].S}'.");
            var e = Range(a, 2, a.Count);
            if (a[1].S != "=") { e = new List<Tok> { a[0], new Tok(K.Op, a[1].S[..1]), Tok.Group(e) }; }
            var expr = Lexer.Emit(rw.Rw(e));
            if (tgt != null) { vals.Add(expr + " AS __v" + vals.Count); expr = $"(SELECT __v{vals.Count - 1} FROM temp.__upd WHERE __rid = \"__u\".rowid)"; }
            sets.Add($"{Lexer.Q(col)} = {expr}");
        }
        string sql;
        if (tgt != null)
        {
            // SQL Server takes the new values from the rows as they were before the update: snapshot them first.
            Exec("DROP TABLE IF EXISTS temp.__upd");
            Exec($"CREATE TEMP TABLE __upd AS SELECT {Lexer.Q(tgt.Value.alias)}.rowid AS __rid, {string.Join(", ", vals)} FROM {Lexer.Emit(rw.Rw(fromToks))}" + (whereToks != null ? $" WHERE {Lexer.Emit(rw.Rw(whereToks))}" : ""));
            sql = $"UPDATE {Lexer.Q(table)} AS \"__u\" SET {string.Join(", ", sets)} WHERE rowid IN (SELECT __rid FROM temp.__upd)";
        }
        else
            sql = $"UPDATE {Lexer.Q(table)} SET {string.Join(", ", sets)}" + (fromToks != null ? " FROM " + Lexer.Emit(rw.Rw(fromToks)) : "") + (whereToks != null ? " WHERE " + Lexer.Emit(rw.Rw(whereToks)) : "");
        Dml(sql, o, 0xC5);
    }

    void Delete(List<Tok> t, Rewriter rw, ISink o)
    {
        int i = 1; if (i < t.Count && t[i].Is("FROM")) i++;
        if (i >= t.Count) throw new SqlError(102, "Incorrect syntax near 'DELETE'.");
        var target = t[i].Kind == K.Name ? t[i].Parts[^1] : t[i].S; i++;
        if (i + 1 < t.Count && t[i].Is("WITH") && t[i + 1].Kind == K.Group) i += 2;
        string sql;
        if (i < t.Count && t[i].Is("FROM"))
        {
            int where = Lexer.Find(t, "WHERE", i);
            var fromToks = Range(t, i + 1, where >= 0 ? where : t.Count);
            var tgt = Target(target, fromToks) ?? throw new SqlError(4104, $"The multi-part identifier \"{target}\" could not be bound.");
            sql = $"DELETE FROM {Lexer.Q(tgt.table)} WHERE rowid IN (SELECT {Lexer.Q(tgt.alias)}.rowid FROM {Lexer.Emit(rw.Rw(fromToks))}" + (where >= 0 ? " WHERE " + Lexer.Emit(rw.Rw(Range(t, where + 1, t.Count))) : "") + ")";
        }
        else sql = $"DELETE FROM {Lexer.Q(target)} " + Lexer.Emit(rw.Rw(Range(t, i, t.Count)));
        Dml(sql, o, 0xC4);
    }

    // ---------- DDL ----------
    void Meta(string kind, string obj, string name, string val) =>
        Exec($"INSERT INTO __tsql_meta VALUES ({Lexer.Lit(kind)}, {Lexer.Lit(obj)}, {Lexer.Lit(name)}, {Lexer.Lit(val)})");

    static string SqliteType(string ty)
    {
        var t = TypeSpec.Parse(ty);
        if (t.IsDate || t.Name is "sysname" or "xml" or "uniqueidentifier" or "sql_variant") return t.Name + " text";
        return ty.Replace("(max)", "(-1)");
    }

    static List<string> ColList(Tok g) => Lexer.SplitComma(g.Kids).Select(c => c[0].Ident ?? c[0].S).ToList();

    void Ddl(List<Tok> t, Rewriter rw, Func<int, string> Name)
    {
        int i = 1;
        if (t[0].Is("CREATE") && i + 1 < t.Count && t[i].Is("OR") && t[i + 1].Is("ALTER")) i += 2;
        bool alter = t[0].Is("ALTER") || i == 3;
        var what = t[i].U;
        if (what is "UNIQUE" or "CLUSTERED" or "NONCLUSTERED" or "INDEX")
        {
            bool uq = false; while (!t[i].Is("INDEX")) { uq |= t[i].Is("UNIQUE"); i++; }
            var ix = Name(i + 1); var tab = Name(i + 3);
            var cols = ColList(t[i + 4]);
            Exec($"CREATE {(uq ? "UNIQUE " : "")}INDEX {Lexer.Q(ix)} ON {Lexer.Q(tab)} ({string.Join(", ", cols.Select(Lexer.Q))})");
            if (uq) Meta("ix", tab, ix, string.Join(",", cols));
            return;
        }
        var name = Name(i + 1);
        switch (what)
        {
            // CREATE or ALTER of a DATABASE, SCHEMA, LOGIN or USER returns without doing anything
            // here, while SQL Server creates or changes that object.
            case "DATABASE": case "SCHEMA": case "LOGIN": case "USER": return;
            case "TABLE" when !alter: CreateTable(name, t[i + 2].Kind == K.Group ? t[i + 2] : throw new SqlError(102, $"Incorrect syntax near '{name}'."), rw); return;
            case "TABLE": AlterTable(name, Range(t, i + 2, t.Count), rw); return;
            case "VIEW":
                {
                    if (alter) Exec($"DROP VIEW IF EXISTS {Lexer.Q(name)}");
                    int a = Lexer.Find(t, "AS", i + 2);
                    var cols = t[i + 2].Kind == K.Group ? " (" + string.Join(", ", ColList(t[i + 2]).Select(Lexer.Q)) + ")" : "";
                    Exec($"CREATE VIEW {Lexer.Q(name)}{cols} AS {Lexer.Emit(rw.Rw(Range(t, a + 1, t.Count)))}");
                    return;
                }
            case "FUNCTION":
                {
                    var ps = t[i + 2].Kind == K.Group ? Lexer.SplitComma(t[i + 2].Kids).Where(p => p.Count > 0 && p[0].Kind == K.Var).Select(p => p[0].S).ToList()
                        : throw new SqlError(102, $"Incorrect syntax near '{name}'.");
                    int ret = Lexer.Find(t, "RETURN", i + 3);
                    if (!(i + 4 < t.Count && t[i + 3].Is("RETURNS") && t[i + 4].Is("TABLE")) || ret < 0)
                        throw new SqlError(343, $"Function '{name}': only inline table-valued functions (RETURNS TABLE AS RETURN ...) are supported by this stand-in.");
                    var body = ret + 2 == t.Count && t[ret + 1].Kind == K.Group ? t[ret + 1].Kids : Range(t, ret + 1, t.Count);
                    if (body.Count == 0) throw new SqlError(102, "Incorrect syntax near 'RETURN'.");
                    var text = batchText[body[0].Start..body[^1].End];
                    var check = new Fn { Name = name, Params = ps, Body = text };
                    Rows("SELECT * FROM (" + Lexer.Emit(rw.Rw(check.Expand(ps.Select(_ => new List<Tok> { Tok.Raw("NULL") }).ToList()))) + ") LIMIT 0"); // validates the body
                    Exec($"DELETE FROM __tsql_meta WHERE kind='function' AND obj={Lexer.Lit(name)}");
                    Meta("function", name, "", string.Join(",", ps) + "\n" + text);
                    return;
                }
            case "PROCEDURE": case "PROC": case "TRIGGER":
                throw new SqlError(343, $"CREATE {what} is not supported by this stand-in for SQL Server.");
        }
        throw new SqlError(343, $"{t[0].U} {what} is not supported by this stand-in.");
    }

    sealed class ColDef { public string Name, Type, Default, ConstraintName; public bool NotNull, Identity, Pk, Unique; public long Seed = 1, Incr = 1; }

    ColDef ParseCol(List<Tok> d, Rewriter rw)
    {
        var c = new ColDef { Name = d[0].Ident ?? d[0].S };
        if (d.Count < 2) throw new SqlError(173, $"The definition for column '{c.Name}' must include a data type.");
        c.Type = Lexer.TypeText(d, 1, out int j);
        for (; j < d.Count; j++)
        {
            var x = d[j];
            if (x.Is("IDENTITY"))
            {
                c.Identity = true;
                if (j + 1 < d.Count && d[j + 1].Kind == K.Group) { var a = Lexer.SplitComma(d[++j].Kids); if (a.Count == 2) { c.Seed = long.Parse(Lexer.Emit(a[0]).Replace(" ", "")); c.Incr = long.Parse(Lexer.Emit(a[1]).Replace(" ", "")); } }
            }
            else if (x.Is("NOT") && j + 1 < d.Count && d[j + 1].Is("NULL")) { c.NotNull = true; j++; }
            else if (x.Is("PRIMARY")) { c.Pk = true; j++; }
            else if (x.Is("UNIQUE")) c.Unique = true;
            else if (x.Is("CONSTRAINT")) c.ConstraintName = d[++j].Ident ?? d[j].S;
            else if (x.Is("DEFAULT"))
            {
                int s = ++j;
                if (j < d.Count && (d[j].IsOp("-") || d[j].IsOp("+"))) j++;
                if (j + 1 < d.Count && d[j].Kind is K.Word or K.Name && d[j + 1].Kind == K.Group) j++;
                c.Default = Lexer.Emit(rw.Rw(Range(d, s, j + 1), false));
            }
            else if (x.Is("COLLATE")) j++;
            else if (x.Is("REFERENCES")) { j++; if (j + 1 < d.Count && d[j + 1].Kind == K.Group) j++; while (j + 2 < d.Count && d[j + 1].Is("ON")) { j += 3; if (j < d.Count && (d[j].Is("NO") || d[j].Is("SET"))) j++; } }
            else if (x.Is("CHECK") || x.Is("FOREIGN")) { if (j + 1 < d.Count && d[j + 1].Kind == K.Group) j++; }
            else if (x.Is("AS") && c.Type != null) throw new SqlError(343, "Computed columns are not supported by this stand-in.");
        }
        return c;
    }

    string ColSql(ColDef c, bool rowidPk)
    {
        var t = TypeSpec.Parse(c.Type);
        var sb = new StringBuilder(Lexer.Q(c.Name)).Append(' ').Append(rowidPk ? "INTEGER PRIMARY KEY AUTOINCREMENT" : SqliteType(c.Type));
        if (c.NotNull && !c.Identity) sb.Append(" NOT NULL");
        if (c.Default != null) sb.Append(" DEFAULT (").Append(c.Default).Append(')');
        if (t.IsText || t.IsDate) sb.Append(" COLLATE TSQL");
        return sb.ToString();
    }

    void CreateTable(string table, Tok g, Rewriter rw)
    {
        var cols = new List<ColDef>(); var keys = new List<Key>(); var extra = new List<string>();
        foreach (var item in Lexer.SplitComma(g.Kids))
        {
            if (item.Count == 0) continue;
            int k = 0; string cname = null;
            if (item[0].Is("CONSTRAINT")) { cname = item[1].Ident ?? item[1].S; k = 2; }
            var head = item[k];
            // FOREIGN KEY and CHECK items are skipped here, as are REFERENCES and CHECK in
            // ParseCol, and Attach turns SQLite's foreign_keys off, so neither rule is ever
            // enforced. SQL Server rejects rows that break them with error 547.
            if (head.Is("PRIMARY") || head.Is("UNIQUE"))
            {
                var grp = item.Skip(k).First(x => x.Kind == K.Group);
                var kc = ColList(grp).ToArray();
                // An unnamed key gets the fixed name PK_<table> or UQ_<table>_<columns>, which
                // duplicate-key messages quote. SQL Server generates such names with a hexadecimal
                // suffix, so those messages read differently.
                keys.Add(new Key { Table = table, Kind = head.Is("PRIMARY") ? "pk" : "uq", Name = cname ?? (head.Is("PRIMARY") ? "PK_" + table : "UQ_" + table + "_" + string.Join("_", kc)), Cols = kc });
            }
            else if (head.Is("FOREIGN") || head.Is("CHECK")) continue;
            else if (head.Is("INDEX"))
            {
                var ix = item[k + 1].Ident ?? item[k + 1].S; bool uq = item.Any(x => x.Is("UNIQUE"));
                var kc = ColList(item.First(x => x.Kind == K.Group));
                extra.Add($"CREATE {(uq ? "UNIQUE " : "")}INDEX {Lexer.Q(ix)} ON {Lexer.Q(table)} ({string.Join(", ", kc.Select(Lexer.Q))})");
                if (uq) keys.Add(new Key { Table = table, Kind = "ix", Name = ix, Cols = kc.ToArray() });
            }
            else
            {
                var c = ParseCol(item, rw); cols.Add(c);
                if (c.Pk) keys.Add(new Key { Table = table, Kind = "pk", Name = c.ConstraintName ?? "PK_" + table, Cols = new[] { c.Name } });
                if (c.Unique) keys.Add(new Key { Table = table, Kind = "uq", Name = c.ConstraintName ?? "UQ_" + table + "_" + c.Name, Cols = new[] { c.Name } });
            }
        }
        if (keys.Count(k => k.Kind == "pk") > 1) throw new SqlError(8110, $"Cannot add multiple PRIMARY KEY constraints to table '{table}'.");
        var pk = keys.FirstOrDefault(k => k.Kind == "pk");
        var id = cols.FirstOrDefault(c => c.Identity);
        bool rowid = id != null && pk != null && pk.Cols.Length == 1 && pk.Cols[0].Equals(id.Name, StringComparison.OrdinalIgnoreCase) && TypeSpec.Parse(id.Type).IsInt;
        var defs = cols.Select(c => ColSql(c, rowid && c == id)).ToList();
        foreach (var k in keys)
            if (!(rowid && k == pk) && k.Kind != "ix") defs.Add($"CONSTRAINT {Lexer.Q(k.Name)} {(k.Kind == "pk" ? "PRIMARY KEY" : "UNIQUE")} ({string.Join(", ", k.Cols.Select(Lexer.Q))})");
        var sb = new StringBuilder($"CREATE TABLE {Lexer.Q(table)} (\n  {string.Join(",\n  ", defs)}\n);\n");
        foreach (var e in extra) sb.Append(e).Append(";\n");
        // SQL Server converts on write (dates, bits, numeric scale, int truncation, bad text is an error): emulate with triggers
        var normCols = cols.Where(c => c != id && TypeSpec.Parse(c.Type) is var ts && (ts.IsDate || ts.IsInt || ts.IsDec || ts.Name is "bit" or "float" or "real")).ToList();
        var norm = normCols.Select(c => $"{Lexer.Q(c.Name)} = tsql_norm({Lexer.Lit(c.Type)}, NEW.{Lexer.Q(c.Name)})").ToList();
        var ins = new List<string>(norm);
        // When the identity column is not also the integer primary key, this trigger fills a NULL
        // with the max plus the increment, or with the seed on an empty table. IDENTITY(1,1) after
        // rows 1 to 5 gives 6, but after row 5 is deleted it gives 5 again. SQL Server's identity
        // counter never steps back on delete. It also refuses explicit values unless
        // IDENTITY_INSERT is on, while the coalesce here keeps them.
        if (id != null && !rowid)
            ins.Add($"{Lexer.Q(id.Name)} = coalesce(NEW.{Lexer.Q(id.Name)}, (SELECT coalesce(max({Lexer.Q(id.Name)}), {id.Seed - id.Incr}) + {id.Incr} FROM {Lexer.Q(table)}))");
        if (ins.Count > 0)
            sb.Append($"CREATE TRIGGER {Lexer.Q("__ins_" + table)} AFTER INSERT ON {Lexer.Q(table)} BEGIN UPDATE {Lexer.Q(table)} SET {string.Join(", ", ins)} WHERE rowid = NEW.rowid; END;\n");
        if (norm.Count > 0)
            sb.Append($"CREATE TRIGGER {Lexer.Q("__upd_" + table)} AFTER UPDATE OF {string.Join(", ", normCols.Select(c => Lexer.Q(c.Name)))} ON {Lexer.Q(table)} BEGIN UPDATE {Lexer.Q(table)} SET {string.Join(", ", norm)} WHERE rowid = NEW.rowid; END;\n");
        Exec(sb.ToString());
        foreach (var k in keys) Meta(k.Kind, table, k.Name, string.Join(",", k.Cols));
        if (id != null) Meta("identity", table, id.Name, "");
        // For an identity that is the integer primary key, only the seed reaches SQLite, as the
        // starting sqlite_sequence value. AUTOINCREMENT steps by one, so IDENTITY(100,10) yields
        // 100, 101, 102 here and 100, 110, 120 in SQL Server.
        if (rowid && id.Seed != 1) Exec($"INSERT INTO sqlite_sequence(name, seq) VALUES ({Lexer.Lit(table)}, {id.Seed - 1})");
    }

    void AlterTable(string table, List<Tok> t, Rewriter rw)
    {
        if (t.Count == 0) throw new SqlError(102, $"Incorrect syntax near '{table}'.");
        if (t[0].Is("ADD"))
        {
            foreach (var item in Lexer.SplitComma(t.GetRange(1, t.Count - 1)))
            {
                int k = 0; string cname = null;
                if (item[0].Is("CONSTRAINT")) { cname = item[1].Ident ?? item[1].S; k = 2; }
                var head = item[k];
                if (head.Is("PRIMARY") || head.Is("UNIQUE"))
                {
                    var kc = ColList(item.Skip(k).First(x => x.Kind == K.Group));
                    var kind = head.Is("PRIMARY") ? "pk" : "uq"; cname ??= (kind == "pk" ? "PK_" : "UQ_") + table;
                    // ALTER TABLE ADD PRIMARY KEY or UNIQUE becomes a plain unique index here, so
                    // key columns may stay nullable and a second primary key is not refused; SQL
                    // Server rejects both.
                    Exec($"CREATE UNIQUE INDEX {Lexer.Q(cname)} ON {Lexer.Q(table)} ({string.Join(", ", kc.Select(Lexer.Q))})");
                    Meta(kind, table, cname, string.Join(",", kc));
                }
                else if (head.Is("FOREIGN") || head.Is("CHECK") || head.Is("DEFAULT"))
                {
                    // A DEFAULT added by ALTER TABLE is only logged, so later inserts that omit
                    // the column keep getting NULL or the earlier default, where SQL Server would
                    // apply the new one.
                    if (head.Is("DEFAULT")) Console.Error.WriteLine($"note: ALTER TABLE {table} ADD DEFAULT ... ignored (SQLite cannot change defaults)");
                }
                else
                {
                    var c = ParseCol(item.Skip(item[0].Is("COLUMN") ? 1 : 0).ToList(), rw);
                    // A column added this way gets no conversion trigger, since the __ins_ and
                    // __upd_ triggers are built only in CreateTable. Values written to it are
                    // stored as given rather than converted to the column type as SQL Server does.
                    Exec($"ALTER TABLE {Lexer.Q(table)} ADD COLUMN {ColSql(c, false)}");
                }
            }
            return;
        }
        if (t[0].Is("DROP") && t.Count > 2 && t[1].Is("COLUMN")) { Exec($"ALTER TABLE {Lexer.Q(table)} DROP COLUMN {Lexer.Q(t[2].Ident ?? t[2].S)}"); return; }
        // DROP CONSTRAINT returns without any change, as do ALTER COLUMN, NOCHECK, CHECK and WITH
        // below. A dropped key's index or table constraint stays and keeps refusing duplicates,
        // and a column keeps its old type. SQL Server carries each of these out.
        if (t[0].Is("DROP") && t.Count > 2 && t[1].Is("CONSTRAINT")) return;
        if (t[0].Is("ALTER") || t[0].Is("NOCHECK") || t[0].Is("CHECK") || (t[0].Is("WITH"))) return;
        throw new SqlError(343, "This ALTER TABLE form is not supported by this stand-in.");
    }

    // ---------- result typing ----------
    static TT? FromDecl(string d, out TypeSpec t)
    {
        t = d == null ? null : TypeSpec.Parse(d);
        return t?.Name switch
        {
            "int" => TT.Int, "bigint" => TT.BigInt, "smallint" => TT.SmallInt, "tinyint" => TT.TinyInt, "bit" => TT.Bit,
            "decimal" or "numeric" or "money" or "smallmoney" => TT.Decimal, "float" => TT.Float, "real" => TT.Real,
            "datetime" or "smalldatetime" => TT.DateTime, "date" => TT.Date, "datetime2" or "datetimeoffset" => TT.DateTime2, "time" => TT.Time,
            "char" or "varchar" or "nchar" or "nvarchar" or "text" or "ntext" or "sysname" or "xml" or "uniqueidentifier" => TT.NVarChar,
            "binary" or "varbinary" or "image" or "timestamp" or "rowversion" => TT.VarBinary,
            _ => null,
        };
    }

    static bool Fits(object v, TT t) => v == null || t switch
    {
        TT.Int or TT.BigInt or TT.SmallInt or TT.TinyInt => v is long || v is double d && d == Math.Floor(d) || v is string s && long.TryParse(s, out _),
        TT.Bit => v is long || v is string s && (s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("false", StringComparison.OrdinalIgnoreCase)),
        TT.Float or TT.Real or TT.Decimal => v is long or double || v is string s && double.TryParse(s, System.Globalization.NumberStyles.Float, F.Inv, out _),
        TT.DateTime or TT.Date or TT.DateTime2 or TT.Time => v is string s && F.TryDate(s, out _),
        TT.VarBinary => v is byte[] or string,
        _ => true,
    };

    /// <summary>
    /// Result column types come from the declared type only when every value fits it; otherwise
    /// they are guessed from the values. One expression may then come back as int in one result and
    /// as bigint, float or nvarchar in another, and an int column holding a value past the int
    /// range is sent as bigint. SQL Server fixes each result column's type from the query alone.
    /// </summary>
    static Col Decide(string name, string decl, List<object[]> rows, int i)
    {
        var c = new Col { Name = name };
        var tt = FromDecl(decl, out var ts);
        if (tt != null && rows.All(r => Fits(r[i], tt.Value)))
        {
            c.Type = tt.Value;
            if (c.Type == TT.Decimal) { c.Prec = (byte)Math.Clamp(ts.Prec, 1, 38); c.Scale = (byte)Math.Clamp(ts.Scale, 0, c.Prec); }
            if (c.Type == TT.Int && rows.Any(r => r[i] is long l && (l > int.MaxValue || l < int.MinValue))) c.Type = TT.BigInt;
            if (c.Type == TT.DateTime && rows.Any(r => r[i] is string s && F.TryDate(s, out var d) && d.Year < 1753)) c.Type = TT.DateTime2;
        }
        else
        {
            var vals = rows.Select(r => r[i]).Where(v => v != null).ToList();
            if (vals.Count > 0 && vals.All(v => v is long)) c.Type = vals.All(v => (long)v is >= int.MinValue and <= int.MaxValue) ? TT.Int : TT.BigInt;
            else if (vals.Count > 0 && vals.All(v => v is long or double)) c.Type = TT.Float;
            else if (vals.Count > 0 && vals.All(v => v is string s && F.IsCanon(s))) c.Type = vals.All(v => F.TryDate(v, out var d) && d.Year >= 1753) ? TT.DateTime : TT.DateTime2;
            else if (vals.Count > 0 && vals.All(v => v is byte[])) c.Type = TT.VarBinary;
            else c.Type = TT.NVarChar;
        }
        if (c.Type is TT.NVarChar) c.Max = rows.Any(r => r[i] is string s && s.Length > 4000);
        if (c.Type is TT.VarBinary) c.Max = rows.Any(r => r[i] is byte[] b && b.Length > 8000 || r[i] is string s && s.Length > 8000);
        return c;
    }

    static object Clr(object v, Col c)
    {
        if (v == null) return null;
        switch (c.Type)
        {
            case TT.Int: case TT.BigInt: case TT.SmallInt: case TT.TinyInt: return v is long ? v : v is double d ? (long)d : long.Parse((string)v);
            case TT.Bit: return v is long l ? l != 0 : ((string)v).Equals("true", StringComparison.OrdinalIgnoreCase);
            case TT.Float: case TT.Real: return v is long l2 ? (double)l2 : v is double ? v : double.Parse((string)v, F.Inv);
            case TT.Decimal:
                {
                    decimal m = v is long l3 ? l3 : v is double d2 ? (decimal)d2 : decimal.Parse((string)v, System.Globalization.NumberStyles.Float, F.Inv);
                    return Math.Round(m, c.Scale, MidpointRounding.AwayFromZero);
                }
            case TT.DateTime: case TT.Date: case TT.DateTime2: { F.TryDate(v, out var dt); return c.Type == TT.Date ? dt.Date : dt; }
            case TT.Time: { F.TryDate(v, out var dt); return dt.TimeOfDay; }
            case TT.VarBinary: return v is byte[] ? v : Encoding.UTF8.GetBytes(F.Str(v));
            default: return v is double d3 ? d3.ToString("R", F.Inv) : F.Str(v);
        }
    }
}
