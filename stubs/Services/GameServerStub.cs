// Stand-in for the game's server: an HTTP server on loopback (127.0.0.1, a free port) that answers
// each path with what it was told to answer ({} by default) and keeps every request it received.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;

public class GameServerStub : IDisposable
{
    public class Received
    {
        public string path;
        public string body;
        public Dictionary<string, string> headers;
    }

    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, byte[]> answers = new Dictionary<string, byte[]>();
    readonly List<Received> received = new List<Received>();
    public readonly string url;

    public GameServerStub()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint) probe.LocalEndpoint).Port;
        probe.Stop();
        url = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(url);
        listener.Start();
        listener.BeginGetContext(Serve, null);
    }

    /// <summary>What the server answers on a path (without the leading slash).</summary>
    public void Answer(string path, string text)
    {
        Answer(path, Encoding.UTF8.GetBytes(text));
    }

    public void Answer(string path, byte[] bytes)
    {
        lock (answers) answers[path] = bytes;
    }

    public List<Received> Requests
    {
        get { lock (received) return received.ToList(); }
    }

    void Serve(IAsyncResult result)
    {
        HttpListenerContext context;
        try
        {
            context = listener.EndGetContext(result);
            listener.BeginGetContext(Serve, null);
        }
        catch (Exception)
        {
            return;
        }
        string path = context.Request.Url.AbsolutePath.TrimStart('/');
        var request = new Received
        {
            path = path,
            body = new StreamReader(context.Request.InputStream).ReadToEnd(),
            headers = context.Request.Headers.AllKeys.ToDictionary(k => k, k => context.Request.Headers[k]),
        };
        lock (received) received.Add(request);
        byte[] answer;
        lock (answers)
        {
            if (!answers.TryGetValue(path, out answer))
            {
                answer = Encoding.UTF8.GetBytes("{}");
            }
        }
        context.Response.OutputStream.Write(answer, 0, answer.Length);
        context.Response.Close();
    }

    public void Dispose()
    {
        listener.Close();
    }
}
