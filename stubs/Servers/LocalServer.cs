// Shared plumbing of the local HTTP server stand-ins under stubs/Servers: 127.0.0.1, port from a setting.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// An HttpListener on 127.0.0.1 at the port of an environment setting (unset or 0 = a free port), answering requests on its own
/// thread; a failed answer is printed to stderr as "[tag] message" and aborted. One server of each kind per process (Once).
/// </summary>
public abstract class LocalServer
{
    static readonly Dictionary<Type, LocalServer> running = new Dictionary<Type, LocalServer>();
    readonly HttpListener listener = new HttpListener();
    readonly string tag;

    public string Url { get; private set; }

    protected LocalServer(string setting, string path, string tag)
    {
        this.tag = tag;
        int port;
        int.TryParse(Environment.GetEnvironmentVariable(setting), out port);
        if (port == 0)
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
        }
        Url = "http://127.0.0.1:" + port + path;
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true, Name = GetType().Name }.Start();
    }

    protected static T Once<T>(Func<T> create) where T : LocalServer
    {
        lock (running)
        {
            LocalServer server;
            if (!running.TryGetValue(typeof(T), out server))
                running[typeof(T)] = server = create();
            return (T)server;
        }
    }

    protected abstract void Answer(HttpListenerContext context);

    protected static void Send(HttpListenerContext context, string body, string type = "application/json; charset=utf-8", int status = 200)
    {
        byte[] bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = type;
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    void Serve()
    {
        while (true)
        {
            HttpListenerContext context = listener.GetContext();
            try
            {
                Answer(context);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[" + tag + "] " + e.Message);
                context.Response.Abort();
            }
        }
    }
}
