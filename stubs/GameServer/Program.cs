// Stand-in for the game's server: the console program that runs it until it is killed.
using System;
using System.IO;
using System.Threading;

namespace GameServer;

/// <summary>
/// `dotnet run --project stubs/GameServer -- [port]` (default 4000); world.json beside the executable.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        int port = args.Length > 0 ? int.Parse(args[0]) : 4000;
        Server server = new Server(Path.Combine(AppContext.BaseDirectory, "world.json"));
        server.Start(port);
        Console.WriteLine("listening on 127.0.0.1:" + server.Port);
        ManualResetEventSlim stop = new ManualResetEventSlim();
        Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
        AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
        stop.Wait();
        server.Stop();
    }
}
