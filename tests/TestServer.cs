/*
 * Picks a free loopback port, starts an HttpListener on it and answers from one background thread,
 * one request at a time. Tests fill replies before the code under test asks, and read requests and
 * bodies afterwards. The concurrent collections let the test thread and the serving thread share
 * them. bodies keeps only the last body per path, while requests keeps every request in arrival
 * order.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// A game server on this machine for one test: it answers each request with the reply the test gave
/// for its path (after /api/, query left out), 404 otherwise, records each request as
/// "METHOD path?query" with its body, and points the code's fixed hosts at itself until disposed.
/// </summary>
public class TestServer : IDisposable
{
    /// <summary>
    /// Keyed like the lookup in serve, so a reply can be swapped mid-test and the next request for
    /// that path gets the new one.
    /// </summary>
    public readonly ConcurrentDictionary<string, string> replies = new ConcurrentDictionary<string, string>();
    public readonly ConcurrentQueue<string> requests = new ConcurrentQueue<string>();
    public readonly ConcurrentDictionary<string, string> bodies = new ConcurrentDictionary<string, string>();
    readonly HttpListener listener = new HttpListener();
    /// <summary>
    /// Read at construction, before the constructor overwrites it, so Dispose can put it back.
    /// </summary>
    readonly string redirect = Environment.GetEnvironmentVariable("UNITY_WEB_REDIRECT");

    public TestServer()
    {
        TcpListener free_port = new TcpListener(IPAddress.Loopback, 0);
        free_port.Start();
        string address = "http://127.0.0.1:" + ((IPEndPoint)free_port.LocalEndpoint).Port;
        free_port.Stop();
        listener.Prefixes.Add(address + "/");
        listener.Start();
        // Each entry maps a fixed host to the address its requests go to; the first two come to
        // this server.
        Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT",
            "https://game-server.example=" + address + ",https://tracker.game-server.example=" + address + ",https://chat.game.example=http://127.0.0.1:9");
        new Thread(serve) { IsBackground = true }.Start();
    }

    void serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                // GetContext blocks until a request arrives. Once Dispose stops the listener it
                // throws, and the catch ends the thread.
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            string path = context.Request.Url.AbsolutePath;
            // Paths outside /api/ are kept too, with only the leading slashes cut: /api/site/index
            // becomes site/index, and /health becomes health.
            path = path.StartsWith("/api/") ? path.Substring(5) : path.TrimStart('/');
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            // Recorded before the reply lookup, so requests with no reply still appear in bodies
            // and requests.
            bodies[path] = body;
            requests.Enqueue(context.Request.HttpMethod + " " + path + context.Request.Url.Query);
            string reply;
            bool found = replies.TryGetValue(path, out reply);
            byte[] bytes = Encoding.UTF8.GetBytes(found ? reply : "{\"status\":\"error\",\"message\":\"not found\"}");
            // An unknown path gets a 404 with a JSON error body, and the code under test sees a
            // failed request.
            context.Response.StatusCode = found ? 200 : 404;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    public void Dispose()
    {
        // Restored before the listener stops, so the variable is back even if stopping throws.
        Environment.SetEnvironmentVariable("UNITY_WEB_REDIRECT", redirect);
        listener.Stop();
        listener.Close();
    }
}
