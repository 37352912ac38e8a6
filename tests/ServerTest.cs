using System;
using System.IO;
using System.Linq;
using System.Net;
using StubServer;

/// <summary>
/// The start's scene with the servers' stand-in on a free loopback port, reached as the platform's proxy.
/// </summary>
public abstract class ServerTest : StartTest
{
    protected ProxyServer server;

    protected ServerTest() : base(false)
    {
    }

    // Starts the stand-in with this ad config (or its default one), points the game at it, starts the game.
    protected void Serve(string adConf = null, bool asPlatformProxy = true)
    {
        string settings = null;
        if (adConf != null)
        {
            Directory.CreateDirectory(dataDir);
            settings = Path.Combine(dataDir, "adconf.json");
            File.WriteAllText(settings, adConf);
        }
        string ca = Path.GetDirectoryName(Environment.GetEnvironmentVariable("SSL_CERT_FILE") ?? "/tmp/stub-server-ca/ca.pem");
        server = new ProxyServer(Path.Combine(dataDir, "server"), settings, ca) { Output = null };
        int port = server.Start();
        if (asPlatformProxy) WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + port);
        Start();
    }

    // The stats lines of this event that reached the stand-in's log.
    protected string[] Stats(string name)
    {
        return File.Exists(server.LogPath) ? File.ReadAllLines(server.LogPath).Where(l => l.StartsWith(name + ",")).ToArray() : new string[0];
    }

    public override void Dispose()
    {
        base.Dispose();
        if (server != null) server.Dispose();
    }
}
