// Stand-in for Microsoft SQL Server, used because SQL Server cannot be had on this machine:
// it speaks TDS to SqlClient and runs the statements on SQLite (one file per database).
// Usage: dotnet SqlServer.dll --port <port> --data <folder> --schema <file.sql> [--schema <file.sql> ...] [--log]
// --log (or environment SQLSTUB_LOG=1) prints each batch and the SQLite SQL it became to stderr.
using System.Net;
using System.Net.Sockets;

namespace SqlServerStub;

static class Program
{
    static int Main(string[] args)
    {
        int port = 1433; string data = "data"; var schemas = new List<string>(); bool log = Session.Log = Environment.GetEnvironmentVariable("SQLSTUB_LOG") == "1";
        for (int i = 0; i < args.Length; i++)
        {
            switch (args[i])
            {
                case "--port": port = int.Parse(args[++i]); break;
                case "--data": data = args[++i]; break;
                case "--schema": schemas.Add(args[++i]); break;
                case "--log": log = Session.Log = true; break;
                default: Console.Error.WriteLine($"unknown argument {args[i]}"); return 2;
            }
        }
        SQLitePCL.Batteries_V2.Init();
        Directory.CreateDirectory(data);
        var srv = new Server { DataDir = Path.GetFullPath(data) };
        foreach (var f in schemas)
        {
            if (!File.Exists(f)) { Console.Error.WriteLine($"schema file not found: {f}"); return 2; }
            srv.SchemaFiles[Path.GetFileNameWithoutExtension(f)] = Path.GetFullPath(f);
        }
        foreach (var name in srv.SchemaFiles.Keys.ToList()) srv.Get(name); // creates missing databases now
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"listening on 127.0.0.1:{port}");
        Console.Out.Flush();
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            new Thread(() => { using (client) new TdsConn(client, srv, log).Run(); }) { IsBackground = true }.Start();
        }
    }
}
