// Stand-in of the game's resource server: serves a folder over HTTP on 127.0.0.1, reached through the proxy setting.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

/// <summary>
/// Answers the game's addresses whatever their host: ".../downloadresupdate.php" with the update list
/// (the folder's updateresh.xml) and ".../downloadres.php?name=NAME" with the folder's file NAME; anything
/// else, or a file that is not there, is 404. Point the game at it with
/// <c>WebRequest.DefaultWebProxy = new WebProxy(server.Address)</c>; <see cref="Requests"/> holds every
/// address asked for.
/// </summary>
public sealed class ResourceServer : IDisposable
{
    public const string UpdateListName = "updateresh.xml";

    private readonly TcpListener listener;
    private readonly string folder;
    private readonly List<string> requests = new List<string>();

    public ResourceServer(string folder)
    {
        this.folder = Path.GetFullPath(folder);
        listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        Address = "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/";
        new Thread(AcceptLoop) { IsBackground = true, Name = "ResourceServer" }.Start();
    }

    public string Address { get; private set; }

    public string[] Requests
    {
        get { lock (requests) return requests.ToArray(); }
    }

    public void Dispose()
    {
        listener.Stop();
    }

    private void AcceptLoop()
    {
        while (true)
        {
            TcpClient client;
            try
            {
                client = listener.AcceptTcpClient();
            }
            catch (Exception)
            {
                return; // stopped
            }
            ThreadPool.QueueUserWorkItem(_ => Serve(client));
        }
    }

    private void Serve(TcpClient client)
    {
        using (client)
        using (var stream = client.GetStream())
        {
            try
            {
                var reader = new StreamReader(stream, Encoding.ASCII, false, 1024, true);
                string[] requestLine = (reader.ReadLine() ?? string.Empty).Split(' ');
                string line;
                while (!string.IsNullOrEmpty(line = reader.ReadLine()))
                {
                }
                if (requestLine.Length < 2)
                    return;
                // Through a proxy the target is the whole address; asked directly it is only the path.
                var target = new Uri(new Uri("http://127.0.0.1/"), requestLine[1]);
                lock (requests)
                    requests.Add(target.ToString());
                Respond(stream, FileFor(target));
            }
            catch (Exception)
            {
                // A dropped or garbled connection ends only that request.
            }
        }
    }

    private string FileFor(Uri target)
    {
        string name = null;
        if (target.AbsolutePath.EndsWith("/downloadresupdate.php", StringComparison.Ordinal))
            name = UpdateListName;
        else if (target.AbsolutePath.EndsWith("/downloadres.php", StringComparison.Ordinal))
            name = QueryValue(target.Query, "name");
        if (string.IsNullOrEmpty(name))
            return null;
        string path = Path.GetFullPath(Path.Combine(folder, name));
        if (!path.StartsWith(folder + Path.DirectorySeparatorChar, StringComparison.Ordinal) || !File.Exists(path))
            return null;
        return path;
    }

    private static string QueryValue(string query, string key)
    {
        foreach (var pair in query.TrimStart('?').Split('&'))
        {
            int eq = pair.IndexOf('=');
            if (eq > 0 && pair.Substring(0, eq) == key)
                return Uri.UnescapeDataString(pair.Substring(eq + 1));
        }
        return null;
    }

    private static void Respond(Stream stream, string path)
    {
        byte[] body = path != null ? File.ReadAllBytes(path) : Encoding.ASCII.GetBytes("Not found");
        // The update list is made by the server's script and sent with no length, ended by the close; a file is sent with its length.
        string length = Path.GetFileName(path) == UpdateListName ? string.Empty : "Content-Length: " + body.Length + "\r\n";
        string head = string.Format("HTTP/1.1 {0}\r\nContent-Type: application/octet-stream\r\n{1}Connection: close\r\n\r\n",
            path != null ? "200 OK" : "404 Not Found", length);
        byte[] headBytes = Encoding.ASCII.GetBytes(head);
        stream.Write(headBytes, 0, headBytes.Length);
        stream.Write(body, 0, body.Length);
        stream.Flush();
    }
}
