// Stand-in for the game's HTTPS servers (game-api.example, stats.example): command line that runs the local proxy. Not the real service.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace StubServer;

public static class Program
{
    /// <summary>Prints "listening 127.0.0.1:PORT" and "ca PATH" first, then serves until SIGTERM or Ctrl-C.</summary>
    public static int Main(string[] args)
    {
        int port = 0;
        string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cache", "stub-server");
        string settings = null;
        string caDir = null;
        for (int i = 0; i < args.Length; i += 2)
        {
            string value = i + 1 < args.Length ? args[i + 1] : null;
            bool ok = value != null;
            switch (ok ? args[i] : null)
            {
                case "--port":
                    ok = int.TryParse(value, out port);
                    break;
                case "--data":
                    data = value;
                    break;
                case "--settings":
                    settings = value;
                    break;
                case "--ca-dir":
                    caDir = value;
                    break;
                default:
                    ok = false;
                    break;
            }
            if (!ok)
            {
                Console.Error.WriteLine("usage: StubServer [--port N] [--data DIR] [--settings FILE] [--ca-dir DIR]");
                return 2;
            }
        }

        using (var stop = new ManualResetEventSlim())
        using (var server = new ProxyServer(data, settings, caDir))
        using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, c => { c.Cancel = true; stop.Set(); }))
        {
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
            server.Start(port);
            Console.WriteLine("listening 127.0.0.1:" + server.Port);
            Console.WriteLine("ca " + server.CaPemPath);
            Console.WriteLine("data " + server.DataDir);
            Console.WriteLine("settings " + server.SettingsFile);
            Console.Out.Flush();
            stop.Wait();
            Console.WriteLine("stopping");
        }
        return 0;
    }
}
