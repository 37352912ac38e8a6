// Stand-in for the game's HTTPS servers (game-api.example, stats.example): a local proxy with its own CA. Not the real service.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

namespace StubServer;

/// <summary>
/// An HTTP proxy on 127.0.0.1 that forwards nothing. A CONNECT tunnel gets a TLS handshake with a
/// certificate from the proxy's own CA, and the HTTP/1.1 requests inside it are answered here, as
/// are plain proxy requests.
/// </summary>
public sealed class ProxyServer : IDisposable
{
    private readonly CertAuthority authority;
    private readonly HashSet<string> users = new HashSet<string>();
    private readonly object fileLock = new object();
    private readonly ConcurrentDictionary<TcpClient, bool> clients = new ConcurrentDictionary<TcpClient, bool>();
    private TcpListener listener;
    private TextWriter output = Console.Out;
    private volatile bool disposed;

    /// <param name="dataDir">Holds users.txt and stats.log; created if missing.</param>
    /// <param name="settingsFile">The ad config to answer; default adconf.json beside the program.</param>
    /// <param name="caDir">Where ca.pem and ca.key are kept and reused; default dataDir.</param>
    public ProxyServer(string dataDir, string settingsFile = null, string caDir = null)
    {
        DataDir = Path.GetFullPath(dataDir);
        Directory.CreateDirectory(DataDir);
        SettingsFile = Path.GetFullPath(settingsFile ?? Path.Combine(AppContext.BaseDirectory, "adconf.json"));
        authority = new CertAuthority(caDir ?? DataDir);
        UsersPath = Path.Combine(DataDir, "users.txt");
        LogPath = Path.Combine(DataDir, "stats.log");
        if (File.Exists(UsersPath))
        {
            users.UnionWith(File.ReadAllLines(UsersPath));
        }
    }

    public int Port { get; private set; }
    public string DataDir { get; }
    public string SettingsFile { get; }
    public string CaPemPath => authority.PemPath;
    public string UsersPath { get; }
    public string LogPath { get; }

    /// <summary>Gets one line per request; standard output by default, null for none.</summary>
    public TextWriter Output
    {
        get => output;
        set => output = value == null ? null : TextWriter.Synchronized(value);
    }

    /// <summary>Binds 127.0.0.1:port (0 picks a free one), serves on background threads.</summary>
    public int Start(int port = 0)
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Port = ((IPEndPoint)listener.LocalEndpoint).Port;
        new Thread(AcceptLoop) { IsBackground = true }.Start();
        return Port;
    }

    public void Dispose()
    {
        disposed = true;
        listener?.Stop();
        foreach (TcpClient client in clients.Keys)
        {
            client.Close();
        }
        authority.Dispose();
    }

    private void AcceptLoop()
    {
        while (!disposed)
        {
            try
            {
                TcpClient client = listener.AcceptTcpClient();
                clients[client] = true;
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
            catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
            {
            }
        }
    }

    private void Serve(TcpClient client)
    {
        SslStream tls = null;
        try
        {
            client.ReceiveTimeout = 120000;
            Stream stream = client.GetStream();
            Stream input = new BufferedStream(stream);
            Request request = ReadRequest(input, stream);
            string host = null;
            if (request?.Method == "CONNECT")
            {
                host = request.Target.Split(':')[0];
                Send(stream, "HTTP/1.1 200 Connection established\r\n\r\n");
                tls = new SslStream(stream);
                tls.AuthenticateAsServer(new SslServerAuthenticationOptions { ServerCertificateContext = authority.GetContext(host) });
                stream = tls;
                input = new BufferedStream(tls);
                request = ReadRequest(input, stream);
            }
            while (request != null && Handle(stream, host, request))
            {
                request = ReadRequest(input, stream);
            }
        }
        catch (Exception e)
        {
            if (!disposed && !(e is IOException || e is ObjectDisposedException))
            {
                output?.WriteLine("error " + e.GetType().Name + ": " + e.Message);
            }
        }
        finally
        {
            clients.TryRemove(client, out _);
            tls?.Dispose();
            client.Close();
        }
    }

    /// <summary>Answers one request; returns whether the connection stays open.</summary>
    private bool Handle(Stream stream, string host, Request request)
    {
        string path = request.Target;
        if (path.StartsWith("http") && Uri.TryCreate(path, UriKind.Absolute, out Uri uri))
        {
            host ??= uri.Host;
            path = uri.AbsolutePath;
        }
        request.Headers.TryGetValue("Host", out string hostHeader);
        host = (host ?? hostHeader?.Split(':')[0] ?? "").ToLowerInvariant();
        path = path.Split('?')[0];

        int status = 200;
        string note = null;
        string body = "{}";
        string route = request.Method == "POST" ? host + path : "";
        if (route == "game-api.example/beetleB/android/game")
        {
            body = Game(request.Body, out note);
        }
        else if (route == "game-api.example/minigame/beetleB")
        {
            body = AdConf(out status);
        }
        else if (route == "stats.example/beetleB/android/log")
        {
            string line = Field(request.Body, "log")?.Replace('\r', ' ').Replace('\n', ' ');
            status = line == null ? 400 : 200;
            note = line ?? "bad body";
            if (line != null)
            {
                lock (fileLock)
                {
                    File.AppendAllText(LogPath, line + "\n");
                }
            }
        }
        else
        {
            status = 404;
        }

        request.Headers.TryGetValue("Connection", out string connection);
        bool keepAlive = request.Version == "HTTP/1.1" ? connection != "close" : connection == "keep-alive";
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        Send(stream, "HTTP/1.1 " + status + (status == 200 ? " OK" : " Error") + "\r\nContent-Type: application/json\r\n"
            + "Content-Length: " + bytes.Length + "\r\nConnection: " + (keepAlive ? "keep-alive" : "close") + "\r\n\r\n", bytes);
        output?.WriteLine(request.Method + " " + host + path + " " + status + (note == null ? "" : " " + note));
        return keepAlive;
    }

    /// <summary>act 1 registers a new uid, act 2 logs in a known one, anything else gets act 0.</summary>
    private string Game(byte[] body, out string note)
    {
        string act = Field(body, "act");
        string uid = Field(body, "uid");
        string sync = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
        lock (fileLock)
        {
            if (act == "1")
            {
                uid = Guid.NewGuid().ToString("N");
                users.Add(uid);
                File.AppendAllText(UsersPath, uid + "\n");
            }
            else if (act != "2" || uid == null || !users.Contains(uid))
            {
                note = "refused";
                return "{\"act\":0}";
            }
        }
        note = (act == "1" ? "register " : "login ") + uid;
        return JsonSerializer.Serialize(new { act = int.Parse(act), uid, sync });
    }

    private string AdConf(out int status)
    {
        try
        {
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(SettingsFile), options))
            {
                status = 200;
                return JsonSerializer.Serialize(doc.RootElement);
            }
        }
        catch (Exception e) when (e is IOException || e is JsonException || e is UnauthorizedAccessException)
        {
            output?.WriteLine("settings " + SettingsFile + ": " + e.Message);
            status = 500;
            return "{}";
        }
    }

    /// <summary>A string or number member of a JSON object body as text, or null.</summary>
    private static string Field(byte[] body, string name)
    {
        try
        {
            using (JsonDocument doc = JsonDocument.Parse(body))
            {
                if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty(name, out JsonElement value))
                {
                    return value.ValueKind == JsonValueKind.String ? value.GetString()
                        : value.ValueKind == JsonValueKind.Number ? value.GetRawText() : null;
                }
            }
        }
        catch (JsonException)
        {
        }
        return null;
    }

    private static void Send(Stream stream, string head, byte[] body = null)
    {
        byte[] bytes = Encoding.ASCII.GetBytes(head);
        stream.Write(bytes, 0, bytes.Length);
        if (body != null)
        {
            stream.Write(body, 0, body.Length);
        }
        stream.Flush();
    }

    private sealed class Request
    {
        public string Method;
        public string Target;
        public string Version;
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = Array.Empty<byte>();
    }

    /// <summary>The next request from input (null at its end); 100 Continue goes to output if asked.</summary>
    private static Request ReadRequest(Stream input, Stream output)
    {
        string line;
        while ((line = ReadLine(input)) == "")
        {
        }
        string[] parts = line?.Split(' ');
        if (parts == null || parts.Length != 3)
        {
            return null;
        }
        var request = new Request { Method = parts[0], Target = parts[1], Version = parts[2] };
        while (!string.IsNullOrEmpty(line = ReadLine(input)))
        {
            int colon = line.IndexOf(':');
            request.Headers[line.Substring(0, Math.Max(colon, 0)).Trim()] = line.Substring(colon + 1).Trim();
        }
        if (request.Headers.TryGetValue("Expect", out string expect) && expect.ToLowerInvariant() == "100-continue")
        {
            Send(output, "HTTP/1.1 100 Continue\r\n\r\n");
        }
        if (request.Headers.TryGetValue("Content-Length", out string length))
        {
            request.Body = new byte[int.Parse(length)];
            input.ReadExactly(request.Body);
        }
        return request;
    }

    private static string ReadLine(Stream input)
    {
        var line = new StringBuilder();
        int c;
        while ((c = input.ReadByte()) >= 0 && c != '\n')
        {
            line.Append((char)c);
        }
        return c < 0 && line.Length == 0 ? null : line.ToString().TrimEnd('\r');
    }
}
