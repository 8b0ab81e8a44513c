// Plain stand-in for the game's server, which is not rebuilt: an HTTP listener on this machine that
// answers each request with a small JSON file named after the request's path (query left out), looked
// up in the given folders in order. Nothing in src/ calls it; the start (example/) runs it and points
// the code's fixed game-server host at it through the web stand-in's UNITY_WEB_REDIRECT setting.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class GameServerStandIn : IDisposable
{
    private readonly HttpListener listener = new HttpListener();
    private readonly string[] data_folders;
    private readonly string path_prefix;

    /// <summary>
    /// prefix: the listener's address, e.g. "http://127.0.0.1:8765/"; path_prefix: the part of the
    /// request path before the file's path, e.g. "/api/".
    /// </summary>
    public GameServerStandIn(string prefix, string path_prefix, params string[] data_folders)
    {
        this.data_folders = data_folders;
        this.path_prefix = path_prefix;
        listener.Prefixes.Add(prefix);
        listener.Start();
        new Thread(serve) { IsBackground = true }.Start();
    }

    private void serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = listener.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            string path = context.Request.Url.AbsolutePath;
            if (path.StartsWith(path_prefix))
            {
                path = path.Substring(path_prefix.Length);
            }
            string file = findFile(path.Trim('/') + ".json");
            byte[] body = Encoding.UTF8.GetBytes(file == null ? "{\"status\":\"error\",\"message\":\"not found\"}" : File.ReadAllText(file));
            context.Response.StatusCode = file == null ? 404 : 200;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }
    }

    private string findFile(string relative_path)
    {
        foreach (string folder in data_folders)
        {
            string candidate = Path.Combine(folder, relative_path);
            if (File.Exists(candidate))
            {
                return candidate;
            }
        }
        return null;
    }

    public void Dispose()
    {
        listener.Stop();
        listener.Close();
    }
}
